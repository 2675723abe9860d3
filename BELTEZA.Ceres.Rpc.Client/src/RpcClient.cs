/*
 * Wraps a gRPC client that sends text requests to a server. Create builds the channel and stub
 * from the optional settings, so it must run before Execute. Execute links several calls with one
 * generated Id: it uploads request data over the size limit in chunks through AddData, sends the
 * final piece with Execute, then calls GetData once for each extra reply part the server reports
 * and appends the parts. Dispose closes the channel.
 */
using Grpc.Core;
using Grpc.Net.Client;
using Grpc.Net.Client.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;

namespace BELTEZA.Ceres.Rpc.Client;

public class RpcClient : IDisposable
{
    public readonly string ServerUrl;

    /// <summary>
    /// Null until Create runs; Execute throws while it is null.
    /// </summary>
    private RpcExecute.RpcExecuteClient? RpcExecuteClient;

    private GrpcChannel? Channel;

    public ILogger? Logger { get; set; }

    public int? IdleTimeout { get; set; } // Seconds

    public int? KeepAliveDelay { get; set; } // Seconds

    public int? RequestTimeout { get; set; } // Seconds

    public int? RequestRetries { get; set; }

    public int? MaxDataLength { get; set; }

    public string? Password { private get; set; }

    public string? ClientDevice { get; set; }

    public string? ClientApplication { get; set; }

    public string? ClientUser { get; set; }

    public RpcClient(string host, int port)
    {
        // Plain http, so the channel uses HTTP/2 without TLS.
        ServerUrl = $"http://{host}:{port}";

        ClientDevice = Environment.MachineName;
        ClientUser = Environment.UserName;

        AssemblyName a = Assembly.GetCallingAssembly().GetName();
        ClientApplication = $"{a.Name} {a.Version}";
    }

    public void Create()
    {
        SocketsHttpHandler httpHandler = new()
        {
            EnableMultipleHttp2Connections = true
        };

        if (IdleTimeout != null)
        {
            // Zero keeps the handler default, a positive value sets seconds, and a negative value
            // disables idle expiry.
            if (IdleTimeout != 0)
                httpHandler.PooledConnectionIdleTimeout = IdleTimeout > 0 ? TimeSpan.FromSeconds((int)IdleTimeout) : Timeout.InfiniteTimeSpan;
        }

        if (KeepAliveDelay != null)
        {
            if (KeepAliveDelay > 0)
                httpHandler.KeepAlivePingDelay = TimeSpan.FromSeconds((int)KeepAliveDelay);
        }

        if (RequestTimeout != null)
        {
            // RequestTimeout also sets the per-call deadline in Execute.
            if (RequestTimeout > 0)
                httpHandler.ConnectTimeout = TimeSpan.FromSeconds((int)RequestTimeout);
        }

        RetryPolicy? require = null;

        if (RequestRetries != null)
        {
            // With no positive retry count the policy stays null, so the default method config has
            // no retries. Backoff stays at 5 seconds because the multiplier is 1.
            if (RequestRetries > 0)
                require = new()
                {
                    MaxAttempts = RequestRetries + 1, // +First
                    InitialBackoff = TimeSpan.FromSeconds(5),
                    MaxBackoff = TimeSpan.FromSeconds(60),
                    BackoffMultiplier = 1,
                    RetryableStatusCodes = { StatusCode.Cancelled, StatusCode.DeadlineExceeded, StatusCode.Unavailable }
                };
        }

        GrpcChannelOptions channelOptions = new()
        {
            HttpHandler = httpHandler,
            DisposeHttpClient = true,
            ServiceConfig = new()
            {
                MethodConfigs = { new MethodConfig { Names = { MethodName.Default }, RetryPolicy = require } }
            }
        };

        GrpcChannel channel = GrpcChannel.ForAddress(ServerUrl, channelOptions);

        Channel = channel;
        RpcExecuteClient = new RpcExecute.RpcExecuteClient(channel);
    }

    // Closes the channel and its connections.
    public void Dispose() => Channel?.Dispose();

    /// <summary>
    /// Sends the client identity stored on this instance.
    /// </summary>
    public string? Execute(string scope, string request, string? data, int? replyContextMode = null)
    {
        return Execute(scope, request, data, ClientDevice, ClientApplication, ClientUser, replyContextMode);
    }

    public string? Execute(string scope, string request, string? data, string? clientDevice, string? clientApplication, string? clientUser, int? replyContextMode)
    {
        if (RpcExecuteClient == null)
        {
            throw new Exception("Client not created.");
        }

        // One deadline is computed for the whole exchange, so every chunk upload, the Execute call
        // and every download must finish before it.
        DateTime? deadline = RequestTimeout == null ? null : DateTime.UtcNow.AddSeconds((int)RequestTimeout);

        // A null, zero or negative limit sends all data in a single Execute call.
        int maxDataLength = MaxDataLength > 0 ? (int)MaxDataLength : 0;

        string id = Guid.NewGuid().ToString();

        // A null data argument throws here; the ! operator only silences the compiler warning.
        int dataLen = data!.Length;

        int dataPck = 0;

        if (maxDataLength > 0)
            if (dataLen > maxDataLength)
            {
                // Counts the full chunks sent ahead of the final piece. With a length of 25 and a
                // limit of 10 this gives 2 (offsets 0 and 10) and a last piece of 5. With a length
                // of 20 it gives 1, so the last piece is 10 and is never empty.
                dataPck = (dataLen - 1) / maxDataLength;

                for (int i = 0; i < dataPck; i++)
                {
                    int offset = i * maxDataLength;

                    string dataPart = data.Substring(offset, maxDataLength);

                    AddDataRequest addDataRequest = new()
                    {
                        Id = id,
                        Data = dataPart
                    };

                    RpcExecuteClient.AddData(addDataRequest, new CallOptions(deadline: deadline));

                    Logger?.LogTrace($"Add request data. Id=[{id}] Length=[{dataPart.Length}]");
                }
            }

        string dataPartLast = dataPck > 0 ? data.Substring(dataPck * maxDataLength) : data;

        // ClientDevice is always written, even when null or empty. The other keys are added only
        // when they have a value.
        string context = "ClientDevice=" + clientDevice;

        if (!string.IsNullOrEmpty(clientApplication))
            context += ";ClientApplication=" + clientApplication;

        if (!string.IsNullOrEmpty(clientUser))
            context += ";ClientUser=" + clientUser;

        if (replyContextMode != null)
            context += $";ReplyContextMode={replyContextMode}";

        ExecuteRequest executeRequest = new()
        {
            Id = id,
            Scope = scope,
            Request = request,
            Context = context,
            Data = dataPartLast
        };

        // The reply holds the first part of the result, and DataCount gives how many more parts
        // must be fetched.
        ExecuteReply reply = RpcExecuteClient.Execute(executeRequest, new CallOptions(deadline: deadline));

        string replyData = reply.Data;

        if (reply.DataCount > 0)
        {
            GetDataRequest getDataRequest = new()
            {
                Id = id
            };

            StringBuilder replyDataPart = new();

            for (int i = 0; i < reply.DataCount; i++)
            {
                // The same request, carrying only the Id, is sent DataCount times, and the parts
                // are appended in the order they arrive.
                GetDataReply getDataReply = RpcExecuteClient.GetData(getDataRequest, new CallOptions(deadline: deadline));

                replyDataPart.Append(getDataReply.Data);

                Logger?.LogTrace($"Reply data received. Id=[{id}] Length=[{getDataReply.Data.Length}]");
            }

            replyData += replyDataPart.ToString();
        }

        // RequestDataCount counts only the AddData chunks and leaves out the final piece sent with
        // Execute.
        Logger?.LogTrace($"Rpc request executed. Id=[{id}] Scope=[{scope}] Request=[{request}] DataLength=[{dataLen}] ReplyDataLength=[{replyData.Length}] RequestDataCount=[{dataPck}] ReplyDataCount=[{reply.DataCount}]");

        return replyData;
    }
}
