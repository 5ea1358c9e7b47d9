/*
 * Holds warehouse-module transfer objects. ZCGZBillE is one row in a list of purchase orders
 * waiting to be matched, with the order number, department, applicant, date, order type and
 * invoice type as both a code and display text. BillE carries an off-shelf bill and its detail
 * lines as two separate JSON strings for saving.
 */
namespace SydeBex.Entity.StoreHouseE
{
    /// <summary>
    /// 仓库模块-待配采购单
    /// </summary>
    public class ZCGZBillE
    {
        /// <summary>
        /// The row ID is a long and reads 0 when unset.
        /// </summary>
        private long _ID;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 采购单号
        /// </summary>
        private string _BillNo;

        public string BillNo
        {
            get { return _BillNo; }
            set { _BillNo = value; }
        }
        /// <summary>
        /// 采购部门名称
        /// </summary>
        private string _DeptName;

        public string DeptName
        {
            get { return _DeptName; }
            set { _DeptName = value; }
        }
        /// <summary>
        /// 申请人
        /// </summary>
        private string _ApplyUserName;

        public string ApplyUserName
        {
            get { return _ApplyUserName; }
            set { _ApplyUserName = value; }
        }
        /// <summary>
        /// 申请日期
        /// </summary>
        private string _ApplyDate;

        /// <summary>
        /// The apply date is kept as a string, so any ordering by date depends on how that text is
        /// formatted.
        /// </summary>
        public string ApplyDate
        {
            get { return _ApplyDate; }
            set { _ApplyDate = value; }
        }
        /// <summary>
        /// 订单类型
        /// </summary>
        private string _BuyTypeName;

        public string BuyTypeName
        {
            get { return _BuyTypeName; }
            set { _BuyTypeName = value; }
        }
        /// <summary>
        /// 发票类型编号
        /// </summary>
        private int _InvoiceType;

        /// <summary>
        /// The invoice type is held twice, as a numeric code here and as display text in Invoice
        /// below, and nothing keeps the two in step.
        /// </summary>
        public int InvoiceType
        {
            get { return _InvoiceType; }
            set { _InvoiceType = value; }
        }
        /// <summary>
        /// 发票类型
        /// </summary>
        private string _Invoice;

        public string Invoice
        {
            get { return _Invoice; }
            set { _Invoice = value; }
        }

    }
    /// <summary>
    /// 保存下架单和明细单
    /// </summary>
    public class BillE
    { 
        /// <summary>
        /// 下架单
        /// </summary>
        private string _BillJson;

        /// <summary>
        /// The header is unparsed text; this class checks neither that it is valid JSON nor that it
        /// matches DetailJson.
        /// </summary>
        public string BillJson
        {
            get { return _BillJson; }
            set { _BillJson = value; }
        }
	 /// <summary>
        /// 下架单明细
        /// </summary>
        private string _DetailJson;

        /// <summary>
        /// The detail lines arrive as a separate string, so the header and its lines are set and
        /// read independently of each other.
        /// </summary>
        public string DetailJson
        {
            get { return _DetailJson; }
            set { _DetailJson = value; }
        }

    }
}
