/*
 * Decodes fixed 7-byte frames into ClipStatus messages, reading the press state from byte 1 and an
 * uppercase hex address from bytes 2 to 5.
 */
using System;
using Mina.Core.Buffer;
using Mina.Core.Session;
using Mina.Filter.Codec;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes.Receiver.ProtocolDecoder
{
    public class TRB10SProtocolDecoder : CumulativeProtocolDecoder
    {
        protected override bool DoDecode(IoSession session, IoBuffer input, IProtocolDecoderOutput output)
        {
            // With fewer than 7 bytes, the cumulative base keeps them buffered until more arrive.
            if (input.Remaining < 7)
            {
                return false;
            }
            ClipStatus clipStatus = new ClipStatus();
            byte[] array = new byte[7];
            input.Get(array, 0, 7);
            // Zero or any non-multiple of 16 counts as NotPressed: 0x21 gives NotPressed, 0x20
            // gives Pressed.
            if (array[1] == 0 || array[1] % 16 != 0)
            {
                clipStatus.State = ClipState.NotPressed;
            }
            else
            {
                clipStatus.State = ClipState.Pressed;
            }
            clipStatus.Address = BitConverter.ToString(array, 2, 4).Replace("-", "");
            output.Write(clipStatus);
            return true;
        }
    }
}
