/*
 * Pushes incremental changes in departments, positions, staff and secondary posts to a partner
 * endpoint, and renames local accounts that clash with partner accounts. SyncMainData runs the
 * four sync methods in order under one lock. Each method reads its last-sync time from system
 * parameter group 60200062, runs a stored procedure with that time, and posts the rows as JSON
 * through HttpPost. It moves the stored time forward only on an empty result or when the reply
 * carries code "2000". Before posting, syncProperty looks up each login name through
 * HttpPostWithSecret and may rename the local account through ChangeLoginName.
 */
using System;
using System.Linq;
using System.Text;
using COSystemLib.Ado;
using System.Net;
using System.IO;
using COSystemLib.Base;
using Newtonsoft.Json;
using COSystemLib.Log;
using System.Data;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using COSystemLib;
using Newtonsoft.Json.Linq;

namespace Obtelix.Interface
{
    public class LeAoSync
    {
        /// <summary>
        /// Every log entry goes through LogException, including routine send/reply traces, so each
        /// one gets a new Exception that serves only as a label.
        /// </summary>
        private static ILogger logger_Err = new Logger();
        /// <summary>
        /// These static initializers run once, when the class is first used, so changes to
        /// parameters 1, 2 and 10 take effect only after a restart.
        /// </summary>
        private static string OpenSync = new SystemParamValue().getParamValue("60200062", "1");
        private static string serviceUrl = new SystemParamValue().getParamValue("60200062", "2");
        //获取POST地址
        private static string getServiceUrl = new SystemParamValue().getParamValue("60200062", "10");
        /// <summary>
        /// Shared by every caller in the process, so only one run at a time reads and advances the
        /// stored sync times.
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        /// Returns false without doing anything unless parameter 1 is exactly "1"; otherwise
        /// returns true only if all four steps returned true.
        /// </summary>
        public static bool SyncMainData()
        {          
            //是否为开启推送
            if (OpenSync != "1") return false;
            bool ok = true;
            lock (_lock)
            {
                try
                {
                  // Each step catches and logs its own errors and returns false on failure, so one
                  // failing step does not stop the later ones. This catch sees only what escapes
                  // them.
                  ok &= syncOrg();
                    // Compound &= on bool evaluates its right side every time, so later steps
                    // still run after ok has become false.
                    ok &= syncPosition();
                    ok &= syncProperty();
                    ok &= syncUserOtherDep();
                }
                catch (Exception e)
                {
                    logger_Err.LogException("乐奥推送失败,错误信息" + e.ToString(), e);
                    return false;
                }
            }
            // Any false step makes the whole result false, but steps that succeeded have already
            // advanced their own stored times.
            return ok;
        }
       
        /// <summary>
        /// Sends changed departments under topic zaHcAdmorg_c, using parameter 3 as the since-time.
        /// </summary>
        public static bool syncOrg()
        {
            // Taken before the query runs, with second precision in 24-hour form, so the next
            // run's lower bound is no later than the moment this run read the data.
            string lastTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string LastUpdateTime = new SystemParamValue().getParamValue("60200062", "3");

            //提交的数据包
            string sendRequestString = string.Empty;

            try
            {
                //要返回的数据集
                DataTable result = new DataTable();
                ParameterList paramList = new ParameterList();
                // The procedure gets the stored time as a string, exactly as read from the
                // parameter table.
                paramList.addParameter("@LastUpdateTime", LastUpdateTime);
                //返回查询的记录集
                DataSource.RunProc("Proc_System_GetLeAoDept", paramList, result);

                // Nothing changed, so the stored time moves forward without any call to the
                // partner.
                if (result.Rows.Count <= 0)
                {
                    new SystemParamValue().SetParamValue(60200062, 3, lastTime);
                    return true;
                }

                // TrimEnd keeps a base URL that ends in "/" from producing a double slash.
                string postUrl = serviceUrl.TrimEnd('/') + "/producer/serverApi";
                // Newtonsoft serializes the DataTable as an array of objects keyed by column name,
                // so jsonData holds one object per row while the envelope around it is built by
                // concatenation.
                sendRequestString =
                "{" +
                "\"appCode\": " + "\"de\"," +
                 "\"topicCode\": " + "\"zaHcAdmorg_c\"," +
                  "\"jsonData\": " + JsonConvert.SerializeObject(result) +
               "}";

                // HttpPost also returns the body of an HTTP error status, so an error reply
                // reaches the code check below instead of throwing here.
                string response = HttpPost(postUrl, sendRequestString);
     
                // A reply that is not a JSON object throws here and goes to the catch, which
                // returns false and keeps the stored time.
                JObject jsonResult = JObject.Parse(response);             
                logger_Err.LogException("乐奥推送部门，发送信息：" + sendRequestString + "返回信息：" + response, new Exception("乐奥推送部门"));
                // "2000" is treated as success. Any other code is logged and the stored time is
                // kept. A reply with no code throws on ToString and reaches the outer catch.
                var token = jsonResult.SelectToken("code");
                if (token.ToString() != "2000")
                {
                    logger_Err.LogException("乐奥推送部门失败，发送信息：" + sendRequestString + "返回信息：" + response, new Exception("乐奥推送部门失败"));
                    return false;
                }
            }
            catch (Exception e)
            {
                logger_Err.LogException("乐奥推送部门出错,发送信息：" + sendRequestString + ",错误信息:" + e.Message, e);
                return false;
            }

            // The stored time moves forward only when the post succeeded, so a failed batch is
            // sent again on the next run.
            new SystemParamValue().SetParamValue(60200062, 3, lastTime);
            return true;
        }

        /// <summary>
        /// Same flow as syncOrg for positions, under topic zaPost_c, using parameter 5.
        /// </summary>
        public static bool syncPosition()
        {
            string lastTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string LastUpdateTime = new SystemParamValue().getParamValue("60200062", "5");
            //提交的数据包
            string sendRequestString = string.Empty;

            try
            {
                //要返回的数据集
                DataTable result = new DataTable();
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@LastUpdateTime", LastUpdateTime);
                //返回查询的记录集
                DataSource.RunProc("Proc_System_GetLeAoPosition", paramList, result);

                if (result.Rows.Count <= 0)
                {
                    new SystemParamValue().SetParamValue(60200062, 5, lastTime);
                    return true;
                }
          
                string postUrl = serviceUrl.TrimEnd('/') + "/producer/serverApi";
                sendRequestString =
                "{" +
                "\"appCode\": " + "\"de\"," +
                 "\"topicCode\": " + "\"zaPost_c\"," +
                  "\"jsonData\": " + JsonConvert.SerializeObject(result) +
               "}";
                string response = HttpPost(postUrl, sendRequestString);                             
                var jsonResult = JObject.Parse(response);
                logger_Err.LogException("乐奥推送岗位，发送信息：" + sendRequestString + "返回信息：" + response, new Exception("乐奥推送岗位"));
                // A reply without a code throws on ToString inside this inner try, so it is logged
                // with the reply body rather than the request; either way the result is false.
                try
                {
                    var token = jsonResult.SelectToken("code");
                    if (token.ToString() != "2000")
                    {
                        logger_Err.LogException("乐奥推送岗位失败，返回信息" + response, new Exception("乐奥推送岗位失败"));
                        return false;
                    }
                }
                catch
                {
                    logger_Err.LogException("乐奥推送岗位失败，返回信息" + response, new Exception("乐奥推送岗位失败"));
                    return false;
                }
          
            }
            catch (Exception e)
            {
                logger_Err.LogException("乐奥推送岗位出错,发送信息：" + sendRequestString , e);
                return false;
            }

            // As in syncOrg, the stored time advances only when the partner accepted the
            // batch.
            new SystemParamValue().SetParamValue(60200062, 5, lastTime);
            return true;
        }

        /// <summary>
        /// Staff sync under topic zaPsn_c, using parameter 4. Before posting, each login name is
        /// checked against the partner's account lookup. If the partner already holds that name for
        /// a different staff code, the local account is renamed and that person's rows are left out
        /// of this batch.
        /// </summary>
        public static bool syncProperty()
        {
            
            string lastTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string LastUpdateTime = new SystemParamValue().getParamValue("60200062", "4");
            //提交的数据包
            string sendRequestString = string.Empty;

            try
            {
                //要返回的数据集
                DataTable result = new DataTable();
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@LastUpdateTime", LastUpdateTime);
                //返回查询的记录集
                DataSource.RunProc("Proc_System_GetLeAoProperty", paramList, result);

                if (result.Rows.Count <= 0)
                {
                    new SystemParamValue().SetParamValue(60200062, 4, lastTime);
                    return true;
                }

                // The loop reads a copy because rows are deleted from result inside it; the copy
                // keeps its full set of rows for the whole loop.
                DataTable dt = result.Copy();
                logger_Err.LogException("提交信息数量" + dt.Rows.Count.ToString(), new Exception("乐奥推送人员查询信息数量"));

                foreach (DataRow row in dt.Rows)
                {
                    string loginname = PublicFuction.CNullToStr(row["login_name"]);
                    string login_userId = PublicFuction.CNullToStr(row["pk_hid"]);
                    string psn_code = PublicFuction.CNullToStr(row["psn_code"]);

                    //是否跨场站
                    if (PublicFuction.CNullToStr(row["IsCrossModal"]) == "1")
                    {
                        // Rows with IsCrossModal "1" skip the lookup but stay in result and are
                        // still posted.
                        continue;
                    }
                    //查询账号
                    string json = "{\"login_name\":\"" + loginname + "\"}";
                    //获取POST地址
                    string getAccount_Url = new SystemParamValue().getParamValue("60200062", "13");

                    // Parameter 13 is read again for every row and appended as a path segment
                    // after the base URL from parameter 10.
                    logger_Err.LogException("查询信息json" + json, new Exception("乐奥推送人员查询信息json"));

                    // The login name goes both in the query string and in the JSON body.
                    string resultJson = HttpPostWithSecret(getServiceUrl + "/" + getAccount_Url + "?login_name=" + loginname, json);

                    logger_Err.LogException("查询返回信息" + resultJson, new Exception("乐奥推送人员查询返回信息"));

                    // An empty reply skips only this person, and their rows are still posted.
                    if (string.IsNullOrEmpty(resultJson))
                    {
                        logger_Err.LogException("乐奥查询人员，返回为空", new Exception("乐奥查询人员 返回为空"));
                        continue;
                    }
                    //验证是否成功，是否唯一
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(resultJson);
                    // A reply with no data.totalElements is skipped in the same way; other parse
                    // failures in this loop throw and make the whole batch fail.
                    if (jsonObj["data"] == null || jsonObj["data"]["totalElements"] == null)
                    {
                        logger_Err.LogException("乐奥查询人员，解析失败 resultJson:" + resultJson, new Exception("乐奥查询人员 解析失败"));
                        continue;
                    }
                    //该账号，重复
                    if (PublicFuction.CNullToInt(jsonObj["data"]["totalElements"].ToString()) <= 0)
                    {
                        // Zero or less, or a value that does not convert, means the partner has no
                        // account with this name, so nothing changes locally.
                        logger_Err.LogException("乐奥查询人员，返回信息 totalElements:" + PublicFuction.CNullToInt(jsonObj["data"]["totalElements"]), new Exception("乐奥查询人员 账号唯一，无须更新"));
                        continue;
                    }
                    else
                    {
                        logger_Err.LogException("乐奥查询人员，返回信息totalElements:" + jsonObj["data"]["totalElements"].ToString(), new Exception("乐奥查询人员 totalElements值"));
                        // Only the first entry of data.content is compared; a missing or empty
                        // content array throws to the outer catch after nothing has been renamed.
                        JArray columns = JArray.Parse(jsonObj["data"]["content"].ToString());
                        ////工号一致，为同一人
                        if (columns.First.SelectToken("psn_code").ToString() == psn_code)
                        {
                            // Same login name and same staff code means the same person, so the
                            // row is posted unchanged.
                            logger_Err.LogException("乐奥查询人员，返回信息 psn_code:" + columns.First.SelectToken("psn_code").ToString(), new Exception("乐奥查询人员 工号一致，判定为同一人"));
                            continue;
                        }
                        ////变更本系统用户
                        string loginname_New = ChangeLoginName(login_userId, loginname);
                        // By this point the local account has already been renamed in the
                        // database, even if the post later fails.
                        logger_Err.LogException("乐奥拟修改人员，login_userId:" + login_userId + "-login_name:" + loginname + " -login_nameNew" + loginname_New, new Exception("乐奥拟修改人员login_name"));

                        //兼岗人员不更新
                        foreach (DataRow rowDelete in result.Rows)
                        {
                            // Removes every row with the old login name, so a person listed
                            // several times in the batch drops out completely; AcceptChanges then
                            // takes the marked rows out of the table before it is serialized.
                            rowDelete.BeginEdit();
                            if (rowDelete["login_name"].ToString() == loginname)
                            {
                                rowDelete.Delete();
                            }
                            rowDelete.EndEdit();
                        }
                        result.AcceptChanges();
                        logger_Err.LogException("乐奥账号名已修改，账号进行剔除", new Exception("乐奥账号名已修改，账号进行剔除"));
                    }
                }

                // The filtered result, not the copy, is what gets posted.
                string postUrl = serviceUrl.TrimEnd('/') + "/producer/serverApi";
                sendRequestString =
                "{" +
                "\"appCode\": " + "\"de\"," +
                 "\"topicCode\": " + "\"zaPsn_c\"," +
                  "\"jsonData\": " + JsonConvert.SerializeObject(result) +
               "}";
                string response = HttpPost(postUrl, sendRequestString);              
                var jsonResult = JObject.Parse(response);
                logger_Err.LogException("乐奥推送人员，发送信息：" + sendRequestString + "返回信息：" + response, new Exception("乐奥推送人员"));
                try
                {
                    var token = jsonResult.SelectToken("code");
                    if (token.ToString() != "2000")
                    {
                        logger_Err.LogException("乐奥推送人员失败，返回信息" + response, new Exception("乐奥推送人员失败"));
                        return false;
                    }
                }
                catch
                {
                    logger_Err.LogException("乐奥推送人员失败，返回信息" + response, new Exception("乐奥推送人员失败"));
                    return false;
                }
                
             
            }
            catch (Exception e)
            {
                logger_Err.LogException("乐奥推送人员出错,发送信息：" + sendRequestString, e);
                return false;
            }

            // Advances only after the staff post succeeded, even when rows were removed by a rename.
            new SystemParamValue().SetParamValue(60200062, 4, lastTime);
            return true;
        }

        /// <summary>
        /// Same flow as syncOrg for secondary posts, under topic zaPartjob_c, using parameter 6.
        /// </summary>
        public static bool syncUserOtherDep()
        {
            string lastTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string LastUpdateTime = new SystemParamValue().getParamValue("60200062", "6");
            //提交的数据包
            string sendRequestString = string.Empty;

            try
            {
                //要返回的数据集
                DataTable result = new DataTable();
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@LastUpdateTime", LastUpdateTime);
                //返回查询的记录集
                DataSource.RunProc("Proc_System_GetLeAoUserOtherDep", paramList, result);

                if (result.Rows.Count <= 0)
                {
                    new SystemParamValue().SetParamValue(60200062, 6, lastTime);
                    return true;
                }

                string postUrl = serviceUrl.TrimEnd('/') + "/producer/serverApi";
                sendRequestString =
                "{" +
                "\"appCode\": " + "\"de\"," +
                 "\"topicCode\": " + "\"zaPartjob_c\"," +
                  "\"jsonData\": " + JsonConvert.SerializeObject(result) +
               "}";
                string response = HttpPost(postUrl, sendRequestString);           
                var jsonResult = JObject.Parse(response);
                logger_Err.LogException("乐奥推送人员兼岗信息，发送信息：" + sendRequestString + "返回信息：" + response, new Exception("乐奥推送人员兼岗信息"));
                try
                {
                    var token = jsonResult.SelectToken("code");

                    if (token.ToString() != "2000")
                    {
                        logger_Err.LogException("乐奥推送人员兼岗信息失败，返回信息" + response, new Exception("乐奥推送人员兼岗信息失败"));
                        return false;
                    }
                }
                catch
                {
                    logger_Err.LogException("乐奥推送人员兼岗信息失败，返回信息" + response, new Exception("乐奥推送人员兼岗信息失败"));
                    return false;
                }
              
            }
            catch (Exception e)
            {
                logger_Err.LogException("乐奥推送人员兼岗信息出错,发送信息：" + sendRequestString, e);
                return false;
            }

            // Advances only when the partner accepted the batch.
            new SystemParamValue().SetParamValue(60200062, 6, lastTime);
            return true;
        }
        /// <summary>
        /// HTTP POST方式请求数据
        /// </summary>
        /// <param name="visitUrl">URL.</param>
        /// <param name="jsonvisit">POST的数据</param>
        /// <returns></returns>
        private static string HttpPost(string visitUrl, string jsonvisit)
        {
            // Sends a JSON body with the FrontType header and returns the reply body as a string,
            // whatever the HTTP status.
            HttpWebRequest request = null;
            // ServerCertificateValidationCallback is process-wide, so setting it here affects
            // every HTTPS request in the application, not just this one.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            var uri = new Uri(visitUrl);
            // Only https URLs get HTTP/1.0, no keep-alive and TLS 1.2; SecurityProtocol is also
            // process-wide, and each call here opens a new connection.
            if (uri.ToString().StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                request = WebRequest.Create(uri) as HttpWebRequest;
                request.ProtocolVersion = HttpVersion.Version10;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                request.KeepAlive = false;
            }
            else
            {
                request = (HttpWebRequest)WebRequest.Create(uri);
            }

            //这时发布用
            request.ContentType = "application/json";
            request.Method = "POST";
            request.Headers.Add("FrontType", "egc-third-access"); 
            //写回部分
            byte[] bytes;
            // The body has to be written and the stream closed before GetResponse is called.
            using (Stream newStream = request.GetRequestStream())
            {
                bytes = System.Text.Encoding.UTF8.GetBytes(jsonvisit);
                newStream.Write(bytes, 0, bytes.Length);
            }

            string messagestring = string.Empty;
            // Get response  
            WebResponse response = null;
            try
            {
                // On an error status, GetResponse throws WebException; the response attached to it
                // is read below like a normal reply, so callers see the partner's error body.
                response = request.GetResponse();
            }
            catch (WebException e)
            {
                response = (HttpWebResponse)e.Response;
            }

            // The reply is always decoded as UTF-8, whatever charset the server declares.
            using (StreamReader responseReader =
               new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                messagestring = responseReader.ReadToEnd();
            }
            return messagestring;
        }
        /// <summary>
        /// HTTP POST方式请求查询数据
        /// </summary>
        /// <param name="visitUrl">URL.</param>
        /// <param name="jsonvisit">POST的数据</param>
        /// <returns></returns>
        private static string HttpPostWithSecret(string visitUrl, string jsonvisit)
        {
            // Same as HttpPost except for the headers: instead of FrontType it sends appKey and
            // appSecret. syncProperty uses it for the account lookup.
            HttpWebRequest request = null;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            var uri = new Uri(visitUrl);
            if (uri.ToString().StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                request = WebRequest.Create(uri) as HttpWebRequest;
                request.ProtocolVersion = HttpVersion.Version10;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                request.KeepAlive = false;
            }
            else
            {
                request = (HttpWebRequest)WebRequest.Create(uri);
            }

            //这时发布用
            request.ContentType = "application/json";
            request.Method = "POST";

            // Parameters 11 and 12 are read on every call, so changes to them apply without a
            // restart, unlike the static fields.
            string appKey = new SystemParamValue().getParamValue("60200062", "11");
            string appSecret = new SystemParamValue().getParamValue("60200062", "12");

            request.Headers.Add("appKey", appKey);
            request.Headers.Add("appSecret", appSecret);
            //写回部分
            byte[] bytes;
            using (Stream newStream = request.GetRequestStream())
            {
                bytes = System.Text.Encoding.UTF8.GetBytes(jsonvisit);
                newStream.Write(bytes, 0, bytes.Length);
            }

            string messagestring = string.Empty;
            // Get response  
            WebResponse response = null;
            try
            {
                response = request.GetResponse();
            }
            catch (WebException e)
            {
                response = (HttpWebResponse)e.Response;
            }

            using (StreamReader responseReader =
               new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                messagestring = responseReader.ReadToEnd();
            }
            return messagestring;
        }
        /// <summary>
        /// 校验证书
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Accepts a certificate only when chain, name and availability checks all report no
            // error, the same outcome the default validation gives.
            return errors == SslPolicyErrors.None; //仅接受有效证书
        }
         /// <summary>
        /// 调用SOAP协议的webService
        /// </summary>
        /// <returns></returns>
        public static string GetWebRequestForSOAP(string url, string datastr)
        {
            // Posts an XML body as text/xml in UTF-8 and returns the reply text. Unlike HttpPost,
            // an HTTP error status raises WebException to the caller.
            Uri uri = new Uri(url);
            WebRequest webRequest = WebRequest.Create(uri);
            webRequest.ContentType = "text/xml; charset=utf-8";
            webRequest.Method = "POST";
            byte[] bytes;

            using (Stream writeStream = webRequest.GetRequestStream())
            {
                UTF8Encoding encoding = new UTF8Encoding();
                bytes = encoding.GetBytes(datastr.ToString());
                writeStream.Write(bytes, 0, bytes.Length);
            }
            // The response object is not disposed here, only the reader over its stream.
            WebResponse webResponse = webRequest.GetResponse();
            using (StreamReader sr = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8))
            {
                string responseString = sr.ReadToEnd();
                return responseString; ;
            }
        }
        /// <summary>
              /// 根据该账户下是否存在相同
              /// userId 如果存在按顺序递增、不存在原名
              /// </summary>
              /// <param name="loginname"></param>
              /// <returns></returns>
        private static string ChangeLoginName(string login_userId, string loginname)
        {
            // Returns a new account name that is not yet in system_users, writes it over the old
            // one and records the change through UpdateAccountLog.
            int n = 0;
            // Only the last character is examined; an empty login name makes Substring throw
            // ArgumentOutOfRangeException.
            string userend = loginname.Substring(loginname.Length - 1);
            int currentC = 0;
            // A single trailing digit replaces the last character with a higher number; for
            // "user7" the candidates are "user8", "user9", "user10" and so on, while "abc" gets
            // "abc1", "abc2" and so on.
            bool bolCurrentC = int.TryParse(userend, out currentC);
            string sql = "";
            string usernameNew;
            // Exits only when a free candidate is found, running one query per tried name.
            while (true)
            {
                // currentC keeps counting past 9, so the last character becomes two digits, as
                // with "user9" becoming "user10".
                if (bolCurrentC)
                {
                    currentC++;

                    usernameNew = loginname.Substring(0, loginname.Length - 1) + currentC;
                }
                else
                {
                    n++;
                    usernameNew = loginname + n;
                }

                // The check matches Account exactly as the database compares it, so case rules
                // come from the column's collation.
                sql = "select 1 From system_users(nolock) Where  Account =@Account";
                ParameterList queryParams = new ParameterList();
                queryParams.addParameter("@Account", usernameNew);
                DataTable dt = new DataTable();
                DataSource.Query(sql, queryParams, dt);
                logger_Err.LogException("乐奥推送人员，查询sql:" + sql, new Exception("乐奥推送人员查询sql"));
                // The name is taken, so the loop tries the next number.
                if (dt.Rows.Count > 0)
                {
                    logger_Err.LogException("乐奥推送人员，usernameNew:" + usernameNew, new Exception("乐奥推送人员usernameNew"));
                }
                else
                {
                    // The update selects rows by the old Account value, not by login_userId, so
                    // every row with that account name is renamed.
                    sql = "Update system_users Set Account =@AccountNew Where  Account =@Account";
                    ParameterList updateParams = new ParameterList();
                    updateParams.addParameter("@AccountNew", usernameNew);
                    updateParams.addParameter("@Account", loginname);
                    DataSource.Execute(sql, updateParams);
                    logger_Err.LogException("乐奥推送人员，更新sql:" + sql, new Exception("乐奥推送人员更新sql"));
                    // login_userId comes from pk_hid in the staff row and is converted to Int64
                    // for the log entry.
                    new SystemUsers().UpdateAccountLog(PublicFuction.CNullToInt64(login_userId), loginname, usernameNew);
                    logger_Err.LogException("乐奥推送人员，UpdateAccountLog:" + login_userId + loginname + usernameNew, new Exception("乐奥推送人员UpdateAccountLog"));
                    break;
                }
            }
            // The caller only logs this value; rows with the old name are removed from the batch
            // instead of being rewritten.
            return usernameNew;
        }
    }
}
