/*
 * Holds one row of a loan list: a house ID and name with its loan count, each stored exactly as
 * assigned.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 贷款统计列表实体
    /// </summary>
    public class HouseLoanDetailEntity : NSEntityBase
    {
        private long houseID;
        /// <summary>
        /// 房间ID
        /// </summary>
        public long HouseID
        {
            get { return houseID; }
            set { houseID = value; }
        }

       private string houseName;
        /// <summary>
        /// 房间名称
        /// </summary>
        public string HouseName
        {
            get { return houseName; }
            set { houseName = value; }
        }

        /// <summary>
        /// Defaults to 0, so a row whose count was never assigned reads as having no loans.
        /// </summary>
        private int loanCount;
        /// <summary>
        /// 贷款数量
        /// </summary>
        public int LoanCount
        {
            get { return loanCount; }
            set { loanCount = value; }
        }
    }
}
