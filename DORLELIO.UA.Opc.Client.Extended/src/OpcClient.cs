/*
 * Wraps an OPC UA client session behind a string-based API for connecting, browsing, reading,
 * writing, calling methods and monitoring values. Most failures come back as log entries and
 * OperationResponse values rather than exceptions. Connect stores the URL and probes the host and
 * port. It then builds the session through the private async Connect and attaches keep-alive and
 * closing handlers. These handlers drive ConnectionState, and a keep-alive that does not report
 * Running starts a background loop that recreates the session until it is open again or Disconnect
 * cancels it. Public methods check Session and IsConnected first, then hand off to helpers that
 * call the session directly and rethrow errors for the public layer to catch. Monitored item
 * callbacks become MonitoredItemChanged events with string values, and messages from the static
 * Logger are re-raised per instance until Dispose.
 */
using Opc.Ua;
using Opc.Ua.Client;
using DORLELIO.UA.Opc.Client.Extended.EventArgs;
using DORLELIO.UA.Opc.Client.Extended.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DORLELIO.UA.Opc.Client.Extended
{
    public class OpcClient : IDisposable
    {
        #region Properties and Events
        /// <summary>
        /// Active session with opc server
        /// </summary>
        protected Session Session;

        /// <summary>
        /// Inherited <see cref="IDisposable"/> disposed flag
        /// </summary>
        protected bool Disposed;

        /// <summary>
        /// Ensures only one reconnect loop runs at a time. ReconnectUntilConnected sets it, and it
        /// is cleared when that loop succeeds or ends; Disconnect reads it to decide whether to
        /// cancel.
        /// </summary>
        private bool _reconnecting;
        /// <summary>
        /// The last URL passed to Connect. Reconnect and the reconnect loop use it only for the
        /// host and port reachability probe, while the new session is recreated from the old
        /// session object.
        /// </summary>
        private string _url;
        /// <summary>
        /// Readonly, so only the constructors can turn automatic reconnect off; the keep-alive
        /// handler reads it before starting the reconnect loop.
        /// </summary>
        private readonly bool _autoReconnectEnabled = true;
        /// <summary>
        /// Stays empty with the parameterless and bool constructors; the public Connect then
        /// substitutes a fixed default name when it builds the session.
        /// </summary>
        private string _applicationName = string.Empty;
        /// <summary>
        /// A new source is created for each reconnect loop, so a cancel requested by Disconnect
        /// applies to the current loop only and a later loop starts uncancelled.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        /// <summary>
        /// User defined name of server
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Id to identify this client in subscription interface (in 0-1000 range)
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Name of the connected opc ua server
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// Shows the current Endpoint URL of Opc UA Server
        /// </summary>
        public string Endpoint => Session?.Endpoint.EndpointUrl;

        /// <summary>
        /// Raised when item is Changed
        /// </summary>
        public event EventHandler<MonitoredItemEventArgs> MonitoredItemChanged;

        /// <summary>
        /// Notification item raiser
        /// </summary>
        /// <param name="e">Event arguments</param>        
        protected void OnMonitoredItemChanged(MonitoredItemEventArgs e)
        {
            // Raised synchronously inside the monitored item callback, so a slow handler delays
            // the processing of that notification.
            MonitoredItemChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Bool that gives information about the client is connected to server or not. It returns true, if
        /// the client is connected
        /// </summary>
        public bool IsConnected => (ConnectionState == ConnectionState.Open);

        /// <summary>
        ///   The state of the underlying connection/transaction.
        /// </summary>
        public ConnectionState ConnectionState { get; private set; }

        /// <summary>
        /// Triggered, when the status of the connection has changed
        /// </summary>
        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        /// <summary>
        /// Notification item raiser
        /// </summary>
        /// <param name="e">Event arguments</param>        
        protected void OnConnectionChanged(ConnectionState e)
        {
            // The state is stored before handlers run, so a handler reading IsConnected or
            // ConnectionState sees the new value. Repeated identical states are raised again, for
            // example Broken after each failed reconnect attempt.
            ConnectionState = e;
            ConnectionChanged?.Invoke(this, new ConnectionChangedEventArgs(e));
        }

        /// <summary>
        /// Raised when new log messages are available
        /// </summary>
        public event EventHandler<LogMessageEventArgs> LogMessageAdded;

        /// <summary>
        /// Fires the <see cref="LogMessageAdded"/> event method
        /// </summary>
        /// <param name="e">Event arguments</param>        
        private void OnLogMessageAdded(LogMessageEventArgs e)
        {
            // The sender passed is null, not this client instance.
            LogMessageAdded?.Invoke(null, e);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes the type instance
        /// </summary>
        public OpcClient()
        {
            // Subscribes this instance to a static event, which keeps the instance reachable until
            // Dispose removes the handler.
            Logger.LogMessageAdded += Logger_LogMessageAdded;
        }

        /// <summary>
        /// Initializes the type instance with the disableAutoReconnect flag
        /// </summary>
        /// <param name="disableAutoReconnect">Disables automatic reconnect on connection loss</param>
        public OpcClient(bool disableAutoReconnect) : this()
        {
            // Runs after the parameterless constructor, so the logger subscription is already in
            // place when the flag is set.
            _autoReconnectEnabled = !disableAutoReconnect;
        }

        /// <summary>
        /// Initializes the type instance and sets the <see cref="_applicationName"/>
        /// </summary>
        /// <param name="applicationName">Name of application</param>
        public OpcClient(string applicationName) : this()
        {
            _applicationName = string.IsNullOrEmpty(applicationName) ? @"Northwind OpcUa Client" : applicationName;
        }

        /// <summary>
        /// Initializes the type instance and sets the <see cref="_applicationName"/> and the disableAutoReconnect flag
        /// </summary>
        /// <param name="applicationName">Name of application</param>
        /// <param name="disableAutoReconnect">Disables automatic reconnect on connection loss</param>
        public OpcClient(string applicationName, bool disableAutoReconnect) : this(applicationName)
        {
            // Chains through the string constructor, so both the default-name rule and the logger
            // subscription apply before the reconnect flag is set.
            _autoReconnectEnabled = !disableAutoReconnect;
        }

        private void Logger_LogMessageAdded(object sender, LogMessageEventArgs e)
        {
            // Logger is shared, so every message logged through it anywhere in the process reaches
            // the LogMessageAdded event of every live client.
            OnLogMessageAdded(e);
        }
        #endregion

        #region Browsing
        /// <summary>
        /// Browses the available nodes
        /// </summary>
        /// <returns>List of nodes</returns>
        public IEnumerable<OpcServerNode> BrowseNodes()
        {
            // Returns null when disconnected, unlike BrowseNode(string), which returns an empty
            // list in that case.
            if (Session == null || !IsConnected)
            {
                Logger.Log(LogLevels.Warn, @"Session not connected - BrowseNodes not possible");
                return null;
            }

            // Exceptions from BrowseRoot are not caught here and propagate to the caller.
            var result = BrowseRoot();

            var nodes = new List<OpcServerNode>();
            foreach (var rd in result)
            {
                // Each returned reference description becomes one node, kept in the order the
                // server returned them.
                nodes.Add(new OpcServerNode(rd, Session.NamespaceUris));
            }
            return nodes;
        }

        /// <summary>
        /// Browses the root node
        /// </summary>
        /// <param name="rootNode">Root Node</param>
        public void BrowseNode(OpcServerNode rootNode)
        {
            // When disconnected, the node is left unchanged; the log entry is the only sign that
            // nothing was browsed.
            if (Session == null || !IsConnected)
            {
                Logger.Log(LogLevels.Warn, $@"Session not connected - BrowseNode for {rootNode} not possible");
                return;
            }

            // Unlike the string overload, errors from converting the id or browsing are not caught
            // and reach the caller.
            var refs = BrowseNode(ExpandedNodeId.ToNodeId(rootNode.Id, null));
            foreach (var rd in refs)
            {
                // Children are appended rather than replaced, so browsing the same node twice
                // lists each child twice.
                rootNode.ChildNodes.Add(new OpcServerNode(rd, Session.NamespaceUris));
            }
        }

        /// <summary>
        /// Browses a single node based on its node id
        /// </summary>
        /// <param name="nodeId">Node id to browse</param>
        /// <returns>List of nodes</returns>
        public IEnumerable<OpcServerNode> BrowseNode(string nodeId)
        {
            try
            {
                // The id string is parsed and browsed inside this same try, so any failure in
                // either step yields an empty list after a Fatal log entry.
                if (Session == null || !IsConnected)
                {
                    Logger.Log(LogLevels.Warn, @"Session not connected - BrowseNode for " + nodeId + @" not possible");
                    return new List<OpcServerNode>();
                }

                var result = BrowseNode(ExpandedNodeId.ToNodeId(nodeId, null));

                var nodes = new List<OpcServerNode>();
                foreach (var rd in result)
                {
                    nodes.Add(new OpcServerNode(rd, Session.NamespaceUris));
                }
                return nodes;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, $"{e}", e);
                return new List<OpcServerNode>();
            }
        }
        #endregion

        #region Private and Internal methods
        private void Notification_KeepAlive(ISession sender, KeepAliveEventArgs e)
        {
            try
            {
                // Every keep-alive that reports a state other than Running counts as a lost
                // connection. While a loop is already running, the reconnect guard absorbs the
                // repeated calls.
                if (e.CurrentState == ServerState.Running)
                {
                    return;
                }

                // Status can be null on a failed keep-alive, hence the null-conditional access.
                Logger.Log(LogLevels.Warn, $"Session {sender.SessionId} changed to state {e.CurrentState} with code {e.Status?.StatusCode}");
                OnConnectionChanged(ConnectionState.Broken);

                if (!_autoReconnectEnabled)
                {
                    Logger.Log(LogLevels.Trace, $@"Session {sender.SessionId} is broken - automatic reconnect is disabled");
                    return;
                }

                // Each attempt is waited for up to 5 seconds and each failure adds this 10 second
                // delay. A quick failure therefore leads to a new attempt after about 10 seconds,
                // and a timed-out one after about 15.
                ReconnectUntilConnected(TimeSpan.FromSeconds(10));
            }
            catch (Exception ex)
            {
                // Errors are only logged here; ConnectionState keeps whatever value it last had.
                Logger.Log(LogLevels.Fatal, @"KeepAlive failed", ex);
            }
        }

        /// <summary>
        /// Reconnects to the opc ua server
        /// </summary>
        /// <returns>True if reconnecting successful, otherwise false</returns>
        public bool Reconnect()
        {
            // The handlers are detached first, so the old session's keep-alive and closing
            // notifications cannot change ConnectionState or start the reconnect loop while the
            // new session is built.
            if (Session != null)
            {
                Session.KeepAlive -= Notification_KeepAlive;
                Session.SessionClosing -= _session_SessionClosing;
            }

            Session newSession = null;
            // The attempt runs on a task that is waited for at most 2 seconds. Wait returns false
            // on timeout, and the task itself keeps running.
            if(!Task.Factory.StartNew(() =>
            {
                try
                {
                    // Check if _url is a proper uri
                    if (Uri.TryCreate(_url, UriKind.RelativeOrAbsolute, out var uri))
                    {
                        // The host and port are probed only when the stored URL parses; an
                        // unreachable host ends the attempt with newSession still null.
                        if (!Helper.IsHostAndPortOnline(uri.Host, uri.Port))
                        {
                            return;
                        }
                    }

                    // Recreate builds the new session from the settings of the current Session
                    // object, so a session from an earlier Connect is needed; the stored URL plays
                    // no part here.
                    newSession = Session.Recreate(Session);
                }
                catch (Exception e)
                {
                    // A thrown error is logged and leaves newSession null, which the check below
                    // turns into a false return.
                    Logger.Log(LogLevels.Warn, @"Reconnect failed", e);
                }
            }).Wait(TimeSpan.FromSeconds(2)) || newSession == null)
            {
                // The old session keeps its place and gets its handlers back, so its keep-alive
                // can still start the automatic reconnect loop later.
                if (Session != null)
                {
                    Session.KeepAlive += Notification_KeepAlive;
                    Session.SessionClosing += _session_SessionClosing;
                }
                return false;
            }

            // The old session is closed and disposed only after a replacement exists.
            Session?.Close();
            Session?.Dispose();

            newSession.KeepAlive += Notification_KeepAlive;
            newSession.SessionClosing += _session_SessionClosing;
            Session = newSession;
            // Raised after the swap, so handlers that read Endpoint already see the new session.
            OnConnectionChanged(ConnectionState.Open);

            return true;
        }

        /// <summary>
        /// Returns at once after starting a background loop. The loop keeps recreating the session
        /// until ConnectionState becomes Open, the current token is cancelled, or Session becomes
        /// null, as Disconnect does.
        /// </summary>
        private void ReconnectUntilConnected(TimeSpan reconnectInterval)
        {
            try
            {
                // if we are already reconnecting return
                if (_reconnecting)
                {
                    // A second keep-alive failure during a running loop lands here and returns
                    // without starting another loop.
                    return;
                }
                // Set before the task starts, so Disconnect can see the flag and cancel even
                // before the first attempt runs.
                _reconnecting = true;

                if (Session != null)
                {
                    // Detached so that further keep-alives from the dead session do not keep
                    // calling this method; its closing events are ignored from now on too.
                    Session.KeepAlive -= Notification_KeepAlive;
                    Session.SessionClosing -= _session_SessionClosing;
                }

                _tokenSource?.Dispose();
                _tokenSource = null;
                _tokenSource = new CancellationTokenSource();

                // StartNew with an async lambda returns as soon as the loop first awaits. The
                // catch below therefore only sees errors raised while starting the task, not
                // errors inside the loop.
                Task.Factory.StartNew(async () =>
                {
                    Logger.Log(LogLevels.Info, @"Try reconnecting to " + _url);
                    // Three exits: a successful recreate sets Open, Disconnect cancels the token,
                    // or Session becomes null.
                    while (ConnectionState != ConnectionState.Open && !_tokenSource.IsCancellationRequested && Session != null)
                    {
                        // Raised on every attempt, so subscribers see Connecting and Broken
                        // alternate for as long as the server stays unreachable.
                        OnConnectionChanged(ConnectionState.Connecting);

                        Session newSession = null;
                        bool result;
                        try
                        {
                        // Each attempt is waited for at most 5000 ms. A cancelled token makes Wait
                        // throw OperationCanceledException, which the catch below turns into
                        // leaving the loop.
                        result = Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                // Check if _url is a proper uri
                                if (Uri.TryCreate(_url, UriKind.RelativeOrAbsolute, out var uri))
                                {
                                    // Unlike Reconnect, an unparsable URL skips the attempt
                                    // entirely instead of calling Recreate without a probe.
                                    if (Helper.IsHostAndPortOnline(uri.Host, uri.Port))
                                    {
                                        newSession = Session.Recreate(Session);
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                var message = @"Reconnect failed";
                                // Disconnect can set Session to null between the loop check and
                                // this attempt; the message records that case.
                                if (Session == null)
                                {
                                    message += @" - Session is null";
                                }
                                Logger.Log(LogLevels.Warn, message, e);
                            }
                        }, _tokenSource.Token).Wait(5000, _tokenSource.Token);
                        }
                        catch (OperationCanceledException)
                        {
                            // Leaving the loop still runs the code after it, which logs and clears
                            // _reconnecting.
                            break;
                        }

                        if (!result || newSession == null)
                        {
                            // The delay is not tied to the token, so a cancel during it takes
                            // effect only at the next loop condition check.
                            OnConnectionChanged(ConnectionState.Broken);
                            await Task.Delay(reconnectInterval);
                        }
                        else
                        {
                            // Same swap as in Reconnect: the old session is closed and disposed
                            // only once the new one exists, and handlers are attached before it
                            // becomes current.
                            Session?.Close();
                            Session?.Dispose();

                            newSession.KeepAlive += Notification_KeepAlive;
                            newSession.SessionClosing += _session_SessionClosing;
                            Session = newSession;
                            // Cleared before Open is raised, so a keep-alive failure handled after
                            // this point can start a fresh loop.
                            _reconnecting = false;
                            OnConnectionChanged(ConnectionState.Open);

                        }
                    }
                    Logger.Log(LogLevels.Info, @"Finished reconnecting to " + _url);
                    // Reached on every way out of the loop, including cancellation and a null
                    // Session, so the guard never stays set after the loop ends.
                    _reconnecting = false;

                }, _tokenSource.Token);
            }
            catch (Exception e)
            {
                // Only errors raised while setting up or starting the loop reach this catch.
                Logger.Log(LogLevels.Fatal, $"{e}", e);

            }
        }
        private void Notification_ServerCertificate(CertificateValidator cert, CertificateValidationEventArgs e)
        {
            // Only logs the rejected certificate; e.Accept is left untouched, so the validator's
            // own decision stands.
            Logger.Log(LogLevels.Warn, $"Server certificate {e.Certificate?.Subject} not accepted: {e.Error?.StatusCode}");
        }

        private void Notification_MonitoredItem(MonitoredItem monitoredItem, MonitoredItemNotificationEventArgs e)
        {
            // Any other notification type is ignored without raising an event.
            if (!(e.NotificationValue is MonitoredItemNotification notification)) return;
            // Node id, value, status and timestamp are passed as their ToString forms; a null
            // value becomes the text "(null)", the same marker ReadValues uses.
            OnMonitoredItemChanged(new MonitoredItemEventArgs(monitoredItem.StartNodeId.ToString(),
                notification.Value.Value == null ? "(null)" : notification.Value.Value.ToString(),
                notification.Value.StatusCode.ToString(),
                notification.Value.SourceTimestamp));
        }

        /// <summary>
        /// Discovers the available endpoints on server
        /// </summary>
        /// <param name="host">Host address</param>
        /// <param name="port">Port</param>
        /// <returns>List of endpoints</returns>
        public IEnumerable<string> DiscoverEndpoints(string host, int port = 4840)
        {
            try
            {
                var endpoints = new List<string>();
                // Discover Service Endpoint of OPC (could be multiple due to local/global naming)
                var discoveryEndpointUrl = $"opc.tcp://{host}:{port}";
                // Asks the discovery endpoint at host and port for its server list; any error
                // moves straight to the catch below.
                var servers = FindServers(discoveryEndpointUrl);
                // Create a list with endpoint uris for all discovered services based on the IApplicationDescription.DiscoveryUrls
                var endpointUris = servers.SelectMany(ad => ad.DiscoveryUrls.Select(url => GetEndpoints(url, host, port)));

                // SelectMany is lazy, so the GetEndpoints call for each discovery URL runs here
                // during the foreach, inside the try.
                foreach (var ep in endpointUris.SelectMany(x => x.Select(x2 => new
                {
                    ep = x2.EndpointUrl,
                    sm = x2.SecurityMode,
                    surl = x2.SecurityPolicyUri
                })))
                {
                    endpoints.Add($"{ep.ep}#{ep.sm}#{ep.surl.Remove(0, 43)}");
                }

                return endpoints;
            }
            catch (Exception e)
            {
                // Any failure, including one from a single server's endpoint query, logs Fatal and
                // returns an empty list instead of partial results.
                Logger.Log(LogLevels.Fatal, $"{e}", e);
                return new List<string>();
            }
        }

        /// <summary>
        /// Calls a method on the server
        /// </summary>
        /// <param name="objectId">Object id of method</param>
        /// <param name="methodId">Method id</param>
        /// <param name="args">Optional arguments</param>
        /// <returns>Result of method call</returns>
        public IList<object> Call(NodeId objectId, NodeId methodId, params object[] args)
        {
            // Returns null when there is no session. There is no IsConnected check, and errors
            // from the call are not caught, so they reach the caller.
            return Session?.Call(objectId, methodId, args);
        }
        #endregion

        #region Connect / Disconnect
        /// <summary>
        /// Connects to an OPC UA Server
        /// </summary>
        /// <param name="url">URL of the OPC UA Server, for example: opc.tcp://host:port</param>
        /// <param name="user">Name of the User for authentication, default is no user</param>
        /// <param name="password">Password for the user, default is no password</param>
        /// <returns>True if connection was successful, false if not</returns>
        public OperationResponse Connect(string url, string user = "", string password = "")
        {
            // Uses a fixed 5 second timeout for the whole session setup.
            return Connect(url, TimeSpan.FromSeconds(5), user, password);
        }

        /// <summary>
        /// Connects to an OPC UA Server
        /// </summary>
        /// <param name="url">URL of the OPC UA Server, for example: opc.tcp://host:port</param>
        /// <param name="timeout">Cancels connecting after this amount of time</param>
        /// <param name="user">Name of the User for authentication, default is no user</param>
        /// <param name="password">Password for the user, default is no password</param>
        /// <returns>True if connection was successful, false if not</returns>
        public OperationResponse Connect(string url, TimeSpan timeout, string user = "", string password = "")
        {
            try
            {
                // Set url for potential reconnect
                _url = url;

                // Connecting is raised before any check, so each failed path below follows it with
                // Closed.
                OnConnectionChanged(ConnectionState.Connecting);

                // Check if _url is a proper uri
                if (Uri.TryCreate(_url, UriKind.RelativeOrAbsolute, out var uri))
                {
                    // An unparsable URL skips this probe and goes straight to the session attempt.
                    if (!Helper.IsHostAndPortOnline(uri.Host, uri.Port))
                    {
                        Logger.Log(LogLevels.Warn, @"Connection to " + _url + @" failed. Host or Port not available");
                        OnConnectionChanged(ConnectionState.Closed);
                        return new OperationResponse(Enums.OperationStatus.DEVICE_NOT_READY);
                    }
                }

                // A username identity is used when either the user or the password is non-empty;
                // both empty means an anonymous session.
                var userAuth = (!string.IsNullOrEmpty(user) || !string.IsNullOrEmpty(password));
                // The async Connect is waited for up to the timeout. If it faults, Wait throws an
                // AggregateException, which the catch below turns into an OperationResponse
                // carrying that exception.
                var result = Connect(new EndpointDescription(url), true, userAuth, user, password,
                    string.IsNullOrEmpty(_applicationName) ? @"Northwind OpcUa Client" : _applicationName).Wait(timeout);
                // On timeout the connect task is only abandoned, not cancelled.
                if (!result)
                {
                    Logger.Log(LogLevels.Warn, @"Opening a connection to " + url + @" timed out");
                    OnConnectionChanged(ConnectionState.Closed);
                    return new OperationResponse(Enums.OperationStatus.UNKNOWN_ERROR);
                }

                // SessionClosing is attached here, while KeepAlive is attached inside the async
                // Connect; Reconnect and the reconnect loop attach both themselves.
                Session.SessionClosing += _session_SessionClosing;
                // ServerName is read from the application name in the connected session's endpoint
                // description.
                ServerName = Session.Endpoint.Server.ApplicationName.Text;
                OnConnectionChanged(ConnectionState.Open);
                return new OperationResponse(Enums.OperationStatus.SUCCESS);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, $"{e}", e);
                return new OperationResponse(e);
            }
        }

        private void _session_SessionClosing(object sender, System.EventArgs e)
        {
            Logger.Log(LogLevels.Info, @"Received SessionClosing from session");
            // Any closing notification from the current session marks the client Closed.
            // Disconnect detaches this handler first, so it does not raise Closed a second time.
            OnConnectionChanged(ConnectionState.Closed);
        }

        /// <summary>
        /// Disconnects from OPC server
        /// </summary>
        /// <returns>True if disconnection was successful, false if not</returns>
        public OperationResponse Disconnect()
        {
            try
            {
                // Cancel reconnecting if disconnect was called
                if (_reconnecting)
                {
                    // Cancelling only signals the loop, which stops at its next Wait or condition
                    // check; Disconnect does not wait for it to finish.
                    _tokenSource?.Cancel();
                }

                if (Session == null)
                {
                    // With no session, Disconnect counts as successful, so calling it again, or
                    // calling Dispose after it, returns success.
                    return new OperationResponse(Enums.OperationStatus.SUCCESS);
                }

                // Handlers are detached before closing, so the close itself cannot trigger
                // SessionClosing or keep-alive handling.
                Session.SessionClosing -= _session_SessionClosing;
                Session.KeepAlive -= Notification_KeepAlive;
                // Closed is raised before the close call, so handlers see Closed even if Close
                // then throws.
                OnConnectionChanged(ConnectionState.Closed);

                // Close waits up to 10000 ms for the server to respond.
                Session.Close(10000);
                Session.Dispose();
                // Setting null also ends a running reconnect loop at its next condition check.
                Session = null;
                return new OperationResponse(Enums.OperationStatus.SUCCESS);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, $"{e}", e);
                return new OperationResponse(e);
            }
        }
        #endregion

        #region Read and Write
        /// <summary>
        /// Reads all available information about a single node
        /// </summary>
        /// <param name="nodeId">Node identifier as string, for example: ns=3;s="DB2"."block005"</param>
        /// <param name="nodeInfos">List that contains the read node information</param>
        /// <returns>Operation status and message</returns>
        public OperationResponse ReadNode(string nodeId, out List<KeyValuePair<string, string>> nodeInfos)
        {
            // Assigned before the try, so callers always receive a list. It is empty when
            // disconnected and partly filled if a read fails midway.
            nodeInfos = new List<KeyValuePair<string, string>>();
            try
            {
                if (Session == null || !IsConnected)
                {
                    Logger.Log(LogLevels.Warn, @"Session not connected - ReadNode for node " + nodeId + @" not possible");
                    return new OperationResponse(Enums.OperationStatus.UNKNOWN_ERROR);
                }

                // A single call returns the node with its attributes; the class-specific casts
                // below rely on the returned object's type matching NodeClass.
                var node = Session.ReadNode(new NodeId(nodeId));
                nodeInfos.Add(new KeyValuePair<string, string>("Node ID", node.NodeId.ToString()));
                nodeInfos.Add(new KeyValuePair<string, string>("Node Class", node.NodeClass.ToString()));
                nodeInfos.Add(new KeyValuePair<string, string>("Browse Name", node.BrowseName.ToString()));
                nodeInfos.Add(new KeyValuePair<string, string>("Display Name", node.DisplayName.ToString()));
                // Description is null-checked; the other common attributes are used as returned.
                nodeInfos.Add(node.Description != null
                    ? new KeyValuePair<string, string>("Description", node.Description.ToString())
                    : new KeyValuePair<string, string>("Description", "(null)"));
                nodeInfos.Add(new KeyValuePair<string, string>("Write Mask", node.WriteMask.ToString()));
                nodeInfos.Add(new KeyValuePair<string, string>("User Write Mask", node.UserWriteMask.ToString()));
                switch (node.NodeClass)
                {
                    case NodeClass.Object:
                        {
                            var objectNode = (ObjectNode)node;
                            nodeInfos.Add(new KeyValuePair<string, string>("Event Notifier", objectNode.EventNotifier.ToString()));
                            break;
                        }
                    case NodeClass.Variable:
                        {
                            var variableNode = (VariableNode)node;
                            // The value is read in a separate request, so Value and the attributes
                            // above can come from slightly different moments.
                            var value = Session.ReadValue(nodeId);
                            nodeInfos.Add(new KeyValuePair<string, string>("Value", value.Value == null ? "(null)" : value.Value.ToString()));
                            nodeInfos.Add(new KeyValuePair<string, string>("Value TimeStamp", value.SourceTimestamp.ToString(System.Globalization.CultureInfo.CurrentCulture)));
                            // Example: a DataType of i=11 has identifier 11, which parses as
                            // BuiltInType Double and gives "i=11 (Double)". A string or Guid
                            // identifier does not parse, so only the node id is shown.
                            nodeInfos.Add(Enum.TryParse($"{variableNode.DataType.Identifier}", out BuiltInType outType)
                                ? new KeyValuePair<string, string>("Data Type", $@"{variableNode.DataType} ({outType})")
                                : new KeyValuePair<string, string>("Data Type", variableNode.DataType.ToString()));
                            nodeInfos.Add(new KeyValuePair<string, string>("Value Rank", variableNode.ValueRank.ToString()));
                            // The number shown is the Capacity of the ArrayDimensions list.
                            nodeInfos.Add(new KeyValuePair<string, string>("Array Dimension", variableNode.ArrayDimensions.Capacity.ToString()));

                            var accessTypes = $"{variableNode.AccessLevel}";
                            // Starts from the raw mask and appends every non-zero AccessLevelType
                            // member whose bits are all set in it. For example, a mask of 3 gets
                            // each member whose value is 1, 2 or 3 appended, each in parentheses.
                            accessTypes = Enum.GetValues(typeof(AccessLevelType)).Cast<AccessLevelType>().Where(levelType => levelType != 0 && (variableNode.AccessLevel & (int)levelType) == (int)levelType).Aggregate(accessTypes, (current, levelType) => current + $" ({levelType})");
                            nodeInfos.Add(new KeyValuePair<string, string>("Access Level", accessTypes));

                            var userAccessTypes = $"{variableNode.UserAccessLevel}";
                            // Same rule applied to UserAccessLevel, the access granted to the
                            // current session user.
                            userAccessTypes = Enum.GetValues(typeof(AccessLevelType)).Cast<AccessLevelType>().Where(levelType => levelType != 0 && (variableNode.UserAccessLevel & (int)levelType) == (int)levelType).Aggregate(userAccessTypes, (current, levelType) => current + $" ({levelType})");
                            nodeInfos.Add(new KeyValuePair<string, string>("User Access Level", userAccessTypes));

                            nodeInfos.Add(new KeyValuePair<string, string>("Minimum Sampling Interval", variableNode.MinimumSamplingInterval.ToString(System.Globalization.CultureInfo.CurrentCulture)));
                            nodeInfos.Add(new KeyValuePair<string, string>("Historizing", variableNode.Historizing.ToString()));
                            break;
                        }
                    case NodeClass.Method:
                        {
                            var methodNode = (MethodNode)node;
                            nodeInfos.Add(new KeyValuePair<string, string>("Executable", methodNode.Executable.ToString()));
                            nodeInfos.Add(new KeyValuePair<string, string>("User Executable", methodNode.UserExecutable.ToString()));
                            break;
                        }
                }

                // Node classes other than Object, Variable and Method get only the common entries.
                return new OperationResponse(Enums.OperationStatus.SUCCESS);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, $"{e}", e);
                return new OperationResponse(e);
            }
        }

        /// <summary>
        /// Reads the value of a node
        /// </summary>
        /// <param name="nodeId">Node identifier as string, for example: ns=3;s="DB2"."block005"</param>
        /// <returns>Operation status, message and value if operation was a success</returns>
        public OperationResponse ReadValue(string nodeId)
        {
            try
            {
                if (Session == null || !IsConnected)
                {
                    Logger.Log(LogLevels.Warn, @"Session not connected - ReadValue for node " + nodeId + @" not possible");
                    return new OperationResponse(Enums.OperationStatus.UNKNOWN_ERROR);
                }

                // Errors from ReadValues, including a non-Good status, propagate and land in the
                // catch below as an exception response.
                var values = ReadValues(new List<string> { nodeId });
                
                if (values == null)
                {
                    return new OperationResponse(Enums.OperationStatus.UNKNOWN_ERROR);
                }

                // The value is the string form produced by ReadValues, for example "1;2;3" for an
                // Int32 array.
                return new OperationResponse(Enums.OperationStatus.SUCCESS, values[0]);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, $"{e}", e);
                return new OperationResponse(e);
            }
        }

        /// <summary>
        /// Writes a value to a node
        /// </summary>
        /// <param name="value">Node identifier and value</param>
        /// <returns>Operation status and message</returns>
        public OperationResponse WriteValue(OpcWriteValue value)
        {
            try
            {
                if (Session == null || !IsConnected)
                {
                    Logger.Log(LogLevels.Warn, @"Session not connected - WriteValue for node " + value?.NodeId + @" not possible");
                    return new OperationResponse(Enums.OperationStatus.UNKNOWN_ERROR);
                }

                // WriteValues throws on any non-Good status, so SUCCESS here means the server
                // accepted the write.
                WriteValues(new List<OpcWriteValue> { value });
                return new OperationResponse(Enums.OperationStatus.SUCCESS);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, $"{e}", e);
                return new OperationResponse(e);
            }
        }

        /// <summary>
        /// Writes a value to a node
        /// </summary>
        /// <param name="nodeId">Node identifier as string, for example: ns=3;s="DB2"."block005"</param>
        /// <param name="value">Value</param>
        /// <returns>Operation status and message</returns>
        public OperationResponse WriteValue(string nodeId, string value)
        {
            try
            {
                if (Session == null || !IsConnected)
                {
                    Logger.Log(LogLevels.Warn, @"Session not connected - WriteValue for node " + nodeId + @" not possible");
                    return new OperationResponse(Enums.OperationStatus.UNKNOWN_ERROR);
                }

                // The value reaches WriteValues as a string, and the Variant there is built from
                // the value's own runtime type.
                WriteValues(new List<OpcWriteValue> { new OpcWriteValue(nodeId, value) });
                return new OperationResponse(Enums.OperationStatus.SUCCESS);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, $"{e}", e);
                return new OperationResponse(e);
            }
        }

        /// <summary>
        /// Writes a value with current timestamp to a node
        /// </summary>
        /// <param name="nodeId">Node identifier as string, for example: ns=3;s="DB2"."block005"</param>
        /// <param name="value">Value</param>
        /// <param name="timeStamp">Custom Timestamp to be written; could be DateTime.Now</param>
        /// <returns>Operation status and message</returns>
        public OperationResponse WriteValue(string nodeId, string value, DateTime timeStamp)
        {
            try
            {
                if (Session == null || !IsConnected)
                {
                    Logger.Log(LogLevels.Warn, @"Session not connected - WriteValue for node " + nodeId + @" not possible");
                    return new OperationResponse(Enums.OperationStatus.UNKNOWN_ERROR);
                }

                // This timestamp becomes the SourceTimestamp of the written value unless it equals
                // DateTime.MinValue.
                WriteValues(new List<OpcWriteValue>() { new OpcWriteValue(nodeId, value, timeStamp) });
                return new OperationResponse(Enums.OperationStatus.SUCCESS);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, $"{e}", e);
                return new OperationResponse(e);
            }
        }
        #endregion

        #region Monitored items
        /// <summary>
        /// Removes a monitored item from list
        /// </summary>
        /// <param name="nodeId">Node identifier as string, for example: ns=3;s="DB2"."block005"</param>
        /// <returns>Operation status and message</returns>
        public OperationResponse RemoveMonitoredItem(string nodeId)
        {
            try
            {
                if (Session == null || !IsConnected)
                {
                    Logger.Log(LogLevels.Warn, @"Session not connected - WriteValue for node " + nodeId + @" not possible");
                    return new OperationResponse(Enums.OperationStatus.UNKNOWN_ERROR);
                }

                // Get item
                var item = Session.Subscriptions.SelectMany(subs => subs.MonitoredItems).FirstOrDefault(i => i.StartNodeId.ToString() == nodeId);
                // The lookup above compares StartNodeId.ToString() with nodeId, so nodeId must be
                // in that same text form, such as "ns=3;s=Tag1". Only the first match across all
                // subscriptions is removed.
                if (item == null)
                {
                    Logger.Log(LogLevels.Warn, @"Node " + nodeId + @" not found in monitored items");
                    return new OperationResponse(Enums.OperationStatus.UNKNOWN_ERROR);
                }

                // Removes the item from its own subscription, which need not be the first one.
                RemoveMonitoredItem(item.Subscription, item);
                return new OperationResponse(Enums.OperationStatus.SUCCESS);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, $"{e}", e);
                return new OperationResponse(e);
            }
        }

        /// <summary>
        /// Adds a monitored item to list
        /// </summary>
        /// <param name="nodeId">Node identifier as string, for example: ns=3;s="DB2"."block005"</param>
        public void AddMonitoredItem(string nodeId)
        {
            try
            {
                // Adding needs a connected session; the first subscription is created on demand
                // and then reused for every later item.
                if (Session != null && IsConnected)
                {
                    // Create a subscription if the list is empty
                    if (!Session.Subscriptions.Any())
                    {
                        // Subscribe creates the subscription on the server with a 1000 ms
                        // publishing interval; the StateChanged handler only logs.
                        var subscription = Subscribe(1000);
                        subscription.DisplayName = @"Monitored Items";
                        subscription.StateChanged += _subscription_StateChanged;
                    }
                }
                else
                {
                    Logger.Log(LogLevels.Warn, @"Unable to add monitored item " + nodeId + @" because session is not available");
                    return;
                }

                var toBeRead = new List<NodeId>
                {
                    new NodeId(nodeId)
                };

                // The display name is read from the server and becomes the item's DisplayName; the
                // node id string is used when no names come back.
                Session.ReadDisplayName(toBeRead, out var itemNames, out _);
                var name = itemNames != null ? itemNames[0] : nodeId;

                var itemExists = false;
                // Check if item already exists
                foreach (var item in Session.Subscriptions.SelectMany(subs => subs.MonitoredItems))
                {
                    // Compares NodeId values, unlike RemoveMonitoredItem, which compares strings;
                    // adding an item that already exists returns without any log entry.
                    if (item.StartNodeId == toBeRead[0])
                    {
                        itemExists = true;
                    }
                }

                if (itemExists)
                {
                    return;
                }

                // The item always goes into the first subscription, sampled every 500 ms. With the
                // queue size of 1 set in the private overload, each publish carries at most the
                // latest sample per item.
                AddMonitoredItem(Session.Subscriptions.FirstOrDefault(), nodeId, name, 500);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, $"{e}", e);
            }
        }

        private void _subscription_StateChanged(Subscription subscription, SubscriptionStateChangedEventArgs e)
        {
            Logger.Log(LogLevels.Trace, $@"Subscription {subscription.Id} changed state to {e.Status}");
        }
        #endregion

        #region Client Base methods
        internal ReferenceDescriptionCollection BrowseRoot()
        {
            try
            {
                // Lists the children of RootFolder along hierarchical references, including their
                // subtypes, restricted to Object, Variable and Method nodes. A maximum of 0 asks
                // the Browse service for no limit.
                Session.Browse(null, null, ObjectIds.RootFolder, 0, BrowseDirection.Forward,
                    ReferenceTypeIds.HierarchicalReferences, true, (uint)(NodeClass.Object | NodeClass.Variable | NodeClass.Method),
                    out _, out var references);

                return references;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        internal ReferenceDescriptionCollection BrowseNode(NodeId nodeId)
        {
            try
            {
                // Uses a node class mask of 0, which returns every node class, and follows
                // hierarchical references including their subtypes.
                Session.Browse(null, null, nodeId, 0u, BrowseDirection.Forward, ReferenceTypeIds.HierarchicalReferences, true,
                    0, out var continuationPoint, out var references);

                while (continuationPoint != null)
                {
                    // Passing false keeps the continuation point alive, so each loop fetches the
                    // next batch until the server returns no further point.
                    Session.BrowseNext(null, false, continuationPoint, out continuationPoint, out var refs);
                    references.AddRange(refs);
                }

                return references;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private global::Opc.Ua.ApplicationDescriptionCollection FindServers(string discoveryUrl)
        {
            // An invalid URL throws here, before any network call.
            var uri = new Uri(discoveryUrl);

            try
            {
                var client = DiscoveryClient.Create(uri);
                // Asks the discovery endpoint for every server it knows; the client is closed and
                // disposed after a successful call.
                var servers = client.FindServers(null);
                client.Close();
                client.Dispose();

                return servers;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private EndpointDescriptionCollection GetEndpoints(string serverUrl, string host, int port)
        {
            // Check if serverUrl is a proper uri
            if (!Uri.TryCreate(serverUrl, UriKind.RelativeOrAbsolute, out var uri))
            {
                var uriString = $"opc.tcp://{host}:{port}";
                Logger.Log(LogLevels.Debug, @"GetEndpoints - Invalid uri: " + serverUrl + " - using instead " + uriString + @". To avoid this message please ensure that Opc Ua Server uses a valid hostname.");
                uri = new Uri(uriString);
            }

            // Check if serverUrl contains localhost but we don't connect to locahost
            if (serverUrl.Contains(@"localhost") && host?.ToLower() != @"localhost")
            {
                var newUriString = serverUrl.Replace(@"localhost", host);
                Logger.Log(LogLevels.Debug, @"GetEndpoints - Replaced discovery uri: " + serverUrl + " with " + newUriString + @".");
                uri = new Uri(newUriString);
            }

            try
            {
                var client = DiscoveryClient.Create(uri);
                // Returns all endpoints of that server, each with its own security mode and
                // policy, which DiscoverEndpoints flattens into strings.
                var endpoints = client.GetEndpoints(null);
                client.Close();
                client.Dispose();

                return endpoints;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private async Task Connect(EndpointDescription endpointDescription, bool updateBeforeConnect, bool userAuth, string userName, string password, string applicationName)
        {
            try
            {
                // The Helper builds the client configuration. The validation handler attached next
                // only logs rejected server certificates.
                var applicationConfig = Helper.CreateClientConfiguration(applicationName);
                applicationConfig.CertificateValidator.CertificateValidation += Notification_ServerCertificate;

                var endpointConfiguration =
                    EndpointConfiguration.Create(applicationConfig);
                var mEndpoint = new ConfiguredEndpoint(null, endpointDescription, endpointConfiguration);

                // Without user authentication, the parameterless UserIdentity is used for an
                // anonymous session.
                var userIdentity = userAuth
                    ? new UserIdentity(userName, password)
                    : new UserIdentity();

                // Applies the configuration's certificate settings to the validator before the
                // session uses it.
                await applicationConfig.CertificateValidator.Update(applicationConfig);

                // The session name is "urn:", the machine name, a fixed label and the application
                // name with spaces removed. The session timeout requested is 60000 ms, and no
                // preferred locales are given.
                Session = await global::Opc.Ua.Client.Session.Create(
                    applicationConfig,
                    mEndpoint,
                    updateBeforeConnect,
                    @"urn:" + System.Environment.MachineName + ":Northwind:" + applicationName.Replace(" ", string.Empty),
                    60000,
                    userIdentity,
                    null
                );


                // KeepAlive is attached only after Create succeeds, so a failed creation leaves no
                // handler behind.
                Session.KeepAlive += Notification_KeepAlive;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private List<string> ReadValues(List<string> nodeIdStrings)
        {
            var nodeIds = new List<NodeId>();
            var types = new List<Type>();
            var vals = new List<object>();
            var results = new List<ServiceResult>();

            foreach (var nodeIdString in nodeIdStrings)
            {
                nodeIds.Add(new NodeId(nodeIdString));
                // A null expected type for each node lets the library return each value in the
                // type it decoded.
                types.Add(null);
            }

            try
            {
                // One request covers all ids; values and results come back in the same order as
                // nodeIds.
                Session.ReadValues(nodeIds, types, out var values, out results);
                foreach (var r in results)
                {
                    // Any status whose text is not "Good" throws, so one bad node fails the whole
                    // batch and no values are returned for the others.
                    if (r.ToString() != @"Good")
                    {
                        var e = new Exception(r.ToString());
                        throw e;
                    }
                }

                var resultList = new List<string>();
                foreach (var v in values)
                {
                    if (v != null)
                    {
                        // Arrays are recognised by ToString, which for a .NET array returns its
                        // type name, such as "System.Byte[]".
                        if (v.ToString() == @"System.Byte[]")
                        {
                            var resultString = "";
                            // Example: bytes 0x0A and 0xFF give "0A-FF" from BitConverter, which
                            // becomes "0A;FF".
                            resultString = BitConverter.ToString((byte[])v).Replace(@"-", @";");
                            resultList.Add(resultString);
                        }
                        else if (v.ToString() == @"System.String[]")
                        {
                            var resultString = "";
                            resultString = string.Join(@";", (string[])v);
                            resultList.Add(resultString);
                        }
                        else if (v.ToString() == @"System.Boolean[]")
                        {
                            var resultString = "";
                            foreach (var x in (bool[])v)
                            {
                                resultString += @";" + x;
                            }
                            // Example: {true, false} builds ";True;False", and the leading
                            // separator is removed to give "True;False"; an empty array stays "".
                            resultString = resultString.Length > 0 ? resultString.Remove(0, 1) : resultString;
                            resultList.Add(resultString);
                        }
                        else if (v.ToString() == @"System.Int16[]")
                        {
                            var resultString = "";
                            foreach (var x in (short[])v)
                            {
                                resultString += @";" + x;
                            }
                            resultString = resultString.Length > 0 ? resultString.Remove(0, 1) : resultString;
                            resultList.Add(resultString);
                        }
                        else if (v.ToString() == @"System.UInt16[]")
                        {
                            var resultString = "";
                            foreach (var x in (ushort[])v)
                            {
                                resultString += @";" + x;
                            }
                            resultString = resultString.Length > 0 ? resultString.Remove(0, 1) : resultString;
                            resultList.Add(resultString);
                        }
                        else if (v.ToString() == @"System.Int32[]")
                        {
                            // Produces the same semicolon format as the loops above, in one call.
                            resultList.Add(string.Join(@";", (int[])v));
                        }
                        else if (v.ToString() == @"System.UInt32[]")
                        {
                            resultList.Add(string.Join(@";", (uint[])v));
                        }
                        else if (v.ToString() == @"System.Int64[]")
                        {
                            var resultString = "";
                            foreach (var x in (long[])v)
                            {
                                resultString += @";" + x;
                            }
                            resultString = resultString.Length > 0 ? resultString.Remove(0, 1) : resultString;
                            resultList.Add(resultString);
                        }
                        else if (v.ToString() == @"System.Single[]")
                        {
                            var resultString = "";
                            foreach (var x in (float[])v)
                            {
                                // Default number formatting uses the current culture, so 1.5 can
                                // appear as "1,5" on some systems.
                                resultString += @";" + x;
                            }
                            resultString = resultString.Length > 0 ? resultString.Remove(0, 1) : resultString;
                            resultList.Add(resultString);
                        }
                        else if (v.ToString() == @"System.Double[]")
                        {
                            var resultString = "";
                            foreach (var x in (double[])v)
                            {
                                resultString += @";" + x;
                            }
                            resultString = resultString.Length > 0 ? resultString.Remove(0, 1) : resultString;
                            resultList.Add(resultString);
                        }
                        else
                        {
                            // Scalars, and arrays of types not listed above, use ToString; for
                            // such arrays that yields the type name, not the elements.
                            resultList.Add(v.ToString());
                        }
                    }
                    else
                    {
                        // Null values still produce an entry, so the output list has one string
                        // per requested node, in the same order.
                        resultList.Add(@"(null)");
                    }
                }

                return resultList;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Writes a node information (value and timestamp)
        /// </summary>
        /// <param name="values"></param>
        public void WriteValues(IEnumerable<OpcWriteValue> values)
        {
            var writeValues = new WriteValueCollection();
            foreach (var opcWrite in values)
            {
                var nodeId = new NodeId(opcWrite.NodeId);
                // Convert.ChangeType targets the value's own runtime type, so no conversion to the
                // node's data type happens here. A null Value throws before anything is sent.
                var variant = new Variant(Convert.ChangeType(opcWrite.Value, opcWrite.Value.GetType()));
                var dataValue = new DataValue(variant);

                // DateTime.MinValue means no timestamp was given, so SourceTimestamp is left
                // unset.
                if (opcWrite.Timestamp != DateTime.MinValue)
                    dataValue.SourceTimestamp = opcWrite.Timestamp;

                var writeVal = new WriteValue
                {
                    Value = dataValue,
                    NodeId = nodeId,
                    AttributeId = Attributes.Value
                };
                writeValues.Add(writeVal);
            }

            try
            {
                // All items go to the server in a single Write request.
                Session.Write(null, writeValues, out var result, out _);

                foreach (var r in result)
                {
                    // The first non-Good status throws. The whole request was already processed,
                    // so other items in the batch may have been written.
                    if (r == StatusCodes.Good)
                        continue;
                    var e = new Exception(r.ToString());
                    throw e;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Creates a subscription on the session
        /// </summary>
        /// <param name="publishingInterval">The send interval of the server to the client on notifications (in ms)</param>        
        /// <returns>The Subscription object</returns>
        protected Subscription Subscribe(int publishingInterval)
        {
            // Copies the session's default subscription settings, then enables publishing at the
            // given interval in milliseconds.
            var subscription = new Subscription(Session.DefaultSubscription)
            {
                PublishingEnabled = true,
                PublishingInterval = publishingInterval
            };
            // Registered on the session before Create builds it on the server; if Create throws,
            // the subscription remains in Session.Subscriptions.
            Session.AddSubscription(subscription);

            try
            {
                subscription.Create();
                return subscription;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Removes specified subscription from server
        /// </summary>
        /// <param name="subscription">Subscription to remove from server</param>
        public void RemoveSubscription(Subscription subscription)
        {
            try
            {
                // Errors from the delete are rethrown unchanged to the caller.
                subscription.Delete(false);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Adds a monitored item to the subscription
        /// </summary>
        /// <param name="subscription">Subscription</param>
        /// <param name="nodeIdString">Node id as string</param>
        /// <param name="itemName">Name of item</param>
        /// <param name="samplingInterval">Sampling interval of server</param>
        /// <returns>Monitored Item</returns>
        private MonitoredItem AddMonitoredItem(Subscription subscription, string nodeIdString, string itemName, int samplingInterval)
        {
            if (subscription == null)
            {
                // AddMonitoredItem(string) passes the first subscription; a null one ends here
                // with a log entry and a null result.
                Logger.Log(LogLevels.Warn, @"Unable to add monitored item - subscription is null");
                return null;
            }

            // With QueueSize 1 and DiscardOldest, the server keeps only the newest sampled value
            // between publishes.
            var monitoredItem = new MonitoredItem
            {
                DisplayName = itemName,
                StartNodeId = nodeIdString,
                AttributeId = Attributes.Value,
                MonitoringMode = MonitoringMode.Reporting,
                SamplingInterval = samplingInterval,
                QueueSize = 1,
                DiscardOldest = true
            };
            // The handler is attached before the item is added, so the first notification after
            // ApplyChanges already raises MonitoredItemChanged.
            monitoredItem.Notification += Notification_MonitoredItem;

            try
            {
                subscription.AddItem(monitoredItem);
                // ApplyChanges sends the pending item to the server; until then the item exists
                // only on the client side.
                subscription.ApplyChanges();
                return monitoredItem;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion

        #region Client Extension methods
        protected ReferenceDescriptionCollection BrowseNodeByReferenceType(ReferenceDescription refDesc, BrowseDirection browseDir, NodeId refTypeId)
        {
            ReferenceDescriptionCollection refDescriptionCollection;
            // The expanded id is converted without a namespace table.
            var nodeId = ExpandedNodeId.ToNodeId(refDesc.NodeId, null);

            try
            {
                // Uses a node class mask of 0 and includes subtypes of refTypeId, then follows
                // continuation points as BrowseNode does.
                Session.Browse(null, null, nodeId, 0, browseDir, refTypeId, true, 0, out var continuationPoint, out refDescriptionCollection);

                while (continuationPoint != null)
                {
                    Session.BrowseNext(null, false, continuationPoint, out continuationPoint, out var references);
                    refDescriptionCollection.AddRange(references);
                }

                return refDescriptionCollection;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        internal uint GetNamespaceIndex(string uri)
        {
            // GetIndex returns -1 for an unknown URI, which is mapped to 0 below and cannot be
            // told apart from namespace 0.
            var index = Session.NamespaceUris.GetIndex(uri);
            if (index >= 0)
            {
                return (uint)index;
            }

            return 0;
        }

        internal List<string> GetMethodArguments(string nodeIdString)
        {
            var resultList = new List<string>();
            var nodeId = new NodeId(nodeIdString);
            try
            {
                // The node is read first to check its class; any node that is not a Method gets
                // null at the end.
                var n = ReadNode(nodeIdString);
                if (n.NodeClass == NodeClass.Method)
                {
                    byte[] continuationPoint;
                    // HasProperty references lead to the method's properties, where the argument
                    // lists are stored.
                    Session.Browse(null, null, nodeId, 0, BrowseDirection.Forward, ReferenceTypeIds.HasProperty, true,
                        0, out continuationPoint, out var r);
                    while (continuationPoint != null)
                    {
                        Session.BrowseNext(null, false, continuationPoint, out continuationPoint, out var r2);
                        r.AddRange(r2);
                    }

                    if (r != null && r.Count > 0)
                    {

                        foreach (var rn in r)
                        {
                            // By operator precedence, this matches InputArguments of any node
                            // class, or OutputArguments only when it is a Variable.
                            if (rn.DisplayName.Text == @"InputArguments" || (rn.DisplayName.Text == @"OutputArguments" && rn.NodeClass == NodeClass.Variable))
                            {
                                var toBeRead = new List<NodeId>
                                {
                                    new NodeId(rn.NodeId.ToString())
                                };
                                var types = new List<Type>
                                {
                                    null
                                };
                                // Reads that one property's value, with the same all-Good rule as
                                // ReadValues.
                                Session.ReadValues(toBeRead, types, out var vals, out var results);

                                foreach (var result in results)
                                {
                                    // Validate the results
                                    var r3 = result;
                                    if (r3.ToString() != @"Good")
                                    {
                                        var e = new Exception(r3.ToString());
                                        throw e;
                                    }
                                }

                                // Now process the values
                                foreach (var val in vals)
                                {
                                    if (val != null)
                                    {
                                        if (val is ExtensionObject extensionObject)
                                        {
                                            resultList.Add(extensionObject.ToString());
                                        }
                                        else
                                        {
                                            // When the value is not a single ExtensionObject, it
                                            // is used as an array of ExtensionObjects whose bodies
                                            // are Argument instances.
                                            var extensionObjects = val as ExtensionObject[];
                                            foreach (var eo in extensionObjects)
                                            {
                                                var arg = eo.Body as Argument;
                                                // Each entry reads property;name;value;type.
                                                // Example: an input argument "Speed" of type Double
                                                // with no value gives
                                                // "InputArguments;Speed;;Double".
                                                string[] s = {rn.DisplayName.Text, arg.Name, "", ""};
                                                s[2] = arg.Value != null ? arg.Value.ToString() : "";
                                                if (arg.ArrayDimensions.Count == 0)
                                                {
                                                    // Each argument costs an extra request to read its
                                                    // data type node for the display name.
                                                    var n2 = ReadNode(arg.DataType.ToString());
                                                    s[3] = n2.DisplayName.ToString();
                                                }
                                                else if (arg.ArrayDimensions.Count == 1)
                                                {
                                                    var n2 = ReadNode(arg.DataType.ToString());
                                                    // One dimension of length 4 gives, for example,
                                                    // "Double[4]"; with more than one dimension the type
                                                    // field stays empty.
                                                    s[3] = n2.DisplayName + @"[" + arg.ArrayDimensions[0] + @"]";
                                                }

                                                resultList.Add(string.Join(@";", s));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A method without properties gives an empty list, which is distinct from
                        // the null returned for other node classes.
                        return resultList;
                    }

                    return resultList;
                }

                return null;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Reads the node information of a node
        /// </summary>
        /// <param name="nodeIdString">Node id as string</param>
        /// <returns>Node as information about node</returns>
        public Node ReadNode(string nodeIdString)
        {
            // A malformed id string throws while being parsed, and the exception reaches the
            // caller like a failed read.
            var nodeId = new NodeId(nodeIdString);
            var nodeInfo = new Node();

            try
            {
                nodeInfo = Session.ReadNode(nodeId);
                return nodeInfo;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Removes a monitored item from the subscription
        /// </summary>
        /// <param name="subscription">Subscription</param>
        /// <param name="monitoredItem">Item to be removed</param>
        /// <returns>Monitored Item</returns>
        public MonitoredItem RemoveMonitoredItem(Subscription subscription, MonitoredItem monitoredItem)
        {
            try
            {
                // The handler is detached first, so no events are raised for the item after this
                // point; ApplyChanges then removes it on the server.
                monitoredItem.Notification -= Notification_MonitoredItem;
                subscription.RemoveItem(monitoredItem);
                subscription.ApplyChanges();

                // The result is null in every successful case.
                return null;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion

        #region IDisposable Support
        private void Dispose(bool disposing)
        {
            // Repeated calls do nothing once Disposed is set.
            if (Disposed) return;

            if (disposing)
            {
                // Removes this instance from the static Logger event and closes the session;
                // Disconnect logs its own errors instead of throwing.
                Logger.LogMessageAdded -= Logger_LogMessageAdded;
                Disconnect();
            }

            Disposed = true;
        }

        ///<inheritdoc/>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because the disposing path has already done all the
            // cleanup.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
