/*
 * Wraps one 64-bit report ID in an object, which is 0 when unassigned.
 */
using System;

namespace SydeBex.Entity.Quality
{
    public class QualityRecord_GetReviseUsersE_Request
	{
		/// <summary>
		/// 抽查报告ID
		/// </summary>
		public Int64 QualityRecordID { get; set; }
		public QualityRecord_GetReviseUsersE_Request() { }
	}
}
