/*
 * Gates the page behind a login dialog: it creates a LoginDialogViewModel, listens for its close
 * request, compares the typed password with a stored string, and either raises UserLoggedIn or
 * shows an error dialog. Dispose unhooks and releases the dialog.
 */
using System;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.MasterData.GUI.Properties;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public class LoginViewModel :PageViewModelBase
    {
        /// <summary>
        /// Matched against LoginDialog.PasswordInput with ordinal, case-sensitive equality; a null
        /// input gives false rather than throwing.
        /// </summary>
        private String Password = "<PASSWORD>";
       
        private LoginDialogViewModel _loginDialog;
        public LoginDialogViewModel LoginDialog
        {
            get
            {
                return this._loginDialog;
            }

            private set
            {
                this._loginDialog= value;

            }

        }

        public LoginViewModel()
        {
            LoginDialog = new LoginDialogViewModel();
            LoginDialog.RequestClose += LoginDialog_RequestClose;
        }

        public event EventHandler UserLoggedIn;

        public void onUserLoggedIn()
        {
            // Handlers receive null as the sender, so they can't identify the source from it.
            this.UserLoggedIn?.Invoke(null, EventArgs.Empty);
        }



        private  void LoginDialog_RequestClose(object sender, EventArgs e)
        {
           

            // LoginDialog becomes null only in Dispose, so requests arriving afterwards are
            // ignored.
            if (LoginDialog is not null)
            {
                Balance_LoginDialog_RequestClose();
            }

        }

        private async void Balance_LoginDialog_RequestClose()
        {
            if (Password.Equals(LoginDialog.PasswordInput))
            {
                onUserLoggedIn();
            }
            else
            {
                // A wrong password only shows this message; no attempt count is kept.
                this.ShowMessageDialog(

                   Resources.DialogLoginErrorTitle,

                   Resources.DialogLoginErrorMessage,

                    null);
            }
           
        }
       


        protected override void Dispose(Boolean disposing)
        {
            if (_disposed == true)
            {
                return;
            }
            if (disposing)
            {
                if(LoginDialog is not null)
                {
                    // Unsubscribing first keeps the disposed dialog from calling back into this
                    // view model.
                    LoginDialog.RequestClose -= LoginDialog_RequestClose;
                    LoginDialog.Dispose();
                    LoginDialog = null;
                }    
            }
            // Set on both paths, so any later Dispose call returns at once.
            _disposed = true;
        }
    }


}
