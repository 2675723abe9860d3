/*
 * Holds the outcome of one ping attempt: PingServer fills either PingReply, when the send
 * returned, or Exception, when it threw, so exactly one of the two is non-null in its results.
 * TimestampRequest is a separate slot that defaults to DateTime.MinValue.
 */
using System;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Service.Runtime
{
    public class NetworkTesterPingReply
    {
        /// <summary>
        /// Stays DateTime.MinValue until a caller assigns it; PingServer does not set it.
        /// </summary>
        DateTime _timestampRequest = DateTime.MinValue;
        public DateTime TimestampRequest
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _timestampRequest;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _timestampRequest = value;
            }
        }

        /// <summary>
        /// Null when the send threw an exception.
        /// </summary>
        PingReply _pingReply = null;
        public PingReply PingReply
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _pingReply;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _pingReply = value;
            }
        }

        /// <summary>
        /// Null after a send that returned, including one that timed out, since that comes back as
        /// a reply status.
        /// </summary>
        Exception _exception = null;
        public Exception Exception
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _exception;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _exception = value;
            }
        }
    }
}
