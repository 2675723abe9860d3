using System;

namespace DORLELIO.Library.Logging
{
    /// <summary>
    /// One record of the logging framework, as MethodTargetInput hands it on.
    /// </summary>
    public class LogMessage
    {
        public DateTime Timestamp { get; set; }
        public LogLevels LogLevel { get; set; }
        public string Message { get; set; }
        public string Exception { get; set; }
        public string Callsite { get; set; }
        public int CallsiteLineNumber { get; set; }
        public string MachineName { get; set; }
    }

    public class LogMessageEventArgs : EventArgs
    {
        public LogMessage LogMessage { get; set; }

        /// <summary>
        /// Tolerant: unparsable input falls back to UtcNow, level Fatal and line number 0 (NLog's
        /// level names Info/Warn parse as member names).
        /// </summary>
        public LogMessageEventArgs(string timestamp, string logLevel, string message, string exception, string callsite, string callsiteLineNumber, string machineName)
        {
            LogMessage = new LogMessage
            {
                Timestamp = DateTime.TryParse(timestamp, out DateTime time) ? time : DateTime.UtcNow,
                LogLevel = Enum.TryParse(logLevel, true, out LogLevels level) ? level : LogLevels.Fatal,
                Message = message,
                Exception = exception,
                Callsite = callsite,
                CallsiteLineNumber = int.TryParse(callsiteLineNumber, out int number) ? number : 0,
                MachineName = machineName
            };
        }
    }
}
