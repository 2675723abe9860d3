/*
 * Holds one channel's pin, direction, state and input-event flag, and flattens all but the pin
 * into four bools.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using System.Collections;

namespace DORLELIO.Library.DeviceCommunication.Ret
{
    public class ChannelInfo
    {
        // Public //

        public int Pin { get; private set; }
        public bool IsInput { get; private set; }
        /// <summary>
        /// State stays settable after construction, so ToBoolArray and ToString reflect its latest
        /// value.
        /// </summary>
        public ChannelState State { get; set; }
        public bool EnableInputEvent { get; private set; }

        // Constructors //

        public ChannelInfo(int pin, bool isInput, ChannelState state, bool enableInputEvent)
        {
            Pin = pin;
            IsInput = isInput;
            State = state;
            EnableInputEvent = enableInputEvent;
        }

        // Public methods //

        public bool[] ToBoolArray()
        {
            // Index 0 is the state's least significant bit, so a value of 2 gives false, true; any
            // higher bits are dropped.
            BitArray stateBits = new BitArray(new int[] { (int)State });
            return new bool[] { IsInput, stateBits.Get(0), stateBits.Get(1), EnableInputEvent };
        }

        public override string ToString()
        {
            return $"Pin:{Pin} IsInput:{IsInput} State:{State} EnableInputEvent:{EnableInputEvent}";
        }
    }
}
