using System;
using System.Data;
using System.IO;

namespace COSystemLib.Base
{
    /// <summary>
    /// The partition databases (Wygl_System_SubConnConfig: DBID, ConnString) and the log of the
    /// data synchronisation with them.
    /// </summary>
    public class DBAccessPageUrl
    {
        /// <summary>The stored (encrypted) connection string of a partition database; empty where there is none.</summary>
        public string GetServerConnStringByDBID(int DBID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            DataTable dt = new DataTable();
            DataSource.Query("SELECT ConnString FROM Wygl_System_SubConnConfig WITH(NOLOCK) WHERE DBID=@DBID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]) : string.Empty;
        }

        /// <summary>
        /// Adds a line (time, connection, message, error) to a file of the Log folder of the
        /// program (DataSync.txt where no file is named).
        /// </summary>
        public static void WriteLog(string fileName, string connection, string message, Exception ex)
        {
            try
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                Directory.CreateDirectory(folder);
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + connection + "\t" + message
                    + (ex != null ? "\t" + ex.Message : string.Empty) + Environment.NewLine;
                File.AppendAllText(Path.Combine(folder, string.IsNullOrEmpty(fileName) ? "DataSync.txt" : fileName), line);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
