/*
 * Issues, queries and cancels electronic invoices through the Nuonuo open API (NuonuoSDK), and
 * records the outcome in the bill tables. The constructors hold the buyer details, and a non-empty
 * YFPHM turns an issue into a red (negative) invoice. Each method that calls the service first
 * copies the tax settings from a HouseTaxInfo into NNtaxnum, APPKey, APPSecret and access_token,
 * then calls unitMethod. unitMethod fetches and stores a token when none is held and loads the
 * server address. The issuing method reads charge rows from a stored procedure and turns them into
 * invoice lines and a remark. It saves a pending bill record, checks invoice stock, submits, polls
 * for the result and rewrites the record, and DoFailDzBill detaches the charges again on failure.
 */
using COSystemLib;
using COSystemLib.Base;
using Newtonsoft.Json;
using QiyuesuoSDK;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace Obtelix.ElecInvoice
{
    public class InvoiceNuonuoEnterprise
    {
        private static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        /// <summary>
        /// Runs once, when the type is initialised: the ConnectionString entry must exist in
        /// AppSettings, because calling ToString on a missing entry throws there and makes the
        /// whole type unusable.
        /// </summary>
        private static string ConnectionString = COSystemLib.Base.PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        /// <summary>
        /// A connection per instance, used only by the constructors to read the error-message
        /// parameter; every other database call goes through DataSource.
        /// </summary>
        private SqlConnection conn = new SqlConnection(ConnectionString);
        private static PublicTools t = new PublicTools();

        public string CustomerTaxCode; //购方税号
        public string CustomerAddressPhone; //购方地址电话
        public string CustomerBankAccount; //购方开户银行账号信息
        public string BillRemark; //备注信息
        public string MobilePhone; //购方手机
        public string YFPHM; //需要红冲的发票号码
        public string YFPDM; //需要红传的发票代码
        public string KPRUserName;
        public string FHRUserName;
        public string SKRUserName;
        public string Email = ""; //收票人邮箱

        /// <summary>
        /// Appended to the exception text whenever the Nuonuo billing call fails. The red-flush
        /// constructor never loads it, so its errors carry no suffix.
        /// </summary>
        public string skMessage = "";
        private string APPKey = string.Empty; //诺诺接口APPKey
        private string APPSecret = string.Empty; //诺诺接口APPSecret
        private string elec_ServerIP = string.Empty; //税控电子开票服务器地址
        /// <summary>
        /// Filled from the stored UserSalt before each call; when it is empty, unitMethod fetches a
        /// new token and writes it back with SaveToken.
        /// </summary>
        private string access_token = string.Empty; //诺诺接口access_token
        /// <summary>
        /// Shared by the calls within one method, so each request overwrites it just before
        /// sendPostSyncRequest; CancelInvoice uses a local of the same name instead.
        /// </summary>
        private string method = string.Empty; //诺诺方法名
        /// <summary>
        /// A GUID in dash-free form is exactly 32 hex characters, so the Substring keeps all of it.
        /// The value is fixed for the life of the instance and sent with every request it makes.
        /// </summary>
        private string senid = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);
        private string NNtaxnum = string.Empty; //开票税号
        /// <summary>
        /// Leaves KPRUserName, FHRUserName and SKRUserName null; the issuing method then falls back
        /// to the current user's name, or to "admin" when no user is logged in.
        /// </summary>
        public InvoiceNuonuoEnterprise()
        {
            YFPHM = "";
            YFPDM = "";
            CustomerTaxCode = "";
            CustomerAddressPhone = "";
            CustomerBankAccount = "";
            BillRemark = "";
            MobilePhone = "";
            // Parameter 3035200655, item 1, is read over the instance connection and later
            // appended to billing error messages.
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "3035200655", "1"); //中间业务_电子发票报错备注
        }

        /// <summary>
        /// The remark loses every space, tab, CR and LF, so "A B\r\nC" becomes "ABC"; a null Remark
        /// throws NullReferenceException from Replace.
        /// </summary>
        public InvoiceNuonuoEnterprise(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone)
        {
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = Remark.Replace(" ", "").Replace("\n", "").Replace("\t", "").Replace("\r", "");
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "3035200655", "1"); //中间业务_电子发票报错备注
        }

        /// <summary>
        /// Same as the eight-argument form, but also sets Email, which is sent to the service as
        /// the buyer's mailbox.
        /// </summary>
        public InvoiceNuonuoEnterprise(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone, string email)
        {
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = Remark.Replace(" ", "").Replace("\n", "").Replace("\t", "").Replace("\r", "");
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
            Email = email;
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "3035200655", "1"); //中间业务_电子发票报错备注
        }

        //发票冲红，红冲发票的信息
        public InvoiceNuonuoEnterprise(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount)
        {
            // With YFPHM non-empty, the issuing method negates every positive BillFund row, which
            // makes the request a red invoice (invoiceType "2") and replaces the remark with a
            // reference to YFPDM and YFPHM.
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = "";
        }

        #region 业主APP发票相关
        /// <summary>
        /// Builds a printable token offline, with no Nuonuo call: "01!code!number!fund" is
        /// AES-encrypted to hex with hti.AppKey and then RSA-encrypted with the embedded key. The
        /// result is framed as "taxNo!cipher!01"; for example BillCode "A", BillNum "7" and
        /// BillFund 10 give the plaintext "01!A!7!10".
        /// </summary>
        public string PrintInfo(string billUsedID)
        {
            HouseTaxInfo hti = new HouseTaxInfo();
            hti = t.GetHouseTaxSetting(billUsedID);
            string AppKey = hti.AppKey;
            string taxNo = hti.TaxNo;
            string BillCode = hti.BillCode;
            string BillNum = hti.BillNum;
            string BillFund = hti.BillFund.ToString();
            // The plaintext is logged both to the DB logger and to the system log before it is
            // encrypted.
            dbLog.LogMessage("发票打印申请请求:01!" + BillCode + "!" + BillNum + "!" + BillFund);
            t.InsertSystemLog("发票打印申请请求:01!" + BillCode + "!" + BillNum + "!" + BillFund);
            string origdata = "";
            origdata = "01!" + BillCode + "!" + BillNum + "!" + BillFund;
            origdata = COSystemLib.AES.EncryptAesToHex(origdata, AppKey);
            string encdata = RSAConverter.EncryptPublic(origdata, "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQClj0t1b+O5Cq06d0yp4qZHM3OhNSmoaArC6qAhehT/DB23F/CCUSFrQCjADhOvCq+xu4JcNGQ1kpjhKVNb642QPlSDJ04QM/+3mKcu/WKLDZ+3zQYvNY41pcjTyxtUT9ixaBx8OQQfOp+qiAYYBtE9T6WRLCrl1YN0drpDvFylyQIDAQAB");

            return taxNo + "!" + encdata + "!01";
        }
        #endregion
        /// <summary>
        /// Callers must assign NNtaxnum, APPKey, APPSecret and access_token first, because this
        /// method reads them and only validates them after the token step.
        /// </summary>
        public void unitMethod()
        {
            COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
            // The server address is read again on every call from parameter 3035200605, item 5, so
            // a change to the parameter takes effect on the next request.
            elec_ServerIP = spv.getParamValue("3035200605", "5");//税控电子开票服务器地址
            if (string.IsNullOrEmpty(access_token) || access_token == "")
            {
                string result = NuonuoSDK.NNOpenSDK.getMerchantToken(APPKey, APPSecret);
                // When the reply holds a token, only a fixed phrase is logged, so the token value
                // never reaches the logs; an error reply is logged in full.
                string logResult = result.Contains("access_token") ? "access_token已获取" : result;
                dbLog.LogMessage("返回accessToken请求:" + logResult);
                t.InsertSystemLog("返回accessToken请求:" + logResult);
                // Success is judged by a substring test on the raw reply, before any JSON parsing.
                // A reply without "access_token" ends the call with an exception, and nothing is
                // written to the database.
                if (result.Contains("access_token"))
                {
                    Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(result);
                    if (json["access_token"] != null)
                    {
                        access_token = COSystemLib.Base.PublicFuction.CNullToStr(json["access_token"]);
                        // Persists the token so that the next HouseTaxInfo lookup returns it as
                        // UserSalt, and later calls skip the fetch.
                        SaveToken(access_token);
                    }
                }
                else
                {
                    throw new Exception("诺诺接口获取access_token失败");
                }
            }
            // These checks run after the token step, so a token that is already stored lets the
            // call reach them without contacting the service.
            if (string.IsNullOrEmpty(elec_ServerIP))
            { throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]"); }
            if (string.IsNullOrEmpty(APPKey))
            { throw new Exception("未设置税控电子开票APPKey"); }
            if (string.IsNullOrEmpty(APPSecret))
            { throw new Exception("未设置税控电子开票APPSecret"); }
            if (string.IsNullOrEmpty(NNtaxnum))
            { throw new Exception("未设置税控电子开票开票税号NNtaxnum"); }
        }

        /// <summary>
        /// 查询已开电子发票的版式文件地址
        /// </summary>
        /// <param name="FPQQLSH">发票流水号</param>
        /// <param name="BillUsedID">发票ID</param>
        /// <returns></returns>
        public string FPCFDZDZPT(string FPQQLSH, long BillUsedID)
        {
            NNQueryElectricKpResult nrt = new NNQueryElectricKpResult();
            string returnstr = string.Empty;
            string postDate = string.Empty;
            HouseTaxInfo hti = new HouseTaxInfo();
            hti = t.GetHouseTaxSetting(BillUsedID);
            NNtaxnum = hti.TaxNo;
            APPKey = hti.UserName;
            APPSecret = hti.Password;
            access_token = hti.UserSalt;
            unitMethod();

            NNQueryElectricKp nd = new NNQueryElectricKp();
            List<string> ld = new List<string>();
            ld.Add(FPQQLSH);
            nd.isOfferInvoiceDetail = "0";
            nd.orderNos = ld;
            // The query object is serialised with its own property names, so it must match the
            // field names the service expects.
            postDate = Newtonsoft.Json.JsonConvert.SerializeObject(nd);
            method = "nuonuo.ElectronInvoice.queryInvoiceResult";
            returnstr = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, postDate.ToString());
            dbLog.LogMessage("电子发票查询开票返回:" + returnstr);
            t.InsertSystemLog("电子发票查询开票返回:" + returnstr);
            // Only result[0] is inspected, because the list holds the single order number sent
            // above.
            nrt = JsonConvert.DeserializeObject<NNQueryElectricKpResult>(returnstr);
            string pictureUrl = "";
            if (nrt.code == "E0000" && COSystemLib.Base.PublicFuction.CNullToStr(nrt.result[0].invoiceNo) != "")
            {
                pictureUrl = nrt.result[0].pictureUrl;
            }
            return pictureUrl;
        }

        #region 诺诺

        /// <summary>
        /// Detail line of a red-letter application, carried in
        /// invoice_red_apply.invoiceRedApplyDetails; Json.NET serialises the public property names
        /// as written.
        /// </summary>
        public class RedDetailList
        {
            private bool _favouredPolicyFlag;
            private string _goodsCode;
            private string _goodsCodeAbb;
            private string _goodsName;
            private string _specType;
            private string _taxAmount;
            private string _taxExcludedAmount;
            private string _taxRate;
            private string _unit;
            private bool _withTaxFlag;

            /// <summary>
            /// 优惠政策标识
            /// </summary>
            public bool favouredPolicyFlag
            {
                get { return _favouredPolicyFlag; }
                set { _favouredPolicyFlag = value; }
            }

            /// <summary>
            /// 商品税编码
            /// </summary>
            public string goodsCode
            {
                get { return _goodsCode; }
                set { _goodsCode = value; }
            }

            /// <summary>
            /// 商品税编码简称
            /// </summary>
            public string goodsCodeAbb
            {
                get { return _goodsCodeAbb; }
                set { _goodsCodeAbb = value; }
            }

            /// <summary>
            /// 商品名称
            /// </summary>
            public string goodsName
            {
                get { return _goodsName; }
                set { _goodsName = value; }
            }

            /// <summary>
            /// 规格型号
            /// </summary>
            public string specType
            {
                get { return _specType; }
                set { _specType = value; }
            }

            /// <summary>
            /// 开蓝票时，不含税金额=lineGoodsAmount
            /// 开红票时，不含税金额=−lineGoodsAmount
            /// 单位：元，精确到小数点后两位
            /// </summary>
            public string taxAmount
            {
                get { return _taxAmount; }
                set { _taxAmount = value; }
            }

            /// <summary>
            /// 开蓝票时，含税金额=lineGoodsAmount+lineGoodsTaxAmt
            /// 开红票时，含税金额=−(lineGoodsAmount+lineGoodsTaxAmt)
            /// lineGoodsTaxAmt是列表行税额，lineGoodsAmount是列表行金额
            /// 单位：元，精确到小数点后两位
            /// </summary>
            public string taxExcludedAmount
            {
                get { return _taxExcludedAmount; }
                set { _taxExcludedAmount = value; }
            }

            /// <summary>
            /// 税率
            /// </summary>
            public string taxRate
            {
                get { return _taxRate; }
                set { _taxRate = value; }
            }

            /// <summary>
            /// 单位
            /// </summary>
            public string unit
            {
                get { return _unit; }
                set { _unit = value; }
            }

            /// <summary>
            /// 含税标识
            /// </summary>
            public bool withTaxFlag
            {
                get { return _withTaxFlag; }
                set { _withTaxFlag = value; }
            }
        }

        /// <summary>
        /// Request envelope that pairs a request serial number (identity) with the red-letter
        /// application body in order.
        /// </summary>
        public class red_apply
        {
            private string _identity;
            private invoice_red_apply _order;

            /// <summary>
            /// 请求流水号,下同
            /// </summary>
            public string identity
            {
                get { return _identity; }
                set { _identity = value; }
            }

            /// <summary>
            /// 红字发票申请
            /// </summary>
            public invoice_red_apply order
            {
                get { return _order; }
                set { _order = value; }
            }
        }

        /// <summary>
        /// Request envelope for querying a red-letter application: identity plus a query_apply
        /// body.
        /// </summary>
        public class query_red_apply
        {
            private string _identity;
            private query_apply _order;

            /// <summary>
            /// 请求流水号,下同
            /// </summary>
            public string identity
            {
                get { return _identity; }
                set { _identity = value; }
            }

            /// <summary>
            /// 查询
            /// </summary>
            public query_apply order
            {
                get { return _order; }
                set { _order = value; }
            }
        }

        /// <summary>
        /// Query body that identifies an application by its bill number and the seller's tax
        /// number.
        /// </summary>
        public class query_apply
        {
            private string _billNo;
            private string _sellerTaxNo;

            /// <summary>
            /// 红字发票申请编号
            /// 最大长度：20
            /// </summary>
            public string billNo
            {
                get { return _billNo; }
                set { _billNo = value; }
            }

            /// <summary>
            /// 销方税号
            /// </summary>
            public string sellerTaxNo
            {
                get { return _sellerTaxNo; }
                set { _sellerTaxNo = value; }
            }
        }

        /// <summary>
        /// Body of a red-letter application: the original invoice's code, number and time, the
        /// seller and buyer, and the detail lines.
        /// </summary>
        public class invoice_red_apply
        {
            private string _invoiceLine;
            private string _billNo;
            private string _oriInvoiceCode;
            private string _oriInvoiceNumber;
            private string _billTime;
            private string _sellerTaxNo;
            private string _buyerTaxNo;
            private string _buyerName;
            private string _productOilFlag;
            private List<RedDetailList> _invoiceRedApplyDetails;

            /// <summary>
            /// 发票类型 p-增值税电子普通发票 c-电子专用发票 s-电子发票
            /// </summary>
            public string invoiceLine
            {
                get { return _invoiceLine; }
                set { _invoiceLine = value; }
            }

            /// <summary>
            /// 红字发票申请单号
            /// </summary>
            public string billNo
            {
                get { return _billNo; }
                set { _billNo = value; }
            }

            /// <summary>
            /// 原发票代码
            /// </summary>
            public string oriInvoiceCode
            {
                get { return _oriInvoiceCode; }
                set { _oriInvoiceCode = value; }
            }

            /// <summary>
            /// 原发票号码
            /// </summary>
            public string oriInvoiceNumber
            {
                get { return _oriInvoiceNumber; }
                set { _oriInvoiceNumber = value; }
            }

            /// <summary>
            /// 原蓝票开票时间
            /// </summary>
            public string billTime
            {
                get { return _billTime; }
                set { _billTime = value; }
            }

            /// <summary>
            /// 销方税号
            /// </summary>
            public string sellerTaxNo
            {
                get { return _sellerTaxNo; }
                set { _sellerTaxNo = value; }
            }

            /// <summary>
            /// 购买方税号
            /// </summary>
            public string buyerTaxNo
            {
                get { return _buyerTaxNo; }
                set { _buyerTaxNo = value; }
            }

            /// <summary>
            /// 购买方名称
            /// </summary>
            public string buyerName
            {
                get { return _buyerName; }
                set { _buyerName = value; }
            }

            /// <summary>
            /// 成品油标志 0-普通发票 1-成品油发票
            /// </summary>
            public string productOilFlag
            {
                get { return _productOilFlag; }
                set { _productOilFlag = value; }
            }

            /// <summary>
            /// 红票明细
            /// </summary>
            public List<RedDetailList> invoiceRedApplyDetails
            {
                get { return _invoiceRedApplyDetails; }
                set { _invoiceRedApplyDetails = value; }
            }
        }

        /// <summary>
        /// Response wrapper for an application query; status "0" means success, and data carries
        /// the application's state.
        /// </summary>
        public class QueryResponseObj
        {
            private string _status;
            private string _message;
            private QueryApplyData _data;

            /// <summary>
            /// 响应状态码：0  成功，1 请求参数有误，2 ERP系统错误， 10 操作失败
            /// </summary>
            public string status
            {
                get { return _status; }
                set { _status = value; }
            }

            /// <summary>
            /// 出错信息，如果响应状态码为0则消息为成功
            /// </summary>
            public string message
            {
                get { return _message; }
                set { _message = value; }
            }

            public QueryApplyData data
            {
                get { return _data; }
                set { _data = value; }
            }
        }

        /// <summary>
        /// Shape of the cancellation reply read by CancelInvoice, which treats code "E0000" as
        /// success and describe as the error text.
        /// </summary>
        public class NNCanceKpResult
        {
            private NNinvoiceId _result;
            private string _code;
            private string _describe;
            public string code
            {
                get { return _code; }
                set { _code = value; }
            }
            public string describe
            {
                get { return _describe; }
                set { _describe = value; }
            }
            public NNinvoiceId result
            {
                get { return _result; }
                set { _result = value; }
            }
        }

        /// <summary>
        /// Holds the invoiceId returned inside a cancellation reply.
        /// </summary>
        public class NNinvoiceId
        {
            private String _invoiceId;
            public string invoiceId
            {
                get { return _invoiceId; }
                set { _invoiceId = value; }
            }
        }

        /// <summary>
        /// State of a red-letter application; billStatus is a numeric code kept as a string, and
        /// billMessage explains the failure states.
        /// </summary>
        public class QueryApplyData
        {
            private string _billNo;
            private string _billInfoNo;
            private string _billStatus;
            private string _billMessage;

            /// <summary>
            /// 发票申请达到的编号
            /// </summary>
            public string billNo
            {
                get { return _billNo; }
                set { _billNo = value; }
            }

            /// <summary>
            /// 发票信息表编号
            /// </summary>
            public string billInfoNo
            {
                get { return _billInfoNo; }
                set { _billInfoNo = value; }
            }

            /// <summary>
            /// 发票状态 -1 草稿，为签字确认（待签字，待确认） 0 初始状态，待开票
            ///1 已开票，开票中 2 开票失败 3 审核通过，待开票
            ///4 审核不通过 5 请求已受理，正在处理
            ///6 取件失败 7 已取件 8  打印失败
            /// 9 已打印 10 已作废 11 已回退 12 待开票校验
            /// </summary>
            public string billStatus
            {
                get { return _billStatus; }
                set { _billStatus = value; }
            }

            /// <summary>
            /// 发票中文 主要是针对审核不通过、开票失败、取件失败、打印失败等
            /// 状态给出准确的中文释义，
            /// </summary>
            public string billMessage
            {
                get { return _billMessage; }
                set { _billMessage = value; }
            }
        }

        /// <summary>
        /// Removes the session's helper rows from Wygl_Charge_PaymentHelp; the issuing method calls
        /// it only when a billing request is accepted but no invoice number has come back yet.
        /// </summary>
        public void DeleteSessionID(string SessionID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(SessionID));
            string sql = "delete from Wygl_Charge_PaymentHelp where SessionID = @SessionID";
            DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// APPKey and APPSecret are stored in the UserName and Password columns. The update
        /// therefore writes the token to every tax-setting row with that same pair, and must run
        /// after both fields are set.
        /// </summary>
        public void SaveToken(string token)
        {
            //保存access_token
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserSalt", SqlDbType.VarChar, 0, token);
            pl.addParameter("@UserName", SqlDbType.VarChar, 0, APPKey);
            pl.addParameter("@Password", SqlDbType.VarChar, 0, APPSecret);
            string sql = "update  Wygl_System_TaxSetting set UserSalt=@UserSalt where UserName=@UserName and Password=@Password";
            DataSource.Execute(sql, pl);
        }
        /// <summary>
        /// Marks a pending bill as failed and frees its charges for a new attempt. It acts only
        /// while the record's Fpqqlsh is still empty: IsBill becomes 2, the remark is stored, and
        /// the payments and prepayment details linked by DzID are reset to 0.
        /// </summary>
        public void DoFailDzBill(long DzID, int DBID, string remark)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@remark", SqlDbType.VarChar, 0, remark);
            string sql = " if exists(select 1 from Bill_DzBillInfo with(nolock) where ID="+ DzID + " and Fpqqlsh='' ) ";
            sql += " begin   update Bill_DzBillInfo set IsBill=2,remark=@remark where Fpqqlsh='' and ID=" + DzID;//处理开票失败的发票
            sql += "  update Wygl_Charge_ChargePayment set DzID=0 where DzID=" + DzID;
            sql += "  update Wygl_Charge_PrePaymentDetail set DzID=0 where DzID=" + DzID;
            sql += " end ";
            // A DBID above 1 routes the statement to that tenant's sub-database, through a
            // connection string that is decrypted before use; DBID 0 or 1 uses the default
            // DataSource.
            if (DBID > 1)
            {//从子库保存
                string connstring = t.SubConnStringRouteByDBID(DBID);
                SqlConnection myConnection = new SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connstring));
                DataSource.Execute(myConnection, sql, pl);
            }
            else
            {
                DataSource.Execute(sql, pl);
            }
        }

        /// <summary>
        /// 发票作废
        /// </summary>
        /// <param name="BillUsedID">发票ID</param>
        /// <returns></returns>
        public string CancelInvoice(long BillUsedID)
        {
            string result = string.Empty;
            NNCanceKpResult nr = new NNCanceKpResult();

            HouseTaxInfo hti = new HouseTaxInfo();
            hti = t.GetHouseTaxSetting(BillUsedID);
            NNtaxnum = hti.TaxNo;
            APPKey = hti.UserName;
            APPSecret = hti.Password;
            access_token = hti.UserSalt;
            unitMethod();

            try
            {
                string method = "nuonuo.electronInvoice.invoiceCancellation";
                // The order JSON is built by concatenation from the stored Fpqqlsh, BillNum and
                // BillCode, so those values go into the request as they are.
                string order = "{\"invoiceId\": \"" + hti.Fpqqlsh + "\",\"invoiceNo\": \"" + hti.BillNum + "\",\"invoiceCode\": \"" + hti.BillCode + "\"}";
                dbLog.LogMessage("发票作废申请请求:" + elec_ServerIP + "?order=" + order);
                t.InsertSystemLog("发票作废申请请求:" + elec_ServerIP + "?order=" + order);
                result = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, order);
                dbLog.LogMessage("发票作废返回请求:" + result);
                t.InsertSystemLog("发票作废返回请求:" + result);
                nr = JsonConvert.DeserializeObject<InvoiceNuonuoEnterprise.NNCanceKpResult>(result);
            }
            catch (Exception ex)
            {
                // Reuses the pre-built result object, so code stays null and the check below falls
                // through to return the exception message.
                nr.describe = ex.Message;
            }
            if (nr.code == "E0000")
            {
                return "200";
            }
            else
            {
                return nr.describe; //出错信息
            }
        }

        /// <summary>
        /// 电子发票开票结果查询
        /// </summary>
        /// <param name="paymentIDs">交易IDs分割逗号</param>
        /// <param name="preIDs">预收款明细IDs</param>
        /// <param name="fpqqlsh">发票请求流水号</param>
        /// <param name="FPQQLSH">发票流水号</param>
        /// <returns></returns>
        public NNQueryElectricKpResult QueryElectricKp(string paymentIDs, string preIDs, string identity, string fpqqlsh, string FPQQLSH,long DzID)
        {
            try
            {
                HouseTaxInfo hti = new HouseTaxInfo();
                // An empty paymentIDs means a prepayment invoice, so the tax settings come from
                // the prepayment detail IDs instead.
                if (COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs)=="")
                {
                    hti = t.GetHouseTaxSetting2(preIDs);
                }
                else
                {
                    hti = t.GetHouseTaxSetting(paymentIDs);
                }

                NNtaxnum = hti.TaxNo;
                APPKey = hti.UserName;
                APPSecret = hti.Password;
                access_token = hti.UserSalt;
                unitMethod();
                string postDate = string.Empty;
                string returnstr = string.Empty;
                NNQueryElectricKpResult nrt = new NNQueryElectricKpResult();

                NNQueryElectricKp nd = new NNQueryElectricKp();
                List<string> ld = new List<string>();
                // The lookup is by FPQQLSH as an order number; fpqqlsh appears only in the log
                // text.
                ld.Add(FPQQLSH);
                nd.isOfferInvoiceDetail = "0";
                nd.orderNos = ld;
                postDate = Newtonsoft.Json.JsonConvert.SerializeObject(nd);
                method = "nuonuo.ElectronInvoice.queryInvoiceResult";
                dbLog.LogMessage("电子发票查询请求:" + elec_ServerIP + "?order=" + postDate);
                t.InsertSystemLog("电子发票查询请求:" + elec_ServerIP + "?order=" + postDate + ",流水号:" + FPQQLSH + ",发票请求流水号" + fpqqlsh);
                returnstr = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, postDate.ToString());
                dbLog.LogMessage("电子发票开票返回:" + returnstr);
                t.InsertSystemLog("电子发票开票返回:" + returnstr);
                nrt = JsonConvert.DeserializeObject<NNQueryElectricKpResult>(returnstr);
                return nrt;
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception carrying only the message, so callers lose the
                // original exception type and stack.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Passes IsAlipayCharge as 0, so through this overload the invoice remark is always taken
        /// from BillRemark, never from the generated template text.
        /// </summary>
        public NNQueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH
            ,string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int InvType, string spdetails = "")
        { 
            return PostDZFPBillInfoCxfServerKp(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, DBID, 0, InvType, spdetails);
        }

        /// <summary>
        /// Issues one invoice for a set of payments or prepayments, and returns the last query
        /// result. A successful call that is still processing is reported with code "E0000" and may
        /// have an empty invoice number.
        /// </summary>
        public NNQueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH
            , string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int IsAlipayCharge, int InvType, string spdetails = "")
        {
            string invstr = "";
            List<BillDetail> listBillDetail = new List<BillDetail>();
            string postDate = string.Empty;
            string returnstr = string.Empty;
            NNEnterpriseKpOrder nksync = new NNEnterpriseKpOrder();
            NNEnterpriseKpOrderSync nk = new NNEnterpriseKpOrderSync();
            List<NNEnterpriseKpDetail> ld = new List<NNEnterpriseKpDetail>();
            List<RedDetailList> redd = new List<RedDetailList>();
            NNEnterpriseKpResult retst = new NNEnterpriseKpResult();
            NNQueryElectricKpResult nr = new NNQueryElectricKpResult();


            HouseTaxInfo hti = new HouseTaxInfo();
            // Settings follow the same payment-or-prepayment choice as QueryElectricKp, but the
            // lookup also receives DBID.
            if (COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs)=="")
            {
                hti = t.GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                hti = t.GetHouseTaxSetting(paymentIDs, DBID);
            }
            NNtaxnum = hti.TaxNo;
            APPKey = hti.UserName;
            APPSecret = hti.Password;
            access_token = hti.UserSalt;
            unitMethod();
            COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
            // Remark template from parameter 303534090, item 1. Its bracketed placeholders, such
            // as [收费项目], [计费周期] and [仪表读数], are filled in from each charge row below.
            string diyDZHBZInfo = COSystemLib.Base.PublicFuction.CNullToStr(spv.getParamValue("303534090", "1"));//电子发票自定义备注信息
            //用量算面积=0,按面积&户数算面积=1,用量算户数=2,面积&用量算户数=3
            int amType = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("3035200605", "19"));
            int BDH = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("3035200605", "26"));
            int YJSY = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("3035200605", "29"));

            // Sign multiplier for every amount: 1 for a blue invoice and -1 for a red one. It
            // starts at 1 and is never reset inside the loop.
            int SFHH = 1;
            string remark = "";
            //11月14日增加
            decimal sl = 0;//不含税金额表单--为了红冲
            decimal se = 0;//税额表单--为了红冲
            decimal hjje = 0;//合计金额表单
            string billType = "1";//1蓝票，2红票
            string diyRemark = "";//自定义备注追加
            try
            {
                DataTable dataTable = new DataTable();
                ReturnCode result = new ReturnCode();
                ParameterList pl = new ParameterList();
                pl.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                pl.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                pl.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                // The stored procedure Charge_Bill_DisplayForDZFP returns one row per charge line.
                // Its parameters select the payments, prepayments, session and spdetails for the
                // current user.
                if (DBID > 1)
                {//从子库保存
                    string connstring = t.SubConnStringRouteByDBID(DBID);
                    SqlConnection myConnection = new SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connstring));
                    result = DataSource.RunProc(myConnection, "Charge_Bill_DisplayForDZFP", pl, dataTable);
                }
                else
                {
                    dbLog.LogMessage("Charge_Bill_DisplayForDZFP参数:" + paymentIDs + ",SessionID:" + SessionID + ",preIDs:" + preIDs + ",spdetails:" + spdetails);
                    result = DataSource.RunProc("Charge_Bill_DisplayForDZFP", pl, dataTable);
                }
                // A positive return code means the rows are usable; otherwise the method throws
                // before anything is saved or sent.
                if (result.Code > 0)
                {

                    // A value of 0 here drops CalcDate from every item name.
                    int showcalc = t.IsShowCalc2();
                    for (int m = 0; m < dataTable.Rows.Count; m++)
                    {
                        DataRow row = dataTable.Rows[m];
                        NNEnterpriseKpDetail nnek = new NNEnterpriseKpDetail();
                        //20190705金额为0的按收费项目展示，不影响统计总金额
                        decimal balance = COSystemLib.Base.PublicFuction.CNullToDec(row["BillFund"]);

                        // In red-flush mode, a positive fund such as 103 becomes -103, which takes
                        // the red branch below.
                        if (balance > 0 && COSystemLib.Base.PublicFuction.CNullToStr(YFPHM) != "")
                        {
                            //红冲的时候,金额为负数
                            balance = (0 - balance);
                        }

                        // A single negative row switches SFHH to -1 and billType to "2", and later
                        // rows stay negative; rows processed before it keep the sign they were
                        // given.
                        if (balance < 0)
                        {//带蓝色代表 红票
                            SFHH = -1;
                            billType = "2";
                        }

                        // TaxRate is stored as a percentage and sent as a fraction with two
                        // decimals, so 3 becomes "0.03" and 13 becomes "0.13".
                        string taxrate = (COSystemLib.Base.PublicFuction.CNullToDec(row["TaxRate"]) / 100).ToString("0.00");// 税率 0.03
                        // Tax-inclusive line amount: NotTaxAmount 100 and TaxAmount 3 give
                        // "103.00" for a blue invoice and "-103.00" for a red one.
                        string wsje = ((COSystemLib.Base.PublicFuction.CNullToDec(row["NotTaxAmount"]) + COSystemLib.Base.PublicFuction.CNullToDec(row["TaxAmount"])) * SFHH).ToString("0.00");
                        decimal dwsje = COSystemLib.Base.PublicFuction.CNullToDec(row["NotTaxAmount"]) + COSystemLib.Base.PublicFuction.CNullToDec(row["TaxAmount"]);
                        // The item name is ChargeItemName followed by CalcDate. It is only the
                        // charge item name when the setting above is 0 or when CalcDate is the
                        // placeholder "-".
                        nnek.goodsname = COSystemLib.Base.PublicFuction.CNullToStr(row["ChargeItemName"]) + COSystemLib.Base.PublicFuction.CNullToStr(row["CalcDate"]);
                        if (showcalc == 0)
                        {
                            nnek.goodsname = COSystemLib.Base.PublicFuction.CNullToStr(row["ChargeItemName"]);
                        }
                        //20190729 定制，收费项目和用电量都显示
                        if (COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[m]["CalcDate"]) == "-")
                        {//停车费的计算日期，过滤掉"-"
                            nnek.goodsname = COSystemLib.Base.PublicFuction.CNullToStr(row["ChargeItemName"]);
                        }
                        // The item name is cut to its first 40 characters.
                        if (nnek.goodsname.Length > 40)
                        {//诺诺发票字符限制为40
                            nnek.goodsname = nnek.goodsname.Substring(0, 40);
                        }
                        decimal num = 1;
                        string unit = "";
                        //用量算面积=0,按面积&户数算面积=1,用量算户数=2,面积&用量算户数=3
                        if (amType == 1)
                        {
                            num = COSystemLib.Base.PublicFuction.CNullToDec(row["PeriodCnt"]);
                            unit = COSystemLib.Base.PublicFuction.CNullToStr(row["PriceUnit"]);
                        }
                        string FavourablePolicySign = "0";
                        string invoiceLineProperty = "";
                        string FavourableSignSimple = "";
                        //税率为0时，判断取值优惠政策类型
                        if (COSystemLib.Base.PublicFuction.CNullToDec(row["TaxRate"]) == 0)
                        {
                            FavourablePolicySign = COSystemLib.Base.PublicFuction.CNullToInt(row["TaxPre"]).ToString();
                            invoiceLineProperty = COSystemLib.Base.PublicFuction.CNullToStr(row["TaxPreCon"]);
                            FavourableSignSimple = COSystemLib.Base.PublicFuction.CNullToInt(row["Lslbs"]).ToString();
                        }

                        nnek.withTaxFlag = "1";//是否明细+税额
                        nnek.taxrate = taxrate;//税率
                        nnek.specType = COSystemLib.Base.PublicFuction.CNullToStr(row["GGXH"]);//规格型号
                        nnek.unit = unit;//单位
                        nnek.goodsCode = COSystemLib.Base.PublicFuction.CNullToStr(row["GoodsTaxNo"]);//商品税编码
                        nnek.selfCode = "";//自行编码
                        nnek.invoiceLineProperty = invoiceLineProperty;//发票行性质
                        nnek.favouredPolicyFlag = FavourablePolicySign; //享受优惠政策标记
                        nnek.favouredPolicyName = FavourableSignSimple;//优惠政策类型简称
                        nnek.zeroRateFlag = "";//零税率标识
                        // Amounts excluding tax and tax itself are signed the same way as the
                        // inclusive total, so the three stay consistent: -100.00 + -3.00 =
                        // -103.00.
                        nnek.taxExcludedAmount = (COSystemLib.Base.PublicFuction.CNullToDec(row["NotTaxAmount"]) * SFHH).ToString("0.00");
                        nnek.tax = (COSystemLib.Base.PublicFuction.CNullToDec(row["TaxAmount"]) * SFHH).ToString("0.00");
                        nnek.taxIncludedAmount = wsje;//含税金额
                        ld.Add(nnek);

                        //追加备注信息，用互斥符号"[",只需要判断自定义备注里是否有关键字
                        string jjmzdy = diyDZHBZInfo;

                        //电表度数
                        if (COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[m]["UseDegrees"]) > 0)
                        {//用电量
                            string dsms = "上期读数:" + COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[m]["LastReadDegree"]).ToString("0.00")
                                + ",本期读数:" + COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[m]["CurrentReadDegree"]).ToString("0.00")
                                + ",使用度数:" + COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[m]["UseDegrees"]).ToString("0.00");
                            jjmzdy = jjmzdy.Replace("[仪表读数]", dsms);
                        }
                        else
                        {
                            if (jjmzdy.Contains(",[仪表读数]"))
                            {
                                jjmzdy = jjmzdy.Replace(",[仪表读数]", "");
                            }
                            else
                            {
                                jjmzdy = jjmzdy.Replace("[仪表读数],", "");
                            }
                        }
                        // When the item shows its period and the template has no [计费周期] of its
                        // own, the period is appended to the charge item name, so it still appears
                        // once.
                        if (t.IsShowCalc(COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[m]["ChargeItem"])) == 1 && !jjmzdy.Contains("[计费周期]"))
                        {//如果备注字段没有加入计费周期，原来的备注也没计费周期，使用以前的收费项目计费周期追加
                            jjmzdy = jjmzdy.Replace("[收费项目]", COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[m]["ChargeItemName"]) + COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[m]["CalcDate"]));
                        }
                        else
                        {//没有计费周期
                            jjmzdy = jjmzdy.Replace("[收费项目]", COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[m]["ChargeItemName"]));
                        }


                        jjmzdy = jjmzdy.Replace("[计费周期]", COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[m]["CalcDate"]));
                        jjmzdy = jjmzdy.Replace("[单价]", "单价:" + COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[m]["Price"]));
                        jjmzdy = jjmzdy.Replace("[面积/用量]", "面积/用量:" + COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[m]["Amount"]).ToString("0.00"));//这个需要先替换
                        jjmzdy = jjmzdy.Replace("[面积]", "面积:" + COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[m]["Amount"]).ToString("0.00"));
                        // This uses the unsigned BillFund; for red invoices the generated text is
                        // replaced by the reference remark anyway.
                        jjmzdy = jjmzdy.Replace("[金额]", "金额:" + COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[m]["BillFund"]).ToString("0.00"));

                        // Only the first row keeps "[房产全称],", so the property name is inserted
                        // once, after the rows are joined.
                        if (m > 0)
                        {//如果有第二个，产权全明只显示一条，其余的需要过滤掉
                            jjmzdy = jjmzdy.Replace("[房产全称],", "");
                        }
                        // Rows are joined with ";", so two rows "A" and "B" give "A;B;"; the
                        // trailing separator is dropped when the remark is built.
                        diyRemark = diyRemark + jjmzdy + ";";

                        sl = sl + (COSystemLib.Base.PublicFuction.CNullToDec(row["NotTaxAmount"]) * SFHH);
                        se = se + (COSystemLib.Base.PublicFuction.CNullToDec(row["TaxAmount"]) * SFHH);
                        // Signed grand total: for a red invoice it is negative, which is why the
                        // quota check uses its absolute value.
                        hjje = hjje + ((COSystemLib.Base.PublicFuction.CNullToDec(row["NotTaxAmount"]) + COSystemLib.Base.PublicFuction.CNullToDec(row["TaxAmount"])) * SFHH);

                        //电子发票清单列表数据
                        BillDetail bd = new BillDetail();
                        bd.GoodsTaxNo = COSystemLib.Base.PublicFuction.CNullToStr(row["GoodsTaxNo"]);//商品和服务分类编码
                        bd.SPMC = nnek.goodsname;//商品名称
                        bd.XMDJ = nnek.price;//单价
                        bd.XMSL = nnek.num;//数量
                        bd.NotTaxAmount = COSystemLib.Base.PublicFuction.CNullToDec(row["NotTaxAmount"]) * SFHH;//不含税金额
                        bd.TaxAmount = COSystemLib.Base.PublicFuction.CNullToDec(row["TaxAmount"]) * SFHH;//税额
                        bd.TaxRate = COSystemLib.Base.PublicFuction.CNullToDec(row["TaxRate"]);
                        listBillDetail.Add(bd);
                    }
                }
                else
                {
                    throw new Exception("获取电子发票开票数据失败:" + result.Code);
                }
                // A Quota of 0 or less means no limit. With Quota 1000 a total of -1200 gives 1200
                // > 1000 and throws, before any bill record is saved.
                if (hti.Quota > 0 && hti.Quota < Math.Abs(hjje))
                {
                    throw new Exception("开具单笔电子发票金额最大不能超过" + hti.Quota);
                }

                // The generated remark is used only for a payment invoice with IsAlipayCharge 1
                // and no BillRemark; in every other case BillRemark is used unchanged.
                if (COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs) != "" && COSystemLib.Base.PublicFuction.CNullToStr(BillRemark) == "" && IsAlipayCharge == 1)
                {//缴费的备注在存储存储过程加入产权全名
                    if (diyRemark != "")
                    {
                        remark = diyRemark.Substring(0, diyRemark.Length-1);
                    }
                    // The kept "[房产全称]," is replaced by the house list followed by ";".
                    remark = remark.Replace("[房产全称],", t.GetHouseList(paymentIDs, DBID) + ";");
                }
                else
                {//预收款
                    remark = COSystemLib.Base.PublicFuction.CNullToStr(BillRemark);
                }
                // A red invoice drops the remark built above in favour of a reference to the
                // original invoice: YFPDM "123" is padded to "000000000123", and YFPHM "45" to
                // "00000045".
                if (SFHH == -1)
                {
                    remark = "对应正数发票代码:" + COSystemLib.Base.PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') + "号码:" + COSystemLib.Base.PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0');
                }
                // The remark is cut to 100 characters and the mobile number to 13, before the
                // request is built.
                if (remark.Length > 100)
                {
                    remark = remark.Substring(0, 100);
                }

                if (COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone).Length > 13)
                {
                    MobilePhone = COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone).Substring(0, 13);
                }
                nk.terminalNumber = hti.InvoiceTerminalCode;//终端号码
                nk.buyerTel = COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone) == "" ? "" : COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone);//购方手机
                nk.listFlag = "0";//0详细行 1汇总行
                nk.pushMode = "-1";
                nk.departmentId = hti.AppDepartment;//分组标签
                nk.clerkId = "";//开票员id
                nk.remark = remark;//购买方备注信息
                // Checker, payee and clerk each use the explicit name first, then the logged-in
                // user's name when UserID is positive, and "admin" otherwise.
                nk.checker = COSystemLib.Base.PublicFuction.CNullToStr(FHRUserName) == "" ? (COSystemLib.Ado.SystemUsers.UserID > 0 ? COSystemLib.Ado.SystemUsers.UserName : "admin") : COSystemLib.Base.PublicFuction.CNullToStr(FHRUserName); //复核人
                nk.payee = COSystemLib.Base.PublicFuction.CNullToStr(SKRUserName) == "" ? (COSystemLib.Ado.SystemUsers.UserID > 0 ? COSystemLib.Ado.SystemUsers.UserName : "admin") : COSystemLib.Base.PublicFuction.CNullToStr(SKRUserName); //收款人
                nk.buyerAddress = COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone);//购方地址
                nk.buyerTaxNum = COSystemLib.Base.PublicFuction.CNullToStr(CustomerTaxCode);//购方税号
                nk.invoiceType = billType;//1蓝票，2红票
                // InvType 2 selects "c" and 3 selects "s"; any other value, including 0, sends
                // "p".
                string invoiceLine = "p";
                if (InvType == 2)
                {
                    invoiceLine = "c";//类型
                }
                else if (InvType == 3)
                {
                    invoiceLine = "s";//类型
                }
                nk.invoiceLine = invoiceLine;//发票类型
                nk.email = Email;//购方邮箱
                // Bank name and account number are joined with no separator.
                nk.salerAccount = hti.BankName + hti.BankNo;//销方银行账号
                nk.salerTel = hti.LinkPhone;//销方电话
                nk.orderNo = FPQQLSH;//-发票流水号
                nk.callBackUrl = "";
                nk.billInfoNo = "";
                nk.vehicleFlag = "0";
                nk.buyername = COSystemLib.Base.PublicFuction.CNullToStr(billTitle);//购方名称
                nk.invoiceDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");//开票日期
                // The original invoice code and number are sent only in red-flush mode, padded to
                // 12 and 8 digits like the remark.
                nk.invoiceCode = COSystemLib.Base.PublicFuction.CNullToStr(YFPDM) != "" ? COSystemLib.Base.PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') : "";//红冲时月发票代码
                nk.invoiceNum = COSystemLib.Base.PublicFuction.CNullToStr(YFPHM) != "" ? COSystemLib.Base.PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0') : "";//红冲时月发票号码
                nk.salerAddress = hti.Address;//销方地址
                nk.clerk = COSystemLib.Base.PublicFuction.CNullToStr(KPRUserName) == "" ? (COSystemLib.Ado.SystemUsers.UserID > 0 ? COSystemLib.Ado.SystemUsers.UserName : "admin") : COSystemLib.Base.PublicFuction.CNullToStr(KPRUserName); //开票人
                nk.buyerPhone = "";
                nk.buyerAccount = COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount);//购方银行账号
                nk.productOilFlag = "0";//成品油标识
                nk.extensionNumber = "";//分机号（非管控密码用户传空串或不传）
                nk.salerTaxNum = hti.TaxNo;//销方税号
                nk.listName = "";//清单商品名称，当开票方式为按单打印时,被替换成老发票项目名称
                nk.proxyInvoiceFlag = "0";//代开发票标识  0-代开，1-自开
                // The order body is wrapped in nksync, so it is serialised under an "order" key.
                nk.invoiceDetail = ld;
                nksync.order = nk;
                long billuid = 0;


                // The pending record is written before the service is contacted, with an empty
                // service serial and a final state of 0. Its ID lets DoFailDzBill release the
                // charges if a later step fails.
                billuid = t.SaveDzBillInfo(hti.PrecinctID,paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, hti.TaxNo, "", "", remark, 0, DBID);
                if (billuid > 0)
                {//存储开票明细
                    t.SaveBillDetail(listBillDetail, billuid, DBID);
                }
                //20191206 自实现开票余量探测
                method = "nuonuo.ElectronInvoice.getInvoiceStock";
                string extensionNums = hti.AppIPAddress;
                string stockDate = "{\"extensionNums\": [\"" + extensionNums + "\"],\"machineCode\":\"\",\"departmentId\":\"\",\"extMachineCodePairs\":[{\"machineCode\":\"\",\"extensionNum\": \"\"}]}";
                dbLog.LogMessage("诺诺电子发票企业开票余量查询-请求:" + elec_ServerIP + "?order=" + stockDate);
                t.InsertSystemLog("诺诺电子发票企业开票余量查询-请求:" + elec_ServerIP + "?order=" + stockDate + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs);
                returnstr = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, stockDate.ToString());
                // A reply containing "remainNum" is treated as a stock answer; any other reply is
                // read as a failure, which marks the pending record failed and throws.
                if (returnstr.Contains("remainNum"))
                {
                    InvoiceStock invKC = new InvoiceStock();
                    invKC = JsonConvert.DeserializeObject<InvoiceStock>(returnstr);

                    dbLog.LogMessage("诺诺电子发票企业开票余量查询-返回:" + elec_ServerIP + "?order=" + returnstr);
                    t.InsertSystemLog("诺诺电子发票企业开票余量查询-返回:" + elec_ServerIP + "?order=" + returnstr + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs);
                    //发票余量不足抛出异常
                    if (!string.IsNullOrEmpty(invKC.result[0].remainNum) && int.Parse(invKC.result[0].remainNum) < 1)
                    {
                        DoFailDzBill(billuid, DBID, "企业开票余量不足!分机号" + extensionNums + "发票余量:" + invKC.result[0].remainNum);
                        throw new Exception("企业开票余量不足!分机号" + extensionNums + "发票余量:" + invKC.result[0].remainNum);
                    }
                }
                else
                {//查询返回的信息直接模块回去
                    NNEnterpriseKpFailResult nkrf = JsonConvert.DeserializeObject<NNEnterpriseKpFailResult>(returnstr);
                    dbLog.LogMessage("电子发票开票请求:" + elec_ServerIP + "?order=" + postDate);
                    t.InsertSystemLog("电子发票开票请求:" + elec_ServerIP + "?order=" + postDate + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求失败:" + nkrf.describe);
                    DoFailDzBill(billuid, DBID, nkrf.describe + "[" + nkrf.code + "]");
                    throw new Exception("诺诺电子发票开票错误：" + nkrf.describe + "[" + nkrf.code + "]" + skMessage);
                }

                // postDate is reassigned here, so from this point it holds the billing request
                // rather than the empty string it held during the stock check.
                postDate = Newtonsoft.Json.JsonConvert.SerializeObject(nksync);
                method = "nuonuo.ElectronInvoice.requestBillingNew";
                dbLog.LogMessage("电子发票开票请求:" + elec_ServerIP
                    + "APPKey:" + APPKey
                    + ",NNtaxnum:" + NNtaxnum
                    + ",method" + method + "?requestStr=" + postDate);
                t.InsertSystemLog("电子发票开票请求:" + elec_ServerIP
                    + "APPKey:" + APPKey
                    + ",NNtaxnum:" + NNtaxnum
                    + ",method" + method + "?requestStr=" + postDate);
                returnstr = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, postDate.ToString());
                dbLog.LogMessage("电子发票开票返回:" + returnstr);
                t.InsertSystemLog("电子发票开票返回:" + returnstr);
                // Acceptance is detected by the substring "invoiceSerialNum" in the raw reply,
                // then confirmed by code "E0000".
                if (returnstr.ToString().Contains("invoiceSerialNum"))
                {
                    retst = JsonConvert.DeserializeObject<NNEnterpriseKpResult>(returnstr);
                    if (retst.code == "E0000")
                    {
                        invstr = retst.result.invoiceSerialNum;// 返回的发票请求流水号
                        dbLog.LogMessage("电子发票开票请求:" + elec_ServerIP + "?order=" + postDate);
                        t.InsertSystemLog("电子发票开票请求:" + elec_ServerIP + "?order=" + postDate + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求成功:" + retst.describe + ",发票请求流水号" + invstr);
                        // Follow-up queries use the serial number (serialNos) returned by the
                        // service, not the order number used by QueryElectricKp.
                        NNQueryElectricKp nd = new NNQueryElectricKp();
                        List<string> ld1 = new List<string>();
                        ld1.Add(invstr);
                        nd.isOfferInvoiceDetail = "0";
                        nd.serialNos = ld1;
                        postDate = Newtonsoft.Json.JsonConvert.SerializeObject(nd);
                        // The wait between polls comes from parameter 3035200625, item 1, in
                        // seconds, with 2 used when the value is zero or less.
                        int invTimeout = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("3035200625", "1")) > 0 ? COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("3035200625", "1")) : 2;
                        // The loop stops early once the first result reports status "2". Otherwise
                        // i grows by two on each pass, so at most six queries run, each followed
                        // by a sleep: i = 0, 2, 4, 6, 8, 10.
                        for (int i = 0; i < 11; i++)
                        {
                            method = "nuonuo.ElectronInvoice.queryInvoiceResult";
                            returnstr = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, postDate.ToString());
                            dbLog.LogMessage("电子发票开票返回:" + returnstr);
                            t.InsertSystemLog("电子发票开票返回:" + returnstr);
                            nr = JsonConvert.DeserializeObject<NNQueryElectricKpResult>(returnstr);
                            if (retst.code == "E0000" && COSystemLib.Base.PublicFuction.CNullToStr(nr.result[0].status) == "2")
                            {
                                i = 11;
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(invTimeout*1000);
                                i = i + 1;
                            }
                        }
                        if (retst.code == "E0000")
                        {
                            dbLog.LogMessage("电子发票查询请求:" + elec_ServerIP + "?order=" + postDate);
                            t.InsertSystemLog("电子发票查询请求:" + elec_ServerIP + "?order=" + postDate + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求成功:" + nr.result[0].statusMsg + ",发票请求流水号" + invstr);
                        }
                        else
                        {
                            dbLog.LogMessage("电子发票查询请求:" + elec_ServerIP + "?order=" + postDate);
                            t.InsertSystemLog("电子发票查询请求:" + elec_ServerIP + "?order=" + postDate + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求失败:" + nr.result[0].statusMsg + ",发票请求流水号" + invstr);
                        }
                    }
                    else
                    {
                        dbLog.LogMessage("电子发票开票请求:" + elec_ServerIP + "?order=" + postDate);
                        t.InsertSystemLog("电子发票开票请求:" + elec_ServerIP + "?order=" + postDate + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求失败:" + retst.describe);
                        DoFailDzBill(billuid, DBID, retst.describe + "[" + retst.code + "]");
                        throw new Exception("诺诺电子发票开票错误：" + retst.describe + "[" + retst.code + "]" + skMessage);
                    }
                    // When the last poll returned an invoice number, the record is rewritten with
                    // the service serial and a final state of 1.
                    if (retst.code == "E0000" && COSystemLib.Base.PublicFuction.CNullToStr(nr.result[0].invoiceNo) != "")
                    {
                        //20191122不记录诺诺接口返回的Fpqqlsh
                        billuid = t.SaveDzBillInfo(hti.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                            CustomerAddressPhone, CustomerBankAccount, invstr, FPQQLSH, hti.TaxNo,
                            "", remark, "", 1, DBID);
                    }
                    else if (retst.code == "E0000")
                    {
                        // Forces a success code so the caller treats the still-pending invoice as
                        // accepted, whatever the last poll said.
                        nr.code = "E0000";
                        //20191122不记录诺诺接口返回的Fpqqlsh
                        billuid = t.SaveDzBillInfo(hti.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, invstr, FPQQLSH, hti.TaxNo, "", remark, "", 0, DBID);
                        //缴费信息清除
                        DeleteSessionID(SessionID);
                    }
                }
                else
                {//查询返回的信息直接模块回去
                    // A billing reply without a serial number is read as a failure: the pending
                    // record is released and the service's code and description are thrown.
                    NNEnterpriseKpFailResult nkrf = JsonConvert.DeserializeObject<NNEnterpriseKpFailResult>(returnstr);
                    dbLog.LogMessage("电子发票开票请求:" + elec_ServerIP + "?order=" + postDate);
                    t.InsertSystemLog("电子发票开票请求:" + elec_ServerIP + "?order=" + postDate + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求失败:" + nkrf.describe);
                    DoFailDzBill(billuid, DBID, nkrf.describe + "[" + nkrf.code + "]");
                    throw new Exception("诺诺电子发票开票错误：" + nkrf.describe + "[" + nkrf.code + "]" + skMessage);
                }
                return nr;

            }
            catch (Exception ex)
            {
                // Every error, including those thrown on purpose above, reaches the caller as a
                // plain Exception carrying only the message; failures that occur before the
                // pending record is saved leave no bill record behind.
                throw new Exception(ex.Message);
            }
        }
        #endregion
    }
}
