using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;

namespace COSystemLib.BPMWorkFlow
{
    /// <summary>
    /// Runs SQL on the BPM database: the server of SysConfig.ConnectionString with the database
    /// BPMDBSetting.DBName, the same database that the program's SQL names as BPMDB.. . Answers as
    /// DataSource does (Code -999 with the message on a failure).
    /// </summary>
    public static class BPMDataSource
    {
        private static SqlConnection Connection()
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(SysConfig.ConnectionString ?? string.Empty);
            builder.InitialCatalog = BPMDBSetting.DBName;
            return new SqlConnection(builder.ConnectionString);
        }

        public static ReturnCode Query(string sql, ParameterList pl, DataTable dt)
        {
            using (SqlConnection connection = Connection())
            {
                return DataSource.Query(connection, sql, pl, dt);
            }
        }

        public static ReturnCode Execute(string sql, ParameterList pl)
        {
            using (SqlConnection connection = Connection())
            {
                return DataSource.Execute(connection, sql, pl);
            }
        }
    }
}
