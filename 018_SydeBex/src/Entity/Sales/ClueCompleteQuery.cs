namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 线索完善度参数
    /// </summary>
    public class ClueCompleteQuery
    {
        /// <summary>
        /// This holds the project, clue category and paging for the clue completeness view.
        /// </summary>
        private long precinctID;//项目ID
        /// <summary>
        /// The codes run from 0 to 10 and are not range-checked. The default of 0 selects followed
        /// customers.
        /// </summary>
        private int typeID;//线索分类0关注客户 1未完善客户 2未知状态超时客户 3未预约超时客户 4已预约未到访超时客户 5认筹超时客户 6认购超时客户 7意向金超时客户 8意向房源未明确客户 9面谈未完成客户 10待跟踪超时客户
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
        /// 线索分类0关注客户 1未完善客户 2未知状态超时客户 3未预约超时客户 4已预约未到访超时客户 5认筹超时客户 6认购超时客户 7意向金超时客户 8意向房源未明确客户 9面谈未完成客户 10待跟踪超时客户
        /// </summary>
        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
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
