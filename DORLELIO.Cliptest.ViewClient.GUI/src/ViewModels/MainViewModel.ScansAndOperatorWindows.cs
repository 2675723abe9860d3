/*
 * Routes events reaching the main view model from scanners, the server and the end of a test to
 * authentication, the server connection or the operator windows. The scanner handler stamps each
 * message with the workplace and may echo it on the operator windows. It then takes one branch,
 * chosen by message type and login state, and stops there. Operator windows come from
 * opWindowManager, and several methods filter them by CommunicationActive. User interaction
 * requests are buffered in serverMessageBuffer under a Monitor lock, and an action already waiting
 * there is not queued a second time.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;
using System;
using System.Linq;
using System.Threading;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class MainViewModel : PageViewModelBase
    {
        #region Event Handler

        /// <summary>
        /// Shows the operator windows for the current test once a test ends; nothing happens while
        /// opWindowManager is null.
        /// </summary>
        private void EndTest_Event(object sender, EventArgs e)
        {
            opWindowManager?.ShowOperatorWindows(CurrentTest, ClientSettings, Overview.AdminIsLoggedIn);

        }

        /// <summary>
        /// Handles data send to the server by scanners. Info data is shown on operator windows, login data is send to server for processing.
        /// </summary>
        /// <param name="sender">Source of event.</param>
        /// <param name="e">Data containing the login and group.</param>
        private void CommunicationPartner_ScannerReceived(object sender, ScannerReceivedEventArgs e)
        {
            // Scans arriving while the application is ending are dropped before any logging or
            // forwarding.
            if (App.CurrentApp.EndingApplication) return;

            var message = e.Data;
            // The workplace is stamped before logging and serialization so every copy sent on
            // carries it; it becomes null if any settings level along the chain is missing.
            message.Workplace = ClientSettings?.ClientSettings?.Processing?.Workplace;

            // Unrecognised message types are logged as warnings and all others at trace level, but
            // both continue through the branches below.
            Logger.Log(message.MessageType == ScannerMessageType.Unknown ? LogLevels.Warn : LogLevels.Trace,
                $"Received message from scanner\r\nData: {message.Data}\r\nType: {message.MessageType}\r\nPrefix: {message.Prefix}");

            // This display setting gates the on-screen echo and is also passed as the last
            // argument of the authentication requests built in the later branches.
            var isAllowedToBeAliasOfScan = ClientSettings.Display.ShowScanReceivedInformation;

            if (isAllowedToBeAliasOfScan)
            {
                var feedbackInfo = $"{message.MessageType} {message.Data}";

                if (!string.IsNullOrEmpty(message.Comment))
                {
                    feedbackInfo += $"{Environment.NewLine}{message.Comment}";
                }

                // Every operator window gets the echo, whether its communication is active or not.
                foreach (var overviewViewModelBase in opWindowManager.OperatorWindows)
                {
                    overviewViewModelBase.ShowInformation("Scan received", feedbackInfo);
                }
            }

            // Login and logout scans are handled before any login-state check. With authentication
            // disabled they are only logged and never reach the server. Otherwise the
            // authentication is handled locally first and the raw message is then forwarded.
            if (message.MessageType == ScannerMessageType.Login)
            {
                if (!ClientSettings.OperatorsSettings.EnableAuthentication)
                {
                    Logger.Log(LogLevels.Warn, "Operator login scan ignored, authentication is disabled");
                    return;
                }

                HandleAuthentication(new AuthenticationEventArgs(message.Data,
                                                                 OperatorGroups.Unknown,
                                                                 LoginDialogSources.Scan,
                                                                 true));
                Communication.SendData(new DataContainer(ProcessActions.ScannerMessage, Helper.Serialize(message)));
                return;
            }

            if (message.MessageType == ScannerMessageType.Logout)
            {
                if (!ClientSettings.OperatorsSettings.EnableAuthentication)
                {
                    Logger.Log(LogLevels.Warn, "Operator logout scan ignored, authentication is disabled");
                    return;
                }

                HandleAuthentication(new AuthenticationEventArgs(message.Data,
                                                                 OperatorGroups.Unknown,
                                                                 LoginDialogSources.ScanLogout,
                                                                 true));
                Communication.SendData(new DataContainer(ProcessActions.ScannerMessage, Helper.Serialize(message)));
                return;
            }

            // An admin scan is diverted only when login is required and no admin is logged in. In
            // any other case it falls through to the checks below. The request is queued through
            // Dispatcher.Invoke, which waits for the UI thread.
            if (message.MessageType == ScannerMessageType.Admin
                    && !ClientSettings.AdminIsLoggedIn
                    && ClientSettings.LoginIsRequired)
            {
                App.Current?.Dispatcher?.Invoke(() => AddUserInteractionMessage(new UserInteractionMessage(RequestActions.Login,
                                                    message.Data,
                                                    OperatorGroups.Unknown,
                                                    LoginDialogSources.Scan,
                                                    isAllowedToBeAliasOfScan)));
                return;
            }

            // Any other scan made while no operator is logged in is treated as a login attempt and
            // is not forwarded to the server. Without a dispatcher it is dropped after being
            // logged.
            if (ClientSettings.LoginIsRequired
                && !ClientSettings.OperatorIsLoggedIn)
            {
                Logger.Log(LogLevels.Info, "Scan received without a logged in operator");

                if (App.Current?.Dispatcher is null)
                {
                    return;
                }

                App.Current.Dispatcher.Invoke(() => HandleAuthentication(new AuthenticationEventArgs(message.Data,
                                                                       OperatorGroups.Unknown,
                                                                       LoginDialogSources.Scan,
                                                                       isAllowedToBeAliasOfScan)));
                return;
            }

            // Only scans that passed every branch above get here. Custom scans are additionally
            // handed to the window manager in a fresh container built from the same serialized
            // message.
            Communication.SendData(new DataContainer(ProcessActions.ScannerMessage, Helper.Serialize(message)));

            if (message.MessageType == ScannerMessageType.Custom)
            {
                opWindowManager.CustomScanReceivedHandler(new DataContainer(ProcessActions.ScannerMessage, Helper.Serialize(message)));
            }
        }

        /// <summary>
        /// Only the Scan and ScanLogout sources are acted on, and any other source is ignored. A
        /// logout does not use the scanned data.
        /// </summary>
        private void HandleAuthentication(AuthenticationEventArgs args)
        {
            if (args.Source == LoginDialogSources.Scan)
            {
                HandleUserLogin(args);
            }
            else if (args.Source == LoginDialogSources.ScanLogout)
            {
                HandleUserLogout();
            }
        }

        /// <summary>
        /// Only windows with active communication show the text, and a null message passes null
        /// text. Exceptions are logged as fatal rather than thrown.
        /// </summary>
        private void ShowServerMessage(ServerMessage message)
        {
            if (App.CurrentApp.EndingApplication) return;

            try
            {
                foreach (var window in opWindowManager.OperatorWindows.Where(w => w.CommunicationActive))
                {
                    window.ShowInformation("Server information", message?.Message);
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Fatal, exception);
            }
        }

        /// <summary>
        /// Closes each window whose communication is inactive on the UI thread. The try block wraps
        /// the whole loop, so one failure stops the remaining closes.
        /// </summary>
        private void RemoveInactiveOperatorWindows()
        {
            if (App.CurrentApp.EndingApplication) return;

            try
            {
                foreach (var window in opWindowManager.OperatorWindows
                                        .Where(w => !w.CommunicationActive))
                {
                    App.Current.Dispatcher.Invoke(() => window.Close());
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Fatal, exception);
            }
        }

        private void AddUserInteractionMessage(UserInteractionMessage message)
        {
            // Declared before the early return so the finally block can tell whether the lock was
            // actually acquired.
            bool lockTaken = false;

            if (App.CurrentApp.EndingApplication) return;

            try
            {
                // Waits up to 5000 ms for the buffer lock. On timeout the message is only logged
                // as a warning and then lost.
                Monitor.TryEnter(serverMessageBuffer, 5000, ref lockTaken);

                if (lockTaken)
                {
                    // Duplicates are detected by action alone. For example, a second Login request
                    // arriving while one is buffered is discarded, even if its data differs.
                    if (serverMessageBuffer.Select(m => m.Action).Contains(message.Action))
                    {
                        return;
                    }

                    serverMessageBuffer.Add(message);
                    Logger.Log(LogLevels.Trace, $"UserInteractionMessage received: {message.Action} at {message.RequestedAt}");

                    // When a dialog is already open, the message stays in the buffer but is not
                    // processed now.
                    if (DialogManager.IsAnyDialogOpen()) return;

                    ClientSettings_CriticalEventReceived(message);
                }
                else
                {
                    Logger.Log(LogLevels.Warn, "Dialog action enter timeout");
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception);
            }
            finally
            {
                // The early returns inside the try still pass through here, so the lock is
                // released on every path that took it.
                if (lockTaken)
                {
                    Monitor.Exit(serverMessageBuffer);
                }
            }
        }

        private void RemoveActiveOperatorWindows()
        {
            // Unlike the inactive variant, each window has its own try, so a failed close is
            // logged and the loop moves on to the remaining windows.
            foreach (var window in opWindowManager.OperatorWindows
                                    .Where(w => w.CommunicationActive))
            {
                try
                {
                    App.Current.Dispatcher.Invoke(() => window.Close());
                }
                catch (Exception exception)
                {
                    Logger.Log(LogLevels.Error, exception);
                }
            }
        }

        void LogServiceShutdown()
        {
            // A paused test or a running empty test makes the log name the current board's title;
            // every other state logs the generic shutdown text. Both paths then mark the client
            // disconnected.
            if (CurrentTest != null && (CurrentTest.BoardStatus == BoardStatus.Paused ||
                 CurrentTest.BoardStatus == BoardStatus.EmptyTestRunning))
            {
                Logger.Log(LogLevels.Error, string.Format(Resources.ErrorCodesServiceShutdownTestRunning, 
                                               CurrentTest.CurrentBoard.Title));
            }
            else
            {
                Logger.Log(LogLevels.Error, Resources.ErrorCodesServiceShutdown);
            }

            SetDisconnected();
        }

        private void RequestServerData()
        {
            Logger.Log(LogLevels.Info, "Requesting data from server");

            // The client is marked online before the requests are sent. Settings are requested for
            // the locally configured client ID, followed by the license and the service status.
            SetOnline();

            Communication.GetSettings(ClientSettings.General.LocalSettings.ClientID, ProcessActions.GetClientSettings);

            Communication.GetLicense();
            Communication.GetServiceStatus();
        }
        #endregion
    }
}
