/*
 * Tests the static Communication client against a SignalR hub hosted in-process on a loopback
 * port. TestControlHub answers Subscribe and SendDataToServer with JSON DataContainer strings, and
 * on a send it also pushes a ServiceInfo container to the caller. Because Communication is static,
 * each test removes its event handlers in a finally block, and DisposeAsync aborts the client
 * before the host goes down.
 */
using System.Net;
using System.Net.Sockets;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

namespace Cliptest.Tests;

/// <summary>
/// Hub with the methods and message form of the service's ControlHub (045): a JSON DataContainer in, one out.
/// </summary>
public class TestControlHub : Hub
{
    /// <summary>
    /// This field is static because the hub is created per call; the test reads the client Id that
    /// the last Subscribe carried.
    /// </summary>
    public static string LastClientId;

    public string Subscribe(object data)
    {
        // The argument arrives as a JSON string whose Data field holds a serialized
        // SubscribeMessage.
        var container = JsonConvert.DeserializeObject<DataContainer>(data.ToString());
        LastClientId = Helper.Deserialize<SubscribeMessage>(container.Data).ClientId;
        return JsonConvert.SerializeObject(new DataContainer(container.ProcessAction, null) { Result = new ResultMessage(ResultCode.SUCCESS) });
    }

    public async Task<string> SendDataToServer(object data)
    {
        var container = JsonConvert.DeserializeObject<DataContainer>(data.ToString());
        // The push to the caller comes before the return value and is expected to raise
        // Communication.DataChanged with a ServiceInfo container.
        await Clients.Caller.SendAsync("SendDataToClient", JsonConvert.SerializeObject(new DataContainer(ProcessActions.ServiceInfo, null)));
        // The reply echoes the incoming action and data with a SUCCESS result.
        return JsonConvert.SerializeObject(new DataContainer(container.ProcessAction, container.Data) { Result = new ResultMessage(ResultCode.SUCCESS) });
    }

    public void Unsubscribe(string connectionId) { }
}

public sealed class CommunicationTests : IAsyncLifetime
{
    private WebApplication _app;
    private int _port;

    public async Task InitializeAsync()
    {
        var builder = WebApplication.CreateBuilder();
        // With port 0 Kestrel picks a free port, which is read back from app.Urls after start.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Services.AddSignalR();
        _app = builder.Build();
        _app.MapHub<TestControlHub>("/controlhub");
        await _app.StartAsync();
        _port = new Uri(_app.Urls.First()).Port;
    }

    public async Task DisposeAsync()
    {
        Communication.AbortClient();
        await _app.DisposeAsync();
    }

    [Fact]
    public async Task TestConnectionReachesTheHubAndFailsOnAClosedPort()
    {
        Assert.True(await Communication.TestConnection("127.0.0.1", _port));

        // A listener bound to port 0 and stopped again yields a port with nothing listening on it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var failed = new TaskCompletionSource<ProcessActions>();
        // TrySetResult keeps only the first action raised if the event fires more than once.
        EventHandler<ExceptionOccuredEventArgs> handler = (s, e) => failed.TrySetResult(e.ProcessAction);
        Communication.ExceptionOccured += handler;
        try
        {
            Assert.False(await Communication.TestConnection("127.0.0.1", closedPort));
            // WaitAsync fails the test with a timeout if no exception event arrives within five
            // seconds.
            Assert.Equal(ProcessActions.CheckConnection, await failed.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        }
        finally
        {
            Communication.ExceptionOccured -= handler;
        }
    }

    [Fact]
    public async Task SubscribeAndSendReachTheHubAndItsAnswersComeBack()
    {
        var responses = new List<DataContainer>();
        var changed = new TaskCompletionSource<DataContainer>();
        var subscribed = new TaskCompletionSource();
        var answered = new TaskCompletionSource();
        // Responses are told apart by action: Subscribe completes the subscription wait, and
        // ScannerMessage completes the answer wait.
        EventHandler<DataExchangeEventArgs> onResponse = (s, e) =>
        {
            responses.Add(e.Data);
            if (e.Data.ProcessAction == ProcessActions.Subscribe) subscribed.TrySetResult();
            if (e.Data.ProcessAction == ProcessActions.ScannerMessage) answered.TrySetResult();
        };
        EventHandler<ClientCallbackEventArgs> onChanged = (s, e) => changed.TrySetResult(e.DataContainer);
        Communication.ResponseReceived += onResponse;
        Communication.DataChanged += onChanged;
        try
        {
            Communication.ServiceUri = Helper.GetHttpUri("127.0.0.1", _port);
            Communication.Subscribe("client-1", "1.0", ClientType.ViewClient);
            await subscribed.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.True(Communication.IsSubscribed);
            Assert.Equal("client-1", TestControlHub.LastClientId);

            Communication.SendData(new DataContainer(ProcessActions.ScannerMessage, Helper.Serialize(new ClientMessage("scan", ClientMessageType.Simulation))));
            await answered.Task.WaitAsync(TimeSpan.FromSeconds(10));
            // The ScannerMessage reply is the hub's echo, so its ClientMessage must still read
            // scan.
            Assert.Equal("scan", Helper.Deserialize<ClientMessage>(responses.Last().Data).Message);
            Assert.Equal(ProcessActions.ServiceInfo, (await changed.Task.WaitAsync(TimeSpan.FromSeconds(10))).ProcessAction);
        }
        finally
        {
            Communication.ResponseReceived -= onResponse;
            Communication.DataChanged -= onChanged;
        }
    }
}
