/*
 * Carries project and user IDs, a date-period code, a guidance-type code, a sort direction and
 * paging for guidance and deal statistics. Each property is a direct field accessor, so nothing in
 * this class acts on a project ID of 0. The all-projects meaning in the summary depends on the
 * consumer.
 */
namespace SydeBex.Entity.Sales
{
    /// <summary>
    ///  引导及成交统计
    ///   当项目值为0时，取管理案场下，所有有权限的项目     不为0 则取相应的项目
    ///  TypeID 
    ///  1昨日、2本月、3本周、4下月、5下周、6本季度、7本年、8今日、9本周、10本月、11本季、12本年
    /// </summary>
    public class SalesPaymentSumQuery
    {
        /// <summary>
        /// Under the summary's rule, the default 0 selects every permitted project. An instance
        /// that never sets this is therefore not limited to one project.
        /// </summary>
        private long precinctID;//项目ID
        private long userID;//用户ID
        /// <summary>
        /// If this is never set, it stays 0, the custom time-span code. This class has no begin or
        /// end date fields.
        /// </summary>
        private int dateType; //日期类型0时间段1昨日、2本月、3本周、4下月、5下周、6本季度、7本年、8今日、9本周、10本月、11本季、12本年
        /// <summary>
        /// The guidance-type codes run from 0 to 5, and an unset value of 0 counts first
        /// receptions.
        /// </summary>
        private int typeID; //引导类型0首次接待访问量、1累计访问量、2血液意向量、3认购量、4签约量、5回款量
        /// <summary>
        /// Here 1 means descending, while in SalesGroupRankQuery 1 means ascending. The same number
        /// therefore sorts in opposite directions in the two classes.
        /// </summary>
        private int orderValue;    //1降序0升序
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
        /// 用户ID
        /// </summary>
        public long UserID
        {
            get { return userID; }
            set { userID = value; }
        }
        /// <summary>
        /// 日期类型0时间段1昨日、2本月、3本周、4下月、5下周、6本季度、7本年、8今日、9本周、10本月、11本季、12本年
        /// </summary>
        public int DateType
        {
            get { return dateType; }
            set { dateType = value; }
        }
        /// <summary>
        /// 引导类型0首次接待访问量、1累计访问量、2血液意向量、3认购量、4签约量、5回款量
        /// </summary>
        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
        /// <summary>
        /// 1降序0升序
        /// </summary>
        public int OrderValue
        {
            get { return orderValue; }
            set { orderValue = value; }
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
