using System;

namespace PrideNex.Client
{
    /// <summary>
    /// One open human step of a running BPM task (a row of BPMInstProcSteps joined with BPMInstTasks).
    /// </summary>
    public class NSBPMTaskListItem
    {
        public int TaskID { get; set; }

        public int StepID { get; set; }

        public string ProcessName { get; set; }

        public int UrgentLevel { get; set; }

        /// <summary>BPMSysMemberIDMap.MemberFullName of the task owner's position.</summary>
        public string OwnerPosition { get; set; }

        public string OwnerAccount { get; set; }

        /// <summary>System_Users.UserName of the task owner.</summary>
        public string OwnerDisplayName { get; set; }

        /// <summary>System_Users.UserName of the task owner.</summary>
        public string OwnerFullName { get; set; }

        public DateTime CreateAt { get; set; }

        public string Description { get; set; }

        /// <summary>The node name of the step.</summary>
        public string StepName { get; set; }

        public DateTime ReceiveAt { get; set; }

        public string SerialNum { get; set; }
    }
}
