namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// The form data of the Hotent BPM flow "实物资产申购采购" (buying a physical asset), as the BPM
    /// posts it (field names are the form's pinyin keys), plus the task the call belongs to.
    /// </summary>
    public class BPMAssetAddEntity
    {
        public string BPMType { get; set; }
        public string InstanceID { get; set; }
        public string TaskCode { get; set; }
        public string TaskID { get; set; }
        public int ActionCode { get; set; }
        public long jbrid { get; set; }
        public string billId { get; set; }
        public string wzsglc { get; set; }
        public string wzsglcid { get; set; }
        public string sgrq { get; set; }
        public string zcmc { get; set; }
        public string zcfl { get; set; }
        public string zclb { get; set; }
        public string pp { get; set; }
        public string ggxh { get; set; }
        public string gdzcbh { get; set; }
        public string dj { get; set; }
        public string gzrq { get; set; }
        public string gzyy { get; set; }
        public string cgrid { get; set; }
        public string syrid { get; set; }
        public string bgrid { get; set; }
        public string lxrdh { get; set; }
        public string cggys { get; set; }
        public string bxdw { get; set; }
        public string dhdz { get; set; }
        public string bxpz { get; set; }
        public string pzrq { get; set; }
    }
}
