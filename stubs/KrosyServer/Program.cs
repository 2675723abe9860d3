// Starts the Krosy stand-in: KrosyServer [port (51234)] [data file (krosy-data.csv)] [results file (krosy-results.xml)], on 127.0.0.1.
using KrosyServer;

using var server = new Server(args.Length > 0 ? int.Parse(args[0]) : 51234, args.Length > 1 ? args[1] : "krosy-data.csv", args.Length > 2 ? args[2] : "krosy-results.xml");
Console.WriteLine($"Krosy stand-in listening on 127.0.0.1:{server.Port}");
await Task.Delay(Timeout.Infinite);
