/*
 * Carries the new connection status to handlers of a connection-state change event.
 */
namespace DORLELIO.Library.BusCommunication.CAN
{
    using DORLELIO.Library.BusCommunication.CAN.Enums;
    using System;

    public class ConnectionStateEventArgs : EventArgs
    {
        public ConnectionStateEventArgs(ConnectionStatus connectionState)
        {
            this.ConnectionState = connectionState;
        }

        /// <summary>
        /// Fixed at construction.
        /// </summary>
        public ConnectionStatus ConnectionState { get; }
    }
}
