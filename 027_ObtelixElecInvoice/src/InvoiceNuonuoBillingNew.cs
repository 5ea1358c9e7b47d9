/*
 * Issues, queries, re-pushes, voids and red-reverses electronic invoices through the Nuonuo open
 * platform SDK, and records each step in the local billing tables. Each method that calls the
 * platform first copies the seller's tax settings for the given payment, prepayment or bill-used
 * IDs into instance fields: tax number, app key and secret, server address and cached token. It
 * then calls unitMethod, which fills gaps from system parameters, validates them, and requests and
 * stores a token only when none is cached. Request bodies are the nested classes declared below,
 * serialized with Newtonsoft.Json, sent with sendPostSyncRequest, and parsed into matching result
 * classes. Red reversal runs in three steps: PostDZFPInvoiceRedConfirmApply saves a bill id,
 * PostDZFPRedConfirmRefresh stores the uuid and number returned for it, and FastInvoiceRed reads
 * both back from Bill_BillUsed before issuing.
 */
using System;
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
using System.Data;
using System.Web;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 开具电子发票
    /// </summary>
    public class InvoiceNuonuoBillingNew
    {
        //逻辑日志对象
        private static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        //服务器连接字符串
        private static string ConnectionString = COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        //服务器连接
        private SqlConnection conn = new SqlConnection(ConnectionString);
        //公用方法
        private static PublicTools t = new PublicTools();
        //诺诺平台上传方式
        private static string IsNuonuoSj = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "11"));
        //发票备注
        public string BillRemark;
        //买方纳税人识别号
        public string CustomerTaxCode;
        //客户地址电话
        public string CustomerAddressPhone;
        //客户银行账号
        public string CustomerBankAccount;
        //联系人手机
        public string MobilePhone;
        //原发票号码
        public string YFPHM;
        //原发票代码
        public string YFPDM;
        //开票人姓名
        public string KPRUserName;
        //复核人姓名
        public string FHRUserName;
        //收款人姓名
        public string SKRUserName;
        /// <summary>
        /// Empty by default; together with MobilePhone it decides which pushMode the issuing
        /// request carries.
        /// </summary>
        public string Email = "";
        //按每家定制运营商的账号默认值
        public string skMessage = "";
        /// <summary>
        /// Per-call credentials and endpoint, overwritten by every platform call before unitMethod
        /// runs: APPKey takes taxInfo.AppID, APPSecret takes taxInfo.AppKey, and elec_ServerIP
        /// takes taxInfo.dzfpURL. Because they are instance fields, two calls made through one
        /// instance share and overwrite the same values.
        /// </summary>
        private string APPKey = string.Empty;
        private string APPSecret = string.Empty;
        private string elec_ServerIP = string.Empty;
        /// <summary>
        /// Cached token copied from the tax settings row, from the DzToken or Token column
        /// depending on IsNuonuoSj. When it is empty, unitMethod requests a new token and writes it
        /// back through SaveToken.
        /// </summary>
        private string access_token = string.Empty;
        /// <summary>
        /// Holds the SDK method name of the latest request. CancelInvoice, redConfirmQuery and
        /// RedRefreshLoad declare a local variable of the same name instead, so they leave this
        /// field unchanged.
        /// </summary>
        private string method = string.Empty;
        /// <summary>
        /// A GUID rendered as 32 hex characters without dashes; the Substring keeps all 32. It is
        /// created once per instance and sent with every request that instance makes.
        /// </summary>
        private string senid = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);
        /// <summary>
        /// Seller tax number. It has no parameter fallback, so it must be set before unitMethod,
        /// which throws when it is empty. SaveToken also uses it as the key of its update.
        /// </summary>
        private string NNtaxnum = string.Empty;
        /// <summary>
        /// Clears the customer and original-invoice fields to empty strings and loads skMessage
        /// from parameters. The three name fields stay null and Email stays empty.
        /// </summary>
        public InvoiceNuonuoBillingNew()
        {
            YFPHM = "";
            YFPDM = "";
            CustomerTaxCode = "";
            CustomerAddressPhone = "";
            CustomerBankAccount = "";
            BillRemark = "";
            MobilePhone = "";
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue("3035200655", "1");
        }
        /// <summary>
        /// Blue-invoice constructor. Remark loses every space, newline, tab and carriage return, so
        /// 'Room 101\n' becomes 'Room101'. Remark must not be null, because Replace is called on it
        /// directly.
        /// </summary>
        public InvoiceNuonuoBillingNew(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone)
        {
            this.CustomerTaxCode = TaxCode;
            this.CustomerAddressPhone = AddressPhone;
            this.CustomerBankAccount = BankAccount;
            this.BillRemark = Remark.Replace(" ", "").Replace("\n", "").Replace("\t", "").Replace("\r", "");
            YFPHM = "";
            YFPDM = "";
            this.KPRUserName = kPRUserName;
            this.FHRUserName = fHRUserName;
            this.SKRUserName = sKRUserName;
            this.MobilePhone = mobilePhone;
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue("3035200655", "1");
        }

        /// <summary>
        /// Same as the previous constructor, plus the Email that, together with MobilePhone,
        /// chooses how the platform pushes the finished invoice.
        /// </summary>
        public InvoiceNuonuoBillingNew(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone, string email)
        {
            this.CustomerTaxCode = TaxCode;
            this.CustomerAddressPhone = AddressPhone;
            this.CustomerBankAccount = BankAccount;
            this.BillRemark = Remark.Replace(" ", "").Replace("\n", "").Replace("\t", "").Replace("\r", "");
            YFPHM = "";
            YFPDM = "";
            this.KPRUserName = kPRUserName;
            this.FHRUserName = fHRUserName;
            this.SKRUserName = sKRUserName;
            this.MobilePhone = mobilePhone;
            this.Email = email;
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue("3035200655", "1");
        }

        /// <summary>
        /// Red-reversal constructor. A non-empty YFPHM makes PostDZFPBillInfoCxfServerKp negate
        /// every positive amount, and it is also the key the red-confirmation steps look up in
        /// Bill_BillUsed. skMessage stays empty here, and the name, phone and email fields keep
        /// their defaults.
        /// </summary>
        public InvoiceNuonuoBillingNew(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount)
        {
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            this.CustomerTaxCode = TaxCode;
            this.CustomerAddressPhone = AddressPhone;
            this.CustomerBankAccount = BankAccount;
            this.BillRemark = "";
        }

        /// <summary>
        /// 查询诺诺打印参数
        /// </summary>
        /// <param name="billUsedID"></param>
        /// <returns></returns>
        public string PrintInfo(string billUsedID)
        {
            // Tax settings and bill data for the bill-used record. AppKey is the AES key, TaxNo
            // prefixes the result, and BillCode, BillNum and BillFund form the payload.
            HouseTaxInfo taxInfo = new HouseTaxInfo();
            taxInfo = t.GetHouseTaxSetting(billUsedID);
            string key = taxInfo.AppKey;
            string taxno = taxInfo.TaxNo;
            string code = taxInfo.BillCode;
            string num = taxInfo.BillNum;
            string Fund = taxInfo.BillFund.ToString();
            dbLog.LogMessage("发票打印申请请求:01!" + code + "!" + num + "!" + Fund);
            t.InsertSystemLog("发票打印申请请求:01!" + code + "!" + num + "!" + Fund);
            // Payload is '01!code!number!amount'. For code 111 and number 222 it starts
            // '01!111!222!', followed by the amount text exactly as BillFund.ToString() prints it.
            String content = "01!" + code + "!" + num + "!" + Fund;
            // Encrypts the payload with AES under the settings key and hex-encodes it; the next
            // step encrypts this hex text, not raw bytes.
            string output = COSystemLib.AES.EncryptAesToHex(content, key);
            string pubkeycode = "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQClj0t1b+O5Cq06d0yp4qZHM3OhNSmoaArC6qAhehT/DB23F/CCUSFrQCjADhOvCq+xu4JcNGQ1kpjhKVNb642QPlSDJ04QM/+3mKcu/WKLDZ+3zQYvNY41pcjTyxtUT9ixaBx8OQQfOp+qiAYYBtE9T6WRLCrl1YN0drpDvFylyQIDAQAB";
            // Wraps the AES hex output with RSA using the embedded public key. The result is
            // opaque to anyone without the matching private key.
            string key2 = RSAConverter.EncryptPublic(output, pubkeycode);
            // Result format is tax number, '!', the RSA output, then the literal '!01'.
            return taxno + '!' + key2 + "!01";
        }
        //诺诺单位初始化
        public void unitMethod()
        {
            // Fills any empty credential field from system parameters, checks that all four are
            // present, then obtains a token only when none is cached. Callers set the fields from
            // the tax settings first, so the parameters act only as fallbacks, and values from the
            // settings always win.
            COSystemLib.Ado.SystemParamValue pv = new COSystemLib.Ado.SystemParamValue();
            if (string.IsNullOrEmpty(APPKey))
            {


                APPKey = pv.getParamValue("3035200605", "6");
            }
            if (string.IsNullOrEmpty(APPSecret))
            {

                APPSecret = pv.getParamValue("3035200605", "7");
            }
            if (string.IsNullOrEmpty(elec_ServerIP))
            {

                elec_ServerIP = pv.getParamValue("3035200605", "5");

            }
            // These checks run after the fallbacks. An exception here means neither the tax
            // settings nor the parameters supplied the value.
            if (string.IsNullOrEmpty(elec_ServerIP))
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }
            if (string.IsNullOrEmpty(APPKey))
            {
                throw new Exception("未设置税控电子开票APPKey");
            }
            if (string.IsNullOrEmpty(APPSecret))
            {
                throw new Exception("未设置税控电子开票APPSecret");
            }
            // Checked before any token request, so a missing tax number fails with no network
            // traffic.
            if (string.IsNullOrEmpty(NNtaxnum))
            {
                throw new Exception("未设置税控电子开票开票税号NNtaxnum");
            }
            // Only an empty cached token triggers a request. A non-empty token is used as it is
            // and is not refreshed here.
            if (string.IsNullOrEmpty(access_token) || access_token == "")
            {

                // Account list from parameters; only the first '|'-separated entry is used. A
                // value with no '|' yields an empty account rather than the value itself: 'abc'
                // gives '' while 'abc|def' gives 'abc'.
                string MaixAccount = pv.getParamValue("3035200610", "18");
                string[] arrMaixAccount = null;
                if (MaixAccount.Contains("|"))
                {
                    arrMaixAccount = pv.getParamValue("3035200610", "18").Split('|');
                }
                else
                {
                    arrMaixAccount = new string[1];
                    arrMaixAccount[0] = "";
                }
                // The callback address is required for both token types, although only the ISV
                // request passes it on.
                string CallBackURL = pv.getParamValue("3035200605", "54");
                string APPType = pv.getParamValue("3035200605", "56");
                if (string.IsNullOrEmpty(CallBackURL))
                {
                    throw new Exception("回调地址为空,参数[3035200605],54");
                }
                string returnstr = "";
                dbLog.LogMessage("发送token请求税号:" + NNtaxnum);
                t.InsertSystemLog("发送token请求税号:" + NNtaxnum);
                // APPType '1' requests a merchant token from key and secret alone. Any other value
                // requests an ISV token, which also carries the first account, the tax number and
                // the callback address.
                if (APPType == "1")
                {
                    returnstr = NuonuoSDK.NNOpenSDK.getMerchantToken(APPKey, APPSecret);
                }
                else
                {
                    returnstr = NuonuoSDK.NNOpenSDK.getISVToken(APPKey, APPSecret, arrMaixAccount[0], NNtaxnum, CallBackURL);
                }


                // When the reply holds a token, only a marker is logged, so the token text never
                // reaches either log. Any other reply is logged in full.
                dbLog.LogMessage("返回accessToken请求:" + (returnstr.Contains("access_token") ? "access_token已返回" : returnstr));
                t.InsertSystemLog("返回accessToken请求:" + (returnstr.Contains("access_token") ? "access_token已返回" : returnstr));
                // A reply without the substring access_token counts as failure and throws. A reply
                // that has it is parsed as JSON; if the key is not at the top level, the token
                // stays empty and nothing is saved.
                if (returnstr.Contains("access_token"))
                {
                    Newtonsoft.Json.Linq.JObject jNN2 = Newtonsoft.Json.Linq.JObject.Parse(returnstr);
                    if (jNN2["access_token"] != null)
                    {
                        access_token = PublicFuction.CNullToStr(jNN2["access_token"]);
                        // Persists the new token to the column callers read from, so later calls
                        // for the same tax number reuse it instead of requesting another.
                        SaveToken(access_token);
                    }
                }
                else
                {
                    throw new Exception("诺诺接口获取access_token失败");
                }
            }
        }
        /// <summary>
        /// 查看开具的诺诺电子发票
        /// </summary>
        /// <param name="FPQQLSH"></param>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        public string FPCFDZDZPT(string FPQQLSH, long BillUsedID)
        {
            // Looks up the PDF link of an issued invoice by its order number. It loads the
            // settings for BillUsedID and queries queryInvoiceResult with FPQQLSH as the single
            // order number. It returns pdfUrl, or an empty string when the code is not E0000 or
            // the first result has no invoice number yet.
            NNQueryElectricKpResult rtn = new NNQueryElectricKpResult();
            string result = string.Empty;
            string SendStr = string.Empty;
            string rtnstr = string.Empty;

            HouseTaxInfo taxInfo = new HouseTaxInfo();
            taxInfo = t.GetHouseTaxSetting(BillUsedID);
            // Field mapping shared by every platform call: TaxNo → NNtaxnum, AppID → APPKey,
            // AppKey → APPSecret, dzfpURL → elec_ServerIP.
            NNtaxnum = taxInfo.TaxNo;
            APPKey = taxInfo.AppID;
            APPSecret = taxInfo.AppKey;
            elec_ServerIP = taxInfo.dzfpURL;
            // IsNuonuoSj is read from parameters once, when the type is first used. Value '3'
            // selects the DzToken column and anything else the Token column, here and in every
            // other method.
            if (IsNuonuoSj == "3")
            {
                access_token = taxInfo.DzToken;
            }
            else
            {
                access_token = taxInfo.Token;
            }
            // Must follow the assignments above, so unitMethod sees the cached token and falls
            // back only for gaps.
            unitMethod();

            NNQueryElectricKpNew NNQ = new NNQueryElectricKpNew();
            List<string> list = new List<string>();
            list.Add(FPQQLSH);
            // serialNos stays null, so this query keys on the order number alone.
            NNQ.orderNos = list;

            rtnstr = Newtonsoft.Json.JsonConvert.SerializeObject(NNQ);
            method = "nuonuo.OpeMplatform.queryInvoiceResult";
            // Synchronous POST through the SDK with the instance's server, senid, key, secret,
            // token and tax number, the method name and the JSON body. The raw reply string is
            // logged to both logs.
            result = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, rtnstr.ToString());
            dbLog.LogMessage("诺诺全电查询开票返回:" + result);
            t.InsertSystemLog("诺诺全电查询开票返回:" + result);
            rtn = Newtonsoft.Json.JsonConvert.DeserializeObject<NNQueryElectricKpResult>(result);
            String PdfUrl = "";
            // An empty invoiceNo means the order exists but has not been issued yet, so no link is
            // returned.
            if (rtn.code == "E0000" && PublicFuction.CNullToStr(rtn.result[0].invoiceNo) != "")
            {
                PdfUrl = rtn.result[0].pdfUrl;
            }

            return PdfUrl;
        }
        /// <summary>
        /// 删除诺诺快速开票会话ID记录
        /// </summary>
        /// <param name="SessionID"></param>
        public void DeleteSessionID(string SessionID)
        {
            // Removes every Wygl_Charge_PaymentHelp row for the session. It always runs on the
            // default connection, unlike the DBID-routed writes further down.
            ParameterList pList = new ParameterList();
            pList.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(SessionID));
            string strSQL = "delete from Wygl_Charge_PaymentHelp where SessionID = @SessionID";
            DataSource.Execute(strSQL, pList);
        }

        /// <summary>
        /// Updates every settings row with the current NNtaxnum, so NNtaxnum must be set first.
        /// With IsNuonuoSj '3' the token goes to DzToken, otherwise to Token.
        /// </summary>
        public void SaveToken(string token)
        {
            string sql = "";
            ParameterList pList = new ParameterList();
            pList.addParameter("@Token", System.Data.SqlDbType.VarChar, 0, token);
            pList.addParameter("@TaxNo", System.Data.SqlDbType.VarChar, 100, NNtaxnum);
            if (IsNuonuoSj == "3")
            {
                sql = "update  Wygl_System_TaxSetting set DzToken=@Token where TaxNo=@TaxNo";
            }
            else
            {
                sql = "update  Wygl_System_TaxSetting set Token=@Token where TaxNo=@TaxNo";
            }
            DataSource.Execute(sql, pList);
        }

        /// <summary>
        /// Marks a pending electronic-bill record as failed (IsBill 2 with the given remark) and
        /// detaches it from its charges, but only while its Fpqqlsh is still empty. Once a serial
        /// number has been written back, the batch does nothing. The guard and the three updates
        /// are sent as one SQL batch.
        /// </summary>
        public void DoFailDzBill(long DzID, int DBID, string remark)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@remark", System.Data.SqlDbType.VarChar, 0, remark);
            string sqldel = " if exists(select 1 from Bill_DzBillInfo with(nolock) where ID=" + DzID + " and Fpqqlsh='' ) ";
            sqldel += " begin   update Bill_DzBillInfo set IsBill=2,remark=@remark where Fpqqlsh='' and ID=" + DzID + "";
            // Setting DzID to 0 on payments and prepayment details removes their link to this
            // record.
            sqldel += "  update Wygl_Charge_ChargePayment set DzID=0 where DzID=" + DzID + "";
            sqldel += "  update Wygl_Charge_PrePaymentDetail set DzID=0 where DzID=" + DzID + "";
            sqldel += " end ";
            // DBID above 1 routes to that sub-database through its decrypted connection string; 0
            // or 1 use the default connection.
            if (DBID > 1)
            {
                string subcon = t.SubConnStringRouteByDBID(DBID);
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(subcon));
                DataSource.Execute(conn, sqldel, pList);
            }
            else
            {
                DataSource.Execute(sqldel, pList);
            }
        }
        /// <summary>
        /// 诺诺电子发票作废申请接口 
        /// </summary>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        public string CancelInvoice(long BillUsedID)
        {

            // Voids the invoice of a bill-used record. It returns '200' when the platform answers
            // E0000; otherwise it returns the platform's describe text or the message of any
            // exception raised while sending or parsing. unitMethod runs before the try, so a
            // settings or token failure surfaces as an exception, not as a returned message.
            string result = string.Empty;
            //获取发票信息
            NNCanceKpResult NNCanceKp = new NNCanceKpResult();
            HouseTaxInfo taxInfo = new HouseTaxInfo();
            taxInfo = t.GetHouseTaxSetting(BillUsedID);
            NNtaxnum = taxInfo.TaxNo;
            if (IsNuonuoSj == "3")
            {
                access_token = taxInfo.DzToken;
            }
            else
            {
                access_token = taxInfo.Token;
            }
            APPKey = taxInfo.AppID;
            APPSecret = taxInfo.AppKey;
            elec_ServerIP = taxInfo.dzfpURL;
            // Settings loaded by bill-used ID also supply the stored serial number, invoice number
            // and invoice code of the invoice being voided.
            unitMethod();
            try
            {

                string method = "nuonuo.electronInvoice.invoiceCancellation";
                // Order JSON is built by hand: invoiceId is the stored Fpqqlsh, invoiceNo is
                // BillNum and invoiceCode is BillCode.
                string Order = "{\"invoiceId\": \"" + taxInfo.Fpqqlsh + "\",\"invoiceNo\": \"" + taxInfo.BillNum + "\",\"invoiceCode\": \"" + taxInfo.BillCode + "\"}";
                dbLog.LogMessage("发票作废申请请求:" + elec_ServerIP + "?order=" + Order);
                t.InsertSystemLog("发票作废申请请求:" + elec_ServerIP + "?order=" + Order);
                result = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, Order);
                dbLog.LogMessage("发票作废返回请求:" + result);
                t.InsertSystemLog("发票作废返回请求:" + result);
                NNCanceKp = Newtonsoft.Json.JsonConvert.DeserializeObject<NNCanceKpResult>(result);
            }
            catch (Exception ex)
            {
                // Turns a send or parse failure into a message. code stays unset, so the method
                // returns this message.
                NNCanceKp.describe = ex.Message;
            }
            if (NNCanceKp.code == "E0000")
            {
                return "200";
            }
            else
            {
                return NNCanceKp.describe;
            }
        }
        /// <summary>
        /// 查询诺诺电子发票
        /// </summary>
        /// <param name="paymentIDs">缴费IDs</param>
        /// <param name="preIDs">预收款IDs</param>
        /// <param name="identity">是否诺诺标识</param>
        /// <param name="fpqqlsh">发票请求流水号</param>
        /// <param name="FPQQLSH">订单流水号</param>
        /// <param name="DzID">电子发票记录ID</param>
        /// <returns></returns>
        public NNQueryElectricKpResult QueryElectricKp(string paymentIDs, string preIDs, string identity, string fpqqlsh, string FPQQLSH, long DzID)
        {
            // Queries the issuing result for FPQQLSH and returns the parsed reply for the caller
            // to inspect. Settings are found from paymentIDs, or from preIDs when paymentIDs is
            // empty. Only FPQQLSH goes into the query; fpqqlsh appears only in the log line.
            try
            {
                HouseTaxInfo taxInfo = new HouseTaxInfo();
                // Payment IDs take precedence. Prepayment IDs are resolved through
                // GetHouseTaxSetting2 only when no payment ID is given; every later method follows
                // the same rule.
                if (PublicFuction.CNullToStr(paymentIDs) == "")
                {
                    taxInfo = t.GetHouseTaxSetting2(preIDs);
                }
                else
                {
                    taxInfo = t.GetHouseTaxSetting(paymentIDs);
                }
                NNtaxnum = taxInfo.TaxNo;
                if (IsNuonuoSj == "3")
                {
                    access_token = taxInfo.DzToken;
                }
                else
                {
                    access_token = taxInfo.Token;
                }
                APPKey = taxInfo.AppID;
                APPSecret = taxInfo.AppKey;
                elec_ServerIP = taxInfo.dzfpURL;
                unitMethod();
                NNQueryElectricKpResult rtn = new NNQueryElectricKpResult();
                string rtnstr = string.Empty;
                string result = string.Empty;

                NNQueryElectricKpNew NNQ = new NNQueryElectricKpNew();
                List<string> list = new List<string>();
                list.Add(FPQQLSH);
                NNQ.orderNos = list;
                rtnstr = Newtonsoft.Json.JsonConvert.SerializeObject(NNQ);
                method = "nuonuo.OpeMplatform.queryInvoiceResult";
                dbLog.LogMessage("诺诺全电查询请求:" + elec_ServerIP + "?order=" + rtnstr);
                t.InsertSystemLog("诺诺全电查询请求:" + elec_ServerIP + "?order=" + rtnstr + ",流水号:" + FPQQLSH + ",发票请求流水号" + fpqqlsh);
                result = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, rtnstr.ToString());
                dbLog.LogMessage("诺诺全电开票返回:" + result);
                t.InsertSystemLog("诺诺全电开票返回:" + result);
                // Returned unchecked, so callers test code and the result list themselves.
                rtn = Newtonsoft.Json.JsonConvert.DeserializeObject<NNQueryElectricKpResult>(result);
                return rtn;
            }
            catch (Exception ex)
            {
                // Rethrows with only the message, so callers see a plain Exception whatever the
                // original type was.
                throw new Exception(ex.Message);
            }
        }
        //重推接口
        public string ReInvoice(string paymentIDs, string preIDs, string FPQQLSH)
        {
            // Asks the platform to push an existing order again. It returns an empty string on
            // E0000 and the platform's describe text otherwise, so an empty result means success.
            HouseTaxInfo taxInfo = new HouseTaxInfo();
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                taxInfo = t.GetHouseTaxSetting2(preIDs);
            }
            else
            {
                taxInfo = t.GetHouseTaxSetting(paymentIDs);
            }
            NNtaxnum = taxInfo.TaxNo;
            if (IsNuonuoSj == "3")
            {
                access_token = taxInfo.DzToken;
            }
            else
            {
                access_token = taxInfo.Token;
            }
            APPKey = taxInfo.AppID;
            APPSecret = taxInfo.AppKey;
            elec_ServerIP = taxInfo.dzfpURL;
            unitMethod();
            // Hand-built JSON carrying the order number under the key orderno.
            string Order = "{\"orderno\": \"" + FPQQLSH + "\"}";
            dbLog.LogMessage("诺诺发票重推发送:" + Order);
            t.InsertSystemLog("诺诺发票重推发送:" + Order);
            method = "nuonuo.OpeMplatform.reInvoice";
            string result = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, Order.ToString());
            dbLog.LogMessage("诺诺发票重推返回:" + result);
            t.InsertSystemLog("诺诺发票重推返回:" + result);
            NNReInvoiceResult resultObj = Newtonsoft.Json.JsonConvert.DeserializeObject<NNReInvoiceResult>(result);
            string error = "";
            if (resultObj.code != "E0000")
            {
                error = resultObj.describe;
            }

            return error;
        }

        /// <summary>
        /// Overload for non-Alipay callers. It passes IsAlipayCharge 0, so the template remark is
        /// never used, and leaves the red-number, specific-factor and discount-list arguments
        /// empty.
        /// </summary>
        public NNQueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int InvType, string spdetails = "")
        {
            return PostDZFPBillInfoCxfServerKp(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, DBID, 0, InvType, spdetails);
        }

        /// <summary>
        /// 诺诺开票
        /// </summary>
        /// <param name="FPQQLSH">发票请求流水号</param>
        /// <param name="billTitle">发票抬头</param>
        /// <param name="paymentIDs">缴费IDs</param>
        /// <param name="preIDs">预收款ID</param>
        /// <param name="SessionID">会话ID</param>
        /// <param name="DBID">数据库ID</param>
        /// <param name="IsAlipayCharge">是否支付宝缴费</param>
        /// <param name="InvType">发票类型</param>
        /// <param name="spdetails">特价信息</param>
        /// <param name="TZDBH">红字编号</param>
        /// <param name="TDYS03">特定要素</param>
        /// <param name="TDYSNAME">特定要素名称</param>
        /// <param name="chargeBacklist">活动优惠金额串</param>
        /// <returns></returns>
        public NNQueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID,
            int DBID, int IsAlipayCharge, int InvType, string spdetails = "",
            string TZDBH = "", string TDYS03 = "", string TDYSNAME = "",
            string chargeBacklist = "")
        {
            // Issues one invoice for a set of payments or prepayments. It loads settings, runs
            // Charge_Bill_DisplayForDZFP for the lines, and turns each row into an invoice line,
            // plus a discount line when the row has a discount. It then applies quota, remark and
            // header rules, saves a pending local record, submits requestBillingNew and polls
            // queryInvoiceResult until status 2. A non-empty YFPHM makes every line negative and
            // the request a red invoice.
            long DzID = 0;
            string result = "";
            List<BillDetail> Details = new List<BillDetail>();
            //发票返回结果
            string rtnstr = string.Empty;
            string rtnstr2 = string.Empty;
            //诺诺开票对象
            NNEnterpriseKpOrderSyncNew NNEnterpriseKp = new NNEnterpriseKpOrderSyncNew();
            NNEnterpriseKpOrderNew NNEnterpriseKpOrder = new NNEnterpriseKpOrderNew();
            //详单信息
            List<NNEnterpriseKpDetailNew> NNEnterpriseKpDetailList = new List<NNEnterpriseKpDetailNew>();
            //红字明细信息
            List<RedDetailList> RedDetail = new List<RedDetailList>();
            //发票返回信息
            NNEnterpriseKpResult rtn = new NNEnterpriseKpResult();
            //诺诺发票返回对象
            NNQueryElectricKpResult rtn2 = new NNQueryElectricKpResult();
            HouseTaxInfo taxInfo = new HouseTaxInfo();

            // Same payment-first choice as QueryElectricKp, with DBID passed on to the settings
            // lookup.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                taxInfo = t.GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                taxInfo = t.GetHouseTaxSetting(paymentIDs, DBID);
            }
            NNtaxnum = taxInfo.TaxNo;
            if (IsNuonuoSj == "3")
            {
                access_token = taxInfo.DzToken;
            }
            else
            {
                access_token = taxInfo.Token;
            }
            APPKey = taxInfo.AppID;
            APPSecret = taxInfo.AppKey;
            elec_ServerIP = taxInfo.dzfpURL;
            unitMethod();
            COSystemLib.Ado.SystemParamValue pv = new COSystemLib.Ado.SystemParamValue();
            // Remark template with placeholders such as [收费项目], [计费周期], [仪表读数] and [房产全称], filled
            // once per row below.
            string BillRemarkParam = PublicFuction.CNullToStr(pv.getParamValue("303534090", "1"));
            int IsLJBL = PublicFuction.CNullToInt(pv.getParamValue("3035200605", "19"));//开票是否向上保留两位小数；1：不是；其他数值：是
            int IsOpenQtcenter = PublicFuction.CNullToInt(pv.getParamValue("3035200605", "26"));//开票是否开2选择0：不是；其他数值：是
            int IsOpenzyxh = PublicFuction.CNullToInt(pv.getParamValue("3035200605", "29"));//开票是否开票10108,99999；优惠前 优惠优惠后；0：不是；其他数值：是
            string BillRemarkPY = "";//备注


            //开票含税总金额
            decimal TaxTotalAmount = 0;
            decimal TaxAmount = 0;
            decimal NotTaxAmount = 0;
            // Multiplies every amount and quantity. It flips to -1 at the first negative BillFund
            // and is never reset, so rows after that are signed negative as well.
            string SPBZ = "1";//金额符号：1正数，-1负数
            // Sent as invoiceType and changed together with SPBZ.
            string SPBZTempBY = "1";//1,蓝字发票；2,红字发票
            try
            {
                DataTable dt = new DataTable();
                ReturnCode rc = new ReturnCode();
                ParameterList p = new ParameterList();
                // All procedure inputs go in as parameters. @UserID is the logged-in user's ID,
                // and the discount list is passed through CNullToStr.
                p.addParameter("@PaymentIDs", System.Data.SqlDbType.VarChar, 0, paymentIDs);
                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, SessionID);
                p.addParameter("@PreIDs", System.Data.SqlDbType.VarChar, 0, preIDs);
                p.addParameter("@spdetails", System.Data.SqlDbType.VarChar, 0, spdetails);
                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                p.addParameter("@ChargeBacklist", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(chargeBacklist));
                // DBID above 1 runs the procedure on the routed sub-database. The parameter log
                // line is written only on the default path.
                if (DBID > 1)
                {
                    string subcon = t.SubConnStringRouteByDBID(DBID);
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(subcon));
                    rc = DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", p, dt);
                }
                else
                {
                    dbLog.LogMessage("Charge_Bill_DisplayForDZFP参数:" + paymentIDs + ",SessionID:" + SessionID + ",preIDs:" + preIDs + ",spdetails:" + spdetails + "");
                    rc = DataSource.RunProc("Charge_Bill_DisplayForDZFP", p, dt);
                }
                // A return code of zero or less aborts with the code in the message. The catch
                // below rethrows it.
                if (rc.Code > 0)
                {
                    // Evaluated once for all rows: 0 means the billing period is dropped from
                    // every item name.
                    int IsShowCalc = t.IsShowCalc2();//是否显示计费方式
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        //诺诺开票实体对象
                        NNEnterpriseKpDetailNew kpdetail = new NNEnterpriseKpDetailNew();
                        decimal BillFund = PublicFuction.CNullToDec(dr["BillFund"]);//开票金额
                        // With an original invoice number present, positive funds are negated, so
                        // 100 becomes -100. A negative BillFund coming from the data marks a red
                        // invoice the same way.
                        if (BillFund > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                        {
                            BillFund = 0 - BillFund;
                        }

                        if (BillFund < 0)
                        {
                            SPBZ = "-1";//负数为红票
                            SPBZTempBY = "2";
                        }
                        //求税率
                        string taxrate = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                        // Tax-inclusive amount is tax-excluded plus tax, then signed: 94.34 + 5.66
                        // gives '100.00', or '-100.00' on a red invoice.
                        string amount = ((PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * decimal.Parse(SPBZ)).ToString("0.00");
                        //开票金额合计
                        decimal TaxTotal = PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"]);
                        // Item name is the charge item plus its period. It is reduced to the bare
                        // item when IsShowCalc2 returned 0 or the period is '-', and then cut to
                        // 40 characters.
                        kpdetail.goodsname = PublicFuction.CNullToStr(dr["ChargeItemName"]) + PublicFuction.CNullToStr(dr["CalcDate"]);//开票项目名称
                        if (IsShowCalc == 0)
                        {
                            kpdetail.goodsname = PublicFuction.CNullToStr(dr["ChargeItemName"]);//开票项目名称
                        }
                        if (PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]) == "-")
                        {
                            kpdetail.goodsname = PublicFuction.CNullToStr(dr["ChargeItemName"]);//开票项目名称
                        }
                        if (kpdetail.goodsname.Length > 40)
                        {
                            kpdetail.goodsname = kpdetail.goodsname.Substring(0, 40);
                        }
                        // Quantity defaults to 1 with no unit. Only when parameter IsLJBL is 1 are
                        // PeriodCnt and PriceUnit taken from the row, and a PeriodCnt of 0 then
                        // makes the price division throw DivideByZeroException.
                        decimal PeriodCnt = 1;//数量
                        string PriceUnitDe = "";//单位
                        if (IsLJBL == 1)
                        {
                            PeriodCnt = PublicFuction.CNullToDec(dr["PeriodCnt"]);//(面积字段 
                            PriceUnitDe = PublicFuction.CNullToStr(dr["PriceUnit"]);//单位
                        }
                        // Charge type 3 gets quantity, price and unit only when both
                        // IsOpenQtcenter and IsOpenzyxh are 0. Other types need only
                        // IsOpenQtcenter to be 0. When skipped, num and price stay null.
                        if (PublicFuction.CNullToInt(dr["ChargeItemTypeID"]) == 3)
                        {
                            if (IsOpenQtcenter == 0 && IsOpenzyxh == 0)
                            {
                                kpdetail.num = (PeriodCnt * decimal.Parse(SPBZ)).ToString();//数量
                                // Unit price is the total divided by the quantity, to 8 places:
                                // 300 over 120 gives 2.5, with num '120', or '-120' on a red
                                // invoice.
                                kpdetail.price = Math.Round(TaxTotal / PeriodCnt, 8).ToString();//单价
                                kpdetail.unit = PriceUnitDe;//单位
                            }
                        }
                        else
                        {
                            if (IsOpenQtcenter == 0)
                            {
                                kpdetail.num = (PeriodCnt * decimal.Parse(SPBZ)).ToString();//数量
                                kpdetail.price = Math.Round(TaxTotal / PeriodCnt, 8).ToString();//单价
                                kpdetail.unit = PriceUnitDe;//单位

                            }
                        }


                        // For companies other than the two listed IDs, any specific factor besides
                        // '普通发票' collapses the line to quantity '1' priced at the whole row total.
                        // For example, a total of 300 gives num '1' and a price of 300.
                        if (COSystemLib.Ado.SystemCompany.Company.CompanyID != 220 && COSystemLib.Ado.SystemCompany.Company.CompanyID != 104)
                        {
                            if (PublicFuction.CNullToStr(TDYSNAME) != "" && PublicFuction.CNullToStr(TDYSNAME) != "普通发票")
                            {
                                kpdetail.num = "1";
                                kpdetail.price = Math.Round(TaxTotal, 8).ToString();
                            }
                        }
                        string yhzcbs = "0";//优惠政策标识
                        string yhzcmc = "";//优惠政策
                        string lslbs = "";//零税率标识
                        // InvType 4 and 5 take the preferential flag from ZZSTSGL. Other types
                        // send a preference flag, a policy name and a zero-rate flag only when the
                        // row's tax rate is 0; otherwise the flag is '0' and the other two are
                        // empty.
                        if (InvType == 4 || InvType == 5)
                        {
                            yhzcbs = PublicFuction.CNullToStr(dr["ZZSTSGL"]);
                        }
                        else
                        {
                            if (PublicFuction.CNullToDec(dr["TaxRate"]) == 0)
                            {
                                yhzcbs = PublicFuction.CNullToInt(dr["TaxPre"]).ToString();
                                yhzcmc = PublicFuction.CNullToStr(dr["TaxPreCon"]);
                                lslbs = PublicFuction.CNullToInt(dr["Lslbs"]).ToString();
                            }
                        }
                        kpdetail.withTaxFlag = "1";//1含税 否则不含税开票；
                        kpdetail.taxrate = taxrate;//税率
                        kpdetail.specType = PublicFuction.CNullToStr(dr["GGXH"]);//规格型号
                        // Unit is assigned from PriceUnitDe again here for every row, including
                        // the charge types skipped above.
                        kpdetail.unit = PriceUnitDe;//单位
                        kpdetail.goodsCode = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);//税收分类编码；可不填，但必须和企业名称、税号匹配
                        kpdetail.selfCode = "";//自行编码
                        kpdetail.invoiceLineProperty = "0";//	0正常行 1折扣行 2被折扣行.;可不填，默认为0正常行
                        kpdetail.favouredPolicyFlag = yhzcbs;//优惠政策标识
                        kpdetail.favouredPolicyName = yhzcmc;//优惠政策
                        kpdetail.zeroRateFlag = lslbs;//零税认标识
                        // Tax-excluded amount and tax are each signed and formatted to two places,
                        // matching the parts summed into taxIncludedAmount.
                        kpdetail.taxExcludedAmount = (PublicFuction.CNullToDec(dr["NotTaxAmount"]) * decimal.Parse(SPBZ)).ToString("0.00");// 不含税额到分
                        kpdetail.tax = (PublicFuction.CNullToDec(dr["TaxAmount"]) * decimal.Parse(SPBZ)).ToString("0.00");//税额
                        kpdetail.taxIncludedAmount = amount;
                        // Construction-service lines drop specification, unit, quantity and price.
                        // Real-estate sale and lease lines drop only specification and unit.
                        if (TDYSNAME == "建筑服务")
                        {
                            kpdetail.specType = "";//规格型号
                            kpdetail.unit = "";//单位
                            kpdetail.num = "";//数量
                            kpdetail.price = "";
                        }
                        else if (TDYSNAME == "不动产经营租赁服务" || TDYSNAME == "不动产销售")
                        {
                            kpdetail.specType = "";//规格型号
                            kpdetail.unit = "";//单位
                        }
                        decimal DisCount = PublicFuction.CNullToDec(dr["DisCount"]);
                        // A positive discount marks this line as the discounted line ('2'). The
                        // matching discount line ('1') is appended directly after it further down.
                        if (DisCount > 0)
                        {
                            kpdetail.invoiceLineProperty = "2";//	0正常行 1折扣行 2被折扣行.;可不填，默认为0正常行
                        }
                        else
                        {
                            kpdetail.invoiceLineProperty = "0";//	0正常行 1折扣行 2被折扣行.;可不填，默认为0正常行
                        }
                        NNEnterpriseKpDetailList.Add(kpdetail);

                        //备注
                        string BillRemarkParamTemp = BillRemarkParam;
                        // UseDegrees above 0 fills [仪表读数] with previous, current and used readings
                        // to two places; readings of 120 and 150 give 120.00, 150.00 and 30.00.
                        // Otherwise the placeholder is removed together with its neighbouring
                        // comma.
                        if (PublicFuction.CNullToDec(dt.Rows[i]["UseDegrees"]) > 0)//电卡
                        {
                            string DegreesRemark = "上期读数:" + PublicFuction.CNullToDec(dt.Rows[i]["LastReadDegree"]).ToString("0.00") + ",本期读数:" + PublicFuction.CNullToDec(dt.Rows[i]["CurrentReadDegree"]).ToString("0.00") + ",使用度数:" + PublicFuction.CNullToDec(dt.Rows[i]["UseDegrees"]).ToString("0.00");
                            BillRemarkParamTemp = BillRemarkParamTemp.Replace("[仪表读数]", DegreesRemark);
                        }
                        else
                        {
                            if (BillRemarkParamTemp.Contains(",[仪表读数]"))
                            {
                                BillRemarkParamTemp = BillRemarkParamTemp.Replace(",[仪表读数]", "");
                            }
                            else
                            {
                                BillRemarkParamTemp = BillRemarkParamTemp.Replace("[仪表读数],", "");
                            }
                        }
                        // When this item shows its billing period and the template has no separate
                        // [计费周期], the period is appended to the item name. Otherwise the name goes
                        // in alone.
                        if (t.IsShowCalc(PublicFuction.CNullToStr(dt.Rows[i]["ChargeItem"])) == 1 && !BillRemarkParamTemp.Contains("[计费周期]"))
                        {
                            BillRemarkParamTemp = BillRemarkParamTemp.Replace("[收费项目]", PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]) + PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]));
                        }
                        else
                        {
                            BillRemarkParamTemp = BillRemarkParamTemp.Replace("[收费项目]", PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]));
                        }
                        BillRemarkParamTemp = BillRemarkParamTemp.Replace("[计费周期]", PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]));
                        // The remaining placeholders become labelled values: price as stored, area
                        // or usage and amount to two places. A placeholder missing from the
                        // template changes nothing.
                        BillRemarkParamTemp = BillRemarkParamTemp.Replace("[单价]", "单价:" + PublicFuction.CNullToStr(dt.Rows[i]["Price"]));
                        BillRemarkParamTemp = BillRemarkParamTemp.Replace("[面积/用量]", "面积/用量:" + PublicFuction.CNullToDec(dt.Rows[i]["Amount"]).ToString("0.00"));
                        BillRemarkParamTemp = BillRemarkParamTemp.Replace("[面积]", "面积:" + PublicFuction.CNullToDec(dt.Rows[i]["Amount"]).ToString("0.00"));
                        BillRemarkParamTemp = BillRemarkParamTemp.Replace("[金额]", "金额:" + PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]).ToString("0.00"));
                        // [房产全称], survives only in the first row's text, so the property names are
                        // inserted once when the remark is built.
                        if (i > 0)
                        {
                            BillRemarkParamTemp = BillRemarkParamTemp.Replace("[房产全称],", "");
                        }

                        // Row texts are joined with ';', giving 'A;B;' for two rows; the trailing
                        // separator is removed later.
                        BillRemarkPY = BillRemarkPY + BillRemarkParamTemp + ";";

                        TaxAmount = TaxAmount + (PublicFuction.CNullToDec(dr["NotTaxAmount"]) * decimal.Parse(SPBZ));
                        NotTaxAmount = NotTaxAmount + (PublicFuction.CNullToDec(dr["TaxAmount"]) * decimal.Parse(SPBZ));
                        // Signed running total, including discount lines, that is checked against
                        // the quota after the loop.
                        TaxTotalAmount = TaxTotalAmount + ((PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * decimal.Parse(SPBZ));
                        // Local copy of each line, saved through SaveBillDetail once the pending
                        // record exists.
                        BillDetail billDetail = new BillDetail();
                        billDetail.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        billDetail.SPMC = kpdetail.goodsname;
                        billDetail.XMDJ = kpdetail.price;
                        billDetail.XMSL = kpdetail.num;
                        billDetail.NotTaxAmount = PublicFuction.CNullToDec(dr["NotTaxAmount"]) * decimal.Parse(SPBZ);
                        billDetail.TaxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]) * decimal.Parse(SPBZ);
                        billDetail.TaxRate = PublicFuction.CNullToDec(dr["TaxRate"]);
                        Details.Add(billDetail);
                        if (DisCount > 0)
                        {
                            // The discount is sent negative and split at the row's rate. At 6%, a
                            // discount of 10 becomes -10; -10 / 1.06 rounds to -9.43 tax-excluded,
                            // and -10 - (-9.43) = -0.57 tax. At rate 0 the whole discount is
                            // tax-excluded amount.
                            DisCount *= -1;
                            //诺诺开票实体对象
                            NNEnterpriseKpDetailNew kpdetail2 = new NNEnterpriseKpDetailNew();
                            decimal discountBill = Math.Round(DisCount / (PublicFuction.CNullToDec(dr["TaxRate"]) / 100 + 1), 2);
                            //求税额
                            decimal discounttax = DisCount - Math.Round(DisCount / (PublicFuction.CNullToDec(dr["TaxRate"]) / 100 + 1), 2);
                            //明细优惠行信息
                            kpdetail2.invoiceLineProperty = "1";//	0正常行 1折扣行 2被折扣行.;可不填，默认为0正常行
                            // The discount line copies name, tax code, price, unit, quantity,
                            // specification and policy flags from the discounted line; only the
                            // amounts differ.
                            kpdetail2.goodsname = kpdetail.goodsname;//开票项目名称
                            kpdetail2.goodsCode = kpdetail.goodsCode;
                            kpdetail2.price = kpdetail.price;
                            kpdetail2.unit = kpdetail.unit;
                            kpdetail2.num = kpdetail.num;
                            kpdetail2.specType = kpdetail.specType;
                            kpdetail2.taxExcludedAmount = discountBill.ToString("0.00");// 不含税额到分
                            kpdetail2.tax = discounttax.ToString("0.00");//税额
                            kpdetail2.taxIncludedAmount = DisCount.ToString();
                            kpdetail2.withTaxFlag = "1";//1含税 否则不含税开票；
                            kpdetail2.taxrate = taxrate;//税率
                            kpdetail2.favouredPolicyFlag = kpdetail.favouredPolicyFlag;//优惠政策标识
                            kpdetail2.favouredPolicyName = kpdetail.favouredPolicyName;//优惠政策
                            kpdetail2.zeroRateFlag = kpdetail.zeroRateFlag;//零税认标识
                            NNEnterpriseKpDetailList.Add(kpdetail2);

                            //增加优惠行 不含税金额累加,
                            NotTaxAmount = NotTaxAmount + discountBill;
                            //增加优惠行 税额累加
                            TaxAmount = TaxAmount + discounttax;
                            //增加优惠行 含税金额累加
                            TaxTotalAmount = TaxTotalAmount + DisCount;

                            // The local record of the discount line stores the negative discount
                            // as its price, with quantity '1'.
                            BillDetail t2 = new BillDetail();
                            t2.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                            t2.SPMC = kpdetail2.goodsname;
                            t2.XMDJ = DisCount.ToString();
                            t2.XMSL = "1";
                            t2.NotTaxAmount = discountBill;
                            t2.TaxAmount = discounttax;
                            t2.TaxRate = PublicFuction.CNullToDec(dr["TaxRate"]);
                            Details.Add(t2);

                        }

                    }
                }
                else
                {
                    throw new Exception("获取电子发票开票数据失败:" + rc.Code);
                }
                // A quota of 0 disables the check. Otherwise the absolute total is compared, so a
                // red total of -12000 fails a quota of 10000 just as +12000 would.
                if (taxInfo.Quota > 0 && taxInfo.Quota < Math.Abs(TaxTotalAmount))
                {
                    throw new Exception("开具单笔电子发票金额最大不能超过" + taxInfo.Quota);
                }

                // The template remark replaces BillRemark only for payment-based Alipay charges
                // with no remark given. In that case [房产全称], becomes the house list from
                // GetHouseList followed by ';'.
                if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(BillRemark) == "" && IsAlipayCharge == 1)
                {
                    if (BillRemarkPY != "")
                    {
                        // Removes the trailing ';' left by the row join.
                        BillRemark = BillRemarkPY.Substring(0, BillRemarkPY.Length - 1);
                    }
                    BillRemark = BillRemark.Replace("[房产全称],", t.GetHouseList(paymentIDs, DBID) + ";");
                }
                else
                {
                    BillRemark = PublicFuction.CNullToStr(BillRemark);
                }
                // A red invoice replaces any remark with a reference to the original code, the
                // original number and TZDBH. InvType 5 then uses the wording for special-invoice
                // information forms instead.
                if (SPBZ == "-1")
                {
                    BillRemark = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM) + " 红字发票信息确认单编号:" + TZDBH;
                }
                if (InvType == 5 && SPBZ == "-1")//增值红票
                {
                    BillRemark = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM) + " 开具红字增值税专用发票信息表编号:" + TZDBH;
                }
                // Remark is capped at 100 characters and the phone at 13, after the red text is
                // set, so a long reference can be cut short.
                if (BillRemark.Length > 100)
                {
                    BillRemark = BillRemark.Substring(0, 100);
                }
                if (PublicFuction.CNullToStr(MobilePhone).Length > 13)
                {
                    MobilePhone = PublicFuction.CNullToStr(MobilePhone).Substring(0, 13);
                }
                NNEnterpriseKp.terminalNumber = "";//
                NNEnterpriseKp.buyerTel = PublicFuction.CNullToStr(MobilePhone) == "" ? "" : PublicFuction.CNullToStr(MobilePhone);
                NNEnterpriseKp.listFlag = "0";
                NNEnterpriseKp.departmentId = taxInfo.AppDepartment;
                NNEnterpriseKp.clerkId = "";
                NNEnterpriseKp.remark = BillRemark;//备注
                // Checker and payee fall back to the logged-in user's name, or to 'admin' when
                // UserID is 0 or below.
                NNEnterpriseKp.checker = PublicFuction.CNullToStr(FHRUserName) == "" ? (COSystemLib.Ado.SystemUsers.UserID > 0 ? COSystemLib.Ado.SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(FHRUserName);//复核人
                NNEnterpriseKp.payee = PublicFuction.CNullToStr(SKRUserName) == "" ? (COSystemLib.Ado.SystemUsers.UserID > 0 ? COSystemLib.Ado.SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(SKRUserName);//收款人
                NNEnterpriseKp.buyerAddress = PublicFuction.CNullToStr(CustomerAddressPhone);//购买方地址及电话
                NNEnterpriseKp.buyerTaxNum = PublicFuction.CNullToStr(CustomerTaxCode);//购买方税号
                NNEnterpriseKp.invoiceType = SPBZTempBY;//1 蓝票 2 红票 
                NNEnterpriseKp.extensionNumber = "";//分机号

                // Specific-factor codes: 建筑服务 3, 货物运输服务 4, 不动产销售 5, 不动产经营租赁服务 6, anything else 0.
                NNEnterpriseKp.specificFactor = "0";//开票特定要素（不动产 建筑 典当 二手车 劳务派遣）
                if (TDYSNAME == "建筑服务")
                {
                    NNEnterpriseKp.specificFactor = "3";
                }
                else if (TDYSNAME == "不动产销售")
                {
                    NNEnterpriseKp.specificFactor = "5";
                }
                else if (TDYSNAME == "不动产经营租赁服务")
                {
                    NNEnterpriseKp.specificFactor = "6";
                }
                else if (TDYSNAME == "货物运输服务")
                {
                    NNEnterpriseKp.specificFactor = "4";
                }
                // TDYS03 holds '|'-separated positional values for the chosen factor. Construction
                // and transport read 5 parts and real-estate sale and lease read 7, so fewer parts
                // throw IndexOutOfRangeException. For the first three, part 2 equal to 'Y' sets
                // the cross-city flag to '1'.
                if (!string.IsNullOrEmpty(TDYS03))
                {
                    string SFKD = "0";
                    string[] TDYS = TDYS03.Split('|');
                    if (TDYSNAME == "建筑服务")
                    {
                        //建筑项目
                        invoiceBuildingInfo invoice = new invoiceBuildingInfo();
                        invoice.buildingAddress = TDYS[0];//建筑项目地址
                        invoice.detailAddress = TDYS[1];//建筑项目地址（详细）
                        if (TDYS[2] == "Y")
                        {
                            SFKD = "1";
                        }
                        invoice.crossCityFlag = SFKD;//是否跨地（市）标志(0-否,1-是)
                        invoice.itemName = TDYS[3];//工程项目名称
                        invoice.landVatItemNo = TDYS[4];//土地增值税项目编号
                        NNEnterpriseKp.invoiceBuildingInfo = invoice;
                    }
                    if (TDYSNAME == "不动产销售")
                    {
                        //销售不动产
                        realPropertySellInfo invoice = new realPropertySellInfo();
                        invoice.realPropertyAddress = TDYS[0];//不动产地址
                        invoice.detailAddress = TDYS[1];//不动产详细地址
                        if (TDYS[2] == "Y")
                        {
                            SFKD = "1";
                        }
                        invoice.crossCityFlag = SFKD;//是否跨地（市）标志(0-否,1-是)
                        invoice.realPropertyContractNumbe = TDYS[3];//不动产权证书/不动产登记证明号
                        invoice.incrementTaxNumber = TDYS[4];//增值税发票总张数
                        invoice.unit = TDYS[5];//计量单位
                        invoice.realPropertyCertificate = TDYS[6];//不动产权证书
                        // Price and signed tax amount come from the first data row only.
                        invoice.price = dt.Rows[0]["Price"].ToString();
                        invoice.taxAmount = PublicFuction.CNullToStr(PublicFuction.CNullToDec(dt.Rows[0]["TaxAmount"]) * decimal.Parse(SPBZ));
                        NNEnterpriseKp.realPropertySellInfo = invoice;
                    }
                    if (TDYSNAME == "不动产经营租赁服务")
                    {
                        realPropertyRentInfo invoice = new realPropertyRentInfo();
                        invoice.realPropertyAddress = TDYS[0];//出租方不动产地址
                        invoice.detailAddress = TDYS[1];//出租方不动产详细地址
                        if (TDYS[2] == "Y")
                        {
                            SFKD = "1";
                        }
                        invoice.crossCityFlag = SFKD;//是否跨地（市）标志(0-否,1-是)
                        invoice.rentStartDate = TDYS[3];//租赁起始时间
                        invoice.rentEndDate = TDYS[4];//租赁截止时间
                        invoice.realPropertyCertificate = TDYS[5];//不动产权证书
                        invoice.unit = TDYS[6];//计量单位
                        NNEnterpriseKp.realPropertyRentInfo = invoice;
                    }
                    if (TDYSNAME == "货物运输服务")
                    {
                        //货物运输
                        invoiceGoodsTransports invoice = new invoiceGoodsTransports();
                        invoice.transportTool = TDYS[0];
                        invoice.transportToolNum = TDYS[1];
                        invoice.origin = TDYS[2];
                        invoice.destination = TDYS[3];
                        invoice.goodsName = TDYS[4];
                        NNEnterpriseKp.invoiceGoodsTransports = invoice;
                    }
                }
                // Invoice line by InvType: 3 and 6 give 's', 4 gives 'pc', 5 gives 'bs', 7 gives
                // 'c', and anything else 'p'.
                string cta = "p";
                if (InvType == 3)
                {
                    cta = "s";//卷票
                }
                if (InvType == 4)
                {
                    cta = "pc";//增值普票
                }
                if (InvType == 5)
                {
                    cta = "bs";//增值红蓝票
                }
                if (InvType == 6)
                {
                    cta = "s";//卷票+收购
                }
                if (InvType == 7)
                {
                    cta = "c";////电子发票（二维码发票）
                }

                // Replaces the empty extension number set earlier with the terminal code from the
                // settings.
                NNEnterpriseKp.extensionNumber = taxInfo.InvoiceTerminalCode;//机器编号
                NNEnterpriseKp.invoiceLine = cta;//发票类型 普通发票：p 卷票：s 增值专用发票：c
                NNEnterpriseKp.email = Email;
                // Bank name and account number are joined with no separator: 'BankX' and '123'
                // give 'BankX123'.
                NNEnterpriseKp.salerAccount = taxInfo.BankName + taxInfo.BankNo;//销售银行账号
                NNEnterpriseKp.salerTel = taxInfo.LinkPhone;//销售电话
                NNEnterpriseKp.orderNo = FPQQLSH;//流水号
                NNEnterpriseKp.callBackUrl = "";
                NNEnterpriseKp.billInfoNo = TZDBH;//红字编号
                NNEnterpriseKp.vehicleFlag = "0";//机动车标识 
                NNEnterpriseKp.buyername = PublicFuction.CNullToStr(billTitle);
                // Invoice time is the local clock at submission, as text.
                NNEnterpriseKp.invoiceDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");//开票时间
                // Original code and number are left-padded with zeros to 12 and 8 digits, so
                // '1234' becomes '00001234'. Both stay empty on a blue invoice.
                NNEnterpriseKp.invoiceCode = PublicFuction.CNullToStr(YFPDM) != "" ? PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') : "";
                NNEnterpriseKp.invoiceNum = PublicFuction.CNullToStr(YFPHM) != "" ? PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0') : "";
                NNEnterpriseKp.salerAddress = taxInfo.Address;
                NNEnterpriseKp.clerk = taxInfo.UserName;//销售员
                // InvType below 4 names the issuer from KPRUserName, with the same fallback as
                // checker and payee. 4 and above keep the settings user name.
                if (InvType < 4)//卷票开具
                {
                    NNEnterpriseKp.clerk = PublicFuction.CNullToStr(KPRUserName) == "" ? (COSystemLib.Ado.SystemUsers.UserID > 0 ? COSystemLib.Ado.SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(KPRUserName);
                }
                // pushMode is '-1' with neither phone nor email, '0' with email only, '1' with
                // phone only, and '2' with both.
                NNEnterpriseKp.pushMode = "-1";//发送方式
                if (PublicFuction.CNullToStr(MobilePhone) == "" && PublicFuction.CNullToStr(Email) != "")
                {
                    NNEnterpriseKp.pushMode = "0";//只推送邮箱
                }
                else if (PublicFuction.CNullToStr(MobilePhone) != "" && PublicFuction.CNullToStr(Email) == "")
                {
                    NNEnterpriseKp.pushMode = "1";//只推送短信
                }
                else if (PublicFuction.CNullToStr(MobilePhone) != "" && PublicFuction.CNullToStr(Email) != "")
                {
                    NNEnterpriseKp.pushMode = "2";//全部都发送
                }
                NNEnterpriseKp.buyerPhone = PublicFuction.CNullToStr(MobilePhone);
                NNEnterpriseKp.buyerAccount = PublicFuction.CNullToStr(CustomerBankAccount);
                NNEnterpriseKp.productOilFlag = "0";
                NNEnterpriseKp.salerTaxNum = taxInfo.TaxNo;
                NNEnterpriseKp.listName = "";
                NNEnterpriseKp.proxyInvoiceFlag = "0";
                NNEnterpriseKp.invoiceDetail = NNEnterpriseKpDetailList;
                // The line list sits inside the order and the order inside the wrapper; the
                // wrapper is what gets serialized.
                NNEnterpriseKpOrder.order = NNEnterpriseKp;

                //插入开票信息到数据库
                DzID = t.SaveDzBillInfo(taxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, taxInfo.TaxNo, "", BillRemark, "", 0, DBID, InvType, "", "", "");
                if (DzID > 0)
                {
                    t.SaveBillDetail(Details, DzID, DBID);
                }
                // Serialized after the pending record is saved; the logged body and the sent body
                // are the same string.
                rtnstr = Newtonsoft.Json.JsonConvert.SerializeObject(NNEnterpriseKpOrder);
                method = "nuonuo.OpeMplatform.requestBillingNew";
                dbLog.LogMessage("诺诺全电开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + rtnstr);
                t.InsertSystemLog("诺诺全电开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + rtnstr);
                result = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, rtnstr.ToString());
                dbLog.LogMessage("诺诺全电开票返回:" + result);
                t.InsertSystemLog("诺诺全电开票返回:" + result);
                // 发票状态查询

                if (result.ToString().Contains("E0000"))
                {
                    // Reached when the substring E0000 appears anywhere in the reply. rtn2 is
                    // marked E0000 before the parsed code is checked.
                    rtn2.code = "E0000";
                    rtn = Newtonsoft.Json.JsonConvert.DeserializeObject<NNEnterpriseKpResult>(result);
                    if (rtn.code == "E0000")
                    {
                        // Waits 3 seconds before the first query. The serial number from the
                        // submission reply keys the polling and the final write-back.
                        System.Threading.Thread.Sleep(3000);
                        rtnstr2 = rtn.result.invoiceSerialNum;

                        dbLog.LogMessage("诺诺全电开票请求:" + elec_ServerIP + "?order=" + rtnstr);
                        t.InsertSystemLog("诺诺全电开票请求:" + elec_ServerIP + "?order=" + rtnstr + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",诺诺全电请求成功:" + rtn.describe + ",发票请求流水号" + rtnstr2);


                        // Unlike the order-number queries elsewhere, this query keys on serialNos
                        // and asks for no invoice details.
                        NNQueryElectricKp NNQ = new NNQueryElectricKp();
                        List<string> list = new List<string>();
                        list.Add(rtnstr2);
                        NNQ.isOfferInvoiceDetail = "0";
                        NNQ.serialNos = list;

                        rtnstr = Newtonsoft.Json.JsonConvert.SerializeObject(NNQ);
                        // Poll interval in seconds, taken from parameters; it defaults to 2 when
                        // the value is missing or not positive.
                        int siTime = PublicFuction.CNullToInt(pv.getParamValue("3035200625", "1")) > 0 ? PublicFuction.CNullToInt(pv.getParamValue("3035200625", "1")) : 2;
                        // Up to 11 queries, with a sleep after each miss. With the default
                        // interval the worst case waits 3 + 11 × 2 = 25 seconds plus request time.
                        for (int i = 0; i < 11; i++)
                        {
                            method = "nuonuo.OpeMplatform.queryInvoiceResult";
                            result = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, rtnstr.ToString());
                            dbLog.LogMessage("诺诺全电开票返回:" + result);
                            t.InsertSystemLog("诺诺全电开票返回:" + result);
                            rtn2 = Newtonsoft.Json.JsonConvert.DeserializeObject<NNQueryElectricKpResult>(result);
                            // Stops when the submission code is E0000 and the latest query reports
                            // status '2', by setting i to 11.
                            if (rtn.code == "E0000" && PublicFuction.CNullToStr(rtn2.result[0].status) == "2")
                            {
                                i = 11;
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(siTime * 1000);
                            }
                        }
                        // Status '20' with no invoice number returns at once and skips the final
                        // write-back.
                        if (rtn.code == "E0000" && PublicFuction.CNullToStr(rtn2.result[0].invoiceNo) == "" && PublicFuction.CNullToStr(rtn2.result[0].status) == "20")
                        {
                            return rtn2;
                        }

                        if (rtn.code == "E0000")
                        {
                            rtn2.code = "E0000";
                            dbLog.LogMessage("诺诺全电查询请求:" + elec_ServerIP + "?order=" + rtnstr);
                            t.InsertSystemLog("诺诺全电查询请求:" + elec_ServerIP + "?order=" + rtnstr + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",诺诺全电请求成功:" + rtn2.result[0].statusMsg + ",发票请求流水号" + rtnstr2);
                        }
                        else
                        {
                            dbLog.LogMessage("诺诺全电查询请求:" + elec_ServerIP + "?order=" + rtnstr);
                            t.InsertSystemLog("诺诺全电查询请求:" + elec_ServerIP + "?order=" + rtnstr + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",诺诺全电请求失败:" + rtn2.result[0].statusMsg + ",发票请求流水号" + rtnstr2);
                        }
                    }//开具结果查询结果判断

                    else
                    {
                        dbLog.LogMessage("诺诺全电开票请求:" + elec_ServerIP + "?order=" + rtnstr);
                        t.InsertSystemLog("诺诺全电开票请求:" + elec_ServerIP + "?order=" + rtnstr + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",诺诺全电请求失败:" + rtn.describe);
                    }
                    // Only a reply with an invoice number writes the record again, with the serial
                    // number and status 1. Otherwise the pending record stays as it was.
                    if (rtn.code == "E0000" && PublicFuction.CNullToStr(rtn2.result[0].invoiceNo) != "")
                    {
                        DzID = t.SaveDzBillInfo(taxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, rtnstr2, FPQQLSH, taxInfo.TaxNo, "", BillRemark, "", 1, DBID, InvType, "", "", "");//最后根据返回结果回写
                    }
                }
                else
                {
                    // Failure reply: its code and describe are copied onto the returned result
                    // instead of throwing.
                    NNEnterpriseKpFailResult NNEnterpriseKp2 = new NNEnterpriseKpFailResult();
                    NNEnterpriseKp2 = Newtonsoft.Json.JsonConvert.DeserializeObject<NNEnterpriseKpFailResult>(result);
                    rtn2.code = NNEnterpriseKp2.code;
                    rtn2.describe = NNEnterpriseKp2.describe;
                    dbLog.LogMessage("诺诺全电开票请求:" + elec_ServerIP + "?order=" + rtnstr);
                    t.InsertSystemLog("诺诺全电开票请求:" + elec_ServerIP + "?order=" + rtnstr + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",诺诺全电请求失败:" + NNEnterpriseKp2.describe);

                }
            }
            catch (Exception ex)
            {
                // Any exception, including quota and data failures, is rethrown as a plain
                // Exception with the same message.
                NNEnterpriseKpFailResult NNEnterpriseKp2 = new NNEnterpriseKpFailResult();
                NNEnterpriseKp2 = Newtonsoft.Json.JsonConvert.DeserializeObject<NNEnterpriseKpFailResult>(result);
                throw new Exception(ex.Message);
            }
            // Returns the last query reply or the failure result. A result that was never filled
            // keeps a null code.
            return rtn2;
        }

        /// <summary>
        /// 红字信息表申请 只在红票接口调用里面调用
        /// </summary>
        /// <param name="billTitle">发票抬头</param>
        /// <param name="paymentIDs">缴款IDs</param>
        /// <param name="preIDs">预缴款IDs</param>
        /// <param name="SessionID">会话ID</param>
        /// <param name="DBID">数据库ID</param>
        /// <param name="InvType">发票类型</param>
        /// <returns></returns>
        public string PostDZFPInvoiceRedConfirmApply(string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int InvType)
        {
            //创建参数要求list
            List<BillDetail> Details = new List<BillDetail>();
            //准备调数据
            //申请编号返回
            string result = string.Empty;
            // First step of red reversal: submits a red-confirmation request for the blue invoice
            // YFPHM/YFPDM. On success it stores the bill id in Bill_BillUsed.ResBillApplyNo and
            // returns it. A failure returns '-1诺诺错误,' followed by the raw reply, so callers test
            // for the '-1' prefix.
            string SendStr2 = string.Empty;
            //蓝字发票查询传入数据
            invoice_redConfirmApply rca = new invoice_redConfirmApply();
            //申请接口返回
            invoice_red_applyResult arr = new invoice_red_applyResult();
            //红字查询返回
            invoice_redConfirmResult org = new invoice_redConfirmResult();
            HouseTaxInfo taxInfo = new HouseTaxInfo();

            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                taxInfo = t.GetHouseTaxSetting2(preIDs);
            }
            else
            {
                taxInfo = t.GetHouseTaxSetting(paymentIDs);
            }
            NNtaxnum = taxInfo.TaxNo;
            if (IsNuonuoSj == "3")
            {
                access_token = taxInfo.DzToken;
            }
            else
            {
                access_token = taxInfo.Token;
            }
            APPKey = taxInfo.AppID;
            APPSecret = taxInfo.AppKey;
            elec_ServerIP = taxInfo.dzfpURL;
            unitMethod();

            COSystemLib.Ado.SystemParamValue pv = new COSystemLib.Ado.SystemParamValue();
            string BillRemarkParam = PublicFuction.CNullToStr(pv.getParamValue("303534090", "1"));
            int IsLJBL = PublicFuction.CNullToInt(pv.getParamValue("3035200605", "19"));//开票是否向上保留两位小数；1：不是；其他数值：是
            int IsOpenQtcenter = PublicFuction.CNullToInt(pv.getParamValue("3035200605", "26"));//开票是否开2选择0：不是；其他数值：是
            int IsOpenzyxh = PublicFuction.CNullToInt(pv.getParamValue("3035200605", "29"));//开票是否开票10108,99999；优惠前 优惠优惠后；0：不是；其他数值：是

            try
            {

                #region 蓝字发票查询

                //获取蓝票信息
                string invoiceLine = "p";//发票类型 普通发票：p 卷票：s 增值专用发票：c



                // Blue-invoice line by InvType: 3, 6 and 7 give 's', 4 gives 'pc', 5 gives 'bs',
                // and anything else 'p'. Unlike issuing, InvType 7 maps to 's' here.
                if (InvType == 3)
                {
                    invoiceLine = "s";//卷票
                }
                if (InvType == 4)
                {
                    invoiceLine = "pc";//增值普票
                }
                if (InvType == 5)
                {
                    invoiceLine = "bs";//增值红蓝票
                }
                if (InvType == 6)
                {
                    invoiceLine = "s";//卷票+收购
                }
                if (InvType == 7)
                {
                    invoiceLine = "s";//电子类+收购
                }
                rca.blueInvoiceLine = invoiceLine;
                // Reuses a bill id saved by an earlier application for this invoice number. When
                // none exists, a yyyyMMddHHmmss timestamp of the current time is used.
                string bitId = GetBillNo(YFPHM);//开票请求有返回值billNo，红字请求时BillNo应该使用开票请求的返回值
                if (bitId == null || bitId == "")
                {
                    bitId = DateTime.Now.ToString("yyyyMMddHHmmss");
                }
                rca.billId = bitId;
                rca.applySource = "0";
                // InvType above 3 identifies the blue invoice by its electronic number alone. 3
                // and below send the paper number and code instead.
                if (InvType > 3)
                {
                    rca.blueElecInvoiceNumber = PublicFuction.CNullToStr(YFPHM) != "" ? PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0') : "";
                    rca.blueInvoiceNumber = "";
                    rca.blueInvoiceCode = "";

                }
                else
                {
                    rca.blueElecInvoiceNumber = "";
                    rca.blueInvoiceNumber = PublicFuction.CNullToStr(YFPHM) != "" ? PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0') : "";
                    rca.blueInvoiceCode = PublicFuction.CNullToStr(YFPDM);
                }
                rca.sellerTaxNo = taxInfo.TaxNo;
                rca.sellerName = PublicFuction.CNullToStr(taxInfo.CompanyName);
                rca.buyerName = PublicFuction.CNullToStr(billTitle);
                rca.buyerTaxNo = PublicFuction.CNullToStr(CustomerTaxCode);
                // Reason '2' is sent for every request.
                rca.redReason = "2";
                // Only company ID 3 also sends the terminal code as the extension number.
                if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 3)//该组织红票开票时传机器编号作为分机号
                {
                    rca.extensionNumber = taxInfo.InvoiceTerminalCode;//设备号
                }
                //调用冲红蓝字发票信息确认

                SendStr2 = Newtonsoft.Json.JsonConvert.SerializeObject(rca);
                method = "nuonuo.OpeMplatform.saveInvoiceRedConfirm";

                dbLog.LogMessage("诺诺全电红字确认单申请接口开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + SendStr2);
                t.InsertSystemLog("诺诺全电红字确认单申请接口开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + SendStr2);
                result = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, SendStr2.ToString());
                dbLog.LogMessage("诺诺全电-红字信息表申请返回:" + result);
                t.InsertSystemLog("诺诺全电-红字信息表申请返回:" + result);

                // Success is the substring E0000 anywhere in the reply. Only then is the bill id
                // saved against the blue invoice number, so a retry after failure produces a fresh
                // timestamp id.
                if (result.ToString().Contains("E0000"))
                {
                    this.SaveBillNo(YFPHM, bitId);
                    return bitId;
                }
                else
                {
                    dbLog.LogMessage("诺诺全电-红字信息表申请错误报文返回:" + elec_ServerIP + "?order=" + SendStr2);
                    t.InsertSystemLog("诺诺全电-红字信息表申请错误报文返回:" + elec_ServerIP + "?order=" + SendStr2);
                    return "-1诺诺错误," + result;
                }
                #endregion


            }

            catch (Exception ex)
            {
                // Rethrows with only the message, as in the other methods.
                throw new Exception(ex.Message);
            }

        }
        /// <summary>
        /// 红字信息表申请-&gt;红字信息表刷新接口
        /// </summary>
        /// <param name="paymentIDs">缴款IDs</param>
        /// <param name="preIDs">预缴款IDs</param>
        /// <param name="InvType">发票类型</param>
        /// <param name="BillNum">蓝字发票号码</param>
        /// <returns></returns>
        public string PostDZFPRedConfirmRefresh(string paymentIDs, string preIDs, int InvType, string BillNum)
        {
            //准备调数据
            //申请红字发票信息表返回
            invoice_redConfirmResult rca = new invoice_redConfirmResult();
            //返回字符串
            string result = "";
            // Second step: looks up the confirmation by the bill id saved in the first step. Once
            // it has a uuid, it stores bill id, uuid and number on the blue invoice and returns
            // 'billId|uuid|number'. Otherwise it returns '-1|' followed by a message.
            string TZDBH = "";
            string BillUuid = "";            
            string bitId2 = GetBillNo(BillNum);//开票请求有返回值billNo，红字请求时BillNo应该使用开票请求的返回值
            //发票请求查询
            rca = this.redConfirmQuery(paymentIDs, preIDs, bitId2);
            if (rca.code == "E0000")
            {

                // Only the first entry of the returned list is used. Its billNo becomes TZDBH, the
                // number the issuing call puts into billInfoNo and the remark.
                BillUuid = rca.result.list[0].billUuid;
                TZDBH = rca.result.list[0].billNo;
                if (BillUuid != "" && BillUuid != null)
                {
                    // Writes ResBillNo, BillUuid and BillInfoNo, which FastInvoiceRed reads back
                    // before issuing.
                    SaveBillInfoNo(BillNum, bitId2, BillUuid, TZDBH);
                    return bitId2 + "|" + BillUuid + "|" + TZDBH;
                }
                else
                {
                    return "-1|查询失败，红字信息表编号为空,请稍后1分钟再次查询";
                }

            }
            else
            {
                return "-1|查询失败，诺诺错误:" + rca.describe;
            }

        }
        /// <summary>
        /// 红字快速开票
        /// </summary>
        /// <param name="FPQQLSH">发票请求流水号</param>
        /// <param name="billTitle">发票抬头</param>
        /// <param name="paymentIDs">缴款IDs</param>
        /// <param name="preIDs">预缴款IDs</param>
        /// <param name="SessionID">会话ID</param>
        /// <param name="DBID">数据库ID</param>
        /// <param name="IsAlipayCharge">是否支付宝缴费</param>
        /// <param name="InvType">发票类型</param>
        /// <returns></returns>
        public NNQueryElectricKpResult FastInvoiceRed(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int IsAlipayCharge, int InvType)
        {
            //创建参数要求list
            List<BillDetail> Details = new List<BillDetail>();
            //准备调数据
            //服务器返回结果
            string rtnstr = string.Empty;
            // Final step: issues the red invoice from the stored confirmation, writes a pending
            // record, submits fastInvoiceRed and polls the result. It returns the last query
            // reply, or an empty result when submission does not succeed.
            string rtnstr2 = string.Empty;
            //开票申请
            invoice_fastInvoiceRed fastInvoiceRed = new invoice_fastInvoiceRed();
            //开票查询返回值
            NNQueryElectricKpResult rtn = new NNQueryElectricKpResult();
            HouseTaxInfo taxInfo = new HouseTaxInfo();

            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                taxInfo = t.GetHouseTaxSetting2(preIDs);
            }
            else
            {
                taxInfo = t.GetHouseTaxSetting(paymentIDs);
            }
            NNtaxnum = taxInfo.TaxNo;
            if (IsNuonuoSj == "3")
            {
                access_token = taxInfo.DzToken;
            }
            else
            {
                access_token = taxInfo.Token;
            }
            APPKey = taxInfo.AppID;
            APPSecret = taxInfo.AppKey;
            elec_ServerIP = taxInfo.dzfpURL;
            unitMethod();

            //获取系统参数参数
            COSystemLib.Ado.SystemParamValue pv = new COSystemLib.Ado.SystemParamValue();

            #region 蓝字发票查询

            try
            {

                #region 开票
                //调用冲红蓝字发票信息确认
                string invoiceLine = "pc";//发票类型 普通发票：p 卷票：s 增值专用发票：c
                // Line by InvType: 5 gives 'bs', 6 and 7 give 's', and anything else 'pc'.
                if (InvType == 5)
                {
                    invoiceLine = "bs";//增值红蓝票
                }
                if (InvType == 6)
                {
                    invoiceLine = "s";//卷票+收购
                }
                if (InvType == 7)
                {
                    invoiceLine = "s";//电子票（二维码发票）
                }
                fastInvoiceRed.invoiceLine = invoiceLine;
                // Needs a Bill_BillUsed row for YFPHM whose BillInfoNo and BillUuid were stored by
                // PostDZFPRedConfirmRefresh. Empty values throw, asking the user to query again
                // before reversing.
                System.Data.DataTable dt = GetBillNoInfo(YFPHM);
                if (PublicFuction.CNullToStr(dt.Rows[0]["BillInfoNo"]) == "" || PublicFuction.CNullToStr(dt.Rows[0]["BillUuid"]) == "")
                {
                    throw new Exception("红字申请编号为空不允许红冲!请稍后查询再红冲");
                }
                fastInvoiceRed.orderNo = FPQQLSH;//流水号
                fastInvoiceRed.taxNum = NNtaxnum;//开票方税号
                // billNo comes from the BillInfoNo column, the number stored from the confirmation
                // query.
                fastInvoiceRed.billNo = PublicFuction.CNullToStr(dt.Rows[0]["BillInfoNo"]);//蓝字发票BillNo
                fastInvoiceRed.billUuid = PublicFuction.CNullToStr(dt.Rows[0]["BillUuid"]);//红字确认单BillUuid

                // InvType 4 and 5 send the electronic number only; other types send the paper
                // number and code.
                if (InvType == 4 || InvType == 5)
                {
                    fastInvoiceRed.elecInvoiceNumber = PublicFuction.CNullToStr(YFPHM) != "" ? PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0') : "";
                    fastInvoiceRed.invoiceNumber = "";
                    fastInvoiceRed.invoiceCode = "";
                }
                else
                {
                    fastInvoiceRed.elecInvoiceNumber = "";
                    fastInvoiceRed.invoiceNumber = PublicFuction.CNullToStr(YFPHM) != "" ? PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0') : "";
                    fastInvoiceRed.invoiceCode = PublicFuction.CNullToStr(YFPDM);
                }

                long DzID = 0;
                // Pending record with the remark text plus YFPHM. Details is never filled in this
                // method, so SaveBillDetail receives an empty list.
                DzID = t.SaveDzBillInfo(taxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, taxInfo.TaxNo, "", "对应正数发票代码:" + YFPHM, "", 0, DBID, InvType, "", "", "");
                if (DzID > 0)
                {
                    t.SaveBillDetail(Details, DzID, DBID);
                }

                rtnstr2 = Newtonsoft.Json.JsonConvert.SerializeObject(fastInvoiceRed);
                method = "nuonuo.OpeMplatform.fastInvoiceRed";

                dbLog.LogMessage("诺诺全电红字快速开票接口开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + rtnstr2);
                t.InsertSystemLog("诺诺全电红字快速开票接口开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + rtnstr2);
                rtnstr = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, rtnstr2.ToString());
                dbLog.LogMessage("诺诺全电-红字快速开票返回:" + rtnstr);
                t.InsertSystemLog("诺诺全电-红字快速开票返回:" + rtnstr);
                // On a reply containing E0000, result.invoiceSerialNum becomes the key of the
                // polling query.
                if (rtnstr.ToString().Contains("E0000"))
                {


                    dbLog.LogMessage("诺诺全电开票请求:" + elec_ServerIP + "?order=" + rtnstr2);
                    t.InsertSystemLog("诺诺全电开票请求:" + elec_ServerIP + "?order=" + rtnstr2 + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",诺诺全电请求成功:" + rtn.describe + ",发票请求流水号" + FPQQLSH);

                    NNQueryElectricKp NNQ = new NNQueryElectricKp();
                    List<string> list = new List<string>();
                    Newtonsoft.Json.Linq.JObject jNN2 = Newtonsoft.Json.Linq.JObject.Parse(rtnstr);
                    string serialNo = PublicFuction.CNullToStr(jNN2["result"]["invoiceSerialNum"]);
                    list.Add(serialNo);
                    NNQ.serialNos = list;
                    rtnstr2 = Newtonsoft.Json.JsonConvert.SerializeObject(NNQ);
                    // Same poll interval parameter and 2-second default as in issuing.
                    int siTime = PublicFuction.CNullToInt(pv.getParamValue("3035200625", "1")) > 0 ? PublicFuction.CNullToInt(pv.getParamValue("3035200625", "1")) : 2;
                    // The counter also advances in the miss branch. A run with no status '2'
                    // therefore queries 6 times, at i = 0, 2, 4, 6, 8 and 10, sleeping after each.
                    for (int i = 0; i < 11; i++)
                    {
                        method = "nuonuo.OpeMplatform.queryInvoiceResult";
                        rtnstr = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, rtnstr2.ToString());
                        dbLog.LogMessage("诺诺全电开票返回:" + rtnstr);
                        t.InsertSystemLog("诺诺全电开票返回:" + rtnstr);
                        rtn = Newtonsoft.Json.JsonConvert.DeserializeObject<NNQueryElectricKpResult>(rtnstr);
                        if (rtn.code == "E0000" && PublicFuction.CNullToStr(rtn.result[0].status) == "2")
                        {
                            i = 11;
                            // Same arguments as the pending write except status 1. No serial
                            // number is passed.
                            t.SaveDzBillInfo(taxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, taxInfo.TaxNo, "", "对应正数发票代码:" + YFPHM, "", 1, DBID, InvType, "", "", "");
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(siTime * 1000);
                            i++;
                        }
                    }
                    // Both branches log the first result's status message.
                    if (rtn.code == "E0000")
                    {
                        dbLog.LogMessage("诺诺全电查询请求:" + elec_ServerIP + "?order=" + rtnstr2);
                        t.InsertSystemLog("诺诺全电查询请求:" + elec_ServerIP + "?order=" + rtnstr2 + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",诺诺全电请求成功:" + rtn.result[0].statusMsg + ",发票请求流水号");
                    }
                    else
                    {
                        dbLog.LogMessage("诺诺全电查询请求:" + elec_ServerIP + "?order=" + rtnstr2);
                        t.InsertSystemLog("诺诺全电查询请求:" + elec_ServerIP + "?order=" + rtnstr2 + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",诺诺全电请求失败:" + rtn.result[0].statusMsg + ",发票请求流水号");
                    }
                }
                else
                {
                    dbLog.LogMessage("诺诺全电-红字快速开票错误报文返回:" + elec_ServerIP + "?order=" + rtnstr2);
                    t.InsertSystemLog("诺诺全电-红字快速开票错误报文返回:" + elec_ServerIP + "?order=" + rtnstr2);
                }
                #endregion

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
            #endregion

            // rtn is the last polling reply, or a blank result when submission did not succeed.
            return rtn;
        }

        /// <summary>
        /// Returns the first column, ResBillApplyNo, of the first Bill_BillUsed row with this
        /// number, or an empty string when none matches.
        /// </summary>
        private string GetBillNo(string YFPHM)
        {
            DataTable dt = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 100, YFPHM);
            // ResBillApplyNo is selected first, so column 0 is that value whatever the table's own
            // column order.
            string sql = " Select ResBillApplyNo,* From Bill_BillUsed  with (nolock)  where BillNum=@BillNum ";

            DataSource.Query(sql, p, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Same lookup as GetBillNo but returns the whole table, so FastInvoiceRed can read
        /// BillInfoNo and BillUuid. An unmatched number gives an empty table.
        /// </summary>
        private DataTable GetBillNoInfo(string YFPHM)
        {
            DataTable dt = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 100, YFPHM);
            string sql = " Select ResBillApplyNo,* From Bill_BillUsed  with (nolock)  where BillNum=@BillNum ";

            DataSource.Query(sql, p, dt);


            return dt;
        }
        /// <summary>
        /// Stores the bill id in ResBillApplyNo for every row with this number. It returns the
        /// first cell of any rows the call yields, or an empty string.
        /// </summary>
        private string SaveBillNo(string YFPHM, string BillNo)
        {
            DataTable dt = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 100, YFPHM);
            p.addParameter("@BillNo", System.Data.SqlDbType.VarChar, 100, BillNo);
            string sql = " update  Bill_BillUsed set ResBillApplyNo=@BillNo where BillNum=@BillNum  ";

            DataSource.Query(sql, p, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// The two-argument form writes only ResBillNo. The four-argument overload below also
        /// writes BillUuid and BillInfoNo.
        /// </summary>
        private string SaveBillInfoNo(string YFPHM, string BillInfoNo)
        {
            DataTable dt = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 100, YFPHM);
            p.addParameter("@BillInfoNo", System.Data.SqlDbType.VarChar, 100, BillInfoNo);
            string sql = " update  Bill_BillUsed set ResBillNo=@BillInfoNo where BillNum=@BillNum  ";

            DataSource.Query(sql, p, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Stores bill id, uuid and number from the confirmation query in one update keyed by the
        /// blue invoice number.
        /// </summary>
        private string SaveBillInfoNo(string YFPHM, string BillNo, string BillUuid, string BillInfoNo)
        {
            DataTable dt = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 100, YFPHM);
            p.addParameter("@BillNo", System.Data.SqlDbType.VarChar, 100, BillNo);
            p.addParameter("@BillUuid", System.Data.SqlDbType.VarChar, 100, BillUuid);
            p.addParameter("@BillInfoNo", System.Data.SqlDbType.VarChar, 100, BillInfoNo);
            string sql = " update  Bill_BillUsed set ResBillNo=@BillNo,BillUuid=@BillUuid,BillInfoNo=@BillInfoNo where BillNum=@BillNum  ";

            DataSource.Query(sql, p, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 查询BillUuid
        /// </summary>
        /// <param name="BillNum"></param>
        /// <returns></returns>
        public DataTable FindBillUuid(string BillNum)
        {
            // A null or empty BillNum returns an empty table without a query. Otherwise the table
            // holds all columns of the matching Bill_BillUsed rows.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            if (!string.IsNullOrEmpty(BillNum))
            {
                ParameterList p = new ParameterList();
                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 100, BillNum);
                string strSql = @" select * from Bill_BillUsed WITH(NOLOCK) where BillNum=@BillNum " + " \n";
                rc = DataSource.Query(strSql, p, dt);
            }
            return dt;
        }

        /// <summary>
        /// 红字发票信息表查询
        /// </summary>
        /// <param name="paymentIDs">缴款IDs</param>
        /// <param name="preIDs">预缴款IDs</param>
        /// <param name="billNo">红字发票信息表单号</param>
        /// <returns></returns>
        public invoice_redConfirmResult redConfirmQuery(string paymentIDs, string preIDs, string billNo)
        {
            // Queries red confirmations by bill id, acting as merchant (identity '0'). It returns
            // the parsed reply only when the reply contains billUuid. Any other reply is stored
            // whole in describe, with code left null.
            try
            {
                HouseTaxInfo taxInfo = new HouseTaxInfo();
                invoice_redConfirmQuery rca = new invoice_redConfirmQuery();
                invoice_redConfirmResult rcr = new invoice_redConfirmResult();
                if (PublicFuction.CNullToStr(paymentIDs) == "")
                {
                    taxInfo = t.GetHouseTaxSetting2(preIDs);
                }
                else
                {
                    taxInfo = t.GetHouseTaxSetting(paymentIDs);
                }
                NNtaxnum = taxInfo.TaxNo;
                if (IsNuonuoSj == "3")
                {
                    access_token = taxInfo.DzToken;
                }
                else
                {
                    access_token = taxInfo.Token;
                }
                APPKey = taxInfo.AppID;
                APPSecret = taxInfo.AppKey;
                elec_ServerIP = taxInfo.dzfpURL;
                unitMethod();
                rca.identity = "0";
                rca.billId = billNo;
                // The window runs from 59 days ago to today, which keeps it within the 60-day span
                // the request class describes.
                rca.billTimeStart = DateTime.Now.AddDays(-59).ToString("yyyy-MM-dd");
                rca.billTimeEnd = DateTime.Now.ToString("yyyy-MM-dd");
                string sr = Newtonsoft.Json.JsonConvert.SerializeObject(rca);
                string method = "nuonuo.OpeMplatform.queryInvoiceRedConfirm";
                dbLog.LogMessage("诺诺全电红字信息表查询请求报文:" + elec_ServerIP + "?order=" + sr);
                t.InsertSystemLog("诺诺全电红字信息表查询请求报文:" + elec_ServerIP + "?order=" + sr);
                string result = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, sr.ToString());
                if (result.Contains("billUuid"))
                {
                    rcr = Newtonsoft.Json.JsonConvert.DeserializeObject<invoice_redConfirmResult>(result);
                }
                else
                {
                    rcr.describe = result;
                }

                dbLog.LogMessage("诺诺全电红字信息表查询返回报文:" + elec_ServerIP + "?order=" + result);
                t.InsertSystemLog("诺诺全电红字信息表查询返回报文:" + elec_ServerIP + "?order=" + result);
                return rcr;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 刷新发票详情请求
        /// </summary>
        /// <param name="paymentIDs"></param>
        /// <param name="preIDs"></param>
        /// <param name="billUuid">确认单UUID</param>
        /// <param name="InvType">发票类型</param>
        /// <returns></returns>
        public invoice_redConfirmRefreshResult RedRefreshLoad(string paymentIDs, string preIDs, string billUuid, int InvType)
        {
            // Asks the platform to refresh a confirmation by uuid, acting as merchant, with the
            // same 59-day window. An empty reply returns a blank result; any other reply is
            // deserialized as it is.
            try
            {
                HouseTaxInfo taxInfo = new HouseTaxInfo();
                invoice_redConfirmRefresh rca = new invoice_redConfirmRefresh();
                invoice_redConfirmRefreshResult rcr = new invoice_redConfirmRefreshResult();
                //获取开票机信息
                if (PublicFuction.CNullToStr(paymentIDs) == "")
                {
                    taxInfo = t.GetHouseTaxSetting2(preIDs);
                }
                else
                {
                    taxInfo = t.GetHouseTaxSetting(paymentIDs);
                }
                NNtaxnum = taxInfo.TaxNo;
                if (IsNuonuoSj == "3")
                {
                    access_token = taxInfo.DzToken;
                }
                else
                {
                    access_token = taxInfo.Token;
                }
                APPKey = taxInfo.AppID;
                APPSecret = taxInfo.AppKey;
                elec_ServerIP = taxInfo.dzfpURL;
                unitMethod();



                rca.billUuid = billUuid;
                rca.identity = "0";
                rca.startTime = DateTime.Now.AddDays(-59).ToString("yyyy-MM-dd");
                rca.endTime = DateTime.Now.ToString("yyyy-MM-dd");



                string method = "nuonuo.OpeMplatform.refreshInvoiceRedConfirm";
                string sr = Newtonsoft.Json.JsonConvert.SerializeObject(rca);
                dbLog.LogMessage("诺诺全电诺诺全电开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + sr);
                t.InsertSystemLog("诺诺全电诺诺全电开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + sr);
                string result = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method, sr.ToString());
                if (result != "")
                {
                    rcr = Newtonsoft.Json.JsonConvert.DeserializeObject<invoice_redConfirmRefreshResult>(result);
                }
                dbLog.LogMessage("诺诺全电红字信息表查询返回报文:" + elec_ServerIP + "?order=" + result);
                t.InsertSystemLog("诺诺全电红字信息表查询返回报文:" + elec_ServerIP + "?order=" + result);
                return rcr;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Top-level body of requestBillingNew. Newtonsoft serializes it as {"order": {...}}, so
        /// property names here and in the nested classes are the JSON keys the platform receives.
        /// </summary>
        public class NNEnterpriseKpOrderNew
        {

            private NNEnterpriseKpOrderSyncNew order_;
            public NNEnterpriseKpOrderSyncNew order
            {
                get { return order_; }
                set { order_ = value; }
            }
        }
        /// <summary>
        /// 诺诺开票请求类
        /// </summary>
        public class NNEnterpriseKpOrderSyncNew
        {
            /// <summary>
            /// 终端号
            /// </summary>
            private string terminalNumber_;
            /// <summary>
            /// Each property wraps a private backing field; renaming a property changes its JSON
            /// key. The issuing code sets terminalNumber to an empty string.
            /// </summary>
            public string terminalNumber
            {
                get { return terminalNumber_; }
                set { terminalNumber_ = value; }
            }

            /// <summary>
            /// 商品明细
            /// </summary>
            private List<NNEnterpriseKpDetailNew> invoiceDetail_;
            /// <summary>
            /// Regular and discount lines in insertion order; each discount line directly follows
            /// its discounted line.
            /// </summary>
            public List<NNEnterpriseKpDetailNew> invoiceDetail
            {
                get { return invoiceDetail_; }
                set { invoiceDetail_ = value; }
            }

            /// <summary>
            /// 购方手机号
            /// </summary>
            private string buyerTel_;
            public string buyerTel
            {
                get { return buyerTel_; }
                set { buyerTel_ = value; }
            }

            /// <summary>
            /// 清单标志
            /// </summary>
            private string listFlag_;
            public string listFlag
            {
                get { return listFlag_; }
                set { listFlag_ = value; }
            }

            /// <summary>
            /// 发送方式
            /// </summary>
            private string pushMode_;
            /// <summary>
            /// Set from the presence of phone and email: '-1', '0', '1' or '2'.
            /// </summary>
            public string pushMode
            {
                get { return pushMode_; }
                set { pushMode_ = value; }
            }

            /// <summary>
            /// 部门ID
            /// </summary>
            private string departmentId_;
            public string departmentId
            {
                get { return departmentId_; }
                set { departmentId_ = value; }
            }

            /// <summary>
            /// 销售员编码
            /// </summary>
            private string clerkId_;
            public string clerkId
            {
                get { return clerkId_; }
                set { clerkId_ = value; }
            }

            /// <summary>
            /// 备注
            /// </summary>
            private string remark_;
            /// <summary>
            /// Capped at 100 characters before assignment.
            /// </summary>
            public string remark
            {
                get { return remark_; }
                set { remark_ = value; }
            }

            /// <summary>
            /// 复核人
            /// </summary>
            private string checker_;
            public string checker
            {
                get { return checker_; }
                set { checker_ = value; }
            }

            /// <summary>
            /// 收款人
            /// </summary>
            private string payee_;
            public string payee
            {
                get { return payee_; }
                set { payee_ = value; }
            }

            /// <summary>
            /// 购方地址
            /// </summary>
            private string buyerAddress_;
            public string buyerAddress
            {
                get { return buyerAddress_; }
                set { buyerAddress_ = value; }
            }

            /// <summary>
            /// 购方税号 
            /// </summary>
            private string buyerTaxNum_;
            public string buyerTaxNum
            {
                get { return buyerTaxNum_; }
                set { buyerTaxNum_ = value; }
            }

            /// <summary>
            /// 蓝票 1 红票 2
            /// </summary>
            private string invoiceType_;
            /// <summary>
            /// '1' or '2', set together with the amount sign.
            /// </summary>
            public string invoiceType
            {
                get { return invoiceType_; }
                set { invoiceType_ = value; }
            }

            /// <summary>
            /// 发票类型 
            /// </summary>
            private string invoiceLine_;
            /// <summary>
            /// One of p, s, pc, bs or c, chosen from InvType.
            /// </summary>
            public string invoiceLine
            {
                get { return invoiceLine_; }
                set { invoiceLine_ = value; }
            }

            /// <summary>
            /// 接收者邮箱
            /// </summary>
            private string email_;
            public string email
            {
                get { return email_; }
                set { email_ = value; }
            }

            /// <summary>
            /// 销方账户信息
            /// </summary>
            private string salerAccount_;
            public string salerAccount
            {
                get { return salerAccount_; }
                set { salerAccount_ = value; }
            }

            /// <summary>
            /// 销售方联系电话
            /// </summary>
            private string salerTel_;
            public string salerTel
            {
                get { return salerTel_; }
                set { salerTel_ = value; }
            }

            /// <summary>
            /// 订单号
            /// </summary>
            private string orderNo_;
            public string orderNo
            {
                get { return orderNo_; }
                set { orderNo_ = value; }
            }

            /// <summary>
            /// 订单提交回调地址
            /// </summary>
            private string callBackUrl_;
            public string callBackUrl
            {
                get { return callBackUrl_; }
                set { callBackUrl_ = value; }
            }

            /// <summary>
            /// 红字通知单号
            /// </summary>
            private string billInfoNo_;
            /// <summary>
            /// Carries TZDBH; empty when the short overload is used.
            /// </summary>
            public string billInfoNo
            {
                get { return billInfoNo_; }
                set { billInfoNo_ = value; }
            }

            /// <summary>
            /// 机动车标识
            /// </summary>
            private string vehicleFlag_;
            public string vehicleFlag
            {
                get { return vehicleFlag_; }
                set { vehicleFlag_ = value; }
            }

            /// <summary>
            /// 购方名
            /// </summary>
            private string buyername_;
            public string buyername
            {
                get { return buyername_; }
                set { buyername_ = value; }
            }

            /// <summary>
            /// 开票时间
            /// </summary>
            private string invoiceDate_;
            /// <summary>
            /// Plain text rather than DateTime, so the format chosen by the caller is sent
            /// unchanged.
            /// </summary>
            public string invoiceDate
            {
                get { return invoiceDate_; }
                set { invoiceDate_ = value; }
            }

            /// <summary>
            /// 发票代码
            /// </summary>
            private string invoiceCode_;
            /// <summary>
            /// Zero-padded to 12 digits when an original code is given.
            /// </summary>
            public string invoiceCode
            {
                get { return invoiceCode_; }
                set { invoiceCode_ = value; }
            }

            /// <summary>
            /// 发票号码 
            /// </summary>
            private string invoiceNum_;
            /// <summary>
            /// Zero-padded to 8 digits when an original number is given.
            /// </summary>
            public string invoiceNum
            {
                get { return invoiceNum_; }
                set { invoiceNum_ = value; }
            }

            /// <summary>
            /// 销售方地址
            /// </summary>
            private string salerAddress_;
            public string salerAddress
            {
                get { return salerAddress_; }
                set { salerAddress_ = value; }
            }

            /// <summary>
            /// 开票员
            /// </summary>
            private string clerk_;
            public string clerk
            {
                get { return clerk_; }
                set { clerk_ = value; }
            }

            /// <summary>
            /// 购方电话
            /// </summary>
            private string buyerPhone_;
            public string buyerPhone
            {
                get { return buyerPhone_; }
                set { buyerPhone_ = value; }
            }

            /// <summary>
            /// 购方账户信息
            /// </summary>
            private string buyerAccount_;
            public string buyerAccount
            {
                get { return buyerAccount_; }
                set { buyerAccount_ = value; }
            }

            /// <summary>
            /// 成品油标志
            /// </summary>
            private string productOilFlag_;
            public string productOilFlag
            {
                get { return productOilFlag_; }
                set { productOilFlag_ = value; }
            }

            /// <summary>
            /// 分机号
            /// </summary>
            private string extensionNumber_;
            /// <summary>
            /// Ends up as the terminal code from the tax settings.
            /// </summary>
            public string extensionNumber
            {
                get { return extensionNumber_; }
                set { extensionNumber_ = value; }
            }

            /// <summary>
            /// 销方税号
            /// </summary>
            private string salerTaxNum_;
            public string salerTaxNum
            {
                get { return salerTaxNum_; }
                set { salerTaxNum_ = value; }
            }

            /// <summary>
            /// 清单项目名称 
            /// </summary>
            private string listName_;
            public string listName
            {
                get { return listName_; }
                set { listName_ = value; }
            }

            /// <summary>
            /// 代开发票标志
            /// </summary>
            private string proxyInvoiceFlag_;
            public string proxyInvoiceFlag
            {
                get { return proxyInvoiceFlag_; }
                set { proxyInvoiceFlag_ = value; }
            }

            /// <summary>
            /// 开票特定要素
            /// </summary>
            private string specificFactor_;
            /// <summary>
            /// Code 0, 3, 4, 5 or 6. At most one of the four info objects below is filled, the one
            /// matching this code.
            /// </summary>
            public string specificFactor
            {
                get { return specificFactor_; }
                set { specificFactor_ = value; }
            }

            /// <summary>
            /// 建筑服务
            /// </summary>
            private invoiceBuildingInfo invoiceBuildingInfo_;
            /// <summary>
            /// Info objects that are not set stay null and, under Newtonsoft's default settings,
            /// are serialized as null.
            /// </summary>
            public invoiceBuildingInfo invoiceBuildingInfo
            {
                get { return invoiceBuildingInfo_; }
                set { invoiceBuildingInfo_ = value; }
            }

            /// <summary>
            /// 不动产经营租赁服务
            /// </summary>
            private realPropertyRentInfo realPropertyRentInfo_;
            public realPropertyRentInfo realPropertyRentInfo
            {
                get { return realPropertyRentInfo_; }
                set { realPropertyRentInfo_ = value; }
            }

            /// <summary>
            /// 不动产销售
            /// </summary>
            private realPropertySellInfo realPropertySellInfo_;
            public realPropertySellInfo realPropertySellInfo
            {
                get { return realPropertySellInfo_; }
                set { realPropertySellInfo_ = value; }
            }
            /// <summary>
            /// 货物运输
            /// </summary>
            private invoiceGoodsTransports invoiceGoodsTransports_;
            public invoiceGoodsTransports invoiceGoodsTransports
            {
                get { return invoiceGoodsTransports_; }
                set { invoiceGoodsTransports_ = value; }
            }
        }
        /// <summary>
        /// 货物运输
        /// </summary>
        public class invoiceGoodsTransports
        {
            /// <summary>
            /// 交通工具
            /// </summary>
            private string transportTool_;
            /// <summary>
            /// Filled from TDYS03 parts 0 to 4 in property order: tool, tool number, origin,
            /// destination, goods name. No cross-city flag is sent for transport.
            /// </summary>
            public string transportTool
            {
                get { return transportTool_; }
                set { transportTool_ = value; }
            }
            /// <summary>
            /// 交通工具号
            /// </summary>
            private string transportToolNum_;
            public string transportToolNum
            {
                get { return transportToolNum_; }
                set { transportToolNum_ = value; }
            }
            /// <summary>
            /// 起始地
            /// </summary>
            private string origin_;
            public string origin
            {
                get { return origin_; }
                set { origin_ = value; }
            }
            /// <summary>
            /// 目的地
            /// </summary>
            private string destination_;
            public string destination
            {
                get { return destination_; }
                set { destination_ = value; }
            }
            /// <summary>
            /// 货物名称
            /// </summary>
            private string goodsName_;
            public string goodsName
            {
                get { return goodsName_; }
                set { goodsName_ = value; }
            }
        }
        /// <summary>
        /// 建筑服务
        /// </summary>
        public class invoiceBuildingInfo
        {
            /// <summary>
            /// 项目地址（省市区
            /// </summary>
            private string buildingAddress_;
            /// <summary>
            /// Filled from TDYS03: part 0 address, 1 detail, 2 cross-city Y/N, 3 item name, 4 land
            /// VAT number.
            /// </summary>
            public string buildingAddress
            {
                get { return buildingAddress_; }
                set { buildingAddress_ = value; }
            }

            /// <summary>
            /// 项目详细地址（街道
            /// </summary>
            private string detailAddress_;
            public string detailAddress
            {
                get { return detailAddress_; }
                set { detailAddress_ = value; }
            }

            /// <summary>
            /// 土地增值税编号
            /// </summary>
            private string landVatItemNo_;
            public string landVatItemNo
            {
                get { return landVatItemNo_; }
                set { landVatItemNo_ = value; }
            }

            /// <summary>
            /// 项目名称
            /// </summary>
            private string itemName_;
            public string itemName
            {
                get { return itemName_; }
                set { itemName_ = value; }
            }

            /// <summary>
            /// 是否跨市（0否，1是）
            /// </summary>
            private string crossCityFlag_;
            /// <summary>
            /// '1' only when part 2 is exactly 'Y'; any other text gives '0'.
            /// </summary>
            public string crossCityFlag
            {
                get { return crossCityFlag_; }
                set { crossCityFlag_ = value; }
            }
        }
        /// <summary>
        /// 不动产经营租赁服务
        /// </summary>
        public class realPropertyRentInfo
        {
            /// <summary>
            /// 不动产租赁地址（省市区
            /// </summary>
            private string realPropertyAddress_;
            /// <summary>
            /// Filled from TDYS03: 0 address, 1 detail, 2 cross-city, 3 start, 4 end, 5
            /// certificate, 6 unit. The dates are passed through as text.
            /// </summary>
            public string realPropertyAddress
            {
                get { return realPropertyAddress_; }
                set { realPropertyAddress_ = value; }
            }

            /// <summary>
            /// 不动产租赁详细地址（街道
            /// </summary>
            private string detailAddress_;
            public string detailAddress
            {
                get { return detailAddress_; }
                set { detailAddress_ = value; }
            }

            /// <summary>
            /// 起始时间
            /// </summary>
            private string rentStartDate_;
            public string rentStartDate
            {
                get { return rentStartDate_; }
                set { rentStartDate_ = value; }
            }

            /// <summary>
            /// 截止时间
            /// </summary>
            private string rentEndDate_;
            public string rentEndDate
            {
                get { return rentEndDate_; }
                set { rentEndDate_ = value; }
            }

            /// <summary>
            /// 是否跨市
            /// </summary>
            private string crossCityFlag_;
            public string crossCityFlag
            {
                get { return crossCityFlag_; }
                set { crossCityFlag_ = value; }
            }

            /// <summary>
            /// 不动产权证号
            /// </summary>
            private string realPropertyCertificate_;
            public string realPropertyCertificate
            {
                get { return realPropertyCertificate_; }
                set { realPropertyCertificate_ = value; }
            }

            /// <summary>
            /// 计量单位
            /// </summary>
            private string unit_;
            public string unit
            {
                get { return unit_; }
                set { unit_ = value; }
            }
        }
        /// <summary>
        /// 不动产销售
        /// </summary>
        public class realPropertySellInfo
        {
            /// <summary>
            /// 不动产合同号
            /// </summary>
            private string realPropertyContractNumbe_;
            /// <summary>
            /// Filled from TDYS03: 0 address, 1 detail, 2 cross-city, 3 contract number, 4 invoice
            /// count, 5 unit, 6 certificate. Price and tax come from the first data row instead.
            /// </summary>
            public string realPropertyContractNumbe
            {
                get { return realPropertyContractNumbe_; }
                set { realPropertyContractNumbe_ = value; }
            }

            /// <summary>
            /// 不动产地址（省市区
            /// </summary>
            private string realPropertyAddress_;
            public string realPropertyAddress
            {
                get { return realPropertyAddress_; }
                set { realPropertyAddress_ = value; }
            }

            /// <summary>
            /// 不动产详细地址（街道
            /// </summary>
            private string detailAddress_;
            public string detailAddress
            {
                get { return detailAddress_; }
                set { detailAddress_ = value; }
            }

            /// <summary>
            /// 是否跨市
            /// </summary>
            private string crossCityFlag_;
            public string crossCityFlag
            {
                get { return crossCityFlag_; }
                set { crossCityFlag_ = value; }
            }

            /// <summary>
            /// 增值税发票总张数
            /// </summary>
            private string incrementTaxNumber_;
            public string incrementTaxNumber
            {
                get { return incrementTaxNumber_; }
                set { incrementTaxNumber_ = value; }
            }

            /// <summary>
            /// 单价
            /// </summary>
            private string price_;
            public string price
            {
                get { return price_; }
                set { price_ = value; }
            }

            /// <summary>
            /// 税额
            /// </summary>
            private string taxAmount_;
            /// <summary>
            /// Signed with the invoice's amount sign, so it is negative on a red invoice.
            /// </summary>
            public string taxAmount
            {
                get { return taxAmount_; }
                set { taxAmount_ = value; }
            }

            /// <summary>
            /// 不动产权证号/不动产登记证明号
            /// </summary>
            private string realPropertyCertificate_;
            public string realPropertyCertificate
            {
                get { return realPropertyCertificate_; }
                set { realPropertyCertificate_ = value; }
            }

            /// <summary>
            /// 计量单位
            /// </summary>
            private string unit_;
            public string unit
            {
                get { return unit_; }
                set { unit_ = value; }
            }
        }
        /// <summary>
        /// 诺诺开票明细类
        /// </summary>
        public class NNEnterpriseKpDetailNew
        {
            /// <summary>
            /// 规格型号
            /// </summary>
            private string specType_;
            /// <summary>
            /// One invoice line. All amounts are strings already formatted by the caller, so
            /// rounding happens before serialization.
            /// </summary>
            public string specType
            {
                get { return specType_; }
                set { specType_ = value; }
            }

            /// <summary>
            /// 不含稅金額
            /// </summary>
            private string taxExcludedAmount_;
            public string taxExcludedAmount
            {
                get { return taxExcludedAmount_; }
                set { taxExcludedAmount_ = value; }
            }

            /// <summary>
            /// 发票行性质
            /// </summary>
            private string invoiceLineProperty_;
            /// <summary>
            /// A '2' line is always followed by a '1' line built from the same row's discount.
            /// </summary>
            public string invoiceLineProperty
            {
                get { return invoiceLineProperty_; }
                set { invoiceLineProperty_ = value; }
            }

            /// <summary>
            /// 优惠政策名称
            /// </summary>
            private string favouredPolicyName_;
            public string favouredPolicyName
            {
                get { return favouredPolicyName_; }
                set { favouredPolicyName_ = value; }
            }

            /// <summary>
            /// 数量
            /// </summary>
            private string num_;
            /// <summary>
            /// Signed quantity. It stays null when the parameters skip quantity and is empty for
            /// construction services.
            /// </summary>
            public string num
            {
                get { return num_; }
                set { num_ = value; }
            }

            /// <summary>
            /// 单价是否含税
            /// </summary>
            private string withTaxFlag_;
            /// <summary>
            /// Set to '1' on every line this code builds, so price is the tax-inclusive unit price.
            /// </summary>
            public string withTaxFlag
            {
                get { return withTaxFlag_; }
                set { withTaxFlag_ = value; }
            }

            /// <summary>
            /// 税额 
            /// </summary>
            private string tax_;
            public string tax
            {
                get { return tax_; }
                set { tax_ = value; }
            }

            /// <summary>
            /// 优惠政策标识
            /// </summary>
            private string favouredPolicyFlag_;
            public string favouredPolicyFlag
            {
                get { return favouredPolicyFlag_; }
                set { favouredPolicyFlag_ = value; }
            }

            /// <summary>
            /// 税率
            /// </summary>
            private string taxrate_;
            /// <summary>
            /// A decimal fraction such as '0.06', not a percent.
            /// </summary>
            public string taxrate
            {
                get { return taxrate_; }
                set { taxrate_ = value; }
            }

            /// <summary>
            /// 单位
            /// </summary>
            private string unit_;
            public string unit
            {
                get { return unit_; }
                set { unit_ = value; }
            }

            /// <summary>
            /// 折扣率
            /// </summary>
            private string deduction_;
            public string deduction
            {
                get { return deduction_; }
                set { deduction_ = value; }
            }

            /// <summary>
            /// 单价
            /// </summary>
            private string price_;
            /// <summary>
            /// Unsigned unit price rounded to 8 places. Discount lines copy the discounted line's
            /// price.
            /// </summary>
            public string price
            {
                get { return price_; }
                set { price_ = value; }
            }

            /// <summary>
            /// 零税率标志 
            /// </summary>
            private string zeroRateFlag_;
            public string zeroRateFlag
            {
                get { return zeroRateFlag_; }
                set { zeroRateFlag_ = value; }
            }

            /// <summary>
            /// 商品税号分类编码 
            /// </summary>
            private string goodsCode_;
            public string goodsCode
            {
                get { return goodsCode_; }
                set { goodsCode_ = value; }
            }

            /// <summary>
            /// 自行编码
            /// </summary>
            private string selfCode_;
            public string selfCode
            {
                get { return selfCode_; }
                set { selfCode_ = value; }
            }

            /// <summary>
            /// 项目名称
            /// </summary>
            private string goodsname_;
            /// <summary>
            /// At most 40 characters, cut in the issuing loop.
            /// </summary>
            public string goodsname
            {
                get { return goodsname_; }
                set { goodsname_ = value; }
            }

            /// <summary>
            /// 含税金额
            /// </summary>
            private string taxIncludedAmount_;
            /// <summary>
            /// Signed two-decimal text on regular lines. Discount lines carry the negative discount
            /// in the decimal's default text.
            /// </summary>
            public string taxIncludedAmount
            {
                get { return taxIncludedAmount_; }
                set { taxIncludedAmount_ = value; }
            }


        }
        /// <summary>
        /// 诺诺红字申请明细类
        /// </summary>
        public class RedDetailList
        {
            /// <summary>
            /// Red-application detail item. Its two flags are bool, unlike the string flags of
            /// NNEnterpriseKpDetailNew, so they serialize as true/false.
            /// </summary>
            private bool favouredPolicyFlag_;
            public bool favouredPolicyFlag
            {
                get { return favouredPolicyFlag_; }
                set { favouredPolicyFlag_ = value; }
            }

            private string goodsCode_;
            public string goodsCode
            {
                get { return goodsCode_; }
                set { goodsCode_ = value; }
            }

            private string goodsCodeAbb_;
            public string goodsCodeAbb
            {
                get { return goodsCodeAbb_; }
                set { goodsCodeAbb_ = value; }
            }

            private string goodsName_;
            public string goodsName
            {
                get { return goodsName_; }
                set { goodsName_ = value; }
            }

            private string specType_;
            public string specType
            {
                get { return specType_; }
                set { specType_ = value; }
            }

            private string taxAmount_;
            public string taxAmount
            {
                get { return taxAmount_; }
                set { taxAmount_ = value; }
            }

            private string taxExcludedAmount_;
            public string taxExcludedAmount
            {
                get { return taxExcludedAmount_; }
                set { taxExcludedAmount_ = value; }
            }

            private string taxRate_;
            public string taxRate
            {
                get { return taxRate_; }
                set { taxRate_ = value; }
            }

            private string unit_;
            public string unit
            {
                get { return unit_; }
                set { unit_ = value; }
            }

            private bool withTaxFlag_;
            public bool withTaxFlag
            {
                get { return withTaxFlag_; }
                set { withTaxFlag_ = value; }
            }
        }
        /// <summary>
        /// 红票申请请求类
        /// </summary>
        public class red_apply
        {
            /// <summary>
            /// Wrapper that serializes as {identity, order} with an invoice_red_apply inside.
            /// </summary>
            private string identity_;
            public string identity
            {
                get { return identity_; }
                set { identity_ = value; }
            }

            private invoice_red_apply order_;
            public invoice_red_apply order
            {
                get { return order_; }
                set { order_ = value; }
            }
        }
        /// <summary>
        /// 请求类
        /// </summary>
        public class query_red_apply
        {
            /// <summary>
            /// Same wrapper shape, with a query_apply body of bill number and seller tax number.
            /// </summary>
            private string identity_;
            public string identity
            {
                get { return identity_; }
                set { identity_ = value; }
            }

            private query_apply order_;
            public query_apply order
            {
                get { return order_; }
                set { order_ = value; }
            }
        }
        /// <summary>
        /// 请求类
        /// </summary>
        public class query_apply
        {
            private string billNo_;
            public string billNo
            {
                get { return billNo_; }
                set { billNo_ = value; }
            }

            private string sellerTaxNo_;
            public string sellerTaxNo
            {
                get { return sellerTaxNo_; }
                set { sellerTaxNo_ = value; }
            }
        }


        /// <summary>
        /// 开票请求类
        /// </summary>
        public class invoice_red_apply
        {
            /// <summary>
            /// Application body that names the original invoice by oriInvoiceCode and
            /// oriInvoiceNumber, gives billTime as text, and lists its lines in
            /// invoiceRedApplyDetails.
            /// </summary>
            private string invoiceLine_;
            public string invoiceLine
            {
                get { return invoiceLine_; }
                set { invoiceLine_ = value; }
            }

            private string billNo_;
            public string billNo
            {
                get { return billNo_; }
                set { billNo_ = value; }
            }

            private string oriInvoiceCode_;
            public string oriInvoiceCode
            {
                get { return oriInvoiceCode_; }
                set { oriInvoiceCode_ = value; }
            }

            private string oriInvoiceNumber_;
            public string oriInvoiceNumber
            {
                get { return oriInvoiceNumber_; }
                set { oriInvoiceNumber_ = value; }
            }

            private string billTime_;
            public string billTime
            {
                get { return billTime_; }
                set { billTime_ = value; }
            }

            private string sellerTaxNo_;
            public string sellerTaxNo
            {
                get { return sellerTaxNo_; }
                set { sellerTaxNo_ = value; }
            }

            private string buyerTaxNo_;
            public string buyerTaxNo
            {
                get { return buyerTaxNo_; }
                set { buyerTaxNo_ = value; }
            }

            private string buyerName_;
            public string buyerName
            {
                get { return buyerName_; }
                set { buyerName_ = value; }
            }

            private string productOilFlag_;
            public string productOilFlag
            {
                get { return productOilFlag_; }
                set { productOilFlag_ = value; }
            }

            private List<RedDetailList> invoiceRedApplyDetails_;
            public List<RedDetailList> invoiceRedApplyDetails
            {
                get { return invoiceRedApplyDetails_; }
                set { invoiceRedApplyDetails_ = value; }
            }
        }

        /// <summary>
        /// 返回类
        /// </summary>
        public class QueryResponseObj
        {
            /// <summary>
            /// Reply shape with status, message and a QueryApplyData payload, using status/message
            /// keys rather than the code/describe pair of the other result classes.
            /// </summary>
            private string status_;
            public string status
            {
                get { return status_; }
                set { status_ = value; }
            }

            private string message_;
            public string message
            {
                get { return message_; }
                set { message_ = value; }
            }

            private QueryApplyData data_;
            public QueryApplyData data
            {
                get { return data_; }
                set { data_ = value; }
            }
        }
        public class NNCanceKpResult
        {
            /// <summary>
            /// 返回编码
            /// </summary>
            private string code_;
            /// <summary>
            /// Void reply. CancelInvoice treats code 'E0000' as success and returns describe
            /// otherwise; result nests the invoice id.
            /// </summary>
            public string code
            {
                get { return code_; }
                set { code_ = value; }
            }
            /// <summary>
            /// 返回信息
            /// </summary>
            private string describe_;
            public string describe
            {
                get { return describe_; }
                set { describe_ = value; }
            }

            private NNinvoiceId result_;
            public NNinvoiceId result
            {
                get { return result_; }
                set { result_ = value; }
            }
        }
        public class NNinvoiceId
        {
            /// <summary>
            /// Single-field object, so the reply's result maps to {invoiceId}.
            /// </summary>
            private string invoiceId_;
            public string invoiceId
            {
                get { return invoiceId_; }
                set { invoiceId_ = value; }
            }
        }

        /// <summary>
        /// 返回类
        /// </summary>
        public class QueryApplyData
        {
            /// <summary>
            /// Payload of QueryResponseObj: bill number, information-sheet number, status and
            /// message, all as text.
            /// </summary>
            private string billNo_;
            public string billNo
            {
                get { return billNo_; }
                set { billNo_ = value; }
            }

            private string billInfoNo_;
            public string billInfoNo
            {
                get { return billInfoNo_; }
                set { billInfoNo_ = value; }
            }

            private string billStatus_;
            public string billStatus
            {
                get { return billStatus_; }
                set { billStatus_ = value; }
            }

            private string billMessage_;
            public string billMessage
            {
                get { return billMessage_; }
                set { billMessage_ = value; }
            }
        }
        /// <summary>
        /// 电子发票查询类
        /// </summary>
        public class NNQueryElectricKpNew
        {
            /// <summary>
            /// 订单号
            /// </summary>
            private List<string> orderNos_;
            /// <summary>
            /// Query body for queryInvoiceResult. The code above fills only orderNos, and a null
            /// serialNos is written as null under Newtonsoft's defaults.
            /// </summary>
            public List<string> orderNos
            {
                get { return orderNos_; }
                set { orderNos_ = value; }
            }

            private List<string> serialNos_;
            public List<string> serialNos
            {
                get { return serialNos_; }
                set { serialNos_ = value; }
            }
        }
        /// <summary>
        /// 开票请求类
        /// </summary>
        public class invoice_redConfirmApply
        {
            /// <summary>
            /// 红字发票信息表单号（诺诺平台生成）
            /// </summary>
            private string billId_;
            /// <summary>
            /// Body of saveInvoiceRedConfirm. Depending on InvType, either blueElecInvoiceNumber or
            /// the blueInvoiceNumber/blueInvoiceCode pair is filled, and the other is sent empty.
            /// </summary>
            public string billId
            {
                get { return billId_; }
                set { billId_ = value; }
            }

            /// <summary>
            /// 蓝字发票类型
            /// </summary>
            private string blueInvoiceLine_;
            public string blueInvoiceLine
            {
                get { return blueInvoiceLine_; }
                set { blueInvoiceLine_ = value; }
            }

            /// <summary>
            /// 红字发票信息表申请来源（标准是：0）
            /// </summary>
            private string applySource_;
            public string applySource
            {
                get { return applySource_; }
                set { applySource_ = value; }
            }

            /// <summary>
            /// 发票号码
            /// </summary>
            private string blueInvoiceNumber_;
            public string blueInvoiceNumber
            {
                get { return blueInvoiceNumber_; }
                set { blueInvoiceNumber_ = value; }
            }

            /// <summary>
            /// 发票代码
            /// </summary>
            private string blueInvoiceCode_;
            public string blueInvoiceCode
            {
                get { return blueInvoiceCode_; }
                set { blueInvoiceCode_ = value; }
            }

            /// <summary>
            /// 电子发票号码
            /// </summary>
            private string blueElecInvoiceNumber_;
            public string blueElecInvoiceNumber
            {
                get { return blueElecInvoiceNumber_; }
                set { blueElecInvoiceNumber_ = value; }
            }

            /// <summary>
            /// 销方税号
            /// </summary>
            private string sellerTaxNo_;
            public string sellerTaxNo
            {
                get { return sellerTaxNo_; }
                set { sellerTaxNo_ = value; }
            }

            /// <summary>
            /// 销方
            /// </summary>
            private string sellerName_;
            public string sellerName
            {
                get { return sellerName_; }
                set { sellerName_ = value; }
            }

            /// <summary>
            /// 购方税号
            /// </summary>
            private string buyerTaxNo_;
            public string buyerTaxNo
            {
                get { return buyerTaxNo_; }
                set { buyerTaxNo_ = value; }
            }

            /// <summary>
            /// 购方名称
            /// </summary>
            private string buyerName_;
            public string buyerName
            {
                get { return buyerName_; }
                set { buyerName_ = value; }
            }

            /// <summary>
            /// 申请原因，1：开票有误，2：销货退回，3：服务中止 ,4：发生销售折让，5：纳税人识别号认定有误，6：提交的增值税专用发票认证申请抵扣与原发票信息不符
            /// </summary>
            private string redReason_;
            public string redReason
            {
                get { return redReason_; }
                set { redReason_ = value; }
            }

            /// <summary>
            /// 纳税人分机号
            /// </summary>
            private string extensionNumber_;
            /// <summary>
            /// Set only for one company ID; otherwise it stays null.
            /// </summary>
            public string extensionNumber
            {
                get { return extensionNumber_; }
                set { extensionNumber_ = value; }
            }
        }
        /// <summary>
        /// 发票信息表申请返回结果
        /// </summary>
        public class invoice_red_applyResult
        {
            /// <summary>
            /// 返回编码 E0000成功
            /// </summary>
            private string returnCode_;
            /// <summary>
            /// returnCode/message/data reply shape, with data as plain text.
            /// </summary>
            public string returnCode
            {
                get { return returnCode_; }
                set { returnCode_ = value; }
            }

            /// <summary>
            /// 返回信息
            /// </summary>
            private string message_;
            public string message
            {
                get { return message_; }
                set { message_ = value; }
            }

            /// <summary>
            /// 返回数据
            /// </summary>
            private string data_;
            public string data
            {
                get { return data_; }
                set { data_ = value; }
            }
        }
        /// <summary>
        /// 开票请求类
        /// </summary>
        public class invoice_fastInvoiceRed
        {
            /// <summary>
            /// 订单号
            /// </summary>
            private string orderNo_;
            /// <summary>
            /// Body of fastInvoiceRed. billNo and billUuid come from the confirmation stored on the
            /// blue invoice row, and FastInvoiceRed throws before sending when either is empty.
            /// </summary>
            public string orderNo
            {
                get { return orderNo_; }
                set { orderNo_ = value; }
            }

            /// <summary>
            /// 开票方税号
            /// </summary>
            private string taxNum_;
            public string taxNum
            {
                get { return taxNum_; }
                set { taxNum_ = value; }
            }

            /// <summary>
            /// 蓝字发票代码
            /// </summary>
            private string invoiceCode_;
            public string invoiceCode
            {
                get { return invoiceCode_; }
                set { invoiceCode_ = value; }
            }

            /// <summary>
            /// 蓝字发票号码
            /// </summary>
            private string invoiceNumber_;
            public string invoiceNumber
            {
                get { return invoiceNumber_; }
                set { invoiceNumber_ = value; }
            }

            /// <summary>
            /// 蓝字电票号码
            /// </summary>
            private string elecInvoiceNumber_;
            public string elecInvoiceNumber
            {
                get { return elecInvoiceNumber_; }
                set { elecInvoiceNumber_ = value; }
            }

            /// <summary>
            /// 红字申请单号
            /// </summary>
            private string billNo_;
            public string billNo
            {
                get { return billNo_; }
                set { billNo_ = value; }
            }

            /// <summary>
            /// 红字申请单号UUID
            /// </summary>
            private string billUuid_;
            public string billUuid
            {
                get { return billUuid_; }
                set { billUuid_ = value; }
            }

            /// <summary>
            /// 发票类型
            /// </summary>
            private string invoiceLine_;
            public string invoiceLine
            {
                get { return invoiceLine_; }
                set { invoiceLine_ = value; }
            }
        }

        /// <summary>
        /// 确认信息查询结果
        /// </summary>
        public class invoice_redConfirmResult
        {
            /// <summary>
            /// 返回编码 E0000成功
            /// </summary>
            private string code_;
            /// <summary>
            /// Deserialized only when the reply contains billUuid. Otherwise code stays null and
            /// describe holds the raw reply.
            /// </summary>
            public string code
            {
                get { return code_; }
                set { code_ = value; }
            }

            /// <summary>
            /// 返回信息
            /// </summary>
            private string describe_;
            public string describe
            {
                get { return describe_; }
                set { describe_ = value; }
            }

            /// <summary>
            /// 查询结果
            /// </summary>
            private redConfirmResultList result_;
            public redConfirmResultList result
            {
                get { return result_; }
                set { result_ = value; }
            }
        }
        /// <summary>
        /// 确认信息查询结果
        /// </summary>
        public class redConfirmResultList
        {
            /// <summary>
            /// 确认信息列表
            /// </summary>
            private List<redConfirmResult> list_;
            /// <summary>
            /// Callers read only list[0].
            /// </summary>
            public List<redConfirmResult> list
            {
                get { return list_; }
                set { list_ = value; }
            }
        }
        /// <summary>
        /// 红字信息表查询返回
        /// </summary>
        public class redConfirmResult
        {
            /// <summary>
            /// 红字信息表单号
            /// </summary>
            private string billNo_;
            /// <summary>
            /// billNo is returned to callers as TZDBH and stored as BillInfoNo; billUuid is stored
            /// in the BillUuid column.
            /// </summary>
            public string billNo
            {
                get { return billNo_; }
                set { billNo_ = value; }
            }

            /// <summary>
            /// 通知单uuid
            /// </summary>
            private string billUuid_;
            public string billUuid
            {
                get { return billUuid_; }
                set { billUuid_ = value; }
            }

            /// <summary>
            /// 通知单状态（-1作废，0待审核，1可开票，2已开票，3红冲完成，4失败）
            /// </summary>
            private string billStatus_;
            public string billStatus
            {
                get { return billStatus_; }
                set { billStatus_ = value; }
            }
        }
        /// <summary>
        /// 红字信息表查询请求类
        /// </summary>
        public class invoice_redConfirmQuery
        {
            /// <summary>
            /// 操作标识 0 商户 1自开
            /// </summary>
            private string identity_;
            /// <summary>
            /// redConfirmQuery fills identity '0', the bill id and the 59-day window, and leaves
            /// invoiceKind null.
            /// </summary>
            public string identity
            {
                get { return identity_; }
                set { identity_ = value; }
            }

            /// <summary>
            /// 红字发票信息表单号（诺诺平台转成）不传查该企业所有单据
            /// </summary>
            private string billId_;
            public string billId
            {
                get { return billId_; }
                set { billId_ = value; }
            }

            /// <summary>
            /// 发票种类1:专票  2:普票4:增专卷式
            /// </summary>
            private string invoiceKind_;
            public string invoiceKind
            {
                get { return invoiceKind_; }
                set { invoiceKind_ = value; }
            }

            /// <summary>
            /// 生成单据起始时间， 单据生成时间与修改时间之间的时间跨度不能超过60天
            /// </summary>
            private string billTimeStart_;
            public string billTimeStart
            {
                get { return billTimeStart_; }
                set { billTimeStart_ = value; }
            }

            /// <summary>
            /// 生成单据结束时间， 单据生成时间与修改时间之间的时间跨度不能超过60天。
            /// </summary>
            private string billTimeEnd_;
            public string billTimeEnd
            {
                get { return billTimeEnd_; }
                set { billTimeEnd_ = value; }
            }
        }
        /// <summary>
        /// 红字查询请求类
        /// </summary>
        public class invoice_red_query
        {
            /// <summary>
            /// 订单号
            /// </summary>
            private string orderNo_;
            /// <summary>
            /// Query body keyed by order number, seller tax number and invoice kind, with a time
            /// range as text.
            /// </summary>
            public string orderNo
            {
                get { return orderNo_; }
                set { orderNo_ = value; }
            }

            /// <summary>
            /// 企业税号
            /// </summary>
            private string sellerTaxNo_;
            public string sellerTaxNo
            {
                get { return sellerTaxNo_; }
                set { sellerTaxNo_ = value; }
            }

            /// <summary>
            /// 发票种类
            /// </summary>
            private string invoiceKind_;
            public string invoiceKind
            {
                get { return invoiceKind_; }
                set { invoiceKind_ = value; }
            }

            /// <summary>
            /// 查询开始时间
            /// </summary>
            private string startTime_;
            public string startTime
            {
                get { return startTime_; }
                set { startTime_ = value; }
            }

            /// <summary>
            /// 查询结束时间
            /// </summary>
            private string endTime_;
            public string endTime
            {
                get { return endTime_; }
                set { endTime_ = value; }
            }
        }

        /// <summary>
        /// 红字查询返回结果
        /// </summary>
        public class invoice_red_queryResult
        {
            /// <summary>
            /// 返回编码 E0000成功
            /// </summary>
            private string returnCode_;
            /// <summary>
            /// returnCode/message reply with a list of redqueryResultList rows.
            /// </summary>
            public string returnCode
            {
                get { return returnCode_; }
                set { returnCode_ = value; }
            }

            /// <summary>
            /// 返回信息
            /// </summary>
            private string message_;
            public string message
            {
                get { return message_; }
                set { message_ = value; }
            }

            /// <summary>
            /// 返回列表
            /// </summary>
            private List<redqueryResultList> data_;
            public List<redqueryResultList> data
            {
                get { return data_; }
                set { data_ = value; }
            }
        }
        /// <summary>
        /// 返回列表
        /// </summary>
        public class redqueryResultList
        {
            /// <summary>
            /// 开票请求流水号，返回该信息表可开票查询时发票请求流水号	
            /// </summary>
            private string orderNo_;
            /// <summary>
            /// Every value is text, including status codes such as '-1'.
            /// </summary>
            public string orderNo
            {
                get { return orderNo_; }
                set { orderNo_ = value; }
            }

            /// <summary>
            /// 申请单号
            /// </summary>
            private string requestNum_;
            public string requestNum
            {
                get { return requestNum_; }
                set { requestNum_ = value; }
            }

            /// <summary>
            /// 通知单编号
            /// </summary>
            private string redNoticeNum_;
            public string redNoticeNum
            {
                get { return redNoticeNum_; }
                set { redNoticeNum_ = value; }
            }

            /// <summary>
            /// 发票种类：01 增值税专用发票 02 普通发票 03 增值税电子专用发票 04 增值税电子普通发票 05 增值税普通发票（通用机打）
            /// </summary>
            private string invoiceKind_;
            public string invoiceKind
            {
                get { return invoiceKind_; }
                set { invoiceKind_ = value; }
            }

            /// <summary>
            /// 状态： 0=已暂存待审核 1=销方待审核 2=购方已审核 3=销方撤销 4=无需购方审核 5=冲红成功 -1=购方已校验不通过
            /// </summary>
            private string status_;
            public string status
            {
                get { return status_; }
                set { status_ = value; }
            }

            /// <summary>
            /// 返回信息
            /// </summary>
            private string message_;
            public string message
            {
                get { return message_; }
                set { message_ = value; }
            }
        }

        /// <summary>
        /// 红字信息表下载请求类
        /// </summary>
        public class invoice_red_load
        {
            /// <summary>
            /// 开票方纳税人识别号
            /// </summary>
            private string taxCode_;
            /// <summary>
            /// Download request keyed by seller and buyer tax numbers, invoice kind and notice
            /// number, with a time range as text.
            /// </summary>
            public string taxCode
            {
                get { return taxCode_; }
                set { taxCode_ = value; }
            }

            /// <summary>
            /// 发票种类
            /// </summary>
            private string invoiceKind_;
            public string invoiceKind
            {
                get { return invoiceKind_; }
                set { invoiceKind_ = value; }
            }

            /// <summary>
            /// 红字通知单号
            /// </summary>
            private string redNoticeNum_;
            public string redNoticeNum
            {
                get { return redNoticeNum_; }
                set { redNoticeNum_ = value; }
            }

            /// <summary>
            /// 购方纳税人识别号
            /// </summary>
            private string buyerTaxNo_;
            public string buyerTaxNo
            {
                get { return buyerTaxNo_; }
                set { buyerTaxNo_ = value; }
            }

            /// <summary>
            /// 起始时间
            /// </summary>
            private string startTime_;
            public string startTime
            {
                get { return startTime_; }
                set { startTime_ = value; }
            }

            /// <summary>
            /// 结束时间（与起始时间间隔不超过30日）
            /// </summary>
            private string endTime_;
            public string endTime
            {
                get { return endTime_; }
                set { endTime_ = value; }
            }
        }
        /// <summary>
        /// 返回信息
        /// </summary>
        public class invoice_red_loadResult
        {
            /// <summary>
            /// 返回编码 E0000成功
            /// </summary>
            private string returnCode_;
            /// <summary>
            /// Same returnCode/message/data shape as invoice_red_applyResult.
            /// </summary>
            public string returnCode
            {
                get { return returnCode_; }
                set { returnCode_ = value; }
            }

            /// <summary>
            /// 返回信息
            /// </summary>
            private string message_;
            public string message
            {
                get { return message_; }
                set { message_ = value; }
            }

            /// <summary>
            /// 返回数据
            /// </summary>
            private string data_;
            public string data
            {
                get { return data_; }
                set { data_ = value; }
            }
        }
        /// <summary>
        /// 刷新信息
        /// </summary>
        public class invoice_redConfirmRefresh
        {
            /// <summary>
            /// 操作标识0 商户 1自开（必填）
            /// </summary>
            private string identity_;
            /// <summary>
            /// RedRefreshLoad sets identity '0' with billUuid and also sends both dates.
            /// </summary>
            public string identity
            {
                get { return identity_; }
                set { identity_ = value; }
            }

            /// <summary>
            /// 确认单UUID(操作标识0必填)
            /// </summary>
            private string billUuid_;
            public string billUuid
            {
                get { return billUuid_; }
                set { billUuid_ = value; }
            }

            /// <summary>
            /// 起始时间（操作标识1必填）
            /// </summary>
            private string startTime_;
            public string startTime
            {
                get { return startTime_; }
                set { startTime_ = value; }
            }

            /// <summary>
            /// 结束时间（操作标识1必填）
            /// </summary>
            private string endTime_;
            public string endTime
            {
                get { return endTime_; }
                set { endTime_ = value; }
            }
        }
        /// <summary>
        /// 返回结果
        /// </summary>
        public class invoice_redConfirmRefreshResult
        {
            /// <summary>
            /// 代码
            /// </summary>
            private string code_;
            /// <summary>
            /// code, describe and result are all plain strings; RedRefreshLoad returns the object
            /// without checking them.
            /// </summary>
            public string code
            {
                get { return code_; }
                set { code_ = value; }
            }

            /// <summary>
            /// 描述
            /// </summary>
            private string describe_;
            public string describe
            {
                get { return describe_; }
                set { describe_ = value; }
            }

            /// <summary>
            /// 结果
            /// </summary>
            private string result_;
            public string result
            {
                get { return result_; }
                set { result_ = value; }
            }
        }
        /// <summary>
        /// 诺诺重推返回类
        /// </summary>
        public class NNReInvoiceResult
        {
            /// <summary>
            /// 代码
            /// </summary>
            private string code_;
            /// <summary>
            /// ReInvoice treats any code other than 'E0000' as failure and returns describe.
            /// </summary>
            public string code
            {
                get { return code_; }
                set { code_ = value; }
            }

            /// <summary>
            /// 描述
            /// </summary>
            private string describe_;
            public string describe
            {
                get { return describe_; }
                set { describe_ = value; }
            }
        }

        public class invoice_redConfirmVerify
        {
            /// <summary>
            /// 操作标识  (0 商户 1自开）
            /// </summary>
            private string identity_;
            /// <summary>
            /// Confirm-or-reject body keyed by seller tax code and confirmation uuid.
            /// </summary>
            public string identity
            {
                get { return identity_; }
                set { identity_ = value; }
            }

            /// <summary>
            /// 开票方纳税人识别号
            /// </summary>
            private string taxCode_;
            public string taxCode
            {
                get { return taxCode_; }
                set { taxCode_ = value; }
            }

            /// <summary>
            /// 确认单UUID
            /// </summary>
            private string billUuid_;
            public string billUuid
            {
                get { return billUuid_; }
                set { billUuid_ = value; }
            }

            /// <summary>
            /// 确认结果(1:确认;2:不确认)
            /// </summary>
            private string confirmAgreement_;
            public string confirmAgreement
            {
                get { return confirmAgreement_; }
                set { confirmAgreement_ = value; }
            }
        }
        public class invoice_redConfirmCancel
        {
            /// <summary>
            /// 操作标识    (0 商户 1自开）
            /// </summary>
            private string identity_;
            /// <summary>
            /// Cancel body with identity, seller tax code and confirmation uuid.
            /// </summary>
            public string identity
            {
                get { return identity_; }
                set { identity_ = value; }
            }

            /// <summary>
            /// 申请方纳税人识别号
            /// </summary>
            private string taxCode_;
            public string taxCode
            {
                get { return taxCode_; }
                set { taxCode_ = value; }
            }

            /// <summary>
            /// 确认单UUID
            /// </summary>
            private string billUuid_;
            public string billUuid
            {
                get { return billUuid_; }
                set { billUuid_ = value; }
            }
        }

    }
}
