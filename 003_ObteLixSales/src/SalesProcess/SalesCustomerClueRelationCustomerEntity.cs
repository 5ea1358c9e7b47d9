/*
 * An entity for one customer linked to a sales clue: name, mobile number, relation and customer
 * ID. It is the item type of the list that SalesClueRelationCustomer.GetRelationCustomerList
 * returns.
 */
using COSystemLib.Base;

namespace ObteLix.Sales.SalesProcess
{
    public class SalesCustomerClueRelationCustomerEntity : NSEntityBase //客户关联实体
    {
        private string _CustomerName;
        private string _CustomerMobile;
        /// <summary>
        /// The relation is held as a string here, while adding a link takes RelationType as an int.
        /// </summary>
        private string _Relation;
        private long _CustomerID;
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        /// <summary>
        /// 客户电话
        /// </summary>
        public string CustomerMobile
        {
            get { return _CustomerMobile; }
            set { _CustomerMobile = value; }
        }

        /// <summary>
        /// 关系类型
        /// </summary>
        public string Relation
        {
            get { return _Relation; }
            set { _Relation = value; }
        }

        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
    }

}
