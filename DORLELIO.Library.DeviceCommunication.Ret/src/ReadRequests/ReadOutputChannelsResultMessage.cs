/*
 * Decodes an output-channel reply into 16 channel entries of two state bits each, with both flags
 * false, rebuilt on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public class ReadOutputChannelsResultMessage : ReadResultMessage
    {
        public ReadOutputChannelsResultMessage(NodeAddress address, byte[] data) : base(address, data) { }

        public IEnumerable<ChannelInfo> Values
        {
            get
            {
                List<ChannelInfo> channels = new List<ChannelInfo>();
                // Bytes 4 to 7 form one 32-bit value that 16 two-bit steps use up exactly; e.g.
                // 0x0000000E gives channel 0 state 2 and channel 1 state 3.
                var values = System.BitConverter.ToUInt32(_data, 4);
                for (int i = 0; i < 16; ++i)
                {
                    var state = (ChannelState)(values & 0x03);
                    channels.Add(new ChannelInfo(i, false, state, false));
                    values = values >> 2;
                }

                return channels;
            }
        }

        public override string ToString()
        {
            return base.ToString("Values", string.Join("|", Values.Select(x => x.ToString())));
        }
    }
}
