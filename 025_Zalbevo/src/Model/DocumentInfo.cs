/*
 * A model of one document: codes, titles, images, author, source, summary, file and flash paths,
 * review and change status, view counts, a recommendation, a publish time, region IDs and audit
 * stamps. Its one static helper, StringToChangeStatusType, turns stored text back into a
 * ChangeStatusType. It has no explicit constructor, so every field gets its starting value from
 * its declaration.
 */
using System;

namespace Zalbevo.Model
{
	public class DocumentInfo
	{

		#region method

		/// <summary>
		/// StringToChangeStatusType
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static ChangeStatusType StringToChangeStatusType(object obj)
		{
			// Null returns UNTREATED, which is also the result for any text that matches none of
			// the cases.
			if(obj==null)return ChangeStatusType.UNTREATED;

			// Trim and ToUpper make the match ignore case and surrounding spaces, so " Disposed"
			// becomes "DISPOSED" and maps to ChangeStatusType.DISPOSED.
			string value=obj.ToString().Trim().ToUpper();
			ChangeStatusType result=ChangeStatusType.UNTREATED;
			
			switch(value){
				case "UNTREATED":
					result=ChangeStatusType.UNTREATED;
					break;
				case "PROCESSING":
					result=ChangeStatusType.PROCESSING;
					break;
				case "DISPOSED":
					result=ChangeStatusType.DISPOSED;
					break;
				default:
					result=ChangeStatusType.UNTREATED;
					break;
			}
			
			return result;
			
		}
		
		#endregion

		/// <summary>
		/// The DocID and DocCode properties are backed by _analyid and _analycode, so renaming a
		/// property does not rename its field.
		/// </summary>
		private int _analyid = 0;
		private string _analycode = "";
		private string _typeid = "";
		private string _title = "";
		private string _title2 = "";
		private string _images = "";
		private string _author = "";
		private string _source = "";
		private string _summary = "";
		private string _filepath = "";
		private string _flashpath = "";
		/// <summary>
		/// A new document starts as UNTREATED for its change status and AUDIT for its review
		/// status.
		/// </summary>
		private ChangeStatusType _changestatus = ChangeStatusType.UNTREATED;
		/// <summary>
		/// OrderID is a float, so it can hold fractional values such as 1.5 as well as whole
		/// numbers.
		/// </summary>
		private float _orderid = 0;
		private StatusType _status = StatusType.AUDIT;
		/// <summary>
		/// Veiws and VeiwUsers start at 0, and nothing in this class increments them.
		/// </summary>
		private int _veiws = 0;
		private int _veiwusers = 0;
		private string _recommend = "";
		private DateTime _publishtime = DateTime.Now;
		private int _createuserid = 0;
		private DateTime _createdate = DateTime.Now;
		private int _updateuserid = 0;
		private DateTime _updatedate = DateTime.Now;
		/// <summary>
		/// The three region IDs default to "0" rather than "", so an unset region reads as "0".
		/// </summary>
		private string _provinceid="0";
		private string _cityid="0";
		private string _countyid="0";

		public int DocID
		{
			set{ _analyid=value;}
			get{return _analyid;}
		}

		public string DocCode
		{
			set{ _analycode=value;}
			get{return _analycode;}
		}

		public string TypeID
		{
			set{ _typeid=value;}
			get{return _typeid;}
		}

		public string Title
		{
			set{ _title=value;}
			get{return _title;}
		}

		public string Title2
		{
			set{ _title2=value;}
			get{return _title2;}
		}

		public string Images
		{
			set{ _images=value;}
			get{return _images;}
		}

		public string Author
		{
			set{ _author=value;}
			get{return _author;}
		}

		public string Source
		{
			set{ _source=value;}
			get{return _source;}
		}

		public string Summary
		{
			set{ _summary=value;}
			get{return _summary;}
		}

		public string FilePath
		{
			set{ _filepath=value;}
			get{return _filepath;}
		}

		public string FlashPath
		{
			set{ _flashpath=value;}
			get{return _flashpath;}
		}

		public ChangeStatusType ChangeStatus
		{
			set{ _changestatus=value;}
			get{return _changestatus;}
		}

		public float OrderID
		{
			set{ _orderid=value;}
			get{return _orderid;}
		}

		public StatusType Status
		{
			set{ _status=value;}
			get{return _status;}
		}

		public int Veiws
		{
			set{ _veiws=value;}
			get{return _veiws;}
		}

		public int VeiwUsers
		{
			set{ _veiwusers=value;}
			get{return _veiwusers;}
		}

		public string Recommend
		{
			set{ _recommend=value;}
			get{return _recommend;}
		}

		public DateTime PublishTime
		{
			set{ _publishtime=value;}
			get{return _publishtime;}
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

		public string ProvinceID
		{
			set{ _provinceid=value;}
			get{return _provinceid;}
		}

		public string CityID
		{
			set{ _cityid=value;}
			get{return _cityid;}
		}

		public string CountyID
		{
			set{ _countyid=value;}
			get{return _countyid;}
		}
        
	}
}
