/*
 * Pulls employee records from an HTTP service and writes them into the local user tables through a
 * stored procedure, and logs each run in a main and detail log table pair. Sync reads its settings
 * from system parameter group "60200080" and gets a token through a signed GET. It then POSTs for
 * up to 100 pages of 1000 records and checks each record in ActionUserInfo. Each non-empty page
 * opens a main log row whose identity links the per-record detail rows, and that row is updated
 * with the page's counts afterwards. The stored pull time moves forward only when no fetch failed
 * and every record succeeded, so after a failure the next run asks again from the same start time.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Security;

namespace Obtelix.Interface
{
    public static class MelnoNorUserSync
    {
        /// <summary>
        /// Read once when the type is first used, so a change to parameter "10" takes effect only
        /// in a new process. When it holds exactly "1", all the debug log writes below run.
        /// </summary>
        private static bool DeBugModel = (new COSystemLib.Ado.SystemParamValue()).getParamValue("60200080","10").Equals("1");
        public static void Sync() 
        {
            
            // Any value other than exactly "1" writes a disabled-run main log row and returns
            // before any request is made.
            var IsEnabled =  (new COSystemLib.Ado.SystemParamValue()).getParamValue("60200080", "1").Equals("1");//拉取开关
            // Start of the requested time window. It holds the NowGetTime of the last run that
            // ended with no failures and is written back at the end of Sync.
            var LastGetTime = (new COSystemLib.Ado.SystemParamValue()).getParamValue("60200080", "9");//拉取截止时间
            // The window's end is fixed before fetching starts, and the same value becomes the
            // next run's start.
            string NowGetTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");//拉取开始时间

            var Index = 0;
            // Run-wide counters. Only their equality, together with FetchFailed, decides whether
            // the window advances.
            var AllTotal = 0;
            var AllSuccessTotal = 0;

            // Written as the operator into every main log row of this run.
            var UserID = COSystemLib.Ado.SystemUsers.UserID.ToString();

            if(!IsEnabled)
            {
                AddSyncMainLog(UserID, "0", ErrorType.同步未开启, "拉取参数关闭");
                if (DeBugModel)  new COSystemLib.Log.Logger().LogException("拉取关闭！", new Exception("南都人员拉取"));
                return;
            }

            if (DeBugModel) new COSystemLib.Log.Logger().LogException("开始获取Token！", new Exception("南都人员拉取"));

            // GetToken returns "" on every failure path after writing its own main log row, so
            // only the text log is written here.
            var Token = GetToken();

            if (string.IsNullOrEmpty(Token))
            {
                new COSystemLib.Log.Logger().LogException("获取Token为空！", new Exception("南都人员拉取"));
                return;
            }

            if (DeBugModel) new COSystemLib.Log.Logger().LogException("开始拉取员工！", new Exception("南都人员拉取"));

            int i = 1;
            long MainIDx = 0;
            bool FetchFailed = false;
            // Caps a run at 100 pages of 1000, so at most 100,000 records. When the cap is reached
            // the loop simply ends.
            while (i <= 100)
            {
                int Total = 0, SuccessTotal = 0;
                // Offset sent as the request's "index" with pageSize 1000: i=1 gives 0 and i=3
                // gives 2000.
                Index = (i - 1) * 1000;

                if (DeBugModel) new COSystemLib.Log.Logger().LogException($"进入拉取循环：拉取员工开始；Index：{Index}", new Exception("南都人员拉取"));

                var userList = GetUserList(Token, LastGetTime, NowGetTime, Index);

                if (DeBugModel) new COSystemLib.Log.Logger().LogException($"进入拉取循环：拉取员工结束；Index：{Index}", new Exception("南都人员拉取"));

                // Incremented before the checks, so i - 1 in the update message below is this
                // page's number.
                i++;
                // Null means the request threw or nothing was deserialized; GetUserList has
                // already logged it. FetchFailed stops the window from advancing.
                if (userList == null)
                {
                    FetchFailed = true;
                    break;
                }

                // Only code "500" counts as a failed fetch; any other code goes on to the data
                // check.
                if (userList.code == "500")
                {
                    AddSyncMainLog(UserID, "0", ErrorType.拉取员工失败, "拉取员工失败");

                    new COSystemLib.Log.Logger().LogException("拉取员工失败:" + userList.message, new Exception("南都人员拉取"));
                    FetchFailed = true;

                    break;
                }

                // An empty or missing data array is the normal end of paging. Total and
                // SuccessTotal are per-page and are always still 0 at this point.
                if (userList.data == null || userList.data.Length == 0)
                {
                    new COSystemLib.Log.Logger().LogException($"分段拉取结束，拉取{Total}条,成功{SuccessTotal}条", new Exception("南都人员拉取"));
                    if (DeBugModel) new COSystemLib.Log.Logger().LogException($"退出拉取循环：拉取员工为空，退出；Index：{Index}", new Exception("南都人员拉取"));
                    break;
                }

                // One main row per non-empty page; its identity becomes the LogID of every detail
                // row written for this page.
                var MainID = AddSyncMainLog(UserID, "0", ErrorType.进入同步, "成功拉取到员工信息");
                MainIDx = MainID;
                foreach (var userInfo in userList.data)
                {
                    if (DeBugModel) new COSystemLib.Log.Logger().LogException($"进入处理循环；Index：{Index};处理:{userInfo.staffName}", new Exception("南都人员拉取"));
                    string RandomNumber = string.Empty;
                    try
                    {
                        // Counted before processing, so a record that throws counts as a failure
                        // and also blocks the window advance.
                        AllTotal++;
                        Total++;
                        var returnResult = ActionUserInfo(userInfo, MainID);
                        if (returnResult)
                        {
                            SuccessTotal++;
                            AllSuccessTotal++;
                        }
                        if (DeBugModel) new COSystemLib.Log.Logger().LogException($"进入处理循环；Index：{Index};处理:{userInfo.staffName};结果:{returnResult};Total:{Total};SuccessTotal:{SuccessTotal}", new Exception("南都人员拉取"));
                    }
                    catch (Exception e)
                    {
                        // The exception is only logged, and the loop goes on with the next record
                        // of the page.
                        new COSystemLib.Log.Logger().LogException("处理员工信息错误:" + e.ToString(), new Exception("南都人员拉取"));
                    }
                }

                // RunType is 1 only if every record on the page succeeded. The message carries
                // page and run totals; for example, page 2 with 998 of 1000 saved after a clean
                // first page reads "第2次同步，其中拉取1000/2000条,成功998/1998条".
                UpdateSyncMainLog(MainID, Total == SuccessTotal ? 1 : 0, $"第{i - 1}次同步，其中拉取{Total}/{AllTotal}条,成功{SuccessTotal}/{AllSuccessTotal}条");

            }

            // Parameter "9" takes this run's NowGetTime only when no fetch failed and no record
            // failed.
            if (AllTotal == AllSuccessTotal && !FetchFailed)
            {
                (new COSystemLib.Ado.SystemParamValue()).SetParamValue(60200080, 9, NowGetTime);
            }

            new COSystemLib.Log.Logger().LogException($"总计拉取结束，拉取{AllTotal}条,成功{AllSuccessTotal}条", new Exception("南都人员拉取"));

        }


        #region 对接方法

        /// <summary>
        /// Calls the token URL with syscode, timestamp and sign as query values. When the JSON
        /// reply has code "200" it returns its "result" value as a string; otherwise it writes a
        /// main log row with the matching ErrorType and returns "".
        /// </summary>
        private static string GetToken()
        {
            var UserID = COSystemLib.Ado.SystemUsers.UserID.ToString();

            var ListURL = (new COSystemLib.Ado.SystemParamValue()).getParamValue("60200080", "2");//拉取Token的URL
            var SysCode = (new COSystemLib.Ado.SystemParamValue()).getParamValue("60200080", "4");//调用系统代码
            var UserKey = (new COSystemLib.Ado.SystemParamValue()).getParamValue("60200080", "5");//调用系统密钥

            // Unix epoch time in milliseconds, taken from UTC.
            var Timestamp = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
            // The sign is the lowercase hex MD5 of SysCode, Timestamp and UserKey joined by "&".
            // For example, SysCode "S1", timestamp "123" and key "K" hash the text "S1&123&K".
            var Sign = FormsAuthentication.HashPasswordForStoringInConfigFile(SysCode + "&" + Timestamp + "&" + UserKey, "MD5").ToLower();

            var ListURLIncludeParam = ListURL + "?syscode=" + SysCode + "&timestamp=" + Timestamp + "&sign=" + Sign;

            var strResult = string.Empty;
            try
            {
                strResult = COSystemLib.Base.DoHttpGet.HttpGet(ListURLIncludeParam, "");

                // An empty body is logged as 拉取Token返回为空, separately from a non-200 code.
                if (string.IsNullOrEmpty(strResult))
                {
                    AddSyncMainLog(UserID, "0", ErrorType.拉取Token返回为空, "拉取Token失败");
                    new COSystemLib.Log.Logger().LogException($"南都人员拉取Token失败，发送:{ListURLIncludeParam};接收:{strResult}", new Exception("南都人员拉取"));
                    return "";
                }
                var jResult = Newtonsoft.Json.Linq.JObject.Parse(strResult);
                // If "code" is absent, SelectToken gives null and ToString throws. The catch below
                // turns that into "" with type 拉取Token错误.
                var code = jResult.SelectToken("code");
                if (code.ToString() != "200")
                {
                    AddSyncMainLog(UserID, "0", ErrorType.拉取Token失败, "拉取Token失败");
                    new COSystemLib.Log.Logger().LogException($"南都人员拉取Token失败，发送:{ListURLIncludeParam};接收:{strResult}", new Exception("南都人员拉取"));
                    return "";
                }
                else
                {
                    // A missing "result" likewise throws and ends in the catch, so a success code
                    // without a token still yields "".
                    var result = jResult.SelectToken("result");
                    return result.ToString();
                }
            }
            catch (Exception e)
            {
                AddSyncMainLog(UserID, "0", ErrorType.拉取Token错误, "南都人员拉取Token错误");
                new COSystemLib.Log.Logger().LogException($"南都人员拉取Token错误，发送:{ListURLIncludeParam};接收:{strResult};错误{e.Message}", new Exception("南都人员拉取"));
                return "";
            }
        }

        #region 拉取员工信息

        /// <summary>
        /// 拉取员工
        /// </summary>
        /// <param name="Token">Token</param>
        /// <param name="LastGetDateTime">上次拉取数据时间</param>
        /// <param name="NowGetDateTime">本次拉取数据时间</param>
        /// <param name="index">拉取索引</param>
        /// <returns></returns>
        private static ResultData GetUserList(string Token, string LastGetDateTime, string NowGetDateTime, int index)
        {
            var UserID = COSystemLib.Ado.SystemUsers.UserID.ToString();

            //拉取员工URL
            var ListURL = (new COSystemLib.Ado.SystemParamValue()).getParamValue("60200080", "3");
            
            // Sent as the "Syscode" request header next to the token.
            var SysCode = (new COSystemLib.Ado.SystemParamValue()).getParamValue("60200080", "4");

            //序列化Body
            string jsonBody = string.Empty;
            // Built by string concatenation, with index and pageSize sent as JSON strings. For
            // index 2000 the body is
            // {"startTime":"…","endTime":"…","index":"2000","pageSize":"1000"}.
            jsonBody = @"{""startTime"":""" + LastGetDateTime + @""",""endTime"":""" + NowGetDateTime + @""",""index"":""" + index + @""",""pageSize"":""" + 1000 + @"""}";

            //请求南都
            if (DeBugModel)
            {
                // The token is masked so it never reaches the debug log.
                new COSystemLib.Log.Logger().LogException($"{index}:开始拉取员工！ListURL:{ListURL};jsonBody:{jsonBody};SysCode:{SysCode};Token:******", new Exception("南都人员拉取"));
            }

            try
            {
                // Error-status bodies are returned too, so an HTTP error reaches deserialization
                // rather than the catch.
                var strResult = HttpPostWithHeader(ListURL, jsonBody, SysCode, Token);
                if (DeBugModel) new COSystemLib.Log.Logger().LogException($"拉取到！strResult:{strResult}", new System.Exception("南都人员拉取"));

                // The result may still carry code "500" or empty data; Sync checks both.
                return JsonConvert.DeserializeObject<ResultData>(strResult);
            }
            catch (Exception e)
            {
                // A network failure or unreadable JSON writes a 拉取员工信息错误 main row and returns
                // null, which Sync treats as a failed fetch.
                AddSyncMainLog(UserID, "0", ErrorType.拉取员工信息错误, "拉取员工信息错误");
                new COSystemLib.Log.Logger().LogException("拉取员工信息错误:" + e.Message, new System.Exception("南都人员拉取"));
                return null;
            }
        }

        #endregion

        #region 处理员工信息

        /// <summary>
        /// Checks one record in a fixed order and stops at the first failing check. Each failure
        /// writes a detail row whose type string names that check, from "1" for a missing name to
        /// "11" for a regular date after the leave date. Every record first gets a "-1" pending
        /// row. A record that passes every check goes to the stored procedure and gets a "-2" done
        /// row only if the procedure succeeds. Returns true only in that last case.
        /// </summary>
        private static bool ActionUserInfo(UserInfo userInfo,long MainID)
        {
            AddSyncDetailLog(MainID, "-1", $"员工({userInfo.staffName})信息待处理", JsonConvert.SerializeObject(userInfo));
            if (string.IsNullOrEmpty(userInfo.staffName))
            {
                AddSyncDetailLog(MainID, "1", $"员工({userInfo.staffName})姓名为空", JsonConvert.SerializeObject(userInfo));
                return false;
            }

            if (string.IsNullOrEmpty(userInfo.idCard))
            {
                AddSyncDetailLog(MainID, "2", $"员工({userInfo.staffName})身份证为空", JsonConvert.SerializeObject(userInfo));
                return false;
            }

            if (string.IsNullOrEmpty(userInfo.newWindowCode))
            {
                AddSyncDetailLog(MainID, "3", $"员工({userInfo.staffName})部门为空", JsonConvert.SerializeObject(userInfo));
                return false;
            }

            // The department code must match an existing DepartmentID. Single quotes are doubled
            // because the value is concatenated into the query filter.
            var department = new COSystemLib.Ado.SystemDepartment().Query(" And A.DepartmentID = '" + userInfo.newWindowCode.Replace("'", "''") + "'");
            if(department == null || department.Rows.Count == 0)
            {
                AddSyncDetailLog(MainID, "4", $"员工({userInfo.staffName})部门不存在", JsonConvert.SerializeObject(userInfo));
                return false;
            }

            // These dates are optional: an empty string passes. A non-empty string that converts
            // to DateTime.MinValue or DateTime.MaxValue is rejected as badly formatted.
            var Birthday = PublicFuction.CNullToDate(userInfo.birthday);
            if (!string.IsNullOrEmpty(userInfo.birthday))
            {
                if (Birthday == DateTime.MinValue || Birthday == DateTime.MaxValue)
                {
                    AddSyncDetailLog(MainID, "5", $"员工({userInfo.staffName})生日格式不正确", JsonConvert.SerializeObject(userInfo));
                    return false;
                }
            }
            var JoinDate = PublicFuction.CNullToDate(userInfo.joinDate);
            if (!string.IsNullOrEmpty(userInfo.joinDate))
            {
                if (JoinDate == DateTime.MinValue || JoinDate == DateTime.MaxValue)
                {
                    AddSyncDetailLog(MainID, "6", $"员工({userInfo.staffName})入职日期格式不正确", JsonConvert.SerializeObject(userInfo));
                    return false;
                }
            }
            var RegularTime = PublicFuction.CNullToDate(userInfo.regularTime);
            if (!string.IsNullOrEmpty(userInfo.regularTime))
            {
                if (RegularTime == DateTime.MinValue || RegularTime == DateTime.MaxValue)
                {
                    AddSyncDetailLog(MainID, "7", $"员工({userInfo.staffName})转正日期格式不正确", JsonConvert.SerializeObject(userInfo));
                    return false;
                }
            }
            var LeaveOfficeDate = PublicFuction.CNullToDate(userInfo.leaveOfficeDate);
            if (!string.IsNullOrEmpty(userInfo.leaveOfficeDate))
            {
                if (LeaveOfficeDate == DateTime.MinValue || LeaveOfficeDate == DateTime.MaxValue)
                {
                    AddSyncDetailLog(MainID, "8", $"员工({userInfo.staffName})离职日期格式不正确", JsonConvert.SerializeObject(userInfo));
                    return false;
                }
            }

            // The ordering checks compare the converted values even when the source string was
            // empty, so their outcome for a missing date depends on what CNullToDate returns.
            if(JoinDate > RegularTime)
            {
                AddSyncDetailLog(MainID, "9", $"员工({userInfo.staffName})入职日期不能迟于转正日期", JsonConvert.SerializeObject(userInfo));
                return false;
            }

            if(JoinDate > LeaveOfficeDate)
            {
                AddSyncDetailLog(MainID, "10", $"员工({userInfo.staffName})入职日期不能迟于离职日期", JsonConvert.SerializeObject(userInfo));
                return false;
            }

            if (RegularTime > LeaveOfficeDate)
            {
                AddSyncDetailLog(MainID, "11", $"员工({userInfo.staffName})转正日期不能迟于离职日期", JsonConvert.SerializeObject(userInfo));
                return false;
            }

            // Parameter names differ from the fields they carry: the ID card goes in @PostTitle,
            // the employee code in @CertificateName and the leave date in @Children. The procedure
            // reads these names, so keep the mapping. Dates are passed as the original strings,
            // not the converted values.
            var parameters = new COSystemLib.Base.ParameterList();
            parameters.addParameter("@UserName", System.Data.SqlDbType.VarChar, 50, userInfo.staffName);//姓名
            parameters.addParameter("@PostTitle", System.Data.SqlDbType.VarChar, 50, userInfo.idCard);//身份证
            parameters.addParameter("@CertificateName", System.Data.SqlDbType.VarChar, 50, userInfo.baseCode);//员工编码
            parameters.addParameter("@Birthday", System.Data.SqlDbType.VarChar, 20, userInfo.birthday);//生日
            parameters.addParameter("@Workdate", System.Data.SqlDbType.VarChar, 20, userInfo.joinDate);//入职日期
            parameters.addParameter("@beginWorkDate", System.Data.SqlDbType.VarChar, 20, userInfo.regularTime);//转正日期
            parameters.addParameter("@Children", System.Data.SqlDbType.VarChar, 20, userInfo.leaveOfficeDate);//离职日期
            parameters.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 50, userInfo.mobilePhone);//手机号
            parameters.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 50, userInfo.newWindowCode);//部门
            parameters.addParameter("@StaffStatus", System.Data.SqlDbType.VarChar, 50, userInfo.staffStatus);//员工状态
            COSystemLib.Base.ReturnCode result = COSystemLib.DataSource.RunProc("Proc_System_MelnoNorUsersSync", parameters);

            // A negative Code counts as failure; its message and summary go into a detail row of
            // type "0".
            if(result.Code < 0)
            {
                AddSyncDetailLog(MainID, "0", $"员工({userInfo.staffName})信息处理错误：{result.Message}{result.Summary}", JsonConvert.SerializeObject(userInfo));
                return false;
            }

            AddSyncDetailLog(MainID, "-2", $"员工({userInfo.staffName})信息处理完成", JsonConvert.SerializeObject(userInfo));
            return true;
        }

        #endregion

        #endregion

        /// <summary>
        /// 新增拉取主日志
        /// </summary>
        /// <param name="RunType"></param>
        /// <param name="ErrorType"></param>
        /// <param name="RunMessage"></param>
        private static Int64 AddSyncMainLog(string OpreatorID, string RunType,ErrorType ErrorType, string RunMessage)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // The insert and SELECT @@IDENTITY run in one batch, so the first cell of the result
            // is the new row's ID. That ID becomes LogID for detail rows and the key for
            // UpdateSyncMainLog.
            string strSQL = $@"Insert into System_Users_Sync_Log(OpreatorID,RunType,ErrorType,RunMessage) values('{OpreatorID}','{RunType}','{(int)ErrorType}','{RunMessage}') ;select @@IDENTITY as MainID";
            COSystemLib.DataSource.Query(strSQL, null, dt);
                                    
            return COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }

        /// <summary>
        /// 新增拉取详情日志
        /// </summary>
        private static void AddSyncDetailLog(Int64 MainID,string ErrorType, string ErrorMessage, string Info)
        {
            // Both text values have single quotes doubled before being concatenated; Info holds
            // the record serialized as JSON.
            string strSQL = $@"Insert into System_Users_Sync_Log_Detail(LogID,ErrorType,ErrorMessage,Info) values('{MainID}','{ErrorType}','{ErrorMessage?.Replace("'", "''")}','{Info?.Replace("'", "''")}') ";

            COSystemLib.DataSource.Query(strSQL, null, new System.Data.DataTable());
        }

        /// <summary>
        /// 修改主日志
        /// </summary>
        /// <param name="MainID"></param>
        /// <param name="RunType"></param>
        /// <param name="RunMessage"></param>
        private static void UpdateSyncMainLog(Int64 MainID, int RunType, string RunMessage)
        {
            // Sync passes RunType 1 or 0, and the row is matched by the ID that AddSyncMainLog
            // returned.
            string strSQL = $@"Update System_Users_Sync_Log Set RunType = {RunType} ,RunMessage = '{RunMessage}' Where ID ='{MainID}' ";

            COSystemLib.DataSource.Query(strSQL, null, new System.Data.DataTable());
        }

        /// <summary>
        /// HttpPost
        /// </summary>
        /// <param name="visitUrl"></param>
        /// <param name="jsonvisit"></param>
        /// <returns></returns>
        private static string HttpPostWithHeader(string visitUrl, string jsonvisit, string Syscode,string Token)
        {
            //设置https验证方式
            HttpWebRequest hr = null;
            // This replaces the process-wide callback on every call. CheckValidationResult accepts
            // a certificate only when no SSL policy errors are reported.
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
            Uri uri = new Uri(visitUrl);
            if (uri.ToString().StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                //以下代码设置安全协议，解决The request was aborted: Could not create SSL/TLS secure channel.错误
                hr = WebRequest.Create(uri) as HttpWebRequest;
                // HTTPS requests use HTTP/1.0 without keep-alive. The next line sets the
                // process-wide protocol set to TLS 1.0, 1.1 and 1.2, which affects every later
                // connection in the process.
                hr.ProtocolVersion = HttpVersion.Version10;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                hr.KeepAlive = false;
            }
            else
            {
                hr = (HttpWebRequest)WebRequest.Create(uri);
            }
            hr.ContentType = "application/json";
            hr.Method = "POST";
            hr.Headers.Add("Syscode", Syscode);
            // The token is sent as the raw Authorization header value, with no scheme prefix.
            hr.Headers.Add("Authorization", Token);
            using (Stream stream = hr.GetRequestStream())
            {
                //序列化Json转化为字节数组
                byte[] data = System.Text.Encoding.UTF8.GetBytes(jsonvisit);
                stream.Write(data, 0, data.Length);
            }
            string result = string.Empty;
            System.Net.WebResponse hp;
            try
            {
                hp = hr.GetResponse();
            }
            catch (WebException ex)
            {
                // An error status still has a response, and it is read below so the caller gets
                // the error body. With no response at all, such as on a connection failure,
                // ex.Response is null and the next read throws; GetUserList catches that.
                hp = (HttpWebResponse)ex.Response;
            }
            using (var sr = new StreamReader(hp.GetResponseStream(), System.Text.Encoding.UTF8))
            {
                result = sr.ReadToEnd();
            }
            return result;
        }

        /// <summary>
        /// Callback for certificate checks; it returns true only when SslPolicyErrors is None.
        /// </summary>
        private static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        #region 实体类
        /// <summary>
        /// Shape of the employee list reply. Sync reads only code, message and data; timestamp and
        /// executeTime are only deserialized.
        /// </summary>
        private class ResultData
        {
            public string code { get; set; }
            public string message { get; set; }
            public UserInfo[] data { get; set; }
            public string timestamp { get; set; }
            public string executeTime { get; set; }
        }

        /// <summary>
        /// One employee record as deserialized from the reply and serialized again into each detail
        /// row's Info.
        /// </summary>
        public class UserInfo
        {
            public string staffName { get; set; }//员工名称

            public string baseCode { get; set; }//员工编号

            public string idCard { get; set; }//员工身份证号

            public string birthday { get; set; }//员工生日
            public string joinDate { get; set; }//员工入职时间
            public string regularTime { get; set; }//员工转正时间
            public string leaveOfficeDate { get; set; }//员工离职时间   

            public string mobilePhone { get; set; }//手机号

            /// <summary>
            /// 人力平台中心ID
            /// </summary>
            public string newWindowCode { get; set; }//员工归属主体

            public string staffStatus { get; set; }//员工状态
       
        }
        #endregion


        //ErrorType = 1 南都同步未开启
        //ErrorType = 2 拉取Token方法，从南都返回为空
        //ErrorType = 3 拉取Token方法，从南都获取到的code不是200
        //ErrorType = 4 拉取Token方法SystemHTTP错误
        //ErrorType = 5 拉取Token方法，返回的Token是空
        //ErrorType = 6 拉取员工
        //ErrorType = 7 拉取员工SystemHTTP错误
        //ErrorType = 8 从南都获取到了员工信息
        enum ErrorType
        {
            /// <summary>
            /// Values start at 1 and go up by one in declaration order. They are stored as integers
            /// in the main log's ErrorType column, so inserting or reordering members changes what
            /// existing rows mean.
            /// </summary>
            同步未开启 = 1,
            拉取Token返回为空,
            拉取Token失败,
            拉取Token错误,
            Token为空,
            拉取员工失败,
            拉取员工信息错误,
            进入同步,
        }

    }
}
