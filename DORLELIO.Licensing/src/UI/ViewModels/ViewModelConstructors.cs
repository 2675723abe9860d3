/*
 * Initialises the licensing wizard's view models, the item view models and the wizard window. The
 * wizard view model creates its collections empty and binds each navigation command to an execute
 * method and a can-execute check of its own. The item view models copy their values from a core
 * licence, file name or drive object when they are constructed. The window takes a ready view
 * model as its data context and handles its own closing. None of these constructors fills a
 * collection.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using DORLELIO.Licensing.Core;
using DORLELIO.Licensing.MVVM;
using DORLELIO.Licensing.Properties;

// The constructors the view models chain to (": this()") and those their callers use.
namespace DORLELIO.Licensing.UI.ViewModels
{
    public partial class LicensingWizardViewModel
    {
        public LicensingWizardViewModel()
        {
            ViewName = Resources.WizardTitle;
            // Every collection exists, empty, from the start, so bindings and later Add calls find
            // an object before any step fills it.
            Steps = new ObservableCollection<LicensingStepViewModelBase>();
            Modules = new FastObservableCollection<BELTEZAModule>();
            Licenses = new FastObservableCollection<LicenseViewModel>();
            LicenseFiles = new FastObservableCollection<LicenseFileViewModel>();
            Drives = new FastObservableCollection<DriveInfoViewModel>();
            // The second argument of each command decides when that command may run, so the Next,
            // Previous and Cancel buttons follow those checks and are not enabled here.
            NextStepCommand = new RelayCommand(NextStepExecute, _NextStepCanExecute);
            PreviousStepCommand = new RelayCommand(PreviousStepExecute, _PreviousStepCanExecute);
            CancelCommand = new RelayCommand(CancelExecute, _CancelCanExecute);
            NextButtonText = Resources.ButtonNext;
            // Previous starts hidden; Hidden, unlike Collapsed, keeps the button's space, so the
            // layout does not shift when the button appears.
            PreviousButtonVisibility = Visibility.Hidden;
        }
    }

    public partial class ProductActivationViewModel
    {
        /// <summary>
        /// Address of the activation server (ending with '/'), set by the host program; none by default.
        /// </summary>
        public static string ActivationServerURL { get; set; }

        public ProductActivationViewModel()
        {
            ViewName = Resources.WizardStepProductActivation;
            // The static address is copied once, here. The host must set ActivationServerURL
            // before this view model is built, and a later change to the static reaches only view
            // models built afterwards.
            _activationServerURL = ActivationServerURL;
            LicensesToActivate = new FastObservableCollection<LicenseViewModel>();
            NextLicenseCommand = new RelayCommand(ExecuteNextLicenseCommand, CanExecuteNextLicenseCommand);
            SkipLicenseCommand = new RelayCommand(ExecuteSkipLicenseCommand, CanExecuteSkipLicenseCommand);
            AutomaticActivationCommand = new RelayCommand(ExecuteAutomaticActivationCommand, CanExecuteAutomaticActivationCommand);
        }
    }

    public partial class LicenseFileSelectionViewModel
    {
        public LicenseFileSelectionViewModel()
        {
            ViewName = Resources.WizardStepLicenseFileSelection;
            AddFileCommand = new RelayCommand(ExecuteAddFile, CanExecuteAddFile);
            RemoveFileCommand = new RelayCommand(ExecuteRemoveFile, CanExecuteRemoveFile);
        }
    }

    public partial class LicenseFileImportViewModel
    {
        public LicenseFileImportViewModel()
        {
            ViewName = Resources.WizardStepLicenseFileImport;
        }
    }

    public partial class LicenseFileViewModel
    {
        public LicenseFileViewModel(string fileName)
        {
            // FileInfo throws for a null, empty or malformed path, so a bad name fails here; the
            // file does not need to exist.
            FileInfo = new FileInfo(fileName);
            Status = LicenseFileStatus.Selected;
        }
    }

    public partial class LicenseViewModel
    {
        public LicenseViewModel()
        {
        }

        public LicenseViewModel(BELTEZALicense license, bool exists)
        {
            ModuleName = license.ModuleName;
            IsDemo = license.IsDemo;
            ValidUntil = license.ValidUntil;
            ActivatedAt = license.ActivatedAt;
            LastStart = license.LastStart;
            LastStop = license.LastStop;
            LicenseKeyBinary = license.LicenseKeyBinary;
            ActivationKeyBinary = license.ActivationKeyBinary;
            InstallationIdBinary = license.InstallationIdBinary;
            Exists = exists;
            // UpdateLicenseStatus runs last, after every value including Exists has been copied,
            // so anything it reads is already set.
            UpdateLicenseStatus();
        }
    }

    public partial class DriveInfoViewModel
    {
        public DriveInfoViewModel(DriveInfoBase drive)
        {
            DeviceId = drive.DeviceId;
            Model = drive.Model;
            HardwareId = drive.HardwareId;
            // Only a dongle supplies the serial number, application id and key handle; for any
            // other drive these stay at their defaults.
            if (drive is DongleInfo dongle)
            {
                InternalSerialNumber = dongle.InternalSerialNumber;
                ApplicationId = dongle.ApplicationId;
                KeyHandle = dongle.KeyHandle;
            }
        }
    }
}

namespace DORLELIO.Licensing.UI
{
    public partial class LicensingWizardWindow
    {
        /// <summary>
        /// Chains to the parameterless constructor first; the view model is then stored and made
        /// the DataContext, so the XAML bindings resolve against it.
        /// </summary>
        public LicensingWizardWindow(ViewModels.LicensingWizardViewModel viewModel) : this()
        {
            _viewModel = viewModel;
            DataContext = viewModel;
            Closing += OnClosing;
        }
    }
}
