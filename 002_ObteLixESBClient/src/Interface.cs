/*
 * Sends a work-order progress update to the ESB and reports the outcome. The public
 * RequestESBInderface returns an empty string unless system parameter "10000100"/"1" equals "1".
 * Otherwise it fills a header with nonce, timestamp and SHA-1 signature, serializes the order as
 * the payload, and passes both to the private overload. That overload wraps them in a Request
 * envelope, posts it with HttpRequest to the URL in parameter "10000100"/"2", and logs request and
 * reply through AddOperationLog. The reply is parsed into an empty string on code "0000", or into
 * an error text otherwise.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Data;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ObteLix.ESBClient.Entity;
using static COSystemLib.DataSource;
using COSystemLib.Base;
using COSystemLib.Ado;
/// <summary>
/// 接口调用相关方法
/// </summary>
namespace ObteLix.ESBClient
{
    /// <summary>
    /// 接口
    /// </summary>
    public class Interface
    {
        /// <summary>
        /// 添加工作记录
        /// </summary>
        /// <param name="Summary">工作记录</param>
        private void AddOperationLog(string Summary)
        {
            // Doubling single quotes keeps the summary inside the quoted SQL literal built below.
            string S = Summary.Replace("'", "''");
            // UserID is read from the current web session outside the try, so this needs an active
            // HttpContext with session state.
            string strSql = @"Insert Into System_OperationLog ( UserID,Summary,OperatorDate,IP,TypeID) 
values(" + PublicFuction.CNullToInt((HttpContext.Current.Session["UserID"])) + ",'" + S + @"',getdate(),'',0) 
";

            try
            {
                // Logging failures are swallowed, so they never change the ESB result returned to
                // the caller.
                COSystemLib.DataSource.Execute(strSql, null);
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// 调用Http请求
        /// </summary>
        private string HttpRequest(string json, string url)
        {
            string retString = "";
            byte[] postData = System.Text.Encoding.UTF8.GetBytes(json);

            try
            {

                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
          
                webRequest.Method = "POST";
                webRequest.ContentLength = postData.Length;

                webRequest.ContentType = "text/xml";
                // Redirects are not followed automatically; a 307 is handled below by reposting
                // the same body.
                webRequest.AllowAutoRedirect = false;

                using (Stream stream = webRequest.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                }

                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();

                if (webResponse.StatusCode == HttpStatusCode.TemporaryRedirect)
                {
                    // Recurses with the same JSON to the address in the "URI" response header;
                    // each further 307 adds another call.
                    retString = HttpRequest(json, webResponse.GetResponseHeader("URI").ToString());
                }
                else if (webResponse.StatusCode != HttpStatusCode.OK)
                {

                    // A non-OK status comes back as message text in place of a body, which the
                    // caller then fails to parse as a response.
                    string message = String.Format("POST failed. Received HTTP {0}", webResponse.StatusCode);

                    retString = message;

                }
                else
                {
                    Stream stream = webResponse.GetResponseStream();

                    StreamReader reader = new StreamReader(stream);

                    retString = reader.ReadToEnd();

                    reader.Close();

                    stream.Close();
                }

                webResponse.Close();
            }
            catch (Exception ex)
            {
                // Errors thrown while sending or reading also come back as plain text, so the
                // return value mixes bodies, status messages and exception messages.
                retString = ex.Message;
            }

            return retString;
        }

        /// <summary>
        /// 对接ESB接口方法
        /// </summary>
        /// <param name="he">请求头</param>
        /// <param name="Data">请求参数</param>
        /// <returns></returns>
        private string RequestESBInderface(ESBRequstHeadEntity he, string Data)
        {//Json字符串，<自定义>为对应格式，可自加属性
            // Data is inserted as raw text, so it must already be serialized JSON; only the header
            // is serialized here.
            string json = @"{Request:{Head:" + JsonConvert.SerializeObject(he) + @",Data:" + Data + "}}";

            SystemParamValue SPV = new SystemParamValue();
            string url = SPV.getParamValue("10000100", "2");

            string S = HttpRequest(json, url);
            // Both the outgoing envelope and whatever HttpRequest returned, including error text,
            // go into the operation log.
            AddOperationLog("[请求报文]：" + json + "，[返回结果]：" + S);

            return S;
        }

        /// <summary>
        /// 对接ESB接口方法
        /// </summary>
        /// <param name="Info">请求参数</param>
        public string RequestESBInderface(ESBProgress Info)
        {
            SystemParamValue SPV = new SystemParamValue();
            string IFlag = SPV.getParamValue("10000100", "1");

            // A disabled integration returns "", the same value as a successful call.
            if (IFlag != "1")
            {
                return "";
            }

            string msg = "";

            string S = "";
            try
            {
                ESBRequstHeadEntity he = new ESBRequstHeadEntity();
                he.BMsgType = Info.NWCode;
                he.BHandlerType = "查询";
                he.BReqTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                he.BAuditNo = "2011";
                he.BClientCode = "1102";
                he.BAdminCode = "01";
                he.BNonce = EncryptHandler.CreateNonce().ToString();
                // ToFileTime counts 100-nanosecond ticks since 1601 UTC, written as a decimal
                // string.
                he.BTimestamp = DateTime.Now.ToFileTime().ToString();
                // The signature is SHA-1 over timestamp, nonce and Token joined as text: timestamp
                // "133" and nonce "42" hash "13342" followed by Token.
                he.BSignature = EncryptHandler.SHA1Encode(he.BTimestamp + he.BNonce + EncryptHandler.Token);

                ESBEntity Data = new ESBEntity();
                Data.ID = Info.ID;
                Data.WorkStatus = PublicFuction.CNullToInt(Info.WorkStatus);
                // Enum ToString gives the member name, so WorkStatus.处理中 sends "处理中" alongside the
                // numeric status.
                Data.WorkStatusDetail = Info.WorkStatus.ToString();

                Data.NWCode = Info.NWCode;
                Data.KindID = PublicFuction.CNullToInt(Info.KindID);
                Data.Remark = Info.Remark;

                S = this.RequestESBInderface(he, JsonConvert.SerializeObject(Data));

                // An empty reply deserializes to null and non-JSON text throws, so either case
                // ends in the catch.
                ESBResponseEntity EntityResult = JsonConvert.DeserializeObject<ESBResponseEntity>(S);

                // "0000" is the success code; any other code makes the server's BErrMsg the
                // result, which may itself be null or empty.
                if (EntityResult.Response.Data.BRespCode != "0000")
                {
                    msg = EntityResult.Response.Data.BErrMsg;
                }
            }
            catch (Exception ex)
            {
                // On any exception, the raw reply is prefixed to the exception details so the
                // caller sees what came back.
                msg = S + ex.ToString();
            }

            return msg;
        }
    }

    /// <summary>
    /// ESB进度请求参数
    /// </summary>
    public class ESBProgress
    {
        private string _nwCode;
        public string NWCode
        {
            get { return _nwCode; }
            set { _nwCode = value; }
        }

        //st ID
        private string _iD;
        public string ID
        {
            get { return _iD; }
            set { _iD = value; }
        }

        //st WorkStatus
        private WorkStatus _workStatus;
        public WorkStatus WorkStatus
        {
            get { return _workStatus; }
            set { _workStatus = value; }
        }

        //st KindID
        private KindID _kindID;
        public KindID KindID
        {
            get { return _kindID; }
            set { _kindID = value; }
        }

        //st Remark
        private string _remark;
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
    }

    /// <summary>
    /// ESB进度
    /// </summary>
    public class ESBEntity
    {
        /// <summary>
        /// 工单单号
        /// </summary>
        public string ID;

        /// <summary>
        /// 工单状态
        /// </summary>
        public int WorkStatus;

        /// <summary>
        /// 工单状态 解释中文
        /// </summary>
        public string WorkStatusDetail;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark;

        /// <summary>
        /// Json.NET serializes the public property rather than this private field, so NWCode
        /// appears once in the payload.
        /// </summary>
        private string _nwCode;
        /// <summary>
        /// 外部系统工单号
        /// </summary>
        public string NWCode
        {
            get { return _nwCode; }
            set { _nwCode = value; }
        }

        private int _kindID;
        /// <summary>
        /// 工单类型ID
        /// </summary>
        public int KindID
        {
            get { return _kindID; }
            set { _kindID = value; }
        }
    }

    /// <summary>
    /// 工单状态
    /// </summary>
    public enum WorkStatus
    {
        /// <summary>
        /// 待处理
        /// </summary>
        待处理 = 0,
        /// <summary>
        /// 处理中
        /// </summary>
        处理中 = 1,
        /// <summary>
        /// 已完成
        /// </summary>
        已完成 = 2
    }

    /// <summary>
    /// 工单类别
    /// </summary>
    public enum KindID
    {
        /// <summary>
        /// 投诉
        /// </summary>
        投诉 = 1,

        /// <summary>
        /// 建议
        /// </summary>
        建议 = 2,

        /// <summary>
        /// 表扬
        /// </summary>
        表扬 = 3,

        /// <summary>
        /// 维修
        /// </summary>
        维修 = 4,

        /// <summary>
        /// 送水
        /// </summary>
        送水 = 5,

        /// <summary>
        /// 其他
        /// </summary>
        其他 = 0
    }
}
