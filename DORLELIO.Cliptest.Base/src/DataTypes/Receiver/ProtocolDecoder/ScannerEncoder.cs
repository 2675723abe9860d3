/*
 * Provides a Mina protocol encoder that keeps no state; encoding writes nothing to the output, so
 * outgoing messages yield no bytes.
 */
using Mina.Core.Session;
using Mina.Filter.Codec;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Base.DataTypes.Receiver.ProtocolDecoder
{
    public class ScannerEncoder : IProtocolEncoder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose(IoSession session)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Encode(IoSession session, object message, IProtocolEncoderOutput output)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScannerEncoder()
        {
        }
    }
}
