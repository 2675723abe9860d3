using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Cliptest.Tests;

// The SQL Server stand-in (stubs/SqlServer) started as the README says, on a free port, with 042's Cliptest.sql (or the given database scripts) loaded.
public sealed class SqlServerStandIn : IDisposable
{
    public const string Password = "Cliptest_1";
    private readonly Process _process;
    public int Port { get; }

    public SqlServerStandIn() : this("Cliptest=042_DORLELIOCliptestServiceBackend/src/Sql/Cliptest.sql") { }

    internal SqlServerStandIn(string load)
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Cliptest.sln"))) root = Path.GetDirectoryName(root)!;
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var start = new ProcessStartInfo("/usr/bin/python3", $"stubs/SqlServer/sqlserver.py {Port} --user sa --password {Password} --load {load}")
        { WorkingDirectory = root, RedirectStandardOutput = true, UseShellExecute = false };
        _process = Process.Start(start)!;
        var line = _process.StandardOutput.ReadLine();
        Assert.True(line?.Contains("listening") == true, "the SQL Server stand-in did not start");
    }

    public string ConnectionString(string password = Password) =>
        $"data source=tcp:127.0.0.1,{Port};initial catalog=Cliptest;user id=sa;password={password};Encrypt=False";

    // SIGTERM: the stand-in stops its PostgreSQL cluster and removes its folder.
    public void Dispose()
    {
        Process.Start("kill", _process.Id.ToString())!.WaitForExit();
        _process.WaitForExit();
    }
}
