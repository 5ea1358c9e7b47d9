/*
 * Holds one resignation's fields: the process instance, its action and creator, and the leaving
 * employee with his leaving date and remark.
 */
namespace HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo
{
    /// <summary>A resignation process sent by the BPM (form yglz).</summary>
    public class BPMUserResignE
    {
        public string BPMType { get; set; }
        public string InstanceID { get; set; }
        public int ActionCode { get; set; }
        public string CreateUserID { get; set; }
        public int IsVerify { get; set; }
        public string TaskCode { get; set; }
        public long UserID { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so when it is left unset it holds DateTime.MinValue.
        /// </summary>
        public System.DateTime FireDate { get; set; }
        public string Remark { get; set; }
    }
}
