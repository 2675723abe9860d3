namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    using System;
    using System.Windows.Input;

    using DORLELIO.Cliptest.Base.DataTypes;
    using DORLELIO.Cliptest.Base.DataTypes.Receiver;
    using AsyncRS232Receiver = DORLELIO.Cliptest.Base.DataTypes.Receiver.RS232Receiver;
    using DORLELIO.Cliptest.Base.Events;
    using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
    using DORLELIO.Cliptest.Base.GUI.ViewModels;
    using DORLELIO.Cliptest.Base.Misc;

    /// <summary>
    /// Test page that drives one receiver at a time from the current settings; at most one receiver
    /// instance is held, and it is always detached and disposed before being replaced or when the
    /// page is disposed.
    /// </summary>
    public partial class ReceiverSettingTestViewModel : PageViewModelBase
    {
        #region Fields

        private ReceiverSettingViewModel settingViewModel;

        private AsyncRS232Receiver rs232Receiver;

        private bool isReceiving;

        private ExtendedObservableCollection<ClipStatus> receivedData;

        private string lastError;

        #endregion

        #region Properties

        #region IsReceiving

        /// <summary>
        /// Gets or sets a value indicating whether Is receiving.
        /// </summary>
        public bool IsReceiving
        {
            get
            {
                return this.isReceiving;
            }

            set
            {
                if (value != this.isReceiving)
                {
                    this.isReceiving = value;
                    // An empty property name notifies all bindings, which also makes the views
                    // re-query the command states that depend on IsReceiving.
                    RaisePropertyChanged(string.Empty);
                }
            }
        }
        #endregion

        #region ReceivedData

        /// <summary>
        /// Gets or sets the received data.
        /// </summary>
        public ExtendedObservableCollection<ClipStatus> ReceivedData
        {
            get
            {
                return this.receivedData;
            }

            set
            {
                if (value != this.receivedData)
                {
                    this.receivedData = value;
                    RaisePropertyChanged(string.Empty);
                }
            }
        }
        #endregion

        #region LastError

        /// <summary>
        /// Gets or sets last error.
        /// </summary>
        public string LastError
        {
            get
            {
                return this.lastError;
            }

            set
            {
                if (this.lastError != value)
                {
                    this.lastError = value;
                    RaisePropertyChanged(string.Empty);
                }
            }
        }
        #endregion
        #endregion

        #region Commands

        #region StartComPortTestCommand

        /// <summary>
        /// Gets the start com port test command.
        /// </summary>
        public ICommand StartComPortTestCommand { get; private set; }

        /// <summary>
        /// Begins the receiving.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        private void BeginReceiving(object parameter)
        {
            // Clearing before starting means each run shows only its own records and error.
            this.LastError = string.Empty;
            this.ReceivedData.Clear();
            this.StartRS232Receiver();
        }

        /// <summary>
        /// Determines whether [can begin receiving] [the specified parameter].
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <returns>
        /// <c>true</c> if [can begin receiving] [the specified parameter]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanBeginReceiving(object parameter)
        {
            return !this.IsReceiving;
        }
        #endregion

        #region StopComPortTestCommand

        /// <summary>
        /// Gets the stop com port test command.
        /// </summary>
        public ICommand StopComPortTestCommand { get; private set; }

        /// <summary>
        /// Ends the receiving.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        private void EndReceiving(object parameter)
        {
            this.EndRS232Receiver();
        }

        /// <summary>
        /// Determines whether [can end receiving] [the specified parameter].
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <returns>
        /// <c>true</c> if [can end receiving] [the specified parameter]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanEndReceiving(object parameter)
        {
            return this.IsReceiving;
        }
        #endregion
        #endregion

        #region RS232

        /// <summary>
        /// Starts the comport receiver.
        /// </summary>
        private void StartRS232Receiver()
        {
            ////get the configured receive method.
            try
            {
                // Any earlier receiver is stopped first so its handlers are detached and the port
                // is released before a new one opens it; otherwise two receivers could compete for
                // the same port and both would feed this page.
                this.StopRS232Receiver();
                // The settings are taken from the setting view model at start time, so edits made
                // while receiving take effect only on the next start.
                this.rs232Receiver = new AsyncRS232Receiver(this.settingViewModel.Save());
                this.rs232Receiver.DataReceived += this.OnDataReceived;
                this.rs232Receiver.ErrorOccured += this.OnReceiverError;
                this.rs232Receiver.StartReceiving();
                // IsReceiving is copied from the receiver rather than set to true, so if
                // StartReceiving did not actually start, the Start command stays enabled.
                this.IsReceiving = this.rs232Receiver.IsReceiving;
            }
            catch (Exception ex)
            {
                // A failed start is only logged; LastError is not set, and IsReceiving keeps
                // whatever value it had before the attempt.
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, ex.Message);
            }
        }

        /// <summary>
        /// Ends the RS232 receiver.
        /// </summary>
        private void EndRS232Receiver()
        {
            try
            {
                this.StopRS232Receiver();
            }
            catch (Exception ex)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, ex.Message);
            }
        }

        /// <summary>
        /// Called when [receiver error].
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="RS232ReceiverErrorOccuredEventArgs"/> instance containing the event data.
        /// </param>
        private void OnReceiverError(object sender, RS232ReceiverErrorOccuredEventArgs e)
        {
            // Only the most recent error is kept; each new error overwrites the previous one.
            this.LastError = e.Exception.Message;
        }

        /// <summary>
        /// Called when [data received].
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="ClipReceivedEventArgs"/> instance containing the event data.
        /// </param>
        private void OnDataReceived(object sender, EventArgs e)
        {
            // Events whose arguments are not ClipReceivedEventArgs are ignored.
            var args = e as ClipReceivedEventArgs;
            if (args != null)
            {
                ////if collection count reaches 10, remove oldest
                var removeValue = this.ReceivedData.Count >= 10;
                if (removeValue)
                {
                    this.ReceivedData.RemoveAt(0);
                }

                this.ReceivedData.AddRange(args.Clips);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Stops the receiving.
        /// </summary>
        private void StopRS232Receiver()
        {
            if (this.rs232Receiver != null)
            {
                // Handlers are removed after StopReceiving, so any event raised while stopping
                // still reaches this page; dispose then null so a repeated stop does nothing.
                this.rs232Receiver.StopReceiving();
                this.rs232Receiver.DataReceived -= this.OnDataReceived;
                this.rs232Receiver.ErrorOccured -= this.OnReceiverError;
                this.rs232Receiver.Dispose();
                this.rs232Receiver = null;
                this.IsReceiving = false;
            }
        }
        #endregion

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing; the receiver is released only on the managed
            // path.
            if (!this._disposed)
            {
                if (disposing)
                {
                    this.StopRS232Receiver();
                }

                this._disposed = true;
            }
        }
    }
}
