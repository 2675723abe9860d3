using System;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.GUI.Properties;
using DORLELIO.Cliptest.Base.Events;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
    /// <summary>
    /// Viewmodel used to test the settings provided to the receiver to recieve packets till the last packet
    /// </summary>
    public partial class ReceiverSettingTestViewModel : PageViewModelBase
    {
        /// <summary>
        /// Store whether to continue testing or stop.
        /// </summary>
        private bool isReceiving;

        /// <summary>
        /// Store the viewmodel.
        /// </summary>
        private ReceiverSettingViewModel _receiverViewModel;

        /// <summary>
        /// Store the receiver model.
        /// </summary>
        private RS232Receiver _receiver;

        /// <summary>
        /// Store received clip data
        /// </summary>
        private ExtendedObservableCollection<ClipStatus> _receivedData;

        /// <summary>
        /// Store the error message
        /// </summary>
        private string lastError;
        /// <summary>
        /// Check whether the receiver test is running.
        /// </summary>
        public bool IsReceiving
        {
            get { return isReceiving; }
            set
            {
                // An unchanged value returns early so no redundant change notification is raised.
                if (value == isReceiving) { return; }

                isReceiving = value;
                RaisePropertyChanged(nameof(IsReceiving));
            }
        }
        /// <summary>
        /// Get the clip status data.
        /// </summary>
        public ExtendedObservableCollection<ClipStatus> ReceivedData
        {
            get
            {
                return _receivedData;
            }
            set
            {
                if (value == _receivedData) { return; }

                _receivedData = value;
                RaisePropertyChanged(nameof(ReceivedData));
            }
        }
        /// <summary>
        /// Get the last error message.
        /// </summary>
        public string LastError
        {
            get
            {
                return lastError;
            }
            set
            {
                if (value == lastError) { return; }

                lastError = value;
                RaisePropertyChanged(nameof(LastError));
            }
        }

        /// <summary>
        /// Command to start receiver test.
        /// </summary>
        public ICommand StartComPortTestCommand { get; private set; }

        /// <summary>
        /// Start the receiver test
        /// </summary>
        /// <param name="obj"></param>
        private void DoStartReceiverTest(object obj)
        {
            // The previous error and records are cleared so only results from this run are shown.
            LastError = string.Empty;
            ReceivedData.Clear();
            DoStartReceiver();
        }
        /// <summary>
        /// Only allow to start receiver when receiver isn't running.
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        private bool CanStartReceiverTest(object a)
        {
            // This is the inverse of CanStopReceiverTest, so at most one of the two commands is
            // enabled at a time.
            return IsReceiving == false;
        }
        /// <summary>
        /// Command to stop receiver test.
        /// </summary>
        public ICommand StopComPortTestCommand { get; private set; }

        /// <summary>
        /// Handle stop event to stop the receiver test.
        /// </summary>
        /// <param name="a"></param>
        private void DoStopReceiverTest(object a)
        {
            StopReceiverTest();
        }
        /// <summary>
        /// Only allow to stop receiver when the receiver is running.
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        private bool CanStopReceiverTest(object a)
        {
            return IsReceiving == true;
        }
        /// <summary>
        /// internal function to start the receiver
        /// </summary>
        private void DoStartReceiver()
        {
            try
            {
                // Any previous receiver is stopped first, so its port is released and its handlers
                // are detached before a new receiver opens the port.
                DoStopReceiver();
                _receiver = new(_receiverViewModel.Save());
                _receiver.DataReceived += ReceiverDataReceived;
                _receiver.ErrorOccured += ReceiverErrorOccured;
                _receiver.StartReceiving();
                // The flag is read from the receiver rather than set to true, so the page reflects
                // whether receiving actually started.
                IsReceiving = _receiver.IsReceiving;
            }
            catch (Exception ex)
            { 
                // Start failures are only logged and LastError is left unchanged. IsReceiving
                // stays false because DoStopReceiver has already run.
                Logger.Log(LogLevels.Error, ex.Message);    
            }
            
        }
        /// <summary>
        /// Stop the receiver test
        /// </summary>
        public void StopReceiverTest()
        {
            try
            { 
                DoStopReceiver();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex.Message);
            }
        }
        /// <summary>
        /// Event to handle receiver error
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReceiverErrorOccured(object sender, RS232ReceiverErrorOccuredEventArgs e)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(e.Exception.Message);
                // The service hint is added only for an access error while the service is
                // connected and this receiver is not receiving. In that case the port is most
                // likely held by the background service.
                if (e.Exception is UnauthorizedAccessException && GUIDataTypeExtension.ServiceConnectionState == ConnectionState.Connected)
                {
                    if (_receiver.IsReceiving == false)
                    {
                        sb.AppendLine();
                        sb.AppendLine($"{Properties.Resources.SettingsReceiverTestServiceIsRunning}.");
                    }
                }
                LastError = sb.ToString();
            }
            catch (Exception ex)
            {
                // If building the message fails, the raw exception text is shown so the page still
                // displays an error.
                LastError = ex.Message;
                Logger.Log(LogLevels.Error, ex);
            }
        }
        /// <summary>
        /// Handle received data from the receiver
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReceiverDataReceived(object sender, EventArgs e)
        {
            if (e is ClipReceivedEventArgs args)
            {
                // When ten entries are already shown, the oldest one is dropped before the new
                // batch is appended. For example, with 10 entries and one new clip, entry 0 goes
                // and the count stays at 10.
                if (ReceivedData.Count >= 10)
                {
                    ReceivedData.RemoveAt(0);
                }
                ReceivedData.AddRange(args.Clips);
            }
        }

        /// <summary>
        /// Stop the receiver internal function
        /// </summary>
        private void DoStopReceiver()
        {
            if (_receiver != null)
            {
                // Receiving is stopped before the handlers are removed and the receiver is
                // disposed. Setting the field to null makes a repeated call do nothing.
                _receiver.StopReceiving();
                _receiver.DataReceived -= ReceiverDataReceived;
                _receiver.ErrorOccured -= ReceiverErrorOccured;
                _receiver.Dispose();
                _receiver = null;

                // This is reset only when a receiver existed, so a second stop raises no property
                // change.
                IsReceiving = false;
            }
        }
        /// <summary>
        /// Dispose all objects
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // A repeated Dispose call returns here and does nothing.
            if (_disposed) return;
            if (disposing)
            {
                // The receiver is stopped only when disposing is true, meaning the call came from
                // Dispose rather than a finalizer.
                DoStopReceiver();
            }
            _disposed = true;
        }
    }
}
