/*
 * Forwards workflow engine events to a remote OA to-do service as JSON over HTTP. The process and
 * step callbacks route to four senders. Each sender builds a request model from its arguments or
 * from HandleMinoFenOA lookups, posts it to an endpoint under the configured url, and records the
 * outcome in the DB logger, the operation log and an event business log row. RePushAll later reads
 * this service's event log rows with HandleStatus 1 and resends each stored request through
 * RePush, which marks the row through UpdateLog. All senders share four settings that are read
 * from system parameters when the instance is created.
 */
using System;
using System.Data;
using System.Linq;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using COSystemLib.BPMWorkFlow;
using Obtelix.Interface.Entity;
using System.Collections;
using COSystemLib.Cryptography;
using System.Security.Cryptography;
using XFormDesigner.Framework;
using COSystemLib;
using System.Web.Configuration;

namespace Obtelix.Interface
{
    //OA签收起草的service服务
    public class GXProcess : WorkFlowInterface
    {

        /// <summary>
        /// The settings are read once per instance. sysCode fills every request's syscode, bpmUrl
        /// is the base of the link handed to the OA, and url is the base of every REST endpoint
        /// posted to.
        /// </summary>
        string sysCode = new SystemParamValue().getParamValue("10087015", "1");
        string bpmUrl = new SystemParamValue().getParamValue("10087015", "2");
        string url = new SystemParamValue().getParamValue("10087015", "3");
        string clientId = new SystemParamValue().getParamValue("10087015", "4");
        /// <summary>
        /// One logger is shared by all methods; every sender writes its success and failure
        /// messages through it.
        /// </summary>
        COSystemLib.Log.ILogger dbLog = new DBLogger();

        public string targets
        {
            get
            {
                // Builds the JSON by plain concatenation around the current user's account, so
                // account abc gives {"LoginName":"abc"}.
                return "{\"LoginName\":\"" + COSystemLib.Ado.SystemUsers.Account + "\"}";
            }
        }
       

        public bool TestConnection()
        {
            
            // Returns true without contacting anything, so a connection test through this
            // interface always passes.
            return true;
        }
        public bool VerifyOALoginInfo(string account, string password)
        {
            // Returns false for every input, so a login check through this interface never
            // succeeds.
            return false;
        }
        public int ProcessStart(int TaskID, int StepID, string ProcessName, string Title, int Level, string UserAccount, DateTime StartDate, int ProcessTag)
        {
            int iReturnCode = 0;
            if (Title.Length == 0) iReturnCode = -100;
            if (UserAccount.Length == 0) iReturnCode = -101;
            // A zero TaskID or StepID returns at once, before anything is logged.
            if (TaskID == 0) return -102;
            if (StepID == 0) return -103;
            try
            {
                iReturnCode = 100;
                // Starting a process only writes this log line; nothing is posted to the OA here,
                // and to-do entries go out per step through StepInsert.
                dbLog.LogMessage("ProcessStart("+ Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")");
                
            }
            catch (Exception ex)
            {
                // -110 is returned only if building or writing the log message throws.
                iReturnCode = -110;
                dbLog.LogException("ProcessStart(" + Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")", ex);
            }
            return iReturnCode;
        }
        public int ProcessFinish(int TaskID, int StepID, string ProcessName, DateTime EndDate, int TaskState, int ProcessTag)
        {
            // A TaskState of 2 sends the task-level delete message. Any other state sends the done
            // message for the given step. Either sender's return value or exception passes
            // straight to the caller.
            if (TaskState == 2)
            {
                return SendDelDeal(TaskID, ProcessName, ProcessTag);
            }
            else
            {
                return SendDoneDeal(TaskID, StepID, ProcessName);
            }
        }
        /// <summary>
        /// Does the same as ProcessFinish with TaskState 2: only the task id is used to derive the
        /// id of the entry to delete.
        /// </summary>
        public int ProcessDelete(int TaskID, string ProcessName, int ProcessTag)
        {
            //状态:发送删除待办信息
            return SendDelDeal(TaskID, ProcessName, ProcessTag);
        }
        public int StepInsert(int TaskID, int StepID, string Title, string StepName, string ProcessName, string UserAccount,
            DateTime ReceiveDate, string FromUserAccount, int ProcessTag)
        {
            // Each inserted step becomes one pending entry for its receiver. The return code and
            // any exception come unchanged from SendNeedToDeal.
            return SendNeedToDeal(TaskID, StepID, Title, StepName, ProcessName, UserAccount, ReceiveDate, FromUserAccount, ProcessTag);
        }
        public int StepFinish(int TaskID, int StepID, string ProcessName, string UserAccount,
            DateTime EndDate, int ProcessTag)
        {
            HandleMinoFenOA hs = new HandleMinoFenOA();
            DataTable dt = new DataTable();
            // If the lookup returns any row, SendAlreadyDeal is sent and its result returned. An
            // empty table returns 1 without any request to the OA.
            dt = hs.GetNextStepList(TaskID.ToString(), StepID.ToString());//获取工作流图中当前节点下一个节点
            //发送已办

            if (dt.Rows.Count > 0)
            {
                //不是最后一个节点
                
                return SendAlreadyDeal(TaskID, StepID, ProcessName, UserAccount, EndDate, ProcessTag);
            }
            //判断是否是最后一个节点
            else return 1;//是最后一个节点就不用发办结了，直接结束工单
        }
        //发待办
        public int SendNeedToDeal(int TaskID, int StepID, string Title, string StepName, string ProcessName, string UserAccount, DateTime ReceiveDate, string FromUserAccount, int ProcessTag)
        {
            string errMsg = string.Empty;
            int state = 0;
            FanWeiBPMInfoModel listParam = new FanWeiBPMInfoModel();
            SystemParamValue spv = new SystemParamValue();
            HandleMinoFenOA hs = new HandleMinoFenOA();
            string title = $"发送代办信息到泛微OA({TaskID},{StepID})";
            string requestJson = string.Empty;
            string passwordDes3, WorkFlowName, NodeName, revUser, ReceSend, submitter, submitTime, reqName, flowId;
            try
            {
                WorkFlowName = string.Empty;
                NodeName = string.Empty;
                revUser = string.Empty;
                ReceSend = string.Empty;
                submitter = string.Empty;
                submitTime = string.Empty;
                reqName = string.Empty;
                flowId = string.Empty;
                WorkFlowName = COSystemLib.Base.PublicFuction.CNullToStr(ProcessName);
                NodeName = COSystemLib.Base.PublicFuction.CNullToStr(StepName);
                revUser = COSystemLib.Base.PublicFuction.CNullToStr(UserAccount);
                // Both the receive time and the create time come from the server clock at send
                // time, formatted yyyy-MM-dd HH:mm:ss, for example 2020-01-02 03:04:05.
                ReceSend = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // A null or empty title falls back to the process name, so Title "" with
                // ProcessName "Leave" sends requestname "Leave".
                if (!string.IsNullOrEmpty(Title))
                {
                    reqName = Title;
                }
                else
                {
                    reqName = ProcessName;
                }
                submitter = COSystemLib.Base.PublicFuction.CNullToStr(FromUserAccount);
                // flowid comes from GetSerialNum with both the step and the task id. SendDelDeal
                // calls the same lookup with a null step id.
                flowId = hs.GetSerialNum(COSystemLib.Base.PublicFuction.CNullToStr(StepID), COSystemLib.Base.PublicFuction.CNullToStr(TaskID));//serial
                submitTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The receiver's account is encrypted to a hex string by OADes and goes into the
                // link as the session parameter.
                passwordDes3 = new OADes().EncryStrHex(revUser);
                listParam.syscode = sysCode;
                listParam.flowid = flowId;
                listParam.requestname = reqName;
                listParam.workflowname = WorkFlowName;
                listParam.nodename = NodeName;
                // The link has the form bpmUrl?tid=TaskID&pid=StepID&token=escaped
                // GenToken(TaskID)&session=hex; TaskID 12 and StepID 34 give
                // ?tid=12&pid=34&token=...&session=.... The same link is sent for both pc and app.
                listParam.pcurl = bpmUrl + "?tid=" + TaskID + "&pid=" + StepID + "&token=" + PublicFunction.escape(SecurityHelper.GenToken(TaskID.ToString())) + "&session=" + passwordDes3;
                listParam.appurl = bpmUrl + "?tid=" + TaskID + "&pid=" + StepID + "&token=" + PublicFunction.escape(SecurityHelper.GenToken(TaskID.ToString())) + "&session=" + passwordDes3;
                listParam.creator = submitter;
                // The pending message uses isremark "0" and viewtype "0". SendAlreadyDeal sends
                // "2"/"1" and SendDoneDeal "4"/"1", and the three messages otherwise share the
                // same endpoint and shape.
                listParam.isremark = "0";
                listParam.viewtype = "0";
                listParam.createdatetime = submitTime;
                listParam.receiver = revUser;
                listParam.receivedatetime = ReceSend;
                // Newtonsoft serializes the model with its member names as the JSON keys. This
                // same string is stored in the event log, and RePush can resend it unchanged.
                requestJson= Newtonsoft.Json.JsonConvert.SerializeObject(listParam);
                title = string.Format("发送代办信息到泛微OA TaskID={0} 调用接口[{1}]", TaskID, requestJson);

                Hashtable requestHash = new Hashtable();
                string resData = DoHttpPost.DoPost(requestJson, this.url + "/rest/ofs/ReceiveRequestInfoByJson", "");
                // Here an empty reply is logged and returns -100 without throwing, while the other
                // three senders throw on an empty reply.
                if (string.IsNullOrEmpty(resData))
                {
                    Exception ex = new Exception("返回json为空");
                    state = -100;
                    dbLog.LogException(title, ex);
                    SystemOperationLog sol = new SystemOperationLog();
                    sol.add("发送代办信息到泛微OA失败,返回json为空");
                }
                else
                {
                    FanWeiBPMReturnModel listReturn = new FanWeiBPMReturnModel();
                    try
                    {
                        listReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<FanWeiBPMReturnModel>(resData);
                        // When operResult is "0", an event business log row is written with the
                        // nwCode ReceiveRequestInfoByJson and the request JSON. That is one of the
                        // codes RePush switches on to choose the endpoint. Both branches set state
                        // 100, so any reply that parses counts as success for the caller.
                        if (listReturn.operResult == "0")
                        {
                            hs.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), StepID.ToString(), COSystemLib.Ado.SystemUsers.UserID.ToString(), listReturn.message, requestJson, 1, 5, null);
                            state = 100;
                            dbLog.LogMessage(string.Format("发送代办信息到泛微OA,returnState:{0},message:{1},requestJson:{2}", listReturn.operResult, listReturn.message, requestJson));
                            SystemOperationLog sol = new SystemOperationLog();
                            sol.add(string.Format("发送代办信息到泛微OA,returnState:{0},message:{1},requestJson:{2}", listReturn.operResult, listReturn.message, requestJson));
                        }
                        else
                        {
                            state = 100;
                            dbLog.LogMessage(title);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A parse failure is logged here and rethrown. The outer catch then logs
                        // it again and rethrows, so the failure appears twice in each log and the
                        // caller gets the exception.
                        hs.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), StepID.ToString(), COSystemLib.Ado.SystemUsers.UserID.ToString(), ex.Message, requestJson, 1, 5, null);
                        state = -110;
                        dbLog.LogException(title, ex);
                        SystemOperationLog sol = new SystemOperationLog();
                        sol.add(string.Format("发送代办信息到泛微OA失败,Message:{0},Source:{1},requestJson:{2}", ex.Message, ex.Source, requestJson));
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure in this method, including the one rethrown from the inner catch,
                // writes an event log row with the request JSON built so far. It then rethrows, so
                // callers see the exception rather than -110.
                hs.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), StepID.ToString(), COSystemLib.Ado.SystemUsers.UserID.ToString(), ex.Message, requestJson, 1, 5, null);
                state = -110;
                dbLog.LogException(title, ex);
                SystemOperationLog sol = new SystemOperationLog();
                sol.add(string.Format("发送代办信息到泛微OA失败,Message:{0},Source:{1}", ex.Message, ex.Source));
                throw ex;
            }
            return state;
        }

        //发送已办信息
        public int SendAlreadyDeal(int TaskID, int StepID, string ProcessName, string UserAccount, DateTime EndDate, int ProcessTag)
        {
            string errMsg = string.Empty;
            int state = 0;
            DataTable dt = new DataTable();
            HandleMinoFenOA hs = new HandleMinoFenOA();
            FanWeiBPMInfoModel listParam = new FanWeiBPMInfoModel();
            string title = $"SendAlreadyDeal({TaskID},{StepID})";
            string requestJson = "";
            try
            {
                // Only the step id is known here, so the node name and the receiver come from the
                // current step's row. Rows[0] needs at least one row, and an empty result throws
                // into the catch below.
                dt = hs.GetCurrStepInfo(COSystemLib.Base.PublicFuction.CNullToStr(StepID)); //获取发送步骤信息,只有环节id，没有环节名称
                string processName = COSystemLib.Base.PublicFuction.CNullToStr(ProcessName);
                string nodeName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["NodeName"]);
                string revUser = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["OwnerAccount"]);//获取接收人系统账号

                dt = new DataTable();
                // The request name and the creator come from the task row, Description and
                // OwnerAccount. SendNeedToDeal takes them from its arguments instead.
                dt = hs.GetTaskInfo(COSystemLib.Base.PublicFuction.CNullToStr(TaskID));//获取工单标题

                string reqName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Description"]);
                string submitter = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["OwnerAccount"]);//提交人、发送/办理人
                string flowId = hs.GetSerialNum(COSystemLib.Base.PublicFuction.CNullToStr(StepID), COSystemLib.Base.PublicFuction.CNullToStr(TaskID));
                string passwordDes3 = new OADes().EncryStrHex(revUser);
                listParam.syscode = sysCode;
                listParam.flowid = flowId;
                listParam.requestname = reqName;
                listParam.nodename = nodeName;
                listParam.workflowname = processName;
                listParam.pcurl = bpmUrl + "?tid=" + TaskID + "&pid=" + StepID + "&token=" + PublicFunction.escape(SecurityHelper.GenToken(TaskID.ToString())) + "&session=" + passwordDes3;
                listParam.appurl = bpmUrl + "?tid=" + TaskID + "&pid=" + StepID + "&token=" + PublicFunction.escape(SecurityHelper.GenToken(TaskID.ToString())) + "&session=" + passwordDes3;
                // isremark "2" with viewtype "1" is the pair this sender uses. The rest of the
                // request is built exactly as in SendDoneDeal.
                listParam.isremark = "2";
                listParam.viewtype = "1";
                listParam.creator = submitter;
                listParam.createdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                listParam.receiver = revUser;
                listParam.receivedatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


                requestJson = Newtonsoft.Json.JsonConvert.SerializeObject(listParam);
                errMsg = string.Format("发送已办信息到泛微OA TaskID={0} 调用接口[{1}]", TaskID, requestJson);


                string resData = DoHttpPost.DoPost(requestJson, this.url + "/rest/ofs/ReceiveRequestInfoByJson", "");
                // The exception thrown here is caught by the catch below, which overwrites the
                // -100 with -110 and rethrows, so the caller sees an exception.
                if (string.IsNullOrEmpty(resData))
                {
                    Exception ex = new Exception("返回json为空");
                    state = -100;
                    dbLog.LogException(title, ex);
                    SystemOperationLog sol = new SystemOperationLog();
                    sol.add("发送已办信息到泛微OA失败,返回json为空");
                    throw ex;
                }
                FanWeiBPMReturnModel listReturn = new FanWeiBPMReturnModel();
                listReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<FanWeiBPMReturnModel>(resData);
                // When operResult is "0", the event log row is written with the request JSON. Both
                // branches return 100, and the message text is the same in each branch.
                if (listReturn.operResult == "0")
                {
                    hs.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), StepID.ToString(), COSystemLib.Ado.SystemUsers.UserID.ToString(), listReturn.message, requestJson, 1, 5, null);
                    state = 100;
                    dbLog.LogMessage(string.Format("发送已办信息到泛微OA失败,returnState:{0},message:{1},requestJson:{2}", listReturn.operResult, listReturn.message, requestJson));
                    SystemOperationLog sol = new SystemOperationLog();
                    sol.add(string.Format("发送已办信息到泛微OA失败,returnState:{0},message:{1},requestJson:{2}", listReturn.operResult, listReturn.message, requestJson));
                }
                else
                {
                    state = 100;
                    dbLog.LogMessage(title);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing step or task row, is written to the event log
                // with whatever request JSON was built before the failure. It is then rethrown.
                hs.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), StepID.ToString(), COSystemLib.Ado.SystemUsers.UserID.ToString(), ex.Message, requestJson, 1, 5, null);
                state = -110;
                dbLog.LogException(title, ex);
                SystemOperationLog sol = new SystemOperationLog();
                sol.add(string.Format("发送已办信息到泛微OA失败,Message:{0},Source:{1}", ex.Message, ex.Source));
                throw ex;
            }
            return state;
        }
        //发送删除待办
        public int SendDelDeal(int TaskID, string ProcessName, int ProcessTag)
        {
            string errMsg = string.Empty;
            int state = 0;
            SystemParamValue spv = new SystemParamValue();
            DataTable dt = new DataTable();
            HandleMinoFenOA hs = new HandleMinoFenOA();
            FanWeiBPMInfoModel listParam = new FanWeiBPMInfoModel();
            string title = "发送删除信息到泛微OA(" + TaskID + "," + ProcessName + ")";
            string requestJson = "";
            try
            {
                // A null step id asks GetSerialNum for the task-level flowid. Only syscode and
                // flowid are set, so the delete request carries no node, receiver or link.
                string flowId = hs.GetSerialNum(null, COSystemLib.Base.PublicFuction.CNullToStr(TaskID));//serial
                listParam.syscode = this.sysCode;
                listParam.flowid = flowId;
                requestJson = Newtonsoft.Json.JsonConvert.SerializeObject(listParam);
                title = string.Format("发送删除信息到泛微OA TaskID={0} 调用接口[{1}]", TaskID, requestJson);

                Hashtable requestHash = new Hashtable();
                // The delete call posts to its own endpoint and passes a Hashtable as the third
                // argument, where the receive calls pass an empty string.
                string resData = DoHttpPost.DoPost(requestJson, this.url + "/rest/ofs/deleteRequestInfoByJson", requestHash);
                if (string.IsNullOrEmpty(resData))
                {
                    Exception ex = new Exception("返回json为空");
                    state = -100;
                    dbLog.LogException(title, ex);
                    SystemOperationLog sol = new SystemOperationLog();
                    sol.add("发送删除信息到泛微OA失败,返回json为空");
                    throw ex;
                }
                FanWeiBPMReturnModel listReturn = new FanWeiBPMReturnModel();
                listReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<FanWeiBPMReturnModel>(resData);
                if (listReturn.operResult == "0")
                {
                    // The step id is logged as "0" because this call has no step. The nwCode
                    // written here must match a case label in RePush exactly. The catch below
                    // writes the same code.
                    hs.WriteEventBusinessLog("fwoa/service", "DeleteRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), "0", COSystemLib.Ado.SystemUsers.UserID.ToString(), listReturn.message, requestJson, 1, 5, null);
                    state = 100;
                    dbLog.LogMessage(string.Format("发送删除信息到泛微OA失败,returnState:{0},message:{1}", listReturn.operResult, listReturn.message));
                    SystemOperationLog sol = new SystemOperationLog();
                    sol.add(string.Format("发送删除信息到泛微OA失败,returnState:{0},message:{1}", listReturn.operResult, listReturn.message));
                }
                else
                {
                    state = 100;
                    dbLog.LogMessage(title);
                }
            }
            catch (Exception ex)
            {
                // The failure row uses the same nwCode and the step id "0" as the success row
                // above, so a failed delete can later be resent by RePush to the delete endpoint.
                hs.WriteEventBusinessLog("fwoa/service", "DeleteRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), "0", COSystemLib.Ado.SystemUsers.UserID.ToString(), ex.Message, requestJson, 1, 5, null);
                state = -110;
                dbLog.LogException(title, ex);
                SystemOperationLog sol = new SystemOperationLog();
                sol.add(string.Format("发送删除信息到泛微OA失败,Message:{0},Source:{1}", ex.Message, ex.Source));
                throw ex;
            }
            return state;
        }
        //发送办结信息,(没有办结状态)
        public int SendDoneDeal(int TaskID, int StepID, string ProcessName)
        {
            string errMsg = string.Empty;
            int state = 0;
            DataTable dt = new DataTable();
            HandleMinoFenOA hs = new HandleMinoFenOA();
            FanWeiBPMInfoModel listParam = new FanWeiBPMInfoModel();
            string title = $"SendAlreadyDeal({TaskID},{StepID})";
            string requestJson = "";
            try
            {
                // This is built the same way as SendAlreadyDeal and needs the same step and task
                // rows. It still posts to the receive endpoint, and only isremark "4" and the log
                // texts differ.
                dt = hs.GetCurrStepInfo(COSystemLib.Base.PublicFuction.CNullToStr(StepID)); //获取发送步骤信息,只有环节id，没有环节名称
                string processName = COSystemLib.Base.PublicFuction.CNullToStr(ProcessName);
                string nodeName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["NodeName"]);
                string revUser = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["OwnerAccount"]);//获取接收人系统账号

                dt = new DataTable();
                dt = hs.GetTaskInfo(COSystemLib.Base.PublicFuction.CNullToStr(TaskID));//获取工单标题

                string reqName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Description"]);
                string submitter = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["OwnerAccount"]);//提交人、发送/办理人
                string flowId = hs.GetSerialNum(COSystemLib.Base.PublicFuction.CNullToStr(StepID), COSystemLib.Base.PublicFuction.CNullToStr(TaskID));
                string passwordDes3 = new OADes().EncryStrHex(revUser);
                listParam.syscode = sysCode;
                listParam.flowid = flowId;
                listParam.requestname = reqName;
                listParam.nodename = nodeName;
                listParam.workflowname = processName;
                listParam.pcurl = bpmUrl + "?tid=" + TaskID + "&pid=" + StepID + "&token=" + PublicFunction.escape(SecurityHelper.GenToken(TaskID.ToString())) + "&session=" + passwordDes3;
                listParam.appurl = bpmUrl + "?tid=" + TaskID + "&pid=" + StepID + "&token=" + PublicFunction.escape(SecurityHelper.GenToken(TaskID.ToString())) + "&session=" + passwordDes3;
                // isremark "4" with viewtype "1" is the only field value that sets this message
                // apart from the already-done one.
                listParam.isremark = "4";
                listParam.viewtype = "1";
                listParam.creator = submitter;
                listParam.createdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                listParam.receiver = revUser;
                listParam.receivedatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


                requestJson = Newtonsoft.Json.JsonConvert.SerializeObject(listParam);
                errMsg = string.Format("发送办结信息到泛微OA TaskID={0} 调用接口[{1}]", TaskID, requestJson);

                Hashtable requestHash = new Hashtable();

                string resData = DoHttpPost.DoPost(requestJson, this.url + "/rest/ofs/ReceiveRequestInfoByJson", requestHash);
                // An empty reply throws, and the catch below turns it into -110 plus a rethrow,
                // just as in the other step senders.
                if (string.IsNullOrEmpty(resData))
                {
                    Exception ex = new Exception("返回json为空");
                    state = -100;
                    dbLog.LogException(title, ex);
                    SystemOperationLog sol = new SystemOperationLog();
                    sol.add("发送已办信息到泛微OA失败,返回json为空");
                    throw ex;
                }
                FanWeiBPMReturnModel listReturn = new FanWeiBPMReturnModel();
                listReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<FanWeiBPMReturnModel>(resData);

                // The outcome handling matches SendAlreadyDeal: a parsed reply returns 100 in both
                // branches, and the event row is written only for operResult "0".
                if (listReturn.operResult == "0")
                {
                    hs.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), StepID.ToString(), COSystemLib.Ado.SystemUsers.UserID.ToString(), listReturn.message, requestJson, 1, 5, null);
                    state = 100;
                    dbLog.LogMessage(string.Format("发送办结信息到泛微OA失败,returnState:{0},message:{1},requestJson:{2}", listReturn.operResult, listReturn.message, requestJson));
                    SystemOperationLog sol = new SystemOperationLog();
                    sol.add(string.Format("发送办结信息到泛微OA失败,returnState:{0},message:{1},requestJson:{2}", listReturn.operResult, listReturn.message, requestJson));
                }
                else
                {
                    state = 100;
                    dbLog.LogMessage(title);
                }
            }
            catch (Exception ex)
            {
                hs.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), StepID.ToString(), COSystemLib.Ado.SystemUsers.UserID.ToString(), ex.Message, requestJson, 1, 5, null);
                state = -110;
                dbLog.LogException(title, ex);
                SystemOperationLog sol = new SystemOperationLog();
                sol.add(string.Format("发送办结信息到泛微OA失败,Message:{0},Source:{1}", ex.Message, ex.Source));
                throw ex;
            }
            return state;
        }
        public void RePushAll()
        {
            int total = 0;
            dbLog.LogMessage("开始批量修复");
            // Rows are read without locks and oldest first by CreateDate, so requests are resent
            // in the order they were logged. DBNameSql is placed in front of the table name.
            string strSql = "select * from " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBNameSql + " BPM_EventBusinessOpLog with(nolock) where ServiceName = 'fwoa/service' and HandleStatus = 1 order by CreateDate";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            dbLog.LogMessage("待修复总条数：" + dt.Rows.Count);
            // RePush catches its own failures, so one bad row never stops the loop, and total
            // counts only the rows that returned true.
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                bool result = RePush(COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["ID"]), COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["RequestData"]), COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["NWCode"]));
                if (result) { total++; }
            }
            dbLog.LogMessage("成功修复条数：" + total);
        }
        public bool RePush(int id, string requestJson, string nwCode)//OA服务端,nwcode:http url,requestjson
        {
            try
            {
                string url = this.url;
                // The stored nwCode picks the endpoint. Any other code leaves url as the bare base
                // address, and the post is still made to it.
                switch (nwCode)//根据修复的路由判断是重发发送代办还是删除
                {
                    case "ReceiveRequestInfoByJson":
                        url += "/rest/ofs/ReceiveRequestInfoByJson";
                        break;
                    case "DeleteRequestInfoByJson":
                        url += "/rest/ofs/deleteRequestInfoByJson";
                        break;
                }
                string resData = DoHttpPost.DoPost(requestJson, url, "");
                FanWeiBPMReturnModel listReturn = new FanWeiBPMReturnModel();
                listReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<FanWeiBPMReturnModel>(resData);
                // For a resend, success means operResult "1", and the row is marked with status 2
                // and the reply message. Any other value throws that message, and the catch marks
                // the row with status 3.
                if (listReturn.operResult.Equals("1"))
                {
                    UpdateLog(id, 2, listReturn.message);
                    return true;
                }
                else
                {
                    string message = COSystemLib.Base.PublicFuction.CNullToStr(listReturn.message);
                    throw new Exception(message);
                }
            }
            catch (Exception ex)
            {
                // Every failure ends here, whether from the post, an empty or unparseable reply,
                // or a rejected request, and it is recorded on the row rather than thrown.
                UpdateLog(id, 3, ex.Message);
                return false;
            }

        }

        private int UpdateLog(int RowID, int HandHandleStatus, string ResultStr)
        {
            string strSQL = string.Empty;
            // The database name comes from a different system parameter than the one RePushAll
            // uses to read the same table.
            string DbName = new SystemParamValue().getParamValue("100801", "2");
            long userID = COSystemLib.Ado.SystemUsers.UserID;
            // With no signed-in user, UserID is 0 and RepairUserID is written as 1, so the column
            // never holds 0.
            if (COSystemLib.Ado.SystemUsers.UserID == 0)
            {
                userID = 1;
            }
            // Single quotes are doubled so the message stays one SQL string literal, so it's
            // becomes it''s; a null message is stored as an empty string.
            strSQL = "update " + DbName + "..BPM_EventBusinessOpLog set RepairDate=getdate(),RepairUserID=" + userID + ", HandleStatus=" + HandHandleStatus + ",FailReason='" + (ResultStr ?? string.Empty).Replace("'", "''") + "' where ID=" + RowID;
            ReturnCode _rc = COSystemLib.DataSource.Execute(strSQL);
            // A negative code means the update failed. A second update then stores the database
            // error text with a note pointing to that day's log, and -1 is returned. RePush does
            // not look at this return value.
            if (_rc.Code < 0)
            {
                strSQL = "update " + DbName + "..BPM_EventBusinessOpLog set RepairDate=getdate(),RepairUserID=" + userID + ", HandleStatus=" + HandHandleStatus + ",FailReason='" + (_rc.Message + _rc.Summary).Replace("'", "''") + "请查看当天日志' where ID=" + RowID;
                COSystemLib.DataSource.Execute(strSQL);
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }
}
