/*
 * Builds and sends requests that issue and query electronic invoices through an external HTTP
 * invoicing service, and builds an XML issuance document for paper invoices. The issuing and
 * querying methods share one path. They load house tax settings from payment, prepayment or bill
 * IDs, fill missing credentials from system parameter type 3035200605, and get an access token
 * through GetToken. Each request is then serialized with Json.NET, posted through DoHttpPost,
 * logged to both dbLog and InsertSystemLog, and its response deserialized. Invoice lines come from
 * the Charge_Bill_DisplayForDZFP procedure. Their amounts are summed, checked against the house
 * quota and saved through SaveDzBillInfo and SaveBillDetail before anything is sent. Instance
 * fields carry buyer details, user names and the original invoice code and number that turn an
 * issue into a negative one.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security;
using System.Web;

namespace Obtelix.ElecInvoice
{
    public class InvoiceJSBW
    {
        
        /// <summary>
        /// Static, so one logger and one PublicTools instance serve every InvoiceJSBW object and
        /// every call.
        /// </summary>
        private static ILogger dbLog = new DBLogger();
        private static PublicTools t = new PublicTools();

        public string CustomerTaxCode;
        public string CustomerAddressPhone;
        public string CustomerBankAccount;
        public string BillRemark;
        public string MobilePhone;
        /// <summary>
        /// A non-empty YFPHM makes PostDZFPBillInfoHY negate positive row amounts and send the red
        /// request object. YFPDM is paired with it in the original tax-rate lookup and in the
        /// remark text.
        /// </summary>
        public string YFPHM = "";//原发票号码
        public string YFPDM = "";//原发票代码
        /// <summary>
        /// Only the eight-argument constructor sets these three names. PostDZFPBillInfoHY fills
        /// empty ones from the house settings and writes the result back into the fields, so a
        /// reused instance keeps the filled values.
        /// </summary>
        public string KPRUserName;
        public string FHRUserName;
        public string SKRUserName;
        /// <summary>
        /// Sets every string field except the three user names to empty, so the later comparisons
        /// with "" and the Length check on BillRemark see a string.
        /// </summary>
        public InvoiceJSBW()
        {
            YFPHM = "";
            YFPDM = "";
            CustomerTaxCode = "";
            CustomerAddressPhone = "";
            CustomerBankAccount = "";
            BillRemark = "";
            MobilePhone = "";
        }

        public InvoiceJSBW(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone)
        {
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            // Removes every space, tab and '>' from the remark. For example "Rent  Q1>" becomes
            // "RentQ1". A null Remark makes Replace throw NullReferenceException.
            BillRemark = Remark.Replace(" ", "").Replace("\t", "").Replace(">", "");
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
        }
        /// <summary>
        /// Used when the original invoice number and code are known. BillRemark is set to empty,
        /// while the user names and MobilePhone stay unset.
        /// </summary>
        public InvoiceJSBW(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount)
        {
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = "";
        }
        public BussResultJSBW PostDZFPBillInfoHY(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, string spdetails = "", int InvType = 0, string TDYS03 = "")
        {
            // Issues one electronic invoice for the given payments or prepayments and returns the
            // service result. It picks endpoints by UserSalt, fetches a token, then loads and
            // totals the lines. Blue and red request objects are both built, and the sign of the
            // amounts picks which one is sent. A pending record and its details are saved before
            // posting. On success the same order is saved again with invoice code, number and
            // date.
            List<BillDetail> bills = new List<BillDetail>();
            string token = "";
            string ret = string.Empty;
            string order = string.Empty;
            HouseTaxInfo houseInfo = new HouseTaxInfo();
            // With no payment IDs the settings come from the prepayment IDs. Both lookups receive
            // DBID.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseInfo = t.GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                houseInfo = t.GetHouseTaxSetting(paymentIDs, DBID);
            }

            // Special-invoice type from TDYS03. Empty gives "00", more than five '|' segments give
            // "06", otherwise "03". For example "a|b|c|d|e|f|g" has 7 segments and gives "06", and
            // "a|b|c|d|e" gives "03".
            string tspz = "00";
            if (!string.IsNullOrEmpty(TDYS03))
            {
                string[] tsxx = TDYS03.Split('|');
                if (tsxx.Length > 5)
                {
                    tspz = "06";
                }
                else
                {
                    tspz = "03";
                }

            }
            string openid = string.Empty;
            string app_secret = string.Empty;
            SystemParamValue spv = new SystemParamValue();

            // Credentials on the house settings take precedence. System parameter values 6 and 7
            // are only fallbacks when AppID or AppKey is empty.
            openid = houseInfo.AppID;
            app_secret = houseInfo.AppKey;
            if (string.IsNullOrEmpty(openid))
            {
                openid = spv.getParamValue("3035200605", "6");
            }

            if (string.IsNullOrEmpty(app_secret))
            {
                app_secret = spv.getParamValue("3035200605", "7");
            }
            // Parameter value 5 must be non-empty even when the house has a UserSalt, because
            // UserSalt replaces the base URL only inside the non-empty branch.
            string url = spv.getParamValue("3035200605", "5");
            string getTokenUrl = "";
            string postCCModelUrl = "";

            string userSalt = houseInfo.UserSalt;
            if (!string.IsNullOrEmpty(url))
            {

                // A non-empty UserSalt becomes the base URL for the qd token and handler endpoints
                // and rejects InvType 0 and 1. Without it the open_access endpoints are used and
                // InvType 5 and 6 are rejected. The reassigned url is also used later to build the
                // result link.
                if (userSalt != "")
                {
                    url = userSalt;
                    getTokenUrl = url + "/invoice/qd/auth/getToken";
                    postCCModelUrl = url + "/invoice/qd/exteriorInvoke/invoiceHandler";
                    if (InvType == 1 || InvType == 0)
                    {
                        throw new Exception("数电项目不允许开具增值税电子发票!");
                    }
                }
                else
                {
                    if (InvType == 5 || InvType == 6)
                    {
                        throw new Exception("增值税电子发票项目不允许开具数电发票!");
                    }
                    getTokenUrl = url + "/open_access/getToken";
                    postCCModelUrl = url + "/ticketOpen/execProcedure";
                }
            }
            else
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }

            // Checked after endpoint selection, so a missing server address is reported before
            // missing credentials.
            if (string.IsNullOrEmpty(openid) || string.IsNullOrEmpty(app_secret))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }
            // The token is fetched before any database work. GetToken throws when the service does
            // not answer SUCCESS, so nothing is saved in that case.
            token = GetToken(getTokenUrl, openid, app_secret);

            List<Common_fpkj_xmxxJSBW> common_fpkj_xmxxs = new List<Common_fpkj_xmxxJSBW>();

            //是否展示单价
            int priceType = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "19"));
            // Starts at 1 and becomes -1 when any row's amount ends up negative. It is never
            // reset, so it stays -1 for all later rows and decides which request is sent.
            int irate = 1;//冲红

            string Remark = "";

            decimal totalAmount1 = 0;
            decimal totalAmount2 = 0;
            decimal totalAmount3 = 0;

            DataTable dt = new DataTable();
            ReturnCode ret1 = new ReturnCode();
            ParameterList list1 = new ParameterList();
            list1.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
            list1.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
            list1.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
            list1.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);

            list1.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // A DBID above 1 runs the procedure on the routed sub-database using the decrypted
            // connection string. Otherwise the default data source is used.
            if (DBID > 1)
            {
                string connectionString = t.SubConnStringRouteByDBID(DBID);
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connectionString));
                ret1 = DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", list1, dt);
            }
            else
            {
                ret1 = DataSource.RunProc("Charge_Bill_DisplayForDZFP", list1, dt);
            }

            // If the procedure reports failure, the issue stops with an exception.
            if (ret1.Code > 0)
            {
                int showCalc = t.IsShowCalc2();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow r = dt.Rows[i];
                    Common_fpkj_xmxxJSBW xm2 = new Common_fpkj_xmxxJSBW();
                    decimal BillFund = PublicFuction.CNullToDec(r["BillFund"]);
                    // With YFPHM set, a positive BillFund is negated. BillFund is only used for
                    // its sign, which sets irate.
                    if (BillFund > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                    {
                        BillFund = 0 - BillFund;
                    }
                    if (BillFund < 0)
                    {
                        irate = -1;
                    }
                    // When priceType is not 1 the quantity is 1 and the unit is empty. With
                    // priceType 1 the PeriodCnt column becomes the quantity, and a zero PeriodCnt
                    // makes the division below throw DivideByZeroException.
                    decimal sl = 1;
                    string priceUnit = "";
                    if (priceType == 1)
                    {
                        sl = PublicFuction.CNullToDec(r["PeriodCnt"]);
                        priceUnit = PublicFuction.CNullToStr(r["PriceUnit"]);
                    }

                    // The TaxRate column holds a percentage. For example 6 becomes "0.06", and 0
                    // becomes "0.00", which the sl assignment below turns into "0".
                    string TaxRate = (PublicFuction.CNullToDec(r["TaxRate"]) / 100).ToString("0.00");

                    // hsbz2 is the gross line amount to two places. JE is the gross amount divided
                    // by quantity, rounded to 8 places. For example net 94.34 plus tax 5.66 is
                    // 100.00, and with quantity 4 the unit price is 25.
                    string hsbz2 = (PublicFuction.CNullToDec(r["NotTaxAmount"]) + PublicFuction.CNullToDec(r["TaxAmount"])).ToString("0.00");
                    string JE = (Math.Round((PublicFuction.CNullToDec(r["NotTaxAmount"]) + PublicFuction.CNullToDec(r["TaxAmount"])) / sl, 8)).ToString();

                    string xmmc = PublicFuction.CNullToStr(r["ChargeItemName"]) + PublicFuction.CNullToStr(r["CalcDate"]);
                    if (showCalc == 0)
                    {
                        xmmc = PublicFuction.CNullToStr(r["ChargeItemName"]);
                    }
                    if (PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]) == "-")
                    {
                        xmmc = PublicFuction.CNullToStr(r["ChargeItemName"]);
                    }
                    xmmc = PublicFuction.CNullToStr(r["ChargeItemName"]);

                    // Totals add the raw row values without irate: net in totalAmount1, tax in
                    // totalAmount2 and gross in totalAmount3. They feed the quota check and the
                    // request totals.
                    totalAmount1 += PublicFuction.CNullToDec(r["NotTaxAmount"]);
                    totalAmount2 += PublicFuction.CNullToDec(r["TaxAmount"]);
                    totalAmount3 += PublicFuction.CNullToDec(r["NotTaxAmount"]) + PublicFuction.CNullToDec(r["TaxAmount"]);

                    string yhzcbs = "0";
                    string lslbs = "";
                    string zzstsgl = "";
                    // Only a non-zero TaxPre carries the preferential flag, ZZSTSGL and Lslbs.
                    // Otherwise yhzcbs is "0" and both other fields are empty. A Lslbs of 0 is
                    // sent as empty, so TaxPre 1 with Lslbs 0 gives yhzcbs "1" and lslbs "".
                    if (PublicFuction.CNullToInt(r["TaxPre"]) != 0)
                    {
                        yhzcbs = PublicFuction.CNullToInt(r["TaxPre"]).ToString();
                        zzstsgl = PublicFuction.CNullToStr(r["ZZSTSGL"]);
                        lslbs = PublicFuction.CNullToInt(r["Lslbs"]).ToString();
                    }
                    if (lslbs == "0")
                    {
                        lslbs = "";
                    }
                    xm2.fphxz = "0";
                    xm2.spbm = PublicFuction.CNullToStr(r["GoodsTaxNo"]);
                    xm2.zxbm = "";
                    xm2.yhzcbs = yhzcbs;
                    xm2.lslbs = lslbs;
                    xm2.zzstsgl = zzstsgl;
                    xm2.xmmc = xmmc;
                    xm2.ggxh = PublicFuction.CNullToStr(r["GGXH"]);
                    xm2.dw = priceUnit;
                    // When TDYS03 has more than five segments, the seventh segment is looked up as
                    // a ParamValueID under type 30350135, and its name replaces the unit. The
                    // lookup runs for every row.
                    if (!string.IsNullOrEmpty(TDYS03))
                    {
                        string[] tsxx = TDYS03.Split('|');
                        if (tsxx.Length > 5)
                        {
                            string qlclmj = tsxx[6];
                            string sql = "SELECT ParamValueName FROM System_ParamValue wit(nolock) where ParamTypeID='30350135' and ParamValueID=@ParamValueID";
                            ParameterList paras = new ParameterList();
                            paras.addParameter("@ParamValueID", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qlclmj));
                            DataTable dt3 = new DataTable();
                            DataSource.Query(sql, paras, dt3);
                            xm2.dw = PublicFuction.CNullToStr(dt3.Rows[0][0]);
                        }
                    }
                    // Quantity, unit price and gross amount go into the service line as strings.
                    // Tax is the row's TaxAmount to two places.
                    xm2.xmsl = sl.ToString();
                    xm2.xmdj = JE;
                    xm2.xmje = hsbz2;
                    xm2.sl = PublicFuction.CNullToDec(TaxRate) == 0 ? "0" : TaxRate;
                    xm2.se = PublicFuction.CNullToDec(r["TaxAmount"]).ToString("0.00");
                    common_fpkj_xmxxs.Add(xm2);
                    // The stored detail multiplies net and tax by the irate value current at this
                    // row. The service line keeps the raw values.
                    BillDetail detail = new BillDetail();
                    detail.GoodsTaxNo = PublicFuction.CNullToStr(r["GoodsTaxNo"]);
                    detail.SPMC = xmmc;
                    detail.XMDJ = JE;
                    detail.XMSL = sl.ToString();
                    detail.NotTaxAmount = PublicFuction.CNullToDec(r["NotTaxAmount"]) * irate;
                    detail.TaxAmount = PublicFuction.CNullToDec(r["TaxAmount"]) * irate;
                    detail.TaxRate = PublicFuction.CNullToDec(r["TaxRate"]);
                    bills.Add(detail);
                }

            }
            else
            {
                throw new Exception("获取电子发票开票数据失败:" + ret1.Code);
            }

            // A positive Quota caps the absolute gross total. For example Quota 10000 with a total
            // of -12000 throws. A Quota of zero or less disables the check.
            if (houseInfo.Quota > 0 && houseInfo.Quota < Math.Abs(PublicFuction.CNullToDec(totalAmount3.ToString())))
            {
                throw new Exception("开具单笔电子发票金额最大不能超过" + houseInfo.Quota);
            }
            string allJE = JsonConvert.SerializeObject(common_fpkj_xmxxs);

            // Both request wrappers get the same token. Service keys depend on whether UserSalt
            // selected the qd endpoints.
            InvoiceBW invoice = new InvoiceBW();
            invoice.access_token = token;
            Invoice2JSBW invoice2 = new Invoice2JSBW();
            invoice2.access_token = token;
            if (userSalt != "")
            {
                invoice.serviceKey = "fpyun_qd_InvoiceHandle_newBlueInvoice";
                invoice2.serviceKey = "fpyun_qd_InvoiceHandle_newRedInvoice";
            }
            else
            {
                invoice.serviceKey = "fpyun_InvoiceHandle_newBlueInvoice";
                invoice2.serviceKey = "fpyun_InvoiceHandle_newRedInvoice";
            }

            // Blue-invoice payload. Seller data comes from the house settings, buyer data from the
            // instance fields and billTitle, and FPQQLSH is the order number that the query
            // methods later send as order_num.
            LzInvoiceHYdataJSBW data = new LzInvoiceHYdataJSBW();
            data.skph = "";
            data.data_resources = "API";
            data.nsrsbh = houseInfo.TaxNo;
            data.order_num = FPQQLSH;
            data.bmb_bbh = "32.0";
            data.zsfs = "0";
            data.tspz = "00";
            data.xsf_nsrsbh = houseInfo.TaxNo;
            data.xsf_dzdh = houseInfo.Address + houseInfo.LinkPhone;
            data.xsf_yhzh = houseInfo.BankName + " " + houseInfo.BankNo;
            data.xsf_mc = houseInfo.CompanyName;
            data.gmf_nsrsbh = PublicFuction.CNullToStr(CustomerTaxCode);
            data.gmf_dzdh = PublicFuction.CNullToStr(CustomerAddressPhone);
            data.gmf_yhzh = PublicFuction.CNullToStr(CustomerBankAccount);
            data.gmf_mc = billTitle;
            data.jff_phone = "";
            data.jff_email = "";
            // InvType decides itype and fplxdm. Values other than 0, 1, 5 and 6 leave both unset.
            if (InvType == 1 || InvType == 0)
            {
                data.itype = "026";
            }
            else if (InvType == 5)
            {
                data.itype = "026";
                data.fplxdm = "82";
            }
            else if (InvType == 6)
            {
                data.itype = "004";
                data.fplxdm = "81";
            }
            // Each empty user name is filled from the house settings on its own. The data.kpr, skr
            // and fhr assignments then fall back to the current user name, or "admin" when that is
            // empty.
            if (KPRUserName == "")
            {
                KPRUserName = houseInfo.KPRUserName;
            }

            if (SKRUserName == "")
            {
                SKRUserName = houseInfo.SKRUserName;
            }

            if (FHRUserName == "")
            {
                FHRUserName = houseInfo.FHRUserName;
            }
            data.kpr = PublicFuction.CNullToStr(KPRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(KPRUserName);
            data.skr = PublicFuction.CNullToStr(SKRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(SKRUserName);
            data.fhr = PublicFuction.CNullToStr(FHRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(FHRUserName);
            data.yfp_dm = "";
            data.yfp_hm = "";
            data.jshj = totalAmount3.ToString("0.00");
            data.hjje = totalAmount1.ToString("0.00");
            data.hjse = totalAmount2.ToString("0.00");
            data.kce = "0";
            // The remark sent in the blue request is cut to its first 100 characters. The instance
            // field is shortened too, so a 130-character remark keeps only 100 from here on.
            if (BillRemark.Length > 100)
            {
                BillRemark = BillRemark.Substring(0, 100);
            }
            data.bz = BillRemark;
            data.common_fpkj_xmxx = common_fpkj_xmxxs;

            // Overrides the "00" set above with the type derived from TDYS03.
            data.tspz = tspz;
            HzInvoiceTdywxx tdywxx = new HzInvoiceTdywxx();
            // More than five segments fill the bdcjyzlfw block from segments 0 to 6. Otherwise
            // segments 0 to 4 fill the jzfw block, so a non-empty TDYS03 needs at least five
            // segments. With TDYS03 empty, tdywxx is sent with neither block.
            if (!string.IsNullOrEmpty(TDYS03))
            {
                string[] tsxx = TDYS03.Split('|');
                if (tsxx.Length > 5)
                {
                    InvoiceBdcjyzlfw bdcjyzlfw = new InvoiceBdcjyzlfw();
                    bdcjyzlfw.bdcdz = tsxx[0];
                    bdcjyzlfw.bdcxxdz = tsxx[1];
                    bdcjyzlfw.kdsbz = tsxx[2];
                    bdcjyzlfw.zlqq = tsxx[3];
                    bdcjyzlfw.zlqz = tsxx[4];
                    bdcjyzlfw.fwcqzshm = tsxx[5];
                    bdcjyzlfw.mjdw = tsxx[6];
                    tdywxx.bdcjyzlfw = bdcjyzlfw;
                }
                else
                {
                    InvoiceJzfw jzfw = new InvoiceJzfw();
                    jzfw.jzfwfsd = tsxx[0];
                    jzfw.fsdxxdz = tsxx[1];
                    jzfw.kdsbz = tsxx[2];
                    jzfw.jzxmmc = tsxx[3];
                    jzfw.tdzzsxmbh = tsxx[4];
                    tdywxx.jzfw = jzfw;
                }
            }
            invoice.tdywxx = tdywxx;
            invoice.tdyslxdm = tspz;
            invoice.data = data;

            // Red-invoice payload. It carries the same order number and user-name rules, plus the
            // original invoice code and number.
            HzInvoiceHYdataJSBW data2 = new HzInvoiceHYdataJSBW();
            data2.data_resources = "API";
            data2.nsrsbh = houseInfo.TaxNo;
            data2.skph = "";
            data2.order_num = FPQQLSH;
            data2.kpr = PublicFuction.CNullToStr(KPRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(KPRUserName);
            data2.skr = PublicFuction.CNullToStr(SKRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(SKRUserName);
            data2.fhr = PublicFuction.CNullToStr(FHRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(FHRUserName);
            data2.yfp_dm = PublicFuction.CNullToStr(YFPDM);
            data2.yfp_hm = PublicFuction.CNullToStr(YFPHM);
            string hh = "";
            string st = "";
            decimal rate = 0;
            // The original invoice's tax rate is read from the first used bill detail matching its
            // number and code. Any failure, including no matching row, leaves rate at 0.
            if (PublicFuction.CNullToStr(YFPHM) != "")
            {
                try
                {
                    string sql1 = @"select  top 1 b.TaxRate from Bill_BillUsed a with(nolock)
inner join Bill_BillUsedDetail b with(nolock) on a.ID=b.BillUsedID
where BillNum=@BillNum and BillCode=@BillCode and IsUsed=1";
                    ParameterList paras1 = new ParameterList();
                    paras1.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(YFPHM));
                    paras1.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(YFPDM));
                    DataTable dt1 = new DataTable();
                    DataSource.Query(sql1, paras1, dt1);
                    rate = PublicFuction.CNullToDec(dt1.Rows[0][0]);
                }
                catch
                {
                    rate = 0;
                }
            }
            // Original rates 1 and 3 set sslkjly and chyydm to "02" on qd endpoints or "2"
            // otherwise. Any other rate leaves chyydm empty and sslkjly unset.
            if (rate == 1 || rate == 3)
            {
                if (userSalt != "")
                {
                    data2.sslkjly = "02";
                    data2.chyydm = "02";
                }
                else
                {
                    data2.sslkjly = "2";
                    data2.chyydm = "2";
                }
            }
            else
            {
                data2.chyydm = "";
            }
            data2.bz = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
            invoice2.data = data2;
            // Negative amounts send the red request with a remark naming the original code and
            // number. Otherwise the blue request and BillRemark are used. The chosen Remark is
            // also the one saved with the record.
            if (irate == -1)
            {
                Remark = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
                st = JsonConvert.SerializeObject(invoice2);
            }
            else
            {
                Remark = BillRemark;
                st = JsonConvert.SerializeObject(invoice);
            }
            // The full serialized request is written to both logs before anything is saved or
            // posted.
            dbLog.LogMessage("电子发票开票请求:" + postCCModelUrl + "?order=" + st);
            t.InsertSystemLog("电子发票开票请求:" + postCCModelUrl + "?order=" + st);
            long DzID = 0;
            BussResultJSBW re = new BussResultJSBW();
            try
            {
                // The pending record is saved before the post, with empty invoice fields and 0 in
                // the argument that the success path sets to 1. Details are saved only when a
                // positive ID comes back.
                DzID = t.SaveDzBillInfo(houseInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, houseInfo.TaxNo, token, Remark, "", 0, DBID, InvType, houseInfo.SKRUserName, houseInfo.KPRUserName, houseInfo.FHRUserName, "", "");

                if (DzID > 0)
                {
                    t.SaveBillDetail(bills, DzID, DBID);
                }
                if (InvType == 1 || InvType == 0)
                {
                    ret = ret.Replace("\"fplxdm\":\"\"", "");
                }

                // JObject.Parse throws on a response that is not JSON. That, like any other
                // failure in this block, reaches the catch.
                ret = DoHttpPost.DoPostJson(st, postCCModelUrl);
                dbLog.LogMessage("电子发票开票返回:" + postCCModelUrl + "?order=" + ret);
                t.InsertSystemLog("电子发票开票返回:" + postCCModelUrl + "?order=" + ret);
                JObject obj = JObject.Parse(ret);
                // Success needs result "SUCCESS" and a non-empty fp_hm on the first row. The
                // top-level code, number and date are then copied from that row and the record is
                // saved again with 1 and the issue date. Any other outcome returns the service's
                // msg.
                if (ret.Contains("result") && obj["result"].ToString() == "SUCCESS")
                {
                    re = JsonConvert.DeserializeObject<BussResultJSBW>(ret);

                    if (re.result == "SUCCESS" && PublicFuction.CNullToStr(re.rows[0].fp_hm) != "")
                    {
                        string FPQQLSH2 = FPQQLSH;
                        re.fp_dm = re.rows[0].fp_dm;
                        re.fp_hm = re.rows[0].fp_hm;
                        re.kprq = re.rows[0].kprq;
                        DzID = t.SaveDzBillInfo(houseInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, FPQQLSH2, FPQQLSH, houseInfo.TaxNo, token, Remark, re.rows[0].kprq, 1, DBID, InvType, houseInfo.SKRUserName, houseInfo.KPRUserName, houseInfo.FHRUserName, "", "");
                        // The link is built from the base URL chosen earlier, which is UserSalt
                        // when one was set, plus the qpm of the first row.
                        re.url = url + "/mobile/toMobileSuccessPage?tqm=" + re.rows[0].qpm;

                    }
                    else
                    {
                        re.msg = obj["msg"].ToString();
                    }

                }
                else
                {
                    re.msg = obj["msg"].ToString();
                }

            }
            catch (Exception e)
            {

                // Rethrows as a plain Exception carrying only the message, so callers cannot tell
                // the original exception type apart.
                throw new Exception(e.Message);
            }
            return re;
        }

        public string GetToken(string url, string openid, string app_secret)
        {
            // Posts openid and appsecret as JSON to the given token URL and returns
            // rows.access_token when result is "SUCCESS". Any other result throws. The log lines
            // include openid but not the secret.
            string Token = "";
            string postRs = string.Empty;
            string order = string.Empty;
            TokenJSBW tokenJS = new TokenJSBW();
            TokenResultJSBW tokenRs = new TokenResultJSBW();
            tokenJS.openid = openid;
            tokenJS.appsecret = app_secret;
            order = JsonConvert.SerializeObject(tokenJS);
            dbLog.LogMessage("电子发票获取access token请求:" + url + "?openid=" + openid);
            t.InsertSystemLog("电子发票获取access token请求:" + url + "?openid=" + openid);
            postRs = DoHttpPost.DoPostJson(order, url);
            dbLog.LogMessage("电子发票获取access token返回:" + postRs);
            t.InsertSystemLog("电子发票获取access token返回:" + postRs);
            tokenRs = JsonConvert.DeserializeObject<TokenResultJSBW>(postRs);
            if (tokenRs.result == "SUCCESS")
            {
                Token = tokenRs.rows.access_token;
            }
            else
            {
                throw new Exception("获取access token失败");
            }
            return Token;
        }

        //发票查验到站平台
        public string FPCFDZDZPT(string FPQQLSH, long BillUsedID)
        {
            // Queries invoice status by order number, using settings found through BillUsedID. It
            // always uses the qd token and handler endpoints under parameter value 5, not
            // UserSalt. It returns ewm_url when result is "SUCCESS", and an empty string
            // otherwise.
            string ewmurl = "";
            string postRs = string.Empty;
            string order = string.Empty;

            HouseTaxInfo houseInfo = new HouseTaxInfo();
            houseInfo = t.GetHouseTaxSetting(BillUsedID);

            string openid = string.Empty;
            string app_secret = string.Empty;
            SystemParamValue spv = new SystemParamValue();

            openid = houseInfo.AppID;
            app_secret = houseInfo.AppKey;
            if (string.IsNullOrEmpty(openid))
            {
                openid = spv.getParamValue("3035200605", "6");
            }

            if (string.IsNullOrEmpty(app_secret))
            {
                app_secret = spv.getParamValue("3035200605", "7");
            }
            string url = spv.getParamValue("3035200605", "5");
            string getTokenUrl = "";
            string postCCModelUrl = "";
            if (!string.IsNullOrEmpty(url))
            {
                getTokenUrl = url + "/invoice/qd/auth/getToken";
                postCCModelUrl = url + "/invoice/qd/exteriorInvoke/invoiceHandler";
            }
            else
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }

            if (string.IsNullOrEmpty(openid) || string.IsNullOrEmpty(app_secret))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }

            string Token = GetToken(getTokenUrl, openid, app_secret);

            Invoice3JSBW invoice = new Invoice3JSBW();
            invoice.access_token = Token;
            invoice.serviceKey = "fpyun_qd_InvoiceHandle_getInvoiceStatus";

            PdfByteJSBW data = new PdfByteJSBW();
            data.nsrsbh = houseInfo.TaxNo;
            data.order_num = FPQQLSH;
            invoice.data = data;

            order = JsonConvert.SerializeObject(invoice);
            dbLog.LogMessage("电子发票查询请求:" + postCCModelUrl + "?order=" + order);
            t.InsertSystemLog("电子发票查询请求:" + postCCModelUrl + "?order=" + order);

            postRs = DoHttpPost.DoPostJson(order, postCCModelUrl);
            dbLog.LogMessage("电子发票查询返回:" + postCCModelUrl + "?order=" + postRs);
            t.InsertSystemLog("电子发票查询返回:" + postCCModelUrl + "?order=" + postRs);

            PdfResultJSBW pdf = JsonConvert.DeserializeObject<PdfResultJSBW>(postRs);
            if (pdf.result == "SUCCESS")
            {
                ewmurl = pdf.rows.ewm_url;
            }
            return ewmurl;
        }

        /// <summary>
        /// 全电电子开票 查询接口
        /// </summary>
        public QueryElectricKpResultQd QueryElectricKpQD(string paymentIDs, string preIDs, string identity, string fpqqlsh, string FPQQLSH, long DzID)
        {
            // Status query for the qd service. Unlike issuing, the base URL comes only from
            // UserSalt and an empty one throws. The settings lookup gets no DBID, and the
            // deserialized response is returned without checking result.
            string postRs = string.Empty;
            string order = string.Empty;
            HouseTaxInfo houseInfo = new HouseTaxInfo();
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseInfo = t.GetHouseTaxSetting2(preIDs);
            }
            else
            {
                houseInfo = t.GetHouseTaxSetting(paymentIDs);
            }
            string openid = string.Empty;
            string app_secret = string.Empty;
            SystemParamValue spv = new SystemParamValue();

            openid = houseInfo.AppID;
            app_secret = houseInfo.AppKey;
            if (string.IsNullOrEmpty(openid))
            {
                openid = spv.getParamValue("3035200605", "6");
            }

            if (string.IsNullOrEmpty(app_secret))
            {
                app_secret = spv.getParamValue("3035200605", "7");
            }
            string userSalt = houseInfo.UserSalt;
            string getTokenUrl = "";
            string postCCModelUrl = "";
            if (!string.IsNullOrEmpty(userSalt))
            {
                getTokenUrl = userSalt + "/invoice/qd/auth/getToken";
                postCCModelUrl = userSalt + "/invoice/qd/exteriorInvoke/invoiceHandler";
            }
            else
            {
                throw new Exception("全电未设置税控电子开票服务器地址!");
            }

            if (string.IsNullOrEmpty(openid) || string.IsNullOrEmpty(app_secret))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }

            string Token = GetToken(getTokenUrl, openid, app_secret);

            SendQueryElectricKpQd sendQueryElectricKp = new SendQueryElectricKpQd();
            sendQueryElectricKp.access_token = Token;
            sendQueryElectricKp.serviceKey = "fpyun_qd_InvoiceHandle_getInvoiceStatus";

            QueryElectricKpDataQd data = new QueryElectricKpDataQd();
            data.nsrsbh = houseInfo.TaxNo;
            data.order_num = FPQQLSH;
            sendQueryElectricKp.data = data;

            order = JsonConvert.SerializeObject(sendQueryElectricKp);
            dbLog.LogMessage("全电电子发票查询请求:" + postCCModelUrl + "?order=" + order);
            t.InsertSystemLog("全电电子发票查询请求:" + postCCModelUrl + "?order=" + order);

            postRs = DoHttpPost.DoPostJson(order, postCCModelUrl);
            dbLog.LogMessage("全电电子发票查询返回:" + postCCModelUrl + "?order=" + postRs);
            t.InsertSystemLog("全电电子发票查询返回:" + postCCModelUrl + "?order=" + postRs);

            QueryElectricKpResultQd queryElectricKpResult = new QueryElectricKpResultQd();
            queryElectricKpResult = JsonConvert.DeserializeObject<QueryElectricKpResultQd>(postRs);
            return queryElectricKpResult;
        }


        /// <summary>
        /// 电子开票 查询接口
        /// </summary>
        public QueryElectricKpResultJSBW QueryElectricKp(string paymentIDs, string preIDs, string identity, string fpqqlsh, string FPQQLSH, long DzID)
        {
            // Status query for the open_access service. The base URL comes from parameter value 5
            // under the queryInvoice service key, and the deserialized response is returned
            // without checking result.
            string postRs = string.Empty;
            string order = string.Empty;
            HouseTaxInfo houseInfo = new HouseTaxInfo();
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseInfo = t.GetHouseTaxSetting2(preIDs);
            }
            else
            {
                houseInfo = t.GetHouseTaxSetting(paymentIDs);
            }
            string openid = string.Empty;
            string app_secret = string.Empty;
            SystemParamValue spv = new SystemParamValue();

            openid = houseInfo.AppID;
            app_secret = houseInfo.AppKey;
            if (string.IsNullOrEmpty(openid))
            {
                openid = spv.getParamValue("3035200605", "6");
            }

            if (string.IsNullOrEmpty(app_secret))
            {
                app_secret = spv.getParamValue("3035200605", "7");
            }
            string url = spv.getParamValue("3035200605", "5");
            string getTokenUrl = "";
            string postCCModelUrl = "";
            if (!string.IsNullOrEmpty(url))
            {
                getTokenUrl = url + "/open_access/getToken";
                postCCModelUrl = url + "/ticketOpen/execProcedure";
            }
            else
            {
                throw new Exception("全电未设置税控电子开票服务器地址!");
            }

            if (string.IsNullOrEmpty(openid) || string.IsNullOrEmpty(app_secret))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }

            string Token = GetToken(getTokenUrl, openid, app_secret);

            SendQueryElectricKp sendQueryElectricKp = new SendQueryElectricKp();
            sendQueryElectricKp.access_token = Token;
            sendQueryElectricKp.serviceKey = "fpyun_InvoiceHandle_queryInvoice";

            QueryElectricKpData data = new QueryElectricKpData();
            data.nsrsbh = houseInfo.TaxNo;
            data.order_num = FPQQLSH;
            sendQueryElectricKp.data = data;

            order = JsonConvert.SerializeObject(sendQueryElectricKp);
            dbLog.LogMessage("电子发票查询请求:" + postCCModelUrl + "?order=" + order);
            t.InsertSystemLog("电子发票查询请求:" + postCCModelUrl + "?order=" + order);

            postRs = DoHttpPost.DoPostJson(order, postCCModelUrl);
            dbLog.LogMessage("电子发票查询返回:" + postCCModelUrl + "?order=" + postRs);
            t.InsertSystemLog("电子发票查询返回:" + postCCModelUrl + "?order=" + postRs);

            QueryElectricKpResultJSBW queryElectricKpResult = new QueryElectricKpResultJSBW();
            queryElectricKpResult = JsonConvert.DeserializeObject<QueryElectricKpResultJSBW>(postRs);
            return queryElectricKpResult;
        }



        //获取纸质发票打印内容
        public string GetPrintInfo(string ChargePaymentIDLists, string PrePaymentIDLists, int kplx, int BillType,
           string nCustomerName, string nCustomerTaxCode, string nCustomerAddressPhone, string nCustomerBankAccount,
           string nRemark, string nYFPHM, string nYFPDM, string nKPRUserName, string nSKRUserName, string nFHRUserName, string SessionID)
        {
            // Builds a paper-invoice issue document and returns it as "msgid|xml". Invoice type
            // code is "007" unless BillType is 3, which gives "004". If the procedure does not
            // report success, nothing is saved and the result is the msgid followed by "|" and an
            // empty document.
            string billType = "007";

            if (BillType == 3)
                billType = "004";

            SystemParamValue sysParamValue = new SystemParamValue();

            // Parameter value 21 is written as kpzdbs in the document header.
            string kpzdbs = sysParamValue.getParamValue("3035200605", "21");

            // A generated hex string serves as both fpqqlsh in the XML and the order number saved
            // with the record, tying the two together.
            string msgid = this.GuidTo16String();
            List<BillDetail> bills = new List<BillDetail>();
            string strXml2 = string.Empty;
            HouseTaxInfo houseInfo = new HouseTaxInfo();
            if (PublicFuction.CNullToStr(ChargePaymentIDLists) == "")
            {
                houseInfo = t.GetHouseTaxSetting2(PrePaymentIDLists);
            }
            else
            {
                houseInfo = t.GetHouseTaxSetting(ChargePaymentIDLists);
            }
            //是否展示单价
            int priceType = PublicFuction.CNullToInt(sysParamValue.getParamValue("3035200605", "19"));
            int irate = 1;//冲红
            string Remark = "";

            decimal totalAmount1 = 0;
            decimal totalAmount2 = 0;
            decimal totalAmount3 = 0;

            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();
            ParameterList list1 = new ParameterList();
            list1.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, ChargePaymentIDLists);
            list1.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
            list1.addParameter("@PreIDs", SqlDbType.VarChar, 0, PrePaymentIDLists);
            list1.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // Always runs on the default data source and passes no spdetails, unlike
            // PostDZFPBillInfoHY.
            ret = DataSource.RunProc("Charge_Bill_DisplayForDZFP", list1, dt);
            if (ret.Code > 0)
            {
                int showCalc = t.IsShowCalc2();
                strXml2 = "<fyxm count=\"" + dt.Rows.Count + "\">";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow r = dt.Rows[i];
                    decimal BillFund = PublicFuction.CNullToDec(r["BillFund"]);
                    // Here a positive kplx, not YFPHM, negates positive amounts. The remark is
                    // recomputed on every row, so the value kept is the one decided by irate at
                    // the last row.
                    if (BillFund > 0 && kplx > 0)
                    {
                        BillFund = 0 - BillFund;
                    }
                    if (BillFund < 0)
                    {
                        irate = -1;
                    }
                    if (irate == -1)
                    {
                        Remark = "对应正数发票代码:" + PublicFuction.CNullToStr(nYFPDM) + "号码:" + PublicFuction.CNullToStr(nYFPHM);
                    }
                    else
                    {
                        Remark = nRemark;
                    }
                    decimal sl = 1;
                    string priceUnit = "";
                    if (priceType == 1)
                    {
                        sl = PublicFuction.CNullToDec(r["PeriodCnt"]);
                        priceUnit = PublicFuction.CNullToStr(r["PriceUnit"]);
                    }

                    string TaxRate = (PublicFuction.CNullToDec(r["TaxRate"]) / 100).ToString("0.00");

                    string hsbz2 = (PublicFuction.CNullToDec(r["NotTaxAmount"]) + PublicFuction.CNullToDec(r["TaxAmount"])).ToString("0.00");
                    string JE = (Math.Round((PublicFuction.CNullToDec(r["NotTaxAmount"]) + PublicFuction.CNullToDec(r["TaxAmount"])) / sl, 8)).ToString();

                    string xmmc = PublicFuction.CNullToStr(r["ChargeItemName"]) + PublicFuction.CNullToStr(r["CalcDate"]);
                    if (showCalc == 0)
                    {
                        xmmc = PublicFuction.CNullToStr(r["ChargeItemName"]);
                    }
                    if (PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]) == "-")
                    {
                        xmmc = PublicFuction.CNullToStr(r["ChargeItemName"]);
                    }
                    xmmc = PublicFuction.CNullToStr(r["ChargeItemName"]);

                    totalAmount1 += PublicFuction.CNullToDec(r["NotTaxAmount"]);
                    totalAmount2 += PublicFuction.CNullToDec(r["TaxAmount"]);
                    totalAmount3 += PublicFuction.CNullToDec(r["NotTaxAmount"]) + PublicFuction.CNullToDec(r["TaxAmount"]);

                    // Each group has a one-based xh. spsl is fixed at "1" and hsbz at "1", while
                    // dj and je both hold the signed gross amount. For example net 100 and tax 6
                    // with irate -1 give dj and je "-106.00" and se "-6.00", while the header
                    // totals use the row values without irate.
                    strXml2 += "<group xh=\"" + (i + 1) + "\">";
                    strXml2 += getXmlNode("fphxz", "0");
                    strXml2 += getXmlNode("spmc", xmmc);
                    strXml2 += getXmlNode("spsm", "");
                    strXml2 += getXmlNode("ggxh", "");
                    strXml2 += getXmlNode("dw", "");
                    strXml2 += getXmlNode("spsl", "1");
                    strXml2 += getXmlNode("dj", (PublicFuction.CNullToDec(r["NotTaxAmount"]) * irate + PublicFuction.CNullToDec(r["TaxAmount"]) * irate).ToString("0.00"));
                    strXml2 += getXmlNode("je", (PublicFuction.CNullToDec(r["NotTaxAmount"]) * irate + PublicFuction.CNullToDec(r["TaxAmount"]) * irate).ToString("0.00"));
                    strXml2 += getXmlNode("sl", PublicFuction.CNullToDec(TaxRate) == 0 ? "0" : TaxRate);
                    strXml2 += getXmlNode("se", (PublicFuction.CNullToDec(r["TaxAmount"]) * irate).ToString("0.00"));
                    strXml2 += getXmlNode("hsbz", "1");
                    strXml2 += getXmlNode("spbm", PublicFuction.CNullToStr(r["GoodsTaxNo"]));
                    strXml2 += getXmlNode("zxbm", "");
                    strXml2 += getXmlNode("yhzcbs", "0");
                    strXml2 += getXmlNode("lslbs", "");
                    strXml2 += getXmlNode("zzstsgl", "");

                    strXml2 += "</group>";

                    BillDetail detail = new BillDetail();
                    detail.GoodsTaxNo = PublicFuction.CNullToStr(r["GoodsTaxNo"]);
                    detail.SPMC = xmmc;
                    detail.XMDJ = JE;
                    detail.XMSL = sl.ToString();
                    detail.NotTaxAmount = PublicFuction.CNullToDec(r["NotTaxAmount"]) * irate;
                    detail.TaxAmount = PublicFuction.CNullToDec(r["TaxAmount"]) * irate;
                    detail.TaxRate = PublicFuction.CNullToDec(r["TaxRate"]);
                    bills.Add(detail);
                }
                strXml2 += "</fyxm>";
                // Same quota rule as electronic issuing, applied to the absolute gross total.
                if (houseInfo.Quota > 0 && houseInfo.Quota < Math.Abs(PublicFuction.CNullToDec(totalAmount3.ToString())))
                {
                    throw new Exception("开具单笔电子发票金额最大不能超过" + houseInfo.Quota);
                }
                // Fallback to the house user names happens only when all three are empty, unlike
                // the per-field fallback in PostDZFPBillInfoHY. Empty names are then filled from
                // the current user name or "admin".
                if (nKPRUserName == "" && nSKRUserName == "" && nFHRUserName == "")
                {
                    nKPRUserName = houseInfo.KPRUserName;
                    nSKRUserName = houseInfo.SKRUserName;
                    nFHRUserName = houseInfo.FHRUserName;
                }
                nKPRUserName = PublicFuction.CNullToStr(nKPRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(nKPRUserName);
                nSKRUserName = PublicFuction.CNullToStr(nSKRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(nSKRUserName);
                nFHRUserName = PublicFuction.CNullToStr(nFHRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(nFHRUserName);

                // The item XML built in the loop is wrapped in the business and body envelope.
                // Header and totals are added, and every value is escaped through getXmlNode.
                strXml2 = "<?xml version=\"1.0\" encoding=\"gbk\"?><business id=\"10008\" comment=\"发票开具\"><body yylxdm=\"1\">"
                   + getXmlNode("kpzdbs", kpzdbs)
                   + getXmlNode("fplxdm", billType)
                   + getXmlNode("fpqqlsh", msgid)
                   + getXmlNode("kplx", kplx.ToString())
                   + getXmlNode("tspz", "00")
                   + getXmlNode("xhdwsbh", houseInfo.TaxNo)
                   + getXmlNode("xhdwmc", houseInfo.CompanyName)
                   + getXmlNode("xhdwdzdh", houseInfo.Address + houseInfo.LinkPhone)
                   + getXmlNode("xhdwyhzh", houseInfo.BankName + houseInfo.BankNo)
                   + getXmlNode("ghdwsbh", PublicFuction.CNullToStr(nCustomerTaxCode))
                   + getXmlNode("ghdwmc", nCustomerName)
                   + getXmlNode("ghdwdzdh", PublicFuction.CNullToStr(nCustomerAddressPhone))
                   + getXmlNode("ghdwyhzh", PublicFuction.CNullToStr(nCustomerBankAccount))
                   + getXmlNode("qdbz", "0")
                   + getXmlNode("zsfs", "0")
                   + strXml2
                   + getXmlNode("hjje", totalAmount1.ToString("0.00"))
                   + getXmlNode("hjse", totalAmount2.ToString("0.00"))
                   + getXmlNode("jshj", totalAmount3.ToString("0.00"))
                   + getXmlNode("bz", Remark)
                   + getXmlNode("skr", nSKRUserName)
                   + getXmlNode("fhr", nFHRUserName)
                   + getXmlNode("kpr", nKPRUserName)
                   + getXmlNode("yfpdm", nYFPDM)
                   + getXmlNode("yfphm", nYFPHM)
                   + "</body>"
                   + "</business>";





                long DzID = 0;
                // The record is saved with an empty token, status argument 0, DBID 0 and BillType
                // as the type. Details are saved only for a positive ID.
                DzID = t.SaveDzBillInfo(houseInfo.PrecinctID, ChargePaymentIDLists, PrePaymentIDLists, SessionID, nCustomerName, nCustomerTaxCode, nCustomerAddressPhone, nCustomerBankAccount, "", msgid, houseInfo.TaxNo, "", Remark, "", 0, 0, BillType, houseInfo.SKRUserName, houseInfo.KPRUserName, houseInfo.FHRUserName, "", "");

                if (DzID > 0)
                {
                    t.SaveBillDetail(bills, DzID, 0);
                }
            }
            // Logged even when the procedure failed, in which case the document is empty.
            t.InsertSystemLog("纸质发票请求xml:" + strXml2);
            return msgid + "|" + strXml2;
        }


        /// <summary>
        /// 删除Sessionid
        /// </summary>
        public void DeleteSessionID(string SessionID)
        {
            // Removes every Wygl_Charge_PaymentHelp row for the given session, passing the ID as a
            // parameter.
            ParameterList list = new ParameterList();
            list.addParameter("@SessionID", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(SessionID));
            string strSql = "delete from Wygl_Charge_PaymentHelp where SessionID = @SessionID";
            DataSource.Execute(strSql, list);

        }

        /// <summary>
        /// 获取开票类型 普票或者专票
        /// </summary>
        /// <param name="invType"></param>
        /// <returns></returns>
        private string GetBillType(int invType)
        {
            // Returns BillType from the first rule row whose DZTaxType equals invType, or an empty
            // string when none matches. Since invType is an int, the concatenated SQL contains
            // only digits there.
            string Rs = string.Empty;
            string sql = @"SELECT * FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE DZTaxType=" + invType;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                Rs = PublicFuction.CNullToStr(dt.Rows[0]["BillType"]);
            }
            return Rs;
        }

        private string getXmlNode(string nodeName, string nodeValue)
        {
            // Wraps an escaped value in an element. SecurityElement.Escape replaces <, >, &, " and
            // ', so "A&B" becomes "<spmc>A&amp;B</spmc>".
            string nodestr = "";
            nodestr = "<" + nodeName + ">";
            nodestr += SecurityElement.Escape(nodeValue);
            nodestr += "</" + nodeName + ">";
            return nodestr;
        }
        private string GuidTo16String()
        {
            // Multiplies (byte + 1) over the 16 bytes of a new Guid. In the default unchecked
            // context the product wraps around the long range. The current tick count is then
            // subtracted and the result formatted as lowercase hex without leading zeros, so a
            // negative value prints as 16 two's-complement digits.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
    }
}
