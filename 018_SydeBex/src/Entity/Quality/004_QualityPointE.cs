using System;

namespace SydeBex.Entity.Quality
{
  // 检查点
  /*
      ID,检查点ID
      PointName,检查点名称
      PrecinctID,精装项目ID
      PointType,检查点类型
      PointTypeName,检查点类型名称
      PointID,检查点编号
      HouseName,检查点所属房间
      IsRelated,是否已关联
      PointAddr,检查点地址
   */

  public class QualityPointE_Request
  {
    /// <summary>
    /// Paging size for the checkpoint query; callers should pass a positive value.
    /// </summary>
    public int PageSize { get; set; }
    /// <summary>
    /// Page number for the query; its base is set by the query code, not here.
    /// </summary>
    public int PageIndex { get; set; }
    public long PrecinctID { get; set; }
    public int PointType { get; set; }
    /// <summary>
    /// Free-text filter; null or empty leaves the result unfiltered by keyword.
    /// </summary>
    public string KeyWord { get; set; }
    /// <summary>
    /// ItemID, QualityTaskID and CheckContentID narrow checkpoints to one task item; as long
    /// values, zero stands for unset.
    /// </summary>
    public Int64 ItemID { get; set; }
    public Int64 CreateUserID { get; set; }
    public Int64 QualityTaskID { get; set; }
    public long CheckContentID { get; set; }
  }

  /// <summary>
  /// 验房点
  /// </summary>
  public class QualityPointE
  {
    /// <summary>
    /// 验收点ID
    /// </summary>
    public Int64 ID { get; set; }
    /// <summary>
    /// 验收点名称
    /// </summary>
    public string PointName { get; set; }
    /// <summary>
    /// 精装修小区ID
    /// </summary>
    public Int64 PrecinctID { get; set; }
    /// <summary>
    /// 验收点类型
    /// </summary>
    public int PointType { get; set; }
    /// <summary>
    /// 验收点类型名称
    /// </summary>
    public string PointTypeName { get; set; }
    /// <summary>
    /// 检查点编码
    /// </summary>
    public string PointID { get; set; }
    /// <summary>
    /// Room the checkpoint belongs to, held as a name rather than an ID.
    /// </summary>
    public string HouseName { get; set; }
    /// <summary>
    /// 是否关联
    /// </summary>
    public int IsRelated { get; set; }
    /// <summary>
    /// 验收点地址
    /// </summary>
    public string PointAddr { get; set; }
  }

  /// <summary>
  /// Input for linking checkpoints to a task item; a single PointID or several in PointIDs.
  /// </summary>
  public class QualityPointE_Add
  {
    /// <summary>
    /// 检查点ID
    /// </summary>
    public Int64 PointID { get; set; }
    /// <summary>
    /// Name, precinct and type describe the point being added, with the same meaning as in
    /// QualityPointE.
    /// </summary>
    public string PointName { get; set; }
    public Int64 PrecinctID { get; set; }
    public int PointType { get; set; }
    /// <summary>
    /// 质量验房任务ID
    /// </summary>
    public Int64 QualityTaskID { get; set; }
    /// <summary>
    /// 检查大项ID
    /// </summary>
    public Int64 CheckContentID { get; set; }
    /// <summary>
    /// 检查项ID
    /// </summary>
    public Int64 ItemID { get; set; }
    /// <summary>
    /// 检查点ID集合,用;隔开
    /// </summary>
    public string PointIDs { get; set; }
  }
}
