using System;

namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// This class holds the ranking filters for sales groups. The dates stay as strings and every
    /// field is stored as given.
    /// </summary>
    public class SalesGroupRankQuery
    {
        private long precinctID;//项目ID
        /// <summary>
        /// Int64 is the same type as long, so this matches the other user IDs.
        /// </summary>
        private Int64 userID;//用户ID
        private string beginDate; //统计日期起
        private string endDate;//统计结束日期
        /// <summary>
        /// The default of 0 picks the first-reception visit ranking.
        /// </summary>
        private int typeID;//排名类型：0首次接待访问量、1累计访问量、2血源意向、3认购量、4签约量、5回款 全部
        /// <summary>
        /// Per the field's own note, 0 means all business keys, and 0 is also the default when the
        /// field is unset.
        /// </summary>
        private int businessID;//x项目商业自定义key  0 全部
        /// <summary>
        /// This flag's listed meanings are the opposite of OrderValue in SalesPaymentSumQuery, so
        /// the two cannot be swapped blindly.
        /// </summary>
        private int orderValue;  //排序方式 1升序 0降序 
        /// <summary>
        /// Paging is not validated and defaults to 0.
        /// </summary>
        private int pageSize;	//分页每页条数
        private int currentPage;	//当前页

        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public Int64 UserID
        {
            get { return userID; }
            set { userID = value; }
        }
        /// <summary>
        /// 统计日期起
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
        /// 排名类型：0首次接待访问量、1累计访问量、2血源意向、3认购量、4签约量、5回款 全部
        /// </summary>
        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
        /// <summary>
        /// x项目商业自定义key  0 全部
        /// </summary>
        public int BusinessID
        {
            get { return businessID; }
            set { businessID = value; }
        }
        /// <summary>
        /// 排序方式 1升序 0降序 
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
