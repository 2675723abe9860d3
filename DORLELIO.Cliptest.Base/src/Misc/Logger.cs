using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace DORLELIO.Cliptest.Base.Misc
{
    /// <summary>
    /// Logging of all Cliptest programs over NLog: one file per <see cref="LogDestination"/> in the log
    /// path, entries below the minimum level dropped; each entry written is raised as LogMessageAdded.
    /// </summary>
    public static class Logger
    {
        private static readonly LogFactory Factory = new LogFactory();
        private static LogLevels _minLogLevel = LogLevels.Info;
        /// <summary>
        /// The log path defaults to a folder under the temp directory until SetLogPath is called.
        /// </summary>
        private static string _logPath = Path.Combine(Path.GetTempPath(), DataTypes.Constants.ServiceName, "Log");

        // The first name declared for each destination (later names are other versions' names of the same value).
        private static readonly Dictionary<LogDestination, string> Names = typeof(LogDestination).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .GroupBy(f => (LogDestination)f.GetValue(null)).ToDictionary(g => g.Key, g => g.First().Name);

        public static event EventHandler<LogMessageEventArgs> LogMessageAdded;

        /// <summary>
        /// Configuring here means logging works before SetLogLevel or SetLogPath is ever called.
        /// </summary>
        static Logger()
        {
            Configure();
        }

        public static void SetLogLevel(LogLevels level)
        {
            _minLogLevel = level;
            // Configure rebuilds the whole configuration, so a new level or path takes effect only
            // through it.
            Configure();
        }

        public static void SetLogPath(string path)
        {
            // A null or empty path is ignored and the previous path stays.
            if (!string.IsNullOrEmpty(path))
            {
                _logPath = path;
                Configure();
            }
        }

        public static string GetLogPath() => _logPath;

        /// <summary>
        /// Destinations whose logger could not be created from the configuration.
        /// </summary>
        public static IEnumerable<LogDestination> AllLoggersInConfigFile()
        {
            foreach (var destination in Names)
            {
                if (Factory.GetLogger(destination.Value) == null)
                {
                    yield return destination.Key;
                }
            }
        }

        public static void Log(LogLevels logLevel = LogLevels.Error, Exception exception = null, LogDestination logDestination = LogDestination.Default)
            => Write(logLevel, exception?.Message, exception, logDestination);

        public static void Log(LogLevels logLevel, string msg, LogDestination logDestination = LogDestination.Default)
            => Write(logLevel, msg, null, logDestination);

        public static void Log(LogLevels logLevel, string msg, Exception exception, LogDestination logDestination = LogDestination.Default)
            => Write(logLevel, msg, exception, logDestination);

        /// <summary>
        /// msg is a composite format string, so braces in it other than {0} make string.Format
        /// throw.
        /// </summary>
        public static void Log(LogLevels logLevel, string msg, object param1, LogDestination logDestination = LogDestination.Default)
            => Write(logLevel, string.Format(msg, param1), null, logDestination);

        private static void Write(LogLevels level, string message, Exception exception, LogDestination destination)
        {
            // Entries below the minimum level, or at Off and above, are dropped here, so
            // LogMessageAdded is raised only for entries that pass. Levels go to
            // LogLevel.FromOrdinal, so LogLevels must keep NLog's ordinals (Trace 0 to Fatal 5,
            // Off 6).
            if (level < _minLogLevel || level >= LogLevels.Off)
            {
                return;
            }

            // A destination value missing from Names falls back to its ToString text as the logger
            // name.
            Factory.GetLogger(Names.TryGetValue(destination, out var name) ? name : $"{destination}").Log(LogLevel.FromOrdinal((int)level), exception, message);
            // Raised on the calling thread with local time, after NLog has taken the entry.
            LogMessageAdded?.Invoke(null, new LogMessageEventArgs(new LogMessage(DateTime.Now, level, message, exception?.ToString())));
        }

        private static void Configure()
        {
            var config = new LoggingConfiguration(Factory);
            // Each logger name gets its own file. For example, entries for LogDestination.Backend
            // go to Backend.log in the log path.
            var target = new FileTarget("file")
            {
                FileName = Path.Combine(_logPath, "${logger}.log"),
                Layout = "${longdate}|${level:uppercase=true}|${message}${onexception:|${exception:format=tostring}}"
            };
            // The rule covers the minimum level up to Fatal; Write filters again before calling
            // NLog.
            config.AddRule(LogLevel.FromOrdinal((int)_minLogLevel), LogLevel.Fatal, target);
            Factory.Configuration = config;
        }
    }
}
