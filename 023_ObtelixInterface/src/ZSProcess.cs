/*
 * Forwards workflow events from the BPM engine to an external OA system's unified to-do portal
 * over HTTP, and replays failed deliveries. StepInsert, StepFinish, ProcessFinish and
 * ProcessDelete decide which kind of notice applies and delegate to SendNeedToDeal (pending),
 * SendAlreadyDeal (handled), SendDoneDeal (completed) or SendDelDeal (deleted). Each sender fills
 * a FanWeiBPMInfoModel from arguments or workflow lookups, serializes it to JSON and posts it with
 * a ClientId and OperationCode. Several send paths write rows to BPM_EventBusinessOpLog under
 * service name "fwoa/service". RePushAll later reads the rows still at HandleStatus 1 and resends
 * each stored RequestData through RePush. UpdateLog then marks each row 2 on success or 3 on
 * failure.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;

using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using COSystemLib.Log;

namespace Obtelix.Interface
{
    public class ZSProcess : WorkFlowInterface
    {
        /// <summary>
        /// These four settings come from system parameter group "10087015", items 1 to 4. They are
        /// the system code put in every payload, the template that starts pcurl and appurl, the
        /// base address each endpoint path is appended to, and the ClientId sent with each post.
        /// Field initializers run once per instance, so a changed parameter only reaches ZSProcess
        /// objects created afterwards.
        /// </summary>
        private string sysCode = new SystemParamValue().getParamValue("10087015", "1");            //系统标识
        private string bpmUrl = new SystemParamValue().getParamValue("10087015", "2");            //消息中转连接模板
        private string url = new SystemParamValue().getParamValue("10087015", "3");            //消息中转地址

        private string clientId = new SystemParamValue().getParamValue("10087015", "4");            //鉴权的用户名
        /// <summary>
        /// Used by every method for message and exception logging. It is separate from the
        /// BPM_EventBusinessOpLog rows that RePushAll reads.
        /// </summary>
        ILogger dbLog = new DBLogger();
        /// <summary>
        /// JSON body used only by TestConnection: a single LoginName field holding the current
        /// SystemUsers.Account, built by string concatenation. RePush declares a local of the same
        /// name that hides this property.
        /// </summary>
        public string targets
        {
            get
            {
                return "{\"LoginName\":\""+ SystemUsers.Account +"\"}";
            }
        }
        /// <summary>
        /// 测试连接地址是否正常
        /// </summary>
        /// <returns></returns>
        public bool TestConnection()
        {
            // Posts the LoginName probe to the same receive endpoint the to-do senders use. Both
            // operResult "1" and "0" count as reachable. Any other code is logged with the
            // returned message and gives false. An exception from the post, the parse or reading
            // the result is logged with the base url and also gives false instead of propagating.
            try
            {
                Obtelix.Interface.Entity.FanWeiBPMReturnModel result = new Obtelix.Interface.Entity.FanWeiBPMReturnModel();
                System.Collections.Hashtable tables = new System.Collections.Hashtable();
                tables.Add("ClientId", clientId);
                tables.Add("OperationCode", "com.cncico.esb.bpm.portal.ReceiveRequestInfoByJson.get");
                string response = DoHttpPost.DoPost(targets, url + "/bpm-http/portal/ofs/ReceiveRequestInfoByJson", tables);
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.FanWeiBPMReturnModel>(response);

                if (result.operResult == "1" || result.operResult == "0")
                {
                    return true;
                }
                else
                {
                    dbLog.LogException("连接OA异常(returnState:" + result.message + ")", new Exception(result.message));
                    return false;
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("连接OA失败(" + url + ")", ex);
                return false;
            }
        }
        /// <summary>
        /// 验证OA中的登录信息是否正确
        /// </summary>
        /// <returns></returns>
        public bool VerifyOALoginInfo(string account, string password)
        {
            // Returns false for every account and password; nothing is checked against the OA.
            return false;
        }

        /// <summary>
        /// 处理启动流程后通知OA的统一入口
        /// </summary>
        /// <param name="TaskID">启动流程的任务ID</param>
        /// <param name="StepID">启动流程的初始步骤ID</param>
        /// <param name="ProcessName">流程名称</param>
        /// <param name="Title">任务标题（客户端用于显示的标题）</param>
        /// <param name="Level">重要性,默认为1，取值1,2,3；3是最重要，1是最不重要</param>
        /// <param name="UserAccount">启智OA中注册的用户账号,通过此账号安排首节点给用户完成任务</param>
        /// <param name="StartDate">启动流程实例的时间,默认为传入的当前时间</param>
        /// <param name="ProcessTag">可选参数,初始化时指定的流程标签,通过此标签可以知道本次指定的目标审批人</param>
        /// <returns>返回 int型负数：传入参数有误，</param> 
        public int ProcessStart(int TaskID, int StepID, string ProcessName, string Title, int Level, string UserAccount, DateTime StartDate, int ProcessTag)
        {
            // Validates the ids and then only writes a log line describing the call; no request is
            // posted to the OA here. Returns 100 after logging, or -110 if building or writing
            // that log line throws.
            int returnInt = 0;
            if (Title.Length == 0)
                returnInt = -100;

            if (UserAccount.Length == 0)
                returnInt = -101;

            // TaskID is checked before StepID, so a call with both zero returns -102.
            if (TaskID == 0)
                return -102;

            if (StepID == 0)
                return -103;

            try
            {
                returnInt = 100;
                dbLog.LogMessage("ProcessStart(" + Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")");
            }
            catch (Exception ex)
            {
                returnInt = -110;
                dbLog.LogException("ProcessStart(" + Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")",ex);
            }

            return returnInt;
        }

        /// <summary>
        /// 处理当流程到达结束或否决节点后通知OA的统一入口
        /// </summary>
        /// <param name="TaskID">结束后不再使用，OA注意以此ID作为标识来删除待办任务(不是当前节点的任务，而是整个流程)；将此流程所产生的所有待办从列表中清除</param>
        /// <param name="ProcessName">流程名称（OA中标识流程用）</param>
        /// <param name="EndDate">流程完成时间，采用DateTime格式</param>
        /// <param name="TaskState">任务状态：1为正常结束，2为被否决结束</param>
        /// <param name="ProcessTag">可选参数,初始化时指定的流程标签</param>
        /// <returns>返回 int型负数：传入参数有误，</param>
        public int ProcessFinish(int TaskID, int StepID, string ProcessName, DateTime EndDate, int TaskState, int ProcessTag)
        {
           // Only TaskState 2 withdraws the items through SendDelDeal. A TaskState of 1, or any
           // other value, is treated as a normal end and sent as completed through SendDoneDeal
           // with the finishing StepID. Both senders rethrow on failure, so exceptions reach the
           // caller.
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
        /// 删除流程操作流程后通知OA的统一入口
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <param name="ProcessName">当前步骤统一返回“”即可</param>
        /// <param name="ProcessTag">业务流标签</param>
        /// <returns>返回 1成功,int型负数：传入参数有误</param>
        public int ProcessDelete(int TaskID, string ProcessName, int ProcessTag)
        {
            // Sends the same delete notice as a rejected ProcessFinish. ProcessName only appears
            // in log text.
            return SendDelDeal(TaskID, ProcessName, ProcessTag);
        }

        /// <summary>
        /// 处理流程开始后产生的新步骤时通知OA的统一入口
        /// </summary>
        /// <param name="TaskID">流程实例ID。</param>
        /// <param name="StepID">新节点的步骤ID。</param>
        /// <param name="Title">任务标题（客户端用于显示的标题）</param>
        /// <param name="StepName">新步骤的名称（用于OA显示）。</param>
        /// <param name="ProcessName">流程名称（用于OA显示）</param>
        /// <param name="UserAccount">用于接收任务的用户帐号，为可选参数，默认为0。</param>
        /// <param name="ReceiveDate">收到此待办任务所在步骤的时间，采用DateTime格式。</param>
        /// <param name="FromUserAccount">发送人。</param>
        /// <param name="ProcessTag">指定流程标签(在两个用户间建立多次流程实例，可用此标签进行区分)。</param>
        /// <returns>返回 1成功,int型负数：传入参数有误。</returns>
        public int StepInsert(int TaskID, int StepID, string Title, string StepName, string ProcessName, string UserAccount, DateTime ReceiveDate, string FromUserAccount, int ProcessTag)
        {
            // Every new step is sent as a pending item. The receiver is the UserAccount passed in;
            // the handled and completed notices instead take it from a step lookup.
            return SendNeedToDeal(TaskID, StepID, Title, StepName, ProcessName, UserAccount, ReceiveDate, FromUserAccount, ProcessTag);
        }
        /// <summary>
        /// 处理步骤完成后通知OA的统一入口
        /// </summary>
        /// <param name="TaskID">流程实例ID。</param>
        /// <param name="StepID">完成的步骤ID。</param>
        /// <param name="ProcessName">流程名称（用于OA显示）。</param>
        /// <param name="UserAccount">用于完成的用户帐号，为可选参数，默认为0。</param>
        /// <param name="EndDate">步骤完成的时间，采用DateTime格式</param>
        /// <param name="ProcessTag">可选参数,初始化时指定的流程标签</param>
        /// <returns>返回 1成功,int型负数：传入参数有误。</returns>
        public int StepFinish(int TaskID, int StepID, string ProcessName, string UserAccount, DateTime EndDate, int ProcessTag)
        {
            // Looks up the steps that follow StepID in the task. When at least one exists, the
            // finished step is sent as handled. When none exists, it returns 1 without contacting
            // the OA.
            WS_WelleVelOA.HandleMinoFenOA dealWelleVelOA = new WS_WelleVelOA.HandleMinoFenOA();
            DataTable dtNextStep = new DataTable();                    //以下个节点
            dtNextStep = dealWelleVelOA.GetNextStepList(TaskID.ToString(), StepID.ToString());
            // Example: 2 rows lead to SendAlreadyDeal and its 100 or its exception, while 0 rows
            // return 1 at once.
            if (dtNextStep.Rows.Count > 0)
            {
                return SendAlreadyDeal(TaskID, StepID, ProcessName, UserAccount, EndDate, ProcessTag);
            }
            else
                return 1;

        }
        #region 同步到OA
        /// <summary>
        /// 发送待办
        /// </summary>
        public int SendNeedToDeal(int TaskID, int StepID, string Title, string StepName, string ProcessName, string UserAccount, DateTime ReceiveDate, string FromUserAccount, int ProcessTag)
        {
            // Builds and posts a pending-item notice. Unlike the handled and completed senders, it
            // performs no step or task lookup: title, step name, process name and both accounts
            // come straight from the arguments.
            string logTitle = "发送代办信息到泛微OA(" + TaskID + "," + StepID + ")";
            int returnInt = 0;
            Obtelix.Interface.Entity.FanWeiBPMInfoModel model = new Entity.FanWeiBPMInfoModel();
            SystemParamValue param = new SystemParamValue();
            WS_WelleVelOA.HandleMinoFenOA dealWelleVelOA = new WS_WelleVelOA.HandleMinoFenOA();
            string bodyJson = string.Empty;
            try
            {
                string workflowname = string.Empty;
                string nodename = string.Empty;
                string ownerAccount = string.Empty;
                string requestname = string.Empty;
                string creator = string.Empty;
                string createdatetime = string.Empty;
                string receiveDate = string.Empty;    //接收时间
                string sessionkey = string.Empty;      //转加密后的用户账号
                string reqFlow_Id = string.Empty;      //泛微OA-ESB流程ID
                #region 拼接Json
                workflowname = PublicFuction.CNullToStr(ProcessName);     //流程名称
                nodename = PublicFuction.CNullToStr(StepName);      //节点名称
                ownerAccount = PublicFuction.CNullToStr(UserAccount);
                receiveDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // An empty or null Title falls back to the process name. For example, Title ""
                // with ProcessName "Leave" sends requestname "Leave".
                requestname = string.IsNullOrEmpty(Title) ? ProcessName : Title;
                creator = PublicFuction.CNullToStr(FromUserAccount);
                // SendAlreadyDeal and SendDoneDeal call GetSerialNum with the same (StepID,
                // TaskID) pair. If GetSerialNum returns the same value for the same pair, their
                // later notices carry this pending item's flowid. SendDelDeal passes no step.
                reqFlow_Id = dealWelleVelOA.GetSerialNum(PublicFuction.CNullToStr(StepID), PublicFuction.CNullToStr(TaskID));
                createdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The receiver's account is passed through OADes.EncryStrHex, and the result
                // becomes the session parameter in both links.
                sessionkey = new OADes().EncryStrHex(ownerAccount);

                // pcurl and appurl are built identically: the bpmUrl template followed by tid,
                // pid, an escaped token generated from the task id, and the session value. The
                // same construction is repeated in all three senders that build links, so a format
                // change has to be made in each.
                model.syscode = sysCode;
                model.flowid = reqFlow_Id;
                model.requestname = requestname;
                model.workflowname = workflowname;
                model.nodename = nodename;
                //电脑端url
                model.pcurl = bpmUrl + "?tid=" + TaskID + "&pid=" + StepID + "&token=" + PublicFunction.escape(XFormDesigner.Framework.SecurityHelper.GenToken(TaskID.ToString())) + "&session=" + sessionkey;
                //移动端url
                model.appurl = bpmUrl + "?tid=" + TaskID + "&pid=" + StepID + "&token=" + PublicFunction.escape(XFormDesigner.Framework.SecurityHelper.GenToken(TaskID.ToString()))  + "&session=" + sessionkey;
                model.creator = creator;
                // isremark tells the notice types apart on the one receive endpoint: "0" here for
                // pending, "2" in SendAlreadyDeal and "4" in SendDoneDeal. viewtype is "0" only
                // for pending items and "1" for the other two.
                model.isremark = "0";      //待办
                model.viewtype = "0";
                model.createdatetime = createdatetime;
                model.receiver = ownerAccount;
                model.receivedatetime = receiveDate;

                // bodyJson is declared before the try so the catch blocks can hand the payload to
                // WriteEventBusinessLog. logTitle is then replaced by a title that embeds the full
                // JSON.
                bodyJson = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                logTitle = string.Format("发送代办信息到泛微OA TaskID={0} 调用接口[{1}]",
                    TaskID, bodyJson);
                #endregion
                // ClientId and OperationCode go to DoPost in a Hashtable next to the body.
                // Pending, handled and completed notices all share this receive OperationCode and
                // endpoint.
                System.Collections.Hashtable tables = new System.Collections.Hashtable();
                tables.Add("ClientId", clientId);
                tables.Add("OperationCode", "com.cncico.esb.bpm.portal.ReceiveRequestInfoByJson.get");
                string response = DoHttpPost.DoPost(bodyJson, url + "/bpm-http/portal/ofs/ReceiveRequestInfoByJson",tables);
                // An empty response is logged with an event-log row, so RePushAll will retry it,
                // and returns -100.
                if (string.IsNullOrEmpty(response))
                {
                    // Only this sender returns on an empty reply; the handled, completed and
                    // delete senders throw instead. Callers of StepInsert therefore get -100 here
                    // rather than an exception.
                    Exception err = new Exception("返回json为空");
                    dealWelleVelOA.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), err.Message, bodyJson, 1, 5, null);
                    returnInt = -100;
                    dbLog.LogException(logTitle, err);
                    new SystemOperationLog().add("发送代办信息到泛微OA失败,返回json为空");
                }
                else
                {
                    Obtelix.Interface.Entity.FanWeiBPMReturnModel result = new Obtelix.Interface.Entity.FanWeiBPMReturnModel();
                    try
                    {
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.FanWeiBPMReturnModel>(response);
                        // A reply with operResult "0" writes an event-log row with the same
                        // arguments as the failure paths, while RePush counts only "1" as success.
                        // Both branches return 100, so the return value does not show the caller
                        // which code came back.
                        if (result.operResult == "0")
                        {
                            dealWelleVelOA.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), result.message, bodyJson, 1, 5, null);
                            returnInt = 100;
                            dbLog.LogMessage(string.Format("发送代办信息到泛微OA,returnState:{0},message:{1},requestJson:{2}", result.operResult, result.message, bodyJson));
                            new SystemOperationLog().add(string.Format("发送代办信息到泛微OA,returnState:{0},message:{1},requestJson:{2}", result.operResult, result.message, bodyJson));
                        }
                        else
                        {
                            returnInt = 100;
                            dbLog.LogMessage(logTitle);
                        }
                    }
                    catch (Exception err)
                    {
                        dealWelleVelOA.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办",
                        TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), err.Message, bodyJson, 1, 5, null);
                        returnInt = -110;
                        dbLog.LogException(logTitle, err);
                        new SystemOperationLog().add(string.Format("发送代办信息到泛微OA失败,Message:{0},Source:{1},requestJson:{2}", err.Message, err.Source, bodyJson));
                        // The rethrow lands in the outer catch below, which writes another
                        // event-log row and rethrows again. A reply that fails to parse therefore
                        // reaches the caller as an exception, and the -110 set here is never
                        // returned.
                        throw err;
                    }
                }
            }
            catch (System.Exception Err)
            {
                // Also catches exceptions from building the payload, such as GetSerialNum or token
                // generation failing. In that case bodyJson is still empty when it is logged.
                dealWelleVelOA.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办",
                        TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), Err.Message, bodyJson, 1, 5, null);
                returnInt = -110;
                dbLog.LogException(logTitle, Err);
                new SystemOperationLog().add(string.Format("发送代办信息到泛微OA失败,Message:{0},Source:{1}", Err.Message, Err.Source));
                throw Err;
            }
            return returnInt;
        }

        /// <summary>
        /// 发送已办
        /// </summary>
        public int SendAlreadyDeal(int TaskID, int StepID, string ProcessName, string UserAccount, DateTime EndDate, int ProcessTag)
        {
            // Sends a handled notice for a step that has a successor. Unlike the pending sender,
            // it reads the node name and owner from the step record and the title and creator from
            // the task record. Those values therefore come from stored workflow data, not from the
            // arguments.
            string logTitle = "SendAlreadyDeal(" + TaskID + "," + StepID + ")";
            int returnInt = 0;
            DataTable dtStepInfo = new DataTable();                     //当前步骤
            WS_WelleVelOA.HandleMinoFenOA dealWelleVelOA = new WS_WelleVelOA.HandleMinoFenOA();
            Obtelix.Interface.Entity.FanWeiBPMInfoModel model = new Entity.FanWeiBPMInfoModel();
            string requestJson = "";

            try
            {

                dtStepInfo = dealWelleVelOA.GetCurrStepInfo(PublicFuction.CNullToStr(StepID));
                string flowname = PublicFuction.CNullToStr(ProcessName);
                // Rows[0] needs each lookup to have found a row; an empty table throws here, and
                // the catch logs the exception and rethrows it.
                string nodename = PublicFuction.CNullToStr(dtStepInfo.Rows[0]["NodeName"]);
                string ownerAccount = PublicFuction.CNullToStr(dtStepInfo.Rows[0]["OwnerAccount"]);
                // dtStepInfo is reused for the task lookup because the step values needed later
                // have already been copied into locals.
                dtStepInfo = new DataTable();
                dtStepInfo = dealWelleVelOA.GetTaskInfo(PublicFuction.CNullToStr(TaskID));
                string requestname = PublicFuction.CNullToStr(dtStepInfo.Rows[0]["Description"]);
                string creator = PublicFuction.CNullToStr(dtStepInfo.Rows[0]["OwnerAccount"]);
                string serialnum = dealWelleVelOA.GetSerialNum(PublicFuction.CNullToStr(StepID), PublicFuction.CNullToStr(TaskID));
                string sessionKey = new OADes().EncryStrHex(ownerAccount);
                #region 拼接Json

                model.syscode = sysCode;
                model.flowid = serialnum;
                model.requestname = requestname;
                model.nodename = nodename;
                model.workflowname = flowname;
                model.pcurl = bpmUrl + "?tid=" + TaskID + "&pid=" + StepID + "&token=" + PublicFunction.escape(XFormDesigner.Framework.SecurityHelper.GenToken(TaskID.ToString())) + "&session=" + sessionKey;
                model.appurl = bpmUrl + "?tid=" + TaskID + "&pid=" + StepID + "&token=" + PublicFunction.escape(XFormDesigner.Framework.SecurityHelper.GenToken(TaskID.ToString()))  + "&session=" + sessionKey;
                // Marks the item with isremark "2" and viewtype "1". The receiver and the session
                // value both come from the step owner found by the lookup.
                model.isremark = "2";
                model.viewtype = "1";
                model.creator = creator;
                model.createdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                model.receiver = ownerAccount;
                model.receivedatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                requestJson = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                #endregion

                System.Collections.Hashtable tables = new System.Collections.Hashtable();
                tables.Add("ClientId", clientId);
                tables.Add("OperationCode", "com.cncico.esb.bpm.portal.ReceiveRequestInfoByJson.get");

                string response = DoHttpPost.DoPost(requestJson, url + "/bpm-http/portal/ofs/ReceiveRequestInfoByJson",tables);
                // An empty reply throws, and the catch at the end of this method writes the
                // event-log row. Unlike SendNeedToDeal, this path ends in an exception, not in
                // -100.
                if (string.IsNullOrEmpty(response))
                {
                    Exception err = new Exception("返回json为空");
                    returnInt = -100;
                    dbLog.LogException(logTitle, err);
                    new SystemOperationLog().add("发送已办信息到泛微OA失败,返回json为空");
                    throw err;
                }
                Obtelix.Interface.Entity.FanWeiBPMReturnModel result = new Obtelix.Interface.Entity.FanWeiBPMReturnModel();
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.FanWeiBPMReturnModel>(response);
                // operResult "0" is recorded as an event-log row, while any other code only logs
                // the title; 100 is returned in both cases.
                if (result.operResult == "0")
                {
                    dealWelleVelOA.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), result.message, requestJson, 1, 5, null);
                    returnInt = 100;
                    dbLog.LogMessage(string.Format("发送已办信息到泛微OA失败,returnState:{0},message:{1},requestJson:{2}", result.operResult, result.message, requestJson));
                    new SystemOperationLog().add(string.Format("发送已办信息到泛微OA失败,returnState:{0},message:{1},requestJson:{2}", result.operResult, result.message, requestJson));
                }
                else
                {
                    returnInt = 100;
                    dbLog.LogMessage(logTitle);
                }

            }
            catch (System.Exception err)
            {
                // requestJson is still empty if the failure came from a lookup before
                // serialization, so the event-log row then carries an empty payload.
                dealWelleVelOA.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), err.Message, requestJson, 1, 5, null);
                returnInt = -110;
                dbLog.LogException(logTitle, err);
                new SystemOperationLog().add(string.Format("发送已办信息到泛微OA失败,Message:{0},Source:{1}", err.Message, err.Source));
                throw err;
            }

            return returnInt;
        }

        /// <summary>
        /// 发给删除标识
        /// </summary>
        public int SendDelDeal(int TaskID, string ProcessName, int ProcessTag)
        {
            // Sends a delete notice that identifies the item by flowid alone. It performs no step
            // lookup, and its event-log rows use "0" as the step id.
            string logTitle = "发送删除信息到泛微OA(" + TaskID + "," + ProcessName + ")";
            int returnInt = 0;
            SystemParamValue param = new SystemParamValue();
            DataTable dtStepInfo = new DataTable();                     //当前步骤
            WS_WelleVelOA.HandleMinoFenOA dealWelleVelOA = new WS_WelleVelOA.HandleMinoFenOA();
            Obtelix.Interface.Entity.FanWeiBPMInfoModel model = new Entity.FanWeiBPMInfoModel();
            string requestJson1 = "";
            try
            {
                // This sender passes null for the step, while the other senders pass StepID, so
                // this flowid is looked up from the task id only.
                string flowid = dealWelleVelOA.GetSerialNum(null, PublicFuction.CNullToStr(TaskID));
                #region 拼接Json
                // Only syscode and flowid are set; every other model field is serialized with its
                // default value.
                model.syscode = sysCode;
                model.flowid = flowid;
                requestJson1 = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                logTitle = string.Format("发送删除信息到泛微OA TaskID={0} 调用接口[{1}]",
                   TaskID, requestJson1);
                #endregion

                System.Collections.Hashtable tables = new System.Collections.Hashtable();
                tables.Add("ClientId", clientId);
                // The delete endpoint has its own OperationCode. RePush maps both spellings of the
                // stored name back to this same code and path.
                tables.Add("OperationCode", "com.cncico.esb.bpm.portal.deleteRequestInfoByJson.delete");

                string response = DoHttpPost.DoPost(requestJson1, url + "/bpm-http/portal/ofs/deleteRequestInfoByJson",tables);
                if (string.IsNullOrEmpty(response))
                {
                    Exception err = new Exception("返回json为空");
                    returnInt = -100;
                    dbLog.LogException(logTitle, err);
                    new SystemOperationLog().add("发送删除信息到泛微OA失败,返回json为空");
                    // As in the handled and completed senders, an empty reply throws and is logged
                    // again by the catch below.
                    throw err;
                }
                Obtelix.Interface.Entity.FanWeiBPMReturnModel result = new Obtelix.Interface.Entity.FanWeiBPMReturnModel();
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.FanWeiBPMReturnModel>(response);
                if (result.operResult == "0")
                {
                    // The event-log row uses "DeleteRequestInfoByJson" with a capital D, because
                    // RePush switches on that exact text. The catch below writes a lowercase d,
                    // which RePush also matches.
                    dealWelleVelOA.WriteEventBusinessLog("fwoa/service", "DeleteRequestInfoByJson", "泛微OA统一待办",
                        TaskID.ToString(), "0", SystemUsers.UserID.ToString(), result.message, requestJson1, 1, 5, null);
                    returnInt = 100;
                    dbLog.LogMessage(string.Format("发送删除信息到泛微OA失败,returnState:{0},message:{1}", result.operResult, result.message));
                    new SystemOperationLog().add(string.Format("发送删除信息到泛微OA失败,returnState:{0},message:{1}", result.operResult, result.message));
                }
                else
                {
                    returnInt = 100;
                    dbLog.LogMessage(logTitle);
                }

            }
            catch (System.Exception err)
            {
                dealWelleVelOA.WriteEventBusinessLog("fwoa/service", "deleteRequestInfoByJson", "泛微OA统一待办",
                        TaskID.ToString(), "0", SystemUsers.UserID.ToString(), err.Message, requestJson1, 1, 5, null);
                returnInt = -110;
                dbLog.LogException(logTitle, err);
                new SystemOperationLog().add(string.Format("发送删除信息到泛微OA失败,Message:{0},Source:{1}", err.Message, err.Source));
                // Callers such as ProcessDelete and ProcessFinish receive this exception instead
                // of the -110 set above.
                throw err;
            }
            return returnInt;

        }

        /// <summary>
        /// 发给办结标识
        /// </summary>
        public int SendDoneDeal(int TaskID, int StepID, string ProcessName)
        {
            // Sends a completed notice for the step passed from ProcessFinish. It repeats
            // SendAlreadyDeal's lookups, link building and error handling; only isremark "4" and
            // the log wording differ, so edits to one usually have to be mirrored in the other.
            string logTitle = "SendAlreadyDeal(" + TaskID + "," + StepID + ")";
            int returnInt = 0;
            DataTable dtStepInfo = new DataTable();                     //当前步骤
            WS_WelleVelOA.HandleMinoFenOA dealWelleVelOA = new WS_WelleVelOA.HandleMinoFenOA();
            Obtelix.Interface.Entity.FanWeiBPMInfoModel model = new Entity.FanWeiBPMInfoModel();
            string requestJson = "";
            try
            {

                dtStepInfo = dealWelleVelOA.GetCurrStepInfo(PublicFuction.CNullToStr(StepID));
                string flowname = PublicFuction.CNullToStr(ProcessName);
                string nodename = PublicFuction.CNullToStr(dtStepInfo.Rows[0]["NodeName"]);
                string ownerAccount = PublicFuction.CNullToStr(dtStepInfo.Rows[0]["OwnerAccount"]);
                dtStepInfo = new DataTable();
                dtStepInfo = dealWelleVelOA.GetTaskInfo(PublicFuction.CNullToStr(TaskID));
                string requestname = PublicFuction.CNullToStr(dtStepInfo.Rows[0]["Description"]);
                string creator = PublicFuction.CNullToStr(dtStepInfo.Rows[0]["OwnerAccount"]);
                string serialnum = dealWelleVelOA.GetSerialNum(PublicFuction.CNullToStr(StepID), PublicFuction.CNullToStr(TaskID));
                string sessionKey = new OADes().EncryStrHex(ownerAccount);
                #region 拼接Json

                model.syscode = sysCode;
                model.flowid = serialnum;
                model.requestname = requestname;
                model.nodename = nodename;
                model.workflowname = flowname;

                model.pcurl = bpmUrl + "?tid=" + TaskID + "&pid=" + StepID + "&token=" + PublicFunction.escape(XFormDesigner.Framework.SecurityHelper.GenToken(TaskID.ToString())) + "&session=" + sessionKey;
                model.appurl = bpmUrl + "?tid=" + TaskID + "&pid=" + StepID + "&token=" + PublicFunction.escape(XFormDesigner.Framework.SecurityHelper.GenToken(TaskID.ToString())) + "&session=" + sessionKey;

                model.isremark = "4";
                model.viewtype = "1";
                model.creator = creator;
                model.createdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                model.receiver = ownerAccount;
                model.receivedatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                requestJson = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                #endregion
                System.Collections.Hashtable tables = new System.Collections.Hashtable();
                tables.Add("ClientId", clientId);
                tables.Add("OperationCode", "com.cncico.esb.bpm.portal.ReceiveRequestInfoByJson.get");

                string response = DoHttpPost.DoPost(requestJson, url + "/bpm-http/portal/ofs/ReceiveRequestInfoByJson",tables);
                if (string.IsNullOrEmpty(response))
                {
                    Exception err = new Exception("返回json为空");
                    returnInt = -100;
                    dbLog.LogException(logTitle, err);
                    new SystemOperationLog().add("发送已办信息到泛微OA失败,返回json为空");
                    throw err;
                }
                Obtelix.Interface.Entity.FanWeiBPMReturnModel result = new Obtelix.Interface.Entity.FanWeiBPMReturnModel();
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.FanWeiBPMReturnModel>(response);
                if (result.operResult == "0")
                {
                    dealWelleVelOA.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), result.message, requestJson, 1, 5, null);
                    returnInt = 100;
                    dbLog.LogMessage(string.Format("发送办结信息到泛微OA失败,returnState:{0},message:{1},requestJson:{2}", result.operResult, result.message, requestJson));
                    new SystemOperationLog().add(string.Format("发送办结信息到泛微OA失败,returnState:{0},message:{1},requestJson:{2}", result.operResult, result.message, requestJson));
                }
                else
                {
                    returnInt = 100;
                    dbLog.LogMessage(logTitle);
                }

            }
            catch (System.Exception err)
            {
                // The row uses the receive name, so RePush resends it through the receive endpoint
                // carrying the stored payload with isremark "4".
                dealWelleVelOA.WriteEventBusinessLog("fwoa/service", "ReceiveRequestInfoByJson", "泛微OA统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), err.Message, requestJson, 1, 5, null);
                returnInt = -110;
                dbLog.LogException(logTitle, err);
                new SystemOperationLog().add(string.Format("发送办结信息到泛微OA失败,Message:{0},Source:{1}", err.Message, err.Source));
                throw err;
            }

            return returnInt;
        }
        #endregion

        #region 补偿机制（批量补偿）
        /// <summary>
        /// Replays every event-log row for service "fwoa/service" still at HandleStatus 1, oldest
        /// first, one at a time. RePush catches exceptions from the post and the parse, so one
        /// failing row does not stop the loop. That row is marked 3 and drops out of later runs,
        /// because only status 1 is selected.
        /// </summary>
        public void RePushAll()
        {
            int count = 0;//标识修复成功条数
            dbLog.LogMessage("开始批量修复");
            // This query prefixes the table with BPMDBSetting.DBNameSql, while UpdateLog builds
            // the name from system parameter 100801 item 2. Both must resolve to the same
            // BPM_EventBusinessOpLog for status updates to hit the rows read here. with(nolock)
            // reads without waiting on locks held by concurrent sends.
            string querySql = "select * from " + BPMDBSetting.DBNameSql + " BPM_EventBusinessOpLog with(nolock) where ServiceName = '"
                              + "fwoa/service" + "' and HandleStatus = 1 order by CreateDate";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(querySql, null, dt);
            dbLog.LogMessage("待修复总条数：" + dt.Rows.Count);
            // Example: of 5 pending rows, 3 replies carry operResult "1". The run ends with count
            // 3, and the other 2 rows are set to 3 with their failure reason.
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                //轮询推送失败日志
                bool result = RePush(PublicFuction.CNullToInt(dt.Rows[i]["ID"]), PublicFuction.CNullToStr(dt.Rows[i]["RequestData"]), PublicFuction.CNullToStr(dt.Rows[i]["NWCode"]));
                if (result)
                {
                    count++;
                }
            }
            dbLog.LogMessage("成功修复条数：" + count);
        }

        #endregion

        #region 统一修复接口
        /// <summary>
        /// 修复一条信息(自动修复)
        /// </summary>
        /// <returns></returns>
        public bool RePush(int id, string requestJson, string nwCode)
        {
            // Resends one stored payload and records the outcome on its row. When operResult is
            // "1", the row gets status 2 and the portal message; otherwise it gets status 3 and
            // the error text. Returns true only in the first case.
            try
            {
                System.Collections.Hashtable tables = new System.Collections.Hashtable();
                tables.Add("ClientId", clientId);
                string operationCode = "";
                // This local hides the targets property; it starts as the base url and then gets
                // the endpoint path appended.
                string targets = url;

                // The stored NWCode picks the endpoint and the OperationCode. A name that matches
                // no case leaves operationCode empty and posts to the bare base url; the reply
                // then sets the row's status as for any other row.
                switch (nwCode)
                {
                    case "ReceiveRequestInfoByJson":
                        //待办,已办,办结
                        operationCode = "com.cncico.esb.bpm.portal.ReceiveRequestInfoByJson.get";
                        targets += "/bpm-http/portal/ofs/ReceiveRequestInfoByJson";
                        break;
                    case "DeleteRequestInfoByJson":
                    case "deleteRequestInfoByJson":
                        //删除
                        operationCode = "com.cncico.esb.bpm.portal.deleteRequestInfoByJson.delete";
                        targets += "/bpm-http/portal/ofs/deleteRequestInfoByJson";
                        break;
                }
                tables.Add("OperationCode", operationCode);
                
                string response = DoHttpPost.DoPost(requestJson, targets,tables);
                Obtelix.Interface.Entity.FanWeiBPMReturnModel result = new Obtelix.Interface.Entity.FanWeiBPMReturnModel();
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.FanWeiBPMReturnModel>(response);

                // Success here is operResult "1", while the direct senders write an event-log row
                // when they see "0"; a replayed row is only cleared by a "1". A null result or
                // operResult throws a NullReferenceException, which the catch records as a
                // failure.
                if (result.operResult.Equals("1"))
                {
                    UpdateLog(id, 2, result.message);
                    return true;
                }
                else
                {
                    string errMsg = PublicFuction.CNullToStr(result.message);
                    // Throwing sends a non-success reply into the same catch as transport and
                    // parse errors, so every failure is recorded through one UpdateLog call.
                    throw new Exception(errMsg);
                }
            }
            catch (Exception ex)
            {
                UpdateLog(id, 3, ex.Message);
            }

            return false;
        }

        #region 修复相关方法
        /// <summary>
        /// Writes the replay outcome onto one BPM_EventBusinessOpLog row: repair time, repairing
        /// user, new HandleStatus and a reason. Returns 1 when the first update succeeds. When it
        /// fails, a second attempt stores the database error as the reason, and the method returns
        /// -1. RePush ignores the return value.
        /// </summary>
        private int UpdateLog(int RowID, int HandHandleStatus, string ResultStr)
        {
            string sqlString = string.Empty;
            string dbName = new SystemParamValue().getParamValue("100801", "2");
            long userID = COSystemLib.Ado.SystemUsers.UserID;
            // With no signed-in user (UserID 0), the repair is attributed to user id 1.
            if (COSystemLib.Ado.SystemUsers.UserID == 0)
            {
                userID = 1;
            }

            // The statement is built by concatenation. Single quotes in the reason are doubled, so
            // a message like it's is stored as 'it''s', and a null reason becomes an empty string.
            sqlString = "update " + dbName + "..BPM_EventBusinessOpLog set RepairDate=getdate(),RepairUserID=" + userID
            + ", HandleStatus=" + HandHandleStatus + ",FailReason='" + (ResultStr ?? string.Empty).Replace("'", "''") + "' where ID=" + RowID;
            ReturnCode retCode = COSystemLib.DataSource.Execute(sqlString, null);

            // On a negative ReturnCode, the same row is updated again with the database's Message
            // and Summary as the reason. The failure text is kept on the row when this second
            // update goes through; its result is not checked.
            if (retCode.Code < 0)
            {
                sqlString = "update " + dbName + "..BPM_EventBusinessOpLog set RepairDate=getdate(),RepairUserID=" + userID
                    + ", HandleStatus=" + HandHandleStatus + ",FailReason='" + (retCode.Message + retCode.Summary).Replace("'", "''") + "请查看当天日志' where ID=" + RowID;
                COSystemLib.DataSource.Execute(sqlString, null);
                return -1;
            }

            return 1;

        }
        #endregion

        #endregion


    }
}
