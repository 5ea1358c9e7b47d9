/*
 * Holds one training activity record: its name, year, state and type codes, date range and remark,
 * plus create and update audit stamps with both user IDs and user names. Each of these values
 * lives in a private backing field behind a plain get/set property. The full constructor fills
 * every field in one call, while the parameterless one leaves them at defaults: null strings, zero
 * numbers and DateTime.MinValue dates. ActivityTypeName is an auto-property with no backing field,
 * and neither constructor sets it, so it stays null until assigned.
 */
using System;

namespace ObteLix.TrainActivity.Entity
{
    public class ActivityInfoEntity : COSystemLib.Base.NSEntityBase
    {
        #region 构造方法

        /// <summary>
        /// 构造方法
        /// </summary>
        public ActivityInfoEntity() { }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="iD"></param>
        /// <param name="activityName"></param>
        /// <param name="inYear"></param>
        /// <param name="activityState"></param>
        /// <param name="activityType"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="remark"></param>
        /// <param name="createDateTime"></param>
        /// <param name="createUserID"></param>
        /// <param name="createUserName"></param>
        /// <param name="updateDateTime"></param>
        /// <param name="updateUserID"></param>
        /// <param name="updateUserName"></param>
        public ActivityInfoEntity(long iD, string activityName, int inYear, int activityState, int activityType, DateTime beginDate, DateTime endDate, string remark, DateTime createDateTime, long createUserID, string createUserName, DateTime updateDateTime, long updateUserID, string updateUserName)
        {
            // Arguments are copied straight into fields with no checks, so a beginDate later than
            // endDate, or an inYear that differs from the dates' year, is kept as given.
            this._ID = iD;
            this._ActivityName = activityName;
            this._InYear = inYear;
            this._ActivityState = activityState;
            this._ActivityType = activityType;
            this._BeginDate = beginDate;
            this._EndDate = endDate;
            this._Remark = remark;
            this._CreateDateTime = createDateTime;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._UpdateDateTime = updateDateTime;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
        }
        #endregion
        #region 字段

        private long _ID;
        private string _ActivityName;
        /// <summary>
        /// InYear is stored on its own; nothing here derives it from BeginDate or EndDate, so the
        /// two can disagree.
        /// </summary>
        private int _InYear;
        /// <summary>
        /// ActivityState and ActivityType are bare int codes; this class has no mapping from a code
        /// to its meaning.
        /// </summary>
        private int _ActivityState;
        /// <summary>
        /// Changing ActivityType does not refresh ActivityTypeName; whoever sets one must set the
        /// other.
        /// </summary>
        private int _ActivityType;
        /// <summary>
        /// Left unset, both dates stay at DateTime.MinValue, which a caller may need to treat as
        /// "no date".
        /// </summary>
        private DateTime _BeginDate;
        private DateTime _EndDate;
        private string _Remark;
        private DateTime _CreateDateTime;
        private long _CreateUserID;
        /// <summary>
        /// User names are stored beside their IDs, not looked up from them, so they stay valid only
        /// as long as the caller fills them together.
        /// </summary>
        private string _CreateUserName;
        private DateTime _UpdateDateTime;
        private long _UpdateUserID;
        private string _UpdateUserName;

        #endregion

        #region 属性

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            // The setter stores the value as is and raises no change event; the same holds for
            // every property below.
            set { _ID = value; }
        }

        /// <summary>
        /// 活动名称
        /// </summary>
        public string ActivityName
        {
            get { return _ActivityName; }
            set { _ActivityName = value; }
        }

        /// <summary>
        /// 活动年度
        /// </summary>
        public int InYear
        {
            get { return _InYear; }
            set { _InYear = value; }
        }

        /// <summary>
        /// 活动状态
        /// </summary>
        public int ActivityState
        {
            get { return _ActivityState; }
            set { _ActivityState = value; }
        }

        /// <summary>
        /// 活动类型
        /// </summary>
        public int ActivityType
        {
            get { return _ActivityType; }
            set { _ActivityType = value; }
        }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime BeginDate
        {
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// 建立日期
        /// </summary>
        public DateTime CreateDateTime
        {
            get { return _CreateDateTime; }
            set { _CreateDateTime = value; }
        }

        /// <summary>
        /// 建立人员
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        /// <summary>
        /// 建立人员名称
        /// </summary>
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateDateTime
        {
            get { return _UpdateDateTime; }
            set { _UpdateDateTime = value; }
        }

        /// <summary>
        /// 更新人员
        /// </summary>
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        /// <summary>
        /// 更新人员名称
        /// </summary>
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            // Setting UpdateUserName leaves UpdateUserID untouched, and the reverse is also true.
            set { _UpdateUserName = value; }
        }
        /// <summary>
        /// 活动类型名称
        /// </summary>
        public string ActivityTypeName { get; set; }

        #endregion

    }

}
