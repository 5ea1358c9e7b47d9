/*
 * Describes one node of a standard work-item tree: its name, duration, ordering, parent link,
 * stored ancestor path and depth, leaf and milestone flags, and audit stamps. It derives from
 * NSEntityBase and is Serializable. Each property just stores or returns its field, so whoever
 * builds the records must keep the tree fields consistent.
 */
using System;
using COSystemLib.Base;
namespace ObteLix.Project.Model
{
	/// <summary>
	/// 实体类StandardWorkItemEntity 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class StandardWorkItemEntity : NSEntityBase
	{
		public StandardWorkItemEntity()
		{}
		#region Model
		private string _workitemname;
		private int _duration=0;
		private int _orderid;
		/// <summary>
		/// ParentID is an int that starts at 0, while the user ids below are longs. A fresh item
		/// therefore reads as having parent 0 until assigned.
		/// </summary>
		private int _parentid=0;
		/// <summary>
		/// AncestorID, AncestorName, LayerID and OrderStr are stored as given. The class does not
		/// recompute them when ParentID changes.
		/// </summary>
		private string _ancestorid;
		private string _ancestorname;
		/// <summary>
		/// IsLeaf and IsMilestone are ints rather than bools, so any integer is stored. Only
		/// IsMilestone gets an explicit 0 default, though both start at 0 by the language default.
		/// </summary>
		private int _isleaf;
		private int _layerid;
		private string _orderstr;
		private string _remark;
		private DateTime _createdatetime;
		private long _createuserid=0;
		private DateTime _updatedatetime;
		private long _updateuserid=0;
		private int _ismilestone=0;
		/// <summary>
		/// 工作项名称
		/// </summary>
		public string WorkItemName
		{
			set{ _workitemname=value;}
			get{return _workitemname;}
		}
		/// <summary>
		/// 工期
		/// </summary>
		public int Duration
		{
			set{ _duration=value;}
			get{return _duration;}
		}
		/// <summary>
		/// 排序
		/// </summary>
		public int OrderID
		{
			set{ _orderid=value;}
			get{return _orderid;}
		}
		/// <summary>
		/// 父级是id
		/// </summary>
		public int ParentID
		{
			set{ _parentid=value;}
			get{return _parentid;}
		}
		/// <summary>
		/// 祖级id
		/// </summary>
		public string AncestorID
		{
			set{ _ancestorid=value;}
			get{return _ancestorid;}
		}
		/// <summary>
		/// 祖级名称
		/// </summary>
		public string AncestorName
		{
			set{ _ancestorname=value;}
			get{return _ancestorname;}
		}
		/// <summary>
		/// 是否叶子节点
		/// </summary>
		public int IsLeaf
		{
			set{ _isleaf=value;}
			get{return _isleaf;}
		}
		/// <summary>
		/// 层级
		/// </summary>
		public int LayerID
		{
			set{ _layerid=value;}
			get{return _layerid;}
		}
		/// <summary>
		/// 排序字符串
		/// </summary>
		public string OrderStr
		{
			set{ _orderstr=value;}
			get{return _orderstr;}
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
		/// <summary>
		/// 是否里程碑点
		/// </summary>
		public int IsMilestone
		{
			set{ _ismilestone=value;}
			get{return _ismilestone;}
		}
		#endregion Model

	}
}
