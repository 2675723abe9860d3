namespace DORLELIO.Library.BusCommunication.CAN.Logging
{
    using System;

    /// <summary>
    /// This class can be used to log everything from within this library.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Static: every subscriber receives log lines from all instances in the process.
        /// </summary>
        public static event EventHandler<LogMessageEventArgs> LogMessageAdded;

        /// <summary>
        /// Raises the <see cref="LogMessageAdded"/> event.
        /// </summary>
        private static void OnLogMessageAdded(LogMessageEventArgs e)
        {
            // With no subscribers the log line is dropped.
            LogMessageAdded?.Invoke(null, e);
        }

        /// <summary>
        /// Public method for logging the given message with the given <see cref="LogLevels"/> to the <see cref="LogMessageAdded"/> event.
        /// </summary>
        /// <param name="level">The log level.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="exception">An added exception (if any).</param>
        public static void Log(LogLevels level, string message, Exception exception = null)
        {
            // The time is formatted with the current culture and parsed again in LogMessage; this
            // local time is kept if parsing works, otherwise UtcNow is used.
            OnLogMessageAdded(new LogMessageEventArgs($"{DateTime.Now}",
                                                      $"{level}",
                                                      message,
                                                      exception == null ? string.Empty : exception.ToString(),
                                                      string.Empty,
                                                      string.Empty,
                                                      string.Empty));
        }
    }
}
