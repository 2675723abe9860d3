namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;

    using DORLELIO.Cliptest.Base.ClientSettings;
    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.GUI.ViewModels;
    using DORLELIO.Cliptest.Base.Misc;

    /// <summary>
    /// Defines the <see cref="CounterSettingListViewModel" />
    /// </summary>
    public partial class CounterSettingListViewModel : ViewModelBase
    {
        /// <summary>
        /// Defines the counterEvents
        /// </summary>
        private ObservableCollection<CounterSettingViewModel> counterEvents;

        /// <summary>
        /// Defines the selectedItem
        /// </summary>
        private CounterSettingViewModel selectedItem;

        /// <summary>
        /// Defines the hasDefaultValues
        /// </summary>
        private bool hasDefaultValues;

        /// <summary>
        /// The CanAddCounterEvent
        /// </summary>
        /// <param name="b">The b<see cref="object"/></param>
        /// <returns>The <see cref="bool"/></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanAddCounterEvent(object b)
        {
            // Adding is always allowed, with no limit on how many counter events the list holds.
            return true;
        }

        /// <summary>
        /// The CanDeleteCounterEvent
        /// </summary>
        /// <param name="b">The b<see cref="object"/></param>
        /// <returns>The <see cref="bool"/></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanDeleteCounterEvent(object b)
        {
            // Deleting is allowed only while something is selected. A command bound to this is
            // disabled when SelectedItem is null.
            return SelectedItem is not null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CounterSettingListViewModel"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CounterSettingListViewModel(IEnumerable<CounterEventing> settings)
            : this()
        {
            // The parameterless constructor runs first through this(). Update therefore runs on an
            // instance that the chained constructor has already set up.
            this.Update(settings);
        }

        /// <summary>
        /// Gets or sets the CounterEvents
        /// </summary>
        public ObservableCollection<CounterSettingViewModel> CounterEvents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return counterEvents;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This is a reference comparison. Assigning a different collection with the same
                // items still raises a change, while refilling the same collection does not.
                if (value != counterEvents)
                {
                    counterEvents = value;
                    RaisePropertyChanged(nameof(CounterEvents));
                }
            }
        }

        /// <summary>
        /// Gets or sets the SelectedItem
        /// </summary>
        public CounterSettingViewModel SelectedItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return selectedItem;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Clearing the selection to null raises a change here, and that changes the result
                // of CanDeleteCounterEvent.
                if (value != selectedItem)
                {
                    selectedItem = value;
                    RaisePropertyChanged(nameof(SelectedItem));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether HasDefaultValues
        /// </summary>
        public bool HasDefaultValues
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return hasDefaultValues;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The flag is raised only when it flips. Initialize sets it to true through the
                // object initializer after construction, so a notification fires then.
                if (value != hasDefaultValues)
                {
                    hasDefaultValues = value;
                    RaisePropertyChanged(nameof(HasDefaultValues));
                }
            }
        }

        /// <summary>
        /// Gets or sets the AddCounterEventCommand
        /// </summary>
        public ICommand AddCounterEventCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets or sets the DeleteCounterEventCommand
        /// </summary>
        public ICommand DeleteCounterEventCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// The Initialize
        /// </summary>
        /// <returns>The <see cref="CounterSettingListViewModel"/></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CounterSettingListViewModel Initialize()
        {
            // This factory is the only place shown that sets HasDefaultValues. Lists built from
            // loaded settings keep the default of false.
            var vm = new CounterSettingListViewModel()
            {
                HasDefaultValues = true,
            };

            return vm;
        }

        /// <summary>
        /// The Save
        /// </summary>
        /// <returns>The <see cref="List{CounterEventing}"/></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CounterEventing> Save()
        {
            var settings = new List<CounterEventing>();
            // Items are saved in list order, so the returned list follows the order shown to the
            // user. An empty list saves as an empty list.
            foreach (var vm in CounterEvents)
            {
                settings.Add(vm.Save());
            }

            // The trace entry is written after every item has been converted, so it is skipped if
            // any Save call throws.
            Logger.Log(LogLevels.Trace, $"Saving SerialPortsSettings", LogDestination.ALL);

            return settings;
        }

        /// <summary>
        /// The Update
        /// </summary>
        /// <param name="settings">The settings<see cref="IEnumerable{CounterEventing}"/></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(IEnumerable<CounterEventing> settings)
        {
            // The list is cleared in place rather than replaced. Bindings to CounterEvents keep
            // the same collection and receive reset and add notifications.
            this.CounterEvents.Clear();
            // Settings are enumerated once, and each entry becomes one new item in source order.
            // Duplicate entries become separate items.
            foreach (var cs in settings)
            {
                this.CounterEvents.Add(new CounterSettingViewModel(cs));
            }

            // The trace entry is written only after every entry has been added.
            Logger.Log(LogLevels.Trace, $"Updating SerialPortsSettings", LogDestination.ALL);
        }
    }
}
