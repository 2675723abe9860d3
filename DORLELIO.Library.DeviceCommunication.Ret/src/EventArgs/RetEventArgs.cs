/*
 * Carries data for three kinds of events: an input channel changing state, a message ready to
 * send, and a ping identified by a serial number. Each class only stores its constructor arguments
 * and exposes them read-only.
 */
using System;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.EventArgs
{
    public class InputChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// node defaults to null, so Node is null whenever the caller names no node.
        /// </summary>
        public InputChangedEventArgs(int channel, ChannelState state, Node.Node node = null)
        {
            Channel = channel;
            State = state;
            Node = node;
        }

        public int Channel { get; }

        public ChannelState State { get; }

        public Node.Node Node { get; }

    }
    public class MessageToSendEventArgs : System.EventArgs
    {
        #region Class members
        private Message _message;

        public MessageToSendEventArgs(Message message)
        {
            _message = message;
        }
        #endregion

        #region Class properties

        public Message Message { get { return _message; } }

        #endregion

    }

    public class PingEventArgs : System.EventArgs
    {
        public uint SerialNumber { get; }

        public PingEventArgs(uint serialNumber)
        {
            SerialNumber = serialNumber;
        }
    }
}
