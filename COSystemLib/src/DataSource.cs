using System;
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib.Log;

namespace COSystemLib
{
    /// <summary>
    /// Runs SQL text and stored procedures on SQL Server, by default on SysConfig.ConnectionString.
    /// Every call answers a ReturnCode: Query and Execute give 100, RunProc the
    /// procedure's return value. A failure (no connection, an SQL error) gives Code -999 with the
    /// message as Summary, and the table stays as it was.
    /// </summary>
    public static class DataSource
    {
        public const int FailureCode = -999;

        private static ReturnCode Run(SqlConnection connection, string commandText, CommandType type, ParameterList pl, Func<SqlCommand, int> work, int timeout = 0)
        {
            ReturnCode rc = new ReturnCode();
            bool own = connection == null;
            bool opened = false;
            SqlCommand command = null;
            try
            {
                if (own)
                {
                    connection = new SqlConnection(SysConfig.ConnectionString);
                }
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                    opened = true;
                }
                command = new SqlCommand(commandText, connection);
                command.CommandType = type;
                if (timeout > 0)
                {
                    command.CommandTimeout = timeout;
                }
                if (pl != null)
                {
                    pl.AttachTo(command);
                }
                SqlParameter returnValue = null;
                if (type == CommandType.StoredProcedure)
                {
                    returnValue = command.Parameters.Add("@RETURN_VALUE", SqlDbType.Int);
                    returnValue.Direction = ParameterDirection.ReturnValue;
                }
                work(command);
                rc.Code = returnValue != null ? Convert.ToInt32(returnValue.Value ?? 0) : 100;
            }
            catch (Exception ex)
            {
                rc.Code = FailureCode;
                rc.Summary = ex.Message;
                new DBLogger().LogException(commandText, ex);
            }
            finally
            {
                if (command != null)
                {
                    command.Parameters.Clear();
                }
                if (own && connection != null)
                {
                    connection.Dispose();
                }
                else if (opened)
                {
                    connection.Close();
                }
            }
            return rc;
        }

        private static int Fill(SqlCommand command, DataTable dt)
        {
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                return adapter.Fill(dt);
            }
        }

        private static int Fill(SqlCommand command, DataSet ds)
        {
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                return adapter.Fill(ds);
            }
        }

        public static ReturnCode Query(string sql, ParameterList pl, DataTable dt)
        {
            return Run(null, sql, CommandType.Text, pl, c => Fill(c, dt));
        }

        public static ReturnCode Query(string sql, ParameterList pl, DataSet ds)
        {
            return Run(null, sql, CommandType.Text, pl, c => Fill(c, ds));
        }

        public static ReturnCode Query(string sql, DataTable dt)
        {
            return Query(sql, null, dt);
        }

        public static ReturnCode Query(string sql, DataSet ds)
        {
            return Query(sql, null, ds);
        }

        public static ReturnCode Query(SqlConnection connection, string sql, ParameterList pl, DataTable dt)
        {
            return Run(connection, sql, CommandType.Text, pl, c => Fill(c, dt));
        }

        public static ReturnCode Query(SqlConnection connection, string sql, ParameterList pl, DataSet ds)
        {
            return Run(connection, sql, CommandType.Text, pl, c => Fill(c, ds));
        }

        public static ReturnCode QueryDataSet(string sql, ParameterList pl, DataSet ds)
        {
            return Query(sql, pl, ds);
        }

        public static ReturnCode Execute(string sql, ParameterList pl)
        {
            return Run(null, sql, CommandType.Text, pl, c => c.ExecuteNonQuery());
        }

        public static ReturnCode Execute(string sql)
        {
            return Execute(sql, null);
        }

        public static ReturnCode Execute(SqlConnection connection, string sql, ParameterList pl)
        {
            return Run(connection, sql, CommandType.Text, pl, c => c.ExecuteNonQuery());
        }

        public static ReturnCode RunProc(string procedure, ParameterList pl)
        {
            return Run(null, procedure, CommandType.StoredProcedure, pl, c => c.ExecuteNonQuery());
        }

        public static ReturnCode RunProc(string procedure, ParameterList pl, DataTable dt)
        {
            return Run(null, procedure, CommandType.StoredProcedure, pl, c => Fill(c, dt));
        }

        public static ReturnCode RunProc(string procedure, ParameterList pl, DataSet ds)
        {
            return Run(null, procedure, CommandType.StoredProcedure, pl, c => Fill(c, ds));
        }

        public static ReturnCode RunProc(SqlConnection connection, string procedure, ParameterList pl, DataTable dt)
        {
            return Run(connection, procedure, CommandType.StoredProcedure, pl, c => Fill(c, dt));
        }

        public static ReturnCode RunProc(SqlConnection connection, string procedure, ParameterList pl, DataSet ds)
        {
            return Run(connection, procedure, CommandType.StoredProcedure, pl, c => Fill(c, ds));
        }

        public static ReturnCode RunProc(SqlConnection connection, string procedure, ParameterList pl, DataTable dt, int timeout)
        {
            return Run(connection, procedure, CommandType.StoredProcedure, pl, c => Fill(c, dt), timeout);
        }

        /// <summary>Runs a stored procedure on a pool thread; the caller goes on without waiting.</summary>
        public static System.Threading.Tasks.Task<ReturnCode> RunProcAsync(string procedure, ParameterList pl)
        {
            return System.Threading.Tasks.Task.Run(() => RunProc(procedure, pl));
        }

        /// <summary>Runs the procedure for the projects given, which it takes as @PrecinctIDs; timeout 0 keeps the default.</summary>
        public static ReturnCode RunProc(string procedure, ParameterList pl, DataTable dt, string precinctIDs, int timeout)
        {
            pl.addParameter("@PrecinctIDs", SqlDbType.NVarChar, -1, precinctIDs);
            return Run(null, procedure, CommandType.StoredProcedure, pl, c => Fill(c, dt), timeout);
        }

        /// <summary>
        /// One page of the rows of a query: currentPage counts from 1 (less than 1 gives the first
        /// page), pageSize rows a page; totalCount gives the number of rows in all.
        /// </summary>
        public static ReturnCode Query(string sql, int currentPage, int pageSize, out DataTable dt, out int totalCount)
        {
            DataTable all = new DataTable();
            ReturnCode rc = Query(sql, null, all);
            totalCount = all.Rows.Count;
            dt = all.Clone();
            int first = (Math.Max(currentPage, 1) - 1) * pageSize;
            for (int i = first; i < first + pageSize && i < all.Rows.Count; i++)
            {
                dt.ImportRow(all.Rows[i]);
            }
            return rc;
        }

        /// <summary>
        /// Runs the procedure on every partition database (System_ParamValue of type 90100585, the
        /// connection strings stored encrypted), the rows of all put into the one table; on the
        /// program's own database where no partition is set. timeout 0 keeps the default. The answer
        /// is the first failure, else the last partition's.
        /// </summary>
        public static ReturnCode RunProcAllDB(string procedure, ParameterList pl, DataTable dt, int timeout)
        {
            return RunAllDB(procedure, CommandType.StoredProcedure, pl, dt, timeout);
        }

        /// <summary>The query on every partition database (as RunProcAllDB) where allDB is set, else as Query.</summary>
        public static ReturnCode Query(string sql, ParameterList pl, DataTable dt, bool allDB)
        {
            return allDB ? RunAllDB(sql, CommandType.Text, pl, dt, 0) : Query(sql, pl, dt);
        }

        private static ReturnCode RunAllDB(string commandText, CommandType type, ParameterList pl, DataTable dt, int timeout)
        {
            DataTable partitions = new DataTable();
            ReturnCode rc = Query("SELECT ParamValue FROM System_ParamValue WITH(NOLOCK) WHERE ParamTypeID=90100585 ORDER BY ParamValueID", null, partitions);
            if (rc.Code == FailureCode)
            {
                return rc;
            }
            if (partitions.Rows.Count == 0)
            {
                return Run(null, commandText, type, pl, c => Fill(c, dt), timeout);
            }
            ReturnCode failure = null;
            foreach (DataRow row in partitions.Rows)
            {
                using (SqlConnection connection = new SqlConnection(PublicFuction.Decrypt(PublicFuction.CNullToStr(row["ParamValue"]))))
                {
                    rc = Run(connection, commandText, type, pl, c => Fill(c, dt), timeout);
                }
                if (rc.Code == FailureCode && failure == null)
                {
                    failure = rc;
                }
            }
            return failure ?? rc;
        }

        /// <summary>
        /// Runs the procedure on each partition database named by its DBID (its connection string
        /// stored encrypted in Wygl_System_SubConnConfig), the rows of all put into the one table.
        /// The answer is the first failure, else the last partition's.
        /// </summary>
        public static ReturnCode RunProc(string procedure, ParameterList pl, DataTable dt, System.Collections.Generic.List<long> dbIDs, int timeout)
        {
            ReturnCode rc = new ReturnCode();
            ReturnCode failure = null;
            foreach (long dbID in dbIDs)
            {
                string connString = PublicFuction.Decrypt(new DBAccessPageUrl().GetServerConnStringByDBID((int)dbID));
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    rc = Run(connection, procedure, CommandType.StoredProcedure, pl, c => Fill(c, dt), timeout);
                }
                if (rc.Code == FailureCode && failure == null)
                {
                    failure = rc;
                }
            }
            return failure ?? rc;
        }

        public static ReturnCode RunProc(string procedure)
        {
            return RunProc(procedure, null);
        }

        /// <summary>
        /// Runs the statement on the caller's own connection.
        /// </summary>
        public static ReturnCode ExecuteAsync(SqlConnection connection, string sql, ParameterList pl)
        {
            return Execute(connection, sql, pl);
        }
    }
}
