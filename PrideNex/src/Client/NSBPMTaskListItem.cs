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

        /// <summary>System_Department.DepartmentName of the task owner.</summary>
        public string CreatDepartment { get; set; }

        private NSBPMTaskListItemExtend extend = new NSBPMTaskListItemExtend();

        /// <summary>What a to-do of another system or a shared step adds.</summary>
        public NSBPMTaskListItemExtend Extend
        {
            get { return extend; }
            set { extend = value; }
        }
    }

    /// <summary>
    /// The part of a to-do that the BPM step itself lacks: a to-do of another system (ThirdSystemTasks)
    /// names its system and the address it is handled at; a step taken from the shared set is in share.
    /// </summary>
    public class NSBPMTaskListItemExtend
    {
        /// <summary>Empty for a BPM step; else the system the to-do comes from.</summary>
        public string TaskSource { get; set; }

        public string DealUrl { get; set; }

        public bool IsInShare { get; set; }

        public int UrgentLevel { get; set; }

        /// <summary>1 where the to-do is handled at its own mobile address.</summary>
        public int IsNewMobile { get; set; }

        /// <summary>Who handles the current step.</summary>
        public string CurrStepHandleName { get; set; }

        /// <summary>1 where the handler has opened the to-do.</summary>
        public int HandlerRead { get; set; }

        public string OwnterDepartmentName { get; set; }
    }
}
