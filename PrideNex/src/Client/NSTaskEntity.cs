using System;

namespace PrideNex.Client
{
    /// <summary>
    /// A task as the history lists show it: one step a user handled (or the task the user started),
    /// with its task (BPMInstTasks).
    /// </summary>
    public class NSTaskEntity
    {
        public int TaskID { get; set; }

        /// <summary>The step handled; callers set the user's step still being handled.</summary>
        public int StepID { get; set; }

        public string ProcessName { get; set; }

        public string Description { get; set; }

        public string SerialNum { get; set; }

        /// <summary>BPMInstTasks.State (Running, Approved, Rejected, Aborted, ...).</summary>
        public string State { get; set; }

        public int UrgentLevel { get; set; }

        public string OwnerAccount { get; set; }

        /// <summary>System_Users.UserName of the task owner.</summary>
        public string OwnerDisplayName { get; set; }

        /// <summary>System_Department.DepartmentName of the task owner.</summary>
        public string OwnerDepartmentName { get; set; }

        public DateTime CreateAt { get; set; }

        /// <summary>DateTime.MinValue while the task runs.</summary>
        public DateTime FinishAt { get; set; }

        /// <summary>The node name of the step handled; callers put the current handlers here.</summary>
        public string Remark { get; set; }

        /// <summary>When the user handled the step.</summary>
        public DateTime HandleAt { get; set; }
    }
}
