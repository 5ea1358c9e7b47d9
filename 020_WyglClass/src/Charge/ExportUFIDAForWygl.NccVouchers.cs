/*
 * Handles the export of charge data as accounting vouchers. It lists ledger voucher data and
 * creates voucher batches through stored procedures. It pushes charge details to a funds platform
 * as an XML message over HTTP and records the push status. It also builds, signs and posts NCC
 * vouchers as JSON. The query and batch methods share one filter Hashtable and the current
 * SystemUsers.UserID, and they leave paging and batch creation to the database. NCCSendJson is the
 * entry point for NCC sending: it reads its settings from system parameters, then calls
 * GetNCCSendJson, getSHA256 and sha256, NCCHttpPost and GetNCCJsonValue in that order, and finally
 * writes a send history row whatever the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using System.Xml;
using COSystemLib.Service;
using COSystemLib.Ado;
using ICSharpCode.SharpZipLib.Zip;

using WyglClass.Charge.Entity;
using Newtonsoft.Json;
using WyglClass.Charge.Enum;
using System.Net;
using System.IO;
using Newtonsoft.Json.Serialization;
using System.Linq;
using System.Security.Cryptography;
using COSystemLib.CommonBase;
using COSystemLib.Base.Exceptions;
using System.Web.Security;

namespace WyglClass.Charge
{
	public partial class ExportUFIDAForWygl
	{
        #region
        /// <summary>
        /// 获取总账凭证数据
        /// </summary>
        /// <param name="PageSize">每页数量</param>
        /// <param name="CurrentPage">当前页</param>
        /// <param name="ht">查询条件哈希表</param>
        /// <param name="total">总数</param>
        /// <returns>总账统计结果</returns>
        public DataTable GetChargeDetail_ForECS(int PageSize, int CurrentPage, Hashtable ht, out int total, out DataTable dtTotal)
        {
            total = 0;
            dtTotal = new DataTable();
            DataTable dt = new DataTable();
            
            // Filters are read from ht by fixed key names, so callers must use exactly these keys.
            // PrecinctID goes in here as a string of up to 8000 characters, while
            // DoECSChargeDetail sends it as a single BigInt.
            ParameterList para = new ParameterList();
            para.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(ht["VoucherBatchGuid"]));
            para.addParameter("@PrecinctID", System.Data.SqlDbType.VarChar,8000, COSystemLib.Base.PublicFuction.CNullToStr(ht["PrecinctID"]));
            para.addParameter("@ChargeItemID", System.Data.SqlDbType.VarChar,0, COSystemLib.Base.PublicFuction.CNullToStr(ht["ChargeItemID"]));
            para.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar,10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcStartDate"]));
            para.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar,10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcEndDate"]));
            para.addParameter("@CreateBeginDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CreateBeginDate"]));
            para.addParameter("@CreateEndDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CreateEndDate"]));
            para.addParameter("@BeginAccountBook", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["BeginAccountBook"]));
            para.addParameter("@EndAccountBook", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["EndAccountBook"]));
            para.addParameter("@ClosingBeginDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["ClosingBeginDate"]));
            para.addParameter("@ClosingEndDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["ClosingEndDate"]));
            para.addParameter("@VoucherType", System.Data.SqlDbType.Int,0, COSystemLib.Base.PublicFuction.CNullToInt(ht["VoucherType"]));
            // Only the page size and page number are passed in; the procedure does the slicing
            // into pages.
            para.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, PageSize);
            para.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 0, CurrentPage);
            para.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataSet ds = new DataSet();
            // The procedure must return three result sets: the page rows in table 0, the total
            // count in the first cell of table 1, and a totals table in table 2. With fewer
            // tables, the indexing below throws instead of returning.
            ReturnCode rtc = DataSource.RunProc("Charge_API_GetECSChargeDetail", para, ds);
            if(ds != null)
            {
                total = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                dtTotal = ds.Tables[2];
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// Creates a voucher batch from the same filter keys as the query. Each call gets a new
        /// batch key from GuidTo16String and a voucher number taken from the clock.
        /// </summary>
        public ReturnCode DoECSChargeDetail(Hashtable ht)
        {
            DataTable dt = new DataTable();

            // The voucher number is the local time to the millisecond, a 17-digit string ordered
            // year, month, day, hour, minute, second, millisecond. Two calls in the same
            // millisecond therefore produce the same number.
            string GuidStr = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");

            ParameterList para = new ParameterList();
            para.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, GuidTo16String());
            para.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, GuidStr);
            // Unlike the query, PrecinctID is converted to one Int64, so ht must hold a single
            // numeric precinct here.
            para.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ht["PrecinctID"]));
            para.addParameter("@ChargeItemID", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ht["ChargeItemID"]));
            para.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcStartDate"]));
            para.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcEndDate"]));
            para.addParameter("@CreateBeginDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CreateBeginDate"]));
            para.addParameter("@CreateEndDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CreateEndDate"]));
            para.addParameter("@BeginAccountBook", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["BeginAccountBook"]));
            para.addParameter("@EndAccountBook", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["EndAccountBook"]));
            para.addParameter("@ClosingBeginDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["ClosingBeginDate"]));
            para.addParameter("@ClosingEndDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["ClosingEndDate"]));
            para.addParameter("@VoucherType", System.Data.SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(ht["VoucherType"]));
            para.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataSet ds = new DataSet();
            // The first cell of the procedure's first row is copied into both Message and Summary,
            // so callers reading either one see the procedure's text. With no rows, the ReturnCode
            // from RunProc is passed back unchanged.
            ReturnCode rtc = DataSource.RunProc("Charge_API_CWECSChargeDetail_Save", para, dt);
            if(dt.Rows.Count > 0)
            {
                rtc.Message = PublicFuction.CNullToStr(dt.Rows[0][0]);
                rtc.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return rtc;
        }

        /// <summary>
        /// 总账凭证生成存储过程
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
       public  ReturnCode DoECSChargeDetail(Hashtable ht,string paramString)
       {
           // Same as the overload above, except that paramString is forwarded as @ParamString.
           // Changes to the shared parameters need to be made in both methods.
           DataTable dt = new DataTable();

           string GuidStr = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");

           ParameterList para = new ParameterList();
           para.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, GuidTo16String());
           para.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, GuidStr);
           para.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ht["PrecinctID"]));
           para.addParameter("@ChargeItemID", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ht["ChargeItemID"]));
           para.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcStartDate"]));
           para.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcEndDate"]));
           para.addParameter("@CreateBeginDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CreateBeginDate"]));
           para.addParameter("@CreateEndDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CreateEndDate"]));
           para.addParameter("@BeginAccountBook", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["BeginAccountBook"]));
           para.addParameter("@EndAccountBook", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["EndAccountBook"]));
           para.addParameter("@ClosingBeginDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["ClosingBeginDate"]));
           para.addParameter("@ClosingEndDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["ClosingEndDate"]));
           para.addParameter("@VoucherType", System.Data.SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(ht["VoucherType"]));
           // A VarChar size of 0 is used here as in the other free-length parameters, leaving the
           // length to the value passed.
           para.addParameter("@ParamString", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(paramString));
           para.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);

           DataSet ds = new DataSet();
           ReturnCode rtc = DataSource.RunProc("Charge_API_CWECSChargeDetail_Save", para, dt);
           if (dt.Rows.Count > 0)
           {
               rtc.Message = PublicFuction.CNullToStr(dt.Rows[0][0]);
               rtc.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
           }
           return rtc;
       }

        public ReturnCode PostCWToICIPInterface(string SessionID,long PrecinctID,string VoucherBatchGuid)
        {
            // Asks the database to create a push record for a batch and precinct in this session.
            // Only the ReturnCode from RunProc is returned; no result rows are read.
            ParameterList para = new ParameterList();
            para.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 100, SessionID);
            para.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 100, VoucherBatchGuid);
            para.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            para.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataSet ds = new DataSet();
            ReturnCode rtc = DataSource.RunProc("Charge_API_CWICIPInterface_Create", para);
            return rtc;
        }

        /// <summary>
        /// 总账凭证数据传账管家
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="VoucherBatchGuid"></param>
        /// <returns></returns>
        public string PostCWToICIPInterface(string ID, string VoucherBatchGuid)
        {
            // Return contract: an empty string means either a successful push or that no detail
            // rows were found. Any other text is the platform's repMsg or an exception message.
            string RequestJson = string.Empty;
            string retStr = string.Empty;
            string returnVal = "";
            try
            {
                DataTable dt = new DataTable();
                ParameterList para = new ParameterList();
                para.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ID));
                DataSource.RunProc("Charge_API_CWICIPInterface_GetDetail", para, dt);
                // With no detail rows, nothing is posted, logged or updated, and the method
                // returns the empty string.
                if (dt.Rows.Count > 0)
                {
                    string sUrl = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30320007", "2"));
                    
                    // RequestJson actually holds an XML document, built by concatenation. It has a
                    // declaration, an ICIP_IN root with an empty head, and a body with batchno,
                    // transstatus fixed at 1, and one rd element per detail row under records.
                    RequestJson = @"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>";
                    RequestJson += @"<ICIP_IN><head></head><body>";
                    RequestJson += getXmlNode("batchno", VoucherBatchGuid);
                    RequestJson += getXmlNode("transstatus", "1");
                    RequestJson += "<records>";
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        RequestJson += "<rd>";
                        // Dates are sent as yyyy-MM-dd and amounts with two decimals. For example,
                        // a TotalAmount of 1234.5 becomes 1234.50.
                        RequestJson += getXmlNode("transdate", COSystemLib.Base.PublicFuction.CNullToDate(dt.Rows[i]["PaymentDate"]).ToString("yyyy-MM-dd"));
                        RequestJson += getXmlNode("transname", COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]));
                        RequestJson += getXmlNode("billno", COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ID"]));
                        RequestJson += getXmlNode("transsubfield", COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]));
                        RequestJson += getXmlNode("transno", COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["PayBillNo"]));
                        RequestJson += getXmlNode("transamount", COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["TotalAmount"]).ToString("0.00"));
                        RequestJson += getXmlNode("transtype", COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["SquareTypeName"]));
                        RequestJson += getXmlNode("Invoiceno", COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BillNum"]));
                        // The remarks and spare elements are always sent empty, for example
                        // <spare1></spare1>, so each rd carries the full set of tags.
                        RequestJson += getXmlNode("remarks", "");
                        RequestJson += getXmlNode("spare1", "");
                        RequestJson += getXmlNode("spare2", "");
                        RequestJson += getXmlNode("spare3", "");
                        RequestJson += getXmlNode("spare4", "");
                        RequestJson += getXmlNode("spare5", "");
                        RequestJson += getXmlNode("spare6", "");
                        RequestJson += "</rd>";
                    }
                    RequestJson += "</records>";
                    RequestJson += "</body></ICIP_IN>";
                    // The request and the raw reply are logged on either side of the post, so both
                    // are kept even if parsing the reply fails.
                    InsertSystemLog("资金平台请求报文:" + RequestJson);
                    retStr = DoPostHttps.DoHttpPost(RequestJson, sUrl);
                    InsertSystemLog("资金平台请求返回:" + retStr);
                    XmlDocument xmldc = new XmlDocument();
                    // LoadXml throws on a reply that is not XML. SelectSingleNode returns null
                    // when body, repCode or repMsg is missing, and the chained call then throws.
                    // Both cases end in the catch below.
                    xmldc.LoadXml(retStr);
                    string repCode = xmldc.DocumentElement.SelectSingleNode("body").SelectSingleNode("repCode").InnerText;
                    // Only the exact string 200 counts as success; any other code, including an
                    // empty one, takes the failure branch.
                    if (repCode == "200")
                    {
                        // On success, the push record is marked IsPush 1 with an empty remark, and
                        // the ECS log is written with the success text.
                        UpdateICIP(1, "", ID);
                        SaveECSLog(VoucherBatchGuid, RequestJson, retStr, "成功");
                        returnVal = "";
                    }
                    else
                    {
                        // On failure, the platform's repMsg becomes the remark, stored with IsPush
                        // 0, and is also returned to the caller.
                        returnVal = xmldc.DocumentElement.SelectSingleNode("body").SelectSingleNode("repMsg").InnerText;
                        UpdateICIP(0, returnVal, ID);
                        SaveECSLog(VoucherBatchGuid, RequestJson, retStr, returnVal);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception does not change the push status row. Only the ECS log records it,
                // with whatever request and reply text existed when it happened; these are empty
                // strings if it failed before posting.
                SaveECSLog(VoucherBatchGuid, RequestJson, retStr, ex.Message);
                returnVal = ex.Message;
            }
            return returnVal;
        }
        /// <summary>
        /// Wraps the value between an opening and a closing tag, exactly as given. For example,
        /// getXmlNode("transstatus", "1") returns &lt;transstatus&gt;1&lt;/transstatus&gt;.
        /// </summary>
        private string getXmlNode(string nodeName, string nodeValue)
        {
            string nodeValueEx = "";
            nodeValueEx = "<" + nodeName + ">";
            nodeValueEx += nodeValue; 
            nodeValueEx = nodeValueEx + "</" + nodeName + ">";
            return nodeValueEx;
        }
        /// <summary>
        /// 更新账管家推数状态
        /// </summary>
        /// <param name="IsPush"></param>
        /// <param name="Remark"></param>
        /// <param name="ID"></param>
        public void UpdateICIP(int IsPush, string Remark, string ID)
        {
            // Updates a single interface row by ID with parameters. The number of affected rows is
            // not checked, so an unknown ID updates nothing without any error.
            ParameterList para = new ParameterList();

            para.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, IsPush);
            para.addParameter("@Remark", System.Data.SqlDbType.VarChar, 0, Remark);
            para.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(@"UPDATE dbo.Wygl_Charge_ICIP_Interface_Main SET Remark=@Remark,IsPush=@IsPush WHERE ID=@ID");
            DataSource.Execute(sbSql.ToString(), para);
        }
        #endregion

        #region
        /// <summary>
        /// 生成发送NCC传输凭证的json
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public string GetNCCSendJson(DataTable dt,string PrecinctID)
        {
            // Builds one NCC voucher: header fields come from the first row, and each row becomes
            // one detail line with its auxiliary accounting entries. The result is serialized to
            // JSON.
            try
            {
                string json = string.Empty;
                // The table must have at least one row and every column referenced below. An empty
                // table or a missing column throws, and the method returns an empty string.
                DataRow dr = dt.Rows[0];
                List<NCCvoucher> listreturn = new List<NCCvoucher>();
                List<NCCdetails> listdetails = new List<NCCdetails>();
                List<NCCass> listasses = new List<NCCass>();
                VoucherNCCSendModel VoucherSend = new VoucherNCCSendModel();
                NCCvoucher listone = new NCCvoucher();
                NCCdetails NCCDeatilone = new NCCdetails();
                NCCass NCCassone = new NCCass();
                NCCass NCCguanliassone = new NCCass();


                // The account book code is the precinct's company setting with -0001 appended.
                // Period is left empty, voucher type is 01, and attachment and num are 0.
                listone.accbookCode = GetSetInfoForPrecinct(PrecinctID,"company") + "-0001";
                listone.period = "";
                listone.vouchertype = "01";
                listone.attachment = "0";

                // The year is the first four characters of the VoucherDate text, so that text must
                // start with a four-digit year. Shorter text throws.
                listone.year = COSystemLib.Base.PublicFuction.CNullToStr(dr["VoucherDate"]).Substring(0, 4);
                listone.prepared = COSystemLib.Base.PublicFuction.CNullToStr(dr["EnterUserCode"]);             
                listone.prepareddate = COSystemLib.Base.PublicFuction.CNullToStr(dr["VoucherDate"]);
                listone.num =  "0";
                
                for (int i = 0; i < dt.Rows.Count; ++i)
                {
                    NCCDeatilone = new NCCdetails();
                    // A fresh detail and a fresh auxiliary list are created for each row, so rows
                    // never share entries.
                    listasses = new List<NCCass>();
                    string debitcode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["DebitCode"]);
                    string creditcode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["CreditCode"]);
                    // Balance is parsed from its text with decimal.Parse. A null or non-numeric
                    // value throws, which discards the whole voucher.
                    decimal Blance = decimal.Parse(dt.Rows[i]["Balance"].ToString());

                    // NC_VoucherCode is the default account; it is kept only when the row has
                    // neither a credit code nor a debit code.
                    NCCDeatilone.accountCode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["NC_VoucherCode"]);
                    // Example: with Balance 100, CreditCode 2202 and no DebitCode, the detail gets
                    // accountCode 2202, amount 100, localcreditamount 100 and localdebitamount 0.
                    if (!string.IsNullOrEmpty(creditcode))
                    {
                        NCCDeatilone.amount = Blance + "";
                        NCCDeatilone.localcreditamount = Blance+"";
                        NCCDeatilone.accountCode = creditcode;
                    }
                    else
                    {
                        NCCDeatilone.localcreditamount = "0";
                    }
                   
                    // The debit check runs after the credit check. If a row has both codes, the
                    // debit code wins accountCode and both local amounts equal the balance.
                    if (!string.IsNullOrEmpty(debitcode))
                    {
                        NCCDeatilone.amount = Blance + "";
                        NCCDeatilone.localdebitamount = Blance+"";
                        NCCDeatilone.accountCode = debitcode;
                    }
                    else
                    {
                        NCCDeatilone.localdebitamount = "0";
                    }
                    // Global and group amounts are always 0; only the local amounts carry the
                    // balance.
                    NCCDeatilone.globaldebitamount = "0";
                    NCCDeatilone.globalcreditamount = "0";
                    NCCDeatilone.groupcreditamount = "0";
                    NCCDeatilone.groupdebitamount = "0";
                    // Detail indexes are 1-based and follow the row order of the table.
                    NCCDeatilone.detailindex = (i + 1) + "";
                    // When the current company's ID is 295, the explanation is taken from Remark2;
                    // for all other companies it comes from Remark.
                    if (SystemCompany.Company.CompanyID == 295)
                    {
                        NCCDeatilone.explanation = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["Remark2"]) ?? "";
                    }
                    else
                        NCCDeatilone.explanation = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["Remark"]) ?? "";
                    NCCDeatilone.currtypeCode = "CNY";
                    // Every detail uses the first row's VoucherDate as its business date, not its
                    // own row's date.
                    NCCDeatilone.busidate = COSystemLib.Base.PublicFuction.CNullToStr(dr["VoucherDate"]);

                    // CalcYear is used only in the gate below. A value above 1900 lets the row
                    // into the auxiliary block, but no entry is built from it.
                    int calcyear = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["CalcYear"]);
                    string enterusercode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["NC_UserCode"]);

                    // The auxiliary list is filled only when a row has at least one relevant
                    // code; otherwise the row gets an empty list.
                    if (dt.Rows[i]["NC_CustomerCode"].ToString().Length > 0 || dt.Rows[i]["BankCode"].ToString().Length > 0 || dt.Rows[i]["NC_DepartmentCode"].ToString().Length > 0 || dt.Rows[i]["DepositCode"].ToString().Length > 0 || dt.Rows[i]["CashDepositCode"].ToString().Length > 0 || calcyear > 1900 || COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["CompanyCode"]).Length > 0 || enterusercode.Length > 0
                        || COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["CashCode"]).Length > 0 || COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ChargeCode"]).Length > 0 || COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BusinessCode"]).Length > 0 || COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["XMLBCode"]).Length > 0 || COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BankAccountCode"]).Length > 0)
                    {
                        // At most six entries follow, in this order: company, operator, customer,
                        // cash flow, department and bank. Each entry's type code is a system
                        // parameter with sub-index 21 to 26, and its value is the row's matching
                        // column.
                        listasses = new List<NCCass>();
                        if (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["CompanyCode"]).Length > 0)
                        {
                            NCCassone = new NCCass();
                            NCCassone.checktypecode = COSystemLib.Base.PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051, 21));
                            NCCassone.checkvaluecode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["CompanyCode"]);//单位
                            listasses.Add(NCCassone);
                        }
                        if (enterusercode.Length > 0)
                        {
                            NCCassone = new NCCass();
                            NCCassone.checktypecode = COSystemLib.Base.PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051, 22));
                            NCCassone.checkvaluecode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["NC_UserCode"]);//操作员
                            listasses.Add(NCCassone);
                        }
                        if (dt.Rows[i]["NC_CustomerCode"].ToString().Length > 0)
                        {
                            NCCassone = new NCCass();
                            NCCassone.checktypecode = COSystemLib.Base.PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051, 23));
                            NCCassone.checkvaluecode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["NC_CustomerCode"]);//客商
                            listasses.Add(NCCassone);
                        }
                        if (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["CashCode"]).Length > 0)
                        {
                            NCCassone = new NCCass();
                            NCCassone.checktypecode = COSystemLib.Base.PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051, 24));
                            NCCassone.checkvaluecode = dt.Rows[i]["CashCode"].ToString();//现金流量
                            listasses.Add(NCCassone);
                        }
                        // Presence is tested on Ass_DepartmentCode, while the value sent is taken
                        // from NC_DepartmentCode.
                        if (dt.Rows[i]["Ass_DepartmentCode"].ToString().Length > 0)
                        {
                            NCCassone = new NCCass();
                            NCCassone.checktypecode = COSystemLib.Base.PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051, 25));
                            NCCassone.checkvaluecode = dt.Rows[i]["NC_DepartmentCode"].ToString();//部门
                            listasses.Add(NCCassone);
                        }
                        
                        if (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BankCode"]).Length > 0)
                        {
                            NCCassone = new NCCass();
                            NCCassone.checktypecode = COSystemLib.Base.PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051, 26));
                            NCCassone.checkvaluecode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BankCode"]);//银行账户
                            listasses.Add(NCCassone);
                        }
                    }

                    // Rows that fail the gate keep the empty list created at the start of the
                    // loop, so ass is never null.
                    NCCDeatilone.ass = listasses;
                    listdetails.Add(NCCDeatilone);
                }
               

                listone.detail = listdetails;
                // Only listone, the header together with its details, is serialized. VoucherSend
                // and the other locals are not part of the output.
                json = COSystemLib.Tools.Json.JsonHelper.ModelToJson<NCCvoucher>(listone);
                return json;
            }
            catch (Exception)
            {
                // Any failure gives an empty string; callers get no message explaining why.
                return "";
            }
        }

        /// <summary>
        /// 处理返回的json
        /// </summary>
        /// <param name="ReturnJson"></param>
        /// <param name="IsDelete"></param>
        /// <param name="IsBill"></param>
        /// <returns></returns>
        public string GetNCCJsonValue(string ReturnJson,int IsDelete,int IsBill,out string ResultCode,out string VoucherNum)
        {
            // Turns the service reply into a display message and sets both out values on every
            // path. ResultCode is 1 on success, the service's code on failure, or -1 for an empty
            // or unreadable reply.
            string msg = "";
            try
            {
                // An empty or null reply is reported before parsing, with ResultCode -1.
                if (string.IsNullOrEmpty(ReturnJson))
                {
                    ResultCode = "-1";
                    VoucherNum = "";
                    msg = "返回json为空！";
                    return msg;
                }
                NCCReturn NCCJson = JsonConvert.DeserializeObject<NCCReturn>(ReturnJson);
                // success is compared case-insensitively with true. The voucher number is read
                // from the num entry of data.
                if (NCCJson.success.ToLower() == "true")
                {
                    ResultCode = "1";
                    VoucherNum = NCCJson.data["num"];
                    msg = "发送成功！";
                }
                else
                {
                    // On failure, the service's own code and message are passed through unchanged.
                    ResultCode = NCCJson.code;
                    VoucherNum = "";
                    msg = NCCJson.message;
                }
            }
            catch (Exception ex)
            {
                // A malformed reply, a missing success field or a missing num entry all end here
                // with ResultCode -1 and a prefixed message.
                ResultCode = "-1";
                VoucherNum = "";
                msg = "返回异常：" + ex.Message;
            }

            return msg;
        }


        /// <summary>
        /// 生成sha
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string getSHA256(string str, string key)
        {
            // The key is hashed with SHA-1 twice, giving 20 bytes, and the first 16 bytes are kept
            // and Base64-encoded into 24 characters. The result is the SHA-256 hex of str followed
            // by that text; only this last step is SHA-256.
            string SHAResult = "";
            string ApiKey = key;
            byte[] ApiKeyUtf8 = Encoding.UTF8.GetBytes(ApiKey);
            using (SHA1CryptoServiceProvider sha1Provider1 = new SHA1CryptoServiceProvider())
            {
                using (SHA1CryptoServiceProvider sha1Provider2 = new SHA1CryptoServiceProvider())
                {
                    byte[] compute = sha1Provider2.ComputeHash(sha1Provider1.ComputeHash(ApiKeyUtf8));
                    byte[] tokenRule = compute.Take(16).ToArray();
                    string tokenRuleString = Convert.ToBase64String(tokenRule);
                    SHAResult = sha256(str + tokenRuleString.Replace("\r|\n", ""));
                }
            }
            return SHAResult;
        }

        public string sha256(string data)//计算SHA256值
        {
            // Hashes the UTF-8 bytes into 32 bytes and writes each byte as two uppercase hex
            // digits, giving 64 characters. For example, byte 10 becomes 0A.
            byte[] data2 = Encoding.UTF8.GetBytes(data);
            byte[] sha256;
            using (SHA256 sha = SHA256.Create())
            {
                sha256 = sha.ComputeHash(data2);
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < sha256.Length; i++)
                sb.Append(sha256[i].ToString("X2"));
            return sb.ToString();
        }

        /// <summary>
        /// 发送NCC凭证
        /// </summary>
        /// <param name="url"></param>
        /// <param name="json"></param>
        /// <param name="parms"></param>
        /// <returns></returns>
        public string NCCHttpPost(string url, string json, Dictionary<string, string> parms)
        {
            // Posts the JSON body with extra request headers and returns the reply text.
            try
            {
                string resultMsg = string.Empty;
                HttpWebRequest wb = (HttpWebRequest)WebRequest.Create(url);
                wb.Method = "POST";
                wb.ContentType = "application/json;charset=utf-8";
                // The timeout is 50 seconds, in milliseconds.
                wb.Timeout = 50 * 1000;
                // Each dictionary entry becomes a request header. WebHeaderCollection.Add throws
                // for restricted names such as Content-Length, so parms must hold only custom
                // headers.
                foreach (KeyValuePair<string, string> s in parms)
                {
                    wb.Headers.Add(s.Key, s.Value);
                }
                byte[] byteArray = Encoding.UTF8.GetBytes(json);
                // ContentLength must be set before the request stream is opened and must equal the
                // number of bytes written.
                wb.ContentLength = byteArray.Length;
                using (Stream requestStream = wb.GetRequestStream())
                {
                    requestStream.Write(byteArray, 0, byteArray.Length);
                    requestStream.Close();
                }
                // GetResponse throws a WebException for error status codes, so such replies reach
                // the catch instead of being returned as text.
                HttpWebResponse response = (HttpWebResponse)wb.GetResponse();
                Stream resStream = response.GetResponseStream();
                using (StreamReader reader = new StreamReader(resStream, Encoding.UTF8))
                {
                    resultMsg = reader.ReadToEnd();
                }

                return resultMsg;
            }
            catch (Exception ex)
            {

                // The caller receives a new Exception that carries only the original message,
                // without the original exception type or the response.
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// 获取token发送请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        public string NCCTokenPost(string url, string json)
        {
            // DefaultConnectionLimit is process-wide and applies to service points created
            // afterwards, not only to this request.
            ServicePointManager.DefaultConnectionLimit = 200; //(将最大连接数由默认的2改为200)           
            string resultMsg = "";
            HttpWebRequest wb = (HttpWebRequest)WebRequest.Create(url);
            wb.Method = "POST";
            // Unlike NCCHttpPost, this sends text/xml over HTTP/1.0 without keep-alive, adds no
            // custom headers and keeps the default 100-second timeout. It has no catch, so network
            // errors reach the caller.
            wb.ContentType = "text/xml;charset=UTF-8";
            wb.KeepAlive = false;   //是否保持连接
            wb.ProtocolVersion = HttpVersion.Version10;
            wb.ServicePoint.ConnectionLimit = 200;  //(将最大连接数由默认的2改为200)
            
            StringBuilder urlBuilder = new StringBuilder();
            byte[] byteArray = Encoding.UTF8.GetBytes(json); //转化
            // ContentLength is set before the stream is opened, as HttpWebRequest needs for a body
            // of known size.
            wb.ContentLength = byteArray.Length;
            using (Stream requestStream = wb.GetRequestStream())
            {
                requestStream.Write(byteArray, 0, byteArray.Length);
                requestStream.Close();
            }
            HttpWebResponse response = (HttpWebResponse)wb.GetResponse();
            Stream resStream = response.GetResponseStream();
            using (StreamReader reader = new StreamReader(resStream, Encoding.UTF8))
            {
                resultMsg = reader.ReadToEnd();
            }

            return resultMsg;
        }


        /// <summary>
        /// 发送NCC凭证
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="dt"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="flag"></param>
        /// <param name="VoucherBatchID"></param>
        /// <param name="VoucherType"></param>
        /// <returns></returns>
        public string NCCSendJson(ExportUFIDAForWygl instance, DataTable dt, string PrecinctID, int flag, string VoucherBatchID, int VoucherType)
        {
            // Returns only 1 or -1, and always writes a send history row after the try block,
            // whatever happened inside it.
            string code = "0";
            string Msg = "";
            string VoucherNum = string.Empty;
            string reurl = "";
            try
            {
                // All six connection settings come from one system parameter group, sub-indexes 11
                // to 16.
                string serverip = COSystemLib.Base.PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051, 11));
                string portnum = COSystemLib.Base.PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051, 12));
                string appkey = COSystemLib.Base.PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051, 13));
                string appcode = COSystemLib.Base.PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051, 14));
                string repeat_check = COSystemLib.Base.PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051, 15));
                string ucg_flag = COSystemLib.Base.PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051, 16));

                // A failure while fetching the token or building the JSON skips the post and goes
                // to the catch.
                string tokencode = NCCGetToken();
                // The JSON is built through the passed instance, not through this object.
                string JsonString = instance.GetNCCSendJson(dt, PrecinctID);
                // Combined with getSHA256, the signature is the SHA-256 hex of appcode, then the
                // JSON, then appkey, then the Base64 token derived from appkey.
                string SHAjson = appcode + JsonString + appkey;
                SHAjson = instance.getSHA256(SHAjson, appkey);
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("access_token", tokencode);
                data.Add("client_id", appcode);
                data.Add("signature", SHAjson);
                data.Add("repeat_check", repeat_check);
                data.Add("ucg_flag", ucg_flag);
                // The token is sent twice: in the access_token header and in the token query
                // parameter.
                reurl = "http://" + serverip + ":" + portnum + "/nccloud/api/gl/voucher/insert?token="+ tokencode;
                string ReturnJson = "";
                // The URL is cut at the question mark before logging, so the token query string is
                // not written to the log.
                InsertSystemLog("NCC凭证发送url:" + reurl.Split('?')[0] + ",发送json报文:" + JsonString);
                ReturnJson = NCCHttpPost(reurl, JsonString, data);
                InsertSystemLog("NCC凭证返回ReturnJson:" + ReturnJson);
                Msg = GetNCCJsonValue(ReturnJson, 0, 0, out code, out VoucherNum);

                // VoucherNum is non-empty only when GetNCCJsonValue saw a successful reply. The
                // number is written back to the batch before the code is worked out again.
                if (!string.IsNullOrEmpty(VoucherNum))
                {
                    InsertVoucherNumToBill(VoucherBatchID, VoucherNum);
                }
                // The reply is parsed again, and code is replaced with 1 or -1, so the service's
                // own error code never leaves this method. If this parse throws, the catch
                // replaces Msg with the exception text.
                NCCReturn NCCJson = JsonConvert.DeserializeObject<NCCReturn>(ReturnJson);
                if (NCCJson.success.ToLower() == "true")
                {
                    code = "1";
                }
                else
                {
                    code = "-1";
                };
            }
            catch (Exception ex)
            {
                code = "-1";
                Msg = ex.Message;
            }
            // On success, the history message is the success text followed by the voucher number
            // label and the number. Otherwise it is the error message alone.
            AddVoucherSendHistory(VoucherBatchID, flag, code, (PublicFuction.CNullToInt(code) > 0) ? Msg + " 凭证编号:" + VoucherNum : Msg, VoucherType, 0);
            return code;
        }
        #endregion
	}
}
