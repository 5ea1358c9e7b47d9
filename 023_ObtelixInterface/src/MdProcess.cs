/*
 * Starts a management suggestion collection form process for a set of users on the BPM site and
 * logs each response. GetReceiveUserList reads a deadline and, at most once per calendar day, the
 * active users who hold the configured roles. Process generates a login token and then, on a
 * background task, calls PostProcess for each user. PostProcess builds an XForm XML document for
 * the row and posts it to the BPM endpoint through DoHttpPost. The ExID and TimeOutDay fields are
 * shared state, so GetReceiveUserList must run before any XML is built.
 */
using COSystemLib.Ado;
using System;
using System.Web;
using System.Data;
using System.Text;
using COSystemLib.Base;
using System.Net;
using System.IO;
using System.Threading.Tasks;

namespace Obtelix.Interface
{
    /// <summary>
    /// 集团管理建议征集表
    /// </summary>
    public class MdProcess
    {
        /// <summary>
        /// Evaluated once when the instance is created; it is the base address that PostProcess
        /// puts in front of the BPM service path.
        /// </summary>
        public string iPath = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("10000001", "96"));//访问IP 
        public string ExID = "";
        /// <summary>
        /// Stays empty until GetReceiveUserList finds the parameter row, and GetXmlData writes it
        /// as the deadline node.
        /// </summary>
        public string TimeOutDay = "";

        /// <summary>
        /// 获取全部收件人名单
        /// </summary>
        /// <returns></returns>
        public DataTable GetReceiveUserList()
        {
            DataTable dtTimeOutDay = new DataTable();
            // Style 120 cut to 8 characters gives "yyyy-mm-" for the current month, and the
            // parameter value is appended to it; a ParamValue of "15" yields "yyyy-mm-15".
            COSystemLib.DataSource.Query(@"
declare @TimeOutDay varchar(20)
set @TimeOutDay = CONVERT(varchar(8),getdate(),120)
SELECT  @TimeOutDay +ParamValue as TimeOutDay FROM System_ParamValue WHERE ParamTypeID='10000001' and ParamValueID='89'", null, dtTimeOutDay);
            // With no matching row TimeOutDay keeps its earlier value, which is empty on a new
            // instance.
            if(dtTimeOutDay != null && dtTimeOutDay.Rows.Count > 0)
            {
                TimeOutDay = dtTimeOutDay.Rows[0]["TimeOutDay"].ToString();
            }
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(@"select Account from System_Users WITH(NOLOCK) where UserID='1'", null, dt);
            string Account1 = "";
            if(dt != null && dt.Rows.Count > 0)
            {
                Account1 = dt.Rows[0]["Account"].ToString();
            }
            DataTable dtList = new DataTable();
            // This is a once-a-day guard. When parameter 83 already holds today's yyyy-mm-dd, no
            // SELECT runs and dtList comes back without rows. Otherwise the query returns active
            // users (UserStatus = 1) in any role listed comma-separated in parameter 84, then
            // stamps today's date, so a second call on the same day returns nothing even before
            // any post has happened.
            COSystemLib.DataSource.Query(@"
declare @LastAutoDay varchar(10) 
SELECT @LastAutoDay = ParamValue  FROM System_ParamValue WHERE ParamTypeID='10000001' and ParamValueID='83'

if(@LastAutoDay <> CONVERT(varchar(10),getdate(),120))
begin
declare @RoleIDs varchar(200)
SELECT @RoleIDs = ParamValue FROM System_ParamValue WHERE ParamTypeID='10000001' and ParamValueID='84'
select h.UserID,h.UserName,h.Account,n.DepartmentID,n.DepartmentName,h.MobilePhone 
from System_Users h WITH(NOLOCK) 
left join System_Department n WITH(NOLOCK) on h.DepartmentID=n.DepartmentID 
where h.UserID in(select b.UserID from System_Roles a WITH(NOLOCK) 
left join System_RoleUser b WITH(NOLOCK) on a.RoleID=b.RoleID
where a.RoleID in (select F1 from dbo.f_splitstr(@RoleIDs,','))) and h.UserStatus = 1

update System_ParamValue set ParamValue=CONVERT(varchar(10),getdate(),120) WHERE ParamTypeID='10000001' and ParamValueID='83' 
end
", null, dtList);
            return dtList;
        }
        /// <summary>
        /// 为全部收件人发起流程
        /// </summary>
        public void Process()
        {
            // Must come first because it also fills TimeOutDay, which GetXmlData reads.
            DataTable dt = GetReceiveUserList();
            // The token is saved through Login before any post uses it.
            ExID = GetExID(1, "mac");
            if (dt != null && dt.Rows.Count > 0)
            {
                // The task is not awaited, so Process returns at once and the outcome of each post
                // is seen only in the operation log. Rows are posted one after another in table
                // order.
                Task t = Task.Factory.StartNew(() =>
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow row = dt.Rows[i];
                        // ExID is read from the field on each pass, so a token replaced by a retry
                        // in PostProcess is used for every later row.
                        PostProcess(ExID, row);
                    }
                });
            }
        }
        /// <summary>
        /// 拼接XMLPost提交到服务器
        /// </summary>
        /// <param name="NWExID">随机码</param>
        /// <param name="row">收件人</param>
        public void PostProcess(string NWExID, DataRow row)
        {
            string PostXTXml = GetXml(row);
            // The token is URL-encoded because it is passed in the query string.
            string strReturn = DoHttpPost(PostXTXml, iPath + "/BPMSite/XMLService/PostForServer.aspx?NWExID=" + HttpUtility.UrlEncode(NWExID));
            // Any reply without "success" triggers exactly one retry with a newly generated token.
            // That includes the HTTP status text and the "-10001"/"-10002" codes from DoHttpPost.
            // The retry also overwrites the shared ExID field.
            if(strReturn.IndexOf("success") == -1)
            {
                ExID = GetExID(1, "mac");
                strReturn = DoHttpPost(PostXTXml, iPath + "/BPMSite/XMLService/PostForServer.aspx?NWExID=" + HttpUtility.UrlEncode(ExID));
            }
            // Only the final reply is logged, which is the second attempt's reply when a retry
            // happened.
            string PostProcessLog = "[自动发起明德集团管理建议征集表]" + strReturn;
            new SystemOperationLog().add(PostProcessLog);
        }
        /// <summary>
        /// 获取管理建议征集Xml
        /// </summary>
        private string GetXml(DataRow row)
        {
            string str = string.Empty;
            // The head opens <XForm> and <Header>, and the closing string below ends the form data
            // and the <XForm> element.
            str += GetXmlHead("明德集团管理建议征集表");
            str += "<FormData><BPM_MD_明德集团管理建议征集表>";
            str += GetXmlData(row);
            str += "</BPM_MD_明德集团管理建议征集表></FormData></XForm>";
            return str;
        }
        private string GetXmlData(DataRow row)
        {
            string str = string.Empty;
            // The row must contain these five columns, or the DataRow indexer throws; they match
            // the SELECT in GetReceiveUserList. Name and account fill both the handler fields and
            // the filler fields.
            str += GetXmlNode("经办人", PublicFuction.CNullToStr(row["UserName"]));
            str += GetXmlNode("经办人账号", PublicFuction.CNullToStr(row["Account"]));
            str += GetXmlNode("经办部门", PublicFuction.CNullToStr(row["DepartmentName"]));
            str += GetXmlNode("经办部门账号", PublicFuction.CNullToStr(row["DepartmentID"]));
            str += GetXmlNode("联系电话", PublicFuction.CNullToStr(row["MobilePhone"]));
            str += GetXmlNode("填报人", PublicFuction.CNullToStr(row["UserName"]));
            str += GetXmlNode("填报人账号", PublicFuction.CNullToStr(row["Account"]));
            // Trim removes only leading and trailing commas.
            str += GetXmlNode("截止日期", TimeOutDay.Trim(','));
            return str;
        }

        /// <summary>
        /// 拼接post内容到指定URL
        /// </summary>
        /// <param name="json"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public string DoHttpPost(string json, string url)
        {
            string string_from_server = "";
            // Turn the string into a byte array with UTF-8 encoding
            byte[] bytes = Encoding.UTF8.GetBytes(json);

            // Create HTTPWebRequest request object for
            // communicating with the web server.

            try
            {
                // A URL that is not http or https does not cast to HttpWebRequest, and that
                // exception ends in the general catch with "-10002".
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                // Set the Method property to "POST"
                // since we are sending data to be processed.
                request.Method = "POST";

                // Specify the length of the content we are posting
                // HTTP 411 error will occur if we do NOT add the following line:
                request.ContentLength = bytes.Length;
                request.ContentType = "text/xml";

                // Get the request input stream
                // and write out the data into it
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                }

                // Get response from the server
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                // Ensure that status is the one we expect
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string status_message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    string_from_server = status_message;
                }
                // Get response stream for reading the
                // response sent by the server
                else
                {
                    // The body is decoded by StreamReader's default encoding handling and returned
                    // as is, to be searched for "success".
                    Stream responseStream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(responseStream);
                    string_from_server = reader.ReadToEnd();

                    reader.Close();
                    responseStream.Close();
                }

                // Perform cleanup on the http wire if it is
                // still open
                if (response != null)
                {
                    response.Close();
                }

                // Perform cleanup on the http wire if it is
                // still open
                if (request != null)
                {
                    // Abort runs only after the response has been read and closed.
                    request.Abort();
                }

            }
            catch (WebException ex1)
            {
                string ExMsg = "[自动发起明德集团管理建议征集表]" + ex1.ToString();
                SystemOperationLog log = new SystemOperationLog();
                log.add(ExMsg);
                // Neither error code contains "success", so PostProcess treats both as a failure
                // and retries.
                string_from_server = "-10001";
            }
            catch (Exception ex)
            {
                string ExMsg = "[自动发起明德集团管理建议征集表]" + ex.ToString();
                SystemOperationLog log = new SystemOperationLog();
                log.add(ExMsg);
                string_from_server = "-10002";
            }
            finally
            {
            }
            return string_from_server;
        }

        /// <summary>
        /// 自定义登录，通过此方式启动BPM程序
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="mac"></param>
        /// <returns></returns>
        private string GetExID(long UserID, string mac)
        {
            // Before encoding, the token is the GUID as 32 hex digits, the user ID and mac joined
            // by commas. With UserID 1 and "mac" that gives "<32 hex>,1,mac".
            string ExID = Guid.NewGuid().ToString("n") + "," + UserID.ToString() + "," + mac;
            ExID = COSystemLib.Util.Encode(ExID);
            // The key joins user ID and mac with an underscore, so Process always uses the key
            // "1_mac".
            string szKey = UserID.ToString() + "_" + mac;
            Login login = new Login();
            login.MobileTokenKeySave(szKey, ExID);
            return ExID;
        }

        /// <summary>
        /// 拼接节点内容
        /// </summary>
        /// <param name="BPMName"></param>
        /// <returns></returns>
        private string GetXmlHead(string BPMName)
        {
            string str = string.Empty;
            // BPMName goes into ProcessName without escaping, unlike node values.
            str = @"<?xml version=""1.0""?><XForm><Header><Method>Post</Method><ProcessName>" + BPMName + @"</ProcessName><ProcessVersion>1.0</ProcessVersion><DraftGuid></DraftGuid>";
            str += @"<OwnerMemberFullName></OwnerMemberFullName><Action>提交</Action><AgreeAction>NaN</AgreeAction><UrgentLevel>0</UrgentLevel>";
            str += @"<Comment>提交</Comment><InviteIndicateUsers></InviteIndicateUsers><TID>-1</TID></Header>";
            return str;
        }
        /// <summary>
        /// key is used as the element name without escaping, so it must already be a valid XML
        /// name.
        /// </summary>
        private string GetXmlNode(string key, string value)
        {
            string str = string.Empty;
            // The value is escaped before it is put between the tags, so characters such as <
            // or & in user or department data are written as XML entities.
            str = "<" + key + ">";
            str += System.Security.SecurityElement.Escape(value);
            str = str + "</" + key + ">";
            return str;
        }
    }
}
