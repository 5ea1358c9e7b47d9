/*
 * Save request that ties a customer audit ID and a customer ID to a house type, an isChoiceAgain
 * value, an item ID and a list of GetCustomerH entries.
 */
using System.Collections.Generic;

namespace SydeBex.Entity
{
    public class SaveCustomerH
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
        private int _HouseType;

        public int HouseType
        {
            get { return _HouseType; }
            set { _HouseType = value; }
        }
        /// <summary>
        /// This value is stored as an int rather than a bool, so any integer is accepted. The
        /// property keeps the lower-case name isChoiceAgain.
        /// </summary>
        private int _isChoiceAgain;

        public int isChoiceAgain
        {
            get { return _isChoiceAgain; }
            set { _isChoiceAgain = value; }
        }
        private long _CustomerId;

        public long CustomerID
        {
            get { return _CustomerId; }
            set { _CustomerId = value; }
        }

        /// <summary>
        /// The list starts as null rather than empty, so readers must check it before iterating.
        /// </summary>
        private List<GetCustomerH> _List;

        public List<GetCustomerH> List
        {
            get { return _List; }
            set { _List = value; }
        }
        //房屋ID
        private long _ItemID;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
    }
}
