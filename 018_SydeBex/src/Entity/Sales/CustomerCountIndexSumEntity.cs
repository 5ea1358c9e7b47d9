/*
 * Holds one row of a customer statistic grouped by a type, giving new-customer and follow-up
 * counts side by side. Unlike most sibling entities, it has no base class.
 */
namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 渠道来源、用户类别统计entity
    /// </summary>
    public class CustomerCountIndexSumEntity
    {
        /// <summary>
        /// The type key is a string, so type keys are compared as text rather than as numbers.
        /// </summary>
        private string typeID;
        /// <summary>
        /// 统计项ID
        /// </summary>
        public string TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }

        private string typeName;
        /// <summary>
        /// 统计项名称
        /// </summary>
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        /// <summary>
        /// Both counts default to 0 and are independent of each other; the class does not total
        /// them.
        /// </summary>
        private int newCount;
        /// <summary>
        /// 新客数量
        /// </summary>
        public int NewCount
        {
            get { return newCount; }
            set { newCount = value; }
        }

        private int trackCount;
        /// <summary>
        /// 追访数量
        /// </summary>
        public int TrackCount
        {
            get { return trackCount; }
            set { trackCount = value; }
        }
    }
}
