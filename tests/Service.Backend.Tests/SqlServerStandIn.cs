using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
#if NETFRAMEWORK
using System.Data.SqlClient;
#else
using Microsoft.Data.SqlClient;
#endif

namespace Cliptest.Tests;

// The SQL Server stand-in (stubs/SqlServer) started as the README says, on a free port that it takes itself (port 0), with 042's Cliptest.sql (or the given database scripts) loaded.
public sealed class SqlServerStandIn : IDisposable
{
    public const string Password = "Cliptest_1";
    private readonly Process _process;
    public int Port { get; }

    public SqlServerStandIn() : this("Cliptest=DORLELIO.Cliptest.Service.Backend/src/Sql/Cliptest.sql") { }

    internal SqlServerStandIn(string load)
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Cliptest.sln"))) root = Path.GetDirectoryName(root)!;
        var start = new ProcessStartInfo("/usr/bin/python3", $"stubs/SqlServer/sqlserver.py 0 --user sa --password {Password} --load {load}")
        { WorkingDirectory = root, RedirectStandardOutput = true, UseShellExecute = false };
        _process = Process.Start(start)!;
        var line = _process.StandardOutput.ReadLine();
        Assert.True(line?.Contains("listening") == true, "the SQL Server stand-in did not start");
        Port = int.Parse(line.Substring(line.LastIndexOf(':') + 1));
    }

    public string ConnectionString(string database = "Cliptest") =>
        $"data source=tcp:127.0.0.1,{Port};initial catalog={database};user id=sa;password={Password};Encrypt=False";

    // The rows of a statement on the given database, its values as @p0, @p1, ...: what a line or a test puts in, and reads back.
    public List<object[]> Query(string database, string sql, params object[] values)
    {
        using (var connection = new SqlConnection(ConnectionString(database)))
        using (var command = new SqlCommand(sql, connection))
        {
            connection.Open();
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            var rows = new List<object[]>();
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
            return rows;
        }
    }

    // SIGTERM: the stand-in stops its PostgreSQL cluster and removes its folder.
    public void Dispose()
    {
        Process.Start("kill", _process.Id.ToString())!.WaitForExit();
        _process.WaitForExit();
    }
}
