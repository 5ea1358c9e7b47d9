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
        /// <summary>The database route of the running request (see <see cref="ConnRoute"/>).</summary>
        public static readonly ConnRoute CONN_ROUTE = new ConnRoute();

        /// <summary>
        /// Routes the program to the partition database of a project: Wygl_System_SubPrecinctConfig
        /// (PrecinctShortName, SubConnConfigID) joined to Wygl_System_SubConnConfig (ID, DBID, ConnString).
        /// While a route is set, SysConfig.ConnectionString is the project's database; Clear ends it.
        /// </summary>
        public class ConnRoute
        {
            [ThreadStatic]
            private static string routed;

            internal string Routed
            {
                get { return routed; }
            }

            /// <summary>The route rows of a project (its settings and its database), found on the main database.</summary>
            public DataTable GetPrecinctConnString(string precinctShortName)
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@PrecinctShortName", SqlDbType.VarChar, 0, precinctShortName);
                DataTable dt = new DataTable();
                DataSource.Query(new System.Data.SqlClient.SqlConnection(SysConfig.MainConnectionString), "SELECT a.*, b.DBID, b.ConnString FROM Wygl_System_SubPrecinctConfig a WITH(NOLOCK) INNER JOIN Wygl_System_SubConnConfig b WITH(NOLOCK) ON a.SubConnConfigID=b.ID WHERE a.PrecinctShortName=@PrecinctShortName", pl, dt);
                return dt;
            }

            /// <summary>Routes to the project's database; false where the project has none.</summary>
            public bool SetPrecinctConnString(string precinctShortName)
            {
                routed = null;
                DataTable dt = GetPrecinctConnString(precinctShortName);
                string conn = dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]) : string.Empty;
                if (conn.Length == 0)
                {
                    return false;
                }
                routed = PublicFuction.Decrypt(conn);
                return true;
            }

            /// <summary>Back to the program's own database.</summary>
            public void Clear()
            {
                routed = null;
            }
        }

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
    

        private const string DBAccessParamType = "90100585";

        /// <summary>
        /// The plain connection string of the main server (the database of type 90100585 named
        /// 主服务器); where none is set, the program's own database is the main one.
        /// </summary>
        public string GetMainServer()
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.VarChar, 20, DBAccessParamType);
            pl.addParameter("@ParamValueName", SqlDbType.NVarChar, 100, "主服务器");
            DataTable dt = new DataTable();
            DataSource.Query("SELECT ParamValue FROM System_ParamValue WITH(NOLOCK) WHERE ParamTypeID=@ParamTypeID AND ParamValueName=@ParamValueName", pl, dt);
            string stored = dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]) : string.Empty;
            return stored.Length > 0 ? PublicFuction.Decrypt(stored) : SysConfig.ConnectionString;
        }

        /// <summary>All the databases of the program (type 90100585), in the order of their ids.</summary>
        public DBAccess[] GetDBAccessAll()
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.VarChar, 20, DBAccessParamType);
            DataTable dt = new DataTable();
            DataSource.Query("SELECT ParamValueID, ParamValueName, ParamValue FROM System_ParamValue WITH(NOLOCK) WHERE ParamTypeID=@ParamTypeID ORDER BY ParamValueID", pl, dt);
            DBAccess[] all = new DBAccess[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                all[i] = new DBAccess();
                all[i].DBAccessID = PublicFuction.CNullToInt64(dt.Rows[i]["ParamValueID"]);
                all[i].DBAccessName = PublicFuction.CNullToStr(dt.Rows[i]["ParamValueName"]);
                all[i].ConnStr = PublicFuction.CNullToStr(dt.Rows[i]["ParamValue"]);
            }
            return all;
        }

        /// <summary>
        /// The partition databases (System_ParamValue of type 90100585: ParamValueID, ParamValueName,
        /// ParamValue the encrypted connection string).
        /// </summary>
        private static DBAccess[] ReadDBAccess()
        {
            DataTable dt = new DataTable();
            DataSource.Query("SELECT ParamValueID,ParamValueName,ParamValue FROM System_ParamValue WITH(NOLOCK) WHERE ParamTypeID=" + DBAccessParamType + " ORDER BY ParamValueID", null, dt);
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
    }
}
