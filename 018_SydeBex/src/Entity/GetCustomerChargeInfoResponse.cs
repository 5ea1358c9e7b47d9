/*
 * One row of customer charge data: customer and house identity, customer type as display text,
 * mobile phone and two money amounts. The amounts are decimal, so currency values add without
 * binary rounding error, and they default to 0 when unset.
 */
namespace SydeBex.Entity
{
    public class GetCustomerChargeInfoResponse
    {
        //客户ID
        private long _CustomerID;
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        //客户姓名
        private string _CustomerName;
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        //房屋ID
        private long _HouseID;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        //房屋名称
        private string _HouseName;
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        //客户类型
        private string _CustomerTypeName;
        /// <summary>
        /// 客户类型
        /// </summary>
        public string CustomerTypeName
        {
            // The customer type is carried as its display name string, not as a numeric code.
            get { return _CustomerTypeName; }
            set { _CustomerTypeName = value; }
        }

        //手机号
        private string _mobilePhone;
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone
        {
            // MobilePhone is backed by the lower-case _mobilePhone field.
            get { return _mobilePhone; }
            set { _mobilePhone = value; }
        }

        //应收合计
        private decimal _ShouldPay;
        /// <summary>
        /// 应收合计
        /// </summary>
        public decimal ShouldPay
        {
            // ShouldPay and DelayShouldPay are kept apart and nothing here combines them. For
            // example, 100.00 and 5.50 stay separate until a caller adds them to get 105.50.
            get { return _ShouldPay; }
            set { _ShouldPay = value; }
        }

        //应收延滞金
        private decimal _DelayShouldPay;
        /// <summary>
        /// 应收延滞金
        /// </summary>
        public decimal DelayShouldPay
        {
            get { return _DelayShouldPay; }
            set { _DelayShouldPay = value; }
        }
    }
}
