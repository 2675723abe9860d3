// Stand-in for a Zebra label printer on its raw TCP port (9100): listens on 127.0.0.1 and keeps every job it
// receives (one per connection) in Jobs, and, run as a program, appends them to a file.
// Usage: mono ZebraPrinter.exe <port> <file>   (Ctrl+C ends it)
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace ZebraPrinter
{
    public class ZebraPrinter : IDisposable
    {
        private readonly TcpListener _listener;

        public ZebraPrinter(int port = 0)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Task.Run(Accept);
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public BlockingCollection<string> Jobs { get; } = new BlockingCollection<string>();

        private async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = await _listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                using (client)
                using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                    Jobs.Add(await reader.ReadToEndAsync());
            }
        }

        public void Dispose() => _listener.Stop();

        private static void Main(string[] args)
        {
            using (var printer = new ZebraPrinter(int.Parse(args[0])))
            {
                Console.WriteLine($"Zebra printer stand-in on 127.0.0.1:{printer.Port}, writing to {args[1]}");
                Console.CancelKeyPress += (s, e) => printer.Jobs.CompleteAdding();
                foreach (string job in printer.Jobs.GetConsumingEnumerable())
                    File.AppendAllText(args[1], job + Environment.NewLine);
            }
        }
    }
}
