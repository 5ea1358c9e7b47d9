using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 计划详情页整改措施清单
    /// </summary>
    public class PlanDetailSolutionItemE
    {
        #region 模型
        /// <summary>
        /// Row key of this measure entry; SolutionID names the fix measure it refers to.
        /// </summary>
        public Int64 ID { get; set; }
        /// <summary>
        /// 整改措施ID
        /// </summary>
        public Int64 SolutionID { get; set; }
        /// <summary>
        /// 检查项ID
        /// </summary>
        public Int64 ItemID { get; set; }
        /// <summary>
        /// Display order of the measure within the plan detail, kept beside the problem list's own
        /// ordering.
        /// </summary>
        public int OrderID { get; set; }
        /// <summary>
        /// 措施名称
        /// </summary>
        public string SolutionName { get; set; }
        /// <summary>
        /// TaskID
        /// </summary>
        public Int64 TaskID { get; set; }
        /// <summary>
        /// 质量计划明细ID，联qualityplandetail_t.id
        /// </summary>
        public Int64 DetailID { get; set; }
        #endregion
    }
}
