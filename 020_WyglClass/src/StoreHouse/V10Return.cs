namespace WyglClass.StoreHouse
{
    /// <summary>The reply of the V10 work-order interface to a pushed requisition; "200" means accepted.</summary>
    public class V10Return
    {
        public string resultCode { get; set; }
        public string resultMsg { get; set; }
    }
}
