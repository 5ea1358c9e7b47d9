/*
 * Paged customer search input: page position and size, a query type that selects what QueryContent
 * is matched against, the content itself, and a house name filter.
 */
namespace SydeBex.Entity
{
    /// <summary>
    /// 客户列表查询请求参数
    /// </summary>
    public class SearchCustomerListRequest
    {
        //开始条数
        private int _PageIndex;
        /// <summary>
        /// 开始条数
        /// </summary>
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        //每页数量
        private int _PageSize;
        /// <summary>
        /// 每页数量
        /// </summary>
        public int PageSize
        {
            // PageIndex and PageSize are stored as given, and 0 or negative values are not
            // rejected here.
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        //查询类型
        private int _queryType;
        /// <summary>
        /// 查询类型（1客户姓名，2CN号），传3查全部
        /// </summary>
        public int QueryType
        {
            // An unset request has QueryType 0, which is none of the listed values 1, 2 or 3, and
            // nothing here maps it to a default.
            get { return _queryType; }
            set { _queryType = value; }
        }

        //查询内容
        private string _queryContent;
        /// <summary>
        /// 查询内容
        /// </summary>
        public string QueryContent
        {
            get { return _queryContent; }
            set { _queryContent = value; }
        }
        //楼宇名称
        private string _HouseName;
        /// <summary>
        /// 楼宇名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
       
    }
}
