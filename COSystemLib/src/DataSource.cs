using System;
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib.Log;

namespace COSystemLib
{
    /// <summary>
    /// Runs SQL text and stored procedures on SQL Server, by default on SysConfig.ConnectionString.
    /// Every call answers a ReturnCode: Query and Execute give the rows read or affected, RunProc the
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
                int count = work(command);
                rc.Code = returnValue != null ? Convert.ToInt32(returnValue.Value ?? 0) : count;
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
    }
}
