namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// Invoice number linked to a storeroom.
    /// </summary>
    public class InvoiceE
    {
        private long _ID; //ID
        private long _HouseID; //库房ID
        /// <summary>
        /// Only 1 and 2 have a stated meaning; other ints are stored without a check.
        /// </summary>
        private int _InvoiceType; //发票类型: 1=普通,2=专用
        private string _Invoice; //发票号

        /// <summary>
        /// ID
        /// </summary>		
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 库房ID
        /// </summary>		
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// 发票类型: 1=普通,2=专用
        /// </summary>		
        public int InvoiceType
        {
            get { return _InvoiceType; }
            set { _InvoiceType = value; }
        }
        /// <summary>
        /// 发票号
        /// </summary>		
        public string Invoice
        {
            get { return _Invoice; }
            set { _Invoice = value; }
        }
    }
}
