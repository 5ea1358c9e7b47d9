namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 线索参数
    /// </summary>
    public class ClueQuery
    {
        /// <summary>
        /// This wraps a single clue ID, which defaults to 0 when unset.
        /// </summary>
        private long clueID;// 线索ID

        /// <summary>
        /// 线索ID
        /// </summary>
        public long ClueID
        {
            get { return clueID; }
            set { clueID = value; }
        }
    }
}
