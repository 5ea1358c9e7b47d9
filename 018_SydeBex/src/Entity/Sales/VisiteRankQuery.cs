namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 到访排名参数
    /// </summary>
    public class VisiteRankQuery
    {
        /// <summary>
        /// This holds the filters and paging for visit rankings.
        /// </summary>
        private long precinctID; //项目ID
        /// <summary>
        /// Here 0 combines first and return visits, and 0 is also the default.
        /// </summary>
        private int visiteWay; //到访方式 0访问量（包含首访和回访）  1首次到访 2回访量
        /// <summary>
        /// The listed ranking codes start at 1, so the default of 0 is not among them.
        /// </summary>
        private int typeID;//排名类型 1日排行 2周排行 3月排行 4年度排名 5季度排行
        /// <summary>
        /// BeginDate and EndDate are strings that are not parsed or ordered here. A begin date
        /// later than the end date is accepted.
        /// </summary>
        private string beginDate;     //统计日期起
        private string endDate; //统计结束日期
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
        /// 到访方式 0访问量（包含首访和回访）  1首次到访 2回访量
        /// </summary>
        public int VisiteWay
        {
            get { return visiteWay; }
            set { visiteWay = value; }
        }
        /// <summary>
        /// 排名类型 1日排行 2周排行 3月排行 4年度排名 5季度排行
        /// </summary>
        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
        /// <summary>
        /// 统计开始日期
        /// </summary>
        public string BeginDate
        {
            get { return beginDate; }
            set { beginDate = value; }
        }
        /// <summary>
        /// 统计结束日期
        /// </summary>
        public string EndDate
        {
            get { return endDate; }
            set { endDate = value; }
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
