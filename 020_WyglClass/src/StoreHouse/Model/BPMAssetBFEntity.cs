namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// The form data of the Hotent BPM flow "资产报废申请" (writing an asset off), as the BPM posts it
    /// (field names are the form's pinyin keys), plus the task the call belongs to.
    /// </summary>
    public class BPMAssetBFEntity
    {
        public string BPMType { get; set; }
        public string InstanceID { get; set; }
        public string TaskCode { get; set; }
        public int ActionCode { get; set; }
        /// <summary>经手人 (the user the flow is handled by).</summary>
        public long jsrid { get; set; }
        /// <summary>资产ID (Assets_AssetsInfo.ID).</summary>
        public string zcid { get; set; }
        /// <summary>资产名称.</summary>
        public string zcmc { get; set; }
        /// <summary>申请日期.</summary>
        public string sqrq { get; set; }
        /// <summary>申请原因.</summary>
        public string sqyy { get; set; }
    }
}
