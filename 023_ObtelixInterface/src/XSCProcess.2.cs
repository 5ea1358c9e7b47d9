/*
 * Connects workflow engine callbacks to an external to-do center over HTTP. When a step is
 * created, a pending item is posted to the receiveTask endpoint. When a finished step has a next
 * step, a done update is posted to updateTask. Each push first fetches a token with a GET to the
 * getToken endpoint and sends it as the "token" header. Rejected or failing pushes are recorded
 * through WriteEventBusinessLog under the service name 'xscoa/service'. RePushAll later replays
 * that service's rows whose HandleStatus is 1 through RePush, and UpdateLog marks each row 2 on
 * success or 3 on failure.
 */
using Obtelix.Interface;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.BPMWorkFlow;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using COSystemLib.Log;
using XFormDesigner.Framework;

namespace Obtelix.Interface
{
    /// <summary>
    /// Implements WorkFlowInterface. Each instance reads the BPM base address and the to-do center
    /// base address from system parameters when it is constructed, and every method below builds
    /// its URLs from those two fields.
    /// </summary>
    public class XSCProcess : WorkFlowInterface
    {
        //BPM地址
        string bpmUrl = new SystemParamValue().getParamValue("10087025", "1");

        //xsc系统地址
        string url = new SystemParamValue().getParamValue("10087025", "2");
        /// <summary>
        /// Shared by all methods for plain and exception logging. It is separate from the
        /// SystemOperationLog entries and the event business log rows written on failure.
        /// </summary>
        ILogger dbLog = new DBLogger();

        /// <summary>
        /// Builds a small JSON object from the static SystemUsers.Account by string concatenation.
        /// For example, account "abc" gives {"LoginName":"abc"}.
        /// </summary>
        public string targets
        {
            get
            {
                string target = "{\"LoginName\":\"" + SystemUsers.Account + "\"}";
                return target;
            }
        }

        /// <summary>
        /// 测试连接
        /// </summary>
        /// <returns></returns>
        public bool TestConnection()
        {
            // Returns true without contacting either configured address.
            return true;
        }

        /// <summary>
        /// 验证登录信息
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool VerifyOALoginInfo(string account, string password)
        {
            // Returns false for every account and password, so this class never accepts a login.
            return false;
        }

        /// <summary>
        /// 流程批准开始通知
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <param name="StepID">任务节点ID</param>
        /// <param name="ProcessName">流程名称</param>
        /// <param name="Title">标题</param>
        /// <param name="Level">紧急程度</param>
        /// <param name="UserAccount">发起人账号</param>
        /// <param name="StartDate">发送时间</param>
        /// <param name="ProcessTag">优先级（保留）</param>
        /// <returns>成功返回100，失败返回负数</returns>
        public int ProcessStart(int TaskID, int StepID, string ProcessName, string Title, int Level, string UserAccount, DateTime StartDate, int ProcessTag)
        {
            int returnValue = 0;

            if (Title.Length == 0)
                returnValue = -100;

            if (UserAccount.Length == 0)
                returnValue = -101;

            // A TaskID of 0 returns -102 immediately, before anything is logged. A StepID of 0
            // returns -103 in the same way.
            if(TaskID == 0)
            { 
                return -102;
            }

            if(StepID == 0)
            { 
                return -103;
            }

            try
            {
                returnValue = 100;

                // Only logs a call-shaped text of the arguments, without StepID. No request is
                // sent to the to-do center at process start.
                dbLog.LogMessage("ProcessStart(" + Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")");
            }
            catch (Exception ex)
            {
                // Reached only if building or writing the log line throws. The same text is then
                // logged as an exception and the method returns -110.
                returnValue = -110;
                dbLog.LogException("ProcessStart(" + Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")", ex);
            }
            return returnValue;
        }


        /// <summary>
        /// 流程批准结束通知
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <param name="StepID">任务节点ID</param>
        /// <param name="ProcessName">批准流程名</param>
        /// <param name="EndDate">发送时间</param>
        /// <param name="TaskState">1-批准正常结束 2-批准被撤消</param>
        /// <param name="ProcessTag">优先级（保留）</param>
        /// <returns>返回0</returns>
        public int ProcessFinish(int TaskID, int StepID, string ProcessName, DateTime EndDate, int TaskState, int ProcessTag)
        {

            // A TaskState of 2 (cancelled) goes to SendDelDeal. Any other value, including 1
            // (normal end), goes to SendDoneDeal. Both return 0 as shown, so this method returns 0
            // on either path.
            if (TaskState == 2)  //被撤销
            {
                return SendDelDeal(TaskID, ProcessName, ProcessTag);
            }
            else
            {
                return SendDoneDeal(TaskID, StepID, ProcessName);
            }
        }
        /// <summary>
        /// 流程删除通知
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <param name="ProcessName">批准流程名</param>
        /// <param name="ProcessTag">优先级（保留）</param>
        /// <returns>返回0</returns>
        public int ProcessDelete(int TaskID, string ProcessName, int ProcessTag)
        {
            // Delegates to SendDelDeal, which returns 0 without sending anything.
            return SendDelDeal(TaskID, ProcessName, ProcessTag);
        }

        /// <summary>
        /// 产生新的工作，发送待办
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <param name="StepID">任务节点ID</param>
        /// <param name="Title">批准说明</param>
        /// <param name="StepName">结点名称</param>
        /// <param name="ProcessName">流程名称</param>
        /// <param name="UserAccount">生成的待办到谁</param>
        /// <param name="ReceiveDate">发送时间</param>
        /// <param name="FromUserAccount">处理前是谁处理</param>
        /// <param name="ProcessTag">优先级（保留）</param>
        /// <returns>发送待办的返回值</returns>
        public int StepInsert(int TaskID, int StepID, string Title, string StepName, string ProcessName, string UserAccount, DateTime ReceiveDate, string FromUserAccount, int ProcessTag)
        {
            // Forwards every argument unchanged. The engine therefore receives SendNeedToDeal's
            // return code, or the exception it rethrows.
            return SendNeedToDeal(TaskID, StepID, Title, StepName, ProcessName, UserAccount, ReceiveDate, FromUserAccount, ProcessTag);
        }

        /// <summary>
        /// 生成的工作处理批准，有下一步节点时发送已办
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
            // Asks for the steps that follow this one. The done update is sent only when at least
            // one next-step row exists. Otherwise the method returns 1 without contacting the
            // to-do center.
            HandleMinoFenOA B_Function = new HandleMinoFenOA();
            DataTable dt_NextStep = new DataTable();
            dt_NextStep = B_Function.GetNextStepList(TaskID.ToString(), StepID.ToString());
            if (dt_NextStep.Rows.Count > 0) //有下一步节点，已办
            {
                //SendAlreadyDeal更新已办
                return SendAlreadyDeal(TaskID, StepID, ProcessName, UserAccount, EndDate, ProcessTag);
            }
            else
                return 1;
        }

        /// <summary>
        /// 发送待办
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <param name="StepID">节点ID</param>
        /// <param name="Title">批注</param>
        /// <param name="StepName">节点名称</param>
        /// <param name="ProcessName">流程名称</param>
        /// <param name="UserAccount">发送人</param>
        /// <param name="ReceiveDate">时间</param>
        /// <param name="FromUserAccount">申请人</param>
        /// <returns>失败返回负数</returns>
        public int SendNeedToDeal(int TaskID, int StepID, string Title, string StepName, string ProcessName, string UserAccount, DateTime ReceiveDate, string FromUserAccount, int ProcessTag)
        {
            string sql = string.Empty;
            int returnValue = 0;
            SystemParamValue spv = new SystemParamValue();
            HandleMinoFenOA bll_function = new HandleMinoFenOA();

            
            // Starts as a short label so the outer catch has something to log if a failure comes
            // before the response arrives. It is replaced with the full request and response
            // summary once the POST returns.
            string strTitle = $"发送待办信息到新视窗待办中心({TaskID},{StepID})";

            // Declared outside the try so both catch blocks can record whatever body was
            // serialized. It stays empty if the failure happens before serialization, for example
            // while fetching the token.
            string requestJson = string.Empty;

            try
            {
                string ProcessDescription = string.Empty;
                string CurrentStepName = string.Empty;
                string UserAccountOwnerAccount = string.Empty;
                string OwnerName = string.Empty;
                string SerialNum = string.Empty;
                string hexpwd = string.Empty;
                string creatTime;

                string operatortitle;

                // CNullToStr normalizes the inputs before they are used.
                ProcessDescription = PublicFuction.CNullToStr(ProcessName);
                CurrentStepName = PublicFuction.CNullToStr(StepName);
                UserAccountOwnerAccount = PublicFuction.CNullToStr(UserAccount);

                SystemUsers Users = new SystemUsers();
                // Looks up the initiator's display name by account. If the table is null or has no
                // rows, the name stays "默认".
                DataTable dtUserName = Users.findUserByAcount(FromUserAccount);
                string operatorName = "默认";
                if (dtUserName != null && dtUserName.Rows.Count > 0)
                {
                    operatorName = PublicFuction.CNullToStr(dtUserName.Rows[0]["UserName"]);
                }
                creatTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:MM:ss");
                // An empty or null Title falls back to the process name. For example, Title ""
                // with ProcessName "Leave" sends the title "Leave".
                operatortitle = string.IsNullOrEmpty(Title) ? ProcessName : Title;
                OwnerName = PublicFuction.CNullToStr(FromUserAccount);
                SerialNum = bll_function.GetSerialNum(PublicFuction.CNullToStr(StepID), PublicFuction.CNullToStr(TaskID));

                string createtime = System.DateTime.Now.ToString("yyyy-MM-dd HH:MM:ss");
                // The executor's account, encrypted to hex by OADes, becomes the session parameter
                // of both jump links.
                hexpwd = new OADes().EncryStrHex(UserAccountOwnerAccount);


                // The token is requested for the executor's own account. The reply must be JSON
                // with resultData.token. A non-JSON reply or a missing node throws, which lands in
                // the outer catch, gets recorded, and is rethrown.
                string getTokenUrl = url + "/api/oauth/oauth/getToken?" +
                    "useraccount=" + UserAccount + "&appid=YOUR_APP_ID" +
                    "&appsecret=YOUR_APP_SECRET&timestamp=1692589122";
                string getTokenResult = DoHttpGet.HttpGet(getTokenUrl, "");
                JObject jsonObj = JObject.Parse(getTokenResult);
                string token = (string)jsonObj["resultData"]["token"];

                //移动端链接
                string url1 = bpmUrl + "?type=v8&tid=" + TaskID + "&pid=" + StepID +
                    "&token=" + PublicFunction.escape(SecurityHelper.GenToken(TaskID.ToString())) +
                     "&session=" + hexpwd;

                //pc端链接
                string url2 = bpmUrl + "?type=v8&tid=" + TaskID + "&pid=" + StepID +
                    "&token=" + PublicFunction.escape(SecurityHelper.GenToken(TaskID.ToString())) +
                     "&session=" + hexpwd;

                //构造参数
                Hashtable param1 = new Hashtable();
                // These three identifiers are sent as constants in every pending item.
                param1.Add("enterpriseId", 107);
                param1.Add("organizationId", 0);
                param1.Add("precinctId", 0);
                //标题
                param1.Add("title", operatortitle);
                param1.Add("category", "BPM");
                // The task ID goes in as taskRecordNo and the step ID as taskRecordId.
                // SendAlreadyDeal later sends the same StepID as taskRecordId for the done update.
                param1.Add("taskRecordNo", TaskID);
                //任务节点ID
                param1.Add("taskRecordId", StepID);
                //服务状态 1-待确认 2-确认 3-退回 4未开始 5处理中 6已完成
                param1.Add("serviceStatus", "1");
                //任务状态 1-待办 2-已办
                param1.Add("taskStatus", "1");
                //receiveTask接口该字段传 executorAccount updateTask接口该字段传operatorAccount
                param1.Add("executorAccount", UserAccount);
                //解析时间格式为"<yyyy-MM-dd HH:mm:ss.ffffff>"， 无秒可传
                param1.Add("initiationTime", ReceiveDate.ToString("yyyy-MM-dd HH:mm:ss"));
                param1.Add("initiatorAccount", FromUserAccount);
                param1.Add("initiatorName", operatorName);
                // Both links are built identically, so the mobile and PC entries point to the same
                // address.
                param1.Add("jumpLink", url1);
                param1.Add("jumpLinkPC", url2);

                //构造请求参数
                ArrayList list = new ArrayList();
                // The endpoint receives a JSON array holding one object, such as
                // [{"title":"Leave",...}].
                list.Add(param1);
                requestJson = JsonConvert.SerializeObject(list);

                /*
                1.获取新视窗token
                2.调用接口请求新视窗
                */
                Hashtable head = new Hashtable();
                // The token from the GET goes into the request header, not the body.
                head.Add("token", token);

                string returnJson = DoHttpPost.DoPost(requestJson, url + "/api/backlog/myBackLog/receiveTask", head, "application/json");

                dbLog.LogMessage("returnJson=" + returnJson);
                string strSummary = "发送待办信息到新视窗待办中心 TaskID={0},StepID ={1},请求报文={2},响应报文={3}";
                // From here on, strTitle carries both the request and the response bodies, so
                // later log entries and the exception logs include them.
                strTitle = string.Format(strSummary, TaskID, StepID, requestJson, returnJson);

                dbLog.LogMessage(strTitle);
                // An empty response returns -100 without rethrowing. Unlike the rejection and
                // exception branches, no WriteEventBusinessLog row is written here.
                if (string.IsNullOrEmpty(returnJson))
                {
                    Exception ex = new Exception("返回json为空");
                    returnValue = -100;
                    dbLog.LogException(strTitle, ex);
                    new SystemOperationLog().add($"发送待办信息到新视窗待办中心失败,返回json为空");
                }
                else
                {
                    try
                    {
                        JObject jsonObj2 = JObject.Parse(returnJson);
                        // The explicit bool cast throws if resultData is missing or not boolean.
                        // That exception goes to the inner catch below.
                        bool resultData = (bool)jsonObj2["resultData"];
                        string resultMsg = (string)jsonObj2["resultMsg"];
                        dbLog.LogMessage("resultData=" + resultData);
                        // When the center rejects the item, the request body and resultMsg are
                        // recorded through WriteEventBusinessLog under "receiveTask", which is one
                        // of the codes RePush can replay. The method still returns 100, so the
                        // engine continues normally.
                        if (!resultData)
                        {
                           
                            bll_function.WriteEventBusinessLog("xscoa/service", "receiveTask", "新视窗待办中心统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), resultMsg, requestJson, 1, 6);
                            returnValue = 100;
                            dbLog.LogMessage($"发送待办信息到新视窗待办中心,resultData:{resultData},resultMsg:{resultMsg},requestJson:{requestJson}");
                            new SystemOperationLog().add($"发送待办信息到新视窗待办中心,resultData:{resultData},resultMsg:{resultMsg},requestJson:{requestJson}");

                        }
                        else {
                            returnValue = 100;
                            dbLog.LogMessage(strTitle);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged, recorded and rethrown. The outer catch then
                        // catches it again, so a parse failure produces two WriteEventBusinessLog
                        // calls and two exception log entries.
                        bll_function.WriteEventBusinessLog("xscoa/service", "receiveTask", "新视窗待办中心统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), ex.Message, requestJson, 1, 6);
                        returnValue = -110;
                        dbLog.LogException(strTitle, ex);
                        new SystemOperationLog().add($"发送待办信息到新视窗待办中心失败,Message:{ex.Message},Source:{ex.Source},requestJson:{requestJson}");
                        throw ex;
                    }
                }

            }
            catch (Exception ex)
            {
                // Handles failures from the lookups, the token GET, the POST, or the rethrow
                // above. The method exits by exception here, so the caller sees the exception
                // rather than a return code.
                bll_function.WriteEventBusinessLog("xscoa/service", "receiveTask", "新视窗待办中心统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), ex.Message, requestJson, 1, 6);
                returnValue = -110;
                dbLog.LogException(strTitle, ex);
                new SystemOperationLog().add($"发送待办信息到新视窗待办中心失败,Message:{ex.Message},Source:{ex.Source}");
                throw ex;
            }
            // Reached only without an exception: 100 when the response parsed, whatever resultData
            // said, and -100 when the response was empty.
            return returnValue;
        }


        /// <summary>
        /// 更新已办
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <param name="StepID">节点ID</param>
        /// <param name="ProcessName">流程名称</param>
        /// <param name="UserAccount">处理人</param>
        /// <returns></returns>
        public int SendAlreadyDeal(int TaskID, int StepID, string ProcessName, string UserAccount, DateTime EndDate, int ProcessTag)
        {
            string sql = string.Empty;
            int returnValue = 0;
            DataTable dt = new DataTable();
            HandleMinoFenOA bll_function = new HandleMinoFenOA();
            // Used as the log title for every outcome of this method, including success.
            string strTitle = $"SendAlreadyDeal({TaskID},{StepID})";

            string requestJson = "";

            try
            {
                string ProcessDescription = string.Empty;
                string CurrentStepName = string.Empty;
                string UserAccountOwnerAccount = string.Empty;
                string OwnerName = string.Empty;
                string SerialNum = string.Empty;
                string hexpwd = string.Empty;

                // Reads NodeName and OwnerAccount from the first row of the current-step query. An
                // empty table makes Rows[0] throw, and the outer catch records and rethrows that.
                dt = bll_function.GetCurrStepInfo(PublicFuction.CNullToStr(StepID));

                ProcessDescription = PublicFuction.CNullToStr(ProcessName);
                CurrentStepName = PublicFuction.CNullToStr(dt.Rows[0]["NodeName"]);
                UserAccountOwnerAccount = PublicFuction.CNullToStr(dt.Rows[0]["OwnerAccount"]);

                dt = new DataTable();
                // The task's OwnerAccount becomes operatorAccount in the update and is also used
                // for the display-name lookup below. Its Description value is read but is not
                // sent.
                dt = bll_function.GetTaskInfo(PublicFuction.CNullToStr(TaskID));
                string description = PublicFuction.CNullToStr(dt.Rows[0]["Description"]);
                string ownerAccount = PublicFuction.CNullToStr(dt.Rows[0]["OwnerAccount"]);
                SerialNum = bll_function.GetSerialNum(PublicFuction.CNullToStr(StepID), PublicFuction.CNullToStr(TaskID));
                hexpwd = new OADes().EncryStrHex(UserAccountOwnerAccount);

                // Same fallback as in SendNeedToDeal: the name is "默认" when no user row is found.
                DataTable dtUserName = new SystemUsers().findUserByAcount(ownerAccount);
                string operatorname = "默认";
                if (dtUserName != null && dtUserName.Rows.Count > 0)
                {
                    operatorname = PublicFuction.CNullToStr(dtUserName.Rows[0]["UserName"]);
                }

                // The token is requested with the UserAccount argument, which is also sent as
                // executorAccount.
                string getTokenUrl = url + "/api/oauth/oauth/getToken?" +
                    "useraccount=" + UserAccount + "&appid=YOUR_APP_ID" +
                    "&appsecret=YOUR_APP_SECRET&timestamp=1692589122";
                string getTokenResult = DoHttpGet.HttpGet(getTokenUrl, "");
                JObject jsonObj = JObject.Parse(getTokenResult);
                string token = (string)jsonObj["resultData"]["token"];

                //构造请求头
                Hashtable head = new Hashtable();
                head.Add("token", token);



                //构造参数
                Hashtable param1 = new Hashtable();

                //任务节点ID
                param1.Add("taskRecordId", StepID);
                //任务状态 1-待办 2-已办
                param1.Add("taskStatus", "2");
                //服务状态 1-待确认 2-确认 3-退回 4未开始 5处理中 6已完成
                param1.Add("serviceStatus", "2");
                //服务类型
                param1.Add("category", "BPM");     
                //receiveTask接口该字段传extuser_name
                param1.Add("executorAccount", UserAccount);
                //receiveTask接口该字段传 executorAccount updateTask接口该字段传operatorAccount
                param1.Add("operatorAccount", ownerAccount);
                //接口传 initiatorName没有查询时传默认
                param1.Add("operatorName", operatorname);                
              
                //构造请求参数
                ArrayList list = new ArrayList();
                // Sent as a one-element JSON array, in the same shape as the receiveTask body.
                list.Add(param1);
                requestJson = JsonConvert.SerializeObject(list);

                /*
                   1.获取新视窗token
                   2.调用接口请求新视窗
                   */
                string returnJson = DoHttpPost.DoPost(requestJson, url + "/api/backlog/myBackLog/updateTask", head, "application/json");

                // Logs the full request and response before any check, so even an empty response
                // appears in the message log.
                string strSummary = "发送已办信息到新视窗待办中心 TaskID={0},StepID ={1},请求报文={2},响应报文={3}";
                var message= string.Format(strSummary, TaskID, StepID, requestJson, returnJson);  
                dbLog.LogMessage(message);

                // An empty response returns -100 without an event business log row, the same as in
                // SendNeedToDeal.
                if (string.IsNullOrEmpty(returnJson))
                {
                    Exception ex = new Exception("返回json为空");
                    returnValue = -100;
                    dbLog.LogException(strTitle, ex);
                    new SystemOperationLog().add($"发送待办信息到新视窗待办中心失败,返回json为空");
                }
                else
                {
                    try
                    {
                        JObject jsonObj2 = JObject.Parse(returnJson);
                        // Throws if resultData is absent or not boolean, which sends control to
                        // the inner catch.
                        bool resultData = (bool)jsonObj2["resultData"];
                        string resultMsg = (string)jsonObj2["resultMsg"];
                        if (!resultData)
                        {
                            
                            // A rejection is recorded under "updateTask", which matches the second
                            // nwCode case in RePush, yet the method still returns 100.
                            bll_function.WriteEventBusinessLog("xscoa/service", "updateTask", "新视窗待办中心统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), resultMsg, requestJson, 1, 6);
                            returnValue = 100;
                            dbLog.LogMessage($"发送待办信息到新视窗待办中心,resultData:{resultData},resultMsg:{resultMsg},requestJson:{requestJson}");
                            new SystemOperationLog().add($"发送待办信息到新视窗待办中心,resultData:{resultData},resultMsg:{resultMsg},requestJson:{requestJson}");
                        }
                        else {
                            returnValue = 100;
                            dbLog.LogMessage(strTitle);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Recorded and rethrown. The outer catch handles it again and writes a
                        // second event row.
                        bll_function.WriteEventBusinessLog("xscoa/service", "updateTask", "新视窗待办中心统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), ex.Message, requestJson, 1, 6);
                        returnValue = -110;
                        dbLog.LogException(strTitle, ex);
                        new SystemOperationLog().add($"发送待办信息到新视窗待办中心失败,Message:{ex.Message},Source:{ex.Source},requestJson:{requestJson}");
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure that reaches here leaves the method by rethrowing, after being
                // recorded under "updateTask".
                bll_function.WriteEventBusinessLog("xscoa/service", "updateTask", "新视窗待办中心统一待办", TaskID.ToString(), StepID.ToString(), SystemUsers.UserID.ToString(), ex.Message, requestJson, 1, 6);
                returnValue = -110;
                dbLog.LogException(strTitle, ex);
                new SystemOperationLog().add($"发送已办信息到新视窗待办中心失败,Message:{ex.Message},Source:{ex.Source}");
                throw ex;
            }
            return returnValue;
        }

        /// <summary>
        /// 删除待办、已办
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public int SendDelDeal(int TaskID, string ProcessName, int ProcessTag)
        {

            // Returns 0 without sending any request. ProcessDelete and the cancelled branch of
            // ProcessFinish both end here.
            return 0;
        }




        /// <summary>
        /// 流程批准结束通知
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <param name="StepID">任务节点ID</param>
        /// <param name="ProcessName">批准流程名</param>
        /// <returns></returns>
        public int SendDoneDeal(int TaskID, int StepID, string ProcessName)
        {
            // Returns 0 without sending anything, so a normal process end causes no call to the
            // to-do center.
            return 0;
        }


        /// <summary>
        /// 全量推送自动补偿
        /// </summary>
        public void RePushAll()
        {      
            // Counts rows whose replay RePush reported as successful. For example, 5 pending rows
            // with 3 accepted logs 3 at the end.
            int repushSuccessCount = 0;

            dbLog.LogMessage("开始批量修复");

            // Selects this service's rows with HandleStatus 1, oldest first. The table is prefixed
            // with BPMDBSetting.DBNameSql. With(nolock) reads without waiting on locks, so rows
            // written by transactions still in progress can be included.
            string sql = @"select * from " + BPMDBSetting.DBNameSql + " BPM_EventBusinessOpLog with(nolock) where ServiceName = 'xscoa/service' and HandleStatus = 1 order by CreateDate";
            DataTable dtNotHand = new DataTable();
            DataSource.Query(sql, null, dtNotHand);

            dbLog.LogMessage("待修复总条数：" + dtNotHand.Rows.Count);

            // Rows are replayed one at a time in query order. RePush catches its own exceptions,
            // so one failing row does not stop the rest.
            for (int i = 0; i <= dtNotHand.Rows.Count - 1; i++)
            {
                bool repushResult = RePush(
                    PublicFuction.CNullToInt(dtNotHand.Rows[i]["ID"]),
                    PublicFuction.CNullToStr(dtNotHand.Rows[i]["RequestData"]),
                    PublicFuction.CNullToStr(dtNotHand.Rows[i]["NWCode"]));

                // Only a true result counts. Failed rows are marked 3 by RePush, so the next run,
                // which selects status 1, no longer picks them up.
                if (repushResult) { repushSuccessCount++; }
            }

            dbLog.LogMessage("成功修复条数：" + repushSuccessCount);
        }

        /// <summary>
        ///  将id、nwcode、requestjson重新推送失败消息的补偿
        ///  
        /// </summary> 
        public bool RePush(int id, string requestJson, string nwCode)
        {
            /*
               1.根据NWcode确认url
               2.获取token
               */
            try
            {
                //获取url
                string reginUrl = url;
                // Picks the endpoint from the stored code. Any code other than the two cases
                // leaves reginUrl as the bare base address.
                switch (nwCode)
                {
                    case "receiveTask":
                        reginUrl += "/api/backlog/myBackLog/receiveTask";
                        break;
                    case "updateTask":
                        reginUrl += "/api/backlog/myBackLog/updateTask";
                        break;
                }

                //获取token
                string getTokenUrl = url + "/api/oauth/oauth/getToken?" +
                    "useraccount=admin&appid=YOUR_APP_ID" +
                    "&appsecret=YOUR_APP_SECRET&timestamp=1692589122";
                // The replay token is always requested for the fixed account "admin", whoever
                // created the original item.
                string getTokenResult = DoHttpGet.HttpGet(getTokenUrl, "");
                JObject jsonObj = JObject.Parse(getTokenResult);
                string token = (string)jsonObj["resultData"]["token"];

                Hashtable head = new Hashtable();
                head.Add("token", token);

                // The stored body is posted unchanged, so it must already be the JSON array that
                // the original call built.
                string returnJson = DoHttpPost.DoPost(requestJson, reginUrl, head, "application/json");
                //分析返回值
                JObject returnObj = JObject.Parse(returnJson);
                // A null or non-JSON response, or a missing resultData, throws here and is handled
                // by the catch as a failure.
                bool resultData = (bool)returnObj["resultData"];
                string resultMsg = (string)returnObj["resultMsg"];
                // On acceptance, the row is marked 2 with the center's message, and true is
                // returned.
                if (resultData)
                {
                    UpdateLog(id, 2, resultMsg);
                    return true;
                }

                // A rejection is turned into an exception carrying resultMsg. Rejections and
                // transport or parse errors therefore share the single catch path that marks the
                // row 3.
                String errMsg = PublicFuction.CNullToStr(resultMsg);
                throw new Exception(errMsg);
            }
            catch (Exception ex)
            {
                // Errors are never propagated: the row is marked 3 with the exception message and
                // false is returned.
                UpdateLog(id, 3, ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Returns 1 when the first update succeeds and -1 otherwise. RePush ignores this value.
        /// </summary>
        int UpdateLog(int RowID, int HandHandleStatus, string ResultStr)
        {
            string sqlCommandText = string.Empty;
            // The database name comes from a system parameter and is used as
            // "name..BPM_EventBusinessOpLog", which in SQL Server means the default schema of that
            // database.
            string tempTableName = new SystemParamValue().getParamValue("100801", "2");

            long iIsAdmin = 0;
            // RepairUserID is 1 when no user is signed in (UserID 0) and 0 otherwise. It does not
            // hold the actual user ID.
            if (SystemUsers.UserID == 0)
            {
                iIsAdmin = 1;
            }

            // Single quotes in the reason are doubled for the SQL literal, and a null reason
            // becomes an empty string. For example, can't is written as 'can''t'.
            sqlCommandText = @"update " + tempTableName + "..BPM_EventBusinessOpLog set RepairDate=getdate()," +
             "RepairUserID=" + iIsAdmin + ", HandleStatus=" + HandHandleStatus + ",FailReason='" + (ResultStr ?? string.Empty).Replace("'", "''") + "' where ID=" + RowID;
            ReturnCode r = DataSource.Execute(sqlCommandText);
            // If the first update reports a negative code, a second update stores the data layer's
            // Message and Summary plus a note pointing to that day's log, in place of the original
            // reason.
            if ((r.Code < 0))
            {
                sqlCommandText = "update " + tempTableName + "..BPM_EventBusinessOpLog set RepairDate=getdate()," +
            "RepairUserID=" + iIsAdmin + ", HandleStatus=" + HandHandleStatus + ",FailReason='" + (r.Message + r.Summary).Replace("'", "''") + "请查看当天日志' where ID=" + RowID;
                DataSource.Execute(sqlCommandText);
                // -1 is returned whatever the second update's outcome.
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }


}
