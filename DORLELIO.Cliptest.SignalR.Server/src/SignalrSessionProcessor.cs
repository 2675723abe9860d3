/*
 * Runs one SignalR connection's session: the hub creates it with the connection id, client address
 * and caller proxy, and Subscribe must then succeed to bind a ClientProcessor through
 * StaticProcessor before other requests are served. SendDataToServer deserializes each incoming
 * DataContainer and dispatches on its ProcessAction. Most actions run a handler at once and return
 * its container as the reply. Master data, module and backup actions run on a background task and
 * push their result later through the ClientProcessor, and a further set is raised as
 * ClientMessageReceived events. SendDataToClient forwards pushes to the hub until CloseSession
 * sets the closing flag, unsubscribes the client, optionally closes the SignalR connection and
 * disposes.
 */
using Microsoft.AspNetCore.SignalR;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.Runtime;
using System.Globalization;
using System.Net;
using System.Xml;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.SignalR.Server
{
    /// <summary>
    /// Holds the state of one SignalR connection and is passed to StaticProcessor.Subscribe and
    /// StaticProcessor.Unsubscribe as the session for its client id. Requests come in through
    /// SendDataToServer, pushes go out through SendDataToClient, and the session info is written
    /// out through WriteXml.
    /// </summary>
    public class SignalrSessionProcessor : ISessionProcessor, IDisposable
    {
        /// <summary>
        /// Hub that created the session; used to push data to the caller and to close the
        /// connection by SessionId. SendDataToClient returns silently when it is null.
        /// </summary>
        private ControlHub _signalrHub;
        /// <summary>
        /// Caller proxy given at construction and passed unchanged with every push, so replies
        /// reach the connection that created this session.
        /// </summary>
        private IClientProxy _callerRef;
        /// <summary>
        /// Null until Subscribe succeeds. Most SendDataToServer branches dereference it, so a
        /// request before a successful Subscribe ends in the outer catch. A failed Subscribe sets
        /// it back to null even if an earlier one had succeeded.
        /// </summary>
        private ClientProcessor _client;

        /// <summary>
        /// Set at the start of CloseSession so that SendDataToClient stops forwarding. It is reset
        /// only when closing throws, which lets pushes resume on a session that failed to close.
        /// </summary>
        private ManualResetEventSlim _connectionClosing;

        // Client information

        private string _clientAddress;
        /// <summary>
        /// SignalR connection id; the hub uses it as the key when sending to or closing this
        /// connection.
        /// </summary>
        public string SessionId { get; }

        /// <summary>
        /// Raised for the actions the session does not handle itself (images, manufacturer,
        /// scanner, user interaction, clip status). Subscribers receive the whole incoming
        /// container.
        /// </summary>
        public event EventHandler<ClientMessageEventArgs> ClientMessageReceived;
        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a null invocation. The handlers run on a thread-pool thread, so
        /// SendDataToServer replies without waiting for them, and anything they throw never reaches
        /// SendDataToServer's catch.
        /// </summary>
        protected void OnClientMessageReceived(ClientMessageEventArgs e)
        {
            EventHandler<ClientMessageEventArgs> handler = ClientMessageReceived;
            if (handler != null)
            {
                ThreadPool.QueueUserWorkItem(quwi =>
                {
                    handler(this, e);
                });
            }
        }

        /// <summary>
        /// UTC time of construction; WriteXml reports it.
        /// </summary>
        public DateTime CreationTimestamp { get; }

        /// <summary>
        /// Guard for Dispose(bool), so that repeated disposal logs only once.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Stores the connection identity and the references only; no client is bound until
        /// Subscribe runs. The closing event starts unset, so pushes are allowed from the start.
        /// </summary>
        public SignalrSessionProcessor(ControlHub hubRef, string connectionId, string ip, IClientProxy callerRef)
        {
            SessionId = connectionId;
            Logger.Log(LogLevels.Debug, "SessionProcessor (" + SessionId + ") constructed.");
            _signalrHub = hubRef;
            CreationTimestamp = DateTime.UtcNow;
            _connectionClosing = new ManualResetEventSlim();
            _clientAddress = ip;
            _callerRef = callerRef;
        }

        /// <summary>
        /// Process data received from client and send answer if applicable
        /// </summary>
        /// <param name="data">XML container with serialized DataContainer</param>
        /// <returns>XML container with serialized answer DataContainer</returns>
        public XElement SendDataToServer(XElement data)
        {
            // Kept outside the try only for scope. The catch reports answer.ProcessAction, which
            // keeps its default value until it is copied from the input.
            DataContainer inputContainer = null;
            // Starts empty; each early exit below sets Result before serializing it.
            DataContainer answer = new DataContainer();

            // Any exception, including a deserialization failure or a handler that throws, is
            // turned into an ERROR answer by the catch instead of reaching the hub.
            try
            {
                XElement returnXml;
                // A null payload is rejected before _client is touched, so this check works even
                // before Subscribe.
                if (data == null)
                {
                    string errMsg = "Input is null in SendData(Input)";
                    Logger.Log(LogLevels.Warn, errMsg, LogDestination.ErrorLogFile);
                    answer.Result = new ResultMessage(ResultCode.ERROR, errMsg);
                    return Helper.Serialize(answer);
                }

                // Logging the client id dereferences _client, so every path from here expects a
                // prior successful Subscribe.
                Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Received message: {data}", LogDestination.ErrorLogFile);

                inputContainer = Helper.Deserialize<DataContainer>(data);
                // Rejects both a payload that does not deserialize and a container without Data,
                // because every handler deserializes its message from Data.
                if (inputContainer?.Data == null)
                {
                    string errMsg = $"Invalid input data: {data}";
                    Logger.Log(LogLevels.Warn, errMsg, LogDestination.ErrorLogFile);
                    answer.Result = new ResultMessage(ResultCode.ERROR, errMsg);
                    returnXml = Helper.Serialize(answer);
                    Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                    return returnXml;
                }

                // Defaults to SUCCESS and echoes the action. Branches that reply with answer
                // itself use this as their acknowledgment.
                answer.Result = new ResultMessage(ResultCode.SUCCESS);
                answer.ProcessAction = inputContainer.ProcessAction;

                // There are three reply shapes below: a synchronous handler whose container
                // becomes the reply, a background task whose result is pushed later while the
                // reply only acknowledges receipt, and event forwarding that also only
                // acknowledges.
                switch (inputContainer.ProcessAction)
                {
                    case ProcessActions.GetMasterData:
                    case ProcessActions.ApplyMasterData:
                    case ProcessActions.DeleteMasterData:
                        {
                            // The task is started without being awaited, so the reply below is
                            // SUCCESS even when the master data handler later reports ERROR; the
                            // real result arrives as a separate push. An exception from the
                            // Deserialize call, which is evaluated before the handler's own try,
                            // stays inside the task and never reaches the catch below.
                            new Task(() =>
                            {
                                // HandleMasterDataMessage dispatches on the deserialized message's
                                // Type, not on the ProcessAction captured here.
                                DataContainer container = HandleMasterDataMessage(inputContainer.ProcessAction, Helper.Deserialize<MasterDataMessage>(inputContainer.Data));
                                _client.SendDataToClient(container);
                            }).Start();

                            returnXml = Helper.Serialize(answer);
                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }
                    // Handled synchronously; the reply carries the handler's container, including
                    // any ERROR it sets.
                    case ProcessActions.GetSettings:
                    case ProcessActions.SetSettings:
                    case ProcessActions.CopySettings:
                        {
                            returnXml = Helper.Serialize(HandleSettingsMessage(inputContainer.ProcessAction, Helper.Deserialize<SettingsMessage>(inputContainer.Data)));

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }
                    // Service-wide settings; only Get and Set reach this handler.
                    case ProcessActions.GetServiceSettings:
                    case ProcessActions.SetServiceSettings:
                        {
                            returnXml = Helper.Serialize(HandleServiceSettingsMessage(inputContainer.ProcessAction, Helper.Deserialize<ServiceSettingsMessage>(inputContainer.Data)));

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }
                    // StartClipExchangeTeach deserializes a BoardTeachingMessage, while the next
                    // case deserializes a ClipTeachingMessage. Both go to
                    // HandleClipExchangeMessage, which then branches on the message's own Type.
                    case ProcessActions.StartClipExchangeTeach:
                        {
                            returnXml = Helper.Serialize(HandleClipExchangeMessage(inputContainer.ProcessAction, Helper.Deserialize<BoardTeachingMessage>(inputContainer.Data)));

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }
                    case ProcessActions.ClipExchangeTeach:
                        {
                            returnXml = Helper.Serialize(HandleClipExchangeMessage(inputContainer.ProcessAction, Helper.Deserialize<ClipTeachingMessage>(inputContainer.Data)));

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }

                    // These actions are handed to ClientMessageReceived subscribers on a pool
                    // thread, and the reply is SUCCESS no matter what the subscribers later do.
                    case ProcessActions.SetImage:
                    case ProcessActions.DeleteImage:
                    case ProcessActions.SetManufacturer:
                    case ProcessActions.ScannerMessage:
                    case ProcessActions.UserInteractionAction:
                    case ProcessActions.SendClipStatusFromClientToServer:
                        {
                            OnClientMessageReceived(new ClientMessageEventArgs(inputContainer));

                            returnXml = Helper.Serialize(answer);
                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);

                            return returnXml;
                        }
                    // Login and logout checks live in HandleOperatorChangedMessage; the reply
                    // echoes the message it received.
                    case ProcessActions.OperatorChanged:
                        {
                            returnXml = Helper.Serialize(HandleOperatorChangedMessage(inputContainer.ProcessAction, Helper.Deserialize<ClientMessage>(inputContainer.Data)));

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }
                    // Reads no payload; the container's Data, although required above, is ignored
                    // here.
                    case ProcessActions.GetLicence:
                        {
                            returnXml = Helper.Serialize(HandleLicenceRequest(inputContainer.ProcessAction));

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }

                    // ClientProcessor builds the whole reply container itself for this and the
                    // next two actions.
                    case ProcessActions.GetPrintProcessors:
                        {
                            returnXml = Helper.Serialize(_client.HandlePrintProcessorsRequest(inputContainer.ProcessAction, Helper.Deserialize<PrintProcessorsMessage>(inputContainer.Data)));

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }

                    case ProcessActions.RequestReprint:
                        {
                            returnXml = Helper.Serialize(_client.HandleReprintRequest(Helper.Deserialize<ConfirmPrintingMessage>(inputContainer.Data)));

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }
                    case ProcessActions.RequestTestModes:
                        {
                            returnXml = Helper.Serialize(_client.HandleTestModesRequest(inputContainer.ProcessAction, Helper.Deserialize<TestModesMessage>(inputContainer.Data)));

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }

                    // Echoes SUCCESS and does nothing else; it lets a client check the round trip
                    // after subscribing.
                    case ProcessActions.TestConnection:
                        {
                            returnXml = Helper.Serialize(answer);

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }

                    // Serializes the SUCCESS reply and then calls SetMaintainanceMode; this branch
                    // does not close the SignalR connection.
                    case ProcessActions.CloseConnection:
                        {
                            returnXml = Helper.Serialize(answer);

                            _client.SetMaintainanceMode();

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }

                    // Calls ResetMaintainanceMode, the counterpart of the CloseConnection branch
                    // above.
                    case ProcessActions.ReleaseMaintenanceConnection:
                        {
                            returnXml = Helper.Serialize(answer);

                            _client.ResetMaintainanceMode();

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }

                    // Board image and clip positions; see HandleDesignerPositioningMessage.
                    case ProcessActions.GetBoardPositioning:
                    case ProcessActions.SetBoardPositioning:
                        {
                            returnXml = Helper.Serialize(HandleDesignerPositioningMessage(inputContainer.ProcessAction, Helper.Deserialize<BoardPositioningMessage>(inputContainer.Data)));

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }
                    // Matrix layout per board; same pattern as positioning.
                    case ProcessActions.GetMatrixConfiguration:
                    case ProcessActions.SetMatrixConfiguration:
                        {
                            returnXml = Helper.Serialize(HandleMatrixConfigurationMessage(inputContainer.ProcessAction, Helper.Deserialize<MatrixConfigurationMessage>(inputContainer.Data)));

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }
                    // Runs in the background like master data: the reply is only an acknowledgment
                    // and the module result is pushed when ready.
                    case ProcessActions.GetModules:
                    case ProcessActions.SetModules:
                        {
                            new Task(() =>
                            {
                                DataContainer container = HandleModulesMessage(inputContainer.ProcessAction, Helper.Deserialize<ModulesMessage>(inputContainer.Data));
                                _client.SendDataToClient(container);
                            }).Start();

                            returnXml = Helper.Serialize(answer);
                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }
                    // Synchronous; the result comes from ClientProcessor.InitializeBoard
                    // unchanged.
                    case ProcessActions.InitializeBoard:
                        {
                            returnXml = Helper.Serialize(HandleInitializeBoardMessage(inputContainer.ProcessAction, Helper.Deserialize<InitializeBoardMessage>(inputContainer.Data)));

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }
                    // Backups also run in the background, so a slow create or restore does not
                    // hold the reply; the outcome is pushed through SendDataToClient.
                    case ProcessActions.CreateBackup:
                    case ProcessActions.RestoreBackup:
                        {
                            new Task(() =>
                            {
                                DataContainer container = HandleBackupMessage(inputContainer.ProcessAction, Helper.Deserialize<BackupMessage>(inputContainer.Data));
                                _client.SendDataToClient(container);
                            }).Start();

                            returnXml = Helper.Serialize(answer);
                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }

                    // Errors are caught inside the handler and returned as an ERROR container, so
                    // this branch does not rely on the outer catch.
                    case ProcessActions.GetServiceStatus:
                        {
                            returnXml = Helper.Serialize(HandleServiceStatusRequest(inputContainer.ProcessAction));

                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }

                    // The reply is built first and HandleTestSyncRequest swallows its own
                    // exceptions, so the client gets SUCCESS even when SendSyncTest fails; any
                    // sync data arrives separately.
                    case ProcessActions.SyncTest:
                        {
                            returnXml = Helper.Serialize(answer);
                            HandleTestSyncRequest();
                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }
                    // Any action without a case, such as Subscribe sent here instead of to
                    // Subscribe, gets ERROR. Note this warning goes to the default log
                    // destination.
                    default:
                        {
                            string errMsg = $"Unknown process action {inputContainer.ProcessAction}";
                            Logger.Log(LogLevels.Warn, errMsg);
                            answer.Result = new ResultMessage(ResultCode.ERROR, errMsg);
                            returnXml = Helper.Serialize(answer);
                            Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {returnXml}", LogDestination.ErrorLogFile);
                            return returnXml;
                        }
                }

            }
            catch (Exception e)
            {
                // The message names answer.ProcessAction, which still holds the default value if
                // the exception happened before it was copied, for example during deserialization.
                Logger.Log(LogLevels.Fatal, e, LogDestination.ErrorLogFile);
                answer.Result = new ResultMessage(ResultCode.ERROR, $"Error processing data from session {SessionId} in ProcessAction {answer.ProcessAction}", ErrorCode.UnknownError);
                XElement result = Helper.Serialize(answer);
                Logger.Log(LogLevels.Debug, $"[{_client.ClientId}] Sending message: {result}", LogDestination.ErrorLogFile);
                return result;
            }
        }

        /// <summary>
        /// GetServiceSettings ignores settingsMsg and wraps the client's current service settings.
        /// SetServiceSettings passes the message through and uses ClientProcessor's ResultMessage
        /// as the result. No exception handling here; failures go to SendDataToServer's catch.
        /// </summary>
        private DataContainer HandleServiceSettingsMessage(ProcessActions processAction, ServiceSettingsMessage settingsMsg)
        {
            DataContainer container = new DataContainer
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.SUCCESS)
            };

            switch (processAction)
            {
                case ProcessActions.GetServiceSettings:
                    {
                        ServiceSettingsMessage message = new ServiceSettingsMessage(_client.GetServiceSettings());
                        container.Data = Helper.Serialize<ServiceSettingsMessage>(message);
                        break;
                    }
                case ProcessActions.SetServiceSettings:
                    {
                        container.Result = _client.SetServiceSettings(settingsMsg);
                        break;
                    }
            }

            return container;
        }

        /// <summary>
        /// Has its own catch, so a status failure returns an ERROR container whose text is the full
        /// exception string (type, message and stack trace) instead of the generic outer error.
        /// </summary>
        private DataContainer HandleServiceStatusRequest(ProcessActions processAction)
        {
            try
            {
                DataContainer container = new DataContainer()
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.SUCCESS),
                    Data = Helper.Serialize(_client.GetServiceStatus()),
                };

                return container;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.ErrorLogFile);

                return new DataContainer()
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.ERROR, e.ToString()),
                };
            }
        }

        /// <summary>
        /// The call's result is discarded, and exceptions are logged and swallowed so that the
        /// SUCCESS reply already built by the caller stands.
        /// </summary>
        private void HandleTestSyncRequest()
        {
            try
            {
                _client.SendSyncTest();
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.ErrorLogFile);
            }
        }

        /// <summary>
        /// No exception handling; a failure in GetLicenseInformation reaches SendDataToServer's
        /// catch and becomes the generic error answer.
        /// </summary>
        private DataContainer HandleLicenceRequest(ProcessActions processAction)
        {
            LicenseMessage licence = _client.GetLicenseInformation();
            DataContainer container = new DataContainer()
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.SUCCESS),
                Data = Helper.Serialize<LicenseMessage>(licence)
            };

            return container;
        }

        /// <summary>
        /// Keeps at most one operator per client. Login needs a non-empty name and no operator
        /// present. Logout needs an empty name and an operator present, and then assigns that empty
        /// value to Operator. Example: with Operator "op1", a Login "op2" fails with "User op1 is
        /// already logged in", and a Logout with "" clears Operator. Error paths still return the
        /// echoed message in Data.
        /// </summary>
        private DataContainer HandleOperatorChangedMessage(ProcessActions processAction, ClientMessage clientMessage)
        {
            // Copy of the incoming message, echoed back as Data whether the result is SUCCESS or
            // ERROR.
            ClientMessage message = new ClientMessage(clientMessage.Message, clientMessage.Type);
            DataContainer container = new DataContainer()
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.SUCCESS),
                Data = Helper.Serialize<ClientMessage>(message)
            };

            // Any type other than Login or Logout leaves Operator unchanged and returns ERROR
            // naming the type.
            switch (clientMessage.Type)
            {
                case ClientMessageType.Login:
                    {
                        if (string.IsNullOrEmpty(clientMessage.Message))
                        {
                            container.Result = new ResultMessage(ResultCode.ERROR, "Username is empty");
                            return container;
                        }

                        // Even the same name logging in again is refused while an operator is set;
                        // a Logout must come first.
                        if (!string.IsNullOrEmpty(_client.Operator))
                        {
                            container.Result = new ResultMessage(ResultCode.ERROR, "User " + _client.Operator + " is already logged in");
                            return container;
                        }

                        _client.Operator = clientMessage.Message;
                        break;
                    }
                case ClientMessageType.Logout:
                    {
                        if (!string.IsNullOrEmpty(clientMessage.Message))
                        {
                            container.Result = new ResultMessage(ResultCode.ERROR, "Username is not empty");
                            return container;
                        }

                        if (string.IsNullOrEmpty(_client.Operator))
                        {
                            container.Result = new ResultMessage(ResultCode.ERROR, "No user is logged in");
                            return container;
                        }

                        _client.Operator = clientMessage.Message;
                        break;
                    }
                default:
                    {
                        container.Result = new ResultMessage(ResultCode.ERROR, $"Unexpected message type: {clientMessage.Type}");
                        return container;
                    }
            }

            return container;
        }

        /// <summary>
        /// Data in the reply carries only a fresh TeachingMessageBase with the request's Type,
        /// never teaching results. GetTeaching and GetTest copy only an ERROR from DoClipExchange
        /// into the result. Start and Stop do not inspect any outcome, and any other Type returns
        /// ERROR.
        /// </summary>
        private DataContainer HandleClipExchangeMessage(ProcessActions processAction, TeachingMessageBase msg)
        {
            TeachingMessageBase message = new TeachingMessageBase(msg.Type);
            DataContainer container = new DataContainer()
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.SUCCESS),
                Data = Helper.Serialize(message)
            };

            switch (msg.Type)
            {
                case MessageType.GetTeaching:
                case MessageType.GetTest:
                    {
                        // The as cast yields null when msg is not a ClipTeachingMessage, and that
                        // null goes to DoClipExchange unchanged.
                        ReturnContainer result = _client.DoClipExchange(msg as ClipTeachingMessage);
                        if (result.Result == ResultCode.ERROR)
                        {
                            container.Result = new ResultMessage(result.Result, result.Message);
                            return container;
                        }

                        return container;
                    }
                case MessageType.StartTeaching:
                    // The whole message, not just its Type, is passed on to start the exchange.
                    _client.StartClipExchange(msg);
                    return container;
                case MessageType.StopTeaching:
                    _client.StopClipExchange();
                    return container;
                default:
                    container.Result = new ResultMessage(ResultCode.ERROR, $"Unknown message type {msg.Type}");
                    return container;
            }
        }

        /// <summary>
        /// Settings message handler
        /// </summary>
        private DataContainer HandleSettingsMessage(ProcessActions processAction, SettingsMessage settingsMsg)
        {
            DataContainer container = new DataContainer
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.SUCCESS)
            };

            switch (processAction)
            {
                case ProcessActions.GetSettings:
                    // send settings data
                    {
                        ClientSettings settings = _client.GetClientSettings();
                        // A null from GetClientSettings is reported as ClientSettingsNotFound, a
                        // specific error code the client can tell apart from other failures.
                        if (settings == null)
                        {
                            string errMsg = "Settings for clientId=" + settingsMsg.ClientId + " not found in database";
                            Logger.Log(LogLevels.Warn, errMsg);
                            container.Result = new ResultMessage(ResultCode.ERROR, errMsg, ErrorCode.ClientSettingsNotFound);
                            return container;
                        }

                        SettingsMessage message = new SettingsMessage(settingsMsg.ClientId, settings);
                        container.Data = Helper.Serialize<SettingsMessage>(message);

                        return container;
                    }
                case ProcessActions.SetSettings:
                    // save settings data
                    {
                        // string.Equals here is ordinal and case-sensitive, so "a" and "A" count
                        // as different ids and the existence check runs for the second.
                        if (!_client.ClientId.Equals(settingsMsg.ClientId)
                            && _client.ClientSettingsExistsInDatabase(settingsMsg.ClientId))
                        {
                            string errMsg = "Settings for clientId=" + settingsMsg.ClientId + " already exist";
                            Logger.Log(LogLevels.Warn, errMsg);
                            container.Result = new ResultMessage(ResultCode.ERROR, errMsg, ErrorCode.ClientSettingsAlreadyExist);
                            return container;
                        }

                        // The client's ResultMessage replaces the SUCCESS placeholder as is.
                        container.Result = _client.SetClientSettings(settingsMsg.ClientId, settingsMsg.Settings);

                        return container;
                    }
                default:
                    container.Result = new ResultMessage(ResultCode.ERROR, $"Unknown process action: {processAction}");
                    break;
            }

            return container;
        }

        /// <summary>
        /// Designer position message handler
        /// </summary>
        private DataContainer HandleDesignerPositioningMessage(ProcessActions processAction, BoardPositioningMessage msg)
        {
            DataContainer container = new DataContainer
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.SUCCESS)
            };

            switch (processAction)
            {
                case ProcessActions.SetBoardPositioning:
                    {
                        ReturnContainer returnCont = _client.SetClipPositions(msg);

                        if (returnCont.Result == ResultCode.ERROR)
                        {
                            container.Result = new ResultMessage(returnCont.Result, returnCont.Message);
                        }
                        break;
                    }
                case ProcessActions.GetBoardPositioning:
                    {
                        // msg.Board must be present for Get; a null board throws here and the
                        // outer catch answers with the generic error.
                        string image = _client.GetImage(msg.Board.ImageId);

                        if (string.IsNullOrEmpty(image))
                        {
                            container.Result = new ResultMessage(ResultCode.ERROR, "Image for board " + msg.Board.Title + " not found in database");
                        }
                        else
                        {
                            container.Data = Helper.Serialize<BoardPositioningMessage>(new BoardPositioningMessage(msg.Board, image));
                        }
                        break;
                    }
                default:
                    {
                        container.Result = new ResultMessage(ResultCode.ERROR, $"Unknown process action: {processAction}");
                        break;
                    }
            }

            return container;
        }

        /// <summary>
        /// Matrix configuration message handler
        /// </summary>
        private DataContainer HandleMatrixConfigurationMessage(ProcessActions processAction, MatrixConfigurationMessage msg)
        {
            DataContainer container = new DataContainer
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.SUCCESS)
            };

            switch (processAction)
            {
                case ProcessActions.SetMatrixConfiguration:
                    {
                        ReturnContainer returnCont = _client.SetMatrixLayout(msg);

                        if (returnCont.Result == ResultCode.ERROR)
                        {
                            container.Result = new ResultMessage(returnCont.Result, returnCont.Message);
                        }
                        break;
                    }
                case ProcessActions.GetMatrixConfiguration:
                    {
                        MatrixConfiguration matrixConfiguration = _client.GetMatrixLayout(msg.Board.MatrixConfigurationId);

                        if (matrixConfiguration == null)
                        {
                            container.Result = new ResultMessage(ResultCode.ERROR, "Layout for board " + msg.Board.Title + " not found in database");
                        }
                        else
                        {
                            container.Data = Helper.Serialize<MatrixConfigurationMessage>(new MatrixConfigurationMessage(msg.Board, matrixConfiguration));
                        }
                        break;
                    }
                default:
                    {
                        container.Result = new ResultMessage(ResultCode.ERROR, $"Unknown process action: {processAction}");
                        break;
                    }
            }

            return container;
        }

        /// <summary>
        /// Runs on the background task started in SendDataToServer, so its container is pushed, not
        /// returned as the reply. Get ignores msg and returns the client's modules; Set copies only
        /// an ERROR from SetModules. There is no catch here, so an exception ends the task without
        /// any push.
        /// </summary>
        private DataContainer HandleModulesMessage(ProcessActions processAction, ModulesMessage msg)
        {
            DataContainer container = new DataContainer
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.SUCCESS)
            };

            switch (processAction)
            {
                case ProcessActions.SetModules:
                    {
                        ReturnContainer returnCont = _client.SetModules(msg);

                        if (returnCont.Result == ResultCode.ERROR)
                        {
                            container.Result = new ResultMessage(returnCont.Result, returnCont.Message);
                        }
                        break;
                    }
                case ProcessActions.GetModules:
                    {
                        ModulesMessage modules = _client.GetModules();

                        if (modules == null)
                        {
                            container.Result = new ResultMessage(ResultCode.ERROR, "Modules not found in database");
                        }
                        else
                        {
                            container.Data = Helper.Serialize(modules);
                        }
                        break;
                    }
                default:
                    {
                        container.Result = new ResultMessage(ResultCode.ERROR, $"Unknown process action: {processAction}");
                        break;
                    }
            }

            return container;
        }

        /// <summary>
        /// Dispatches on msg.Type rather than processAction. Apply stores the data and then reads
        /// it back, so the client receives the stored state rather than its own input. Delete
        /// returns no Data, and an unrecognised Type returns SUCCESS with no Data. Every exception,
        /// including a null msg, becomes an ERROR container with the exception text, which the
        /// calling task then pushes.
        /// </summary>
        private DataContainer HandleMasterDataMessage(ProcessActions processAction, MasterDataMessage msg)
        {
            try
            {
                DataContainer container = new DataContainer
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.SUCCESS)
                };

                switch (msg.Type)
                {
                    case MessageType.GetMasterData:
                        {
                            MasterData masterData = _client.GetMasterdata();
                            // A null read is reported as ERROR instead of sending a message with
                            // empty master data.
                            if (masterData == null)
                            {
                                container.Result = new ResultMessage(ResultCode.ERROR, "Error reading MasterData");
                                return container;
                            }

                            MasterDataMessage message = new MasterDataMessage
                            {
                                Type = MessageType.GetMasterData,
                                MasterData = masterData
                            };

                            container.Data = Helper.Serialize(message);
                            return container;
                        }
                    case MessageType.ApplyMasterData:
                        {
                            ReturnContainer returnCont = _client.SetMasterdata(msg.MasterData);

                            if (returnCont.Result == ResultCode.ERROR)
                            {
                                container.Result = new ResultMessage(returnCont.Result, returnCont.Message);
                                return container;
                            }

                            // A re-read after a successful write that returns null still yields
                            // ERROR, even though the write itself succeeded.
                            MasterData masterData = _client.GetMasterdata();
                            if (masterData == null)
                            {
                                container.Result = new ResultMessage(ResultCode.ERROR, "Error reading MasterData");
                                return container;
                            }

                            MasterDataMessage message = new MasterDataMessage
                            {
                                Type = MessageType.ApplyMasterData,
                                MasterData = masterData
                            };

                            container.Data = Helper.Serialize(message);
                            return container;
                        }
                    case MessageType.DeleteMasterData:
                        {
                            ReturnContainer returnCont = _client.DeleteMasterdata();

                            if (returnCont.Result == ResultCode.ERROR)
                            {
                                container.Result = new ResultMessage(returnCont.Result, returnCont.Message);
                                return container;
                            }

                            return container;
                        }
                    default:
                        {
                            return container;
                        }
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return new DataContainer
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.ERROR, e.ToString())
                };
            }
        }

        /// <summary>
        /// The SUCCESS set in the initializer is only a placeholder; the client's InitializeBoard
        /// result replaces it entirely, and exceptions become an ERROR carrying the exception text.
        /// </summary>
        private DataContainer HandleInitializeBoardMessage(ProcessActions processAction, InitializeBoardMessage msg)
        {
            try
            {
                DataContainer container = new DataContainer
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.SUCCESS)
                };

                container.Result = _client.InitializeBoard(msg.BoardIds);

                return container;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return new DataContainer
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.ERROR, e.ToString())
                };
            }
        }

        /// <summary>
        /// Runs on a background task; the container is pushed to the client when done. Both actions
        /// pass the message to ClientProcessor and adopt its result unchanged; any other action
        /// keeps the SUCCESS placeholder.
        /// </summary>
        private DataContainer HandleBackupMessage(ProcessActions processAction, BackupMessage msg)
        {
            try
            {
                DataContainer container = new DataContainer
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.SUCCESS)
                };

                switch (processAction)
                {
                    case ProcessActions.CreateBackup:
                        container.Result = _client.CreateMasterDataBackup(msg);
                        break;

                    case ProcessActions.RestoreBackup:
                        container.Result = _client.RestoreMasterDataBackup(msg);
                        break;
                }

                return container;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return new DataContainer
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.ERROR, e.ToString())
                };
            }
        }

        /// <summary>
        /// methods for sendDataToClients
        /// </summary>
        public void SendDataToClient(object sender, DataExchangeEventArgs e)
        {
            if (sender == null || e == null || e.DataContainer == null)
            {
                return;
            }

            if (_signalrHub == null)
            {
                return;
            }

            ClientProcessor client = sender as ClientProcessor;
            if (client == null)
            {
                return;
            }

            // Once CloseSession has set this flag, pushes queued by background tasks are discarded
            // instead of reaching a connection being torn down.
            if (_connectionClosing.IsSet)
            {
                return;
            }

            try
            {
                // Serializes the container only for the debug line. The id logged is the sender's,
                // not necessarily _client's.
                Logger.Log(LogLevels.Debug, $"[{client.ClientId}] Sending message: {Helper.Serialize(e.DataContainer)}", LogDestination.ErrorLogFile);

                _signalrHub.SendDataToClient(SessionId, e.DataContainer, _callerRef);
            }
            catch (TimeoutException)
            {
                Logger.Log(LogLevels.Debug, "Timeout reached for session=" + SessionId);
                CloseSession(true);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
                CloseSession(true);
            }
        }

        /// <summary>
        /// Handshake entry point. TestConnection is answered without binding a client, and only the
        /// Subscribe action goes on to bind one through StaticProcessor. A failed bind returns
        /// StaticProcessor's result verbatim, and any exception closes the session before the error
        /// reply is returned.
        /// </summary>
        public XElement Subscribe(XElement data)
        {
            DataContainer answer = new DataContainer
            {
                Result = new ResultMessage(ResultCode.SUCCESS)
            };

            try
            {
                ResultMessage subscribeResult;

                if (data == null)
                {
                    string errMsg = "Argument is null in Subscribe";
                    Logger.Log(LogLevels.Error, errMsg, LogDestination.ErrorLogFile);
                    answer.Result = new ResultMessage(ResultCode.ERROR, errMsg, ErrorCode.InputNull);
                    return Helper.Serialize(answer);
                }

                // No client id is available yet, so this log line, unlike those in
                // SendDataToServer, has no id prefix.
                Logger.Log(LogLevels.Debug, $"Received message: {data}", LogDestination.ErrorLogFile);

                DataContainer container = Helper.Deserialize<DataContainer>(data);
                if (container == null)
                {
                    string errMsg = $"Invalid input data: {data}";
                    Logger.Log(LogLevels.Error, errMsg, LogDestination.ErrorLogFile);
                    answer.Result = new ResultMessage(ResultCode.ERROR, errMsg, ErrorCode.InputNull);
                    return Helper.Serialize(answer);
                }
                // Echoed so the caller can match the reply to its request, even on the error paths
                // below.
                answer.ProcessAction = container.ProcessAction;

                // Checked before the Subscribe test, so a connection check works on a session that
                // has not subscribed and leaves _client unchanged.
                if (container.ProcessAction == ProcessActions.TestConnection)
                {
                    string infoMsg = "Connection test successful";
                    Logger.Log(LogLevels.Debug, infoMsg, LogDestination.ErrorLogFile);
                    answer.Result = new ResultMessage(ResultCode.SUCCESS);
                    return Helper.Serialize(answer);
                }

                if (container.ProcessAction != ProcessActions.Subscribe)
                {
                    string errMsg = $"Invalid process action: {container.ProcessAction}";
                    Logger.Log(LogLevels.Error, errMsg, LogDestination.ErrorLogFile);
                    answer.Result = new ResultMessage(ResultCode.ERROR, errMsg, ErrorCode.InvalidProcessAction);
                    return Helper.Serialize(answer);
                }

                // Data is deserialized without a separate null check; a null here is reported with
                // InputNull, as is a failed container.
                SubscribeMessage subscribeMessage = Helper.Deserialize<SubscribeMessage>(container.Data);
                if (subscribeMessage == null)
                {
                    string errMsg = $"Invalid input data: {container.Data}";
                    Logger.Log(LogLevels.Error, errMsg, LogDestination.ErrorLogFile);
                    answer.Result = new ResultMessage(ResultCode.ERROR, errMsg, ErrorCode.InputNull);
                    return Helper.Serialize(answer);
                }

                // StaticProcessor gets this session as the one to use for the client id and
                // reports the outcome through subscribeResult, which is read only when the
                // returned client is null.
                _client = StaticProcessor.Subscribe(subscribeMessage.ClientId, subscribeMessage.ClientType, this, out subscribeResult);

                if (_client == null)
                {
                    Logger.Log(LogLevels.Error, subscribeResult.Message);
                    answer.Result = subscribeResult;
                    return Helper.Serialize(answer);
                }

                // Placeholder order differs from argument order: {0} is the client id, {1} the
                // session id and {2} the address.
                Logger.Log(LogLevels.Info, string.Format("Client \"{0}\" from \"{2}\" subscribed with session Id: \"{1}\"", subscribeMessage.ClientId, SessionId, _clientAddress), LogDestination.ErrorLogFile);
                XElement returnXml = Helper.Serialize(answer);
                
                Logger.Log(LogLevels.Debug, $"Sending message: {returnXml}", LogDestination.ErrorLogFile);
                return returnXml;
            }
            catch (Exception e)
            {
                // Closing comes first, so the client is unsubscribed and the hub is asked to close
                // the connection before the error reply is even built.
                CloseSession(true);
                string errMsg = "Error subscribing client";
                Logger.Log(LogLevels.Fatal, errMsg, e, LogDestination.ErrorLogFile);
                answer.Result = new ResultMessage(ResultCode.ERROR, errMsg, ErrorCode.UnknownError);
                XElement result = Helper.Serialize(answer);
                Logger.Log(LogLevels.Debug, $"Sending message: {result}", LogDestination.ErrorLogFile);
                return result;
            }
        }

        /// <summary>
        /// Returns the address string passed to the constructor.
        /// </summary>
        private string GetIpAddress()
        {
            try
            {
                return _clientAddress;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, "Error getting ip address", e);
                return string.Empty;
            }
        }

        /// <summary>
        /// Reverse DNS lookup through Dns.GetHostEntry, which blocks for the network query. Any
        /// failure, such as an unresolvable or invalid address, is logged and answered with
        /// "Unknown".
        /// </summary>
        private string GetMachineName(string ip)
        {
            try
            {
                return Dns.GetHostEntry(ip).HostName;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, "Error getting machine name for address " + ip, e);
                return "Unknown";
            }
        }

        /// <summary>
        /// Same as Unsubscribe(true): the hub is always asked to close the connection. _client is
        /// not cleared by CloseSession, so the log line can still name the client afterwards.
        /// </summary>
        public void Unsubscribe()
        {
            try
            {
                CloseSession(true);
                Logger.Log(LogLevels.Info, $"Client \"{(_client != null ? _client.ClientId : string.Empty)}\" unsubscribed with session Id: \"{SessionId}\"", LogDestination.ErrorLogFile);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, "Error unsubscribing client=" + (_client != null ? _client.ClientId : string.Empty), e, LogDestination.ErrorLogFile);
            }
        }

        /// <summary>
        /// Passing false skips the hub's CloseSession call and only unsubscribes from
        /// StaticProcessor and disposes.
        /// </summary>
        public void Unsubscribe(bool emitSignalrClose)
        {
            try
            {
                CloseSession(emitSignalrClose);
                Logger.Log(LogLevels.Info, $"Client \"{(_client != null ? _client.ClientId : string.Empty)}\" unsubscribed with session Id: \"{SessionId}\"", LogDestination.ErrorLogFile);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, "Error unsubscribing client=" + (_client != null ? _client.ClientId : string.Empty), e, LogDestination.ErrorLogFile);
            }
        }


        /// <summary>
        /// When the session lost its client reference, the passed client is adopted first, so
        /// StaticProcessor.Unsubscribe can run with its id. The close then always includes the
        /// SignalR connection.
        /// </summary>
        private void CloseSession(ClientProcessor client)
        {
            if (_client == null)
            {
                Logger.Log(LogLevels.Error, "Client reference in session=" + SessionId + " is null - try to recover");
                if (client != null)
                {
                    _client = client;
                    Logger.Log(LogLevels.Error, "Regained client reference");
                }
            }

            CloseSession(true);
        }

        /// <summary>
        /// Order matters: the flag is set first so concurrent SendDataToClient calls stop, then the
        /// client is unsubscribed if bound, then the hub closes the connection if asked, and
        /// Dispose runs last. If any step throws, the flag is reset, so the session counts as open
        /// again and Dispose may not have run.
        /// </summary>
        private void CloseSession(bool emitSignalrClose)
        {
            Logger.Log(LogLevels.Debug, "Try closing session");
            _connectionClosing.Set();
            try
            {
                // Skipped when Subscribe never bound a client, so closing an unsubscribed session
                // goes straight to the hub close.
                if (_client != null)
                    StaticProcessor.Unsubscribe(_client.ClientId, this);

                if (emitSignalrClose == true)
                    _signalrHub.CloseSession(SessionId);

                Dispose();
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, "Error closing session", e);
                _connectionClosing.Reset();
            }
        }


        /// <summary>
        /// Only logs (on the Dispose() path) and marks the instance disposed. The _disposed guard
        /// turns every later call into a no-op, so repeated closes log once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    Logger.Log(LogLevels.Debug, "SessionProcessor (" + SessionId + ") disposed.");
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// CloseSession calls this as its last step; it can also be called directly.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Writes five child elements into the writer; the caller owns the enclosing element. The
        /// host name is resolved by DNS on every call, so this can block. CreationTimestamp uses
        /// the invariant culture, giving the fixed MM/dd/yyyy HH:mm:ss pattern whatever the
        /// server's locale.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("SessionId", SessionId);
            writer.WriteElementString("SessionType", "SignalR");
            writer.WriteElementString("ClientAddress", _clientAddress);
            writer.WriteElementString("ClientHostName", GetMachineName(_clientAddress));
            writer.WriteElementString("CreationTimestamp", CreationTimestamp.ToString(CultureInfo.InvariantCulture));
        }
    }
}
