/*
 * Lets a debug page inject fake scanner messages and clip status updates into the communication
 * channel, as if they came from hardware. Bound properties hold what the user typed, and the two
 * commands pack that input into a DataContainer and pass it to Communication.SendData. After a
 * send, SendPossible turns false. It turns true again only when a response or an exception arrives
 * for either of those two process actions, and only the clip status command waits on it. Scans
 * need the decoding configuration that arrives with the SettingsLoaded event, and Dispose detaches
 * all three event handlers.
 */
namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels {
    using DORLELIO.Cliptest.Base.Misc;
    using DORLELIO.Cliptest.DataAccess;
    using System.Windows;
    using DORLELIO.Cliptest.ViewClient.GUI.Events;
    using System;
    using DORLELIO.Cliptest.Base.Events;
    using DORLELIO.Cliptest.Base.DataTypes;
    using System.Linq;
    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using DORLELIO.Cliptest.Base.DataTypes.Receiver;
    using DORLELIO.Cliptest.Base.ClientSettings;
    using DORLELIO.Cliptest.Base.GUI.ViewModels;
    public partial class DebugModeViewModel : PageViewModelBase
    {
        /// <summary>
        /// Stays null until OnSettingsLoaded runs, and while it is null SimulateScan does nothing
        /// at all.
        /// </summary>
        private ScannerMessageConfiguration scannerMessageConfiguration;
        private SettingsViewModel clientSettings;
        private string scanMessage;
        private ScannerMessageType scanType;
        private ObservableCollection<string> scanMessageAutoComplete;
        private string clipStatusAddress;
        private ClipState clipStatusState;
        private ObservableCollection<string> clipStatusAddressAutoComplete;
        /// <summary>
        /// Cleared after every simulated send and set again by OnResponseReceived or
        /// OnExceptionOccured, so at most one clip status simulation is waiting for a reply at a
        /// time.
        /// </summary>
        private bool sendPossible;
        private bool clipSimulationAllowed;
        /// <summary>
        /// Every setter below follows one pattern: it stores the value and raises PropertyChanged
        /// only when the new value differs, so assigning the same value again fires no
        /// notification.
        /// </summary>
        public SettingsViewModel ClientSettings {
            get {
                return clientSettings;
            }
            set {
                if (value != clientSettings) {
                    clientSettings = value;
                    this.RaisePropertyChanged(nameof(ClientSettings));
                }
            }
        }
        public string ScanMessage {
            get {
                return scanMessage;
            }
            set {
                if (value != scanMessage) {
                    scanMessage = value;
                    this.RaisePropertyChanged(nameof(ScanMessage));
                }
            }
        }
        public ScannerMessageType ScanType {
            get {
                return scanType;
            }
            set {
                if (value != scanType) {
                    scanType = value;
                    this.RaisePropertyChanged(nameof(ScanType));
                }
            }
        }
        public ObservableCollection<string> ScanMessageAutoComplete {
            get {
                return scanMessageAutoComplete;
            }
            set {
                if (value != scanMessageAutoComplete) {
                    scanMessageAutoComplete = value;
                    this.RaisePropertyChanged(nameof(ScanMessageAutoComplete));
                }
            }
        }
        public string ClipStatusAddress {
            get {
                return clipStatusAddress;
            }
            set {
                if (value != clipStatusAddress) {
                    clipStatusAddress = value;
                    this.RaisePropertyChanged(nameof(ClipStatusAddress));
                }
            }
        }
        public ClipState ClipStatusState {
            get {
                return clipStatusState;
            }
            set {
                if (value != clipStatusState) {
                    clipStatusState = value;
                    this.RaisePropertyChanged(nameof(ClipStatusState));
                }
            }
        }
        public ObservableCollection<string> ClipStatusAddressAutoComplete {
            get {
                return clipStatusAddressAutoComplete;
            }
            set {
                if (value != clipStatusAddressAutoComplete) {
                    clipStatusAddressAutoComplete = value;
                    this.RaisePropertyChanged(nameof(ClipStatusAddressAutoComplete));
                }
            }
        }
        public bool SendPossible {
            get {
                return sendPossible;
            }
            set {
                if (value != sendPossible) {
                    sendPossible = value;
                    this.RaisePropertyChanged(nameof(SendPossible));
                }
            }
        }
        public bool ClipSimulationAllowed {
            get {
                return clipSimulationAllowed;
            }
            set {
                if (value != clipSimulationAllowed) {
                    clipSimulationAllowed = value;
                    this.RaisePropertyChanged(nameof(ClipSimulationAllowed));
                }
            }
        }
        public ICommand SimulateScanCommand { get; private set; }
        private void SimulateScan(object obj)
        {
            if (scannerMessageConfiguration != null) {
                // Turns the raw typed text into a ScannerMessage with data and type, using the
                // configuration captured from the loaded settings.
                var scanmsg = RS232Scanner.DecodeMessage(ScanMessage, scannerMessageConfiguration);
                var dc = new DataContainer(ProcessActions.ScannerMessageReceived, Helper.Serialize<ScannerMessage>(scanmsg));
                Logger.Log(Base.DataTypes.Enums.LogLevels.Debug, $"Simulate Message Data:[{scanmsg.Data}] Type:[{scanmsg.MessageType}]");
                Communication.SendData(dc);
                // The autocomplete collection is bound to the view, so it is updated on the UI
                // thread; Invoke runs HandleScanInputChange there and waits until it has finished.
                Application.Current.Dispatcher.Invoke(new Action(HandleScanInputChange));
            }
        }
        /// <summary>
        /// The scan command only needs non-empty text, not SendPossible, so scans can be sent again
        /// before a reply arrives.
        /// </summary>
        private bool CanSimulateScan(object obj)
        {
            return !string.IsNullOrEmpty(ScanMessage);
        }
        public ICommand SimulateClipStatusCommand { get; private set; }
        private void SimulateClipStatus(object obj)
        {
            var cs = new ClipStatus() { State = ClipStatusState, Address = ClipStatusAddress };
            Logger.Log(Base.DataTypes.Enums.LogLevels.Debug, $"Simulate Clip Status Address:[{cs.Address}] Type:[{cs.State}]");
            var dc = new DataContainer(ProcessActions.ClipStatusUpdate, Helper.Serialize<ClipStatus>(cs));
            Communication.SendData(dc);
            // Remembers the address for later suggestions, and Contains keeps the list free of
            // duplicates.
            if (!ClipStatusAddressAutoComplete.Contains(ClipStatusAddress)) {
                ClipStatusAddressAutoComplete.Add(ClipStatusAddress);
            }
            // Disables the clip status command until OnResponseReceived or OnExceptionOccured
            // re-enables it.
            SendPossible = false;
        }
        private bool CanSimulateClipStatus(object obj)
        {
            return SendPossible;
        }
        private void OnSettingsLoaded(object sender, SettingsSavedEventArgs e)
        {
            scannerMessageConfiguration = e.Settings.ClientSettings.ScannerMessageConfiguration;
        }
        private void OnExceptionOccured(object sender, ExceptionOccuredEventArgs e)
        {
            // A failed send also re-enables sending; without this, one exception would leave
            // SendPossible false and the clip status command dead for good.
            if (e.ProcessAction == ProcessActions.ScannerMessageReceived || e.ProcessAction == ProcessActions.ClipStatusUpdate) {
                SendPossible = true;
            }
        }
        private void OnResponseReceived(object sender, DataExchangeEventArgs e)
        {
            // Replies for other process actions are ignored, so unrelated traffic cannot re-enable
            // the command early.
            if (e.DataContainer.ProcessAction == ProcessActions.ScannerMessageReceived || e.DataContainer.ProcessAction == ProcessActions.ClipStatusUpdate) {
                SendPossible = true;
            }
        }
        /// <summary>
        /// The _disposed flag makes repeated calls harmless, and the event handlers are only
        /// detached when called with disposing true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed) {
                if (disposing) {
                    Communication.ExceptionOccured -= OnExceptionOccured;
                    Communication.ResponseReceived -= OnResponseReceived;
                    SettingsViewModel.SettingsLoaded -= OnSettingsLoaded;
                }
                _disposed = true;
            }
        }
        /// <summary>
        /// Records the sent scan text as a suggestion unless it is already in the list, then clears
        /// SendPossible as a clip status send does.
        /// </summary>
        private void HandleScanInputChange()
        {
            if (!ScanMessageAutoComplete.Contains(ScanMessage)) {
                ScanMessageAutoComplete.Add(ScanMessage);
            }
            SendPossible = false;
        }
    }
}
