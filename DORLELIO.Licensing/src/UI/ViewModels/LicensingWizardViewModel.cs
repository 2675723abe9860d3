/*
 * Drives a WPF licensing wizard as an ordered list of step view models and raises an event when
 * the user either completes or abandons it. CreateSteps builds the sequence: Welcome, EULA, then
 * either license-data and product-activation steps or license-file selection and import steps,
 * then Finish. The Next and Previous handlers move SelectedStepIndex and SelectedStep together,
 * telling the steps they leave and enter through FinishStep, DeactivateStep and ActivateStep, and
 * they update the button text and visibility. Moving Next past the last step collects every
 * license that has an activation key into a BELTEZALicenseFile and raises WizardFinished with its
 * saved string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DORLELIO.Licensing.Core;
using DORLELIO.Licensing.Events;
using DORLELIO.Licensing.MVVM;
using DORLELIO.Licensing.Properties;

namespace DORLELIO.Licensing.UI.ViewModels
{
    public partial class LicensingWizardViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised once Next is pressed on the last step; the event args carry the string from
        /// BELTEZALicenseFile.SaveToString.
        /// </summary>
        public event EventHandler<LicenseFileChangedEventArgs> WizardFinished;
        /// <summary>
        /// Raised only after the user answers Yes in the cancel confirmation box.
        /// </summary>
        public event EventHandler<EventArgs> WizardCanceled;

        #region Properties

        /// <summary>
        /// Navigation order is the insertion order set by CreateSteps; index 0 is always the
        /// Welcome step.
        /// </summary>
        private ObservableCollection<LicensingStepViewModelBase> _steps;
        public ObservableCollection<LicensingStepViewModelBase> Steps
        {
            get => _steps;
            private set
            {
                if (value != _steps)
                {
                    _steps = value;
                    RaisePropertyChanged(nameof(Steps));
                }
            }
        }

        /// <summary>
        /// Index into Steps that matches SelectedStep during navigation, except that after
        /// finishing it equals Steps.Count while SelectedStep stays on the last step.
        /// </summary>
        private int _selectedStepIndex;
        public int SelectedStepIndex
        {
            get => _selectedStepIndex;
            private set
            {
                if (value != _selectedStepIndex)
                {
                    _selectedStepIndex = value;
                    RaisePropertyChanged(nameof(SelectedStepIndex));
                }
            }
        }

        /// <summary>
        /// Setting this directly does not change SelectedStepIndex; the navigation methods always
        /// set both.
        /// </summary>
        private LicensingStepViewModelBase _selectedStep;
        public LicensingStepViewModelBase SelectedStep
        {
            get => _selectedStep;
            set
            {
                if (value != _selectedStep)
                {
                    _selectedStep = value;
                    RaisePropertyChanged(nameof(SelectedStep));
                }
            }
        }

        private WelcomeViewModel _stepWelcome;
        public WelcomeViewModel StepWelcome
        {
            get => _stepWelcome;
            set
            {
                if (value != _stepWelcome)
                {
                    _stepWelcome = value;
                    RaisePropertyChanged(nameof(StepWelcome));
                }
            }
        }

        private EULAViewModel _stepEULA;
        public EULAViewModel StepEULA
        {
            get => _stepEULA;
            set
            {
                if (value != _stepEULA)
                {
                    _stepEULA = value;
                    RaisePropertyChanged(nameof(StepEULA));
                }
            }
        }

        private LicenseDataViewModel _stepLicenseData;
        public LicenseDataViewModel StepLicenseData
        {
            get => _stepLicenseData;
            set
            {
                if (value != _stepLicenseData)
                {
                    _stepLicenseData = value;
                    RaisePropertyChanged(nameof(StepLicenseData));
                }
            }
        }

        private LicenseFileSelectionViewModel _stepLicenseFileSelection;
        public LicenseFileSelectionViewModel StepLicenseFileSelection
        {
            get => _stepLicenseFileSelection;
            set
            {
                if (value != _stepLicenseFileSelection)
                {
                    _stepLicenseFileSelection = value;
                    RaisePropertyChanged(nameof(StepLicenseFileSelection));
                }
            }
        }

        private LicenseFileImportViewModel _stepLicenseFileImport;
        public LicenseFileImportViewModel StepLicenseFileImport
        {
            get => _stepLicenseFileImport;
            set
            {
                if (value != _stepLicenseFileImport)
                {
                    _stepLicenseFileImport = value;
                    RaisePropertyChanged(nameof(StepLicenseFileImport));
                }
            }
        }

        private ProductActivationViewModel _stepProductActivation;
        public ProductActivationViewModel StepProductActivation
        {
            get => _stepProductActivation;
            set
            {
                if (value != _stepProductActivation)
                {
                    _stepProductActivation = value;
                    RaisePropertyChanged(nameof(StepProductActivation));
                }
            }
        }

        private FinishViewModel _stepFinish;
        public FinishViewModel StepFinish
        {
            get => _stepFinish;
            set
            {
                if (value != _stepFinish)
                {
                    _stepFinish = value;
                    RaisePropertyChanged(nameof(StepFinish));
                }
            }
        }

        /// <summary>
        /// Switched to Resources.ButtonFinish when the last step is reached and back to
        /// Resources.ButtonNext when leaving it via Previous.
        /// </summary>
        private string _nextButtonText;
        public string NextButtonText
        {
            get => _nextButtonText;
            set
            {
                if (value != _nextButtonText)
                {
                    _nextButtonText = value;
                    RaisePropertyChanged(nameof(NextButtonText));
                }
            }
        }

        /// <summary>
        /// Made visible on any forward move and hidden when Previous returns to index 0.
        /// </summary>
        private Visibility _previousButtonVisibility;
        public Visibility PreviousButtonVisibility
        {
            get => _previousButtonVisibility;
            set
            {
                if (value != _previousButtonVisibility)
                {
                    _previousButtonVisibility = value;
                    RaisePropertyChanged(nameof(PreviousButtonVisibility));
                }
            }
        }

        private FastObservableCollection<BELTEZAModule> _modules;
        public FastObservableCollection<BELTEZAModule> Modules
        {
            get => _modules;
            set
            {
                if (value != _modules)
                {
                    _modules = value;
                    RaisePropertyChanged(nameof(Modules));
                }
            }
        }

        /// <summary>
        /// Passed to the license-data and product-activation steps, and read at finish to pick the
        /// licenses that have an activation key.
        /// </summary>
        private FastObservableCollection<LicenseViewModel> _licenses;
        public FastObservableCollection<LicenseViewModel> Licenses
        {
            get => _licenses;
            set
            {
                if (value != _licenses)
                {
                    _licenses = value;
                    RaisePropertyChanged(nameof(Licenses));
                }
            }
        }

        private FastObservableCollection<LicenseFileViewModel> _licenseFiles;
        public FastObservableCollection<LicenseFileViewModel> LicenseFiles
        {
            get => _licenseFiles;
            set
            {
                if (value != _licenseFiles)
                {
                    _licenseFiles = value;
                    RaisePropertyChanged(nameof(LicenseFiles));
                }
            }
        }

        private FastObservableCollection<DriveInfoViewModel> _drives;
        public FastObservableCollection<DriveInfoViewModel> Drives
        {
            get => _drives;
            set
            {
                if (value != _drives)
                {
                    _drives = value;
                    RaisePropertyChanged(nameof(Drives));
                }
            }
        }

        /// <summary>
        /// The command setters raise no PropertyChanged, so bindings only see a command that is
        /// assigned before they read it.
        /// </summary>
        private ICommand _nextStepCommand;
        public ICommand NextStepCommand
        {
            get => _nextStepCommand;
            private set
            {
                if (value != _nextStepCommand)
                {
                    _nextStepCommand = value;
                }
            }
        }

        private ICommand _previousStepCommand;
        public ICommand PreviousStepCommand
        {
            get => _previousStepCommand;
            private set
            {
                if (value != _previousStepCommand)
                {
                    _previousStepCommand = value;
                }
            }
        }

        private ICommand _cancelCommand;
        public ICommand CancelCommand
        {
            get => _cancelCommand;
            private set
            {
                if (value != _cancelCommand)
                {
                    _cancelCommand = value;
                }
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Advances one step; when the advance goes past the last step, it builds the license file
        /// and ends the wizard instead.
        /// </summary>
        private void NextStepExecute(object parameter)
        {
            // The backing field is incremented directly, so this increment raises no change
            // notification for SelectedStepIndex.
            _selectedStepIndex++;

            if (SelectedStepIndex < Steps.Count)
            {
                // The step being left is told it is finished before the next step becomes
                // SelectedStep.
                SelectedStep.FinishStep();

                SelectedStep = Steps.ElementAt(SelectedStepIndex);

                SelectedStep.ActivateStep();

                // With five steps (Welcome, EULA, LicenseData, ProductActivation, Finish), moving
                // from index 3 to 4 makes 4 equal to Count - 1, so the button now reads Finish.
                if (SelectedStepIndex == Steps.Count - 1)
                {
                    NextButtonText = Resources.ButtonFinish;
                }
                PreviousButtonVisibility = Visibility.Visible;
            }

            // Pressing Next on index 4 of five steps gives 5 == Count: no step is switched, and
            // the wizard completes with SelectedStep still on Finish.
            if (SelectedStepIndex == Steps.Count)
            {
                var activatedLicenses = new List<BELTEZALicense>();
                // Licenses whose ActivationKey is null or empty are left out of the saved file.
                activatedLicenses.AddRange(from lic in Licenses
                                           where !string.IsNullOrEmpty(lic.ActivationKey)
                                           select lic.ToBELTEZALicense());
                var ft = new BELTEZALicenseFile(activatedLicenses);
                OnWizardFinished(ft.SaveToString());
            }
        }

        /// <summary>
        /// Blocks Next on the license-data step until at least one license exists, on the
        /// activation step until activation reports finished, and on the file-selection step until
        /// a license file is listed; every other step allows Next.
        /// </summary>
        private bool _NextStepCanExecute(object parameter)
        {
            // When Licenses is null, both license-related checks are skipped and the method falls
            // through to the later checks.
            if (Licenses != null && SelectedStep == StepLicenseData)
            {
                return Licenses.Any();
            }

            if (Licenses != null && SelectedStep == StepProductActivation)
            {
                return StepProductActivation.ProductActivationFinished;
            }

            if (SelectedStep == StepLicenseFileSelection)
            {
                return LicenseFiles.Any();
            }

            return true;
        }

        /// <summary>
        /// Moves back one step; it does nothing on index 0.
        /// </summary>
        private void PreviousStepExecute(object parameter)
        {
            if (SelectedStepIndex > 0)
            {
                // Leaving the last step restores the Next caption that NextStepExecute replaced
                // with Finish.
                if (SelectedStepIndex == Steps.Count - 1)
                {
                    NextButtonText = Resources.ButtonNext;
                }

                // Going back deactivates the current step rather than calling FinishStep as
                // forward navigation does.
                SelectedStep.DeactivateStep();

                // Unlike the forward path, this goes through the property setter, so
                // SelectedStepIndex raises its change notification.
                SelectedStepIndex = SelectedStepIndex - 1;

                SelectedStep = Steps.ElementAt(SelectedStepIndex);

                SelectedStep.ActivateStep();

                if (SelectedStepIndex == 0)
                {
                    PreviousButtonVisibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Disabled only while the Welcome step is selected, which matches the hidden Previous
        /// button at index 0.
        /// </summary>
        private bool _PreviousStepCanExecute(object parameter)
        {
            return SelectedStep != StepWelcome;
        }

        private void CancelExecute(object parameter)
        {
            // Yes/No confirmation defaulting to No; any answer other than Yes keeps the wizard
            // open.
            var result = MessageBox.Show(Resources.WizardCancelMessage, Resources.WizardCancelTitle,
                MessageBoxButton.YesNo, MessageBoxImage.Question,
                    MessageBoxResult.No);

            if (result == MessageBoxResult.Yes)
            {
                OnWizardCanceled();
            }
        }

        private bool _CancelCanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// The file is passed on as the encrypted string produced by BELTEZALicenseFile.SaveToString.
        /// </summary>
        private void OnWizardFinished(string cryptedLicenseFile)
        {
            // With no subscribers, the null-conditional call does nothing and the result is
            // dropped.
            WizardFinished?.Invoke(this, new LicenseFileChangedEventArgs(cryptedLicenseFile));
        }

        private void OnWizardCanceled()
        {
            WizardCanceled?.Invoke(this, EventArgs.Empty);
        }

        #endregion


        #region Constructors

        /// <summary>
        /// Always builds the license-keys variant of the wizard, then fills Licenses and Modules
        /// from the arguments.
        /// </summary>
        public LicensingWizardViewModel(List<BELTEZAModule> moduleNames, string cryptedLicenseFile, uint demoDurationInDays, BELTEZAModule selectedModule = null) : this()
        {
            // Steps are created before Licenses and Modules are filled; the step constructors
            // receive these same collection objects.
            CreateSteps(WizardType.LicenseKeys, demoDurationInDays, selectedModule);

            // A null or empty file string leaves Licenses as it was, so the wizard starts without
            // existing licenses.
            if (!string.IsNullOrEmpty(cryptedLicenseFile))
            {
                // Each license from the decoded file is wrapped in a LicenseViewModel and appended
                // to Licenses.
                var mlf = new BELTEZALicenseFile(cryptedLicenseFile, true);
                Licenses.AddRange(from lic in mlf.Licenses
                                  select new LicenseViewModel(lic, true));
            }

            // A null module list leaves Modules untouched.
            if (moduleNames != null)
            {
                Modules.AddRange(moduleNames);
            }
        }

        /// <summary>
        /// Replaces the contents of Drives with one DriveInfoViewModel per drive from
        /// UsbDriveAccess.GetDrives, keeping the same collection instance.
        /// </summary>
        private void RefreshDriveList()
        {
            Drives.Clear();
            Drives.AddRange(from d in UsbDriveAccess.GetDrives()
                            select new DriveInfoViewModel(d));
        }

        /// <summary>
        /// Rebuilds Steps from scratch; the order of Add calls here is the order the user
        /// navigates.
        /// </summary>
        private void CreateSteps(WizardType type, uint demoDurationInDays = 0, BELTEZAModule selectedModule = null)
        {
            Steps.Clear();

            StepWelcome = new WelcomeViewModel();
            // Only the first step is activated; every other step is created deactivated and is
            // activated when navigation reaches it.
            StepWelcome.ActivateStep();
            Steps.Add(StepWelcome);

            StepEULA = new EULAViewModel();
            StepEULA.DeactivateStep();
            Steps.Add(StepEULA);

            // LicenseKeys adds two steps (license data, product activation) and LicenseFile adds
            // two steps (file selection, import), so either variant ends with five steps.
            switch (type)
            {
                case WizardType.LicenseKeys:
                    // selectedModule is handed to the license-data step as its initial
                    // SelectedModule.
                    StepLicenseData = new LicenseDataViewModel(Modules, Licenses, demoDurationInDays)
                    {
                        SelectedModule = selectedModule
                    };
                    StepLicenseData.DeactivateStep();
                    Steps.Add(StepLicenseData);

                    StepProductActivation = new ProductActivationViewModel(Licenses);
                    StepProductActivation.DeactivateStep();
                    Steps.Add(StepProductActivation);
                    break;
                case WizardType.LicenseFile:
                    // The drive list is filled before the file steps are constructed, so those
                    // steps receive a populated Drives collection.
                    RefreshDriveList();

                    StepLicenseFileSelection = new LicenseFileSelectionViewModel(LicenseFiles, Drives);
                    StepLicenseFileSelection.DeactivateStep();
                    Steps.Add(StepLicenseFileSelection);

                    StepLicenseFileImport = new LicenseFileImportViewModel(LicenseFiles, Drives);
                    StepLicenseFileImport.DeactivateStep();
                    Steps.Add(StepLicenseFileImport);
                    break;
                default:
                    // An unknown type throws after Welcome and EULA have already been added to
                    // Steps.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            StepFinish = new FinishViewModel();
            StepFinish.DeactivateStep();
            Steps.Add(StepFinish);

            // Selection returns to Welcome; NextButtonText and PreviousButtonVisibility are not
            // reset here.
            SelectedStepIndex = 0;
            SelectedStep = Steps.ElementAt(SelectedStepIndex);
        }

        /// <summary>
        /// Runs at most once because of the _disposed flag; steps are disposed only when disposing
        /// is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // Each step is removed from Steps before it is disposed, so Steps holds no
                // disposed entries and ends empty.
                while (Steps.Count > 0)
                {
                    var step = Steps.FirstOrDefault();
                    if (step != null)
                    {
                        Steps.Remove(step);
                        step.Dispose();
                    }
                }
            }

            _disposed = true;
        }

        #endregion
    }
}
