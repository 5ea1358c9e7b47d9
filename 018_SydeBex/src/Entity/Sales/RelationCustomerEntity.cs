/*
 * Describes one person related to a customer: name, phone, relation text and ID, on top of
 * NSEntityBase.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    public class RelationCustomerEntity : NSEntityBase
    {
        private string _customername;
        /// <summary>
        /// 关系人姓名
        /// </summary>
        public string CustomerName { get { return _customername; } set { _customername = value; } }

        private string _customermobile;
        /// <summary>
        /// 关系人电话
        /// </summary>
        public string CustomerMobile { get { return _customermobile; } set { _customermobile = value; } }

        /// <summary>
        /// The relation is stored as display text, not as a code. Nothing here converts it to or
        /// from the int RelationType used by RelationCustomerAddEntity.
        /// </summary>
        private string _relation;
        /// <summary>
        /// 关系
        /// </summary>
        public string Relation { get { return _relation; } set { _relation = value; } }

        private long _customerid;
        /// <summary>
        /// 关系人ID
        /// </summary>
        public long CustomerID { get { return _customerid; } set { _customerid = value; } }
    }
}
