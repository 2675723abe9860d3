/*
 * Decodes fixed 14-byte frames into ClipStatus messages, taking the press state from byte 5 and an
 * uppercase hex address from bytes 8 to 11; returning true lets the cumulative base decode any
 * leftover bytes again.
 */
using System;
using Mina.Core.Buffer;
using Mina.Core.Session;
using Mina.Filter.Codec;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes.Receiver.ProtocolDecoder
{
    public class TRB10LProtocolDecoder : CumulativeProtocolDecoder
    {
        protected override bool DoDecode(IoSession session, IoBuffer input, IProtocolDecoderOutput output)
        {
            if (input.Remaining >= 14)
            {
                ClipStatus clipStatus = new ClipStatus();
                byte[] array = new byte[14];
                input.Get(array, 0, 14);
                // Zero or any non-multiple of 16 counts as Pressed: 0x21 gives Pressed, 0x20 gives
                // NotPressed.
                if (array[5] == 0 || array[5] % 16 != 0)
                {
                    clipStatus.State = ClipState.Pressed;
                }
                else
                {
                    clipStatus.State = ClipState.NotPressed;
                }
                byte[] array2 = new byte[4];
                Array.Copy(array, 8, array2, 0, 4);
                string address = BitConverter.ToString(array2).Replace("-", "");
                clipStatus.Address = address;
                output.Write(clipStatus);
                return true;
            }
            // False keeps a short frame buffered until more bytes arrive.
            return false;
        }
    }
}
