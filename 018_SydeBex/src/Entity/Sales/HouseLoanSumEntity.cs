/*
 * Holds one loan total for a grouping item whose kind is given by BussinessType. The same shape
 * therefore serves consultant, building and team summaries.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 贷款统计
    /// </summary>
    public class HouseLoanSumEntity : NSEntityBase
    {
        /// <summary>
        /// The key is a string because its meaning depends on BussinessType.
        /// </summary>
        private string bussinessID;
        /// <summary>
        /// 统计项ID（根据统计项类型）
        /// </summary>
        public string BussinessID
        {
            get { return bussinessID; }
            set { bussinessID = value; }
        }

        private string bussinessName;
        /// <summary>
        /// 统计项名称
        /// </summary>
        public string BussinessName
        {
            get { return bussinessName; }
            set { bussinessName = value; }
        }

        private int bussinessCount;
        /// <summary>
        /// 统计项数量
        /// </summary>
        public int BussinessCount
        {
            get { return bussinessCount; }
            set { bussinessCount = value; }
        }

        /// <summary>
        /// The setter accepts any int and rejects no code outside the three listed, and the default
        /// value 0 matches none of them.
        /// </summary>
        private int bussinessType;
        /// <summary>
        /// 统计类型（1 置业顾问 2楼盘 3团队）
        /// </summary>
        public int BussinessType
        {
            get { return bussinessType; }
            set { bussinessType = value; }
        }
    }
}
