using System;
using System.Linq;

namespace Enterprise.Tests
{
    /// <summary>What a job ran on the database. No SQL Server runs here, so every statement fails and DataSource logs its text.</summary>
    internal static class DbLog
    {
        /// <summary>The SQL that failed on the database while the call ran (DataSource logs it to the "DB" log).</summary>
        public static string FailedSql(Action call)
        {
            log4net.Appender.MemoryAppender memory = new log4net.Appender.MemoryAppender();
            log4net.Repository.Hierarchy.Hierarchy log = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository(typeof(COSystemLib.DataSource).Assembly);
            log.Root.AddAppender(memory);
            log.Configured = true;
            try
            {
                call();
            }
            finally
            {
                log.Root.RemoveAppender(memory);
            }
            return string.Join("\n", memory.GetEvents().Where(e => e.LoggerName == "DB").Select(e => e.RenderedMessage));
        }
    }
}
