/*
 * Defines the request objects that mobile sales screens fill in to query precincts, clues,
 * reserves, contracts, consultants and rankings. Each is a mutable set of get/set properties over
 * private backing fields, with no validation, so any value left unset keeps its default: 0 for
 * numeric IDs and codes, null for strings. MobilePrecinctQueryEntity is the shared base, and the
 * index, sum, broker-rank and attention requests inherit its precinct, role and push client
 * members. The precinct-rank request does not inherit it. All dates are held as strings, and how
 * they are read is left to the consumer.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
	/// <summary>
	/// 基础楼盘查询实体
	/// </summary>
	public class MobilePrecinctQueryEntity
	{
		/// <summary>
		/// 楼盘代号
		/// </summary>
		private long _PrecinctID;

		/// <summary>
		/// app权限角色ID
		/// </summary>
		private int _AppRoleID;

		/// <summary>
		/// 多端推送客户端ID
		/// </summary>
		private string _PushClientID;

		/// <summary>
		/// Four request classes derive from this type, so a change to these three members changes
		/// what each of them carries.
		/// </summary>
		public long PrecinctID
		{
			get { return _PrecinctID; }
			set { _PrecinctID = value; }
		}

		public int AppRoleID
		{
			get { return _AppRoleID; }
			set { _AppRoleID = value; }
		}

		public string PushClientID
		{
			get { return _PushClientID; }
			set { _PushClientID = value; }
		}
	}

	/// <summary>
	/// 意向查询实体
	/// </summary>
	public class ClueListQuery 
	{
		/// <summary>
		/// A PrecinctID left at 0 is the unset default, and this class cannot tell it apart from a
		/// real ID of 0.
		/// </summary>
		private long _PrecinctID;

		public long PrecinctID
		{
			get { return _PrecinctID; }
			set { _PrecinctID = value; }
		}
		private string _CustomerName;

		public string CustomerName
		{
			get { return _CustomerName; }
			set { _CustomerName = value; }
		}
		/// <summary>
		/// GroupID is a string, unlike the long IDs beside it, so it is passed on as text.
		/// </summary>
		private string _GroupID;

		public string GroupID
		{
			get { return _GroupID; }
			set { _GroupID = value; }
		}
		private long _BrokerUserID;

		public long BrokerUserID
		{
			get { return _BrokerUserID; }
			set { _BrokerUserID = value; }
		}
		/// <summary>
		/// CustomerState and IntentionLevel are held as text, and their format is set by whoever
		/// reads this object.
		/// </summary>
		private string _CustomerState;

		public string CustomerState
		{
			get { return _CustomerState; }
			set { _CustomerState = value; }
		}
		private string _IntentionLevel;

		public string IntentionLevel
		{
			get { return _IntentionLevel; }
			set { _IntentionLevel = value; }
		}
		/// <summary>
		/// The first-visit and last-visit ranges are two separate begin/end string pairs. Nothing
		/// here ties a begin to its end or checks their order.
		/// </summary>
		private string _FirstVisiteBeginDate;

		public string FirstVisiteBeginDate
		{
			get { return _FirstVisiteBeginDate; }
			set { _FirstVisiteBeginDate = value; }
		}
		private string _FirstVisiteEndDate;

		public string FirstVisiteEndDate
		{
			get { return _FirstVisiteEndDate; }
			set { _FirstVisiteEndDate = value; }
		}
		private string _LastVisitedBeginDate;

		public string LastVisitedBeginDate
		{
			get { return _LastVisitedBeginDate; }
			set { _LastVisitedBeginDate = value; }
		}
		private string _LastVisitedEndDate;

		public string LastVisitedEndDate
		{
			get { return _LastVisitedEndDate; }
			set { _LastVisitedEndDate = value; }
		}
		/// <summary>
		/// FirstVisiteWay, SearchSource, OrderBy and IsPublic are int codes whose values are not
		/// defined in this class, and an unset code reads as 0.
		/// </summary>
		private int _FirstVisiteWay;

		public int FirstVisiteWay
		{
			get { return _FirstVisiteWay; }
			set { _FirstVisiteWay = value; }
		}
		private int _SearchSource;

		public int SearchSource
		{
			get { return _SearchSource; }
			set { _SearchSource = value; }
		}
		/// <summary>
		/// Paging here pairs PageSize with CurrentPage, while the reserve and contract queries
		/// below call the page PageIndex, so callers must use the right name for each class.
		/// </summary>
		private int _PageSize;

		public int PageSize
		{
			get { return _PageSize; }
			set { _PageSize = value; }
		}
		private int _CurrentPage;

		public int CurrentPage
		{
			get { return _CurrentPage; }
			set { _CurrentPage = value; }
		}
		private int _OrderBy;

		public int OrderBy
		{
			get { return _OrderBy; }
			set { _OrderBy = value; }
		}
		private int _IsPublic;

		public int IsPublic
		{
			get { return _IsPublic; }
			set { _IsPublic = value; }
		}
	}

	/// <summary>
	/// 认筹查询实体
	/// </summary>
	public class MobileReserveQueryEntity
	{
		/// <summary>
		/// This reserve filter matches MobileContractQueryEntity member for member, except that its
		/// date range is named for reserve dates.
		/// </summary>
		private long _PrecinctID;

		public long PrecinctID
		{
			get { return _PrecinctID; }
			set { _PrecinctID = value; }
		}

		private string _HouseCustomerName;

		public string HouseCustomerName
		{
			get { return _HouseCustomerName; }
			set { _HouseCustomerName = value; }
		}

		/// <summary>
		/// BStatus and IsSubmitCheck are strings here, while SalesContractEntity holds members with
		/// the same names as int.
		/// </summary>
		private string _BStatus;

		public string BStatus
		{
			get { return _BStatus; }
			set { _BStatus = value; }
		}

		private string _IsSubmitCheck;

		public string IsSubmitCheck
		{
			get { return _IsSubmitCheck; }
			set { _IsSubmitCheck = value; }
		}

		private long _BusinessUserID;

		public long BusinessUserID
		{
			get { return _BusinessUserID; }
			set { _BusinessUserID = value; }
		}

		private string _BeginReserveDate;

		public string BeginReserveDate
		{
			get { return _BeginReserveDate; }
			set { _BeginReserveDate = value; }
		}

		private string _EndReserveDate;

		public string EndReserveDate
		{
			get { return _EndReserveDate; }
			set { _EndReserveDate = value; }
		}

		private int _SearchSource;

		public int SearchSource
		{
			get { return _SearchSource; }
			set { _SearchSource = value; }
		}

		/// <summary>
		/// PageIndex and PageSize start at 0 if not set, and nothing here enforces a minimum.
		/// </summary>
		private int _PageIndex;

		public int PageIndex
		{
			get { return _PageIndex; }
			set { _PageIndex = value; }
		}

		private int _PageSize;

		public int PageSize
		{
			get { return _PageSize; }
			set { _PageSize = value; }
		}


	}

	/// <summary>
	/// 签约查询实体
	/// </summary>
	public class MobileContractQueryEntity
	{
		/// <summary>
		/// This class has the same shape as the reserve filter but shares no base type with it, so
		/// a member added to one does not appear in the other.
		/// </summary>
		private long _PrecinctID;

		public long PrecinctID
		{
			get { return _PrecinctID; }
			set { _PrecinctID = value; }
		}

		private string _HouseCustomerName;

		public string HouseCustomerName
		{
			get { return _HouseCustomerName; }
			set { _HouseCustomerName = value; }
		}

		private string _BStatus;

		public string BStatus
		{
			get { return _BStatus; }
			set { _BStatus = value; }
		}

		private string _IsSubmitCheck;

		public string IsSubmitCheck
		{
			get { return _IsSubmitCheck; }
			set { _IsSubmitCheck = value; }
		}

		private long _BusinessUserID;

		public long BusinessUserID
		{
			get { return _BusinessUserID; }
			set { _BusinessUserID = value; }
		}

		private string _BeginContractDate;

		public string BeginContractDate
		{
			get { return _BeginContractDate; }
			set { _BeginContractDate = value; }
		}

		private string _EndContractDate;

		public string EndContractDate
		{
			get { return _EndContractDate; }
			set { _EndContractDate = value; }
		}

		private int _SearchSource;

		public int SearchSource
		{
			get { return _SearchSource; }
			set { _SearchSource = value; }
		}

		private int _PageIndex;

		public int PageIndex
		{
			get { return _PageIndex; }
			set { _PageIndex = value; }
		}

		private int _PageSize;

		public int PageSize
		{
			get { return _PageSize; }
			set { _PageSize = value; }
		}
	}

	/// <summary>
	/// Holds only a precinct and an int QueryType, and this class defines no meaning for the
	/// QueryType values.
	/// </summary>
	public class ConsultantQuery
	{
		private long _PrecinctID;

		public long PrecinctID
		{
			get { return _PrecinctID; }
			set { _PrecinctID = value; }
		}
		private int _QueryType;

		public int QueryType
		{
			get { return _QueryType; }
			set { _QueryType = value; }
		}
	}

	/// <summary>
	/// 置业首页查询对象
	/// </summary>
	public class MobileIndexTypeQueryEntity : MobilePrecinctQueryEntity
	{
		/// <summary>
		/// 查询类型
		/// </summary>
		private int _IndexType;

		/// <summary>
		/// IndexType is the only member added to the inherited precinct, role and push client
		/// members.
		/// </summary>
		public int IndexType
		{
			get { return _IndexType; }
			set { _IndexType = value; }
		}
	}

	/// <summary>
	/// 统计查询对象
	/// </summary>
	public class MobileSumTypeQueryEntity : MobilePrecinctQueryEntity
	{
		/// <summary>
		/// 查询类型
		/// </summary>
		private int _SumType;

		/// <summary>
		/// SumType is added here beside the inherited members, and MobileSalesBrokerRankQueryEntity
		/// declares its own SumType instead of deriving from this class.
		/// </summary>
		public int SumType
		{
			get { return _SumType; }
			set { _SumType = value; }
		}

	
	}

	/// <summary>
	/// 统计查询对象-楼盘排名
	/// </summary>
	public class MobileSalesPrecinctRankQueryEntity
	{
		/// <summary>
		/// 查询类型
		/// </summary>
		private int _BusinessType;

		/// <summary>
		/// This class does not inherit MobilePrecinctQueryEntity, so a precinct-rank request
		/// carries no PrecinctID, AppRoleID or PushClientID.
		/// </summary>
		public int BusinessType
		{
			get { return _BusinessType; }
			set { _BusinessType = value; }
		}
		/// <summary>
		/// 统计类型
		/// </summary>
		private int _SumType;

		public int SumType
		{
			get { return _SumType; }
			set { _SumType = value; }
		}
		/// <summary>
		/// 模块统计开始时间
		/// </summary>
		private string _StatisticsBeginDate;

		/// <summary>
		/// The statistics period bounds are free-form strings, and this class neither parses them
		/// nor checks their order.
		/// </summary>
		public string StatisticsBeginDate
		{
			get { return _StatisticsBeginDate; }
			set { _StatisticsBeginDate = value; }
		}
		/// <summary>
		/// 模块统计结束时间
		/// </summary>
		private string _StatisticsEndDate;

		public string StatisticsEndDate
		{
			get { return _StatisticsEndDate; }
			set { _StatisticsEndDate = value; }
		}
	}

	/// <summary>
	/// 统计查询对象-置业顾问排名
	/// </summary>
	public class MobileSalesBrokerRankQueryEntity : MobilePrecinctQueryEntity
	{
		/// <summary>
		/// 查询类型
		/// </summary>
		private int _BusinessType;

		/// <summary>
		/// Has the same four members as the precinct-rank request, but because this class inherits
		/// MobilePrecinctQueryEntity it also carries PrecinctID, AppRoleID and PushClientID.
		/// </summary>
		public int BusinessType
		{
			get { return _BusinessType; }
			set { _BusinessType = value; }
		}
		/// <summary>
		/// 统计类型
		/// </summary>
		private int _SumType;

		public int SumType
		{
			get { return _SumType; }
			set { _SumType = value; }
		}
		/// <summary>
		/// 模块统计开始时间
		/// </summary>
		private string _StatisticsBeginDate;

		public string StatisticsBeginDate
		{
			get { return _StatisticsBeginDate; }
			set { _StatisticsBeginDate = value; }
		}
		/// <summary>
		/// 模块统计结束时间
		/// </summary>
		private string _StatisticsEndDate;

		public string StatisticsEndDate
		{
			get { return _StatisticsEndDate; }
			set { _StatisticsEndDate = value; }
		}
	}

	/// <summary>
	/// 楼盘关注
	/// </summary>
	public class MobileSalesPrecinctAttentionEntity : MobilePrecinctQueryEntity
	{
		/// <summary>
		/// 操作类型
		/// </summary>
		private int _OperateType;

		/// <summary>
		/// OperateType is an int code with no values defined here, and an unset one reads as 0.
		/// </summary>
		public int OperateType
		{
			get { return _OperateType; }
			set { _OperateType = value; }
		}
	}
}
