using System.Collections.Generic;

namespace SydeBex
{
    public partial class Package
    {
        #region 质检农呢相关


        #region To_PhoneObteLix 安卓接口

        #region 下载质检计划任务
        /// <summary>
        /// 下载质检计划任务
        /// </summary>
        public void QualityTaskDownloadList(long UserID, string DataJson, int specialPermission)
        {
            // Json.NET throws on malformed JSON. With no catch here, the exception leaves
            // packrequest, packresponse and Response exactly as the previous handler on this
            // instance left them.
            Entity.Quality.QualityTaskE_DownRequest model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityTaskE_DownRequest>(DataJson);

            // A new BLL.Quality.QualityTask is created for this call, so this handler carries no
            // BLL state from one request to the next.
            List<Entity.Quality.QualityTaskE> list = new BLL.Quality.QualityTask().GetDownloadList(model);

            // This is assigned only after GetDownloadList returns. If the query throws,
            // packrequest.Data still holds the previous call's request.
            packrequest.Data = model;
            // The generic overload wraps a list result. It must be stored in packresponse.Data
            // before the next line serializes the whole packresponse, or the JSON would carry the
            // old data.
            packresponse.Data = GetResponseData<Entity.Quality.QualityTaskE>(list);
            // The method is void, so this string is its only output. The dispatcher has to read
            // Response after the call.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 上传检查记录
        /// <summary>
        /// 上传检查记录
        /// </summary>
        public void QualityTaskDetailUpload(long UserID, string DataJson, int specialPermission)
        {
            // The body must be a JSON array. A single JSON object cannot be deserialized into
            // List<QualityTaskDetailE_Save>, and Json.NET throws instead of wrapping it. An empty
            // array "[]" gives an empty list, which is passed on unchanged.
            List<Entity.Quality.QualityTaskDetailE_Save> model = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Entity.Quality.QualityTaskDetailE_Save>>(DataJson);


            // DetailUpload returns a ReturnCode and no rows, so the response is built with the
            // non-generic GetResponseData overload below.
            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityTask().DetailUpload(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 获取检查点类型列表
        /// <summary>
        /// 获取检查点类型列表
        /// </summary>
        public void QualityTaskGetPointType(long UserID, string DataJson, int specialPermission)
        {
            // DataJson is never parsed here and packrequest.Data is not assigned. The request side
            // of the package keeps whatever an earlier handler on this instance stored, and the
            // point-type list is the same for any body.
            List<Entity.Quality.CheckPointTypeE> list = new BLL.Quality.QualityTask().GetPointType();

            packresponse.Data = GetResponseData<Entity.Quality.CheckPointTypeE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 质检专员端
        #region 获取添加任务的查询结果
        /// <summary>
        /// 获取添加任务的查询结果
        /// </summary>
        public void QualityTaskGetQuery(long UserID, string DataJson, int specialPermission)
        {
            // QualityTask_Request is shared by the task query, plan-detail lookup, task begin, the
            // revise handlers and check-point delete. Which of its fields matter is decided inside
            // each BLL method, not here.
            Entity.Quality.QualityTask_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityTask_Request>(DataJson);

            // This query goes through BLL.Quality.QualityPlan, not QualityTask. It still returns
            // QualityTaskE rows, the same element type as QualityTaskDownloadList, so clients can
            // share one row model.
            List<Entity.Quality.QualityTaskE> list = new BLL.Quality.QualityPlan().GetQualityTaskByQuery(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.QualityTaskE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion


        #region 计划详细通过计划任务ID获取
        /// <summary>
        /// 计划详细通过计划任务ID获取
        /// </summary>
        public void QualityPlanDetailGetByTaskID(long UserID, string DataJson, int specialPermission)
        {
            // The request type matches QualityTaskGetQuery, but the lookup runs through
            // QualityPlanDetail and returns point-level rows (QualityPlanPointDetailE) instead of
            // task rows.
            Entity.Quality.QualityTask_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityTask_Request>(DataJson);

            List<Entity.Quality.QualityPlanPointDetailE> list = new BLL.Quality.QualityPlanDetail().GetByQualityTaskID(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.QualityPlanPointDetailE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 任务开始
        /// <summary>
        /// 任务开始
        /// </summary>
        public void QualityTaskBegin(long UserID, string DataJson, int specialPermission)
        {
            // This changes state instead of querying. Its only outcome is the ReturnCode, so the
            // response carries no data list, just the status that GetResponseData builds from res.
            Entity.Quality.QualityTask_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityTask_Request>(DataJson);

            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityPlan().QualityTaskBegin(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 保存任务提交
        /// <summary>
        /// 保存任务提交
        /// </summary>
        public void QualityTaskSave(long UserID, string DataJson, int specialPermission)
        {
            // The body must be a JSON array of QualityTaskE_Save. The next handler also uses
            // BLL.Quality.QualityTask but expects QualityPlanDetailE_Save elements, so a client
            // must match the element shape to the handler it calls.
            List<Entity.Quality.QualityTaskE_Save> model = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Entity.Quality.QualityTaskE_Save>>(DataJson);


            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityTask().Save(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 计划详情保存
        /// <summary>
        /// 计划详情保存
        /// </summary>
        public void QualityTaskDetialSave(long UserID, string DataJson, int specialPermission)
        {
            List<Entity.Quality.QualityPlanDetailE_Save> model = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Entity.Quality.QualityPlanDetailE_Save>>(DataJson);


            // DetailSave and Save are separate BLL entry points. This handler does not call Save
            // first, so saving a task and saving its plan details take two requests.
            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityTask().DetailSave(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 整改人员
        #region 通过质检计划ID（计划编号）查取问题信息
        /// <summary>
        /// 通过质检计划ID（计划编号）查取问题信息
        /// </summary>
        public void QualityReviseGetByTaskID(long UserID, string DataJson, int specialPermission)
        {
            // This revise-side lookup returns QualityReviseE_ByTaskID rows. That element type
            // differs from the QualityReviseE rows of QualityReviseGetQuery, so the two endpoints'
            // responses are not interchangeable.
            Entity.Quality.QualityTask_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityTask_Request>(DataJson);

            List<Entity.Quality.QualityReviseE_ByTaskID> list = new BLL.Quality.QualityPlanDetail().QualityReviseGetByTaskID(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.QualityReviseE_ByTaskID>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 提交复查
        /// <summary>
        /// 提交复查
        /// </summary>
        public void QualityReviseSubmitByTaskID(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.QualityTask_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityTask_Request>(DataJson);

            // Submitting for re-check takes the same request shape as the task lookups. Only the
            // BLL method differs between this handler and QualityReviseBegin below.
            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityPlanDetail().QualityReviseSubmitByTaskID(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 保存并开始复查
        /// <summary>
        /// 保存并开始复查
        /// </summary>
        public void QualityReviseBegin(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.QualityTask_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityTask_Request>(DataJson);

            // Same input as the submit handler above, but it calls QualityReviseBegin. The result
            // is reported only through the ReturnCode.
            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityPlanDetail().QualityReviseBegin(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion


        #region 通过查询条件获取质检计划
        /// <summary>
        /// 通过查询条件获取质检计划
        /// </summary>
        /// <param name="UserID">user主键</param>
        /// <param name="DataJson">查询条件</param>default:0待查检阶段
        public void QualityReviseGetQuery(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.QualityTask_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityTask_Request>(DataJson);


            // QualityReviseGetQuery and QualityReviewGetQuery parse the same request type and both
            // return QualityReviseE rows. Which BLL method is chosen is the only thing that
            // separates the rectification list from the review list.
            List<Entity.Quality.QualityReviseE> list = new BLL.Quality.QualityPlanDetail().QualityReviseGetQuery(model);


            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.QualityReviseE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 整改问题保存
        #region 问题保存
        /// <summary>
        /// 问题保存
        /// </summary>
        public void QualityReviseSave(long UserID, string DataJson, int specialPermission)
        {
            // Batch save: the body is an array of QualityReviseE_Save, and the whole list goes to
            // one BLL call that returns a single ReturnCode. Per-item outcomes are not reported
            // separately.
            List<Entity.Quality.QualityReviseE_Save> model = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Entity.Quality.QualityReviseE_Save>>(DataJson);


            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityPlanDetail().QualityReviseSave(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion
        #endregion

        #region 任务审批
        #region 通过查询条件获取质检计划
        /// <summary>
        /// 通过查询条件获取质检计划
        /// </summary>
        /// <param name="UserID">user主键</param>
        /// <param name="DataJson">查询条件</param>default:0待查检阶段
        public void QualityReviewGetQuery(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.QualityTask_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityTask_Request>(DataJson);


            // The query parsing matches QualityReviseGetQuery, but it routes to
            // QualityReviewGetQuery on QualityPlanDetail. The element type stays QualityReviseE.
            List<Entity.Quality.QualityReviseE> list = new BLL.Quality.QualityPlanDetail().QualityReviewGetQuery(model);


            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.QualityReviseE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 问题保存
        /// <summary>
        /// 问题保存
        /// </summary>
        public void QualityReviewSave(long UserID, string DataJson, int specialPermission)
        {
            // This mirrors QualityReviseSave with QualityReviewE_Save elements. A body built for
            // the revise save will not match this element type field for field.
            List<Entity.Quality.QualityReviewE_Save> model = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Entity.Quality.QualityReviewE_Save>>(DataJson);


            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityPlanDetail().QualityReviewSave(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 检查点管理
        #region 检查点查询
        /// <summary>
        /// 检查点查询
        /// </summary>
        public void QualityPointGetQuery(long UserID, string DataJson, int specialPermission)
        {
            // Check-point queries use their own QualityPointE_Request, not the task request shared
            // by the handlers above.
            Entity.Quality.QualityPointE_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityPointE_Request>(DataJson);

            List<Entity.Quality.QualityPointE> list = new BLL.Quality.QualityPlanDetail().QualityPointGetQuery(model);


            // Here packrequest.Data receives the returned list, not the parsed model. The request
            // side of the package therefore carries the found points instead of the query
            // conditions.
            packrequest.Data = list;
            packresponse.Data = GetResponseData<Entity.Quality.QualityPointE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 添加检查点
        /// <summary>
        /// 添加检查点
        /// </summary>
        public void QualityPointAdd(long UserID, string DataJson, int specialPermission)
        {
            // Adding a single check point parses one QualityPointE_Add object. QualityPlanAdd
            // below parses the same type but asks for a list back.
            Entity.Quality.QualityPointE_Add model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityPointE_Add>(DataJson);

            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityPlanDetail().QualityPointAdd(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 新建检查任务
        /// <summary>
        /// 新建检查任务
        /// </summary>
        public void QualityPlanAdd(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.QualityPointE_Add model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityPointE_Add>(DataJson);

            // ret is passed as an out argument, so QualityPlanAdd has to assign it before
            // returning. This initial instance is replaced before it is read.
            COSystemLib.Base.ReturnCode ret = new COSystemLib.Base.ReturnCode();
            // Creating a task returns the resulting point details and a status together: the list
            // comes back as the return value and the status through ret.
            List<Entity.Quality.QualityPlanPointDetailE> list = new BLL.Quality.QualityPlanDetail().QualityPlanAdd(model, out ret);

            packrequest.Data = model;
            // The two-argument overload puts both the created detail list and the ReturnCode into
            // one response, so the client gets the rows and the outcome in one reply.
            packresponse.Data = GetResponseData<Entity.Quality.QualityPlanPointDetailE>(list, ret);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 质检数据统计
        /// <summary>
        /// 各城市公司数据统计
        /// </summary>
        public void QualityTaskReport(long UserID, string DataJson, int specialPermission)
        {
            // The statistics request type is shared with QualityTaskRank below. The report
            // produces QualityTaskReportE rows, the rank produces QualityTaskRankE rows.
            Entity.Quality.QualityTaskReport_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityTaskReport_Request>(DataJson);

            List<Entity.Quality.QualityTaskReportE> list = new BLL.Quality.QualityPlan().QualityTaskReport(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.QualityTaskReportE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 质检计划排名统计
        /// <summary>
        /// 质检计划排名统计
        /// </summary>
        public void QualityTaskRank(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.QualityTaskReport_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityTaskReport_Request>(DataJson);

            // Same input as the report handler, routed to QualityPlan.QualityTaskRank. A client
            // can send one filter body to both endpoints.
            List<Entity.Quality.QualityTaskRankE> list = new BLL.Quality.QualityPlan().QualityTaskRank(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.QualityTaskRankE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 整改原因与方向
        #region 通过查询条件获取质检计划
        /// <summary>
        /// 通过查询条件获取质检计划
        /// </summary>
        /// <param name="UserID">user主键</param>
        /// <param name="DataJson">查询条件</param>default:0待查检阶段
        public void QualityReasonAndSolutionGetByQuery(long UserID, string DataJson, int specialPermission)
        {
            // The parsed QualityPlanE_User is only recorded in packrequest.
            // QualityReasonAndSolutionGetByQuery takes no arguments, so the returned list does not
            // depend on anything in DataJson.
            Entity.Quality.QualityPlanE_User model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityPlanE_User>(DataJson);


            List<Entity.Quality.QualityReasonAndSolutionE> list = new BLL.Quality.QualityPlan().QualityReasonAndSolutionGetByQuery();


            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.QualityReasonAndSolutionE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 删除检查点
        /// <summary>
        /// 删除检查点
        /// </summary>
        public void QualityPlanDetailDelete(long UserID, string DataJson, int specialPermission)
        {
            // Deleting a check point uses the generic task request and QualityPlanDetail. The
            // outcome is only the ReturnCode.
            Entity.Quality.QualityTask_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityTask_Request>(DataJson);

            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityPlanDetail().QualityPlanDetailDelete(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region OA电脑端质检统计
        /// <summary>
        /// OA电脑端质检统计
        /// </summary>
        public void OAGetQualityCheckCountForZA(long UserID, string DataJson, int specialPermission)
        {
            // The body must be a JSON object. Json.NET turns the literal "null" into a null model,
            // and model.HouseID on the next call would then throw NullReferenceException.
            Entity.Quality.QualityPlanE_User model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityPlanE_User>(DataJson);

            COSystemLib.Base.ReturnCode res = new COSystemLib.Base.ReturnCode();
            // Only HouseID reaches the BLL. The count comes back as the return value and the
            // status through the out argument res, which replaces the instance created above.
            int count = new BLL.Quality.QualityPlan().GetQualityCheckCount(model.HouseID, out res);


            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            // This must follow GetResponseData, because that assignment replaces
            // packresponse.Data. Set earlier, the count would be lost. For example, a count of 5
            // gives a response whose RecordCount is 5 next to the status from res.
            packresponse.Data.RecordCount = count;
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion


        #region 获取质检任务统计
        /// <summary>
        /// 获取质检任务统计
        /// </summary>
        public void Quality_Task_GetOverview(long UserID, string DataJson, int specialPermission)
        {
            // This handler reads a request type from Entity.Task and calls BLL.Task.Quality_Task,
            // not the Quality namespace used elsewhere in this file.
            Entity.Task.TaskQuery_Requst model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Task.TaskQuery_Requst>(DataJson);

            // The UserID parameter is passed to GetOverview separately from the body, so the
            // overview is computed with the method's UserID and not any id inside DataJson.
            List<Entity.Task.TaskOverviewE> list = new BLL.Task.Quality_Task().GetOverview(model, UserID);

            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Task.TaskOverviewE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 质检巡检RFID设置接口
        #region 根据查询条件获取RFID列表
        /// <summary>
        /// 根据查询条件获取RFID列表
        /// </summary>
        public void GetQualityPointRFIDList(long UserID, string DataJson, int specialPermission)
        {
            // RFID handlers reuse Entity.ParkingRFIDRequest. The listed rows are QualityPointE,
            // the same type QualityPointGetQuery returns.
            Entity.ParkingRFIDRequest model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.ParkingRFIDRequest>(DataJson);

            // The whole request is handed to GeRFIDList (name as it stands). Filtering happens in
            // the BLL.
            List<Entity.Quality.QualityPointE> list = new BLL.Quality.QualityPlanDetail().GeRFIDList(model);
            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.QualityPointE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 批量设置RFID
        /// <summary>
        /// 设置RFID
        /// </summary>
        public void SetQualityPointRFID(long UserID, string DataJson, int specialPermission)
        {
            Entity.ParkingRFIDRequest model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.ParkingRFIDRequest>(DataJson);

            // Only model.IDs reaches SetRFID, so the batch is whatever that collection holds. A
            // "null" body would make model null and throw here.
            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityPlanDetail().SetRFID(model.IDs);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 手机端功能
        #region 审批页面信息获取
        /// <summary>
        /// 审批页面信息获取
        /// </summary>
        public void MobileAuditPage(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.QualityMobileAudit_RequstE model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityMobileAudit_RequstE>(DataJson);

            //兼容老版本的UserID
            var id = UserID > 0 ? UserID : model.UserID;

            // The conditional evaluates only the chosen branch. With UserID 0 and model.UserID 42
            // the page is built for 42. With UserID 7 it uses 7 and never reads model, so a null
            // model only fails when UserID is 0 or negative.
            List<Entity.Quality.MobileAuditPageViewE> list = new BLL.Quality.QualityMobileAudit().GetMobileAuditPage(id);

            packrequest.Data = model;
            packresponse.Data =GetResponseData<Entity.Quality.MobileAuditPageViewE>(list);
            Response= Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region 个人待办获取
        /// <summary>
        /// 个人待办获取
        /// </summary>
        public void MobileAuditList(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.QualityMobileAudit_RequstE model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityMobileAudit_RequstE>(DataJson);

            // The to-do list gets the whole request model, while the page, detail and step
            // handlers pass a single id.
            List<Entity.Quality.MobileAuditListE> list = new BLL.Quality.QualityMobileAudit().GetMobileAuditList(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.MobileAuditListE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region 申请
        /// <summary>
        /// 申请
        /// </summary>
        public void MobileAuditAdd(long UserID, string DataJson, int specialPermission)
        {
            // The body is an array of MobileAuditAddE. The whole batch goes to one MobileAuditAdd
            // call and produces one auditID.
            List<Entity.Quality.MobileAuditAddE> model = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Entity.Quality.MobileAuditAddE>>(DataJson);

            long auditID = 0;

            // auditID is filled through the out parameter. No branch checks ret before the id is
            // returned, so the client receives the id together with whatever status ret reports.
            var ret = new BLL.Quality.QualityMobileAudit().MobileAuditAdd(model, out auditID);

            packrequest.Data = model;

            // The id is wrapped in a one-element List<IDEntity> so it can go through the
            // list-plus-ReturnCode overload also used by QualityPlanAdd. For example, auditID 17
            // yields a data list with a single entry whose ID is 17.
            List<IDEntity> data = new List<IDEntity>();
            IDEntity va = new IDEntity();
            va.ID = auditID;
            data.Add(va);

            packresponse.Data =GetResponseData<IDEntity>(data, ret);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region 申请详情
        /// <summary>
        /// 申请详情
        /// </summary>
        public void MobileAuditDetail(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.QualityMobileAudit_RequstE model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityMobileAudit_RequstE>(DataJson);


            // Only model.ID is used. Any other fields in the body are kept in packrequest but have
            // no effect on the detail lookup.
            List<Entity.Quality.MobileAuditDetailE> list = new BLL.Quality.QualityMobileAudit().GetMobileAuditDetail(model.ID);

            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.MobileAuditDetailE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region 申请步骤
        /// <summary>
        /// 申请步骤
        /// </summary>
        public void MobileAuditStep(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.QualityMobileAudit_RequstE model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualityMobileAudit_RequstE>(DataJson);
            // Like the detail handler, only model.ID reaches the BLL. Here the result is the
            // audit's step list.
            List<Entity.Quality.MobileAuditStepE> list = new BLL.Quality.QualityMobileAudit().GetMobileAuditStep(model.ID);

            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.MobileAuditStepE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion
        #region 延期
        /// <summary>
        /// 延期
        /// </summary>
        public void MobileAuditDelay(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.MobileAuditOpetation_RequestE model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.MobileAuditOpetation_RequestE>(DataJson);

            // Delay, return, approve and evaluate all parse MobileAuditOpetation_RequestE and also
            // pass the UserID parameter to the BLL. Each reports only a ReturnCode.
            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityMobileAudit().MobileAuditDelay(model, UserID);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 退回

        /// <summary>
        /// 退回
        /// </summary>
        public void MobileAuditRevise(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.MobileAuditOpetation_RequestE model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.MobileAuditOpetation_RequestE>(DataJson);

            // Same request shape as the delay handler. Only the BLL method differs
            // (MobileAuditRevise).
            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityMobileAudit().MobileAuditRevise(model, UserID);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 通过
        /// <summary>
        /// 通过
        /// </summary>
        public void MobileAuditApprove(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.MobileAuditOpetation_RequestE model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.MobileAuditOpetation_RequestE>(DataJson);

            // Approval follows the same flow with MobileAuditApprove. The outcome is the
            // ReturnCode alone.
            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityMobileAudit().MobileAuditApprove(model, UserID);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 评价
        /// <summary>
        /// 评价
        /// </summary>
        public void MobileAuditEvaluate(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.MobileAuditOpetation_RequestE model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.MobileAuditOpetation_RequestE>(DataJson);

            // Evaluation follows the same flow with MobileAuditEvaluate and passes UserID
            // alongside the model.
            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityMobileAudit().MobileAuditEvaluate(model, UserID);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 删除申请
        /// <summary>
        /// 删除申请
        /// </summary>
        public void MobileAuditDelete(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.MobileAuditOpetation_DelRequestE model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.MobileAuditOpetation_DelRequestE>(DataJson);

            // Deletion has its own request type, MobileAuditOpetation_DelRequestE, so its body
            // shape differs from the other audit operations even though UserID is passed the same
            // way.
            COSystemLib.Base.ReturnCode res = new BLL.Quality.QualityMobileAudit().MobileAuditDelete(model, UserID);

            packrequest.Data = model;
            packresponse.Data = GetResponseData(res);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 质检数据大屏
        /// <summary>
        /// 质检线上工单情况
        /// </summary>
        public void Quality_GetOnlineItemCount(long UserID, string DataJson, int specialPermission)
        {
            // The large-screen handlers read no input: DataJson is not parsed, packrequest.Data is
            // not set, and each BLL method takes no arguments. Their results are the same for any
            // body.
            List<Entity.Quality.OnlineItemE> model = new BLL.Quality.QualityLargeScreen().GetOnlineItemCount();

            packresponse.Data = GetResponseData<Entity.Quality.OnlineItemE>(model);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 日检任务按期执行数
        /// </summary>
        public void Quality_GetTaskFinishCount(long UserID, string DataJson, int specialPermission)
        {
            // The on-time daily task counts reuse OnlineItemE, the same element type as the online
            // work-order counts above.
            List<Entity.Quality.OnlineItemE> list = new BLL.Quality.QualityLargeScreen().GetTaskFinishCount();

            packresponse.Data =GetResponseData<Entity.Quality.OnlineItemE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取质检指标统计
        /// </summary>
        public void Quality_GetQualityIndicatorCount(long UserID, string DataJson, int specialPermission)
        {
            // The indicator statistics come from a fresh QualityLargeScreen and return
            // QualityIndicatorE rows.
            List<Entity.Quality.QualityIndicatorE> list = new BLL.Quality.QualityLargeScreen().GetQualityIndicatorCount();

            packresponse.Data =GetResponseData<Entity.Quality.QualityIndicatorE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 非达标工单关闭率统计
        /// </summary>
        public void Quality_GetCityNoPassFinishCount(long UserID, string DataJson, int specialPermission)
        {
            // The closure rate for failed work orders is returned as QualityCityE rows, the type
            // shared with the best-company statistics below.
            List<Entity.Quality.QualityCityE> list = new BLL.Quality.QualityLargeScreen().GetCityNoPassFinishCount();

            packresponse.Data =GetResponseData<Entity.Quality.QualityCityE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 最佳日检公司统计
        /// </summary>
        public void Quality_GetCityPassCount(long UserID, string DataJson, int specialPermission)
        {
            // Same QualityCityE element type as the closure-rate handler, so one client model can
            // render both.
            List<Entity.Quality.QualityCityE> list = new BLL.Quality.QualityLargeScreen().GetCityPassCount();

            packresponse.Data = GetResponseData<Entity.Quality.QualityCityE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 管理项目任务逾期统计
        /// </summary>
        public void Quality_GetTaskExpiredCount(long UserID, string DataJson, int specialPermission)
        {
            // The overdue-task statistics return TaskExpiredE rows. Like the other large-screen
            // calls, the body has no effect on them.
            List<Entity.Quality.TaskExpiredE> list = new BLL.Quality.QualityLargeScreen().GetTaskExpiredCount();

            packresponse.Data =GetResponseData<Entity.Quality.TaskExpiredE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 重点任务关闭统计
        /// </summary>
        public void Quality_GetMajorTaskFinishCount(long UserID, string DataJson, int specialPermission)
        {
            // Key-task closure statistics are the last large-screen handler and follow the same
            // no-input path.
            List<Entity.Quality.MajorTaskFinishE> list = new BLL.Quality.QualityLargeScreen().GetMajorTaskFinishCount();

            packresponse.Data =GetResponseData<Entity.Quality.MajorTaskFinishE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 满意度调查方案配置
        #region 获取满意度调查方案配置

        /// <summary>
        /// QualitySurveyPlan_GetByOpUserID
        /// </summary>
        /// <param name="UserID">当前操作人</param>
        /// <param name="DataJson">参数集</param>
        /// <param name="specialPermission">是否有特殊权限</param>
        public void QualitySurveyPlan_GetByOpUserID(long UserID, string DataJson, int specialPermission)
        {
            // The survey plan lookup gets both the parsed request and the UserID parameter, so the
            // caller's identity comes from the method argument, not from DataJson.
            Entity.Quality.QualitySurveyPlanE_GetPlan_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualitySurveyPlanE_GetPlan_Request>(DataJson);

            List<Entity.Quality.QualitySurveyPlanE_GetPlan_Response> list = new BLL.Quality.QualitySurveyPlan().GetByOpUserID(model, UserID);


            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.QualitySurveyPlanE_GetPlan_Response>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 保存调查方案

        /// <summary>
        /// QualitySurveyPlan_ObjectInsertByOpUserID
        /// </summary>
        /// <param name="UserID">当前操作人</param>
        /// <param name="DataJson">参数集</param>
        /// <param name="specialPermission">是否有特殊权限</param>
        public void QualitySurveyPlan_ObjectInsertByOpUserID(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.QualitySurveyPlanE_SaveObject model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualitySurveyPlanE_SaveObject>(DataJson);

            // Inserting a plan returns a list of response entities instead of a ReturnCode, so the
            // outcome goes back through the generic list path.
            List<Entity.Quality.QualitySurveyPlanE_SaveObject_Response> list = new BLL.Quality.QualitySurveyPlan().ObjectInsertByOpUserID(model, UserID);

            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.QualitySurveyPlanE_SaveObject_Response>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 获取满意度调查方案列表
        /// <summary>
        /// QualitySurveyPlan_QueryList
        /// </summary>
        /// <param name="UserID">当前操作人</param>
        /// <param name="DataJson">参数集</param>
        /// <param name="specialPermission">是否有特殊权限</param>
        public void QualitySurveyPlan_QueryList(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.QualitySurveyPlanE_Query_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualitySurveyPlanE_Query_Request>(DataJson);

            // RecordCount is filled by QueryList through the out argument. It comes back
            // separately from the returned list.
            int RecordCount = 0;
            List<Entity.Quality.QualitySurveyPlanE_QueryList_Response> list = new BLL.Quality.QualitySurveyPlan().QueryList(model, UserID, out RecordCount);

            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.QualitySurveyPlanE_QueryList_Response>(list);
            // As in the OA count handler, this must come after GetResponseData has replaced
            // packresponse.Data. Assigned earlier, it would be discarded.
            packresponse.Data.RecordCount = RecordCount;
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 获取满意度调查方案Question内容
        /// <summary>
        /// QualitySurveyPlan_GetQuestionByID
        /// </summary>
        /// <param name="UserID">当前操作人</param>
        /// <param name="DataJson">参数集</param>
        /// <param name="specialPermission">是否有特殊权限</param>
        public void QualitySurveyPlan_GetQuestionByID(long UserID, string DataJson, int specialPermission)
        {
            Entity.Quality.QualitySurveyPlanE_Result_Request model = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Quality.QualitySurveyPlanE_Result_Request>(DataJson);

            // Question content is fetched with the parsed model alone. UserID is not passed on
            // here, unlike the other survey plan handlers.
            List<Entity.Quality.QualitySurveyPlanE_Result_Response> list = new BLL.Quality.QualitySurveyPlan().GetQuestion(model);

            packrequest.Data = model;
            packresponse.Data = GetResponseData<Entity.Quality.QualitySurveyPlanE_Result_Response>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion
        #endregion
    }
}
