/*
 * Carries the filters for a charge query. These cover location (precinct, company, province,
 * city), customer and house identifiers, and date ranges for both the billing period and charge
 * opening. They also include charge item and collection type, paging, several int switches and a
 * DBID. Every member is a private field behind a plain get/set property, so no filter applies
 * itself. Unset strings stay null and unset numbers stay 0, so an omitted numeric filter and one
 * set to 0 look the same.
 */
using System;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 账单查询入参
    /// </summary>
    public class QueryChargeEntity
    {
        //是否APP展示可否看到
        private int _isAppHide;

        /// <summary>
        /// IsAppHide, LastTable and the other Is switches below are ints rather than bools, so they
        /// accept any integer and default to 0 when omitted.
        /// </summary>
        public int IsAppHide
        {
            get { return _isAppHide; }
            set { _isAppHide = value; }
        }

        //是否查询最后一个详情到址业扩单
        private int _lastTable;

        public int LastTable
        {
            get { return _lastTable; }
            set { _lastTable = value; }
        }

        /// <summary>
        /// 小区ID
        /// </summary>
        private Int64 _precinctId;

        /// <summary>
        /// PrecinctId is numeric while PrecinctShortName is text. Both can be set at once, and
        /// nothing here makes them agree.
        /// </summary>
        public Int64 PrecinctId
        {
            get { return _precinctId; }
            set { _precinctId = value; }
        }

        /// <summary>
        /// 产权持有单位
        /// </summary>
        private Int64 _companyID;

        public Int64 CompanyID
        {
            get { return _companyID; }
            set { _companyID = value; }
        }
        /// <summary>
        /// 省份
        /// </summary>
        private string _province;

        /// <summary>
        /// Province and City are free strings, held as given with no normalisation.
        /// </summary>
        public string Province
        {
            get { return _province; }
            set { _province = value; }
        }
        /// <summary>
        /// 城市
        /// </summary>
        private string _city;

        public string City
        {
            get { return _city; }
            set { _city = value; }
        }
        /// <summary>
        /// 客户ID
        /// </summary>
        private long _customerId;

        /// <summary>
        /// CustomerID is a long while HouseID below is a string, so the two keys are typed
        /// differently.
        /// </summary>
        public long CustomerID
        {
            get { return _customerId; }
            set { _customerId = value; }
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        private string _customerName;

        public string CustomerName
        {
            get { return _customerName; }
            set { _customerName = value; }
        }
        /// <summary>
        /// 客户身份证
        /// </summary>
        private string _idCardNo;

        /// <summary>
        /// The ID card number and mobile phone are raw strings, with no format check or masking in
        /// this class.
        /// </summary>
        public string IdCardNo
        {
            get { return _idCardNo; }
            set { _idCardNo = value; }
        }
        /// <summary>
        /// 客户手机号码
        /// </summary>
        private string _mobilePhone;

        public string MobilePhone
        {
            get { return _mobilePhone; }
            set { _mobilePhone = value; }
        }
        /// <summary>
        /// 房屋ID
        /// </summary>
        private string _houseId;

        /// <summary>
        /// HouseID is a string and SelectHouseID near the end is a long. They are separate fields,
        /// and neither is filled from the other.
        /// </summary>
        public string HouseID
        {
            get { return _houseId; }
            set { _houseId = value; }
        }
        /// <summary>
        /// 房屋名称
        /// </summary>
        private string _houseName;

        public string HouseName
        {
            get { return _houseName; }
            set { _houseName = value; }
        }
        /// <summary>
        /// 房屋简称
        /// </summary>
        private string _houseShortName;

        public string HouseShortName
        {
            get { return _houseShortName; }
            set { _houseShortName = value; }
        }
        /// <summary>
        /// 小区简称
        /// </summary>
        private string _precinctShortName;

        public string PrecinctShortName
        {
            get { return _precinctShortName; }
            set { _precinctShortName = value; }
        }
        /// <summary>
        /// 是否使用数据库连接
        /// </summary>
        private int _usingDBAccess;

        /// <summary>
        /// UsingDBAccess is a plain int with no documented range here, so it reads 0 when omitted.
        /// </summary>
        public int UsingDBAccess
        {
            get { return _usingDBAccess; }
            set { _usingDBAccess = value; }
        }
        /// <summary>
        /// 是否查询常规账
        /// </summary>
        private int _isGeneral;

        public int IsGeneral
        {
            get { return _isGeneral; }
            set { _isGeneral = value; }
        }
        /// <summary>
        /// DBID stays null unless set.
        /// </summary>
        private string _dbid;

        public string DBID
        {
            get { return _dbid; }
            set { _dbid = value; }
        }
        /// <summary>
        /// 是否查询所有账单
        /// </summary>
        private int _isAll;

        public int IsAll
        {
            get { return _isAll; }
            set { _isAll = value; }
        }
        /// <summary>
        /// 账期起始
        /// </summary>
        private string _startDate;

        /// <summary>
        /// StartDate and EndDate form one string date range, and BeginChargeDate and EndChargeDate
        /// form a second, independent one. Nothing checks that a start precedes its end.
        /// </summary>
        public string StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }
        /// <summary>
        /// 账期截止
        /// </summary>
        private string _endDate;

        public string EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }
        /// <summary>
        /// 开账开始日期
        /// </summary>
        private string _beginChargeDate;

        public string BeginChargeDate
        {
            get { return _beginChargeDate; }
            set { _beginChargeDate = value; }
        }
        /// <summary>
        /// 开账截止日期
        /// </summary>
        private string _endChargeDate;

        public string EndChargeDate
        {
            get { return _endChargeDate; }
            set { _endChargeDate = value; }
        }
        /// <summary>
        /// 费项类型ID
        /// </summary>
        private string _chargeItemTypeId;

        /// <summary>
        /// The charge item type and item IDs are strings although other IDs in this class are
        /// numeric, so they carry whatever text the caller sends.
        /// </summary>
        public string ChargeItemTypeID
        {
            get { return _chargeItemTypeId; }
            set { _chargeItemTypeId = value; }
        }
        /// <summary>
        /// 费项ID
        /// </summary>
        private string _chargeItemId;

        public string ChargeItemID
        {
            get { return _chargeItemId; }
            set { _chargeItemId = value; }
        }
        /// <summary>
        /// 查询缴费方式，0为全部（2为分期缴纳）
        /// </summary>
        private string _collecType;

        /// <summary>
        /// CollectType is a string even though its documented values are numbers, so they are sent
        /// as text such as "0" or "2".
        /// </summary>
        public string CollectType
        {
            get { return _collecType; }
            set { _collecType = value; }
        }
        /// <summary>
        /// 抓取大小
        /// </summary>
        private int _pageSize;

        /// <summary>
        /// PageSize and PageIndex default to 0. Nothing here enforces a positive size, picks a base
        /// for the index or computes an offset: size 20 with index 3 is stored exactly as those two
        /// numbers.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
        /// <summary>
        /// 页码
        /// </summary>
        private int _pageIndex;

        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }
        /// <summary>
        /// 是否新页面查看
        /// </summary>
        private int _isNew;

        public int IsNew
        {
            get { return _isNew; }
            set { _isNew = value; }
        }
        /// <summary>
        /// 是否查历史数据（0为不查，1为查）
        /// </summary>
        private int _isTemp;

        /// <summary>
        /// Besides the documented 0 and 1, any other int can be stored here.
        /// </summary>
        public int IsTemp
        {
            get { return _isTemp; }
            set { _isTemp = value; }
        }
        /// <summary>
        /// 操作人主数据
        /// </summary>
        private string _mainDataCode;

        /// <summary>
        /// MainDataCode is the only operator field in this class; there is no UserID property.
        /// </summary>
        public string MainDataCode
        {
            get { return _mainDataCode; }
            set { _mainDataCode = value; }
        }
        /// <summary>
        /// 1不相关家庭，2相关家庭
        /// </summary>
        private int _isRelatedFamily;

        /// <summary>
        /// The int default 0 is neither of the two documented values, so a request that never sets
        /// this carries a value outside that pair.
        /// </summary>
        public int IsRelatedFamily
        {
            get { return _isRelatedFamily; }
            set { _isRelatedFamily = value; }
        }
        /// <summary>
        /// 账单分组ID
        /// </summary>
        private long _chargeBundleID;

        /// <summary>
        /// ChargeBundleID and ServicesID are long keys that read 0 when not given.
        /// </summary>
        public long ChargeBundleID
        {
            get { return _chargeBundleID; }
            set { _chargeBundleID = value; }
        }
        /// <summary>
        /// 业扩单ID
        /// </summary>
        private long _servicesID;

        public long ServicesID
        {
            get { return _servicesID; }
            set { _servicesID = value; }
        }
        /// <summary>
        /// 查询选中的房产
        /// </summary>
        private long _selectHouseID;

        public long SelectHouseID
        {
            get { return _selectHouseID; }
            set { _selectHouseID = value; }
        }
    }
}
