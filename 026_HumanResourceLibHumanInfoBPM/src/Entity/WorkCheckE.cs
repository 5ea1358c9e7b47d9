using System;

namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    /// <summary>
    /// A work-check (leave, business trip) process sent by the BPM: the form's head and its rows.
    /// ActionCode: 0 started, 1 agreed at a step, 2 approved at the end, 3 refused, 4 deleted, 5 ended.
    /// </summary>
    public class WorkCheckE
    {
        public string BPMType { get; set; }
        public string BPMBusinessCode { get; set; }
        public string TaskCode { get; set; }
        public string InstanceID { get; set; }
        public long UserID { get; set; }
        public string UserName { get; set; }
        public string InType { get; set; }
        public string Remark { get; set; }
        public string CreateUserID { get; set; }
        public int IsVerify { get; set; }
        public int ActionCode { get; set; }
        public DateTime CreateTime { get; set; }
        public WorkCheckDetailE[] Detail { get; set; }
    }

    /// <summary>One row of a work-check process: who is away, of which kind, from when to when.</summary>
    public class WorkCheckDetailE
    {
        public long UserID { get; set; }
        public string UserName { get; set; }
        public string LeaveType { get; set; }
        public string LeaveTypeID { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        public string LeaveTime { get; set; }
        /// <summary>"1" when LeaveTime counts hours, else days.</summary>
        public string LeaveTimeUnit { get; set; }
        public string Remark { get; set; }
        public int IsSkip { get; set; }
        public int IsBack { get; set; }
        public string IsChangeDay { get; set; }
        public string IsLongLeave { get; set; }
    }
}
