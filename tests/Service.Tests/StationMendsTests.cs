using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace Cliptest.Tests;

public class StationMendsTests
{
    // the processor refuses the interface's request (unknown board B2); the interface keeps the station's scans
    [Theory]
    [InlineData("NONE")]
    [InlineData("Ceres")]
    public async Task AfterARefusedStart_TheStationsNextScansStartATest(string productionInterface)
    {
        var dir = Directory.CreateTempSubdirectory("ceres").FullName;
        var options = new CeresServer.CeresOptions { OrdersFile = Path.Combine(dir, "orders.csv"), ResultsFile = Path.Combine(dir, "results.jsonl") };
        File.WriteAllText(options.OrdersFile, "ORD1;B1;cliptest;5,7\nORD2;B2;cliptest;5\n");
        await using var server = CeresServer.Program.Build(0, options);
        await server.StartAsync();
        var ceres = DORLELIO.Cliptest.Interface.Ceres.Settings.GetDefaults();
        (ceres.Host, ceres.Port) = ("127.0.0.1", new Uri(server.Urls.First()).Port);
        using var service = new InterfaceService(productionInterface, ("DORLELIO.Cliptest.Interface.Ceres.settings", ceres));
        service.SetBoard((clips, variant) => clips.Select(c => new ClipToTest(c, variant, string.Empty, new string[0]) { ClipId = c.Id, VariantId = variant.Id }));
        var order = new ScannerMessageSetting { MessageType = ScannerMessageType.Order, Sequence = 1, EnforceSequence = true };
        var board = new ScannerMessageSetting { MessageType = ScannerMessageType.Board, Sequence = 2, EnforceSequence = true };
        service.Join("WP-1", order, board);

        await service.Scan("WP-1", order, "ORD2");
        await service.Scan("WP-1", board, "B2");
        InterfaceService.WaitFor(() => service.Session.Received.ToList().Any(c => c.ProcessAction == ProcessActions.PC_INTERFACE_REQUEST));
        await service.Scan("WP-1", order, "ORD1");
        await service.Scan("WP-1", board, "B1");

        Assert.Equal(TestResult.IO, service.PressAllClips("WP-1").Finished.Result);
        await server.StopAsync();
        Directory.Delete(dir, true);
    }
}
