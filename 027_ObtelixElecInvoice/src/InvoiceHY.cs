/*
 * Issues electronic invoices through a remote HTTP invoicing service and records each attempt in
 * the local database. An InvoiceHY instance holds the buyer details and, for a reversal, the
 * original invoice code and number. PostDZFPBillInfoHY resolves tax settings and credentials, gets
 * an access token through GetToken, and reads the bill lines from a stored procedure. It then
 * builds line items and totals, sends either the blue or the red request, and on success fetches
 * the PDF download link and the QR code link. FPCFDZDZPT repeats the credential steps only to
 * fetch the download link of an already issued serial number, and the remaining classes are the
 * JSON shapes of the token and issue messages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using COSystemLib.Base;
using COSystemLib.Log;
using COSystemLib.Ado;
using Newtonsoft.Json;

namespace Obtelix.ElecInvoice
{
    #region 杭州百望开票
    /// <summary>
    /// 电子发票开具
    /// </summary>
    public class InvoiceHY
    {
        /// <summary>
        /// Buyer tax number, address-and-phone and bank account are copied into the gmf_* fields of
        /// the blue request and into both saved bill records.
        /// </summary>
        public string CustomerTaxCode;
        public string CustomerAddressPhone;
        public string CustomerBankAccount;
        /// <summary>
        /// Sent as the blue invoice remark and stored as the record remark; it is cut to 100
        /// characters in place before sending, so the field keeps the shortened text after a call.
        /// </summary>
        public string BillRemark;
        public string MobilePhone;
        /// <summary>
        /// A non-empty YFPHM makes every positive BillFund count as negative, which turns the issue
        /// into a red invoice; it is also sent as yfp_hm in the red request and quoted in its
        /// remark.
        /// </summary>
        public string YFPHM;
        /// <summary>
        /// Only used by the red request, as yfp_dm and in its fixed remark text.
        /// </summary>
        public string YFPDM;
        /// <summary>
        /// These three names feed kpr, fhr and skr. The parameterless and five-argument
        /// constructors leave them null, and null does not equal "", so the copy from the tax
        /// settings at issue time only happens when all three were set to "".
        /// </summary>
        public string KPRUserName;
        public string FHRUserName;
        public string SKRUserName;
        /// <summary>
        /// 电子发票开具
        /// </summary>
        public InvoiceHY()
        {
            // Empty strings keep the later string calls working, for example BillRemark.Length
            // when the remark is truncated.
            YFPHM = "";
            YFPDM = "";
            CustomerTaxCode = "";
            CustomerAddressPhone = "";
            CustomerBankAccount = "";
            BillRemark = "";
            MobilePhone = "";
        }

        /// <summary>
        /// 电子发票开具
        /// </summary>
        /// <param name="TaxCode">税号</param>
        /// <param name="AddressPhone">地址电话</param>
        /// <param name="BankAccount">开户行</param>
        /// <param name="Remark">备注</param>
        /// <param name="MobilePhone">客户手机号</param>
        public InvoiceHY(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone)
        {
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            // Remark must not be null, since Replace is called on it. Spaces, tabs, CR and LF are
            // removed, so "Rent  May\r\n" becomes "RentMay".
            BillRemark = Remark.Replace(" ", "").Replace("\n", "").Replace("\t", "").Replace("\r", "");
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
        }
        /// <summary>
        /// 电子发票开具
        /// </summary>
        /// <param name="yFPHM">原发票号码</param>
        /// <param name="yFPDM">原发票代码</param>
        /// <param name="TaxCode">税号</param>
        /// <param name="AddressPhone">地址电话</param>
        /// <param name="BankAccount">开户行</param>
        public InvoiceHY(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount)
        {
            // Used for a reversal: the original number and code are given here, while the three
            // user names and MobilePhone stay null.
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = "";
        }
        /// <summary>
        /// Static, so all instances share one logger and one helper; every request and response
        /// below is written both to dbLog and through InsertSystemLog.
        /// </summary>
        private static ILogger dbLog = new DBLogger();
        private static PublicTools t = new PublicTools();

        /// <summary>
        /// 百望电子发票开具
        /// </summary>
        /// <param name="FPQQLSH">流水号</param>
        /// <param name="billTitle">发票抬头</param>
        /// <param name="paymentIDs">缴费ids</param>
        /// <param name="preIDs">预收ids</param>
        /// <param name="SessionID">此次交易id</param>
        /// <param name="spdetails">json字符串</param>
        public BussResult PostDZFPBillInfoHY(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, string spdetails = "")
        {
            // Flow: tax settings and token, bill lines from the database, line items and totals,
            // quota check, pending record, issue request, then on success a final record plus two
            // link lookups. Errors surface as exceptions carrying the service message.
            List<BillDetail> billDetails = new List<BillDetail>();
            string result = "";
            string response = string.Empty;
            string order = string.Empty;
            BussResult reopen = new BussResult();
            #region 获取token

            HouseTaxInfo taxsetting = new HouseTaxInfo();
            // With no payment IDs the settings are looked up by the prepayment IDs through
            // GetHouseTaxSetting2; otherwise they are looked up by the payment IDs.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
                taxsetting = t.GetHouseTaxSetting2(preIDs, DBID);
            else
                taxsetting = t.GetHouseTaxSetting(paymentIDs, DBID);

            string AppID = string.Empty;
            string AppKey = string.Empty;
            SystemParamValue sr = new SystemParamValue();
            AppID = taxsetting.AppID;
            AppKey = taxsetting.AppKey;

            // Per-settings credentials win; parameter group 3035200605 entries 6 and 7 are only
            // the fallback for whichever of the two is empty.
            if (string.IsNullOrEmpty(AppID))
            {
                AppID = sr.getParamValue("3035200605", "6");
            }
            if (string.IsNullOrEmpty(AppKey))
            {
                AppKey = sr.getParamValue("3035200605", "7");
            }

            // Both endpoints hang off this one base address: base B gives B + "/access/token.open"
            // for the token and B + "/buss/exec.open" for all business calls.
            string Uri = sr.getParamValue("3035200605", "5");//服务器地址

            string TokenUri = "";
            string Url = "";
            if (!string.IsNullOrEmpty(Uri))
            {

                TokenUri = Uri + "/access/token.open";

                Url = Uri + "/buss/exec.open";
            }
            else
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }
            // Checked after the fallbacks, so it throws only when neither the tax settings nor the
            // parameters supply a value.
            if (string.IsNullOrEmpty(AppID) || string.IsNullOrEmpty(AppKey))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }
            // The token is fetched before any bill data is read, so a token failure stops the call
            // before anything is saved; the same token is reused for every later call and stored
            // in the bill record.
            result = GetToken(TokenUri, AppID, AppKey);

            #endregion

            List<Common_fpkj_xmxx> xmList = new List<Common_fpkj_xmxx>();
            // When this parameter is 1, quantity and unit come from each row's PeriodCnt and
            // PriceUnit; any other value sends quantity 1 and an empty unit.
            int ShowQty = PublicFuction.CNullToInt(sr.getParamValue("3035200605", "19"));//项目数量是否显示乘以单价
            // Sign factor: 1 sends the blue request, -1 sends the red one and negates the saved
            // detail amounts.
            int HongChong = 1;

            string bz = "";
            decimal jshj = 0;
            decimal hjje = 0;
            decimal hjse = 0;
            DataTable Dt = new DataTable();
            ReturnCode ck = new ReturnCode();
            ParameterList list = new ParameterList();
            // The same parameter list serves both routes; a DBID above 1 runs the procedure on a
            // decrypted connection string for that database, and anything else uses the default
            // source.
            list.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
            list.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
            list.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
            list.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
            list.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            if (DBID > 1)
            {
                string connstring = t.SubConnStringRouteByDBID(DBID);
                System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(connstring));
                ck = COSystemLib.DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", list, Dt);
            }
            else
            {
                ck = COSystemLib.DataSource.RunProc("Charge_Bill_DisplayForDZFP", list, Dt);
            }
            // When the procedure reports no success, the issue stops with an exception.
            if (ck.Code > 0)
            {
                // When IsShowCalc2 returns 0, the specification field may take the row's CalcDate,
                // as handled below.
                int Jsxm = t.IsShowCalc2();
                // HongChong must be final before the second loop builds BillDetail rows, because
                // each detail is multiplied by it. Otherwise details before the first negative row
                // would keep the opposite sign to the rest.
                for (int i = 0; i < Dt.Rows.Count; i++)
                {
                    decimal a = PublicFuction.CNullToDec(Dt.Rows[i]["BillFund"]);
                    if (a > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                        a = 0 - a;
                    if (a < 0)
                        HongChong = -1;
                }
                for (int i = 0; i < Dt.Rows.Count; i++)
                {
                    DataRow row = Dt.Rows[i];
                    Common_fpkj_xmxx xmxx = new Common_fpkj_xmxx();

                    decimal Amount = PublicFuction.CNullToDec(row["BillFund"]);
                    if (Amount > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                        Amount = 0 - Amount;

                    // A single negative line is enough to turn the whole invoice into a red
                    // (reversing) invoice. The pass above has already set HongChong for every
                    // row, and it decides which request is sent further down.
                    if (Amount < 0)
                        HongChong = -1;
                    decimal xmsl = 1; //数量
                    string xmdw = ""; //单位
                    if (ShowQty == 1)
                    {
                        xmsl = PublicFuction.CNullToDec(row["PeriodCnt"]);
                        if (xmsl == 0) xmsl = 1;
                        xmdw = PublicFuction.CNullToStr(row["PriceUnit"]);
                    }
                    // TaxRate holds a percentage: 13 becomes "0.13" and 6 becomes "0.06", while 0
                    // gives "0.00", which is sent as "0".
                    string xmsl1 = (PublicFuction.CNullToDec(row["TaxRate"]) / 100).ToString("0.00");
                    if (xmsl1 == "0.00") xmsl1 = "0";//20170721

                    // Tax-inclusive line amount from the row as stored, for example 94.34 + 5.66
                    // giving "100.00"; YFPHM does not change its sign.
                    string xmje = (PublicFuction.CNullToDec(row["NotTaxAmount"]) + PublicFuction.CNullToDec(row["TaxAmount"])).ToString("0.00");
                    // The unit price is the tax-inclusive line total divided by the quantity,
                    // rounded to 8 decimals. For example, 300.00 over 3 periods gives 100. A PeriodCnt
                    // of 0 counts as a quantity of 1.
                    string xmdj = Math.Round((PublicFuction.CNullToDec(row["NotTaxAmount"]) + PublicFuction.CNullToDec(row["TaxAmount"])) / xmsl, 8).ToString();
                    string ggxh = PublicFuction.CNullToStr(row["GGXH"]);
                    string ChargeItemName = PublicFuction.CNullToStr(row["ChargeItemName"]) + PublicFuction.CNullToStr(row["CalcDate"]);
                    if (Jsxm == 0)
                    {
                        ChargeItemName = PublicFuction.CNullToStr(row["ChargeItemName"]);//20170721不显示计算截止日期
                        // Outside company 295, a row with no GGXH but a CalcDate other than "-"
                        // sends that CalcDate in the specification field.
                        if (COSystemLib.Ado.SystemCompany.Company.CompanyID != 295)
                        {
                            //有规格型号就显示规格型号,没有规格型号而有计算截止日期则显示计算截止日期
                            if (PublicFuction.CNullToStr(row["GGXH"]) == "" && PublicFuction.CNullToStr(Dt.Rows[i]["CalcDate"]) != "-")
                            {
                                ggxh = PublicFuction.CNullToStr(Dt.Rows[i]["CalcDate"]);
                            }
                        }
                    }
                    if (PublicFuction.CNullToStr(Dt.Rows[i]["CalcDate"]) == "-")
                    {
                        ChargeItemName = PublicFuction.CNullToStr(row["ChargeItemName"]);//20170722计算截止日期为'-'就不显示(纯租金和考不考核)
                    }

                    // Whatever the branches above chose, the name sent and saved is the plain
                    // ChargeItemName.
                    ChargeItemName = PublicFuction.CNullToStr(row["ChargeItemName"]);

                    // The three totals add raw row values, so jshj always equals hjje + hjse.
                    // Lines of 100 + 6 and 50 + 3 give hjje 150, hjse 9 and jshj 159.
                    hjje += PublicFuction.CNullToDec(row["NotTaxAmount"]);
                    hjse += PublicFuction.CNullToDec(row["TaxAmount"]);
                    jshj += PublicFuction.CNullToDec(row["NotTaxAmount"]) + PublicFuction.CNullToDec(row["TaxAmount"]);
                    string yhzcbs = "0";
                    string zzstsgl = "";
                    string lslbs = "";
                    // Only zero-rate lines carry the preferential policy flag, its text and the
                    // zero-rate mark from TaxPre, TaxPreCon and Lslbs; taxed lines send "0", ""
                    // and "".
                    if (PublicFuction.CNullToDec(row["TaxRate"]) == 0)
                    {
                        yhzcbs = PublicFuction.CNullToInt(row["TaxPre"]).ToString();
                        zzstsgl = PublicFuction.CNullToStr(row["TaxPreCon"]);
                        lslbs = PublicFuction.CNullToInt(row["Lslbs"]).ToString();
                    }
                    // fphxz and zxbm are the same constants on every line.
                    xmxx.fphxz = "0";
                    xmxx.spbm = PublicFuction.CNullToStr(row["GoodsTaxNo"]);
                    xmxx.zxbm = "01";
                    xmxx.yhzcbs = yhzcbs;
                    xmxx.lslbs = lslbs;
                    xmxx.zzstsgl = zzstsgl;
                    xmxx.xmmc = ChargeItemName;
                    xmxx.ggxh = ggxh;
                    xmxx.dw = xmdw;
                    xmxx.xmsl = xmsl.ToString();
                    xmxx.xmdj = xmdj;
                    xmxx.xmje = xmje;
                    xmxx.sl = xmsl1;
                    xmxx.se = PublicFuction.CNullToDec(row["TaxAmount"]).ToString("0.00");
                    xmList.Add(xmxx);


                    // Saved after the pending record exists, keyed by its id; amounts are the raw
                    // row values times HongChong.
                    BillDetail bd = new BillDetail();
                    bd.GoodsTaxNo = PublicFuction.CNullToStr(row["GoodsTaxNo"]);
                    bd.SPMC = ChargeItemName;
                    bd.XMDJ = xmdj;
                    bd.XMSL = xmsl.ToString();
                    bd.NotTaxAmount = PublicFuction.CNullToDec(row["NotTaxAmount"]) * HongChong;
                    bd.TaxAmount = PublicFuction.CNullToDec(row["TaxAmount"]) * HongChong;
                    bd.TaxRate = PublicFuction.CNullToDec(row["TaxRate"]);
                    billDetails.Add(bd);
                }
            }
            else
            {
                throw new Exception("获取电子发票开票数据失败:" + ck.Code);
            }
            // A quota of 0 or below means no limit. The absolute total is compared, so red
            // invoices are limited too: with quota 10000, a total of -12000 throws.
            if (taxsetting.Quota > 0 && taxsetting.Quota < Math.Abs(PublicFuction.CNullToDec(jshj.ToString())))
            {
                throw new Exception("开具单笔电子发票金额最大不能超过" + taxsetting.Quota);
            }
            string xmjson = JsonConvert.SerializeObject(xmList);

            // Both envelopes are built on every call, and only the one chosen by HongChong is
            // serialized and sent.
            Invoice invoice = new Invoice();
            invoice.access_token = result;
            invoice.serviceKey = "ebi_InvoiceHandle_newBlueInvoice";//蓝票
            Invoice2 invoice2 = new Invoice2();
            invoice2.access_token = result;
            invoice2.serviceKey = "ebi_InvoiceHandle_newRedInvoice";//红票
            #region 数据集方式开蓝票
            // Seller fields come from the tax settings, with address and phone joined without a
            // separator, and bank name and account likewise; the buyer name is the billTitle
            // argument.
            LzInvoiceHYdata lzhydata = new LzInvoiceHYdata();
            lzhydata.data_resources = "API";
            lzhydata.nsrsbh = taxsetting.TaxNo;
            lzhydata.skph = "";
            lzhydata.order_num = FPQQLSH;
            lzhydata.bmb_bbh = "29.0";
            lzhydata.zsfs = "0";
            lzhydata.tspz = "00";

            lzhydata.xsf_nsrsbh = taxsetting.TaxNo;
            lzhydata.xsf_dzdh = taxsetting.Address + taxsetting.LinkPhone;
            lzhydata.xsf_yhzh = taxsetting.BankName + taxsetting.BankNo;
            lzhydata.xsf_mc = taxsetting.CompanyName;

            lzhydata.gmf_nsrsbh = PublicFuction.CNullToStr(CustomerTaxCode);
            lzhydata.gmf_dzdh = PublicFuction.CNullToStr(CustomerAddressPhone);
            lzhydata.gmf_yhzh = PublicFuction.CNullToStr(CustomerBankAccount);
            lzhydata.gmf_mc = billTitle;

            if (KPRUserName == "" && SKRUserName == "" && FHRUserName == "")
            {
                KPRUserName = taxsetting.KPRUserName;
                SKRUserName = taxsetting.SKRUserName;
                FHRUserName = taxsetting.FHRUserName;
            }
            // Own name first, then the signed-in user name, then the literal "admin"; skr and fhr
            // follow the same order.
            lzhydata.kpr = PublicFuction.CNullToStr(KPRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(KPRUserName);
            lzhydata.skr = PublicFuction.CNullToStr(SKRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(SKRUserName);
            lzhydata.fhr = PublicFuction.CNullToStr(FHRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(FHRUserName);
            lzhydata.yfp_dm = "";
            lzhydata.yfp_hm = "";
            lzhydata.jshj = jshj.ToString("0.00");
            lzhydata.hjje = hjje.ToString("0.00");
            lzhydata.hjse = hjse.ToString("0.00");
            lzhydata.kce = "";
            lzhydata.kpzdbs = "";
            // Longer remarks are cut to their first 100 characters, so a 130-character remark
            // loses its last 30.
            if (BillRemark.Length > 100)
            {
                BillRemark = BillRemark.Substring(0, 100);
            }
            lzhydata.bz = BillRemark;
            lzhydata.common_fpkj_xmxx = xmList;
            invoice.data = lzhydata;
            #endregion
            #region 数据集方式开红票
            // The red request names the original invoice by code and number and carries no line
            // items or totals, only fixed source and reason codes and a remark quoting the
            // original.
            HzInvoiceHYdata HzHydata = new HzInvoiceHYdata();
            HzHydata.data_resources = "API";
            HzHydata.nsrsbh = taxsetting.TaxNo;
            HzHydata.skph = "";
            HzHydata.order_num = FPQQLSH;
            HzHydata.kpr = PublicFuction.CNullToStr(KPRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(KPRUserName);
            HzHydata.skr = PublicFuction.CNullToStr(SKRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(SKRUserName);
            HzHydata.fhr = PublicFuction.CNullToStr(FHRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(FHRUserName);
            HzHydata.yfp_dm = PublicFuction.CNullToStr(YFPDM);
            HzHydata.yfp_hm = PublicFuction.CNullToStr(YFPHM);
            HzHydata.kpzdbs = "";
            HzHydata.sslkjly = "2";
            HzHydata.chyydm = "2";
            HzHydata.bz = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
            invoice2.data = HzHydata;
            #endregion
            // bz is what gets stored as the record remark: the quoted original for a red invoice,
            // the buyer remark for a blue one.
            if (HongChong == -1)
            {
                bz = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
                order = JsonConvert.SerializeObject(invoice2);
            }
            else
            {
                bz = BillRemark;
                order = JsonConvert.SerializeObject(invoice);
            }

            dbLog.LogMessage("电子发票开票请求:" + Url + "?order=" + order);
            t.InsertSystemLog("电子发票开票请求:" + Url + "?order=" + order);

            // Stays 0 if the first save throws, and the failure handlers below are then called
            // with id 0.
            long idt = 0;
            try
            {
                // A pending record (empty link, state 0) and its details are written before the
                // HTTP call, so an attempt is on record even if the post fails; details are
                // skipped when no positive id comes back.
                idt = t.SaveDzBillInfo(taxsetting.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, taxsetting.TaxNo, result, bz, "", 0, DBID);
                if (idt > 0)
                {
                    t.SaveBillDetail(billDetails, idt, DBID);
                }
                response = DoHttpPost.DoPostJson(order, Url);//从百望返回的数据
                dbLog.LogMessage("电子发票开票返回:" + Url + "?order=" + response);
                t.InsertSystemLog("电子发票开票返回:" + Url + "?order=" + response);
                // On SUCCESS only the first row is read, for the PDF key, invoice code, number and
                // issue date.
                reopen = JsonConvert.DeserializeObject<BussResult>(response);
                if (reopen.result == "SUCCESS")
                {
                    string taxurl = reopen.rows[0].pdf_key;//获取发票url链接
                    reopen.fp_dm = reopen.rows[0].fp_dm;//获取发票代码
                    reopen.fp_hm = reopen.rows[0].fp_hm;//获取发票号码
                    reopen.kprq = reopen.rows[0].kprq;//获取开票日期
                    // The same record call is repeated with the PDF key as the link, the issue
                    // date and state 1.
                    idt = t.SaveDzBillInfo(taxsetting.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, taxurl, FPQQLSH, taxsetting.TaxNo, result, bz, reopen.rows[0].kprq, 1, DBID);
                    // One Invoice3 envelope serves two lookups by tax number and serial number:
                    // first the download link, then, with a new service key and isimg set to
                    // "qrcode", the QR code link.
                    Invoice3 invoice4 = new Invoice3();
                    invoice4.access_token = result;
                    invoice4.serviceKey = "ebi_InvoiceHandle_getInvoiceDownloadUrl";
                    PdfByte GetPdf = new PdfByte();
                    GetPdf.nsrsbh = taxsetting.TaxNo;
                    GetPdf.order_num = FPQQLSH;
                    invoice4.data = GetPdf;
                    order = JsonConvert.SerializeObject(invoice4);
                    dbLog.LogMessage("电子发票查询请求:" + Url + "?order=" + order);
                    t.InsertSystemLog("电子发票查询请求:" + Url + "?order=" + order);
                    response = DoHttpPost.DoPostJson(order, Url);//从百望返回的数据
                    dbLog.LogMessage("电子发票查询返回:" + Url + "?order=" + response);
                    t.InsertSystemLog("电子发票查询返回:" + Url + "?order=" + response);
                    PdfResult pdfresult = JsonConvert.DeserializeObject<PdfResult>(response);
                    // A failed lookup does not fail the issue; url or jpg_url just stays unset in
                    // the returned result.
                    if (pdfresult.result == "SUCCESS")
                    {
                        reopen.url = pdfresult.rows.fp_url;
                    }

                    invoice4.serviceKey = "ebi_InvoiceHandle_getInvoiceDelayQRCode";
                    invoice4.data.isimg = "qrcode";
                    order = JsonConvert.SerializeObject(invoice4);
                    dbLog.LogMessage("电子二维码发票查询请求:" + Url + "?order=" + order);
                    t.InsertSystemLog("电子二维码发票查询请求:" + Url + "?order=" + order);
                    response = DoHttpPost.DoPostJson(order, Url);//从百望返回的数据
                    dbLog.LogMessage("电子二维码发票查询返回:" + Url + "?order=" + response);
                    t.InsertSystemLog("电子二维码发票查询返回:" + Url + "?order=" + response);
                    PdfResult GetJpg = JsonConvert.DeserializeObject<PdfResult>(response);
                    if (GetJpg.result == "SUCCESS")
                    {
                        reopen.jpg_url = GetJpg.rows.qrcodeurl;
                    }
                }
                else
                {
                    // A rejected issue marks the pending record failed with the service message
                    // and throws, which passes control to the catch block below.
                    t.DoFailDzBill(idt, DBID, reopen.msg);
                    throw new Exception(reopen.msg);
                }
            }
            catch (Exception)
            {
                if (!response.Contains("SUCCESS"))
                {
                    BussResultError reopen2 = JsonConvert.DeserializeObject<BussResultError>(response);
                    string mess = reopen2.msg;
                    t.DoFailDzBill(idt, DBID, mess);
                    throw new Exception(mess);
                }
            }


            // On success the result carries code, number, issue date and, when the lookups
            // succeeded, the download and QR links.
            return reopen;
        }
        /// <summary>
        /// 百望电子发票获取token
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="openid">openid(appid)</param>
        /// <param name="app_secret">秘钥</param>
        public string GetToken(string url, string openid, string app_secret)
        {
            // Posts openid and secret as JSON and returns rows.access_token when result is
            // "SUCCESS"; any other result throws a fixed message, and the service msg is only
            // visible in the logs.
            string access_token = "";
            string response = string.Empty;
            string order = string.Empty;
            Token token = new Token();
            TokenResult tokenrs = new TokenResult();
            token.openid = openid;
            token.app_secret = app_secret;
            order = JsonConvert.SerializeObject(token);
            // A masked copy is logged so the real secret never reaches either log, while the
            // unmasked order is the one sent.
            Token logToken = new Token();
            logToken.openid = openid;
            logToken.app_secret = "******";
            string logOrder = JsonConvert.SerializeObject(logToken);
            dbLog.LogMessage("电子发票获取access token请求:" + url + "?order=" + logOrder);
            t.InsertSystemLog("电子发票获取access token请求:" + url + "?order=" + logOrder);
            response = DoHttpPost.DoPostJson(order, url);//从百望返回的数据
            dbLog.LogMessage("电子发票获取access token返回:" + response);
            t.InsertSystemLog("电子发票获取access token返回:" + response);
            tokenrs = JsonConvert.DeserializeObject<TokenResult>(response);
            if (tokenrs.result == "SUCCESS")
            {
                access_token = tokenrs.rows.access_token;
            }
            else
            {
                throw new Exception("获取access token失败");
            }
            return access_token;
        }
        /// <summary>
        /// 纸质发票重发电子平台
        /// </summary>
        /// <param name="FPQQLSH"></param>
        /// <param name="BillUsedID"></param>
        public string FPCFDZDZPT(string FPQQLSH, long BillUsedID)
        {

            // Resolves settings by BillUsedID and credentials with the same fallbacks and checks
            // as PostDZFPBillInfoHY, then fetches the download link for FPQQLSH. The token
            // variable is reused for the result.
            string access_token = "";
            string response = string.Empty;
            string order = string.Empty;
            HouseTaxInfo taxsetting = new HouseTaxInfo();
            taxsetting = t.GetHouseTaxSetting(BillUsedID);
            string AppID = string.Empty;
            string AppKey = string.Empty;
            SystemParamValue sr = new SystemParamValue();
            AppID = taxsetting.AppID;
            AppKey = taxsetting.AppKey;
            if (string.IsNullOrEmpty(AppID))
            {
                AppID = sr.getParamValue("3035200605", "6");
            }
            if (string.IsNullOrEmpty(AppKey))
            {
                AppKey = sr.getParamValue("3035200605", "7");
            }

            string Uri = sr.getParamValue("3035200605", "5");//服务器地址
            string TokenUri = "";
            string Url = "";
            if (!string.IsNullOrEmpty(Uri))
            {
                TokenUri = Uri + "/access/token.open";
                Url = Uri + "/buss/exec.open";
            }
            else
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }
            if (string.IsNullOrEmpty(AppID) || string.IsNullOrEmpty(AppKey))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }
            access_token = GetToken(TokenUri, AppID, AppKey);

            //获取发票查询链接
            Invoice3 invoice4 = new Invoice3();
            invoice4.access_token = access_token;
            invoice4.serviceKey = "ebi_InvoiceHandle_getInvoiceDownloadUrl";
            PdfByte GetPdf = new PdfByte();
            GetPdf.nsrsbh = taxsetting.TaxNo;
            GetPdf.order_num = FPQQLSH;
            invoice4.data = GetPdf;
            order = JsonConvert.SerializeObject(invoice4);
            dbLog.LogMessage("电子发票查询请求:" + Url + "?order=" + order);
            t.InsertSystemLog("电子发票查询请求:" + Url + "?order=" + order);
            response = DoHttpPost.DoPostJson(order, Url);//从百望返回的数据
            dbLog.LogMessage("电子发票查询返回:" + Url + "?order=" + response);
            t.InsertSystemLog("电子发票查询返回:" + Url + "?order=" + response);
            PdfResult pdfresult = JsonConvert.DeserializeObject<PdfResult>(response);
            // Cleared so a failed lookup returns "" and never the token.
            access_token = "";
            if (pdfresult.result == "SUCCESS")
            {
                access_token = pdfresult.rows.fp_url;
            }
            return access_token;
        }
    }
    #region class

    /// <summary>
    /// 百望token
    /// </summary>
    public class Token
    {
        /// <summary>
        /// JSON body for the token endpoint; Json.NET serializes the public properties, so the keys
        /// are openid and app_secret.
        /// </summary>
        private string _openid;
        private string _app_secret;

        public string openid
        {
            get { return _openid; }
            set { _openid = value; }
        }
        public string app_secret
        {
            get { return _app_secret; }
            set { _app_secret = value; }
        }
    }

    /// <summary>
    /// token返回值
    /// </summary>
    public class TokenResult
    {
        /// <summary>
        /// Token response envelope: GetToken checks result for "SUCCESS" and then reads the single
        /// rows object.
        /// </summary>
        private string _msg;
        private string _result;
        private string _total;
        private TokenRows _rows;

        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        public string result
        {
            get { return _result; }
            set { _result = value; }
        }
        public string total
        {
            get { return _total; }
            set { _total = value; }
        }
        public TokenRows rows
        {
            get { return _rows; }
            set { _rows = value; }
        }
    }
    /// <summary>
    /// token返回加密的内容
    /// </summary>
    public class TokenRows
    {
        /// <summary>
        /// Token payload; GetToken reads access_token from it.
        /// </summary>
        private string _expire_in;
        private string _access_token;

        public string expire_in
        {
            get { return _expire_in; }
            set { _expire_in = value; }
        }
        public string access_token
        {
            get { return _access_token; }
            set { _access_token = value; }
        }
    }


    /// <summary>
    /// 开票后的返回值
    /// </summary>
    public class BussResult
    {
        /// <summary>
        /// Issue response envelope with rows as a list; PostDZFPBillInfoHY fills fp_dm, fp_hm and
        /// kprq from rows[0], and url and jpg_url from the two link lookups.
        /// </summary>
        private string _msg;
        private string _result;
        private string _total;
        private string _url;
        private string _jpg_url;
        private string _pdf_key;
        private string _fp_hm;
        private string _fp_dm;
        private string _kprq;
        private List<BussRows> _rows;

        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        public string result
        {
            get { return _result; }
            set { _result = value; }
        }
        public string total
        {
            get { return _total; }
            set { _total = value; }
        }
        public string url
        {
            get { return _url; }
            set { _url = value; }
        }
        public string jpg_url
        {
            get { return _jpg_url; }
            set { _jpg_url = value; }
        }
        public string pdf_key
        {
            get { return _pdf_key; }
            set { _pdf_key = value; }
        }
        public string fp_hm
        {
            get { return _fp_hm; }
            set { _fp_hm = value; }
        }
        public string fp_dm
        {
            get { return _fp_dm; }
            set { _fp_dm = value; }
        }
        public string kprq
        {
            get { return _kprq; }
            set { _kprq = value; }
        }
        public List<BussRows> rows
        {
            get { return _rows; }
            set { _rows = value; }
        }
    }
    /// <summary>
    /// 开票失败
    /// </summary>
    public class BussResultError
    {
        /// <summary>
        /// Read in the catch block only for msg; here rows is a string, where BussResult has a
        /// list.
        /// </summary>
        private string _msg;
        private string _result;
        private string _total;
        private string _rows;

        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        public string result
        {
            get { return _result; }
            set { _result = value; }
        }
        public string total
        {
            get { return _total; }
            set { _total = value; }
        }
        public string rows
        {
            get { return _rows; }
            set { _rows = value; }
        }
    }
    /// <summary>
    /// 返回值
    /// </summary>
    public class BussRows
    {
        /// <summary>
        /// One issued invoice: pdf_key is stored as the record link, and fp_dm, fp_hm and kprq are
        /// copied onto the result.
        /// </summary>
        private string _pdf_key;
        private string _fp_hm;
        private string _fp_dm;
        private string _kprq;
        private string _url;
        public string pdf_key
        {
            get { return _pdf_key; }
            set { _pdf_key = value; }
        }
        public string fp_hm
        {
            get { return _fp_hm; }
            set { _fp_hm = value; }
        }
        public string fp_dm
        {
            get { return _fp_dm; }
            set { _fp_dm = value; }
        }
        public string kprq
        {
            get { return _kprq; }
            set { _kprq = value; }
        }
        public string url
        {
            get { return _url; }
            set { _url = value; }
        }
    }
    #endregion
    #endregion
}
