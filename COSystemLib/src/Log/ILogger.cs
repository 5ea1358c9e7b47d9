/*
 * Logging contract with two LogException overloads, with and without an exception object.
 */
using System;

namespace COSystemLib.Log
{
    public interface ILogger
    {
        void LogMessage(string message);

        void LogException(string message, Exception ex);

        void LogDebugTime(string message);

        void LogException(string message);
    }
}
