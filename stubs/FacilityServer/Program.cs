// Starts the facility stand-in as its own program: FacilityServer [port (4840)] [processes file (processes.csv)]
// [results file (results.xml)]; it serves opc.tcp://127.0.0.1:<port> until Ctrl+C or SIGTERM.
namespace FacilityServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 4840;
            using var server = new FacilityOpcServer();
            if (args.Length > 1) server.ProcessesFile = args[1];
            if (args.Length > 2) server.ResultsFile = args[2];
            server.Start($"opc.tcp://127.0.0.1:{port}");
            Console.WriteLine($"Facility server at opc.tcp://127.0.0.1:{port}");

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (_, _) => stop.Set();
            stop.Wait();
        }
    }
}
