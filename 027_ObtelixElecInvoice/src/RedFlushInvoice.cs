/*
 * Builds and sends a red-flush request for one electronic invoice. GetRedFlushInvoiceJson runs the
 * stored procedure Charge_Bill_RedFlushInvoice for a bill number and code, copies the first result
 * row into a RedRequest, serializes it to JSON and hands it to DoPostJson. DoPostJson loads the
 * endpoint, token and a time code from system parameters, signs a timestamp with MD5, posts the
 * JSON with three custom headers and deserializes the reply into RedResult. The request, headers
 * and reply are logged to both a DB logger and PublicTools. When no row is found, no URL is
 * configured, the status is not OK or the call throws, the caller gets a default RedResult.
 */
using System;
using System.Text;
using System.Web;

using System.Data.SqlClient;//Data.SqlClient命名空间
using System.Configuration;//使用DataSourse属性要包含的System.Configuration命名空间
using System.Net;
using System.IO;

using COSystemLib.Base;
using COSystemLib.DAC;
using COSystemLib.Log;
using System.Data;
using COSystemLib.EF;
using COSystemLib.Ado;
using System.Reflection;
using System.Collections.Specialized;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 红冲发票
    /// </summary>
    public class RedFlushInvoice
    {
        /// <summary>
        /// Shared by all instances: logger_Err records exceptions, while dbLog records the request,
        /// headers and reply text.
        /// </summary>
        private static ILogger logger_Err = new Logger();
        private static ILogger dbLog = new DBLogger();
        /// <summary>
        /// Read from app settings and decrypted once, when the type is first used. Every instance's
        /// connection is built from it.
        /// </summary>
        private static String ConnectionString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        /// <summary>
        /// One connection per instance, used below for every parameter lookup.
        /// </summary>
        private System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionString); //数据库连接实例
        /// <summary>
        /// A shared helper, used for the timestamp and for writing the duplicate system-log
        /// entries.
        /// </summary>
        private static PublicTools t = new PublicTools();

        public RedFlushInvoice()
        {
        }

        /// <summary>
        /// Only row 0 of the procedure's result is read, and extra rows are ignored. The logged-in
        /// SystemUsers.UserID is passed along with the two bill keys.
        /// </summary>
        public RedResult GetRedFlushInvoiceJson(string BillNum, string BillCode)
        {
            RedResult returnresult = new RedResult();
            DataTable dt = new DataTable();//账单统一信息表
            
            ParameterList param = new ParameterList();
            param.addParameter("@BillNum", SqlDbType.VarChar, 1000, BillNum);
            param.addParameter("@BillCode", SqlDbType.VarChar, 1000, BillCode);
            param.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode result = COSystemLib.DataSource.RunProc("Charge_Bill_RedFlushInvoice", param, dt);

            // An empty result skips the HTTP call entirely and returns a fresh RedResult (msg
            // null, status 0, data 0). Callers cannot tell this apart from a failed post.
            if (dt.Rows.Count > 0)
            {
                RedRequest requestOBJ = new RedRequest();

                // Each column goes through CNullToStr, so every RedRequest field is text. The
                // column names must match these literals or the DataRow indexer throws.
                requestOBJ.billCode = PublicFuction.CNullToStr(dt.Rows[0]["BillCode"]);
                requestOBJ.billNum = PublicFuction.CNullToStr(dt.Rows[0]["BillNum"]);
                requestOBJ.billNo = PublicFuction.CNullToStr(dt.Rows[0]["BillNo"]);
                requestOBJ.billFund = PublicFuction.CNullToStr(dt.Rows[0]["BillFund"]);

                requestOBJ.billJPGUrl = PublicFuction.CNullToStr(dt.Rows[0]["BillJPGUrl"]);
                requestOBJ.billPDFUrl = PublicFuction.CNullToStr(dt.Rows[0]["BillPDFUrl"]);
                requestOBJ.billStatus = PublicFuction.CNullToStr(dt.Rows[0]["BillStatus"]);
                requestOBJ.billTitle = PublicFuction.CNullToStr(dt.Rows[0]["BillTitle"]);
                requestOBJ.billType = PublicFuction.CNullToStr(dt.Rows[0]["BillType"]);
                requestOBJ.refBillCode = PublicFuction.CNullToStr(dt.Rows[0]["RefBillCode"]);
                requestOBJ.refBillNum = PublicFuction.CNullToStr(dt.Rows[0]["RefBillNum"]);
                requestOBJ.refBillJPGUrl = PublicFuction.CNullToStr(dt.Rows[0]["RefBillJPGUrl"]);
                requestOBJ.refBillPDFUrl =   PublicFuction.CNullToStr(dt.Rows[0]["RefBillPDFUrl"]);
                requestOBJ.usedDate = PublicFuction.CNullToStr(dt.Rows[0]["UsedDate"]);

               

                // The property names of RedRequest become the JSON keys as written, so renaming
                // one changes what the server receives.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(requestOBJ);

                dbLog.LogMessage("电子发票红冲同步请求:" + json);
                t.InsertSystemLog("电子发票红冲同步请求:" + json);
                // The raw JSON string, not the object, is passed on, so DoPostJson can also be
                // called directly with any pre-built body.
                returnresult = DoPostJson(json);
            }
            return returnresult;
        }

        /// <summary>
        /// Reads three settings from parameter group 3035200615 on every call, through this
        /// instance's connection: index 1 is the URL, 2 the token and 3 the time code.
        /// </summary>
        public RedResult DoPostJson(string json)
        {
            RedResult returnresult = new RedResult();

            SystemParamValue param = new SystemParamValue();
            string url = param.getParamValue(conn, "3035200615", "1");
            string token = param.getParamValue(conn, "3035200615", "2");
            string timeCode = param.getParamValue(conn, "3035200615", "3");

            // The timestamp is taken once and reused in both the apitimestamp header and the
            // signature, so the two always match.
            string timeStamp = t.ConvertDataTimeToLong(DateTime.Now).ToString();

            // The signature is the MD5 of 'apitimestamp=' + timestamp + '&apitoken=' + token, with
            // the time code appended directly and no separator, then lower-cased. For example,
            // timestamp 123, token abc and time code x hash the text
            // 'apitimestamp=123&apitoken=abcx'.
            string timestampMD5 = COSystemLib.Util.MD5_32("apitimestamp=" + timeStamp + "&apitoken=" + token + timeCode).ToLower(); ;


            string html = "";

            byte[] postData = System.Text.Encoding.UTF8.GetBytes(json);

            // This check runs only after the parameters are read. A URL that comes back empty
            // returns the default RedResult without any request or log entry.
            if (PublicFuction.CNullToStr(url) == "")
            {
                return returnresult;
            }


            try
            {
                HttpWebRequest httpWebRequesrOBJ = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequesrOBJ.Method = "POST";
                // ContentLength must be the UTF-8 byte count, not the string length. For Chinese
                // text the two differ, so it comes from postData.
                httpWebRequesrOBJ.ContentLength = postData.Length;
                httpWebRequesrOBJ.ContentType = "application/json";
                // Headers go through SetHeaderValue rather than Headers.Add, which writes them
                // into the collection's internal store.
                SetHeaderValue(httpWebRequesrOBJ.Headers, "apitoken", token);

                SetHeaderValue(httpWebRequesrOBJ.Headers, "apitimestamp", timeStamp);

                SetHeaderValue(httpWebRequesrOBJ.Headers, "sign", timestampMD5);

                // The token is masked in the logs, while the timestamp, signature and body are
                // logged in full.
                dbLog.LogMessage("电子发票红冲同步apitoken:" + "******");
                t.InsertSystemLog("电子发票红冲同步apitoken:" + "******");
                dbLog.LogMessage("电子发票红冲同步apitimestamp:" + timeStamp);
                t.InsertSystemLog("电子发票红冲同步apitimestamp:" + timeStamp);
                dbLog.LogMessage("电子发票红冲同步sign:" + timestampMD5);
                t.InsertSystemLog("电子发票红冲同步sign:" + timestampMD5);
                dbLog.LogMessage("电子发票红冲同步json:" + json);
                t.InsertSystemLog("电子发票红冲同步json:" + json);
                // The body must be fully written and its stream closed before GetResponse is
                // called.
                using (Stream outstream = httpWebRequesrOBJ.GetRequestStream())
                {
                    outstream.Write(postData, 0, postData.Length);
                }
                HttpWebResponse response = (HttpWebResponse)httpWebRequesrOBJ.GetResponse();
                // HttpWebRequest throws WebException for error statuses, so this branch only sees
                // other non-200 replies. It leaves returnresult at its default.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    html = message;
                }
                else
                {
                    Stream instream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(instream);
                    html = sr.ReadToEnd();

                    sr.Close();
                    instream.Close();

                    dbLog.LogMessage("电子发票红冲同步返回:" + html);
                    t.InsertSystemLog("电子发票红冲同步返回:" + html);

                    // Newtonsoft matches msg, status and data by name, and absent keys keep their
                    // defaults. A non-numeric status or data throws into the catch below.
                    returnresult = (RedResult)Newtonsoft.Json.JsonConvert.DeserializeObject(html, typeof(RedResult));
                }

                response.Close();
            }
            catch (WebException ex)
            {
                html = ex.Message;
                logger_Err.LogException(@"NC远程接口调用失败，URL：" + url, ex);
            }
            catch (Exception ex)
            {
                html = ex.Message;
                logger_Err.LogException(@"NC远程接口调用失败，URL：" + url, ex);
            }

            return returnresult;
        }
        /// <summary>
        /// Uses reflection to reach WebHeaderCollection's non-public InnerCollection and assigns
        /// the value there directly, overwriting any earlier value for the same name. If the
        /// runtime has no such property, the header is silently not set.
        /// </summary>
        public static void SetHeaderValue(WebHeaderCollection header, string name, string value)
        {
            var property = typeof(WebHeaderCollection).GetProperty("InnerCollection",
                BindingFlags.Instance | BindingFlags.NonPublic);
            if (property != null)
            {
                var collection = property.GetValue(header, null) as NameValueCollection;
                collection[name] = value;
            }
        }
    }
  
    /// <summary>
    /// 红冲返回
    /// </summary>
    public class RedResult
    {
        /// <summary>
        /// The reply holds msg text plus integer status and data. A default instance has msg null
        /// and both numbers 0.
        /// </summary>
        private string _msg;
        private int _status;
        private int _data;

        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }

        public int status
        {
            get { return _status; }
            set { _status = value; }
        }

        public int data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    /// <summary>
    /// 红冲请求体
    /// </summary>
    public class RedRequest
    {
        /// <summary>
        /// All fields are strings, so amounts and dates travel as the text CNullToStr produced from
        /// the procedure's columns.
        /// </summary>
        private string _billCode;
        private string _billFund;
        private string _billJPGUrl;
        private string _billNo;
        private string _billNum;
        private string _billPDFUrl;
        private string _billStatus;
        private string _billTitle;
        private string _billType;
        private string _refBillCode;
        private string _refBillJPGUrl;
        private string _refBillNum;
        private string _refBillPDFUrl;
        private string _usedDate;

        /// <summary>
        /// 对应账单主表中郑州财务软件销货单号
        /// </summary>
        public string billCode
        {
            get { return _billCode; }
            set { _billCode = value; }
        }

        /// <summary>
        /// 开票金额
        /// </summary>
        public string billFund
        {
            get { return _billFund; }
            set { _billFund = value; }
        }

        /// <summary>
        /// 电子发票版式文件（图片）阅读地址
        /// </summary>
        public string billJPGUrl
        {
            get { return _billJPGUrl; }
            set { _billJPGUrl = value; }
        }

        /// <summary>
        /// 电子发票号
        /// </summary>
        public string billNo
        {
            get { return _billNo; }
            set { _billNo = value; }
        }

        /// <summary>
        /// 电子发票流水号
        /// </summary>
        public string billNum
        {
            get { return _billNum; }
            set { _billNum = value; }
        }

        /// <summary>
        /// 电子发票a版式文件（pdf）阅读地址
        /// </summary>
        public string billPDFUrl
        {
            get { return _billPDFUrl; }
            set { _billPDFUrl = value; }
        }

        /// <summary>
        /// 开票状态
        /// </summary>
        public string billStatus
        {
            get { return _billStatus; }
            set { _billStatus = value; }
        }

        /// <summary>
        /// 电子发票标识
        /// </summary>
        public string billTitle
        {
            get { return _billTitle; }
            set { _billTitle = value; }
        }

        /// <summary>
        /// 发票类型
        /// </summary>
        public string billType
        {
            get { return _billType; }
            set { _billType = value; }
        }

        /// <summary>
        /// 红冲对应原编码
        /// </summary>
        public string refBillCode
        {
            get { return _refBillCode; }
            set { _refBillCode = value; }
        }

        /// <summary>
        /// 预留
        /// </summary>
        public string refBillJPGUrl
        {
            get { return _refBillJPGUrl; }
            set { _refBillJPGUrl = value; }
        }

        /// <summary>
        /// 红冲对应原发票号码
        /// </summary>
        public string refBillNum
        {
            get { return _refBillNum; }
            set { _refBillNum = value; }
        }

        /// <summary>
        /// 预留
        /// </summary>
        public string refBillPDFUrl
        {
            get { return _refBillPDFUrl; }
            set { _refBillPDFUrl = value; }
        }

        /// <summary>
        /// 开票时间
        /// </summary>
        public string usedDate
        {
            get { return _usedDate; }
            set { _usedDate = value; }
        }
    }
}
