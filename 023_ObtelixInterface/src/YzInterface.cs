/*
 * Wraps REST endpoints of a BPM server and runs a few direct queries against its database. The
 * constructor reads four settings from system parameter group 10000001 and builds an encrypted
 * session string. Each remote call puts that session into a URL under mRootServerUrl, stores the
 * URL in the shared mServerUrl field, and sends it through PostHttp, which logs the exchange and
 * returns the raw response text or an empty string. Several methods return an empty result without
 * any request when mIsEnabled is not "1". Responses are passed through Regex.Unescape and
 * deserialized into the nested response classes at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Script.Serialization;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Interface;
using COSystemLib.Log;
using static COSystemLib.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using COSystemLib;
using BPMWorkFlow = COSystemLib.BPMWorkFlow;
using Obtelix.DataAccess.Oracle;

namespace Obtelix.Interface
{
    /// <summary>
    /// Settings and session are fixed when an instance is built; mServerUrl only ever holds the URL
    /// of the most recent call.
    /// </summary>
    public class YzInterface
    {
        #region 变量
        /// <summary>
        /// 当前域名
        /// </summary>
        public string mServerUrl;
        /// <summary>
        /// 根目录域名
        /// </summary>
        public string mRootServerUrl;
        /// <summary>
        /// 办公系统待办地址
        /// </summary>
        public string mBPMExtendSiteUrl;
        /// <summary>
        /// 物业管理服务器地址
        /// </summary>
        public string mWyglWebExtendSiteUrl;
        /// <summary>
        /// 是否开启
        /// </summary>
        public string mIsEnabled;
        /// <summary>
        /// 登录加密
        /// </summary>
        public string msession;
        /// <summary>
        /// 日志
        /// </summary>
        ILogger dbLog = new DBLogger();
        /// <summary>
        /// 配置参数
        /// </summary>
        DataTable dt = new SystemParamValue().queryParam(10000001); 
        #endregion
        /// <summary>
        /// Field initializers run before this body, so dt already holds parameter group 10000001
        /// when the selects below run.
        /// </summary>
        public YzInterface()
        {
            // Each Select must match at least one row, or indexing [0] throws and construction
            // fails. From their use: 21 is the host list checked by NewBPMSiteUrl, 19 the
            // alternate BPM URL, 20 the root URL for every REST call, and 18 the "1"/other on-off
            // switch.
            mWyglWebExtendSiteUrl = PublicFuction.CNullToStr(dt.Select("ParamValueID=21")[0]["ParamValue"]);
            mBPMExtendSiteUrl = PublicFuction.CNullToStr(dt.Select("ParamValueID=19")[0]["ParamValue"]);
            mRootServerUrl = PublicFuction.CNullToStr(dt.Select("ParamValueID=20")[0]["ParamValue"]);
            mIsEnabled = PublicFuction.CNullToStr(dt.Select("ParamValueID=18")[0]["ParamValue"]);
            // The session is computed once here, so its embedded timestamp is the construction
            // time, not the time of each later request.
            msession = GetUserSession();
        }

        /// <summary>
        /// 线上环境根据域名判断访问的办公系统
        /// </summary>
        public string NewBPMSiteUrl
        {
            get 
            {
                // Needs a live request: outside one HttpContext.Current is null and reading
                // Request throws.
                HttpContext ct = System.Web.HttpContext.Current;
                // This is a substring test. The current host only has to appear somewhere in the
                // configured value, so a value listing several hosts matches any of them.
                bool flag = mWyglWebExtendSiteUrl.Contains(ct.Request.Url.Host);
                if (flag)
                {
                    return mBPMExtendSiteUrl;
                }
                else
                { 
                    return mRootServerUrl;
                }
            }
        }

        #region 流程管理
        /// <summary>
        /// 查询所有的流程分类
        /// </summary>
        public Catalog QueryBPMCatalog(string path = "root")
        {
            // Only "" is mapped to the root node. A null path is not caught here and formats as an
            // empty node value.
            if (path == "") path = "root";
            Catalog catalog = new Catalog();
            // The URL is built and stored before the enabled check, so mServerUrl changes even
            // when no request is sent.
            mServerUrl = string.Format("{0}/YZSoft.Services.REST/BPM/Process.ashx?method=GetTree&perm=Execute&expand=true&node={1}&session={2}", mRootServerUrl, path, msession);
                
            if (mIsEnabled != "1")
            {
                return catalog;
            }

            string result = string.Empty;
            result = PostHttp(mServerUrl, "", "application/x-www-form-urlencoded;charset=utf-8");
            //转义
            catalog = JsonConvert.DeserializeObject<Catalog>(Regex.Unescape(result));

            return catalog;
        }

        /// <summary>
        /// 根据目录查询流程
        /// </summary>
        /// <param name="path">目录路径</param>
        public ProcessDetail QueryBPMProcess(string path)
        {
            ProcessDetail processDetail = new ProcessDetail();
            // limit=999999999 with page=1 asks the server for every process in the folder in a
            // single page.
            mServerUrl = string.Format("{0}/YZSoft.Services.REST/BPM/Process.ashx?path={1}&start=0&method=GetProcessesInFolder&perm=Execute&page=1&limit=999999999&session={2}", mRootServerUrl, path, msession);
            if (mIsEnabled != "1")
            {
                return processDetail;
            }
            string result = string.Empty;
            result = PostHttp(mServerUrl, "", "application/x-www-form-urlencoded;charset=utf-8");
            //转义
            processDetail = JsonConvert.DeserializeObject<ProcessDetail>(Regex.Unescape(result));

            return processDetail;
        }

        /// <summary>
        /// 查询已经发起的树形的流程
        /// </summary>
        /// <param name="path">目录路径</param>
        public ProcessDetail QueryBPMTreeProcess(string path)
        {
            ProcessDetail processDetail = new ProcessDetail();
            // Same paging as QueryBPMProcess, but calls the server method for processes already
            // started in the folder tree.
            mServerUrl = string.Format("{0}/YZSoft.Services.REST/BPM/Process.ashx?path={1}&start=0&method=GetTreeProcessesNameInFolder&perm=Execute&page=1&limit=999999999&session={2}", mRootServerUrl, path, msession);
            if (mIsEnabled != "1")
            {
                return processDetail;
            }
            string result = string.Empty;
            result = PostHttp(mServerUrl, "", "application/x-www-form-urlencoded;charset=utf-8");
            //转义
            processDetail = JsonConvert.DeserializeObject<ProcessDetail>(Regex.Unescape(result));

            return processDetail;
        }

        /// <summary>
        /// 根据流程名查询流程
        /// </summary>
        public SearchProcessDetail QueryBPMProcessByName()
        {
            SearchProcessDetail processDetail = new SearchProcessDetail();
            // Takes no folder: the server method returns every process name visible to the
            // session.
            mServerUrl = string.Format("{0}/YZSoft.Services.REST/BPM/Process.ashx?method=GetAllProcessNames&session={1}", mRootServerUrl, msession);
            if (mIsEnabled != "1")
            {
                return processDetail;
            }
            string result = string.Empty;
            result = PostHttp(mServerUrl, "", "application/x-www-form-urlencoded;charset=utf-8");
            //转义
            processDetail = JsonConvert.DeserializeObject<SearchProcessDetail>(Regex.Unescape(result));

            return processDetail;
        }
        #endregion

        #region 已经发起的流程在新办公系统的处理
        /// <summary>
        /// 查询关联的新BPM流程
        /// </summary>
        public DataTable QueryNewProcessList()
        {
            // This local dt hides the parameter-table field of the same name.
            DataTable dt = new DataTable();
            if (mIsEnabled != "1")
            {
                return dt;
            }

            // Reads tasks with a non-empty Context straight from the BPM database named in
            // BPMDBSetting. with(nolock) reads without shared locks, so rows of uncommitted
            // transactions can appear.
            string sql = string.Format(@"select * from {0}..BPMInstTasks with(nolock) where isnull(Context,'')!='' ",BPMWorkFlow.BPMDBSetting.DBName);
            DataSource.Query(sql, null, dt);

            return dt;
        }

        /// <summary>
        /// 获取新办公系统的版本
        /// </summary>
        public string GetProcessVersion(string tid, string sid)
        {
            // "4.7" is the default. It is also returned when the feature is disabled or the query
            // gives no row.
            string PROCESS_VERSION = "4.7";
            DataTable dt = new DataTable();
            if (mIsEnabled != "1")
            {
                return PROCESS_VERSION;
            }
            string sql = string.Format(@"select count(1) from {0}..BPMInstProcSteps s with(nolock) inner join {1}..BPMInstTasks t with(nolock) on s.TaskID = t.TaskID where isnull(t.Context,'')!='' "
                , BPMWorkFlow.BPMDBSetting.DBName,BPMWorkFlow.BPMDBSetting.DBName);
            // An empty tid or sid leaves that filter out. A null passes this check and then
            // filters on '' through the ?? fallback. Single quotes are doubled before the value is
            // placed inside the SQL literal.
            if (tid != "")
            {
                sql += string.Format("and t.TaskID = '{0}' ", (tid ?? "").Replace("'", "''"));
            }
            if (sid != "")
            {
                sql += string.Format("and s.StepID = '{0}' ", (sid ?? "").Replace("'", "''"));
            }
            DataSource.Query(sql, null, dt);
            // A count of 0 maps to "4.7" and any positive count to "5.8". For example, task 100
            // with 3 matching steps gives "5.8".
            if (dt != null && dt.Rows.Count > 0)
            {
                //区分
                PROCESS_VERSION = PublicFuction.CNullToInt(dt.Rows[0][0]) == 0 ? "4.7" : "5.8";
            }

            return PROCESS_VERSION;
        }

        /// <summary>
        /// 获取发起节点ID
        /// </summary>
        public int GetStartStepID(int taskid)
        {
            int id = 0;
            DataTable dt = new DataTable();
            // Runs without checking mIsEnabled; ToolDealTask's Pickback branch calls it.
            string sql = string.Format(@"select top 1 StepID from {0}..BPMInstProcSteps s with(nolock)  where 1=1  ", BPMWorkFlow.BPMDBSetting.DBName);
            // taskid 0 drops the task filter, so the lowest StepID across all tasks comes back.
            if (taskid != 0)
            {
                sql += string.Format("and s.TaskID = '{0}' ", taskid.ToString());
            }
            // top 1 ordered by StepID picks the smallest step id, which callers take as the task's
            // start step. 0 is returned when nothing matches.
            sql += "order by s.StepID";
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return id;
        }
        #endregion

        #region 工作管理
        /// <summary>
        /// 分享的工作任务
        /// </summary>
        /// <param name="path">目录路径</param>
        public void QueryWorkShareListByPath(string path)
        {
            SearchProcessDetail processDetail = new SearchProcessDetail();
            // Sends the request even when mIsEnabled is not "1". Request and response are recorded
            // by PostHttp's logging.
            mServerUrl = string.Format("{0}/YZSoft.Services.REST/BPM/TaskList.ashx?method=GetShareTasks&path={1}&session={2}", mRootServerUrl, path, msession);
            string result = string.Empty;
            result = PostHttp(mServerUrl, "", "application/x-www-form-urlencoded;charset=utf-8");
            //转义
            processDetail = JsonConvert.DeserializeObject<SearchProcessDetail>(Regex.Unescape(result));
        }

        /// <summary>
        /// 工作任务
        /// </summary>
        /// <param name="path">目录路径</param>
        public void QueryWorkListByPath(string path)
        {
            SearchProcessDetail processDetail = new SearchProcessDetail();
            // Same flow as QueryWorkShareListByPath, but calls GetWorkList on the task list
            // endpoint.
            mServerUrl = string.Format("{0}/YZSoft.Services.REST/BPM/TaskList.ashx?method=GetWorkList&path={1}&session={2}", mRootServerUrl, path, msession);
            string result = string.Empty;
            result = PostHttp(mServerUrl, "", "application/x-www-form-urlencoded;charset=utf-8");
            //转义
            processDetail = JsonConvert.DeserializeObject<SearchProcessDetail>(Regex.Unescape(result));
        }
        #endregion

        #region 个人设置
        /// <summary>
        /// 代理设置
        /// </summary>
        /// <param name="State">状态 goon-继续 stop-停止</param>
        /// <param name="from">开始时间</param>
        /// <param name="to">结束时间</param>
        public bool SaveLeavingSetting(string State,string from, string to)
        {
            mServerUrl = string.Format("{0}/YZSoft.Services.REST/BPM/Personal.ashx?method=SaveLeavingSetting&State={1}&From={2}&To={3}&session={4}", mRootServerUrl, State, from, to, msession);
            // false means nothing was sent because the feature is switched off.
            if (mIsEnabled != "1")
            {
                return false;
            }
            string result = string.Empty;
            result = PostHttp(mServerUrl, "", "application/x-www-form-urlencoded;charset=utf-8");
            // true is returned once PostHttp comes back, whatever the response text. PostHttp also
            // returns normally on failure, with an empty string.
            return true;
        }
        #endregion

        #region 工具方法
        /// <summary>
        /// 办公系统工具方法
        /// </summary>
        /// <param name="method">操作方式 Approve:审批，访问接口一次，可以处理一个或者多个（1个以上参与会签）任务，
        /// BatchApprove:批量审批，访问接口一次，可以批量处理多个任务（各个任务独立）；
        /// Reject：拒绝；ReturnToInitiator：向原开始者退回；CounterSign：加签；Jump：跳行；Transfer：转办；AssignOwner：指派；
        /// StopFlow: 终止流程; Reassign：打回重办; RedirectToFreePerson：重定位处理人到任意人; 
        /// AssignAsSplitting:分派; SplittingAssginer:分派分发者; Pickback：追到处理人; Resubmit：重提交; Delete：删除;
        /// Restore: 恢复; UpdateStepDependency：更新任务依赖; UpdateDueDate:任务超时时间调整
        /// ApprovalEx: 审批,RejectEx: 拒绝, TransferEx: 转办, ReturnToInitiatorEx: 退回给发起人, AboutEx: 沟通, AddOwnerEx: 由代办任务转用户任务, DeleteEx: 刪除, RestoreEx: 恢复
        /// </param>
        /// <param name="stepID">节点ID</param>
        /// <param name="taskID">流程ID</param>
        public ToolDealResponse ToolDealTask(string method, int stepID, int taskID, string MemberFullName="", string ToStepName="", int[] fromStepIds=null)
        {
            string result = string.Empty;
            JArray ja = new JArray();
            JObject jo = new JObject();
            JObject itemO = new JObject();
            string contentType = "application/x-www-form-urlencoded;charset=utf-8";
            // The operation name goes into the URL and picks the body built below. Names not
            // listed in the switch, such as Approve, send the empty object {}. This method does
            // not check mIsEnabled.
            mServerUrl = string.Format("{0}/YZSoft.Services.REST/BPM/TaskOpt.ashx?Method={1}&session={2}", mRootServerUrl, method, msession);
            //拼装RequestBody
            switch (method)
            {
                // One item whose ID and StepID are both stepID. For example, stepID 57 sends
                // {"items":[{"ID":57,"StepID":57}]}.
                case "BatchApprove":
                    itemO["ID"] = stepID;
                    itemO["StepID"] = stepID;
                    ja.Add(itemO);
                    jo["items"] = ja;
                    break;
                // These five labels share one body: ID is the step id, TaskID is the task id, and
                // comments is empty. Matching is exact and case-sensitive.
                case "RejectExt":
                case "ReturnToInitiatorExt":
                case "AboutExt":
                case "DeleteExt":
                case "RestoreExt":
                    itemO["ID"] = stepID;
                    itemO["TaskID"] = taskID;
                    ja.Add(itemO);
                    jo["items"] = ja;
                    jo["comments"] = "";
                    break;
                // MemberFullName goes on the URL as given; the body is the same single item as
                // BatchApprove.
                case "TransferExt":
                case "AssignOwner":                    
                    mServerUrl = mServerUrl + "&MemberFullName=" + MemberFullName;
                    itemO["ID"] = stepID;
                    itemO["StepID"] = stepID;
                    ja.Add(itemO);
                    jo["items"] = ja;
                    break;
                // The given stepID is replaced by the task's lowest step id from GetStartStepID.
                // All values go in the URL, the body stays {}, and the content type becomes
                // multipart/form-data.
                case "Pickback":
                    stepID = GetStartStepID(taskID);
                    mServerUrl += "&TaskID=" + taskID;
                    mServerUrl += "&StepID=" + stepID;
                    mServerUrl += "&Comments=";
                    contentType = "multipart/form-data";
                    break;
                case "Jump":
                    // fromStepIds must be non-null: a null array throws NullReferenceException
                    // here, and nothing catches it. An empty array sends StepID=0. For example,
                    // {12, 15} puts StepID=12 in the URL and sends
                    // {"fromStepIDs":[12,15],"comments":""}.
                    stepID = fromStepIds.Length > 0 ? fromStepIds[0] : 0;
                    mServerUrl += "&StepID=" + stepID;
                    mServerUrl += "&TaskID=" + taskID;
                    mServerUrl = mServerUrl + "&ToStepName=" + ToStepName;
                    foreach(int i in fromStepIds)
                    {
                        ja.Add(i);
                    }                    
                    jo["fromStepIDs"] = ja;
                    jo["comments"] = "";
                    break;
            }
            // jo.ToString() produces indented JSON, which is sent with whichever content type was
            // chosen above.
            result = Regex.Unescape(PostHttp(mServerUrl, jo.ToString(), contentType));
            ToolDealResponse dealRes = JsonConvert.DeserializeObject<ToolDealResponse>(Regex.Unescape(result));

            return dealRes;
        }
        #endregion

        #region 跳转获取节点
        /// <summary>
        /// 获取可跳转的节点
        /// </summary>
        public JumpResponse GetJumpTagSteps(string taskID)
        {
            JumpResponse jump = new JumpResponse();
            // taskID is a string and is placed in the query unchanged.
            mServerUrl = string.Format("{0}/YZSoft.Services.REST/BPM/Task.ashx?method=GetJumpTagSteps&taskid={1}&session={2}", mRootServerUrl, taskID, msession);

            if(mIsEnabled != "1")
            {
                return jump;
            }

            string result = string.Empty;

            result = PostHttp(mServerUrl, "", "application/x-www-form-urlencoded;charset=utf-8");

            jump = JsonConvert.DeserializeObject<JumpResponse>(Regex.Unescape(result));            
            return jump;
        }
        #endregion

        #region 对象
        /// <summary>
        /// 获取当前登录账户信息
        /// </summary>
        public string GetUserSession()
        {
            // Builds "account|yyyy-MM-dd HH:mm:ss" from the current user and local time; account
            // a01 gives "a01|" followed by a 19-character timestamp.
            string sign = string.Format("{0}|{1}", PublicFuction.CNullToStr(SystemUsers.Account), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            // Whatever OADes.EncryStrHex returns becomes msession, the value sent as session= on
            // every REST call.
            sign = new OADes().EncryStrHex(sign);
            return sign;
        }

        /// <summary>
        /// 访问接口的公共方法
        /// </summary>
        public string PostHttp(string url, string param, string ContentType = "application/x-www-form-urlencoded;charset=utf-8")
        {
            string result = string.Empty;
            try
            {
                // The session is masked as *** in the logged URL. An empty msession skips the
                // masking, because String.Replace throws on an empty search string.
                dbLog.LogMessage("请求,url:" + (string.IsNullOrEmpty(msession) ? url : url.Replace(msession, "***")) + ",param：" + param);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";  
                request.ContentType = ContentType;
                // The body is always UTF-8, whatever charset ContentType names. ContentLength is
                // the byte count, so two CJK characters give 6 bytes.
                byte[] byteArray = Encoding.UTF8.GetBytes(param); 
                request.ContentLength = byteArray.Length;
                // Get the request stream.  
                using (Stream dataStream = request.GetRequestStream())
                {
                    // Write the data to the request stream.  
                    dataStream.Write(byteArray, 0, byteArray.Length);
                } 
                // GetResponse throws WebException for 4xx and 5xx statuses, so those end in the
                // catch; the branch below only sees other non-200 codes.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();  
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string diaerAwardsMsg = string.Format("请求失败，返回状态为: {0}", response.StatusCode);
                    dbLog.LogMessage(diaerAwardsMsg);
                    // For a non-200 status that did not throw, result stays empty.
                    response.Close();
                }
                else
                { 
                    Stream dataStream = response.GetResponseStream();  
                    using (StreamReader reader = new StreamReader(dataStream, Encoding.UTF8))
                    {
                        // The response body is read as UTF-8 regardless of any charset the server
                        // declares.
                        result = reader.ReadToEnd();  
                        reader.Close();
                    }       
                    dataStream.Close();  
                    response.Close();
                    dbLog.LogMessage("响应内容:" + result);
                }
            }
            catch (Exception ex)
            {
                // Any failure (DNS, timeout, error status, I/O) is logged together with the
                // request body and reaches callers only as an empty string.
                result = string.Empty;
                dbLog.LogException("请求过程发生异常,请求内容:" + param, ex);               
            }

            return result;
        }
        #endregion


        #region 流程目录
        /// <summary>
        /// One node of the catalog tree. children holds the same type, so the tree is as deep as
        /// the server's reply.
        /// </summary>
        public class CatalogChildrenItem
        {
            /// <summary>
            /// 目录
            /// </summary>
            public string leaf { get; set; }
            /// <summary>
            /// 子目录名
            /// </summary>
            public string text { get; set; }
            public string iconCls { get; set; }
            public bool expanded { get; set; }
            /// <summary>
            /// 路径格式
            /// </summary>
            public string path { get; set; }
            /// <summary>
            /// 子目录
            /// </summary>
            public List<CatalogChildrenItem> children { get; set; }
        }
        /// <summary>
        /// Top level of the GetTree reply read by QueryBPMCatalog.
        /// </summary>
        public class Catalog
        {
            /// <summary>
            /// 子目录
            /// </summary>
            public List<CatalogChildrenItem> children { get; set; }
            public bool success { get; set; }
        }
        #endregion

        #region 根据目录获取流程
        public class ProcessDetailChildrenItem
        {
            /// <summary>
            /// 流程名字
            /// </summary>
            public string ProcessName { get; set; }
            /// <summary>
            /// 流程是否激活
            /// </summary>
            public string Active { get; set; }
            /// <summary>
            /// 流程版本
            /// </summary>
            public string ProcessVersion { get; set; }
            /// <summary>
            /// 流程描述
            /// </summary>
            public string Description { get; set; }
            /// <summary>
            /// 流程实例图
            /// </summary>
            public string RelatedFile { get; set; }
        }
        /// <summary>
        /// Reply shape shared by QueryBPMProcess and QueryBPMTreeProcess: total is the server's
        /// count and children holds the rows.
        /// </summary>
        public class ProcessDetail
        {
            public int total { get; set; }
            public List<ProcessDetailChildrenItem> children { get; set; }
        }
        #endregion

        #region 根据流程名获取流程信息的接口
        public class SearchProcessChildrenItem
        {
            /// <summary>
            /// 流程名字
            /// </summary>
            public string ProcessName { get; set; }
        }
        /// <summary>
        /// Filled by QueryBPMProcessByName and by the two work-list methods.
        /// </summary>
        public class SearchProcessDetail
        {
            public int total { get; set; }
            public List<SearchProcessChildrenItem> children { get; set; }
            public bool success { get; set; }
        }
        #endregion

        #region 工具方法
        public class ToolDealProcessedItems
        {
            public int ID { get; set; }
        }

        /// <summary>
        /// Deserialized from the TaskOpt.ashx reply in ToolDealTask. Json.NET matches these names
        /// to the JSON keys case-insensitively.
        /// </summary>
        public class ToolDealResponse
        {
            public bool success { get; set; }
            public string errorMessage { get; set; }
            public List<ToolDealProcessedItems> processedItems { get; set; }

            /// <summary>
            /// 接口追重办需要
            /// </summary>
            public string SerialNum { get; set; }
            /// <summary>
            /// 接口追重办需要
            /// </summary>
            public string Result { get; set; }
        }

        #endregion
        #region 跳转获取节点
        public class JumpChildrenItem
        {
            public string NodeName { get; set; }
        }
        public class JumpResponse
        {
            public int total { get; set; }
            public List<JumpChildrenItem> children { get; set; }
            /// <summary>
            /// success is a string here, unlike the bool in the other replies, so it keeps the raw
            /// JSON value as text.
            /// </summary>
            public string success { get; set; }
        }
        #endregion
    }
}
