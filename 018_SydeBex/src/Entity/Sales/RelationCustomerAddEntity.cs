/*
 * Carries the input for linking a related person to a customer clue: the clue's ID, the related
 * person's ID, name and phone, and an int relation type.
 */
namespace SydeBex.Entity.Sales
{
    public class RelationCustomerAddEntity
    {
        private long _clueid;
        /// <summary>
        /// 客户ID
        /// </summary>
        public long ClueID { get { return _clueid; } set { _clueid = value; } }

        private long _customerid;
        /// <summary>
        /// 关系人ID
        /// </summary>
        public long CustomerID { get { return _customerid; } set { _customerid = value; } }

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
        /// The relation is an int code here, while RelationCustomerEntity holds it as text in
        /// Relation. Neither class holds a mapping between the two.
        /// </summary>
        private int _relationtype;
        /// <summary>
        /// 关系类型
        /// </summary>
        public int RelationType { get { return _relationtype; } set { _relationtype = value; } }
    }
}
