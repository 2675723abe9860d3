/*
 * The global alias makes LogLevels mean the Cliptest.Base enum in every file of this project. Log
 * stamps a message with the local time and raises the static LogMessageAdded with a null sender.
 * Nothing is filtered or stored, so messages logged while no handler is attached are lost.
 */
global using LogLevels = DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels;
using System;

namespace DORLELIO.UA.Opc.Client.Extended.Logging
{
    public class LogMessage
    {
        public DateTime Timestamp { get; }
        public LogLevels LogLevel { get; }
        public string Message { get; }
        public Exception Exception { get; }

        public LogMessage(DateTime timestamp, LogLevels logLevel, string message, Exception exception)
        {
            Timestamp = timestamp;
            LogLevel = logLevel;
            Message = message;
            Exception = exception;
        }
    }

    public class LogMessageEventArgs : System.EventArgs
    {
        public LogMessage LogMessage { get; }

        public LogMessageEventArgs(LogMessage logMessage)
        {
            LogMessage = logMessage;
        }
    }

    /// <summary>
    /// The library's messages, raised to every OpcClient, which hands them on as its LogMessageAdded.
    /// </summary>
    internal static class Logger
    {
        /// <summary>
        /// A static event keeps each subscriber reachable until that subscriber removes its
        /// handler.
        /// </summary>
        public static event EventHandler<LogMessageEventArgs> LogMessageAdded;

        public static void Log(LogLevels logLevel, string message, Exception exception = null)
        {
            // Handlers run synchronously on the caller's thread, and an exception from one of them
            // reaches the caller of Log.
            LogMessageAdded?.Invoke(null, new LogMessageEventArgs(new LogMessage(DateTime.Now, logLevel, message, exception)));
        }
    }
}
