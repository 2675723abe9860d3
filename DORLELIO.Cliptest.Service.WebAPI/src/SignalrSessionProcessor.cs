/*
 * Acts as the session object for one SignalR connection, sitting between ControlHub and a
 * ClientProcessor obtained from StaticProcessor.Subscribe. Subscribe must succeed first, because
 * it sets _client, which SendDataToServer and its handlers use without null checks.
 * SendDataToServer deserializes the XML container and switches on ProcessAction. Most actions are
 * answered synchronously with a DataContainer built by a Handle… method. Masterdata, modules and
 * backup/restore run on a Task whose result is pushed later through _client, while an immediate
 * Success container is returned. Pushes from the ClientProcessor arrive in SendDataToClient and go
 * to the hub unless closing has begun. CloseSession sets that flag, unregisters from
 * StaticProcessor, optionally asks the hub to drop the session, then disposes.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.Runtime;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Service.WebAPI
{
    public class SignalrSessionProcessor : ISessionProcessor
    {
        /// <summary>
        /// The hub instance that created this processor. It is used both to push containers to the
        /// client and to ask the hub to remove this session.
        /// </summary>
        private ControlHub _signalrHub;
        /// <summary>
        /// Null until Subscribe succeeds; it can also be restored by CloseSession(ClientProcessor).
        /// CloseSession does not clear it, so later log lines can still read ClientId.
        /// </summary>
        private ClientProcessor _client;
        /// <summary>
        /// Set as soon as closing starts, so SendDataToClient drops further pushes. It is reset
        /// only when closing throws, which lets pushes resume.
        /// </summary>
        private ManualResetEventSlim _connectionClosing;
        /// <summary>
        /// The remote address the hub read, possibly an empty string. It is used in log text and
        /// for the host-name lookup in WriteXml.
        /// </summary>
        private string _clientAddress;        

        #region ISessionProcessor Members

        public string SessionId { get; }

        public event EventHandler<ClientMessageEventArgs> ClientMessageReceived;
        /// <summary>
        /// Copying the delegate first means a handler removed between the null check and the call
        /// cannot cause a null invocation. Handlers run on a thread-pool thread, so
        /// SendDataToServer returns without waiting for them.
        /// </summary>
        protected void OnClientMessageReceived(ClientMessageEventArgs e)
        {
            EventHandler<ClientMessageEventArgs> handler = ClientMessageReceived;
            if (handler != null)
            {
                ThreadPool.QueueUserWorkItem(quwi => handler(this, e));
            }
        }

        public DateTime CreationTimestamp { get; }

        public SignalrSessionProcessor(ControlHub hubRef, string connectionId, string ip)
        {
            SessionId = connectionId;
            _signalrHub = hubRef;
            // UTC time of construction. WriteXml formats it with the invariant culture.
            CreationTimestamp = DateTime.UtcNow;
            _connectionClosing = new ManualResetEventSlim();
            _clientAddress = ip;

            DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"SessionProcessor ({SessionId}) constructed.");
        }

        /// <summary>
        /// Takes an XML DataContainer and returns an XML DataContainer whose Result carries success
        /// or the error text. Validation failures and handler exceptions are reported in that
        /// Result instead of being thrown. The caller in ControlHub converts both directions to and
        /// from JSON.
        /// </summary>
        public XElement SendDataToServer(XElement data)
        {
            DataContainer inputContainer;
            XElement ret;
            DataContainer outputContainer = new DataContainer();

            try
            {
                // A null input gets an Error reply with no ProcessAction set.
                if (data == null)
                {
                    string msg = "Input is null in SendData(Input)";
                    DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Error, msg, LogDestination.Communication);
                    outputContainer.Result = new ResultMessage(ResultCode.Error, msg);
                    return outputContainer.Serialize();
                }

                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Received message: {data}", LogDestination.Communication);

                inputContainer = data.Deserialize<DataContainer>();

                // Both a container that fails to deserialize and one without Data are rejected. So
                // even actions that ignore Data, such as ConnectionTest or
                // RequestLicenseInformation, need a non-null Data element to get past this point.
                if (inputContainer?.Data == null)
                {
                    string msg = string.Format("Invalid input data: {0}", data.ToString());
                    DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Error, msg, LogDestination.Communication);
                    outputContainer.Result = new ResultMessage(ResultCode.Error, msg);
                    ret = outputContainer.Serialize();
                    DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                    return ret;
                }

                // The reply starts as Success and echoes the action. Each case either returns it
                // as it is or builds its own container.
                outputContainer.Result = new ResultMessage(ResultCode.Success);
                outputContainer.ProcessAction = inputContainer.ProcessAction;

                switch (inputContainer.ProcessAction)
                {
                    case ProcessActions.GetMasterdata:
                    case ProcessActions.SetMasterdata:
                    case ProcessActions.DeleteMasterdata:
                        // HandleMasterDataMessage runs in the background and its container is
                        // pushed later through _client.SendDataToClient. The caller gets a Success
                        // acknowledgement with no Data right away, so errors from the handler
                        // reach the client only in that later push.
                        Task t1 = new Task(() =>
                        {
                            var d = HandleMasterDataMessage(inputContainer.ProcessAction, inputContainer.Data.Deserialize<MasterDataMessage>());
                            _client.SendDataToClient(d);
                        });
                        t1.Start();

                        ret = outputContainer.Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.ReadSettings:
                    case ProcessActions.WriteSettings:
                    case ProcessActions.ExistsSettings:
                        // Settings actions are answered synchronously. The returned container's
                        // Result can be Error even though this switch reports no failure itself.
                        ret = HandleSettingsMessage(inputContainer.ProcessAction, inputContainer.Data.Deserialize<SettingsMessage>()).Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.GetServiceSettings:
                    case ProcessActions.SetServiceSettings:
                        ret = HandleServiceSettingsMessage(inputContainer.ProcessAction, inputContainer.Data.Deserialize<ServiceSettingsMessage>()).Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.ClipExchange:
                        // Board and single-socket clip exchange deserialize different message
                        // classes but share one handler through the TeachingMessageBase base type.
                        // The handler branches on msg.Type, not on this ProcessAction.
                        ret = HandleClipExchangeMessage(inputContainer.ProcessAction, inputContainer.Data.Deserialize<BoardTeachingMessage>()).Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.ClipExchangeSingleSocket:
                        ret = HandleClipExchangeMessage(inputContainer.ProcessAction, inputContainer.Data.Deserialize<ClipTeachingMessage>()).Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.Login:
                    case ProcessActions.Logout:
                    case ProcessActions.Test:
                        // These actions are not handled here. They are raised as
                        // ClientMessageReceived on the thread pool, and the caller gets Success
                        // immediately, whatever the subscribers later do.
                        OnClientMessageReceived(new ClientMessageEventArgs(inputContainer));
                        ret = outputContainer.Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.OperatorChanged:
                        ret = HandleOperatorChangedMessage(inputContainer.ProcessAction, inputContainer.Data.Deserialize<ClientMessage>()).Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.RequestLicenseInformation:
                        ret = HandleLicenceRequest(inputContainer.ProcessAction).Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.GetPrintProcessors:
                        // Print processors, reprint and test modes are delegated straight to
                        // ClientProcessor, which builds the whole reply container.
                        ret = _client.HandlePrintProcessorsRequest(inputContainer.ProcessAction, inputContainer.Data.Deserialize<PrintProcessorsMessage>()).Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.Reprint:
                        ret = _client.HandleReprintRequest(inputContainer.Data.Deserialize<ConfirmPrintingMessage>()).Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.GetTestModes:
                        ret = _client.HandleTestModesRequest(inputContainer.ProcessAction, inputContainer.Data.Deserialize<TestModesMessage>()).Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    // Echoes the Success container without calling into _client except for the log
                    // line.
                    case ProcessActions.ConnectionTest:
                        ret = outputContainer.Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;


                    case ProcessActions.SetBoard:
                    case ProcessActions.GetBoard:
                        ret = HandleDesignerPositioningMessage(inputContainer.ProcessAction, inputContainer.Data.Deserialize<BoardPositioningMessage>()).Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.SetBoardMatrix:
                    case ProcessActions.GetBoardMatrix:
                        ret = HandleMatrixConfigurationMessage(inputContainer.ProcessAction, inputContainer.Data.Deserialize<MatrixConfigurationMessage>()).Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.SetModules:
                    case ProcessActions.GetModules:
                        Task t2 = new Task(() =>
                        {
                            var d = HandleModulesMessage(inputContainer.ProcessAction, inputContainer.Data.Deserialize<ModulesMessage>());
                            _client.SendDataToClient(d);
                        });
                        t2.Start();

                        ret = outputContainer.Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.InitializeBoard:
                        ret = HandleInitializeBoardMessage(inputContainer.ProcessAction, inputContainer.Data.Deserialize<InitializeBoardMessage>()).Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.Keepalive:
                        // Runs this object's own KeepAlive handler with a message from the client,
                        // which sends a keepalive push back through _client. If that fails,
                        // KeepAlive closes the session, but this case still returns the Success
                        // container.
                        KeepAlive(this, new KeepAliveEventArgs(_client.GetKeepAliveMessage()));

                        ret = outputContainer.Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.Backup:
                    case ProcessActions.Restore:
                        Task t3 = new Task(() =>
                        {
                            var d = HandleBackupMessage(inputContainer.ProcessAction, inputContainer.Data.Deserialize<BackupMessage>());
                            _client.SendDataToClient(d);
                        });
                        t3.Start();

                        ret = outputContainer.Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.GetServiceStatus:
                        ret = HandleServiceStatusRequest(inputContainer.ProcessAction).Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    case ProcessActions.DoSyncSequence:
                        // The reply is serialized before the sync test runs. HandleTestSyncRequest
                        // swallows its own errors, so the caller sees Success either way.
                        ret = outputContainer.Serialize();
                        HandleTestSyncRequest();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;

                    default:
                        // An action with no case here gets an Error result that still echoes the
                        // action, so the caller can tell which request was rejected.
                        string sMsg = $"Unknown process action {inputContainer.ProcessAction}";
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Error, sMsg);
                        outputContainer.Result = new ResultMessage(ResultCode.Error, sMsg);
                        ret = outputContainer.Serialize();
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                        return ret;
                }
            }
            catch (Exception e)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Fatal, e, LogDestination.Communication);
                // The message uses outputContainer.ProcessAction, which is set only once the input
                // has passed validation. An exception during deserialization therefore reports the
                // default action.
                outputContainer.Result = new ResultMessage(ResultCode.Error, $"Error processing data from session {SessionId} in ProcessAction {outputContainer.ProcessAction}", ErrorCode.Unknown_error);
                ret = outputContainer.Serialize();
                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {ret}", LogDestination.Communication);
                return ret;
            }
        }

        /// <summary>
        /// GetServiceSettings ignores settingsMsg and returns the current settings as Data.
        /// SetServiceSettings replaces Result with the client's outcome and sends no Data. Any
        /// other action returns Success with no Data.
        /// </summary>
        private DataContainer HandleServiceSettingsMessage(ProcessActions processAction, ServiceSettingsMessage settingsMsg)
        {
            DataContainer d = new DataContainer()
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.Success)
            };

            switch (processAction)
            {
                case ProcessActions.GetServiceSettings:
                    ServiceSettingsMessage r = new ServiceSettingsMessage(_client.GetServiceSettings());
                    d.Data = r.Serialize();
                    break;
                case ProcessActions.SetServiceSettings:
                    d.Result = _client.SetServiceSettings(settingsMsg.Settings);
                    break;
            }

            return d;
        }

        private DataContainer HandleServiceStatusRequest(ProcessActions processAction)
        {
            try
            {
                // Data is whatever GetServiceStatus returns. On failure the whole exception text,
                // including the stack trace, goes back in the Result message.
                return new DataContainer()
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.Success),
                    Data = _client.GetServiceStatus()
                };
            }
            catch (Exception ex)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Error, ex, LogDestination.Communication);
                return new DataContainer()
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.Error, ex.ToString())
                };
            }
        }

        /// <summary>
        /// Runs synchronously inside the DoSyncSequence case. Errors are only logged and never
        /// reach the reply.
        /// </summary>
        private void HandleTestSyncRequest()
        {
            try
            {
                _client.SendSyncTest();
            }
            catch (Exception ex)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Error, ex, LogDestination.Communication);
            }
        }

        private DataContainer HandleLicenceRequest(ProcessActions processAction)
        {
            // There is no local try/catch, so an exception here falls through to
            // SendDataToServer's catch and becomes an Unknown_error reply.
            LicenseMessage msg = _client.GetLicenseInformation();

            return new DataContainer()
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.Success),
                Data = msg.Serialize()
            };
        }

        /// <summary>
        /// Keeps one operator per client. StartTest needs a non-empty name and no operator already
        /// set. StopTest needs an empty message and an operator set, and then assigns that empty
        /// message. Example: with no operator, StartTest "op1" sets Operator to "op1". A following
        /// StartTest "op2" returns Error "User op1 is already logged in". StopTest with an empty
        /// message then clears it. Data echoes the incoming message even on error.
        /// </summary>
        private DataContainer HandleOperatorChangedMessage(ProcessActions processAction, ClientMessage clientMessage)
        {
            ClientMessage callbackMessage = new ClientMessage(clientMessage.Message, clientMessage.Type);
            DataContainer dataContainer = new DataContainer()
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.Success),
                Data = callbackMessage.Serialize()
            };

            switch (clientMessage.Type)
            {
                case ClientMessageType.StartTest:
                    if (string.IsNullOrEmpty(clientMessage.Message))
                    {
                        dataContainer.Result = new ResultMessage(ResultCode.Error, "Username is empty");
                        return dataContainer;
                    }
                    if (!string.IsNullOrEmpty(_client.Operator))
                    {
                        dataContainer.Result = new ResultMessage(ResultCode.Error, "User " + _client.Operator + " is already logged in");
                        return dataContainer;
                    }
                    _client.Operator = clientMessage.Message;
                    break;
                case ClientMessageType.StopTest:
                    if (!string.IsNullOrEmpty(clientMessage.Message))
                    {
                        dataContainer.Result = new ResultMessage(ResultCode.Error, "Username is not empty");
                        return dataContainer;
                    }
                    if (string.IsNullOrEmpty(_client.Operator))
                    {
                        dataContainer.Result = new ResultMessage(ResultCode.Error, "No user is logged in");
                        return dataContainer;
                    }
                    _client.Operator = clientMessage.Message;
                    break;
                default:
                    dataContainer.Result = new ResultMessage(ResultCode.Error, string.Format("Unexpected message type: {0}", clientMessage.Type.ToString()));
                    return dataContainer;
            }

            return dataContainer;
        }

        /// <summary>
        /// The reply Data is always a new TeachingMessageBase carrying only the incoming Type, so
        /// no result data is returned. Routing depends on msg.Type. Set and reset of the clip
        /// position return Success without checking any outcome.
        /// </summary>
        private DataContainer HandleClipExchangeMessage(ProcessActions processAction, TeachingMessageBase msg)
        {
            TeachingMessageBase test_callback = new TeachingMessageBase(msg.Type);

            DataContainer dataContainer = new DataContainer()
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.Success),
                Data = test_callback.Serialize()
            };

            switch (msg.Type)
            {
                case MessageType.ClipExchangeSingleSocket:
                case MessageType.ClipTest:
                    var r = _client.DoClipExchange(msg as ClipTeachingMessage);
                    // Only an Error result from DoClipExchange is copied. Any other code leaves
                    // the reply as Success.
                    if (r.Result == ResultCode.Error)
                    {
                        dataContainer.Result = new ResultMessage(r.Result, r.Message);
                    }
                    break;

                case MessageType.SetClipPosition:
                    _client.StartClipExchange(msg);
                    break;

                case MessageType.ResetClipPosition:
                    _client.StopClipExchange();
                    break;

                default:
                    dataContainer.Result = new ResultMessage(ResultCode.Error, $"Unknown message type {msg.Type}");
                    break;
            }

            return dataContainer;
        }

        private DataContainer HandleSettingsMessage(ProcessActions processAction, SettingsMessage settingsMsg)
        {
            DataContainer dataContainer = new DataContainer()
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.Success)
            };

            switch (processAction)
            {
                case ProcessActions.ReadSettings:
                    // Reads the settings of this session's own client. settingsMsg.ClientId is
                    // used only in the error text and echoed in the reply message.
                    ClientSettings s = _client.GetClientSettings();
                    if (s == null)
                    {
                        string msg = "Settings for clientId=" + settingsMsg.ClientId + " not found in database";
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Error, msg);
                        dataContainer.Result = new ResultMessage(ResultCode.Error, msg, ErrorCode.Settings_not_found_in_db);
                        return dataContainer;
                    }

                    SettingsMessage cbSettingsMsg = new SettingsMessage(settingsMsg.ClientId, s);
                    dataContainer.Data = cbSettingsMsg.Serialize();
                    break;

                case ProcessActions.WriteSettings:
                    // A write is refused only when it targets another client id that already has
                    // settings. Example: a session for client A writing B's settings fails with
                    // Settings_already_exist_in_db if B exists, and creates them if not. Writing
                    // A's own settings always reaches SetClientSettings.
                    if (!_client.ClientId.Equals(settingsMsg.ClientId) && _client.ClientSettingsExistsInDatabase(settingsMsg.ClientId))
                    {
                        string msg = "Settings for clientId=" + settingsMsg.ClientId + " already exist";
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Error, msg);
                        dataContainer.Result = new ResultMessage(ResultCode.Error, msg, ErrorCode.Settings_already_exist_in_db);
                        return dataContainer;
                    }

                    // The client's ResultMessage replaces the Success default, so its code and
                    // text go back to the caller as they are.
                    dataContainer.Result = _client.SetClientSettings(settingsMsg.ClientId, settingsMsg.Settings);
                    break;

                case ProcessActions.ExistsSettings:
                    // A missing entry is the negative answer to an existence query. It is returned
                    // as Error with Settings_not_found_in_db and logged only at Trace level.
                    if (!_client.ClientSettingsExistsInDatabase(settingsMsg.ClientId))
                    {
                        string msg = "Settings for clientId=" + settingsMsg.ClientId + " not found in database";
                        DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, msg);
                        dataContainer.Result = new ResultMessage(ResultCode.Error, msg, ErrorCode.Settings_not_found_in_db);
                    }
                    break;
            }

            return dataContainer;
        }

        /// <summary>
        /// SetBoard stores positions and copies only an Error result. GetBoard loads the image by
        /// msg.Board.ImageId and replies with the board plus image. A null or empty image string
        /// becomes an Error naming the board title. Any other action is rejected.
        /// </summary>
        private DataContainer HandleDesignerPositioningMessage(ProcessActions processAction, BoardPositioningMessage msg)
        {
            DataContainer dataContainer = new DataContainer()
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.Success)
            };

            switch (processAction)
            {
                case ProcessActions.SetBoard:
                    var r = _client.SetClipPositions(msg);
                    if (r.Result == ResultCode.Error)
                    {
                        dataContainer.Result = new ResultMessage(r.Result, r.Message);
                    }
                    break;

                case ProcessActions.GetBoard:
                    // GetBoard reads msg.Board, so a message without a Board throws here and is
                    // reported through SendDataToServer's catch.
                    string img = _client.GetImage(msg.Board.ImageId);
                    if (string.IsNullOrEmpty(img))
                    {
                        dataContainer.Result = new ResultMessage(ResultCode.Error, "Image for board " + msg.Board.Title + " not found in database");
                    }
                    else
                    {
                        dataContainer.Data = new BoardPositioningMessage(msg.Board, img).Serialize();
                    }
                    break;

                default:
                    dataContainer.Result = new ResultMessage(ResultCode.Error, $"Unknown process action: {processAction}");
                    break;
            }

            return dataContainer;
        }

        /// <summary>
        /// Mirrors the board handler for matrix layouts. Set copies only an Error result, and Get
        /// looks up the layout by msg.Board.MatrixConfigurationId. A null layout becomes an Error
        /// naming the board title.
        /// </summary>
        private DataContainer HandleMatrixConfigurationMessage(ProcessActions processAction, MatrixConfigurationMessage msg)
        {
            DataContainer dataContainer = new DataContainer()
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.Success)
            };

            switch (processAction)
            {
                case ProcessActions.SetBoardMatrix:
                    var r = _client.SetMatrixLayout(msg);
                    if (r.Result == ResultCode.Error)
                    {
                        dataContainer.Result = new ResultMessage(r.Result, r.Message);
                    }
                    break;

                case ProcessActions.GetBoardMatrix:
                    var m = _client.GetMatrixLayout(msg.Board.MatrixConfigurationId);
                    if (m == null)
                    {
                        dataContainer.Result = new ResultMessage(ResultCode.Error, "Layout for board " + msg.Board.Title + " not found in database");
                    }
                    else
                    {
                        dataContainer.Data = new MatrixConfigurationMessage(msg.Board, m).Serialize();
                    }
                    break;

                default:
                    dataContainer.Result = new ResultMessage(ResultCode.Error, $"Unknown process action: {processAction}");
                    break;
            }

            return dataContainer;
        }

        /// <summary>
        /// Runs on a background task from SendDataToServer, and its container is pushed to the
        /// client afterwards. Get returns Error when GetModules yields null. Set copies only an
        /// Error result.
        /// </summary>
        private DataContainer HandleModulesMessage(ProcessActions processAction, ModulesMessage msg)
        {
            DataContainer dataContainer = new DataContainer()
            {
                ProcessAction = processAction,
                Result = new ResultMessage(ResultCode.Success)
            };

            switch (processAction)
            {
                case ProcessActions.SetModules:
                    var ret = _client.SetModules(msg);
                    if (ret.Result == ResultCode.Error)
                    {
                        dataContainer.Result = new ResultMessage(ret.Result, ret.Message);
                    }
                    break;

                case ProcessActions.GetModules:

                    var m = _client.GetModules();
                    if (m == null)
                    {
                        dataContainer.Result = new ResultMessage(ResultCode.Error, "Modules not found in database");
                    }
                    else
                    {
                        dataContainer.Data = m.Serialize();
                    }
                    break;

                default:
                    dataContainer.Result = new ResultMessage(ResultCode.Error, $"Unknown process action: {processAction}");
                    break;
            }

            return dataContainer;
        }

        /// <summary>
        /// Branches on msg.Type, not processAction, so the two can disagree. An unmatched type
        /// returns Success with no Data. After a successful Set, masterdata is read back so the
        /// pushed reply holds the stored state. This runs on a background task, so the catch here
        /// is what turns exceptions into an Error container for the push.
        /// </summary>
        private DataContainer HandleMasterDataMessage(ProcessActions processAction, MasterDataMessage msg)
        {
            try
            {
                DataContainer dataContainer = new DataContainer()
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.Success)
                };

                switch (msg.Type)
                {
                    case MessageType.GetMasterdata:

                        var r = _client.GetMasterdata();
                        if (r == null)
                        {
                            dataContainer.Result = new ResultMessage(ResultCode.Error, "Error reading MasterData");
                            return dataContainer;
                        }

                        MasterDataMessage retMsg1 = new MasterDataMessage()
                        {
                            Type = MessageType.GetMasterdata,
                            MasterData = r
                        };
                        dataContainer.Data = retMsg1.Serialize();
                        break;

                    case MessageType.SetMasterdata:

                        // If the write itself fails, its error is returned without reading the
                        // data back.
                        var ret = _client.SetMasterdata(msg.MasterData);
                        if (ret.Result == ResultCode.Error)
                        {
                            dataContainer.Result = new ResultMessage(ret.Result, ret.Message);
                            return dataContainer;
                        }

                        var r2 = _client.GetMasterdata();
                        if (r2 == null)
                        {
                            dataContainer.Result = new ResultMessage(ResultCode.Error, "Error reading MasterData");
                            return dataContainer;
                        }

                        MasterDataMessage retMsg2 = new MasterDataMessage()
                        {
                            Type = MessageType.SetMasterdata,
                            MasterData = r2
                        };
                        dataContainer.Data = retMsg2.Serialize();
                        break;

                    case MessageType.DeleteMasterdata:
                        // A successful delete returns Success with no Data.
                        var ret2 = _client.DeleteMasterdata();
                        if (ret2.Result == ResultCode.Error)
                        {
                            dataContainer.Result = new ResultMessage(ret2.Result, ret2.Message);
                            return dataContainer;
                        }
                        break;
                    default:
                        break;
                }

                return dataContainer;
            }
            catch (Exception e)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(logLevel: LogLevels.Error,
                    exception: e);
                return new DataContainer()
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.Error, e.ToString()),
                };
            }
        }

        private DataContainer HandleInitializeBoardMessage(ProcessActions processAction, InitializeBoardMessage msg)
        {
            try
            {
                DataContainer dataContainer = new DataContainer();
                dataContainer.ProcessAction = processAction;
                dataContainer.Result = new ResultMessage(ResultCode.Success);

                // The Success set just above is immediately replaced by the client's result, so
                // the reply carries exactly what InitializeBoard returned.
                dataContainer.Result = _client.InitializeBoard(msg.BoardId);

                return dataContainer;
            }
            catch (Exception e)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(logLevel: LogLevels.Error,
                    exception: e);
                return new DataContainer()
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.Error, e.ToString()),
                };
            }
        }

        /// <summary>
        /// Runs on a background task. Backup and Restore pass the whole BackupMessage to the client
        /// and return its result. Any other action gets Success, and exceptions become an Error
        /// carrying the exception text.
        /// </summary>
        private DataContainer HandleBackupMessage(ProcessActions processAction, BackupMessage msg)
        {
            try
            {
                DataContainer dataContainer = new DataContainer()
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.Success)
                };

                switch (processAction)
                {
                    case ProcessActions.Backup:
                        dataContainer.Result = _client.CreateMasterDataBackup(msg);
                        break;
                    case ProcessActions.Restore:
                        dataContainer.Result = _client.RestoreMasterDataBackup(msg);
                        break;
                }

                return dataContainer;
            }
            catch (Exception e)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(logLevel: LogLevels.Error,
                    exception: e);
                return new DataContainer()
                {
                    ProcessAction = processAction,
                    Result = new ResultMessage(ResultCode.Error, e.ToString()),
                };
            }
        }

        /// <summary>
        /// Handler for pushes raised by a ClientProcessor. Null arguments, a missing hub, a sender
        /// that is not a ClientProcessor, or a closing session make it return silently. A timeout
        /// or any other failure while sending closes the whole session and also removes it from the
        /// hub.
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

            ClientProcessor cl = sender as ClientProcessor;
            if (cl == null)
            {
                return;
            }

            // Once CloseSession has started, late pushes are dropped instead of being sent to a
            // connection that is going away.
            if (_connectionClosing.IsSet)
            {
                return;
            }

            try
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"[{cl.ClientId}] Sending message: {e.DataContainer.Serialize()}", LogDestination.Communication);
                _signalrHub.SendDataToClient(SessionId, e.DataContainer);
            }
            catch (TimeoutException)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, "Timeout reached for session=" + SessionId);
                CloseSession(true);
            }
            catch (Exception ex)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Fatal, ex);
                CloseSession(true);
            }
        }

        #endregion

        #region IControl members

        /// <summary>
        /// Handles the subscription handshake. A ConnectionTest is answered with Success without
        /// subscribing. Only the Subscribe action with a readable SubscribeMessage proceeds.
        /// StaticProcessor.Subscribe returns the ClientProcessor for that ClientId and ClientType,
        /// or null with r explaining why. A second successful call replaces _client with the newly
        /// returned processor.
        /// </summary>
        public XElement Subscribe(XElement data)
        {
            DataContainer output = new DataContainer();
            output.Result = new ResultMessage(ResultCode.Success);

            try
            {
                if (data == null)
                {
                    string msg = "Argument is null in Subscribe";
                    DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Error, msg, LogDestination.Communication);
                    output.Result = new ResultMessage(ResultCode.Error, msg, ErrorCode.Invalid_input);
                    return output.Serialize();
                }

                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"Received message: {data}", LogDestination.Communication);

                DataContainer dataContainer = data.Deserialize<DataContainer>();
                if (dataContainer == null)
                {
                    string msg = string.Format("Invalid input data: {0}", data.ToString());
                    DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Error, msg, LogDestination.Communication);
                    output.Result = new ResultMessage(ResultCode.Error, msg, ErrorCode.Invalid_input);
                    return output.Serialize();
                }

                output.ProcessAction = dataContainer.ProcessAction;

                // This branch is allowed before any subscription, since it does not touch _client.
                if (dataContainer.ProcessAction == ProcessActions.ConnectionTest)
                {
                    string msg = "Connection test successful";
                    DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, msg, LogDestination.Communication);
                    output.Result = new ResultMessage(ResultCode.Success);
                    return output.Serialize();
                }

                if (dataContainer.ProcessAction != ProcessActions.Subscribe)
                {
                    string msg = string.Format("Invalid process action: {0}", dataContainer.ProcessAction);
                    DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Error, msg, LogDestination.Communication);
                    output.Result = new ResultMessage(ResultCode.Error, msg, ErrorCode.Invalid_process_action);
                    return output.Serialize();
                }

                SubscribeMessage subscribeMessage = dataContainer.Data.Deserialize<SubscribeMessage>();
                if (subscribeMessage == null)
                {
                    string msg = string.Format("Invalid input data: {0}", dataContainer.Data);
                    DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Error, msg, LogDestination.Communication);
                    output.Result = new ResultMessage(ResultCode.Error, msg, ErrorCode.Invalid_input);
                    return output.Serialize();
                }

                ResultMessage r;
                // This processor registers itself with StaticProcessor. r is read only when no
                // client comes back, and it is then returned to the caller as the Result.
                _client = StaticProcessor.Subscribe(subscribeMessage.ClientId, subscribeMessage.ClientType, this, out r);
                if (_client == null)
                {
                    DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Error, r.Message);
                    output.Result = r;
                    return output.Serialize();
                }

                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Info, string.Format("Client \"{0}\" from \"{2}\" subscribed with session Id: \"{1}\"", subscribeMessage.ClientId, SessionId, _clientAddress), LogDestination.Communication);

                XElement cbMessage = output.Serialize();
                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"Sending message: {cbMessage}", LogDestination.Communication);
                return cbMessage;
            }
            catch (Exception e)
            {
                // Any unexpected failure closes the session with emitSignalrClose true, so the hub
                // also drops it.
                CloseSession(true);

                string errorMsg = "Error subscribing client";

                DORLELIO.Cliptest.Base.Misc.Logger.Log(
                    LogLevels.Fatal,
                    errorMsg,
                    e,
                    LogDestination.Communication);

                output.Result = new ResultMessage(ResultCode.Error, errorMsg, ErrorCode.Unknown_error);
                XElement ret = output.Serialize();
                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"Sending message: {ret}", LogDestination.Communication);
                return ret;
            }
        }

        private string GetIpAddress()
        {
            try
            {
                return _clientAddress;
            }
            catch (Exception ex)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(
                    logLevel: LogLevels.Error,
                    msg: "Error getting ip address",
                    exception: ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Reverse DNS lookup of the stored address. Any failure, including an empty address,
        /// yields "Unknown". The call is synchronous, so WriteXml waits on it.
        /// </summary>
        private string GetMachineName(string ip)
        {
            try
            {
                return Dns.GetHostEntry(ip).HostName;
            }
            catch (Exception ex)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(
                    logLevel: LogLevels.Error,
                    msg: "Error getting machine name for address " + ip,
                    exception: ex);
                return "Unknown";
            }
        }

        /// <summary>
        /// Always asks the hub to remove the session. The log line reads _client after closing,
        /// which still works because CloseSession does not clear it.
        /// </summary>
        public void Unsubscribe()
        {
            try
            {
                CloseSession(true);
                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Info, "Client \"" + (_client == null ? string.Empty : _client.ClientId) + "\" unsubscribed with session Id: \"" + SessionId + "\"", LogDestination.Communication);
            }
            catch (Exception e)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(
                    LogLevels.Fatal,
                    "Error unsubscribing client=" + (_client == null ? string.Empty : _client.ClientId),
                    e,
                    LogDestination.Communication);
            }
        }

        /// <summary>
        /// The hub calls this with false while it is already removing the session, which prevents a
        /// call back into ControlHub.CloseSession.
        /// </summary>
        public void Unsubscribe(bool emitSignalrClose)
        {
            try
            {
                CloseSession(emitSignalrClose);
                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Info, "Client \"" + (_client == null ? string.Empty : _client.ClientId) + "\" unsubscribed with session Id: \"" + SessionId + "\"", LogDestination.Communication);
            }
            catch (Exception e)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(
                    LogLevels.Fatal,
                    "Error unsubscribing client=" + (_client == null ? string.Empty : _client.ClientId),
                    e,
                    LogDestination.Communication);
            }
        }

        /// <summary>
        /// Called on keepalive failures. The sender is cast to ClientProcessor, so a sender that is
        /// this processor gives null and nothing is recovered.
        /// </summary>
        private void CloseSession(ClientProcessor client)
        {
            //Special handling for case where the client reference could be lost (when the Dispose() method is called twice)
            if (_client == null)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(
                    logLevel: LogLevels.Error,
                    msg: "Client reference in session=" + SessionId + " is null - try to recover");
                if (client != null)
                {
                    _client = client;
                    DORLELIO.Cliptest.Base.Misc.Logger.Log(
                        logLevel: LogLevels.Error,
                        msg: "Regained client reference from keepalive sender object");
                }
            }

            CloseSession(true);
        }

        /// <summary>
        /// Order matters. The flag is set first so concurrent pushes stop, then the client is
        /// unregistered, then the hub is asked to drop the session, and finally Dispose runs. With
        /// true, the hub's Unsubscribe calls back into Unsubscribe(false) on this same instance, so
        /// the method runs once more nested, and Dispose is reached twice.
        /// </summary>
        private void CloseSession(bool emitSignalrClose)
        {
            DORLELIO.Cliptest.Base.Misc.Logger.Log(logLevel: LogLevels.Trace, msg: "Try closing session");
            _connectionClosing.Set();

            try
            {
                if (_client != null)
                {
                    StaticProcessor.Unsubscribe(_client.ClientId, this);
                }

                //When close event is sent from Signalr, do not try to close the connection on the other side, because it is already closed
                if (emitSignalrClose)
                {
                    _signalrHub.CloseSession(SessionId);
                }

                Dispose();
            }
            catch (Exception e)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(logLevel: LogLevels.Fatal,
                    msg: "Error closing session",
                    exception: e);
                // After a failure the closing flag is cleared, so SendDataToClient accepts pushes
                // again for a session that may be half closed.
                _connectionClosing.Reset();
            }
        }

        #endregion

        #region IKeepalive members

        /// <summary>
        /// Sends the keepalive message to the client through _client with the Keepalive action.
        /// With no hub, or on any send failure, the session is closed, trying to recover _client
        /// from the sender. When called from SendDataToServer, the sender is this processor, so
        /// that recovery gets null.
        /// </summary>
        public void KeepAlive(object sender, KeepAliveEventArgs e)
        {
            if (_signalrHub == null)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(
                    logLevel: LogLevels.Error,
                    msg: "Keepalive error - callback is null");
                CloseSession(sender as ClientProcessor);
                return;
            }
            try
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(logLevel: LogLevels.Trace,
                    msg: "Sending keepalive message to session=" + SessionId);
                XElement data = e.Message.Serialize();
                _client.SendDataToClient(ProcessActions.Keepalive, data);
            }
            catch (TimeoutException)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(logLevel: LogLevels.Trace,
                    msg: "Timeout reached for session=" + SessionId);
                CloseSession(sender as ClientProcessor);
            }
            catch (Exception ex)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(
                    logLevel: LogLevels.Fatal,
                    exception: ex);
                CloseSession(sender as ClientProcessor);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Standard dispose pattern. It only marks the instance disposed and logs once, so the
        /// repeated Dispose calls from CloseSession and the hub have no further effect.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Trace, $"SessionProcessor ({SessionId}) disposed.");
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed = false;

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Writes a flat description of the session. ClientHostName costs a reverse DNS lookup on
        /// each call, and CreationTimestamp is written with the invariant culture so the text does
        /// not depend on the server locale.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("SessionId", SessionId);
            writer.WriteElementString("SessionType", "SignalR");
            writer.WriteElementString("ClientAddress", _clientAddress);
            writer.WriteElementString("ClientHostName", GetMachineName(_clientAddress));
            writer.WriteElementString("CreationTimestamp", CreationTimestamp.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        #endregion
    }
}
