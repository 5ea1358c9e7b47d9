/*
 * Represents a statistical bulletin as a serializable property bag: location IDs, titles, images,
 * author, source, summary, file and Flash paths, a sort order, view counters, recommendation text,
 * publish time and audit fields. Processing progress lives in ChangeStatus, which starts UNTREATED
 * and can be rebuilt from stored text by StringToChangeStatusType, while Status separately starts
 * at AUDIT.
 */
using System;
namespace Zalbevo.Model
{
	/// <summary>
	/// StatisticalBulletinModel
	/// </summary>
	[Serializable]
	public class StatisticalBulletinInfo
	{
		public StatisticalBulletinInfo()
		{}
		#region Model
		/// <summary>
		/// BulleinID is the key a StatisticalBulletinReadLogInfo row carries in its own BulleinID
		/// field; BulleinCode is a separate string code.
		/// </summary>
		private int _bulleinid=0;
		private string _bulleincode="";
		/// <summary>
		/// Location IDs are ints defaulting to 0 here, while RecommendInfo keeps the same kinds of
		/// IDs as strings.
		/// </summary>
		private int _stateid=0;
		private int _provinceid=0;
		private int _cityid=0;
		private int _countyid=0;
		private string _typeid="";
		private string _title="";
        private string _title2 = "";
		private string _images="";
		private string _author="";
		private string _source="";
		private string _summary="";
		private string _filepath="";
		private string _flashpath="";
		/// <summary>
		/// Starts at UNTREATED, the same member the parser returns for null or unknown text.
		/// </summary>
		private ChangeStatusType _changestatus=ChangeStatusType.UNTREATED;
		/// <summary>
		/// OrderID is a float, so a sort position can fall between two others, e.g. 1.5 between 1
		/// and 2.
		/// </summary>
		private float _orderid=0;
		private StatusType _status=StatusType.AUDIT;
		/// <summary>
		/// View and viewing-user counts start at 0; nothing in this class increments them.
		/// </summary>
		private int _veiws=0;
		private int _veiwusers=0;
		private string _recommend="";
		/// <summary>
		/// PublishTime defaults to the construction moment, not to any later publication time.
		/// </summary>
		private DateTime _publishtime=DateTime.Now;
		private int _createuserid=0;
		private DateTime _createdate=DateTime.Now;
		private int _updateuserid=0;
		private DateTime _updatedate=DateTime.Now;

		public int BulleinID
		{
			set{ _bulleinid=value;}
			get{return _bulleinid;}
		}
		public string BulleinCode
		{
			set{ _bulleincode=value;}
			get{return _bulleincode;}
		}
		public int StateID
		{
			set{ _stateid=value;}
			get{return _stateid;}
		}
		public int ProvinceID
		{
			set{ _provinceid=value;}
			get{return _provinceid;}
		}
		public int CityID
		{
			set{ _cityid=value;}
			get{return _cityid;}
		}
		public int CountyID
		{
			set{ _countyid=value;}
			get{return _countyid;}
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
		#endregion Model
		

		#region 扩展函数
		/// <summary>
		/// 反射字符串（ChangeStatusType）
		/// </summary>
		public static ChangeStatusType StringToChangeStatusType(Object obj)
		{
			// Null returns UNTREATED instead of throwing.
			if( obj == null )
				return ChangeStatusType.UNTREATED;
			// Trimming and upper-casing come first, so " disposed " matches DISPOSED.
			string v = obj.ToString().Trim().ToUpper();
			ChangeStatusType _v = ChangeStatusType.UNTREATED;
			// Any text outside the three names, "DONE" for instance, falls to UNTREATED, the same
			// result as an explicit "UNTREATED".
			switch(v)
			{
				case "UNTREATED" : _v = ChangeStatusType.UNTREATED; break;
				case "PROCESSING" : _v = ChangeStatusType.PROCESSING; break;
				case "DISPOSED" : _v = ChangeStatusType.DISPOSED; break;
				default : _v = ChangeStatusType.UNTREATED; break;
			}
			return _v;
		}
		#endregion

	}
}
