/*
 * Checks that order and board scan settings marked required for the clip test survive a round trip
 * through the scan-code settings view model. After saving, they keep their message type and
 * clip-test flag and stay not required for the empty test.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace Cliptest.Tests;

public class ScanCodePagesTests
{
    [Fact]
    public void StoredOrderAndBoardScansRequiredForTheClipTestComeBackUnchanged()
    {
        var sequence = Guid.NewGuid().ToString();
        var configuration = new ScannerMessageConfiguration();
        configuration.Required.Add(new ScannerMessageSetting { MessageType = ScannerMessageType.Order, SequenceId = sequence, Index = 0, ForceScan = true, RequiredForCliptest = true });
        // Both entries share one sequence id, and indexes 0 and 1 set their order.
        configuration.Required.Add(new ScannerMessageSetting { MessageType = ScannerMessageType.Board, SequenceId = sequence, Index = 1, ForceScan = true, RequiredForCliptest = true });

        var saved = new ScanCodeSettingsViewModel(configuration).Save().Required;

        // The comparison is made as tuples in saved order, so a change in order also fails.
        Assert.Equal(new[] { (ScannerMessageType.Order, true, false), (ScannerMessageType.Board, true, false) },
            saved.Select(s => (s.MessageType, s.RequiredForCliptest, s.RequiredForEmptytest)));
    }
}
