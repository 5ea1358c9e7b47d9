/*
 * Result of a customer lookup, carrying the customer ID, the audit record ID and an integer audit
 * state.
 */
namespace SydeBex.Entity
{
    public class CustomerGETResponse
    {
        //审核状态
        private int _AuditState;
        /// <summary>
        /// 审核状态（1客户创建，2客户修改，3退租）
        /// </summary>
        public int AuditState
        {
            // A fresh instance holds 0 here, and 0 matches none of the states listed in the doc
            // comment.
            get { return _AuditState; }
            set { _AuditState = value; }
        }

        //客户ID
        private long _CustomerId;
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            // The public name CustomerID is backed by the differently cased _CustomerId field, and
            // CustomerAuditID follows the same pattern.
            get { return _CustomerId; }
            set { _CustomerId = value; }
        }

        //客户审核ID
        private long _CustomerAuditId;
        /// <summary>
        /// 客户审核ID
        /// </summary>
        public long CustomerAuditID
        {
            get { return _CustomerAuditId; }
            set { _CustomerAuditId = value; }
        }
    }
}
