/*
 * Holds the detail view of a sales lead as one flat, mutable record built on top of the fields
 * inherited from SalesClueEntity. It adds counts of reservations, contracts, quits and changes,
 * plus many text fields for the customer's profile, house intentions, competitors, contact
 * preferences, residence and work place. Each member is a private field behind a plain get/set
 * property with no checks, so whatever a caller assigns is read back unchanged, including null,
 * empty or negative values. The only derived member adds the quit and change counts each time it
 * is read. Nothing here loads or saves data, so callers may fill and read the setters and getters
 * in any order.
 */
using System;

namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// 【1-3】销售意向信息实体类
    /// </summary>
    public class SalesClueDetailEntity : SalesClueEntity
    {
        #region 属性
        /// <summary>
        /// Like every string field in this class, this starts as null and stays null until a caller
        /// assigns it, because the constructor assigns nothing.
        /// </summary>
        private string precinctName;
        /// <summary>
        /// 楼盘名称
        /// </summary>
        public string PrecinctName
        {
            get { return this.precinctName; }
            // Stores the value as given, with no trimming, length limit or null check; the other
            // plain setters in this class behave the same way.
            set { this.precinctName = value; }
        }

        /// <summary>
        /// Plain int backing store that stays 0 until set; no setter in this class rejects negative
        /// numbers, so any int is accepted.
        /// </summary>
        private int relationCount;
        /// <summary>
        /// 关注楼盘数量
        /// </summary>
        public int RelationCount
        {
            get { return relationCount; }
            set { relationCount = value; }
        }

        /// <summary>
        /// Backs SamllReserveCount and is stored apart from reserveCount; the class never adds one
        /// into the other or checks that one is no larger than the other.
        /// </summary>
        private int smllReserveCount;
        /// <summary>
        /// 所有小卡预约数量
        /// </summary>
        public int SamllReserveCount
        {
            get { return smllReserveCount; }
            set { smllReserveCount = value; }
        }

       
        /// <summary>
        /// Independent of smllReserveCount and contractCount; no member of this class compares or
        /// combines the reservation counts.
        /// </summary>
        private int reserveCount;
        /// <summary>
        /// 预约数量
        /// </summary>
        public int ReserveCount
        {
            get { return reserveCount; }
            set { reserveCount = value; }
        }
        /// <summary>
        /// Defaults to 0 and, unlike quitCount and changeCount, plays no part in UndoReserveCount
        /// or any other computed member here.
        /// </summary>
        private int contractCount;
        /// <summary>
        /// 合同数
        /// </summary>
        public int ContractCount
        {
            get { return contractCount; }
            set { contractCount = value; }
        }
        /// <summary>
        /// One of the two inputs to UndoReserveCount; because that sum is not cached, a new value
        /// here shows up on its very next read.
        /// </summary>
        private int quitCount;
        /// <summary>
        /// 退号数
        /// </summary>
        public int QuitCount
        {
            get { return quitCount; }
            set { quitCount = value; }
        }
        /// <summary>
        /// The second input to UndoReserveCount, read through the ChangeCount property rather than
        /// the field, which gives the same value because the property has no extra logic.
        /// </summary>
        private int changeCount;
        /// <summary>
        /// 换号数
        /// </summary>
        public int ChangeCount
        {
            get { return changeCount; }
            set { changeCount = value; }
        }
        /// <summary>
        /// 当前可用的认购表数量
        /// </summary>

        public  int UndoReserveCount
        {
            // Read-only, with no setter and no backing field, so the value cannot be assigned
            // directly and is rebuilt on every read. For example, QuitCount 2 and ChangeCount 3
            // give 5, and with both left at their default 0 the result is 0.
            get {

            
                // Plain int addition of the two counts; ContractCount, ReserveCount and
                // SamllReserveCount take no part, and negative inputs pass straight through, so
                // QuitCount -1 with ChangeCount 3 yields 2.
                return QuitCount+ChangeCount;
            }
        }

        

        /// <summary>
        /// Held as text only; no code value is kept beside it, unlike the residence and work place
        /// groups further down, which keep a code field and a name field side by side.
        /// </summary>
        private string sexName;
        /// <summary>
        /// 性别
        /// </summary>
        public string SexName
        {
            get { return this.sexName; }
            set { this.sexName = value; }
        }
        private string intentionLevelName;
        /// <summary>
        /// 意愿程度
        /// </summary>
        public string IntentionLevelName
        {
            get { return this.intentionLevelName; }
            set { this.intentionLevelName = value; }
        }
        private string customerStateName;
        /// <summary>
        /// 客户状态
        /// </summary>
        public string CustomerStateName
        {
            get { return this.customerStateName; }
            set { this.customerStateName = value; }
        }
        /// <summary>
        /// Like the other Name fields from here on, this is free text that the class never parses
        /// or validates, so an empty string and null are both stored exactly as given.
        /// </summary>
        private string firstVisiteWayName;
        /// <summary>
        /// 首次到访方式
        /// </summary>
        public string FirstVisiteWayName
        {
            get { return this.firstVisiteWayName; }
            set { this.firstVisiteWayName = value; }
        }
        private string customerKindName;
        /// <summary>
        /// 客户本身类型
        /// </summary>
        public string CustomerKindName
        {
            get { return this.customerKindName; }
            set { this.customerKindName = value; }
        }
        private string informedWayName;
        /// <summary>
        /// 知房渠道
        /// </summary>
        public string InformedWayName
        {
            get { return this.informedWayName; }
            set { this.informedWayName = value; }
        }
        private string buyHousePurposeName;
        /// <summary>
        /// 购房用途
        /// </summary>
        public string BuyHousePurposeName
        {
            get { return this.buyHousePurposeName; }
            set { this.buyHousePurposeName = value; }
        }
        /// <summary>
        /// Separate from ownHouseAreaName further down; the two fields are unrelated in this class,
        /// and setting one leaves the other as it was.
        /// </summary>
        private string houseAreaName;
        /// <summary>
        /// 楼盘区域
        /// </summary>
        public string HouseAreaName
        {
            get { return this.houseAreaName; }
            set { this.houseAreaName = value; }
        }
        private string liveRegionName;
        /// <summary>
        /// 居住区域
        /// </summary>
        public string LiveRegionName
        {
            get { return this.liveRegionName; }
            set { this.liveRegionName = value; }
        }
        private string workRegionName;
        /// <summary>
        /// 工作区域
        /// </summary>
        public string WorkRegionName
        {
            get { return this.workRegionName; }
            set { this.workRegionName = value; }
        }
        private string customerAgeRangeName;
        /// <summary>
        /// 年龄
        /// </summary>
        public string CustomerAgeRangeName
        {
            get { return this.customerAgeRangeName; }
            set { this.customerAgeRangeName = value; }
        }
        private string educationLevelName;
        /// <summary>
        /// 学历
        /// </summary>
        public string EducationLevelName
        {
            get { return this.educationLevelName; }
            set { this.educationLevelName = value; }
        }
        private string cardTypeName;
        /// <summary>
        /// 证件类别
        /// </summary>
        public string CardTypeName
        {
            get { return this.cardTypeName; }
            set { this.cardTypeName = value; }
        }
        /// <summary>
        /// Kept apart from the ResidencePlaceProvince, City and Area fields in the residence region
        /// below; setting those does not update this field, so callers that want them to agree must
        /// set each one.
        /// </summary>
        private string residencePlaceName;
        /// <summary>
        /// 客户本身现居地
        /// </summary>
        public string ResidencePlaceName
        {
            get { return this.residencePlaceName; }
            set { this.residencePlaceName = value; }
        }
        private string precinctProprietorName;
        /// <summary>
        /// 物管方
        /// </summary>
        public string PrecinctProprietorName
        {
            get { return this.precinctProprietorName; }
            set { this.precinctProprietorName = value; }
        }
        /// <summary>
        /// Stored separately from CustomerAddrProvinceName, CustomerAddrCityName and
        /// CustomerAddrAreaName below; the class never joins these parts into one address string.
        /// </summary>
        private string customerAddrDetail;
        /// <summary>
        /// 通讯地址
        /// </summary>
        public string CustomerAddrDetail
        {
            get { return this.customerAddrDetail; }
            set { this.customerAddrDetail = value; }
        }
        private string predictLiveWayName;
        /// <summary>
        /// 预估入住方式
        /// </summary>
        public string PredictLiveWayName
        {
            get { return this.predictLiveWayName; }
            set { this.predictLiveWayName = value; }
        }
        private string vocationName;
        /// <summary>
        /// 职业
        /// </summary>
        public string VocationName
        {
            get { return this.vocationName; }
            set { this.vocationName = value; }
        }
        private string buyHouseRequireName;
        /// <summary>
        /// 购房要求
        /// </summary>
        public string BuyHouseRequireName
        {
            get { return this.buyHouseRequireName; }
            set { this.buyHouseRequireName = value; }
        }
        private string roomExpandName;
        /// <summary>
        /// 客户本身室
        /// </summary>
        public string RoomExpandName
        {
            get { return this.roomExpandName; }
            set { this.roomExpandName = value; }
        }
        private string hallPositionName;
        /// <summary>
        /// 客户本身厅
        /// </summary>
        public string HallPositionName
        {
            get { return this.hallPositionName; }
            set { this.hallPositionName = value; }
        }
        /// <summary>
        /// The first of three ranked slots held in separate fields; the class does not require the
        /// values to differ, so the same text can sit in all three.
        /// </summary>
        private string firstPatternName;
        /// <summary>
        /// 第一意向户型
        /// </summary>
        public string FirstPatternName
        {
            get { return this.firstPatternName; }
            set { this.firstPatternName = value; }
        }
        private string secondPatternName;
        /// <summary>
        /// 第二意向户型
        /// </summary>
        public string SecondPatternName
        {
            get { return this.secondPatternName; }
            set { this.secondPatternName = value; }
        }
        private string thirdPatternName;
        /// <summary>
        /// 第三意向户型
        /// </summary>
        public string ThirdPatternName
        {
            get { return this.thirdPatternName; }
            set { this.thirdPatternName = value; }
        }
        /// <summary>
        /// The price is held as a string rather than a number, so no arithmetic or range check
        /// happens here, and any numeric use needs the caller to convert it first.
        /// </summary>
        private string canAcceptUnitPriceName;
        /// <summary>
        /// 可接受单价
        /// </summary>
        public string CanAcceptUnitPriceName
        {
            get { return this.canAcceptUnitPriceName; }
            set { this.canAcceptUnitPriceName = value; }
        }
        private string canAcceptPriceName;
        /// <summary>
        /// 可接受总价
        /// </summary>
        public string CanAcceptPriceName
        {
            get { return this.canAcceptPriceName; }
            set { this.canAcceptPriceName = value; }
        }
        private string payMoneyWayName;
        /// <summary>
        /// 付款方式
        /// </summary>
        public string PayMoneyWayName
        {
            get { return this.payMoneyWayName; }
            set { this.payMoneyWayName = value; }
        }
        private string attentionPointsName;
        /// <summary>
        /// 意向点
        /// </summary>
        public string AttentionPointsName
        {
            get { return this.attentionPointsName; }
            set { this.attentionPointsName = value; }
        }
        /// <summary>
        /// Although it describes a number of houses, this is a string and not an int like the count
        /// fields at the top, so it never enters UndoReserveCount or any other sum.
        /// </summary>
        private string currHaveHouseCountName;
        /// <summary>
        /// 已有住房套数
        /// </summary>
        public string CurrHaveHouseCountName
        {
            get { return this.currHaveHouseCountName; }
            set { this.currHaveHouseCountName = value; }
        }
        private string currMortgageHouseCountName;
        /// <summary>
        /// 有无贷款
        /// </summary>
        public string CurrMortgageHouseCountName
        {
            get { return this.currMortgageHouseCountName; }
            set { this.currMortgageHouseCountName = value; }
        }
        private string interestGroupName;
        /// <summary>
        /// 主要竞争对手
        /// </summary>
        public string InterestGroupName
        {
            get { return this.interestGroupName; }
            set { this.interestGroupName = value; }
        }
        /// <summary>
        /// The first of three competitor house slots; the first field has no suffix and the next
        /// two end in 2 and 3, and each property touches only its own field.
        /// </summary>
        private string interestHouseName;
        /// <summary>
        /// 竞争楼盘一
        /// </summary>
        public string InterestHouseName
        {
            get { return this.interestHouseName; }
            set { this.interestHouseName = value; }
        }
        private string interestHouseName2;
        /// <summary>
        /// 竞争楼盘二
        /// </summary>
        public string InterestHouseName2
        {
            get { return this.interestHouseName2; }
            set { this.interestHouseName2 = value; }
        }
        private string interestHouseName3;
        /// <summary>
        /// 竞争楼盘三
        /// </summary>
        public string InterestHouseName3
        {
            get { return this.interestHouseName3; }
            set { this.interestHouseName3 = value; }
        }
        private string floorRequireName;
        /// <summary>
        /// 楼层意向
        /// </summary>
        public string FloorRequireName
        {
            get { return this.floorRequireName; }
            set { this.floorRequireName = value; }
        }
        private string currPropertyTypeName;
        /// <summary>
        /// 户型
        /// </summary>
        public string CurrPropertyTypeName
        {
            get { return this.currPropertyTypeName; }
            set { this.currPropertyTypeName = value; }
        }
        private string currPropertyPatternName;
        /// <summary>
        /// 构造
        /// </summary>
        public string CurrPropertyPatternName
        {
            get { return this.currPropertyPatternName; }
            set { this.currPropertyPatternName = value; }
        }
        private string ownHouseAreaName;
        /// <summary>
        /// 建筑面积
        /// </summary>
        public string OwnHouseAreaName
        {
            get { return this.ownHouseAreaName; }
            set { this.ownHouseAreaName = value; }
        }
        private string currHouseKindName;
        /// <summary>
        /// 住宅类别
        /// </summary>
        public string CurrHouseKindName
        {
            get { return this.currHouseKindName; }
            set { this.currHouseKindName = value; }
        }
        /// <summary>
        /// The weekday and weekend contact time and way are four independent strings; none of them
        /// falls back to another when it is null.
        /// </summary>
        private string daysContactTimeName;
        /// <summary>
        /// 择日联系时间段
        /// </summary>
        public string DaysContactTimeName
        {
            get { return this.daysContactTimeName; }
            set { this.daysContactTimeName = value; }
        }
        private string daysContactWayName;
        /// <summary>
        /// 择日联系方式
        /// </summary>
        public string DaysContactWayName
        {
            get { return this.daysContactWayName; }
            set { this.daysContactWayName = value; }
        }
        private string weekendContactTimeName;
        /// <summary>
        /// 周六或周日联系时间
        /// </summary>
        public string WeekendContactTimeName
        {
            get { return this.weekendContactTimeName; }
            set { this.weekendContactTimeName = value; }
        }
        private string weekendContactWayName;
        /// <summary>
        /// 周六或周日联系方式
        /// </summary>
        public string WeekendContactWayName
        {
            get { return this.weekendContactWayName; }
            set { this.weekendContactWayName = value; }
        }
        private string carTypeName;
        /// <summary>
        /// 爱车情况
        /// </summary>
        public string CarTypeName
        {
            get { return this.carTypeName; }
            set { this.carTypeName = value; }
        }
        private string yardAreaName;
        /// <summary>
        /// 自有庭院面积
        /// </summary>
        public string YardAreaName
        {
            get { return this.yardAreaName; }
            set { this.yardAreaName = value; }
        }
        private string yardFuctionName;
        /// <summary>
        /// 自有庭院功能
        /// </summary>
        public string YardFuctionName
        {
            get { return this.yardFuctionName; }
            set { this.yardFuctionName = value; }
        }
        private string carportCountName;
        /// <summary>
        /// 自有车位情况
        /// </summary>
        public string CarportCountName
        {
            get { return this.carportCountName; }
            set { this.carportCountName = value; }
        }
        private string lifeSupportingName;
        /// <summary>
        /// 需要关注的生活配套
        /// </summary>
        public string LifeSupportingName
        {
            get { return this.lifeSupportingName; }
            set { this.lifeSupportingName = value; }
        }
        private string lifeServeName;
        /// <summary>
        /// 希望获取的生活服务
        /// </summary>
        public string LifeServeName
        {
            get { return this.lifeServeName; }
            set { this.lifeServeName = value; }
        }
        private string familyYearIncomeName;
        /// <summary>
        /// 家庭年收入
        /// </summary>
        public string FamilyYearIncomeName
        {
            get { return this.familyYearIncomeName; }
            set { this.familyYearIncomeName = value; }
        }
        /// <summary>
        /// This field and the next are declared together ahead of their properties; each property
        /// below reads and writes only its own field, and neither is linked to the
        /// InterestHouseName fields above.
        /// </summary>
        private string interestName;
        private string interestPartyTypeName;

        /// <summary>
        /// 竞争楼盘
        /// </summary>
        public string InterestName
        {
            get { return this.interestName; }
            set { this.interestName = value; }
        }

        /// <summary>
        /// 竞争方类型
        /// </summary>
        public string InterestPartyTypeName
        {
            get { return this.interestPartyTypeName; }
            set { this.interestPartyTypeName = value; }
        }

        /// <summary>
        /// One of three address parts held as names only; unlike the residence and work place
        /// regions, no matching code field sits beside it.
        /// </summary>
        private string customerAddrProvinceName;
        /// <summary>
        /// 省份
        /// </summary>
        public string CustomerAddrProvinceName
        {
            get { return this.customerAddrProvinceName; }
            set { this.customerAddrProvinceName = value; }
        }
        private string customerAddrCityName;
        /// <summary>
        /// 城市
        /// </summary>
        public string CustomerAddrCityName
        {
            get { return this.customerAddrCityName; }
            set { this.customerAddrCityName = value; }
        }
        private string customerAddrAreaName;
        /// <summary>
        /// 行政区
        /// </summary>
        public string CustomerAddrAreaName
        {
            get { return this.customerAddrAreaName; }
            set { this.customerAddrAreaName = value; }
        }

        /// <summary>
        /// Holds only a name string; the class keeps no user identifier next to it, so nothing here
        /// links the value to a user record.
        /// </summary>
        private string lastReceptionUserName;
        /// <summary>
        /// 最后接待人
        /// </summary>
        public string LastReceptionUserName
        {
            get { return this.lastReceptionUserName; }
            set { this.lastReceptionUserName = value; }
        }

        #region 居住地
        /// <summary>
        /// The residence province code, stored apart from residencePlaceProvinceName; assigning one
        /// never changes the other, so a caller that changes the code must also set the name to
        /// keep the pair matching.
        /// </summary>
        private String residencePlaceProvince;
/// <summary>
        /// 省
/// </summary>
        public String ResidencePlaceProvince
        {
            get { return this.residencePlaceProvince; }
            set { this.residencePlaceProvince = value; }
        }

        /// <summary>
        /// The name half of the province pair; no setter copies it from the code or checks the two
        /// against each other.
        /// </summary>
        private String residencePlaceProvinceName;
/// <summary>
        /// 省名
/// </summary>
        public String ResidencePlaceProvinceName
        {
            get { return this.residencePlaceProvinceName; }
            set { this.residencePlaceProvinceName = value; }
        }

        /// <summary>
        /// The city code, which follows the same code-and-name pattern as the province; no setter
        /// checks that the city belongs to the stored province.
        /// </summary>
        private String residencePlaceCity;
/// <summary>
        /// 市
/// </summary>
        public String ResidencePlaceCity
        {
            get { return this.residencePlaceCity; }
            set { this.residencePlaceCity = value; }
        }

        private String residencePlaceCityName;
/// <summary>
        /// 市名
/// </summary>
        public String ResidencePlaceCityName
        {
            get { return this.residencePlaceCityName; }
            set { this.residencePlaceCityName = value; }
        }

        /// <summary>
        /// The district code; as with the city, nothing here checks that it belongs to the stored
        /// city or province.
        /// </summary>
        private String residencePlaceArea;
/// <summary>
        /// 区
/// </summary>
        public String ResidencePlaceArea
        {
            get { return this.residencePlaceArea; }
            set { this.residencePlaceArea = value; }
        }

        private String residencePlaceAreaName;
/// <summary>
        /// 区名
/// </summary>
        public String ResidencePlaceAreaName
        {
            get { return this.residencePlaceAreaName; }
            set { this.residencePlaceAreaName = value; }
        }
        #endregion

        #region 经常阅读报纸的报纸名字

        /// <summary>
        /// The identifier is held as a String rather than a number, so leading zeros and
        /// non-numeric text are kept exactly as assigned.
        /// </summary>
        private String oftenReadBookID;
/// <summary>
        /// 经常阅读报纸的报纸ID
/// </summary>
        public String OftenReadBookID
        {
            get{
                return oftenReadBookID;
            }
            set{
                oftenReadBookID = value;
            }
        }
        #endregion

        /// <summary>
        /// A standalone string outside any region; the class does not tie it to OftenReadBookID or
        /// to any other field.
        /// </summary>
        private String wideMed;
        /// <summary>
        /// 经常收听的电台
        /// </summary>
        public String WideMed
        {
            get{
                return this.wideMed;
            }
            set{
                this.wideMed = value;
            }
        }

        #region 工作地
        /// <summary>
        /// The work place province code, paired with workPlaceProvinceName the same way as the
        /// residence fields; the two groups are independent, so setting a work place value never
        /// touches a residence value.
        /// </summary>
        private String workPlaceProvince;
/// <summary>
        /// 省
/// </summary>
        public String WorkPlaceProvince
        {
            get { return this.workPlaceProvince; }
            set { this.workPlaceProvince = value; }
        }

        /// <summary>
        /// Must be set by the caller to match workPlaceProvince, because no member derives one from
        /// the other.
        /// </summary>
        private String workPlaceProvinceName;
/// <summary>
        /// 省名
/// </summary>
        public String WorkPlaceProvinceName
        {
            get { return this.workPlaceProvinceName; }
            set { this.workPlaceProvinceName = value; }
        }

        private String workPlaceCity;
/// <summary>
        /// 市
/// </summary>
        public String WorkPlaceCity
        {
            get { return this.workPlaceCity; }
            set { this.workPlaceCity = value; }
        }

        private String workPlaceCityName;
/// <summary>
        /// 市名
/// </summary>
        public String WorkPlaceCityName
        {
            get { return this.workPlaceCityName; }
            set { this.workPlaceCityName = value; }
        }

        /// <summary>
        /// The work district code, whose name counterpart follows it; like the city, it is not
        /// checked against the stored province.
        /// </summary>
        private String workPlaceArea;
/// <summary>
        /// 区
/// </summary>
        public String WorkPlaceArea
        {
            get { return this.workPlaceArea; }
            set { this.workPlaceArea = value; }
        }

        private String workPlaceAreaName;
        /// <summary>
        /// 区名
        /// </summary>
        public String WorkPlaceAreaName
        {
            get { return this.workPlaceAreaName; }
            set { this.workPlaceAreaName = value; }
        }

        /// <summary>
        /// Independent of workPlaceOfficeBuildingLngLat; setting the building text leaves the
        /// coordinates as they were, and the reverse is also true.
        /// </summary>
        private String workPlaceOfficeBuilding;
        /// <summary>
        /// 办公楼
        /// </summary>
        public String WorkPlaceOfficeBuilding
        {
            get { return workPlaceOfficeBuilding; }
            set { workPlaceOfficeBuilding = value; }
        }

        /// <summary>
        /// Longitude and latitude are held together in one String; the class neither splits nor
        /// checks its format, so any separator or value is accepted and returned unchanged.
        /// </summary>
        private String workPlaceOfficeBuildingLngLat;
        /// <summary>
        /// 办公楼经纬度
        /// </summary>
        public String WorkPlaceOfficeBuildingLngLat
        {
            get { return workPlaceOfficeBuildingLngLat; }
            set { workPlaceOfficeBuildingLngLat = value; }
        }

 #endregion
        #region 推荐人信息
        /// <summary>
        /// 推荐人类别
        /// </summary>
        private string referrerKindName;

        /// <summary>
        /// 推荐人类别
        /// </summary>
        public string ReferrerKindName
        {
            // Returns the field as stored, which is null until a caller sets it through the
            // setter.
            get { return referrerKindName; }
            set { referrerKindName = value; }
        }
        #endregion

        #region 物业类型
        /// <summary>
        /// Separate from CurrPropertyTypeName above; the two are distinct fields, and neither is
        /// derived from the other.
        /// </summary>
        private String propertyTypeName;

        /// <summary>
        /// 物业类型名称
        /// </summary>
        public String PropertyTypeName
        {
            get { return propertyTypeName; }
            set { propertyTypeName = value; }
        }
        #endregion
        #endregion

        #region 构造函数
        /// <summary>
        /// Assigns nothing itself. C# first runs the parameterless SalesClueEntity constructor and
        /// then leaves every field of this class at its default, so strings are null and counts are
        /// 0 until a caller assigns them.
        /// </summary>
        public SalesClueDetailEntity()
        {
        }
        #endregion
    }
}
