/*
 * Parameters for a sales clue analysis over a date range: the project ID, the analysis kind as a
 * SalesClueAnalysisType value, and begin and end dates as strings.
 */
namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 销售线索分析查询参数
    /// </summary>
    public class SalesClueAnalysisQuery
    {
        private long precinctID;//项目ID
        /// <summary>
        /// This is an enum, not an int. The listed kinds run from 1 to 5, while an unset field
        /// holds the underlying value 0, which is not among them.
        /// </summary>
        private SalesClueAnalysisType typeID;//类型1渠道分析2意向度分析3置业目的分析4年龄分析5家庭月收入分析

        /// <summary>
        /// The dates stay strings, and nothing here checks their format or order.
        /// </summary>
        private string beginDate;//分析开始时间
        private string endDate;//分析结束时间

        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        /// <summary>
        /// 类型1渠道分析2意向度分析3置业目的分析4年龄分析5家庭月收入分析
        /// </summary>
        public SalesClueAnalysisType TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
        /// <summary>
        /// 分析开始时间
        /// </summary>
        public string BeginDate
        {
            get { return beginDate; }
            set { beginDate = value; }
        }
        /// <summary>
        /// 分析结束时间
        /// </summary>
        public string EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }
    }
}
