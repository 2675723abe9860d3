// The OPC UA data access server the provider hosts (library DORLELIO.UA.Opc.Server.DataAccess, not in the repository):
// written from its caller, on the OPC UA stack (stubs/Opc.Ua).
using System.Xml.Linq;
using Opc.Ua;
using Opc.Ua.Server;

namespace DORLELIO.UA.Opc.Server.DataAccess
{
    /// <summary>
    /// Serves only as the holder of TagDataType, whose member names are what a tag element's text
    /// is parsed against: text "Int32" gives TagDataType.Int32. Enum.TryParse also accepts a
    /// numeric text, so "2" yields Int32 too.
    /// </summary>
    public class UnderlyingSystem
    {
        /// <summary>Data type of a tag: the type attribute of the tag configuration.</summary>
        public enum TagDataType { String, Boolean, Int32, Int64, Double, DateTime }
    }

    /// <summary>A variable of the address space: its folder (path), name and value.</summary>
    public class Tag
    {
        public string Path { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Set both by a client's write, as written, and by Write, converted to the node's type;
        /// Timestamp is UTC in both cases.
        /// </summary>
        public object Value { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class TagValueChangedEventArgs : EventArgs
    {
        public Tag Tag { get; }

        public TagValueChangedEventArgs(Tag tag) => Tag = tag;
    }
}

namespace DORLELIO.UA.Opc.Server.DataAccess.DataAccess
{
    /// <summary>
    /// Serves the tags of a tag configuration (root element, tags and one level of sub folders, each tag's text its data
    /// type) under Objects; a tag's node id is "path.name" in the server's namespace.
    /// </summary>
    public class DataAccessServer : StandardServer
    {
        private readonly XElement _tagConfiguration;
        /// <summary>
        /// Assigned only inside CreateMasterNodeManager, so it stays null until the base server
        /// builds its node managers; WriteTagValue returns -1 while it is null.
        /// </summary>
        private TagNodeManager _nodeManager;

        public event EventHandler<TagValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// Only stores the configuration that the node manager reads later; no server runs until
        /// Start.
        /// </summary>
        public DataAccessServer(XElement tagConfiguration) => _tagConfiguration = tagConfiguration;

        /// <summary>
        /// Builds a minimal application configuration with ApplicationUri
        /// urn:&lt;machine&gt;:&lt;name&gt;; machine HOST and name Srv give urn:HOST:Srv. It then
        /// hands this configuration to the base Start.
        /// </summary>
        public void Start(string[] baseAddresses, string[] alternateBaseAddresses, XElement tagConfiguration, string applicationName)
        {
            Start(new ApplicationConfiguration
            {
                ApplicationName = applicationName,
                ApplicationUri = $"urn:{Environment.MachineName}:{applicationName}",
                ApplicationType = ApplicationType.Server,
                ServerConfiguration = new ServerConfiguration { BaseAddresses = new StringCollection(baseAddresses), AlternateBaseAddresses = new StringCollection(alternateBaseAddresses) }
            });
        }

        /// <summary>
        /// Called by the base server during start-up. It creates the tag node manager and keeps it
        /// for WriteTagValue. It also wraps the callback, so each tag the manager reports raises
        /// ValueChanged with this server as sender.
        /// </summary>
        protected override MasterNodeManager CreateMasterNodeManager(IServerInternal server, ApplicationConfiguration configuration)
            => new MasterNodeManager(server, configuration, null, _nodeManager = new TagNodeManager(server, configuration, _tagConfiguration, tag => ValueChanged?.Invoke(this, new TagValueChangedEventArgs(tag))));

        /// <summary>Sets a tag's value from the service side; 0 on success, -1 for an unknown tag or value.</summary>
        public int WriteTagValue(string path, string name, object value, bool raiseValueChanged) => _nodeManager?.Write(path, name, value, raiseValueChanged) ?? -1;

        /// <summary>
        /// The null-conditional call yields null, not an empty sequence, when SessionManager is
        /// null.
        /// </summary>
        public IEnumerable<global::Opc.Ua.Server.Session> GetSessions() => SessionManager?.GetSessions();
    }

    public class TagNodeManager : CustomNodeManager2
    {
        private readonly XElement _tagConfiguration;
        private readonly Action<Tag> _valueChanged;
        /// <summary>
        /// Keys are "path.name", the same text as the variable's node id. Variable fills the map
        /// and Write looks entries up in it; a later tag with the same key replaces the earlier
        /// entry.
        /// </summary>
        private readonly Dictionary<string, BaseDataVariableState> _variables = new Dictionary<string, BaseDataVariableState>();

        /// <summary>
        /// The namespace URI passed to the base is the one NamespaceIndex refers to in every node
        /// id this manager creates.
        /// </summary>
        public TagNodeManager(IServerInternal server, ApplicationConfiguration configuration, XElement tagConfiguration, Action<Tag> valueChanged)
            : base(server, configuration, "urn:DORLELIO:UA:Opc:Server:DataAccess")
        {
            _tagConfiguration = tagConfiguration;
            _valueChanged = valueChanged;
        }

        /// <summary>
        /// Builds the tree from the configuration. The root folder is named after the root element
        /// and linked under Objects. Each child element becomes either a variable directly under
        /// the root or a folder whose child elements become variables.
        /// </summary>
        public override void CreateAddressSpace(IDictionary<NodeId, IList<IReference>> externalReferences)
        {
            var root = Folder(null, _tagConfiguration.Name.LocalName, _tagConfiguration.Name.LocalName);
            // The forward Organizes reference (isInverse false) from ObjectsFolder to the root
            // makes the tag tree browsable under Objects.
            externalReferences[ObjectIds.ObjectsFolder] = new List<IReference> { new NodeStateReference(ReferenceTypeIds.Organizes, false, root.NodeId) };
            foreach (var element in _tagConfiguration.Elements())
            {
                // && binds tighter than ||, so a leaf is a variable when its text is a type name
                // or empty. For root <Tags>, <Speed>Double</Speed> becomes variable "Tags.Speed"
                // of type Double. A leaf with text "abc" matches neither case and falls through to
                // become an empty folder.
                if (!element.HasElements && !string.IsNullOrEmpty(element.Value) && Enum.TryParse(element.Value, out UnderlyingSystem.TagDataType _) || !element.HasElements && string.IsNullOrEmpty(element.Value))
                {
                    Variable(root, root.BrowseName.Name, element);
                    continue;
                }
                // A folder's variables take the folder name, not the root name, as path:
                // <Line><Count>Int32</Count></Line> gives folder "Line" and variable "Line.Count".
                var folder = Folder(root, element.Name.LocalName, element.Name.LocalName);
                foreach (var tag in element.Elements())
                    Variable(folder, element.Name.LocalName, tag);
            }
            // Runs after the whole tree is built, so the children attached with AddChild above are
            // registered together with the root.
            AddPredefinedNode(SystemContext, root);
        }

        private FolderState Folder(NodeState parent, string id, string name)
        {
            // The node id is the bare name in this namespace. The root passes a null parent, so
            // the null-conditional AddChild skips it.
            var folder = new FolderState(parent) { NodeId = new NodeId(id, NamespaceIndex), BrowseName = name, DisplayName = name };
            (parent as NodeState)?.AddChild(folder);
            return folder;
        }

        private void Variable(NodeState parent, string path, XElement tag)
        {
            // The TryParse result is ignored: when parsing fails, type keeps its default,
            // TagDataType.String (the first member), so empty or unknown text gives a String
            // variable.
            Enum.TryParse(tag.Value, out UnderlyingSystem.TagDataType type);
            // The node id repeats the dictionary key "path.name". Handle carries the Tag that
            // client writes and Write both update.
            var variable = new BaseDataVariableState(parent)
            {
                NodeId = new NodeId($"{path}.{tag.Name.LocalName}", NamespaceIndex),
                BrowseName = tag.Name.LocalName,
                DisplayName = tag.Name.LocalName,
                DataType = type switch
                {
                    UnderlyingSystem.TagDataType.Boolean => DataTypeIds.Boolean,
                    UnderlyingSystem.TagDataType.Int32 => DataTypeIds.Int32,
                    UnderlyingSystem.TagDataType.Int64 => DataTypeIds.Int64,
                    UnderlyingSystem.TagDataType.Double => DataTypeIds.Double,
                    UnderlyingSystem.TagDataType.DateTime => DataTypeIds.DateTime,
                    _ => DataTypeIds.String
                },
                AccessLevel = AccessLevels.CurrentReadOrWrite,
                UserAccessLevel = AccessLevels.CurrentReadOrWrite,
                Handle = new Tag { Path = path, Name = tag.Name.LocalName }
            };
            // a client's write: the tag takes the value and the change is reported
            variable.OnSimpleWriteValue = (ISystemContext context, NodeState node, ref object value) =>
            {
                // A client's value is stored as written, without conversion, with a UTC timestamp,
                // and _valueChanged is called on every such write.
                var written = (Tag)node.Handle;
                written.Value = value;
                written.Timestamp = DateTime.UtcNow;
                _valueChanged(written);
                return ServiceResult.Good;
            };
            parent.AddChild(variable);
            _variables[$"{path}.{tag.Name.LocalName}"] = variable;
        }

        /// <summary>
        /// Sets a tag from the service side. It returns -1 when "path.name" is unknown or the value
        /// does not convert to the node's type, else 0. On an Int32 variable, Write("Line",
        /// "Count", "42", false) stores 42 as an int, while "abc" makes Convert.ChangeType throw
        /// and returns -1 with the node unchanged.
        /// </summary>
        public int Write(string path, string name, object value, bool raiseValueChanged)
        {
            if (!_variables.TryGetValue($"{path}.{name}", out var variable))
                return -1;
            // Lock is the node manager's lock, so the value, timestamp, change masks and Tag are
            // updated as one step against other users of that lock.
            lock (Lock)
            {
                try
                {
                    // Maps the node's DataType back to a CLR type; any type id not listed falls to
                    // DateTime.
                    var type = variable.DataType == DataTypeIds.String ? typeof(string) : variable.DataType == DataTypeIds.Int32 ? typeof(int) : variable.DataType == DataTypeIds.Int64 ? typeof(long)
                        : variable.DataType == DataTypeIds.Double ? typeof(double) : variable.DataType == DataTypeIds.Boolean ? typeof(bool) : typeof(DateTime);
                    // A null value is stored as null without conversion.
                    variable.Value = value == null ? null : Convert.ChangeType(value, type);
                }
                catch (Exception)
                {
                    return -1;
                }
                variable.Timestamp = DateTime.UtcNow;
                // ClearChangeMasks reports the new value and timestamp to the monitored items of
                // subscribed clients.
                variable.ClearChangeMasks(SystemContext, false);
                // The Tag mirrors the converted value, so a ValueChanged handler sees the same
                // typed value the node holds.
                var tag = (Tag)variable.Handle;
                tag.Value = variable.Value;
                tag.Timestamp = variable.Timestamp;
                // The caller decides whether a service-side write is reported, while client writes
                // are always reported.
                if (raiseValueChanged)
                    _valueChanged(tag);
            }
            return 0;
        }
    }
}
