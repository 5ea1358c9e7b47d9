// Stand-in for Oracle.DataAccess.Client.OracleConnection of Oracle's ODP.NET (Oracle.DataAccess.dll):
// opens the connection through the framework's System.Data.OracleClient (which needs Oracle's client
// library on the machine); the ODP.NET-only settings of the connection string are left out, and so is
// pooling: Mono's OracleClient pool manager throws in its finalizer once it holds a pool, which ends
// the process.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace Oracle.DataAccess.Client
{
    public class OracleConnection : IDisposable
    {
        /// <summary>The settings System.Data.OracleClient knows; ODP.NET's others (statement cache, pool steps, timeouts) are dropped.</summary>
        private static readonly HashSet<string> KnownKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "data source", "user id", "password", "persist security info", "integrated security", "unicode"
        };

        internal readonly System.Data.OracleClient.OracleConnection Inner;

        public OracleConnection(string connectionString)
        {
            Inner = new System.Data.OracleClient.OracleConnection(ToClientConnectionString(connectionString));
        }

        public ConnectionState State
        {
            get { return Inner.State; }
        }

        public void Open()
        {
            Inner.Open();
        }

        public void Close()
        {
            Inner.Close();
        }

        public OracleTransaction BeginTransaction()
        {
            return new OracleTransaction(this, Inner.BeginTransaction());
        }

        public void Dispose()
        {
            Inner.Dispose();
        }

        private static string ToClientConnectionString(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString ?? string.Empty;
            StringBuilder result = new StringBuilder();
            foreach (string key in builder.Keys)
            {
                if (KnownKeys.Contains(key))
                {
                    DbConnectionStringBuilder.AppendKeyValuePair(result, key, Convert.ToString(builder[key]));
                }
            }
            DbConnectionStringBuilder.AppendKeyValuePair(result, "pooling", "false");
            return result.ToString();
        }
    }
}
