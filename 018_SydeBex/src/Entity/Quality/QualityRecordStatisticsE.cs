using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// Progress statistics for checks, rectification notices and rechecks. Each area carries a rate
    /// with completed and uncompleted counts; the Create and Manage variants split the same figures
    /// by role. Rates are Decimal and not derived in this class, so nothing here keeps them in line
    /// with the counts.
    /// </summary>
    public class QualityRecordStatisticsE
	{
		/// <summary>
		/// 检查标准布控
		/// </summary>
		public Decimal CheckRate { get; set; }
		/// <summary>
		/// 检查标准布控已完成数量
		/// </summary>
		public Int32 CheckCompCount { get; set; }
		/// <summary>
		/// 检查标准布控未完成数量
		/// </summary>
		public Int32 CheckUnCompCount { get; set; }
		/// <summary>
		/// 整改通知计划
		/// </summary>
		public Decimal ReviseRate { get; set; }
		/// <summary>
		/// 整改通知计划已完成数量
		/// </summary>
		public Int32 ReviseCompCount { get; set; }
		/// <summary>
		/// 整改通知计划未完成数量
		/// </summary>
		public Int32 ReviseUnCompCount { get; set; }
		/// <summary>
		/// 整改通知计划已完成数量
		/// </summary>
		public Int32 ReviseCreateCompCount { get; set; }
		/// <summary>
		/// 整改通知计划未完成数量
		/// </summary>
		public Int32 ReviseCreateUnCompCount { get; set; }
		/// <summary>
		/// 整改通知计划已完成数量
		/// </summary>
		public Int32 ReviseManageCompCount { get; set; }
		/// <summary>
		/// 整改通知计划未完成数量
		/// </summary>
		public Int32 ReviseManageUnCompCount { get; set; }
		/// <summary>
		/// 检查整改计划拾进度
		/// </summary>
		public Decimal ReCheckRate { get; set; }
		/// <summary>
		/// 检查整改计划已完成数量
		/// </summary>
		public Int32 ReCheckCompCount { get; set; }
		/// <summary>
		/// 检查整改计划未完成数量
		/// </summary>
		public Int32 ReCheckUnCompCount { get; set; }
		/// <summary>
		/// 检查整改计划已完成数量
		/// </summary>
		public Int32 ReCheckCreateCompCount { get; set; }
		/// <summary>
		/// 检查整改计划未完成数量
		/// </summary>
		public Int32 ReCheckCreateUnCompCount { get; set; }
		/// <summary>
		/// Parameterless constructor for mapping.
		/// </summary>
		public QualityRecordStatisticsE() { }
	}
}
