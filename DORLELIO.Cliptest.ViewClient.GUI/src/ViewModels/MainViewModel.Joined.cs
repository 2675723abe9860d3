// Written for the build (missing from the first commit): MainViewModel's constructor, the fields its versions use but never
// declare (obfuscated names of fields without a readable twin; the others point at the readable fields of MainViewModel.cs),
// and the registration of its service handlers that Initialize calls.
using System.Windows.Input;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.GUI.Dialogs;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class MainViewModel
    {
        private static EventHandler<AuthenticationEventArgs> userLoggedIn; // UserLoggedIn
        private static EventHandler<AuthenticationEventArgs> userLoggedOut; // UserLoggedOut

        private ICommand showOverviewViewCommand, showSettingsViewCommand, showOperatorViewCommand,
            showDebugModeViewCommand, showAboutViewCommand, abortCurrentTestCommand,
            altF4Command, f12Command, loginCommand,
            logoutCommand, exitCommand;

        private bool popupIsShown; // PopupIsShown
        private System.Timers.Timer exitTimer = new System.Timers.Timer(1000) { AutoReset = false }; // exit timer (OnExitTimerElapsed)
        private string shutdownReason; // reason of the last shutdown
        private CancellationTokenSource _licenseCancellationTokenSource;
        private DateTime _licenseExpiryTime;

        public MainViewModel()
        {
            Initialize();
            SetCommands();
            exitTimer.Elapsed += OnExitTimerElapsed;
            watchdogTokenSrc = new CancellationTokenSource();
            timerMessagesFromServer = new System.Timers.Timer(1000);
            timerMessagesFromServer.Elapsed += OnRefreshTimerElapsed;
            DialogManager.DialogClosed += OnDialogClosed;
            Connect();
        }

        // the service shut down: the exit timer, started after unsubscribing, ends the program
        private void OnExitTimerElapsed(object sender, System.Timers.ElapsedEventArgs e) => App.Current?.Dispatcher.Invoke(() => App.Current.Shutdown());

        private void PrepareClosing()
        {
            timerMessagesFromServer?.Stop();
            App.Current?.Dispatcher.Invoke(DialogManager.CloseAllDialogs);
        }

        // queued user interaction messages wait while a dialog is open (AddUserInteractionMessage)
        private void OnDialogClosed(object sender, EventArgs e) => ShowPendingUserInteractionMessages();

        private void ShowNextUserInteractionMessage() => ClientSettings_CriticalEventReceived(serverMessageBuffer.OrderBy(m => m.RequestedAt).First());

        // the connection is lost: the watchdog (OnRefreshTimerElapsed -> CheckServerConnection) connects again
        private Task SetDisconnected()
        {
            IsSubscribed = false;
            CurrentConnectionState = ConnectionState.Disconnected;
            return Task.CompletedTask;
        }

        private async void CheckServerConnection()
        {
            var local = ClientSettings.General.LocalSettings;
            if (!IsSubscribed && await Communication.TestConnection(local.Host, local.Port)) ConnectToCommunicationServiceIfReconnecting();
        }

        // the first step of RequestServerData (as BootStrapTasks)
        private void SetOnline()
        {
            CurrentConnectionState = ConnectionState.Online;
            IsSubscribed = true;
        }

        private void OnServiceUriChanged(object sender, EventArgs e) => ConnectToCommunicationServiceIfReconnecting();

        private void OnLoginDialogClosed(LoginDialogViewModel dialog)
        {
            if (dialog.Result == Base.GUI.Enums.DialogResult.Affirmative) OnLoginRequested(dialog);
        }

        private void RegisterCommunicationHandlers()
        {
            Communication.DataChanged += OnClientCallback;
            Communication.DataChanged += OnServicePush;
            Communication.ResponseReceived += OnDataExchange;
            Communication.ResponseReceived += OnServiceData;
            Communication.ExceptionOccured += OnExceptionOccured;
            Communication.ConnectionLost += OnConnectionClosed;
        }

        // the service's pushes (SendDataToClient) come as DataChanged: test messages reach CurrentTest through OnClientCallback
        // (the hub's replies to a client's sync request or clip status carry no test)
        private void OnServicePush(object sender, ClientCallbackEventArgs e) => OnServiceData(e.DataContainer, isPush: true);

        private void OnServiceData(object sender, DataExchangeEventArgs e) => OnServiceData(e.DataContainer, isPush: false);

        // routes each reply (ResponseReceived) and push (OnServicePush) of the service to the handler written for it
        private void OnServiceData(DataContainer data, bool isPush)
        {
            if (data == null) return;
            switch (data.ProcessAction)
            {
                case ProcessActions.ClientSubscribe:
                    if (data.Result?.Code == ResultCode.Success) BootStrapTasks();
                    else HandleSubscribeError(new Exception(data.Result?.Message));
                    break;
                case ProcessActions.ServiceStatus: OnGetServiceStatus(data); break;
                case ProcessActions.GetLicenseInformation:
                case ProcessActions.LicenseDetails: OnGetLicense(data); break;
                case ProcessActions.ForceUnsubscribe: OnTimerStarted(Helper.Deserialize<ServerMessage>(data.Data)); break;
                case ProcessActions.CancelForceUnsubscribe: UnsubscribeRequested_BackgroundThread(); break;
                case ProcessActions.TestExport: OnExportStatisticsToFiles(Helper.Deserialize<ServerMessage>(data.Data)); break;
                case ProcessActions.ServiceVariantList: HandleVariantList(Helper.Deserialize<VariantList>(data.Data)); break;
                case ProcessActions.ServicePrintingError: HandlePrintError(Helper.Deserialize<ServerMessage>(data.Data)); break;
                case ProcessActions.ServiceInfo:
                case ProcessActions.setstatusline:
                case ProcessActions.ServiceAlert:
                case ProcessActions.PC_INTERFACE_REQUEST:
                case ProcessActions.PC_INTERFACE_ERROR_RECEIVED: ShowServerMessage(Helper.Deserialize<ServerMessage>(data.Data)); break;
                // a push is the service's request; a reply with this action answers the client's UserInteractionResults
                case ProcessActions.ServiceUserInteractionRequired: if (isPush) AddUserInteractionMessage(Helper.Deserialize<UserInteractionMessage>(data.Data)); break;
                case ProcessActions.ServiceCounterChanged: HandleReceivedCounter(data); break;
                case ProcessActions.ProductionServerConnectionEstablishedChanged: HandlePCIsAvailableServerMessage(Helper.Deserialize<ServerMessage>(data.Data)); break;
                case ProcessActions.ProductionServerProjectName: HandleProductionServerProjectNameChanged(Helper.Deserialize<ServerMessage>(data.Data)); break;
                case ProcessActions.ProductionServerCountEmptyTestsOnly: HandleEmptyTestsOnlyChanged(Helper.Deserialize<ServerMessage>(data.Data)); break;
                case ProcessActions.ServiceShutdown: ShutDown(Helper.Deserialize<ServerMessage>(data.Data)?.Message); break;
                // the scan the service expects next is shown on the operator windows
                case ProcessActions.ServiceNextScan: opWindowManager.UpdateNextScan(data); break;
                // a scan input of the service's eventing (Execute Scan) is handled as a scan of this client's scanner
                case ProcessActions.ExecuteScan: CommunicationPartner_ScannerReceived(this, new ScannerReceivedEventArgs { Data = Helper.Deserialize<ScannerMessage>(data.Data) }); break;
            }
        }
    }
}
