/*
 * View model for a confirmation dialog with a title, message and two buttons whose commands record
 * Affirmative or Negative in Result and then request closing. It also carries a LoginDialogSources
 * value and a RequestActions value that it only stores and announces, so the code that shows the
 * dialog can read them back. The two shorter constructors chain into the four-argument one, which
 * sets the button labels to "Ok" and "Cancel".
 */
using System;

using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;

using System.Windows.Input;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels
{
    public class ConfirmDialogViewModel : DialogViewModelBase
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                if (value == _title)
                    return;

                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        private string _message;
        public string Message
        {
            get { return _message; }
            set
            {
                if (value == _message)
                    return;

                _message = value;
                RaisePropertyChanged("Message");
            }
        }

        private bool _cancelButtonEnabled;
        public bool CancelButtonEnabled
        {
            get { return _cancelButtonEnabled; }
            set
            {
                if (value == _cancelButtonEnabled)
                    return;

                _cancelButtonEnabled = value;
                RaisePropertyChanged("CancelButtonEnabled");
            }
        }

        private LoginDialogSources _source;
        public LoginDialogSources Source
        {
            get { return _source; }
            set
            {
                if (value == _source)
                    return;

                _source = value;
                RaisePropertyChanged("Source");
            }
        }

        private RequestActions _action;
        public RequestActions Action
        {
            get { return _action; }
            set
            {
                // Unlike the other setters there is no equality check, so every assignment raises
                // PropertyChanged even when the value is unchanged.
                _action = value;
                RaisePropertyChanged("Action");
            }
        }

        private string _affirmativeButtonText;
        public string AffirmativeButtonText
        {
            get { return _affirmativeButtonText; }
            set
            {
                if (value == _affirmativeButtonText)
                    return;
                // Null or empty labels are ignored, so once the constructor sets "Ok" the button
                // text can be replaced but never cleared.
                if (String.IsNullOrEmpty(value))
                    return;

                _affirmativeButtonText = value;
                RaisePropertyChanged("AffirmativeButtonText");
            }
        }

        private string _negativeButtonText;
        public string NegativeButtonText
        {
            get { return _negativeButtonText; }
            set
            {
                if (value == _negativeButtonText)
                    return;
                if (String.IsNullOrEmpty(value))
                    return;

                _negativeButtonText = value;
                RaisePropertyChanged("NegativeButtonText");
            }
        }

        public ICommand AffirmativeButtonCommand { get; private set; }
        private void AffirmativeButtonCommand_ExecuteHandler(object parameter)
        {
            // Result is set before closing so handlers of the close request already see the
            // choice.
            Result = DialogResult.Affirmative;
            RaiseRequestClose();
        }
        private bool AffirmativeButtonCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        public ICommand NegativeButtonCommand { get; private set; }
        private void NegativeButtonCommand_ExecuteHandler(object parameter)
        {
            Result = DialogResult.Negative;
            RaiseRequestClose();
        }
        /// <summary>
        /// Returns true regardless of CancelButtonEnabled, so that flag does not by itself block
        /// this command.
        /// </summary>
        private bool NegativeButtonCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        public ConfirmDialogViewModel(string message, bool cancelButtonEnabled, LoginDialogSources source, RequestActions action)
        {
            Message = message;
            Source = source;
            CancelButtonEnabled = cancelButtonEnabled;
            Action = action;

            AffirmativeButtonCommand = new RelayCommand(AffirmativeButtonCommand_ExecuteHandler, AffirmativeButtonCommand_CanExecuteHandler);
            // Assigned through the setters, so these defaults follow the same null-or-empty rule
            // as any later change.
            AffirmativeButtonText = "Ok";
            NegativeButtonCommand    = new RelayCommand(NegativeButtonCommand_ExecuteHandler, NegativeButtonCommand_CanExecuteHandler);
            NegativeButtonText = "Cancel";
        }
        public ConfirmDialogViewModel(string title, string message, bool cancelButtonEnabled) 
            : this(message, cancelButtonEnabled, LoginDialogSources.LoginDialogSource_RemoteManager, RequestActions.DisconnectAndClose)
        {
            // Title is only set here; the other two constructors leave it null.
            Title = title;
        }

        /// <summary>
        /// Defaults: empty message, cancel enabled, source RemoteManager and action
        /// DisconnectAndClose, with Title left null.
        /// </summary>
        public ConfirmDialogViewModel()
            : this(string.Empty, true, LoginDialogSources.LoginDialogSource_RemoteManager, RequestActions.DisconnectAndClose)
        { }
    }
}
