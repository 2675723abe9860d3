/*
 * Runs the RPC client against a gRPC service hosted in-process on a loopback port. It checks that
 * request data longer than MaxDataLength is sent in pieces and that a reply split over several
 * messages is joined back together.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using BELTEZA.Ceres.Rpc.Client;
using Grpc.Core;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Cliptest.Tests;

// Answers from the request's content: "scope/request/context/data" reversed, sent back in chunks of 5.
public class ReversingRpcServer : RpcExecute.RpcExecuteBase
{
    /// <summary>
    /// These fields are static so their state outlives each call, since ASP.NET Core gRPC creates a
    /// service instance per call. AddData pieces are kept per request Id until Execute takes them.
    /// </summary>
    public static readonly ConcurrentDictionary<string, StringBuilder> Added = new();
    public static readonly ConcurrentDictionary<string, ConcurrentQueue<string>> Replies = new();
    public static int AddCalls;

    public override Task<AddDataReply> AddData(AddDataRequest request, ServerCallContext context)
    {
        Interlocked.Increment(ref AddCalls);
        Added.GetOrAdd(request.Id, _ => new StringBuilder()).Append(request.Data);
        return Task.FromResult(new AddDataReply());
    }

    public override Task<ExecuteReply> Execute(ExecuteRequest request, ServerCallContext context)
    {
        // TryRemove both reads and clears the pieces, so a reused Id starts empty. The pieces come
        // before Execute's own Data, so the reversed reply matches only if they arrived in order.
        string data = (Added.TryRemove(request.Id, out var added) ? added.ToString() : "") + request.Data;
        string answer = new string($"{request.Scope}/{request.Request}/{request.Context}/{data}".Reverse().ToArray());
        // For a 12-character answer the chunks have 5, 5 and 2 characters. The first goes back in
        // Data with DataCount 2, and the other two wait in the queue.
        var chunks = answer.Chunk(5).Select(c => new string(c)).ToList();
        Replies[request.Id] = new ConcurrentQueue<string>(chunks.Skip(1));
        return Task.FromResult(new ExecuteReply { Data = chunks[0], DataCount = chunks.Count - 1 });
    }

    public override Task<GetDataReply> GetData(GetDataRequest request, ServerCallContext context)
    {
        // Each GetData hands out the next queued chunk, in the order Execute cut them.
        Replies[request.Id].TryDequeue(out string data);
        return Task.FromResult(new GetDataReply { Data = data });
    }
}

public class RpcClientTests
{
    [Fact]
    public async Task ExecuteSendsDataInPartsAndJoinsTheReply()
    {
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        // With port 0 Kestrel picks a free port, which is read back from app.Urls. HTTP/2 alone is
        // set because gRPC needs it and no TLS is configured.
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => l.Protocols = HttpProtocols.Http2));
        builder.Services.AddGrpc();
        await using var app = builder.Build();
        app.MapGrpcService<ReversingRpcServer>();
        await app.StartAsync();
        int port = new Uri(app.Urls.First()).Port;

        var client = new RpcClient("127.0.0.1", port) { MaxDataLength = 4, RequestTimeout = 10, ClientDevice = "ST1", ClientApplication = "Cliptest", ClientUser = "op" };
        client.Create();
        // Execute returns its string synchronously, so it runs on a pool thread while the test
        // awaits it.
        string reply = await Task.Run(() => client.Execute("Clip", "Test", "0123456789"));

        Assert.Equal(new string("Clip/Test/ClientDevice=ST1;ClientApplication=Cliptest;ClientUser=op/0123456789".Reverse().ToArray()), reply);
        // With MaxDataLength 4, the ten data characters must cause exactly two AddData calls
        // before Execute.
        Assert.Equal(2, ReversingRpcServer.AddCalls);
        await app.StopAsync();
    }
}
