/*
 * Plain data holders, each public get/set property backed by a private field, with no logic of
 * their own. HouseTaxInfo carries a precinct's invoicing settings: seller company and bank
 * details, connection values for an invoicing service, a decimal quota, issuer names and customer
 * identifiers. DZFPResponse holds the result of an online electronic invoice request. The three
 * WHHZM classes hold replies from an invoice machine interface for issuing, pushing an invoice and
 * querying the remaining count. Until they are set, strings are null and numbers are zero.
 */
namespace WyglClass.Charge
{
    /// <summary>
    /// 项目开票设置信息
    /// </summary>
    public class HouseTaxInfo
    {
        /// <summary>
        /// A long, so an unfilled instance reports precinct 0, and code that treats 0 as not found
        /// cannot tell that from a real precinct numbered 0.
        /// </summary>
        private long _PrecinctID;

        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        private string _CompanyName;

        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }

        /// <summary>
        /// A plain string with no length or format check; the setter stores any value, including
        /// null or an empty string.
        /// </summary>
        private string _TaxNo;

        public string TaxNo
        {
            get { return _TaxNo; }
            set { _TaxNo = value; }
        }

        private string _Address;

        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        private string _LinkPhone;

        public string LinkPhone
        {
            get { return _LinkPhone; }
            set { _LinkPhone = value; }
        }

        private string _BankName;

        public string BankName
        {
            get { return _BankName; }
            set { _BankName = value; }
        }

        private string _BankNo;

        public string BankNo
        {
            get { return _BankNo; }
            set { _BankNo = value; }
        }

        /// <summary>
        /// AppIPAddress, AppID, AppKey and AppDepartment are independent strings with no
        /// validation; an instance missing any of them still constructs and simply returns null for
        /// that property.
        /// </summary>
        private string _AppIPAddress;

        public string AppIPAddress
        {
            get { return _AppIPAddress; }
            set { _AppIPAddress = value; }
        }

        private string _AppID;

        public string AppID
        {
            get { return _AppID; }
            set { _AppID = value; }
        }

        private string _AppKey;

        public string AppKey
        {
            get { return _AppKey; }
            set { _AppKey = value; }
        }

        private string _AppDepartment;

        public string AppDepartment
        {
            get { return _AppDepartment; }
            set { _AppDepartment = value; }
        }

        /// <summary>
        /// Decimal, unlike the double amounts in WHHZMResponse, so 0.1m + 0.2m equals 0.3m exactly,
        /// whereas the same sum in double is 0.30000000000000004; comparisons against the quota
        /// stay exact only in decimal.
        /// </summary>
        private decimal _Quota;

        public decimal Quota
        {
            get { return _Quota; }
            set { _Quota = value; }
        }

        private string _InvoiceTerminalCode;

        public string InvoiceTerminalCode
        {
            get { return _InvoiceTerminalCode; }
            set { _InvoiceTerminalCode = value; }
        }

        private string _KPRUserName;

        public string KPRUserName
        {
            get { return _KPRUserName; }
            set { _KPRUserName = value; }
        }

        private string _SKRUserName;

        public string SKRUserName
        {
            get { return _SKRUserName; }
            set { _SKRUserName = value; }
        }

        private string _FHRUserName;

        public string FHRUserName
        {
            get { return _FHRUserName; }
            set { _FHRUserName = value; }
        }

        /// <summary>
        /// CustomerID, CustomerKind and YCustomerID are value types, so a settings record with no
        /// customer reads 0 for each rather than null.
        /// </summary>
        private long _CustomerID;

        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        private int _CustomerKind;

        public int CustomerKind
        {
            get { return _CustomerKind; }
            set { _CustomerKind = value; }
        }

        private long _YCustomerID;

        public long YCustomerID
        {
            get { return _YCustomerID; }
            set { _YCustomerID = value; }
        }

        private string _dzfpType;

        public string dzfpType
        {
            get { return _dzfpType; }
            set { _dzfpType = value; }
        }

        private string _dzfpURL;

        public string dzfpURL
        {
            get { return _dzfpURL; }
            set { _dzfpURL = value; }
        }

        private string _KpyUserName1;

        public string KpyUserName1
        {
            get { return _KpyUserName1; }
            set { _KpyUserName1 = value; }
        }

        private string _KpyUserName2;

        public string KpyUserName2
        {
            get { return _KpyUserName2; }
            set { _KpyUserName2 = value; }
        }

        private string _UserSalt;

        public string UserSalt
        {
            get { return _UserSalt; }
            set { _UserSalt = value; }
        }

        /// <summary>
        /// An int rather than a bool, so values other than 0 and 1 can be stored; a test written as
        /// != 0 and one written as == 1 disagree for a value such as 2.
        /// </summary>
        private int _IsAbandoningDiscount;

        public int IsAbandoningDiscount
        {
            get { return _IsAbandoningDiscount; }
            set { _IsAbandoningDiscount = value; }
        }

    }

    /// <summary>
    /// 线上电子发票开具返回值
    /// </summary>
    public class DZFPResponse
    {
        /// <summary>
        /// 状态码
        /// 99成功
        /// 13失败
        /// </summary>
        private int _ReturnCode;

        /// <summary>
        /// An int defaulting to 0, which is neither of the two status values listed above, so a
        /// response that was never filled in matches neither a success check nor a failure check.
        /// </summary>
        public int ReturnCode
        {
            get { return _ReturnCode; }
            set { _ReturnCode = value; }
        }

        private string _ReturnMsg;

        public string ReturnMsg
        {
            get { return _ReturnMsg; }
            set { _ReturnMsg = value; }
        }

        private string _BillCode;

        public string BillCode
        {
            get { return _BillCode; }
            set { _BillCode = value; }
        }

        /// <summary>
        /// BillCode and BillNum are strings, so leading zeros survive: 00012345 stays eight
        /// characters, where a numeric type would turn it into 12345.
        /// </summary>
        private string _BillNum;

        public string BillNum
        {
            get { return _BillNum; }
            set { _BillNum = value; }
        }

        private string _BillType;

        public string BillType
        {
            get { return _BillType; }
            set { _BillType = value; }
        }

        /// <summary>
        /// Kept as text with no parsing, so whatever format the source used is stored, for example
        /// the yyyy-MM-dd HH:mm:ss strings that TimestampToDate produces.
        /// </summary>
        private string _BillDate;

        public string BillDate
        {
            get { return _BillDate; }
            set { _BillDate = value; }
        }

        private string _BillPDFUrl;

        public string BillPDFUrl
        {
            get { return _BillPDFUrl; }
            set { _BillPDFUrl = value; }
        }

        private string _BillJPGUrl;

        public string BillJPGUrl
        {
            get { return _BillJPGUrl; }
            set { _BillJPGUrl = value; }
        }

    }






    /// <summary>
    /// 武汉航天中盈爱票机接口预开电子发票返回结构体
    /// </summary>
    public class WHHZMResponse
    {
        /// <summary>
        /// 是否失败 0 未失败  1失败
        /// </summary>

        private string _RETURNCODE;

        /// <summary>
        /// A string, so the check is against text: under the ordinal == comparison "0" equals "0"
        /// but not " 0", "00" or null.
        /// </summary>
        public string RETURNCODE
        {
            get { return _RETURNCODE; }
            set { _RETURNCODE = value; }
        }

        /// <summary>
        /// 失败原因
        /// </summary>

        private string _RETURNMESSAGE;

        public string RETURNMESSAGE
        {
            get { return _RETURNMESSAGE; }
            set { _RETURNMESSAGE = value; }
        }


        /// <summary>
        /// 合计不含税金额
        /// </summary>
        private double _HJBHSJE;

        /// <summary>
        /// HJBHSJE and HJSE are doubles, so amounts in binary floating point can carry tiny errors;
        /// 1.1 plus 2.2 gives 3.3000000000000003, so totals need rounding to cents before display
        /// or comparison.
        /// </summary>
        public double HJBHSJE
        {
            get { return _HJBHSJE; }
            set { _HJBHSJE = value; }
        }

        /// <summary>
        /// 合计税额
        /// </summary>
        private double _HJSE;

        public double HJSE
        {
            get { return _HJSE; }
            set { _HJSE = value; }
        }

        /// <summary>
        /// 开票日期
        /// </summary>
        private string _KPRQ;

        public string KPRQ
        {
            get { return _KPRQ; }
            set { _KPRQ = value; }
        }

        /// <summary>
        /// 实体行业
        /// </summary>
        private string _SSYF;

        public string SSYF
        {
            get { return _SSYF; }
            set { _SSYF = value; }
        }

        /// <summary>
        /// 发票代码
        /// </summary>
        private string _FP_DM;

        public string FP_DM
        {
            get { return _FP_DM; }
            set { _FP_DM = value; }
        }

        /// <summary>
        /// 发票号码
        /// </summary>
        private string _FP_HM;

        public string FP_HM
        {
            get { return _FP_HM; }
            set { _FP_HM = value; }
        }

        /// <summary>
        /// 0 :不是销货清单 1:是销货清单
        /// </summary>
        private string _XHQDBZ;

        public string XHQDBZ
        {
            get { return _XHQDBZ; }
            set { _XHQDBZ = value; }
        }

        /// <summary>
        /// 00：成功 其他失败
        /// </summary>
        private string _RETCODE;

        /// <summary>
        /// A separate field from RETURNCODE with its own text values; the listed success value has
        /// two characters, so a check against "0" would not match "00".
        /// </summary>
        public string RETCODE
        {
            get { return _RETCODE; }
            set { _RETCODE = value; }
        }

        /// <summary>
        /// 防伪码
        /// </summary>
        private string _FWMW;

        public string FWMW
        {
            get { return _FWMW; }
            set { _FWMW = value; }
        }

        /// <summary>
        /// 校验码
        /// </summary>
        private string _JYM;

        public string JYM
        {
            get { return _JYM; }
            set { _JYM = value; }
        }

        /// <summary>
        /// 数字签名
        /// </summary>
        private string _SZQM;

        public string SZQM
        {
            get { return _SZQM; }
            set { _SZQM = value; }
        }

        /// <summary>
        /// 二维码
        /// </summary>
        private string _EWM;

        public string EWM
        {
            get { return _EWM; }
            set { _EWM = value; }
        }

        private string _PDF_URL;

        public string PDF_URL
        {
            get { return _PDF_URL; }
            set { _PDF_URL = value; }
        }

    }

    /// <summary>
    /// 武汉航天中盈爱票机接口推送电子发票返回结构体
    /// </summary>
    public class WHHZMSignResponse
    {
        /// <summary>
        /// 发票流水号
        /// </summary>

        private string _FPQQLSH;

        public string FPQQLSH
        {
            get { return _FPQQLSH; }
            set { _FPQQLSH = value; }
        }

        /// <summary>
        /// 发票代码
        /// </summary>

        private string _FP_DM;

        public string FP_DM
        {
            get { return _FP_DM; }
            set { _FP_DM = value; }
        }

        /// <summary>
        /// 发票号码
        /// </summary>

        private string _FP_HM;

        public string FP_HM
        {
            get { return _FP_HM; }
            set { _FP_HM = value; }
        }

        /// <summary>
        /// 发票PDF(Base64)
        /// </summary>

        private string _PDF_FILE;

        /// <summary>
        /// The whole PDF as Base64 text, which Convert.FromBase64String turns back into bytes; each
        /// 3 bytes become 4 characters, so a 300 KB file arrives as about 400 KB of text held in
        /// memory at once.
        /// </summary>
        public string PDF_FILE
        {
            get { return _PDF_FILE; }
            set { _PDF_FILE = value; }
        }
        /// <summary>
        /// 发票下载URL
        /// </summary>

        private string _PDF_URL;

        public string PDF_URL
        {
            get { return _PDF_URL; }
            set { _PDF_URL = value; }
        }

        /// <summary>
        ///  响应码
        /// </summary>

        private string _RETURNCODE;

        public string RETURNCODE
        {
            get { return _RETURNCODE; }
            set { _RETURNCODE = value; }
        }
        /// <summary>
        /// 响应消息
        /// </summary>

        private string _RETURNMESSAGE;

        public string RETURNMESSAGE
        {
            get { return _RETURNMESSAGE; }
            set { _RETURNMESSAGE = value; }
        }

    }
    /// <summary>
    /// 武汉航天中盈爱票机接口剩余盘点数量接口返回结构体
    /// </summary>
    public class WHHZMRemainderResponse
    {
        /// <summary>
        /// 查询剩余开票份数
        /// </summary>

        private string _SYFPFS;

        /// <summary>
        /// The remaining count arrives as a string, so parse it before comparing; as text, "10"
        /// sorts before "9" in an ordinal comparison.
        /// </summary>
        public string SYFPFS
        {
            get { return _SYFPFS; }
            set { _SYFPFS = value; }
        }

        /// <summary>
        /// 状态码
        /// </summary>

        private string _RETURNCODE;

        public string RETURNCODE
        {
            get { return _RETURNCODE; }
            set { _RETURNCODE = value; }
        }
        /// <summary>
        /// 状态信息
        /// </summary>

        private string _RETURNMSG;

        /// <summary>
        /// Named RETURNMSG here but RETURNMESSAGE in the other two WHHZM classes, so code that maps
        /// reply fields by property name needs the right name for each class.
        /// </summary>
        public string RETURNMSG
        {
            get { return _RETURNMSG; }
            set { _RETURNMSG = value; }
        }


    }
}
