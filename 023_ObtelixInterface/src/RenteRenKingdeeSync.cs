/*
 * Pushes personnel master data from the local database to a remote web service one record at a
 * time, and writes identifiers returned by the service back into local tables. SyncMainData checks
 * a switch parameter and takes a static lock. It then logs in, starts a five-minute re-login timer
 * and runs the department, position, personnel-change, employee-info, salary-item, payroll and
 * head-photo steps in that order. Each step reads its own last-sync cutoff from parameter group
 * 60200064, sends JSON built by the GetParamJson overloads through proceedOSF, and saves a new
 * cutoff only when no exception escaped. Per-record outcomes go to an event business log.
 * RePushAll later resends entries logged as failed under the production service name and marks
 * each one through UpdateLog. A parallel set of Test methods uses separate test proxies but reads
 * and writes the same cutoff parameters as production.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Timers;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using COSystemLib.Log;
using Newtonsoft.Json.Linq;
using Obtelix.Interface.EASLogin;
using Obtelix.Interface.WSOSFWebserviceFacade;

namespace Obtelix.Interface
{
    public class RenteRenKingdeeSync
    {
        /// <summary>
        /// 日志
        /// </summary>
        private static ILogger logger_Err = new Logger();
        /// <summary>
        ///数据库类型
        /// </summary>
        static string DbType = new SystemParamValue().getParamValue("60200064", "3");
        /// <summary>
        /// 账套名
        /// </summary>
        static string DcName = new SystemParamValue().getParamValue("60200064", "4");
        /// <summary>
        ///用户名
        /// </summary>
        static string UserName = new SystemParamValue().getParamValue("60200064", "5");
        /// <summary>
        /// 密码
        /// </summary>
        static string Password = new SystemParamValue().getParamValue("60200064", "6");
        /// <summary>
        /// 系统方案
        /// </summary>
        static string SlnName = new SystemParamValue().getParamValue("60200064", "7");
        /// <summary>
        /// 语言
        /// </summary>
        static string Language = new SystemParamValue().getParamValue("60200064", "8");

        /// <summary>
        /// Because the lock object is static, SyncMainData runs one at a time across all threads in
        /// the process. The timer-driven Login handler does not take this lock, so it can run at
        /// the same moment as a sync step.
        /// </summary>
        static object _lock = new object();

        /// <summary>
        /// 主数据逻辑
        /// </summary>
        /// <returns></returns>
        public static bool SyncMainData()
        {
            // 开关控制
            string syncFlag = new SystemParamValue().getParamValue("60200064", "1");
            // The switch must equal the exact text "1". Any other value, including an empty one,
            // returns false before the lock is taken or a timer is created, so nothing is pushed
            // and no cutoff moves.
            if (syncFlag != "1")
            {
                // False here means "switch off" and is indistinguishable to the caller from a
                // failed run.
                return false;
            }
            // A second caller waits here instead of skipping. When the first run finishes, the
            // second one starts a full run of its own, reading whatever cutoffs the first run
            // saved.
            lock (_lock)
            {
                //每5分钟重新登录一次正式环境
                System.Timers.Timer myTimer = new System.Timers.Timer();
                // 在指定时间到的时候执行Login方法   
                myTimer.Elapsed += new ElapsedEventHandler(Login);
                // The interval is in milliseconds: 300 × 1000 = 300000 ms, which is five minutes
                // between re-logins while the steps are running.
                myTimer.Interval = 300 * 1000; //5分钟 
                // Setting Enabled to true already starts the timer, and Start sets the same flag
                // again. Together they start it once, not twice.
                myTimer.Enabled = true;
                // From here until the Stop call below, a re-login fires every five minutes.
                myTimer.Start();

                // Departments run before positions, and positions before personnel changes.
                // Position rows carry an orgNumber, and personnel rows carry positionNumber and
                // depNumber, so a parent created earlier in the same run has already been sent.
                // The step methods return bool, but those results are not checked here. Each step
                // catches its own errors, so one failing step does not stop the later ones.
                try
                {
                    //登录
                    Login();

                    //组织
                    syncOrg();
                    //职位
                    syncPosition();
                    //人员变动
                    syncUserTrack();
                    //雇佣信息
                    syncUserInfo();
                    //获取薪酬项目
                    synSalarySet();
                    //员工薪酬
                    syncUserPay();
                    //同步头像
                    synUserHeadPic();
                }
                catch (Exception x)
                {
                    // Only exceptions thrown straight out of the step calls reach this handler,
                    // because each step catches its own. The whole run then reports false to the
                    // caller.
                    logger_Err.LogException("国贸金蝶推送失败,错误信息" + x.ToString(), x);
                    // The cutoffs of steps that finished before the exception have already been
                    // saved. Those steps are not repeated on the next run; only the unfinished
                    // ones pick up from their old cutoffs.
                    return false;
                }

                // Stops the periodic re-login once every step has returned.
                myTimer.Stop();
            }

            // True means the switch was on and no step exception escaped. It does not mean every
            // record was accepted: per-record failures appear only in the event log.
            return true;
        }

        /// <summary>
        /// 调用webservice接口登录
        /// </summary>
        /// <returns></returns>
        public static void Login()
        {
            // Login failures are logged and swallowed, so callers such as SyncMainData and RePush
            // go on with their web calls even when the login did not succeed.
            try
            {
                // ServicePointManager settings are process-wide. Turning off Expect100Continue
                // makes HTTP requests send their body at once instead of first waiting for a
                // 100-continue reply, and this holds for every later request in the process, not
                // just this proxy.
                ServicePointManager.Expect100Continue = false;

                // A new login proxy is built on each call. Its endpoint comes from the proxy's own
                // configuration, not from the parameters read here.
                EASLoginProxyService service = new EASLoginProxyService();
                string Url = service.Url; //登录用的是真实的地址 
                // Uses the six static values read at type initialization. The database-type text
                // is converted to an integer by CNullToInt before it is passed.
                WSContext wsContext = service.login(UserName, Password, SlnName, DcName, Language, PublicFuction.CNullToInt(DbType));
                // A successful login is written at error level as a synthetic exception, so login
                // successes and failures share the same log.
                logger_Err.LogException("国贸金蝶推送正式环境登录成功", new Exception("国贸金蝶推送正式环境登录成功"));
            }
            catch (Exception x)
            {
                logger_Err.LogException("国贸金蝶推送正式环境登录失败，返回信息" + x.ToString(), new Exception("国贸金蝶正式环境推送登录失败"));
            }
        }


        /// <summary>
        /// 推送部门
        /// </summary>
        /// <returns></returns>
        public static bool syncOrg()
        {
            ///修改系统参数,继续工作
            string nowUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // 上次同步截止时间
            string lastUpdateTime = new SystemParamValue().getParamValue("60200064", "11");
            // Declared outside the try so that the outer catch can log the last request built
            // before a failure.
            string requestJson = string.Empty;
            try
            {
                DataTable pDataTable = new DataTable();
                ParameterList pParamList = new ParameterList();
                pParamList.addParameter("@LastUpdateTime", lastUpdateTime);
                // The stored procedure gets the previous cutoff as text and fills pDataTable with
                // the departments to push. nowUpdateTime was captured before this query, so the
                // saved cutoff never lies after the moment the rows were read.
                DataSource.RunProc("Proc_System_GetRenteRenDepartmentForKingDee", pParamList, pDataTable);
                // With nothing to push, the cutoff still advances to the start time of this run,
                // so the next run queries only from here on.
                if (pDataTable.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200064, 11, nowUpdateTime);
                    return true;
                }

                // One log helper serves every row in the loop.
                HandleMinoFenOA _handleMinoFenOA = new HandleMinoFenOA();
                foreach (DataRow iDataRow in pDataTable.Rows)
                {
                    // A row whose orgName equals one fixed name is skipped entirely: it is not
                    // pushed and not logged. The cutoff still moves past it when the step ends.
                    if (PublicFuction.CNullToStr(iDataRow["orgName"]) == "国贸地产")
                        continue;

                    // Every value ends up as a quoted JSON string, because GetParamJson calls
                    // ToString on each entry. For example, a level of 3 is sent as "3".
                    Hashtable Params = new Hashtable();
                    Params["orgNumber"] = PublicFuction.CNullToStr(iDataRow["orgNumber"]);
                    Params["orgName"] = iDataRow["orgName"].ToString();
                    Params["parentNumber"] = PublicFuction.CNullToStr(iDataRow["parentNumber"]);
                    Params["orgType"] = PublicFuction.CNullToStr(iDataRow["orgType"]);
                    // CNullToInt normalizes the level before it goes into the table.
                    Params["level"] = PublicFuction.CNullToInt(iDataRow["level"]);
                    Params["isSealup"] = PublicFuction.CNullToInt(iDataRow["isSealup"].ToString());

                    // Hashtable enumeration order is hash-based, not insertion order, so the key
                    // order inside the generated "data" object is not the order of the assignments
                    // above.
                    requestJson = GetParamJson(Params);

                    string responseStr = string.Empty;

                    // The interface name picks the remote operation. It is also the switch key in
                    // callback, which decides what gets written back locally.
                    string intefaceName = "synOrgDataService";

                    try
                    {
                        // A fresh service proxy is created for each row.
                        responseStr = new WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch (Exception x)
                    {
                        // A transport or service exception ends only this row. The full exception
                        // text is written both to the logger and, below, into the event log's
                        // message slot.
                        logger_Err.LogException("国贸金蝶推送部门失败，发送信息：" + requestJson + "返回信息" + x.ToString(), new Exception("国贸金蝶推送部门失败"));

                        // Status 1 marks a failure, and "WSOSF/service" is the exact service name
                        // that RePushAll selects. These entries, with their request JSON, can
                        // therefore be resent later. The row's DepartmentID goes into the slot
                        // after orgNumber.
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送部门", Params["orgNumber"].ToString(), iDataRow["DepartmentID"].ToString(),
                         SystemUsers.UserID.ToString(), x.ToString(), requestJson, 1, 8, "推送部门,部门名称：" + Params["orgName"].ToString());
                        // Moves to the next department. The cutoff is still saved at the end, so
                        // this row is not picked up again by the time query.
                        continue;
                    }

                    // Every response, including successful ones, is logged together with the full
                    // request.
                    logger_Err.LogException("国贸金蝶推送部门，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送部门"));

                    // A null or empty response counts as a failure without any attempt to parse
                    // it.
                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送部门", Params["orgNumber"].ToString(), iDataRow["DepartmentID"].ToString(),
                         SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空!", requestJson, 1, 8, "推送部门,部门名称：" + Params["orgName"].ToString());
                        continue;
                    }
                    // JObject.Parse throws if the text is not a JSON object. That exception is not
                    // caught in the loop: it reaches the outer catch, ends the step and leaves the
                    // cutoff unsaved.
                    var obj = JObject.Parse(responseStr);
                    // SelectToken returns null when the response has no "success" property. The
                    // ToString call on the next line then throws, which also reaches the outer
                    // catch.
                    var success = obj.SelectToken("success");
                    // A JSON boolean true prints as "True" through JValue.ToString. Lowercasing
                    // first lets both the boolean and the string "true" count as success.
                    if (success.ToString().ToLower() == "true")
                    {
                        // Writes the remote "id" from the response into the EHRID column of the
                        // local department row. If this write throws, the success entry below is
                        // never logged and the outer catch ends the step.
                        callback(intefaceName, obj, iDataRow["DepartmentID"]);

                        // Status 0 marks success. RePushAll selects only status 1 entries, so this
                        // record is not resent.
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送部门", Params["orgNumber"].ToString(), iDataRow["DepartmentID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送部门成功!", requestJson, 0, 8, "推送部门,部门名称：" + Params["orgName"].ToString());

                    }
                    else
                    {
                        // The body of a rejection is not stored here, only a fixed message. The
                        // request is logged with status 1, though, so RePush can send it again.
                        logger_Err.LogException("国贸金蝶推送部门失败!", new Exception("国贸金蝶推送部门失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送部门", Params["orgNumber"].ToString(), iDataRow["DepartmentID"].ToString(),
                            SystemUsers.UserID.ToString(), "国贸金蝶推送部门失败!", requestJson, 1, 8, "推送部门,部门名称：" + Params["orgName"].ToString());
                    }
                }
            }
            catch (Exception x)
            {

                // Returning false leaves entry 11 unchanged. The next run queries the same time
                // window again, including departments this run already pushed successfully.
                logger_Err.LogException("国贸金蝶推送部门出错,发送信息：" + requestJson + ",错误信息:" + x.Message, x);
                return false;
            }
            // The cutoff is saved only when no exception ended the loop. Rows that failed one by
            // one are recovered through the event log; after an exception the next run queries
            // the same rows again.
            new SystemParamValue().SetParamValue(60200064, 11, nowUpdateTime);

            // True is returned even when single rows failed, because those failures are recorded
            // only in the event log.
            return true;
        }


        /// <summary>
        /// 推送职位
        /// </summary>
        /// <returns></returns>
        public static bool syncPosition()
        {
            ///修改系统参数,继续工作
            //修改时间戳
            string nowUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // **上次 同步截止时间
            string lastUpdateTime = new SystemParamValue().getParamValue("60200064", "12");
            // Kept outside the try so that the outer catch can report the last request built.
            string requestJson = string.Empty;

            // One log helper is shared by every position row.
            HandleMinoFenOA _handleMinoFenOA = new HandleMinoFenOA();

            try
            {
                DataTable pDataTable = new DataTable();
                ParameterList pParamList = new ParameterList();
                pParamList.addParameter("@LastUpdateTime", lastUpdateTime);
                // Returns the positions changed since the cutoff stored in entry 12.
                DataSource.RunProc("Proc_System_GetRenteRenPositionForKingDee", pParamList, pDataTable);
                // An empty result still moves entry 12 forward to this run's start time.
                if (pDataTable.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200064, 12, nowUpdateTime);
                    return true;
                }

                foreach (DataRow iDataRow in pDataTable.Rows)
                {
                    Hashtable Params = new Hashtable();
                    // The positionNumber key is added only when the row has one. New positions are
                    // therefore sent without that key, and the service's reply supplies the number
                    // that callback stores.
                    if (PublicFuction.CNullToStr(iDataRow["positionNumber"]) != "")
                        Params["positionNumber"] = PublicFuction.CNullToStr(iDataRow["positionNumber"]);
                    // The remaining three fields are sent even when empty, because DataRow values
                    // go through ToString.
                    Params["positionName"] = iDataRow["positionName"].ToString();
                    Params["orgNumber"] = iDataRow["orgNumber"].ToString();
                    Params["parentPositionNumber"] = iDataRow["parentPositionNumber"].ToString();

                    // Produces {"data":{...}} holding three or four keys, depending on the check
                    // above.
                    requestJson = GetParamJson(Params);
                    string responseStr = string.Empty;
                    // Also the callback key, which selects the position write-back.
                    string intefaceName = "synPosDataService";

                    try
                    {
                        // One proxy per row, the same as in syncOrg.
                        responseStr = new WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        // The catch has no exception variable, and responseStr is still empty at
                        // this point. Neither the log text nor the event entry carries the error
                        // detail.
                        logger_Err.LogException("国贸金蝶推送职位失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送职位失败"));
                        // Convert.ToString returns an empty string for a missing key, so positions
                        // sent without a number are logged with an empty key instead of throwing.
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送职位", Convert.ToString(Params["positionNumber"]), iDataRow["ID"].ToString(),
                             SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送职位,职位名称：" + Params["positionName"].ToString()
                         );
                        continue;
                    }

                    logger_Err.LogException("国贸金蝶推送职位，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送职位"));

                    // An empty reply is logged as a failure with status 1 and skipped.
                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送职位", Convert.ToString(Params["positionNumber"]), iDataRow["ID"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送职位,职位名称：" + Params["positionName"].ToString());
                        continue;
                    }
                    // Non-JSON text throws here and ends the whole step through the outer catch.
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    // Compared case-sensitively with the text "true", with no lowercasing as in
                    // syncOrg.
                    if (success.ToString() == "true")
                    {
                        // callback reads "positionNumber" from the response and stores it as EHRID
                        // on the System_ParamValue row with ParamTypeID '30' and this row's ID.
                        callback(intefaceName, obj, iDataRow["ID"]);
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送职位", Convert.ToString(Params["positionNumber"]), iDataRow["ID"].ToString(),
                            SystemUsers.UserID.ToString(), "国贸金蝶推送成功", requestJson, 0, 8, "推送职位,职位名称：" + Params["positionName"].ToString());
                    }
                    else
                    {
                        // A rejection is logged with status 1, so RePushAll can resend it.
                        logger_Err.LogException("国贸金蝶推送职位失败!", new Exception("国贸金蝶推送职位失败"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送职位", Convert.ToString(Params["positionNumber"]), iDataRow["ID"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送职位失败", requestJson, 1, 8, "推送职位,职位名称：" + Params["positionName"].ToString());
                    }
                }
            }
            catch (Exception x)
            {
                // An escaped exception returns false and keeps entry 12 as it was, so the same
                // window is queried again next run.
                logger_Err.LogException("国贸金蝶推送职位出错,发送信息：" + requestJson, x);
                return false;
            }
            // Saved even if individual positions failed; those are left to the event log.
            new SystemParamValue().SetParamValue(60200064, 12, nowUpdateTime);

            return true;
        }



        /// <summary>
        /// 推送人员变动
        /// </summary>
        /// <returns></returns>
        public static bool syncUserTrack()
        {
            ///修改系统参数,继续工作
            //修改时间戳
            string nowUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // **上次 同步截止时间
            string lastUpdateTime = new SystemParamValue().getParamValue("60200064", "13");
            // Holds the most recent request across all five categories, for the outer catch.
            string requestJson = string.Empty;

            // Shared by every category loop in this method.
            HandleMinoFenOA _handleMinoFenOA = new HandleMinoFenOA();

            try
            {
                DataTable pDataTable = new DataTable();
                ParameterList pParamList = new ParameterList();
                pParamList.addParameter("@LastUpdateTime", lastUpdateTime);
                // One procedure returns every category, told apart by the bizType column.
                DataSource.RunProc("Proc_System_GetRenteRenUserTrackForKingDee", pParamList, pDataTable);
                if (pDataTable.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200064, 13, nowUpdateTime);
                    return true;
                }
                #region 人员到职
                // DataTable.Select with an exact-match filter keeps only the addNew rows; rows of
                // other bizType values are handled by the later regions.
                DataRow[] drAdd = pDataTable.Select("bizType = 'addNew'");
                for (int i = 0; i < drAdd.Length; i++)
                {
                    DataRow iDataRow = drAdd[i];
                    // An addNew request carries no personNumber key, because the person is not yet
                    // known to the service.
                    Hashtable Params = new Hashtable();
                    Params["bizType"] = PublicFuction.CNullToStr(iDataRow["bizType"]);
                    // CNullToDate converts the value, and the date is sent as year-month-day
                    // without a time part.
                    Params["bizDate"] = PublicFuction.CNullToDate(iDataRow["bizDate"]).ToString("yyyy-MM-dd");
                    Params["positionNumber"] = PublicFuction.CNullToStr(iDataRow["positionNumber"]);
                    Params["personName"] = PublicFuction.CNullToStr(iDataRow["personName"]);
                    Params["idCard"] = PublicFuction.CNullToStr(iDataRow["idCard"]);
                    Params["employeeType"] = PublicFuction.CNullToStr(iDataRow["employeeType"]);
                    Params["depNumber"] = PublicFuction.CNullToStr(iDataRow["depNumber"]);
                    // An addNew row that already has a personNumber is skipped. Only people
                    // without a number are created, which keeps a rerun from creating them twice.
                    if (PublicFuction.CNullToStr(iDataRow["personNumber"]) != "")
                        continue;

                    // Built only for rows that passed the personNumber check above.
                    requestJson = GetParamJson(Params);
                    string responseStr = string.Empty;
                    // All five categories call the same interface, and the bizType field inside
                    // the JSON tells them apart.
                    string intefaceName = "synPersonBizService";
                    try
                    {
                        // A new proxy per row, as in the other steps.
                        responseStr = new WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员变动失败"));
                        // The log key is the row's personNumber, which is empty on this path; the
                        // UserID goes into the next slot, for use when the entry is resent.
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动", iDataRow["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                          SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;
                    }
                    logger_Err.LogException("国贸金蝶推送人员变动，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员变动"));

                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动", iDataRow["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                          SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        // An empty reply: failure entry with status 1, then the next new hire.
                        continue;
                    }
                    // Parse errors are not caught per row, so they end all remaining categories of
                    // this step.
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    // A case-sensitive comparison with "true".
                    if (success.ToString() == "true")
                    {
                        // Only this category calls callback. The service's "personNumber" is
                        // stored as EHRID on System_Users for this UserID.
                        callback(intefaceName, obj, iDataRow["UserID"]);
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动", iDataRow["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送成功", requestJson, 0, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                    else
                    {
                        // A rejection keeps the request and status 1, so RePushAll can resend it.
                        logger_Err.LogException("国贸金蝶推送人员变动失败!", new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动", iDataRow["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                          SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动失败", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                }

                #endregion
                #region 雇佣人员
                // The procedure runs again into a fresh table, with the same cutoff parameter. The
                // empHire, fluctuation, leave and reinstate rows therefore come from a second
                // read, taken after the addNew write-backs above.
                DataTable tmpDataTable2 = new DataTable();
                DataSource.RunProc("Proc_System_GetRenteRenUserTrackForKingDee", pParamList, tmpDataTable2);
                // The empHire rows, unlike the addNew rows, carry their personNumber in the
                // request.
                DataRow[] drEmp = tmpDataTable2.Select("bizType = 'empHire'");
                for (int i = 0; i < drEmp.Length; i++)
                {
                    DataRow iDataRow = drEmp[i];
                    Hashtable Params = new Hashtable();
                    Params["bizType"] = PublicFuction.CNullToStr(iDataRow["bizType"]);
                    Params["bizDate"] = PublicFuction.CNullToDate(iDataRow["bizDate"]).ToString("yyyy-MM-dd");
                    Params["positionNumber"] = PublicFuction.CNullToStr(iDataRow["positionNumber"]);
                    Params["personName"] = PublicFuction.CNullToStr(iDataRow["personName"]);
                    Params["idCard"] = PublicFuction.CNullToStr(iDataRow["idCard"]);
                    Params["employeeType"] = PublicFuction.CNullToStr(iDataRow["employeeType"]);
                    Params["depNumber"] = PublicFuction.CNullToStr(iDataRow["depNumber"]);
                    // Included for every category from here on, as the service needs it to
                    // identify an existing person.
                    Params["personNumber"] = PublicFuction.CNullToStr(iDataRow["personNumber"]);

                    requestJson = GetParamJson(Params);
                    string responseStr = string.Empty;
                    string intefaceName = "synPersonBizService";
                    try
                    {
                        // A new proxy per row.
                        responseStr = new WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员变动失败"));
                        // Passes null for the final description argument, where the other branches
                        // pass descriptive text.
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, null);
                        continue;
                    }
                    logger_Err.LogException("国贸金蝶推送人员变动，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员变动"));

                    // An empty reply is logged as a failure and skipped.
                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;
                    }
                    // Malformed JSON escapes to the outer catch here too.
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    // Inverted test: anything other than the exact text "true" is logged as a
                    // failure. No callback runs for empHire, so no EHRID is written back.
                    if (success.ToString() != "true")
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败!", new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                            SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动失败", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                    else
                    {
                        // Success is only logged; the local user row is not changed.
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                         SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动成功", requestJson, 0, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                }
                #endregion
                #region 岗位异动
                // Reuses the drAdd variable for the fluctuation rows read from the second table.
                drAdd = tmpDataTable2.Select("bizType = 'fluctuation'");
                for (int i = 0; i < drAdd.Length; i++)
                {
                    // When the row's PostChange column is "0", the same person is pushed twice
                    // through the same interface: first with a fixed position number, then with
                    // the row's own position. Any other PostChange value takes the single push in
                    // the else branch.
                    DataRow iDataRow = drAdd[i];
                    //如果岗位异动类型为重聘
                    if (iDataRow["PostChange"].ToString().Equals("0"))
                    {
                        #region 重聘离职推送雇佣
                        // The first of the two requests for this row.
                        Hashtable Paramst = new Hashtable();
                        Paramst["bizType"] = PublicFuction.CNullToStr(iDataRow["bizType"]);
                        Paramst["bizDate"] = PublicFuction.CNullToDate(iDataRow["bizDate"]).ToString("yyyy-MM-dd");
                        // A fixed position code that replaces the row's own position in this first
                        // request only.
                        Paramst["positionNumber"] = "701608";
                        Paramst["personName"] = PublicFuction.CNullToStr(iDataRow["personName"]);
                        Paramst["idCard"] = PublicFuction.CNullToStr(iDataRow["idCard"]);
                        Paramst["employeeType"] = PublicFuction.CNullToStr(iDataRow["employeeType"]);
                        Paramst["depNumber"] = PublicFuction.CNullToStr(iDataRow["depNumber"]);
                        Paramst["personNumber"] = PublicFuction.CNullToStr(iDataRow["personNumber"]);

                        // Overwrites requestJson, so an outer failure reports this first request.
                        requestJson = GetParamJson(Paramst);
                        string responseStr = string.Empty;
                        string intefaceName = "synPersonBizService";
                        try
                        {
                            // A new proxy for the first call.
                            responseStr = new WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                        }
                        catch
                        {
                            logger_Err.LogException("国贸金蝶推送人员变动特定职位失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员特定职位变动失败"));
                            _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Paramst["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                              SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员变动特定职位,人员名称：" + Paramst["personName"].ToString() + ";业务类型：" + Paramst["bizType"].ToString());
                            // An exception on the first push skips the row entirely, and the
                            // second push for this person is not sent.
                            continue;
                        }
                        logger_Err.LogException("国贸金蝶推送人员变动特定职位，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员特定职位变动"));

                        if (string.IsNullOrEmpty(responseStr))
                        {
                            logger_Err.LogException("国贸金蝶推送特定职位返回为空!", new Exception("国贸金蝶推送特定职位返回为空"));
                            _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Paramst["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                               SystemUsers.UserID.ToString(), "国贸金蝶推送特定职位返回为空", requestJson, 1, 8, "推送人员变动特定职位,人员名称：" + Paramst["personName"].ToString() + ";业务类型：" + Paramst["bizType"].ToString());
                            // An empty reply to the first push also skips the second push.
                            continue;
                        }
                        // A parse failure here ends the whole step, not just this row.
                        var obj = JObject.Parse(responseStr);
                        var success = obj.SelectToken("success");
                        // A rejection (success not "true") does not skip anything. The second push
                        // below is still sent after the failure is logged.
                        if (success.ToString() != "true")
                        {
                            logger_Err.LogException("国贸金蝶推送人员特定职位变动失败!", new Exception("国贸金蝶推送人员特定职位变动失败"));
                            _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Paramst["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                              SystemUsers.UserID.ToString(), "国贸金蝶推送人员特定职位变动失败", requestJson, 1, 8, "推送人员变动特定职位,人员名称：" + Paramst["personName"].ToString() + ";业务类型：" + Paramst["bizType"].ToString());
                        }
                        else
                        {
                            _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Paramst["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                               SystemUsers.UserID.ToString(), "国贸金蝶推送人员特定职位变动成功", requestJson, 0, 8, "推送人员变动特定职位,人员名称：" + Paramst["personName"].ToString() + ";业务类型：" + Paramst["bizType"].ToString());
                        }
                        #endregion
                        #region 重聘雇佣推送雇佣
                        // The second request: same fields as the first, but with the row's own
                        // positionNumber.
                        Hashtable Params = new Hashtable();
                        Params["bizType"] = PublicFuction.CNullToStr(iDataRow["bizType"]);
                        Params["bizDate"] = PublicFuction.CNullToDate(iDataRow["bizDate"]).ToString("yyyy-MM-dd");
                        Params["positionNumber"] = PublicFuction.CNullToStr(iDataRow["positionNumber"]);
                        Params["personName"] = PublicFuction.CNullToStr(iDataRow["personName"]);
                        Params["idCard"] = PublicFuction.CNullToStr(iDataRow["idCard"]);
                        Params["employeeType"] = PublicFuction.CNullToStr(iDataRow["employeeType"]);
                        Params["depNumber"] = PublicFuction.CNullToStr(iDataRow["depNumber"]);
                        Params["personNumber"] = PublicFuction.CNullToStr(iDataRow["personNumber"]);

                        requestJson = GetParamJson(Params);
                        // A separate variable, so the first reply stays apart from the second in
                        // the logs.
                        string responseStr2 = string.Empty;

                        try
                        {
                            // intefaceName is still the value set for the first push, so both
                            // calls go to the same operation.
                            responseStr2 = new WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                        }
                        catch
                        {
                            logger_Err.LogException("国贸金蝶推送人员变动失败，发送信息：" + requestJson + "返回信息" + responseStr2, new Exception("国贸金蝶推送人员变动失败"));
                            _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                             SystemUsers.UserID.ToString(), responseStr2, requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                            // Continue here only skips the logging below; the first push has
                            // already been recorded.
                            continue;
                        }
                        logger_Err.LogException("国贸金蝶推送人员变动，发送信息：" + requestJson + "返回信息：" + responseStr2, new Exception("国贸金蝶推送人员变动"));

                        if (string.IsNullOrEmpty(responseStr2))
                        {
                            logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                            _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                               SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                            continue;

                        }
                        // The second reply is parsed on its own; a malformed body throws to the
                        // outer catch.
                        var obj2 = JObject.Parse(responseStr2);
                        var success2 = obj2.SelectToken("success");
                        // The result of the second push is logged independently of the first.
                        if (success2.ToString() != "true")
                        {
                            logger_Err.LogException("国贸金蝶推送人员变动失败!", new Exception("国贸金蝶推送人员变动失败"));
                            _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                            SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动失败", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        }
                        else
                        {
                            _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动成功", requestJson, 0, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        }
                        #endregion
                    }
                    else
                    {
                        // The single-push path for fluctuation rows whose PostChange is not "0".
                        Hashtable Params = new Hashtable();
                        Params["bizType"] = PublicFuction.CNullToStr(iDataRow["bizType"]);
                        Params["bizDate"] = PublicFuction.CNullToDate(iDataRow["bizDate"]).ToString("yyyy-MM-dd");
                        // Unlike the first push of the PostChange "0" path, the row's own position
                        // is sent.
                        Params["positionNumber"] = PublicFuction.CNullToStr(iDataRow["positionNumber"]);
                        Params["personName"] = PublicFuction.CNullToStr(iDataRow["personName"]);
                        Params["idCard"] = PublicFuction.CNullToStr(iDataRow["idCard"]);
                        Params["employeeType"] = PublicFuction.CNullToStr(iDataRow["employeeType"]);
                        Params["depNumber"] = PublicFuction.CNullToStr(iDataRow["depNumber"]);
                        Params["personNumber"] = PublicFuction.CNullToStr(iDataRow["personNumber"]);

                        requestJson = GetParamJson(Params);
                        string responseStr = string.Empty;
                        string intefaceName = "synPersonBizService";
                        try
                        {
                            // One call for this row.
                            responseStr = new WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                        }
                        catch
                        {
                            logger_Err.LogException("国贸金蝶推送人员变动失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员变动失败"));
                            _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                              SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                            continue;
                        }
                        logger_Err.LogException("国贸金蝶推送人员变动，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员变动"));

                        if (string.IsNullOrEmpty(responseStr))
                        {
                            logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                            _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                               SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                            continue;

                        }
                        var obj = JObject.Parse(responseStr);
                        var success = obj.SelectToken("success");
                        // Failure and success only produce log entries; no write-back happens.
                        if (success.ToString() != "true")
                        {
                            logger_Err.LogException("国贸金蝶推送人员变动失败!", new Exception("国贸金蝶推送人员变动失败"));
                            _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                              SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动失败", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        }
                        else
                        {
                            _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动成功", requestJson, 0, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        }
                    }

                }
                #endregion
                #region 人员离职
                // The leave rows, read from the same second table.
                drAdd = tmpDataTable2.Select("bizType = 'leave'");
                for (int i = 0; i < drAdd.Length; i++)
                {
                    DataRow iDataRow = drAdd[i];
                    Hashtable Params = new Hashtable();
                    Params["bizType"] = PublicFuction.CNullToStr(iDataRow["bizType"]);
                    Params["bizDate"] = PublicFuction.CNullToDate(iDataRow["bizDate"]).ToString("yyyy-MM-dd");
                    Params["positionNumber"] = PublicFuction.CNullToStr(iDataRow["positionNumber"]);
                    Params["personName"] = PublicFuction.CNullToStr(iDataRow["personName"]);
                    Params["idCard"] = PublicFuction.CNullToStr(iDataRow["idCard"]);
                    Params["employeeType"] = PublicFuction.CNullToStr(iDataRow["employeeType"]);
                    Params["depNumber"] = PublicFuction.CNullToStr(iDataRow["depNumber"]);
                    Params["personNumber"] = PublicFuction.CNullToStr(iDataRow["personNumber"]);

                    requestJson = GetParamJson(Params);
                    string responseStr = string.Empty;
                    string intefaceName = "synPersonBizService";
                    try
                    {
                        responseStr = new WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员变动失败"));
                        // The message slot gets a fixed text instead of responseStr, which is
                        // still empty after an exception.
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                          SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动失败", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;
                    }
                    logger_Err.LogException("国贸金蝶推送人员变动，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员变动"));

                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;

                    }
                    // Parse errors end the remaining leave and reinstate rows along with the step.
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    if (success.ToString() != "true")
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败!", new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动失败", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                    else
                    {
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动特定职位", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动成功", requestJson, 0, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                }
                #endregion
                #region 人员复职
                // The reinstate rows, the last category read from the second table.
                drAdd = tmpDataTable2.Select("bizType = 'reinstate'");
                for (int i = 0; i < drAdd.Length; i++)
                {
                    DataRow iDataRow = drAdd[i];
                    Hashtable Params = new Hashtable();
                    Params["bizType"] = PublicFuction.CNullToStr(iDataRow["bizType"]);
                    Params["bizDate"] = PublicFuction.CNullToDate(iDataRow["bizDate"]).ToString("yyyy-MM-dd");
                    Params["positionNumber"] = PublicFuction.CNullToStr(iDataRow["positionNumber"]);
                    Params["personName"] = PublicFuction.CNullToStr(iDataRow["personName"]);
                    Params["idCard"] = PublicFuction.CNullToStr(iDataRow["idCard"]);
                    Params["employeeType"] = PublicFuction.CNullToStr(iDataRow["employeeType"]);
                    Params["depNumber"] = PublicFuction.CNullToStr(iDataRow["depNumber"]);
                    Params["personNumber"] = PublicFuction.CNullToStr(iDataRow["personNumber"]);

                    requestJson = GetParamJson(Params);
                    String responseStr = string.Empty;
                    string intefaceName = "synPersonBizService";
                    try
                    {
                        // Same interface and payload shape as the other categories; only bizType
                        // differs.
                        responseStr = new WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;
                    }
                    logger_Err.LogException("国贸金蝶推送人员变动，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员变动"));

                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;

                    }
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    // Exact, case-sensitive comparison with "true".
                    if (success.ToString() != "true")
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败!", new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动失败", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                    else
                    {
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动成功", requestJson, 0, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                }
                #endregion
            }
            catch (Exception x)
            {

                // Returns false and keeps entry 13. The whole window, all five categories, is
                // queried again next run, including rows already accepted.
                logger_Err.LogException("国贸金蝶推送人员变动出错,发送信息：" + requestJson, x);
                return false;
            }
            // All five categories share one cutoff, parameter 13, which moves forward even if rows
            // of some categories failed, unless an exception ended the step.
            new SystemParamValue().SetParamValue(60200064, 13, nowUpdateTime);

            // True only says that no exception escaped the five category loops.
            return true;
        }

        /// <summary>
        /// 推送人员信息
        /// </summary>
        /// <returns></returns>
        public static bool syncUserInfo()
        {
            ///修改系统参数,继续工作
            //修改时间戳
            string nowUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // **上次 同步截止时间
            string lastUpdateTime = new SystemParamValue().getParamValue("60200064", "14");
            // Outer-scope request text, for the catch handler.
            string requestJson = string.Empty;

            HandleMinoFenOA _handleMinoFenOA = new HandleMinoFenOA();

            try
            {
                DataTable pDataTable = new DataTable();
                ParameterList pParamList = new ParameterList();
                pParamList.addParameter("@LastUpdateTime", lastUpdateTime);
                // Returns the people whose details changed since entry 14; each row supplies the
                // personNumber and UserID used below.
                DataSource.RunProc("Proc_System_GetRenteRenUserForKingDee", pParamList, pDataTable);
                if (pDataTable.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200064, 14, nowUpdateTime);
                    return true;
                }

                foreach (DataRow iDataRow in pDataTable.Rows)
                {
                    Hashtable Params = new Hashtable();
                    // personNumber is the only top-level key next to the six detail sections.
                    Params["personNumber"] = iDataRow["personNumber"].ToString();
                    DataSet dataSet = new DataSet();
                    ParameterList pParameterList = new ParameterList();
                    // A second procedure runs for each person before the web call, so this step
                    // costs one extra database round-trip per person.
                    pParameterList.addParameter("@UserID", iDataRow["UserID"].ToString());
                    // The DataSet must contain six result tables, in the order
                    // GetParamJson(Params, dataSet) expects; fewer tables make Tables[i] throw and
                    // end the step through the outer catch.
                    DataSource.RunProc("Proc_System_GetRenteRenUserInfoForKingDee", pParameterList, dataSet);

                    // Builds the data object with personNumber, five arrays and one baseInfos
                    // object.
                    requestJson = GetParamJson(Params, dataSet);

                    string responseStr = string.Empty;
                    // There is no callback branch for this interface; a successful push is only
                    // logged.
                    string intefaceName = "synPersonDataService";

                    try
                    {
                        responseStr = new WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        // As in the other steps, responseStr is empty in this catch, so no error
                        // detail is recorded.
                        logger_Err.LogException("国贸金蝶推送人员信息失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员信息失败"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送人员信息", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                             SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员信息,人员编码：" + Params["personNumber"].ToString()
                         );
                        continue;
                    }

                    logger_Err.LogException("国贸金蝶推送人员信息，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员信息"));

                    // An empty reply counts as a failed push for this person.
                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送人员信息", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员信息,人员编码：" + Params["personNumber"].ToString());
                        continue;
                    }
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    // A missing "success" token is treated as a failure here rather than throwing,
                    // unlike most other steps.
                    if (success == null || success.ToString() != "true")
                    {
                        logger_Err.LogException("国贸金蝶推送人员信息失败!", new Exception("国贸金蝶推送人员信息失败"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送人员信息", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送人员信息失败", requestJson, 1, 8, "推送人员信息,人员编码：" + Params["personNumber"].ToString());
                    }
                    else
                    {
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送人员信息", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                            SystemUsers.UserID.ToString(), "国贸金蝶推送人员信息成功", requestJson, 0, 8, "推送人员信息,人员编码：" + Params["personNumber"].ToString());
                    }
                }
            }
            catch (Exception x)
            {

                // Returns false and keeps entry 14, so the whole window is retried next run.
                logger_Err.LogException("国贸金蝶推送人员信息出错,发送信息：" + requestJson, x);
                return false;
            }
            // Advances entry 14 even when some people failed.
            new SystemParamValue().SetParamValue(60200064, 14, nowUpdateTime);

            return true;
        }

        /// <summary>
        /// 获取薪酬项目
        /// </summary>
        /// <returns></returns>
        public static bool synSalarySet()
        {
            ///修改系统参数,继续工作
            //修改时间戳
            string nowUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // **上次 同步截止时间
            string lastUpdateTime = new SystemParamValue().getParamValue("60200064", "15");
            // Reported by the outer catch if parsing or the callback throws.
            string requestJson = string.Empty;

            HandleMinoFenOA _handleMinoFenOA = new HandleMinoFenOA();


            try
            {
                //筛选方式：0-启用项目，1-计税项目
                Hashtable Params = new Hashtable();
                // The filter value is sent as the string "1".
                Params["filterType"] = "1";
                requestJson = GetParamJson(Params);
                String responseStr = string.Empty;
                // This step makes one request rather than one per row; it fetches an item list
                // instead of pushing records.
                String intefaceName = "getScmpcalNumberService";
                try
                {
                    // One call to the service with just the filter.
                    responseStr = new WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                }
                catch
                {
                    logger_Err.LogException("国贸金蝶获取薪酬项目信息失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶获取薪酬项目信息失败"));
                    _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶获取薪酬项目信息", "", "",
                     SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "获取薪酬项目");
                    // Returns false right away, leaving entry 15 unchanged. The event entry has
                    // empty key and id slots because there is no local record.
                    return false;
                }
                logger_Err.LogException("国贸金蝶获取薪酬项目信息，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶获取薪酬项目信息"));

                if (string.IsNullOrEmpty(responseStr))
                {
                    logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                    _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶获取薪酬项目信息", "", "",
                     SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "获取薪酬项目");
                    // An empty reply also returns false and keeps entry 15.
                    return false;
                }
                // Non-JSON text throws to the outer catch, which also returns false.
                var obj = JObject.Parse(responseStr);
                var success = obj.SelectToken("success");
                // A case-sensitive success test. A missing token throws and ends the step with
                // false.
                if (success.ToString() == "true")
                {
                    // callback takes no key here. It reads "itemList" and rebuilds the local
                    // salary-item table from it.
                    callback(intefaceName, obj, null);
                    _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶获取薪酬项目信息", "", "",
                         SystemUsers.UserID.ToString(), "国贸金蝶获取薪酬项目信息成功", requestJson, 0, 8, "获取薪酬项目");
                }
                else
                {
                    // A rejection is logged, but control then falls through and entry 15 still
                    // advances.
                    logger_Err.LogException("国贸金蝶获取薪酬项目失败!", new Exception("国贸金蝶获取薪酬项目信息失败"));
                    _handleMinoFenOA.WriteEventBusinessLog("WSOSF/service", intefaceName, "金蝶获取薪酬项目信息", "", "",
                        SystemUsers.UserID.ToString(), "国贸金蝶获取薪酬项目信息失败", requestJson, 1, 8, "获取薪酬项目");
                }
            }
            catch (Exception x)
            {

                // Covers parse errors and exceptions from callback; entry 15 is kept.
                logger_Err.LogException("国贸金蝶获取薪酬项目信息出错,发送信息：" + requestJson, x);
                return false;
            }
            new SystemParamValue().SetParamValue(60200064, 15, nowUpdateTime);

            return true;
        }

        /// <summary>
        /// 推送人员薪酬信息
        /// </summary>
        /// <returns></returns>
        public static bool syncUserPay()
        {
            ///修改系统参数,继续工作
            //修改时间戳
            string nowUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // **上次 同步截止时间
            string lastUpdateTime = new SystemParamValue().getParamValue("60200064", "16");
            // Last request sent, for the outer catch.
            string requestJson = string.Empty;

            HandleMinoFenOA _handleMinoFenOA = new HandleMinoFenOA();

            try
            {
                DataTable pDataTable = new DataTable();
                ParameterList pParamList = new ParameterList();
                pParamList.addParameter("@LastUpdateTime", lastUpdateTime);
                // Each row is one person and pay period; the UserID, personNum, periodYear,
                // periodMonth and userName columns are read below.
                DataSource.RunProc("Proc_System_GetRenteRenUserPayForKingDee", pParamList, pDataTable);
                if (pDataTable.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200064, 16, nowUpdateTime);
                    return true;
                }

                foreach (DataRow iDataRow in pDataTable.Rows)
                {
                    Hashtable Params = new Hashtable();
                    // This step sends "personNum", not the "personNumber" key used by the
                    // personnel steps.
                    Params["personNum"] = iDataRow["personNum"].ToString();
                    Params["periodYear"] = iDataRow["periodYear"].ToString();
                    Params["periodMonth"] = iDataRow["periodMonth"].ToString();
                    DataTable dataTable = new DataTable();
                    ParameterList pParameterList = new ParameterList();
                    pParameterList.addParameter("@UserID", iDataRow["UserID"].ToString());
                    // Pay month is year × 100 + month. A month of 7 adds 7 to year × 100, so the
                    // last two digits read 07 and the leading digits are the year.
                    pParameterList.addParameter("@PayMonth", (PublicFuction.CNullToInt(iDataRow["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(iDataRow["periodMonth"].ToString())).ToString());
                    // Loads the pay items for that person and month; each row needs cmpItemNum and
                    // PersonMoney columns.
                    DataSource.RunProc("Proc_System_GetRenteRenUserPayDetailForKingDee", pParameterList, dataTable);

                    // Wraps the three person fields and a map of item number to amount into a
                    // one-element dataList.
                    requestJson = GetParamJson(Params, dataTable);

                    string responseStr = string.Empty;
                    // There is no callback branch for this interface; results are only logged.
                    string intefaceName = "synScmpcalDataService";

                    try
                    {
                        responseStr = new WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员薪酬信息失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员薪酬信息失败"));
                        // The log key is the same year × 100 + month value, recomputed from the
                        // strings in Params; UserID goes into the id slot.
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送人员薪酬信息", (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString(), iDataRow["UserID"].ToString(),
                             SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员薪酬信息,名称：" + iDataRow["userName"].ToString() + ";年月：" + (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString()
                         );
                        continue;
                    }

                    logger_Err.LogException("国贸金蝶推送人员薪酬信息，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员薪酬信息"));

                    // An empty reply counts as a failure for this person and month.
                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送人员薪酬信息", (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString(), iDataRow["UserID"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员薪酬信息,名称：" + iDataRow["userName"].ToString() + ";年月：" + (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString());
                        continue;
                    }
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    // A case-sensitive comparison; a missing token throws and ends the step.
                    if (success.ToString() != "true")
                    {
                        logger_Err.LogException("国贸金蝶推送人员薪酬信息失败!", new Exception("国贸金蝶推送人员薪酬信息失败"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送人员薪酬信息", (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString(), iDataRow["UserID"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送人员薪酬信息失败", requestJson, 1, 8, "推送人员薪酬信息,名称：" + iDataRow["userName"].ToString() + ";年月：" + (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString());
                    }
                    else
                    {
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送人员薪酬信息", (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString(), iDataRow["UserID"].ToString(),
                            SystemUsers.UserID.ToString(), "国贸金蝶推送人员薪酬信息成功", requestJson, 0, 8, "推送人员薪酬信息,名称：" + iDataRow["userName"].ToString() + ";年月：" + (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString());
                    }
                }
            }
            catch (Exception x)
            {

                // Returns false and keeps entry 16, so every person and month in the window is
                // sent again next run.
                logger_Err.LogException("国贸金蝶推送人员薪酬信息出错,发送信息：" + requestJson, x);
                return false;
            }
            // Saved even if individual pay records failed.
            new SystemParamValue().SetParamValue(60200064, 16, nowUpdateTime);

            return true;
        }

        /// <summary>
        /// 同步头像
        /// </summary>
        /// <returns></returns>
        public static bool synUserHeadPic()
        {
            ///修改系统参数,继续工作
            //修改时间戳
            string nowUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // **上次 同步截止时间
            string lastUpdateTime = new SystemParamValue().getParamValue("60200064", "17");
            // Only set once a photo file has been read, so the outer catch logs a fixed
            // placeholder instead of it.
            string requestJson = string.Empty;

            HandleMinoFenOA _handleMinoFenOA = new HandleMinoFenOA();

            try
            {
                DataTable pDataTable = new DataTable();
                ParameterList pParamList = new ParameterList();
                pParamList.addParameter("@LastUpdateTime", lastUpdateTime);
                // Each row supplies personNumber, a relative file URL and userName.
                DataSource.RunProc("Proc_System_GetRenteRenUserHeadPicForKingDee", pParamList, pDataTable);
                if (pDataTable.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200064, 17, nowUpdateTime);
                    return true;
                }

                #region 新增
                COSystemLib.Ado.SystemFile.FileInfo file = new COSystemLib.Ado.SystemFile.FileInfo();

                foreach (DataRow iDataRow in pDataTable.Rows)
                {
                    // Also used as the log key and as the id slot of the event log.
                    String personNumber = iDataRow["personNumber"].ToString();
                    String URL = iDataRow["URL"].ToString();
                    // The file path is a fixed local root directory followed by the URL column as
                    // stored, with no separator added.
                    String path = "D:\\WyglWeb\\" + URL;
                    // A missing file is written only to the logger and never to the event log, so
                    // RePushAll has nothing to resend. The cutoff still moves past this person.
                    if (!File.Exists(path))
                    {
                        logger_Err.LogException("国贸金蝶推送人员头像信息失败，personNumber：" + personNumber + ",头像文件不存在", new Exception("国贸金蝶推送人员头像信息失败"));
                        continue;
                    }

                    // The whole file is loaded into memory. Base64 grows it by about a third: a
                    // 3000-byte file becomes 4000 characters.
                    byte[] bytes = File.ReadAllBytes(path);
                    String base64Str = Convert.ToBase64String(bytes);
                    // The data URI prefix names PNG whatever the file's real format is.
                    base64Str = "data:image/png;base64," + base64Str;

                    Hashtable Params = new Hashtable();
                    Params["personNumber"] = personNumber;
                    Params["fileBase64"] = base64Str;

                    // The request, with the full base64 text, is what the event log stores; the
                    // logger messages below replace it with a placeholder.
                    requestJson = GetParamJson(Params);

                    string responseStr = string.Empty;
                    // No callback branch exists for this interface.
                    string intefaceName = "synPersonPhotoService";

                    try
                    {
                        // One call per photo, with a new proxy.
                        responseStr = new WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员头像信息失败，发送信息：" + "【字节太长省略】" + "personNumber：" + personNumber + "返回信息" + responseStr, new Exception("国贸金蝶推送人员头像信息失败"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送人员头像信息", Params["personNumber"].ToString(), Params["personNumber"].ToString(),
                             SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员头像,姓名：" + iDataRow["userName"].ToString()
                         );
                    }

                    // Logs the person and reply but not the image payload.
                    logger_Err.LogException("国贸金蝶推送人员头像信息，发送信息：" + "【字节太长省略】" + "personNumber：" + personNumber + " 返回信息：" + responseStr, new Exception("国贸金蝶推送人员头像信息"));

                    // Empty replies land here, which includes the case where the call above threw.
                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送人员头像信息", Params["personNumber"].ToString(), Params["personNumber"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员头像,姓名：" + iDataRow["userName"].ToString());
                        continue;
                    }
                    // A parse error ends the remaining photos through the outer catch.
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    if (success.ToString() != "true")
                    {
                        logger_Err.LogException("国贸金蝶推送人员头像信息失败!", new Exception("国贸金蝶推送人员头像信息失败"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送人员头像信息", Params["personNumber"].ToString(), Params["personNumber"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送人员头像信息失败", requestJson, 1, 8, "推送人员头像,姓名：" + iDataRow["userName"].ToString());
                    }
                    else
                    {
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSF/service", intefaceName, "金蝶推送人员头像信息", Params["personNumber"].ToString(), Params["personNumber"].ToString(),
                            SystemUsers.UserID.ToString(), "国贸金蝶推送人员头像信息成功", requestJson, 0, 8, "推送人员头像,姓名：" + iDataRow["userName"].ToString());
                    }
                }
                #endregion

            }
            catch (Exception x)
            {

                // The request is replaced by a placeholder in this message too; entry 17 is kept,
                // so the window is retried.
                logger_Err.LogException("国贸金蝶推送人员头像信息出错,发送信息：" + "【字节太长省略】", x);
                return false;
            }
            // Advances entry 17 even when photos were missing or rejected.
            new SystemParamValue().SetParamValue(60200064, 17, nowUpdateTime);

            return true;
        }


        #region --测试环境代码--

        /// <summary>
        /// 调用webservice接口登录
        /// </summary>
        /// <returns></returns>
        public static void LoginTest()
        {
            // Same behaviour as Login, but through the test login proxy, with the same six static
            // connection values.
            try
            {
                // The same process-wide change to ServicePointManager as in Login.
                ServicePointManager.Expect100Continue = false;

                // The test login proxy takes its endpoint from its own configuration.
                EASLoginTest.EASLoginProxyService service = new EASLoginTest.EASLoginProxyService();
                string Url = service.Url; //登录用的是真实的地址 
                EASLoginTest.WSContext wsContext = service.login(UserName, Password, SlnName, DcName, Language, PublicFuction.CNullToInt(DbType));
                logger_Err.LogException("国贸金蝶推送测试环境登录成功", new Exception("国贸金蝶推送测试环境登录成功"));
            }
            catch (Exception x)
            {
                logger_Err.LogException("国贸金蝶推送测试环境登录失败，返回信息" + x.ToString(), new Exception("国贸金蝶推送测试环境登录失败"));
            }
        }


        /// <summary>
        /// 推送部门
        /// </summary>
        /// <returns></returns>
        public static bool syncOrgTest()
        {
            ///修改系统参数,继续工作
            string nowUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // 上次同步截止时间
            string lastUpdateTime = new SystemParamValue().getParamValue("60200064", "11");
            // This test variant reads and writes entry 11, the same cutoff as syncOrg. Running it
            // moves the production cutoff forward, so departments it covered are not queried again
            // by syncOrg.
            string requestJson = string.Empty;

            // A log helper shared across rows, as in production.
            HandleMinoFenOA _handleMinoFenOA = new HandleMinoFenOA();

            try
            {
                DataTable pDataTable = new DataTable();
                ParameterList pParamList = new ParameterList();
                pParamList.addParameter("@LastUpdateTime", lastUpdateTime);
                // The same procedure and cutoff parameter as production.
                DataSource.RunProc("Proc_System_GetRenteRenDepartmentForKingDee", pParamList, pDataTable);
                if (pDataTable.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200064, 11, nowUpdateTime);
                    return true;
                }

                foreach (DataRow iDataRow in pDataTable.Rows)
                {
                    // The same single-name skip as in syncOrg.
                    if (PublicFuction.CNullToStr(iDataRow["orgName"]) == "国贸地产")
                        continue;

                    Hashtable Params = new Hashtable();
                    Params["orgNumber"] = PublicFuction.CNullToStr(iDataRow["orgNumber"]);
                    Params["orgName"] = iDataRow["orgName"].ToString();
                    Params["parentNumber"] = PublicFuction.CNullToStr(iDataRow["parentNumber"]);
                    Params["orgType"] = PublicFuction.CNullToStr(iDataRow["orgType"]);
                    Params["level"] = PublicFuction.CNullToInt(iDataRow["level"]);
                    // Integers become quoted strings in the JSON, as in production.
                    Params["isSealup"] = PublicFuction.CNullToInt(iDataRow["isSealup"].ToString());

                    requestJson = GetParamJson(Params);

                    string responseStr = string.Empty;

                    string intefaceName = "synOrgDataService";

                    try
                    {
                        // The test facade proxy; the request format is identical to production.
                        responseStr = new WSOSFWebserviceFacadeTest.WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch (Exception x)
                    {
                        logger_Err.LogException("国贸金蝶推送部门失败，发送信息：" + requestJson + "返回信息" + x.ToString(), new Exception("国贸金蝶推送部门失败"));

                        // Logged under "WSOSFTest/service". RePushAll selects only the production
                        // name, so these failures are not resent in bulk, although RePush itself
                        // has a Test branch.
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送部门", Params["orgNumber"].ToString(), iDataRow["DepartmentID"].ToString(),
                         SystemUsers.UserID.ToString(), x.ToString(), requestJson, 1, 8, "推送部门,部门名称：" + Params["orgName"].ToString());

                        continue;
                    }

                    logger_Err.LogException("国贸金蝶推送部门，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送部门"));

                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送部门", Params["orgNumber"].ToString(), iDataRow["DepartmentID"].ToString(),
                         SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送部门,部门名称：" + Params["orgName"].ToString());
                        continue;
                    }
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    // The same case-insensitive check as syncOrg.
                    if (success.ToString().ToLower() == "true")
                    {
                        // A successful test push also writes the returned id into the local
                        // department row.
                        callback(intefaceName, obj, iDataRow["DepartmentID"]);

                        // The success and rejection entries put orgNumber into the id slot, while
                        // the exception and empty-reply entries above use DepartmentID.
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送部门", Params["orgNumber"].ToString(), Params["orgNumber"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送部门成功!", requestJson, 0, 8, "推送部门,部门名称：" + Params["orgName"].ToString());

                    }
                    else
                    {
                        logger_Err.LogException("国贸金蝶推送部门失败!", new Exception("国贸金蝶推送部门失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送部门", Params["orgNumber"].ToString(), Params["orgNumber"].ToString(),
                            SystemUsers.UserID.ToString(), "国贸金蝶推送部门失败!", requestJson, 1, 8, "推送部门,部门名称：" + Params["orgName"].ToString());
                    }
                }
            }
            catch (Exception x)
            {

                logger_Err.LogException("国贸金蝶推送部门出错,发送信息：" + requestJson + ",错误信息:" + x.Message, x);
                return false;
            }
            // Writes entry 11, shared with production.
            new SystemParamValue().SetParamValue(60200064, 11, nowUpdateTime);

            return true;
        }


        /// <summary>
        /// 推送职位
        /// </summary>
        /// <returns></returns>
        public static bool syncPositionTest()
        {
            ///修改系统参数,继续工作
            //修改时间戳
            string nowUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // **上次 同步截止时间
            string lastUpdateTime = new SystemParamValue().getParamValue("60200064", "12");
            // Outer-scope request text for the catch.
            string requestJson = string.Empty;

            HandleMinoFenOA _handleMinoFenOA = new HandleMinoFenOA();

            try
            {
                DataTable pDataTable = new DataTable();
                ParameterList pParamList = new ParameterList();
                pParamList.addParameter("@LastUpdateTime", lastUpdateTime);
                // Same query and cutoff entry 12 as syncPosition.
                DataSource.RunProc("Proc_System_GetRenteRenPositionForKingDee", pParamList, pDataTable);
                if (pDataTable.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200064, 12, nowUpdateTime);
                    return true;
                }

                foreach (DataRow iDataRow in pDataTable.Rows)
                {

                    Hashtable Params = new Hashtable();
                    // The same rule: a missing position number leaves the key out.
                    if (PublicFuction.CNullToStr(iDataRow["positionNumber"]) != "")
                        Params["positionNumber"] = PublicFuction.CNullToStr(iDataRow["positionNumber"]);
                    Params["positionName"] = iDataRow["positionName"].ToString();
                    Params["orgNumber"] = iDataRow["orgNumber"].ToString();
                    Params["parentPositionNumber"] = iDataRow["parentPositionNumber"].ToString();

                    requestJson = GetParamJson(Params);
                    string responseStr = string.Empty;
                    string intefaceName = "synPosDataService";

                    try
                    {
                        // Sent to the test facade.
                        responseStr = new WSOSFWebserviceFacadeTest.WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        // responseStr is empty in this catch, as in production.
                        logger_Err.LogException("国贸金蝶推送职位失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送职位失败"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送职位", Convert.ToString(Params["positionNumber"]), iDataRow["ID"].ToString(),
                             SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送职位,职位名称：" + Params["positionName"].ToString()
                         );
                        continue;
                    }

                    logger_Err.LogException("国贸金蝶推送职位，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送职位"));

                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送职位", Convert.ToString(Params["positionNumber"]), iDataRow["ID"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送职位,职位名称：" + Params["positionName"].ToString());
                        continue;
                    }
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    // A case-sensitive success test.
                    if (success.ToString() == "true")
                    {
                        // The test success path also writes the returned position number into the
                        // local parameter row.
                        callback(intefaceName, obj, iDataRow["ID"]);
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送职位", Convert.ToString(Params["positionNumber"]), iDataRow["ID"].ToString(),
                            SystemUsers.UserID.ToString(), "国贸金蝶推送成功", requestJson, 0, 8, "推送职位,职位名称：" + Params["positionName"].ToString());
                    }
                    else
                    {
                        logger_Err.LogException("国贸金蝶推送职位失败!", new Exception("国贸金蝶推送职位失败"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送职位", Convert.ToString(Params["positionNumber"]), iDataRow["ID"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送职位失败", requestJson, 1, 8, "推送职位,职位名称：" + Params["positionName"].ToString());
                    }
                }
            }
            catch (Exception x)
            {
                logger_Err.LogException("国贸金蝶推送职位出错,发送信息：" + requestJson, x);
                return false;
            }
            // Shared entry 12; running the test variant affects the production window.
            new SystemParamValue().SetParamValue(60200064, 12, nowUpdateTime);

            return true;
        }



        /// <summary>
        /// 推送人员变动
        /// </summary>
        /// <returns></returns>
        public static bool syncUserTrackTest()
        {
            ///修改系统参数,继续工作
            //修改时间戳
            string nowUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // **上次 同步截止时间
            string lastUpdateTime = new SystemParamValue().getParamValue("60200064", "13");
            // Reported by the outer catch.
            string requestJson = string.Empty;

            HandleMinoFenOA _handleMinoFenOA = new HandleMinoFenOA();

            try
            {
                DataTable pDataTable = new DataTable();
                ParameterList pParamList = new ParameterList();
                pParamList.addParameter("@LastUpdateTime", lastUpdateTime);
                // The first read, used only for addNew rows.
                DataSource.RunProc("Proc_System_GetRenteRenUserTrackForKingDee", pParamList, pDataTable);
                if (pDataTable.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200064, 13, nowUpdateTime);
                    return true;
                }
                #region 人员到职
                DataRow[] drAdd = pDataTable.Select("bizType = 'addNew'");
                for (int i = 0; i < drAdd.Length; i++)
                {
                    DataRow iDataRow = drAdd[i];
                    Hashtable Params = new Hashtable();
                    Params["bizType"] = PublicFuction.CNullToStr(iDataRow["bizType"]);
                    Params["bizDate"] = PublicFuction.CNullToDate(iDataRow["bizDate"]).ToString("yyyy-MM-dd");
                    Params["positionNumber"] = PublicFuction.CNullToStr(iDataRow["positionNumber"]);
                    Params["personName"] = PublicFuction.CNullToStr(iDataRow["personName"]);
                    Params["idCard"] = PublicFuction.CNullToStr(iDataRow["idCard"]);
                    Params["employeeType"] = PublicFuction.CNullToStr(iDataRow["employeeType"]);
                    Params["depNumber"] = PublicFuction.CNullToStr(iDataRow["depNumber"]);
                    // Persons with a number are skipped here too, so only unnumbered people are
                    // created.
                    if (PublicFuction.CNullToStr(iDataRow["personNumber"]) != "")
                        continue;

                    requestJson = GetParamJson(Params);
                    string responseStr = string.Empty;
                    string intefaceName = "synPersonBizService";
                    try
                    {
                        // The test facade receives the addNew requests.
                        responseStr = new WSOSFWebserviceFacadeTest.WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", iDataRow["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                          SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;
                    }
                    logger_Err.LogException("国贸金蝶推送人员变动，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员变动"));

                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", iDataRow["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                          SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;
                    }
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    if (success.ToString() == "true")
                    {
                        // A test success also writes the returned personNumber into System_Users,
                        // the same table production uses.
                        callback(intefaceName, obj, iDataRow["UserID"]);
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", iDataRow["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送成功", requestJson, 0, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                    else
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败!", new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", iDataRow["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                          SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动失败", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                }

                #endregion
                #region 雇佣人员
                DataTable tmpDataTable2 = new DataTable();
                // The second read, for the remaining categories, taken after the addNew
                // write-backs.
                DataSource.RunProc("Proc_System_GetRenteRenUserTrackForKingDee", pParamList, tmpDataTable2);
                DataRow[] drEmp = tmpDataTable2.Select("bizType = 'empHire'");
                for (int i = 0; i < drEmp.Length; i++)
                {
                    DataRow iDataRow = drEmp[i];
                    Hashtable Params = new Hashtable();
                    Params["bizType"] = PublicFuction.CNullToStr(iDataRow["bizType"]);
                    Params["bizDate"] = PublicFuction.CNullToDate(iDataRow["bizDate"]).ToString("yyyy-MM-dd");
                    Params["positionNumber"] = PublicFuction.CNullToStr(iDataRow["positionNumber"]);
                    Params["personName"] = PublicFuction.CNullToStr(iDataRow["personName"]);
                    Params["idCard"] = PublicFuction.CNullToStr(iDataRow["idCard"]);
                    Params["employeeType"] = PublicFuction.CNullToStr(iDataRow["employeeType"]);
                    Params["depNumber"] = PublicFuction.CNullToStr(iDataRow["depNumber"]);
                    Params["personNumber"] = PublicFuction.CNullToStr(iDataRow["personNumber"]);

                    requestJson = GetParamJson(Params);
                    string responseStr = string.Empty;
                    string intefaceName = "synPersonBizService";
                    try
                    {
                        // An empHire push to the test facade.
                        responseStr = new WSOSFWebserviceFacadeTest.WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;
                    }
                    logger_Err.LogException("国贸金蝶推送人员变动，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员变动"));

                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;
                    }
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    // No callback for empHire; only logging.
                    if (success.ToString() != "true")
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败!", new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                            SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动失败", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                    else
                    {
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                         SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动成功", requestJson, 0, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                }
                #endregion
                #region 岗位异动
                // Unlike syncUserTrack, PostChange is not checked here: every fluctuation row is
                // pushed twice, first with the fixed position code, then with its own position.
                drAdd = tmpDataTable2.Select("bizType = 'fluctuation'");
                for (int i = 0; i < drAdd.Length; i++)
                {
                    DataRow iDataRow = drAdd[i];
                    #region 重聘离职推送雇佣
                    Hashtable Params = new Hashtable();
                    Params["bizType"] = PublicFuction.CNullToStr(iDataRow["bizType"]);
                    Params["bizDate"] = PublicFuction.CNullToDate(iDataRow["bizDate"]).ToString("yyyy-MM-dd");
                    // The same fixed code as in production's PostChange "0" path.
                    Params["positionNumber"] = "701608";
                    Params["personName"] = PublicFuction.CNullToStr(iDataRow["personName"]);
                    Params["idCard"] = PublicFuction.CNullToStr(iDataRow["idCard"]);
                    Params["employeeType"] = PublicFuction.CNullToStr(iDataRow["employeeType"]);
                    Params["depNumber"] = PublicFuction.CNullToStr(iDataRow["depNumber"]);
                    Params["personNumber"] = PublicFuction.CNullToStr(iDataRow["personNumber"]);

                    requestJson = GetParamJson(Params);
                    string responseStr = string.Empty;
                    string intefaceName = "synPersonBizService";
                    try
                    {
                        responseStr = new WSOSFWebserviceFacadeTest.WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员特定职位变动失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员特定职位变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                          SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员特定职位,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        // An exception on the first push skips the second push for this person.
                        continue;
                    }
                    logger_Err.LogException("国贸金蝶推送人员特定职位变动，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员特定职位变动"));

                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员特定职位,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        // An empty first reply also skips the second push.
                        continue;
                    }
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    // A rejected first push is logged, and the second push is still sent.
                    if (success.ToString() != "true")
                    {
                        logger_Err.LogException("国贸金蝶推送人员特定职位变动失败!", new Exception("国贸金蝶推送人员特定职位变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                          SystemUsers.UserID.ToString(), "国贸金蝶推送人员特定职位变动失败", requestJson, 1, 8, "推送人员特定职位,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                    else
                    {
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送人员特定职位变动成功", requestJson, 0, 8, "推送人员特定职位,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                    #endregion
                    #region 重聘雇佣推送雇佣
                    // Params is reassigned for the second request instead of declaring a new
                    // table.
                    Params = new Hashtable();
                    Params["bizType"] = PublicFuction.CNullToStr(iDataRow["bizType"]);
                    Params["bizDate"] = PublicFuction.CNullToDate(iDataRow["bizDate"]).ToString("yyyy-MM-dd");
                    Params["positionNumber"] = PublicFuction.CNullToStr(iDataRow["positionNumber"]);
                    Params["personName"] = PublicFuction.CNullToStr(iDataRow["personName"]);
                    Params["idCard"] = PublicFuction.CNullToStr(iDataRow["idCard"]);
                    Params["employeeType"] = PublicFuction.CNullToStr(iDataRow["employeeType"]);
                    Params["depNumber"] = PublicFuction.CNullToStr(iDataRow["depNumber"]);
                    Params["personNumber"] = PublicFuction.CNullToStr(iDataRow["personNumber"]);

                    requestJson = GetParamJson(Params);
                    String responseStr2 = string.Empty;

                    try
                    {
                        // Reuses intefaceName from the first push.
                        responseStr2 = new WSOSFWebserviceFacadeTest.WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败，发送信息：" + requestJson + "返回信息" + responseStr2, new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                         SystemUsers.UserID.ToString(), responseStr2, requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;
                    }
                    logger_Err.LogException("国贸金蝶推送人员变动，发送信息：" + requestJson + "返回信息：" + responseStr2, new Exception("国贸金蝶推送人员变动"));

                    if (string.IsNullOrEmpty(responseStr2))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;
                    }
                    // The second reply is parsed separately.
                    var obj2 = JObject.Parse(responseStr2);
                    var success2 = obj2.SelectToken("success");
                    if (success2.ToString() != "true")
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败!", new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                        SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动失败", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                    else
                    {
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                       SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动成功", requestJson, 0, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                    #endregion
                }
                #endregion
                #region 人员离职
                // Leave rows, handled the same way as in production.
                drAdd = tmpDataTable2.Select("bizType = 'leave'");
                for (int i = 0; i < drAdd.Length; i++)
                {
                    DataRow iDataRow = drAdd[i];
                    Hashtable Params = new Hashtable();
                    Params["bizType"] = PublicFuction.CNullToStr(iDataRow["bizType"]);
                    Params["bizDate"] = PublicFuction.CNullToDate(iDataRow["bizDate"]).ToString("yyyy-MM-dd");
                    Params["positionNumber"] = PublicFuction.CNullToStr(iDataRow["positionNumber"]);
                    Params["personName"] = PublicFuction.CNullToStr(iDataRow["personName"]);
                    Params["idCard"] = PublicFuction.CNullToStr(iDataRow["idCard"]);
                    Params["employeeType"] = PublicFuction.CNullToStr(iDataRow["employeeType"]);
                    Params["depNumber"] = PublicFuction.CNullToStr(iDataRow["depNumber"]);
                    Params["personNumber"] = PublicFuction.CNullToStr(iDataRow["personNumber"]);

                    requestJson = GetParamJson(Params);
                    string responseStr = string.Empty;
                    string intefaceName = "synPersonBizService";
                    try
                    {
                        // One push per leave row.
                        responseStr = new WSOSFWebserviceFacadeTest.WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                          SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;
                    }
                    logger_Err.LogException("国贸金蝶推送人员变动，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员变动"));

                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;
                    }
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    if (success.ToString() != "true")
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败!", new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动失败", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                    else
                    {
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动成功", requestJson, 0, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                }
                #endregion
                #region 人员复职
                // Reinstate rows.
                drAdd = tmpDataTable2.Select("bizType = 'reinstate'");
                for (int i = 0; i < drAdd.Length; i++)
                {
                    DataRow iDataRow = drAdd[i];
                    Hashtable Params = new Hashtable();
                    Params["bizType"] = PublicFuction.CNullToStr(iDataRow["bizType"]);
                    Params["bizDate"] = PublicFuction.CNullToDate(iDataRow["bizDate"]).ToString("yyyy-MM-dd");
                    Params["positionNumber"] = PublicFuction.CNullToStr(iDataRow["positionNumber"]);
                    Params["personName"] = PublicFuction.CNullToStr(iDataRow["personName"]);
                    Params["idCard"] = PublicFuction.CNullToStr(iDataRow["idCard"]);
                    Params["employeeType"] = PublicFuction.CNullToStr(iDataRow["employeeType"]);
                    Params["depNumber"] = PublicFuction.CNullToStr(iDataRow["depNumber"]);
                    Params["personNumber"] = PublicFuction.CNullToStr(iDataRow["personNumber"]);

                    requestJson = GetParamJson(Params);
                    String responseStr = string.Empty;
                    string intefaceName = "synPersonBizService";
                    try
                    {
                        // One push per reinstate row.
                        responseStr = new WSOSFWebserviceFacadeTest.WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;
                    }
                    logger_Err.LogException("国贸金蝶推送人员变动，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员变动"));

                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                        continue;
                    }
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    if (success.ToString() != "true")
                    {
                        logger_Err.LogException("国贸金蝶推送人员变动失败!", new Exception("国贸金蝶推送人员变动失败"));
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动失败", requestJson, 1, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                    else
                    {
                        _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶推送人员变动", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                           SystemUsers.UserID.ToString(), "国贸金蝶推送人员变动成功", requestJson, 0, 8, "推送人员变动,人员名称：" + Params["personName"].ToString() + ";业务类型：" + Params["bizType"].ToString());
                    }
                }
                #endregion
            }
            catch (Exception x)
            {

                // Returns false and keeps entry 13 for both variants.
                logger_Err.LogException("国贸金蝶推送人员变动出错,发送信息：" + requestJson, x);
                return false;
            }
            // Shared entry 13 with syncUserTrack.
            new SystemParamValue().SetParamValue(60200064, 13, nowUpdateTime);

            return true;
        }

        /// <summary>
        /// 推送人员信息
        /// </summary>
        /// <returns></returns>
        public static bool syncUserInfoTest()
        {
            ///修改系统参数,继续工作
            //修改时间戳
            string nowUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // **上次 同步截止时间
            string lastUpdateTime = new SystemParamValue().getParamValue("60200064", "14");
            // Kept for the catch message.
            string requestJson = string.Empty;

            HandleMinoFenOA _handleMinoFenOA = new HandleMinoFenOA();

            try
            {
                DataTable pDataTable = new DataTable();
                ParameterList pParamList = new ParameterList();
                pParamList.addParameter("@LastUpdateTime", lastUpdateTime);
                // Same query and cutoff entry 14 as syncUserInfo.
                DataSource.RunProc("Proc_System_GetRenteRenUserForKingDee", pParamList, pDataTable);
                if (pDataTable.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200064, 14, nowUpdateTime);
                    return true;
                }

                foreach (DataRow iDataRow in pDataTable.Rows)
                {

                    Hashtable Params = new Hashtable();
                    Params["personNumber"] = iDataRow["personNumber"].ToString();
                    DataSet dataSet = new DataSet();
                    ParameterList pParameterList = new ParameterList();
                    pParameterList.addParameter("@UserID", iDataRow["UserID"].ToString());
                    // One extra procedure call per person, filling the six tables GetParamJson
                    // expects.
                    DataSource.RunProc("Proc_System_GetRenteRenUserInfoForKingDee", pParameterList, dataSet);

                    requestJson = GetParamJson(Params, dataSet);

                    string responseStr = string.Empty;
                    string intefaceName = "synPersonDataService";

                    try
                    {
                        // Sent to the test facade.
                        responseStr = new WSOSFWebserviceFacadeTest.WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员信息失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员信息失败"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送人员信息", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                             SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员信息,人员编码：" + Params["personNumber"].ToString()
                         );
                        continue;
                    }

                    logger_Err.LogException("国贸金蝶推送人员信息，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员信息"));

                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送人员信息", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员信息,人员编码：" + Params["personNumber"].ToString());
                        continue;
                    }
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    // The same null check as production: a missing token counts as a failure.
                    if (success == null || success.ToString() != "true")
                    {
                        logger_Err.LogException("国贸金蝶推送人员信息失败!", new Exception("国贸金蝶推送人员信息失败"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送人员信息", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送人员信息失败", requestJson, 1, 8, "推送人员信息,人员编码：" + Params["personNumber"].ToString());
                    }
                    else
                    {
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送人员信息", Params["personNumber"].ToString(), iDataRow["UserID"].ToString(),
                            SystemUsers.UserID.ToString(), "国贸金蝶推送人员信息成功", requestJson, 0, 8, "推送人员信息,人员编码：" + Params["personNumber"].ToString());
                    }
                }
            }
            catch (Exception x)
            {

                logger_Err.LogException("国贸金蝶推送人员信息出错,发送信息：" + requestJson, x);
                return false;
            }
            // Shared entry 14.
            new SystemParamValue().SetParamValue(60200064, 14, nowUpdateTime);

            return true;
        }

        /// <summary>
        /// 获取薪酬项目
        /// </summary>
        /// <returns></returns>
        public static bool synSalarySetTest()
        {
            ///修改系统参数,继续工作
            //修改时间戳
            string nowUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // **上次 同步截止时间
            string lastUpdateTime = new SystemParamValue().getParamValue("60200064", "15");
            // Kept for the catch message.
            string requestJson = string.Empty;

            HandleMinoFenOA _handleMinoFenOA = new HandleMinoFenOA();


            try
            {
                //筛选方式：0-启用项目，1-计税项目
                Hashtable Params = new Hashtable();
                // Sends "0" where synSalarySet sends "1". Both variants pass their reply to the
                // same callback, which replaces the same local table, so whichever ran last
                // decides its contents.
                Params["filterType"] = "0";
                requestJson = GetParamJson(Params);
                String responseStr = string.Empty;
                String intefaceName = "getScmpcalNumberService";
                try
                {
                    // A single request to the test facade.
                    responseStr = new WSOSFWebserviceFacadeTest.WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                }
                catch
                {
                    logger_Err.LogException("国贸金蝶获取薪酬项目信息失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶获取薪酬项目信息失败"));
                    _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶获取薪酬项目信息", "", "",
                     SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "获取薪酬项目");
                    // Returns false and keeps entry 15 on a transport failure.
                    return false;
                }
                logger_Err.LogException("国贸金蝶获取薪酬项目信息，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶获取薪酬项目信息"));

                if (string.IsNullOrEmpty(responseStr))
                {
                    logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                    _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶获取薪酬项目信息", "", "",
                     SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "获取薪酬项目");
                    // An empty reply also returns false.
                    return false;
                }
                var obj = JObject.Parse(responseStr);
                var success = obj.SelectToken("success");
                // A case-sensitive success test; a missing token throws to the outer catch.
                if (success.ToString() == "true")
                {
                    // A test success rebuilds the shared local salary-item table.
                    callback(intefaceName, obj, null);
                    _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶获取薪酬项目信息", "", "",
                         SystemUsers.UserID.ToString(), "国贸金蝶获取薪酬项目信息成功", requestJson, 0, 8, "获取薪酬项目");
                }
                else
                {
                    logger_Err.LogException("国贸金蝶获取薪酬项目失败!", new Exception("国贸金蝶获取薪酬项目信息失败"));
                    _handleMinoFenOA.WriteEventBusinessLog("WSOSFTest/service", intefaceName, "金蝶获取薪酬项目信息", "", "",
                        SystemUsers.UserID.ToString(), "国贸金蝶获取薪酬项目信息失败", requestJson, 1, 8, "获取薪酬项目");
                }
            }
            catch (Exception x)
            {

                logger_Err.LogException("国贸金蝶获取薪酬项目信息出错,发送信息：" + requestJson, x);
                return false;
            }
            // Shared entry 15.
            new SystemParamValue().SetParamValue(60200064, 15, nowUpdateTime);

            return true;
        }

        /// <summary>
        /// 推送人员薪酬信息
        /// </summary>
        /// <returns></returns>
        public static bool syncUserPayTest()
        {
            ///修改系统参数,继续工作
            //修改时间戳
            string nowUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // **上次 同步截止时间
            string lastUpdateTime = new SystemParamValue().getParamValue("60200064", "16");
            // Kept for the catch message.
            string requestJson = string.Empty;

            HandleMinoFenOA _handleMinoFenOA = new HandleMinoFenOA();

            try
            {
                DataTable pDataTable = new DataTable();
                ParameterList pParamList = new ParameterList();
                pParamList.addParameter("@LastUpdateTime", lastUpdateTime);
                // Same person-and-month query and cutoff entry 16.
                DataSource.RunProc("Proc_System_GetRenteRenUserPayForKingDee", pParamList, pDataTable);
                if (pDataTable.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200064, 16, nowUpdateTime);
                    return true;
                }

                foreach (DataRow iDataRow in pDataTable.Rows)
                {
                    Hashtable Params = new Hashtable();
                    Params["personNum"] = iDataRow["personNum"].ToString();
                    Params["periodYear"] = iDataRow["periodYear"].ToString();
                    Params["periodMonth"] = iDataRow["periodMonth"].ToString();
                    DataTable dataTable = new DataTable();
                    ParameterList pParameterList = new ParameterList();
                    pParameterList.addParameter("@UserID", iDataRow["UserID"].ToString());
                    // The same year × 100 + month pay-month value as production.
                    pParameterList.addParameter("@PayMonth", (PublicFuction.CNullToInt(iDataRow["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(iDataRow["periodMonth"].ToString())).ToString());
                    DataSource.RunProc("Proc_System_GetRenteRenUserPayDetailForKingDee", pParameterList, dataTable);

                    // The same dataList shape as production.
                    requestJson = GetParamJson(Params, dataTable);

                    string responseStr = string.Empty;
                    string intefaceName = "synScmpcalDataService";

                    try
                    {
                        // Sent to the test facade.
                        responseStr = new WSOSFWebserviceFacadeTest.WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员薪酬信息失败，发送信息：" + requestJson + "返回信息" + responseStr, new Exception("国贸金蝶推送人员薪酬信息失败"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送人员薪酬信息", (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString(), iDataRow["UserID"].ToString(),
                             SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员薪酬信息,名称：" + iDataRow["userName"].ToString() + ";年月：" + (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString()
                         );
                        continue;
                    }

                    logger_Err.LogException("国贸金蝶推送人员薪酬信息，发送信息：" + requestJson + "返回信息：" + responseStr, new Exception("国贸金蝶推送人员薪酬信息"));

                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送人员薪酬信息", (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString(), iDataRow["UserID"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员薪酬信息,名称：" + iDataRow["userName"].ToString() + ";年月：" + (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString());
                        continue;
                    }
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    // A case-sensitive comparison.
                    if (success.ToString() != "true")
                    {
                        logger_Err.LogException("国贸金蝶推送人员薪酬信息失败!", new Exception("国贸金蝶推送人员薪酬信息失败"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送人员薪酬信息", (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString(), iDataRow["UserID"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送人员薪酬信息失败", requestJson, 1, 8, "推送人员薪酬信息,名称：" + iDataRow["userName"].ToString() + ";年月：" + (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString());
                    }
                    else
                    {
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送人员薪酬信息", (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString(), iDataRow["UserID"].ToString(),
                            SystemUsers.UserID.ToString(), "国贸金蝶推送人员薪酬信息成功", requestJson, 0, 8, "推送人员薪酬信息,名称：" + iDataRow["userName"].ToString() + ";年月：" + (PublicFuction.CNullToInt(Params["periodYear"].ToString()) * 100 + PublicFuction.CNullToInt(Params["periodMonth"].ToString())).ToString());
                    }
                }
            }
            catch (Exception x)
            {

                logger_Err.LogException("国贸金蝶推送人员薪酬信息出错,发送信息：" + requestJson, x);
                return false;
            }
            // Shared entry 16.
            new SystemParamValue().SetParamValue(60200064, 16, nowUpdateTime);

            return true;
        }

        /// <summary>
        /// 同步头像
        /// </summary>
        /// <returns></returns>
        public static bool synUserHeadPicTest()
        {
            ///修改系统参数,继续工作
            //修改时间戳
            string nowUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // **上次 同步截止时间
            string lastUpdateTime = new SystemParamValue().getParamValue("60200064", "17");
            // Only logged as a placeholder.
            string requestJson = string.Empty;

            HandleMinoFenOA _handleMinoFenOA = new HandleMinoFenOA();

            try
            {
                DataTable pDataTable = new DataTable();
                ParameterList pParamList = new ParameterList();
                pParamList.addParameter("@LastUpdateTime", lastUpdateTime);
                // Same photo query and cutoff entry 17.
                DataSource.RunProc("Proc_System_GetRenteRenUserHeadPicForKingDee", pParamList, pDataTable);
                if (pDataTable.Rows.Count == 0)
                {
                    new SystemParamValue().SetParamValue(60200064, 17, nowUpdateTime);
                    return true;
                }

                #region 新增
                COSystemLib.Ado.SystemFile.FileInfo file = new COSystemLib.Ado.SystemFile.FileInfo();

                foreach (DataRow iDataRow in pDataTable.Rows)
                {
                    String personNumber = iDataRow["personNumber"].ToString();
                    String URL = iDataRow["URL"].ToString();
                    // The same fixed root directory joined with the URL column.
                    String path = "D:\\WyglWeb\\" + URL;
                    // A missing file is only logged and never enters the event log.
                    if (!File.Exists(path))
                    {
                        logger_Err.LogException("国贸金蝶推送人员头像信息失败，personNumber：" + personNumber + ",头像文件不存在", new Exception("国贸金蝶推送人员头像信息失败"));
                        continue;
                    }

                    // Whole file in memory, then base64, as in production.
                    byte[] bytes = File.ReadAllBytes(path);
                    String base64Str = Convert.ToBase64String(bytes);
                    base64Str = "data:image/png;base64," + base64Str;

                    Hashtable Params = new Hashtable();
                    Params["personNumber"] = personNumber;
                    Params["fileBase64"] = base64Str;

                    requestJson = GetParamJson(Params);

                    string responseStr = string.Empty;
                    string intefaceName = "synPersonPhotoService";

                    try
                    {
                        // Sent to the test facade.
                        responseStr = new WSOSFWebserviceFacadeTest.WSOSFWebserviceFacadeSrvProxyService().proceedOSF(intefaceName, requestJson);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸金蝶推送人员头像信息失败，发送信息：" + "【字节太长省略】" + "personNumber：" + personNumber + "返回信息" + responseStr, new Exception("国贸金蝶推送人员头像信息失败"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送人员头像信息", Params["personNumber"].ToString(), Params["personNumber"].ToString(),
                             SystemUsers.UserID.ToString(), responseStr, requestJson, 1, 8, "推送人员头像,姓名：" + iDataRow["userName"].ToString()
                         );
                        // Here an exception moves straight to the next photo without reaching the
                        // empty-reply check below.
                        continue;
                    }

                    logger_Err.LogException("国贸金蝶推送人员头像信息，发送信息：" + "【字节太长省略】" + "personNumber：" + personNumber + " 返回信息：" + responseStr, new Exception("国贸金蝶推送人员头像信息"));

                    if (string.IsNullOrEmpty(responseStr))
                    {
                        logger_Err.LogException("国贸金蝶推送返回为空!", new Exception("国贸金蝶推送返回为空"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送人员头像信息", Params["personNumber"].ToString(), Params["personNumber"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送返回为空", requestJson, 1, 8, "推送人员头像,姓名：" + iDataRow["userName"].ToString());
                        continue;
                    }
                    var obj = JObject.Parse(responseStr);
                    var success = obj.SelectToken("success");
                    // A case-sensitive comparison.
                    if (success.ToString() != "true")
                    {
                        logger_Err.LogException("国贸金蝶推送人员头像信息失败!", new Exception("国贸金蝶推送人员头像信息失败"));
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送人员头像信息", Params["personNumber"].ToString(), Params["personNumber"].ToString(),
                             SystemUsers.UserID.ToString(), "国贸金蝶推送人员头像信息失败", requestJson, 1, 8, "推送人员头像,姓名：" + iDataRow["userName"].ToString());
                    }
                    else
                    {
                        _handleMinoFenOA.WriteEventBusinessLog(
                            "WSOSFTest/service", intefaceName, "金蝶推送人员头像信息", Params["personNumber"].ToString(), Params["personNumber"].ToString(),
                            SystemUsers.UserID.ToString(), "国贸金蝶推送人员头像信息成功", requestJson, 0, 8, "推送人员头像,姓名：" + iDataRow["userName"].ToString());
                    }
                }
                #endregion

            }
            catch (Exception x)
            {

                logger_Err.LogException("国贸金蝶推送人员头像信息出错,发送信息：" + "【字节太长省略】", x);
                return false;
            }
            // Shared entry 17.
            new SystemParamValue().SetParamValue(60200064, 17, nowUpdateTime);

            return true;
        }
        #endregion
        #region --公用--
        /// <summary>
        /// 获取请求参数的json格式
        /// </summary>
        /// <param name="Params">请求参数</param>
        private static string GetParamJson(Hashtable Params)
        {
            // Builds the JSON by string concatenation. For example, keys orgNumber "A1" and level
            // 2 give {"data":{"orgNumber":"A1","level":"2"}}, with the keys in Hashtable
            // enumeration order.
            string paramsJson = string.Empty;
            paramsJson = paramsJson + "{\"data\":{";
            IDictionaryEnumerator myEnumerator1 = Params.GetEnumerator();
            while (myEnumerator1.MoveNext())
            {
                // Every value goes through ToString, so a null value would throw here. Callers
                // leave a key out rather than storing null, as syncPosition does for
                // positionNumber.
                string val = myEnumerator1.Value.ToString();
                string key = myEnumerator1.Key.ToString();
                // Every value is written as a quoted string, whatever its type in the table.
                paramsJson = paramsJson + "\"" + key + "\":\"" + val + "\",";
            }
            // Drops the comma after the last pair. The "data" object is closed on the next line,
            // together with the outer object.
            paramsJson = paramsJson.Substring(0, paramsJson.Length - 1);
            paramsJson += "}}";
            return paramsJson;
        }

        /// <summary>
        /// 获取请求参数的json格式
        /// </summary>
        /// <param name="Params">请求参数</param>
        private static string GetParamJson(Hashtable Params, DataSet dataSet)
        {
            // Produces
            // {"data":{<params>,"eduExp":[...],"family":[...],"workExp":[...],"performs":[...],"postTitles":[...],"baseInfos":{...}}}.
            string paramsJson = string.Empty;
            paramsJson = paramsJson + "{\"data\":{";
            IDictionaryEnumerator myEnumerator1 = Params.GetEnumerator();
            while (myEnumerator1.MoveNext())
            {
                string val = myEnumerator1.Value.ToString();
                string key = myEnumerator1.Key.ToString();
                // Each pair keeps its trailing comma, which then separates the last parameter from
                // the "eduExp" key.
                paramsJson = paramsJson + "\"" + key + "\":\"" + val + "\",";
            }
            #region "eduExp"
            paramsJson += "\"eduExp\":[";
            // Table order from Proc_System_GetRenteRenUserInfoForKingDee is fixed by position.
            // Index 0 is eduExp, 1 family, 2 workExp, 3 performs, 4 postTitles, 5 baseInfos.
            // Reordering the procedure's result sets changes which JSON section each one fills.
            foreach (DataRow dr in dataSet.Tables[0].Rows)
            {
                // The DataRow overload writes every column of the row as a string and ends with a
                // comma.
                paramsJson += GetParamJson(dr);
            }
            // With rows, the last comma is dropped: two rows give [{...},{...}]. With no rows,
            // nothing is removed and the section becomes [].
            if (dataSet.Tables[0].Rows.Count > 0)
                paramsJson = paramsJson.Substring(0, paramsJson.Length - 1);
            // The comma after the closing bracket separates this section from "family".
            paramsJson += "],";
            #endregion
            #region "family"
            paramsJson += "\"family\":[";
            // Only these six named columns are written; other columns of the second table are
            // ignored. A missing column makes the DataRow indexer throw ArgumentException.
            foreach (DataRow dr in dataSet.Tables[1].Rows)
            {
                paramsJson += "{";
                paramsJson += "\"name\":\"" + dr["name"].ToString() + "\",";
                paramsJson += "\"relation\":\"" + dr["relation"].ToString() + "\",";
                paramsJson += "\"birthday\":\"" + dr["birthday"].ToString() + "\",";
                paramsJson += "\"officePhone\":\"" + dr["officePhone"].ToString() + "\",";
                paramsJson += "\"politicalFace\":\"" + dr["politicalFace"].ToString() + "\",";
                paramsJson += "\"workUnit\":\"" + dr["workUnit"].ToString() + "\"";
                paramsJson += "},";
            }
            // The same trailing-comma rule as eduExp: [] when empty, no comma after the last
            // object otherwise.
            if (dataSet.Tables[1].Rows.Count > 0)
                paramsJson = paramsJson.Substring(0, paramsJson.Length - 1);
            paramsJson += "],";
            #endregion
            #region "workExp"
            paramsJson += "\"workExp\":[";
            // The third table supplies six fixed columns, in the same quoted-string form.
            foreach (DataRow dr in dataSet.Tables[2].Rows)
            {
                paramsJson += "{";
                paramsJson += "\"beginDate\":\"" + dr["beginDate"].ToString() + "\",";
                paramsJson += "\"endDate\":\"" + dr["endDate"].ToString() + "\",";
                paramsJson += "\"unitName\":\"" + dr["unitName"].ToString() + "\",";
                paramsJson += "\"position\":\"" + dr["position"].ToString() + "\",";
                paramsJson += "\"workDept\":\"" + dr["workDept"].ToString() + "\",";
                paramsJson += "\"job\":\"" + dr["job"].ToString() + "\"";
                paramsJson += "},";
            }
            // Strips the final comma only when rows were written.
            if (dataSet.Tables[2].Rows.Count > 0)
                paramsJson = paramsJson.Substring(0, paramsJson.Length - 1);
            paramsJson += "],";
            #endregion
            #region "performs"
            paramsJson += "\"performs\":[";
            // The fourth table supplies five fixed fields per record.
            foreach (DataRow dr in dataSet.Tables[3].Rows)
            {
                paramsJson += "{";
                paramsJson += "\"lastSumScore\":\"" + dr["lastSumScore"].ToString() + "\",";
                paramsJson += "\"lastGradeLevel\":\"" + dr["lastGradeLevel"].ToString() + "\",";
                paramsJson += "\"periodYear\":\"" + dr["periodYear"].ToString() + "\",";
                paramsJson += "\"periodType\":\"" + dr["periodType"].ToString() + "\",";
                paramsJson += "\"periodTime\":\"" + dr["periodTime"].ToString() + "\"";
                paramsJson += "},";
            }
            // Same rule: an empty table yields [].
            if (dataSet.Tables[3].Rows.Count > 0)
                paramsJson = paramsJson.Substring(0, paramsJson.Length - 1);
            paramsJson += "],";
            #endregion
            #region "postTitles"
            paramsJson += "\"postTitles\":[";
            // The fifth table is written generically: every column of each row becomes a field.
            foreach (DataRow dr in dataSet.Tables[4].Rows)
            {
                paramsJson += GetParamJson(dr);
            }
            // Strips the last object's comma when the table has rows.
            if (dataSet.Tables[4].Rows.Count > 0)
                paramsJson = paramsJson.Substring(0, paramsJson.Length - 1);
            paramsJson += "],";
            #endregion
            #region "baseInfos"
            // Written as a bare value, not an array. With one row this gives "baseInfos":{...}.
            paramsJson += "\"baseInfos\":";
            foreach (DataRow dr in dataSet.Tables[5].Rows)
            {
                paramsJson += GetParamJson(dr);
            }
            // Removes the trailing comma that the DataRow overload added after the baseInfos
            // object.
            paramsJson=paramsJson.Substring(0, paramsJson.Length - 1);
            #endregion
            // Closes "data" and the outer object.
            paramsJson += "}}";
            return paramsJson;
        }

        /// <summary>
        /// 拼接json 
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        private static string GetParamJson(DataRow dataRow)
        {
            // Writes one object per row, using every column of the row's table in column order. A
            // DBNull value prints as an empty string, so database nulls become "".
            string paramsJson = "{";
            foreach (DataColumn dc in dataRow.Table.Columns)
            {
                paramsJson += "\"" + dc.ColumnName + "\":\"" + dataRow[dc.ColumnName].ToString() + "\",";
            }
            // A row with no columns leaves only "{". The length check keeps that brace from being
            // removed, so the result is "{},".
            if (paramsJson.Length > 1)
                paramsJson = paramsJson.Substring(0, paramsJson.Length - 1);
            // The trailing comma is left for the caller, which strips it after the last row.
            paramsJson = paramsJson + "},";
            return paramsJson;
        }

        /// <summary>
        /// 获取请求参数的json格式
        /// </summary>
        /// <param name="Params">请求参数</param>
        private static string GetParamJson(Hashtable Params, DataTable dataTable)
        {
            // Produces {"data":{"dataList":[{<params>,"scmpcalData":{...}}]}}; the list always
            // holds exactly one element.
            string paramsJson = string.Empty;
            paramsJson = paramsJson + "{\"data\":{";
            paramsJson += "\"dataList\":[";
            paramsJson += "{";
            IDictionaryEnumerator myEnumerator1 = Params.GetEnumerator();
            while (myEnumerator1.MoveNext())
            {
                string val = myEnumerator1.Value.ToString();
                string key = myEnumerator1.Key.ToString();
                paramsJson = paramsJson + "\"" + key + "\":\"" + val + "\",";
            }
            #region "scmpcalData"
            // The comma after the last person key is kept to separate it from "scmpcalData". For
            // example, {"personNum":"A1","periodMonth":"3","scmpcalData":{...}} is what this yields.
            paramsJson += "\"scmpcalData\":{";
            foreach (DataRow dr in dataTable.Rows)
            {
                // Each detail row becomes one pair: the item number is the key and PersonMoney is
                // the string value. Two rows give "scmpcalData":{"n1":"m1","n2":"m2"}.
                paramsJson += "\"" + dr["cmpItemNum"].ToString() + "\":\"" + dr["PersonMoney"].ToString() + "\",";
            }
            // An empty detail table leaves "scmpcalData":{} with nothing to strip.
            if (dataTable.Rows.Count > 0)
                paramsJson = paramsJson.Substring(0, paramsJson.Length - 1);
            paramsJson += "}";
            #endregion
            // Closes the one list element, then the array, then "data" and the outer object.
            paramsJson += "}";
            paramsJson += "]";
            paramsJson += "}}";
            return paramsJson;
        }
        /// <summary>
        /// 成功之后的回调方法
        /// </summary>
        /// <param name="type">接口类型</param>
        /// <param name="o"></param>
        private static void callback(string type, JObject o, object key)
        {
            // The interface name decides the write-back. Names with no case, such as
            // synPersonDataService, synScmpcalDataService and synPersonPhotoService, fall to
            // default and change nothing; this matters when RePush calls this method with any
            // logged interface name.
            string sql = string.Empty;
            ParameterList sqlParams = new ParameterList();
            switch (type)
            {
                //推送部门的回调
                case "synOrgDataService":
                    // Reads the top-level "id" of the response as the remote identifier for the
                    // department.
                    var id = o.SelectToken("id");
                    sqlParams.addParameter("@EHRID", PublicFuction.CNullToStr(id));
                    // The key is converted to Int64 before it is concatenated, so only a number
                    // enters the SQL text; the remote id goes in as a parameter.
                    sql = "Update System_Department Set EHRID=@EHRID Where DepartmentID = " + PublicFuction.CNullToInt64(key);
                    DataSource.Execute(sql, sqlParams);
                    break;
                //推送职位的回调
                case "synPosDataService":
                    // For positions, the remote identifier is the "positionNumber" in the reply.
                    var positionNumber = o.SelectToken("positionNumber");
                    sqlParams.addParameter("@EHRID", PublicFuction.CNullToStr(positionNumber));
                    // Only rows of ParamTypeID '30' with this ID are updated.
                    sql = "Update System_ParamValue Set EHRID=@EHRID Where ParamTypeID='30' And ID = " + PublicFuction.CNullToInt64(key);
                    DataSource.Execute(sql, sqlParams);
                    break;
                //推送人员变动的回调
                case "synPersonBizService":
                    // The reply's "personNumber" becomes the user's EHRID, which is the number the
                    // later personnel categories send.
                    var personNumber = o.SelectToken("personNumber");
                    sqlParams.addParameter("@EHRID", PublicFuction.CNullToStr(personNumber));
                    // The UserID key is converted to Int64 before it is joined into the SQL.
                    sql = "Update System_Users Set EHRID=@EHRID Where UserID = " + PublicFuction.CNullToInt64(key);
                    DataSource.Execute(sql, sqlParams);
                    break;
                //获取薪酬项目的返回
                case "getScmpcalNumberService":
                    // Loads parameter group 60200065 as a lookup table: a matching ParamValue
                    // gives the ParamValueName stored as SalaryName.
                    DataTable tmpDataTable = new SystemParamValue().GetParamValueName("60200065");
                    sql = string.Empty;
                    // Expects "itemList" to be a JSON array of objects, each with cmpItemName and
                    // cmpItemNum.
                    JArray cmpItemList = (JArray)o.SelectToken("itemList");
                    // Numbers the parameters, so every item gets its own names within one batch.
                    int index = 0;
                    foreach (JObject jo in cmpItemList)
                    {
                        string cmpItemName = PublicFuction.CNullToStr(jo.SelectToken("cmpItemName"));
                        // Single quotes are doubled because DataTable.Select filters use quoted
                        // string literals; a name like A'B becomes 'A''B' and still matches.
                        DataRow[] dataRows = tmpDataTable.Select("ParamValue = '" + cmpItemName.Replace("'", "''") + "'");
                        // The index keeps the names apart: item 0 uses @cmpItemNum0, @cmpItemName0
                        // and @SalaryName0, item 1 the same names ending in 1.
                        sqlParams.addParameter("@cmpItemNum" + index, PublicFuction.CNullToStr(jo.SelectToken("cmpItemNum")));
                        sqlParams.addParameter("@cmpItemName" + index, cmpItemName);
                        // An item with no matching parameter row gets an empty SalaryName, and the
                        // first match wins when several rows share a name.
                        sqlParams.addParameter("@SalaryName" + index, dataRows.Length > 0 ? dataRows[0]["ParamValueName"].ToString() : "");
                        // One INSERT per item is appended to a single batch string.
                        sql += "Insert Into Hr_SalarySetPartForKingDee(cmpItemNum,cmpItemName,SalaryName) values(@cmpItemNum" + index + ",@cmpItemName" + index + ",@SalaryName" + index + ");";
                        index++;
                    }
                    // An empty item list builds no SQL, so the table is neither truncated nor
                    // refilled and keeps its previous rows.
                    if (sql.Length > 0)
                    {
                        // The truncate goes in front of the inserts, and everything is sent in one
                        // Execute call, so the table is replaced by the new list.
                        sql = "Truncate Table Hr_SalarySetPartForKingDee;" + sql;
                        DataSource.Execute(sql, sqlParams);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 每隔5分钟对金蝶登录一次
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public static void Login(object source, ElapsedEventArgs e)
        {
            // The timer handler creates its own logger and records each re-login attempt before
            // running it.
            ILogger logger = new Logger();
            logger.LogException("发起登录", new Exception("发起登录"));
            // Runs on the timer's thread-pool thread, outside the SyncMainData lock; errors are
            // swallowed inside Login.
            Login();
        }

        /// <summary>
        /// An instance method, unlike the sync steps, so a caller needs an object of this class. It
        /// resends every event-log entry still marked as failed.
        /// </summary>
        public void RePushAll()
        {
            // Counts only the entries RePush reports as resent successfully.
            int success = 0;
            logger_Err.LogMessage("开始批量修复");

            // Selects failed entries (HandleStatus 1) logged under the exact production service
            // name, oldest first. with(nolock) reads without taking shared locks, so rows still
            // being written may be included. Entries under "WSOSFTest/service" are not selected.
            string s = "select * from " + BPMDBSetting.DBNameSql + " BPM_EventBusinessOpLog with(nolock) where ServiceName = 'WSOSF/service' and HandleStatus = 1 order by CreateDate";

            DataTable ldt = new DataTable();
            // The whole result is loaded into memory before any resend starts.
            DataSource.Query(s, null, ldt);

            logger_Err.LogMessage("待修复总条数：" + ldt.Rows.Count);

            // Reused on every pass; each iteration overwrites them from the current row.
            string nwCode = string.Empty, requestJson = string.Empty, serviceName = string.Empty;
            long id = 0, stepId = 0;
            // Rows are handled one after another; each RePush logs in again before its call.
            for (int i = 0; i <= ldt.Rows.Count - 1; i++)
            {
                id = PublicFuction.CNullToInt64(ldt.Rows[i]["ID"]);
                stepId = PublicFuction.CNullToInt64(ldt.Rows[i]["StepId"]);
                // The stored request is resent exactly as logged; it is not rebuilt from current
                // data.
                requestJson = PublicFuction.CNullToStr(ldt.Rows[i]["RequestData"]);
                // NWCode holds the interface name, which selects both the remote operation and the
                // callback branch.
                nwCode = PublicFuction.CNullToStr(ldt.Rows[i]["NWCode"]);
                serviceName = PublicFuction.CNullToStr(ldt.Rows[i]["ServiceName"]);

                // Each result is also written back to the log row by RePush itself, through
                // UpdateLog.
                bool isSuccess = RePush(id, stepId, requestJson, nwCode, serviceName);
                if (isSuccess)
                {
                    success++;
                }
            }

            // Only the success count is logged; failures can be read from HandleStatus 3 in the
            // log table.
            logger_Err.LogMessage("成功修复条数：" + success);
        }

        /// <summary>
        /// Resends one logged request and records the outcome on the log row: status 2 after an
        /// accepted reply, status 3 otherwise.
        /// </summary>
        public bool RePush(long id, long stepId, string requestJson, string nwCode, string serviceName)
        {
            try
            {
                string responseStr = string.Empty;
                // A case-sensitive search for "Test" anywhere in the service name chooses the test
                // proxies; any other name goes to production.
                if (serviceName.IndexOf("Test") > -1)
                {//测试环境
                    // A new login before every resend; its errors are swallowed, so the call below
                    // is attempted anyway.
                    LoginTest();
                    try
                    {
                        responseStr = new WSOSFWebserviceFacadeTest.WSOSFWebserviceFacadeSrvProxyService().proceedOSF(nwCode, requestJson);
                    }
                    catch (Exception x)
                    {
                        String error = PublicFuction.CNullToStr(x.Message);
                        // Rethrows with only the message text. The outer catch then stores that
                        // message as the failure reason, without a stack trace.
                        throw new Exception(error);
                    }
                }
                else
                {//正式环境
                    // Logs in to production before the resend.
                    Login();
                    try
                    {
                        // Sends the logged request to the production facade under the logged
                        // interface name.
                        responseStr = new WSOSFWebserviceFacade.WSOSFWebserviceFacadeSrvProxyService().proceedOSF(nwCode, requestJson);
                    }
                    catch (Exception x)
                    {
                        String error = PublicFuction.CNullToStr(x.Message);
                        throw new Exception(error);
                    }
                }

                // An empty or non-JSON reply throws here and ends up as status 3 with the parser's
                // message.
                var obj = JObject.Parse(responseStr);
                var success = obj.SelectToken("success");
                // Lowercased, so a boolean true and the string "true" both count as success.
                if (success.ToString().ToLower() == "true")
                {
                    // stepId is the key for the write-back: the local row id logged with the
                    // original push.
                    callback(nwCode, obj, stepId);
                    // Status 2 stores the full reply as the result text.
                    this.UpdateLog(id, 2, responseStr);
                    return true;
                }
                else
                {
                    // The whole reply becomes the exception message, and so the stored failure
                    // reason.
                    string error = PublicFuction.CNullToStr(responseStr);
                    throw new Exception(error);
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether transport, parse, rejection or callback error, marks the
                // row with status 3 and the message text.
                this.UpdateLog(id, 3, ex.Message);
                return false;
            }
        }


        /// <summary>
        /// 更新事件记录日志
        /// </summary>
        /// <param name="RowID">记录ID</param>
        /// <param name="HandHandleStatus">处理状态：1未处理，2已处理成功，3处理失败</param>
        /// <param name="ResultStr">处理结果信息</param>
        /// <returns></returns>
        private int UpdateLog(Int64 RowID, int HandHandleStatus, String ResultStr)
        {
            String strSql = String.Empty;
            //获取日志库参数
            String logcode = new SystemParamValue().getParamValue("100801", "2");
            Int64 m_UserID = SystemUsers.UserID;

            // SystemUsers.UserID is 0 when no user is set; the update then records user 1 as the
            // repairer.
            if (SystemUsers.UserID == 0)
            {
                m_UserID = 1;
            }
            // Only the result text is passed as a parameter; ID, status and user id are numbers
            // joined into the SQL.
            ParameterList pParamList = new ParameterList();
            pParamList.addParameter("@FailReason", PublicFuction.CNullToStr(ResultStr));
            strSql = "update " + logcode + ".." + "BPM_EventBusinessOpLog set RepairDate=getdate(),RepairUserID=" + m_UserID
                 + ", HandleStatus=" + HandHandleStatus + ",FailReason=@FailReason where ID=" + RowID;
            // Sets the repair time from the database clock with getdate().
            ReturnCode rc = DataSource.Execute(strSql, pParamList);
            // A negative Code means the update failed. The same row is then updated again, with
            // the error details in place of the original result text.
            if (rc.Code < 0)
            {
                ParameterList pErrorParamList = new ParameterList();
                // The fallback reason joins the error message and summary, and points to that
                // day's log.
                pErrorParamList.addParameter("@FailReason", rc.Message + rc.Summary + "请查看当天日志");
                strSql = "update " + logcode + ".." + "BPM_EventBusinessOpLog set RepairDate=getdate(),RepairUserID=" + m_UserID
                    + ", HandleStatus=" + HandHandleStatus + ",FailReason=@FailReason where ID=" + RowID;
                DataSource.Execute(strSql, pErrorParamList);
                // Returns -1 after the fallback update, whatever that second update returned;
                // RePush does not look at this value.
                return -1;
            }
            else
            {
                return 1;
            }
        }
        #endregion
    }
}
