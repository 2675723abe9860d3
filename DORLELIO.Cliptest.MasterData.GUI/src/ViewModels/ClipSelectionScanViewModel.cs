/*
 * Exposes a scanner to a selection view, keeps the latest scanned address with its time stamp, and
 * checks that address to choose the clip to use. The start command builds a ScannerOperations
 * object from the saved scanner and message settings, subscribes to its DataReceived event and
 * starts it. Each event fills LastScan and LastScanTimeStamp. When LastScan is checked through the
 * IDataErrorInfo indexer, the indexer returns an error message and also sets SelectedClip. The
 * stop command and Dispose both release the scanner object, and ClipScanningIsStarted decides
 * which of the two commands can run.
 */
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.MasterData.GUI.Scanner;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DORLELIO.Cliptest.MasterData.GUI.Properties;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public class ClipSelectionScanViewModel : ClipExchangeViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Null until a successful start request creates it. The stop command and Dispose set it
        /// back to null, so neither releases the same object twice.
        /// </summary>
        private ScannerOperations scannerOperations;

        private string _lastScan;
        public string LastScan
        {
            get { return _lastScan; }
            set
            {
                if (value == _lastScan) return;
                _lastScan = value;
                RaisePropertyChanged(nameof(LastScan));
            }
        }

        private DateTime _lastScanTimeStamp;
        public DateTime LastScanTimeStamp
        {
            get { return _lastScanTimeStamp; }
            set
            {
                if (value == _lastScanTimeStamp) return;
                _lastScanTimeStamp = value;
                RaisePropertyChanged(nameof(LastScanTimeStamp));
            }
        }

        private bool _clipScanningIsStarted;

        /// <summary>
        /// Both can-execute checks read this flag, so only one of the start and stop commands is
        /// available at a time.
        /// </summary>
        public bool ClipScanningIsStarted
        {
            get { return _clipScanningIsStarted; }
            set
            {
                if (value != _clipScanningIsStarted)
                {
                    _clipScanningIsStarted = value;
                    RaisePropertyChanged(nameof(ClipScanningIsStarted));
                }
            }
        }

        private SettingsViewModel _settings;
        public SettingsViewModel Settings
        {
            get { return _settings; }
            set
            {
                if (value != _settings)
                {
                    _settings = value;
                    RaisePropertyChanged(nameof(Settings));
                }
            }
        }

        /// <summary>
        /// The object-level error is always empty, so errors are reported only per property through
        /// the indexer.
        /// </summary>
        public string Error => string.Empty;

        public ClipSelectionScanViewModel(string description, ObservableCollection<Clip> clips, SettingsViewModel settings, bool clipFromMasterData) : base(description, clips, clipFromMasterData)
        {
            Settings = settings;
            StopClipScanningCommand = new RelayCommand(StopClipScanning, CanStopClipScanning);
            StartClipScanningCommand = new RelayCommand(StartClipScanning, CanStartClipScanning);
        }

        public ICommand StartClipScanningCommand { get; private set; }
        private void StartClipScanning(object b)
        {
            // With the scanner disabled, no ScannerOperations object is created and the flag stays
            // false, so the start command remains available.
            if (!Settings.Scanner.IsEnabled)
            {
                ClipScanningIsStarted = false;
                ShowMessageDialog(Resources.ClipExchangeScanSelectionErrorTitle, Resources.ClipExchangeScanSelectionScannerDisabledErrorMessage);
                return;
            }

            // The settings are saved at this point, so the new scanner uses the values current at
            // start time.
            scannerOperations = new ScannerOperations(Settings.Scanner.Save(), Settings.ScannerMessageConfiguration.Save());
            scannerOperations.DataReceived += HandleScannedData;
            // The flag takes the result of Start, so a failed start keeps the start command
            // enabled and the stop command disabled.
            ClipScanningIsStarted = scannerOperations.Start();
            if (!ClipScanningIsStarted)
            {
                //Error
                ShowMessageDialog(Resources.ClipExchangeScanSelectionErrorTitle, Resources.ClipExchangeScanSelectionScannerNotStartedMessage);
                return;
            }

            SignalScanningStarted();
        }

        public ICommand StopClipScanningCommand { get; private set; }
        private void StopClipScanning(object b)
        {

            // The null check makes a stop request without a running scanner do nothing, and it
            // keeps ScanningStopped from being raised twice.
            if (scannerOperations != null)
            {
                scannerOperations.Stop();
                // The handler is removed before disposal, so no late data can reach this view
                // model.
                scannerOperations.DataReceived -= HandleScannedData;
                scannerOperations.Dispose();
                scannerOperations = null;
                ClipScanningIsStarted = false;

                SignalScanningStopped();
            }
        }

        private bool CanStopClipScanning(object b)
        {
            return ClipScanningIsStarted;
        }
        private bool CanStartClipScanning(object b)
        {
            return !ClipScanningIsStarted;
        }

        public event EventHandler ScanningStarted;
        private void SignalScanningStarted()
        {
            // The flag is set before the event is raised, so handlers already see the new state.
            ClipScanningIsStarted = true;
            if (ScanningStarted != null)
            {
                ScanningStarted(this, EventArgs.Empty);
            }
        }

        public event EventHandler ScanningStopped;
        private void SignalScanningStopped()
        {
            // The flag is cleared before the event is raised, so handlers already see the stopped
            // state.
            ClipScanningIsStarted = false;
            if (ScanningStopped != null)
            {
                ScanningStopped(this, EventArgs.Empty);
            }
        }

        private void HandleScannedData(object sender, ScannerReceivedEventArgs e)
        {
            // Data from a non-null event is stored and the method returns. The log line below runs
            // only when no event arguments arrive.
            if (e != null)
            {
                LastScan = e.Data.Data;
                LastScanTimeStamp = e.Data.TimeStamp;
                return;
            }
            Logger.Log(LogLevels.Trace, $"Address '{_lastScan}' received", default(LogDestination));
        }

        #region IDataErrorInfo Members

        /// <summary>
        /// Runs when the LastScan binding is checked. Besides returning a message, it sets
        /// SelectedClip, so the selection follows the latest validated scan.
        /// </summary>
        public string this[string callerName]
        {
            get
            {
                string message;
                if (callerName == nameof(LastScan))
                {
                    //check if master or tdms file is loaded and if the clip is actually in the list
                    var selected = Clips.FirstOrDefault(b => b.Address.Equals(LastScan));
                    if (string.IsNullOrEmpty(LastScan))
                    {
                        message = Resources.ClipSelectionErrorAddressEmpty;
                        SelectedClip = null;
                    }
                    else if (!IsValidAddress(LastScan))
                    {
                        message = Resources.ClipSelectionErrorAddressFormat;
                        SelectedClip = null;
                    }
                    else if (selected == null && ClipFromMasterData)
                    {
                        message = Resources.ClipSelectionErrorAddressMasterData;
                        SelectedClip = null;
                    }
                    else
                    {
                        message = string.Empty;
                        // Without master data, any valid address makes a new clip. An address
                        // already in Clips still produces that new clip, together with a warning
                        // message.
                        if (!ClipFromMasterData)
                        {
                            SelectedClip = new Clip(LastScan, 0); //Support new clip -> This has to be set otherwise the OK-Button is disabled...
                                                                //Show warning if clip is in use already
                            if (selected != null)
                                message = Resources.ClipSelectionErrorAddressInUse;
                        }
                        else
                            SelectedClip = selected; //Clip must exist in tdms
                    }

                    return message;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Accepts exactly eight hex digits. For example, "0000ABCD" and "FFFFFFFF" parse and pass,
        /// while "12345G78" fails TryParse and "ABCD" fails the length check.
        /// </summary>
        private bool IsValidAddress(string value)
        {
            if (value == null)
                return false;

            if (string.IsNullOrEmpty(value.Trim()))
                return false;

            // The length is checked on the trimmed text, but TryParse gets the untrimmed value,
            // and HexNumber allows whitespace before and after the digits.
            if (value.Trim().Length != 8)
                return false;

            if (!int.TryParse(value, System.Globalization.NumberStyles.HexNumber, null, out var b))
                return false;

            return true;
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            // When disposing is false, the scanner object is left alone. In both cases the object
            // is marked as disposed.
            if (disposing)
            {
                if (scannerOperations != null)
                {
                    scannerOperations.Dispose();
                    scannerOperations = null;
                }
            }

            this._disposed = true;

        }
        #endregion
    }
}
