/*
 * Query input for customer charge records: filters by precinct, house IDs, customer, user, house
 * name and customer name, plus paging by PageSize and PageIndex. Every property is a plain field
 * pair with no validation, so unset numbers read 0 and unset strings read null.
 */
namespace SydeBex.Entity
{
    /// <summary>
    /// 客户欠费记录请求
    /// </summary>
    public class GetCustomerChargeInfoRequest
    {

        //公寓ID
        private long _PrecinctID;
        /// <summary>
        /// 公寓ID
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }


        //房屋ID
        private string _HouseIDs;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public string HouseIDs
        {
            // Unlike the other IDs, this one is a string, so any splitting or parsing of its
            // contents is left to the code that reads it.
            get { return _HouseIDs; }
            set { _HouseIDs = value; }
        }

        //客户ID
        private long _CustomerID;
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        //每页条数
        private int _PageSize;
        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageSize
        {
            // There is no range check: a PageSize or PageIndex of 0 or a negative value is stored
            // exactly as given.
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        //页码
        private int _PageIndex;
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        //用户ID
        private long _UserID;
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        //房屋名称
        private string _HouseName;
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        //客户姓名
        private string _CustomerName;
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }

        }
    }
}
