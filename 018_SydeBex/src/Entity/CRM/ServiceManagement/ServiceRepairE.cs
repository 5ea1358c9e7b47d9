/*
 * Defines plain data entities for service repair requests: each class stores values in private
 * backing fields and exposes them through get/set properties that do no checking or conversion.
 * ServiceRepairE extends ServiceEntity with evaluation, workflow-step, location and agent fields,
 * and holds six typed photo lists plus a list of ServicesGetConfing entries. Its only computed
 * member is SourceName, which maps the inherited Sources code to a display label each time it is
 * read. The other classes carry smaller payloads: step changes, scrapping, area and department
 * lookups, evaluation conditions and a service-type filter. Several classes hold the same concept
 * under different types, so moving values between them needs explicit conversion.
 */
namespace SydeBex.Entity.CRM.ServiceManagement
{
    using global::System.Collections.Generic;
    using global::System.Data.SqlClient;
    using ServiceLib.Entity;

    /// <summary>
    /// Repair record built on ServiceEntity. No constructor is declared, so every reference field
    /// starts as null and every int or long field as 0 until a caller sets it.
    /// </summary>
    public class ServiceRepairE : ServiceEntity
    {
        private string levelName;
        private int isToUpgrade;
        /// <summary>
        /// The six photo lists are never created by this class. Each stays null until its setter
        /// runs, so code that iterates one must check for null first.
        /// </summary>
        private List<ReportPhotoList> reportPhotoList;
        private List<PhotoAnnexList> photoAnnexList;
        private List<DealPhotoList> dealPhotoList;
        private List<ConfirmationFormList> confirmationFormList;
        private List<AcceptancePhotoList> acceptancePhotoList;
        private List<ThirdUnitPhotoList> thirdUnitPhotoList;
        /// <summary>
        /// Each element holds only one string ID. This list starts null like the photo lists.
        /// </summary>
        private List<ServicesGetConfing> servicesGetConfing;
        /// <summary>
        /// Satisfaction, timeliness, backResult and attitude are plain ints with no range enforced.
        /// A value of 0 cannot be told apart from one that was never set.
        /// </summary>
        private int satisfaction;
        private int timeliness;
        private int backResult;
        private string customerIdea;
        private int attitude;
        /// <summary>
        /// The is* fields are ints used as flags, so any integer is accepted. Only IsToUpgrade and
        /// IsRootServiceType document their 1/0 meaning, and neither setter enforces it.
        /// </summary>
        private int isDelay;
        private string invalidReason;
        private int feedBackStatus;
        private int isResponsedIn30m;
        private int isVisitedIn2h;
        private int isCleaned;
        private int isVisitedOnTime;
        private int isAuto;
        private string flowStyleID;
        private string keyword;
        private int queryType;
        /// <summary>
        /// Numeric service key. ServicesChangeE and ServicesGetWeChat also use a long ServiceID, so
        /// values copy between them directly.
        /// </summary>
        private long serviceID;
        /// <summary>
        /// The only bool field in this class. It defaults to false when unset.
        /// </summary>
        private bool usingDBAccess;
        private int isHouseHolder;
        /// <summary>
        /// currStepID and nextStepID are plain ints, and nothing here checks that they differ or
        /// that a transition is allowed between them.
        /// </summary>
        private int currStepID;
        private long currentUserID;
        private int actionFlag;
        private string actionName;
        private int nextStepID;
        /// <summary>
        /// Held as a string even though the step IDs beside it are ints; no parsing happens here.
        /// </summary>
        private string progressStatusValue;
        private long houseID;
        private string houseShortName;
        private string areaID;
        private string areaName;
        private string agentName;
        private string agentPhoto;
        private string serviceCode;
        private string isBuildReasonName;
        private int isRootServiceType;
        /// <summary>
        /// Kept as a string while isDelay is an int. This class does not derive isDelay from
        /// consentDayLimit; both are set from outside.
        /// </summary>
        private string consentDayLimit;
        private int followState;
        /// <summary>
        /// A stored count. Nothing compares it to any list held by this entity.
        /// </summary>
        private int chargeDetailCount;

        /// <summary>
        /// 级别名称
        /// </summary>
        public string LevelName
        {
            get { return this.levelName; }
            set { this.levelName = value; }
        }

        /// <summary>
        /// 升级标志，1：升级，0：未升级
        /// </summary>
        public int IsToUpgrade
        {
            // The summary documents 1 and 0, but the setter stores any int unchanged, so other
            // values pass through.
            get { return this.isToUpgrade; }
            set { this.isToUpgrade = value; }
        }

        /// <summary>
        /// 报修图片集合
        /// </summary>
        public List<ReportPhotoList> ReportPhotoList
        {
            // The getter returns the list instance held in the field. A caller that adds to or
            // removes from it changes this entity's data without calling the setter.
            get { return this.reportPhotoList; }
            set { this.reportPhotoList = value; }
        }

        /// <summary>
        /// 附件图片集合
        /// </summary>
        public List<PhotoAnnexList> PhotoAnnexList
		{
            // Returns the stored reference, so it is null until a list has been assigned.
            get { return photoAnnexList; }
            set { photoAnnexList = value; }
		}

        /// <summary>
        /// 现场图片集合
        /// </summary>
        public List<DealPhotoList> DealPhotoList
        {
            get { return dealPhotoList; }
            set { dealPhotoList = value; }
        }

        /// <summary>
        /// 报修确认书图片集合
        /// </summary>
        public List<ConfirmationFormList> ConfirmationFormList
        {
            // Elements use the URL spelling; ReportPhotoList elements use Url.
            get { return this.confirmationFormList; }
            set { this.confirmationFormList = value; }
        }

        /// <summary>
        /// 验收图片集合
        /// </summary>
        public List<AcceptancePhotoList> AcceptancePhotoList
		{
            get { return acceptancePhotoList; }
            set { acceptancePhotoList = value; }
		}

        /// <summary>
        /// 第三方单位验收图片集合
        /// </summary>
        public List<ThirdUnitPhotoList> ThirdUnitPhotoList
        {
            get { return thirdUnitPhotoList; }
            set { thirdUnitPhotoList = value; }
        }

        /// <summary>
        /// 可分配的子库ID集合
        /// </summary>
        public List<ServicesGetConfing> ServicesGetConfing
		{
			// The property has the same name as its element type, which C# allows. It returns the
			// stored list reference, null until set.
			get { return this.servicesGetConfing; }
			set { this.servicesGetConfing = value; }
		}

		/// <summary>
		/// 满意度
		/// </summary>
		public int Satisfaction
		{
			// An int here, while ServicesGetWeChat.Satisfaction is a long; copying that value back
			// into this property needs an explicit cast.
			get { return this.satisfaction; }
			set { this.satisfaction = value; }
		}

		/// <summary>
		/// 及时度
		/// </summary>
		public int Timeliness
		{
			// An int here, while ServicesGetWeChat.Timeliness is a string, so moving the value
			// between the two classes needs parsing or formatting.
			get { return this.timeliness; }
			set { this.timeliness = value; }
		}

		/// <summary>
		/// 回访结果
		/// </summary>
		public int BackResult
		{
			get { return this.backResult; }
			set { this.backResult = value; }
		}

		/// <summary>
		/// 客户想法
		/// </summary>
		public string CustomerIdea
		{
			get { return this.customerIdea; }
			set { this.customerIdea = value; }
		}

        /// <summary>
        /// 服务态度
        /// </summary>
        public int Attitude
		{
			get { return this.attitude; }
			set { this.attitude = value; }
		}

		/// <summary>
		/// 是否超过协议天数
		/// </summary>
		public int IsDelay
		{
			// Set from outside like every other field. This class does no date or day arithmetic
			// against ConsentDayLimit.
			get { return this.isDelay; }
			set { this.isDelay = value; }
		}

		/// <summary>
		/// 取消原因
		/// </summary>
		public string InvalidReason
		{
			get { return this.invalidReason; }
			set { this.invalidReason = value; }
		}

		/// <summary>
		/// 反馈状态
		/// </summary>
		public int FeedBackStatus
		{
			get { return this.feedBackStatus; }
			set { this.feedBackStatus = value; }
		}

		/// <summary>
		/// 是否30分钟响应
		/// </summary>
		public int IsResponsedIn30m
		{
			get { return this.isResponsedIn30m; }
			set { this.isResponsedIn30m = value; }
		}

		/// <summary>
		/// 是否2小时到场
		/// </summary>
		public int IsVisitedIn2h
		{
			get { return this.isVisitedIn2h; }
			set { this.isVisitedIn2h = value; }
		}

		/// <summary>
		/// 现场清洁
		/// </summary>
		public int IsCleaned
		{
			get { return this.isCleaned; }
			set { this.isCleaned = value; }
		}

		/// <summary>
		/// 是否及时到场
		/// </summary>
		public int IsVisitedOnTime
		{
			get { return this.isVisitedOnTime; }
			set { this.isVisitedOnTime = value; }
		}

		/// <summary>
		/// 是否自动回访
		/// </summary>
		public int IsAuto
		{
			get { return this.isAuto; }
			set { this.isAuto = value; }
		}

		/// <summary>
		/// 流转类型
		/// </summary>
		public string FlowStyleID
		{
			// A string ID here, while ServicesChangeE.FlowType is an int.
			get { return this.flowStyleID; }
			set { this.flowStyleID = value; }
		}

		/// <summary>
		/// 关键字
		/// </summary>
		public string Keyword
		{
			get { return this.keyword; }
			set { this.keyword = value; }
		}

		/// <summary>
		/// 查询类型
		/// </summary>
		public int QueryType
		{
			// Stored as given. Nothing in this class branches on it.
			get { return this.queryType; }
			set { this.queryType = value; }
		}

		/// <summary>
		/// 服务ID
		/// </summary>
		public long ServiceID
		{
			get { return this.serviceID; }
			set { this.serviceID = value; }
		}

		/// <summary>
		/// 是否使用子库
		/// </summary>
		public bool UsingDBAccess
		{
			// Defaults to false when no caller sets it.
			get { return this.usingDBAccess; }
			set { this.usingDBAccess = value; }
		}

		/// <summary>
		/// 是否业主
		/// </summary>
		public int IsHouseHolder
		{
			get { return this.isHouseHolder; }
			set { this.isHouseHolder = value; }
		}

		/// <summary>
		/// 当前步骤ID
		/// </summary>
		public int CurrStepID
		{
			// Pairs with NextStepID here and with ServicesChangeE.CurrStepID, which uses the same
			// int type.
			get { return this.currStepID; }
			set { this.currStepID = value; }
		}

		/// <summary>
		/// 处理人ID
		/// </summary>
		public long CurrentUserID
		{
			// A long here, while ServicesChangeE.ToUserID is a string, so a user ID copied between
			// them must be formatted or parsed.
			get { return this.currentUserID; }
			set { this.currentUserID = value; }
		}

		/// <summary>
		/// 操作标志
		/// </summary>
		public int ActionFlag
		{
			// Any int is stored; the meaning of particular values is not defined in this class.
			get { return this.actionFlag; }
			set { this.actionFlag = value; }
		}

		/// <summary>
		/// 操作名称
		/// </summary>
		public string ActionName
		{
			get { return this.actionName; }
			set { this.actionName = value; }
		}

		/// <summary>
		/// 下一步骤ID
		/// </summary>
		public int NextStepID
		{
			get { return this.nextStepID; }
			set { this.nextStepID = value; }
		}

		/// <summary>
		/// 下一步骤状态
		/// </summary>
		public string ProgressStatusValue
		{
			get { return this.progressStatusValue; }
			set { this.progressStatusValue = value; }
		}

		/// <summary>
		/// 房屋ID
		/// </summary>
		public long HouseID
		{
			// A long key, unlike AreaID in this class, which is a string.
			get { return this.houseID; }
			set { this.houseID = value; }
		}

        /// <summary>
        /// 受理渠道
        /// </summary>
        public string SourceName
        {
            // Read-only and computed on every read from the inherited Sources string; there is no
            // backing field, so nothing is cached.
            get
            {
                // The empty start value never reaches the return, because every case and the
                // default branch assign a label.
                var sourceName = "";
                // String cases match by exact ordinal equality. "8" gives the 业主APP label, while "
                // 8", "08", "11" or null match no case and fall to default.
                switch (this.Sources)
                {
                    case "1":
                        sourceName = "面谈";
                        break;
                    case "2":
                        sourceName = "电话";
                        break;
                    case "3":
                        sourceName = "电子邮件";
                        break;
                    case "4":
                        sourceName = "信函";
                        break;
                    // Code "5" and the default branch give the same label, so an unknown code
                    // cannot be told apart from "5" by its label.
                    case "5":
                        sourceName = "其它形式";
                        break;
                    case "6":
                        sourceName = "短信";
                        break;
                    case "7":
                        sourceName = "移动物管";
                        break;
                    case "8":
                        sourceName = "业主APP";
                        break;
                    case "9":
                        sourceName = "微信";
                        break;
                    case "10":
                        sourceName = "网站";
                        break;
                    // Catches null, empty and any code outside "1" through "10".
                    default:
                        sourceName = "其它形式";
                        break;
                }

                // Always non-null, since each branch assigns a literal.
                return sourceName;
            }
        }

        /// <summary>
        /// 房屋简称
        /// </summary>
        public string HouseShortName
        {
            get { return houseShortName; }
            set { houseShortName = value; }
        }

        /// <summary>
        /// 项目ID
        /// </summary>
        public string AreaID
        {
            // A string here, while AreaListE.AreaID is a long, so the two must be converted when
            // matched.
            get { return areaID; }
            set { areaID = value; }
        }

        /// <summary>
        /// 项目
        /// </summary>
        public string AreaName
        {
            get { return areaName; }
            set { areaName = value; }
        }

        /// <summary>
        /// 代理人名称
        /// </summary>
        public string AgentName
        {
            get
            {
                // Plain pass-through with no formatting or validation.
                return agentName;
            }
            set
            {
                agentName = value;
            }
        }

        /// <summary>
        /// 代理人联系方式
        /// </summary>
        public string AgentPhoto
        {
            get
            {
                // Returns whatever string was stored. The summary calls this a contact method, and
                // no format is checked.
                return agentPhoto;
            }
            set
            {
                agentPhoto = value;
            }
        }

        /// <summary>
        /// 服务编码
        /// </summary>
        public string ServiceCode
        {
            // A string code kept separately from the numeric ServiceID. This class links the two
            // in no way.
            get { return serviceCode; }
            set { serviceCode = value; }
        }

        /// <summary>
        /// 重建原因
        /// </summary>
        public string IsBuildReasonName
        {
            // A display string. ServicesChangeE.IsBuildReason holds an int, and no mapping between
            // them exists here.
            get { return isBuildReasonName; }
            set { isBuildReasonName = value; }
        }

        /// <summary>
        /// 是否为主服务，1：主；0：子
        /// </summary>
        public int IsRootServiceType
        {
            // The summary documents 1 for main and 0 for sub; the setter accepts any int.
            get { return isRootServiceType; }
            set { isRootServiceType = value; }
        }

        /// <summary>
        /// 协议天数
        /// </summary>
        public string ConsentDayLimit
        {
            get { return consentDayLimit; }
            set { consentDayLimit = value; }
        }

        /// <summary> 
        /// 跟踪标记
        /// </summary> 
        public int FollowState
        {
            get { return followState; }
            // Any int is stored. It is 0 until set.
            set { followState = value; }
        }

        /// <summary>
        /// 收费详情数量
        /// </summary>
        public int ChargeDetailCount
        {
            get { return chargeDetailCount; }
            // Defaults to 0. Any int is stored, including negatives.
            set { chargeDetailCount = value; }
        }
    }

    /// <summary>
    /// 报废
    /// </summary>
    public class ScrapService
    {
        /// <summary>
        /// ScrapService has no base class, unlike ServiceRepairE and ServicesChangeE. It only pairs
        /// an ID with a reason.
        /// </summary>
        private long wyServiceID;
        private string reason;

        /// <summary>
        /// 服务ID
        /// </summary>
        public long WyServiceID
        {
            // A long, so it matches the ServiceID type used by the other classes here.
            get { return wyServiceID; }
            set { wyServiceID = value; }
        }

        /// <summary>
        /// 原因
        /// </summary>
        public string Reason
        {
            // Null until set. No length or emptiness check is made.
            get { return reason; }
            set { reason = value; }
        }
    }

    #region 所有图文件的实体
    /// <summary>
    /// 报修图片集合实体
    /// </summary>
    public class ReportPhotoList
    {
        /// <summary>
        /// The only photo class whose address property is spelled Url rather than URL. Code that
        /// matches property names case-sensitively treats the two as different names.
        /// </summary>
        private string fileName;
        private string url;
        private long id;

        /// <summary>
        /// 图片名称
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            // A long that defaults to 0 when the source supplies no ID.
            get { return id; }
            set { id = value; }
        }
    }

    /// <summary>
    /// 报修确认书图片集合
    /// </summary>
    public class ConfirmationFormList
    {
        /// <summary>
        /// ConfirmationFormList, DealPhotoList, PhotoAnnexList, AcceptancePhotoList and
        /// ThirdUnitPhotoList share one shape but no base type or interface. A list of one cannot
        /// be assigned to a property typed with another.
        /// </summary>
        private string fileName;
        private string uRL;
        private long id;

        /// <summary>
        /// 图片名称
        /// </summary>
        public string FileName
        {
            get
            {
                return fileName;
            }

            set
            {
                fileName = value;
            }
        }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string URL
        {
            get
            {
                // Null until assigned; the getter does no fallback.
                return uRL;
            }

            set
            {
                uRL = value;
            }
        }

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }
    }

    /// <summary>
    /// 现场照片
    /// </summary>
    public class DealPhotoList
    {
        /// <summary>
        /// Same three fields as the other photo classes. It has no summaries on its members.
        /// </summary>
        private string fileName;
        private string uRL;
        private long id;

        public string FileName
        {
            get
            {
                return fileName;
            }

            set
            {
                fileName = value;
            }
        }

        public string URL
        {
            get
            {
                return uRL;
            }

            set
            {
                uRL = value;
            }
        }

        public long ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }
    }

    /// <summary>
    /// 附件图片
    /// </summary>
    public class PhotoAnnexList
    {
        /// <summary>
        /// Same shape as DealPhotoList. ServiceRepairE.PhotoAnnexList holds these.
        /// </summary>
        private string fileName;
        private string uRL;
        private long id;

        public string FileName
        {
            get
            {
                return fileName;
            }

            set
            {
                fileName = value;
            }
        }

        public string URL
        {
            get
            {
                return uRL;
            }

            set
            {
                uRL = value;
            }
        }

        public long ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }
    }

    /// <summary>
    /// 验收图片集合
    /// </summary>
    public class AcceptancePhotoList
    {
        /// <summary>
        /// Same shape as the other photo classes. It is held by ServiceRepairE.AcceptancePhotoList.
        /// </summary>
        private string fileName;
        private string uRL;
        private long id;

        /// <summary>
        /// 图片名称
        /// </summary>
        public string FileName
        {
            get
            {
                return fileName;
            }

            set
            {
                fileName = value;
            }
        }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string URL
        {
            get
            {
                return uRL;
            }

            set
            {
                uRL = value;
            }
        }

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }
    }

    /// <summary>
    /// 第三方单位验收图片集合
    /// </summary>
    public class ThirdUnitPhotoList
    {
        /// <summary>
        /// Same shape again. It is held by ServiceRepairE.ThirdUnitPhotoList.
        /// </summary>
        private string fileName;
        private string uRL;
        private long id;

        /// <summary>
        /// 图片名称
        /// </summary>
        public string FileName
        {
            get
            {
                return fileName;
            }

            set
            {
                fileName = value;
            }
        }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string URL
        {
            get
            {
                return uRL;
            }

            set
            {
                uRL = value;
            }
        }

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }
    }
    #endregion


    /// <summary>
    /// Step-change payload: it pairs a current step with a target step for one service, plus target
    /// users, upgrade type, flow type and a reason. It derives from NSEntityBase rather than
    /// ServiceEntity.
    /// </summary>
    public class ServicesChangeE : COSystemLib.Base.NSEntityBase
    {
        private long serviceID;
        private string explain;
        /// <summary>
        /// toStepID and currStepID are both ints, and this class does not check that they differ.
        /// </summary>
        private int toStepID;
        private int currStepID;
        /// <summary>
        /// A string, while ServiceRepairE.CurrentUserID is a long.
        /// </summary>
        private string toUserID;
        private int upgradeType;
        private int serviceTypeID;
        /// <summary>
        /// A single string. This class does not split or parse it into separate IDs.
        /// </summary>
        private string arryToUserIDs;
        /// <summary>
        /// An int here, while ServiceRepairE.FlowStyleID is a string.
        /// </summary>
        private int flowType;
        private int isBuildReason;

        /// <summary>
        /// 服务ID
        /// </summary>
        public long ServiceID
        {
            get { return serviceID; }
            set { serviceID = value; }
        }

        /// <summary>
        /// 回退原因
        /// </summary>
        public string Explain
        {
            // Null until set; the getter returns the stored reference.
            get { return explain; }
            set { explain = value; }
        }

        /// <summary>
        /// 步骤ID
        /// </summary>
        public int ToStepID
        {
            get { return toStepID; }
            set { toStepID = value; }
        }

        /// <summary>
        /// 当前步骤ID
        /// </summary>
        public int CurrStepID
        {
            get { return currStepID; }
            set { currStepID = value; }
        }

        /// <summary>
        /// 处理人ID
        /// </summary>
        public string ToUserID
        {
            get { return toUserID; }
            set { toUserID = value; }
        }

        /// <summary>
        /// 升级类型
        /// </summary>
        public int UpgradeType
        {
            get { return upgradeType; }
            set { upgradeType = value; }
        }

        /// <summary>
        /// 服务类型
        /// </summary>
        public int ServiceTypeID
        {
            get
            {
                // An int here, while ServiceFlowByTypeId.ServiceTypeID is a string.
                return serviceTypeID;
            }
            set
            {
                serviceTypeID = value;
            }
        }

        /// <summary>
        /// 审核人列表
        /// </summary>
        public string ArryToUserIDs
        {
            get
            {
                return arryToUserIDs;
            }
            set
            {
                arryToUserIDs = value;
            }
        }

        /// <summary>
        /// 流转类型
        /// </summary>
        public int FlowType
        {
            get
            {
                return flowType;
            }

            set
            {
                flowType = value;
            }
        }

        /// <summary>
        /// 重建原因
        /// </summary>
        public int IsBuildReason
        {
            // Stored as an int code with no link to ServiceRepairE.IsBuildReasonName.
            get { return isBuildReason; }
            set { isBuildReason = value; }
        }
    }

    /// <summary>
    /// 区域列表
    /// </summary>
    public class AreaListE
    {
        /// <summary>
        /// All three identifiers are longs, including the level. They default to 0 when unset.
        /// </summary>
        private long areaID;
        private long areaLevel;
        private string areaName;

        /// <summary>
        /// 区域ID
        /// </summary>
        public long AreaID
        {
            get { return areaID; }
            set { areaID = value; }
        }

        /// <summary>
        /// 区域级别
        /// </summary>
        public long AreaLevel
        {
            // Any long is stored; no range of levels is enforced.
            get { return areaLevel; }
            set { areaLevel = value; }
        }

        /// <summary>
        /// 区域名称
        /// </summary>
        public string AreaName
        {
            get { return areaName; }
            set { areaName = value; }
        }
    }

    /// <summary>
    /// 可以分配的子库集合
    /// </summary>
    public class ServicesGetConfing
    {
        /// <summary>
        /// Held as a string. It is the only member of this class.
        /// </summary>
        private string subDBconfingID;

        /// <summary>
        /// 子库ID
        /// </summary>
        public string SubDBconfingID
        {
            get
            {
                return subDBconfingID;
            }

            set
            {
                subDBconfingID = value;
            }
        }
    }

    /// <summary>
    /// 服务跟踪-部门配置
    /// </summary>
    public class ServiceDepartmentConfing
    {
        /// <summary>
        /// Org levels one to four each have an ID. Level four has no matching name field;
        /// ProjectName and ProjectPhone sit beside it.
        /// </summary>
        private string orgOneId;
        private string orgOneName;
        private string orgTwoId;
        private string orgTwoName;
        private string orgThreeId;
        private string orgThreeName;
        private string orgFourId;
        /// <summary>
        /// Held separately from orgFourId. This class does not link the two.
        /// </summary>
        private string projectName;
        /// <summary>
        /// Stored as given, with no format check.
        /// </summary>
        private string projectPhone;

        /// <summary>
        /// 大区ID
        /// </summary>
        public string OrgOneId
        {
            get
            {
                return orgOneId;
            }
            set
            {
                orgOneId = value;
            }
        }

        /// <summary>
        /// 大区名称
        /// </summary>
        public string OrgOneName
        {
            get
            {
                return orgOneName;
            }
            set
            {
                orgOneName = value;
            }
        }

        /// <summary>
        /// 城市ID
        /// </summary>
        public string OrgTwoId
        {
            get
            {
                return orgTwoId;
            }
            set
            {
                orgTwoId = value;
            }
        }

        /// <summary>
        /// 城市名称
        /// </summary>
        public string OrgTwoName
        {
            get
            {
                return orgTwoName;
            }
            set
            {
                orgTwoName = value;
            }
        }

        /// <summary>
        /// 物管ID
        /// </summary>
        public string OrgThreeId
        {
            get
            {
                return orgThreeId;
            }
            set
            {
                orgThreeId = value;
            }
        }

        /// <summary>
        /// 物管公司名称
        /// </summary>
        public string OrgThreeName
        {
            get
            {
                return orgThreeName;
            }
            set
            {
                orgThreeName = value;
            }
        }

        /// <summary>
        ///项目ID
        /// </summary>
        public string OrgFourId
        {
            get
            {
                return orgFourId;
            }
            set
            {
                orgFourId = value;
            }
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName
        {
            get
            {
                return projectName;
            }
            set
            {
                projectName = value;
            }
        }

        /// <summary>
        /// 联系方式
        /// </summary>
        public string ProjectPhone
        {
            get
            {
                return projectPhone;
            }
            set
            {
                projectPhone = value;
            }
        }
    }

    /// <summary>
    /// 获取微信端的条件
    /// </summary>
    public class ServicesGetWeChat
    {
        /// <summary>
        /// Evaluation values with types that differ from ServiceRepairE: Satisfaction is a long and
        /// Timeliness a string.
        /// </summary>
        private long serviceID;
        private long satisfaction;
        private string timeliness;
        private string customerIdea;
        /// <summary>
        /// Kept as a string. Nothing here parses or validates it as a date.
        /// </summary>
        private string evaluationTime;

        public long ServiceID
        {
            get
            {
                return serviceID;
            }

            set
            {
                serviceID = value;
            }
        }

        /// <summary>
        /// A long, so storing it in the int ServiceRepairE.Satisfaction needs a cast that can
        /// overflow for large values.
        /// </summary>
        public long Satisfaction
        {
            get
            {
                return satisfaction;
            }

            set
            {
                satisfaction = value;
            }
        }

        public string Timeliness
        {
            get
            {
                return timeliness;
            }

            set
            {
                timeliness = value;
            }
        }

        public string CustomerIdea
        {
            get
            {
                return customerIdea;
            }

            set
            {
                customerIdea = value;
            }
        }

        public string EvaluationTime
        {
            get
            {
                return evaluationTime;
            }

            set
            {
                evaluationTime = value;
            }
        }
    }

    /// <summary>
    /// 根据大类型获取可创建的服务
    /// </summary>
    public class ServiceFlowByTypeId
    {
        /// <summary>
        /// The only field, held as a string. It is null until set.
        /// </summary>
        private string serviceTypeID;

        /// <summary>
        /// 服务类型
        /// </summary>
        public string ServiceTypeID
        {
            get
            {
                return serviceTypeID;
            }

            set
            {
                serviceTypeID = value;
            }
        }
    }
}
