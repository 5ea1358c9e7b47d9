/*
 * Carries a yearly target for one business type and department as twelve monthly decimal amounts
 * and a yearly figure, along with display names for the type and department. It derives from
 * NSEntityBase and is marked Serializable, so its private fields are what gets serialized. Each
 * property only reads or writes its backing field.
 */
using System;
using COSystemLib.Base;
namespace ObteLix.Project.Model
{
	/// <summary>
	/// 实体类ProjectTargetEntity 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class ProjectTargetEntity : NSEntityBase
	{
		public ProjectTargetEntity()
		{}
		#region Model
		private int _businesstype;
		private long _departmentid;
		private int _targetyear;
		/// <summary>
		/// Each month starts at 0M, so a target that is only partly filled in shows zero for the
		/// untouched months rather than an absent value.
		/// </summary>
		private decimal _month1=0M;
		private decimal _month2=0M;
		private decimal _month3=0M;
		private decimal _month4=0M;
		private decimal _month5=0M;
		private decimal _month6=0M;
		private decimal _month7=0M;
		private decimal _month8=0M;
		private decimal _month9=0M;
		private decimal _month10=0M;
		private decimal _month11=0M;
		private decimal _month12=0M;
		/// <summary>
		/// YearSum is not computed from Month1 to Month12 and keeps whatever was assigned. After
		/// changing a month, the caller must also set YearSum if the two are to agree.
		/// </summary>
		private decimal _yearsum=0M;
		/// <summary>
		/// The two name fields sit beside the numeric keys BusinessType and DepartmentID. Nothing
		/// in the class ties a name to its key, so both need setting together.
		/// </summary>
		private string _businesstypename;
		private string _departmentname;
		/// <summary>
		/// 工程类别
		/// </summary>
		public int BusinessType
		{
			set{ _businesstype=value;}
			get{return _businesstype;}
		}
		/// <summary>
		/// 部门
		/// </summary>
		public long DepartmentID
		{
			set{ _departmentid=value;}
			get{return _departmentid;}
		}
		/// <summary>
		/// 年
		/// </summary>
		public int TargetYear
		{
			set{ _targetyear=value;}
			get{return _targetyear;}
		}
		/// <summary>
		/// 一月
		/// </summary>
		public decimal Month1
		{
			set{ _month1=value;}
			get{return _month1;}
		}
		/// <summary>
		/// 二月
		/// </summary>
		public decimal Month2
		{
			set{ _month2=value;}
			get{return _month2;}
		}
		/// <summary>
		/// 三月
		/// </summary>
		public decimal Month3
		{
			set{ _month3=value;}
			get{return _month3;}
		}
		/// <summary>
		/// 四月
		/// </summary>
		public decimal Month4
		{
			set{ _month4=value;}
			get{return _month4;}
		}
		/// <summary>
		/// 五月
		/// </summary>
		public decimal Month5
		{
			set{ _month5=value;}
			get{return _month5;}
		}
		/// <summary>
		/// 六月
		/// </summary>
		public decimal Month6
		{
			set{ _month6=value;}
			get{return _month6;}
		}
		/// <summary>
		/// 七月
		/// </summary>
		public decimal Month7
		{
			set{ _month7=value;}
			get{return _month7;}
		}
		/// <summary>
		/// 八月
		/// </summary>
		public decimal Month8
		{
			set{ _month8=value;}
			get{return _month8;}
		}
		/// <summary>
		/// 九月
		/// </summary>
		public decimal Month9
		{
			set{ _month9=value;}
			get{return _month9;}
		}
		/// <summary>
		/// 十月
		/// </summary>
		public decimal Month10
		{
			set{ _month10=value;}
			get{return _month10;}
		}
		/// <summary>
		/// 十一月
		/// </summary>
		public decimal Month11
		{
			set{ _month11=value;}
			get{return _month11;}
		}
		/// <summary>
		/// 十二月
		/// </summary>
		public decimal Month12
		{
			set{ _month12=value;}
			get{return _month12;}
		}
		/// <summary>
		/// 年度总计
		/// </summary>
		public decimal YearSum
		{
			set{ _yearsum=value;}
			get{return _yearsum;}
		}
		public string BusinessTypeName
		{
			set{ _businesstypename=value;}
			get{return _businesstypename;}
		}
		public string DepartmentName
		{
			set{ _departmentname=value;}
			get{return _departmentname;}
		}
		#endregion Model

	}
}
