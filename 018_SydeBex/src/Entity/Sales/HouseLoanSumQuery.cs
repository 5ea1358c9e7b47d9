/*
 * Request values for a project's room summary: the project ID, a business type that picks
 * residential, garage or non-residential rooms, and paging. Every property stores its value
 * unchecked.
 */
namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 项目房间汇总查询参数
    /// </summary>
    public class HouseLoanSumQuery
    {
        private long precinctID;//项目ID
        /// <summary>
        /// If this is never set, it stays 0, so a new instance asks for commercial residential
        /// housing.
        /// </summary>
        private int bussinessType;//0为商品住宅1为车库2为非住宅
        /// <summary>
        /// Page size and current page keep their int default 0 until assigned.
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
        /// 0为商品住宅1为车库2为非住宅
        /// </summary>
        public int BussinessType
        {
            get { return bussinessType; }
            set { bussinessType = value; }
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
