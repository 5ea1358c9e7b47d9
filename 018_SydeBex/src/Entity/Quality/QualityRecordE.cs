using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// One inspection report row with its department, standard, checker, score, item counts and the
    /// staff assigned to rectify and recheck it. Nullable CheckDate and ReviseLimit may be unset,
    /// while CycErrBeginDate and CycErrEndDate default to DateTime.MinValue when not filled.
    /// SubmitStatus, PlanState and the counts are plain integers with no range check here, so any
    /// value the data layer returns is accepted.
    /// </summary>
    public class QualityRecordE
	{
		/// <summary>
		/// 主键：自增长ID
		/// </summary>
		public Int64 ID { get; set; }
		/// <summary>
		/// 部门ID
		/// </summary>
		public String DepartmentID { get; set; }
		/// <summary>
		/// 部门所有祖先名称（以逗号分隔）
		/// </summary>
		public String DepartmentAncestorName { get; set; }
		/// <summary>
		/// 部门名称
		/// </summary>
		public String DepartmentName { get; set; }
		/// <summary>
		/// 检查标准ID
		/// </summary>
		public Int64 QualityCheckStandardID { get; set; }
		/// <summary>
		/// 检查标准名称
		/// </summary>
		public String QualityCheckStandardName { get; set; }
		/// <summary>
		/// 检查人ID
		/// </summary>
		public Int64 CheckUserID { get; set; }
		/// <summary>
		/// 检查人用户名称
		/// </summary>
		public String CheckUserName { get; set; }
		/// <summary>
		/// 检查日期
		/// </summary>
		public DateTime? CheckDate { get; set; }
		/// <summary>
		/// 检查总得分
		/// </summary>
		public Decimal CheckSumScore { get; set; }
		/// <summary>
		/// 抽查项目方式名称（固定、随机）
		/// </summary>
		public String CheckModeName { get; set; }
		/// <summary>
		/// 是否提交
		/// </summary>
		public Int16 SubmitStatus { get; set; }
		/// <summary>
		/// 随机规则
		/// </summary>
		public String SchduleRule { get; set; }
		/// <summary>
		/// 总记录数
		/// </summary>
		public Int32 TotalQuantity { get; set; }
		/// <summary>
		/// 不合格数量
		/// </summary>
		public Int32 NoPassQuantity { get; set; }
		/// <summary>
		/// 过期检查项数量
		/// </summary>
		public Int32 ExpiredQuantity { get; set; }
		/// <summary>
		/// 不涉及项
		/// </summary>
		public Int32 NoInvolveQuantity { get; set; }
		/// <summary>
		/// 合格数
		/// </summary>
		public Int32 PassQuantity { get; set; }
		/// <summary>
		/// 已整改数
		/// </summary>
		public Int32 RevisedQuantity { get; set; }
		/// <summary>
		/// 未整改数
		/// </summary>
		public Int32 UnRevisedQuantity { get; set; }
		/// <summary>
		/// 质疑不合格数
		/// </summary>
		public Int32 DoubtQuantity { get; set; }
		/// <summary>
		/// 未复查合格数量
		/// </summary>
		public Int32 UnReviewPassCount { get; set; }
		/// <summary>
		/// 检查周期开始时间
		/// </summary>
		public DateTime CycErrBeginDate { get; set; }
		/// <summary>
		/// 检查周期结束时间
		/// </summary>
		public DateTime CycErrEndDate { get; set; }
		/// <summary>
		/// 整改负责人ID
		/// </summary>
		public Int64 RevisePlanUserID { get; set; }
		/// <summary>
		/// 整改负责人用户名称
		/// </summary>
		public String RevisePlankUserName { get; set; }
		/// <summary>
		/// 被整改复查人ID
		/// </summary>
		public Int64 ReCheckUserID { get; set; }
		/// <summary>
		/// 被整改复查人用户名称
		/// </summary>
		public String ReCheckUserName { get; set; }
		/// <summary>
		/// 整改人ID
		/// </summary>
		public Int64 ReviseUserID { get; set; }
		/// <summary>
		/// 整改人用户名称
		/// </summary>
		public String ReviseUserName { get; set; }
		/// <summary>
		/// 物业管理员UserNames
		/// </summary>
		public String ManageUserName { get; set; }
		/// <summary>
		/// 巡检计划审核状态：待审核、审核通过、审核未通过
		/// </summary>
		public Int64 PlanState { get; set; }
		/// <summary>
		/// 报告整改期限时间
		/// </summary>
		public DateTime? ReviseLimit { get; set; }
		/// <summary>
		/// Parameterless constructor lets serializers and mappers create the record and fill
		/// properties one by one.
		/// </summary>
		public QualityRecordE() { }
	}
}
