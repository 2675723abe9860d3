// Stand-in for the OPC UA .NET stack (OPC Foundation, not served): the core types the project's code calls.
using System.Globalization;
using System.Reflection;

namespace Opc.Ua
{
    public enum IdType { Numeric, String, Guid, Opaque }

    public class NodeId : IEquatable<NodeId>
    {
        public static readonly NodeId Null = new NodeId(0u);

        public ushort NamespaceIndex { get; }
        public IdType IdType { get; }
        public object Identifier { get; }

        public NodeId(uint value, ushort namespaceIndex = 0) { Identifier = value; NamespaceIndex = namespaceIndex; IdType = IdType.Numeric; }
        public NodeId(string value, ushort namespaceIndex) { Identifier = value; NamespaceIndex = namespaceIndex; IdType = IdType.String; }
        public NodeId(Guid value, ushort namespaceIndex) { Identifier = value; NamespaceIndex = namespaceIndex; IdType = IdType.Guid; }
        public NodeId(NodeId value) : this(value.Identifier, value.IdType, value.NamespaceIndex) { }
        public NodeId(string text) : this(Parse(text)) { }
        private NodeId(object identifier, IdType idType, ushort namespaceIndex) { Identifier = identifier; IdType = idType; NamespaceIndex = namespaceIndex; }

        /// <summary>Text form "ns=2;s=Name", "i=85", "ns=3;g=...".</summary>
        public static NodeId Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return Null;
            ushort ns = 0;
            var rest = text;
            if (rest.StartsWith("ns=", StringComparison.Ordinal))
            {
                var semicolon = rest.IndexOf(';');
                if (semicolon < 0 || !ushort.TryParse(rest.Substring(3, semicolon - 3), out ns))
                    throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, $"Invalid NodeId: {text}");
                rest = rest.Substring(semicolon + 1);
            }
            if (rest.Length < 2 || rest[1] != '=') throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, $"Invalid NodeId: {text}");
            var value = rest.Substring(2);
            switch (rest[0])
            {
                case 'i' when uint.TryParse(value, out var number): return new NodeId(number, ns);
                case 's': return new NodeId(value, ns);
                case 'g' when Guid.TryParse(value, out var guid): return new NodeId(guid, ns);
                // Opaque "b=" text ends here with BadNodeIdInvalid, unlike the real stack, whose
                // NodeId.Parse reads "b=" as a base64 ByteString identifier.
                default: throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, $"Invalid NodeId: {text}");
            }
        }

        public static bool IsNull(NodeId nodeId) => nodeId is null || nodeId.Equals(Null);

        public static implicit operator NodeId(uint value) => new NodeId(value);
        public static implicit operator NodeId(string text) => text == null ? null : Parse(text);

        public bool Equals(NodeId other) => other is not null && NamespaceIndex == other.NamespaceIndex && IdType == other.IdType && Equals(Identifier, other.Identifier);
        public override bool Equals(object obj) => Equals(obj as NodeId);
        public override int GetHashCode() => HashCode.Combine(NamespaceIndex, Identifier);
        public static bool operator ==(NodeId a, NodeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(NodeId a, NodeId b) => !(a == b);

        public override string ToString()
        {
            var prefix = IdType switch { IdType.Numeric => "i=", IdType.String => "s=", IdType.Guid => "g=", _ => "b=" };
            return (NamespaceIndex > 0 ? $"ns={NamespaceIndex};" : "") + prefix + Identifier;
        }
    }

    public class ExpandedNodeId
    {
        public NodeId InnerNodeId { get; }
        public string NamespaceUri { get; }
        public object Identifier => InnerNodeId?.Identifier;
        public ushort NamespaceIndex => InnerNodeId?.NamespaceIndex ?? 0;

        public ExpandedNodeId(NodeId nodeId, string namespaceUri = null) { InnerNodeId = nodeId; NamespaceUri = namespaceUri; }

        /// <summary>Text form as NodeId, or "nsu=uri;s=Name".</summary>
        public static ExpandedNodeId Parse(string text)
        {
            // This stub has no ServerIndex, unlike the real ExpandedNodeId, so a "svr=" prefix is
            // not understood. For example, "svr=1;i=85" does not start with "nsu=", so it goes to
            // NodeId.Parse, whose second character check fails ('v' is not '='), and it throws
            // BadNodeIdInvalid.
            if (text == null || !text.StartsWith("nsu=", StringComparison.Ordinal)) return new ExpandedNodeId(NodeId.Parse(text));
            var semicolon = text.IndexOf(';');
            if (semicolon < 0) throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, $"Invalid ExpandedNodeId: {text}");
            return new ExpandedNodeId(NodeId.Parse(text.Substring(semicolon + 1)), text.Substring(4, semicolon - 4));
        }

        /// <summary>Null when the namespace URI is not in the table.</summary>
        public static NodeId ToNodeId(ExpandedNodeId nodeId, NamespaceTable namespaceTable)
        {
            if (nodeId is null) return null;
            if (nodeId.NamespaceUri == null) return nodeId.InnerNodeId;
            var index = namespaceTable?.GetIndex(nodeId.NamespaceUri) ?? -1;
            if (index < 0) return null;
            var inner = nodeId.InnerNodeId;
            return inner.IdType switch
            {
                IdType.Numeric => new NodeId((uint)inner.Identifier, (ushort)index),
                IdType.Guid => new NodeId((Guid)inner.Identifier, (ushort)index),
                _ => new NodeId((string)inner.Identifier, (ushort)index)
            };
        }

        public static implicit operator ExpandedNodeId(NodeId nodeId) => nodeId == null ? null : new ExpandedNodeId(nodeId);
        public static implicit operator ExpandedNodeId(string text) => text == null ? null : Parse(text);
        public static explicit operator NodeId(ExpandedNodeId nodeId) => nodeId?.InnerNodeId;

        public override bool Equals(object obj) => obj is ExpandedNodeId other && other.NamespaceUri == NamespaceUri && other.InnerNodeId == InnerNodeId;
        public override int GetHashCode() => InnerNodeId?.GetHashCode() ?? 0;

        public override string ToString()
        {
            if (NamespaceUri == null) return InnerNodeId?.ToString();
            var text = InnerNodeId.ToString();
            return $"nsu={NamespaceUri};" + (text.StartsWith("ns=") ? text.Substring(text.IndexOf(';') + 1) : text);
        }
    }

    public class QualifiedName
    {
        public string Name { get; }
        public ushort NamespaceIndex { get; }
        public QualifiedName(string name, ushort namespaceIndex = 0) { Name = name; NamespaceIndex = namespaceIndex; }
        public static implicit operator QualifiedName(string name) => name == null ? null : new QualifiedName(name);
        public override string ToString() => NamespaceIndex > 0 ? $"{NamespaceIndex}:{Name}" : Name;
    }

    public class LocalizedText
    {
        public string Locale { get; }
        public string Text { get; }
        public LocalizedText(string text) : this(null, text) { }
        public LocalizedText(string locale, string text) { Locale = locale; Text = text; }
        public static implicit operator LocalizedText(string text) => text == null ? null : new LocalizedText(text);
        public override string ToString() => Text;
    }

    public class NamespaceTable
    {
        private readonly List<string> _uris = new List<string>();
        /// <summary>
        /// The parameterless table starts empty here. The real stack's parameterless constructor
        /// puts the OPC UA namespace at index 0, so indexes from GetIndexOrAppend on such a table
        /// are one lower than they would be in the real stack.
        /// </summary>
        public NamespaceTable() { }
        public NamespaceTable(IEnumerable<string> uris) { _uris.AddRange(uris); }
        public int Count { get { lock (_uris) return _uris.Count; } }
        public int GetIndex(string uri) { lock (_uris) return _uris.IndexOf(uri); }
        public string GetString(uint index) { lock (_uris) return index < _uris.Count ? _uris[(int)index] : null; }
        public ushort GetIndexOrAppend(string uri)
        {
            lock (_uris)
            {
                var index = _uris.IndexOf(uri);
                if (index < 0) { _uris.Add(uri); index = _uris.Count - 1; }
                return (ushort)index;
            }
        }
        public string[] ToArray() { lock (_uris) return _uris.ToArray(); }
    }

    public struct StatusCode
    {
        public uint Code { get; }
        public StatusCode(uint code) { Code = code; }
        public static bool IsGood(StatusCode code) => (code.Code & 0xC0000000) == 0;
        public static bool IsBad(StatusCode code) => (code.Code & 0x80000000) != 0;
        public static implicit operator StatusCode(uint code) => new StatusCode(code);
        public static explicit operator uint(StatusCode code) => code.Code;
        public static bool operator ==(StatusCode a, StatusCode b) => a.Code == b.Code;
        public static bool operator !=(StatusCode a, StatusCode b) => a.Code != b.Code;
        public override bool Equals(object obj) => obj is StatusCode other && other.Code == Code;
        public override int GetHashCode() => (int)Code;
        /// <summary>The symbolic name, e.g. "Good" or "BadNodeIdUnknown".</summary>
        public override string ToString() => StatusCodes.GetName(Code);
    }

    public static class StatusCodes
    {
        public const uint Good = 0;
        public const uint Bad = 0x80000000;
        public const uint BadUnexpectedError = 0x80010000;
        public const uint BadEncodingError = 0x80060000;
        public const uint BadTimeout = 0x800A0000;
        public const uint BadNotSupported = 0x803D0000;
        public const uint BadServerNotConnected = 0x800D0000;
        public const uint BadSessionIdInvalid = 0x80250000;
        public const uint BadSessionClosed = 0x80260000;
        public const uint BadNodeIdInvalid = 0x80330000;
        public const uint BadNodeIdUnknown = 0x80340000;
        public const uint BadAttributeIdInvalid = 0x80350000;
        public const uint BadNotWritable = 0x803B0000;
        public const uint BadContinuationPointInvalid = 0x804A0000;
        public const uint BadTypeMismatch = 0x80740000;
        public const uint BadMethodInvalid = 0x80750000;
        public const uint BadArgumentsMissing = 0x80760000;
        public const uint BadNotConnected = 0x808A0000;
        public const uint BadConfigurationError = 0x80890000;

        public static string GetName(uint code)
            => typeof(StatusCodes).GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => (uint)f.GetValue(null) == code)?.Name
               ?? $"0x{code.ToString("X8", CultureInfo.InvariantCulture)}";
    }

    public class ServiceResult
    {
        public static readonly ServiceResult Good = new ServiceResult(StatusCodes.Good);
        public StatusCode StatusCode { get; }
        public string LocalizedText { get; }
        public ServiceResult(StatusCode code, string text = null) { StatusCode = code; LocalizedText = text; }
        public static bool IsGood(ServiceResult result) => result == null || StatusCode.IsGood(result.StatusCode);
        public static bool IsBad(ServiceResult result) => result != null && StatusCode.IsBad(result.StatusCode);
        public static implicit operator ServiceResult(uint code) => new ServiceResult(code);
        public static implicit operator ServiceResult(StatusCode code) => new ServiceResult(code);
        public override string ToString() => LocalizedText == null ? StatusCode.ToString() : $"{StatusCode} '{LocalizedText}'";
    }

    public class ServiceResultException : Exception
    {
        public StatusCode StatusCode { get; }
        public ServiceResultException(uint statusCode, string message = null) : base(message ?? StatusCodes.GetName(statusCode)) { StatusCode = statusCode; }
        public ServiceResultException(ServiceResult result) : this(result.StatusCode.Code, result.ToString()) { }
    }

    public struct Variant
    {
        public object Value { get; }
        public Variant(object value) { Value = value; }
        public override string ToString() => Value?.ToString();
    }

    public class DataValue
    {
        public Variant WrappedValue { get; set; }
        public object Value { get => WrappedValue.Value; set => WrappedValue = new Variant(value); }
        public StatusCode StatusCode { get; set; }
        public DateTime SourceTimestamp { get; set; }
        public DateTime ServerTimestamp { get; set; }
        public DataValue() { }
        public DataValue(Variant value) { WrappedValue = value; }
        public DataValue(Variant value, StatusCode statusCode, DateTime sourceTimestamp) : this(value) { StatusCode = statusCode; SourceTimestamp = sourceTimestamp; }
    }

    [Flags]
    public enum NodeClass { Unspecified = 0, Object = 1, Variable = 2, Method = 4, ObjectType = 8, VariableType = 16, ReferenceType = 32, DataType = 64, View = 128 }
    public enum BrowseDirection { Forward = 0, Inverse = 1, Both = 2 }
    public enum BuiltInType { Null = 0, Boolean, SByte, Byte, Int16, UInt16, Int32, UInt32, Int64, UInt64, Float, Double, String, DateTime, Guid, ByteString, XmlElement, NodeId, ExpandedNodeId, StatusCode, QualifiedName, LocalizedText, ExtensionObject, DataValue, Variant, DiagnosticInfo }
    [Flags]
    public enum AccessLevelType : byte { None = 0, CurrentRead = 1, CurrentWrite = 2, HistoryRead = 4, HistoryWrite = 8, SemanticChange = 16, StatusWrite = 32, TimestampWrite = 64 }
    public static class AccessLevels { public const byte None = 0, CurrentRead = 1, CurrentWrite = 2, CurrentReadOrWrite = 3; }
    public enum MessageSecurityMode { Invalid = 0, None = 1, Sign = 2, SignAndEncrypt = 3 }
    public enum MonitoringMode { Disabled = 0, Sampling = 1, Reporting = 2 }
    public enum ServerState { Running = 0, Failed, NoConfiguration, Suspended, Shutdown, Test, CommunicationFault, Unknown }
    public enum ApplicationType { Server = 0, Client = 1, ClientAndServer = 2, DiscoveryServer = 3 }
    public enum UserTokenType { Anonymous = 0, UserName = 1, Certificate = 2, IssuedToken = 3 }

    public static class Attributes { public const uint DisplayName = 4, Value = 13; }
    public static class SecurityPolicies { public const string None = "http://opcfoundation.org/UA/SecurityPolicy#None"; }
    public static class Namespaces { public const string OpcUa = "http://opcfoundation.org/UA/"; }

    public static class ObjectIds
    {
        public static readonly NodeId RootFolder = 84u, ObjectsFolder = 85u, TypesFolder = 86u, ViewsFolder = 87u;
    }

    public static class ObjectTypeIds { public static readonly NodeId BaseObjectType = 58u, FolderType = 61u; }
    public static class VariableTypeIds { public static readonly NodeId BaseDataVariableType = 63u, PropertyType = 68u; }

    public static class ReferenceTypeIds
    {
        public static readonly NodeId References = 31u, NonHierarchicalReferences = 32u, HierarchicalReferences = 33u, HasChild = 34u, Organizes = 35u,
            HasTypeDefinition = 40u, Aggregates = 44u, HasSubtype = 45u, HasProperty = 46u, HasComponent = 47u;

        private static readonly Dictionary<NodeId, NodeId> SuperTypes = new Dictionary<NodeId, NodeId>
        {
            [NonHierarchicalReferences] = References, [HierarchicalReferences] = References, [HasChild] = HierarchicalReferences,
            [Organizes] = HierarchicalReferences, [HasTypeDefinition] = NonHierarchicalReferences, [Aggregates] = HasChild,
            [HasSubtype] = HasChild, [HasProperty] = Aggregates, [HasComponent] = Aggregates
        };

        internal static bool IsTypeOf(NodeId referenceTypeId, NodeId wanted, bool includeSubtypes)
        {
            if (NodeId.IsNull(wanted)) return true;
            for (var type = referenceTypeId; type != null; type = includeSubtypes && SuperTypes.TryGetValue(type, out var super) ? super : null)
                if (type == wanted) return true;
            return false;
        }
    }

    public static class DataTypeIds
    {
        public static readonly NodeId Boolean = 1u, SByte = 2u, Byte = 3u, Int16 = 4u, UInt16 = 5u, Int32 = 6u, UInt32 = 7u, Int64 = 8u, UInt64 = 9u,
            Float = 10u, Double = 11u, String = 12u, DateTime = 13u, BaseDataType = 24u, Argument = 296u;

        private static readonly Type[] Types = { null, typeof(bool), typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(string), typeof(DateTime) };

        /// <summary>The .NET type of a built-in data type, null for any other (no check).</summary>
        internal static Type GetSystemType(NodeId dataType)
            => dataType != null && dataType.NamespaceIndex == 0 && dataType.Identifier is uint id && id < Types.Length ? Types[id] : null;
    }

    public class StringCollection : List<string> { public StringCollection() { } public StringCollection(IEnumerable<string> items) : base(items) { } }
    public class UInt32Collection : List<uint> { }
    public class StatusCodeCollection : List<StatusCode> { }
    public class DiagnosticInfo { }
    public class DiagnosticInfoCollection : List<DiagnosticInfo> { }
    public class RequestHeader { }
    public class ResponseHeader { }
    public class ViewDescription { }

    public class ReferenceDescription
    {
        public NodeId ReferenceTypeId { get; set; }
        public bool IsForward { get; set; }
        public ExpandedNodeId NodeId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public NodeClass NodeClass { get; set; }
        public ExpandedNodeId TypeDefinition { get; set; }
        public override string ToString() => DisplayName?.Text ?? BrowseName?.Name;
    }

    public class ReferenceDescriptionCollection : List<ReferenceDescription> { }

    public class WriteValue
    {
        public NodeId NodeId { get; set; }
        public uint AttributeId { get; set; }
        public DataValue Value { get; set; }
    }

    public class WriteValueCollection : List<WriteValue> { }

    public class Argument
    {
        public string Name { get; set; }
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; } = -1;
        public UInt32Collection ArrayDimensions { get; set; } = new UInt32Collection();
        public LocalizedText Description { get; set; }
        public object Value { get; set; }
        public Argument() { }
        public Argument(string name, NodeId dataType, int valueRank, string description) { Name = name; DataType = dataType; ValueRank = valueRank; Description = description; }
    }

    public class ExtensionObject
    {
        public object Body { get; }
        public ExtensionObject(object body) { Body = body; }
        public override string ToString() => Body?.ToString();
    }

    /// <summary>Attributes of one node as a client reads them.</summary>
    public class Node
    {
        public NodeId NodeId { get; set; }
        public NodeClass NodeClass { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public LocalizedText Description { get; set; }
        public uint WriteMask { get; set; }
        public uint UserWriteMask { get; set; }
        public override string ToString() => DisplayName?.Text;
    }

    public class ObjectNode : Node { public byte EventNotifier { get; set; } }
    public class MethodNode : Node { public bool Executable { get; set; } public bool UserExecutable { get; set; } }

    public class VariableNode : Node
    {
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; }
        public UInt32Collection ArrayDimensions { get; set; } = new UInt32Collection();
        public byte AccessLevel { get; set; }
        public byte UserAccessLevel { get; set; }
        public double MinimumSamplingInterval { get; set; }
        public bool Historizing { get; set; }
    }
}
