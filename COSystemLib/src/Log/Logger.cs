/*
 * Sends messages to a log4net logger chosen by name. Logger uses "COSystemLib", while DBLogger and
 * ServiceLogger pass "DB" and "Service" through the protected constructor, so each writes to its
 * own named logger, whose output log4net's configuration decides. Each method maps to one level:
 * Info, Error or Debug.
 */
using System;

namespace COSystemLib.Log
{
    /// <summary>Writes to the program's log4net log (log4net.config).</summary>
    public class Logger : ILogger
    {
        private readonly log4net.ILog log;

        public Logger()
            : this("COSystemLib")
        {
        }

        protected Logger(string name)
        {
            log = log4net.LogManager.GetLogger(name);
        }

        public virtual void LogMessage(string message)
        {
            log.Info(message);
        }

        public virtual void LogException(string message, Exception ex)
        {
            log.Error(message, ex);
        }

        public virtual void LogDebugTime(string message)
        {
            // Prefixes the local time, down to milliseconds, so the line carries when the call was
            // made.
            log.Debug(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message);
        }

        public virtual void LogException(string message)
        {
            log.Error(message);
        }
    }

    /// <summary>The log of the data layer.</summary>
    public class DBLogger : Logger
    {
        public DBLogger()
            : base("DB")
        {
        }
    }

    /// <summary>The log of calls to services.</summary>
    public class ServiceLogger : Logger
    {
        public ServiceLogger()
            : base("Service")
        {
        }
    }
}
