// Stand-in for the OPC UA .NET stack (OPC Foundation, not served): the nodes a server's node manager puts in its address space.
namespace Opc.Ua
{
    public interface ISystemContext
    {
        NamespaceTable NamespaceUris { get; }
    }

    public class SystemContext : ISystemContext
    {
        public NamespaceTable NamespaceUris { get; set; }
    }

    public interface IReference
    {
        NodeId ReferenceTypeId { get; }
        bool IsInverse { get; }
        ExpandedNodeId TargetId { get; }
    }

    public class NodeStateReference : IReference
    {
        public NodeId ReferenceTypeId { get; }
        public bool IsInverse { get; }
        public ExpandedNodeId TargetId { get; }
        public NodeStateReference(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId) { ReferenceTypeId = referenceTypeId; IsInverse = isInverse; TargetId = targetId; }
    }

    public delegate ServiceResult NodeValueSimpleEventHandler(ISystemContext context, NodeState node, ref object value);
    public delegate ServiceResult GenericMethodCalledEventHandler(ISystemContext context, MethodState method, IList<object> inputArguments, IList<object> outputArguments);

    public abstract class NodeState
    {
        private readonly List<BaseInstanceState> _children = new List<BaseInstanceState>();
        private readonly List<IReference> _references = new List<IReference>();

        protected NodeState(NodeClass nodeClass) { NodeClass = nodeClass; }

        public NodeId NodeId { get; set; }
        public NodeClass NodeClass { get; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public LocalizedText Description { get; set; }
        public uint WriteMask { get; set; }
        public uint UserWriteMask { get; set; }
        public object Handle { get; set; }

        public void AddChild(BaseInstanceState child)
        {
            child.Parent = this;
            lock (_children) if (!_children.Contains(child)) _children.Add(child);
        }

        public void AddReference(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            lock (_references) _references.Add(new NodeStateReference(referenceTypeId, isInverse, targetId));
        }

        public virtual void GetChildren(ISystemContext context, IList<BaseInstanceState> children)
        {
            lock (_children) foreach (var child in _children) children.Add(child);
        }

        /// <summary>Reports the changes made to this node (a variable's value) to the monitored items.</summary>
        public void ClearChangeMasks(ISystemContext context, bool includeChildren)
        {
            // The change is always reported here, whether or not anything was set since the last
            // call. The real stack raises its state-changed notification only when the node's
            // change masks show a change, and then resets them.
            OnChangesCleared();
            if (!includeChildren) return;
            var children = new List<BaseInstanceState>();
            GetChildren(context, children);
            foreach (var child in children) child.ClearChangeMasks(context, true);
        }

        private protected virtual void OnChangesCleared() { }

        /// <summary>Children (forward), the parent (inverse) and the references added.</summary>
        internal IEnumerable<(NodeId ReferenceTypeId, bool IsInverse, NodeId TargetId)> GetReferences()
        {
            var children = new List<BaseInstanceState>();
            GetChildren(null, children);
            foreach (var child in children) yield return (child.ReferenceTypeId, false, child.NodeId);
            if (this is BaseInstanceState { Parent: not null } instance) yield return (instance.ReferenceTypeId, true, instance.Parent.NodeId);
            IReference[] references;
            lock (_references) references = _references.ToArray();
            foreach (var reference in references) yield return (reference.ReferenceTypeId, reference.IsInverse, (NodeId)reference.TargetId);
        }
    }

    public abstract class BaseInstanceState : NodeState
    {
        protected BaseInstanceState(NodeClass nodeClass, NodeState parent) : base(nodeClass) { Parent = parent; }
        public NodeState Parent { get; internal set; }
        public NodeId ReferenceTypeId { get; set; } = ReferenceTypeIds.HasComponent;
        public NodeId TypeDefinitionId { get; set; }
    }

    public class BaseObjectState : BaseInstanceState
    {
        public BaseObjectState(NodeState parent) : base(NodeClass.Object, parent) { TypeDefinitionId = ObjectTypeIds.BaseObjectType; }
        public byte EventNotifier { get; set; }
    }

    public class FolderState : BaseObjectState
    {
        public FolderState(NodeState parent) : base(parent) { ReferenceTypeId = ReferenceTypeIds.Organizes; TypeDefinitionId = ObjectTypeIds.FolderType; }
    }

    public class BaseVariableState : BaseInstanceState
    {
        public BaseVariableState(NodeState parent) : base(NodeClass.Variable, parent) { }

        public object Value { get; set; }
        public NodeId DataType { get; set; } = DataTypeIds.BaseDataType;
        public int ValueRank { get; set; } = -1;
        public UInt32Collection ArrayDimensions { get; set; }
        public byte AccessLevel { get; set; } = AccessLevels.CurrentRead;
        public byte UserAccessLevel { get; set; } = AccessLevels.CurrentRead;
        public double MinimumSamplingInterval { get; set; }
        public bool Historizing { get; set; }
        public DateTime Timestamp { get; set; }
        public StatusCode StatusCode { get; set; }

        /// <summary>Called for a client's write after the type check; may change the value or refuse it.</summary>
        public NodeValueSimpleEventHandler OnSimpleWriteValue;

        internal event Action<BaseVariableState> ValueChanged;
        private protected override void OnChangesCleared() => ValueChanged?.Invoke(this);
    }

    public class BaseDataVariableState : BaseVariableState
    {
        public BaseDataVariableState(NodeState parent) : base(parent) { TypeDefinitionId = VariableTypeIds.BaseDataVariableType; }
    }

    public class PropertyState : BaseVariableState
    {
        public PropertyState(NodeState parent) : base(parent) { ReferenceTypeId = ReferenceTypeIds.HasProperty; TypeDefinitionId = VariableTypeIds.PropertyType; }
    }

    public class PropertyState<T> : PropertyState
    {
        public PropertyState(NodeState parent) : base(parent) { }
        public new T Value { get => base.Value is T value ? value : default; set => base.Value = value; }
    }

    public class MethodState : BaseInstanceState
    {
        private PropertyState<Argument[]> _inputArguments, _outputArguments;

        public MethodState(NodeState parent) : base(NodeClass.Method, parent) { }

        public bool Executable { get; set; } = true;
        public bool UserExecutable { get; set; } = true;
        public GenericMethodCalledEventHandler OnCallMethod;

        public PropertyState<Argument[]> InputArguments { get => _inputArguments; set { _inputArguments = value; if (value != null) AddChild(value); } }
        public PropertyState<Argument[]> OutputArguments { get => _outputArguments; set { _outputArguments = value; if (value != null) AddChild(value); } }
    }

    public class SessionDiagnosticsDataType
    {
        public NodeId SessionId { get; set; }
        public string SessionName { get; set; }
        public ApplicationDescription ClientDescription { get; set; }
        public string EndpointUrl { get; set; }
        public DateTime ClientConnectionTime { get; set; }
        public DateTime ClientLastContactTime { get; set; }
        public uint CurrentSubscriptionsCount { get; set; }
        public uint CurrentMonitoredItemsCount { get; set; }
    }
}
