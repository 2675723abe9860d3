// Starts the Ceres stand-in: CeresServer [port (45150)] [orders file (orders.csv)] [results file (results.jsonl)], on 127.0.0.1.
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace CeresServer;

public static class Program
{
    public static WebApplication Build(int port, CeresOptions options)
    {
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port, l => l.Protocols = HttpProtocols.Http2));
        builder.Services.AddGrpc();
        builder.Services.AddSingleton(options);
        var app = builder.Build();
        app.MapGrpcService<CeresService>();
        return app;
    }

    public static void Main(string[] args)
    {
        var options = new CeresOptions();
        if (args.Length > 1) options.OrdersFile = args[1];
        if (args.Length > 2) options.ResultsFile = args[2];
        Build(args.Length > 0 ? int.Parse(args[0]) : 45150, options).Run();
    }
}
