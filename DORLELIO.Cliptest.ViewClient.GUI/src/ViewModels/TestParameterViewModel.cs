/*
 * Holds the test parameters shown in the view client and converts them to and from a
 * TestParameters object. Update fills the view model from loaded TestParameters: it matches the
 * test mode by name against AvailableTestModes and rebuilds the clip-group behaviour list. Save
 * reads the same properties back into a new TestParameters. Every setter raises PropertyChanged
 * only when the value or reference changes, and the timing and NIO setters also set the shared
 * static SettingsViewModel.SettingsChanged flag. Save relies on SelectedTestMode and
 * ClipGroupBehaviours having been set first, normally by Update.
 */
namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DORLELIO.Cliptest.Base.ClientSettings;
    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.DataTypes.Messages;
    using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
    using DORLELIO.Cliptest.Base.GUI.ViewModels;

    public partial class TestModeViewModel : ViewModelBase
    {
        private string name;

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                var raise = value != this.name;
                if (!raise)
                {
                    return;
                }

                this.name = value;
                this.RaisePropertyChanged(nameof(this.Name));
            }
        }

        private string description;

        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                var raise = value != this.description;
                if (!raise)
                {
                    return;
                }

                this.description = value;
                this.RaisePropertyChanged(nameof(this.Description));
            }
        }

        /// <summary>
        /// Copies name and description from the instance; each setter notifies only for fields that
        /// differ, so repeating the same instance raises nothing.
        /// </summary>
        public void Update(TestModeInstance instance)
        {
            this.Name = instance.Name;
            this.Description = instance.Description;
        }
    }

    public class TestParameterViewModel : ViewModelBase
    {
        private TestModeViewModel selectedTestMode;

        public TestModeViewModel SelectedTestMode
        {
            get
            {
                return this.selectedTestMode;
            }

            set
            {
                // A null assignment is ignored, so a selected mode can't be cleared through this
                // property. The check is by reference, so a different view model with the same
                // Name still counts as a change.
                if (value == null || value == this.selectedTestMode)
                {
                    return;
                }

                this.selectedTestMode = value;
                this.RaisePropertyChanged(nameof(this.SelectedTestMode));
            }
        }

        private ExtendedObservableCollection<TestModeViewModel> availableTestModes;

        public ExtendedObservableCollection<TestModeViewModel> AvailableTestModes
        {
            get
            {
                return this.availableTestModes;
            }

            set
            {
                // Reference comparison: a new collection with identical contents still notifies,
                // while items added to or removed from the current collection are not reported
                // here.
                if (value == this.availableTestModes)
                {
                    return;
                }

                this.availableTestModes = value;
                this.RaisePropertyChanged(nameof(this.AvailableTestModes));
            }
        }

        private int latencyPeriod;

        public int LatencyPeriod
        {
            get
            {
                return this.latencyPeriod;
            }

            set
            {
                // A real change both notifies the view and marks the settings as modified;
                // assigning the current value leaves the flag untouched.
                var raise = !(value == this.latencyPeriod);
                if (!raise)
                {
                    return;
                }

                this.latencyPeriod = value;
                this.RaisePropertyChanged(nameof(this.LatencyPeriod));
                // The flag is static, so it is shared by every instance, and nothing here resets
                // it.
                SettingsViewModel.SettingsChanged = true;
            }
        }

        private int maximumCliptestTime;

        public int MaximumCliptestTime
        {
            get
            {
                return this.maximumCliptestTime;
            }

            set
            {
                var raise = !(value == this.maximumCliptestTime);
                if (!raise)
                {
                    return;
                }

                this.maximumCliptestTime = value;
                this.RaisePropertyChanged(nameof(this.MaximumCliptestTime));
                SettingsViewModel.SettingsChanged = true;
            }
        }

        private int maximumEmptyTestTime;

        public int MaximumEmptyTestTime
        {
            get
            {
                return this.maximumEmptyTestTime;
            }

            set
            {
                var raise = !(value == this.maximumEmptyTestTime);
                if (!raise)
                {
                    return;
                }

                this.maximumEmptyTestTime = value;
                this.RaisePropertyChanged(nameof(this.MaximumEmptyTestTime));
                SettingsViewModel.SettingsChanged = true;
            }
        }

        private List<ClipGroupBehaviourViewModel> clipGroupBehaviours;

        public List<ClipGroupBehaviourViewModel> ClipGroupBehaviours
        {
            get
            {
                return this.clipGroupBehaviours;
            }

            set
            {
                if (value == this.clipGroupBehaviours)
                {
                    return;
                }

                this.clipGroupBehaviours = value;
                this.RaisePropertyChanged(nameof(this.ClipGroupBehaviours));
            }
        }

        private bool groupCanGetNioEnabled;

        public bool GroupCanGetNioEnabled
        {
            get
            {
                return this.groupCanGetNioEnabled;
            }

            // Like the timing values, toggling this option sets
            // SettingsViewModel.SettingsChanged.
            set
            {
                var raise = value == this.groupCanGetNioEnabled;
                if (raise) return;
                this.groupCanGetNioEnabled = value;
                RaisePropertyChanged("GroupCanGetNioEnabled");
                SettingsViewModel.SettingsChanged = true;
            }
        }

        /// <summary>
        /// Dereferences SelectedTestMode and ClipGroupBehaviours, so it throws
        /// NullReferenceException if either is still null; calling Update beforehand sets both.
        /// </summary>
        public TestParameters Save()
        {
            // The clip group behaviour is stored as one value: the selected items' values are
            // widened to long, summed and cast back to the enum. For example, selected items with
            // values 1 and 4 give 5, and with nothing selected the sum is 0.
            var settings = new TestParameters()
            {
                TestMode = this.SelectedTestMode.Name,
                LatencyPeriod = this.LatencyPeriod,
                MaximumCliptestTime = this.MaximumCliptestTime,
                MaximumEmptyTestTime = this.MaximumEmptyTestTime,
                ClipGroupBehaviour = (ClipGroupBehaviour)this.ClipGroupBehaviours
                    .Where(b => b.IsSelected)
                    .Select(b => (long)b.Value).Sum(),
                GroupCanGetNioEnabled = this.GroupCanGetNioEnabled
            };
            return settings;
        }

        /// <summary>
        /// Because values are assigned through the property setters, loading values that differ
        /// from the current ones also sets SettingsViewModel.SettingsChanged.
        /// </summary>
        public void Update(TestParameters settings)
        {
            // The name match is an exact, case-sensitive string comparison. If AvailableTestModes
            // is null, the null-conditional yields null and the fallback below is used.
            var testMode = this.AvailableTestModes?.FirstOrDefault(tm => tm.Name.Equals(settings.TestMode));
            // An unknown mode name is kept as a new view model with an empty description, so Save
            // writes the same name back. This fallback is not added to AvailableTestModes.
            this.SelectedTestMode = testMode ?? new TestModeViewModel()
            {
                Name = settings.TestMode,
                Description = ""
            };
            // The list is rebuilt on every Update with one entry per enum member except
            // NoSelection, and each entry receives the whole saved combined value. Because it is a
            // new list, it always raises PropertyChanged and replaces the previous entries along
            // with their IsSelected states.
            this.ClipGroupBehaviours = new List<ClipGroupBehaviourViewModel>(Enum
                .GetValues(typeof(ClipGroupBehaviour))
                .Cast<ClipGroupBehaviour>()
                .Except(new List<ClipGroupBehaviour>() {ClipGroupBehaviour.NoSelection})
                .Select(x => new ClipGroupBehaviourViewModel(x, settings.ClipGroupBehaviour)));
            this.LatencyPeriod = settings.LatencyPeriod;
            this.MaximumCliptestTime = settings.MaximumCliptestTime;
            this.MaximumEmptyTestTime = settings.MaximumEmptyTestTime;
            this.GroupCanGetNioEnabled = settings.GroupCanGetNioEnabled;
        }
    }
}
