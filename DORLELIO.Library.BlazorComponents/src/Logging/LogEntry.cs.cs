/*
 * Holds one log record. It is built either from all-text fields, each parsed with a fallback
 * value, or from already typed values, in which case the callsite and machine name are left empty.
 */
using System;

namespace DORLELIO.Library.BlazorComponents.Logging
{
    public class LogEntry
    {
        public DateTime Timestamp { get; set; }
        public Microsoft.Extensions.Logging.LogLevel LogLevel { get; set; }
        public string Message { get; set; }
        public string Exception { get; set; }
        public string Callsite { get; set; }
        public int CallsiteLineNumber { get; set; }
        public string MachineName { get; set; }

        /// <summary>
        /// Never throws on bad text, because each parsed field falls back to a default value
        /// instead.
        /// </summary>
        public LogEntry(string timestamp, string logLevel, string message,
                         string exception, string callsite, string callsiteLineNumber, string machineName)
        {
            // Unparsable text becomes the current UTC time, so the entry then carries the time it
            // was constructed.
            Timestamp = DateTime.TryParse(timestamp, out var ts) ? ts : DateTime.UtcNow;
            // Unknown level text falls back to Critical. For example, "Warn" fails to parse and
            // ends up Critical. Numeric text parses too, so "3" becomes Warning.
            LogLevel = Enum.TryParse(logLevel, out Microsoft.Extensions.Logging.LogLevel level) ? level : Microsoft.Extensions.Logging.LogLevel.Critical;
            Message = message;
            Exception = exception;
            Callsite = callsite;
            // Missing or non-numeric text becomes 0.
            CallsiteLineNumber = int.TryParse(callsiteLineNumber, out var line) ? line : 0;
            MachineName = machineName;
        }

        public LogEntry(DateTime timestamp, Microsoft.Extensions.Logging.LogLevel logLevel, string message,
                         string exception)
        {
            Timestamp = timestamp;
            LogLevel = logLevel;
            Message = message;
            Exception = exception;
            Callsite = string.Empty;
            CallsiteLineNumber = 0;
            MachineName = string.Empty;
        }
    }
}
