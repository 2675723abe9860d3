namespace DORLELIO.Library.BusCommunication.CAN
{
    using DORLELIO.Library.BusCommunication.CAN.Composition;
    using DORLELIO.Library.BusCommunication.CAN.Enums;
    using DORLELIO.Library.BusCommunication.CAN.Extensions;
    using DORLELIO.Library.BusCommunication.CAN.Logging;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
   
    /// <summary>
    /// The PCanTcp back-end.
    /// </summary>
    [Name("PCanTcp")]
    [Export(typeof(ITransportProviderBackend))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PCanTcpTransportProviderBackend : ITransportProviderBackend, IDisposable
    {
        /// <summary>
        /// The configuration.
        /// </summary>
        private readonly PCanTcpTransportProviderBackendConfiguration _configuration;

        /// <summary>
        /// Signal object for the <see cref="Start"/> and <see cref="Stop"/> flag.
        /// </summary>
        private readonly ManualResetEventSlim _runningSignal;

        /// <summary>
        /// Signal object for an accepted receiver connection.
        /// </summary>
        private readonly ManualResetEventSlim _receiverExistsSignal;

        /// <summary>
        /// Local endpoint
        /// </summary>
        private readonly IPEndPoint _localEndpoint;

        /// <summary>
        /// Remote endpoint
        /// </summary>
        private readonly IPEndPoint _remoteEndpoint;

        /// <summary>
        /// The connection listener.
        /// </summary>
        private Socket _listenerSocket;

        /// <summary>
        /// The receiving socket.
        /// </summary>
        private Socket _receiverSocket;

        /// <summary>
        /// Guards replacing and resetting the <see cref="_receiverSocket"/>.
        /// </summary>
        private readonly object _receiverLock = new object();

        /// <summary>
        /// The sending socket.
        /// </summary>
        private Socket _senderSocket;

        /// <summary>
        /// Flag: Has Dispose already been called?
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// The connection state.
        /// </summary>
        private ConnectionStatus _connectionState;

        /// <summary>
        /// This event is raised whenever there is a change in the connection between the client and the 
        /// CAN-gateway
        /// </summary>
        public event EventHandler<ConnectionStateEventArgs> ConnectionStatusChanged;

        /// <summary>
        /// Raises the <see cref="ConnectionStatusChanged"/> event.
        /// </summary>
        private void OnConnectionStatusChanged(ConnectionStateEventArgs e)
        {
            // Runs on whichever thread changed the state, including the accept callback and the
            // constructor.
            this.ConnectionStatusChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Gets or sets the connection status to the CAN-gateway
        /// </summary>
        public ConnectionStatus ConnectionState
        {
            get
            {
                return _connectionState;
            }
            set
            {
                // Equal values raise nothing, so subscribers see only real transitions.
                if (value == _connectionState)
                {
                    return;
                }

                _connectionState = value;
                this.OnConnectionStatusChanged(new ConnectionStateEventArgs(value));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the client if connected to the CAN-gateway.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return this.ConnectionState == ConnectionStatus.Connected;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PCanTcpTransportProviderBackend"/> class.
        /// </summary>
        /// <param name="configuration">The configuration of this TransportProviderBackend</param>
        public PCanTcpTransportProviderBackend(PCanTcpTransportProviderBackendConfiguration configuration)
        {
            // Runs before any handler can subscribe, so this first assignment raises no visible
            // event.
            this.ConnectionState = ConnectionStatus.Disconnected;
            _configuration = configuration;
            _runningSignal = new ManualResetEventSlim(false);
            _receiverExistsSignal = new ManualResetEventSlim(false);
            // A null LocalIP or RemoteIP makes these IPEndPoint constructors throw.
            _localEndpoint = new IPEndPoint(_configuration.LocalIP, _configuration.LocalPort);
            _remoteEndpoint = new IPEndPoint(_configuration.RemoteIP, _configuration.RemotePort);
            Logger.Log(LogLevels.Info, "TransportProviderBackend instantiated: " + this.ToString());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PCanTcpTransportProviderBackend"/> class.
        /// </summary>
        [ImportingConstructor]
        public PCanTcpTransportProviderBackend()
            : this(new PCanTcpTransportProviderBackendConfiguration())
        {
        }

        /// <summary>
        /// Starts the CAN socket client.
        /// </summary>
        public void Start()
        {
            // Is back-end already running?
            if (_runningSignal.IsSet)
            {
                // Only the running flag is checked, so a Start that failed and reset the flag may
                // be called again.
                throw new Exception("Back-end already running. You cannot call .Start() twice.");
            }

            // Set flag
            _runningSignal.Set();

            // Any failure rolls the running flag back and reports Disconnected instead of
            // throwing.
            try
            {
                Logger.Log(LogLevels.Info, this.ToString() + " starting...");

                // Listener
                _listenerSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Nagle is off so that short frames are not held back to be coalesced.
                _listenerSocket.NoDelay = true;
                _listenerSocket.Bind(_localEndpoint);
                // Up to 100 pending connections may wait in the backlog before being accepted.
                _listenerSocket.Listen(100);
                // The gateway connects back to this listener; received frames arrive on that
                // accepted socket.
                _listenerSocket.BeginAccept(new AsyncCallback(this.ListenerSocket_BeginAccept_Callback), _listenerSocket);
                Logger.Log(LogLevels.Info, "Listener socket instantiated.");

                // Sender
                this.SetupSendersocket();
                // SetupSendersocket catches its own errors, so this line is reached even when
                // connecting failed.
                Logger.Log(LogLevels.Info, "Sender socket instantiated.");
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Cannot instantiate or start the communication for this CAN-gateway: " + ex.Message, ex);
                // Clearing the flag lets Start be called again after a failed attempt.
                _runningSignal.Reset();
                this.ConnectionState = ConnectionStatus.Disconnected;
            }
        }

        /// <summary>
        /// Stops the CAN client.
        /// </summary>
        public void Stop()
        {
            // Any error while closing still ends in the Disconnected state.
            try
            {
                // Is back-end already running?
                if (_runningSignal.IsSet)
                {
                    Logger.Log(LogLevels.Info, this.ToString() + " stopping..");

                    // Listener
                    _listenerSocket.Close(1);
                    // Closing the listener completes the pending BeginAccept; its callback then
                    // fails in EndAccept and only logs.
                    _listenerSocket.Dispose();
                    _listenerSocket = null;
                    Logger.Log(LogLevels.Info, "Listener socket shutdown.");

                    // Sender
                    _senderSocket.Close(2);
                    // Throws if the sender socket is null, for example after a failed reset; the
                    // catch then skips the remaining cleanup.
                    _senderSocket.Dispose();
                    _senderSocket = null;
                    Logger.Log(LogLevels.Info, "Sender socket shutdown.");

                    // Receiver
                    if (_receiverSocket != null)
                    {
                        _receiverSocket.Close(2);
                        _receiverSocket.Dispose();
                        _receiverSocket = null;
                    }

                    // Resetting the receiver signal makes any later Receive call block until a new
                    // connection is accepted.
                    _runningSignal.Reset();
                    _receiverExistsSignal.Reset();

                    // Stop only reports Disconnected when the back-end was running.
                    this.ConnectionState = ConnectionStatus.Disconnected;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Cannot stop the communication for this CAN-gateway: " + ex.Message, ex);
                this.ConnectionState = ConnectionStatus.Disconnected;
            }
        }

        /// <summary>
        /// Sends a CAN message to the gateway
        /// </summary>
        /// <param name="canMessage">The CAN massage to be sent.</param>
        public void Send(CANMessage canMessage)
        {
            // Frame layout: length 2, type 2, timestamp 8, reserved 8, channel 1, DLC 1, reserved
            // 2, ID 4, data 8 bytes (zero padded).
            try
            {
                // We use PCanTcp => so a CAN message can take 35 bytes!
                // Please see the document: https://www.peak-system.com/produktcd/Pdf/English/PCANGateway-EN.pdf
                // Page: 16
                List<byte> message = new List<byte>(35);

                // Message size (2 bytes)
                message.AddRange(new byte[] { 0x00, 0x24 });

                // Message type
                message.AddRange(new byte[] { 0x00, 0x80 });

                // Timestamp (8 bytes)
                message.AddRange(new byte[8]);

                // DLC0 (8 bytes)
                message.AddRange(new byte[8]);

                // Channel
                message.Add(0x00);

                // DLC1
                message.Add((byte)canMessage.Data.Length);

                // Reserved
                message.AddRange(new byte[2]);

                // CAN-ID
                message.AddRange(BitConverter.GetBytes(canMessage.Id).Reverse());

                // FrameType
                if ((canMessage.FrameType & FrameType.RTR) == FrameType.RTR)
                {
                    // Index 24 is the most significant byte of the big-endian CAN ID, where the
                    // RTR flag sits.
                    message[24] |= 0x40;
                }

                if ((canMessage.FrameType & FrameType.Extended) == FrameType.Extended)
                {
                    // The extended flag uses the top bit of the same byte.
                    message[24] |= 0x80;
                }

                // The message (0..8 bytes)
                message.AddRange(canMessage.Data.Take(8));

                // Pad the data field to 8 bytes so the frame matches its declared length
                message.AddRange(new byte[36 - message.Count]);

                // Send
                _senderSocket.Send(message.ToArray());
                // The array is built a second time only for logging; the bytes logged equal those
                // sent.
                Logger.Log(LogLevels.Debug, "Sending: " + message.ToArray().ToFormattedString());
            }
            catch (Exception e)
            {
                // The frame is dropped, not retried; only the socket is rebuilt for later frames.
                Logger.Log(LogLevels.Error, "Message lost because of a sending error: " + e.Message, e);
                // Rebuilding raises Connecting and then WaitForRemoteConnection, which demotes a
                // Connected state.
                this.ResetSenderSocket();
            }
        }

        /// <summary>
        /// Receives a or more CAN messages from the gateway (as few as available).
        /// </summary>
        /// <returns>A list of received CAN messages.</returns>
        public IEnumerable<CANMessage> Receive()
        {
            // Wait for someone to connect
            _receiverExistsSignal.Wait();

            // The list holds at most one message per call, and is empty when nothing was read or
            // an error occurred.
            List<CANMessage> receivedMessages = new List<CANMessage>();
            Socket receiver = _receiverSocket;
            try
            {
                // We read the entire PCanTcp message => so a CAN message can take 36 bytes!
                // Please see the document: https://www.peak-system.com/produktcd/Pdf/English/PCANGateway-EN.pdf
                // Page: 16
                byte[] rawMessages = new byte[36];
                // Reads are repeated until the whole 36-byte frame has arrived.
                int received = receiver.Receive(rawMessages);
                while (received > 0 && received < rawMessages.Length)
                {
                    int count = receiver.Receive(rawMessages, received, rawMessages.Length - received, SocketFlags.None);
                    if (count == 0)
                    {
                        throw new SocketException((int)SocketError.ConnectionReset);
                    }

                    received += count;
                }

                if (received > 0)
                {
                    // The whole 36-byte frame is logged.
                    Logger.Log(LogLevels.Debug, "Receiving: " + rawMessages.ToFormattedString());

                    // We parse the frame type
                    FrameType frameType = FrameType.Standard;
                    // Flag bits sit in the top bits of byte 24, matching the encoding used in
                    // Send.
                    if ((rawMessages[24] & 0x40) == 0x40)
                    {
                        frameType |= FrameType.RTR;
                    }

                    // Bit 0x80 of byte 24 marks an extended frame.
                    if ((rawMessages[24] & 0x80) == 0x80)
                    {
                        frameType |= FrameType.Extended;
                    }

                    // Parse message
                    CANMessage canMessage = new CANMessage(
                                                            frameType,
                                                            BitConverter.ToUInt32(new byte[] { rawMessages[27], rawMessages[26], rawMessages[25], (byte)(rawMessages[24] & 0x3F) }, 0),
                                                            rawMessages.Skip(28).Take(rawMessages[21]).ToArray());
                    // A DLC above 8 in byte 21 makes the CANMessage constructor throw; the catch
                    // then resets the receiver.
                    receivedMessages.Add(canMessage);

                    // Signal
                    Logger.Log(LogLevels.Trace, $"Received message {canMessage}");
                }
            }
            catch (Exception e)
            {
                // The receiver is reset if it is still the current one, so the next Receive waits
                // for the gateway to connect again.
                Logger.Log(LogLevels.Error, "Exception receiving data", e);
                lock (_receiverLock)
                {
                    if (receiver == _receiverSocket)
                    {
                        this.ResetReceiverSocket();
                    }
                }
            }

            return receivedMessages;
        }

        /// <summary>
        /// This is the callback method for the BeginAccept method of the listener socket.
        /// </summary>
        /// <param name="result">The state of the asynchronous operation.</param>
        private void ListenerSocket_BeginAccept_Callback(IAsyncResult result)
        {
            // An accept after Stop or Dispose throws and is only logged; no new accept is queued.
            try
            {
                // This is the connection
                Socket accept = _listenerSocket.EndAccept(result);
                Logger.Log(LogLevels.Info, $"Connection attempt from: {accept.RemoteEndPoint}");

                // Only one receiving connection is kept; a newer connection replaces the older
                // one.
                lock (_receiverLock)
                {
                    if (_receiverExistsSignal.IsSet)
                    {
                        // We already got a connection, so we reset it
                        this.ResetReceiverSocket();
                    }

                    // The field is assigned after the reset, so the reset does not close this new
                    // socket.
                    _receiverSocket = accept;

                    // Set flag
                    _receiverExistsSignal.Set();
                }

                // We have accepted this connection
                Logger.Log(LogLevels.Info, "Connection attempt accepted!");

                // Start from the beginning
                _listenerSocket.BeginAccept(new AsyncCallback(this.ListenerSocket_BeginAccept_Callback), _listenerSocket);

                // Inform about connection
                this.ConnectionState = ConnectionStatus.Connected;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, $"Connection attempt failed with Exception {ex.Message}!", ex);
            }
        }

        /// <summary>
        /// Resets the <see cref="_receiverSocket"/>
        /// </summary>
        private void ResetReceiverSocket()
        {
            // Both checks are needed because Stop clears the signal and the field separately.
            if (_receiverExistsSignal.IsSet && _receiverSocket != null)
            {
                // The signal is cleared before closing so that new Receive calls block instead of
                // using the disposed socket.
                _receiverExistsSignal.Reset();
                _receiverSocket.Close();
                _receiverSocket.Dispose();
                _receiverSocket = null;
            }

            Logger.Log(LogLevels.Info, "Receiver socket reseted.");
        }

        /// <summary>
        /// Resets the <see cref="_senderSocket"/>
        /// </summary>
        private void ResetSenderSocket()
        {
            // Send failures end up here, so the old socket may already be broken.
            if (_senderSocket != null)
            {
                _senderSocket.Close();
                _senderSocket.Dispose();
                _senderSocket = null;
            }

            // Connects again at once with no delay; a failure is only logged and leaves the field
            // holding an unconnected socket.
            this.SetupSendersocket();
            Logger.Log(LogLevels.Info, "Sender socket reseted.");
        }

        /// <summary>
        /// Setups the <see cref="_senderSocket"/> and connects to the remote endpoint.
        /// </summary>
        private void SetupSendersocket()
        {
            try
            {
                // Raising Connecting here also moves a Connected state back down.
                this.ConnectionState = ConnectionStatus.Connecting;

                // Create a stream-based, TCP socket using the InterNetwork Address Family . 
                _senderSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
                {
                    NoDelay = true,
                    SendTimeout = 500,
                };

                // This connection looks a little bit different than the connection for, say, a webserver.
                // www.mydomain.com can listen on both port 80 (http) as 443 (https). The server-side socket
                // for this is a bit more complex.
                // The PCanGateway however doesn't work that way: http://www.peak-system.com/produktcd/Pdf/English/PCANGateway_UserMan_eng.pdf
                // "PCAN-GatewayTCP and PCAN-GatewayUSB devices can handle one connection with an external application through its
                // implemented TCP and UDP interface. Each of the protocols, TCP and UDP, may be activated or deactivated separately."
                // So the PCanGateway listens on one port only, no matter if this is TCP or UDP
                // Because of this, the remote endpoint is always the same
                _senderSocket.Connect(_remoteEndpoint);

                // The outgoing link is up; Connected follows only after the gateway connects to
                // the listener.
                this.ConnectionState = ConnectionStatus.WaitForRemoteConnection;
            }
            catch (Exception ex)
            {
                // The state stays at Connecting after a failed connect.
                Logger.Log(LogLevels.Error, $"Setup sender socket failed: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Returns a System.String that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents this instance.
        /// </returns>
        public sealed override string ToString()
        {
            return $"PCanTcp -> {_configuration}";
        }

        /// <summary>
        /// Tests the connection.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if can connected to remote endpoint; otherwise, <c>false</c>.
        /// </returns>
        public bool TestConnection(out string error)
        {
            try
            {
                // The constructor always sets this field, so this branch is only a guard.
                if(_remoteEndpoint == null)
                {
                    error = "Remote endpoint is null";
                    return false;
                }

                using (Socket connectionTestSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    connectionTestSocket.NoDelay = true;
                    // Both timeouts are set, but they apply to Send and Receive, not to Connect.
                    connectionTestSocket.SendTimeout = 2000;
                    connectionTestSocket.ReceiveTimeout = 2000;

                    connectionTestSocket.Connect(_remoteEndpoint);
                    connectionTestSocket.Close();
                    error = string.Empty;
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Uses the full exception text, including its stack trace, not only the message.
                error = $"Unable to connect to {_remoteEndpoint?.Address}:{_remoteEndpoint?.Port}. Exception received: {ex}";
                return false;
            }
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// If disposing equals false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="disposing">Is the call from the Dispose method?.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!_disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    if (_senderSocket != null)
                    {
                        // Dispose does not reset the signals, so a Receive already blocked in Wait
                        // stays blocked.
                        _senderSocket.Close();
                        _senderSocket.Dispose();
                        _senderSocket = null;
                    }

                    if (_receiverSocket != null)
                    {
                        _receiverSocket.Close();
                        _receiverSocket.Dispose();
                        _receiverSocket = null;
                    }

                    if (_listenerSocket != null)
                    {
                        _listenerSocket.Close();
                        _listenerSocket.Dispose();
                        _listenerSocket = null;
                    }
                }

                // Note disposing has been done.
                _disposed = true;
            }
        }

        /// <summary>
        /// Public implementation of Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            // Prevent finalizer from running.
            GC.SuppressFinalize(this);
        }
    }
}
