// Stand-in for the online product activation server (GET api\ProductActivation\Get?licenseKey=..&installationId=..)
// that 055's licensing wizard asks: a small HTTP listener on 127.0.0.1 that knows no licence, so it refuses
// every request: NOT_FOUND for a well-formed licence key and installation id, BADREQUEST otherwise.
// Start: ActivationServer [port]   (the wizard's ProductActivationViewModel.ActivationServerURL points at it)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Cliptest.Stubs;

public sealed class ActivationServer : IDisposable
{
    private readonly TcpListener _listener;

    public ActivationServer(int port = 0)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        _ = AcceptAsync();
    }

    public string Url => $"http://127.0.0.1:{((IPEndPoint)_listener.LocalEndpoint).Port}/";

    public void Dispose() => _listener.Stop();

    private async Task AcceptAsync()
    {
        try
        {
            while (true)
                _ = AnswerAsync(await _listener.AcceptTcpClientAsync());
        }
        catch (Exception e) when (e is ObjectDisposedException or SocketException)
        {
        }
    }

    private static async Task AnswerAsync(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = await reader.ReadLineAsync() ?? string.Empty;
            while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
            {
            }
            string body = Answer(requestLine) + "\r\n";
            byte[] response = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n{body}");
            await stream.WriteAsync(response);
        }
    }

    private static string Answer(string requestLine)
    {
        string[] parts = requestLine.Split(' ');
        if (parts.Length < 2 || parts[0] != "GET")
            return "BADREQUEST";
        string[] pathAndQuery = Uri.UnescapeDataString(parts[1]).Replace('\\', '/').Split('?');
        if (!pathAndQuery[0].EndsWith("api/ProductActivation/Get", StringComparison.OrdinalIgnoreCase) || pathAndQuery.Length < 2)
            return "BADREQUEST";
        var query = pathAndQuery[1].Split('&').Select(p => p.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
        bool IsHex(string key, int length) => query.TryGetValue(key, out string value) && value.Length == length && value.All(Uri.IsHexDigit);
        return IsHex("licenseKey", 12) && IsHex("installationId", 16) ? "NOT_FOUND" : "BADREQUEST";
    }

    public static void Main(string[] args)
    {
        using var server = new ActivationServer(args.Length > 0 ? int.Parse(args[0]) : 0);
        Console.WriteLine($"Activation server stand-in listening on {server.Url}");
        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
        stop.Wait();
    }
}
