/*
 * Static front end that routes all logging through one shared BaseLogger, created on first use.
 * MethodTargetInput wraps incoming string fields in event args and raises the logger's
 * message-added notification, while the Log overloads pass their arguments straight through and
 * return the resulting LoggingData.
 */
using System;
using NLog;
namespace DORLELIO.Library.Logging
{
    public static class Logger
    {
        #region Declarations
        private static BaseLogger _instance;
        /// <summary>
        /// Built on first access and then reused, so every member below works against the same
        /// instance.
        /// </summary>
        public static BaseLogger Instance => _instance ?? (_instance = new BaseLogger());
        #endregion

        #region Methods
        public static void MethodTargetInput(
            string timestamp,
            string level,
            string message,
            string exception,
            string callsite,
            string callsiteLineNumber,
            string machineName)
        {
            // Field values arrive already formatted as strings and are forwarded unchanged.
            Instance.OnLogMessageAdded(new LogMessageEventArgs(timestamp, level, message, exception, callsite, callsiteLineNumber, machineName));
        }
        /// <summary>
        /// When destination is omitted, null is passed through to BaseLogger.
        /// </summary>
        public static LoggingData Log(LogLevels level, Exception exception, Enum destination = null)
        {
            return Instance.Log(level, exception, destination);
        }
        public static LoggingData Log(LogLevels level, string message, object param1, Enum destination = null)
        {
            return Instance.Log(level, message, param1, destination);
        }
        public static LoggingData Log(LogLevels level, string message, Enum destination = null)
        {
            return Instance.Log(level, message, destination);
        }
        public static LoggingData Log(LogLevels level, string message, Exception exception, Enum destination = null)
        {
            return Instance.Log(level, message, exception, destination);
        }
        #endregion
    }
}
