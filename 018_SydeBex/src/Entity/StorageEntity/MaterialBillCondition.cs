namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 物料单据筛选条件
    /// </summary>
    public class MaterialBillCondition
    {
        /// <summary>
        /// ID
        /// </summary>
        private long _id;
        /// <summary>
        /// 服务类型
        /// </summary>
        private long _serviceType;
        /// <summary>
        /// 每页数量
        /// </summary>
        private int _pageSize;
        /// <summary>
        /// 当前页索引
        /// </summary>
        private int _pageIndex;


        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            // This is the ID of the record being filtered on, and it is set by the caller.
            set { _id = value; }
            get { return _id; }
        }

        /// <summary>
        /// 服务类型
        /// </summary>
        public long ServiceType
        {
            set { _serviceType = value; }
            get { return _serviceType; }
        }
        /// <summary>
        /// 每页数量
        /// </summary>
        public int PageSize
        {
            // This defaults to 0, which gives empty or failing paging if the consumer does not
            // check it.
            set { _pageSize = value; }
            get { return _pageSize; }
        }
        /// <summary>
        /// 当前页索引
        /// </summary>
        public int PageIndex
        {
            // The index base, whether 0 or 1, is decided by the consumer of this condition.
            set { _pageIndex = value; }
            get { return _pageIndex; }
        }
    }
}
