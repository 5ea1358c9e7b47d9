/*
 * Names a standard work template and holds its work item ids in one string. Creation and update
 * stamps are given both as user ids and as user names. It derives from NSEntityBase, is
 * Serializable, and every property is a plain field accessor.
 */
using System;
using COSystemLib.Base;
namespace ObteLix.Project.Model
{
	/// <summary>
	/// 实体类StandardWorkTemplateEntity 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class StandardWorkTemplateEntity : NSEntityBase
	{
		public StandardWorkTemplateEntity()
		{}
		#region Model
		private string _templatename;
		/// <summary>
		/// WorkItemIDs is kept as a single string. This class does not parse or validate it, so its
		/// format is set by the code that writes and reads it.
		/// </summary>
		private string _workitemids;
		private DateTime _createdatetime;
		private long _createuserid=0;
		private DateTime _updatedatetime;
		private long _updateuserid=0;
		private string _createusername;
		private string _updateusername;
		public string TemplateName
		{
			set{ _templatename=value;}
			get{return _templatename;}
		}
		public string WorkItemIDs
		{
			set{ _workitemids=value;}
			get{return _workitemids;}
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
		public string CreateUserName
		{
			set{ _createusername=value;}
			get{return _createusername;}
		}
		public string UpdateUserName
		{
			set{ _updateusername=value;}
			get{return _updateusername;}
		}
		#endregion Model

	}
}
