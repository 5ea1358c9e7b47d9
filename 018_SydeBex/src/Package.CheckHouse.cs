/*
 * Serves request handlers for fitment follow records, fitment, empty-house and parking check
 * items, parking RFID tags, project lookup, family-relation deletion and UnderTake records. Every
 * handler has the same (UserID, DataJson, specialPermission) signature. Each one deserializes
 * DataJson with Newtonsoft into its request type, creates a fresh BLL object and calls one method
 * on it. Most then store the parsed request in packrequest.Data, wrap the BLL result through a
 * GetResponseData overload into packresponse.Data, and serialize packresponse into Response last.
 * packrequest, packresponse and Response are instance members shared by every handler, so each
 * call overwrites what the previous one left. No handler catches exceptions, so malformed JSON or
 * a failing BLL call propagates to the caller.
 */
using COSystemLib.Base;
using COSystemLib.Utility;
using ManagerContract;
using SydeBex.BLL.Budget;
using SydeBex.BLL.CommonBll;
using SydeBex.BLL.Customers;
using SydeBex.BLL.HumanResources;
using SydeBex.BLL.Mobile;
using SydeBex.BLL.Project;
using SydeBex.BLL.OwnerRepairsService;
using SydeBex.BLL.Complaint;
using SydeBex.BLL.SystemBase;
using SydeBex.BLL.Tenement;
using Obtelix.Sales.Entity;
using SydeBex.BLL.Sales;
using SydeBex.BLL.CheckHouse;
using SydeBex.BLL.InWorkFlow;
using SydeBex.BLL.WxShop;
using SydeBex.BLL.Supply;
using SydeBex.BLL.AlipayPay;
using SydeBex.Consts;
using SydeBex.Entity;
using SydeBex.Entity.AlipayPay;
using SydeBex.Entity.Budget;
using SydeBex.Entity.Common;
using SydeBex.Entity.ComplaintMgr;
using SydeBex.Entity.System;
using SydeBex.EntityCondition;
using SydeBex.Interface;
using SydeBex.Interfaces;
using SydeBex.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using Weltelin.WxCallBack;
using System.Web;
using JWT;
using Newtonsoft.Json.Linq;
using SydeBex.Entity.Tenement;
using SydeBex.Entity.CheckHouse;
using AlipaySDKNet.Util;
using SydeBex.BLL.FitmentCheck;
using SydeBex.BLL.OwnerRepairs;
using static SydeBex.Common;
using SydeBex.BLL.Companys;
using SydeBex.BLL.Property;
using SydeBex.Entity.CheckHouse.FitmentCheckEntity;
using SydeBex.Entity.CheckHouse.CheckHouseEntity;
using SydeBex.Entity.CheckHouse.EmptyCheckEntity;
using SydeBex.Entity.CheckHouse.ParkingCheckEntity;
using Obtelix.Common.Utility;
using SydeBex.Entity.UnderTake;
using SydeBex.BLL.UnderTake;


namespace SydeBex
{
    /// <summary>
    /// CheckHouse 相关写法参考FitmentItemGet
    /// </summary>
    public partial class Package
    {
        #region 装修跟进记录

        /// <summary>
        /// 删除跟进记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void FitmentFollow_Delete(long UserID, string DataJson, int specialPermission)
        {
            // Only FitmentFollowID is read from the request. A DataJson of "null" deserializes to
            // null, and the member access then throws NullReferenceException.
            SydeBex.Entity.Tenement.FitmentFollowE_Requset reque = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.Tenement.FitmentFollowE_Requset>(DataJson);
            // The BLL reports the outcome of the delete as a ReturnCode, not an exception.
            // GetResponseData(returncode) turns it into the response payload.
            COSystemLib.Base.ReturnCode returncode = new SydeBex.BLL.Tenement.FitmentInspectPlan().Follow_Delete(reque.FitmentFollowID);
            // Records the parsed request on the shared packrequest so the request travels
            // alongside the response for this call.
            packrequest.Data = reque;
            packresponse.Data = GetResponseData(returncode);
            // Serialization must stay the last step. Done earlier, it would emit whatever Data an
            // earlier handler left on the shared packresponse.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取跟进记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void FitmentFollow_GetList(long UserID, string DataJson, int specialPermission)
        {
            // FitmentFollowE doubles as the request type here, and only its FitmentCheckDetailID
            // is used to select the follow records.
            SydeBex.Entity.Tenement.FitmentFollowE request = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.Tenement.FitmentFollowE>(DataJson);
            List<SydeBex.Entity.Tenement.FitmentFollowE> list = new SydeBex.BLL.Tenement.FitmentInspectPlan().GetFollowList(request.FitmentCheckDetailID);
            packrequest.Data = request;
            // This generic overload receives only the list with no ReturnCode, unlike the handlers
            // whose BLL call reports a status through an out parameter.
            packresponse.Data = GetResponseData<SydeBex.Entity.Tenement.FitmentFollowE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion 装修跟进记录

        #region 装修检查项目
        /// <summary>
        /// Unlike the other GetByHouseID handlers, HouseID here is a comma-separated string, and
        /// the items of all listed houses are merged into one list.
        /// </summary>
        public void FitmentItemGetByHouseID(long UserID, string DataJson, int specialPermission)
        {
            ReturnCode returncode = new ReturnCode();
            SydeBex.Entity.HouseMorePrecinctE requset = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.HouseMorePrecinctE>(DataJson);
            List<FitmentCheckItemE> list = new List<FitmentCheckItemE>();
            // Split(',') turns "12,15" into ["12","15"]. A null HouseID throws
            // NullReferenceException here.
            string[] strHouseIDList = requset.HouseID.Split(',');
            if (strHouseIDList.Length > 0)
            {
                foreach (var strHouseID in strHouseIDList)
                {
                    // int.Parse accepts surrounding whitespace such as " 15". An empty entry, as
                    // in "12,,15", throws FormatException, and a value outside the int range
                    // throws OverflowException. returncode is overwritten on every pass, so after
                    // the loop it holds the result of the last house only.
                    List<FitmentCheckItemE> _list = new SydeBex.BLL.FitmentCheckItem().GetByHouseID(int.Parse(strHouseID), out returncode);
                    // A house with no result is skipped, because List.AddRange throws
                    // ArgumentNullException when given null.
                    if (_list != null)
                        list.AddRange(_list);
                }
            }
            else
            {
                returncode.Code = -999;
                returncode.Summary = "房产ID有误，请确认";
            }
            // Any item found forces Code to 999, whatever the individual calls reported. If house
            // 12 yields 3 items and house 15 yields none with an error code, Code still becomes
            // 999, but Summary keeps the text of the last call.
            if (list.Count > 0)
                returncode.Code = 999;
            packrequest.Data = requset;
            // The merged list and the adjusted returncode are wrapped together, so the client sees
            // both the items and the status.
            packresponse.Data = GetResponseData(list, returncode);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 装修检查项保存
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void FitmentItemInspectSave(long UserID, string DataJson, int specialPermission)
        {
            ReturnCode returncode = new ReturnCode();
            // The whole FitmentCheckDetailE is handed to Save. The ReturnCode created on the line
            // above is replaced by Save's result.
            FitmentCheckDetailE requset = Newtonsoft.Json.JsonConvert.DeserializeObject<FitmentCheckDetailE>(DataJson);
            returncode = new SydeBex.BLL.FitmentCheckDetail().Save(requset);
            packrequest.Data = requset;
            packresponse.Data = GetResponseData(returncode);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void FitmentItemGetIDList(long UserID, string DataJson, int specialPermission)
        {
            GetListByQueryE request = Newtonsoft.Json.JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
            // Takes the same GetListByQueryE request as FitmentItemGetList, but the BLL returns
            // IDEntity rows instead of full items. This handler does not assign packrequest.Data.
            List<IDEntity> list = new SydeBex.BLL.FitmentCheckItem().GetIDList(request);
            packresponse.Data = GetResponseData(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void FitmentItemGet(long UserID, string DataJson, int specialPermission)
        {
            IDEntity request = Newtonsoft.Json.JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // Get takes a single ID yet returns a list, so the response has the same shape as
            // FitmentItemGetList.
            List<FitmentCheckItemE> list = new SydeBex.BLL.FitmentCheckItem().Get(request.ID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<FitmentCheckItemE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void FitmentItemGetList(long UserID, string DataJson, int specialPermission)
        {
            GetListByQueryE request = Newtonsoft.Json.JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
            List<FitmentCheckItemE> list = new SydeBex.BLL.FitmentCheckItem().GetList(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<FitmentCheckItemE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void FitmentGetInspectPlan(long UserID, string DataJson, int specialPermission)
        {
            InspectPlanCE request = Newtonsoft.Json.JsonConvert.DeserializeObject<InspectPlanCE>(DataJson);
            packrequest.Data = request;
            ReturnCode code = new ReturnCode();
            // The BLL fills the list and also reports its status through the out parameter. The
            // ReturnCode constructed above is discarded when the out argument is assigned.
            List<InspectPlanE> list = new SydeBex.BLL.FitmentCheckDetail().GetInspectPlan(request, out code);
            packresponse.Data = GetResponseData<InspectPlanE>(list, code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 保存装修录入
        /// </summary>
        public void FitmentSave(long UserID, string DataJson, int specialPermission)
        {
            // Fitment entry uses its own response object, fitmentpackresponse, instead of the
            // shared packresponse.
            SydeBex.BLL.FitmentCheckDetail fitmentDbItem = new SydeBex.BLL.FitmentCheckDetail();
            SydeBex.EntityCondition.EntityFitmentInfo fitmentItem = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.EntityCondition.EntityFitmentInfo>(DataJson);
            // The result of FitmentInfoSave goes into Data as is, without GetResponseData
            // wrapping. IsUsingDBAccess is passed through to decide how the BLL saves.
            fitmentpackresponse.Data = fitmentDbItem.FitmentInfoSave(fitmentItem, IsUsingDBAccess);
            // Copies the header from packresponse so this response carries the same Head as the
            // other handlers' envelopes.
            fitmentpackresponse.Head = packresponse.Head;
            // Serializes fitmentpackresponse, not packresponse, so only this object's Data and
            // Head reach Response.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(fitmentpackresponse);
        }
        #endregion 装修检查项目

        #region 空房检查项目

        /// <summary>
        /// 根据房屋ID获取空房检查项
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void EmptyHouseItemGetByHouseID(long UserID, string DataJson, int specialPermission)
        {
            ReturnCode returncode = new ReturnCode();
            SydeBex.Entity.HousePrecinctE requset = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.HousePrecinctE>(DataJson);
            // The whole HousePrecinctE is passed to the BLL in one call, with no comma splitting
            // as in FitmentItemGetByHouseID. The BLL's ReturnCode is forwarded unchanged.
            List<EmptyHouseCheckItemE> list = new SydeBex.BLL.EmptyHouseCheckItem().GetByHouseID(requset, out returncode);

            packrequest.Data = requset;
            packresponse.Data = GetResponseData<EmptyHouseCheckItemE>(list, returncode);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 空房检查项保存
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void EmptyHouseItemInspectSave(long UserID, string DataJson, int specialPermission)
        {
            ReturnCode returncode = new ReturnCode();
            EmptyHouseItemInspectE requset = Newtonsoft.Json.JsonConvert.DeserializeObject<EmptyHouseItemInspectE>(DataJson);
            // Save returns the status that becomes the payload. The ReturnCode created on the line
            // above is overwritten.
            returncode = new SydeBex.BLL.EmptyHouseItemInspect().Save(requset);
            packrequest.Data = requset;
            packresponse.Data = GetResponseData(returncode);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void EmptyHouseItemGetIDList(long UserID, string DataJson, int specialPermission)
        {
            GetListByQueryE request = Newtonsoft.Json.JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
            // Returns IDEntity rows for a GetListByQueryE query. As in the fitment variant,
            // packrequest.Data is left untouched.
            List<IDEntity> list = new SydeBex.BLL.EmptyHouseCheckItem().GetIDList(request);
            packresponse.Data = GetResponseData(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void EmptyHouseItemGet(long UserID, string DataJson, int specialPermission)
        {
            IDEntity request = Newtonsoft.Json.JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // A single ID yields a list, wrapped without a ReturnCode.
            List<EmptyHouseCheckItemE> list = new SydeBex.BLL.EmptyHouseCheckItem().Get(request.ID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<EmptyHouseCheckItemE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void EmptyHouseItemGetList(long UserID, string DataJson, int specialPermission)
        {
            GetListByQueryE request = Newtonsoft.Json.JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
            List<EmptyHouseCheckItemE> list = new SydeBex.BLL.EmptyHouseCheckItem().GetList(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<EmptyHouseCheckItemE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void EmptyHouseGetInspectPlan(long UserID, string DataJson, int specialPermission)
        {
            InspectPlanCE request = Newtonsoft.Json.JsonConvert.DeserializeObject<InspectPlanCE>(DataJson);
            packrequest.Data = request;
            ReturnCode code = new ReturnCode();
            // The inspection plan comes from EmptyHouseItemInspect, not from EmptyHouseCheckItem,
            // which serves the item lookups above.
            List<InspectPlanE> list = new SydeBex.BLL.EmptyHouseItemInspect().GetInspectPlan(request, out code);
            packresponse.Data = GetResponseData<InspectPlanE>(list, code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion 空房检查项目

        #region 车位检查项目

        /// <summary>
        /// 根据车位ID获取车位检查项
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ParkingItemGetByParkingID(long UserID, string DataJson, int specialPermission)
        {
            ReturnCode returncode = new ReturnCode();
            SydeBex.Entity.ParkingE requset = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.ParkingE>(DataJson);
            // Unlike the house-based lookups, the caller's UserID is passed to the BLL along with
            // the parking request, and the status comes back through the out parameter.
            List<ParkingCheckItemE> list = new SydeBex.BLL.ParkingCheckItem().GetByParkingID(requset, UserID, out returncode);
            packrequest.Data = requset;
            packresponse.Data = GetResponseData<ParkingCheckItemE>(list, returncode);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 车位检查项保存
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ParkingItemInspectSave(long UserID, string DataJson, int specialPermission)
        {
            ReturnCode returncode = new ReturnCode();
            ParkingItemInspectE requset = Newtonsoft.Json.JsonConvert.DeserializeObject<ParkingItemInspectE>(DataJson);
            // The parsed ParkingItemInspectE goes to Save whole, and its ReturnCode becomes the
            // response payload.
            returncode = new SydeBex.BLL.ParkingItemInspect().Save(requset);
            packrequest.Data = requset;
            packresponse.Data = GetResponseData(returncode);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void ParkingItemGetIDList(long UserID, string DataJson, int specialPermission)
        {
            GetListByQueryE request = Newtonsoft.Json.JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
            // Returns IDEntity rows for the query and, like the other check-item ID lists, does
            // not set packrequest.Data.
            List<IDEntity> list = new SydeBex.BLL.ParkingCheckItem().GetIDList(request);
            packresponse.Data = GetResponseData(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void ParkingItemGet(long UserID, string DataJson, int specialPermission)
        {
            IDEntity request = Newtonsoft.Json.JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // The list returned for one ID is wrapped without a status code.
            List<ParkingCheckItemE> list = new SydeBex.BLL.ParkingCheckItem().Get(request.ID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<ParkingCheckItemE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void ParkingItemGetList(long UserID, string DataJson, int specialPermission)
        {
            GetListByQueryE request = Newtonsoft.Json.JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
            // Full parking check items matching the query are returned, wrapped by the generic
            // overload.
            List<ParkingCheckItemE> list = new SydeBex.BLL.ParkingCheckItem().GetList(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<ParkingCheckItemE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion 车位检查项目

        #region 车位录入

        public void ParkingGetIDList(long UserID, string DataJson, int specialPermission)
        {
            GetListByQueryE request = Newtonsoft.Json.JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
            packrequest.Data = request;
            // Unlike the check-item ID list handlers, this one records the request on
            // packrequest.Data before the BLL call.
            List<IDEntity> list = new SydeBex.BLL.Parking().GetIDList(request);
            packresponse.Data = GetResponseData(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void ParkingGet(long UserID, string DataJson, int specialPermission)
        {
            IDEntity request = Newtonsoft.Json.JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // Parking records themselves, not check items, are read here through the Parking BLL.
            List<ParkingE> list = new SydeBex.BLL.Parking().Get(request.ID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<ParkingE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void ParkingGetList(long UserID, string DataJson, int specialPermission)
        {
            GetListByQueryE request = Newtonsoft.Json.JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
            List<ParkingE> list = new SydeBex.BLL.Parking().GetList(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<ParkingE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void ParkingGetInspectPlan(long UserID, string DataJson, int specialPermission)
        {
            InspectPlanCE request = Newtonsoft.Json.JsonConvert.DeserializeObject<InspectPlanCE>(DataJson);
            packrequest.Data = request;
            ReturnCode code = new ReturnCode();
            // The inspection plan is produced by ParkingItemInspect, and its status comes back
            // through the out parameter.
            List<InspectPlanE> list = new SydeBex.BLL.ParkingItemInspect().GetInspectPlan(request, out code);
            packresponse.Data = GetResponseData<InspectPlanE>(list, code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetParkRFIDList(long UserID, string DataJson, int specialPermission)
        {
            ParkingRFIDRequest request = Newtonsoft.Json.JsonConvert.DeserializeObject<ParkingRFIDRequest>(DataJson);
            // The BLL method name GeRFIDList is used as it stands. The list is wrapped by the
            // non-generic GetResponseData overload.
            List<ParkingRFIDEntity> list = new SydeBex.BLL.Parking().GeRFIDList(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void SetParkRFID(long UserID, string DataJson, int specialPermission)
        {
            ParkingRFIDRequest request = Newtonsoft.Json.JsonConvert.DeserializeObject<ParkingRFIDRequest>(DataJson);
            // Reuses ParkingRFIDRequest, but only its IDs member is read. SetRFID reports the
            // result as a ReturnCode.
            ReturnCode code = new SydeBex.BLL.Parking().SetRFID(request.IDs);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion 车位录入

        #region 系统项目

        public void GetProjectByID(long UserID, string DataJson, int specialPermission)
        {
            ProjectInfoE request = Newtonsoft.Json.JsonConvert.DeserializeObject<ProjectInfoE>(DataJson);
            // The whole ProjectInfoE acts as the lookup input, and the BLL returns a list even
            // though the handler is named for a single ID.
            List<ProjectInfoE> list = new SydeBex.BLL.SystemBase.SystemProject().GetProjectByID(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<ProjectInfoE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion 系统项目

        #region 客户



        public void DeleteFamilyRelation(long UserID, string DataJson, int specialPermission)
        {
            HouseCustomerFamilyRelationE request = Newtonsoft.Json.JsonConvert.DeserializeObject<HouseCustomerFamilyRelationE>(DataJson);
            packrequest.Data = request;
            // The BLL result is assigned to packresponse.Data directly, with no GetResponseData
            // wrapping, so it is sent in whatever shape DeleteFamilyRelation returns. UserID is
            // passed to the BLL.
            packresponse.Data = new SydeBex.BLL.Customer().DeleteFamilyRelation(request, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion 客户
        public void FitmentGetHouseIDByDate(long UserID, string DataJson, int specialPermission)
        {
            FitmentGetHouseIDByDateE request = Newtonsoft.Json.JsonConvert.DeserializeObject<FitmentGetHouseIDByDateE>(DataJson);
            packrequest.Data = request;
            ReturnCode code = new ReturnCode();
            // Houses come back as HouseE records, with the BLL status passed through the out
            // parameter and wrapped together with the list.
            List<HouseE> list = new SydeBex.BLL.FitmentCheckItem().GetHouseIDByDate(request, out code);
            packresponse.Data = GetResponseData<HouseE>(list, code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }


        public void UnderTakeRecord_GetByID(long UserID, string DataJson, int specialPermission)
        {
            IDEntity request = Newtonsoft.Json.JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // The whole IDEntity is passed to GetByID rather than its ID member.
            List<UnderTakeRecordE> list = new SydeBex.BLL.UnderTake.UnderTakeRecord().GetByID(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<UnderTakeRecordE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void UnderTakeRecord_Add(long UserID, string DataJson, int specialPermission)
        {
            UnderTakeRecordE request = Newtonsoft.Json.JsonConvert.DeserializeObject<UnderTakeRecordE>(DataJson);
            // Add returns a ReturnCode, which becomes the payload.
            ReturnCode code = new SydeBex.BLL.UnderTake.UnderTakeRecord().Add(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void UnderTakeRecord_GetByUserID(long UserID, string DataJson, int specialPermission)
        {
            UnderTakeRecordE_GetByUserID request = Newtonsoft.Json.JsonConvert.DeserializeObject<UnderTakeRecordE_GetByUserID>(DataJson);
            // Uses the same UnderTakeRecordE_GetByUserID request type as
            // UnderTakeRecordSchedule_GetByUserID, but returns full record entities.
            List<UnderTakeRecordE> list = new SydeBex.BLL.UnderTake.UnderTakeRecord().GetByUserID(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<UnderTakeRecordE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void UnderTakeRecordDetail_GetParentIDsByRecordID(long UserID, string DataJson, int specialPermission)
        {
            UnderTakeRecordDetailE_GetParentIDsByRecordID request = Newtonsoft.Json.JsonConvert.DeserializeObject<UnderTakeRecordDetailE_GetParentIDsByRecordID>(DataJson);
            // The result items are of type UnderTakeRecordDetailE_GetParentByID, the same type
            // UnderTakeRecordDetail_GetParentByID deserializes as its request.
            List<UnderTakeRecordDetailE_GetParentByID> list = new SydeBex.BLL.UnderTake.UnderTakeRecordDetail().GetParentIDsByRecordID(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<UnderTakeRecordDetailE_GetParentByID>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void UnderTakeRecordDetail_GetParentByID(long UserID, string DataJson, int specialPermission)
        {
            UnderTakeRecordDetailE_GetParentByID request = Newtonsoft.Json.JsonConvert.DeserializeObject<UnderTakeRecordDetailE_GetParentByID>(DataJson);
            // The handler name says GetParentByID, but the BLL method called is
            // GetParentByParentID, which returns parent entries.
            List<UnderTakeRecordDetailParentE> list = new SydeBex.BLL.UnderTake.UnderTakeRecordDetail().GetParentByParentID(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<UnderTakeRecordDetailParentE>(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void UnderTakeRecordDetail_Save(long UserID, string DataJson, int specialPermission)
        {
            // DataJson must be a JSON array. The whole batch, together with UserID, goes to one
            // Save call that returns a single ReturnCode.
            List<UnderTakeRecordDetailE_Save> request = Newtonsoft.Json.JsonConvert.DeserializeObject<List<UnderTakeRecordDetailE_Save>>(DataJson);
            ReturnCode code = new SydeBex.BLL.UnderTake.UnderTakeRecordDetail().Save(request,UserID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void UnderTakeRecordDetail_Submit(long UserID, string DataJson, int specialPermission)
        {
            List<UnderTakeRecordE_Submit> request = Newtonsoft.Json.JsonConvert.DeserializeObject<List<UnderTakeRecordE_Submit>>(DataJson);
            // Submit is called on UnderTakeRecord, not on UnderTakeRecordDetail, with the whole
            // list and no UserID.
            ReturnCode code = new SydeBex.BLL.UnderTake.UnderTakeRecord().Submit(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void UnderTakeRecord_GetStandard(long UserID, string DataJson, int specialPermission) {
            UnderTakeCheckStandardE_GetByUserID request = Newtonsoft.Json.JsonConvert.DeserializeObject<UnderTakeCheckStandardE_GetByUserID>(DataJson);
            // Standards are read through UnderTakeRecord with the request as given.
            List<UnderTakeCheckStandardE> list = new SydeBex.BLL.UnderTake.UnderTakeRecord().GetStandard(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        
        public void UnderTakeRecord_GetStatistics(long UserID, string DataJson, int specialPermission) {
            UnderTakeRecordStatisticsE_UserID request = Newtonsoft.Json.JsonConvert.DeserializeObject<UnderTakeRecordStatisticsE_UserID>(DataJson);
            // Statistics for the request are returned as a list wrapped without a status code.
            List<UnderTakeRecordStatisticsE> list = new SydeBex.BLL.UnderTake.UnderTakeRecord().GetStatisticsByUserID(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        
        public void UnderTakeRecordDetailProblem_GetByID(long UserID, string DataJson, int specialPermission) {
            IDStatusEntity request = Newtonsoft.Json.JsonConvert.DeserializeObject<IDStatusEntity>(DataJson);
            // The request carries both an ID and a status in IDStatusEntity, and both go to the
            // BLL lookup together.
            List<UnderTakeRecordDetailProblemE> list = new SydeBex.BLL.UnderTake.UnderTakeRecordDetailProblem().RecordDetailProblemGetByID(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }


        public void UnderTakeRecordDetailProblem_Save(long UserID, string DataJson, int specialPermission) {
            List<UnderTakeRecordDetailProblemE_Save> request = Newtonsoft.Json.JsonConvert.DeserializeObject<List<UnderTakeRecordDetailProblemE_Save>>(DataJson);
            // The Status of the first element is passed for the whole batch, so DataJson must be a
            // non-empty array; an empty array throws ArgumentOutOfRangeException at request[0].
            ReturnCode code = new SydeBex.BLL.UnderTake.UnderTakeRecordDetailProblem().Save(request,UserID,request[0].Status);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void UnderTakeRecord_GetDetailProblemList(long UserID, string DataJson, int specialPermission) {
            UnderTakeRecordDetailProblemE_UserID request = Newtonsoft.Json.JsonConvert.DeserializeObject<UnderTakeRecordDetailProblemE_UserID>(DataJson);
            // Problem entries are listed through UnderTakeRecordDetailProblem using the user-keyed
            // request type.
            List<UnderTakeRecordDetailProblemE> list = new SydeBex.BLL.UnderTake.UnderTakeRecordDetailProblem().GetDetailProblemListByUserID(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void UnderTakeRecord_GetPositionList(long UserID, string DataJson, int specialPermission) {
            UnderTakePositionE_GetByPrecinctID request = Newtonsoft.Json.JsonConvert.DeserializeObject<UnderTakePositionE_GetByPrecinctID>(DataJson);
            // Positions are read through the UnderTakeRecordDetailProblem BLL, keyed by the
            // precinct request type.
            List<UnderTakePositionE> list = new SydeBex.BLL.UnderTake.UnderTakeRecordDetailProblem().GetPositionList(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void UnderTakeRecordDetailProblem_Upload(long UserID, string DataJson, int specialPermission) {
            List<UnderTakeRecordDetailE_Save_Problem> request = Newtonsoft.Json.JsonConvert.DeserializeObject<List<UnderTakeRecordDetailE_Save_Problem>>(DataJson);
            // Upload receives the batch and UserID and returns one ReturnCode for all entries.
            ReturnCode code = new SydeBex.BLL.UnderTake.UnderTakeRecordDetailProblem().Upload(request,UserID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(code);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void UnderTakeRecordSchedule_GetByUserID(long UserID, string DataJson, int specialPermission) {
            UnderTakeRecordE_GetByUserID request = Newtonsoft.Json.JsonConvert.DeserializeObject<UnderTakeRecordE_GetByUserID>(DataJson);
            // Schedule entries come from UnderTakeRecord.GetRecordScheduleList, using the same
            // request type as UnderTakeRecord_GetByUserID.
            List<UnderTakeRecordScheduleE> list = new SydeBex.BLL.UnderTake.UnderTakeRecord().GetRecordScheduleList(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(list);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
    }
}
