using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.MasterData.GUI.Properties;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>
    /// Inherits from <see cref="ClipExchangeViewModelBase"/>. Handels the selecton clip processin of press data.
    /// </summary>
    public class ClipSelectionPressViewModel : ClipExchangeViewModelBase
    {
        #region fields

        private bool requestStarted;
        private bool clipPressingIsStarted;

        // Values of ComboBox
        private KeyValuePair<string, string> selectedAddress;
        private ObservableCollection<KeyValuePair<string, string>> addresses;
        private SettingsViewModel settings;

        // Commands        
        private ICommand startClipPressingCommand;
        private ICommand stopClipPressingCommand;

        #endregion

        #region events

        /// <summary>
        /// Event gets thrown to inform about that teaching has been started.
        /// </summary>
        public event EventHandler TeachingStarted;

        /// <summary>
        /// Event gets thrown to inform about that teaching has been stopped.
        /// </summary>
        public event EventHandler TeachingStopped;

        #endregion

        #region constructors

        /// <summary>
        /// Creates a new instance of the <see cref="ClipSelectionPressViewModel"/> class.
        /// </summary>
        public ClipSelectionPressViewModel()
        {
            this.Addresses = new ObservableCollection<KeyValuePair<string, string>>();
            this.StartClipPressingCommand = new RelayCommand(this.StartClipPressingCommandExecute, this.StartClipPressingCanExecute);
            this.StopClipPressingCommand = new RelayCommand(this.StopClipPressingCommandExecute, this.StopClipPressingCommandCanExecute);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ClipSelectionPressViewModel"/> class.
        /// </summary>
        public ClipSelectionPressViewModel(string description, ObservableCollection<Clip> clips, SettingsViewModel settings, bool clipFromMasterData)
            : this()
        {
            this.Clips = clips;
            this.Description = description;
            this.ClipFromMasterData = clipFromMasterData;
            this.Settings = settings;
        }

        #endregion

        #region properties

        /// <summary>
        /// Indicates whether a request has been started or not.
        /// </summary>
        public bool RequestStarted
        {
            get { return this.requestStarted; }
            set 
            {
                if (this.requestStarted != value)
                {
                    this.requestStarted = value;
                    this.RaisePropertyChanged(nameof(this.RequestStarted));
                }
            }
        }

        /// <summary>
        /// Indicates whether clip pressing has been started or not.
        /// </summary>
        public bool ClipPressingIsStarted
        {
            get { return this.clipPressingIsStarted; }
            set
            {
                if (this.clipPressingIsStarted != value)
                {
                    this.clipPressingIsStarted = value;
                    this.RaisePropertyChanged(nameof(this.ClipPressingIsStarted));
                }
            }
        }

        /// <summary>
        /// Selected machine address.
        /// </summary>
        public KeyValuePair<string, string> SelectedAddress
        {
            get { return this.selectedAddress; }
            set
            {
                // There is no equality check, so assigning the same address again still
                // re-resolves SelectedClip.
                this.selectedAddress = value;
                this.RaisePropertyChanged(nameof(this.SelectedAddress));
                this.SetClipFromSelectedAddress();
            }
        }

        /// <summary>
        /// List of all known addresses.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> Addresses
        {
            get { return this.addresses; }
            set
            {
                if (this.addresses != value)
                {
                    this.addresses = value;
                    this.RaisePropertyChanged(nameof(this.Addresses));
                }
            }
        }

        /// <summary>
        /// Teaching settings.
        /// </summary>
        public SettingsViewModel Settings
        {
            get { return this.settings; }
            set { if (this.settings != value) { this.settings = value; this.RaisePropertyChanged(nameof(this.Settings)); } }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Starts the clip pressing process.
        /// </summary>
        public ICommand StartClipPressingCommand
        {
            get { return this.startClipPressingCommand; }
            private set { this.startClipPressingCommand = value; }
        }

        private void StartClipPressingCommandExecute(object arg)
        {
            // Attach to events.
            Communication.ResponseReceived += this.OnResponseReceived;
            Communication.ExceptionOccured += this.OnExceptionOccured;
            Communication.DataChanged += this.OnClientCallback;

            // Inform outside that request starts processing.
            this.RequestStarted = true;

            // Send request to start clip pressing.
            ClipTeachingMessage requestMessage = new ClipTeachingMessage(MessageType.StartClipPressing, this.Settings.Teaching.MinPressCount, this.Settings.Teaching.MinPressDuration,
                                                                         this.Settings.Teaching.MaxPressDuration, this.Settings.Teaching.PressCountTimeout);
            Communication.SendClipExchangeMessage(ProcessActions.ClipExchange, requestMessage);
        }

        private bool StartClipPressingCanExecute(object arg)
        {
            // Only allow command execution if clip pressing is not running and communication is not in progress.
            return !this.ClipPressingIsStarted && !this.requestStarted;
        }

        /// <summary>
        /// Stops the clip pressing process.
        /// </summary>
        public ICommand StopClipPressingCommand
        {
            get { return this.stopClipPressingCommand; }
            private set { this.stopClipPressingCommand = value; }
        }

        private void StopClipPressingCommandExecute(object arg)
        {
            // Send request to stop clip pressing.
            ClipTeachingMessage requestMessage = new ClipTeachingMessage(MessageType.StopClipPressing);
            // Setting RequestStarted before sending disables both commands until the stop response
            // or an exception resets it.
            this.RequestStarted = true;
            Communication.SendClipExchangeMessage(ProcessActions.ClipExchange, requestMessage);
        }

        private bool StopClipPressingCommandCanExecute(object arg)
        {
            // Only allow command execution if clip pressing is running and communication is not in progress.
            return this.ClipPressingIsStarted && !this.requestStarted;
        }

        #endregion

        #region methods

        private void OnClipPressingStarted()
        {
            // Inform cutter that ClipPressing has been started.
            this.ClipPressingIsStarted = true;

            // Inform further listeners as well.
            this.TeachingStarted?.Invoke(this, EventArgs.Empty);
        }

        private void OnClipPressingStopped()
        {
            // Inform cutter that ClipPressing has been stopped.
            this.ClipPressingIsStarted = false;

            // Inform further listeners as well.
            this.TeachingStopped?.Invoke(this, EventArgs.Empty);
        }

        private void OnExceptionOccured(object sender, ExceptionOccuredEventArgs e)
        {
            // Restart view.
            if (e.ProcessAction == ProcessActions.ClipExchange)
            {
                this.RequestStarted = false;
                this.OutputException(e.Exception);
            }
        }

        #region event handling

        private void OnResponseReceived(object sender, DataExchangeEventArgs e)
        {
            // Only ClipExchange responses are handled. Every other process action leaves this view
            // unchanged.
            switch (e.DataContainer.ProcessAction)
            {
                // Response to a clip pressing request.
                case ProcessActions.ClipExchange:
                    // The payload is read as TeachingMessageBase only to get its Type. Unknown
                    // types are dropped.
                    switch (Helper.Deserialize<TeachingMessageBase>(e.DataContainer.Data).Type)
                    {
                        case MessageType.StartClipPressing:
                            this.OnInitRequestReceived();
                            break;
                        case MessageType.StopClipPressing:
                            this.OnStopRequestReceived(e.DataContainer);
                            break;
                        default:
                            return;
                    }
                    break;
                default:
                    return;
            }
        }

        // Data callback event handler, when cutter sends data.
        private void OnClientCallback(object sender, ClientCallbackEventArgs e)
        {
            // Of the data pushed by the machine, only SpeedOptimize containers are turned into
            // addresses here.
            if (e.DataContainer.ProcessAction == ProcessActions.SpeedOptimize)
            {
                this.OnLimitTestCallback(Helper.Deserialize<TeachingMessageBase>(e.DataContainer.Data));
            }
        }

        #endregion

        #endregion

        #region support methods

        private void OutputException(Exception ex)
        {
            // Reset view.
            if (this.ClipPressingIsStarted)
            {
                this.ClipPressingIsStarted = false;
            }

            // Output error on master data.
            Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.LogFileAndDebug);

            // Output error in info section.
            this.ShowMessageDialog(Resources.CommunicationExceptionTitle, ex.Message);

            // Reset communication state.
            this.OnClipPressingStopped();

            // Reset view.
            this.RequestStarted = false;

            // Disconnect from events.
            Communication.ResponseReceived -= this.OnResponseReceived;
            Communication.ExceptionOccured -= this.OnExceptionOccured;
            Communication.DataChanged -= this.OnClientCallback;
        }

        private void OnInitRequestReceived()
        {
            // Clip pressing has been started.
            this.OnClipPressingStarted();

            // Communication no more running.
            this.RequestStarted = false;

            // Reset selection.
            this.SelectedClip = null;
            this.Addresses.Clear();
        }

        private void OnStopRequestReceived(DataContainer response)
        {
            // Clip pressing has been stopped.
            this.OnClipPressingStopped();

            // Communication no more running.
            this.RequestStarted = false;

            // Log the result if stopping did not succeed.
            if (response.Result.Code != ResultCode.Success)
            {
                Logger.Log(LogLevels.Warn, response.Result.Message, LogDestination.LogFileAndDebug);
            }

            // Disconnect from events.
            Communication.ResponseReceived -= this.OnResponseReceived;
            Communication.ExceptionOccured -= this.OnExceptionOccured;
            Communication.DataChanged -= this.OnClientCallback;
        }

        // Delegate handler, when server sends its limit found response.
        private void OnLimitTestCallback(TeachingMessageBase clipExchangeMessage)
        {
            // Ignore messages without address.
            if (string.IsNullOrEmpty(clipExchangeMessage.Address))
            {
                return;
            }

            // Ignore addresses that are already known.
            if (this.Addresses.Any(kvp => kvp.Key == clipExchangeMessage.Address))
            {
                return;
            }

            // An empty Value means the address is usable. A non-empty Value is the message shown
            // to the operator.
            string errorMessage = string.Empty;

            // Only accept addresses that are in combination with the requested clip name.
            Clip clip = this.Clips.FirstOrDefault(clp => clp.Address.Equals(clipExchangeMessage.Address));
            if (clip == null && this.ClipFromMasterData)
            {
                errorMessage = Resources.ClipSelectionErrorAddressMasterData;
            }
            if (clip != null && !this.ClipFromMasterData)
            {
                errorMessage = Resources.ClipSelectionErrorAddressInUse;
            }

            // Add new address.
            this.Addresses.Add(new KeyValuePair<string, string>(clipExchangeMessage.Address, errorMessage));
        }

        /// <summary>
        /// Restarts this view.
        /// </summary>
        public void Restart()
        {
            // Reset selected clip.
            this.SelectedClip = null;

            // Reset address.
            this.Addresses.Clear();

            // Reset view.
            this.RequestStarted = false;
        }

        private void SetClipFromSelectedAddress()
        {
            // No integrity checks here, because this viewmodel uses a reduced Clip class.
            if (!this.ClipFromMasterData)
            {
                // For the default KeyValuePair, the Key is null, which gives a Clip with a null
                // address.
                KeyValuePair<string, string> kvp = this.SelectedAddress;
                // This builds a new clip from the address alone, with 0 as the second value,
                // because such a clip does not yet exist in master data.
                this.SelectedClip = new Clip(kvp.Key, 0);
                return;
            }

            // Find the clip.
            this.SelectedClip = this.Clips.FirstOrDefault(clp => clp.Address.Equals(this.SelectedAddress.Key));
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Frees all managed and unmanaged resources.
        /// </summary>
        /// <param name="disposing">True if managed and unmanaged resources should be disposed; otherwise false.</param>
        protected override void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls harmless. Detaching handlers that were never
            // attached has no effect.
            if (!this._disposed)
            {
                if (disposing)
                {
                    // free managed resources
                    Communication.ResponseReceived -= this.OnResponseReceived;
                    Communication.ExceptionOccured -= this.OnExceptionOccured;
                    Communication.DataChanged -= this.OnClientCallback;
                }
                this._disposed = true;
            }
        }

        #endregion
    }
}
