/*
 * Exposes quality-inspection, special-patrol, service-delay and CRM service-creation operations as
 * request handlers on the shared Package object. Most handlers deserialize the DataJson string
 * into a request type, pass it to a business-layer class, and wrap the result with
 * GetResponseData. Each handler then serializes packresponse into Response, so these instance
 * members carry the outcome rather than a return value. Where a handler stores the request in
 * packrequest.Data, it does so after the business call, so the object it holds is the one the call
 * worked on. Service creation runs in a fixed order: Addervice validates and resolves IDs, picks a
 * flow and its first action, ServiceInst inserts the record and starts the workflow, and the new
 * IDs are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SydeBex.Entity.Quality;
using COSystemLib.Base;
using COSystemLib.Ado;
using SydeBex.BLL.Quality;
using System.Data;

namespace SydeBex
{
    public partial class Package
    {
        #region 抽检工单

        /// <summary>
        /// 抽检结果上报(APP)
        /// </summary>
        /// <param name="UserID">人员ID</param>
        /// <returns></returns>
        public void QualitySurveyPlan_SaveResultByOpUserID(Int64 UserID, string DataJson, int specialPermission)
        {


            // A null or malformed DataJson surfaces here as a null request or a Json.NET
            // exception, before any business call runs.
            QualitySurveyPlanE_SaveResult request = JsonConvert.DeserializeObject<QualitySurveyPlanE_SaveResult>(DataJson);//获取请求对象
            // UserID is passed alongside the request, so the saved result is tied to the calling
            // user and not to any user ID inside the JSON.
            ReturnCode code = new QualitySurveyPlan().SaveResult(request, UserID);
            // The request is stored after SaveResult has run, so anything SaveResult changed on
            // the object is what packrequest holds.
            packrequest.Data = request;
            // A single ReturnCode goes through the non-generic GetResponseData overload, unlike
            // the list-returning handlers below.
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        
        /// <summary>
        /// 根据登陆人ID查询 项目抽检工单
        /// </summary>
        /// <param name="UserID">人员ID</param>
        /// <returns></returns>
        public void QualitySurveyPlan_GetByOpUserID_YF(Int64 UserID, string DataJson, int specialPermission)
        {

            QualitySurveyPlanE_GetPlan_YF_Request request = JsonConvert.DeserializeObject<QualitySurveyPlanE_GetPlan_YF_Request>(DataJson);//获取请求对象
            // UserID narrows the query in addition to the request filters; the returned list may
            // be empty, which still goes through GetResponseData.
            List<QualitySurveyPlanE_GetPlan_YF_Response> list = new QualitySurveyPlan().GetByOpUserID_YF(request, UserID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualitySurveyPlanE_GetPlan_YF_Response>(list); ;
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据ID查询 抽检问题
        /// </summary>
        /// <param name="UserID">人员ID</param>
        /// <returns></returns>
        public void QualitySurveyPlan_GetQuestionByID_YF(Int64 UserID, string DataJson, int specialPermission)
        {

            QualitySurveyPlanE_Result_YF_Request request = JsonConvert.DeserializeObject<QualitySurveyPlanE_Result_YF_Request>(DataJson);//获取请求对象
            // This lookup uses only the request; UserID is not passed on.
            List<QualitySurveyPlanE_Result_YF_Response> list = new QualitySurveyPlan().GetQuestion_YF(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualitySurveyPlanE_Result_YF_Response>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 抽检结果上报
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySurveyPlan_SaveResultByOpUserID_YF(Int64 UserID, string DataJson, int specialPermission)
        {


            QualitySurveyPlanE_SaveResult_YF request = JsonConvert.DeserializeObject<QualitySurveyPlanE_SaveResult_YF>(DataJson);//获取请求对象
            // This save takes only the request, with no UserID.
            ReturnCode code = new QualitySurveyPlan().SaveResult_YF(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }


        #endregion 

        #region 抽检结果上报(APP端)

        /// <summary>
        ///  抽检结果上报
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ThirdSurveyData_Save(Int64 UserID, string DataJson, int specialPermission)
        {


            ThirdSurveyData_SaveE request = JsonConvert.DeserializeObject<ThirdSurveyData_SaveE>(DataJson);//获取请求对象
            // UserID goes to SaveThirdSurveyData together with the request, so the save is tied to
            // the caller.
            ReturnCode code = new QualitySurveyPlan().SaveThirdSurveyData(request, UserID);

            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion 抽检结果上报(APP端)

        #region 短时高频
        /// <summary>
        /// 获取特巡计划列表页
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialPlanHomePageGetInfo(Int64 UserID, string DataJson, int specialPermission)
        {


            QualitySpecialPlan_Request request = JsonConvert.DeserializeObject<QualitySpecialPlan_Request>(DataJson);//获取请求对象
            // Filters come entirely from the deserialized QualitySpecialPlan_Request.
            List<QualitySpecialPlanHomePageInfoE> list = new QualitySpecialPlan().GetQualitySpecialPlanHomePageInfo(request);

            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualitySpecialPlanHomePageInfoE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 特巡计划下载列表 总记录数
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialPlanDownloadCount(Int64 UserID, string DataJson, int specialPermission)
        {


            QualitySpecialPlanE_DownRequest request = JsonConvert.DeserializeObject<QualitySpecialPlanE_DownRequest>(DataJson);//获取请求对象
            // This handler and QualitySpecialPlanDownloadList deserialize the same
            // QualitySpecialPlanE_DownRequest type, so a client can send one JSON body to both to
            // get the count and the page of rows.
            List<QualitySpecialPlanE_DownCount> list = new QualitySpecialPlan().GetQualitySpecialPlanDownloadCount(request);

            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualitySpecialPlanE_DownCount>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 特巡计划下载列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialPlanDownloadList(Int64 UserID, string DataJson, int specialPermission)
        {


            QualitySpecialPlanE_DownRequest request = JsonConvert.DeserializeObject<QualitySpecialPlanE_DownRequest>(DataJson);//获取请求对象
            // Same request type as the count handler above, but it returns the plan rows
            // themselves.
            List<QualitySpecialPlanE> list = new QualitySpecialPlan().GetQualitySpecialPlanDownloadList(request);

            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualitySpecialPlanE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取特巡点类型
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialPlanGetPointType(Int64 UserID, string DataJson, int specialPermission)
        {

            // DataJson is not read here, because GetSpecialCheckPointType takes no arguments.
            List<SpecialCheckPointTypeE> list = new QualitySpecialPlan().GetSpecialCheckPointType();

            // packrequest.Data is not assigned in this handler, so it keeps whatever value it
            // already had.
            packresponse.Data = GetResponseData<SpecialCheckPointTypeE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取特巡点详情
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialPlanDetailGetByPlanID(Int64 UserID, string DataJson, int specialPermission)
        {


            QualitySpecialPlan_Request request = JsonConvert.DeserializeObject<QualitySpecialPlan_Request>(DataJson);//获取请求对象
            // The detail lookup goes through QualitySpecialPlanDetail rather than
            // QualitySpecialPlan, although it reuses the plan request type.
            List<QualitySpecialPlanPointDetailE> list = new QualitySpecialPlanDetail().GetQualitySpecialPlanDetailByPlanID(request);

            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualitySpecialPlanPointDetailE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 打点保存(组名)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialPlanSave(Int64 UserID, string DataJson, int specialPermission)
        {


            // DataJson must be a JSON array here; a single object fails to deserialize into the
            // list.
            List<QualitySpecialPlanE_Save> request = JsonConvert.DeserializeObject<List<QualitySpecialPlanE_Save>>(DataJson);//获取请求对象
            ReturnCode code = new QualitySpecialPlan().QualitySpecialPlanSave(request);

            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 保存特巡详情
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialPlanDetailUpload(Int64 UserID, string DataJson, int specialPermission)
        {


            List<QualitySpecialPlanDetailE_Save> request = JsonConvert.DeserializeObject<List<QualitySpecialPlanDetailE_Save>>(DataJson);//获取请求对象
            // The whole uploaded list is handed to the business layer in one call, and one
            // ReturnCode comes back for all of it.
            ReturnCode code = new QualitySpecialPlan().QualitySpecialPlanDetailUpload(request);

            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion 短时高频

        #region 特巡计划
        /// <summary>
        /// 特巡计划 根据计划id 获取问题类型并标识哪些是问题
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialReviseGetQuery(Int64 UserID, string DataJson, int specialPermission)
        {

            QualitySpecialPlan_Request request = JsonConvert.DeserializeObject<QualitySpecialPlan_Request>(DataJson);//获取请求对象
            // The revise query takes the same QualitySpecialPlan_Request as the plan detail
            // lookup.
            List<QualitySpecialReviseE> list = new QualitySpecialPlanDetail().QualitySpecialReviseGetQuery(request);

            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualitySpecialReviseE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取原因与解决办法
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialReasonAndSolutionGetByQuery(Int64 UserID, string DataJson, int specialPermission)
        {

            // The request is only deserialized so that it can be echoed in packrequest; the query
            // below takes no arguments.
            QualityPlanE_User request = JsonConvert.DeserializeObject<QualityPlanE_User>(DataJson);//获取请求对象
            List<QualitySpecialReasonAndSolutionE> list = new QualitySpecialPlan().QualitySpecialReasonAndSolutionGetByQuery();

            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualitySpecialReasonAndSolutionE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        ///特巡计划保存修改 
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialReviseSave(Int64 UserID, string DataJson, int specialPermission)
        {


            List<QualitySpecialReviseE_Save> request = JsonConvert.DeserializeObject<List<QualitySpecialReviseE_Save>>(DataJson);//获取请求对象
            // DataJson must be a JSON array of revise items, which are saved in one call.
            ReturnCode code = new QualitySpecialPlanDetail().QualitySpecialReviseSave(request);

            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取特巡计划详情日志
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialDetailLogGetQuery(Int64 UserID, string DataJson, int specialPermission)
        {

            QualitySpecialReviseE request = JsonConvert.DeserializeObject<QualitySpecialReviseE>(DataJson);//获取请求对象
            // The log lookup reuses QualitySpecialReviseE as its request shape and passes it whole
            // to the detail class.
            List<QualitySpecialPlanDetailLogE> list = new QualitySpecialPlanDetail().QualitySpecialDetailLogGetByDetailID(request);

            packrequest.Data = request;
            packresponse.Data = GetResponseData<QualitySpecialPlanDetailLogE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 添加 特巡计划详情日志
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialDetailLogSave(Int64 UserID, string DataJson, int specialPermission)
        {


            List<QualitySpecialDetailLog_Save> request = JsonConvert.DeserializeObject<List<QualitySpecialDetailLog_Save>>(DataJson);//获取请求对象
            // DataJson must be a JSON array; all log entries go to QualitySpecialDetailLogSave in
            // one call.
            ReturnCode code = new QualitySpecialPlanDetail().QualitySpecialDetailLogSave(request);

            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion 特巡计划
        #region 临时催办接口
        /// <summary>
        /// 设置订单临时催办
        /// </summary>
        /// <param name="DataJson"></param>
        /// <param name="UserID"></param>
        public void ServiceDelayAdd(Int64 UserID, string DataJson, int specialPermission)
        {
            // A null or malformed DataJson leaves entity null or throws, and the next line would
            // then fail before SetDelay runs.
            ServiceLib.Entity.DelayEntity entity = JsonConvert.DeserializeObject<ServiceLib.Entity.DelayEntity>(DataJson);
            // The caller's UserID overwrites any DelayUserID sent in the JSON, so the delay is
            // recorded against the calling user.
            entity.DelayUserID = UserID;
            // Starts at 0 and is filled through the ref argument; if SetDelay does not assign it,
            // 0 is returned to the client.
            Int64 DelayDays = 0;

            // SetDelay reports its outcome as a ReturnCode and its day count through DelayDays.
            ReturnCode code = entity.SetDelay(ref DelayDays);
            ServiceLib.Entity.DelayDay entit = new ServiceLib.Entity.DelayDay();
            entit.DelayDays = DelayDays;
            // The day count is wrapped in a one-element list so it can use the list overload of
            // GetResponseData together with the ReturnCode.
            packresponse.Data = GetResponseData<ServiceLib.Entity.DelayDay>(new List<ServiceLib.Entity.DelayDay> { entit }, code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取订单临时催办列表
        /// </summary>
        /// <param name="DataJson"></param>
        /// <param name="UserID"></param>
        public void ServiceDelayList(Int64 UserID, string DataJson, int specialPermission)
        {
            ServiceLib.Entity.DelayEntity entity = JsonConvert.DeserializeObject<ServiceLib.Entity.DelayEntity>(DataJson);

            // GetDelay fills returncode through ref, so it starts as a fresh ReturnCode.
            ReturnCode returncode = new ReturnCode();
            // Only ServicesID from the deserialized entity is used as the filter.
            DataTable dt = new ServiceLib.Service().GetDelay(entity.ServicesID, ref returncode);
            // Converts the DataTable rows into typed DelayEntity items for the response list.
            NSList<ServiceLib.Entity.DelayEntity> delist = new NSList<ServiceLib.Entity.DelayEntity>(dt);
            packresponse.Data = GetResponseData<ServiceLib.Entity.DelayEntity>(delist, returncode);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion 临时催办接口

        #region CRM 服务接口
        /// <summary>
        /// 客户添加服务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CRMServiceAddService(Int64 UserID, string DataJson, int specialPermission)
        {
            // The service data comes entirely from DataJson; UserID is not applied to the model
            // here.
            SydeBex.BLL.CRM.ServiceManagement.ServiceOwner entity = JsonConvert.DeserializeObject<SydeBex.BLL.CRM.ServiceManagement.ServiceOwner>(DataJson);
            // Starts empty and gets one entry only when Addervice creates the service, so a failed
            // call returns an empty list with the error code.
            List<SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt> Orders = new List<SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt>();
            ReturnCode code = Addervice(entity, ref Orders);

            // The response carries both the ReturnCode and the list, so the client can check the
            // code and read the new IDs from the same payload.
            packresponse.Data = GetResponseData<SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt>(Orders, code);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #region 客户添加服务
        /// <summary>
        /// 新增服务
        /// </summary>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Addervice(BLL.CRM.ServiceManagement.ServiceOwner model, ref System.Collections.Generic.List<BLL.CRM.ServiceManagement.ServiceOwnerVt> modelVt)
        {
            // dt is reused for each lookup below and replaced by the result of each call.
            DataTable dt = new DataTable();
            BLL.CRM.ServiceManagement.ServiceRepair sr = new BLL.CRM.ServiceManagement.ServiceRepair();
            // This default success code is returned only when no later step replaces it;
            // ServiceInst's result replaces it on the normal path.
            COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode() { Code = 0, Summary = "处理成功" };
            // When both MYPrecinctID and CustomerRoomCode are non-blank, AdderviceYGC handles the
            // request and none of the validation or lookups below run.
            if (!string.IsNullOrWhiteSpace(model.MYPrecinctID) && !string.IsNullOrWhiteSpace(model.CustomerRoomCode))
            {
                return AdderviceYGC(model, modelVt);
            }
            //项目Id和房号Id字符串类型的去获取数值类型的Id
            if (COSystemLib.Base.PublicFuction.CNullToInt64(model.PrecinctID) == 0 && COSystemLib.Base.PublicFuction.CNullToStr(model.PrecinctName) == "")
            {
                //未交付完毕的情况下。容许项目的id没有，但是名字不能为空
                code = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "项目id项目名称为空") };
                // Each validation failure returns at once with Code -100 and a message naming the
                // missing field, and nothing is written.
                return code;
            }
            // A room is accepted if either its numeric ID or its name is present; CNullToInt64
            // turns a missing ID into 0.
            if (COSystemLib.Base.PublicFuction.CNullToInt64(model.CustomerRoomID) == 0 && COSystemLib.Base.PublicFuction.CNullToStr(model.CustomerRoomName) == "")
            {
                code = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "房号id房号名称为空") };
                return code;
            }
            // IsNullOrEmpty rejects null and "", but a name made only of spaces passes this check.
            if (string.IsNullOrEmpty(model.ContactName))
            {
                code = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "联系人(ContactName)信息不能为空！") };
                return code;
            }
            // Contact phone is required in the same way as the contact name.
            if (string.IsNullOrEmpty(model.ContactPhone))
            {
                code = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "联系(ContactPhone)电话不能为空！") };
                return code;
            }
            // With no numeric project ID, the name is resolved to an ID; otherwise the given ID is
            // checked for existence.
            if (COSystemLib.Base.PublicFuction.CNullToInt64(model.PrecinctID) == 0)
            {
                dt = new DataTable();
                // An empty ID argument makes the lookup go by name; the first matching row wins if
                // several come back.
                dt = new ServiceLib.Service().GetPrecinctIDByShortNameOrId(model.PrecinctName, "");
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Both ID and name are overwritten from the row, so the stored project name is
                    // the HouseName from the lookup, not what the client sent.
                    model.PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                    model.PrecinctName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);
                }
                else
                {
                    code = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "项目名称(" + model.PrecinctName + ")对应的id不存在") };
                    return code;
                }
            }
            else
            {
                dt = new DataTable();
                // An empty name argument makes the same lookup go by ID; a row count of 0 means
                // the ID is not known.
                dt = new ServiceLib.Service().GetPrecinctIDByShortNameOrId("", model.PrecinctID.ToString());
                if (dt.Rows.Count == 0)
                {
                    code = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "项目id(" + model.PrecinctID + ")不存在") };
                    return code;
                }
            }

            // The room is resolved with the same GetPrecinctIDByShortNameOrId lookup as the
            // project, first by name when no ID is given.
            if (COSystemLib.Base.PublicFuction.CNullToInt64(model.CustomerRoomID) == 0)
            {
                dt = new DataTable();
                // As with the project, the first matching row supplies both the room ID and the
                // stored room name.
                dt = new ServiceLib.Service().GetPrecinctIDByShortNameOrId(model.CustomerRoomName, "");
                if (dt != null && dt.Rows.Count > 0)
                {
                    model.CustomerRoomID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                    model.CustomerRoomName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);
                }
                else
                {
                    code = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "房号名称(" + model.CustomerRoomName + ")对应的id不存在") };
                    return code;
                }
            }
            else
            {
                dt = new DataTable();
                // Checks that the given room ID exists, using the ID argument of the shared
                // lookup.
                dt = new ServiceLib.Service().GetPrecinctIDByShortNameOrId("", model.CustomerRoomID.ToString());
                if (dt.Rows.Count == 0)
                {
                    code = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "房号id(" + model.CustomerRoomID + ")不存在") };
                    return code;
                }
            }
            //获取流程id
            model.FlowID = new ServiceLib.Service().FindDefaultFlowID(model.StyleID, COSystemLib.Base.PublicFuction.CNullToInt((model.CreateUserID > 0 ? model.CreateUserID : SystemUsers.UserID)), model.PrecinctID, COSystemLib.Base.PublicFuction.CNullToInt(model.ServiceTypeID));
            // FlowID 0 means no flow fits the style, user, project and service type.
            // FindDefaultFlowID receives ServiceTypeID as sent by the client, because the
            // style-based ServiceTypeID is only looked up further down.
            if (model.FlowID == 0)
            {
                code = new ReturnCode() { Code = -100, Summary = string.Format("事事务创建失败！\n详细错误：{0}", "未找到相关流程") };
                return code;
            }
            System.Data.DataRow nextAction = null;
            // Service creation always starts at step 1 of the flow.
            model.StepID = 1;
            // Passing IsDirectReply 0 and ActionFlag 0 sends the lookup into its fallback cascade,
            // which tries audit actions first, then ending actions, then direct reply, then any
            // ActionFlag=1 action.
            nextAction = GetOwnerActionByFlowIDAndStepID((int)model.FlowID, model.StepID, 0, 0);
            if (nextAction != null)
            {
                // When no action row is found, these fields keep whatever values the client sent
                // and are then given defaults below.
                model.StepFlag = COSystemLib.Base.PublicFuction.CNullToInt64(nextAction["StepFlag"]);
                model.ActionFlag = COSystemLib.Base.PublicFuction.CNullToInt(nextAction["ActionFlag"]);
                model.ActionId = COSystemLib.Base.PublicFuction.CNullToInt(nextAction["ActionId"]);
                model.ActionName = COSystemLib.Base.PublicFuction.CNullToStr(nextAction["ActionName"]);
                model.NextStepID = COSystemLib.Base.PublicFuction.CNullToInt(nextAction["JumpStep"]);
                model.FixStepUserWay = COSystemLib.Base.PublicFuction.CNullToInt(nextAction["FixStepUserWay"]);
            }

            // ActionFlag defaults to 1 when the row gave 0 or nothing.
            model.ActionFlag = model.ActionFlag > 0 ? model.ActionFlag : 1;

            // This check runs before StepFlag gets its default of 1, so a flow whose StepFlag is 0
            // never sets IsChoice. For example, StepFlag 2 with ActionFlag 3 gives IsChoice 1,
            // while StepFlag 0 with ActionFlag 3 leaves IsChoice unchanged and StepFlag then
            // becomes 1.
            if (model.StepFlag == 1 || model.StepFlag == 2) //当前可用servicetype.servicelevel
            {
                //下一步可用 ServiceType.EmergencyLevel
                if (model.ActionFlag == 2 || model.ActionFlag == 3 || model.ActionFlag == 4)
                {
                    // IsChoice 1 makes ServiceInst perform the first action right away and assign
                    // next-step users.
                    model.IsChoice = 1;
                }
            }
            // Any StepFlag of 0 or less becomes 1 once the IsChoice check has already been made.
            model.StepFlag = model.StepFlag > 0 ? model.StepFlag : 1;

            dt = new DataTable();
            // ServiceLevel is taken from the style when a row exists; otherwise the client's value
            // stays.
            dt = new ServiceLib.Service().GetServiceLevelByStyleID(model.StyleID);
            if (dt != null && dt.Rows.Count > 0)
                model.ServiceLevel = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["LevelID"]);
            dt = new DataTable();
            // ServiceTypeID is required: it comes from the style and Site, and with no match the
            // request fails with Code -100.
            dt = new ServiceLib.Service().GetServiceTypeIDByStyleID(model.StyleID, COSystemLib.Base.PublicFuction.CNullToInt(model.Site));
            if (dt != null && dt.Rows.Count > 0)
                model.ServiceTypeID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["ServiceTypeID"]);
            else
            {
                code = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "未找到相关分类") };
                return code;
            }
            // Only an empty string is replaced; a null ContactAddress stays null, and likewise for
            // CustomerName below.
            model.ContactAddress = model.ContactAddress == "" ? model.CustomerRoomName : model.ContactAddress;
            model.CustomerName = model.CustomerName == "" ? model.ContactName : model.CustomerName;
            // Reception defaults to the current system user when no receiver ID is given.
            model.ReceptionUserID = COSystemLib.Base.PublicFuction.CNullToInt64(model.ReceptionUserID) == 0 ? SystemUsers.UserID : model.ReceptionUserID;
            // An empty ReceptionDate becomes the current time formatted by DateTime.ToString,
            // which follows the server's culture.
            model.ReceptionDate = model.ReceptionDate == "" ? DateTime.Now.ToString() : model.ReceptionDate;
            // A new file ID is assigned on every call, replacing any ReportPhoto sent by the
            // client.
            model.ReportPhoto = new SystemFile().getFileId();
            // ServiceInst returns 100 on success and -1 on failure, so only a positive code counts
            // as created.
            code = ServiceInst(model);
            SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt model1 = new SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt();

            // The result entry is added only on success, which keeps modelVt empty for any
            // failure.
            if (code.Code > 0)
            {
                model1.BusinessID = model.BusinessID;
                model1.ReportPhoto = model.ReportPhoto;
                // ServicesID is read back through BusinessID instead of being taken from
                // ServiceInst, because ServiceInst keeps it in a local variable.
                model1.ServicesID = new ServiceLib.Service().GetServicesIDByID(model1.BusinessID);
                modelVt.Add(model1);
            }

            // Returns the code produced by ServiceInst; callers read the new IDs from modelVt.
            return code;
        }
        /// <summary>
        ///  根据FlowID获取开始环节Action
        /// </summary>
        /// <returns></returns>
        public System.Data.DataRow GetOwnerActionByFlowIDAndStepID(int FlowID, int StepID, int IsDirectReply, int ActionFlag)
        {
            // Picks one action row for a flow step, or returns null when the step has no actions
            // or none match the chosen rules.
            WorkFlowLib.WorkFlow wf = new WorkFlowLib.WorkFlow();
            System.Data.DataRow nextAction = null;
            // Every matching rule below takes the first row that Select returns, so the row order
            // of this table decides ties.
            System.Data.DataTable dt = wf.GetActionsByFlowIDAndStepID(FlowID, StepID); // 改 取协作环节
            // A null or empty table skips all rules and null is returned.
            if (dt != null && dt.Rows.Count > 0)
            {
                System.Data.DataRow[] drs = null;
                // ActionFlag 1 asks for a temporary-save action: JumpStep 3 is preferred, then any
                // ActionFlag=1 row whose JumpStep is not 4.
                if (ActionFlag == 1)
                {
                    // DataTable.Select returns an empty array when nothing matches, so the Length
                    // check is what drives the fallback.
                    drs = dt.Select(" ActionFlag=1 and JumpStep=3 ");
                    if (drs != null && drs.Length > 0)
                    {
                        nextAction = drs[0];
                    }
                    else
                    {
                        drs = dt.Select(" ActionFlag=1 and JumpStep<>4 ");
                        if (drs != null && drs.Length > 0)
                        {
                            nextAction = drs[0];
                        }
                        else
                        {
                            // Only this branch throws; every other path returns null when nothing
                            // matches.
                            throw new Exception("当前步骤没有暂存权限!");
                        }
                    }
                }
                else
                {
                    // For direct replies only ActionFlag=5 is accepted, with no fallback, so a
                    // step without it yields null.
                    if (IsDirectReply == 1) // 业主报事 客服标识
                    {
                        // Nothing else is tried in this branch, even if the step has other
                        // actions.
                        drs = dt.Select(" ActionFlag=5");
                        if (drs != null && drs.Length > 0) // 特殊处理 直接回复
                        {
                            nextAction = drs[0];
                        }
                    }
                    else
                    {
                        // Fallback order for a normal start: ActionFlag 2 or 3, then 1 with
                        // JumpStep 4, then 4 with JumpStep 4, then any 4, then 5, then any 1. For
                        // example, a step with rows (1, JumpStep 2) and (4, JumpStep 3) matches
                        // nothing until the plain ActionFlag=4 rule, which returns the second row.
                        drs = dt.Select(" ActionFlag=2 or ActionFlag = 3");
                        if (drs != null && drs.Length > 0)
                        {
                            nextAction = drs[0]; // 审核权限
                        }
                        else
                        {
                            // Reached only when the step has no ActionFlag 2 or 3 row.
                            drs = dt.Select(" ActionFlag=1 and JumpStep=4");
                            if (drs != null && drs.Length > 0)
                            {
                                nextAction = drs[0]; // 获取下一步终结权限
                            }
                            else
                            {
                                // Prefers an ActionFlag 4 row that jumps to step 4 before any
                                // other ActionFlag 4 row.
                                drs = dt.Select(" ActionFlag=4 and JumpStep=4");
                                if (drs != null && drs.Length > 0)
                                {
                                    nextAction = drs[0]; // 终结权限
                                }
                                else
                                {
                                    // Any ActionFlag 4 row, whatever its JumpStep.
                                    drs = dt.Select(" ActionFlag=4"); // 后台流程定义时一个步骤 只应该有一个终结权限或工作权限 
                                    if (drs != null && drs.Length > 0)
                                    {
                                        nextAction = drs[0];
                                    }
                                    else
                                    {
                                        // Direct-reply actions are used here only after every
                                        // ActionFlag 4 option has failed.
                                        drs = dt.Select(" ActionFlag=5");
                                        if (drs != null && drs.Length > 0) // 特殊处理 直接回复
                                        {
                                            nextAction = drs[0];
                                        }
                                        else
                                        {
                                            // The last resort is any ActionFlag=1 row; if there is
                                            // none, nextAction stays null.
                                            drs = dt.Select(" ActionFlag=1");
                                            if (drs != null && drs.Length > 0)
                                            {
                                                nextAction = drs[0];
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Null is a valid result, and Addervice then falls back to its defaults.
            return nextAction;
        }

        /// <summary>
        /// 新增报事
        /// </summary>
        /// <param name="model">报事信息</param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode ServiceInst(BLL.CRM.ServiceManagement.ServiceOwner model)
        {
            // Code 100 marks success and is changed to -1 only inside the two catch blocks below.
            COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode();
            code.Code = 100;
            // A positive CustomerID selects customer type 2; otherwise type 1 is used.
            int customerType = model.CustomerID > 0 ? 2 : 1; // 旧版标识 保留 1
            int IsPublicComplaints = 0;
            Int64 ServicesID = 0;
            // The title is the contact name followed by the style's flow title; it is used for
            // both the record and the workflow instance.
            string Title = model.ContactName + "的" + ServiceLib.Service.getflowTitle(model.StyleID);
            // The company ID string depends only on whether CustomerID is positive, in the same
            // way as customerType.
            string companyID = model.CustomerID > 0 ? "1" : "4";
            try
            {
                // The two calls differ only in the trailing CustomerPhone argument, which is
                // passed only when the phone is non-blank.
                if (!string.IsNullOrWhiteSpace(model.CustomerPhone))
                    model.BusinessID = new ServiceLib.Service().ServiceOwnerInst(model.PrecinctID, model.CustomerID, companyID, model.CustomerName, model.CustomerRoomID, model.CustomerRoomName, model.ContactName, model.ContactPhone, model.ContactAddress, model.ServiceTypeID, model.ServiceLevel,
                        model.Sources, Title, model.Content, model.AppointDate, model.ReceptionUserID, model.FlowID, model.ReportPhoto, customerType, IsPublicComplaints, 0, 0, 0, model.ReceptionDate, model.Ftype, model.ServiceCode, out ServicesID, model.CustomerPhone);
                else
                    model.BusinessID = new ServiceLib.Service().ServiceOwnerInst(model.PrecinctID, model.CustomerID, companyID, model.CustomerName, model.CustomerRoomID, model.CustomerRoomName, model.ContactName, model.ContactPhone, model.ContactAddress, model.ServiceTypeID, model.ServiceLevel,
                        model.Sources, Title, model.Content, model.AppointDate, model.ReceptionUserID, model.FlowID, model.ReportPhoto, customerType, IsPublicComplaints, 0, 0, 0, model.ReceptionDate, model.Ftype, model.ServiceCode, out ServicesID);
            }
            catch (Exception ex)
            {
                // ServicesID stays 0 when the insert throws, so the workflow block below is
                // skipped and the code remains -1.
                code.Code = -1;
                code.Summary = "新增报事异常," + ex.Message;
            }

            // The workflow starts only after the insert has produced a positive ServicesID.
            if (ServicesID > 0)
            {
                try
                {
                    WorkFlowLib.WorkFlow wf = new WorkFlowLib.WorkFlow();
                    string opUserID = SystemUsers.UserID.ToString();
                    // For Sources 9 the reporting user depends on a system parameter: any value
                    // other than 1 makes the system user "-1" the operator.
                    if (model.Sources == 9)
                    {
                        // CNullToInt turns a missing or non-numeric parameter into 0, which sets
                        // opUserID to "-1".
                        bool isReport = COSystemLib.Base.PublicFuction.CNullToInt(new SystemParamValue().getParamValue("772301", "4")) == 1;
                        if (!isReport)
                            opUserID = "-1";//自动信息为电商平台用户时修改信息上报人为系统用户
                    }
                    // start2 returns the progress ID that links the users and the activity below
                    // to this service's workflow instance.
                    int prgID = wf.start2(COSystemLib.Base.PublicFuction.CNullToStr(model.FlowID), COSystemLib.Base.PublicFuction.CNullToStr(ServicesID), opUserID, Title);
                    // Step 1 users are registered for the new progress before any action is taken.
                    wf.WF_ProgressUserInsert(prgID, model.FlowID, 1, GetFlowUser(model.FlowID.ToString(), "1", model.CustomerRoomID.ToString(), model.PrecinctID.ToString(), 0));
                    // 暂存权限的下一步人员名单 从协作环节取
                    model.NextStepID = model.NextStepID > 0 ? model.NextStepID : 2;
                    // NextStepID and ActionId default to 2 when neither the flow action nor the
                    // client set a positive value.
                    model.ActionId = model.ActionId > 0 ? model.ActionId : 2;
                    // A negative FixStepUserWay becomes 0, which assigns users the same way as
                    // case 0 below.
                    model.FixStepUserWay = model.FixStepUserWay >= 0 ? model.FixStepUserWay : 0;
                    ServiceLib.Mobile.Service mblServ = new ServiceLib.Mobile.Service();
                    // The activity is loaded for the step Addervice set, normally step 1.
                    COSystemLib.Business.Workflow.Activity activity = ServiceLib.Mobile.Service.GetActivity(COSystemLib.Base.PublicFuction.CNullToInt64(prgID), COSystemLib.Base.PublicFuction.CNullToInt64(model.FlowID), COSystemLib.Base.PublicFuction.CNullToInt64(model.StepID));

                    // A new activity is saved first so that it exists before it is read and acted
                    // on.
                    if (!activity.IsPersistent) // 待办与文件功能
                    {
                        activity.save(); // 第一个环节结果
                    }
                    // read is called on every path, saved or not, before any action.
                    activity.read();

                    COSystemLib.Entities.EInformation inf = new COSystemLib.Entities.EInformation();
                    // The action name from the selected flow action becomes the advice text of the
                    // step result.
                    inf.Advice = model.ActionName;
                    inf.UserId = SystemUsers.UserID;
                    // Without IsChoice 1 the workflow stays at its first step with only step 1
                    // users assigned.
                    if (model.IsChoice == 1)
                    {
                        // Performs the chosen action on the current progress before next-step
                        // users are added.
                        activity.CurrProgress.doAction(activity, (long)model.ActionId, inf); // 保存环节结果
                        string NextStepUser = GetFlowUser(model.FlowID.ToString(), model.NextStepID.ToString(), model.CustomerRoomID.ToString(), model.PrecinctID.ToString(), 0);
                        // Only values 0 to 4 add next-step users; any other value leaves the next
                        // step with nobody assigned.
                        switch (model.FixStepUserWay)
                        {
                            // Cases 0 and 1 both insert the NextStepUser list computed above with
                            // the last argument 0.
                            case 0://全部人处理
                                wf.WF_ProgressUserInsert(COSystemLib.Base.PublicFuction.CNullToInt64(prgID), COSystemLib.Base.PublicFuction.CNullToInt64(model.FlowID), model.NextStepID, NextStepUser);
                                break;
                            // Same call and same user list as case 0.
                            case 1:
                                wf.WF_ProgressUserInsert(COSystemLib.Base.PublicFuction.CNullToInt64(prgID), COSystemLib.Base.PublicFuction.CNullToInt64(model.FlowID), model.NextStepID, NextStepUser); // 随机一人
                                break;
                            case 2:
                                // Case 2 recomputes the list with the last argument 1 instead of
                                // 0.
                                NextStepUser = GetFlowUser(model.FlowID.ToString(), model.NextStepID.ToString(), model.CustomerRoomID.ToString(), model.PrecinctID.ToString(), 1);
                                wf.WF_ProgressUserInsert(COSystemLib.Base.PublicFuction.CNullToInt64(prgID), COSystemLib.Base.PublicFuction.CNullToInt64(model.FlowID), model.NextStepID, NextStepUser); // 选人
                                break;
                            case 3:
                                // Recomputes the same arguments as the earlier call, so the list
                                // matches cases 0 and 1.
                                NextStepUser = GetFlowUser(model.FlowID.ToString(), model.NextStepID.ToString(), model.CustomerRoomID.ToString(), model.PrecinctID.ToString(), 0);
                                wf.WF_ProgressUserInsert(COSystemLib.Base.PublicFuction.CNullToInt64(prgID), COSystemLib.Base.PublicFuction.CNullToInt64(model.FlowID), model.NextStepID, NextStepUser); // 随机一人
                                break;
                            case 4:
                                // Case 4 takes its users from GetSupervisorUserID instead of the
                                // flow's step users.
                                NextStepUser =  new ServiceLib.Mobile.Service().GetSupervisorUserID();
                                wf.WF_ProgressUserInsert(COSystemLib.Base.PublicFuction.CNullToInt64(prgID), COSystemLib.Base.PublicFuction.CNullToInt64(model.FlowID), model.NextStepID, NextStepUser);
                                break;
                        }
                    }

                }
                catch (Exception e)
                {
                    // A workflow failure sets -1 after the record was already inserted and
                    // BusinessID set, so Addervice reports failure and returns no entry for that
                    // record.
                    code.Code = -1;
                    code.Summary = e.Message;
                }
            }
            // 100 is returned only when neither the insert nor the workflow threw.
            return code;
        }
        #endregion
        #endregion
    }
}
