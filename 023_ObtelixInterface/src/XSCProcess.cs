/*
 * Implements the workflow engine's notification hooks by forwarding BPM to-do events over HTTP to
 * an external to-do center. StepInsert sends a new pending item (receiveTask). StepFinish sends a
 * completion (updateTask) only when the step has next steps. ProcessStart only logs, and the
 * delete and finish handlers return 0 without sending anything. Each send first fetches a token
 * from the service's getToken endpoint, then posts a JSON body with that token in a header.
 * Refusals and failures are written to a business event log together with the request JSON.
 * RePushAll later reads rows of that log, resends them through RePush, and marks each row through
 * UpdateLog.
 */
using System;
using System.Linq;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using System.Collections;
using COSystemLib.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using String = System.String;

namespace Obtelix.Interface
{
    public class XSCProcess : WorkFlowInterface
    {

        //BPM接入链接配置项
        readonly string bpmUrl = new SystemParamValue().getParamValue("10087025", "1");
        /// <summary>
        /// url is the to-do center API base; bpmUrl above is the base for the jump links placed in
        /// each item. Both are read from system parameters when the instance is created.
        /// </summary>
        readonly string url = new SystemParamValue().getParamValue("10087025", "2");

        /// <summary>
        /// Every send writes its request and response text through this database logger.
        /// </summary>
        readonly ILogger dbLog = new DBLogger();

        #region WorkFlowInterface

        /// <summary>
        /// Returns a JSON object whose LoginName is the current account.
        /// </summary>
        public string targets
        {
            get
            {
                return "{\"LoginName\":\"" + SystemUsers.Account + "\"}";
            }
        }

        /// <summary>
        /// Neither check contacts any service: the connection test always succeeds and OA login
        /// verification always fails.
        /// </summary>
        public bool TestConnection()
        {
            return true;
        }


        public bool VerifyOALoginInfo(string account, string password)
        {
            return false;
        }

        /// <summary>
        /// Nothing is sent to the to-do center; the method only writes a log line. A zero TaskID
        /// returns -102 and a zero StepID returns -103 right away.
        /// </summary>
        public int ProcessStart(int TaskID, int StepID, string ProcessName, string Title, int Level, string UserAccount, DateTime StartDate, int ProcessTag)
        {
            int iReturn = 0;
            //参数检查
            if (Title.Length == 0)
                iReturn = -100;
            if (UserAccount.Length == 0)
                iReturn = -101;
            if (TaskID == 0)
                return -102;
            if (StepID == 0)
                return -103;

            try
            {
                // 100 marks a logged start, and -110 in the catch marks a logging failure.
                iReturn = 100;

                dbLog.LogMessage("ProcessStart(" + Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")");
            }
            catch (Exception ex)
            {
                iReturn = -110;
                dbLog.LogException("ProcessStart(" + Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")", ex);
            }
            return iReturn;
        }

        public int ProcessFinish(int TaskID, int StepID, string ProcessName, DateTime EndDate, int TaskState, int ProcessTag)
        {
            // TaskState 2 goes to SendDelDeal and any other state to SendDoneDeal. Both return 0
            // without sending anything.
            if (TaskState == 2)
            {
                return SendDelDeal(TaskID, ProcessName, ProcessTag);
            }
            else
            {
                return SendDoneDeal(TaskID, StepID, ProcessName);
            }
        }

        public int ProcessDelete(int TaskID, string ProcessName, int ProcessTag)
        {
            return SendDelDeal(TaskID, ProcessName, ProcessTag);
        }

        public int StepInsert(int TaskID, int StepID, string Title, string StepName, string ProcessName, string UserAccount,
 DateTime ReceiveDate, string FromUserAccount, int ProcessTag)
        {
            return SendNeedToDeal(TaskID, StepID, Title, StepName, ProcessName, UserAccount, ReceiveDate, FromUserAccount, ProcessTag);
        }

        public int StepFinish(int TaskID, int StepID, string ProcessName, string UserAccount, DateTime EndDate, int ProcessTag)
        {
            HandleMinoFenOA handOa = new HandleMinoFenOA();
            DataTable nextSteps = new DataTable();
            // Completion is sent only when this lookup returns at least one next step; otherwise 1
            // is returned and no call is made.
            nextSteps = handOa.GetNextStepList(TaskID.ToString(), StepID.ToString());


            //如果是已办则发送已办信喜
            if (nextSteps.Rows.Count > 0)
            {
                return SendAlreadyDeal(TaskID, StepID, ProcessName, UserAccount, EndDate, ProcessTag);
            }
            else
                return 1;
        }

        #endregion

        /// <summary>
        /// 发送待办信息到待办中心
        /// </summary>
        /// <returns></returns>
        public int SendNeedToDeal(int TaskID, int StepID, string Title, string StepName, string ProcessName, string UserAccount,
DateTime ReceiveDate, string FromUserAccount, int ProcessTag)
        {

            string returnStr = string.Empty;
            int result = 0;
            SystemParamValue param = new SystemParamValue();
            HandleMinoFenOA handOa = new HandleMinoFenOA();
            string logDes = "发送待办信息到云帆待办中心(" + TaskID + "," + StepID + ")";
            String requestJson = "";
            try
            {
                string currState = string.Empty;
                string currType = string.Empty;
                string FromUserName = string.Empty;
                string ProjectName = string.Empty;
                string initiator = string.Empty;
                string serialnum = string.Empty;
                string handleTime = string.Empty;
                string returnTime = string.Empty;
                currState = PublicFuction.CNullToStr(ProcessName);
                currType = PublicFuction.CNullToStr(StepName);
                string useraccount = PublicFuction.CNullToStr(UserAccount);
                // 用户名称
                DataTable fromuser = new SystemUsers().findUserByAcount(FromUserAccount);
                FromUserName = "默认";
                if (fromuser!=null&&fromuser.Rows.Count>0)
                {
                    FromUserName = PublicFuction.CNullToStr(fromuser.Rows[0]["UserName"]);
                }
                returnTime = DateTime.Now.ToString("yyyy-MM-dd HH:MM:ss");
                // ProjectName falls back to the process name when Title is empty.
                ProjectName = string.IsNullOrEmpty(Title) ? ProcessName : Title;

                initiator = PublicFuction.CNullToStr(FromUserAccount);
                serialnum = handOa.GetSerialNum(PublicFuction.CNullToStr(StepID), PublicFuction.CNullToStr(TaskID));
                handleTime = DateTime.Now.ToString("yyyy-MM-dd HH:MM:ss");
                // The receiving account is hex-encrypted by OADes and passed as the session
                // parameter of both jump links.
                string newuseraccount = new OADes().EncryStrHex(useraccount);

                // A fresh token is fetched for each send, for the receiving UserAccount.
                string tokenUrl = url + "/api/oauth/oauth/getToken?useraccount=" + UserAccount + "&appid=YOUR_APP_ID&appsecret=YOUR_APP_SECRET&timestamp=1692589122";
                string strRes = DoHttpGet.HttpGet(tokenUrl, "");
                JObject jsonRes = JObject.Parse(strRes);
                // Token is read from resultData.token. If that node is missing, the indexer on a
                // null value throws and the outer catch handles it.
                var token = (string)jsonRes["resultData"]["token"];
                // Only a mask is logged, never the token itself.
                dbLog.LogMessage("token=" + (string.IsNullOrEmpty(token) ? "" : "***"));

                // Both links are built the same way: task id, step id, an escaped GenToken value
                // for the task, and the encrypted session account.
                string jumpLinkPC = bpmUrl + "?tid=" + TaskID + "&pid=" + StepID + "&token=" + PublicFunction.escape(XFormDesigner.Framework.SecurityHelper.GenToken(TaskID.ToString()))
                + "&session=" + newuseraccount;

                string jumpLink = bpmUrl + "?tid=" + TaskID + "&pid=" + StepID + "&token=" + PublicFunction.escape(XFormDesigner.Framework.SecurityHelper.GenToken(TaskID.ToString()))
                    + "&session=" + newuseraccount;

                // The Hashtable serializes to a JSON object with no fixed key order. Status values
                // "1" mark a new pending item, while SendAlreadyDeal sends "2".
                requestJson = JsonConvert.SerializeObject(new Hashtable()
                        {
                            { "enterpriseId", 107 },
                            { "organizationId", 0 },
                            { "precinctId", 0 },
                            { "title", Title },
                            { "category", "BPM" },
                            { "taskRecordNo", TaskID },
                            { "taskRecordId", StepID },
                            { "serviceStatus", "1" },
                            { "taskStatus", "1" },
                            { "executorAccount", UserAccount },
                            { "initiationTime", ReceiveDate.ToString("yyyy-MM-dd HH:mm:ss") },
                            { "initiatorAccount", FromUserAccount },
                            { "initiatorName", FromUserName },
                            { "jumpLink", jumpLink },
                            { "jumpLinkPC", jumpLinkPC }
                        });

                dbLog.LogMessage("RequestJson=" + requestJson);

                logDes = string.Format("发送待办信息到云帆待办中心 TaskID={0} 调用接口[{1}]", TaskID, requestJson);

                Hashtable headers = new Hashtable();
                headers.Add("token", token);
                // Posts the JSON with the token header, and the raw reply is logged before it is
                // parsed.
                string jsonRes1 = DoHttpPost.DoPost(requestJson, url + "/api/backlog/myBackLog/receiveTask", headers, "application/json");
                dbLog.LogMessage("returnJson=" + jsonRes1);

                // An empty reply returns -100 without writing an event log row, so RePushAll has
                // no record of this send.
                if (string.IsNullOrEmpty(jsonRes1))
                {
                    Exception ex = new Exception("返回json为空");
                    result = -100;
                    dbLog.LogException(logDes, ex);
                    new SystemOperationLog().add("发送待办信息到云帆待办中心失败,返回json为空");
                }
                else
                {
                    try
                    {
                        JObject jo = JObject.Parse(jsonRes1);
                        // The bool cast throws if resultData is missing or not a boolean, which
                        // sends control to the inner catch.
                        var resultData = (bool)jo["resultData"];
                        var resultMsg = (string)jo["resultMsg"];
                        dbLog.LogMessage("resultData=" + resultData);
                        // A refusal still returns 100. The refusal message and the full request
                        // are stored in the event log so the item can be resent later.
                        if (!resultData)
                        {

                            handOa.WriteEventBusinessLog("xscoa/service", "receiveTask", "云帆待办中心统一待办", TaskID.ToString(), StepID.ToString(),
                               SystemUsers.UserID.ToString(), resultMsg, requestJson, 1,
                               6, null);
                            result = 100;
                            dbLog.LogMessage(string.Format("发送待办信息到云帆待办中心,resultData:{0},resultMsg:{1},requestJson:{2}", resultData, resultMsg, requestJson));
                            new SystemOperationLog().add(string.Format("发送待办信息到云帆待办中心,resultData:{0},resultMsg:{1},requestJson:{2}", resultData, resultMsg, requestJson));
                        }
                        else
                        {

                            result = 100;
                            dbLog.LogMessage(logDes);
                        }
                    }
                    catch (Exception ex)
                    {

                        // The inner catch logs and rethrows. The outer catch then runs too and
                        // writes a second event row (last argument 5 instead of 6), so a parse
                        // failure leaves two rows.
                        handOa.WriteEventBusinessLog("xscoa/service", "receiveTask", "云帆待办中心统一待办", TaskID.ToString(), StepID.ToString(),
                                                SystemUsers.UserID.ToString(), ex.Message, requestJson, 1,
                                                6, null);
                        result = -110;
                        dbLog.LogException(logDes, ex);
                        new SystemOperationLog().add(string.Format("发送待办信息到云帆待办中心失败,Message:{0},Source:{1},requestJson:{2}", ex.Message, ex.Source, requestJson));
                        throw ex;
                    }

                }
            }
            catch (Exception ex)
            {
                handOa.WriteEventBusinessLog("xscoa/service", "receiveTask", "云帆待办中心统一待办", TaskID.ToString(), StepID.ToString(),
                       SystemUsers.UserID.ToString(), ex.Message, requestJson, 1,
                       5, null);
                result = -110;
                dbLog.LogException(logDes, ex);
                new SystemOperationLog().add(string.Format("发送待办信息到云帆待办中心失败,Message:{0},Source:{1}", ex.Message, ex.Source));
                throw ex;

            }
            // Returns 100 for any parsed reply and -100 for an empty one. Every exception reaches
            // the caller after logging.
            return result;
        }

        /// <summary>
        /// 发送已办信息到待办中心
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="StepID"></param>
        /// <param name="ProcessName"></param>
        /// <param name="UserAccount"></param>
        /// <param name="EndDate"></param>
        /// <param name="ProcessTag"></param>
        /// <returns></returns>
        public int SendAlreadyDeal(int TaskID, int StepID, string ProcessName, string UserAccount, DateTime EndDate, int ProcessTag)
        {
            string returnStr = string.Empty;
            int result = 0;
            DataTable dsData = new DataTable();
            HandleMinoFenOA handOa = new HandleMinoFenOA();
            String logDes =
                "SendAlreadyDeal(" + TaskID + "," + StepID + ")";
            string requestJson = "";
            try
            {
                // Step and task lookups each read Rows[0], so a missing StepID or TaskID throws,
                // and the failure is logged and rethrown by the outer catch.
                dsData = handOa.GetCurrStepInfo(PublicFuction.CNullToStr(StepID));
                string currState = PublicFuction.CNullToStr(ProcessName);
                string currType = PublicFuction.CNullToStr(dsData.Rows[0]["NodeName"]);
                string currUserAccount = PublicFuction.CNullToStr(dsData.Rows[0]["OwnerAccount"]);
                dsData = new DataTable();
                dsData = handOa.GetTaskInfo(PublicFuction.CNullToStr(TaskID));
                string ProjectName = PublicFuction.CNullToStr(dsData.Rows[0]["Description"]);
                // The task owner becomes operator and operatorName in the completion body.
                string initiator = PublicFuction.CNullToStr(dsData.Rows[0]["OwnerAccount"]);
                string serialnum = handOa.GetSerialNum(PublicFuction.CNullToStr(StepID), PublicFuction.CNullToStr(TaskID));
                string toUserAccount = new OADes().EncryStrHex(currUserAccount);

                // 用户名称
                DataTable fromuser = new SystemUsers().findUserByAcount(initiator);
                string FromUserName = "默认";
                if (fromuser != null && fromuser.Rows.Count > 0)
                {
                    FromUserName = PublicFuction.CNullToStr(fromuser.Rows[0]["UserName"]);
                }

                string tokenUrl = url + "/api/oauth/oauth/getToken?useraccount=" + UserAccount + "&appid=YOUR_APP_ID&appsecret=YOUR_APP_SECRET&timestamp=1692589122";
                string strRes = DoHttpGet.HttpGet(tokenUrl, "");
                JObject jsonRes = JObject.Parse(strRes);
                // Here the token is read under RestResult.resultData, a different JSON path from
                // the one SendNeedToDeal reads.
                var token = (string)jsonRes["RestResult"]["resultData"]["token"];

                // The item is identified only by taskRecordId (the StepID), with both statuses set
                // to "2" to mark it as done.
                requestJson = JsonConvert.SerializeObject(new Hashtable()
                        {
                            { "taskRecordId", StepID },
                            { "taskStatus", "2" },
                            { "serviceStatus", "2" },
                            { "category", "BPM" },
                            { "executor", UserAccount },
                            { "operator", initiator },
                            { "operatorName", FromUserName }
                        });

                returnStr = string.Format("发送已办信息到云帆待办中心 TaskID={0} 调用接口[{1}]", TaskID, requestJson);

                Hashtable headers = new Hashtable();
                headers.Add("token", token);
                string res = DoHttpPost.DoPost(requestJson, url + "/api/backlog/myBackLog/updateTask", headers, "application/json");

                // Reply handling matches SendNeedToDeal: empty gives -100, any parsed reply gives
                // 100, and a refusal is stored in the event log for resending.
                if (string.IsNullOrEmpty(res))
                {
                    Exception ex = new Exception("返回json为空");
                    result = -100;
                    dbLog.LogException(logDes, ex);
                    new SystemOperationLog().add("发送待办信息到云帆待办中心失败,返回json为空");
                }
                else
                {
                    try
                    {
                        JObject jo = JObject.Parse(res);
                        var resultData = (bool)jo["resultData"];
                        var resultMsg = (string)jo["resultMsg"];
                        if (!resultData)
                        {
                            handOa.WriteEventBusinessLog("xscoa/service", "updateTask", "云帆待办中心统一待办", TaskID.ToString(), StepID.ToString(),
                                               SystemUsers.UserID.ToString(), resultMsg, requestJson, 1,
                                               6, null);
                            result = 100;
                            dbLog.LogMessage(string.Format("发送待办信息到云帆待办中心,resultData:{0},resultMsg:{1},requestJson:{2}", resultData, resultMsg, requestJson));
                            new SystemOperationLog().add(string.Format("发送待办信息到云帆待办中心,resultData:{0},resultMsg:{1},requestJson:{2}", resultData, resultMsg, requestJson));
                        }
                        else
                        {
                            result = 100;
                            dbLog.LogMessage(logDes);
                        }
                    }
                    catch (Exception ex)
                    {
                        // As in SendNeedToDeal, a parse failure is recorded here and again by the
                        // outer catch after the rethrow.
                        handOa.WriteEventBusinessLog("xscoa/service", "updateTask", "云帆待办中心统一待办", TaskID.ToString(), StepID.ToString(),
                                               SystemUsers.UserID.ToString(), ex.Message, requestJson, 1,
                                               6, null);
                        result = -110;
                        dbLog.LogException(logDes, ex);
                        new SystemOperationLog().add(string.Format("发送待办信息到云帆待办中心失败,Message:{0},Source:{1},requestJson:{2}", ex.Message, ex.Source, requestJson));
                        throw ex;
                    }
                }

            }
            catch (Exception ex)
            {
                handOa.WriteEventBusinessLog("xscoa/service", "updateTask", "云帆待办中心统一待办", TaskID.ToString(), StepID.ToString(),
                                       SystemUsers.UserID.ToString(), ex.Message, requestJson, 1,
                                       5, null);
                result = -110;
                dbLog.LogException(logDes, ex);
                new SystemOperationLog().add(string.Format("发送已办信息到云帆待办中心失败,Message:{0},Source:{1}", ex.Message, ex.Source));
                throw ex;
            }

            return result;
        }



        /// <summary>
        /// 发送删除待办信息
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="ProcessName"></param>
        /// <param name="ProcessTag"></param>
        /// <returns></returns>
        public int SendDelDeal(int TaskID, string ProcessName, int ProcessTag)
        {
            // Returns 0 with no request.
            return 0;
        }

        /// <summary>
        /// 发送待办操作完成信息
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="StepID"></param>
        /// <param name="ProcessName"></param>
        /// <returns></returns>
        public int SendDoneDeal(int TaskID, int StepID, string ProcessName)
        {
            // Returns 0 with no request.
            return 0;
        }

        /// <summary>
        /// 修复所有推送失败的记录
        /// </summary>
        public void RePushAll()
        {
            int res = 0;
            dbLog.LogMessage("开始批量修复");
            // Selects this service's event rows with HandleStatus 1, oldest first. The table is
            // named with the prefix from BPMDBSetting.
            string sql = "select * from " + BPMDBSetting.DBNameSql + @" BPM_EventBusinessOpLog with(nolock) where ServiceName = 'xscoa/service' and HandleStatus = 1 order by CreateDate";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            dbLog.LogMessage("待修复总条数：" + dt.Rows.Count);
            // Each row is resent on its own, so one failure does not stop the loop; res counts
            // successes only.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                bool resp = RePush(PublicFuction.CNullToInt(dt.Rows[i]["ID"]), PublicFuction.CNullToStr(dt.Rows[i]["RequestData"]), PublicFuction.CNullToStr(dt.Rows[i]["NWCode"]));

                if (resp)
                {
                    res++;
                }

            }
            dbLog.LogMessage("成功修复条数：" + res);
        }

        public bool RePush(int id, string requestJson, string nwCode)
        {
            try
            {
                string pushUrl = url;
                // nwCode chooses the endpoint. Any other value leaves pushUrl as the bare base
                // URL.
                switch (nwCode)
                {
                    case "receiveTask":
                        pushUrl = pushUrl + "/api/backlog/myBackLog/receiveTask";
                        break;
                    case "updateTask":
                        pushUrl = pushUrl + "/api/backlog/myBackLog/updateTask";
                        break;
                }
                // Resending uses a token fetched for the fixed admin account rather than the
                // original receiver.
                string tokenUrl = url + "/api/oauth/oauth/getToken?useraccount=admin&appid=YOUR_APP_ID&appsecret=YOUR_APP_SECRET&timestamp=1692589122";
                string strRes = DoHttpGet.HttpGet(tokenUrl, "");
                JObject jsonRes = JObject.Parse(strRes);
                var token = (string)jsonRes["RestResult"]["resultData"]["token"];

                Hashtable headers = new Hashtable();
                headers.Add("token", token);
                string jsonRes1 = DoHttpPost.DoPost(requestJson, pushUrl, headers, "application/json");
                // An empty or non-JSON reply makes Parse throw, and the catch marks the row 3.
                JObject jo = JObject.Parse(jsonRes1);

                var resultData = (bool)jo["resultData"];
                var resultMsg = (string)jo["resultMsg"];

                // true marks the row 2 with the reply message. false is raised as an exception so
                // that the catch marks the row 3 with the refusal text.
                if (resultData == true)
                {
                    UpdateLog(id, 2, resultMsg);

                    return true;
                }

                else
                {
                    throw new Exception(PublicFuction.CNullToStr(resultMsg));
                }
            }
            catch (Exception ex)
            {
                // Every failure, including a token fetch error, marks the row 3 and returns false
                // without rethrowing.
                UpdateLog(id, 3, ex.Message);
                return false;
            }
        }

        private int UpdateLog(int RowID, int HandHandleStatus, string ResultStr)
        {
            string sql = "";

            // The database name from this parameter is used as the db..BPM_EventBusinessOpLog
            // prefix.
            String db = new SystemParamValue().getParamValue("100801", "2");

            Int64 iUserID = 0;

            // When no user is signed in, the repair is attributed to user ID 1.
            if (COSystemLib.Ado.SystemUsers.UserID == 0)
            {
                iUserID = 1; //1管理员
            }


            ReturnCode ret;


            // Single quotes are doubled so the text fits inside the SQL literal, and a null
            // message is stored as empty.
            sql = "update " + db + @"..BPM_EventBusinessOpLog set RepairDate=getdate(),RepairUserID=" + iUserID + ", HandleStatus=" + HandHandleStatus + ",FailReason='" + (ResultStr ?? "").Replace("'", "''") + "' where ID=" + RowID;




            ret = DataSource.Execute(sql, null);
            // If the update fails, a second update writes the database error text plus a hint to
            // check that day's log. -1 is returned whatever that second update does.
            if (ret.Code < 0)
            {
                sql = "update " + db + @"..BPM_EventBusinessOpLog set RepairDate=getdate(),RepairUserID=" + iUserID + ", HandleStatus=" + HandHandleStatus + ",FailReason='" + (ret.Message + ret.Summary).Replace("'", "''") + "请查看当天日志' where ID=" + RowID;
                DataSource.Execute(sql, null);
                return -1;
            }

            else
            {
                return 1;
            }
        }
    }
}
