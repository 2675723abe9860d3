using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace DORLELIO.Cliptest.Base.Misc
{
    public static partial class Helper
    {
        /// <summary>
        /// First address of this machine in the family (empty when it has none).
        /// </summary>
        public static string GetLocalIPAddress(AddressFamily addressFamily)
        {
            return System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == addressFamily)?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Physical address of the first network interface that is up (empty when none is).
        /// </summary>
        public static string GetMACAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)?.GetPhysicalAddress().ToString() ?? string.Empty;
        }
    }
}
