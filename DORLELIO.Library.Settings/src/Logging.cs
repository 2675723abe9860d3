namespace DORLELIO.Library.Settings;

/// <summary>
/// Provides methods for logging.
/// Assign the delegate methods matching your logging provider to these functions.
/// </summary>
public static class Logging
{
    /// <summary>
    /// Gets or sets the delegate for <see cref="LogTrace(string)"/>.
    /// </summary>
    public static Action<string>? LogTraceAction { get; set; }

    /// <summary>
    /// Trace log to trace a message
    /// </summary>
    /// <param name="message">Message to trace</param>
    public static void LogTrace(string message)
    {
        // If no delegate is assigned, the message is dropped without error. The delegate is read
        // once, so clearing it from another thread between the check and the call does not throw.
        LogTraceAction?.Invoke(message);
    }

    /// <summary>
    /// Gets or sets the delegate for <see cref="LogDebug(string)"/>.
    /// </summary>
    public static Action<string>? LogDebugAction { get; set; }

    /// <summary>
    /// Debug log to trace a message
    /// </summary>
    /// <param name="message">Message to write as debug log</param>
    public static void LogDebug(string message)
    {
        LogDebugAction?.Invoke(message);
    }

    /// <summary>
    /// Gets or sets the delegate for <see cref="LogInfo(string)"/>.
    /// </summary>
    public static Action<string>? LogInfoAction { get; set; }

    /// <summary>
    /// Info log with an info message
    /// </summary>
    /// <param name="message">Message to write as info log</param>
    public static void LogInfo(string message)
    {
        // Each level is a no-op until its own delegate is set. Assigning one level routes nothing
        // else.
        LogInfoAction?.Invoke(message);
    }

    /// <summary>
    /// Gets or sets the delegate for <see cref="LogWarn(string)"/>.
    /// </summary>
    public static Action<string>? LogWarnAction { get; set; }

    /// <summary>
    /// Warning log with a warning message
    /// </summary>
    /// <param name="message">Message to write as warning</param>
    public static void LogWarn(string message)
    {
        LogWarnAction?.Invoke(message);
    }

    /// <summary>
    /// Gets or sets the delegate for <see cref="LogError(string, System.Exception)"/>.
    /// </summary>
    public static Action<string, System.Exception>? LogErrorAction { get; set; }

    /// <summary>
    /// Error log with a message and exception
    /// </summary>
    /// <param name="message">Message to write as error</param>
    /// <param name="exception">Exceptio to log with stracktrace</param>
    public static void LogError(string message, System.Exception exception)
    {
        // The exception is handed through as given. Nothing here checks it for null, so the
        // assigned delegate has to cope with that.
        LogErrorAction?.Invoke(message, exception);
    }

    /// <summary>
    /// Gets or sets the delegate for <see cref="LogFatal(string, System.Exception)"/>.
    /// </summary>
    public static Action<string, System.Exception>? LogFatalAction { get; set; }

    /// <summary>
    /// Fatal log
    /// </summary>
    /// <param name="message">Message to write with fatal erro</param>
    /// <param name="exception">Exception to log with stacktrace</param>
    public static void LogFatal(string message, System.Exception exception)
    {
        // Fatal has its own delegate. Assigning only LogErrorAction does not send fatal messages
        // anywhere.
        LogFatalAction?.Invoke(message, exception);
    }
}
