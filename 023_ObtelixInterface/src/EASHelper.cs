/*
 * Talks to an EAS SOAP web service to fetch organization data and keep the TS_EAS_Dept table in
 * step with it, and pages through locally stored departments through a stored procedure. Settings
 * come either from parameter type 90100901 or from constructor arguments. Every read of SessionID
 * performs a fresh EASLogin. EASFullOrgData puts that session in the SOAP header, posts through
 * PostSoap, and turns each returned record's embedded XML into a DataInfo. EASDeptSync fetches the
 * whole list in one call and applies it as one batch of upserts. Network and parse failures in the
 * SOAP methods are logged and come back as empty strings or empty lists.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

using COSystemLib.Log;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace Obtelix.Interface
{
    /// <summary>
    /// EAS接口帮助辅助对象
    /// </summary>
    public class EASHelper
    {
        /// <summary>
        /// EAS接口URL
        /// </summary>
        private string InterfaceUrl = "";
        /// <summary>
        /// EAS接口账户
        /// </summary>
        private string UserName = "";
        /// <summary>
        /// EAS接口密码
        /// </summary>
        private string PassWord = "";
        /// <summary>
        /// EAS接口方案名
        /// </summary>
        private string SlnName = "";
        /// <summary>
        /// EAS接口数据中心
        /// </summary>
        private string DcName = "";
        /// <summary>
        /// EAS接口语言
        /// </summary>
        private string Language = "";
        /// <summary>
        /// 数据库类型(MS_SQL 2 ORACLE 5)
        /// </summary>
        private int DbType = 2;

        /// <summary>
        /// Receives request and response logs as well as exceptions for every SOAP call made by
        /// this instance.
        /// </summary>
        ILogger dbLog = new DBLogger();

        /// <summary>
        /// 当前SessionID
        /// </summary>
        public string SessionID
        {
            // Nothing is cached: every read sends a new login request, so two reads make two round
            // trips. An empty string means the login failed.
            get
            {
                string sessionId = EASLogin();
                return sessionId;
            }
        }


        #region 构造函数

        /// <summary>
        /// 构造函数，获取EAS接口参数
        /// </summary>
        public EASHelper()
        {
            SystemParamValue spv = new SystemParamValue();
            // Each Select takes the first row for its ParamValueID. A missing ID throws
            // IndexOutOfRangeException, and a non-numeric value 7 makes Convert.ToInt32 throw, so
            // construction fails rather than leaving defaults.
            DataTable dt = spv.queryParam(90100901);
            InterfaceUrl = dt.Select("ParamValueID=1")[0]["ParamValue"].ToString();
            UserName = dt.Select("ParamValueID=2")[0]["ParamValue"].ToString();
            PassWord = dt.Select("ParamValueID=3")[0]["ParamValue"].ToString();
            SlnName = dt.Select("ParamValueID=4")[0]["ParamValue"].ToString();
            DcName = dt.Select("ParamValueID=5")[0]["ParamValue"].ToString();
            Language = dt.Select("ParamValueID=6")[0]["ParamValue"].ToString();
            DbType = Convert.ToInt32(dt.Select("ParamValueID=7")[0]["ParamValue"]);
        }

        /// <summary>
        /// 构造函数，传入EAS接口参数
        /// </summary>
        /// <param name="interfaceUrl"></param>
        /// <param name="userName"></param>
        /// <param name="passWord"></param>
        /// <param name="slnName"></param>
        /// <param name="dcName"></param>
        /// <param name="language"></param>
        /// <param name="dbType"></param>
        public EASHelper(string interfaceUrl, string userName, string passWord, string slnName, string dcName, string language, int dbType)
        {
            // Values are stored as given; nothing is checked until a request is built.
            this.InterfaceUrl = interfaceUrl;
            this.UserName = userName;
            this.PassWord = passWord;
            this.SlnName = slnName;
            this.DcName = dcName;
            this.Language = language;
            this.DbType = dbType;
        }

        #endregion

        #region EAS接口登录
        /// <summary>
        /// EAS接口登录
        /// </summary>
        /// <returns></returns>
        public string EASLogin()
        {
            #region EAS登录Xml
            string easLoginXml = @"
                <soapenv:Envelope xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:log=""http://login.webservice.bos.kingdee.com"">
                   <soapenv:Header/>
                   <soapenv:Body>
                      <log:login soapenv:encodingStyle=""http://schemas.xmlsoap.org/soap/encoding/"">
                         <userName xsi:type=""xsd:string"">{0}</userName>
                         <password xsi:type=""xsd:string"">{1}</password>
                         <slnName xsi:type=""xsd:string"">{2}</slnName>
                         <dcName xsi:type=""xsd:string"">{3}</dcName>
                         <language xsi:type=""xsd:string"">{4}</language>
                         <dbType xsi:type=""xsd:int"">{5}</dbType>
                      </log:login>
                   </soapenv:Body>
                </soapenv:Envelope>";
            // Placeholders 0 to 5 take user name, password, solution name, data center, language
            // and database type, in that order.
            easLoginXml = string.Format(easLoginXml, UserName, PassWord, SlnName, DcName, Language, DbType);
            #endregion

            string sessionId = "";
            // The ?wsdl address is used as the POST target; PostSoap builds the SOAPAction header
            // from the path below.
            string easLoginWsdlUrl = InterfaceUrl + "/ormrpc/services/EASLogin?wsdl";
            string easLoginSoapActionUrl = "/ormrpc/services/EASLogin";
            // PostSoap returns an empty string on failure, which makes LoadXml throw into the
            // catch, so sessionId stays empty.
            string sReturnRawXml = PostSoap(easLoginWsdlUrl, easLoginXml, easLoginSoapActionUrl);

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, DTDs and external entities referenced by the reply are not
                // fetched during parsing.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(sReturnRawXml);
                XmlElement rootNode = xmlDoc.DocumentElement;
                // The soapenv prefix is bound to whatever namespace the reply's root uses, so the
                // path works whatever prefix the reply chose. multiRef and sessionId carry no
                // prefix in the path, so they match only as unqualified elements.
                string nsUrl = rootNode.NamespaceURI;

                XmlNamespaceManager nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
                nsMgr.AddNamespace("soapenv", nsUrl);
                // If the path is absent SelectSingleNode returns null and reading InnerText throws
                // into the catch, giving an empty session.
                sessionId = xmlDoc.SelectSingleNode("/soapenv:Envelope/soapenv:Body/multiRef/sessionId", nsMgr).InnerText;
            }
            catch (Exception ex)
            {
                dbLog.LogException("登录失败:", ex);
            }
            return sessionId;
        }
        #endregion

        #region EAS组织架构数据分页查询
        /// <summary>
        /// EAS组织架构数据分页查询
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable EASOrgDataPageSearch(int pageIndex, int pageSize, string condition, out int totalCount)
        {
            // Builds a SQL text fragment passed to the procedure as @Conditon. Quotes are doubled,
            // so the condition a'b produces LIKE '%a''b%'; an empty condition sends an empty
            // filter.
            string filter = "";
            if (!string.IsNullOrEmpty(condition))
            {
                string safeCondition = condition.Replace("'", "''");
                filter = " AND (A.name like '%" + safeCondition + "%' OR A.number like '%" + safeCondition + "%')";
            }
            ParameterList pl = new ParameterList();
            // Page size and page number are passed as strings.
            pl.addParameter("@pageSize", pageSize.ToString());
            pl.addParameter("@pageNo", pageIndex.ToString());
            pl.addParameter("@Conditon", filter);
            pl.addParameter("@SearchUserID", SystemUsers.UserID.ToString());
            DataSet dsResult = new DataSet();
            DataSource.RunProc("Proc_EASDept_Query", pl, dsResult);

            // Expects two result sets: the first cell of the first holds the total count, and the
            // second holds the page rows. An empty first table or a missing second table throws.
            totalCount = PublicFuction.CNullToInt(dsResult.Tables[0].Rows[0][0]);
            return dsResult.Tables[1];
        }

        /// <summary>
        /// 将EAS的组织架构数据同步到本地
        /// </summary>
        public void EASDeptSync()
        {
            // Requests up to 1,000,000 records from position 1 in one call, then builds one batch
            // of IF EXISTS update-or-insert blocks keyed by number.
            StringBuilder sbUpd = new StringBuilder();
            List<DataInfo> dataList = EASFullOrgData(1, 1000000, "");
            foreach (DataInfo item in dataList)
            {
                // Quotes in each field are doubled before formatting. The Replace calls need
                // non-null fields, which holds here because the fields come from InnerText, which
                // is never null.
                sbUpd.AppendFormat(@"
IF EXISTS(SELECT 1 FROM TS_EAS_Dept WITH (NOLOCK) WHERE number='{0}')
BEGIN
	UPDATE TS_EAS_Dept SET name='{1}',level='{2}',longNumber='{3}',displayName='{4}',UpdateDate=GETDATE()
	WHERE number='{0}'
END
ELSE
BEGIN
	INSERT INTO TS_EAS_Dept(name,number,level,longNumber,displayName,UpdateDate)
	VALUES('{1}','{0}','{2}','{3}','{4}',GETDATE())
END", item.number.Replace("'", "''"), item.name.Replace("'", "''"), item.level.Replace("'", "''"), item.longNumber.Replace("'", "''"), item.displayName.Replace("'", "''"));
                sbUpd.AppendLine();
            }
            // No database call when the list is empty, including when EASFullOrgData failed, so a
            // failed fetch leaves TS_EAS_Dept unchanged. Rows no longer returned by EAS are never
            // deleted.
            if (dataList.Count > 0)
                DataSource.Execute(sbUpd.ToString(), null);
        }

        #endregion

        /// <summary>
        /// 导出EAS全部组织架构数据
        /// </summary>
        /// <param name="start">导出起始位置</param>
        /// <param name="rows">导出条数</param>
        /// <param name="condition">筛选条件</param>
        /// <returns></returns>
        public List<DataInfo> EASFullOrgData(int start = 1, int rows = 5000, string condition = "")
        {
            // Filled in reply order and returned even when parsing stops partway, so callers may
            // receive a partial list.
            List<DataInfo> dataList = new List<DataInfo>();
            #region EAS组织数据Xml
            string easOrgDataXml = @"
                    <soapenv:Envelope xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:web=""http://webservice.org.ws.basedata.eas.kingdee.com"">
                        <soapenv:Header>
                           <ns1:SessionId xmlns:ns1=""http://login.webservice.bos.kingdee.com"">{0}</ns1:SessionId>
                       </soapenv:Header>
                       <soapenv:Body>
                          <web:exportFullOrgData soapenv:encodingStyle=""http://schemas.xmlsoap.org/soap/encoding/"">
                             <start xsi:type=""xsd:int"">{1}</start>
                             <rows xsi:type=""xsd:int"">{2}</rows>
                          </web:exportFullOrgData>
                       </soapenv:Body>
                    </soapenv:Envelope>";
            // Reading SessionID here sends a login request before the data request.
            easOrgDataXml = string.Format(easOrgDataXml, SessionID, start, rows);
            #endregion

            string easOrgDataWsdlUrl = InterfaceUrl + "/ormrpc/services/WSExportFullOrgFacade?wsdl";
            string easOrgDataSoapActionUrl = "/ormrpc/services/WSExportFullOrgFacade";
            string sReturnRawXml = PostSoap(easOrgDataWsdlUrl, easOrgDataXml, easOrgDataSoapActionUrl);
            // An empty reply, PostSoap's failure value, is retried once with the same session.
            if (string.IsNullOrEmpty(sReturnRawXml))
                sReturnRawXml = PostSoap(easOrgDataWsdlUrl, easOrgDataXml, easOrgDataSoapActionUrl);

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(sReturnRawXml);
                XmlElement rootNode = xmlDoc.DocumentElement;
                string nsUrl = rootNode.NamespaceURI;

                XmlNamespaceManager nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
                nsMgr.AddNamespace("soapenv", nsUrl);
                // Records are nested multiRef elements whose text is itself an XML document with a
                // DataInfo root, so each one is parsed separately.
                XmlNodeList nodeList = xmlDoc.SelectNodes("/soapenv:Envelope/soapenv:Body/multiRef/multiRef", nsMgr);
                foreach (XmlNode node in nodeList)
                {
                    XmlDocument nodeDoc = new XmlDocument();
                    nodeDoc.XmlResolver = null;
                    nodeDoc.LoadXml(node.InnerText);

                    // If any of these five elements is missing, SelectSingleNode returns null and
                    // the exception ends the loop; records already added are kept and returned.
                    string name = nodeDoc.SelectSingleNode("/DataInfo/DataHead/name").InnerText;
                    string number = nodeDoc.SelectSingleNode("/DataInfo/DataHead/number").InnerText;
                    string level = nodeDoc.SelectSingleNode("/DataInfo/DataHead/level").InnerText;
                    string longNumber = nodeDoc.SelectSingleNode("/DataInfo/DataHead/longNumber").InnerText;
                    string displayName = nodeDoc.SelectSingleNode("/DataInfo/DataHead/displayName").InnerText;


                    // Filtering happens after download with case-sensitive, culture-sensitive
                    // IndexOf: the condition 01 keeps a record numbered 0102, and the default
                    // empty condition keeps every record.
                    if (condition == "" || name.IndexOf(condition) > -1 || number.IndexOf(condition) > -1)
                    {
                        DataInfo info = new DataInfo();
                        info.name = name;
                        info.number = number;
                        info.level = level;
                        info.longNumber = longNumber;
                        info.displayName = displayName;
                        dataList.Add(info);
                    }

                }

            }
            catch (Exception ex)
            {
                dbLog.LogException("获取组织数据异常:", ex);
            }
            return dataList;
        }

        #region Post访问Soap接口，并返回字符串
        /// <summary>
        /// Post访问Soap接口，并返回字符串
        /// </summary>
        /// <param name="url">Soap接口Url</param>
        /// <param name="requestMsg">传入Soap参数（Xml文本）</param>
        /// <returns></returns>
        public string PostSoap(string url, string requestMsg, string soapAction)
        {
            // Returns the response body, or an empty string on a non-OK status or any exception;
            // callers treat empty as failure.
            string wsResponse = string.Empty;
            // Masks the configured password in logged request text. An empty password or null
            // message is left alone because Replace with an empty old value throws.
            string logRequestMsg = (string.IsNullOrEmpty(PassWord) || requestMsg == null) ? requestMsg : requestMsg.Replace(PassWord, "******");
            try
            {
                dbLog.LogMessage("请求地址:" + url + ",请求报文：" + logRequestMsg);
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "text/xml;charset=utf-8";
                // SOAPAction is the fixed prefix written here followed by the service path the
                // caller passes, such as /ormrpc/services/EASLogin.
                req.Headers["SOAPAction"] = "http://tempuri.org" + soapAction;
                // Turning off Expect: 100-continue sends the body with the headers instead of
                // first waiting for an interim reply.
                req.ServicePoint.Expect100Continue = false;

                // Encoded as UTF-8 to match the charset in ContentType, and ContentLength is the
                // byte count, not the character count.
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(requestMsg);
                req.ContentLength = bytes.Length;
                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }

                //获取返回的WebReponse
                HttpWebResponse webReponse = (HttpWebResponse)req.GetResponse();
                //判断是否获取成功
                if (webReponse.StatusCode != HttpStatusCode.OK)
                {
                    // Statuses that don't throw but aren't 200 are only logged, and wsResponse
                    // stays empty.
                    string info = string.Format("请求失败，返回状态为: {0}", webReponse.StatusCode);
                    dbLog.LogMessage(info);
                    webReponse.Close();
                }
                else
                {
                    Stream respStream = webReponse.GetResponseStream();
                    //声明一个StreamReader读取返回的流
                    using (StreamReader reader = new StreamReader(respStream, Encoding.UTF8))
                    {
                        // The reply is decoded as UTF-8 regardless of any charset the server
                        // declares.
                        wsResponse = reader.ReadToEnd();
                        reader.Close();
                    }

                    respStream.Close();
                    webReponse.Close();
                    dbLog.LogMessage("返回报文:" + wsResponse);
                }
            }
            catch (Exception ex)
            {
                //记录日志
                dbLog.LogException("接口异常,请求报文:" + logRequestMsg, ex);
            }

            return wsResponse;
        }
        #endregion
    }

    #region 组织架构数据信息
    /// <summary>
    /// 组织架构数据信息
    /// </summary>
    public class DataInfo
    {
        /// <summary>
        /// 组织架构名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 组织架构编码
        /// </summary>
        public string number { get; set; }
        /// <summary>
        /// 组织架构层级
        /// </summary>
        public string level { get; set; }
        /// <summary>
        /// 组织架构长编码
        /// </summary>
        public string longNumber { get; set; }
        /// <summary>
        /// 组织架构展示编码
        /// </summary>
        public string displayName { get; set; }
    }
    #endregion
}
