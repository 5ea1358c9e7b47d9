/*
 * Carries one weekly report record for a project plan, tied to a workflow task. It holds the
 * drafter, the report's date range, the plan and project IDs and the approval state. Every
 * property except TaskStateName is a plain wrapper over a private field. TaskStateName turns the
 * stored TaskState code into a display name through BPMUtility and keeps the result.
 */
using System;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
namespace ObteLix.Project.Model
{
    /// <summary>
    /// 项目工作计划周报
    /// </summary>
    public class ProjectPlanWeeklyReportEntity: NSEntityBase
    {
		/// <summary>
		/// Cache for TaskStateName. It stays null until that getter first runs, and it is separate
		/// from _taskstate, so setting TaskState afterwards does not refresh the name.
		/// </summary>
		private string _taskStateName;
		private int _taskid;
        /// <summary>
        /// 项目计划周报TaskId
        /// </summary>
        public int TaskID
        {
            get { return _taskid; }
            set { _taskid = value; }
        }
        private string _draftperson;
        /// <summary>
        /// 起草人
        /// </summary>
        public string DraftPerson
        {
            get { return _draftperson; }
            set { _draftperson = value; }
        }
        private string _draftaccount;
        /// <summary>
        /// 起草人的账号
        /// </summary>
        public string DraftAccount
        {
            get { return _draftaccount; }
            set { _draftaccount = value; }
        }
        private long _draftuserid;
        /// <summary>
        /// 起草人的所有者ID
        /// </summary>
        public long DraftUserID
        {
            get { return _draftuserid; }
            set { _draftuserid = value; }
        }
        private DateTime _createdate;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            get { return _createdate; }
            set { _createdate = value; }
        }
        private DateTime _reportbegindate;
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime ReportBeginDate
        {
            get { return _reportbegindate; }
            set { _reportbegindate = value; }
        }
        private DateTime _reportenddate;
        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime ReportEndDate
        {
            get { return _reportenddate; }
            set { _reportenddate = value; }
        }
        private long _projectplanid;
        /// <summary>
        /// 项目计划编号
        /// </summary>
        public long ProjectPlanID
        {
            get { return _projectplanid; }
            set { _projectplanid = value; }
        }
        private long _projectid;
        /// <summary>
        /// 项目编号
        /// </summary>
        public long ProjectID
        {
            get { return _projectid; }
            set { _projectid = value; }
        }
        private string _taskstate;
        /// <summary>
        /// 审批状态
        /// </summary>
        public string TaskState
        {
            get { return _taskstate; }
            set { _taskstate = value; }
        }
		
		public string TaskStateName
		{
			get
			{
				// A null or empty cache triggers the lookup. If the lookup itself returns null or
				// empty, it is repeated on every read.
				if(string.IsNullOrEmpty(_taskStateName))
				{
					// Uses the TaskState value current at the time of this first successful read.
					_taskStateName= BPMUtility.GetTaskStateName(TaskState);
				}
				return _taskStateName;
			}
		}
    }
}
