/*
 * Defines five plain data classes for charge-record and prepayment-balance queries: two shapes
 * that carry query inputs (QueryChargeResult, QueryChargePrePaymentSearch) and three that carry
 * results (ResultAlipayCharge, ResultChargeResult, ResultChargePrePaymentSearch). Every public
 * property is backed by its own private field, and its accessors only read or store that field,
 * with no validation, conversion or side effects. No class here references another. None declares
 * a constructor or field initializer, so an unset string member reads as null and an unset numeric
 * member reads as zero.
 */
namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 查询缴费记录--返回结果
    /// </summary>
    public class ResultAlipayCharge
    {
        /// <summary>
        /// 返回码
        /// </summary>
        private string _ReturnCode;
        /// <summary>
        /// 返回码
        /// </summary>
        public string ReturnCode
        {
            // The getter hands back the stored string exactly as set. Nothing maps or checks
            // return codes here, so null, an empty string or any unknown code reaches the caller
            // unchanged.
            get { return _ReturnCode; }
            set { _ReturnCode = value; }
        }
        /// <summary>
        /// BankBillNo is a string here and also a string in ResultChargeResult, so the value can be
        /// copied between the two classes directly without conversion.
        /// </summary>
        private string _BankBillNo;
        public string BankBillNo
        {
            get { return _BankBillNo; }
            set { _BankBillNo = value; }
        }
        /// <summary>
        /// SquareTypeID is a string in this class but an int in ResultChargeResult. Moving a value
        /// across needs a conversion: int.Parse("3") gives 3, while int.Parse on an empty or
        /// non-numeric string throws FormatException.
        /// </summary>
        private string _SquareTypeID;
        public string SquareTypeID
        {
            get { return _SquareTypeID; }
            set { _SquareTypeID = value; }
        }
        /// <summary>
        /// Unlike the request class QueryChargeResult, which also has a BillNo, this class leaves
        /// BillNo null until a caller assigns it.
        /// </summary>
        private string _BillNo;
        public string BillNo
        {
            get { return _BillNo; }
            set { _BillNo = value; }
        }
        /// <summary>
        /// Message is free text with no length limit or encoding rule applied by the setter.
        /// </summary>
        private string _Message;
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        /// <summary>
        /// BillNum, BillCode and the two URL members below are plain strings. They are neither
        /// trimmed nor checked for format, so a malformed address is stored as given.
        /// </summary>
        private string _BillNum;
        public string BillNum
        {
            get { return _BillNum; }
            set { _BillNum = value; }
        }
        private string _BillCode;
        public string BillCode
        {
            get { return _BillCode; }
            set { _BillCode = value; }
        }
        private string _BillJPGUrl;
        public string BillJPGUrl
        {
            get { return _BillJPGUrl; }
            set { _BillJPGUrl = value; }
        }
        /// <summary>
        /// The setter does not require the PDF and JPG addresses to be set together; either one may
        /// be null while the other holds a value.
        /// </summary>
        private string _BillPDFUrl;
        public string BillPDFUrl
        {
            get { return _BillPDFUrl; }
            set { _BillPDFUrl = value; }
        }
        /// <summary>
        /// TaxAmount is a decimal whose default is 0m. A result whose tax was never filled in
        /// therefore cannot be told apart from one with a real tax of zero.
        /// </summary>
        private decimal _TaxAmount;
        public decimal TaxAmount
        {
            get { return _TaxAmount; }
            set { _TaxAmount = value; }
        }
        /// <summary>
        /// Nothing ties NotTaxAmount, TaxAmount and BillFund together. If a caller needs one to
        /// equal the sum of the others, the caller must keep that rule itself, because each setter
        /// stores its value independently.
        /// </summary>
        private decimal _NotTaxAmount;
        public decimal NotTaxAmount
        {
            get { return _NotTaxAmount; }
            set { _NotTaxAmount = value; }
        }
        /// <summary>
        /// FpJym is a plain string with no format or length rule applied.
        /// </summary>
        private string _FpJym;
        public string FpJym
        {
            get { return _FpJym; }
            set { _FpJym = value; }
        }
        /// <summary>
        /// BillFund is a decimal here and in ResultChargeResult, so it can be copied across with no
        /// rounding. The money amounts in ResultChargeResult, by contrast, are strings.
        /// </summary>
        private decimal _BillFund;
        public decimal BillFund
        {
            get { return _BillFund; }
            set { _BillFund = value; }
        }
        /// <summary>
        /// UsedDate is kept as a string, not a DateTime. Its format is whatever the assigner
        /// supplies, and nothing here parses or checks it.
        /// </summary>
        private string _UsedDate;
        public string UsedDate
        {
            get { return _UsedDate; }
            set { _UsedDate = value; }
        }
        private string _BillType;
        public string BillType
        {
            get { return _BillType; }
            set { _BillType = value; }
        }
        private string _BillTitle;
        public string BillTitle
        {
            get { return _BillTitle; }
            set { _BillTitle = value; }
        }
        private string _BillStatus;
        public string BillStatus
        {
            get { return _BillStatus; }
            set { _BillStatus = value; }
        }
        /// <summary>
        /// IsInputBill is an int, and the setter accepts any int. A value such as 2 or -1 is stored
        /// as-is.
        /// </summary>
        private int _IsInputBill;
        public int IsInputBill
        {
            get { return _IsInputBill; }
            set { _IsInputBill = value; }
        }
        /// <summary>
        /// MainDataCode also appears in QueryChargeResult and ResultChargeResult, always as a
        /// string, so it can be passed between the three classes unchanged.
        /// </summary>
        private string _MainDataCode;
        public string MainDataCode
        {
            get { return _MainDataCode; }
            set { _MainDataCode = value; }
        }
    }
    /// <summary>
    /// 查询缴费记录--调用入参
    /// </summary>
    public class QueryChargeResult
    {
        /// <summary>
        /// 账单号
        /// </summary>
        private string _BillNo;
        /// <summary>
        /// 账单号
        /// </summary>
        public string BillNo
        {
            get { return _BillNo; }
            set { _BillNo = value; }
        }
        /// <summary>
        /// HouseID is a long with default 0. A request built without setting it carries 0, not a
        /// missing marker.
        /// </summary>
        private long _HouseID;
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        private string _HouseShortName;
        public string HouseShortName
        {
            get { return _HouseShortName; }
            set { _HouseShortName = value; }
        }
        private string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        /// <summary>
        /// The begin and end dates are strings, and nothing checks that begin precedes end. Ordinal
        /// string comparison matches date order only for a zero-padded, year-first layout. With an
        /// unpadded month, month 10 sorts before month 9 because '1' is less than '9'.
        /// </summary>
        private string _PayBeginDate;
        public string PayBeginDate
        {
            get { return _PayBeginDate; }
            set { _PayBeginDate = value; }
        }
        private string _PayEndDate;
        public string PayEndDate
        {
            get { return _PayEndDate; }
            set { _PayEndDate = value; }
        }
        /// <summary>
        /// RecordCount and CurIndex are held as strings rather than numbers. Any numeric use needs
        /// parsing, and int.Parse("") throws FormatException, so an empty value must be handled
        /// before conversion.
        /// </summary>
        private string _RecordCount;
        public string RecordCount
        {
            get { return _RecordCount; }
            set { _RecordCount = value; }
        }
        private string _CurIndex;
        public string CurIndex
        {
            get { return _CurIndex; }
            set { _CurIndex = value; }
        }
        /// <summary>
        /// 0 no 1 yes
        /// </summary>
        private int _UsingDBAccess;
        /// <summary>
        /// 0 no 1 yes
        /// </summary>
        public int UsingDBAccess
        {
            // The setter does not restrict the flag to the documented values. Any int, such as 2,
            // is stored and later returned as-is.
            get { return _UsingDBAccess; }
            set { _UsingDBAccess = value; }
        }
        private string _PrecinctShortName;
        public string PrecinctShortName
        {
            get { return _PrecinctShortName; }
            set { _PrecinctShortName = value; }
        }
        private string _CustomerName;
        public string CustomerName
        {
            // CustomerName is a string alongside the numeric CustomerID further down. The setters
            // do not keep the two in agreement.
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }
        /// <summary>
        /// 0 否，1是
        /// </summary>
        private int _IsAll;
        /// <summary>
        /// 0 否，1是
        /// </summary>
        public int IsAll
        {
            // As with UsingDBAccess, the setter does not enforce the 0/1 rule, so any other int
            // passes through unchanged.
            get { return _IsAll; }
            set { _IsAll = value; }
        }
        /// <summary>
        /// DBID is a string here and in QueryChargePrePaymentSearch, with no format check in either
        /// class.
        /// </summary>
        private string _DBID;
        public string DBID
        {
            get { return _DBID; }
            set { _DBID = value; }
        }
        private string _MainDataCode;
        public string MainDataCode
        {
            get { return _MainDataCode; }
            set { _MainDataCode = value; }
        }
        /// <summary>
        /// CustomerID, ServicesID and PrecinctID are longs defaulting to 0. A request that never
        /// sets them sends 0 for each.
        /// </summary>
        private long _CustomerID;
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        private long _ServicesID;
        public long ServicesID
        {
            get { return _ServicesID; }
            set { _ServicesID = value; }
        }
        private long _PrecinctID;
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
    }
    /// <summary>
    /// 查询缴费记录--返回结果
    /// </summary>
    public class ResultChargeResult
    {
        /// <summary>
        /// 账单号
        /// </summary>
        private string _BillNo;
        /// <summary>
        /// 账单号
        /// </summary>
        public string BillNo
        {
            // This BillNo is independent of the one in the request class. Filling the request does
            // not fill this result.
            get { return _BillNo; }
            set { _BillNo = value; }
        }
        /// <summary>
        /// 缴费时间
        /// </summary>
        private string _PayDate;
        /// <summary>
        /// 缴费时间
        /// </summary>
        public string PayDate
        {
            // PayDate is a string, so its format is fixed only by whoever assigns it.
            get { return _PayDate; }
            set { _PayDate = value; }
        }
        /// <summary>
        /// 企业账单号
        /// </summary>
        private string _BankBillNo;
        /// <summary>
        /// 企业账单号
        /// </summary>
        public string BankBillNo
        {
            get { return _BankBillNo; }
            set { _BankBillNo = value; }
        }
        /// <summary>
        /// 合同编号
        /// </summary>
        private string _ContractNo;
        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNo
        {
            get { return _ContractNo; }
            set { _ContractNo = value; }
        }
        /// <summary>
        /// 应缴日期
        /// </summary>
        private string _ShouldChargeDate;
        /// <summary>
        /// 应缴日期
        /// </summary>
        public string ShouldChargeDate
        {
            get { return _ShouldChargeDate; }
            set { _ShouldChargeDate = value; }
        }
        /// <summary>
        /// 费用项目名称
        /// </summary>
        private string _ChargeItemName;
        /// <summary>
        /// 费用项目名称
        /// </summary>
        public string ChargeItemName
        {
            get { return _ChargeItemName; }
            set { _ChargeItemName = value; }
        }
        /// <summary>
        /// 实缴金额
        /// </summary>
        private string _PayAmount;
        /// <summary>
        /// 实缴金额
        /// </summary>
        public string PayAmount
        {
            // PayAmount is a string, not a number, so arithmetic needs a parse first. For example,
            // "12.50" + "3.00" as strings gives "12.503.00", while decimal.Parse on each gives
            // 15.50.
            get { return _PayAmount; }
            set { _PayAmount = value; }
        }
        /// <summary>
        /// 预存金额
        /// </summary>
        private string _PreAmount;
        /// <summary>
        /// 预存金额
        /// </summary>
        public string PreAmount
        {
            // PreAmount is likewise a string amount and must be parsed before any sum or
            // comparison.
            get { return _PreAmount; }
            set { _PreAmount = value; }
        }
        /// <summary>
        /// 账单日期
        /// </summary>
        private string _BillDate;
        /// <summary>
        /// 账单日期
        /// </summary>
        public string BillDate
        {
            get { return _BillDate; }
            set { _BillDate = value; }
        }
        /// <summary>
        /// Total is an int stored on each result object. The class itself does not count anything.
        /// </summary>
        private int _Total;
        public int Total
        {
            get { return _Total; }
            set { _Total = value; }
        }
        /// <summary>
        /// 缴费方式
        /// </summary>
        private string _PayTypeName;
        /// <summary>
        /// 缴费方式
        /// </summary>
        public string PayTypeName
        {
            get { return _PayTypeName; }
            set { _PayTypeName = value; }
        }
        private int _SquareTypeID;
        public int SquareTypeID
        {
            // SquareTypeID is an int here, so a default of 0 appears when nothing was assigned.
            // ResultAlipayCharge holds the same name as a string, which would be null in that
            // case.
            get { return _SquareTypeID; }
            set { _SquareTypeID = value; }
        }
        private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        /// <summary>
        /// 小区ID
        /// </summary>
        private long _PrecinctID;
        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID
        {
            // PrecinctID defaults to 0, and PrecinctName is not derived from it; each must be set
            // separately.
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        /// <summary>
        /// 小区名称
        /// </summary>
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
        /// 客户ID
        /// </summary>
        private long _CustomerID;
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        private string _CustomerName;
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }
        /// <summary>
        /// 房间ID
        /// </summary>
        private long _HouseID;
        /// <summary>
        /// 房间ID
        /// </summary>
        public long HouseID
        {
            // HouseID and HouseName are set independently, and nothing checks that the name
            // matches the ID.
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// 房间名称
        /// </summary>
        private string _HouseName;
        /// <summary>
        /// 房间名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        /// <summary>
        /// 费用项目ID
        /// </summary>
        private long _ChargeItemID;
        /// <summary>
        /// 费用项目ID
        /// </summary>
        public long ChargeItemID
        {
            // ChargeItemID is a long, while the ChargeItem and ChargeItemName members are strings
            // set on their own.
            get { return _ChargeItemID; }
            set { _ChargeItemID = value; }
        }
        /// <summary>
        /// 滞纳金
        /// </summary>
        private string _BillFines;
        /// <summary>
        /// 滞纳金
        /// </summary>
        public string BillFines
        {
            // BillFines is a string amount like PayAmount and PreAmount, so it must be parsed
            // before combining it with them.
            get { return _BillFines; }
            set { _BillFines = value; }
        }
        /// <summary>
        /// 账单支付状态
        /// </summary>
        private int _OrderStatus;
        /// <summary>
        /// 账单支付状态
        /// </summary>
        public int OrderStatus
        {
            // OrderStatus and ChargeType below are ints with no restricted range. Any value set is
            // returned as-is, and 0 appears when unset.
            get { return _OrderStatus; }
            set { _OrderStatus = value; }
        }
        /// <summary>
        /// 客户所在地址组成的费用项目
        /// </summary>
        private string _ChargeItem;
        /// <summary>
        /// 客户所在地址组成的费用项目
        /// </summary>
        public string ChargeItem
        {
            get { return _ChargeItem; }
            set { _ChargeItem = value; }
        }
        /// <summary>
        /// 费用类型
        /// </summary>
        private int _ChargeType;
        /// <summary>
        /// 费用类型
        /// </summary>
        public int ChargeType
        {
            get { return _ChargeType; }
            set { _ChargeType = value; }
        }
        /// <summary>
        /// 优惠金额-提前付款减免 形式欠费
        /// </summary>
        private string _DelayDisCount;
        /// <summary>
        /// 优惠金额-提前付款减免 形式欠费
        /// </summary>
        public string DelayDisCount
        {
            // DelayDisCount and DisCount are separate string amounts. No member combines them into
            // a total.
            get { return _DelayDisCount; }
            set { _DelayDisCount = value; }
        }
        /// <summary>
        /// 优惠金额
        /// </summary>
        private string _DisCount;
        /// <summary>
        /// 优惠金额
        /// </summary>
        public string DisCount
        {
            get { return _DisCount; }
            set { _DisCount = value; }
        }
        private string _MainDataCode;
        public string MainDataCode
        {
            get { return _MainDataCode; }
            set { _MainDataCode = value; }
        }
        /// <summary>
        /// 发票请求流水号（开票接口返回）
        /// </summary>
        private string _BillNum;
        /// <summary>
        /// 发票请求流水号（开票接口返回）
        /// </summary>
        public string BillNum
        {
            // BillNum, BillCode and the two file addresses that follow are plain strings, set with
            // no validation.
            get { return _BillNum; }
            set { _BillNum = value; }
        }
        /// <summary>
        /// 发票代码（非数电发票会返回此字段）
        /// </summary>
        private string _BillCode;
        /// <summary>
        /// 发票代码（非数电发票会返回此字段）
        /// </summary>
        public string BillCode
        {
            get { return _BillCode; }
            set { _BillCode = value; }
        }
        /// <summary>
        /// 电子发票PDF文件（开票接口返回）
        /// </summary>
        private string _BillPDFUrl;
        /// <summary>
        /// 电子发票PDF文件（开票接口返回）
        /// </summary>
        public string BillPDFUrl
        {
            get { return _BillPDFUrl; }
            set { _BillPDFUrl = value; }
        }
        /// <summary>
        /// 电子发票图片文件（开票接口返回）
        /// </summary>
        private string _BillJPGUrl;
        /// <summary>
        /// 电子发票图片文件（开票接口返回）
        /// </summary>
        public string BillJPGUrl
        {
            get { return _BillJPGUrl; }
            set { _BillJPGUrl = value; }
        }
        private string _BillTitle;
        public string BillTitle
        {
            get { return _BillTitle; }
            set { _BillTitle = value; }
        }
        /// <summary>
        /// BillFund is the only decimal amount in this class. It defaults to 0m, so an unset value
        /// reads as zero.
        /// </summary>
        private decimal _BillFund;
        public decimal BillFund
        {
            get { return _BillFund; }
            set { _BillFund = value; }
        }
        /// <summary>
        /// : 32 | 电子票
        /// </summary>
        private string _BillType;
        /// <summary>
        /// : 32 | 电子票
        /// </summary>
        public string BillType
        {
            // BillType is a string, so any test against it is an ordinal string comparison, not a
            // numeric one.
            get { return _BillType; }
            set { _BillType = value; }
        }
        private string _BillStatus;
        public string BillStatus
        {
            // BillStatus and UsedDate are strings with no enumeration or date parsing applied.
            get { return _BillStatus; }
            set { _BillStatus = value; }
        }
        private string _UsedDate;
        public string UsedDate
        {
            get { return _UsedDate; }
            set { _UsedDate = value; }
        }
        private long _ServicesID;
        public long ServicesID
        {
            // ServicesID is a long defaulting to 0, matching the type of the same member in
            // QueryChargeResult.
            get { return _ServicesID; }
            set { _ServicesID = value; }
        }
    }
    /// <summary>
    /// 预存查询
    /// </summary>
    public class QueryChargePrePaymentSearch
    {
        /// <summary>
        /// 房间ID
        /// </summary>
        private long _HouseID;
        /// <summary>
        /// 房间ID
        /// </summary>
        public long HouseID
        {
            // HouseID is a long here, as in the other classes, so it can be copied across without
            // conversion.
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// 房间名称
        /// </summary>
        private string _HouseName;
        /// <summary>
        /// 房间名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        /// <summary>
        /// This UsingDBAccess is an int with no doc comment and no range check. The setter stores
        /// any value.
        /// </summary>
        private int _UsingDBAccess;
        public int UsingDBAccess
        {
            get { return _UsingDBAccess; }
            set { _UsingDBAccess = value; }
        }
        private string _DBID;
        public string DBID
        {
            // DBID is a plain string that the setter stores unchanged.
            get { return _DBID; }
            set { _DBID = value; }
        }
        /// <summary>
        /// 客户ID
        /// </summary>
        private long _CustomerID;
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            // CustomerID and PrecinctID are longs whose default of 0 is sent if the caller never
            // sets them.
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        /// <summary>
        /// 小区ID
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
        private string _HouseShortName;
        public string HouseShortName
        {
            // HouseShortName is stored independently of HouseName and HouseID, and nothing checks
            // that they agree.
            get { return _HouseShortName; }
            set { _HouseShortName = value; }
        }
    }
    /// <summary>
    /// 预存查询-返回结果
    /// </summary>
    public class ResultChargePrePaymentSearch
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        private long _CustomerID;
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            // The result keys, CustomerID and ChargeItemID, are longs, while their names are
            // separate strings.
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        private string _CustomerName;
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }
        /// <summary>
        /// 费用项目ID
        /// </summary>
        private long _ChargeItemID;
        /// <summary>
        /// 费用项目ID
        /// </summary>
        public long ChargeItemID
        {
            get { return _ChargeItemID; }
            set { _ChargeItemID = value; }
        }
        /// <summary>
        /// 费用项目名称
        /// </summary>
        private string _ChargeItemName;
        /// <summary>
        /// 费用项目名称
        /// </summary>
        public string ChargeItemName
        {
            get { return _ChargeItemName; }
            set { _ChargeItemName = value; }
        }
        /// <summary>
        /// 余额
        /// </summary>
        private decimal _Balance;
        /// <summary>
        /// 余额
        /// </summary>
        public decimal Balance
        {
            // Balance is a decimal, so it keeps exact base-ten amounts: 0.1m + 0.2m is exactly
            // 0.3m.
            get { return _Balance; }
            set { _Balance = value; }
        }
        /// <summary>
        /// 冻结金额
        /// </summary>
        private decimal _FrozenHangSum;
        /// <summary>
        /// 冻结金额
        /// </summary>
        public decimal FrozenHangSum
        {
            // No member derives a figure from Balance and FrozenHangSum. Any combination is left
            // to the caller; for example, 100.00m - 30.00m gives exactly 70.00m.
            get { return _FrozenHangSum; }
            set { _FrozenHangSum = value; }
        }
        /// <summary>
        /// 房间ID
        /// </summary>
        private long _HouseID;
        /// <summary>
        /// 房间ID
        /// </summary>
        public long HouseID
        {
            // HouseID and HouseName in the result are set separately, and their defaults are 0 and
            // null when left unassigned.
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// 房间名称
        /// </summary>
        private string _HouseName;
        /// <summary>
        /// 房间名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
    }
}
