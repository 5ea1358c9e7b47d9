using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// One line of a special inspection plan with its result, score, input settings and
    /// attachments. InputType selects how the line is answered, and MinValue, MaxValue and
    /// CheckValue apply to numeric input. IsPass and ItemStatus are Int16 codes; nothing in this
    /// class enforces their ranges or that MinValue is at most MaxValue.
    /// </summary>
    public class QualitySpecialPlanDetailE
	{
		/// <summary>
		/// 主键：自增长ID
		/// </summary>
		public Int64 ID { get; set; }
		/// <summary>
		/// 抽查计划ID
		/// </summary>
		public Int64 PlanID { get; set; }
		/// <summary>
		/// 检查结果合格、不合格、维修中、工作中
		/// </summary>
		public Int16 IsPass { get; set; }
		/// <summary>
		/// 检查得分
		/// </summary>
		public Decimal CheckScore { get; set; }
		/// <summary>
		/// 失分原因描述
		/// </summary>
		public String CheckRemark { get; set; }
		/// <summary>
		/// 检查项目名称
		/// </summary>
		public String ItemName { get; set; }
		/// <summary>
		/// 标准分
		/// </summary>
		public Decimal ItemScore { get; set; }
		/// <summary>
		/// 检查方式
		/// </summary>
		public String CheckMethod { get; set; }
		/// <summary>
		/// 附件ID
		/// </summary>
		public Int64 FileID { get; set; }
		/// <summary>
		/// 是否上传
		/// </summary>
		public Int16 IsUpLoad { get; set; }
		/// <summary>
		/// InputTypeEnum 1：自动判断（正常、报修单），2：合格不合格 3：输入框 4：单选项列表5数字框 6：自动判断（正常、维修中） 
		/// </summary>
		public Int16 InputType { get; set; }
		/// <summary>
		/// 设置的最大值
		/// </summary>
		public Decimal MaxValue { get; set; }
		/// <summary>
		/// 设置的最小值
		/// </summary>
		public Decimal MinValue { get; set; }
		/// <summary>
		/// 抽查录入的数字
		/// </summary>
		public Decimal CheckValue { get; set; }
		/// <summary>
		/// 状态 0：工作中1：维修中2 正常 
		/// </summary>
		public Int16 ItemStatus { get; set; }
		/// <summary>
		/// 是否重点检查项
		/// </summary>
		public Int16 IsMustItem { get; set; }
		/// <summary>
		/// Attachment ID for the item itself, kept apart from FileID.
		/// </summary>
		public Int64 ItemFileID { get; set; }
		/// <summary>
		/// Parameterless constructor for mapping.
		/// </summary>
		public QualitySpecialPlanDetailE() { }
	}
}
