/*
 * Carries the fields saved from a work order's task-detail screen: who repaired it, why, when it
 * was finished, the hours spent and how it ended. Every property is a direct get/set over its
 * backing field, so no field is derived from another and no value is checked.
 */
using System;


namespace SydeBex.Entity.WyglBuild
{
    /// <summary>
    /// 维修工单 - 工单列表 - 任务详情保存
    /// </summary>
    public class MaintainPlanE_PlanSave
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

        private string _remark;
        /// <summary>
        /// 其他（备注）
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        /// <summary>
        /// The repairer's ID and name are stored separately; setting one never updates the other,
        /// so callers must keep them consistent.
        /// </summary>
        private long _maintainUserID;
        /// <summary>
        /// 维修人ID
        /// </summary>
        public long MaintainUserID
        {
            get { return _maintainUserID; }
            set { _maintainUserID = value; }
        }

        private string _maintainUserName;
        /// <summary>
        /// 维修人
        /// </summary>
        public string MaintainUserName
        {
            get { return _maintainUserName; }
            set { _maintainUserName = value; }
        }

        private string _maintainContent;
        /// <summary>
        /// 维修原因
        /// </summary>
        public string MaintainContent
        {
            get { return _maintainContent; }
            set { _maintainContent = value; }
        }

        private string _status;
        /// <summary>
        /// 状态
        /// </summary>
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// Left unset, this reads as DateTime.MinValue, which a consumer cannot tell apart from a
        /// real value without its own check.
        /// </summary>
        private DateTime _completedDate;
        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime CompletedDate
        {
            get { return _completedDate; }
            set { _completedDate = value; }
        }

        /// <summary>
        /// Hours are a double, so fractional values such as 1.5 are kept as given.
        /// </summary>
        private double _manHour;
        /// <summary>
        /// 工时
        /// </summary>
        public double ManHour
        {
            get { return _manHour; }
            set { _manHour = value; }
        }

        /// <summary>
        /// A plain int with no documented values here; any number is accepted.
        /// </summary>
        private int _buildStatus;
        /// <summary>
        /// 是否建议
        /// </summary>
        public int BuildStatus
        {
            get { return _buildStatus; }
            set { _buildStatus = value; }
        }

        /// <summary>
        /// The doc comment names 1 and 2 as the meaningful values, but the setter accepts any int,
        /// including the default 0 when left unset.
        /// </summary>
        private int _finishStatus;
        /// <summary>
        /// 是否意外完成 1 是 2 否
        /// </summary>
        public int FinishStatus
        {
            get { return _finishStatus; }
            set { _finishStatus = value; }
        }

        /// <summary>
        /// Free text with no link in code to FinishStatus; it is stored whatever FinishStatus
        /// holds.
        /// </summary>
        private string _unusualFinishReason;
        /// <summary>
        /// 无法修复原因
        /// </summary>
        public string UnusualFinishReason
        {
            get { return _unusualFinishReason; }
            set { _unusualFinishReason = value; }
        }

    }   // end class
}	// end namespace
