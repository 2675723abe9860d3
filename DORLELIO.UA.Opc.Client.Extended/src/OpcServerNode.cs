using System;
using System.Collections.Generic;
using Opc.Ua;
using DORLELIO.UA.Opc.Client.Extended.Enums;

namespace DORLELIO.UA.Opc.Client.Extended
{
    /// <summary>
    /// A browsed node: Id is its node id as text (for BrowseNode, ReadValue, AddMonitoredItem...), ChildNodes are filled by
    /// BrowseNode(OpcServerNode).
    /// </summary>
    public class OpcServerNode
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public NodeTypes NodeType { get; set; }
        public List<OpcServerNode> ChildNodes { get; } = new List<OpcServerNode>();

        public OpcServerNode(ReferenceDescription reference, NamespaceTable namespaceUris)
        {
            Id = ExpandedNodeId.ToNodeId(reference.NodeId, namespaceUris)?.ToString() ?? reference.NodeId?.ToString();
            Name = reference.DisplayName?.Text ?? reference.BrowseName?.Name;
            NodeType = Enum.TryParse(reference.NodeClass.ToString(), out NodeTypes nodeType) ? nodeType : NodeTypes.Unknown;
        }

        public override string ToString() => $"{Name} ({Id})";
    }
}
