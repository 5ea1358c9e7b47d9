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

        /// <summary>
        /// The partition databases (System_ParamValue of type 90100585: ParamValueID, ParamValueName,
        /// ParamValue the encrypted connection string).
        /// </summary>
        private static DBAccess[] ReadDBAccess()
        {
            DataTable dt = new DataTable();
            DataSource.Query("SELECT ParamValueID,ParamValueName,ParamValue FROM System_ParamValue WITH(NOLOCK) WHERE ParamTypeID=90100585 ORDER BY ParamValueID", null, dt);
            DBAccess[] list = new DBAccess[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                list[i] = new DBAccess();
                list[i].DBAccessID = PublicFuction.CNullToInt64(dt.Rows[i]["ParamValueID"]);
                list[i].DBAccessName = PublicFuction.CNullToStr(dt.Rows[i]["ParamValueName"]);
                list[i].ConnStr = PublicFuction.CNullToStr(dt.Rows[i]["ParamValue"]);
            }
            return list;
        }

        /// <summary>
        /// The partition database this program works on: the one whose connection string is the
        /// program's own; null where none is.
        /// </summary>
        public DBAccess GetDBAccess()
        {
            foreach (DBAccess item in ReadDBAccess())
            {
                if (PublicFuction.Decrypt(item.ConnStr) == SysConfig.ConnectionString)
                {
                    item.IsChecked = 1;
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The connection string of the main server (partition 1); the program's own where partition 1
        /// is not set.
        /// </summary>
        public string GetMainServer()
        {
            foreach (DBAccess item in ReadDBAccess())
            {
                if (item.DBAccessID == 1)
                {
                    return PublicFuction.Decrypt(item.ConnStr);
                }
            }
            return SysConfig.ConnectionString;
        }
    }
}
