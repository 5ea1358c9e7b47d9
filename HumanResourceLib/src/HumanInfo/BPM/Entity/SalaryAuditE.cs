namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    /// <summary>The verdict on one salary sheet: Flag 1 passes it, 0 sends it back.</summary>
    public class SalaryAuditE
    {
        public long SalaryID { get; set; }
        public string Account { get; set; }
        public int Flag { get; set; }
        public string Remark { get; set; }
    }
}
