/*
 * Carries the filters of a payment query: precinct short name, a 0/1 owner-or-tenant type, house,
 * customer and billing period. It also holds order number, bill number and payment time. Every
 * property wraps its own private field, and every text value is a plain string with no parsing.
 */
namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 查询缴费单号入参
    /// </summary>
    public class QueryChargePaymentEntity
    {
        string precinctShortName;
        /// <summary>
        /// 小区简称
        /// </summary>
        public string PrecinctShortName
        {
            get { return precinctShortName; }
            set { precinctShortName = value; }
        }
        /// <summary>
        /// 0为业主 1为租客
        /// </summary>
        public int TypeID { 
            // Per its comment, 0 means owner and 1 tenant. 0 is also the int default, so an unset
            // type carries the owner value.
            get { return typeID; } 
            set { typeID = value; } 
        }
        int typeID;

        /// <summary>
        /// 房屋
        /// </summary>
        public string HouseID
        {
            // House is text here, matching ChargePaymentListEntity.HouseID.
            get { return houseID; }
            set { houseID = value; }
        }
        string houseID;

        /// <summary>
        /// 业主
        /// </summary>
        public long CustomerID
        {
            get { return customerID; }
            set { customerID = value; }
        }
        /// <summary>
        /// The explicit 0 equals the long default.
        /// </summary>
        long customerID = 0;


        /// <summary>
        /// 帐期开始日期
        /// </summary>
        public string BeginDate
        {
            // Period bounds are strings; nothing here checks that BeginDate comes before EndDate.
            get { return beginDate; }
            set { beginDate = value; }
        }
        string beginDate;

        /// <summary>
        /// 帐期结束日期
        /// </summary>
        public string EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }
        string endDate;

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo
        {
            get { return orderNo; }
            set { orderNo = value; }
        }
        string orderNo;

        /// <summary>
        /// 账单号
        /// </summary>
        public string BillNo
        { 
            get { return billNo; } 
            set { billNo = value; } 
        }
        string billNo;

        /// <summary>
        /// 付款时间
        /// </summary>
        public string OrderPayTime
        {
            get { return orderPayTime; }
            set { orderPayTime = value; }
        }

        string orderPayTime;
    }
}
