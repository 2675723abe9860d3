namespace DORLELIO.Licensing.Core
{
    /// <summary>
    /// Licensing's log calls, passed to the settings library's log hooks (DORLELIO.Library.Settings.Logging)
    /// that the host program sets.
    /// </summary>
    public static class Logging
    {
        public static void LogTrace(string message) => DORLELIO.Library.Settings.Logging.LogTrace(message);
        public static void LogDebug(string message) => DORLELIO.Library.Settings.Logging.LogDebug(message);
        public static void LogInfo(string message) => DORLELIO.Library.Settings.Logging.LogInfo(message);
        public static void LogWarn(string message) => DORLELIO.Library.Settings.Logging.LogWarn(message);
        public static void LogError(string message, System.Exception exception) => DORLELIO.Library.Settings.Logging.LogError(message, exception);
    }
}
