/*
 * Each public handler turns a JSON request into a JSON reply for survey tasks, plant surveys,
 * third-party satisfaction, special inspections, service delays and service creation. Most
 * handlers follow the same steps: deserialize DataJson into a request type, call one business
 * method, store the request in packrequest.Data, wrap the result into packresponse.Data through
 * GetResponseData, and serialize packresponse into Response. These three members are shared state
 * that every call overwrites, so the caller reads Response right after each handler.
 * CRMServiceAddService hands off to Addervice, which validates the input and resolves the project
 * and the room. Addervice then picks a flow and its step-1 action through
 * GetOwnerActionByFlowIDAndStepID, fills the service level, the service type and other defaults,
 * calls ServiceInst, and reports the new IDs only on success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib.Base;
using COSystemLib.Ado;
using Newtonsoft.Json;
using SydeBex.Entity.Quality;
using SydeBex.BLL.Quality;
namespace SydeBex
{
    public partial class Package
    {     
        #region 查询任务
        /// <summary>
        /// 查询任务列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySurveyPlan_QueryList(long UserID, string DataJson, int specialPermission)
        {
            // The request is passed to the business layer as deserialized, with no checks made in
            // this handler.
            QualitySurveyPlanE_Query_Request entity = JsonConvert.DeserializeObject<QualitySurveyPlanE_Query_Request>(DataJson);
            int total = 0;
            // The list and the total come back separately; total is filled through the out
            // parameter and is not part of what GetResponseData receives.
            var list = new QualitySurveyPlan().QueryList(entity, UserID, out total);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualitySurveyPlanE_QueryList_Response>(list);
            // This must follow the previous line, because that line replaces packresponse.Data and
            // any earlier RecordCount would be lost.
            packresponse.Data.RecordCount = total;
            // The handler returns nothing; its whole output is this serialized string left in
            // Response.
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 查询任务对应的问题列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySurveyPlan_GetQuestionByID(long UserID, string DataJson, int specialPermission)
        {
            QualitySurveyPlanE_Result_Request entity = JsonConvert.DeserializeObject<QualitySurveyPlanE_Result_Request>(DataJson);
            // GetQuestion receives only the request, not the caller's UserID.
            var list = new QualitySurveyPlan().GetQuestion(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualitySurveyPlanE_Result_Response>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 保存调查问题填报内容
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySurveyPlan_SaveResultByOpUserID(long UserID, string DataJson, int specialPermission)
        {
            QualitySurveyPlanE_SaveResult entity = JsonConvert.DeserializeObject<QualitySurveyPlanE_SaveResult>(DataJson);
            // SaveResult receives the caller's UserID alongside the submitted content.
            var list = new QualitySurveyPlan().SaveResult(entity, UserID);
            packrequest.Data = entity;
            // Save results go through the non-generic GetResponseData overload instead of the
            // typed list overloads used by the queries.
            packresponse.Data = GetResponseData(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 花木调查
        /// <summary>
        /// 获取有权限的花木调查计划列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySurveyPlan_GetByOpUserID_YF(long UserID, string DataJson, int specialPermission)
        {
            QualitySurveyPlanE_GetPlan_YF_Request entity = JsonConvert.DeserializeObject<QualitySurveyPlanE_GetPlan_YF_Request>(DataJson);
            // The caller's UserID is passed together with the request to pick the plans returned.
            var list = new QualitySurveyPlan().GetByOpUserID_YF(entity, UserID);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualitySurveyPlanE_GetPlan_YF_Response>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 花木调查，查询计划对应的问题
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySurveyPlan_GetQuestionByID_YF(long UserID, string DataJson, int specialPermission)
        {
            QualitySurveyPlanE_Result_YF_Request entity = JsonConvert.DeserializeObject<QualitySurveyPlanE_Result_YF_Request>(DataJson);
            // This is the plant-survey counterpart of GetQuestion and likewise takes only the
            // request object.
            var list = new QualitySurveyPlan().GetQuestion_YF(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualitySurveyPlanE_Result_YF_Response>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 保存花木问题调查结果
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySurveyPlan_SaveResultByOpUserID_YF(long UserID, string DataJson, int specialPermission)
        {
            QualitySurveyPlanE_SaveResult_YF entity = JsonConvert.DeserializeObject<QualitySurveyPlanE_SaveResult_YF>(DataJson);
            // Unlike SaveResult, SaveResult_YF is called without the UserID, so only what the
            // payload itself carries reaches the save.
            var list = new QualitySurveyPlan().SaveResult_YF(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData(list);
            Response = JsonConvert.SerializeObject(packresponse);

        }
        #endregion

        /// <summary>
        /// 【移动端3.0】第三方满意度--------保存调查结果信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ThirdSurveyData_Save(long UserID, string DataJson, int specialPermission)
        {
            ThirdSurveyData_SaveE entity = JsonConvert.DeserializeObject<ThirdSurveyData_SaveE>(DataJson);
            // The third-party satisfaction save is handled by QualitySurveyPlan and receives the
            // caller's UserID.
            var list = new QualitySurveyPlan().SaveThirdSurveyData(entity, UserID);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #region  专项检查
        /// <summary>
        /// 【移动3.0】特殊检查计划表首页
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialPlanHomePageGetInfo(long UserID, string DataJson, int specialPermission)       
        {
            QualitySpecialPlan_Request entity = JsonConvert.DeserializeObject<QualitySpecialPlan_Request>(DataJson);
            // The home-page info for special plans is built from the request alone.
            var list = new QualitySpecialPlan().GetQualitySpecialPlanHomePageInfo(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualitySpecialPlanHomePageInfoE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 【移动3.0】下载列表的记录数
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialPlanDownloadCount(long UserID, string DataJson, int specialPermission)
        {
            // The count and the list handlers deserialize the same request type, so a client can
            // send one payload to both and get matching count and rows.
            QualitySpecialPlanE_DownRequest entity = JsonConvert.DeserializeObject<QualitySpecialPlanE_DownRequest>(DataJson);
            var list = new QualitySpecialPlan().GetQualitySpecialPlanDownloadCount(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualitySpecialPlanE_DownCount>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 【移动3.0】下载列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialPlanDownloadList(long UserID, string DataJson, int specialPermission)
        {
            QualitySpecialPlanE_DownRequest entity = JsonConvert.DeserializeObject<QualitySpecialPlanE_DownRequest>(DataJson);
            // The rows are wrapped as QualitySpecialPlanE while the count handler wraps
            // QualitySpecialPlanE_DownCount, so the two replies differ in data shape.
            var list = new QualitySpecialPlan().GetQualitySpecialPlanDownloadList(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualitySpecialPlanE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 【移动3.0】点类型
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialPlanGetPointType(long UserID, string DataJson, int specialPermission)
        {
            // The point types are fetched with no arguments; DataJson is not read and
            // packrequest.Data is not assigned by this handler.
            var list = new QualitySpecialPlan().GetSpecialCheckPointType();
            packresponse.Data = GetResponseData<SpecialCheckPointTypeE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 【移动3.0】点列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialPlanDetailGetByPlanID(long UserID, string DataJson, int specialPermission)
        {
            QualitySpecialPlan_Request entity = JsonConvert.DeserializeObject<QualitySpecialPlan_Request>(DataJson);
            // Point details come from QualitySpecialPlanDetail, keyed by the same request type
            // that the home-page handler uses.
            var list = new QualitySpecialPlanDetail().GetQualitySpecialPlanDetailByPlanID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualitySpecialPlanPointDetailE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 【移动3.0】保存计划表下载的数据
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialPlanSave(long UserID, string DataJson, int specialPermission)
        {
            // The payload here is a JSON array, and the whole list is saved in one business call.
            List<QualitySpecialPlanE_Save> entity = JsonConvert.DeserializeObject<List<QualitySpecialPlanE_Save>>(DataJson);
            var list = new QualitySpecialPlan().QualitySpecialPlanSave(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 【移动3.0】上传计划表详细内容
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialPlanDetailUpload(long UserID, string DataJson, int specialPermission)
        {
            List<QualitySpecialPlanDetailE_Save> entity = JsonConvert.DeserializeObject<List<QualitySpecialPlanDetailE_Save>>(DataJson);
            // The uploaded detail rows are a JSON array handed as a whole to QualitySpecialPlan.
            var list = new QualitySpecialPlan().QualitySpecialPlanDetailUpload(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 【移动3.0】T+过面前打的问题
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialReviseGetQuery(long UserID, string DataJson, int specialPermission)
        {
            QualitySpecialPlan_Request entity = JsonConvert.DeserializeObject<QualitySpecialPlan_Request>(DataJson);
            // The revise query is served by QualitySpecialPlanDetail with the plan request type.
            var list = new QualitySpecialPlanDetail().QualitySpecialReviseGetQuery(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualitySpecialReviseE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 【移动3.0】不符合原因及整改措施查询--------------初始化
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialReasonAndSolutionGetByQuery(long UserID, string DataJson, int specialPermission)
        {
            QualityPlanE_User entity = JsonConvert.DeserializeObject<QualityPlanE_User>(DataJson);
            // The reason-and-solution query takes no arguments; the deserialized entity is only
            // echoed back in packrequest.Data.
            var list = new QualitySpecialPlan().QualitySpecialReasonAndSolutionGetByQuery();
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualitySpecialReasonAndSolutionE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 【移动3.0】T+不过--------保存明细
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialReviseSave(long UserID, string DataJson, int specialPermission)
        {
            List<QualitySpecialReviseE_Save> entity = JsonConvert.DeserializeObject<List<QualitySpecialReviseE_Save>>(DataJson);
            // The revise rows arrive as a JSON array and are saved by QualitySpecialPlanDetail in
            // a single call.
            var list = new QualitySpecialPlanDetail().QualitySpecialReviseSave(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 【移动3.0】eco检整改日志-------查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialDetailLogGetQuery(long UserID, string DataJson, int specialPermission)
        {
            QualitySpecialReviseE entity = JsonConvert.DeserializeObject<QualitySpecialReviseE>(DataJson);
            // The log query uses a QualitySpecialReviseE as its key, the same type the revise
            // query returns, so a row from that reply can be sent back here.
            var list = new QualitySpecialPlanDetail().QualitySpecialDetailLogGetByDetailID(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData<QualitySpecialPlanDetailLogE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 【移动3.0】eco检整改日志-------保存
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QualitySpecialDetailLogSave(long UserID, string DataJson, int specialPermission)
        {
            List<QualitySpecialDetailLog_Save> entity = JsonConvert.DeserializeObject<List<QualitySpecialDetailLog_Save>>(DataJson);
            // Log entries arrive as a JSON array and are saved together.
            var list = new QualitySpecialPlanDetail().QualitySpecialDetailLogSave(entity);
            packrequest.Data = entity;
            packresponse.Data = GetResponseData(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion

        #region 延时
        /// <summary>
        /// 新增延时
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ServiceDelayAdd(long UserID, string DataJson, int specialPermission)
        {
            ServiceLib.Entity.DelayEntity entity = JsonConvert.DeserializeObject<ServiceLib.Entity.DelayEntity>(DataJson);
            // The delaying user is always the caller's UserID, replacing any DelayUserID value
            // sent in the JSON.
            entity.DelayUserID = UserID;
            long reyDelayDays = 0;
            // SetDelay reports its outcome as a ReturnCode and writes the delay days through ref;
            // reyDelayDays starts at 0, so the reply carries 0 whenever SetDelay does not assign
            // it.
            ReturnCode rc = entity.SetDelay(ref reyDelayDays);   
            ServiceLib.Entity.DelayDay dd = new ServiceLib.Entity.DelayDay() { DelayDays = reyDelayDays };
            // The day count is wrapped in a one-element list, and rc is passed along so the
            // outcome code travels with the data.
            packresponse.Data = GetResponseData<ServiceLib.Entity.DelayDay>(new List<ServiceLib.Entity.DelayDay>() { dd }, rc);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 延时记录listService
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ServiceDelayList(long UserID, string DataJson, int specialPermission)
        {
            ServiceLib.Entity.DelayEntity entity = JsonConvert.DeserializeObject<ServiceLib.Entity.DelayEntity>(DataJson);
            ReturnCode returnCode = new ReturnCode();
            // Only ServicesID is read from the request; returnCode is filled by GetDelay through
            // ref and later goes into the reply.
            var dt = new ServiceLib.Service().GetDelay(entity.ServicesID, ref returnCode);          
            // The DataTable rows are turned into an NSList of DelayEntity so they can be wrapped
            // like the other typed lists.
            COSystemLib.Base.NSList<ServiceLib.Entity.DelayEntity> list = new COSystemLib.Base.NSList<ServiceLib.Entity.DelayEntity>(dt);
            packresponse.Data = GetResponseData<ServiceLib.Entity.DelayEntity>(list, returnCode);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        /// <summary>
        /// 预约预约服务事务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CRMServiceAddService(long UserID, string DataJson, int specialPermission)
        {

            #region 参数处理
            SydeBex.BLL.CRM.ServiceManagement.ServiceOwner entity = JsonConvert.DeserializeObject<SydeBex.BLL.CRM.ServiceManagement.ServiceOwner>(DataJson);
            // entity2 starts empty and is given to Addervice to fill; on Addervice's own path it
            // gains one entry only when ServiceInst succeeds, otherwise the reply carries an empty
            // list with the error code.
            List<SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt> entity2 = new List<SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt>();
            #endregion
            var returnCode = Addervice(entity, ref entity2);
            packresponse.Data = GetResponseData<SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt>(entity2, returnCode);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 预约预约服务事务
        /// </summary>
        /// <param name="model"></param>
        /// <param name="modelVt"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Addervice(SydeBex.BLL.CRM.ServiceManagement.ServiceOwner model, ref List<SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt> modelVt)
        {
            #region 参数处理
            DataTable dt = new DataTable();
            var svm = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair();
            COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode() { Code = 0, Summary = "处理成功" };     
           
            // When both MYPrecinctID and CustomerRoomCode are non-blank, the request is handed to
            // AdderviceYGC and none of the checks below run. The list is a reference type, so that
            // method can add to the caller's list even without ref.
            if (!string.IsNullOrWhiteSpace(model.MYPrecinctID) && !string.IsNullOrWhiteSpace(model.CustomerRoomCode))
            {
                return AdderviceYGC(model,modelVt);
            }   

            // A project needs a non-zero ID or a non-empty name. For example, PrecinctID 0 with
            // name "" is rejected with -100, while PrecinctID 0 with a non-empty name passes and
            // is resolved by name below.
            if (PublicFuction.CNullToInt64(model.PrecinctID) == 0 && PublicFuction.CNullToStr(model.PrecinctName) == "")
            {
                returnCode = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "项目id项目名称为空") };
                return returnCode;
            }
            // The room has the same rule as the project: a non-zero ID or a non-empty name,
            // otherwise -100.
            if (PublicFuction.CNullToInt64(model.CustomerRoomID) == 0 && PublicFuction.CNullToStr(model.CustomerRoomName) == "")
            {
                returnCode = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "房号id房号名称为空") };
                return returnCode;
            }
            // IsNullOrEmpty is used here, so a contact name made only of spaces passes this check.
            if (string.IsNullOrEmpty(model.ContactName))
            {
                returnCode = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "联系人(ContactName)信息不能为空！") };
                return returnCode;
            }
            if (string.IsNullOrEmpty(model.ContactPhone))
            {
                returnCode = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "联系(ContactPhone)电话不能为空！") };
                return returnCode;
            }
            #endregion

            #region PrecinctID处理 
            // With no usable ID the project is looked up by name, and the first matching row's ID
            // and HouseName replace the model's values, so when several rows match, the first one
            // wins.
            if (PublicFuction.CNullToInt64(model.PrecinctID) == 0)
            {
                dt = new DataTable();
                dt = new ServiceLib.Service().GetPrecinctIDByShortNameOrId(model.PrecinctName, "");
                if (dt != null && dt.Rows.Count > 0)
                {
                    model.PrecinctID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                    model.PrecinctName = PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);

                }
                else
                {
                     returnCode = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", ("项目名称("+model.PrecinctName+")对应的id不存在")) };
                    return returnCode;
                }
            }
            else
            {
                dt = new DataTable();
                // With an ID given, the lookup only confirms the ID exists; PrecinctName is left
                // as the client sent it.
                dt = new ServiceLib.Service().GetPrecinctIDByShortNameOrId("", model.PrecinctID.ToString());
                if (dt.Rows.Count == 0)
                {
                     returnCode = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "项目id("+model.PrecinctID+")不存在") };
                    return returnCode;
                }
            }
            #endregion

            #region CustomerRoomID处理 
            // The room name is resolved with the same lookup as the project name. If no row
            // matches, the request is rejected, as in the project branch above.
            if (PublicFuction.CNullToInt64(model.CustomerRoomID) == 0)
            {
                dt = new DataTable();
                dt = new ServiceLib.Service().GetPrecinctIDByShortNameOrId(model.CustomerRoomName, "");
                if (dt != null && dt.Rows.Count > 0)
                {
                    model.CustomerRoomID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                    // The resolved room name also becomes the default ContactAddress further down
                    // when the client sent an empty address.
                    model.CustomerRoomName = PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);

                }
                else
                {
                    returnCode = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", ("房号名称(" + model.CustomerRoomName + ")对应的id不存在")) };
                    return returnCode;
                }
            }
            else
            {
                dt = new DataTable();
                // As with the project, a given room ID is only checked for existence and the name
                // is kept unchanged.
                dt = new ServiceLib.Service().GetPrecinctIDByShortNameOrId("", model.CustomerRoomID.ToString());
                if (dt.Rows.Count == 0)
                {
                      returnCode = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "房号id("+model.CustomerRoomID+")不存在") };
                    return returnCode;
                }
            }
            #endregion

            // The flow lookup needs the PrecinctID resolved above, so it must come after the
            // project handling. It keys on StyleID, on CreateUserID when positive and otherwise
            // SystemUsers.UserID, and on the ServiceTypeID as sent by the client, since
            // ServiceTypeID is only re-read from StyleID and Site later.
            model.FlowID = new ServiceLib.Service().FindDefaultFlowID(model.StyleID, PublicFuction.CNullToInt((model.CreateUserID > 0 ? model.CreateUserID : SystemUsers.UserID)), model.PrecinctID, PublicFuction.CNullToInt(model.ServiceTypeID));
            // A FlowID of 0 means no flow was found, and creation stops with -100.
            if (model.FlowID == 0)
            {               
                 returnCode = new ReturnCode() { Code = -100, Summary = string.Format("事事务创建失败！\n详细错误：{0}", "未找到相关流程") };
                return returnCode;
            }

            DataRow dr = null;
            // A new service always starts at step 1. The lookup passes IsDirectReply 0 and
            // ActionFlag 0, so it takes the dispatch branch of GetOwnerActionByFlowIDAndStepID and
            // never its throwing stash branch.
            model.StepID = 1;
            dr = GetOwnerActionByFlowIDAndStepID(model.FlowID, model.StepID, 0, 0);
            // When no action row is found, StepFlag, ActionFlag and the other action fields keep
            // whatever the client sent, and the defaults below fill in the gaps.
            if (dr != null)
            {
                model.StepFlag = PublicFuction.CNullToInt64(dr["StepFlag"]);
                model.ActionFlag = PublicFuction.CNullToInt(dr["ActionFlag"]);
                model.ActionId = PublicFuction.CNullToInt(dr["ActionId"]);
                model.ActionName = PublicFuction.CNullToStr(dr["ActionName"]);
                model.NextStepID = PublicFuction.CNullToInt(dr["JumpStep"]);
                model.FixStepUserWay = PublicFuction.CNullToInt(dr["FixStepUserWay"]);
            }

            // A non-positive ActionFlag becomes 1 before the IsChoice check, so a missing flag
            // never sets IsChoice.
            model.ActionFlag = model.ActionFlag > 0 ? model.ActionFlag : 1;
            // IsChoice is tested before StepFlag gets its default. For example, StepFlag 0 with
            // ActionFlag 2 leaves IsChoice unset, and StepFlag only becomes 1 afterwards.
            if (model.StepFlag == 1 || model.StepFlag == 2)
            {
                if (model.ActionFlag == 2 || model.ActionFlag == 3 || model.ActionFlag == 4)
                {
                    model.IsChoice = 1;//构建时是否必须选择处理单位
                }
            }
            model.StepFlag = model.StepFlag > 0 ? model.StepFlag : 1;

            #region 服务分级解释
            dt = new DataTable();
            // The service level is optional; when no row is returned, ServiceLevel keeps its
            // incoming value and creation continues.
            dt = new ServiceLib.Service().GetServiceLevelByStyleID(model.StyleID);
            if (dt != null && dt.Rows.Count > 0)
                model.ServiceLevel = PublicFuction.CNullToInt(dt.Rows[0]["LevelID"]);
            #endregion

            //获取服务分类
            dt = new DataTable();
            // Unlike the level, the service type is required: it is looked up by StyleID and Site,
            // and a missing row ends creation with -100.
            dt = new ServiceLib.Service().GetServiceTypeIDByStyleID(model.StyleID,model.Site);
            if (dt != null && dt.Rows.Count > 0)
                model.ServiceTypeID = PublicFuction.CNullToInt(dt.Rows[0]["ServiceTypeID"]);
            else
            {
                return returnCode = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "未找到相关分类") };
                
            }

            // These defaults trigger only on an exact empty string; a null value compares unequal
            // to "" and is kept as null.
            model.ContactAddress = model.ContactAddress == "" ? model.CustomerRoomName : model.ContactAddress;
            model.CustomerName = model.CustomerName == "" ? model.ContactName : model.CustomerName;
            model.ReceptionUserID = PublicFuction.CNullToInt64(model.ReceptionUserID) == 0 ? SystemUsers.UserID : model.ReceptionUserID;
            // The default reception time is DateTime.Now turned into text with the current
            // culture's format.
            model.ReceptionDate = model.ReceptionDate == "" ? DateTime.Now.ToString() : model.ReceptionDate;
            // A fresh file ID is reserved for the report photo before insertion and is later
            // returned to the caller in the ServiceOwnerVt.
            model.ReportPhoto = new COSystemLib.Ado.SystemFile().getFileId();
            // ServiceInst writes the service from the fully prepared model, and a positive Code is
            // treated as success.
            returnCode = ServiceInst(model);
            //生成预约用户新事务ID,对应的图片
          SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt vt = new SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt();
            if (returnCode.Code > 0)
            {
                // BusinessID is read from the model after ServiceInst, so it must be filled by
                // that call for the reply to carry the new record's key.
                vt.BusinessID = model.BusinessID;
                vt.ReportPhoto = model.ReportPhoto;
                // The ServicesID sent back is looked up from the BusinessID, giving the client
                // both identifiers and the photo ID.
                vt.ServicesID = new ServiceLib.Service().GetServicesIDByID(vt.BusinessID);
                modelVt.Add(vt);
            }   

            return returnCode;
        }

        /// <summary>
        /// 取得步骤权限
        /// </summary>
        /// <param name="FlowID">流程ID</param>
        /// <param name="StepID">步骤ID</param>
        /// <param name="IsDirectReply">是否直接回复用户</param>
        /// <param name="ActionFlag">1暂存,2提交,5归档</param>
        /// <returns></returns>
        public DataRow GetOwnerActionByFlowIDAndStepID(int FlowID, int StepID, int IsDirectReply, int ActionFlag)
        {
            // Returns the first action row of the flow step that matches a priority order chosen
            // by ActionFlag and IsDirectReply, or null when the step has no actions or nothing
            // matches.
            WorkFlowLib.WorkFlow wslib = new WorkFlowLib.WorkFlow();
            DataRow dr = null;
            // When this table is null or empty, every branch is skipped and null is returned
            // without an exception.
            DataTable dt = wslib.GetActionsByFlowIDAndStepID(FlowID, StepID);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow[] drs = null;
                // Stash branch: an action that jumps to step 3 is preferred, then any stash action
                // not jumping to step 4. If neither exists it throws, and this is the only path
                // that raises an error.
                if (ActionFlag == 1)//暂存
                {
                    drs = dt.Select(" ActionFlag=1 and JumpStep=3 ");//跳转到处理状态的暂存权限（比如报修退单）
                    if (drs != null && drs.Length > 0)
                    {
                        dr = drs[0];
                    }
                    else
                    {
                        // JumpStep<>4 excludes stash actions that go straight to archiving, which
                        // the dispatch branch handles instead.
                        drs = dt.Select(" ActionFlag=1 and JumpStep<>4 ");
                        if (drs != null && drs.Length > 0)
                        {
                            dr = drs[0];
                        }
                        else
                        {
                            throw new Exception("当前步骤没有暂存权限!");
                        }
                    }
                }
                else
                {
                    // For a direct reply only ActionFlag 5 counts; with no such row the method
                    // returns null rather than falling back.
                    if (IsDirectReply == 1)
                    {
                        drs = dt.Select(" ActionFlag=5");//归档（业主事务直接回复时的权限）
                        if (drs != null && drs.Length > 0)
                        {
                            dr = drs[0];
                        }
                    }
                    else
                    {
                        // Dispatch branch priority: ActionFlag 2 or 3, then 1 with JumpStep 4,
                        // then 4 with JumpStep 4, then any 4, then 5, and finally any 1. Each
                        // Select result's first row is taken.
                        drs = dt.Select(" ActionFlag=2 or ActionFlag = 3");//派工处理
                        if (drs != null && drs.Length > 0)
                        {
                            dr = drs[0];
                        }
                        else
                        {
                            drs = dt.Select(" ActionFlag=1 and JumpStep=4");//跳转到归档状态的暂存权限（比如咨询-归档）
                            if (drs != null && drs.Length > 0)
                            {
                                dr = drs[0];
                            }
                            else
                            {
                                // ActionFlag 4 with JumpStep 4 is preferred over a plain
                                // ActionFlag 4 row.
                                drs = dt.Select(" ActionFlag=4 and JumpStep=4"); //跳转到归档状态的回复权限
                                if (drs != null && drs.Length > 0)
                                {
                                    dr = drs[0];
                                }
                                else
                                {
                                    drs = dt.Select(" ActionFlag=4");//回复权限
                                    if (drs != null && drs.Length > 0)
                                    {
                                        dr = drs[0];
                                    }
                                    else
                                    {
                                        drs = dt.Select(" ActionFlag=5");//归档
                                        if (drs != null && drs.Length > 0)
                                        {
                                            dr = drs[0];
                                        }
                                        else
                                        {
                                            // This is the last fallback; if even a plain
                                            // ActionFlag 1 row is absent, dr stays null and
                                            // Addervice keeps the client's action values.
                                            drs = dt.Select(" ActionFlag=1");
                                            if (drs != null && drs.Length > 0)
                                            {
                                                dr = drs[0];
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The row belongs to dt, so callers read its columns such as StepFlag, ActionFlag,
            // ActionId, ActionName, JumpStep and FixStepUserWay directly.
            return dr;
        }

    }
}
