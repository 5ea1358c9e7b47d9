/*
 * Holds one property project listing: identity, location IDs, descriptive text, four image slots,
 * coordinates, neighbouring-area text, planning and design figures, sales details, and the same
 * ordering, status, view count and audit fields as the news classes. Every field has an
 * initializer, so strings start empty, numbers start at zero, Status starts at AUDIT and dates
 * start at the creation moment. Most figures that look numeric are kept as strings, so units and
 * formatting pass through unchanged and nothing here checks them.
 */
using System;

namespace Zalbevo.Model
{
    /// <summary>
    /// Serializable lets serializers that check for the attribute copy the object. Every field is a
    /// string, number, DateTime or StatusType.
    /// </summary>
    [Serializable]
    public class ProductInfo
    {
        #region Model
        /// <summary>
        /// ProID defaults to 0; an object still at 0 has not had an ID assigned.
        /// </summary>
        private int _proid = 0;
        private string _projectname = "";
        /// <summary>
        /// ProjectHouseID is a string rather than an int, so it can hold codes with letters or
        /// leading zeros.
        /// </summary>
        private string _projecthouseid = "";
        /// <summary>
        /// Location IDs are strings that start empty, so an unset province, city or county reads as
        /// "" rather than null.
        /// </summary>
        private string _provinceid = "";
        private string _cityid = "";
        private string _countyid = "";
        /// <summary>
        /// PriceRange is free text, so a range like 8000-12000 is kept as one string with no
        /// numeric bounds.
        /// </summary>
        private string _PriceRange = "";
        private string _projectcatagory = "";
        /// <summary>
        /// Floor area ratio and greening rate are strings, so a value written as 2.5 or 35% is
        /// stored exactly as entered.
        /// </summary>
        private string _floorarearatio = "";
        private string _greeningrate = "";
        /// <summary>
        /// The phone number and the two addresses are free text with no format checks.
        /// </summary>
        private string _salestelephone = "";
        private string _salsaddress = "";
        private string _propertyaddress = "";
        private string _developers = "";
        private string _propertycompany = "";
        /// <summary>
        /// ProjectIntroduce holds the long description and starts empty, like every other text
        /// field.
        /// </summary>
        private string _projectintroduce = "";
        /// <summary>
        /// Image1 to Image4 are four fixed slots. A project with more images has no field for the
        /// extra ones, and an unused slot reads as an empty string.
        /// </summary>
        private string _image1 = "";
        private string _image2 = "";
        private string _image3 = "";
        private string _image4 = "";
        /// <summary>
        /// LatLng keeps both coordinates in one string, and nothing here splits or parses it, so
        /// this class sets no format for it.
        /// </summary>
        private string _latlng = "";
        /// <summary>
        /// East, South, Western and North are text fields, one per compass direction, each starting
        /// empty.
        /// </summary>
        private string _east = "";
        private string _south = "";
        private string _western = "";
        private string _north = "";
        /// <summary>
        /// PropertyAge is text, so a value such as "70 years" keeps its unit.
        /// </summary>
        private string _propertyage = "";
        /// <summary>
        /// The area and household-count figures are strings, so summing or comparing them requires
        /// parsing first.
        /// </summary>
        private string _totalarea = "";
        private string _buildingarea = "";
        private string _totalnumberofplanning = "";
        private string _parkingratio = "";
        private string _architecturalform = "";
        private string _architecturalstyle = "";
        private string _fitout = "";
        /// <summary>
        /// EarliestDate defaults to the creation moment because DateTime cannot be null, so an
        /// unset date looks like a real one.
        /// </summary>
        private DateTime _earliestdate = DateTime.Now;
        /// <summary>
        /// SalesStatus is free text, unlike Status below, which uses the StatusType enum.
        /// </summary>
        private string _salesstatus = "";
        private string _belongstogroup = "";
        private string _investors = "";
        private string _planninganddesign = "";
        private string _architecturaldesign = "";
        private string _landscapedesign = "";
        private string _interiordesign = "";
        private string _salesagent = "";
        private string _pushcase = "";
        /// <summary>
        /// OrderID is a float, which allows fractional sort values such as 2.5 between 2 and 3.
        /// </summary>
        private float _orderid = 0;
        /// <summary>
        /// New listings start in the AUDIT state until another StatusType value is set.
        /// </summary>
        private StatusType _status = StatusType.AUDIT;
        private int _veiws = 0;
        private string _recommend = "";
        /// <summary>
        /// PublishTime, CreateDate and UpdateDate each read DateTime.Now when the object is built,
        /// so they hold the local creation time until overwritten.
        /// </summary>
        private DateTime _publishtime = DateTime.Now;
        /// <summary>
        /// User IDs are long here, while NewsInfo uses int.
        /// </summary>
        private long _createuserid = 0;
        private DateTime _createdate = DateTime.Now;
        private long _updateuserid = 0;
        private DateTime _updatedate = DateTime.Now;
        /// <summary>
        /// ProID is the only integer identifier on a listing; the location and house IDs are
        /// strings.
        /// </summary>
        public int ProID
        {
            set { _proid = value; }
            get { return _proid; }
        }
        public string ProjectName
        {
            set { _projectname = value; }
            get { return _projectname; }
        }
        public string ProjectHouseID
        {
            set { _projecthouseid = value; }
            get { return _projecthouseid; }
        }
        public string ProvinceID
        {
            set { _provinceid = value; }
            get { return _provinceid; }
        }
        public string CityID
        {
            set { _cityid = value; }
            get { return _cityid; }
        }
        public string CountyID
        {
            set { _countyid = value; }
            get { return _countyid; }
        }
        public string PriceRange
        {
            set { _PriceRange = value; }
            get { return _PriceRange; }
        }
        public string ProjectCatagory
        {
            set { _projectcatagory = value; }
            get { return _projectcatagory; }
        }
        public string FloorAreaRatio
        {
            set { _floorarearatio = value; }
            get { return _floorarearatio; }
        }
        public string GreeningRate
        {
            set { _greeningrate = value; }
            get { return _greeningrate; }
        }
        public string SalesTelePhone
        {
            set { _salestelephone = value; }
            get { return _salestelephone; }
        }
        public string SalsAddress
        {
            set { _salsaddress = value; }
            get { return _salsaddress; }
        }
        public string PropertyAddress
        {
            set { _propertyaddress = value; }
            get { return _propertyaddress; }
        }
        public string Developers
        {
            set { _developers = value; }
            get { return _developers; }
        }
        public string PropertyCompany
        {
            set { _propertycompany = value; }
            get { return _propertycompany; }
        }
        public string ProjectIntroduce
        {
            set { _projectintroduce = value; }
            get { return _projectintroduce; }
        }
        public string Image1
        {
            set { _image1 = value; }
            get { return _image1; }
        }
        public string Image2
        {
            set { _image2 = value; }
            get { return _image2; }
        }
        public string Image3
        {
            set { _image3 = value; }
            get { return _image3; }
        }
        public string Image4
        {
            set { _image4 = value; }
            get { return _image4; }
        }
        public string LatLng
        {
            set { _latlng = value; }
            get { return _latlng; }
        }
        /// <summary>
        /// 排序值
        /// </summary>
        public float OrderID
        {
            // The OrderID setter accepts any float, including negative values, with no range
            // check.
            set { _orderid = value; }
            get { return _orderid; }
        }
        /// <summary>
        /// AUDIT           等待审核
        /// REVIEW          完成审核
        /// FLOWED          流程终止
        /// APPROVED        批准新闻
        /// DELETED         删除新闻
        /// UNAPPROVED      拒绝新
        /// </summary>
        public StatusType Status
        {
            set { _status = value; }
            get { return _status; }
        }
        /// <summary>
        /// 浏览数
        /// </summary>
        public int Veiws
        {
            // Veiws is a plain int counter. Nothing here increments it, so it changes only when
            // assigned.
            set { _veiws = value; }
            get { return _veiws; }
        }
        /// <summary>
        /// 是否推荐
        /// </summary>
        public string Recommend
        {
            // Recommend is a string rather than a bool, so any text is accepted.
            set { _recommend = value; }
            get { return _recommend; }
        }
        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime PublishTime
        {
            set { _publishtime = value; }
            get { return _publishtime; }
        }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            set { _createuserid = value; }
            get { return _createuserid; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            set { _createdate = value; }
            get { return _createdate; }
        }
        /// <summary>
        /// 更新人
        /// </summary>
        public long UpdateUserID
        {
            set { _updateuserid = value; }
            get { return _updateuserid; }
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDate
        {
            set { _updatedate = value; }
            get { return _updatedate; }
        }

        public string East
        {
            set { _east = value; }
            get { return _east; }
        }
        public string South
        {
            set { _south = value; }
            get { return _south; }
        }
        public string Western
        {
            set { _western = value; }
            get { return _western; }
        }
        public string North
        {
            set { _north = value; }
            get { return _north; }
        }
        /// <summary>
        /// 产权年限
        /// </summary>
        public string PropertyAge
        {
            set { _propertyage = value; }
            get { return _propertyage; }
        }
        /// <summary>
        /// 总占地面积
        /// </summary>
        public string TotalArea
        {
            set { _totalarea = value; }
            get { return _totalarea; }
        }
        /// <summary>
        /// 总建筑面积
        /// </summary>
        public string BuildingArea
        {
            set { _buildingarea = value; }
            get { return _buildingarea; }
        }
        /// <summary>
        /// 规划总户数
        /// </summary>
        public string TotalNumberOfPlanning
        {
            set { _totalnumberofplanning = value; }
            get { return _totalnumberofplanning; }
        }
        /// <summary>
        /// 停车位配比
        /// </summary>
        public string ParkingRatio
        {
            set { _parkingratio = value; }
            get { return _parkingratio; }
        }
        /// <summary>
        /// 建筑形态
        /// </summary>
        public string ArchitecturalForm
        {
            set { _architecturalform = value; }
            get { return _architecturalform; }
        }
        /// <summary>
        /// 建筑风格
        /// </summary>
        public string ArchitecturalStyle
        {
            set { _architecturalstyle = value; }
            get { return _architecturalstyle; }
        }
        /// <summary>
        /// 装修情况
        /// </summary>
        public string FitOut
        {
            set { _fitout = value; }
            get { return _fitout; }
        }
        /// <summary>
        /// 首个交楼时间
        /// </summary>
        public DateTime EarliestDate
        {
            set { _earliestdate = value; }
            get { return _earliestdate; }
        }
        /// <summary>
        /// 销售状态
        /// </summary>
        public string SalesStatus
        {
            set { _salesstatus = value; }
            get { return _salesstatus; }
        }
        /// <summary>
        /// 所属集团
        /// </summary>
        public string BelongsToGroup
        {
            set { _belongstogroup = value; }
            get { return _belongstogroup; }
        }
        /// <summary>
        /// 发展商
        /// </summary>
        public string Investors
        {
            set { _investors = value; }
            get { return _investors; }
        }
        /// <summary>
        /// 规划设计施工
        /// </summary>
        public string PlanningAndDesign
        {
            set { _planninganddesign = value; }
            get { return _planninganddesign; }
        }
        /// <summary>
        /// 建筑设计
        /// </summary>
        public string ArchitecturalDesign
        {
            set { _architecturaldesign = value; }
            get { return _architecturaldesign; }
        }
        /// <summary>
        /// 景观设计
        /// </summary>
        public string LandscapeDesign
        {
            set { _landscapedesign = value; }
            get { return _landscapedesign; }
        }
        /// <summary>
        /// 室内设计
        /// </summary>
        public string InteriorDesign
        {
            set { _interiordesign = value; }
            get { return _interiordesign; }
        }
        /// <summary>
        /// 销售代理
        /// </summary>
        public string SalesAgent
        {
            set { _salesagent = value; }
            get { return _salesagent; }
        }
        /// <summary>
        /// 推广案例
        /// </summary>
        public string PushCase
        {
            // PushCase and the group, investor, design and agent fields before it are free text
            // that starts empty.
            set { _pushcase = value; }
            get { return _pushcase; }
        }
        #endregion
    }
}
