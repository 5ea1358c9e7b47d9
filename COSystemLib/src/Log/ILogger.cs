using System;

namespace COSystemLib.Log
{
    public interface ILogger
    {
        void LogMessage(string message);

        void LogException(string message, Exception ex);

        void LogException(string message);

        void LogDebugTime(string message);
    }
}
