/*
 * Loads printer and test-mode components, brings the processor up from stored settings, and
 * re-applies configuration at runtime. Init loads the settings, applies the logger configuration,
 * and then hands the config to the Init overload. ApplyNewSettings refuses to run while tests are
 * running. Otherwise it takes a new or reloaded config and pushes it in a fixed order to the
 * logger, the components, the purge manager, the receivers, the scanners, the license holder and
 * the event manager. Failures are reported through the out error string or a ResultMessage rather
 * than thrown.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Interfaces;

namespace DORLELIO.Cliptest.Service.Runtime;

/// <summary>
/// Processor.
/// </summary>
public partial class Processor : IDisposable
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private IEnumerable<IPrinter> LoadPrinters()
    {
        var loader = new PrinterLoader();
        // If the import fails, a warning with the loader's error is logged and an empty list is
        // returned, so callers can always enumerate the result.
        if (!loader.DoImport(out var error))
        {
            Logger.Log(LogLevels.Warn, LanguageHelper.GetString(LanguageKeys.ERROR_COULD_NOT_LOAD_COMPONENT1) + error);
            return new List<IPrinter>();
        }

        return loader.GetAllComponents();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    private IEnumerable<ITestMode> LoadTestModes()
    {
        var loader = new TestModesLoader();
        // This works the same way as LoadPrinters: a failed import yields an empty test-mode list
        // plus a warning, not an exception.
        if (!loader.DoImport(out var error))
        {
            Logger.Log(LogLevels.Warn, LanguageHelper.GetString(LanguageKeys.ERROR_COULD_NOT_LOAD_COMPONENT1) + error);
            return new List<ITestMode>();
        }

        return loader.GetAllComponents();
    }
    
    /// <summary>
    /// Initialize.
    /// </summary>
    /// <param name="error">Error.</param>
    /// <returns>Success.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Init(out string error)
    {
        try
        {
            // A settings load failure leaves the processor uninitialized. The LoadSettings error
            // is replaced by the waiting-for-configuration text, which is also stored in
            // _notInitializedMessage.
            if (!LoadSettings(out var appConfig, out error))
            {
                InitComplete = false;
                _notInitializedMessage = LanguageHelper.GetString(LanguageKeys.WAITING_FOR_CONFIGURATION);
                error = LanguageHelper.GetString(LanguageKeys.WAITING_FOR_CONFIGURATION);
                Logger.Log(LogLevels.Fatal, LanguageHelper.GetString(LanguageKeys.WAITING_FOR_CONFIGURATION));
                return false;
            }

            // Logging is configured before the Init overload runs, so that its messages already
            // use the loaded logger settings.
            if (!LoggerManager.SetGlobalLoggerConfiguration(appConfig, out error))
            {
                var str = "Could not apply the logger configuration: " + error;
                InitComplete = false;
                _notInitializedMessage = str;
                error = str;
                Logger.Log(LogLevels.Fatal, str);
                return false;
            }

            return Init(appConfig, out error);
        }
        catch (Exception ex)
        {
            // Any exception here becomes the full exception text in error and a false result, so
            // the caller receives no throw.
            error = ex.ToString();
            Logger.Log(LogLevels.Fatal, ex);
            return false;
        }
    }
    
    /// <summary>
    /// Refresh licensing.
    /// </summary>
    /// <param name="licInfo">License info.</param>
    /// <returns>Result.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResultMessage RefreshLicense(string licInfo)
    {
        EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN?.UpdateLicenseFromSettings(licInfo);
        // The license info is updated first, then Refresh is called with a five-second span. The
        // method reports Success whatever these calls do.
        EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.Refresh(TimeSpan.FromSeconds(5.0));
        return new ResultMessage(ResultCode.Success);
    }
    
    /// <summary>
    /// Get board usage info.
    /// </summary>
    /// <returns>Board usage info.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerable<BoardUsageInfo> GetBoardUsageInfo()
    {
        // ToList copies the current values into a new list, so later additions or removals in
        // _boardUsage do not change the returned collection.
        return _boardUsage.Values.ToList();
    }
    
    /// <summary>
    /// Apply new settings.
    /// </summary>
    /// <param name="appConfig">App config.</param>
    /// <param name="ignoreLoggerSettings">Ignore logger settings.</param>
    /// <returns>Result.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResultMessage ApplyNewSettings(AppConfigService? appConfig, bool ignoreLoggerSettings = false)
    {
        var resultMessage = new ResultMessage(ResultCode.Success);
        try
        {
            // Reconfiguring is refused while any test is running. For example, with two tests
            // active the method returns Error with a message that ends in "2.".
            var num1 = _testProcessor.CountRunningTests();
            if (num1 > 0)
            {
                var str = $"[ConfigService] Configuration message was not processed because there are running tests: {num1}.";
                Logger.Log(LogLevels.Warn, str);
                resultMessage.Code = ResultCode.Error;
                resultMessage.Message = str;
                return resultMessage;
            }

            if (appConfig == null)
            {
                // A null config means the stored settings are reloaded from storage. The reloaded
                // config replaces _appConfig without being saved again.
                if (!LoadSettings(out var loadedConfig, out var loadError))
                {
                    var str4 = "[ConfigService] Could not load the settings: " + loadError;
                    Logger.Log(LogLevels.Error, str4);
                    resultMessage.Code = ResultCode.Error;
                    resultMessage.Message = str4;
                    return resultMessage;
                }

                _appConfig = loadedConfig;
            }
            else
            {
                // The ports and the client-interface flag are compared before _appConfig is
                // overwritten. After the assignment the old values would be lost.
                var flag1 = _appConfig.WcfTcpPort != appConfig.WcfTcpPort ||
                            _appConfig.ClientInterfacePort != appConfig.ClientInterfacePort ||
                            _appConfig.DisableClientInterface != appConfig.DisableClientInterface;

                _appConfig = appConfig;
                // A supplied config is persisted before it is applied. OnBasicConfigurationChanged
                // then fires only if one of the three compared values differs.
                _appConfig.Save();
                if (flag1)
                {
                    OnBasicConfigurationChanged();
                }
            }

            string str1;
            // When ignoreLoggerSettings is true, the logger call is skipped entirely, and str1 is
            // never read.
            if (!ignoreLoggerSettings && !LoggerManager.SetGlobalLoggerConfiguration(_appConfig,
                    out str1))
            {
                var str3 = $"{LanguageHelper.GetString(28802)}{str1}";
                Logger.Log(LogLevels.Error, str3);
                resultMessage.Code = ResultCode.Error;
                resultMessage.Message = str3;
                return resultMessage;
            }

            // The components come first: a purge at start runs against the configured backend.
            RefreshComponents();

            // Background tasks are suspended around the purge settings update.
            // ResumeBackgroundTasks receives the earlier state, so it can restore that state.
            var wasActive = SuspendBackgroundTasks();
            _purgeManager.UpdateSettings(_appConfig.PurgeSettings);
            ResumeBackgroundTasks(wasActive);
            _receiverProcessor?.UpdateSettings(_appConfig.Receivers);
            var scannerProcessor = _scannerProcessor;
            if (scannerProcessor != null)
            {
                scannerProcessor.UpdateSettings(_appConfig.Scanners, _appConfig.ScannerMessageConfiguration);
            }

            // The license is updated from the new config before the eventing check. The event
            // manager therefore receives settings only if the refreshed license reports eventing.
            EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN?.UpdateLicenseFromSettings(_appConfig.License);
            if (EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN != null && EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsEventingLicensed)
            {
                _eventManager?.UpdateSettings(_appConfig.FeatureProviderConfigurations, _appConfig.EventActionLinkConfigurations);
            }

            // Open test APIs are closed after every successful apply.
            BasicApiManager.CloseAllTestApis();
            // The flag makes sure ApplicationStartupFinished is raised at most once per instance,
            // on the first apply that gets this far.
            if (!_startupFinishedSent)
            {
                _startupFinishedSent = true;
                _eventManager?.ApplicationStartupFinished();
            }

            Logger.Log(LogLevels.Debug, "[ConfigService] All settings are updated.");
            return resultMessage;
        }
        catch (Exception ex)
        {
            // Any exception is logged as fatal and returned as an Error result carrying the full
            // exception text.
            Logger.Log(LogLevels.Fatal, ex);
            resultMessage.Code = ResultCode.Error;
            resultMessage.Message = ex.ToString();
            return resultMessage;
        }
    }
    
}
