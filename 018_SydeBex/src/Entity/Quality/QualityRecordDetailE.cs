using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Quality
{
 /// <summary>
 /// One checked item within a quality record. The yes/no states (pass, checked, doubt, reviewed,
 /// revised, expired, must-check) are stored as short or int with 0 for no and 1 for yes, not as
 /// bool, so comparisons must use numbers. The check, review and rectification dates are nullable,
 /// so an item not yet checked or revised has null there rather than a default date. Each photo
 /// group is held as one file ID plus a count field (FileID/FileIDCount, FileID3/FileID3Count,
 /// FileID4/FileID4Count), so a count of 0 means the matching ID has no photos behind it.
 /// </summary>
 public class QualityRecordDetailE
    {
        /// <summary>
        /// 对应的字典值
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 质量记录ID
        /// </summary>
        public long RecordID { get; set; }
        /// <summary>
        /// 检查得分
        /// </summary>
        public decimal CheckScore { get; set; }
        /// <summary>
        /// 是否合格（大于30）
        /// </summary>
        public short IsPass { get; set; }
        /// <summary>
        /// 检查备注
        /// </summary>
        public string CheckRemark { get; set; }
        /// <summary>
        /// 质检项目ID
        /// </summary>
        public long ItemID { get; set; }
        /// <summary>
        /// 父级ID
        /// </summary>
        public long ParentID { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 图片文件ID
        /// </summary>
        public long ItemFileID { get; set; }
        /// <summary>
        /// 项目名称全称
        /// </summary>
        public string AncestorName { get; set; }
        /// <summary>
        /// 质检项目分数
        /// </summary>
        public decimal ItemScore { get; set; }
        /// <summary>
        /// 检查方法
        /// </summary>
        public string CheckMethod { get; set; }
        /// <summary>
        /// 是否检查
        /// </summary>
        public short IsChecked { get; set; }
        /// <summary>
        /// 检查时间
        /// </summary>
        public DateTime? CheckDate { get; set; }
        /// <summary>
        /// 通过条数
        /// </summary>
        public int PassCount { get; set; }
        /// <summary>
        /// 总条数
        /// </summary>
        public int AllCount { get; set; }
        /// <summary>
        /// 通过得分
        /// </summary>
        public decimal PassScoreRate { get; set; }
        /// <summary>
        /// 涉及不合格
        /// </summary>
        public int IsInvolve { get; set; }
        /// <summary>
        /// 显示涉及不合格标记(0 不显示，1 显示)
        /// </summary>
        public int ShowInvolve { get; set; }
        /// <summary>
        /// 检查时是否存在问题（0 无问题，1 有问题）
        /// </summary>
        public short IsDoubt { get; set; }
        /// <summary>
        /// 复查结果
        /// </summary>
        public string ReviewResult { get; set; }
        /// <summary>
        /// 复查备注
        /// </summary>
        public string ReviewRemark { get; set; }
        /// <summary>
        /// 复查得分
        /// </summary>
        public decimal ReviewScore { get; set; }
        /// <summary>
        /// 整改计划
        /// </summary>
        public string RevisePlan { get; set; }
        /// <summary>
        /// 整改要求
        /// </summary>
        public string ReviseRequirement { get; set; }
        /// <summary>
        /// 计划图片文件ID
        /// </summary>
        public long FileID { get; set; }
        /// <summary>
        /// 计划图片文件数量
        /// </summary>
        public long FileIDCount { get; set; }
        /// <summary>
        /// 复查是否通过
        /// </summary>
        public short IsReviewedPass { get; set; }
        /// <summary>
        /// 是否最新
        /// </summary>
        public short IsReviewedNew { get; set; }
        /// <summary>
        /// 是否过期（整改期限后30天）
        /// </summary>
        public short IsExpired { get; set; }
        /// <summary>
        /// 通用图片ID
        /// </summary>
        public long FileID4 { get; set; }
        /// <summary>
        /// 通用图片数量
        /// </summary>
        public long FileID4Count { get; set; }
        /// <summary>
        /// 复查备注
        /// </summary>
        public string CheckRemark2 { get; set; }
        /// <summary>
        /// 复查驳回
        /// </summary>
        public int IsReviewedNoPass { get; set; }
        /// <summary>
        /// 复查照片ID
        /// </summary>
        public long FileID3 { get; set; }
        /// <summary>
        /// 复查照片数量
        /// </summary>
        public long FileID3Count { get; set; }
        /// <summary>
        /// 整改期限
        /// </summary>
        public DateTime? ReviseLimit { get; set; }
        /// <summary>
        /// 整改期限过期天数
        /// </summary>
        public int ReviseLimitFate { get; set; }
        /// <summary>
        /// 暂无整改措施
        /// </summary>
        public string ReviseMeasure { get; set; }
        /// <summary>
        /// 已整改措施
        /// </summary>
        public string CorrectMeasure { get; set; }
        /// <summary>
        /// 整改复核通过
        /// </summary>
        public int IsRevisedPass { get; set; }
        /// <summary>
        /// 整改复核不通过
        /// </summary>
        public int IsRevisedNoPass { get; set; }
        /// <summary>
        /// 是否最新一次复核
        /// </summary>
        public short IsRevisedNew { get; set; }
        /// <summary>
        /// 复查红线项
        /// </summary>
        public int IsRedLine { get; set; }
        /// <summary>
        /// 是否必查项
        /// </summary>
        public short IsMustItem { get; set; }
        /// <summary>
        /// 扣分方式
        /// </summary>
        public string DeductMethod { get; set; }
        /// <summary>
        /// 整改结果
        /// </summary>
        public string ReviseResult { get; set; }
        /// <summary>
        /// 整改日期
        /// </summary>
        public DateTime? ReviseDate { get; set; }
        /// <summary>
        /// 整改计划状态
        /// </summary>
        public long PlanState { get; set; }
    }

    /// <summary>
    /// One parent group of checked items within a record, keyed by RecordID plus ParentID. It pairs
    /// the expected score (ItemScore) with the actual score (CheckScore) and the review score.
    /// Separate "involve" totals hold the expected and actual scores of only those items marked as
    /// involving a failure, so they can differ from the group totals.
    /// </summary>
    public class QualityRecordDetailParentE
    {
        /// <summary>
        /// 质量记录ID
        /// </summary>
        public long RecordID { get; set; }
        /// <summary>
        /// 父级ID
        /// </summary>
        public long ParentID { get; set; }
        /// <summary>
        /// 父级项目名称
        /// </summary>
        public string ParentItemName { get; set; }
        /// <summary>
        /// 项目名称全称
        /// </summary>
        public string ParentAncestorName { get; set; }
        /// <summary>
        /// 已检数量
        /// </summary>
        public int ItemCount { get; set; }
        /// <summary>
        /// 应得分
        /// </summary>
        public decimal ItemScore { get; set; }
        /// <summary>
        /// 实得分
        /// </summary>
        public decimal CheckScore { get; set; }
        /// <summary>
        /// 复核得分
        /// </summary>
        public decimal ReviewScore { get; set; }
        /// <summary>
        /// 是否检查
        /// </summary>
        public short IsChecked { get; set; }
        /// <summary>
        /// 涉及条目应得分
        /// </summary>
        public decimal InvolveItemScore { get; set; }
        /// <summary>
        /// 涉及条目实得分
        /// </summary>
        public decimal InvolveCheckScore { get; set; }
        /// <summary>
        /// No initializer, so this list is null until something assigns it; a group with no
        /// children can show up as null rather than empty, and callers should check before
        /// iterating. The group totals above are plain stored values, and nothing here recomputes
        /// them from this list or keeps them in step with it.
        /// </summary>
        public List<QualityRecordDetailE> RecordDetailList { get; set; }
    }

    /// <summary>
    /// Save shape for one checked item, holding only the fields a check, review or rectification
    /// step may change. It has no RecordID, ItemID, names or file IDs, so ID alone identifies the
    /// row being updated, and the item's place in the tree and its photos cannot be changed through
    /// it. The flags use the same short/int 0-and-1 convention as QualityRecordDetailE, so values
    /// must match that type when copied across.
    /// </summary>
    public class QualityRecordDetailE_Save
    {
        /// <summary>
        /// 对应的字典值
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 是否合格（大于30）
        /// </summary>
        public short IsPass { get; set; }
        /// <summary>
        /// 检查得分
        /// </summary>
        public decimal CheckScore { get; set; }
        /// <summary>
        /// 检查备注
        /// </summary>
        public string CheckRemark { get; set; }
        /// <summary>
        /// 是否检查
        /// </summary>
        public short IsChecked { get; set; }
        /// <summary>
        /// 检查时间
        /// </summary>
        public DateTime? CheckDate { get; set; }
        /// <summary>
        /// 通过条数
        /// </summary>
        public int PassCount { get; set; }
        /// <summary>
        /// 总条数
        /// </summary>
        public int AllCount { get; set; }
        /// <summary>
        /// 涉及不合格
        /// </summary>
        public int IsInvolve { get; set; }
        /// <summary>
        /// 检查时是否存在问题（0 无问题，1 有问题）
        /// </summary>
        public short IsDoubt { get; set; }
        /// <summary>
        /// 整改要求
        /// </summary>
        public string ReviseRequirement { get; set; }
        /// <summary>
        /// 复查是否通过
        /// </summary>
        public short IsReviewedPass { get; set; }
        /// <summary>
        /// 复查结果
        /// </summary>
        public string ReviewResult { get; set; }
        /// <summary>
        /// 复查备注
        /// </summary>
        public string ReviewRemark { get; set; }
        /// <summary>
        /// 复查得分
        /// </summary>
        public decimal ReviewScore { get; set; }
        /// <summary>
        /// 整改复核是否通过
        /// </summary>
        public short IsRevisedPass { get; set; }
        /// <summary>
        /// 整改日期
        /// </summary>
        public DateTime? ReviseDate { get; set; }
        /// <summary>
        /// 整改结果
        /// </summary>
        public string ReviseResult { get; set; }
        /// <summary>
        /// 整改期限(相差1天)
        /// </summary>
        public DateTime? ReviseLimit { get; set; }
        /// <summary>
        /// 暂无措施
        /// </summary>
        public string ReviseMeasure { get; set; }
        /// <summary>
        /// 已整改措施
        /// </summary>
        public string CorrectMeasure { get; set; }
    }

    /// <summary>
    /// Query shape for listing the parent groups of one quality record. TotalQuantity is an
    /// ordinary settable property that carries the total count back when IsGetCount is above zero.
    /// It is a non-nullable long, so it holds 0 rather than null until it is set.
    /// </summary>
    public class QualityRecordDetailE_GetParentIDsByRecordID
    {
        /// <summary>
        /// 质量记录ID
        /// </summary>
        public long QualityRecordID { get; set; }
        /// <summary>
        /// 获取父级与子级条数
        /// </summary>
        public int IsGetCount { get; set; }
        /// <summary>
        /// 注: IsGetCount ==0 传null,大于0返回获取的总条数
        /// </summary>
        public long TotalQuantity { get; set; }
    }

    /// <summary>
    /// Query shape for fetching a single parent group; both ParentID and QualityRecordID are needed
    /// because a parent ID on its own can repeat across records.
    /// </summary>
    public class QualityRecordDetailE_GetParentByID
    {
        /// <summary>
        /// 父级ID
        /// </summary>
        public long ParentID { get; set; }
        /// <summary>
        /// 质量记录ID
        /// </summary>
        public long QualityRecordID { get; set; }
    }
}
