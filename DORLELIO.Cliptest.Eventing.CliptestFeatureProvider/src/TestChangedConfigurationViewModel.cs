/*
 * Editable, change-notifying copy of a TestChangedConfiguration for a bound view, including an
 * editable collection of clip status filter view models. The constructors create the collection
 * and two commands; the configuration constructor then calls Update, which copies the scalar
 * values and rebuilds the collection, one child view model per stored filter. AddCommand appends a
 * new filter and selects it. DeleteCommand removes the selected filter and then selects the last
 * remaining one. Save reverses the mapping, asking each child to Save itself. Id and Name are
 * neither read nor written.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.Events.TestChangedConfiguration;
using System;
using System.Linq;
using System.Windows.Input;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class TestChangedConfigurationViewModel : ConfigurationViewModelBase
    {
        private EventingTestType _testType;
        public EventingTestType TestType
        {
            get => _testType;
            set
            {
                if (value == _testType) return;
                _testType = value;
                RaisePropertyChanged(nameof(TestType));
            }
        }

        private EventingTestStatus _testStatus;
        public EventingTestStatus TestStatus
        {
            get => _testStatus;
            set
            {
                if (value == _testStatus) return;
                _testStatus = value;
                RaisePropertyChanged(nameof(TestStatus));
            }
        }

        private EventingTestResult _testResult;
        public EventingTestResult TestResult
        {
            get => _testResult;
            set
            {
                if (value == _testResult) return;
                _testResult = value;
                RaisePropertyChanged(nameof(TestResult));
            }
        }

        private string _workplace;
        public string Workplace
        {
            get => _workplace;
            set
            {
                if (value == _workplace) return;
                _workplace = value;
                RaisePropertyChanged(nameof(Workplace));
            }
        }

        private string _filterName;
        public string FilterName
        {
            get => _filterName;
            set
            {
                if (value == _filterName) return;
                _filterName = value;
                RaisePropertyChanged(nameof(FilterName));
            }
        }

        private string _filterValue;
        public string FilterValue
        {
            get => _filterValue;
            set
            {
                if (value == _filterValue) return;
                _filterValue = value;
                RaisePropertyChanged(nameof(FilterValue));
            }
        }

        private int _secondsExecutionDelay;
        public int SecondsExecutionDelay
        {
            get => _secondsExecutionDelay;
            set
            {
                // An equal value returns early, so unchanged input raises no PropertyChanged.
                if (value == _secondsExecutionDelay) return;

                // Values below 1 are dropped without notification and the old value stays. A fresh
                // view model holds 0, so Update with a stored delay of 0 or -2 leaves it at 0, and
                // Save then writes 0.
                if (value < 1) return;

                _secondsExecutionDelay = value;
                RaisePropertyChanged(nameof(SecondsExecutionDelay));
            }
        }

        private ExtendedObservableCollection<TestChangedClipStatusFilterConfigurationViewModel> _clipStatusFilters;
        public ExtendedObservableCollection<TestChangedClipStatusFilterConfigurationViewModel> ClipStatusFilters
        {
            get => _clipStatusFilters;
            set
            {
                // Replacing the whole collection also calls NotifySettingsChanged. Edits inside
                // the collection, such as Add, Remove, Clear or AddRange, do not pass through this
                // setter.
                if (value != _clipStatusFilters)
                {
                    _clipStatusFilters = value;
                    RaisePropertyChanged(nameof(ClipStatusFilters));
                    NotifySettingsChanged();
                }
            }
        }

        /// <summary>
        /// The filter that DeleteCommand removes; DeleteCommand_CanExecuteHandler checks it for
        /// null.
        /// </summary>
        private TestChangedClipStatusFilterConfigurationViewModel _selectedClipStatusFilter;
        public TestChangedClipStatusFilterConfigurationViewModel SelectedClipStatusFilter
        {
            get => _selectedClipStatusFilter;
            set
            {
                if (value != _selectedClipStatusFilter)
                {
                    _selectedClipStatusFilter = value;
                    RaisePropertyChanged(nameof(SelectedClipStatusFilter));
                }
            }
        }

        #region Commands
        public ICommand AddCommand { get; }
        private void AddCommand_ExecuteHandler(object parameter)
        {
            // Any exception is logged rather than thrown, so a failed add leaves the collection
            // and selection as they were at the point of failure.
            try
            {
                var clipStatusFilter = new TestChangedClipStatusFilterConfigurationViewModel();
                ClipStatusFilters.Add(clipStatusFilter);
                // LastOrDefault picks the item that was just appended, so the new filter becomes
                // the selection.
                SelectedClipStatusFilter = ClipStatusFilters.LastOrDefault();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }
        private bool AddCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        public ICommand DeleteCommand { get; }
        private void DeleteCommand_ExecuteHandler(object parameter)
        {
            try
            {
                // The CanExecute handler ensures a selection exists before this runs.
                ClipStatusFilters.Remove(SelectedClipStatusFilter);
                // Moves the selection to the last remaining filter, or to null once the list is
                // empty, which makes DeleteCommand_CanExecuteHandler return false.
                SelectedClipStatusFilter = ClipStatusFilters.LastOrDefault();

                // The collection reference has not changed, so its setter would not notify; this
                // raises the notification directly.
                RaisePropertyChanged(nameof(ClipStatusFilters));
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }
        private bool DeleteCommand_CanExecuteHandler(object parameter)
        {
            return SelectedClipStatusFilter != null;
        }
        #endregion

        /// <summary>
        /// The collection and both commands are created here, before any Update, so that Update can
        /// Clear and AddRange on an existing collection.
        /// </summary>
        public TestChangedConfigurationViewModel()
        {
            ClipStatusFilters = new ExtendedObservableCollection<TestChangedClipStatusFilterConfigurationViewModel>();

            AddCommand = new RelayCommand(AddCommand_ExecuteHandler, AddCommand_CanExecuteHandler);
            DeleteCommand = new RelayCommand(DeleteCommand_ExecuteHandler, DeleteCommand_CanExecuteHandler);
        }

        public TestChangedConfigurationViewModel(TestChangedConfiguration configuration) : this()
        {
            Update(configuration);
        }

        public TestChangedConfiguration Save()
        {
            // Each filter view model converts itself with its own Save into a new list, in
            // collection order.
            return new TestChangedConfiguration
            {
                TestType = TestType,
                TestStatus = TestStatus,
                TestResult = TestResult,
                Workplace = Workplace,
                SecondsExecutionDelay = SecondsExecutionDelay,
                FilterName = FilterName,
                FilterValue = FilterValue,
                ClipStatusFilters = ClipStatusFilters.Select(csf => csf.Save()).ToList()
            };
        }

        public void Update(TestChangedConfiguration configuration)
        {
            // With null, the error is logged to the console and every current value, including the
            // filter list, stays untouched.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, "Could not update TestChangedConfiguration. configuration is null", LogDestination.Console);
                return;
            }

            TestType = configuration.TestType;
            TestStatus = configuration.TestStatus;
            TestResult = configuration.TestResult;
            Workplace = configuration.Workplace;
            SecondsExecutionDelay = configuration.SecondsExecutionDelay;
            FilterName = configuration.FilterName;
            FilterValue = configuration.FilterValue;

            // Clearing first means the stored filters replace the current ones rather than being
            // added to them.
            ClipStatusFilters.Clear();
            // configuration.ClipStatusFilters must not be null, because Select throws on a null
            // source; TestChangedConfiguration's constructor starts it as an empty list.
            ClipStatusFilters.AddRange(configuration.ClipStatusFilters.Select(csf => new TestChangedClipStatusFilterConfigurationViewModel(csf)));
        }
    }
}
