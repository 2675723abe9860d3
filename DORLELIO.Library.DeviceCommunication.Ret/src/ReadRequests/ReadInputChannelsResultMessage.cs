/*
 * Decodes an input-channel reply into 16 channel entries with both flags false, rebuilt on every
 * read of Values.
 */
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public class ReadInputChannelsResultMessage : ReadResultMessage
    {
        public ReadInputChannelsResultMessage(NodeAddress address, byte[] data) : base(address, data) { }

        public IEnumerable<ChannelInfo> Values
        {
            get
            {
                var channels = new List<ChannelInfo>();
                // Bytes 4 and 5 give one bit per channel, bit i for channel i, read by shifting
                // right once per step; e.g. 0x0005 gives state 1 on channels 0 and 2 and state 0
                // on all others.
                var values = System.BitConverter.ToUInt16(_data, 4);
                for (int i = 0; i < 16; ++i)
                {
                    var state = (ChannelState)(values & 0x01);
                    channels.Add(new ChannelInfo(i, false, state, false));
                    values = (ushort)(values >> 1);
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
