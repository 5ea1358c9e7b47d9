namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    /// <summary>A clock-in (missed punch) process sent by the BPM: the form's head and its rows.</summary>
    public class ClockInE
    {
        public string BPMType { get; set; }
        public string BPMBusinessCode { get; set; }
        public string TaskCode { get; set; }
        public string InstanceID { get; set; }
        public string InType { get; set; }
        public long UserID { get; set; }
        public string UserName { get; set; }
        public string Remark { get; set; }
        public string CreateUserID { get; set; }
        public int IsVerify { get; set; }
        public int ActionCode { get; set; }
        public ClockInDetailE[] Detail { get; set; }
    }

    /// <summary>One row of a clock-in process: whose punch, at what time.</summary>
    public class ClockInDetailE
    {
        public string UserID { get; set; }
        public string UserName { get; set; }
        public string FillDate { get; set; }
        public string Remark { get; set; }
    }
}
