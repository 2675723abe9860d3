/*
 * Checks that SqlQueryNotifier.Start wraps a failed connection in an ArgumentException with the
 * SqlException inside.
 */
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using DORLELIO.Library.QueryNotification;

namespace Cliptest.Tests;

public class QueryNotificationTests
{
    [Fact]
    public void StartWithoutServerReportsTheConnectionError()
    {
        // Binding to port 0 and stopping again gives a port with nothing listening, and Connect
        // Timeout=2 keeps the failure quick.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var connection = new SqlConnection($"Data Source=127.0.0.1,{closedPort};Initial Catalog=Cliptest;User ID=cliptest;Password=x;Connect Timeout=2");
        using var notifier = new SqlQueryNotifier(new SqlCommand("SELECT Id FROM dbo.Clips", connection));

        var error = Assert.Throws<ArgumentException>(() => notifier.Start(true));

        Assert.StartsWith("Couldn't start a SqlDependency", error.Message);
        // The assertion message shows the actual inner exception when it is not a SqlException.
        Assert.True(error.InnerException is SqlException, error.InnerException?.ToString());
    }
}
