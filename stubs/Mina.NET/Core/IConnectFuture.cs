// Stand-in for Mina.NET's connect future.
using Mina.Core.Session;

namespace Mina.Core.Future
{
    public interface IConnectFuture
    {
        /// <summary>The connected session; rethrows the error when the connect failed.</summary>
        IoSession Session { get; }

        bool Connected { get; }

        IConnectFuture Await();
    }

    public class ConnectFuture : IConnectFuture
    {
        private readonly TaskCompletionSource<IoSession> _result = new TaskCompletionSource<IoSession>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// Blocks until the connect ends here; Mina.NET's Session returns null while still pending.
        /// </summary>
        public IoSession Session => _result.Task.GetAwaiter().GetResult();

        public bool Connected => _result.Task.IsCompletedSuccessfully;

        public IConnectFuture Await()
        {
            ((IAsyncResult)_result.Task).AsyncWaitHandle.WaitOne();
            return this;
        }

        internal void SetSession(IoSession session) => _result.TrySetResult(session);

        internal void SetException(Exception exception) => _result.TrySetException(exception);
    }
}
