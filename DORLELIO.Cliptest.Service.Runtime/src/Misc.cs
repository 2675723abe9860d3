using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Service.Runtime;

/// <summary>
/// Applies the logging part of the service configuration to the Logger.
/// </summary>
public static partial class LoggerManager
{
    public static bool SetGlobalLoggerConfiguration(AppConfigService config, out string error)
    {
        try
        {
            if (config?.LogDebug != null)
            {
                Logger.SetLogLevel(config.LogDebug.MinLogLevel);
                if (!string.IsNullOrEmpty(config.LogDebug.LogPath))
                    Logger.SetLogPath(config.LogDebug.LogPath);
            }
            error = string.Empty;
            return true;
        }
        catch (Exception ex)
        {
            error = ex.Message;
            return false;
        }
    }
}

/// <summary>
/// Test APIs opened for clients; this build opens none, so there is nothing to close.
/// </summary>
public static partial class BasicApiManager
{
    public static void CloseAllTestApis()
    {
    }
}

public enum LanguageKeys
{
    ERROR_COULD_NOT_LOAD_COMPONENT1,
    WAITING_FOR_CONFIGURATION,
}

/// <summary>
/// Texts of the service. Numbered texts are hidden strings of the protected build: a placeholder.
/// </summary>
public static partial class LanguageHelper
{
    public static string GetString(LanguageKeys key) => key switch
    {
        LanguageKeys.ERROR_COULD_NOT_LOAD_COMPONENT1 => "Could not load component: ",
        LanguageKeys.WAITING_FOR_CONFIGURATION => "Waiting for configuration",
        _ => key.ToString(),
    };

    public static string GetString(int index) => $"HiddenString#{index}";
}

/// <summary>
/// Licence gates of the protected build, by index: none is passed.
/// </summary>
public static partial class LicenseHelper
{
    public static bool IsClipTestLicensed(int index) => false;
}

/// <summary>
/// Folder and file name of the service's settings.
/// </summary>
public static partial class Folders
{
    public const string AppConfigServiceFileName = Constants.AppConfigServiceFilename;

    public static string GetAppFolderPath() => Path.GetDirectoryName(AppConfigService.FilePath);
}

/// <summary>
/// Runs a task every delay until durationToStop has passed or Stop is called.
/// </summary>
public partial class TimerTask
{
    private readonly TimeSpan _delay;
    private readonly Action _task;
    private readonly TimeSpan _durationToStop;
    private System.Threading.Timer _timer;
    private DateTime _stopAt;

    public TimerTask(TimeSpan delay, Action task, TimeSpan durationToStop)
    {
        _delay = delay;
        _task = task;
        _durationToStop = durationToStop;
    }

    public void Start()
    {
        _stopAt = DateTime.UtcNow + _durationToStop;
        _timer ??= new System.Threading.Timer(_ =>
        {
            if (DateTime.UtcNow >= _stopAt)
            {
                Stop();
                return;
            }
            _task();
        }, null, _delay, _delay);
    }

    public void Stop()
    {
        _timer?.Dispose();
        _timer = null;
    }
}
