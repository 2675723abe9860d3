/*
 * Event data for a test change, carrying the changed test view model, the changed clip status view
 * models, or both; whichever property a constructor is not given stays null.
 */
using System;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.ViewClient.GUI.Events
{
    public class TestChangedEventArgs : System.EventArgs
    {
        public CliptestViewModel Test { get; private set; }
        public IEnumerable<ClipStatusViewModel> ChangedClips { get; private set; }
        public TestChangedEventArgs(IEnumerable<ClipStatusViewModel> clips)
        {
            ChangedClips = clips;
        }
        public TestChangedEventArgs(CliptestViewModel test)
        {
            Test = test;
        }
        /// <summary>
        /// Chains to the clips-only constructor to set ChangedClips, then sets Test, so both
        /// properties are filled.
        /// </summary>
        public TestChangedEventArgs(CliptestViewModel test, IEnumerable<ClipStatusViewModel> clips) : this (clips)
        {
            Test = test;
        }
    }
}
