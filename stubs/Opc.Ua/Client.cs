// Stand-in for the OPC UA .NET stack (OPC Foundation, not served): the client side. A session reaches the server that
// listens at its endpoint URL (this or another process) over TCP (Wire.cs); notifications are delivered on a thread-pool thread.

namespace Opc.Ua
{
    public class SessionClient : IDisposable
    {
        public virtual bool Connected => false;
        public virtual void Dispose() { }
    }
}

namespace Opc.Ua.Client
{
    public interface ISession
    {
        NodeId SessionId { get; }
        bool Connected { get; }
    }

    public delegate void KeepAliveEventHandler(ISession session, KeepAliveEventArgs e);

    public class KeepAliveEventArgs : EventArgs
    {
        public KeepAliveEventArgs(ServiceResult status, ServerState currentState, DateTime currentTime) { Status = status; CurrentState = currentState; CurrentTime = currentTime; }
        public ServiceResult Status { get; }
        public ServerState CurrentState { get; }
        public DateTime CurrentTime { get; }
    }

    public class Session : SessionClient, ISession
    {
        private readonly ClientChannel _channel;
        private readonly NodeId _sessionId;
        private readonly ApplicationConfiguration _configuration;
        private readonly List<Subscription> _subscriptions = new List<Subscription>();
        private readonly Timer _keepAliveTimer;
        private uint _lastSubscriptionId;
        private bool _closed;

        private Session(ApplicationConfiguration configuration, ConfiguredEndpoint endpoint, string sessionName, IUserIdentity identity, bool updateBeforeConnect)
        {
            _configuration = configuration;
            ConfiguredEndpoint = endpoint;
            SessionName = sessionName;
            Identity = identity ?? new UserIdentity();
            _channel = ClientChannel.Open(endpoint.EndpointUrl.ToString(), endpoint.Configuration.OperationTimeout);
            try
            {
                var created = (object[])_channel.Request(Operation.CreateSession, sessionName, Identity.DisplayName, (int)Identity.TokenType,
                    configuration?.ApplicationName, configuration?.ApplicationUri, endpoint.Description.EndpointUrl);
                _sessionId = (NodeId)created[0];
                Endpoint = updateBeforeConnect ? new EndpointDescription(endpoint.Description.EndpointUrl) { Server = (ApplicationDescription)created[1] } : endpoint.Description;
                NamespaceUris = new NamespaceTable((string[])created[2]);
            }
            catch (Exception)
            {
                _channel.Dispose();
                throw;
            }
            _keepAliveTimer = new Timer(_ => OnKeepAlive(), null, KeepAliveInterval, KeepAliveInterval);
        }

        /// <summary>
        /// sessionTimeout and preferredLocales are ignored and the session is built before the task
        /// is returned; the SDK's Create sends both to the server when it opens the session.
        /// </summary>
        public static Task<Session> Create(ApplicationConfiguration configuration, ConfiguredEndpoint endpoint, bool updateBeforeConnect, string sessionName, uint sessionTimeout, IUserIdentity identity, IList<string> preferredLocales)
            => Task.FromResult(new Session(configuration, endpoint, sessionName, identity, updateBeforeConnect));

        /// <summary>A new session to the same endpoint with the same settings (after a lost connection).</summary>
        public static Session Recreate(Session template)
            => new Session(template._configuration, template.ConfiguredEndpoint, template.SessionName, template.Identity, false) { Endpoint = template.Endpoint };

        public ConfiguredEndpoint ConfiguredEndpoint { get; }
        public EndpointDescription Endpoint { get; private set; }
        public string SessionName { get; }
        public IUserIdentity Identity { get; }
        public NamespaceTable NamespaceUris { get; }
        public NodeId SessionId => _sessionId;
        /// <summary>
        /// Read-only and fixed at 5000 ms here, while the SDK's Session lets callers set the
        /// keep-alive interval.
        /// </summary>
        public int KeepAliveInterval { get; } = 5000;
        public override bool Connected => !_closed && _channel.IsOpen;
        public Subscription DefaultSubscription { get; } = new Subscription { PublishingInterval = 1000, PublishingEnabled = true };
        public IEnumerable<Subscription> Subscriptions { get { lock (_subscriptions) return _subscriptions.ToList(); } }
        public int SubscriptionCount { get { lock (_subscriptions) return _subscriptions.Count; } }

        public event KeepAliveEventHandler KeepAlive;
        public event EventHandler SessionClosing;

        private void OnKeepAlive()
        {
            if (_closed) return;
            bool running;
            try
            {
                _channel.Request(Operation.KeepAlive, _sessionId);
                running = !_closed;
            }
            catch (ServiceResultException)
            {
                running = false;
            }
            KeepAlive?.Invoke(this, new KeepAliveEventArgs(running ? ServiceResult.Good : new ServiceResult(StatusCodes.BadNotConnected), running ? ServerState.Running : ServerState.Unknown, DateTime.UtcNow));
        }

        public StatusCode Close() => Close(10000);

        /// <summary>
        /// timeout is ignored and Good is returned even when the close request fails, while the SDK
        /// uses the timeout for the CloseSession request.
        /// </summary>
        public StatusCode Close(int timeout)
        {
            if (_closed) return StatusCodes.Good;
            SessionClosing?.Invoke(this, EventArgs.Empty);
            foreach (var subscription in Subscriptions) subscription.Delete(true);
            _closed = true;
            _keepAliveTimer.Dispose();
            try { _channel.Request(Operation.CloseSession, _sessionId); }
            catch (ServiceResultException) { /* the server or the connection is gone */ }
            _channel.Dispose();
            return StatusCodes.Good;
        }

        public override void Dispose() => Close();

        public bool AddSubscription(Subscription subscription)
        {
            lock (_subscriptions)
            {
                if (_subscriptions.Contains(subscription)) return false;
                subscription.Session = this;
                _subscriptions.Add(subscription);
                return true;
            }
        }

        public bool RemoveSubscription(Subscription subscription)
        {
            subscription.Delete(true);
            lock (_subscriptions) return _subscriptions.Remove(subscription);
        }

        internal uint NextSubscriptionId() => Interlocked.Increment(ref _lastSubscriptionId);
        internal Action Monitor(NodeId nodeId, Action<DataValue> publish) => _channel.Monitor(_sessionId, nodeId, publish);

        private void Check()
        {
            if (_closed) throw new ServiceResultException(StatusCodes.BadSessionClosed);
        }

        /// <summary>
        /// view, maxResultsToReturn and requestHeader are ignored, so every reference comes back in
        /// one list with no continuation point; a real server may stop at maxResultsToReturn and
        /// return a continuation point for BrowseNext.
        /// </summary>
        public ResponseHeader Browse(RequestHeader requestHeader, ViewDescription view, NodeId nodeToBrowse, uint maxResultsToReturn, BrowseDirection browseDirection,
            NodeId referenceTypeId, bool includeSubtypes, uint nodeClassMask, out byte[] continuationPoint, out ReferenceDescriptionCollection references)
        {
            Check();
            references = new ReferenceDescriptionCollection();
            references.AddRange(((Array)_channel.Request(Operation.Browse, _sessionId, nodeToBrowse, (int)browseDirection, referenceTypeId, includeSubtypes, nodeClassMask)).Cast<ReferenceDescription>());
            continuationPoint = null;
            return new ResponseHeader();
        }

        /// <summary>Browse never hands out continuation points here.</summary>
        public ResponseHeader BrowseNext(RequestHeader requestHeader, bool releaseContinuationPoint, byte[] continuationPoint, out byte[] revisedContinuationPoint, out ReferenceDescriptionCollection references)
            => throw new ServiceResultException(StatusCodes.BadContinuationPointInvalid);

        public Node ReadNode(NodeId nodeId)
        {
            Check();
            return (Node)_channel.Request(Operation.ReadNode, _sessionId, nodeId);
        }

        public DataValue ReadValue(NodeId nodeId)
        {
            Check();
            var value = (DataValue)_channel.Request(Operation.ReadValue, _sessionId, nodeId);
            if (StatusCode.IsBad(value.StatusCode)) throw new ServiceResultException(value.StatusCode.Code);
            return value;
        }

        public void ReadValues(IList<NodeId> variableIds, IList<Type> expectedTypes, out List<object> values, out List<ServiceResult> errors)
        {
            Check();
            values = new List<object>();
            errors = new List<ServiceResult>();
            foreach (var nodeId in variableIds)
            {
                var value = (DataValue)_channel.Request(Operation.ReadValue, _sessionId, nodeId);
                values.Add(StatusCode.IsBad(value.StatusCode) ? null : value.Value);
                errors.Add(new ServiceResult(value.StatusCode));
            }
        }

        public void ReadDisplayName(IList<NodeId> nodeIds, out IList<string> displayNames, out IList<ServiceResult> errors)
        {
            Check();
            displayNames = new List<string>();
            errors = new List<ServiceResult>();
            foreach (var nodeId in nodeIds)
            {
                try
                {
                    displayNames.Add(((Node)_channel.Request(Operation.ReadNode, _sessionId, nodeId)).DisplayName?.Text);
                    errors.Add(ServiceResult.Good);
                }
                catch (ServiceResultException e)
                {
                    displayNames.Add(null);
                    errors.Add(new ServiceResult(e.StatusCode));
                }
            }
        }

        public ResponseHeader Write(RequestHeader requestHeader, WriteValueCollection nodesToWrite, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            Check();
            results = new StatusCodeCollection();
            results.AddRange(((Array)_channel.Request(Operation.Write, _sessionId, nodesToWrite.ToArray())).Cast<StatusCode>());
            diagnosticInfos = new DiagnosticInfoCollection();
            return new ResponseHeader();
        }

        public IList<object> Call(NodeId objectId, NodeId methodId, params object[] args)
        {
            Check();
            return ((Array)_channel.Request(Operation.Call, _sessionId, objectId, methodId, args)).Cast<object>().ToList();
        }
    }

    [Flags]
    public enum SubscriptionChangeMask { None = 0, Created = 1, Deleted = 2, Modified = 4, ItemsAdded = 8, ItemsRemoved = 16 }

    public class SubscriptionStateChangedEventArgs : EventArgs
    {
        public SubscriptionStateChangedEventArgs(SubscriptionChangeMask status) { Status = status; }
        public SubscriptionChangeMask Status { get; }
    }

    public delegate void SubscriptionStateChangedEventHandler(Subscription subscription, SubscriptionStateChangedEventArgs e);

    public class Subscription
    {
        private readonly List<MonitoredItem> _items = new List<MonitoredItem>();
        private readonly List<MonitoredItem> _removed = new List<MonitoredItem>();
        private Task _delivery = Task.CompletedTask;

        public Subscription() { }

        public Subscription(Subscription template)
        {
            if (template == null) return;
            DisplayName = template.DisplayName;
            PublishingInterval = template.PublishingInterval;
            PublishingEnabled = template.PublishingEnabled;
        }

        public string DisplayName { get; set; }
        /// <summary>
        /// PublishingInterval and PublishingEnabled are only stored, and each value change is
        /// delivered as it arrives, even with publishing disabled; in the SDK the server batches
        /// notifications per publishing interval and sends none while publishing is disabled.
        /// </summary>
        public int PublishingInterval { get; set; }
        public bool PublishingEnabled { get; set; }
        public uint Id { get; private set; }
        public bool Created => Id != 0;
        public Session Session { get; internal set; }
        public IEnumerable<MonitoredItem> MonitoredItems { get { lock (_items) return _items.ToList(); } }
        public uint MonitoredItemCount { get { lock (_items) return (uint)_items.Count; } }

        public event SubscriptionStateChangedEventHandler StateChanged;

        /// <summary>
        /// Only assigns a local id, so nothing is sent to the server and items already added stay
        /// uncreated until ApplyChanges; the SDK's Create sends CreateSubscription and creates
        /// those items.
        /// </summary>
        public void Create()
        {
            if (Session == null) throw new ServiceResultException(StatusCodes.BadSessionIdInvalid, "Subscription is not added to a session");
            Id = Session.NextSubscriptionId();
            StateChanged?.Invoke(this, new SubscriptionStateChangedEventArgs(SubscriptionChangeMask.Created));
        }

        /// <summary>
        /// Only detaches the items and clears the id; unlike the SDK's Delete, no
        /// DeleteSubscriptions request goes to the server.
        /// </summary>
        public void Delete(bool silent)
        {
            try
            {
                foreach (var item in MonitoredItems) item.Detach();
                Id = 0;
                StateChanged?.Invoke(this, new SubscriptionStateChangedEventArgs(SubscriptionChangeMask.Deleted));
            }
            catch (Exception) when (silent)
            {
            }
        }

        public void AddItem(MonitoredItem monitoredItem)
        {
            monitoredItem.Subscription = this;
            lock (_items) _items.Add(monitoredItem);
        }

        public void RemoveItem(MonitoredItem monitoredItem)
        {
            lock (_items) if (_items.Remove(monitoredItem)) _removed.Add(monitoredItem);
        }

        /// <summary>Creates the added items on the server and deletes the removed ones.</summary>
        public void ApplyChanges()
        {
            if (!Created) throw new ServiceResultException(StatusCodes.BadSessionIdInvalid, "Subscription is not created");
            List<MonitoredItem> removed;
            lock (_items) { removed = _removed.ToList(); _removed.Clear(); }
            foreach (var item in removed) item.Detach();
            foreach (var item in MonitoredItems.Where(i => !i.Created)) item.Attach(Session, Deliver);
            StateChanged?.Invoke(this, new SubscriptionStateChangedEventArgs(SubscriptionChangeMask.Modified));
        }

        private void Deliver(Action notify)
        {
            lock (_items) _delivery = _delivery.ContinueWith(_ => notify(), TaskScheduler.Default);
        }
    }

    public class MonitoredItemNotification
    {
        /// <summary>
        /// Never set by this stub, so it stays 0; in the SDK it carries the item's client handle
        /// from the server.
        /// </summary>
        public uint ClientHandle { get; set; }
        public DataValue Value { get; set; }
    }

    public class MonitoredItemNotificationEventArgs : EventArgs
    {
        public MonitoredItemNotificationEventArgs(object notificationValue) { NotificationValue = notificationValue; }
        public object NotificationValue { get; }
    }

    public delegate void MonitoredItemNotificationEventHandler(MonitoredItem monitoredItem, MonitoredItemNotificationEventArgs e);

    public class MonitoredItem
    {
        private Action _detach;

        public string DisplayName { get; set; }
        public NodeId StartNodeId { get; set; }
        public uint AttributeId { get; set; } = Attributes.Value;
        public MonitoringMode MonitoringMode { get; set; } = MonitoringMode.Reporting;
        public int SamplingInterval { get; set; } = -1;
        public uint QueueSize { get; set; }
        public bool DiscardOldest { get; set; } = true;
        public Subscription Subscription { get; internal set; }
        public bool Created => _detach != null;
        public ServiceResult Status { get; private set; }

        public event MonitoredItemNotificationEventHandler Notification;

        /// <summary>
        /// Only StartNodeId and MonitoringMode take effect here, and AttributeId, SamplingInterval,
        /// QueueSize and DiscardOldest are never sent; the SDK passes them to the server when it
        /// creates the item.
        /// </summary>
        internal void Attach(Session session, Action<Action> deliver)
        {
            try
            {
                _detach = session.Monitor(StartNodeId, value =>
                {
                    if (MonitoringMode == MonitoringMode.Reporting)
                        deliver(() => Notification?.Invoke(this, new MonitoredItemNotificationEventArgs(new MonitoredItemNotification { Value = value })));
                });
                Status = ServiceResult.Good;
            }
            catch (ServiceResultException e)
            {
                Status = new ServiceResult(e.StatusCode);
            }
        }

        internal void Detach()
        {
            _detach?.Invoke();
            _detach = null;
        }
    }
}
