/*
 * Carries the item identifier that a read action asks the provider to read.
 */
using System;
using DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider
{
    public class ReadValueEventArgs : EventArgs
    {
        public string Item { get; set; }
        public ReadValueEventArgs(string item)
        {
            Item = item;
        }
    }
}
