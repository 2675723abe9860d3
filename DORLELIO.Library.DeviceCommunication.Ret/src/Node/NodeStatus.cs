/*
 * Decodes a four-byte node status word into an operation status, an IO model and error flags.
 */
using System;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;

namespace DORLELIO.Library.DeviceCommunication.Ret.Node
{
    public class NodeStatus
    {
        private byte[] _statusField;

        public NodeStatus()
        {
            _statusField = new byte[4];
        }

        /// <summary>
        /// Copies only the first four bytes of value; an array shorter than that makes Array.Copy
        /// throw.
        /// </summary>
        public NodeStatus(byte[] value)
        {
            _statusField = new byte[4];
            Array.Copy(value, _statusField, 4);
        }

        public OperationStatus OperationStatus { get { return (OperationStatus)(_statusField[0] & 0x0F); } }
        public IOModel IOMode { get { return (IOModel)(_statusField[0] & 0xF0); } }
        /// <summary>
        /// Keeps the upper 16 bits of the value read from bytes 0 to 3, which are bytes 2 and 3 on
        /// a little-endian machine.
        /// </summary>
        public ErrorFlag ErrorFlag { get { return (ErrorFlag)(BitConverter.ToUInt32(_statusField, 0) & 0xFFFF0000); } }

        public override string ToString()
        {
            return string.Format("OperationStatus: [{0}], IOModel: [{1}], ErrorFlag: [{2}]",
                OperationStatus.ToString("G"),
                IOMode.ToString("G"),
                ErrorFlag.ToString()
                );
        }
    }
}
