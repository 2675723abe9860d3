namespace DORLELIO.Library.BusCommunication.CAN
{
    using DORLELIO.Library.BusCommunication.CAN.Logging;
    using System;
    using System.Collections.Concurrent;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// This class queues and dispatches CAN messages through the selected
    /// transport provider back-end.
    /// </summary>
    public class TransportProvider : IDisposable
    {
        private readonly ITransportProviderBackend _transportProviderBackend;

        /// <summary>
        /// Number of incoming messages
        /// </summary>
        private long _inCount;

        /// <summary>
        /// Number of outgoing messages
        /// </summary>
        private long _outCount;

        /// <summary>
        /// Flag: Has Dispose already been called?
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Each worker has its own source so the workers can be stopped separately.
        /// </summary>
        private CancellationTokenSource _stopSendingTokenSource;
        private CancellationTokenSource _stopReceivingTokenSource;

        /// <summary>
        /// Buffer for transmitting packages.
        /// </summary>
        private BlockingCollection<CANMessage> _sendingQueue;

        /// <summary>
        /// Buffer for receiving packages.
        /// </summary>
        private BlockingCollection<CANMessage> _receivingQueue;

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
            this.ConnectionStatusChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransportProvider"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="transportProviderBackend">The transport provider back-end.</param>
        public TransportProvider(string title, ITransportProviderBackend transportProviderBackend)
        {
            this.Title = title;
            // Subscribes before the field is set; Dispose removes this handler again.
            transportProviderBackend.ConnectionStatusChanged += this.TransportProviderBackend_ConnectionStatusChanged;
            _transportProviderBackend = transportProviderBackend;
        }

        private void TransportProviderBackend_ConnectionStatusChanged(object sender, ConnectionStateEventArgs e)
        {
            this.OnConnectionStatusChanged(e);
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="TransportProvider"/> is running.
        /// </summary>
        /// <value>
        ///   <c>true</c> if running; otherwise, <c>false</c>.
        /// </value>
        public bool Running { get; private set; }

        /// <summary>
        /// Gets the number of incoming messages
        /// </summary>
        public long MessagesIn => _inCount;

        /// <summary>
        /// Gets the number of outgoing messages
        /// </summary>
        public long MessagesOut => _outCount;

        /// <summary>
        /// Gets the title of this client.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Gets a value indicating whether the client if connected to the CAN-gateway.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // This is null only when the back-end is null; a null back-end reads as not
                // connected.
                var connected = _transportProviderBackend?.IsConnected;
                return connected.HasValue ? (bool)connected : false;
            }
        }

        /// <summary>
        /// Starts the CAN socket client.
        /// </summary>
        public void Start()
        {
            Logger.Log(LogLevels.Info, $"{this} -> Starting TransportProvider...");

            // New queues on each Start drop frames that were still queued from an earlier run.
            _sendingQueue = new BlockingCollection<CANMessage>();
            _receivingQueue = new BlockingCollection<CANMessage>();

            // Counters are reset on every Start, so they count only the current run.
            _inCount = 0;
            _outCount = 0;

            // Sending thread
            _stopSendingTokenSource = new CancellationTokenSource();
            // The workers start before the back-end, so the receiving worker first blocks until a
            // receiver connects.
            Task.Factory.StartNew(this.SendingWorker);

            // Receiving thread
            _stopReceivingTokenSource = new CancellationTokenSource();
            // Receiving blocks a thread in Receive; the Task.Factory default scheduler may run it
            // on a pool thread.
            Task.Factory.StartNew(this.ReceivingWorker);

            // Start the TransportProviderBackend
            _transportProviderBackend.Start();

            // Running is set even when the back-end caught a start failure.
            this.Running = true;
        }

        /// <summary>
        /// Stops the CAN client.
        /// </summary>
        public void Stop()
        {
            // A receiving worker blocked inside the back-end's Receive sees the cancel only after
            // that call returns.
            _stopSendingTokenSource?.Cancel();
            _stopReceivingTokenSource?.Cancel();

            this.Running = false;
            // The queues are not cleared; frames left in them are dropped by the next Start.
            _transportProviderBackend?.Stop();
            Logger.Log(LogLevels.Info, $"{this} -> TransportProvider stopped.");
        }

        /// <summary>
        /// Testes the connection to the remote endpoint.
        /// </summary>
        /// <param name="error">If connection is not possible this will hold the exception message from received exception.</param>
        /// <returns><c>true</c> if can connect to remote endpoint, otherwise <c>false</c></returns>
        public bool TestConnection(out string error)
        {
            return _transportProviderBackend.TestConnection(out error);
        }

        /// <summary>
        /// Sends the specified CAN message.
        /// </summary>
        /// <param name="message">The CAN message to be sent.</param>
        public void Send(CANMessage message)
        {
            // Does nothing before the first Start; after Stop, frames are still queued but no
            // worker sends them.
            _sendingQueue?.Add(message);
        }

        /// <summary>
        /// Sending packages thread method.
        /// </summary>
        private void SendingWorker()
        {
            var token = _stopSendingTokenSource.Token;
            var sendingQueue = _sendingQueue;
            try
            {
                while (!token.IsCancellationRequested)
                {
                    // Wait for queue to receive a package (or cancel)
                    CANMessage message = sendingQueue.Take(token);

                    if (message != null)
                    {
                        Logger.Log(LogLevels.Debug, $"{this} -> Sending CAN Message: {message}");
                        // Back-end send errors are caught inside the back-end, so Sent and the
                        // counter follow even for a lost frame.
                        _transportProviderBackend.Send(message);
                        this.OnSent(new SentEventArgs(message));
                        // Interlocked keeps the count correct while other threads read it.
                        Interlocked.Add(ref _outCount, 1);
                    }
                }
            }
            catch (OperationCanceledException e)
            {
                // A normal Stop also ends here, so it is logged at error level.
                Logger.Log(LogLevels.Error, $"{this} -> Sending worker was canceled: {e.Message}", e);
            }
            catch (ThreadAbortException e)
            {
                Logger.Log(LogLevels.Error, $"{this} -> Sending worker was killed: {e.Message}", e);
            }
        }

        /// <summary>
        /// Receiving packages thread method.
        /// </summary>
        private void ReceivingWorker()
        {
            var token = _stopReceivingTokenSource.Token;
            var receivingQueue = _receivingQueue;
            try
            {
                while (!token.IsCancellationRequested)
                {
                    // Blocks until the back-end returns; an empty result simply loops again.
                    foreach (CANMessage message in _transportProviderBackend.Receive())
                    {
                        Logger.Log(LogLevels.Debug, $"{this} -> Receiving CAN Message: {message}");
                        receivingQueue.Add(message, token);
                        // The handler runs on the receiving thread; a slow handler delays further
                        // reads.
                        this.OnReceived(new ReceivedEventArgs(receivingQueue.Take(token)));
                        Interlocked.Add(ref _inCount, 1);
                    }
                }
            }
            catch (SocketException e)
            {
                // The back-end catches receive errors itself, so this catch sees only exceptions
                // raised outside its own handling.
                Logger.Log(LogLevels.Error, $"{this} -> Socket error: {e.Message}", e);
            }
            catch (OperationCanceledException e)
            {
                Logger.Log(LogLevels.Error, $"{this} -> Receiving worker was killed: {e.Message}", e);
            }
        }

        /// <summary>
        /// Occurs after the data has been sent to the server.
        /// </summary>
        public event EventHandler<SentEventArgs> Sent;

        /// <summary>
        /// Raises the <see cref="Sent"/> event.
        /// </summary>
        /// <param name="e">The <see cref="SentEventArgs"/> instance containing the event data.</param>
        protected virtual void OnSent(SentEventArgs e)
        {
            // Raised on the sending worker thread.
            this.Sent?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when data has been received from the server.
        /// </summary>
        public event EventHandler<ReceivedEventArgs> Received;

        /// <summary>
        /// Raises the <see cref="Received" /> event.
        /// </summary>
        /// <param name="e">The <see cref="ReceivedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnReceived(ReceivedEventArgs e)
        {
            // Raised on the receiving worker thread.
            this.Received?.Invoke(this, e);
        }

        /// <summary>
        /// Returns a System.String that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return $"TransportProvider '{this.Title}': {_transportProviderBackend}";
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
                    _transportProviderBackend.ConnectionStatusChanged -= this.TransportProviderBackend_ConnectionStatusChanged;
                    // The back-end is disposed before the tokens are cancelled, so workers may
                    // still reach the disposed back-end.
                    _transportProviderBackend?.Dispose();
                    _stopSendingTokenSource?.Cancel();
                    _stopSendingTokenSource?.Dispose();
                    _stopReceivingTokenSource?.Cancel();
                    _stopReceivingTokenSource?.Dispose();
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
