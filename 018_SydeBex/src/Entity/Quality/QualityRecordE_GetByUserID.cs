using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// Query filter for reports by user role, status flags, date range and department, with paging.
    /// Unset numeric fields stay 0 and unset dates stay DateTime.MinValue, so callers must set
    /// every filter they rely on.
    /// </summary>
    public class QualityRecordE_GetByUserID
	{
		/// <summary>
		/// 创建人：员工ID
		/// </summary>
		public Int64 CreateUserID { get; set; }
		/// <summary>
		/// 检查人：员工ID
		/// </summary>
		public Int64 CheckUserID { get; set; }
		/// <summary>
		/// 整改人：员工ID
		/// </summary>
		public Int64 ReviseUserID { get; set; }
		/// <summary>
		/// 物管管理员：员工ID
		/// </summary>
		public Int64 ManageUserID { get; set; }
		/// <summary>
		/// 提交状态（0：未提交、1：已提交、2：已确定）
		/// </summary>
		public Int16 SubmitStatus { get; set; }
		/// <summary>
		/// 是否有被复查
		/// </summary>
		public Int16 IsReexamine { get; set; }
		/// <summary>
		/// 是否有被整改
		/// </summary>
		public Int16 IsRevised { get; set; }
		/// <summary>
		/// 有无超期
		/// </summary>
		public Int16 IsExpired { get; set; }
		/// <summary>
		/// 开始时间
		/// </summary>
		public DateTime BeginDate { get; set; }
		/// <summary>
		/// 结束时间
		/// </summary>
		public DateTime EndDate { get; set; }
		/// <summary>
		/// 部门ID
		/// </summary>
		public String DepartmentID { get; set; }
		/// <summary>
		/// 查询数量
		/// </summary>
		public Int32 PageSize { get; set; }
		/// <summary>
		/// 查询索引
		/// </summary>
		public Int32 PageIndex { get; set; }
		/// <summary>
		/// Parameterless constructor for binding request data.
		/// </summary>
		public QualityRecordE_GetByUserID() { }
	}
}
