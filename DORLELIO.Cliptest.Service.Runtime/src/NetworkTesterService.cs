/*
 * Pings a set of hosts from a TimerTask callback and collects every outcome in an in-memory list.
 * Start stores the hosts, clears earlier results and, if no timer exists, builds a TimerTask with
 * a 2-second delay and a stop duration of durationMinutes. Its callback, TestNetworkConnection,
 * pings each host through PingServer and appends one result per host. Stop and Dispose both stop
 * the timer.
 */
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Service.Runtime
{
    public class NetworkTesterService : IDisposable
    {
        /// <summary>
        /// Grows by one entry per host on each TestNetworkConnection call and is only emptied by
        /// Start.
        /// </summary>
        private List<NetworkTesterPingReply> _replies = new List<NetworkTesterPingReply>();
        private TimerTask _timerTask = null;
        /// <summary>
        /// The caller's collection is kept by reference, so later changes to it show up in the next
        /// ping round.
        /// </summary>
        private ICollection<string> _hosts = null;
        private bool _disposed = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start(int durationMinutes, ICollection<string> hosts)
        {
            _hosts = hosts;
            _replies.Clear();
            // An existing timer is reused, so a new durationMinutes only takes effect when no
            // timer exists, such as on the first Start or after Stop.
            if (_timerTask == null)
            {
                _timerTask = new TimerTask(
                    delay: TimeSpan.FromSeconds(2),
                    task: new Action(
                        TestNetworkConnection
                    ),
                    durationToStop: TimeSpan.FromMinutes(durationMinutes)
                );
            }
            _timerTask.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop()
        {
            _timerTask?.Stop();
            // Dropping the reference makes the next Start build a fresh TimerTask with its new
            // duration.
            _timerTask = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TestNetworkConnection()
        {
            // Hosts are pinged one after another, so four unreachable hosts at 1500 ms each can
            // take about 6 seconds per round.
            foreach (string host in _hosts)
            {
                _replies.Add(PingServer(host));
            }                
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NetworkTesterPingReply PingServer(string host)
        {
            var result = new NetworkTesterPingReply();
            try
            {
                using var ping = new System.Net.NetworkInformation.Ping();
                result.PingReply = ping.Send(host, 1500);

            }
            catch (Exception ex)
            {
                // Failures such as an unresolvable host name are stored in the result rather than
                // thrown into the timer callback.
                result.Exception = ex;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!_disposed)
                {
                    if (_timerTask != null)
                    {
                        _timerTask.Stop();
                    }                        
                }                    
            }
            _disposed = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
