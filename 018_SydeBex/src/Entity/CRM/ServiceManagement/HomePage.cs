/*
 * Holds repair statistics for one precinct on one statistic date and inherits from NSEntityBase.
 * It stores the precinct's ID and name, the count left unfinished at the start of the month, the
 * month's total and completed repairs, the number waiting for audit or follow-up, and a completion
 * rate. Every value is set from outside; nothing here computes one value from another.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.CRM.ServiceManagement
{
	#region (1)报修统计信息 +class HomePage
    public class HomePage : NSEntityBase
    {
        /// <summary>
        /// 项目id
        /// </summary>
        private string _PrecinctID;
        public string PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        /// <summary>
        /// 项目名
        /// </summary>
        private string _PrecinctName;
        public string PrecinctName
        {
            get { return _PrecinctName; }
            set { _PrecinctName = value; }
        }

        /// <summary>
        /// 统计日期
        /// </summary>
        private string _StatDate;
        /// <summary>
        /// StatDate is text, so its format depends on whoever fills it.
        /// </summary>
        public string StatDate
        {
            get { return _StatDate; }
            set { _StatDate = value; }
        }

        /// <summary>
        /// 月初未完成
        /// </summary>
        private int _OrigUnfinished;
        /// <summary>
        /// Counts are ints and read as 0 when never set.
        /// </summary>
        public int OrigUnfinished
        {
            get { return _OrigUnfinished; }
            set { _OrigUnfinished = value; }
        }

        /// <summary>
        /// 当月所有报修总数
        /// </summary>
        private int _AllCount;
        public int AllCount
        {
            get { return _AllCount; }
            set { _AllCount = value; }
        }

        /// <summary>
        /// 完成率
        /// </summary>
        private double _CompleteRate;
        /// <summary>
        /// CompleteRate is stored, not derived from CompleteCount and AllCount, so the three values
        /// can disagree if they are set separately.
        /// </summary>
        public double CompleteRate
        {
            get { return _CompleteRate; }
            set { _CompleteRate = value; }
        }

        /// <summary>
        /// 待审核/回访总数
        /// </summary>
        private int _WaitBackCount;
        public int WaitBackCount
        {
            get { return _WaitBackCount; }
            set { _WaitBackCount = value; }
        }

        /// <summary>
        /// 完成数
        /// </summary>
        private int _CompleteCount;
        public int CompleteCount
        {
            get { return _CompleteCount; }
            set { _CompleteCount = value; }
        }
    }
    #endregion
}
