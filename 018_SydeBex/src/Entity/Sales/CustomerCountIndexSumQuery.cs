/*
 * Carries the filters for a customer count index summary: project, organization and consultant
 * IDs, an index type code and a statistics date range. Each property reads or overwrites its
 * backing field directly, with no validation.
 */
namespace SydeBex.Entity.Sales
{
    public class CustomerCountIndexSumQuery
    {
        private long precinctID;//项目ID
        private long groupID;//组织ID
        private long consultantID;//顾问ID
        /// <summary>
        /// If this is never set, it stays 0, the not-yet-opened case with empty customer info, so a
        /// summary or ranking needs an explicit code from 1 to 4.
        /// </summary>
        private int indexType; //0目前未开盘，客户信息为空1汇总指标2来访排名3签约&认购排名4指标完成统计
        /// <summary>
        /// The begin and end dates are kept as strings. This class checks neither their format nor
        /// their order, and both are null until assigned.
        /// </summary>
        private string statisticsBeginDate;
        private string statisticsEndDate;

        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        /// <summary>
        /// 组织ID
        /// </summary>
        public long GroupID
        {
            get { return groupID; }
            set { groupID = value; }
        }
        /// <summary>
        /// 顾问ID
        /// </summary>
        public long ConsultantID
        {
            get { return consultantID; }
            set { consultantID = value; }
        }
        /// <summary>
        /// 0目前未开盘，客户信息为空1汇总指标2来访排名3签约&认购排名4指标完成统计
        /// </summary>
        public int IndexType
        {
            get { return indexType; }
            set { indexType = value; }
        }
        public string StatisticsBeginDate
        {
            get { return statisticsBeginDate; }
            set { statisticsBeginDate = value; }
        }
        public string StatisticsEndDate
        {
            get { return statisticsEndDate; }
            set { statisticsEndDate = value; }
        }
    }
}
