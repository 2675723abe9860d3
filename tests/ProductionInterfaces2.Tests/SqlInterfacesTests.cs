/*
 * Checks that the NonJIT processor's and the DRARIVEX context's connection tests both return false
 * with the driver's error when nothing listens on the configured port. NoSqlServer finds such a
 * port and both tests put it in their connection string. The NonJIT test also writes its settings
 * below a temporary SettingsBase.DefaultFolder, so the class runs one at a time with others in the
 * SettingsFolder collection.
 */
using System.Net;
using System.Net.Sockets;
using DORLELIO.Cliptest.Interface.DRARIVEX;
using DORLELIO.Cliptest.Interface.DRARIVEX.Model;
using DORLELIO.Cliptest.Interface.NonJIT;
using DORLELIO.Library.Settings;
using Microsoft.EntityFrameworkCore;

namespace Cliptest.Tests;

// R2D2Tests and these set SettingsBase.DefaultFolder: one at a time
[CollectionDefinition("SettingsFolder")]
public class SettingsFolderCollection { }

[Collection("SettingsFolder")]
public class SqlInterfacesTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("nonjit").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    public static string NoSqlServer()
    {
        // Binding to port 0 gets a free port from the OS, and stopping the listener leaves it
        // closed. The connect is refused, and Connect Timeout=2 caps each attempt at two seconds.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return $"data source=127.0.0.1,{port};initial catalog=DRARIVEX;user id=u;password=p;Encrypt=false;Connect Timeout=2";
    }

    [Fact]
    public void NonJitConnectionTestReportsTheMissingServer()
    {
        SettingsBase.DefaultFolder = _dir;
        var settings = DORLELIO.Cliptest.Interface.NonJIT.Settings.GetDefaults();
        settings.ConnectionString = NoSqlServer();
        SettingsBase.Write(settings, Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", "DORLELIO.Cliptest.Interface.NonJIT.settings"));
        using var processor = new LepsnjProcessor();
        processor.Init(TestBackend.Create().Backend, out _);

        Assert.False(processor.TestConnection(out var error));
        Assert.Contains("SqlException", error);
    }

    [Fact]
    public void DrarivexConnectionTestReportsTheMissingServer()
    {
        var options = new DbContextOptionsBuilder<DRARIVEXContext>().UseSqlServer(NoSqlServer()).Options;

        Assert.False(DrarivexAccess.TestConnection(options, out var error));
        // no hint for this error number: the driver's message after the empty hint
        Assert.StartsWith(" A network-related or instance-specific error", error);
    }
}
