using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// Request that reassigns the recheck staff member of one report.
    /// </summary>
    public class QualityRecord_UpdateRecheckUserE
	{
		/// <summary>
		/// 复查人员工ID
		/// </summary>
		public Int64 RecheckUserID { get; set; }
		/// <summary>
		/// 报告ID
		/// </summary>
		public Int64 RecordID { get; set; }
		/// <summary>
		/// Parameterless constructor for binding request data.
		/// </summary>
		public QualityRecord_UpdateRecheckUserE() { }
	}
}
