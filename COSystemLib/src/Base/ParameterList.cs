using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace COSystemLib.Base
{
    /// <summary>
    /// The parameters of one SQL statement or stored procedure, in the order they are added.
    /// A parameter added without a value is an output parameter, read back after the call.
    /// </summary>
    public class ParameterList
    {
        private readonly List<SqlParameter> parameters = new List<SqlParameter>();

        public int Count
        {
            get { return parameters.Count; }
        }

        public SqlParameter addParameter(string name, SqlDbType type, int size, object value)
        {
            SqlParameter p = new SqlParameter(name, type);
            if (size > 0 || size == -1)
            {
                p.Size = size;
            }
            p.Value = value ?? System.DBNull.Value;
            parameters.Add(p);
            return p;
        }

        public SqlParameter addParameter(string name, SqlDbType type, int size)
        {
            SqlParameter p = addParameter(name, type, size, null);
            p.Direction = ParameterDirection.Output;
            return p;
        }

        public SqlParameter addParameter(string name, SqlDbType type, int size, object value, ParameterDirection direction)
        {
            SqlParameter p = addParameter(name, type, size, value);
            p.Direction = direction;
            return p;
        }

        public SqlParameter getParameter(int index)
        {
            return parameters[index];
        }

        public SqlParameter getParameter(string name)
        {
            return parameters.Find(p => string.Equals(p.ParameterName, name, System.StringComparison.OrdinalIgnoreCase));
        }

        public void clareParameters()
        {
            parameters.Clear();
        }

        /// <summary>Hands the parameters to a command; a parameter belongs to one command at a time.</summary>
        internal void AttachTo(SqlCommand command)
        {
            foreach (SqlParameter p in parameters)
            {
                if (p.Value == null)
                {
                    p.Value = System.DBNull.Value;
                }
                command.Parameters.Add(p);
            }
        }

        internal void DetachFrom(SqlCommand command)
        {
            command.Parameters.Clear();
        }

        public SqlParameter addParameter(SqlParameter parameter)
        {
            parameters.Add(parameter);
            return parameter;
        }

        /// <summary>A parameter whose type SqlClient takes from the value.</summary>
        public SqlParameter addParameter(string name, object value)
        {
            SqlParameter p = new SqlParameter(name, value ?? System.DBNull.Value);
            parameters.Add(p);
            return p;
        }

        private string conditions = string.Empty;

        /// <summary>The conditions of an update or delete, each with the AND/OR it joins by.</summary>
        public string Conditions
        {
            get { return conditions; }
        }

        public void addConditions(string logic, string condition)
        {
            conditions += " " + logic + " " + condition;
        }

        internal IList<SqlParameter> Items
        {
            get { return parameters; }
        }

        internal void ClearConditions()
        {
            conditions = string.Empty;
        }
    }
}
