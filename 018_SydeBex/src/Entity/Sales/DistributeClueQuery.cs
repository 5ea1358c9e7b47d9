/*
 * Describes one clue reassignment: the clues, the target consultant, whether the business division
 * changes, and the acting user. Each value passes through unchanged.
 */
namespace SydeBex.Entity.Sales
{
    public class DistributeClueQuery
    {
        /// <summary>
        /// One string holds every ID, for example "12,15,30" for three clues. This class does no
        /// splitting or parsing, and it does not reject null or empty.
        /// </summary>
        private string clueIDs;//线索ID集合，用逗号分隔
        private long consultantID;//要分配的置业顾问ID
        /// <summary>
        /// If this is never set, it defaults to 0, so the business division stays unchanged.
        /// </summary>
        private int isAlterBussiness;//是否要改变业务划分 0不改变 1改变
        private int userID;//用户ID

        /// <summary>
        /// 线索ID集合，用逗号分隔
        /// </summary>
        public string ClueIDs
        {
            get { return clueIDs; }
            set { clueIDs = value; }
        }
        /// <summary>
        /// 要分配的置业顾问ID
        /// </summary>
        public long ConsultantID
        {
            get { return consultantID; }
            set { consultantID = value; }
        }
        /// <summary>
        /// 是否要改变业务划分
        /// </summary>
        public int IsAlterBussiness
        {
            get { return isAlterBussiness; }
            set { isAlterBussiness = value; }
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }
    }
}
