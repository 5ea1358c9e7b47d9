/*
 * Exposes the CRM, workflow, work-order statistics, follow-up record, customer lookup and staff
 * directory operations as request handlers on the partial Package class. Every handler follows the
 * same path: it parses DataJson into an entity or business-layer object, calls one business-layer
 * method, puts the result into the shared packresponse.Data, and finally serializes the whole
 * packresponse into Response. Because packresponse and Response are instance state, each handler
 * must assign Data before the last serialization step, or the previous handler's payload would be
 * sent. Handlers that receive a ReturnCode copy a negative code and its summary into the
 * response's error fields so callers see the failure.
 */
#region 命名空间引入

using System.Collections.Generic;

using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Common;

using System.Security.Cryptography;

using Newtonsoft.Json;
using JWT;

using SydeBex.Entity.System;
using SydeBex.BLL;
using SydeBex.BLL.SystemBase;
using SydeBex.BLL.CRM.ServiceManagement;
using SydeBex.Entity.CRM.ServiceManagement;
using SydeBex.BLL.CRM.CustomerName;
using SydeBex.Entity.CRM.CustomerName;
using SydeBex.BLL.CRM.Record;
using SydeBex.Entity.CRM.Record;
using SydeBex.BLL.CRM.ComplainReduction;
using SydeBex.Entity.CRM.ComplainReduction;
using SydeBex.BLL.CRM.ComplainReduction.SrComplainReport;
using SydeBex.Entity.CRM.ComplainReduction.SrComplainReport;
using SydeBex.BLL.CRM.Mining;
using SydeBex.Entity.CRM.Mining;
using SydeBex.Entity.Charge;
using SydeBex.BLL.Charge;
using SydeBex.Entity;
using SydeBex.BLL.OA;
using SydeBex.Entity.OA;
using UserE = SydeBex.Entity.System.UserE;


#endregion

namespace SydeBex
{
    public partial class Package
    {

        /// <summary>
        /// CRM报修投诉接口
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceGetMenuRight( long UserID,string DataJson,int specialPermission)
        {
            // Menu rights come from ServiceRepair alone; neither UserID nor DataJson is passed in,
            // so the call receives no input from this handler.
            ServiceRepair ServiceRepair = new ServiceRepair();
            
            NSList<System_MenuE> Menu = ServiceRepair.GetMenuRights();

            // The menu list is wrapped by GetResponseData; the assignment must come before
            // serialization below, since Response is built from packresponse as it stands at that
            // moment.
            packresponse.Data = GetResponseData(Menu);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }






        /// <summary>
        /// 投诉列表
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceGetComplaintList(long UserID,string DataJson,int specialPermission)
        {
            // The request JSON is parsed straight into the ServiceComplain business object, so its
            // query fields come from the client and GetServices runs against them.
            ServiceComplain Services = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceComplain>(DataJson);
            NSList<ServiceComplainReport> Services_List = Services.GetServices();
            // Three outcomes are distinguished: a null list yields code "-1", an empty list yields
            // code "0000" with the empty-data message, and a non-empty list yields code "0000"
            // with the success message and the records.
            if (Services_List == null)
            {
                packresponse.Data = new ResponseData("-1", "数据为空");
            }
            else if (Services_List.Count == 0)
            {
                packresponse.Data = new ResponseData("0000", "数据为空");
            }
            else {
                ResponseData Data = new ResponseData("0000", "处理成功");
                // RecordCount is taken from the list's RecodeCount property rather than from
                // Count, so the reported total comes from the list's own value and not from how
                // many records are added below.
                Data.RecordCount = Services_List.RecodeCount;
                // Records are copied one at a time into Data.Record; with three reports returned,
                // Data.Record ends with those three entries in the list's order.
                foreach (ServiceComplainReport SE in Services_List)
                {
                    Data.Record.Add(SE);
                }
                packresponse.Data = Data;
            }
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 流转进度
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceSubProgressList(long UserID,string DataJson,int specialPermission)
        {
            // Only ServiceID is read from the parsed entity; it selects the work order whose
            // sub-progress rows are returned.
            ServiceRepairE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceRepairE>(DataJson);
            ServiceRepair Services = new ServiceRepair();
            NSList<WF_SubProgressE> SubProgressList = Services.GetSubProgressList(data.ServiceID);
            packresponse.Data = GetResponseData(SubProgressList);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #region 报修与投诉处理



        /// <summary>
        /// 创建报修投诉工单
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceUploadSRService( long UserID,string DataJson,int specialPermission)
        {
            ServiceRepair ServiceRepair = new ServiceRepair();
            // The payload is a JSON array, so several work orders can be created in one call; each
            // entry is normalized in the loop before the whole list is handed over at once.
            List<ServiceRepairE> data_List = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ServiceRepairE>>(DataJson);
            for (int i = 0, iCount = data_List.Count; i < iCount; i++)
            {
                // The caller's UserID overwrites any CurrentUserID sent by the client, so the
                // acting user is always the authenticated one.
                data_List[i].CurrentUserID = UserID;
                // The package-level IsUsingDBAccess flag is turned into a bool per entry: 1 gives
                // true, any other value gives false.
                data_List[i].UsingDBAccess = IsUsingDBAccess == 1 ? true : false;

                // A missing or non-positive step defaults to 1; for example 0 or -2 become 1 while
                // 3 stays 3. This must run before the check below, otherwise a new order sent with
                // step 0 would not be treated as a creation.
                data_List[i].CurrStepID = data_List[i].CurrStepID > 0 ? data_List[i].CurrStepID : 1; //第一步
                // An entry with ServiceID 0 at step 1 is a brand-new order; only then is the
                // creator stamped and the contact name filled in.
                if (data_List[i].ServiceID == 0 && data_List[i].CurrStepID == 1) //新增第一步就是创建工单
                {
                    data_List[i].CreateUserID = UserID;
                    // An empty or null ContactName falls back to CustomerName, so a new order with
                    // only a customer name still has a contact.
                    data_List[i].ContactName = string.IsNullOrEmpty(data_List[i].ContactName) ? data_List[i].CustomerName : data_List[i].ContactName;

                }

                // When no precinct is given, it is looked up from the HouseID, so entries carrying
                // only a house still get a precinct before creation.
                if (data_List[i].PrecinctID == 0) data_List[i].PrecinctID = ServiceRepair.GetPrecinctID(data_List[i].HouseID); //房间ID对应小区赋值

            }

            // The result of creating the list becomes the response data directly, without going
            // through GetResponseData.
            packresponse.Data = ServiceRepair.CreateOneServices(data_List);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }




        /// <summary>
        /// 编辑报修投诉工单
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceEditSRService(long UserID,string DataJson,int specialPermission)
        {
            ServiceRepair ServiceRepair = new ServiceRepair();
            ServiceRepairE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceRepairE>(DataJson);
            // The caller's UserID is written into CreateUserID, replacing whatever the client sent
            // for that field on edit.
            data.CreateUserID = UserID;
            // Same rule as on creation: IsUsingDBAccess equal to 1 means true, anything else
            // false.
            data.UsingDBAccess = IsUsingDBAccess == 1 ? true : false;
            packresponse.Data = ServiceRepair.EditServices(data);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }



        /// <summary>
        /// 报修工单作废
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceUpdateScrapSRService(long UserID,string DataJson,int specialPermission)
        {
            ServiceRepair ServiceRepair = new ServiceRepair();
            // The scrap request is parsed into its own ScrapService type, and the business-layer
            // result is sent back as-is.
            ScrapService data = Newtonsoft.Json.JsonConvert.DeserializeObject<ScrapService>(DataJson);
            packresponse.Data = ServiceRepair.ScrapService(data);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询客户房屋信息
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceGetCustomerInfo(long UserID, string DataJson, int specialPermission)
        {
            CustomerE data = Newtonsoft.Json.JsonConvert.DeserializeObject<CustomerE>(DataJson);
            Customer Customer = new Customer();
            // KeywordType chooses how Keyword is matched, and PrecinctID narrows the search;
            // Keyword goes through ToStr before it is passed on.
            NSList<CustomerE> data_List = Customer.SearchTopCustomerHouse(data.KeywordType, data.Keyword.ToStr(), data.PrecinctID);
            packresponse.Data = GetResponseData(data_List);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 服务等级列表
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceGetServiceLevel(long UserID, string DataJson, int specialPermission)
        {
            ServiceLevelE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceLevelE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // StyleID is the only filter taken from the request for the service-level list.
            NSList<ServiceLevelE> data_List = ServiceRepair.GetServiceLevelList(data.StyleID);
            packresponse.Data = GetResponseData(data_List);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 服务类型列表
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceGetServiceType(long UserID, string DataJson, int specialPermission)
        {
            ServiceTypeE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceTypeE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // Types are filtered by StyleID, ParentID and Keyword; ParentID and Keyword pass
            // through ToStr before the call.
            NSList<ServiceTypeE> data_List = ServiceRepair.GetServiceTypeList(data.StyleID, data.ParentID.ToStr(), data.Keyword.ToStr());
            packresponse.Data = GetResponseData(data_List);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }




        /// <summary>
        /// 工单数据
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceGetSRService( long UserID,string DataJson,int specialPermission)
        {
            // The same DataJson is parsed twice below, once as ServicesChangeE for the order and
            // once as ChargeDetailE_GetByServiceID for charges, so one payload drives both
            // lookups.
            ServicesChangeE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServicesChangeE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            NSList<ServiceRepairE> data_List = ServiceRepair.GetOneService(data.ServiceID);
            //根据工单ID获取收费信息数量
            ChargeDetailE_GetByServiceID serBase = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeDetailE_GetByServiceID>(DataJson);
            ChargeDetail charge = new ChargeDetail();
            List<ChargeDetailE> listCharge = charge.GetByServiceID(serBase);
            // Every returned order gets the same ChargeDetailCount, the number of charge rows
            // found; with 2 charge rows, each order item is set to 2.
            foreach (ServiceRepairE item in data_List)
            {
                item.ChargeDetailCount = listCharge.Count;
            }

            packresponse.Data = GetResponseData(data_List);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 工单数据 (过滤表单数据)
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceGetSRServiceWithLevel(long UserID,string DataJson,int specialPermission)
        {
            ServicesChangeE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServicesChangeE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // GetOneServiceClose is used instead of GetOneService, and no charge count is attached
            // here.
            NSList<ServiceRepairE> data_List = ServiceRepair.GetOneServiceClose(data.ServiceID);
            packresponse.Data = GetResponseData(data_List);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }



        /// <summary>
        /// 升级转办
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceUpgradeService( long UserID,string DataJson,int specialPermission)
        {
            ServicesChangeE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServicesChangeE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // The upgrade target is given by ServiceTypeID, converted with ToInt32, and
            // UpgradeType; the ReturnCode decides whether error details are added.
            ReturnCode R = ServiceRepair.UpgradeService(data.ServiceID, data.ServiceTypeID.ToInt32(), data.UpgradeType);
            packresponse.Data = GetResponseData(R);
            // A negative Code means failure: its Summary and Code are copied into NWErrMsg and
            // NWRespCode after GetResponseData has built the data object.
            if (R.Code < 0)
            {
                packresponse.Data.NWErrMsg = R.Summary;
                packresponse.Data.NWRespCode = R.Code.ToString();
            }
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 工程部升级
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceUpgradeProject( long UserID,string DataJson,int specialPermission)
        {
            ServicesChangeE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServicesChangeE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // Only ServiceID is needed to move the order to the engineering upgrade; failures are
            // reported the same way as the other ReturnCode handlers.
            ReturnCode R = ServiceRepair.UpgradeProject(data.ServiceID);
            packresponse.Data = GetResponseData(R);
            if (R.Code < 0)
            {
                packresponse.Data.NWErrMsg = R.Summary;
                packresponse.Data.NWRespCode = R.Code.ToString();
            }
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取当前用户的工单数据
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CRMServiceGetUserDate(long UserID, string DataJson, int specialPermission)
        {
            ServiceRepair ServiceRepair = new ServiceRepair();
            // The order data is keyed only by the caller's UserID; DataJson is not parsed here.
            List<ServiceUserDataE> data_List = ServiceRepair.GetUserDate(UserID);
            packresponse.Data = GetResponseData(data_List);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion

        #region 流程控制_SysProcess_BLL


        /// <summary>
        /// 获取可提交的流转节点
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceGetStepUsers(long UserID,string DataJson,int specialPermission)
        {

            // UserE here is the alias declared in the usings, so the payload is parsed as
            // SydeBex.Entity.System.UserE.
            UserE data = Newtonsoft.Json.JsonConvert.DeserializeObject<UserE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // Candidate users depend on precinct, house, flow, current step and action;
            // IsGetCurrStepUser is passed as an int flag after ToInt32.
            NSList<UserE> StepUsers = ServiceRepair.GetServiceStepUsers(data.PrecinctID, data.HouseID.ToInt64(), data.FlowID, data.CurrStepID, data.ActionID.ToInt32(),data.IsGetCurrStepUser.ToInt32());
            packresponse.Data = GetResponseData(StepUsers);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取流程列表
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceGetFlowStepList(long UserID,string DataJson,int specialPermission)
        {
            ServiceRepairE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceRepairE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // Reason is filled by the out parameter of the flow-step lookup and selects the
            // message set below.
            int Reason = 0;
            NSList<FlowStepE> FlowStep= ServiceRepair.GetServiceFlowStepList(data.FlowID.ToInt32(), data.ServiceID, data.FlowStyleID.ToStr(), data.PrecinctID, data.HouseID.ToInt64(), out Reason);
            packresponse.Data = GetResponseData(FlowStep);
            // The message is set after GetResponseData, so it replaces any message already there:
            // Reason 1 reports no permission to start the flow, Reason 2 reports that no flow is
            // configured, other values add nothing.
            if (Reason == 1) packresponse.Data.NWErrMsg = "您无发起权限";
            else if (Reason == 2) packresponse.Data.NWErrMsg = "对应的流程未设置";

            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取单据所在环节信息
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceGetCurrentFlowStep(long UserID,string DataJson,int specialPermission)
        {
            ServiceRepairE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceRepairE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // Only ServiceID is read; the result is the step the order currently sits at.
            NSList<FlowStepE> FlowStep = ServiceRepair.GetServiceCurrentFlowStep(data.ServiceID);
            packresponse.Data = GetResponseData(FlowStep);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }




        /// <summary>
        /// 提交至下个环节
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void CRMServiceSubmitToNextStep( long UserID,string DataJson,int specialPermission)
        {
            ServiceRepairE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceRepairE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // The step move is driven by ProgressID, FlowID, StepID, Advice and BusinessID from
            // the payload; a negative ReturnCode is surfaced as below.
            ReturnCode R = ServiceRepair.SubmitToNextStep(data.ProgressID, data.FlowID,data.StepID,data.Advice,data.BusinessID);
            packresponse.Data = GetResponseData(R);
            if (R.Code < 0)
            {
                packresponse.Data.NWErrMsg = R.Summary;
                packresponse.Data.NWRespCode = R.Code.ToString();
            }
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 业务接单
        /// </summary>
        /// <param name="DataJson"></param>
        /// <returns></returns>
        public void CRMServiceAccept(long UserID,string DataJson,int specialPermission)
        {
            ServicesChangeE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServicesChangeE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // Accepting an order needs only its ServiceID.
            ReturnCode R = ServiceRepair.Accept(data.ServiceID);

            packresponse.Data = GetResponseData(R);
            if (R.Code < 0)
            {
                packresponse.Data.NWErrMsg = R.Summary;
                packresponse.Data.NWRespCode = R.Code.ToString();
            }
            
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 业务转办
        /// </summary>
        /// <param name="DataJson"></param>
        /// <returns></returns>
        public void CRMServiceTransfer(long UserID, string DataJson, int specialPermission)
        {

            ServicesChangeE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServicesChangeE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // Transfer sends the order to ToUserID with the Explain text, converted with ToStr,
            // and the IsBuildReason flag.
            ReturnCode R = ServiceRepair.Transfer(data.ServiceID, data.ToUserID, data.Explain.ToStr(), data.IsBuildReason);

            packresponse.Data = GetResponseData(R);
            if (R.Code < 0)
            {
                packresponse.Data.NWErrMsg = R.Summary;
                packresponse.Data.NWRespCode = R.Code.ToString();
            }
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 转上个环节
        /// </summary>
        /// <param name="DataJson"></param>
        /// <returns></returns>
        public void CRMServiceBack( long UserID,string DataJson,int specialPermission)
        {

            ServicesChangeE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServicesChangeE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // Sending the order back uses both CurrStepID and ToStepID from the payload, plus the
            // Explain text.
            ReturnCode R = ServiceRepair.Back(data.ServiceID, data.Explain.ToStr(), data.CurrStepID, data.ToStepID);

            packresponse.Data = GetResponseData(R);
            if (R.Code < 0)
            {
                packresponse.Data.NWErrMsg = R.Summary;
                packresponse.Data.NWRespCode = R.Code.ToString();
            }
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 转撤销
        /// </summary>
        /// <param name="DataJson"></param>
        /// <returns></returns>
        public void CRMServiceCancel(long UserID, string DataJson, int specialPermission)
        {

            ServicesChangeE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServicesChangeE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // Cancelling needs the ServiceID and the Explain text.
            ReturnCode R = ServiceRepair.Cancel(data.ServiceID, data.Explain.ToStr());

            packresponse.Data = GetResponseData(R);
            if (R.Code < 0)
            {
                packresponse.Data.NWErrMsg = R.Summary;
                packresponse.Data.NWRespCode = R.Code.ToString();
            }
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 获取历史流转信息
        /// </summary>
        /// <param name="DataJson"></param>
        /// <returns></returns>
        public void CRMServiceGetHistoryStepList(long UserID,string DataJson,int specialPermission)
        {

            ServicesChangeE data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServicesChangeE>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // History is requested by ServiceID together with the current step ID from the
            // payload.
            NSList<FlowStepE> FlowStep = ServiceRepair.GetHistoryStepList(data.ServiceID, data.CurrStepID);
            packresponse.Data = GetResponseData(FlowStep);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion

        #region 工单列表与统计

        /// <summary>
        /// 工单列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void EldaDexCybeLixGetSRServiceList(long UserID,string DataJson,int specialPermission)
        {
            // The whole parsed filter object is handed to the business layer, so every criterion
            // in the JSON reaches the list query.
            EldaDexCybeLixServiceList data = Newtonsoft.Json.JsonConvert.DeserializeObject<EldaDexCybeLixServiceList>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            NSList<EldaDexCybeLixServiceListE> data_List = ServiceRepair.EldaDexCybeLixGetServiceList(data);
            packresponse.Data = GetResponseData(data_List);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 工单数量统计
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void EldaDexCybeLixGetSRServiceStatistics(long UserID,string DataJson,int specialPermission)
        {
            EldaDexCybeLixServiceList data = Newtonsoft.Json.JsonConvert.DeserializeObject<EldaDexCybeLixServiceList>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            // Counts are computed from the same filter type the list handler uses.
            List<EldaDexCybeLixServiceStatisticsE> data_List = ServiceRepair.EldaDexCybeLixGetServiceStatistics(data);
            // The parsed filter is also stored in packrequest.Data alongside the response payload.
            packrequest.Data = data;
            packresponse.Data = GetResponseData(data_List);

            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion

        #region 服务统计

        /// <summary>
        /// 服务统计
        /// </summary>
        /// <returns></returns>
        public void GetSRServiceStatistics(long UserID,string DataJson,int specialPermission)
        {

            // The nested ServiceRepair.Service_ServiceStatistics type is used both for the
            // incoming criteria and for the returned statistics.
            ServiceRepair.Service_ServiceStatistics data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceRepair.Service_ServiceStatistics>(DataJson);
            ServiceRepair ServiceRepair = new ServiceRepair();
            ServiceRepair.Service_ServiceStatistics data_List = ServiceRepair.GetServiceStatistics(data);
            // As in the other statistics handler, the parsed request is stored in
            // packrequest.Data.
            packrequest.Data = data;
            packresponse.Data = GetResponseData(data_List);

            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion


        #region 新客户登记
        /// <summary>
        /// 新增跟进记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CRMRecordAdd( long UserID, string DataJson,int specialPermission)
        {
            // The follow-up record is created from the client payload, with the caller stamped as
            // creator just below.
            RecordE E = Newtonsoft.Json.JsonConvert.DeserializeObject<RecordE>(DataJson);
            // CreateUserID is always the caller's UserID, overriding any value in the JSON.
            E.CreateUserID = UserID;
            packresponse.Data = new Record().Add(E);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 编辑跟进记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CRMRecordEdit( long UserID,string DataJson,int specialPermission)
        {
            RecordE E = Newtonsoft.Json.JsonConvert.DeserializeObject<RecordE>(DataJson);
            // On edit the caller's UserID is again written into CreateUserID before saving.
            E.CreateUserID = UserID;
            packresponse.Data = new Record().Edit(E);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 客户基本信息

        /// <summary>
        /// 判断客户是否存在
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void ValidateCustomerExists( long UserID,string DataJson,int specialPermission)
        {
            CustomerE data = Newtonsoft.Json.JsonConvert.DeserializeObject<CustomerE>(DataJson);
            Customer Customer = new Customer();
            // Existence is checked with the whole parsed customer entity, and the result is
            // returned without GetResponseData.
            packresponse.Data = Customer.ValidateExists(data);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion

        #region 系统模块

        /// <summary>
        /// 获取部门信息
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void GetSystemDepartment(long UserID,string DataJson,int specialPermission)
        {
            // The JSON is parsed into the Department business object itself, so GetAllDepartment
            // runs with the fields that the JSON set.
            Department data = Newtonsoft.Json.JsonConvert.DeserializeObject<Department>(DataJson);
            packresponse.Data = GetResponseData(data.GetAllDepartment());
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获所有用户列表
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void GetSystemUsers( long UserID,string DataJson,int specialPermission)
        {
            // Same pattern: the parsed SystemUsers object runs its own query.
            SystemUsers data = Newtonsoft.Json.JsonConvert.DeserializeObject<SystemUsers>(DataJson);
            packresponse.Data = GetResponseData(data.GetAllUsers());
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获项目列表
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void GetSystemProject( long UserID,string DataJson,int specialPermission)
        {
            // Project list and project rights below both parse a SystemProject and differ only in
            // the method called.
            SystemProject data = Newtonsoft.Json.JsonConvert.DeserializeObject<SystemProject>(DataJson);
            packresponse.Data = GetResponseData(data.GetProject());
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获项目权限列表
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void GetSystemProjectRight( long UserID,string DataJson,int specialPermission)
        {
            SystemProject data = Newtonsoft.Json.JsonConvert.DeserializeObject<SystemProject>(DataJson);
            packresponse.Data = GetResponseData(data.GetProjectRight());
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 根据部门id获取人
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void GetSystemUsers_GetByDeptID(long UserID,string DataJson,int specialPermission)
        {
            UserE_GetByDeptID data = Newtonsoft.Json.JsonConvert.DeserializeObject<UserE_GetByDeptID>(DataJson);
            SystemUsers Users = new SystemUsers();
            // Users are selected only by the department criteria in the payload.
            List<UserE> dataList = Users.GetByDeptID(data);
            packresponse.Data = GetResponseData(dataList);

            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据部门id获取人
        /// </summary>
        /// <param name="DataJson">
        /// </param>
        /// <returns></returns>
        public void GetSystemUsers_GetContactByDeptID(long UserID,string DataJson,int specialPermission)
        {
            UserE_GetByDeptID data = Newtonsoft.Json.JsonConvert.DeserializeObject<UserE_GetByDeptID>(DataJson);
            SystemUsers Users = new SystemUsers();
            // Unlike GetByDeptID above, the caller's UserID is passed with the department
            // criteria, so the result can depend on who is asking.
            List<UserE> dataList = Users.GetContactByDeptID(data, UserID);
            packresponse.Data = GetResponseData(dataList);

            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 通讯录 根据查询条件获取通讯录下同事
        /// </summary>
        /// <param name="DataJson"></param>
        /// <returns></returns>
        public void GetSystemUsers_MyFriendGetByQurey(long UserID,string DataJson,int specialPermission)
        {
            MyFridendE_GetByQuery data = Newtonsoft.Json.JsonConvert.DeserializeObject<MyFridendE_GetByQuery>(DataJson);
            MyFridend fridend = new MyFridend();
            // Directory colleagues are filtered by the query entity parsed from the payload.
            List<MyFridendE> dataList = fridend.GetByQurey(data);
            packresponse.Data = GetResponseData(dataList);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 后台通讯录 新增好友
        /// </summary>
        /// <param name="DataJson"></param>
        /// <returns></returns>
        public void GetSystemUsers_MyFriendAddByUserIDs(long UserID,string DataJson,int specialPermission)
        {
            MyFridendE_Add model = Newtonsoft.Json.JsonConvert.DeserializeObject<MyFridendE_Add>(DataJson);
            MyFridend fridend = new MyFridend();
            // Adding and removing directory entries share the MyFridendE_Add payload; this one
            // calls AddByUserIDs and returns its ReturnCode through GetResponseData.
            COSystemLib.Base.ReturnCode R = fridend.AddByUserIDs(model);
            packresponse.Data = GetResponseData(R);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 后台通讯录 去除好友
        /// </summary>
        /// <param name="DataJson"></param>
        /// <returns></returns>
        public void GetSystemUsers_MyFriendDelByUserIDs(long UserID,string DataJson,int specialPermission)
        {
            MyFridendE_Add model = Newtonsoft.Json.JsonConvert.DeserializeObject<MyFridendE_Add>(DataJson);
            MyFridend fridend = new MyFridend();
            // Removal uses the same payload shape as adding, but calls DelByUserIDs; no
            // negative-code error copy is done here.
            COSystemLib.Base.ReturnCode R = fridend.DelByUserIDs(model);
            packresponse.Data = GetResponseData(R);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
    }
}
