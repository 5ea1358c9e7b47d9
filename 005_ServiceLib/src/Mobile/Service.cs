using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Business;
using COSystemLib.Business.Workflow;
using COSystemLib.Entities.Workflow;
using ServiceLib.Entity;

namespace ServiceLib.Mobile
{
    /// <summary>The service requests as the mobile app works them.</summary>
    public class Service
    {
        /// <summary>
        /// Binds to FileID the files the current user uploaded that are not bound yet (FileID 0 or
        /// less) and whose URL holds the folder given.
        /// </summary>
        public ReturnCode SetFileID(long FileID, string Folder)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Folder", SqlDbType.VarChar, 200, Folder);
            return DataSource.Execute("Update System_File With(ROWLOCK) Set FileID=@FileID Where CreateUserID=@UserID And URL Like '%'+@Folder+'%' And FileID<=0", pl);
        }

        /// <summary>
        /// Files a service request from the app (SR_Services, through ServiceLib.Service.add): the entity's
        /// customer, contact, type, level, text and dates; what the entity does not carry is left empty.
        /// </summary>
        public long CreateService(ServiceLib.Entity.ServiceEntity s)
        {
            return new ServiceLib.Service().add(s.PrecinctID, s.CustomerID.ToString(), s.CustomerTypeID, s.CustomerName, s.CustomerRoomID.ToString(),
                s.CustomerRoomName, s.ContactName, s.ContactPhone, s.ContactAddress, "", "",
                s.ServiceTypeID, s.ServiceLevel.ToString(), s.Sources, s.Title, s.Content, s.AppointDate, s.ExpectedDate,
                s.ReceptionDate, (int)s.ReceptionUserID, 0, "", "", 0, "",
                "", System.DateTime.Now, (int)s.CreateUserID, s.Remark, s.HouseType.ToString(), "",
                s.FlowID.ToString(), "", "", "", "", s.IsWarranty, 0);
        }

        /// <summary>
        /// Files a repair from its entity (CreateService), then keeps on it what Service.add does not
        /// take: the columns GetUpDateServiceHashtable gives and the request's kind, site and equipment.
        /// </summary>
        public long AddService(ServiceEntity e)
        {
            long id = CreateService(e);
            if (id > 0)
            {
                Hashtable ht = GetUpDateServiceHashtable(e);
                ht["ServiceKind"] = e.ServiceKind;
                ht["Site"] = e.Site;
                if (e.WyglEquipID > 0)
                {
                    ht["WyglEquipID"] = e.WyglEquipID;
                }
                if (e.MaintainEquipID > 0)
                {
                    ht["EquipID"] = e.MaintainEquipID;
                }
                new ServiceLib.Service().UpdateService(id, ht);
            }
            return id;
        }

        /// <summary>
        /// The SR_Services columns a step's save sets (UpdateService): the type, level and text the
        /// entity carries, its dispatch, its receivers, its feedback arrangement and its photos; only
        /// those the entity has a value for.
        /// </summary>
        public Hashtable GetUpDateServiceHashtable(ServiceEntity e)
        {
            Hashtable ht = new Hashtable();
            Action<string, object> put = (name, value) =>
            {
                if (value is DateTime ? (DateTime)value > DateTime.MinValue : PublicFuction.CNullToStr(value) != "" && PublicFuction.CNullToStr(value) != "0")
                {
                    ht[name] = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : value;
                }
            };
            put("ServiceTypeID", e.ServiceTypeID);
            put("ServiceLevel", e.ServiceLevel);
            put("Title", e.Title);
            put("Content", e.Content);
            put("OrderUserID", e.OrderUserID);
            put("OrderUserName", e.OrderUserName);
            put("OrderDepartment", e.OrderDepartment);
            put("OrderDepartmentName", e.OrderDepartmentName);
            put("OrderPostID", e.OrderPostID);
            put("OrderPostName", e.OrderPostName);
            put("DispatchingUserID", e.DispatchingUserID);
            put("DispatchingUserName", e.DispatchingUserName);
            put("DispatchingRemark", e.DispatchingRemark);
            put("DistributeDate", e.DistributeDate);
            put("BaseFinishTime", e.BaseFinishTime);
            put("BackOrderUserID", e.BackOrderUserID);
            put("BackOrderUserName", e.BackOrderUserName);
            put("FeedBackArrangeUserID", e.FeedBackArrangeUserID);
            put("FeedBackArrangeUserName", e.FeedBackArrangeUserName);
            put("ReportPhoto", e.ReportPhoto);
            put("PhotoAnnexID", e.PhotoAnnexID);
            put("DealPhoto", e.DealPhoto);
            put("AcceptancePhoto", e.AcceptancePhoto);
            put("ConfirmationForm", e.ConfirmationForm);
            put("ThirdUnitPhoto", e.ThirdUnitPhoto);
            put("IsChargePay", e.IsChargePay);
            return ht;
        }

        /// <summary>The step of a running flow to work (its latest WF_SubProgress row, else a new one not yet saved).</summary>
        public static Activity GetActivity(long ProgressID, long FlowID, long StepID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, ProgressID);
            pl.addParameter("@FlowID", SqlDbType.BigInt, 0, FlowID);
            pl.addParameter("@StepID", SqlDbType.BigInt, 0, StepID);
            string where = "progressId = @ProgressID and flowId = @FlowID and stepId = @StepID";
            ESubProgress subProgress = Runtime.GetFactory().GetObject(typeof(ESubProgress), where, "progressId, subProgressId DESC", pl) as ESubProgress;
            return new Activity(subProgress ?? new ESubProgress { ProgressID = ProgressID, FlowID = FlowID, StepID = StepID });
        }

        /// <summary>The users of a step of a flow who look after the project or room (WorkFlowStepUser.BindHouseUser): UserID, UserName.</summary>
        public DataTable GetALLProcessUser(string FlowID, string StepID, string CustomerRoomID, string PrecinctID)
        {
            return new WorkFlowLib.WorkFlowStepUser().BindHouseUser(PrecinctID, CustomerRoomID, FlowID, StepID);
        }

        /// <summary>The names of the users given (IDs, comma-separated), comma-separated.</summary>
        public string GetNextSetpUserName(string UserIDs)
        {
            return string.IsNullOrEmpty(UserIDs) ? string.Empty : new ServiceLib.Service().GetUserName(UserIDs);
        }

        /// <summary>The direct supervisors (SR_OperatorSetting) of the current user, "0" where none is set.</summary>
        public string GetSupervisorUserID()
        {
            DataTable dt = Lookup("Select DirectSupervisorUserID From SR_OperatorSetting WITH(NOLOCK) Where UserID=@UserID", "@UserID", SqlDbType.BigInt, SystemUsers.UserID);
            string users = dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["DirectSupervisorUserID"]).Trim(',') : string.Empty;
            return users == string.Empty ? "0" : users;
        }

        /// <summary>The users who take a payment type's money (Services_PaymentDepartmentList), comma-separated.</summary>
        public string GetPaymentTypeUserID(string PaymentType)
        {
            DataTable dt = new DataTable();
            DataSource.RunProc("Services_PaymentDepartmentList", null, dt);
            List<string> users = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                if (PublicFuction.CNullToStr(row["PaymentType"]) == PublicFuction.CNullToStr(PaymentType))
                {
                    users.Add(PublicFuction.CNullToStr(row["ParamUserID"]).Trim(','));
                }
            }
            return string.Join(",", users.ToArray());
        }

        /// <summary>The users who look after a room for its customers (Sr_GetRelationByRoomId), comma-separated.</summary>
        public string GetRoomUserID(long CustomerRoomID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerRoomID", SqlDbType.BigInt, 8, CustomerRoomID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sr_GetRelationByRoomId", pl, dt);
            List<string> users = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                users.Add(PublicFuction.CNullToStr(row["RelationUserID"]));
            }
            return string.Join(",", users.ToArray());
        }

        /// <summary>Of the users given (IDs, comma-separated), those who do not look after the project (CRM_OperatorHouse): UserID, UserName.</summary>
        public DataTable GetUserPower(string UserIDs, long PrecinctID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserIDs", SqlDbType.VarChar, -1, UserIDs ?? string.Empty);
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            DataTable dt = new DataTable();
            DataSource.Query("Select u.UserID,u.UserName From System_Users u WITH(NOLOCK) Where u.UserID In (Select Convert(bigint,F1) From dbo.f_splitstr(@UserIDs,',') Where IsNumeric(F1)=1) "
                + "And Not Exists(Select 1 From CRM_OperatorHouse h WITH(NOLOCK) Where h.OperatorCode=u.UserID And h.HouseID=@PrecinctID)", pl, dt);
            return dt;
        }

        /// <summary>The project repair flows (a step with interface 21) in use for the project or for all (PrecinctID -1): FlowID, the project's first.</summary>
        public DataTable GetProjectFlowID(long PrecinctID)
        {
            return Lookup("Select A.FlowID From WF_Flow A WITH(NOLOCK) Where A.IsUsing=1 And IsNull(A.PrecinctID,-1) In (-1,@PrecinctID) "
                + "And A.FlowID In (Select FlowID From WF_FlowStep WITH(NOLOCK) Where ','+InterfaceID+',' Like '%,21,%') Order By A.PrecinctID Desc,A.FlowID Desc", "@PrecinctID", SqlDbType.BigInt, PrecinctID);
        }

        /// <summary>The service type of project repairs (W, 工程报修): ServiceTypeID; made where there is none.</summary>
        public DataTable GetProjectServiceTypeID()
        {
            DataTable dt = new DataTable();
            DataSource.Query("If Not Exists(Select 1 From SR_ServiceType WITH(NOLOCK) Where StyleID='W' And ServiceTypeName='工程报修') "
                + "Insert Into SR_ServiceType(ServiceTypeName,StyleID,FatherID) Values('工程报修','W','') \n"
                + "Select Top 1 ServiceTypeID From SR_ServiceType WITH(NOLOCK) Where StyleID='W' And ServiceTypeName='工程报修' Order By ServiceTypeID", null, dt);
            return dt;
        }

        /// <summary>The running flow of a request: ProgressID, FlowID, CurrentStep, ProgressStatus.</summary>
        public DataTable GetProgress(long ServiceID)
        {
            return Lookup("Select Top 1 ProgressID,FlowID,CurrentStep,ProgressStatus From WF_MainProgress WITH(NOLOCK) Where BusinessID=@ID Order By ProgressID Desc", "@ID", SqlDbType.BigInt, ServiceID);
        }

        /// <summary>The running flow (ProgressID) of a request; 0 where none.</summary>
        public long GetProgressID(long ServiceID)
        {
            DataTable dt = GetProgress(ServiceID);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["ProgressID"]) : 0;
        }

        /// <summary>The step of the request's flow where it is evaluated (a step with interface 9); 0 where none.</summary>
        public int GetFeedBackStepID(FeedBackEntity fbE)
        {
            DataTable dt = Lookup("Select Top 1 StepID From WF_FlowStep WITH(NOLOCK) Where FlowID=@FlowID And ','+InterfaceID+',' Like '%,9,%' Order By StepID", "@FlowID", SqlDbType.BigInt, fbE.FlowID);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["StepID"]) : 0;
        }

        /// <summary>The last SubProgressID of a running flow; 0 where none.</summary>
        public int GetMaxSubProgress(long ProgressID)
        {
            DataTable dt = Lookup("Select IsNull(Max(SubProgressID),0) As SubProgressID From WF_SubProgress WITH(NOLOCK) Where ProgressID=@ProgressID", "@ProgressID", SqlDbType.BigInt, ProgressID);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["SubProgressID"]) : 0;
        }

        /// <summary>Ends a step row of a running flow as done, with the advice given.</summary>
        public ReturnCode UpdateSubProgress(int SubProgressID, long ProgressID, string Advice)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@SubProgressID", SqlDbType.BigInt, 0, SubProgressID);
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, ProgressID);
            pl.addParameter("@Advice", SqlDbType.NVarChar, 2000, Advice ?? string.Empty);
            return DataSource.Execute("Update WF_SubProgress Set OperatorStatus=" + Progress.StepDone + ",DealDate=GetDate(),Advice=@Advice Where ProgressID=@ProgressID And SubProgressID=@SubProgressID", pl);
        }

        /// <summary>Sets the current step of the request's flow.</summary>
        public ReturnCode UpdateMainProgress(long BusinessID, int StepID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
            pl.addParameter("@StepID", SqlDbType.BigInt, 0, StepID);
            return DataSource.Execute("Update WF_MainProgress Set CurrentStep=@StepID Where BusinessID=@BusinessID", pl);
        }

        /// <summary>Sets the title of the request's flow.</summary>
        public ReturnCode UpdateMainProgressTitle(long BusinessID, string Title)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
            pl.addParameter("@Title", SqlDbType.NVarChar, 500, Title ?? string.Empty);
            return DataSource.Execute("Update WF_MainProgress Set Title=@Title Where BusinessID=@BusinessID", pl);
        }

        /// <summary>Finishes a request: its flow completed (ProgressStatus 5) and the request done (ServiceState 3, through UpdateService).</summary>
        public ReturnCode FinishService(long BusinessID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
            ReturnCode rc = DataSource.Execute("Update WF_MainProgress Set ProgressStatus=" + Progress.Completed + ",EndDate=GetDate() Where BusinessID=@BusinessID", pl);
            if (rc.Code < 0)
            {
                return rc;
            }
            Hashtable ht = new Hashtable();
            ht["ServiceState"] = "3";
            return new ServiceLib.Service().UpdateService(BusinessID, ht);
        }

        /// <summary>
        /// Keeps a feedback (SR_Feedback; ID given: that one is rewritten) and makes it the request's
        /// last (SR_Services.LastFeedBackID). Only the columns the service lists read are kept
        /// (mode, user, time, satisfaction, timeliness, attitude, idea, description).
        /// </summary>
        public ReturnCode FeedBackInsert(FeedBackEntity fbE)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, fbE.ID);
            pl.addParameter("@ServiceID", SqlDbType.BigInt, 0, fbE.BusinessID > 0 ? fbE.BusinessID : fbE.ServiceID);
            pl.addParameter("@Mode", SqlDbType.Int, 0, fbE.Mode);
            pl.addParameter("@BackUserID", SqlDbType.BigInt, 0, fbE.BackUserID);
            pl.addParameter("@BackActionDate", SqlDbType.DateTime, 0, fbE.BackDate > DateTime.MinValue ? fbE.BackDate : DateTime.Now);
            pl.addParameter("@Satisfaction", SqlDbType.Int, 0, fbE.Satisfaction);
            pl.addParameter("@Attitude", SqlDbType.Int, 0, fbE.Attitude);
            pl.addParameter("@Timeliness", SqlDbType.NVarChar, 200, fbE.Timeliness ?? string.Empty);
            pl.addParameter("@CustomerIdea", SqlDbType.NVarChar, 2000, fbE.CustomerIdea ?? string.Empty);
            pl.addParameter("@BackDescription", SqlDbType.NVarChar, 2000, fbE.BackDescription ?? string.Empty);
            return DataSource.Execute("Declare @FeedBackID bigint \n"
                + "If @ID>0 Begin Update SR_Feedback Set Mode=@Mode,BackUserID=@BackUserID,BackActionDate=@BackActionDate,Satisfaction=@Satisfaction,Attitude=@Attitude,"
                + "Timeliness=@Timeliness,CustomerIdea=@CustomerIdea,BackDescription=@BackDescription Where ID=@ID Select @FeedBackID=@ID End \n"
                + "Else Begin Insert Into SR_Feedback(ServiceID,Mode,BackUserID,BackActionDate,Satisfaction,Attitude,Timeliness,CustomerIdea,BackDescription) "
                + "Values(@ServiceID,@Mode,@BackUserID,@BackActionDate,@Satisfaction,@Attitude,@Timeliness,@CustomerIdea,@BackDescription) "
                + "Select @FeedBackID=SCOPE_IDENTITY() End \n"
                + "Update SR_Services Set LastFeedBackID=@FeedBackID,LastTime=GetDate() Where ID=@ServiceID", pl);
        }

        /// <summary>An owner's evaluation from the app, kept as the request's feedback.</summary>
        public ReturnCode FeedBackFromApp(FeedBackEntity fbE)
        {
            return FeedBackInsert(fbE);
        }

        /// <summary>Puts a finished request to its feedback call (Service_SetFeedBack).</summary>
        public ReturnCode FeedBackFromApp(int BusinessID)
        {
            return new ServiceLib.Service().SetFeedBack(BusinessID.ToString());
        }

        /// <summary>The requests merged into the same one (SR_Services.MergeID), but the one given: ID, ProgressID.</summary>
        public DataTable GetMergeService(long MergeID, long BusinessID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MergeID", SqlDbType.BigInt, 0, MergeID);
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
            DataTable dt = new DataTable();
            DataSource.Query("Select a.ID,IsNull(m.ProgressID,0) As ProgressID From SR_Services a WITH(NOLOCK) Left Join WF_MainProgress m WITH(NOLOCK) On m.BusinessID=a.ID "
                + "Where a.MergeID=@MergeID And a.ID<>@BusinessID", pl, dt);
            return dt;
        }

        /// <summary>A merged request follows the one it is merged with: the same columns saved, its open step ended with the same advice, its flow at the same step and state.</summary>
        public ReturnCode UpdateMergeService(ServiceEntity e, long ID, int ProgressID)
        {
            ReturnCode rc = new ServiceLib.Service().UpdateService(ID, GetUpDateServiceHashtable(e));
            if (rc.Code < 0 || ProgressID <= 0)
            {
                return rc;
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, ProgressID);
            pl.addParameter("@MainID", SqlDbType.BigInt, 0, e.BusinessID);
            pl.addParameter("@Advice", SqlDbType.NVarChar, 2000, PublicFuction.CNullToStr(e.Advice));
            return DataSource.Execute("Update WF_SubProgress Set OperatorStatus=" + Progress.StepDone + ",DealDate=GetDate(),Advice=@Advice Where ProgressID=@ProgressID And OperatorStatus Not In (4,5,6) \n"
                + "Update m Set CurrentStep=x.CurrentStep,ProgressStatus=x.ProgressStatus From WF_MainProgress m Inner Join WF_MainProgress x On x.BusinessID=@MainID Where m.ProgressID=@ProgressID", pl);
        }

        /// <summary>
        /// The interfaces of the request's flow: the current step's first (InterfaceID), then those of
        /// the steps done, in their order.
        /// </summary>
        public DataTable GetAllInterfaceIDByCurrentStep(int FlowID, int ProgressID, int StepID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FlowID", SqlDbType.BigInt, 0, FlowID);
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, ProgressID);
            pl.addParameter("@StepID", SqlDbType.BigInt, 0, StepID);
            DataTable dt = new DataTable();
            DataSource.Query("Select InterfaceID From (Select 0 As Sort,fs.InterfaceID From WF_FlowStep fs WITH(NOLOCK) Where fs.FlowID=@FlowID And fs.StepID=@StepID "
                + "Union All Select sp.SubProgressID,fs.InterfaceID From WF_SubProgress sp WITH(NOLOCK) Inner Join WF_FlowStep fs WITH(NOLOCK) On fs.FlowID=sp.FlowID And fs.StepID=sp.StepID "
                + "Where sp.ProgressID=@ProgressID And sp.OperatorStatus=4) t Order By Sort", pl, dt);
            return dt;
        }

        /// <summary>
        /// 升级: the request goes to its flow's upgrade flow (WF_Flow.RelateFlowID), with the service
        /// type given where one is, to the users given (else the first step's users). Summary names them.
        /// </summary>
        public ReturnCode UpgradeService(long ID, long FlowID, string ServiceTypeID, string UpgradeUserIds)
        {
            DataTable dt = Lookup("Select RelateFlowID From WF_Flow WITH(NOLOCK) Where FlowID=@FlowID", "@FlowID", SqlDbType.BigInt, FlowID);
            long relateFlowID = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["RelateFlowID"]) : 0;
            if (relateFlowID <= 0)
            {
                return new ReturnCode(-1, "流程未设置升级流程");
            }
            return StartUpgrade(ID, relateFlowID, PublicFuction.CNullToInt(ServiceTypeID), UpgradeUserIds);
        }

        /// <summary>升级至工程: the request goes to the project repair flow of its project (GetProjectFlowID).</summary>
        public ReturnCode UpgradeProject(long ID, long FlowID)
        {
            DataTable service = new ServiceLib.Service().Get(ID);
            if (service.Rows.Count == 0)
            {
                return new ReturnCode(-1, "没有找到对应ID的信息！");
            }
            DataTable flow = GetProjectFlowID(PublicFuction.CNullToInt64(service.Rows[0]["PrecinctID"]));
            if (flow.Rows.Count == 0)
            {
                return new ReturnCode(-1, "未设置正确的工程报修流程");
            }
            return StartUpgrade(ID, PublicFuction.CNullToInt64(flow.Rows[0]["FlowID"]), 0, "0");
        }

        private ReturnCode StartUpgrade(long ID, long FlowID, int ServiceTypeID, string UserIDs)
        {
            Hashtable ht = new Hashtable();
            ht["FlowID"] = FlowID;
            if (ServiceTypeID > 0)
            {
                ht["ServiceTypeID"] = ServiceTypeID;
            }
            ReturnCode rc = new ServiceLib.Service().UpdateService(ID, ht);
            if (rc.Code < 0)
            {
                return rc;
            }
            DataTable service = new ServiceLib.Service().Get(ID);
            WorkFlowLib.WorkFlow wf = new WorkFlowLib.WorkFlow();
            int progressID = wf.start2(FlowID.ToString(), ID.ToString(), "-1", service.Rows.Count > 0 ? PublicFuction.CNullToStr(service.Rows[0]["Title"]) : string.Empty);
            if (string.IsNullOrEmpty(UserIDs) || UserIDs == "0")
            {
                rc = wf.WF_ProgressUserInsert(progressID, FlowID, 1);
            }
            else
            {
                rc = wf.WF_ProgressUserInsert(progressID, FlowID, 1, UserIDs);
            }
            if (rc.Code >= 0)
            {
                DataTable users = Lookup("Select u.UserName From WF_ProgressUser p WITH(NOLOCK) Inner Join System_Users u WITH(NOLOCK) On u.UserID=p.UserID Where p.ProgressID=@ProgressID And p.StepID=1", "@ProgressID", SqlDbType.BigInt, progressID);
                List<string> names = new List<string>();
                foreach (DataRow row in users.Rows)
                {
                    names.Add(PublicFuction.CNullToStr(row["UserName"]));
                }
                rc.Summary = string.Join(",", names.ToArray());
            }
            return rc;
        }

        private static DataTable Lookup(string sql, string name, SqlDbType type, object value)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter(name, type, 0, value);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }
    }
}
