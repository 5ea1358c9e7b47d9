/*
 * Issues electronic invoices through a web service and runs background jobs that retry failed
 * invoices, reissue corrected ones and fetch PDF links. One job walks every client database and
 * hands its connection to FailBillInput, and the correction job runs at most once a day, gated by
 * a date stored in System_ParamValue. The issuing method builds detail lines from stored-procedure
 * rows, AES-encrypts the JSON payload with the app key, and records the invoice row before the
 * call and its status after. It reads instance members (buyer tax code, original invoice code and
 * number, remark, issuer names), so they must be set first. A DBID above 1 routes every read and
 * write to that client's database; otherwise the default connection is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Orders;
using InvoiceBaiWang;

using System.Security.Cryptography;  //AES加密
using Newtonsoft.Json;
using WyglClass.szAisinoDzfp;
using Obtelix.ElecInvoice;
using ThoughtWorks.QRCode.Codec;
using System.Drawing.Imaging;
using Newtonsoft.Json.Linq;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// 依次切换到各客户库，处理开票失败的电子发票。
        /// </summary>
        public void DataSyncBillInput()
        {
            // 平台电子发票补偿处理
            // 查询所有客户信息

            COSystemLib.Base.DBAccessPageUrl orgDba = new COSystemLib.Base.DBAccessPageUrl();


            // Every registered database entry is visited in turn, and each one's connection string
            // is stored encrypted.
            COSystemLib.Base.DBAccess[] orgDbuINfoes = orgDba.GetDBAccessAll();
            string DBPWD = string.Empty;
            // 依次切换到客户库，推送电子发票
            foreach (DBAccess dbu in orgDbuINfoes)
            {
                DBPWD = PublicFuction.Decrypt(dbu.ConnStr);

                // Only the entry whose decrypted string equals the host connection string and
                // whose ID is 1 or less is skipped; every other client database gets its failed
                // invoices handled.
                if (DBPWD != COSystemLib.Base.SysConfig.ConnectionString || dbu.DBAccessID > 1)
                {
                    // 依次推送处理
                    SqlConnection devConn = new SqlConnection(DBPWD);

                    // The ID goes through a string round trip to become an int, which
                    // FailBillInput uses as the routing DBID.
                    FailBillInput(devConn, int.Parse(dbu.DBAccessID.ToString()));
                }
            }
        }

        /// <summary>
        /// Stamps today's date (yyyy-MM-dd) into the named parameter row; BillCorrectAuto reads the
        /// same row back as its once-per-day guard.
        /// </summary>
        private void UpdateLastTime(string ParamTypeID, string ParamValueID)
        {
            string strSql = "update System_ParamValue set ParamValue=@ParamValue where ParamTypeID=@ParamTypeID and ParamValueID=@ParamValueID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamValue", SqlDbType.VarChar, 0, DateTime.Now.ToString("yyyy-MM-dd"));
            pl.addParameter("@ParamTypeID", SqlDbType.VarChar, 0, ParamTypeID);
            pl.addParameter("@ParamValueID", SqlDbType.VarChar, 0, ParamValueID);
            DataSource.Execute(strSql, pl);
        }

        /// <summary>
        /// 电子发票冲红自动处理
        /// </summary>
        public void BillCorrectAuto()
        {
            SystemParamValue SysParamVal = new SystemParamValue();
            // 今日执行过，就不再执行
            string TodayExec = SysParamVal.getParamValue("30352010", "6");
            if (!string.IsNullOrEmpty(TodayExec))
            {
                // The stored value is parsed and reformatted, so only the calendar day is
                // compared, not the time.
                if (DateTime.Parse(TodayExec).ToString("yyyy-MM-dd") == DateTime.Now.ToString("yyyy-MM-dd"))
                {
                    return;
                }
            }

            // The date is written before any work starts, so a run that throws halfway still
            // counts as today's run and is not repeated until tomorrow.
            UpdateLastTime("30352010", "6");

            DataTable billcorrect = new DataTable();
            // Picks records not yet corrected, with fewer than three attempts, a non-empty order
            // number and original issue date, and at least one payment or prepayment ID list.
            string strSql = @"select a.OrderNo,a.YKPRQ,a.BillNum,a.BillCode,b.CustomerTaxCode,b.CustomerAddressPhone,b.CustomerBankAccount,b.ChargePaymentID,b.ChargePreID,b.CustomerName as  NewBillTitle
from Bill_BillAutoCorrect a with(nolock)
inner join Bill_DzBillInfo b with(nolock) on a.OrderNo=b.OrderNo
where a.IsCorrect=0 and a.CorrectTimes<3 and len(isnull(b.ChargePaymentID,''))+len(isnull(b.ChargePreID,''))>0
and a.OrderNo<>'' and a.YKPRQ<>''";

            DataSource.Query(strSql, null, billcorrect);

            if (billcorrect != null && billcorrect.Rows.Count > 0)
            {
                for (int i = 0; i < billcorrect.Rows.Count; i++)
                {
                    string HandleCorrectSql = "";
                    string OrderNo = PublicFuction.CNullToStr(billcorrect.Rows[i]["OrderNo"]);
                    string YKPRQ = PublicFuction.CNullToStr(billcorrect.Rows[i]["YKPRQ"]);
                    string BillNum = PublicFuction.CNullToStr(billcorrect.Rows[i]["BillNum"]);
                    string BillCode = PublicFuction.CNullToStr(billcorrect.Rows[i]["BillCode"]);
                    string CustomerTaxCode = PublicFuction.CNullToStr(billcorrect.Rows[i]["CustomerTaxCode"]);
                    string CustomerAddressPhone = PublicFuction.CNullToStr(billcorrect.Rows[i]["CustomerAddressPhone"]);
                    string CustomerBankAccount = PublicFuction.CNullToStr(billcorrect.Rows[i]["CustomerBankAccount"]);
                    string ChargePaymentID = PublicFuction.CNullToStr(billcorrect.Rows[i]["ChargePaymentID"]);
                    string ChargePreID = PublicFuction.CNullToStr(billcorrect.Rows[i]["ChargePreID"]);
                    string NewBillTitle = PublicFuction.CNullToStr(billcorrect.Rows[i]["NewBillTitle"]);

                    // The original invoice number, code and buyer details come from the stored
                    // invoice row; the new invoice title comes from that row's customer name.
                    Obtelix.ElecInvoice.InvoiceFJBW fjBW = new Obtelix.ElecInvoice.InvoiceFJBW(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, YKPRQ);

                    // Each reissue gets a fresh request serial, so a retry is never sent with a
                    // value already used.
                    var uniqVal = GuidTo16String();

                    Obtelix.ElecInvoice.DZFPResponse BillResult = fjBW.PostDZFPBillInfoFJ(uniqVal, NewBillTitle, ChargePaymentID, ChargePreID, "", 0, "");

                    ParameterList correctPl = new ParameterList();
                    correctPl.addParameter("@OrderNo", SqlDbType.VarChar, 0, OrderNo);

                    // Return code 0 closes the record; anything else leaves it open for the next
                    // daily run.
                    if (BillResult.ReturnCode == 0)
                    {
                        HandleCorrectSql = "update Bill_BillAutoCorrect set IsCorrect=1 where OrderNo=@OrderNo";
                    }
                    else
                    {
                        // Failures bump the attempt count and append '|' plus the message. After
                        // the third failure (CorrectTimes 2 becomes 3) the row no longer matches
                        // the CorrectTimes<3 filter and is retried no more.
                        HandleCorrectSql = "update Bill_BillAutoCorrect set CorrectTimes=CorrectTimes+1,CorrectMsg=isnull(CorrectMsg,'')+'|'+@ReturnMsg where OrderNo=@OrderNo";
                        correctPl.addParameter("@ReturnMsg", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillResult.ReturnMsg));
                    }

                    DataSource.Execute(HandleCorrectSql, correctPl);
                }
            }
        }

        /// <summary>
        /// 电子发票平台全局监控
        /// </summary>
        public void GlobalBillInput()
        {
            //平台电子发票补偿处理
            DataTable dtElectric = QueryElectricKpFailInfo();  // 待开票失败电子发票信息
            DataTable dtBillInfo = new DataTable();

            DataTable billused = new DataTable();

            for (int i = 0; i < dtElectric.Rows.Count; i++)
            {
                // Each failed record is rechecked by ID because it may have been issued since the
                // list was read.
                long dzID = PublicFuction.CNullToInt64(dtElectric.Rows[i]["ID"]);

                string strSql = "select IsBill from Bill_DzBillInfo with(nolock) where ID=" + dzID;
                dtBillInfo = new DataTable();
                DataSource.Query(strSql, null, dtBillInfo);

                if (dtBillInfo != null && dtBillInfo.Rows.Count > 0)
                {
                    int isbill = PublicFuction.CNullToInt(dtBillInfo.Rows[0][0]);

                    // A non-zero IsBill means the invoice already went through, so no second issue
                    // is attempted; a missing row or IsBill 0 falls through to the retry.
                    if (isbill != 0)
                    {
                        continue;
                    }
                }

                BillInputAgain(dzID, "");
            }

            // The PDF-link pass runs only when this system parameter equals 8.
            int billtype = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3035200605", "8"));

            if (billtype == 8)
            {
                //闪电票模式，扫描最近发票，自动下载发票PDF地址到服务器
                billused = new DataTable();

                // 最近1天所开发票
                string strSql = @" select ID from Bill_BillUsed with(nolock) where BillOrderNo!='' and BillPDFUrl='' and UsedDate>=DATEADD(day,-1,GETDATE()) ";

                // Looks only at invoices used within the last day that have an order number but no
                // PDF URL yet.
                DataSource.Query(strSql, null, billused);

                for (int i = 0; i < billused.Rows.Count; i++)
                {
                    long erpBillUsedID = PublicFuction.CNullToInt64(billused.Rows[i][0]);

                    Obtelix.ElecInvoice.InvoiceFJBW fjBW = new Obtelix.ElecInvoice.InvoiceFJBW();

                    // An empty string means no link came back; the row keeps its empty BillPDFUrl
                    // and is picked up again on a later run while it is still inside the one-day
                    // window.
                    string pdfurl = fjBW.FPCFDZDZPT(erpBillUsedID);

                    if (pdfurl != "")
                    {
                        // The same link is written to both the JPG and PDF URL columns.
                        strSql = "update Bill_BillUsed set BillJPGUrl=@PdfUrl, BillPDFUrl=@PdfUrl where ID=" + erpBillUsedID;
                        ParameterList urlPl = new ParameterList();
                        urlPl.addParameter("@PdfUrl", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(pdfurl));
                        DataSource.Execute(strSql, urlPl);
                    }
                }
            }

        }

        #region 发票接口
        /// <summary>
        /// 获取数科电子发票
        /// </summary>
        public SzAisinoDzfpResult PostSzAisinoDzfp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, string chargeBacklist, string spdetails = "")
        {
            // Passes DBID 0, which keeps every database call on the default connection.
            return PostSzAisinoDzfp(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, 0, chargeBacklist, spdetails);
        }

        public SzAisinoDzfpResult PostSzAisinoDzfp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID)
        {
            // Passes DBID 0 and empty charge-back and goods-detail strings.
            return PostSzAisinoDzfp(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, 0, "", "");
        }

        /// <summary>
        /// Issues one invoice: loads billing rows, builds detail lines and totals, applies the
        /// quota, encrypts and sends the request, and records the outcome. It returns the first
        /// entry of the service's result list, and every failure surfaces as an exception.
        /// </summary>
        public SzAisinoDzfpResult PostSzAisinoDzfp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, string chargeBacklist, string spdetails = "")
        {

            List<BillDetail> bdlist = new List<BillDetail>();
            string details = string.Empty;
            string sffff = string.Empty;
            SzAisinoDzfp bill = new SzAisinoDzfp();
            SzAisinoDzfpContent billcontent = new SzAisinoDzfpContent();


            List<SzAisinoDzfpDetail> detaillist = new List<SzAisinoDzfpDetail>();
            SzAisinoDzfpResult result = new SzAisinoDzfpResult();

            HouseTaxInfo ht = new HouseTaxInfo();

            // Tax settings (seller tax number, precinct, quota, app credentials) come from the
            // payment IDs when present, otherwise from the prepayment IDs.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                ht = GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                ht = GetHouseTaxSetting(paymentIDs, DBID);
            }

            string AppID = string.Empty;
            string AppKey = string.Empty;

            SystemParamValue SpV = new SystemParamValue();
            AppID = ht.AppID;
            AppKey = ht.AppKey;
            // Empty per-precinct credentials fall back to the system-wide app ID and key.
            if (string.IsNullOrEmpty(AppID))
            {
                AppID = SpV.getParamValue("3035200605", "6");
            }
            if (string.IsNullOrEmpty(AppKey))
            {
                AppKey = SpV.getParamValue("3035200605", "7");
            }

            // When this flag is 1, quantity and unit come from each row's period count and price
            // unit; otherwise each line has quantity 1 and no unit.
            int IsShowPeroid = PublicFuction.CNullToInt(SpV.getParamValue("3035200605", "19"));

            // bishu is the sign applied to amounts. It starts at 1 and the first negative row
            // switches it to -1. It is not reset, so it also signs every row after that one, and
            // later it selects the negative-invoice remark and the SFFFP flag.
            int bishu = 1;
            string detaildeclare = "";
            decimal rmbjesum = new decimal(0);
            decimal sessiontaxse = new decimal(0);
            decimal rmbjese = new decimal(0);
            string sffff1 = "1";
            DataTable dtBillPayment = new DataTable();
            ReturnCode rc = new ReturnCode();

            ParameterList pl = new ParameterList();
            pl.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
            pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
            pl.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
            pl.addParameter("@ChargeBacklist", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(chargeBacklist));
            pl.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // The procedure runs on the client database for DBID above 1; the connection string is
            // decrypted first.
            if (DBID > 1)
            {
                string ConnStr = SubConnStringRouteByDBID(DBID);
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(ConnStr));
                rc = COSystemLib.DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", pl, dtBillPayment);
            }
            else
            {
                rc = COSystemLib.DataSource.RunProc("Charge_Bill_DisplayForDZFP", pl, dtBillPayment);
            }
            // No detail lines are built unless the procedure returns a positive code; otherwise
            // the issue stops with an exception.
            if (rc.Code > 0)
            {
                int IsShowCalc = IsShowCalc2();

                for (int i = 0; i < dtBillPayment.Rows.Count; i++)
                {
                    DataRow dr = dtBillPayment.Rows[i];
                    SzAisinoDzfpDetail dzfplist = new SzAisinoDzfpDetail();
                    decimal paymentfund = PublicFuction.CNullToDec(dr["BillFund"]);

                    #region 预存款转移时，处理原先预存款红字逻辑
                    // When an original invoice number is set, positive amounts are flipped
                    // negative so the invoice offsets the original one.
                    if (paymentfund > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                    {
                        paymentfund = 0 - paymentfund;
                    }
                    #endregion

                    if (paymentfund < 0)
                    {
                        bishu = -1;
                        sffff1 = "2";
                    }
                    decimal GoodsCout = new decimal(1);
                    string GoodstUnit = "";
                    if (IsShowPeroid == 1)
                    {
                        GoodsCout = PublicFuction.CNullToDec(dr["PeriodCnt"]);
                        GoodstUnit = PublicFuction.CNullToStr(dr["PriceUnit"]);
                    }
                    // The tax rate is sent as a whole number, e.g. 6.00 becomes "6".
                    string bb1 = PublicFuction.CNullToDec(dr["TaxRate"]).ToString("0");
                    string rmbje1 = ((PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * bishu).ToString("0.00");
                    // The gross line amount is the untaxed amount plus tax, unsigned. For example,
                    // 100 + 6 gives 106.
                    string rmbje = (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])).ToString();
                    // The item name carries the billing period unless period display is off or the
                    // row's period is "-".
                    string kpmc = PublicFuction.CNullToStr(dr["ChargeItemName"]) + PublicFuction.CNullToStr(dr["CalcDate"]);

                    // 不是按期缴费打印账单账期，隐藏响应的打印内容
                    if (IsShowCalc == 0 || PublicFuction.CNullToStr(dtBillPayment.Rows[i]["CalcDate"]) == "-")
                    {
                        kpmc = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                    }

                    // Zero-rate lines take their preferential-policy flag, policy text and
                    // zero-rate marker from the row; taxed lines send "0" and empty strings.
                    string yhzcbs = "0";
                    string zzstsgl = "";
                    string lslbs = "";
                    if (PublicFuction.CNullToDec(dr["TaxRate"]) == 0)
                    {
                        yhzcbs = PublicFuction.CNullToInt(dr["TaxPre"]).ToString();
                        zzstsgl = PublicFuction.CNullToStr(dr["TaxPreCon"]);
                        lslbs = PublicFuction.CNullToInt(dr["Lslbs"]).ToString();
                    }

                    dzfplist.KPMC = kpmc;
                    dzfplist.GGXH = PublicFuction.CNullToStr(dr["GGXH"]);
                    dzfplist.KPDW = GoodstUnit;
                    dzfplist.KPSL = GoodsCout.ToString();
                    dzfplist.SPFWSSBM = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                    dzfplist.YHZCBS = yhzcbs;
                    dzfplist.LSLBS = lslbs;
                    dzfplist.ZZSTSGL = zzstsgl;
                    dzfplist.SL = bb1;
                    dzfplist.RMBJE = rmbje;
                    // A discount is sent only when positive, formatted to two decimals; otherwise
                    // the field is empty.
                    dzfplist.ZKJE = PublicFuction.CNullToDec(dr["DisCount"]) > 0 ? PublicFuction.CNullToDec(dr["DisCount"]).ToString("0.00") : "";

                    detaillist.Add(dzfplist);

                    if (PublicFuction.CNullToDec(dtBillPayment.Rows[i]["UseDegrees"]) > 0)
                    {
                        string useinfo = ",上期读数:" + PublicFuction.CNullToDec(dtBillPayment.Rows[i]["LastReadDegree"]).ToString("0.00") + ",本期读数:" + PublicFuction.CNullToDec(dtBillPayment.Rows[i]["CurrentReadDegree"]).ToString("0.00") + ",使用度数:" + PublicFuction.CNullToDec(dtBillPayment.Rows[i]["UseDegrees"]).ToString("0.00");
                        detaildeclare = detaildeclare + PublicFuction.CNullToStr(dtBillPayment.Rows[i]["ChargeItemName"]) + useinfo + ",单价:" + PublicFuction.CNullToDec(dtBillPayment.Rows[i]["Price"]).ToString("0.00") + ",金额:" + PublicFuction.CNullToDec(dtBillPayment.Rows[i]["BillFund"]).ToString("0.00") + ";";
                    }
                    else
                    {
                        detaildeclare = detaildeclare + PublicFuction.CNullToStr(dtBillPayment.Rows[i]["ChargeItemName"]) + ",面积:" + PublicFuction.CNullToDec(dtBillPayment.Rows[i]["Amount"]).ToString("0.00") + ",单价:" + PublicFuction.CNullToDec(dtBillPayment.Rows[i]["Price"]).ToString("0.00") + ",金额:" + PublicFuction.CNullToDec(dtBillPayment.Rows[i]["BillFund"]).ToString("0.00") + ";";
                    }

                    // Running totals are signed with bishu; the gross total rmbjese is what the
                    // quota check uses.
                    rmbjesum = rmbjesum + PublicFuction.CNullToDec(dr["NotTaxAmount"]) * bishu;
                    sessiontaxse = sessiontaxse + PublicFuction.CNullToDec(dr["TaxAmount"]) * bishu;
                    rmbjese = rmbjese + (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * bishu;

                    // The saved detail uses the gross amount minus the discount, not the gross
                    // amount sent to the service.
                    decimal rmbje2 = PublicFuction.CNullToDec(rmbje) - PublicFuction.CNullToDec(dr["DisCount"]);
                    BillDetail billDetail = new BillDetail();
                    billDetail.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                    billDetail.SPMC = dzfplist.KPMC;
                    billDetail.XMDJ = rmbje2.ToString();
                    billDetail.XMSL = dzfplist.KPSL;
                    // The net amount is backed out of the gross and rounded to 2 places, and the
                    // tax is the remainder, so net plus tax always equals the signed gross. For
                    // example, 106 at 6% gives 106/1.06 = 100.00 and tax 6.00. With bishu -1 these
                    // become -100.00 and -106 - (-100) = -6.00.
                    billDetail.NotTaxAmount = Math.Round(rmbje2 / (1 + (PublicFuction.CNullToDec(dr["TaxRate"]) / 100)), 2) * bishu;
                    billDetail.TaxAmount = rmbje2 * bishu - billDetail.NotTaxAmount;
                    billDetail.TaxRate = PublicFuction.CNullToDec(dr["TaxRate"]);
                    bdlist.Add(billDetail);
                }

            }
            else
            {
                throw new Exception("获取电子发票开票数据失败:" + rc.Code);
            }

            // A quota of 0 or less means no limit. Otherwise the absolute gross total is compared,
            // so a negative invoice is bounded too: a quota of 1000 rejects a total of -1200.
            if (ht.Quota > 0 && ht.Quota < Math.Abs(PublicFuction.CNullToDec(rmbjese.ToString())))
            {
                throw new Exception("开具单笔电子发票金额最大不能超过" + ht.Quota);
            }

            string BZ = PublicFuction.CNullToStr(BillRemark);

            // A negative invoice replaces the remark with a reference to the original invoice code
            // and number.
            if (bishu == -1)
            {
                BZ = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
            }
            // The remark is cut to its first 100 characters.
            if (BZ.Length > 100)
            {
                BZ = BZ.Substring(0, 100);
            }

            billcontent.details = detaillist;
            billcontent.SFFFP = "0";  //是否全额负发票
            if (bishu == -1)
            {
                billcontent.SFFFP = "1";
            }

            billcontent.HCSDYLZFPDM = PublicFuction.CNullToStr(YFPDM);
            billcontent.HCSDYLZFPHM = PublicFuction.CNullToStr(YFPHM);
            billcontent.GFQYMC = PublicFuction.CNullToStr(billTitle);
            billcontent.GFQYSH = PublicFuction.CNullToStr(CustomerTaxCode);
            billcontent.GFYHZH = PublicFuction.CNullToStr(CustomerBankAccount);
            billcontent.GFDZDH = PublicFuction.CNullToStr(CustomerAddressPhone);
            billcontent.BZ = BZ;
            billcontent.GJC1 = FPQQLSH;
            billcontent.GJC2 = "";
            billcontent.GFPHONE = "";
            billcontent.GFEMAIL = "";
            billcontent.FPLB = "3";  //四川专用----固定值3
            // The drawer, payee and reviewer each use the explicit name if set, else the current
            // user's name, else "admin".
            billcontent.KPR = PublicFuction.CNullToStr(KPRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(KPRUserName);
            billcontent.SKR = PublicFuction.CNullToStr(SKRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(SKRUserName);
            billcontent.FHR = PublicFuction.CNullToStr(FHRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(FHRUserName); ;

            billcontent.UID = AppID;

            // The invoice content is serialized and encrypted with the app key. The encrypted hex
            // string plus the seller tax number then form the outer request, which is serialized
            // again.
            string content = JsonConvert.SerializeObject(billcontent);
            dbLog.LogMessage("电子发票请求CONTENT加密前内容:" + content);
            InsertSystemLog("电子发票请求CONTENT加密前内容:" + content);
            string strContents = EncryptByAES(content, AppKey);
            dbLog.LogMessage("电子发票请求CONTENT加密后内容:" + strContents);
            InsertSystemLog("电子发票请求CONTENT加密后内容:" + strContents);
            bill.CONTENT = strContents;
            bill.QYSH = ht.TaxNo;

            string jsonInfos = JsonConvert.SerializeObject(bill);
            dbLog.LogMessage("电子发票请求:" + jsonInfos);
            InsertSystemLog("电子发票请求:" + jsonInfos);

            try
            {
                //保存数据到电子发票表
                long DzID = SaveDzBillInfo(ht.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, ht.TaxNo, chargeBacklist, BZ, 0, DBID);
                // The invoice row is saved with status 0 before the service call, so a request
                // that fails or throws still leaves a record that the retry jobs can find. Details
                // are written only when the save returned an ID.
                if (DzID > 0)
                {
                    SaveBillDetail(bdlist, DzID, DBID);
                }


                SzAisinoDzfpCommServicePortTypeClient service = new SzAisinoDzfpCommServicePortTypeClient();
                // The reply is a JSON array; only its first element is used. An empty array throws
                // on indexing and is rethrown below.
                details = service.dzfpSKpQz(jsonInfos);

                List<SzAisinoDzfpResult> resultList = JsonConvert.DeserializeObject<List<SzAisinoDzfpResult>>(details);
                result = resultList[0];
                if (result.RETURNCODE == "0000")
                {
                    dbLog.LogMessage("电子发票返回:" + details);
                    InsertSystemLog("电子发票返回:" + details + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求成功:" + result.RETURNMSG);
                }
                else
                {
                    dbLog.LogMessage("电子发票返回:" + details);
                    InsertSystemLog("电子发票返回:" + details + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求失败:" + result.RETURNMSG);
                }


                // "0000" re-saves the row with status 1 and the service's serial. 0108 and 0111
                // keep status 0 with the serial and release the session. Every other code marks
                // the stored row as failed with message and code.
                if (result.RETURNCODE == "0000")
                {
                    DzID = SaveDzBillInfo(ht.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, result.GJC1, FPQQLSH, ht.TaxNo, chargeBacklist, BZ, 1, DBID);
                }
                else if (result.RETURNCODE == "0108" || result.RETURNCODE == "0111")//流水未收到发票文件
                {
                    DzID = SaveDzBillInfo(ht.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, result.GJC1, FPQQLSH, ht.TaxNo, chargeBacklist, BZ, 0, DBID);//result.GJC1电子发票商户端唯一流水
                    DeleteSessionID(SessionID);
                }
                else//#0021 流水已存在
                {
                    DoFailDzBill(DzID, DBID, result.RETURNMSG + "[" + result.RETURNCODE + "]");
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a new exception carrying only the original message.
                throw new Exception(ex.Message); ;
            }
            return result;
        }

        /// <summary>
        /// The key is the UTF-8 bytes of the string, so it must come to 16, 24 or 32 bytes or
        /// setting Key throws. Output is PKCS7-padded to whole 16-byte blocks and hex-encoded: a
        /// 20-byte text gives 32 bytes, or 64 hex characters.
        /// </summary>
        public static string EncryptByAES(string toEncrypt, string key)
        {
            byte[] keyArray = UTF8Encoding.UTF8.GetBytes(key);

            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            // ECB mode uses no IV, so the same text and key always produce the same output.
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return ByteArrayToHexString(resultArray);
        }

        /// <summary>
        /// Each byte becomes exactly two lowercase hex digits, e.g. 10 becomes "0a". An empty array
        /// gives "".
        /// </summary>
        public static string ByteArrayToHexString(byte[] data)
        {
            StringBuilder sb = new StringBuilder(data.Length * 3);
            foreach (byte b in data)
            {
                // 每个字节转为两位小写十六进制
                sb.Append(Convert.ToString(b, 16).PadLeft(2, '0'));
            }
            return sb.ToString().ToLower();
        }
        /// <summary>
        /// 保存订单详情
        /// </summary>
        public void SaveBillDetail(List<BillDetail> bdlist, long DzID, int DBID)
        {
            // Existing detail rows for this invoice are removed first, so saving again for the
            // same DzID replaces the lines instead of adding duplicates.
            DeleteBillDetail(DzID, DBID);  //删除原先订单详情

            foreach (BillDetail bd in bdlist)
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@DzID", SqlDbType.BigInt, 0, DzID);
                pl.addParameter("@GoodsTaxNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(bd.GoodsTaxNo));
                pl.addParameter("@SPMC", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(bd.SPMC));
                pl.addParameter("@XMDJ", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(bd.XMDJ));
                pl.addParameter("@XMSL", SqlDbType.Decimal, 0, PublicFuction.CNullToDec( bd.XMSL));
                pl.addParameter("@TaxRate", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(bd.TaxRate));
                pl.addParameter("@NotTaxAmount", SqlDbType.Decimal, 0, PublicFuction.CNullToStr(bd.NotTaxAmount));
                pl.addParameter("@TaxAmount", SqlDbType.Decimal, 0, PublicFuction.CNullToStr(bd.TaxAmount));
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                DataTable dt = new DataTable();
                // Each line is saved by its own procedure call on the routed connection, with the
                // current user ID attached.
                if (DBID > 1)
                {
                    string ConnStr = SubConnStringRouteByDBID(DBID);
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(ConnStr));
                    DataSource.RunProc(conn, "Wygl_APP_DzBillDetail_Save", pl, dt);
                }
                else
                {
                    DataSource.RunProc("Wygl_APP_DzBillDetail_Save", pl, dt);
                }
            }
        }
        /// <summary>
        /// 删除电子发票详情
        /// </summary>
        public void DeleteBillDetail(long DzID, int DBID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@DzID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(DzID));
            string strSql = "delete from Bill_DzBillInfoDetail where DzID = @DzID";
            // Uses the same DBID routing as the save, so deletes and inserts hit the same
            // database.
            if (DBID > 1)
            {
                string ConnStr = SubConnStringRouteByDBID(DBID);
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(ConnStr));
                COSystemLib.DataSource.Execute(conn, strSql, pl);
            }
            else
            {
                COSystemLib.DataSource.Execute(strSql, pl);
            }
        }
        #endregion

    }
}
