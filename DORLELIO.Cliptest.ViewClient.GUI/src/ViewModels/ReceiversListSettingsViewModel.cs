using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    /// <summary>
    /// View model for the list of receivers.
    /// </summary>
    public class ReceiversListSettingsViewModel : ViewModelBase
    {
        #region Properties

        #region Elements
        /// <summary>
        /// Gets the collection of <see cref="ReceiverSettingViewModel"/>.
        /// </summary>
        public ObservableCollection<ReceiverSettingViewModel> Elements
        {
            get;
            private set;
        }
        #endregion

        #region SelectedElement
        /// <summary>
        /// Backing field for <see cref="SelectedElement"/>.
        /// </summary>
        private ReceiverSettingViewModel _SelectedElement;

        /// <summary>
        /// Gets or sets the actual selected element.
        /// </summary>
        public ReceiverSettingViewModel SelectedElement
        {
            get => _SelectedElement;
            set
            {
                // Skips the change notification when the same receiver is set again, so bound
                // views do not refresh for nothing.
                if (value == _SelectedElement) { return; }

                _SelectedElement = value;

                RaisePropertyChanged(nameof(SelectedElement));
            }
        }
        #endregion

        #region HasDefaultValues
        /// <summary>
        /// Backing field for <see cref="HasDefaultValues"/>.
        /// </summary>
        private bool _HasDefaultValues;

        /// <summary>
        /// Gets or sets a value indicating whether the setting currently has default settings in the GUI, not yet saved.
        /// </summary>
        public bool HasDefaultValues
        {
            get => _HasDefaultValues;
            set
            {
                if (value == _HasDefaultValues) { return; }

                _HasDefaultValues = value;

                RaisePropertyChanged(nameof(HasDefaultValues));
            }
        }
        #endregion

        #region AddReceiverCommand
        /// <summary>
        /// Gets the command to add a new <see cref="ReceiverSettingViewModel"/>.
        /// </summary>
        public ICommand AddReceiverCommand { get; private set; }

        /// <summary>
        /// Marked async but awaits nothing; the work runs in the dialog callback, so the method
        /// returns before any receiver is added.
        /// </summary>
        private async void Command_AddReceiver(object parameter)
        {
            ConfirmDialogViewModel dialog = new ConfirmDialogViewModel
            {
                Title = Resources.SettingsReceiverWarningTitle,
                Message = Resources.SettingsReceiverWarningMessage,
                CancelButtonEnabled = false
            };

            DialogManager.ShowDialog(dialog, PageViewModelBase.MainWindow, (d) =>
            {
                // Runs only after the warning dialog closes; with the cancel button disabled, OK
                // is the only way to close it, so adding a receiver always shows the warning
                // first.
                Elements.Add(new ReceiverSettingViewModel(ReceiverSetting.GetDefaults()));

                // A count of exactly one after the add means the list was empty before, so only
                // then is the new receiver selected automatically; an existing selection is never
                // replaced.
                bool isFirst = Elements.Count == 1;

                if (!isFirst) { return; }

                SelectedElement = Elements.FirstOrDefault();
            });
        }
        #endregion

        #region DeleteSelectedCommand
        /// <summary>
        /// Gets the command to delete the actual selected element.
        /// </summary>
        public ICommand DeleteSelectedCommand { get; private set; }

        private void Command_DeleteSelected(Object parameter)
        {
            // The parameter, not SelectedElement, decides what is removed; SelectedElement is left
            // as it is and is not cleared here.
            Elements.Remove((ReceiverSettingViewModel)parameter);
        }

        private Boolean CanExecuteCommand_DeleteSelected(Object parameter)
        {
            // Deletion is only offered when the parameter is a receiver view model, so a null
            // parameter (nothing selected) disables the command.
            return parameter is ReceiverSettingViewModel;
        }
        #endregion

        #endregion

        #region (De)Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiversListSettingsViewModel"/> class. 
        /// </summary>
        public ReceiversListSettingsViewModel(IEnumerable<ReceiverSetting> receivers)
        {
            this.Elements = new ObservableCollection<ReceiverSettingViewModel>();
            // Elements must exist before Update runs, because Update clears and refills it.
            this.Update(receivers);

            this.AddReceiverCommand = new RelayCommand(this.Command_AddReceiver);
            this.DeleteSelectedCommand = new RelayCommand(this.Command_DeleteSelected, this.CanExecuteCommand_DeleteSelected);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Access is used to save the state of this object before saving settings.
        /// </summary>
        public List<ReceiverSetting> Save()
        {
            // Builds a new list each call in the order of Elements; an empty Elements gives an
            // empty list, not null.
            List<ReceiverSetting> list = new List<ReceiverSetting>();

            foreach (ReceiverSettingViewModel element in this.Elements)
            {
                // Each element saves its own state, so edits made in the individual receiver view
                // models are carried into the result.
                list.Add(element.Save());
            }

            // * Logging
            Logger.Log(LogLevels.Trace, String.Format(@"Calling {0}.", nameof(ReceiversListSettingsViewModel.Save)));

            return list;
        }

        /// <summary>
        /// Creates a default instance of the <see cref="ReceiversListSettingsViewModel"/> class.
        /// </summary>
        public static ReceiversListSettingsViewModel Initialize()
        {
            // The constructor calls Update, which clears HasDefaultValues; the initializer runs
            // after the constructor, so the flag ends up true.
            ReceiversListSettingsViewModel result = new ReceiversListSettingsViewModel(new List<ReceiverSetting>())
            {
                HasDefaultValues = true,
            };

            return result;
        }

        /// <summary>
        /// Update of the presented information.
        /// </summary>
        public void Update(IEnumerable<ReceiverSetting> receivers)
        {
            // Checked before anything is cleared, so a null argument leaves the current list,
            // selection and default flag untouched.
            if (receivers == null) { throw new ArgumentNullException(nameof(receivers)); }

            // The GUI is using different data now
            this.HasDefaultValues = false;

            // Resetting
            this.Elements.Clear();
            foreach (ReceiverSetting receiver in receivers)
            {
                this.Elements.Add(new ReceiverSettingViewModel(receiver));
            }

            // Selects the first receiver, or null when the list is empty, so a selection from the
            // previous list never survives a refresh.
            this.SelectedElement = this.Elements.FirstOrDefault();

            // * Logging
            Logger.Log(LogLevels.Trace, String.Format(@"Calling {0}.", nameof(ReceiversListSettingsViewModel.Update)));
        }
        #endregion
    }
}
