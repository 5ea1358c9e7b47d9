/*
 * Carries the full detail of one charge order as a flat result object. It covers house, customer
 * and operator identity, the charge item and its tax rate, amounts and dates, payment channel
 * data, invoice data and a delivery address. All backing fields are declared together at the top,
 * and each property below reads and writes only its own field, with no validation, conversion or
 * computed value. Unset members keep their defaults: 0 for numbers and null for strings, so an
 * unset id reads back as 0.
 */
namespace SydeBex.Entity.Charge
{
    public class ResultChargeOrderDetailEntity
    {
        /// <summary>
        /// IsBill and OrderStatus are plain ints. The 0|1 values in their summaries are not
        /// enforced, so any other int is stored and returned unchanged.
        /// </summary>
        private int _IsBill;
        /// <summary>
        /// ShouldChargeDate is a string, like every date and time in this class. No parsing or
        /// format check happens, so an empty or malformed value is kept as is.
        /// </summary>
        private string _ShouldChargeDate;
        private int _OrderStatus;
        private long _HouseID;
        private string _HouseName;
        /// <summary>
        /// CustomerID is a long here, whereas ChargeOrderListEntity.CustomerID is a string, so the
        /// two need converting when values move between them.
        /// </summary>
        private long _CustomerID;
        private string _CustomerName;
        private string _OrderNo;
        private long _UserID;
        private string _UserName;
        private long _ChargeItemID;
        private string _ChargeItemName;
        /// <summary>
        /// TaxRate is a decimal with no range check, and this class never applies it to OrderAmount
        /// or to any other amount.
        /// </summary>
        private decimal _TaxRate;
        private string _ChargeRemark;
        /// <summary>
        /// OrderAmount and PaidChargeSum are independent decimals. Nothing here computes one from
        /// the other, compares them or derives a remaining balance.
        /// </summary>
        private decimal _OrderAmount;
        private decimal _PaidChargeSum;
        /// <summary>
        /// OrderTime and OrderPayTime are strings, so comparing or sorting them is a text
        /// comparison unless they are parsed first.
        /// </summary>
        private string _OrderTime;
        private string _OrderPayTime;
        private string _OrderAddress;
        /// <summary>
        /// CalcStartDate and CalcEndDate are stored independently, and an end earlier than the
        /// start is not rejected.
        /// </summary>
        private string _CalcStartDate;
        private string _CalcEndDate;
        private string _PayTypeName;
        /// <summary>
        /// UseDegrees is a decimal kept alongside the amounts, but it is not multiplied into them
        /// or checked against them here.
        /// </summary>
        private decimal _UseDegrees;
        private string _PrecinctShortName;
        private string _ContractNo;
        /// <summary>
        /// BillTitle, BillEnding1 and BillEnding2 are free text with no length or content check.
        /// </summary>
        private string _BillTitle;
        private string _BillEnding1;
        private string _BillEnding2;
        private string _Remark;
        /// <summary>
        /// BillNum, BillPDFUrl, BillJPGUrl and BillJPG match ResultBillInfoEntity by name and
        /// string type, so bill results can be copied into this object field by field.
        /// </summary>
        private string _BillNum;
        /// <summary>
        /// PayType is an int and PayTypeName is a separate string. Neither is derived from the
        /// other, so both must be set for them to agree.
        /// </summary>
        private int _PayType;
        private string _BillPDFUrl;
        private string _BillJPGUrl;
        private string _BillJPG;
        /// <summary>
        /// TransSerial, ThirdTransData, ChannelType, PayOrderID and TransID are all stored as
        /// opaque strings. This class does not parse ThirdTransData or relate these ids to one
        /// another.
        /// </summary>
        private string _TransSerial;
        private string _ThirdTransData;
        private string _ChannelType;
        private string _PayOrderID;
        private string _TransID;
        /// <summary>
        /// CustomerAddressPhone, CustomerBankAccount and CustomerTaxCode are held as unchecked
        /// strings, so an empty or null value is returned as set.
        /// </summary>
        private string _CustomerAddressPhone;
        private string _CustomerBankAccount;
        private string _CustomerTaxCode;
        private string _BillRise;
        private string _BillRemark;
        private string _PreSaleNo;
        private string _CustomerCode;
        /// <summary>
        /// CW_Code and CW_CompanyCode are plain strings, set and read without checks.
        /// </summary>
        private string _CW_Code;
        private string _CW_CompanyCode;
        private int _OrderType;
        /// <summary>
        /// DBID is an int here, but a string in DeleteChargeDetailEntity and ProjectIncomeEntity.
        /// Copying it across needs a conversion, and a non-numeric string cannot be held here.
        /// </summary>
        private int _DBID;
        /// <summary>
        /// KPRUserName and FHRUserName are independent strings, each set on its own.
        /// </summary>
        private string _KPRUserName;
        private string _FHRUserName;
        /// <summary>
        /// IsCanBill is separate from IsBill, and this class does not keep the two ints consistent,
        /// so an object can hold IsBill 1 with IsCanBill 0, or the reverse.
        /// </summary>
        private int _IsCanBill;
        /// <summary>
        /// ChargeID is distinct from ChargeItemID and OrderNo, and each is assigned on its own.
        /// </summary>
        private long _ChargeID;
        private string _TDYSName;
        /// <summary>
        /// ProvinceCode, CityCode and CountryCode are stored as separate strings, and Address is
        /// not built from them here.
        /// </summary>
        private string _ProvinceCode;
        private string _CityCode;
        private string _CountryCode;
        private string _Address;
        /// <summary>
        /// ChargeRoundType and Mantissa are only stored; OrderAmount is never rounded by this
        /// class. For example, with OrderAmount 10.256, ChargeRoundType 0 and Mantissa 2,
        /// OrderAmount still reads back as 10.256.
        /// </summary>
        private int _ChargeRoundType;
        /// <summary>
        /// Mantissa accepts any int, including negative values, with no check.
        /// </summary>
        private int _Mantissa;
        /// <summary>
        /// DzID is a long that defaults to 0 when unset.
        /// </summary>
        private long _DzID;
        /// <summary>
        /// ChargeCustomerName is a separate string from CustomerName, and this class copies neither
        /// into the other.
        /// </summary>
        private string _ChargeCustomerName;
        /// <summary>
        /// FileID has the same name and long type as SaveOrderFileIDEntity.FileID, so it copies
        /// across directly.
        /// </summary>
        private long _FileID;
        /// <summary>
        /// Email and MobilePhone are stored without format checks, so an empty or malformed value
        /// is returned as set.
        /// </summary>
        private string _Email;
        private string _MobilePhone;
        /// <summary>
        /// 是否开票 0|1
        /// </summary>
        public int IsBill
        {
            get { return _IsBill; }
            set { _IsBill = value; }
        }
        /// <summary>
        /// 账单日期
        /// </summary>
        public string ShouldChargeDate
        {
            get { return _ShouldChargeDate; }
            set { _ShouldChargeDate = value; }
        }
        /// <summary>
        /// 缴费状态 0|1
        /// </summary>
        public int OrderStatus
        {
            get { return _OrderStatus; }
            set { _OrderStatus = value; }
        }
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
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
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }
        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderNo
        {
            get { return _OrderNo; }
            set { _OrderNo = value; }
        }
        /// <summary>
        /// 人员ID
        /// </summary>
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        /// <summary>
        /// 收费项目ID
        /// </summary>
        public long ChargeItemID
        {
            get { return _ChargeItemID; }
            set { _ChargeItemID = value; }
        }
        /// <summary>
        /// 收费项目名称
        /// </summary>
        public string ChargeItemName
        {
            get { return _ChargeItemName; }
            set { _ChargeItemName = value; }
        }
        /// <summary>
        /// 税率
        /// </summary>
        public decimal TaxRate
        {
            get { return _TaxRate; }
            set { _TaxRate = value; }
        }
        /// <summary>
        /// 费用账单备注
        /// </summary>
        public string ChargeRemark
        {
            get { return _ChargeRemark; }
            set { _ChargeRemark = value; }
        }
        public decimal OrderAmount
        {
            get { return _OrderAmount; }
            set { _OrderAmount = value; }
        }
        public decimal PaidChargeSum
        {
            get { return _PaidChargeSum; }
            set { _PaidChargeSum = value; }
        }
        public string OrderTime
        {
            get { return _OrderTime; }
            set { _OrderTime = value; }
        }
        public string OrderPayTime
        {
            get { return _OrderPayTime; }
            set { _OrderPayTime = value; }
        }
        public string OrderAddress
        {
            get { return _OrderAddress; }
            set { _OrderAddress = value; }
        }
        public string CalcStartDate
        {
            get { return _CalcStartDate; }
            set { _CalcStartDate = value; }
        }
        public string CalcEndDate
        {
            get { return _CalcEndDate; }
            set { _CalcEndDate = value; }
        }
        public string PayTypeName
        {
            get { return _PayTypeName; }
            set { _PayTypeName = value; }
        }
        public decimal UseDegrees
        {
            get { return _UseDegrees; }
            set { _UseDegrees = value; }
        }
        public string PrecinctShortName
        {
            get { return _PrecinctShortName; }
            set { _PrecinctShortName = value; }
        }
        public string ContractNo
        {
            get { return _ContractNo; }
            set { _ContractNo = value; }
        }
        public string BillTitle
        {
            get { return _BillTitle; }
            set { _BillTitle = value; }
        }
        public string BillEnding1
        {
            get { return _BillEnding1; }
            set { _BillEnding1 = value; }
        }
        public string BillEnding2
        {
            get { return _BillEnding2; }
            set { _BillEnding2 = value; }
        }
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        public string BillNum
        {
            get { return _BillNum; }
            set { _BillNum = value; }
        }
        public int PayType
        {
            get { return _PayType; }
            set { _PayType = value; }
        }
        public string BillPDFUrl
        {
            get { return _BillPDFUrl; }
            set { _BillPDFUrl = value; }
        }
        public string BillJPGUrl
        {
            get { return _BillJPGUrl; }
            set { _BillJPGUrl = value; }
        }
        public string BillJPG
        {
            get { return _BillJPG; }
            set { _BillJPG = value; }
        }
        public string TransSerial
        {
            get { return _TransSerial; }
            set { _TransSerial = value; }
        }
        public string ThirdTransData
        {
            get { return _ThirdTransData; }
            set { _ThirdTransData = value; }
        }
        public string ChannelType
        {
            get { return _ChannelType; }
            set { _ChannelType = value; }
        }
        public string PayOrderID
        {
            get { return _PayOrderID; }
            set { _PayOrderID = value; }
        }
        public string TransID
        {
            get { return _TransID; }
            set { _TransID = value; }
        }
        public string CustomerAddressPhone
        {
            get { return _CustomerAddressPhone; }
            set { _CustomerAddressPhone = value; }
        }
        public string CustomerBankAccount
        {
            get { return _CustomerBankAccount; }
            set { _CustomerBankAccount = value; }
        }
        public string CustomerTaxCode
        {
            get { return _CustomerTaxCode; }
            set { _CustomerTaxCode = value; }
        }
        public string BillRise
        {
            get { return _BillRise; }
            set { _BillRise = value; }
        }
        public string BillRemark
        {
            get { return _BillRemark; }
            set { _BillRemark = value; }
        }
        /// <summary>
        /// 记录预售编码
        /// </summary>
        public string PreSaleNo
        {
            get { return _PreSaleNo; }
            set { _PreSaleNo = value; }
        }

        public string CustomerCode
        {
            get { return _CustomerCode; }
            set { _CustomerCode = value; }
        }

        public string CW_Code
        {
            get { return _CW_Code; }
            set { _CW_Code = value; }
        }

        public string CW_CompanyCode
        {
            get { return _CW_CompanyCode; }
            set { _CW_CompanyCode = value; }
        }

        public int OrderType
        {
            get { return _OrderType; }
            set { _OrderType = value; }
        }

        /// <summary>
        /// 数据库ID
        /// </summary>
        public int DBID
        {
            get { return _DBID; }
            set { _DBID = value; }
        }


        /// <summary>
        /// 开票人
        /// </summary>
        public string KPRUserName
        {
            get { return _KPRUserName; }
            set { _KPRUserName = value; }
        }

        /// <summary>
        /// 复核人
        /// </summary>
        public string FHRUserName
        {
            get { return _FHRUserName; }
            set { _FHRUserName = value; }
        }

        /// <summary>
        /// 是否可开票
        /// </summary>
        public int IsCanBill
        {
            get { return _IsCanBill; }
            set { _IsCanBill = value; }
        }

        /// <summary>
        /// 应收ID
        /// </summary>
        public long ChargeID
        {
            get { return _ChargeID; }
            set { _ChargeID = value; }
        }

        /// <summary>
        /// 特定要素名称
        /// </summary>
        public string TDYSName
        {
            get { return _TDYSName; }
            set { _TDYSName = value; }
        }
        /// <summary>
        /// 省
        /// </summary>
        public string ProvinceCode
        {
            get { return _ProvinceCode; }
            set { _ProvinceCode = value; }
        }
        /// <summary>
        /// 市
        /// </summary>
        public string CityCode
        {
            get { return _CityCode; }
            set { _CityCode = value; }
        }
        /// <summary>
        /// 区
        /// </summary>
        public string CountryCode
        {
            get { return _CountryCode; }
            set { _CountryCode = value; }
        }
        /// <summary>
        /// 收取地址
        /// </summary>
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        /// <summary>
        /// 费用收取取整方式0四舍五入1进位2舍去
        /// </summary>
        public int ChargeRoundType
        {
            get { return _ChargeRoundType; }
            set { _ChargeRoundType = value; }
        }

        /// <summary>
        /// 费用收取小数位数
        /// </summary>
        public int Mantissa
        {
            get { return _Mantissa; }
            set { _Mantissa = value; }
        }

        /// <summary>
        /// 对账单ID
        /// </summary>
        public long DzID
        {
            get { return _DzID; }
            set { _DzID = value; }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string ChargeCustomerName
        {
            get { return _ChargeCustomerName; }
            set { _ChargeCustomerName = value; }
        }

        /// <summary>
        /// 附件ID
        /// </summary>
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }

        /// <summary>
        /// 客户邮箱
        /// </summary>
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }
        /// <summary>
        /// 手机
        /// </summary>
        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }
    }
}
