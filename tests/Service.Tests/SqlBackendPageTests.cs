using System.Reflection;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Service.Backend.Sql;
using DORLELIO.Cliptest.Service.Backend.Sql.SettingsControl;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Library.Settings;
using DORLELIO.Licensing.Core;

namespace Cliptest.Tests;

/// <summary>
/// The SqlBackend's own settings page, as the Service Configurator (044) shows it, set up against the SQL Server stand-in.
/// </summary>
public class SqlBackendPageTests : IClassFixture<SqlServerStandIn>, IDisposable
{
    private readonly SqlServerStandIn _server;
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "cliptest-sqlpage-" + Guid.NewGuid().ToString("N"));

    public SqlBackendPageTests(SqlServerStandIn server)
    {
        _server = server;
        SettingsBase.DefaultFolder = _folder;
        BELTEZALicenseProvider.LicenseDirectory = Path.Combine(_folder, "Licenses");
    }

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public void ThePageTestsAndSavesAConnectionToTheStandIn_AndTheServiceStartsTheBackend()
    {
        // 044 loads the chosen backend's settings (UpdateSettings) and shows its control, whose DataContext is this view
        // model (WPF controls are not made here); its Save writes them (SaveSettings)
        var backend = new SqlBackend();
        backend.UpdateSettings();
        var page = (SettingsViewModel)typeof(SqlBackend).GetProperty("ViewModel", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(backend)!;
        page.Servername = $"tcp:127.0.0.1,{_server.Port}";
        page.Database = "Cliptest";
        page.Username = "sa";
        page.Password = SqlServerStandIn.Password;
        // the binding engine validates each field through the indexer, which enables the button
        Assert.All(new[] { "Servername", "Database", "Username" }, field => Assert.Empty(page[field]));
        Assert.True(page.TestConnectionCommand.CanExecute(null));
        page.TestConnectionCommand.Execute(null);
        Assert.True(SpinWait.SpinUntil(() => page.TestOrCreateSucceeded, 10000), page.Error);
        backend.SaveSettings();

        using var processor = new Processor();
        Assert.True(Processor.LoadSettings(out AppConfigService config, out _));
        config.BackendName = "SqlBackend";
        config.Save();
        Assert.True(processor.Init(config, out var error), error);
        var backendStatus = processor.GetServiceStatus().StatusMessages.Single(m => m?.Description == StatusMessageDescriptions.Backend);
        Assert.True(backendStatus.Status, string.Join("; ", backendStatus.StatusDetails.Select(d => $"{d.Key}={d.Value}")));
    }
}
