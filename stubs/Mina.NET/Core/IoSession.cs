// Stand-in for Mina.NET's session types.
using Mina.Core.Filterchain;

namespace Mina.Core.Session
{
    public interface IoSession
    {
        IoFilterChain FilterChain { get; }

        /// <summary>
        /// Returns nothing in this stub, while Mina.NET's Close returns a close future to wait on.
        /// </summary>
        void Close(bool rightNow);
    }

    public class IoSessionEventArgs : EventArgs
    {
        public IoSessionEventArgs(IoSession session) => Session = session;

        public IoSession Session { get; }
    }

    public class IoSessionMessageEventArgs : IoSessionEventArgs
    {
        public IoSessionMessageEventArgs(IoSession session, object message) : base(session) => Message = message;

        public object Message { get; }
    }

    public class IoSessionExceptionEventArgs : IoSessionEventArgs
    {
        public IoSessionExceptionEventArgs(IoSession session, Exception exception) : base(session) => Exception = exception;

        public Exception Exception { get; }
    }
}
