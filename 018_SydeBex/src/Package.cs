/*
 * Handles request codes for one part of the shared Package class. Most public handlers take a user
 * ID, a JSON payload and a permission flag, deserialize the payload into a request entity and call
 * one business-layer class. They leave the result in the shared packresponse.Data and the
 * serialized Response string, and several also set packrequest.Data. The Hotent handlers first
 * convert the external payload into an internal BPM entity through RequestDataAction and stop
 * early unless that returns "1000"; otherwise they sync the entity and copy the sync result into a
 * new ResponseData. The static init methods add request codes and handler names to the shared
 * dict, and the V10 index handlers resolve the user from an account name rather than the UserID
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Web;
using WyglClass;
using WyglClass.Pay;
using ServiceLib;
using obtelixClass.NewsWisdom.Entity;
using BPM.Entity;
using System.Web.UI;
using System.Web.UI.WebControls;
using BPMLib;
using COSystemLib;
using HumanResourceLib.Check.BLL;
using HumanResourceLib.Check.Entity;
using HRLib;
using obtelixClass.ObteLix.Entity;

using WorkFlowLib;
using Administration.Entity;
using Administration.BLL;

using System.Runtime.Remoting.Messaging;
using ThoughtWorks.QRCode;
using System.Drawing.Imaging;
using WyglClass.Entity;
using AlipaySDKNet;
using JWT;
using COSystemLib.Base;
using Newtonsoft.Json;


using COSystemLib.Ado;
using SydeBex.BLL.StorageBll;
using SydeBex.Entity.StoreHouse;
using SydeBex.BLL.Parking;
using SydeBex.Entity.Parking;
using SydeBex.BLL.Check;
using SydeBex.BLL.OA;
using SydeBex.Entity.OA;
using SydeBex.Entity.Quality;
using SydeBex.EntityCondition;
using SydeBex.BLL.Sales;
using AdministrationLib.Role.BLL;

namespace SydeBex
{
    public partial class Package
    {
        #region 宏图离职接口
        /// <summary>
        /// Resignation sync from Hotent. The incoming UserID is replaced by the converted entity's
        /// CreateUserID before SyncUserFire runs, so the caller's ID never reaches the sync.
        /// specialPermission is not read here or in any other handler in this part.
        /// </summary>
        public void HTUserFire(long UserID, string DataJson, int specialPermission)
        {
            // packLoanClientE holds the raw Hotent payload. ChangePostApplyE starts empty and is
            // filled by the conversion call below through its ref parameter.
            SydeBex.Entity.HR.Hotent.HotentEntity.UserResignE packLoanClientE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.UserResignE>(DataJson);
            HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo.BPMUserResignE ChangePostApplyE = new HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo.BPMUserResignE();
            // The conversion result goes straight into packresponse.Data, so on failure the
            // converter's own code and message are what the caller receives.
            packresponse.Data = new SydeBex.HR.Hotent.RequestDataAction().DoBPMUserResignAction(packLoanClientE, ref ChangePostApplyE);
            // Any code other than "1000" counts as a failed conversion: the response is serialized
            // as it stands and nothing is synced.
            if (packresponse.Data.NWRespCode != "1000")
            {
                Response = JsonConvert.SerializeObject(packresponse);
                return;
            }
            else
            {
                // Tags the converted entity as coming from Hotent before it is handed to the sync
                // layer.
                ChangePostApplyE.BPMType = "Hotent";
                // The converted creator ID, normalised by CNullToInt64, becomes the acting user
                // for the sync.
                UserID = PublicFuction.CNullToInt64(ChangePostApplyE.CreateUserID);
                COSystemLib.Tools.ESBEntity.ResponseData res = new HumanResourceLib.HumanInfo.BPM.BLL.BPMUserBusiness().SyncUserFire(ChangePostApplyE, UserID);
                // The sync returns the COSystemLib ESB ResponseData type, so its fields are copied
                // into this package's ResponseData. A null Record becomes an empty list, and a
                // non-null Record must already be a List<object> or the cast throws.
                packresponse.Data = new ResponseData()
                {
                    NWErrMsg = res.NWErrMsg,
                    NWRespCode = res.NWRespCode,
                    RecordCount = res.RecordCount,
                    TotalRecordCount = PublicFuction.CNullToInt(res.TotalRecordCount),
                    Record = res.Record != null ? (List<object>)res.Record : new List<object>()
                };
                Response = JsonConvert.SerializeObject(packresponse);
            }
        }
        #endregion

        #region 宏图合同接口
        /// <summary>
        /// Labour contract sync from Hotent. It follows the same sequence as HTUserFire (convert,
        /// check "1000", tag, sync, copy), but through DoBPMUserLaborContractAction and
        /// SyncUserContract.
        /// </summary>
        public void HTSignLaborContract(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.HR.Hotent.HotentEntity.UserLaborContractE packLoanClientE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.UserLaborContractE>(DataJson);
            HumanResourceLib.HumanInfo.BPM.Entity.LaborContractE ChangePostApplyE = new HumanResourceLib.HumanInfo.BPM.Entity.LaborContractE();
            packresponse.Data = new SydeBex.HR.Hotent.RequestDataAction().DoBPMUserLaborContractAction(packLoanClientE, ref ChangePostApplyE);
            if (packresponse.Data.NWRespCode != "1000")
            {
                Response = JsonConvert.SerializeObject(packresponse);
                return;
            }
            else
            {
                ChangePostApplyE.BPMType = "Hotent";
                // As in the other Hotent handlers, the acting user comes from the converted
                // CreateUserID, not from the UserID argument.
                UserID = PublicFuction.CNullToInt64(ChangePostApplyE.CreateUserID);
                COSystemLib.Tools.ESBEntity.ResponseData res = new HumanResourceLib.HumanInfo.BPM.BLL.BPMUserBusiness().SyncUserContract(ChangePostApplyE, UserID);
                // The copy follows the same Record rule as HTUserFire: a null Record yields an
                // empty list.
                packresponse.Data = new ResponseData()
                {
                    NWErrMsg = res.NWErrMsg,
                    NWRespCode = res.NWRespCode,
                    RecordCount = res.RecordCount,
                    TotalRecordCount = PublicFuction.CNullToInt(res.TotalRecordCount),
                    Record = res.Record != null ? (List<object>)res.Record : new List<object>()
                };
                Response = JsonConvert.SerializeObject(packresponse);
            }
        }
        #endregion

        #region 宏图借调接口
        /// <summary>
        /// Secondment sync from Hotent, using the same convert, check and sync sequence through
        /// DoBPMUserSideline and SyncUserSideline.
        /// </summary>
        public void HTUserSideline(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.HR.Hotent.HotentEntity.UserSidelineE packLoanClientE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.UserSidelineE>(DataJson);
            HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo.BPMUserSidelineE ChangePostApplyE = new HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo.BPMUserSidelineE();
            packresponse.Data = new SydeBex.HR.Hotent.RequestDataAction().DoBPMUserSideline(packLoanClientE, ref ChangePostApplyE);
            if (packresponse.Data.NWRespCode != "1000")
            {
                Response = JsonConvert.SerializeObject(packresponse);
                return;
            }
            else
            {
                ChangePostApplyE.BPMType = "Hotent";
                // The converted creator replaces the incoming UserID for the sync call.
                UserID = PublicFuction.CNullToInt64(ChangePostApplyE.CreateUserID);
                COSystemLib.Tools.ESBEntity.ResponseData res = new HumanResourceLib.HumanInfo.BPM.BLL.BPMUserBusiness().SyncUserSideline(ChangePostApplyE, UserID);
                packresponse.Data = new ResponseData()
                {
                    NWErrMsg = res.NWErrMsg,
                    NWRespCode = res.NWRespCode,
                    RecordCount = res.RecordCount,
                    TotalRecordCount = PublicFuction.CNullToInt(res.TotalRecordCount),
                    Record = res.Record != null ? (List<object>)res.Record : new List<object>()
                };
                Response = JsonConvert.SerializeObject(packresponse);
            }
        }
        #endregion

        #region 宏图排班接口
        /// <summary>
        /// Shift schedule sync from Hotent. Conversion goes through DoBPMUserWorkCheckAction, and
        /// the sync is SyncWorkCheck on BPMWorkCheck rather than BPMUserBusiness.
        /// </summary>
        public void HTDoWorkCheck(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.HR.Hotent.HotentEntity.WorkCheckE packEHRAPPEntity = JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.WorkCheckE>(DataJson);
            HumanResourceLib.HumanInfo.BPM.Entity.WorkCheckE ChangePostApplyE = new HumanResourceLib.HumanInfo.BPM.Entity.WorkCheckE();
            packresponse.Data = new SydeBex.HR.Hotent.RequestDataAction().DoBPMUserWorkCheckAction(packEHRAPPEntity, ref ChangePostApplyE);
            if (packresponse.Data.NWRespCode != "1000")
            {
                Response = JsonConvert.SerializeObject(packresponse);
                return;
            }
            else
            {
                // Tags the entity with the Hotent source before SyncWorkCheck receives it.
                ChangePostApplyE.BPMType = "Hotent";
                UserID = PublicFuction.CNullToInt64(ChangePostApplyE.CreateUserID);
                COSystemLib.Tools.ESBEntity.ResponseData res = new HumanResourceLib.HumanInfo.BPM.BLL.BPMWorkCheck().SyncWorkCheck(ChangePostApplyE, UserID);
                packresponse.Data = new ResponseData()
                {
                    NWErrMsg = res.NWErrMsg,
                    NWRespCode = res.NWRespCode,
                    RecordCount = res.RecordCount,
                    TotalRecordCount = PublicFuction.CNullToInt(res.TotalRecordCount),
                    Record = res.Record != null ? (List<object>)res.Record : new List<object>()
                };
                Response = JsonConvert.SerializeObject(packresponse);
            }
        }
        #endregion

        #region 宏图打卡接口
        /// <summary>
        /// Clock-in sync from Hotent. Conversion goes through DoBPMUserClockInAction, then
        /// SyncClockIn runs on BPMWorkCheck.
        /// </summary>
        public void HTDoClockIn(long UserID, string DataJson, int specialPermission)
        {

            SydeBex.Entity.HR.Hotent.HotentEntity.ClockInE packLoanClientE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.ClockInE>(DataJson);
            HumanResourceLib.HumanInfo.BPM.Entity.ClockInE ChangePostApplyE = new HumanResourceLib.HumanInfo.BPM.Entity.ClockInE();
            packresponse.Data = new SydeBex.HR.Hotent.RequestDataAction().DoBPMUserClockInAction(packLoanClientE, ref ChangePostApplyE);
            if (packresponse.Data.NWRespCode != "1000")
            {
                Response = JsonConvert.SerializeObject(packresponse);
                return;
            }
            else
            {
                ChangePostApplyE.BPMType = "Hotent";
                UserID = PublicFuction.CNullToInt64(ChangePostApplyE.CreateUserID);
                // The sync uses the converted creator as the acting user, as in the other Hotent
                // handlers.
                COSystemLib.Tools.ESBEntity.ResponseData res = new HumanResourceLib.HumanInfo.BPM.BLL.BPMWorkCheck().SyncClockIn(ChangePostApplyE, UserID);
                packresponse.Data = new ResponseData()
                {
                    NWErrMsg = res.NWErrMsg,
                    NWRespCode = res.NWRespCode,
                    RecordCount = res.RecordCount,
                    TotalRecordCount = PublicFuction.CNullToInt(res.TotalRecordCount),
                    Record = res.Record != null ? (List<object>)res.Record : new List<object>()
                };
                Response = JsonConvert.SerializeObject(packresponse);
            }
        }
        #endregion

        #region 变更调班
        /// <summary>
        /// Shift change sync from Hotent. Conversion goes through DoBPMUserChangeClassAction, then
        /// SyncChangeClass runs on BPMWorkCheck.
        /// </summary>
        public void HTDoChangeClass(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.HR.Hotent.HotentEntity.WorkShiftE packLoanClientE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.WorkShiftE>(DataJson);
            HumanResourceLib.HumanInfo.BPM.Entity.WorkShiftE ChangePostApplyE = new HumanResourceLib.HumanInfo.BPM.Entity.WorkShiftE();
            packresponse.Data = new SydeBex.HR.Hotent.RequestDataAction().DoBPMUserChangeClassAction(packLoanClientE, ref ChangePostApplyE);
            if (packresponse.Data.NWRespCode != "1000")
            {
                Response = JsonConvert.SerializeObject(packresponse);
                return;
            }
            else
            {
                ChangePostApplyE.BPMType = "Hotent";
                UserID = PublicFuction.CNullToInt64(ChangePostApplyE.CreateUserID);
                COSystemLib.Tools.ESBEntity.ResponseData res = new HumanResourceLib.HumanInfo.BPM.BLL.BPMWorkCheck().SyncChangeClass(ChangePostApplyE, UserID);
                packresponse.Data = new ResponseData()
                {
                    NWErrMsg = res.NWErrMsg,
                    NWRespCode = res.NWRespCode,
                    RecordCount = res.RecordCount,
                    TotalRecordCount = PublicFuction.CNullToInt(res.TotalRecordCount),
                    Record = res.Record != null ? (List<object>)res.Record : new List<object>()
                };
                Response = JsonConvert.SerializeObject(packresponse);
            }
        }
        #endregion

        #region 设置员工工资
        /// <summary>
        /// Salary base setup from Hotent. After the usual conversion and SyncSalaryBaseSet, it may
        /// also write per-user salary items through UserWell.SetUserWell. A failure in that second
        /// write replaces the final response.
        /// </summary>
        public void HTSetUserWell(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.HR.Hotent.HotentEntity.SalaryBaseSetE packEHRAPPEntity = JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.SalaryBaseSetE>(DataJson);
            HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseSetE ChangePostApplyE = new HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseSetE();
            packresponse.Data = new SydeBex.HR.Hotent.RequestDataAction().DoSalaryBaseSet(packEHRAPPEntity, ref ChangePostApplyE);
            if (packresponse.Data.NWRespCode != "1000")
            {
                Response = JsonConvert.SerializeObject(packresponse);
                return;
            }
            else
            {
                ChangePostApplyE.BPMType = "Hotent";
                UserID = PublicFuction.CNullToInt64(ChangePostApplyE.CreateUserID);
                // This sync result is kept in res and becomes the response unless the SetUserWell
                // step below fails.
                COSystemLib.Tools.ESBEntity.ResponseData res = new HumanResourceLib.HumanInfo.BPM.BLL.BPMSalary().SyncSalaryBaseSet(ChangePostApplyE, UserID);
                // The second write runs only when the sync code is not "-1000", IsVerify is not 1,
                // and ActionCode is 2. For example, ActionCode 2 with IsVerify 0 and sync code
                // "1000" runs it. ActionCode 1, or IsVerify 1, skips it and returns the sync
                // result alone.
                if (res.NWRespCode != "-1000" && ChangePostApplyE.IsVerify != 1 && ChangePostApplyE.ActionCode == 2)
                {
                    HumanResourceLib.HumanInfo.BPM.Entity.UserWellMutiE userWellE = new HumanResourceLib.HumanInfo.BPM.Entity.UserWellMutiE();
                    // Detail from the converted entity becomes the WellArray. The employee UserID
                    // and StartDate are copied too, so SetUserWell targets the employee in the
                    // payload, not the creator used for the sync.
                    userWellE.WellArray = ChangePostApplyE.Detail;
                    userWellE.UserID = PublicFuction.CNullToInt64(ChangePostApplyE.UserID);
                    userWellE.StartDate = ChangePostApplyE.StartDate;
                    packresponse.Data = new SydeBex.HR.Salary.UserWell().SetUserWell(userWellE);
                    // If SetUserWell fails, its response is returned and the sync result is
                    // dropped. If it succeeds, the sync result built below overwrites it.
                    if (packresponse.Data.NWRespCode != "1000")
                    {
                        Response = JsonConvert.SerializeObject(packresponse);
                        return;
                    }
                }
                // Built from the salary sync result, so the caller sees the sync code even when
                // SetUserWell also ran.
                packresponse.Data = new ResponseData()
                {
                    NWErrMsg = res.NWErrMsg,
                    NWRespCode = res.NWRespCode,
                    RecordCount = res.RecordCount,
                    TotalRecordCount = PublicFuction.CNullToInt(res.TotalRecordCount),
                    Record = res.Record != null ? (List<object>)res.Record : new List<object>()
                };
                Response = JsonConvert.SerializeObject(packresponse);
            }
        }
        #endregion

        #region 获取员工工资
        /// <summary>
        /// Salary item lookup from Hotent. It converts the query, then reads through
        /// UserWell.GetUserWell by user ID and item name. Unlike the other Hotent handlers, there
        /// is no sync call, no BPMType tag and no CreateUserID step.
        /// </summary>
        public void HTGetUserWell(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.HR.Hotent.HotentEntity.SalaryBaseGetE listE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.SalaryBaseGetE>(DataJson);
            HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseGetE BPMEntity = new HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseGetE();
            packresponse.Data = new SydeBex.HR.Hotent.RequestDataAction().DoSalaryBaseGet(listE, ref BPMEntity);
            if (packresponse.Data.NWRespCode != "1000")
            {
                Response = JsonConvert.SerializeObject(packresponse);
                return;
            }
            else
            {
                HumanResourceLib.HumanInfo.BPM.Entity.UserWellE userWellE = new HumanResourceLib.HumanInfo.BPM.Entity.UserWellE();
                // CNullToInt64 and CNullToStr normalise possibly null converted values before the
                // lookup.
                userWellE.UserID = PublicFuction.CNullToInt64(BPMEntity.UserID);
                userWellE.WellName = PublicFuction.CNullToStr(BPMEntity.WellName);
                // GetUserWell's ResponseData is returned unchanged.
                packresponse.Data = new SydeBex.HR.Salary.UserWell().GetUserWell(userWellE);
                Response = JsonConvert.SerializeObject(packresponse);
            }
        }
        #endregion

        #region 宏图调薪接口
        /// <summary>
        /// Salary adjustment sync from Hotent. Conversion goes through DoSalaryAction, then
        /// SyncSalaryAction runs on BPMSalary, with the same creator-as-user and Record copy rules
        /// as the other Hotent handlers.
        /// </summary>
        public void HTSalaryAction(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.HR.Hotent.HotentEntity.SalaryActionE listE = JsonConvert.DeserializeObject<SydeBex.Entity.HR.Hotent.HotentEntity.SalaryActionE>(DataJson);
            HumanResourceLib.HumanInfo.BPM.Entity.SalaryActionE BPMEntity = new HumanResourceLib.HumanInfo.BPM.Entity.SalaryActionE();
            packresponse.Data = new SydeBex.HR.Hotent.RequestDataAction().DoSalaryAction(listE, ref BPMEntity);
            if (packresponse.Data.NWRespCode != "1000")
            {
                Response = JsonConvert.SerializeObject(packresponse);
                return;
            }
            else
            {
                BPMEntity.BPMType = "Hotent";
                UserID = PublicFuction.CNullToInt64(BPMEntity.CreateUserID);
                COSystemLib.Tools.ESBEntity.ResponseData res = new HumanResourceLib.HumanInfo.BPM.BLL.BPMSalary().SyncSalaryAction(BPMEntity, UserID);
                packresponse.Data = new ResponseData()
                {
                    NWErrMsg = res.NWErrMsg,
                    NWRespCode = res.NWRespCode,
                    RecordCount = res.RecordCount,
                    TotalRecordCount = PublicFuction.CNullToInt(res.TotalRecordCount),
                    Record = res.Record != null ? (List<object>)res.Record : new List<object>()
                };
                Response = JsonConvert.SerializeObject(packresponse);
            }
        }
        #endregion
        #region 宏图流程仓库物资申购请求方法
        //物资申购流程
        private static void Package_MaterialApplyBuyBill()
        {
            // Maps request code 30502010 to MaterialApply. The same code and name are also added
            // to unNeedLoginMethodDict.
            dict.Add("30502010", "MaterialApply");
            unNeedLoginMethodDict.Add("30502010", "MaterialApply");
        }

        /// <summary>
        /// 宏图流程 物资申购单业务方法
        /// </summary>
        public void MaterialApply(long UserID, string DataJson, int specialPermission)
        {
            //将请求的数据写入日志
            new SystemOperationLog().add("申购流程数据：" + DataJson);

            // The raw JSON has already been passed to the operation log by this point, before
            // parsing into MaterialApplyBuyBill_new.
            MaterialApplyBuyBill_new packLoanClientE = JsonConvert.DeserializeObject<MaterialApplyBuyBill_new>(DataJson);
            SydeBex.BLL.StorageBll.MaterialBll materialBll = new SydeBex.BLL.StorageBll.MaterialBll();
   
            // UpdateMaterialApplyBuyBill's ResponseData is passed through unchanged as the whole
            // response.
            ResponseData response= materialBll.UpdateMaterialApplyBuyBill(packLoanClientE);

            packresponse.Data = response;
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion

        #region OA
        //OA 25  
        //2544 出入登记
        //2532 OA消息提醒取数据

        private static void OADicInit()
        {
            // Codes 2544xx map to the go-out registration handlers, 253205 to the index matter
            // data, and 2500xx to the V10 index lists.
            dict.Add("254401", "OAGoOutSave");
            dict.Add("254402", "OAGoOutGetByQuery");
            dict.Add("254403", "OAGoOutDelete");
            dict.Add("253205", "OAGetMatterDataForIndex");
            dict.Add("250001", "V10IndexNewsList");
            dict.Add("250002", "V10IndexDocumentList");
            dict.Add("250003", "V10IndexMailList");
            dict.Add("250004", "V10IndexTaskList");
            //24 定时器

            dict.Add("104067", "CreateWechatMessage");
        }

        /// <summary>
        /// Saves a go-out record. GetResponseData wraps the ReturnCode from GoOut.Save.
        /// </summary>
        public void OAGoOutSave(long UserID, string DataJson, int specialPermission)
        {
            GoOutE data = JsonConvert.DeserializeObject<GoOutE>(DataJson);
            ReturnCode rs = new GoOut().Save(data);
            packresponse.Data = GetResponseData(rs);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Queries go-out records with the deserialized filter entity and returns the matching
        /// list.
        /// </summary>
        public void OAGoOutGetByQuery(long UserID, string DataJson, int specialPermission)
        {
            GoOutE_Query data = JsonConvert.DeserializeObject<GoOutE_Query>(DataJson);

            List<GoOutE> li = new GoOut().GetByQuery(data);
            packrequest.Data = data;
            packresponse.Data = GetResponseData(li);
            Response = JsonConvert.SerializeObject(packresponse);

        }

        /// <summary>
        /// Deletes the go-out record described by the payload and returns GoOut.Delete's
        /// ReturnCode.
        /// </summary>
        public void OAGoOutDelete(long UserID, string DataJson, int specialPermission)
        {
            GoOutE data = JsonConvert.DeserializeObject<GoOutE>(DataJson);
            ReturnCode rs = new GoOut().Delete(data);
            packrequest.Data = data;
            packresponse.Data = GetResponseData(rs);
            Response = JsonConvert.SerializeObject(packresponse);

        }

        /// <summary>
        /// Returns the payload with GenToken filled from SecurityHelper.GenToken on the TaskID's
        /// string form. The payload is wrapped as a one-item list so it goes through the list
        /// overload of GetResponseData.
        /// </summary>
        public void OAGetGenTokenByTaskID(long UserID, string DataJson, int specialPermission)
        {
            GenTokenTaskE data = JsonConvert.DeserializeObject<GenTokenTaskE>(DataJson);

            data.GenToken = XFormDesigner.Framework.SecurityHelper.GenToken(data.TaskID.ToString());
            List<GenTokenTaskE> li = new List<GenTokenTaskE>();
            li.Add(data);
            packrequest.Data = data;
            packresponse.Data = GetResponseData(li);


            Response = JsonConvert.SerializeObject(packresponse);

        }

        /// <summary>
        /// InitDataForIndex fills the deserialized IndexMatter in place, and that same object is
        /// returned as a single-item list.
        /// </summary>
        public void OAGetMatterDataForIndex(long UserID, string DataJson, int specialPermission)
        {
            IndexMatter data = JsonConvert.DeserializeObject<IndexMatter>(DataJson);
            data.InitDataForIndex();
            List<IndexMatter> li = new List<IndexMatter>();
            li.Add(data);
            packresponse.Data = GetResponseData(li);


            Response = JsonConvert.SerializeObject(packresponse);

        }
        #endregion

        #region V10首页接口
        /// <summary>
        /// Resolves an account name to a user ID for the V10 handlers. On failure it writes code
        /// "-100" and a message into the existing packresponse.Data, so that object must already be
        /// non-null. It then serializes Response and returns false, leaving callers only to return.
        /// UserID is 0 whenever false is returned.
        /// </summary>
        private bool VerifyAccount(string Account, out long UserID)
        {
            if (string.IsNullOrEmpty(Account))
            {
                packresponse.Data.NWRespCode = "-100";
                packresponse.Data.NWErrMsg = "提交失败!详细原因:Account值为空";
                Response = JsonConvert.SerializeObject(packresponse);
                UserID = 0;
                return false;
            }
            // A return value of 0 from GetUserIDByAccount is treated as an unknown account.
            UserID = new  SystemUsers().GetUserIDByAccount(Account);
            if (UserID == 0)
            {
                packresponse.Data.NWRespCode = "-100";
                packresponse.Data.NWErrMsg = "提交失败!详细原因:Account值不存在";
                Response = JsonConvert.SerializeObject(packresponse);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 新闻列表
        /// </summary>
        public void V10IndexNewsList(long UserID, string DataJson, int specialPermission)
        {
            // The Account field decides the user, not the UserID argument, because VerifyAccount
            // overwrites UserID through its out parameter.
            V10IndexNewsRequest data = JsonConvert.DeserializeObject<V10IndexNewsRequest>(DataJson);
            if (!VerifyAccount(data.Account, out UserID))
            {
                return;
            }
            // At least one filter must be present: a non-empty KindId or a non-zero IsHomePic,
            // IsBar or IsMix. An empty KindId with all three flags at 0 is rejected with "-100".
            // An empty KindId with IsBar 1 passes.
            if (string.IsNullOrEmpty(data.KindId) && data.IsHomePic == 0 && data.IsBar == 0 && data.IsMix == 0)
            {
                packresponse.Data.NWRespCode = "-100";
                packresponse.Data.NWErrMsg = "提交失败!详细原因:KindId、IsHomePic、IsBar、IsMix必有一项不为空";
                Response = JsonConvert.SerializeObject(packresponse);
                return ;
            }
            // GetNewsList receives both the request and the user ID resolved from the account.
            List<V10IndexNewsResponse> li = new V10Index().GetNewsList(data, UserID);
            packresponse.Data = GetResponseData(li);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 文档列表
        /// </summary>
        public void V10IndexDocumentList(long UserID, string DataJson, int specialPermission)
        {
            // Document list: the same account check as the news list, but without the filter rule.
            V10IndexDocumentRequest data = JsonConvert.DeserializeObject<V10IndexDocumentRequest>(DataJson);
            if (!VerifyAccount(data.Account, out UserID))
            {
                return;
            }
            List<V10IndexDocumentResponse> li = new V10Index().GetDocumentList(data, UserID);
            packresponse.Data = GetResponseData(li);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 邮件列表
        /// </summary>
        public void V10IndexMailList(long UserID, string DataJson, int specialPermission)
        {
            // Mail list: the account is checked, then the resolved user ID is passed to
            // GetMailList.
            V10IndexMailRequest data = JsonConvert.DeserializeObject<V10IndexMailRequest>(DataJson);
            if (!VerifyAccount(data.Account, out UserID))
            {
                return;
            }
            List<V10IndexMailResponse> li = new V10Index().GetMailList(data, UserID);
            packresponse.Data = GetResponseData(li);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 任务列表
        /// </summary>
        public void V10IndexTaskList(long UserID, string DataJson, int specialPermission)
        {
            // Task list: the account is checked, then the resolved user ID is passed to
            // GetTaskList.
            V10IndexTaskRequest data = JsonConvert.DeserializeObject<V10IndexTaskRequest>(DataJson);
            if (!VerifyAccount(data.Account, out UserID))
            {
                return;
            }
            List<V10IndexTaskResponse> li = new V10Index().GetTaskList(data, UserID);
            packresponse.Data = GetResponseData(li);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 24系统接口
        /// <summary>
        /// Runs TimeMessage.CreateWechatMessage and answers with a new ResponseData. The user and
        /// payload arguments are not read, and nothing from the message creation is put into the
        /// response.
        /// </summary>
        public void CreateWechatMessage(long UserID, string DataJson, int specialPermission)
        {
            new TimeMessage().CreateWechatMessage();
            packresponse.Data = new ResponseData();
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region 品质巡检接口
        /// <summary>
        /// 品质巡检业务方法
        /// </summary>
        public void QualityPlanGetIDList(long UserID, string DataJson, int specialPermission)
        {
            QualityPlanE_User data = JsonConvert.DeserializeObject<QualityPlanE_User>(DataJson);
            packrequest.Data = data;
            // The key identifies one generation job. For PlanUserID 12 and HouseID 3 it is
            // "6101_12_3_" followed by PlanDate as yyyyMMdd, so the same user, house and day share
            // one key.
            string key = "6101_" + data.PlanUserID + "_" + data.HouseID + "_" + data.PlanDate.ToString("yyyyMMdd");
            // A present key means a request for the same job is still running. An absent key lets
            // this request mark the job and proceed.
            if (HttpRuntime.Cache[key] == null)
            {
                //写个缓存，一分钟超时
                HttpRuntime.Cache.Insert(key, key, null
                        , System.Web.Caching.Cache.NoAbsoluteExpiration
                        , TimeSpan.FromSeconds(60)
                    );
                // The marker is removed once GetIDList returns. If GetIDList throws, Remove is
                // skipped and the entry stays until the 60-second sliding expiry lapses, and
                // meanwhile requests with the same key get -9090.
                packresponse.Data = GetResponseData(new SydeBex.BLL.Quality.QualityPlan().GetIDList(data));
                HttpRuntime.Cache.Remove(key);
            }
            else
            {
                // Code -9090 tells the client the list is still being generated and to download
                // again later.
                ReturnCode rc = new ReturnCode() { Code = -9090, Summary = "任务后台生成中，请稍后再重新下载" };
                packresponse.Data = GetResponseData(rc);
            }

            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void QualityPointGetByID(long UserID, string DataJson, int specialPermission)
        {
            ReturnCode rc = new ReturnCode();
            IDEntity data = JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // GetPoint sets rc through its out parameter, replacing the blank ReturnCode above.
            // Both the points and rc are passed to GetResponseData.
            List<QualityPointE_QR> li = new SydeBex.BLL.Quality.QualityPlan().GetPoint(data, out rc);
            packrequest.Data = data;
            packresponse.Data = GetResponseData(li, rc);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void QualityPlanListGetByItemID(long UserID, string DataJson, int specialPermission)
        {
            QualityPointItemIDEntity data = JsonConvert.DeserializeObject<QualityPointItemIDEntity>(DataJson);
            // Returns the plans linked to the inspection item ID in the payload.
            List<QualityPlanE> li = new SydeBex.BLL.Quality.QualityPlan().GetPlanList(data);
            packrequest.Data = data;
            packresponse.Data = GetResponseData(li);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void QualityPlanGetByQuery(long UserID, string DataJson, int specialPermission)
        {
            GetListByQueryE data = JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
            // GetListByQueryE is the generic query entity, also used by
            // QualityPlanDetailGetByQuery.
            List<QualityPlanE> li = new SydeBex.BLL.Quality.QualityPlan().GetByQuery(data);
            packrequest.Data = data;
            packresponse.Data = GetResponseData(li);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void QualityPlanSave(long UserID, string DataJson, int specialPermission)
        {
            // The payload is a JSON array. The whole list is saved in one call, and a single
            // ReturnCode covers it.
            List<QualityPlanE_Save> data = JsonConvert.DeserializeObject<List<QualityPlanE_Save>>(DataJson);
            ReturnCode rc = new SydeBex.BLL.Quality.QualityPlan().Save(data);
            packrequest.Data = data;
            packresponse.Data = GetResponseData(rc);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void QualityPlanGetOnlineByQuery(long UserID, string DataJson, int specialPermission)
        {
            QualityPlanOnline_User data = JsonConvert.DeserializeObject<QualityPlanOnline_User>(DataJson);
            // Online plan query filtered by the deserialized QualityPlanOnline_User.
            List<QualityPlanE> li = new SydeBex.BLL.Quality.QualityPlan().GetOnlineByQuery(data);
            packrequest.Data = data;
            packresponse.Data = GetResponseData(li);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void QualityPlanReport(long UserID, string DataJson, int specialPermission)
        {
            QualityPlanOnline_Report data = JsonConvert.DeserializeObject<QualityPlanOnline_Report>(DataJson);
            // Report takes the online report entity, and only its ReturnCode comes back to the
            // caller.
            ReturnCode rc = new SydeBex.BLL.Quality.QualityPlan().Report(data);
            packrequest.Data = data;
            packresponse.Data = GetResponseData(rc);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void QualityPlanDetailGetByQuery(long UserID, string DataJson, int specialPermission)
        {
            GetListByQueryE data = JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
            // Plan details matching the generic query entity.
            List<QualityPlanDetailE> li = new SydeBex.BLL.Quality.QualityPlanDetail().GetByQuery(data);
            packrequest.Data = data;
            packresponse.Data = GetResponseData(li);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void QualityPlanDetailSave(long UserID, string DataJson, int specialPermission)
        {
            // The detail payload is also a JSON array, saved in one call with one ReturnCode for
            // the whole list.
            List<QualityPlanDetailE_Save> data = JsonConvert.DeserializeObject<List<QualityPlanDetailE_Save>>(DataJson);
            ReturnCode rc = new SydeBex.BLL.Quality.QualityPlanDetail().Save(data);
            packrequest.Data = data;
            packresponse.Data = GetResponseData(rc);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
    }
}
