/*
 * Represents one row of an area-asset charge listing. It covers the location path from core area
 * down to house, the charge type, the billed area and unit prices, the actual and paid charge
 * sums, the customer, the room status and a discount. Every member is a plain get/set property
 * over a private field, and nothing is computed or checked.
 */
using System;

namespace SydeBex.Entity.Assets
{
    public class AreaAssetsInfo
    {
        /// <summary>
        /// The location fields run from core area down to house. Only the core area and core asset
        /// have codes next to their names; the lower levels carry names only.
        /// </summary>
        private String _hxAreaName;
        private String _hxAreaCode;
        private String _hxAssetsName;
        private String _hxAssetsCode;
        private String _precinctName;
        private String _groupName;
        private String _buildingName;
        private String _unitName;
        private String _roomName;
        private String _houseName;
        /// <summary>
        /// The charge type code and its display name are set separately, and nothing keeps them
        /// consistent with each other.
        /// </summary>
        private String _resKind;
        private String _resKindName;
        /// <summary>
        /// The Decimal fields default to 0 when a row leaves them unset, so a zero value cannot be
        /// told apart from a missing one.
        /// </summary>
        private Decimal _chargeArea;
        /// <summary>
        /// The billing start date is kept as a string, so no parsing or date format check happens
        /// here.
        /// </summary>
        private String _calcStartDate;
        /// <summary>
        /// The standard unit price and the executed unit price are kept side by side. No price or
        /// total is worked out from the area and prices in this class.
        /// </summary>
        private Decimal _chargeStandardPrice;
        private Decimal _chargeDetailPrice;
        /// <summary>
        /// The actual and paid sums are both stored values; any outstanding amount, such as 1200
        /// actual minus 800 paid leaving 400, has to be worked out by the caller.
        /// </summary>
        private Decimal _actualChargeSum;
        private Decimal _PaidChargeSum;
        private String _CustomerName;
        /// <summary>
        /// The room status and project type are free strings with no allowed set of values defined
        /// here.
        /// </summary>
        private String _RoomStatus;
        private String _ProjectKind;
        /// <summary>
        /// No range is enforced on the discount, and its type is a separate string that nothing
        /// validates against it.
        /// </summary>
        private Decimal _Discount;
        private String _DiscountType;
        /// <summary>
        /// 核心区域
        /// </summary>
        public String hxAreaName
        {
            // Property names mix lower and upper initial letters, such as hxAreaName and
            // PaidChargeSum, and they must be used exactly as written.
            get { return _hxAreaName; }
            set { _hxAreaName = value; }
        }
        /// <summary>
        /// 核心区域code
        /// </summary>
        public String hxAreaCode
        {
            get { return _hxAreaCode; }
            set { _hxAreaCode = value; }
        }
        /// <summary>
        /// 核心资产
        /// </summary>
        public String hxAssetsName
        {
            get { return _hxAssetsName; }
            set { _hxAssetsName = value; }
        }
        /// <summary>
        /// 核心资产编码
        /// </summary>
        public String hxAssetsCode
        {
            get { return _hxAssetsCode; }
            set { _hxAssetsCode = value; }
        }
        /// <summary>
        /// 小区
        /// </summary>
        public String precinctName
        {
            get { return _precinctName; }
            set { _precinctName = value; }
        }
        /// <summary>
        /// 分组
        /// </summary>
        public String groupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }
        /// <summary>
        /// 楼栋
        /// </summary>
        public String buildingName
        {
            get { return _buildingName; }
            set { _buildingName = value; }
        }
        /// <summary>
        /// 单元
        /// </summary>
        public String unitName
        {
            get { return _unitName; }
            set { _unitName = value; }
        }
        /// <summary>
        /// 楼层
        /// </summary>
        public String roomName
        {
            get { return _roomName; }
            set { _roomName = value; }
        }
        /// <summary>
        /// 房屋
        /// </summary>
        public String houseName
        {
            get { return _houseName; }
            set { _houseName = value; }
        }
        /// <summary>
        /// 费用类型
        /// </summary>
        public String resKind
        {
            get { return _resKind; }
            set { _resKind = value; }
        }
        /// <summary>
        /// 费用类型名称
        /// </summary>
        public String resKindName
        {
            get { return _resKindName; }
            set { _resKindName = value; }
        }
        /// <summary>
        /// 计费面积
        /// </summary>
        public Decimal chargeArea
        {
            get { return _chargeArea; }
            set { _chargeArea = value; }
        }
        /// <summary>
        /// 计费起始日期
        /// </summary>
        public String calcStartDate
        {
            get { return _calcStartDate; }
            set { _calcStartDate = value; }
        }
        /// <summary>
        /// 计费标准单价
        /// </summary>
        public Decimal chargeStandardPrice
        {
            get { return _chargeStandardPrice; }
            set { _chargeStandardPrice = value; }
        }
        /// <summary>
        /// 计费执行单价
        /// </summary>
        public Decimal chargeDetailPrice
        {
            get { return _chargeDetailPrice; }
            set { _chargeDetailPrice = value; }
        }
        /// <summary>
        /// 实际管理费
        /// </summary>
        public Decimal actualChargeSum
        {
            get { return _actualChargeSum; }
            set { _actualChargeSum = value; }
        }
        /// <summary>
        /// 已缴管理费
        /// </summary>
        public Decimal PaidChargeSum
        {
            get { return _PaidChargeSum; }
            set { _PaidChargeSum = value; }
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        public String CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }
        /// <summary>
        /// 房屋状态
        /// </summary>
        public String RoomStatus
        {
            get { return _RoomStatus; }
            set { _RoomStatus = value; }
        }
        /// <summary>
        /// 项目类型
        /// </summary>
        public String ProjectKind
        {
            get { return _ProjectKind; }
            set { _ProjectKind = value; }
        }
        /// <summary>
        /// 折扣
        /// </summary>
        public Decimal Discount
        {
            get { return _Discount; }
            set { _Discount = value; }
        }
        /// <summary>
        /// 折扣类型
        /// </summary>
        public String DiscountType
        {
            get { return _DiscountType; }
            set { _DiscountType = value; }
        }
    }
}
