namespace COSystemLib.Base
{
    /// <summary>
    /// The connection strings the program sets at its start (Global.Application_Start).
    /// </summary>
    public static class SysConfig
    {
        public static string ConnectionString { get; set; }

        public static string HistoryConnectionString { get; set; }

        public static string DwConnectionString { get; set; }

        public static string CubeConnectionString { get; set; }
    }
}
