using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WorkFlowLib
{
    /// <summary>
    /// The work flows (WF_Flow with its steps WF_FlowStep and the users of each step WF_StepUser).
    /// </summary>
    public class WorkFlow
    {
        /// <summary>
        /// The flows in use that the user may start (the user is set on the flow's first step),
        /// of the style catalogs given as a list of quoted values ("'S'" or "'S','W'").
        /// Columns FlowID and FlowName.
        /// </summary>
        public DataTable GetCanCreateFlow(long UserID, string FlowTypes)
        {
            return GetCanCreateFlow(UserID, FlowTypes, null);
        }

        /// <summary>
        /// As GetCanCreateFlow(UserID, FlowTypes), limited to the flows of the project RecordID
        /// and those that serve every project (PrecinctID -1).
        /// </summary>
        public DataTable GetCanCreateFlow(long UserID, string FlowTypes, string RecordID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            List<string> names = new List<string>();
            foreach (string item in (FlowTypes ?? string.Empty).Split(','))
            {
                string value = item.Trim().Trim('\'');
                if (value.Length == 0)
                {
                    continue;
                }
                string name = "@FlowType" + names.Count;
                pl.addParameter(name, SqlDbType.VarChar, 50, value);
                names.Add(name);
            }
            DataTable dt = new DataTable();
            if (names.Count == 0)
            {
                return dt;
            }
            string sql = "Select Distinct A.FlowID, A.FlowName From WF_Flow A WITH(NOLOCK) "
                + "Inner Join WF_FlowStep B WITH(NOLOCK) On B.FlowID = A.FlowID And B.StepFlag = 1 "
                + "Inner Join WF_StepUser U WITH(NOLOCK) On U.FlowID = B.FlowID And U.StepID = B.StepID "
                + "Inner Join System_Style S WITH(NOLOCK) On S.StyleID = A.StyleID "
                + "Where U.UserID = @UserID And A.IsUsing = 1 And S.StyleCatalog In (" + string.Join(",", names.ToArray()) + ")";
            if (!string.IsNullOrEmpty(RecordID))
            {
                pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(RecordID));
                sql += " And (A.PrecinctID = -1 Or A.PrecinctID = @PrecinctID)";
            }
            sql += " Order By A.FlowID";
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// The actions (WF_StepAction) of a step of a flow: ActionId, ActionName, ActionFlag, JumpStep,
        /// StepFlag of the step, and FixStepUserWay of the step the action jumps to (how its users are fixed).
        /// </summary>
        public DataTable GetActionsByFlowIDAndStepID(int FlowID, int StepID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FlowID", SqlDbType.BigInt, 0, FlowID);
            pl.addParameter("@StepID", SqlDbType.BigInt, 0, StepID);
            DataTable dt = new DataTable();
            DataSource.Query("Select a.FlowID,a.StepID,a.StepName,a.StepFlag,a.InterfaceID,wsa.ActionId,wsa.ActionName,wsa.ActionFlag,wsa.JumpStep,IsNull(j.FixStepUserWay,0) As FixStepUserWay "
                + "From WF_FlowStep a WITH(NOLOCK) Inner Join WF_StepAction wsa WITH(NOLOCK) On a.FlowID=wsa.FlowId And a.StepID=wsa.StepId "
                + "Left Join WF_FlowStep j WITH(NOLOCK) On j.FlowID=a.FlowID And j.StepID=wsa.JumpStep "
                + "Where a.FlowID=@FlowID And a.StepID=@StepID Order By wsa.ActionId", pl, dt);
            return dt;
        }

        /// <summary>The flow a service type is worked by (SR_ServiceType.FlowId): FlowID and FlowName.</summary>
        public DataTable GetFlowByserviceTypeId(long ServiceTypeID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ServiceTypeID", SqlDbType.BigInt, 0, ServiceTypeID);
            DataTable dt = new DataTable();
            DataSource.Query("Select f.FlowID,f.FlowName From SR_ServiceType t WITH(NOLOCK) Inner Join WF_Flow f WITH(NOLOCK) On f.FlowID=t.FlowId Where t.ServiceTypeID=@ServiceTypeID", pl, dt);
            return dt;
        }

        /// <summary>
        /// Starts a flow for a business record: its WF_MainProgress row (the next ProgressID, status 1,
        /// at step 1, Writer the user of action, -1 the system) and the open step 1, which is the
        /// user's where action names one, else waits for the step's users. Gives the ProgressID.
        /// </summary>
        public int start2(string FlowID, string BusinessID, string action, string Title)
        {
            long writer = PublicFuction.CNullToInt64(action);
            ParameterList pl = new ParameterList();
            pl.addParameter("@FlowID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(FlowID));
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(BusinessID));
            pl.addParameter("@Writer", SqlDbType.BigInt, 0, writer);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, Math.Max(writer, 0));
            pl.addParameter("@Title", SqlDbType.NVarChar, 500, Title ?? string.Empty);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("Declare @ProgressID bigint \n"
                + "Select @ProgressID=IsNull(Max(ProgressID),0)+1 From WF_MainProgress WITH(UPDLOCK) \n"
                + "Insert Into WF_MainProgress(ProgressID,FlowID,BusinessID,Title,Writer,ProgressStatus,BeginDate,EndDate,CurrentStep) "
                + "Values(@ProgressID,@FlowID,@BusinessID,@Title,@Writer,1,GetDate(),'1900-01-01',1) \n"
                + "Insert Into WF_SubProgress(SubProgressID,FlowID,ProgressID,StepID,UserID,OperatorStatus,StartDate,DealDate) "
                + "Values(1,@FlowID,@ProgressID,1,@UserID,3,GetDate(),'1900-01-01') \n"
                + "Select @ProgressID As ProgressID", pl, dt);
            if (rc.Code < 0 || dt.Rows.Count == 0)
            {
                throw new Exception("流程启动失败！" + rc.Summary);
            }
            return PublicFuction.CNullToInt(dt.Rows[0]["ProgressID"]);
        }

        /// <summary>
        /// Makes the users given (IDs, comma-separated) the users of a step of a running flow
        /// (WF_ProgressUser, on the step's latest WF_SubProgress row), in place of those it had.
        /// </summary>
        public ReturnCode WF_ProgressUserInsert(long ProgressID, long FlowID, int StepID, string UserIDs)
        {
            ParameterList pl = ProgressUserParameters(ProgressID, FlowID, StepID);
            pl.addParameter("@UserIDs", SqlDbType.VarChar, -1, UserIDs ?? string.Empty);
            return DataSource.Execute(ProgressUserDelete
                + "Insert Into WF_ProgressUser(ProgressID,FlowID,StepID,SubProgressID,UserID) "
                + "Select Distinct @ProgressID,@FlowID,@StepID,@SubProgressID,Convert(bigint,F1) From dbo.f_splitstr(@UserIDs,',') Where IsNumeric(F1)=1", pl);
        }

        /// <summary>As WF_ProgressUserInsert, with the users the flow sets on the step (WF_StepUser: a user, or every user of a post).</summary>
        public ReturnCode WF_ProgressUserInsert(long ProgressID, long FlowID, int StepID)
        {
            return DataSource.Execute(ProgressUserDelete
                + "Insert Into WF_ProgressUser(ProgressID,FlowID,StepID,SubProgressID,UserID) "
                + "Select Distinct @ProgressID,@FlowID,@StepID,@SubProgressID,IsNull(s.UserID,u.UserID) From WF_StepUser u WITH(NOLOCK) "
                + "Left Join System_Users s WITH(NOLOCK) On u.UserType=1 And s.Business=u.UserID "
                + "Where u.FlowID=@FlowID And u.StepID=@StepID And (u.UserType=0 Or s.UserID Is Not Null)", ProgressUserParameters(ProgressID, FlowID, StepID));
        }

        private const string ProgressUserDelete = "Declare @SubProgressID bigint \n"
            + "Select @SubProgressID=Max(SubProgressID) From WF_SubProgress WITH(NOLOCK) Where ProgressID=@ProgressID And StepID=@StepID \n"
            + "Delete From WF_ProgressUser Where ProgressID=@ProgressID And StepID=@StepID \n";

        private static ParameterList ProgressUserParameters(long ProgressID, long FlowID, int StepID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, ProgressID);
            pl.addParameter("@FlowID", SqlDbType.BigInt, 0, FlowID);
            pl.addParameter("@StepID", SqlDbType.BigInt, 0, StepID);
            return pl;
        }

        /// <summary>The steps of a running flow as the step list shows them (WF_SubProgress_View), in their order.</summary>
        public DataTable findSubProgress(string ProgressID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ProgressID));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From WF_SubProgress_View WITH(NOLOCK) Where ProgressID=@ProgressID Order By SubProgressID", pl, dt);
            return dt;
        }

        /// <summary>The flow (ProgressID) that a step row (WF_SubProgress.ID) belongs to; 0 where none.</summary>
        public long getSubProgressID(string ProgressID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ProgressID));
            DataTable dt = new DataTable();
            DataSource.Query("Select ProgressID From WF_SubProgress WITH(NOLOCK) Where ID=@ID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["ProgressID"]) : 0;
        }
    }
}
