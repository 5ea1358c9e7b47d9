using System;

namespace SydeBex.Entity.Quality
{
  /// <summary>
  /// 自动生成QualityPlanE的检查用户
  /// </summary>
  public class QualityPlanE_User
  {
    /// <summary>
    /// 计划检查日期
    /// </summary>
    public DateTime PlanDate { get; set; }
    /// <summary>
    /// PlanUserID
    /// </summary>
    public Int64 PlanUserID { get; set; }
    /// <summary>
    /// House this generated plan entry is for, paired with the planned date and inspector.
    /// </summary>
    public Int64 HouseID { get; set; }
    
  }

  /// <summary>
  /// 室内验收专用
  /// </summary>
  public class QualityPlanOnline_User:QualityPlanE_User
  {
    /// <summary>
    /// 1，进行物业验收，0不进行物业验收
    /// </summary>
    public int IsReported { get; set; }

    /// <summary>
    /// CycleType
    /// </summary>
    public int CycleType { get; set; }

  }
  /// <summary>
  /// Batch report update: IDs lists several plan IDs in one string with a single IsReported value
  /// and reason.
  /// </summary>
  public class QualityPlanOnline_Report
  {
    /// <summary>
    /// Several plan IDs packed into one string; split by the consumer.
    /// </summary>
    public string IDs { get; set; }
    /// <summary>
    /// Report outcome applied to every listed plan; ReportReason explains a failed report.
    /// </summary>
    public int IsReported { get; set; }
    public string ReportReason { get; set; }
  }
}
