/*
 * Exposes quality-inspection operations as request handlers that all share one shape. Each handler
 * parses the DataJson payload with Newtonsoft.Json into a request entity or list, passes it to a
 * business object created fresh for that call (Quality_Task, QualityRecord, QualityRecordDetail,
 * QualityReCheck, QualityReCheckDetail, QualityPlan or QualityTask), and stores the outcome in
 * members shared across the partial class. packrequest.Data receives the parsed input in every
 * handler but the department lookup, and packresponse.Data receives a wrapper built by a
 * GetResponseData overload from a returned list, a ReturnCode, or both. Every handler ends by
 * serializing packresponse into Response. Some handlers hand the UserID argument to the business
 * call, while the rest act only on what the payload itself carries.
 */
using COSystemLib.Base;
using SydeBex;
using SydeBex.BLL.Quality;
using SydeBex.BLL.Task;
using SydeBex.Entity.Quality;
using SydeBex.Entity.System;
using SydeBex.Entity.Task;
using System.Collections.Generic;

namespace SydeBex
{
    public partial class Package
    {
        #region 质量检查任务
        /// <summary>
        /// 获取质量检查任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void Quality_Task_GetByID(long UserID, string DataJson, int specialPermission)
        {
            // If DataJson is the JSON literal null, DeserializeObject returns null and reading
            // Entity.ID on the next line throws NullReferenceException. Malformed JSON throws a
            // JsonException from this call. In both cases Response is not assigned by this
            // handler.
            IDEntity Entity = Newtonsoft.Json.JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // Only the numeric ID is handed to the business layer, yet the result is a List of
            // TaskE; whatever list comes back, including an empty one, is wrapped below without a
            // check.
            List<TaskE> list = new Quality_Task().GetByID(Entity.ID);
            // The request and response members are filled before Response is serialized, because
            // Response is a string snapshot taken by the last statement; anything assigned to
            // packresponse after that would not appear in Response.
            packrequest.Data = Entity;
            packresponse.Data = GetResponseData<TaskE>(list);
            // The whole packresponse object is serialized, not just its Data, so any other members
            // it holds go into Response together with the wrapped result.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 制定质量检查任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void Quality_Task_Save(long UserID, string DataJson, int specialPermission)
        {
            // The payload must be a JSON array. A single JSON object cannot be converted into
            // List<TaskE>, so DeserializeObject throws before Save is reached.
            List<TaskE> entitys = Newtonsoft.Json.JsonConvert.DeserializeObject<List<TaskE>>(DataJson);
            // Save returns only a ReturnCode for the whole batch, so the response carries the
            // outcome but none of the saved rows.
            ReturnCode code = new Quality_Task().Save(entitys);
            // packrequest.Data holds the same List instance that Save received, so any change Save
            // makes to the list is what gets recorded here.
            packrequest.Data = entitys;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 任务派遣
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void Quality_Task_Assign(long UserID, string DataJson, int specialPermission)
        {
            // Assignment takes a single TaskE_Assign object, unlike the task save above, which
            // expects an array.
            TaskE_Assign entity = Newtonsoft.Json.JsonConvert.DeserializeObject<TaskE_Assign>(DataJson);
            ReturnCode code = new ReturnCode();
            // Assign returns a list of TaskStepE and also reports a ReturnCode through its out
            // parameter. The code read afterwards is always the one Assign wrote, since C#
            // requires the callee to assign an out argument.
            List<TaskStepE> list = new Quality_Task().Assign(entity, out code);
            packrequest.Data = entity;
            // This overload packs the step list and the status into one response, so a client gets
            // both the resulting steps and the outcome from a single call.
            packresponse.Data = GetResponseData<TaskStepE>(list, code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 质量检查任务步骤
        /// <summary>
        /// 保存质量检查任务步骤
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void Quality_TaskStep_Save(long UserID, string DataJson, int specialPermission)
        {
            // A single step object is saved, but the reply is a TaskStepE list plus a status, the
            // same pair Quality_Task_Assign returns.
            TaskStepE entity = Newtonsoft.Json.JsonConvert.DeserializeObject<TaskStepE>(DataJson);
            ReturnCode code = new ReturnCode();
            List<TaskStepE> list = new Quality_Task().SaveStep(entity, out code);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<TaskStepE>(list, code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 删除质量检查任务步骤
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void Quality_TaskStep_Del(long UserID, string DataJson, int specialPermission)
        {
            IDEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // DelStep receives only the ID. Any other IDEntity fields in the payload are echoed
            // into packrequest but play no part in the deletion.
            ReturnCode code = new Quality_Task().DelStep(entity.ID);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 人员
        /// <summary>
        /// 通过项目获取可派遣的人员
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void Quality_Task_GetUserByProjectForDMC(long UserID, string DataJson, int specialPermission)
        {
            TaskProjectE entity = Newtonsoft.Json.JsonConvert.DeserializeObject<TaskProjectE>(DataJson);//人员实体与项目实体属性一致
            int RecordCount = 0;
            // The whole TaskProjectE payload is passed on, so the project fields it carries decide
            // which TaskZPRXXE entries are returned.
            List<TaskZPRXXE> list = new Quality_Task().GetUserByProject(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData(list);
            packresponse.Data.RecordCount = RecordCount;
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 增加任务增加
        /// <summary>
        /// 通过条件查询质量检查任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void Quality_Task_GetByQueryForHX(long UserID, string DataJson, int specialPermission)
        {
            // TaskQuery_Requst carries the filter conditions; its fields are handed to the
            // business layer without any validation here.
            TaskQuery_Requst entity = Newtonsoft.Json.JsonConvert.DeserializeObject<TaskQuery_Requst>(DataJson);
            int RecordCount = 0;
            // GetByQueryForHX returns the rows and separately sets RecordCount through its out
            // parameter. The count sent back is therefore whatever the query reports, not
            // list.Count.
            List<TaskE> list = new Quality_Task().GetByQueryForHX(entity, out RecordCount);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<TaskE>(list);
            // This is assigned after GetResponseData, so the query's count replaces anything the
            // wrapper set. For example, if the query reports 57 while returning 10 rows, the
            // response carries 57 beside those 10 rows.
            packresponse.Data.RecordCount = RecordCount;
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 新增质量检查任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void Quality_Task_SaveForHX(long UserID, string DataJson, int specialPermission)
        {
            // The payload has the same List<TaskE> shape as Quality_Task_Save; only the business
            // method differs, SaveForHX instead of Save.
            List<TaskE> entitys = Newtonsoft.Json.JsonConvert.DeserializeObject<List<TaskE>>(DataJson);
            ReturnCode code = new Quality_Task().SaveForHX(entitys);
            packrequest.Data = entitys;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 删除质量检查任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void Quality_Task_Del(long UserID, string DataJson, int specialPermission)
        {
            IDEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // DelTask works from the ID alone and returns only a status, so the response holds no
            // remaining task data.
            ReturnCode code = new Quality_Task().DelTask(entity.ID);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 质检记录
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_GetByID(long UserID, string DataJson, int specialPermission)
        {
            IDEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // Unlike Quality_Task_GetByID, the whole IDEntity is passed to GetByID here rather
            // than just its ID property.
            List<QualityRecordE> list = new QualityRecord().GetByID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_Add(long UserID, string DataJson, int specialPermission)
        {
            QualityRecordE entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordE>(DataJson);
            // A single QualityRecordE is added, and only the ReturnCode is wrapped, so the
            // response carries the status but not the added record.
            ReturnCode code = new QualityRecord().Add(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 质检记录
        /// <summary>
        /// 获取个人的质量检查记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_GetByUserID(long UserID, string DataJson, int specialPermission)
        {
            QualityRecordE_GetByUserID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordE_GetByUserID>(DataJson);
            // The UserID argument is not passed on. Which records come back depends only on what
            // the QualityRecordE_GetByUserID payload carries.
            List<QualityRecordE> list = new QualityRecord().GetByUserID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 开始检查

        #region 获取检查记录分类
        /// <summary>
        /// 通过检查记录ID获取检查记录父分类
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecordDetail_GetParentIDsByRecordID(long UserID, string DataJson, int specialPermission)
        {
            // The result element type, QualityRecordDetailE_GetParentByID, is exactly the input
            // type of QualityRecordDetail_GetParentByID. An element taken from this response can
            // therefore be sent back as the payload to fetch the categories under that parent.
            var entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordDetailE_GetParentIDsByRecordID>(DataJson);
            List<QualityRecordDetailE_GetParentByID> list = new QualityRecordDetail().GetParentIDsByRecordID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordDetailE_GetParentByID>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 通过父分类ID获取检查记录分类
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecordDetail_GetParentByID(long UserID, string DataJson, int specialPermission)
        {
            var entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordDetailE_GetParentByID>(DataJson);
            // GetParentByParentID receives the whole payload entity and returns
            // QualityRecordDetailParentE rows for it.
            List<QualityRecordDetailParentE> list = new QualityRecordDetail().GetParentByParentID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordDetailParentE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 保存检查记录
        /// <summary>
        /// 保存检查记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecordDetail_Save(long UserID, string DataJson, int specialPermission)
        {
            // The detail rows arrive as a JSON array; a single object here would make
            // deserialization throw.
            List<QualityRecordDetailE_Save> entitys = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QualityRecordDetailE_Save>>(DataJson);
            // The calling user's ID is handed to Save alongside the rows, which the payload-only
            // handlers in this class do not do.
            ReturnCode code = new QualityRecordDetail().Save(entitys, UserID);
            packrequest.Data = entitys;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 提交检查记录
        /// <summary>
        /// 提交检查记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecordDetail_Submit(long UserID, string DataJson, int specialPermission)
        {
            List<QualityRecordE_Submit> entitys = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QualityRecordE_Submit>>(DataJson);
            // Submission goes to QualityRecord rather than to QualityRecordDetail, which handles
            // the save. It receives only the array of QualityRecordE_Submit items and no UserID.
            ReturnCode code = new QualityRecord().Submit(entitys);
            packrequest.Data = entitys;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 根据检查记录获取快速录入的内容
        /// <summary>
        /// 根据检查记录获取快速录入的内容
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_GetStandard(long UserID, string DataJson, int specialPermission)
        {
            QualityCheckStandardE_GetByUserID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityCheckStandardE_GetByUserID>(DataJson);
            // GetStandard receives the QualityCheckStandardE_GetByUserID payload and returns
            // QualityCheckStandardE rows; the UserID argument is not used for this lookup.
            List<QualityCheckStandardE> list = new QualityRecord().GetStandard(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityCheckStandardE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 统计
        /// <summary>
        /// 获取统计
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_GetStatistics(long UserID, string DataJson, int specialPermission)
        {
            QualityRecordStatisticsE_UserID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordStatisticsE_UserID>(DataJson);
            // Statistics are computed by GetStatisticsByUserID from the payload entity alone. The
            // rows come back wrapped as a list, with no status code.
            List<QualityRecordStatisticsE> list = new QualityRecord().GetStatisticsByUserID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordStatisticsE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 复检任务接受者
        /// <summary>
        /// 更新复检任务接受者
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_UpdateRecheckUser(long UserID, string DataJson, int specialPermission)
        {
            QualityRecord_UpdateRecheckUserE entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecord_UpdateRecheckUserE>(DataJson);
            // The new recheck receiver is taken from the QualityRecord_UpdateRecheckUserE payload,
            // and only the ReturnCode is returned.
            ReturnCode code = new QualityRecord().UpdateRecheckUserID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 整改任务接受者
        /// <summary>
        /// 更新整改任务接受者
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_UpdateReviseUser(long UserID, string DataJson, int specialPermission)
        {
            QualityRecord_UpdateReviseUserE entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecord_UpdateReviseUserE>(DataJson);
            // This mirrors the recheck-receiver update but goes through UpdateReviseUserID with
            // the QualityRecord_UpdateReviseUserE payload.
            ReturnCode code = new QualityRecord().UpdateReviseUserID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 复验

        #region 获取当前用户的复验记录
        /// <summary>
        /// 获取当前用户的复验记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityReCheck_GetByUserID(long UserID, string DataJson, int specialPermission)
        {
            QualityReCheckE_GetByUserID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityReCheckE_GetByUserID>(DataJson);
            // Recheck records come from the QualityReCheck business object, not from
            // QualityRecord, which serves the inspection-record queries.
            List<QualityReCheckE> list = new QualityReCheck().GetByUserID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityReCheckE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 通过复验记录ID获取复验记录分类
        /// <summary>
        /// 通过复验记录ID获取复验记录分类
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityReCheckDetail_GetParentIDs(long UserID, string DataJson, int specialPermission)
        {
            QualityReCheckDetailE_GetParentIDs entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityReCheckDetailE_GetParentIDs>(DataJson);
            // The result element type, QualityReCheckDetailE_ParentID, is the input type of
            // QualityReCheckDetail_GetParentByParentID. An element from this response can be sent
            // back as the payload for the next level of categories.
            List<QualityReCheckDetailE_ParentID> list = new QualityReCheckDetail().GetParentIDsByReCheckID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityReCheckDetailE_ParentID>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 通过父分类ID获取复验记录分类
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityReCheckDetail_GetParentByParentID(long UserID, string DataJson, int specialPermission)
        {
            var entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityReCheckDetailE_ParentID>(DataJson);
            // GetParentByParentID of QualityReCheckDetail receives the whole payload entity and
            // returns QualityReCheckDetailParentE rows.
            List<QualityReCheckDetailParentE> list = new QualityReCheckDetail().GetParentByParentID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityReCheckDetailParentE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 保存复验记录
        /// <summary>
        /// 保存复验记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityReCheckDetail_Save(long UserID, string DataJson, int specialPermission)
        {
            List<QualityReCheckDetailE_Save> entitys = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QualityReCheckDetailE_Save>>(DataJson);
            // As with the inspection-detail save, UserID travels with the array of
            // QualityReCheckDetailE_Save rows into the business call.
            ReturnCode code = new QualityReCheckDetail().Save(entitys, UserID);
            packrequest.Data = entitys;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 下发

        #region 通过质检ID获取整改接收人
        /// <summary>
        /// 通过质检ID获取整改接收人
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_GetReviseUsersByRecordID(long UserID, string DataJson, int specialPermission)
        {
            QualityRecord_GetReviseUsersE_Request entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecord_GetReviseUsersE_Request>(DataJson);
            // The request and response types are the same as in
            // QualityRecord_GetContentReviseUsersByRecordID; only the business method,
            // GetReviseUsersByRecordID, differs.
            List<QualityRecord_GetReviseUsersE_Response> list = new QualityRecord().GetReviseUsersByRecordID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecord_GetReviseUsersE_Response>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 更新所有记录的
        /// <summary>
        /// 更新整改任务接受者
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_UpdateReviseUsersByRecordID(long UserID, string DataJson, int specialPermission)
        {
            List<QualityRecord_UpdateReviseUsers_Request> entitys = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QualityRecord_UpdateReviseUsers_Request>>(DataJson);
            // The list of receiver updates is applied in one business call together with UserID,
            // and only a single ReturnCode for the whole list is returned.
            ReturnCode code = new QualityRecord().UpdateReviseUsersByRecordID(entitys, UserID);
            packrequest.Data = entitys;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 整改

        #region 通过质检ID获取整改接收人
        /// <summary>
        /// 通过质检ID获取整改接收人
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_GetContentReviseUsersByRecordID(long UserID, string DataJson, int specialPermission)
        {
            QualityRecord_GetReviseUsersE_Request entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecord_GetReviseUsersE_Request>(DataJson);
            // This shares its payload and result types with QualityRecord_GetReviseUsersByRecordID
            // but calls GetContentReviseUsersByRecordID instead.
            List<QualityRecord_GetReviseUsersE_Response> list = new QualityRecord().GetContentReviseUsersByRecordID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecord_GetReviseUsersE_Response>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 更新所有记录的
        /// <summary>
        /// 更新整改任务接受者
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_UpdateContentReviseUsersByRecordID(long UserID, string DataJson, int specialPermission)
        {
            List<QualityRecord_UpdateReviseUsers_Request> entitys = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QualityRecord_UpdateReviseUsers_Request>>(DataJson);
            // This takes the same QualityRecord_UpdateReviseUsers_Request array as
            // QualityRecord_UpdateReviseUsersByRecordID but routes it to
            // UpdateContentReviseUsersByRecordID.
            ReturnCode code = new QualityRecord().UpdateContentReviseUsersByRecordID(entitys, UserID);
            packrequest.Data = entitys;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 巡检管理相关
        /// <summary>
        /// 通过部门ID获取
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityForeignDepartment_GetByDeptID(long UserID, string DataJson, int specialPermission)
        {
            UserE_GetByDeptID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<UserE_GetByDeptID>(DataJson);
            // UserID is passed to the business call as a separate argument. This handler does not
            // write packrequest.Data, so only packresponse and Response are assigned.
            List<UserE> list = new QualityRecord().GetQualityForeignDepartmentByDeptID(entity, UserID);
            packresponse.Data = GetResponseData<UserE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 复检管理相关
        /// <summary>
        /// 获取用户可复检的记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_GetReviewByUserID(long UserID, string DataJson, int specialPermission)
        {
            QualityRecordE_GetByUserID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordE_GetByUserID>(DataJson);
            // This is one of several record queries that share the QualityRecordE_GetByUserID
            // payload; the business method called, GetReviewByUserID here, decides which records
            // are returned.
            List<QualityRecordE> list = new QualityRecord().GetReviewByUserID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取质检复检记录分类信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecordDetail_GetReviewByRecordID(long UserID, string DataJson, int specialPermission)
        {
            QualityRecordDetailE_GetParentIDsByRecordID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordDetailE_GetParentIDsByRecordID>(DataJson);
            // The payload type is the same one QualityRecordDetail_GetParentIDsByRecordID uses,
            // but here the result is a list of full QualityRecordDetailE rows rather than parent
            // identifiers.
            List<QualityRecordDetailE> list = new QualityRecordDetail().GetReviewByRecordID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordDetailE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 保存记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecordDetail_ReviewSave(long UserID, string DataJson, int specialPermission)
        {
            List<QualityRecordDetailE_Save> entitys = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QualityRecordDetailE_Save>>(DataJson);
            // The QualityRecordDetailE_Save array shape is shared with QualityRecordDetail_Save
            // and QualityRecordDetail_ReviseSave; ReviewSave is the method applied here, with
            // UserID.
            ReturnCode code = new QualityRecordDetail().ReviewSave(entitys, UserID);
            packrequest.Data = entitys;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取记录复检分类信息数量
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecordDetail_GetReviewCount(long UserID, string DataJson, int specialPermission)
        {
            QualityRecordDetailE_GetParentIDsByRecordID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordDetailE_GetParentIDsByRecordID>(DataJson);
            // The result list has the same element type as the request, so each returned item has
            // the shape of the request object.
            List<QualityRecordDetailE_GetParentIDsByRecordID> list = new QualityRecordDetail().GetReviewCount(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordDetailE_GetParentIDsByRecordID>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 整改 相关
        /// <summary>
        /// 获取用户可整改的记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_GetReviseByUserID(long UserID, string DataJson, int specialPermission)
        {
            QualityRecordE_GetByUserID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordE_GetByUserID>(DataJson);
            // This uses the shared QualityRecordE_GetByUserID payload; GetReviseByUserID selects
            // the records returned.
            List<QualityRecordE> list = new QualityRecord().GetReviseByUserID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取整改记录分类信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecordDetail_GetReviseByRecordID(long UserID, string DataJson, int specialPermission)
        {
            QualityRecordDetailE_GetParentIDsByRecordID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordDetailE_GetParentIDsByRecordID>(DataJson);
            // Unlike QualityRecordDetail_GetReviewByRecordID, this passes UserID, so the rows
            // returned can depend on the caller as well as on the payload.
            List<QualityRecordDetailE> list = new QualityRecordDetail().GetReviseByRecordID(entity, UserID);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordDetailE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 保存记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecordDetail_ReviseSave(long UserID, string DataJson, int specialPermission)
        {
            List<QualityRecordDetailE_Save> entitys = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QualityRecordDetailE_Save>>(DataJson);
            // This takes the same array payload as the other detail saves, applied through
            // ReviseSave with the calling user's ID.
            ReturnCode code = new QualityRecordDetail().ReviseSave(entitys, UserID);
            packrequest.Data = entitys;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 下发 相关
        /// <summary>
        /// 质检记录查询-制定人
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_GetReviseByCreateUserID(long UserID, string DataJson, int specialPermission)
        {
            QualityRecordE_GetByUserID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordE_GetByUserID>(DataJson);
            // This and the three queries after it all read a QualityRecordE_GetByUserID payload
            // and return QualityRecordE lists. They differ only in which QualityRecord method they
            // call: creator or manager, combined with revise or review.
            List<QualityRecordE> list = new QualityRecord().GetReviseByCreateUserID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 复检记录查询-制定人
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_GetReviewByCreateUserID(long UserID, string DataJson, int specialPermission)
        {
            QualityRecordE_GetByUserID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordE_GetByUserID>(DataJson);
            // This is the review counterpart of the creator query just above, calling
            // GetReviewByCreateUserID with the same payload type.
            List<QualityRecordE> list = new QualityRecord().GetReviewByCreateUserID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 质检记录查询-管理人
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_GetReviseByManageUserID(long UserID, string DataJson, int specialPermission)
        {
            QualityRecordE_GetByUserID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordE_GetByUserID>(DataJson);
            // This is the manager-side counterpart of the creator revise query, with the records
            // selected by GetReviseByManageUserID.
            List<QualityRecordE> list = new QualityRecord().GetReviseByManageUserID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 复检记录-管理人
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecord_GetReviewByManageUserID(long UserID, string DataJson, int specialPermission)
        {
            QualityRecordE_GetByUserID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordE_GetByUserID>(DataJson);
            // This is the manager-side counterpart of the creator review query, with the records
            // selected by GetReviewByManageUserID.
            List<QualityRecordE> list = new QualityRecord().GetReviewByManageUserID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 整改-重检-指派，更换时间
        /// <summary>
        /// 获取记录整改分类信息数量
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityRecordDetail_GetReviseCount(long UserID, string DataJson, int specialPermission)
        {
            QualityRecordDetailE_GetParentIDsByRecordID entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityRecordDetailE_GetParentIDsByRecordID>(DataJson);
            // This is the counterpart of QualityRecordDetail_GetReviewCount, calling
            // GetReviseCount with UserID added. Its result list has the same element type as its
            // request.
            List<QualityRecordDetailE_GetParentIDsByRecordID> list = new QualityRecordDetail().GetReviseCount(entity, UserID);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityRecordDetailE_GetParentIDsByRecordID>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion


        #region 计划管理相关页面
        

        /// <summary>
        /// 计划管理获取计划统计首页信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityPlanHomePageGetInfo(long UserID, string DataJson, int specialPermission)
        {
            QualityTask_Request entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityTask_Request>(DataJson);
            // Plan home-page data comes from the QualityPlan business object, using the
            // QualityTask_Request payload.
            List<QualityPlanHomePageInfoE> list = new QualityPlan().GetQualityPlanHomePageInfo(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityPlanHomePageInfoE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 计划管理获取待下发计划
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualityTaskDownloadCount(long UserID, string DataJson, int specialPermission)
        {
            QualityTaskE_DownRequest entity = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityTaskE_DownRequest>(DataJson);
            // QualityTask is a separate identifier from Quality_Task, which serves the task
            // handlers above. The result is a list of QualityTaskE_DownCount rows, with no status
            // code.
            List<QualityTaskE_DownCount> list = new QualityTask().GetDownloadCount(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualityTaskE_DownCount>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        
        #endregion
    }
}
