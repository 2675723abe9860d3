// Written for the build (missing from the first commit): the change-password dialog of the configurator's settings, from its caller.
using System.Windows.Input;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace Velverel.ServiceConfigurator.Dialogs.ChangePassword.ViewModels
{
    public class ChangePasswordViewModel : DialogViewModelBase
    {
        private string _password;
        private string _passwordConfirmation;

        /// <summary>
        /// Each setter raises PropertyChanged on every assignment, even when the new value equals
        /// the old one.
        /// </summary>
        public string Password { get => _password; set { _password = value; RaisePropertyChanged(); } }
        public string PasswordConfirmation { get => _passwordConfirmation; set { _passwordConfirmation = value; RaisePropertyChanged(); } }
        public ICommand AffirmativeButtonCommand { get; }
        public ICommand NegativeButtonCommand { get; }

        public ChangePasswordViewModel()
        {
            // Affirmative is enabled only when Password is non-empty and PasswordConfirmation
            // matches it exactly, case included: "abc" with "abc" enables it, while "abc" with
            // "abC", or two empty fields, leave it disabled.
            AffirmativeButtonCommand = new RelayCommand(o => Close(DialogResult.Affirmative), o => !string.IsNullOrEmpty(Password) && Password == PasswordConfirmation);
            NegativeButtonCommand = new RelayCommand(o => Close(DialogResult.Negative));
        }

        /// <summary>
        /// Result is set before the close request is raised, so whoever handles the request can
        /// already read the chosen result.
        /// </summary>
        private void Close(DialogResult result)
        {
            Result = result;
            RaiseRequestClose();
        }
    }
}
