/*
 * Gates file loading behind a password. LoadFileCommand compares the entered PasswordInput with
 * PlainPassword; on a match it raises LoadFileRequested so subscribers do the actual loading,
 * otherwise it shows an error message. Each property setter raises a change notification only when
 * the value really changes.
 */
using System.Windows.Input;
using System;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.ServiceConfigurator
{
    internal partial class AuthorizationPageViewModel : PageViewModelBase
    {
        private string plainPassword;
        private string passwordInput;
        private bool testSucceeded;
        private string authorizationError;
        private ICommand loadFileCommand;

        public string PlainPassword
        {
            get
            {
                return plainPassword;
            }
            private set
            {
                if (value != plainPassword)
                {
                    plainPassword = value;
                    RaisePropertyChanged(nameof(PlainPassword));
                }
            }
        }

        public string PasswordInput
        {
            get
            {
                return passwordInput;
            }
            set
            {
                if (value != passwordInput)
                {
                    passwordInput = value;
                    RaisePropertyChanged(nameof(PasswordInput));
                }
            }
        }

        public bool TestSucceeded
        {
            get
            {
                return testSucceeded;
            }
            set
            {
                if (value != testSucceeded)
                {
                    testSucceeded = value;
                    RaisePropertyChanged(nameof(TestSucceeded));
                }
            }
        }

        public string AuthorizationError
        {
            get
            {
                return authorizationError;
            }
            set
            {
                // Returning early on an equal value skips the change notification.
                if (value == authorizationError)
                {
                    return;
                }
                else
                {
                    authorizationError = value;
                    RaisePropertyChanged(nameof(AuthorizationError));
                }
            }
        }

        public ICommand LoadFileCommand 
        { 
            get
            {
                return loadFileCommand;
            }
            private set
            {
                loadFileCommand = value;
            }
        }

        /// <summary>
        /// Clears any earlier error first, so a stale message does not stay after a successful
        /// attempt. The comparison is exact and case-sensitive, so "Secret" does not match
        /// "secret". The input is wiped in both outcomes, so every try starts from an empty field.
        /// </summary>
        private void LoadFile(object parameter)
        {
            AuthorizationError = String.Empty;
            if (PlainPassword.Equals(PasswordInput))
            {
                OnLoadFileRequested();
            }
            else
            {
                AuthorizationError = "Wrong password.";
            }
            PasswordInput = String.Empty;
        }

        /// <summary>
        /// The command stays disabled until PlainPassword has a value, which also keeps LoadFile
        /// from calling Equals on null.
        /// </summary>
        private bool CanLoadFile(object parameter)
        {
            return PlainPassword != null;
        }

        public event EventHandler LoadFileRequested;

        /// <summary>
        /// Without subscribers, the null-conditional call makes this a no-op.
        /// </summary>
        private void OnLoadFileRequested()
        {
            LoadFileRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
