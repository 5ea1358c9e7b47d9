/*
 * Builds and parses the XML and SOAP messages for electronic invoices: signing an issued invoice,
 * querying how many invoices remain, and issuing an invoice through the ElectroniceInfo web
 * service. WHHZMDealResponse2 reads an issue response and, on success, wraps the returned invoice
 * fields into a signature request. It sends that request either to SignatureSoapClient (JSON
 * reply) or to eInvWebService, whose reply WHHZMSignDealResponse decodes, and returns the PDF URL.
 * WHHZMDDRemainder sends a plain Base64 query and reads the count through
 * WHHZMDRemaindealResponse. PostDZFPBillInfA9 loads bill lines from a stored procedure, reads
 * instance fields such as YFPHM, BillRemark and the customer fields, posts the invoice and saves
 * it on success.
 */
using Newtonsoft.Json;
using COSystemLib.Ado;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using WyglClass.eInvWS;
using System.Xml;
using COSystemLib.Base;
using WyglClass.Signature;
using COSystemLib;
using COSystemLib.Log;
using WyglClass.eliWebService;
using Newtonsoft.Json.Linq;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    //开票信息实体
    public partial class BillTax
    {
        /// <summary>
        /// Returns the PDF URL of the signed invoice, or an empty string on any failure.
        /// requestStr1 must already hold the opening of the signature request up to and inside the
        /// FPQZ_FPT header, because this method only appends header fields and then closes FPQZ_FPT
        /// and REQUEST_FPQZ. getDetailXml2 supplies the item elements and j their count.
        /// </summary>
        private string WHHZMDealResponse2(string responseXml, WHHZMResponse response, string requestStr1, string getDetailXml2,string taxcode, string FPQQLSH,int j, string BZ)
        {
            string pdfUrl = "";
            string returnCode = string.Empty;
            SystemParamValue param = new SystemParamValue();
            // Both values come from parameter group "3035200605". Key 10 is sent later as
            // requestCode in the outer envelope.
            returnCode = param.getParamValue("3035200605", "10");
            string SkipSign = param.getParamValue("3035200605", "9");
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(responseXml);
                // A missing returnStateInfo, Data or content node makes SelectSingleNode return
                // null, so the next member access throws; the catch turns that into an empty
                // result.
                string rc = doc.SelectSingleNode("//returnStateInfo").SelectSingleNode("returnCode").InnerText;
                response.RETURNMESSAGE = FromBase64String(doc.SelectSingleNode("//returnStateInfo").SelectSingleNode("returnMessage").InnerText);

                string content = doc.SelectSingleNode("//Data").SelectSingleNode("content").InnerText;

                //字符串解成下base64
                string content1 = (FromBase64String(content));
                // The decoded content is logged before the return code is checked, so failed
                // replies are logged too.
                InsertSystemLog("电子发票返回票据信息报文:" + content1);
                // The signature request is built only when the issue reply reports "0000";
                // otherwise pdfUrl stays empty.
                if (rc == "0000")
                {
                    XmlDocument docFP = new XmlDocument();
                    docFP.LoadXml(content1);
                    response.RETURNCODE = "0000";
                    response.RETCODE = docFP.DocumentElement.SelectSingleNode("RETCODE").InnerText;
                    response.FP_DM = docFP.DocumentElement.SelectSingleNode("FP_DM").InnerText;
                    response.FP_HM = docFP.DocumentElement.SelectSingleNode("FP_HM").InnerText;
                    response.KPRQ = docFP.DocumentElement.SelectSingleNode("KPRQ").InnerText;
                    response.HJBHSJE = Convert.ToDouble(docFP.DocumentElement.SelectSingleNode("HJBHSJE").InnerText);
                    response.HJSE = Convert.ToDouble(docFP.DocumentElement.SelectSingleNode("HJSE").InnerText);
                    response.SSYF = docFP.DocumentElement.SelectSingleNode("SSYF").InnerText;
                    response.FWMW = docFP.DocumentElement.SelectSingleNode("FWMW").InnerText;
                    response.JYM = docFP.DocumentElement.SelectSingleNode("JYM").InnerText;
                    response.SZQM = docFP.DocumentElement.SelectSingleNode("SZQM").InnerText;
                    response.EWM = docFP.DocumentElement.SelectSingleNode("EWM").InnerText;

                    string requestStr2 = "";
                    requestStr2 += requestStr1;
                    requestStr2 += getXmlNode("HJJE", response.HJBHSJE.ToString());
                    requestStr2 += getXmlNode("HJSE", response.HJSE.ToString());
                    requestStr2 += getXmlNode("BZ", BZ);
                    requestStr2 += getXmlNode("FPZT", "0");
                    requestStr2 += getXmlNode("JQBH", "661701097384");
                    requestStr2 += getXmlNode("FP_DM", response.FP_DM);
                    requestStr2 += getXmlNode("FP_HM", response.FP_HM);
                    requestStr2 += getXmlNode("KPRQ", response.KPRQ);

                    // FWMW is concatenated by hand, with < and > replaced by entities so its text
                    // cannot open or close elements in the hand-built XML.
                    requestStr2 += "<FP_MW>" + response.FWMW.Replace("<", "&lt;").Replace(">", "&gt;") + "</FP_MW>";
                    requestStr2 += getXmlNode("JYM", response.JYM);
                    requestStr2 += getXmlNode("EWM", response.EWM);

                    // Company 224 gets PDF_XZFS "2" and every other company gets "3".
                    if (SystemCompany.Company.CompanyID == 224)
                    {
                        //该公司展示风格为2
                        requestStr2 += getXmlNode("PDF_XZFS", "2");
                    }
                    else
                    {
                        requestStr2 += getXmlNode("PDF_XZFS", "3");
                    }
                    // This closes the header that requestStr1 opened, so the item list that
                    // follows sits beside it inside REQUEST_FPQZ.
                    requestStr2 += "</FPQZ_FPT>";

                    //签章内层
                    string requestStr3 = "";
                    requestStr3 += requestStr2;
                    // The size attribute carries j, which must match the number of items in
                    // getDetailXml2. The class value is written literally, trailing semicolon
                    // included.
                    requestStr3 += "<FPQZ_XMXXS size=\"" + j + "\" class=\"FPQZ_XMXX;\">";
                    requestStr3 += getDetailXml2;
                    requestStr3 += "</FPQZ_XMXXS>";
                    requestStr3 += "</REQUEST_FPQZ>";

                    // Keeps the last 10 characters of the tax code. For an 18-character code,
                    // Remove(0, 8) leaves the final 10. A code shorter than 10 makes Remove throw,
                    // which the catch turns into an empty URL.
                    string randomNum = taxcode.Remove(0, taxcode.Length - 10);
                    string contaentStr = "";


                    // For company 224 the inner XML is only Base64-encoded. Other companies
                    // encrypt it with CAEnCode1, keyed by the application base directory, the tax
                    // code and randomNum, and then Base64-encode the bytes. The envelope declares
                    // encryptCode "2" and codeType "CA" in both cases.
                    if (SystemCompany.Company.CompanyID == 224)
                    {
                        //该公司正式环境不要使用加密方式
                        contaentStr = ToBase64String(requestStr3);
                    }
                    else
                    {
                        byte[] munzByte = CAEnCode1(requestStr3,AppDomain.CurrentDomain.BaseDirectory, taxcode, randomNum);

                        //munz加密字符串转base64
                        contaentStr = ToBase64String2(munzByte);
                    }

                    // The timestamp keeps milliseconds after a space, e.g. "2000-01-31 08:05:09
                    // 042".
                    string requestTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff");
                    //给出编码的提交报文
                    string requestStr4 = "";
                    requestStr4 = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
                    // The outer envelope has three parts: globalInfo with the caller identity, a
                    // fixed success returnStateInfo, and Data holding the description and the
                    // encoded content. dataExchangeId reuses FPQQLSH, so the signature request
                    // carries the same serial number as the invoice request.
                    requestStr4 += "<interface xmlns=\"\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.chinatax.gov.cn/tirip/dataspec/interfaces.xsd\" version=\"DZFP1.0\" >";
                    requestStr4 += "<globalInfo>";
                    requestStr4 += getXmlNode("terminalCode", "1");
                    requestStr4 += getXmlNode("appId", "YOUR_APP_ID");
                    requestStr4 += getXmlNode("version", "2.0");
                    requestStr4 += getXmlNode("interfaceCode", "ECXML.FPQZ.BC.E.INV");
                    requestStr4 += getXmlNode("userName", "P0000001");
                    requestStr4 += getXmlNode("passWord", "");
                    requestStr4 += getXmlNode("taxpayerId", taxcode);
                    requestStr4 += getXmlNode("authorizationCode", "YOUR_AUTHORIZATION_CODE");
                    requestStr4 += getXmlNode("requestCode", returnCode);
                    requestStr4 += getXmlNode("requestTime", requestTime);
                    requestStr4 += getXmlNode("responseCode", "");
                    requestStr4 += getXmlNode("dataExchangeId", FPQQLSH);
                    requestStr4 += "</globalInfo>";
                    requestStr4 += "<returnStateInfo>";
                    requestStr4 += getXmlNode("returnCode", "0000");
                    requestStr4 += getXmlNode("returnMessage", "");
                    requestStr4 += "</returnStateInfo>";
                    requestStr4 += "<Data>";
                    requestStr4 += "<dataDescription>";
                    requestStr4 += getXmlNode("zipCode", "0");
                    requestStr4 += getXmlNode("encryptCode", "2");
                    requestStr4 += getXmlNode("codeType", "CA");
                    requestStr4 += "</dataDescription>";
                    requestStr4 += getXmlNode("content", contaentStr);
                    requestStr4 += "</Data>";
                    requestStr4 += "</interface>";

                    InsertSystemLog("电子发票请求商品签章内内层明细:" + getDetailXml2);
                    InsertSystemLog("电子发票签章内层请求:" + requestStr3);
                    InsertSystemLog("电子发票签章外层请求:" + requestStr4);

                    WyglClass.eInvWS.IEInvWebService eInvWebService = new WyglClass.eInvWS.IEInvWebService();

                    // dbLog receives the outer request in addition to the InsertSystemLog entries
                    // above.
                    dbLog.LogMessage("签章请求:" + requestStr4);
                    string responseXml2 = "";
                    // The two signing services reply in different formats. Company 224 gets JSON,
                    // and pdf_url is read only if that key exists. JObject.Parse throws on a
                    // non-JSON reply, and the catch then returns an empty string.
                    if (SystemCompany.Company.CompanyID == 224)
                    {
                        SignatureSoapClient sign = new SignatureSoapClient();
                        responseXml2 = sign.signature(requestStr4,taxcode);  
   
                        InsertSystemLog("签章返回:" + responseXml2);
                        JObject signResult = JObject.Parse(responseXml2);
                        if (signResult["pdf_url"] != null) pdfUrl = PublicFuction.CNullToStr(signResult["pdf_url"]);
                    }
                    else
                    {
                        // Other companies get an XML envelope. WHHZMSignDealResponse decodes it,
                        // and PDF_URL is used only when it reports "0000".
                        responseXml2 = eInvWebService.eiInterface(requestStr4);

                        InsertSystemLog("签章返回:" + responseXml2);
                        WHHZMSignResponse response2 = new WHHZMSignResponse();
                        WHHZMSignDealResponse(responseXml2, response2,taxcode);
                        if (response2.RETURNCODE == "0000")
                        {
                            pdfUrl = response2.PDF_URL;
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                // Exceptions are only logged. The caller sees the same empty string as for a reply
                // with no URL.
                InsertSystemLog("电子发票签章异常:" + ex.Message);
            }

            return pdfUrl;
        }

        /// <summary>
        /// Fills response2 from a signature reply. RETURNCODE is "0000" on success, "9999" when the
        /// envelope reports another code, and "200" with the exception message when anything
        /// throws. RETURNMESSAGE is decoded from returnMessage in every case that gets that far.
        /// </summary>
        private void WHHZMSignDealResponse(string responseXml2, WHHZMSignResponse response2,string taxcode)
        {

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(responseXml2);
                string rc = doc.SelectSingleNode("//returnStateInfo").SelectSingleNode("returnCode").InnerText;
                response2.RETURNMESSAGE = FromBase64String(doc.SelectSingleNode("//returnStateInfo").SelectSingleNode("returnMessage").InnerText);
                InsertSystemLog("签章返回:" + response2.RETURNMESSAGE);
   
                string decodedResult="";
                if (rc == "0000")
                {
                    // Uses the same last-10-characters rule as the request side, so CADeCode1
                    // receives the same tax code and randomNum that CAEnCode1 used.
                    string randomNum = taxcode.Remove(0, taxcode.Length - 10);
                    
                    string content = doc.SelectSingleNode("//Data").SelectSingleNode("content").InnerText;

                    //字符串解成下base64
                    byte[] contentByte = Convert.FromBase64String(content);

                    //解压
                    byte[] zipByte = ZipBytes2Bytes(contentByte);

                    //解密
                    byte[] unmunz = CADeCode1(zipByte,AppDomain.CurrentDomain.BaseDirectory, taxcode, randomNum);

                    decodedResult = Encoding.UTF8.GetString(unmunz);

                    InsertSystemLog("签章返回:" + decodedResult);

                    XmlDocument docFP = new XmlDocument();
                    docFP.LoadXml(decodedResult);
                    // RETURNCODE is set before the fields are read. If any of the five nodes is
                    // missing, the exception that follows overwrites it with "200".
                    response2.RETURNCODE = "0000";
                    response2.FPQQLSH = docFP.DocumentElement.SelectSingleNode("FPQQLSH").InnerText;
                    response2.FP_DM = docFP.DocumentElement.SelectSingleNode("FP_DM").InnerText;
                    response2.FP_HM = docFP.DocumentElement.SelectSingleNode("FP_HM").InnerText;
                    response2.PDF_FILE = docFP.DocumentElement.SelectSingleNode("PDF_FILE").InnerText;
                    response2.PDF_URL = docFP.DocumentElement.SelectSingleNode("PDF_URL").InnerText;
                }
                else
                {
                    response2.RETURNCODE = "9999";
                }
            }
            catch (Exception ex)
            {
                response2.RETURNCODE = "200";
                response2.RETURNMESSAGE = ex.Message;
            }


        }

        /// <summary>
        /// 获取航天数字发票剩余可用张数
        /// </summary>
        /// <returns></returns>
        public int WHHZMDDRemainder()
        {
            // Returns the remaining invoice count as an int. The web service call and the final
            // conversion are not wrapped in a try, so their exceptions reach the caller.
            int remainder = 0;

            string requestPost = "";
            string NSRSBH = "";

            SystemParamValue param = new SystemParamValue();

            // NSRSBH starts empty, so this branch always runs and the tax number always comes from
            // parameter key 6.
            if (string.IsNullOrEmpty(NSRSBH))
            {
                NSRSBH = param.getParamValue("3035200605", "6");
            }

            //交易流水号
            string dataExchangeId = GuidTo16String();
            string requestTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff");

            //给出编码的提交报文
            string requestStr = "";
            requestStr = "<REQUEST_COMMON_FPKCCX class=\"REQUEST_COMMON_FPKCCX\">";
            requestStr += getXmlNode("NSRSBH", NSRSBH);
            requestStr += "</REQUEST_COMMON_FPKCCX>";

            string contaentStr = "";
            // The query content is plain Base64, which matches the zipCode, encryptCode and
            // codeType of "0" declared in the envelope.
            contaentStr = ToBase64String(requestStr);

            requestPost = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            requestPost += "<interface xmlns=\"\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.chinatax.gov.cn/tirip/dataspec/interfaces.xsd\" version=\"DZFP1.0\" >";
            requestPost += "<globalInfo>";
            // Unlike the signature envelope, this one sends the tax number as userName and
            // includes empty fjh and jqbh nodes.
            requestPost += getXmlNode("appId", "ZZSDZFP");
            requestPost += getXmlNode("interfaceCode", "EI.FPKJKCCX.U.EC.INTRA");
            requestPost += getXmlNode("userName", NSRSBH);
            requestPost += getXmlNode("passWord", "");
            requestPost += getXmlNode("requestCode", "");
            requestPost += getXmlNode("requestTime", requestTime);
            requestPost += getXmlNode("responseCode", "");
            requestPost += getXmlNode("dataExchangeId", dataExchangeId);
            requestPost += getXmlNode("fjh", "");
            requestPost += getXmlNode("jqbh", "");
            requestPost += "</globalInfo>";
            requestPost += "<returnStateInfo>";
            requestPost += getXmlNode("returnCode", "0000");
            requestPost += getXmlNode("returnMessage", "");
            requestPost += "</returnStateInfo>";
            requestPost += "<Data>";
            requestPost += "<dataDescription>";
            requestPost += getXmlNode("zipCode", "0");
            requestPost += getXmlNode("encryptCode", "0");
            requestPost += getXmlNode("codeType", "0");
            requestPost += "</dataDescription>";
            requestPost += getXmlNode("content", contaentStr);
            requestPost += "</Data>";
            requestPost += "</interface>";

            WyglClass.IEInvWebService.IEInvWebService eInvWebService = new WyglClass.IEInvWebService.IEInvWebService();
            dbLog.LogMessage("电子发票请求:" + requestPost);

            // The query goes to fpkccxInterface on a different service class from the one used for
            // signing.
            string responseXml = eInvWebService.fpkccxInterface(requestPost);
            WHHZMRemainderResponse response = new WHHZMRemainderResponse();

            WHHZMDRemaindealResponse(responseXml, response);

            // If SYFPFS is null, Convert.ToInt32 yields 0. Non-numeric text throws FormatException
            // here.
            remainder = Convert.ToInt32(response.SYFPFS);

            return remainder;
        }


        /// <summary>
        /// Sets RETURNCODE to "0000" and SYFPFS on success. Sets RETURNCODE to "0" both when the
        /// envelope reports another code and when parsing throws. In the exception case, RETURNMSG
        /// holds the exception message.
        /// </summary>
        private void WHHZMDRemaindealResponse(string responseXml3, WHHZMRemainderResponse response3)
        {

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(responseXml3);

                string rc = doc.SelectSingleNode("//returnStateInfo").SelectSingleNode("returnCode").InnerText;
                response3.RETURNMSG = FromBase64String(doc.SelectSingleNode("//returnStateInfo").SelectSingleNode("returnMessage").InnerText);
                if (rc == "0000")
                {
                    // The content is decoded only after the success check, unlike
                    // WHHZMDealResponse2, which decodes and logs it first.
                    string content = doc.SelectSingleNode("//Data").SelectSingleNode("content").InnerText;

                    //字符串解成下base64
                    string content1 = (FromBase64String(content));
                    InsertSystemLog("电子发票返回票据信息报文:" + content1);

                    XmlDocument docFP = new XmlDocument();

                    docFP.LoadXml(content1);



                    response3.RETURNCODE = "0000";
                    response3.SYFPFS = docFP.DocumentElement.SelectSingleNode("SYFPFS").InnerText;


                }
                else
                {
                    response3.RETURNCODE = "0";
                }
            }
            catch (Exception ex)
            {
                response3.RETURNCODE = "0";
                response3.RETURNMSG = ex.Message;
            }


        }
        /// <summary>
        /// 电子发票接口A9
        /// </summary>
        /// <param name="FPQQLSH">开票明细ID</param>
        /// <param name="billTitle">开票抬头</param>
        /// <param name="paymentIDs">缴款明细ID集合</param>
        /// <param name="preIDs">预存款明细ID集合</param>
        /// <param name="SessionID">用户Session</param>
        /// <returns></returns>
        public ReturnElectronice PostDZFPBillInfA9(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID)
        {
            // Issues an invoice through invEli. It loads the bill lines, converts them into
            // ElectroniceDetail items plus BillDetail rows, builds the header from the tax
            // settings and instance fields, and then, on "0000", saves the invoice record followed
            // by its details.
            List<BillDetail> dtl = new List<BillDetail>();
            string spxx = string.Empty;
            string returnCode = string.Empty;
            ElectroniceInfo einfo = new ElectroniceInfo();
            List<ElectroniceDetail> edtl = new List<ElectroniceDetail>();
            ReturnElectronice rtn = new ReturnElectronice();
            HouseTaxInfo huse = new HouseTaxInfo();
            // The seller tax settings are looked up from the prepayment IDs when paymentIDs is
            // null or empty, and from the payment IDs otherwise.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                huse = GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                huse = GetHouseTaxSetting(paymentIDs, DBID);
            }


            // flag multiplies every amount and quantity: 1 for a normal invoice, -1 for a
            // reversal.
            int flag = 1;

            string remark = "";
            decimal totalpriceTax = 0;
            decimal totalTax = 0;
            decimal totalprice = 0;
            string kplx = "1";
            string billBody2 = "";
            DataTable dt = new DataTable();

            ///获取航天数字发票明细
            ReturnCode rc = new ReturnCode();
            ParameterList param = new ParameterList();
            param.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
            param.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
            param.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
            param.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // A DBID above 1 runs the procedure on the connection returned by
            // SubConnStringRouteByDBID, after decrypting it. Otherwise the default data source is
            // used.
            if (DBID > 1)
            {
                string connStr = SubConnStringRouteByDBID(DBID);
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connStr));
                rc = DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", param, dt);
            }
            else
            {
                rc = DataSource.RunProc("Charge_Bill_DisplayForDZFP", param, dt);
            }


            // When the procedure fails, nothing is sent; its code comes back as the return code.
            if (rc.Code > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    DataRow row = dt.Rows[i];
                    ElectroniceDetail detail = new ElectroniceDetail();
                    decimal notaxamount = PublicFuction.CNullToDec(row["BillFund"]);
                    if (notaxamount > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                    {
                        notaxamount = -notaxamount;
                    }
                    // When an original invoice number is set, every line reverses that invoice:
                    // flag is -1 and the invoice type is "2". Otherwise lines keep their own sign.
                    if (PublicFuction.CNullToStr(YFPHM) != "")
                    {
                        flag = -1;
                        kplx = "2";
                    }

                    // TaxRate is stored as a percentage and sent as a fraction. 6 becomes "0.06"
                    // and 13 becomes "0.13".
                    string rate = (PublicFuction.CNullToDec(row["TaxRate"]) / 100).ToString("0.00");
                    // Amounts are tax-included (HSBZ "1"): NotTaxAmount plus TaxAmount. With
                    // NotTaxAmount 100, TaxAmount 6 and flag -1, XMJE is -106.00, XMDJ is 106.00,
                    // XMSL is -1 and SE is -6.00.
                    string notTaxAmount = ((PublicFuction.CNullToDec(row["NotTaxAmount"]) + PublicFuction.CNullToDec(row["TaxAmount"])) * flag).ToString("0.00");
                    string price = (PublicFuction.CNullToDec(row["NotTaxAmount"]) + PublicFuction.CNullToDec(row["TaxAmount"])).ToString("0.00");
                    detail.XMMC = PublicFuction.CNullToStr(row["ChargeItemName"]) + PublicFuction.CNullToStr(row["CalcDate"]);
                    detail.DW = "";
                    detail.GGXH = "";
                    // Each row is sent as a single unit, so the quantity is just the sign, and the
                    // unit price equals the row total.
                    detail.XMSL = Double.Parse(flag.ToString());
                    detail.HSBZ = "1";
                    detail.XMDJ = Double.Parse(price);
                    detail.XMBM = "";
                    detail.SPBM = PublicFuction.CNullToStr(row["GoodsTaxNo"]);
                    detail.ZXBM = "";
                    detail.YHZCBS = "0";
                    detail.LSLBS = "";
                    detail.ZZSTSGL = "";
                    detail.XMJE = Double.Parse(notTaxAmount);
                    detail.SL = rate;
                    detail.SE = Double.Parse((PublicFuction.CNullToDec(row["TaxAmount"]) * flag).ToString("0.00"));
                    edtl.Add(detail);

                    // Builds the readable remark. Rows with UseDegrees above 0 list the previous
                    // reading, current reading and usage. Other rows list the area. Every entry
                    // ends with ";".
                    if (PublicFuction.CNullToDec(dt.Rows[i]["UseDegrees"]) > 0)
                    {
                        string use = ",上期读数:" + PublicFuction.CNullToDec(dt.Rows[i]["LastReadDegree"]).ToString("0.00") + ",本期读数:" + PublicFuction.CNullToDec(dt.Rows[i]["CurrentReadDegree"]).ToString("0.00") + ",使用度数:" + PublicFuction.CNullToDec(dt.Rows[i]["UseDegrees"]).ToString("0.00");
                        billBody2 = billBody2 + PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]) + use + ",单价:" + PublicFuction.CNullToDec(dt.Rows[i]["Price"]).ToString("0.00") + ",金额:" + PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]).ToString("0.00") + ";";

                    }
                    else
                    {
                        billBody2 = billBody2 + PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]) + ",面积:" + PublicFuction.CNullToDec(dt.Rows[i]["Amount"]).ToString("0.00") + ",单价:" + PublicFuction.CNullToDec(dt.Rows[i]["Price"]).ToString("0.00") + ",金额:" + PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]).ToString("0.00") + ";";

                    }


                    // The running totals use the same signed values as the detail items, so KPHJJE
                    // equals HJBHSJE plus HJSE before rounding.
                    totalprice = totalprice + PublicFuction.CNullToDec(row["NotTaxAmount"]) * flag;
                    totalTax = totalTax + PublicFuction.CNullToDec(row["TaxAmount"]) * flag;
                    totalpriceTax = totalpriceTax + (PublicFuction.CNullToDec(row["NotTaxAmount"]) + PublicFuction.CNullToDec(row["TaxAmount"])) * flag;

                    // BillDetail keeps the signed amounts and the unrounded rate percentage.
                    // SaveBillDetail stores these rows after a successful issue.
                    BillDetail bd = new BillDetail();
                    bd.GoodsTaxNo = PublicFuction.CNullToStr(row["GoodsTaxNo"]);
                    bd.SPMC = detail.XMMC;
                    bd.XMDJ = price;
                    bd.XMSL = flag.ToString();
                    bd.NotTaxAmount = PublicFuction.CNullToDec(row["NotTaxAmount"]) * flag;
                    bd.TaxAmount = PublicFuction.CNullToDec(row["TaxAmount"]) * flag;
                    bd.TaxRate = PublicFuction.CNullToDec(row["TaxRate"]);
                    dtl.Add(bd);
                }
            }
            else
            {
                rtn.returnCode = rc.Code.ToString();
                rtn.returnMsg = "获取电子发票开票数据失败";
                return rtn;
            }
            // An automatic remark is built only when payment IDs are given and no BillRemark is
            // set. The last ";" is removed and the house list from GetHouseList is placed in
            // front.
            if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(BillRemark) == "")
            {
                if (billBody2 != "")
                {
                    billBody2 = billBody2.Substring(0, billBody2.Length - 1);
                }


                remark = GetHouseList(paymentIDs, DBID) + ";" + billBody2;

            }
            else
            {
                remark = PublicFuction.CNullToStr(BillRemark);
            }

            // A reversal replaces any remark with the original invoice code and number.
            if (flag == -1)
            {
                remark = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);

            }

            // The remark is cut to 200 characters. The same cut text is sent in BZ and saved by
            // SaveDzBillInfo.
            if (remark.Length > 200)
            {

                remark = remark.Substring(0, 200);

            }

            // FPQQLSH serves as both the request serial and the order number. The issuer and the
            // seller both take their tax number and name from the same tax settings.
            einfo.FPQQLSH = FPQQLSH;
            einfo.DDH = FPQQLSH;
            einfo.KP_NSRSBH = huse.TaxNo;
            einfo.KP_NSRMC = huse.CompanyName;
            einfo.NSRDZDAH = "";
            einfo.SWJG_DM = "";
            einfo.DKBZ = "0";
            einfo.KPXM = "";
            einfo.XHF_NSRSBH = huse.TaxNo;
            einfo.XHF_MC = huse.CompanyName;
            einfo.XHF_DZ = huse.Address;
            einfo.XHF_DH = huse.LinkPhone;
            einfo.XHF_YHZH = huse.BankName + huse.BankNo;
            einfo.GHF_MC = PublicFuction.CNullToStr(billTitle);
            einfo.GHF_NSRSBH = PublicFuction.CNullToStr(CustomerTaxCode);
            einfo.GHF_DZ = PublicFuction.CNullToStr(CustomerAddressPhone);
            einfo.GHF_SF = "";
            einfo.GHF_GDDH = "";
            einfo.GHF_SJ = PublicFuction.CNullToStr(MobilePhone);
            einfo.GHF_EMAIL = "";
            einfo.GHFQYLX = "";
            einfo.GHF_YHZH = PublicFuction.CNullToStr(CustomerBankAccount);
            einfo.HY_DM = "";
            einfo.HY_MC = "";
            // Each of KPR, SKR and FHR uses its own field if set, then the current user name, and
            // finally "admin" for KPR and SKR or "admin1" for FHR.
            einfo.KPR = PublicFuction.CNullToStr(KPRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(KPRUserName);
            einfo.SKR = PublicFuction.CNullToStr(SKRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(SKRUserName);
            einfo.FHR = PublicFuction.CNullToStr(FHRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin1" : SystemUsers.UserName) : PublicFuction.CNullToStr(FHRUserName);
            einfo.KPLX = kplx;
            einfo.YFP_DM = PublicFuction.CNullToStr(YFPDM);
            einfo.YFP_HM = PublicFuction.CNullToStr(YFPHM);
            einfo.TSCHBZ = "0";
            einfo.CZDM = "10";
            einfo.CHYY = "";
            // Totals are rounded to two decimals through a string round trip before being stored
            // as double.
            einfo.KPHJJE = double.Parse(totalpriceTax.ToString("0.00"));
            einfo.HJBHSJE = double.Parse(totalprice.ToString("0.00"));
            einfo.HJSE = double.Parse(totalTax.ToString("0.00"));
            // BMB_BBH is a fixed literal sent with every request.
            einfo.BMB_BBH = "12.0";
            einfo.BZ = remark;

            ElectroniceDetail[] detailarr = new ElectroniceDetail[edtl.Count];
            for (int j = 0; j < edtl.Count; j++)
            {
                detailarr[j] = edtl[j];
            }
            einfo.details = detailarr;


            EliWebServicePortTypeClient eliws = new EliWebServicePortTypeClient();

            // The JSON copy is only used for logging. The service receives the einfo object
            // itself.
            spxx = JsonConvert.SerializeObject(einfo);
            dbLog.LogMessage("电子发票请求:" + spxx);
            // rtn is replaced by the service result. Any code other than "0000" is only logged and
            // returned to the caller without saving anything.
            rtn = eliws.invEli(einfo);
            if (rtn.returnCode == "0000")
            {
                dbLog.LogMessage("电子发票请求:" + spxx);
                InsertSystemLog("电子发票请求:" + spxx + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求成功:" + rtn.returnMsg);
                //保存数据
                long id = SaveDzBillInfo(huse.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH, huse.TaxNo, "", remark, 1, DBID);
                if (id > 0)
                {

                    SaveBillDetail(dtl, id, DBID);
                }

            }
            else
            {
                dbLog.LogMessage("电子发票请求:" + spxx);
                InsertSystemLog("电子发票请求:" + spxx + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求失败:" + rtn.returnMsg);
            }


            return rtn;
        }

        /// <summary>
        /// 电子发票接口
        /// </summary>
        /// <param name="kce">航信电子发票明细</param>
        /// <param name="spdetails">航信电子发票新增加的SP标签序列化XML</param>
        /// <param name="chargeBacklist">记账回单返回流水List</param>
        /// <returns></returns>
        public QueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, string kce = "", string spdetails = "", string chargeBacklist = "")
        {
            //兼容更正发
            return this.PostDZFPBillInfoCxfServerKp(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, DBID, 0, kce, spdetails, chargeBacklist);
        } 
    }
}
