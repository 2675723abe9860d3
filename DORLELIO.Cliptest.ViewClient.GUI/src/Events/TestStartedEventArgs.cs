/*
 * Event data that carries the view model of a started test.
 */
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using System;

namespace DORLELIO.Cliptest.ViewClient.GUI.Events
{
    public class TestStartedEventArgs : EventArgs
    {
        public CliptestViewModel Test { get; private set; }
    }
}
