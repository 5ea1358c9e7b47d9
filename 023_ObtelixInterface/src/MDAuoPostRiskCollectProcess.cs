/*
 * Once per calendar day, this code selects active users who hold any of a set of configured roles,
 * builds one BPM form submission per user as XML and posts each to a server page whose base
 * address comes from system parameters. AutoPostProcess drives the run: it first creates and
 * stores an exchange token, then loops over the rows on a background task. For each row,
 * PostProcess builds the XML through GetXml, GetXmlHead, GetXmlData and GetXmlNode and sends it
 * with DoHttpPost. Every server reply or error code is written to the operation log.
 */
using COSystemLib;
using COSystemLib.Base;
using System.Web.Services;
using System;

using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Threading.Tasks;

using System.Web;
using System.DirectoryServices;
using Oracle.DataAccess.Client;
using COSystemLib.Ado;
using Obtelix.DataAccess.Oracle;

/// <summary>
///自动发起每月风险收集
/// </summary>

namespace Obtelix.Interface
{
    public class MDAuoPostRiskCollectProcess
    {
        public string TimeOutDay = "";
        /// <summary>
        /// Read when each instance is constructed; PostProcess appends the BPMSite path to it, so
        /// it must hold the scheme and host without a trailing slash.
        /// </summary>
        public string iPath = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("10000001", "96"));

        /// <summary>
        /// Returns an empty table with no columns when the run already happened today, because the
        /// SQL then produces no result set.
        /// </summary>
        public DataTable GetReceiveUserList()
        {
            DataTable dt = new DataTable();
            StringBuilder selectSql = new StringBuilder();
            //风险收集表财务人员
            selectSql.Append(@"
declare @LastAutoDay varchar(10) 
SELECT @LastAutoDay = ParamValue  FROM System_ParamValue WHERE ParamTypeID='10000001' and ParamValueID='103'
if(@LastAutoDay <> CONVERT(varchar(10),getdate(),120))
begin
declare @RoleIDs varchar(200)
select @RoleIDs = ParamValue from System_ParamValue where ParamTypeID='10000001' and ParamValueID='101'

select u.Account,u.UserName,u.MobilePhone,d.DepartmentID,d.DepartmentName,CONVERT(varchar(100), GETDATE(), 23) 所属期间
from (select ru.UserID
from System_RoleUser ru
where ru.RoleID in (select F1 from dbo.f_splitstr(@RoleIDs,','))
group by ru.UserID) main
inner join System_Users u with(nolock) on u.UserID = main.UserID and u.UserStatus =1
left join System_Department d with(nolock) on u.DepartmentID = d.DepartmentID

update System_ParamValue set ParamValue=CONVERT(varchar(10),getdate(),120) WHERE ParamTypeID='10000001' and ParamValueID='103' 
end

");
            // The batch compares the stored last-run day with today as yyyy-mm-dd and stamps today
            // after selecting, so a second call on the same day returns nothing; if the parameter
            // is NULL the comparison is not true and no rows come back.
            DataSource.Query(selectSql.ToString(), (ParameterList)null, dt);

            return dt;
        }

        /// <summary>
        /// The token is created and stored even when no user is returned; the method returns
        /// without waiting for the posts to finish.
        /// </summary>
        public void AutoPostProcess()
        {
            //获得需要填报的财务人员
            DataTable dt = GetReceiveUserList();
            // The token is built for user ID 1, matching the "1_mac" session key it is stored
            // under below.
            string NWExID = GetExID(1, "mac");
            string sessionId = PublicFuction.CNullToStr(1) + "_mac";
            Login getLogin = new Login();
            // Stored before any post, because every request built later carries this same NWExID
            // on its query string.
            getLogin.MobileTokenKeySave(sessionId, NWExID);
            //写接口
            if (dt != null && dt.Rows.Count > 0)
            {
                // All rows are posted one after another on a single background task, in table
                // order.
                Task task = Task.Factory.StartNew(() =>
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        PostProcess(NWExID, dr);
                    }
                });
            }
        }
        //发起风险事件收集表
        public void PostProcess(string NWExID, DataRow row)
        {
            string pstXml = GetXml(row);
            // UrlEncode keeps the token intact as one query string value; the reply is whatever
            // DoHttpPost returns, including its error strings.
            string answXml = DoHttpPost(pstXml, iPath + "/BPMSite/XMLService/PostForServer.aspx?NWExID=" + System.Web.HttpUtility.UrlEncode(NWExID));
            string logContent = "[明德集团风险事件收集表]" + answXml;
            new SystemOperationLog().add(logContent);
        }

       /// <summary>
       /// 
       /// 风险事件收集表拼接
       /// </summary>
       /// <param name="row"></param>
       /// <returns></returns>
        private string GetXml(DataRow row)
        {
            string returnXml = string.Empty;
            // The head opens the XForm element and the closing tag below ends it, so the two must
            // stay paired.
            returnXml += GetXmlHead("明德集团风险事件收集表");

            returnXml += @"<FormData><BPM_MD_风险事件收集表>";
            returnXml += GetXmlData(row);
            returnXml += @"</BPM_MD_风险事件收集表></FormData></XForm>";

            return returnXml;
        }
               /// <summary>
       /// 
       /// </summary>
       /// <param name="row"></param>
       /// <returns></returns>
        private string GetXmlData(DataRow row)
        {
            // Column names must match the aliases in the GetReceiveUserList query, since the
            // DataRow indexer throws for an unknown column. Account and UserName each fill two
            // fields, once as handler and once as filler, and DepartmentID fills the department
            // account field. A user with no department has null department columns, which the left
            // join allows.
            string XmlNode = string.Empty;
            XmlNode += GetXmlNode("联系电话", PublicFuction.CNullToStr(row["MobilePhone"]));
            XmlNode += GetXmlNode("所属期间", PublicFuction.CNullToStr(row["所属期间"]));
            XmlNode += GetXmlNode("经办人", PublicFuction.CNullToStr(row["UserName"]));
            XmlNode += GetXmlNode("经办人账号", PublicFuction.CNullToStr(row["Account"]));
            XmlNode += GetXmlNode("经办部门", PublicFuction.CNullToStr(row["DepartmentName"]));
            XmlNode += GetXmlNode("经办部门账号", PublicFuction.CNullToStr(row["DepartmentID"]));
            XmlNode += GetXmlNode("填报人账号", PublicFuction.CNullToStr(row["Account"]));
            XmlNode += GetXmlNode("填报人", PublicFuction.CNullToStr(row["UserName"]));

            return XmlNode;

        }
                /// <summary>
                /// Post一个XML数据并返回接收到的Post结果
                /// </summary>
                /// <param name="json">提交的XML数据</param>
                /// <param name="url">POST的URL</param>
                /// <returns>接收到的数据</returns>
                public string DoHttpPost(string json, string url)
                {
                    // The parameter named json carries the XML form. Four results are possible:
                    // the response body, a "POST failed" message, "-10001" or "-10002". Callers
                    // only log the value, so they cannot tell a body from an error code.
                    string result = "";
                    //根据string json  添加post数据请求的内容（提交的表单数据）
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    try
                    {
                        //初始化一个请求对象
                        HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
                        request.Method = "POST";
                        // ContentLength counts UTF-8 bytes, not characters; a two-character
                        // Chinese value adds 6 bytes, not 2.
                        request.ContentLength = data.Length;
                        request.ContentType = "text/xml";
                        using (Stream outputStream = request.GetRequestStream())
                        {
                            outputStream.Write(data, 0, data.Length);
                        }
                        //接收返回数据
                        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                        // GetResponse throws a WebException for 4xx and 5xx statuses, so this
                        // branch only sees other non-200 codes such as 201 or 204.
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            string message = String.Format("POST failed. Received HTTP {0}",
                                                            response.StatusCode);
                            result = message;
                        }
                        else //是否为正确的返回码
                        {
                            //接收返回数据
                            Stream stream = response.GetResponseStream();
                            StreamReader sr = new StreamReader(stream);
                            result = sr.ReadToEnd();
                            sr.Close();
                            stream.Close();

                        }

                        if (response != null)
                        {
                            response.Close();
                        }

                        if (request != null)
                        {
                            request.Abort();
                        }
                    }
                    catch (WebException ex)
                    {
                        string logContent1 = "[自动发起明德集团风险事件收集表]" + ex.ToString();
                        new SystemOperationLog().add(logContent1);
                        // Network and protocol failures, including error HTTP statuses, map to
                        // -10001; anything else maps to -10002. Both are logged with the full
                        // exception first.
                        result = "-10001";
                    }
                    catch (Exception ex)
                    {
                        string logContent1 = "[自动发起明德集团风险事件收集表]" + ex.ToString();
                        new SystemOperationLog().add(logContent1);
                        result = "-10002";
                    }
                    finally
                    {
                    }

                    return result;
                }

                /// <summary>
                /// 获得交互时用于交接参数
                /// </summary>
                /// <param name="UserID">用户ID</param>
                /// <param name="mac">MAC地址</param>
                /// <returns></returns>
                private string GetExID(long UserID, string mac)
                {
                    // The value is a new GUID without dashes, then the user ID and the mac string,
                    // all joined by commas before Util.Encode. For user 1 the input is the GUID
                    // followed by ",1,mac".
                    string csSCMGuid = Guid.NewGuid().ToString("n") + "," + UserID.ToString() + "," + mac;
                    csSCMGuid = Util.Encode(csSCMGuid);
                    return csSCMGuid;
                }

                #region 拼接XML文件
                /// <summary>
                /// BPM单据xml拼接之Header
                /// </summary>
                /// <param name="BPMName">BPM名</param>
                /// <returns></returns>
                private string GetXmlHead(string BPMName)
                {
                    string XmlHead = string.Empty;
                    // BPMName is inserted without escaping, so it must not contain XML markup; the
                    // only caller passes a fixed literal.
                    XmlHead = @"<?xml version=""1.0""?><XForm><Header><Method>Post</Method>" +
                @"<ProcessName>"+BPMName+@"</ProcessName><ProcessVersion>1.0</ProcessVersion><DraftGuid></DraftGuid>";
                    XmlHead += @"<OwnerMemberFullName></OwnerMemberFullName><Action>提交</Action><AgreeAction>NaN</AgreeAction><UrgentLevel>0</UrgentLevel>";
                    XmlHead += @"<Comment>提交</Comment><InviteIndicateUsers></InviteIndicateUsers><TID>-1</TID></Header>";

                    return XmlHead;
                }
                /// <summary>
                /// BPM单据xml拼接之具体节点的值
                /// </summary>
                /// <param name="key">xml节点名称</param>
                /// <param name="value">节点value</param>
                /// <returns></returns>
                private string GetXmlNode(string key, string value)
                {
                    // The key becomes the element name unescaped, so it must be a valid XML name.
                    // Escape returns null for null input, which leaves an empty element.
                    string XmlNode = string.Empty;
                    // The value is escaped, so a < or & in it is written as an XML entity.
                    XmlNode = "<" + key + ">";
                    XmlNode += System.Security.SecurityElement.Escape(value);
                    XmlNode = XmlNode + "</" + key + ">";
                    return XmlNode;

                }
                #endregion

    }
}
