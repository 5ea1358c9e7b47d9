/*
 * Carries a single 64-bit user ID and has no other state or checks.
 */
using System;

namespace SydeBex.Entity.Quality
{
    public class QualityCheckStandardE_GetByUserID
	{
		/// <summary>
		/// 用户ID
		/// </summary>
		public Int64 UserID { get; set; }
		public QualityCheckStandardE_GetByUserID() { }
	}
}
