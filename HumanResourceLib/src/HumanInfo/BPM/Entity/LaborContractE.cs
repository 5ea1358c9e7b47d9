namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    /// <summary>A labour contract process sent by the BPM (form Ldht).</summary>
    public class LaborContractE
    {
        public string BPMType { get; set; }
        public string InstanceID { get; set; }
        public int ActionCode { get; set; }
        public string CreateUserID { get; set; }
    }
}
