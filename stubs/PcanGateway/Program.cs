// Stand-in for a PEAK PCAN-Ethernet gateway with "Ret" IO nodes: starts Gateway on 127.0.0.1.
// Usage: PcanGateway <listenPort> <hostPort> <nodeSerial>...  (Ctrl+C ends it)
using PcanGateway;

using var gateway = new Gateway(int.Parse(args[0]), int.Parse(args[1]), args.Skip(2).Select(uint.Parse).ToArray());
gateway.Start();
Console.WriteLine($"PCAN gateway stand-in on 127.0.0.1:{args[0]}, sending to port {args[1]}, nodes: {string.Join(", ", args.Skip(2))}");
var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
stop.Wait();
