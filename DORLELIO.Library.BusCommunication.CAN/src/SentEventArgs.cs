namespace DORLELIO.Library.BusCommunication.CAN
{
    using System;

    /// <summary>
    /// Event arguments for sent events.
    /// </summary>
    public class SentEventArgs : EventArgs
    {
        /// <summary>
        /// The send CAN message.
        /// </summary>
        private CANMessage _message;

        /// <summary>
        /// Initializes a new instance of the <see cref="SentEventArgs"/> class.
        /// </summary>
        /// <param name="message">The sent <see cref="CANMessage"/> object</param>
        public SentEventArgs(CANMessage message)
        {
            // The message is stored by reference; handlers see the same instance passed to the
            // back-end.
            _message = message;
        }

        /// <summary>
        /// Gets the sent CANMessage
        /// </summary>
        public CANMessage Message => _message;
    }
}
