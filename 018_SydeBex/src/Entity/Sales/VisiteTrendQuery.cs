namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 到访趋势图
    /// </summary>
    public class VisiteTrendQuery
    {
        /// <summary>
        /// This holds the project and time granularity for the visit trend chart.
        /// </summary>
        private long precinctID; //项目ID
        /// <summary>
        /// Day, week and month have no numeric mapping in this class. The default of 0 is passed on
        /// as is.
        /// </summary>
        private int dateType;//时间段日、周、月

        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        /// <summary>
        /// 时间段日、周、月
        /// </summary>
        public int DateType
        {
            get { return dateType; }
            set { dateType = value; }
        }
    }
}
