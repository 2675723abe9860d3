/*
 * Commands for the main window and the handlers that run them: switching SelectedView between the
 * overview, settings and debug views, opening the operator windows and the about dialog, logging
 * in and out, shutting down and exiting. Settings and debug access use one gate. The view opens at
 * once when settings access is not authorized. An administration login starts when nobody is
 * logged in or authentication is disabled. Otherwise only a user in the administration group gets
 * the view, and anyone else sees an access-denied dialog. Can-execute handlers disable a command
 * while its view is already selected, while the login state rules it out, or while the current
 * test's board status forbids it.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using System;
using System.Linq;
using System.Windows.Input;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class MainViewModel : PageViewModelBase
    {
        #region Variables & Properties

        /// <summary>
        /// The setter stores into licenseInfo and raises a change notification only when the new
        /// value differs by ==.
        /// </summary>
        private LicenseMessage LicenseMessage
        {
            get => licenseInfo;
            set
            {
                // Skipping equal values keeps bindings from receiving redundant PropertyChanged
                // notifications.
                if (value == licenseInfo) return;
                licenseInfo = value;
                RaisePropertyChanged(nameof(LicenseMessage));
            }
        }
        /// <summary>
        /// A bindable flag with the same compare, store and notify pattern as LicenseMessage.
        /// </summary>
        public bool PopupIsShown
        {
            get => popupIsShown;
            set
            {
                if (value == popupIsShown) return;
                popupIsShown = value;
                RaisePropertyChanged(nameof(PopupIsShown));
            }
        }

        #endregion


        #region Commands

        /// <summary>
        /// Shows the Overview window.
        /// </summary>
        public ICommand ShowOverviewViewCommand
        {
            get => showOverviewViewCommand;
            private set => showOverviewViewCommand = value;
        }
        /// <summary>
        /// Shows the Helicoil-Operator window.
        /// </summary>
        public ICommand ShowOperatorViewCommand
        {
            get => showOperatorViewCommand;
            private set => showOperatorViewCommand = value;
        }
        /// <summary>
        /// opens the Client Settings window.
        /// </summary>
        public ICommand ShowSettingsViewCommand
        {
            get => showSettingsViewCommand;
            private set => showSettingsViewCommand = value;
        }
        public ICommand LoginCommand
        {
            get => loginCommand;
            private set => loginCommand = value;
        }
        /// <summary>
        /// Logs out from the Hostsystem.
        /// </summary>
        public ICommand LogoutCommand
        {
            get => logoutCommand;
            private set => logoutCommand = value;
        }
        /// <summary>
        /// Shows the Debugmode window.
        /// </summary>
        public ICommand ShowDebugModeViewCommand
        {
            get => showDebugModeViewCommand;
            private set => showDebugModeViewCommand = value;
        }
        /// <summary>
        /// Opens the About-Window.
        /// </summary>
        public ICommand ShowAboutViewCommand
        {
            get => showAboutViewCommand;
            private set => showAboutViewCommand = value;
        }
        /// <summary>
        /// Aborts the current test.
        /// </summary>
        public ICommand AbortCurrentTestCommand
        {
            get => abortCurrentTestCommand;
            private set => abortCurrentTestCommand = value;
        }
        /// <summary>
        /// Exits the software.
        /// </summary>
        public ICommand ExitCommand
        {
            get => exitCommand;
            private set => exitCommand = value;
        }
        /// <summary>
        /// suppresses the standart short-cut for Exit.
        /// </summary>
        public ICommand AltF4Command
        {
            get => altF4Command;
            private set => altF4Command = value;
        }
        public ICommand F12Command
        {
            get => f12Command;
            private set => f12Command = value;
        }

        #endregion


        #region Command Actions

        private void ShowOverviewView_ExecuteHandler(object parameter)
        {
            SelectedView = Overview;
        }
        private bool ShowOverviewView_CanExecuteHandler(object parameter)
        {
            // The command is disabled while the overview is already the selected view, so it is
            // never offered again for the same view.
            return SelectedView is not OverviewViewModel;
        }

        public void ShowOperatorView_ExecuteHandler(object parameter)
        {
            try
            {
                // With no opWindowManager nothing opens. Any exception from opening the windows is
                // logged and not passed on to whatever executed the command.
                opWindowManager?.ShowOperatorWindows(CurrentTest, ClientSettings, Overview.AdminIsLoggedIn);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

        private void ShowSettingsView_ExecuteHandler(object parameter)
        {
            // Without access authorization the settings open directly, with no login.
            if (!ClientSettings.OperatorsSettings.AuthorizeSettingsAccess)
            {
                SelectedView = ClientSettings;
                return;
            }
            // Both cases start an administration login tagged OpenSettings instead of opening the
            // view, even when a user is logged in but authentication is disabled.
            if(LoggedInUser == null || !ClientSettings.OperatorsSettings.EnableAuthentication)
            {
                StartLoginProcess(OperatorGroups.Administration, LoginDialogSources.OpenSettings);
                return;
            }
            // A logged-in user outside the administration group is refused, and an administrator
            // gets the view directly.
            if(LoggedInUser.Group != OperatorGroups.Administration)
            {
                ShowAccessDeniedDialog(LoginDialogSources.OpenSettings);
            }
            else
            {
                SelectedView = ClientSettings;
            }
        }
        private bool ShowSettingsView_CanExecuteHandler(object parameter)
        {
            return SelectedView is not SettingsViewModel;
        }

        private void LoginHandler_ExecuteHandler(object parameter)
        {
            // Dispatcher.Invoke runs OpenLoginDialog synchronously on the UI thread, so this
            // handler also works when executed from another thread.
            App.Current.Dispatcher.Invoke(OpenLoginDialog);
        }
        private bool LoginHandler_CanExecuteHandler(object parameter)
        {
            // Login and logout are mutually exclusive: exactly one of the two can execute,
            // depending on whether LoggedInUser is set.
            return LoggedInUser == null;
        }

        private void LogoutHandler_ExecuteHandler(object parameter)
        {
            HandleUserLogout();
        }
        private bool LogoutHandler_CanExecuteHandler(object parameter)
        {
            return LoggedInUser != null;
        }

        /// <summary>
        /// The same access gate as the settings view, with ShowDebug as the login and denial
        /// source.
        /// </summary>
        private void ShowDebugModeView_ExecuteHandler(object parameter)
        {
            if (!ClientSettings.OperatorsSettings.AuthorizeSettingsAccess)
            {
                SelectedView = DebugMode;
                return;
            }
            if (LoggedInUser == null || !ClientSettings.OperatorsSettings.EnableAuthentication)
            {
                StartLoginProcess(OperatorGroups.Administration, LoginDialogSources.ShowDebug);
                return;
            }
            if (LoggedInUser.Group != OperatorGroups.Administration)
            {
                ShowAccessDeniedDialog(LoginDialogSources.ShowDebug);
                return;
            }
            SelectedView = DebugMode;
        }
        private bool ShowDebugModeView_CanExecuteHandler(object parameter)
        {
            return SelectedView is not DebugModeViewModel;
        }

        private void ShowAboutView_ExecuteHandler(object parameter)
        {
            var about = new AboutDialogViewModel(licenseViewModel);
            DialogManager.ShowDialog(about, MainWindow, null, null);
            // The license is requested only after DialogManager.ShowDialog has returned.
            Communication.GetLicense();
        }
        private bool ShowAboutView_CanExecuteHandler(object parameter)
        {
            return true;
        }

        private void ShutdownHandler_ExecuteHandler(object parameter)
        {
            // Only a logged-in non-administrator is refused here. With nobody logged in, or with
            // an administrator, an administration login tagged Shutdown is always started.
            if(LoggedInUser != null && LoggedInUser.Group != OperatorGroups.Administration)
            {
                ShowAccessDeniedDialog(LoginDialogSources.Shutdown);
                return;
            }
            StartLoginProcess(OperatorGroups.Administration, LoginDialogSources.Shutdown);
        }
        private bool ShutdownHandler_CanExecuteHandler(object parameter)
        {
            // Shutdown is enabled only when a test exists, its board is NEW or FINISHED, and no
            // abort request is pending. For example, a FINISHED board with AbortRequestSent true
            // disables it.
            return CurrentTest != null &&
                (CurrentTest.BoardStatus == BoardStatus.NEW ||
                CurrentTest.BoardStatus == BoardStatus.FINISHED) &&
                !AbortRequestSent;
        }

        private void ExitHandler_ExecuteHandler(object parameter)
        {
            // Exit can always execute and requests the close with no login or test-state check.
            this.RaiseRequestClose();
        }
        private bool ExitHandler_CanExecuteHandler(object parameter)
        {
            return true;
        }

        private void AltF4Handler_ExecuteHandler(object parameter)
        {
            //Dummy to avoid the short-cut for exit
        }

        /// <summary>
        /// Writes an info log entry, then gathers the clips that are not Ok and returns early when
        /// there are none.
        /// </summary>
        private void F12Handler_ExecuteHandler(object parameter)
        {
            Logger.Log(LogLevels.Info, "Abort and butt-joint vanished clips via Shutdown.");
            var missingClips = CurrentTest.Clips.Where(
                    x => x.TestState != ClipTestState.Ok).OrderBy(x => x.Address).Take(5).ToList();
            // Only the first five clips not yet Ok are taken, ordered by their address.
            if (!missingClips.Any()) return;
        }

        private bool ForceF12_CanExecuteHandler(object parameter)
        {
            // With no current test, both null-conditional comparisons are false, so F12 is
            // disabled. Unlike shutdown, a pending abort request does not block it.
            return CurrentTest?.BoardStatus == BoardStatus.NEW || CurrentTest?.BoardStatus == BoardStatus.FINISHED;
        }

        #endregion
    }
}
