/*
 * Handles login, logout and settings events for the main view model, keeping the login flags on
 * the view model, its Overview and ClientSettings in step. Two static events, UserLoggedIn and
 * UserLoggedOut, let other objects react once HandleUserLogin or HandleUserLogout has updated that
 * state; both are raised last, with a null sender. A timer handler shows buffered server messages
 * and starts a background connection check. The settings handlers copy saved values into the
 * overview and current test and may reset the operator windows. HandleUserLogin also picks the
 * selected view from where the login dialog was opened, and can send an abort message to the
 * server.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class MainViewModel : PageViewModelBase
    {
        /// <summary>
        /// The event is static, so one subscriber list is shared by all instances. Add reads the
        /// field, builds a combined delegate and stores it only if the field still holds the value
        /// read, retrying otherwise, so concurrent subscribers cannot overwrite each other.
        /// </summary>
        public static event EventHandler<AuthenticationEventArgs> UserLoggedIn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<AuthenticationEventArgs> eventHandler = MainViewModel.userLoggedIn;
                EventHandler<AuthenticationEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<AuthenticationEventArgs> value2 = (EventHandler<AuthenticationEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref MainViewModel.userLoggedIn, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Same retry loop as add, but with Delegate.Remove; removing a handler that was never
            // added leaves the list unchanged.
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<AuthenticationEventArgs> eventHandler = MainViewModel.userLoggedIn;
                EventHandler<AuthenticationEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<AuthenticationEventArgs> value2 = (EventHandler<AuthenticationEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref MainViewModel.userLoggedIn, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnUserLoggedIn(AuthenticationEventArgs args)
        {
            // The sender is null because the event is static; the null-conditional reads the field
            // once, so a handler removed meanwhile cannot cause a null call.
            MainViewModel.userLoggedIn?.Invoke(null, args);
        }

        /// <summary>
        /// Uses the same compare-exchange add and remove pattern as UserLoggedIn.
        /// </summary>
        public static event EventHandler<AuthenticationEventArgs> UserLoggedOut
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<AuthenticationEventArgs> eventHandler = MainViewModel.userLoggedOut;
                EventHandler<AuthenticationEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<AuthenticationEventArgs> value2 = (EventHandler<AuthenticationEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref MainViewModel.userLoggedOut, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<AuthenticationEventArgs> eventHandler = MainViewModel.userLoggedOut;
                EventHandler<AuthenticationEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<AuthenticationEventArgs> value2 = (EventHandler<AuthenticationEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref MainViewModel.userLoggedOut, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnUserLoggedOut()
        {
            // Subscribers get a new, empty AuthenticationEventArgs, so they learn nothing about
            // which user left.
            MainViewModel.userLoggedOut?.Invoke(null, new AuthenticationEventArgs());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowOperatorWindows(object objInst, EventArgs eventArgs)
        {
            this.opWindowManager.ShowOperatorWindows(this.CurrentTest, this.ClientSettings, this.Overview.AdminIsLoggedIn);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowPendingUserInteractionMessages()
        {
            // Returns when nothing is buffered; with an open dialog it also waits, and the next
            // timer tick or settings save tries again.
            if (!this.serverMessageBuffer.Any())
            {
                return;
            }
            // Shows only one message per call, so message dialogs do not stack up.
            if (!DialogManager.IsAnyDialogOpen())
            {
                this.ShowNextUserInteractionMessage();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRefreshTimerElapsed(object objInst, ElapsedEventArgs elapsedEventArgs)
        {
            // Pending messages are shown on every tick, even when the connection check below is
            // skipped.
            this.ShowPendingUserInteractionMessages();
            // No check starts while a connection attempt is running or while the client ID still
            // equals this literal.
            if (this.CurrentConnectionState == ConnectionState.Connecting || "CLIENT_ID_PLACEHOLDER".Equals(this.ClientSettings.General.LocalSettings.ClientID))
            {
                return;
            }
            // The check runs on the thread pool so the timer thread is not blocked; if the
            // watchdog token is cancelled before the task starts, the task never runs.
            Task.Factory.StartNew(new Action(this.CheckServerConnection), this.watchdogTokenSrc.Token);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSettingsSaved(object objInst, SettingsSavedEventArgs args)
        {
            ClientSettings = args.Settings;
            // Timeouts count as disabled only when both limits are zero; for example, 0 and 30
            // leave them enabled.
            this.Overview.TimeoutDisabled = (ClientSettings.Processing.TestParameter.MaximumCliptestTime == 0 && ClientSettings.Processing.TestParameter.MaximumEmptyTestTime == 0);
            this.CurrentTest.VisuRefreshRate = ClientSettings.Display.VisuRefreshInterval;
            this.ShowPendingUserInteractionMessages();
            // Flattens the configurations of every scan code sequence. If any of them raises the
            // left-shift event, the windows keep their state; otherwise, including when there are
            // no sequences, each window is reset.
            bool leftshiftAllowed = ClientSettings.ScanCodeSettings.ScanCodeSequences.SelectMany((ScanCodeSequenceViewModel p) => p.ScanCodeConfigurations).Any((ScanCodeConfigurationViewModel p) => p.EventForLeftShift);
            if (leftshiftAllowed)
            {
                return;
            }
            foreach (OperatorWindowViewModelBase operatorWindow in this.opWindowManager.OperatorWindows)
            {
                operatorWindow.Reset();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnReinitializeRequested(object objInst, EventArgs eventArgs)
        {
            // Windows are closed before re-initialising; the null-conditional lets this run before
            // the manager exists.
            opWindowManager?.CloseOperatorWindows();
            this.Initialize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSettingsChanged(object objInst, EventArgs eventArgs)
        {
            // Mirrors the static changed flag of the settings view model onto the client settings.
            this.ClientSettings.UnsavedChanges = SettingsViewModel.SettingsChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleUserLogout()
        {
            this.LoggedInUser = null;
            this.UserIsLoggedIn = false;
            this.Overview.AdminIsLoggedIn = false;
            this.ClientSettings.OperatorIsLoggedIn = false;
            this.ClientSettings.AdminIsLoggedIn = false;
            if (this.ClientSettings.OperatorsSettings.EnableAuthentication)
            {
                // With authentication enabled, the server is sent an empty operator name.
                Communication.UpdateLoggedInOperator(string.Empty);
            }
            // The settings and debug views are left only when access to them needs authorisation.
            if (this.ClientSettings.OperatorsSettings.AuthorizeSettingsAccess && (((object)this.SelectedView == (object)this.ClientSettings) || ((object)this.SelectedView == (object)this.DebugMode)))
            {
                this.SelectedView = this.Overview;
            }
            // An open print confirmation dialog is told that no user is logged in now.
            ConfirmPrintingViewModel possibleActivePopup = DialogManager.GetOpenDialog(typeof(ConfirmPrintingViewModel)) as ConfirmPrintingViewModel;
            if (possibleActivePopup != null)
            {
                possibleActivePopup.HandleUserChanged(null);
            }
            // Raised after all login state is cleared, so subscribers see the logged-out state.
            this.OnUserLoggedOut();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleUserLogin(AuthenticationEventArgs authenticationEventArgs)
        {
            // Only the Login source changes who is logged in; the other sources only navigate or
            // send the abort message.
            if (authenticationEventArgs.Source.Equals(LoginDialogSources.Login))
            {
                this.UserIsLoggedIn = true;
                this.ClientSettings.OperatorIsLoggedIn = true;
                // A scanned login builds a new operator with an empty password. The group comes
                // from the event args unless a configured operator with the same name allows scan
                // login; for example, a scanned operator whose configured entry is an admin with
                // scan login allowed is logged in as an admin.
                if (authenticationEventArgs.IsScanned)
                {
                    OperatorGroups group = authenticationEventArgs.Group;
                    bool canLoginByScan = false;
                    OperatorSettingViewModel operatorSettingViewModel = this.ClientSettings.OperatorsSettings.Operators.FirstOrDefault((OperatorSettingViewModel p) => p.Username == authenticationEventArgs.Username);
                    if (operatorSettingViewModel != null && operatorSettingViewModel.CanLoginByScan)
                    {
                        group = operatorSettingViewModel.Group;
                        canLoginByScan = operatorSettingViewModel.CanLoginByScan;
                    }
                    this.LoggedInUser = new OperatorSettingViewModel(new DORLELIO.Cliptest.Base.ClientSettings.Operator(authenticationEventArgs.Username, string.Empty, group, canLoginByScan));
                }
                else
                {
                    // A typed login must match a configured operator; with no match LoggedInUser
                    // is null.
                    this.LoggedInUser = this.ClientSettings.OperatorsSettings.Operators.FirstOrDefault((OperatorSettingViewModel p) => p.Username == authenticationEventArgs.Username);
                }
                // With no matching user, the admin flags and the dialog are left as they were,
                // although UserIsLoggedIn is already true.
                if (this.LoggedInUser != null)
                {
                    if (this.LoggedInUser.Group == OperatorGroups.Admin)
                    {
                        if (this.Overview != null)
                        {
                            this.Overview.AdminIsLoggedIn = true;
                        }
                        this.ClientSettings.AdminIsLoggedIn = true;
                    }
                    else
                    {
                        if (this.Overview != null)
                        {
                            this.Overview.AdminIsLoggedIn = false;
                        }
                        this.ClientSettings.AdminIsLoggedIn = false;
                        // A non-admin is moved off the settings and debug views when access to
                        // them needs authorisation.
                        if (this.ClientSettings.OperatorsSettings.AuthorizeSettingsAccess && (((object)this.SelectedView == (object)this.ClientSettings) || ((object)this.SelectedView == (object)this.DebugMode)))
                        {
                            this.SelectedView = this.Overview;
                        }
                    }
                    ConfirmPrintingViewModel openDialog = DialogManager.GetOpenDialog(typeof(ConfirmPrintingViewModel)) as ConfirmPrintingViewModel;
                    if (openDialog != null)
                    {
                        openDialog.HandleUserChanged(this.LoggedInUser?.Group);
                    }
                }
                // The server gets the username even when no configured operator matched it.
                if (this.ClientSettings.OperatorsSettings.EnableAuthentication)
                {
                    Communication.UpdateLoggedInOperator(authenticationEventArgs.Username);
                }
            }
            // Runs for every source; Login itself has no case here and leaves the view as it is.
            switch (authenticationEventArgs.Source)
            {
                case LoginDialogSources.Settings:
                    this.SelectedView = this.ClientSettings;
                    break;
                case LoginDialogSources.DebugMode:
                    this.SelectedView = this.DebugMode;
                    break;
                case LoginDialogSources.AbortTest:
                    // The workplace is null if any link in the settings chain is missing; the
                    // message is sent as a scanned barcode carrying the logged-out text, and
                    // AbortRequestSent records it.
                    ScannerMessage scannerMessage = new ScannerMessage(DateTime.UtcNow, AuthenticationMessages.LOGGED_OUT, ScannerMessageType.Authentication, this.ClientSettings?.Processing?.WorkplacesToActFor?.Workplace);
                    DataContainer dataContainer = new DataContainer(ProcessActions.ProcessBarcodeScanned, Helper.Serialize<ScannerMessage>(scannerMessage, false));
                    Communication.SendData(dataContainer);
                    this.AbortRequestSent = true;
                    break;
            }
            // Raised for every source, not only Login.
            this.OnUserLoggedIn(authenticationEventArgs);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetLoginState(LoginDialogSources source)
        {
            // Only a Login source clears state; unlike HandleUserLogout this sends nothing to the
            // server and raises no event.
            if (source != LoginDialogSources.Login)
            {
                return;
            }
            this.LoggedInUser = null;
            this.UserIsLoggedIn = false;
            this.Overview.AdminIsLoggedIn = false;
            this.ClientSettings.OperatorIsLoggedIn = false;
            this.ClientSettings.AdminIsLoggedIn = false;
        }
    }
}
