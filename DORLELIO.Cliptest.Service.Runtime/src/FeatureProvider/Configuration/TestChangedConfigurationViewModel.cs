/*
 * Edits the settings of a test-changed trigger in a bindable form and converts them to and from a
 * TestChangedConfiguration object. Update copies a stored configuration into the properties, and
 * each property raises a change notification only when its value actually differs. Save builds a
 * new configuration from the current values. The add and delete handlers edit the clip status
 * filter list in place and move SelectedClipStatusFilter to the last item, and that selection
 * decides whether deletion is allowed. Errors in those handlers are logged instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.ExtensionMethods;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration.Events.TestChangedConfiguration;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.Extensions;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    public class TestChangedConfigurationViewModel : ConfigurationViewModelBase
    {
        #region Fields

        private EventingTestType _testType;

        private EventingTestStatus _testStatus;

        private EventingTestResult _testResult;

        private string _workplace;

        private string _filterName;

        private string _filterValue;

        private int _secondsExecutionDelay;

        private ExtendedObservableCollection<TestChangedClipStatusFilterConfigurationViewModel> _clipStatusFilters;

        private TestChangedClipStatusFilterConfigurationViewModel _selectedClipStatusFilter;

        private ICommand _addCommand;

        private ICommand _deleteCommand;

        #endregion

        #region Properties

        public EventingTestType TestType
        {
            get => _testType;
            set
            {
                // The equality guard keeps bindings from getting a change notification when the
                // same value is written back, and the other setters repeat this pattern.
                if (value == _testType) return;
                _testType = value;
                RaisePropertyChanged(nameof(TestType));
            }
        }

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

        public int SecondsExecutionDelay
        {
            get => _secondsExecutionDelay;
            set
            {
                if (value == _secondsExecutionDelay) return;
                // Values below one are dropped without notice, so the property keeps its previous
                // value. For example, setting 0 or -5 after 10 leaves 10, and Update with a stored
                // delay of 0 also leaves the old delay in place.
                if (value < 1) return;
                _secondsExecutionDelay = value;
                RaisePropertyChanged(nameof(SecondsExecutionDelay));
            }
        }

        public ExtendedObservableCollection<TestChangedClipStatusFilterConfigurationViewModel> ClipStatusFilters
        {
            get => _clipStatusFilters;
            set
            {
                if (value == _clipStatusFilters) return;
                _clipStatusFilters = value;
                RaisePropertyChanged(nameof(ClipStatusFilters));
                // Only replacing the whole collection reaches this call, because adding or
                // removing items through the handlers does not pass through this setter.
                NotifySettingsChanged();
            }
        }

        public TestChangedClipStatusFilterConfigurationViewModel SelectedClipStatusFilter
        {
            get => _selectedClipStatusFilter;
            set
            {
                if (value == _selectedClipStatusFilter) return;
                _selectedClipStatusFilter = value;
                RaisePropertyChanged(nameof(SelectedClipStatusFilter));
            }
        }

        public ICommand AddCommand
        {
            get => _addCommand;
            private set => _addCommand = value;
        }

        private void OnAddCommandExcecuted(object obj)
        {
            try
            {
                var clipState = new TestChangedClipStatusFilterConfigurationViewModel();
                ClipStatusFilters.Add(clipState);
                // The new item was appended, so the last element is the one just created and it
                // becomes the selection.
                SelectedClipStatusFilter = ClipStatusFilters.LastOrDefault();
            }
            catch (Exception e)
            {
                // Failures, such as a collection that was never assigned, are logged rather than
                // rethrown, so the exception does not leave the handler.
                Logger.Log(LogLevels.Error, e);
            }
        }

        private bool AddCommandCanExecute(object obj)
        {
            return true;
        }

        public ICommand DeleteCommand
        {
            get => _deleteCommand;
            private set => _deleteCommand = value;
        }

        private void OnDeleteCommandExcecuted(object obj)
        {
            try
            {
                ClipStatusFilters.Remove(SelectedClipStatusFilter);
                // After removal the selection moves to the last remaining filter, or to null once
                // the list is empty, which makes DeleteCommandCanExecute return false.
                SelectedClipStatusFilter = ClipStatusFilters.LastOrDefault();
                
                // The collection reference is unchanged, so the setter never runs. This raises the
                // notification directly, without the NotifySettingsChanged call that the setter
                // makes.
                RaisePropertyChanged(nameof(ClipStatusFilters));
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

        private bool DeleteCommandCanExecute(object obj)
        {
            // Deletion needs a selected filter to remove.
            return SelectedClipStatusFilter != null;
        }

        #endregion

        public TestChangedConfiguration Save()
        {
            // Each filter converts itself through its own Save, and ToList gives the configuration
            // its own list rather than the view model's collection.
            return new TestChangedConfiguration
            {
                TestType = TestType,
                TestStatus = TestStatus,
                TestResult = TestResult,
                Workplace = Workplace,
                SecondsExecutionDelay = SecondsExecutionDelay,
                FilterName = FilterName,
                FilterValue = FilterValue,
                ClipStatusFilters = ClipStatusFilters
                    .Select(csf => csf.Save()).ToList()
            };
        }

        public void Update(TestChangedConfiguration configuration)
        {
            // A null configuration is reported to both the log file and a message box, and the
            // method returns with every current value unchanged.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error,
                    "Couldn't update the TestChangedConfigurationViewModel! The passed configuration was null!",
                    LogDestination.File | LogDestination.MessageBox);
                return;
            }

            // Values go through the property setters, so only those that differ from the current
            // ones raise change notifications.
            TestType = configuration.TestType;
            TestStatus = configuration.TestStatus;
            TestResult = configuration.TestResult;
            Workplace = configuration.Workplace;
            SecondsExecutionDelay = configuration.SecondsExecutionDelay;
            FilterName = configuration.FilterName;
            FilterValue = configuration.FilterValue;
            // Requires ClipStatusFilters to be assigned already. It being null throws here, after
            // the scalar settings above have already changed. A configuration without a saved
            // filter list leaves the filters empty.
            ClipStatusFilters.Clear();
            // Each stored filter is wrapped in a new filter view model built from it, so the items
            // in the list are new objects rather than the stored ones.
            if (configuration.ClipStatusFilters != null)
                ClipStatusFilters.AddRange(configuration.ClipStatusFilters
                    .Select(csf => new TestChangedClipStatusFilterConfigurationViewModel(csf)));
        }
    }
}
