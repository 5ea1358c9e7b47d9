namespace COSystemLib.BPMWorkFlow
{
    /// <summary>The BPM database that SQL of the program names across databases (BPMDB..Table).</summary>
    public static class BPMDBSetting
    {
        public static string DBName
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["BPMDBName"] ?? "BPMDB"; }
        }

        public static string DBNameSql
        {
            get { return DBName + ".."; }
        }
    }
}
