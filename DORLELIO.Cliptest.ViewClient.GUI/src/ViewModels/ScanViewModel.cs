/*
 * Turns text typed into ScanInput by a keyboard-style USB scanner into decoded scanner messages.
 * Text accumulates in ScanInput until an assignment ends with UsbScanner's escape sequence. The
 * stored text is then decoded using DecoderConfiguration and UsbScanner's address stamping length,
 * published through ScanReceived and cleared. UsbScanner and DecoderConfiguration must be set
 * before a terminated scan arrives.
 */
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using System;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class ScanViewModel : DashboardViewModelBase
    {
        /// <summary>
        /// Raised synchronously from the ScanInput setter, once for each terminated scan.
        /// </summary>
        public event EventHandler<ScannerReceivedEventArgs> ScanReceived;

        protected void OnScanReceived(ScannerReceivedEventArgs e)
        {
            ScanReceived?.Invoke(this, e);
        }

        private string _scanInput;
        public string ScanInput
        {
            get
            {
                return _scanInput;
            }

            set
            {
                // Decoding happens only when an escape sequence is configured; otherwise text just
                // accumulates. The decoder gets the previously stored text, which does not include
                // the escape sequence, rather than the incoming value.
                if( !String.IsNullOrEmpty(UsbScanner.EscapeSequence) && value.EndsWith(UsbScanner.EscapeSequence))
                {
                    var data = RS232Scanner.DecodeMessage(_scanInput, DecoderConfiguration,
                        UsbScanner.AddressStampingLength);

                    OnScanReceived(new ScannerReceivedEventArgs { Data = data });
                    // Clearing the text and then raising the change notification empties the bound
                    // input, so the next scan starts fresh.
                    _scanInput = String.Empty;
                }
                else
                {
                    // An unchanged value returns early without raising a notification.
                    if (value == _scanInput)
                    {
                        return;
                    }

                    _scanInput = value;
                }

                RaisePropertyChanged(nameof(ScanInput));
            }
        }
        
        private ScannerSettingViewModel _usbScanner;
        public ScannerSettingViewModel UsbScanner
        {
            get
            {
                return _usbScanner;
            }

            set
            {
                bool hasChanged = value != _usbScanner;

                if (hasChanged is false)
                {
                    return;
                }

                _usbScanner = value;
                RaisePropertyChanged(nameof(UsbScanner));
            }
        }

        private ScannerMessageConfiguration _scannerMessageconfiguration;

        public ScannerMessageConfiguration DecoderConfiguration
        {
            get
            {
                return _scannerMessageconfiguration;
            }

            set
            {
                bool hasChanged = value != _scannerMessageconfiguration;

                if (hasChanged is false)
                {
                    return;
                }

                _scannerMessageconfiguration = value;
                RaisePropertyChanged(nameof(DecoderConfiguration));
            }
        }

        #region IDisposable

        protected override void Dispose(bool disposing)
        {
            // This only records disposal; nothing is released here.
            if (!_disposed)
            {
                _disposed = true;
            }
        }

        #endregion

        /// <summary>
        /// The three test lifecycle overrides are left empty, so this view model does not react to
        /// test events.
        /// </summary>
        public override void TestStarted(object sender, Base.GUI.Events.TestChangedEventArgs e)
        {
        }

        public override void TestChanged(object sender, Base.GUI.Events.TestChangedEventArgs e)
        {
        }

        public override void TestFinished(object sender, Base.GUI.Events.TestChangedEventArgs e)
        {
        }
    }
}
