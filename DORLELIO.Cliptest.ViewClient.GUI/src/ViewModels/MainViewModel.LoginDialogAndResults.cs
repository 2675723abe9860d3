/*
 * Opens the login dialog and reacts to incoming result messages for the main view model. The login
 * path seeds two operators if none exist, prefills the username only for supervisor-level
 * requests, picks a dialog title from the source, and hands the dialog to DialogManager. The
 * result path ignores null, sends success to OnResultSucceeded, and sends any other code to
 * OnResultFailed.
 */
using System.Linq;
using System.Windows;
using System.Windows.Forms;

using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.Localization;
using Logger = DORLELIO.Cliptest.Base.Misc.Logger;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.ClientSettings;
using MessageBox = System.Windows.MessageBox;
using Operator = DORLELIO.Cliptest.Base.ClientSettings.Operator;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class MainViewModel : PageViewModelBase
    {
        private async void LoginButtonClicked(OperatorGroups minimumGroupLevel,
                                              LoginDialogSources source = LoginDialogSources.Standard)
        {
            // When no operators are configured, one Supervisor and one Viewer operator are added
            // so that a login is possible; their passwords go through Helper.Encrypt first.
            if (ClientSettings.OperatorsSettings.Operators.Count == 0)
            {
                ClientSettings.OperatorsSettings.Operators.Add(new OperatorSettingViewModel(new Operator("Supervisor", Helper.Encrypt("DEFAULT_PASSWORD"), OperatorGroups.Supervisor, false)));
                ClientSettings.OperatorsSettings.Operators.Add(new OperatorSettingViewModel(new Operator("Viewer", Helper.Encrypt("DEFAULT_PASSWORD"), OperatorGroups.Viewer, false)));
            }

            string? username = null;

            // Only a Supervisor-level request prefills the dialog with the first Supervisor
            // operator's username; for any other level, or with no Supervisor operator, username
            // stays null.
            if (minimumGroupLevel == OperatorGroups.Supervisor)
            {
                var supervisorSettings = ClientSettings.OperatorsSettings.Operators.FirstOrDefault(item => item.Group == OperatorGroups.Supervisor);

                if (supervisorSettings is not null)
                    username = supervisorSettings.Username;
            }

            var dialogViewModel = new LoginDialogViewModel(username, minimumGroupLevel, source);

            // Each source maps to a localized title; only ApplicationExit appends the application
            // name, and unmatched sources such as Standard fall back to the generic login title.
            var prefix = source switch
            {
                LoginDialogSources.ApplicationExit => $"{LocalizeManager.Instance.Text_Login_TitleApplicationExit} - {DORLELIO.Cliptest.ViewClient.GUI.Properties.Resources.ApplicationName}",
                LoginDialogSources.Setting => LocalizeManager.Instance.Text_Login_TitleSettings ?? "",
                LoginDialogSources.Debug => LocalizeManager.Instance.Text_Login_TitleDebugMode ?? "",
                LoginDialogSources.Operator => LocalizeManager.Instance.Text_Login_TitleOperatorLogin ?? "",
                LoginDialogSources.StartTest => LocalizeManager.Instance.Text_Login_TitleAbortTest ?? "",
                _ => LocalizeManager.Instance.Text_Login_Title,
            };

            dialogViewModel.Title = prefix;


            // OnLoginDialogClosed is passed for both dialog callbacks, so the same handler runs on
            // either outcome.
            DialogManager.ShowDialog(dialogViewModel, MainWindow, OnLoginDialogClosed, OnLoginDialogClosed, DialogSize.MessageBox);
        }

        private async void ResultReceived(ResultMessage resultInfo)
        {
            if (resultInfo is null)
            {
                Logger.Log(LogLevels.Info, "Result info is null", LogDestination.All);
                return;
            }

            if (resultInfo.Code == ResultCode.Success)
            {
                OnResultSucceeded();
                return;
            }

            // A failure is logged and the subscription dropped only while subscribed;
            // OnResultFailed runs either way.
            if (Communication.IsSubscribed)
            {
                Logger.Log(LogLevels.Error, resultInfo.Message, LogDestination.All);
                Communication.Unsubscribe();
            }

            OnResultFailed();
        }
    }
}
