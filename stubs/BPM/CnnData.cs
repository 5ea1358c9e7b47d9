// Stand-in for the BPM engine's client library (namespace BPM): what a connection to the BPM server is
// opened with.
namespace BPM
{
    public class CnnData
    {
        /// <param name="dataSource">the BPM data source (system parameter 100801/5)</param>
        /// <param name="account">the account the connection acts for</param>
        /// <param name="password">its password (empty: trusted)</param>
        /// <param name="port">the BPM server's port (system parameter 100801/6, 1580 where unset)</param>
        public CnnData(string dataSource, string account, string password, int port)
        {
            DataSource = dataSource;
            Account = account;
            Password = password;
            Port = port;
        }

        public string DataSource { get; private set; }

        public string Account { get; private set; }

        public string Password { get; private set; }

        public int Port { get; private set; }
    }
}
