/*
 * Request handlers for a partial Package class. Every handler takes the same three arguments: a
 * caller UserID, a DataJson payload and specialPermission. Each one deserializes DataJson with
 * Newtonsoft.Json into a request or entity type, calls a business-layer object, stores the result
 * in packresponse.Data and then serializes the whole packresponse into Response. Some handlers
 * pass the result through GetResponseData and others assign the business-layer return value as it
 * is, so the shape of the payload differs between handlers. Many handlers also store the parsed
 * input in packrequest.Data. packresponse.Data must be set before the final SerializeObject call,
 * because that call is what produces the handler's output string.
 */
using System;
using System.Web.Configuration;

namespace SydeBex
{
    /// <summary>
    /// 方法传值
    /// </summary>
    public partial class Package
    {
        #region 行政类
        /// <summary>
        /// 获取工作计划专题详细内容
        /// </summary>
        public void GetWeekPlanTopicDetail(long UserID, string DataJson, int specialPermission)
        {
            // DataJson has to hold a JSON object with ID and PlanningID. If it is the JSON literal
            // null, o comes back null and the o.ID read below throws.
            Entity.OfficeManagement.ProjectManager.WeekPlanQueryE o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.OfficeManagement.ProjectManager.WeekPlanQueryE>(DataJson);

            // Keeps the parsed query in packrequest.Data. The response itself is built only from
            // packresponse.
            packrequest.Data = o;

            // The topic is looked up by ID and PlanningID together. The result is dereferenced
            // without a null check, so this call is expected to return an object even when nothing
            // matches, with a null Topic marking the miss.
            Entity.OfficeManagement.ProjectManager.WeekPlanTopicE EnWeekPlanTopic = new BLL.OfficeManagement.ProjectManager.WeekPlan().GetWeekPlanTopicDetail(o.ID, o.PlanningID);
            // A null Topic is the only not-found test here. A topic that exists but has empty
            // fields still takes the success branch.
            if (EnWeekPlanTopic.Topic == null)
            {
                // Builds a fresh ReturnCode for the not-found case instead of asking the business
                // layer for one.
                COSystemLib.Base.ReturnCode NoExist = new COSystemLib.Base.ReturnCode();
                // -101 is the code this handler reports when the topic is missing or deleted.
                NoExist.Code = -101;
                NoExist.Summary = "数据不存在或已删除!";
                // The error ReturnCode is wrapped through GetResponseData, the same path the
                // success branch uses, so both outcomes are serialized the same way.
                packresponse.Data = GetResponseData(NoExist);
            }
            else
            {
                // The single topic goes into a one-item list so the success payload is a list,
                // like the list queries in this class.
                System.Collections.Generic.List<Entity.OfficeManagement.ProjectManager.WeekPlanTopicE> returnWeekPlanTopic = new System.Collections.Generic.List<Entity.OfficeManagement.ProjectManager.WeekPlanTopicE>();
                returnWeekPlanTopic.Add(EnWeekPlanTopic);
                // Only one element is ever added, so a successful response carries exactly one
                // topic.
                packresponse.Data = GetResponseData(returnWeekPlanTopic);
            }
            // Every handler ends with this step: the whole packresponse becomes the JSON string in
            // Response, which is what this handler outputs.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 更新工作计划专题详细内容
        /// </summary>
        public void UpdateWeekPlanTopic(long UserID, string DataJson, int specialPermission)
        {
            // The body is read straight into the topic entity, so fields the client omits keep
            // their C# defaults, such as 0 for the numeric IDs tested next.
            Entity.OfficeManagement.ProjectManager.WeekPlanTopicE EnWeekPlanTopic = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.OfficeManagement.ProjectManager.WeekPlanTopicE>(DataJson);
            // Only OperationFlag 0 or 2 gets default owners. Any other flag value leaves UserID
            // and CreateUserID exactly as sent, even if they are 0.
            if (EnWeekPlanTopic.OperationFlag == 0 || EnWeekPlanTopic.OperationFlag == 2)
            {
                // A 0 UserID is read as "not supplied" and replaced by the caller. For example,
                // flag 2 with UserID 0 and CreateUserID 15 becomes UserID = caller and
                // CreateUserID = 15.
                if (EnWeekPlanTopic.UserID == 0)
                    EnWeekPlanTopic.UserID = UserID;
                // CreateUserID is filled independently of UserID, so either one can keep a
                // client-supplied value while the other defaults to the caller.
                if (EnWeekPlanTopic.CreateUserID == 0)
                    EnWeekPlanTopic.CreateUserID = UserID;
            }
            BLL.OfficeManagement.ProjectManager.WeekPlan bllWeekPlanTopic = new BLL.OfficeManagement.ProjectManager.WeekPlan();
            // Save receives the whole entity, including OperationFlag. Its ReturnCode is passed
            // back without being checked here.
            COSystemLib.Base.ReturnCode returnCode = bllWeekPlanTopic.Save(EnWeekPlanTopic);

            // Set after the defaults above, so packrequest.Data holds the entity with any
            // filled-in user IDs.
            packrequest.Data = EnWeekPlanTopic;

            // Success and failure both reach the client only through the ReturnCode that Save
            // produced.
            packresponse.Data = GetResponseData(returnCode);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 删除工作计划专题详细内容
        /// </summary>
        public void DeleteWeekPlanTopic(long UserID, string DataJson, int specialPermission)
        {

            // The delete payload uses the full topic entity type, but only ID, PlanningID and
            // UserID are read below.
            Entity.OfficeManagement.ProjectManager.WeekPlanTopicE EnWeekPlanTopic = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.OfficeManagement.ProjectManager.WeekPlanTopicE>(DataJson);

            BLL.OfficeManagement.ProjectManager.WeekPlan bllWeekPlanTopic = new BLL.OfficeManagement.ProjectManager.WeekPlan();
            // Unlike the update path, this default does not depend on OperationFlag: any 0 UserID
            // becomes the caller.
            if(EnWeekPlanTopic.UserID == 0) EnWeekPlanTopic.UserID = UserID;

            // The delete is keyed by topic ID, plan ID and user ID together, so a mismatched
            // UserID may match nothing, depending on DeleteByID.
            COSystemLib.Base.ReturnCode returnCode = bllWeekPlanTopic.DeleteByID(EnWeekPlanTopic.ID, EnWeekPlanTopic.PlanningID, EnWeekPlanTopic.UserID);

            packrequest.Data = EnWeekPlanTopic;

            // DeleteByID's ReturnCode is the only outcome the client sees.
            packresponse.Data = GetResponseData(returnCode);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 工作计划副本型-获取下属列表
        /// </summary>
        public void GetWeekPlanUnderling(long UserID, string DataJson, int specialPermission)
        {
            // Reuses the week plan query type. Only UserID, Year, Month and Week are read here.
            Entity.OfficeManagement.ProjectManager.WeekPlanQueryE o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.OfficeManagement.ProjectManager.WeekPlanQueryE>(DataJson);
            BLL.OfficeManagement.ProjectManager.WeekPlan bllWeekPlanTopic = new BLL.OfficeManagement.ProjectManager.WeekPlan();
            // With UserID 0 the query runs for the caller's own subordinates. A non-zero value
            // queries on behalf of that user instead.
            if (o.UserID == 0) o.UserID = UserID;

            // Year, Month and Week are passed on without any range check here.
            System.Collections.Generic.List<Entity.OfficeManagement.ProjectManager.WeekPlanUnderlingUserE> returnUnderling = bllWeekPlanTopic.GetUnderlingUsers(o.UserID, o.Year, o.Month, o.Week);
            // The stored request reflects the defaulted UserID, because the assignment above
            // changes o itself.
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returnUnderling);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }




        #endregion

        #region 财务类

        /// <summary>
        /// This handler and the others in this region put the business-layer return value straight
        /// into packresponse.Data without GetResponseData, so the response shape is whatever that
        /// method returns. None of them set packrequest.Data.
        /// </summary>
        public void SendBPMCaiGou(long UserID, string DataJson, int specialPermission)
        {
            BLL.Charge.CGAndBXBll obj = new BLL.Charge.CGAndBXBll();
            // The same CGAndBXEntity type is used by both the purchase and reimbursement sends.
            // Which path runs depends on the method called, not on the payload.
            Entity.Charge.CGAndBXEntity Entity = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Charge.CGAndBXEntity>(DataJson);
            packresponse.Data = obj.SendBPMCaiGou(Entity);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);

        }
        /// <summary>
        /// Mirrors SendBPMCaiGou step for step. Only the business-layer method differs:
        /// SendBPMBaoXiao instead of SendBPMCaiGou.
        /// </summary>
        public void SendBPMBaoXiao(long UserID, string DataJson, int specialPermission)
        {
            BLL.Charge.CGAndBXBll obj = new BLL.Charge.CGAndBXBll();
            Entity.Charge.CGAndBXEntity Entity = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Charge.CGAndBXEntity>(DataJson);
            packresponse.Data = obj.SendBPMBaoXiao(Entity);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// Uses a different business-layer class and entity type from the two handlers above, but
        /// the same deserialize, call and serialize sequence.
        /// </summary>
        public void SendBPMFile(long UserID, string DataJson, int specialPermission)
        {
            BLL.OA.LCFileUse obj = new BLL.OA.LCFileUse();
            Entity.OA.LCFileEntity Entity = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.OA.LCFileEntity>(DataJson);
            packresponse.Data = obj.SendBPMFileUse(Entity);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// The info query and CancelCGBPM below take the same CGAndBXInfoEntity payload, so one
        /// client-side request shape serves both.
        /// </summary>
        public void GetBPMCGAndBXInfo(long UserID, string DataJson, int specialPermission)
        {
            BLL.Charge.CGAndBXBll obj = new BLL.Charge.CGAndBXBll();
            Entity.Charge.CGAndBXInfoEntity Entity = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Charge.CGAndBXInfoEntity>(DataJson);
            packresponse.Data = obj.GetBPMCGAndBXInfo(Entity);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// Cancels through the same business-layer class that created the purchase, passing the
        /// whole info entity.
        /// </summary>
        public void CancelCGBPM(long UserID, string DataJson, int specialPermission)
        {
            BLL.Charge.CGAndBXBll obj = new BLL.Charge.CGAndBXBll();
            Entity.Charge.CGAndBXInfoEntity Entity = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Charge.CGAndBXInfoEntity>(DataJson);
            packresponse.Data = obj.CancelCGBPM(Entity);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// Takes an OrderData payload rather than the purchase entity, and passes it unchanged to
        /// UpdateTransCost.
        /// </summary>
        public void UpdateTransCost(long UserID, string DataJson, int specialPermission)
        {
            BLL.Charge.CGAndBXBll obj = new BLL.Charge.CGAndBXBll();
            Entity.Charge.OrderData Entity = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Charge.OrderData>(DataJson);
            packresponse.Data = obj.UpdateTransCost(Entity);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// The report parameters arrive as a PurChaseReportEntity, and whatever report object the
        /// business layer returns is serialized directly.
        /// </summary>
        public void Budget_PurChaseReport(long UserID, string DataJson, int specialPermission)
        {
            BLL.Charge.CGAndBXBll obj = new BLL.Charge.CGAndBXBll();
            Entity.Charge.PurChaseReportEntity Entity = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Charge.PurChaseReportEntity>(DataJson);
            packresponse.Data = obj.Budget_PurChaseReport(Entity);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region 招投标
        /// <summary>
        /// All three bidding handlers share one BidBll type and differ only in the entity type and
        /// the method called. Only this one calls a Save… method; the other two call Send… methods.
        /// </summary>
        public void SaveTendering(long UserID, string DataJson, int specialPermission)
        {
            BLL.Bid.BidBll obj = new BLL.Bid.BidBll();
            BLL.Bid.Entity.TenderingEntity Entity = Newtonsoft.Json.JsonConvert.DeserializeObject<BLL.Bid.Entity.TenderingEntity>(DataJson);
            packresponse.Data = obj.SaveBPMTendering(Entity);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// The award payload is deserialized to AwardEntity and sent through SendBPMAward.
        /// </summary>
        public void SaveAward(long UserID, string DataJson, int specialPermission)
        {
            BLL.Bid.BidBll obj = new BLL.Bid.BidBll();
            BLL.Bid.Entity.AwardEntity Entity = Newtonsoft.Json.JsonConvert.DeserializeObject<BLL.Bid.Entity.AwardEntity>(DataJson);
            packresponse.Data = obj.SendBPMAward(Entity);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// The bid payload is deserialized to BidEntity and sent through SendBPMBid.
        /// </summary>
        public void SaveBid(long UserID, string DataJson, int specialPermission)
        {
            BLL.Bid.BidBll obj = new BLL.Bid.BidBll();
            BLL.Bid.Entity.BidEntity Entity = Newtonsoft.Json.JsonConvert.DeserializeObject<BLL.Bid.Entity.BidEntity>(DataJson);
            packresponse.Data = obj.SendBPMBid(Entity);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 工行
        /// <summary>
        /// Several customer queries below share GetCustomerRequest as input, and each reads only
        /// the fields it passes on. Fields the client omits arrive as their defaults.
        /// </summary>
        public void GetCustomerHouse(long UserID, string DataJson, int specialPermission)
        {
            Entity.GetCustomerRequest o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.GetCustomerRequest>(DataJson);
            BLL.Customer bllWorkFlow = new BLL.Customer();
            // Five filters are forwarded as they are. How empty or zero values are treated is up
            // to GetCustomerHouse.
            System.Collections.Generic.List<Entity.GetCustomerH> returnList = bllWorkFlow.GetCustomerHouse(o.CustomerID, o.HouseType, o.CustomerAuditID,o.HouseName, o.ItemID);
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returnList);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        public void GetCustomerInfo(long UserID, string DataJson, int specialPermission)
        {
            Entity.GetCustomerRequest o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.GetCustomerRequest>(DataJson);
            BLL.Customer bllWorkFlow = new BLL.Customer();
            // Takes six values from the request, including Type and the isChoiceAgain flag, none
            // of which the house query uses.
            System.Collections.Generic.List<Entity.GetCustomerInfo> returnList = bllWorkFlow.GetCustomerInfo(o.CustomerID, o.CustomerAuditID,o.Type,o.HouseName,o.isChoiceAgain, o.ItemID);
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returnList);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        public void GetCustomerFamily(long UserID, string DataJson, int specialPermission)
        {
            Entity.GetCustomerRequest o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.GetCustomerRequest>(DataJson);
            BLL.Customer bllWorkFlow = new BLL.Customer();
            // Family members are selected only by CustomerID and CustomerAuditID.
            System.Collections.Generic.List<Entity.GetCustomerFamily> returnList = bllWorkFlow.GetCustomerFamilys(o.CustomerID, o.CustomerAuditID);
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returnList);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        public void GetCustomerCar(long UserID, string DataJson, int specialPermission)
        {
            Entity.GetCustomerRequest o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.GetCustomerRequest>(DataJson);
            BLL.Customer bllWorkFlow = new BLL.Customer();
            // The car query adds ItemID to the two customer keys used by the family query.
            System.Collections.Generic.List<Entity.GetCustomerCar> returnList = bllWorkFlow.GetCustomerCars(o.CustomerID, o.CustomerAuditID,o.ItemID);
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returnList);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetCustomerVerifyCode(long UserID, string DataJson, int specialPermission)
        {
            // The payload is read as a user mobile-phone entity, not a customer request.
            Entity.System.UserE_GetMobilePhone o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.System.UserE_GetMobilePhone>(DataJson);
            // The verify-code result is returned directly, without GetResponseData and without
            // storing the request.
            packresponse.Data = new BLL.Customer().GetCustomerVerifyCode(o) ;
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetCustomerState(long UserID, string DataJson, int specialPermission)
        {
            Entity.CustomerGETRequest o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.CustomerGETRequest>(DataJson);
            // Both a non-empty MobilePhone and a non-zero ItemID are required. For example, a
            // payload with a phone but ItemID 0 gets the -1 error and the business layer is never
            // called.
            if (string.IsNullOrEmpty(o.MobilePhone) || o.ItemID == 0)
            {
                // On this error path packrequest.Data is not set, and the error is a ResponseData
                // built in place rather than going through GetResponseData.
                packresponse.Data = new ResponseData("-1", "电话号码和项目ID不能为空");
            }
            else
            {
                BLL.Customer bllWorkFlow = new BLL.Customer();
                // Number is forwarded without checks. Only phone and item were validated above.
                System.Collections.Generic.List<Entity.CustomerGETResponse> returnList = bllWorkFlow.GetCustomerState(o.MobilePhone, o.ItemID,o.Number);
                packrequest.Data = o;
                packresponse.Data = GetResponseData(returnList);
            }
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetFamilyList(long UserID, string DataJson, int specialPermission)
        {
            // DataJson is ignored here. The family list comes entirely from
            // Common.GetFamilyListID.
            Common BllCommon = new Common();

            packresponse.Data = BllCommon.GetFamilyListID();
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void SearchCustomerList(long UserID, string DataJson, int specialPermission)
        {
            Entity.SearchCustomerListRequest o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.SearchCustomerListRequest>(DataJson);
            // QueryType 0 or an empty or null QueryContent rejects the search before any lookup.
            // HouseName and the paging values are not checked.
            if (string.IsNullOrEmpty(o.QueryContent) || o.QueryType == 0)
            {
                packresponse.Data = new ResponseData("-1","查询类型和查询内容不能为空");
            }
            else
            {
                BLL.Customer bllWorkFlow = new BLL.Customer();
                // The page of results and the total count below come from two separate calls with
                // identical arguments.
                System.Collections.Generic.List<Entity.SearchCustomerListResponse> returnList = bllWorkFlow.SearchCustomerList(o.QueryType, o.QueryContent,o.HouseName, o.PageIndex, o.PageSize);
                packrequest.Data = o;
                packresponse.Data = GetResponseData(returnList);
                // RecordCount is set on the object GetResponseData returned, so it must run after
                // that assignment or it would be overwritten. The count call also receives
                // PageIndex and PageSize.
                packresponse.Data.RecordCount = bllWorkFlow.SearchCustomerListCount(o.QueryType, o.QueryContent,o.HouseName, o.PageIndex, o.PageSize);
            }
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetCustomerWork(long UserID, string DataJson, int specialPermission)
        {
            Entity.GetCustomerRequest o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.GetCustomerRequest>(DataJson);
            BLL.Customer bllWorkFlow = new BLL.Customer();
            // Work records are selected by CustomerID and CustomerAuditID only.
            System.Collections.Generic.List<Entity.GetCustomerWorkResponse> returnList = bllWorkFlow.GetCustomerWork(o.CustomerID, o.CustomerAuditID);
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returnList);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetCustomerDescribe(long UserID, string DataJson, int specialPermission)
        {
            Entity.GetCustomerRequest o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.GetCustomerRequest>(DataJson);
            BLL.Customer bllWorkFlow = new BLL.Customer();
            // Description records are selected by the same two keys as the work query above.
            System.Collections.Generic.List<Entity.GetCustomerDescribeResponse> returnList = bllWorkFlow.GetCustomerDescribe(o.CustomerID, o.CustomerAuditID);
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returnList);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void SaveCustomerHouse(long UserID, string DataJson, int specialPermission)
        {
            // The save handlers below pass the caller's UserID to the business layer along with
            // the entity.
            Entity.SaveCustomerH o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.SaveCustomerH>(DataJson);
            packrequest.Data = o;
            // Unlike the other customer saves, the house save result is assigned directly instead
            // of going through GetResponseData.
            packresponse.Data = new BLL.Customer().SaveCustomerHouse(o,UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        public void SaveCustomerInfo(long UserID, string DataJson, int specialPermission)
        {
            // The same GetCustomerInfo type used as the query result is used as the save input.
            Entity.GetCustomerInfo o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.GetCustomerInfo>(DataJson);
            // Saves first, then records the request. The client sees only the resulting
            // ReturnCode.
            COSystemLib.Base.ReturnCode returncode = new BLL.Customer().SaveCustomerInfo(o, UserID);
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returncode);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        public void SaveCustomerFamily(long UserID, string DataJson, int specialPermission)
        {
            Entity.SaveCustomerFamily o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.SaveCustomerFamily>(DataJson);
            // The family save follows the same pattern as the info save, with its own
            // SaveCustomerFamily entity type.
            COSystemLib.Base.ReturnCode returncode = new BLL.Customer().SaveCustomerFamily(o, UserID);
            packrequest.Data = o;
            packresponse.Data = GetResponseData  (returncode);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        public void SaveCustomerCar(long UserID, string DataJson, int specialPermission)
        {
            Entity.SaveCustomerCar o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.SaveCustomerCar>(DataJson);
            // Car records are saved through SaveCustomerCar with the caller's UserID.
            COSystemLib.Base.ReturnCode returncode = new BLL.Customer().SaveCustomerCar(o, UserID);
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returncode);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        public void SaveCustomerWork(long UserID, string DataJson, int specialPermission)
        {
            // The work save takes the GetCustomerWorkResponse type, the same shape GetCustomerWork
            // returns, so a fetched record can be sent back after editing.
            Entity.GetCustomerWorkResponse o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.GetCustomerWorkResponse>(DataJson);
            COSystemLib.Base.ReturnCode returncode = new BLL.Customer().SaveCustomerWork(o, UserID);
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returncode);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        public void SaveCustomerDescribe(long UserID, string DataJson, int specialPermission)
        { 
            // Description saves use a dedicated SaveCustomerDescribe type, unlike the work save.
            Entity.SaveCustomerDescribe o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.SaveCustomerDescribe>(DataJson);
            COSystemLib.Base.ReturnCode returncode = new BLL.Customer().SaveCustomerDescribe(o, UserID);
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returncode);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetMaxFileID(long UserID, string DataJson, int specialPermission)
        {
            // DataJson is ignored. The value is read from the static GetMaxFileID member of
            // FileUoload at the moment of the call.
            long MaxFileID=COSystemLib.Tools.FileUoload.GetMaxFileID;
            // The bare long is wrapped in an entity so the client receives an object with a FileID
            // field.
            Entity.GetMaxFileID  entityFileID=new Entity.GetMaxFileID();
            entityFileID.FileID = MaxFileID;
            packresponse.Data = GetResponseData(entityFileID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetHouseState(long UserID, string DataJson, int specialPermission)
        { 
            Entity.GetCustomerRequest o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.GetCustomerRequest>(DataJson);
            BLL.Customer bllWorkFlow = new BLL.Customer();
            // Only HouseName from the shared request type drives this lookup.
            System.Collections.Generic.List<Entity.GetHouseStateResponse > returnList = bllWorkFlow.GetHouseState(o.HouseName);
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returnList);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetCustomerArea(long UserID, string DataJson, int specialPermission)
        {
            Entity.CustomerAreaRequest o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.CustomerAreaRequest>(DataJson);
            BLL.Customer bllWorkFlow = new BLL.Customer();
            // Areas are selected by AreaType and ParentAreaName, so a child level can be listed
            // under a named parent.
            System.Collections.Generic.List<Entity.CustomerAreaResponse> returnList = bllWorkFlow.GetCustomerArea(o.AreaType, o.ParentAreaName);
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returnList);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetHouseForCustomerID(long UserID, string DataJson, int specialPermission)
        {
            Entity.GetHouseRequest o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.GetHouseRequest>(DataJson);
            BLL.Customer bllWorkFlow = new BLL.Customer();
            // Houses are selected by CustomerID together with PrecinctShortName.
            System.Collections.Generic.List<Entity.GetHouseResponse> returnList = bllWorkFlow.GetHouseForCustomerID(o.CustomerID,o.PrecinctShortName);
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returnList);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetCustomerChargeInfo(long UserID, string DataJson, int specialPermission)
        {
            // The initial ReturnCode is replaced, because the out parameter below always assigns
            // OutRCode.
            COSystemLib.Base.ReturnCode OutRCode = new COSystemLib.Base.ReturnCode();

            Entity.GetCustomerChargeInfoRequest o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.GetCustomerChargeInfoRequest>(DataJson);
            BLL.Customer bllWorkFlow = new BLL.Customer();
            // The business layer returns both the list and, through out, a ReturnCode describing
            // the query's outcome.
            System.Collections.Generic.List<Entity.GetCustomerChargeInfoResponse> returnList = bllWorkFlow.GetCustomerChargeInfo(o,out OutRCode);
            packrequest.Data = o;
            // This two-argument GetResponseData call combines the list with OutRCode, so the
            // status the business layer reported travels with the data.
            packresponse.Data = GetResponseData(returnList,OutRCode);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据购房人ID，获取购房人的房间情况
        /// 锁客系统用到
        /// </summary>
        public void GetHouseByCustomerInfo(long UserID, string DataJson, int specialPermission)
        {
            // The whole request object goes to the business layer instead of individual fields.
            Entity.GetHouseByCustomerInfoRequest o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.GetHouseByCustomerInfoRequest>(DataJson);
            BLL.Customer bllWorkFlow = new BLL.Customer();
            System.Collections.Generic.List<Entity.GetHouseByCustomerInfoResponse> returnList = bllWorkFlow.GetHouseByCustomerInfo(o);
            packrequest.Data = o;
            packresponse.Data = GetResponseData(returnList);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void UpdateMobilePhoneForCustomerName(long UserID, string DataJson, int specialPermission)
        {
            Entity.UpdateMobileRequest o = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.UpdateMobileRequest>(DataJson);
            packrequest.Data = o;
            // The mobile-phone update result is assigned directly. The request is recorded before
            // the call is made.
            packresponse.Data = new BLL.Customer().UpdateMobilePhoneForCustomerName(o);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);

        }


        //APP维修接口
        public void ServiceFeedBackFromApp(long UserID, string DataJson, int specialPermission)
        {

            // The caller's UserID is passed alongside the feedback entity, and the feedback result
            // is wrapped through GetResponseData.
            BLL.CRM.ServiceManagement.ServiceRepair bllServe = new BLL.CRM.ServiceManagement.ServiceRepair();
            ServiceLib.Entity.FeedBackEntity FeedBackEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceLib.Entity.FeedBackEntity>(DataJson);
            packresponse.Data = GetResponseData(bllServe.FeedBackFromApp(FeedBackEntity, UserID));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);

        }

        /// <summary>
        /// 添加跟进反馈
        /// </summary>
        public void ServiceFollowAdd(long UserID, string DataJson, int specialPermission)
        {
            ServiceLib.Entity.FollowAndFeedback en = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceLib.Entity.FollowAndFeedback>(DataJson);
            // Save takes the entity by ref, so en can hold values Save assigned. The response
            // below is built from en, not from rc.
            COSystemLib.Base.ReturnCode rc = new ServiceLib.Follow().Save(ref en);
            packresponse.Data = GetResponseData(en);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据供应商名称获取供应商列表 searchName
        /// </summary>
        public void SrGetPurveyCompany(long UserID, string DataJson, int specialPermission)
        {
            ServiceLib.Entity.FollowPurveyCompany en = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceLib.Entity.FollowPurveyCompany>(DataJson);
            // The supplier search uses only PurveyCompanyName from the payload, together with the
            // caller's UserID.
            System.Collections.Generic.List<ServiceLib.Entity.FollowPurveyCompany> rc = new ServiceLib.Follow().GetPurveyCompanyByName(en.PurveyCompanyName, UserID);
            packresponse.Data = GetResponseData(rc);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 查询跟进反馈
        /// </summary>
        public void ServiceFollowList(long UserID, string DataJson, int specialPermission)
        {
            BLL.CRM.ServiceManagement.ServiceRepair bllServe = new BLL.CRM.ServiceManagement.ServiceRepair();
            SydeBex.Entity.CRM.ServiceManagement.ServicesChangeE DeEn = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServicesChangeE>(DataJson);
            System.Data.DataTable dt = new System.Data.DataTable();
            // FlowType 1 picks GetFlolowYGC. Every other value, including 0 when the field is
            // omitted, picks GetFollow. For example, FlowType 2 reads through GetFollow.
            if (DeEn.FlowType != 1)
                dt = new ServiceLib.Follow().GetFollow(DeEn.ServiceID);
            else
                dt = new ServiceLib.Follow().GetFlolowYGC(DeEn.ServiceID);

            // The DataTable rows are turned into a typed list, which GetFollowPhotoList then
            // processes before it is wrapped for the response.
            COSystemLib.Base.NSList<ServiceLib.Entity.FollowAndFeedback> NSListPhotoUrl = new COSystemLib.Base.NSList<ServiceLib.Entity.FollowAndFeedback>(dt);
            packresponse.Data = GetResponseData(bllServe.GetFollowPhotoList(NSListPhotoUrl));
            
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region 工单管理系统
        /// <summary>
        /// 工单管理系统
        /// </summary>
        public void SqlConvertion(long UserID, string DataJson, int specialPermission)
        {
            // DataJson is read into a BLL.RequestData that does its own work through GetWork. The
            // caller's UserID is not passed to it.
            BLL.RequestData o  = Newtonsoft.Json.JsonConvert.DeserializeObject<BLL.RequestData>(DataJson);
            // GetWork's result is used directly as the response data.
            packresponse.Data = o.GetWork();
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region 工号免密登录
        public void EmpNoPwdCheck(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.EmpNoCheck obj = new SydeBex.BLL.OA.EmpNoCheck();
            // The employee check entity comes only from the payload. The caller's UserID is not
            // added to it.
            SydeBex.BLL.OA.EmpCheckInfoE en = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.BLL.OA.EmpCheckInfoE>(DataJson);
            packresponse.Data = obj.EmpNoPwdCheck(en);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);

        }
        #endregion
        #region Zenbemex新系统获取待处理数

        public void LSGetWaitHandleNum(long UserID, string DataJson, int specialPermission)
        {
            // Needs no input. The count comes from the static GetWaitHandleNum, and DataJson is
            // ignored.
            packresponse.Data = BLL.SystemBase.Zenbemex.GetWaitHandleNum();
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region 移动APP消息推送
        public void MobileMsgPush(long UserID, string DataJson, int specialPermission)
        {
            //反序列

            BLL.SystemBase.PushMessageEntity2 en = Newtonsoft.Json.JsonConvert.DeserializeObject<BLL.SystemBase.PushMessageEntity2>(DataJson);

            // The payload's UserID is always overwritten with the caller, unlike the week plan
            // handlers, which fill it only when it is 0. The entity then inserts itself through
            // MsgInsert.
            en.UserID = UserID;
            //调用BLL

            packresponse.Data = en.MsgInsert();

            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion
        #region 移动APP短信推送
        public void ShortMessagePush(long UserID, string DataJson, int specialPermission)
        {
            //反序列
            System.Collections.Generic.List<BLL.SystemBase.ShortMessagePush.ShortMessagePushEntity > en = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<BLL.SystemBase.ShortMessagePush.ShortMessagePushEntity>>(DataJson);

          
            //调用BLL

            COSystemLib.Base.ReturnCode rt = new BLL.SystemBase.ShortMessagePush().PushShortMessage(en);

            // The list is stored as the request after the push has run.
            packrequest.Data = en;

            // Only the single ReturnCode for the whole batch reaches the client, not a result per
            // message.
            packresponse.Data = GetResponseData(rt);

            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion
        #region 新中移动APP消息推送
        public void NCMobileMsgPush(long UserID, string DataJson, int specialPermission)
        {
            //反序列

            BLL.SystemBase.PushMessageEntity2 en = Newtonsoft.Json.JsonConvert.DeserializeObject<BLL.SystemBase.PushMessageEntity2>(DataJson);

            // Identical to MobileMsgPush apart from calling MsgInsert(true) instead of
            // MsgInsert().
            en.UserID = UserID;
            //调用BLL

            packresponse.Data = en.MsgInsert(true);

            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion
        #region 外部系统调用内部中台系统消息删除
        public void DeleteMobileMsg(long UserID, string DataJson, int specialPermission)
        {
            //反序列
            BLL.SystemBase.MessageEntity en = Newtonsoft.Json.JsonConvert.DeserializeObject<BLL.SystemBase.MessageEntity>(DataJson);
            // No caller UserID is assigned before MsgDelete, so what gets deleted depends only on
            // the payload fields.
            packresponse.Data = en.MsgDelete();
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion
    }
}
