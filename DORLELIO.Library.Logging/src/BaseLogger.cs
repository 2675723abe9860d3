/*
 * Wraps NLog: every Log overload funnels into Write, which builds one LogEventInfo, sends it to
 * the NLog logger named by the destination, and returns a LoggingData record of what was written.
 * The constructor installs a default configuration only when NLog has none, so whichever
 * configuration is set first is the one that stays. LogMessageAdded fires only when
 * OnLogMessageAdded is called; this class never calls it itself.
 */
using System;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace DORLELIO.Library.Logging
{
    /// <summary>
    /// Writes through NLog. Without an NLog.config beside the program, it logs to
    /// Logs\yyyy-MM-dd.log in the program's folder and hands every record to Logger.MethodTargetInput.
    /// </summary>
    public class BaseLogger
    {
        public event EventHandler<LogMessageEventArgs> LogMessageAdded;

        public BaseLogger()
        {
            // Returns early, so a later instance never replaces a configuration that is already
            // present.
            if (LogManager.Configuration != null)
                return;

            LoggingConfiguration config = new LoggingConfiguration();
            FileTarget file = new FileTarget("file")
            {
                FileName = "${basedir}/Logs/${shortdate}.log",
                Layout = "${longdate} ${level:uppercase=true} [${logger}] ${message} ${exception:format=tostring}"
            };
            MethodCallTarget method = new MethodCallTarget("method")
            {
                ClassName = typeof(Logger).AssemblyQualifiedName,
                MethodName = nameof(Logger.MethodTargetInput)
            };
            // The method target passes these values by position, in the same order that
            // LogMessageEventArgs' constructor takes them: timestamp, level, message, exception,
            // callsite, line number, machine name.
            foreach (string layout in new[] { "${longdate}", "${level}", "${message}", "${exception:format=tostring}", "${callsite}", "${callsite-linenumber}", "${machinename}" })
                method.Parameters.Add(new MethodCallParameter(layout));
            // Both targets get every level, so each record is written to the file and also handed
            // to the method target.
            config.AddRuleForAllLevels(file);
            config.AddRuleForAllLevels(method);
            LogManager.Configuration = config;
        }

        public void OnLogMessageAdded(LogMessageEventArgs e)
        {
            LogMessageAdded?.Invoke(this, e);
        }

        public LoggingData Log(LogLevels level, Exception exception, Enum destination = null)
        {
            return Write(level, exception?.Message, exception, null, destination);
        }

        public LoggingData Log(LogLevels level, string message, object param1, Enum destination = null)
        {
            return Write(level, message, null, new[] { param1 }, destination);
        }

        public LoggingData Log(LogLevels level, string message, Enum destination = null)
        {
            return Write(level, message, null, null, destination);
        }

        public LoggingData Log(LogLevels level, string message, Exception exception, Enum destination = null)
        {
            return Write(level, message, exception, null, destination);
        }

        /// <summary>
        /// The destination names the NLog logger ("Default" when null).
        /// </summary>
        private LoggingData Write(LogLevels level, string message, Exception exception, object[] parameters, Enum destination)
        {
            // FromOrdinal relies on LogLevels sharing NLog's ordinals, e.g. Warn = 3 gives
            // LogLevel.Warn; with parameters the message is a format string, e.g. "x={0}" with 5
            // gives FormattedMessage "x=5".
            LogEventInfo info = LogEventInfo.Create(LogLevel.FromOrdinal((int)level), destination?.ToString() ?? "Default", exception, null, message, parameters);
            LogManager.GetLogger(info.LoggerName).Log(info);
            return new LoggingData { Timestamp = info.TimeStamp, Level = level, Message = info.FormattedMessage, Exception = exception, Destination = destination };
        }
    }
}
