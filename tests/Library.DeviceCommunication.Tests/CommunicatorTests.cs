/*
 * Runs the device communicator end to end against a Gateway object listening on loopback with the
 * given node serial numbers. The tests check setting outputs, reading inputs, input change events,
 * pings, queue draining, connection testing and the byte layout of sent frames. Connect picks two
 * free ports, starts the gateway on them, points the communicator at the gateway port and waits
 * for its Connected status; each test then disposes both. The last test skips the communicator and
 * drives the transport backend alone against one raw accepted socket.
 */
using System.Net;
using System.Net.Sockets;
using DORLELIO.Library.BusCommunication.CAN.Enums;
using DORLELIO.Library.DeviceCommunication.Ret;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using PcanGateway;

namespace Cliptest.Tests;

public class CommunicatorTests
{
    /// <summary>
    /// Binds a listener to port 0 so the system assigns an unused port, reads that port and
    /// releases it for the caller to bind.
    /// </summary>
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
        // The handler is attached before Start so that a Connected status raised during Start is
        // not missed; the wait below fails the test after five seconds.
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
            // TrySetResult keeps later InputChanged events from throwing once the first one has
            // completed the task.
            var changed = new TaskCompletionSource<(int, ChannelState)>();
            communicator.InputChanged += (s, e) => changed.TrySetResult((e.Channel, e.State));
            communicator.AddNode(4711);
            communicator.ConfigureChannels(Channels.Ch0 | Channels.Ch1, ChannelState.Low, 4711);
            communicator.SetOutput(5, ChannelState.High, 4711);

            var outputs = await communicator.ReadOutputChannelsAsync(4711);
            Assert.Equal(ChannelState.High, outputs.Single(c => c.Pin == 5).State);
            Assert.Equal(ChannelState.Low, outputs.Single(c => c.Pin == 4).State);

            // Raising input 1 on the gateway must come back both as an InputChanged event for
            // channel 1 and in a fresh read of the inputs, with input 0 still Low.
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
            // One signal per node; the lock guards the list because the handler may run on a
            // thread other than the test's.
            var both = new CountdownEvent(2);
            communicator.PingReceived += (s, e) => { lock (serials) serials.Add(e.SerialNumber); both.Signal(); };
            communicator.PingNodes();
            Assert.True(both.Wait(5000));
            // Sorted before comparing because the two nodes may answer in either order.
            Assert.Equal(new uint[] { 11, 22 }, serials.OrderBy(x => x));
            communicator.Stop();
        }
    }

    [Fact]
    public void ReceivedFramesDoNotStayQueued()
    {
        var (gateway, communicator) = Connect(11, 22);
        using (gateway)
        using (communicator)
        {
            // Three pings to two nodes give six answers.
            var answers = new CountdownEvent(6);
            communicator.PingReceived += (s, e) => answers.Signal();
            for (int i = 0; i < 3; i++) communicator.PingNodes();
            Assert.True(answers.Wait(5000));
            // The transport provider's receiving queue, which only its receiving worker reaches.
            object field(object o, string name) => o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(o)!;
            var queue = (System.Collections.ICollection)field(field(field(communicator, "_manager"), "_transportProvider"), "_receivingQueue");
            Assert.Empty(queue);
            communicator.Stop();
        }
    }

    [Fact]
    public void TestConnectionFailsWithoutGateway()
    {
        int port = FreePort();
        using var communicator = new Communicator("127.0.0.1", port, Array.Empty<uint>(), FreePort());
        // Nothing listens on the freshly released port, so the check fails and its error text
        // names the address and port it tried.
        Assert.False(communicator.TestConnection(out var error));
        Assert.Contains($"127.0.0.1:{port}", error);
    }

    [Fact]
    public void ShortCanFramesAreSentAsWhole36ByteFrames()
    {
        int gatewayPort = FreePort();
        var listener = new TcpListener(IPAddress.Loopback, gatewayPort);
        listener.Start();
        using var backend = new DORLELIO.Library.BusCommunication.CAN.PCanTcpTransportProviderBackend(
            new DORLELIO.Library.BusCommunication.CAN.PCanTcpTransportProviderBackendConfiguration(IPAddress.Loopback, IPAddress.Loopback, gatewayPort, FreePort()));
        backend.Start();
        // Blocks until the backend started above connects; the listener is then stopped since only
        // this one connection is needed.
        using var gateway = listener.AcceptSocket();
        listener.Stop();
        backend.Send(new DORLELIO.Library.BusCommunication.CAN.CANMessage(DORLELIO.Library.BusCommunication.CAN.FrameType.Standard, 0x123, new byte[] { 1, 2 }));
        backend.Send(new DORLELIO.Library.BusCommunication.CAN.CANMessage(DORLELIO.Library.BusCommunication.CAN.FrameType.Standard, 0x124, new byte[] { 3 }));
        gateway.ReceiveTimeout = 3000;
        var frames = new byte[72];
        // Reads until both 36-byte frames, 72 bytes in all, have arrived or Receive returns 0; r
        // starts at 1 only so that the loop runs at least once.
        for (int n = 0, r = 1; n < frames.Length && r > 0; n += r) r = gateway.Receive(frames, n, frames.Length - n, SocketFlags.None);
        // The second frame starts right after the first's declared length of 36 bytes.
        Assert.Equal(new byte[] { 0x00, 0x24, 0x00, 0x80 }, frames[36..40]);
        // Byte 28 of the second frame holds its single data byte, 3.
        Assert.Equal((byte)3, frames[36 + 28]);
        backend.Stop();
    }
}
