/*
 * Holds one node of a server browse tree for a bound view. The node keeps its identity, name and
 * node type, copied from an OpcServerNode, plus child nodes in an observable collection and a
 * current value with its timestamp. Only CurrentValue and CurrentValueTimestamp raise
 * PropertyChanged, so changes to the other properties are not announced to a bound view.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DORLELIO.UA.Opc.Client.Extended;
using DORLELIO.UA.Opc.Client.Extended.Enums;
using Telerik.Windows.Data;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration.OpcUaServerBrowser;

/// <summary>
/// A node of the OPC UA server browser tree (the WPF form of 048's NodeViewModel).
/// </summary>
public class NodeViewModel : INotifyPropertyChanged
{
    private string _currentValue;
    private DateTime _currentValueTimestamp;

    public string Name { get; set; }
    public string Id { get; set; }
    public NodeTypes NodeType { get; set; }
    public bool IsRootNode { get; set; }
    public bool HasProperty { get; set; }
    public ObservableItemCollection<NodeViewModel> ChildNodes { get; set; } = new ObservableItemCollection<NodeViewModel>();

    public string CurrentValue { get => _currentValue; set { _currentValue = value; RaisePropertyChanged(); } }
    public DateTime CurrentValueTimestamp { get => _currentValueTimestamp; set { _currentValueTimestamp = value; RaisePropertyChanged(); } }

    public NodeViewModel()
    {
    }

    /// <summary>
    /// Copies only Id, Name and NodeType; IsRootNode, HasProperty and ChildNodes keep their
    /// defaults for the caller to set.
    /// </summary>
    public NodeViewModel(OpcServerNode node)
    {
        Id = node.Id;
        Name = node.Name;
        NodeType = node.NodeType;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling setter's property name, so each setter reports itself
    /// without passing a string.
    /// </summary>
    private void RaisePropertyChanged([CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
