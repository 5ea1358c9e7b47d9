namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    /// <summary>A shift-change process sent by the BPM: the form's head and its rows.</summary>
    public class WorkShiftE
    {
        public string BPMType { get; set; }
        public string BPMBusinessCode { get; set; }
        public string TaskCode { get; set; }
        public string InstanceID { get; set; }
        public string Remark { get; set; }
        public string CreateUserID { get; set; }
        public string CreateUserAccount { get; set; }
        public int IsVerify { get; set; }
        public int ActionCode { get; set; }
        public WorkShiftDetailE[] Detail { get; set; }
    }

    /// <summary>One row of a shift change: whose shift, from when to when, from which class to which.</summary>
    public class WorkShiftDetailE
    {
        public string UserID { get; set; }
        public string UserName { get; set; }
        public string Account { get; set; }
        public string ChangeBeginDate { get; set; }
        public string ChangeEndDate { get; set; }
        public string Number { get; set; }
        public string BeforeClassID { get; set; }
        public string LastClassID { get; set; }
        public string Remark { get; set; }
    }
}
