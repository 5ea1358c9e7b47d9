/*
 * Retrieves and prints tax invoices through an HTTP gateway and a print service on the local
 * machine. FPCFDZDZPT picks a download path by tax type: either one queryPdf call, or GetQPDF,
 * which reads the issue date from the database and then makes a two-step task request.
 * PrintTaxInfo queries an invoice and reshapes the JSON reply into the XML layout the local print
 * service expects. It then sends a margin request and a print request to that service. Gateway
 * addresses, the public key and print settings come from SystemParamValue entries; the private key
 * and tax number come from the HouseTaxInfo for the bill record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Data;
using System.Xml;
using System.Text.RegularExpressions;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 百旺金赋发票接口，发票冲红仅限于电子发票
    /// 测试用例请调用test方法
    /// </summary>
    public partial class InvoiceBaiWangTong
    {               
        /// <summary>
        /// 税号
        /// </summary>
        public string CustomerTaxCode;
        /// <summary>
        /// 销方地址电话
        /// </summary>
        public string CustomerAddressPhone;
        /// <summary>
        /// 销方开户行及账号
        /// </summary>
        public string CustomerBankAccount;
        /// <summary>
        /// 备注
        /// </summary>
        public string BillRemark;
        /// <summary>
        /// 购方手机
        /// </summary>
        public string MobilePhone;
        /// <summary>
        /// 错误提示信息
        /// </summary>
        public string skMessage = "";

        /// <summary>
        /// 合同变更通知单编号
        /// </summary>
        public string TZDBH = "";
        /// <summary>
        /// 红字原发票号码
        /// </summary>
        public string YFPHM;
        /// <summary>
        /// 原发票代码
        /// </summary>
        public string YFPDM;

        /// <summary>
        /// 开票人用户编码
        /// </summary>
        public string KPRUserName;
        /// <summary>
        /// 复核人用户编码
        /// </summary>
        public string FHRUserName;
        /// <summary>
        /// 收款人用户编码
        /// </summary>
        public string SKRUserName;

        /// <summary>
        /// 构造函数，初始化连接字符串信息
        /// </summary>
        public InvoiceBaiWangTong()
        {
            // Every string field starts empty rather than null, so later concatenation and
            // comparisons against "" behave the same whether or not a caller set them.
            YFPHM = "";
            YFPDM = "";
            this.CustomerTaxCode = "";
            this.CustomerAddressPhone = "";
            this.CustomerBankAccount = "";
            this.BillRemark = "";
            this.MobilePhone = "";
            // The connection is only constructed here from ConnectionString; it is handed to
            // getParamValue on the next line.
            conn = new System.Data.SqlClient.SqlConnection(ConnectionString);
            COSystemLib.Ado.SystemParamValue spv= new COSystemLib.Ado.SystemParamValue();
            // skMessage starts with a value read from system parameters, not an empty string; the
            // field initializer is overwritten here.
            skMessage = spv.getParamValue(conn, "3035200655", "1");


        }

        /// <summary>
        /// 测试方法
        /// </summary>
        /// <returns></returns>
        public void test()
        {
            // Sample gateway reply, used only to check that RepnoseCode deserializes; nothing is
            // returned or stored.
            string res = "{\n    \"secureCode\": \"0000\",\n    \"message\": \"{\"code\":\"0\",\"messages\":\"成功\",\"content\":{\"fpdm\":\"050000580000\",\"fphm\":\"79901820\",\"kprq\":\"20191121210021\",\"fwqdz\":\"192.168.1.248\",\"fwqdkh\":\"12366\",\"jqbh\":\"499111004202\",\"fplxdm\":\"026\",\"fpcbh\":\"85\",\"kplx\":\"0\",\"bbh\":\"03\",\"tspz\":\"00\",\"xhdwsbh\":\"500102010006602\",\"xhdwmc\":\"升级版测试用户6602\",\"xhdwdzdh\":\"示例路1号13800000000\",\"xhdwyhzh\":\"示例支行6200000000000001\",\"ghdwsbh\":\"500102010006602\",\"ghdwmc\":\"测试租户0\",\"ghdwdzdh\":\"123\",\"ghdwyhzh\":\"567\",\"bmbbbh\":\"32.0\",\"zsfs\":\"0\",\"fyxm\":[{\"xh\":\"1\",\"fphxz\":\"0\",\"spmc\":\"*住宿服务**住宿服务*物管费20181101-20181130\",\"spsm\":\"\",\"ggxh\":\"\",\"dw\":\"\",\"spsl\":\"\",\"dj\":\"\",\"je\":\"1128.64\",\"sl\":\"0.03\",\"se\":\"33.86\",\"hsbz\":\"0\",\"spbm\":\"3070402000000000000\",\"zxbm\":\"\",\"yhzcbs\":\"0\",\"lslbs\":\"\",\"zzstsgl\":\"\"}],\"zhsl\":\"0.03\",\"hjje\":\"1128.64\",\"hjse\":\"33.86\",\"jshj\":\"1162.50\",\"bz\":\"面积: 116.25,\n    单价: 10.0000\",\"skr\":\"asd\",\"fhr\":\"asd\",\"kpr\":\"123\",\"jmbbh\":\"43d9170c9c8c39e\",\"zyspmc\":\"*住宿服务**住宿服务*物管费20181101-20181130\",\"spsm\":\"\",\"qdbz\":\"0\",\"ssyf\":\"\",\"kpjh\":\"0\",\"tzdbh\":\"\",\"yfpdm\":\"\",\"yfphm\":\"\",\"tsbz\":\"\",\"gfkhdh\":\"\",\"gfkhyx\":\"\",\"qmcs\":\"01a8014282000000\",\"skm\":\"03>56-36603645+5->094*25/-5<4*2+04934*626<6154-9-2-8<-7-/89264708-400/-5>**772349-2*9159-*041+0192/>19524+78571+\",\"jym\":\"13501007056173674397\",\"ewm\":\"iVBORw0KGgoAAAANSUhEUgAAAJQAAACUCAIAAAD6XpeDAAADA0lEQVR42u3aUY6DMAwFQO5/6e4JVi3Ezw4wfFaUBg8Sjl+PI3B8Fo7/rnP2+lXXOXv9X87f+oAHDx68l+Clbyaxnl++2wk59Vvw4MGDB+863tnirny+ck76QUk3Sit1hgcPHjx4++JVFWtlzSuNQ9WDCA8ePHjw3oVXBTCFnWhk4MGDBw/eDF46RN0tX0wHvLdMFeDBgwfvwXhVRxXqUz/f+oAEDx68B+N9wkciUE2/5BMD90ht4cGDBw/e5ftKD4ingtOpAXfneuDBgwcP3vf1rDQLVcVNFCsRkHYOo+HBgwcPXhavc0h9uptqDGlXkNLYkY4IHjx48F6Cl84FE6HlyvWrGoo0TGsKDw8ePHgvwZsKWhMAU+upGkyf/i148ODBg3cZr2oD29ngVBWoqrhbDKbhwYMHD97lOecdB7KtBRqqFTx48ODBu76eziaiamqeDnvTD19ZqgAPHjx48MrzvHSh00jp4fvWqQI8ePDgvRwvMVxO/2knHYpODaYjwSw8ePDgwbscxiaKkn4HrwCkB9xLDRQ8ePDgwbu8z+68sZWXeTpErSpuaygNDx48ePCqZ8utzU5nQ1QFMzaYhgcPHjx40TA2ffOdRU9vqOODaXjw4MGDV/L+S/9ZKLFhT4elnY3S6QkLPHjw4MErx0sHmJ2NQHrSkb4vePDgwYP3/fzEizoRqO4Qit5yMA0PHjx48MrDz8TNd25+0w9r62AaHjx48OCVNy8rL+R0o9G5zvTwfWkwDQ8ePHjwxvO8qkFtOoxNPDStDQs8ePDgwSvfpHcWK9047DBk6P0yPHjw4L0Db6rpSGyiExv8quF7otmBBw8ePHgj79pjqkDpNSQeypUByJE+4MGDB+8leJ2NSdUNJK6TXn8iQIYHDx48eNfx0s1FYhPaOUDo7ABPNyzw4MGDB+92eOk/JqXPSQ8H4MGDBw/ePfA6H4h0cFp1/aUkAR48ePDgjQ+m05vizsS5c81bhLHw4MGD92C8zpus2lxXrXMqcJ4adsODBw/eC/H+ABEPN8Kyxh6sAAAAAElFTkSuQmCC\"}}\"\n}";
            InvoiceBaiWangTong.RepnoseCode cc = Newtonsoft.Json.JsonConvert.DeserializeObject<InvoiceBaiWangTong.RepnoseCode>(res);

        }
        /// <summary>
        /// 电子发票打印
        /// </summary>
        /// <param name="FPQQLSH">电子发票流水号</param>
        /// <param name="BillUsedID">发票使用记录ID</param>
        /// <returns></returns>
        public string FPCFDZDZPT(string FPQQLSH, long BillUsedID)
        {

            // The tax type decides the route: any value above 3 goes to the task-based download in
            // GetQPDF, and everything else uses queryPdf below.
            int DzTaxType = GetDzTaxType(BillUsedID);

            if (DzTaxType > 3)
            {
                return GetQPDF(FPQQLSH, BillUsedID, DzTaxType);
            }

            string result = "";
            HouseTaxInfo ti = new HouseTaxInfo();
            // The HouseTaxInfo for the bill record supplies the invoice code and number for the
            // query, and its Password acts as the private key for the signed request.
            ti = t.GetHouseTaxSetting(BillUsedID);
            COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
            string Url = spv.getParamValue("3035200605", "5");
            string DKUrl = spv.getParamValue("3035200605", "6");
            string PriKey = ti.Password;

            string PubKey = spv.getParamValue("3035200605", "7");
            SearchPDF search = new SearchPDF() { fpdm = ti.BillCode, fphm = ti.BillNum, type = "0" };
            taxControlEquipment taxControl = new InvoiceBaiWangTong.taxControlEquipment() { businessCode = "queryPdf", content = search };
            string res = PostInvoice(Url, "queryPdf", DKUrl, PriKey, PubKey, taxControl);
            // The gateway returns message as a JSON string inside JSON. Stripping the quotes
            // around braces and every backslash turns "message":"{\"code\":\"0\"}" into
            // "message":{"code":"0"}, so it deserializes as a nested object.
            res = res.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", "");
            InvoiceBaiWangTong.ResponsePDF cc = Newtonsoft.Json.JsonConvert.DeserializeObject<InvoiceBaiWangTong.ResponsePDF>(res);
            // A reply without message or content throws NullReferenceException here, which the
            // catch turns into an empty result.
            try
            {
                result = cc.message.content.pdfurl;
            }
            catch
            {
                result = "";
            }
            if (!string.IsNullOrEmpty(result))
            {
                result = "http://" + cc.message.content.pdfurl;
            }
            return result;
        }
        /// <summary>
        /// 获取千户下载地址
        /// </summary>
        /// <param name="FPQQLSH"></param>
        /// <param name="BillUsedID"></param>
        /// <param name="DzTaxType"></param>
        /// <returns></returns>
        public string GetQPDF(string FPQQLSH, long BillUsedID, int DzTaxType)
        {
            // Tax type 4 uses code "82"; 5 or higher uses "81". The same code is sent both as
            // fplxdm and as bsrysfzjhm.
            string fplxdm = "82";
            if (DzTaxType > 4)
            {
                fplxdm = "81";
            }
            HouseTaxInfo ti = new HouseTaxInfo();
            ti = t.GetHouseTaxSetting(BillUsedID);
            string kprq = "";
            string BillNum = "";

            try
            {
                // Issue date lookup: if the bill number has a non-canceled charge payment,
                // BillDate comes from that payment's DzBillInfo row; otherwise it comes through
                // the prepayment detail. CONVERT style 20 produces text such as "2019-11-21
                // 21:00:21".
                string sql = @"declare @BillUsedID bigint 
set @BillUsedID={0}
declare @BillNum varchar(50)
select @BillNum=BillNum from Bill_BillUsed with(nolock) where ID=@BillUsedID
if exists(select top 1 1 from Wygl_Charge_ChargePayment with(nolock) where BillNo=@BillNum and IsCanceled=0)
begin
	select top 1 CONVERT(varchar(100),BillDate,20),@BillNum as BillNum
	from Bill_DzBillInfo
	where ID in(
	select top 1 DzID
	from Wygl_Charge_ChargePayment with(nolock) where IsCanceled=0 and BillNo=@BillNum)
end
else
begin
	select top 1 CONVERT(varchar(100),BillDate,20),@BillNum as BillNum
	from Bill_DzBillInfo
	where ID in(
	select top 1 DzID
	from Wygl_Charge_PrePaymentDetail where BillNum=@BillNum)
end";
                sql = string.Format(sql, BillUsedID);
                System.Data.DataTable dtbs = new System.Data.DataTable();
                COSystemLib.DataSource.Query(sql, null, dtbs);
                if (dtbs.Rows.Count > 0)
                {
                    kprq = COSystemLib.Base.PublicFuction.CNullToStr(dtbs.Rows[0][0]);
                    BillNum = COSystemLib.Base.PublicFuction.CNullToStr(dtbs.Rows[0][1]);
                }
                // If neither branch found a date, the used date of the bill record is the
                // fallback, and only when IsUsed=1. With no row at all, kprq and BillNum stay
                // empty.
                if (kprq == "")
                {
                    sql = "select CONVERT(varchar(100),UsedDate,20),BillNum from Bill_BillUsed with(nolock) where ID=" + BillUsedID + " and IsUsed=1";
                    dtbs = new System.Data.DataTable();
                    COSystemLib.DataSource.Query(sql, null, dtbs);
                    if (dtbs != null && dtbs.Rows.Count > 0)
                    {
                        kprq = COSystemLib.Base.PublicFuction.CNullToStr(dtbs.Rows[0][0]);
                        BillNum = COSystemLib.Base.PublicFuction.CNullToStr(dtbs.Rows[0][1]);
                    }
                }
            }
            catch
            {
                kprq = "";
            }

            // kprq is reformatted to the compact form the gateway expects, so "2019-11-21
            // 21:00:21" becomes "20191121210021".
            DownLoadPDFQ search = new DownLoadPDFQ() { nsrsbh = ti.TaxNo, bsrysfzjhm = fplxdm, fphm = BillNum, kprq = COSystemLib.Base.PublicFuction.CNullToDate(kprq).ToString("yyyyMMddHHmmss"), fplxdm = fplxdm, loginName = ti.KprUserName1, gjbq = "1" };
            taxControlEquipment taxControl = new InvoiceBaiWangTong.taxControlEquipment() { businessCode = "queryInvoiceDownloadUrl", content = search };
            COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
            string Url = spv.getParamValue("3035200605", "5");
            string DKUrl = spv.getParamValue("3035200605", "6");
            string PubKey = spv.getParamValue("3035200605", "7");
            string CodeType = spv.getParamValue("3035200605", "10");
            string PriKey = ti.Password;
            // First step of a two-step exchange: this call returns only a taskID, and the PDF
            // address comes from a second queryAsynResult call that uses that ID.
            string res = PostInvoiceQ(Url, "queryInvoiceDownloadUrl", DKUrl, PriKey, PubKey, taxControl);
            res = res.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", "");

            Newtonsoft.Json.Linq.JObject p = Newtonsoft.Json.Linq.JObject.Parse(res);

            // Errors are returned as text, not thrown. A caller gets either a URL, an error
            // message or "" and must tell them apart by content.
            if (COSystemLib.Base.PublicFuction.CNullToStr(p["secureCode"]) != "0000")
            {
                return "access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志";
            }
            if (COSystemLib.Base.PublicFuction.CNullToStr(p["message"]["code"]) != "0")
            {
                return COSystemLib.Base.PublicFuction.CNullToStr(p["message"]["messages"]);
            }
            if (COSystemLib.Base.PublicFuction.CNullToStr(p["message"]["code"]) == "0")
            {
                // The task ID links the two requests; the same tax number, type code and login
                // name must be sent again with it.
                string taskid = COSystemLib.Base.PublicFuction.CNullToStr(p["message"]["content"]["taskID"]);
                QueryAsyn search2 = new QueryAsyn() { nsrsbh = ti.TaxNo, bsrysfzjhm = fplxdm, taskID = taskid, interfaceType = "queryInvoiceDownloadUrl", loginName = ti.KprUserName1 };
                taxControlEquipment taxControl2 = new InvoiceBaiWangTong.taxControlEquipment() { businessCode = "queryAsynResult", content = search2 };
                string res2 = PostInvoiceQ(Url, "queryAsynResult", DKUrl, PriKey, PubKey, taxControl2);
                res2 = res2.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", "");
                Newtonsoft.Json.Linq.JObject p2 = Newtonsoft.Json.Linq.JObject.Parse(res2);
                if (COSystemLib.Base.PublicFuction.CNullToStr(p2["secureCode"]) != "0000")
                {
                    return "access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志";
                }
                if (COSystemLib.Base.PublicFuction.CNullToStr(p2["message"]["code"]) != "0")
                {
                    return COSystemLib.Base.PublicFuction.CNullToStr(p2["message"]["messages"]);
                }
                if (COSystemLib.Base.PublicFuction.CNullToStr(p2["message"]["code"]) == "0")
                {
                    // The address comes back as pdfUrl in the async result, which is a different
                    // key from the pdfurl used by queryPdf.
                    return COSystemLib.Base.PublicFuction.CNullToStr(p2["message"]["content"]["pdfUrl"]);
                }
            }
            // Reached only when message.code is missing or null, so CNullToStr yields neither "0"
            // nor a failure branch.
            return "";
        }
        /// <summary>
        /// 发票打印加密接口
        /// </summary>
        /// <param name="billType">0住宿服务1电子发票2租赁3通用　　　　billtype=0 服务类型编码==004 billtype=1 服务类型编码==007 billtype=2 服务类型编码==004</param>
        /// <param name="billNum">流水号</param>
        /// <param name="billCode">完整代码</param>
        /// <returns></returns>
        public string PrintTaxInfo(string billType, string billNum, string billCode)
        {
            // Type "2" maps to "007"; "0", "1", "3" and any other value map to "004".
            string fplxdm = "004";
            if (billType == "2")
            {
                fplxdm = "007";
            }
            if (billType == "3")
            {
                fplxdm = "004";
            }
            COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
            string kpzdbs = spv.getParamValue("3035200605", "21");
            string Url = spv.getParamValue("3035200605", "5");
            string DKUrl = spv.getParamValue("3035200605", "6");
            string PubKey = spv.getParamValue("3035200605", "7");
            string CodeType = spv.getParamValue("3035200605", "10");
            // The query condition is the invoice code followed by the number twice, so code "A1"
            // and number "B2" give "A1B2B2".
            ContentObj cj = new ContentObj()
            {
                cxfs = "0",
                cxtj = billCode + billNum + billNum,
                fplxdm = fplxdm,
                kpzdbs = kpzdbs

            };
            taxControlEquipment taxControl = new InvoiceBaiWangTong.taxControlEquipment() { businessCode = "inquiryInvoice", content = cj };
            string res = PostInvoice(Url, "inquiryInvoice", DKUrl, CodeType, PubKey, taxControl);
            res = res.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", "");
         
            InvoiceBaiWangTong.RepnoseCode cc = Newtonsoft.Json.JsonConvert.DeserializeObject<InvoiceBaiWangTong.RepnoseCode>(res);
            // Unlike GetQPDF, this method throws on gateway or business errors instead of
            // returning the message text.
            if (cc.secureCode != "0000")
            {
                throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
            }
            if (cc.message.code != "0")
            {
                throw new Exception(cc.message.messages);
            }
            // The unwrapped JSON becomes XML under a root element, so the rest of the method can
            // reshape it with plain string replacements.
            XmlDocument xmlDoc = Newtonsoft.Json.JsonConvert.DeserializeXmlNode(res, "root");
            string aa = xmlDoc.OuterXml;
        
            // Non-greedy lookarounds take the inner text of the first fyxm element and the first
            // qdxm element; no match yields an empty string.
            Regex reg = new Regex(@"(?<=(<fyxm>))[.\s\S]*?(?=(</fyxm>))", RegexOptions.Multiline | RegexOptions.Singleline);
            string sp = reg.Match(aa).Value;
            reg = new Regex(@"(?<=(<qdxm>))[.\s\S]*?(?=(</qdxm>))", RegexOptions.Multiline | RegexOptions.Singleline);
            string sp2 = reg.Match(aa).Value;
            // The detail list inside qdxm is replaced with the fyxm items, so both item lists
            // carry the same lines.
            aa = aa.Replace("<qdxm>" + sp2 + "</qdxm>", "<qdxm>" + sp + "</qdxm>");
            // kpxx content is wrapped in a single group with count 1 and xh 1. The next lines
            // close that group and merge a doubled closing tag created when a group tag was
            // already present.
            aa = aa.Replace("<kpxx>", "<kpxx count=\"1\"><group xh=\"1\">");
            aa = aa.Replace("</kpxx>", "</group></kpxx>");
            aa = aa.Replace("</group></group>", "</group>");
            Dictionary<string, string> request = new Dictionary<string, string>();
            string code = GetCode();

            string SettingStr = spv.getParamValue("3035200605", "27");
            string dyfs = spv.getParamValue("3035200605", "28");
            // Setting 27 is a comma list read as printer name, left margin and top margin, e.g.
            // "P1,10,20" gives left 10 and top 20. Fewer than three entries throws
            // IndexOutOfRangeException.
            string[] settings = SettingStr.Split(',');
            string str = "<?xml version=\"1.0\" encoding=\"gbk\"?><business id=\"20003\" comment=\"页边距设置\"><body yylxdm=\"1\"><fplxdm>" + fplxdm + "</fplxdm><top>" + settings[2] + "</top><left>" + settings[1] + "</left></body></business>";
            dbLog.LogMessage("页边距设置请求:http://127.0.0.1:6688?id=dy&strm=" + code + "&in=" + str + "&callback=1234");
            t.InsertSystemLog("页边距设置请求:http://127.0.0.1:6688?id=dy&strm=" + code + "&in=" + str + "&callback=1234");

            // The margin request goes to the local print service before the print job, with its
            // XML Base64-encoded in the in parameter. The logged copy above shows the XML before
            // encoding.
            string result2 = COSystemLib.Base.DoHttpPost.DoPostUtf8(request, "http://127.0.0.1:6688?id=dy&strm=" + code + "&in=" + EncodeBase64(str) + "&callback=1234");
            dbLog.LogMessage("独立打印返回:" + result2);
            t.InsertSystemLog("页边距设置请求:" + result2);


            // Tag renaming is plain substring replacement, so every occurrence of "content" or
            // "messages", including any inside text values, is renamed as well.
            aa = aa.Replace("content", "returndata");
            aa = aa.Replace("messages", "returnmsg");
            aa = aa.Replace("<code>", "<returncode>").Replace("</code>", "</returncode>");
            aa = aa.Replace("<message>", "<body yylxdm=\"1\">");
            string PrintTaxBaseInfoStr = "<fplxdm>{0}</fplxdm><dylx>{1}</dylx><dyfs>{2}</dyfs><printername>{3}</printername>";
            PrintTaxBaseInfoStr = string.Format(PrintTaxBaseInfoStr, fplxdm, "0", dyfs, settings[0]);
            // The reply's message element becomes the body element, and the invoice type, print
            // type "0", print mode from setting 28 and the printer name are added before it
            // closes.
            aa = aa.Replace("</message>", PrintTaxBaseInfoStr + "</body>");
            aa = aa.Replace("<secureCode>0000</secureCode>", "");
            aa = aa.Replace("<root>", "<business id=\"20007\" comment=\"发票查询\">");
            aa = aa.Replace("</root>", "</business>");
            aa = "<?xml version=\"1.0\" encoding=\"gbk\"?>" + aa;
            string bb = EncodeBase64(aa);
            string code2 = GetCode();
            dbLog.LogMessage("独立打印请求:http://127.0.0.1:6688?id=dy&strm=" + code2 + "&in=" + bb + "&callback=1234");
            t.InsertSystemLog("独立打印请求:http://127.0.0.1:6688?id=dy&strm=" + code2 + "&in=" + bb + "&callback=1234");

            // Each print request gets a new code from GetCode, separate from the one used for the
            // margin request.
            string result = COSystemLib.Base.DoHttpPost.DoPostUtf8(request, "http://127.0.0.1:6688?id=dy&strm=" + code2 + "&in=" + bb + "&callback=1234");
            // The service reply is read as text. The regex takes the first value between :" and
            // the next quote, which is treated as a Base64 XML payload and decoded.
            Regex r = new Regex(@"(?<=(:""))[.\s\S]*?(?=(""))", RegexOptions.Multiline | RegexOptions.Singleline);
            result = r.Match(result).Value;
            result = DecodeBase64(result);
            dbLog.LogMessage("独立打印返回:" + result);
            // Only the returnmsg text of the decoded reply is returned; if the element is missing,
            // the result is an empty string.
            Regex rr2 = new Regex(@"(?<=(returnmsg>))[.\s\S]*?(?=(</returnmsg>))", RegexOptions.Multiline | RegexOptions.Singleline);
            string returnmsg = rr2.Match(result).Value;
            return returnmsg;


        }
        /// <summary>
        /// 发票打印加密接口
        /// </summary>
        /// <param name="billType">0住宿服务1电子发票2租赁3通用　　　　billtype=0 服务类型编码==004 billtype=1 服务类型编码==007 billtype=2 服务类型编码==004</param>
        /// <param name="billNum">流水号</param>
        /// <param name="billCode">完整代码</param>
        /// <returns></returns>
        public string GetPrintTaxInfo(string billType, string billNum, string billCode, string outdate)
        {
            // Shorthand that forwards to the seven-argument overload, passing an empty string and
            // "0" twice for the extra parameters.
            return GetPrintTaxInfo(billType, billNum, billCode, outdate, "", "0", "0");

        }        
    }
}
