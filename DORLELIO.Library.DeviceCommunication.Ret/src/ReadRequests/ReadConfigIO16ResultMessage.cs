/*
 * Decodes a ConfigIO16 reply into settings for channels 8 to 15, building a new list on every read
 * of IoConfigurations.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public class ReadConfigIO16ResultMessage : ReadResultMessage
    {
        public ReadConfigIO16ResultMessage(NodeAddress address, byte[] data) : base(address, data) { }

        public IEnumerable<ChannelInfo> IoConfigurations
        {
            get
            {
                List<ChannelInfo> ioConfigurations = new List<ChannelInfo>();
                // Each of bytes 4 to 7 holds two channels. Bits 0 and 3 give the two flags and
                // bits 1 to 2 the state 0 to 3 of the even channel, and bits 4 to 7 do the same
                // for the odd one. For example, byte 5 = 0x35 gives channel 10 with state 2 and
                // channel 11 with state 1, each with the first flag set and the last flag clear.
                for (int i = 4; i < 8; ++i)
                {
                    BitArray array = new BitArray(new byte[] { _data[i] });
                    // low pin
                    int lowChannelState = 0;
                    lowChannelState += array.Get(1) ? 1 : 0;
                    lowChannelState += array.Get(2) ? 2 : 0;
                    ioConfigurations.Add(new ChannelInfo((i - 4) * 2 + 8, array.Get(0), (ChannelState)lowChannelState, array.Get(3)));
                    // high pin
                    int highChannelState = 0;
                    highChannelState += array.Get(5) ? 1 : 0;
                    highChannelState += array.Get(6) ? 2 : 0;
                    ioConfigurations.Add(new ChannelInfo((i - 4) * 2 + 9, array.Get(4), (ChannelState)highChannelState, array.Get(7)));
                }

                return ioConfigurations;
            }
        }

        public override string ToString()
        {
            return base.ToString("IoConfigurations", string.Join("|", IoConfigurations.Select(x => x.ToString())));
        }
    }
}
