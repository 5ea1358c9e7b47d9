/*
 * Pairs a name with a count for one house-viewing statistic. It has no base class and no logic,
 * and ItemCount defaults to 0 when unset.
 */
namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 看房统计
    /// </summary>
    public class SalesClueAnalysisEntity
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
