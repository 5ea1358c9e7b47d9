namespace WyglClass.StoreHouse
{
    /// <summary>
    /// One call of an outside interface about a store-house bill, as written to SH_SyncLog.
    /// </summary>
    public class SHInterfaceLogE
    {
        public long BillID { get; set; }
        public string BillNo { get; set; }
        public string BillTypeName { get; set; }
        public string InterfaceTypeName { get; set; }
        public string RequestURL { get; set; }
        public string RequestData { get; set; }
        public string ResponseData { get; set; }
        public int IsSuccess { get; set; }
    }
}
