// Stand-in for System.ServiceModel.Discovery (WS-Discovery of .NET Framework): the client that probes for services.
// No WS-Discovery services answer here: a find completes without finding any endpoint.
using System.ComponentModel;

namespace System.ServiceModel.Discovery
{
    public class DiscoveryEndpoint
    {
    }

    public class UdpDiscoveryEndpoint : DiscoveryEndpoint
    {
    }

    public class FindCriteria
    {
    }

    public class FindProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public FindProgressChangedEventArgs(int progressPercentage, object userState, EndpointDiscoveryMetadata metadata) : base(progressPercentage, userState) => EndpointDiscoveryMetadata = metadata;
        public EndpointDiscoveryMetadata EndpointDiscoveryMetadata { get; }
    }

    public class FindCompletedEventArgs : AsyncCompletedEventArgs
    {
        public FindCompletedEventArgs(Exception error, bool cancelled, object userState) : base(error, cancelled, userState) { }
    }

    public class DiscoveryClient
    {
        public DiscoveryClient(DiscoveryEndpoint discoveryEndpoint) => Endpoint = discoveryEndpoint;

        public DiscoveryEndpoint Endpoint { get; }
        public event EventHandler<FindProgressChangedEventArgs> FindProgressChanged;
        public event EventHandler<FindCompletedEventArgs> FindCompleted;

        public void FindAsync(FindCriteria criteria, object userState) => FindCompleted?.Invoke(this, new FindCompletedEventArgs(null, false, userState));

        public void CancelAsync(object userState) => FindCompleted?.Invoke(this, new FindCompletedEventArgs(null, true, userState));
    }
}
