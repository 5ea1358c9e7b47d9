using System;
namespace WyglClass.Quality
{
	/// <summary>
	///Quality_QualityFrequencyEntity 质量巡检模板频次库
	/// Template Version : 2, Language : CS
	/// </summary>
	public class QualityFrequencyEntity
	{
		#region 字段私有变量
		/// <summary>
		/// ID
		/// </summary>		
		private long _ID;
		/// <summary>
		/// 巡检模板项目主键
		/// </summary>		
		private long _ItemID;
		/// <summary>
		/// 巡检点位置描述
		/// </summary>		
		private string _Position;
		/// <summary>
		/// 巡检层级
		/// </summary>		
		private byte _CheckLayer;
		/// <summary>
		/// 巡检周期
		/// </summary>		
		private int _CycleCount;
		/// <summary>
		/// 周期类型 0 日 1周 2 月 3 年
		/// </summary>		
		private byte _CycleType;
		/// <summary>
		/// 如果为周则存储:周几 ，如果月的话存储几号
		/// </summary>		
		private int _CycleValue;
		/// <summary>
		/// 作业创建人
		/// </summary>		
		private long _CreateUserID;
		/// <summary>
		/// 创建人姓名
		/// </summary>		
		private string _CreateUserName;
		/// <summary>
		/// 录入日期
		/// </summary>		
		private DateTime _CreateDate;
		/// <summary>
		/// 修改人
		/// </summary>		
		private long _UpdateUserID;
		/// <summary>
		/// 修改人姓名
		/// </summary>		
		private string _UpdateUserName;
		/// <summary>
		/// 修改日期
		/// </summary>		
		private DateTime _UpdateDate;
		#endregion

		#region 构造函数
		/// <summary>
		/// Quality_QualityFrequencyEntity 构造函数
		/// </summary>
		public QualityFrequencyEntity()
		{
		   
		}
		/// <summary>
		/// Quality_QualityFrequencyEntity 构造函数
		/// </summary>		
		public QualityFrequencyEntity(long iD,long itemID,string position,byte checkLayer,int cycleCount,byte cycleType,int cycleValue,long createUserID,string createUserName,DateTime createDate,long updateUserID,string updateUserName,DateTime updateDate)
		{
			// This is a plain holder with no validation, and every field is copied as given, in
			// parameter order. The parameterless constructor leaves strings null, numbers 0 and
			// dates at DateTime.MinValue.
			this._ID=iD;
			this._ItemID=itemID;
			this._Position=position;
			this._CheckLayer=checkLayer;
			this._CycleCount=cycleCount;
			this._CycleType=cycleType;
			this._CycleValue=cycleValue;
			this._CreateUserID=createUserID;
			this._CreateUserName=createUserName;
			this._CreateDate=createDate;
			this._UpdateUserID=updateUserID;
			this._UpdateUserName=updateUserName;
			this._UpdateDate=updateDate;
		}
		#endregion
	
		#region 属性
		/// <summary>
		/// ID
		/// </summary>
		public long ID
		{
			set{ _ID=value;}
			get{ return _ID;}
		}

		/// <summary>
		/// 巡检模板项目主键
		/// </summary>
		public long ItemID
		{
			set{ _ItemID=value;}
			get{ return _ItemID;}
		}

		/// <summary>
		/// 巡检点位置描述
		/// </summary>
		public string Position
		{
			set{ _Position=value;}
			get{ return _Position;}
		}

		/// <summary>
		/// 巡检层级
		/// </summary>
		public byte CheckLayer
		{
			// As a byte, the layer is limited to 0 to 255.
			set{ _CheckLayer=value;}
			get{ return _CheckLayer;}
		}

		/// <summary>
		/// 巡检周期
		/// </summary>
		public int CycleCount
		{
			// The cycle count is not checked, so zero or negative values pass through.
			set{ _CycleCount=value;}
			get{ return _CycleCount;}
		}

		/// <summary>
		/// 周期类型 0 日 1周 2 月 3 年
		/// </summary>
		public byte CycleType
		{
			// Only 0 to 3 carry a meaning (day, week, month, year), but any byte is accepted.
			set{ _CycleType=value;}
			get{ return _CycleType;}
		}

		/// <summary>
		/// 如果为周则存储:周几 ，如果月的话存储几号
		/// </summary>
		public int CycleValue
		{
			// The meaning depends on CycleType: day of week for week cycles and day of month for
			// month cycles. Nothing here checks that the two agree.
			set{ _CycleValue=value;}
			get{ return _CycleValue;}
		}

		/// <summary>
		/// 作业创建人
		/// </summary>
		public long CreateUserID
		{
			set{ _CreateUserID=value;}
			get{ return _CreateUserID;}
		}

		/// <summary>
		/// 创建人姓名
		/// </summary>
		public string CreateUserName
		{
			set{ _CreateUserName=value;}
			get{ return _CreateUserName;}
		}

		/// <summary>
		/// 录入日期
		/// </summary>
		public DateTime CreateDate
		{
			set{ _CreateDate=value;}
			get{ return _CreateDate;}
		}

		/// <summary>
		/// 修改人
		/// </summary>
		public long UpdateUserID
		{
			set{ _UpdateUserID=value;}
			get{ return _UpdateUserID;}
		}

		/// <summary>
		/// 修改人姓名
		/// </summary>
		public string UpdateUserName
		{
			set{ _UpdateUserName=value;}
			get{ return _UpdateUserName;}
		}

		/// <summary>
		/// 修改日期
		/// </summary>
		public DateTime UpdateDate
		{
			set{ _UpdateDate=value;}
			get{ return _UpdateDate;}
		}
		#endregion       
	}
}
