/*
 * Holds the local and remote IP addresses and ports for the PCanTcp backend, defaulting to
 * loopback, and formats them for log output.
 */
namespace DORLELIO.Library.BusCommunication.CAN
{
    using System.Net;

    public class PCanTcpTransportProviderBackendConfiguration : ITransportProviderBackendConfiguration
    {
        /// <summary>
        /// Defaults: both addresses loopback, remote port 50000, local port 25000.
        /// </summary>
        public PCanTcpTransportProviderBackendConfiguration()
            : this(IPAddress.Loopback, IPAddress.Loopback, 50000, 25000)
        {
        }

        /// <summary>
        /// The ports come remote first, then local, while the addresses come local first.
        /// </summary>
        public PCanTcpTransportProviderBackendConfiguration(IPAddress localIp, IPAddress remoteIp, int remotePort, int localPort)
        {
            LocalIP = localIp;
            RemoteIP = remoteIp;
            RemotePort = remotePort;
            LocalPort = localPort;
        }

        public IPAddress LocalIP { get; set; }

        public IPAddress RemoteIP { get; set; }

        public int LocalPort { get; set; }

        public int RemotePort { get; set; }

        public override string ToString()
        {
            return $"Local-IP: {LocalIP} | Remote-IP: {RemoteIP} | Local-Port: {LocalPort} | Remote-Port: {RemotePort}";
        }
    }
}
