// Stand-in for Mina.NET's protocol codec filter: received bytes are decoded into messages for the next filter.
using Mina.Core.Buffer;
using Mina.Core.Filterchain;
using Mina.Core.Session;

namespace Mina.Filter.Codec
{
    public interface IProtocolEncoderOutput
    {
        void Write(object encodedMessage);
    }

    public interface IProtocolDecoderOutput
    {
        void Write(object message);
    }

    public interface IProtocolEncoder
    {
        void Encode(IoSession session, object message, IProtocolEncoderOutput output);

        void Dispose(IoSession session);
    }

    public interface IProtocolDecoder
    {
        void Decode(IoSession session, IoBuffer input, IProtocolDecoderOutput output);

        void Dispose(IoSession session);
    }

    /// <summary>
    /// Only received bytes pass through this stub's filter and the encoder is never used on them,
    /// while Mina.NET's codec filter also encodes written messages.
    /// </summary>
    public class ProtocolCodecFilter : IoFilter
    {
        private readonly IProtocolEncoder _encoder;
        private readonly IProtocolDecoder _decoder;

        public ProtocolCodecFilter(IProtocolEncoder encoder, IProtocolDecoder decoder)
        {
            _encoder = encoder;
            _decoder = decoder;
        }

        public void MessageReceived(IoSession session, object message, Action<object> next)
        {
            if (message is not IoBuffer input)
            {
                next(message);
                return;
            }
            var output = new DecoderOutput();
            _decoder.Decode(session, input, output);
            foreach (var m in output.Messages)
                next(m);
        }

        public void SessionClosed(IoSession session)
        {
            _encoder.Dispose(session);
            _decoder.Dispose(session);
        }

        private class DecoderOutput : IProtocolDecoderOutput
        {
            public List<object> Messages { get; } = new List<object>();

            public void Write(object message) => Messages.Add(message);
        }
    }

    /// <summary>
    /// Keeps received bytes until DoDecode has consumed them; DoDecode is called again while it
    /// returns true and bytes remain.
    /// </summary>
    public abstract class CumulativeProtocolDecoder : IProtocolDecoder
    {
        /// <summary>
        /// This stub keeps one leftover buffer for each decoder instance, shared by every session
        /// that uses it, while Mina.NET keeps each session's leftover bytes in that session's
        /// attributes.
        /// </summary>
        private IoBuffer _buffer;

        public void Decode(IoSession session, IoBuffer input, IProtocolDecoderOutput output)
        {
            var buf = _buffer == null ? input : _buffer.Concat(input);
            _buffer = null;
            while (buf.HasRemaining)
            {
                int oldPos = buf.Position;
                if (!DoDecode(session, buf, output))
                    break;
                if (buf.Position == oldPos)
                    throw new InvalidOperationException("DoDecode() can't return true when buffer is not consumed.");
            }
            if (buf.HasRemaining)
                _buffer = buf;
        }

        protected abstract bool DoDecode(IoSession session, IoBuffer input, IProtocolDecoderOutput output);

        public virtual void Dispose(IoSession session) => _buffer = null;
    }
}
