/*
 * Holds one consultant's ranking row, comparing a target with an achieved count and a rate. It has
 * no base class.
 */
namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 指标与成交额 置业顾问排名
    /// </summary>
    public class IndexConsultantRankEntity
    {
        private long iD;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return iD; }
            set { iD = value; }
        }

        private string name;
        /// <summary>
        /// 名字
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private int goal;
        /// <summary>
        /// 完成目标
        /// </summary>
        public int Goal
        {
            get { return goal; }
            set { goal = value; }
        }

        private int complete;
        /// <summary>
        /// 完成数量
        /// </summary>
        public int Complete
        {
            get { return complete; }
            set { complete = value; }
        }

        /// <summary>
        /// Stored separately from Goal and Complete, because the class never computes it. A caller
        /// that wants Complete / Goal (for example 5 / 10 = 0.5) must set it, and changing either
        /// count afterwards leaves it unchanged.
        /// </summary>
        private decimal completionRate;
        /// <summary>
        /// 完成率
        /// </summary>
        public decimal CompletionRate
        {
            get { return completionRate; }
            set { completionRate = value; }
        }
    }
}
