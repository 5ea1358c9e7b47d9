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
    }
}
