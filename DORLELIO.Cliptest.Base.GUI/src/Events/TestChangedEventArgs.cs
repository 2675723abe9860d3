/*
 * Event data carrying a test view model, a set of changed clip status view models, or both. A
 * property stays null unless the constructor used sets it.
 */
using System;
using System.Collections.Generic;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;

namespace DORLELIO.Cliptest.Base.GUI.Events
{
    public class TestChangedEventArgs:EventArgs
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
        /// Runs the clips constructor first, then sets Test, so both properties are filled.
        /// </summary>
        public TestChangedEventArgs(CliptestViewModel test,IEnumerable<ClipStatusViewModel> clips):this(clips)
        {
            Test = test;
        }
    }
}
