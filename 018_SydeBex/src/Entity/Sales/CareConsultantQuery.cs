namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 查询顾问统计参数
    /// </summary>
    public class CareConsultantQuery
    {
        /// <summary>
        /// This holds the filters and paging for consultant statistics.
        /// </summary>
        private long precinctID;//项目ID
        /// <summary>
        /// The default of 0 selects the followed-consultant count. The codes are plain ints with no
        /// enum behind them.
        /// </summary>
        private int typeID; //0关注顾问人数统计 1今日关注顾问人数统计 2今日未联络顾问关注人数统计 3超时跟踪顾问人数统计 4超时新增顾问人数统计 5超时顾问跟客转线索人数统计 6未确认顾问人数统计
        /// <summary>
        /// The date codes here start at 0 for today. They differ from SalesPaymentSumQuery, where 8
        /// means today.
        /// </summary>
        private int dateType;//日期类型 0：本日；1：本周；2：本月；3：本季度；4：本年
        /// <summary>
        /// This is a name, not an ID, and it is stored without trimming.
        /// </summary>
        private string queryUserName;//远程登陆员姓名
        /// <summary>
        /// Paging values are unchecked and default to 0.
        /// </summary>
        private int pageSize;	//分页每页条数
        private int currentPage;	//当前页

        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        /// <summary>
        /// 0关注顾问人数统计 1今日关注顾问人数统计 2今日未联络顾问关注人数统计 3超时跟踪顾问人数统计 4超时新增顾问人数统计 5超时顾问跟客转线索人数统计 6未确认顾问人数统计
        /// </summary>
        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
        /// <summary>
        /// 日期类型 0：本日；1：本周；2：本月；3：本季度；4：本年
        /// </summary>
        public int DateType
        {
            get { return dateType; }
            set { dateType = value; }
        }
        /// <summary>
        /// 远程登陆员姓名
        /// </summary>
        public string QueryUserName
        {
            get { return queryUserName; }
            set { queryUserName = value; }
        }
        /// <summary>
        /// 分页每页条数
        /// </summary>
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }
        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage
        {
            get { return currentPage; }
            set { currentPage = value; }
        }
    }
}
