using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WorkFlowLib
{
    /// <summary>The steps of the flows (WF_FlowStep).</summary>
    public class WorkFlowStep
    {
        /// <summary>The interfaces (InterfaceID, comma-separated) a step of a flow shows; empty where none.</summary>
        public string findPanel(string FlowID, string StepID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FlowID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(FlowID));
            pl.addParameter("@StepID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(StepID));
            DataTable dt = new DataTable();
            DataSource.Query("Select InterfaceID From WF_FlowStep WITH(NOLOCK) Where FlowID=@FlowID And StepID=@StepID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["InterfaceID"]) : string.Empty;
        }
    }
}
