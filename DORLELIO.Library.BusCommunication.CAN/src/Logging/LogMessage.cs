namespace DORLELIO.Library.BusCommunication.CAN.Logging
{
    using System;

    /// <summary>
    /// This class holds an log message for the LogFiles.
    /// </summary>
    public class LogMessage
    {
        /// <summary>
        /// Gets or sets the timestamp of the log message.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="LogLevels"/> of the log message.
        /// </summary>
        public LogLevels LogLevel { get; set; }

        /// <summary>
        /// Gets or sets the string content of the log message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets any exception text that occurred.
        /// </summary>
        public string Exception { get; set; }

        /// <summary>
        /// Gets or sets any callsite information available.
        /// </summary>
        public string Callsite { get; set; }

        /// <summary>
        /// Gets or sets any callsite line number information available.
        /// </summary>
        public int CallsiteLineNumber { get; set; }

        /// <summary>
        /// Gets or sets the name of the machine this message came from.
        /// </summary>
        public string MachineName { get; set; }

        /// <summary>
        /// Tolerant constructor: unparsable input falls back to UtcNow, level Fatal and line number
        /// 0 instead of throwing.
        /// </summary>
        public LogMessage(string timestamp, string logLevel, string message, string exception, string callsite, string callsiteLineNumber, string machineName)
        {
            this.Timestamp = DateTime.TryParse(timestamp, out DateTime result) == true ? result : DateTime.UtcNow;
            // Parsing is by enum member name and is case-sensitive, so "Info" parses but
            // "information" falls back to Fatal.
            this.LogLevel = Enum.TryParse(logLevel, out LogLevels level) == true ? level : LogLevels.Fatal;
            this.Message = message;
            this.Exception = exception;
            this.Callsite = callsite;
            this.CallsiteLineNumber = int.TryParse(callsiteLineNumber, out int number) == true ? number : 0;
            this.MachineName = machineName;
        }

        /// <summary>
        /// Typed constructor; the text fields not given are set to empty strings, not null.
        /// </summary>
        public LogMessage(DateTime timestamp, LogLevels logLevel, string message, string exception)
        {
            this.Timestamp = timestamp;
            this.LogLevel = logLevel;
            this.Message = message;
            this.Exception = exception;
            this.Callsite = string.Empty;
            this.CallsiteLineNumber = 0;
            this.MachineName = string.Empty;
        }
    }
}
