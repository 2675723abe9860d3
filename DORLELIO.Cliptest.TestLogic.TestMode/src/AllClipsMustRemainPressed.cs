using System.ComponentModel.Composition;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Interfaces;

namespace DORLELIO.Cliptest.TestLogic
{
    /// <summary>
    /// All clips must remain pressed during test
    /// </summary>
    [Export(typeof(ITestMode))]
    public class AllClipsMustRemainPressed : ITestMode
    {
        /// <summary>
        /// Test method name
        /// </summary>
        public string Name
        {
            get { return "Clips Remain Pressed"; }
        }

        /// <summary>
        /// Test method description
        /// </summary>
        public string Description
        {
            get { return "Clips are good if pressed until end of test"; }
        }

        /// <summary>
        /// Is clip status history needed for this test mode?
        /// </summary>
        public bool ClipStatusHistoryNeeded
        {
            get { return false; }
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

            // Same swapping as the pressed-once mode, except ClipReleasedInTest is also turned
            // back into ClipPressedInTest by the signal that counts as good for the clip.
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
                    else if (state == ClipState.NotPressed && clip.TestState == ClipTestState.ClipReleasedInTest)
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
                    else if (state == ClipState.Pressed && clip.TestState == ClipTestState.ClipReleasedInTest)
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
                    if (clip.TestState == ClipTestState.NotTested)
                    {
                        // must be pressed and has not been yet tested
                        ret = ClipTestState.ClipPressedInTest;
                    }
                    else if (clip.TestState == ClipTestState.ClipReleasedInTest)
                    {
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
            // default, no change
            ClipTestState ret = clip.TestState;

            // everytime a new test is started, the clip test state is recalculated
            switch (clip.TestState)
            {
                // Only states from a finished press go back to ClipPressedInTest; NotTested stays
                // NotTested here, unlike the pressed-once mode.
                case ClipTestState.Tested:
                case ClipTestState.ClipPressedInTestNotTested:
                    ret = ClipTestState.ClipPressedInTest;
                    break;

                // A clip that ended released must be pressed again from the start.
                case ClipTestState.ClipNotPressedInTest:
                    ret = ClipTestState.NotTested;
                    break;

                // NotTested, ClipPressedInTest, OutOfGauge and any other state, ClipReleasedInTest
                // included, carry over unchanged.
                case ClipTestState.NotTested:
                    break;

                case ClipTestState.ClipPressedInTest:
                    break;
                
                case ClipTestState.OutOfGauge:
                    break;

                default:
                    break;
            }

            return ret;
        }
    }
}
