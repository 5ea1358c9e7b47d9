/*
 * Receives DingTalk event callbacks over HTTP, decrypts them and turns attendance punches and
 * approved overtime or leave approvals into rows and calls in the HR database. ProcessRequest
 * takes the signed, encrypted POST body through GetEncrypt and DingTalkEncryptor, reads EventType
 * from the plain JSON and answers with an encrypted "success" map. For every event other than URL
 * verification, the work runs in a background task through callHandle, so the reply does not wait
 * for it. The static lazy properties cache configuration values (keys, token, corp id, app secret,
 * process-code table, import switch); they are shared by all requests and tasks. The nested
 * classes are Json.NET targets for the callback payload and for the approval-instance detail
 * response.
 */
using COSystemLib.Base;
using COSystemLib.Log;
using COSystemLib.Tools.DingTalk;
using HumanResourceLib.HumanInfo.BPM.BLL;
using HumanResourceLib.HumanInfo.BPM.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace ServerDemo.callback
{
    /// <summary>
    /// DingTalkWorkCheckCallBack 的摘要说明
    /// </summary>
    public class DingTalkWorkCheckCallBack : IHttpHandler
    {
        /// <summary>
        /// 日志纪录
        /// </summary>
        private static ILogger logger = new DBLogger();
        private static string _AES_KEY = "";
        /// <summary>
        /// Filled from the system parameter table on first read and kept in the static field
        /// afterwards. The field counts as unfilled while it still equals its initial empty string,
        /// so an empty stored value is looked up again on every read.
        /// </summary>
        private static string AES_KEY
        {
            get
            {
                if (_AES_KEY.Equals(""))
                {
                    // Passed to DingTalkEncryptor together with TOKEN and CORPID, both to check
                    // and decrypt incoming messages and to encrypt the reply.
                    _AES_KEY = new COSystemLib.Ado.SystemParamValue().getParamValue("90100695", "6");
                }
                return DingTalkWorkCheckCallBack._AES_KEY;
            }
        }
        private static string _TOKEN = "";
        /// <summary>
        /// Same lazy pattern as AES_KEY. The value is used only by DingTalkEncryptor.
        /// </summary>
        private static string TOKEN
        {
            get
            {
                if (_TOKEN.Equals(""))
                {
                    _TOKEN = new COSystemLib.Ado.SystemParamValue().getParamValue("90100695", "7");
                }
                return DingTalkWorkCheckCallBack._TOKEN;
            }
        }
        private static string _CORPID = "";
        /// <summary>
        /// Used twice: by DingTalkEncryptor, and with APP_SECRET to get the access token for the
        /// approval-detail request.
        /// </summary>
        private static string CORPID
        {
            get
            {
                if (_CORPID.Equals(""))
                {
                    _CORPID = new COSystemLib.Ado.SystemParamValue().getParamValue("90100695", "1");
                }
                return DingTalkWorkCheckCallBack._CORPID;
            }
        }

        private static string _APP_SECRET = "";
        /// <summary>
        /// Read only when an approved instance matches a configured process code, because the
        /// access token is needed only then.
        /// </summary>
        private static string APP_SECRET
        {
            get
            {
                if (_APP_SECRET.Equals(""))
                {
                    _APP_SECRET = new COSystemLib.Ado.SystemParamValue().getParamValue("90100695", "2");
                }
                return DingTalkWorkCheckCallBack._APP_SECRET;
            }
        }

        private static DataTable _BPM_CODE = null;

        /// <summary>
        /// A table of parameter rows loaded once and kept for the life of the process. callHandle
        /// filters it by ParamValue (the DingTalk process code) and reads ParamValueID to choose
        /// between the overtime branch and the leave branch.
        /// </summary>
        private static DataTable BPM_CODE
        {
            get
            {
                if (_BPM_CODE == null)
                {
                    // The table is cached after the first non-null load, so process codes added to
                    // the parameters later are not seen until the cache is rebuilt.
                    _BPM_CODE = new COSystemLib.Ado.SystemParamValue().GetParamValueName("90100697");
                }
                return DingTalkWorkCheckCallBack._BPM_CODE;
            }
        }

        private static string _DelayImport;
        /// <summary>
        /// Unlike the other cached values, the sentinel here is null, so whatever string is stored,
        /// empty included, is cached after the first read.
        /// </summary>
        private static string DelayImport
        {
            get
            {
                // Only the value "0" triggers the immediate sync procedure after attendance rows
                // are stored; any other value leaves the rows for later processing.
                if (_DelayImport == null)
                {
                    _DelayImport = new COSystemLib.Ado.SystemParamValue().getParamValue("90100695", "9");
                }
                return DingTalkWorkCheckCallBack._DelayImport;
            }
        }

        /// <summary>
        /// Decrypts the callback, then answers every successfully decrypted event with the same
        /// encrypted "success" map. Real processing happens only for non-verification events,
        /// inside a task. If decryption, parsing or the EventType lookup throws, the outer catch
        /// logs the error and writes no body.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            try
            {
                // The signature, timestamp and nonce come from the request's query or form values;
                // the encrypted payload comes from the JSON body.
                string signature = context.Request["signature"];
                string timestamp = context.Request["timestamp"];
                string nonce = context.Request["nonce"];
                // Returns an empty string for non-POST requests; decryption then fails and the
                // error is logged by the outer catch.
                string encrypt = GetEncrypt(context);
                logger.LogMessage("钉钉回调密文:" + encrypt);
                // One encryptor instance is used both to decrypt this message and to encrypt the
                // reply. It is also passed into the background task.
                COSystemLib.Tools.DingTalk.DingTalkEncryptor dingTalk = new COSystemLib.Tools.DingTalk.DingTalkEncryptor(TOKEN, AES_KEY, CORPID);
                string callBackJson = dingTalk.getDecryptMsg(signature, timestamp, nonce, encrypt);
                logger.LogMessage("钉钉回调明文:" + callBackJson);
                // Only EventType is read from this loose hashtable. The typed classes are
                // deserialized from the same JSON later, in callHandle.
                Hashtable table = JsonConvert.DeserializeObject(callBackJson, typeof(Hashtable)) as Hashtable;
                string eventType = table["EventType"].ToString();
                // "check_url" is the registration probe. It needs only the encrypted success
                // reply, so nothing is handed to callHandle.
                if (eventType == "check_url")
                {
                    logger.LogMessage("钉钉回调注册验证开始");
                    DateTime UTC1970 = Convert.ToDateTime("1970-01-01 00:00:00");
                    TimeSpan TS = DateTime.Now - UTC1970;
                    timestamp = Math.Ceiling(TS.TotalSeconds).ToString();

                    // The platform expects the literal "success" encrypted into a map; serializing
                    // the map gives the JSON body it checks.
                    Dictionary<string, string> resultMap = dingTalk.getEncryptedMap("success");
                    string json = JsonConvert.SerializeObject(resultMap);
                    context.Response.Write(json);
                    logger.LogMessage("钉钉回调注册验证成功");
                }
                else
                {
                    // The platform gets its encrypted "success" reply before processing finishes;
                    // any exception inside the task is logged within the task itself.
                    Task t = Task.Factory.StartNew(() =>
                    {
                        // This try is needed because the task is never awaited; without it an
                        // exception here would not reach the outer catch or the log.
                        try
                        {
                            callHandle(dingTalk, eventType, callBackJson);
                        }
                        catch (Exception taskEx)
                        {
                            logger.LogException("钉钉回调事件处理异常", taskEx);
                        }
                    });

                    // Written right after the task starts, while callHandle may still be running,
                    // so the reply never depends on whether processing succeeds.
                    Dictionary<string, string> resultMap = dingTalk.getEncryptedMap("success");
                    string json = JsonConvert.SerializeObject(resultMap);
                    context.Response.Write(json);
                }

            }
            catch (Exception ex)
            {
                // Logs failures that happen before the task starts; exceptions inside the task are
                // logged separately.
                logger.LogException("钉钉回调事件处理异常", ex);
            }
        }

        /// <summary>
        /// Sends the event down one of two paths: attendance punch records or approval instance
        /// changes. Any other event type is silently ignored. Exceptions thrown here (failed
        /// inserts, missing user or leave type) go up to the task's catch.
        /// </summary>
        private void callHandle(DingTalkEncryptor dingTalk, string eventType, string callBackJson)
        {
            if (eventType == "attendance_check_record")
            {
                logger.LogMessage("钉钉打卡回调处理开始");
                // DataList is mapped from the payload's list of punch records. Each item becomes
                // one insert statement.
                WorkCheckInfo info = JsonConvert.DeserializeObject<WorkCheckInfo>(callBackJson);
                StringBuilder sb = new StringBuilder();

                string SqlStr = "";
                string userids = "";
                // Builds the statements and a comma-joined user id list in one pass. Example: two
                // records with user ids a and b give userids "a,b," and two insert lines joined by
                // CRLF.
                for (int i = 0; i < info.DataList.Count; i++)
                {
                    DataListItem item = info.DataList[i];
                    // The list ends with a trailing comma, which is removed before the sync
                    // procedure is called.
                    userids += info.DataList[i].userId + ",";
                    Hashtable hash = new Hashtable();
                    hash.Add("Address", COSystemLib.Base.PublicFuction.CNullToStr(item.address));
                    // checkTime is passed as milliseconds. GetTime turns it into a local DateTime
                    // before it is stored as text.
                    hash.Add("CheckTime", COSystemLib.Base.PublicFuction.CNullToStr(GetTime(item.checkTime, true)));
                    hash.Add("CorpId", COSystemLib.Base.PublicFuction.CNullToStr(item.corpId));
                    hash.Add("GroupId", COSystemLib.Base.PublicFuction.CNullToStr(item.groupId));
                    hash.Add("Latitude", COSystemLib.Base.PublicFuction.CNullToStr(item.latitude));
                    hash.Add("BizId", COSystemLib.Base.PublicFuction.CNullToStr(item.bizId));
                    hash.Add("LocationMethod", COSystemLib.Base.PublicFuction.CNullToStr(item.locationMethod));
                    hash.Add("UserId", COSystemLib.Base.PublicFuction.CNullToStr(item.userId));
                    hash.Add("DeviceSN", COSystemLib.Base.PublicFuction.CNullToStr(item.deviceSN));
                    hash.Add("Longitude", COSystemLib.Base.PublicFuction.CNullToStr(item.longitude));
                    hash.Add("LocationResult", COSystemLib.Base.PublicFuction.CNullToStr(item.locationResult));
                    hash.Add("CreateTime", DateTime.Now);
                    hash.Add("CreateUserID", "1");
                    hash.Add("Flag", 0);
                    // Each column value comes from the hashtable; CreateUserID "1" and Flag 0 are
                    // fixed for rows written by this handler.
                    string tSQL = COSystemLib.Base.PublicFunction.GetInsertSql(hash, "HR_WorkCheckRecord_CallBack");
                    SqlStr += tSQL + "\r\n";
                }
                // All inserts for the callback run as one batch, and a negative code aborts before
                // the sync step, so the procedure only runs after the batch has succeeded.
                ReturnCode code = COSystemLib.DataSource.Execute(SqlStr, null);
                if (code.Code < 0)
                {
                    throw new Exception(code.Summary);
                }

                // Example: with two punches from users a and b, the procedure gets @UserIds "a,b".
                if (DelayImport == "0") //是否即时同步资源到业务系统
                {
                    userids = userids.Substring(0, userids.Length - 1);
                    ParameterList pms = new ParameterList();
                    pms.addParameter("@UserIds", userids);
                    COSystemLib.DataSource.RunProc("HR_WorkCheckRecord_CallBack_SyncByDD", pms);
                }

                logger.LogMessage("钉钉打卡回调处理成功");
            }
            else if (eventType == "bpms_instance_change")
            {
                // Only finished, agreed instances are acted on. Other changes, such as starting or
                // rejecting, only log this start line.
                logger.LogMessage("钉钉审批回调处理开始");
                InstInfo instInfo = JsonConvert.DeserializeObject<InstInfo>(callBackJson);
                if ("finish".Equals(instInfo.type) && "agree".Equals(instInfo.result))
                {
                    logger.LogMessage("钉钉流程批准业务处理开始");
                    // Quotes in the process code are doubled because DataTable.Select parses the
                    // string as a filter expression with single-quoted literals. Instances whose
                    // code is not in the configured table are ignored.
                    DataRow[] BPMRows = BPM_CODE.Select("ParamValue='" + COSystemLib.Base.PublicFuction.CNullToStr(instInfo.processCode).Replace("'", "''") + "'");
                    if (BPMRows.Length > 0)
                    {
                        logger.LogMessage("钉钉审批实例详情获取开始处理");
                        // The process instance id from the callback is put in the query string to
                        // fetch the full form values, which the change event itself does not
                        // carry.
                        string url = "https://api.dingtalk.com/v1.0/workflow/processInstances?processInstanceId=" + instInfo.processInstanceId;
                        Dictionary<string, string> headerDic = new Dictionary<string, string>();
                        // The access token is sent as a request header rather than in the URL.
                        string token = DingTalkHelper.getToken(CORPID, APP_SECRET);
                        headerDic.Add("x-acs-dingtalk-access-token", token);
                        string response = HttpHelper.GetHeader(url, "", headerDic);
                        logger.LogMessage("钉钉审批实例详情获取结果：" + response);
                        Hashtable resHash = JsonConvert.DeserializeObject(response, typeof(Hashtable)) as Hashtable;
                        // The same response text is deserialized into the typed classes.
                        // result.formComponentValues holds the form fields that both branches
                        // search.
                        InstDetailInfo instDetailInfo = JsonConvert.DeserializeObject<InstDetailInfo>(response);

                        // The configured id picks the branch: "1" for overtime, "2" for leave.
                        // Other ids fall through with nothing done.
                        string ParamValueID = COSystemLib.Base.PublicFuction.CNullToStr(BPMRows[0]["ParamValueID"]);
                        if ("1".Equals(ParamValueID)) //加班
                        {
                            string ddUserId = instDetailInfo.result.originatorUserId;
                            // Overtime fields are matched by their Chinese form labels, so a
                            // renamed label on the form gives null here. Type, start time and
                            // duration are then left out of the row.
                            FormComponentValuesItem item1 = instDetailInfo.result.formComponentValues.Where(p => "加班类型".Equals(p.name)).FirstOrDefault();
                            FormComponentValuesItem item2 = instDetailInfo.result.formComponentValues.Where(p => "开始时间".Equals(p.name)).FirstOrDefault();
                            FormComponentValuesItem item3 = instDetailInfo.result.formComponentValues.Where(p => "时长".Equals(p.name)).FirstOrDefault();
                            FormComponentValuesItem item4 = instDetailInfo.result.formComponentValues.Where(p => "加班人".Equals(p.name)).FirstOrDefault();
                            // extValue of the overtime-person field holds a JSON array of person
                            // objects. One row and one procedure call are produced for each
                            // element.
                            string extValue = item4.extValue;
                            JArray jArray = JsonConvert.DeserializeObject(extValue) as JArray;
                            foreach (JObject joo in jArray)
                            {
                                // emplId is the DingTalk user id of each listed person, not the
                                // form originator.
                                string empId = joo.Value<string>("emplId");

                                Hashtable ht = new Hashtable();
                                ht.Add("DDUserID", empId);
                                if (item1 != null) ht.Add("TypeName", item1.value);
                                if (item3 != null) ht.Add("Number", item3.value);
                                if (item2 != null) ht.Add("CheckDate", item2.value);
                                ht.Add("ProcessType", ParamValueID);
                                ht.Add("ProcessCode", instInfo.processCode);
                                ht.Add("InstID", instInfo.processInstanceId);
                                ht.Add("CreateTime", DateTime.Now);
                                ht.Add("CreateUserID", "1");
                                ht.Add("Flag", 0);
                                // The same insert text is used for each person except for
                                // DDUserID, because the other fields come from the single form.
                                string tSQL = COSystemLib.Base.PublicFunction.GetInsertSql(ht, "HR_WorkCheckResult_CallBack");

                                // Guards on InstID and DDUserID so a repeated callback for the
                                // same approval inserts each overtime person's row only once.
                                tSQL = "if not exists(select 1 from HR_WorkCheckResult_CallBack where instid = @InstID and DDUserID = @DDUserID) begin \r\n" + tSQL + "\r\n end";
                                // Parameter values are bound to the names used in the existence
                                // check. The insert values themselves are already inside the
                                // statement text built from the hashtable.
                                ParameterList existPms = new ParameterList();
                                existPms.addParameter("@InstID", COSystemLib.Base.PublicFuction.CNullToStr(instInfo.processInstanceId));
                                existPms.addParameter("@DDUserID", COSystemLib.Base.PublicFuction.CNullToStr(empId));
                                ReturnCode code = COSystemLib.DataSource.Execute(tSQL, existPms);

                                // A fresh parameter list is used because the procedure takes
                                // different names (@DDUserID, @BType) from the guard statement.
                                ParameterList pms = new ParameterList();
                                pms.addParameter("@DDUserID", empId);
                                pms.addParameter("@BType", ParamValueID);
                                // Called with the per-person empId, once for every person listed
                                // in the form.
                                COSystemLib.DataSource.RunProc("HR_WorkCheckResult_CallBack_Hanlde", pms);
                            }

                            logger.LogMessage("钉钉加班审批回调业务处理成功");
                        }
                        // This is a separate if, not an else, but ParamValueID cannot equal both
                        // "1" and "2", so at most one branch runs.
                        if ("2".Equals(ParamValueID)) //请假
                        {
                            // The leave field is found by component type rather than label. When
                            // the form has no such field, nothing is written for the approval.
                            FormComponentValuesItem item = instDetailInfo.result.formComponentValues.Where(p => "DDHolidayField".Equals(p.componentType)).FirstOrDefault();
                            if (item != null)
                            {
                                string temp = item.value;
                                // The holiday field's value is a JSON array read by position: 0
                                // start, 1 end, 2 duration, 4 leave type name; index 3 is not
                                // used.
                                JArray jArray = JArray.Parse(temp);
                                // Only the first ten characters of each boundary are kept. An
                                // element shorter than ten characters throws here and aborts the
                                // whole leave branch.
                                string startDate = COSystemLib.Base.PublicFuction.CNullToStr(jArray[0]).Substring(0, 10);
                                string endDate = COSystemLib.Base.PublicFuction.CNullToStr(jArray[1]).Substring(0, 10);
                                string LeaveTime = COSystemLib.Base.PublicFuction.CNullToStr(jArray[2]);
                                string TypeName = COSystemLib.Base.PublicFuction.CNullToStr(jArray[4]);

                                string ddUserId = instDetailInfo.result.originatorUserId;
                                Hashtable ht = new Hashtable();
                                ht.Add("DDUserID", ddUserId);
                                ht.Add("TypeName", TypeName);
                                ht.Add("Number", LeaveTime);
                                ht.Add("CheckDate", startDate);
                                ht.Add("ProcessType", ParamValueID);
                                ht.Add("ProcessCode", instInfo.processCode);
                                ht.Add("InstID", instInfo.processInstanceId);
                                ht.Add("CreateTime", DateTime.Now);
                                ht.Add("CreateUserID", "1");
                                ht.Add("Flag", 0);
                                // Leave uses the same result table as overtime, with ProcessType
                                // "2" and CheckDate set to the start date.
                                string tSQL = COSystemLib.Base.PublicFunction.GetInsertSql(ht, "HR_WorkCheckResult_CallBack");
                                // Unlike overtime, the guard checks only InstID, because a leave
                                // instance gives one row for its originator.
                                tSQL = "if not exists(select 1 from HR_WorkCheckResult_CallBack where instid = @InstID) begin \r\n" + tSQL + "\r\n end";
                                ParameterList existPms = new ParameterList();
                                existPms.addParameter("@InstID", COSystemLib.Base.PublicFuction.CNullToStr(instInfo.processInstanceId));
                                // The callback row is written before the user and leave-type
                                // lookups, so it stays stored even if either lookup throws later.
                                ReturnCode code = COSystemLib.DataSource.Execute(tSQL, existPms);

                                // The DingTalk originator is matched to a system account through
                                // SourceIdentifier. If several accounts match, the one with the
                                // highest id wins.
                                string SQLStr = "select top 1 UserID,Account,UserName from System_Users with(nolock) where SourceIdentifier=@SourceIdentifier order by id desc";
                                ParameterList userPms = new ParameterList();
                                userPms.addParameter("@SourceIdentifier", COSystemLib.Base.PublicFuction.CNullToStr(ddUserId));
                                DataTable SysUserTable = new DataTable();
                                COSystemLib.DataSource.Query(SQLStr, userPms, SysUserTable);
                                // Throwing here stops the sync step; the task's catch logs the
                                // message.
                                if (SysUserTable == null || SysUserTable.Rows.Count == 0)
                                {
                                    throw new Exception("钉钉用户在系统中没有匹配的账号");
                                }



                                // The DingTalk leave name is matched to a parameter's
                                // ParamValueName, and that parameter's ParamValue must equal a
                                // work-check type name. The type with the highest id is taken.
                                string SQLStr1 = @"select top 1 t.ID,t.WorkCheckName
                                                            from HR_WorkCheckType t with(nolock)
                                                            inner join System_ParamValue p with(nolock) on p.ParamTypeID = 10401595 and t.WorkCheckName = p.ParamValue
                                                            where p.ParamValueName = @TypeName order by id desc";
                                ParameterList typePms = new ParameterList();
                                typePms.addParameter("@TypeName", TypeName);
                                DataTable dtWct = new DataTable();
                                COSystemLib.DataSource.Query(SQLStr1, typePms, dtWct);
                                if (dtWct == null || dtWct.Rows.Count == 0)
                                {
                                    throw new Exception("在系统中没有匹配的请假类型");
                                }
                                // Both lookups have already been checked for at least one row, so
                                // reading row 0 is within range.
                                long userId = COSystemLib.Base.PublicFuction.CNullToInt64(SysUserTable.Rows[0]["UserID"]);
                                string userName = COSystemLib.Base.PublicFuction.CNullToStr(SysUserTable.Rows[0]["UserName"]);

                                string LeaveTypeID = COSystemLib.Base.PublicFuction.CNullToStr(dtWct.Rows[0]["ID"]);
                                string LeaveType = COSystemLib.Base.PublicFuction.CNullToStr(dtWct.Rows[0]["WorkCheckName"]);

                                // The entity describes one leave action from an external BPM
                                // source, with the instance id and business id from the detail
                                // response as references.
                                WorkCheckE entity = new WorkCheckE();
                                entity.BPMType = "DingTalk";
                                entity.TaskCode = instDetailInfo.result.businessId;
                                entity.ActionCode = 2;
                                entity.InstanceID = instInfo.processInstanceId;
                                entity.InType = "Leave";
                                entity.CreateTime = DateTime.Now;
                                entity.CreateUserID = "1";
                                entity.Remark = "钉钉流程审批";
                                // A single detail line is built because each leave approval covers
                                // one person, the originator.
                                entity.Detail = new WorkCheckDetailE[1];
                                entity.Detail[0] = new WorkCheckDetailE();
                                entity.Detail[0].UserID = userId;
                                entity.Detail[0].UserName = userName;
                                entity.Detail[0].BeginDate = startDate;
                                entity.Detail[0].EndDate = endDate;
                                entity.Detail[0].LeaveType = LeaveType;
                                entity.Detail[0].LeaveTypeID = LeaveTypeID;
                                entity.Detail[0].LeaveTime = LeaveTime;
                                entity.Detail[0].LeaveTimeUnit = "0";
                                entity.Detail[0].IsSkip = 1;
                                entity.Detail[0].IsBack = 0;
                                BPMWorkCheck bpm = new BPMWorkCheck();
                                // Hands the entity to the HR leave logic, which applies the leave
                                // to the matched user.
                                bpm.SyncWorkCheck(entity, 1);

                                logger.LogMessage("钉钉请假审批回调业务处理成功");
                            }
                        }
                    }
                }

            }
        }



        /// <summary>
        /// Takes the "encrypt" property from a POST JSON body. For other request types it returns
        /// an empty string, and decryption then fails in ProcessRequest.
        /// </summary>
        private string GetEncrypt(HttpContext context)
        {
            if ("POST" == context.Request.RequestType.ToUpper())
            {
                Stream requestStream = context.Request.InputStream;
                // The body is read into one buffer sized from the stream length, so it must fit in
                // an int.
                int len = (int)requestStream.Length;
                byte[] requestByte = new byte[len];
                requestStream.Read(requestByte, 0, len);
                requestStream.Close();
                string reqStr = Encoding.UTF8.GetString(requestByte);

                // A body that is not JSON, or has no "encrypt" property, throws here;
                // ProcessRequest's catch logs it.
                JObject requestJsonObj = JObject.Parse(reqStr);
                return requestJsonObj["encrypt"].ToString();
            }
            return "";
        }

        /************  时间戳转为C#格式时间  **************/
        /// <summary>
        /// 时间戳转为C#格式时间
        /// </summary>
        /// <param name="TimeStamp">Unix时间戳格式</param>
        /// <param name="AccurateToMilliseconds">精确到毫秒，13位数（精确到毫秒）时值为true</param>
        /// <returns>C#格式时间</returns>

        public static DateTime GetTime(Int64 TimeStamp, bool AccurateToMilliseconds = false)
        {
            // The epoch is converted to local time once, so both results come out in the server's
            // local time zone.
            DateTime dt = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            if (AccurateToMilliseconds)
            {
                // One millisecond is 10,000 ticks of 100 ns. Example: a timestamp of 1,500 gives
                // 15,000,000 ticks, 1.5 seconds after the local epoch.
                return dt.AddTicks(TimeStamp * 10000);
            }
            else
            {
                // One second is 10,000,000 ticks. Example: a timestamp of 60 gives 600,000,000
                // ticks, one minute after the local epoch.
                return dt.AddTicks(TimeStamp * 10000000);
            }
        }

        /// <summary>
        /// Returning false makes ASP.NET create a handler instance per request. The static cached
        /// settings are still shared between instances.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// One punch record in the attendance callback. Json.NET fills these properties by matching
        /// payload property names, and callHandle copies each one into an insert column.
        /// </summary>
        public class DataListItem
        {
            private string _address;
            /// <summary>
            /// Epoch milliseconds, converted by GetTime with millisecond precision before it is
            /// stored.
            /// </summary>
            private long _checkTime;
            private string _corpId;
            private string _groupId;
            /// <summary>
            /// Latitude and longitude are decimals, so non-numeric coordinates in the payload make
            /// deserialization throw.
            /// </summary>
            private decimal _latitude;
            private string _bizId;
            private string _locationMethod;
            private string _userId;
            private string _deviceSN;
            private decimal _longitude;
            private string _locationResult;

            public string address
            {
                get { return _address; }
                set { _address = value; }
            }
            public long checkTime
            {
                get { return _checkTime; }
                set { _checkTime = value; }
            }
            public string corpId
            {
                get { return _corpId; }
                set { _corpId = value; }
            }
            public string groupId
            {
                get { return _groupId; }
                set { _groupId = value; }
            }
            public decimal latitude
            {
                get { return _latitude; }
                set { _latitude = value; }
            }
            public string bizId
            {
                get { return _bizId; }
                set { _bizId = value; }
            }
            public string locationMethod
            {
                get { return _locationMethod; }
                set { _locationMethod = value; }
            }
            public string userId
            {
                get { return _userId; }
                set { _userId = value; }
            }
            public string deviceSN
            {
                get { return _deviceSN; }
                set { _deviceSN = value; }
            }
            public decimal longitude
            {
                get { return _longitude; }
                set { _longitude = value; }
            }
            public string locationResult
            {
                get { return _locationResult; }
                set { _locationResult = value; }
            }
        }

        /// <summary>
        /// The typed view of an attendance callback: the record list plus the event type already
        /// read in ProcessRequest.
        /// </summary>
        public class WorkCheckInfo
        {
            /// <summary>
            /// Iterated by callHandle without a null check, so the payload must contain the record
            /// list.
            /// </summary>
            private List<DataListItem> _DataList;
            private string _EventType;

            public List<DataListItem> DataList
            {
                get { return _DataList; }
                set { _DataList = value; }
            }
            public string EventType
            {
                get { return _EventType; }
                set { _EventType = value; }
            }
        }

        /// <summary>
        /// The typed view of an approval-change callback. callHandle reads type, result,
        /// processCode and processInstanceId; the other properties are only filled by
        /// deserialization.
        /// </summary>
        public class InstInfo
        {
            private string _EventType;
            private string _processInstanceId;
            private long _finishTime;
            private string _corpId;
            private string _title;
            /// <summary>
            /// Together with result, this decides whether the instance is handled: both must be
            /// exactly "finish" and "agree".
            /// </summary>
            private string _type;
            private string _url;
            private string _result;
            private long _createTime;
            private string _staffId;
            private string _processCode;

            public string EventType
            {
                get { return _EventType; }
                set { _EventType = value; }
            }
            public string processInstanceId
            {
                get { return _processInstanceId; }
                set { _processInstanceId = value; }
            }
            public long finishTime
            {
                get { return _finishTime; }
                set { _finishTime = value; }
            }
            public string corpId
            {
                get { return _corpId; }
                set { _corpId = value; }
            }
            public string title
            {
                get { return _title; }
                set { _title = value; }
            }
            public string type
            {
                get { return _type; }
                set { _type = value; }
            }
            public string url
            {
                get { return _url; }
                set { _url = value; }
            }
            public string result
            {
                get { return _result; }
                set { _result = value; }
            }
            public long createTime
            {
                get { return _createTime; }
                set { _createTime = value; }
            }
            public string staffId
            {
                get { return _staffId; }
                set { _staffId = value; }
            }
            public string processCode
            {
                get { return _processCode; }
                set { _processCode = value; }
            }
        }

        /// <summary>
        /// One form field from the approval detail. Overtime fields are found by name, the leave
        /// field by componentType.
        /// </summary>
        public class FormComponentValuesItem
        {
            private string _componentType;
            private string _name;
            private string _id;
            private string _value;
            private string _extValue;

            public string componentType
            {
                get { return _componentType; }
                set { _componentType = value; }
            }
            public string name
            {
                get { return _name; }
                set { _name = value; }
            }
            public string id
            {
                get { return _id; }
                set { _id = value; }
            }
            /// <summary>
            /// Holds the field's display value. For the leave field it holds the JSON array that is
            /// parsed by position.
            /// </summary>
            public string value
            {
                get { return _value; }
                set { _value = value; }
            }
            public string extValue
            {
                get { return _extValue; }
                set { _extValue = value; }
            }
        }

        /// <summary>
        /// The "result" object of the approval-detail response: business id, originator and the
        /// list of form fields.
        /// </summary>
        public class Result
        {
            private string _businessId;
            private string _originatorUserId;
            private List<FormComponentValuesItem> _formComponentValues;

            public string businessId

            {
                get { return _businessId; }
                set { _businessId = value; }
            }
            public string originatorUserId
            {
                get { return _originatorUserId; }
                set { _originatorUserId = value; }
            }
            public List<FormComponentValuesItem> formComponentValues
            {
                get { return _formComponentValues; }
                set { _formComponentValues = value; }
            }
        }

        /// <summary>
        /// The root of the approval-detail response. callHandle reads only result, not success.
        /// </summary>
        public class InstDetailInfo
        {
            private Result _result;
            private string _success;
            public Result result
            {
                get { return _result; }
                set { _result = value; }
            }
            public string success
            {
                get { return _success; }
                set { _success = value; }
            }
        }
    }
}
