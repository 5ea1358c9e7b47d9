/*
 * Holds one weekly schedule topic: flags for this week and next week, the plan id and topic, a
 * status code with its display text, a completion rate, planned, actual and planning dates, user
 * and calendar ids, and an operation flag. Each private field sits behind a plain get/set
 * property, inherited from NSEntityBase. The five read-only *Str properties format their matching
 * DateTime through ToFriendlyDateString each time they are read.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.OfficeManagement.ProjectManager
{
    //本周日程表主题实体
    public class WeekPlanTopicE : NSEntityBase
    {
        //是否属于本周
        private int iIsInCurrWeek;
        /// <summary>
        /// Kept as an int rather than a bool, so any integer the caller stores passes through
        /// unchanged.
        /// </summary>
        public int IsInCurrWeek
        {
            get { return iIsInCurrWeek; }
            set { iIsInCurrWeek = value; }
        }

        //是否属于下周
        private int iIsFutureWeek;
        public int IsFutureWeek
        {
            get { return iIsFutureWeek; }
            set { iIsFutureWeek = value; }
        }
        //日程表编码
        private int iPlanningID;
        public int PlanningID
        {
            get { return iPlanningID; }
            set { iPlanningID = value; }
        }
        //日程表主题
        private string strTopic;
        public string Topic
        {
            get { return strTopic; }
            set { strTopic = value; }
        }
        //状态
        private int iStatus;
        public int Status
        {
            get { return iStatus; }
            set { iStatus = value; }
        }
        //状态文本
        private string strStatusName;
        public string StatusName
        {
            get { return strStatusName; }
            set { strStatusName = value; }
        }
        //完成率
        private string strPercentRate;
        /// <summary>
        /// The completion rate is held as text, so its formatting is fixed by whoever sets it and
        /// no arithmetic is done on it here.
        /// </summary>
        public string PercentRate
        {
            get { return strPercentRate; }
            set { strPercentRate = value; }
        }

        //计划开始时间
        private DateTime dtmBeginDate;
        /// <summary>
        /// DateTime is a value type, so a date that is never assigned reads back as
        /// DateTime.MinValue rather than null, and the *Str properties below format that value too.
        /// </summary>
        public DateTime BeginDate
        {
            get { return dtmBeginDate; }
            set { dtmBeginDate = value; }
        }
        //计划结束时间
        private DateTime dtmEndDate;
        public DateTime EndDate
        {
            get { return dtmEndDate; }
            set { dtmEndDate = value; }
        }

        //实际开始时间
        private DateTime dtmRealBeginDate;
        public DateTime RealBeginDate
        {
            get { return dtmRealBeginDate; }
            set { dtmRealBeginDate = value; }
        }
        //实际结束时间
        private DateTime dtmRealEndDate;
        public DateTime RealEndDate
        {
            get { return dtmRealEndDate; }
            set { dtmRealEndDate = value; }
        }
        //计划日期
        private DateTime dtmPlanningDate;
        public DateTime PlanningDate
        {
            get { return dtmPlanningDate; }
            set { dtmPlanningDate = value; }
        }


        //用户编码
        private long lngUserID;
        public long UserID
        {
            get { return lngUserID; }
            set { lngUserID = value; }
        }
        //用户名称
        private long lngUserName;
        public long UserName
        {
            get { return lngUserName; }
            set { lngUserName = value; }
        }

        //操作标志，0 查看 1 编辑 2 可以编辑完成比例
        private int iOperationFlag;
        /// <summary>
        /// A plain int: nothing in this class limits it to the values listed in the field comment.
        /// </summary>
        public int OperationFlag
        {
            get { return iOperationFlag; }
            set { iOperationFlag = value; }
        }

        //WEEK_CALENDER表编号
        private long lngCalenderID;
        public long CalenderID
        {
            get { return lngCalenderID; }
            set { lngCalenderID = value; }
        }

        //计划开始时间
        public string BeginDateStr
        {
            // Has no backing field; the text is recomputed from BeginDate on every read, so it
            // always follows the latest value set.
            get
            {
                return BeginDate.ToFriendlyDateString();
            }
        }
        //计划结束时间
        public string EndDateStr
        {
            // Derived from EndDate on each read, in the same way as BeginDateStr.
            get
            {
                return EndDate.ToFriendlyDateString();
            }
        }
        //实际开始时间
        public string RealBeginDateStr
        {
            // Derived from RealBeginDate on each read; an unset actual start formats
            // DateTime.MinValue.
            get
            {
                return RealBeginDate.ToFriendlyDateString();
            }
        }
        //实际结束时间
        public string RealEndDateStr
        {
            // Derived from RealEndDate on each read; an unset actual end formats
            // DateTime.MinValue.
            get
            {
                return RealEndDate.ToFriendlyDateString();
            }
        }
        //计划日期
        public string PlanningDateStr
        {
            // Derived from PlanningDate on each read, in the same way as the other *Str
            // properties.
            get
            {
                return PlanningDate.ToFriendlyDateString();
            }
        }
    }
}
