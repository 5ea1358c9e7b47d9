/*
 * Each method opens its own connection from the connection string, builds the command through
 * CreateCommand, runs it once and clears the command's parameters before returning. The buffered
 * calls close the connection through using before they return. ExecuteReader instead hands the
 * open connection to the reader, which closes it when the caller closes or disposes the reader.
 */
using System.Data;
using System.Data.SqlClient;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// Runs one command on a connection string and gives back its result: a filled DataSet, the
    /// rows affected, the first cell, or a reader that closes its connection when it is closed.
    /// </summary>
    public static class SqlHelper
    {
        /// <summary>
        /// Null entries in the array are skipped. A null Value on an input parameter becomes DBNull
        /// so the server gets SQL NULL; left as null, SqlClient would treat the parameter as not
        /// supplied. Output and return-value parameters are added untouched.
        /// </summary>
        private static SqlCommand CreateCommand(SqlConnection connection, CommandType commandType, string commandText, SqlParameter[] commandParameters)
        {
            SqlCommand command = new SqlCommand(commandText, connection);
            command.CommandType = commandType;
            if (commandParameters != null)
            {
                foreach (SqlParameter p in commandParameters)
                {
                    if (p == null)
                    {
                        continue;
                    }
                    if (p.Value == null && (p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput))
                    {
                        p.Value = System.DBNull.Value;
                    }
                    command.Parameters.Add(p);
                }
            }
            return command;
        }

        public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = CreateCommand(connection, commandType, commandText, commandParameters))
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                DataSet ds = new DataSet();
                // Fill opens the closed connection itself and closes it again, so no Open call is
                // needed here; each result set becomes one table.
                adapter.Fill(ds);
                // A SqlParameter can belong to only one command at a time. Clearing lets the
                // caller reuse the same parameter objects in another call, and their output values
                // stay readable.
                command.Parameters.Clear();
                return ds;
            }
        }

        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = CreateCommand(connection, commandType, commandText, commandParameters))
            {
                connection.Open();
                int rows = command.ExecuteNonQuery();
                command.Parameters.Clear();
                return rows;
            }
        }

        public static object ExecuteScalar(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = CreateCommand(connection, commandType, commandText, commandParameters))
            {
                connection.Open();
                object value = command.ExecuteScalar();
                command.Parameters.Clear();
                return value;
            }
        }

        /// <summary>The connection stays open until the reader is closed.</summary>
        public static SqlDataReader ExecuteReader(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            SqlConnection connection = new SqlConnection(connectionString);
            try
            {
                connection.Open();
                SqlCommand command = CreateCommand(connection, commandType, commandText, commandParameters);
                // With CloseConnection, closing the reader also closes the connection, so the
                // caller must close the reader to release it.
                SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                command.Parameters.Clear();
                return reader;
            }
            catch
            {
                // After a failure no reader exists to own the connection, so it is closed here
                // before the exception is rethrown.
                connection.Close();
                throw;
            }
        }
    }
}
