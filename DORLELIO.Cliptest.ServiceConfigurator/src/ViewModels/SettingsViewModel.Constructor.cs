// Written for the build (missing from the first commit): the constructor that makes the settings pages and commands.
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.ServiceConfigurator;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
    internal partial class SettingsViewModel
    {
        /// <summary>
        /// The commands are wired first and the pages built next. Receivers, address-stamp mappings
        /// and print processor mappings receive their lists from the configuration, while the other
        /// pages start empty. Update(config) runs last, so every page it may touch already exists.
        /// </summary>
        public SettingsViewModel(AppConfigService config)
        {
            SaveChangesCommand = new RelayCommand(SaveChangesExecuted, SaveChangesCanExecute);
            DiscardChangesCommand = new RelayCommand(DiscardChangesExecuted, DiscardChangesCanExecute);
            General = new GeneralSettingsViewModel();
            ProductionServerDatabase = new ProductionServerDatabaseViewModel();
            Receivers = new ReceiversListSettingsViewModel(config.Receivers);
            AddressStampMappings = new AddressStampMappingsViewModel(config.ScannerAddressStampMappings);
            PrintProcessorMappings = new PrintProcessorMappingListViewModel(config.PrintProcessorMappings);
            LicenseInformation = new LicenseInformationViewModel();
            // Both licence handlers are attached before Update, so a licence value set during
            // Update that differs from the current one already raises LicenseChanged here.
            LicenseInformation.SaveChangesRequested += LicenseViewModelSaveChangesRequested;
            LicenseInformation.LicenseChanged += LicenseViewModelLicenseChanged;
            // PurgeSettings is set in the initializer, so the backend page has its purge page
            // before Update fills it.
            BackendConfiguration = new BackendConfigurationViewModel { PurgeSettings = new PurgeSettingsViewModel() };
            EventingConfiguration = new EventingConfigurationViewModel();
            Update(config);
        }
    }
}
