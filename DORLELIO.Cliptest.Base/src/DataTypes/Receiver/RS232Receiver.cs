/*
 * Listens on a serial port through a Mina serial connector and raises each decoded clip status as
 * a DataReceived event. The constructor creates the connector and subscribes to its message event.
 * StartReceiving runs the connect step on a worker task and waits a bounded time for it. That step
 * awaits the connect future and adds a codec filter, chosen by the configured protocol, to the
 * session. m_ConnectFuture, written by the worker, is what StopReceiving later uses to close the
 * session, and GetInfo reports the connector's statistics as XML.
 */
using Mina.Core.Filterchain;
using Mina.Core.Future;
using Mina.Core.Service;
using Mina.Core.Session;
using Mina.Filter.Codec;
using Mina.Transport.Serial;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Base.DataTypes.Receiver
{
    public class RS232Receiver : IClipReceiver, IDisposable
    {

        #region Members

        private bool m_Disposed;
        private IoConnector m_Connector;
        private IConnectFuture m_ConnectFuture;
        private ReceiverSetting m_Settings;

        /// <summary>
        /// Timeout in seconds, passed to TimeSpan.FromSeconds in StartReceiving.
        /// </summary>
        private const int m_ConnectingTimeout = 5;

        #endregion

        #region Properties

        /// <summary>
        /// Becomes true only after the codec filter has been added in StartReceivingAsync, and
        /// false on timeout, failure or stop.
        /// </summary>
        public bool IsReceiving { get; private set; } = false;

        public string Name => m_Settings.Name;

        public ReceiverType ReceiverType => ReceiverType.ComPort;

        public ReceiverStatistic Statistic { get; } = new ReceiverStatistic();

        #endregion

        #region Events

        public event EventHandler<ClipReceivedEventArgs> DataReceived;

        private void OnDataReceived(ClipReceivedEventArgs e)
        {
            DataReceived?.Invoke(this, e);
        }

        public event EventHandler<RS232ReceiverErrorOccuredEventArgs> ErrorOccured;

        private void OnErrorOccured(RS232ReceiverErrorOccuredEventArgs e)
        {
            ErrorOccured?.Invoke(this, e);
        }

        #endregion


        #region Konstruktors

        public RS232Receiver(ReceiverSetting settings)
        {
            m_Settings = settings;
            m_Connector = new SerialConnector();
            // Registered once for the connector, so messages from its session arrive here without
            // any per-session subscription.
            m_Connector.MessageReceived += Session_MessageReceived;
        }

        #endregion

        #region Methods

        public string GetComPortName() => m_Settings.ComPort.PortName;

        public void StartReceiving()
        {
            try
            {
                // Wait returns false after 5 seconds without cancelling the task, so the worker
                // may still finish and set IsReceiving to true afterwards.
                if (!Task.Factory.StartNew(StartReceivingAsync).Wait(TimeSpan.FromSeconds(m_ConnectingTimeout)))
                {
                    Logger.Log(LogLevels.Warn, "Couldn't connect to receiving device " + m_Settings.ComPort.PortName + "!");
                    IsReceiving = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions inside the worker are caught there, so this path mainly sees ones
                // surfacing from Wait, which wraps task exceptions in an AggregateException.
                Logger.Log(LogLevels.Error, ex.Message, ex);
                IsReceiving = false;
                OnErrorOccured(new RS232ReceiverErrorOccuredEventArgs(ex));
            }
        }

        private void Session_MessageReceived(object sender, IoSessionMessageEventArgs e)
        {
            // Counted before the type check, so messages that are not a ClipStatus are included in
            // the count.
            Statistic.ReceivedMessages++;
            ClipStatus status = e.Message as ClipStatus;

            if (status == null)
            {
                return;
            }

            if (m_Settings.InvertClipStates)
            {
                // A State of 0 becomes NotPressed and any other value becomes Pressed; the decoded
                // object is changed in place before it is raised.
                status.State = status.State == 0 ? ClipState.NotPressed : ClipState.Pressed;
            }
            OnDataReceived(new ClipReceivedEventArgs(status));
        }

        public System.Xml.Linq.XElement GetInfo()
        {
            XElement result = new XElement(nameof(RS232Receiver));

            // If any step throws, the elements already added stay and an Error element holding the
            // exception is appended.
            try
            {
                // Records the filter type's name, not which protocol codec was chosen.
                result.Add(new XElement("ProtocolCodec", nameof(ProtocolCodecFilter)));
                result.Add(new XElement("IsReceiving", IsReceiving));
                result.Add(new XElement("LastSuccIOTime", m_Connector.Statistics.LastIoTime));
                result.Add(new XElement("ReadMessages", m_Connector.Statistics.ReadMessages));
                result.Add(new XElement("ReadMessagesThroughput", m_Connector.Statistics.ReadMessagesThroughput));
                result.Add(new XElement("LargestReadMessagesThroughput", m_Connector.Statistics.LargestReadMessagesThroughput));
                result.Add(new XElement("BytesRead", m_Connector.Statistics.ReadBytes));
                result.Add(new XElement("BytesReadThroughput", m_Connector.Statistics.ReadBytesThroughput));
                result.Add(new XElement("LargestBytesReadThroughput", m_Connector.Statistics.LargestReadBytesThroughput));
                result.Add(Misc.Helper.Serialize(m_Settings, false));
            }
            catch (Exception e)
            {
                result.Add(new XElement("Error", e));
            }

            return result;

        }

        #region Dispose

        public void StopReceiving()
        {
            try
            {
                // The session is closed only when a connection was actually made; Close(true)
                // closes it immediately rather than after pending writes.
                if (m_ConnectFuture != null && m_ConnectFuture.Connected && m_ConnectFuture.Session != null)
                {
                    m_ConnectFuture.Session.Close(true);
                    m_Connector.Dispose();
                }
                // Cleared even when no session existed, so a failed or never-started connection
                // also ends in the stopped state.
                IsReceiving = false;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.ClipReceiving);
                IsReceiving = false;
                OnErrorOccured(new RS232ReceiverErrorOccuredEventArgs(ex));
            }
        }

        /// <summary>
        /// m_Disposed makes repeated calls do nothing. Because m_Connector is nulled, a later
        /// StartReceiving reaches StartReceivingAsync, which then does nothing, so Wait succeeds
        /// without any log.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_Disposed)
            {
                return;
            }

            if (disposing)
            {
                m_Connector.Dispose();
                m_Connector = null;
                m_ConnectFuture = null;
                m_Settings = null;
            }
            m_Disposed = true;
        }

        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie den Bereinigungscode in der Methode "Dispose(bool disposing)" ein.
            Dispose(true);
            // Tells the runtime that cleanup has already run, so the object need not be finalized.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Runs synchronously on the worker task started by StartReceiving and blocks while the
        /// connection is made.
        /// </summary>
        private void StartReceivingAsync()
        {
            if (m_Connector != null)
            {
                try
                {
                    Logger.Log(LogLevels.Trace, "Connecting to " + m_Settings.ComPort.PortName);

                    // The setting enums are cast directly to the System.IO.Ports types, so their
                    // numeric values must match those enums.
                    m_ConnectFuture = m_Connector.Connect(new SerialEndPoint(m_Settings.ComPort.PortName, (int)m_Settings.ComPort.BaudRate, (System.IO.Ports.Parity)m_Settings.ComPort.Parity, (int)m_Settings.ComPort.DataBits, (System.IO.Ports.StopBits)m_Settings.ComPort.StopBits));

                    // Blocks until the connect attempt ends; if it failed, the Session use below
                    // ends in an exception that the catch turns into IsReceiving = false.
                    m_ConnectFuture.Await();

                    switch (m_Settings.Protocol)
                    {
                        case ReceiverProtocols.TRB10L:
                            // The filter is registered under the protocol's ToString name, for
                            // example "TRB10L".
                            m_ConnectFuture.Session.FilterChain.AddLast(m_Settings.Protocol.ToString(), new ProtocolCodecFilter(
                                new ProtocolDecoder.TRB10LProtocolEncoder(),
                                new ProtocolDecoder.TRB10LProtocolDecoder()
                            ));
                            break;
                        case ReceiverProtocols.TRB10S:
                            m_ConnectFuture.Session.FilterChain.AddLast(m_Settings.Protocol.ToString(), new ProtocolCodecFilter(
                                new ProtocolDecoder.TRB10SProtocolEncoder(),
                                new ProtocolDecoder.TRB10SProtocolDecoder()
                            ));
                            break;
                        default:
                            // Any other protocol value falls back to the TRB10S codec, while the
                            // filter still carries the configured protocol's name.
                            Logger.Log(LogLevels.Warn, string.Format("Unknown receiver protocol {0}, using TRB10S.", m_Settings.Protocol));
                            m_ConnectFuture.Session.FilterChain.AddLast(m_Settings.Protocol.ToString(), new ProtocolCodecFilter(
                                new ProtocolDecoder.TRB10SProtocolEncoder(),
                                new ProtocolDecoder.TRB10SProtocolDecoder()
                            ));
                            break;
                    }

                    // Set only once the codec is in place, so messages can be decoded into
                    // ClipStatus values.
                    IsReceiving = true;

                    Logger.Log(LogLevels.Trace, "Connected to " + m_Settings.ComPort.PortName);
                }
                catch (Exception e)
                {
                    // Connect failures are logged at Trace level only and do not raise
                    // ErrorOccured.
                    Logger.Log(LogLevels.Trace, "Couldn't connect to receiving device " + m_Settings.ComPort.PortName + ": " + e.Message, e);
                    IsReceiving = false;
                }
            }
        }
        #endregion

    }
}
