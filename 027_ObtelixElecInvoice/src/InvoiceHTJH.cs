/*
 * Issues, voids and looks up tax invoices for charge records by talking to an external invoice
 * service, with one path for paper invoices, one for XML electronic invoices and a JSON path for
 * invoices whose DZTaxType is above 3. Each issuing method loads the seller's tax settings through
 * t.GetHouseTaxSetting or t.GetHouseTaxSetting2 and reads detail rows from the stored procedure
 * Charge_Bill_DisplayForDZFP. It adds up signed totals, builds an XML or JSON request and logs it
 * through both dbLog and t.InsertSystemLog. It then saves a pending record with t.SaveDzBillInfo
 * and t.SaveBillDetail before posting with DoHttpPost.DoPost. A success reply is saved again as
 * issued, while a rejection goes to t.DoFailDzBill. The public fields hold buyer data and the
 * original invoice code and number (YFPDM, YFPHM); a non-empty YFPHM turns every positive amount
 * negative, so the same methods issue red (reversing) invoices. The nested classes are the JSON
 * shapes sent to and read from the service.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Text;
using System.Xml;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Each instance carries one buyer's details for one issuing or reversing call. The constructor
    /// chosen decides which fields are filled, and the issuing methods read these fields directly
    /// instead of taking them as arguments.
    /// </summary>
    public class InvoiceHTJH
    {       
        //客户納税人识别号 
        public string CustomerTaxCode;
        //客户地址电话
        public string CustomerAddressPhone;
        //客户银行账号
        public string CustomerBankAccount;
        //備注
        public string BillRemark;
        //手机号
        public string MobilePhone;
        //需要作负数发票的正数发票號碼
        public string YFPHM;
        //需要作负数发票的正数发票代码
        public string YFPDM;
        //开票人
        public string KPRUserName;
        /// <summary>
        /// FHRUserName and SKRUserName feed the reviewer and payee fields of outgoing requests.
        /// When either is empty, the issuing code falls back to SystemUsers.UserName, and to
        /// "admin" when that is also empty.
        /// </summary>
        public string FHRUserName;
        public string SKRUserName;
        /// <summary>
        /// Read only by RedApply. When it is 1, the red application sends the original code and
        /// number as yfpdm and yfphm and clears yqdfphm; any other value sends YFPHM as yqdfphm.
        /// </summary>
        public int CheckQDDzTaxType;
        /// <summary>
        /// Filled from a system parameter by the first three constructors; the two red-invoice
        /// constructors leave it at this initial empty string.
        /// </summary>
        public string skMessage = "";
        //邮箱
        public string Email = "";
        //setting参数
        public InvoiceHTJH()
        {
            // Parameterless constructor. It sets the buyer and original-invoice strings to empty
            // so later string comparisons and concatenation see "" instead of null. KPRUserName,
            // FHRUserName and SKRUserName stay null, which the issuing code handles through
            // CNullToStr before falling back to the current user.
            YFPHM = "";
            YFPDM = "";
            CustomerTaxCode = "";
            CustomerAddressPhone = "";
            CustomerBankAccount = "";
            BillRemark = "";
            MobilePhone = "";
            // conn is an instance field whose initializer runs before any constructor body, so it
            // is already created when it is passed here.
            SystemParamValue baseSpv = new SystemParamValue();
            skMessage =baseSpv.getParamValue (conn,"3035200655", "1");
        }

        //setting参数
        public InvoiceHTJH(string TaxCode, string AddressPhone, string BankAccount, string Remark,string kPRUserName,string fHRUserName,string sKRUserName,string mobilePhone)
        {
            // Constructor for a normal (positive) invoice with buyer details and the three
            // operator names. YFPHM and YFPDM are forced empty, so no amount is negated later.
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = Remark;
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
            // Same parameter read as the parameterless constructor. Email keeps its initial empty
            // string in this overload.
            SystemParamValue baseSpv = new SystemParamValue();
            skMessage = baseSpv.getParamValue(conn,"3035200655", "1");
        }

        //setting参数
        public InvoiceHTJH(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone, string email)
        {
            // Same as the previous overload, plus the buyer email that only PostQDZFPBillInfo
            // sends (as gmfEmail).
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = Remark;
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
            SystemParamValue baseSpv = new SystemParamValue();
            skMessage = baseSpv.getParamValue(conn, "3035200655", "1");
            // Set after the parameter read, so the email is stored even though that read comes
            // first.
            Email = email;
        }
        //setting参数
        public InvoiceHTJH(string yFPHM,string yFPDM, string TaxCode, string AddressPhone, string BankAccount)
        {
            // Constructor for a red (reversing) invoice. The non-empty yFPHM makes every issuing
            // path negate positive BillFund values and set the red-invoice type. MobilePhone and
            // the operator names stay null, and skMessage keeps its empty initial value.
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = "";
        }
        //setting参数
        public InvoiceHTJH(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount, int checkQDDzTaxType)
        {
            // Red-invoice constructor that also sets CheckQDDzTaxType, which only RedApply reads
            // to choose which original-invoice fields it sends.
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = "";
            // Stored as given; RedApply compares it to 1 after passing it through CNullToInt.
            CheckQDDzTaxType = checkQDDzTaxType ;
        }
        /*********打印的信息**********/
        public string PrintInfo(string billUsedID)
        {
            //开票员
            string KPY = t.GetBW_BillCode(SystemUsers.UserID);
            // PrintInfo loads the stored invoice record for billUsedID and returns a JSON string
            // for a print preview request; it does not post anything itself. The code and number
            // come from the record, and the terminal code comes from the user, the record or a
            // system parameter.
            HouseTaxInfo pPhti = new HouseTaxInfo();
            // billUsedID arrives as a string and is converted with CNullToInt64 before the lookup.
            pPhti = t.GetHouseTaxSetting(PublicFuction.CNullToInt64(billUsedID)) ;
            //发票编码
            string fpBM = pPhti.BillCode;
            //发票号码
            string fpHM = pPhti.BillNum;
            //发票金额
            string fpJE = pPhti.BillFund.ToString();
            //新开票地址
            SystemParamValue spv = new SystemParamValue();
            string url = spv.getParamValue("3035200605", "5");
            string fpURL = PublicFuction.CNullToStr(pPhti.dzfpURL);
            if (!string.IsNullOrEmpty(fpURL))
            {
                url = fpURL;
            }
            //服务器地址
            string ServerIp = spv.getParamValue("3035200605", "2");
            //虚拟受控区唯一标识
            string xnsk = spv.getParamValue("3035200605", "3");
            // The address is the server value and the unit identifier joined with a colon, for
            // example "host" and "7" give "host:7".
            string skdz = ServerIp + ":" + xnsk;
            //发票类型代码
            string fplxdm = "026";
            // DZTaxType 2 maps to "007", 3 maps to "004", and any other value keeps "026". The
            // same mapping appears in CancelInvoice.
            int DZTaxType = pPhti.DZTaxType;
            if (DZTaxType == 2)
                fplxdm = "007";
            if (DZTaxType == 3)
                fplxdm = "004";
            // Sent as dyfwjym in the JSON below.
            string PreviewHTMLBillID = spv.getParamValue("3035200605","17");

            // The terminal code falls back in three steps: the current user's code from
            // t.GetBW_BillCode, then the record's InvoiceTerminalCode, then a system parameter.
            // The same chain is used in CancelInvoice and in the paper path.
            if (string.IsNullOrEmpty(KPY))
            {
                KPY = pPhti.InvoiceTerminalCode;
            }

            //开票终端，XMGL-2991，增加系统参数
            if(string.IsNullOrEmpty(KPY))
            {
                KPY = spv.getParamValue("3035200605", "18");
            }
            // The JSON is built by plain concatenation, so the values go in exactly as read.
            // Preview is fixed at 1 and d_flag and qdbz at 0.
            string json = "{\"Jklx\":\"1\",\"dyfwjym\":\"" + PreviewHTMLBillID + "\",\"Kpzddm\":\"" + KPY + "\",\"fplxdm\":\"" + fplxdm + "\",\"fpdm\":\"" + fpBM
                + "\",\"fphm\":\"" + fpHM + "\",\"cx_skdz\":\"" + skdz + "\",\"Preview\":1,\"d_flag\":0,\"qdbz\":0}";
            return json;
        }

        /// <summary>
        /// Overload without IsAlipayCharge. It forwards with IsAlipayCharge 0, so the Alipay remark
        /// branch in the main method never applies to callers of this overload.
        /// </summary>
        public DZFPResponse PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int InvType, string TZDBH,string spdetails="",string reasonType="")
        {
           // The literal 0 lands in the IsAlipayCharge slot of the eleven-parameter overload,
           // which is the only one whose eighth parameter is an int.
           return PostDZFPBillInfoCxfServerKp( FPQQLSH,  billTitle,  paymentIDs,  preIDs,  SessionID,  DBID,  0,  InvType,  TZDBH,spdetails,reasonType);
        }

        /********************收费-作废**************************/
        public string CancelInvoice(long BillUsedID)
        {
            //作废
            try
            {
                // Records whose DZTaxType is above 3 use the JSON service, which only accepts a
                // red reversal. The method returns a message saying so without contacting the
                // service.
                int dzTaxType = GetDzTaxType(BillUsedID);
                if(dzTaxType >3)
                {
                    return "全电发票只能红冲不能作废";
                }
                HouseTaxInfo pPhti = new HouseTaxInfo();
                // Loads the stored invoice record; its BillCode, BillNum, NotTaxAmount and
                // optional dzfpURL drive the request.
                pPhti = t.GetHouseTaxSetting(BillUsedID) ;
                //开票员
                string KPY = t.GetBW_BillCode(SystemUsers.UserID);
                //系统参数表 
                SystemParamValue self = new SystemParamValue();
                string url = self.getParamValue("3035200605", "5");
                // A per-record dzfpURL replaces the service address from the system parameter when
                // it is not empty.
                string fpURL = PublicFuction.CNullToStr(pPhti.dzfpURL);
                if (!string.IsNullOrEmpty(fpURL))
                {
                    url = fpURL;
                }

                if (string.IsNullOrEmpty(KPY))
                {
                    KPY = pPhti.InvoiceTerminalCode;
                }
                //开票终端，XMGL-2991，增加系统参数
                if (string.IsNullOrEmpty(KPY))
                {
                    KPY = self.getParamValue("3035200605", "18");
                }
                //纸质电子发票
                string fplxdm = "026";
                // Same DZTaxType to fplxdm mapping as in PrintInfo: 2 gives "007", 3 gives "004",
                // anything else "026".
                int DZTaxType = pPhti.DZTaxType;
                if (DZTaxType == 2)
                    fplxdm = "007";
                if (DZTaxType == 3)
                    fplxdm = "004";
                StringBuilder _StringBuilder = new StringBuilder();
                // The void request has business id 10009. zflx is fixed at 1 and hjje carries the
                // record's pre-tax amount.
                _StringBuilder.Append("<?xml version=\"1.0\" encoding=\"gbk\"?>");
                _StringBuilder.Append("<business comment=\"发票作废\" id=\"10009\">");
                _StringBuilder.Append("<body yylxdm=\"1\">");
                _StringBuilder.Append("<kpzdbs>" + KPY + "</kpzdbs>"); //开票终端标识
                _StringBuilder.Append("<fplxdm>" + fplxdm + "</fplxdm>");
                _StringBuilder.Append("<zflx>1</zflx>");
                _StringBuilder.Append("<fpdm>" + pPhti.BillCode + "</fpdm>");
                _StringBuilder.Append("<fphm>" + pPhti.BillNum + "</fphm>");
                _StringBuilder.Append("<hjje>" + pPhti.NotTaxAmount + "</hjje>");
                // Only the user name is escaped with XmlText; the terminal code, code, number and
                // amount are inserted as they are.
                _StringBuilder.Append("<zfr>" + XmlText(SystemUsers.UserName) + "</zfr>");
                _StringBuilder.Append("</body>");
                _StringBuilder.Append("</business>");
                string _PoxmlFP = _StringBuilder.ToString();
                // The request is wrapped twice. The inner XML is base64-encoded by
                // t.ToBase64String, placed in the generic command envelope, logged, and then the
                // whole envelope is base64-encoded again before posting.
                string xml = t.ToBase64String(_PoxmlFP);
                string order = getCommonCommandDatagram(xml);
                dbLog.LogMessage("发票作废请求:" + order);
                t.InsertSystemLog("发票作废请求:" + order);
                // The body of the HTTP post is this outer base64 text, sent with content type
                // text/xml.
                string base64 = t.ToBase64String(order);
                string _Response = DoHttpPost.DoPost(base64, url, "text/xml");//调用发票接口
                // The reply is itself base64 and is decoded before parsing. A reply that is not
                // valid base64 or XML throws, and the catch below returns the exception message.
                string temp = t.FromBase64String(_Response);
                dbLog.LogMessage("发票作废返回:" + temp);
                t.InsertSystemLog("发票作废返回:" + temp);
                XmlDocument _XmlDocument = new XmlDocument();
                // Setting XmlResolver to null stops LoadXml from fetching DTDs or external
                // entities named in the reply. The same setting is used at every parse in this
                // class.
                _XmlDocument.XmlResolver = null;
                _XmlDocument.LoadXml(temp);
                // The reply must contain body/returncode under the root. If either node is
                // missing, SelectSingleNode returns null and the next call throws, which ends in
                // the catch below.
                string code = _XmlDocument.DocumentElement.SelectSingleNode("body").SelectSingleNode("returncode").InnerText;
                if (code == "0")
                {
                    return "200";
                }
                else
                {
                    // On a non-zero returncode the caller gets the service's returnmsg text.
                    // Success is the literal string "200", so callers must compare to that value
                    // rather than to an empty string.
                    return _XmlDocument.DocumentElement.SelectSingleNode("body").SelectSingleNode("returnmsg").InnerText;
                }
            }
            catch (Exception e)
            {
                // Every failure, including network and parse errors, comes back as a message
                // string instead of an exception.
                return e.Message;
            }
        }

        /// <summary>
        /// Wraps an already base64-encoded payload in the generic command envelope (id SKPCOMMAND).
        /// The payload goes into FPXML unescaped, which works because base64 text holds no
        /// XML-special characters.
        /// </summary>
        private string getCommonCommandDatagram( string value)
        {
            StringBuilder _StringBuilder = new StringBuilder();
            _StringBuilder.Append("<?xml version=\"1.0\" encoding=\"gbk\"?>");
            _StringBuilder.Append("<business comment=\"税控盘通用指令\" id=\"SKPCOMMAND\">");
            _StringBuilder.Append("<body yylxdm=\"1\">");
            _StringBuilder.Append("<input>");
            // value is expected to be base64 text; passing raw XML here would nest markup inside
            // FPXML.
            _StringBuilder.Append("<FPXML>" + value + "</FPXML>");
            _StringBuilder.Append("</input>");
            _StringBuilder.Append("</body>");
            _StringBuilder.Append("</business>");
            return _StringBuilder.ToString();
        }

        //XML元素文本转义
        private static string XmlText(string value)
        {
            // Escapes text for use inside an XML element: SecurityElement.Escape turns &, <, >, "
            // and ' into entities, so "a&b" becomes "a&amp;b". The value first passes through
            // PublicFuction.CNullToStr.
            return SecurityElement.Escape(PublicFuction.CNullToStr(value));
        }

        //CDATA内容拆分结束标记
        private static string CDataText(string value)
        {
            // Keeps a value from closing a CDATA section early. "x]]>y" becomes
            // "x]]]]><![CDATA[>y", which ends the first section after "]]" and opens a new one
            // holding ">y", so a parser reads back "x]]>y".
            return PublicFuction.CNullToStr(value).Replace("]]>", "]]]]><![CDATA[>");
        }

        /// <summary> 
        /// 用指定的编码将字符串编码 
        /// </summary> 
        /// <param name="encode">编码对象</param> 
        /// <param name="source">将要编码的字符串</param> 
        /// <returns></returns> 
        public static string EncodeBase64(Encoding encode, string source)
        {
            string result = "";
            // The bytes are computed before the try block, so only the Convert call is covered by
            // the fallback that returns the source unchanged. With UTF-8, "ab" gives the bytes
            // 0x61 0x62 and the result "YWI=".
            byte[] bytes = encode.GetBytes(source);
            try
            {
                result = Convert.ToBase64String(bytes);
            }
            catch
            {
                // On a conversion failure the caller gets the original text, so the result is not
                // always base64.
                result = source;
            }
            return result;
        }

        /// <summary> 
        /// 用UTF-8将字符串编码 
        /// </summary> 
        /// <param name="source">要编码的字符串</param> 
        /// <returns></returns> 
        public static string EncodeBase64(string source)
        {
            // UTF-8 overload; the issuing methods use it to log a base64 copy of the outgoing
            // envelope.
            return EncodeBase64(Encoding.UTF8, source);
        }

        /********************纸质发票开票*********************/
        public DZFPResponse PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int IsAlipayCharge, int InvType, string TZDBH, string spdetails="",string reasonType="")
        {
            // Main entry for non-electronic invoices. InvType 0 is treated as 1, and 1 goes to the
            // XML electronic path PostDZFPBillInfo. For any other value a paper invoice request is
            // built here: 2 and unknown types use "007" and 3 uses "004". The flow is load
            // settings, run the detail procedure, build the inner XML, wrap it, save a pending
            // record, post, then save as issued or mark it failed.
            string FPZL = "007";
            // This must run before the InvType == 1 test, so a caller passing 0 is sent to the
            // electronic path.
            if (InvType == 0)
                InvType = 1;

            if (InvType == 2)
            {
                FPZL = "007";
            }

            // InvType 3 is the only value that changes FPZL from its "007" default. FPZL is also
            // reused as yfplx for red paper invoices.
            if (InvType == 3)
            {
                FPZL = "004";
            }
            //电子发票走电子发票开具流程
            if (InvType == 1)
            {
                // The electronic path ignores TZDBH and spdetails; only reasonType is passed on.
                return PostDZFPBillInfo(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, DBID, IsAlipayCharge, InvType,reasonType);
            }
            else
            {
                List<BillDetail> DetailList = new List<BillDetail>();
                //返回函数类字符串
                string _Response = string.Empty;

                //返回发票信息
                DZFPResponse DZFPResponse = new DZFPResponse();
                //纳税人信息
                HouseTaxInfo pPhti = new HouseTaxInfo();


                //获取房屋纳税人信息，20150623 不再从客户表获取
                if (PublicFuction.CNullToStr(paymentIDs)=="")
                {
                    // With no payment IDs, the tax settings are found through the prepayment IDs
                    // instead; DBID selects which database the helper reads.
                    pPhti = t.GetHouseTaxSetting2(preIDs,DBID);
                }
                else
                {
                    pPhti = t.GetHouseTaxSetting(paymentIDs,DBID);
                }
             
                //系统参数表 
                SystemParamValue spv = new SystemParamValue();

                //服务器地址
                string url = spv.getParamValue("3035200605", "5");
                // A non-empty dzfpURL on the loaded settings replaces the parameter URL, so
                // different sellers can post to different servers.
                string fpURL = PublicFuction.CNullToStr(pPhti.dzfpURL);
                if (!string.IsNullOrEmpty(fpURL))
                {
                    url = fpURL;
                }

                //开票终端
                string KPY = t.GetBW_BillCode(SystemUsers.UserID);
                // Same three-step terminal code fallback as PrintInfo: user code, then the
                // settings' terminal code, then a system parameter.
                if (string.IsNullOrEmpty(KPY))
                {
                    KPY = pPhti.InvoiceTerminalCode;
                }
                if (string.IsNullOrEmpty(KPY))
                {
                    KPY = spv.getParamValue("3035200605", "18");
                }

                //发票项目说明格式
                string XMSMFormat = PublicFuction.CNullToStr(spv.getParamValue("303534090", "1"));

                //是否电子发票开票时显示HTML
                int IsPreviewHTMLBill = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "19"));
                //开票方式（1：按计费周期开票，0：按收费项目开票）
                int KPFS = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "26"));

                //正负发票标志
                int isZF = 1;
                //备注信息
                string BZRemark = "";

                //总税额
                decimal JE = 0;
                //总金额
                decimal SE = 0;
                // XH adds NotTaxAmount and TaxAmount per row, so XH always equals SE plus JE. For
                // example a row with 100.00 before tax and 6.00 tax gives SE 100.00, JE 6.00 and
                // XH 106.00.
                decimal XH = 0;

                //开票类型
                string kplx = "0";
                //发票项目说明
                string fpxmsm = "";

                // Any exception in the build, save or post is caught below and thrown again as a
                // new Exception carrying only the message.
                try
                {
                    DataTable dtMX = new DataTable();
                    ReturnCode nrc = new ReturnCode();
                    ParameterList paripa = new ParameterList();
                    paripa.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                    paripa.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                    paripa.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                    paripa.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
                    paripa.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                    // A DBID above 1 runs the procedure on a separate database whose encrypted
                    // connection string comes from t.SubConnStringRouteByDBID and is decrypted
                    // here. DBID 0 or 1 uses the default connection inside DataSource.
                    if (DBID > 1)
                    {
                        string connstr = t.SubConnStringRouteByDBID(DBID);

                        // The procedure receives payment IDs, prepayment IDs, the session ID,
                        // spdetails and the current user ID. The paper path is the only one that
                        // passes @spdetails.
                        SqlConnection connection = new SqlConnection(PublicFuction.Decrypt(connstr));
                        nrc = DataSource.RunProc(connection, "Charge_Bill_DisplayForDZFP", paripa, dtMX);
                    }
                    else
                    {
                        nrc = DataSource.RunProc("Charge_Bill_DisplayForDZFP", paripa, dtMX);
                    }

                    // When the procedure reports a code of 0 or less, nothing is built or posted,
                    // and the method returns a DZFPResponse with its default field values.
                    if (nrc.Code > 0)
                    {
                        // _IsShowCalc is read once per call and decides whether the charge period
                        // is appended to each item name.
                        int _IsShowCalc = t.IsShowCalc2();

                        StringBuilder _StringBuilder = new StringBuilder();
                        _StringBuilder.Append("<?xml version=\"1.0\" encoding=\"gbk\"?>");
                        _StringBuilder.Append("<business comment=\"发票开具\" id=\"FPKJ\">");
                        _StringBuilder.Append("<body yylxdm=\"1\">");
                        _StringBuilder.Append("<input>");
                        _StringBuilder.Append("<kpzdbs>" + KPY + "</kpzdbs>");
                        _StringBuilder.Append("<fplxdm>" + FPZL + "</fplxdm>");
                        _StringBuilder.Append("<fpqqlsh>" + FPQQLSH + "</fpqqlsh>");
                        // {0} is a placeholder because the invoice type is only known after the
                        // loop has seen every amount. It is replaced with kplx after the XML is
                        // finished.
                        _StringBuilder.Append("<kplx>{0}</kplx>");
                        _StringBuilder.Append("<tspz>00</tspz>");
                        _StringBuilder.Append("<xhdwsbh>" + pPhti.TaxNo + "</xhdwsbh>");
                        // Seller values from the settings go into CDATA as they are, while buyer
                        // values below go through CDataText so a "]]>" inside them cannot end the
                        // section.
                        _StringBuilder.Append("<xhdwmc><![CDATA[" + pPhti.CompanyName + "]]></xhdwmc>");
                        _StringBuilder.Append("<xhdwdzdh><![CDATA[" + pPhti.Address + pPhti.LinkPhone + "]]></xhdwdzdh>");
                        _StringBuilder.Append("<xhdwyhzh><![CDATA[" + pPhti.BankName + pPhti.BankNo + "]]></xhdwyhzh>");
                        _StringBuilder.Append("<ghdwsbh>" + XmlText(CustomerTaxCode) + "</ghdwsbh>");
                        // billTitle is the buyer name on the invoice.
                        _StringBuilder.Append("<ghdwmc><![CDATA[" + CDataText(billTitle) + "]]></ghdwmc>");
                        _StringBuilder.Append("<ghdwdzdh><![CDATA[" + CDataText(CustomerAddressPhone) + "]]></ghdwdzdh>");
                        _StringBuilder.Append("<ghdwyhzh><![CDATA[" + CDataText(CustomerBankAccount) + "]]></ghdwyhzh>");
                        _StringBuilder.Append("<hsslbs>0</hsslbs>");

                        #region "房产明细"
                        // With no rows, no fyxm element is written, but the header and zero totals
                        // are still posted.
                        if (dtMX != null && dtMX.Rows.Count > 0)
                        {
                            // The count attribute equals the number of detail rows, matching the
                            // group elements written in the loop.
                            _StringBuilder.Append("<fyxm count=\"" + dtMX.Rows.Count + "\">");
                            //明细表

                            for (int cur = 0; cur < dtMX.Rows.Count; cur++)
                            {
                                // For a red invoice (YFPHM set) a positive BillFund is made
                                // negative. For example 50.00 with YFPHM "1234" becomes -50.00,
                                // which sets isZF to -1 and kplx to "1".
                                decimal jfje = PublicFuction.CNullToDec(dtMX.Rows[cur]["BillFund"]);
                                if (jfje > 0)
                                {
                                    if (PublicFuction.CNullToStr(YFPHM) != "")
                                    {
                                        jfje = 0 - jfje;
                                    }
                                }
                                // isZF is never reset inside the loop. Once any row is negative,
                                // that row and every later row are multiplied by -1 in the totals
                                // and details.
                                if (jfje < 0)
                                {
                                    isZF = -1;
                                    kplx = "1";
                                }
                                //周期数
                                decimal _zqs = 1;
                                //单位
                                string dw = "";
                                //按照计费周期开票
                                if (IsPreviewHTMLBill == 1)
                                {
                                    // Only when this parameter is 1 does the quantity come from
                                    // PeriodCnt; otherwise it stays 1. The quantity is later a
                                    // divisor, so a PeriodCnt of 0 makes the unit price division
                                    // throw, and the call fails through the outer catch.
                                    _zqs = PublicFuction.CNullToDec(dtMX.Rows[cur]["PeriodCnt"]);
                                    dw = PublicFuction.CNullToStr(dtMX.Rows[cur]["PriceUnit"]);
                                }


                                // The item name is the charge name followed by the period text. It
                                // is cut back to the bare name when period display is off or when
                                // CalcDate is "-".
                                string fpspmc = PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"]) + PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]);
                                string ggxh = "";
                                //不显示计费周期
                                if (_IsShowCalc == 0)
                                {
                                    fpspmc = PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"]);
                                }

                                //计费周期为空
                                string CalcDateStr = PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]);
                                // A CalcDate of "-" marks a row with no period: the name keeps
                                // only the charge name, and the company-specific spec rule below
                                // is skipped.
                                if (PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]) == "-")
                                {
                                    CalcDateStr = "";
                                    fpspmc = PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"]);
                                }
                                else
                                {
                                    // For one specific company ID, with period display off, the
                                    // period text goes into the spec field (ggxh) instead of the
                                    // name.
                                    if (SystemCompany.Company.CompanyID == 45)
                                    {
                                        if (_IsShowCalc == 0)
                                        {
                                            ggxh = PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]);
                                        }
                                    }
                                }
                                //规格型号
                                if (PublicFuction.CNullToStr(dtMX.Rows[cur]["GGXH"]) != "")
                                {
                                    // A non-empty GGXH column always overrides any spec value set
                                    // above.
                                    ggxh = PublicFuction.CNullToStr(dtMX.Rows[cur]["GGXH"]);
                                }
                               
                                // Each row starts from the same template read from a system
                                // parameter. The bracketed placeholders in it are replaced with
                                // row values to build the description used for the remark.
                                string fpxmsm2 = XMSMFormat;
                                //显示水电的度数
                                if (PublicFuction.CNullToDec(dtMX.Rows[cur]["UseDegrees"]) > 0)
                                {
                                    // Meter readings are written only when UseDegrees is positive.
                                    // For example readings 12.5 and 20 with 7.5 used give
                                    // "上期读数:12.50,本期读数:20.00,使用度数:7.50".
                                    string _sdds = "上期读数:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["LastReadDegree"]).ToString("0.00")
                                        + ",本期读数:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["CurrentReadDegree"]).ToString("0.00")
                                        + ",使用度数:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["UseDegrees"]).ToString("0.00");

                                    fpxmsm2 = fpxmsm2.Replace ("[仪表读数]", _sdds);
                                }
                                else
                                {
                                    // Without readings, the placeholder is removed together with
                                    // one neighbouring comma so the template does not keep an
                                    // empty field. A leading comma is tried first, then a trailing
                                    // one.
                                    if (fpxmsm2.Contains(",[仪表读数]"))
                                    {
                                        fpxmsm2 = fpxmsm2.Replace(",[仪表读数]", ""); 
                                    }
                                    else
                                    {
                                        fpxmsm2 = fpxmsm2.Replace("[仪表读数],", "");
                                    }
                                }

                                //如果是按照费项开票，则显示周期
                                //显示为ChargeItem
                                if (t.IsShowCalc(PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItem"])) == 1 && !fpxmsm2.Contains("[计费周期]"))
                                {
                                    // When t.IsShowCalc returns 1 for the charge item and the
                                    // template has no separate period placeholder, the period is
                                    // appended to the charge name so it still appears once.
                                    fpxmsm2 = fpxmsm2.Replace("[收费项目]", PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"])
                                        + PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]));
                                }
                                else
                                {
                                    fpxmsm2 = fpxmsm2.Replace("[收费项目]", PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"]));
                                }
                                fpxmsm2 = fpxmsm2.Replace("[计费周期]", PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]));
                                fpxmsm2 = fpxmsm2.Replace("[单价]", "单价:" + PublicFuction.CNullToStr(dtMX.Rows[cur]["Price"]));
                                fpxmsm2 = fpxmsm2.Replace("[面积/用量]", "面积/用量:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["Amount"]).ToString("0.00"));
                                fpxmsm2 = fpxmsm2.Replace("[面积]", "面积:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["Amount"]).ToString("0.00"));
                                fpxmsm2 = fpxmsm2.Replace("[金额]", "金额:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["BillFund"]).ToString("0.00"));

                                // The house name placeholder is removed with its comma from every
                                // row after the first. This keeps only one placeholder, which the
                                // Alipay remark branch later swaps for the house list.
                                if (cur > 0)
                                {
                                    fpxmsm2 = fpxmsm2.Replace("[房产全称],", "");
                                }


                                //累计发票项目说明
                                fpxmsm = fpxmsm + fpxmsm2 + ";";

                                //合计
                                SE = SE + (PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"])) * isZF;
                                JE = JE + (PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"])) * isZF;
                                XH = XH + (PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) + PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"])) * isZF;
                                //作废用
                                BillDetail _BillDetail = new BillDetail();
                                _BillDetail.GoodsTaxNo = PublicFuction.CNullToStr(dtMX.Rows[cur]["GoodsTaxNo"]);
                                _BillDetail.SPMC = fpspmc;
                                // XMDJ is the pre-tax unit price: NotTaxAmount divided by the
                                // quantity and rounded to 6 decimals. For example 300 over 3
                                // periods gives "100.000000".
                                _BillDetail.XMDJ = Math.Round(PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) / _zqs, 6).ToString("0.000000");
                                // The quantity carries the sign, so a red row with 3 periods gives
                                // "-3" while the unit price stays positive.
                                _BillDetail.XMSL = (_zqs * isZF).ToString();
                                _BillDetail.NotTaxAmount = PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) * isZF;
                                _BillDetail.TaxAmount = PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"]) * isZF;
                                _BillDetail.TaxRate = PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxRate"]);

                                DetailList.Add(_BillDetail);

                                //获取增值税税率
                                string _TaxRate = (PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxRate"]) / 100).ToString("0.00");
                                string xmje = ((PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) + PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"])) * isZF).ToString("0.00");
                                decimal jshj = PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) + PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"]);
                                // se holds the signed pre-tax amount and jshj2 the signed tax.
                                // They are written into the je and se elements below, so the
                                // variable names do not match the element names.
                                string se = (PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) * isZF).ToString("0.00");
                                string jshj2 = (PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"]) * isZF).ToString("0.00");

                                string fphxz = "0";
                                string exInfo = "";
                                string lslbs = "";

                                //特殊优惠政策不含税免税增值税发票或特殊政策增值税普通发票
                                if (PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxRate"]) == 0)
                                {
                                    // Only zero-rate rows fill the preferential-policy flag, the
                                    // policy text and the zero-rate kind from TaxPre, TaxPreCon
                                    // and Lslbs; other rows send "0" and empty values.
                                    fphxz = PublicFuction.CNullToInt(dtMX.Rows[cur]["TaxPre"]).ToString();
                                    exInfo = PublicFuction.CNullToStr(dtMX.Rows[cur]["TaxPreCon"]);
                                    lslbs = PublicFuction.CNullToInt(dtMX.Rows[cur]["Lslbs"]).ToString();
                                }

                                // Group numbers start at 1, while the JSON paths number rows from
                                // 0.
                                _StringBuilder.Append("<group xh=\"" + (cur + 1) + "\">");
                                _StringBuilder.Append("<fphxz>0</fphxz>");
                                // The paper item name is the bare charge name, escaped for CDATA.
                                // The computed fpspmc goes only into the saved detail record.
                                _StringBuilder.Append("<spmc><![CDATA[" + CDataText(PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"])) + "]]></spmc>");
                                _StringBuilder.Append("<spsm></spsm>");
                                _StringBuilder.Append("<ggxh>" + XmlText(ggxh) + "</ggxh>");
                                _StringBuilder.Append("<dw><![CDATA[]]></dw>");
                                // With KPFS 0 each line carries a quantity and unit price. With
                                // KPFS 1 both are sent empty and only the line amount and tax are
                                // given.
                                if (KPFS == 0)
                                {
                                    _StringBuilder.Append("<spsl>" + _BillDetail.XMSL + "</spsl>");
                                    _StringBuilder.Append("<dj>" + _BillDetail.XMDJ + "</dj>");
                                }
                                else
                                {
                                    _StringBuilder.Append("<spsl></spsl>");
                                    _StringBuilder.Append("<dj></dj>");
                                }
                                _StringBuilder.Append("<je>" + se + "</je>");
                                _StringBuilder.Append("<kcje></kcje>");
                                _StringBuilder.Append("<sl>" + _TaxRate + "</sl>");
                                _StringBuilder.Append("<se>" + jshj2 + "</se>");
                                _StringBuilder.Append("<hsbz>0</hsbz>");
                                _StringBuilder.Append("<spbm>" + PublicFuction.CNullToStr(dtMX.Rows[cur]["GoodsTaxNo"]) + "</spbm>");
                                _StringBuilder.Append("<zxbm></zxbm>");
                                _StringBuilder.Append("<yhzcbs>" + fphxz + "</yhzcbs>");
                                _StringBuilder.Append("<lslbs>" + lslbs + "</lslbs>");
                                _StringBuilder.Append("<zzstsgl>" + exInfo + "</zzstsgl>");
                                _StringBuilder.Append("</group>");
                            }
                            _StringBuilder.Append("</fyxm>");
                        }
                        #endregion

                        //从明细里面取备注
                        //加个判断:备注等于空且托收方式是支付宝
                        if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(BillRemark) == "" && IsAlipayCharge == 1)
                        {
                            if (fpxmsm != "")
                            {
                                // The trailing ";" added after the last description is dropped.
                                // For example "A;B;" becomes "A;B".
                                BZRemark = fpxmsm.Substring(0, fpxmsm.Length - 1);
                            }
                            //获取 房产名
                            BZRemark = BZRemark.Replace("[房产全称],", t.GetHouseList(paymentIDs,DBID) + ";");
                        }
                        else
                        {
                            // In every other case the remark is the caller's BillRemark, or empty.
                            BZRemark = PublicFuction.CNullToStr(BillRemark);
                        }

                        // A red invoice replaces any remark with the original invoice code and
                        // number, which the service uses to match the reversal.
                        if (isZF == -1)
                        {
                            BZRemark = "对应正数发票代码:" + YFPDM + "号码:" + YFPHM;
                        }
                        //备注长度应<244
                        if (BZRemark.Length > 150)
                        {
                            // The remark is cut to its first 150 characters.
                            BZRemark = BZRemark.Substring(0, 150);
                        }

                        _StringBuilder.Append("<zhsl></zhsl>");
                        // hjje gets the pre-tax total, hjse the tax total and jshj their sum, each
                        // with two decimals and signed for a red invoice.
                        _StringBuilder.Append("<hjje>" + SE.ToString("0.00") + "</hjje>");
                        _StringBuilder.Append("<hjse>" + JE.ToString("0.00") + "</hjse>");
                        _StringBuilder.Append("<jshj>" + XH.ToString("0.00") + "</jshj>");
                        _StringBuilder.Append("<bz>" + XmlText(BZRemark) + "</bz>");

                        //开票人、收款人、复核人
                        string kpr = "";
                        string skr = "";
                        string fhr = "";
                        // For a red invoice at one specific company ID, the three operator names
                        // come from the tax settings. Otherwise each comes from the instance
                        // field, then the current user name, then "admin".
                        if (isZF == -1 && new SystemCompany().CompanyID == 262)
                        {
                            kpr = pPhti.KPRUserName;
                            skr = pPhti.SKRUserName;
                            fhr = pPhti.FHRUserName;
                        }
                        else
                        {
                            kpr = PublicFuction.CNullToStr(KPRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(KPRUserName);
                            skr = PublicFuction.CNullToStr(SKRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(SKRUserName);
                            fhr = PublicFuction.CNullToStr(FHRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(FHRUserName);
                        }
                        _StringBuilder.Append("<skr>" + XmlText(skr) + "</skr>");
                        _StringBuilder.Append("<fhr>" + XmlText(fhr) + "</fhr>");
                        _StringBuilder.Append("<kpr>" + XmlText(kpr) + "</kpr>");
                        _StringBuilder.Append("<zyspmc></zyspmc>");
                        _StringBuilder.Append("<spsm></spsm>");
                        _StringBuilder.Append("<qdbz>0</qdbz>");
                        _StringBuilder.Append("<ssyf></ssyf>");
                        // TZDBH and the original invoice code and number are always sent, escaped;
                        // for a normal invoice the original fields are empty.
                        _StringBuilder.Append("<tzdbh>" + XmlText(TZDBH) + "</tzdbh>");
                        _StringBuilder.Append("<yfpdm>" + XmlText(YFPDM) + "</yfpdm>");
                        _StringBuilder.Append("<yfphm>" + XmlText(YFPHM) + "</yfphm>");
                        // Red paper invoices also need the original invoice type, its issue date
                        // and a reason code; yfplx reuses this call's FPZL and chyydm is fixed at
                        // 2.
                        if (isZF == -1)
                        {
                            //原发票开票日期
                            string ykprq = "";
                            try
                            {
                                // CONVERT style 112 returns the date as yyyymmdd, for example
                                // 20240131, taken from the used record matching both number and
                                // code.
                                string sqlDate = "select CONVERT(varchar(100),UsedDate,112) from Bill_BillUsed with(nolock) where BillNum=@BillNum and BillCode=@BillCode and IsUsed=1";
                                ParameterList datePar = new ParameterList();
                                datePar.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(YFPHM));
                                datePar.addParameter("@BillCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(YFPDM));
                                DataTable dtDate = new DataTable();
                                DataSource.Query(sqlDate, datePar, dtDate);
                                // When no row matches, Rows[0] throws and the catch sends an empty
                                // date instead of failing the whole call.
                                ykprq = PublicFuction.CNullToStr(dtDate.Rows[0][0]);
                            }
                            catch
                            {
                                ykprq = "";
                            }
                            _StringBuilder.Append("<yfplx>" + FPZL + "</yfplx>");
                            _StringBuilder.Append("<ykprq>" + ykprq + "</ykprq>");
                            _StringBuilder.Append("<chyydm>2</chyydm>");
                        }
                        _StringBuilder.Append("</input>");
                        _StringBuilder.Append("</body>");
                        _StringBuilder.Append("</business>");
                        string _PoxmlFP = _StringBuilder.ToString();
                        // The placeholder is filled only after the loop, because kplx becomes "1"
                        // as soon as any row is negative.
                        _PoxmlFP = _PoxmlFP.Replace("<kplx>{0}</kplx>", "<kplx>" + kplx + "</kplx>");
                        dbLog.LogMessage("纸质发票开票请求内层报文:" + url + "?order=" + _PoxmlFP);
                        t.InsertSystemLog("纸质发票开票请求内层报文:" + url + "?order=" + _PoxmlFP);
                        // The inner XML is base64-encoded as UTF-8 here, unlike the electronic
                        // path, which uses t.ToBase64String.
                        string kpxml = EncodeBase64(Encoding.UTF8, _PoxmlFP);

                        // The outer envelope (id FP_PRINTYTH) carries the request serial number as
                        // DJBH and the encoded inner XML as KPXML. Printing and preview are both
                        // off.
                        StringBuilder _OrderBuilder = new StringBuilder();
                        _OrderBuilder.Append("<?xml version=\"1.0\" encoding=\"gbk\"?>");
                        _OrderBuilder.Append("<business comment=\"发票开具打印\" id=\"FP_PRINTYTH\">");
                        _OrderBuilder.Append("<body yylxdm=\"1\">");
                        _OrderBuilder.Append("<input>");
                        _OrderBuilder.Append("<DJBH>" + FPQQLSH + "</DJBH>");
                        _OrderBuilder.Append("<KPXML>" + kpxml + "</KPXML>");
                        _OrderBuilder.Append("<ISPRINT>0</ISPRINT>");
                        _OrderBuilder.Append("<ISPREVIEW>0</ISPREVIEW>");
                        _OrderBuilder.Append("</input>");
                        _OrderBuilder.Append("</body>");
                        _OrderBuilder.Append("</business>");
                        string order = _OrderBuilder.ToString();
                        dbLog.LogMessage("纸质发票开票请求:" + url + "?order=" + order);
                        t.InsertSystemLog("纸质发票开票请求:" + url + "?order=" + order);
                        // A base64 copy of the same envelope is logged next to the plain one.
                        dbLog.LogMessage("纸质发票开票请求:" + url + "?order=" + EncodeBase64(order));
                        t.InsertSystemLog("纸质发票开票请求:" + url + "?order=" + EncodeBase64(order));
                        // The posted body is the envelope encoded once more with t.ToBase64String.
                        string base64 = t.ToBase64String(order);
                        // The record is saved as pending (0, no date) before the post so a failure
                        // reply has an ID to mark. A zero or negative ID stops the call before
                        // anything is sent.
                        long rtnBillUsedID = t.SaveDzBillInfo(pPhti.PrecinctID, paymentIDs, preIDs, SessionID, billTitle,
                            CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, pPhti.TaxNo,
                            "", BZRemark, "", 0, DBID, InvType, fhr, skr, kpr, MobilePhone, "");
                        //插入历史表
                        if (rtnBillUsedID > 0)
                        {
                            t.SaveBillDetail(DetailList, rtnBillUsedID, DBID);
                        }
                        else
                        {
                            // Thrown inside the try, so the caller receives it through the outer
                            // catch as a plain Exception with this message.
                            throw new Exception("纸质发票开票异常，请重新开票");
                        }

                        // If the post itself throws, the pending record stays as saved and the
                        // exception reaches the caller through the outer catch.
                        _Response = DoHttpPost.DoPost(base64, url, "text/xml");//调用发票接口
                        dbLog.LogMessage("纸质发票开票返回:" + _Response);
                        t.InsertSystemLog("纸质发票开票返回:" + _Response);
                        //返回函数字符换
                        string _Poxml = t.FromBase64String(_Response);
                        dbLog.LogMessage("纸质发票开票返回:" + _Poxml);
                        t.InsertSystemLog("纸质发票开票返回:" + _Poxml);
                        // 创建函数对象
                        XmlDocument _XmlDocument = new XmlDocument();
                        _XmlDocument.XmlResolver = null;
                        _XmlDocument.LoadXml(_Poxml);

                        // ReturnCode is set from the service code first. On failure it is
                        // overwritten with 100 below.
                        string code = _XmlDocument.DocumentElement.SelectSingleNode("body").SelectSingleNode("output").SelectSingleNode("returncode").InnerText;
                        DZFPResponse.ReturnCode = PublicFuction.CNullToInt(code);
                        // Only "0" counts as success. The code, number and issue date are read
                        // from body/output, and a missing node there throws into the outer catch.
                        if (code == "0")
                        {
                            string fpdm = _XmlDocument.DocumentElement.SelectSingleNode("body").SelectSingleNode("output").SelectSingleNode("fpdm").InnerText;
                            string fphm = _XmlDocument.DocumentElement.SelectSingleNode("body").SelectSingleNode("output").SelectSingleNode("fphm").InnerText;
                            string kprq = _XmlDocument.DocumentElement.SelectSingleNode("body").SelectSingleNode("output").SelectSingleNode("kprq").InnerText;
                            // The record is saved again with the serial number, status 1 and the
                            // issue date. The returned ID is not checked here.
                            rtnBillUsedID = t.SaveDzBillInfo(pPhti.PrecinctID, paymentIDs, preIDs, SessionID, billTitle,
                                CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH, pPhti.TaxNo,
                                "", BZRemark, kprq, 1, DBID, InvType, fhr, skr, kpr, MobilePhone, "");
                            DZFPResponse.BillCode = fpdm;
                            DZFPResponse.BillNum = fphm;
                            DZFPResponse.BillType = GetBillType(InvType);
                            DZFPResponse.BillDate = kprq;
                        }
                        else
                        {
                            // A rejection sets ReturnCode 100, copies the service message and
                            // marks the saved pending record as failed through t.DoFailDzBill.
                            DZFPResponse.ReturnCode = 100;
                            DZFPResponse.ReturnMsg = _XmlDocument.DocumentElement.SelectSingleNode("body").SelectSingleNode("output").SelectSingleNode("returnmsg").InnerText;
                            t.DoFailDzBill(rtnBillUsedID, DBID, DZFPResponse.ReturnMsg);
                        }
                    }

                }
                catch (Exception e)
                {
                    // Only the message is carried over, so callers get a plain Exception whatever
                    // the original type was.
                    throw new Exception(e.Message);
                }
                // Reached on success, on a service rejection and when the procedure returned no
                // data; callers tell these apart by ReturnCode.
                return DZFPResponse;
            }
        }
        /******************红冲(开红字发票通知单)***********************/
        public string RedApply(HouseTaxInfo houseTaxInfo, string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int IsAlipayCharge, int InvType,string reasonType="", string TZDBH = "")
        {
            //发票系统参数
            SystemParamValue spv = new SystemParamValue();
            //服务器地址
            string url = spv.getParamValue("3035200605", "5");
            // Sends a red-letter application for the JSON service. Detail rows are read like the
            // issuing paths, signed line values go into ApplyMX, and the request goes out as
            // base64 JSON inside a QOutRequest. It returns "" on success and a message otherwise.
            string fpURL = PublicFuction.CNullToStr(houseTaxInfo.dzfpURL);
            if (!string.IsNullOrEmpty(fpURL))
            {
                url = fpURL;
            }
            // JSON services share this fixed path appended to the base address; every QDP-FP
            // service id in this class is posted to it.
            url += "/api/xxgl/v3/tbkp.do";
            //是否电子发票开票时显示HTML
            int IsPreviewHTMLBill = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "19"));
            try
            {
                // Unlike the paper path, no @spdetails parameter is passed here.
                DataTable dtMX = new DataTable();
                ReturnCode nrc = new ReturnCode();
                ParameterList paripa = new ParameterList();
                paripa.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                paripa.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                paripa.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                paripa.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                if (DBID > 1)
                {
                    string connstr = t.SubConnStringRouteByDBID(DBID);

                    SqlConnection connection = new SqlConnection(PublicFuction.Decrypt(connstr));
                    nrc = DataSource.RunProc(connection, "Charge_Bill_DisplayForDZFP", paripa, dtMX);
                }
                else
                {
                    nrc = DataSource.RunProc("Charge_Bill_DisplayForDZFP", paripa, dtMX);
                }
                //正负发票标志
                int isZF = 1;

                //总税额
                decimal JE = 0;
                //总金额
                decimal SE = 0;
                decimal XH = 0;

                // The two no-data messages differ only by the final "！"; both come back as
                // ordinary strings, so the caller treats them as failures.
                if (nrc.Code > 0)
                {
                    List<ApplyMX> list = new List<ApplyMX>();
                    // Empty results return the first message; a procedure code of 0 or less
                    // returns the second.
                    if (dtMX != null && dtMX.Rows.Count > 0)
                    {
                        #region
                        for (int cur = 0; cur < dtMX.Rows.Count; cur++)
                        {
                            DataRow mxRow = dtMX.Rows[cur];
                            // Same sign rule as the issuing paths: a positive BillFund with YFPHM
                            // set is negated, which sets isZF to -1 for this row and later ones.
                            decimal jfje = PublicFuction.CNullToDec(mxRow["BillFund"]);
                            if (jfje > 0)
                            {
                                if (PublicFuction.CNullToStr(YFPHM) != "")
                                {
                                    jfje = 0 - jfje;
                                }
                            }
                            if (jfje < 0)
                            {
                                isZF = -1;
                            }
                            //周期数
                            decimal _zqs = 1;
                            //单位
                            string dw = "";
                            //按照计费周期开票
                            if (IsPreviewHTMLBill == 1)
                            {
                                // Quantity is PeriodCnt when the parameter is 1 and 1 otherwise; a
                                // zero PeriodCnt makes the unit price divisions throw, and the
                                // catch returns the message.
                                _zqs = PublicFuction.CNullToDec(mxRow["PeriodCnt"]);
                                dw = PublicFuction.CNullToStr(mxRow["PriceUnit"]);
                            }

                            string fpxmsm2 = "";

                            //合计
                            SE = SE + (PublicFuction.CNullToDec(mxRow["NotTaxAmount"])) * isZF;
                            JE = JE + (PublicFuction.CNullToDec(mxRow["TaxAmount"])) * isZF;
                            XH = XH + (PublicFuction.CNullToDec(mxRow["NotTaxAmount"]) + PublicFuction.CNullToDec(mxRow["TaxAmount"])) * isZF;

                            //获取增值税税率
                            string _TaxRate = (PublicFuction.CNullToDec(mxRow["TaxRate"]) / 100).ToString("0.00");
                            string xmje = ((PublicFuction.CNullToDec(mxRow["NotTaxAmount"]) + PublicFuction.CNullToDec(mxRow["TaxAmount"])) * isZF).ToString("0.00");
                            decimal jshj = PublicFuction.CNullToDec(mxRow["NotTaxAmount"]) + PublicFuction.CNullToDec(mxRow["TaxAmount"]);
                            // As in the paper path, se is the signed pre-tax amount and jshj2 the
                            // signed tax. They go into bhsje and se of the detail line.
                            string se = (PublicFuction.CNullToDec(mxRow["NotTaxAmount"]) * isZF).ToString("0.00");
                            string jshj2 = (PublicFuction.CNullToDec(mxRow["TaxAmount"]) * isZF).ToString("0.00");
                            ApplyMX applyMX = new ApplyMX();
                            // Line numbers here start at "0".
                            applyMX.djhh = cur.ToString();
                            applyMX.spsl = (_zqs * isZF).ToString();
                            // Unit prices are rounded to two decimals and stay positive while the
                            // quantity carries the sign. For example 106.00 with tax over 1 period
                            // gives hsdj "106.00" with spsl "-1".
                            applyMX.hsdj = Math.Round((PublicFuction.CNullToDec(mxRow["NotTaxAmount"]) + PublicFuction.CNullToDec(mxRow["TaxAmount"])) / _zqs, 2).ToString("0.00");
                            applyMX.hsje = xmje;
                            // bhsdj is the pre-tax price per period; for example 300.00 over 3
                            // periods gives "100.00".
                            applyMX.bhsdj = Math.Round(PublicFuction.CNullToDec(mxRow["NotTaxAmount"]) / _zqs, 2).ToString("0.00");
                            applyMX.bhsje = se;
                            applyMX.se = jshj2;
                            list.Add(applyMX);
                        }
                        // The request uses the new serial number as djbh and the original number
                        // as yqdfphm, with reason code "01" and the seller's terminal code.
                        ApplyRequest req = new ApplyRequest()
                        {
                            djbh = FPQQLSH,
                            yqdfphm = YFPHM,
                            ydjbh = "",
                            hsje = XH.ToString("0.00"),
                            hjje = SE.ToString("0.00"),
                            hjse = JE.ToString("0.00"),
                            chyydm = "01",
                            mxxx = list,
                            kpzddm = houseTaxInfo.InvoiceTerminalCode
                        };
                        // Only a CheckQDDzTaxType of 1 sends the original code and number as
                        // separate fields instead of yqdfphm.
                        if (PublicFuction.CNullToInt(CheckQDDzTaxType) == 1)
                        {
                            req.yqdfphm = "";
                            req.yfpdm = YFPDM;
                            req.yfphm = YFPHM;
                        }
                        #endregion
                        // Property names of ApplyRequest become the JSON keys; unset properties
                        // such as yfpdm are written as null.
                        string requestJson = JsonConvert.SerializeObject(req);
                        dbLog.LogMessage("全电发票红字申请请求内层报文:" + url + "?content=" + requestJson);
                        t.InsertSystemLog("全电发票红字申请请求内层报文:" + url + "?content=" + requestJson);
                        string content = t.ToBase64String(requestJson);
                        // The outer envelope uses the seller's AppID, service id QDP-FP-10006,
                        // signType "3" and an empty signature; the base64 JSON is the content.
                        QOutRequest outRequest = new QOutRequest();
                        outRequest.appid = houseTaxInfo.AppID;
                        outRequest.serviceid = "QDP-FP-10006";
                        outRequest.signType = "3";
                        outRequest.signature = "";
                        outRequest.content = content;
                        // Both branches set the terminal code from the settings, so kpzddm is the
                        // same whatever CheckQDDzTaxType is.
                        if (PublicFuction.CNullToInt(CheckQDDzTaxType) == 1)
                        {
                            outRequest.kpzddm = houseTaxInfo.InvoiceTerminalCode;
                        }
                        else
                        {
                            outRequest.kpzddm = houseTaxInfo.InvoiceTerminalCode;
                        }
                        string order = JsonConvert.SerializeObject(outRequest);
                        dbLog.LogMessage("全电发票红字申请请求:" + url + "?order=" + order);
                        t.InsertSystemLog("全电发票红字申请请求:" + url + "?order=" + order);

                        // Despite the variable name, the posted body is the plain JSON envelope;
                        // only its content field is base64.
                        string base64 = order;
                        string _Response = DoHttpPost.DoPost(base64, url, "application/json");//调用发票接口
                        dbLog.LogMessage("全电发票红字申请返回:" + _Response);
                        t.InsertSystemLog("全电发票红字申请返回:" + _Response);
                        // A reply that is not JSON throws during deserialization and is returned
                        // by the catch as the exception message.
                        QResponse response = JsonConvert.DeserializeObject<QResponse>(_Response);
                        // Code "0" means the application was accepted; PostQDZFPBillInfo treats
                        // the empty return as success.
                        if (response.code == "0")
                        {
                            return "";
                        }
                        else
                        {
                            // The failure text is the service message followed directly by its
                            // renson field, with no separator.
                            return response.message + response.renson;
                        }
                    }
                    else
                        return "没有找到数据！";
                }
                else
                    return "没有找到数据";
            }
            catch (Exception e)
            {
                // Every exception, including a failed post, is returned as its message, which the
                // caller then throws.
                return e.Message;
            }
        }
        /***获取红字申请单结果*/
        //czlx：操作类型  0.查询红字申请单或确认单 1.撤销红字发票信息确认单 2.撤销红字发票信息表（对方已勾选确认） 3.撤销红字发票信息表（对方未勾选确认） 6.确认结果查询

        public string ApplyResultSearch(string FPQQLSH, string elec_ServerIP)
        {
            //电子发票接口
            ApplyResult request = new ApplyResult()
            {
                czlx = "6",
                code = "0",
                message = "申请成功",
                renson = "",
                djbh = FPQQLSH,
                hzfpxxqrdbh = "",
                uuid = ""
            };
            // Posts a result query with czlx "6" and the serial number as djbh straight to
            // elec_ServerIP. Unlike the other JSON calls it uses no QOutRequest envelope and no
            // base64.
            string requestJson = JsonConvert.SerializeObject(request);

            dbLog.LogMessage("红字申请结果输入参数请求:" + elec_ServerIP + "?order=" + requestJson);
            t.InsertSystemLog("红字申请结果输入参数请求:" + elec_ServerIP + "?order=" + requestJson);
            // There is no try block, so a failed post or an unreadable reply propagates to the
            // caller as an exception.
            string _Response = DoHttpPost.DoPost(requestJson, elec_ServerIP, "application/json");
            dbLog.LogMessage("红字申请结果输入参数返回:" + _Response);
            t.InsertSystemLog("红字申请结果输入参数返回:" + _Response);
            QResponse response = JsonConvert.DeserializeObject<QResponse>(_Response);
            // Returns "" when the code is "0"; otherwise only the message, without renson.
            if (response.code == "0")
            {
                return "";
            }
            else
            {
                return response.message;
            }            
        }
        /// <summary>
        /// Sends one JSON query to the service by serviceid and reports only success or failure.
        /// name is used only to label the two log lines, and the content is the caller's JSON in
        /// base64.
        /// </summary>
        public string OuterRed(HouseTaxInfo houseTaxInfo, string json, string elec_ServerIP, string serviceid, string name)
        {
            //电子发票接口
            json = t.ToBase64String(json);
            // kpzddm is not set on this envelope, so it serializes as null.
            QOutRequest outRequest = new QOutRequest();
            outRequest.appid = houseTaxInfo.AppID;
            outRequest.serviceid = serviceid;
            outRequest.signType = "3";
            outRequest.signature = "";
            outRequest.content = json;
            string order = JsonConvert.SerializeObject(outRequest);
            dbLog.LogMessage(name+"请求:" + elec_ServerIP + "?order=" + order);
            t.InsertSystemLog(name + "请求:" + elec_ServerIP + "?order=" + order);
            // Posted as plain JSON; a post failure or non-JSON reply throws to the caller, since
            // this method has no try block.
            string _Response = DoHttpPost.DoPost(order, elec_ServerIP, "application/json");
            dbLog.LogMessage(name +"返回:" + _Response);
            t.InsertSystemLog(name +"返回:" + _Response);
            QResponse response = JsonConvert.DeserializeObject<QResponse>(_Response);
            // "" means code "0"; any other code returns message and renson joined directly.
            if (response.code == "0")
            {
                return "";
            }
            else
            {
                return response.message + response.renson;
            }
        }

        /// <summary>
        /// Like OuterRed, but on success it reads the issued invoice from the reply. The data field
        /// is base64 JSON holding the number, issue date and PDF link, which fill a DZFPResponse.
        /// </summary>
        public DZFPResponse OuterRed2(HouseTaxInfo houseTaxInfo, string json, string elec_ServerIP, string serviceid, string name, int InvType)
        {
            DZFPResponse ret = new DZFPResponse();
            // The caller's JSON is base64-encoded and placed in content; kpzddm is left unset here
            // as well.
            json = t.ToBase64String(json);
            QOutRequest outRequest = new QOutRequest();
            outRequest.appid = houseTaxInfo.AppID;
            outRequest.serviceid = serviceid;
            outRequest.signType = "3";
            outRequest.signature = "";
            outRequest.content = json;
            string order = JsonConvert.SerializeObject(outRequest);
            dbLog.LogMessage(name + "请求:" + elec_ServerIP + "?order=" + order);
            t.InsertSystemLog(name + "请求:" + elec_ServerIP + "?order=" + order);
            string _Response = DoHttpPost.DoPost(order, elec_ServerIP, "application/json");
            dbLog.LogMessage(name + "返回:" + _Response);
            t.InsertSystemLog(name + "返回:" + _Response);
            QResponse response = JsonConvert.DeserializeObject<QResponse>(_Response);
            if (response.code == "0")
            {
                // The same reply is read a second time as QCheckResponse only to reach its data
                // field.
                QCheckResponse response2 = JsonConvert.DeserializeObject<QCheckResponse>(_Response);
                string data = t.FromBase64String(response2.data);
                QData dataObj = JsonConvert.DeserializeObject<QData>(data);
                ret.ReturnCode = 0;
                ret.BillCode = "";
                // This service returns no invoice code, so BillCode is empty and BillNum holds
                // qdfphm. The PDF link fills both the JPG and PDF URL fields.
                ret.BillNum = dataObj.qdfphm;
                ret.BillType = GetBillType(InvType);
                ret.BillDate = dataObj.kprq;
                ret.BillJPGUrl = dataObj.pdf;
                ret.BillPDFUrl = dataObj.pdf;
            }
            else
            {
                // Failure sets ReturnCode 100 and message plus renson; no database record is
                // touched here.
                ret.ReturnCode = 100;
                ret.ReturnMsg = response.message + response.renson;
            }
            return ret;
        }

        /// <summary>
        /// Returns IsRedUpload and XXBBH for every used record with this number. The lookup ignores
        /// the invoice code, so records sharing a number all match.
        /// </summary>
        public DataTable GetIsUploadDataTable(string YFPHM)
        {
            DataTable returnResult = new DataTable();
            // Column order matters: callers read column 0 as the upload flag and column 1 as the
            // stored application number.
            string strSql = "select IsRedUpload,XXBBH from Bill_BillUsed where BillNum=@BillNum";
            ParameterList pamObj = new ParameterList();
            pamObj.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(YFPHM));
            DataSource.Query(strSql, pamObj, returnResult);
            return returnResult;
        }

        /// <summary>
        /// Marks every record with this invoice number as having a red application and stores the
        /// application serial number in XXBBH, which later calls reuse as the query key.
        /// </summary>
        public void UpDateIsUpload(string YFPHM, string FPQQLSH)
        {
            // Matches on BillNum only, like the read in GetIsUploadDataTable.
            string strSql = "update Bill_BillUsed set IsRedUpload=1,XXBBH=@XXBBH where BillNum=@BillNum";
            ParameterList pamObj = new ParameterList();
            pamObj.addParameter("@XXBBH", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(FPQQLSH));
            pamObj.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(YFPHM));
            DataSource.Execute(strSql, pamObj);
        }

        /// <summary>
        /// Issues an invoice of the JSON type, or reverses one when YFPHM is set. A reversal files
        /// a red application once, then runs three status queries and returns the last one's
        /// result. A normal invoice builds QRequest from the detail rows, saves a pending record,
        /// posts with service QDP-FP-10001, then polls QDP-FP-10003 up to ten times for the issued
        /// number and PDF link.
        /// </summary>
        public DZFPResponse PostQDZFPBillInfo(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int IsAlipayCharge, int InvType,string reasonType = "", string TZDBH = "", string TDYS03 = "", int IsBank = 0, string RemarkInput = "")
        {
            //添加qsh防止分隔符
            if (!string.IsNullOrEmpty(TDYS03))
            {
                // Only the part before the first "_" is kept. For example "a|b|c_9" becomes
                // "a|b|c", which is then split on "|" for the business elements.
                TDYS03 = TDYS03.Split('_')[0];
            }

            // DetailList is what gets saved to the detail history; DetailMX is what goes to the
            // service. Both get one entry per row.
            List<BillDetail> DetailList = new List<BillDetail>();
            //明细信息
            List<Qmxxx> DetailMX = new List<Qmxxx>();

            //返回发票信息
            DZFPResponse DZFPResponse = new DZFPResponse();
            //纳税人信息
            HouseTaxInfo pPhti = new HouseTaxInfo();


            //获取房屋纳税人信息，20150623 不再从客户表获取
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                pPhti = t.GetHouseTaxSetting2(preIDs,DBID);
            }
            else
            {
                pPhti = t.GetHouseTaxSetting(paymentIDs,DBID);
            }

            //系统参数表 
            SystemParamValue spv = new SystemParamValue();
            // AppDepartment is sent as bmdm.
            string AppDepartment = PublicFuction.CNullToStr(pPhti.AppDepartment);

            //服务器地址
            string url = spv.getParamValue("3035200605", "5");
            // As in the other paths, a non-empty dzfpURL on the settings replaces the parameter
            // URL before the JSON path is appended.
            string fpURL = PublicFuction.CNullToStr(pPhti.dzfpURL);
            if (!string.IsNullOrEmpty(fpURL))
            {
                url = fpURL;
            }
            url += "/api/xxgl/v3/tbkp.do";
            //红字发票
            if (PublicFuction.CNullToStr(YFPHM) != "")
            {
                //用于判断是否已经上传过红字申请单/发票信息
                DataTable dtIsUpload = GetIsUploadDataTable(YFPHM);
                //未上传
                int isUpload = 0;
                //关联的申请单号
                string refNO = "";
                // No matching row leaves isUpload 0 and refNO empty, so a new application is
                // filed.
                if (dtIsUpload != null && dtIsUpload.Rows.Count > 0)
                {
                    isUpload = PublicFuction.CNullToInt(dtIsUpload.Rows[0][0]);
                    refNO = PublicFuction.CNullToStr(dtIsUpload.Rows[0][1]);
                }
                // An application is filed only once per original invoice. After success the
                // original is marked so a retried call skips straight to the queries.
                if (isUpload == 0)
                {
                    // RedApply runs its own detail query and builds its own lines; the lines built
                    // further down are never reached on this branch.
                    string ret = RedApply(pPhti, FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, DBID, IsAlipayCharge, InvType);
                    if (ret != "")
                    {
                        throw new Exception(ret);
                    }
                    else
                    {
                        // Marking happens only after the application returned "", so a failed
                        // application can be retried with a new call.
                        UpDateIsUpload(YFPHM, FPQQLSH);
                    }
                }
                else
                {
                    // On a retry the queries use the application number stored from the first call
                    // instead of this call's serial number.
                    FPQQLSH = refNO;
                }

                // All three queries send the same djbh body, built by concatenation.
                string json = "{\"djbh\":\"" + FPQQLSH + "\"}";
                // The queries run in this order and each must succeed before the next. The first
                // failure throws with the service text, which the caller receives directly since
                // this code is outside the try block.
                string ret1 = OuterRed(pPhti, json, url, "QDP-FP-10007", "红字申请结果查询");
                if (ret1 != "")
                {
                    throw new Exception(ret1);
                }
                string ret2 = OuterRed(pPhti, json, url, "QDP-FP-10010", "红字发票确认单状态查询");
                if (ret2 != "")
                {
                    throw new Exception(ret2);
                }

                // This last query returns the issued red invoice; its number, date and PDF link
                // become the result.
                DZFPResponse ret3 = OuterRed2(pPhti, json, url, "QDP-FP-10012", "红字开具结果查询", InvType);
                if (ret3.ReturnCode != 0)
                {
                    throw new Exception(ret3.ReturnMsg);
                }
                // The reversal branch returns here without calling t.SaveDzBillInfo.
                return ret3;
            }
            //发票项目说明格式
            string XMSMFormat = PublicFuction.CNullToStr(spv.getParamValue("303534090", "1"));

            //是否电子发票开票时显示HTML
            int IsPreviewHTMLBill = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "19"));
            //开票方式（1：按计费周期开票，0：按收费项目开票）
            int KPFS = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "26"));

            //正负发票标志
            int isZF = 1;
            //备注信息
            string BZRemark = "";

            //总税额
            decimal JE = 0;
            //总金额
            decimal SE = 0;
            // XH is the sum of SE and JE, as in the other issuing paths.
            decimal XH = 0;

            //开票类型
            string kplx = "0";
            //开票说明
            string fpxmsm = "";

            // Exceptions below are thrown again as a plain Exception with the same message, except
            // those already raised by the red branch above.
            try
            {
                // tdyslxdm stays "00" when there are no business elements. More than five "|"
                // parts means "06", and one to five parts means "03". For example "a|b|c|d|e|f|g"
                // has seven parts and gives "06".
                string tdyslxdm = "00";
                if (!string.IsNullOrEmpty(TDYS03))
                {
                    string[] nspdetails = TDYS03.Split('|');
                    if (nspdetails.Length > 5)
                    {
                        tdyslxdm = "06";
                    }
                    else
                    {
                        tdyslxdm = "03";
                    }
                }
                DataTable dtMX = new DataTable();
                ReturnCode nrc = new ReturnCode();
                // The procedure is called without @spdetails.
                ParameterList paripa = new ParameterList();
                paripa.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                paripa.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                paripa.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                paripa.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                if (DBID > 1)
                {
                    string connstr = t.SubConnStringRouteByDBID(DBID);

                    SqlConnection connection = new SqlConnection(PublicFuction.Decrypt(connstr));
                    nrc = DataSource.RunProc(connection, "Charge_Bill_DisplayForDZFP", paripa, dtMX);
                }
                else
                {
                    nrc = DataSource.RunProc("Charge_Bill_DisplayForDZFP", paripa, dtMX);
                }

                // A code of 0 or less skips everything and returns the default DZFPResponse.
                if (nrc.Code > 0)
                {
                    int _IsShowCalc = t.IsShowCalc2();

                    #region "房产明细"
                    if (dtMX != null && dtMX.Rows.Count > 0)
                    {
                        //明细表

                        for (int cur = 0; cur < dtMX.Rows.Count; cur++)
                        {
                            // Same sign rule as the other paths. On this path YFPHM is always
                            // empty, since the red branch returned earlier, so only a negative
                            // BillFund sets isZF and kplx.
                            decimal jfje = PublicFuction.CNullToDec(dtMX.Rows[cur]["BillFund"]);
                            if (jfje > 0)
                            {
                                if (PublicFuction.CNullToStr(YFPHM) != "")
                                {
                                    jfje = 0 - jfje;
                                }
                            }
                            // kplx "1" marks a negative invoice; it goes into QRequest.kplx.
                            if (jfje < 0)
                            {
                                isZF = -1;
                                kplx = "1";
                            }
                            //周期数
                            decimal _zqs = 1;
                            //单位
                            string dw = "";
                            //按照计费周期开票
                            if (IsPreviewHTMLBill == 1)
                            {
                                _zqs = PublicFuction.CNullToDec(dtMX.Rows[cur]["PeriodCnt"]);
                                dw = PublicFuction.CNullToStr(dtMX.Rows[cur]["PriceUnit"]);
                            }

                            // fpspmc is both the saved detail name and the spmc sent to the
                            // service, so the period display settings affect the invoice text on
                            // this path.
                            string fpspmc = PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"]) + PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]);
                            string ggxh = "";
                            //不显示计费周期
                            if (_IsShowCalc == 0)
                            {
                                fpspmc = PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"]);
                            }

                            //计费周期为空
                            string CalcDateStr = PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]);
                            if (PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]) == "-")
                            {
                                CalcDateStr = "";
                                fpspmc = PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"]);
                            }
                            else
                            {
                                if (SystemCompany.Company.CompanyID == 45)
                                {
                                    if (_IsShowCalc == 0)
                                    {
                                        ggxh = PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]);
                                    }
                                }
                            }

                            // The description is built only for the Alipay remark below; the
                            // service request has no per-line description.
                            string fpxmsm2 = XMSMFormat;
                            //显示水电的度数
                            if (PublicFuction.CNullToDec(dtMX.Rows[cur]["UseDegrees"]) > 0)
                            {
                                string _sdds = "上期读数:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["LastReadDegree"]).ToString("0.00")
                                    + ",本期读数:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["CurrentReadDegree"]).ToString("0.00")
                                    + ",使用度数:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["UseDegrees"]).ToString("0.00");
                                fpxmsm2 = fpxmsm2.Replace("[仪表读数]", _sdds);
                            }
                            else
                            {
                                if (fpxmsm2.Contains(",[仪表读数]"))
                                {
                                    fpxmsm2 = fpxmsm2.Replace(",[仪表读数]", "");
                                }
                                else
                                {
                                    fpxmsm2 = fpxmsm2.Replace("[仪表读数],", "");
                                }
                            }

                            //如果是按照费项开票，则显示周期
                            //显示为ChargeItem
                            if (t.IsShowCalc(PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItem"])) == 1 && !fpxmsm2.Contains("[计费周期]"))
                            {
                                fpxmsm2 = fpxmsm2.Replace("[收费项目]", PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"])
                                    + PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]));
                            }
                            else
                            {
                                fpxmsm2 = fpxmsm2.Replace("[收费项目]", PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"]));
                            }
                            fpxmsm2 = fpxmsm2.Replace("[计费周期]", PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]));
                            fpxmsm2 = fpxmsm2.Replace("[单价]", "单价:" + PublicFuction.CNullToStr(dtMX.Rows[cur]["Price"]));
                            fpxmsm2 = fpxmsm2.Replace("[面积/用量]", "面积/用量:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["Amount"]).ToString("0.00"));
                            fpxmsm2 = fpxmsm2.Replace("[面积]", "面积:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["Amount"]).ToString("0.00"));
                            fpxmsm2 = fpxmsm2.Replace("[金额]", "金额:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["BillFund"]).ToString("0.00"));

                            if (cur > 0)
                            {
                                fpxmsm2 = fpxmsm2.Replace("[房产全称],", "");
                            }


                            //累计发票项目说明
                            fpxmsm = fpxmsm + fpxmsm2 + ";";

                            // zzstsgl starts as "0" and becomes "1" when the row's ZZSTSGL text is
                            // present. The flag goes to yhzcbs and the text to zzstsgl in the
                            // line.
                            string zzstsgl = "0";
                            string zzstsmc = "";
                            string lslbs = "";

                            zzstsmc = PublicFuction.CNullToStr(dtMX.Rows[cur]["ZZSTSGL"]);
                            if (PublicFuction.CNullToStr(zzstsmc) != "")
                            {
                                zzstsgl = "1";
                            }
                            //特殊优惠政策不含税免税增值税发票或特殊政策增值税普通发票

                            if (PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxRate"]) == 0)
                            {
                                // The zero-rate kind is sent only for rows with a zero tax rate;
                                // other rows send an empty lslbs.
                                lslbs = PublicFuction.CNullToInt(dtMX.Rows[cur]["Lslbs"]).ToString();
                            }

                            //合计
                            SE = SE + (PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"])) * isZF;
                            JE = JE + (PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"])) * isZF;
                            XH = XH + (PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) + PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"])) * isZF;
                            //作废用
                            BillDetail _BillDetail = new BillDetail();
                            _BillDetail.GoodsTaxNo = PublicFuction.CNullToStr(dtMX.Rows[cur]["GoodsTaxNo"]);
                            // The saved detail matches the XML paths: same name, pre-tax unit
                            // price to six decimals and signed quantity.
                            _BillDetail.SPMC = fpspmc;
                            _BillDetail.XMDJ = Math.Round(PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) / _zqs, 6).ToString("0.000000");
                            _BillDetail.XMSL = (_zqs * isZF).ToString();
                            _BillDetail.NotTaxAmount = PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) * isZF;
                            _BillDetail.TaxAmount = PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"]) * isZF;
                            _BillDetail.TaxRate = PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxRate"]);

                            DetailList.Add(_BillDetail);

                            //获取增值税税率
                            string _TaxRate = (PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxRate"]) / 100).ToString("0.00");

                            string xmje = ((PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) + PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"])) * isZF).ToString("0.00");


                            decimal jshj = PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) + PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"]);

                            string se = (PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) * isZF).ToString("0.00");

                            string jshj2 = (PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"]) * isZF).ToString("0.00");
                            // One line is sent to the service per row, numbered from "0", with
                            // fphxz fixed at "0" and the goods tax code as ssbm.
                            Qmxxx qmxxx = new Qmxxx();
                            qmxxx.fphxz = "0";
                            qmxxx.djhh = cur.ToString();
                            qmxxx.spmc = fpspmc;
                            qmxxx.ssbm = PublicFuction.CNullToStr(dtMX.Rows[cur]["GoodsTaxNo"]);
                            // Both tdyslxdm branches hold the same rules, so the quantity and
                            // price depend only on the company ID.
                            if(tdyslxdm=="06")
                            {
                                // For one specific company ID the line carries the signed period
                                // quantity and a per-period price with tax. The price is rounded
                                // to 6 decimals, then formatted with two, and carries the sign.
                                // For example 300 plus 18 tax over 3 periods gives "3" and
                                // "106.00".
                                if (new SystemCompany().CompanyID ==258)
                                {
                                    qmxxx.spsl =_BillDetail.XMSL;
                                    qmxxx.hsdj = Math.Round((PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) + PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"]))*isZF/_zqs,6).ToString("0.00");
                                }
                                else
                                {
                                    // Every other company sends quantity "1" and the whole signed
                                    // line total with tax as the price; the same 300 plus 18 gives
                                    // "318.00".
                                    qmxxx.spsl = "1";
                                    qmxxx.hsdj = xmje;
                                }
                            }
                            else
                            {
                                if (new SystemCompany().CompanyID == 258)
                                {
                                    qmxxx.spsl = _BillDetail.XMSL;
                                    qmxxx.hsdj = Math.Round((PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) + PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"]))*isZF/_zqs,6).ToString("0.00");
                                }
                                else
                                {
                                    qmxxx.spsl = "1";
                                    qmxxx.hsdj = xmje;
                                }
                            }
                            
                            qmxxx.jldw = "无";
                            // Rate, amount and tax go in as decimals parsed back from the
                            // two-decimal strings, so 6 percent is 0.06.
                            qmxxx.tax = PublicFuction.CNullToDec(_TaxRate);
                            qmxxx.hsje = PublicFuction.CNullToDec (xmje);
                            qmxxx.lslbs = lslbs;
                            qmxxx.zzstsgl = zzstsmc;
                            qmxxx.yhzcbs = zzstsgl;
                            // se is the signed tax of the line; despite its name, jshj2 holds
                            // TaxAmount.
                            qmxxx.se = PublicFuction.CNullToDec(jshj2);
                            DetailMX.Add(qmxxx);
                        }
                    }
                    #endregion

                    //从明细里面取备注
                    //加个判断:备注等于空且托收方式是支付宝
                    if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(BillRemark) == "" && IsAlipayCharge == 1)
                    {
                        if (fpxmsm != "")
                        {
                            BZRemark = fpxmsm.Substring(0, fpxmsm.Length - 1);
                        }
                        //获取 房产名
                        BZRemark = BZRemark.Replace("[房产全称],", t.GetHouseList(paymentIDs,DBID) + ";");
                    }
                    else
                    {
                        BZRemark = PublicFuction.CNullToStr(BillRemark);
                    }
                    if (isZF == -1)
                    {
                        BZRemark = "对应正数发票代码:" + YFPDM + "号码:" + YFPHM;
                    }
                    //备注长度应<244
                    if (BZRemark.Length > 150)
                    {
                        BZRemark = BZRemark.Substring(0, 150);
                    }
                    // QRequest's property names are the JSON keys of the inner content. Values
                    // left unset serialize as null.
                    QRequest request = new QRequest();
                    request.djbh = FPQQLSH;
                    // The terminal code comes only from the tax settings here, not from the user
                    // code fallback used on the XML paths.
                    request.kpzddm = pPhti.InvoiceTerminalCode;
                    // InvType 5 maps to "01" and every other value to "02".
                    request.fplxdm = InvType == 5 ? "01" : "02";
                    request.kplx = kplx;
                    request.tdyslxdm = tdyslxdm;
                    // zsfs, qdbz, kce and the empty code and number fields are fixed for every
                    // call.
                    request.zsfs = "0";
                    request.qdbz = "0";
                    request.bmdm = AppDepartment;

                    // Seller address and phone, and bank name and account, are joined with a
                    // space, unlike the XML paths, which join them with no separator.
                    request.xfdzdh = pPhti.Address + " " + pPhti.LinkPhone;
                    request.xfyhzh = pPhti.BankName + " " + pPhti.BankNo;
                    request.khmc = PublicFuction.CNullToStr(billTitle);
                    request.khsh = PublicFuction.CNullToStr(CustomerTaxCode);
                    request.khdzdh = PublicFuction.CNullToStr(CustomerAddressPhone);
                    request.khyhzh = PublicFuction.CNullToStr(CustomerBankAccount);
                    request.gmfEmail = PublicFuction.CNullToStr(Email);
                    request.gmfMobile = PublicFuction.CNullToStr(MobilePhone);
                    // The buyer is always marked as not a natural person and bank details are
                    // hidden unless IsBank is 1.
                    request.gmfzrrbs = "N";
                    request.sfzsxsfyhzh = "N";
                    // A buyer name shorter than five characters sends spflxConfirm "0"; longer
                    // names send "". For example a two-character title gives "0".
                    request.spflxConfirm = PublicFuction.CNullToStr(billTitle).Length < 5 ? "0" : "";
                    request.sfwzzfp = "N";
                    request.hsje = XH.ToString("0.00");
                    request.hjje = SE.ToString("0.00");
                    request.hjse = JE.ToString("0.00");
                    request.kce = "0.00";
                    request.kjly = "";
                    request.fpdm = "";
                    request.fphm = "";
                    request.zppzdm = "";

                    // hsbz 1 matches the line values, which are sent with tax included (hsdj,
                    // hsje).
                    request.hsbz = 1;
                    // The service user and password come from the tax settings and go in the inner
                    // content. The logged copies below carry a masked password.
                    request.gsdm = pPhti.UserName;
                    request.yhdm = pPhti.Password;   

                    // Operator name fallback: instance field, then current user name, then
                    // "admin".
                    request.kpr = PublicFuction.CNullToStr(KPRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(KPRUserName);
                    request.mxxx = DetailMX;
                    request.bz = BZRemark;

                    // The only effect of IsBank is to turn the seller bank display flag on.
                    if (IsBank == 1)
                    {
                        request.sfzsxsfyhzh = "Y";
                    }
                    // Payee and reviewer are sent only for one specific company ID; for others
                    // they stay null in the JSON.
                    if (SystemCompany.Company.CompanyID == 204)
                    {
                        request.skr = PublicFuction.CNullToStr(SKRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(SKRUserName);
                        request.fhr = PublicFuction.CNullToStr(FHRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(FHRUserName);
                    }

                    // For another specific company ID, a non-empty KprUserName1 on the settings
                    // replaces the operator name chosen above.
                    if (new SystemCompany().CompanyID == 258)
                    {
                        if (PublicFuction.CNullToStr(pPhti.KprUserName1) != "")
                        {
                            request.kpr = pPhti.KprUserName1;
                        }
                    }
                    //特定业务要素
                    if(!string.IsNullOrEmpty(TDYS03))
                    {
                        // The split is repeated here with the same rule as tdyslxdm, so the
                        // element object matches the type code sent.
                        string[] nspdetails = TDYS03.Split('|');
                        if (nspdetails.Length > 5)
                        {
                            //不动产经营租赁服务特定要素
                            BDCJYZLFW bDCJYZLFW = new BDCJYZLFW();
                            // The property-rental branch reads parts 0 to 6, so the string needs
                            // at least seven parts. With exactly six, reading index 6 throws and
                            // the call fails through the outer catch.
                            bDCJYZLFW.bdcdz = nspdetails[0];
                            bDCJYZLFW.fulladdress = nspdetails[1];
                            bDCJYZLFW.kdsbz = nspdetails[2];
                            // The period field is parts 3 and 4 joined by a space, for example
                            // "2024-01" and "2024-12" give "2024-01 2024-12".
                            bDCJYZLFW.zlqqz = nspdetails[3] + " " + nspdetails[4];
                            bDCJYZLFW.cqzsh = nspdetails[5];
                            bDCJYZLFW.dw = nspdetails[6];
                            request.bdcjyzlfw = bDCJYZLFW;
                        }
                        else
                        {

                            //建筑服务特定要素
                            JZFW jzfw = new JZFW();
                            // The construction branch reads parts 0 to 4, so a string with fewer
                            // than five parts throws here.
                            jzfw.jzfwfsd = nspdetails[0];
                            jzfw.fulladdress = nspdetails[1];
                            jzfw.kdsbz = nspdetails[2];
                            jzfw.jzxmmc = nspdetails[3];
                            jzfw.tdzzsxmbh = nspdetails[4];
                            request.jzfw = jzfw;
                        }
                    }
                    // The real JSON must be serialized before yhdm is masked, because it is the
                    // copy that is sent. The masked copy is only for the log lines.
                    string requestJson = JsonConvert.SerializeObject(request);
                    request.yhdm = "***";
                    string requestLog = JsonConvert.SerializeObject(request);
                    // The password is restored so the request object holds the real value again
                    // after the log copy is made.
                    request.yhdm = pPhti.Password;
                    dbLog.LogMessage("全电发票开票请求内层报文:" + url + "?content=" + requestLog);
                    t.InsertSystemLog("全电发票开票请求内层报文:" + url + "?content=" + requestLog);
                    string content = t.ToBase64String(requestJson);
                    // Outer envelope for issuing: the seller's AppID, service id QDP-FP-10001,
                    // signType "3", empty signature and the base64 inner JSON. kpzddm is not set.
                    QOutRequest outRequest = new QOutRequest();
                    outRequest.appid = pPhti.AppID;
                    outRequest.serviceid = "QDP-FP-10001";
                    outRequest.signType = "3";
                    outRequest.signature = "";
                    outRequest.content = content;
                    // order is serialized while content still holds the real request; this is the
                    // body that is posted.
                    string order = JsonConvert.SerializeObject(outRequest);
                    // content is swapped to the base64 of the masked JSON only to build the log
                    // copy, then put back.
                    outRequest.content = t.ToBase64String(requestLog);
                    string orderLog = JsonConvert.SerializeObject(outRequest);
                    outRequest.content = content;
                    dbLog.LogMessage("全电发票开票请求:" + url + "?order=" + orderLog);
                    t.InsertSystemLog("全电发票开票请求:" + url + "?order=" + orderLog);
                    // The logged copies come from orderLog only, so the posted order never reaches
                    // the logs.
                    dbLog.LogMessage("全电发票开票请求:" + url + "?order=" + EncodeBase64(orderLog));
                    t.InsertSystemLog("全电发票开票请求:" + url + "?order=" + EncodeBase64(orderLog));
                    string base64 = order;
                    // A pending record (0, no date) is saved before posting, this time with
                    // TDYS03, mobile and email in the trailing arguments. A zero or negative ID
                    // stops the call before anything is sent.
                    long rtnBillUsedID = t.SaveDzBillInfo(pPhti.PrecinctID, paymentIDs, preIDs, SessionID, billTitle,
                        CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, pPhti.TaxNo,
                        FPQQLSH, BZRemark, "", 0, DBID, InvType, TDYS03, PublicFuction.CNullToStr (MobilePhone), PublicFuction.CNullToStr (Email));
                    //插入历史表
                    if (rtnBillUsedID > 0)
                    {
                        t.SaveBillDetail(DetailList, rtnBillUsedID, DBID);
                    }
                    else
                    {
                        throw new Exception("全电发票开票异常，请重新开票");
                    }

                    // The body is the plain JSON envelope; only its content is base64.
                    string _Response = DoHttpPost.DoPost(base64, url, "application/json");//调用发票接口
                    dbLog.LogMessage("发票开票返回:" + _Response);
                    t.InsertSystemLog("发票开票返回:" + _Response);

                    // A non-JSON reply throws here, outside the inner try, and reaches the caller
                    // through the outer catch.
                    QResponse response = JsonConvert.DeserializeObject<QResponse>(_Response);                    
                    string code = "";

                    try
                    {
                        code = response.code;
                        // Besides code "0", a code of "-1" whose renson says the invoice exists or
                        // is a duplicate is also treated as issued, so a repeated serial number
                        // still polls for the result. A null renson throws here and falls into the
                        // catch below.
                        if (code == "0" || (code == "-1" && (response.renson.Contains("发票已存在") || response.renson.Contains("重复"))))
                        {
                            // The poll asks service QDP-FP-10003 for the result of this serial
                            // number, with the terminal code set on the envelope.
                            string par = t.ToBase64String("{\"djbh\":\"" + FPQQLSH + "\"}");
                            QOutRequest request2 = new QOutRequest();
                            request2.appid = pPhti.AppID;
                            request2.serviceid = "QDP-FP-10003";
                            request2.signType = "3";
                            request2.signature = "";
                            request2.content = par;
                            request2.kpzddm = pPhti.InvoiceTerminalCode;
                            string order2 = JsonConvert.SerializeObject(request2);
                            // Up to ten polls with a 7000 ms pause after each miss, so a request
                            // that never completes blocks for about 70 seconds.
                            for (int i = 0; i < 10; i++)
                            {
                                //调用接口
                                dbLog.LogMessage("全电发票查询请求:" + order2);
                                t.InsertSystemLog("全电发票查询请求:" + order2);
                                string _Response2 = DoHttpPost.DoPost(order2, url, "application/json");//调用发票接口
                                dbLog.LogMessage("获取全电发票查询返回:" + _Response2);
                                t.InsertSystemLog("获取全电发票查询返回:" + _Response2);
                                QResponse response2 = JsonConvert.DeserializeObject<QResponse>(_Response2);
                                // The first "0" reply fills the response from the base64 data,
                                // saves the record as issued and leaves the loop.
                                if (response2.code == "0")
                                {
                                    QCheckResponse response3 = JsonConvert.DeserializeObject<QCheckResponse>(_Response2);
                                    string data = t.FromBase64String(response3.data);
                                    QData dataObj = JsonConvert.DeserializeObject<QData>(data);
                                    DZFPResponse.ReturnCode = 0;
                                    DZFPResponse.BillCode = "";
                                    DZFPResponse.BillNum = dataObj.qdfphm;
                                    DZFPResponse.BillType = GetBillType(InvType);
                                    DZFPResponse.BillDate = dataObj.kprq;
                                    DZFPResponse.BillJPGUrl = dataObj.pdf;
                                    DZFPResponse.BillPDFUrl = dataObj.pdf;
                                    // Issued save with status 1 and the returned date; this
                                    // overload has fewer arguments than the pending save.
                                    rtnBillUsedID = t.SaveDzBillInfo(pPhti.PrecinctID, paymentIDs, preIDs, SessionID, billTitle,
                                CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH, pPhti.TaxNo,
                                "", BZRemark, dataObj.kprq, 1, DBID);
                                    break;
                                }
                                // The pause comes before the status is recorded, so after ten
                                // misses the result is ReturnCode -100 with the last poll's
                                // message.
                                System.Threading.Thread.Sleep(7000);
                                DZFPResponse.ReturnCode = -100;
                                DZFPResponse.ReturnMsg = response2.message + ":" + response2.renson;
                            }
                        }
                        else
                        {
                            // A rejection sets ReturnCode 100, and the message tells the user to
                            // clear the pending item; no failure marking is done on this path.
                            DZFPResponse.ReturnCode = 100;
                            DZFPResponse.ReturnMsg = response.message + response.renson+",请去待开票冲销";
                        }
                    }
                    catch
                    {
                        // An exception after a "0" code, such as a poll reply that cannot be
                        // parsed, is rethrown to the caller. Any other code turns into ReturnCode
                        // 100 with the service text.
                        if (code == "0")
                        {
                            throw;
                        }
                        DZFPResponse.ReturnCode = 100;
                        DZFPResponse.ReturnMsg = response.message + response.renson;
                    }
                }

            }
            catch (Exception e)
            {
                // Only the message is kept when the exception is thrown again.
                throw new Exception(e.Message);
            }

            return DZFPResponse;
        }

        /********************电子发票开票*********************/
        public DZFPResponse PostDZFPBillInfo(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int IsAlipayCharge, int InvType, string reasonType = "")
        {
            // Issues an XML electronic invoice; it is reached directly or from the paper entry
            // with InvType 1. After a "0000" reply it asks the token service for an access token
            // and then the invoice file address, retrying the address up to five times, and
            // returns code, number, date and URL.
            List<BillDetail> DetailList = new List<BillDetail>();
            //返回函数类字符串
            string _Response = string.Empty;

            //返回发票信息
            DZFPResponse DZFPResponse = new DZFPResponse();
            //纳税人信息
            HouseTaxInfo pPhti = new HouseTaxInfo();

            // Tax settings are looked up by payment IDs, or by prepayment IDs when there are none.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                pPhti = t.GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                pPhti = t.GetHouseTaxSetting(paymentIDs, DBID);
            }

            //系统参数表 
            SystemParamValue spv = new SystemParamValue();
            // For one specific company ID the serial number is prefixed with the department code,
            // padded to four characters. For example "AB" and a 16-character serial give "AB  "
            // plus the serial, 20 characters.
            if (new SystemCompany().CompanyID == 262)
            {
                string AppDepartment = pPhti.AppDepartment;
                // AppDepartment is read without a null check, so a settings row without it throws
                // here, before the try block.
                if (AppDepartment.Length < 4)
                {
                    AppDepartment = AppDepartment.PadRight(4, ' ');
                }
                // Serials longer than 16 characters are left as they are, so a serial that already
                // carries the prefix is not prefixed again.
                if (!(FPQQLSH.Length > 16))
                    FPQQLSH = AppDepartment + FPQQLSH;
            }

            //服务器地址
            string url = spv.getParamValue("3035200605", "5");
            //token 地址
            string tokenUrl = spv.getParamValue("3035200605", "31");
            // Unlike the JSON paths, no path is appended; the URL is used as configured or
            // overridden.
            string fpURL = PublicFuction.CNullToStr(pPhti.dzfpURL);
            if (!string.IsNullOrEmpty(fpURL))
            {
                url = fpURL;
            }

            //发票项目说明格式
            string XMSMFormat = PublicFuction.CNullToStr(spv.getParamValue("303534090", "1"));
            //是否电子发票开票时显示HTML
            int IsPreviewHTMLBill = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "19"));
            //开票方式（1：按计费周期开票，0：按收费项目开票）
            int KPFS = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "26"));

            //正负发票标志
            int isZF = 1;
            //备注信息
            string BZRemark = "";

            //总税额
            decimal JE = 0;
            //总金额
            decimal SE = 0;
            // XH is the sum of SE and JE, as in the other paths.
            decimal XH = 0;

            //开票类型
            string kplx = "0";
            //发票项目说明
            string fpxmsm = "";

            try
            {
                DataTable dtMX = new DataTable();
                ReturnCode nrc = new ReturnCode();
                ParameterList paripa = new ParameterList();
                paripa.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                paripa.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                paripa.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                paripa.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                if (DBID > 1)
                {
                    string connstr = t.SubConnStringRouteByDBID(DBID);

                    SqlConnection connection = new SqlConnection(PublicFuction.Decrypt(connstr));
                    nrc = DataSource.RunProc(connection, "Charge_Bill_DisplayForDZFP", paripa, dtMX);
                }
                else
                {
                    nrc = DataSource.RunProc("Charge_Bill_DisplayForDZFP", paripa, dtMX);
                }

                if (nrc.Code > 0)
                {
                    int _IsShowCalc = t.IsShowCalc2();
                    //项目信息
                    StringBuilder _XMXXBuilder = new StringBuilder();

                    #region "房产明细"
                    if (dtMX != null && dtMX.Rows.Count > 0)
                    {
                        // The size attribute is fixed at "1" however many item rows follow.
                        _XMXXBuilder.Append("<COMMON_FPKJ_XMXXS class=\"COMMON_FPKJ_XMXX\" size=\"1\">");
                        for (int cur = 0; cur < dtMX.Rows.Count; cur++)
                        {
                            // Same sign rule as the paper path: a positive BillFund with YFPHM set
                            // is negated, and isZF stays -1 for later rows.
                            decimal jfje = PublicFuction.CNullToDec(dtMX.Rows[cur]["BillFund"]);
                            if (jfje > 0)
                            {
                                if (PublicFuction.CNullToStr(YFPHM) != "")
                                {
                                    jfje = 0 - jfje;
                                }
                            }
                            if (jfje < 0)
                            {
                                isZF = -1;
                                kplx = "1";
                            }
                            //周期数
                            decimal _zqs = 1;
                            //单位
                            string dw = "";
                            //按照计费周期开票
                            if (IsPreviewHTMLBill == 1)
                            {
                                _zqs = PublicFuction.CNullToDec(dtMX.Rows[cur]["PeriodCnt"]);
                                dw = PublicFuction.CNullToStr(dtMX.Rows[cur]["PriceUnit"]);
                            }

                            string fpspmc = PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"]) + PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]);
                            string ggxh = "";
                            //不显示计费周期
                            if (_IsShowCalc == 0)
                            {
                                fpspmc = PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"]);
                            }

                            //计费周期为空
                            string CalcDateStr = PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]);
                            if (PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]) == "-")
                            {
                                CalcDateStr = "";
                                fpspmc = PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"]);
                            }
                            else
                            {
                                if (SystemCompany.Company.CompanyID == 45)
                                {
                                    if (_IsShowCalc == 0)
                                    {
                                        ggxh = PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]);
                                    }
                                }
                            }

                            string fpxmsm2 = XMSMFormat;
                            //显示水电的度数
                            if (PublicFuction.CNullToDec(dtMX.Rows[cur]["UseDegrees"]) > 0)
                            {
                                string _sdds = "上期读数:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["LastReadDegree"]).ToString("0.00")
                                    + ",本期读数:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["CurrentReadDegree"]).ToString("0.00")
                                    + ",使用度数:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["UseDegrees"]).ToString("0.00");
                                fpxmsm2 = fpxmsm2.Replace("[仪表读数]", _sdds);
                            }
                            else
                            {
                                if (fpxmsm2.Contains(",[仪表读数]"))
                                {
                                    fpxmsm2 = fpxmsm2.Replace(",[仪表读数]", "");
                                }
                                else
                                {
                                    fpxmsm2 = fpxmsm2.Replace("[仪表读数],", "");
                                }
                            }

                            //如果是按照费项开票，则显示周期
                            if (t.IsShowCalc(PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItem"])) == 1 && !fpxmsm2.Contains("[计费周期]"))
                            {
                                fpxmsm2 = fpxmsm2.Replace("[收费项目]", PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"])
                                    + PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]));
                            }
                            else
                            {
                                fpxmsm2 = fpxmsm2.Replace("[收费项目]", PublicFuction.CNullToStr(dtMX.Rows[cur]["ChargeItemName"]));
                            }
                            fpxmsm2 = fpxmsm2.Replace("[计费周期]", PublicFuction.CNullToStr(dtMX.Rows[cur]["CalcDate"]));
                            fpxmsm2 = fpxmsm2.Replace("[单价]", "单价:" + PublicFuction.CNullToStr(dtMX.Rows[cur]["Price"]));
                            fpxmsm2 = fpxmsm2.Replace("[面积/用量]", "面积/用量:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["Amount"]).ToString("0.00"));
                            fpxmsm2 = fpxmsm2.Replace("[面积]", "面积:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["Amount"]).ToString("0.00"));
                            fpxmsm2 = fpxmsm2.Replace("[金额]", "金额:" + PublicFuction.CNullToDec(dtMX.Rows[cur]["BillFund"]).ToString("0.00"));

                            if (cur > 0)
                            {
                                fpxmsm2 = fpxmsm2.Replace("[房产全称],", "");
                            }

                            //累计发票项目说明
                            fpxmsm = fpxmsm + fpxmsm2 + ";";

                            // Zero-rate rows send the policy flag, policy text and zero-rate kind
                            // from the row; others send "0" and empty values.
                            string fphxz = "0";
                            string exInfo = "";
                            string lslbs = "";

                            //特殊优惠政策不含税免税增值税发票或特殊政策增值税普通发票
                            if (PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxRate"]) == 0)
                            {
                                fphxz = PublicFuction.CNullToInt(dtMX.Rows[cur]["TaxPre"]).ToString();
                                exInfo = PublicFuction.CNullToStr(dtMX.Rows[cur]["TaxPreCon"]);
                                lslbs = PublicFuction.CNullToInt(dtMX.Rows[cur]["Lslbs"]).ToString();
                            }

                            //合计
                            SE = SE + (PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"])) * isZF;
                            JE = JE + (PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"])) * isZF;
                            XH = XH + (PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) + PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"])) * isZF;
                            //作废用
                            BillDetail _BillDetail = new BillDetail();
                            _BillDetail.GoodsTaxNo = PublicFuction.CNullToStr(dtMX.Rows[cur]["GoodsTaxNo"]);
                            _BillDetail.SPMC = fpspmc;
                            _BillDetail.XMDJ = Math.Round(PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) / _zqs, 6).ToString("0.000000");
                            _BillDetail.XMSL = (_zqs * isZF).ToString();
                            _BillDetail.NotTaxAmount = PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) * isZF;
                            _BillDetail.TaxAmount = PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"]) * isZF;
                            _BillDetail.TaxRate = PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxRate"]);

                            DetailList.Add(_BillDetail);

                            //获取增值税税率
                            string _TaxRate = (PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxRate"]) / 100).ToString("0.00");
                            string xmje = ((PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) + PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"])) * isZF).ToString("0.00");
                            decimal jshj = PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) + PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"]);
                            string se = (PublicFuction.CNullToDec(dtMX.Rows[cur]["NotTaxAmount"]) * isZF).ToString("0.00");
                            string jshj2 = (PublicFuction.CNullToDec(dtMX.Rows[cur]["TaxAmount"]) * isZF).ToString("0.00");

                            // One item element is written per row. Line property is fixed at 0 and
                            // the policy flag goes into YHZCBS.
                            _XMXXBuilder.Append("<COMMON_FPKJ_XMXX>");
                            _XMXXBuilder.Append("<FPHXZ>0</FPHXZ>");
                            _XMXXBuilder.Append("<SPBM>" + PublicFuction.CNullToStr(dtMX.Rows[cur]["GoodsTaxNo"]) + "</SPBM>");
                            _XMXXBuilder.Append("<ZXBM></ZXBM>");
                            _XMXXBuilder.Append("<YHZCBS>" + fphxz + "</YHZCBS>");
                            _XMXXBuilder.Append("<LSLBS>" + lslbs + "</LSLBS>");
                            _XMXXBuilder.Append("<ZZSTSGL>" + exInfo + "</ZZSTSGL>");
                            // The item name is the computed fpspmc, escaped, so period display
                            // settings change the printed name here, unlike the paper path.
                            _XMXXBuilder.Append("<XMMC>" + XmlText(fpspmc) + "</XMMC>");
                            _XMXXBuilder.Append("<GGXH>" + XmlText(ggxh) + "</GGXH>");
                            _XMXXBuilder.Append("<DW></DW>");
                            // As on the paper path, KPFS 0 sends quantity and unit price, and any
                            // other value leaves both empty.
                            if (KPFS == 0)
                            {
                                _XMXXBuilder.Append("<XMSL>" + _BillDetail.XMSL + "</XMSL>");
                                _XMXXBuilder.Append("<XMDJ>" + _BillDetail.XMDJ + "</XMDJ>");
                            }
                            else
                            {
                                _XMXXBuilder.Append("<XMSL></XMSL>");
                                _XMXXBuilder.Append("<XMDJ></XMDJ>");
                            }
                            _XMXXBuilder.Append("<XMJE>" + se + "</XMJE>");
                            _XMXXBuilder.Append("<SL>" + _TaxRate + "</SL>");
                            _XMXXBuilder.Append("<SE>" + jshj2 + "</SE>");
                            _XMXXBuilder.Append("</COMMON_FPKJ_XMXX>");
                        }
                        _XMXXBuilder.Append("</COMMON_FPKJ_XMXXS>");
                    }
                    #endregion

                    //从明细里面取备注
                    //加个判断:备注等于空且托收方式是支付宝
                    if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(BillRemark) == "" && IsAlipayCharge == 1)
                    {
                        if (fpxmsm != "")
                        {
                            BZRemark = fpxmsm.Substring(0, fpxmsm.Length - 1);
                        }
                        //获取 房产名
                        BZRemark = BZRemark.Replace("[房产全称],", t.GetHouseList(paymentIDs, DBID) + ";");
                    }
                    else
                    {
                        BZRemark = PublicFuction.CNullToStr(BillRemark);
                    }
                    if (isZF == -1)
                    {
                        BZRemark = "对应正数发票代码:" + YFPDM + "号码:" + YFPHM;
                    }
                    //备注长度应<244
                    if (BZRemark.Length > 150)
                    {
                        BZRemark = BZRemark.Substring(0, 150);
                    }

                    // The inner XML has no body element; header fields sit in COMMON_FPKJ_FPT and
                    // the items follow it inside HTJS_DZFPKJ.
                    StringBuilder _StringBuilder = new StringBuilder();
                    _StringBuilder.Append("<?xml version=\"1.0\" encoding=\"gbk\"?>");
                    // TSPZ, BMB_BBH and ZSFS are fixed values for every request.
                    _StringBuilder.Append("<business id=\"FPKJ\" comment=\"发票开具\">");
                    _StringBuilder.Append("<HTJS_DZFPKJ class=\"HTJS_DZFPKJ\">");
                    _StringBuilder.Append("<COMMON_FPKJ_FPT class=\"COMMON_FPKJ_FPT\"> ");
                    // The serial number and the invoice type go in unescaped; seller and buyer
                    // text below is escaped with XmlText.
                    _StringBuilder.Append("<FPQQLSH>" + FPQQLSH + "</FPQQLSH>");
                    _StringBuilder.Append("<KPLX>" + kplx + "</KPLX>");
                    _StringBuilder.Append("<TSPZ>00</TSPZ>");
                    _StringBuilder.Append("<BMB_BBH>32</BMB_BBH>");
                    _StringBuilder.Append("<ZSFS>0</ZSFS>");
                    // Seller address and phone, and bank name and account, are joined with no
                    // separator before escaping.
                    _StringBuilder.Append("<XSF_NSRSBH>" + pPhti.TaxNo + "</XSF_NSRSBH>");
                    _StringBuilder.Append("<XSF_MC>" + XmlText(pPhti.CompanyName) + "</XSF_MC> ");
                    _StringBuilder.Append("<XSF_DZDH>" + XmlText(pPhti.Address + pPhti.LinkPhone) + "</XSF_DZDH>");
                    _StringBuilder.Append("<XSF_YHZH>" + XmlText(pPhti.BankName + pPhti.BankNo) + "</XSF_YHZH>");
                    _StringBuilder.Append("<XSF_LXFS>" + XmlText(pPhti.LinkPhone) + "</XSF_LXFS>");
                    _StringBuilder.Append("<GMF_NSRSBH>" + XmlText(CustomerTaxCode) + "</GMF_NSRSBH>");
                    _StringBuilder.Append("<GMF_MC>" + XmlText(billTitle) + "</GMF_MC>");
                    _StringBuilder.Append("<GMF_DZDH>" + XmlText(CustomerAddressPhone) + "</GMF_DZDH>");
                    _StringBuilder.Append("<GMF_YHZH>" + XmlText(CustomerBankAccount) + "</GMF_YHZH>");
                    _StringBuilder.Append("<GMF_LXFS>" + XmlText(MobilePhone) + "</GMF_LXFS>");

                    //开票人、收款人、复核人
                    string kpr = "";
                    string skr = "";
                    string fhr = "";
                    // Same operator name rules as the paper path: settings names for a red invoice
                    // at one specific company ID, otherwise field, then current user, then
                    // "admin".
                    if (isZF == -1 && new SystemCompany().CompanyID == 262)
                    {
                        kpr = pPhti.KPRUserName;
                        skr = pPhti.SKRUserName;
                        fhr = pPhti.FHRUserName;
                    }
                    else
                    {
                        kpr = PublicFuction.CNullToStr(KPRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(KPRUserName);
                        skr = PublicFuction.CNullToStr(SKRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(SKRUserName);
                        fhr = PublicFuction.CNullToStr(FHRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(FHRUserName);
                    }
                    _StringBuilder.Append("<KPR>" + XmlText(kpr) + "</KPR>");
                    _StringBuilder.Append("<SKR>" + XmlText(skr) + "</SKR>");
                    _StringBuilder.Append("<FHR>" + XmlText(fhr) + "</FHR>");
                    _StringBuilder.Append("<YFP_DM>" + XmlText(YFPDM) + "</YFP_DM>");
                    _StringBuilder.Append("<YFP_HM>" + XmlText(YFPHM) + "</YFP_HM>");
                    //原发票开票日期
                    string ykprq = "";
                    // Red invoices add the original type, date and reason. The date comes from the
                    // used record matching code and number and is empty when no row is found.
                    if (isZF == -1)
                    {
                        try
                        {
                            string sqlDate = "select CONVERT(varchar(100),UsedDate,112) from Bill_BillUsed with(nolock) where BillNum=@BillNum and BillCode=@BillCode and IsUsed=1";
                            ParameterList datePar = new ParameterList();
                            datePar.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(YFPHM));
                            datePar.addParameter("@BillCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(YFPDM));
                            DataTable dtDate = new DataTable();
                            DataSource.Query(sqlDate, datePar, dtDate);
                            ykprq = PublicFuction.CNullToStr(dtDate.Rows[0][0]);
                        }
                        catch
                        {
                            ykprq = "";
                        }
                        // The original type is fixed at "026" here, while the paper path reuses
                        // its own FPZL.
                        _StringBuilder.Append("<YFPLX>026</YFPLX>");
                        _StringBuilder.Append("<YKPRQ>" + ykprq + "</YKPRQ>");
                        // An empty reasonType defaults to "2"; a caller value is escaped and sent
                        // as given.
                        if (reasonType == "")
                            reasonType = "2";
                        _StringBuilder.Append("<CHYYDM>" + XmlText(reasonType) + "</CHYYDM>");
                    }
                    // Totals follow the header fields: JSHJ is the sum of HJJE and HJSE.
                    _StringBuilder.Append("<JSHJ>" + XH.ToString("0.00") + "</JSHJ>");
                    _StringBuilder.Append("<HJJE>" + SE.ToString("0.00") + "</HJJE>");
                    _StringBuilder.Append("<HJSE>" + JE.ToString("0.00") + "</HJSE>");
                    _StringBuilder.Append("<KCE></KCE>");
                    _StringBuilder.Append("<BZ>" + XmlText(BZRemark) + "</BZ>");
                    _StringBuilder.Append("</COMMON_FPKJ_FPT>");
                    // The item block is appended after the header closes; with no rows the builder
                    // is empty and no item element is written.
                    _StringBuilder.Append(_XMXXBuilder);
                    _StringBuilder.Append("</HTJS_DZFPKJ>");
                    _StringBuilder.Append("</business>");
                    string _PoxmlFP = _StringBuilder.ToString();
                    dbLog.LogMessage("电子发票开票请求内层报文:" + url + "?order=" + _PoxmlFP);
                    t.InsertSystemLog("电子发票开票请求内层报文:" + url + "?order=" + _PoxmlFP);
                    // The inner XML is encoded with t.ToBase64String for FPXML.
                    string fpxml = t.ToBase64String(_PoxmlFP);

                    // The outer envelope (id DZFPKJ) carries the serial number as DJBH and the
                    // encoded inner XML.
                    StringBuilder _OrderBuilder = new StringBuilder();
                    _OrderBuilder.Append("<?xml version=\"1.0\" encoding=\"gbk\"?>");
                    _OrderBuilder.Append("<business comment=\"电子发票开具\" id=\"DZFPKJ\">");
                    _OrderBuilder.Append("<body yylxdm=\"1\">");
                    _OrderBuilder.Append("<input>");
                    _OrderBuilder.Append("<DJBH>" + FPQQLSH + "</DJBH> ");
                    _OrderBuilder.Append("<FPXML>" + fpxml + "</FPXML>");
                    _OrderBuilder.Append("</input>");
                    _OrderBuilder.Append("</body>");
                    _OrderBuilder.Append("</business>");
                    string order = _OrderBuilder.ToString();
                    dbLog.LogMessage("电子发票开票请求:" + url + "?order=" + order);
                    t.InsertSystemLog("电子发票开票请求:" + url + "?order=" + order);
                    dbLog.LogMessage("电子发票开票请求:" + url + "?order=" + EncodeBase64(order));
                    t.InsertSystemLog("电子发票开票请求:" + url + "?order=" + EncodeBase64(order));
                    // The whole envelope is encoded again before posting, as on the paper path.
                    string base64 = t.ToBase64String(order);
                    // Pending save before posting; a zero or negative ID throws before the request
                    // goes out.
                    long rtnBillUsedID = t.SaveDzBillInfo(pPhti.PrecinctID, paymentIDs, preIDs, SessionID, billTitle,
                        CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, pPhti.TaxNo,
                        FPQQLSH, "", BZRemark, 0, DBID, InvType, "", "", "");
                    //插入历史表
                    if (rtnBillUsedID > 0)
                    {
                        t.SaveBillDetail(DetailList, rtnBillUsedID, DBID);
                    }
                    else
                    {
                        throw new Exception("电子发票开票异常，请重新开票");
                    }

                    // A post failure leaves the pending record as saved and throws through the
                    // outer catch.
                    _Response = DoHttpPost.DoPost(base64, url, "text/xml");//调用发票接口
                    dbLog.LogMessage("发票开票返回:" + _Response);
                    t.InsertSystemLog("发票开票返回:" + _Response);
                    // The reply is base64 and is decoded before it is parsed.
                    string _Poxml = t.FromBase64String(_Response);
                    dbLog.LogMessage("发票开票返回:" + _Poxml);
                    t.InsertSystemLog("发票开票返回:" + _Poxml);
                    XmlDocument _XmlDocument = new XmlDocument();
                    _XmlDocument.XmlResolver = null;
                    _XmlDocument.LoadXml(_Poxml);

                    string code = "";
                    try
                    {
                        // Success is read from HTJS_DZFPKJ/RETURNCODE and is "0000", four zeros,
                        // unlike the "0" used by the paper and JSON services.
                        code = _XmlDocument.DocumentElement.SelectSingleNode("HTJS_DZFPKJ").SelectSingleNode("RETURNCODE").InnerText;
                        // On success the code, number and date are read from the same node, and
                        // the record is saved as issued before the file address is fetched.
                        if (code == "0000")
                        {
                            DZFPResponse.ReturnCode = 0;
                            DZFPResponse.FPQQLSH = FPQQLSH;
                            string fpdm = _XmlDocument.DocumentElement.SelectSingleNode("HTJS_DZFPKJ").SelectSingleNode("FP_DM").InnerText;
                            string fphm = _XmlDocument.DocumentElement.SelectSingleNode("HTJS_DZFPKJ").SelectSingleNode("FP_HM").InnerText;
                            string kprq = _XmlDocument.DocumentElement.SelectSingleNode("HTJS_DZFPKJ").SelectSingleNode("KPRQ").InnerText;
                            // Issued save with status 1 and the returned date; the returned ID is
                            // not checked.
                            rtnBillUsedID = t.SaveDzBillInfo(pPhti.PrecinctID, paymentIDs, preIDs, SessionID, billTitle,
                                CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH, pPhti.TaxNo,
                                "", BZRemark, kprq, 1, DBID);
                            DZFPResponse.BillCode = fpdm;
                            DZFPResponse.BillNum = fphm;
                            DZFPResponse.BillType = GetBillType(InvType);
                            DZFPResponse.BillDate = kprq;

                            //获取发票存放地址
                            string _accessTokenXml = "<?xml version=\"1.0\" encoding=\"gbk\"?><business id=\"YHYZ\" comment=\"用户验证\"><user lxdm=\"1\"><name>"
                                + pPhti.TaxNo + "</name><sn>" + pPhti.UserSalt + "</sn></user></business>";
                            // Only the log copy has the salt replaced with "***"; the posted XML
                            // carries the real value.
                            string _accessTokenLog = _accessTokenXml.Replace("<sn>" + pPhti.UserSalt + "</sn>", "<sn>***</sn>");
                            dbLog.LogMessage("获取accessToken请求:" + _accessTokenLog);
                            t.InsertSystemLog("获取accessToken请求:" + _accessTokenLog);
                            // Token and address requests go to tokenUrl, not to the invoice URL,
                            // and are sent as plain XML without base64.
                            _Response = DoHttpPost.DoPost(_accessTokenXml, tokenUrl, "text/xml");
                            string temp = _Response;
                            dbLog.LogMessage("获取accessToken返回:" + temp);
                            t.InsertSystemLog("获取accessToken返回:" + temp);
                            string fp_url = "";
                            string accessToken = "";
                            try
                            {
                                XmlDocument _TokenDocument = new XmlDocument();
                                _TokenDocument.XmlResolver = null;
                                _TokenDocument.LoadXml(temp);
                                // A reply without user/access_token leaves the token empty, which
                                // skips the address lookup and returns an empty file URL with an
                                // otherwise successful result.
                                accessToken = _TokenDocument.DocumentElement.SelectSingleNode("user").SelectSingleNode("access_token").InnerText;
                            }
                            catch
                            {
                                accessToken = "";
                            }
                            // The address request names this invoice by code, number, total with
                            // tax and issue date, together with the token.
                            if (!string.IsNullOrEmpty(accessToken))
                            {
                                StringBuilder _UrlBuilder = new StringBuilder();
                                _UrlBuilder.Append("<?xml version=\"1.0\" encoding=\"gbk\"?>");
                                _UrlBuilder.Append("<business id=\"FPCFDZ\" comment=\"发票存放地址\">");
                                _UrlBuilder.Append("<user lxdm=\"1\">");
                                _UrlBuilder.Append("<name>" + pPhti.TaxNo + "</name>");
                                _UrlBuilder.Append("<access_token>" + accessToken + "</access_token>");
                                _UrlBuilder.Append("</user>");
                                _UrlBuilder.Append("<COMMON_FPXX_CFDZS size=\"1\">");
                                _UrlBuilder.Append("<COMMON_FPXX_CFDZ>");
                                _UrlBuilder.Append("<FP_DM>" + fpdm + "</FP_DM>");
                                _UrlBuilder.Append("<FP_HM>" + fphm + "</FP_HM>");
                                // XH is written with its full decimal text, not formatted to two
                                // places as in the invoice request.
                                _UrlBuilder.Append("<JSHJ>" + XH + "</JSHJ>");
                                _UrlBuilder.Append("<KPRQ>" + kprq + "</KPRQ>");
                                _UrlBuilder.Append("</COMMON_FPXX_CFDZ>");
                                _UrlBuilder.Append("</COMMON_FPXX_CFDZS>");
                                _UrlBuilder.Append("</business>");
                                string _UrlXml = _UrlBuilder.ToString();
                                //重试次数
                                int retry = 0;
                                // Up to five tries, sleeping 200, 400, 600, 800 and 1000 ms after
                                // each empty answer, so about 3 seconds at most.
                                while (retry < 5)
                                {
                                    dbLog.LogMessage("获取url请求:" + _UrlXml);
                                    t.InsertSystemLog("获取url请求:" + _UrlXml);
                                    _Response = DoHttpPost.DoPost(_UrlXml, tokenUrl, "text/xml");
                                    temp = _Response;
                                    dbLog.LogMessage("获取url返回:" + temp);
                                    t.InsertSystemLog("获取url返回:" + temp);
                                    try
                                    {
                                        XmlDocument _UrlDocument = new XmlDocument();
                                        _UrlDocument.XmlResolver = null;
                                        _UrlDocument.LoadXml(temp);
                                        // The address sits in
                                        // COMMON_FPXX_CFDZS/COMMON_FPXX_CFDZ/FP_URL. Any missing
                                        // node or parse error counts as an empty answer and
                                        // triggers the next try.
                                        fp_url = _UrlDocument.DocumentElement.SelectSingleNode("COMMON_FPXX_CFDZS")
                                            .SelectSingleNode("COMMON_FPXX_CFDZ").SelectSingleNode("FP_URL").InnerText;
                                    }
                                    catch
                                    {
                                        fp_url = "";
                                    }
                                    if (string.IsNullOrEmpty(fp_url))
                                    {
                                        retry++;
                                        System.Threading.Thread.Sleep(200 * retry);
                                    }
                                    else
                                    {
                                        fp_url = fp_url.Replace("http: ", "http:");
                                        break;
                                    }
                                }
                            }
                            // The same address fills both the JPG and PDF fields; after five
                            // misses both are empty.
                            DZFPResponse.BillJPGUrl = fp_url;
                            DZFPResponse.BillPDFUrl = fp_url;
                        }
                        else
                        {
                            // A non-"0000" code sets ReturnCode 100 and the RETURNMSG text and
                            // marks the pending record as failed.
                            DZFPResponse.ReturnCode = 100;
                            DZFPResponse.ReturnMsg = _XmlDocument.DocumentElement.SelectSingleNode("HTJS_DZFPKJ").SelectSingleNode("RETURNMSG").InnerText;
                            t.DoFailDzBill(rtnBillUsedID, DBID, DZFPResponse.ReturnMsg);
                        }
                    }
                    catch
                    {
                        // Exceptions after a "0000" code, such as during the file lookup, are
                        // rethrown so an issued invoice is not marked failed.
                        if (code == "0000")
                        {
                            throw;
                        }
                        DZFPResponse.ReturnCode = 100;
                        // The fallback message is read from body/returnmsg. If that node is
                        // missing too, this handler throws and the outer catch rethrows it.
                        DZFPResponse.ReturnMsg = _XmlDocument.DocumentElement.SelectSingleNode("body").SelectSingleNode("returnmsg").InnerText;
                        t.DoFailDzBill(rtnBillUsedID, DBID, DZFPResponse.ReturnMsg);
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is kept in the rethrown exception.
                throw new Exception(e.Message);
            }
            return DZFPResponse;
        }

        /// <summary>
        /// Returns the file URL of a stored invoice. DZTaxType above 3 uses the JSON query in
        /// GetQPDF; other types use a token request and a single address request to the token
        /// service.
        /// </summary>
        public string FPCFDZDZPT(string FPQQLSH, long BillUsedID)
        {
            /***金四*/
            int DZTaxType = GetDzTaxType(BillUsedID);
            // GetDzTaxType returns 0 when the record has no type, which takes the XML branch.
            if (DZTaxType > 3)
            {
                return GetQPDF(FPQQLSH, BillUsedID);
            }

            //返回结果
            string json = "";
            //返回函数类字符串
            string str_Return = string.Empty;
            //明细信息
            string _MXString = "";
            //返回发票信息
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            //获取纳税人信息
            houseTaxInfo = t.GetHouseTaxSetting(BillUsedID);
            // Tax settings and the invoice's code, number, amount and date all come from the
            // stored record for BillUsedID.
            SystemParamValue spv = new SystemParamValue();
            //token 地址
            string tokenUrl = spv.getParamValue("3035200605", "31");

            string _accessTokenXml = "<?xml version=\"1.0\" encoding=\"gbk\"?><business id=\"YHYZ\" comment=\"用户验证\"><user lxdm=\"1\"><name>"
            + houseTaxInfo.TaxNo + "</name><sn>" + houseTaxInfo.UserSalt + "</sn></user></business>";
            // The log copy masks the salt; the posted request carries the real value.
            string _accessTokenLog = _accessTokenXml.Replace("<sn>" + houseTaxInfo.UserSalt + "</sn>", "<sn>***</sn>");

            dbLog.LogMessage("获取accessToken请求:" + _accessTokenLog);
            t.InsertSystemLog("获取accessToken请求:" + _accessTokenLog);

            // This branch has no try around the posts, so a network error propagates to the
            // caller.
            string _Response = DoHttpPost.DoPost(_accessTokenXml, tokenUrl, "text/xml");//调用发票接口
            string temp = _Response;
            dbLog.LogMessage("获取accessToken返回:" + temp);
            t.InsertSystemLog("获取accessToken返回:" + temp);
            string fp_url = "";
            string accessToken = "";
            try
            {
                XmlDocument _XmlDocument = new XmlDocument();
                _XmlDocument.XmlResolver = null;
                _XmlDocument.LoadXml(temp);
                // A missing token node or unreadable reply gives an empty token, and the method
                // then returns "".
                accessToken = _XmlDocument.DocumentElement.SelectSingleNode("user").SelectSingleNode("access_token").InnerText;
            }
            catch
            {
                accessToken = "";
            }
            // Unlike the lookup after issuing, the address is requested only once here, with no
            // retries.
            if (!string.IsNullOrEmpty(accessToken))
            {
                StringBuilder _StringBuilder = new StringBuilder();
                _StringBuilder.Append("<?xml version=\"1.0\" encoding=\"gbk\"?>");
                _StringBuilder.Append("<business id=\"FPCFDZ\" comment=\"发票存放地址\">");
                _StringBuilder.Append("<user lxdm=\"1\">");
                _StringBuilder.Append("<name>" + houseTaxInfo.TaxNo + "</name>");
                _StringBuilder.Append("<access_token>" + accessToken + "</access_token>");
                _StringBuilder.Append("</user>");
                _StringBuilder.Append("<COMMON_FPXX_CFDZS size=\"1\">");
                _StringBuilder.Append("<COMMON_FPXX_CFDZ>");
                // The stored BillFund and BillDate go in as their default text form.
                _StringBuilder.Append("<FP_DM>" + houseTaxInfo.BillCode + "</FP_DM>");
                _StringBuilder.Append("<FP_HM>" + houseTaxInfo.BillNum + "</FP_HM>");
                _StringBuilder.Append("<JSHJ>" + houseTaxInfo.BillFund + "</JSHJ>");
                _StringBuilder.Append("<KPRQ>" + houseTaxInfo.BillDate + "</KPRQ>");
                _StringBuilder.Append("</COMMON_FPXX_CFDZ>");
                _StringBuilder.Append("</COMMON_FPXX_CFDZS>");
                _StringBuilder.Append("</business>");
                string _PoxmlFP = _StringBuilder.ToString();
                dbLog.LogMessage("获取url请求:" + _PoxmlFP);
                t.InsertSystemLog("获取url请求:" + _PoxmlFP);

                _Response = DoHttpPost.DoPost(_PoxmlFP, tokenUrl, "text/xml");//调用发票接口
                temp = _Response;
                dbLog.LogMessage("获取url返回:" + temp);
                t.InsertSystemLog("获取url返回:" + temp);
                try
                {
                    XmlDocument _XmlDocument2 = new XmlDocument();
                    _XmlDocument2.XmlResolver = null;
                    _XmlDocument2.LoadXml(temp);
                    // The address path is the same as after issuing; any failure yields "".
                    fp_url = _XmlDocument2.DocumentElement.SelectSingleNode("COMMON_FPXX_CFDZS")
                        .SelectSingleNode("COMMON_FPXX_CFDZ").SelectSingleNode("FP_URL").InnerText;
                }
                catch
                {
                    fp_url = "";
                }
                //http: //
                if (!string.IsNullOrEmpty(fp_url))
                {
                    // The same space repair as after issuing: "http: " becomes "http:".
                    fp_url = fp_url.Replace("http: ", "http:");
                }

            }
            // "" means no address could be found; callers cannot tell which step failed.
            return fp_url;
        }

        /// <summary>
        /// Deletes every helper row saved under this session ID, which is the session the issuing
        /// procedure read its detail rows from.
        /// </summary>
        public void DeleteSessionID(string SessionID)
        {
            //删除房屋处理明细信息
            ParameterList pamObj = new ParameterList();
            pamObj.addParameter("@SessionID", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr (SessionID));
            // CNullToStr is applied to the parameter value, so null is not sent as the session ID.
            string sql_ClearData = "delete from Wygl_Charge_PaymentHelp where SessionID = @SessionID";
            DataSource.Execute(sql_ClearData, pamObj);
        }


        /***全电发票1.0查询*/
        public string GetQPDF(string FPQQLSH, long BillUsedID)
        {
            // For a negative used record, the join follows RefBillNum to the original record and
            // reads the red application number that UpDateIsUpload stored in XXBBH. For a positive
            // record no row is found.
            string sql = @"select isnull(b.XXBBH,'') XXBBH
from Bill_BillUsed a with(nolock)
inner join Bill_BillUsed b with(nolock) on a.RefBillNum=b.BillNum
where a.ID={0} and a.IsUsed=1 and a.BillFund<0";
            // BillUsedID is a long and is formatted into the SQL text.
            sql = string.Format(sql, BillUsedID);
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            string xxbbh = "";
            if (table != null && table.Rows.Count > 0)
            {
                // A non-empty stored application number replaces FPQQLSH, so a reversal is queried
                // under the number it was filed with.
                xxbbh = PublicFuction.CNullToStr(table.Rows[0][0]);
                if (xxbbh != "")
                {
                    FPQQLSH = xxbbh;
                }
            }
            // The query body holds only djbh and is base64-encoded as the envelope content.
            string par = t.ToBase64String("{\"djbh\":\"" + FPQQLSH + "\"}");
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            // The settings give AppID, terminal code and the optional URL override for this
            // record.
            houseTaxInfo = t.GetHouseTaxSetting(BillUsedID);
            SystemParamValue spv = new SystemParamValue();
            string url = spv.getParamValue("3035200605", "5");
            string fpURL = PublicFuction.CNullToStr(houseTaxInfo.dzfpURL);
            if (!string.IsNullOrEmpty(fpURL))
            {
                url = fpURL;
            }
            // Same JSON path and service id QDP-FP-10003 as the polling loop in PostQDZFPBillInfo.
            url += "/api/xxgl/v3/tbkp.do";
            QOutRequest request2 = new QOutRequest();
            request2 = new QOutRequest();
            request2.appid = houseTaxInfo.AppID;
            request2.serviceid = "QDP-FP-10003";
            request2.signType = "3";
            request2.signature = "";
            request2.content = par;
            request2.kpzddm = houseTaxInfo.InvoiceTerminalCode;
            string order2 = JsonConvert.SerializeObject(request2);
            //调用接口
            dbLog.LogMessage("全电发票查询请求:" + order2);
            t.InsertSystemLog("全电发票查询请求:" + order2);
            string _Response2 = DoHttpPost.DoPost(order2, url, "application/json");//调用发票接口
            dbLog.LogMessage("获取全电发票查询返回:" + _Response2);
            t.InsertSystemLog("获取全电发票查询返回:" + _Response2);
            QResponse response2 = JsonConvert.DeserializeObject<QResponse>(_Response2);
            // Code "0" means the invoice data is ready in the base64 data field.
            if (response2.code == "0")
            {
                QCheckResponse response3 = JsonConvert.DeserializeObject<QCheckResponse>(_Response2);
                string data = t.FromBase64String(response3.data);
                QData dataObj = JsonConvert.DeserializeObject<QData>(data);
                // The record's number and both file URL columns are overwritten with the service's
                // invoice number and PDF link.
                string updatesql = "update Bill_BillUsed set BillNum=@BillNum,BillJPGUrl=@BillJPGUrl,BillPDFUrl=@BillPDFUrl where ID=" + BillUsedID;
                ParameterList updatePar = new ParameterList();
                updatePar.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(dataObj.qdfphm));
                updatePar.addParameter("@BillJPGUrl", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(dataObj.pdf));
                updatePar.addParameter("@BillPDFUrl", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(dataObj.pdf));
                DataSource.Execute(updatesql, updatePar);
                // Returns the PDF link; any non-"0" code returns "" without touching the record.
                return dataObj.pdf;
            }
            else
                return "";
        }

        /// <summary>
        /// Looks up the type code of a used invoice through its BillType in
        /// Bill_BillBookSerailRule. Callers treat values above 3 as the JSON type.
        /// </summary>
        public int GetDzTaxType(long BillUsedID)
        {
            int DZTaxType = 0;
            // BillUsedID is a long and is concatenated into the SQL text.
            string sql = "select b.DZTaxType from Bill_BillUsed a with(nolock) inner join Bill_BillBookSerailRule b with(nolock) on a.BillType=b.BillType where a.ID=" + BillUsedID;
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            if (table != null && table.Rows.Count > 0)
            {
                // The first row's value is used; no row leaves the result at 0.
                DZTaxType = PublicFuction.CNullToInt(table.Rows[0][0]);
            }
            return DZTaxType;
        }

        /// <summary>
        /// Maps an InvType value to a BillType by matching it against DZTaxType in
        /// Bill_BillBookSerailRule.
        /// </summary>
        private string GetBillType(int invType)
        {
            string billType = string.Empty;
            // invType is an int and is concatenated into the SQL.
            string strSql2 = "SELECT * FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE DZTaxType=" + invType;//初始化发票种类
            DataTable dtInvType = new DataTable();
            DataSource.Query(strSql2, null, dtInvType);
            if (dtInvType.Rows.Count > 0)
            {
                // The first matching row's BillType is used; no match returns an empty string.
                billType = PublicFuction.CNullToStr(dtInvType.Rows[0]["BillType"]);
            }
            return billType;
        }
        /// <summary>
        /// Static fields are shared by all instances: one logger, one decrypted connection string
        /// read from AppSettings when the type is first used, and one PublicTools instance named t.
        /// A missing ConnectionString key throws during type initialization, so no instance can be
        /// created. conn is per instance and is used only by the constructors' parameter reads.
        /// </summary>
        private static ILogger dbLog = new DBLogger();
        //数据库连接字符串
        private static string ConnectionString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        //实例化数据库链接
        private SqlConnection conn = new SqlConnection(ConnectionString);

        //实例化公共类
        private static PublicTools t = new PublicTools();



        /// <summary>
        /// A get and set holder for one red-invoice detail line, with camelCase names. None of the
        /// methods shown fill it.
        /// </summary>
        public class RedDetailList
        {
            //优惠政策标识
            private bool _favouredPolicyFlag;

            //商品编码
            private string _goodsCode;

            //商品简称
            private string _goodsCodeAbb;

            //商品名称
            private string _goodsName;

            //规格型号
            private string _specType;

            //税额
            private string _taxAmount;

            //不含增值税金额
            private string _taxExcludedAmount;

            //税率
            private string _taxRate;

            //单位
            private string _unit;

            //含税标识
            private bool _withTaxFlag;

            /// <summary>
            /// Each property only reads or writes its backing field, with no checks or conversion.
            /// </summary>
            public bool favouredPolicyFlag
            {
                get
                {
                    return _favouredPolicyFlag;
                }

                set
                {
                    _favouredPolicyFlag = value;
                }
            }

            public string goodsCode
            {
                get
                {
                    return _goodsCode;
                }

                set
                {
                    _goodsCode = value;
                }
            }

            public string goodsCodeAbb
            {
                get
                {
                    return _goodsCodeAbb;
                }

                set
                {
                    _goodsCodeAbb = value;
                }
            }

            public string goodsName
            {
                get
                {
                    return _goodsName;
                }

                set
                {
                    _goodsName = value;
                }
            }

            public string specType
            {
                get
                {
                    return _specType;
                }

                set
                {
                    _specType = value;
                }
            }

            public string taxAmount
            {
                get
                {
                    return _taxAmount;
                }

                set
                {
                    _taxAmount = value;
                }
            }

            public string taxExcludedAmount
            {
                get
                {
                    return _taxExcludedAmount;
                }

                set
                {
                    _taxExcludedAmount = value;
                }
            }

            public string taxRate
            {
                get
                {
                    return _taxRate;
                }

                set
                {
                    _taxRate = value;
                }
            }

            public string unit
            {
                get
                {
                    return _unit;
                }

                set
                {
                    _unit = value;
                }
            }

            public bool withTaxFlag
            {
                get
                {
                    return _withTaxFlag;
                }

                set
                {
                    _withTaxFlag = value;
                }
            }
        }
        #region "类定义"
        //全电接口发票明细
        public class Qmxxx
        {
            //含税单价
            private string _hsdj;

            //发票行性质
            private string _fphxz;

            //零税率标识
            private string _lslbs;

            //优惠政策标识
            private string _yhzcbs;

            //增值税特殊管理
            private string _zzstsgl;

            //税额
            private decimal _se;

            //商品数量
            private string _spsl;

            //商品名称
            private string _spmc;

            //含税金额
            private decimal _hsje;

            //单据行号
            private string _djhh;

            //税率
            private decimal _tax;

            //税收分类编码
            private string _ssbm;

            //计量单位
            private string _jldw;

            /// <summary>
            /// In Qmxxx, each property name is a JSON key of a line in the issue request. Strings
            /// such as spsl and hsdj carry formatted numbers, while se, hsje and tax are decimals.
            /// </summary>
            public string hsdj
            {
                get
                {
                    return _hsdj;
                }

                set
                {
                    _hsdj = value;
                }
            }

            public string fphxz
            {
                get
                {
                    return _fphxz;
                }

                set
                {
                    _fphxz = value;
                }
            }

            public string lslbs
            {
                get
                {
                    return _lslbs;
                }

                set
                {
                    _lslbs = value;
                }
            }

            public string yhzcbs
            {
                get
                {
                    return _yhzcbs;
                }

                set
                {
                    _yhzcbs = value;
                }
            }

            public string zzstsgl
            {
                get
                {
                    return _zzstsgl;
                }

                set
                {
                    _zzstsgl = value;
                }
            }

            public decimal se
            {
                get
                {
                    return _se;
                }

                set
                {
                    _se = value;
                }
            }

            public string spsl
            {
                get
                {
                    return _spsl;
                }

                set
                {
                    _spsl = value;
                }
            }

            public string spmc
            {
                get
                {
                    return _spmc;
                }

                set
                {
                    _spmc = value;
                }
            }

            public decimal hsje
            {
                get
                {
                    return _hsje;
                }

                set
                {
                    _hsje = value;
                }
            }

            public string djhh
            {
                get
                {
                    return _djhh;
                }

                set
                {
                    _djhh = value;
                }
            }

            public decimal tax
            {
                get
                {
                    return _tax;
                }

                set
                {
                    _tax = value;
                }
            }

            public string ssbm
            {
                get
                {
                    return _ssbm;
                }

                set
                {
                    _ssbm = value;
                }
            }

            public string jldw
            {
                get
                {
                    return _jldw;
                }

                set
                {
                    _jldw = value;
                }
            }
        }

        /// <summary>
        /// Construction-service business elements, filled from parts 0 to 4 of the "|"-separated
        /// TDYS03 text when it has five parts or fewer.
        /// </summary>
        public class JZFW
        {
            //建筑服务发生地
            private string _jzfwfsd;

            //地址全称
            private string _fulladdress;

            //跨地市标志
            private string _kdsbz;

            //建筑项目名称
            private string _jzxmmc;

            //土地增值税项目编号
            private string _tdzzsxmbh;

            /// <summary>
            /// Part 0 of TDYS03; the remaining properties take parts 1 to 4 in declaration order.
            /// </summary>
            public string jzfwfsd
            {
                get
                {
                    return _jzfwfsd;
                }

                set
                {
                    _jzfwfsd = value;
                }
            }

            public string fulladdress
            {
                get
                {
                    return _fulladdress;
                }

                set
                {
                    _fulladdress = value;
                }
            }

            public string kdsbz
            {
                get
                {
                    return _kdsbz;
                }

                set
                {
                    _kdsbz = value;
                }
            }

            public string jzxmmc
            {
                get
                {
                    return _jzxmmc;
                }

                set
                {
                    _jzxmmc = value;
                }
            }

            public string tdzzsxmbh
            {
                get
                {
                    return _tdzzsxmbh;
                }

                set
                {
                    _tdzzsxmbh = value;
                }
            }
        }

        /// <summary>
        /// Property-rental business elements, filled from parts 0 to 6 of TDYS03 when it has more
        /// than five parts.
        /// </summary>
        public class BDCJYZLFW
        {
            //不动产地址
            private string _bdcdz;

            //地址全称
            private string _fulladdress;

            //跨地市标志
            private string _kdsbz;

            //租赁期起止
            private string _zlqqz;

            //产权证号
            private string _cqzsh;

            //面积单位
            private string _dw;

            /// <summary>
            /// bdcdz is part 0. zlqqz joins parts 3 and 4 with a space, cqzsh is part 5 and dw is
            /// part 6.
            /// </summary>
            public string bdcdz
            {
                get
                {
                    return _bdcdz;
                }

                set
                {
                    _bdcdz = value;
                }
            }

            public string fulladdress
            {
                get
                {
                    return _fulladdress;
                }

                set
                {
                    _fulladdress = value;
                }
            }

            public string kdsbz
            {
                get
                {
                    return _kdsbz;
                }

                set
                {
                    _kdsbz = value;
                }
            }

            public string zlqqz
            {
                get
                {
                    return _zlqqz;
                }

                set
                {
                    _zlqqz = value;
                }
            }

            public string cqzsh
            {
                get
                {
                    return _cqzsh;
                }

                set
                {
                    _cqzsh = value;
                }
            }

            public string dw
            {
                get
                {
                    return _dw;
                }

                set
                {
                    _dw = value;
                }
            }
        }
        /// <summary>
        /// Inner JSON of an issue request. Newtonsoft writes each public property under its own
        /// name, so renaming a property changes the key the service receives, and properties left
        /// unset are written as null.
        /// </summary>
        public class QRequest
        {

            //客户税号
            private string _khsh;
            //客户名称
            private string _khmc;
            //开票类型
            private string _kplx;
            /// <summary>
            /// gsdm holds the service user name from the settings and zppzdm is always sent empty.
            /// </summary>
            private string _gsdm;
            private string _zppzdm;
            //客户地址电话
            private string _khdzdh;
            //扣除额
            private string _kce;
            //合计金额
            private string _hjje;
            private string _sfwzzfp;
            //购方是否自然人
            private string _gmfzrrbs;
            //是否展示销方银行账号
            private string _sfzsxsfyhzh;
            /// <summary>
            /// spflxConfirm is "0" for buyer names shorter than five characters and empty
            /// otherwise.
            /// </summary>
            private string _spflxConfirm;
            //购方邮箱
            private string _gmfEmail;
            //购方手机
            private string _gmfMobile;
            //客户银行账号
            private string _khyhzh;
            //含税标志
            private int _hsbz;
            //备注
            private string _bz;
            //明细项目
            private List<Qmxxx> _mxxx;

            //销方地址电话
            private string _xfdzdh;
            private string _kjly;
            //清单标志
            private string _qdbz;
            /// <summary>
            /// yhdm holds the service password; PostQDZFPBillInfo replaces it with "***" only for
            /// the logged copy.
            /// </summary>
            private string _yhdm;
            //开票终端代码
            private string _kpzddm;
            //单据编号
            private string _djbh;
            //发票代码
            private string _fpdm;

            //合计税额
            private string _hjse;

            //特定业务类型
            private string _tdyslxdm;

            //开票人
            private string _kpr;

            //复核人
            private string _fhr;

            //收款人
            private string _skr;

            //销方银行账号
            private string _xfyhzh;

            //发票类型
            private string _fplxdm;

            //含税金额
            private string _hsje;

            //征收方式
            private string _zsfs;
            //发票号码
            private string _fphm;
            //部门代码
            private string _bmdm;
            //建筑服务
            private JZFW _jzfw;
            //不动产经营租赁服务
            private BDCJYZLFW _bdcjyzlfw;
            /// <summary>
            /// Expression-bodied get and set accessors with no checks.
            /// </summary>
            public string khsh { get => _khsh; set => _khsh = value; }
            public string khmc { get => _khmc; set => _khmc = value; }
            public string kplx { get => _kplx; set => _kplx = value; }
            public string gsdm { get => _gsdm; set => _gsdm = value; }
            public string zppzdm { get => _zppzdm; set => _zppzdm = value; }
            public string khdzdh { get => _khdzdh; set => _khdzdh = value; }
            public string kce { get => _kce; set => _kce = value; }
            public string hjje { get => _hjje; set => _hjje = value; }
            public string sfwzzfp { get => _sfwzzfp; set => _sfwzzfp = value; }
            public string gmfzrrbs { get => _gmfzrrbs; set => _gmfzrrbs = value; }
            public string sfzsxsfyhzh { get => _sfzsxsfyhzh; set => _sfzsxsfyhzh = value; }
            public string spflxConfirm { get => _spflxConfirm; set => _spflxConfirm = value; }
            public string gmfEmail { get => _gmfEmail; set => _gmfEmail = value; }
            public string gmfMobile { get => _gmfMobile; set => _gmfMobile = value; }
            public string khyhzh { get => _khyhzh; set => _khyhzh = value; }
            public int hsbz { get => _hsbz; set => _hsbz = value; }
            public string bz { get => _bz; set => _bz = value; }
            /// <summary>
            /// The line list; each Qmxxx becomes one object in the mxxx array.
            /// </summary>
            public List<Qmxxx> mxxx { get => _mxxx; set => _mxxx = value; }
            public string xfdzdh { get => _xfdzdh; set => _xfdzdh = value; }
            public string kjly { get => _kjly; set => _kjly = value; }
            public string qdbz { get => _qdbz; set => _qdbz = value; }
            /// <summary>
            /// Serialized with the real password for posting and with "***" for logging.
            /// </summary>
            public string yhdm { get => _yhdm; set => _yhdm = value; }
            public string kpzddm { get => _kpzddm; set => _kpzddm = value; }
            public string djbh { get => _djbh; set => _djbh = value; }
            public string fpdm { get => _fpdm; set => _fpdm = value; }
            public string hjse { get => _hjse; set => _hjse = value; }
            public string tdyslxdm { get => _tdyslxdm; set => _tdyslxdm = value; }
            public string kpr { get => _kpr; set => _kpr = value; }
            public string fhr { get => _fhr; set => _fhr = value; }
            public string skr { get => _skr; set => _skr = value; }
            public string xfyhzh { get => _xfyhzh; set => _xfyhzh = value; }
            public string fplxdm { get => _fplxdm; set => _fplxdm = value; }
            public string hsje { get => _hsje; set => _hsje = value; }
            public string zsfs { get => _zsfs; set => _zsfs = value; }
            public string fphm { get => _fphm; set => _fphm = value; }
            public string bmdm { get => _bmdm; set => _bmdm = value; }
            public JZFW jzfw { get => _jzfw; set => _jzfw = value; }
            public BDCJYZLFW bdcjyzlfw { get => _bdcjyzlfw; set => _bdcjyzlfw = value; }
        }
        /// <summary>
        /// Outer JSON envelope for every call to the JSON service: serviceid picks the operation
        /// and content holds the base64 of the inner JSON.
        /// </summary>
        public class QOutRequest
        {
            /// <summary>
            /// These backing fields are private, so only the properties below appear in the
            /// serialized JSON.
            /// </summary>
            private string _appid;
            private string _serviceid;
            private string _kpzddm;
            private string _signType;
            private string _signature;
            private string _content;

            public string appid { get => _appid; set => _appid = value; }
            public string serviceid { get => _serviceid; set => _serviceid = value; }
            /// <summary>
            /// Set only on the application and query envelopes; the issue envelope and OuterRed
            /// leave it null.
            /// </summary>
            public string kpzddm { get => _kpzddm; set => _kpzddm = value; }
            public string signType { get => _signType; set => _signType = value; }
            public string signature { get => _signature; set => _signature = value; }
            /// <summary>
            /// Always base64 text produced by t.ToBase64String.
            /// </summary>
            public string content { get => _content; set => _content = value; }
        }

        /// <summary>
        /// Common reply shape: code "0" means success, and the other paths join message and renson
        /// into the error text.
        /// </summary>
        public class QResponse
        {
            private string _code;
            private string _message;
            private string _renson;

            /// <summary>
            /// Missing keys in a reply leave these properties null, and the callers then compare or
            /// concatenate those nulls.
            /// </summary>
            public string code { get => _code; set => _code = value; }
            public string message { get => _message; set => _message = value; }
            public string renson { get => _renson; set => _renson = value; }
        }

        /// <summary>
        /// 返回值
        /// </summary>
        public class QCheckResponse : QResponse
        {
            /// <summary>
            /// Base64 text holding a JSON QData object; it is filled only on replies that carry
            /// invoice data.
            /// </summary>
            string _data;
            public string data { get => _data; set => _data = value; }
        }

        /// <summary>
        /// 返回值
        /// </summary>
        public class QData
        {
            /// <summary>
            /// Decoded from QCheckResponse.data: the invoice number, issue date and a PDF link that
            /// callers use for both the JPG and PDF URLs.
            /// </summary>
            string _qdfphm;
            string _kprq;
            string _pdf;

            /// <summary>
            /// kprq is passed on as the bill date exactly as the service sends it.
            /// </summary>
            public string qdfphm { get => _qdfphm; set => _qdfphm = value; }
            public string kprq { get => _kprq; set => _kprq = value; }
            public string pdf { get => _pdf; set => _pdf = value; }
        }
        /// <summary>
        /// Body of a red-letter application (service QDP-FP-10006), built in RedApply. The signed
        /// totals are two-decimal strings.
        /// </summary>
        public class ApplyRequest
        {
            /// <summary>
            /// djbh is the new serial number; yqdfphm, or yfpdm with yfphm, identify the original
            /// invoice.
            /// </summary>
            private string _djbh;
            private string _yqdfphm;
            private string _ydjbh;
            private string _yfpdm;
            private string _yfphm;
            private string _hsje;
            private string _hjje;
            private string _hjse;
            private string _chyydm;
            private string _kpzddm;
            private List<ApplyMX> _mxxx;

            public string djbh { get => _djbh; set => _djbh = value; }
            /// <summary>
            /// Empty when CheckQDDzTaxType is 1, otherwise the original invoice number.
            /// </summary>
            public string yqdfphm { get => _yqdfphm; set => _yqdfphm = value; }
            public string ydjbh { get => _ydjbh; set => _ydjbh = value; }
            public string yfpdm { get => _yfpdm; set => _yfpdm = value; }
            public string yfphm { get => _yfphm; set => _yfphm = value; }
            public string hsje { get => _hsje; set => _hsje = value; }
            public string hjje { get => _hjje; set => _hjje = value; }
            public string hjse { get => _hjse; set => _hjse = value; }
            public string chyydm { get => _chyydm; set => _chyydm = value; }
            public string kpzddm { get => _kpzddm; set => _kpzddm = value; }
            public List<ApplyMX> mxxx { get => _mxxx; set => _mxxx = value; }
        }
        /// <summary>
        /// One line of a red application: quantities and amounts carry the sign, while unit prices
        /// are positive and rounded to two decimals.
        /// </summary>
        public class ApplyMX
        {
            /// <summary>
            /// djhh is the zero-based row index as text.
            /// </summary>
            private string _djhh;
            private string _spsl;
            private string _hsdj;
            private string _hsje;
            private string _bhsdj;
            private string _bhsje;
            private string _se;

            public string djhh { get => _djhh; set => _djhh = value; }
            public string spsl { get => _spsl; set => _spsl = value; }
            /// <summary>
            /// hsdj is the price with tax per unit, bhsdj the price without tax; hsje, bhsje and se
            /// are the signed line totals.
            /// </summary>
            public string hsdj { get => _hsdj; set => _hsdj = value; }
            public string hsje { get => _hsje; set => _hsje = value; }
            public string bhsdj { get => _bhsdj; set => _bhsdj = value; }
            public string bhsje { get => _bhsje; set => _bhsje = value; }
            public string se { get => _se; set => _se = value; }
        }
        /// <summary>
        /// Request body for ApplyResultSearch, sent without an envelope. Only czlx and djbh vary;
        /// code, message and the empty IDs are fixed.
        /// </summary>
        public class ApplyResult
        {
            private string _czlx;
            private string _code;
            private string _message;
            private string _renson;
            private string _djbh;
            private string _hzfpxxqrdbh;
            private string _uuid;

            /// <summary>
            /// czlx is set to "6" by its only caller.
            /// </summary>
            public string czlx { get => _czlx; set => _czlx = value; }
            public string code { get => _code; set => _code = value; }
            public string message { get => _message; set => _message = value; }
            public string renson { get => _renson; set => _renson = value; }
            public string djbh { get => _djbh; set => _djbh = value; }
            public string hzfpxxqrdbh { get => _hzfpxxqrdbh; set => _hzfpxxqrdbh = value; }
            public string uuid { get => _uuid; set => _uuid = value; }
        }
        #endregion
    }
}
