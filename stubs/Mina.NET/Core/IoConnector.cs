// Stand-in for Mina.NET's connector and its statistics.
using System.Net;
using Mina.Core.Future;
using Mina.Core.Session;

namespace Mina.Core.Service
{
    public interface IoConnector : IDisposable
    {
        event EventHandler<IoSessionEventArgs> SessionOpened;
        event EventHandler<IoSessionEventArgs> SessionClosed;
        event EventHandler<IoSessionMessageEventArgs> MessageReceived;
        event EventHandler<IoSessionExceptionEventArgs> ExceptionCaught;

        IoServiceStatistics Statistics { get; }

        IConnectFuture Connect(EndPoint remoteEP);
    }

    public class IoServiceStatistics
    {
        private readonly DateTime _start = DateTime.Now;

        public DateTime LastIoTime { get; private set; }
        public long ReadBytes { get; private set; }
        public long ReadMessages { get; private set; }
        public double ReadBytesThroughput { get; private set; }
        public double ReadMessagesThroughput { get; private set; }
        public double LargestReadBytesThroughput { get; private set; }
        public double LargestReadMessagesThroughput { get; private set; }

        /// <summary>Counts read bytes and messages; throughputs are per second since the connector was made.</summary>
        internal void Read(int bytes, int messages)
        {
            lock (this)
            {
                LastIoTime = DateTime.Now;
                ReadBytes += bytes;
                ReadMessages += messages;
                // Throughput here is the average since the statistics were made, counting at least
                // one second; Mina.NET's statistics recompute it from the counts of each
                // calculation interval.
                double seconds = Math.Max((LastIoTime - _start).TotalSeconds, 1);
                ReadBytesThroughput = ReadBytes / seconds;
                ReadMessagesThroughput = ReadMessages / seconds;
                LargestReadBytesThroughput = Math.Max(LargestReadBytesThroughput, ReadBytesThroughput);
                LargestReadMessagesThroughput = Math.Max(LargestReadMessagesThroughput, ReadMessagesThroughput);
            }
        }
    }
}
