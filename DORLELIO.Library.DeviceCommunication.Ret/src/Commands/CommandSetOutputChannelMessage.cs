/*
 * Builds a SetOutputChannel command whose payload bytes 4 to 7 hold a 32-bit value with two state
 * bits per channel. One constructor encodes a whole set of channels. The other puts a single
 * channel's state into a value whose remaining bit pairs are all ones, which matches DontCare.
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
    public class CommandSetOutputChannelMessage : CommandMessage
    {
        public CommandSetOutputChannelMessage(NodeAddress address, IEnumerable<ChannelInfo> values) : base(address, CommandRequestCode.SetOutputChannel)
        {
            UInt32 val = 0;
            int i = 0;

            // Pins are walked from highest to lowest and shifted left between entries, so the
            // lowest-ranked pin ends in bits 0 to 1. For example, pin 1 Low and pin 0 High give
            // the value 1. Placement follows each channel's rank, not its Pin value, and more than
            // sixteen channels shift the first ones out.
            foreach (var config in values.OrderByDescending(x => x.Pin))
            {
                val += (UInt32)config.State;
                i++;

                if (i != values.Count())
                {
                    val <<= 2;
                }
            }

            // On a little-endian host, byte 4 receives the least significant bits, which hold the
            // lowest pin.
            byte[] ba = BitConverter.GetBytes(val);

            this._data[4] = ba[0];
            this._data[5] = ba[1];
            this._data[6] = ba[2];
            this._data[7] = ba[3];

            IoConfigurations = values;
        }


        public CommandSetOutputChannelMessage(NodeAddress address, int channel, ChannelState state) : base(address, CommandRequestCode.SetOutputChannel)
        {
            // The value starts with every bit set, so every channel other than the target reads as
            // DontCare (binary 11).
            uint val = UInt32.MaxValue;

            BitArray ba = new BitArray(new int[] { (int)state });

            // For channel 2 and High, bit 4 is set and bit 5 is cleared, which gives 0xFFFFFFDF.
            // C# masks a uint shift count to five bits, so channels above 15 wrap.
            if (ba.Get(0))
                val |= (1u << (channel * 2));
            else
                val &= ~(1u << (channel * 2));

            if (ba.Get(1))
                val |= (1u << (channel * 2 + 1));
            else
                val &= ~(1u << (channel * 2 + 1));


            byte[] arr = BitConverter.GetBytes(val);

            this._data[4] = arr[0];
            this._data[5] = arr[1];
            this._data[6] = arr[2];
            this._data[7] = arr[3];

            var config = IoConfigurations?.FirstOrDefault(conf => conf.Pin == channel);

            if (config != null)
            {
                config.State = state;
            }
            else
            {
                this.Channel = channel;
                this.State = state;
            }
        }

        public IEnumerable<ChannelInfo> IoConfigurations { get; }
        public int Channel { get; }
        public ChannelState State { get; }

        public override string ToString()
        {
            // The single-channel constructor never assigns IoConfigurations, so this branch
            // formats Channel and State for it.
            if (IoConfigurations == null)
            {
                return base.ToString(nameof(Channel), Channel, nameof(State), State);

            }
            else

                return base.ToString(nameof(IoConfigurations), string.Join("|", this.IoConfigurations.Select(x => x.ToString())));

        }
    }
}
