using System.Net;
using System.Net.Sockets;
using DORLELIO.Cliptest.Interface.AlbeRel;

namespace Cliptest.Tests;

public class AlbeRelTests
{
    [Fact]
    public async Task ConnectionTestOpensTheMesChannelAndTimesOutWhenTheMesSaysNothing()
    {
        // a MES that accepts the connection, reads what comes and never answers
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var url = $"net.tcp://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/BECWCFService/";
        var received = new MemoryStream();
        var silentMes = Task.Run(async () =>
        {
            using var socket = await listener.AcceptTcpClientAsync();
            var buffer = new byte[4096];
            int n;
            while ((n = await socket.GetStream().ReadAsync(buffer)) > 0) lock (received) received.Write(buffer, 0, n);
        });
        using var processor = new AutomationProcessor();
        processor.Init(new Settings { ConnectionString = url, IdProductionLine = "L1" }, TestBackend.Create().Backend, out _);

        var connected = await Task.Run(() => processor.TestConnection(out var error) ? null : error);

        listener.Stop();
        // the channel's open (net.tcp preamble with the service address) waits 5 s for an answer; the test gives up at 5 s
        Assert.Equal("Connection test timed out", connected);
        string sent;
        lock (received) sent = System.Text.Encoding.UTF8.GetString(received.ToArray());
        Assert.Contains(url, sent);
    }
}
