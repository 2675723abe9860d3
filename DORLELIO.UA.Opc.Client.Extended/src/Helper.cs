using System;
using System.Net.Sockets;
using Opc.Ua;

namespace DORLELIO.UA.Opc.Client.Extended
{
    internal static class Helper
    {
        /// <summary>
        /// Client configuration built in code (no configuration file).
        /// </summary>
        internal static ApplicationConfiguration CreateClientConfiguration(string applicationName)
        {
            return new ApplicationConfiguration
            {
                ApplicationName = applicationName,
                ApplicationUri = @"urn:" + Environment.MachineName + ":Northwind:" + applicationName.Replace(" ", string.Empty),
                ApplicationType = ApplicationType.Client,
                ClientConfiguration = new ClientConfiguration { DefaultSessionTimeout = 60000 }
            };
        }

        /// <summary>
        /// True if a TCP connection to the host and port opens within the timeout.
        /// </summary>
        internal static bool IsHostAndPortOnline(string host, int port, int timeoutMilliseconds = 2000)
        {
            try
            {
                using var client = new TcpClient();
                return client.ConnectAsync(host, port).Wait(timeoutMilliseconds) && client.Connected;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
