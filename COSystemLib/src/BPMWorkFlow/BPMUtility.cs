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
    

        /// <summary>The row of a BPM task (BPMInstTasks), with its State; empty where there is none.</summary>
        public static DataTable FindTask(int taskId)
        {
            DataTable dt = new DataTable();
            ParameterList pars = new ParameterList();
            pars.addParameter("@TaskID", SqlDbType.Int, 4, taskId);
            DataSource.Query("SELECT * FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks WITH(NOLOCK) WHERE TaskID=@TaskID", pars, dt);
            return dt;
        }
    }
}
