/*
 * Creates service requests and runs the thin request handlers for service, repair and complaint
 * tickets on the shared packresponse and Response members of Package. ServiceInst writes the
 * ticket through ServiceLib.Service.ServiceOwnerInst. When that yields a sheet id, it starts a
 * workflow instance, assigns step 1 handlers and, if the model asks for it, performs the first
 * action and assigns next-step handlers. AdderviceYGC fills a ServiceOwner model for source 10 by
 * looking up the project, room, owner, login user, category, flow and first-step action, then
 * calls ServiceInst. The remaining methods each deserialize DataJson, call one service or BLL
 * method, wrap its result in packresponse.Data and serialize packresponse into Response.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Business.Workflow;
using COSystemLib.Entities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;

namespace SydeBex
{
    #region 数据包

    public partial class Package
    {
        #region 报事

        #region 新增报事单
        /// <summary>
        /// 创建服务请求：提交报事
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnCode ServiceInst(SydeBex.BLL.CRM.ServiceManagement.ServiceOwner model)
        {
            // Code starts at 100 and is only ever changed to -1 below. AdderviceYGC treats any
            // Code above zero as success, so 100 is the success value here.
            ReturnCode returnCode = new ReturnCode() { Code = 100 };
            // IsBindRoom is 2 when a customer id is known and 1 otherwise. The same CustomerID
            // test picks CustomerType "1" or "4" two lines below.
            int IsBindRoom = model.CustomerID > 0 ? 2 : 1; //绑定房号
            int IsEvaluate = 0; //评价
            long FlowSheetID = 0; //报事id（工作单id）
            // The title is the contact name, then 的, then the flow title for StyleID. It is reused
            // as the workflow instance title in start2.
            string Title = model.ContactName + "的" + ServiceLib.Service.getflowTitle(model.StyleID); //标题
            string CustomerType = model.CustomerID > 0 ? "1" : "4"; //业主类型
            try
            {
                #region 调用存储过程

                // The two ServiceOwnerInst calls differ only in the trailing CustomerPhone
                // argument, which is passed only when it is not blank. FlowSheetID comes back
                // through ref and stays 0 if the call does not set it.
                if(!string.IsNullOrWhiteSpace(model.CustomerPhone))
                {
                    model.BusinessID = new ServiceLib.Service().ServiceOwnerInst(model.PrecinctID, model.CustomerID, CustomerType, model.CustomerName, model.CustomerRoomID, model.CustomerRoomName,
                                   model.ContactName, model.ContactPhone, model.ContactAddress, model.ServiceTypeID, model.ServiceLevel, model.Sources, Title, model.Content,
                                   model.AppointDate, model.ReceptionUserID, model.FlowID, model.ReportPhoto, IsBindRoom, IsEvaluate, 0, 0, 0, 
                                   model.ReceptionDate, model.Ftype, model.ServiceCode, ref FlowSheetID, model.CustomerPhone);
                }
                else
                {
                    model.BusinessID = new ServiceLib.Service().ServiceOwnerInst(model.PrecinctID, model.CustomerID, CustomerType, model.CustomerName, model.CustomerRoomID, model.CustomerRoomName,
                                   model.ContactName, model.ContactPhone, model.ContactAddress, model.ServiceTypeID, model.ServiceLevel, model.Sources, Title, model.Content,
                                   model.AppointDate, model.ReceptionUserID, model.FlowID, model.ReportPhoto, IsBindRoom, IsEvaluate, 0, 0, 0, 
                                   model.ReceptionDate, model.Ftype, model.ServiceCode, ref FlowSheetID);
                }

                #endregion
            }
            catch (Exception ex)
            {
                // The insert failure is recorded but the method does not return here. Whether the
                // workflow part runs depends only on FlowSheetID being above zero.
                returnCode.Code = -1;
                returnCode.Summary = "新增报事异常," + ex.Message;
            }
            #region 推送业务逻辑
            // Workflow setup runs only when the insert produced a sheet id. Otherwise the method
            // returns whatever Code the insert step left.
            if (FlowSheetID > 0)
            {
                // Any exception from here to the end of the workflow block replaces the return
                // code with -1. The ticket row already written above is left in place.
                try
                {
                    WorkFlowLib.WorkFlow wfD = new WorkFlowLib.WorkFlow();
                    // By default the workflow starts with the current system user as the handler.
                    string strUserIDs = SystemUsers.UserID.ToString(); //处理人

                    // For source 9, the handler id becomes "-1" unless system parameter 772301
                    // with key "4" converts to 1. The existing comments give "-1" as notify-all
                    // and value 1 as dispatch turned off.
                    if (model.Sources == 9) //对报修处理所有人推送
                    {
                        bool NoDispatch = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("772301", "4")) == 1; //不开启实时通知并派单
                        if (!NoDispatch) strUserIDs = "-1";
                    }

                    // start2 returns the workflow instance key that every later
                    // WF_ProgressUserInsert and GetActivity call uses.
                    int intKeyID = wfD.start2(PublicFuction.CNullToStr(model.FlowID), PublicFuction.CNullToStr(FlowSheetID),
                           strUserIDs, Title);

                    // 工作流初始化
                    wfD.WF_ProgressUserInsert(intKeyID, model.FlowID, 1,
                           GetFlowUser(model.FlowID.ToString(), "1", model.CustomerRoomID.ToString(), model.PrecinctID.ToString(), 0));


                    // These defaults make the next step 2 and the action 2 when they are missing
                    // or zero. A negative FixStepUserWay becomes 0, which selects the all-users
                    // branch of the switch below.
                    model.NextStepID = model.NextStepID > 0 ? model.NextStepID : 2; //预设防止下个环节为空
                    model.ActionId = model.ActionId > 0 ? model.ActionId : 2; //预设防止动作为空
                    model.FixStepUserWay = model.FixStepUserWay >= 0 ? model.FixStepUserWay : 0; //预设防止环节人员获取方式为空

                    #region 业务处理

                    ServiceLib.Mobile.Service oservice = new ServiceLib.Mobile.Service();
                    // The activity is resolved for the new instance, the flow and model.StepID.
                    // AdderviceYGC sets StepID to 1, so on that path this is the first step.
                    Activity act = ServiceLib.Mobile.Service.GetActivity(PublicFuction.CNullToInt64(intKeyID), PublicFuction.CNullToInt64(model.FlowID), PublicFuction.CNullToInt64(model.StepID));

                    // A non-persistent activity is saved first and then read. CurrProgress, used
                    // by doAction below, depends on that read.
                    if (!act.IsPersistent)
                    {
                        act.save();
                    }
                    act.read();
                    EInformation einfo = new EInformation();
                    einfo.Advice = model.ActionName;
                    einfo.UserId = SystemUsers.UserID;

                    // The workflow only moves past step 1 when IsChoice is 1. AdderviceYGC sets it
                    // only for StepFlag 1 or 2 combined with ActionFlag 2, 3 or 4. In all other
                    // cases the ticket stays at the first step with its step 1 handlers.
                    if (model.IsChoice == 1)
                    {
                        #region 新增下一环节审批人员
                        // The action runs before the next-step handlers are inserted. The advice
                        // text is the ActionName copied into einfo above.
                        act.CurrProgress.doAction(act, model.ActionId, einfo);
                        string nextuser = GetFlowUser(model.FlowID.ToString(), model.NextStepID.ToString(), model.CustomerRoomID.ToString(), model.PrecinctID.ToString(), 0);
                        // Ways 0, 1 and 3 all insert every matched user for the next step, and way
                        // 2 inserts only the first matched user. Way 4 inserts the supervisor id.
                        // Any other value inserts no next-step handlers even though the action has
                        // already run.
                        switch (model.FixStepUserWay)
                        {
                            case 0:
                                wfD.WF_ProgressUserInsert(PublicFuction.CNullToInt64(intKeyID), PublicFuction.CNullToInt64(model.FlowID), model.NextStepID, nextuser);//全部
                                break;
                            case 1:   
                                wfD.WF_ProgressUserInsert(PublicFuction.CNullToInt64(intKeyID), PublicFuction.CNullToInt64(model.FlowID), model.NextStepID, nextuser);//全部
                                break;
                            case 2:
                                // GetType 1 makes GetFlowUser return just the first row's UserID
                                // instead of the comma-joined list.
                                nextuser = GetFlowUser(model.FlowID.ToString(), model.NextStepID.ToString(), model.CustomerRoomID.ToString(), model.PrecinctID.ToString(), 1);//随机1人
                                wfD.WF_ProgressUserInsert(PublicFuction.CNullToInt64(intKeyID), PublicFuction.CNullToInt64(model.FlowID), model.NextStepID, nextuser);
                                break;
                            case 3:
                                nextuser = GetFlowUser(model.FlowID.ToString(), model.NextStepID.ToString(), model.CustomerRoomID.ToString(), model.PrecinctID.ToString(), 0);//设置人员
                                wfD.WF_ProgressUserInsert(PublicFuction.CNullToInt64(intKeyID), PublicFuction.CNullToInt64(model.FlowID), model.NextStepID, nextuser);
                                break;
                            case 4:
                                // The next handler is whatever GetSupervisorUserID returns. It is
                                // passed as is, without the room or project lookup used by the
                                // other ways.
                                nextuser = new ServiceLib.Mobile.Service().GetSupervisorUserID();
                                //推送物业主管（管理员）
                                wfD.WF_ProgressUserInsert(PublicFuction.CNullToInt64(intKeyID), PublicFuction.CNullToInt64(model.FlowID), model.NextStepID, nextuser);
                                break;
                        }
                        #endregion
                    }
                    #endregion
                } 
                catch (Exception ex)
                {
                    returnCode.Code = -1;
                    returnCode.Summary = ex.Message;
                }
            }
            #endregion
            // Code is 100 on full success and -1 if either the insert or the workflow part threw.
            return returnCode;
        }
        //查询下个环节的人员ID
        public string GetFlowUser(string FlowID, string nextStepID, string CustomerRoomID, string PrecinctID, int GetType)
        {
            // Candidate handlers come from GetALLProcessUser for the flow, step, room and project.
            // Each row must carry a UserID column.
            DataTable dt = new ServiceLib.Mobile.Service().GetALLProcessUser(FlowID, nextStepID, CustomerRoomID, PrecinctID);
            string userids = "";

            // A null or empty table gives "". WF_ProgressUserInsert then receives an empty user
            // list.
            if (dt != null && dt.Rows.Count > 0)
            {
                //随机1人
                if (GetType == 1)
                {
                    // Only the UserID of the first row is taken, so the row order of the query
                    // decides who is picked.
                    userids = PublicFuction.CNullToStr(dt.Rows[0]["UserID"]);
                }
                else
                {
                    //全部
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each id is followed by a comma, and the trailing comma is trimmed after
                        // the loop. For example, rows 12 and 15 build "12,15," and then "12,15".
                        userids += PublicFuction.CNullToStr(dt.Rows[i]["UserID"]) + ",";
                    }
                    userids = userids.TrimEnd(',');
                }
            }
            return userids;
        }

        #endregion

        #region 易观测,创建报事
        /// <summary>
        /// 易观测,创建报事
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnCode AdderviceYGC(SydeBex.BLL.CRM.ServiceManagement.ServiceOwner model, List<SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt> modelVt)
        {
            // Each lookup below stops with Code -100 and a message on its first failure, before
            // anything is written. ServiceInst is reached only when every lookup succeeds.
            DataTable dt = new DataTable();
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair serve = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair();
            // This initial Code 0 is always replaced, either by a -100 failure or by ServiceInst's
            // result.
            ReturnCode returnCode = new ReturnCode() { Code = 0, Summary = "处理成功" };

            #region 项目ID
            // The incoming MYPrecinctID is mapped to the local project. The first row's ProjectId
            // and ProjectName become the model's precinct.
            dt = new ServiceLib.Service().GetPrecinctIDByMYPrecinctID(model.MYPrecinctID);
            if (dt.Rows.Count < 1)
            {
                returnCode = new ReturnCode { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "项目id无法对应！") };
                return returnCode;
            }
            model.PrecinctID = PublicFuction.CNullToInt64(dt.Rows[0]["ProjectId"]);
            model.PrecinctName = PublicFuction.CNullToStr(dt.Rows[0]["ProjectName"]);

            #endregion

            #region 房号

            // The room is found by its code, and the first match supplies both the room id and the
            // house name.
            DataTable dtRoomId = new ServiceLib.Service().getCustomerRoomIDByCode(model.CustomerRoomCode);
            if (dtRoomId == null || dtRoomId.Rows.Count <= 0)
            {
                returnCode = new ReturnCode { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "未找到相关房号！") };
                return returnCode;
            }
            model.CustomerRoomID = PublicFuction.CNullToInt64(dtRoomId.Rows[0]["Id"]);
            model.CustomerRoomName = PublicFuction.CNullToStr(dtRoomId.Rows[0]["HouseName"]);

            #endregion

            #region 联系人

            // The first owner row for the room supplies CustomerID, CustomerName and
            // CustomerPhone. CustomerPhone in turn decides which ServiceOwnerInst overload
            // ServiceInst calls.
            DataTable dtCustomerId = new ServiceLib.Service().GetCustomerIDByHouseId(model.CustomerRoomID);

            if (dtCustomerId == null || dtCustomerId.Rows.Count <= 0)
            {
                returnCode = new ReturnCode { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "未找到该'" + model.CustomerRoomName +"'房号下的相关业主！") };
                return returnCode;
            }
            model.CustomerID = PublicFuction.CNullToInt64(dtCustomerId.Rows[0]["CustomerID"]);
            model.CustomerName = PublicFuction.CNullToStr(dtCustomerId.Rows[0]["CustomerName"]);
            model.CustomerPhone = PublicFuction.CNullToStr(dtCustomerId.Rows[0]["MobilePhone"]);

            // The fallbacks apply only to an exact empty string. A null ContactPhone or
            // ContactName stays null because null does not equal "".
            model.ContactPhone = model.ContactPhone == "" ? PublicFuction.CNullToStr(dtCustomerId.Rows[0]["MobilePhone"]) : model.ContactPhone;
            model.ContactName = model.ContactName == "" ? model.CustomerName : model.ContactName;

            // An empty or null Content stops creation with -100 at this point, after the owner
            // lookup has succeeded.
            if (string.IsNullOrEmpty(model.Content))
            {
                returnCode = new ReturnCode { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "请填写详情描述！") };
                return returnCode;
            }

            // ContactAddress falls back to the customer name, not to an address, when it is an
            // empty string.
            model.ContactAddress = model.ContactAddress == "" ? model.CustomerName : model.ContactAddress;

            #endregion

            #region 登录人

            // The account is looked up before the blank check. A result of 0 is treated as not
            // found, the same as a blank LoginName.
            long loginUserId = new SystemUsers().GetUserIDByAccount(model.LoginName);

            if (string.IsNullOrWhiteSpace(model.LoginName) || loginUserId == 0)
            {
                returnCode = new ReturnCode { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "未找到相关登记人！") };
                return returnCode;
            }

            #endregion

            // Source 10 also keeps ServiceInst out of the source-9 notify-all branch.
            model.Sources = 10;//--IBOInput:18;客PC:4;警移动端:5;客移动端:6;网站:8;微信端:9;易观测端:10;
            model.ReceptionUserID = loginUserId; //接待(报修)人ID
            model.CreateUserID = loginUserId; //创建人ID

            #region 根据类别获取流程

            //配置类型(StyleID) 1-IBO 2-物业管理 3-车辆管理"132487";"报事报修（物业）"
            //流程类型(FlowStyleID)K-咨询,W-报事/投诉,M-待办事项,X-失物认领,J-紧急事项 
            //KQ-告诉我,N-物品寄存,G-求助,B-便民服务,A-信息管理,V-紧急通知,Z-投诉和表扬,Q-投诉或建议,T-投票,C-通知

            model.StyleID = "W";

            // The keyword checks run in order, and a later match overwrites an earlier one. For
            // example, an Ftype containing both 咨询 and 投诉 ends with StyleID "8". One with none of
            // the keywords keeps "W".
            if (!string.IsNullOrEmpty(model.Ftype))
            {
                if (model.Ftype.IndexOf("咨询") > (-1))
                {
                    model.StyleID = "K";
                }
                if (model.Ftype.IndexOf("投诉") > (-1))
                {
                    model.StyleID = "8";
                }
                if (model.Ftype.IndexOf("表扬") > (-1))
                {
                    model.StyleID = "J";
                }
            }

            #endregion

            #region 分类
            dt = new DataTable();
            // The category is the first row for StyleID and Site. No row means -100 and no ticket.
            dt = new ServiceLib.Service().GetServiceTypeIDByStyleID(model.StyleID, model.Site);
            if (dt != null && dt.Rows.Count > 0)
            {
                model.ServiceTypeID = PublicFuction.CNullToInt(dt.Rows[0]["ServiceTypeID"]);
            }
            else
            {
                returnCode = new ReturnCode { Code = -100, Summary = string.Format("事务创建失败！\n详细错误：{0}", "未找到相关分类") };
                return returnCode; 
            }
            #endregion

            #region 流程ID
            // The flow is chosen by style, creator, project and category. CreateUserID was set to
            // the login user above, so the SystemUsers.UserID fallback only applies when that id
            // is not positive.
            model.FlowID = new ServiceLib.Service().FindDefaultFlowID(model.StyleID, PublicFuction.CNullToInt(model.CreateUserID > 0 ? model.CreateUserID : SystemUsers.UserID), model.PrecinctID,
                PublicFuction.CNullToInt(model.ServiceTypeID)); //根据报修分类ID取 流程ID
            #endregion

            #region 流程申请信息
            DataRow drAction = null;
            model.StepID = 1;
            /***1、根据flowStyleID得到storyvesion，2，根据storyversion，stepID，得到actionKind
            3、CRM_SERVICE/REPAIR ActionKind=3 or 7 新增sendandcheck回单
            新增改派：ActionKindById=4*/
            drAction = GetOwnerActionByFlowIDAndStepID(model.FlowID, model.StepID, 0,0);

            if (drAction != null)
            {
                model.StepFlag = PublicFuction.CNullToInt64(drAction["StepFlag"]);
                model.ActionFlag = PublicFuction.CNullToInt(drAction["ActionFlag"]);
                model.ActionId = PublicFuction.CNullToInt(drAction["ActionId"]);
                model.ActionName = PublicFuction.CNullToStr(drAction["ActionName"]);
                model.NextStepID = PublicFuction.CNullToInt(drAction["JumpStep"]);
                model.FixStepUserWay = PublicFuction.CNullToInt(drAction["FixStepUserWay"]);
            }
     
            // A missing or zero ActionFlag becomes 1, which is outside the 2-to-4 range that sets
            // IsChoice.
            model.ActionFlag = model.ActionFlag > 0 ? model.ActionFlag : 1;
            // StepFlag is tested before it is defaulted at the end of this region. A StepFlag of 0
            // therefore never sets IsChoice, even though it becomes 1 afterwards.
            if (model.StepFlag == 1 || model.StepFlag == 2)//申诉 || 提交申请 
            {
                if (model.ActionFlag == 2 || model.ActionFlag == 3 || model.ActionFlag == 4)//2外勤 3送单回访 4外勤回单
                {
                    model.IsChoice = 1;
                }
            }
            model.StepFlag = model.StepFlag > 0 ? model.StepFlag : 1;
            #endregion

            #region 创建时间

            // An empty value means now. Otherwise it is parsed as Unix seconds and added to the
            // epoch converted to local time. For example, "86400" gives one day after that local
            // epoch. A non-numeric value makes long.Parse throw here, before any insert, and the
            // result is formatted with the current culture.
            model.ReceptionDate = model.ReceptionDate == "" ? DateTime.Now.ToString() : TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddSeconds(long.Parse(model.ReceptionDate)).ToString();
            model.CreateDate = DateTime.Now;

            #endregion

            #region 新增报事

            // Creating the ticket and starting its workflow happen in ServiceInst. Its return code
            // becomes this method's result.
            returnCode = ServiceInst(model);

            #endregion

            #region 返回数据

            SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt oov = new SydeBex.BLL.CRM.ServiceManagement.ServiceOwnerVt();
            // Only a positive code (100) appends the new BusinessID and photos to the caller's
            // modelVt list. On -1 the list is left unchanged.
            if (returnCode.Code > 0 )
            {
                oov.BusinessID = model.BusinessID;
                oov.ReportPhoto = model.ReportPhoto;
                modelVt.Add(oov);
            }

            #endregion
            return returnCode;    
        }
        #endregion

        #region 微信端反馈接单
        public void ServiceFeedBackFromWeChat(long UserID, string DataJson, int specialPermission)
        {
            // Every handler from here on follows the same shape. It deserializes DataJson into a
            // request entity, calls one BLL or service method, wraps the result with
            // GetResponseData into packresponse.Data and serializes packresponse into Response.
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair serTask = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair();
            ServiceLib.Entity.FeedBackEntity Item = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceLib.Entity.FeedBackEntity>(DataJson);
            // Feedback from source 9 and source 10 differ only in which ServiceRepair method
            // handles the deserialized entity.
            ReturnCode rt = serTask.FeeBackFromWeChat(Item);
            packresponse.Data = GetResponseData(rt);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 易观测端反馈接单
        public void ServiceFeedBackFromYGC(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair serTask = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair();
            ServiceLib.Entity.FeedBackEntity Item = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceLib.Entity.FeedBackEntity>(DataJson);
            ReturnCode rt = serTask.FeeBackFromYGC(Item);
            packresponse.Data = GetResponseData(rt);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region 抄送人

        #region 获取抄送人列表
        /// <summary>
        /// 获取报事维修抄送人员列表
        /// </summary>
        /// <param name="UserID">是否无视数据权限</param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        /// <returns></returns>
        public void SrGetServiceCotorsList(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors Item = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors>(DataJson);
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair serTask = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair();
            // Only ServiceId from the request is used, converted to a string for the
            // copy-recipient lookup.
            List<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors> List = serTask.GetSrCotorList(PublicFuction.CNullToStr(Item.ServiceId));
            packresponse.Data = GetResponseData(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 新增抄送人
        /// <summary>
        /// 新增抄送人员
        /// </summary>
        /// <param name="UserID">是否无视数据权限</param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        /// <returns></returns>
        public void SrServiceCotorsAddorEdit(long UserID, string DataJson, int specialPermission)
        {
            ResponseData rt = new ResponseData("0000", "处理成功");
            // DataJson must be a JSON array here. Each element is saved with its own
            // SrCotorsAddorEdit call, so earlier saves stand even if later ones fail.
            List<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors> model = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors>>(DataJson);
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair serTask = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair();
            bool NoPermission = false;
            string nouser = string.Empty;
            for (int i = 0; i < model.Count; i++)
            {
                SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors item = new SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors();
                item = model[i];
                ReturnCode s = serTask.SrCotorsAddorEdit(item);
                // Only code -3 is tracked. Other failure codes from SrCotorsAddorEdit leave the
                // response at "0000".
                if (s.Code == -3)
                {
                    NoPermission = true;
                    // The assignment replaces the previous value. After the loop, nouser holds
                    // only the name of the last user whose save returned -3, followed by a comma.
                    nouser = new ServiceLib.Mobile.Service().GetNextSetpUserName(item.UserId.ToString()) + ",";
                }
            }

            if (NoPermission)
            {
                // The "-3" response is built after all items are processed, so it reports on the
                // whole batch rather than stopping at the first failure.
                rt = new ResponseData("-3", nouser + "没有项目权限");
            }
            packresponse.Data = rt;
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
         
        #region 删除抄送人
        /// <summary>
        /// 删除抄送人员
        /// </summary>
        /// <param name="UserID">是否无视数据权限</param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        /// <returns></returns>
        public void SrServiceCotorsDel(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair serTask = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair();
            SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors Item = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors>(DataJson);
            // The whole deserialized entity is passed to SrCotorsDel, so whichever key fields it
            // carries decide what is removed.
            ReturnCode rt = serTask.SrCotorsDel(Item);
            packresponse.Data = GetResponseData(rt);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #endregion

        #region 网站消息列表
        #region 消息列表
        /// <summary>
        /// 消息列表
        /// </summary>
        /// <param name="UserID">是否无视数据权限</param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        /// <returns></returns>
        public void SrGetServiceMessage(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair serTask = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair();
            SydeBex.Entity.CRM.ServiceManagement.SR_ServiceMessage Item = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceMessage>(DataJson);
            // The full deserialized message entity is the query for SrGetMessage.
            packresponse.Data = GetResponseData(serTask.SrGetMessage(Item));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 消息置为已读
        /// <summary>
        /// 消息置为已读
        /// </summary>
        /// <param name="UserID">是否无视数据权限</param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        /// <returns></returns>
        public void SrEditServiceMessage(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair serTask = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair();
            SydeBex.Entity.CRM.ServiceManagement.SR_ServiceMessage Item = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceMessage>(DataJson);
            // Only the ID of the deserialized message is passed on.
            packresponse.Data = GetResponseData(serTask.SrEditMessage(Item.ID));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion
        #region 易观测挂起功能

        /// <summary>
        /// 服务挂起
        /// </summary>
        /// <param name="UserID">创建人ID</param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission">创建人是否无视数据权限</param>
        /// <returns></returns>
        public void CRMServiceHold(long UserID, string DataJson, int specialPermission)
        {
            ServiceLib.Service service = new ServiceLib.Service();
            SydeBex.Entity.CRM.ServiceManagement.SR_ServiceHold model = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceHold>(DataJson);
            // The hold is recorded against the caller's UserID, with the ServicesID and Reason
            // from the request.
            packresponse.Data = GetResponseData(service.Hold(model.ServicesID, model.Reason, UserID));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region 详情关闭
        /// <summary>
        /// 详情关闭
        /// </summary>
        /// <param name="UserID">创建人ID</param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission">创建人是否无视数据权限</param>
        /// <returns></returns>
        public void ServiceCloseById(long UserID, string DataJson, int specialPermission)
        {
            ServiceLib.Service service = new ServiceLib.Service();
            SydeBex.Entity.CRM.ServiceManagement.SR_ServiceHold model = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceHold>(DataJson);
            // ServiceColse takes the reason first and the service id second, the reverse of the
            // order used by Hold above.
            packresponse.Data = GetResponseData(service.ServiceColse(model.Reason, model.ServicesID));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 服务详情发言
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ServiceInsetMessage(long UserId, string DataJson, int specialPermission)
        {
            ServiceLib.Service service = new ServiceLib.Service();
            ServiceLib.Entity.ServiceMessage model = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceLib.Entity.ServiceMessage>(DataJson);
            // The deserialized message entity is passed whole to ServiceMessageAdd.
            packresponse.Data = GetResponseData(service.ServiceMessageAdd(model));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 服务详情发言列表
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ServiceMessageById(long UserId, string DataJson, int specialPermission)
        {
            ServiceLib.Service service = new ServiceLib.Service();
            ServiceLib.Entity.ServiceMessage model = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceLib.Entity.ServiceMessage>(DataJson);
            // Only ServicesID from the request is used. RecodeCount is set to the table's row
            // count, so it equals the number of rows returned.
            DataTable dt = service.ServiceMessageListById(PublicFuction.CNullToStr(model.ServicesID));
            NSList<ServiceLib.Entity.ServiceMessage> zyw = new NSList<ServiceLib.Entity.ServiceMessage>(dt);
            zyw.RecodeCount = dt.Rows.Count;
            packresponse.Data = GetResponseData(zyw);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 易观测编辑多个服务类型
        /// <summary>
        /// 易观测编辑多个服务类型
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CRMServiceEditMSrType(long UserId, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.Sr_MtSrType model = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.Sr_MtSrType>(DataJson);
            ServiceLib.Service service = new ServiceLib.Service();
            // Only ServicesID and MultiServiceTypeID are taken from the request.
            packresponse.Data = GetResponseData(service.EditMtSrType(model.ServicesID,model.MultiServiceTypeID));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 易观测端处理投诉单（物业接口）
        /// <summary>
        /// 易观测端处理投诉单
        /// </summary>
        /// <param name="UserID">是否无视数据权限</param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        /// <returns></returns>
        public void CRMServiceDealComplaint(long UserID, string DataJson, int specialPermission)
        {
            ServiceLib.Entity.RequestDealComplaint Item = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceLib.Entity.RequestDealComplaint>(DataJson);
            ReturnCode rc = new ServiceLib.Service().CRMServiceDealComplaint(Item);
            // The deserialized request is also stored on packrequest.Data alongside the response.
            packrequest.Data = Item;
            packresponse.Data = GetResponseData(rc);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 易观测端报修派单流程
        /// <summary>
        /// 报修派单获取流程
        /// </summary>
        /// <param name="UserID">是否无视数据权限</param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        /// <returns></returns>
        public void CRMServiceGetFlowByStyle(long UserId, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.ServiceRepairE Item = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServiceRepairE>(DataJson);
            ServiceLib.Service service = new ServiceLib.Service();
            // The flows are filtered by FlowStyleID and the calling user. An empty table sets
            // NWErrMsg after GetResponseData, so the message overrides whatever the wrapper put
            // there.
            DataTable dt = service.CRMServiceGetFlowByStyle(Item.FlowStyleID, UserId);
            NSList<SydeBex.Entity.CRM.ServiceManagement.FlowStepE> dtV = new NSList<SydeBex.Entity.CRM.ServiceManagement.FlowStepE>(dt);

            packresponse.Data = GetResponseData(dtV);
            if (dt.Rows.Count == 0)
                packresponse.Data.NWErrMsg = "您无发起权限";
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 易观测、微信公众号都可以使用    GetMaxFileIDService（自研）
        /// <summary>
        /// 易观测、微信公众号都可以使用    GetMaxFileIDService（自研）
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetMaxFileIDService(long UserID, string DataJson, int specialPermission)
        {
            ServiceLib.Entity.ServiceFile model = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceLib.Entity.ServiceFile>(DataJson);
            string NWRespCode = "-100";
            string NWRespMsg = "生成失败";

            // A FileCount of 0 is treated as 1. A negative count runs no iterations, and then
            // FileID keeps only what the request sent.
            if (model.FileCount == 0)
                model.FileCount = 1;

            // New ids are appended to any FileID already present in the request, each followed by
            // a comma. For example, three ids a, b and c with no incoming value give "a,b,c,"
            // before trimming.
            for (int i = 0; i < model.FileCount; i++)
                model.FileID += new SystemFile().getFileId() + ",";
            if (!string.IsNullOrEmpty(model.FileID))
            {
                NWRespCode = "0000";
                NWRespMsg = "生成成功";
                ServiceLib.Entity.ServiceFile model2 = new ServiceLib.Entity.ServiceFile();
                model2.FileID = model.FileID.TrimEnd(',');
                model2.FileCount = model.FileCount;
                // This handler adds its record straight to packresponse.Data.Record and sets the
                // code and message itself, instead of using GetResponseData.
                packresponse.Data.Record.Add(model2);
            }

            // NWRespCode stays "-100" with the failure message only when FileID is still empty
            // after the loop.
            packresponse.Data.NWRespCode = NWRespCode;
            packresponse.Data.NWErrMsg = NWRespMsg;

            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region CRM维修首页（菜单权限）
        /// <summary>
        /// CRM维修首页（菜单权限）
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void WCGetServicePageMenu(long UserId, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.ServicePageMenu model = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServicePageMenu>(DataJson);
            ServiceLib.Service service = new ServiceLib.Service();
            DataTable dt = service.GetSrHomePageMenu(UserId, model.PrecinctID);
            // ConvertHelper.FillModel maps the menu rows onto ServicePageMenuNum. An empty table
            // sets the no-menu-permission message after wrapping.
            List<SydeBex.Entity.CRM.ServiceManagement.ServicePageMenuNum> dtt = SydeBex.BLL.ConvertHelper<SydeBex.Entity.CRM.ServiceManagement.ServicePageMenuNum>.FillModel(dt);
            packresponse.Data = GetResponseData(dtt);
            if (dt.Rows.Count == 0)
                packresponse.Data.NWErrMsg = "您无菜单权限";
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region CRM维修首页（菜单数量）
        /// <summary>
        /// CRM维修首页（菜单数量）
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void WCGetServicePageTaskNum(long UserId, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.ServicePageMenu model = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServicePageMenu>(DataJson);
            ServiceLib.Service service = new ServiceLib.Service();
            // Task counts come from GetSrHomePageCount for the caller and PrecinctID, mapped onto
            // ServicePageCount. No message is added for an empty result.
            DataTable dt = service.GetSrHomePageCount(UserId, model.PrecinctID);
            List<SydeBex.Entity.CRM.ServiceManagement.ServicePageCount> dtt = SydeBex.BLL.ConvertHelper<SydeBex.Entity.CRM.ServiceManagement.ServicePageCount>.FillModel(dt);
            packresponse.Data = GetResponseData(dtt);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region CRM维修搜索
        /// <summary>
        /// CRM维修搜索
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void WCGetSearchService(long UserId, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.ServiceSearch model = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServiceSearch>(DataJson);
            ServiceLib.Service service = new ServiceLib.Service();

            // The search runs in ServiceRepair.ServiceSearchQW with the whole deserialized model.
            // The ServiceLib.Service instance created above is not used by this handler.
            NSList<SydeBex.Entity.CRM.ServiceManagement.ServiceSearchModel> zyw = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair().ServiceSearchQW(model);

            packresponse.Data = GetResponseData(zyw);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region CRM维修执行记录
        /// <summary>
        /// CRM维修执行记录
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetServiceFlowStepHistoryList(long UserId, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.ServiceFlowWQ model = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServiceFlowWQ>(DataJson);
            ServiceLib.Service service = new ServiceLib.Service();
            // The step history comes from ServiceRepair with the deserialized ServiceFlowWQ as its
            // query.
            NSList<SydeBex.Entity.CRM.ServiceManagement.ServiceFlowStepHistory> zyw = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair().GetServiceFlowStepHistoryList(model);
            packresponse.Data = GetResponseData(zyw);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 安居派分类搜索
        /// <summary>
        /// 安居派分类搜索
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SrGetServiceTypeByName(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.ServiceTypeE model = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServiceTypeE>(DataJson);
            ServiceLib.Service service = new ServiceLib.Service();
            // The type list is filtered by StyleID, with ParentID and Keyword converted to strings
            // before the call.
            NSList<SydeBex.Entity.CRM.ServiceManagement.ServiceTypeE> dt = new NSList<SydeBex.Entity.CRM.ServiceManagement.ServiceTypeE>(service.GetServiceTypeList(model.StyleID, PublicFuction.CNullToStr(model.ParentID), PublicFuction.CNullToStr(model.Keyword)));
            packresponse.Data = GetResponseData(dt);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region 车场转单
        /// <summary>
        /// 车场转单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SrTransferService(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CRM.ServiceManagement.ServiceTransferE model = Newtonsoft.Json.JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.ServiceTransferE>(DataJson);
            SydeBex.BLL.CRM.ServiceManagement.ServiceTransfer bll = new SydeBex.BLL.CRM.ServiceManagement.ServiceTransfer();
            // The transfer result is assigned to packresponse.Data directly, without going through
            // GetResponseData.
            packresponse.Data = bll.SrTransferServicesById(model);
            Response = JsonConvert.SerializeObject(packresponse);
        } 
        #endregion
    }
    #endregion
    #endregion
}
