/*
 * Configures versioned settings storage, hooks the settings library's log callbacks to the
 * application Logger, and loads typed configurations. Load never lets a read failure escape: it
 * logs the error and returns current settings, library defaults, or freshly built defaults.
 */
using System.Runtime.CompilerServices;
using System.Xml.Linq;

using DORLELIO.Library.Settings;
using DORLELIO.Library.Settings.Enums;

using DORLELIO.Cliptest.Base.DataTypes.Enums;
using Logger = DORLELIO.Cliptest.Base.Misc.Logger;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs;

public abstract class AppConfigBase : SettingsBase
{
    #region Public methods

    /// <summary>
    /// Initializes the startup operations for this configuration.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Initialize()
    {
        //Versioned settings support
        UseVersionDirectories = true;
        VersionDirectoriesCount = 5;
        CreateFileIfNotExits = false;

        //Initialize actions
        Logging.LogFatalAction = (message, exception) =>
            Logger.Log(LogLevels.Fatal, message, exception, LogDestination.Default);
        Logging.LogErrorAction = (message, exception) =>
            Logger.Log(LogLevels.Error, message, exception, LogDestination.Default);
        // Fatal and error callbacks pass the exception along, while warn through trace callbacks
        // carry only a message, so they use the Logger overload without an exception.
        Logging.LogWarnAction = message =>
            Logger.Log(LogLevels.Warn, message, LogDestination.Default);
        Logging.LogInfoAction = message =>
            Logger.Log(LogLevels.Info, message, LogDestination.Default);
        Logging.LogDebugAction = message =>
            Logger.Log(LogLevels.Debug, message, LogDestination.Default);
        Logging.LogTraceAction = message =>
            Logger.Log(LogLevels.Trace, message, LogDestination.Default);
    }

    /// <summary>
    /// Loads a <see cref="AppConfigBase"/> from path or defaults.
    /// </summary>
    /// <typeparam name="T">Instance type.</typeparam>
    /// <param name="path">Path.</param>
    /// <param name="xmlPreprocessing">Optional preprocessing for the XML.</param>
    /// <returns>Loaded configuration or defaults.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T Load<T>(string path, Func<XElement, XElement> xmlPreprocessing = null)
        where T : SettingsBase
    {
        try
        {
            // A null preprocessing hook calls the plain Read overload instead of passing null into
            // the hook-taking one.
            SettingsResult<T> result = xmlPreprocessing == null
                ? Read<T>(path)
                : Read<T>(path, xmlPreprocessing);
            Logger.Log(LogLevels.Info, $"Configuration returned code: {result.Result}", LogDestination.Default);

            // A read can report an exception and still return a result, so the exception is logged
            // as an error rather than thrown.
            if (result.Exception != null)
            {
                Logger.Log(LogLevels.Error, result.Exception, LogDestination.Default);
            }

            // Loaded settings win; if CurrentSettings is null the library's DefaultSettings is
            // returned, and if both are null the result is null.
            return result.CurrentSettings ?? result.DefaultSettings;
        }
        catch (Exception exception)
        {
            Logger.Log(LogLevels.Fatal, exception, LogDestination.Default);

            // Reached only when Read throws; a failure building defaults is logged but whatever
            // GetDefaults returned is still handed back.
            T settings = GetDefaults<T>(out Exception defaultsException);

            if (defaultsException != null)
            {
                Logger.Log(LogLevels.Fatal, defaultsException, LogDestination.Default);
            }

            return settings;
        }
    }

    #endregion
}
