/*
 * Pairs a name with a count for one consultant statistic. It has the same shape as
 * SalesClueAnalysisEntity but is a separate type, so the two are not interchangeable.
 */
namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 置业顾问统计
    /// </summary>
    public class SalesConsultantAnalysisEntity
    {
        private string itemName;
        /// <summary>
        /// 统计项名称
        /// </summary>
        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }

        private int itemCount;
        /// <summary>
        /// 统计项数量
        /// </summary>
        public int ItemCount
        {
            get { return itemCount; }
            set { itemCount = value; }
        }
    }
}
