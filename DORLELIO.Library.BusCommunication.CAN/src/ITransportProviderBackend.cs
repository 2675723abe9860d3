namespace DORLELIO.Library.BusCommunication.CAN
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The interface of Transport Provider Backends.
    /// </summary>
    public interface ITransportProviderBackend : IDisposable
    {
        /// <summary>
        /// Starts the CAN Backend driver.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the CAN Backend driver.
        /// </summary>
        void Stop();

        /// <summary>
        /// Tests the connection to remote endpoint.
        /// </summary>
        /// <param name="error">If something wrong this will hold the exception information.</param>
        /// <returns><c>true</c> if can connect to remote endpoint successfully, otherwise <c>false</c></returns>
        bool TestConnection(out string error);

        /// <summary>
        /// Gets a value indicating whether the client if connected to the CAN-gateway.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Sends the specified <see cref="CANMessage"/>.
        /// </summary>
        /// <param name="canMessage">The given <see cref="CANMessage"/> to be sent.</param>
        void Send(CANMessage canMessage);

        /// <summary>
        /// Receives all queued <see cref="CANMessage"/>.
        /// </summary>
        IEnumerable<CANMessage> Receive();

        /// <summary>
        /// This event is raised whenever there is change in connection to CAN-gateway.
        /// </summary>
        event EventHandler<ConnectionStateEventArgs> ConnectionStatusChanged;
    }
}
