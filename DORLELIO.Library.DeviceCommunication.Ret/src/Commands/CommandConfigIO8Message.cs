/*
 * Builds a ConfigIO8 command from up to eight channel configurations. Channels are sorted by Pin,
 * and each one becomes a byte. Pairs of those bytes are packed as nibbles into payload bytes 4 to
 * 7, after the header that CommandMessage writes.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Node;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;

namespace DORLELIO.Library.DeviceCommunication.Ret.Commands
{
    public class CommandConfigIO8Message : CommandMessage
    {
        public CommandConfigIO8Message(NodeAddress address, IEnumerable<ChannelInfo> ioConfigurations) : base(address, CommandRequestCode.ConfigIO8)
        {
            this.IoConfigurations = ioConfigurations;

            byte[] ba = new byte[8];
            int i = 0;
            // The byte slot comes from each channel's rank in pin order, not from its Pin value.
            // ba holds eight bytes, so a ninth channel makes CopyTo throw, and channels that are
            // not supplied leave zero bytes.
            foreach (var cInfo in ioConfigurations.OrderBy(x => x.Pin))
            {
                var bitArray = new BitArray(cInfo.ToBoolArray());
                bitArray.CopyTo(ba, i);
                i++;
            }

            // The even slot fills the low nibble and the odd slot fills the high nibble, so slot
            // values 0x3 and 0x5 give 0x53.
            this._data[4] = BitConverter.GetBytes(ba[0] + (ba[1] << 4))[0];
            this._data[5] = BitConverter.GetBytes(ba[2] + (ba[3] << 4))[0];
            this._data[6] = BitConverter.GetBytes(ba[4] + (ba[5] << 4))[0];
            this._data[7] = BitConverter.GetBytes(ba[6] + (ba[7] << 4))[0];
        }

        public IEnumerable<ChannelInfo> IoConfigurations { get; }

        public override string ToString()
        {
            return base.ToString(nameof(IoConfigurations), string.Join("|", this.IoConfigurations.Select(x => x.ToString())));
        }
    }
}
