/*
 * Carries one row of the pending work-order list for on-site patrol: the responsible user, when
 * the order was raised, where the repair is, and its status and result. It is a plain holder of
 * values with no logic, so nothing here checks or converts what callers put in.
 */
using System;


namespace SydeBex.Entity.WyglBuild
{
    /// <summary>
    /// 维修工单 - 现场巡场 - 待处理工单列表
    /// </summary>
    public class MaintainPlanE_GetHHDList
    {
        private long _chargeUserID;
        /// <summary>
        /// 当前用户ID (主要是员工ID)
        /// </summary>
        public long ChargeUserID
        {
            get { return _chargeUserID; }
            set { _chargeUserID = value; }
        }

        /// <summary>
        /// DateTime is a value type, so a row built without setting this reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        private DateTime _beginDate;
        /// <summary>
        /// 发起时间
        /// </summary>
        public DateTime BeginDate
        {
            get { return _beginDate; }
            set { _beginDate = value; }
        }

        private string _buildName;
        /// <summary>
        /// 报修地点
        /// </summary>
        public string BuildName
        {
            get { return _buildName; }
            set { _buildName = value; }
        }

        /// <summary>
        /// Status and FinishStatus are free text in this row, while the plan-save entity in this
        /// document keeps FinishStatus as an int.
        /// </summary>
        private string _status;
        /// <summary>
        /// 状态
        /// </summary>
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }

        private string _finishStatus;
        /// <summary>
        /// 维修结果
        /// </summary>
        public string FinishStatus
        {
            get { return _finishStatus; }
            set { _finishStatus = value; }
        }

        /// <summary>
        /// The required start and end dates are strings, not DateTime, so no format is enforced and
        /// comparing them needs parsing by the caller.
        /// </summary>
        private string _planBeginDate;
        /// <summary>
        /// 要求维修开始日期
        /// </summary>
        public string PlanBeginDate
        {
            get { return _planBeginDate; }
            set { _planBeginDate = value; }
        }

        private string _planEndDate;
        /// <summary>
        /// 要求维修结束日期
        /// </summary>
        public string PlanEndDate
        {
            get { return _planEndDate; }
            set { _planEndDate = value; }
        }


    }   // end class
}	// end namespace
