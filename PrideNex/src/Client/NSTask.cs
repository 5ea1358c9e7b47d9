using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;

namespace PrideNex.Client
{
    /// <summary>
    /// Reads of a user's BPM tasks.
    /// </summary>
    public class NSTask
    {
        /// <summary>
        /// The open human steps of running tasks that the account holds: its own steps without an
        /// agent, and the steps delegated to it as agent.
        /// </summary>
        public NSBPMTaskListCollection QueryMyTask(string account)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("  SELECT  ps.TaskID,ps.StepID,t.ProcessName,t.UrgentLevel,");
            sbSql.Append("  p.MemberFullName  as OwnerPosition,t.OwnerAccount,u.UserName AS OwnerDisplayName,u.UserName AS OwnerFullName,");
            sbSql.Append("  t.CreateAt,t.Description,ps.NodeName as StepName,ps.ReceiveAt,");
            sbSql.Append("  t.SerialNum ");
            sbSql.Append("  FROM " + BPMDBSetting.DBNameSql + "BPMInstProcSteps ps With(NOLOCK) ");
            sbSql.Append("  LEFT JOIN  " + BPMDBSetting.DBNameSql + "BPMInstTasks t With(NOLOCK) ON ps.TaskID = t.TaskID ");
            sbSql.Append("  LEFT JOIN System_Users u With(NOLOCK) ON u.account = t.OwnerAccount ");
            sbSql.Append("     LEFT JOIN " + BPMDBSetting.DBNameSql + "BPMSysMemberIDMap p With(NOLOCK) ON t.OwnerPositionID = p.ID  ");
            sbSql.Append("  WHERE t.State='Running' AND ps.FinishAt IS NULL ");
            sbSql.Append("  AND ps.HumanStep=1 AND (");
            sbSql.Append("  (ps.AgentAccount IS NULL AND ps.OwnerAccount=@Account) ");
            sbSql.Append("  OR (ps.AgentAccount IS NOT NULL AND ps.AgentAccount=@Account)");
            sbSql.Append("  ) ORDER BY ps.StepID DESC");

            ParameterList param = new ParameterList();
            param.addParameter("@Account", SqlDbType.VarChar, 100, account);
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), param, dt);
            return new NSBPMTaskListCollection(dt);
        }

        /// <summary>
        /// The number of steps QueryMyTask gives for the account.
        /// </summary>
        public int QueryMyTaskCount(string account)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@Account", SqlDbType.VarChar, 100, account);
            DataTable dt = new DataTable();
            DataSource.Query("  SELECT  count(1) " + OpenStepsOfAccount(), param, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return 0;
        }

        /// <summary>The names of the processes of the tasks (BPMInstTasks) that hold the keyword ("" for all).</summary>
        public System.Collections.Generic.List<string> GetProcessNames(string keyword)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@Keyword", SqlDbType.NVarChar, 200, keyword ?? string.Empty);
            return ProcessNames("  SELECT DISTINCT t.ProcessName FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks t With(NOLOCK) "
                + "  WHERE t.ProcessName LIKE '%'+@Keyword+'%' ORDER BY t.ProcessName", param);
        }

        /// <summary>
        /// The names of the processes of the current user's open steps (as QueryMyTask), by which his to-do list is
        /// filtered.
        /// </summary>
        public System.Collections.Generic.List<string> GetProcessType()
        {
            ParameterList param = new ParameterList();
            param.addParameter("@Account", SqlDbType.VarChar, 100, COSystemLib.Ado.SystemUsers.Account);
            return ProcessNames("  SELECT DISTINCT t.ProcessName " + OpenStepsOfAccount() + " ORDER BY t.ProcessName", param);
        }

        /// <summary>The open human steps (ps) of running tasks (t) that @Account holds, itself or as agent.</summary>
        private static string OpenStepsOfAccount()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("  FROM " + BPMDBSetting.DBNameSql + "BPMInstProcSteps ps With(NOLOCK) ");
            sbSql.Append("  LEFT JOIN  " + BPMDBSetting.DBNameSql + "BPMInstTasks t With(NOLOCK) ON ps.TaskID = t.TaskID ");
            sbSql.Append("  WHERE t.State='Running' AND ps.FinishAt IS NULL ");
            sbSql.Append("  AND ps.HumanStep=1 AND (");
            sbSql.Append("  (ps.AgentAccount IS NULL AND ps.OwnerAccount=@Account) ");
            sbSql.Append("  OR (ps.AgentAccount IS NOT NULL AND ps.AgentAccount=@Account)");
            sbSql.Append("  ) ");
            return sbSql.ToString();
        }

        private static System.Collections.Generic.List<string> ProcessNames(string sql, ParameterList param)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            foreach (DataRow row in dt.Rows)
            {
                names.Add(PublicFuction.CNullToStr(row[0]));
            }
            return names;
        }
    }
}
