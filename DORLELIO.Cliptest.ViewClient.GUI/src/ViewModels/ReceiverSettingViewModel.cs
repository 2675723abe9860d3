/*
 * Holds the editable state of one receiver setting on the settings page. Update loads a
 * ReceiverSetting into the properties, wraps its COM port in a new RS232SettingsBaseViewModel and
 * creates a fresh ReceiverSettingTestViewModel tied to this instance. Save builds a new
 * ReceiverSetting from the properties and stops the port test. Each setter acts only when the
 * value actually differs; all but IsReceiving and ReceiverTest also set the shared
 * SettingsViewModel.SettingsChanged flag.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;
using System;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class ReceiverSettingViewModel : ViewModelBase
    {
        #region Fields

        ReceiverProtocols protocol;
        string name;
        RS232SettingsBaseViewModel comPort;
        bool isEnabled;
        bool isReceiving;
        bool invertClipStates;
        ReceiverSettingTestViewModel receiverTest;


        #endregion
        #region Properties

        public ReceiverProtocols Protocol
        {
            get => protocol;
            set
            {
                bool changed = (value != protocol);
                if (changed)
                {
                    protocol = value;
                    this.RaisePropertyChanged(nameof(Protocol));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public string Name
        {
            get => this.name;
            set
            {
                bool changed = (value != name);
                if (changed)
                {
                    name = value;
                    this.RaisePropertyChanged(nameof(Name));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public RS232SettingsBaseViewModel ComPort
        {
            get => this.comPort;
            set
            {
                // The cast to Object makes this a reference comparison, so assigning a different
                // instance with equal settings still counts as a change and marks the settings
                // dirty.
                bool changed = ((Object)value != comPort);
                if (changed)
                {
                    comPort = value;
                    this.RaisePropertyChanged(nameof(ComPort));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                bool changed = (value != isEnabled);
                if (changed)
                {
                    isEnabled = value;
                    this.RaisePropertyChanged(nameof(IsEnabled));
                    SettingsViewModel.SettingsChanged = true;
                    // The warning appears only on a false-to-true transition; disabling, or
                    // setting true again, shows nothing.
                    if (isEnabled)
                    {
                        ShowWarningMessage();
                    }

                }
            }
        }
        /// <summary>
        /// Changes here do not mark the settings as changed, although Save still copies the value.
        /// </summary>
        public bool IsReceiving
        {
            get => this.isReceiving;
            set
            {
                bool changed = (value != isReceiving);
                if (changed)
                {
                    isReceiving = value;
                    this.RaisePropertyChanged(nameof(IsReceiving));
                }
            }
        }

        public bool InvertClipStates
        {
            get => invertClipStates;
            set
            {
                bool changed = (value != invertClipStates);
                if (changed)
                {
                    invertClipStates = value;
                    this.RaisePropertyChanged(nameof(InvertClipStates));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public ReceiverSettingTestViewModel ReceiverTest
        {
            get => this.receiverTest;
            set
            {
                bool changed = (value != receiverTest);
                if (changed)
                {
                    receiverTest = value;
                    this.RaisePropertyChanged(nameof(ReceiverTest));
                }
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Update must run first, because ComPort and ReceiverTest are dereferenced here and would
        /// otherwise be null.
        /// </summary>
        public ReceiverSetting Save()
        {
            ReceiverSetting result = new ReceiverSetting
            {
                Name = this.Name,
                ComPort = this.ComPort.SaveChanges(),
                Protocol = this.Protocol,
                IsEnabled = this.IsEnabled,
                InvertClipStates = this.InvertClipStates,
                IsReceiving = this.IsReceiving
            };
            // The port test is stopped after the snapshot is built, so the returned values reflect
            // the state before stopping.
            ReceiverTest.StopComPortTestCommand.Execute(null);
            return result;
        }

        public void Update(ReceiverSetting receiver)
        {
            // Rejecting null here, before any setter runs, leaves the current values untouched.
            if (receiver == null)
            {
                throw new ArgumentNullException(nameof(receiver));
            }
            // Loading goes through the setters, so each differing value raises notifications and
            // sets SettingsChanged. A stored IsEnabled of true replacing false also shows the
            // warning dialog.
            ComPort = new RS232SettingsBaseViewModel(receiver.ComPort);
            Protocol = receiver.Protocol;
            IsEnabled = receiver.IsEnabled;
            InvertClipStates = receiver.InvertClipStates;
            IsReceiving = receiver.IsReceiving;
            Name = receiver.Name;
            // Created last, after all other properties are loaded, and handed this instance; any
            // earlier test view model is replaced.
            ReceiverTest = new ReceiverSettingTestViewModel(this);
        }
        void ShowWarningMessage()
        {
            // With the cancel button disabled, the dialog is a plain notice rather than a real
            // choice.
            var messageBoxDialog = new ConfirmDialogViewModel
            {
                Title = Resources.SettingsReceiverWarningTitle,
                Message = Resources.SettingsReceiverWarningMessage,
                CancelButtonEnabled = false
            };
#pragma warning disable CS4014
            // The returned task is not awaited, so the IsEnabled setter finishes without waiting
            // for the dialog to close.
            DialogManager.ShowDialog(messageBoxDialog, PageViewModelBase.MainWindow);
#pragma warning restore CS4014
        }
        #endregion
    }
}
