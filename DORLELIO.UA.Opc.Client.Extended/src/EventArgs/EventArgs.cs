/*
 * Event data for the OPC client. A monitored item's change carries the node id, value and status
 * as text, with the value's timestamp. A connection change carries the new System.Data
 * ConnectionState.
 */
using System;
using System.Data;

namespace DORLELIO.UA.Opc.Client.Extended.EventArgs
{
    public class MonitoredItemEventArgs : System.EventArgs
    {
        public string NodeId { get; }
        public string Data { get; }
        public string Status { get; }
        public DateTime DataTimeStamp { get; }

        public MonitoredItemEventArgs(string nodeId, string data, string status, DateTime dataTimeStamp)
        {
            NodeId = nodeId;
            Data = data;
            Status = status;
            DataTimeStamp = dataTimeStamp;
        }
    }

    public class ConnectionChangedEventArgs : System.EventArgs
    {
        public ConnectionState State { get; }

        public ConnectionChangedEventArgs(ConnectionState state)
        {
            State = state;
        }
    }
}
