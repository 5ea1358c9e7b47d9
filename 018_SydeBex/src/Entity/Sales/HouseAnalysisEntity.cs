/*
 * Holds one row of a housing statistic: a type key and name with a unit count and an amount. It
 * has no base class and does no calculations.
 */
namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 房源统计entity
    /// </summary>
    public class HouseAnalysisEntity
    {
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

        private int count;
        /// <summary>
        /// 数量
        /// </summary>
        public int Count
        {
            get { return count; }
            set { count = value; }
        }

        /// <summary>
        /// The amount is an int, unlike the decimal money fields elsewhere in this namespace, so
        /// this property cannot hold fractional values.
        /// </summary>
        private int amount;
        /// <summary>
        /// 金额
        /// </summary>
        public int Amount
        {
            get { return amount; }
            set { amount = value; }
        }
    }
}
