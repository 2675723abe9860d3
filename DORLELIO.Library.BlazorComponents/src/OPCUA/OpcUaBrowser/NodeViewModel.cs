/*
 * Holds one node of an OPC UA browse tree for a Blazor view: its name, id, kind, latest value with
 * timestamp, and child nodes that nest further instances. CurrentValue, CurrentValueTimestamp and
 * ChildNodes raise PropertyChanged only when given a different value, so a bound view refreshes
 * only on real changes. Icon derives a CSS class string from NodeType together with the IsRootNode
 * and HasProperty flags.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DORLELIO.Library.BlazorComponents.OPCUA.OpcUaBrowser;

public class NodeViewModel : INotifyPropertyChanged
{
    public string                              Name       { get; set; }
    public string                              Id         { get; set; }
    public NodeTypes                           NodeType   { get; set; }
    public bool                                IsRootNode { get; set; }
    public bool                                HasProperty { get; set; }
    private string                             _currentValue;
    public  string                             CurrentValue { 
        get => _currentValue;
        set
    {
        // String == compares contents, so assigning an equal string raises no event.
        if (_currentValue == value) return;
        _currentValue = value;
        RaisePropertyChanged();
    }
    }
    private DateTime                              _currentValueTimestamp;
    public  DateTime                              CurrentValueTimestamp  { 
        get => _currentValueTimestamp;
        set
        {
            if (_currentValueTimestamp == value) return;
            _currentValueTimestamp = value;
            RaisePropertyChanged();
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// CallerMemberName fills in the calling member's name, e.g. "CurrentValue" from that setter,
    /// so the setters pass no argument.
    /// </summary>
    protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    private ObservableCollection<NodeViewModel> _childNodes;
    public ObservableCollection<NodeViewModel> ChildNodes { 
        get => _childNodes;
        set
        {
            // Reference comparison: assigning a different collection raises the event even with
            // equal items, while adding to the existing collection raises nothing here.
            if (_childNodes == value) return;
            _childNodes = value;
            RaisePropertyChanged();
        }
    }

    public NodeViewModel()
    {
        // Starts with an empty collection so ChildNodes is not null before any assignment.
        _childNodes = new ObservableCollection<NodeViewModel>();
    }
    
    public string Icon {
            get {
                // Object nodes get the folder icon only when flagged as root, and Variable nodes
                // get the property icon when HasProperty is set.
                switch (NodeType) {
                    case NodeTypes.Unspecified: return "opcua-icon-basic icon_warning";
                    case NodeTypes.Object: return IsRootNode? "opcua-icon-basic icon_treefolder" : "opcua-icon-basic icon_object";
                    case NodeTypes.Variable: return HasProperty? "opcua-icon-basic icon_property" :  "opcua-icon-basic icon_variable";
                    case NodeTypes.Method: return "opcua-icon-basic icon_method";
                    case NodeTypes.ObjectType: return "opcua-icon-basic icon_objecttype";
                    case NodeTypes.VariableType: return "opcua-icon-basic icon_variabletype";
                    case NodeTypes.ReferenceType: return "opcua-icon-basic icon_referencetype";
                    case NodeTypes.DataType: return "opcua-icon-basic icon_datatype";
                    case NodeTypes.View: return "opcua-icon-basic icon_view";
                }
                // Reached for any NodeType value not matched by a case above.
                return "opcua-icon-basic icon_error";
            }
        }
}
