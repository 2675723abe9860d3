/*
 * A log entry (time, level, text, exception text, call site, machine) and the event arguments that
 * hand one to log subscribers.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.Events
{
    public class LogMessage
    {
        public DateTime Timestamp { get; set; }
        public LogLevels LogLevel { get; set; }
        public string Message { get; set; }
        public string Exception { get; set; }
        // read by the DRARIVEX database log writer (029/033)
        public string Callsite { get; set; }
        public int CallsiteLineNumber { get; set; }
        /// <summary>
        /// Filled with the current machine's name when the entry is created; Callsite and
        /// CallsiteLineNumber stay unset unless assigned.
        /// </summary>
        public string MachineName { get; set; } = Environment.MachineName;

        public LogMessage(DateTime timestamp, LogLevels logLevel, string message, string exception)
        {
            Timestamp = timestamp;
            LogLevel = logLevel;
            Message = message;
            Exception = exception;
        }
    }

    public class LogMessageEventArgs : EventArgs
    {
        public LogMessage LogMessage { get; set; }

        /// <summary>
        /// Read through the wrapped entry, so LogMessage must be set before this is read.
        /// </summary>
        public DateTime TimeStamp => LogMessage.Timestamp;

        public LogMessageEventArgs(LogMessage msg)
        {
            LogMessage = msg;
        }
    }
}
