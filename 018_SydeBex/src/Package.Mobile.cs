/*
 * Handles mobile client requests on the partial Package class, one method per operation, each
 * taking the caller's user ID, a JSON request body and a permission flag. Most handlers
 * deserialize the body into a business object or query entity, call one method on it, pass the
 * result through GetResponseData into packresponse.Data, and serialize packresponse into the
 * Response string that the caller reads afterwards. The news, news kind and document list handlers
 * first look for an already built, URL-encoded response in CacheManage under a key made from the
 * current user and the query fields, and only query and store a fresh response when Response is
 * still empty. Several status handlers turn a ReturnCode into a 0/1 value, and the start picture
 * handler rewrites date strings into the /Date(milliseconds+0800)/ form before serializing.
 */
using System;
using System.Collections.Generic;
using SydeBex.Entity;
using SydeBex.BLL.SystemMonitor.Quantify;
using Newtonsoft.Json;
using System.Text;
using SydeBex.BLL.CRM;
using COSystemLib.Base;
using System.Data.SqlClient;
using SydeBex.BLL;
using SydeBex.BLL.SystemBase;
using SydeBex.DAL;
using System.Web;
using System.Web.Security;
using SydeBex.Entity.HRMobile;
using SydeBex.Entity.CRM.CustomerAccountManagement;
using SydeBex.Entity.CRM.SystemManagement;
using SydeBex.Entity.Common;
using SydeBex.Entity.CRM.Efficiency;
using SydeBex.Entity.CRM.CustomerManagement;
using SydeBex.BLL.CRM.SystemManagement.MeterRead;
using SydeBex.Entity.CRM.SystemManagement.MeterRead;
using SydeBex.Entity.Quality;
using SydeBex.Entity.CRM.SystemManagement.PriceMode;
using SydeBex.Entity.CRM.ServiceManagement;
using SydeBex.DAL.System;
using SydeBex.BLL.CRM.ServiceManagement;
using SydeBex.BLL.LogicGPS;
using SydeBex.Entity.LogicGPS;
using SydeBex.BLL.OA;
using SydeBex.Entity.OA;
using ObteLix.Mobile.Index;
using SydeBex.BLL.Plan;
using SydeBex.Entity.CRM.Report;
using SydeBex.Entity.CRM.CustomerManagement.Plan;
using SydeBex.Entity.CRM.BalanceManagement;
using COSystemLib.Tools.NSCache.CacheKey;
using COSystemLib.Tools.NSCache;
using COSystemLib.Ado;
using SystemUsers = COSystemLib.Ado.SystemUsers;
using SydeBex.BLL.CallCenter;
using SydeBex.Entity.PropertyManagement.CallCenter;
using SydeBex.BLL.PropertyManagement.CallCenter;
using SydeBex.Entity.HumanResource;
using SydeBex.Entity.CRM.OA;
using SydeBex.BLL.OA.HR;
using SydeBex.BLL.Quality;
using SydeBex.BLL.CommonBll;
using SydeBex.Entity.CRM.PaymentManagement.PayOnline;
using SydeBex.Entity.System;
using SydeBex.BLL.CRM.SystemManagement;
using SydeBex.BLL.CRM.ChargeManagement;
using SydeBex.Entity.CRM.Mobile;
using SydeBex.Entity.CRM.Multipurpose;
using SydeBex.BLL.Github;
using SydeBex.BLL.HR.Dimission;
using SydeBex.Entity.PropertyManagement;
using COSystemLib;
namespace SydeBex
{
    public partial class Package
    {
        /// <summary>
        /// 获取待办未完成列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAGetTaskDraftList(long UserID, string DataJson, int specialPermission)
        {
            // The body becomes the TaskDraft business object itself, so the page size and current
            // page read from the JSON are passed back into GetTaskDraftList on the same instance;
            // UserID and specialPermission are not read.
            SydeBex.BLL.OA.TaskDraft a_TaskDraft = JsonConvert.DeserializeObject<SydeBex.BLL.OA.TaskDraft>(DataJson);
            this.packresponse.Data = GetResponseData(a_TaskDraft.GetTaskDraftList(a_TaskDraft.PageSize, a_TaskDraft.CurrentPage));
            this.Response = JsonConvert.SerializeObject(this.packresponse);
        }
        /// <summary>
        /// 待办转办未完成
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OATaskDraftDelete(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.TaskDraft a_TaskDraft = JsonConvert.DeserializeObject<SydeBex.BLL.OA.TaskDraft>(DataJson);

            // The draft to remove is picked only by the DraftID carried in the body, and whatever
            // DeleteTaskDraft returns is wrapped unchanged for the client.
            this.packresponse.Data = GetResponseData(a_TaskDraft.DeleteTaskDraft(a_TaskDraft.DraftID));
            this.Response = JsonConvert.SerializeObject(this.packresponse);
        }
        /// <summary>
        /// 获取我的任务列表记录数   
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAGetMyTaskCount(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.Task a_Task = JsonConvert.DeserializeObject<SydeBex.BLL.OA.Task>(DataJson);
            int a_Count = a_Task.GetTaskCountByAccount();
            // The bare count is wrapped in a ValueEntity<int> before GetResponseData, the same
            // pattern the other count handlers in this class use, so the client reads one value
            // rather than a list.
            ValueEntity<int> a_Entity = new ValueEntity<int>(a_Count);
            
            this.packresponse.Data = GetResponseData(a_Entity);
            this.Response = JsonConvert.SerializeObject(this.packresponse);        
        }

        /// <summary>
        /// 获取待办任务列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAGetMyHandleTaskList(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.Task a_Task = JsonConvert.DeserializeObject<SydeBex.BLL.OA.Task>(DataJson);
            // The task list is built from fields of the deserialized Task object; this handler
            // adds no paging of its own.
            NSList<PrideNex.Client.NSTaskEntity> a_TaskList = a_Task.GetMyHandleTaskListByAccount();
            this.packresponse.Data = GetResponseData(a_TaskList);
            this.Response = JsonConvert.SerializeObject(this.packresponse);        
        }

        /// <summary>
        /// 获取新的数据频道数据
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAGetNewIndexList(long UserID, string DataJson, int specialPermission)
        {
            #region 加载缓存
            var cachestr = string.Empty;
            var csckey = "";
            // The query entity is deserialized before the cache step because its paging, keyword
            // and flag values are part of the cache key as well as the database query.
            MatterDetailListQueryE a_DetailObj = JsonConvert.DeserializeObject<MatterDetailListQueryE>(DataJson);
            if (CacheManage.isCacheEnabled)
            {
                // Key parts are, in order, the current user's ID from SystemUsers (not the UserID
                // parameter), page size, current page, keyword and query flag; for example user 7
                // asking for page 2 of 10 with keyword "a" and flag 1 gets a different entry from
                // page 1 with the same other values.
                var keys = new string[] { SystemUsers.UserID.ToString(), a_DetailObj.PageSize.ToString(), a_DetailObj.CurrentPage.ToString(), a_DetailObj.KeyWord, a_DetailObj.QueryFlag.ToString() };
                csckey = KeyRule.GenKey(SystemCacheKey.News, keys);
                cachestr = CacheManage.GetStr(csckey);
                // Cached text is stored URL-encoded, so it is decoded back into the JSON response
                // here; Response is only rebuilt below when this decoded text is null or empty.
                Response = HttpUtility.UrlDecode(cachestr, Encoding.UTF8);
            }
#endregion
            // The database path runs whenever Response is still null or empty at this point, which
            // is the cache miss case.
            if (string.IsNullOrEmpty(Response))
            {
                MatterNewsRecord a_Record = new MatterNewsRecord();
                // Read is called on the record before GetNewsList, the same order the other
                // Matter*Record handlers keep before their list calls.
                a_Record.Read();
                List<RecordEntity> a_NewsList = a_Record.GetNewsList(a_DetailObj.PageSize, a_DetailObj.CurrentPage, a_DetailObj.KeyWord, a_DetailObj.QueryFlag);

                packresponse.Data = GetResponseData(a_NewsList);
                Response = JsonConvert.SerializeObject(this.packresponse);

                // The finished JSON is UTF-8 URL-encoded before storing so that the UrlDecode on
                // the read path returns the exact same text; the next identical request for the
                // same user, page, keyword and flag is then served from the cache.
                CacheManage.AddStr(csckey, HttpUtility.UrlEncode(Response, Encoding.UTF8));
            }
        }        

        /// <summary>
        /// 取最新的3条记录：这样调用会比较快
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAGetNewIndexList2(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.NewsAndNotice a_NewsAndNotice = JsonConvert.DeserializeObject<SydeBex.BLL.OA.NewsAndNotice>(DataJson);

            // The body only supplies the NewsAndNotice fields that GetIndexList2 reads; no paging
            // values are passed explicitly here.
            List<NewsAndNoticeE> a_NewsAndNoticeList = a_NewsAndNotice.GetIndexList2();

            this.packresponse.Data = GetResponseData(a_NewsAndNoticeList);
            this.Response = JsonConvert.SerializeObject(this.packresponse);        
        }

        /// <summary>
        /// 获取新闻的分类列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAGetNewKindList(long UserID, string DataJson, int specialPermission)
        {
            #region 加载缓存
            var cachestr = string.Empty;
            var csckey = "";
            if (CacheManage.isCacheEnabled)
            {
                // The key holds the current user ID and fixed labels only, with no request fields,
                // so every call by one user shares one cached kind list and DataJson is never
                // read.
                var keys = new string[] { SystemUsers.UserID.ToString(), "IsAppShow:1","isCommon:0", "ManageLevel:3" };
                csckey = KeyRule.GenKey(SystemCacheKey.News, keys);
                cachestr = CacheManage.GetStr(csckey);
                Response = HttpUtility.UrlDecode(cachestr, Encoding.UTF8);
            }
            #endregion
            if (string.IsNullOrEmpty(Response))
            {
                MatterNewsRecord a_Record = new MatterNewsRecord();
                // GetKindList is called without Read, unlike the news list path above.
                List<MatterNewsKindE> a_NewsList = a_Record.GetKindList();

                packresponse.Data = GetResponseData(a_NewsList);
                Response = JsonConvert.SerializeObject(this.packresponse);
                CacheManage.AddStr(csckey, HttpUtility.UrlEncode(Response, Encoding.UTF8));
            }
        }

        /// <summary>
        /// email收件箱
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAEmailGetInboxList(long UserID, string DataJson, int specialPermission)
        {
            MatterDetailListQueryE a_DetailObj = JsonConvert.DeserializeObject<MatterDetailListQueryE>(DataJson);
            // The record object itself is filled by Read and then ReadList with the paging,
            // keyword and flag values, and is sent back wrapped in a one-element list rather than
            // as a list of mails.
            MatterEmailRecord emailRecord = new MatterEmailRecord();
            emailRecord.Read();
            emailRecord.ReadList(a_DetailObj.PageSize, a_DetailObj.CurrentPage, a_DetailObj.KeyWord, a_DetailObj.QueryFlag);
            packresponse.Data = GetResponseData(new List<MatterEmailRecord>() { emailRecord });
            Response = JsonConvert.SerializeObject(this.packresponse);        
        }
        /// <summary>
        /// 发件箱
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAEmailGetOutboxList(long UserID, string DataJson, int specialPermission)
        {
            MatterDetailListQueryE a_DetailObj = JsonConvert.DeserializeObject<MatterDetailListQueryE>(DataJson);
            MatterEmailRecord emailRecord = new MatterEmailRecord();
            emailRecord.Read();
            // Same flow as the inbox handler except that ReadListOutBox fills the record with sent
            // mail.
            emailRecord.ReadListOutBox(a_DetailObj.PageSize, a_DetailObj.CurrentPage, a_DetailObj.KeyWord, a_DetailObj.QueryFlag);
            packresponse.Data = GetResponseData(new List<MatterEmailRecord>() { emailRecord });
            Response = JsonConvert.SerializeObject(this.packresponse);
        }
        /// <summary>
        /// 获取删除箱
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAEmailGetDeletedList(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.Email a_Email = JsonConvert.DeserializeObject<SydeBex.BLL.OA.Email>(DataJson);
            // The deleted list comes from the Email business object built from the body, not from
            // the Matter*Record path the inbox and outbox handlers use.
            NSList<EmailE> a_EmailList = a_Email.OAEmailGetDeletedList();
            this.packresponse.Data = GetResponseData(a_EmailList);
            this.Response = JsonConvert.SerializeObject(this.packresponse);        
        }

        /// <summary>
        /// 获取通讯录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAOfficeContactSearch(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.OfficeContact a_OfficeContact = JsonConvert.DeserializeObject<SydeBex.BLL.OA.OfficeContact>(DataJson);
            // Search criteria are whatever OfficeContact fields the body sets; the matching
            // contacts are returned as an NSList.
            NSList<OfficeContactE> a_List = a_OfficeContact.Search();
            this.packresponse.Data = GetResponseData(a_List);
            this.Response = JsonConvert.SerializeObject(this.packresponse);    
        }

        /// <summary>
        /// 获取最近新闻条数
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAGetNewsRecentCount(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.NewsAndNotice a_NewsAndNotice = JsonConvert.DeserializeObject<SydeBex.BLL.OA.NewsAndNotice>(DataJson);
            // The recent count is wrapped in ValueEntity<int> so the client reads a single number,
            // as with the other count handlers.
            int a_Count = a_NewsAndNotice.GetRecentCount();
            ValueEntity<int> a_Entity = new ValueEntity<int>(a_Count);
   
            this.packresponse.Data = GetResponseData(a_Entity);
            this.Response = JsonConvert.SerializeObject(this.packresponse);  
        }

        /// <summary>
        /// 保存手机端的异常信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void MobileUploadExceptionInfo(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.System.MobileExceptionE a_Entity = JsonConvert.DeserializeObject<SydeBex.Entity.System.MobileExceptionE>(DataJson);

            // The exception report from the body is saved through MobileException.Add.
            ReturnCode a_Result = new MobileException().Add(a_Entity);
            // Only a ReturnCode of exactly 100 maps to true; any other code, such as 0 or -1,
            // becomes false, so the client sees a plain success flag without the message.
            ValueEntity<bool> a_Bool = new ValueEntity<bool>(a_Result.Code == 100 ? true : false);

            this.packresponse.Data = GetResponseData(a_Bool);
            this.Response = JsonConvert.SerializeObject(this.packresponse);        
        }

        /// <summary>
        /// 同步工单单方电话数据。。。
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void SyncTCallLog(long UserID, string DataJson, int specialPermission)
        {
            // The body must be a JSON array of call log entries; the whole list is handed to
            // CallInOut in one call and its ReturnCode is returned as is.
            List<TCallLogEntity> a_List = JsonConvert.DeserializeObject<List<TCallLogEntity>>(DataJson);

            ReturnCode a_Result = new CallInOut().SyncTCallLog(a_List);
            this.packresponse.Data = GetResponseData(a_Result);
            this.Response = JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 同步汇总表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void SyncAgentStatusSummary(long UserID, string DataJson, int specialPermission)
        {
            // Same shape as SyncTCallLog: a JSON array of agent status entries synchronized in one
            // call, with the ReturnCode passed back unchanged.
            List<AgentStatusEntity> a_List = JsonConvert.DeserializeObject<List<AgentStatusEntity>>(DataJson);

            ReturnCode a_Result = new CallInOut().SyncAgentStatusSummary(a_List);
            this.packresponse.Data = GetResponseData(a_Result);
            this.Response = JsonConvert.SerializeObject(this.packresponse);
        }

        //获取收件箱未读的数量
        public void OAEmailGetInboxUnReadCount(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.Email a_Email = JsonConvert.DeserializeObject<SydeBex.BLL.OA.Email>(DataJson);
            // Unread inbox count for the Email object built from the body, wrapped like the other
            // counts.
            int a_Count = a_Email.GetInboxUnReadCount();

            ValueEntity<int> a_Entity = new ValueEntity<int>(a_Count);
            this.packresponse.Data = GetResponseData(a_Entity);
            this.Response = JsonConvert.SerializeObject(this.packresponse);        
        }
        
        /// <summary>
        /// 获取用户信息
        /// </summary>
        public void MobileGetUserData(long UserID, string DataJson, int specialPermission)
        {
            MobileUserData mobileUserData =
                JsonConvert.DeserializeObject<MobileUserData>(DataJson);
            // A missing, zero or negative UserId in the body falls back to the caller's UserID;
            // for example a body with UserId 0 sent by user 42 reads user 42, while a body with
            // UserId 15 reads user 15.
            if (mobileUserData.UserId <= 0)
            {
                mobileUserData.UserId = UserID;
            }

            MobileUserDataE mobileUserDataE = mobileUserData.Get();

            // The single user entity is put in a list because GetResponseData is given lists by
            // the other data handlers in this class too.
            List<MobileUserDataE> responseData = new List<MobileUserDataE>();
            responseData.Add(mobileUserDataE);

            ServiceRepair serviceRepair = new ServiceRepair();
            // These two flags are set after Get, so they replace any values Get left in
            // QualityPhotoControl and IsNewServiceManagement.
            responseData[0].QualityPhotoControl = new QualityPlan().GetQualityPhotoControl();
            responseData[0].IsNewServiceManagement = serviceRepair.GetIsNewServiceManagement();

            this.packresponse.Data = GetResponseData(responseData);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取用户信息(从用户collection读取)
        /// </summary>
        public void MobileGetUserDataFromCollection(long UserID, string DataJson, int specialPermission)
        {
            MobileUserData mobileUserData =
                JsonConvert.DeserializeObject<MobileUserData>(DataJson);
            if (mobileUserData.UserId <= 0)
            {
                mobileUserData.UserId = UserID;
            }

            // The only difference from MobileGetUserData is that the user data is read with
            // GetFromCollection; the UserId fallback and the two added flags are the same.
            MobileUserDataE mobileUserDataE = mobileUserData.GetFromCollection();

            List<MobileUserDataE> responseData = new List<MobileUserDataE>();
            responseData.Add(mobileUserDataE);

            ServiceRepair serviceRepair = new ServiceRepair();
            responseData[0].QualityPhotoControl = new QualityPlan().GetQualityPhotoControl();
            responseData[0].IsNewServiceManagement = serviceRepair.GetIsNewServiceManagement();

            this.packresponse.Data = GetResponseData(responseData);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取定时消息列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void GetTimeMessageList(long UserID, string DataJson, int specialPermission)
        {
            TimeMessageBody body = JsonConvert.DeserializeObject<TimeMessageBody>(DataJson);

            // Arguments go in the order account, read status, page, page size, so the page number
            // comes before the page size here, unlike the PageSize-first order of the
            // Matter*Record calls.
            List<TimeMessageEntity> realList = new BLL.SystemBase.SystemTimeMessage().GetTimeMessageList(body.Account,body.readStatus, body.page, body.pageSize);
            this.packresponse.Data = GetResponseData(realList);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取OA的定时消息列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAGetTimeMessageList(long UserID, string DataJson, int specialPermission)
        {
            MatterDetailListQueryE a_DetailObj = JsonConvert.DeserializeObject<MatterDetailListQueryE>(DataJson);
            MatterMessageRecord messageRecord = new MatterMessageRecord();
            // Read then ReadList fill the message record in place, and the record itself is
            // returned as a one-element list, as in the email box handlers.
            messageRecord.Read();
            messageRecord.ReadList(a_DetailObj.PageSize, a_DetailObj.CurrentPage, a_DetailObj.KeyWord, a_DetailObj.QueryFlag);
            packresponse.Data = GetResponseData(new List<MatterMessageRecord>() { messageRecord });
            Response = JsonConvert.SerializeObject(this.packresponse);      
        }

        /// <summary>
        /// 获取最新一条定时消息列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAGetLastTimeMessage(long UserID, string DataJson, int specialPermission)
        {
            TimeMessage a_TimeMessage = JsonConvert.DeserializeObject<TimeMessage>(DataJson);
            // The list holds at most one message and stays empty when GetLastTimeMessage returns
            // null, so the client always receives a list.
            List<TimeMessageE> realList = new List<TimeMessageE>();
            var entity = a_TimeMessage.GetLastTimeMessage();
            if (entity != null)
            {
                realList.Add(a_TimeMessage.GetLastTimeMessage());
            }
            this.packresponse.Data = GetResponseData(realList);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 设置定时提醒信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OATimeMessageSetWake(long UserID, string DataJson, int specialPermission)
        {
            TimeMessage a_TimeMessage = JsonConvert.DeserializeObject<TimeMessage>(DataJson);
            ReturnCode result = a_TimeMessage.SetWake();

            // A negative ReturnCode becomes 1 and zero or any positive code becomes 0; for example
            // -2 gives 1 and 100 gives 0.
            ValueEntity<int> realResult = null;
            if (result.Code < 0)
            {
                realResult = new ValueEntity<int>(1);
                this.packresponse.Data.NWRespCode = result.Code.ToString();
                this.packresponse.Data.NWErrMsg = result.Summary;
            }
            else
            {
                realResult = new ValueEntity<int>(0);
            }
            this.packresponse.Data = GetResponseData<int>(realResult);

            Response = JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 收件箱点击为已读取
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAEmailRead(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.Email a_Email = JsonConvert.DeserializeObject<SydeBex.BLL.OA.Email>(DataJson);
            // Marks the mail chosen by the body as read and applies the same mapping as the wake
            // handler: a negative code gives 1, anything else gives 0.
            ReturnCode result = a_Email.Read();

            ValueEntity<int> realResult = null;
            if (result.Code < 0)
            {
                realResult = new ValueEntity<int>(1);
                this.packresponse.Data.NWRespCode = result.Code.ToString();
                this.packresponse.Data.NWErrMsg = result.Summary;
            }
            else
            {
                realResult = new ValueEntity<int>(0);
            }
            this.packresponse.Data = GetResponseData<int>(realResult);

            Response = JsonConvert.SerializeObject(this.packresponse);        
        }
        /// <summary>
        /// 删除Email
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAEmailDelete(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.Email a_Email = JsonConvert.DeserializeObject<SydeBex.BLL.OA.Email>(DataJson);

            // Unlike the read handler, the full ReturnCode from Delete is returned to the client
            // without mapping to 0/1.
            ReturnCode result = a_Email.Delete();

            this.packresponse.Data = GetResponseData(result);

            Response = JsonConvert.SerializeObject(this.packresponse);        
        }

        /// <summary>
        /// 拾取共享任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAPickupShareTask(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.Task a_Task = JsonConvert.DeserializeObject<SydeBex.BLL.OA.Task>(DataJson);
            // The share task to pick up is taken from the Task fields in the body, and the
            // ReturnCode is returned unchanged.
            ReturnCode result = a_Task.PickupShareTask();
            
            this.packresponse.Data = GetResponseData(result);
            Response = JsonConvert.SerializeObject(this.packresponse);        
        }

        /// <summary>
        /// 批量审批任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OATaskBatchApprove(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.Task a_Task = JsonConvert.DeserializeObject<SydeBex.BLL.OA.Task>(DataJson);
            // The tasks to approve come from the deserialized Task object; BatchApprove reports
            // one ReturnCode for the whole batch.
            ReturnCode result = a_Task.BatchApprove();

            this.packresponse.Data = GetResponseData(result);
            Response = JsonConvert.SerializeObject(this.packresponse);        
        }
        /// <summary>
        /// 设置所有的定时消息标记为已阅读
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OATimeMessageSetAllWake(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.TimeMessage a_TimeMessage = JsonConvert.DeserializeObject<SydeBex.BLL.OA.TimeMessage>(DataJson);
            // SetAllWake acts on the TimeMessage built from the body, and its ReturnCode is
            // returned unchanged.
            ReturnCode result = a_TimeMessage.SetAllWake();

            this.packresponse.Data = GetResponseData(result);

            Response = JsonConvert.SerializeObject(this.packresponse);
        }
        /// <summary>
        /// 清空收件箱消息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAEmailReadAll(long UserID, string DataJson, int specialPermission)
        {
            // The body is not deserialized; a new Email object is used, so ReadAll runs without
            // any request fields.
            SydeBex.BLL.OA.Email a_Email = new SydeBex.BLL.OA.Email();
            ReturnCode result = a_Email.ReadAll();
            this.packresponse.Data = GetResponseData(result);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 清空文件未读数量
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OADocumentReadAll(long UserID, string DataJson, int specialPermission)
        {
            // Same pattern with a new Document object (the variable keeps the name a_Email), and
            // DataJson is not read.
            SydeBex.BLL.OA.Document a_Email = new SydeBex.BLL.OA.Document();
            ReturnCode result = a_Email.ReadAll();
            this.packresponse.Data = GetResponseData(result);
            Response = JsonConvert.SerializeObject(this.packresponse);        
        }

        /// <summary>
        /// 清空新闻未读数量
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OANewsReadAll(long UserID, string DataJson, int specialPermission)
        {
            // News read state is cleared through a new MatterNewsRecord with no request fields.
            MatterNewsRecord a_Record = new MatterNewsRecord();
            ReturnCode result = a_Record.SetAllNewsRead();
            this.packresponse.Data = GetResponseData(result);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 新闻点击为已读取
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OANewsRead(long UserID, string DataJson, int specialPermission)
        {
            // The record to mark comes from the body; the result maps to 1 for a negative code and
            // 0 otherwise, as in the other read handlers.
            MatterNewsRecord a_Record = JsonConvert.DeserializeObject<MatterNewsRecord>(DataJson);
            ReturnCode result = a_Record.SetReadNews();

            ValueEntity<int> realResult = null;
            if (result.Code < 0)
            {
                realResult = new ValueEntity<int>(1);
                this.packresponse.Data.NWRespCode = result.Code.ToString();
                this.packresponse.Data.NWErrMsg = result.Summary;
            }
            else
            {
                realResult = new ValueEntity<int>(0);
            }
            this.packresponse.Data = GetResponseData<int>(realResult);

            Response = JsonConvert.SerializeObject(this.packresponse);        
        }

        /// <summary>
        /// 获取文件列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAGetDocumentList(long UserID, string DataJson, int specialPermission)
        {
            #region 加载缓存
            var cachestr = string.Empty;
            var csckey = "";
            MatterDetailListQueryE a_DetailObj = JsonConvert.DeserializeObject<MatterDetailListQueryE>(DataJson);
            if (CacheManage.isCacheEnabled)
            {
                // Null or empty keywords are turned into "" before keying, and ClassTypeID is part
                // of the key, so each document class gets its own entry under the PageDocuments
                // prefix, apart from the News entries.
                var keys = new string[] { SystemUsers.UserID.ToString(), a_DetailObj.PageSize.ToString(), a_DetailObj.CurrentPage.ToString(), string.IsNullOrEmpty(a_DetailObj.KeyWord) ? "" : a_DetailObj.KeyWord, a_DetailObj.QueryFlag.ToString(), a_DetailObj.ClassTypeID.ToString() };
                csckey = KeyRule.GenKey(SystemCacheKey.PageDocuments, keys);
                cachestr = CacheManage.GetStr(csckey);
                Response = HttpUtility.UrlDecode(cachestr, Encoding.UTF8);
            }
            #endregion
            // Rebuilt only when the cache step left Response null or empty, then stored
            // URL-encoded as in the news list handler.
            if (string.IsNullOrEmpty(Response))
            {
                MatterDocumentRecord documentRecord = new MatterDocumentRecord();
                documentRecord.Read();
                // ReadList here also takes ClassTypeID, which the email and message record calls
                // do not.
                documentRecord.ReadList(a_DetailObj.PageSize, a_DetailObj.CurrentPage, a_DetailObj.KeyWord, a_DetailObj.QueryFlag, a_DetailObj.ClassTypeID);
                packresponse.Data = GetResponseData(new List<MatterDocumentRecord>() { documentRecord });
                Response = JsonConvert.SerializeObject(this.packresponse);
                CacheManage.AddStr(csckey, HttpUtility.UrlEncode(Response, Encoding.UTF8));
            }
        }

        /// <summary>
        /// 获取代办的数据
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAGetMatterData(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.IndexMatter model = JsonConvert.DeserializeObject<SydeBex.BLL.OA.IndexMatter>(DataJson);
            // InitData fills the deserialized model in place, so any fields the client sent come
            // back in the one-element list together with the filled data.
            model.InitData();

            List<SydeBex.BLL.OA.IndexMatter> models = new List<BLL.OA.IndexMatter>();
            models.Add(model);
            this.packresponse.Data = GetResponseData(models);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取代办的数据
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAGetMatterDataForHX(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.IndexMatter model = JsonConvert.DeserializeObject<SydeBex.BLL.OA.IndexMatter>(DataJson);
            // Same as OAGetMatterData except that the model is filled with InitDataForHX.
            model.InitDataForHX();

            List<SydeBex.BLL.OA.IndexMatter> models = new List<BLL.OA.IndexMatter>();
            models.Add(model);
            this.packresponse.Data = GetResponseData(models);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取最近自己发布的图片信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void OAGetHomePicNews(long UserID, string DataJson, int specialPermission)
        {
            NewsAndNotice a_News = JsonConvert.DeserializeObject<NewsAndNotice>(DataJson);
            // The pictures come from GetMobileHomePicNews on the NewsAndNotice object built from
            // the body.
            List<NewsAndNoticeE> a_NewsList = a_News.GetMobileHomePicNews();
            this.packresponse.Data = GetResponseData(a_NewsList);
            this.Response = JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 开屏图片
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void GetStartPicture(long UserID, string DataJson, int specialPermission)
        {
            StartAppPictureRequest a_AppPicture = JsonConvert.DeserializeObject<StartAppPictureRequest>(DataJson);

            // 数据加工
            // 解决了IOS中不支持 yyyy-MM-dd HH:mm:ss.ffffff 格式的 DataTime，而导致的json转换异常
            var R_Response = new SydeBex.BLL.SystemBase.StartAppPicture();
            // The Category from the request selects which start pictures are returned.
            var R_List = R_Response.GetStartPicture(a_AppPicture.Category);
            this.packresponse.Data = GetResponseData(R_List);
            if (R_List.Count > 0)
            {
                long time;
                // Tick count of 1970-01-01, the base that Csharp2Json subtracts to get
                // milliseconds since that date.
                time = new DateTime(1970, 1, 1).Ticks;

                foreach (StartAppPictureE entity in R_List)
                {
                    // Each stored date string is parsed, turned to UTC and rewritten as
                    // \/Date(ms+0800)\/; for example a UTC time one day after the base gives
                    // \/Date(86400000+0800)\/. Both StartDate and EndDate must parse or
                    // DateTime.Parse throws.
                    entity.StartDate =
                        @"\/Date(" + Csharp2Json(DateTime.Parse(entity.StartDate).ToUniversalTime(), time) + "+0800)\\/";
                    entity.EndDate =
                        @"\/Date(" + Csharp2Json(DateTime.Parse(entity.EndDate).ToUniversalTime(), time) + "+0800)\\/";
                }
            }
            // Serialization escapes each backslash in the date strings, giving \\/; the Replace
            // turns every \\/ in the whole response back into \/, so clients read /Date(...)/. Any
            // other \\/ sequence in the response is changed the same way.
            Response = JsonConvert.SerializeObject(this.packresponse).Replace("\\\\/", "\\/");
        }

        /// <summary>
        /// JSON转换
        /// </summary>
        public static long Csharp2Json(DateTime date, long time)
        {
            // Ticks are 100-nanosecond units, so dividing the difference by 10000 gives
            // milliseconds; a difference of 864000000000 ticks (one day) returns 86400000.
            return Convert.ToInt64((date.Ticks - time) / 10000);
        }

        /// <summary>
        /// 获取服务报修服务列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void CRMServiceGetSRServiceList(long UserID, string DataJson, int specialPermission)
        {
             // The service list is read from the ServiceRepair business object built directly from
             // the body.
             SydeBex.BLL.CRM.ServiceManagement.ServiceRepair serviceRepairBLL = JsonConvert.DeserializeObject<SydeBex.BLL.CRM.ServiceManagement.ServiceRepair>(DataJson);

            NSList<SydeBex.Entity.CRM.ServiceManagement.ServiceRepairE> ServiceRepairEList = serviceRepairBLL.GetServices();
             this.packresponse.Data = GetResponseData(ServiceRepairEList);
            this.Response = JsonConvert.SerializeObject(this.packresponse);        
        }

        /// <summary>
        /// 获取分级服务报修服务列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void CRMServiceGetSRServiceListWithLevel(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair serviceRepairBLL = JsonConvert.DeserializeObject<SydeBex.BLL.CRM.ServiceManagement.ServiceRepair>(DataJson);

            // Same as CRMServiceGetSRServiceList but the list comes from GetServicesWithLevel.
            NSList<SydeBex.Entity.CRM.ServiceManagement.ServiceRepairE> ServiceRepairEList = serviceRepairBLL.GetServicesWithLevel();
            this.packresponse.Data = GetResponseData(ServiceRepairEList);
            this.Response = JsonConvert.SerializeObject(this.packresponse);
        }

        #region 企微服务小助手
        /// <summary>
        /// 获取投诉/维修工单列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void EldadexGetSRServiceList(long UserID, string DataJson, int specialPermission)
        {
            EldadexServiceList requestData = JsonConvert.DeserializeObject<EldadexServiceList>(DataJson);

            // The request body is a separate EldadexServiceList entity passed to a new
            // ServiceRepair, rather than being deserialized into the business object.
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair serviceRepairBLL = new BLL.CRM.ServiceManagement.ServiceRepair();

            List<EldadexServiceListE> ServiceRepairEList = serviceRepairBLL.EldadexGetServiceList(requestData);
            // The parsed request is also kept on packrequest.Data, in addition to the response
            // data set below.
            this.packrequest.Data = requestData;
            this.packresponse.Data = GetResponseData(ServiceRepairEList);
            this.Response = JsonConvert.SerializeObject(this.packresponse);
        }
        /// <summary>
        /// 获取投诉/维修工单详情
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void EldadexGetSRServiceDetail(long UserID, string DataJson, int specialPermission)
        {
            EldadexServiceID requestData = JsonConvert.DeserializeObject<EldadexServiceID>(DataJson);

            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair serviceRepairBLL = new BLL.CRM.ServiceManagement.ServiceRepair();

            // Only ServiceID from the body is used to read the detail, which comes back as a list.
            List<EldadexServiceRepairE> ServiceRepairEList = serviceRepairBLL.EldadexGetServiceDetail(requestData.ServiceID);
            this.packresponse.Data = GetResponseData(ServiceRepairEList);
            this.Response = JsonConvert.SerializeObject(this.packresponse);
        }
        #endregion
    }
}
