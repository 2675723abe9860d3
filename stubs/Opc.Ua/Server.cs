// Stand-in for the OPC UA .NET stack (OPC Foundation, not served): the server side.
// A started server holds its address space in memory and listens on 127.0.0.1 at the ports of its base addresses; client
// sessions of this or another process reach it over TCP by the stand-in's own wire (Wire.cs).
using System.Net;
using System.Net.Sockets;

namespace Opc.Ua.Server
{
    public interface IServerInternal
    {
        NamespaceTable NamespaceUris { get; }
        SessionManager SessionManager { get; }
        ServerSystemContext DefaultSystemContext { get; }
    }

    public class ServerSystemContext : SystemContext
    {
        public ServerSystemContext(IServerInternal server) { NamespaceUris = server.NamespaceUris; }
    }

    public interface INodeManager
    {
        void CreateAddressSpace(IDictionary<NodeId, IList<IReference>> externalReferences);
        void DeleteAddressSpace();
    }

    public class MasterNodeManager
    {
        public MasterNodeManager(IServerInternal server, ApplicationConfiguration configuration, string dynamicNamespaceUri, params INodeManager[] additionalManagers)
        {
            // Only the given managers are kept, and the server, configuration and namespace
            // arguments go unused. The real master node manager also adds its own built-in node
            // managers for the standard nodes ahead of these.
            NodeManagers = additionalManagers.ToList();
        }

        public IList<INodeManager> NodeManagers { get; }
    }

    /// <summary>Base of a node manager: registers its namespaces and the nodes it adds.</summary>
    public class CustomNodeManager2 : INodeManager, IDisposable
    {
        protected CustomNodeManager2(IServerInternal server, ApplicationConfiguration configuration, params string[] namespaceUris)
        {
            Server = server;
            SystemContext = server.DefaultSystemContext;
            NamespaceIndexes = namespaceUris.Select(server.NamespaceUris.GetIndexOrAppend).ToArray();
        }

        public IServerInternal Server { get; }
        public ServerSystemContext SystemContext { get; }
        public ushort[] NamespaceIndexes { get; }
        public ushort NamespaceIndex => NamespaceIndexes[0];
        public object Lock => ((StandardServer)Server).Lock;

        /// <summary>
        /// This does nothing here. The real base method loads the manager's predefined nodes into
        /// the address space, so an override that counts on the base call gets no nodes from it.
        /// </summary>
        public virtual void CreateAddressSpace(IDictionary<NodeId, IList<IReference>> externalReferences) { }
        /// <summary>
        /// This does nothing here, so nodes already handed to the server through AddPredefinedNode
        /// stay findable after the address space is deleted. The real base method removes the
        /// manager's predefined nodes.
        /// </summary>
        public virtual void DeleteAddressSpace() { }
        protected virtual void AddPredefinedNode(ISystemContext context, NodeState node) => ((StandardServer)Server).AddNode(node);
        public void Dispose() => DeleteAddressSpace();
    }

    /// <summary>A client's session as the server sees it.</summary>
    public class Session
    {
        internal Session(NodeId id, IUserIdentity identity, SessionDiagnosticsDataType diagnostics) { Id = id; Identity = identity; SessionDiagnostics = diagnostics; }
        public NodeId Id { get; }
        public IUserIdentity Identity { get; }
        public SessionDiagnosticsDataType SessionDiagnostics { get; }
        internal bool Closed { get; set; }
    }

    public class SessionManager
    {
        private readonly List<Session> _sessions = new List<Session>();
        public IList<Session> GetSessions() { lock (_sessions) return _sessions.ToList(); }
        internal void Add(Session session) { lock (_sessions) _sessions.Add(session); }
        internal void Remove(Session session) { lock (_sessions) _sessions.Remove(session); session.Closed = true; }
    }

    public class StandardServer : IServerInternal, IDisposable
    {
        private readonly Dictionary<NodeId, NodeState> _nodes = new Dictionary<NodeId, NodeState>();
        private readonly List<TcpListener> _listeners = new List<TcpListener>();
        private readonly List<Connection> _connections = new List<Connection>();
        private MasterNodeManager _masterNodeManager;
        internal readonly object Lock = new object();

        public NamespaceTable NamespaceUris { get; private set; }
        public SessionManager SessionManager { get; private set; }
        public ServerSystemContext DefaultSystemContext { get; private set; }
        public IServerInternal CurrentInstance => this;
        internal ApplicationDescription Description { get; private set; }
        internal bool IsRunning { get; private set; }

        protected virtual MasterNodeManager CreateMasterNodeManager(IServerInternal server, ApplicationConfiguration configuration)
            => new MasterNodeManager(server, configuration, null);

        public void Start(ApplicationConfiguration configuration)
        {
            // Only these addresses and the application name and URI are read from the
            // configuration. The real server builds its endpoints from the configured security
            // policies, user token policies and certificate; here none of them are applied.
            var urls = configuration.ServerConfiguration.BaseAddresses.Concat(configuration.ServerConfiguration.AlternateBaseAddresses).ToList();
            NamespaceUris = new NamespaceTable(new[] { Namespaces.OpcUa, configuration.ApplicationUri });
            SessionManager = new SessionManager();
            DefaultSystemContext = new ServerSystemContext(this);
            Description = new ApplicationDescription
            {
                ApplicationUri = configuration.ApplicationUri, ApplicationName = configuration.ApplicationName,
                ApplicationType = ApplicationType.Server, DiscoveryUrls = new StringCollection(urls)
            };

            // Only Root and its three folders exist before the node managers run. The real server
            // loads the whole standard address space, such as the Server object and the type
            // hierarchy, so browsing or reading those standard nodes gives BadNodeIdUnknown here.
            var root = new FolderState(null) { NodeId = ObjectIds.RootFolder, BrowseName = "Root" };
            root.AddChild(new FolderState(root) { NodeId = ObjectIds.ObjectsFolder, BrowseName = "Objects" });
            root.AddChild(new FolderState(root) { NodeId = ObjectIds.TypesFolder, BrowseName = "Types" });
            root.AddChild(new FolderState(root) { NodeId = ObjectIds.ViewsFolder, BrowseName = "Views" });
            AddNode(root);

            _masterNodeManager = CreateMasterNodeManager(this, configuration);
            var externalReferences = new Dictionary<NodeId, IList<IReference>>();
            foreach (var nodeManager in _masterNodeManager.NodeManagers) nodeManager.CreateAddressSpace(externalReferences);
            foreach (var pair in externalReferences)
                foreach (var reference in pair.Value)
                    FindNode(pair.Key)?.AddReference(reference.ReferenceTypeId, reference.IsInverse, reference.TargetId);

            lock (_listeners)
            {
                foreach (var port in urls.Select(url => new Uri(url).Port).Distinct())
                {
                    var listener = new TcpListener(IPAddress.Loopback, port);
                    listener.Start();
                    _listeners.Add(listener);
                    _ = AcceptAsync(listener);
                }
            }
            IsRunning = true;
        }

        public void Stop()
        {
            IsRunning = false;
            lock (_listeners)
            {
                foreach (var listener in _listeners) listener.Stop();
                _listeners.Clear();
                foreach (var connection in _connections) connection.Dispose();
            }
            foreach (var session in SessionManager?.GetSessions() ?? new List<Session>()) SessionManager.Remove(session);
            foreach (var nodeManager in _masterNodeManager?.NodeManagers ?? new List<INodeManager>()) nodeManager.DeleteAddressSpace();
            _masterNodeManager = null;
        }

        public void Dispose() => Stop();

        private async Task AcceptAsync(TcpListener listener)
        {
            try
            {
                while (true) _ = ServeAsync(new Connection(await listener.AcceptTcpClientAsync()));
            }
            catch (Exception)
            {
                // stopped
            }
        }

        /// <summary>Answers one client's requests in turn; its sessions and monitored items end with its connection.</summary>
        private async Task ServeAsync(Connection connection)
        {
            lock (_listeners) _connections.Add(connection);
            var sessions = new List<Session>();
            var monitors = new Dictionary<uint, Action>();
            await connection.ReadAsync((kind, id, reader) =>
            {
                object result = null;
                uint status = StatusCodes.Good;
                string text = null;
                try
                {
                    result = Answer((Operation)reader.Read<byte>(), reader.Read<object[]>(), connection, sessions, monitors);
                }
                catch (ServiceResultException e)
                {
                    status = e.StatusCode.Code;
                    text = e.Message;
                }
                catch (Exception e)
                {
                    status = StatusCodes.BadUnexpectedError;
                    text = e.Message;
                }
                try
                {
                    connection.Send(MessageKind.Response, id, status, text, result);
                }
                catch (ServiceResultException e) when (connection.IsOpen)
                {
                    connection.Send(MessageKind.Response, id, e.StatusCode.Code, e.Message, null);
                }
            });
            lock (_listeners) _connections.Remove(connection);
            lock (monitors) foreach (var stop in monitors.Values) stop();
            foreach (var session in sessions) SessionManager.Remove(session);
        }

        private object Answer(Operation operation, object[] args, Connection connection, List<Session> sessions, Dictionary<uint, Action> monitors)
        {
            Session SessionOf(object id) => sessions.FirstOrDefault(s => s.Id == (NodeId)id) ?? throw new ServiceResultException(StatusCodes.BadSessionIdInvalid);
            switch (operation)
            {
                case Operation.CreateSession:
                    var identity = (UserTokenType)args[2] == UserTokenType.Anonymous ? new UserIdentity() : new UserIdentity((string)args[1], null);
                    var session = CreateSession((string)args[0], identity, new ApplicationConfiguration { ApplicationName = (string)args[3], ApplicationUri = (string)args[4] }, (string)args[5]);
                    sessions.Add(session);
                    return new object[] { session.Id, Description, NamespaceUris.ToArray() };
                case Operation.CloseSession:
                    session = SessionOf(args[0]);
                    sessions.Remove(session);
                    SessionManager.Remove(session);
                    return null;
                case Operation.Browse:
                    return Browse(SessionOf(args[0]), (NodeId)args[1], (BrowseDirection)args[2], (NodeId)args[3], (bool)args[4], (uint)args[5]);
                case Operation.ReadNode:
                    return ReadNode(SessionOf(args[0]), (NodeId)args[1]);
                case Operation.ReadValue:
                    return ReadValue(SessionOf(args[0]), (NodeId)args[1]);
                case Operation.Write:
                    session = SessionOf(args[0]);
                    return ((Array)args[1]).Cast<WriteValue>().Select(writeValue => Write(session, writeValue)).ToArray();
                case Operation.Call:
                    return Call(SessionOf(args[0]), (NodeId)args[1], (NodeId)args[2], ((Array)args[3])?.Cast<object>().ToArray());
                case Operation.Monitor:
                    var monitorId = (uint)args[2];
                    var stop = Monitor(SessionOf(args[0]), (NodeId)args[1], value =>
                    {
                        try { connection.Send(MessageKind.Notification, monitorId, value); }
                        catch (ServiceResultException) { /* the client is gone; its monitors stop with its connection */ }
                    });
                    lock (monitors) monitors[monitorId] = stop;
                    return null;
                case Operation.StopMonitor:
                    lock (monitors) if (monitors.Remove((uint)args[0], out stop)) stop();
                    return null;
                case Operation.KeepAlive:
                    Check(SessionOf(args[0]));
                    return DateTime.UtcNow;
                case Operation.FindServers:
                    return new object[] { Description };
                case Operation.GetEndpoints:
                    return Description.DiscoveryUrls.Select(url => (object)new EndpointDescription(url) { Server = Description }).ToArray();
                default:
                    throw new ServiceResultException(StatusCodes.BadNotSupported);
            }
        }

        internal void AddNode(NodeState node)
        {
            lock (Lock)
            {
                _nodes[node.NodeId] = node;
                var children = new List<BaseInstanceState>();
                node.GetChildren(DefaultSystemContext, children);
                foreach (var child in children) AddNode(child);
            }
        }

        internal NodeState FindNode(NodeId nodeId)
        {
            lock (Lock) return nodeId is not null && _nodes.TryGetValue(nodeId, out var node) ? node : null;
        }

        #region Services of the client sessions
        internal Session CreateSession(string sessionName, IUserIdentity identity, ApplicationConfiguration client, string endpointUrl)
        {
            if (!IsRunning) throw new ServiceResultException(StatusCodes.BadServerNotConnected);
            var now = DateTime.UtcNow;
            var session = new Session(new NodeId(Guid.NewGuid(), 1), identity, new SessionDiagnosticsDataType
            {
                SessionName = sessionName, EndpointUrl = endpointUrl, ClientConnectionTime = now, ClientLastContactTime = now,
                ClientDescription = new ApplicationDescription { ApplicationName = client?.ApplicationName, ApplicationUri = client?.ApplicationUri, ApplicationType = ApplicationType.Client }
            });
            session.SessionDiagnostics.SessionId = session.Id;
            SessionManager.Add(session);
            return session;
        }

        private void Check(Session session)
        {
            if (!IsRunning) throw new ServiceResultException(StatusCodes.BadServerNotConnected);
            if (session.Closed) throw new ServiceResultException(StatusCodes.BadSessionClosed);
            session.SessionDiagnostics.ClientLastContactTime = DateTime.UtcNow;
        }

        internal ReferenceDescriptionCollection Browse(Session session, NodeId nodeId, BrowseDirection direction, NodeId referenceTypeId, bool includeSubtypes, uint nodeClassMask)
        {
            lock (Lock)
            {
                Check(session);
                var node = FindNode(nodeId) ?? throw new ServiceResultException(StatusCodes.BadNodeIdUnknown);
                var references = new ReferenceDescriptionCollection();
                foreach (var (typeId, isInverse, targetId) in node.GetReferences())
                {
                    if (direction != BrowseDirection.Both && isInverse != (direction == BrowseDirection.Inverse)) continue;
                    // Subtypes are known only through the pairs listed in ReferenceTypeIds, and
                    // every match is returned in one list. The real server walks its full type
                    // tree and can cut a long result, handing back a continuation point.
                    if (!ReferenceTypeIds.IsTypeOf(typeId, referenceTypeId, includeSubtypes) || FindNode(targetId) is not NodeState target) continue;
                    if (nodeClassMask != 0 && ((uint)target.NodeClass & nodeClassMask) == 0) continue;
                    references.Add(new ReferenceDescription
                    {
                        ReferenceTypeId = typeId, IsForward = !isInverse, NodeId = target.NodeId, BrowseName = target.BrowseName,
                        DisplayName = DisplayNameOf(target), NodeClass = target.NodeClass, TypeDefinition = (target as BaseInstanceState)?.TypeDefinitionId
                    });
                }
                return references;
            }
        }

        private static LocalizedText DisplayNameOf(NodeState node) => node.DisplayName ?? node.BrowseName?.Name;

        internal Node ReadNode(Session session, NodeId nodeId)
        {
            lock (Lock)
            {
                Check(session);
                var state = FindNode(nodeId) ?? throw new ServiceResultException(StatusCodes.BadNodeIdUnknown);
                Node node = state switch
                {
                    BaseObjectState o => new ObjectNode { EventNotifier = o.EventNotifier },
                    MethodState m => new MethodNode { Executable = m.Executable, UserExecutable = m.UserExecutable },
                    BaseVariableState v => new VariableNode
                    {
                        DataType = v.DataType, ValueRank = v.ValueRank, ArrayDimensions = v.ArrayDimensions ?? new UInt32Collection(), AccessLevel = v.AccessLevel,
                        UserAccessLevel = v.UserAccessLevel, MinimumSamplingInterval = v.MinimumSamplingInterval, Historizing = v.Historizing
                    },
                    _ => new Node()
                };
                node.NodeId = state.NodeId;
                node.NodeClass = state.NodeClass;
                node.BrowseName = state.BrowseName;
                node.DisplayName = DisplayNameOf(state);
                node.Description = state.Description;
                node.WriteMask = state.WriteMask;
                node.UserWriteMask = state.UserWriteMask;
                return node;
            }
        }

        internal DataValue ReadValue(Session session, NodeId nodeId)
        {
            lock (Lock)
            {
                Check(session);
                return FindNode(nodeId) switch
                {
                    null => new DataValue { StatusCode = StatusCodes.BadNodeIdUnknown },
                    BaseVariableState variable => ToDataValue(variable),
                    _ => new DataValue { StatusCode = StatusCodes.BadAttributeIdInvalid }
                };
            }
        }

        private static DataValue ToDataValue(BaseVariableState variable)
            => new DataValue(new Variant(variable.Value), variable.StatusCode, variable.Timestamp) { ServerTimestamp = DateTime.UtcNow };

        internal StatusCode Write(Session session, WriteValue writeValue)
        {
            lock (Lock)
            {
                Check(session);
                var node = FindNode(writeValue.NodeId);
                if (node == null) return StatusCodes.BadNodeIdUnknown;
                if (writeValue.AttributeId != Attributes.Value || node is not BaseVariableState variable) return StatusCodes.BadAttributeIdInvalid;
                if ((variable.AccessLevel & variable.UserAccessLevel & AccessLevels.CurrentWrite) == 0) return StatusCodes.BadNotWritable;

                var value = writeValue.Value?.Value;
                var type = DataTypeIds.GetSystemType(variable.DataType);
                // Any negative ValueRank demands a scalar here. The real server also accepts an
                // array when the rank is -2 (any) or -3 (scalar or one dimension).
                if (value != null && type != null && value.GetType() != (variable.ValueRank < 0 ? type : type.MakeArrayType())) return StatusCodes.BadTypeMismatch;

                var result = variable.OnSimpleWriteValue?.Invoke(DefaultSystemContext, variable, ref value);
                if (ServiceResult.IsBad(result)) return result.StatusCode;

                variable.Value = value;
                // The status and source timestamp are taken from the client as given. The real
                // server refuses a write that carries them with BadWriteNotSupported unless the
                // access level includes StatusWrite or TimestampWrite.
                variable.StatusCode = writeValue.Value?.StatusCode ?? StatusCodes.Good;
                variable.Timestamp = writeValue.Value == null || writeValue.Value.SourceTimestamp == DateTime.MinValue ? DateTime.UtcNow : writeValue.Value.SourceTimestamp;
                variable.ClearChangeMasks(DefaultSystemContext, false);
                return StatusCodes.Good;
            }
        }

        internal IList<object> Call(Session session, NodeId objectId, NodeId methodId, object[] inputArguments)
        {
            MethodState method;
            lock (Lock)
            {
                Check(session);
                if (FindNode(objectId) == null) throw new ServiceResultException(StatusCodes.BadNodeIdUnknown);
                method = FindNode(methodId) as MethodState;
                // UserExecutable is not checked here, while the real server refuses a call that
                // the user may not execute.
                if (method?.OnCallMethod == null || method.Parent?.NodeId != objectId || !method.Executable) throw new ServiceResultException(StatusCodes.BadMethodInvalid);
            }

            var inputs = inputArguments ?? Array.Empty<object>();
            // Only missing inputs are refused. Extra inputs and argument types are not checked,
            // whereas the real server answers BadTooManyArguments, or gives a bad status for each
            // input of the wrong type.
            if (inputs.Length < (method.InputArguments?.Value?.Length ?? 0)) throw new ServiceResultException(StatusCodes.BadArgumentsMissing);
            var outputs = new List<object>(new object[method.OutputArguments?.Value?.Length ?? 0]);
            var result = method.OnCallMethod(DefaultSystemContext, method, inputs, outputs);
            if (ServiceResult.IsBad(result)) throw new ServiceResultException(result);
            return outputs;
        }

        /// <summary>Sends the variable's value now and after each change; returns the action that stops it.</summary>
        internal Action Monitor(Session session, NodeId nodeId, Action<DataValue> publish)
        {
            lock (Lock)
            {
                Check(session);
                if (FindNode(nodeId) is not BaseVariableState variable) throw new ServiceResultException(StatusCodes.BadNodeIdUnknown);
                void Changed(BaseVariableState changed) => publish(ToDataValue(changed));
                variable.ValueChanged += Changed;
                session.SessionDiagnostics.CurrentMonitoredItemsCount++;
                // Each later change is sent at once, with no sampling interval, queue or deadband.
                // Real monitored items are sampled and then published in batches through a
                // subscription.
                publish(ToDataValue(variable));
                return () =>
                {
                    variable.ValueChanged -= Changed;
                    session.SessionDiagnostics.CurrentMonitoredItemsCount--;
                };
            }
        }
        #endregion
    }
}
