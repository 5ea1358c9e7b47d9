/*
 * Declares three plain data holders for charge records. ResultChargeEntity carries a full row of
 * billing, customer, house, meter and pricing values. ResultChargeEntity_ForGY carries a small
 * subset of those values. QueryAlipayCharge gathers the values that describe a completed payment.
 * Every property is a get/set pair over a private backing field, with no validation, conversion or
 * side effects, so any code can fill an object by setting properties by name in any order. No
 * constructors are declared, so an unset numeric property reads 0 and an unset string reads null.
 */
using System;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 查询字段输出
    /// </summary>
    public class ResultChargeEntity
    {
        ///<summary>
        ///公司ID
        ///</summary>
        private Int64 _CompanyID;
        /// <summary>
        /// Int64, like HouseID, PrecinctID, CustomerID, ChargeItemID, ServicesID and ChargeID, so
        /// identifiers beyond the int range fit; until set it reads 0, which callers cannot tell
        /// apart from a real zero.
        /// </summary>
        public Int64 CompanyID
        {
            get { return _CompanyID; }
            set { _CompanyID = value; }
        }
        ///<summary>
        ///是否支持特殊收费
        ///</summary>
        private int _IsTs;
        /// <summary>
        /// Kept as an int rather than a bool, so the setter accepts any integer; this class gives
        /// no meaning to particular values, and readers must decide which values count as set.
        /// </summary>
        public int IsTs
        {
            get { return _IsTs; }
            set { _IsTs = value; }
        }
        ///<summary>
        ///收费方式
        ///</summary>
        private int _ChargeWay;
        /// <summary>
        /// An integer code stored as given; no enumeration or range check is applied here.
        /// </summary>
        public int ChargeWay
        {
            get { return _ChargeWay; }
            set { _ChargeWay = value; }
        }
        ///<summary>
        ///小区名称
        ///</summary>
        private string _PrecinctName;
        /// <summary>
        /// String properties start as null, so code that trims, splits or compares this value
        /// without a null check will throw when it was never set.
        /// </summary>
        public string PrecinctName
        {
            get { return _PrecinctName; }
            set { _PrecinctName = value; }
        }
        ///<summary>
        ///合同号
        ///</summary>
        private string _ContractNo;
        public string ContractNo
        {
            get { return _ContractNo; }
            set { _ContractNo = value; }
        }
        ///<summary>
        ///客户名称
        ///</summary>
        private string _CustomerName;
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }
        ///<summary>
        ///单价
        ///</summary>
        private string _Price;
        /// <summary>
        /// Price, Amount, BillAmount and BillFines are text, while ChargeSum, ShouldPay and
        /// DiscountCharge are decimal. Text is stored unchanged, so "12.5" stays "12.5" and is not
        /// rounded to Mantissa places, and any arithmetic needs the caller to parse it first.
        /// </summary>
        public string Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        ///<summary>
        ///账单金额
        ///</summary>
        private string _Amount;
        public string Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
        ///<summary>
        ///当前期费用说明
        ///</summary>
        private string _BillAmount;
        public string BillAmount
        {
            get { return _BillAmount; }
            set { _BillAmount = value; }
        }
        ///<summary>
        ///房间全称
        ///</summary>
        private string _UserAddress;
        public string UserAddress
        {
            get { return _UserAddress; }
            set { _UserAddress = value; }
        }
        ///<summary>
        ///违约金
        ///</summary>
        private string _BillFines;
        public string BillFines
        {
            get { return _BillFines; }
            set { _BillFines = value; }
        }
        ///<summary>
        ///账单时间
        ///</summary>
        private string _BillDate;
        /// <summary>
        /// Held as text rather than DateTime, so no format is enforced; sorting by this property
        /// compares strings, which follows time order only when every value uses the same
        /// fixed-width layout.
        /// </summary>
        public string BillDate
        {
            get { return _BillDate; }
            set { _BillDate = value; }
        }
        ///<summary>
        ///费项ID
        ///</summary>
        private Int64 _ChargeItemID;
        /// <summary>
        /// ChargeItemID is 64-bit while ChargeItemTypeID and ChargeItemInTypeID are 32-bit ints, so
        /// the item key and its type codes cannot be swapped without a cast.
        /// </summary>
        public Int64 ChargeItemID
        {
            get { return _ChargeItemID; }
            set { _ChargeItemID = value; }
        }
        ///<summary>
        ///费用期
        ///</summary>
        private string _ChargeItem;
        public string ChargeItem
        {
            get { return _ChargeItem; }
            set { _ChargeItem = value; }
        }
        ///<summary>
        ///费用项目名称
        ///</summary>
        private string _ChargeItemName;
        public string ChargeItemName
        {
            get { return _ChargeItemName; }
            set { _ChargeItemName = value; }
        }
        ///<summary>
        ///费用时间
        ///</summary>
        private string _BillKey;
        /// <summary>
        /// A free string with no link to BillDate or ShouldChargeDate; each of the three is set on
        /// its own.
        /// </summary>
        public string BillKey
        {
            get { return _BillKey; }
            set { _BillKey = value; }
        }
        ///<summary>
        ///应收日期
        ///</summary>
        private string _ShouldChargeDate;
        public string ShouldChargeDate
        {
            get { return _ShouldChargeDate; }
            set { _ShouldChargeDate = value; }
        }
        ///<summary>
        ///收费类型
        ///</summary>
        private int _ChargeType;
        /// <summary>
        /// Integer code stored unchanged; nothing here relates it to ChargeWay or ChargeStatus.
        /// </summary>
        public int ChargeType
        {
            get { return _ChargeType; }
            set { _ChargeType = value; }
        }
        ///<summary>
        ///房间ID
        ///</summary>
        private Int64 _HouseID;
        public Int64 HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        ///<summary>
        ///房间名称
        ///</summary>
        private string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        ///<summary>
        ///费项类型ID
        ///</summary>
        private int _ChargeItemTypeID;
        public int ChargeItemTypeID
        {
            get { return _ChargeItemTypeID; }
            set { _ChargeItemTypeID = value; }
        }
        ///<summary>
        ///费用类型ID
        ///</summary>
        private int _ChargeItemInTypeID;
        /// <summary>
        /// Independent of ChargeItemTypeID; setting one leaves the other as it was.
        /// </summary>
        public int ChargeItemInTypeID
        {
            get { return _ChargeItemInTypeID; }
            set { _ChargeItemInTypeID = value; }
        }
        ///<summary>
        ///小区简称
        ///</summary>
        private string _PrecinctShortName;
        public string PrecinctShortName
        {
            get { return _PrecinctShortName; }
            set { _PrecinctShortName = value; }
        }
        ///<summary>
        ///费用明细ID集合
        ///</summary>
        private string _ChargeDetailIDList;
        /// <summary>
        /// Several IDs packed into one string; splitting and converting each piece to a number is
        /// left to the consumer, and calling Split on an unset value throws because it is null.
        /// </summary>
        public string ChargeDetailIDList
        {
            get { return _ChargeDetailIDList; }
            set { _ChargeDetailIDList = value; }
        }
        ///<summary>
        ///区域ID
        ///</summary>
        private int _DBID;
        /// <summary>
        /// An int here and in ResultChargeEntity_ForGY, but a string in QueryAlipayCharge, so
        /// copying between them needs ToString one way and parsing the other.
        /// </summary>
        public int DBID
        {
            get { return _DBID; }
            set { _DBID = value; }
        }
        ///<summary>
        ///小区ID
        ///</summary>
        private Int64 _PrecinctID;
        public Int64 PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        ///<summary>
        ///客户ID
        ///</summary>
        private Int64 _CustomerID;
        public Int64 CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        ///<summary>
        ///缴费人类型
        ///</summary>
        private int _PaidCustomerType;
        public int PaidCustomerType
        {
            get { return _PaidCustomerType; }
            set { _PaidCustomerType = value; }
        }
        ///<summary>
        ///订单状态
        ///</summary>
        private int _OrderStatus;
        /// <summary>
        /// Integer status stored as given; no transition rules are kept by this class.
        /// </summary>
        public int OrderStatus
        {
            get { return _OrderStatus; }
            set { _OrderStatus = value; }
        }
        ///<summary>
        ///移动联系电话
        ///</summary>
        private string _MobilePhone;
        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }
        ///<summary>
        ///计量ID
        ///</summary>
        private string _MeterID;
        public string MeterID
        {
            get { return _MeterID; }
            set { _MeterID = value; }
        }
        ///<summary>
        ///备注
        ///</summary>
        private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        ///<summary>
        ///起度
        ///</summary>
        private string _LastReadDegree;
        /// <summary>
        /// Both meter readings are strings, so a usage figure needs both parsed first: "120" and
        /// "135" give 15 only after conversion, and a null reading fails to parse.
        /// </summary>
        public string LastReadDegree
        {
            get { return _LastReadDegree; }
            set { _LastReadDegree = value; }
        }
        ///<summary>
        ///止度
        ///</summary>
        private string _CurrentReadDegree;
        public string CurrentReadDegree
        {
            get { return _CurrentReadDegree; }
            set { _CurrentReadDegree = value; }
        }
        ///<summary>
        ///预售合同号
        ///</summary>
        private string _PreSaleNo;
        public string PreSaleNo
        {
            get { return _PreSaleNo; }
            set { _PreSaleNo = value; }
        }
        ///<summary>
        ///是否整体缴费
        ///</summary>
        private int _IsWholeOrder;
        /// <summary>
        /// Any integer is accepted; nothing ties this value to ChargeDetailIDList or to the number
        /// of IDs it holds.
        /// </summary>
        public int IsWholeOrder
        {
            get { return _IsWholeOrder; }
            set { _IsWholeOrder = value; }
        }
        ///<summary>
        ///资源名称
        ///</summary>
        private string _ResName;
        public string ResName
        {
            get { return _ResName; }
            set { _ResName = value; }
        }
        ///<summary>
        ///合同服务ID
        ///</summary>
        private Int64 _ServicesID;
        public Int64 ServicesID
        {
            get { return _ServicesID; }
            set { _ServicesID = value; }
        }
        ///<summary>
        ///费用总额
        ///</summary>
        private decimal _ChargeSum;
        /// <summary>
        /// Decimal amounts hold base-ten values exactly, so sums such as 0.1 plus 0.2 come out as
        /// 0.3; unset, they read 0m.
        /// </summary>
        public decimal ChargeSum
        {
            get { return _ChargeSum; }
            set { _ChargeSum = value; }
        }
        ///<summary>
        ///应收金额
        ///</summary>
        private decimal _ShouldPay;
        /// <summary>
        /// Not derived from ChargeSum or DiscountCharge; all three are set independently, and
        /// nothing keeps ShouldPay equal to ChargeSum minus DiscountCharge.
        /// </summary>
        public decimal ShouldPay
        {
            get { return _ShouldPay; }
            set { _ShouldPay = value; }
        }
        ///<summary>
        ///收费状态
        ///</summary>
        private int _ChargeStatus;
        public int ChargeStatus
        {
            get { return _ChargeStatus; }
            set { _ChargeStatus = value; }
        }
        ///<summary>
        ///是否支持积分支付
        ///</summary>
        private int _IsCanScorePay;
        /// <summary>
        /// Any integer is accepted, as with the other int-typed yes/no style properties.
        /// </summary>
        public int IsCanScorePay
        {
            get { return _IsCanScorePay; }
            set { _IsCanScorePay = value; }
        }
        ///<summary>
        ///优惠金额
        ///</summary>
        private decimal _DiscountCharge;
        public decimal DiscountCharge
        {
            get { return _DiscountCharge; }
            set { _DiscountCharge = value; }
        }
        ///<summary>
        ///费用序号
        ///</summary>
        private Int64 _ChargeID;
        /// <summary>
        /// The 64-bit ChargeID is kept separately from the string list in ChargeDetailIDList;
        /// nothing checks that one appears in the other.
        /// </summary>
        public Int64 ChargeID
        {
            get { return _ChargeID; }
            set { _ChargeID = value; }
        }
        ///<summary>
        ///舍入类型
        ///</summary>
        private int _ChargeRoundType;
        /// <summary>
        /// ChargeRoundType and Mantissa are only stored; no amount in this class is rounded with
        /// them, so any rounding must be done by the code that reads them.
        /// </summary>
        public int ChargeRoundType
        {
            get { return _ChargeRoundType; }
            set { _ChargeRoundType = value; }
        }
        ///<summary>
        ///小数位数
        ///</summary>
        private int _Mantissa;
        public int Mantissa
        {
            get { return _Mantissa; }
            set { _Mantissa = value; }
        }
        ///<summary>
        ///数据身份证
        ///</summary>
        private string _MainDataCode;
        public string MainDataCode
        {
            get { return _MainDataCode; }
            set { _MainDataCode = value; }
        }
        ///<summary>
        ///支付宝支付
        ///</summary>
        private int _IsAlipayCharge;
        /// <summary>
        /// Integer value with no check; the class does not read it when setting any other property.
        /// </summary>
        public int IsAlipayCharge
        {
            get { return _IsAlipayCharge; }
            set { _IsAlipayCharge = value; }
        }
        /// <summary>
        /// No summary is given; an int that defaults to 0 and accepts any value.
        /// </summary>
        private int _IsDeduct;
        public int IsDeduct
        {
            get { return _IsDeduct; }
            set { _IsDeduct = value; }
        }
        /// <summary>
        /// Integer with no values defined here; it is stored and returned unchanged.
        /// </summary>
        private int _ShowType;
        public int ShowType
        {
            get { return _ShowType; }
            set { _ShowType = value; }
        }
        ///<summary>
        ///折扣
        ///</summary>
        private decimal _DisCount;
        /// <summary>
        /// DisCount, DiscountRate and DiscountCharge are three independent decimals; setting
        /// DiscountRate, for example, leaves DiscountCharge unchanged.
        /// </summary>
        public decimal DisCount
        {
            get { return _DisCount; }
            set { _DisCount = value; }
        }
        ///<summary>
        ///折扣类型
        ///</summary>
        private string _DiscountTypeName;
        /// <summary>
        /// Text here, while QueryAlipayCharge keeps an int DiscountType, so moving the discount
        /// type between the two classes needs an explicit mapping.
        /// </summary>
        public string DiscountTypeName
        {
            get { return _DiscountTypeName; }
            set { _DiscountTypeName = value; }
        }
        private int _IsFrozen;
        /// <summary>
        /// Integer stored as given; this class itself does not block changes to other properties
        /// when it is set.
        /// </summary>
        public int IsFrozen
        {
            get { return _IsFrozen; }
            set { _IsFrozen = value; }
        }
        ///<summary>
        ///折扣率
        ///</summary>
        private decimal _DiscountRate;
        public decimal DiscountRate
        {
            get { return _DiscountRate; }
            set { _DiscountRate = value; }
        }
        private string _ZZSTDYS;
        /// <summary>
        /// No summary is given; a string stored and returned unchanged.
        /// </summary>
        public string ZZSTDYS
        {
            get { return _ZZSTDYS; }
            set { _ZZSTDYS = value; }
        }
        private string _TDYSUnit;
        /// <summary>
        /// An independent string; the class does not tie it to ZZSTDYS or to any other property.
        /// </summary>
        public string TDYSUnit
        {
            get { return _TDYSUnit; }
            set { _TDYSUnit = value; }
        }
    }

    /// <summary>
    /// 查询字段输出
    /// </summary>
    public class ResultChargeEntity_ForGY
    {
        ///<summary>
        ///合同号
        ///</summary>
        private string _ContractNo;
        /// <summary>
        /// The nine properties of this class repeat names and types from ResultChargeEntity, so a
        /// copy by name needs no conversion; the classes share no base type, so one cannot be
        /// passed where the other is expected.
        /// </summary>
        public string ContractNo
        {
            get { return _ContractNo; }
            set { _ContractNo = value; }
        }

        ///<summary>
        ///当前期费用说明
        ///</summary>
        private string _BillAmount;
        public string BillAmount
        {
            get { return _BillAmount; }
            set { _BillAmount = value; }
        }

        ///<summary>
        ///账单时间
        ///</summary>
        private string _BillDate;
        public string BillDate
        {
            get { return _BillDate; }
            set { _BillDate = value; }
        }

        ///<summary>
        ///费项ID
        ///</summary>
        private Int64 _ChargeItemID;
        public Int64 ChargeItemID
        {
            get { return _ChargeItemID; }
            set { _ChargeItemID = value; }
        }

        ///<summary>
        ///费用项目名称
        ///</summary>
        private string _ChargeItemName;
        public string ChargeItemName
        {
            get { return _ChargeItemName; }
            set { _ChargeItemName = value; }
        }

        ///<summary>
        ///费项类型ID
        ///</summary>
        private int _ChargeItemTypeID;
        public int ChargeItemTypeID
        {
            get { return _ChargeItemTypeID; }
            set { _ChargeItemTypeID = value; }
        }

        ///<summary>
        ///小区简称
        ///</summary>
        private string _PrecinctShortName;
        public string PrecinctShortName
        {
            get { return _PrecinctShortName; }
            set { _PrecinctShortName = value; }
        }

        ///<summary>
        ///费用明细ID集合
        ///</summary>
        private string _ChargeDetailIDList;
        /// <summary>
        /// Same packed-string form as in ResultChargeEntity, null until set.
        /// </summary>
        public string ChargeDetailIDList
        {
            get { return _ChargeDetailIDList; }
            set { _ChargeDetailIDList = value; }
        }

        ///<summary>
        ///区域ID
        ///</summary>
        private int _DBID;
        /// <summary>
        /// An int, matching ResultChargeEntity and unlike QueryAlipayCharge.
        /// </summary>
        public int DBID
        {
            get { return _DBID; }
            set { _DBID = value; }
        }
    }

    /// <summary>
    /// 支付宝支付成功后返回的实体
    /// </summary>
    public class QueryAlipayCharge
    {
        /// <summary>
        /// 公司ID
        /// </summary>
        private Int64 _CompanyID;
        /// <summary>
        /// Int64 like ResultChargeEntity.CompanyID, so that value copies across without conversion.
        /// </summary>
        public Int64 CompanyID
        {
            get { return _CompanyID; }
            set { _CompanyID = value; }
        }

        /// <summary>
        /// 执行收费人
        /// </summary>
        private int _RealDoUserID;
        /// <summary>
        /// A 32-bit int, narrower than the Int64 keys in this class, so assigning a 64-bit value
        /// needs an explicit cast that can overflow.
        /// </summary>
        public int RealDoUserID
        {
            get { return _RealDoUserID; }
            set { _RealDoUserID = value; }
        }

        /// <summary>
        /// 合同号
        /// </summary>
        private string _ContractNo;
        public string ContractNo
        {
            get { return _ContractNo; }
            set { _ContractNo = value; }
        }

        /// <summary>
        /// 应收合同号
        /// </summary>
        private string _dContractNo;
        /// <summary>
        /// Separate from ContractNo; each is set on its own, and nothing copies one into the other
        /// or checks that they match.
        /// </summary>
        public string dContractNo
        {
            get { return _dContractNo; }
            set { _dContractNo = value; }
        }

        /// <summary>
        /// 收费金额
        /// </summary>
        private decimal _PayAmount;
        /// <summary>
        /// PayAmount and PreAmount are independent decimals; nothing checks one against the other
        /// or against any billed amount.
        /// </summary>
        public decimal PayAmount
        {
            get { return _PayAmount; }
            set { _PayAmount = value; }
        }

        /// <summary>
        /// 应收账单号
        /// </summary>
        private string _BillNo;
        public string BillNo
        {
            get { return _BillNo; }
            set { _BillNo = value; }
        }

        /// <summary>
        /// 支付日期
        /// </summary>
        private string _PayDate;
        /// <summary>
        /// Text rather than DateTime, so no format or time zone is enforced.
        /// </summary>
        public string PayDate
        {
            get { return _PayDate; }
            set { _PayDate = value; }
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
        /// 预存金额
        /// </summary>
        private decimal _PreAmount;
        public decimal PreAmount
        {
            get { return _PreAmount; }
            set { _PreAmount = value; }
        }

        /// <summary>
        /// 凭证种类
        /// </summary>
        private string _SquareTypeID;
        /// <summary>
        /// Typed as a string despite the ID suffix, so a numeric code is held as text and compares
        /// as text.
        /// </summary>
        public string SquareTypeID
        {
            get { return _SquareTypeID; }
            set { _SquareTypeID = value; }
        }

        private int _UsingDBAccess;
        /// <summary>
        /// No summary is given; an int defaulting to 0 with no values defined here.
        /// </summary>
        public int UsingDBAccess
        {
            get { return _UsingDBAccess; }
            set { _UsingDBAccess = value; }
        }

        /// <summary>
        /// 小区简称
        /// </summary>
        private string _PrecinctShortName;
        public string PrecinctShortName
        {
            get { return _PrecinctShortName; }
            set { _PrecinctShortName = value; }
        }

        /// <summary>
        /// 费用项ID集合字符串 多个用","隔开
        /// </summary>
        private string _ChargeDetailIDList;
        /// <summary>
        /// For example, "101,102" split on ',' gives two pieces, an empty string gives a single
        /// empty piece, and an unset (null) value throws on Split.
        /// </summary>
        public string ChargeDetailIDList
        {
            get { return _ChargeDetailIDList; }
            set { _ChargeDetailIDList = value; }
        }

        /// <summary>
        /// 区域ID
        /// </summary>
        private string _DBID;
        /// <summary>
        /// A string here but an int in the other two classes; int.Parse turns "3" into 3 and throws
        /// for null or non-numeric text.
        /// </summary>
        public string DBID
        {
            get { return _DBID; }
            set { _DBID = value; }
        }

        /// <summary>
        /// 订单编号
        /// </summary>
        private string _OutTradeNo;
        /// <summary>
        /// Stored as given; the class does not check that it is unique.
        /// </summary>
        public string OutTradeNo
        {
            get { return _OutTradeNo; }
            set { _OutTradeNo = value; }
        }

        /// <summary>
        /// 订单描述
        /// </summary>
        private string _PayRemark;
        public string PayRemark
        {
            get { return _PayRemark; }
            set { _PayRemark = value; }
        }

        /// <summary>
        /// 第三方交易数据
        /// </summary>
        private string _ThirdTransData;
        /// <summary>
        /// Kept as one raw string; no parsing or structure is applied, so readers must interpret
        /// its content themselves.
        /// </summary>
        public string ThirdTransData
        {
            get { return _ThirdTransData; }
            set { _ThirdTransData = value; }
        }

        /// <summary>
        ///收款渠道
        /// </summary>
        private int _PayChannel;
        /// <summary>
        /// Integer code with no enumeration or range check.
        /// </summary>
        public int PayChannel
        {
            get { return _PayChannel; }
            set { _PayChannel = value; }
        }

        /// <summary>
        ///房间ID
        /// </summary>
        private Int64 _HouseID;
        public Int64 HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        private int _IsInputBill;
        /// <summary>
        /// No summary is given; any integer is accepted and the default is 0.
        /// </summary>
        public int IsInputBill
        {
            get { return _IsInputBill; }
            set { _IsInputBill = value; }
        }

        /// <summary>
        ///数据身份证
        /// </summary>
        private string _MainDataCode;
        public string MainDataCode
        {
            get { return _MainDataCode; }
            set { _MainDataCode = value; }
        }
        /// <summary>
        /// 折扣
        /// </summary>
        private decimal _Discount;
        /// <summary>
        /// Decimal discount value with no range check, so values above 1 or below 0 are stored as
        /// given.
        /// </summary>
        public decimal Discount
        {
            get { return _Discount; }
            set { _Discount = value; }
        }
        /// <summary>
        /// 折扣类型
        /// </summary> 
        private int _DiscountType; 
        /// <summary>
        /// An integer code, unlike the text DiscountTypeName in ResultChargeEntity.
        /// </summary>
        public int DiscountType
        {
            get { return _DiscountType; }
            set { _DiscountType = value; }
        }
        /// <summary>
        /// PayBankName发卡行
        /// </summary>
        private string _PayBankName;
        public string PayBankName
        {
            get { return _PayBankName; }
            set { _PayBankName = value; }
        }
        /// <summary>
        /// PayBankNo银行卡卡号
        /// </summary>
        private string _PayBankNo;
        /// <summary>
        /// A string, so every character, including leading zeros, is kept exactly as assigned.
        /// </summary>
        public string PayBankNo
        {
            get { return _PayBankNo; }
            set { _PayBankNo = value; }
        }
        /// <summary>
        ///滞纳金优惠比例
        /// </summary>
        private decimal _DelayDiscount;
        /// <summary>
        /// Only stored; nothing in this class applies it to PayAmount or to any other amount.
        /// </summary>
        public decimal DelayDiscount
        {
            get { return _DelayDiscount; }
            set { _DelayDiscount = value; }
        }
        /// <summary>
        ///数据来源
        /// </summary>
        private string _DataType;
        /// <summary>
        /// Free text with no set of allowed values defined here.
        /// </summary>
        public string DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }
    }
}
