// Stand-in for the OPC UA .NET stack (OPC Foundation, not served): the stand-in's own wire between a client session and a
// server of any process (not the OPC UA binary protocol). Over TCP, each message is a 4-byte length and its body: a kind
// (request, response, notification), an id and values, each value a type code and its content.
using System.Collections;
using System.Collections.Concurrent;
using System.Net.Sockets;

namespace Opc.Ua
{
    /// <summary>
    /// Encodes values and messages, and carries requests, responses and notifications between a
    /// client and a server. Each value is written as a one-byte type code and then its content.
    /// Codes 0 and 1 mean null and array, and the other codes follow the order of registration in
    /// the static constructor, so both ends must register in the same order. Connection sends
    /// length-prefixed messages, with writes taken under a lock, and reads them in a loop until the
    /// stream fails. ClientChannel draws request and monitor ids from one counter and keeps each
    /// request in a pending table until its response arrives or it times out. Notifications go to
    /// the monitor with the matching id, and when the read loop ends, every pending request fails
    /// with BadNotConnected.
    /// </summary>
    internal enum Operation : byte { CreateSession, CloseSession, Browse, ReadNode, ReadValue, Write, Call, Monitor, StopMonitor, KeepAlive, FindServers, GetEndpoints }

    internal enum MessageKind : byte { Request, Response, Notification }

    internal static class Wire
    {
        private sealed record Codec(byte Code, Type Type, Action<BinaryWriter, object> Write, Func<BinaryReader, object> Read);

        private const byte NullCode = 0, ArrayCode = 1;
        private static readonly List<Codec> Codecs = new List<Codec>();

        static Wire()
        {
            Add<bool>((w, v) => w.Write(v), r => r.ReadBoolean());
            Add<sbyte>((w, v) => w.Write(v), r => r.ReadSByte());
            Add<byte>((w, v) => w.Write(v), r => r.ReadByte());
            Add<short>((w, v) => w.Write(v), r => r.ReadInt16());
            Add<ushort>((w, v) => w.Write(v), r => r.ReadUInt16());
            Add<int>((w, v) => w.Write(v), r => r.ReadInt32());
            Add<uint>((w, v) => w.Write(v), r => r.ReadUInt32());
            Add<long>((w, v) => w.Write(v), r => r.ReadInt64());
            Add<ulong>((w, v) => w.Write(v), r => r.ReadUInt64());
            Add<float>((w, v) => w.Write(v), r => r.ReadSingle());
            Add<double>((w, v) => w.Write(v), r => r.ReadDouble());
            Add<string>((w, v) => w.Write(v), r => r.ReadString());
            Add<DateTime>((w, v) => w.Write(v.ToBinary()), r => DateTime.FromBinary(r.ReadInt64()));
            Add<Guid>((w, v) => w.Write(v.ToByteArray()), r => new Guid(r.ReadBytes(16)));
            Add<byte[]>((w, v) => { w.Write(v.Length); w.Write(v); }, r => r.ReadBytes(r.ReadInt32()));
            Add<NodeId>((w, v) => w.Write(v.ToString()), r => NodeId.Parse(r.ReadString()));
            Add<ExpandedNodeId>((w, v) => w.Values(v.InnerNodeId, v.NamespaceUri), r => new ExpandedNodeId(r.Read<NodeId>(), r.Read<string>()));
            Add<QualifiedName>((w, v) => w.Values(v.Name, v.NamespaceIndex), r => new QualifiedName(r.Read<string>(), r.Read<ushort>()));
            Add<LocalizedText>((w, v) => w.Values(v.Locale, v.Text), r => new LocalizedText(r.Read<string>(), r.Read<string>()));
            Add<StatusCode>((w, v) => w.Write(v.Code), r => new StatusCode(r.ReadUInt32()));
            // Only the value, the status and the two timestamps are sent, so the source and server
            // picoseconds that the library's DataValue also carries are lost on this wire.
            Add<DataValue>((w, v) => w.Values(v.Value, v.StatusCode, v.SourceTimestamp, v.ServerTimestamp),
                r => new DataValue(new Variant(r.ReadValue()), r.Read<StatusCode>(), r.Read<DateTime>()) { ServerTimestamp = r.Read<DateTime>() });
            Add<WriteValue>((w, v) => w.Values(v.NodeId, v.AttributeId, v.Value), r => new WriteValue { NodeId = r.Read<NodeId>(), AttributeId = r.Read<uint>(), Value = r.Read<DataValue>() });
            // The library's Argument also has ArrayDimensions, which this codec does not send.
            Add<Argument>((w, v) => w.Values(v.Name, v.DataType, v.ValueRank, v.Description),
                r => new Argument { Name = r.Read<string>(), DataType = r.Read<NodeId>(), ValueRank = r.Read<int>(), Description = r.Read<LocalizedText>() });
            // Only the body is sent, so the TypeId that the library's ExtensionObject carries does
            // not cross the wire.
            Add<ExtensionObject>((w, v) => w.Values(v.Body), r => new ExtensionObject(r.ReadValue()));
            Add<ReferenceDescription>((w, v) => w.Values(v.ReferenceTypeId, v.IsForward, v.NodeId, v.BrowseName, v.DisplayName, (int)v.NodeClass, v.TypeDefinition),
                r => new ReferenceDescription
                {
                    ReferenceTypeId = r.Read<NodeId>(), IsForward = r.Read<bool>(), NodeId = r.Read<ExpandedNodeId>(), BrowseName = r.Read<QualifiedName>(),
                    DisplayName = r.Read<LocalizedText>(), NodeClass = (NodeClass)r.Read<int>(), TypeDefinition = r.Read<ExpandedNodeId>()
                });
            Add<Node>((w, v) => w.Node(v), r => r.Node(new Node()));
            Add<ObjectNode>((w, v) => w.Values(v.EventNotifier).Node(v), r => r.Node(new ObjectNode { EventNotifier = r.Read<byte>() }));
            Add<MethodNode>((w, v) => w.Values(v.Executable, v.UserExecutable).Node(v), r => r.Node(new MethodNode { Executable = r.Read<bool>(), UserExecutable = r.Read<bool>() }));
            Add<VariableNode>((w, v) => w.Values(v.DataType, v.ValueRank, v.ArrayDimensions?.ToArray(), v.AccessLevel, v.UserAccessLevel, v.MinimumSamplingInterval, v.Historizing).Node(v),
                r =>
                {
                    var node = new VariableNode { DataType = r.Read<NodeId>(), ValueRank = r.Read<int>() };
                    node.ArrayDimensions.AddRange(r.Read<uint[]>() ?? Array.Empty<uint>());
                    node.AccessLevel = r.Read<byte>();
                    node.UserAccessLevel = r.Read<byte>();
                    node.MinimumSamplingInterval = r.Read<double>();
                    node.Historizing = r.Read<bool>();
                    return r.Node(node);
                });
            // ProductUri, GatewayServerUri and DiscoveryProfileUri of the library's
            // ApplicationDescription are not sent.
            Add<ApplicationDescription>((w, v) => w.Values(v.ApplicationUri, v.ApplicationName, (int)v.ApplicationType, v.DiscoveryUrls?.ToArray()),
                r => new ApplicationDescription
                {
                    ApplicationUri = r.Read<string>(), ApplicationName = r.Read<LocalizedText>(), ApplicationType = (ApplicationType)r.Read<int>(),
                    DiscoveryUrls = new StringCollection(r.Read<string[]>() ?? Array.Empty<string>())
                });
            // The server certificate, user identity tokens, transport profile and security level
            // are not sent. The security mode travels only as a number, and no message is signed
            // or encrypted, whereas the library secures the channel according to that mode.
            Add<EndpointDescription>((w, v) => w.Values(v.EndpointUrl, v.Server, (int)v.SecurityMode, v.SecurityPolicyUri),
                r => new EndpointDescription(r.Read<string>()) { Server = r.Read<ApplicationDescription>(), SecurityMode = (MessageSecurityMode)r.Read<int>(), SecurityPolicyUri = r.Read<string>() });
        }

        private static void Add<T>(Action<BinaryWriter, T> write, Func<BinaryReader, T> read)
            => Codecs.Add(new Codec((byte)(Codecs.Count + 2), typeof(T), (w, v) => write(w, (T)v), r => read(r)));

        private static BinaryWriter Node(this BinaryWriter w, Node v)
            => w.Values(v.NodeId, (int)v.NodeClass, v.BrowseName, v.DisplayName, v.Description, v.WriteMask, v.UserWriteMask);

        private static T Node<T>(this BinaryReader r, T node) where T : Node
        {
            node.NodeId = r.Read<NodeId>();
            node.NodeClass = (NodeClass)r.Read<int>();
            node.BrowseName = r.Read<QualifiedName>();
            node.DisplayName = r.Read<LocalizedText>();
            node.Description = r.Read<LocalizedText>();
            node.WriteMask = r.Read<uint>();
            node.UserWriteMask = r.Read<uint>();
            return node;
        }

        private static BinaryWriter Values(this BinaryWriter w, params object[] values)
        {
            foreach (var value in values) w.WriteValue(value);
            return w;
        }

        /// <summary>A value of a type above, an array of them, or a list (read back as object[]).</summary>
        public static void WriteValue(this BinaryWriter w, object value)
        {
            if (value is Variant variant) value = variant.Value;
            if (value == null)
            {
                w.Write(NullCode);
            }
            else if (value is IList list and not byte[])
            {
                var elementType = value is Array array ? array.GetType().GetElementType() : typeof(object);
                w.Write(ArrayCode);
                w.Write(elementType == typeof(object) ? NullCode : CodecOf(elementType).Code);
                w.Write(list.Count);
                foreach (var item in list) w.WriteValue(item);
            }
            else
            {
                var codec = CodecOf(value.GetType());
                w.Write(codec.Code);
                codec.Write(w, value);
            }
        }

        private static Codec CodecOf(Type type)
            => Codecs.FirstOrDefault(c => c.Type == type) ?? throw new ServiceResultException(StatusCodes.BadEncodingError, $"{type} can't be sent");

        public static object ReadValue(this BinaryReader r)
        {
            var code = r.ReadByte();
            if (code == NullCode) return null;
            if (code != ArrayCode) return Codecs[code - 2].Read(r);
            var elementCode = r.ReadByte();
            var array = Array.CreateInstance(elementCode == NullCode ? typeof(object) : Codecs[elementCode - 2].Type, r.ReadInt32());
            for (var i = 0; i < array.Length; i++) array.SetValue(r.ReadValue(), i);
            return array;
        }

        public static T Read<T>(this BinaryReader r) => (T)r.ReadValue();
    }

    /// <summary>One TCP connection carrying messages both ways; the reader hands each message that arrives to its handler.</summary>
    internal sealed class Connection : IDisposable
    {
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly object _writeLock = new object();

        public Connection(TcpClient client) { _client = client; _stream = client.GetStream(); }

        public bool IsOpen { get; private set; } = true;

        public void Send(MessageKind kind, uint id, params object[] values)
        {
            var body = new MemoryStream();
            using (var writer = new BinaryWriter(body))
            {
                writer.Write((byte)kind);
                writer.Write(id);
                foreach (var value in values) writer.WriteValue(value);
            }
            var bytes = body.ToArray();
            try
            {
                lock (_writeLock)
                {
                    _stream.Write(BitConverter.GetBytes(bytes.Length));
                    _stream.Write(bytes);
                }
            }
            catch (Exception e) when (e is IOException or ObjectDisposedException)
            {
                Dispose();
                throw new ServiceResultException(StatusCodes.BadNotConnected, e.Message);
            }
        }

        /// <summary>Reads messages until the connection ends, then disposes it.</summary>
        public async Task ReadAsync(Action<MessageKind, uint, BinaryReader> handle)
        {
            try
            {
                var length = new byte[4];
                while (true)
                {
                    await _stream.ReadExactlyAsync(length);
                    var body = new byte[BitConverter.ToInt32(length)];
                    await _stream.ReadExactlyAsync(body);
                    using var reader = new BinaryReader(new MemoryStream(body));
                    handle((MessageKind)reader.ReadByte(), reader.ReadUInt32(), reader);
                }
            }
            catch (Exception)
            {
                // closed by either side
            }
            finally
            {
                Dispose();
            }
        }

        public void Dispose()
        {
            IsOpen = false;
            _client.Dispose();
        }
    }

    /// <summary>A client's connection to the server at an endpoint URL: requests wait for their response; notifications go to their monitor.</summary>
    internal sealed class ClientChannel : IDisposable
    {
        private readonly Connection _connection;
        private readonly int _timeout;
        private readonly ConcurrentDictionary<uint, TaskCompletionSource<object>> _pending = new ConcurrentDictionary<uint, TaskCompletionSource<object>>();
        private readonly ConcurrentDictionary<uint, Action<DataValue>> _monitors = new ConcurrentDictionary<uint, Action<DataValue>>();
        private int _lastId;

        private ClientChannel(Connection connection, int timeout)
        {
            _connection = connection;
            _timeout = timeout;
            _ = connection.ReadAsync(OnMessage).ContinueWith(_ =>
            {
                foreach (var id in _pending.Keys)
                    if (_pending.TryRemove(id, out var pending)) pending.TrySetException(new ServiceResultException(StatusCodes.BadNotConnected));
            }, TaskScheduler.Default);
        }

        public static ClientChannel Open(string url, int timeout = 120000)
        {
            var client = new TcpClient();
            try
            {
                var uri = new Uri(url);
                // this machine's name is reached on its loopback, where the servers listen
                var host = string.Equals(uri.Host, Environment.MachineName, StringComparison.OrdinalIgnoreCase) ? "127.0.0.1" : uri.Host;
                if (!client.ConnectAsync(host, uri.Port).Wait(5000)) throw new TimeoutException();
                return new ClientChannel(new Connection(client), timeout);
            }
            catch (Exception)
            {
                client.Dispose();
                throw new ServiceResultException(StatusCodes.BadNotConnected, $"No server answers at {url}");
            }
        }

        public bool IsOpen => _connection.IsOpen;

        public object Request(Operation operation, params object[] args)
        {
            var id = (uint)Interlocked.Increment(ref _lastId);
            var response = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            _pending[id] = response;
            try
            {
                if (!_connection.IsOpen) throw new ServiceResultException(StatusCodes.BadNotConnected);
                _connection.Send(MessageKind.Request, id, (byte)operation, args);
                if (!response.Task.Wait(_timeout)) throw new ServiceResultException(StatusCodes.BadTimeout);
                return response.Task.Result;
            }
            catch (AggregateException e)
            {
                throw e.InnerException!;
            }
            finally
            {
                _pending.TryRemove(id, out _);
            }
        }

        /// <summary>Asks the server to send the node's value now and after each change; returns the action that stops it.</summary>
        public Action Monitor(NodeId sessionId, NodeId nodeId, Action<DataValue> publish)
        {
            var id = (uint)Interlocked.Increment(ref _lastId);
            _monitors[id] = publish;
            try
            {
                Request(Operation.Monitor, sessionId, nodeId, id);
            }
            catch (ServiceResultException)
            {
                _monitors.TryRemove(id, out _);
                throw;
            }
            return () =>
            {
                if (!_monitors.TryRemove(id, out _)) return;
                try { Request(Operation.StopMonitor, id); }
                catch (ServiceResultException) { /* connection gone: the server stopped it */ }
            };
        }

        private void OnMessage(MessageKind kind, uint id, BinaryReader reader)
        {
            if (kind == MessageKind.Notification)
            {
                if (_monitors.TryGetValue(id, out var publish)) publish(reader.Read<DataValue>());
                return;
            }
            if (!_pending.TryGetValue(id, out var response)) return;
            var status = reader.Read<uint>();
            var text = reader.Read<string>();
            if (StatusCode.IsBad(status)) response.TrySetException(new ServiceResultException(status, text));
            else response.TrySetResult(reader.ReadValue());
        }

        public void Dispose() => _connection.Dispose();
    }
}
