namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    /// <summary>A process asking for the salary base of a user (form xcjscx).</summary>
    public class SalaryBaseGetE
    {
        public string BPMType { get; set; }
        public string TaskCode { get; set; }
        public string InstanceID { get; set; }
        public int ActionCode { get; set; }
        public string UserID { get; set; }
        public string WellName { get; set; }
    }
}
