namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 附近的客户参数
    /// </summary>
    public class NearbyClueQuery
    {
        /// <summary>
        /// This holds the search centre, radius and paging for finding nearby customers.
        /// </summary>
        private long precinctID;//项目ID
        /// <summary>
        /// Longitude and latitude arrive as one comma-separated string and are not parsed here. The
        /// consumer must split the string in that order.
        /// </summary>
        private string lngLat;//经纬度，逗号分隔
        /// <summary>
        /// The radius is in metres as a float. Zero or negative values are not rejected.
        /// </summary>
        private float distace;//距离米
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
        /// 经纬度，逗号分隔
        /// </summary>
        public string LngLat
        {
            get { return lngLat; }
            set { lngLat = value; }
        }
        /// <summary>
        /// 距离米
        /// </summary>
        public float Distace
        {
            get { return distace; }
            set { distace = value; }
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
