using System.Collections.Generic;

namespace SydeBex.Entity.UnderTake
{
    /// <summary>
    /// 承接查验记录的一条明细及其问题
    /// </summary>
    public class UnderTakeRecordDetailE
    {
        /// <summary>
        /// 明细ID(问题表以 DetailID 关联)
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 明细下的问题
        /// </summary>
        public List<UnderTakeRecordDetailProblemE_Down> ProblemList { get; set; }
    }
}
