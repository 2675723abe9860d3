/*
 * Runs under both the NONE and Ceres interfaces with order and board scans whose sequence is
 * enforced, and all three clips made clips to test. After ORD2/B2 is turned down, scanning ORD1
 * and B1 must still start a test, and pressing its clips must end it IO.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace Cliptest.Tests;

public class RefusedStartTests
{
    // the processor refuses the interface's request (unknown board B2); the interface keeps the station's scans
    [Theory]
    [InlineData("NONE")]
    [InlineData("Ceres")]
    public async Task AfterARefusedStart_TheStationsNextScansStartATest(string productionInterface)
    {
        await using var ceres = await CeresStandIn.Start("ORD1;B1;cliptest;5,7\nORD2;B2;cliptest;5\n");
        using var service = new InterfaceService(productionInterface, ("DORLELIO.Cliptest.Interface.Ceres.settings", ceres.Settings));
        service.SetBoard((clips, variant) => clips.Select(c => new ClipToTest(c, variant, string.Empty, new string[0]) { ClipId = c.Id, VariantId = variant.Id }));
        var order = new ScannerMessageSetting { MessageType = ScannerMessageType.Order, Sequence = 1, EnforceSequence = true };
        var board = new ScannerMessageSetting { MessageType = ScannerMessageType.Board, Sequence = 2, EnforceSequence = true };
        service.Join("WP-1", order, board);

        await service.Scan("WP-1", order, "ORD2");
        await service.Scan("WP-1", board, "B2");
        // Waiting for the request to reach the client makes sure the refusal has been handled
        // before the next pair of scans is sent.
        InterfaceService.WaitFor(() => service.Session.Received.ToList().Any(c => c.ProcessAction == ProcessActions.PC_INTERFACE_REQUEST));
        await service.Scan("WP-1", order, "ORD1");
        await service.Scan("WP-1", board, "B1");

        Assert.Equal(TestResult.IO, service.PressAllClips("WP-1").Finished.Result);
    }
}
