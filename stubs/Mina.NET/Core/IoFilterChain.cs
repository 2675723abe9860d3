// Stand-in for Mina.NET's filter chain: received messages pass the filters in order, then reach the handler.
using Mina.Core.Session;

namespace Mina.Core.Filterchain
{
    public interface IoFilter
    {
        /// <summary>Handles a received message and passes what it makes of it to <paramref name="next"/>.</summary>
        void MessageReceived(IoSession session, object message, Action<object> next);

        void SessionClosed(IoSession session);
    }

    public class IoFilterChain
    {
        private readonly List<KeyValuePair<string, IoFilter>> _filters = new List<KeyValuePair<string, IoFilter>>();
        private readonly Action<object> _handler;

        public IoFilterChain(Action<object> handler) => _handler = handler;

        public void AddLast(string name, IoFilter filter)
        {
            // A name that is already in the chain is added again as a second entry here;
            // Mina.NET's chain rejects a duplicate name with an exception.
            lock (_filters)
                _filters.Add(new KeyValuePair<string, IoFilter>(name, filter));
        }

        public void FireMessageReceived(IoSession session, object message)
        {
            IoFilter[] filters;
            lock (_filters)
                filters = _filters.Select(f => f.Value).ToArray();
            Pass(session, filters, 0, message);
        }

        private void Pass(IoSession session, IoFilter[] filters, int index, object message)
        {
            if (index == filters.Length)
                _handler(message);
            else
                filters[index].MessageReceived(session, message, m => Pass(session, filters, index + 1, m));
        }

        public void FireSessionClosed(IoSession session)
        {
            lock (_filters)
                foreach (var f in _filters)
                    f.Value.SessionClosed(session);
        }
    }
}
