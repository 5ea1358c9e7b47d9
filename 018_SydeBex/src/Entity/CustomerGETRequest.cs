/*
 * Lookup input that identifies a customer by mobile phone or customer number, with a long item ID
 * alongside. Values pass through unchanged.
 */
namespace SydeBex.Entity
{
    /// <summary>
    /// 客户根据手机号或者客户编号查询请求参数
    /// </summary>
    public class CustomerGETRequest
    {
        //手机号
        private string _MobilePhone;
        /// <summary>
        ///手机号
        /// </summary>
        public string MobilePhone
        {
            // Unset strings stay null and ItemID stays 0. Nothing here requires either MobilePhone
            // or Number to be filled in.
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }

        //公寓ID
        private long _ItemID;
        /// <summary>
        /// 公寓ID
        /// </summary>
        public long ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }

        //客户编号
        private string _Number;
        /// <summary>
        /// 客户编号
        /// </summary>
        public string Number
        {
            get { return _Number; }
            set { _Number = value; }
        }

    }
}
