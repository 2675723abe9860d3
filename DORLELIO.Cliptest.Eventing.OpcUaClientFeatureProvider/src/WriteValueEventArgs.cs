/*
 * Carries the item identifier and the text value that a write action asks the provider to write
 * through its OPC UA client.
 */
using System;
using DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider
{
    public class WriteValueEventArgs : EventArgs
    {
        public string Item { get; set; }
        public string Value { get; set; }
        public WriteValueEventArgs(string item, string value)
        {
            Item = item;
            Value = value;
        }
    }
}
