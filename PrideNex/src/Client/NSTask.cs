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
            return QueryMyTask(account, null);
        }

        /// <summary>As QueryMyTask, of the tasks of one process (by its name) where processName is given.</summary>
        public NSBPMTaskListCollection QueryMyTask(string account, string processName)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(TaskListSelect);
            sbSql.Append("  WHERE t.State='Running' AND ps.FinishAt IS NULL ");
            sbSql.Append("  AND ps.HumanStep=1 AND (");
            sbSql.Append("  (ps.AgentAccount IS NULL AND ps.OwnerAccount=@Account) ");
            sbSql.Append("  OR (ps.AgentAccount IS NOT NULL AND ps.AgentAccount=@Account)");
            sbSql.Append("  ) ");
            ParameterList param = new ParameterList();
            param.addParameter("@Account", SqlDbType.VarChar, 100, account);
            if (!string.IsNullOrEmpty(processName))
            {
                sbSql.Append("  AND t.ProcessName=@ProcessName ");
                param.addParameter("@ProcessName", SqlDbType.NVarChar, 200, processName);
            }
            sbSql.Append("  ORDER BY ps.StepID DESC");
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), param, dt);
            return new NSBPMTaskListCollection(dt);
        }

        /// <summary>
        /// The open human steps shared with the account (BPMInstShareSteps) that another account still
        /// holds: the steps it may take over (Task.PickupShareStep).
        /// </summary>
        public NSBPMTaskListCollection QueryMyShareTask(string account)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(TaskListSelect);
            sbSql.Append("  INNER JOIN " + BPMDBSetting.DBNameSql + "BPMInstShareSteps s With(NOLOCK) ON s.StepID = ps.StepID ");
            sbSql.Append("  WHERE t.State='Running' AND ps.FinishAt IS NULL AND ps.HumanStep=1 ");
            sbSql.Append("  AND s.Account=@Account AND IsNull(ps.OwnerAccount,'')<>@Account ");
            sbSql.Append("  ORDER BY ps.StepID DESC");
            ParameterList param = new ParameterList();
            param.addParameter("@Account", SqlDbType.VarChar, 100, account);
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), param, dt);
            NSBPMTaskListCollection tasks = new NSBPMTaskListCollection(dt);
            foreach (NSBPMTaskListItem item in tasks)
            {
                item.Extend.IsInShare = true;
            }
            return tasks;
        }

        /// <summary>The columns of a to-do list: a step (ps) with its task (t), owner (u, d) and position (p).</summary>
        private static string TaskListSelect
        {
            get
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.Append("  SELECT  ps.TaskID,ps.StepID,t.ProcessName,t.UrgentLevel,");
                sbSql.Append("  p.MemberFullName  as OwnerPosition,t.OwnerAccount,u.UserName AS OwnerDisplayName,u.UserName AS OwnerFullName,");
                sbSql.Append("  t.CreateAt,t.Description,ps.NodeName as StepName,ps.ReceiveAt,");
                sbSql.Append("  t.SerialNum,d.DepartmentName AS CreatDepartment ");
                sbSql.Append("  FROM " + BPMDBSetting.DBNameSql + "BPMInstProcSteps ps With(NOLOCK) ");
                sbSql.Append("  LEFT JOIN  " + BPMDBSetting.DBNameSql + "BPMInstTasks t With(NOLOCK) ON ps.TaskID = t.TaskID ");
                sbSql.Append("  LEFT JOIN System_Users u With(NOLOCK) ON u.account = t.OwnerAccount ");
                sbSql.Append("  LEFT JOIN System_Department d With(NOLOCK) ON d.DepartmentID = u.DepartmentID ");
                sbSql.Append("     LEFT JOIN " + BPMDBSetting.DBNameSql + "BPMSysMemberIDMap p With(NOLOCK) ON t.OwnerPositionID = p.ID  ");
                return sbSql.ToString();
            }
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

        /// <summary>
        /// The history of an account (where account is empty, of the user userID): the steps it
        /// handled, or with isStarter the tasks it started, newest first, one page (pageIndex from 0)
        /// of pageSize. The text filters apply where given: process name, serial number, description,
        /// the owner's account, the owner's name, the task's state, created from/to, finished from/to
        /// (dates as text), and a keyword found in the description, the serial number or the owner's
        /// name. onePerTask 1 keeps the last step of each task.
        /// </summary>
        public NSList<NSTaskEntity> QueryHistory(string processName, string serialNum, string description,
            string ownerAccount, string ownerName, string state, string createBegin, string createEnd,
            string finishBegin, string finishEnd, string keyword, string account, long userID, bool isStarter,
            int onePerTask, int pageIndex, int pageSize)
        {
            return QueryHistory(processName, serialNum, description, ownerAccount, ownerName, state, createBegin,
                createEnd, finishBegin, finishEnd, keyword, account, userID, isStarter, "", 0, onePerTask,
                pageIndex, pageSize);
        }

        /// <summary>
        /// As the overload above; stepName keeps the steps of that node, taskState 1 the running tasks
        /// and 2 the ended ones (0 all).
        /// </summary>
        public NSList<NSTaskEntity> QueryHistory(string processName, string serialNum, string description,
            string ownerAccount, string ownerName, string state, string createBegin, string createEnd,
            string finishBegin, string finishEnd, string keyword, string account, long userID, bool isStarter,
            string stepName, int taskState, int onePerTask, int pageIndex, int pageSize)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@Account", SqlDbType.VarChar, 100, account ?? string.Empty);
            param.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            StringBuilder where = new StringBuilder();
            AddFilter(where, param, "t.ProcessName=@ProcessName", "@ProcessName", processName);
            AddFilter(where, param, "t.SerialNum=@SerialNum", "@SerialNum", serialNum);
            AddFilter(where, param, "t.Description Like '%'+@Description+'%'", "@Description", description);
            AddFilter(where, param, "t.OwnerAccount=@OwnerAccount", "@OwnerAccount", ownerAccount);
            AddFilter(where, param, "u.UserName Like '%'+@OwnerName+'%'", "@OwnerName", ownerName);
            AddFilter(where, param, "t.State=@State", "@State", state);
            AddFilter(where, param, "t.CreateAt>=@CreateBegin", "@CreateBegin", createBegin);
            AddFilter(where, param, "t.CreateAt<DateAdd(day,1,@CreateEnd)", "@CreateEnd", createEnd);
            AddFilter(where, param, "t.FinishAt>=@FinishBegin", "@FinishBegin", finishBegin);
            AddFilter(where, param, "t.FinishAt<DateAdd(day,1,@FinishEnd)", "@FinishEnd", finishEnd);
            AddFilter(where, param, "(t.Description Like '%'+@Keyword+'%' Or t.SerialNum Like '%'+@Keyword+'%' Or u.UserName Like '%'+@Keyword+'%')", "@Keyword", keyword);
            AddFilter(where, param, "ps.NodeName=@StepName", "@StepName", stepName);
            if (taskState == 1)
            {
                where.Append(" AND t.State='Running'");
            }
            else if (taskState == 2)
            {
                where.Append(" AND t.State<>'Running'");
            }
            where.Append(isStarter ? " AND t.OwnerAccount=@Account" : " AND ps.FinishAt IS NOT NULL AND ps.HumanStep=1 AND IsNull(ps.HandlerAccount,ps.OwnerAccount)=@Account");

            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("IF @Account='' SELECT @Account=Account FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID;\n");
            sbSql.Append("SELECT * FROM (SELECT t.TaskID,ps.StepID,t.ProcessName,t.Description,t.SerialNum,t.State,t.UrgentLevel,t.OwnerAccount,");
            sbSql.Append("u.UserName AS OwnerDisplayName,d.DepartmentName AS OwnerDepartmentName,t.CreateAt,t.FinishAt,ps.NodeName AS Remark,ps.FinishAt AS HandleAt,");
            sbSql.Append("ROW_NUMBER() OVER(PARTITION BY CASE WHEN @OnePerTask=1 THEN t.TaskID ELSE ps.StepID END ORDER BY ps.StepID DESC) AS TaskRow ");
            sbSql.Append("FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks t WITH(NOLOCK) ");
            sbSql.Append("INNER JOIN " + BPMDBSetting.DBNameSql + "BPMInstProcSteps ps WITH(NOLOCK) ON ps.TaskID=t.TaskID ");
            sbSql.Append("LEFT JOIN System_Users u WITH(NOLOCK) ON u.Account=t.OwnerAccount ");
            sbSql.Append("LEFT JOIN System_Department d WITH(NOLOCK) ON d.DepartmentID=u.DepartmentID ");
            sbSql.Append("WHERE 1=1").Append(where).Append(") h WHERE h.TaskRow=1 ");
            sbSql.Append("ORDER BY h.HandleAt DESC,h.TaskID DESC OFFSET @Skip ROWS FETCH NEXT @PageSize ROWS ONLY");
            param.addParameter("@OnePerTask", SqlDbType.Int, 0, onePerTask);
            param.addParameter("@Skip", SqlDbType.Int, 0, System.Math.Max(pageIndex, 0) * pageSize);
            param.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), param, dt);
            return new NSList<NSTaskEntity>(dt);
        }

        private static void AddFilter(StringBuilder where, ParameterList param, string condition, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                where.Append(" AND ").Append(condition);
                param.addParameter(name, SqlDbType.NVarChar, 200, value);
            }
        }
    }
}
