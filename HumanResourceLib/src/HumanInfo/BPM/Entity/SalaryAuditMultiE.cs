namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    /// <summary>The verdicts on several salary sheets.</summary>
    public class SalaryAuditMultiE
    {
        public SalaryAuditE[] Detail { get; set; }
    }
}
