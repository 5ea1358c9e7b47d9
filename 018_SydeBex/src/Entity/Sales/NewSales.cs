/*
 * Defines the data shapes the mobile sales code returns and submits. They cover consultant online
 * summaries, staff and consultant checks, workflow tasks, clue lookups, precinct and contract
 * records, and the input for adding and distributing clues. Some classes wrap private fields in
 * get/set properties and others expose public fields directly, so code that finds members by
 * reflecting over properties alone (Type.GetProperties) sees only the first kind. Only
 * MobileOnlineSumEntity derives from NSEntityBase. No type validates its values: IDs and codes
 * default to 0, strings default to null, and dates are plain strings.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
	public class MobileOnlineSumEntity : NSEntityBase
	{
		/// <summary>
		/// 置业顾问编号
		/// </summary>
		private long _UserID;
		/// <summary>
		/// 置业顾问姓名
		/// </summary>
		private string _UserName;
		/// <summary>
		/// 置业顾问手机
		/// </summary>
		private string _MobilePhone;
		/// <summary>
		/// 置业顾问HeadPicUrl
		/// </summary>
		private string _HeadPicUrl;
		/// <summary>
		/// 签到次数
		/// </summary>
		private int _SignDays;
		/// <summary>
		/// 在线时长
		/// </summary>
		private int _OnlineTime;
		/// <summary>
		/// 在线时长
		/// </summary>
		private string _OnlineTimeTitle;

		public long UserID
		{
			get { return _UserID; }
			set { _UserID = value; }
		}

		public string UserName
		{
			get { return _UserName; }
			set { _UserName = value; }
		}

		public string MobilePhone
		{
			get { return _MobilePhone; }
			set { _MobilePhone = value; }
		}

		public string HeadPicUrl
		{
			get { return _HeadPicUrl; }
			set { _HeadPicUrl = value; }
		}


		public int SignDays
		{
			get { return _SignDays; }
			set { _SignDays = value; }
		}

		/// <summary>
		/// OnlineTimeTitle is set separately from this int, and nothing here computes the text from
		/// the number, so whoever fills the object keeps the two consistent.
		/// </summary>
		public int OnlineTime
		{
			get { return _OnlineTime; }
			set { _OnlineTime = value; }
		}

		public string OnlineTimeTitle
		{
			get { return _OnlineTimeTitle; }
			set { _OnlineTimeTitle = value; }
		}
	}

	public class JudgeIsStaffEntity
	{
		/// <summary>
		/// IsExists is an int, not a bool, and the values it can take are not defined in this
		/// class.
		/// </summary>
		private int _IsExists;

		public int IsExists
		{
			get { return _IsExists; }
			set { _IsExists = value; }
		}
	}

	public class MobileMyWorkFlowEntity
	{
		/// <summary>
		/// TaskID is an int, while most other IDs in these entities are long.
		/// </summary>
		private int _TaskID;

		public int TaskID
		{
			get { return _TaskID; }
			set { _TaskID = value; }
		}
		private string _ProcessName;

		public string ProcessName
		{
			get { return _ProcessName; }
			set { _ProcessName = value; }
		}
		private string _Description;

		public string Description
		{
			get { return _Description; }
			set { _Description = value; }
		}
		private string _OwnerName;

		public string OwnerName
		{
			get { return _OwnerName; }
			set { _OwnerName = value; }
		}
		/// <summary>
		/// CreateAt is held as a string, so its date format comes from whoever fills the object.
		/// </summary>
		private string _CreateAt;

		public string CreateAt
		{
			get { return _CreateAt; }
			set { _CreateAt = value; }
		}
	}

	public class CustomerByPhoneInPrecinctEntity
	{
		/// <summary>
		/// Holds display text only and no IDs, and both of its dates are strings.
		/// </summary>
		private string _ClueName;

		public string ClueName
		{
			get { return _ClueName; }
			set { _ClueName = value; }
		}
		private string _UserName;

		public string UserName
		{
			get { return _UserName; }
			set { _UserName = value; }
		}
		private string _CreateDate;

		public string CreateDate
		{
			get { return _CreateDate; }
			set { _CreateDate = value; }
		}
		private string _LastVisitedDate;

		public string LastVisitedDate
		{
			get { return _LastVisitedDate; }
			set { _LastVisitedDate = value; }
		}
		private string _PrecinctName;

		public string PrecinctName
		{
			get { return _PrecinctName; }
			set { _PrecinctName = value; }
		}
	}

	/// <summary>
	/// Uses public fields, not properties. The four validity-day counts are separate values, and
	/// this class does not choose which one applies to a given clue.
	/// </summary>
	public class SalesPrecinctEntity
	{
		/// <summary>
		/// 楼盘编号
		/// </summary>
		public long PrecinctID;
		/// <summary>
		/// 楼盘名称
		/// </summary>
		public string PrecinctName;
		/// <summary>
		/// 未开盘楼盘有效期（天）
		/// </summary>
		public int BeforeOpenClueValidDay;
		/// <summary>
		/// 已开盘楼盘有效期（天）
		/// </summary>
		public int AfterOpenClueValidDay;
		/// <summary>
		/// 渠道拓客未开盘楼盘有效期（天）
		/// </summary>
		public int ChannelBeforeOpenClueValidDay;
		/// <summary>
		/// 渠道拓客已开盘楼盘有效期（天）
		/// </summary>
		public int ChannelAfterOpenClueValidDay;
	}

	/// <summary>
	/// 售楼处人员信息
	/// </summary>
	public class SalesConsultantEntity
	{
		/// <summary>
		/// 楼盘编号
		/// </summary>
		public long PrecinctID;
		/// <summary>
		/// 楼盘名称
		/// </summary>
		public string PrecinctName;
		/// <summary>
		/// 置业顾问编号
		/// </summary>
		public long ConsultantID;
		/// <summary>
		/// 置业顾问姓名
		/// </summary>
		public string ConsultantName;
		/// <summary>
		/// 置业顾问手机
		/// </summary>
		public string ConsultantMobilePhone;
	}

	/// <summary>
	/// 判断是否为售楼处人员信息
	/// </summary>
	public class JudgeSalesConsultantEntity
	{
		/// <summary>
		/// 是否是售楼处人员
		/// </summary>
		public int IsExist;
		/// <summary>
		/// 当前售楼处意向编号
		/// </summary>
		public long ClueID;
		/// <summary>
		/// 置业顾问编号
		/// </summary>
		public long ConsultantID;
		/// <summary>
		/// 置业顾问姓名
		/// </summary>
		public string ConsultantName;
		/// <summary>
		/// 置业顾问手机
		/// </summary>
		public string ConsultantMobilePhone;
	}

	/// <summary>
	/// 销售意向新增
	/// </summary>
	public class SalesClueAddEntity
	{
		/// <summary>
		/// The caller sets every member of a new clue. Nothing here requires ClueName or
		/// MobilePhone to be non-null or checks the phone format.
		/// </summary>
		private long _PrecinctID;
		public long PrecinctID
		{
			get { return _PrecinctID; }
			set { _PrecinctID = value; }
		}

		private string _ClueName;
		public string ClueName
		{
			get { return _ClueName; }
			set { _ClueName = value; }
		}

		private string _MobilePhone;
		public string MobilePhone
		{
			get { return _MobilePhone; }
			set { _MobilePhone = value; }
		}

		/// <summary>
		/// 业务员编号
		/// </summary>
		private long _ConsultantID;
		public long ConsultantID
		{
			get { return _ConsultantID; }
			set { _ConsultantID = value; }
		}

		/// <summary>
		/// 来源方式
		/// </summary>
		private string _InformedWay;
		public string InformedWay
		{
			get { return _InformedWay; }
			set { _InformedWay = value; }
		}

		/// <summary>
		/// 备注
		/// </summary>
		private string _Remark;
		public string Remark
		{
			get { return _Remark; }
			set { _Remark = value; }
		}

		/// <summary>
		/// 系统来源
		/// </summary>
		private int _SysSource;
		/// <summary>
		/// SysSource is an int code while InformedWay is a string, and neither has its allowed
		/// values defined here.
		/// </summary>
		public int SysSource
		{
			get { return _SysSource; }
			set { _SysSource = value; }
		}
	}

	public class SalesClueInfoEntity
	{
		/// <summary>
		/// Carries only the ClueID, a long that stays 0 until it is set.
		/// </summary>
		private long _ClueID;

		public long ClueID
		{
			get { return _ClueID; }
			set { _ClueID = value; }
		}

	}

	/// <summary>
	/// 销售意向分配
	/// </summary>
	public class SalesDistributeClueEntity
	{
		/// <summary>
		/// Names the precinct, the clue and the consultant the clue is assigned to. All three are
		/// longs that default to 0, and nothing here checks that they belong together.
		/// </summary>
		private long _PrecinctID;

		public long PrecinctID
		{
			get { return _PrecinctID; }
			set { _PrecinctID = value; }
		}

		private long _ClueID;

		public long ClueID
		{
			get { return _ClueID; }
			set { _ClueID = value; }
		}
		private long _ConsultantID;

		public long ConsultantID
		{
			get { return _ConsultantID; }
			set { _ConsultantID = value; }
		}

	}

	/// <summary>
	/// Uses public fields. BStatus and IsSubmitCheck are ints here, while the reserve and contract
	/// query entities hold members with the same names as strings. ActualChargeSum is a decimal,
	/// and ContractDate is text.
	/// </summary>
	public class SalesContractEntity
	{
		/// <summary>
		/// 合同编号
		/// </summary>
		public long ContractID;
		/// <summary>
		/// 楼盘编号
		/// </summary>
		public long PrecinctID;
		/// <summary>
		/// 置业顾问编号
		/// </summary>
		public long ConsultantID;
		/// <summary>
		/// 签约人
		/// </summary>
		public string CustomerName;
		/// <summary>
		/// 电话
		/// </summary>
		public string MobilePhone;
		/// <summary>
		/// 房号
		/// </summary>
		public string HouseName;
		/// <summary>
		/// 实际取得金额
		/// </summary>
		public decimal ActualChargeSum;
		/// <summary>
		/// 合同日期
		/// </summary>
		public string ContractDate;
		/// <summary>
		/// 业务状态
		/// </summary>
		public int BStatus;
		/// <summary>
		/// 是否已经业务确认过
		/// </summary>
		public int IsSubmitCheck;
	}

	/// <summary>
	/// 判断用户是否具有某项操作权限的实体
	/// </summary>
	public class JudgeUserOperateRightEntity
	{
		/// <summary>
		/// OperateRight is a long, and the class does not define what its values mean.
		/// </summary>
		private long _OperateRight;

		public long OperateRight
		{
			get { return _OperateRight; }
			set { _OperateRight = value; }
		}
	}
}
