/*
 * Holds one revisit evaluation of a company on a project as a plain data record. It carries four
 * separate integer grades, a revisit type, a total, who visited and when, and creation and update
 * audit stamps. Every property is a bare get/set over its private field, so no value is checked,
 * converted or derived on the way in or out.
 */
using System;
namespace ObteLix.Project.Model
{
	/// <summary>
	/// 实体类ProjectRevisitCompanyEntity。
	/// </summary>
	public class ProjectRevisitCompanyEntity
	{
		public ProjectRevisitCompanyEntity()
		{}
		#region Model
		private long _id;
		private long _projectid;
		private long _companyid;
		/// <summary>
		/// The four grade fields and the revisit type start at 0, so an instance built with the
		/// parameterless constructor reads as all-zero grades until a caller assigns them.
		/// </summary>
		private int _gradecooperate=0;
		private int _gradeeffective=0;
		private int _gradetimely=0;
		private int _gradeclean=0;
		private int _revisittype=0;
		/// <summary>
		/// GradeTotal is stored on its own. Setting any of the four grades does not change it, so
		/// whoever fills the record must set the total separately.
		/// </summary>
		private int _gradetotal=0;
		private string _visituser;
		/// <summary>
		/// VisitDate is a non-nullable DateTime, so an unset visit date reads as DateTime.MinValue
		/// rather than null.
		/// </summary>
		private DateTime _visitdate;
		private string _remark;
		private DateTime _createdatetime;
		private long _createuserid;
		private DateTime _updatedatetime;
		private long _updateuserid;
		public long ID
		{
			set{ _id=value;}
			get{return _id;}
		}
		public long ProjectID
		{
			set{ _projectid=value;}
			get{return _projectid;}
		}
		/// <summary>
		/// 效果单位
		/// </summary>
		public long CompanyID
		{
			set{ _companyid=value;}
			get{return _companyid;}
		}
		/// <summary>
		/// 合作主动度
		/// </summary>
		public int GradeCooperate
		{
			set{ _gradecooperate=value;}
			get{return _gradecooperate;}
		}
		/// <summary>
		/// 工作有效度
		/// </summary>
		public int GradeEffective
		{
			set{ _gradeeffective=value;}
			get{return _gradeeffective;}
		}
		/// <summary>
		/// 时效性
		/// </summary>
		public int GradeTimely
		{
			set{ _gradetimely=value;}
			get{return _gradetimely;}
		}
		/// <summary>
		/// 公平廉洁
		/// </summary>
		public int GradeClean
		{
			set{ _gradeclean=value;}
			get{return _gradeclean;}
		}
		/// <summary>
		/// 回访类型：0投标回访、1实施回访
		/// </summary>
		public int RevisitType
		{
			// Any int is accepted here, because the setter does not limit the value to the two
			// types listed above.
			set{ _revisittype=value;}
			get{return _revisittype;}
		}
		/// <summary>
		/// 总分
		/// </summary>
		public int GradeTotal
		{
			set{ _gradetotal=value;}
			get{return _gradetotal;}
		}
		/// <summary>
		/// 回访人
		/// </summary>
		public string VisitUser
		{
			set{ _visituser=value;}
			get{return _visituser;}
		}
		/// <summary>
		/// 回访日期
		/// </summary>
		public DateTime VisitDate
		{
			set{ _visitdate=value;}
			get{return _visitdate;}
		}
		/// <summary>
		/// 备注
		/// </summary>
		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime CreateDateTime
		{
			set{ _createdatetime=value;}
			get{return _createdatetime;}
		}
		/// <summary>
		/// 创建人
		/// </summary>
		public long CreateUserID
		{
			set{ _createuserid=value;}
			get{return _createuserid;}
		}
		/// <summary>
		/// 修改时间
		/// </summary>
		public DateTime UpdateDateTime
		{
			set{ _updatedatetime=value;}
			get{return _updatedatetime;}
		}
		/// <summary>
		/// 修改人
		/// </summary>
		public long UpdateUserID
		{
			set{ _updateuserid=value;}
			get{return _updateuserid;}
		}
		#endregion Model

	}
}
