/*
 * A name/value pair describing one OPC UA node attribute, where only changes to Value raise
 * PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DORLELIO.Library.BlazorComponents.OPCUA.OpcUaBrowser
{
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
                // Skips the event when the new string equals the old one, so setting the same
                // value again notifies no one.
                if (_value == value) return;
                _value = value;
                RaisePropertyChanged(nameof(Value));
            }
        }
        public bool IsReadOnly { get; set; }

        public BrowseNodeValuePair()
        {

        }
        /// <summary>
        /// isReadOnly defaults to true. Setting Value here raises PropertyChanged, but no handler
        /// can be attached yet.
        /// </summary>
        public BrowseNodeValuePair(string name, string value, bool isReadOnly = true)
        {
            Name = name;
            Value = value;
            IsReadOnly = isReadOnly;
        }
    }
}
