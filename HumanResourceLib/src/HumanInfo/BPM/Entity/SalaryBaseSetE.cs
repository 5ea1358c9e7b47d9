namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    /// <summary>A process setting the salary bases of a user from a date (forms xcjs, xcjs1).</summary>
    public class SalaryBaseSetE
    {
        public string BPMType { get; set; }
        public string TaskCode { get; set; }
        public string InstanceID { get; set; }
        public int ActionCode { get; set; }
        public string UserID { get; set; }
        public string UserName { get; set; }
        public string StartDate { get; set; }
        public string CreateUserID { get; set; }
        public int IsVerify { get; set; }
        public UserWellArrE[] Detail { get; set; }
    }
}
