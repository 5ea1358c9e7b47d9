/*
 * Reads and appends the step rows of running flows in WF_SubProgress, each call building a
 * ParameterList and passing its SQL to DataSource. The history query joins WF_FlowStep for each
 * step's name and flag. add numbers each new row after the last one of its progress, so the
 * history's order by SubProgressID is the order in which add wrote the rows.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WorkFlowLib
{
    /// <summary>The steps of the running flows (WF_SubProgress).</summary>
    public class WorkFlowSubProgress
    {
        /// <summary>The steps of a running flow that are done (OperatorStatus 4), but the step given: FlowID, StepID, StepName, StepFlag, in their order.</summary>
        public DataTable queryHistory(int ProgressID, int StepID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, ProgressID);
            pl.addParameter("@StepID", SqlDbType.BigInt, 0, StepID);
            DataTable dt = new DataTable();
            // NOLOCK reads may see rows of transactions not yet committed. A step done twice gives
            // two rows, and the step given is left out even when it is done.
            DataSource.Query("Select a.FlowID,a.StepID,b.StepName,b.StepFlag From WF_SubProgress a WITH(NOLOCK) "
                + "Inner Join WF_FlowStep b WITH(NOLOCK) On a.FlowID=b.FlowID And a.StepID=b.StepID "
                + "Where a.ProgressID=@ProgressID And a.OperatorStatus=4 And a.StepID<>@StepID Order By a.SubProgressID", pl, dt);
            return dt;
        }

        /// <summary>Adds a step row to a running flow with the next SubProgressID and the values given.</summary>
        public ReturnCode add(string ProgressID, string FlowID, string StepID, string UserID, string OperatorStatus, string StartDate, string DealDate, string Advice, string Flag)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ProgressID));
            pl.addParameter("@FlowID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(FlowID));
            pl.addParameter("@StepID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(StepID));
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(UserID));
            pl.addParameter("@OperatorStatus", SqlDbType.Int, 0, PublicFuction.CNullToInt(OperatorStatus));
            pl.addParameter("@StartDate", SqlDbType.DateTime, 0, PublicFuction.CNullToDate(StartDate));
            pl.addParameter("@DealDate", SqlDbType.DateTime, 0, PublicFuction.CNullToDate(DealDate));
            // A null advice is stored as an empty string.
            pl.addParameter("@Advice", SqlDbType.NVarChar, 2000, Advice ?? string.Empty);
            pl.addParameter("@Flag", SqlDbType.Int, 0, PublicFuction.CNullToInt(Flag));
            // SubProgressID counts within one progress: a progress with no rows yet gets 1, and
            // one whose rows go up to 3 gets 4. UPDLOCK takes update locks on the rows read for
            // that maximum.
            return DataSource.Execute("Insert Into WF_SubProgress(SubProgressID,FlowID,ProgressID,StepID,UserID,OperatorStatus,StartDate,DealDate,Advice,Flag) "
                + "Select IsNull(Max(SubProgressID),0)+1,@FlowID,@ProgressID,@StepID,@UserID,@OperatorStatus,@StartDate,@DealDate,@Advice,@Flag "
                + "From WF_SubProgress WITH(UPDLOCK) Where ProgressID=@ProgressID", pl);
        }
    }
}
