namespace SydeBex.Entity.Sales
{
    public class IndexConsultantRankQuery
    {
        /// <summary>
        /// This holds the project, period and measure for the consultant ranking.
        /// </summary>
        private long precinctID; //项目ID
        /// <summary>
        /// The date codes use the same 0 to 4 scale as CareConsultantQuery, where 0 means today.
        /// </summary>
        private int dateType; //统计日期类型 0：本日；1：本周；2：本月；3：本季度；4：本年
        /// <summary>
        /// The default of 0 ranks by subscription count. Measure 1 is a rate and measure 2 is an
        /// amount.
        /// </summary>
        private int typeID;//统计类型 0：认购量；1：房间认购率；2：成交金额

        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        /// <summary>
        /// 统计日期类型 0：本日；1：本周；2：本月；3：本季度；4：本年
        /// </summary>
        public int DateType
        {
            get { return dateType; }
            set { dateType = value; }
        }
        /// <summary>
        /// 统计类型 0：认购量；1：房间认购率；2：成交金额
        /// </summary>
        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
    }
}
