/*
 * Each handler here turns a JSON string into a request entity, calls a business-layer class,
 * stores the outcome in the shared packresponse.Data, and serializes packresponse into Response on
 * every exit path. The HT handlers follow one sequence. RequestDataAction converts the inbound
 * entity into a HumanResourceLib BPM entity passed by ref, and the handler stops with that
 * conversion's result when its code is not "1000". Otherwise it sets BPMType to "Hotent", takes
 * the acting user from the converted entity's CreateUserID, calls a BPM sync method and copies the
 * ESB result into the package's ResponseData. The two static methods pair numeric codes with
 * handler names in dict, and one code also goes into unNeedLoginMethodDict. The OA and quality
 * handlers wrap their results through GetResponseData, and several also record the deserialized
 * model in packrequest.Data.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Collections;
using COSystemLib.Ado;
using COSystemLib.Base;
using SydeBex.BLL;
using SydeBex.BLL.Quality;
using SydeBex.BLL.Task;
using SydeBex.Entity.Messager;
using SydeBex.Entity.Quality;
using SydeBex.EntityCondition;
using SydeBex.Entity;
using SydeBex.HR.Hotent;
using SydeBex.HR.Salary;
using SydeBex.OneOne;
using SydeBex.Property;
using SydeBex.Entity.Task;
using SydeBex.BLL.OA;
using SydeBex.Entity.OA;
using SydeBex.BLL.ClockIn;
using SydeBex.Entity.ClockIn;
using SydeBex.Entity.StoreHouse;
using SydeBex.BLL.StorageBll;
using SydeBex.BLL.CheckHouse;
using Newtonsoft.Json;
using TaskE = SydeBex.Entity.Task.TaskE;

namespace SydeBex
{
    /// <summary>
    /// 容器包
    /// </summary>
    public partial class Package
    {
        #region 泓天人事相关操作
        /// <summary>
        /// 泓天人事操作-员工离职
        /// </summary> 
        /// <returns></returns>
        public void HTUserFire(Int64 UserID, string DataJson, int specialPermission)
        {
            // The Hotent resignation payload is deserialized first, and everything after depends
            // on the converter accepting it.
            SydeBex.Entity.HR.Hotent.HotentEntity.UserResignE hotentUserJson = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.UserResignE>(DataJson);
            // Created empty and passed by ref so DoBPMUserResignAction can fill it. Its contents
            // are used only after the converter has reported "1000".
            HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo.BPMUserResignE bpmUserResgin = new HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo.BPMUserResignE();
            // The converter returns a ResponseData. Its NWRespCode decides whether the BPM sync
            // runs at all.
            RequestDataAction hotDataAction = new RequestDataAction();
            //实例化转换类
            packresponse.Data = hotDataAction.DoBPMUserResignAction(hotentUserJson, ref bpmUserResgin);
            //3,转换完成后调用对应系统接口并将数据包返回
            if (packresponse.Data.NWRespCode != "1000")
            {
                // Conversion was rejected, so the converter's own code and message are returned
                // unchanged and SyncUserFire is never reached.
                Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
                return;
            }

            //获取宿主类型
            bpmUserResgin.BPMType = "Hotent";
            // The caller's UserID argument is overwritten here. The sync is attributed to the
            // converted entity's CreateUserID, passed through CNullToInt64.
            UserID = COSystemLib.Base.PublicFuction.CNullToInt64(bpmUserResgin.CreateUserID);
            // The sync returns the ESB ResponseData type rather than the package's ResponseData,
            // so its fields are copied across field by field below.
            COSystemLib.Tools.ESBEntity.ResponseData response = new HumanResourceLib.HumanInfo.BPM.BLL.BPMUserBusiness().SyncUserFire(bpmUserResgin, UserID);
            // TotalRecordCount goes through CNullToInt. A null Record is replaced by an empty
            // list, so the serialized reply carries an empty array instead of null.
            packresponse.Data = new ResponseData
            {
                NWErrMsg = response.NWErrMsg,
                NWRespCode = response.NWRespCode,
                RecordCount = response.RecordCount,
                TotalRecordCount = PublicFuction.CNullToInt(response.TotalRecordCount),
                Record = response.Record == null ? new List<Object>() : response.Record
            };
            // Whichever path ran last, Response ends up holding the serialized packresponse.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 泓天人事操作-员工签订合同
        /// </summary> 
        /// <returns></returns>
        public void HTSignLaborContract(Int64 UserID, string DataJson, int specialPermission)
        {
            //用户签订合同JSON包字符串
            SydeBex.Entity.HR.Hotent.HotentEntity.UserLaborContractE hotentUserJson = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.UserLaborContractE>(DataJson);
            // The labor contract entity is filled by DoBPMUserLaborContractAction through ref,
            // using the same accept-on-"1000" rule as the resignation handler.
            HumanResourceLib.HumanInfo.BPM.Entity.LaborContractE userLBContract = new HumanResourceLib.HumanInfo.BPM.Entity.LaborContractE();
            // A fresh converter is created per call, and nothing from it is kept between requests.
            RequestDataAction hotDataAction = new RequestDataAction();
            //实例化转换类
            packresponse.Data = hotDataAction.DoBPMUserLaborContractAction(hotentUserJson, ref userLBContract);
            //3,转换完成后调用对应系统接口并将数据包返回
            if (packresponse.Data.NWRespCode != "1000")
            {
                // The contract conversion failed, so its response goes back and SyncUserContract
                // is skipped.
                Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
                return;
            }

            //获取宿主类型
            userLBContract.BPMType = "Hotent";
            // The acting user comes from the contract's CreateUserID, not from the UserID
            // argument.
            UserID = COSystemLib.Base.PublicFuction.CNullToInt64(userLBContract.CreateUserID);
            // The contract is forwarded to BPMUserBusiness.SyncUserContract, and its ESB result is
            // copied into the reply below.
            COSystemLib.Tools.ESBEntity.ResponseData response = new HumanResourceLib.HumanInfo.BPM.BLL.BPMUserBusiness().SyncUserContract(userLBContract, UserID);
            packresponse.Data = new ResponseData
            {
                NWErrMsg = response.NWErrMsg,
                NWRespCode = response.NWRespCode,
                RecordCount = response.RecordCount,
                TotalRecordCount = PublicFuction.CNullToInt(response.TotalRecordCount),
                Record = response.Record == null ? new List<Object>() : response.Record
            };
            // The reply carries the sync's code and message, not the earlier conversion code.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 泓天人事操作-员工调岗
        /// </summary> 
        /// <returns></returns>
        public void HTUserSideline(Int64 UserID, string DataJson, int specialPermission)
        {
            // Deserializes the transfer (sideline) payload that DoBPMUserSideline converts below.
            SydeBex.Entity.HR.Hotent.HotentEntity.UserSidelineE hotentUserJson = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.UserSidelineE>(DataJson);
            // Receives the converted transfer data through ref. Only BPMType is set on it directly
            // before the sync.
            HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo.BPMUserSidelineE userSideline = new HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo.BPMUserSidelineE();
            RequestDataAction hotDataAction = new RequestDataAction();
            //实例化转换类
            packresponse.Data = hotDataAction.DoBPMUserSideline(hotentUserJson, ref userSideline);
            //3,转换完成后调用对应系统接口并将数据包返回
            if (packresponse.Data.NWRespCode != "1000")
            {
                // The converter's rejection is returned as the whole reply.
                Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
                return;
            }

            //获取宿主类型
            userSideline.BPMType = "Hotent";
            // The sync runs under the converted entity's CreateUserID.
            UserID = COSystemLib.Base.PublicFuction.CNullToInt64(userSideline.CreateUserID);
            // The transfer is synced through BPMUserBusiness.SyncUserSideline.
            COSystemLib.Tools.ESBEntity.ResponseData response = new HumanResourceLib.HumanInfo.BPM.BLL.BPMUserBusiness().SyncUserSideline(userSideline, UserID);
            packresponse.Data = new ResponseData
            {
                NWErrMsg = response.NWErrMsg,
                NWRespCode = response.NWRespCode,
                RecordCount = response.RecordCount,
                TotalRecordCount = PublicFuction.CNullToInt(response.TotalRecordCount),
                Record = response.Record == null ? new List<Object>() : response.Record
            };
            // The serialized reply reflects the sync result after the field copy above.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 泓天企业宿主-观察期员工考核表
        /// </summary> 
        /// <returns></returns>
        public void HTDoWorkCheck(Int64 UserID, string DataJson, int specialPermission)
        {
            // The probation-period work check payload is deserialized here and converted by
            // DoBPMUserWorkCheckAction.
            SydeBex.Entity.HR.Hotent.HotentEntity.WorkCheckE hotentUserJson = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.WorkCheckE>(DataJson);
            // Filled through ref by the converter and later passed to BPMWorkCheck rather than
            // BPMUserBusiness.
            HumanResourceLib.HumanInfo.BPM.Entity.WorkCheckE userWorkCheckAction = new HumanResourceLib.HumanInfo.BPM.Entity.WorkCheckE();
            RequestDataAction hotDataAction = new RequestDataAction();
            //实例化转换类
            packresponse.Data = hotDataAction.DoBPMUserWorkCheckAction(hotentUserJson, ref userWorkCheckAction);
            //3,转换完成后调用对应系统接口并将数据包返回
            if (packresponse.Data.NWRespCode != "1000")
            {
                // An unaccepted conversion ends the request with the converter's response.
                Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
                return;
            }

            //获取宿主类型
            userWorkCheckAction.BPMType = "Hotent";
            // CreateUserID of the converted check becomes the user passed to SyncWorkCheck.
            UserID = COSystemLib.Base.PublicFuction.CNullToInt64(userWorkCheckAction.CreateUserID);
            // SyncWorkCheck produces the ESB response whose fields are copied into the package
            // reply.
            COSystemLib.Tools.ESBEntity.ResponseData response = new HumanResourceLib.HumanInfo.BPM.BLL.BPMWorkCheck().SyncWorkCheck(userWorkCheckAction, UserID);
            packresponse.Data = new ResponseData
            {
                NWErrMsg = response.NWErrMsg,
                NWRespCode = response.NWRespCode,
                RecordCount = response.RecordCount,
                TotalRecordCount = PublicFuction.CNullToInt(response.TotalRecordCount),
                Record = response.Record == null ? new List<Object>() : response.Record
            };
            // Serializes the copied sync result.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
       
        /// <summary>
        /// 泓天客户端宿主-打卡会议通知
        /// </summary> 
        /// <returns></returns>
        public void HTDoClockIn(Int64 UserID, string DataJson, int specialPermission)
        {
            // The clock-in notice payload is deserialized for DoBPMUserClockInAction.
            SydeBex.Entity.HR.Hotent.HotentEntity.ClockInE hotentUserJson = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.ClockInE>(DataJson);
            // The BPM clock-in entity starts empty and is populated through ref.
            HumanResourceLib.HumanInfo.BPM.Entity.ClockInE userClockInAction = new HumanResourceLib.HumanInfo.BPM.Entity.ClockInE();
            RequestDataAction hotDataAction = new RequestDataAction();
            //实例化转换类
            packresponse.Data = hotDataAction.DoBPMUserClockInAction(hotentUserJson, ref userClockInAction);
            //3,转换完成后调用对应系统接口并将数据包返回
            if (packresponse.Data.NWRespCode != "1000")
            {
                // A conversion code other than "1000" returns here without any BPM call.
                Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
                return;
            }

            //获取宿主类型
            userClockInAction.BPMType = "Hotent";
            // The acting user is read from the converted clock-in's CreateUserID.
            UserID = COSystemLib.Base.PublicFuction.CNullToInt64(userClockInAction.CreateUserID);
            // Clock-in data also goes through BPMWorkCheck, here via SyncClockIn.
            COSystemLib.Tools.ESBEntity.ResponseData response = new HumanResourceLib.HumanInfo.BPM.BLL.BPMWorkCheck().SyncClockIn(userClockInAction, UserID);
            packresponse.Data = new ResponseData
            {
                NWErrMsg = response.NWErrMsg,
                NWRespCode = response.NWRespCode,
                RecordCount = response.RecordCount,
                TotalRecordCount = PublicFuction.CNullToInt(response.TotalRecordCount),
                Record = response.Record == null ? new List<Object>() : response.Record
            };
            // The reply holds the clock-in sync outcome.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }


        #region 变更调班
        /// <summary>
        /// Shift-change handler. It converts with a fully qualified
        /// SydeBex.HR.Hotent.RequestDataAction and does the sync in an explicit else branch, but
        /// the sequence matches the other HT handlers.
        /// </summary>
        public void HTDoChangeClass(long UserID, string DataJson, int specialPermission)
        {
            // Deserializes the Hotent work-shift payload into the inbound entity.
            SydeBex.Entity.HR.Hotent.HotentEntity.WorkShiftE packLoanClientE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.WorkShiftE>(DataJson);
            // Target work-shift entity for the converter to fill through ref.
            HumanResourceLib.HumanInfo.BPM.Entity.WorkShiftE ChangePostApplyE = new HumanResourceLib.HumanInfo.BPM.Entity.WorkShiftE();
            // The conversion result becomes the provisional reply, and its code gates the sync.
            packresponse.Data = new SydeBex.HR.Hotent.RequestDataAction().DoBPMUserChangeClassAction(packLoanClientE, ref ChangePostApplyE);
            if (packresponse.Data.NWRespCode != "1000")
            {
                // Rejected conversion: the reply is the converter's response.
                Response = JsonConvert.SerializeObject(packresponse);
                return;
            }
            else
            {
                // Marks the converted shift change as coming from the Hotent host before syncing.
                ChangePostApplyE.BPMType = "Hotent";
                // The UserID argument is replaced by the converted CreateUserID.
                UserID = PublicFuction.CNullToInt64(ChangePostApplyE.CreateUserID);
                // Sent to BPMWorkCheck.SyncChangeClass.
                COSystemLib.Tools.ESBEntity.ResponseData res = new HumanResourceLib.HumanInfo.BPM.BLL.BPMWorkCheck().SyncChangeClass(ChangePostApplyE, UserID);
                // The null test on Record is written the other way round from the other handlers,
                // but a null Record still becomes an empty list.
                packresponse.Data = new ResponseData()
                {
                    NWErrMsg = res.NWErrMsg,
                    NWRespCode = res.NWRespCode,
                    RecordCount = res.RecordCount,
                    TotalRecordCount = PublicFuction.CNullToInt(res.TotalRecordCount),
                    Record = res.Record != null ? (List<object>)res.Record : new List<object>()
                };
                // The serialized reply carries SyncChangeClass's code and message.
                Response = JsonConvert.SerializeObject(packresponse);
            }
        }
        #endregion

        /// <summary>
        /// 泓天客户端宿主-设置员工员工福利
        /// </summary> 
        /// <returns></returns>
        public void HTSetUserWell(Int64 UserID, string DataJson, int specialPermission)
        {
            // Welfare-setting payload. After the sync, it can also trigger a write of welfare
            // points.
            SydeBex.Entity.HR.Hotent.HotentEntity.SalaryBaseSetE hotentUserJson = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.SalaryBaseSetE>(DataJson);
            // Filled by DoSalaryBaseSet through ref. Detail, UserID, StartDate, IsVerify and
            // ActionCode on it are all read after the sync.
            HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseSetE salaryBaseSet = new HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseSetE();
            // Converter used only for the DoSalaryBaseSet step.
            RequestDataAction hotDataAction = new RequestDataAction();
            //实例化转换类
            packresponse.Data = hotDataAction.DoSalaryBaseSet(hotentUserJson, ref salaryBaseSet);
            //3,转换完成后调用对应系统接口并将数据包返回
            if (packresponse.Data.NWRespCode != "1000")
            {
                // Rejected conversion ends the request before any salary or welfare write.
                Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
                return;
            }

            //获取宿主类型
            salaryBaseSet.BPMType = "Hotent";
            // The sync is attributed to CreateUserID, while the welfare write below uses the
            // employee's UserID.
            UserID = COSystemLib.Base.PublicFuction.CNullToInt64(salaryBaseSet.CreateUserID);
            // BPMSalary.SyncSalaryBaseSet runs first, and its response is what the caller normally
            // receives.
            COSystemLib.Tools.ESBEntity.ResponseData response = new HumanResourceLib.HumanInfo.BPM.BLL.BPMSalary().SyncSalaryBaseSet(salaryBaseSet, UserID);
            
            // The welfare write runs only when all three tests hold. Only the exact code "-1000"
            // blocks it, so any other sync code still lets it through. For example, sync code
            // "1000", IsVerify not Verify_Disable and ActionCode ADD runs SetUserWell, while any
            // other ActionCode skips it.
            if (response.NWRespCode != "-1000" &&
                salaryBaseSet.IsVerify != (int)SydeBex.HR.Enum.Operation.Verify_Disable&&
                salaryBaseSet.ActionCode == (int)SydeBex.HR.Enum.Operation.ADD)
            {
                //调用我方的添加员工福利点的Ws接口
                HumanResourceLib.HumanInfo.BPM.Entity.UserWellMutiE userWell = new HumanResourceLib.HumanInfo.BPM.Entity.UserWellMutiE();
                // The base set's Detail becomes the array of welfare items to write.
                userWell.WellArray = salaryBaseSet.Detail;
                // The employee whose welfare is set, taken from the base set's UserID rather than
                // CreateUserID.
                userWell.UserID = PublicFuction.CNullToInt64(salaryBaseSet.UserID);
                // Welfare points take effect from the base set's StartDate.
                userWell.StartDate = salaryBaseSet.StartDate;
                // SetUserWell's result temporarily replaces the reply, so a failure here is what
                // the caller will see.
                packresponse.Data = new UserWell().SetUserWell(userWell);
                if (packresponse.Data.NWRespCode != "1000")
                {
                    // The welfare write failed: its response is returned and the sync's response
                    // is dropped.
                    Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
                    return;
                }
            }

            // Reached when the welfare step was skipped or returned "1000". Either way the sync's
            // response overwrites the reply.
            packresponse.Data = new ResponseData
            {
                NWErrMsg = response.NWErrMsg,
                NWRespCode = response.NWRespCode,
                RecordCount = response.RecordCount,
                TotalRecordCount = PublicFuction.CNullToInt(response.TotalRecordCount),
                Record = response.Record == null ? new List<Object>() : response.Record
            };
            // Serializes the sync-based reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 泓天客户端宿主-取员工福利标准
        /// </summary> 
        /// <returns></returns>
        public void HTGetUserWell(Int64 UserID, string DataJson, int specialPermission)
        {
            // Read-only welfare query. No BPMType is set and no BPM sync is called.
            SydeBex.Entity.HR.Hotent.HotentEntity.SalaryBaseGetE hotentUserJson = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.SalaryBaseGetE>(DataJson);
            // Despite the name salaryBaseSet, this is the converted query entity, supplying UserID
            // and WellName.
            HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseGetE salaryBaseSet = new HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseGetE();
            // Converter used only to validate and map the query.
            RequestDataAction hotDataAction = new RequestDataAction();
            //实例化转换类
            packresponse.Data = hotDataAction.DoSalaryBaseGet(hotentUserJson, ref salaryBaseSet);
            //3,转换完成后调用对应系统接口并将数据包返回
            if (packresponse.Data.NWRespCode != "1000")
            {
                // A rejected query returns the converter's response.
                Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
                return;
            }
            //根据员工ID获取其员工福利标准
            HumanResourceLib.HumanInfo.BPM.Entity.UserWellE wellE = new HumanResourceLib.HumanInfo.BPM.Entity.UserWellE
            {
                UserID = PublicFuction.CNullToInt64(salaryBaseSet.UserID),
                WellName = PublicFuction.CNullToStr(salaryBaseSet.WellName)
            };
            // GetUserWell's ResponseData is returned as is, with no field copying. The UserID
            // argument plays no part.
            packresponse.Data = new UserWell().GetUserWell(wellE);
            // Serializes the welfare standard lookup result.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 泓天客户端宿主-人力资源变动单据信息
        /// </summary> 
        /// <returns></returns>
        public void HTSalaryAction(Int64 UserID, string DataJson, int specialPermission)
        {
            // Human-resource change document payload, converted by DoSalaryAction.
            SydeBex.Entity.HR.Hotent.HotentEntity.SalaryActionE hotentUserJson = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.SalaryActionE>(DataJson);
            // Filled through ref and then passed to BPMSalary.SyncSalaryAction.
            HumanResourceLib.HumanInfo.BPM.Entity.SalaryActionE salaryAction = new HumanResourceLib.HumanInfo.BPM.Entity.SalaryActionE();
            // A new converter instance per request.
            RequestDataAction hotDataAction = new RequestDataAction();
            //实例化转换类
            packresponse.Data = hotDataAction.DoSalaryAction(hotentUserJson, ref salaryAction);
            //3,转换完成后调用对应系统接口并将数据包返回
            if (packresponse.Data.NWRespCode != "1000")
            {
                // Conversion rejected: the reply is the converter's response.
                Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
                return;
            }

            //获取宿主类型
            salaryAction.BPMType = "Hotent";
            // The change document is synced under its CreateUserID.
            UserID = COSystemLib.Base.PublicFuction.CNullToInt64(salaryAction.CreateUserID);
            // SyncSalaryAction's ESB result is copied below.
            COSystemLib.Tools.ESBEntity.ResponseData response = new HumanResourceLib.HumanInfo.BPM.BLL.BPMSalary().SyncSalaryAction(salaryAction, UserID);
            packresponse.Data = new ResponseData
            {
                NWErrMsg = response.NWErrMsg,
                NWRespCode = response.NWRespCode,
                RecordCount = response.RecordCount,
                TotalRecordCount = PublicFuction.CNullToInt(response.TotalRecordCount),
                Record = response.Record == null ? new List<Object>() : response.Record
            };
            // Serializes the salary action outcome.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion


        #region 申购流程接口
        /// <summary>
        /// Registers the purchase-request handler under code "30502010". The same code also goes
        /// into unNeedLoginMethodDict, a separate table from dict.
        /// </summary>
        private static void Package_MaterialApplyBuyBill()
        {
            // Maps the code to the MaterialApply method name.
            dict.Add("30502010", "MaterialApply");
            // The same code and name, recorded in the second table.
            unNeedLoginMethodDict.Add("30502010", "MaterialApply");
        }

        /// <summary>
        /// 申购流程
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MaterialApply(Int64 UserID, string DataJson, int specialPermission)
        {
            // The raw DataJson is logged before deserializing, so the payload is recorded even if
            // deserialization then throws.
            new SystemOperationLog().add("申购流程数据：" +  DataJson);
            // Deserialized straight into the BLL model with no conversion step.
            MaterialApplyBuyBill_new Model = Newtonsoft.Json.JsonConvert.DeserializeObject<MaterialApplyBuyBill_new>(DataJson);
            // UpdateMaterialApplyBuyBill's ResponseData is returned unchanged. The UserID argument
            // is not used.
            ResponseData response = new MaterialBll().UpdateMaterialApplyBuyBill(Model);
            packresponse.Data = response;
            // Serializes the purchase update result.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion
       
        #region OA
        /// <summary>
        /// Adds the OA, go-out, index-matter, V10 index and WeChat message codes to dict, each
        /// paired with the name of a method below.
        /// </summary>
        private static void OADicInit()
        {

            // Go-out records: the save, query and delete handlers take codes 254401 to 254403.
            dict.Add("254401", "OAGoOutSave");
            dict.Add("254402", "OAGoOutGetByQuery");
            dict.Add("254403", "OAGoOutDelete");
            // Index matter summary handler.
            dict.Add("253205", "OAGetMatterDataForIndex");
            //V10Index
            dict.Add("250001", "V10IndexNewsList");
            // The V10 index list handlers use codes 250001 to 250004. They identify the user by an
            // Account in the payload.
            dict.Add("250002", "V10IndexDocumentList");
            // Mail list code for the V10 index.
            dict.Add("250003", "V10IndexMailList");
            // Task list code for the V10 index.
            dict.Add("250004", "V10IndexTaskList");


            //UploadOA
            dict.Add("104067", "CreateWechatMessage");
        }

        /// <summary>
        /// Saves a go-out record and reports GoOut.Save's ReturnCode through GetResponseData.
        /// </summary>
        public void OAGoOutSave(Int64 UserID, string DataJson, int specialPermission)
        {
            // The payload maps directly onto GoOutE.
            GoOutE Model = Newtonsoft.Json.JsonConvert.DeserializeObject<GoOutE>(DataJson);
            ReturnCode result = new GoOut().Save(Model);
            packresponse.Data = GetResponseData(result);

            // Serializes the wrapped save result.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Queries go-out records using a GoOutE_Query built from the payload.
        /// </summary>
        public void OAGoOutGetByQuery(Int64 UserID, string DataJson, int specialPermission)
        {
            // The query criteria come straight from DataJson.
            GoOutE_Query Model = Newtonsoft.Json.JsonConvert.DeserializeObject<GoOutE_Query>(DataJson);

            // This local table is not referenced anywhere else in the method.
            Hashtable ht = new Hashtable();


            // Records are fetched before the request model is stored in packrequest.
            List<GoOutE> result = new GoOut().GetByQuery(Model);
            // Keeps the query model on the shared request packet alongside the response.
            packrequest.Data = Model;
            // The generic GetResponseData overload wraps the record list.
            packresponse.Data = GetResponseData<GoOutE>(result);

            // Serializes the query reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Deletes the go-out record identified by the deserialized GoOutE.
        /// </summary>
        public void OAGoOutDelete(Int64 UserID, string DataJson, int specialPermission)
        {
            // The payload supplies the record to delete.
            GoOutE Model = Newtonsoft.Json.JsonConvert.DeserializeObject<GoOutE>(DataJson);
            // GoOut.Delete reports its outcome as a ReturnCode.
            ReturnCode result = new GoOut().Delete(Model);
            // Records the deleted model on the request packet.
            packrequest.Data = Model;
            // Wraps the delete outcome.
            packresponse.Data = GetResponseData(result);

            // Serializes the delete reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Builds a token from the task ID and echoes the request model back with GenToken filled
        /// in, as a one-element list.
        /// </summary>
        public void OAGetGenTokenByTaskID(Int64 UserID, string DataJson, int specialPermission)
        {
            // TaskID and GenToken live on the same entity, so the reply is the request enriched in
            // place.
            GenTokenTaskE Model = Newtonsoft.Json.JsonConvert.DeserializeObject<GenTokenTaskE>(DataJson);
            // This local is created but never passed to GetResponseData.
            ReturnCode result = new ReturnCode();
            // The token is derived from TaskID's string form by SecurityHelper.GenToken.
            Model.GenToken = XFormDesigner.Framework.SecurityHelper.GenToken(Model.TaskID.ToString());
            // The generic GetResponseData takes a list, so the single model is wrapped in one.
            List<GenTokenTaskE> list = new List<GenTokenTaskE>();
            list.Add(Model);
            packrequest.Data = Model;
            // The reply holds one record: the model with its token.
            packresponse.Data = GetResponseData<GenTokenTaskE>(list);

            // Serializes the token reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Fills an IndexMatter model in place and returns it as a single record.
        /// </summary>
        public void OAGetMatterDataForIndex(Int64 UserID, string DataJson, int specialPermission)
        {
            // The payload supplies whatever inputs InitDataForIndex needs.
            IndexMatter Model = Newtonsoft.Json.JsonConvert.DeserializeObject<IndexMatter>(DataJson);
            // InitDataForIndex is called on the model itself, so the model serves as both input
            // and output.
            Model.InitDataForIndex();

            // A one-element list for the generic wrapper.
            List<IndexMatter> list = new List<IndexMatter>();
            list.Add(Model);

            // Wraps the initialised model.
            packresponse.Data = GetResponseData<IndexMatter>(list);

            // Serializes the index matter reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Resolves an account name to a user ID. On failure it writes the error reply itself, so
        /// callers only need to return when it gives false. It assumes packresponse.Data already
        /// holds an object, because it sets fields on it rather than replacing it.
        /// </summary>
        private bool VerifyAccount(string Account, out Int64 UserID)
        {
            // A null or empty account is rejected before any lookup.
            if (string.IsNullOrEmpty(Account))
            {
                // Failures use code "-100" with a reason in NWErrMsg.
                packresponse.Data.NWRespCode = "-100";
                packresponse.Data.NWErrMsg = "提交失败!详细原因:Account值为空";
                // Response is written here, so a caller returning straight away still has a
                // complete reply.
                Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);

                // The out parameter must be assigned on every path, so it is set to 0 on failure.
                UserID = 0;
                return false;
            }

            // GetUserIDByAccount's result doubles as the existence test.
            UserID = new SystemUsers().GetUserIDByAccount(Account);
            // A result of 0 means the account is unknown.
            if (UserID == 0)
            {
                // Same "-100" code, with a reason naming a nonexistent account.
                packresponse.Data.NWRespCode = "-100";
                packresponse.Data.NWErrMsg = "提交失败!详细原因:Account值不存在";
                // Serializes the error reply before returning false.
                Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);

                return false;
            }
            // UserID now holds the resolved ID for the caller.
            return true;
        }

        /// <summary>
        /// News list for the V10 index. It needs a known account and at least one selector.
        /// </summary>
        public void V10IndexNewsList(Int64 UserID, string DataJson, int specialPermission)
        {
            // The request carries Account plus the KindId and flag selectors.
            V10IndexNewsRequest Model = Newtonsoft.Json.JsonConvert.DeserializeObject<V10IndexNewsRequest>(DataJson);

            // The UserID argument is replaced by the ID resolved from Model.Account. On failure
            // VerifyAccount has already written Response.
            if (!VerifyAccount(Model.Account, out UserID))
            {
                return;
            }

            // Rejects requests with no selector. For example, KindId empty and IsHomePic, IsBar
            // and IsMix all 0 gives "-100", while IsBar = 1 alone is enough to pass.
            if (string.IsNullOrEmpty(Model.KindId) && Model.IsHomePic == 0 && Model.IsBar == 0 && Model.IsMix == 0)
            {
                // Written onto the existing packresponse.Data, as VerifyAccount does.
                packresponse.Data.NWRespCode = "-100";
                packresponse.Data.NWErrMsg = "提交失败!详细原因:KindId、IsHomePic、IsBar、IsMix必有一项不为空";
                // Serializes the validation error.
                Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
                return;
            }

            // The news query runs with the account-derived user ID.
            List<V10IndexNewsResponse> result = new V10Index().GetNewsList(Model, UserID);
            // Wraps the news list.
            packresponse.Data = GetResponseData<V10IndexNewsResponse>(result);

            // Serializes the news reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Document list for the V10 index, gated only by account verification.
        /// </summary>
        public void V10IndexDocumentList(Int64 UserID, string DataJson, int specialPermission)
        {
            // Deserializes the document request.
            V10IndexDocumentRequest Model = Newtonsoft.Json.JsonConvert.DeserializeObject<V10IndexDocumentRequest>(DataJson);

            // An unknown or empty account ends the call with VerifyAccount's error reply.
            if (!VerifyAccount(Model.Account, out UserID))
            {
                return;
            }

            // The document list is fetched for the resolved user.
            List<V10IndexDocumentResponse> result = new V10Index().GetDocumentList(Model, UserID);
            // Wraps the documents.
            packresponse.Data = GetResponseData<V10IndexDocumentResponse>(result);

            // Serializes the document reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Mail list for the V10 index, with the same account gate.
        /// </summary>
        public void V10IndexMailList(Int64 UserID, string DataJson, int specialPermission)
        {
            // Deserializes the mail request.
            V10IndexMailRequest Model = Newtonsoft.Json.JsonConvert.DeserializeObject<V10IndexMailRequest>(DataJson);

            // The user ID comes from the account, not the caller's UserID.
            if (!VerifyAccount(Model.Account, out UserID))
            {
                return;
            }

            // Mail entries for the resolved user.
            List<V10IndexMailResponse> result = new V10Index().GetMailList(Model, UserID);
            // Wraps the mail list.
            packresponse.Data = GetResponseData<V10IndexMailResponse>(result);

            // Serializes the mail reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Task list for the V10 index, with the same account gate.
        /// </summary>
        public void V10IndexTaskList(Int64 UserID, string DataJson, int specialPermission)
        {
            // Deserializes the task request.
            V10IndexTaskRequest Model = Newtonsoft.Json.JsonConvert.DeserializeObject<V10IndexTaskRequest>(DataJson);

            // Account verification writes its own error reply on failure.
            if (!VerifyAccount(Model.Account, out UserID))
            {
                return;
            }

            // Tasks for the resolved user.
            List<V10IndexTaskResponse> result = new V10Index().GetTaskList(Model, UserID);
            // Wraps the task list.
            packresponse.Data = GetResponseData<V10IndexTaskResponse>(result);

            // Serializes the task reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Ignores DataJson and UserID. It runs TimeMessage.CreateWechatMessage and answers with a
        /// default ResponseData.
        /// </summary>
        public void CreateWechatMessage(Int64 UserID, string DataJson, int specialPermission)
        {
            TimeMessage timeMess = new TimeMessage();
            // Any result of the message creation is not passed back to the caller.
            timeMess.CreateWechatMessage();

            // A new ResponseData replaces whatever packresponse.Data held before.
            packresponse.Data = new ResponseData();
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 质量巡检Web端接口
        /// <summary>
        /// Generates inspection plan IDs. A cache entry keyed on user, house and date stops the
        /// same generation from running twice at once.
        /// </summary>
        public void QualityPlanGetIDList(Int64 UserID, string DataJson, int specialPermission)
        {
            // PlanUserID, HouseID and PlanDate from the payload form the cache key.
            QualityPlanE_User Model = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityPlanE_User>(DataJson);
            packrequest.Data = Model;
            // For example, PlanUserID 12 and HouseID 3 give "6101_12_3_" followed by the plan date
            // as yyyyMMdd.
            string key = "6101_" + Model.PlanUserID + "_" + Model.HouseID + "_" + Model.PlanDate.ToString("yyyyMMdd");
            // No entry means no generation with this key is in progress.
            if (System.Web.HttpRuntime.Cache[key] == null)
            {
                // Inserted with no absolute expiration and a 60-second sliding expiration, so if
                // GetIDList throws and Remove is never reached, the marker stays until it lapses.
                System.Web.HttpRuntime.Cache.Insert(key, key, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromSeconds(60));
                // The plan IDs are generated while the marker is present.
                packresponse.Data = GetResponseData(new QualityPlan().GetIDList(Model));
                // Clears the marker so the next request with the same key can generate again.
                System.Web.HttpRuntime.Cache.Remove(key);
            }
            else
            {
                // Another request holds the marker, so a busy reply is built instead of
                // generating.
                ReturnCode result = new ReturnCode();
                // Code -9090 tells the caller that generation is still running.
                result.Code = -9090;
                result.Summary = "任务后台生成中，请稍后再重新下载";
                // The busy ReturnCode is wrapped like a normal result.
                packresponse.Data = GetResponseData(result);
            }
            // Serializes either the ID list or the busy reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Fetches inspection points by ID. GetPoint reports its status through an out ReturnCode.
        /// </summary>
        public void QualityPointGetByID(Int64 UserID, string DataJson, int specialPermission)
        {
            // Replaced by GetPoint's out value before it is read.
            ReturnCode ResultRC = new ReturnCode();
            IDEntity Model = Newtonsoft.Json.JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // Returns both the point list and a status code.
            List<QualityPointE_QR> result = new QualityPlan().GetPoint(Model, out ResultRC);
            packrequest.Data = Model;
            // This GetResponseData overload takes the list and its ReturnCode together.
            packresponse.Data = GetResponseData<QualityPointE_QR>(result, ResultRC);
            // Serializes the point reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Lists inspection plans for the item given in the payload.
        /// </summary>
        public void QualityPlanListGetByItemID(Int64 UserID, string DataJson, int specialPermission)
        {
            // Deserializes the item identifier entity.
            QualityPointItemIDEntity Model = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityPointItemIDEntity>(DataJson);
            // Plans are fetched before the request is stored.
            List<QualityPlanE> result = new QualityPlan().GetPlanList(Model);
            packrequest.Data = Model;
            // Wraps the plan list.
            packresponse.Data = GetResponseData<QualityPlanE>(result);
            // Serializes the plan list.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Queries plans with the generic GetListByQueryE criteria.
        /// </summary>
        public void QualityPlanGetByQuery(Int64 UserID, string DataJson, int specialPermission)
        {
            // The query criteria come straight from the payload.
            GetListByQueryE Model = Newtonsoft.Json.JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
            // QualityPlan.GetByQuery returns the matching plans.
            List<QualityPlanE> result = new QualityPlan().GetByQuery(Model);
            packrequest.Data = Model;
            // Wraps the matches.
            packresponse.Data = GetResponseData<QualityPlanE>(result);
            // Serializes the query result.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Saves several plans at once, since the payload is a JSON array.
        /// </summary>
        public void QualityPlanSave(Int64 UserID, string DataJson, int specialPermission)
        {
            // Deserialized as a list of save entities.
            List<QualityPlanE_Save> Model = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QualityPlanE_Save>>(DataJson);
            // One ReturnCode covers the whole batch.
            ReturnCode result = new QualityPlan().Save(Model);
            packrequest.Data = Model;
            // Wraps the batch result.
            packresponse.Data = GetResponseData(result);
            // Serializes the save reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Lists online plans for the user given in the payload.
        /// </summary>
        public void QualityPlanGetOnlineByQuery(Int64 UserID, string DataJson, int specialPermission)
        {
            // Deserializes the online query model.
            QualityPlanOnline_User Model = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityPlanOnline_User>(DataJson);
            // The online plans are fetched.
            List<QualityPlanE> result = new QualityPlan().GetOnlineByQuery(Model);
            packrequest.Data = Model;
            // Wraps the online plans.
            packresponse.Data = GetResponseData<QualityPlanE>(result);
            // Serializes them.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Submits an inspection report and returns Report's ReturnCode.
        /// </summary>
        public void QualityPlanReport(Int64 UserID, string DataJson, int specialPermission)
        {
            // The payload is the report model.
            QualityPlanOnline_Report Model = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityPlanOnline_Report>(DataJson);
            // The outcome of Report is a single ReturnCode.
            ReturnCode result = new QualityPlan().Report(Model);
            packrequest.Data = Model;
            // Wraps the report outcome.
            packresponse.Data = GetResponseData(result);
            // Serializes the report reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Queries plan detail rows with generic criteria.
        /// </summary>
        public void QualityPlanDetailGetByQuery(Int64 UserID, string DataJson, int specialPermission)
        {
            // The query criteria come from the payload.
            GetListByQueryE Model = Newtonsoft.Json.JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
            // Fetched through QualityPlanDetail rather than QualityPlan.
            List<QualityPlanDetailE> result = new QualityPlanDetail().GetByQuery(Model);
            packrequest.Data = Model;
            // Wraps the detail rows.
            packresponse.Data = GetResponseData<QualityPlanDetailE>(result);
            // Serializes the detail list.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Batch-saves plan detail rows sent as a JSON array.
        /// </summary>
        public void QualityPlanDetailSave(Int64 UserID, string DataJson, int specialPermission)
        {
            // Deserializes the list of detail save entities.
            List<QualityPlanDetailE_Save> Model = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QualityPlanDetailE_Save>>(DataJson);
            // One ReturnCode for the batch.
            ReturnCode result = new QualityPlanDetail().Save(Model);
            packrequest.Data = Model;
            // Wraps the batch outcome.
            packresponse.Data = GetResponseData(result);
            // Serializes the save reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Returns the movement track recorded for plan details.
        /// </summary>
        public void QualityPlanMoveTrack(Int64 UserID, string DataJson, int specialPermission)
        {
            // Deserializes the track request.
            QualityPlanMoveTrackRequest Model = Newtonsoft.Json.JsonConvert.DeserializeObject<QualityPlanMoveTrackRequest>(DataJson);
            // Track points come from QualityPlanDetail.GetMoveTrack.
            List<QualityPlanMoveTrackResponse> result = new QualityPlanDetail().GetMoveTrack(Model);
            packrequest.Data = Model;
            // Wraps the track points.
            packresponse.Data = GetResponseData<QualityPlanMoveTrackResponse>(result);
            // Serializes the track reply.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// Queries quality tasks. The total count is reported separately from the returned page of
        /// tasks.
        /// </summary>
        public void Quality_Task_GetByQuery(Int64 UserID, string DataJson, int specialPermission)
        {
            // The query criteria come from the payload.
            GetListByQueryE Model = Newtonsoft.Json.JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
            // Filled by GetByQuery through out.
            int count = 0;
            // TaskE resolves to SydeBex.Entity.Task.TaskE through the using alias at the top.
            List<TaskE> result = new Quality_Task().GetByQuery(Model, out count);
            packrequest.Data = Model;
            // GetResponseData builds the reply from the list first.
            packresponse.Data = GetResponseData<TaskE>(result);
            // Then its RecordCount is overwritten with the count reported by GetByQuery.
            packresponse.Data.RecordCount = count;
            // Serializes the task list reply with the overwritten RecordCount.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion 质量巡检Web端接口

    }
}
