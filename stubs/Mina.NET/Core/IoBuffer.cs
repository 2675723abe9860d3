// Stand-in for Mina.NET's IoBuffer: a byte array read from Position up to Limit.
using System.Text;

namespace Mina.Core.Buffer
{
    public class IoBuffer
    {
        private readonly byte[] _data;

        public IoBuffer(byte[] data)
        {
            _data = data;
            Limit = data.Length;
        }

        public static IoBuffer Wrap(byte[] data) => new IoBuffer(data);

        public int Position { get; private set; }

        public int Limit { get; }

        public int Remaining => Limit - Position;

        public bool HasRemaining => Remaining > 0;

        public IoBuffer Get(byte[] dst, int offset, int length)
        {
            if (length > Remaining)
                throw new InvalidOperationException("Buffer underflow.");
            Array.Copy(_data, Position, dst, offset, length);
            Position += length;
            return this;
        }

        /// <summary>Reads up to a NUL byte (consumed) or the limit.</summary>
        public string GetString(Encoding encoding)
        {
            int end = Array.IndexOf(_data, (byte)0, Position, Remaining);
            int length = (end < 0 ? Limit : end) - Position;
            string s = encoding.GetString(_data, Position, length);
            Position = end < 0 ? Limit : end + 1;
            return s;
        }

        /// <summary>A new buffer holding this buffer's remaining bytes followed by those of <paramref name="more"/>.</summary>
        public IoBuffer Concat(IoBuffer more) => new IoBuffer([.. _data[Position..Limit], .. more._data[more.Position..more.Limit]]);
    }
}
