/*
 * Holds the fields of a salary approval process from the BPM as plain settable properties.
 */
namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    /// <summary>A salary approval process sent by the BPM (form xcsplc).</summary>
    public class SalaryActionE
    {
        public string BPMType { get; set; }
        public string TaskCode { get; set; }
        public string InstanceID { get; set; }
        public int ActionCode { get; set; }
        public string CreateUserID { get; set; }
        public string CheckStatus { get; set; }
        public string Title { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// CAID is text, the same type as SalaryAuditPassE.CAID.
        /// </summary>
        public string CAID { get; set; }
    }
}
