/*
 * Builds general-ledger voucher entries from DataTable rows and submits them to a remote voucher
 * web service along two separate paths. WSWSVoucher writes a SOAP-encoded envelope by hand, saves
 * a copy to disk, posts it through PostXmlGetData and reads the status back with
 * GetNodeValueFromParentNodeForBoke; it returns an empty string on success. SendEasVoucher fills
 * generated proxy objects, calls importVoucher directly, records the outcome through
 * AddVoucherSendHistory and returns "1" or "-1". Both paths log in first, map the caller's voucher
 * type onto a System_ParamValue row under ParamTypeID 30320004, and overwrite the shared
 * PrecinctID member once per row. AddVoucherSendHistory inserts a history row and, for Flag 0 or
 * 3, also updates the batch's SendStatus.
 */
using System;
using System.Xml;
using System.Text;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Net;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.IO;
using Com.Obtelix.Helper;
using System.Linq;
using System.Reflection;
using System.Web;
namespace WyglClass.Charge
{
    /// <summary>
    /// ExportUFIDAForWygl 的摘要说明
    /// </summary>
    public partial class ExportUFIDAForWygl
    {
        /// <summary>
        /// 接口 WSWSVoucher
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="VoucherType">1 收款,2 收入, 3 付款</param>
        /// <returns></returns>
        public string WSWSVoucher(DataTable dt, int VoucherType)
        {
            // This failure prefix is only a default. Every failing branch below replaces it with
            // the login message, the response summary or the exception text. On success the method
            // returns "" directly, so callers treat an empty string as success.
            string Result = "发送失败:";
            try
            {

                //step1.登陆
                string sessionH = EASLoginWH();

                // CNullToStr makes a null session count the same as an empty one. A failed login
                // skips all the work and returns only the login message, and nothing is written to
                // the history table.
                if (PublicFuction.CNullToStr(sessionH) == "")
                {
                    Result = "金蝶接口登录失败";
                }
                else
                {
                    string VoucherTypeNumber = "";

                    // Maps the caller's code to a parameter ID: 1→9, 2→10, 3→11. Any other value
                    // falls back to 9, so VoucherType 7 reads parameter 9 just as 1 does.
                    if (VoucherType == 1) VoucherType = 9;
                    else if (VoucherType == 2) VoucherType = 10;
                    else if (VoucherType == 3) VoucherType = 11;
                    else VoucherType = 9;

                    // VoucherType is an int by this point, so only digits are concatenated into
                    // the SQL text.
                    string strVoucherTypeSql = "" +
                    " select ParamValue from System_ParamValue with(nolock) where ParamTypeID='30320004' and ParamValueID =" + VoucherType + " ";

                    DataTable dtVoucherType = new DataTable();
                    ReturnCode rc = DataSource.Query(strVoucherTypeSql, null, dtVoucherType);
                    // A negative code from the data layer ends the call with its summary text and
                    // returns before the exception handler is reached.
                    if (rc.Code < 0)
                    {
                        return rc.Summary;
                    }

                    // The parameter row must exist. An empty result makes Rows[0] throw, and the
                    // catch below returns the exception text.
                    VoucherTypeNumber = PublicFuction.CNullToStr(dtVoucherType.Rows[0][0]);

                    //step3.封装实体类数据
                    WyglClass.WSWSVoucher.WSWSVoucher[] VouList = new WyglClass.WSWSVoucher.WSWSVoucher[dt.Rows.Count];
                    // Builds one entry per DataTable row in row order. Entry index i is later used
                    // for entrySeq, for the href ids and for GetAssistItem, so all three stay tied
                    // to row i.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow row = dt.Rows[i];

                        // PrecinctID is a class member, not a local. Each row overwrites it,
                        // GetPeriodNumber and GetSetInfoForPrecinct use the current row's value,
                        // and after the loop it holds the last row's precinct.
                        PrecinctID = PublicFuction.CNullToStr(row["PrecinctID"]);
                        DateTime VoucherDate = PublicFuction.CNullToDate(row["VoucherDate"]);

                        // The period string must have at least seven characters: the year in
                        // characters 0–3 and the period in characters 5–6. A "yyyy-MM" shaped
                        // value with month part "07" gives periodNumber 7. A shorter string makes
                        // Substring throw, and the whole send falls into the catch.
                        string PeriodNumber = GetPeriodNumber(PublicFuction.CNullToInt(PrecinctID), VoucherDate);
                        // bizDate is the day the request is built, not the voucher date.
                        // SendEasVoucher uses the voucher date for both fields.
                        string bizDate = DateTime.Now.ToString("yyyy-MM-dd");
                        int periodYear = PublicFuction.CNullToInt(PeriodNumber.Substring(0, 4));
                        int periodNumber = PublicFuction.CNullToInt(PeriodNumber.Substring(5, 2));

                        string number = PublicFuction.CNullToStr(row["VoucherNo"]);
                        string Remark = PublicFuction.CNullToStr(row["Remark"]);
                        string DebitCode = PublicFuction.CNullToStr(row["DebitCode"]);
                        string CreditCode = PublicFuction.CNullToStr(row["CreditCode"]);
                        // double.Parse reads the cell's string form under the current culture. An
                        // empty or non-numeric Balance throws, and the request is abandoned
                        // through the catch.
                        double Balance = double.Parse(row["Balance"].ToString());
                        string EnterUserName = PublicFuction.CNullToStr(row["NC_UserName"]);
                        string accountNumber = "";

                        // A non-empty DebitCode wins as the account. Otherwise the credit code is
                        // used. The same test picks the entry direction below.
                        if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(row["DebitCode"])))
                        {
                            accountNumber = PublicFuction.CNullToStr(row["DebitCode"]);
                        }
                        else
                        {
                            accountNumber = PublicFuction.CNullToStr(row["CreditCode"]);
                        }

                        WyglClass.WSWSVoucher.WSWSVoucher tic = new WyglClass.WSWSVoucher.WSWSVoucher();
                        // companyNumber and voucherType are looked up per row from the precinct's
                        // settings. The envelope written below takes its voucherType element from
                        // VoucherTypeNumber, so this field does not reach the request.
                        tic.companyNumber = GetSetInfoForPrecinct(PrecinctID, "company");
                        tic.bookedDate = VoucherDate.ToString("yyyy-MM-dd");
                        tic.bizDate = bizDate;
                        tic.periodYear = periodYear;
                        tic.periodNumber = periodNumber;
                        tic.voucherType = GetSetInfoForPrecinct(PrecinctID, "voucher_type");
                        tic.voucherNumber = number;
                        // entrySeq is the 1-based row position, e.g. the third row becomes entry
                        // 3.
                        tic.entrySeq = i + 1;
                        tic.voucherAbstract = Remark;
                        tic.accountNumber = accountNumber;
                        tic.currencyNumber = "BB01";
                        tic.originalAmount = Balance;
                        //借方方向
                        if (DebitCode.Length > 0)
                        {
                            // Direction 1 puts the whole Balance on the debit side and -1 puts it
                            // on the credit side. For Balance 150 with a DebitCode, the entry is
                            // debit 150 and credit 0.
                            tic.entryDC = 1;
                            tic.debitAmount = Balance;
                            tic.creditAmount = 0;
                        }
                        else
                        {
                            tic.entryDC = -1;
                            tic.creditAmount = Balance;
                            tic.debitAmount = 0;
                        }
                        tic.creator = EnterUserName;
                        tic.itemFlag = 0;
                        tic.oppAccountSeq = 0;

                        //新加
                        tic.cashflowAmountOriginal = 0;
                        tic.cashflowAmountLocal = 0;
                        tic.cashflowAmountRpt = 0;
                        tic.cashflowAmountRpt = 0;

                        //辅助核算
                        tic.asstActName1 = PublicFuction.CNullToStr(row["AuxiliaryItem"]);


                        // VouList[i] lines up with dt.Rows[i], which GetAssistItem relies on when
                        // it is called with dt and i.
                        VouList[i] = tic;
                    }

                    Encoding code = Encoding.UTF8;

                    //step4. 准备报文 发送
                    string UserConfig = string.Empty;


                    // The envelope is assembled by hand in SOAP-encoded style. The account,
                    // creator and remark values are escaped before they are concatenated.
                    string postData = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n";
                    // The session from login goes into the SOAP header. The body's importVoucher
                    // element points to the array with href="#id1", and the array's declared
                    // length is dt.Rows.Count.
                    postData += "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:soapenc=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:tns=\"http://203.0.113.10:6888/ormrpc/services/WSWSVoucher\" xmlns:types=\"http://203.0.113.10:6888/ormrpc/services/WSWSVoucher/encodedTypes\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\n" +
                        "<soap:Header><ns1:SessionId xmlns:ns1=\"http://login.webservice.bos.kingdee.com\">" + sessionH + "</ns1:SessionId></soap:Header>\n" +
                        "<soap:Body soap:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"><q1:importVoucher xmlns:q1=\"http://webservice.app.gl.fi.eas.kingdee.com\"><voucherCols href=\"#id1\"/><isVerify xsi:type=\"xsd:int\">0</isVerify><isImpCashflow xsi:type=\"xsd:int\">0</isImpCashflow></q1:importVoucher>\n" +
                        "<soapenc:Array xmlns:q2=\"urn:client.wsvoucher\" id=\"id1\" soapenc:arrayType=\"q2:WSWSVoucher[" + dt.Rows.Count + "]\">\n";


                    for (int i = 0; i < VouList.Length; i++)
                    {
                        // Entry i is referenced as id(i+2) because id1 is the array itself. The
                        // matching element below is emitted with the same id.
                        postData += "<Item href=\"#id" + (i + 2) + "\"/>";
                    }

                    postData += "</soapenc:Array>\n";

                    #region
                    for (int i = 0; i < VouList.Length; i++)
                    {
                        WyglClass.WSWSVoucher.WSWSVoucher ticInfo = VouList[i];

                        // Without auxiliary text, vlist stays empty and the else branch writes all
                        // eight slots as nil.
                        string[] vlist = new string[0];
                        if (!string.IsNullOrEmpty(ticInfo.asstActName1))
                            vlist = ticInfo.asstActName1.Split(',');

                        string AsstActName = "";
                        string asstActNumber = "";
                        string AsstActType = "";

                        if (vlist.Length > 0)
                        {
                            for (int j = 0; j < vlist.Length; j++)
                            {
                                // Each auxiliary item j adds fragments for slot j, taken from
                                // GetAssistItem for row i. The name, number and type fragments are
                                // collected into three separate strings.
                                AsstActName += GetAssistItem(dt, i, j, "asstActName", vlist[j]) + "\n";
                                asstActNumber += GetAssistItem(dt, i, j, "asstActNumber", vlist[j]) + "\n";
                                AsstActType += GetAssistItem(dt, i, j, "asstActType", vlist[j]) + "\n";
                            }

                            // Pads the remaining slots up to eight with nil elements. With 3
                            // items, slots 4–8 are nil. With eight or more items this loop does
                            // not run.
                            for (int j = vlist.Length; j < 8; j++)
                            {
                                AsstActName += "<asstActName" + (j + 1) + " xsi:nil=\"true\" />";
                                asstActNumber += "<asstActNumber" + (j + 1) + " xsi:nil=\"true\" />";
                                AsstActType += "<asstActType" + (j + 1) + " xsi:nil=\"true\" />";
                            }
                        }
                        else
                        {
                            // No auxiliary items: all eight name, number and type slots are sent
                            // as nil.
                            AsstActName = "<asstActName1 xsi:nil=\"true\" /><asstActName2 xsi:nil=\"true\" /><asstActName3 xsi:nil=\"true\" /><asstActName4 xsi:nil=\"true\" /><asstActName5 xsi:nil=\"true\" /><asstActName6 xsi:nil=\"true\" /><asstActName7 xsi:nil=\"true\" /><asstActName8 xsi:nil=\"true\" />";
                            asstActNumber = "<asstActNumber1 xsi:nil=\"true\" /><asstActNumber2 xsi:nil=\"true\" /><asstActNumber3 xsi:nil=\"true\" /><asstActNumber4 xsi:nil=\"true\" /><asstActNumber5 xsi:nil=\"true\" /><asstActNumber6 xsi:nil=\"true\" /><asstActNumber7 xsi:nil=\"true\" /><asstActNumber8 xsi:nil=\"true\" />";
                            AsstActType = "<asstActType1 xsi:nil=\"true\" /><asstActType2 xsi:nil=\"true\" /><asstActType3 xsi:nil=\"true\" /><asstActType4 xsi:nil=\"true\" /><asstActType5 xsi:nil=\"true\" /><asstActType6 xsi:nil=\"true\" /><asstActType7 xsi:nil=\"true\" /><asstActType8 xsi:nil=\"true\" />";
                        }

                        // Each entry gets its own namespace prefix, starting at q3 because q1 and
                        // q2 are already used by importVoucher and the array.
                        string q = "q" + (i + 3);
                        // The element id repeats the (i + 2) used in the array's Item list.
                        // Doubles and ints are concatenated with default formatting, and entrySeq
                        // is written from i again rather than from the entry object.
                        postData += "<" + q + ":WSWSVoucher xmlns:" + q + "=\"urn:client.wsvoucher\" id=\"id" + (i + 2) + "\" xsi:type=\"" + q + ":WSWSVoucher\">\n" +
                        "<accountNumber>" + System.Security.SecurityElement.Escape(ticInfo.accountNumber) + "</accountNumber>\n" + AsstActName + "\n" + asstActNumber + "\n" + AsstActType + "\n" +
                         "<asstSeq xsi:type=\"xsd:int\">1</asstSeq><attaches xsi:type=\"xsd:int\">0</attaches><auditor xsi:nil=\"true\"/>\n" +
                        "<bizDate xsi:type=\"xsd:string\">" + ticInfo.bizDate + "</bizDate>\n" +
                        "<bizNumber xsi:nil=\"true\"/><bookedDate xsi:type=\"xsd:string\">" + ticInfo.bookedDate + "</bookedDate>\n" +
                        "<cashAsstActName1 xsi:nil=\"true\"/><cashAsstActName2 xsi:nil=\"true\"/><cashAsstActName3 xsi:nil=\"true\"/><cashAsstActName4 xsi:nil=\"true\"/><cashAsstActName5 xsi:nil=\"true\"/><cashAsstActName6 xsi:nil=\"true\"/><cashAsstActName7 xsi:nil=\"true\"/><cashAsstActName8 xsi:nil=\"true\"/>\n" +
                        "<cashAsstActNumber1 xsi:nil=\"true\"/><cashAsstActNumber2 xsi:nil=\"true\"/><cashAsstActNumber3 xsi:nil=\"true\"/><cashAsstActNumber4 xsi:nil=\"true\"/><cashAsstActNumber5 xsi:nil=\"true\"/><cashAsstActNumber6 xsi:nil=\"true\"/><cashAsstActNumber7 xsi:nil=\"true\"/><cashAsstActNumber8 xsi:nil=\"true\"/>\n" +
                        "<cashAsstActType1 xsi:nil=\"true\"/><cashAsstActType2 xsi:nil=\"true\"/><cashAsstActType3 xsi:nil=\"true\"/><cashAsstActType4 xsi:nil=\"true\"/><cashAsstActType5 xsi:nil=\"true\"/><cashAsstActType6 xsi:nil=\"true\"/><cashAsstActType7 xsi:nil=\"true\"/><cashAsstActType8 xsi:nil=\"true\"/>\n" +
                        "<cashflowAmountLocal xsi:type=\"xsd:double\">0</cashflowAmountLocal>\n" +
                        "<cashflowAmountOriginal xsi:type=\"xsd:double\">0</cashflowAmountOriginal>\n" +
                        "<cashflowAmountRpt xsi:type=\"xsd:double\">0</cashflowAmountRpt>\n" +
                        "<companyNumber xsi:type=\"xsd:string\">" + ticInfo.companyNumber + "</companyNumber>\n" + //公司代码
                        "<creator xsi:type=\"xsd:string\">" + System.Security.SecurityElement.Escape(ticInfo.creator) + "</creator>\n" +//打制人员
                        "<creditAmount xsi:type=\"xsd:double\">" + ticInfo.creditAmount + "</creditAmount>\n" + //贷方数额
                        "<currencyNumber xsi:type=\"xsd:string\">" + ticInfo.currencyNumber + "</currencyNumber>\n" +//币种 
                        "<cussent xsi:type=\"xsd:int\">0</cussent>\n" +
                        "<customerNumber xsi:nil=\"true\"/>\n" +
                        "<debitAmount xsi:type=\"xsd:double\">" + ticInfo.debitAmount + "</debitAmount>\n" +//借方数额
                        "<description xsi:nil=\"true\">0</description>\n" +
                        "<entryDC xsi:type=\"xsd:int\">" + ticInfo.entryDC + "</entryDC>\n" +//1借方，-1贷方
                        "<entrySeq xsi:type=\"xsd:int\">" + (i + 1) + "</entrySeq>\n" + //凭证行号
                        "<icketNumber xsi:nil=\"true\"/>\n" +
                        "<invoiceNumber xsi:nil=\"true\"/>\n" +
                        "<isCheck xsi:type=\"xsd:boolean\">false</isCheck>\n" +
                        "<itemFlag xsi:type=\"xsd:int\">0</itemFlag>\n" +
                        "<localRate xsi:type=\"xsd:double\">1</localRate>\n" +
                        "<measurement xsi:nil=\"true\"/>\n" +
                        "<oppAccountSeq xsi:type=\"xsd:int\">0</oppAccountSeq>\n" +
                        "<originalAmount xsi:type=\"xsd:double\">" + ticInfo.originalAmount + "</originalAmount>\n" +
                        "<periodNumber xsi:type=\"xsd:int\">" + ticInfo.periodNumber + "</periodNumber>\n" +
                        "<periodYear xsi:type=\"xsd:int\">" + ticInfo.periodYear + "</periodYear>\n" +
                        "<poster xsi:nil=\"true\"/>\n" +
                        "<price xsi:type=\"xsd:double\">0</price>\n" +
                        "<primaryCoef xsi:type=\"xsd:double\">0</primaryCoef>\n" +
                        "<primaryItem xsi:nil=\"true\"/>\n" +
                        "<qty xsi:type=\"xsd:double\">0</qty>\n" +
                        "<settlementNumber xsi:nil=\"true\"/>\n" +
                         "<settlementType xsi:nil=\"true\"/>\n" +
                        "<supplyCoef xsi:type=\"xsd:double\">0</supplyCoef>\n" +
                        "<supplyItem xsi:nil=\"true\"/>\n" +
                        "<tempNumber xsi:nil=\"true\"/>\n" +
                        "<type xsi:nil=\"true\"/>\n" +
                        "<voucherAbstract xsi:type=\"xsd:string\">" + System.Security.SecurityElement.Escape(ticInfo.voucherAbstract) + "</voucherAbstract>\n" + //摘要
                        "<voucherNumber xsi:type=\"xsd:string\">" + ticInfo.voucherNumber + "</voucherNumber>\n" + //凭证号
                        "<voucherType xsi:type=\"xsd:string\">" + VoucherTypeNumber + "</voucherType>\n" + // 凭证类型编码
                        "</" + q + ":WSWSVoucher>\n";
                    }
                    #endregion

                    // Closes the body and envelope opened at the top. This completes the only XML
                    // that is saved and posted.
                    postData += "</soap:Body></soap:Envelope>";

                    // MapPath resolves relative to the current request, so this needs a live
                    // HttpContext. Otherwise the call fails and the catch returns the exception
                    // text.
                    string sendPath = System.Web.HttpContext.Current.Server.MapPath("../InterfaceFile/Send/");
                    // The file name has one-second resolution, so two sends within the same second
                    // write to the same file name.
                    string sendXml = "金蝶收入接口请求" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml";
                    if (!Directory.Exists(sendPath))
                    {
                        Directory.CreateDirectory(sendPath);
                    }
                    // Loading the text into an XmlDocument also requires the envelope to be
                    // well-formed. Malformed XML throws here, before anything is posted.
                    XmlDocument xmldoc = new XmlDocument { InnerXml = postData };
                    xmldoc.Save(sendPath + sendXml);

                    InsertSystemLog("金蝶收入接口请求:打开网站目录下/InterfaceFile/Send/路径，查看发送的xml");
                    string weburiModle = "";
                    // The endpoint address is parameter 1 under the same ParamTypeID. If that row
                    // is missing, an empty address is passed to PostXmlGetData.
                    string strModleSql = " SELECT ParamValue FROM dbo.System_ParamValue WITH(nolock) WHERE ParamTypeID='30320004' AND ParamValueID =1 ";
                    DataTable dtModle = new DataTable();
                    DataSource.Query(strModleSql, null, dtModle);
                    if (dtModle.Rows.Count > 0)
                    {
                        weburiModle = PublicFuction.CNullToStr(dtModle.Rows[0][0]);
                    }

                    // A null stream is the only no-reply signal. Any other stream is parsed as
                    // XML, and an unparsable reply throws into the catch.
                    Stream str = PostXmlGetData(postData, weburiModle, "soap");
                    if (str != null)
                    {

                        XmlDocument doc = new XmlDocument();
                        doc.Load(str);
                        string ReceiveXml = doc.InnerXml;
                        InsertSystemLog("金蝶收入接口返回:" + ReceiveXml);

                        XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                        nsmgr.AddNamespace("soapenv", "http://schemas.xmlsoap.org/soap/envelope/");
                        string ResultCode = "";
                        XmlNode root = doc.SelectSingleNode("soapenv:Envelope", nsmgr);
                        // The helper returns the summary and outputs the status code by position
                        // in the reply. Only the exact code "0000" counts as success.
                        string ResultSum = GetNodeValueFromParentNodeForBoke(root, out ResultCode);
                        if (ResultCode == "0000")
                        {
                            return "";
                        }
                        else
                        {
                            Result = ResultSum;
                        }
                    }
                    else
                    {
                        // Reached when PostXmlGetData gives no stream.
                        Result = "未获取到返回信息！";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the whole flow is reported with its full text: a missing
                // parameter row, a bad Balance, a short period string, invalid XML or a failed
                // save.
                Result = ex.ToString();
            }

            return Result;
        }


        /// <summary>
        /// 发送金蝶凭证
        /// 全额发送，成功执行1次，失败即 异常类，与其他公司不相同，需特殊处理
        /// </summary>
        /// <param name="VoucherBatchID">本次批次号</param>
        /// <param name="dt">数据</param>
        /// <param name="VoucherType">代码类型，1.收款，2收款，3付款</param>
        /// <returns></returns>
        [SoapHeader("SessionId")]
        public string SendEasVoucher(string VoucherBatchID, DataTable dt, int VoucherType)
        {
            // ResultCode is what this method returns: "1" on success and "-1" on failure or
            // exception. It stays "" when login fails.
            string Result = "发送失败:";
            string ResultCode = "";
            try
            {
                // Uses EASLogin, while WSWSVoucher uses EASLoginWH. Its session is passed later
                // through the proxy's SessionId header.
                string sessionid = EASLogin();

                if (PublicFuction.CNullToStr(sessionid) == "")
                {
                    Result = "金蝶接口登录失败";
                }
                else
                {

                    string VoucherTypeNumber = "";

                    // Same 1→9, 2→10, 3→11 mapping as above, but with no fallback. Any other value
                    // is used as the parameter ID itself.
                    if (VoucherType == 1) VoucherType = 9;
                    else if (VoucherType == 2) VoucherType = 10;
                    else if (VoucherType == 3) VoucherType = 11;

                    string strVoucherTypeSql = "" +
                    " select ParamValue from System_ParamValue with(nolock) where ParamTypeID='30320004' and ParamValueID =" + VoucherType + " ";

                    DataTable dtVoucherType = new DataTable();
                    ReturnCode rc = DataSource.Query(strVoucherTypeSql, null, dtVoucherType);
                    if (rc.Code < 0)
                    {
                        // This early return bypasses the history call at the end and returns the
                        // summary text instead of "1" or "-1".
                        return rc.Summary;
                    }

                    VoucherTypeNumber = PublicFuction.CNullToStr(dtVoucherType.Rows[0][0]);

                    #region  封装凭证
                    // Uses the generated service proxy's entry type, so serialization is done by
                    // the proxy instead of by hand.
                    CyvaTorWSGLWebServiceFacadeSR.WSWSVoucher[] tics = new WyglClass.CyvaTorWSGLWebServiceFacadeSR.WSWSVoucher[dt.Rows.Count];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow row = dt.Rows[i];

                        PrecinctID = PublicFuction.CNullToStr(row["PrecinctID"]);
                        DateTime VoucherDate = PublicFuction.CNullToDate(row["VoucherDate"]);

                        string PeriodNumber = GetPeriodNumber(PublicFuction.CNullToInt(PrecinctID), VoucherDate);

                        string DebitCode = PublicFuction.CNullToStr(row["DebitCode"]);
                        string CreditCode = PublicFuction.CNullToStr(row["CreditCode"]);

                        CyvaTorWSGLWebServiceFacadeSR.WSWSVoucher tic = new WyglClass.CyvaTorWSGLWebServiceFacadeSR.WSWSVoucher();
                        tic.companyNumber = GetSetInfoForPrecinct(PrecinctID, "company");
                        tic.bookedDate = VoucherDate.ToString("yyyy-MM-dd");
                        // bizDate equals the booked voucher date here, not the send date.
                        tic.bizDate = VoucherDate.ToString("yyyy-MM-dd");
                        tic.periodYear = PublicFuction.CNullToInt(PeriodNumber.Substring(0, 4));
                        tic.periodNumber = PublicFuction.CNullToInt(PeriodNumber.Substring(5, 2));
                        tic.voucherType = VoucherTypeNumber;
                        tic.voucherNumber = PublicFuction.CNullToStr(row["VoucherNo"]);
                        tic.entrySeq = i + 1;
                        tic.voucherAbstract = PublicFuction.CNullToStr(row["Remark"]);
                        tic.currencyNumber = "BB01";
                        // Balance is parsed once per use. An empty or non-numeric cell throws,
                        // which the catch turns into ResultCode "-1".
                        tic.originalAmount = double.Parse(row["Balance"].ToString()); //原币金额

                        //借方方向
                        if (DebitCode.Length > 0)
                        {
                            tic.entryDC = 1;
                            tic.debitAmount = double.Parse(row["Balance"].ToString());
                            tic.creditAmount = 0; //原币贷方
                            // Account and direction are set together: debit rows use DebitCode and
                            // credit rows use CreditCode.
                            tic.accountNumber = DebitCode;
                        }
                        else
                        {
                            tic.entryDC = -1;
                            tic.creditAmount = double.Parse(row["Balance"].ToString());
                            tic.debitAmount = 0;
                            tic.accountNumber = CreditCode;
                        }
                        // The creator comes from EnterUserName, while WSWSVoucher reads
                        // NC_UserName.
                        tic.creator = PublicFuction.CNullToStr(row["EnterUserName"]);  //制单人
                        tic.itemFlag = 0;   //Temp=0,会计科目=1,收支项目=2
                        tic.oppAccountSeq = 0;
                        tic.primaryItem = "";

                        tic.cashflowAmountOriginal = 0;
                        tic.cashflowAmountLocal = 0;
                        tic.cashflowAmountRpt = 0;
                        tic.cashflowAmountRpt = 0;

                        tic.bizNumber = "001";

                        //辅助核算
                        if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(row["AuxiliaryItem"])))
                        {
                            // Each comma-separated item j fills slot j + 1. For "[项目],[人员]", slot
                            // 1 takes the department values and slot 2 the fixed person values.
                            string[] vlist = PublicFuction.CNullToStr(row["AuxiliaryItem"]).Split(',');

                            //项目映射
                            for (int j = 0; j < vlist.Length; j++)
                            {
                                // Strips square brackets, so "[人员]" is stored as the type "人员".
                                // The keyword tests below still run on the unstripped text.
                                string newValue = vlist[j].Replace("[", "").Replace("]", "");

                                // A "项目" item fills its own asstAct* slot j + 1 (Type, Number,
                                // Name) with the department values. The match on "asstAct"
                                // is case-sensitive, so cashAsstAct* properties are left alone.
                                // Like the "人员"/"往来户" items, it writes only its own slot j + 1.
                                if (vlist[j].Contains("项目"))
                                {
                                    #region
                                    System.Reflection.PropertyInfo[] asstinfo = tic.GetType().GetProperties();
                                    // For j = 0, this keeps property names that contain "asstAct"
                                    // and end in "1".
                                    var asstList = asstinfo.Where(p => p.Name.Contains("asstAct") && p.Name.EndsWith((j + 1).ToString())).ToArray();

                                    foreach (System.Reflection.PropertyInfo info in asstList)
                                    {
                                        if (info.Name.Contains("asstActType"))
                                        {
                                            info.SetValue(tic, newValue, null);
                                        }
                                        if (info.Name.Contains("asstActNumber"))
                                        {
                                            // Writes the row's cell objects directly through
                                            // reflection. Department code and name go to the
                                            // number and name of this slot.
                                            info.SetValue(tic, row["NC_DepartmentCode"], null);
                                        }
                                        if (info.Name.Contains("asstActName"))
                                        {
                                            info.SetValue(tic, row["NC_DepartmentName"], null);
                                        }
                                    }
                                    #endregion
                                }
                                // These are separate if blocks, not else-if. An item that contains
                                // more than one keyword is written once per match, and the last
                                // match wins.
                                if (vlist[j].Contains("人员"))
                                {
                                    #region

                                    // If the proxy has no property for slot j + 1, GetProperty
                                    // returns null and the SetValue call throws, which the outer
                                    // catch turns into "-1".
                                    System.Reflection.PropertyInfo asstActType = tic.GetType().GetProperty("asstActType" + (j + 1));
                                    asstActType.SetValue(tic, newValue, null);

                                    System.Reflection.PropertyInfo asstActNumber = tic.GetType().GetProperty("asstActNumber" + (j + 1));
                                    // Person items always get this fixed number and the name "其他",
                                    // whatever the row holds.
                                    asstActNumber.SetValue(tic, "1002.1002999", null);

                                    System.Reflection.PropertyInfo asstActName = tic.GetType().GetProperty("asstActName" + (j + 1));
                                    asstActName.SetValue(tic, "其他", null);

                                    #endregion
                                }
                                if (vlist[j].Contains("往来户"))
                                {
                                    #region

                                    System.Reflection.PropertyInfo asstActType = tic.GetType().GetProperty("asstActType" + (j + 1));
                                    asstActType.SetValue(tic, newValue, null);

                                    System.Reflection.PropertyInfo asstActNumber = tic.GetType().GetProperty("asstActNumber" + (j + 1));
                                    // Counterparty items get their own fixed number with the same
                                    // "其他" name.
                                    asstActNumber.SetValue(tic, "02999", null);

                                    System.Reflection.PropertyInfo asstActName = tic.GetType().GetProperty("asstActName" + (j + 1));
                                    asstActName.SetValue(tic, "其他", null);

                                    #endregion
                                }
                            }
                        }

                        // An item matching none of the three keywords leaves its slot unset on the
                        // proxy object.
                        tics[i] = tic;
                    }
                    #endregion

                    #region 发送 记录
                    //金蝶接口
                    WyglClass.CyvaTorWSGLWebServiceFacadeSR.WSGLWebServiceFacadeSrvProxyService DBGL = new WyglClass.CyvaTorWSGLWebServiceFacadeSR.WSGLWebServiceFacadeSrvProxyService();
                    // Reuses the class's cookie field, so the call carries whatever cookies that
                    // container holds.
                    DBGL.CookieContainer = cookie;

                    CyvaTorWSGLWebServiceFacadeSR.KDSessionId session = new WyglClass.CyvaTorWSGLWebServiceFacadeSR.KDSessionId();
                    session.SessionId = sessionid;

                    // Sets the proxy's SessionId header object; the SoapHeader attribute on this
                    // method names the same member.
                    DBGL.SessionId = session;

                    // All rows go out in one call. One failure therefore rejects or accepts the
                    // batch as a whole, as the method summary notes.
                    string[] res = DBGL.importVoucher(tics, 1, 0, 0);

                    string resultResult = string.Empty;

                    // Joins every returned string with a newline, keeping the service's order.
                    for (int i = 0; i < res.Length; i++)
                    {
                        resultResult = resultResult + res[i] + "\n";
                    }

                    // Success is judged only by the joined text starting with "0000", which in
                    // effect is the first returned string.
                    if (PublicFuction.CNullToStr(resultResult).StartsWith("0000"))
                    {
                        ResultCode = "1";
                        Result = "发送成功:" + resultResult;
                    }
                    else
                    {
                        ResultCode = "-1";
                        Result = Result + resultResult;
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                // Exception text replaces the prefix, and ResultCode "-1" is still recorded in the
                // history below.
                Result = ex.ToString();
                ResultCode = "-1";
            }

            //记录发送日志
            AddVoucherSendHistory(VoucherBatchID, 0, ResultCode, ((PublicFuction.CNullToInt(ResultCode) > 0)
                ? PublicFuction.CNullToStr(Result) + " 凭证编号:" + VoucherBatchID : PublicFuction.CNullToStr(Result)), 1);
            // The history row above was written with Flag 0 on every path that reaches here,
            // including login failure. Only a positive ResultCode adds the batch number to the
            // logged text.
            return ResultCode;
        }

        /// <summary>
        /// 记录凭证发送日志
        /// 结果3、4 为删除发送凭证日志
        /// </summary>
        /// <param name="VoucherBatchID">所属批次</param>
        /// <param name="Flag">发送结果,0表示普通发送,3表示删除凭证提交失败,其它(0,3)值表示删除凭证提交成功</param>
        /// <param name="ResultCode">返回状态码</param>
        /// <param name="ResultSum">返回结果</param>
        /// <param name="VoucherType">1 中间库发送，2非中间普通发送</param>
        public void AddVoucherSendHistory(string VoucherBatchID, int Flag, string ResultCode, string ResultSum, int VoucherType, int isTiming = 0)
        {
            DataTable dt = new DataTable();
            long OpUserID = 0;
            // A positive isTiming is itself stored as OpUserID. Otherwise the logged-in
            // SystemUsers.UserID is used.
            if (isTiming > 0)
            {
                OpUserID = PublicFuction.CNullToInt64(isTiming);
            }
            else
            {
                OpUserID = PublicFuction.CNullToInt64(SystemUsers.UserID);
            }

            // Flag and OpUserID are numbers concatenated into the SQL. The batch ID, code and
            // summary go in as parameters.
            string strSql = "insert into Wygl_Charge_VoucherSendHistory (VoucherBatchID,Flag,ResultCode,ResultSum,OpUserID) \r\n"
                + "values(@VoucherBatchID," + Flag.ToString() + ",@ResultCode,@ResultSum," + OpUserID + ") \r\n";

            int wsSendStatus = 0;
            //更新状态
            if (Flag == 0 || Flag == 3)
            {
                if (Flag == 0)
                {
                    //新增
                    if (PublicFuction.CNullToInt(ResultCode) > 0)
                    {
                        wsSendStatus = 1;   //发送成功
                    }
                    else
                    {
                        wsSendStatus = 2;   //发送失败
                    }
                }
                else
                {
                    if (PublicFuction.CNullToInt(ResultCode) > 0)
                    {
                        wsSendStatus = 3;  //删除成功
                    }
                    else
                    {
                        wsSendStatus = 4;   //删除失败
                    }
                }


                // Appended to the insert so both statements run in one Execute call. The batch is
                // matched on the same @VoucherBatchID parameter.
                strSql += "update Wygl_Charge_VoucherBatch set SendStatus = " + wsSendStatus + " where ID = @VoucherBatchID";
            }
            ParameterList SqlParam = new ParameterList();
            SqlParam.addParameter("@VoucherBatchID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(VoucherBatchID));
            SqlParam.addParameter("@ResultCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ResultCode));
            // ResultSum is bound as Text so long responses or exception traces fit.
            SqlParam.addParameter("@ResultSum", SqlDbType.Text, 0, PublicFuction.CNullToStr(ResultSum));
            try
            {
                // VoucherType 2 runs on a new connection built from SysConfig.ConnectionString.
                // Any other value uses DataSource's default connection.
                if (VoucherType == 2)
                {
                    SqlConnection sqlCon = new SqlConnection(SysConfig.ConnectionString);
                    DataSource.Execute(sqlCon, strSql, SqlParam);
                }
                else
                {
                    DataSource.Execute(strSql, SqlParam);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 解析金蝶接口返回报文，取返回结果及状态码
        /// </summary>
        /// <param name="parentNode">Envelope节点</param>
        /// <param name="ResultCode">返回状态码</param>
        /// <returns>返回结果</returns>
        private string GetNodeValueFromParentNodeForBoke(XmlNode parentNode, out string ResultCode)
        {
            // Walks Envelope → each child → each child → each child, and takes the code and
            // summary by position from the first child of each innermost node. The last node
            // visited wins.
            string ResultSum = "";
            string Code = "";
            if (parentNode != null)
            {
                foreach (XmlNode bodyNode in parentNode.ChildNodes)
                {
                    foreach (XmlNode responseNode in bodyNode.ChildNodes)
                    {
                        foreach (XmlNode returnNode in responseNode.ChildNodes)
                        {
                            // Index 5 is read as the summary and index 4 as the code. A reply with
                            // fewer children throws here, and WSWSVoucher's catch reports it.
                            ResultSum = returnNode.ChildNodes[0].ChildNodes[5].InnerText;
                            Code = returnNode.ChildNodes[0].ChildNodes[4].InnerText;
                        }
                    }
                }
            }
            // With a null Envelope, both values stay empty. The caller then sees a non-"0000" code
            // and an empty summary.
            ResultCode = Code;
            return ResultSum;
        }
    }
}
