/*
 * Holds one service-content record: a house and a style linked to a content text, plus the ids,
 * names and dates of its creator and last updater, as a plain property bag derived from
 * NSEntityBase.
 */
namespace ServiceLib
{
	using COSystemLib.Base;

	/// <summary>
	/// ServiceContent 服务中心服务内容设定
	/// </summary>
	public class ServiceContentEntity : NSEntityBase
	{

		//构造器，需要给类的属性赋值的时候调用
		public ServiceContentEntity()
		{
		}

		//构造器，需要给类的属性赋值的时候调用
		public ServiceContentEntity(long iD,string houseID,string houseName,string styleID,string styleName,string content,long createUserID,string createUserName,string createDate,long updateUserID,string updateUserName,string updateDate)
		{
			// Each argument is copied straight into its field with no checks, so nulls and any
			// date text are kept exactly as given.
			this._ID=iD;
			this._HouseID=houseID;
			this._HouseName=houseName;
			this._StyleID=styleID;
			this._StyleName=styleName;
			this._Content=content;
			this._CreateUserID=createUserID;
			this._CreateUserName=createUserName;
			this._CreateDate=createDate;
			this._UpdateUserID=updateUserID;
			this._UpdateUserName=updateUserName;
			this._UpdateDate=updateDate;
		}
		private long _ID;
		/// <summary>
		/// HouseID and StyleID are held as strings, unlike the long ID and user ids, and each has a
		/// matching name field beside it.
		/// </summary>
		private string _HouseID;
		private string _HouseName;
		private string _StyleID;
		private string _StyleName;
		private string _Content;
		private long _CreateUserID;
		private string _CreateUserName;
		/// <summary>
		/// Both dates are kept as strings, so this class enforces no date format. Callers that need
		/// a DateTime must parse the text themselves.
		/// </summary>
		private string _CreateDate;
		private long _UpdateUserID;
		private string _UpdateUserName;
		private string _UpdateDate;

		/// <summary>
		/// ID
		/// </summary>
		public long ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
		/// <summary>
		/// 维修期编号
		/// </summary>
		public string HouseID
		{
			get { return _HouseID; }
			set { _HouseID = value; }
		}

		/// <summary>
		/// HouseName only stores the value set on it and is not derived from HouseID.
		/// </summary>
		public string HouseName
		{
			get { return _HouseName; }
			set { _HouseName = value; }
		}
		/// <summary>
		/// 风格编号
		/// </summary>
		public string StyleID
		{
			get { return _StyleID; }
			set { _StyleID = value; }
		}

		/// <summary>
		/// StyleName is likewise just set and read back, with no link to StyleID inside this class.
		/// </summary>
		public string StyleName
		{
			get { return _StyleName; }
			set { _StyleName = value; }
		}
		/// <summary>
		/// 内容
		/// </summary>
		public string Content
		{
			get { return _Content; }
			set { _Content = value; }
		}

		public long CreateUserID
		{
			get { return _CreateUserID; }
			set { _CreateUserID = value; }
		}

		public string CreateUserName
		{
			get { return _CreateUserName; }
			set { _CreateUserName = value; }
		}

		public string CreateDate
		{
			get { return _CreateDate; }
			set { _CreateDate = value; }
		}

		public long UpdateUserID
		{
			get { return _UpdateUserID; }
			set { _UpdateUserID = value; }
		}

		public string UpdateUserName
		{
			get { return _UpdateUserName; }
			set { _UpdateUserName = value; }
		}

		public string UpdateDate
		{
			get { return _UpdateDate; }
			set { _UpdateDate = value; }
		}

	}
}
