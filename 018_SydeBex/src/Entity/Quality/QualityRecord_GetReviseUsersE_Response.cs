using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// One item of a report with its parent, ancestor path and rectification staff. ReviseUserID is
    /// a String here although other classes use Int64, so values must be converted when passed
    /// between them.
    /// </summary>
    public class QualityRecord_GetReviseUsersE_Response
	{
		/// <summary>
		/// ID
		/// </summary>
		public Int64 ID { get; set; }
		/// <summary>
		/// 父ID
		/// </summary>
		public Int64 ParentID { get; set; }
		/// <summary>
		/// 分类名称
		/// </summary>
		public String ItemName { get; set; }
		/// <summary>
		/// 祖先名称
		/// </summary>
		public String AncestorName { get; set; }
		/// <summary>
		/// 整改人员工ID
		/// </summary>
		public String ReviseUserID { get; set; }
		/// <summary>
		/// 整改人员工名称
		/// </summary>
		public String ReviseUserName { get; set; }
		/// <summary>
		/// 整改要求说明
		/// </summary>
		public String CheckRemark { get; set; }
		/// <summary>
		/// Parameterless constructor for mapping.
		/// </summary>
		public QualityRecord_GetReviseUsersE_Response() { }
	}
}
