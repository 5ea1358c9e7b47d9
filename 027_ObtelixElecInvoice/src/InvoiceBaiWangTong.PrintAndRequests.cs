/*
 * Queries an issued invoice on the tax platform and turns the reply into the XML and token a local
 * print control needs, and sends platform requests for invoice, red-letter and push operations.
 * GetPrintTaxInfo finds the bill row and queries the platform through PostInvoice. It reshapes the
 * JSON reply into grouped XML, posts a margin setting to the local print service, and returns a
 * query string built from GetCodeByOutDate's token and the Base64 XML. PostInvoice and
 * PostInvoiceQ wrap a payload in an envelope, log a copy with the private key masked, and post it
 * to a gateway chosen by company ID or system parameter. GetIsUploadDataTable and UpDateIsUpload
 * read and set upload fields on Bill_BillUsed rows matched by invoice number and, when set, YFPDM.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Xml;
using System.Data;
using System.Text.RegularExpressions;
using COSystemLib.Ado;
using COSystemLib;
using COSystemLib.Base;
using Newtonsoft.Json;
using COSystemLib.Log;
using DESDZFP;


namespace Obtelix.ElecInvoice
{
    public partial class InvoiceBaiWangTong
    {
        /// <summary>
        /// 获取打印发票控件参数。
        /// </summary>
        public string GetPrintTaxInfo(string billType, string billNum, string billCode, string outdate, string printname, string printTop, string printLeft)
        {
            // Invoice type code defaults to "004". A billType of "2" gives "007", and "3" or any
            // other value keeps "004".
            string invoiceType = "004";
            if (billType == "2")
            {
                invoiceType = "007";
            }
            if (billType == "3")
            {
                invoiceType = "004";
            }
            string sql = "select ID from Bill_BillUsed with(nolock) where BillCode='{0}' and BillNum='{1}'";
            // Quotes in code and number are doubled by EscapeSqlValue before being formatted into
            // the query. Only the first returned row's ID is used.
            sql = string.Format(sql, EscapeSqlValue(billCode), EscapeSqlValue(billNum));

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            long id = 0;
            if (dt != null && dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            // No matching row, or a null ID converted to 0, stops the print with an exception.
            if (id == 0)
            {
                throw new Exception("没有发票");
            }
            HouseTaxInfo info = new HouseTaxInfo();
            info = t.GetHouseTaxSetting(id);
            SystemParamValue sp = new SystemParamValue();
            string machineCode = sp.getParamValue("3035200605", "21");//机器编号
            string taxCode = sp.getParamValue("3035200605", "5");//税盘号
            string password = sp.getParamValue("3035200605", "6");//证书密码
            string uniqueIdentify = sp.getParamValue("3035200605", "7");
            string isttwzt = sp.getParamValue("3035200605", "10");//是否采用特殊网站
            // The terminal code from the house tax setting replaces the machine code read from
            // parameters, so the parameter value never reaches the request.
            machineCode = info.InvoiceTerminalCode;
            // The query condition is the bill code followed by the bill number twice. For example,
            // code "A" and number "1" give "A11".
            ContentObj o = new ContentObj()
            {
                cxfs = "0",
                cxtj = billCode + billNum + billNum,
                fplxdm = invoiceType,
                kpzdbs = machineCode,
                
            };

            taxControlEquipment e = new taxControlEquipment()
            {
                businessCode="inquiryInvoice",
                content = o
            };
            isttwzt = info.Password;
            // Arguments bind by position: taxCode fills service_IP, password fills companyPriKey,
            // isttwzt (now info.Password) fills enterpriseCode, and uniqueIdentify fills
            // platFormPubKey.
            string p = PostInvoice(taxCode, "inquiryInvoice", password, isttwzt, uniqueIdentify, e);
            // The reply carries nested objects as quoted JSON strings. Removing the quotes around
            // braces and every backslash turns them into real nested objects so the
            // deserialization below works. Escaped characters inside values lose their backslashes
            // too.
            p = p.Replace("\"{", "{");
            p = p.Replace("}\"", "}");
            p = p.Replace("\\", "");
            RepnoseCode RC = Newtonsoft.Json.JsonConvert.DeserializeObject<RepnoseCode>(p);
            // Two checks run in order. First, a secureCode other than "0000" fails at the gateway
            // level. Then a message code other than "0" throws with the platform's own message
            // text.
            if (RC.secureCode != "0000")
            {
                throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
            }
            if (RC.message.code != "0")
            {
                throw new Exception(RC.message.messages);
            }
            // Everything is wrapped in a <root> element, and each JSON array item becomes a
            // repeated element of the same name.
            XmlDocument csDoc = JsonConvert.DeserializeXmlNode(p, "root");
            string xml = csDoc.OuterXml;
            // The lazy match takes only the content of the first fyxm element. That content then
            // replaces every qdxm element whose content equals the first qdxm match.
            Regex a1 = new Regex(@"(?<=(<fyxm>))[.\s\S]*?(?=(</fyxm>))", RegexOptions.Multiline | RegexOptions.Singleline);
            var aa1 = a1.Match(xml).Value;

            Regex a2 = new Regex(@"(?<=(<qdxm>))[.\s\S]*?(?=(</qdxm>))", RegexOptions.Multiline | RegexOptions.Singleline);
            var aa2 = a2.Match(xml).Value;

            xml = xml.Replace("<qdxm>" + aa2 + "</qdxm>", "<qdxm>" + aa1 + "</qdxm>");

            // The single kpxx record is wrapped in one group with xh="1", the layout the print
            // control expects for repeated sections.
            xml = xml.Replace("<kpxx>", "<kpxx count=\"1\"><group xh=\"1\">");
            xml = xml.Replace("</kpxx>", "</group></kpxx>");
            // The fyxm item count is used as the count attribute for both fyxm and qtxm. Only
            // items numbered 1 to 10 are rewritten. Trace for three items: "<fyxm><xh>1</xh>"
            // becomes the count="3" header with group 1. Each later "<fyxm><xh>n</xh>" becomes a
            // group, and "</fyxm><gr" closes the previous group. The last "</fyxm>" becomes
            // "</group></fyxm>", and any doubled "</group>" collapses.
            int tatol = Regex.Matches(xml, @"<fyxm>").Count;
            for (int i = 1; i <= 10; i++)
            {
                if (i == 1)
                {
                    xml = xml.Replace("<fyxm><xh>1</xh>", "<fyxm count=\"" + tatol + "\"><group xh=\"" + i + "\">");
                    xml = xml.Replace("<qtxm><xh>1</xh>", "<qtxm count=\"" + tatol + "\"><group xh=\"" + i + "\">");
                }
                else
                {
                    xml = xml.Replace("<fyxm><xh>" + i + "</xh>", "<group xh=\"" + i + "\">");
                    xml = xml.Replace("<qtxm><xh>" + i + "</xh>", "<group xh=\"" + i + "\">");
                }
            }
            xml = xml.Replace("</fyxm><gr", "</group><gr");
            xml = xml.Replace("</qtxm><gr", "</group><gr");
            xml = xml.Replace("</fyxm>", "</group></fyxm>");
            xml = xml.Replace("</qtxm>", "</group></qtxm>");
            xml = xml.Replace("</group></group>", "</group>");
            // Drops the kpxx record's own index, which sits just before fpdm, since the group
            // wrapper now carries it.
            xml = xml.Replace("<xh>1</xh><fpdm>", "<fpdm>");
            string sLogoRect = sp.getParamValue("3035200605", "27");
            string sDyfs = sp.getParamValue("3035200605", "28");


            string[] sLogoRectArr = sLogoRect.Split(',');

            // Renames by plain text substitution, so any "content" or "messages" text inside
            // values is renamed as well.
            xml = xml.Replace("content", "returndata");
            xml = xml.Replace("messages", "returnmsg");
            xml = xml.Replace("<code>", "<returncode>").Replace("</code>", "</returncode>");
            // The message element becomes the body. The print header fields (invoice type, dylx
            // "0", print mode from parameter "28", printer name) are appended before it closes.
            xml = xml.Replace("<message>", "<body yylxdm=\"1\">");
            string qiatou = "<fplxdm>{0}</fplxdm><dylx>{1}</dylx><dyfs>{2}</dyfs><printername>{3}</printername>";
            qiatou = string.Format(qiatou, invoiceType, "0", sDyfs, printname);
            xml = xml.Replace("</message>", qiatou + "</body>");
            xml = xml.Replace("<secureCode>0000</secureCode>", "");
            // The whole document becomes business 20007, with the secureCode element removed
            // above.
            xml = xml.Replace("<root>", "<business id=\"20007\" comment=\"发票查询\">");
            xml = xml.Replace("</root>", "</business>");
            xml = "<?xml version=\"1.0\" encoding=\"gbk\"?>" + xml;
            //以下为打印控件需要的参数
            string codeEncode = EncodeBase64(xml);
            // outdate is the print service's JSON reply. Its first string value is decoded and
            // signed into the strm token.
            string codeJiaMi = GetCodeByOutDate(outdate);
            // Margin settings use business 20003 with caller-supplied top and left values. They
            // are logged raw but sent Base64-encoded, and the reply is only logged, never checked.
            string sDyCanShu = "<?xml version=\"1.0\" encoding=\"gbk\"?><business id=\"20003\" comment=\"页边距设置\"><body yylxdm=\"1\"><fplxdm>" + invoiceType + "</fplxdm><top>" + printTop + "</top><left>" + printLeft + "</left></body></business>";
            dbLog.LogMessage("页边距设置请求:http://127.0.0.1:6688?id=dy&strm=" + codeJiaMi + "&in=" + sDyCanShu + "&callback=1234");
            t.InsertSystemLog("页边距设置请求:http://127.0.0.1:6688?id=dy&strm=" + codeJiaMi + "&in=" + sDyCanShu + "&callback=1234");
            Dictionary<string, string> headerToken = new Dictionary<string, string>();
            string r = DoHttpPost.DoPostUtf8(headerToken, "http://127.0.0.1:6688?id=dy&strm=" + codeJiaMi + "&in=" + EncodeBase64(sDyCanShu) + "&callback=1234");
            dbLog.LogMessage("页边距设置返回:" + r);
            t.InsertSystemLog("页边距设置返回:" + r);
            // The caller receives the token and the Base64 query XML, ready to append to a
            // print-control request.
            return "strm=" + codeJiaMi + "&in=" + codeEncode;
        }




        /// <summary>
        /// 对时间进行加密，strm和callback 
        /// 注意：strm：长度最大 windows64系统：254字符，windows32系统：128字符。
        /// </summary>
        public string GetCodeByOutDate(string json)
        {
            // Captures the text between the first `:"` and the next quote, which is the first
            // string value in the JSON. For example, {"r":"QUJD"} yields "QUJD", which decodes to
            // "ABC" before encryption.
            Regex a2 = new Regex(@"(?<=(:""))[.\s\S]*?(?=(""))", RegexOptions.Multiline | RegexOptions.Singleline);
            string json2 = a2.Match(json).Value;
            string start = DecodeBase64(json2); //返回的加密数据base6解码

            string p = "RSA_PRIVATE_KEY_PLACEHOLDER";

            // The key is converted from Java format to the .NET form before RSAEncryptByPrivateKey
            // uses it.
            string privateKey = DESDZFP.RSAConverter.RSAPrivateKeyJava2DotNet(p);
            start = DESDZFP.RSAConverter.RSAEncryptByPrivateKey(privateKey, start);
            return start;
        }
        /// <summary>
        /// 对时间进行加密，strm和callback 
        /// </summary>
        public string GetCode()
        {
            Dictionary<string, string> headerToken = new Dictionary<string, string>();
            // Asks the local print service for a random value. That value is then extracted,
            // Base64-decoded and encrypted exactly as in GetCodeByOutDate.
            string result = DoHttpPost.DoPostUtf8(headerToken, "http://127.0.0.1:6688?r=demo&callback=1233");
            dbLog.LogMessage("独立打印获取随机数请求返回:" + result);
            t.InsertSystemLog("独立打印获取随机数请求返回:" + result);

            Regex r = new Regex(@"(?<=(:""))[.\s\S]*?(?=(""))", RegexOptions.Multiline | RegexOptions.Singleline);
            string json = r.Match(result).Value;
            string start = DecodeBase64(json); //返回的加密数据base6解码

            string p = "RSA_PRIVATE_KEY_PLACEHOLDER";

            string privateKey = DESDZFP.RSAConverter.RSAPrivateKeyJava2DotNet(p);
            start = DESDZFP.RSAConverter.RSAEncryptByPrivateKey(privateKey, start);
            return start;
        }
        #region /*开票相关代码*/开票的构造
        public static string DecodeBase64(Encoding encode, string result)
        {
            string decode = "";
            // Invalid Base64 throws here, outside the try. Only a failure in GetString falls back
            // to returning the input unchanged.
            byte[] bytes = Convert.FromBase64String(result);
            try
            {
                decode = encode.GetString(bytes);
            }
            catch
            {
                decode = result;
            }
            return decode;
        }

        public static string DecodeBase64(string result)
        {
            // UTF-8 is the default encoding for both Base64 helpers.
            return DecodeBase64(Encoding.UTF8, result);
        }

        public static string EncodeBase64(Encoding encode, string source)
        {
            string encode2 = "";
            // A null source throws in GetBytes before the try. The catch only covers
            // ToBase64String.
            byte[] bytes = encode.GetBytes(source);
            try
            {
                encode2 = Convert.ToBase64String(bytes);
            }
            catch
            {
                encode2 = source;
            }
            return encode2;
        }

        public static string EncodeBase64(string source)
        {
            return EncodeBase64(Encoding.UTF8, source);
        }
        /// <summary>
        /// Sets the customer and signer fields and clears the original invoice number and code. It
        /// also reads skMessage from parameter "3035200655"/"1" through conn.
        /// </summary>
        public InvoiceBaiWangTong(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone)
        {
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
            SystemParamValue sp = new SystemParamValue();
            skMessage = sp.getParamValue(conn, "3035200655", "1");
        }
        /// <summary>
        /// Carries the original invoice number and code (YFPHM/YFPDM), which the upload queries
        /// below use as filters. The remark is set to empty.
        /// </summary>
        public InvoiceBaiWangTong(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount)
        {
            this.YFPHM = yFPHM;
            this.YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = "";

        }
        /// <summary>
        /// Same as the previous constructor, plus TZDBH.
        /// </summary>
        public InvoiceBaiWangTong(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount, string tZDBH)
        {
            this.YFPHM = yFPHM;
            this.YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = "";
            this.TZDBH = tZDBH;
        }
        #endregion

        #region 全电发票
        /// <summary>
        /// 请求接口
        /// </summary>
        public string PostInvoiceQ(string service_IP, string businessCode, string companyPriKey, string enterpriseCode, string platFormPubKey, object obj)
        {
            // The path segment depends on businessCode. For example, "applyRedConfirmForm" gives
            // "<base>/api/billingAll/v1/redConfirmForm/applyRedConfirmForm". Any code not listed
            // uses "invoice".
            String reqUrl = "invoice";
            if (businessCode == "queryApplicationPreparationInfo" || businessCode == "applyRedConfirmForm")
            {
                reqUrl = "redConfirmForm";
            }
            if (businessCode == "queryAsynResult")
            {
                reqUrl = "asyn";
            }
            // Removes "/api/billing" from the configured address, so "host/api/billing" becomes
            // "host" before the billingAll path is added.
            service_IP = service_IP.Replace("/api/billing", "");
            String url = service_IP + "/api/billingAll/v1/" + reqUrl + "/" + businessCode;
            // reqMsgId has one-second resolution, so two requests in the same second share an ID.
            string reqMsgId = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            SystemParamValue sp = new SystemParamValue();
            string thirdPlatformCode = sp.getParamValue("3035200605", "23");
            string accessType = "1";//不走易元则填1  
            // accessType is "2" only when third-party platform code parameter "23" is set.
            // Otherwise it is "1".
            if (string.IsNullOrEmpty(thirdPlatformCode))
            {
                accessType = "1";
            }
            else
            {
                accessType = "2";
            }
            PublicJsonQ pj = new PublicJsonQ
            {
                accessType = accessType,
                businessCode = businessCode,
                companyPriKey = companyPriKey,
                content = obj,
                enterpriseCode = enterpriseCode,
                platFormPubKey = platFormPubKey,
                productCode = "",
                reqMsgId = reqMsgId,
                thirdPlatformCode = thirdPlatformCode,
                url = url,
                contentType = "1"
            };

            // The real key goes into order, which is what gets posted. The key is masked only
            // afterwards, for the logged copy.
            string order = Newtonsoft.Json.JsonConvert.SerializeObject(pj);
            pj.companyPriKey = "***";
            string logOrder = Newtonsoft.Json.JsonConvert.SerializeObject(pj);

            string s = "全电开票请求" + businessCode;
            dbLog.LogMessage(s + "：" + url + "?order=" + logOrder);
            t.InsertSystemLog(s + "：" + url + "?order=" + logOrder);
            string qdjsonStr = "";
            // Company 240 always uses a fixed gateway. Other companies use parameter "31", or a
            // built-in default when that parameter is empty.
            if (new SystemCompany().CompanyID == 240)
            {
                qdjsonStr = COSystemLib.Base.DoHttpPost.DoPostJson(order, "http://10.128.5.82:10001/security/access");
            }
            else
            {
                string qdWebUrl = sp.getParamValue("3035200605", "31");
                if (string.IsNullOrEmpty(qdWebUrl))
                {
                    qdWebUrl = "http://203.0.113.10:50092/security/access";
                }
                qdjsonStr = COSystemLib.Base.DoHttpPost.DoPostJson(order, qdWebUrl);
            }
            dbLog.LogMessage("全电发票开票返回：" + qdjsonStr);
            t.InsertSystemLog("全电发票开票返回：" + qdjsonStr);
            return qdjsonStr;

        }

        #endregion


        /// <summary>
        /// 请求接口
        /// </summary>
        public string PostInvoice(string service_IP, string businessCode, string companyPriKey, string enterpriseCode, string platFormPubKey, object obj)
        {
            // Operations not listed below go to invoiceOpening. "inquiryInvoice", for example,
            // gives service_IP + "/v1/inquiryInterface/inquiryInvoice".
            String reqUrl = "/v1/invoiceOpening/";
            string sLog = "发票开票请求";
            string sLog1 = "发票开票返回";
            if (businessCode == "queryPdf")//获取PDF文件
                reqUrl = "/v1/electronicPlatform/";
            if (businessCode == "inquiryInvoice")//发票查询 
            {
                reqUrl = "/v1/inquiryInterface/";
            }
            if (businessCode == "redInformationTableUpload")//红字申请单上传
            {
                reqUrl = "/v1/redInformationTable/";
            }
            if (businessCode == "redInformationTableDownload")//红字申请单下载
            {
                reqUrl = "/v1/redInformationTable/";
            }
            if (businessCode == "invoicePush")//电子发票推送
            {
                reqUrl = "/v1/electronicPlatform/";
                sLog = "电子发票推送请求";
                sLog1 = "电子发票推送返回";
            }
            // 发票开具共享操作参数
            string reqMsgId = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            SystemParamValue sp = new SystemParamValue();
            string thirdPlatformCode = sp.getParamValue("3035200605", "23");
            string accessType = "1";//不走易元则填1  
            if (string.IsNullOrEmpty(thirdPlatformCode))
            {
                accessType = "1";
            }
            else
            {
                accessType = "2";
            }
            PublicJson pj = new PublicJson
            {
                accessType = accessType,
                businessCode = businessCode,
                companyPriKey = companyPriKey,
                content = obj,
                enterpriseCode = enterpriseCode,
                platFormPubKey = platFormPubKey,
                productCode = "",
                reqMsgId = reqMsgId,
                thirdPlatformCode = thirdPlatformCode,
                url = service_IP + @reqUrl + businessCode,

            };

            string order = Newtonsoft.Json.JsonConvert.SerializeObject(pj);
            pj.companyPriKey = "***";
            string logOrder = Newtonsoft.Json.JsonConvert.SerializeObject(pj);
            // The log shows service_IP and businessCode only, not the full reqUrl path.
            dbLog.LogMessage(sLog + ":" + service_IP + "/" + businessCode + "?order=" + logOrder);
            t.InsertSystemLog(sLog + ":" + service_IP + "/" + businessCode + "?order=" + logOrder);
            string jsonStr = "";
            // Gateway selection is identical to PostInvoiceQ.
            if (new SystemCompany().CompanyID == 240)
            {
                jsonStr = COSystemLib.Base.DoHttpPost.DoPostJson(order, "http://10.128.5.82:10001/security/access");
            }
            else
            {
                string qdWebUrl = sp.getParamValue("3035200605", "31");
                if (string.IsNullOrEmpty(qdWebUrl))
                {
                    qdWebUrl = "http://203.0.113.10:50092/security/access";
                }
                jsonStr = COSystemLib.Base.DoHttpPost.DoPostJson(order, qdWebUrl);
            }



            dbLog.LogMessage(sLog1 + ":" + jsonStr);
            t.InsertSystemLog(sLog1 + ":" + jsonStr);
            return jsonStr;
        }

        /// <summary>
        /// 获取是否已经上传
        /// </summary>
        /// <returns></returns>
        public DataTable GetIsUploadDataTable(string YFPHM)
        {
            DataTable dt = new DataTable();
            // This matches on invoice number, limited to the original invoice code when one is
            // known.
            string sql = "select IsRedUpload,XXBBH from Bill_BillUsed where BillNum='" + EscapeSqlValue(YFPHM) + "'";
            ParameterList pl = new ParameterList();
            // The code filter comes from the instance's YFPDM set by the constructors, while the
            // number comes from the parameter, which shadows the YFPHM property.
            if (!string.IsNullOrEmpty(this.YFPDM))
            {
                sql += " and BillCode=@BillCode";
                pl.addParameter("@BillCode", SqlDbType.VarChar, 100, this.YFPDM);
            }
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 更新上传标志
        /// </summary>
        /// <param name="YFPHM"></param>
        /// <param name="typeBz"></param>
        public void UpDateIsUpload(string YFPHM, string FPQQLSH, string typeBz)
        {
            // Sets the red-letter upload flag and XXBBH on the rows with this invoice number,
            // limited to the original invoice code when one is known.
            string sql = "update Bill_BillUsed set IsRedUpload='" + EscapeSqlValue(typeBz) + "',XXBBH='" + EscapeSqlValue(FPQQLSH) + "' where BillNum='" + EscapeSqlValue(YFPHM) + "'";
            // Every row with the number (and code, when set) gets the same flag and XXBBH. With no
            // code set, rows sharing a number under different codes are all updated.
            ParameterList pl = new ParameterList();
            if (!string.IsNullOrEmpty(this.YFPDM))
            {
                sql += " and BillCode=@BillCode";
                pl.addParameter("@BillCode", SqlDbType.VarChar, 100, this.YFPDM);
            }
            DataSource.Execute(sql, pl);
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles single quotes for literals inside quoted SQL text. Null passes through and
            // concatenates as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
