// Stand-in for Oracle.DataAccess.Client.OracleCommand of Oracle's ODP.NET (Oracle.DataAccess.dll):
// runs through System.Data.OracleClient. As in ODP.NET (BindByName false), a stored procedure's
// parameters are bound by position; array binding (ArrayBindCount) runs the statement once a row.
using System;
using System.Data;
using System.Text;

namespace Oracle.DataAccess.Client
{
    public class OracleCommand : IDisposable
    {
        private readonly OracleParameterCollection _parameters = new OracleParameterCollection();

        public OracleCommand()
        {
            CommandType = CommandType.Text;
        }

        public OracleCommand(string cmdText, OracleConnection conn)
            : this()
        {
            CommandText = cmdText;
            Connection = conn;
        }

        public OracleConnection Connection { get; set; }

        public OracleTransaction Transaction { get; set; }

        public CommandType CommandType { get; set; }

        public string CommandText { get; set; }

        public int ArrayBindCount { get; set; }

        public OracleParameterCollection Parameters
        {
            get { return _parameters; }
        }

        public int ExecuteNonQuery()
        {
            if (ArrayBindCount <= 0)
            {
                using (System.Data.OracleClient.OracleCommand inner = CreateInner(-1))
                {
                    int result = inner.ExecuteNonQuery();
                    CopyOutputValues(inner);
                    return result;
                }
            }

            // The rows of one array-bound call go in together: all or none.
            System.Data.OracleClient.OracleTransaction own = Transaction == null ? Connection.Inner.BeginTransaction() : null;
            try
            {
                int total = 0;
                // Output parameters of an array-bound call keep their values here, unlike ODP.NET,
                // which hands back one output value per row.
                for (int row = 0; row < ArrayBindCount; row++)
                {
                    using (System.Data.OracleClient.OracleCommand inner = CreateInner(row))
                    {
                        if (own != null)
                        {
                            inner.Transaction = own;
                        }
                        total += inner.ExecuteNonQuery();
                    }
                }
                if (own != null)
                {
                    own.Commit();
                }
                return total;
            }
            catch
            {
                if (own != null)
                {
                    own.Rollback();
                }
                throw;
            }
        }

        /// <summary>
        /// Releases nothing, unlike ODP.NET's command, which frees its resources on Dispose; each
        /// inner command here is disposed when its own execution ends.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The System.Data.OracleClient command for this one; row is the array-bound row to take
        /// the values from, or -1 for plain values.
        /// </summary>
        internal System.Data.OracleClient.OracleCommand CreateInner(int row)
        {
            System.Data.OracleClient.OracleCommand inner = new System.Data.OracleClient.OracleCommand();
            inner.Connection = Connection.Inner;
            if (Transaction != null)
            {
                inner.Transaction = Transaction.Inner;
            }

            bool positional = CommandType == CommandType.StoredProcedure;
            StringBuilder arguments = new StringBuilder();
            for (int i = 0; i < _parameters.Count; i++)
            {
                OracleParameter parameter = _parameters[i];
                // Text commands bind by parameter name here, unlike ODP.NET, whose default
                // BindByName false binds them by position as well.
                string name = positional ? "p" + i : parameter.ParameterName;
                System.Data.OracleClient.OracleParameter innerParameter =
                    new System.Data.OracleClient.OracleParameter(name, OracleDbTypeMap.ToOracleType(parameter.OracleDbType));
                innerParameter.Direction = parameter.Direction;
                object value = parameter.Value;
                if (row >= 0 && value is Array)
                {
                    value = ((Array)value).GetValue(row);
                }
                innerParameter.Value = value ?? DBNull.Value;
                inner.Parameters.Add(innerParameter);
                if (positional)
                {
                    arguments.Append(i == 0 ? ":" : ", :").Append(name);
                }
            }

            if (positional)
            {
                inner.CommandType = CommandType.Text;
                inner.CommandText = "begin " + CommandText + "(" + arguments + "); end;";
            }
            else
            {
                inner.CommandType = CommandType;
                inner.CommandText = CommandText;
            }
            return inner;
        }

        /// <summary>Hands output values back to this command's parameters.</summary>
        internal void CopyOutputValues(System.Data.OracleClient.OracleCommand inner)
        {
            for (int i = 0; i < _parameters.Count; i++)
            {
                if (_parameters[i].Direction != ParameterDirection.Input)
                {
                    _parameters[i].Value = inner.Parameters[i].Value;
                }
            }
        }
    }
}
