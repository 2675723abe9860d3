/*
 * Runs the confirmation step that replaces one clip with another. The command checks that an old
 * clip is chosen and, when master data files are synchronized, that the target folder can be
 * changed; it then sends an exchange message over the shared communication channel. The view model
 * listens to that channel's response and error events only while one request is pending.
 * RequestStarted and ExchangeDone gate the command, so it cannot be resent while a request is
 * pending, or after a success until Restart clears the state. A success turns the result green,
 * raises ExchangeFinished and reloads master data behind a progress dialog; a failure puts a red
 * message into Result.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.MasterData.GUI.Logic;
using DORLELIO.Cliptest.MasterData.GUI.Properties;
using System;
using System.Security.AccessControl;
using System.Windows.Input;
using System.Windows.Media;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public class ClipExchangeConfirmViewModel : ClipExchangeViewModelBase
    {
        #region Properties
        /// <summary>
        /// Read only when the exchange runs, so changes made to the settings after construction
        /// still take effect.
        /// </summary>
        private SettingsViewModel _settings;
        private Clip _oldClip;
        private Clip _newClip;
        /// <summary>
        /// True from the moment the message is sent until either handler sees the clip exchange's
        /// reply or error; the command stays disabled for that whole span.
        /// </summary>
        private bool _requestStarted;
        /// <summary>
        /// Set only by a confirmed success and cleared by an error or Restart, so a finished
        /// exchange cannot be sent twice.
        /// </summary>
        private bool _exchangeDone;
        private string _result;
        private Brush _resultColor;

        /// <summary>
        /// Every setter below raises PropertyChanged only when the value actually differs, so bound
        /// views are not refreshed for repeated assignments.
        /// </summary>
        public Clip OldClip
        {
            get => _oldClip;
            set
            {
                if (value != _oldClip)
                {
                    _oldClip = value;
                    RaisePropertyChanged(nameof(OldClip));
                }
            }
        }

        public Clip NewClip
        {
            get => _newClip;
            set
            {
                if (value != _newClip)
                {
                    _newClip = value;
                    RaisePropertyChanged(nameof(NewClip));
                }
            }
        }

        public bool RequestStarted
        {
            get => _requestStarted;
            set
            {
                if (value != _requestStarted)
                {
                    _requestStarted = value;
                    RaisePropertyChanged(nameof(RequestStarted));
                }
            }
        }

        public bool ExchangeDone
        {
            get => _exchangeDone;
            set
            {
                if (value != _exchangeDone)
                {
                    _exchangeDone = value;
                    RaisePropertyChanged(nameof(ExchangeDone));
                }
            }
        }

        public string Result
        {
            get => _result;
            set
            {
                if (value != _result)
                {
                    _result = value;
                    RaisePropertyChanged(nameof(Result));
                }
            }
        }

        public Brush ResultColor
        {
            get => _resultColor;
            set
            {
                if (value != _resultColor)
                {
                    _resultColor = value;
                    RaisePropertyChanged(nameof(ResultColor));
                }
            }
        }

        /// <summary>
        /// Bound to ExchangeClips with CanExchangeClips as its guard; it is assigned once, in the
        /// constructor.
        /// </summary>
        public ICommand ExchangeClipsCommand { get; private set; }
        #endregion

        #region Constructor and initialization
        /// <summary>
        /// The settings are the main window's; who may exchange clips is decided by the editor's login.
        /// </summary>
        public ClipExchangeConfirmViewModel(SettingsViewModel settings)
        {
                _settings = settings;
                this.NewClip = default;
                this.OldClip = default;
                this.RequestStarted = false;
                this.ExchangeDone = false;
                this.Result = string.Empty;
                this.ExchangeClipsCommand = new RelayCommand(ExchangeClips, CanExchangeClips);
        }
        #endregion

        /// <summary>
        /// Raised only after a confirmed successful exchange, just before the master data reload
        /// starts.
        /// </summary>
        public event EventHandler ExchangeFinished;

        #region Methods
        private void ExchangeClips(object b)
        {
            // The result starts red and empty, so any early return below leaves its own red
            // message and nothing from an earlier attempt.
            ResultColor = ThemeManager.RedBrush;
            Result = string.Empty;

            if (OldClip == null)
            {
                ResultColor = ThemeManager.RedBrush;
                Result = "Please select the clip to be exchanged.";
                return;
            }

            // The file checks apply only when master data files are kept in sync; otherwise the
            // request goes out without looking at the disk.
            if (_settings.SynchronizeMasterDataFiles)
            {
                // With individual paths in use, the pin status folder is checked; otherwise the
                // shared master data folder is.
                string folder = _settings.ImportFolders.UseIndividualPaths ? _settings.ImportFolders.PinStatusFolder : _settings.ImportFolders.MasterdataFolder;
                // When the file structure is kept, the existing files must be editable for this
                // clip. Otherwise the folder needs broad rights, which suggests the files are
                // written anew.
                if (_settings.KeepFileStructure)
                {
                    if (!DataExport.CanFilesBeModifiedForClipExchange(OldClip, folder, out string fileError))
                    {
                        ResultColor = ThemeManager.RedBrush;
                        Result = string.Concat("The master data files cannot be modified: ", fileError);
                        return;
                    }
                }
                else
                {
                    // The checks short-circuit, so the first missing right stops the rest; for
                    // example, a folder without Delete rights is never tested for Modify or
                    // CreateFiles.
                    bool hasPermission = Helper.DirectoryHasPermission(folder, FileSystemRights.Read)
                        && Helper.DirectoryHasPermission(folder, FileSystemRights.Write)
                        && Helper.DirectoryHasPermission(folder, FileSystemRights.Delete)
                        && Helper.DirectoryHasPermission(folder, FileSystemRights.Modify)
                        && Helper.DirectoryHasPermission(folder, FileSystemRights.CreateFiles);
                    if (!hasPermission)
                    {
                        ResultColor = ThemeManager.RedBrush;
                        Result = string.Concat("Missing access rights for folder '", folder, "'.");
                        return;
                    }
                }
            }

            // Detaching before attaching keeps exactly one subscription per handler, even if the
            // method runs again while an earlier subscription is still in place.
            Communication.ResponseReceived -= OnResponseReceived;
            Communication.ExceptionOccured -= OnExceptionOccured;
            Communication.ResponseReceived += OnResponseReceived;
            Communication.ExceptionOccured += OnExceptionOccured;
            // Set before sending, so the command is already disabled if a reply or error comes
            // back quickly.
            RequestStarted = true;

            ClipTeachingMessage message = new ClipTeachingMessage { OldClip = OldClip };
            // Without a new clip that has a board, only a confirmation is sent, carrying the new
            // clip's address, which is null when no new clip is set. With a board, the full new
            // clip goes in a ClipExchange message.
            if (NewClip?.Board == null)
            {
                message.Type = MessageType.ClipExchangeConfirm;
                message.Address = NewClip?.Address;
            }
            else
            {
                message.Type = MessageType.ClipExchange;
                message.NewClip = NewClip;
            }
            Communication.SendClipExchangeMessage(ProcessActions.ClipExchange, message);
        }

        private bool CanExchangeClips(object b)
        {
            // The command is enabled only while idle and before a success, so it is blocked during
            // a request and after success until Restart.
            return !RequestStarted && !ExchangeDone;
        }

        private void OnExchangeFinished()
        {
            ExchangeFinished?.Invoke(this, new EventArgs());
        }

        private void OnExceptionOccured(object sender, ExceptionOccuredEventArgs e)
        {
            // Only an error tagged as a clip exchange ends the request; errors from other requests
            // on the shared channel are passed over. Both handlers detach both events, so whichever
            // arrives first ends the request and the other is no longer delivered to this instance.
            if (e.ProcessAction == ProcessActions.ClipExchange)
            {
                Communication.ResponseReceived -= OnResponseReceived;
                Communication.ExceptionOccured -= OnExceptionOccured;
                RequestStarted = false;
                // RequestStarted is reset first, so after an error the command becomes usable
                // again for a retry.
                HandleException(e.Exception);
            }
        }

        private void OnResponseReceived(object sender, DataExchangeEventArgs e)
        {
            // Responses for other process actions on the shared channel are passed over; only the
            // clip exchange's reply detaches the handlers and ends the request.
            if (e.DataContainer.ProcessAction == ProcessActions.ClipExchange)
            {
                Communication.ResponseReceived -= OnResponseReceived;
                Communication.ExceptionOccured -= OnExceptionOccured;
                RequestStarted = false;
                HandleResponse(e.DataContainer);
            }
        }

        private void HandleException(Exception exception)
        {
            // The exception is logged in full, while the user sees only its message under the
            // localized error heading.
            Logger.Log(LogLevels.Error, exception.Message, exception);
            // Cleared so a failed exchange never counts as done and the command stays available.
            ExchangeDone = false;
            ResultColor = ThemeManager.RedBrush;
            Result = string.Format("{0}{1}{2}", Resources.ClipExchangeConfirmResultError, Environment.NewLine, exception.Message);
        }

        private void HandleResponse(DataContainer container)
        {
            // Only ConfirmationSuccess counts as success; any other code shows the container's
            // message in red.
            if (container.Result.Code == ResultCode.ConfirmationSuccess)
            {
                TeachingMessageBase message = Helper.Deserialize<TeachingMessageBase>(container.Data);
                // A successful code whose payload has some other message type changes nothing, so
                // Result stays empty and the command is enabled again because RequestStarted was
                // already cleared.
                if (message.Type == MessageType.ClipExchange || message.Type == MessageType.ClipExchangeConfirm)
                {
                    ResultColor = ThemeManager.EmeraldBrush;
                    Result = Resources.ClipExchangeConfirmResultDone;
                    ExchangeDone = true;
                    OnExchangeFinished();
                    // The dialog is opened on the main window before the master data request, so
                    // the reload runs behind a visible progress indicator.
                    DialogManager.ShowProgressDialog(Resources.MasterDataGetProgressTitle, Resources.MasterDataGetProgressMessage, PageViewModelBase.MainWindow);
                    Communication.GetMasterData();
                }
            }
            else
            {
                ResultColor = ThemeManager.RedBrush;
                Result = string.Format("{0}{1}{2}", Resources.ClipExchangeConfirmResultError, Environment.NewLine, container.Result.Message);
            }
        }

        public void Restart()
        {
            // Clears the clips, text and flags so the command can run again; ResultColor is left
            // unchanged and only shows once new text is set.
            this.OldClip = default;
            this.NewClip = default;
            this.Result = string.Empty;
            this.RequestStarted = false;
            this.ExchangeDone = false;
        }

        protected override void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls a no-op.
            if (_disposed) return;

            if (disposing)
            {
                // Handlers are detached only on explicit disposal, so an instance discarded during
                // a request is no longer reached by channel events.
                Communication.ResponseReceived -= OnResponseReceived;
                Communication.ExceptionOccured -= OnExceptionOccured;
            }

            _disposed = true;
        }
        #endregion
    }
}
