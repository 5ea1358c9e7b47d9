using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// Request that reassigns the rectification staff member of one report.
    /// </summary>
    public class QualityRecord_UpdateReviseUserE
	{
		/// <summary>
		/// 整改人员工ID
		/// </summary>
		public Int64 ReviseUserID { get; set; }
		/// <summary>
		/// 报告ID
		/// </summary>
		public Int64 RecordID { get; set; }
		/// <summary>
		/// Parameterless constructor for binding request data.
		/// </summary>
		public QualityRecord_UpdateReviseUserE() { }
	}
}
