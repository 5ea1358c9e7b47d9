/*
 * Filters for a house analysis request: project ID, a statistics type, an index type chosen by
 * opening and subscription state, and a house type string.
 */
namespace SydeBex.Entity.Sales
{
    public class HouseAnalysisQuery
    {
        private long precinctID; //项目ID
        private int statisticsType;//统计类型 0
        /// <summary>
        /// Codes 1 to 3 split the opened case three ways. If this is never set, it stays 0, the
        /// not-yet-opened case.
        /// </summary>
        private int indexType; //0未开盘1已开盘前10天认购2已开盘认购为空3已开盘已有认购
        /// <summary>
        /// Free text that is null when never assigned and is not checked against any list.
        /// </summary>
        private string houseType;//房源类型

        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        /// <summary>
        /// 统计类型 0
        /// </summary>
        public int StatisticsType
        {
            get { return statisticsType; }
            set { statisticsType = value; }
        }
        /// <summary>
        /// 0未开盘1已开盘前10天认购2已开盘认购为空3已开盘已有认购
        /// </summary>
        public int IndexType
        {
            get { return indexType; }
            set { indexType = value; }
        }
        /// <summary>
        /// 房源类型
        /// </summary>
        public string HouseType
        {
            get { return houseType; }
            set { houseType = value; }
        }
    }
}
