/*
 * Groups a row ID, a report ID and a rectifying employee's ID, all 64-bit.
 */
using System;

namespace SydeBex.Entity.Quality
{
    public class QualityRecord_UpdateReviseUsers_Request
	{
		/// <summary>
		/// Each of the three IDs stays 0 unless assigned.
		/// </summary>
		public Int64 ID { get; set; }
		/// <summary>
		/// 抽查报告ID
		/// </summary>
		public Int64 QualityRecordID { get; set; }
		/// <summary>
		/// 整改人员工ID
		/// </summary>
		public Int64 ReviseUserID { get; set; }
		public QualityRecord_UpdateReviseUsers_Request() { }
	}
}
