using System.ComponentModel.Composition;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Interfaces;

namespace DORLELIO.Cliptest.TestLogic
{
    /// <summary>
    /// Clips are good if pressed before, once or until end of test
    /// </summary>
    [Export(typeof(ITestMode))]
    public class UnpressedClips : ITestMode
    {
        /// <summary>
        /// Test method name
        /// </summary>
        public string Name
        {
            get { return "Unpressed Clips"; }
        }

        /// <summary>
        /// Test method description
        /// </summary>
        public string Description
        {
            get { return "Clips are good if pressed before, once or until end of test"; }
        }

        /// <summary>
        /// Is clip status history needed for this test mode?
        /// </summary>
        public bool ClipStatusHistoryNeeded
        {
            // True because GetInitialState reads ClipStatusLogInfoPre, the press history from
            // before the test.
            get { return true; }
        }

        /// <summary>
        /// Calculates the next test state based on the current state and clip state
        /// </summary>
        /// <param name="state">Clip state</param>
        /// <param name="clip">Clip</param>
        /// <param name="testType">Test type</param>
        /// <returns>Next test state</returns>
        public ClipTestState GetNextState(ClipState state, Clip clip, TestType testType)
        {
            // default, no change
            ClipTestState ret = clip.TestState;

            // GetNextState matches the pressed-once mode; the difference in this mode is in
            // GetInitialState.
            if (testType == TestType.EmptyTest)
            {
                // "should not be pressed", action to be done at out test start (no reference clip = good clip)
                // from "A" to "F", means must be pressed
                if (!clip.IsReferenceClip)
                {
                    if (state == ClipState.Pressed && clip.TestState == ClipTestState.ClipPressedInTest)
                    {
                        ret = ClipTestState.NotTested;
                    }
                    else if (state == ClipState.NotPressed && clip.TestState == ClipTestState.NotTested)
                    {
                        ret = ClipTestState.ClipPressedInTest;
                    }
                }
                // "should be pressed", action to be done at out test start (reference clip, cuckoo test)
                // from "E" to "B", means must be pressed
                else
                {
                    if (state == ClipState.NotPressed && clip.TestState == ClipTestState.ClipPressedInTest)
                    {
                        ret = ClipTestState.NotTested;
                    }
                    else if (state == ClipState.Pressed && clip.TestState == ClipTestState.NotTested)
                    {
                        ret = ClipTestState.ClipPressedInTest;
                    }
                }
            }
            else if (testType == TestType.ClipTest)
            {
                // in test
                if (state == ClipState.NotPressed)
                {
                    // earlier pressed clip is not pressed anymore, means must be pressed
                    if (clip.TestState == ClipTestState.ClipPressedInTest)
                    {
                        ret = ClipTestState.NotTested;
                    }
                }
                else if (state == ClipState.Pressed)
                {
                    // in test, clip should be pressed
                    if (clip.TestState == ClipTestState.NotTested && clip.ForceTest)
                    {
                        // must be pressed and has not been yet tested
                        ret = ClipTestState.ClipPressedInTest;
                    }
                }
            }

            // not pressed clip is pressed, the clip has been tested
            if (clip.TestState == ClipTestState.ClipNotPressedInTest || clip.TestState == ClipTestState.ClipPressedInTestNotTested)
            {
                if (state == ClipState.Pressed)
                {
                    ret = ClipTestState.Tested;
                }
            }

            // tested clip is raised, the clip is not pressed anymore
            if (clip.TestState == ClipTestState.Tested || clip.TestState == ClipTestState.ClipPressedInTestNotTested)
            {
                if (state == ClipState.NotPressed)
                {
                    ret = ClipTestState.ClipNotPressedInTest;
                }
            }

            return ret;
        }

        /// <summary>
        /// Calculates the initial clip state before test
        /// </summary>
        /// <param name="clip">Clip</param>
        /// <param name="latencyPeriod">Latency period</param>
        /// <returns>Initial state</returns>
        public ClipTestState GetInitialState(Clip clip, int latencyPeriod)
        {
            // OutOfGauge is checked first so it is never reset by the rules below.
            if (clip.TestState == ClipTestState.OutOfGauge)
            {
                return ClipTestState.OutOfGauge;
            }

            // previously not-pressed clip
            if (clip.TestState == ClipTestState.ClipNotPressedInTest || clip.TestState == ClipTestState.NotTested)
            {
                // clip will not be pressed again, stay not-pressed
                return ClipTestState.NotTested;
            }

            // clip has been pressed at least for the latency period
            if (clip.ClipStatusLogInfoPre != null && clip.ClipStatusLogInfoPre.MaxPressTime.TotalSeconds >= latencyPeriod &&
                !clip.ForceTest)
            {
                // clip stay pressed
                return ClipTestState.NotTested;
            }

            // Every other state, including Tested and ClipPressedInTestNotTested without a long
            // enough earlier press, starts as ClipPressedInTest.
            return ClipTestState.ClipPressedInTest;
        }
    }
}
