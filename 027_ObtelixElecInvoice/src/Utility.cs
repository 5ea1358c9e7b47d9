using System.Collections.Generic;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 金税设备ND5000请求公共参数
    /// </summary>
    public class HouseTaxInfo
    {
        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// 税号
        /// </summary>
        public string TaxNo { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string LinkPhone { get; set; }

        /// <summary>
        /// 银行名称
        /// </summary>
        public string BankName { get; set; }

        /// <summary>
        /// 银行账户
        /// </summary>
        public string BankNo { get; set; }

        /// <summary>
        /// 百旺IP
        /// </summary>
        public string AppIPAddress { get; set; }

        /// <summary>
        /// 应用ID
        /// </summary>
        public string AppID { get; set; }

        /// <summary>
        /// 应用Key
        /// </summary>
        public string AppKey { get; set; }

        /// <summary>
        /// Invoice number and code are strings, which keeps any leading zeros.
        /// </summary>
        public string BillNum { get; set; }

        public string BillCode { get; set; }

        /// <summary>
        /// The date is kept as a string, so its format is whatever the source supplies. No parsing
        /// happens here.
        /// </summary>
        public string BillDate { get; set; }

        /// <summary>
        /// The invoiced amount is decimal, which keeps cents exact.
        /// </summary>
        public decimal BillFund { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// The salt is stored beside UserName and Password as a plain string.
        /// </summary>
        public string UserSalt { get; set; }

        /// <summary>
        /// 开票设备号
        /// </summary>
        public string InvoiceTerminalCode { get; set; }

        /// <summary>
        /// 电子发票类型：0普票1专票
        /// </summary>
        public int DZTaxType { get; set; }

        /// <summary>
        /// These are the payee, reviewer and issuer names, kept as separate fields from
        /// KprUserName1 and KprUserName2.
        /// </summary>
        public string SKRUserName { get; set; }

        public string FHRUserName { get; set; }

        public string KPRUserName { get; set; }

        /// <summary>
        /// 发票额度（万元）
        /// </summary>
        public decimal NotTaxAmount { get; set; }

        /// <summary>
        /// 单品限额（元）
        /// </summary>
        public decimal Quota { get; set; }

        /// <summary>
        /// 部门编号
        /// </summary>
        public string AppDepartment { get; set; }

        /// <summary>
        /// 发票请求流水号
        /// </summary>
        public string Fpqqlsh { get; set; }

        /// <summary>
        /// 源订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// Token验证码
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// 刷新Token验证码
        /// </summary>
        public string RefreshToken { get; set; }

        /// <summary>
        /// 集团授权税号
        /// </summary>
        public string CharterId { get; set; }

        /// <summary>
        /// 电子发票类型
        /// </summary>
        public string dzfpType { get; set; }

        /// <summary>
        /// 电子发票授权ID
        /// </summary>
        public string dzfpURL { get; set; }

        /// <summary>
        /// 开票人1
        /// </summary>
        public string KprUserName1 { get; set; }

        /// <summary>
        /// 开票人1税号
        /// </summary>
        public string KprAccount1 { get; set; }

        /// <summary>
        /// 电子发票Token
        /// </summary>
        public string DzToken { get; set; }

        /// <summary>
        /// 开票人2
        /// </summary>
        public string KprUserName2 { get; set; }

        /// <summary>
        /// 开票人2税号
        /// </summary>
        public string KprAccount2 { get; set; }

        /// <summary>Issuing account 1 as "account_name" (KprAccount1 + "_" + KprUserName1), for the fully digital invoice.</summary>
        public string KpyUserName1 { get; set; }

        /// <summary>Issuing account 2 as "account_name" (KprAccount2 + "_" + KprUserName2).</summary>
        public string KpyUserName2 { get; set; }

        /// <summary>1 when the outlet gives up the discount on invoices (Wygl_System_TaxSetting.IsAbandoningDiscount).</summary>
        public int IsAbandoningDiscount { get; set; }

        /// <summary>The customer the invoice goes to.</summary>
        public long CustomerID { get; set; }

        /// <summary>The customer of the original invoice.</summary>
        public long YCustomerID { get; set; }

        /// <summary>The customer's kind (CustomerKind of the customer info).</summary>
        public int CustomerKind { get; set; }
    }

    /// <summary>
    /// 电子税务开票返回结果
    /// </summary>
    public class DZFPResponse
    {
        /// <summary>
        /// 返回码
        /// </summary>
        public int ReturnCode { get; set; }
        /// <summary>
        /// 返回信息
        /// </summary>
        public string ReturnMsg { get; set; }
        /// <summary>
        /// 发票代码
        /// </summary>
        public string BillCode { get; set; }
        /// <summary>
        /// 发票号码
        /// </summary>
        public string BillNum { get; set; }
        /// <summary>
        /// 发票类型
        /// </summary>
        public string BillType { get; set; }
        /// <summary>
        /// 发票日期
        /// </summary>
        public string BillDate { get; set; }
        /// <summary>
        /// 电子发票PDF文件URL
        /// </summary>
        public string BillPDFUrl { get; set; }
        /// <summary>
        /// 电子发票JPG文件URL
        /// </summary>
        public string BillJPGUrl { get; set; }
        /// <summary>
        /// 发票请求流水号
        /// </summary>
        public string FPQQLSH { get; set; }
    }


    /// <summary>
    /// 税友开票响应对象
    /// </summary>
    public class WHHZMResponse
    {
        /// <summary>
        /// The upper-case names follow the provider's keys. Renaming a property breaks name-based
        /// binding of that field.
        /// </summary>
        public string RETURNCODE { get; set; }
        public string RETURNMESSAGE { get; set; }
        /// <summary>
        /// These amounts are double, while BillFund in HouseTaxInfo is decimal. Converting between
        /// them can carry binary rounding.
        /// </summary>
        public double HJBHSJE { get; set; }
        public double HJSE { get; set; }
        public string KPRQ { get; set; }
        public string SSYF { get; set; }
        public string FP_DM { get; set; }
        public string FP_HM { get; set; }
        public string XHQDBZ { get; set; }

        /// <summary>
        /// This is a separate property from RETURNCODE. Each is bound only under its own key, so a
        /// check on one does not see the other.
        /// </summary>
        public string RETCODE { get; set; }

        public string FWMW { get; set; }

        public string JYM { get; set; }

        public string SZQM { get; set; }

        public string EWM { get; set; }

        public string PDF_URL { get; set; }
    }

    /// <summary>
    /// 税友签名响应结果集
    /// </summary>
    public class WHHZMSignResponse
    {
        /// <summary>
        /// This is the request serial number, the same value that HouseTaxInfo.Fpqqlsh and
        /// DZFPResponse.FPQQLSH carry.
        /// </summary>
        public string FPQQLSH { get; set; }

        public string FP_DM { get; set; }

        public string FP_HM { get; set; }

        /// <summary>
        /// The file content and the file link come in separate fields, so either one may be set
        /// without the other.
        /// </summary>
        public string PDF_FILE { get; set; }

        public string PDF_URL { get; set; }

        public string RETURNCODE { get; set; }

        public string RETURNMESSAGE { get; set; }
    }


    /// <summary>
    /// 查询总分机剩余票数响应结果集
    /// </summary>
    public class WHHZMRemainderResponse
    {

        /// <summary>
        /// 剩余发票的份数
        /// </summary>
        public string SYFPFS { get; set; }

        /// <summary>
        /// 返回码
        /// </summary>
        public string RETURNCODE { get; set; }

        /// <summary>
        /// 返回消息信息
        /// </summary>
        public string RETURNMSG { get; set; }

    }

    /// <summary>
    /// 填充网（太仓国税局开具发票） 申请开票的请求对象
    /// </summary>
    public class TCISDZFPRequest
    {
        public string xfnsrsbh { get; set; }
        public string gfnsrsbh { get; set; }
        public string gfmc { get; set; }
        public string gfyhmczh { get; set; }
        public string gfdzdh { get; set; }
        /// <summary>
        /// The invoice total is held as text. Formatting it, such as decimal places, is up to
        /// whoever fills the request.
        /// </summary>
        public string jehj { get; set; }
        /// <summary>
        /// spobj is a plain string, not a Spobj instance. Line items must be turned into text
        /// before they are assigned here.
        /// </summary>
        public string spobj { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public string wechat { get; set; }
        public string kpr { get; set; }
        public string skr { get; set; }
        public string fhr { get; set; }
        public string memo { get; set; }
        public string pkey { get; set; }
        public string type { get; set; }
        /// <summary>
        /// This is the only non-string field in the request, so a name-based serializer emits it as
        /// a number rather than quoted text.
        /// </summary>
        public int taxType { get; set; }

    }

    /// <summary>
    /// Each field is a string, so quantity, price, amount, rate and tax are carried as text. They
    /// are not validated or rounded here.
    /// </summary>
    public class Spobj
    {
        public string spmc { get; set; }
        public string spbm { get; set; }
        public string ggxh { get; set; }
        public string dw { get; set; }
        public string sl { get; set; }
        public string dj { get; set; }
        public string je { get; set; }
        public string slv { get; set; }
        public string se { get; set; }
    }

    /// <summary>
    /// 填充网（太仓国税局开具发票） 申请开票的响应对象
    /// </summary>
    public class TCISDZFPResponse
    {
        public string code { get; set; }
        public string message { get; set; }
        /// <summary>
        /// The @ prefix lets the C# keyword "object" be used as a property name. A name-based
        /// serializer sees it as "object", so keep the prefix rather than renaming the property.
        /// </summary>
        public ObjectResponse @object { get; set; }
        public ObjectResponse map { get; set; }
        public string url { get; set; }

    }
    public class ObjectResponse
    {
        public string id { get; set; }
        public string fpdm { get; set; }
        public string fphm { get; set; }
        public string kpr { get; set; }
        public string kprId { get; set; }
        public string nsrmc { get; set; }
        public string nsrsbh { get; set; }
        public string expires { get; set; }
        public string pkey { get; set; }
        public string url { get; set; }
        /// <summary>发票校验码</summary>
        public string fpjym { get; set; }
    }

    /// <summary>
    /// 填充网（太仓国税局开具发票） 查询红字发票的响应对象: the matching invoices in object.
    /// </summary>
    public class TCISDZFPRResponse
    {
        public string code { get; set; }
        public string message { get; set; }
        public List<ObjectResponse> @object { get; set; }
    }

    /// <summary>
    /// 填充网（太仓国税局开具发票） 开具红字发票的请求对象: the seller and the invoice to reverse.
    /// </summary>
    public class TCISDZFPRequestHz
    {
        public string nsrsbh { get; set; }
        public string fpdm { get; set; }
        public string fphm { get; set; }
        public string pkey { get; set; }
    }
}
