using System;
using System.ComponentModel;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Service.GUI.Properties;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
    internal partial class SettingsViewModel : PageViewModelBase
    {
        private ProductionServerDatabaseViewModel productionServerDatabase;

        public ProductionServerDatabaseViewModel ProductionServerDatabase
        {
            get => productionServerDatabase;
            set
            {
                // Reference comparison: assigning the same instance raises no change notification.
                // The other setters follow the same rule.
                if (value == productionServerDatabase) return;
                productionServerDatabase = value;
                RaisePropertyChanged("productionServerDatabase");
            }
        }

        private ReceiversListSettingsViewModel receivers;

        public ReceiversListSettingsViewModel Receivers
        {
            get { return receivers; }
            set
            {
                if (value == receivers) return;
                receivers = value;
                RaisePropertyChanged();
            }
        }

        private IAddessStampMapping addressStampMappings;

        public IAddessStampMapping AddressStampMappings
        {
            get { return addressStampMappings; }
            set
            {
                if (value == addressStampMappings) return;
                addressStampMappings = value;
                RaisePropertyChanged("addressStampMappings");
            }
        }
        private GeneralSettingsViewModel general;

        public GeneralSettingsViewModel General
        {
            get { return general; }
            set
            {
                if(value == general) return;
                general = value;
                RaisePropertyChanged();
            }
        }

        private PrintProcessorMappingListViewModel printMappings;

        public PrintProcessorMappingListViewModel PrintProcessorMappings
        {
            get { return printMappings; }
            set
            {
                if (value == printMappings) return;
                printMappings = value;
                RaisePropertyChanged();
            }
        }



        private LicenseInformationViewModel licenseInformation;

        public LicenseInformationViewModel LicenseInformation
        {
            get { return licenseInformation; }
            set
            {
                if (value != licenseInformation)
                {
                    licenseInformation = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool unsavedChanges;

        public bool UnsavedChanges
        {
            get => unsavedChanges;
            set
            {
                if(value == unsavedChanges) return;
                unsavedChanges = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Static, so the flag is shared by every instance and survives the view model; its event
        /// is raised with a null sender.
        /// </summary>
        private static bool settingsChanged;

        public static bool SettingsChanged
        {
            get => settingsChanged;
            set
            {
                if(value == settingsChanged) return;
                settingsChanged = value;
                // Raised only when the value flips, so setting true twice notifies once.
                OnSettingsPropertyChanged();
            }
        }

        private string plainPassword;

        public string PlainPassword
        {
            get { return plainPassword; }
            set
            {
                if(value == plainPassword) return;
                plainPassword = value;
                RaisePropertyChanged();
            }
        }

        private BackendConfigurationViewModel backendConfiguration;

        public BackendConfigurationViewModel BackendConfiguration
        {
            get { return backendConfiguration; }
            set
            {
                if (value == backendConfiguration) return;
                backendConfiguration = value;
                RaisePropertyChanged();
            }
        }

        private EventingConfigurationViewModel eventingConfiguration;

        public EventingConfigurationViewModel EventingConfiguration
        {
            get => eventingConfiguration;
            set
            {
                if (value == eventingConfiguration) return;
                eventingConfiguration = value;
                RaisePropertyChanged();
            }
        }

        private ICommand saveChanges;

        public ICommand SaveChangesCommand { get => saveChanges; private set => saveChanges = value; }
        private async void SaveChangesExecuted(object obj)
        {
            // The handler runs only when the dialog is confirmed; cancelling leaves receivers and
            // settings untouched.
            DialogManager.ShowDialog(new ConfirmDialogViewModel
            {
                Title = Resources.SettingsSaveChangesTitle,
                Message = Resources.SettingsSaveChangesMessage,
                CancelButtonEnabled = true
            },
                MainWindow,
                clickHandler: (s) =>
                {
                    // Receivers are stopped before the save handlers run, so they are not running
                    // while the new configuration is applied.
                    Receivers?.StopReceivers();
                    SaveChangesRequested?.Invoke(this, EventArgs.Empty);
                });
        }
        private bool SaveChangesCanExecute(object obj)
        {
            // Always enabled; confirmation is handled by the dialog instead.
            return true;
        }
        private ICommand discardChanges;

        public ICommand DiscardChangesCommand { get => discardChanges; private set => discardChanges = value; }
        private async void DiscardChangesExecuted(object obj)
        {
            DialogManager.ShowDialog(new ConfirmDialogViewModel
            {
                Title = Resources.SettingsDiscardChangesTitle,
                Message = Resources.SettingsDiscardChangesMessage,
                CancelButtonEnabled = true
            },
                MainWindow,
                clickHandler: (s) =>
                {
                    // Same order as saving: stop receivers first, then let listeners reload.
                    Receivers.StopReceivers();
                    DiscardChangesRequested?.Invoke(this, EventArgs.Empty);
                });
        }

        private bool DiscardChangesCanExecute(object obj)
        {
            // Always enabled, like saving.
            return true;
        }

        public event EventHandler SaveChangesRequested;

        /// <summary>
        /// Lets derived classes raise the event without the confirmation dialog.
        /// </summary>
        protected void OnSaveChangesRequested()
        {
            SaveChangesRequested?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler DiscardChangesRequested;

        protected void OnDiscardChangesRequested()
        {
            DiscardChangesRequested?.Invoke(this, EventArgs.Empty);
        }

        public static event EventHandler SettingsPropertyChanged;

        private static void OnSettingsPropertyChanged()
        {
            SettingsPropertyChanged?.Invoke(null, EventArgs.Empty);
        }

        public event EventHandler LicenseInformationChanged;

        private void OnLicenseInformationChanged()
        {
            // The eventing flag is synced before listeners are told, so they read the updated
            // value.
            EventingConfiguration.IsEventingLicensed = LicenseInformation.IsEventingLicensed;
            LicenseInformationChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The configuration last handed to Update: Save writes into it, so the keys that these
        /// pages do not edit keep their loaded values.
        /// </summary>
        private AppConfigService loadedConfig;

        /// <summary>
        /// Writes the pages into the loaded configuration. Every child view model must be set, or
        /// this throws NullReferenceException.
        /// </summary>
        public AppConfigService Save()
        {
            var config = loadedConfig ?? new AppConfigService();
            
            General.Save(config);
            ProductionServerDatabase.Save(config);
            config.Receivers = Receivers.Save();
            config.ScannerAddressStampMappings = AddressStampMappings.Save();
            config.PrintProcessorMappings = PrintProcessorMappings.Save();
            config.License = LicenseInformation.CryptedLicenseFile;
            // The password is stored as entered, without transformation here.
            config.Password = PlainPassword;
            BackendConfiguration.Save(config);
            EventingConfiguration.Save(config);
            return config;
        }

        /// <summary>
        /// Mirrors Save, filling each child view model from the same config sections in the same
        /// order.
        /// </summary>
        public void Update(AppConfigService config)
        {
            loadedConfig = config;
            General.Update(config);
            ProductionServerDatabase.Update(config);
            Receivers.Update(config.Receivers);
            AddressStampMappings.Update(config.ScannerAddressStampMappings);
            PrintProcessorMappings.Update(config.PrintProcessorMappings);
            LicenseInformation.Update(config.License);
            PlainPassword = config.Password;
            BackendConfiguration.Update(config);
            EventingConfiguration.Update(config);
            // Set after EventingConfiguration.Update, so the licence decides the final value of
            // the flag.
            EventingConfiguration.IsEventingLicensed = LicenseInformation.IsEventingLicensed;
        }

        /// <summary>
        /// A save request from the licence view is handled as a licence change.
        /// </summary>
        private void LicenseViewModelSaveChangesRequested(object sender, EventArgs e)
        {
            OnLicenseInformationChanged();
        }

        /// <summary>
        /// This only syncs the eventing flag and raises no LicenseInformationChanged.
        /// </summary>
        private void LicenseViewModelLicenseChanged(object sender, EventArgs e)
        {
            EventingConfiguration.IsEventingLicensed = LicenseInformation.IsEventingLicensed;
        }

        protected override void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (_disposed)
                return;
            if (disposing)
            {
                if (LicenseInformation != null)
                {
                    // Handlers are detached before disposal, so the disposed licence view model
                    // can no longer call back into this one.
                    LicenseInformation.SaveChangesRequested -= LicenseViewModelSaveChangesRequested;
                    LicenseInformation.LicenseChanged -= LicenseViewModelLicenseChanged;
                    LicenseInformation.Dispose();
                    // Goes through the property setter, so PropertyChanged is raised for the
                    // cleared value.
                    LicenseInformation = null;
                }

                if (EventingConfiguration != null)
                {
                    EventingConfiguration.Dispose();
                }
            }
            _disposed = true;
        }
    }
}
