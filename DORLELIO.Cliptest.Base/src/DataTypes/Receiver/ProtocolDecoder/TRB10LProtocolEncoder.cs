using Mina.Core.Buffer;
using Mina.Core.Session;
using Mina.Filter.Codec;


namespace DORLELIO.Cliptest.Base.DataTypes.Receiver.ProtocolDecoder
{
    /// <summary>
    /// Mina.NET codec filters call Encode for each message written on a session using this encoder
    /// for TRB10L receivers, and Dispose when the session closes.
    /// </summary>
    public class TRB10LProtocolEncoder : IProtocolEncoder
    {
        // =====================================================================
        // SERVICE

        //Releases any unmanaged resources used by this object. 
        public void Dispose(IoSession session)
        {
            
        }

        // Encodes higher-level message objects into binary or protocol-specific data. 
        public void Encode(IoSession session, object message, IProtocolEncoderOutput output)
        {
            
        }

    }
}
