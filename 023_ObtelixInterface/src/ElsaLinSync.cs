/*
 * Pushes department, position, user, user-append and user-track rows from the local database to a
 * remote JSON-over-HTTP service, and can pull back user records to fill in EHRID. SyncMainData is
 * the entry point: it checks an on/off parameter, then, under a process-wide lock, logs in to
 * obtain an access token and runs the five push steps in a fixed order. Each push step reads its
 * own start-time parameter, runs a stored procedure for changed rows, wraps each row in a
 * HEAD/BODY envelope, posts it, and on a CODE of "1" records the row's key in a sync table. At the
 * end, each push step stores the time captured at its own start as the next start time. The static
 * ACCESSTOKEN is the shared state: GetAccessToken and its timer wrapper write it, and the envelope
 * builders, the pull request and MaskSecret read it.
 */
using System;
using System.Linq;
using System.Data;
using COSystemLib;
using COSystemLib.Log;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Timers;
using Newtonsoft.Json.Linq;
using Obtelix.DataAccess.Oracle;

namespace Obtelix.Interface
{
    public class ElsaLinSync
    {
        #region 成员变量
        /// <summary>
        /// One logger shared by every static method; successes, failures and informational messages
        /// all go through LogException, each paired with a new Exception that carries only a label.
        /// </summary>
        private static readonly ILogger logger_Err = new Logger();
        /// <summary>
        /// These static readonly values are read once, when the type is first used, from items 2 to
        /// 6 of the same parameter group that holds the on/off switch (item 1) and the start times
        /// (items 11 to 16). A change to these items takes effect only after the process restarts.
        /// </summary>
        static readonly string srvActionOneURL = new SystemParamValue().getParamValue("60200067", "2");
        static readonly string channelID = new SystemParamValue().getParamValue("60200067", "3");
        static readonly string atoken = new SystemParamValue().getParamValue("60200067", "4");
        static readonly string srvGetTokenURL = new SystemParamValue().getParamValue("60200067", "5");
        static readonly string srvGetUserInfoURL = new SystemParamValue().getParamValue("60200067", "6");
        /// <summary>
        /// Starts empty and is replaced only when GetAccessToken gets a CODE of "1". Every envelope
        /// header, the pull request and MaskSecret read whatever value is current at that moment.
        /// </summary>
        static string ACCESSTOKEN = string.Empty;
        /// <summary>
        /// Only SyncMainData takes this lock, so two overlapping calls run one after another rather
        /// than interleaving their posts and start-time updates.
        /// </summary>
        static readonly object _lock = new object();
        #endregion
        #region 成员方法
        /// <summary>
        /// 主数据推送
        /// </summary>
        public static bool SyncMainData()
        {
            // The switch is read on every call rather than cached in a static field, so turning it
            // off stops the next run without a restart; any value other than "1" returns false
            // before the lock is taken.
            string switch1 = new SystemParamValue().getParamValue("60200067", "1");
            if (switch1 != "1") return false;
            lock (_lock)
            {
                try
                {
                    // The token must be fetched first because every push step copies ACCESSTOKEN
                    // into the header of each request it builds; the five push steps then run in
                    // this order on the same thread.
                    GetAccessToken();
                    syncOrg();
                    syncPosition();
                    syncUserInfo();
                    syncUserAppend();
                    syncUserTrack();
                }
                catch (Exception as1)
                {
                    // Only exceptions that escape a step reach this handler; the steps catch and
                    // log their own errors internally. Reaching it skips the remaining steps and
                    // makes the method return false.
                    logger_Err.LogException("远达朗新推送失败,错误信息" + as1.ToString(), as1);
                    return false;
                }
            }
            // True means no exception escaped the steps, not that every row was accepted; each
            // step logs its per-row outcomes itself.
            return true;
        }

        /// <summary>
        /// 获取TOKEN
        /// </summary>
        public static void GetAccessToken()
        {
            try
            {
                // This is a process-wide ServicePointManager setting; with it off, POST requests
                // send the body at once instead of waiting for an HTTP 100 Continue reply.
                System.Net.ServicePointManager.Expect100Continue = false;    //设置为false  


                string postUrl = srvGetTokenURL;
                // The login body is built by string concatenation, e.g.
                // {"ID":"<channel>","ATOKEN":"<token>"}; the token value is masked before this
                // string reaches the log.
                string Info = "{\"ID\":\"" + channelID + "\",\"ATOKEN\":\"" + atoken + "\"}";

                string jsonResult = DoHttpPost.DoPostJson(Info, postUrl);

                try
                {
                    // The login reply must be a JSON object with a CODE field. If CODE is missing,
                    // SelectToken returns null, the ToString call throws, and the inner catch logs
                    // the exchange as a parse failure.
                    JObject jo = JObject.Parse(jsonResult);
                    JToken CODE = jo.SelectToken("CODE");
                    if (CODE.ToString().ToLower() == "1")
                    {
                        // The token is the CONTENT field as text; on any non-"1" code the previous
                        // ACCESSTOKEN value is kept.
                        ACCESSTOKEN = jo.SelectToken("CONTENT").ToString();
                        // The raw reply contains the new token, so it goes through MaskSecret,
                        // which now sees the updated ACCESSTOKEN and replaces it with ***.
                        logger_Err.LogException("远达朗新推送登录成功，返回信息" + MaskSecret(jsonResult), new Exception("远达朗新推送登录"));
                    }
                    else
                    {
                        logger_Err.LogException("远达朗新推送登录失败!，返回信息" + MaskSecret(jsonResult), new Exception("远达朗新推送登录"));
                    }
                }
                catch
                {
                    logger_Err.LogException("远达朗新推送部门返回解析失败，发送信息：" + MaskSecret(Info) + "返回信息" + MaskSecret(jsonResult), new Exception("远达朗新推送登录"));
                }
            }
            catch (Exception ex)
            {
                // The outer handler covers failures of the HTTP call itself; only the exception
                // text is logged, and the method returns without changing ACCESSTOKEN.
                logger_Err.LogException("远达朗新推送登录错误，错误信息" + ex.ToString(), new Exception("远达朗新推送登录"));
            }
        }


        public static bool syncOrg()
        {
            // The run's start time is captured before the query. Example: if item 11 holds
            // 09:55:00 and the run starts at 10:00:00, the procedure is called with 09:55:00 and
            // item 11 is set to 10:00:00 at the end.
            string LastUpdateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Item 11 is this step's start time and is passed to the procedure as @LastUpdateTime.
            string beginSyncTime = new SystemParamValue().getParamValue("60200067", "11");
            string Info = string.Empty;
            string jsonBody = string.Empty;
            string postUrl = string.Empty;
            string result = string.Empty;
            try
            {
                DataTable dt = new DataTable();
                ParameterList pl = new ParameterList();
                pl.addParameter("@LastUpdateTime", beginSyncTime);
                DataSource.RunProc("Proc_System_GetElsaLinOrgForLangXin", pl, dt);
                // With no rows to send, the start time is advanced and the method returns before
                // any HTTP call is made.
                if (dt.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200067, 11, LastUpdateTime);
                    return true;
                }
                bool isSend = true;
                foreach (DataRow dr in dt.Rows)
                {
                    string departmentID = dr["DepartmentID"].ToString();
                    postUrl = srvActionOneURL;
                    // An empty column name is passed to the row builder, so DepartmentID itself
                    // goes into the payload along with every other column; the other steps drop
                    // their key column instead.
                    jsonBody = GetParamJsonOne(dr, "");

                    // Two-step build: the row becomes a "DATA": [...] fragment, and the string
                    // overload of GetParamJsonOne wraps it as
                    // {"HEAD":{...},"BODY":{"TABLENAME":"FF_B01","DATA":[...]}}.
                    Info = GetParamJsonOne(jsonBody, "FF_B01");

                    result = string.Empty;
                    // A failed post is logged per row and does not end the loop, so later rows are
                    // still sent.
                    try
                    {
                        result = DoHttpPost.DoPostJson(Info, postUrl);
                    }
                    catch (Exception ex)
                    {
                        logger_Err.LogException("远达朗新推送部门失败，发送信息：" + MaskSecret(Info) + "返回信息" + result + "，错误信息" + ex.ToString(), new Exception("远达朗新推送部门"));
                        isSend = false;
                    }

                    // Every exchange is logged whether or not it succeeded; the request goes
                    // through MaskSecret because its header carries ACCESSTOKEN.
                    logger_Err.LogException("远达朗新推送部门，发送信息：" + MaskSecret(Info) + "返回信息：" + result, new Exception("远达朗新推送部门"));
                    if (isSend && string.IsNullOrEmpty(result))
                    {
                        logger_Err.LogException("远达朗新推送部门返回为空!", new Exception("远达朗新推送部门"));
                        isSend = false;
                    }

                    if (isSend)
                    {
                        try
                        {
                            JObject jo = JObject.Parse(result);
                            JToken CODE = jo.SelectToken("CODE");
                            // Only a reply whose CODE reads "1" leads to a record in
                            // System_Department_Sync; any other code is only logged.
                            if (CODE.ToString().ToLower() == "1")
                            {
                                ParameterList sqlParams = new ParameterList();
                                sqlParams.addParameter("@DepartmentID", departmentID);
                                string sql = "Insert into System_Department_Sync(DepartmentID) values(@DepartmentID)";
                                // An exception thrown by this insert is also caught by the catch
                                // below and logged under the parse-failure message.
                                DataSource.Execute(sql, sqlParams);
                                logger_Err.LogException("远达朗新推送部门成功!sql=" + sql + ",DepartmentID=" + departmentID, new Exception("远达朗新推送部门"));
                            }
                            else
                            {
                                logger_Err.LogException("远达朗新推送部门失败!", new Exception("远达朗新推送部门"));
                            }
                        }
                        catch
                        {
                            logger_Err.LogException("远达朗新推送部门返回解析失败，发送信息：" + MaskSecret(Info) + "返回信息" + result.ToString(), new Exception("远达朗新推送部门"));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors from the procedure call or from reading rows end the loop here; only the
                // message text is logged, and execution continues to the start-time update below.
                logger_Err.LogException("远达朗新推送部门出错,错误信息:" + ex.Message, new Exception("远达朗新推送部门"));
            }
            // Item 11 is set to the time captured at entry on both the normal path and after the
            // outer catch.
            new SystemParamValue().SetParamValue(60200067, 11, LastUpdateTime);
            return true;
        }


        public static bool syncPosition()
        {
            string LastUpdateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Item 12 is the position step's start time; the flow mirrors syncOrg with its own
            // procedure, table name and sync table.
            string beginSyncTime = new SystemParamValue().getParamValue("60200067", "12");
            string Info = string.Empty;
            string jsonBody = string.Empty;
            string postUrl = string.Empty;
            string result = string.Empty;
            try
            {
                DataTable dt = new DataTable();
                ParameterList pl = new ParameterList();
                pl.addParameter("@LastUpdateTime", beginSyncTime);
                DataSource.RunProc("Proc_System_GetElsaLinPositionForLangXin", pl, dt);
                if (dt.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200067, 12, LastUpdateTime);
                    return true;
                }
                bool isSend = true;
                foreach (DataRow dr in dt.Rows)
                {
                    string ParamvalueID = dr["ParamvalueID"].ToString();
                    postUrl = srvActionOneURL;
                    // ParamvalueID is kept for the sync record but excluded from the payload (the
                    // match is case-insensitive).
                    jsonBody = GetParamJsonOne(dr,"ParamvalueID");

                    // FF_BM_GW is the table name written into BODY.TABLENAME for position rows.
                    Info = GetParamJsonOne(jsonBody, "FF_BM_GW");

                    result = string.Empty;
                    try
                    {
                        result = DoHttpPost.DoPostJson(Info, postUrl);
                    }
                    catch (Exception ex)
                    {
                        logger_Err.LogException("远达朗新推送职位失败，发送信息：" + MaskSecret(Info) + "返回信息" + ex.ToString(), new Exception("远达朗新推送职位"));
                        isSend = false;
                    }

                    logger_Err.LogException("远达朗新推送职位，发送信息：" + MaskSecret(Info) + "返回信息：" + result, new Exception("远达朗新推送职位"));
                    // An empty or null reply is logged and the row is not recorded in the sync
                    // table.
                    if (string.IsNullOrEmpty(result))
                    {
                        logger_Err.LogException("远达朗新推送返回为空!", new Exception("远达朗新推送职位"));
                        isSend = false;
                    }
                    if (isSend)
                    {
                        try
                        {
                            JObject jo = JObject.Parse(result);
                            JToken CODE = jo.SelectToken("CODE");
                            if (CODE.ToString().ToLower() == "1")
                            {
                                ParameterList sqlParams = new ParameterList();
                                sqlParams.addParameter("@ParamvalueID", ParamvalueID);
                                // The ParamTypeID value is written as a literal, and only
                                // ParamvalueID comes from the row.
                                string sql = "Insert Into System_ParamValue_Sync(ParamTypeID,ParamvalueID) Values('10400501',@ParamvalueID )";
                                DataSource.Execute(sql, sqlParams);
                                logger_Err.LogException("远达朗新推送职位成功!sql=" + sql + ",ParamvalueID=" + ParamvalueID, new Exception("远达朗新推送职位"));
                            }
                            else
                            {
                                logger_Err.LogException("远达朗新推送职位失败!", new Exception("远达朗新推送职位"));
                            }
                        }
                        catch
                        {
                            logger_Err.LogException("远达朗新推送职位返回解析失败，发送信息：" + MaskSecret(Info) + "返回信息" + result.ToString(), new Exception("远达朗新推送职位"));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                logger_Err.LogException("远达朗新推送部门出错,错误信息:" + ex.Message, new Exception("远达朗新推送职位"));
            }
            // Item 12 is set to this run's start time on both paths, as in the other steps.
            new SystemParamValue().SetParamValue(60200067, 12, LastUpdateTime);
            return true;
        }


        public static bool syncUserInfo()
        {
            string LastUpdateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Item 13 is the user step's start time; rows come from the user procedure and are
            // posted under table name FF_A01.
            string beginSyncTime = new SystemParamValue().getParamValue("60200067", "13");
            string Info = string.Empty;
            string jsonBody = string.Empty;
            string postUrl = string.Empty;
            string result = string.Empty;
            try
            {
                DataTable dt = new DataTable();
                ParameterList pl = new ParameterList();
                pl.addParameter("@LastUpdateTime", beginSyncTime);
                DataSource.RunProc("Proc_System_GetElsaLinUserForLangXin", pl, dt);
                if (dt.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200067, 13, LastUpdateTime);
                    return true;
                }
                bool isSend = true;
                foreach (DataRow dr in dt.Rows)
                {
                    string UserID = dr["UserID"].ToString();
                    postUrl = srvActionOneURL;
                    // The UserID column is left out of the payload, but its value is still what
                    // gets recorded in System_Users_Sync on success.
                    jsonBody = GetParamJsonOne(dr, "UserID");

                    Info = GetParamJsonOne(jsonBody, "FF_A01");

                    result = string.Empty;
                    try
                    {
                        result = DoHttpPost.DoPostJson(Info, postUrl);
                    }
                    catch (Exception ex)
                    {
                        logger_Err.LogException("远达朗新推送人员失败，发送信息：" + MaskSecret(Info) + "返回信息" + ex.ToString(), new Exception("远达朗新推送人员"));
                        isSend = false;
                    }

                    logger_Err.LogException("远达朗新推送人员，发送信息：" + MaskSecret(Info) + "返回信息：" + result, new Exception("远达朗新推送人员"));
                    if (isSend && string.IsNullOrEmpty(result))
                    {
                        logger_Err.LogException("远达朗新推送返回为空!", new Exception("远达朗新推送人员"));
                        isSend = false;
                    }
                    if (isSend)
                    {
                        try
                        {
                            JObject jo = JObject.Parse(result);
                            JToken CODE = jo.SelectToken("CODE");
                            if (CODE.ToString().ToLower() == "1")
                            {
                                ParameterList sqlParams = new ParameterList();
                                sqlParams.addParameter("@UserID", UserID);
                                // One insert per accepted user; the same UserID is recorded again
                                // each time that user is sent and accepted.
                                string sql = "Insert into System_Users_Sync(UserID) values(@UserID)";
                                DataSource.Execute(sql, sqlParams);
                                logger_Err.LogException("远达朗新推送人员成功!sql=" + sql + ",UserID=" + UserID, new Exception("远达朗新推送人员"));
                            }
                            else
                            {
                                logger_Err.LogException("远达朗新推送人员失败!", new Exception("远达朗新推送人员"));
                            }
                        }
                        catch
                        {
                            logger_Err.LogException("远达朗新推送人员返回解析失败，发送信息：" + MaskSecret(Info) + "返回信息" + result.ToString(), new Exception("远达朗新推送人员"));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                logger_Err.LogException("远达朗新推送人员出错,错误信息:" + ex.Message, new Exception("远达朗新推送人员"));
            }
            // Item 13 is set to the time captured at entry.
            new SystemParamValue().SetParamValue(60200067, 13, LastUpdateTime);
            return true;
        }
        /// <summary>
        /// Pulls user records from a separate endpoint and writes each returned A0188 value into
        /// System_Users.EHRID. It is not among the steps that SyncMainData runs.
        /// </summary>
        public static void GetSyncUserA0188()
        {
            string LastUpdateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Item 16 decides between a full and an incremental pull; unlike the push steps, this
            // method reads item 16 but never writes it.
            string beginSyncTime = new SystemParamValue().getParamValue("60200067", "16");
            string Info = string.Empty;
            string JsonParam = string.Empty;
            string postUrl = string.Empty;
            string result = string.Empty;
            try
            {
                postUrl = srvGetUserInfoURL;
                string Condition_A0_Where = "";
                // With no stored start time, a FULL request is sent; otherwise an INCREMENT
                // request covers the range from item 16 to the time captured at entry. Example:
                // STARTDATE "2000-01-01 00:00:00", ENDDATE equal to the current time.
                if (string.IsNullOrEmpty(beginSyncTime))
                {
                    Condition_A0_Where = "\"ID\":\"" + channelID + "\",\"ACCESSTOKEN\":\"" + ACCESSTOKEN + "\",\"TABLENAME\":\"A01\",\"DATATYPE\":\"FULL\"";
                }
                else
                {
                    Condition_A0_Where = "\"ID\":\"" + channelID + "\",\"ACCESSTOKEN\":\"" + ACCESSTOKEN + "\",\"TABLENAME\":\"A01\",\"DATATYPE\":\"INCREMENT\",\"STARTDATE\":\"" + beginSyncTime + "\",\"ENDDATE\":\"" + LastUpdateTime + "\"";
                }
                // The key/value fragment built above is wrapped in braces to form the request
                // object; it uses whatever ACCESSTOKEN is current at this point.
                Info = "{" + Condition_A0_Where + "}";
                try
                {
                    result = DoHttpPost.DoPostJson(Info, postUrl);
                }
                catch (Exception ex)
                {
                    logger_Err.LogException("远达朗新更新人员A0188失败，发送信息：" + MaskSecret(Info) + "返回信息" + ex.ToString(), new Exception("远达朗新更新人员A0188"));
                    // If the request fails, the method returns at once and no rows are updated.
                    return;
                }
                try
                {
                    // A row is matched on three columns together (UserName, CertificateName and
                    // PostTitle), so it is updated only when all three equal the returned values.
                    string sql = "Update System_Users Set EHRID=@EHRID Where UserName=@UserName And CertificateName=@CertificateName And PostTitle=@PostTitle";
                    int updateCount = 0;
                    JObject jo = JObject.Parse(result);
                    JToken CODE = jo.SelectToken("CODE");
                    if (CODE.ToString().ToLower() == "1")
                    {
                        #region
                        // DATAS is cast to JArray. If it is missing or not an array, the cast or
                        // the loop throws into the catch below, and the failure is logged as a
                        // parse failure.
                        JArray jsonArray = (JArray)jo.SelectToken("DATAS");
                        foreach (JObject jd in jsonArray)
                        {
                            // If a field is absent, the indexer returns null, ToString throws, and
                            // the remaining items are skipped via the catch below.
                            string StrA0101 = jd["A0101"].ToString();
                            string StrA0190 = jd["A0190"].ToString();
                            string StrA0177 = jd["A0177"].ToString();
                            string StrA0188 = jd["A0188"].ToString();
                            ParameterList sqlParams = new ParameterList();
                            sqlParams.addParameter("@EHRID", StrA0188);
                            sqlParams.addParameter("@UserName", StrA0101);
                            sqlParams.addParameter("@CertificateName", StrA0190);
                            sqlParams.addParameter("@PostTitle", StrA0177);
                            DataSource.Execute(sql, sqlParams);
                            // This counts update statements executed, not rows actually changed;
                            // an item that matches no user still adds one.
                            updateCount++;
                        }
                        #endregion
                        // Nothing is logged for a successful reply with an empty DATAS array.
                        if (updateCount > 0)
                        {
                            logger_Err.LogException("远达朗新更新人员A0188成功!sql=" + sql + ",count=" + updateCount, new Exception("远达朗新更新人员A0188"));
                        }
                    }
                    else
                    {
                        logger_Err.LogException("远达朗新更新人员A0188失败!", new Exception("远达朗新更新人员A0188"));
                    }
                }
                catch
                {
                    logger_Err.LogException("远达朗新更新人员A0188返回解析失败，发送信息：" + MaskSecret(Info) + "返回信息" + result.ToString(), new Exception("远达朗新更新人员A0188"));
                }
            }
            catch (Exception ex)
            {
                logger_Err.LogException("远达朗新推送人员出错,错误信息:" + ex.Message, new Exception("远达朗新推送人员"));
            }


        }
        public static bool syncUserAppend()
        {
            string LastUpdateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Item 14 is the start time for this step; its procedure returns one DataSet with five
            // result sets, handled in the order work history, education, family, salary,
            // appointment.
            string beginSyncTime = new SystemParamValue().getParamValue("60200067", "14");
            string Info = string.Empty;
            string jsonBody = string.Empty;
            string postUrl = string.Empty;
            string result = string.Empty;
            try
            {
                DataSet ds = new DataSet();
                ParameterList pl = new ParameterList();
                pl.addParameter("@LastUpdateTime", beginSyncTime);
                DataSource.RunProc("Proc_System_GetElsaLinUserAppendForLangXin", pl, ds);
                // All five tables must exist. If the procedure returns fewer result sets, indexing
                // throws and the outer catch logs it.
                if (ds.Tables[0].Rows.Count == 0 && ds.Tables[1].Rows.Count == 0
                    && ds.Tables[2].Rows.Count == 0 && ds.Tables[3].Rows.Count == 0
                    && ds.Tables[4].Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200067, 14, LastUpdateTime);
                    return true;
                }
                bool isSend = true;

                #region 工作经历
                // Table 0 rows are posted under A89 and recorded with AppendType 'WorkExp'; each
                // later region uses its own table name and AppendType.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // The ID column supplies the sync key and is removed from the payload by the
                    // builder call below.
                    string append = dr["ID"].ToString();
                    postUrl = srvActionOneURL;
                    jsonBody = GetParamJsonOne(dr, "ID");

                    Info = GetParamJsonOne(jsonBody, "A89");

                    result = string.Empty;
                    try
                    {
                        result = DoHttpPost.DoPostJson(Info, postUrl);
                    }
                    catch (Exception ex)
                    {
                        logger_Err.LogException("远达朗新推送人员附加信息失败，发送信息：" + MaskSecret(Info) + "返回信息" + ex.ToString(), new Exception("远达朗新推送人员附加信息:工作经历"));
                        isSend = false;
                    }

                    logger_Err.LogException("远达朗新推送人员附加信息，发送信息：" + MaskSecret(Info) + "返回信息：" + result, new Exception("远达朗新推送人员附加信息:工作经历"));
                    if (isSend && string.IsNullOrEmpty(result))
                    {
                        logger_Err.LogException("远达朗新推送附加信息返回为空!", new Exception("远达朗新推送人员附加信息:工作经历"));
                        isSend = false;
                    }
                    if (isSend)
                    {
                        try
                        {
                            JObject jo = JObject.Parse(result);
                            JToken CODE = jo.SelectToken("CODE");
                            if (CODE.ToString().ToLower() == "1")
                            {
                                ParameterList sqlParams = new ParameterList();
                                sqlParams.addParameter("@AppendID", append);
                                string sql = "Insert System_UsersAppend_Sync(AppendID,AppendType) Values(@AppendID,'WorkExp')";
                                DataSource.Execute(sql, sqlParams);
                                logger_Err.LogException("远达朗新推送人员附加信息成功!sql=" + sql + ",AppendID=" + append, new Exception("远达朗新推送人员附加信息:工作经历"));
                            }
                            else
                            {
                                logger_Err.LogException("远达朗新推送人员附加信息失败!", new Exception("远达朗新推送人员附加信息:工作经历"));
                            }
                        }
                        catch
                        {
                            logger_Err.LogException("远达朗新推送人员附加信息返回解析失败，发送信息：" + MaskSecret(Info) + "返回信息" + result.ToString(), new Exception("远达朗新推送人员附加信息:工作经历"));
                        }
                    }

                }
                #endregion
                #region 教育经历
                // isSend is set back to true before each table's loop, so the state left by the
                // previous table does not carry over.
                isSend = true;
                foreach (DataRow dr in ds.Tables[1].Rows)
                {
                    string append = dr["ID"].ToString();
                    postUrl = srvActionOneURL;
                    jsonBody = GetParamJsonOne(dr, "ID");

                    Info = GetParamJsonOne(jsonBody, "A82");

                    // Unlike the first loop, result is not cleared before this post, so a failed
                    // post leaves the previous row's reply in result for the log line below.
                    try
                    {
                        result = DoHttpPost.DoPostJson(Info, postUrl);
                    }
                    catch (Exception ex)
                    {
                        logger_Err.LogException("远达朗新推送人员附加信息失败，发送信息：" + MaskSecret(Info) + "返回信息" + ex.ToString(), new Exception("远达朗新推送人员附加信息:教育经历"));
                        isSend = false;
                    }

                    logger_Err.LogException("远达朗新推送人员附加信息，发送信息：" + MaskSecret(Info) + "返回信息：" + result, new Exception("远达朗新推送人员附加信息:教育经历"));
                    if (isSend && string.IsNullOrEmpty(result))
                    {
                        logger_Err.LogException("远达朗新推送附加信息返回为空!", new Exception("远达朗新推送人员附加信息:教育经历"));
                        isSend = false;
                    }
                    if (isSend)
                    {
                        try
                        {
                            JObject jo = JObject.Parse(result);
                            JToken CODE = jo.SelectToken("CODE");
                            if (CODE.ToString().ToLower() == "1")
                            {
                                ParameterList sqlParams = new ParameterList();
                                sqlParams.addParameter("@AppendID", append);
                                string sql = "Insert System_UsersAppend_Sync(AppendID,AppendType) Values(@AppendID,'EduExp')";
                                DataSource.Execute(sql, sqlParams);
                                logger_Err.LogException("远达朗新推送人员附加信息成功!sql=" + sql + ",AppendID=" + append, new Exception("远达朗新推送人员附加信息:教育经历"));
                            }
                            else
                            {
                                logger_Err.LogException("远达朗新推送人员附加信息失败!", new Exception("远达朗新推送人员附加信息:教育经历"));
                            }
                        }
                        catch
                        {
                            logger_Err.LogException("远达朗新推送人员附加信息返回解析失败，发送信息：" + MaskSecret(Info) + "返回信息" + result.ToString(), new Exception("远达朗新推送人员附加信息:教育经历"));
                        }
                    }

                }
                #endregion
                #region 家庭信息
                isSend = true;
                foreach (DataRow dr in ds.Tables[2].Rows)
                {
                    string append = dr["ID"].ToString();
                    postUrl = srvActionOneURL;
                    jsonBody = GetParamJsonOne(dr, "ID");

                    Info = GetParamJsonOne(jsonBody, "A84");

                    try
                    {
                        result = DoHttpPost.DoPostJson(Info, postUrl);
                    }
                    catch (Exception ex)
                    {
                        logger_Err.LogException("远达朗新推送人员附加信息失败，发送信息：" + MaskSecret(Info) + "返回信息" + ex.ToString(), new Exception("远达朗新推送人员附加信息:家庭信息"));
                        isSend = false;
                    }

                    logger_Err.LogException("远达朗新推送人员附加信息，发送信息：" + MaskSecret(Info) + "返回信息：" + result, new Exception("远达朗新推送人员附加信息:家庭信息"));
                    if (isSend && string.IsNullOrEmpty(result))
                    {
                        logger_Err.LogException("远达朗新推送附加信息返回为空!", new Exception("远达朗新推送人员附加信息:家庭信息"));
                        isSend = false;
                    }
                    if (isSend)
                    {
                        try
                        {
                            JObject jo = JObject.Parse(result);
                            JToken CODE = jo.SelectToken("CODE");
                            if (CODE.ToString().ToLower() == "1")
                            {
                                ParameterList sqlParams = new ParameterList();
                                sqlParams.addParameter("@AppendID", append);
                                string sql = "Insert System_UsersAppend_Sync(AppendID,AppendType) Values(@AppendID,'Family')";
                                DataSource.Execute(sql, sqlParams);
                                logger_Err.LogException("远达朗新推送人员附加信息成功!sql=" + sql + ",AppendID=" + append, new Exception("远达朗新推送人员附加信息:家庭信息"));
                            }
                            else
                            {
                                logger_Err.LogException("远达朗新推送人员附加信息失败!", new Exception("远达朗新推送人员附加信息:家庭信息"));
                            }
                        }
                        catch
                        {
                            logger_Err.LogException("远达朗新推送人员附加信息返回解析失败，发送信息：" + MaskSecret(Info) + "返回信息" + result.ToString(), new Exception("远达朗新推送人员附加信息:家庭信息"));
                        }
                    }

                }
                #endregion
                #region 薪资信息
                isSend = true;
                // Salary rows use a separate builder that turns each row's SalaryName/SalaryMoney
                // pair into a single COLNAME/COLVALUE entry.
                foreach (DataRow dr in ds.Tables[3].Rows)
                {
                    string append = dr["ID"].ToString();
                    postUrl = srvActionOneURL;
                    jsonBody = GetParamJsonForSalary(dr);

                    Info = GetParamJsonOne(jsonBody, "A882");

                    try
                    {
                        result = DoHttpPost.DoPostJson(Info, postUrl);
                    }
                    catch (Exception ex)
                    {
                        logger_Err.LogException("远达朗新推送人员附加信息失败，发送信息：" + MaskSecret(Info) + "返回信息" + ex.ToString(), new Exception("远达朗新推送人员附加信息:薪资信息"));
                        isSend = false;
                    }

                    logger_Err.LogException("远达朗新推送人员附加信息，发送信息：" + MaskSecret(Info) + "返回信息：" + result, new Exception("远达朗新推送人员附加信息:薪资信息"));
                    if (isSend && string.IsNullOrEmpty(result))
                    {
                        logger_Err.LogException("远达朗新推送附加信息返回为空!", new Exception("远达朗新推送人员附加信息:薪资信息"));
                        isSend = false;
                    }
                    if (isSend)
                    {
                        try
                        {
                            JObject jo = JObject.Parse(result);
                            JToken CODE = jo.SelectToken("CODE");
                            if (CODE.ToString().ToLower() == "1")
                            {
                                ParameterList sqlParams = new ParameterList();
                                sqlParams.addParameter("@AppendID", append);
                                // All five regions share System_UsersAppend_Sync and are told
                                // apart only by the AppendType literal.
                                string sql = "Insert System_UsersAppend_Sync(AppendID,AppendType) Values(@AppendID,'Salary')";
                                DataSource.Execute(sql, sqlParams);
                                logger_Err.LogException("远达朗新推送人员附加信息成功!sql=" + sql + ",AppendID=" + append, new Exception("远达朗新推送人员附加信息:薪资信息"));
                            }
                            else
                            {
                                logger_Err.LogException("远达朗新推送人员附加信息失败!", new Exception("远达朗新推送人员附加信息:薪资信息"));
                            }
                        }
                        catch
                        {
                            logger_Err.LogException("远达朗新推送人员附加信息返回解析失败，发送信息：" + MaskSecret(Info) + "返回信息" + result.ToString(), new Exception("远达朗新推送人员附加信息:薪资信息"));
                        }
                    }

                }
                #endregion
                #region 任免信息
                isSend = true;
                // Table 4 rows are posted under A881 and recorded as 'Appoint'.
                foreach (DataRow dr in ds.Tables[4].Rows)
                {
                    string append = dr["ID"].ToString();
                    postUrl = srvActionOneURL;
                    jsonBody = GetParamJsonOne(dr, "ID");

                    Info = GetParamJsonOne(jsonBody, "A881");

                    try
                    {
                        result = DoHttpPost.DoPostJson(Info, postUrl);
                    }
                    catch (Exception ex)
                    {
                        logger_Err.LogException("远达朗新推送人员附加信息失败，发送信息：" + MaskSecret(Info) + "返回信息" + ex.ToString(), new Exception("远达朗新推送人员附加信息:任免信息"));
                        isSend = false;
                    }

                    logger_Err.LogException("远达朗新推送人员附加信息，发送信息：" + MaskSecret(Info) + "返回信息：" + result, new Exception("远达朗新推送人员附加信息:任免信息"));
                    if (isSend && string.IsNullOrEmpty(result))
                    {
                        logger_Err.LogException("远达朗新推送附加信息返回为空!", new Exception("远达朗新推送人员附加信息:任免信息"));
                        isSend = false;
                    }
                    if (isSend)
                    {
                        try
                        {
                            JObject jo = JObject.Parse(result);
                            JToken CODE = jo.SelectToken("CODE");
                            if (CODE.ToString().ToLower() == "1")
                            {
                                ParameterList sqlParams = new ParameterList();
                                sqlParams.addParameter("@AppendID", append);
                                string sql = "Insert System_UsersAppend_Sync(AppendID,AppendType) Values(@AppendID,'Appoint')";
                                DataSource.Execute(sql, sqlParams);
                                logger_Err.LogException("远达朗新推送人员附加信息成功!sql=" + sql + ",AppendID=" + append, new Exception("远达朗新推送人员附加信息:任免信息"));
                            }
                            else
                            {
                                logger_Err.LogException("远达朗新推送人员附加信息失败!", new Exception("远达朗新推送人员附加信息:任免信息"));
                            }
                        }
                        catch
                        {
                            logger_Err.LogException("远达朗新推送人员附加信息返回解析失败，发送信息：" + MaskSecret(Info) + "返回信息" + result.ToString(), new Exception("远达朗新推送人员附加信息:任免信息"));
                        }
                    }

                }
                #endregion
            }
            catch (Exception ex)
            {
                // Failures outside the per-row handlers stop any remaining tables; the start time
                // below is still updated.
                logger_Err.LogException("远达朗新推送人员附加信息出错,错误信息:" + ex.Message, new Exception("远达朗新推送人员附加信息"));
            }
            // Item 14 is set to the time captured at entry.
            new SystemParamValue().SetParamValue(60200067, 14, LastUpdateTime);
            return true;
        }

        public static bool syncUserTrack()
        {
            string LastUpdateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Item 15 is this step's start time; the procedure must return four result sets,
            // posted under FF_A43, FF_A481, FF_A41 and FF_A42 in that order.
            string beginSyncTime = new SystemParamValue().getParamValue("60200067", "15");
            string Info = string.Empty;
            string jsonBody = string.Empty;
            string postUrl = string.Empty;
            string result = string.Empty;
            try
            {
                DataSet ds = new DataSet();
                ParameterList pl = new ParameterList();
                pl.addParameter("@LastUpdateTime", beginSyncTime);
                DataSource.RunProc("Proc_System_GetElsaLinUserTrackForLangXin", pl, ds);
                // Tables 0 to 3 are all indexed here, so a DataSet with fewer than four tables
                // throws into the outer catch.
                if (ds.Tables[0].Rows.Count == 0 && ds.Tables[1].Rows.Count == 0
                    && ds.Tables[2].Rows.Count == 0 && ds.Tables[3].Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200067, 15, LastUpdateTime);
                    return true;
                }
                bool isSend = true;
                #region 转正
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    string track = dr["ID"].ToString();
                    postUrl = srvActionOneURL;
                    jsonBody = GetParamJsonOne(dr, "ID");

                    // FF_A43 rows are recorded with TrackType 'ZhuanZheng'; the other regions
                    // record 'ChangeSalary', 'Transfer' and 'Resign'.
                    Info = GetParamJsonOne(jsonBody, "FF_A43");

                    try
                    {
                        result = DoHttpPost.DoPostJson(Info, postUrl);
                    }
                    catch (Exception ex)
                    {
                        logger_Err.LogException("远达朗新推送人员变动信息失败，发送信息：" + MaskSecret(Info) + "返回信息" + ex.ToString(), new Exception("远达朗新推送人员变动信息:转正"));
                        isSend = false;
                    }

                    logger_Err.LogException("远达朗新推送人员变动信息，发送信息：" + MaskSecret(Info) + "返回信息：" + result, new Exception("远达朗新推送人员变动信息:转正"));
                    if (isSend && string.IsNullOrEmpty(result))
                    {
                        logger_Err.LogException("远达朗新推送变动信息返回为空!", new Exception("远达朗新推送人员变动信息:转正"));
                        isSend = false;
                    }
                    if (isSend)
                    {
                        try
                        {
                            JObject jo = JObject.Parse(result);
                            JToken CODE = jo.SelectToken("CODE");
                            if (CODE.ToString().ToLower() == "1")
                            {
                                ParameterList sqlParams = new ParameterList();
                                sqlParams.addParameter("@TrackID", track);
                                // All four regions share System_UsersTrack_Sync and are told apart
                                // only by the TrackType literal.
                                string sql = "Insert System_UsersTrack_Sync(TrackID,TrackType) Values(@TrackID,'ZhuanZheng')";
                                DataSource.Execute(sql, sqlParams);
                                logger_Err.LogException("远达朗新推送人员变动信息成功!sql=" + sql + ",TrackID=" + track, new Exception("远达朗新推送人员变动信息:转正"));
                            }
                            else
                            {
                                logger_Err.LogException("远达朗新推送人员变动信息失败!", new Exception("远达朗新推送人员变动信息:转正"));
                            }
                        }
                        catch
                        {
                            logger_Err.LogException("远达朗新推送人员变动信息返回解析失败，发送信息：" + MaskSecret(Info) + "返回信息" + result.ToString(), new Exception("远达朗新推送人员变动信息:转正"));
                        }
                    }

                }
                #endregion
                #region 调薪
                // isSend is set back to true before each table's loop.
                isSend = true;
                foreach (DataRow dr in ds.Tables[1].Rows)
                {
                    string track = dr["ID"].ToString();
                    postUrl = srvActionOneURL;
                    jsonBody = GetParamJsonOne(dr, "ID");

                    Info = GetParamJsonOne(jsonBody, "FF_A481");

                    try
                    {
                        result = DoHttpPost.DoPostJson(Info, postUrl);
                    }
                    catch (Exception ex)
                    {
                        logger_Err.LogException("远达朗新推送人员变动信息失败，发送信息：" + MaskSecret(Info) + "返回信息" + ex.ToString(), new Exception("远达朗新推送人员变动信息:调薪"));
                        isSend = false;
                    }

                    logger_Err.LogException("远达朗新推送人员变动信息，发送信息：" + MaskSecret(Info) + "返回信息：" + result, new Exception("远达朗新推送人员变动信息:调薪"));
                    if (isSend && string.IsNullOrEmpty(result))
                    {
                        logger_Err.LogException("远达朗新推送变动信息返回为空!", new Exception("远达朗新推送人员变动信息:调薪"));
                        isSend = false;
                    }
                    if (isSend)
                    {
                        try
                        {
                            JObject jo = JObject.Parse(result);
                            JToken CODE = jo.SelectToken("CODE");
                            if (CODE.ToString().ToLower() == "1")
                            {
                                ParameterList sqlParams = new ParameterList();
                                sqlParams.addParameter("@TrackID", track);
                                string sql = "Insert System_UsersTrack_Sync(TrackID,TrackType) Values(@TrackID,'ChangeSalary')";
                                DataSource.Execute(sql, sqlParams);
                                logger_Err.LogException("远达朗新推送人员变动信息成功!sql=" + sql + ",TrackID=" + track, new Exception("远达朗新推送人员变动信息:调薪"));
                            }
                            else
                            {
                                logger_Err.LogException("远达朗新推送人员变动信息失败!", new Exception("远达朗新推送人员变动信息:调薪"));
                            }
                        }
                        catch
                        {
                            logger_Err.LogException("远达朗新推送人员变动信息返回解析失败，发送信息：" + MaskSecret(Info) + "返回信息" + result.ToString(), new Exception("远达朗新推送人员变动信息:调薪"));
                        }
                    }

                }
                #endregion
                #region 调动
                isSend = true;
                foreach (DataRow dr in ds.Tables[2].Rows)
                {
                    string track = dr["ID"].ToString();
                    postUrl = srvActionOneURL;
                    jsonBody = GetParamJsonOne(dr, "ID");

                    // Table 2 rows are posted under FF_A41 and recorded as 'Transfer'.
                    Info = GetParamJsonOne(jsonBody, "FF_A41");

                    try
                    {
                        result = DoHttpPost.DoPostJson(Info, postUrl);
                    }
                    catch (Exception ex)
                    {
                        logger_Err.LogException("远达朗新推送人员变动信息失败，发送信息：" + MaskSecret(Info) + "返回信息" + ex.ToString(), new Exception("远达朗新推送人员变动信息:调动"));
                        isSend = false;
                    }

                    logger_Err.LogException("远达朗新推送人员变动信息，发送信息：" + MaskSecret(Info) + "返回信息：" + result, new Exception("远达朗新推送人员变动信息:调动"));
                    if (isSend && string.IsNullOrEmpty(result))
                    {
                        logger_Err.LogException("远达朗新推送变动信息返回为空!", new Exception("远达朗新推送人员变动信息:调动"));
                        isSend = false;
                    }
                    if (isSend)
                    {
                        try
                        {
                            JObject jo = JObject.Parse(result);
                            JToken CODE = jo.SelectToken("CODE");
                            if (CODE.ToString().ToLower() == "1")
                            {
                                ParameterList sqlParams = new ParameterList();
                                sqlParams.addParameter("@TrackID", track);
                                string sql = "Insert System_UsersTrack_Sync(TrackID,TrackType) Values(@TrackID,'Transfer')";
                                DataSource.Execute(sql, sqlParams);
                                logger_Err.LogException("远达朗新推送人员变动信息成功!sql=" + sql + ",TrackID=" + track, new Exception("远达朗新推送人员变动信息:调动"));
                            }
                            else
                            {
                                logger_Err.LogException("远达朗新推送人员变动信息失败!", new Exception("远达朗新推送人员变动信息:调动"));
                            }
                        }
                        catch
                        {
                            logger_Err.LogException("远达朗新推送人员变动信息返回解析失败，发送信息：" + MaskSecret(Info) + "返回信息" + result.ToString(), new Exception("远达朗新推送人员变动信息:调动"));
                        }
                    }

                }
                #endregion
                #region 离职
                isSend = true;
                foreach (DataRow dr in ds.Tables[3].Rows)
                {
                    string track = dr["ID"].ToString();
                    postUrl = srvActionOneURL;
                    jsonBody = GetParamJsonOne(dr, "ID");

                    // Table 3 rows are posted under FF_A42 and recorded as 'Resign'.
                    Info = GetParamJsonOne(jsonBody, "FF_A42");

                    try
                    {
                        result = DoHttpPost.DoPostJson(Info, postUrl);
                    }
                    catch (Exception ex)
                    {
                        logger_Err.LogException("远达朗新推送人员变动信息失败，发送信息：" + MaskSecret(Info) + "返回信息" + ex.ToString(), new Exception("远达朗新推送人员变动信息:离职"));
                        isSend = false;
                    }

                    logger_Err.LogException("远达朗新推送人员变动信息，发送信息：" + MaskSecret(Info) + "返回信息：" + result, new Exception("远达朗新推送人员变动信息:离职"));
                    if (isSend && string.IsNullOrEmpty(result))
                    {
                        logger_Err.LogException("远达朗新推送变动信息返回为空!", new Exception("远达朗新推送人员变动信息:离职"));
                        isSend = false;
                    }
                    if (isSend)
                    {
                        try
                        {
                            JObject jo = JObject.Parse(result);
                            JToken CODE = jo.SelectToken("CODE");
                            if (CODE.ToString().ToLower() == "1")
                            {
                                ParameterList sqlParams = new ParameterList();
                                sqlParams.addParameter("@TrackID", track);
                                string sql = "Insert System_UsersTrack_Sync(TrackID,TrackType) Values(@TrackID,'Resign')";
                                DataSource.Execute(sql, sqlParams);
                                logger_Err.LogException("远达朗新推送人员变动信息成功!sql=" + sql + ",TrackID=" + track, new Exception("远达朗新推送人员变动信息:离职"));
                            }
                            else
                            {
                                logger_Err.LogException("远达朗新推送人员变动信息失败!", new Exception("远达朗新推送人员变动信息:离职"));
                            }
                        }
                        catch
                        {
                            logger_Err.LogException("远达朗新推送人员变动信息返回解析失败，发送信息：" + MaskSecret(Info) + "返回信息" + result.ToString(), new Exception("远达朗新推送人员变动信息:离职"));
                        }
                    }

                }
                #endregion
            }
            catch (Exception ex)
            {
                logger_Err.LogException("远达朗新推送人员变动信息出错,错误信息:" + ex.Message, new Exception("远达朗新推送人员变动信息"));
            }
            // Item 15 is set to the time captured at entry, on both the normal path and after the
            // outer catch.
            new SystemParamValue().SetParamValue(60200067, 15, LastUpdateTime);
            return true;
        }
        #region 拼接请求参数

        /// <summary>
        /// 将DataRow拼接成Json
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="RemoveColumn"></param>
        /// <returns></returns>
        static string GetParamJsonOne(DataRow dr, string RemoveColumn)
        {
            // The fragment starts with a key name rather than a brace, so it only becomes valid
            // JSON once the string overload splices it into a BODY object.
            string ParamJson = string.Empty;
            ParamJson += "\"DATA\": [";
            foreach (DataColumn dc in dr.Table.Columns)
            {
                // The excluded column is matched case-insensitively, so "id" also removes a column
                // named "ID".
                if (!dc.ColumnName.ToLower().Equals(RemoveColumn.ToLower()))
                {
                    // Values are written with ToString, so DBNull and numbers come out as plain
                    // text between quotes, and every value is sent as a string.
                    ParamJson += "{ \"COLNAME\": \"" + dc.ColumnName + "\",\"COLVALUE\": \"" + dr[dc.ColumnName].ToString() + "\"},";
                }
            }
            // Removes the comma after the last pair. Example: with columns A and B, the text
            // "DATA": [{A...},{B...}, becomes "DATA": [{A...},{B...}] once "]" is appended below.
            ParamJson = ParamJson.Substring(0, ParamJson.Length - 1);
            ParamJson += "]";
            return ParamJson;
        }

        /// <summary>
        /// Builds the same "DATA": [...] fragment as the row builder, but turns the
        /// SalaryName/SalaryMoney pair into one entry named by the salary name.
        /// </summary>
        static string GetParamJsonForSalary(DataRow dr)
        {
            string ParamJson = string.Empty;
            ParamJson += "\"DATA\": [";
            foreach (DataColumn dc in dr.Table.Columns)
            {
                if (string.IsNullOrEmpty(dc.ColumnName)) continue;
                // The key column is always dropped here, matched case-insensitively.
                if (dc.ColumnName.ToLower() == "id") continue;
                // Example: SalaryName "Base" with SalaryMoney "5000" yields
                // {"COLNAME":"Base","COLVALUE":"5000"}; the SalaryMoney column itself is then
                // skipped so its value is not sent twice. These two names are matched
                // case-sensitively.
                if (dc.ColumnName == "SalaryName")
                {
                    ParamJson += "{ \"COLNAME\": \"" + dr["SalaryName"].ToString() + "\",\"COLVALUE\": \"" + dr["SalaryMoney"].ToString() + "\"},";
                    continue;
                }
                else if (dc.ColumnName == "SalaryMoney") continue;
                ParamJson += "{ \"COLNAME\": \"" + dc.ColumnName + "\",\"COLVALUE\": \"" + dr[dc.ColumnName].ToString() + "\"},";
            }
            // Same trailing-comma trim as in the row builder.
            ParamJson = ParamJson.Substring(0, ParamJson.Length - 1);
            ParamJson += "]";
            return ParamJson;
        }

        
        /// <summary>
        /// 将DataTable拼接成Json
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        static string GetParamJson(DataTable dt)
        {
            // Builds one {"DATA": [...]} object per row, separated by commas, for use inside a
            // DATAS array.
            string ParamJson = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                ParamJson += "{";
                // Each row's DATA array starts with a KEYCOL/KEYVALUE pair whose key and value are
                // both empty, followed by one pair per column.
                ParamJson += "\"DATA\": [{ \"KEYCOL\": \"\",\"KEYVALUE\": \"\"},";
                foreach (DataColumn dc in dt.Columns)
                {
                    ParamJson += "{ \"COLNAME\": \"" + dc.ColumnName + "\",\"COLVALUE\": \"" + dr[dc.ColumnName].ToString() + "\"},";
                }
                // The first trim removes the comma after the last column pair of this row; the
                // later trim removes the comma after the last row object. Example: two rows give
                // {"DATA":[...]},{"DATA":[...]}.
                ParamJson = ParamJson.Substring(0, ParamJson.Length - 1);
                ParamJson += "]";
                ParamJson += "},";
            }
            ParamJson = ParamJson.Substring(0, ParamJson.Length - 1);
            return ParamJson;
        }
        /// <summary>
        /// 将jsonBody拼接成全部
        /// </summary>
        /// <param name="jsonBody"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        static string GetParamJson(string jsonBody, string tableName)
        {
            // Wraps a multi-row body in a DATAS array. The single-row overload below instead
            // splices its fragment directly into BODY.
            string ParamJson = string.Empty;
            ParamJson += "{";
            ParamJson += "\"HEAD\": { \"LSH\": \"" + GetLSH() + "\",\"ID\": \"" + channelID + "\",\"ACCESSTOKEN\": \"" + ACCESSTOKEN + "\",\"KEYCOL\":\"\", \"KEYVALUE\":\"\" },";
            ParamJson += "\"BODY\": {";
            ParamJson += "\"TABLENAME\": \"" + tableName + "\",";
            ParamJson += "\"DATAS\": [";
            ParamJson += jsonBody;
            ParamJson += "]";
            ParamJson += "}";
            ParamJson += "}";
            return ParamJson;
        }

        /// <summary>
        /// Builds the full request envelope for one row: HEAD carries the LSH value, the channel ID
        /// and the current ACCESSTOKEN, and BODY holds TABLENAME followed by the "DATA" fragment
        /// from a row builder.
        /// </summary>
        static string GetParamJsonOne(string jsonBody, string tableName)
        {
            string ParamJson = string.Empty;
            ParamJson += "{";
            ParamJson += "\"HEAD\": { \"LSH\": \"" + GetLSH() + "\",\"ID\": \"" + channelID + "\",\"ACCESSTOKEN\": \"" + ACCESSTOKEN + "\",\"KEYCOL\":\"\", \"KEYVALUE\":\"\" },";
            ParamJson += "\"BODY\": {";
            ParamJson += "\"TABLENAME\": \"" + tableName + "\",";
            // jsonBody must be a key/value fragment such as "DATA": [...], because it follows the
            // TABLENAME entry directly inside the BODY object.
            ParamJson += jsonBody;
            ParamJson += "}";
            ParamJson += "}";
            return ParamJson;
        }

        /// <summary>
        /// 获取请求序列号，无返回参数
        /// </summary>
        static string GetLSH()
        {
            // The value returned here is placed into the LSH field of every header built by both
            // envelope builders.
            return "";
        }

        /// <summary>
        /// 隐藏日志中的令牌
        /// </summary>
        static string MaskSecret(string text)
        {
            // Null or empty text is returned unchanged, before any Replace call.
            if (string.IsNullOrEmpty(text)) return text;
            // The configured login token and the current access token are both replaced with ***;
            // the access token uses its value at the moment of logging, so a token that has since
            // been replaced is not masked.
            if (!string.IsNullOrEmpty(atoken)) text = text.Replace(atoken, "***");
            if (!string.IsNullOrEmpty(ACCESSTOKEN)) text = text.Replace(ACCESSTOKEN, "***");
            return text;
        }
        #endregion
        /// <summary>
        /// 定时函数，获取TOKEN
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public static void GetACCESSTOKEN(object source, ElapsedEventArgs e)
        {
            // This local logger hides the static field of the same name within this method only.
            ILogger logger_Err = new Logger();
            logger_Err.LogException("获取ACCESSTOKEN", new Exception("获取ACCESSTOKEN"));
            // Success or failure is handled and logged inside GetAccessToken; on failure the
            // previous ACCESSTOKEN stays in place.
            GetAccessToken();

        }
        #endregion
    }
}
