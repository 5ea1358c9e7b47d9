/*
 * Response wrapper carrying only a customer audit ID as a long, which reads 0 until it is
 * assigned.
 */
namespace SydeBex.Entity
{
    public class GetCustomerAuditIDResponse
    {

        //客户审核ID
        private long _CustomerAuditID;
        /// <summary>
        /// 客户审核ID
        /// </summary>
        public long CustomerAuditID
        {
            get { return _CustomerAuditID; }
            set { _CustomerAuditID = value; }
        }
    }
}
