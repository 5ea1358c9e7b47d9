/*
 * Queries electronic-invoice results from an external tax-control service and keeps the status
 * flags of Bill_DzBillInfo records. QueryElectricKp51 builds an XML envelope around an
 * AES-encrypted payload, signs it with HMAC-SHA1 and posts it, then hands the XML reply to
 * DealResponse51. QueryElectricKp first gets a token from the tax setting, then either looks up a
 * red-letter invoice or queries an issue result, and finally calls getFp to attach the invoice
 * file URL. The small SQL helpers set IsBill to 0, 1 or 2, store request serials and collect
 * payment IDs, and BillPostAgain resubmits a stored record through the interface chosen by a
 * system parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using COSystemLib;
using COSystemLib.Base;
using System.Xml;
using Obtelix.ElecInvoice;
using System.Web;
using System.Web.Services;
using Newtonsoft.Json;
using COSystemLib.Log;

namespace WyglClass.Charge
{
    /// <summary>
    /// 税控电子票
    /// </summary>
    public partial class BillTax
    {
        /// <summary>
        /// 电子开票（五期税控开票明细）
        /// </summary>
        public DZFPResponse QueryElectricKp51(long PrecinctID, string TaxNo, string fpqqlsh, string FPQQLSH, long DzID)
        {
            // ResolveRusult holds each raw response body in turn, and outResult is the object
            // DealResponse51 fills and this method returns.
            string ResolveRusult = string.Empty;//用于保存返回的相应字符串   
            String Content = string.Empty;
            DZFPResponse outResult = new DZFPResponse();

            COSystemLib.Ado.SystemParamValue SysParamValue = new COSystemLib.Ado.SystemParamValue();
            // Item 5 of parameter group 3035200605 is the server address; when it is empty the
            // method throws before any network call, and the message names that parameter.
            string ApiAddr = SysParamValue.getParamValue("3035200605", "5");
            if (string.IsNullOrEmpty(ApiAddr))
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }
            string Appkey = string.Empty; //发票开票用AppKey
            string AppID = string.Empty; //发票开票用AppID 

            HouseTaxInfo taxsetting = new HouseTaxInfo();
            // The precinct's tax setting supplies AppID and AppKey; each empty value falls back to
            // item 6 or 7 of the same parameter group, so a precinct without its own credentials
            // uses the system-wide ones.
            taxsetting = GetHouseTaxSettingP(PrecinctID);

            AppID = taxsetting.AppID;
            Appkey = taxsetting.AppKey;

            if (string.IsNullOrEmpty(AppID))
            {
                AppID = SysParamValue.getParamValue("3035200605", "6");
            }
            if (string.IsNullOrEmpty(Appkey))
            {
                Appkey = SysParamValue.getParamValue("3035200605", "7");
            }
            string strXML = "";
            // The inner payload carries the taxpayer number and an order serial made by joining
            // TaxNo and FPQQLSH, so TaxNo "A1" with FPQQLSH "B2" gives DDLSH "A1B2".
            strXML += "<FPXX>";
            strXML += getXmlNode("NSRSBH", TaxNo);
            strXML += getXmlNode("DDLSH", TaxNo + FPQQLSH);
            strXML += "</FPXX>";

            // The encrypted text, with AppID as the key argument, becomes the text of the content
            // element in the outer envelope.
            string EncryptString = AES.Encrypt(strXML, AppID);


            string XmlContent = "";  //查询交易_发票信息对象（查询交易信息-Content.xml)

            // The envelope is built by string concatenation with interface code DZFPCX, version
            // 4.0, TaxNo as token and local time as yyyyMMddHHmmss, for example 20240102030405.
            XmlContent = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            XmlContent += "<interface>";
            XmlContent += "<globalInfo>";
            XmlContent += getXmlNode("version", "4.0");
            XmlContent += getXmlNode("interfaceCode", "DZFPCX");
            XmlContent += getXmlNode("token", TaxNo);
            XmlContent += getXmlNode("requestTime", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
            XmlContent += "</globalInfo>";
            XmlContent += "<Data>";
            XmlContent += "<content>";
            XmlContent += EncryptString;
            XmlContent += "</content>";
            XmlContent += "</Data>";
            XmlContent += "</interface>";

            // The signature is HMAC-SHA1 over the Base64 form of the whole envelope, keyed by
            // Appkey, so the server must check it against the same Base64 text that is posted as
            // RequestParam below.
            string Signature = HMACSHA1Encrypt(ToBase64String(XmlContent), Appkey);
            // Each request is logged to dbLog and to the system log twice, once as plain XML and
            // once in Base64.
            dbLog.LogMessage("电子发票开票请求:" + ApiAddr + "?RequestParam=" + XmlContent + "&Signature=" + Signature);
            InsertSystemLog("电子发票开票请求:" + ApiAddr + "?RequestParam=" + XmlContent + "&Signature=" + Signature);
            dbLog.LogMessage("电子发票开票请求:" + ApiAddr + "?RequestParam=" + ToBase64String(XmlContent) + "&Signature=" + Signature);
            InsertSystemLog("电子发票开票请求:" + ApiAddr + "?RequestParam=" + ToBase64String(XmlContent) + "&Signature=" + Signature);
            // The Base64 text is URL-encoded as UTF-8 before it goes into the RequestParam form
            // field, and Signature is sent alongside it.
            String aa = System.Web.HttpUtility.UrlEncode(ToBase64String(XmlContent), Encoding.UTF8);
            ResolveRusult = COSystemLib.Base.DoHttpPost.DoPostUtf8(new Dictionary<string, string> { { "RequestParam", aa }, { "Signature", Signature } }, ApiAddr);

            dbLog.LogMessage("电子发票开票返回:" + ResolveRusult);
            InsertSystemLog("电子发票开票返回:" + ResolveRusult);
            #region 解析XML
            XmlDocument X = new XmlDocument();
            // With a null XmlResolver, LoadXml resolves no external DTDs or entities named in the
            // reply.
            X.XmlResolver = null;

            // A reply that is not XML makes LoadXml throw, and a root without a CODE child makes
            // SelectSingleNode return null so InnerText throws; neither is caught here, so both
            // reach the caller.
            X.LoadXml(ResolveRusult);
            string ReturnCode = X.DocumentElement.SelectSingleNode("CODE").InnerText;
            // DealResponse51 gets the raw reply text, not the parsed document, and fills outResult
            // from it.
            DealResponse51(ResolveRusult, outResult);


            #endregion


            return outResult;
        }

        /// <summary>
        /// 电子开票（TCIS电子开票）
        /// </summary>
        public TCISDZFPResponse QueryElectricKp(string Identity, string TaxNo, string FPQQLSH, string paymentIDs, string preIDs, string Fpqqlsh)
        {
            // Only outResult1 is returned; outResult2 holds the getFp reply, and outResult goes
            // unused.
            string ResolveRusult = string.Empty;//用于保存返回的相应字符串   
            TCISDZFPResponse outResult = new TCISDZFPResponse();
            TCISDZFPResponse outResult1 = new TCISDZFPResponse();
            TCISDZFPResponse outResult2 = new TCISDZFPResponse();
            COSystemLib.Ado.SystemParamValue SysParamValue = new COSystemLib.Ado.SystemParamValue();
            string ApiAddr = SysParamValue.getParamValue("3035200605", "5");

            // When the server address is empty, no request is made and a new, empty
            // TCISDZFPResponse is returned instead of an exception.
            if (!string.IsNullOrEmpty(ApiAddr))
            {
                HouseTaxInfo taxsetting = new HouseTaxInfo();
                // The tax setting is looked up by payment IDs when paymentIDs is non-empty after
                // CNullToStr, and otherwise by prepayment IDs.
                if (COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs) == "")
                {
                    taxsetting = GetHouseTaxSetting2(preIDs);
                }
                else
                    taxsetting = GetHouseTaxSetting(paymentIDs);

                // The pkey from this token is sent on every later request in this method.
                ObjectResponse ojtokenResponse = GetTCISToken(taxsetting);
                string openfpAddr = ApiAddr + "/advSer/inv/openfp";
                string queryKpResultAddr = ApiAddr + "/advSer/inv/queryKpResult";
                string getfpAddr = ApiAddr + "/advSer/inv/getFp";

                // A non-empty Fpqqlsh selects the red-letter branch: queryZfList is asked with
                // fpdm=Identity, fphm=Fpqqlsh, status 1 and the first page of 10 rows.
                if (COSystemLib.Base.PublicFuction.CNullToStr(Fpqqlsh) != "")
                {
                    queryKpResultAddr = ApiAddr + "/advSer/inv/queryZfList";
                    Dictionary<string, string> HZparams = new Dictionary<string, string>();
                    HZparams.Add("fpdm", Identity);
                    HZparams.Add("fphm", Fpqqlsh);
                    HZparams.Add("status", "1");  //发票状态1：正常
                    HZparams.Add("pageNo", "0");
                    HZparams.Add("pageSize", "10");
                    HZparams.Add("pkey", ojtokenResponse.pkey);
                    ResolveRusult = COSystemLib.Base.DoHttpPost.DoPost(HZparams, queryKpResultAddr);
                    InsertSystemLog("url:" + queryKpResultAddr + "," + "电子发票[查询红字发票]返回报文:" + ResolveRusult);

                    TCISDZFPRResponse Zfoutresult = JsonConvert.DeserializeObject<TCISDZFPRResponse>(ResolveRusult);
                    // Only code 1 goes on, and only the first element of the returned list is
                    // used; any other code leaves outResult1 as a new empty object.
                    if (COSystemLib.Base.PublicFuction.CNullToInt(Zfoutresult.code) == 1)
                    {
                        // TPparams is what is posted as form data; the JSON built from getfpReq is
                        // written only to the log.
                        Dictionary<string, string> TPparams = new Dictionary<string, string>();
                        TPparams.Add("fpdm", Zfoutresult.@object[0].fpdm); //发票代码
                        TPparams.Add("fphm", Zfoutresult.@object[0].fphm);     //发票号码
                        TPparams.Add("nsrsbh", TaxNo);
                        TPparams.Add("pkey", ojtokenResponse.pkey);

                        GetfpRequest getfpReq = new GetfpRequest();
                        getfpReq.fpdm = Zfoutresult.@object[0].fpdm; //发票代码
                        getfpReq.fphm = Zfoutresult.@object[0].fphm;     //发票号码
                        getfpReq.nsrsbh = TaxNo;
                        getfpReq.pkey = ojtokenResponse.pkey;
                        string getResult = JsonConvert.SerializeObject(getfpReq);
                        InsertSystemLog("url:" + getfpAddr + "," + "电子发票[提取发票电子版式文件]请求报文发票明细:" + getResult);
                        ResolveRusult = COSystemLib.Base.DoHttpPost.DoPost(TPparams, getfpAddr);

                        InsertSystemLog("url:" + getfpAddr + "," + "电子发票[提取发票电子版式文件]返回报文:" + ResolveRusult);
                        outResult2 = JsonConvert.DeserializeObject<TCISDZFPResponse>(ResolveRusult);
                        // Here outResult1 is built by hand with code "3" and the invoice code and
                        // number from the list query, and the URL is added only when getFp answers
                        // code "1".
                        ObjectResponse object1 = new ObjectResponse();
                        object1.fpdm = Zfoutresult.@object[0].fpdm; //发票代码
                        object1.fphm = Zfoutresult.@object[0].fphm;     //发票号码
                        outResult1.@object = object1;
                        outResult1.code = "3";  //开蓝票成功时电子发票返回分配的，并且未经过查询 
                        if (outResult2.code == "1")
                        {
                            outResult1.url = outResult2.@object.url;
                        }
                    }
                }
                else
                {
                    Dictionary<string, string> params1 = new Dictionary<string, string>();

                    // paramStr is used only for the log line; the request itself posts params2,
                    // which carries the same id, nsrsbh and pkey as form fields.
                    string paramStr = JsonConvert.SerializeObject(new queryKpResult { id = FPQQLSH, nsrsbh = TaxNo, pkey = ojtokenResponse.pkey });
                    Dictionary<string, string> params2 = new Dictionary<string, string>();
                    params2.Add("id", FPQQLSH);
                    params2.Add("nsrsbh", TaxNo);
                    params2.Add("pkey", ojtokenResponse.pkey);

                    InsertSystemLog("url:" + queryKpResultAddr + "," + "电子发票[查询开票结果]请求报文发票明细:" + paramStr);
                    ResolveRusult = COSystemLib.Base.DoHttpPost.DoPost(params2, queryKpResultAddr);
                    // The queryKpResult reply becomes the returned object, and its invoice code
                    // and number feed the getFp call; when the reply has no object, reading fpdm
                    // throws.
                    outResult1 = JsonConvert.DeserializeObject<TCISDZFPResponse>(ResolveRusult);
                    InsertSystemLog("url:" + queryKpResultAddr + "," + "电子发票[查询开票结果]返回报文:" + ResolveRusult);
                    Dictionary<string, string> params3 = new Dictionary<string, string>();
                    params3.Add("fpdm", outResult1.@object.fpdm); //发票代码
                    params3.Add("fphm", outResult1.@object.fphm);     //发票号码
                    params3.Add("nsrsbh", TaxNo);
                    params3.Add("pkey", ojtokenResponse.pkey);

                    GetfpRequest getfpReq = new GetfpRequest();
                    getfpReq.fpdm = outResult1.@object.fpdm; //发票代码
                    getfpReq.fphm = outResult1.@object.fphm;     //发票号码
                    getfpReq.nsrsbh = TaxNo;
                    getfpReq.pkey = ojtokenResponse.pkey;
                    string getResult = JsonConvert.SerializeObject(getfpReq);
                    InsertSystemLog("url:" + getfpAddr + "," + "电子发票[提取发票电子版式文件]请求报文发票明细:" + getResult);
                    ResolveRusult = COSystemLib.Base.DoHttpPost.DoPost(params3, getfpAddr);

                    InsertSystemLog("url:" + getfpAddr + "," + "电子发票[提取发票电子版式文件]返回报文:" + ResolveRusult);
                    outResult2 = JsonConvert.DeserializeObject<TCISDZFPResponse>(ResolveRusult);
                    // The file URL is copied only when getFp answers code "1"; otherwise the query
                    // result is returned without a URL.
                    if (outResult2.code == "1")
                    {
                        outResult1.url = outResult2.@object.url;
                    }

                }

            }


            return outResult1;
        }


        public DataTable QueryElectricKpInfo(long DzID)
        {
            // Returns the Bill_DzBillInfo row with this ID, or an empty table when there is none;
            // DzID is a long and is placed into the SQL text directly.
            DataTable dt = new DataTable();
            String sql = " select * from Bill_DzBillInfo with(nolock) where ID=" + DzID;
            DataSource.Query(sql, null, dt);
            return dt;
        }
        public DataTable QueryElectricKpFailInfo(SqlConnection cnn)
        {
            DataTable dt = new DataTable();
            // Selects pending rows (IsBill=0, IsCheck=0) whose remark lacks the positive-invoice
            // marker, created within the last month but at least 10 minutes ago. At 12:00, a row
            // created at 11:55 is skipped until 12:05, so fresh submissions have time to finish.
            String sql = " select * from Bill_DzBillInfo with(nolock) where IsBill=0 and IsCheck=0 and Remark not like '%对应正数发票代码%'  and CreateDate>DATEADD(month,-1,GETDATE()) and CreateDate<=DATEADD(MINUTE,-10,GETDATE())"; ;
            DataSource.Query(cnn, sql, null, dt);
            return dt;
        }

        public DataTable QueryElectricKpFailInfo()
        {
            DataTable dt = new DataTable();
            // Same filter on the default connection, but the window goes back one year and only
            // rows with CreateUserID>0 are taken.
            String sql = " select * from Bill_DzBillInfo with(nolock) where IsBill=0 and IsCheck=0 and Remark not like '%对应正数发票代码%' and CreateUserID>0 and CreateDate>DATEADD(year,-1,GETDATE()) and CreateDate<=DATEADD(MINUTE,-10,GETDATE())"; ;
            DataSource.Query( sql, null, dt);
            return dt;
        }
        public void DoCancelFailInfo(long DzID)
        {
            // IsBill=1 marks the record as issued; the overload below does the same on a
            // connection the caller supplies.
            String sql = " update Bill_DzBillInfo set IsBill=1 where ID=" + DzID;
            DataSource.Execute(sql, null);
        }
        public void DoCancelFailInfo(long DzID, SqlConnection cnn)
        {
            String sql = " update Bill_DzBillInfo set IsBill=1 where ID=" + DzID;
            DataSource.Execute(cnn, sql, null);
        }
        public void DoFailInfo(long DzID, SqlConnection cnn)
        {
            // Puts the record back to IsBill=0 on the given connection, which makes it pending
            // again.
            String sql = " update Bill_DzBillInfo set IsBill=0 where ID=" + DzID;
            DataSource.Execute(cnn, sql, null);
        }
        public void DoFailDzBillInfo(string orderno, int DBID = 0)
        {
            // Only rows with this order number that are currently IsBill=1 go back to 0; a null
            // orderno becomes an empty string.
            String sql = " update Bill_DzBillInfo set IsBill=0 where IsBill=1 and orderno=@orderno";
            COSystemLib.Base.ParameterList prs = new COSystemLib.Base.ParameterList();
            prs.addParameter("@orderno", SqlDbType.VarChar, 0, orderno ?? "");
            // A DBID above 1 sends the statement to the database whose connection string
            // SubConnStringRouteByDBID returns, after decryption; 0 or 1 use the default
            // connection.
            if (DBID > 1)
            {
                String MainConnString = SubConnStringRouteByDBID(DBID);
                System.Data.SqlClient.SqlConnection cnn1 = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(MainConnString));
                DataSource.Execute(cnn1, sql, prs);
            }
            else
            {
                DataSource.Execute(sql, prs);
            }

        }
        public void DoSuccessDzBillInfo(string orderno)
        {
            // Unlike the reset above, this sets IsBill=1 on every row with the order number,
            // whatever its current value.
            String sql = " update Bill_DzBillInfo set IsBill=1 where  orderno=@orderno";
            COSystemLib.Base.ParameterList prs = new COSystemLib.Base.ParameterList();
            prs.addParameter("@orderno", SqlDbType.VarChar, 0, orderno ?? "");
            DataSource.Execute(sql, prs);

        }
        public void DoFailDzBillInfo(long DzID, int DBID)
        {
            // Resets one record by ID and picks the database by DBID in the same way as the
            // order-number overload.
            String sql = " update Bill_DzBillInfo set IsBill=0 where ID=" + DzID;
            if (DBID > 1)
            {
                String MainConnString = SubConnStringRouteByDBID(DBID);
                System.Data.SqlClient.SqlConnection cnn1 = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(MainConnString));
                DataSource.Execute(cnn1, sql, null);
            }
            else
            {
                DataSource.Execute(sql, null);
            }

        }
        public void DoCancelFailInfo(long DzID, string xml)
        {
            // Sets IsBill=1 and copies the row's own Xml column into Xml1 in the same statement.
            String sql = " update Bill_DzBillInfo set IsBill=1,Xml1=Xml where ID=" + DzID;
            DataSource.Execute(sql, null);
        }

        public void UpdateFpqqlsh(string orderno, string fpqqlsh, SqlConnection cnn)
        {
            // Every row with the given order number receives the new serial, on the caller's
            // connection; null values become empty strings.
            String sql = " update Bill_DzBillInfo set fpqqlsh=@fpqqlsh where orderno=@orderno";
            COSystemLib.Base.ParameterList prs = new COSystemLib.Base.ParameterList();
            prs.addParameter("@fpqqlsh", SqlDbType.VarChar, 0, fpqqlsh ?? "");
            prs.addParameter("@orderno", SqlDbType.VarChar, 0, orderno ?? "");
            DataSource.Execute(cnn, sql, prs);
        }
        public void UpdateFpqqlsh(string orderno, string fpqqlsh)
        {
            // Same update as the overload above, on the default connection.
            String sql = " update Bill_DzBillInfo set fpqqlsh=@fpqqlsh where orderno=@orderno";
            COSystemLib.Base.ParameterList prs = new COSystemLib.Base.ParameterList();
            prs.addParameter("@fpqqlsh", SqlDbType.VarChar, 0, fpqqlsh ?? "");
            prs.addParameter("@orderno", SqlDbType.VarChar, 0, orderno ?? "");
            DataSource.Execute(sql, prs);
        }
        public void DoFailDzBill(long DzID, int DBID, string remark)
        {
            COSystemLib.Base.ParameterList prs = new COSystemLib.Base.ParameterList();
            prs.addParameter("@remark", SqlDbType.NVarChar, 0, remark ?? "");
            // The batch runs only if the record exists with an empty Fpqqlsh and a remark without
            // the positive-invoice marker; a record that already has a serial is left untouched.
            String sql = " if exists(select 1 from Bill_DzBillInfo with(nolock) where ID=" + DzID + " and Fpqqlsh='' and Remark not like '%对应正数发票代码%' ) ";
            // Inside the batch the record becomes IsBill=2 with the new remark, and all payment
            // and prepayment detail rows pointing at it get DzID=0, so none still refers to this
            // record.
            sql = sql + " begin   update Bill_DzBillInfo set IsBill=2,remark=@remark where Fpqqlsh='' and ID=" + DzID;
            sql += "  update Wygl_Charge_ChargePayment set DzID=0 where DzID=" + DzID;
            sql += "  update Wygl_Charge_PrePaymentDetail set DzID=0 where DzID=" + DzID;
            sql += " end ";
            // The whole batch goes to the routed database when DBID is above 1, otherwise to the
            // default connection.
            if (DBID > 1)
            {
                String MainConnString = SubConnStringRouteByDBID(DBID);

                System.Data.SqlClient.SqlConnection cnn1 = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(MainConnString));
                DataSource.Execute(cnn1, sql, prs);
            }
            else
            {
                DataSource.Execute(sql, prs);
            }

        }

        public string GetChargePaymentID(string IDs)
        {
            DataTable dt1 = new DataTable();
            COSystemLib.Base.ParameterList prs1 = new COSystemLib.Base.ParameterList();
            string ChargePaymentID = "";
            prs1.addParameter("@IDs", SqlDbType.VarChar, 0, IDs);

            // Splits IDs with f_splitstr and keeps only uncanceled payments; FOR XML PATH joins
            // them as ",5,9" and STUFF removes the first comma. For IDs "5,7,9" with 7 canceled,
            // the result is "5,9".
            string sql = " select stuff((select ','+cast(a.ID as varchar(100)) from Wygl_Charge_ChargePayment a with(nolock) ";
            // The left join pairs each row with uncanceled rows of subject 300125 that point back
            // to it through RefPaymentID; each extra matching row repeats that ID in the list.
            sql = sql + " left join  Wygl_Charge_ChargePayment b  with(nolock)  on a.ID=b.RefPaymentID and b.IsCanceled=0 and b.SubjectCode='300125' ";
            sql = sql + " where a.ID in (SELECT F1 FROM dbo.f_splitstr(@IDs,','))  and a.IsCanceled=0 FOR xml PATH('')), 1, 1, '')  as ChargePaymentID ";

            DataSource.Query(sql, prs1, dt1);
            // With no matching IDs the aggregate is NULL, which goes through CNullToStr before it
            // is returned.
            if (dt1.Rows.Count > 0)
            {
                ChargePaymentID = COSystemLib.Base.PublicFuction.CNullToStr(dt1.Rows[0][0]);

            }
            return ChargePaymentID;

        }
        public string GetChargePreID(string IDs)
        {
            DataTable dt1 = new DataTable();
            COSystemLib.Base.ParameterList prs1 = new COSystemLib.Base.ParameterList();
            string ChargePaymentID = "";
            prs1.addParameter("@IDs", SqlDbType.VarChar, 0, IDs);

            // Same comma-list query on prepayment details, with RefPrePaymentID as the
            // back-reference and a NULL IsCanceled counted as not canceled.
            string sql = " select stuff((select ','+cast(a.ID as varchar(100)) from Wygl_Charge_PrePaymentDetail a with(nolock) ";
            sql = sql + " left join  Wygl_Charge_PrePaymentDetail b  with(nolock)  on a.ID=b.RefPrePaymentID and isnull(b.IsCanceled,0)=0 and b.SubjectCode='300125' ";
            sql = sql + " where a.ID in (SELECT F1 FROM dbo.f_splitstr(@IDs,','))  and isnull(a.IsCanceled,0)=0 FOR xml PATH('')), 1, 1, '')  as ChargePaymentID ";

            DataSource.Query(sql, prs1, dt1);
            if (dt1.Rows.Count > 0)
            {
                ChargePaymentID = COSystemLib.Base.PublicFuction.CNullToStr(dt1.Rows[0][0]);
            }

            return ChargePaymentID;

        }

        public DataTable GetYBillInfoBYChargePaymentID(string IDs)
        {
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList prs = new COSystemLib.Base.ParameterList();
            prs.addParameter("@IDs", SqlDbType.VarChar, 0, IDs);

            // Returns the bill number and bill code of each uncanceled payment whose ID appears in
            // the comma-separated list.
            string sql = " select a.BillNo,a.BillCode from Wygl_Charge_ChargePayment a with(nolock) ";
            sql = sql + " where a.ID in (SELECT F1 FROM dbo.f_splitstr(@IDs,','))  and a.IsCanceled=0  ";

            DataSource.Query(sql, prs, dt);


            return dt;

        }

        public DataTable GetYBillInfoBYChargePreID(string IDs)
        {
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList prs = new COSystemLib.Base.ParameterList();
            prs.addParameter("@IDs", SqlDbType.VarChar, 0, IDs);

            // Prepayment version of the lookup above; the number column is BillNum here, and a
            // NULL IsCanceled counts as not canceled.
            string sql = " select a.BillNum,a.BillCode from Wygl_Charge_PrePaymentDetail a with(nolock) ";
            sql = sql + " where a.ID in (SELECT F1 FROM dbo.f_splitstr(@IDs,','))  and isnull(a.IsCanceled,0)=0 ";

            DataSource.Query(sql, prs, dt);


            return dt;

        }

        /// <summary>
        /// 重开票
        /// </summary>
        /// <param name="DzID"></param>
        /// <returns></returns>
        public ReturnCode BillPostAgain(long DzID)
        {
            ReturnCode rt = new ReturnCode();
            // Code 100 means success; it stays 100 when no record has this ID, even though nothing
            // is resubmitted.
            rt.Code = 100;
            try
            {
                COSystemLib.Ado.SystemParamValue SysParamValue = new COSystemLib.Ado.SystemParamValue();
                // Item 8 of the same parameter group chooses the invoicing interface; the value 20
                // uses InvoiceNuonuoBillingNew and any other value uses PostDZFPBillInfo.
                int BillInterface = COSystemLib.Base.PublicFuction.CNullToInt(SysParamValue.getParamValue("3035200605", "8"));

                DataTable dt = QueryElectricKpInfo(DzID);
                if (dt.Rows.Count > 0)
                {
                    // Each field is read from the stored record through CNullToStr, so the
                    // resubmission repeats the original customer, remark, payment IDs and user
                    // names.
                    string CustomerName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
                    string CustomerTaxCode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerTaxCode"]);
                    string CustomerAddressPhone = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerAddressPhone"]);
                    string CustomerBankAccount = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerBankAccount"]);
                    string SessionID = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["SessionID"]);
                    string Remark = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Remark"]);
                    string ChargePaymentID = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ChargePaymentID"]);
                    String ChargePreID = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ChargePreID"]);
                    String KPRUserName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["KPRUserName"]);
                    String FHRUserName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["FHRUserName"]);
                    String SKRUserName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["SKRUserName"]);
                    string MobilePhone = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]);
                    string Email = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Email"]);
                    string ListStandard = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ListStandard"]);

                    string orderno = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["OrderNo"]);
                    if (BillInterface == 20)  //20-诺诺电子发票
                    {
                        InvoiceNuonuoBillingNew nono = new InvoiceNuonuoBillingNew(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,"","","","");
                        // ReInvoice returns an error text; a non-empty text turns the result into
                        // code -100 with that text as the summary.
                        string errormsg = nono.ReInvoice(ChargePaymentID, ChargePreID, orderno);
                        if (errormsg != "")
                        {
                            rt.Code = -100;
                            rt.Summary = errormsg; 
                        }
                    }

                    else//诺讯电子发票（51版ECS开票）
                    {
                        // The remaining positional arguments are passed as 0 or empty strings; the
                        // result of this call is not checked, so only an exception marks the retry
                        // as failed.
                        PostDZFPBillInfo(orderno, CustomerName, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, ChargePaymentID, ChargePreID, KPRUserName, FHRUserName, SKRUserName, MobilePhone, SessionID, 0, "", "", Email, ListStandard, "", "", 0, "", ""); 
                    }


                }
            }
            catch (Exception ex)
            {

                // Any exception, including one from the query or either interface, becomes code
                // -100 with its message, and nothing is thrown to the caller.
                rt.Code = -100;
                rt.Summary = ex.Message;
            }


            return rt;
        }

        /// <summary>
        /// 判断是否有对应正数发票
        /// </summary>
        /// <param name="yBillNum"></param>
        /// <returns></returns>
        public DataTable IsCorrectCheck(string yBillNum)
        {
            // Returns at most one row whose Remark contains yBillNum, used to tell whether a
            // matching positive invoice exists.
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList prs = new COSystemLib.Base.ParameterList();
            prs.addParameter("@yBillNum", SqlDbType.VarChar, 0, yBillNum ?? "");
             
            // The parameter sits between two % wildcards, so an empty yBillNum matches any row
            // with a non-null remark; without ORDER BY, which row TOP 1 picks is not fixed.
            string sql = "  select top 1 * from Bill_DzBillInfo a with(nolock)  where Remark like '%' + @yBillNum + '%' ";

            DataSource.Query(sql, prs, dt);


            return dt;

        }
    }

}
