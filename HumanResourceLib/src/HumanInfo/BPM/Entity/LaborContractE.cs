/*
 * Holds the fields of a labour contract process from the BPM as plain settable properties, with no
 * checks of its own.
 */
namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    /// <summary>A labour contract process sent by the BPM (form Ldht).</summary>
    public class LaborContractE
    {
        public string BPMType { get; set; }
        public string InstanceID { get; set; }
        public int ActionCode { get; set; }
        public string CreateUserID { get; set; }
        public string TaskCode { get; set; }
        /// <summary>
        /// UserID, the contract code and kind, the three dates and Remark have the same types as
        /// the parameters of Contract.Add.
        /// </summary>
        public long UserID { get; set; }
        public string contractCode { get; set; }
        public string contractType { get; set; }
        public System.DateTime SignDate { get; set; }
        public System.DateTime BeginDate { get; set; }
        public System.DateTime EndDate { get; set; }
        public string Remark { get; set; }
    }
}
