/*
 * Issues an electronic VAT invoice through an HTTP tax-control service, then fetches the download
 * URL of the issued invoice. PostDZFPBillInfoFJ loads the seller settings and one database row per
 * charge line. It turns each row into an item element, a remark line and running totals, and
 * builds an inner invoice XML. That XML is embedded in ToBase64String form inside an outer
 * envelope that carries the credentials, and the envelope is posted. The result is recorded
 * through the shared PublicTools instance, and the method then polls FPCFDZDZPT for the file URL.
 * The constructors only fill the buyer, remark and original-invoice fields that the post method
 * reads, and a non-empty YFPHM turns the issue negative.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
using System.Data;
using System.Xml;
using System.Security;
using System.Threading;
using COSystemLib.Ado;
using COSystemLib.Log;
namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Instances carry per-request buyer and original-invoice data. The logger and the PublicTools
    /// helper are static, so every instance shares them.
    /// </summary>
    public class InvoiceFJBW
    {
        private static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        public string CustomerTaxCode;
        public string CustomerAddressPhone;
        public string CustomerBankAccount;
        /// <summary>
        /// Shared helper used here for settings lookup, record saving, system logging and the
        /// ToBase64String/FromBase64String conversions of requests and replies.
        /// </summary>
        private static PublicTools t = new PublicTools();
        public string BillRemark;
        public string MobilePhone;
        /// <summary>
        /// When non-empty, PostDZFPBillInfoFJ negates every positive row amount, which turns the
        /// issue into a negative one (KPLX 1) that references this number and YFPDM.
        /// </summary>
        public string YFPHM;
        public string YFPDM;
        public string KPRUserName;
        public string FHRUserName;
        public string SKRUserName;
        /// <summary>
        /// Read only for a negative issue, as the original issue date when Bill_BillUsed has no
        /// matching used record.
        /// </summary>
        public string YFPKPRQ;
        /// <summary>
        /// 空构造函数
        /// </summary>
        public InvoiceFJBW()
        {
            // Sets the strings that the post method compares or escapes to empty. The issuer names
            // and YFPKPRQ stay null.
            YFPHM = "";
            YFPDM = "";
            CustomerTaxCode = "";
            CustomerAddressPhone = "";
            CustomerBankAccount = "";
            BillRemark = "";
            MobilePhone = "";
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="TaxCode"></param>
        /// <param name="AddressPhone"></param>
        /// <param name="BankAccount"></param>
        /// <param name="Remark"></param>
        /// <param name="kPRUserName"></param>
        /// <param name="fHRUserName"></param>
        /// <param name="sKRUserName"></param>
        public InvoiceFJBW(string TaxCode,string AddressPhone,string BankAccount,string Remark,string kPRUserName,string fHRUserName,string sKRUserName,string mobilePhone)
        {
            // Normal issue: YFPHM and YFPDM are emptied so that no row amount is negated, and
            // YFPKPRQ is left unset.
            CustomerTaxCode=TaxCode;
            CustomerAddressPhone=AddressPhone;
            CustomerBankAccount=BankAccount;
            // Removes every space, tab, CR and LF, so a multi-line remark becomes one run of text.
            // Remark must not be null, or Replace throws.
            BillRemark=Remark.Replace(" ","").Replace("\n","").Replace("\t","").Replace("\r","");
            YFPHM="";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
        }
        /// <summary>
        /// 构造函数——红字发票开票
        /// </summary>
        /// <param name="TaxCode"></param>
        /// <param name="AddressPhone"></param>
        /// <param name="BankAccount"></param>
        /// <param name="yFPHM">原蓝字票号码</param>
        /// <param name="yFPDM">原蓝字发票对应的发票代码</param>
        public InvoiceFJBW(string yFPHM, string yFPDM,string TaxCode, string AddressPhone, string BankAccount)
        {
            // Negative-issue setup: a non-empty yFPHM later negates the row amounts. The remark is
            // emptied, but for a negative issue the post method replaces it anyway. The issuer
            // names and MobilePhone stay null.
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode=TaxCode;
            CustomerAddressPhone=AddressPhone;
            CustomerBankAccount=BankAccount;
            BillRemark="";
        }
        /// <summary>
        /// 构造函数——红字发票开票
        /// </summary>
        /// <param name="TaxCode"></param>
        /// <param name="AddressPhone"></param>
        /// <param name="BankAccount"></param>
        /// <param name="yFPHM">原蓝字票号码</param>
        /// <param name="yFPDM">原蓝字发票对应的发票代码</param>
        /// <param name="yFPKPRQ">原蓝字发票开票日期</param>
        public InvoiceFJBW(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount, string yFPKPRQ)
        {
            // Same as the five-argument constructor, plus the original issue date that is used
            // when the Bill_BillUsed lookup finds nothing.
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = "";
            YFPKPRQ = yFPKPRQ;
        }
        /// <summary>
        /// 电子发票开票【福建百旺】
        /// </summary>
        /// <param name="billTitle">客户抬头</param>
        /// <returns></returns>
        public DZFPResponse PostDZFPBillInfoFJ(string FPQQLSH,string billTitle, string paymentIDs, string preIDs,string SessionID,int DBID,string spdetails="")
        {
            DZFPResponse response = new DZFPResponse();
            // billDs collects one BillDetail per row for SaveBillDetail. paid is the sign
            // multiplier: 1 for a normal issue, and -1 once any row amount is negative.
            List<BillDetail> billDs = new List<BillDetail>();
            int paid=1;
            //电子发票信息
            string XmlFPT = string.Empty;
            //项目信息
            string XmlGoods = string.Empty;
            //请求外层
            string XmlBody = string.Empty;
            HouseTaxInfo info=new HouseTaxInfo();
            // Seller tax settings are looked up by payment IDs when they are present, otherwise by
            // pre-IDs. Both lookups take DBID to pick the database.
            if (PublicFuction.CNullToStr(paymentIDs)=="")
            {
                info = t.GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                info = t.GetHouseTaxSetting(paymentIDs, DBID);
            }

            //秘钥
            string toKern = string.Empty;
            //企业识别号
            string companyTag = string.Empty;
            SystemParamValue sys = new SystemParamValue();
            toKern = info.AppKey;
            companyTag = info.AppID;
            // The key and machine tag from the seller record win. Parameter items 7 and 6 are only
            // fallbacks, and a missing value in both places stops the issue with an exception.
            if (string.IsNullOrEmpty(toKern))
            {
                toKern = sys.getParamValue("3035200605", "7");
            }
            if (string.IsNullOrEmpty(companyTag))
            {
                companyTag = sys.getParamValue("3035200605", "6");
            }
            // Item 5 is the service URL, and this method and both FPCFDZDZPT overloads require it.
            string httpUrl = sys.getParamValue("3035200605", "5");
            if (string.IsNullOrEmpty(httpUrl))
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }
            if (string.IsNullOrEmpty(toKern)||string.IsNullOrEmpty(companyTag))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }
            // Template for each row's remark line. Its bracketed placeholders are filled per row
            // inside the loop.
            string spmcAddress = PublicFuction.CNullToStr(sys.getParamValue("303534090", "1"));
            // When this is 1, quantity and unit come from PeriodCnt and PriceUnit instead of 1 and
            // an empty unit.
            int isHouseSeries = PublicFuction.CNullToInt(sys.getParamValue("3035200605", "19"));
            XmlFPT = "";
            XmlGoods = "";
            XmlBody = "";
            string remarks = "";
            // Running sums over all rows, each already multiplied by paid: total_amount is HJJE,
            // totalAmountC is HJSE and totalAmountB is JSHJ. lzzs is KPLX, which stays '0' until a
            // negative row makes it '1'. yhlz gathers the filled remark lines.
            decimal totalAmountB = 0;
            decimal totalAmountC = 0;
            decimal total_amount = 0;
            string lzzs = "0";
            string yhlz = "";
            DataTable dt = new DataTable();
            ReturnCode @return = new ReturnCode();
            ParameterList parameters = new ParameterList();
            // These five inputs go to Charge_Bill_DisplayForDZFP, which fills dt with one row per
            // charge line.
            parameters.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
            parameters.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
            parameters.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
            parameters.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // A DBID above 1 selects another database whose connection string is routed and
            // decrypted; any other DBID uses the default connection.
            if (DBID > 1)
            {
                string strDB = t.SubConnStringRouteByDBID(DBID);
                SqlConnection con = new SqlConnection(PublicFuction.Decrypt(strDB));
                @return = DataSource.RunProc(con, "Charge_Bill_DisplayForDZFP", parameters, dt);
            }
            else
            {
                @return = DataSource.RunProc("Charge_Bill_DisplayForDZFP", parameters, dt);
            }
            // A non-positive code from the procedure stops the issue with an exception.
            if (@return.Code > 0)
            {
                // When isshowcalc is 0, the billing period is left out of every item name. The
                // per-item IsShowCalc check further down only affects the remark.
                int isshowcalc = t.IsShowCalc2();
                // Each row contributes one item element, one remark line, its share of the three
                // totals and one BillDetail.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = (DataRow)dt.Rows[i];
                    CxfServerKpDetail kpDetail = new CxfServerKpDetail();
                    decimal Amount = PublicFuction.CNullToDec(dr["BillFund"]);
                    // Example: BillFund 120 with YFPHM set gives Amount -120, so paid becomes -1
                    // and KPLX becomes '1'. A BillFund of 0 stays 0 and changes nothing. Once paid
                    // is -1, it stays -1 for the remaining rows.
                    if (Amount > 0&&PublicFuction.CNullToStr(YFPHM) != "")
                    {
                        Amount = 0 - Amount ;
                    }
                    if (Amount < 0)
                    {
                        paid = -1;
                        lzzs = "1";
                    }
                    decimal cell = 1;
                    string cellUnit = "";
                    if (isHouseSeries == 1)
                    {
                        // cell is also the divisor for XMDJ and model.XMDJ, so a PeriodCnt of 0
                        // makes those decimal divisions throw DivideByZeroException.
                        cell = PublicFuction.CNullToDec(dr["PeriodCnt"]);
                        cellUnit = PublicFuction.CNullToStr(dr["PriceUnit"]);
                    }
                    // The rate is stored as a percentage and sent as a fraction. Example: TaxRate
                    // 6 gives sl '0.06'.
                    string sl = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                    string se = ((PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * paid).ToString("0.00");
                    string s = (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])).ToString("0.00");
                    // The item name is the charge name plus CalcDate. It is reduced to the bare
                    // name when the global switch is 0 or when CalcDate is '-'.
                    string describe = PublicFuction.CNullToStr(dr["ChargeItemName"]) + PublicFuction.CNullToStr(dr["CalcDate"]);
                    if (isshowcalc == 0)
                    {
                        describe = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                    }
                    if (PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]) == "-")
                    {
                        describe = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                    }
                    string preCon = "0";//优惠政策标识
                    string taxPreCon = "";
                    string newTaxPre = "";
                    // For a zero tax rate, the row's TaxPre, Lslbs and TaxPreCon fill YHZCBS,
                    // LSLBS and ZZSTSGL. Otherwise YHZCBS is '0' and the other two are sent as
                    // empty elements.
                    if (PublicFuction.CNullToDec(dr["TaxRate"]) == 0)
                    {
                        //免税或不征税
                        preCon = PublicFuction.CNullToInt(dr["TaxPre"]).ToString();
                        taxPreCon = PublicFuction.CNullToStr(dr["TaxPreCon"]);
                        newTaxPre = PublicFuction.CNullToInt(dr["Lslbs"]).ToString();
                    }
                    // One COMMON_FPKJ_XMXX is written per row. The size attribute later uses
                    // dt.Rows.Count, which matches because no row is skipped.
                    XmlGoods = XmlGoods + "<COMMON_FPKJ_XMXX>";
                    XmlGoods = XmlGoods + getXmlNode("FPHXZ", "0");
                    XmlGoods = XmlGoods + getXmlNode("SPBM", PublicFuction.CNullToStr(dr["GoodsTaxNo"]));
                    XmlGoods = XmlGoods + getXmlNode("ZXBM", "01");
                    XmlGoods = XmlGoods + getXmlNode("YHZCBS", preCon);
                    XmlGoods = XmlGoods + getXmlNode("LSLBS", newTaxPre);
                    XmlGoods = XmlGoods + getXmlNode("ZZSTSGL", taxPreCon);
                    XmlGoods = XmlGoods + getXmlNode("XMMC", describe);
                    XmlGoods = XmlGoods + getXmlNode("GGXH", PublicFuction.CNullToStr(dr["GGXH"]));
                    XmlGoods = XmlGoods + getXmlNode("DW", cellUnit);
                    // Example with house series: PeriodCnt 3, NotTaxAmount 100 and paid -1 give
                    // XMSL '-3', XMDJ 33.33333333 (rounded to 8 places and not multiplied by paid)
                    // and XMJE '-100.00'.
                    XmlGoods = XmlGoods + getXmlNode("XMSL", ((decimal)paid * cell).ToString());
                    XmlGoods = XmlGoods + getXmlNode("XMDJ", Math.Round(PublicFuction.CNullToDec(dr["NotTaxAmount"]) / cell, 8).ToString());
                    XmlGoods = XmlGoods + getXmlNode("XMJE", (PublicFuction.CNullToDec(dr["NotTaxAmount"]) * paid).ToString("0.00"));
                    // A rate that formats to 0.00 is sent as a plain '0'.
                    XmlGoods = XmlGoods + getXmlNode("SL", PublicFuction.CNullToDec(sl) == 0 ? "0" : sl);
                    XmlGoods = XmlGoods + getXmlNode("SE", (PublicFuction.CNullToDec(dr["TaxAmount"]) * paid).ToString("0.00"));
                    XmlGoods = XmlGoods + "</COMMON_FPKJ_XMXX>";
                    // Each row starts from a fresh copy of the template, so placeholders filled
                    // for one row never leak into the next.
                    string remarkReading = spmcAddress;
                    // With a positive reading, [仪表读数] becomes the previous, current and used
                    // readings to two decimals. Otherwise the placeholder is removed with the
                    // comma on its left, or failing that the comma on its right. A placeholder
                    // without either comma stays as it is.
                    if (PublicFuction.CNullToDec(dt.Rows[i]["UseDegrees"]) > 0)
                    {
                        string mes = "上期读数:" + PublicFuction.CNullToDec(dt.Rows[i]["LastReadDegree"]).ToString("0.00") + ",本期读数:" + PublicFuction.CNullToDec(dt.Rows[i]["CurrentReadDegree"]).ToString("0.00") + ",使用度数:" + PublicFuction.CNullToDec(dt.Rows[i]["UseDegrees"]).ToString("0.00");
                        remarkReading = remarkReading.Replace("[仪表读数]", mes);
                    }
                    else
                    {
                        if (remarkReading.Contains(",[仪表读数]"))
                        {
                            remarkReading = remarkReading.Replace(",[仪表读数]", "");
                        }
                        else
                        {
                            remarkReading = remarkReading.Replace("[仪表读数],", "");
                        }
                    }
                    // The period is appended to [收费项目] only when that charge item shows it and the
                    // template has no separate [计费周期], so the period is not written twice.
                    if (t.IsShowCalc(PublicFuction.CNullToStr(dt.Rows[i]["ChargeItem"])) == 1 && !remarkReading.Contains("[计费周期]"))
                    {
                        remarkReading = remarkReading.Replace("[收费项目]", PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]) + PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]));
                    }
                    else
                    {
                        remarkReading = remarkReading.Replace("[收费项目]", PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]));
                    }
                    remarkReading = remarkReading.Replace("[计费周期]", PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]));
                    // [单价] takes the Price column as text, while area, usage and amount are
                    // formatted to two decimals. [金额] uses BillFund without the sign change.
                    remarkReading = remarkReading.Replace("[单价]", "单价:" + PublicFuction.CNullToStr(dt.Rows[i]["Price"]));
                    remarkReading = remarkReading.Replace("[面积/用量]", "面积/用量:" + PublicFuction.CNullToDec(dt.Rows[i]["Amount"]).ToString("0.00"));
                    remarkReading = remarkReading.Replace("[面积]", "面积:" + PublicFuction.CNullToDec(dt.Rows[i]["Amount"]).ToString("0.00"));
                    remarkReading = remarkReading.Replace("[金额]", "金额:" + PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]).ToString("0.00"));
                    /*限制留言长度*/
                    if (i > 0)
                    {
                        // Only the first row keeps the [房产全称] placeholder, so the house list is
                        // inserted once after the lines are joined.
                        remarkReading = remarkReading.Replace("[房产全称],", "");
                    }
                    // Lines are joined with ';', which leaves a trailing one that is trimmed when
                    // the remark is assembled.
                    yhlz += remarkReading + ";";
                    total_amount = total_amount + PublicFuction.CNullToDec(dr["NotTaxAmount"]) * paid;
                    totalAmountC = totalAmountC + PublicFuction.CNullToDec(dr["TaxAmount"]) * paid;
                    totalAmountB = totalAmountB + (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * paid;
                    // The detail saved after the post uses an unrounded XMDJ, unlike the 8-place
                    // value sent in the XML.
                    BillDetail model = new BillDetail();
                    model.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                    model.SPMC = describe;
                    model.XMDJ = (PublicFuction.CNullToDec(dr["NotTaxAmount"]) / cell).ToString();
                    model.XMSL = ((decimal)paid * cell).ToString();
                    model.NotTaxAmount = PublicFuction.CNullToDec(dr["NotTaxAmount"]) * paid;
                    model.TaxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]) * paid;
                    model.TaxRate = PublicFuction.CNullToDec(dr["TaxRate"]);
                    billDs.Add(model);
                }
            }
            else
            {
                throw new Exception("获取电子发票开票数据失败:" + @return.Code);
            }
            /*单笔发票金额最大*/
            if (info.Quota > 0 && info.Quota < Math.Abs(PublicFuction.CNullToDec(totalAmountB.ToString())))
            {
                throw new Exception("开具单笔电子发票金额最大不能超过" + info.Quota);
            }
            /*备注列表*/
            if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(BillRemark) == "")
            {
                if (yhlz != "")
                {
                    yhlz = yhlz.Substring(0, yhlz.Length - 1);
                }
                // Example: template '[房产全称],[收费项目]' with two rows joins to '[房产全称],Water;Power'
                // and becomes '<house list>;Water;Power'.
                remarks = yhlz.Replace("[房产全称],", t.GetHouseList(paymentIDs, DBID) + ";");
            }
            else
            {
                remarks = PublicFuction.CNullToStr(BillRemark);
            }
            // A negative issue discards any built or given remark and states the original code and
            // number instead.
            if (paid == -1)
            {
                remarks = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
            }
            // The remark is cut to its first 100 characters.
            if (remarks.Length > 100)
            {
                remarks = remarks.Substring(0, 100);
            }
            // For CompanyID 186 only, an empty buyer contact is replaced by a fixed contact value,
            // which is then used in both the inner XML and the envelope.
            if (string.IsNullOrEmpty(MobilePhone)&&new COSystemLib.Ado.SystemCompany().CompanyID==186)
            {
                MobilePhone="invoice@client.example";
            }
            // Inner invoice XML: the header (FPT) fields first, then the item list. Every scalar
            // value passes through getXmlNode, so it is escaped.
            XmlFPT = XmlFPT + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            XmlFPT = XmlFPT + "<business id=\"FPKJ\" comment=\"发票开具\">";
            XmlFPT = XmlFPT + "<REQUEST_COMMON_FPKJ class=\"REQUEST_COMMON_FPKJ\">";
            XmlFPT = XmlFPT + "<COMMON_FPKJ_FPT class=\"COMMON_FPKJ_FPT\">";
            XmlFPT = XmlFPT + getXmlNode("FPQQLSH", FPQQLSH);
            XmlFPT = XmlFPT + getXmlNode("ORDERID", FPQQLSH);
            XmlFPT = XmlFPT + getXmlNode("KPLX", lzzs);
            XmlFPT = XmlFPT + getXmlNode("BMB_BBH", "12.0");
            XmlFPT = XmlFPT + getXmlNode("ZSFS", "0");
            XmlFPT = XmlFPT + getXmlNode("TSPZ", "00");
            XmlFPT = XmlFPT + getXmlNode("XSF_NSRSBH", info.TaxNo);
            XmlFPT = XmlFPT + getXmlNode("XSF_MC", info.CompanyName);
            // Seller address and phone, and bank and account number, are joined without a
            // separator.
            XmlFPT = XmlFPT + getXmlNode("XSF_DZDH", info.Address+ info.LinkPhone);
            XmlFPT = XmlFPT + getXmlNode("XSF_YHZH",info.BankName+ info.BankNo);
            XmlFPT = XmlFPT + getXmlNode("XSF_LXFS", "");
            XmlFPT = XmlFPT + getXmlNode("GMF_NSRSBH", PublicFuction.CNullToStr(CustomerTaxCode));
            XmlFPT = XmlFPT + getXmlNode("GMF_MC", billTitle);
            XmlFPT = XmlFPT + getXmlNode("GMF_DZDH", PublicFuction.CNullToStr(CustomerAddressPhone));
            XmlFPT = XmlFPT + getXmlNode("GMF_YHZH", PublicFuction.CNullToStr(CustomerBankAccount));
            XmlFPT = XmlFPT + getXmlNode("GMF_LXFS", MobilePhone);
            // Issuer, payee and reviewer each use the given name, else the logged-in user's name,
            // else 'admin'.
            XmlFPT = XmlFPT + getXmlNode("KPR", PublicFuction.CNullToStr(KPRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(KPRUserName));
            XmlFPT = XmlFPT + getXmlNode("SKR", PublicFuction.CNullToStr(SKRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(SKRUserName));
            XmlFPT = XmlFPT + getXmlNode("FHR", PublicFuction.CNullToStr(FHRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(FHRUserName));
            XmlFPT = XmlFPT + getXmlNode("YFP_DM", PublicFuction.CNullToStr(YFPDM));
            XmlFPT = XmlFPT + getXmlNode("YFP_HM", PublicFuction.CNullToStr(YFPHM));
            // SSLKJLY, CHYYDM and the original type and issue date are added only for a negative
            // issue.
            if (paid == -1)
            {
                XmlFPT = XmlFPT + getXmlNode("SSLKJLY", "2");
                XmlFPT = XmlFPT + getXmlNode("CHYYDM", "2");
                //获取开票日期
                string strKPRQ = "";
                try
                {
                    // CONVERT style 112 yields the date as yyyymmdd. Only used records (IsUsed=1)
                    // with the matching number and code are read.
                    string sql = @"select CONVERT(varchar(100),UsedDate,112) from Bill_BillUsed with(nolock) where BillNum=@BillNum and BillCode=@BillCode and IsUsed=1";
                    ParameterList sqlParameters = new ParameterList();
                    sqlParameters.addParameter("@BillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(YFPHM));
                    sqlParameters.addParameter("@BillCode", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(YFPDM));
                    DataTable dtkprq = new DataTable();
                    DataSource.Query(sql, sqlParameters, dtkprq);
                    // When no row matches, Rows[0] throws, and the catch turns that, or any query
                    // failure, into an empty date.
                    strKPRQ = PublicFuction.CNullToStr(dtkprq.Rows[0][0]);
                }
                catch
                {
                    strKPRQ = "";
                }
                if(strKPRQ=="" && PublicFuction.CNullToStr(YFPKPRQ)!="")
                {
                    strKPRQ = YFPKPRQ;
                }
                XmlFPT = XmlFPT + getXmlNode("YFPLX", "026");
                XmlFPT = XmlFPT + getXmlNode("YKPRQ", strKPRQ);
            }
            // The totals carry the sign of paid. Example: a single negative row of 100 net and 6
            // tax gives JSHJ -106.00, HJJE -100.00 and HJSE -6.00.
            XmlFPT = XmlFPT + getXmlNode("JSHJ", (totalAmountB).ToString("0.00"));
            XmlFPT = XmlFPT + getXmlNode("HJJE", (total_amount).ToString("0.00"));
            XmlFPT = XmlFPT + getXmlNode("HJSE", (totalAmountC).ToString("0.00"));
            XmlFPT = XmlFPT + getXmlNode("KCE", "0");
            XmlFPT = XmlFPT + getXmlNode("BZ", remarks);
            XmlFPT = XmlFPT + "</COMMON_FPKJ_FPT>";
            XmlFPT = XmlFPT + "<COMMON_FPKJ_XMXXS class=\"COMMON_FPKJ_XMXX\" size=\"" + dt.Rows.Count + "\">";
            XmlFPT = XmlFPT + XmlGoods;
            XmlFPT = XmlFPT + "</COMMON_FPKJ_XMXXS>";
            XmlFPT = XmlFPT + "</REQUEST_COMMON_FPKJ>";
            XmlFPT = XmlFPT + "</business>";
            // Outer envelope: the credentials go in plain elements, and the whole inner XML goes
            // in ToBase64String form inside FPXML. The finished envelope is converted once more
            // before posting.
            XmlBody = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            XmlBody = XmlBody + "<business id=\"DZFPKJ\" comment=\"电子发票开具\">";
            XmlBody = XmlBody + "<body yylxdm=\"1\">";
            XmlBody = XmlBody + "<input>";
            // JQBH carries companyTag, Access_Token carries the key, and AppID carries the seller
            // tax number.
            XmlBody = XmlBody + getXmlNode("JQBH", companyTag);
            XmlBody = XmlBody + getXmlNode("DIRECT", "4");
            XmlBody = XmlBody + getXmlNode("AppID", info.TaxNo);
            XmlBody = XmlBody + getXmlNode("Access_Token", toKern);
            XmlBody = XmlBody + getXmlNode("XSF_LXFS", info.LinkPhone);
            XmlBody = XmlBody + getXmlNode("GMF_LXFS", MobilePhone);
            XmlBody = XmlBody + "<FPXML>";
            XmlBody = XmlBody + t.ToBase64String(XmlFPT);
            XmlBody = XmlBody + "</FPXML>";
            XmlBody = XmlBody + getXmlNode("SKType", "0");
            XmlBody = XmlBody + getXmlNode("BussinessID", "FPKJ");
            XmlBody = XmlBody + "</input>";
            XmlBody = XmlBody + "</body>";
            XmlBody = XmlBody + "</business>";
            // Rebuilding the token element with the same getXmlNode call yields identical text, so
            // Replace finds the element and masks the key in the logged copy.
            string logBody = XmlBody.Replace(getXmlNode("Access_Token", toKern), getXmlNode("Access_Token", "******"));
            // Each request is written to both the DB logger and the system log, in three forms:
            // the inner XML, the masked envelope, and the masked envelope in encoded form.
            dbLog.LogMessage("电子发票开票请求:" + httpUrl + "?Request=" + XmlFPT);
            t.InsertSystemLog("电子发票开票请求:" + httpUrl + "?Request=" + XmlFPT);
            dbLog.LogMessage("电子发票开票请求:" + httpUrl + "?Request=" + logBody);
            t.InsertSystemLog("电子发票开票请求:" + httpUrl + "?Request=" + logBody);
            dbLog.LogMessage("电子发票开票请求:" + httpUrl + "?Request=" +t.ToBase64String(logBody));
            t.InsertSystemLog("电子发票开票请求:" + httpUrl + "?Request=" + t.ToBase64String(logBody));
            // returncode starts as '9999', so the catch treats the issue as done only after a
            // '0000' reply has been parsed.
            string returncode = "9999";
            string pJCXt = "";
            long DzInfoIdid = 0l;
            try
            {
                // A pending record is saved before posting, with an empty serial and flag 0. Its
                // ID links the details and any failure mark.
                DzInfoIdid = t.SaveDzBillInfo(info.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, info.TaxNo, toKern, remarks,"",0, DBID);
                /*明细信息保存*/
                if (DzInfoIdid > 0)
                {
                    t.SaveBillDetail(billDs, DzInfoIdid, DBID);
                }
                // The envelope, which already holds the converted inner XML, is converted as a
                // whole and posted as text/xml.
                string sendXml = t.ToBase64String(XmlBody);
                string strResult = DoHttpPost.DoPost(sendXml, httpUrl, "text/xml");
                dbLog.LogMessage("电子发票开票返回:" + strResult);
                t.InsertSystemLog("电子发票开票返回:" + strResult);

                // The reply is decoded with FromBase64String before parsing. The first child of
                // its root holds RETURNCODE and RETURNMSG.
                string strResult2 = t.FromBase64String(strResult);
                dbLog.LogMessage("电子发票开票返回:" + strResult2);
                t.InsertSystemLog("电子发票开票返回:" + strResult2);
                XmlDocument xmlDoc = new XmlDocument();
                // LoadXml throws on a reply that is not XML. Because returncode is still '9999' at
                // that point, the catch rethrows.
                xmlDoc.LoadXml(strResult2);
                returncode = xmlDoc.DocumentElement.FirstChild.SelectSingleNode("RETURNCODE").InnerText;
                if (returncode=="0000")
                {
                    //返回发票信息
                    pJCXt = xmlDoc.DocumentElement.SelectSingleNode("RESPONSE_COMMON_FPKJ").SelectSingleNode("FPQQLSH").InnerText;
                    string fpdm = xmlDoc.DocumentElement.SelectSingleNode("RESPONSE_COMMON_FPKJ").SelectSingleNode("FP_DM").InnerText;
                    string fphm = xmlDoc.DocumentElement.SelectSingleNode("RESPONSE_COMMON_FPKJ").SelectSingleNode("FP_HM").InnerText;
                    string kprq = xmlDoc.DocumentElement.SelectSingleNode("RESPONSE_COMMON_FPKJ").SelectSingleNode("KPRQ").InnerText;
                    response.BillCode = fpdm;
                    response.BillNum = fphm;
                    response.BillType = t.GetDZBillType(DBID);
                    response.BillDate = kprq;
                    // Wait between download attempts: the parameter value when it is positive,
                    // otherwise 2 seconds.
                    int waitSeconds = PublicFuction.CNullToInt(sys.getParamValue("3035200625", "1")) > 0 ? PublicFuction.CNullToInt(sys.getParamValue("3035200625", "1")) : 2;
                    // Up to five download queries are made. Finding a non-empty URL sets
                    // queryCount to 5, which ends the loop.
                    for (int queryCount = 0; queryCount < 5; queryCount++)
                    {
                        string strResult3 = FPCFDZDZPT(fpdm, fphm, totalAmountB, kprq, companyTag, info.TaxNo, info.CompanyName);
                        XmlDocument xmlDoc2 = new XmlDocument();
                        xmlDoc2.LoadXml(strResult3);
                        string returncode2 = "";
                        // Two reply shapes are read: for CompanyID 215 the
                        // COMMON_FPXX_CFDZS/COMMON_FPXX_CFDZ path, otherwise body/returncode. Code
                        // '0' or '0000' then selects the matching URL path.
                        if (new COSystemLib.Ado.SystemCompany().CompanyID == 215)
                        {
                            returncode2 = xmlDoc2.DocumentElement.SelectSingleNode("COMMON_FPXX_CFDZS").SelectSingleNode("COMMON_FPXX_CFDZ").SelectSingleNode("RETURNCODE").InnerText;
                        }
                        else
                        {
                            returncode2 = xmlDoc2.DocumentElement.SelectSingleNode("body").SelectSingleNode("returncode").InnerText;
                        }
                        if (returncode2 == "0")
                        {
                            response.ReturnCode = 0;
                            // The same URL fills both the PDF and the JPG fields.
                            response.BillPDFUrl = xmlDoc2.DocumentElement.SelectSingleNode("body").SelectSingleNode("fpxx").SelectSingleNode("group").SelectSingleNode("url").InnerText;
                            response.BillJPGUrl = xmlDoc2.DocumentElement.SelectSingleNode("body").SelectSingleNode("fpxx").SelectSingleNode("group").SelectSingleNode("url").InnerText;
                            if (response.BillPDFUrl == "")
                            {
                                // An empty URL means the file is not ready, so the loop waits
                                // before the next attempt.
                                Thread.Sleep(waitSeconds * 1000);
                                queryCount++;
                            }
                            else
                            {
                                queryCount = 5;
                            }
                        }
                        else if (returncode2 == "0000")
                        {
                            response.ReturnCode = 0;
                            response.BillPDFUrl = xmlDoc2.DocumentElement.SelectSingleNode("COMMON_FPXX_CFDZS").SelectSingleNode("COMMON_FPXX_CFDZ").SelectSingleNode("FP_URL").InnerText;
                            response.BillJPGUrl = xmlDoc2.DocumentElement.SelectSingleNode("COMMON_FPXX_CFDZS").SelectSingleNode("COMMON_FPXX_CFDZ").SelectSingleNode("FP_URL").InnerText;
                            if (response.BillPDFUrl == "")
                            {
                                Thread.Sleep(waitSeconds * 1000);
                                queryCount++;
                            }
                            else
                            {
                                queryCount = 5;
                            }
                        }
                        else
                        {
                            // Any other code keeps the service message in ReturnMsg and waits
                            // before retrying.
                            response.ReturnMsg = xmlDoc2.DocumentElement.SelectSingleNode("body").SelectSingleNode("returnmsg").InnerText;
                            Thread.Sleep(waitSeconds * 1000);
                            queryCount++;
                        }
                    }
                    // The record is saved again with the serial, number and issue date: flag 1
                    // when ReturnCode is 0, otherwise flag 0, because the invoice itself was
                    // issued.
                    if (response.ReturnCode == 0)
                    {
                        DzInfoIdid = t.SaveDzBillInfo(info.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, pJCXt, FPQQLSH, info.TaxNo, toKern, remarks, response.BillDate, 1, DBID);
                    }
                    else if (returncode == "0000")
                    {
                        DzInfoIdid = t.SaveDzBillInfo(info.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, pJCXt, FPQQLSH, info.TaxNo, toKern, remarks, response.BillDate, 0, DBID);
                    }
                    else
                    {
                        response.ReturnMsg = xmlDoc.DocumentElement.FirstChild.SelectSingleNode("RETURNMSG").InnerText;
                        t.DoFailDzBill(DzInfoIdid, DBID, response.ReturnMsg);
                    }
                }
                else
                {
                    // When the issue is rejected, the response gets -200 and the service message,
                    // and the pending record is marked failed.
                    response.ReturnCode = -200;
                    response.ReturnMsg = xmlDoc.DocumentElement.FirstChild.SelectSingleNode("RETURNMSG").InnerText;
                    t.DoFailDzBill(DzInfoIdid, DBID, response.ReturnMsg);
                }
            }
            catch (Exception ex)
            {
                // An exception after a '0000' issue whose number was already read still counts as
                // success: the record is saved with flag 0 and the response is returned with
                // ReturnCode 0. Any other exception is rethrown with its message.
                if (returncode == "0000"&&PublicFuction.CNullToStr(response.BillNum) != "")
                {
                    DzInfoIdid = t.SaveDzBillInfo(info.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, pJCXt, FPQQLSH, info.TaxNo, toKern, remarks, response.BillDate, 0, DBID);
                    response.ReturnCode = 0;
                    return response;
                }
                throw new Exception(ex.Message);
            }

            return response;
        }


        /// <summary>
        /// 发票重打印查询
        /// </summary>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">　发票号码</param>
        /// <param name="jshj">  总金额</param>
        /// <param name="kprq">开票日期</param>
        /// <param name="identity">  税控服务器密钥</param>
        /// <param name="TaxNo"></param>
        /// <param name="CompanyName"></param>
        /// <returns></returns>
        public string FPCFDZDZPT(string fpdm, string fphm, decimal jshj, string kprq, string identity, string TaxNo, string CompanyName)
        {
            // Builds a one-invoice query with the code, number, signed total to two decimals and
            // issue date. It wraps the query's encoded form in a DZFPXZ envelope with DIRECT 3 and
            // the machine tag in JQBH, then posts it.
            SystemParamValue sys = new SystemParamValue();
            string httpUrl = sys.getParamValue("3035200605", "5");
            if (string.IsNullOrEmpty(httpUrl))
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }
            string XmlFPT = "";
            XmlFPT = XmlFPT + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            XmlFPT = XmlFPT + "<business id=\"FPCFDZDZPT\">";
            XmlFPT = XmlFPT + "<body>";
            XmlFPT = XmlFPT + "<input>";
            XmlFPT = XmlFPT + "<fpxx count=\"1\">";
            XmlFPT = XmlFPT + "<group xh=\"1\">";
            XmlFPT = XmlFPT + getXmlNode("fpdm", fpdm);
            XmlFPT = XmlFPT + getXmlNode("fphm", fphm);
            // jshj keeps its sign, so a negative invoice is queried with its negative total.
            XmlFPT = XmlFPT + getXmlNode("jshj", jshj.ToString("0.00"));
            XmlFPT = XmlFPT + getXmlNode("kprq", kprq);
            XmlFPT = XmlFPT + "</group>";
            XmlFPT = XmlFPT + "</fpxx>";
            XmlFPT = XmlFPT + "</input>";
            XmlFPT = XmlFPT + "</body>";
            XmlFPT = XmlFPT + "</business>";
            string XmlBody = "";
            XmlBody = "<?xml version=\"1.0\" encoding=\"gbk\"?>";
            XmlBody = XmlBody + "<business id=\"DZFPXZ\" comment=\"电子发票下载\">";
            XmlBody = XmlBody + "<body yylxdm=\"1\">";
            XmlBody = XmlBody + "<input>";
            XmlBody = XmlBody + getXmlNode("NSRSBH", TaxNo);
            XmlBody = XmlBody + getXmlNode("XSF_MC", CompanyName);
            XmlBody = XmlBody + getXmlNode("JQBH", identity);
            XmlBody = XmlBody + getXmlNode("DIRECT", "3");
            XmlBody = XmlBody + "<FPXML>";
            XmlBody = XmlBody + t.ToBase64String(XmlFPT);
            XmlBody = XmlBody + "</FPXML>";
            XmlBody = XmlBody + "</input>";
            XmlBody = XmlBody + "</body>";
            XmlBody = XmlBody + "</business>";
            dbLog.LogMessage("电子发票查询请求:" + httpUrl + "?Request=" + XmlBody);
            t.InsertSystemLog("电子发票查询请求:" + httpUrl + "?Request=" + XmlBody);
            dbLog.LogMessage("电子发票查询请求:" + httpUrl + "?Request=" + t.ToBase64String(XmlBody));
            t.InsertSystemLog("电子发票查询请求:" + httpUrl + "?Request=" + t.ToBase64String(XmlBody));
            string sendXml = t.ToBase64String(XmlBody);
            string strResult = DoHttpPost.DoPost(sendXml, httpUrl, "text/xml");
            dbLog.LogMessage("电子发票开票返回:" + strResult);
            // For CompanyID 215, the raw reply is returned without decoding and is not written to
            // the system log. Other replies are decoded first. The caller must parse whichever
            // form comes back.
            if (new COSystemLib.Ado.SystemCompany().CompanyID == 215)
            {
                return strResult;
            }
            t.InsertSystemLog("电子发票开票返回:" + strResult);
            string strResult2 = t.FromBase64String(strResult);
            dbLog.LogMessage("电子发票开票返回:" + strResult2);
            t.InsertSystemLog("电子发票开票返回:" + strResult2);
            return strResult2;
        }

        /// <summary>
        ///　发票重打印查询
        /// </summary>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        public string FPCFDZDZPT(long BillUsedID)
        {
            // Seller settings and the stored invoice's code, number, total and date all come from
            // the record with this BillUsedID.
            HouseTaxInfo info =new HouseTaxInfo();
            info = t.GetHouseTaxSetting(BillUsedID);
            //秘钥
            string toKern = string.Empty;
            SystemParamValue sys = new SystemParamValue();
            // AppID, with parameter item 6 as fallback, fills JQBH, the same source
            // PostDZFPBillInfoFJ uses for companyTag. No key is read here.
            toKern = info.AppID;
            if (string.IsNullOrEmpty(toKern))
            {
                toKern = sys.getParamValue("3035200605", "6");
            }

            string httpUrl = sys.getParamValue("3035200605", "5");
            if (string.IsNullOrEmpty(httpUrl))
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }
            if (string.IsNullOrEmpty(toKern))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }

            string XmlFPT = "";
            XmlFPT = XmlFPT + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            XmlFPT = XmlFPT + "<business id=\"FPCFDZDZPT\">";
            XmlFPT = XmlFPT + "<body>";
            XmlFPT = XmlFPT + "<input>";
            XmlFPT = XmlFPT + "<fpxx count=\"1\">";
            XmlFPT = XmlFPT + "<group xh=\"1\">";
            XmlFPT = XmlFPT + getXmlNode("fpdm", info.BillCode);
            XmlFPT = XmlFPT + getXmlNode("fphm", info.BillNum);
            XmlFPT = XmlFPT + getXmlNode("jshj", info.BillFund.ToString("0.00"));
            XmlFPT = XmlFPT + getXmlNode("kprq", info.BillDate);
            XmlFPT = XmlFPT + "</group>";
            XmlFPT = XmlFPT + "</fpxx>";
            XmlFPT = XmlFPT + "</input>";
            XmlFPT = XmlFPT + "</body>";
            XmlFPT = XmlFPT + "</business>";
            string XmlBody = "";
            XmlBody = "<?xml version=\"1.0\" encoding=\"gbk\"?>";
            XmlBody = XmlBody + "<business id=\"DZFPXZ\" comment=\"电子发票下载\">";
            XmlBody = XmlBody + "<body yylxdm=\"1\">";
            XmlBody = XmlBody + "<input>";
            XmlBody = XmlBody + getXmlNode("NSRSBH", info.TaxNo);
            XmlBody = XmlBody + getXmlNode("XSF_MC", info.CompanyName);
            XmlBody = XmlBody + getXmlNode("JQBH", toKern);
            XmlBody = XmlBody + getXmlNode("DIRECT", "3");
            XmlBody = XmlBody + "<FPXML>";
            XmlBody = XmlBody + t.ToBase64String(XmlFPT);
            XmlBody = XmlBody + "</FPXML>";
            XmlBody = XmlBody + "</input>";
            XmlBody = XmlBody + "</body>";
            XmlBody = XmlBody + "</business>";
            dbLog.LogMessage("电子发票查询请求:" + httpUrl + "?Request=" + XmlBody);
            t.InsertSystemLog("电子发票查询请求:" + httpUrl + "?Request=" + XmlBody);
            dbLog.LogMessage("电子发票查询请求:" + httpUrl + "?Request=" + t.ToBase64String(XmlBody));
            t.InsertSystemLog("电子发票查询请求:" + httpUrl + "?Request=" + t.ToBase64String(XmlBody));
            string sendXml = t.ToBase64String(XmlBody);
            string strResult3 = DoHttpPost.DoPost(sendXml, httpUrl, "text/xml");
            dbLog.LogMessage("电子发票开票返回:" + strResult3);
            t.InsertSystemLog("电子发票开票返回:" + strResult3);
            string strResult4 = "";
            // This matches the decode rule in the other overload: the reply for CompanyID 215 is
            // parsed raw, and other replies are decoded first.
            if (new COSystemLib.Ado.SystemCompany().CompanyID == 215)
            {
                strResult4 = strResult3;
            }
            else
            {
                strResult4 = t.FromBase64String(strResult3);
            }
            dbLog.LogMessage("电子发票开票返回:" + strResult4);
            t.InsertSystemLog("电子发票开票返回:" + strResult4);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(strResult4);
            string returncode = "";
            if (new COSystemLib.Ado.SystemCompany().CompanyID == 215)
            {
                returncode = xmlDoc.DocumentElement.SelectSingleNode("COMMON_FPXX_CFDZS").SelectSingleNode("COMMON_FPXX_CFDZ").SelectSingleNode("RETURNCODE").InnerText;
            }
            else
            {
                returncode = xmlDoc.DocumentElement.SelectSingleNode("body").SelectSingleNode("returncode").InnerText;
            }
            // Code '0' reads body/fpxx/group/url and '0000' reads FP_URL. A reply that lacks the
            // expected path makes the chained SelectSingleNode calls throw NullReferenceException.
            if (returncode == "0")
            {
                return xmlDoc.DocumentElement.SelectSingleNode("body").SelectSingleNode("fpxx").SelectSingleNode("group").SelectSingleNode("url").InnerText;
            }
            else if (returncode == "0000")
            {
                return xmlDoc.DocumentElement.SelectSingleNode("COMMON_FPXX_CFDZS").SelectSingleNode("COMMON_FPXX_CFDZ").SelectSingleNode("FP_URL").InnerText;
            }
            else
            {
                // Any other code yields an empty string rather than an exception.
                return "";
            }
        }
        /// <summary>
        /// xml拼串
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="nodeValue"></param>
        /// <returns></returns>
        public string getXmlNode(string nodeName, string nodeValue)
        {
            // Only the value is escaped, through SecurityElement.Escape, which turns <, >, &,
            // quotes and apostrophes into entities; the element name is inserted unchanged.
            // Example: ('BZ', 'A&B') gives <BZ>A&amp;B</BZ>.
            string strNode = "";
            strNode = "<" + nodeName + ">";
            strNode = strNode + SecurityElement.Escape(nodeValue);
            strNode = strNode + "</" + nodeName + ">";
            return strNode;

        }
    }
}
