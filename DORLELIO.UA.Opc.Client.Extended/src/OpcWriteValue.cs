using System;

namespace DORLELIO.UA.Opc.Client.Extended
{
    /// <summary>
    /// A value to write; Timestamp DateTime.MinValue leaves the source timestamp to the server.
    /// </summary>
    public class OpcWriteValue
    {
        public string NodeId { get; set; }
        public object Value { get; set; }
        public DateTime Timestamp { get; set; } = DateTime.MinValue;

        public OpcWriteValue(string nodeId, object value)
        {
            NodeId = nodeId;
            Value = value;
        }

        public OpcWriteValue(string nodeId, object value, DateTime timestamp) : this(nodeId, value)
        {
            Timestamp = timestamp;
        }
    }
}
