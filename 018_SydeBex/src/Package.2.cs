/*
 * Exposes quality-task and quality-inspection operations as JSON handlers on the partial Package
 * class, and every handler follows the same three steps. DataJson is deserialized with
 * Newtonsoft.Json into a request entity, a freshly created business object from the BLL.Quality or
 * BLL.Task namespaces does the work, and the result is wrapped by GetResponseData. Handlers return
 * nothing; they write to the shared instance members packrequest, packresponse and Response, so
 * the outcome of a call is read from Response afterwards. Within a handler, packresponse.Data is
 * replaced before any RecordCount is set on it, and serializing into Response comes last so the
 * string reflects every assignment.
 */
using System.Collections.Generic;
using System.Web;
using COSystemLib.Base;
using SydeBex.BLL;
using SydeBex.BLL.Building;
using SydeBex.Entity;
using SydeBex.Entity.Address;
using SydeBex.Entity.Building;
using SydeBex.Entity.CheckHouse;
using SydeBex.Entity.System;
using obtelix.WorkFlow.Entity;
using WyglClass.Class.ROOM;
using System.Data.SqlClient;
using SydeBex.Entity.HumanResource;
using COSystemLib.Common;
using Obtelix.PrideNex.BLL.BG;
using SydeBex.Entity.ZJ;
using SydeBex.Entity.Function;
using SydeBex.Entity.Operate;
using SydeBex.Entity.Building.OweBill;
using Obtelix.PrideNex.BLL.CheckHouse;
using SydeBex.Entity.Power.SalesProcessInOurStreets;
using SydeBex.Entity.O2O;
using Obtelix.PrideNex.DAL.BPM;
using ThoughtWorks.QRCode.Codec;
using SydeBex.Entity.Common;
using SydeBex.Entity.WorkFlow;
using SydeBex.Entity.MinuteOfMeeting;
using SydeBex.Entity.WorkSummary;
using SydeBex.Entity.Quality;
using SydeBex.Entity.Sales;
using SydeBex.Entity.WorkSchedule;
using HumanResourceLib.Task;
using System.Security.Cryptography;
using SydeBex.Entity.Function.HuoXing;
using SydeBex.Entity.O2OScoreIntegration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Aop.Api.Domain;
using SydeBex.Entity.Storage;
using SydeBex.Entity.SystemMsg;
using SydeBex.Entity.HouseReform;
using RongCloudApiLibrary;
using RongCloundClass;
using BPM.Class;
using COSystemLib.Entity;
using ObteLix.Sales.BLL;
using SydeBex.BLL.CommunicationManagement;
using SydeBex.Entity.CommunicationManagement;
using SydeBex.Entity.Task;
using SydeBex.EntityCondition;
using SydeBex.Entity.System;

namespace SydeBex
{
    public partial class Package
    {
        /// <summary>
        /// 轨迹
        /// </summary>
        public void QualityPlanMoveTrack(long UserID, string DataJson, int specialPermission)
        {
            // DataJson is parsed straight into the request type. Malformed JSON makes JsonConvert
            // throw before any business call runs, and a JSON null leaves t_Request null, which is
            // then handed to GetMoveTrack as is.
            QualityPlanMoveTrackRequest t_Request = JsonConvert.DeserializeObject<QualityPlanMoveTrackRequest>(DataJson);
            // A new QualityPlanDetail is created per call, so no business-layer object is shared
            // between requests; the list it returns is what the client receives as track data.
            List<QualityPlanMoveTrackResponse> t_List = new BLL.Quality.QualityPlanDetail().GetMoveTrack(t_Request);

            // The parsed request is stored on packrequest.Data; only packresponse is serialized
            // below, so this copy is not part of the Response string.
            this.packrequest.Data = t_Request;
            // GetResponseData wraps the list into a new value for packresponse.Data, replacing
            // whatever it held before.
            this.packresponse.Data = GetResponseData<QualityPlanMoveTrackResponse>(t_List);
            // Serializing as the final step means Response holds the finished envelope; anything
            // assigned to packresponse after this line would not appear in the string.
            Response = JsonConvert.SerializeObject(this.packresponse);
        }
        #region 品管任务

        public void Quality_Task_GetByQuery(long UserID, string DataJson, int specialPermission)
        {
            // The query entity is passed to GetByQuery without any checks or defaults here, so all
            // filtering rules live in the business layer.
            GetListByQueryE t_e = JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
            // Starts at 0 and is overwritten through the out parameter, which C# requires
            // GetByQuery to assign before it returns.
            int RecordCount = 0;
            // The task list and the record count come back separately, the list as the return
            // value and the count through out.
            List<TaskE> t_list = new BLL.Task.Quality_Task().GetByQuery(t_e, out RecordCount);

            this.packrequest.Data = t_e;
            this.packresponse.Data = GetResponseData<TaskE>(t_list);
            // Must come after the assignment above: that assignment replaces packresponse.Data, so
            // setting RecordCount earlier would put the count on the object that gets discarded.
            this.packresponse.Data.RecordCount = RecordCount;
            Response = JsonConvert.SerializeObject(this.packresponse);
        }
        public void Quality_Task_GetByID(long UserID, string DataJson, int specialPermission)
        {
            // IDEntity carries the single ID. A JSON null here leaves T_E null, and reading T_E.ID
            // below then throws a NullReferenceException.
            IDEntity T_E = JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // Only the ID value is passed on, and although the lookup is by one ID the result is a
            // list, which is wrapped whole.
            List<TaskE> t_list = new BLL.Task.Quality_Task().GetByID(T_E.ID);

            this.packrequest.Data = T_E;
            this.packresponse.Data = GetResponseData<TaskE>(t_list);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }
        public void Quality_Task_Save(long UserID, string DataJson, int specialPermission)
        {
            // The payload is a JSON array; every TaskE in it goes to Save in one call and a single
            // ReturnCode comes back for the whole batch.
            List<TaskE> T_list_E = JsonConvert.DeserializeObject<List<TaskE>>(DataJson);

            ReturnCode t_code = new BLL.Task.Quality_Task().Save(T_list_E);

            this.packrequest.Data = T_list_E;
            // This overload takes only the ReturnCode, so the response reports the outcome of the
            // save without returning any entities.
            this.packresponse.Data = GetResponseData(t_code);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }
        public void Quality_Task_Assign(long UserID, string DataJson, int specialPermission)
        {
            // The assignment request is deserialized as one object, not a list.
            TaskE_Assign T_E = JsonConvert.DeserializeObject<TaskE_Assign>(DataJson);

            // This object is never read: Assign receives t_code as an out argument, which the
            // callee must assign, so the instance created here is replaced.
            ReturnCode t_code = new ReturnCode();
            // Assign yields two results, the resulting TaskStepE list as the return value and the
            // status through t_code.
            List<TaskStepE> t_list = new BLL.Task.Quality_Task().Assign(T_E,out t_code);

            this.packrequest.Data = T_E;
            // The two-argument overload carries both the step list and the code, so the client
            // sees the steps together with the outcome of the assignment.
            this.packresponse.Data = GetResponseData<TaskStepE>(t_list,t_code);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }
        public void Quality_TaskStep_Save(long UserID, string DataJson, int specialPermission)
        {
            // A single step is saved per call, unlike Quality_Task_Save which takes a whole list
            // of tasks.
            TaskStepE T_E = JsonConvert.DeserializeObject<TaskStepE>(DataJson);

            // Replaced by the out assignment in SaveStep, in the same way as in
            // Quality_Task_Assign.
            ReturnCode t_code = new ReturnCode();
            // SaveStep returns a list of steps rather than only the saved one, along with the
            // status code.
            List<TaskStepE> t_list = new BLL.Task.Quality_Task().SaveStep(T_E, out t_code);

            this.packrequest.Data = T_E;
            // Both the step list and the code are returned, mirroring the assign handler.
            this.packresponse.Data = GetResponseData<TaskStepE>(t_list, t_code);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }

        public void Quality_TaskStep_Del(long UserID, string DataJson, int specialPermission)
        {
            // A JSON null leaves T_E null and the T_E.ID read below throws before DelStep is
            // reached.
            IDEntity T_E = JsonConvert.DeserializeObject<IDEntity>(DataJson);

            // Only the ID is sent to DelStep; the result is just a ReturnCode, with no entity
            // returned.
            ReturnCode t_code = new BLL.Task.Quality_Task().DelStep(T_E.ID);

            this.packrequest.Data = T_E;
            this.packresponse.Data = GetResponseData(t_code);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }
        public void Quality_Task_GetUserByProjectForDMC(long UserID, string DataJson, int specialPermission)
        {
            // TaskProjectE is the query entity for the project whose users are looked up.
            TaskProjectE T_E = JsonConvert.DeserializeObject<TaskProjectE>(DataJson);
            // GetUserByProject takes no out count, so this value stays 0 and the RecordCount
            // written below is always 0.
            int RecordCount = 0;
            // Unlike the other query handlers, the user list comes back without a separate total.
            List<TaskZPRXXE> t_list = new BLL.Task.Quality_Task().GetUserByProject(T_E);

            this.packrequest.Data = T_E;
            this.packresponse.Data = GetResponseData<TaskZPRXXE>(t_list);
            // Set after Data is replaced, so the 0 lands on the new response object.
            this.packresponse.Data.RecordCount = RecordCount;
            Response = JsonConvert.SerializeObject(this.packresponse);
        }
        public void Quality_Task_GetByQueryForHX(long UserID, string DataJson, int specialPermission)
        {
            // TaskQuery_Requst is a different request type from the GetListByQueryE used by
            // Quality_Task_GetByQuery, so clients of the two handlers send different JSON shapes.
            TaskQuery_Requst t_e = JsonConvert.DeserializeObject<TaskQuery_Requst>(DataJson);
            int RecordCount = 0;
            // GetByQueryForHX fills RecordCount through out in the same way GetByQuery does.
            List<TaskE> t_list = new BLL.Task.Quality_Task().GetByQueryForHX(t_e, out RecordCount);

            this.packrequest.Data = t_e;
            this.packresponse.Data = GetResponseData<TaskE>(t_list);
            // Written after Data is replaced so the count survives on the object that is
            // serialized.
            this.packresponse.Data.RecordCount = RecordCount;
            Response = JsonConvert.SerializeObject(this.packresponse);
        }
        public void Quality_Task_SaveForHX(long UserID, string DataJson, int specialPermission)
        {
            // The payload is a JSON array of TaskE, the same shape Quality_Task_Save accepts; only
            // the business method differs.
            List<TaskE> T_list_E = JsonConvert.DeserializeObject<List<TaskE>>(DataJson);

            // One ReturnCode covers the whole batch.
            ReturnCode t_code = new BLL.Task.Quality_Task().SaveForHX(T_list_E);

            this.packrequest.Data = T_list_E;
            this.packresponse.Data = GetResponseData(t_code);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }
        public void Quality_Task_Del(long UserID, string DataJson, int specialPermission)
        {
            // A JSON null here also fails on the T_E.ID read below.
            IDEntity T_E = JsonConvert.DeserializeObject<IDEntity>(DataJson);

            // DelTask removes a task by ID; compare DelStep, which Quality_TaskStep_Del uses for
            // steps.
            ReturnCode t_code = new BLL.Task.Quality_Task().DelTask(T_E.ID);

            this.packrequest.Data = T_E;
            this.packresponse.Data = GetResponseData(t_code);
            Response = JsonConvert.SerializeObject(this.packresponse);
        }
        #endregion

        #region  品质巡检

        #region QualityRecord_GetByID 品质提升巡检单-根据ID查询
        /// <summary>
        /// 品质提升巡检单-根据ID查询
        /// </summary>
        public void QualityRecord_GetByID(long UserID, string DataJson, int specialPermission)
        {
            // The ID entity is deserialized and passed on whole.
            IDEntity t_IDEntity = JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // The entire IDEntity, not just its ID, goes to GetByID, so a null request is not
            // dereferenced here and any null handling happens inside GetByID.
            List<SydeBex.Entity.Quality.QualityRecordE> t_list = new BLL.Quality.QualityRecord().GetByID(t_IDEntity);

            // These handlers reach the same packrequest and packresponse members as the task
            // handlers, only without the this prefix.
            packrequest.Data = t_IDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecord_Add 品质提升巡检单-新增
        /// <summary>
        /// 品质提升巡检单-新增
        /// </summary>
        public void QualityRecord_Add(long UserID, string DataJson, int specialPermission)
        {
            // One inspection record is deserialized from the JSON object.
            SydeBex.Entity.Quality.QualityRecordE t_QualityRecordE = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordE>(DataJson);
            // Add reports its outcome only as a ReturnCode; no stored entity or new ID is returned
            // to the client.
            ReturnCode t_code = new BLL.Quality.QualityRecord().Add(t_QualityRecordE);

            packrequest.Data = t_QualityRecordE;
            packresponse.Data = GetResponseData(t_code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecord_GetByUserID 品质提升巡检单-GET
        /// <summary>
        /// 品质提升巡检单-GET
        /// </summary>
        public void QualityRecord_GetByUserID(long UserID, string DataJson, int specialPermission)
        {
            // The filter values come from the deserialized entity.
            SydeBex.Entity.Quality.QualityRecordE_GetByUserID t_GetByUserIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordE_GetByUserID>(DataJson);
            // GetByUserID receives only the request entity; the UserID argument of this handler is
            // not forwarded.
            List<SydeBex.Entity.Quality.QualityRecordE> t_list = new BLL.Quality.QualityRecord().GetByUserID(t_GetByUserIDEntity);

            packrequest.Data = t_GetByUserIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecordDetail_GetParentIDsByRecordID 品质提升巡检单详情-父ID-GET

        /// <summary>
        /// 品质提升巡检单详情-父ID-GET
        /// </summary>
        public void QualityRecordDetail_GetParentIDsByRecordID(long UserID, string DataJson, int specialPermission)
        {
            // Identifies the inspection record whose detail parent IDs are wanted.
            SydeBex.Entity.Quality.QualityRecordDetailE_GetParentIDsByRecordID t_GetParentIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordDetailE_GetParentIDsByRecordID>(DataJson);
            // Each returned element has the type that QualityRecordDetail_GetParentByID
            // deserializes, so an item from this list can be posted back as that handler's
            // request.
            List<SydeBex.Entity.Quality.QualityRecordDetailE_GetParentByID> t_list = new BLL.Quality.QualityRecordDetail().GetParentIDsByRecordID(t_GetParentIDEntity);

            packrequest.Data = t_GetParentIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecordDetail_GetParentByID 品质提升巡检单详情-父类ID-GET
        /// <summary>
        /// 品质提升巡检单详情-父类ID-GET
        /// </summary>
        public void QualityRecordDetail_GetParentByID(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Quality.QualityRecordDetailE_GetParentByID t_GetParentEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordDetailE_GetParentByID>(DataJson);
            // The BLL method is GetParentByParentID even though the handler is named
            // GetParentByID; it returns detail parent entities for the given parent.
            List<SydeBex.Entity.Quality.QualityRecordDetailParentE> t_list = new BLL.Quality.QualityRecordDetail().GetParentByParentID(t_GetParentEntity);

            packrequest.Data = t_GetParentEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion


        #region QualityRecordDetail_Save 品质提升巡检单详情-SAVE
        /// <summary>
        /// 品质提升巡检单详情-SAVE
        /// </summary>
        public void QualityRecordDetail_Save(long UserID, string DataJson, int specialPermission)
        {
            // The payload is a JSON array of detail rows saved together as one batch.
            List<SydeBex.Entity.Quality.QualityRecordDetailE_Save> T_ListRecordDetailSave = JsonConvert.DeserializeObject<List<SydeBex.Entity.Quality.QualityRecordDetailE_Save>>(DataJson);
            // The handler's UserID argument is forwarded with the batch, unlike the read handlers
            // above, which rely only on fields of the request entity.
            ReturnCode t_code = new BLL.Quality.QualityRecordDetail().Save(T_ListRecordDetailSave,UserID);

            packrequest.Data = T_ListRecordDetailSave;
            packresponse.Data = GetResponseData(t_code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecordDetail_Submit 品质提升巡检单详情-提交
        /// <summary>
        /// 品质提升巡检单详情-提交
        /// </summary>
        public void QualityRecordDetail_Submit(long UserID, string DataJson, int specialPermission)
        {
            // Submit takes a list of QualityRecordE_Submit entries, so several records can be
            // submitted in a single call.
            List<SydeBex.Entity.Quality.QualityRecordE_Submit> T_QualityRecordsubmit = JsonConvert.DeserializeObject<List<SydeBex.Entity.Quality.QualityRecordE_Submit>>(DataJson);
            // Submit goes through QualityRecord rather than QualityRecordDetail, although the
            // handler name refers to the detail.
            ReturnCode t_code = new BLL.Quality.QualityRecord().Submit(T_QualityRecordsubmit);

            packrequest.Data = T_QualityRecordsubmit;
            packresponse.Data = GetResponseData(t_code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecord_GetStandard 品质提升巡检单-GET
        /// <summary>
        /// 品质提升巡检单-GET
        /// </summary>
        public void QualityRecord_GetStandard(long UserID, string DataJson, int specialPermission)
        {
            // The request type for standards is QualityCheckStandardE_GetByUserID, distinct from
            // the record query entity.
            SydeBex.Entity.Quality.QualityCheckStandardE_GetByUserID t_GetByUserIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityCheckStandardE_GetByUserID>(DataJson);
            // Standards are fetched through the QualityRecord business object, not a separate
            // standards class.
            List<SydeBex.Entity.Quality.QualityCheckStandardE> t_list = new BLL.Quality.QualityRecord().GetStandard(t_GetByUserIDEntity);

            packrequest.Data = t_GetByUserIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecord_GetStatistics 品质提升巡检单-GET
        /// <summary>
        /// 品质提升巡检单-GET
        /// </summary>
        public void QualityRecord_GetStatistics(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Quality.QualityRecordStatisticsE_UserID t_GetByUserIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordStatisticsE_UserID>(DataJson);
            // Statistics come back as a list of QualityRecordStatisticsE rows.
            List<SydeBex.Entity.Quality.QualityRecordStatisticsE> t_list = new BLL.Quality.QualityRecord().GetStatisticsByUserID(t_GetByUserIDEntity);

            packrequest.Data = t_GetByUserIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecord_UpdateRecheckUser 品质提升巡检单-修改复检人
        /// <summary>
        /// 品质提升巡检单-更新
        /// </summary>
        public void QualityRecord_UpdateRecheckUser(long UserID, string DataJson, int specialPermission)
        {
            // Carries the record and the new recheck user.
            SydeBex.Entity.Quality.QualityRecord_UpdateRecheckUserE t_UpdateRecheckUserEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecord_UpdateRecheckUserE>(DataJson);
            // A single update whose outcome is reported only as a ReturnCode.
            ReturnCode t_code = new BLL.Quality.QualityRecord().UpdateRecheckUserID(t_UpdateRecheckUserEntity);

            packrequest.Data = t_UpdateRecheckUserEntity;
            packresponse.Data = GetResponseData(t_code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecord_UpdateReviseUser 品质提升巡检单-修改复查人
        /// <summary>
        /// 品质提升巡检单-修改复查人
        /// </summary>
        public void QualityRecord_UpdateReviseUser(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Quality.QualityRecord_UpdateReviseUserE t_UpdateReviseUserEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecord_UpdateReviseUserE>(DataJson);
            // Changes the revise user of a record; this is a separate BLL method from
            // UpdateRecheckUserID, though both follow the same request and ReturnCode shape.
            ReturnCode t_code = new BLL.Quality.QualityRecord().UpdateReviseUserID(t_UpdateReviseUserEntity);

            packrequest.Data = t_UpdateReviseUserEntity;
            packresponse.Data = GetResponseData(t_code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityReCheck_GetByUserID 品质提升巡检单复检单-GET
        /// <summary>
        /// 品质提升巡检单复检单-GET
        /// </summary>
        public void QualityReCheck_GetByUserID(long UserID, string DataJson, int specialPermission)
        {
            // Recheck sheets have their own query entity and BLL class, QualityReCheck, separate
            // from the inspection record queries.
            SydeBex.Entity.Quality.QualityReCheckE_GetByUserID t_GetByUserIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityReCheckE_GetByUserID>(DataJson);
            // Returns the recheck sheets matched by the request entity.
            List<SydeBex.Entity.Quality.QualityReCheckE> t_list = new BLL.Quality.QualityReCheck().GetByUserID(t_GetByUserIDEntity);

            packrequest.Data = t_GetByUserIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityReCheckDetail_GetParentIDs 品质提升巡检单复检单详情-父ID-GET
        /// <summary>
        /// 品质提升巡检单详情-父ID-GET
        /// </summary>
        public void QualityReCheckDetail_GetParentIDs(long UserID, string DataJson, int specialPermission)
        {
            // Identifies the recheck sheet whose detail parent IDs are wanted.
            SydeBex.Entity.Quality.QualityReCheckDetailE_GetParentIDs t_GetParentIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityReCheckDetailE_GetParentIDs>(DataJson);
            // The returned element type, QualityReCheckDetailE_ParentID, is the same type that
            // QualityReCheckDetail_GetParentByParentID deserializes, so these results feed that
            // handler directly.
            List<SydeBex.Entity.Quality.QualityReCheckDetailE_ParentID> t_list = new BLL.Quality.QualityReCheckDetail().GetParentIDsByReCheckID(t_GetParentIDEntity);

            packrequest.Data = t_GetParentIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityReCheckDetail_GetParentByParentID 品质提升巡检单详情-父类ID-GET
        /// <summary>
        /// 品质提升巡检单详情-父类ID-GET
        /// </summary>
        public void QualityReCheckDetail_GetParentByParentID(long UserID, string DataJson, int specialPermission)
        {
            // Deserialized into the same type the parent-ID query returns.
            SydeBex.Entity.Quality.QualityReCheckDetailE_ParentID t_GetParentEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityReCheckDetailE_ParentID>(DataJson);
            // Returns the parent entities of recheck details for the given parent ID.
            List<SydeBex.Entity.Quality.QualityReCheckDetailParentE> t_list = new BLL.Quality.QualityReCheckDetail().GetParentByParentID(t_GetParentEntity);

            packrequest.Data = t_GetParentEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityReCheckDetail_Save 品质提升巡检单详情-SAVE
        /// <summary>
        /// 品质提升巡检单详情-SAVE
        /// </summary>
        public void QualityReCheckDetail_Save(long UserID, string DataJson, int specialPermission)
        {
            // A JSON array of recheck detail rows, saved as one batch.
            List<SydeBex.Entity.Quality.QualityReCheckDetailE_Save> T_ListRecordDetailSave = JsonConvert.DeserializeObject<List<SydeBex.Entity.Quality.QualityReCheckDetailE_Save>>(DataJson);
            // As with QualityRecordDetail_Save, the handler's UserID is forwarded with the list.
            ReturnCode t_code = new BLL.Quality.QualityReCheckDetail().Save(T_ListRecordDetailSave, UserID);

            packrequest.Data = T_ListRecordDetailSave;
            packresponse.Data = GetResponseData(t_code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecord_GetReviseUsersByRecordID 品质提升巡检单-GET
        /// <summary>
        /// 品质提升巡检单-GET
        /// </summary>
        public void QualityRecord_GetReviseUsersByRecordID(long UserID, string DataJson, int specialPermission)
        {
            // This request type is shared with QualityRecord_GetContentReviseUsersByRecordID; the
            // two handlers differ only in the BLL method they call.
            SydeBex.Entity.Quality.QualityRecord_GetReviseUsersE_Request t_GetReviseUsersEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecord_GetReviseUsersE_Request>(DataJson);
            // Returns the revise users attached to the record given in the request.
            List<SydeBex.Entity.Quality.QualityRecord_GetReviseUsersE_Response> t_list = new BLL.Quality.QualityRecord().GetReviseUsersByRecordID(t_GetReviseUsersEntity);

            packrequest.Data = t_GetReviseUsersEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecord_UpdateReviseUsersByRecordID 品质提升巡检单-修改复查人
        /// <summary>
        /// 品质提升巡检单-修改复查人
        /// </summary>
        public void QualityRecord_UpdateReviseUsersByRecordID(long UserID, string DataJson, int specialPermission)
        {
            // A JSON array of revise-user updates, applied together as one batch.
            List<SydeBex.Entity.Quality.QualityRecord_UpdateReviseUsers_Request> t_UpdateReviseUsers = JsonConvert.DeserializeObject<List<SydeBex.Entity.Quality.QualityRecord_UpdateReviseUsers_Request>>(DataJson);
            // UserID is forwarded with the list; the companion content handler uses the same
            // request type and forwarding.
            ReturnCode t_code = new BLL.Quality.QualityRecord().UpdateReviseUsersByRecordID(t_UpdateReviseUsers, UserID);

            packrequest.Data = t_UpdateReviseUsers;
            packresponse.Data = GetResponseData(t_code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecord_GetContentReviseUsersByRecordID 品质提升巡检单-GET
        /// <summary>
        /// 品质提升巡检单-GET
        /// </summary>
        public void QualityRecord_GetContentReviseUsersByRecordID(long UserID, string DataJson, int specialPermission)
        {
            // Same request entity as the record-level revise-user query above.
            SydeBex.Entity.Quality.QualityRecord_GetReviseUsersE_Request t_GetReviseUsersEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecord_GetReviseUsersE_Request>(DataJson);
            // GetContentReviseUsersByRecordID returns the same response type as
            // GetReviseUsersByRecordID, so clients can parse both results alike.
            List<SydeBex.Entity.Quality.QualityRecord_GetReviseUsersE_Response> t_list = new BLL.Quality.QualityRecord().GetContentReviseUsersByRecordID(t_GetReviseUsersEntity);

            packrequest.Data = t_GetReviseUsersEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecord_UpdateContentReviseUsersByRecordID 品质提升巡检单-修改复查人
        /// <summary>
        /// 品质提升巡检单-修改复查人
        /// </summary>
        public void QualityRecord_UpdateContentReviseUsersByRecordID(long UserID, string DataJson, int specialPermission)
        {
            // Same list request type as QualityRecord_UpdateReviseUsersByRecordID.
            List<SydeBex.Entity.Quality.QualityRecord_UpdateReviseUsers_Request> t_UpdateReviseUsers = JsonConvert.DeserializeObject<List<SydeBex.Entity.Quality.QualityRecord_UpdateReviseUsers_Request>>(DataJson);
            // Only the BLL method differs from the record-level update; UserID is forwarded in the
            // same way.
            ReturnCode t_code = new BLL.Quality.QualityRecord().UpdateContentReviseUsersByRecordID(t_UpdateReviseUsers, UserID);

            packrequest.Data = t_UpdateReviseUsers;
            packresponse.Data = GetResponseData(t_code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityForeignDepartment_GetByDeptID 被核查部门-根据部门ID获取人员信息（紧急通知）
        /// <summary>
        /// 被核查部门-根据部门ID获取人员信息（紧急通知）
        /// </summary>
        public void QualityForeignDepartment_GetByDeptID(long UserID, string DataJson, int specialPermission)
        {
            // The department query entity is a System type rather than a Quality one.
            SydeBex.Entity.System.UserE_GetByDeptID t_Entity = JsonConvert.DeserializeObject<SydeBex.Entity.System.UserE_GetByDeptID>(DataJson);
            // Passes the handler's UserID along with the department query to the QualityRecord
            // business object.
            List<SydeBex.Entity.System.UserE> t_list = new BLL.Quality.QualityRecord().GetQualityForeignDepartmentByDeptID(t_Entity, UserID);

            // Unlike every other handler here, packrequest.Data is not set, so it keeps whatever
            // value it held before this call.
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion




        #region QualityRecord_GetReviewByUserID 品质提升巡检单复查单-GET
        /// <summary>
        /// 品质提升巡检单复查单-GET
        /// </summary>
        public void QualityRecord_GetReviewByUserID(long UserID, string DataJson, int specialPermission)
        {
            // The same QualityRecordE_GetByUserID request type serves six record list handlers in
            // this region, and each calls a different BLL method.
            SydeBex.Entity.Quality.QualityRecordE_GetByUserID t_GetByUserIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordE_GetByUserID>(DataJson);
            // GetReviewByUserID selects the review sheets, returned as plain QualityRecordE rows.
            List<SydeBex.Entity.Quality.QualityRecordE> t_list = new BLL.Quality.QualityRecord().GetReviewByUserID(t_GetByUserIDEntity);

            packrequest.Data = t_GetByUserIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecordDetail_GetReviewByRecordID 品质巡检单复查单详情-父ID-GET

        /// <summary>
        /// 品质巡检单复查单详情-父ID-GET
        /// </summary>
        public void QualityRecordDetail_GetReviewByRecordID(long UserID, string DataJson, int specialPermission)
        {
            // Reuses the parent-ID request type from QualityRecordDetail_GetParentIDsByRecordID.
            SydeBex.Entity.Quality.QualityRecordDetailE_GetParentIDsByRecordID t_GetParentIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordDetailE_GetParentIDsByRecordID>(DataJson);
            // Returns full QualityRecordDetailE rows rather than parent IDs, and no UserID is
            // passed, unlike the revise variant.
            List<SydeBex.Entity.Quality.QualityRecordDetailE> t_list = new BLL.Quality.QualityRecordDetail().GetReviewByRecordID(t_GetParentIDEntity);

            packrequest.Data = t_GetParentIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecordDetail_ReviewSave 品质巡检单复查详情-SAVE
        /// <summary>
        /// 品质巡检单复查详情-SAVE
        /// </summary>
        public void QualityRecordDetail_ReviewSave(long UserID, string DataJson, int specialPermission)
        {
            // Same row type as QualityRecordDetail_Save, so the same client payload shape is used
            // for normal and review saves.
            List<SydeBex.Entity.Quality.QualityRecordDetailE_Save> T_ListRecordDetailSave = JsonConvert.DeserializeObject<List<SydeBex.Entity.Quality.QualityRecordDetailE_Save>>(DataJson);
            // ReviewSave receives the list together with the handler's UserID.
            ReturnCode t_code = new BLL.Quality.QualityRecordDetail().ReviewSave(T_ListRecordDetailSave, UserID);

            packrequest.Data = T_ListRecordDetailSave;
            packresponse.Data = GetResponseData(t_code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecordDetail_GetReviewCount 品质巡检单复查统计项-GET
        /// <summary>
        /// 品质巡检单复查统计项-GET
        /// </summary>
        public void QualityRecordDetail_GetReviewCount(long UserID, string DataJson, int specialPermission)
        {
            // The request entity also serves as the response row type here.
            SydeBex.Entity.Quality.QualityRecordDetailE_GetParentIDsByRecordID t_GetParentIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordDetailE_GetParentIDsByRecordID>(DataJson);
            // GetReviewCount returns a list of the same type it was given, carrying the review
            // counts.
            List<SydeBex.Entity.Quality.QualityRecordDetailE_GetParentIDsByRecordID> t_list = new BLL.Quality.QualityRecordDetail().GetReviewCount(t_GetParentIDEntity);

            packrequest.Data = t_GetParentIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion


        #region QualityRecord_GetReviseByUserID 品质提升巡检单整改单-GET
        /// <summary>
        /// 品质提升巡检单整改单-GET
        /// </summary>
        public void QualityRecord_GetReviseByUserID(long UserID, string DataJson, int specialPermission)
        {
            // Same query entity as the review list handlers.
            SydeBex.Entity.Quality.QualityRecordE_GetByUserID t_GetByUserIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordE_GetByUserID>(DataJson);
            // GetReviseByUserID lists the revise sheets that match the request entity.
            List<SydeBex.Entity.Quality.QualityRecordE> t_list = new BLL.Quality.QualityRecord().GetReviseByUserID(t_GetByUserIDEntity);

            packrequest.Data = t_GetByUserIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecordDetail_GetReviseByRecordID 品质提升巡检单整改单详情-父ID-GET

        /// <summary>
        /// 品质提升巡检单整改单详情-父ID-GET
        /// </summary>
        public void QualityRecordDetail_GetReviseByRecordID(long UserID, string DataJson, int specialPermission)
        {
            // Uses the same parent-ID request type as the review detail handler.
            SydeBex.Entity.Quality.QualityRecordDetailE_GetParentIDsByRecordID t_GetParentIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordDetailE_GetParentIDsByRecordID>(DataJson);
            // Unlike GetReviewByRecordID, the handler's UserID is passed as well, so the result
            // can depend on the caller as well as the record.
            List<SydeBex.Entity.Quality.QualityRecordDetailE> t_list = new BLL.Quality.QualityRecordDetail().GetReviseByRecordID(t_GetParentIDEntity, UserID);

            packrequest.Data = t_GetParentIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecordDetail_ReviseSave 品质提升巡检单整改单详情-SAVE
        /// <summary>
        /// 品质提升巡检单整改单详情-SAVE
        /// </summary>
        public void QualityRecordDetail_ReviseSave(long UserID, string DataJson, int specialPermission)
        {
            // Same row type as the other detail save handlers.
            List<SydeBex.Entity.Quality.QualityRecordDetailE_Save> T_ListRecordDetailSave = JsonConvert.DeserializeObject<List<SydeBex.Entity.Quality.QualityRecordDetailE_Save>>(DataJson);
            // ReviseSave gets the list and UserID, parallel to ReviewSave.
            ReturnCode t_code = new BLL.Quality.QualityRecordDetail().ReviseSave(T_ListRecordDetailSave, UserID);

            packrequest.Data = T_ListRecordDetailSave;
            packresponse.Data = GetResponseData(t_code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion


        #region QualityRecord_GetReviewByManageUserID 品质提升巡检单复查单-GET
        /// <summary>
        /// 品质提升巡检单复查单-GET
        /// </summary>
        public void QualityRecord_GetReviewByManageUserID(long UserID, string DataJson, int specialPermission)
        {
            // The query entity is shared with the other record list handlers.
            SydeBex.Entity.Quality.QualityRecordE_GetByUserID t_GetByUserIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordE_GetByUserID>(DataJson);
            // Only the BLL selection differs: review sheets looked up through the management user.
            List<SydeBex.Entity.Quality.QualityRecordE> t_list = new BLL.Quality.QualityRecord().GetReviewByManageUserID(t_GetByUserIDEntity);

            packrequest.Data = t_GetByUserIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecord_GetReviseByCreateUserID 品质提升巡检单整改单-GET
        /// <summary>
        /// 品质提升巡检单整改单-GET
        /// </summary>
        public void QualityRecord_GetReviseByCreateUserID(long UserID, string DataJson, int specialPermission)
        {
            // The request entity carries the filter, and no UserID is passed.
            SydeBex.Entity.Quality.QualityRecordE_GetByUserID t_GetByUserIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordE_GetByUserID>(DataJson);
            // Revise sheets looked up through the creating user.
            List<SydeBex.Entity.Quality.QualityRecordE> t_list = new BLL.Quality.QualityRecord().GetReviseByCreateUserID(t_GetByUserIDEntity);

            packrequest.Data = t_GetByUserIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecord_GetReviewByCreateUserID 品质提升巡检单复查单-GET
        /// <summary>
        /// 品质提升巡检单复查单-GET
        /// </summary>
        public void QualityRecord_GetReviewByCreateUserID(long UserID, string DataJson, int specialPermission)
        {
            // Same request and response types as the other record list handlers.
            SydeBex.Entity.Quality.QualityRecordE_GetByUserID t_GetByUserIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordE_GetByUserID>(DataJson);
            // Review sheets looked up through the creating user.
            List<SydeBex.Entity.Quality.QualityRecordE> t_list = new BLL.Quality.QualityRecord().GetReviewByCreateUserID(t_GetByUserIDEntity);

            packrequest.Data = t_GetByUserIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecord_GetReviseByManageUserID 品质提升巡检单整改单-GET
        /// <summary>
        /// 品质提升巡检单整改单-GET
        /// </summary>
        public void QualityRecord_GetReviseByManageUserID(long UserID, string DataJson, int specialPermission)
        {
            // Same request entity as its siblings.
            SydeBex.Entity.Quality.QualityRecordE_GetByUserID t_GetByUserIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordE_GetByUserID>(DataJson);
            // Revise sheets looked up through the management user.
            List<SydeBex.Entity.Quality.QualityRecordE> t_list = new BLL.Quality.QualityRecord().GetReviseByManageUserID(t_GetByUserIDEntity);

            packrequest.Data = t_GetByUserIDEntity;
            packresponse.Data = GetResponseData(t_list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region QualityRecordDetail_GetReviseCount 品质整改统计项-GET
        /// <summary>
        /// 品质整改统计项-GET
        /// </summary>
        public void QualityRecordDetail_GetReviseCount(long UserID, string DataJson, int specialPermission)
        {
            // The request type doubles as the response row type, as in the review count handler.
            SydeBex.Entity.Quality.QualityRecordDetailE_GetParentIDsByRecordID t_GetParentIDEntity = JsonConvert.DeserializeObject<SydeBex.Entity.Quality.QualityRecordDetailE_GetParentIDsByRecordID>(DataJson);
            // Unlike GetReviewCount, GetReviseCount also receives the handler's UserID, so the
            // counts can differ by caller.
            List<SydeBex.Entity.Quality.QualityRecordDetailE_GetParentIDsByRecordID> t_list = new BLL.Quality.QualityRecordDetail().GetReviseCount(t_GetParentIDEntity, UserID);

            packrequest.Data = t_GetParentIDEntity;
            packresponse.Data = GetResponseData(t_list);
            // Serialized last, after Data has been replaced, so Response holds these counts.
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion
    }
}
