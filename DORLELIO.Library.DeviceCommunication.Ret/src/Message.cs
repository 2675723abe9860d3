/*
 * Wraps a 32-bit message id and a fixed eight-byte payload. The id's low byte is exposed as the
 * request class, and its second byte, combined with payload bytes 0 to 2, as the node address.
 * Subclasses read further fields from the payload and pass tag/value pairs to ToString(params
 * object[]) for a one-line description.
 */
using System;
using System.Text;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;
using DORLELIO.Library.BusCommunication.CAN.Extensions;

namespace DORLELIO.Library.DeviceCommunication.Ret
{
    public abstract class Message
    {
        // Private data //

        private const uint RequestClassMask = 0x000000FFu;
        private const uint ReceiverMask = 0x0000FF00u;

        protected uint _id;
        protected byte[] _data;

        // Constructors //

        public Message(uint id)
            : this(id, new byte[8])
        {
        }

        public Message(uint id, byte[] data)
        {
            // Copy to local data
            _id = id;
            _data = new byte[8];
            // The payload is always copied into a new eight-byte buffer, zero-padding shorter
            // input; input longer than eight bytes makes Array.Copy throw.
            Array.Copy(data, _data, data.Length);
        }

        // Properties //

        public uint Id
        {
            get { return _id; }
        }

        public byte[] Data
        {
            // Returns the internal buffer itself, so writing to it changes this message.
            get { return _data; }
        }

        public RequestClass RequestClass
        {
            get { return (RequestClass)(byte)(RequestClassMask & _id); }
        }

        public NodeAddress Address
        {
            // For id 0x00010502 the receiver byte is 0x05.
            get { return new NodeAddress((byte)((ReceiverMask & _id) >> 8), _data[0], _data[1], _data[2]); }
        }

        // Public methods //

        public override string ToString()
        {
            return ToString(new object[] { });
        }

        public string ToString(params object[] args)
        {
            // args must be multiple of two in order to build pairs of tag & value
            if (args.Length % 2 != 0)
            {
                throw new ArgumentException(nameof(args));
            }

            StringBuilder sb = new StringBuilder();
            // Pairs become "Tag: [value]" joined by ", ", so Channel, 3, State, X gives "Channel:
            // [3], State: [X]".
            for (int i = 0; i < args.Length; i += 2)
            {
                if (i == 0)
                {
                    sb.AppendFormat("{0}: [{1}]", args[i], args[i + 1]);
                }
                else
                {
                    sb.AppendFormat(", {0}: [{1}]", args[i], args[i + 1]);
                }
            }

            return args.Length != 0 
                ? string.Format("{0:50} -> (Address: [{1}], {2} | Data: [{3}])", GetType().Name, Address, sb, _data.ToFormattedString())
                : string.Format("{0:50} -> (Address: [{1}] | Data: [{2}])", GetType().Name, Address, _data.ToFormattedString());
        }
    }
}
