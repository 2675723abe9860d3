using System.Net;
using System.Net.Sockets;
using DORLELIO.Library.BusCommunication.CAN.Enums;
using DORLELIO.Library.DeviceCommunication.Ret;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using PcanGateway;

namespace Cliptest.Tests;

public class CommunicatorTests
{
    private static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Starts a communicator through the PCAN TCP transport to a gateway stand-in holding the given nodes.</summary>
    private static (Gateway, Communicator) Connect(params uint[] serials)
    {
        int gatewayPort = FreePort(), hostPort = FreePort();
        var gateway = new Gateway(gatewayPort, hostPort, serials);
        gateway.Start();
        var communicator = new Communicator("127.0.0.1", gatewayPort, Array.Empty<uint>(), hostPort);
        var connected = new ManualResetEventSlim();
        communicator.ConnectionStatusChanged += (s, e) => { if (e.ConnectionState == ConnectionStatus.Connected) connected.Set(); };
        Assert.True(communicator.Start());
        Assert.True(connected.Wait(5000));
        return (gateway, communicator);
    }

    [Fact]
    public async Task NodeOutputIsSetAndInputIsRead()
    {
        var (gateway, communicator) = Connect(4711);
        using (gateway)
        using (communicator)
        {
            var changed = new TaskCompletionSource<(int, ChannelState)>();
            communicator.InputChanged += (s, e) => changed.TrySetResult((e.Channel, e.State));
            communicator.AddNode(4711);
            communicator.ConfigureChannels(Channels.Ch0 | Channels.Ch1, ChannelState.Low, 4711);
            communicator.SetOutput(5, ChannelState.High, 4711);

            var outputs = await communicator.ReadOutputChannelsAsync(4711);
            Assert.Equal(ChannelState.High, outputs.Single(c => c.Pin == 5).State);
            Assert.Equal(ChannelState.Low, outputs.Single(c => c.Pin == 4).State);

            gateway.SetInput(4711, 1, true);
            Assert.Equal((1, ChannelState.High), await changed.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            var inputs = await communicator.ReadInputChannelsAsync(4711);
            Assert.Equal(ChannelState.High, inputs.Single(c => c.Pin == 1).State);
            Assert.Equal(ChannelState.Low, inputs.Single(c => c.Pin == 0).State);
            communicator.Stop();
        }
    }

    [Fact]
    public void PingIsAnsweredByEveryNodeOnTheBus()
    {
        var (gateway, communicator) = Connect(11, 22);
        using (gateway)
        using (communicator)
        {
            var serials = new List<uint>();
            var both = new CountdownEvent(2);
            communicator.PingReceived += (s, e) => { lock (serials) serials.Add(e.SerialNumber); both.Signal(); };
            communicator.PingNodes();
            Assert.True(both.Wait(5000));
            Assert.Equal(new uint[] { 11, 22 }, serials.OrderBy(x => x));
            communicator.Stop();
        }
    }

    [Fact]
    public void TestConnectionFailsWithoutGateway()
    {
        int port = FreePort();
        using var communicator = new Communicator("127.0.0.1", port, Array.Empty<uint>(), FreePort());
        Assert.False(communicator.TestConnection(out var error));
        Assert.Contains($"127.0.0.1:{port}", error);
    }
}
