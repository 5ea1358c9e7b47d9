/*
 * Collects the search filters for one user's tracking records: project, seat user, customer name,
 * state, intention level, visit method, two date ranges, paging, search source and sort type.
 * Apart from the user ID, the paging values, the source and the sort, every filter is a string, so
 * an unset filter is null rather than 0. The properties keep values exactly as given, with no
 * parsing or range checks, and leave their meaning to whatever reads the instance.
 */
using SydeBex;
using SydeBex.Entity;

namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 我的跟踪记录查询参数
    /// </summary>
    public class MyTrackQuery
    {
        /// <summary>
        /// Most query classes here use a long for the project ID, but this one is a string. It is
        /// not parsed here, so any text is accepted.
        /// </summary>
        private string precinctID;//项目ID
        /// <summary>
        /// A long that stays 0 until assigned.
        /// </summary>
        private long userID;//全局坐席（顾问或管理线上员）ID
        private string customerName;//客户姓名
        /// <summary>
        /// Customer state, intention level and visit method are strings, so this class does not
        /// limit them to any code set.
        /// </summary>
        private string customerState;//客户状态
        private string intentionLevel;//意向度
        private string visiteWay;//到访方式
        /// <summary>
        /// Both ends of the first-visit range are strings. No date format is required, and the
        /// begin date need not come before the end date.
        /// </summary>
        private string firstVisiteBeginDate;//首次到访起始时间
        private string firstVisiteEndDate;// 首次到访结束时间
        /// <summary>
        /// Together with lastVisitedEndDate, this gives the begin and end of the last return-visit
        /// range. Both are unchecked strings.
        /// </summary>
        private string lastVisitedBeginDate;//最后一次回访时间
        private string lastVisitedEndDate;//结束时间
        private int pageSize;	//分页每页条数
        private int currentPage;	//当前页
        /// <summary>
        /// No codes are listed for search source or sort type, and both default to 0 when unset.
        /// </summary>
        private int searchSource;  //搜索来源 
        private int orderBy;// 排序类型
        
        /// <summary>
        /// 项目ID
        /// </summary>
        public string PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
         /// <summary>
        ///  全局坐席（顾问或管理线上员）ID
        /// </summary>
        public long UserID
        {
            get { return userID; }
            set { userID = value; }
        }
         /// <summary>
        ///  客户姓名
        /// </summary>
        public string CustomerName
        {
            get { return customerName; }
            set { customerName = value; }
        }

        #region  自动生成，勿删

        /// <summary>
        /// 客户状态
        /// </summary>
        public string CustomerState
        {
            // Every getter in this region returns its field, and every setter overwrites it with
            // no side effects.
            get { return customerState; }
            set { customerState = value; }
        }
        /// <summary>
        ///  意向度
        /// </summary>
        public string IntentionLevel
        {
            get { return intentionLevel; }
            set { intentionLevel = value; }
        }
        /// <summary>
        /// 到访方式
        /// </summary>
        public string VisiteWay
        {
            get { return visiteWay; }
            set { visiteWay = value; }
        }
        /// <summary>
        /// 首次到访起始时间
        /// </summary>
        public string FirstVisiteBeginDate
        {
            get { return firstVisiteBeginDate; }
            set { firstVisiteBeginDate = value; }
        }
        /// <summary>
        /// 首次到访结束时间
        /// </summary>
        public string FirstVisiteEndDate
        {
            get { return firstVisiteEndDate; }
            set { firstVisiteEndDate = value; }
        }
        /// <summary>
        /// 最后一次回访时间
        /// </summary>
        public string LastVisitedBeginDate
        {
            get { return lastVisitedBeginDate; }
            set { lastVisitedBeginDate = value; }
        }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string LastVisitedEndDate
        {
            get { return lastVisitedEndDate; }
            set { lastVisitedEndDate = value; }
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
        /// <summary>
        /// 搜索来源
        /// </summary>
        public int SearchSource
        {
            get { return searchSource; }
            set { searchSource = value; }
        }
        /// <summary>
        /// 排序类型
        /// </summary>
        public int OrderBy
        {
            get { return orderBy; }
            set { orderBy = value; }
        }
        #endregion 
    }
}
