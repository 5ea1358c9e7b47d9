/*
 * Pages through house loan details for one project, grouped by unit or by floor, with page size
 * and current page carried alongside. All properties are unchecked field accessors.
 */
namespace SydeBex.Entity.Sales
{
    public class HouseLoanDetailQuery
    {
        private long precinctID;//项目ID
        /// <summary>
        /// Because this is a string, the same field carries either a unit ID or a floor ID.
        /// BussinessType decides which one it is.
        /// </summary>
        private string bussinessID;//单元ID或楼层ID
        /// <summary>
        /// Only 1 and 2 are listed, so the int default 0 that an unset instance holds matches
        /// neither grouping.
        /// </summary>
        private int bussinessType;//1：按照单元进行统计2：按照楼层进行统计
        /// <summary>
        /// Both paging values default to 0 when unset and accept any int, including negative
        /// values.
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
        /// 单元ID或楼层ID
        /// </summary>
        public string BussinessID
        {
            get { return bussinessID; }
            set { bussinessID = value; }
        }
        /// <summary>
        /// 1：按照单元进行统计2：按照楼层进行统计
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
