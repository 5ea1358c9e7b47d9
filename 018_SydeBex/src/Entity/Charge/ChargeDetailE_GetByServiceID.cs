/*
 * Carries a single service-order ID used as a query key. Because it is a long, it reads 0 until
 * set.
 */
namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 账单详情-根据业扩单查询
    /// </summary>
    public class ChargeDetailE_GetByServiceID
    {
        /// <summary>
        /// 业扩单ID
        /// </summary>
        private long _ServiceID;

        public long ServiceID
        {
            get { return _ServiceID; }
            set { _ServiceID = value; }
        }
    }
}
