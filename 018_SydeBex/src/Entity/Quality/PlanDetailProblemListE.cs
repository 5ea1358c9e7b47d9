using System;

namespace SydeBex.Entity.Quality
{
  /// <summary>
  /// 计划详情页质量问题清单
  /// </summary>
  public class PlanDetailProblemListE
  {
    /// <summary>
    /// Row key of this list entry, distinct from ProblemID, which identifies the quality problem
    /// itself.
    /// </summary>
    public Int64 ID { get; set; }
    /// <summary>
    /// 质量问题ID
    /// </summary>
    public Int64 ProblemID { get; set; }
    /// <summary>
    /// 检查项ID
    /// </summary>
    public Int64 ItemID { get; set; }
    /// <summary>
    /// Display order of the problem within its plan detail; compare as an integer, not as text.
    /// </summary>
    public int OrderID { get; set; }
    /// <summary>
    /// 质量问题名称
    /// </summary>
    public string ProblemName { get; set; }
    /// <summary>
    /// 质量任务ID
    /// </summary>
    public Int64 TaskID { get; set; }
    /// <summary>
    /// 质量计划明细ID，联qualityplandetail_t.id
    /// </summary>
    public Int64 DetailID { get; set; }
    /// <summary>
    /// 检查内容ID
    /// </summary>
    public Int64 CheckContentID { get; set; }
  }
}
