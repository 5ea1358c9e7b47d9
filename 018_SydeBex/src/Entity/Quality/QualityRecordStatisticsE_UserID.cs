using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// Request for one user's statistics. Refresh uses 0 to refresh and 1 to not refresh, the
    /// reverse of a usual boolean flag.
    /// </summary>
    public class QualityRecordStatisticsE_UserID
	{
		/// <summary>
		/// 用户ID
		/// </summary>
		public Int64 UserID { get; set; }
		/// <summary>
		/// 是否刷新：0：刷新、1：不刷新
		/// </summary>
		public Int32 Refresh { get; set; }
		/// <summary>
		/// Parameterless constructor for binding request data.
		/// </summary>
		public QualityRecordStatisticsE_UserID() { }
	}
}
