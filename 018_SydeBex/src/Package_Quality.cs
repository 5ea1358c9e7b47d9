/*
 * Quality-module request handlers on the partial Package class, covering check plans and tasks,
 * rectification and review records, check points, RFID points, mobile audits, large-screen
 * counters and survey plans. Each handler parses the DataJson text into a typed request and passes
 * it to a newly created business object such as QualityPlan, QualityTask, QualityPlanDetail or
 * QualityMobileAudit. It then writes the outcome back as JSON. Nothing is returned: output goes
 * through the shared packrequest, packresponse and Response members, so the caller must read
 * Response after each call, because the next handler run on the same Package instance overwrites
 * it. Query handlers give GetResponseData a result list, write handlers give it the ReturnCode
 * from the business call, and a few give both. Handlers typed to List<...> need a JSON array in
 * DataJson; the rest need a JSON object.
 */
using System.Collections.Generic;
using SydeBex.Entity;
using Obtelix.Core.DAL;
using COSystemLib.DataAccess;
using System.Transactions;
using Common.Log;
using COSystemLib.Base;
using Newtonsoft.Json;
using SydeBex.Entity.HumanResource;
using COSystemLib.Utility;
using SydeBex.Entity.Quality;
using SydeBex.BLL.Quality;
using SydeBex.BLL.Task;
using SydeBex.Entity.Task;

namespace SydeBex {
    public partial class Package {
        #region 质量模块

        /// <summary>
        /// 根据检查计划ID获取检查计划总览部分的信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityPlanHomePageGetInfo(long UserID, string DataJson, int specialPermission) {
            // If DataJson is malformed, DeserializeObject throws before Response is assigned, so
            // Response still holds whatever the previous handler on this instance left there. The
            // JSON literal null gives a null request, which goes on to the business call
            // unchanged.
            QualityTask_Request request = JsonConvert.DeserializeObject<QualityTask_Request>(DataJson);
            // The whole parsed request goes to GetQualityPlanHomePageInfo; nothing here checks or
            // narrows its fields first.
            List<QualityPlanHomePageInfoE> list = new QualityPlan().GetQualityPlanHomePageInfo(request);
            // The parsed request is kept in packrequest.Data so the call's input sits beside its
            // result on the shared members.
            packrequest.Data = request;
            // The list overload of GetResponseData is used because the home-page data arrives as a
            // list of QualityPlanHomePageInfoE rows.
            packresponse.Data = GetResponseData<QualityPlanHomePageInfoE>(list);
            // Response is serialized only after packresponse.Data is set, so anything written to
            // packresponse after this line would not reach the caller.
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 查询抽查任务需要下载的数量
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityTaskDownloadCount(long UserID, string DataJson, int specialPermission) {
            // The count and list handlers read the same QualityTaskE_DownRequest type, so one
            // request body can serve both.
            QualityTaskE_DownRequest request = JsonConvert.DeserializeObject<QualityTaskE_DownRequest>(DataJson);
            // The count arrives as a list of QualityTaskE_DownCount rows rather than one number,
            // and it is wrapped like any other query result.
            List<QualityTaskE_DownCount> list = new QualityTask().GetDownloadCount(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualityTaskE_DownCount>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 查询抽查任务需要下载的列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityTaskDownloadList(long UserID, string DataJson, int specialPermission) {
            QualityTaskE_DownRequest request = JsonConvert.DeserializeObject<QualityTaskE_DownRequest>(DataJson);
            // This gives full QualityTaskE rows, using the same request type that the count
            // handler reads.
            List<QualityTaskE> list = new QualityTask().GetDownloadList(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualityTaskE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 上传抽查任务检查结果
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityTaskDetailUpload(long UserID, string DataJson, int specialPermission) {
            // DataJson must be a JSON array here. A single object makes the list deserialization
            // throw, while [] gives an empty list that still reaches DetailUpload.
            List<QualityTaskDetailE_Save> request = JsonConvert.DeserializeObject<List<QualityTaskDetailE_Save>>(DataJson);
            // Only the ReturnCode from DetailUpload is reported; no uploaded rows are echoed back.
            ReturnCode code = new QualityTask().DetailUpload(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取检查点类型集合
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityTaskGetPointType(long UserID, string DataJson, int specialPermission) {
            // DataJson is not parsed, so any body gives the same point-type list from
            // GetPointType.
            List<CheckPointTypeE> list = new QualityTask().GetPointType();
            packresponse.Data = GetResponseData<CheckPointTypeE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 检查计划查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityTaskGetQuery(long UserID, string DataJson, int specialPermission) {
            // The task search goes through QualityPlan rather than QualityTask, though its rows
            // are QualityTaskE.
            QualityTask_Request request = JsonConvert.DeserializeObject<QualityTask_Request>(DataJson);
            List<QualityTaskE> list = new QualityPlan().GetQualityTaskByQuery(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualityTaskE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 检查明细查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityPlanDetailGetByTaskID(long UserID, string DataJson, int specialPermission) {
            // The whole QualityTask_Request goes to QualityPlanDetail.GetByQualityTaskID, and that
            // method decides which field selects the task.
            QualityTask_Request request = JsonConvert.DeserializeObject<QualityTask_Request>(DataJson);
            List<QualityPlanPointDetailE> list = new QualityPlanDetail().GetByQualityTaskID(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualityPlanPointDetailE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// （开工）
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityTaskBegin(long UserID, string DataJson, int specialPermission) {
            QualityTask_Request request = JsonConvert.DeserializeObject<QualityTask_Request>(DataJson);
            // Starting a task is a write, so QualityTaskBegin yields only a ReturnCode, which
            // GetResponseData wraps in the code-only overload.
            ReturnCode code = new QualityPlan().QualityTaskBegin(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 保存检查计划任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityTaskSave(long UserID, string DataJson, int specialPermission) {
            // The body is a batch: every QualityTaskE_Save item in the array goes to
            // QualityTask.Save in one call, and the single ReturnCode covers the whole batch.
            List<QualityTaskE_Save> request = JsonConvert.DeserializeObject<List<QualityTaskE_Save>>(DataJson);
            ReturnCode code = new QualityTask().Save(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 保存检查明细
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityTaskDetialSave(long UserID, string DataJson, int specialPermission) {
            // Detail saving takes QualityPlanDetailE_Save items through QualityTask.DetailSave.
            // That is a different item type from the QualityTaskDetailE_Save list read by
            // QualityTaskDetailUpload, so a payload built for one handler may not deserialize the
            // same way for the other.
            List<QualityPlanDetailE_Save> request = JsonConvert.DeserializeObject<List<QualityPlanDetailE_Save>>(DataJson);
            ReturnCode code = new QualityTask().DetailSave(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 整改单查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityReviseGetByTaskID(long UserID, string DataJson, int specialPermission) {
            // The rectification handlers that follow take a QualityTask_Request and route it to
            // QualityPlanDetail; this query produces QualityReviseE_ByTaskID rows.
            QualityTask_Request request = JsonConvert.DeserializeObject<QualityTask_Request>(DataJson);
            List<QualityReviseE_ByTaskID> list = new QualityPlanDetail().QualityReviseGetByTaskID(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualityReviseE_ByTaskID>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 整改完成
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityReviseSubmitByTaskID(long UserID, string DataJson, int specialPermission) {
            QualityTask_Request request = JsonConvert.DeserializeObject<QualityTask_Request>(DataJson);
            // Completing a rectification and starting one (below) use the same request type but
            // separate business methods, and each reports only a ReturnCode.
            ReturnCode code = new QualityPlanDetail().QualityReviseSubmitByTaskID(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 整改开工 
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityReviseBegin(long UserID, string DataJson, int specialPermission) {
            QualityTask_Request request = JsonConvert.DeserializeObject<QualityTask_Request>(DataJson);
            // Like the completion handler, this gives the whole request to QualityPlanDetail and
            // returns only its status code.
            ReturnCode code = new QualityPlanDetail().QualityReviseBegin(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 整改查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityReviseGetQuery(long UserID, string DataJson, int specialPermission) {
            QualityTask_Request request = JsonConvert.DeserializeObject<QualityTask_Request>(DataJson);
            // The general rectification search produces QualityReviseE rows, the same row type
            // that the review query below produces.
            List<QualityReviseE> list = new QualityPlanDetail().QualityReviseGetQuery(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualityReviseE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 保存整改单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityReviseSave(long UserID, string DataJson, int specialPermission) {
            // A JSON array is required, and all QualityReviseE_Save items go to QualityReviseSave
            // in a single call.
            List<QualityReviseE_Save> request = JsonConvert.DeserializeObject<List<QualityReviseE_Save>>(DataJson);
            ReturnCode code = new QualityPlanDetail().QualityReviseSave(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 复查单查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityReviewGetQuery(long UserID, string DataJson, int specialPermission) {
            QualityTask_Request request = JsonConvert.DeserializeObject<QualityTask_Request>(DataJson);
            // Review results share the QualityReviseE shape with rectification results, so a
            // client can read both lists with the same model.
            List<QualityReviseE> list = new QualityPlanDetail().QualityReviewGetQuery(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualityReviseE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 保存复查单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityReviewSave(long UserID, string DataJson, int specialPermission) {
            List<QualityReviewE_Save> request = JsonConvert.DeserializeObject<List<QualityReviewE_Save>>(DataJson);
            // Review saving takes an array of QualityReviewE_Save items and answers with a
            // ReturnCode only.
            ReturnCode code = new QualityPlanDetail().QualityReviewSave(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 检查点查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityPointGetQuery(long UserID, string DataJson, int specialPermission) {
            // Check-point search parses its own QualityPointE_Request type rather than the task
            // request used by most handlers here.
            QualityPointE_Request request = JsonConvert.DeserializeObject<QualityPointE_Request>(DataJson);
            List<QualityPointE> list = new QualityPlanDetail().QualityPointGetQuery(request);
            packrequest.Data = list;
            packresponse.Data = GetResponseData<QualityPointE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 新增检查点
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityPointAdd(long UserID, string DataJson, int specialPermission) {
            // Adding a point reads one QualityPointE_Add object, not an array, and yields a
            // ReturnCode.
            QualityPointE_Add request = JsonConvert.DeserializeObject<QualityPointE_Add>(DataJson);
            ReturnCode code = new QualityPlanDetail().QualityPointAdd(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 添加的检查点保存到检查明细表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityPlanAdd(long UserID, string DataJson, int specialPermission) {
            // The same QualityPointE_Add body as QualityPointAdd is read, but here the business
            // call returns the resulting detail rows as well as a status.
            QualityPointE_Add request = JsonConvert.DeserializeObject<QualityPointE_Add>(DataJson);
            // This ReturnCode is only a starting value. QualityPlanAdd must assign its out
            // parameter, so it is replaced whenever that call returns normally.
            ReturnCode code = new ReturnCode();
            List<QualityPlanPointDetailE> list = new QualityPlanDetail().QualityPlanAdd(request, out code);
            packrequest.Data = request;
            // The overload that takes both the list and the code is used, so the rows and the
            // status go into one response.
            packresponse.Data = GetResponseData<QualityPlanPointDetailE>(list, code);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 抽查任务报表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityTaskReport(long UserID, string DataJson, int specialPermission) {
            // The report and rank handlers both parse QualityTaskReport_Request, so one filter
            // body can be sent to either.
            QualityTaskReport_Request request = JsonConvert.DeserializeObject<QualityTaskReport_Request>(DataJson);
            List<QualityTaskReportE> list = new QualityPlan().QualityTaskReport(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualityTaskReportE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 排名
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityTaskRank(long UserID, string DataJson, int specialPermission) {
            QualityTaskReport_Request request = JsonConvert.DeserializeObject<QualityTaskReport_Request>(DataJson);
            // Ranking goes through QualityPlan.QualityTaskRank and produces QualityTaskRankE rows.
            List<QualityTaskRankE> list = new QualityPlan().QualityTaskRank(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualityTaskRankE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 理由与解决方案查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityReasonAndSolutionGetByQuery(long UserID, string DataJson, int specialPermission) {
            QualityPlanE_User request = JsonConvert.DeserializeObject<QualityPlanE_User>(DataJson);
            // QualityReasonAndSolutionGetByQuery takes no arguments, so the parsed
            // QualityPlanE_User only ends up in packrequest.Data and does not shape the list.
            List<QualityReasonAndSolutionE> list = new QualityPlan().QualityReasonAndSolutionGetByQuery();
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualityReasonAndSolutionE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 根据检查计划明细表ID进行删除操作
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualityPlanDetailDelete(long UserID, string DataJson, int specialPermission) {
            QualityTask_Request request = JsonConvert.DeserializeObject<QualityTask_Request>(DataJson);
            // Deletion hands the whole QualityTask_Request to QualityPlanDetailDelete, which picks
            // out the detail identifier, and reports only a ReturnCode.
            ReturnCode code = new QualityPlanDetail().QualityPlanDetailDelete(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// OA报修接口
        /// 根据网点和部品查询检查情况
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void OAGetQualityCheckCountForZA(long UserID, string DataJson, int specialPermission) {

            // The next lines dereference request.HouseID, so a JSON null body leaves request null
            // and throws NullReferenceException before Response is set.
            QualityPlanE_User request = JsonConvert.DeserializeObject<QualityPlanE_User>(DataJson);
            // This is a starting value that the out parameter of GetQualityCheckCount replaces
            // when the call returns normally.
            ReturnCode code = new ReturnCode();
            // Only HouseID from the request is used. The count comes back as the return value and
            // the status through the out parameter.
            int count = new QualityPlan().GetQualityCheckCount(request.HouseID, out code);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            // RecordCount is written after packresponse.Data is reassigned, so it lands on the
            // object GetResponseData returned. For example, a count of 3 appears as RecordCount 3
            // in Response.
            packresponse.Data.RecordCount = count;
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 分质量任务概览
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void Quality_Task_GetOverview(long UserID, string DataJson, int specialPermission) {
            TaskQuery_Requst request = JsonConvert.DeserializeObject<TaskQuery_Requst>(DataJson);
            // The caller's UserID is passed to GetOverview as well as the parsed TaskQuery_Requst.
            List<TaskOverviewE> list = new Quality_Task().GetOverview(request, UserID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<TaskOverviewE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 取质检RFID检查点列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void GetQualityPointRFIDList(long UserID, string DataJson, int specialPermission) {
            // The RFID list and set handlers both parse ParkingRFIDRequest; this one gives the
            // whole request to GeRFIDList.
            ParkingRFIDRequest request = JsonConvert.DeserializeObject<ParkingRFIDRequest>(DataJson);
            List<QualityPointE> list = new QualityPlanDetail().GeRFIDList(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualityPointE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 设置质检RFID检查点
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void SetQualityPointRFID(long UserID, string DataJson, int specialPermission) {
            ParkingRFIDRequest request = JsonConvert.DeserializeObject<ParkingRFIDRequest>(DataJson);
            // Only request.IDs reaches SetRFID, so a JSON null body makes this line throw before
            // Response is set.
            ReturnCode code = new QualityPlanDetail().SetRFID(request.IDs);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取移动端稽查首页
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void MobileAuditPage(long UserID, string DataJson, int specialPermission) {
            QualityMobileAudit_RequstE request = JsonConvert.DeserializeObject<QualityMobileAudit_RequstE>(DataJson);
            // A positive UserID from the caller takes priority; otherwise request.UserID is used.
            // For example, UserID 0 with request.UserID 15 resolves to 15, while UserID 8 resolves
            // to 8 whatever the body says. Because the conditional evaluates only the chosen
            // branch, request is dereferenced only when UserID is 0 or negative.
            long uID = UserID > 0 ? UserID : request.UserID;
            // Only the resolved ID reaches GetMobileAuditPage; no other request field is passed.
            List<MobileAuditPageViewE> list = new QualityMobileAudit().GetMobileAuditPage(uID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<MobileAuditPageViewE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据状态获取稽查列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void MobileAuditList(long UserID, string DataJson, int specialPermission) {
            QualityMobileAudit_RequstE request = JsonConvert.DeserializeObject<QualityMobileAudit_RequstE>(DataJson);
            // The audit list receives the whole request, unlike the page, detail and step
            // handlers, which each pass a single value.
            List<MobileAuditListE> list = new QualityMobileAudit().GetMobileAuditList(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<MobileAuditListE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 移动端批量稽查-创建稽查
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void MobileAuditAdd(long UserID, string DataJson, int specialPermission) {
            // Batch creation expects a JSON array of MobileAuditAddE items, all handled in one
            // MobileAuditAdd call.
            List<MobileAuditAddE> request = JsonConvert.DeserializeObject<List<MobileAuditAddE>>(DataJson);
            // uGid starts at 0 and is overwritten through the out parameter when MobileAuditAdd
            // returns normally.
            long uGid = 0;
            ReturnCode code = new QualityMobileAudit().MobileAuditAdd(request, out uGid);
            packrequest.Data = request;
            // The single generated ID is wrapped in a one-element list so it can go through the
            // list overload with the code. For example, a uGid of 42 gives a list holding one
            // IDEntity with ID 42.
            List<IDEntity> idlist = new List<IDEntity>();
            IDEntity idEntity = new IDEntity();
            idEntity.ID = uGid;
            idlist.Add(idEntity);
            // The IDEntity list is built whatever value code holds, so the response always carries
            // exactly one entry alongside the status.
            packresponse.Data = GetResponseData<IDEntity>(idlist, code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取移动端稽查详情
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void MobileAuditDetail(long UserID, string DataJson, int specialPermission) {
            QualityMobileAudit_RequstE request = JsonConvert.DeserializeObject<QualityMobileAudit_RequstE>(DataJson);
            // Only request.ID is passed, and the step handler below keys on the same field.
            List<MobileAuditDetailE> list = new QualityMobileAudit().GetMobileAuditDetail(request.ID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<MobileAuditDetailE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取移动端稽查步骤列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void MobileAuditStep(long UserID, string DataJson, int specialPermission) {
            QualityMobileAudit_RequstE request = JsonConvert.DeserializeObject<QualityMobileAudit_RequstE>(DataJson);
            // request.ID is the only input to GetMobileAuditStep, so other fields in the body have
            // no effect here.
            List<MobileAuditStepE> list = new QualityMobileAudit().GetMobileAuditStep(request.ID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<MobileAuditStepE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 移动端操作-延时完成任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void MobileAuditDelay(long UserID, string DataJson, int specialPermission) {
            MobileAuditOpetation_RequestE request = JsonConvert.DeserializeObject<MobileAuditOpetation_RequestE>(DataJson);
            // The delay, revise, approve and evaluate handlers parse MobileAuditOpetation_RequestE
            // and pass the caller's UserID as a second argument, so one body shape serves each
            // operation.
            ReturnCode code = new QualityMobileAudit().MobileAuditDelay(request, UserID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 移动端操作-整改任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void MobileAuditRevise(long UserID, string DataJson, int specialPermission) {
            MobileAuditOpetation_RequestE request = JsonConvert.DeserializeObject<MobileAuditOpetation_RequestE>(DataJson);
            // This follows the delay handler exactly; only the QualityMobileAudit method called
            // differs.
            ReturnCode code = new QualityMobileAudit().MobileAuditRevise(request, UserID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 移动端操作-同意整改任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void MobileAuditApprove(long UserID, string DataJson, int specialPermission) {
            MobileAuditOpetation_RequestE request = JsonConvert.DeserializeObject<MobileAuditOpetation_RequestE>(DataJson);
            // Approval follows the same request type and UserID pattern, and yields a ReturnCode
            // only.
            ReturnCode code = new QualityMobileAudit().MobileAuditApprove(request, UserID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 移动端操作-评价整改任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void MobileAuditEvaluate(long UserID, string DataJson, int specialPermission) {
            MobileAuditOpetation_RequestE request = JsonConvert.DeserializeObject<MobileAuditOpetation_RequestE>(DataJson);
            // Evaluation follows the same pattern, with the caller's UserID passed to
            // MobileAuditEvaluate.
            ReturnCode code = new QualityMobileAudit().MobileAuditEvaluate(request, UserID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 移动端操作-删除任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void MobileAuditDelete(long UserID, string DataJson, int specialPermission) {
            MobileAuditOpetation_DelRequestE request = JsonConvert.DeserializeObject<MobileAuditOpetation_DelRequestE>(DataJson);
            // Deletion parses MobileAuditOpetation_DelRequestE rather than the shared operation
            // type, and still passes the caller's UserID.
            ReturnCode code = new QualityMobileAudit().MobileAuditDelete(request, UserID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #region 大屏幕
        /// <summary>
        /// The large-screen handlers parse no request: each calls a QualityLargeScreen method with
        /// no arguments and sets only packresponse and Response.
        /// </summary>
        public void Quality_GetOnlineItemCount(long UserID, string DataJson, int specialPermission) {
            List<OnlineItemE> list = new QualityLargeScreen().GetOnlineItemCount();
            packresponse.Data = GetResponseData<OnlineItemE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// Task-finish figures use the OnlineItemE row type, the same as the online-item counter.
        /// </summary>
        public void Quality_GetTaskFinishCount(long UserID, string DataJson, int specialPermission) {
            List<OnlineItemE> list = new QualityLargeScreen().GetTaskFinishCount();
            packresponse.Data = GetResponseData<OnlineItemE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// The quality-indicator figures come back as QualityIndicatorE rows from a call that takes
        /// no arguments.
        /// </summary>
        public void Quality_GetQualityIndicatorCount(long UserID, string DataJson, int specialPermission) {
            List<QualityIndicatorE> list = new QualityLargeScreen().GetQualityIndicatorCount();
            packresponse.Data = GetResponseData<QualityIndicatorE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// Both city handlers produce QualityCityE rows from different QualityLargeScreen methods,
        /// so clients can parse the two lists alike.
        /// </summary>
        public void Quality_GetCityNoPassFinishCount(long UserID, string DataJson, int specialPermission) {
            List<QualityCityE> list = new QualityLargeScreen().GetCityNoPassFinishCount();
            packresponse.Data = GetResponseData<QualityCityE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// This shares its row type with the handler above; only the business method differs.
        /// </summary>
        public void Quality_GetCityPassCount(long UserID, string DataJson, int specialPermission) {
            List<QualityCityE> list = new QualityLargeScreen().GetCityPassCount();
            packresponse.Data = GetResponseData<QualityCityE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// Expired-task figures come back as TaskExpiredE rows, with no filter taken from the body.
        /// </summary>
        public void Quality_GetTaskExpiredCount(long UserID, string DataJson, int specialPermission) {
            List<TaskExpiredE> list = new QualityLargeScreen().GetTaskExpiredCount();
            packresponse.Data = GetResponseData<TaskExpiredE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// Major-task completion figures come back as MajorTaskFinishE rows, again with no filter
        /// taken from the body.
        /// </summary>
        public void Quality_GetMajorTaskFinishCount(long UserID, string DataJson, int specialPermission) {
            List<MajorTaskFinishE> list = new QualityLargeScreen().GetMajorTaskFinishCount();
            packresponse.Data = GetResponseData<MajorTaskFinishE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region 质量计划-评分
        /// <summary>
        /// 根据用户Id查询质量检查计划
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson">Request请求数据</param>
        /// <param name="specialPermission"></param>
        public void QualitySurveyPlan_GetByOpUserID(long UserID, string DataJson, int specialPermission) {
            QualitySurveyPlanE_GetPlan_Request request = JsonConvert.DeserializeObject<QualitySurveyPlanE_GetPlan_Request>(DataJson);
            // The caller's UserID goes to GetByOpUserID separately from the parsed request.
            List<QualitySurveyPlanE_GetPlan_Response> response = new QualitySurveyPlan().GetByOpUserID(request, UserID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualitySurveyPlanE_GetPlan_Response>(response);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// This reads one QualitySurveyPlanE_SaveObject, not an array, and passes UserID to
        /// ObjectInsertByOpUserID. Unlike the other write handlers, the insert returns a list, so
        /// the result goes through the list overload with no ReturnCode.
        /// </summary>
        public void QualitySurveyPlan_ObjectInsertByOpUserID( long UserID, string DataJson, int specialPermission ) {
            QualitySurveyPlanE_SaveObject request = JsonConvert.DeserializeObject<QualitySurveyPlanE_SaveObject>( DataJson );
            List<QualitySurveyPlanE_SaveObject_Response> response = new QualitySurveyPlan().ObjectInsertByOpUserID( request, UserID );
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualitySurveyPlanE_SaveObject_Response>( response );
            Response = JsonConvert.SerializeObject( packresponse );
        }
        #endregion
        #endregion
    }
}
