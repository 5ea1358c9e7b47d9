/*
 * Forwards workflow events to a SOAP to-do service: StepInsert sends a to-do for a step,
 * StepFinish marks it done, and ProcessDelete removes the to-dos for every step of a task. The
 * endpoint, application name and link base come from system parameters under group 100804, and the
 * client and link base are read once per instance. Any call that is rejected or throws is rebuilt
 * as a SOAP body by ConvertToReqData and stored by WriteEventBusinessLog with HandleStatus 1.
 * RePushAll later reads those rows, reposts each through RePush and records 2 or 3 via UpdateLog.
 * DownLoadRecordingFile is a separate static job that copies call recordings to local disk.
 */
using Obtelix.DataAccess.BPM;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using Obtelix.Interface.XS;
using COSystemLib.Log;
using System.Xml;
using COSystemLib.BPMWorkFlow;
using COSystemLib.Ado;
using COSystemLib;
using COSystemLib.Base;
using static COSystemLib.Util;
using XFormDesigner.Class.Sys;
using System.Net.NetworkInformation;

namespace Obtelix.Interface
{
    public class XSProcess : WorkFlowInterface
    {
        /// <summary>
        /// _KEY and _SSO are static, so a non-empty value read from the system parameters is shared
        /// by every instance for the life of the process; an empty value is looked up again on each
        /// access.
        /// </summary>
        private static string _KEY;
        public static string _SSO;

        /// <summary>
        /// 事务待办Webserivce-灰度
        /// </summary>
        private XS.ISysNotifyTodoWebServiceService _App = null;
        /// <summary>
        /// Creates the SOAP client on first use and points it at parameter 100804/8. Later calls on
        /// the same instance reuse that client, and the setter can replace it.
        /// </summary>
        public XS.ISysNotifyTodoWebServiceService App
        {
            get
            {
                if (_App != null) return _App;
                _App = new XS.ISysNotifyTodoWebServiceService();

                SystemParamValue param = new SystemParamValue();
                //获取的OA接口url
                _App.Url = param.getParamValue("100804", "8");
                return _App;
            }
            set
            {
                _App = value;
            }
        }

        /// <summary>
        /// 当前用户的待办接收人
        /// </summary>
        public string targets
        {
            get
            {
                // Builds the recipient string for the signed-in account, e.g. account user1 gives
                // {"LoginName":"user1"}; GetTargets produces the same shape for any account passed
                // in.
                return "{\"LoginName\":\"" + SystemUsers.Account + "\"}";
            }
        }

        public string GetTargets(string Account)
        {
            return "{\"LoginName\":\"" + Account + "\"}";
        }
        /// <summary>
        /// Per-instance logger that every method here uses for success messages and exceptions.
        /// </summary>
        private COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        /// <summary>
        /// Base address for the links sent with each to-do; it stays empty until link first needs
        /// it.
        /// </summary>
        private string tb;
        public string SysLink
        {
            get => tb;
            set => tb = value;
        }


        /// <summary>
        /// 操作类型
        /// </summary>
        private int _optType = 1;
        /// <summary>
        /// Sent as optType in every remove and set-done request built by ProcessDelete and
        /// StepFinish, and copied into their repair bodies.
        /// </summary>
        public int optType { get { return _optType; } set { _optType = value; } }
        public int type = 1;

        /// <summary>
        /// Builds the form address a to-do opens. The base is read from parameter 100804/4 once per
        /// instance and then reused.
        /// </summary>
        public string link(int TaskID, int StepID, string Account)
        {
            if (string.IsNullOrEmpty(SysLink))
            {
                SysLink = new SystemParamValue().getParamValue("100804", "4");
                // Appends a slash only when one is missing, so a base of x/bpm becomes x/bpm/ and
                // x/bpm/ stays as it is. This keeps the relative form path from being joined onto
                // the last segment.
                SysLink = SysLink.Substring(SysLink.Length - 1, 1).Equals("/") ? SysLink : SysLink + "/";
            }
            string link = SysLink + "BPMSite/Forms/Process.aspx?tid={0}&pid={1}&session={2}";
            // The placeholders take the task id, the step id and the account passed through
            // OADes.EncryStrHex. For example, task 12 and step 34 give
            // ...Process.aspx?tid=12&pid=34&session= followed by that value.
            return string.Format(link, TaskID, StepID, new OADes().EncryStrHex(Account));
        }

        public string AppName
        {
            get
            {
                // Used as appName in every request. The fixed fallback applies when the parameter
                // is missing or empty, and the parameter is read again on every access.
                string appname = new SystemParamValue().getParamValue("100804", "3");
                if (!string.IsNullOrEmpty(appname)) return appname;
                return "示例平台";
            }
        }


        /// <summary>
        /// 测试连接OA
        /// </summary>
        /// <returns></returns>
        public bool TestConnection()
        {
            try
            {
                XS.notifyTodoGetContext ntgc = new XS.notifyTodoGetContext();
                ntgc.targets = targets;
                // Asks the service for the current user's to-dos only as a probe; the returned
                // items are ignored.
                XS.notifyTodoAppResult ntar = App.getTodo(ntgc);
                // Return states 0 and 2 both count as reachable. Any other state is logged with
                // the service's message and reported as false.
                if (ntar.returnState == 2 || ntar.returnState == 0)
                    return true;
                else
                {
                    dbLog.LogException("连接OA异常(returnState:" + ntar.returnState.ToString() + ")", new Exception(ntar.message));
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Transport and service faults land here and are logged with the endpoint URL
                // instead of being rethrown.
                dbLog.LogException("连接OA失败(" + _App.Url + ")", ex);
                return false;
            }
        }

        public static string KEY
        {
            get
            {
                if (!String.IsNullOrEmpty(_KEY)) return _KEY;
                SystemParamValue param = new SystemParamValue();
                _KEY = param.getParamValue("100804", "6");
                return _KEY;
            }
        }

        public static string SSO
        {
            get
            {
                if (!String.IsNullOrEmpty(_SSO)) return _SSO;
                SystemParamValue param = new SystemParamValue();
                _SSO = param.getParamValue("100804", "5");
                return _SSO;
            }
        }

        public bool VerifyOALoginInfo(string account, string password)
        {
            return false;
        }

        /// <summary>
        /// 发起流程
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="StepID"></param>
        /// <param name="ProcessName"></param>
        /// <param name="Title"></param>
        /// <param name="Level"></param>
        /// <param name="UserAccount"></param>
        /// <param name="StartDate"></param>
        /// <param name="ProcessTag"></param>
        /// <returns></returns>
        public int ProcessStart(int TaskID, int StepID, string ProcessName, string Title, int Level, string UserAccount, DateTime StartDate, int ProcessTag)
        {
            int iReturn = 0;
            if (Title.Length == 0) iReturn = -100;
            if (UserAccount.Length == 0) iReturn = -101;
            // A zero TaskID or StepID returns -102 or -103 at once, before anything is logged.
            if (TaskID == 0) return -102;
            if (StepID == 0) return -103;
            try
            {
                iReturn = 100;
                // Only records the start request in the log; no call reaches the to-do service
                // from this method.
                dbLog.LogMessage("ProcessStart(" + Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")");
            }
            catch (Exception ex)
            {
                iReturn = -110;
                dbLog.LogException("ProcessStart(" + Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")", ex);
            }

            return iReturn;
        }

        /// <summary>
        /// 流程结束
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="StepID"></param>
        /// <param name="ProcessName"></param>
        /// <param name="EndDate"></param>
        /// <param name="TaskState"></param>
        /// <param name="ProcessTag"></param>
        /// <returns></returns>
        public int ProcessFinish(int TaskID, int StepID, string ProcessName, DateTime EndDate, int TaskState, int ProcessTag)
        {
            int iReturn = 0;
            return iReturn;
        }

        /// <summary>
        /// 删除流程中待办
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="ProcessName"></param>
        /// <param name="ProcessTag"></param>
        /// <returns></returns>
        public int ProcessDelete(int TaskID, string ProcessName, int ProcessTag)
        {
            int iReturn = 0;
            if (TaskID == 0) return -102;
            string dbLog_str = "ProcessDelete(" + TaskID + "," + ProcessTag + ")";

            // Loaded outside the try, so a failure to read the step list propagates to the caller
            // and produces no repair rows.
            DataTable dtstep = new HandleMinoFenOA().GetStepList(TaskID); //根据实例id 获取对应的步骤节点

            try
            {

                // The column is added only to this in-memory table, and every row starts with a
                // null value in it.
                dtstep.Columns.Add("IsPushOA");//标记是否已推送给OA，推送出错时由catch处理未推送的步骤

                // Makes one deleteTodo call per step row, with the step id as modelId.
                for (int i = 0, len = dtstep.Rows.Count; i < len; i++)
                {
                    DataRow dr = dtstep.Rows[i];
                    string StepID = dr["StepID"].ToString();

                    ProcessName = dr["ProcessName"].ToString();

                    XS.notifyTodoRemoveContext ntrc = new XS.notifyTodoRemoveContext();
                    // AppName reads its system parameter again for each row.
                    ntrc.appName = AppName;
                    ntrc.modelId = StepID.ToString();
                    ntrc.modelName = "示例平台";
                    ntrc.optType = optType;

                    string logCommStr = "deleteTodo,AppName:{0},modelId:{1},modelName:{2},optType:{3}";
                    string debg = string.Format(logCommStr, ntrc.appName, ntrc.modelId, ntrc.modelName, ntrc.optType);

                    // The request is written to the operation log before the call, so a call that
                    // throws still leaves a record of what was sent.
                    new SystemOperationLog().add(debg);
                    XS.notifyTodoAppResult ntar = App.deleteTodo(ntrc);
                    // The row is marked as soon as the call returns, whatever its state. Only the
                    // row whose call threw, and the rows after it, keep a null mark for the catch
                    // block below.
                    dtstep.Rows[i]["IsPushOA"] = 1;
                    // iReturn is reassigned on every row, so the result reflects the last step
                    // processed. For example, states 2 then 1 return -100.
                    if (ntar.returnState == 2)
                    {
                        iReturn = 100;
                        dbLog.LogMessage(dbLog_str);
                    }
                    else
                    {
                        Exception ex = new Exception(ntar.message);
                        iReturn = -100;
                        dbLog.LogException(dbLog_str, ex);

                        new SystemOperationLog().add(string.Format("deleteTodo失败,returnState:{0},message:{1}", ntar.returnState, ntar.message));
                        Dictionary<string, object> nodeDic = new Dictionary<string, object>();
                        nodeDic.Add("appName", ntrc.appName);
                        nodeDic.Add("modelId", ntrc.modelId);
                        nodeDic.Add("modelName", ntrc.modelName);
                        nodeDic.Add("optType", ntrc.optType);
                        // A rejected delete is stored as a rebuilt SOAP body with HandleStatus 1,
                        // which RePushAll later picks up and reposts. StepID here is the row's
                        // step, not a method argument.
                        string DelReqData = ConvertToReqData(nodeDic, "deleteTodo");
                        WriteEventBusinessLog("lloa/service", "deleteTodo", "蓝凌OA统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), ex.Message, DelReqData, 1);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop. Rows not yet marked each get their own repair row
                // carrying the exception text, while rows already rejected were logged inside the
                // loop.
                iReturn = -110;
                dbLog.LogException(dbLog_str, ex);

                new SystemOperationLog().add(string.Format("deleteTodo失败,Message:{0},Source:{1}", ex.Message, ex.Source));

                DataRow[] drs = dtstep.Select("IsPushOA is null"); //没有推送给OA的步骤 出现异常的步骤
                for (int i = 0, len = drs.Length; i < len; i++)
                {
                    string StepID = drs[i]["StepID"].ToString();
                    Dictionary<string, object> nodeDic = new Dictionary<string, object>();
                    // The body is rebuilt from the current property values because no request
                    // context was built for these rows.
                    nodeDic.Add("appName", AppName);
                    nodeDic.Add("modelId", StepID);
                    nodeDic.Add("modelName", "示例平台");
                    nodeDic.Add("optType", optType);
                    string DelReqData = ConvertToReqData(nodeDic, "deleteTodo");
                    WriteEventBusinessLog("lloa/service", "deleteTodo", "蓝凌OA统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), ex.Message, DelReqData, 1);
                }
            }

            return iReturn;
        }


        /// <summary>
        /// 步骤生成
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="StepID"></param>
        /// <param name="Title"></param>
        /// <param name="StepName"></param>
        /// <param name="ProcessName"></param>
        /// <param name="UserAccount"></param>
        /// <param name="ReceiveDate"></param>
        /// <param name="FromUserAccount"></param>
        /// <param name="ProcessTag"></param>
        /// <returns></returns>
        public int StepInsert(int TaskID, int StepID, string Title, string StepName, string ProcessName, string UserAccount, DateTime ReceiveDate, string FromUserAccount, int ProcessTag)
        {
            int iReturn = 0;
            if (StepName.Length == 0) iReturn = -100;
            if (UserAccount.Length == 0) iReturn = -101;
            // A zero TaskID returns -102 at once; a zero StepID is still sent.
            if (TaskID == 0) return -102;
            string debug = "StepInsert:(TaskID:{0},StepID:{1},StepName:{2},UserAccount:{3},ReceiveDate:{4},FromUserAccount:{5},ProcessTag:{6})";
            string dbLog_str = string.Format(debug, TaskID.ToString(), StepID.ToString(), StepName, UserAccount, ReceiveDate.ToString("yyyy-MM-dd HH:mm:ss"), FromUserAccount, ProcessTag.ToString());

            // Created outside the try so the catch can copy whatever fields were already filled
            // into the repair body.
            XS.notifyTodoSendContext ntsc = new XS.notifyTodoSendContext();

            try
            {
                ntsc.todotype = type;
                ntsc.appName = AppName;
                ntsc.createTime = ReceiveDate.ToString("yyyy-MM-dd HH:mm:ss");
                ntsc.link = link(TaskID, StepID, UserAccount);
                ntsc.modelId = StepID.ToString();
                ntsc.modelName = "示例平台";
                // key and param1 both carry the task id and modelId carries the step id.
                // StepFinish and ProcessDelete address the to-do by the same modelId.
                ntsc.key = TaskID.ToString();
                ntsc.param1 = TaskID.ToString();
                // An empty Title falls back to ProcessName followed by StepName, e.g. Leave and
                // Approve give LeaveApprove.
                ntsc.subject = String.IsNullOrEmpty(Title) ? ProcessName + StepName : Title;
                ntsc.targets = this.GetTargets(UserAccount);
                // docCreator uses the same {"LoginName":...} shape as targets, built from the
                // sending account.
                ntsc.docCreator = GetTargets(FromUserAccount);
                string logCommStr = "sendTodo,AppName:{0},link:{1},modelId:{2},modelName:{3},key:{4},param1:{5},subject:{6},targets:{7}";
                string debg = string.Format(logCommStr, ntsc.appName, ntsc.link, ntsc.modelId, ntsc.modelName, ntsc.key, ntsc.param1, ntsc.subject, ntsc.targets);
                new SystemOperationLog().add(debg);
                XS.notifyTodoAppResult ntar = App.sendTodo(ntsc);
                // Only returnState 2 counts as success.
                if (ntar.returnState == 2)
                {
                    iReturn = 100;
                    dbLog.LogMessage(dbLog_str);
                }
                else
                {
                    Exception ex = new Exception(ntar.message);
                    iReturn = -100;
                    dbLog.LogException(dbLog_str, ex);
                    new SystemOperationLog().add(string.Format("sendTodo失败,returnState:{0},message:{1}", ntar.returnState, ntar.message));
                    // Rethrowing sends a rejected to-do into the same catch as a transport
                    // failure, so both end with -110 and a repair row.
                    throw new Exception("产生待办时连接OA出错", ex);
                }
            }
            catch (Exception ex)
            {
                iReturn = -110;
                dbLog.LogException(dbLog_str, ex);

                new SystemOperationLog().add(string.Format("sendTodo失败,Message:{0},Source:{1}", ex.Message, ex.Source));

                Dictionary<string, object> nodeDic = new Dictionary<string, object>();
                nodeDic.Add("type", ntsc.todotype);
                nodeDic.Add("appName", ntsc.appName);
                nodeDic.Add("createTime", ntsc.createTime);
                // The link holds raw '&' between query parameters; ConvertToReqData escapes it
                // together with every other field.
                nodeDic.Add("link", ntsc.link); //链接地址这一块报XML ID should be unique within the document. 
                nodeDic.Add("modelId", ntsc.modelId);
                nodeDic.Add("modelName", ntsc.modelName);
                nodeDic.Add("key", ntsc.key);
                nodeDic.Add("param1", ntsc.param1);
                nodeDic.Add("subject", ntsc.subject);
                nodeDic.Add("targets", ntsc.targets);
                nodeDic.Add("docCreator", ntsc.docCreator);
                string SendReqData = ConvertToReqData(nodeDic, "sendTodo");
                WriteEventBusinessLog("lloa/service", "sendTodo", "蓝凌OA统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), ex.Message, SendReqData, 1);
            }

            return iReturn;
        }


        /// <summary>
        /// 设为已办
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="StepID"></param>
        /// <param name="ProcessName"></param>
        /// <param name="UserAccount"></param>
        /// <param name="EndDate"></param>
        /// <param name="ProcessTag"></param>
        /// <returns></returns>
        public int StepFinish(int TaskID, int StepID, string ProcessName, string UserAccount, DateTime EndDate, int ProcessTag)
        {
            int iReturn = 0;
            if (TaskID == 0) return -102;

            // Built before the try so the catch can rebuild the same request. Unlike
            // ProcessDelete, this request also names the recipient through targets.
            XS.notifyTodoRemoveContext ntrc = new XS.notifyTodoRemoveContext();
            ntrc.appName = AppName;
            ntrc.modelId = StepID.ToString();
            ntrc.modelName = "示例平台";
            ntrc.optType = optType;
            ntrc.targets = this.GetTargets(UserAccount);
            string dbLog_str = "步骤结束(" + StepID + "," + TaskID + "," + ProcessName + "," + UserAccount + ",'" + EndDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + ProcessTag + ")";


            string logCommStr = "setTodoDone,AppName:{0},modelId:{1},modelName:{2},optType:{3},targets:{4}";
            string debg = string.Format(logCommStr, ntrc.appName, ntrc.modelId, ntrc.modelName, ntrc.optType, ntrc.targets);

            // Logged before the call, so the attempt is recorded even when the call throws.
            new SystemOperationLog().add(debg);

            try
            {
                XS.notifyTodoAppResult ntar = App.setTodoDone(ntrc);

                if (ntar.returnState == 2)
                {
                    iReturn = 100;
                    dbLog.LogMessage(dbLog_str);
                }
                else
                {
                    Exception ex = new Exception(ntar.message);
                    iReturn = -100;
                    dbLog.LogException(dbLog_str, ex);
                    new SystemOperationLog().add(string.Format("setTodoDone失败，returnState=2,message:{0}", ntar.message));
                    // Rethrown so that a rejected set-done and a transport failure both end in the
                    // catch with -110 and a repair row.
                    throw new Exception("设为已办时连接OA出错", ex);
                }
            }
            catch (Exception ex)
            {
                iReturn = -110;
                dbLog.LogException("步骤结束(" + StepID + "," + TaskID + ",'" + EndDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + ProcessTag + ")", ex);
                new SystemOperationLog().add(string.Format("setTodoDone出错,message:{0},Source:{1}", ex.Message, ex.Source));
                Dictionary<string, object> nodeDic = new Dictionary<string, object>();
                nodeDic.Add("appName", ntrc.appName);
                nodeDic.Add("modelId", ntrc.modelId);
                nodeDic.Add("modelName", ntrc.modelName);
                nodeDic.Add("optType", ntrc.optType);
                nodeDic.Add("targets", ntrc.targets);
                string res = ConvertToReqData(nodeDic, "setTodoDone");
                // HandleStatus 1 queues the rebuilt setTodoDone body for RePushAll.
                WriteEventBusinessLog("lloa/service", "setTodoDone", "蓝凌OA统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), ex.Message, res, 1);

            }

            return iReturn;
        }
        /// <summary>
        /// Copies call recordings that have a remote file name but no local one into a folder tree
        /// under the configured root, then stores each local relative path.
        /// </summary>
        public static void DownLoadRecordingFile()
        {
            SystemParamValue spv = new SystemParamValue();
            string DiskName = spv.getParamValue("60300010", "3");
            // A root value of 0 turns the download off; any other value is used as the local root
            // path.
            if (DiskName != "0")
            {
                // Selecting rows with a null LocalRecordFileName makes each run pick up only
                // recordings not yet copied, including ones that failed before.
                string sqlStr = " SELECT * FROM CRM_CallInOut WHERE LocalRecordFileName IS NULL AND RecordFileName IS NOT NULL ";
                DataTable dt = new DataTable();
                DataSource.Query(sqlStr, null, dt);
                if (dt.Rows.Count > 0)
                {
                    string dir = spv.getParamValue("60300010", "2");
                    for (int i = 0, len = dt.Rows.Count; i < len; i++)
                    {
                        var url = dt.Rows[i]["RecordFileName"].ToString();
                        var Id = dt.Rows[i]["ID"].ToString();
                        try
                        {
                            // The folder is the URL up to its last slash with the fixed host
                            // prefix swapped for the root, and the file path swaps the same prefix
                            // in the full URL, so the remote layout is mirrored locally. For
                            // example, prefix/a/b.wav with root D:\rec gives folder D:\rec/a and
                            // file D:\rec/a/b.wav.
                            string sp1 = url.Substring(0, url.LastIndexOf("/"));
                            string downURL = sp1.Replace("http://203.0.113.10:8990", DiskName);
                            string path = url.Replace("http://203.0.113.10:8990", DiskName);
                            if (!System.IO.Directory.Exists(downURL))
                            {
                                System.IO.Directory.CreateDirectory(downURL);
                            }
                            WebClient client = new WebClient();
                            client.DownloadFile(url, path);
                            ParameterList updateParams = new ParameterList();
                            // Stores the path with the root removed, e.g. D:\rec/a/b.wav becomes
                            // /a/b.wav.
                            updateParams.addParameter("@LocalRecordFileName", path.Replace(DiskName, ""));
                            updateParams.addParameter("@ID", Id);
                            DataSource.Execute(@"UPDATE CRM_CallInOut SET LocalRecordFileName=@LocalRecordFileName WHERE ID =@ID", updateParams);
                        }
                        catch (Exception ex)
                        {
                            ILogger m_logger = new COSystemLib.Log.DBLogger(); 
                            m_logger.LogException("下载录音文件失败：" + ex.Message, ex);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 写入请求日志
        /// </summary>
        /// <param name="ServiceName"></param>
        /// <param name="NWCode"></param>
        /// <param name="EventName"></param>
        /// <param name="TaskID"></param>
        /// <param name="StepID"></param>
        /// <param name="CurrUserID"></param>
        /// <param name="FailReason"></param>
        /// <param name="RequestData"></param>
        /// <param name="HandleStatus"></param>
        public void WriteEventBusinessLog(string ServiceName, string NWCode, string EventName, string TaskID, string StepID, string CurrUserID, string FailReason, string RequestData, int HandleStatus)
        {
            // Rows written here are what RePushAll reads back; ServiceName, HandleStatus and
            // RequestData drive the retry.
            try
            {
                //写入接口日志
                string LogSQLStr = "INSERT INTO " + BPMDBSetting.DBNameSql + " BPM_EventBusinessOpLog (TaskID,StepID,EventName,ServiceName,NWCode,RequestData,HandleStatus,FailReason,CreateDate,CreateUserID,TypeID) VALUES (@TaskID,@StepID,@EventName,@ServiceName,@NWCode,@RequestData,@HandleStatus,@FailReason,GETDATE(),@CreateUserID,@TypeID)";
                ParameterList logParams = new ParameterList();
                logParams.addParameter("@TaskID", PublicFuction.CNullToStr(TaskID));
                logParams.addParameter("@StepID", StepID);
                logParams.addParameter("@EventName", EventName);
                logParams.addParameter("@ServiceName", ServiceName);
                logParams.addParameter("@NWCode", NWCode);//调用方法
                logParams.addParameter("@RequestData", RequestData);
                logParams.addParameter("@HandleStatus", PublicFuction.CNullToStr(HandleStatus));
                logParams.addParameter("@FailReason", FailReason);
                logParams.addParameter("@CreateUserID", PublicFuction.CNullToStr(CurrUserID));
                logParams.addParameter("@TypeID", "4");//1、ESB 2、EHR 3、PD
                // The table name is prefixed with BPMDBSetting.DBNameSql, and CreateDate comes
                // from GETDATE() on the database server.
                DataSource.Execute(LogSQLStr, logParams);
            }
            catch (Exception ex)
            {
                // A failed insert is only logged, so it never changes the caller's return code.
                dbLog.LogException("业务日志保存失败", ex);
            }
        }

        /// <summary>
        /// Rebuilds the SOAP body for a failed call so RePush can post it unchanged. Values are
        /// inserted as XML-escaped text.
        /// </summary>
        public string ConvertToReqData(Dictionary<string, object> dc, string methodName)
        {
            // The namespaces and header are fixed; only the method element and the fields inside
            // arg0 vary.
            string res = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:web=\"http://webservice.notify.sys.kmss.landray.com/\">";
            res += "<soapenv:Header/>";
            res += "<soapenv:Body>";
            try
            { 
            res = res + "<web:" + methodName + ">";
            res += " <arg0>";
            foreach (KeyValuePair<string, object> ele in dc)
            {
                // Each key is used as an element name as it stands, and each value is escaped. For
                // example, a&b becomes a&amp;b and <x> becomes &lt;x&gt;.
                res += "<" + ele.Key + ">" + System.Security.SecurityElement.Escape(ele.Value.CNullToStr()) + "</" + ele.Key + ">";
            }
            res += " </arg0>";
            res = res + "</web:" + methodName + ">";
            res += "</soapenv:Body>";
            res += "</soapenv:Envelope>";
        }
            catch (Exception e)
            {
                // On any error the empty string is returned, and callers then store an empty
                // RequestData.
                dbLog.LogMessage(e.Message);
                return "";
            }

        return res;
        }


/// <summary>
/// 批量修复,将重试三次还失败的数据,进行所有流程的修复
/// </summary>
public void RePushAll()
{
    int succTotal = 0;
    dbLog.LogMessage("开始批量修复");
    // Reads only rows for this service that are still at HandleStatus 1, oldest first. RePush
    // moves each row to 2 or 3, so it is not picked up again on a later run.
    string queryLogStr = @"select * from " + BPMDBSetting.DBNameSql + @" BPM_EventBusinessOpLog with(nolock) where ServiceName = 'lloa/service' and HandleStatus = 1 order by CreateDate";
    DataTable logdt = new DataTable();
    DataSource.Query(queryLogStr, null, logdt);
    dbLog.LogMessage("待修复总条数：" + logdt.Rows.Count);
    for (int i = 0; i <= logdt.Rows.Count - 1; i++)
    {
        // Rows are handled one at a time; a failed row does not stop the loop and only leaves
        // succTotal lower.
        bool succ = RePush(logdt.Rows[i]["ID"].CNullToInt(), logdt.Rows[i]["RequestData"].CNullToStr());
        if (succ)
        {
            succTotal++;
        }

    }
    dbLog.LogMessage("成功修复条数：" + succTotal);
}

/// <summary>
/// 判断特定字符串是否Xml
/// </summary>
/// <param name="xml"></param>
/// <returns></returns>
private bool isXML(string xml)
{
    try
    {
        StringReader sr = new StringReader(xml);

        XmlDocument doc = new XmlDocument();
        // With no resolver, the check never fetches external entities or DTDs while parsing.
        doc.XmlResolver = null;
        // Parsing the whole string is the test itself; any exception yields false.
        doc.Load(sr);
        return true;
    }
    catch
    {
        return false;
    }
}


/// <summary>  
/// 重试调用接口  
/// </summary>  
/// <param name="id">原表ID</param>  
/// <param name="RequestData">请求报文</param>  
/// <returns>修复是否成功</returns>  
public bool RePush(int id, string RequestData)
{
    try
    {
        // Posts the stored body unchanged to the client's current endpoint URL.
        string xmlStr = COSystemLib.Service.DoPostHttps.DoHttpPost(RequestData, App.Url);
        if (xmlStr.Equals(""))
        {
            throw new Exception("修复失败");
        }
        // A reply that is not XML becomes the failure reason itself.
        if (!isXML(xmlStr))
        {
            throw new Exception(xmlStr);
        }

        StringReader sr = new StringReader(xmlStr);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.XmlResolver = null;
        xmldoc.Load(sr);
        // The // path finds the first returnState anywhere in the reply. If it is absent, the null
        // reference lands in the catch and the row is marked 3.
        string status = xmldoc.SelectSingleNode("//returnState").InnerText.CNullToStr();
        // Status 2 marks the row as repaired; any other value raises the reply's message so the
        // row is marked 3.
        if (status.Equals("2"))
        {
            UpdateLog(id, 2, "修复成功");
            return true;
        }
        else
        {
            string errMsg = xmldoc.SelectSingleNode("//message").InnerText.CNullToStr();
            throw new Exception(errMsg);
        }

    }
    catch (Exception ex)
    {

        // Every failure path, including HTTP and parse errors, ends here with status 3 and the
        // exception text as the reason.
        UpdateLog(id, 3, ex.Message);
        return false;
    }


}

/// <summary>
/// Writes the repair date, handle status and result text back to one log row. It returns 1 on
/// success, or -1 when the first update reports an error.
/// </summary>
private int UpdateLog(int RowID, int HandHandleStatus, string ResultStr)
{
    string queryStr = string.Empty;
    //完成接口日志的保存动作
    string EventBusinessOpLogTable = new SystemParamValue().getParamValue("100801", "2");

    long CommitUserID = 0;
    if (SystemUsers.UserID == 0)
    {
        CommitUserID = 1;
    }

    queryStr = "update " + EventBusinessOpLogTable + "..BPM_EventBusinessOpLog set RepairDate=getdate(),RepairUserID="
                + CommitUserID + ", HandleStatus=" + HandHandleStatus + ",FailReason=@FailReason"
                + " where ID=" + RowID;
    ParameterList updateParams = new ParameterList();
    updateParams.addParameter("@FailReason", ResultStr);
    ReturnCode retrun = DataSource.Execute(queryStr, updateParams);
    // When the update returns a negative code, the same row is written again with the database's
    // message and summary as FailReason.
    if (retrun.Code < 0)
    {
        queryStr = "update " + EventBusinessOpLogTable + "..BPM_EventBusinessOpLog set RepairDate=getdate(),RepairUserID="
+ CommitUserID + ", HandleStatus=" + HandHandleStatus + ",FailReason=@FailReason" +
" where ID=" + RowID;
        ParameterList retryParams = new ParameterList();
        retryParams.addParameter("@FailReason", string.Concat(retrun.Message, retrun.Summary, "请查看当天日志"));
        DataSource.Execute(queryStr, retryParams);
        return -1;
    }
    else
    {
        return 1;
    }

}
    }
}
