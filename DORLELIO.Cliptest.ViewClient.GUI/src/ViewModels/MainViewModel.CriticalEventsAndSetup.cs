/*
 * Turns the service's user-interaction requests into dialogs, and sets up the settings, commands,
 * alert styles, closing and login checks of the main view model.
 * ClientSettings_CriticalEventReceived reads message.Data as the payload type that fits
 * message.Action. It builds the matching dialog view model and shows it through DialogManager,
 * with a result handler for that dialog type. DialogManager.DialogInCreation is raised before any
 * dialog is built and is cleared here only when no dialog comes of it. OnLoginRequested checks the
 * username, then the group level, then the password, and only then hands the operator on to
 * HandleUserLogin.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Cliptest.ViewClient.GUI.Enums;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.WPF.Localization;
using DORLELIO.Cliptest.ViewClient.GUI.Views;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class MainViewModel : PageViewModelBase
    {
        /// <summary>
        /// A null message returns before the flag is touched. For every other message, the flag
        /// stays raised on the paths that show a dialog, and the code here does not clear it on
        /// those paths.
        /// </summary>
        private void ClientSettings_CriticalEventReceived(UserInteractionMessage message)
        {
            try
            {
                if (message == null) return;
                DialogManager.DialogInCreation = true;
                switch (message.Action)
                {
                    case RequestActions.ShowCriticalEvent:
                        // A null payload gives a null criticalEventMessage, and the view model
                        // then receives null instead of a list of events.
                        CriticalEventsMessage criticalEventMessage = message.Data.Deserialize<CriticalEventsMessage>();
                        UserInteractionViewModel userInteractionModel = new UserInteractionViewModel(ClientSettings.OperatorsSettings.Operators, criticalEventMessage?.CriticalEvents, ClientSettings);
                        DialogManager.ShowDialog(userInteractionModel, opWindowManager.Windows, UserInteractionMessageHandler_Info, UserInteractionMessageHandler_Info, DialogSize.Auto);
                        // The test is paused only after ShowDialog returns. If showing the dialog
                        // throws, the catch block is reached and the test keeps running.
                        CurrentTest.Pause();
                        break;
                    case RequestActions.ConfirmPrinting:
                        // This payload is used without a null check. A null result throws on the
                        // next statement and ends in the catch block, which clears the flag.
                        ConfirmPrintingMessage confirmPrintingMessage = message.Data.Deserialize<ConfirmPrintingMessage>();

                        // LoggedInUser?.Group passes null when nobody is logged in.
                        ConfirmPrintingViewModel confirmPrintingViewModel = new ConfirmPrintingViewModel(confirmPrintingMessage.CheckValue,
                            confirmPrintingMessage.PrintoutId,
                            confirmPrintingMessage.AuthorizedReprintOnly,
                            confirmPrintingMessage.CancelEnabled,
                            LoggedInUser?.Group,
                            ClientSettings)
                        { Title = Resources.Headline_Printing };
                        DialogManager.ShowDialog(confirmPrintingViewModel, opWindowManager.Windows, UserInteractionMessageHandler_Print, UserInteractionMessageHandler_Print, DialogSize.Auto);
                        break;
                    case RequestActions.ShowDialog:
                    case RequestActions.ShowPassword:
                    case RequestActions.ShowMultilineDialog:
                    // the production interfaces' questions that ask for a value: 026's CRC and PFT label scan, and the
                    // unconfigured-clips question of 027 and 030, whose value 026's kit scan shares; OK answers true
                    case RequestActions.EnterCrc:
                    case RequestActions.EnterPftLabelScan:
                    case RequestActions.ShowUnconfiguredClips:

                        // All six actions share the DialogMessage payload. Only message.Action,
                        // passed on to the view model, tells them apart.
                        DialogMessage inputDialog = message.Data.Deserialize<DialogMessage>();
                        // The escape sequence comes from the first enabled scanner in the list. It
                        // is null when no scanner is enabled.
                        InputDialogViewModel inputDialogViewModel = new InputDialogViewModel(inputDialog.Question,
                            inputDialog.IsPassword,
                            message.Action,
                            ClientSettings.Scanners.Elements.FirstOrDefault(x => x.IsEnabled)?.EscapeSequence);
                        DialogManager.ShowDialog(inputDialogViewModel, opWindowManager.Windows, UserInteractionMessageHandler_Input, UserInteractionMessageHandler_Input, DialogSize.Auto);
                        break;
                    case RequestActions.ShowDialogContinueStation:
                    case RequestActions.ShowRetestDialog:
                    case RequestActions.ShowConfirmDialog:
                    // 026's PFT label reprint and its CRC code of the station
                    case RequestActions.ReprintPftLabel:
                    case RequestActions.ShowCrcCodeActualStation:
                        DialogMessage confirmMessage = message.Data.Deserialize<DialogMessage>();
                        // Whether the dialog can be cancelled and what its title is both come from
                        // the payload. The action is kept so the answer can name it.
                        ConfirmDialogViewModel confirmDialog = new ConfirmDialogViewModel(confirmMessage.Question, confirmMessage.CancelationEnabled, LoginDialogSources.RequestOperator, message.Action) { Title = confirmMessage.Title };
                        DialogManager.ShowDialog(confirmDialog, opWindowManager.Windows, UserInteractionMessageHandler_Confirm, UserInteractionMessageHandler_Confirm, DialogSize.Auto);
                        break;
                    default:
                        // An action with no case here shows no dialog, so the flag raised above is
                        // dropped again.
                        DialogManager.DialogInCreation = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure in deserializing or building a dialog is logged as Fatal and
                // swallowed. Clearing the flag lets the next dialog be created.
                Logger.Log(LogLevels.Fatal, ex);
                DialogManager.DialogInCreation = false;
            }
        }

        private void LoadSettings()
        {
            // Each call builds a fresh SettingsViewModel around the same window manager. The
            // subscriptions below must follow, because they need this instance.
            ClientSettings = new SettingsViewModel(opWindowManager);

            ClientSettings.RequestShowOperatorViews += OnShowOperatorWindows;
            ClientSettings.ScanReceived += CommunicationPartner_ScannerReceived;
            // SettingsPropertyChanged and SettingsLoaded are static events of SettingsViewModel.
            // Their handlers are added once per call and are not tied to this ClientSettings
            // instance.
            SettingsViewModel.SettingsPropertyChanged += OnSettingsChanged;
            SettingsViewModel.SettingsLoaded += OnSettingsSaved;
            ClientSettings.General.LocalSettings.ServiceUriChanged += OnServiceUriChanged;

            ViewName = Resources.ApplicationName;
        }

        private void SetCommands()
        {
            // Each command gets an execute handler. ShowOperatorView and AltF4 are the only ones
            // created without a can-execute handler.
            AbortCurrentTestCommand = new RelayCommand(ShutdownHandler_ExecuteHandler, ShutdownHandler_CanExecuteHandler);
            ShowSettingsViewCommand = new RelayCommand(ShowSettingsView_ExecuteHandler, ShowSettingsView_CanExecuteHandler);
            ShowOperatorViewCommand = new RelayCommand(ShowOperatorView_ExecuteHandler);
            ShowOverviewViewCommand = new RelayCommand(ShowOverviewView_ExecuteHandler, ShowOverviewView_CanExecuteHandler);
            ShowDebugModeViewCommand = new RelayCommand(ShowDebugModeView_ExecuteHandler, ShowDebugModeView_CanExecuteHandler);
            ShowAboutViewCommand = new RelayCommand(ShowAboutView_ExecuteHandler, ShowAboutView_CanExecuteHandler);
            ExitCommand = new RelayCommand(ExitHandler_ExecuteHandler, ExitHandler_CanExecuteHandler);
            AltF4Command = new RelayCommand(AltF4Handler_ExecuteHandler);
            LoginCommand = new RelayCommand(LoginHandler_ExecuteHandler, LoginHandler_CanExecuteHandler);
            LogoutCommand = new RelayCommand(LogoutHandler_ExecuteHandler, LogoutHandler_CanExecuteHandler);
            F12Command = new RelayCommand(F12Handler_ExecuteHandler, ForceF12_CanExecuteHandler);

        }

        public static Style GetAlertStyle(AlertStyleViewModel style)
        {
            // The new style is based on the application's TextBlock style, looked up by type. If
            // TryFindResource finds none, it returns null and the style has no base.
            Style newStyle = new Style(typeof(TextBlock), (Style)System.Windows.Application.Current.TryFindResource(typeof(TextBlock)));
            newStyle.Setters.Add(new Setter(Control.BackgroundProperty, new System.Windows.Media.SolidColorBrush(style.Background)));
            newStyle.Setters.Add(new Setter(Control.ForegroundProperty, new System.Windows.Media.SolidColorBrush(style.Foreground)));
            // Height and Width are cast to double for their setters, so a height of 40 is stored
            // as 40.0. FontSize is passed without a cast.
            newStyle.Setters.Add(new Setter(FrameworkElement.HeightProperty, (double)style.Height));
            newStyle.Setters.Add(new Setter(Control.FontSizeProperty, style.FontSize));
            newStyle.Setters.Add(new Setter(FrameworkElement.WidthProperty, (double)style.Width));
            return newStyle;
        }

        public void ShowError(string header, string content)
        {
            // Invoke runs the call on the UI thread and blocks the caller until it finishes, so
            // ShowError can be called from any thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                opWindowManager.ShowError(header, content);
            });
        }

        #region EventHandler

        public void Closing()
        {
            // Returns when settings were never loaded, as happens when Initialize failed early.
            if (ClientSettings == null) return;
            try
            {
                // The operator windows are closed before the window state is updated. An exception
                // from either call is logged as Fatal and swallowed, so closing goes on.
                opWindowManager.CloseOperatorWindows();
                ClientSettings.General.UpdateWindowState();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
        }

        public async void StartLoginProcess(OperatorGroups minimumGroupLevel, LoginDialogSources source)
        {
            // the login dialog of MainViewModel.LoginDialogAndResults.cs, shown through 010's DialogManager; OnLoginDialogClosed checks the input
            LoginButtonClicked(minimumGroupLevel, source);
        }

        private void OnLoginRequested(LoginDialogViewModel loginDialog)
        {
            // The username must match exactly. If several operators share a name, the first one in
            // the list is used.
            OperatorSettingViewModel testOperator = ClientSettings.OperatorsSettings.Operators.FirstOrDefault(x => x.Username == loginDialog.Username);
            if (testOperator == null)
            {
                ShowLoginFailedDialog(loginDialog.Source);
                ResetLoginState(loginDialog.Source);
                return;
            }
            // Groups are compared by their enum order. An operator below the required level gets
            // the access-denied dialog, while an unknown user and a wrong password both get the
            // same login-failed dialog.
            if (testOperator.Group < loginDialog.MinimumGroupLevel)
            {
                ShowAccessDeniedDialog(loginDialog.Source);
                ResetLoginState(loginDialog.Source);
                return;
            }
            if (!testOperator.Password.Equals(loginDialog.PasswordInput))
            {
                ShowLoginFailedDialog(loginDialog.Source);
                ResetLoginState(loginDialog.Source);
                return;
            }
            // Reached only after all three checks pass. The login is passed on with the operator's
            // stored name and group, not with the values typed into the dialog.
            HandleUserLogin(new AuthenticationEventArgs(testOperator.Username, testOperator.Group, loginDialog.Source, false));
        }
        #endregion
    }
}
