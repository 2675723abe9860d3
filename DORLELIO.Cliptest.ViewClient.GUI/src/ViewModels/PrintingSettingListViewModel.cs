using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Media;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels {
    /// <summary>
    /// Configures settings for printing processors.
    /// </summary>
    public partial class PrintingSettingListViewModel : PageViewModelBase
    {
        #region private Variables
        /// <summary>
        /// The printing events
        /// </summary>
        private ObservableCollection<PrintingSettingViewModel> _printingEvents;
        /// <summary>
        /// The selected item
        /// </summary>
        private PrintingSettingViewModel _selectedItem;
        /// <summary>
        /// The has default values
        /// </summary>
        private bool _hasDefaultValues;
        /// <summary>
        /// The is valid
        /// </summary>
        private bool _isValid;
        /// <summary>
        /// The available print processors
        /// </summary>
        private ExtendedObservableCollection<PrintProcessorViewModel> _availablePrintProcessors;
        /// <summary>
        /// The is enabled
        /// </summary>
        private bool _isEnabled;
        #endregion

        #region public Properties
        /// <summary>
        /// Gets or sets the settings for printing events.
        /// </summary>
        public ObservableCollection<PrintingSettingViewModel> PrintingEvents {
            get => _printingEvents;
            set {
                // The equality check raises PropertyChanged only on a real change, so assigning
                // the same collection causes no rebinding.
                if (value != _printingEvents)
                {
                    _printingEvents = value;
                    RaisePropertyChanged (() => PrintingEvents);
                }
            }
        }

        /// <summary>
        /// Gets or sets the item which is selected.
        /// </summary>
        public PrintingSettingViewModel SelectedItem {
            get => _selectedItem;
            set {
                // The comparison is by reference, so selecting the same entry again sends no
                // notification.
                if (value != _selectedItem)
                {
                    _selectedItem = value;
                    RaisePropertyChanged (() => SelectedItem);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has default values.
        /// </summary>
        public bool HasDefaultValues {
            get => _hasDefaultValues;
            set {
                if (value != _hasDefaultValues)
                {
                    _hasDefaultValues = value;
                    RaisePropertyChanged (() => HasDefaultValues);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is valid.
        /// </summary>
        public bool IsValid {
            get => _isValid;
            set {
                if (value != _isValid)
                {
                    _isValid = value;
                    RaisePropertyChanged (() => IsValid);
                }
            }
        }

        /// <summary>
        /// Gets or sets the available print processors.
        /// </summary>
        public ExtendedObservableCollection<PrintProcessorViewModel> AvailablePrintProcessors {
            get {
                return _availablePrintProcessors ;
            }
            set {
                if (value != _availablePrintProcessors)
                {
                    _availablePrintProcessors = value;
                    RaisePropertyChanged (() => AvailablePrintProcessors);
                }
            }
        }

        /// <summary>
        /// Gets the exception background.
        /// </summary>
        public Brush ExceptionBackground => ThemeManager.RedBrush;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (value != _isEnabled)
                {
                    _isEnabled = value;
                    RaisePropertyChanged (() => IsEnabled);
                }
            }
        }
        #endregion

        #region Commands
        
        /// <summary>
        /// Gets or sets the command to add a new printing event.
        /// </summary>
        public ICommand AddPrintingEventCommand { get; private set; }
        /// <summary>
        /// Adds a new printing event.
        /// </summary>
        /// <param name="b">The command parameter.</param>
        private void AddPrintingEvent(object b)
        {
            // The number in the default name comes from the current count, so with 2 entries the
            // new one ends in 3. After a deletion, a name already in the list can be produced
            // again. The new entry receives the live AvailablePrintProcessors collection itself,
            // not a copy.
            PrintingSettingViewModel newSetting = new PrintingSettingViewModel (PrinterEventing.GetDefaults ($"{Resources.SettingsPrintingEventsDefaultName} {PrintingEvents.Count + 1}"), AvailablePrintProcessors);
            PrintingEvents.Add (newSetting);
            SelectedItem = newSetting;
        }

        /// <summary>
        /// Ability to use the "add" command in case that there are certain processors available.
        /// </summary>
        /// <param name="b">The object to be compared.</param>
        /// <returns>true if there are available print processors.</returns>
        private bool CanAddExecute (object b)
        {
            // Adding stays disabled while no processors are known, so no entry is created without
            // a processor to choose from.
            return AvailablePrintProcessors.Count > 0;
        }

        /// <summary>
        /// Gets or sets the command to delete the selected printing event.
        /// </summary>
        public ICommand DeletePrintingEventCommand { get; private set; }
        /// <summary>
        /// Deletes the selected printing event.
        /// </summary>
        private async void DeletePrintingEvent(object parameter)
        {
            // The entry is removed only inside the confirmation callback. Cancelling leaves both
            // the list and the selection untouched.
            ShowMessageDialog (Resources.SettingsPrintingEventsDeleteEventTitle,
            Resources.SettingsPrintingEventsDeleteEventMessage, (b) => { PrintingEvents.Remove (SelectedItem); SelectedItem = null; },
            dialogSettings: DialogSettings.CancelButton);
        }

        /// <summary>
        /// Ability to use the "delete" command in case that there are any printing events.
        /// </summary>
        /// <param name="b">The object to be compared.</param>
        /// <returns>true if there is an item, which can be erased.</returns>
        private bool CanDeleteExecute (object b)
        {
            // Deletion always acts on SelectedItem, so it is allowed only while something is
            // selected.
            return SelectedItem != null;
        }
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PrintingSettingListViewModel" /> class.
        /// </summary>
        public PrintingSettingListViewModel (IEnumerable<PrinterEventing> settings, bool isEnabled) : this ()
        {
            // Runs after the parameterless constructor, then loads the given settings and enabled
            // state.
            Update(settings, isEnabled);
        }
        #endregion

        #region public methods
        /// <summary>
        /// Initializes the settings from a default values.
        /// </summary>
        /// <returns></returns>
        public static PrintingSettingListViewModel Initialize ()
        {
            // This creates an instance marked as holding defaults. A later Update resets
            // HasDefaultValues to false.
            return new PrintingSettingListViewModel ()
            {
                HasDefaultValues = true
            };
        }

        /// <summary>
        /// Saves the current instance.
        /// </summary>
        /// <returns></returns>
        public List<PrinterEventing> Save()
        {
            List<PrinterEventing> result = new List<PrinterEventing> ();

            // The result keeps the order of PrintingEvents. An empty list saves as an empty list,
            // not null.
            foreach (PrintingSettingViewModel item in PrintingEvents)
                result.Add (item.Save ());

            // Only a debug log message is written here; nothing is persisted by this method
            // itself.
            Logger.Log (LogLevels.Debug, string.Format(Resources.SettingsPrintingEventsLogSave));

            return result;
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        /// <exception cref="ArgumentNullException">settings</exception>
        public void Update (IEnumerable<PrinterEventing> settings, bool isEnabled)
        {
            // Null is rejected before anything changes, so the current list and flags stay as they
            // were.
            if (settings == null)
                throw new ArgumentNullException (nameof (settings));
            // Loaded settings are no longer defaults, even when the sequence is empty.
            HasDefaultValues = false;
            // Clearing first makes Update replace the list rather than append, so calling it twice
            // leaves only the second set.
            PrintingEvents.Clear ();

            foreach (PrinterEventing item in settings)
                PrintingEvents.Add (new PrintingSettingViewModel (item, new List< PrintProcessorViewModel > (AvailablePrintProcessors)));

            // IsEnabled is raised only after the list is filled, so bound views see the complete
            // list when it changes.
            IsEnabled = isEnabled;
            Logger.Log (LogLevels.Debug, Resources.SettingsPrintingEventsLogUpdate);
        }

        /// <summary>
        /// Updates the available print processor.
        /// </summary>
        /// <param name="printProcessors">The print processors.</param>
        public void UpdateAvailablePrintProcessor (IEnumerable<PrintProcessorInstance> printProcessors)
        {
            try
            {
                if (printProcessors == null)
                {
                    Logger.Log (LogLevels.Warn, Resources.LogAvailableProcessorNull);
                    return;
                }

                // Select is deferred, so AddRange and each entry's update enumerate it separately.
                // Each pass creates its own PrintProcessorViewModel instances, so the list and the
                // entries never share objects.
                IEnumerable<PrintProcessorViewModel> pps = printProcessors.Select (pp => new PrintProcessorViewModel (pp));
                // If AvailablePrintProcessors is null, these three calls are skipped, yet the
                // entries below are still updated.
                AvailablePrintProcessors?.Clear ();
                AvailablePrintProcessors?.AddRange (pps);
                AvailablePrintProcessors?.NotifyChanges();
                // Entries are updated after the shared list, so both hold the same processor set
                // once this returns without error.
                foreach (PrintingSettingViewModel item in PrintingEvents)
                    item.UpdateAvailablePrintProcessor (pps);
            }
            catch (Exception ex)
            {
                // Any failure is only logged and not rethrown. Changes made before the failure
                // stay in place, so the list and the entries can differ afterwards.
                Logger.Log (LogLevels.Error, ex);
            }
        }

        #endregion

        #region private Methods
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose (bool disposing)
        {
            if (_disposed)
                return;

            // Nothing is released here; the flag makes every later call return at once.
            _disposed = true;
        }
        #endregion
    }
}
