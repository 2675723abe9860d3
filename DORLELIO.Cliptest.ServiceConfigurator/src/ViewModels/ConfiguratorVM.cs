// Written for the build (missing from the first commit): the configurator's main view model (MainWindow's DataContext) and the
// constructor of its own settings page. It loads the service configuration (AppConfigService, the file the service reads), shows
// the password gate first when the configurator's settings ask for it, and saves or discards the edited configuration.
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Configs.ServiceConfigurator;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Service.GUI.ViewModels;
using DORLELIO.Cliptest.ServiceConfigurator;

namespace DORLELIO.Cliptest.Service.GUI
{
    internal class ConfiguratorVM : PageViewModelBase
    {
        private object _currentPage;
        private bool _popupIsShown;

        public AppConfigServiceConfigurator ConfiguratorConfig { get; }
        public AuthorizationPageViewModel Authorization { get; }
        public SettingsViewModel Settings { get; private set; }
        public ConfiguratorSettingsViewModel ConfiguratorSettings { get; }
        public string ConfigFilePath => AppConfigService.FilePath;
        public object CurrentPage { get => _currentPage; set { _currentPage = value; RaisePropertyChanged(); } }
        public bool PopupIsShown { get => _popupIsShown; set { _popupIsShown = value; RaisePropertyChanged(); } }

        /// <summary>
        /// The parameterless constructor loads the configurator's own settings through
        /// AppConfigServiceConfigurator.Load and hands them to the other constructor, so the window
        /// can create this view model without arguments.
        /// </summary>
        public ConfiguratorVM() : this(AppConfigServiceConfigurator.Load()) { }

        public ConfiguratorVM(AppConfigServiceConfigurator configuratorConfig)
        {
            ConfiguratorConfig = configuratorConfig;
            // ConfiguratorSettings is built in both branches, so it exists even while the
            // authorization page is the current page.
            ConfiguratorSettings = new ConfiguratorSettingsViewModel(configuratorConfig);
            // With authorization enabled, the service configuration is not read here: Settings
            // stays null until the authorization page raises LoadFileRequested, and each raise
            // reloads it.
            if (configuratorConfig.EnableAuthorization)
            {
                Authorization = new AuthorizationPageViewModel(configuratorConfig.Password);
                Authorization.LoadFileRequested += (s, e) => LoadConfiguration();
                CurrentPage = Authorization;
            }
            else
            {
                LoadConfiguration();
            }
        }

        /// <summary>
        /// The previous SettingsViewModel is disposed before the new one replaces it, so repeated
        /// loads leave only the newest instance with the handlers attached below.
        /// </summary>
        public void LoadConfiguration()
        {
            Settings?.Dispose();
            Settings = new SettingsViewModel(AppConfigService.Load());
            Settings.SaveChangesRequested += (s, e) => SaveConfiguration();
            // Discard reads the file again and feeds it into the existing Settings through Update
            // instead of building a new instance, so the save and discard handlers stay attached.
            Settings.DiscardChangesRequested += (s, e) => Settings.Update(AppConfigService.Load());
            // SettingsChanged is static and shared by every SettingsViewModel; it is cleared after
            // the new instance is built, so a fresh load starts with no pending changes.
            SettingsViewModel.SettingsChanged = false;
            // Settings has a private setter without notification, so the change is raised here by
            // hand.
            RaisePropertyChanged(nameof(Settings));
            CurrentPage = Settings;
        }

        public void SaveConfiguration()
        {
            // Settings.Save() builds the service configuration from the pages, and its own Save
            // writes it; the change flag is cleared only after that write returns, so a write that
            // throws leaves it set.
            Settings.Save().Save();
            SettingsViewModel.SettingsChanged = false;
        }

        protected override void Dispose(bool disposing)
        {
            // Settings is disposed only on the first explicit dispose, while the base call runs
            // every time.
            if (!_disposed && disposing)
                Settings?.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
    public partial class ConfiguratorSettingsViewModel
    {
        /// <summary>
        /// Copies each configurator setting into the page's properties, keeps the configuration
        /// object itself, and wires up the five commands with their can-execute checks.
        /// </summary>
        public ConfiguratorSettingsViewModel(AppConfigServiceConfigurator config)
        {
            appConfigServiceConfigurator = config;
            Host = config.Host;
            Port = config.Port;
            EnableServiceNotification = config.EnableServiceNotification;
            EnableAuthorization = config.EnableAuthorization;
            Password = config.Password;
            TestConnectionCommand = new RelayCommand(ExecuteTestConnectionCommand, CanExecuteTestConnectionCommand);
            DiscoverCommand = new RelayCommand(ExecuteDiscoverCommand, CanExecuteDiscoverCommand);
            SaveChangesCommand = new RelayCommand(ExecuteSaveChangesCommand, CanExecuteSaveChangesCommand);
            DiscardChangesCommand = new RelayCommand(ExecuteDiscardChangesCommand, CanExecuteDiscardChangesCommand);
            ChangePasswordCommand = new RelayCommand(ExecuteChangePasswordCommand, CanExecuteChangePasswordCommand);
        }
    }
}
