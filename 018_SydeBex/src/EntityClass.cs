using System;

namespace SydeBex
{
    /// <summary>
    /// 小区基础类
    /// </summary>
    public class ProjectBase
    {
        /// <summary>
        /// 小区ID
        /// </summary>
        public int ProjectID;
        /// <summary>
        /// 小区名称
        /// </summary>
        public string ProjectName;
    }

    /// <summary>
    /// 最近浏览的楼盘ID,名称，访问时间
    /// </summary>
    public class RecentViewProjectEntity : ProjectBase
    {
        /// <summary>
        /// 访问时间
        /// </summary>
        public DateTime ViewDate;
    }

    /// <summary>
    /// 最近浏览的房源ID，名称
    /// </summary>
    public class RecentViewHouseEntity
    {
        /// <summary>
        /// 最近浏览的房源ID
        /// </summary>
        public int HouseID;

        /// <summary>
        /// 最近浏览的房源名称
        /// </summary>
        public string HouseName;
    }

    /// <summary>
    /// 楼盘房源
    /// </summary>
    public class ProjectEntity : ProjectBase
    {
        /// <summary>
        /// 简称
        /// </summary>
        public string ProjectShortName;
        /// <summary>
        /// 分公司
        /// </summary>
        public string BranchCompany;
        /// <summary>
        /// 小区图
        /// </summary>
        public string LogoImg;
        /// <summary>
        /// 售楼处电话
        /// </summary>
        public string SalesTelePhone;
        /// <summary>
        /// 销售均价
        /// </summary>
        public string SalesPrice;
        /// <summary>
        /// 物业地址
        /// </summary>
        public string PropertyAddress;
        /// <summary>
        /// 楼盘类别
        /// </summary>
        public string ProjectCatagory;
        /// <summary>
        /// 省市名称
        /// </summary>
        public string ProvinceName;
        /// <summary>
        /// 省市ID
        /// </summary>
        public int ProvinceID;
        /// <summary>
        /// 市名称
        /// </summary>
        public string CityName;
        /// <summary>
        /// 市ID
        /// </summary>
        public int CityID;
        /// <summary>
        /// 区域名称
        /// </summary>
        public string AreaName;
        /// <summary>
        /// 经度
        /// </summary>
        public float Longitude;
        /// <summary>
        /// 纬度
        /// </summary>
        public float Latitude;
        /// <summary>
        /// 排序字符串
        /// </summary>
        public string OrderStr;
        /// <summary>
        /// 楼盘图片
        /// </summary>
        public string ProjectImageUrl;
        /// <summary>
        /// 楼盘性质
        /// </summary>
        public string ProductProperty;
        /// <summary>
        /// 物业类型
        /// </summary>
        public string PropertyCategory;
        /// <summary>
        /// 交付标准
        /// </summary>
        public string DeliveryStandard;
        /// <summary>
        /// 主体设计
        /// </summary>
        public string MainRoomDesigning;
        /// <summary>
        /// 销售状态
        /// </summary>
        public string SaleStatus;
        /// <summary>
        /// 建筑年代：建筑年代
        /// </summary>
        public string BuildingDate;
        /// <summary>
        /// 开盘时间：开盘时间
        /// </summary>
        public string OpenDate;
        /// <summary>
        /// 交付时间：交付时间
        /// </summary>
        public string DeliveryDate;
        /// <summary>
        /// 开发商
        /// </summary>
        public string Developers;
        /// <summary>
        /// 建筑进度
        /// </summary>
        public string BuildProgress;
        /// <summary>
        /// 建筑进度图
        /// </summary>
        public string BuildProgressImg;
        /// <summary>
        /// 锁楼盘地址：锁楼盘地址
        /// </summary>
        public string SaleAddress;
        /// <summary>
        /// 项目地址：项目地址
        /// </summary>
        public string ProjectAddress;
        /// <summary>
        /// 楼盘经纬度
        /// </summary>
        public string LatLng;
        /// <summary>
        /// 占地面积：占地面积
        /// </summary>
        public string CoveredArea;
        /// <summary>
        /// 总户数：总户数
        /// </summary>
        public string HouseHolds;
        /// <summary>
        /// 容积率：容积率
        /// </summary>
        public string FloorAreaRatio;
        /// <summary>
        /// 绿化率：绿化率
        /// </summary>
        public string GreeningRate;
        /// <summary>
        /// 物业公司：物业公司
        /// </summary>
        public string PropertyCompany;
        /// <summary>
        /// 物业费：物业费
        /// </summary>
        public float PropertyPrice;
        /// <summary>
        /// 车位数：车位数
        /// </summary>
        public int CarCount;
        /// <summary>
        /// 车位比：车位比
        /// </summary>
        public string CarRate;
        /// <summary>
        /// 物管电话
        /// </summary>
        public string PropertyTelePhone;
        /// <summary>
        /// 物管手机
        /// </summary>
        public string PropertyMobilePhone;
        /// <summary>
        /// 项目描述：项目介绍
        /// </summary>
        public string ProjectIntroduce;
        /// <summary>
        /// 建筑特点
        /// </summary>
        public string Worth;
        /// <summary>
        /// 建筑材料
        /// </summary>
        public string Materials;
        /// <summary>
        /// 交通状况
        /// </summary>
        public string TrafficSituation;
        /// <summary>
        /// 小区车场
        /// </summary>
        public string CarInfo;
        /// <summary>
        /// 交付描述
        /// </summary>
        public string DeliveryInfo;
        /// <summary>
        /// 产权类型
        /// </summary>
        public string PropertyRightType;
        /// <summary>
        /// 产权信息
        /// </summary>
        public string PropertyRight;
        /// <summary>
        /// 户型免费图
        /// </summary>
        public string LayoutChargeImageUrl;
        /// <summary>
        /// 交通信息图
        /// </summary>
        public string TrafficImageUrl;
        /// <summary>
        /// 开发商信息：开发商信息
        /// </summary>
        public string CompanyName;
        /// <summary>
        /// 法人姓名：法人姓名
        /// </summary>
        public string RectorID;
        /// <summary>
        /// 物管电话：物管电话
        /// </summary>
        public string Telephone;
        /// <summary>
        /// 楼盘分类
        /// </summary>
        public string ProjectKind;
        /// <summary>
        /// 最后修改时间
        /// </summary>
        private long _lastUpdateTime;
        /// <summary>
        /// 总行数
        /// </summary>
        private long _rowCount;
        /// <summary>
        /// 修改操作类型，1-新建，2-修改
        /// </summary>
        private int _kind;
        /// <summary>
        /// Tag：最大号
        /// </summary>
        private long _maxTimeStamp;
        /// <summary>
        /// :OfficeCode
        /// </summary>
        private string _officeCode;
        /// <summary>
        /// ：小区名称
        /// </summary>
        private string _name;
        /// <summary>
        /// ：小区代码
        /// </summary>
        private string _code;
        /// <summary>
        /// ：小区简称
        /// </summary>
        private string _shortName;
        /// <summary>
        /// ：小区ID
        /// </summary>
        private long _communityID;
        /// <summary>
        /// ：楼栋ID
        /// </summary>
        private long _buildingID;
        /// <summary>
        /// ：房源ID
        /// </summary>
        private long _houseID;
        /// <summary>
        /// ：信息来源
        /// </summary>
        private string _source;
        /// <summary>
        /// ：操作状态
        /// </summary>
        private int _operation;
        /// <summary>
        /// ：开发商
        /// </summary>
        private string _contractor;
        /// <summary>
        /// ：建筑面积
        /// </summary>
        private string _buildingArea;
        /// <summary>
        /// ：使用面积
        /// </summary>
        private string _useArea;
        /// <summary>
        /// ：道路面积
        /// </summary>
        private string _roadArea;
        /// <summary>
        /// ：覆盖率
        /// </summary>
        private string _coverRate;
        /// <summary>
        /// ：公摊面积
        /// </summary>
        private string _publicArea;
        /// <summary>
        /// ：物业类型
        /// </summary>
        private string _type;
        /// <summary>
        /// ：楼层高度
        /// </summary>
        private string _buildHeight;
        /// <summary>
        /// ：高区楼层
        /// </summary>
        private int _upTier;
        /// <summary>
        /// ：低区楼层
        /// </summary>
        private int _downTier;
        /// <summary>
        /// ：房屋用途
        /// </summary>
        private string _purpose;
        /// <summary>
        /// ：朝向
        /// </summary>
        private string _direction;
        /// <summary>
        /// ：入伙时间
        /// </summary>
        private DateTime _ruhuoDate;
        /// <summary>
        /// ：是否公寓
        /// </summary>
        private int _isPublic;
        /// <summary>
        /// ：户型结构
        /// </summary>
        private string _houseType;
        /// <summary>
        /// ：交房时间
        /// </summary>
        private DateTime _contractDate;
        /// <summary>
        /// 花园面积
        /// </summary>
        private string _gardenArea;
        /// <summary>
        /// ：楼层
        /// </summary>
        private int _floor;
        /// <summary>
        /// ：地址
        /// </summary>
        private string _address;
        /// <summary>
        /// ：备注
        /// </summary>
        private string _remark;
        /// <summary>
        /// ：房源类型
        /// </summary>
        private int _roomType;
        /// <summary>
        /// ：子房源ID
        /// </summary>
        private long _subHouseID;
        /// <summary>
        /// 页大小
        /// </summary>
        private int _pageSize;
        /// <summary>
        /// 页码
        /// </summary>
        private int _pageIndex;

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public long LastUpdateTime
        {
            // A long and not a DateTime, so the time scale is set by whoever fills it; 0 means
            // unset.
            get { return _lastUpdateTime; }
            set { _lastUpdateTime = value; }
        }

        /// <summary>
        /// 总行数
        /// </summary>
        public long RowCount
        {
            // Holds a total row count for the query, not the size of this object; it stays 0
            // unless it is filled.
            get { return _rowCount; }
            set { _rowCount = value; }
        }
        /// <summary>
        /// 操作类型
        /// </summary>
        public int Kind
        {
            // The field note gives 1 for new and 2 for modify; no other value is checked here.
            get { return _kind; }
            set { _kind = value; }
        }
        /// <summary>
        /// MaxTimeStamp最大号
        /// </summary>
        public long MaxTimeStamp
        {
            // A long tag with 0 when unset; the field note calls it the largest number.
            get { return _maxTimeStamp; }
            set { _maxTimeStamp = value; }
        }
        /// <summary>
        /// 公司ID
        /// </summary>
        public string OfficeCode
        {
            // Stored as a string code, even though the summary calls it a company ID.
            get { return _officeCode; }
            set { _officeCode = value; }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            // Separate from ProjectBase.ProjectName; the two are never kept in sync.
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            // Free-form string with no format enforced here.
            get { return _code; }
            set { _code = value; }
        }
        /// <summary>
        /// 简称、别名
        /// </summary>
        public string ShortName
        {
            // Separate from ProjectShortName; the two are never kept in sync.
            get { return _shortName; }
            set { _shortName = value; }
        }
        /// <summary>
        /// 小区ID
        /// </summary>
        public long CommunityID
        {
            // A long, while ProjectBase.ProjectID is an int; both can be set on one object and are
            // not linked.
            get { return _communityID; }
            set { _communityID = value; }
        }
        /// <summary>
        /// 楼栋ID
        /// </summary>
        public long BuildingID
        {
            // Zero means unset, as with the other long IDs on this type.
            get { return _buildingID; }
            set { _buildingID = value; }
        }
        /// <summary>
        /// 房源ID
        /// </summary>
        public long HouseID
        {
            // A long, while RecentViewHouseEntity.HouseID is an int, so copying this value into it
            // needs an explicit narrowing cast.
            get { return _houseID; }
            set { _houseID = value; }
        }
        /// <summary>
        /// 来源
        /// </summary>
        public string Source
        {
            // Source of the record as a string; no allowed values are checked here.
            get { return _source; }
            set { _source = value; }
        }
        /// <summary>
        /// 操作状态
        /// </summary>
        public int Operation
        {
            // Separate from Kind; nothing here ties the two together.
            get { return _operation; }
            set { _operation = value; }
        }
        /// <summary>
        /// 开发商
        /// </summary>
        public string Contractor
        {
            // Separate from the public Developers field, which has the same meaning; the two are
            // not synced.
            get { return _contractor; }
            set { _contractor = value; }
        }
        /// <summary>
        /// 建筑面积
        /// </summary>
        public string BuildingArea
        {
            // Areas are kept as strings, so units and number format are whatever the producer
            // writes, and sums need parsing.
            get { return _buildingArea; }
            set { _buildingArea = value; }
        }
        /// <summary>
        /// 使用面积
        /// </summary>
        public string UseArea
        {
            // A string like the other area fields; null means unset.
            get { return _useArea; }
            set { _useArea = value; }
        }
        /// <summary>
        /// 道路面积
        /// </summary>
        public string RoadArea
        {
            // A string like the other area fields; null means unset.
            get { return _roadArea; }
            set { _roadArea = value; }
        }
        /// <summary>
        /// 覆盖率
        /// </summary>
        public string CoverRate
        {
            // A string rate with no range check here; it is separate from the public GreeningRate.
            get { return _coverRate; }
            set { _coverRate = value; }
        }
        /// <summary>
        /// 公摊面积
        /// </summary>
        public string PublicArea
        {
            // A string area; null means unset.
            get { return _publicArea; }
            set { _publicArea = value; }
        }
        /// <summary>
        /// 物业类型
        /// </summary>
        public string Type
        {
            // Separate from the public PropertyCategory field of the same meaning; the two are not
            // synced.
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// 楼层高度
        /// </summary>
        public string BuildHeight
        {
            // A string, so any units are part of the text.
            get { return _buildHeight; }
            set { _buildHeight = value; }
        }
        /// <summary>
        /// 高区楼层
        /// </summary>
        public int UpTier
        {
            // No check that UpTier is not below DownTier.
            get { return _upTier; }
            set { _upTier = value; }
        }
        /// <summary>
        /// 低区楼层
        /// </summary>
        public int DownTier
        {
            // Defaults to 0 when unset, the same as a real zero, so the two cannot be told apart.
            get { return _downTier; }
            set { _downTier = value; }
        }
        /// <summary>
        /// 房屋用途
        /// </summary>
        public string Purpose
        {
            // Free-form string.
            get { return _purpose; }
            set { _purpose = value; }
        }
        /// <summary>
        /// 朝向
        /// </summary>
        public string Direction
        {
            // Free-form string.
            get { return _direction; }
            set { _direction = value; }
        }
        /// <summary>
        /// 入伙时间
        /// </summary>
        public DateTime RuhuoDate
        {
            // A non-nullable DateTime, so an unset value reads as DateTime.MinValue rather than
            // null.
            get { return _ruhuoDate; }
            set { _ruhuoDate = value; }
        }
        /// <summary>
        /// 是否公寓
        /// </summary>
        public int IsPublic
        {
            // An int flag rather than a bool; any value other than 0 or 1 is accepted.
            get { return _isPublic; }
            set { _isPublic = value; }
        }
        /// <summary>
        /// 户型结构
        /// </summary>
        public string HouseType
        {
            // Free-form string.
            get { return _houseType; }
            set { _houseType = value; }
        }
        /// <summary>
        /// 交房时间
        /// </summary>
        public DateTime ContractDate
        {
            // Also defaults to DateTime.MinValue when unset.
            get { return _contractDate; }
            set { _contractDate = value; }
        }
        /// <summary>
        /// 花园面积
        /// </summary>
        public string GardenArea
        {
            // A string area; null means unset.
            get { return _gardenArea; }
            set { _gardenArea = value; }
        }
        /// <summary>
        /// 楼层
        /// </summary>
        public int Floor
        {
            // Defaults to 0 when unset, so an unset floor cannot be told apart from floor 0.
            get { return _floor; }
            set { _floor = value; }
        }
        /// <summary>
        /// 地址
        /// </summary>
        public string Address
        {
            // Separate from PropertyAddress and ProjectAddress; none of them are synced.
            get { return _address; }
            set { _address = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Free-form text; null means unset.
            get { return _remark; }
            set { _remark = value; }
        }
        /// <summary>
        /// 房源类型
        /// </summary>
        public int RoomType
        {
            // An int code; no allowed values are checked here.
            get { return _roomType; }
            set { _roomType = value; }
        }
        /// <summary>
        /// 子房源ID
        /// </summary>
        public long SubHouseID
        {
            // Zero means no sub-house was set.
            get { return _subHouseID; }
            set { _subHouseID = value; }
        }
        /// <summary>
        /// 页大小
        /// </summary>
        public int PageSize
        {
            // A request paging value carried on the entity; 0 is not rejected here.
            get { return _pageSize; }
            set { _pageSize = value; }
        }
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex
        {
            // No base, 0 or 1, is defined here; the caller and the reader must agree on it.
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

    }

    /// <summary>
    /// User实体
    /// </summary>
    public class UserInfoEntity
    {
        /// <summary>
        /// 账号
        /// </summary>
        public string Account;
    }
}
