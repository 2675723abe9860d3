/*
 * Holds the editable test settings for the settings screen and converts them to and from a
 * TestSettings object. Update loads a TestSettings into the properties and rebuilds one selectable
 * entry for each critical event trigger value other than None. Save reads the properties back and
 * folds the selected entries into one combined trigger value. Five of the six setters raise change
 * notification and set the shared SettingsViewModel.SettingsChanged flag, and only when the new
 * value differs, so assigning the same value marks nothing as changed.
 */
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public class TestSettingsViewModel : ViewModelBase
    {
        private bool _emptyTestBeforClipTest;
        private bool _startEmptyTestAfterCliptest;
        private bool _enableWatchForCriticalEvents;
        /// <summary>
        /// Stays null until Update builds it, so Save must not run before Update.
        /// </summary>
        private List<CriticalEventTriggerViewModel> _criticalEventTriggers;
        private bool _loadOnlyClipsForActualWorkplace;
        private string _criticalEventsTextPattern;

        public bool EmptyTestBeforClipTest
        {
            get { return _emptyTestBeforClipTest; }
            set
            {
                if (value != _emptyTestBeforClipTest)
                {
                    _emptyTestBeforClipTest = value;
                    RaisePropertyChanged(nameof(EmptyTestBeforClipTest));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public bool StartEmptyTestAfterCliptest
        {
            get { return _startEmptyTestAfterCliptest; }
            set
            {
                if (value != _startEmptyTestAfterCliptest)
                {
                    _startEmptyTestAfterCliptest = value;
                    RaisePropertyChanged(nameof(StartEmptyTestAfterCliptest));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public bool EnableWatchForCriticalEvents
        {
            get { return _enableWatchForCriticalEvents; }
            set
            {
                if (value != _enableWatchForCriticalEvents)
                {
                    _enableWatchForCriticalEvents = value;
                    RaisePropertyChanged(nameof(EnableWatchForCriticalEvents));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public List<CriticalEventTriggerViewModel> CriticalEventTriggers
        {
            get { return _criticalEventTriggers; }
            set
            {
                // This is a reference comparison. Assigning a new list raises notification but
                // never sets SettingsChanged, so ticking or clearing entries is not flagged here.
                if (value == _criticalEventTriggers)
                    return;
                _criticalEventTriggers = value;
                RaisePropertyChanged(nameof(CriticalEventTriggers));
            }
        }

        public bool LoadOnlyClipsForActualWorkplace
        {
            get { return _loadOnlyClipsForActualWorkplace; }
            set
            {
                if (value != _loadOnlyClipsForActualWorkplace)
                {
                    _loadOnlyClipsForActualWorkplace = value;
                    RaisePropertyChanged(nameof(LoadOnlyClipsForActualWorkplace));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public string CriticalEventsTextPattern
        {
            get
            {
                return _criticalEventsTextPattern;
            }
            set
            {
                if (value != _criticalEventsTextPattern)
                {
                    _criticalEventsTextPattern = value;
                    RaisePropertyChanged(nameof(CriticalEventsTextPattern));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        /// The stored trigger is the sum of the selected entries' values. For example, entries
        /// carrying 2 and 8 give 10, and no selection gives 0. The sum matches a bitwise
        /// combination only while the selected values are distinct bits.
        /// EnableWatchForCriticalEvents is not copied from this view model; it is derived from
        /// whether that sum is nonzero.
        /// </summary>
        public TestSettings Save()
        {
            TestSettings result = new TestSettings()
            {
                EmptyTestBeforClipTest = EmptyTestBeforClipTest,
                StartEmptyTestAfterCliptest = StartEmptyTestAfterCliptest,
                LoadOnlyClipsForActualWorkplace = LoadOnlyClipsForActualWorkplace,
                CriticalEventTrigger = (Base.DataTypes.Enums.CriticalEventTrigger)CriticalEventTriggers.Where(b => b.IsSelected).Sum(b => (long)b.Value),
                CriticalEventsTextPattern = CriticalEventsTextPattern
            };

            // Force this due backward comaptiblity
            result.EnableWatchForCriticalEvents = result.CriticalEventTrigger != 0;

            return result;
        }

        /// <summary>
        /// Values are assigned through the setters, so loading values that differ from the current
        /// ones sets SettingsChanged to true.
        /// </summary>
        public void Update(TestSettings settings)
        {
            EmptyTestBeforClipTest = settings.EmptyTestBeforClipTest;

            StartEmptyTestAfterCliptest = settings.StartEmptyTestAfterCliptest;
            LoadOnlyClipsForActualWorkplace = settings.LoadOnlyClipsForActualWorkplace;
            EnableWatchForCriticalEvents = settings.EnableWatchForCriticalEvents;

            // Lists every trigger value except None, so None never appears as a selectable entry.
            List<CriticalEventTrigger> values = System.Enum.GetValues(typeof(CriticalEventTrigger)).Cast<CriticalEventTrigger>().Except(new List<CriticalEventTrigger>() { CriticalEventTrigger.None }).ToList();

            // Each entry is built from its own trigger value and the stored combined trigger. A
            // fresh list replaces the old one, which raises notification without marking settings
            // as changed.
            CriticalEventTriggers = new List<CriticalEventTriggerViewModel>(values.Select(x => new CriticalEventTriggerViewModel(x, settings.CriticalEventTrigger)));

            CriticalEventsTextPattern = settings.CriticalEventsTextPattern;
        }
    }
}
