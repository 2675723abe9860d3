namespace DORLELIO.Library.BusCommunication.CAN
{
    using System;

    /// <summary>
    /// Event arguments for received events.
    /// </summary>
    public class ReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// The received <see cref="CANMessage"/>
        /// </summary>
        private CANMessage _message;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceivedEventArgs"/> class.
        /// </summary>
        /// <param name="message">The received <see cref="CANMessage"/></param>
        public ReceivedEventArgs(CANMessage message)
        {
            // The message is stored by reference; handlers share the same instance that was
            // queued.
            _message = message;
        }

        /// <summary>
        /// Gets the received CANMessage
        /// </summary>
        public CANMessage Message => _message;
    }
}
