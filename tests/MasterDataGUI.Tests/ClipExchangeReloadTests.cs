using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.Service.Runtime;

namespace Cliptest.Tests;

public sealed partial class ServiceHubTests
{
    // the clip exchange's last page (ClipExchangeConfirmViewModel) cannot run here: its first step sets a WPF brush, whose
    // native runtime does not load. Its messages are sent as it sends them: the address exchange, and on the service's
    // confirmation the request for the master data, which the service pushes: the grids then hold the new clip
    [Fact]
    public async Task ClipExchange_TheMasterDataIsTakenAgain_AndTheGridsHoldTheNewClip()
    {
        var data = StaticProcessor.GetInstance().GetMasterData();
        data.Boards.Add(new Board("B-CX") { Clips = { new Clip("0A1B2C50", 1) } });
        Assert.Equal(ResultCode.Ok, StaticProcessor.GetInstance().SetMasterData(data).Result);
        (await StartEditor()).Dispose();
        using var grids = await Load();
        var reloaded = new SemaphoreSlim(0);
        grids.Loaded += (s, e) => reloaded.Release();
        var confirmed = new TaskCompletionSource<DataContainer>();
        EventHandler<DataExchangeEventArgs> onAnswer = (s, e) => { if (e.DataContainer.ProcessAction == ProcessActions.ClipExchange) confirmed.TrySetResult(e.DataContainer); };
        Communication.ResponseReceived += onAnswer;

        var oldClip = grids.Clips.Single(c => c.Address == "0A1B2C50");
        Communication.SendClipExchangeMessage(ProcessActions.ClipExchange, new ClipTeachingMessage { Type = MessageType.ClipExchangeConfirm, OldClip = oldClip, Address = "0A1B2C51" });
        Assert.Equal(ResultCode.ConfirmationSuccess, (await confirmed.Task.WaitAsync(TimeSpan.FromSeconds(10))).Result.Code);
        Communication.ResponseReceived -= onAnswer;
        Communication.GetMasterData();

        Assert.True(await reloaded.WaitAsync(10000));
        Assert.Equal(new[] { "0A1B2C51" }, grids.Clips.Where(c => c.Address.StartsWith("0A1B2C5")).Select(c => c.Address));
    }
}
