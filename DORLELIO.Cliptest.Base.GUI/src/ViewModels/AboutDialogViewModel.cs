/*
 * Supplies the About dialog with the assembly version, license details and support information,
 * and closes it through a single always-enabled command. Every constructor chains to the
 * parameterless one. That one creates the support information and the command and sets an
 * Affirmative result, before any license is attached or filled.
 */
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;

using System;
using System.Windows.Input;
using System.Reflection;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels
{
    public class AboutDialogViewModel : DialogViewModelBase
    {
        public string Version
        {
            get
            {
                // Read from the assembly metadata on each get and never announced through
                // PropertyChanged, since the loaded assembly's version does not change while
                // running.
                Assembly assembly = typeof(AboutDialogViewModel).Assembly;
                Version assemblyVersion = assembly.GetName().Version;
                return assemblyVersion.ToString();
            }
        }

        private LicenseViewModel _license;
        public LicenseViewModel License
        {
            get { return _license; }
            set
            {
                if (value != _license)
                {
                    _license = value;
                    RaisePropertyChanged("License");
                }
            }
        }
         
        private SupportInformationViewModel _supportInformation;

        public SupportInformationViewModel SupportInformation
        {
            get
            {
                return this._supportInformation;
            }
            set
            {
                if (value != this._supportInformation)
                {
                    _supportInformation = value;
                    RaisePropertyChanged("SupportInformation");
                }
            }
        }

        #region ICommands
        public ICommand AffirmativeButtonCommand { get; private set; }
        private void AffirmativeButtonCommand_ExecuteHandler(object parameter)
        {
            // Result was set to Affirmative in the constructor, so closing here reports
            // Affirmative unless other code changed it in between.
            RaiseRequestClose();
        }
        private bool AffirmativeButtonCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }
        #endregion ICommands

        #region CTOR
        public AboutDialogViewModel() 
            : base()
        {
            SupportInformation = new SupportInformationViewModel();
            AffirmativeButtonCommand = new RelayCommand(AffirmativeButtonCommand_ExecuteHandler, AffirmativeButtonCommand_CanExecuteHandler);
            // The dialog has no negative command, so the outcome is fixed up front rather than set
            // when the command runs.
            Result = DialogResult.Affirmative;
        }
        public AboutDialogViewModel(LicenseViewModel license)
            : this()
        {
            // License stays null with the parameterless constructor; only the other three
            // constructors set it.
            License = license;
        }

        public AboutDialogViewModel(string featureAvailable, string featureNotAvailable)
            : this()
        {
            License = new LicenseViewModel(featureAvailable, featureNotAvailable);
        }
        public AboutDialogViewModel(DataTypes.LicenseMessage licenseInformation, string featureAvailable, string featureNotAvailable)
            : this(featureAvailable, featureNotAvailable)
        {
            // The chained constructor has already created License, so Update runs on a non-null
            // instance; a null licenseInformation leaves the constructor defaults in place.
            License.Update(licenseInformation);
        }
        #endregion CTOR

    }
}
