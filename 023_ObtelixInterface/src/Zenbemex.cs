/*
 * Connects the application to an external service through signed JSON posts, an unsigned role-push
 * endpoint and a SOAP client, and mirrors that service's departments and users into local
 * third-party tables. Connection settings are read from system parameter type 90100928 and cached
 * in static fields the first time a non-empty value comes back. Signed calls build an MD5
 * signature over openid, time, a body fragment and the cipher, then post a head/body envelope
 * carrying the same time and signature. OrgSync and UserSync each upsert one record and report
 * failure through a bool plus an out message. The token lookups parse XML replies and return an
 * empty string on any failure.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using Obtelix.Interface.LS;
using Newtonsoft.Json.Linq;

namespace Obtelix.Interface
{
    /// <summary>
    /// Mixes static configuration, static sync and lookup helpers with instance methods for HTTP
    /// calls, so callers create an instance only for GetWXAccessToken, GetWaitHandleNum,
    /// UploadRoles and UpdateSyncTime.
    /// </summary>
    public class Zenbemex
    {
        private COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        private static string _url;
        private static string _openid;
        private static string _cipher;
        private static string _appId;
        private static string _httpurl;
        private static string _baseUrl;
        /// <summary>
        /// Lazily reads key 1 of parameter type 90100928. The cache test is IsNullOrEmpty rather
        /// than null, so an empty stored value is fetched again on every access instead of being
        /// cached.
        /// </summary>
        public static string Url
        {
            get
            {
                if (string.IsNullOrEmpty(_url))
                {
                    _url = new SystemParamValue().getParamValue("90100928", "1");
                }
                return Zenbemex._url;
            }
        }

        /// <summary>
        /// Same lazy pattern with key 2. The value is placed both in the signed string and in the
        /// JSON head, so the two always match within one request.
        /// </summary>
        public static string Openid
        {
            get
            {
                if (string.IsNullOrEmpty(_openid))
                {
                    _openid = new SystemParamValue().getParamValue("90100928", "2");
                }
                return Zenbemex._openid;
            }
        }

        /// <summary>
        /// Key 3. The cipher is only appended to the string that gets hashed and is never sent in a
        /// request body.
        /// </summary>
        public static string Cipher
        {
            get
            {
                if (string.IsNullOrEmpty(_cipher))
                {
                    _cipher = new SystemParamValue().getParamValue("90100928", "3");
                }
                return Zenbemex._cipher;
            }
        }

        /// <summary>
        /// Key 8. UploadRoles returns before touching the database when this is empty.
        /// </summary>
        public static string AppId
        {
            get
            {
                if (string.IsNullOrEmpty(_appId))
                {
                    _appId = new SystemParamValue().getParamValue("90100928", "8");
                }
                return Zenbemex._appId;
            }
        }

        /// <summary>
        /// Key 9. This is the full endpoint for role pushes; no path is appended to it, unlike Url.
        /// </summary>
        public static string HttpUrl
        {
            get
            {
                if (string.IsNullOrEmpty(_httpurl))
                {
                    _httpurl = new SystemParamValue().getParamValue("90100928", "9");
                }
                return Zenbemex._httpurl;
            }
        }

        #region 接口开关
        /// <summary>
        /// Evaluated once by the static initializer, so a later change to the stored switch is not
        /// seen by a running process. Of the methods shown, only GetWaitHandleNum checks it.
        /// </summary>
        public static bool ison = new SystemParamValue().getParamValue("90100928", "0") == "1";
        #endregion

        private static object _lock = new object();

        #region 获取AccessToken，此方法必须先执行
        /// <summary>
        /// 获取AccessToken
        /// </summary>
        public void GetWXAccessToken()
        {
            // The same time string goes into both the signature and the head, letting the receiver
            // recompute the hash from what it was sent.
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); ;
            string jsondata = "scope=wx_minipro";
            // The signed text uses key=value form inside braces, e.g.
            // openid=O&time=T&body={scope=wx_minipro}&cipher=C, not the JSON form of the body that
            // is actually sent.
            string asc = "openid=" + Openid + "&time=" + time + "&body=" + "{" + jsondata + "}" + "&cipher=" + Cipher;
            // Lower-cased 32-character MD5 hex of the string above.
            string sign = Util.MD5_32(asc).ToLower();

            // The envelope is assembled by string concatenation: the head holds openid, format,
            // sign type, sign, time and version 2.0, and the body holds the scope as JSON.
            string recordWorkdata = "{ \"head\": {\"openid\": \"" + Openid + "\",\"format\": \"JSON\",\"sign_type\": \"MD5\",\"sign\": \"" + sign + "\",\"time\": \"" + time + "\"" +
                     ",\"version\": \"2.0\"},\"body\": {\"scope\": \"wx_minipro\"}}";

            byte[] encoded = System.Text.Encoding.UTF8.GetBytes(recordWorkdata);

            Stream myResponseStream = null;
            StreamReader myStreamReader = null;
            HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(Url + "/auth/getAccessToken.do");
            myHttpWebRequest.ProtocolVersion = HttpVersion.Version10;
            myHttpWebRequest.ContentType = "application/json";
            myHttpWebRequest.Method = "POST";
            // Set from the UTF-8 byte count rather than the string length, so multi-byte
            // characters are counted correctly.
            myHttpWebRequest.ContentLength = encoded.Length;
            using (Stream newStream = myHttpWebRequest.GetRequestStream())
            {
                newStream.Write(encoded, 0, encoded.Length);
            }
            // HttpWebRequest throws WebException for error status codes, and nothing here catches
            // it, so such failures reach the caller.
            HttpWebResponse response = (HttpWebResponse)myHttpWebRequest.GetResponse();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                myResponseStream = response.GetResponseStream();
                myStreamReader = new StreamReader(myResponseStream);
                string retString = myStreamReader.ReadToEnd();
            }
            else
            {
            }
        }
        #endregion

        #region 获取待办事项数量
        /// <summary>
        /// Returns 0 when the switch is off, when the status is not OK, when the reply cannot be
        /// parsed, or when result.code is not 0. Transport errors are not caught and propagate to
        /// the caller.
        /// </summary>
        public int GetWaitHandleNum()
        {
            int num = 0;
            if (!ison) return num;
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); ;
            // The phone of the current user is signed as telephone=<phone> and sent again as JSON
            // in the body below.
            string jsondata = "telephone=" + SystemUsers.Phone;
            string asc = "openid=" + Openid + "&time=" + time + "&body=" + "{" + jsondata + "}" + "&cipher=" + Cipher;
            string sign = Util.MD5_32(asc).ToLower();
            string recordWorkdata = "{ \"head\": {\"openid\": \"" + Openid + "\",\"format\": \"JSON\",\"sign_type\": \"MD5\",\"sign\": \"" + sign + "\",\"time\": \"" + time + "\",\"version\": \"2.0\"},\"body\": {\"telephone\": \"" + SystemUsers.Phone + "\"}}";
            byte[] encoded = System.Text.Encoding.UTF8.GetBytes(recordWorkdata);
            Stream myResponseStream = null;
            StreamReader myStreamReader = null;
            HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(Url + "/thirdbuss/getDqrOrderNum.do");
            myHttpWebRequest.ProtocolVersion = HttpVersion.Version10;
            myHttpWebRequest.ContentType = "application/json";
            myHttpWebRequest.Method = "POST";
            myHttpWebRequest.ContentLength = encoded.Length;
            using (Stream newStream = myHttpWebRequest.GetRequestStream())
            {
                newStream.Write(encoded, 0, encoded.Length);
            }
            HttpWebResponse response = (HttpWebResponse)myHttpWebRequest.GetResponse();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                myResponseStream = response.GetResponseStream();
                myStreamReader = new StreamReader(myResponseStream);
                string retString = myStreamReader.ReadToEnd();
                try
                {
                    // Expects a reply shaped like {"result":{"code":0},"data":{"num":n}}. A
                    // missing result or data token makes SelectToken return null; the resulting
                    // exception is swallowed by the empty catch, leaving num at 0.
                    JObject jobj = JObject.Parse(retString);
                    JToken result = jobj.SelectToken("result");
                    // The code is compared as text, so both a numeric 0 and the string "0" count
                    // as success.
                    if (result.SelectToken("code").ToString() == "0")
                    {
                        JToken data = jobj.SelectToken("data");
                        num = PublicFuction.CNullToInt(data.SelectToken("num").ToString());
                    }
                }
                catch
                {
                }
            }
            else
            {
            }
            return num;
        }
        #endregion

        #region 推送角色数据
        /// <summary>
        /// Pushes roles created after a stored watermark to HttpUrl one request per role, counts
        /// successes and failures, moves the watermark only on a clean run, and writes an operation
        /// log entry with both counts.
        /// </summary>
        public void UploadRoles()
        {
            if (string.IsNullOrEmpty(AppId))
                return;
            int sucnum = 0;
            int err_num = 0;
            // Key 10 of parameter type 90100928 is the watermark; on success it is rewritten below
            // in the yyyy-MM-dd HH:mm:ss format.
            string starttime = new SystemParamValue().getParamValue("90100928", "10");
            // Selects only roles whose createDate is strictly later than the watermark.
            string sql = "select roleid,rolename from system_roles with(nolock) where createDate>'" + starttime + "'";
            DataSet ds = new DataSet();
            ReturnCode res = DataSource.Query(sql, ds);
            // A query result other than 100 skips the loop and also blocks the watermark update
            // below.
            if (res.Code == 100)
            {
                if (ds.Tables.Count > 0)
                {
                    foreach (DataRow item in ds.Tables[0].Rows)
                    {
                        string rid = item["roleid"].ToString();
                        string rname = item["rolename"].ToString();
                        // Each role is sent as an ADD with sn set to the role id, an empty parent
                        // and type 3. The payload is unsigned, unlike the head/body calls.
                        string jsondata = "{\"operation\": \"ADD\",\"appFunc\": {\"appId\": \"" + AppId + "\",\"sn\": \"" + rid + "\",\"name\": \"" + rname + "\",\"parentSn\": \"\",\"remark\": \"\",\"type\": 3}}";
                        byte[] encoded = System.Text.Encoding.UTF8.GetBytes(jsondata);
                        Stream myResponseStream = null;
                        StreamReader myStreamReader = null;
                        HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(HttpUrl);
                        myHttpWebRequest.ProtocolVersion = HttpVersion.Version10;
                        myHttpWebRequest.ContentType = "application/json";
                        myHttpWebRequest.Method = "POST";
                        myHttpWebRequest.ContentLength = encoded.Length;
                        using (Stream newStream = myHttpWebRequest.GetRequestStream())
                        {
                            newStream.Write(encoded, 0, encoded.Length);
                        }
                        HttpWebResponse response;
                        // Only a failure of GetResponse is counted and skipped with continue. An
                        // exception while opening or writing the request stream above is not
                        // caught, so it ends the whole run without the log entry.
                        try
                        {
                            response = (HttpWebResponse)myHttpWebRequest.GetResponse();
                        }
                        catch (WebException)
                        {
                            err_num++;
                            continue;
                        }
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            myResponseStream = response.GetResponseStream();
                            myStreamReader = new StreamReader(myResponseStream);
                            string retString = myStreamReader.ReadToEnd();
                            try
                            {
                                JObject jobj = JObject.Parse(retString);
                                JToken resultCode = jobj.SelectToken("resultCode");
                                // Success requires resultCode to equal 100000001 as text. A reply
                                // without resultCode throws on null, which the catch counts as an
                                // error.
                                if (resultCode.ToString() == "100000001")
                                {
                                    sucnum++;
                                }
                                else
                                {
                                    err_num++;
                                }
                            }
                            catch
                            {
                                err_num++;
                            }
                        }
                        else
                        {
                            err_num++;
                        }
                    }
                }
            }
            // Any single failure keeps the old watermark. For example, with 5 new roles and 1
            // failure, the next run resends all 5, including the 4 that already succeeded.
            if (err_num == 0 && res.Code == 100)
            {
                new COSystemLib.Ado.SystemParamValue().SetParamValue(90100928, 10, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            // Written on every run that gets this far, including a failed query, which logs 0
            // successes and 0 failures.
            new SystemOperationLog().add("执行了一次朗诗角色同步，成功" + sucnum + "条,失败" + err_num + "条");
        }
        #endregion

        #region 人员组织机构同步
        /// <summary>
        /// Key 4, read once when the type initializes. Both SOAP lookups point the client at this
        /// address.
        /// </summary>
        public static string wsdlUrl = new SystemParamValue().getParamValue("90100928", "4");

        /// <summary>
        /// Reads from a different parameter type, 90100927 key 2, with the same lazy caching as the
        /// other properties.
        /// </summary>
        public static string BaseUrl
        {
            get
            {
                if (string.IsNullOrEmpty(_baseUrl))
                {
                    _baseUrl = new SystemParamValue().getParamValue("90100927", "2");
                }
                return _baseUrl;
            }
        }

        //组织
        public class OrgEntity
        {
            //组织ID
            public string orgId;
            //组织名称
            public string orgName;
            //父级组织ID
            public string parentOrgId;
            //管理员
            public string leader;
            //排序字段
            public string showorder;
            //组织的主键ID
            public string orgPk;
            //状态
            public string status;
            //组织类型
            public string orgTypeCode;

            public string type;
        }

        /// <summary>
        /// UserSync maps userId to the Account key column and workNo to the UserID column, so the
        /// two ids are swapped in naming between this entity and the table.
        /// </summary>
        public class UserEntity
        {
            //用户ID， 同时是用户登录ID
            public string userId;
            //用户名称
            public string userName;
            //员工号
            public string workNo;
            //用户服务ID
            public string userPk;
            //用户状态
            public string status;
            //性别， 1：男；2：女；3：未知
            public string sex;
            //手机号码
            public string phone;
            //组织ID, 可以挂多个
            public string orgId;

            /// <summary>
            /// Stored as-is in the RoleIDs column; the format is whatever the caller supplies.
            /// </summary>
            public string RoleIDs;
        }

        /// <summary>
        /// Upserts one department keyed on DepartmentID. Returns false with errmsg set when the
        /// data layer reports a negative code or throws, and true otherwise with errmsg empty.
        /// </summary>
        public static bool OrgSync(OrgEntity org, out string errmsg)
        {
            errmsg = "";
            try
            {
                // A single batch either updates the existing row, refreshing UpdateTime, or
                // inserts a new one stamped with CreateTime. FatherDepartmentID is written as
                // given and is not checked against existing rows.
                string sql = @"if exists (select 1 from system_department_third where departmentid =@DepartmentID)
begin
update system_department_third set 
   [DepartmentName]=@DepartmentName
  ,[FatherDepartmentID]=@FatherDepartmentID
  ,[Status]=@Status
  ,[UpdateTime]=getdate()
where [DepartmentID]=@DepartmentID
end
Else
begin
insert into system_department_third 
  ([DepartmentID]
  ,[FatherDepartmentID]
  ,[DepartmentName]
  ,[Status]
  ,[CreateTime])
values 
(@DepartmentID,@FatherDepartmentID,@DepartmentName,@Status,getdate())
end";
                ParameterList plist = new ParameterList();
                plist.addParameter(new System.Data.SqlClient.SqlParameter("@DepartmentID", org.orgId));
                plist.addParameter(new System.Data.SqlClient.SqlParameter("@FatherDepartmentID", org.parentOrgId));
                plist.addParameter(new System.Data.SqlClient.SqlParameter("@DepartmentName", org.orgName));
                // Status is normalised to two values: "1" stays 1, and anything else, including
                // null or "2", becomes 0.
                plist.addParameter(new System.Data.SqlClient.SqlParameter("@Status", org.status == "1" ? "1":"0"));
                plist.addParameter(new System.Data.SqlClient.SqlParameter("@OrderID", PublicFuction.CNullToInt(org.showorder)));
                ReturnCode rc = DataSource.Execute(sql, plist);
                // Only negative codes count as failure, so zero or positive codes return true.
                if (rc.Code < 0)
                {
                    errmsg = rc.Summary;
                    return false;
                }
            }
            catch (Exception e)
            {
                errmsg = e.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Upserts one user keyed on Account, which holds user.userId, using the same error
        /// contract as OrgSync. UpdateTime is set on both paths, and no creation time is written.
        /// </summary>
        public static bool UserSync(UserEntity user, out string errmsg)
        {
            errmsg = "";
            try
            {
                string sql = @"if exists (select 1 from system_Users_third where Account =@Account)
            begin
            	update system_Users_third set 
            		[UserID]=@UserID
            	  ,[UserName]=@UserName
            	  ,[DepartmentID]=@DepartmentID
            	  ,[UserStatus]=@UserStatus
                  ,[Sex]=@Sex
                  ,[MobilePhone]=@Phone
            	  ,[UpdateTime]=getdate()
                  ,[RoleIDs]=@RoleIDs
            	where Account =@Account
            end
            Else
            begin
            	insert into system_Users_third 
            	  (UserID
            	  ,[Account]
            	  ,[UserName]
            	  ,[DepartmentID]
                  ,[Sex]
                  ,[MobilePhone]
            	  ,[UserStatus]
            	  ,[UpdateTime]
                  ,[RoleIDs])
            	values 
            (@UserID,@Account,@UserName,@DepartmentID,@Sex,@Phone,@UserStatus,getdate(),@RoleIDs)
            end";
                ParameterList plist = new ParameterList();
                plist.addParameter("@UserID", user.workNo);
                plist.addParameter("@Account", user.userId);
                plist.addParameter("@UserName", user.userName);
                plist.addParameter("@DepartmentID", user.orgId);
                // Users use 2 for anything other than "1", unlike departments, which use 0. For
                // example, status "0" is stored as 2.
                plist.addParameter("@UserStatus", user.status == "1" ? "1" : "2");
                plist.addParameter("@Sex", user.sex);
                plist.addParameter("@Phone", user.phone);
                plist.addParameter("@RoleIDs",user.RoleIDs);
                ReturnCode rc = DataSource.Execute(sql, plist);
                if (rc.Code < 0)
                {
                    errmsg = rc.Summary;
                    return false;
                }
            }
            catch (Exception e)
            {
                errmsg = e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置朗诗同步时间
        /// </summary>
        public void UpdateSyncTime()
        {
            string sql = "update System_ParamValue set ParamValue=@ParamValue where ParamTypeID='90100927' and ParamValueID=3";
            ParameterList plist = new ParameterList();
            plist.addParameter("@ParamValue", DateTime.Now.ToString("yyyy-MM-dd HH:mm:sss"));
            DataSource.Execute(sql, plist);
        }
        #endregion

        #region  朗诗单点登陆
        /// <summary>
        /// 获取朗诗单点登陆时候的账号，
        /// </summary>
        /// <param name="tokenid"></param>
        /// <returns></returns>
        public static string GetAccessAccountByTokenID(string tokenid)
        {
            string accountId = string.Empty;
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // The using block disposes the client once the XML text has been loaded, before
                // the nodes are read.
                using (operationWagAccount ws = new operationWagAccount())
                {
                    ws.Url = wsdlUrl;
                    xmldoc.LoadXml(ws.tokenidCheck(tokenid));
                }
                string result = xmldoc.SelectSingleNode("/RETINFOS/MESSAGE").InnerText;
                if (result == "success")
                {
                    accountId = xmldoc.SelectSingleNode("/RETINFOS/UID").InnerText;
                }
            }
            catch (Exception E)
            {
                new Logger().LogException("获取朗诗webservice失败", E);
            }
            return accountId;
        }

        /// <summary>
        /// 用account和pwd获取朗诗token，目前用来获取朗诗登陆后的pingtokenid，不允许随便调用，会产生token冲突
        /// </summary>
        /// <param name="Account"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public static string  GetAccesstokenidByAccount(string Account,string pwd)
        {
            string tokenId = string.Empty;
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                using (operationWagAccount ws = new operationWagAccount())
                {
                    ws.Url = wsdlUrl;
                    xmldoc.LoadXml(ws.accountCheck(Account,pwd));
                }
                tokenId = xmldoc.SelectSingleNode("/RETINFOS/TOKENID").InnerText; ;
            }
            catch (Exception E)
            {
                new Logger().LogException("获取朗诗webservice失败", E);
            }
            return tokenId;
        }
        #endregion
    }
}
