/*
 * Connects packet requests to business-layer services: third-party OA tasks and voucher budgets,
 * HR staff, transfer and attendance data, CRM service records, WeChat and Yzs tokens, Zenbemex
 * organisation sync, and IIS process listing and termination. Nearly every handler parses DataJson
 * with Newtonsoft.Json into a request entity and passes it to a newly created service object. It
 * stores the result in the shared packresponse.Data and then serializes packresponse into
 * Response, so Data and any Head field must be set before that last line. Some handlers also copy
 * the parsed entity into packrequest.Data, and some build a ResponseData by hand with codes such
 * as "0000", "0" or "-999". Only AccountRegister and WCWebAuthLogin use the UserID parameter, and
 * no handler reads specialPermission.
 */
using COSystemLib.Base;
using SydeBex.BLL.SystemBase;
using SydeBex.BLL.Wechat;
using SydeBex.Entity;
using SydeBex.Entity.Wechat;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
namespace SydeBex
{
    public partial class Package
    {
        #region 对返回的包处理

        #region 三方系统接口

        /// <summary>
        /// 添加三方系统工作流任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void AddThirdSystemTask(long UserID, string DataJson, int specialPermission)
        {
            // A new TasksIntegration is created on each call; nothing from an earlier request is
            // reused here.
            SydeBex.BLL.OA.TasksIntegration TasksIntegrationBll = new BLL.OA.TasksIntegration();
            // The whole DataJson payload has to match TaskEntity; it is passed to AddTask
            // unchanged.
            SydeBex.BLL.OA.TaskEntity TaskEntity = JsonConvert.DeserializeObject<SydeBex.BLL.OA.TaskEntity>(DataJson);
            // Whatever AddTask returns becomes the response data as is, with no GetResponseData
            // wrapping, so its type decides the shape the client receives.
            packresponse.Data = TasksIntegrationBll.AddTask(TaskEntity);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        ///  获取我的工作历史任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void OAGetMyHistoryTaskList(long UserID, string DataJson, int specialPermission)
        {
            // The query entity only carries the search criteria; the results are read back from
            // the worker object, not from a return value.
            ObteLix.Mobile.Index.MatterDetailListQueryE Search = JsonConvert.DeserializeObject<ObteLix.Mobile.Index.MatterDetailListQueryE>(DataJson);
            ObteLix.Mobile.Index.MatterMyDealWork myDealWork = new ObteLix.Mobile.Index.MatterMyDealWork();
            // Any return value of this call is ignored; the call fills myDealWork, and that object
            // is what gets sent.
            myDealWork.OAGetMyHistoryTaskList(Search);
            // The list always has exactly one element, the populated worker, so the client gets a
            // single record whatever the number of history tasks found.
            packresponse.Data = GetResponseData(new List<ObteLix.Mobile.Index.MatterRecord> { myDealWork });
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 修改OA中三方系统任务项
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void UpdateThirdSystemTask(long UserID, string DataJson, int specialPermission)
        {
            // Same flow as AddThirdSystemTask, but it ends in UpdateTask, so the payload must
            // identify an existing task in whatever way UpdateTask expects.
            SydeBex.BLL.OA.TasksIntegration TasksIntegrationBll = new BLL.OA.TasksIntegration();
            SydeBex.BLL.OA.TaskEntity TaskEntity = JsonConvert.DeserializeObject<SydeBex.BLL.OA.TaskEntity>(DataJson);
            // The raw UpdateTask result is sent, matching the unwrapped shape of the add call.
            packresponse.Data = TasksIntegrationBll.UpdateTask(TaskEntity);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取预算是否启用
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetBudgetProcessingFlag(long UserID, string DataJson, int specialPermission)
        {
            // BudgetEntity serves as both request data and service; it is deserialized from the
            // payload and then asked for its own budget flag.
            SydeBex.BLL.SystemBase.BudgetEntity BudgetEntity = JsonConvert.DeserializeObject<SydeBex.BLL.SystemBase.BudgetEntity>(DataJson);
            // The instance is passed to its own GetBudget method, so the lookup uses the fields
            // just read from DataJson.
            packresponse.Data = BudgetEntity.GetBudget(BudgetEntity);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取凭证绑定的预算信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetBudgetInfo(long UserID, string DataJson, int specialPermission)
        {
            // VoucherBudgetInfo is the shared service for GetBudgetInfo, AddVoucherBudget and
            // UpdateVoucherHH; each call makes its own instance.
            SydeBex.BLL.OA.VoucherBudgetInfo VoucherBudgetBLL = new BLL.OA.VoucherBudgetInfo();
            SydeBex.BLL.OA.VoucherBudgetEntity VoucherBudgetEntity = JsonConvert.DeserializeObject<SydeBex.BLL.OA.VoucherBudgetEntity>(DataJson);
            // The query result goes out without GetResponseData wrapping, as returned by
            // GetVoucherBudgetInfo.
            packresponse.Data = VoucherBudgetBLL.GetVoucherBudgetInfo(VoucherBudgetEntity);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 添加凭证预算
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void AddVoucherBudget(long UserID, string DataJson, int specialPermission)
        {
            // Uses the same VoucherBudgetEntity payload type as GetBudgetInfo, so one client model
            // serves both reading and adding.
            SydeBex.BLL.OA.VoucherBudgetInfo VoucherBudgetBLL = new BLL.OA.VoucherBudgetInfo();
            SydeBex.BLL.OA.VoucherBudgetEntity VoucherBudgetEntity = JsonConvert.DeserializeObject<SydeBex.BLL.OA.VoucherBudgetEntity>(DataJson);
            // The add result is sent directly; no check of it happens in this handler.
            packresponse.Data = VoucherBudgetBLL.AddVoucherBudget(VoucherBudgetEntity);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 更新收费核核状态
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void UpdateVoucherHH(long UserID, string DataJson, int specialPermission)
        {
            // Unlike its two neighbours, this handler expects a ChargeCheckEntity payload, not a
            // VoucherBudgetEntity.
            SydeBex.BLL.OA.VoucherBudgetInfo VoucherBudgetBLL = new BLL.OA.VoucherBudgetInfo();
            SydeBex.BLL.OA.ChargeCheckEntity ChargeCheckEntity = JsonConvert.DeserializeObject<SydeBex.BLL.OA.ChargeCheckEntity>(DataJson);
            // UpdateVoucherHH takes the charge-check entity and its result is sent as is.
            packresponse.Data = VoucherBudgetBLL.UpdateVoucherHH(ChargeCheckEntity);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取是否启用处理环节参数
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void HasTreatmentLink(long UserID, string DataJson, int specialPermission)
        {
            // The response is marked "0000" before the lookup and nothing below changes it, so the
            // client must look at ParamValue to learn the setting.
            ResponseData responseData = new ResponseData("0000", "处理成功");

            // DataJson is not read; the answer depends only on the stored system parameter.
            COSystemLib.Ado.SystemParamValue _sysParam = new COSystemLib.Ado.SystemParamValue();
            // The parameter is looked up by a fixed key and a fixed second argument, and the raw
            // string is passed on without conversion or validation.
            string _ParamValue = _sysParam.getParamValue("60200016", "6");
            SydeBex.BLL.SystemBase.ParamValue2 Record_item1 = new SydeBex.BLL.SystemBase.ParamValue2();
            Record_item1.ParamValue = _ParamValue;
            // The single ParamValue2 record is how the setting reaches the client.
            responseData.Record.Add(Record_item1);
            // Record and RecordCount are set separately, so the count must be kept in step by
            // hand: one record added, count 1.
            responseData.RecordCount = 1;

            // A hand-built ResponseData is assigned here instead of going through GetResponseData.
            packresponse.Data = responseData;
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 检查工单的处理环节
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CheckTreatmentLink(long UserID, string DataJson, int specialPermission)
        {
            // The payload is turned into a ServiceBusiness entity, and its own GetTreatmentLink
            // does the check.
            ServiceLib.Entity.ServiceBusiness ServiceBusinessEntity = JsonConvert.DeserializeObject<ServiceLib.Entity.ServiceBusiness>(DataJson);
            // Defaults to 1 before the call; if GetTreatmentLink leaves the ref argument alone,
            // the client receives IsDone = 1.
            int treatmentLinkFlag = 1;

            // Starts as success and is replaced only when the call reports a negative code.
            ResponseData _responseData = new ResponseData("0000", "处理成功");

            // The flag comes back through the ref argument, and the outcome through the returned
            // ReturnCode.
            COSystemLib.Base.ReturnCode RTC_Entity = ServiceBusinessEntity.GetTreatmentLink(ref treatmentLinkFlag);

            // Only negative codes count as failure; a code of 0 or above keeps the "0000" success
            // response.
            if (RTC_Entity.Code < 0)
            {
                // The error code becomes NWRespCode as a string, and Message is used unless it is
                // empty, in which case Summary is used; for example Code -2, Message "" and
                // Summary "x" give ResponseData("-2", "x").
                _responseData = new ResponseData(RTC_Entity.Code.ToString(), string.IsNullOrEmpty(RTC_Entity.Message.ToString()) ? RTC_Entity.Summary.ToString() : RTC_Entity.Message.ToString());
            }
            // The IsDone record is built even after a failure, so an error response still carries
            // the flag, possibly still the default 1.
            ServiceLib.Entity.ServiceBusinessIsDone ServiceBusinessEntity1 = new ServiceLib.Entity.ServiceBusinessIsDone
            {
                IsDone = treatmentLinkFlag
            };
            // Added to whichever ResponseData is current, the success one or the error
            // replacement.
            _responseData.Record.Add(ServiceBusinessEntity1);
            // Kept at 1 to match the single record just added.
            _responseData.RecordCount = 1;
            packresponse.Data = _responseData;
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取AccessToken
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void YzsGetAccessToken(long UserID, string DataJson, int specialPermission)
        {
            // The endpoint comes from the YzsApiUrl appSettings key; if the key is missing the
            // value is null and is passed to GetToken as is.
            string yzsApiUrl = System.Configuration.ConfigurationManager.AppSettings["YzsApiUrl"];
            // This instance is replaced through the out argument of GetToken; the initial value is
            // never read.
            ReturnCode rtc = new ReturnCode();
            SydeBex.Entity.System.YzsTokenE yzsTokenE = JsonConvert.DeserializeObject<SydeBex.Entity.System.YzsTokenE>(DataJson);
            // GetToken returns the remote envelope, while rtc reports how the call itself went.
            SydeBex.Entity.System.YzsCodeMsgE<SydeBex.Entity.System.YzsTokenE> resultEntity = new YzsHelper().GetToken(yzsApiUrl, yzsTokenE, out rtc);
            packresponse.Data = GetResponseData(resultEntity.data);
            // Here a code of 0 counts as failure as well as negative ones, unlike
            // CheckTreatmentLink, and the local error then replaces the payload response.
            if (rtc.Code <= 0)
            {
                packresponse.Data = GetResponseData(rtc);
            }
            else
            {
                // The call succeeded locally but the remote envelope has a non-zero code; for
                // example, code 5 leaves the wrapped data in place with NWRespCode "5" and
                // NWErrMsg set to msg_cn.
                if (resultEntity.code != 0)
                {
                    packresponse.Data.NWErrMsg = resultEntity.msg_cn;
                    packresponse.Data.NWRespCode = resultEntity.code.ToString();
                }
            }
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion 三方系统接口

        #region 人事组织

        #region 员工信息

        /// <summary>
        /// 新增、修改员工信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncUserInfo(long UserID, string DataJson, int specialPermission)
        {
            // The payload must deserialize into UserInfoE, the same type GetUserInfo reads.
            SydeBex.Entity.HR.HumanInfo.UserInfoE usrE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.UserInfoE>(DataJson);
            // SystemUsers.SyncUserInfo decides what to do with the record, and its result is sent
            // unwrapped.
            packresponse.Data = new SydeBex.HR.HumanInfo.SystemUsers().SyncUserInfo(usrE);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 修改员工照片
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncUserPhoto(long UserID, string DataJson, int specialPermission)
        {
            // Photo updates use their own UserPhotoE payload and go through SystemUsers like the
            // other staff data calls.
            SydeBex.Entity.HR.HumanInfo.UserPhotoE userPhotoE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.UserPhotoE>(DataJson);
            packresponse.Data = new SydeBex.HR.HumanInfo.SystemUsers().SyncUserPhoto(userPhotoE);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion 员工信息

        #region 转岗调岗

        #region 转入

        /// <summary>
        /// 转入
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncUserJoin(long UserID, string DataJson, int specialPermission)
        {
            // Join, regularisation, transfer and departure handlers all use ChangeDetail, each
            // with its own entity type, so the payload type must match the call.
            SydeBex.Entity.HR.HumanInfo.UserJoinE Joine = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.UserJoinE>(DataJson);
            // The sync result is sent directly; this handler does no validation.
            packresponse.Data = new SydeBex.HR.HumanInfo.ChangeDetail().SyncUserJoin(Joine);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion 转入

        #region 转正

        /// <summary>
        /// 转正
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncUserZhuanzheng(long UserID, string DataJson, int specialPermission)
        {
            // The regularisation payload type is UserZhuangZE, spelled differently from the method
            // name, and that type is what DataJson must fit.
            SydeBex.Entity.HR.HumanInfo.UserZhuangZE ZhuanZE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.UserZhuangZE>(DataJson);
            packresponse.Data = new SydeBex.HR.HumanInfo.ChangeDetail().SyncUserZhuanzheng(ZhuanZE);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion 转正

        #region 调岗

        /// <summary>
        /// 调岗
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncUserChange(long UserID, string DataJson, int specialPermission)
        {
            // The transfer payload goes to ChangeDetail.SyncUserChange.
            SydeBex.Entity.HR.HumanInfo.UserChangeE ChangeE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.UserChangeE>(DataJson);
            packresponse.Data = new SydeBex.HR.HumanInfo.ChangeDetail().SyncUserChange(ChangeE);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion 调岗

        #region 转出

        /// <summary>
        /// 转出
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncUserFire(long UserID, string DataJson, int specialPermission)
        {
            // The departure payload goes to ChangeDetail.SyncUserFire.
            SydeBex.Entity.HR.HumanInfo.UserFireE FireE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.UserFireE>(DataJson);
            packresponse.Data = new SydeBex.HR.HumanInfo.ChangeDetail().SyncUserFire(FireE);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion 转出

        #endregion 转岗调岗

        #region 考勤管理

        /// <summary>
        /// 同步考勤圈中人员
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetWorkChecKYearList(long UserID, string DataJson, int specialPermission)
        {
            // Only UserID and CheckYear are taken from the posted model; the method's own UserID
            // parameter plays no part, so the target user comes from the payload.
            SydeBex.Entity.HR.WorkCheck.WorkChecKPostModel WorkChecKPostModel = JsonConvert.DeserializeObject<SydeBex.Entity.HR.WorkCheck.WorkChecKPostModel>(DataJson);
            // Both values are passed as separate arguments, not as the model itself.
            packresponse.Data = new SydeBex.HR.WorkCheck.WorkCheck().GetHR_WorkChecKYearList(WorkChecKPostModel.UserID, WorkChecKPostModel.CheckYear);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 更新考勤
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetUserWorkCheckInfoByMonth(long UserID, string DataJson, int specialPermission)
        {
            // The monthly query entity is passed whole to GetWorkCheckInfoByMonth.
            SydeBex.Entity.HR.WorkCheck.HR_WorkCheckInForByMonth WorkCheckYearForByAccountE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.WorkCheck.HR_WorkCheckInForByMonth>(DataJson);
            packresponse.Data = new SydeBex.HR.WorkCheck.WorkCheck().GetWorkCheckInfoByMonth(WorkCheckYearForByAccountE);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据条件查询考勤信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetUserWorkCheckYear(long UserID, string DataJson, int specialPermission)
        {
            // The yearly query entity is passed whole to GetWorkCheckYearByAccount.
            SydeBex.Entity.HR.WorkCheck.HR_WorkCheckYearByAccount _WorkCheckYearE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.WorkCheck.HR_WorkCheckYearByAccount>(DataJson);
            packresponse.Data = new SydeBex.HR.WorkCheck.WorkCheck().GetWorkCheckYearByAccount(_WorkCheckYearE);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion 考勤管理

        #region 基础设置

        /// <summary>
        /// 同步职务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncGroupsType(long UserID, string DataJson, int specialPermission)
        {
            // Each basic-setting sync below deserializes its own entity type and calls a Get
            // method on a matching service class; the result is sent unwrapped.
            SydeBex.Entity.HR.BasicSetting.GroupsTypeE _group = JsonConvert.DeserializeObject<SydeBex.Entity.HR.BasicSetting.GroupsTypeE>(DataJson);
            // GroupsType.GetGroupType receives the posted entity, and what it returns is the
            // response.
            packresponse.Data = new SydeBex.HR.BasicSetting.GroupsType().GetGroupType(_group);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 同步岗位
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncPost(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.HR.BasicSetting.PostE _Post = JsonConvert.DeserializeObject<SydeBex.Entity.HR.BasicSetting.PostE>(DataJson);
            // Post.GetPost handles the posted PostE.
            packresponse.Data = new SydeBex.HR.BasicSetting.Post().GetPost(_Post);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 同步职级
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncGradeLevel(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.HR.BasicSetting.GradeLevelE _GradeLevel = JsonConvert.DeserializeObject<SydeBex.Entity.HR.BasicSetting.GradeLevelE>(DataJson);
            // GradeLevel.GetGradeLevel handles the posted GradeLevelE.
            packresponse.Data = new SydeBex.HR.BasicSetting.GradeLevel().GetGradeLevel(_GradeLevel);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 同步业务类型
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncBusiness(long UserID, string DataJson, int specialPermission)
        {
            // The local named _GradeLevel holds a BusinessE here; what decides the call is the
            // type, not the name.
            SydeBex.Entity.HR.BasicSetting.BusinessE _GradeLevel = JsonConvert.DeserializeObject<SydeBex.Entity.HR.BasicSetting.BusinessE>(DataJson);
            // Business.Getbusiness handles the posted BusinessE.
            packresponse.Data = new SydeBex.HR.BasicSetting.Business().Getbusiness(_GradeLevel);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 同步薪资级别
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncSalaryLevel(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.HR.BasicSetting.SalaryLevelE _salaryLevel = JsonConvert.DeserializeObject<SydeBex.Entity.HR.BasicSetting.SalaryLevelE>(DataJson);
            // SalaryLevel.GetSalaryLevel handles the posted SalaryLevelE.
            packresponse.Data = new SydeBex.HR.BasicSetting.SalaryLevel().GetSalaryLevel(_salaryLevel);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion 基础设置

        #endregion 人事组织

        #region CRM 对象详情

        /// <summary>
        /// 对象查询服务处理流程
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SrGetFlowByServiceTypeId(long UserID, string DataJson, int specialPermission)
        {
            // Only ServiceTypeID is read from the payload.
            SydeBex.Entity.CRM.ServiceManagement.ServiceFlowByTypeId FlowByTypeId = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServiceFlowByTypeId>(DataJson);

            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair SrBll = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair();
            // ServiceTypeID goes through CNullToInt64 before the lookup, so whatever form it has
            // in the JSON ends up as the Int64 GetFlowBySrTypeID needs.
            COSystemLib.Base.NSList<SydeBex.Entity.CRM.ServiceManagement.FlowStepE> flowStepEList = SrBll.GetFlowBySrTypeID(PublicFuction.CNullToInt64(FlowByTypeId.ServiceTypeID));
            // The list is wrapped by GetResponseData, so records and count follow that helper's
            // rules.
            packresponse.Data = GetResponseData(flowStepEList);
            // With no flow steps, the response code is forced to "0" after wrapping, replacing
            // whatever code GetResponseData chose for an empty list.
            if (flowStepEList.Count == 0) packresponse.Data.NWRespCode = "0";
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 账号管理注册
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void AccountRegister(long UserID, string DataJson, int specialPermission)
        {
            // The account payload is parsed once and used both as the request record and as the
            // registration input.
            SydeBex.Entity.AccountUserInfo AccountUserInfo = JsonConvert.DeserializeObject<SydeBex.Entity.AccountUserInfo>(DataJson);
            // Keeps the parsed entity on packrequest alongside the response.
            packrequest.Data = AccountUserInfo;
            // The caller's UserID is forwarded here, the only handler in this group that passes it
            // on.
            packresponse.Data = new SydeBex.BLL.Account().AccountRegister(AccountUserInfo, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion CRM 对象详情

        #region HR模块

        /// <summary>
        /// 获取员工提醒
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetUserRemind(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.HR.WorkCheck.WorkChecKPostModel WorkChecKPostModel = JsonConvert.DeserializeObject<SydeBex.Entity.HR.WorkCheck.WorkChecKPostModel>(DataJson);
            // The user comes from the payload's UserID, turned into a string for GetUserRemind;
            // the method's UserID parameter is not used.
            packresponse.Data = new SydeBex.HR.HumanInfo.SystemUserRemind().GetUserRemind(WorkChecKPostModel.UserID.ToString());
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion HR模块

        #region 对象查询

        /// <summary>
        /// 查询服务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SrGetPaymentDepartment(long UserID, string DataJson, int specialPermission)
        {
            // DataJson is ignored; the full payment-department list is fetched on every call.
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair SrBll = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair();
            // The local is named flowStepEList but holds SrPaymentDepartment records.
            COSystemLib.Base.NSList<ServiceLib.Entity.SrPaymentDepartment> flowStepEList = SrBll.GetPaymentDepartment();
            packresponse.Data = GetResponseData(flowStepEList);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 更新基本信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void UpdateBasicInformation(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair RepiarBLL = new BLL.CRM.ServiceManagement.ServiceRepair();
            SydeBex.Entity.CRM.ServiceManagement.ServiceRepairE entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServiceRepairE>(DataJson);
            // The update runs before packrequest.Data is set, and its ReturnCode is what the
            // client gets back.
            COSystemLib.Base.ReturnCode RT_Value = RepiarBLL.UptServiceByBusinessID(entity);
            // Records the parsed entity as the request data once the update has run.
            packrequest.Data = entity;
            // GetResponseData turns the ReturnCode into the response.
            packresponse.Data = GetResponseData(RT_Value);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion 对象查询

        /// <summary>
        /// 获取员工信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetUserInfo(long UserID, string DataJson, int specialPermission)
        {
            // Takes the same UserInfoE payload type that SyncUserInfo takes.
            SydeBex.Entity.HR.HumanInfo.UserInfoE usrE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.UserInfoE>(DataJson);
            // SystemUsers.GetUserInfo produces the response, sent as is.
            packresponse.Data = new SydeBex.HR.HumanInfo.SystemUsers().GetUserInfo(usrE);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #region Begin CRM 1.7.1服务接口 并发更新服务

        /// <summary>
        /// CRM服务登记账单明细编辑
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SrChargeDetailEdit(long UserID, string DataJson, int specialPermission)
        {
            // The charge-detail payload is parsed straight into the SR_Services_ChargeDetail
            // entity.
            SydeBex.Entity.CRM.ServiceManagement.SR_Services_ChargeDetail rept = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.SR_Services_ChargeDetail>(DataJson);
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair ServiceBll = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair();
            COSystemLib.Base.ReturnCode ReturnC = ServiceBll.SrChargeDetailEdit(rept);
            // Records the parsed entity as the request data.
            packrequest.Data = rept;
            packresponse.Data = GetResponseData(ReturnC);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion End CRM 1.7.1服务接口 并发更新服务

        #region HR人事39.20需求

        /// <summary>
        /// 更新家庭情况
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncUserFamilyInfo(long UserID, string DataJson, int specialPermission)
        {
            // Update and delete of family records take the same UserFamilyInfoE payload; only the
            // SystemUsers method called differs.
            SydeBex.Entity.HR.HumanInfo.UserFamilyInfoE _UserFamilyInfo = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.UserFamilyInfoE>(DataJson);
            // UpFamilyInfo handles the update, and its result is sent unwrapped.
            packresponse.Data = new SydeBex.HR.HumanInfo.SystemUsers().UpFamilyInfo(_UserFamilyInfo);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 删除家庭情况
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncUserFamilyInfoForDel(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.HR.HumanInfo.UserFamilyInfoE _UserFamilyInfo = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.UserFamilyInfoE>(DataJson);
            // DelFamilyInfo handles the delete, with the same payload shape as the update.
            packresponse.Data = new SydeBex.HR.HumanInfo.SystemUsers().DelFamilyInfo(_UserFamilyInfo);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion HR人事39.20需求

        #region Begin HR考勤记录上传附件

        /// <summary>
        /// 获取考勤记录附件
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetUserWorkCheckFileID(long UserID, string DataJson, int specialPermission)
        {
            // The attachment lookup takes a UserWorkCheckE payload, the same type
            // GetUserSubordinates uses.
            SydeBex.Entity.HR.HumanInfo.UserWorkCheckE _UserWorkCheck = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.UserWorkCheckE>(DataJson);
            // SystemUsers.GetUserWorkCheckFileID returns the response.
            packresponse.Data = new SydeBex.HR.HumanInfo.SystemUsers().GetUserWorkCheckFileID(_UserWorkCheck);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion End HR考勤记录上传附件

        #region Begin 获取考勤小组成员

        /// <summary>
        /// 获取团队考勤规则
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetUserTeamWorkcheckRight(long UserID, string DataJson, int specialPermission)
        {
            // This call alone uses UserTeamWorkCheckRightE, so its payload differs from the other
            // attendance-team calls.
            SydeBex.Entity.HR.HumanInfo.UserTeamWorkCheckRightE _UserWorkCheck = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.UserTeamWorkCheckRightE>(DataJson);
            // SystemUsers.GetUserTeamWorkCheckRight returns the response.
            packresponse.Data = new SydeBex.HR.HumanInfo.SystemUsers().GetUserTeamWorkCheckRight(_UserWorkCheck);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取考勤小组成员
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetUserSubordinates(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.HR.HumanInfo.UserWorkCheckE _UserWorkCheck = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.UserWorkCheckE>(DataJson);
            // SystemUsers.GetUserSubordinates returns the response.
            packresponse.Data = new SydeBex.HR.HumanInfo.SystemUsers().GetUserSubordinates(_UserWorkCheck);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion End 获取考勤小组成员

        #region CRM 1.8 阿里云配置卡接口

        /// <summary>
        /// CRM服务登记获取Sql配置池  1.9.1
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CRMServiceGetSqlConfing(long UserID, string DataJson, int specialPermission)
        {
            // DataJson is ignored; the configuration comes from the system parameter store.
            COSystemLib.Ado.SystemParamValue _sysParam = new COSystemLib.Ado.SystemParamValue();
            // Every row of the returned table becomes one ServicesGetConfing entry below.
            System.Data.DataTable dt = _sysParam.GetParamValueConfig();
            // Used only as the placeholder when the table is empty.
            SydeBex.Entity.CRM.ServiceManagement.ServicesGetConfing item = new SydeBex.Entity.CRM.ServiceManagement.ServicesGetConfing();
            List<SydeBex.Entity.CRM.ServiceManagement.ServicesGetConfing> list = new List<SydeBex.Entity.CRM.ServiceManagement.ServicesGetConfing>();
            // Three rows give three entries through FillModel; zero rows give the single
            // placeholder, so the client never gets an empty list.
            if (dt.Rows.Count > 0)
                list = BLL.ConvertHelper<SydeBex.Entity.CRM.ServiceManagement.ServicesGetConfing>.FillModel(dt);
            else
            {
                // The placeholder's SubDBconfingID is "0"; the client receives this in place of an
                // empty result.
                item.SubDBconfingID = "0";
                list.Add(item);
            }
            packresponse.Data = GetResponseData(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// CRM服务登记获取配置表所有的数据 1.9.2
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CRMServiceGetOrganStructure(long UserID, string DataJson, int specialPermission)
        {
            // Only SubDBconfingID is read from the payload; it picks the configuration whose
            // departments are fetched.
            SydeBex.Entity.CRM.ServiceManagement.ServicesGetConfing configing = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServicesGetConfing>(DataJson);
            ServiceLib.Service BpService = new ServiceLib.Service();
            // The configuration ID is passed as it arrived, without conversion.
            System.Data.DataTable dt =  BpService.GetDepartmentByConfing(configing.SubDBconfingID);
            // The department rows are mapped one for one into ServiceDepartmentConfing entries.
            List<SydeBex.Entity.CRM.ServiceManagement.ServiceDepartmentConfing> list = BLL.ConvertHelper<SydeBex.Entity.CRM.ServiceManagement.ServiceDepartmentConfing>.FillModel(dt);
            packresponse.Data = GetResponseData(list);
            // The header echoes the configuration ID used, so the client can tell which
            // configuration the list belongs to; it must be set before Response is serialized.
            packresponse.Head.SubDBConfigID = configing.SubDBconfingID;
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion CRM 1.8 阿里云配置卡接口

        #region HR入职面试题

        /// <summary>
        /// 获取题库
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetInvestQuestion(long UserID, string DataJson, int specialPermission)
        {
            // Only JobSeekID is used, turned into a string for GetQuestion.
            SydeBex.Entity.HR.HumanInfo.JobSeek _JobSeek = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.JobSeek>(DataJson);
            packresponse.Data = new SydeBex.HR.HumanInfo.JobSeekInvest().GetQuestion(_JobSeek.JobSeekID.ToString());
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// HR求职者入职面试模块库存储求职者面试结果
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SaveInvestAnswer(long UserID, string DataJson, int specialPermission)
        {
            // Here DataJson must be a JSON array of answers, not a single object as in the other
            // handlers.
            List<SydeBex.Entity.HR.HumanInfo.SaveAnswerDetail> answerList = JsonConvert.DeserializeObject<List<SydeBex.Entity.HR.HumanInfo.SaveAnswerDetail>>(DataJson);
            // The whole answer list is recorded as the request data before saving.
            packrequest.Data =answerList ;
            // JobSeekInvest.SaveAnswer receives the full list, and its result is sent unwrapped.
            packresponse.Data = new SydeBex.HR.HumanInfo.JobSeekInvest().SaveAnswer(answerList);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion HR入职面试题

        #region "开放接口"

        /// <summary>
        /// 获取服务办理人微信信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetWeChatByServicesID(long UserID, string DataJson, int specialPermission)
        {
            //解析json
            SydeBex.Entity.CRM.ServiceManagement.ServicesGetWeChat _ServicesGetWeChat = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServicesGetWeChat>(DataJson);

            //处理数据
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair SrBll = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair();
            // Only ServiceID from the payload is used; the lookup returns a list of matching
            // WeChat records.
            System.Collections.Generic.List<SydeBex.Entity.CRM.ServiceManagement.ServicesGetWeChat> ServicesGetWeChatList = SrBll.GetWeChatByServicesID(_ServicesGetWeChat.ServiceID);

            //返回数据
            packresponse.Data = GetResponseData(ServicesGetWeChatList);
            // The wrapped list is serialized as the response.
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 0108 微信端获取Token接口
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void WCGetToken(long UserID, string DataJson, int specialPermission)
        {
            // Built up front but used only on the failure branch; success replaces Data with the
            // wrapped token.
            ResponseData _responseData = new ResponseData("0000", "处理成功");
            // Parsed as a loose JObject, not a typed entity, so only the corpid and corpsecret
            // properties matter.
            Newtonsoft.Json.Linq.JObject jRoot = Newtonsoft.Json.Linq.JObject.Parse(DataJson);
            // CNullToStr turns the JSON token into the string passed on.
            string corpid = COSystemLib.Base.PublicFuction.CNullToStr(jRoot["corpid"]);
            string corpsecret = COSystemLib.Base.PublicFuction.CNullToStr(jRoot["corpsecret"]);
            // The token is requested with the two values taken from the payload.
            string accessToken = Obtelix.Interface.Wechat.WechatInterface.GetAccessTokenValue(corpid, corpsecret);
            // An empty string is the failure signal here.
            if (accessToken != "")
            {
                // The token string is wrapped in a ValueEntity so that GetResponseData can send it
                // as a single record.
                SydeBex.Entity.ValueEntity<string> accessTokenE = new SydeBex.Entity.ValueEntity<string>(accessToken);
                packresponse.Data = GetResponseData(accessTokenE);
            }
            else
            {
                // Failure keeps the "处理成功" construction but overrides code and message, so the
                // client sees "-999" with "Token获取失败".
                _responseData.NWRespCode = "-999";
                _responseData.NWErrMsg = "Token获取失败";
                packresponse.Data = _responseData;
            }

            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion "开放接口"

        #region app微信端帐号授权

        /// <summary>
        /// 微信端网页授权登录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void WCWebAuthLogin(long UserID, string DataJson, int specialPermission)
        {
            // WebAuthLogin returns the response data and fills _AuthResultEntity through ref; both
            // are used below.
            Auth _wechatAuth = new Auth();
            WebAuthEntity _WebAuthEntity = JsonConvert.DeserializeObject<WebAuthEntity>(DataJson);
            // Must exist before the call because it is passed by ref; the login branch reads it
            // afterwards.
            AuthResultEntity _AuthResultEntity = new AuthResultEntity();
            // The response is set whether or not login succeeded; the block below only adds the
            // session token.
            packresponse.Data = _wechatAuth.WebAuthLogin(_WebAuthEntity, ref _AuthResultEntity);
            // A session is set up only when the auth result has loginInfo with a non-empty
            // Account; otherwise the reply goes out with no NWExID.
            if (_AuthResultEntity.loginInfo != null && PublicFuction.CNullToStr(_AuthResultEntity.loginInfo.Account) != "")
            {
                Login _login = new Login();
                // The incoming UserID parameter is overwritten with the authenticated user's ID,
                // and every later step keys on it.
                UserID = PublicFuction.CNullToInt64(_AuthResultEntity.loginInfo.UserId);
                // The ExID is generated first because both saves below store this same value.
                packresponse.Head.NWExID = GetExID(UserID, "mac");
                // The token key is the user ID with "_mac" added, for example user 1024 gives
                // "1024_mac", matching the "mac" passed to GetExID.
                string TokenValue = UserID.ToString() + "_mac";
                // Saves the key-to-ExID pairing with the true flag before the mobile token record
                // is written.
                SaveNWExID(TokenValue,packresponse.Head.NWExID,true);
                // The device details come from a newly constructed Login, so they are whatever
                // values that object holds after construction; the last two arguments are the
                // fixed "0" and "".
                _login.MobileTokenKeySave(TokenValue, packresponse.Head.NWExID, _login.PushClientID, _login.HouseID, _login.DeviceInfo, _login.PackageName, _login.ClientVersionID, "0","");
            }
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion

        #region 第三方
        /// <summary>
        /// 同步组织
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncZenbeMexDept(long UserID, string DataJson, int specialPermission)
        {
            // The organisation payload is parsed into the Zenbemex OrgEntity type.
            Obtelix.Interface.Zenbemex.OrgEntity _DeptEntity = JsonConvert.DeserializeObject<Obtelix.Interface.Zenbemex.OrgEntity>(DataJson);
            string ErrorMsg = string.Empty;
            // OrgSync reports success as a bool and gives its error text through ErrorMsg.
            if (Obtelix.Interface.Zenbemex.OrgSync(_DeptEntity, out ErrorMsg))
                packresponse.Data = new ResponseData
                {
                    NWRespCode = "0",
                    NWErrMsg = ""
                };
            else
                packresponse.Data = new ResponseData
                {
                    NWRespCode = "-999",
                    NWErrMsg = ErrorMsg
                };
            // Success answers with code "0", not the "0000" some other handlers use, and failure
            // with "-999" plus OrgSync's message.
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 同步组织用户
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SyncZenbeMexUser(long UserID, string DataJson, int specialPermission)
        {
            // The user payload is parsed into the Zenbemex UserEntity type.
            Obtelix.Interface.Zenbemex.UserEntity _UserEntity = JsonConvert.DeserializeObject<Obtelix.Interface.Zenbemex.UserEntity>(DataJson);
            string ErrorMsg = string.Empty;
            // UserSync follows the same bool-and-message pattern as OrgSync.
            if (Obtelix.Interface.Zenbemex.UserSync(_UserEntity, out ErrorMsg))
                packresponse.Data = new ResponseData
                {
                    NWRespCode = "0",
                    NWErrMsg = ""
                };
            else
                packresponse.Data = new ResponseData
                {
                    NWRespCode = "-999",
                    NWErrMsg = ErrorMsg
                };
            // Codes are "0" on success and "-999" with UserSync's message on failure.
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        

        #region 提供给第三方接口获取用户信息
        /// <summary>
        /// 提供给第三方获取用户信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetUserInfoForHT(long UserID, string DataJson, int specialPermission)
        {
            // The posted UserInfoEForHT is passed whole to SystemUsers.GetUserInfoForHT.
            SydeBex.Entity.HR.HumanInfo.UserInfoEForHT usrE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.UserInfoEForHT>(DataJson);
            packresponse.Data = new SydeBex.HR.HumanInfo.SystemUsers().GetUserInfoForHT(usrE);
            Response = JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// Returns department information through SystemUsers.GetDepartmentInfoForHT, taking the
        /// same UserInfoEForHT payload as GetUserInfoForHT.
        /// </summary>
        public void GetDepartmentInfoForHT(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.HR.HumanInfo.UserInfoEForHT usrE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.HumanInfo.UserInfoEForHT>(DataJson);
            packresponse.Data = new SydeBex.HR.HumanInfo.SystemUsers().GetDepartmentInfoForHT(usrE);
            Response = JsonConvert.SerializeObject(packresponse);
        }


        #endregion
        #region 提供给CRM释放IIS的相关进程
        /// <summary>
        /// 获取IIS用户的进程
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetIISProcess(long UserID, string DataJson, int specialPermission)
        {
            // DataJson is ignored; the current process list comes straight from IISKiller.
            List<IISKiller.ItemProcess> _UserProcesses = IISKiller.GetIISProcess();
            // The list is wrapped by GetResponseData, so an empty list still produces a response.
            packresponse.Data = GetResponseData(_UserProcesses);

            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 中断IIS用户的进程
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void KillIISProcess(long UserID, string DataJson, int specialPermission)
        {
            // Only the PID is taken from the posted ItemProcess.
            IISKiller.ItemProcess _UserProcess = JsonConvert.DeserializeObject<IISKiller.ItemProcess>(DataJson);
            // NWRespCode is "0" whatever Kill returns; the result is known only from the text Kill
            // returns, which is placed in NWErrMsg.
            packresponse.Data = new ResponseData
            {
                NWRespCode = "0",
                NWErrMsg = IISKiller.Kill("", _UserProcess.PID.ToString())
            };
            // The reply is serialized after the kill attempt has finished.
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion 对返回的包处理
    }


}
