/*
 * Gathers the filter, sort and paging inputs for querying quality check tasks: plan date, checking
 * user, project, check item, status flags, cycle type, a date window, id lists and paging. Each
 * member is a plain field that defaults to 0, null or DateTime.MinValue, so a caller sets only the
 * members it needs; this class applies none of the filters itself.
 */
using System;

namespace SydeBex.Entity.Quality
{
    public class QualityTask_Request
    {
        /// <summary>
        /// 计划日期
        /// </summary>
        private DateTime _PlanDate;

        public DateTime PlanDate
        {
            get { return _PlanDate; }
            set { _PlanDate = value; }
        }
        /// <summary>
        /// 配置人（检查人）
        /// </summary>
        private long _CheckUserID;

        public long CheckUserID
        {
            get { return _CheckUserID; }
            set { _CheckUserID = value; }
        }
        /// <summary>
        /// 项目ID
        /// </summary>
        private long _PrecinctID;

        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        /// <summary>
        /// 排序方式
        /// </summary>
        private int _OrderBy;

        /// <summary>
        /// OrderBy is a plain int code; this class defines no values for it.
        /// </summary>
        public int OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }
        /// <summary>
        /// 检查项ID
        /// </summary>
        private long _ItemID;

        public long ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
        /// <summary>
        /// 完成状态标识
        /// </summary>
        private int _IsChecked;

        /// <summary>
        /// IsChecked is an int here but a short on QualityTaskE_Save.
        /// </summary>
        public int IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; }
        }
        /// <summary>
        /// 是否延期
        /// </summary>
        private int _IsDelay;

        public int IsDelay
        {
            get { return _IsDelay; }
            set { _IsDelay = value; }
        }
        /// <summary>
        /// 分页参数
        /// </summary>
        private int _PageSize;

        /// <summary>
        /// PageSize and PageIndex accept any int, including zero and negatives.
        /// </summary>
        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }
        /// <summary>
        /// 分页参数
        /// </summary>
        private int _PageIndex;

        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }
        /// <summary>
        /// 类别
        /// </summary>
        private int _ClassType;

        public int ClassType
        {
            get { return _ClassType; }
            set { _ClassType = value; }
        }
        /// <summary>
        /// 非该ID
        /// </summary>
        private long _ID;

        /// <summary>
        /// ID is a single long; with no value assigned it holds 0.
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// The default of 0 leaves this filter off, since the property documents values of 0 or
        /// less as disabling it.
        /// </summary>
        private int _DateBefore;
        /// <summary>
        /// 在开始时间前，小于等于0表示关闭该条件筛选
        /// </summary>
        public int DateBefore
        {
            get { return _DateBefore; }
            set { _DateBefore = value; }
        }

        /// <summary>
        /// Its default of 0 likewise leaves the after-start filter off.
        /// </summary>
        private int _DateAfter;
        /// <summary>
        /// 在开始时间后，小于等于0表示关闭该条件筛选
        /// </summary>
        public int DateAfter
        {
            get { return _DateAfter; }
            set { _DateAfter = value; }
        }
        /// <summary>
        /// 检查任务ID,多个以英文逗号','隔开
        /// </summary>
        private string _IDs;

        /// <summary>
        /// IDs is kept as one raw string that is null until set; this class neither splits it on
        /// commas nor checks that each part is a number.
        /// </summary>
        public string IDs
        {
            get { return _IDs; }
            set { _IDs = value; }
        }

        /// <summary>
        /// 整改状态
        /// </summary>
        private int _ReviseStatus;

        /// <summary>
        /// ReviseStatus and ReviewStatus are int codes with no values defined here, and both
        /// default to 0.
        /// </summary>
        public int ReviseStatus
        {
            get { return _ReviseStatus; }
            set { _ReviseStatus = value; }
        }

        /// <summary>
        /// 复查状态
        /// </summary>
        private int _ReviewStatus;

        public int ReviewStatus
        {
            get { return _ReviewStatus; }
            set { _ReviewStatus = value; }
        }
        /// <summary>
        /// 周期类型
        /// </summary>
        private int _CycleType;

        /// <summary>
        /// CycleType is an int code that defaults to 0; no cycle values are defined in this class.
        /// </summary>
        public int CycleType
        {
            get { return _CycleType; }
            set { _CycleType = value; }
        }
        /// <summary>
        /// 点位ID数组
        /// </summary>
        private string _PointIDs;

        /// <summary>
        /// PointIDs is also a raw string that is not parsed here, and unlike IDs it has no
        /// documented separator.
        /// </summary>
        public string PointIDs
        {
            get { return _PointIDs; }
            set { _PointIDs = value; }
        }
       
    }
}
