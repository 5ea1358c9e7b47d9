// The flow jobs of a service request that the app's repairs (018 ServiceRepair, Package) ask of ServiceLib.Service.
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Business.Workflow;

namespace ServiceLib
{
    public partial class Service
    {
        /// <summary>
        /// Whether the room is still under the warranty of the service type (1, else 0): the room's
        /// move-in date (Wygl_Tenement_MoveInMaster, else CRM_HouseInfo.DeliverDate) plus the type's
        /// warranty period (SR_ServiceTypeWarranty) is not past. Where the type has a period,
        /// ServiceChargeType becomes 0 under warranty (no charge) and 1 past it (charged).
        /// </summary>
        public int GetIsWarranty(int ServiceTypeID, long CustomerRoomID, ref int ServiceChargeType)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ServiceTypeID", SqlDbType.Int, 0, ServiceTypeID);
            pl.addParameter("@CustomerRoomID", SqlDbType.BigInt, 0, CustomerRoomID);
            DataTable dt = new DataTable();
            DataSource.Query("Select Top 1 Case When DateAdd(month,W.WarrantyMonths,IsNull(M.MoveInDate,H.DeliverDate))>=GetDate() Then 1 Else 0 End As IsWarranty "
                + "From SR_ServiceTypeWarranty W WITH(NOLOCK) Inner Join CRM_HouseInfo H WITH(NOLOCK) On H.ID=@CustomerRoomID "
                + "Outer Apply (Select Top 1 X.MoveInDate From Wygl_Tenement_MoveInMaster X WITH(NOLOCK) Where X.HouseID=H.ID And X.MoveInFlag=0 Order By X.ID Desc) M "
                + "Where W.ServiceTypeID=@ServiceTypeID", pl, dt);
            if (dt.Rows.Count == 0)
            {
                return 0;
            }
            int isWarranty = PublicFuction.CNullToInt(dt.Rows[0]["IsWarranty"]);
            ServiceChargeType = isWarranty == 1 ? 0 : 1;
            return isWarranty;
        }

        /// <summary>The running flow of a request: ProgressID, FlowID, CurrentStep, ProgressStatus (no row where none).</summary>
        private static DataTable GetMainProgress(long BusinessID)
        {
            return LookupTable("Select Top 1 ProgressID,FlowID,CurrentStep,ProgressStatus From WF_MainProgress WITH(NOLOCK) Where BusinessID=@ID Order By ProgressID Desc", "@ID", SqlDbType.BigInt, 0, BusinessID);
        }

        /// <summary>Ends the open rows of a step of a flow as done by the user, with his advice.</summary>
        private static ReturnCode CloseOpenStep(long ProgressID, long StepID, long UserID, string Advice)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, ProgressID);
            pl.addParameter("@StepID", SqlDbType.BigInt, 0, StepID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@Advice", SqlDbType.NVarChar, 2000, Advice ?? string.Empty);
            return DataSource.Execute("Update WF_SubProgress Set OperatorStatus=" + Progress.StepDone + ",DealDate=GetDate(),UserID=@UserID,Advice=@Advice "
                + "Where ProgressID=@ProgressID And StepID=@StepID And OperatorStatus Not In (4,5,6)", pl);
        }

        /// <summary>
        /// Whether the current user may accept the request's current step: it must be open, not yet
        /// taken by a user, and the user one of the step's users (WF_ProgressUser).
        /// </summary>
        public ServiceAcceptState GetAcceptState(long ServiceID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ServiceID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query("Select Top 1 IsNull(sp.UserID,0) As UserID,(Select Count(1) From WF_ProgressUser pu WITH(NOLOCK) Where pu.ProgressID=sp.ProgressID And pu.StepID=sp.StepID And pu.UserID=@UserID) As IsStepUser "
                + "From WF_MainProgress mp WITH(NOLOCK) Inner Join WF_SubProgress sp WITH(NOLOCK) On sp.ProgressID=mp.ProgressID And sp.StepID=mp.CurrentStep "
                + "Where mp.BusinessID=@ID And sp.OperatorStatus Not In (4,5,6) Order By sp.SubProgressID Desc", pl, dt);
            ServiceAcceptState state = new ServiceAcceptState();
            if (dt.Rows.Count == 0)
            {
                state.CanNotAcceptReason = ServiceAcceptState.AcceptRefuseReason.NoOpenStep;
            }
            else if (PublicFuction.CNullToInt64(dt.Rows[0]["UserID"]) > 0)
            {
                state.CanNotAcceptReason = ServiceAcceptState.AcceptRefuseReason.Accepted;
            }
            else if (PublicFuction.CNullToInt(dt.Rows[0]["IsStepUser"]) == 0)
            {
                state.CanNotAcceptReason = ServiceAcceptState.AcceptRefuseReason.NotStepUser;
            }
            state.IsCanAccept = state.CanNotAcceptReason == ServiceAcceptState.AcceptRefuseReason.None;
            return state;
        }

        /// <summary>接单: the current user takes the request's open current step (and becomes its receiver).</summary>
        public ReturnCode Accept(long ID)
        {
            ServiceAcceptState state = GetAcceptState(ID);
            if (!state.IsCanAccept)
            {
                string[] reasons = { "", "工单当前没有待接收的环节", "工单已被接收", "您不是当前环节的处理人" };
                return new ReturnCode(-1, reasons[(int)state.CanNotAcceptReason]);
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.Execute("Update sp Set UserID=@UserID,StartDealDate=GetDate() From WF_SubProgress sp "
                + "Inner Join WF_MainProgress mp On mp.ProgressID=sp.ProgressID And mp.CurrentStep=sp.StepID "
                + "Where mp.BusinessID=@ID And sp.OperatorStatus Not In (4,5,6) And IsNull(sp.UserID,0)=0 \n"
                + "Update SR_Services Set ReceiveUserID=@UserID,LastTime=GetDate() Where ID=@ID", pl);
        }

        /// <summary>
        /// 转单: the request's current step is handed to other users (IDs, comma-separated): the open
        /// row is ended with the reason, a new open row waits for them; IsBuildReason is kept on the request.
        /// </summary>
        public ReturnCode Transfer(long ID, string ToUserID, string Reason, int IsBuildReason)
        {
            DataTable mp = GetMainProgress(ID);
            if (mp.Rows.Count == 0)
            {
                return new ReturnCode(-5, "找不到流程信息,数据有误");
            }
            long progressID = PublicFuction.CNullToInt64(mp.Rows[0]["ProgressID"]);
            long flowID = PublicFuction.CNullToInt64(mp.Rows[0]["FlowID"]);
            int stepID = PublicFuction.CNullToInt(mp.Rows[0]["CurrentStep"]);
            ReturnCode rc = CloseOpenStep(progressID, stepID, SystemUsers.UserID, "转单:" + Reason);
            if (rc.Code < 0)
            {
                return rc;
            }
            Progress.AddStep(progressID, flowID, stepID, 0, Progress.StepOpen, string.Empty);
            rc = new WorkFlowLib.WorkFlow().WF_ProgressUserInsert(progressID, flowID, stepID, ToUserID);
            if (rc.Code < 0)
            {
                return rc;
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            pl.addParameter("@IsBuildReason", SqlDbType.Int, 0, IsBuildReason);
            return DataSource.Execute("Update SR_Services Set IsBuildReason=@IsBuildReason,LastTime=GetDate() Where ID=@ID", pl);
        }

        /// <summary>
        /// 退单: the request goes back from a step to an earlier one: the open row of FromStepID is
        /// ended with the reason, ToStepID opens again for the user who last did it (else its users).
        /// </summary>
        public ReturnCode BackTo(long ID, string Reason, long UserID, int FromStepID, int ToStepID)
        {
            DataTable mp = GetMainProgress(ID);
            if (mp.Rows.Count == 0)
            {
                return new ReturnCode(-5, "找不到流程信息,数据有误");
            }
            long progressID = PublicFuction.CNullToInt64(mp.Rows[0]["ProgressID"]);
            long flowID = PublicFuction.CNullToInt64(mp.Rows[0]["FlowID"]);
            ReturnCode rc = CloseOpenStep(progressID, FromStepID, UserID, "退回:" + Reason);
            if (rc.Code < 0)
            {
                return rc;
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, progressID);
            pl.addParameter("@StepID", SqlDbType.BigInt, 0, ToStepID);
            DataTable dt = new DataTable();
            DataSource.Query("Select Top 1 UserID From WF_SubProgress WITH(NOLOCK) Where ProgressID=@ProgressID And StepID=@StepID And OperatorStatus=4 Order By SubProgressID Desc \n"
                + "Update WF_MainProgress Set CurrentStep=@StepID,ProgressStatus=" + Progress.Dealing + " Where ProgressID=@ProgressID", pl, dt);
            long lastUserID = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["UserID"]) : 0;
            Progress.AddStep(progressID, flowID, ToStepID, lastUserID, Progress.StepOpen, string.Empty);
            WorkFlowLib.WorkFlow wf = new WorkFlowLib.WorkFlow();
            return lastUserID > 0 ? wf.WF_ProgressUserInsert(progressID, flowID, ToStepID, lastUserID.ToString()) : wf.WF_ProgressUserInsert(progressID, flowID, ToStepID);
        }

        /// <summary>作废: the request is voided (Remove, Services_DoRemove), at the time its procedure takes.</summary>
        public ReturnCode Cancel(long ID, string Reason, long UserID, DateTime CancelDate)
        {
            return Remove(ID, Reason, UserID);
        }

        /// <summary>终止: the request's open steps are ended with the reason and the request is finished.</summary>
        public ReturnCode ServiceColse(string Reason, long ServicesID)
        {
            DataTable mp = GetMainProgress(ServicesID);
            if (mp.Rows.Count == 0)
            {
                return new ReturnCode(-5, "找不到流程信息,数据有误");
            }
            ReturnCode rc = CloseOpenStep(PublicFuction.CNullToInt64(mp.Rows[0]["ProgressID"]), PublicFuction.CNullToInt64(mp.Rows[0]["CurrentStep"]), SystemUsers.UserID, "终止:" + Reason);
            return rc.Code < 0 ? rc : new Mobile.Service().FinishService(ServicesID);
        }

        /// <summary>
        /// The flow of the style set for the group of houses (WF_Flow.GroupHouseId) that holds the
        /// room, among the project's flows in use; 0 where none.
        /// </summary>
        public int FindGroupRoomIdFlowID(string StyleID, long PrecinctID, long CustomerRoomID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(StyleID));
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            pl.addParameter("@RoomID", SqlDbType.BigInt, 0, CustomerRoomID);
            DataTable dt = new DataTable();
            DataSource.Query("Select Top 1 A.FlowID From WF_Flow A WITH(NOLOCK) Inner Join System_Style s WITH(NOLOCK) On s.StyleID=A.StyleID "
                + "Inner Join CRM_HouseInfo h WITH(NOLOCK) On h.ID=@RoomID "
                + "Where s.StyleCatalog=@StyleCatalog And A.IsUsing=1 And A.PrecinctID=@PrecinctID And IsNull(A.GroupHouseId,0)>0 "
                + "And (A.GroupHouseId=h.ID Or '|'+IsNull(h.AncestorID,'')+'|' Like '%|'+Convert(varchar(20),A.GroupHouseId)+'|%') Order By A.FlowID Desc", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["FlowID"]) : 0;
        }

        /// <summary>The maintenance plan of the request (wygl_equip_maintainplan) follows it: status 2 done, else 1.</summary>
        public ReturnCode upEquitMainTain(long BusinessID, bool IsFinish)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ServiceID", SqlDbType.BigInt, 0, BusinessID);
            pl.addParameter("@Status", SqlDbType.VarChar, 10, IsFinish ? "2" : "1");
            return DataSource.Execute("Update wygl_equip_maintainplan Set status=@Status Where ServiceID=@ServiceID", pl);
        }

        /// <summary>
        /// The service type of a style catalog for a request: for repairs (W) of the site InDoor the
        /// type 公共维修, else the type the setting 60200009 names for the catalog, else its first type.
        /// </summary>
        public DataTable GetServiceTypeIDByStyleID(string StyleID, int Site)
        {
            string style = PublicFuction.CNullToStr(StyleID).ToUpper();
            int index = Array.IndexOf(new[] { "W", "8", "J", "K" }, style);
            ParameterList pl = new ParameterList();
            pl.addParameter("@StyleID", SqlDbType.VarChar, 50, style);
            pl.addParameter("@InDoor", SqlDbType.Int, 0, style == "W" && Site == (int)AllEnum.ServiceSites.InDoor ? 1 : 0);
            pl.addParameter("@TypeName", SqlDbType.NVarChar, 200, index < 0 ? string.Empty : new SystemParamValue().getParamValue("60200009", (index + 1).ToString()));
            DataTable dt = new DataTable();
            DataSource.Query("Declare @ServiceTypeID int \n"
                + "If @InDoor=1 Select @ServiceTypeID=ServiceTypeID From SR_ServiceType WITH(NOLOCK) Where StyleID='W' And ServiceTypeName='公共维修' \n"
                + "If IsNull(@ServiceTypeID,0)=0 And @TypeName<>'' Select @ServiceTypeID=ServiceTypeID From SR_ServiceType WITH(NOLOCK) Where StyleID=@StyleID And ServiceTypeName=@TypeName \n"
                + "If IsNull(@ServiceTypeID,0)=0 Select Top 1 @ServiceTypeID=ServiceTypeID From SR_ServiceType WITH(NOLOCK) Where StyleID=@StyleID Order By LayerID,ServiceTypeID \n"
                + "Select @ServiceTypeID As ServiceTypeID Where @ServiceTypeID Is Not Null", pl, dt);
            return dt;
        }

        /// <summary>The project (CRM_HouseInfo, ParentID 0) an outside system knows by its ID (MYGUID): ProjectId, ProjectName.</summary>
        public DataTable GetPrecinctIDByMYPrecinctID(string MYPrecinctID)
        {
            return LookupTable("Select ID As ProjectId,HouseName As ProjectName From CRM_HouseInfo WITH(NOLOCK) Where MYGUID=@MYGUID And ParentID=0", "@MYGUID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(MYPrecinctID));
        }

        /// <summary>The room (CRM_HouseInfo) an outside system knows by its code (MYGUID): Id, HouseName.</summary>
        public DataTable getCustomerRoomIDByCode(string CustomerRoomCode)
        {
            return LookupTable("Select ID As Id,HouseName From CRM_HouseInfo WITH(NOLOCK) Where MYGUID=@MYGUID", "@MYGUID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(CustomerRoomCode));
        }

        /// <summary>
        /// Files an owner's request (through add, created by the receiving user) with its photo
        /// (ReportPhoto) and its number in the sending system (FServicecode). FlowSheetID is the new
        /// request's ID, as the answer is. The flags after ReportPhoto and Ftype and CustomerPhone
        /// are taken but not kept: no column names them.
        /// </summary>
        public long ServiceOwnerInst(long PrecinctID, long CustomerID, string CustomerTypeID, string CustomerName, long CustomerRoomID, string CustomerRoomName,
            string ContactName, string ContactPhone, string ContactAddress, int ServiceTypeID, int ServiceLevel, int Sources, string Title, string Content,
            string AppointDate, long ReceptionUserID, int FlowID, long ReportPhoto, int IsBindRoom, int IsEvaluate, int Flag1, int Flag2, int Flag3,
            string ReceptionDate, string Ftype, string ServiceCode, out long FlowSheetID, string CustomerPhone = "")
        {
            FlowSheetID = add(PrecinctID, CustomerID.ToString(), CustomerTypeID, CustomerName, CustomerRoomID.ToString(), CustomerRoomName, ContactName, ContactPhone,
                ContactAddress, "", "", ServiceTypeID, ServiceLevel.ToString(), Sources.ToString(), Title, Content, PublicFuction.CNullToDate(AppointDate), DateTime.MinValue,
                PublicFuction.CNullToDate(ReceptionDate), (int)ReceptionUserID, 0, "", "", 0, "", "", DateTime.Now, (int)ReceptionUserID, "", "1", "",
                FlowID.ToString(), "", "", "", "", 0, 0);
            if (FlowSheetID > 0)
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 0, FlowSheetID);
                pl.addParameter("@ReportPhoto", SqlDbType.BigInt, 0, ReportPhoto);
                pl.addParameter("@FServicecode", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ServiceCode));
                DataSource.Execute("Update SR_Services Set ReportPhoto=@ReportPhoto,FServicecode=@FServicecode Where ID=@ID", pl);
            }
            return FlowSheetID;
        }
    }
}
