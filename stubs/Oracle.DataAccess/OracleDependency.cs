// Stand-in for Oracle.DataAccess.Client.OracleDependency and OracleNotificationEventArgs of Oracle's ODP.NET
// (Oracle.DataAccess.dll). Database change notification is ODP.NET's own: System.Data.OracleClient has no
// listener for it, so the dependency is kept with its command and OnChange is never raised here.
using System;

namespace Oracle.DataAccess.Client
{
    public delegate void OnChangeEventHandler(object sender, OracleNotificationEventArgs eventArgs);

    public class OracleNotificationEventArgs : EventArgs
    {
    }

    public class OracleDependency
    {
        public OracleDependency(OracleCommand cmd)
        {
            Command = cmd;
        }

        /// <summary>The port of the notification listener; -1 lets it take any free port.</summary>
        public static int Port { get; set; }

        internal OracleCommand Command { get; private set; }

        public event OnChangeEventHandler OnChange;
    }
}
