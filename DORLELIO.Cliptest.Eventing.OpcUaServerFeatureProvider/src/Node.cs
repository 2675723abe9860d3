/*
 * Holds a node's path, name and configured value, together with the last value set at runtime and
 * the time it was set.
 */
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider
{
    /// <summary>
    /// Used to store current node data (last changed value etc)
    /// </summary>
    public class Node
    {
        #region Properties
        public string Path { get; set; }
        public string Name { get; set; }
        public string? Value { get; set; }

        public object? CurrentValue { get; private set; }

        public DateTime CurrentValueTimestamp { get; set; }
        #endregion

        #region Methods

        public Node()
        {
        }
        public Node(string path, string name, string? value)
        {
            Path = path;
            Name = name;
            Value = value;
        }

        /// <summary>
        /// CurrentValue changes only here, so it and its timestamp always move together. The
        /// timestamp is local time and is refreshed even when the value is unchanged.
        /// </summary>
        public void SetCurrentValue(object value)
        {
            CurrentValue = value;
            CurrentValueTimestamp = DateTime.Now;
        }
        #endregion
    }
}
