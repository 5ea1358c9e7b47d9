using System.Data;
using COSystemLib.Base;

namespace COSystemLib.BPMWorkFlow
{
    /// <summary>Reads of the BPM database.</summary>
    public class BPMUtility
    {
        /// <summary>The attachments (FileID, Name, Size) with the given comma-separated file IDs.</summary>
        public DataTable GetAttachment(string fileIds)
        {
            string sqlSelect = "SELECT FileID,Name,Size FROM " + BPMDBSetting.DBNameSql + "YZAppAttachment WITH(NOLOCK) WHERE FileID in (select F1 from f_splitstr(@FileID,','))";
            DataTable dt = new DataTable();
            ParameterList pars = new ParameterList();
            pars.addParameter("@FileID", SqlDbType.NVarChar, 1000, fileIds);
            DataSource.Query(sqlSelect, pars, dt);
            return dt;
        }
        /// <summary>The Chinese name of a task state of BPMInstTasks.State; another state comes back as it is.</summary>
        public static string GetTaskStateName(string state)
        {
            switch (state)
            {
                case "Running":
                    return "审批中";
                case "Approved":
                    return "已审批";
                case "Rejected":
                    return "已拒绝";
                case "Aborted":
                    return "已撤销";
                case "Deleted":
                    return "已删除";
                default:
                    return state;
            }
        }

        /// <summary>The node name of a step; empty where there is none.</summary>
        public static string GetStepName(int stepid)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@StepID", SqlDbType.Int, 0, stepid);
            DataTable dt = new DataTable();
            DataSource.Query("select NodeName from " + BPMDBSetting.DBNameSql + "BPMInstProcSteps where StepID = @StepID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["NodeName"]) : string.Empty;
        }

        /// <summary>The row of the task in BPMInstTasks.</summary>
        public static DataTable FindTask(int taskid)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskid);
            DataTable dt = new DataTable();
            DataSource.Query("select * from " + BPMDBSetting.DBNameSql + "BPMInstTasks where TaskID = @TaskID", pl, dt);
            return dt;
        }

        /// <summary>The steps of a task (BPMInstProcSteps) with the task's row, the latest step first.</summary>
        public DataTable GetBPMInfo(int taskid)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskid);
            DataTable dt = new DataTable();
            DataSource.Query("select s.*, t.State, t.SerialNum from " + BPMDBSetting.DBNameSql + "BPMInstProcSteps s with(nolock) inner join "
                + BPMDBSetting.DBNameSql + "BPMInstTasks t with(nolock) on s.TaskID = t.TaskID where s.TaskID = @TaskID order by s.StepID desc", pl, dt);
            return dt;
        }

        /// <summary>
        /// Writes a failure of a BPM action (the task, its step name where known, the message and where it
        /// was called from) to the operation log of the user.
        /// </summary>
        public static ReturnCode RecordErrorLog(long userID, int taskID, string stepName, string message, string source)
        {
            return new COSystemLib.Ado.SystemOperationLog().add(userID.ToString(),
                "BPM任务" + taskID + (string.IsNullOrEmpty(stepName) ? "" : "(" + stepName + ")") + "：" + message + "【" + source + "】",
                COSystemLib.Ado.SystemUsers.UserHostAddress);
        }

        /// <summary>The connection string of the BPM database (the one BPMDataSource works on).</summary>
        public static string BPMDBConnectionString
        {
            get
            {
                System.Data.SqlClient.SqlConnectionStringBuilder builder = new System.Data.SqlClient.SqlConnectionStringBuilder(COSystemLib.Base.SysConfig.ConnectionString ?? string.Empty);
                builder.InitialCatalog = BPMDBSetting.DBName;
                return builder.ConnectionString;
            }
        }
    }
}
