namespace COSystemLib.Base
{
    /// <summary>
    /// The connection strings the program sets at its start (Global.Application_Start).
    /// </summary>
    public static class SysConfig
    {
        /// <summary>The program's database, or the project's one while DBAccessPageUrl.CONN_ROUTE routes to it.</summary>
        public static string ConnectionString
        {
            get { return DBAccessPageUrl.CONN_ROUTE.Routed ?? MainConnectionString; }
            set { MainConnectionString = value; }
        }

        internal static string MainConnectionString { get; private set; }

        public static string HistoryConnectionString { get; set; }

        public static string DwConnectionString { get; set; }

        public static string CubeConnectionString { get; set; }
    }
}
