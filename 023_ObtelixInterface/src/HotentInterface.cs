using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using COSystemLib.Ado;
using COSystemLib.Log;
using Newtonsoft.Json;
using COSystemLib.Base;

namespace Obtelix.Interface
{
    public class HotentInterface
    {
        /// <summary>
        /// Static caches: null means not yet read. Once set, a value stays for the process
        /// lifetime, so later instances never read their own tables for it.
        /// </summary>
        private static string v10Url;//V10集团平台
        private static string htApiUrl;//宏天API
        private static string htClientUrl;//宏天客户端
        private static string appId;//开发者ID
        private static string appsecret;

        /// <summary>
        /// V10集团平台
        /// </summary>
        public string V10Url
        {
            get
            {
                // The first read takes the row with ParamValueID=8. If no row matches, Select
                // returns an empty array and [0] throws IndexOutOfRangeException.
                if (v10Url != null)
                    return v10Url;
                v10Url = PublicFuction.CNullToStr(dtV10.Select("ParamValueID=8")[0]["ParamValue"]);
                return v10Url;
            }
        }
        /// <summary>
        /// 开发者ID
        /// </summary>
        public string AppID
        {
            get
            {
                if (appId != null)
                    return appId;
                appId = PublicFuction.CNullToStr(dtV10.Select("ParamValueID=3")[0]["ParamValue"]);
                return appId;
            }
        }
        /// <summary>
        /// 宏天密钥
        /// </summary>
        public string AppSecret
        {
            get
            {
                if (appsecret != null)
                    return appsecret;
                appsecret = PublicFuction.CNullToStr(dtV10.Select("ParamValueID=7")[0]["ParamValue"]);
                return appsecret;
            }
        }
        /// <summary>
        /// 宏天API
        /// </summary>
        public string HtApiUrl
        {
            get
            {
                if (htApiUrl != null)
                    return htApiUrl;
                // The two BPM URLs come from dtHt, while the V10 URL, AppID and AppSecret come
                // from dtV10.
                htApiUrl = PublicFuction.CNullToStr(dtHt.Select("ParamValueID=4")[0]["ParamValue"]);
                return htApiUrl;
            }
        }
        /// <summary>
        /// 宏天客户端
        /// </summary>
        public string HtClientUrl
        {
            get
            {
                if (htClientUrl != null)
                    return htClientUrl;
                htClientUrl = PublicFuction.CNullToStr(dtHt.Select("ParamValueID=5")[0]["ParamValue"]);
                return htClientUrl;
            }
        }

        /// <summary>
        /// 获取宏天系统待办
        /// </summary>
        public List<RowItem> getTodo()
        {
            List<RowItem> list = new List<RowItem>();
            try
            {
                dbLog.LogMessage("宏天待办获取处理开始");

                // Reading HtApiUrl here fills its cache before the token call runs.
                string todotaskUrl = this.HtApiUrl + "/runtime/task/v1/getTodoList";
                //登录宏天开放API
                string todotaskResult = COSystemLib.Base.HttpHelper.Get(V10Url + "/api/oauth/oauth/getBPMTokenByAccount?account=" + SystemUsers.Account, "");
                // The response must contain a resultData object. If it is absent, the indexer
                // yields null and Value throws, so the catch logs it and an empty list is
                // returned.
                JObject obhttd = JObject.Parse(todotaskResult);
                string todotaskToken = obhttd["resultData"].Value<string>("token");
                if (PublicFuction.CNullToStr(todotaskToken) != "")
                {
                    // Asks for page 1 with a page size of 99999999, so every task arrives in a
                    // single response instead of being paged.
                    string todotaskString = "{\"pageBean\":{\"page\":1,\"pageSize\":99999999,\"showTotal\":true},\"querys\":[],\"params\":{\"isMobile\":\"true\"}}";
                    Dictionary<string, string> dictC = new Dictionary<string, string>();
                    dictC.Add("Authorization", "Bearer " + todotaskToken);
                    #region 获取宏天待办
                    string todotaskResult1 = COSystemLib.Base.HttpHelper.PostHeader(todotaskUrl, todotaskString, dictC);
                    JObject obhttd1 = JObject.Parse(todotaskResult1);
                    // If rows is missing, the cast gives null and the foreach throws. A non-object
                    // element fails the JObject cast. Either way the catch handles it.
                    JArray arrhttdtask = (JArray)obhttd1["rows"];
                    foreach (JObject item in arrhttdtask)
                    {
                        RowItem o = new RowItem();
                        o.creator = (string)item["creator"];
                        o.createTime = PublicFuction.CNullToStr(((object)item["createTime"]));
                        o.createDate = PublicFuction.CNullToStr(((object)item["createDate"]));

                        o.subject = (string)item["subject"];
                        o.name = (string)item["name"];
                        o.procInstId = (string)item["procInstId"];
                        o.procDefName = (string)item["procDefName"];
                        // Built by plain concatenation without URL encoding. For example, with
                        // HtClientUrl "X", id "t1" and procInstId "p1", the link starts with
                        // X/front/matter/approvalForm?taskId=t1&instId=p1.
                        o.pcUrl = HtClientUrl + "/front/matter/approvalForm?taskId=" + (string)item["id"] + "&instId=" + (string)item["procInstId"] + "&isGetApprovalBtn=true&type=fromTodoList&token=" + todotaskToken;
                        // The mobile link puts the task id in the path, followed by a fixed 0
                        // segment, and passes the token in the query.
                        o.mbUrl = HtClientUrl + "/mobile/task/" + (string)item["id"] + "/0?token=" + todotaskToken;
                        list.Add(o);
                    }
                    #endregion
                }
                dbLog.LogMessage("宏天待办获取处理结束");
            }
            catch (Exception err)
            {
                // Items added before the exception stay in the list, so a caller can receive a
                // partial result.
                dbLog.LogException("宏天待办获取处理异常", err);
            }
            return list;
        }

        /// <summary>
        /// Plain string holder. getTodo fills one RowItem per task row.
        /// </summary>
        public class RowItem
        {
            /// <summary>
            /// PC端URL
            /// </summary>
            public string pcUrl { get; set; }
            /// <summary>
            /// 移动端URL
            /// </summary>
            public string mbUrl { get; set; }

            /// <summary>
            /// 创建时间
            /// </summary>
            public string createTime { get; set; }
            /// <summary>
            /// 创建日期
            /// </summary>
            public string createDate { get; set; }
            /// <summary>
            /// 流程标题
            /// </summary>
            public string subject { get; set; }
            /// <summary>
            /// 任务名称
            /// </summary>
            public string name { get; set; }
            /// <summary>
            /// 流程实例ID
            /// </summary>
            public string procInstId { get; set; }
            /// <summary>
            /// 流程定义
            /// </summary>
            public string procDefName { get; set; }
            /// <summary>
            /// 创建人账号
            /// </summary>
            public string creator { get; set; }

        }
        ILogger dbLog = new DBLogger();
        /// <summary>
        /// These field initializers run their queries on every construction, even after the static
        /// caches are already filled.
        /// </summary>
        System.Data.DataTable dtV10 = new SystemParamValue().queryParam(90100516);
        System.Data.DataTable dtHt = new SystemParamValue().queryParam(100809);
    }
}
