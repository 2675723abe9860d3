/*
 * Represents one web connection, identified by its connection id and client IP, that relays XML
 * messages between a browser client and a ClientProcessor. Subscribe must run first: it asks
 * StaticProcessor for a ClientProcessor and keeps it in _client. SendDataToServer and the
 * client-facing properties rely on that field. Incoming client requests are answered with an
 * acknowledgement container, and some actions are also raised as ClientMessageReceived. Messages
 * from the service arrive through SendDataToClient and are republished as ServiceMessageReceived.
 * Both events run their handlers on the thread pool. CloseSession detaches from StaticProcessor
 * and is reached from Unsubscribe, Dispose and the failure paths.
 */
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.Runtime;
using System;
using System.Globalization;
using System.Net;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Web.Data
{
    public class WebSessionProcessor : ISessionProcessor, IDisposable
    {
        #region Private Members

        /// <summary>
        /// Set by Subscribe, which overwrites it with null when StaticProcessor rejects the client,
        /// and cleared in Dispose; CloseSession leaves it in place, so Unsubscribe can still log
        /// the client id afterwards.
        /// </summary>
        private ClientProcessor _client;
        /// <summary>
        /// The IP passed to the constructor, used only for the subscribe log line and the
        /// ClientAddress/ClientHostName elements in WriteXml.
        /// </summary>
        private string _clientAddress;
        private bool _disposed;

        #endregion

        #region Properties

        public string SessionId { get; }
        public DateTime CreationTimestamp { get; }

        /// <summary>
        /// Null until Subscribe has stored a client, and null again after Dispose.
        /// </summary>
        public string Workplace
        {
            get { return _client?.Workplace; }
        }

        public Base.ClientSettings.ClientSettings ClientSettings
        {
            get { return _client?.ClientSettings; }
        }

        #endregion

        #region Events

        public event EventHandler<ClientMessageEventArgs> ClientMessageReceived;
        /// <summary>
        /// The handler is copied to a local so that a subscriber detaching between the null check
        /// and the call cannot cause a null invocation. Queuing on the thread pool means the caller
        /// returns before handlers run, and handler exceptions are not seen here.
        /// </summary>
        protected void OnClientMessageReceived(ClientMessageEventArgs e)
        {
            EventHandler<ClientMessageEventArgs> handler = ClientMessageReceived;
            if (handler != null)
            {
                ThreadPool.QueueUserWorkItem((quwi) => handler(this, e));
            }
        }

        public event EventHandler<DataExchangeEventArgs> ServiceMessageReceived;
        /// <summary>
        /// Uses the same copy-then-queue pattern as OnClientMessageReceived, so the sender of a
        /// service message never waits for web handlers.
        /// </summary>
        protected void OnServiceMessageReceived(DataExchangeEventArgs e)
        {
            EventHandler<DataExchangeEventArgs> handler = ServiceMessageReceived;
            if (handler != null)
            {
                ThreadPool.QueueUserWorkItem((quwi) => handler(this, e));
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Construction only records identity and address; the session is not usable for
        /// SendDataToServer until Subscribe succeeds.
        /// </summary>
        public WebSessionProcessor(string connectionId, string ip)
        {
            SessionId = connectionId;
            CreationTimestamp = DateTime.UtcNow;
            _clientAddress = ip;

            Logger.Log(LogLevels.Trace, "SessionProcessor (" + SessionId + ") constructed.");
        }

        /// <summary>
        /// Intended as a handler for a ClientProcessor's outgoing data: the sender must actually be
        /// a ClientProcessor and the args must carry a container, otherwise the call is silently
        /// ignored.
        /// </summary>
        public void SendDataToClient(object sender, DataExchangeEventArgs e)
        {
            if (sender == null || e == null || e.DataContainer == null)
                return;

            var clientProcessor = sender as ClientProcessor;
            if (clientProcessor == null)
                return;

            try
            {
                // The container is serialized here only for the audit log; the original event
                // args, not the serialized form, are passed on.
                Logger.Log(LogLevels.Trace, $"[{clientProcessor.ClientId}] Sending message: {Helper.Serialize(e.DataContainer, false)}", LogDestination.AuditTrail);

                OnServiceMessageReceived(e);
            }
            catch (TimeoutException)
            {
                Logger.Log(LogLevels.Trace, "Timeout reached for session=" + SessionId);
                CloseSession();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                CloseSession();
            }
        }

        /// <summary>
        /// Validates an XML DataContainer from the client and always returns a serialized reply
        /// container, never null and never throwing. The reply is Successful and echoes the
        /// request's ProcessAction for every listed action. Failed results are returned for null
        /// input, missing Data, an unknown action or an exception.
        /// </summary>
        public XElement SendDataToServer(XElement data)
        {
            // Starts with no Result or ProcessAction, so each early return sets Result explicitly
            // before serializing.
            DataContainer result = new DataContainer();
            try
            {
                if (data == null)
                {
                    string message = "Input is null in SendData(Input)";
                    Logger.Log(LogLevels.Warn, message, LogDestination.AuditTrail);
                    result.Result = new ResultMessage(ResultCode.Failed, message);
                    return result.Serialize(false);
                }

                // Dereferences _client without a null check; if Subscribe has not succeeded, the
                // resulting exception is handled by the catch below and a ProcessRequestFailed
                // reply is returned.
                Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Received message: {data}", LogDestination.AuditTrail);

                var inputContainer = data.Deserialize<DataContainer>();
                // A container that deserializes but has no Data payload is rejected the same way
                // as one that fails to deserialize.
                if (inputContainer?.Data == null)
                {
                    string message = $"Invalid input data: {data}";
                    Logger.Log(LogLevels.Warn, message, LogDestination.AuditTrail);
                    result.Result = new ResultMessage(ResultCode.Failed, message);
                    data = result.Serialize(false);
                    Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                    return data;
                }

                result.Result = new ResultMessage(ResultCode.Successful);
                result.ProcessAction = inputContainer.ProcessAction;
                // The acknowledgement is serialized once up front; most branches below just log
                // and return this same element.
                data = result.Serialize(false);

                switch (inputContainer.ProcessAction)
                {
                    case ProcessActions.ProcessAnnouncementsResult:
                    case ProcessActions.ProcessCommandProtocolResult:
                    case ProcessActions.ProcessProtocol:
                        data = result.Serialize(false);
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.SetListener:
                    case ProcessActions.CleanList:
                    case ProcessActions.ExecuteProtocol:
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.AddCommand:
                    case ProcessActions.AddAnnouncement:
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.RemoveCommand:
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.RemoveAnnouncement:
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    // These three actions are the only ones forwarded to subscribers: the whole
                    // deserialized container goes out through ClientMessageReceived on the thread
                    // pool, and the client gets the acknowledgement without waiting for handlers.
                    case ProcessActions.Announcement:
                    case ProcessActions.Command:
                    case ProcessActions.CommandProtocolRequest:
                        OnClientMessageReceived(new ClientMessageEventArgs(inputContainer));
                        data = result.Serialize(false);
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.RequestList:
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.QueryProtocol:
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.GetAnnouncementsResult:
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.GetCommandProtocolResult:
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.ClearAnnouncements:
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.Test:
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.ClearAnnouncementContents:
                    case ProcessActions.ClearCommandContents:
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.ManualOverrideOff:
                    case ProcessActions.ManualOverrideOn:
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.ReleaseControl:
                    case ProcessActions.RequestControl:
                        data = result.Serialize(false);
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.RequestControlRelease:
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.CreateCommandProtocol:
                    case ProcessActions.UpdateCommandProtocol:
                        data = result.Serialize(false);
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.SetAutomationState:
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    case ProcessActions.SaveSettings:
                        data = result.Serialize(false);
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;

                    // An action value not listed above, for example a newer enum member, produces
                    // a Failed reply naming the action while the request itself is still logged as
                    // received.
                    default:
                        string ms = $"Unknown process action {inputContainer.ProcessAction}";
                        Logger.Log(LogLevels.Warn, ms);
                        result.Result = new ResultMessage(ResultCode.Failed, ms);
                        data = result.Serialize(false);
                        Logger.Log(LogLevels.Trace, $"[{_client.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                        return data;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.AuditTrail);
                // ProcessAction in this message reflects how far processing got: it stays at the
                // container's default if the exception happened before the acknowledgement was
                // built.
                result.Result = new ResultMessage(ResultCode.Failed, $"Error processing data from session {SessionId} in ProcessAction {result.ProcessAction}", ErrorCode.ProcessRequestFailed);
                data = result.Serialize(false);
                // Uses the null-conditional form because the exception may be the one caused by
                // _client being null.
                Logger.Log(LogLevels.Trace, $"[{_client?.ClientId}] Sending message: {data}", LogDestination.AuditTrail);
                return data;
            }
        }

        /// <summary>
        /// Handles the first message of a session and returns a serialized reply. A Test action is
        /// answered as a successful connection check without subscribing. A SubscribeClient action
        /// carries a SubscribeMessage whose ClientId and ClientType are passed to StaticProcessor.
        /// Any other action is rejected with InvalidProcessAction.
        /// </summary>
        public XElement Subscribe(XElement data)
        {
            DataContainer result = new DataContainer
            {
                Result = new ResultMessage(ResultCode.Successful)
            };
            try
            {
                if (data == null)
                {
                    string message = "Argument is null in Subscribe";
                    Logger.Log(LogLevels.Error, message, LogDestination.AuditTrail);
                    result.Result = new ResultMessage(ResultCode.Failed, message, ErrorCode.ArgumentIsNull);
                    return result.Serialize(false);
                }

                Logger.Log(LogLevels.Trace, $"Received message: {data}", LogDestination.AuditTrail);

                var inputContainer = data.Deserialize<DataContainer>();
                if (inputContainer == null)
                {
                    string message = $"Invalid input data: {data}";
                    Logger.Log(LogLevels.Error, message, LogDestination.AuditTrail);
                    result.Result = new ResultMessage(ResultCode.Failed, message, ErrorCode.ArgumentIsNull);
                    return result.Serialize(false);
                }
                // Echoed before the action checks so that every later reply, including rejections,
                // names the action that was requested.
                result.ProcessAction = inputContainer.ProcessAction;

                // Checked before the SubscribeClient requirement so that a connection test
                // succeeds on a session that has not subscribed.
                if (inputContainer.ProcessAction == ProcessActions.Test)
                {
                    string message = "Connection test successful";
                    Logger.Log(LogLevels.Trace, message, LogDestination.AuditTrail);
                    result.Result = new ResultMessage(ResultCode.Successful);
                    return result.Serialize(false);
                }

                if (inputContainer.ProcessAction != ProcessActions.SubscribeClient)
                {
                    string message = $"Invalid process action: {inputContainer.ProcessAction}";
                    Logger.Log(LogLevels.Error, message, LogDestination.AuditTrail);
                    result.Result = new ResultMessage(ResultCode.Failed, message, ErrorCode.InvalidProcessAction);
                    return result.Serialize(false);
                }

                SubscribeMessage subscribeMessage = inputContainer.Data.Deserialize<SubscribeMessage>();
                if (subscribeMessage == null)
                {
                    string message = $"Invalid input data: {inputContainer.Data}";
                    Logger.Log(LogLevels.Error, message, LogDestination.AuditTrail);
                    result.Result = new ResultMessage(ResultCode.Failed, message, ErrorCode.ArgumentIsNull);
                    return result.Serialize(false);
                }

                // StaticProcessor either returns the client bound to this session or returns null
                // with a ResultMessage explaining the refusal. That message is passed through to
                // the caller unchanged as the reply's Result.
                _client = StaticProcessor.Subscribe(subscribeMessage.ClientId, subscribeMessage.ClientType, this, out var resultSubscribe);
                if (_client == null)
                {
                    Logger.Log(LogLevels.Error, resultSubscribe.Message);
                    result.Result = resultSubscribe;
                    return result.Serialize(false);
                }

                // The placeholder order differs from the argument order: {0} is the client id, {1}
                // the session id and {2} the client address.
                Logger.Log(LogLevels.Info, string.Format("Client \"{0}\" from \"{2}\" subscribed with session Id: \"{1}\"", subscribeMessage.ClientId, SessionId, _clientAddress), LogDestination.AuditTrail);

                XElement output = result.Serialize(false);
                Logger.Log(LogLevels.Trace, $"Sending message: {output}", LogDestination.AuditTrail);
                return output;
            }
            catch (Exception ex)
            {
                // A failure anywhere in subscribing detaches any client already stored, so a
                // half-completed subscription does not stay registered with StaticProcessor.
                CloseSession();
                string message = "Error subscribing client";
                Logger.Log(LogLevels.Error, message, ex, LogDestination.AuditTrail);
                result.Result = new ResultMessage(ResultCode.Failed, message, ErrorCode.ProcessRequestFailed);
                XElement output = result.Serialize(false);

                Logger.Log(LogLevels.Trace, $"Sending message: {output}", LogDestination.AuditTrail);
                return output;
            }
        }

        /// <summary>
        /// Detaches from StaticProcessor and logs the client id. Errors are only logged, so callers
        /// never see an exception from here.
        /// </summary>
        public void Unsubscribe()
        {
            try
            {
                CloseSession();

                LogLevels log_level = LogLevels.Info;
                // _client is still set at this point because CloseSession does not clear it; an
                // empty string is logged only when the session never subscribed.
                Logger.Log(log_level, $"Client \"{(_client != null ? _client.ClientId : string.Empty)}\" unsubscribed with session Id: \"{SessionId}\"", LogDestination.AuditTrail);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Error unsubscribing client=" + (_client != null ? _client.ClientId : string.Empty), ex, LogDestination.AuditTrail);
            }
        }

        /// <summary>
        /// Writes the session description as five sibling elements into the writer's current
        /// element; the caller owns the enclosing element. SessionType is the fixed text "SignalR".
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("SessionId", SessionId);
            writer.WriteElementString("SessionType", "SignalR");
            writer.WriteElementString("ClientAddress", _clientAddress);
            // Performs a DNS lookup on every call, so writing the session description can block
            // for as long as name resolution takes.
            writer.WriteElementString("ClientHostName", GetMachineName(_clientAddress));
            // CreationTimestamp holds UTC, but the invariant-culture general format writes
            // month/day/year with 24-hour time and no time-zone marker.
            writer.WriteElementString("CreationTimestamp", CreationTimestamp.ToString(CultureInfo.InvariantCulture));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Resolves the host name for an IP string through Dns.GetHostEntry. Any failure, including
        /// a null or unresolvable address, is logged and yields the literal "Unknown", so WriteXml
        /// always gets a value.
        /// </summary>
        private string GetMachineName(string ip)
        {
            try
            {
                IPHostEntry hostEntry = Dns.GetHostEntry(ip);
                return hostEntry.HostName;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Error getting machine name for address " + ip, ex);
                return "Unknown";
            }
        }

        /// <summary>
        /// Detaches this session from StaticProcessor under the stored client id, doing nothing if
        /// no client was stored. Exceptions are logged and swallowed so that it can be used from
        /// catch blocks and Dispose without throwing.
        /// </summary>
        private void CloseSession()
        {
            Logger.Log(LogLevels.Trace, "Try closing session");

            try
            {
                if (_client != null)
                    StaticProcessor.Unsubscribe(_client.ClientId, this);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Error closing session", ex);
            }
        }

        #endregion

        #region disposable

        /// <summary>
        /// Standard dispose pattern: the _disposed flag makes repeated calls no-ops. Only the
        /// disposing path unsubscribes and drops the client reference; with disposing false, only
        /// the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    CloseSession();
                    _client = null;
                    Logger.Log(LogLevels.Trace, "SessionProcessor (" + SessionId + ") disposed.");
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Suppresses finalization because all cleanup has already run through Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
