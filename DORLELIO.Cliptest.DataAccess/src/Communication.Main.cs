// Written for the build: the main partial of Communication (missing from the first commit), from the other partials and the GUIs' calls.
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.DataAccess
{
    /// <summary>
    /// SignalR client of the GUIs towards the service's ControlHub: requests go to SendDataToServer as a JSON DataContainer,
    /// the answer comes back as the result; the service pushes on SendDataToClient.
    /// </summary>
    public partial class Communication
    {
        /// <summary>
        /// Shared by all callers in the process. Subscribe creates it when it is null and reuses it
        /// afterwards, ConnectAsync overwrites it, and AbortClient clears it.
        /// </summary>
        private static HubConnection hubConnection;

        /// <summary>
        /// Assigning here swaps the connection without detaching handlers or disposing the old one.
        /// AbortClient is the path that unhooks Closed and disposes.
        /// </summary>
        public static HubConnection SignalrClient { get => hubConnection; set => hubConnection = value; }
        public static string ServiceUri { get; set; }
        /// <summary>
        /// Subscribe sets this true on a Success reply. A failed subscribe, a lost connection,
        /// AbortClient and a failed ConnectAsync reset it to false.
        /// </summary>
        public static bool IsSubscribed { get; set; }
        public static bool UseSignalR { get; set; } = true;

        /// <summary>
        /// Every event here is static and raised with a null sender, so handlers must take what
        /// they need from the event args.
        /// </summary>
        public static event EventHandler<DataExchangeEventArgs> ResponseReceived;
        public static event EventHandler<ClientCallbackEventArgs> DataChanged;
        public static event EventHandler<ExceptionOccuredEventArgs> ExceptionOccured;
        public static event EventHandler ConnectionLost;
        public static event EventHandler Reconnected;

        private static void OnDataReceived(DataContainer container) => ResponseReceived?.Invoke(null, new DataExchangeEventArgs(container));
        private static void OnDataChanged(DataContainer container) => DataChanged?.Invoke(null, new ClientCallbackEventArgs(container));
        /// <summary>
        /// The flag is cleared before listeners run, so a ConnectionLost handler that reads
        /// IsSubscribed already sees false.
        /// </summary>
        private static void OnConnectionLost() { IsSubscribed = false; ConnectionLost?.Invoke(null, EventArgs.Empty); }
        private static void OnReconnected() => Reconnected?.Invoke(null, EventArgs.Empty);
        /// <summary>
        /// This overload matches the Reconnected event's Func&lt;string, Task&gt; signature. The
        /// parameterless one raises the public event once HandleReconnectedAsync has logged.
        /// </summary>
        private static Task OnReconnected(string connectionId) => HandleReconnectedAsync(connectionId);
        private static Task OnConnectionClosed(Exception error) => HandleConnectionClosedAsync(error);
        private static void OnMessageReceived(string message) => ProcessReceivedMessage(message);

        /// <summary>
        /// The five helpers below only forward here. Each passes the failed action on to
        /// ExceptionOccured listeners.
        /// </summary>
        private static void GenerateException(Exception ex, ProcessActions processAction) => ExceptionOccured?.Invoke(null, new ExceptionOccuredEventArgs(ex, processAction));
        private static void ExceptionOccurred(Exception ex, ProcessActions processAction) => GenerateException(ex, processAction);
        private static void HandleException(Exception ex, ProcessActions processAction) => GenerateException(ex, processAction);
        private static void HandleCommunicationError(Exception ex, ProcessActions processAction) => GenerateException(ex, processAction);
        private static void RegisterConnection(Exception ex, ProcessActions processAction) => GenerateException(ex, processAction);
        private static void SetProcessAction(Exception ex, ProcessActions processAction) => GenerateException(ex, processAction);

        /// <summary>
        /// Connects to the hub of the service at serviceUri (http://host:port) and listens for the service's pushes.
        /// </summary>
        private static async Task<HubConnection> GetHttpHubConnection(string user, string password, string serviceUri)
        {
            // With automatic reconnect, Closed fires only once reconnect attempts stop.
            // Reconnected fires after a successful retry.
            var connection = new HubConnectionBuilder().WithUrl($"{serviceUri.TrimEnd('/')}/{Constant.SIGNALR_HUB}").WithAutomaticReconnect().Build();
            // Registered before StartAsync so that early pushes are not lost. Each push arrives as
            // a JSON string and goes through ProcessReceivedMessage to DataChanged.
            connection.On<string>(Constant.SIGNALR_CLIENT_METHODE, OnMessageReceived);
            connection.Closed += OnConnectionClosed;
            connection.Reconnected += OnReconnected;
            // A failed start throws out of this method and returns no connection. Subscribe
            // catches that as a failed subscription.
            await connection.StartAsync();
            return connection;
        }

        /// <summary>
        /// Opens a separate probe connection rather than using SignalrClient, and reports any
        /// failure as false.
        /// </summary>
        public static Task<bool> TestConnection(string host, int port) => TestHubConnection(host, port);

        public static void SendData(DataContainer container) => SendDataToServerAsync(container, container.ProcessAction);

        /// <summary>
        /// The message is serialized with Helper.Serialize(message, false) and wrapped in a
        /// container together with the given action.
        /// </summary>
        private static void SendMessage(ProcessActions processAction, object message) => SendData(new DataContainer(processAction, Helper.Serialize(message, false)));

        /// <summary>
        /// Only the client id is sent; the caller chooses which action the request carries.
        /// </summary>
        public static void GetSettings(string clientId, ProcessActions processAction) => SendMessage(processAction, new SettingsMessage { ClientId = clientId });

        public static void SetSettings(SettingsMessage settingsMessage) => SendDataToServerAsync(settingsMessage);

        public static void SetServiceSettings(ServiceSettingsMessage settingsMessage) => SendDataToServerAsync(settingsMessage);

        public static void GetLicense() => Communicate(new LicenseMessage());

        public static void GetAvailableTestModes() => Communicate();

        public static void GetServiceStatus() => SendMessage(ProcessActions.ServiceStatus, new ServiceStatusMessage());

        public static void GetAvailablePrintProcessors() => SendMessage(ProcessActions.GetAvailablePrintProcessors, new PrintProcessorsMessage());

        public static void GetMasterData() => SendMessage(ProcessActions.MasterDataGet, new MasterDataMessage());

        public static void UpdateLoggedInOperator(string loggedInOperator) => DataExchange(loggedInOperator);

        public static void SendBoardPositioningMessage(ProcessActions processAction, BoardPositioningMessage message) => SendMessage(processAction, message);

        public static void SendMatrixConfigurationMessage(ProcessActions processAction, MatrixConfigurationMessage message) => SendMessage(processAction, message);

        public static void SendUserInteractionResultMessage(ProcessActions processAction, UserInteractionMessage message) => SendMessage(processAction, message);

        public static void SendClipExchangeMessage<T>(ProcessActions processAction, T message) => SendMessage(processAction, message);

        /// <summary>
        /// Goes through the same generic path as SendClipExchangeMessage; only processAction tells
        /// the two apart.
        /// </summary>
        public static void Reprint<T>(ProcessActions processAction, T message) => SendMessage(processAction, message);

        /// <summary>
        /// Leaves the hub; the service closes the session when the connection ends.
        /// </summary>
        public static void Unsubscribe()
        {
            try
            {
                // When there is no connection, or it is not Connected, nothing is sent and the
                // method goes straight to AbortClient. Wait blocks the caller for up to five
                // seconds. On timeout it returns false and execution continues. A faulted call
                // throws here and lands in the catch.
                if (SignalrClient?.State == HubConnectionState.Connected)
                    SignalrClient.InvokeAsync(Constant.SIGNALR_UNSUBSCRIBE, SignalrClient.ConnectionId).Wait(TimeSpan.FromSeconds(5));
            }
            catch (Exception ex)
            {
                // Failures are only logged as warnings, so AbortClient still runs.
                Logger.Log(LogLevels.Warn, ex);
            }
            AbortClient();
        }

        public static void AbortClient()
        {
            // Cleared first so that a later Subscribe finds a null client and builds a fresh
            // connection.
            IsSubscribed = false;
            var client = SignalrClient;
            SignalrClient = null;
            if (client == null)
                return;
            // Unhooked before disposing, so closing this connection does not reach
            // OnConnectionClosed or raise ConnectionLost.
            client.Closed -= OnConnectionClosed;
            // The disposal task is discarded. AbortClient returns before the connection has
            // finished closing, and disposal errors are never observed.
            _ = client.DisposeAsync();
        }
    }

    /// <summary>
    /// Names of the hub and its methods (045 ControlHub), under the names the partials of other versions use.
    /// </summary>
    internal static class Constant
    {
        /// <summary>
        /// Appended to ServiceUri by GetHttpHubConnection, and to host and port by
        /// TestHubConnection.
        /// </summary>
        public const string SIGNALR_HUB = "controlhub";
        public const string SIGNALR_METHODE = "SendDataToServer";
        public const string SIGNALR_SUBSCRIBE = "Subscribe";
        public const string SIGNALR_UNSUBSCRIBE = "Unsubscribe";
        public const string SIGNALR_CLIENT_METHODE = "SendDataToClient";
        public const string INFO_TEXT_17 = "Service settings applied";
        public const string ERROR_TEXT_9 = "Service settings not applied: ";
    }

    internal static class ClipTestConstants
    {
        /// <summary>
        /// Subscribe invokes the hub through this alias, and SendCommand through the one below.
        /// </summary>
        public const string ServiceHubMethodSubscribe = Constant.SIGNALR_SUBSCRIBE;
        public const string ServiceHubMethodSendCommand = Constant.SIGNALR_METHODE;
    }

    internal static class ConfigurationJson
    {
        public const string SignalrReceiveMethod = Constant.SIGNALR_METHODE;
    }

    /// <summary>
    /// Wordings by number; the texts are not part of the first commit, so each answers a placeholder built from its number.
    /// </summary>
    internal static class LanguageHandler
    {
        /// <summary>
        /// Builds the text from the id alone, so 17 gives "Wording#17".
        /// </summary>
        public static string GetWording(int id) => $"Wording#{id}";
    }
}
