/*
 * Appends timestamped lines to a log file named for the current day inside a settable folder, and
 * drops lines below a settable minimum level. SetLogPath and SetLogLevel change the static state
 * that every later Log call reads. Writes share one lock, and a failed write goes to standard
 * error instead of throwing to the caller.
 */
using System;
using System.IO;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;

namespace DORLELIO.PrintProcessor.Base.Misc
{
    /// <summary>Writes log lines at or above the set level into a file per day in the log folder.</summary>
    public static class Logger
    {
        private static readonly object LockObject = new object();
        private static string _logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
        private static LogLevels _logLevel = LogLevels.Info;

        public static void SetLogPath(string logPath)
        {
            // A null or empty path is ignored, and the previous folder stays.
            if (!string.IsNullOrEmpty(logPath))
                _logPath = logPath;
        }

        public static void SetLogLevel(LogLevels logLevel)
        {
            _logLevel = logLevel;
        }

        public static string GetLogPath()
        {
            return Path.Combine(_logPath, $"DORLELIO.PrintProcessor.{DateTime.Now:yyyy-MM-dd}.log");
        }

        public static void Log(LogLevels level, Exception exception)
        {
            Log(level, exception?.Message, exception);
        }

        public static void Log(LogLevels level, string message, Exception exception = null)
        {
            // Levels compare by enum value, so a level below the set one returns here before any
            // text is built.
            if (level < _logLevel)
                return;
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{(exception == null ? "" : Environment.NewLine + exception)}";
            try
            {
                lock (LockObject)
                {
                    Directory.CreateDirectory(_logPath);
                    // The date in the file name is taken at each write, so lines written after
                    // midnight go into the next day's file.
                    File.AppendAllText(GetLogPath(), line + Environment.NewLine);
                }
            }
            catch (Exception e)
            {
                // The failed line and the reason for the failure are both kept on standard error;
                // the exception goes no further.
                Console.Error.WriteLine(line + Environment.NewLine + e.Message);
            }
        }
    }
}
