/*
 * Hosts one connected client's session behind a WCF duplex contract and, on the same object,
 * serves plain web GetInfo and SetInfo requests. A client first calls Subscribe, which checks a
 * DataContainer envelope and the client version, then captures the callback channel, the session
 * id and the remote address, and registers with StaticProcessor to obtain the ClientProcessor that
 * every later request uses. SendDataToServer then unwraps each envelope and dispatches on its
 * ProcessAction to handler methods; most of them delegate to the ClientProcessor and return a
 * serialized DataContainer. Results that arrive later are pushed through SendDataToClient over the
 * captured callback until DisconnectClient sets the reset event, closes the channel and
 * unregisters the session. WriteXml exposes the session's id, address and creation time.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.Xsl;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.Contracts;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Eventing;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Service.Runtime
{
    /// <summary>
    /// PerSession gives each client session its own instance, so the fields below hold one client's
    /// state. ConcurrencyMode.Multiple lets WCF run several calls on this instance at the same
    /// time, and nothing in the class takes a lock around _callBack or _clientProcessor.
    /// UseSynchronizationContext = false runs calls on pool threads.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class WcfSessionProcessor : ISessionProcessor, IWebClient, IClient, IDisposable, IXmlSerializable
    {
        #region private variables

        /// <summary>
        /// Null until Subscribe gets a processor from StaticProcessor.Subscribe, or until
        /// DisconnectClient(ClientProcessor) adopts the sender. It is never set back to null, so
        /// the client id stays readable after a disconnect.
        /// </summary>
        private ClientProcessor _clientProcessor;
        /// <summary>
        /// Duplex callback channel taken from OperationContext in Subscribe. DisconnectClient
        /// closes it and sets it to null, and SendDataToClient and KeepAlive treat null as "no
        /// client to talk to".
        /// </summary>
        private ICallBack _callBack;
        /// <summary>
        /// Guards Dispose(bool), so the disposal log line is written once even when
        /// DisconnectClient runs more than once.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Filled by GetRemoteAddress during a successful SUBSCRIBE. WriteXml uses it for the
        /// address and for the reverse-DNS host name.
        /// </summary>
        private string _remoteAddress;
        /// <summary>
        /// Used as a one-way "disconnecting" flag; nothing waits on it. DisconnectClient sets it
        /// before teardown so that SendDataToClient drops further pushes, and it is reset only when
        /// the teardown throws, which lets pushes resume.
        /// </summary>
        private readonly ManualResetEventSlim _manualResetEvent = new ManualResetEventSlim(false);

        #endregion

        #region private properties

        /// <summary>
        /// Copied from OperationContext.Current.SessionId in Subscribe. It is null before that and
        /// appears in logs and in WriteXml.
        /// </summary>
        public string SessionId { get; private set; }

        /// <summary>
        /// Local time at construction, so it marks when WCF created the session instance rather
        /// than when Subscribe succeeded.
        /// </summary>
        private readonly DateTime _creationTimestamp = DateTime.Now;
        private DateTime CreationTimestamp { get { return _creationTimestamp; } }

        /// <summary>
        /// Read once per instance by Utilities.GetSetting, with Constants.BindingSchemeKey passed
        /// as both the key and the second argument. The only reader is WriteXml, through
        /// _bindingScheme.
        /// </summary>
        private readonly string _bindingSchemeSetting = Utilities.GetSetting(Constants.BindingSchemeKey, Constants.BindingSchemeKey, true);

        private string _bindingScheme { get { return _bindingSchemeSetting; } }

        #endregion

        #region public events

        /// <summary>
        /// Raised only for PRINT_CONFIRM, PRINT_VOID and SAVE_CLIP. Handlers receive the whole
        /// incoming DataContainer.
        /// </summary>
        public event EventHandler<ClientMessageEventArgs> ClientMessageReceived;

        #endregion

        #region event handlers

        /// <summary>
        /// Takes a local copy of the delegate so that an unsubscribe between the null check and the
        /// invoke cannot null it out. Handlers run through ThreadPool.QueueUserWorkItem, so
        /// SendDataToServer answers without waiting for them, and an exception thrown by a handler
        /// never reaches SendDataToServer's catch.
        /// </summary>
        private void OnClientMessageReceived(ClientMessageEventArgs e)
        {
            EventHandler<ClientMessageEventArgs> handler = ClientMessageReceived;

            if (handler == null)
                return;

            ThreadPool.QueueUserWorkItem(quwi => handler.Invoke(this, e));
        }

        #endregion

        #region functions

        /// <summary>
        /// Request entry point after Subscribe. Every path returns a serialized DataContainer whose
        /// ProcessAction echoes the input once the input has been parsed. Three kinds of cases
        /// follow. Synchronous handlers return their DataContainer as the reply. Backup, masterdata
        /// and module requests start a Task, reply with a bare SUCCESS, and push the real result
        /// later through _clientProcessor.SendDataToClient. Print and clip actions raise
        /// ClientMessageReceived.
        /// </summary>
        public XElement SendDataToServer(XElement data)
        {
            // Starts as SUCCESS with a default ProcessAction. Early failures therefore carry the
            // default action, because the input has not been read yet.
            DataContainer retDataContainer = new DataContainer
            {
                Result = new ResultMessage(ResultCode.SUCCESS)
            };

            XElement returnMessage = null;

            try
            {
                // Checked before the first read of _clientProcessor.ClientId, so a null body is
                // answered with FAILED without touching the processor.
                if (data == null)
                {
                    string noDataMessage = "[SendDataToServer] No data received.";
                    Logger.Log(LogLevels.Warn, noDataMessage, LogDestination.File);
                    retDataContainer.Result = new ResultMessage(ResultCode.FAILED, noDataMessage);
                    returnMessage = Helper.Serialize(retDataContainer, false);
                    return returnMessage;
                }

                Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {data}.", LogDestination.File);

                // Deserialization failure and a missing Data element are treated the same way.
                // Data must be present even for actions such as KEEP_ALIVE or SYNC_TEST that never
                // read it.
                DataContainer inputContainer = Helper.Deserialize<DataContainer>(data);
                if (inputContainer?.Data == null)
                {
                    string faultyDataMessage = $"Faulty data received:'{data}'.";
                    Logger.Log(LogLevels.Warn, faultyDataMessage, LogDestination.File);
                    retDataContainer.Result = new ResultMessage(ResultCode.FAILED, faultyDataMessage);
                    returnMessage = Helper.Serialize(retDataContainer, false);
                    Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                    return returnMessage;
                }

                // Copying ProcessAction here is what lets the catch message below name the action
                // that failed.
                retDataContainer.Result = new ResultMessage(ResultCode.SUCCESS);
                retDataContainer.ProcessAction = inputContainer.ProcessAction;

                switch (inputContainer.ProcessAction)
                {
                    case ProcessActions.BACKUP_CREATE:
                    case ProcessActions.BACKUP_RESTORE:
                        // A Task created and started on the default scheduler. The client gets the
                        // immediate SUCCESS reply below and must match the later pushed
                        // DataContainer by its ProcessAction. HandleBackupRequest catches its own
                        // errors, but an exception from the BackupMessage deserialization stays
                        // inside the task and never reaches this method's catch.
                        new Task(() =>
                        {
                            DataContainer backupResult = HandleBackupRequest(inputContainer.ProcessAction, Helper.Deserialize<BackupMessage>(inputContainer.Data));
                            _clientProcessor.SendDataToClient(backupResult);
                        }).Start();

                        // assuming it works for now
                        returnMessage = Helper.Serialize(retDataContainer, false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.KEEP_ALIVE:
                        // Passes this as the sender rather than a ClientProcessor. Any disconnect
                        // inside KeepAlive therefore gets a null processor argument, and because
                        // KeepAlive handles its own failures, this reply stays SUCCESS.
                        KeepAlive(this, new KeepAliveEventArgs(_clientProcessor.GetKeepAliveMessage()));
                        returnMessage = Helper.Serialize(retDataContainer, false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.GET_LICENSING_INFORMATION:
                        // Data is present but unused; the license information comes from the
                        // ClientProcessor alone.
                        returnMessage = Helper.Serialize(GetLicensingInformation(inputContainer.ProcessAction), false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.GET_SERVICE_INFORMATION:
                        returnMessage = Helper.Serialize(GetServiceInformation(inputContainer.ProcessAction), false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.GET_INFORMATION:
                        // GET_INFORMATION carries a ClientMessage, which HandleClientMessage uses
                        // for operator login and logout.
                        returnMessage = Helper.Serialize(HandleClientMessage(inputContainer.ProcessAction, Helper.Deserialize<ClientMessage>(inputContainer.Data)), false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.PRINT_CONFIRM:
                    case ProcessActions.PRINT_VOID:
                    case ProcessActions.SAVE_CLIP:
                        // The reply does not reflect the outcome of the handlers. They run later
                        // on a pool thread with the full input container.
                        OnClientMessageReceived(new ClientMessageEventArgs(inputContainer));

                        // assuming it works for now
                        returnMessage = Helper.Serialize(retDataContainer, false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.BOARD_INITIALIZE:
                        returnMessage = Helper.Serialize(HandleInitializeBoardAction(inputContainer.ProcessAction, Helper.Deserialize<InitializeBoardMessage>(inputContainer.Data)), false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.BOARD_GET_MATRIX_CONFIGURATION:
                    case ProcessActions.BOARD_SET_MATRIX_CONFIGURATION:
                        // Get and set share one handler, which branches on the ProcessAction. For
                        // GET, only the Board of the message is read.
                        returnMessage = Helper.Serialize(HandleMatrixConfigurationAction(inputContainer.ProcessAction, Helper.Deserialize<MatrixConfigurationMessage>(inputContainer.Data)), false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.BOARD_START_POSITIONING:
                    case ProcessActions.BOARD_STOP_POSITIONING:
                        returnMessage = Helper.Serialize(HandleBoardPositioningAction(inputContainer.ProcessAction, Helper.Deserialize<BoardPositioningMessage>(inputContainer.Data)), false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.BOARD_TEACH_CLIP:
                        // Clip and board teaching both go to HandleTeachingAction through the
                        // TeachingMessageBase parameter; only the type used for deserialization
                        // differs.
                        returnMessage = Helper.Serialize(HandleTeachingAction(inputContainer.ProcessAction, Helper.Deserialize<ClipTeachingMessage>(inputContainer.Data)), false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.BOARD_TEACH_BOARD:
                        returnMessage = Helper.Serialize(HandleTeachingAction(inputContainer.ProcessAction, Helper.Deserialize<BoardTeachingMessage>(inputContainer.Data)), false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.PRINT_REPRINT:
                        // Reprint, test modes and print processors are handled entirely by
                        // ClientProcessor, whose returned DataContainer becomes the reply.
                        returnMessage = Helper.Serialize(_clientProcessor.HandleReprintRequest(Helper.Deserialize<ConfirmPrintingMessage>(inputContainer.Data)), false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.MASTERDATA_GET:
                    case ProcessActions.MASTERDATA_SET:
                    case ProcessActions.MASTERDATA_DELETE:
                        // Same deferred pattern as backups. HandleMasterdataRequest picks the
                        // operation from the message's Type field, not from these three
                        // ProcessAction values.
                        new Task(() =>
                        {
                            DataContainer masterdataResult = HandleMasterdataRequest(inputContainer.ProcessAction, Helper.Deserialize<MasterDataMessage>(inputContainer.Data));
                            _clientProcessor.SendDataToClient(masterdataResult);
                        }).Start();

                        // assuming it works for now
                        returnMessage = Helper.Serialize(retDataContainer, false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.TEST_MODES:
                        returnMessage = Helper.Serialize(_clientProcessor.HandleTestModesRequest(inputContainer.ProcessAction, Helper.Deserialize<TestModesMessage>(inputContainer.Data)), false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.MODULE_GET:
                    case ProcessActions.MODULE_SET:
                        // Deferred like masterdata. MODULE_GET ignores the deserialized message,
                        // and only MODULE_SET reads it.
                        new Task(() =>
                        {
                            DataContainer modulesResult = HandleModulesRequest(inputContainer.ProcessAction, Helper.Deserialize<ModulesMessage>(inputContainer.Data));
                            _clientProcessor.SendDataToClient(modulesResult);
                        }).Start();

                        // assuming it works for now
                        returnMessage = Helper.Serialize(retDataContainer, false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.SERVICE_SETTINGS_GET:
                    case ProcessActions.SERVICE_SETTINGS_SET:
                        // HandleServiceSettingsAction reads the message only for SET.
                        returnMessage = Helper.Serialize(HandleServiceSettingsAction(inputContainer.ProcessAction, Helper.Deserialize<ServiceSettingsMessage>(inputContainer.Data)), false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.PRINT_PROCESSORS:
                        returnMessage = Helper.Serialize(_clientProcessor.HandlePrintProcessorsRequest(inputContainer.ProcessAction, Helper.Deserialize<PrintProcessorsMessage>(inputContainer.Data)), false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.SETTINGS_GET:
                    case ProcessActions.SETTINGS_SET:
                    case ProcessActions.SETTINGS_DELETE:
                        // Settings requests are answered synchronously. HandleClientSettingsAction
                        // decides which client id may be written.
                        returnMessage = Helper.Serialize(HandleClientSettingsAction(inputContainer.ProcessAction, Helper.Deserialize<SettingsMessage>(inputContainer.Data)), false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    case ProcessActions.SYNC_TEST:
                        // The reply is serialized before SendSyncTest runs, and SendSyncTest
                        // swallows its own exceptions, so this action always answers SUCCESS.
                        returnMessage = Helper.Serialize(retDataContainer, false);
                        SendSyncTest();
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    // Acknowledged with SUCCESS and no further work. Subscribe accepts the same
                    // action without a subscription.
                    case ProcessActions.CLIENT_REQUEST_PERMISSION_TO_LEAVE_THE_BUILDING:
                        returnMessage = Helper.Serialize(retDataContainer, false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;

                    default:
                        string unhandledMessage = $"Received unhandled ProcessAction '{inputContainer.ProcessAction}'";
                        // Logged at Warn to both destinations, unlike the other cases, which log
                        // to the file only, and answered with FAILED naming the action.
                        Logger.Log(LogLevels.Warn, unhandledMessage, LogDestination.Both);
                        retDataContainer.Result = new ResultMessage(ResultCode.FAILED, unhandledMessage);
                        returnMessage = Helper.Serialize(retDataContainer, false);
                        Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
                        break;
                }
            }
            catch (Exception e)
            {
                // Catches failures from deserialization and from the synchronous handlers. The
                // reply names the session and the action copied above, and it uses the same
                // ErrorCode whatever the action was.
                Logger.Log(LogLevels.Fatal, e, LogDestination.File);

                retDataContainer.Result = new ResultMessage(ResultCode.FAILED, $"Error sending data to Session '{SessionId}' for process action '{retDataContainer.ProcessAction}'.", ErrorCode.MASTERDATA_ACCESS_FAILED);

                returnMessage = Helper.Serialize(retDataContainer, false);
                Logger.Log(LogLevels.Debug, $"[SendDataToServer] Client '{_clientProcessor.ClientId}' sent message: {returnMessage}.", LogDestination.File);
            }

            return returnMessage;
        }


        /// <summary>
        /// Wraps the processor's license message as the Data of a SUCCESS container. The parameter
        /// b is echoed back as ProcessAction.
        /// </summary>
        private DataContainer GetLicensingInformation(ProcessActions b)
        {
            LicenseMessage licenseInformation = _clientProcessor.GetLicenseInformation();

            return new DataContainer
            {
                ProcessAction = b,
                Result = new ResultMessage(ResultCode.SUCCESS),
                Data = Helper.Serialize(licenseInformation, false)
            };
        }

        /// <summary>
        /// Echoes the incoming message and type in Data, even when the result is FAILED. LOGIN
        /// needs a non-empty Message and stores it as the operator. LOGOUT needs an empty or null
        /// Message and stores that value, which clears the operator. For example, LOGIN "op1" sets
        /// Operator to "op1", and a later LOGOUT "" sets it to "". A LOGOUT carrying "op1" is
        /// refused and leaves Operator unchanged.
        /// </summary>
        private DataContainer HandleClientMessage(ProcessActions b, ClientMessage c)
        {
            ClientMessage responseMessage = new ClientMessage(c.Message, c.Type);

            DataContainer ret = new DataContainer
            {
                ProcessAction = b,
                Result = new ResultMessage(ResultCode.SUCCESS),
                Data = Helper.Serialize(responseMessage, false)
            };

            switch (c.Type)
            {
                case ClientMessageType.LOGIN:
                    if (string.IsNullOrEmpty(c.Message))
                    {
                        ret.Result = new ResultMessage(ResultCode.FAILED, "No operator given for login.");
                        break;
                    }

                    Logger.Log(LogLevels.Info, "Operator '" + c.Message + "' logged in at client " + _clientProcessor.ClientId, LogDestination.File);
                    _clientProcessor.Operator = c.Message;
                    break;

                case ClientMessageType.LOGOUT:
                    if (!string.IsNullOrEmpty(c.Message))
                    {
                        ret.Result = new ResultMessage(ResultCode.FAILED, "No operator expected for logout.");
                        break;
                    }

                    Logger.Log(LogLevels.Info, "Operator '" + c.Message + "' logged out at client " + _clientProcessor.ClientId, LogDestination.File);
                    _clientProcessor.Operator = c.Message;
                    break;

                default:
                    ret.Result = new ResultMessage(ResultCode.FAILED, $"Received unhandled ClientMessageType '{c.Type}'");
                    break;
            }

            return ret;
        }

        /// <summary>
        /// The reply carries a new TeachingMessageBase with only the incoming Type, not the
        /// payload. START passes the whole message to StartClipExchange, STOP takes no data, and
        /// EXECUTE and CONFIRM go through DoClipExchange.
        /// </summary>
        private DataContainer HandleTeachingAction(ProcessActions b, TeachingMessageBase c)
        {
            TeachingMessageBase responseMessage = new TeachingMessageBase(c.Type);

            DataContainer ret = new DataContainer
            {
                ProcessAction = b,
                Result = new ResultMessage(ResultCode.SUCCESS),
                Data = Helper.Serialize(responseMessage, false)
            };

            switch (c.Type)
            {
                case MessageType.START:
                    _clientProcessor.StartClipExchange(c);
                    break;

                case MessageType.STOP:
                    _clientProcessor.StopClipExchange();
                    break;

                case MessageType.EXECUTE:
                case MessageType.CONFIRM:
                    ReturnContainer exchangeReturn = _clientProcessor.DoClipExchange(c as ClipTeachingMessage);
                    // Only a FAILED result is copied into the reply; any other result code leaves
                    // it at SUCCESS.
                    if (exchangeReturn.Result == ResultCode.FAILED)
                    {
                        ret.Result = new ResultMessage(exchangeReturn.Result, exchangeReturn.Message);
                    }

                    break;

                default:
                    ret.Result = new ResultMessage(ResultCode.FAILED, $"Received unhandled MessageType '{c.Type}'");
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Branches on the ProcessAction. GET reads this session's own settings, because
        /// GetClientSettings takes no id, but labels the reply with the requested c.ClientId. When
        /// the processor returns null, the defaults are sent and the result stays SUCCESS; only an
        /// Error log records the failure.
        /// </summary>
        private DataContainer HandleClientSettingsAction(ProcessActions b, SettingsMessage c)
        {
            DataContainer ret = new DataContainer {ProcessAction = b, Result = new ResultMessage(ResultCode.SUCCESS)};

            ClientSettings clientSettings;
            SettingsMessage settingsMessage;

            switch (b)
            {
                case ProcessActions.SETTINGS_GET:
                    clientSettings = _clientProcessor.GetClientSettings();
                    if (clientSettings == null)
                    {                        
                        string msg = $"Failed to get settings for client id '{c.ClientId}'";
                        Logger.Log(LogLevels.Error, msg, LogDestination.File);
                        
                        settingsMessage = new SettingsMessage(c.ClientId, ClientSettings.GetDefaults());
                    }
                    else
                    {                    
                        settingsMessage = new SettingsMessage(c.ClientId, clientSettings);
                    }

                    ret.Data = Helper.Serialize(settingsMessage, false);

                    break;
                case ProcessActions.SETTINGS_SET:
                    // A write is refused only when the id differs from this client's id (ordinal,
                    // case-sensitive Equals) and settings for that id already exist. For example,
                    // client "A" writing "A" is allowed; "A" writing a new "B" is allowed; "A"
                    // writing an existing "B" is answered FAILED with MISSING_MASTERDATA.
                    if (!_clientProcessor.ClientId.Equals(c.ClientId) && _clientProcessor.ClientSettingsExistsInDatabase(c.ClientId))
                    {
                        string msg = $"Settings for client id '{c.ClientId}' belong to another client and are not overwritten.";

                        Logger.Log(LogLevels.Warn, msg, LogDestination.File);

                        ret.Result = new ResultMessage(ResultCode.FAILED, msg, ErrorCode.MISSING_MASTERDATA);
                        return ret;
                    }

                    ret.Result = _clientProcessor.SetClientSettings(c.ClientId, c.Settings);

                    break;
            }

            return ret;
        }

        /// <summary>
        /// GET builds the reply from GetServiceSettings and ignores the message. SET forwards
        /// serviceSettings.Settings, so a message that failed to deserialize throws here and the
        /// caller answers FAILED.
        /// </summary>
        private DataContainer HandleServiceSettingsAction(ProcessActions b, ServiceSettingsMessage serviceSettings)
        {
            DataContainer ret = new DataContainer { ProcessAction = b, Result = new ResultMessage(ResultCode.SUCCESS) };

            switch (b)
            {
                case ProcessActions.SERVICE_SETTINGS_GET:
                    ServiceSettingsMessage settingsMessage = new ServiceSettingsMessage(_clientProcessor.GetServiceSettings());
                    ret.Data = Helper.Serialize(settingsMessage, false);

                    break;
                case ProcessActions.SERVICE_SETTINGS_SET:

                    ret.Result = _clientProcessor.SetServiceSettings(serviceSettings.Settings);

                    break;
            }

            return ret;
        }

        /// <summary>
        /// START stores the clip positions from the message. STOP fetches the board image as a
        /// base64 string by Board.ImageId and returns the board with that image; a null or empty
        /// string gives FAILED. SendDataToServer calls this only with these two actions, so the
        /// default branch acts as a guard.
        /// </summary>
        private DataContainer HandleBoardPositioningAction(ProcessActions b, BoardPositioningMessage boardPositioningMessage)
        {
            DataContainer ret = new DataContainer { ProcessAction = b, Result = new ResultMessage(ResultCode.SUCCESS) };

            switch (b)
            {
                case ProcessActions.BOARD_START_POSITIONING:

                    ReturnContainer setClipReturn = _clientProcessor.SetClipPositions(boardPositioningMessage);
                    if (setClipReturn.Result == ResultCode.FAILED)
                    {
                        ret.Result = new ResultMessage(setClipReturn.Result, setClipReturn.Message);
                    }

                    break;

                case ProcessActions.BOARD_STOP_POSITIONING:
                    string imageBase64 = _clientProcessor.GetImage(boardPositioningMessage.Board.ImageId);
                    if (string.IsNullOrEmpty(imageBase64))
                    {
                        ret.Result = new ResultMessage(ResultCode.FAILED, $"Failed to creat image for board '{boardPositioningMessage.Board.Title}'");
                        break;
                    }

                    ret.Data = Helper.Serialize(new BoardPositioningMessage(boardPositioningMessage.Board, imageBase64), false);

                    break;

                default:
                    ret.Result = new ResultMessage(ResultCode.FAILED, $"Received unhandled ProcessAction '{b}'");
                    break;
            }

            return ret;
        }

        /// <summary>
        /// SET passes the whole message to SetMatrixLayout and copies only a FAILED result. GET
        /// loads the layout by the board's MatrixConfigurationId and returns the board together
        /// with that layout, or FAILED when none comes back.
        /// </summary>
        private DataContainer HandleMatrixConfigurationAction(ProcessActions b, MatrixConfigurationMessage matrixConfigurationMessage)
        {
            DataContainer retDataContainer = new DataContainer { ProcessAction = b, Result = new ResultMessage(ResultCode.SUCCESS)};

            switch (b)
            {
                case ProcessActions.BOARD_SET_MATRIX_CONFIGURATION:
                    ReturnContainer ret = _clientProcessor.SetMatrixLayout(matrixConfigurationMessage);
                    if (ret.Result == ResultCode.FAILED)
                    {
                        retDataContainer.Result = new ResultMessage(ret.Result, ret.Message);
                        break;
                    }
                    break;
                
                case ProcessActions.BOARD_GET_MATRIX_CONFIGURATION:
                    
                    MatrixConfiguration matrixConfiguration = _clientProcessor.GetMatrixLayout(matrixConfigurationMessage.Board.MatrixConfigurationId);                   
                    if (matrixConfiguration == null)
                    {
                        retDataContainer.Result = new ResultMessage(ResultCode.FAILED, $"Failed to get matrix configuration for board '{matrixConfigurationMessage.Board.Title}'");
                        break;
                    }

                    retDataContainer.Data = Helper.Serialize(new MatrixConfigurationMessage(matrixConfigurationMessage.Board, matrixConfiguration), false);

                    break;

                default:
                    retDataContainer.Result = new ResultMessage(ResultCode.FAILED, $"Received unhandled ProcessAction '{b}'");
                    break;
            }

            return retDataContainer;
        }

        /// <summary>
        /// Runs on a background task started by SendDataToServer, so its container reaches the
        /// client only through the processor's push. GET returns the processor's modules message as
        /// Data, and SET reports only a FAILED result.
        /// </summary>
        private DataContainer HandleModulesRequest(ProcessActions b, ModulesMessage modulesMessage)
        {
            DataContainer ret = new DataContainer { ProcessAction = b, Result = new ResultMessage(ResultCode.SUCCESS) };

            switch (b)
            {
                case ProcessActions.MODULE_GET:
                    ModulesMessage responseMessage = _clientProcessor.GetModules();
                    if (responseMessage == null)
                    {
                        ret.Result = new ResultMessage(ResultCode.FAILED, "Failed to recive Module Information.");
                        break;
                    }

                    ret.Data = Helper.Serialize<ModulesMessage>(responseMessage, false);
                    break;

                case ProcessActions.MODULE_SET:
                    ReturnContainer setModulesReturn = _clientProcessor.SetModules(modulesMessage);
                    if (setModulesReturn.Result == ResultCode.FAILED)
                    {
                        ret.Result = new ResultMessage(setModulesReturn.Result, setModulesReturn.Message);
                    }
                    break;

                default:
                    ret.Result = new ResultMessage(ResultCode.FAILED, $"Received unhandled ProcessAction '{b}'");
                    break;
            }

            return ret;
        }

        /// <summary>
        /// The operation comes from c.Type: GET reads, SET writes and then reads back so that the
        /// reply shows what was stored, and DELETE returns no Data. Any other Type falls through
        /// with SUCCESS and no Data. Every exception, including a null message, becomes FAILED
        /// carrying the exception's full text.
        /// </summary>
        private DataContainer HandleMasterdataRequest(ProcessActions b, MasterDataMessage c)
        {
            MasterDataMessage msg;
            try
            {
                DataContainer ret = new DataContainer() {ProcessAction = b, Result = new ResultMessage(ResultCode.SUCCESS)};
                MasterData masterData;
                ReturnContainer retC;

                switch (c.Type)
                {
                    case MessageType.GET:
                        masterData = _clientProcessor.GetMasterdata();

                        if (masterData == null)
                        {
                            ret.Result = new ResultMessage(ResultCode.FAILED, "Failed to recive Master Dat Information.");
                            break;
                        }

                        msg = new MasterDataMessage()
                        {
                            Type = MessageType.GET,
                            MasterData = masterData
                        };

                        ret.Data = Helper.Serialize(msg, false);
                        break;

                    case MessageType.SET:
                        retC = _clientProcessor.SetMasterdata(c.MasterData);
                        if (retC.Result == ResultCode.FAILED)
                        {
                            ret.Result = new ResultMessage(retC.Result, retC.Message);
                            break;
                        }

                        // Read-back after a successful write. If it returns null, the write has
                        // already happened but the reply still says FAILED.
                        masterData = _clientProcessor.GetMasterdata();

                        if (masterData == null)
                        {
                            ret.Result = new ResultMessage(ResultCode.FAILED, "Failed to recive Master Dat Information.");
                            break;
                        }

                        msg = new MasterDataMessage()
                        {
                            Type = MessageType.SET,
                            MasterData = masterData
                        };

                        ret.Data = Helper.Serialize(msg, false);
                        break;

                    case MessageType.DELETE:
                        retC = _clientProcessor.DeleteMasterdata();
                        if (retC.Result == ResultCode.FAILED)
                        {
                            ret.Result = new ResultMessage(retC.Result, retC.Message);
                        }

                        break;
                }

                return ret;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.File);
                
                return new DataContainer
                {
                    ProcessAction = b,
                    Result = new ResultMessage(ResultCode.FAILED, e.ToString())
                };
            }
        }

        /// <summary>
        /// The SUCCESS set first is immediately replaced by InitializeBoard's result. Only an
        /// exception, including one from a null message, produces the FAILED container.
        /// </summary>
        private DataContainer HandleInitializeBoardAction(ProcessActions b, InitializeBoardMessage c)
        {
            try
            {
                DataContainer ret = new DataContainer();
                ret.ProcessAction = b;
                ret.Result = new ResultMessage(ResultCode.SUCCESS);
                ret.Result = _clientProcessor.InitializeBoard(c.BoardId);
                return ret;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.File);

                return new DataContainer
                {
                    ProcessAction = b,
                    Result = new ResultMessage(ResultCode.FAILED, e.ToString())
                };
            }

        }

        /// <summary>
        /// Data is taken directly from GetServiceStatus without further serialization. An exception
        /// from that call is answered with FAILED and the exception text.
        /// </summary>
        private DataContainer GetServiceInformation(ProcessActions b)
        {
            try
            {
                return new DataContainer()
                {
                    ProcessAction = b,
                    Result = new ResultMessage(ResultCode.SUCCESS),
                    Data = _clientProcessor.GetServiceStatus()
                };
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.File);

                return new DataContainer()
                {
                    ProcessAction = b,
                    Result = new ResultMessage(ResultCode.FAILED, e.ToString())
                };
            }
        }

        /// <summary>
        /// Wraps the processor's sync test so that its exceptions are only logged and the SYNC_TEST
        /// reply is unaffected.
        /// </summary>
        private void SendSyncTest()
        {
            try
            {
                _clientProcessor.SendSyncTest();
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.File);
            }
        }

        /// <summary>
        /// Runs inside the Task started by SendDataToServer. Create or restore replaces the SUCCESS
        /// result with the processor's result, and an exception becomes FAILED carrying its full
        /// text.
        /// </summary>
        private DataContainer HandleBackupRequest(ProcessActions b, BackupMessage c)
        {
            DataContainer retDataContainer;
            try
            {
                retDataContainer = new DataContainer { ProcessAction = b, Result = new ResultMessage(ResultCode.SUCCESS) };

                switch (b)
                {
                    case ProcessActions.BACKUP_CREATE:
                        retDataContainer.Result = _clientProcessor.CreateMasterDataBackup(c);
                        break;

                    case ProcessActions.BACKUP_RESTORE:
                        retDataContainer.Result = _clientProcessor.RestoreMasterDataBackup(c);
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.File);
                retDataContainer = new DataContainer() { ProcessAction = b, Result = new ResultMessage(ResultCode.FAILED, e.ToString()) };
            }

            return retDataContainer;
        }



        /// <summary>
        /// Pushes a DataContainer to the client over the duplex callback. The message is dropped
        /// silently when an argument is null, when no callback is held, when the sender is not a
        /// ClientProcessor, or when a disconnect has begun. A timeout and any other failure both
        /// end in DisconnectClient; only the log level differs.
        /// </summary>
        public void SendDataToClient(object sender, DataExchangeEventArgs e)
        {
            if (sender == null || e == null || e.DataContainer == null)
                return;

            if (_callBack == null)
                return;

            ClientProcessor client = sender as ClientProcessor;

            if (client == null)
                return;

            // Set by DisconnectClient before it closes the channel, so a concurrent push stops
            // here instead of writing to a channel that is closing.
            if (_manualResetEvent.IsSet)
                return;

            XElement message;

            try
            {
                message = Helper.Serialize(e.DataContainer, false);

                Logger.Log(LogLevels.Debug, string.Concat("[SendDataToClient] Client '", client.ClientId, "' was sent message: ", message), LogDestination.File);

                _callBack.SendDataToClient(message);
            }
            catch (TimeoutException)
            {
                Logger.Log(LogLevels.Debug, $"[SendDataToClient] Connection to Client for Session {SessionId} timed out, disconnecting.", LogDestination.File);

                DisconnectClient();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex, LogDestination.File);

                DisconnectClient();
            }
        }



        /// <summary>
        /// Subsicribe to the QC Service
        /// </summary>
        public XElement Subscribe(XElement data)
        {
            // Envelope problems (null data, an unparseable container, an action other than
            // SUBSCRIBE, or an unreadable SubscribeMessage) are answered with a FAILED reply.
            // Version problems and a rejection by StaticProcessor throw
            // FaultException<SubscribeFault>. Any other exception disconnects and answers FAILED.
            DataContainer retDataContainer = new DataContainer
            {
                Result = new ResultMessage(ResultCode.SUCCESS)
            };

            try
            {
                if (data == null)
                {
                    // Here data is null, so the interpolated text has nothing between the quotes.
                    retDataContainer.Result = new ResultMessage(ResultCode.FAILED, $"Faulty data received:'{data}'.", ErrorCode.INVALID_MESSAGE_CONTENT);
                    Logger.Log(LogLevels.Error, retDataContainer.Result.Message, LogDestination.File);
                    return Helper.Serialize(retDataContainer, false);
                }

                Logger.Log(LogLevels.Debug, $"[Subscribe] Received data '{data}'.", LogDestination.File);

                DataContainer inputContainer = Helper.Deserialize<DataContainer>(data);
                if (inputContainer == null)
                {
                    retDataContainer.Result = new ResultMessage(ResultCode.FAILED, $"Faulty data received:'{data}'.", ErrorCode.INVALID_MESSAGE_CONTENT);
                    Logger.Log(LogLevels.Error, retDataContainer.Result.Message, LogDestination.File);
                    return Helper.Serialize(retDataContainer, false);
                }

                retDataContainer.ProcessAction = inputContainer.ProcessAction;

                // This action is answered SUCCESS at the end without capturing a callback or
                // creating a ClientProcessor, so the session stays unsubscribed.
                if (inputContainer.ProcessAction != ProcessActions.CLIENT_REQUEST_PERMISSION_TO_LEAVE_THE_BUILDING)
                {
                    if (inputContainer.ProcessAction != ProcessActions.SUBSCRIBE)
                    {
                        retDataContainer.Result = new ResultMessage(ResultCode.FAILED,
                            $"Received unhandled ProcessAction '{inputContainer.ProcessAction}'", ErrorCode.SERVICE_SUBSCRIBE_ACTION_WRONG);

                        Logger.Log(LogLevels.Error, retDataContainer.Result.Message, LogDestination.File);

                        return Helper.Serialize(retDataContainer, false);
                    }

                    SubscribeMessage subscribeInformation = Helper.Deserialize<SubscribeMessage>(inputContainer.Data);
                    if (subscribeInformation == null)
                    {
                        retDataContainer.Result = new ResultMessage(ResultCode.FAILED, $"Faulty data received for SUBSCRIBE '{inputContainer.Data}'.", ErrorCode.INVALID_MESSAGE_CONTENT);
                        Logger.Log(LogLevels.Error, retDataContainer.Result.Message, LogDestination.File);
                        return Helper.Serialize(retDataContainer, false);
                    }

                    // The service version is this assembly's version. Version.TryParse needs at
                    // least major.minor, so a client string such as "7" is refused with a fault.
                    Version version = Assembly.GetAssembly(typeof(WcfSessionProcessor)).GetName().Version;
                    Version clientVersion;
                    if (!Version.TryParse(subscribeInformation.ClientVersion, out clientVersion))
                    {
                        ResultMessage wrongClientVersionResult = new ResultMessage(ResultCode.FAILED, $"Wrong client version from client id '{subscribeInformation.ClientId}', client version '{subscribeInformation.ClientVersion}', service version '{version}'.");
                        Logger.Log(LogLevels.Error, wrongClientVersionResult.Message, LogDestination.File);

                        throw new FaultException<SubscribeFault>(new SubscribeFault(wrongClientVersionResult), wrongClientVersionResult.Message);
                    }

                    if (string.Compare($"{clientVersion.Major}{clientVersion.Minor}{clientVersion.Build}",
                            $"{version.Major}{version.Minor}{version.Build}", StringComparison.Ordinal) != 0)
                    {
                        ResultMessage resultMessage = new ResultMessage(ResultCode.FAILED, $"Client id '{subscribeInformation.ClientId}' with client version '{clientVersion}' does not match service vcersion '{version}'.");
                        Logger.Log(LogLevels.Error, resultMessage.Message, LogDestination.File);
                        throw new FaultException<SubscribeFault>(new SubscribeFault(resultMessage), resultMessage.Message);
                    }

                    // Both values come from OperationContext.Current, so this has to run on the
                    // WCF call thread. GetRemoteAddress reads the same context.
                    _callBack = OperationContext.Current.GetCallbackChannel<ICallBack>();
                    SessionId = OperationContext.Current.SessionId;
                    _remoteAddress = GetRemoteAddress();
                    
                    // Called with the client id, the client type and this instance. A null return
                    // means refusal, and the reason comes back in subscribeResult, which is used
                    // for the fault below.
                    _clientProcessor = StaticProcessor.Subscribe(subscribeInformation.ClientId, subscribeInformation.ClientType, this, out ResultMessage subscribeResult);
                    if (_clientProcessor == null)
                    {
                        Logger.Log(LogLevels.Error, subscribeResult.Message, LogDestination.File);

                        throw new FaultException<SubscribeFault>(new SubscribeFault(subscribeResult), subscribeResult.Message);
                    }

                    Logger.Log(LogLevels.Info, $"[Subscribe] Client '{subscribeInformation.ClientId}' connected. Remote IP is '{_remoteAddress}'. Assigning SessionId '{SessionId}'.", LogDestination.File);

                    XElement returnMessage = Helper.Serialize(retDataContainer, false);

                    Logger.Log(LogLevels.Debug, $"[Subscribe] Sending data to client '{returnMessage}'", LogDestination.File);

                    return returnMessage;
                }

                retDataContainer.Result = new ResultMessage(ResultCode.SUCCESS);
                Logger.Log(LogLevels.Debug, "Client sent permission to leave the building.", LogDestination.File);
                return Helper.Serialize(retDataContainer, false);
            }
            catch (FaultException<SubscribeFault>)
            {
                throw;
            }
            catch (Exception e)
            {
                // Tears down whatever had been set up before the failure. DisconnectClient ends in
                // Dispose, so the instance is already marked disposed when this reply goes out.
                // The client receives only the fixed text; the exception goes to the log.
                DisconnectClient();
                retDataContainer.Result = new ResultMessage(ResultCode.FAILED, "Error subscribing. Information not available to client, serverside error.", ErrorCode.MASTERDATA_ACCESS_FAILED);
                Logger.Log(LogLevels.Fatal, retDataContainer.Result.Message, e, LogDestination.File);

                XElement returnMessage = Helper.Serialize(retDataContainer, false);

                Logger.Log(LogLevels.Debug, $"[Subscribe] Sending data to client '{returnMessage}'", LogDestination.File);

                return returnMessage;
            }
        }

        /// <summary>
        /// Returns the caller's address from the RemoteEndpointMessageProperty of the incoming
        /// message. Without that property it returns the first IPv4 address of the local host, or
        /// the loopback address. A property of another type gives null, and any exception,
        /// including a missing OperationContext, gives an empty string.
        /// </summary>
        private static string GetRemoteAddress()
        {
            try
            {
                object remoteAddressProp;

                if (!OperationContext.Current.IncomingMessageProperties.TryGetValue(RemoteEndpointMessageProperty.Name,
                    out remoteAddressProp))
                    return (Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(address => address.AddressFamily == AddressFamily.InterNetwork) ?? IPAddress.Loopback).ToString();

                RemoteEndpointMessageProperty remoteAddress = remoteAddressProp as RemoteEndpointMessageProperty;

                return remoteAddress == null ? null : remoteAddress.Address;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Failed to UnSubscribe session, see exception for more details.", ex, LogDestination.File);
                return String.Empty;
            }
        }

        /// <summary>
        /// Reverse DNS lookup through Dns.GetHostEntry, which runs on every GetInfo request and
        /// every WriteXml call. A failed lookup, including one for a null address, yields "N/A"
        /// instead of an exception.
        /// </summary>
        private static string GetClientName(string address)
        {
            try
            {
                return Dns.GetHostEntry(address).HostName;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Failed to get host name for '" + address, ex, LogDestination.File);
                return "N/A";
            }
        }

        /// <summary>
        /// Called by the client to leave. The client id can still be logged after DisconnectClient
        /// because _clientProcessor is not cleared there.
        /// </summary>
        public void Unsubscribe()
        {
            try
            {
                DisconnectClient();

                Logger.Log(LogLevels.Info, "Client '" + (_clientProcessor?.ClientId ?? string.Empty) + "' disconnected. Removing Session '" + SessionId + "'.", LogDestination.File);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, "[Subscribe] Error subscribing Client '" + (_clientProcessor != null ? _clientProcessor.ClientId : string.Empty), e, LogDestination.File);
            }
        }

        /// <summary>
        /// Used by KeepAlive. When this session has no processor yet, it adopts the sender so that
        /// the StaticProcessor unsubscribe in DisconnectClient has a client id; a null sender
        /// changes nothing. The shared teardown runs in both cases.
        /// </summary>
        private void DisconnectClient(ClientProcessor clientProcessor)
        {
            if (_clientProcessor == null)
            {
                Logger.Log(LogLevels.Error, "[Disconnect] Session '" + SessionId + "' has no client assigned.", LogDestination.File);

                if (clientProcessor != null)
                {
                    _clientProcessor = clientProcessor;
                    Logger.Log(LogLevels.Error, $"Faster disconnect called than possible, hold on something is wrong in the execution of the code.", LogDestination.File);
                }
            }

            DisconnectClient();
        }

        /// <summary>
        /// Teardown order: set the event first so that concurrent pushes stop, unregister from
        /// StaticProcessor, close and drop the callback, ask WCF to release this instance, then
        /// mark it disposed. If any step throws, the event is reset and the remaining steps are
        /// skipped. Repeated calls unregister again, because _clientProcessor stays set.
        /// </summary>
        private void DisconnectClient()
        {
            Logger.Log(LogLevels.Debug, $"[Disconnect] Disconnecting client '{_clientProcessor?.ClientId}' with session '{SessionId}.", LogDestination.File);

            _manualResetEvent.Set();

            try
            {
                if (_clientProcessor != null)
                {
                    StaticProcessor.Unsubscribe(_clientProcessor.ClientId, this);
                }

                if (_callBack != null)
                {
                    (_callBack as ICommunicationObject)?.Close();
                    _callBack = null;
                }

                OperationContext tempContext = OperationContext.Current;

                if (tempContext != null && tempContext.InstanceContext.State == CommunicationState.Opened)
                {
                    // Only when the call runs inside an open instance context.
                    // ReleaseServiceInstance makes WCF drop this object after the current call
                    // completes, so the next call in the session gets a fresh instance.
                    tempContext.InstanceContext.ReleaseServiceInstance();
                }

                Dispose();
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, "Error calling [UnSubscribe] on session.", e, LogDestination.File);

                _manualResetEvent.Reset();
            }
        }

        /// <summary>
        /// Also called directly by SendDataToServer with this as the sender. In that case sender as
        /// ClientProcessor is null, and the overload performs the plain teardown. The keep-alive is
        /// serialized and sent through the processor's SendDataToClient(ProcessActions, XElement),
        /// and a timeout or any other exception disconnects instead of propagating.
        /// </summary>
        public void KeepAlive(object sender, KeepAliveEventArgs e)
        {
            if (_callBack == null)
            {
                Logger.Log(LogLevels.Error, "[KeepAlive] No callback channel available, disconnecting client.", LogDestination.File);
                DisconnectClient(sender as ClientProcessor);
                return;
            }

            try
            {
                Logger.Log(LogLevels.Debug, $"Sending KEEP_ALIVE data to Client, Session '{SessionId}'", LogDestination.File);
                XElement values = Helper.Serialize(e.Message, false);
                _clientProcessor.SendDataToClient(ProcessActions.KEEP_ALIVE, values);
            }
            catch (TimeoutException)
            {
                Logger.Log(LogLevels.Debug, $"[SendDataToClient] Connection to Client for Session '{SessionId}' timed out, disconnecting.", LogDestination.File);
                DisconnectClient(sender as ClientProcessor);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex, LogDestination.File);
                DisconnectClient(sender as ClientProcessor);
            }
        }

        /// <summary>
        /// Releases nothing. It logs once when called with disposing true and sets the flag that
        /// turns later calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            
            if (disposing)
            {
                Logger.Log(LogLevels.Debug, "[Dispose] WcfSessionProcessor.Dispose for Session ID '" + SessionId + "', this client has now disconnected from the service.", LogDestination.Both);
            }

            _disposed = true;
        }

        /// <summary>
        /// Runs the disposing path and then tells the GC that no finalization is needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Answers a web request. The input is either an InfoCommands name, optionally followed by
        /// "RESULT=" and a parameter, or a file name under the Config folder. Each path, including
        /// errors, returns a stream instead of throwing.
        /// </summary>
        public Stream GetInfo(string input)
        {
            try
            {
                string command = input;
                string param = string.Empty;

                string remoteAdress = GetRemoteAddress();
                Logger.Log(LogLevels.Debug,
                    $"[GetInfo] Received command '{command}' from HostName '{GetClientName(remoteAdress)}' with IP address '{remoteAdress}'.",
                    LogDestination.Both);

                // Splits on the marker; the text before it becomes the command and the second
                // piece becomes the parameter. For example, "cmdRESULT=42" gives command "cmd" and
                // param "42". Any text after a second marker is dropped.
                if (command.Contains("RESULT="))
                {
                    string[] strings = command.Split(new[] { "RESULT=" }, StringSplitOptions.None);
                    command = strings.First();
                    param = strings[1];
                }

                // Case-insensitive. Enum.TryParse also accepts numeric text, so "3" parses even
                // when no member has that value.
                if (!Enum.TryParse(command, true, out InfoCommands type))
                {
                    // Resolves the name against <base>/Config/ with the trailing separator and
                    // serves the file only if the full path still starts with that folder. For
                    // example, "logo.png" maps into Config, while "..\x.txt" resolves outside it
                    // and fails the check. The raw bytes are returned without setting a content
                    // type.
                    string configFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config")) + Path.DirectorySeparatorChar;
                    string resultImageFilePath = Path.GetFullPath(Path.Combine(configFolder, command));
                    if (resultImageFilePath.StartsWith(configFolder, StringComparison.OrdinalIgnoreCase) && File.Exists(resultImageFilePath))
                    {
                        return new MemoryStream(File.ReadAllBytes(resultImageFilePath));
                    }

                    try
                    {
                        // Reached for an unknown command that is not a file. The reply lists every
                        // InfoCommands name inside a minimal HTML wrapper, although the content
                        // type is set to text/plain.
                        string msg = $"Invalid command '{command}'. Available commands are '{string.Join(", ", Enum.GetNames(typeof(InfoCommands)))}'";

                        Logger.Log(LogLevels.Trace, msg,
                            LogDestination.Both);

                        if (WebOperationContext.Current != null)
                            WebOperationContext.Current.OutgoingResponse.ContentType = "text/plain";

                        return new MemoryStream(Encoding.UTF8.GetBytes($"<html><body>{msg}</body></html>"));
                    }
                    catch (Exception e)
                    {
                        Logger.Log(LogLevels.Warn, e, LogDestination.Both);
                        return new MemoryStream(1);
                    }

                }

                XElement retVal;
                string content;

                // This command never reaches StaticProcessor. It is answered with the text of
                // Config/Style.css, or with a not-found message when that file is absent.
                if (type == InfoCommands.VOID_RESULT_IMAGE)
                {
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Style.css");
                    if (!File.Exists(path))
                    {
                        try
                        {
                            string msg = $"Could not find file '{path}'";

                            Logger.Log(LogLevels.Trace, msg,
                                LogDestination.Both);
                            content = $"<html><body>{msg}</body></html>";

                            if (WebOperationContext.Current != null)
                                WebOperationContext.Current.OutgoingResponse.ContentType = "text/plain";

                            return new MemoryStream(Encoding.UTF8.GetBytes(content));
                        }
                        catch (Exception e)
                        {
                            Logger.Log(LogLevels.Warn, e, LogDestination.Both);
                            return new MemoryStream(1);
                        }

                    }

                    content = File.ReadAllText(path);

                    if (WebOperationContext.Current != null)
                        WebOperationContext.Current.OutgoingResponse.ContentType = "text/plain";

                    return new MemoryStream(Encoding.UTF8.GetBytes(content));
                }

                // Default text used when no stylesheet applies. It embeds the XML returned for the
                // command and parameter.
                retVal = StaticProcessor.GetInstance().GetInfo(type, param);
                string infoResult = $"Service Info '{retVal}";
                // If Config/BackupPrint exists, the first .xsl file whose name contains the
                // command, compared case-insensitively, transforms the XML. The choice follows the
                // directory listing order, so "status" can match both "Status.xsl" and
                // "OldStatus.xsl".
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "BackupPrint");
                if (Directory.Exists(folder))
                {
                    FileInfo[] fileInfos = new DirectoryInfo(folder).GetFiles("*.xsl");

                    Logger.Log(LogLevels.Debug, $"Found {fileInfos.Length} xsl file(s) to apply on client info. Folder '{new DirectoryInfo(folder).FullName}'", LogDestination.Both);

                    FileInfo xslFile = fileInfos.FirstOrDefault(f => f.Name.ToLower().Contains(command.ToLower()));

                    Logger.Log(LogLevels.Debug, $"Found xsl file '{xslFile?.Name}'", LogDestination.Both);

                    if (xslFile != null)
                    {
                        XslCompiledTransform transform = new XslCompiledTransform();

                        // XsltSettings(true, true) enables the document() function and embedded
                        // script blocks, and XmlUrlResolver resolves any external references the
                        // stylesheet makes.
                        transform.Load(xslFile.FullName, new XsltSettings(true, true), new XmlUrlResolver());

                        using (StringReader stringReader = new StringReader(retVal.ToString()))
                        {
                            using (XmlReader xmlReader = XmlReader.Create(stringReader))
                            {
                                using (StringWriter writer = new StringWriter())
                                {
                                    XsltArgumentList argsList = new XsltArgumentList();
                                    // Passes the BackupPrint/Images path to the stylesheet as the
                                    // rootFolder parameter, with an empty namespace.
                                    argsList.AddParam("rootFolder", "", Path.Combine(folder, "Images"));

                                    transform.Transform(xmlReader, argsList, writer);

                                    infoResult = writer.ToString();
                                }
                            }
                        }
                    }
                }

                // A null result from StaticProcessor leaves just this head markup. Otherwise the
                // reply is the info text wrapped in a body element.
                string returnValue = "<html><head><title><titlebar></title></head>";
                if (retVal != null)
                {
                    returnValue = string.Concat("<body>", infoResult, "</body>");
                }

                if (WebOperationContext.Current != null)
                    WebOperationContext.Current.OutgoingResponse.ContentType = "text/plain";

                return new MemoryStream(Encoding.UTF8.GetBytes(returnValue));
            }
            catch (Exception e)
            {
                // Errors are returned as "Service Error:" followed by the full exception text. If
                // that fails as well, an empty stream is returned; capacity 1 but length 0.
                try
                {
                    Logger.Log(LogLevels.Error, e, LogDestination.Both);

                    if (WebOperationContext.Current != null)
                        WebOperationContext.Current.OutgoingResponse.ContentType = "text/plain";


                    return new MemoryStream(Encoding.UTF8.GetBytes($"Service Error: {e}"));
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, ex, LogDestination.Both);
                    return new MemoryStream(1);
                }
            }
        }

        /// <summary>
        /// Reads the whole request body as text and hands that raw text to StaticProcessor.SetInfo.
        /// Disposing the reader also closes the input stream.
        /// </summary>
        public void SetInfo(Stream input)
        {
            string values;

            StreamReader reader = new StreamReader(input);
            values = reader.ReadToEnd();
            reader.Dispose();

            HttpUtility.ParseQueryString(values);

            StaticProcessor.GetInstance().SetInfo(values);
        }

        /// <summary>
        /// Returning null follows the IXmlSerializable convention for types that supply no schema.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
        }

        /// <summary>
        /// Writes five elements named by Constants: the session id, the binding scheme setting, the
        /// remote address, the host name from a reverse DNS lookup made at write time, and the
        /// creation time formatted with the invariant culture.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString(Constants.SessionId, SessionId);
            writer.WriteElementString(Constants.BindingSchemeMessage, _bindingScheme);

            writer.WriteElementString(Constants.ClientAddress, _remoteAddress);
            writer.WriteElementString(Constants.ClientAddressName, GetClientName(_remoteAddress));

            writer.WriteElementString(Constants.CreationTimestamp, CreationTimestamp.ToString(CultureInfo.InvariantCulture));
        }
        #endregion
    }
}
