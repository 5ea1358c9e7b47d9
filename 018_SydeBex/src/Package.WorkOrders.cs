/*
 * Holds work-order (service request) endpoints and storage-code registration for the Package
 * class. Most handlers follow one pattern: deserialize DataJson with Json.NET into an entity, pass
 * it to a ServiceRepair, ServiceTransfer, ServiceLib.Service or storage BLL object, wrap the
 * result through GetResponseData into packresponse.Data, then serialize packresponse into
 * Response. These handlers share the instance fields packresponse and Response, so Response has to
 * be written last, after Data and any NWRespCode or NWErrMsg edits. AdderviceYGC instead returns a
 * ReturnCode: it resolves project, room, owner and registrant, picks a style, service type, flow
 * and first step, then calls ServiceInst. StorageDicInit fills the static dict with numeric codes
 * paired with handler names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data.SqlClient;
using System.Data;
using System.Web.Security;
using ObteLix.O2O;

using COSystemLib.Encrypt;
using Newtonsoft.Json;
using ServiceLib;
using Obtelix.Interface;
using SydeBex.BLL;
using SydeBex.BLL.PM;
using SydeBex.BLL.StorageBll;
using SydeBex.Entity.StorageEntity;
using Obtelix.Interface.Service;
using Server = SydeBex;
namespace SydeBex
{
    public partial class Package
    {
        /// <summary>
        /// Gets the users for a flow step through ServiceLib.Mobile GetALLProcessUser and returns
        /// their UserID values as one string. GetType 1 takes only the first row. Any other value
        /// joins every row with commas. A null or empty table gives an empty string.
        /// </summary>
        public string GetFlowUser(string FlowID, string nextStepID, string CustomerRoomID, string PrecinctID,int GetType)
        {
            ServiceLib.Mobile.Service service = new ServiceLib.Mobile.Service();
            System.Data.DataTable allProcessUser = service.GetALLProcessUser(FlowID, nextStepID, CustomerRoomID, PrecinctID);
            string strUserIDs = "";
            // A null table and a zero-row table both fall through to the empty string, so callers
            // see the same "" in either case.
            if (allProcessUser != null && allProcessUser.Rows.Count > 0)
            {
                //是否只取一个
                if (GetType == 1)
                {
                    // The first row wins even when several users qualify; row order comes from
                    // GetALLProcessUser.
                    strUserIDs = PublicFuction.CNullToStr(allProcessUser.Rows[0]["UserID"]);
                }
                else
                {
                    //取多个
                    for (int i = 0; i < allProcessUser.Rows.Count; i++)
                    {
                        // Example: rows with UserID 5 and 7 build "5,7," before trimming.
                        strUserIDs += PublicFuction.CNullToStr(allProcessUser.Rows[i]["UserID"]) + ",";
                    }
                    // TrimEnd strips every trailing comma, not just one: a row 5 followed by an
                    // empty UserID gives "5,," and ends as "5".
                    strUserIDs = strUserIDs.TrimEnd(',');
                }
            }
            return strUserIDs;

        }


        /// <summary>
        /// 爱物管-报修
        /// </summary>
        /// <param name="model"></param>
        /// <param name="modelVt"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode AdderviceYGC(SydeBex.BLL.CRM.ServiceManagement.ServiceOwner model, List<SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt> modelVt)
        {
            // Fills the repair model one lookup at a time. At the first failed lookup it returns
            // Code -100 with a message and leaves the model partly filled. Only when every check
            // passes does it call ServiceInst. On success (Code > 0) it appends one ServiceOwnerVt
            // with the new BusinessID and ReportPhoto to the caller's modelVt, so modelVt must be
            // a non-null list.
            DataTable dtGet = new DataTable();
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair bll = new BLL.CRM.ServiceManagement.ServiceRepair();
            ReturnCode rc = new COSystemLib.Base.ReturnCode() { Code = 0, Summary = "处理成功" }; ;
            // Maps the external MYPrecinctID to the internal project. The first row's ProjectId
            // and ProjectName become PrecinctID and PrecinctName, which the flow lookup further
            // down needs.
            dtGet = new ServiceLib.Service().GetPrecinctIDByMYPrecinctID(model.MYPrecinctID);
            if (dtGet.Rows.Count < 1)
            {
                rc = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "项目id无法对应！") };
                return rc;
            }
            model.PrecinctID = PublicFuction.CNullToInt64(dtGet.Rows[0]["ProjectId"]);
            model.PrecinctName = PublicFuction.CNullToStr(dtGet.Rows[0]["ProjectName"]);


            // The room is found by CustomerRoomCode, and only the first matching row's Id and
            // HouseName are used.
            DataTable dtHouseID = new ServiceLib.Service().getCustomerRoomIDByCode(model.CustomerRoomCode);
            if (dtHouseID == null || dtHouseID.Rows.Count <= 0)
            {
                rc = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "未找到相关房号！") };
                return rc;
            }
            model.CustomerRoomID = PublicFuction.CNullToInt64(dtHouseID.Rows[0]["Id"]);
            model.CustomerRoomName = PublicFuction.CNullToStr(dtHouseID.Rows[0]["HouseName"]);


            // The owner lookup uses the CustomerRoomID set just above, so it must stay after the
            // room lookup. The first owner row supplies the ID, name and mobile number.
            DataTable dtCustomer = new ServiceLib.Service().GetCustomerIDByHouseId(model.CustomerRoomID);
            if (dtCustomer == null || dtCustomer.Rows.Count <= 0)
            {
                rc = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "未找到该'" + model.CustomerRoomName + "'房号下的相关业主！") };
                return rc;
            }
            model.CustomerID = PublicFuction.CNullToInt64(dtCustomer.Rows[0]["CustomerID"]);
            model.CustomerName = PublicFuction.CNullToStr(dtCustomer.Rows[0]["CustomerName"]);
            model.CustomerPhone = PublicFuction.CNullToStr(dtCustomer.Rows[0]["MobilePhone"]);
            // A blank contact phone falls back to the owner's mobile, and a blank contact name to
            // the owner's name. The test compares with "" only, so a null value is kept as null.
            model.ContactPhone = model.ContactPhone == "" ? PublicFuction.CNullToStr(dtCustomer.Rows[0]["MobilePhone"]) : model.ContactPhone;
            model.ContactName = model.ContactName == "" ? model.CustomerName : model.ContactName;
            // Content is checked after the lookups, so a room or owner error is reported ahead of
            // a missing description.
            if (string.IsNullOrEmpty(model.Content))
            {
                rc = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "请填写详情描述！") };
                return rc;
            }
            // An empty ContactAddress is replaced by CustomerName, which was itself set from the
            // owner row above.
            model.ContactAddress = model.ContactAddress == "" ? model.CustomerName : model.ContactAddress;
            // The registrant account is resolved from LoginName. A blank name or an ID of 0 fails
            // the request. Otherwise the ID becomes both the reception user and the creator.
            long LoginAccId = new SystemUsers().GetUserIDByAccount(model.LoginName);
            if (string.IsNullOrWhiteSpace(model.LoginName) || LoginAccId == 0)
            {
                rc = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "未找到相关登记人！") };
                return rc;
            }
            // Sources is fixed to 10 for every order created through this method.
            model.Sources = 10;
            model.ReceptionUserID = LoginAccId;
            model.CreateUserID = LoginAccId;
            // StyleID defaults to "W". The keyword checks below run in order and each match
            // overwrites the previous one, so an Ftype containing both 咨询 and 投诉 ends as "8", and
            // one containing all three keywords ends as "J".
            model.StyleID = "W";
            if (!string.IsNullOrEmpty(model.Ftype))
            {
                if (model.Ftype.IndexOf("咨询") > -1)
                {
                    model.StyleID = "K";
                }
                if (model.Ftype.IndexOf("投诉") > -1)
                {
                    model.StyleID = "8";
                }
                if (model.Ftype.IndexOf("表扬") > -1)
                {
                    model.StyleID = "J";
                }
            }
            dtGet = new DataTable();
            // The service type is looked up by the chosen StyleID and model.Site. No row means
            // failure; otherwise the first row's ServiceTypeID is used.
            dtGet = new ServiceLib.Service().GetServiceTypeIDByStyleID(model.StyleID, model.Site);
            if (dtGet != null && dtGet.Rows.Count > 0)
            {
                model.ServiceTypeID = PublicFuction.CNullToInt(dtGet.Rows[0]["ServiceTypeID"]);
            }
            else
            {
                rc = new ReturnCode() { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "未找到相关分类") };
                return rc;
            }
            // The default flow depends on style, creator, project and service type, so all four
            // must be set before this call. SystemUsers.UserID is used only when CreateUserID is
            // not positive.
            model.FlowID = new ServiceLib.Service().FindDefaultFlowID(
                model.StyleID,
                PublicFuction.CNullToInt(model.CreateUserID > 0 ? model.CreateUserID : SystemUsers.UserID),
                model.PrecinctID,
                PublicFuction.CNullToInt(model.ServiceTypeID)
            );
            DataRow dr = null;
            // Step 1 is read as the flow's first step. Its action row supplies StepFlag,
            // ActionFlag, the action, the JumpStep used as NextStepID, and FixStepUserWay. If no
            // row is found, these fields keep whatever the model already held.
            model.StepID = 1;
            dr = this.GetOwnerActionByFlowIDAndStepID(model.FlowID, model.StepID, 0, 0);
            if (dr != null)
            {
                model.StepFlag = PublicFuction.CNullToInt64(dr["StepFlag"]);
                model.ActionFlag = PublicFuction.CNullToInt(dr["ActionFlag"]);
                model.ActionId = PublicFuction.CNullToInt(dr["ActionId"]);
                model.ActionName = PublicFuction.CNullToStr(dr["ActionName"]);
                model.NextStepID = PublicFuction.CNullToInt(dr["JumpStep"]);
                model.FixStepUserWay = PublicFuction.CNullToInt(dr["FixStepUserWay"]);
            }
            // ActionFlag is defaulted to 1 before the IsChoice test, but StepFlag is defaulted
            // only after it. So when no step row exists and the model's StepFlag was 0, the test
            // sees 0 and IsChoice is left unchanged.
            model.ActionFlag = model.ActionFlag > 0 ? model.ActionFlag : 1;
            // IsChoice becomes 1 only for StepFlag 1 or 2 together with ActionFlag 2, 3 or 4. For
            // example, StepFlag 2 with ActionFlag 3 sets it, while StepFlag 3 with ActionFlag 3
            // does not.
            if (model.StepFlag == 1 || model.StepFlag == 2)
            {
                if (model.ActionFlag == 2 || model.ActionFlag == 3 || model.ActionFlag == 4)
                {
                    model.IsChoice = 1;
                }
            }
            model.StepFlag = model.StepFlag > 0 ? model.StepFlag : 1;
            // An empty ReceptionDate means the current time. Any other value is read as whole
            // seconds since the Unix epoch, added to the epoch converted to local time; "3600"
            // becomes local epoch plus one hour. long.Parse throws on text that is not an integer.
            model.ReceptionDate = model.ReceptionDate == "" ? DateTime.Now.ToString() : TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddSeconds(long.Parse(model.ReceptionDate)).ToString();
            model.CreateDate = DateTime.Now;

            // ServiceInst receives the fully prepared model, and its ReturnCode becomes this
            // method's result unchanged.
            rc = this.ServiceInst(model);
            // The Vt object is built on every path, but it is added to modelVt only after
            // ServiceInst returns a positive Code, and BusinessID is read from the model only
            // then.
            SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt modelVts = new BLL.CRM.ServiceManagement.ServiceOwnerVt();
            if (rc.Code > 0)
            {
                modelVts.BusinessID = model.BusinessID;
                modelVts.ReportPhoto = model.ReportPhoto;
                modelVt.Add(modelVts);
            }
            return rc;
        }


        /// <summary>
        /// 爱物管-服务评论
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ServiceFeedBackFromWeChat(long UserID, string DataJson, int specialPermission)
        {
            // Deserializes the feedback entity and hands it to FeeBackFromWeChat. UserID and
            // specialPermission are not read here.
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair bll = new BLL.CRM.ServiceManagement.ServiceRepair();
            ServiceLib.Entity.FeedBackEntity model = JsonConvert.DeserializeObject<ServiceLib.Entity.FeedBackEntity>(DataJson);
            packresponse.Data = GetResponseData(bll.FeeBackFromWeChat(model));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 爱物管-服务评论
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ServiceFeedBackFromYGC(long UserID, string DataJson, int specialPermission)
        {
            // Same flow as the WeChat variant, but routed to FeeBackFromYGC.
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair bll = new BLL.CRM.ServiceManagement.ServiceRepair();
            ServiceLib.Entity.FeedBackEntity model = JsonConvert.DeserializeObject<ServiceLib.Entity.FeedBackEntity>(DataJson);
            packresponse.Data = GetResponseData(bll.FeeBackFromYGC(model));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 工单协作人列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SrGetServiceCotorsList(long UserID, string DataJson, int specialPermission)
        {
            // Only ServiceId is taken from the request; it is converted to a string for
            // GetSrCotorList.
            SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors>(DataJson);
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair bll = new BLL.CRM.ServiceManagement.ServiceRepair();
            List<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors> ls = bll.GetSrCotorList(PublicFuction.CNullToStr(entity.ServiceId));
            packresponse.Data = GetResponseData<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors>(ls);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 工单协作人添加或修改
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SrServiceCotorsAddorEdit(long UserID, string DataJson, int specialPermission)
        {
            // rd starts as success ("0000") and is replaced only when some collaborator returns
            // Code -3. Other codes from SrCotorsAddorEdit leave it as success.
            ResponseData rd = new ResponseData("0000", "处理成功");
            List<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors> ls = JsonConvert.DeserializeObject<List<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors>>(DataJson);
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair bll = new BLL.CRM.ServiceManagement.ServiceRepair();
            bool Tag = false;
            string Name = string.Empty;
            // Each collaborator is saved independently through SrCotorsAddorEdit, and a -3 result
            // does not stop the loop.
            for (int i = 0; i < ls.Count; i++)
            {
                SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors mod = new SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors();
                mod = ls[i];
                ReturnCode rc = bll.SrCotorsAddorEdit(mod);
                if (rc.Code == -3)
                {
                    Tag = true;
                    // Each -3 result reassigns Name, so the message names the user of the last -3
                    // entry, and the trailing comma stays in the text.
                    Name = new ServiceLib.Mobile.Service().GetNextSetpUserName(mod.UserId.ToString()) + ",";
                }
            }
            if (Tag)
            {
                // The response code -3 matches the BLL code, and the message is the name followed
                // by the no-project-permission text.
                rd = new ResponseData("-3", Name + "没有项目权限");
            }

            packresponse.Data = rd;
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 工单协作人删除
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SrServiceCotorsDel(long UserID, string DataJson, int specialPermission)
        {
            // The deserialized entity is passed whole to SrCotorsDel.
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair bll = new BLL.CRM.ServiceManagement.ServiceRepair();
            SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors>(DataJson);
            packresponse.Data = GetResponseData(bll.SrCotorsDel(entity));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取工单消息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>

        public void SrGetServiceMessage(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair bll = new BLL.CRM.ServiceManagement.ServiceRepair();
            // The deserialized SR_ServiceMessage acts as the query entity for SrGetMessage, and
            // the results are wrapped as SR_ServiceMessage items.
            SydeBex.Entity.CRM.ServiceManagement.SR_ServiceMessage entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceMessage>(DataJson);
            packresponse.Data = GetResponseData<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceMessage>(bll.SrGetMessage(entity));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 编辑工单消息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SrEditServiceMessage(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair bll = new BLL.CRM.ServiceManagement.ServiceRepair();
            SydeBex.Entity.CRM.ServiceManagement.SR_ServiceMessage entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceMessage>(DataJson);
            // Only entity.ID is passed to SrEditMessage; other fields in DataJson are not used
            // here.
            packresponse.Data = GetResponseData(bll.SrEditMessage(entity.ID));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 挂起服务请求
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void CRMServiceHold(long UserID, string DataJson, int specialPermission)
        {
            ServiceLib.Service bll = new ServiceLib.Service();
            SydeBex.Entity.CRM.ServiceManagement.SR_ServiceHold entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceHold>(DataJson);
            // The caller's UserID is passed on to ServiceLib Hold together with the service ID and
            // reason, which not every handler in this file does.
            packresponse.Data = GetResponseData(bll.Hold(entity.ServicesID, entity.Reason, UserID));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 终止服务请求
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void ServiceCloseById(long UserID, string DataJson, int specialPermission)
        {
            ServiceLib.Service bll = new ServiceLib.Service();
            SydeBex.Entity.CRM.ServiceManagement.SR_ServiceHold entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceHold>(DataJson);
            // Closing reuses the SR_ServiceHold entity for its ServicesID and Reason. ServiceColse
            // takes the reason first and the ID second.
            packresponse.Data = GetResponseData(bll.ServiceColse(entity.Reason, entity.ServicesID));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 新增服务消息
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ServiceInsetMessage(long UserId, string DataJson, int specialPermission)
        {
            ServiceLib.Service bll = new ServiceLib.Service();
            ServiceLib.Entity.ServiceMessage entity = JsonConvert.DeserializeObject<ServiceLib.Entity.ServiceMessage>(DataJson);
            // The deserialized message entity is passed directly to ServiceMessageAdd.
            packresponse.Data = GetResponseData(bll.ServiceMessageAdd(entity));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据服务获取服务消息
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ServiceMessageById(long UserId, string DataJson, int specialPermission)
        {
            ServiceLib.Service bll = new ServiceLib.Service();
            ServiceLib.Entity.ServiceMessage entity = JsonConvert.DeserializeObject<ServiceLib.Entity.ServiceMessage>(DataJson);
            // Messages are fetched by ServicesID as a DataTable and mapped into an NSList.
            // RecodeCount is set to the table's row count, so for 4 rows it reports 4.
            DataTable dt = bll.ServiceMessageListById(PublicFuction.CNullToStr(entity.ServicesID));
            NSList<ServiceLib.Entity.ServiceMessage> nsList = new NSList<ServiceLib.Entity.ServiceMessage>(dt);
            nsList.RecodeCount = dt.Rows.Count;
            packresponse.Data = GetResponseData<ServiceLib.Entity.ServiceMessage>(nsList);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 编辑工单多服务类型
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CRMServiceEditMSrType(long UserId, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.Sr_MtSrType entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.Sr_MtSrType>(DataJson);
            ServiceLib.Service bll = new ServiceLib.Service();
            // Passes the service ID and MultiServiceTypeID from the request to EditMtSrType.
            packresponse.Data = GetResponseData(bll.EditMtSrType(entity.ServicesID, entity.MultiServiceTypeID));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 处理投诉流程
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CRMServiceDealComplaint(long UserID, string DataJson, int specialPermission)
        {
            ServiceLib.Entity.RequestDealComplaint entity = JsonConvert.DeserializeObject<ServiceLib.Entity.RequestDealComplaint>(DataJson);
            ReturnCode rc = new ServiceLib.Service().CRMServiceDealComplaint(entity);
            // Besides the response, the request entity is stored in packrequest.Data after
            // processing.
            packrequest.Data = entity;
            packresponse.Data = GetResponseData(rc);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// WEB端根据流程类型获取对应流程
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CRMServiceGetFlowByStyle(long UserId, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.ServiceRepairE entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServiceRepairE>(DataJson);
            ServiceLib.Service bll = new ServiceLib.Service();
            // Flows are filtered by FlowStyleID and the caller's UserId. Zero rows still return an
            // empty list, but with the no-launch-permission text in NWErrMsg.
            DataTable dt = bll.CRMServiceGetFlowByStyle(entity.FlowStyleID, UserId);
            NSList<SydeBex.Entity.CRM.ServiceManagement.FlowStepE> list = new NSList<Server.Entity.CRM.ServiceManagement.FlowStepE>(dt);
            packresponse.Data = GetResponseData<SydeBex.Entity.CRM.ServiceManagement.FlowStepE>(list);
            // The error text is set on the Data object produced just above, so this line must stay
            // after the GetResponseData assignment.
            if (dt.Rows.Count == 0)
                packresponse.Data.NWErrMsg = "您无发起权限";
            Response = JsonConvert.SerializeObject(packresponse);

        }

        /// <summary>
        /// 根据创建fileid
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetMaxFileIDService(long UserID, string DataJson, int specialPermission)
        {
            // Generates FileCount file IDs through SystemFile.getFileId and returns them
            // comma-joined in one record.
            ServiceLib.Entity.ServiceFile entity = JsonConvert.DeserializeObject<ServiceLib.Entity.ServiceFile>(DataJson);

            string code = "-100";
            string msg = "生成失败";
            // A FileCount of 0 is treated as 1, and a negative count makes the loop generate
            // nothing.
            if (entity.FileCount == 0)
                entity.FileCount = 1;
            for (int i = 0; i < entity.FileCount; i++)
                entity.FileID += Convert.ToString(new SystemFile().getFileId()) + ",";
            // Success depends only on FileID being non-empty, which holds once at least one ID was
            // generated or one was sent in. NWRespCode and NWErrMsg are written on both paths.
            if (!string.IsNullOrEmpty(entity.FileID))
            {
                code = "0000";
                msg = "生成成功";
                ServiceLib.Entity.ServiceFile model = new ServiceLib.Entity.ServiceFile();
                // The trailing comma left by the loop is trimmed before the record is added to
                // packresponse.Data.Record.
                model.FileID = entity.FileID.TrimEnd(',');
                model.FileCount = entity.FileCount;
                packresponse.Data.Record.Add(model);
            }
            packresponse.Data.NWRespCode = code;
            packresponse.Data.NWErrMsg = msg;
            Response = JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 微信获取服务管理首页菜单
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void WCGetServicePageMenu(long UserId, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.ServicePageMenu entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServicePageMenu>(DataJson);
            ServiceLib.Service bll = new ServiceLib.Service();
            // Menu rows for the user and project are mapped by ConvertHelper.FillModel. An empty
            // result returns no items, plus the no-menu-permission text.
            DataTable dt = bll.GetSrHomePageMenu(UserId, entity.PrecinctID);

            List<SydeBex.Entity.CRM.ServiceManagement.ServicePageMenuNum> menu = BLL.ConvertHelper<SydeBex.Entity.CRM.ServiceManagement.ServicePageMenuNum>.FillModel(dt);
            packresponse.Data = GetResponseData<SydeBex.Entity.CRM.ServiceManagement.ServicePageMenuNum>(menu);
            if (dt.Rows.Count == 0)
                packresponse.Data.NWErrMsg = "您无菜单权限";
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 微信获取到服务管理首页待办数
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void WCGetServicePageTaskNum(long UserId, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.ServicePageMenu entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServicePageMenu>(DataJson);
            ServiceLib.Service bll = new ServiceLib.Service();
            // Same lookup shape as the menu handler but for task counts; zero rows return an empty
            // list with no message.
            DataTable dt = bll.GetSrHomePageCount(UserId, entity.PrecinctID);

            List<SydeBex.Entity.CRM.ServiceManagement.ServicePageCount> count = Server.BLL.ConvertHelper<SydeBex.Entity.CRM.ServiceManagement.ServicePageCount>.FillModel(dt);
            packresponse.Data = GetResponseData<SydeBex.Entity.CRM.ServiceManagement.ServicePageCount>(count);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 微信获取到服务管理首页我的服务
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void WCGetSearchService(long UserId, string DataJson, int specialPermission)
        {
            //获取参数
            SydeBex.Entity.CRM.ServiceManagement.ServiceSearch entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServiceSearch>(DataJson);
            //service层
            ServiceLib.Service bll = new ServiceLib.Service();
            //服务BLL
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair ServiceRepairbll = new BLL.CRM.ServiceManagement.ServiceRepair();
            // The search entity goes to ServiceSearchQW, and its NSList result is wrapped directly
            // as ServiceSearchModel items.
            NSList<SydeBex.Entity.CRM.ServiceManagement.ServiceSearchModel> count = ServiceRepairbll.ServiceSearchQW(entity);
            packresponse.Data = GetResponseData<SydeBex.Entity.CRM.ServiceManagement.ServiceSearchModel>(count);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取流程步骤历史纪录
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetServiceFlowStepHistoryList(long UserId, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.ServiceFlowWQ entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServiceFlowWQ>(DataJson);
            ServiceLib.Service bll = new ServiceLib.Service();
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair ServiceRepairbll = new BLL.CRM.ServiceManagement.ServiceRepair();
            // History rows come from ServiceRepair.GetServiceFlowStepHistoryList for the
            // ServiceFlowWQ filter taken from DataJson.
            NSList<SydeBex.Entity.CRM.ServiceManagement.ServiceFlowStepHistory> count = ServiceRepairbll.GetServiceFlowStepHistoryList(entity);
            packresponse.Data = GetResponseData<SydeBex.Entity.CRM.ServiceManagement.ServiceFlowStepHistory>(count);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据类型获取第一级级服务类型
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SrGetServiceTypeByName(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.ServiceTypeE entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServiceTypeE>(DataJson);
            ServiceLib.Service bll = new ServiceLib.Service();
            // StyleID is passed as is, while ParentID and Keyword go through CNullToStr before
            // GetServiceTypeList. The DataTable result is mapped into ServiceTypeE items.
            NSList<SydeBex.Entity.CRM.ServiceManagement.ServiceTypeE> sl = new NSList<Server.Entity.CRM.ServiceManagement.ServiceTypeE>(bll.GetServiceTypeList(entity.StyleID, PublicFuction.CNullToStr(entity.ParentID), PublicFuction.CNullToStr(entity.Keyword)));
            packresponse.Data = GetResponseData<SydeBex.Entity.CRM.ServiceManagement.ServiceTypeE>(sl);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 批量转工单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SrTransferService(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.ServiceTransferE entity = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServiceTransferE>(DataJson);
            SydeBex.BLL.CRM.ServiceManagement.ServiceTransfer bll = new SydeBex.BLL.CRM.ServiceManagement.ServiceTransfer();
            // SrTransferServicesById already returns the response data object, so it is assigned
            // to packresponse.Data without GetResponseData.
            packresponse.Data = bll.SrTransferServicesById(entity);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #region 物资相关
        /// <summary>
        /// 物资及资产接口编码注册
        /// </summary>
        private static void StorageDicInit()
        {
            // Registers each storage and asset interface code against a handler name in the shared
            // static dict. Codes group by their middle digits: 60001xx base data, 60002xx stock,
            // 60003xx in, out, StoreHouseSL, apply and buy bills, 6000400 home page, 600045x
            // returns, 600046x inventory, and 60005xx assets. Codes are added in blocks, not in
            // numeric order, so each new code must be checked against all blocks for duplicates.
            dict.Add("6000100", "GetBusinessFlagList");
            dict.Add("6000101", "GetStorageHouseList");
            dict.Add("6000102", "GetMaterialClassList");            
            dict.Add("6000103", "GetMaterialListByClass");
            dict.Add("6000104", "GetMaterial");
            dict.Add("6000105", "GetMaterialUsageList");
            dict.Add("6000106", "GetMaterialCostCheckList");
            dict.Add("6000107", "GetMaterialQueryList");
            dict.Add("6000108", "GetMaterialUserPage");
            dict.Add("6000109", "AddMaterialUser");
            dict.Add("6000110", "GetMaterialBatch");
            dict.Add("6000111", "GetStorageMenu");//物资管理菜单
            dict.Add("6000112", "GetMenuRightPerson");//获取菜单拥有权的用户

            dict.Add("6000200", "GetStockPage"); 
            dict.Add("6000201", "GetStockMaterial");
            dict.Add("6000202", "GetStockByMaterial");
            dict.Add("6000203", "GetStockInInfo");
            dict.Add("6000204", "GetStockPurveyCompany");

            dict.Add("6000301", "SaveMaterialInBill");            
            dict.Add("6000303", "DeleteMaterialInBill");            
            dict.Add("6000304", "GetMaterialInBill");
            dict.Add("6000305", "GetMaterialInDetailBill");           
            dict.Add("6000306", "GetMaterialInBillList");
            dict.Add("6000307", "CheckMaterialInBill");
    

            dict.Add("6000320", "SaveMaterialOutBill");
            dict.Add("6000322", "DeleteMaterialOutBill");
            dict.Add("6000323", "GetMaterialOutBill");
            dict.Add("6000324", "GetMaterialOutDetailBill");
            dict.Add("6000325", "GetMaterialOutBillList");
            dict.Add("6000326", "CheckMaterialOutBill");
            dict.Add("6000327", "GetMaterialInDetailBillPage");
            dict.Add("6000328", "GetMaterialOutDetailBillPage");
            //采购计划
            dict.Add("6000351", "GetMaterialBuyBillPage");
            dict.Add("6000352", "GetMaterialBuyBill");
            dict.Add("6000353", "GetMaterialBuyBillDetail");
            dict.Add("6000354", "SaveMaterialBuyInBill");
           
            dict.Add("6000400", "GetStorageHomePage");
            
            dict.Add("6000450", "GetMaterialBillReturnedList");          
            dict.Add("6000451", "GetMaterialBillReturnedDetail");     
            dict.Add("6000452", "GetCanBeReturnedMaterialBillList");
            dict.Add("6000453", "SaveMaterialReturnedBill");           
            dict.Add("6000454", "CheckMaterialReturnedBill");
            dict.Add("6000455", "DeleteMaterialReturnedBill");
            
            dict.Add("6000460", "GetMaterialInventoryList");
            dict.Add("6000461", "GetMaterialInventoryDetailClasses");
            dict.Add("6000462", "GetMaterialInventoryDetail");
            dict.Add("6000463", "MaterialInventory");

            dict.Add("6000330", "GetStoreHouseSLBill");     
            dict.Add("6000331", "GetStoreHouseSLBillDetail");
            dict.Add("6000332", "SaveStoreHouseSLBill");          
            dict.Add("6000333", "CheckStoreHouseSLBill");
            dict.Add("6000334", "DeleteStoreHouseSLBill");

            dict.Add("6000340", "GetMaterialApplyBillList");
            dict.Add("6000341", "GetMaterialApplyBillDetail");
            dict.Add("6000342", "SaveMaterialApplyBill");
            dict.Add("6000343", "CheckUnCheckMaterialApplyBill");
            dict.Add("6000344", "DeleteMaterialApplyBill");

            dict.Add("6000360", "GetMaterialApplyBuyInBill");
            dict.Add("6000361", "SaveMaterialApplyBuyInBill");
            //资产

            dict.Add("6000500", "GetAssetsDetail");
            dict.Add("6000501", "GetAssetsUseApplyList");
            dict.Add("6000502", "AddEditAssetsUseApply");
            dict.Add("6000503", "GetAssetsList");
            dict.Add("6000504", "ApprovalAssetsApply");
            dict.Add("6000505", "GetAssetsUseApplyDetails");
            dict.Add("6000506", "EditAssetsInfor");
            dict.Add("6000507", "GetAssetsInventoryPlanList");
            dict.Add("6000508", "GetAssetsInventoryPlanDetailList");
            dict.Add("6000509", "AssetsInventory");
            dict.Add("6000510", "DeleteAssetsUseApply");
            dict.Add("6000511", "AssetsApplyFinishApply");
            dict.Add("6000512", "AssetsReturnFinishReturn");
            dict.Add("6000513", "GetAssetsReturnList");
              
        }
        /// <summary>
        /// 获取物资类别
        /// </summary>
        /// <param name="UserID">UserID</param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetBusinessFlagList(long UserID, string DataJson, int specialPermission)
        {
            // Only Type from the request is used to fetch the business flag list through
            // ParamValueBll.
            ParamValueP Pmodel = JsonConvert.DeserializeObject<ParamValueP>(DataJson);
            ParamValueBll storageHousebll = new ParamValueBll();
            List< ParamValueE> paramList= storageHousebll.GetBusinessFlagList(Pmodel.Type);
            packresponse.Data = GetResponseData<ParamValueE>(paramList);
            Response = JsonConvert.SerializeObject(packresponse);   
        }

        /// <summary>
        /// 获取仓库列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetStorageHouseList(long UserID, string DataJson, int specialPermission)
        {
            // The whole StoreHouseE from the request serves as the filter for GetStoreHouseList.
            StoreHouseE Pmodel = JsonConvert.DeserializeObject<StoreHouseE>(DataJson);
            StoreHouseBll storageHousebll = new StoreHouseBll();
            List<StoreHouseE> storagehouseList = storageHousebll.GetStoreHouseList(Pmodel);
            packresponse.Data = GetResponseData<StoreHouseE>(storagehouseList);
            Response = JsonConvert.SerializeObject(packresponse);          
        }
        #endregion
    }
}
