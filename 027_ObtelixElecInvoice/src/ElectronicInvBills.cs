/*
 * Plain data holders for an invoice-issuing request. An ElectronicInvRequest carries the
 * call-level appID, time and token, plus a list of ElectronicInvBills. Each bill carries buyer,
 * seller, signatory and total fields, plus its own list of ElectronicInvDetail lines. The classes
 * do no computing, validating or formatting. Every property is a bare get/set over a private
 * field, so values come back exactly as stored, and unset members keep their defaults: null for
 * strings and lists, 0 for the decimal totals and the int flags.
 */
using System.Collections.Generic;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Holds one call's credentials and the bills to issue. The bills property stays null until
    /// assigned, so a reader must check it before iterating.
    /// </summary>
    public class ElectronicInvRequest
    {
        private string _appID;
        private string _time;
        private string _token;
        private List<ElectronicInvBills> _bills;
        public string appID
        {
            set { _appID = value; }
            get { return _appID; }
        }
        public string time
        {
            // The time is kept as text; nothing here parses it or checks its format, so the caller
            // must supply it already formatted.
            set { _time = value; }
            get { return _time; }
        }
        public string token
        {
            // The token is stored exactly as passed in; no hashing or encoding happens in this
            // class.
            set { _token = value; }
            get { return _token; }
        }
        public List<ElectronicInvBills> bills
        {
            // The setter keeps the caller's list reference rather than a copy, so adding bills to
            // that list after assignment also changes this request.
            set { _bills = value; }
            get { return _bills; }
        }
    }
    /// <summary>
    /// 发票开票基本信息
    /// </summary>
    public class ElectronicInvBills
    {
        private string _billGuid;
        private string _billNo;
        private string _billType;
        private string _invType;
        private string _billSource;
        private string _bizDate;
        private string _buyName;
        private string _buyTaxNo;
        private string _buyBankAccount;
        private string _buyAddrTel;
        private string _buyEmail;
        private string _note;
        private string _sellName;
        private string _sellTaxNo;
        private string _sellAddrTel;
        private string _sellBankAccount;
        private string _goodsVersion;
        private string _cashier;
        private string _checker;
        private string _invoicer;
        /// <summary>
        /// These totals are separate stored values, not sums of the details, so callers must keep
        /// them in step with the detail lines themselves.
        /// </summary>
        private decimal _totalTaxAmount;
        private decimal _totalAmount;
        private decimal _totalAmountWithoutTax;
        private string _sourceInvCode;
        private string _sourceInvNo;
        private int _negativeFlag;
        private string _negNativeNo;
        private int _custConfirm;
        private List<ElectronicInvDetail> _details;

        /// <summary>
        /// 商户自定义guid（必须唯一）
        /// </summary>
        public string billGuid
        {
            // Uniqueness is not enforced here; two bills may carry the same value and both are
            // kept.
            set { _billGuid = value; }
            get { return _billGuid; }
        }

        /// <summary>
        /// 商户自定义单据编号
        /// </summary>
        public string billNo
        {
            set { _billNo = value; }
            get { return _billNo; }
        }
        /// <summary>
        /// 单据类型
        /// </summary>
        public string billType
        {
            set { _billType = value; }
            get { return _billType; }
        }
        /// <summary>
        /// 发票种类 01—普通发票 02—专用发票 11—普票（电子） 12—专票（电子） EL—卷票
        /// </summary>
        public string invType
        {
            // A plain string, so any code is accepted; it is not checked against the listed
            // values.
            set { _invType = value; }
            get { return _invType; }
        }
        /// <summary>
        /// 单据来源：1：PC；2：PDA
        /// </summary>
        public string billSource
        {
            set { _billSource = value; }
            get { return _billSource; }
        }
        /// <summary>
        /// 商户原单据生成日期
        /// </summary>
        public string bizDate
        {
            // Text, not a DateTime, so no parsing or time-zone handling happens in this class.
            set { _bizDate = value; }
            get { return _bizDate; }
        }
        /// <summary>
        /// 购方公司名或姓名，购方姓名
        /// </summary>
        public string buyName
        {
            set { _buyName = value; }
            get { return _buyName; }
        }
        /// <summary>
        /// 购方单位税号
        /// </summary>
        public string buyTaxNo
        {
            set { _buyTaxNo = value; }
            get { return _buyTaxNo; }
        }
        /// <summary>
        /// 购方开户行及账号
        /// </summary>
        public string buyBankAccount
        {
            set { _buyBankAccount = value; }
            get { return _buyBankAccount; }
        }
        /// <summary>
        /// 购方地址(单位名称+电话号码)
        /// </summary>
        public string buyAddrTel
        {
            set { _buyAddrTel = value; }
            get { return _buyAddrTel; }
        }
        /// <summary>
        /// 购方邮箱
        /// </summary>
        public string buyEmail
        {
            set { _buyEmail = value; }
            get { return _buyEmail; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string note
        {
            set { _note = value; }
            get { return _note; }
        }
        /// <summary>
        /// 销方单位名称
        /// </summary>
        public string sellName
        {
            set { _sellName = value; }
            get { return _sellName; }
        }
        /// <summary>
        /// 销方单位税号
        /// </summary>
        public string sellTaxNo
        {
            set { _sellTaxNo = value; }
            get { return _sellTaxNo; }
        }
        /// <summary>
        /// 销方单位地址+电话
        /// </summary>
        public string sellAddrTel
        {
            set { _sellAddrTel = value; }
            get { return _sellAddrTel; }
        }
        /// <summary>
        /// 销方开户行及账号
        /// </summary>
        public string sellBankAccount
        {
            set { _sellBankAccount = value; }
            get { return _sellBankAccount; }
        }
        /// <summary>
        /// 用户使用的“商品编码”版本
        /// </summary>
        public string goodsVersion
        {
            set { _goodsVersion = value; }
            get { return _goodsVersion; }
        }
        /// <summary>
        /// 收款人
        /// </summary>
        public string cashier
        {
            set { _cashier = value; }
            get { return _cashier; }
        }
        /// <summary>
        /// 复核人
        /// </summary>
        public string checker
        {
            set { _checker = value; }
            get { return _checker; }
        }
        /// <summary>
        /// 开票人
        /// </summary>
        public string invoicer
        {
            set { _invoicer = value; }
            get { return _invoicer; }
        }
        /// <summary>
        /// 总税额（明细税额相加）
        /// </summary>
        public decimal totalTaxAmount
        {
            // Decimal keeps base-ten amounts exact; for example, 0.1 + 0.2 sums to exactly 0.3,
            // unlike with double.
            set { _totalTaxAmount = value; }
            get { return _totalTaxAmount; }
        }
        /// <summary>
        /// 总金额（明细金额相加）
        /// </summary>
        public decimal totalAmount
        {
            set { _totalAmount = value; }
            get { return _totalAmount; }
        }
        /// <summary>
        /// 总金额（合计金额+税额）
        /// </summary>
        public decimal totalAmountWithoutTax
        {
            set { _totalAmountWithoutTax = value; }
            get { return _totalAmountWithoutTax; }
        }
        /// <summary>
        /// 原发票代码
        /// </summary>
        public string sourceInvCode
        {
            set { _sourceInvCode = value; }
            get { return _sourceInvCode; }
        }
        /// <summary>
        /// 原发票号码
        /// </summary>
        public string sourceInvNo
        {
            set { _sourceInvNo = value; }
            get { return _sourceInvNo; }
        }
        /// <summary>
        /// 负数发票标识 0：正票 1：负票
        /// </summary>
        public int negativeFlag
        {
            // Defaults to 0, so a bill left unset is a positive invoice by the doc comment's
            // listing. Per that comment, a negative one needs 1 here together with negNativeNo.
            set { _negativeFlag = value; }
            get { return _negativeFlag; }
        }
        /// <summary>
        /// 负数发票关联的票代码和发票号码或者billGuid（当negativeFlag=1时此字段需要填写）
        /// </summary>
        public string negNativeNo
        {
            // No check ties this to negativeFlag; it can be set or left null whatever that flag
            // holds.
            set { _negNativeNo = value; }
            get { return _negNativeNo; }
        }
        /// <summary>
        /// 客户是否允许确认 0:不允许 1:允许
        /// </summary>
        public int custConfirm
        {
            // Also defaults to 0, which the doc comment lists as not allowed, so permission must
            // be set to 1 explicitly.
            set { _custConfirm = value; }
            get { return _custConfirm; }
        }
        /// <summary>
        /// 电子发票开票明细信息
        /// </summary>
        public List<ElectronicInvDetail> details
        {
            // Same reference semantics as the request's bills: the stored list is the caller's own
            // object, and it is null until assigned.
            set { _details = value; }
            get { return _details; }
        }
    }
}
