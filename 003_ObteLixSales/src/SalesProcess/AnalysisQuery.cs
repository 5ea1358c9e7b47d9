/*
 * A plain holder for customer analysis filter values: salesperson and project IDs, a begin and end
 * date kept as text, visit way, contract state, a Phone2Visit value, property type and parent ID.
 * It has no behaviour of its own; each property only reads or writes its backing field.
 */
namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// 客户分析查询实体
    /// </summary>
    public class AnalysisQuery
    {
        /// <summary>
        /// Salesperson ID is a long here, while ParentID further down is an int.
        /// </summary>
        private long userID;
        /// <summary>
        /// 销售人员
        /// </summary>
        public long UserID
        {
            get { return userID; }
            set { userID = value; } 
        }
        private long precinctID;
        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; } 
        }
        /// <summary>
        /// The dates are stored as plain strings, with no parsing or format check, so their format
        /// is whatever the caller supplies.
        /// </summary>
        private string beginDate;
        /// <summary>
        /// 开始时间
        /// </summary>
        public string BeginDate
        {
            get { return beginDate; }
            set { beginDate = value; } 
        }
        private string endDate;
        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndDate
        {
            get { return endDate; }
            set { endDate = value; } 
        }
        private int firstVisiteWay;
        /// <summary>
        /// 到访方式
        /// </summary>
        public int FirstVisiteWay
        {
            get { return firstVisiteWay; }
            set { firstVisiteWay = value; } 
        }
        private int contractState;
        /// <summary>
        /// 签约状态
        /// </summary>
        public int ContractState
        {
            get { return contractState; }
            set { contractState = value; } 
        }
        /// <summary>
        /// Unlike the other properties, Phone2Visit has no doc comment; it is stored exactly like
        /// the others.
        /// </summary>
        private string phone2Visit;
        public string Phone2Visit
        {
            get { return phone2Visit; }
            set { phone2Visit = value; } 
        }
        private string propertyType;
        /// <summary>
        /// 物业类型
        /// </summary>
        public string PropertyType
        {
            get { return propertyType; }
            set { propertyType = value; } 
        }
        /// <summary>
        /// The only ID in this class held as int rather than long.
        /// </summary>
        private int parentID;
        /// <summary>
        /// 父级ID
        /// </summary>
        public int ParentID
        {
            get { return parentID; }
            set { parentID = value; } 
        }
    }
}
