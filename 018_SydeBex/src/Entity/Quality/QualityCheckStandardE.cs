using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// Check standard with its name and total score, the score a report is graded against.
    /// </summary>
    public class QualityCheckStandardE
	{
		/// <summary>
		/// 抽查检查标准ID
		/// </summary>
		public Int64 ID { get; set; }
		/// <summary>
		/// 名称
		/// </summary>
		public String Name { get; set; }
		/// <summary>
		/// 检查总得分
		/// </summary>
		public Decimal SumScore { get; set; }
		/// <summary>
		/// Parameterless constructor for mapping.
		/// </summary>
		public QualityCheckStandardE() { }
	}
}
