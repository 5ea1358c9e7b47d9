/*
 * Input for finding houses by customer, given as a long customer ID and a mobile phone string.
 * Neither value is checked, so they default to 0 and null.
 */
namespace SydeBex.Entity
{
    public class GetHouseByCustomerInfoRequest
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
        //手机号
        private string _mobilePhone;
        /// <summary>
        /// 手机号 
        /// </summary>
        public string MobilePhone
        {
            get { return _mobilePhone; }
            set { _mobilePhone = value; }

        }

    }
}
