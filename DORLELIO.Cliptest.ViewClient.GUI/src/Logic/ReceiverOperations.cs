using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using System;

namespace DORLELIO.Cliptest.ViewClient.GUI.Logic
{
    using AsyncRS232Receiver = DORLELIO.Cliptest.Base.DataTypes.Receiver.RS232Receiver;

    /// <summary>
    /// Defines the <see cref="ReceiverOperations" />.
    /// </summary>
    public partial class ReceiverOperations : IDisposable
    {
        /// <summary>
        /// Defines the disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Defines the m_receiver.
        /// </summary>
        private AsyncRS232Receiver m_receiver;

        /// <summary>
        /// Defines the DataReceived.
        /// </summary>
        public event EventHandler<EventArgs> DataReceived;

        /// <summary>
        /// Gets a value indicating whether IsReceiving.
        /// </summary>
        public bool IsReceiving
        {
            get { return m_receiver.IsReceiving; }
        }

        /// <summary>
        /// The onDataReceived.
        /// </summary>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        protected void onDataReceived(EventArgs e)
        {
            // Skips raising the event when no listener is attached.
            if (null != DataReceived)
            {
                DataReceived(this, e);
            }
        }

        /// <summary>
        /// The Start.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool Start()
        {
            if (null != m_receiver && !m_receiver.IsReceiving)
            {
                // Subscribing before starting means results that arrive as soon as reception
                // begins are already forwarded. Any earlier subscription is removed first, so
                // repeated Start calls do not attach the handler twice.
                m_receiver.DataReceived -= m_receiver_DataReceived;
                m_receiver.DataReceived += m_receiver_DataReceived;
                m_receiver.StartReceiving();
            }
            // Reports the receiver's actual state after the attempt, so a caller sees false if
            // reception did not begin.
            return null != m_receiver && m_receiver.IsReceiving;
        }

        /// <summary>
        /// The Stop.
        /// </summary>
        public void Stop()
        {
            if (null != m_receiver && m_receiver.IsReceiving)
            {
                // Detaching before stopping means results that arrive during shutdown are no
                // longer passed on. This runs only while receiving, which keeps it paired with the
                // subscription in Start.
                m_receiver.DataReceived -= m_receiver_DataReceived;
                m_receiver.StopReceiving();
            }
        }

        /// <summary>
        /// The m_receiver_DataReceived.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        private void m_receiver_DataReceived(object sender, EventArgs e)
        {
            onDataReceived(e);
        }

        /// <summary>
        /// The Dispose.
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/>.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops.
            if (!disposed)
            {
                // The receiver is released only on explicit disposal, never on the finalizer path.
                if (disposing)
                {
                    m_receiver.Dispose();
                }

                disposed = true;
            }
        }

        /// <summary>
        /// The Dispose.
        /// </summary>
        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in der Methode "Dispose(bool disposing)" ein.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
