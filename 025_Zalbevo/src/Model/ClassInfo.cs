/*
 * A serializable model of a classification entry, plus two static helpers that convert StatusType
 * to and from text. The entry holds a code, name, parent, layer, order, ancestor ID and name,
 * remark, status and audit fields. StringToStatusType reads stored text back into the enum.
 * GetStatusTypeName returns the display label for a value.
 */
using System;

namespace Zalbevo.Model
{
	[Serializable()]
	public class ClassInfo
	{
		#region method

		#region StringToType
		public static StatusType StringToStatusType(object obj)
		{
			// Null maps to DELETE, which is also the result for any text that is not recognized.
			if(obj==null)return StatusType.DELETE;

			// Trim and ToUpper make the match ignore case and surrounding spaces, so " normal "
			// becomes "NORMAL" and maps to StatusType.NORMAL.
			string value=obj.ToString().Trim().ToUpper();
			StatusType result=StatusType.DELETE;
			
			switch(value){
				case "AUDIT":
					result=StatusType.AUDIT;
					break;
				case "DISPLAY":
					result=StatusType.DISPLAY;
					break;
				case "NORMAL":
					result=StatusType.NORMAL;
					break;
				default:
					result=StatusType.DELETE;
					break;
			}
			
			return result;
			
		}
		#endregion
		#region GetChangeStatusTypeName
		public static string  GetStatusTypeName(StatusType status)
		{
			// Each of the four listed members gets its own label; any other value keeps this
			// fallback label.
			string result="未分类";
			switch(status){
					case StatusType.AUDIT:
						result="审核中";
						break;
					case StatusType.DISPLAY:
						result="审核不通过";
						break;
					case StatusType.NORMAL:
						result="已发布";
						break;
					case StatusType.DELETE:
						result="已删除";
						break;
				}
			return result;
		}
		#endregion
		#endregion

		private int _classid=0 ;
		private string _classcode="" ;
		private string _classname="" ;
		private int _parentid=0 ;
		private int _layerid=0;
		private int _orderid=0 ;
		private string _ancestorid="" ;
		private string _ancestorname="" ;
		private string _remark="" ;
		/// <summary>
		/// A new classification starts as NORMAL, whereas the other models here that carry a status
		/// start in AUDIT.
		/// </summary>
		private StatusType _status=StatusType.NORMAL;
		private int _createuserid=0 ;
		private DateTime _createdate=DateTime.Now ;
		private int _updateuserid=0;
		private DateTime _updatedate=DateTime.Now ;

		public int ClassID
		{
			set{ _classid=value;}
			get{return _classid;}
		}

		public string ClassCode
		{
			set{ _classcode=value;}
			get{return _classcode;}
		}

		public string ClassName
		{
			set{ _classname=value;}
			get{return _classname;}
		}

		public int ParentID
		{
			set{ _parentid=value;}
			get{return _parentid;}
		}

		public int LayerID
		{
			set{ _layerid=value;}
			get{return _layerid;}
		}

		public int OrderID
		{
			set{ _orderid=value;}
			get{return _orderid;}
		}

		public string AncestorID
		{
			set{ _ancestorid=value;}
			get{return _ancestorid;}
		}

		public string AncestorName
		{
			set{ _ancestorname=value;}
			get{return _ancestorname;}
		}

		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}

		public StatusType Status
		{
			set{ _status=value;}
			get{return _status;}
		}

		public int CreateUserID
		{
			set{ _createuserid=value;}
			get{return _createuserid;}
		}

		public DateTime CreateDate
		{
			set{ _createdate=value;}
			get{return _createdate;}
		}

		public int UpdateUserID
		{
			set{ _updateuserid=value;}
			get{return _updateuserid;}
		}

		public DateTime UpdateDate
		{
			set{ _updatedate=value;}
			get{return _updatedate;}
		}
		
	}
}
