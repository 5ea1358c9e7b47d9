/*
 * Holds one customer's profile together with house location, contact, identity, invoicing and sync
 * fields, and also serves as a search request through its paging and keyword fields. Nearly every
 * member is a plain field-backed property with no checks. Three getters carry logic: CustomerID
 * turns a null or empty value into "0" and stores it, DisplayPhone picks the first filled phone in
 * a fixed priority, and OtherPhone joins every filled phone with commas. The nested lists for
 * parking, contacts and houses start as null and are filled only by callers.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using SydeBex.Entity.CRM.ServiceManagement;
using SydeBex.Entity.WyglClassEntity.Tenement;
using SydeBex.Entity;

namespace SydeBex.Entity
{
    /// <summary>
    /// 客户档案
    /// </summary>
    public class CustomerE : NSEntityBase
    {
        /// <summary>
        /// Raw backing value; it stays null until it is set or until the CustomerID getter first
        /// runs, which replaces null or empty with "0".
        /// </summary>
        private string _CustomerID;
        /// <summary>
        /// 客户ID
        /// </summary>
        public string CustomerID
        {
            // The getter has a side effect: reading it writes to the field, so an entity whose ID
            // was never assigned holds "0" after its first read.
            get
            {
                // IsNullOrEmpty treats null and "" the same, so both become "0"; a whitespace-only
                // string such as " " passes through unchanged.
                if (string.IsNullOrEmpty(_CustomerID))
                {
                    _CustomerID = "0";
                }
                return _CustomerID;
            }
            // The setter stores whatever it gets, including null or ""; the substitution with "0"
            // happens only on the next read.
            set { _CustomerID = value; }
        }

        private string _CustomerName;
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        private string _HouseName;
        /// <summary>
        /// 房屋名
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        private string _MobilePhone;
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }

        #region WYGL 属性
        /// <summary>
        /// HouseID is a string while ProjectHouseID is a long; the two are separate stores and
        /// nothing here keeps them in step.
        /// </summary>
        private string _HouseID;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public string HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        private string _LinkMan;
        /// <summary>
        /// 客户联系人
        /// </summary>
        public string LinkMan
        {
            get { return _LinkMan; }
            set { _LinkMan = value; }
        }

        private string _HurryPhone;
        /// <summary>
        /// 催费电话
        /// </summary>
        public string HurryPhone
        {
            get { return _HurryPhone; }
            set { _HurryPhone = value; }
        }

        /// <summary>
        /// DateTime is a value type, so an unset birthday reads as DateTime.MinValue rather than
        /// null; callers that need "unknown" must test for that value.
        /// </summary>
        private DateTime _BirthDay;
        /// <summary>
        /// 生日
        /// </summary>
        public DateTime BirthDay
        {
            get { return _BirthDay; }
            set { _BirthDay = value; }
        }

        private string _Condition;
        /// <summary>
        /// 概述
        /// </summary>
        public string Condition
        {
            get { return _Condition; }
            set { _Condition = value; }
        }

        private string _IDType;
        /// <summary>
        /// 证件类型
        /// </summary>
        public string IDType
        {
            get { return _IDType; }
            set { _IDType = value; }
        }

        private string _IDNumber;
        /// <summary>
        /// 证件号
        /// </summary>
        public string IDNumber
        {
            get { return _IDNumber; }
            set { _IDNumber = value; }
        }

        private string _DepartmentID;
        /// <summary>
        /// 部门ID
        /// </summary>
        public string DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }

        private string _Gender;
        /// <summary>
        /// 性别
        /// </summary>
        public string Gender
        {
            get { return _Gender; }
            set { _Gender = value; }
        }

        private string _WorkPhone;
        /// <summary>
        /// 工作电话
        /// </summary>
        public string WorkPhone
        {
            get { return _WorkPhone; }
            set { _WorkPhone = value; }
        }

        /// <summary>
        /// Unset long and int fields in this class read as 0, so a 0 here cannot be told apart from
        /// "not supplied" without other context.
        /// </summary>
        private long _ProjectHouseID;
        /// <summary>
        /// 项目房间ID
        /// </summary>
        public long ProjectHouseID
        {
            get { return _ProjectHouseID; }
            set { _ProjectHouseID = value; }
        }

        /// <summary>
        /// Declared as long though its doc describes a yes/no; the class places no limit on the
        /// stored number.
        /// </summary>
        private long _MultiHouse;
        /// <summary>
        /// 是否是租户
        /// </summary>
        public long MultiHouse
        {
            get { return _MultiHouse; }
            set { _MultiHouse = value; }
        }

        /// <summary>
        /// An int flag with no range check; it reads 0 when unset.
        /// </summary>
        private int _IsFullMatch;
        /// <summary>
        /// 是否精确匹配
        /// </summary>
        public int IsFullMatch
        {
            get { return _IsFullMatch; }
            set { _IsFullMatch = value; }
        }

        private int _ResKind;
        /// <summary>
        /// 房屋类型
        /// </summary>
        public int ResKind
        {
            get { return _ResKind; }
            set { _ResKind = value; }
        }

        private int _FromSource;
        /// <summary>
        /// 入住状态
        /// </summary>
        public int FromSource
        {
            get { return _FromSource; }
            set { _FromSource = value; }
        }

        private int _IsCurProject;
        /// <summary>
        /// 是否当前项目
        /// </summary>
        public int IsCurProject
        {
            get { return _IsCurProject; }
            set { _IsCurProject = value; }
        }

        /// <summary>
        /// PrecinctID and CommunityID are both longs documented as a community ID, yet they are
        /// independent fields; setting one does not set the other.
        /// </summary>
        private long _PrecinctID;
        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        /// <summary>
        /// Kept as a string alongside the numeric PrecinctID; no conversion between the two happens
        /// here.
        /// </summary>
        private string _PrecinctResID;
        /// <summary>
        /// 小区标识
        /// </summary>
        public string PrecinctResID
        {
            get { return _PrecinctResID; }
            set { _PrecinctResID = value; }
        }

        private string _PrecinctName;
        /// <summary>
        /// 小区名称
        /// </summary>
        public string PrecinctName
        {
            get { return _PrecinctName; }
            set { _PrecinctName = value; }
        }

        /// <summary>
        /// The location chain of precinct, area, building, unit and room is stored as separate ID
        /// and name strings; this class does not check that they belong to one another.
        /// </summary>
        private string _AreaID;
        /// <summary>
        /// 楼区ID
        /// </summary>
        public string AreaID
        {
            get { return _AreaID; }
            set { _AreaID = value; }
        }

        private string _AreaName;
        /// <summary>
        /// 楼区名称
        /// </summary>
        public string AreaName
        {
            get { return _AreaName; }
            set { _AreaName = value; }
        }

        private string _BuildID;
        /// <summary>
        /// 楼宇ID
        /// </summary>
        public string BuildID
        {
            get { return _BuildID; }
            set { _BuildID = value; }
        }

        private string _BuildingName;
        /// <summary>
        /// 楼宇标识
        /// </summary>
        public string BuildingName
        {
            get { return _BuildingName; }
            set { _BuildingName = value; }
        }

        private string _UnitID;
        /// <summary>
        /// 单元ID
        /// </summary>
        public string UnitID
        {
            get { return _UnitID; }
            set { _UnitID = value; }
        }

        private string _UnitName;
        /// <summary>
        /// 单元标识
        /// </summary>
        public string UnitName
        {
            get { return _UnitName; }
            set { _UnitName = value; }
        }

        private string _RoomName;
        /// <summary>
        /// 房间标识
        /// </summary>
        public string RoomName
        {
            get { return _RoomName; }
            set { _RoomName = value; }
        }

        /// <summary>
        /// Nation and EthnicGroup carry the same doc label but are separate stores; whichever one a
        /// caller fills is the only one that has a value.
        /// </summary>
        private string _Nation;
        /// <summary>
        /// 民族
        /// </summary>
        public string Nation
        {
            get { return _Nation; }
            set { _Nation = value; }
        }

        private string _IDTypeName;
        /// <summary>
        /// 证件类型名称
        /// </summary>
        public string IDTypeName
        {
            get { return _IDTypeName; }
            set { _IDTypeName = value; }
        }

        /// <summary>
        /// MailAddress and Email are likewise separate; neither reads from the other.
        /// </summary>
        private string _MailAddress;
        /// <summary>
        /// 邮箱
        /// </summary>
        public string MailAddress
        {
            get { return _MailAddress; }
            set { _MailAddress = value; }
        }

        /// <summary>
        /// ResidencePlace and Address share a doc label yet are distinct fields, so a value written
        /// to one is not visible through the other.
        /// </summary>
        private string _ResidencePlace;
        /// <summary>
        /// 常住地
        /// </summary>
        public string ResidencePlace
        {
            get { return _ResidencePlace; }
            set { _ResidencePlace = value; }
        }

        private string _Address;
        /// <summary>
        /// 常住地
        /// </summary>
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        private string _NativePlace;
        /// <summary>
        /// 籍贯
        /// </summary>
        public string NativePlace
        {
            get { return _NativePlace; }
            set { _NativePlace = value; }
        }

        /// <summary>
        /// CustomerClass and CustomerType share a doc label but hold independent strings.
        /// </summary>
        private string _CustomerClass;
        /// <summary>
        /// 客户类型
        /// </summary>
        public string CustomerClass
        {
            get { return _CustomerClass; }
            set { _CustomerClass = value; }
        }

        private string _ArtificialPerson;
        /// <summary>
        /// 法人
        /// </summary>
        public string ArtificialPerson
        {
            get { return _ArtificialPerson; }
            set { _ArtificialPerson = value; }
        }

        private string _HomePhone;
        /// <summary>
        /// 家庭电话
        /// </summary>
        public string HomePhone
        {
            get { return _HomePhone; }
            set { _HomePhone = value; }
        }

        /// <summary>
        /// LinkPhone and LinkMobilePhone take part in both DisplayPhone and OtherPhone, while
        /// HurryPhone takes part in neither.
        /// </summary>
        private string _LinkPhone;
        /// <summary>
        /// 紧急联系座机
        /// </summary>
        public string LinkPhone
        {
            get { return _LinkPhone; }
            set { _LinkPhone = value; }
        }

        private string _LinkMobilePhone;
        /// <summary>
        /// 紧急联系电话
        /// </summary>
        public string LinkMobilePhone
        {
            get { return _LinkMobilePhone; }
            set { _LinkMobilePhone = value; }
        }

        /// <summary>
        /// Used only by OtherPhone and not by DisplayPhone, so a customer whose only number is here
        /// gets an empty DisplayPhone but a one-item OtherPhone.
        /// </summary>
        private string _CustomerAddressPhone;
        /// <summary>
        /// 客户地址电话
        /// </summary>
        public string CustomerAddressPhone
        {
            get { return _CustomerAddressPhone; }
            set { _CustomerAddressPhone = value; }
        }

        private string _CustomerType;
        /// <summary>
        /// 客户类型
        /// </summary>
        public string CustomerType
        {
            get { return _CustomerType; }
            set { _CustomerType = value; }
        }

        private string _CustomerKind;
        /// <summary>
        /// 客户种类
        /// </summary>
        public string CustomerKind
        {
            get { return _CustomerKind; }
            set { _CustomerKind = value; }
        }

        private string _ChargeArea;
        /// <summary>
        /// 负责区域
        /// </summary>
        public string ChargeArea
        {
            get { return _ChargeArea; }
            set { _ChargeArea = value; }
        }

        /// <summary>
        /// Amount is kept as a string, so any counting or arithmetic needs parsing by the caller.
        /// </summary>
        private string _Amount;
        /// <summary>
        /// 客户数量
        /// </summary>
        public string Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }

        /// <summary>
        /// DeliverDate is a string, not a DateTime; no format is enforced, so callers must parse it
        /// and handle text that does not parse.
        /// </summary>
        private string _DeliverDate;
        /// <summary>
        /// 交房日期
        /// </summary>
        public string DeliverDate
        {
            get { return _DeliverDate; }
            set { _DeliverDate = value; }
        }

        /// <summary>
        /// Paging input: PageSize and PageIndex both read 0 until set, and this class neither
        /// checks for positive values nor fixes whether the index starts at 0 or 1.
        /// </summary>
        private int _PageSize;
        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        private int _PageIndex;
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        /// <summary>
        /// 显示用的客户联系电话
        /// </summary>
        public string DisplayPhone
        {
            // Returns the first non-empty number in the order mobile, home, work, emergency
            // mobile, emergency landline. For example, with MobilePhone null, HomePhone "A" and
            // WorkPhone "B" it returns "A". When all five are null or empty it returns "", never
            // null.
            get
            {
                if (!string.IsNullOrEmpty(MobilePhone)) { return MobilePhone; }
                else if (!string.IsNullOrEmpty(HomePhone)) { return HomePhone; }
                else if (!string.IsNullOrEmpty(WorkPhone)) { return WorkPhone; }
                else if (!string.IsNullOrEmpty(LinkMobilePhone)) { return LinkMobilePhone; }
                else if (!string.IsNullOrEmpty(LinkPhone)) { return LinkPhone; }
                else { return ""; }
            }
        }

        /// <summary>
        /// 客户全部联系电话（逗号分隔）
        /// </summary>
        public string OtherPhone
        {
            // Builds the result by prefixing a comma to each non-empty phone and then dropping the
            // first character.
            get
            {
                string s = "";
                // The order here (mobile, work, home, emergency landline, emergency mobile,
                // address phone) differs from DisplayPhone's order. With MobilePhone empty,
                // HomePhone "A" and WorkPhone "B", DisplayPhone gives "A" but this gives "B,A".
                // Duplicate numbers across fields are kept, not merged.
                if (!string.IsNullOrEmpty(MobilePhone)) s += "," + MobilePhone;
                if (!string.IsNullOrEmpty(WorkPhone)) s += "," + WorkPhone;
                if (!string.IsNullOrEmpty(HomePhone)) s += "," + HomePhone;
                if (!string.IsNullOrEmpty(LinkPhone)) s += "," + LinkPhone;
                if (!string.IsNullOrEmpty(LinkMobilePhone)) s += "," + LinkMobilePhone;
                if (!string.IsNullOrEmpty(CustomerAddressPhone)) s += "," + CustomerAddressPhone;
                // Substring(1, Length - 1) removes the leading comma, so ",B,A" becomes "B,A". An
                // empty s means no phone was filled; "" is then returned and Substring is never
                // called on an empty string.
                return string.IsNullOrEmpty(s) ? "" : s.Substring(1, s.Length - 1);
            }
        }

        /// <summary>
        /// Keyword and KeywordType are search inputs carried on the entity; this class does not
        /// define what each KeywordType number means.
        /// </summary>
        private string _Keyword;
        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string Keyword
        {
            get { return _Keyword; }
            set { _Keyword = value; }
        }

        private int _KeywordType;
        /// <summary>
        /// 搜索类型
        /// </summary>
        public int KeywordType
        {
            get { return _KeywordType; }
            set { _KeywordType = value; }
        }

        /// <summary>
        /// ParkingSpaceList, CustomerLinkList and HouseList are never initialised here, so each is
        /// null until a caller assigns one; iterate only after a null check.
        /// </summary>
        private NSList<AutoRecordE> _ParkingSpaceList;
        /// <summary>
        /// 客户下的车位列表
        /// </summary>
        public NSList<AutoRecordE> ParkingSpaceList
        {
            get { return _ParkingSpaceList; }
            set { _ParkingSpaceList = value; }
        }

        private List<GroupLeaderE> _CustomerLinkList;
        /// <summary>
        /// 业主联系人列表
        /// </summary>
        public List<GroupLeaderE> CustomerLinkList
        {
            get { return _CustomerLinkList; }
            set { _CustomerLinkList = value; }
        }

        private List<HouseListE> _HouseList;
        /// <summary>
        /// 房屋信息
        /// </summary>
        public List<HouseListE> HouseList
        {
            get { return _HouseList; }
            set { _HouseList = value; }
        }


        /// <summary>
        /// When unset it reads 0, which its doc gives as the search-result case.
        /// </summary>
        private int _From;
        /// <summary>
        /// 计费平台通过该字段判断客户档案返回搜索还是获取验证过的档案信息（0搜索返回或1无关系返回）
        /// </summary>
        public int From
        {
            get { return _From; }
            set { _From = value; }
        }

        /// <summary>
        /// LastUpdateTime and MaxTimeStamp are longs, while LastSyncTime, UpdateStartTime and
        /// UpdateEndTime are strings; no conversion between these forms happens in this class.
        /// </summary>
        private long _LastUpdateTime;
        /// <summary>
        /// 最后修改时间
        /// </summary>
        public long LastUpdateTime
        {
            get { return _LastUpdateTime; }
            set { _LastUpdateTime = value; }
        }

        /// <summary>
        /// RowCount is a total for paging that is set separately from PageSize and PageIndex;
        /// nothing here derives one from the others.
        /// </summary>
        private long _RowCount;
        /// <summary>
        /// 总记录数
        /// </summary>
        public long RowCount
        {
            get { return _RowCount; }
            set { _RowCount = value; }
        }

        private long _MaxTimeStamp;
        /// <summary>
        /// 最大时间戳
        /// </summary>
        public long MaxTimeStamp
        {
            get { return _MaxTimeStamp; }
            set { _MaxTimeStamp = value; }
        }

        private string _HouseCode;
        /// <summary>
        /// 房屋标识
        /// </summary>
        public string HouseCode
        {
            get { return _HouseCode; }
            set { _HouseCode = value; }
        }

        private long _CommunityID;
        /// <summary>
        /// 小区ID
        /// </summary>
        public long CommunityID
        {
            get { return _CommunityID; }
            set { _CommunityID = value; }
        }

        private string _Type;
        /// <summary>
        /// 用户类型
        /// </summary>
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        /// <summary>
        /// An int status with no set of allowed values declared here; it reads 0 when unset.
        /// </summary>
        private int _CustomerStatus;
        /// <summary>
        /// 客户状态
        /// </summary>
        public int CustomerStatus
        {
            get { return _CustomerStatus; }
            set { _CustomerStatus = value; }
        }

        /// <summary>
        /// The date range is kept as text; the class neither parses the two ends nor checks that
        /// start comes before end.
        /// </summary>
        private string _UpdateStartTime;
        /// <summary>
        /// 修改开始日期
        /// </summary>
        public string UpdateStartTime
        {
            get { return _UpdateStartTime; }
            set { _UpdateStartTime = value; }
        }

        private string _UpdateEndTime;
        /// <summary>
        /// 修改结束日期
        /// </summary>
        public string UpdateEndTime
        {
            get { return _UpdateEndTime; }
            set { _UpdateEndTime = value; }
        }

        private string _LastSyncTime;
        /// <summary>
        /// 时间戳
        /// </summary>
        public string LastSyncTime
        {
            get { return _LastSyncTime; }
            set { _LastSyncTime = value; }
        }

        private int _IsResidencePlace;
        /// <summary>
        /// 是否常住地
        /// </summary>
        public int IsResidencePlace
        {
            get { return _IsResidencePlace; }
            set { _IsResidencePlace = value; }
        }

        private string _SpecialIdentity;
        /// <summary>
        /// 人口管理特殊身份
        /// </summary>
        public string SpecialIdentity
        {
            get { return _SpecialIdentity; }
            set { _SpecialIdentity = value; }
        }

        /// <summary>
        /// When unset it reads 0, which the doc's own table maps to the first category, so "not
        /// supplied" and that category look the same.
        /// </summary>
        private int _ResidenceCatagory;
        /// <summary>
        /// 人口管理-常住地类别（0：认定常住地，1：申报常住地，2：登记常住地）
        /// </summary>
        public int ResidenceCatagory
        {
            get { return _ResidenceCatagory; }
            set { _ResidenceCatagory = value; }
        }

        private string _Email;
        /// <summary>
        /// 电子邮件地址
        /// </summary>
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        private string _QQ;
        /// <summary>
        /// QQ号
        /// </summary>
        public string QQ
        {
            get { return _QQ; }
            set { _QQ = value; }
        }

        private string _ProcessState;
        /// <summary>
        /// 审核状态
        /// </summary>
        public string ProcessState
        {
            get { return _ProcessState; }
            set { _ProcessState = value; }
        }

        private string _GroupName;
        /// <summary>
        /// 群组名称
        /// </summary>
        public string GroupName
        {
            get { return _GroupName; }
            set { _GroupName = value; }
        }

        /// <summary>
        /// The invoicing fields (tax code, bill title, credit code, bank) are free text; no format
        /// or length checks exist here.
        /// </summary>
        private string _CustomerTaxCode;
        /// <summary>
        /// 客户税号
        /// </summary>
        public string CustomerTaxCode
        {
            get { return _CustomerTaxCode; }
            set { _CustomerTaxCode = value; }
        }

        private string _BillTitle;
        /// <summary>
        /// 发票抬头
        /// </summary>
        public string BillTitle
        {
            get { return _BillTitle; }
            set { _BillTitle = value; }
        }

        private string _SocialCreditCode;
        /// <summary>
        /// 统一社会信用代码
        /// </summary>
        public string SocialCreditCode
        {
            get { return _SocialCreditCode; }
            set { _SocialCreditCode = value; }
        }

        private string _CustomerBankAccount;
        /// <summary>
        /// 客户开户行
        /// </summary>
        public string CustomerBankAccount
        {
            get { return _CustomerBankAccount; }
            set { _CustomerBankAccount = value; }
        }

        private string _EthnicGroup;
        /// <summary>
        /// 民族
        /// </summary>
        public string EthnicGroup
        {
            get { return _EthnicGroup; }
            set { _EthnicGroup = value; }
        }
        #endregion

    }
}
