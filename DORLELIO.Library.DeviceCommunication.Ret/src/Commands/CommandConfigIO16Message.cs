/*
 * Builds a command that writes per-channel IO settings to a node. Each channel's settings are
 * turned into a bit pattern and stored in sorted-pin order. Adjacent pairs are then packed as two
 * nibbles into payload bytes 4 to 7, the same layout that ReadConfigIO16ResultMessage splits
 * apart.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DORLELIO.Library.DeviceCommunication.Ret.Commands
{
    public class CommandConfigIO16Message : CommandMessage
    {
        public CommandConfigIO16Message(NodeAddress address, IEnumerable<ChannelInfo> ioConfigurations) : base(address, CommandRequestCode.ConfigIO16)
        {
            IoConfigurations = ioConfigurations;

            byte[] values = new byte[8];
            int pin = 0;
            // The index into values is the channel's position in pin order, not its Pin value.
            foreach (var i in ioConfigurations.OrderBy(x => x.Pin))
            {
                var io = new BitArray(i.ToBoolArray());
                io.CopyTo(values, pin);
                pin++;
            }

            // The even slot fills the low nibble and the odd slot the high one, so 0x05 and 0x03
            // give 0x35.
            _data[4] = BitConverter.GetBytes(values[0] + (values[1] << 4))[0];
            _data[5] = BitConverter.GetBytes(values[2] + (values[3] << 4))[0];
            _data[6] = BitConverter.GetBytes(values[4] + (values[5] << 4))[0];
            _data[7] = BitConverter.GetBytes(values[6] + (values[7] << 4))[0];
        }

        public IEnumerable<ChannelInfo> IoConfigurations { get; }

        public override string ToString()
        {
            return base.ToString("IoConfigurations", string.Join("|", IoConfigurations.Select(x => x.ToString())));
        }
    }
}
