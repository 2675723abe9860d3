/*
 * Moves the client's general settings (connection address, window geometry, debug flags, language,
 * autostart and matrix display flags) between these bindable properties and a stored
 * AppConfigClient keyed by LocalSettings.ClientID. LoadSettings copies a loaded config into
 * LocalSettings, the language properties and the static MatrixColumnViewModel flags, then applies
 * the chosen language and thread culture. SaveSettings builds a new config from that same state
 * and writes it. UpdateWindowState rewrites only the window size, position and state in the stored
 * config. All three run only when the same Logger.Log check passes, and they log exceptions
 * instead of rethrowing them; LocalSettings must be set first, because ClientID is read from it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using DORLELIO.Cliptest.Base.DataTypes.Configs.ViewClient;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.Localization;
using DORLELIO.Library.WPF.Localization.Model;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

public partial class GeneralSettingsViewModel : ViewModelBase
{
    #region Config

    private LocalSettingsViewModel _localSettings;
    public LocalSettingsViewModel LocalSettings
    {
        get => _localSettings;
        set
        {
            if (value == _localSettings) return;
            _localSettings = value;
            RaisePropertyChanged(nameof(LocalSettings));
            // Only replacing the whole LocalSettings object raises the shared
            // SettingsViewModel.SettingsChanged flag; edits to properties inside it do not pass
            // through this setter.
            SettingsViewModel.SettingsChanged = true;
        }
    }

    private LogDebugSettingsViewModel _logDebug;
    public LogDebugSettingsViewModel LogDebug
    {
        get => _logDebug;
        set
        {
            if (value == _logDebug) return;
            _logDebug = value;
            RaisePropertyChanged(nameof(LogDebug));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    private bool _defaultValues;

    public bool HasDefaultValues
    {
        get => _defaultValues;
        set
        {
            if (value == _defaultValues) return;
            _defaultValues = value;
            RaisePropertyChanged(nameof(HasDefaultValues));
        }
    }

    #region Language

    private string _langKey;
    public string LanguageKey
    {
        get => _langKey;
        set
        {
            if (value == _langKey) return;
            _langKey = value;
            RaisePropertyChanged(nameof(LanguageKey));
        }
    }

    private ExtendedObservableCollection<Language> _languages;
    public ExtendedObservableCollection<Language> Languages
    {
        get => _languages;
        set
        {
            if (value == _languages) return;
            _languages = value;
            RaisePropertyChanged(nameof(Languages));
        }
    }

    private Language _selectedLanguage;
    public Language SelectedLanguage
    {
        get => _selectedLanguage;
        set
        {
            if (value == _selectedLanguage) return;
            _selectedLanguage = value;
            // Choosing a language also stores its Key, or null when the selection is cleared;
            // setting LanguageKey on its own does not change SelectedLanguage.
            LanguageKey = _selectedLanguage?.Key;
            RaisePropertyChanged(nameof(SelectedLanguage));
        }
    }

    #endregion

    #region Autostart

    private bool _autostart;

    public bool AutostartIsEnabled
    {
        get => _autostart;
        set
        {
            if (value == _autostart) return;
            _autostart = value;
            RaisePropertyChanged(nameof(AutostartIsEnabled));
        }
    }

    #endregion

    #endregion


    #region Load

    public void LoadSettings()
    {
        // The load runs only when this Logger.Log overload returns true for PrintGeneral and
        // ClientSettings; otherwise the method does nothing.
        if (Logger.Log<bool, bool>(DebugLevels.PrintGeneral, false, Debug.DebugOptions.ClientSettings))
        {
            try
            {
                var config = AppConfigClient.Load(LocalSettings.ClientID);

                LocalSettings.Host = new Uri(config.ServiceUri).Host;
                LocalSettings.Port = new Uri(config.ServiceUri).Port;
                LocalSettings.Width = config.Width;
                LocalSettings.Height = config.Height;
                LocalSettings.Top = config.Top;
                LocalSettings.Left = config.Left;

                // A WindowState string that does not parse keeps the current value and does not
                // abort the load.
                if (Enum.TryParse(config.WindowState, out WindowState ws))
                    LocalSettings.WindowState = ws;

                LocalSettings.UseDebugMode = config.UseDebugMode;
                LocalSettings.SignalREnable = config.SignalRIsEnabled;

                // The stored key is set first so the lookup below can match against it; the
                // SelectedLanguage setter then overwrites it with the key of the language actually
                // chosen.
                LanguageKey = config.LanguageKey;
                AutostartIsEnabled = config.AutostartIsEnabled;

                // Falls back to the first entry when no key matches, so a stored key that is no
                // longer available turns into the first language's key. Languages must be filled
                // before loading, or this line throws into the catch.
                SelectedLanguage = Languages.FirstOrDefault(x=>x.Key.Equals(LanguageKey)) ?? Languages.FirstOrDefault();
                if (SelectedLanguage != null)
                {
                    LocalizeManager.Instance.SetLanguage(SelectedLanguage);
                    // An unknown IETF tag throws here, and the catch then skips the LogDebug
                    // update and the matrix flags.
                    CultureSetting(CultureInfo.GetCultureInfoByIetfLanguageTag(SelectedLanguage.Key));
                }

                LogDebug.Update(config.LogDebug);

                // These flags are static on MatrixColumnViewModel, so the loaded values apply to
                // every column at once.
                MatrixColumnViewModel.MatrixLayoutShowLED = config.MatrixLayoutShowLED;
                MatrixColumnViewModel.MatrixLayoutShowDescription = config.MatrixLayoutShowDescription;
                Logger.Log(LogLevels.Debug, "Client.Load");
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
        }
    }

    /// <summary>
    /// Sets both the formatting culture and the UI culture, but only on the calling thread.
    /// </summary>
    private static void CultureSetting(CultureInfo cultureInfo)
    {
        if (cultureInfo == null)
        {
            Logger.Log(LogLevels.Error, "CultureSetting cultureInfo is null.");
            return;
        }

        try
        {
            // A failure here is logged at Error level and is not passed on to the caller.
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
        }
        catch (Exception exception)
        {
            Logger.Log(LogLevels.Error, exception);
        }
    }

    #endregion

    #region Save
    public void SaveSettings()
    {
        if (Logger.Log<bool, bool>(DebugLevels.PrintGeneral, false, Debug.DebugOptions.ClientSettings))
        {
            try
            {
                // A fresh config is built rather than loaded, so any field not assigned here or in
                // the LogDebug step below keeps whatever value a new AppConfigClient holds.
                var config = new AppConfigClient
                {
                    ServiceUri = Helper.GetHttpUri(LocalSettings.Host, LocalSettings.Port),
                    Width = LocalSettings.Width,
                    Height = LocalSettings.Height,
                    Top = LocalSettings.Top,
                    Left = LocalSettings.Left,
                    WindowState = LocalSettings.WindowState.ToString(),
                    UseDebugMode = LocalSettings.UseDebugMode,
                    SignalRIsEnabled = LocalSettings.SignalREnable,
                    LanguageKey = LanguageKey,
                    AutostartIsEnabled = AutostartIsEnabled,
                    MatrixLayoutShowLED = MatrixColumnViewModel.MatrixLayoutShowLED,
                    MatrixLayoutShowDescription = MatrixColumnViewModel.MatrixLayoutShowDescription,
                };

                // SetLanguage is called even when no language is selected; the thread culture
                // changes only when one is.
                LocalizeManager.Instance.SetLanguage(SelectedLanguage);
                if (SelectedLanguage != null)
                {
                    CultureSetting(CultureInfo.GetCultureInfoByIetfLanguageTag(SelectedLanguage.Key));
                }

                Logger.Log(LogLevels.Debug, "Client.Language");
                config.LogDebug = LogDebug.Save();

                Logger.Log(LogLevels.Debug, "Client.Save");
                // The write happens only after every earlier step has succeeded, so an exception
                // above leaves the stored file untouched.
                config.Save(LocalSettings.ClientID);

                Logger.Log(LogLevels.Debug, "Client.SaveAll");
                // While subscribed, Communication keeps its current address, and the newly saved
                // one is not pushed to it.
                if (!Communication.IsSubscribed)
                {
                    Communication.ServiceUri = config.ServiceUri;
                }

                SaveDirectory();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }

            // Sits outside the try, so it is logged even when saving failed.
            Logger.Log(LogLevels.Debug, "Client.Save.Finished");
        }
    }

    private void SaveDirectory()
    {
        try
        {
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Fatal, "SaveDirectory failed", ex);
        }
    }

    #endregion

    #region WindowState

    public void UpdateWindowState()
    {
        if (!Logger.Log<bool, bool>(DebugLevels.PrintGeneral, false, Debug.DebugOptions.ClientSettings)) return;
        try
        {
            // Starts from the stored config, so every setting other than geometry and window state
            // stays as it is on disk, not as it is currently edited here.
            var config = AppConfigClient.Load(LocalSettings.ClientID);
            config.Width = LocalSettings.Width;
            config.Height = LocalSettings.Height;
            config.Top = LocalSettings.Top;
            config.Left = LocalSettings.Left;

            config.WindowState = LocalSettings.WindowState.ToString();
            config.Save(LocalSettings.ClientID);
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Fatal, ex);
        }
    }

    #endregion

}
