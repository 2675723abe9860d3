/*
 * Holds one name/value row of node details for display and editing. Only changes to Value raise
 * PropertyChanged, so listeners see value edits but not changes to Name or IsReadOnly. Rows built
 * with the two-argument constructor start read-only.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration.OpcUaServerBrowser
{
    /// <summary>
    /// Represents a pair of name and value
    /// </summary>
    public class BrowseNodeValuePair : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Name { get; set; }
        private string _value;
        public string Value
        {
            get => _value;
            set
            {
                // Assigning the same string again raises nothing, so re-setting an unchanged value
                // never reaches listeners.
                if (_value == value) return;
                _value = value;
                RaisePropertyChanged();
            }
        }

        public bool IsReadOnly { get; set; }

        public BrowseNodeValuePair()
        {
            
        }

        public BrowseNodeValuePair(string name, string value, bool isReadOnly = true)
        {
            Name = name;
            Value = value;
            IsReadOnly = isReadOnly;
        }
    }
}
