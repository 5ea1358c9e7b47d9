/*
 * Save request that pairs a customer audit ID with a list of description entries.
 */
using System.Collections.Generic;

namespace SydeBex.Entity
{
    public class SaveCustomerDescribe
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

        /// <summary>
        /// The list starts as null, not empty, so code reading List must handle null before
        /// iterating.
        /// </summary>
        private List<GetCustomerDescribeResponse> _List;

        public List<GetCustomerDescribeResponse> List
        {
            get { return _List; }
            set { _List = value; }
        }
    }
}
