/*
 * Carries one labelled completion-rate figure per statistic item, pairing an ID and name with a
 * decimal rate that is stored as given.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 线索完成率
    /// </summary>
    public class ClueCompleteRateEntity : NSEntityBase
    {
        private long itemID;
        /// <summary>
        /// 统计项ID
        /// </summary>
        public long ItemID
        {
            get { return itemID; }
            set { itemID = value; }
        }
        private string itemName;
        /// <summary>
        /// 统计项名称
        /// </summary>
        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }

        /// <summary>
        /// Held as a decimal with no range check, so the class itself does not fix whether a rate
        /// is a fraction or a percentage.
        /// </summary>
        private decimal completeRate;
        /// <summary>
        /// 线索完成率
        /// </summary>
        public decimal CompleteRate
        {
            get { return completeRate; }
            set { completeRate = value; }
        }
    }
}
