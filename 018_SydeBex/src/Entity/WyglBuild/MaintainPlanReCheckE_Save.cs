/*
 * Carries a customer follow-up record saved against a work order: what was said, who made the
 * visit, when, its status and whether it passed. Each property simply stores what it is given.
 */
using System;


namespace SydeBex.Entity.WyglBuild
{
    /// <summary>
    /// 维修工单操作记录 - 客户回访Save
    /// </summary>
    public class MaintainPlanReCheckE_Save
    {

        private long _id;
        /// <summary>
        /// 编号
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _monitorContent;
        /// <summary>
        /// 回访内容
        /// </summary>
        public string MonitorContent
        {
            get { return _monitorContent; }
            set { _monitorContent = value; }
        }

        private long _monitorUserID;
        /// <summary>
        /// 回访人ID
        /// </summary>
        public long MonitorUserID
        {
            get { return _monitorUserID; }
            set { _monitorUserID = value; }
        }

        /// <summary>
        /// DateTime value type, so an unset date reads as DateTime.MinValue, not null.
        /// </summary>
        private DateTime _monitorDate;
        /// <summary>
        /// 回访日期
        /// </summary>
        public DateTime MonitorDate
        {
            get { return _monitorDate; }
            set { _monitorDate = value; }
        }

        /// <summary>
        /// An int with no value list given here; any number is stored.
        /// </summary>
        private int _reCheckStatus;
        /// <summary>
        /// 回访状态
        /// </summary>
        public int ReCheckStatus
        {
            get { return _reCheckStatus; }
            set { _reCheckStatus = value; }
        }

        /// <summary>
        /// Only 1 is documented, as a pass; the meaning of 0 and other values is left to whoever
        /// reads the field.
        /// </summary>
        private int _isReCheckPass;
        /// <summary>
        /// 是否合格 1 -  合格
        /// </summary>
        public int IsReCheckPass
        {
            get { return _isReCheckPass; }
            set { _isReCheckPass = value; }
        }


    }   // end class
}	// end namespace
