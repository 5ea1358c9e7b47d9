/*
 * Reads and advances a workflow run stored in WF_MainProgress and its steps in WF_SubProgress.
 * Activity.save opens a step through AddStep, Activity.read loads the run through Read, and
 * doAction closes a step and then either completes the run or opens the next step. All three send
 * their SQL through the private Query helper. The status constants are joined into the SQL text,
 * so the database sees them as literal numbers.
 */
using System;
using System.Data;
using COSystemLib.Base;
using COSystemLib.Entities;

namespace COSystemLib.Business.Workflow
{
    /// <summary>
    /// A running flow: its row of WF_MainProgress (ProgressStatus 3 处理, 5 完成, as the service
    /// lists name them) and its steps in WF_SubProgress (OperatorStatus 3 open, 4 done).
    /// </summary>
    public class Progress
    {
        public const int StepOpen = 3;

        public const int StepDone = 4;

        public const int Dealing = 3;

        public const int Completed = 5;

        public long ProgressID { get; set; }

        public long FlowID { get; set; }

        public long BusinessID { get; set; }

        public long CurrentStep { get; set; }

        public int ProgressStatus { get; set; }

        internal static Progress Read(long progressID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, progressID);
            // The selected column names match this class's property names, which lets RowMapper
            // fill a Progress from the row.
            DataTable dt = Query("Select ProgressID,FlowID,BusinessID,CurrentStep,ProgressStatus From WF_MainProgress WITH(NOLOCK) Where ProgressID=@ProgressID", pl);
            // An unknown ProgressID throws instead of returning null, so Activity.read sets
            // CurrProgress only for a run that exists.
            if (dt.Rows.Count == 0)
            {
                throw new Exception("找不到流程信息,数据有误");
            }
            return RowMapper.ToEntity<Progress>(dt.Rows[0]);
        }

        /// <summary>Adds a step to the flow with the next SubProgressID; columns ID and SubProgressID of the new row.</summary>
        public static DataTable AddStep(long progressID, long flowID, long stepID, long userID, int operatorStatus, string advice)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, progressID);
            pl.addParameter("@FlowID", SqlDbType.BigInt, 0, flowID);
            pl.addParameter("@StepID", SqlDbType.BigInt, 0, stepID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            pl.addParameter("@OperatorStatus", SqlDbType.Int, 0, operatorStatus);
            // A null advice is stored as an empty string, not as NULL.
            pl.addParameter("@Advice", SqlDbType.NVarChar, 2000, advice ?? string.Empty);
            // The next SubProgressID is the highest one in this run plus one, or 1 when the run
            // has no steps yet; for steps 1, 2 and 5 the new step gets 6. The final select returns
            // the new row's identity and that number to Activity.save.
            DataTable dt = Query("Declare @SubProgressID bigint \n"
                + "Select @SubProgressID=IsNull(Max(SubProgressID),0)+1 From WF_SubProgress WITH(UPDLOCK) Where ProgressID=@ProgressID \n"
                + "Insert Into WF_SubProgress(SubProgressID,FlowID,ProgressID,StepID,UserID,OperatorStatus,StartDate,DealDate,Advice) "
                + "Values(@SubProgressID,@FlowID,@ProgressID,@StepID,@UserID,@OperatorStatus,GetDate(),'1900-01-01',@Advice) \n"
                + "Select Convert(bigint,SCOPE_IDENTITY()) As ID,@SubProgressID As SubProgressID", pl);
            // An empty result means the batch returned no row, so Activity.save would have no ID
            // to read.
            if (dt.Rows.Count == 0)
            {
                throw new Exception("流程环节保存失败");
            }
            return dt;
        }

        /// <summary>
        /// Does an action (WF_StepAction) of the activity's step: the step is done with the user's
        /// advice; a finishing action (ActionFlag 4) or one that jumps nowhere completes the flow,
        /// any other opens the step it jumps to (no user yet) and makes it the current one.
        /// </summary>
        public void doAction(Activity activity, long actionId, EInformation info)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, activity.SubProgress.ID);
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, ProgressID);
            pl.addParameter("@FlowID", SqlDbType.BigInt, 0, activity.SubProgress.FlowID);
            pl.addParameter("@StepID", SqlDbType.BigInt, 0, activity.SubProgress.StepID);
            pl.addParameter("@ActionID", SqlDbType.BigInt, 0, actionId);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, info.UserId);
            pl.addParameter("@Advice", SqlDbType.NVarChar, 2000, info.Advice ?? string.Empty);
            // If the action is not defined for this flow and step, the batch selects Done 0 and
            // returns before writing anything. The step's UserID is replaced only when info.UserId
            // is positive. Example: an action with JumpStep 7 and ActionFlag 1 opens step 7 with
            // user 0, numbered the run's highest SubProgressID plus one, and sets CurrentStep to 7
            // with status Dealing.
            DataTable dt = Query("Declare @JumpStep bigint,@ActionFlag int \n"
                + "Select @JumpStep=JumpStep,@ActionFlag=ActionFlag From WF_StepAction WITH(NOLOCK) Where FlowId=@FlowID And StepId=@StepID And ActionId=@ActionID \n"
                + "If @ActionFlag Is Null Begin Select 0 As Done Return End \n"
                + "Update WF_SubProgress Set OperatorStatus=" + StepDone + ",DealDate=GetDate(),Advice=@Advice,ActionFlag=@ActionFlag,"
                + "UserID=Case When @UserID>0 Then @UserID Else UserID End Where ID=@ID \n"
                + "If @ActionFlag=4 Or IsNull(@JumpStep,0)=0 \n"
                + "  Update WF_MainProgress Set ProgressStatus=" + Completed + ",EndDate=GetDate() Where ProgressID=@ProgressID \n"
                + "Else Begin \n"
                + "  Insert Into WF_SubProgress(SubProgressID,FlowID,ProgressID,StepID,UserID,OperatorStatus,StartDate,DealDate) "
                + "Select IsNull(Max(SubProgressID),0)+1,@FlowID,@ProgressID,@JumpStep,0," + StepOpen + ",GetDate(),'1900-01-01' From WF_SubProgress WITH(UPDLOCK) Where ProgressID=@ProgressID \n"
                + "  Update WF_MainProgress Set CurrentStep=@JumpStep,ProgressStatus=" + Dealing + " Where ProgressID=@ProgressID \n"
                + "End \n"
                + "Select 1 As Done", pl);
            // Done is 1 only after all the writes have run. Done 0 or no row means the action was
            // not found for this step.
            if (dt.Rows.Count == 0 || PublicFuction.CNullToInt(dt.Rows[0]["Done"]) != 1)
            {
                throw new Exception("当前环节没有此操作权限");
            }
        }

        /// <summary>
        /// Turns a negative ReturnCode into an exception that carries its Summary, so callers only
        /// need to handle failures as thrown exceptions.
        /// </summary>
        private static DataTable Query(string sql, ParameterList pl)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, pl, dt);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }
    }
}
