/*
 * Builds electronic invoices from billing rows, submits them to a remote e-invoicing HTTP service,
 * tracks their status and can void them; it also produces an encrypted print token for an issued
 * invoice. In the main flow, PostDZFPBillInfoCxfServerKp loads tax settings and invoice lines from
 * the database. It turns each line into order detail lines and remark text, then records a pending
 * invoice row before posting the DES-encrypted JSON order. After that it polls a query endpoint
 * and records the final state, or releases the payments through DoFailDzBill. CancelInvoice posts
 * a void request the same way. Buyer fields set by a constructor are read during submission, so
 * the instance must carry them before the call.
 */
using COSystemLib.Base;
using COSystemLib.Ado;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Threading;
using System.Web;
using COSystemLib;
using COSystemLib.Log;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Parameters;
using System.Security.Cryptography;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Holds the buyer and signer details for one invoice request. Each public method reads these
    /// fields or the static helpers and does not keep state between calls, except for the
    /// MobilePhone truncation done during submission.
    /// </summary>
    public class InvoiceNuonuo
    {
        /// <summary>
        /// Shared by all instances. Every request and response is written both here and through
        /// t.InsertSystemLog, with the app key masked.
        /// </summary>
        private static ILogger dbLog = new DBLogger();

        /// <summary>
        /// Decrypted once, when the type is first used. If the ConnectionString app setting is
        /// absent, ToString on the null value throws during type initialization.
        /// </summary>
        static string ConnectionString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());

        /// <summary>
        /// Per-instance connection, used only by the first two constructors to read skMessage.
        /// DoFailDzBill and the submission method declare their own local conn for routed
        /// databases.
        /// </summary>
        SqlConnection conn = new SqlConnection(ConnectionString);

        /// <summary>
        /// Static helper shared by all instances for settings lookups, connection routing, logging
        /// and saving invoice records.
        /// </summary>
        static PublicTools t = new PublicTools();

        public string CustomerTaxCode; //客户税号
        public string CustomerAddressPhone; //客户地址/电话
        public string CustomerBankAccount; //客户银行账户
        /// <summary>
        /// When empty, and the other conditions in the submission method hold, the remark is built
        /// from the system template instead.
        /// </summary>
        public string BillRemark; //发票开票备注
        /// <summary>
        /// Truncated in place to 13 characters during submission. Together with Email it decides
        /// the delivery mode sent as tsfs.
        /// </summary>
        public string MobilePhone; //手机
        public string Email; //邮箱
        /// <summary>
        /// A non-empty YFPHM turns positive BillFund rows negative in the submission, which makes
        /// the order a red invoice. Both original numbers are then zero-padded, to 8 digits for
        /// YFPHM and 12 for YFPDM, into fphm/fpdm and the remark.
        /// </summary>
        public string YFPHM; //原发票号码
        public string YFPDM; //原发票代码
        /// <summary>
        /// When empty, the clerk, payee and checker each fall back to the logged-in user's name, or
        /// "admin" when SystemUsers.UserID is not positive.
        /// </summary>
        public string KPRUserName; //开票员
        public string FHRUserName; //复核人
        public string SKRUserName; //收款人

        /// <summary>
        /// Filled by the first two constructors from system parameter 3035200655 item 1 through the
        /// instance connection. The third constructor leaves it as "".
        /// </summary>
        public string skMessage = "";
        /// <summary>
        /// Blanks the buyer fields. KPRUserName, FHRUserName, SKRUserName and Email stay null, so
        /// the submission sees them as empty through CNullToStr.
        /// </summary>
        public InvoiceNuonuo()
        {
            this.YFPHM = "";
            this.YFPDM = "";
            this.CustomerTaxCode = "";
            this.CustomerAddressPhone = "";
            this.CustomerBankAccount = "";
            this.BillRemark = "";
            this.MobilePhone = "";
            skMessage = new SystemParamValue().getParamValue(conn, "3035200655", "1");
        }

        /// <summary>
        /// Sets every buyer field for a normal invoice. Remark must not be null, because Replace is
        /// called on it directly.
        /// </summary>
        public InvoiceNuonuo(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone, string email)
        {
            this.CustomerTaxCode = TaxCode;
            this.CustomerAddressPhone = AddressPhone;
            this.CustomerBankAccount = BankAccount;
            // Strips all spaces, line breaks and tabs, so "Room 1\r\n" becomes "Room1".
            this.BillRemark = Remark.Replace(" ", "").Replace("\n", "").Replace("\t", "").Replace("\r", "");
            this.YFPHM = "";
            this.YFPDM = "";
            this.KPRUserName = kPRUserName;
            this.FHRUserName = fHRUserName;
            this.SKRUserName = sKRUserName;
            this.MobilePhone = mobilePhone;
            this.Email = email;
            skMessage = new SystemParamValue().getParamValue(conn, "3035200655", "1");
        }

        /// <summary>
        /// Used for red invoices against an existing invoice. Signer fields, MobilePhone and Email
        /// stay null, and skMessage is not read here.
        /// </summary>
        public InvoiceNuonuo(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount)
        {
            this.YFPHM = yFPHM;
            this.YFPDM = yFPDM;
            this.CustomerTaxCode = TaxCode;
            this.CustomerAddressPhone = AddressPhone;
            this.CustomerBankAccount = BankAccount;
            this.BillRemark = "";
        }

        /// <summary>
        /// Builds "taxNo!token!01". The token is made by AES-ECB-encrypting "01!code!number!fund"
        /// with the setting's Password as key (hex output). That hex is then RSA-encrypted with the
        /// embedded public key, Base64-encoded and URL-encoded. Password's UTF-8 bytes must be 16,
        /// 24 or 32 long, or the AES key assignment throws.
        /// </summary>
        public string PrintInfo(string billUsedID)
        {
            HouseTaxInfo info = new HouseTaxInfo();
            info = t.GetHouseTaxSetting(PublicFuction.CNullToInt64(billUsedID));
            string taxKey = info.Password; //金税关键字
            string taxNo = info.TaxNo; //纳税人识别号
            string billCode = info.BillCode; //发票代码
            string billNum = info.BillNum; //发票号码
            string billFund = info.BillFund.ToString(); //金额
            // Logs the plaintext request before it is encrypted. The same string is rebuilt on the
            // next line.
            t.InsertSystemLog("发票打印申请请求:" + "01!"+billCode +"!"+billNum+"!"+billFund);
            string ReqValue = "01!"+billCode +"!"+billNum+"!"+billFund;
            string configParam = AESUtil.AES_Encrypt(ReqValue, taxKey, "");
            // Base64 DER public key in the form PublicKeyFactory parses. It is converted to XML
            // next because RSACryptoServiceProvider.FromXmlString accepts only that format.
            string Key = "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQClj0t1b+O5Cq06d0yp4qZHM3OhNSmoaArC6qAhehT/DB23F/CCUSFrQCjADhOvCq+xu4JcNGQ1kpjhKVNb642QPlSDJ04QM/+3mKcu/WKLDZ+3zQYvNY41pcjTyxtUT9ixaBx8OQQfOp+qiAYYBtE9T6WRLCrl1YN0drpDvFylyQIDAQAB";
            Key = RSAUtil.RSAPublicKeyJava2DotNet(Key);
            // The AES hex string must fit within the key's PKCS#1 v1.5 limit, which is modulus
            // bytes minus 11; otherwise Encrypt throws.
            string PrintWaterNo = RSAUtil.RSA_Encrypt(configParam, Key);
            // Base64 can contain '+', '/' and '=', so the token is URL-encoded before it is joined
            // with "!" separators.
            PrintWaterNo = System.Web.HttpUtility.UrlEncode(PrintWaterNo, Encoding.UTF8);
            string sPrintInfo = taxNo + "!" + PrintWaterNo + "!01";
            return sPrintInfo;
        }

        /// <summary>
        /// Deletes the temporary payment rows for the session. The return code is ignored, and the
        /// delete always runs on the default DataSource, whatever the DBID.
        /// </summary>
        public void DeleteSessionID(string SessionID)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@SessionID", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(SessionID));

            // SessionID is passed as a parameter, so the delete is bound to exactly that value.
            string strSql = @"delete from Wygl_Charge_PaymentHelp where SessionID = @SessionID";
            ReturnCode code = DataSource.Execute(strSql, parameters);
            return;
        }

        /// <summary>
        /// Releases a pending invoice after a rejected submission. The work is done only while the
        /// Bill_DzBillInfo row still has an empty Fpqqlsh, meaning no service serial was ever
        /// stored. It marks the row IsBill=2 with the remark and resets DzID to 0 on linked
        /// payments and prepayments, so they can be invoiced again.
        /// </summary>
        public void DoFailDzBill(long DzID, int DBID, string remark)
        {
            // The existence check and the updates are sent as one batch. That way the payment
            // links are cleared only when the invoice row qualifies.
            string strGetCnt =
                @" if exists(select 1 from Bill_DzBillInfo with(nolock) where ID=" + DzID + " and Fpqqlsh='' ) ";

            strGetCnt += @" begin   update Bill_DzBillInfo set IsBill=2,remark=@Remark where Fpqqlsh='' and ID=" + DzID;
            strGetCnt += @"  update Wygl_Charge_ChargePayment set DzID=0 where DzID=" + DzID; //清空电子发票ID
            strGetCnt += @"  update Wygl_Charge_PrePaymentDetail set DzID=0 where DzID=" + DzID; //清空电子发票ID

            strGetCnt += " end ";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Remark", SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(remark));

            // DBID above 1 routes to a sub-database connection string, which is decrypted before
            // use. Otherwise the default DataSource connection is used.
            if (DBID > 1)
            {
                string connStr = t.SubConnStringRouteByDBID(DBID);
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connStr));
                DataSource.Execute(conn, strGetCnt, parameters);
            }
            else
            {
                DataSource.Execute(strGetCnt, parameters);
            }
        }

        /// <summary>
        /// Convenience overload that passes IsAlipayCharge = 0. Because of that, the remark never
        /// comes from the template and always comes from BillRemark.
        /// </summary>
        public QueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int InvType, string spdetails = "", string chargeBacklist="")
        {
            return PostDZFPBillInfoCxfServerKp(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, DBID, 0, InvType, spdetails, chargeBacklist);
        }
        /// <summary>
        /// Voids the invoice stored under BillUsedID. It returns "200" when the service answers
        /// status "0000", and otherwise the service message or the caught exception's message. A
        /// missing base URL or app key throws before any request is sent.
        /// </summary>
        public string CancelInvoice(long BillUsedID)
        {
            string result = string.Empty;
            InvalidInvoice response = new InvalidInvoice();
            HouseTaxInfo setting = new HouseTaxInfo();
            setting = t.GetHouseTaxSetting(BillUsedID);

            string strAppKey = string.Empty;
            strAppKey = setting.AppKey;
            SystemParamValue spv = new SystemParamValue();
            // The app key from the tax setting takes precedence. The system parameter is only a
            // fallback.
            if (string.IsNullOrEmpty(strAppKey))
            {
                strAppKey = spv.getParamValue("3035200605", "7"); //电子开票秘钥；
            }
            string USERMANAGE_URL = spv.getParamValue("3035200605", "5");; //电子税务局接口地址    
            string strHttpUrl = "";
            if (!string.IsNullOrEmpty(USERMANAGE_URL))
            {
                strHttpUrl = USERMANAGE_URL + "/shop/buyer/allow/cxfKp/invalidInvoice.action"; ;
            }
            else
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }
            if (string.IsNullOrEmpty(strAppKey))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }
            try
            {
                // Doubled braces escape string.Format, so the result is
                // {"identity":K,"order":{"fpdm":…,"fphm":…,"fpqqlsh":…}} with the four values
                // inserted as plain text, without JSON escaping.
                string strJson = "{{\"identity\":\"{0}\",\"order\":{{\"fpdm\":\"{1}\",\"fphm\":\"{2}\",\"fpqqlsh\":\"{3}\"}}}}";
                strJson = string.Format(strJson, new object[]{
                    strAppKey,setting.BillCode,setting.BillNum,setting.OrderNo
                });
                // The app key is replaced by asterisks wherever it appears, before the payload is
                // logged.
                dbLog.LogMessage("发票作废申请请求:" + strHttpUrl + "?order=" + strJson.Replace(strAppKey, "******"));
                t.InsertSystemLog("发票作废申请请求:" + strHttpUrl + "?order=" + strJson.Replace(strAppKey, "******"));
                // The JSON is DES-encrypted with DESDZFP and sent as a form field named order.
                result = DoHttpPost.DoPostUrlencoded("order=" + new com.aisino.DESDZFP().Encrypt(strJson), strHttpUrl);
                dbLog.LogMessage("发票作废返回请求:" + result);
                t.InsertSystemLog("发票作废返回请求:" + result);
                response = JsonConvert.DeserializeObject<InvalidInvoice>(result);
            }
            catch (Exception ex)
            {
                // The exception message takes the place of the service message. status stays
                // unset, so the method returns this text.
                response.message = ex.Message;
            }
            if (response.status =="0000")
            {
                return "200";
            }
            else
            {
                return response.message;
            }
        }

        /// <summary>
        /// Issues an electronic invoice for the given payments (paymentIDs) or prepayments (preIDs)
        /// and returns the query result, with result forced to "success" whenever the service
        /// accepted the order. Exceptions raised before acceptance propagate with only their
        /// message. After acceptance they are absorbed, and the invoice is stored as pending.
        /// </summary>
        public QueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int IsAlipayCharge, int InvType, string spdetails = "", string chargeBacklist = "")
        {

            List<BillDetail> billDetails = new List<BillDetail>();

            string result = string.Empty;
            CxfServerKpOrderSync sendData = new CxfServerKpOrderSync();

            invoice_red_apply redData = new invoice_red_apply();
            red_apply reddata = new red_apply();

            CxfServerKpOrder sendOrder = new CxfServerKpOrder();
            List<CxfServerKpDetail> details = new List<CxfServerKpDetail>();

            List<RedDetailList> details2 = new List<RedDetailList>();

            CxfServerKpResult response = new CxfServerKpResult();
            QueryElectricKpResult queryResponse = new QueryElectricKpResult();

            HouseTaxInfo setting = new HouseTaxInfo();
            // With no payment IDs the settings are resolved from the prepayment IDs. Otherwise the
            // payment IDs are used.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                setting = t.GetHouseTaxSetting2(preIDs,DBID);
            }
            else
            {
                setting = t.GetHouseTaxSetting(paymentIDs, DBID);
            }


            string strAppKey = string.Empty;
            strAppKey = setting.AppKey;
            SystemParamValue spv = new SystemParamValue();
            if (string.IsNullOrEmpty(strAppKey))
            {
                strAppKey = spv.getParamValue("3035200605", "7"); //电子开票秘钥；
            }
            string USERMANAGE_URL = spv.getParamValue("3035200605", "5");; //电子税务局接口地址    
            string strHttpUrl = "";
            string queryURL = ""; //电子发票查询地址；
            string blue_invoiceURL = ""; //红字承兑单申请--发票红冲
            string query_invoice_URL = ""; //红字承兑单申请--查询红字承兑单

            // All service endpoints hang off the configured base URL. Without it the method throws
            // before touching the database.
            if (!string.IsNullOrEmpty(USERMANAGE_URL))
            {
                strHttpUrl = USERMANAGE_URL + "/shop/buyer/allow/cxfKp/cxfServerKpOrderSync.action";
                queryURL = USERMANAGE_URL + "/shop/buyer/allow/ecOd/queryElectricKp.action";
                blue_invoiceURL = USERMANAGE_URL + "/invoice/invoice_red_apply.action";
                query_invoice_URL = USERMANAGE_URL + "/invoice/query_red_apply.action";
            }
            else
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }


            if (string.IsNullOrEmpty(strAppKey))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }
            // Template text holding bracketed placeholders such as [收费项目], [计费周期], [仪表读数], [金额]
            // and [房产全称], which are filled per row below.
            string remarkTemplate = PublicFuction.CNullToStr(spv.getParamValue("303534090", "1"));  //发票备注模板
            // InvoicePattern 1 takes quantity and unit from each row. Any other value sends
            // quantity 1 and an empty unit.
            long InvoicePattern = PublicFuction.CNullToInt(spv.getParamValue("3035200605","19"));

            // Lslbs and Ysfwlc gate the quantity/price fields. Item type 3 rows get num and price
            // only when both are 0, and other rows only when Lslbs is 0. Otherwise num and price
            // are left unset.
            long Lslbs = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "26"));

            long Ysfwlc = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "29"));
            // Sign multiplier. It switches to -1 at the first row with a negative amount and stays
            // -1 for all later rows and for the totals and remark decisions.
            int IsBlue = 1;

            string detailsXMZN = "";

            // Running signed totals of net amount, tax and gross (net plus tax).
            decimal totalFund = 0, totalTax = 0, totalFundxMTax = 0;
            string kptype = "1";
            string remark = "";
            long nBillID = 0;

            try
            {
                DataTable dt = new DataTable();
                ReturnCode code = new ReturnCode();
                ParameterList pl = new ParameterList();
                pl.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                pl.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                pl.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
                pl.addParameter("@ChargeBacklist", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(chargeBacklist));
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                if (DBID > 1)
                {
                    string connStr = t.SubConnStringRouteByDBID(DBID);
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connStr));
                    // The stored procedure returns one row per invoice line. Its columns are read
                    // by name below, so a missing column throws inside the try.
                    code = DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", pl, dt);
                }
                else
                {
                    code = DataSource.RunProc("Charge_Bill_DisplayForDZFP", pl, dt);
                }

                // A non-positive code throws here. The catch then rethrows it, because no order
                // has been accepted yet.
                if (code.Code <= 0)
                {
                    throw new Exception("获取电子发票开票明细失败");
                }
                if (code.Code > 0)
                {
                    // A return of 0 drops the billing period from line names.
                    int iscalcauto = t.IsShowCalc2();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        CxfServerKpDetail detail = new CxfServerKpDetail();
                        RedDetailList detail2 = new RedDetailList();
                        decimal BillFund = PublicFuction.CNullToDec(dr["BillFund"]);
                        // Red invoice: a positive row amount is made negative so the whole order
                        // becomes a reversal.
                        if (BillFund > 0 && PublicFuction.CNullToStr(YFPHM) != "") 
                        {
                            BillFund = 0 - BillFund;//发票冲红变为退款
                        }

                        if (BillFund < 0)
                        {
                            IsBlue = -1;
                            kptype = "2";
                        }
                        // Converts a percentage rate to a two-decimal fraction: 13 becomes "0.13"
                        // and 6 becomes "0.06".
                        string taxRate = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                        // Gross amount for the line, signed. Net 100.00 plus tax 13.00 with IsBlue
                        // -1 gives "-113.00".
                        string taxAmount = ((PublicFuction.CNullToDec(dr["NotTaxAmount"]) +
                                             PublicFuction.CNullToDec(dr["TaxAmount"])) * IsBlue).ToString("0.00");
                        // Unsigned gross, used to derive the unit price.
                        decimal tip = PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"]);


                        detail.goodsname = PublicFuction.CNullToStr(dr["ChargeItemName"]) + PublicFuction.CNullToStr(dr["CalcDate"]);//收费项目名称+计费周期

                        detail2.goodsName =
                            PublicFuction.CNullToStr(dr["ChargeItemName"]) +
                            PublicFuction.CNullToStr(dr["CalcDate"]);//收费项目名称+计费周期

                        if (iscalcauto == 0)
                        {
                            detail.goodsname = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                            detail2.goodsName = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                        }
                        // A CalcDate of "-" means there is no billing period, so only the item
                        // name is used.
                        if (PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]) == "-")
                        {
                            detail.goodsname = PublicFuction.CNullToStr(dr["ChargeItemName"]);//收费项目名称
                            detail2.goodsName = PublicFuction.CNullToStr(dr["ChargeItemName"]);//收费项目名称

                        }

                        // Names longer than 40 characters are cut to 40. detail2 copies the
                        // already-truncated name.
                        if (detail.goodsname.Length > 40)
                        {
                            detail.goodsname = detail.goodsname.Substring(0, 40);
                            detail2.goodsName = detail.goodsname.Substring(0, 40);
                        }
                        decimal PeriodCnt = 1;//用量

                        string unit = "";//单位
                        if (InvoicePattern == 1)
                        {
                            PeriodCnt = PublicFuction.CNullToDec(dr["PeriodCnt"]);//用量
                            unit = PublicFuction.CNullToStr(dr["PriceUnit"]);//单位
                        }
                        if (PublicFuction.CNullToInt(dr["ChargeItemTypeID"]) == 3)
                        {
                            if (Lslbs == 0 && Ysfwlc == 0)
                            {
                                // The signed quantity snaps to the nearest integer when it is
                                // within 0.01 of it: 3.004 gives 3 and 2.5 stays 2.5. With gross
                                // 300, IsBlue -1 and quantity 3, num is "-3" and price is
                                // 300·-1/-3 = 100. A quantity of 0 makes the division throw.
                                decimal dPeriodCnt = Math.Abs(PeriodCnt * IsBlue - Math.Round(PeriodCnt * IsBlue, 0)) >
                                                     decimal.Parse("0.01") ? PeriodCnt * IsBlue : Math.Round(PeriodCnt * IsBlue, 0);
                                detail.num = dPeriodCnt.ToString();
                                detail.price = Math.Round(tip * IsBlue / dPeriodCnt, 8).ToString();
                            }
                        }
                        else
                        {
                            if (Lslbs == 0)
                            {
                                decimal dPeriodCnt = Math.Abs(PeriodCnt * IsBlue - Math.Round(PeriodCnt * IsBlue, 0)) >
                                                     decimal.Parse("0.01") ? PeriodCnt * IsBlue : Math.Round(PeriodCnt * IsBlue, 0);
                                detail.num = dPeriodCnt.ToString();
                                detail.price = Math.Round(tip * IsBlue / dPeriodCnt, 8).ToString();
                            }
                        }


                        string yhzcbs = "0";
                        string zzstsgl = "";
                        string lslbs = "";
                        // Only zero-rate lines carry the preferential-policy flag, text and Lslbs
                        // value from the row. Other rates send "0", "" and "".
                        if (PublicFuction.CNullToDec(dr["TaxRate"]) == 0)
                        {
                            yhzcbs = PublicFuction.CNullToInt(dr["TaxPre"]).ToString();
                            zzstsgl = PublicFuction.CNullToStr(dr["TaxPreCon"]);
                            lslbs = PublicFuction.CNullToInt(dr["Lslbs"]).ToString();
                        }
                        // hsbz "1" marks amounts as tax-inclusive, which matches price being
                        // computed from the gross.
                        detail.hsbz = "1";
                        detail.taxrate = taxRate;
                        detail.spec = PublicFuction.CNullToStr(dr["GGXH"]);
                        detail.unit = unit;
                        detail.spbm = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        detail.zsbm = "";
                        detail.yhzcbs = yhzcbs;
                        detail.zzstsgl = zzstsgl;
                        detail.lslbs = lslbs;
                        detail.taxfreeamt = (PublicFuction.CNullToDec(dr["NotTaxAmount"]) * IsBlue).ToString("0.00");
                        detail.tax = (PublicFuction.CNullToDec(dr["TaxAmount"]) * IsBlue).ToString("0.00");
                        detail.taxamt = taxAmount;
                        decimal DisCount = PublicFuction.CNullToDec(dr["DisCount"]);
                        // A line with a discount gets fphxz "2", and the discount line appended
                        // after it gets "1". A plain line gets "0".
                        if (DisCount > 0)
                        {
                            detail.fphxz = "2";
                        }
                        else
                        {
                            detail.fphxz = "0";
                        }

                        details.Add(detail);


                        detail2.favouredPolicyFlag = false;
                        detail2.specType = "";
                        detail2.goodsCode = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        detail2.goodsCodeAbb = "";
                        detail2.taxAmount = (PublicFuction.CNullToDec(dr["TaxAmount"]) * IsBlue).ToString("0.00");
                        detail2.taxExcludedAmount = (PublicFuction.CNullToDec(dr["NotTaxAmount"]) * IsBlue).ToString("0.00");
                        detail2.taxRate = taxRate;
                        detail2.unit = unit;
                        detail2.withTaxFlag = false;

                        details2.Add(detail2);

                        // Each row fills its own copy of the template, and the copies are joined
                        // with ";" in remark.
                        string xmzn = remarkTemplate;

                        // Meter rows replace the placeholder with previous reading, current
                        // reading and usage, to two decimals.
                        if (PublicFuction.CNullToDec(dt.Rows[i]["UseDegrees"]) > 0)
                        {
                            xmzn = xmzn.Replace("[仪表读数]", "上期读数:" + PublicFuction.CNullToDec(dt.Rows[i]["LastReadDegree"]).ToString("0.00") +
                                               ",本期读数:" + PublicFuction.CNullToDec(dt.Rows[i]["CurrentReadDegree"]).ToString("0.00") +
                                               ",使用度数:" + PublicFuction.CNullToDec(dt.Rows[i]["UseDegrees"]).ToString("0.00"));
                        }
                        else
                        {
                            // When there is no usage, the placeholder is removed together with the
                            // comma on one side, so no empty field is left in the text.
                            if (xmzn.Contains(",[仪表读数]"))
                                xmzn = xmzn.Replace(",[仪表读数]", "");
                            else
                                xmzn = xmzn.Replace("[仪表读数],", "");
                        }

                        // When the item shows periods and the template has no period placeholder,
                        // the period is appended to the item name instead.
                        if (t.IsShowCalc(PublicFuction.CNullToStr(dt.Rows[i]["ChargeItem"])) == 1 && !xmzn.Contains("[计费周期]"))
                        {
                            xmzn = xmzn.Replace("[收费项目]",
                                                     PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]) +
                                                     PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]));//收费项目名称+计费周期

                        }
                        else
                        {
                            xmzn = xmzn.Replace("[收费项目]",
                                                     PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]));//收费项目名称


                        }
                        xmzn = xmzn.Replace("[计费周期]", PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]));//计费周期

                        xmzn = xmzn.Replace("[单价]", "单价:" + PublicFuction.CNullToStr(dt.Rows[i]["Price"]));//单价
                        xmzn = xmzn.Replace("[面积/用量]", "面积/用量:" + PublicFuction.CNullToDec(dt.Rows[i]["Amount"]).ToString("0.00"));//面积/用量
                        xmzn = xmzn.Replace("[面积]", "面积:" + PublicFuction.CNullToDec(dt.Rows[i]["Amount"]).ToString("0.00"));//面积

                        // Uses the row's BillFund as stored, without the red-invoice sign.
                        xmzn = xmzn.Replace("[金额]", "金额:" + PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]).ToString("0.00"));//金额
                        // Only the first row keeps [房产全称]. It is later replaced by the house list.
                        if (i > 0)
                            xmzn = xmzn.Replace("[房产全称],", "");//去除[房产全称]标签
                        remark += xmzn + ";";

                        totalFund += PublicFuction.CNullToDec(dr["NotTaxAmount"]) * IsBlue;
                        totalTax += PublicFuction.CNullToDec(dr["TaxAmount"]) * IsBlue;
                        totalFundxMTax += (PublicFuction.CNullToDec(dr["NotTaxAmount"]) +
                                         PublicFuction.CNullToDec(dr["TaxAmount"])) * IsBlue;



                        // Mirrors each detail line for local storage. The list is saved through
                        // SaveBillDetail once the pending invoice row exists.
                        BillDetail bd = new BillDetail();
                        bd.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        bd.SPMC = detail.goodsname;
                        bd.XMDJ = detail.price;
                        bd.XMSL = detail.num;
                        bd.NotTaxAmount = PublicFuction.CNullToDec(dr["NotTaxAmount"]) * IsBlue;
                        bd.TaxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]) * IsBlue;
                        bd.TaxRate = PublicFuction.CNullToDec(dr["TaxRate"]);
                        billDetails.Add(bd);

                        // The discount becomes a negative line split into net and tax. For 10 at
                        // 13%: DisCount -10, net round(-10/1.13, 2) = -8.85, tax -10 - (-8.85) =
                        // -1.15. The totals are then adjusted by these amounts.
                        if (DisCount > 0)//折扣
                        {
                            DisCount = DisCount * -1;//折扣为负数 
                            CxfServerKpDetail discountDetail = new CxfServerKpDetail();
                            decimal div_notax =
                                Math.Round(
                                    DisCount / ((PublicFuction.CNullToDec(dr["TaxRate"]) / 100) + 1), 2);

                            decimal div_tax =
                                DisCount -
                                Math.Round(
                                    DisCount / ((PublicFuction.CNullToDec(dr["TaxRate"]) / 100) + 1), 2);
                            discountDetail.fphxz = "1";
                            discountDetail.goodsname = detail.goodsname;
                            discountDetail.num = "";
                            discountDetail.price = "";
                            discountDetail.unit = "";
                            discountDetail.hsbz = "1";
                            discountDetail.taxrate = taxRate;
                            discountDetail.spec = PublicFuction.CNullToStr(dr["GGXH"]);
                            discountDetail.spbm = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                            discountDetail.zsbm = "";
                            discountDetail.yhzcbs = detail.yhzcbs;
                            discountDetail.zzstsgl = detail.zzstsgl;
                            discountDetail.lslbs = detail.lslbs;
                            discountDetail.taxamt = DisCount.ToString();
                            discountDetail.taxfreeamt = div_notax.ToString("0.00");
                            discountDetail.tax = div_tax.ToString("0.00");
                            details.Add(discountDetail);
                            totalFund -= div_notax;
                            totalTax -= div_tax;
                            totalFundxMTax -= DisCount;

                            BillDetail bdDIs = new BillDetail();
                            bdDIs.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                            bdDIs.SPMC = discountDetail.goodsname;
                            bdDIs.XMDJ = DisCount.ToString();
                            bdDIs.XMSL = "1";
                            bdDIs.NotTaxAmount = div_notax;
                            bdDIs.TaxAmount = div_tax;
                            bdDIs.TaxRate = PublicFuction.CNullToDec(dr["TaxRate"]);
                            billDetails.Add(bdDIs);
                        }

                    }

                }



                // Quota 0 disables the check. With Quota 10000, a gross total of 12000 or -12000
                // throws.
                if (setting.Quota > 0 && setting.Quota < Math.Abs(totalFundxMTax))
                {
                    throw new Exception("开具单笔电子发票金额最大不能超过" + setting.Quota);
                }

                // The template-built remark is used only for payment invoices with no BillRemark
                // and IsAlipayCharge 1. In that case the trailing ";" is dropped and the house
                // placeholder is replaced with the house list.
                if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(BillRemark) == "" && IsAlipayCharge == 1)
                {
                    if (remark != "")
                        detailsXMZN = remark.Substring(0, remark.Length - 1); //去除最后一个";"
                    detailsXMZN = detailsXMZN.Replace("[房产全称],", t.GetHouseList(paymentIDs, DBID) + ";");
                }
                else
                {
                    detailsXMZN = PublicFuction.CNullToStr(BillRemark);
                }
                // Red invoices replace the whole remark with the original invoice code and number.
                // A YFPDM of "123" becomes "000000000123".
                if (IsBlue == -1)
                {
                    detailsXMZN = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') +
                    "号码:" + PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0');
                }


                // The remark is capped at 100 characters, and the phone at 13, before sending.
                if (detailsXMZN.Length > 100)
                    detailsXMZN = detailsXMZN.Substring(0, 100);

                if (PublicFuction.CNullToStr(MobilePhone).Length > 13)
                {
                    MobilePhone = PublicFuction.CNullToStr(MobilePhone).Substring(0, 13);
                }

                sendOrder.identity = strAppKey;
                reddata.identity = strAppKey;
                sendData.buyername = PublicFuction.CNullToStr(billTitle);
                sendData.taxnum = PublicFuction.CNullToStr(CustomerTaxCode);
                // An empty phone is sent as "1".
                sendData.phone = PublicFuction.CNullToStr(MobilePhone) == "" ? "1" : PublicFuction.CNullToStr(MobilePhone);
                sendData.address = PublicFuction.CNullToStr(CustomerAddressPhone);
                sendData.account = PublicFuction.CNullToStr(CustomerBankAccount);
                sendData.orderno = FPQQLSH; 
                sendData.invoicedate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                sendData.clerk = PublicFuction.CNullToStr(KPRUserName) == "" ? (SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(KPRUserName);//开票员
                sendData.payee = PublicFuction.CNullToStr(SKRUserName)=="" ? (SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin"): PublicFuction.CNullToStr(SKRUserName);//收款人
                sendData.checker = PublicFuction.CNullToStr(FHRUserName)=="" ? (SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin"): PublicFuction.CNullToStr(FHRUserName);//复核人
                sendData.saleaccount = setting.BankName + setting.BankNo;//开票方银行账户
                sendData.salephone = setting.LinkPhone;//开票方手机号
                sendData.saleaddress = setting.Address;//开票方地址
                sendData.saletaxnum = setting.TaxNo;//销售方纳税人识别号
                sendData.kptype = kptype;//开票类型

                sendData.message = detailsXMZN;
                sendData.fpdm = PublicFuction.CNullToStr(YFPDM) != "" ? PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') : "";
                sendData.fphm = PublicFuction.CNullToStr(YFPHM) != "" ? PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0') : "";

                // Delivery mode: "2" for phone and email, "1" for phone only, "0" for email only,
                // "-1" for neither. These four branches cover every combination.
                if (PublicFuction.CNullToStr(MobilePhone) != "" && 
                    PublicFuction.CNullToStr(Email) != "")
                {
                    sendData.tsfs = "2";
                }
                else if (PublicFuction.CNullToStr(MobilePhone) != "" && 
                         PublicFuction.CNullToStr(Email) == "")
                {
                    sendData.tsfs = "1";
                }
                else if (PublicFuction.CNullToStr(MobilePhone) == "" && 
                         PublicFuction.CNullToStr(Email) != "")
                {
                    sendData.tsfs = "0";
                }
                else if (PublicFuction.CNullToStr(MobilePhone) == "" && 
                         PublicFuction.CNullToStr(Email) == "")
                {
                    sendData.tsfs = "-1";
                }

                sendData.email = PublicFuction.CNullToStr(Email);
                sendData.qdbz = "0";
                sendData.qdxmmc = "";
                sendData.telephone = "";
                sendData.dkbz = "0";
                sendData.deptid = setting.AppDepartment;
                sendData.clerkid = "";
                sendData.detail = details;


                // InvType 2 maps to "c", 3 to "s", and any other value to "p".
                string invoiceLine = "p";
                if (InvType == 2)
                {
                    invoiceLine = "c";
                }
                if (InvType == 3)
                {
                    invoiceLine = "s";
                }
                redData.invoiceLine = invoiceLine;
                redData.billNo = setting.InvoiceTerminalCode  + DateTime.Now.ToString("yyyyMMddHHmm");
                redData.oriInvoiceCode = PublicFuction.CNullToStr(YFPDM) != "" ? PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') : "";
                redData.oriInvoiceNumber = PublicFuction.CNullToStr(YFPHM) != "" ? PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0') : "";
                redData.billTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                redData.buyerName = PublicFuction.CNullToStr(billTitle);
                redData.buyerTaxNo = PublicFuction.CNullToStr(CustomerTaxCode);
                redData.sellerTaxNo = setting.TaxNo;
                redData.productOilFlag = "0";
         
                sendData.invoiceLine = invoiceLine;
                sendOrder.order = sendData;




                // Records the invoice as pending (status 0, empty service serial) before the
                // request is sent. DoFailDzBill depends on that empty serial to release the
                // payments if the service rejects the order.
                nBillID = 0;
                nBillID = t.SaveDzBillInfo(setting.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                    CustomerAddressPhone, CustomerBankAccount, "",
                    FPQQLSH, setting.TaxNo, chargeBacklist,"", detailsXMZN, 0, DBID);//开票中	
                // Line details are stored only when the pending row was created.
                if (nBillID > 0)
                {
                    t.SaveBillDetail(billDetails, nBillID, DBID);
                }
                string sData = JsonConvert.SerializeObject(sendOrder);
                dbLog.LogMessage("电子发票开票请求:" + strHttpUrl + "?order=" + sData.Replace(strAppKey, "******"));
                t.InsertSystemLog("电子发票开票请求:" + strHttpUrl + "?order=" + sData.Replace(strAppKey, "******"));
                dbLog.LogMessage("电子发票开票请求:" + strHttpUrl + "?order=" + new com.aisino.DESDZFP().Encrypt(sData.Replace(strAppKey, "******")));
                t.InsertSystemLog("电子发票开票请求:" + strHttpUrl + "?order=" + new com.aisino.DESDZFP().Encrypt(sData.Replace(strAppKey, "******")));
                // The order JSON is DES-encrypted and posted as the order form field. The app key
                // is sent unmasked here.
                result = DoHttpPost.DoPostUrlencoded("order=" + new com.aisino.DESDZFP().Encrypt(sData),
                    strHttpUrl);
                dbLog.LogMessage("电子发票开票返回:" + result);
                t.InsertSystemLog("电子发票开票返回:" + result);
                response = JsonConvert.DeserializeObject<CxfServerKpResult>(result);


                // Status "0000" means the order was accepted. The invoice number is then fetched
                // by polling with the returned serial.
                if (response.status == "0000")
                {
                    dbLog.LogMessage("电子发票开票请求:" + strHttpUrl + "?order=" + sData.Replace(strAppKey, "******"));
                    t.InsertSystemLog("电子发票开票请求:" + strHttpUrl + "?order=" + sData.Replace(strAppKey, "******")
                        + ",流水号:" + FPQQLSH
                        + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs
                        + ",电子发票请求成功:" + response.message + ",发票请求流水号" + response.fpqqlsh);

                    QueryElectricKp sendData2 = new QueryElectricKp();
                    sendData2.identity = strAppKey;
                    List<string> list = new List<string>();
                    list.Add(response.fpqqlsh);
                    sendData2.fpqqlsh = list;
                    sData = JsonConvert.SerializeObject(sendData2);

                    // Seconds to wait between query attempts, from the parameter or 2 when it is
                    // not positive. The loop makes two attempts and stops early on "success" with
                    // c_status "2". It sleeps after every other attempt, including the last.
                    int queryTime = PublicFuction.CNullToInt(spv.getParamValue("3035200625", "1")) > 0 ? PublicFuction.CNullToInt(spv.getParamValue("3035200625", "1")) : 2;
                    for (int i = 0; i < 2; i++)
                    {
                        result = DoHttpPost.DoPostUrlencoded("order=" + new com.aisino.DESDZFP().Encrypt(sData),
                            queryURL);
                        dbLog.LogMessage("电子发票开票返回:" + result);
                        t.InsertSystemLog("电子发票开票返回:" + result);
                        queryResponse = JsonConvert.DeserializeObject<QueryElectricKpResult>(result);
                        // list[0] throws on an empty list. The catch then stores the invoice as
                        // pending, because the order was already accepted.
                        if (queryResponse.result == "success" &&
                            PublicFuction.CNullToStr(queryResponse.list[0].c_status) == "2")
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(queryTime * 1000);
                        }
                    }

           

                    if (queryResponse.result == "success")
                    {
                        dbLog.LogMessage("电子发票查询请求:" + queryURL + "?order=" + sData.Replace(strAppKey, "******"));
                        t.InsertSystemLog("电子发票查询请求:" + queryURL + "?order=" + sData.Replace(strAppKey, "******")
                            + ",流水号:" + FPQQLSH
                            + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs
                        + ",电子发票请求成功:" + queryResponse.errorMsg
                        + ",发票请求流水号" + response.fpqqlsh);
                    }
                    else
                    {

                        dbLog.LogMessage("电子发票查询请求:" + queryURL + "?order=" + sData.Replace(strAppKey, "******"));
                        t.InsertSystemLog("电子发票查询请求:" + queryURL + "?order=" + sData.Replace(strAppKey, "******")
                            + ",流水号:" + FPQQLSH
                            + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs
                        + ",电子发票请求失败:" + queryResponse.errorMsg
                        + ",发票请求流水号" + response.fpqqlsh);
                    }

                }
                else
                {
                    dbLog.LogMessage("电子发票开票请求:" + strHttpUrl + "?order=" + sData.Replace(strAppKey, "******"));
                    t.InsertSystemLog("电子发票开票请求:" + strHttpUrl + "?order=" + sData.Replace(strAppKey, "******")
                        + ",流水号:" + FPQQLSH
                        + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs
                        + ",电子发票请求失败:" + response.message);

                    // Rejected order: the pending row still has an empty serial, so it is marked
                    // failed and the payments are freed. The status code is appended in brackets.
                    DoFailDzBill(nBillID, DBID, response.message + "[" + response.status + "]");
                }

                // Tax number and app key travel back to the caller with the query result.
                queryResponse.taxNo = setting.TaxNo;
                queryResponse.identity = strAppKey;
                // An issued invoice number means completion, so the row is saved with the service
                // serial and status 1.
                if (queryResponse.result == "success" && PublicFuction.CNullToStr(queryResponse.list[0].c_fphm) != "")
                {
                    nBillID = t.SaveDzBillInfo(setting.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                        CustomerAddressPhone, CustomerBankAccount, response.fpqqlsh,
                        FPQQLSH, setting.TaxNo, chargeBacklist, detailsXMZN, "", 1, DBID); //开票完成	      
                }
                else if (response.status == "0000")
                {
                    queryResponse.result = "success";
                    nBillID = t.SaveDzBillInfo(setting.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                        CustomerAddressPhone, CustomerBankAccount, response.fpqqlsh,
                        FPQQLSH, setting.TaxNo, chargeBacklist, detailsXMZN, "", 0, DBID); //开票中
                    DeleteSessionID(SessionID);//先缴费生效
                }
            }
            catch (Exception err)
            {
                if (response.status == "0000")
                {
                    nBillID = 0;
                    queryResponse.result = "success";
                    nBillID = t.SaveDzBillInfo(setting.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                        CustomerAddressPhone, CustomerBankAccount, response.fpqqlsh,
                        FPQQLSH, setting.TaxNo, chargeBacklist, detailsXMZN, "", 0, DBID); //开票中	
                    DeleteSessionID(SessionID);//先缴费生效
                }
                else
                {
                    throw new Exception(err.Message);
                }
            }

            // Acceptance alone is reported as success, even when polling never returned an issued
            // invoice.
            if (response.status == "0000")
            {
                queryResponse.result = "success";
            }

            return queryResponse;
        }

        /// <summary>
        /// Line shape for a red-invoice application. One is filled per row alongside each order
        /// detail.
        /// </summary>
        public class RedDetailList
        {
            public bool favouredPolicyFlag { get; set; }
            public string goodsCode { get; set; }
            public string goodsCodeAbb { get; set; }
            public string goodsName { get; set; }
            public string specType { get; set; }
            public string taxAmount { get; set; }
            public string taxExcludedAmount { get; set; }
            public string taxRate { get; set; }
            public string unit { get; set; }
            public bool withTaxFlag { get; set; }
        }

        /// <summary>
        /// Wraps a red-invoice application under the app key.
        /// </summary>
        public class red_apply
        {
            public string identity { get; set; }
            public invoice_red_apply order { get; set; }
        }

        /// <summary>
        /// Wraps a red-application status query under the app key.
        /// </summary>
        public class query_red_apply
        {
            public string identity { get; set; }
            public query_apply order { get; set; }
        }

        public class query_apply
        {
            public string billNo { get; set; }
            public string sellerTaxNo { get; set; }
        }
        /// <summary>
        /// Header of a red-invoice application. The submission fills it from the original invoice
        /// numbers, the buyer fields and the seller tax number.
        /// </summary>
        public class invoice_red_apply
        {
            public string invoiceLine { get; set; }
            public string billNo { get; set; }
            public string oriInvoiceCode { get; set; }
            public string oriInvoiceNumber { get; set; }
            public string billTime { get; set; }
            public string sellerTaxNo { get; set; }
            public string buyerTaxNo { get; set; }
            public string buyerName { get; set; }
            public string productOilFlag { get; set; }
            public List<RedDetailList> invoiceRedApplyDetails { get; set; }
        }
        /// <summary>
        /// Response shape for a red-application query, with status, message and the application
        /// data.
        /// </summary>
        public class QueryResponseObj
        {
            public string status { get; set; }
            public string message { get; set; }
            public QueryApplyData data { get; set; }
        }
        /// <summary>
        /// Void response. Only status "0000" counts as success in CancelInvoice.
        /// </summary>
        public class InvalidInvoice
        {
            public string status { get; set; }
            public string message { get; set; }
        }
        /// <summary>
        /// Application state returned inside QueryResponseObj.
        /// </summary>
        public class QueryApplyData
        {
            public string billNo { get; set; }
            public string billInfoNo { get; set; }
            public string billStatus { get; set; }
            public string billMessage { get; set; }
        }
        public class RSAUtil
        {
            /// <summary>
            /// Parses a Base64 DER public key and writes its modulus and exponent as the XML that
            /// RSACryptoServiceProvider loads. ToByteArrayUnsigned drops any leading sign byte,
            /// which that XML format does not expect.
            /// </summary>
            public static string RSAPublicKeyJava2DotNet(string publicKey)
            {
                RsaKeyParameters publicKeyParam = (RsaKeyParameters)PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
                return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>",
                Convert.ToBase64String(publicKeyParam.Modulus.ToByteArrayUnsigned()),
                Convert.ToBase64String(publicKeyParam.Exponent.ToByteArrayUnsigned()));
            }

            /// <summary>
            /// Encrypts the UTF-8 bytes with PKCS#1 v1.5 padding (false selects it over OAEP) and
            /// returns Base64.
            /// </summary>
            public static string RSA_Encrypt(string content, string publicKey)
            {
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                rsa.FromXmlString(publicKey);
                byte[] cipherbytes = rsa.Encrypt(Encoding.UTF8.GetBytes(content), false);

                return Convert.ToBase64String(cipherbytes);
            }
        }


        public class AESUtil
        {
            /// <summary>
            /// Encrypts UTF-8 text with AES in ECB mode and returns lowercase hex. PKCS7 padding
            /// rounds up to 16-byte blocks, so an 8-byte input gives 16 cipher bytes, or 32 hex
            /// characters.
            /// </summary>
            public static string AES_Encrypt(string original, string Key, string IV)
            {
                byte[] bKey = Encoding.UTF8.GetBytes(Key);
                byte[] bOriginal = Encoding.UTF8.GetBytes(original);

                RijndaelManaged aes = new RijndaelManaged();
                aes.Key = bKey;
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;//pkcs#7 will pad each block with the number of octets required to bring it out to the block size. 

                ICryptoTransform cTransform = aes.CreateEncryptor();
                byte[] resultArray = cTransform.TransformFinalBlock(bOriginal, 0, bOriginal.Length);

                StringBuilder stringBuilder = new StringBuilder();
                foreach (byte b in resultArray)
                {
                    // Two lowercase hex digits per byte, so byte 10 becomes "0a".
                    stringBuilder.AppendFormat("{0:x2}", b);
                }
                return stringBuilder.ToString();
            }
        }
    }
}
