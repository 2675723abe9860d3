/*
 * Checks that a ClientScanContainer offers the required scans in the order of their Sequence
 * values and not the order they are listed. It raises ReadyStartTest once, only after the last
 * required scan arrives, and keeps each scan's Data. After Reset(true) it offers the first scan
 * again with the values cleared.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace Cliptest.Tests;

public class ScanContainerTests
{
    [Fact]
    public void RequiredScansInSequenceMakeTheTestReadyToStart()
    {
        var board = new ScannerMessageSetting { MessageType = ScannerMessageType.Board, Sequence = 1 };
        var order = new ScannerMessageSetting { MessageType = ScannerMessageType.Order, Sequence = 2 };
        // Order is listed before board, so the first scan offered being board shows the order
        // comes from Sequence.
        var container = new ClientScanContainer(new ScannerMessageConfiguration { Required = { order, board } });
        var ready = 0;
        container.ReadyStartTest += (_, _) => ready++;

        Assert.Same(board, container.GetNextScanInSequence(null));
        container.HandleScannerMessage(new ScannerMessage { MessageType = ScannerMessageType.Board, MessageSettingId = board.Id, Data = "B1" });
        Assert.Same(order, container.GetNextScanInSequence(null));
        // With only the board scanned, the test is not ready yet, so the event has not fired.
        Assert.Equal(0, ready);
        container.HandleScannerMessage(new ScannerMessage { MessageType = ScannerMessageType.Order, MessageSettingId = order.Id, Data = "O1" });

        Assert.Equal(1, ready);
        Assert.Equal(("B1", "O1"), ((string)container.Board, (string)container.OrderNumber));
        container.Reset(true);
        Assert.Same(board, container.GetNextScanInSequence(null));
        Assert.Null(container.Board);
    }
}
