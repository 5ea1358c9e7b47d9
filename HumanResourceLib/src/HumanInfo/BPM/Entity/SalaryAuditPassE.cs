namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    /// <summary>The salary batch (CAID) to publish once passed.</summary>
    public class SalaryAuditPassE
    {
        public string CAID { get; set; }
    }
}
