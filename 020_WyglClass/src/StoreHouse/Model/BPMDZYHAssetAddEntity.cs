namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// The form data of the Hotent BPM flow "物资申购" for low-value consumables (低值易耗), as the
    /// BPM posts it (field names are the form's pinyin keys), plus the task the call belongs to.
    /// </summary>
    public class BPMDZYHAssetAddEntity
    {
        public string BPMType { get; set; }
        public string InstanceID { get; set; }
        public string TaskCode { get; set; }
        public int TaskID { get; set; }
        public int ActionCode { get; set; }
        public string billId { get; set; }
        public string sqr { get; set; }
        public long sqrid { get; set; }
        public string sqbm { get; set; }
        public string sqbmid { get; set; }
        public string sqrq { get; set; }
    }
}
