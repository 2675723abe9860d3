/*
 * Holds a node address made of a base byte and three level bytes, each level split into a high and
 * a low nibble. The fields have no setters, so equality, hashing and cloning all work on the four
 * bytes fixed at construction. ToString writes the bytes as hex, while Parse and TryParse read a
 * "base:l1.l2.l3" string of decimal parts.
 */
using System;

namespace DORLELIO.Library.DeviceCommunication.Ret.Node
{
    public class NodeAddress : ICloneable
    {
        #region Static Class members
        /// <summary>
        /// Returns a new all-zero address on every access, and its Level is -1.
        /// </summary>
        public static NodeAddress None { get { return new NodeAddress(0, 0, 0, 0); } }
        #endregion

        #region Class members
        private byte _base;

        private byte _l1;

        private byte _l2;

        private byte _l3;

        public NodeAddress(byte @base, byte l1, byte l2, byte l3)
        {
            _base = @base;
            _l1 = l1;
            _l2 = l2;
            _l3 = l3;
        }
        #endregion

        #region Class properties

        public byte Base { get { return _base; } }
        public byte L1 { get { return _l1; } }
        /// <summary>
        /// The _IO properties keep the high nibble of a level byte and the _SC properties the low
        /// nibble, e.g. L1 = 0x3A gives L1_IO 0x30 and L1_SC 0x0A.
        /// </summary>
        public byte L1_IO { get { return (byte)(_l1 & 0xF0); } }
        public byte L1_SC { get { return (byte)(_l1 & 0x0F); } }
        public byte L2 { get { return _l2; } }
        public byte L2_IO { get { return (byte)(_l2 & 0xF0); } }
        public byte L2_SC { get { return (byte)(_l2 & 0x0F); } }
        public byte L3 { get { return _l3; } }
        public byte L3_IO { get { return (byte)(_l3 & 0xF0); } }
        public byte L3_SC { get { return (byte)(_l3 & 0x0F); } }

        /// <summary>
        /// Returns -1 when Base is 0, otherwise the count of non-zero levels before the first zero
        /// one; e.g. base 5, L1 2, L2 0, L3 7 gives 1, since L3 is never checked once L2 is zero.
        /// </summary>
        public int Level
        {
            get
            {
                if (_base == 0x00) return -1;
                if (L1 == 0x00) return 0;
                else if (L2 == 0x00) return 1;
                else if (L3 == 0x00) return 2;
                return 3;
            }
        }
        #endregion

        #region Operation overloads
        public override string ToString()
        {
            return string.Format("{0:X2}:{1:X2}.{2:X2}.{3:X2}", _base, L1, L2, L3);
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a NodeAddress compares unequal.
            NodeAddress address = obj as NodeAddress;
            if (ReferenceEquals(address, null)) return false;
            return this.Base == address.Base && this.L1 == address.L1 && this.L2 == address.L2 && this.L3 == address.L3;
        }

        public object Clone()
        {
            return new NodeAddress(_base, _l1, _l2, _l3);
        }

        /// <summary>
        /// Compares fields directly; a null operand equals only another null.
        /// </summary>
        public static bool operator ==(NodeAddress a, NodeAddress b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            return a.Base == b.Base && a.L1 == b.L1 && a.L2 == b.L2 && a.L3 == b.L3;
        }

        public static bool operator !=(NodeAddress a, NodeAddress b)
        {
            return !(a == b);
        }

        public override int GetHashCode()
        {
            // Packs the four bytes into one int, so two addresses share a hash exactly when all
            // four bytes match, in line with Equals.
            return BitConverter.ToInt32(new byte[] { Base, L1, L2, L3 }, 0);
        }

        /// <summary>
        /// Each part goes through byte.TryParse and so must be a decimal number from 0 to 255;
        /// "300" or "0A" raises FormatException.
        /// </summary>
        public static NodeAddress Parse(string nodeAddressString)
        {
            // Empty pieces are dropped, so "12::1.2.3" splits like "12:1.2.3". Text after a second
            // colon is ignored, and a string with no colon throws IndexOutOfRangeException at
            // parts[1].
            var parts = nodeAddressString.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
            var addressPart = parts[0];

            byte address;
            if (!byte.TryParse(addressPart, out address))
            {
                throw new FormatException(string.Format("Bad can address part: {0}", addressPart));
            }

            var p = parts[1].Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            byte l1;
            if (!byte.TryParse(p[0], out l1))
            {
                throw new FormatException(string.Format("Bad L1 address part: {0}", p[0]));
            }

            byte l2;
            if (!byte.TryParse(p[1], out l2))
            {
                throw new FormatException(string.Format("Bad L2 address part: {0}", p[1]));
            }

            byte l3;
            if (!byte.TryParse(p[2], out l3))
            {
                throw new FormatException(string.Format("Bad L3 address part: {0}", p[2]));
            }

            return new NodeAddress(address, l1, l2, l3);
        }

        /// <summary>
        /// Turns every exception from Parse, including one caused by a null string or too few
        /// parts, into false with a null result.
        /// </summary>
        public static bool TryParse(string nodeAddressString, out NodeAddress nodeAddress)
        {
            try
            {
                NodeAddress p = Parse(nodeAddressString);
                nodeAddress = p;
                return true;
            }
            catch
            {
                nodeAddress = null;
                return false;
            }
        }
        #endregion
    }
}
