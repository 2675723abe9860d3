// Stand-in for Mina.NET's serial transport, over System.IO.Ports.SerialPort.
using System.IO.Ports;
using System.Net;
using Mina.Core.Buffer;
using Mina.Core.Filterchain;
using Mina.Core.Future;
using Mina.Core.Service;
using Mina.Core.Session;

namespace Mina.Transport.Serial
{
    public class SerialEndPoint : EndPoint
    {
        public SerialEndPoint(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            PortName = portName;
            BaudRate = baudRate;
            Parity = parity;
            DataBits = dataBits;
            StopBits = stopBits;
        }

        public string PortName { get; }
        public int BaudRate { get; }
        public Parity Parity { get; }
        public int DataBits { get; }
        public StopBits StopBits { get; }

        public override string ToString() => PortName;
    }

    public class SerialConnector : IoConnector
    {
        private readonly List<SerialSession> _sessions = new List<SerialSession>();

        public event EventHandler<IoSessionEventArgs> SessionOpened;
        public event EventHandler<IoSessionEventArgs> SessionClosed;
        public event EventHandler<IoSessionMessageEventArgs> MessageReceived;
        public event EventHandler<IoSessionExceptionEventArgs> ExceptionCaught;

        public IoServiceStatistics Statistics { get; } = new IoServiceStatistics();

        public IConnectFuture Connect(EndPoint remoteEP)
        {
            var future = new ConnectFuture();
            var ep = (SerialEndPoint)remoteEP;
            Task.Run(() =>
            {
                try
                {
                    var port = new SerialPort(ep.PortName, ep.BaudRate, ep.Parity, ep.DataBits, ep.StopBits);
                    port.Open();
                    var session = new SerialSession(this, port);
                    lock (_sessions)
                        _sessions.Add(session);
                    SessionOpened?.Invoke(this, new IoSessionEventArgs(session));
                    future.SetSession(session);
                    session.Start();
                }
                catch (Exception e)
                {
                    future.SetException(e);
                }
            });
            return future;
        }

        internal void OnMessage(SerialSession session, object message)
        {
            Statistics.Read(0, 1);
            MessageReceived?.Invoke(this, new IoSessionMessageEventArgs(session, message));
        }

        internal void OnException(SerialSession session, Exception e) => ExceptionCaught?.Invoke(this, new IoSessionExceptionEventArgs(session, e));

        internal void OnClosed(SerialSession session)
        {
            lock (_sessions)
                _sessions.Remove(session);
            SessionClosed?.Invoke(this, new IoSessionEventArgs(session));
        }

        public void Dispose()
        {
            SerialSession[] sessions;
            lock (_sessions)
                sessions = _sessions.ToArray();
            foreach (var s in sessions)
                s.Close(true);
        }
    }

    /// <summary>
    /// This stub's session has no way to write to the port, while a Mina.NET session sends writes
    /// through its filter chain.
    /// </summary>
    internal class SerialSession : IoSession
    {
        private readonly SerialConnector _connector;
        private readonly SerialPort _port;
        private int _closed;

        public SerialSession(SerialConnector connector, SerialPort port)
        {
            _connector = connector;
            _port = port;
            FilterChain = new IoFilterChain(m => _connector.OnMessage(this, m));
        }

        public IoFilterChain FilterChain { get; }

        public bool Connected => _closed == 0;

        /// <summary>Reads the port on a background task until it is closed; each read passes the filter chain.</summary>
        public void Start() => Task.Run(async () =>
        {
            var buf = new byte[4096];
            try
            {
                int n;
                while ((n = await _port.BaseStream.ReadAsync(buf, 0, buf.Length)) > 0)
                {
                    _connector.Statistics.Read(n, 0);
                    try
                    {
                        FilterChain.FireMessageReceived(this, IoBuffer.Wrap(buf[..n]));
                    }
                    catch (Exception e)
                    {
                        _connector.OnException(this, e);
                    }
                }
            }
            catch (Exception e) when (Connected)
            {
                _connector.OnException(this, e);
            }
            catch
            {
                // the port was closed by Close
            }
            Close(true);
        });

        /// <summary>
        /// rightNow is ignored and the port closes at once either way; in Mina.NET, Close(false)
        /// first lets queued writes flush.
        /// </summary>
        public void Close(bool rightNow)
        {
            if (Interlocked.Exchange(ref _closed, 1) != 0)
                return;
            _port.Close();
            FilterChain.FireSessionClosed(this);
            _connector.OnClosed(this);
        }
    }
}
