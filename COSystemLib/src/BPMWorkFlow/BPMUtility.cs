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
    

        /// <summary>
        /// The plain connection string of the BPM database (System_ParamValue 100801
        /// "BPMDB数据库访问", stored encrypted); "" where none is set.
        /// </summary>
        public static string BPMDBConnectionString
        {
            get
            {
                Base.ParameterList pl = new Base.ParameterList();
                pl.addParameter("@ParamTypeID", System.Data.SqlDbType.VarChar, 20, "100801");
                pl.addParameter("@ParamValueName", System.Data.SqlDbType.NVarChar, 100, "BPMDB数据库访问");
                System.Data.DataTable dt = new System.Data.DataTable();
                DataSource.Query("SELECT ParamValue FROM System_ParamValue WITH(NOLOCK) WHERE ParamTypeID=@ParamTypeID AND ParamValueName=@ParamValueName", pl, dt);
                string stored = dt.Rows.Count > 0 ? Base.PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]) : string.Empty;
                return stored.Length > 0 ? Base.PublicFuction.Decrypt(stored) : string.Empty;
            }
        }
    }
}
