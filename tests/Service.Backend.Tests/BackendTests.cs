/*
 * Exercises the backends as BackendLoader finds them by name. The demo backend's master data, test
 * logs and counters must survive a dispose and a fresh load, its clip status log must turn a press
 * into a hold time, and the SQL backend, aimed at a closed port, must fail and report why. The
 * constructor points SettingsBase.DefaultFolder at a new temp folder and gives the demo backend a
 * data path below it, so every test starts from an empty store. Load imports, looks up and by
 * default initialises a backend.
 */
using System.Diagnostics;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Library.Settings;
using DemoSettings = DORLELIO.Cliptest.Service.Backend.Demo.Settings;
using SqlSettings = DORLELIO.Cliptest.Service.Backend.Settings;

namespace Cliptest.Tests;

// The backends as the service takes them: 038's BackendLoader finds them in the program folder, by name.
// Their settings files lie below a temp SettingsBase.DefaultFolder; the demo backend keeps its JSON files there too.
public class BackendTests : IDisposable
{
    private const string SettingsFolder = "DORLELIO.Cliptest/DORLELIO.Cliptest.Service";
    private readonly string _folder = Directory.CreateTempSubdirectory("backend").FullName;

    public BackendTests()
    {
        SettingsBase.DefaultFolder = _folder;
        SettingsBase.Write(new DemoSettings { Path = Path.Combine(_folder, "demo") }, $"{SettingsFolder}/DORLELIO.Cliptest.Service.Backend.Demo.settings");
    }

    public void Dispose() => Directory.Delete(_folder, true);

    /// <summary>
    /// Asserts at each step, so a failed import, an unknown name or a failed Init stops the test
    /// with the loader's error. Passing init=false leaves Init to the caller, which the SQL test
    /// needs in order to see it return false.
    /// </summary>
    private static IBackend Load(string name, bool init = true)
    {
        var loader = new BackendLoader();
        Assert.True(loader.DoImport(out var error), error);
        var backend = loader.GetComponentByName(name);
        Assert.NotNull(backend);
        if (init) Assert.True(backend.Init(true, true));
        return backend;
    }

    [Fact]
    public void MasterDataIsSavedAndReadBackThroughDemoBackend()
    {
        var orderType = new OrderType("ORDER", "comment");
        var board = new Board("B1");
        board.Clips.Add(new Clip("A1", 1) { KSKType = orderType });
        board.Clips.Add(new Clip("A2", 2) { KSKType = orderType });
        var variant = new Variant("V1", "comment", orderType);
        variant.Parameters.Add(new VariantParameter("P1"));
        var masterData = new MasterData { Boards = { board }, Variants = { variant }, KSKTypes = { orderType } };
        masterData.ClipsToTest.Add(new ClipToTest(board.Clips[1], variant, null, null));

        // The using block disposes the first backend before a second one is loaded, so the reads
        // below go through what the demo backend stored, not the same instance.
        using (var backend = Load("DemoBackend"))
        {
            Assert.Equal(ResultCode.Success, backend.SetMasterData(masterData).Result);
        }

        using var reloaded = Load("DemoBackend");
        var readBoard = reloaded.GetBoard("B1");
        Assert.Equal(new[] { "A1", "A2" }, readBoard.Clips.Select(c => c.Address));
        Assert.Equal("ORDER", readBoard.Clips[0].KSKType.Name);
        Assert.Equal(("V1", "ORDER", "P1"), (reloaded.GetVariant("V1").Name, reloaded.GetVariant("V1").KSKType.Name, reloaded.GetVariant("V1").Parameters.Single().Value));
        // Only one ClipToTest was added, for the second clip, Clip("A2", 2), so the clips to test
        // for V1 on B1 are just [2].
        Assert.Equal(new[] { 2 }, reloaded.GetClipsToTest("V1", "B1", "WP1", false));
        Assert.Contains(reloaded.GetMasterData().Boards, b => b.Title == "B1");
    }

    [Fact]
    public async Task TestResultIsStoredAndReadBack()
    {
        var board = new Board("B1");
        board.Clips.Add(new Clip("A1", 1) { State = ClipState.Pressed, TestState = ClipTestState.Ok, PressCount = 1 });
        var test = new Test { Board = board, KSK = new KSK { Name = "KSK1" }, Workplace = "WP1", StartTime = DateTime.UtcNow.AddSeconds(-10), FinishTime = DateTime.UtcNow.AddSeconds(-1) };

        using (var backend = Load("DemoBackend"))
        {
            backend.WriteClipLog(new ExportTest(test));
            backend.WriteClipsToTest(new ExportTest(test));
        }

        using var reloaded = Load("DemoBackend");
        var log = Assert.Single(await reloaded.GetClipLog(null, null, CancellationToken.None, null));
        // The test runs from 10 s to 1 s before now, so the stored TestDuration is the 9 s between
        // them.
        Assert.Equal((test.Id, "A1", 9), (log.ID, log.SwitchKey_Number, log.TestDuration));
        var data = Assert.Single(await reloaded.GetAdatTestData(null, null, CancellationToken.None, null));
        Assert.Equal(("KSK1", true, ClipTestState.Ok.ToString()), (data.KSK, data.SwitchKey_Status, data.Status));
    }

    [Fact]
    public void AClipStillPressedAtTheTestsEndIsHeldFromItsPressUntilNow()
    {
        var board = new Board("B1");
        board.Clips.Add(new Clip("A1", 1));
        var start = DateTime.UtcNow.AddSeconds(-10);
        using var backend = Load("DemoBackend");
        Assert.Equal(ResultCode.Success, backend.SetMasterData(new MasterData { Boards = { board } }).Result);
        backend.ClipStatusLogEnabled = true;
        backend.WriteClipStatus(new ClipStatus { Address = "A1", State = ClipState.Pressed, TimeStamp = start.AddSeconds(1) });

        var clips = backend.GetBoard("B1").Clips;
        // The only status is a press at start + 1 s with no release. GetClipStatusLog counts the
        // clip as held until now, about 9 s, so checking for at least 8 s leaves a margin.
        backend.GetClipStatusLog(clips, 5, start);
        Assert.True(clips[0].ClipStatusLogInfo.MaxPressTime >= TimeSpan.FromSeconds(8));
        Assert.Equal(start.AddSeconds(1), clips[0].ClipStatusLogInfo.FirstPressLatencyOkTimestamp);
    }

    [Fact]
    public void CountersAreStoredReadAndReset()
    {
        using (var backend = Load("DemoBackend"))
        {
            var counter = backend.GetUserCounter("C1", "Op1");
            counter.ClipTestsIO++;
            counter.EmptyTestsNIO += 2;
            backend.UpdateCounter(counter);
        }

        using var reloaded = Load("DemoBackend");
        Assert.Equal((1, 2), (reloaded.GetClientCounter("C1").ClipTestsIO, reloaded.GetClientCounter("C1").EmptyTestsNIO));
        // The user counter updated above is what GetClientCounter reads back for C1. ToList
        // snapshots C1's counters before each UpdateCounter zeroes one, after which the user and
        // client reads sum to 0.
        foreach (var counter in reloaded.GetCounter().Where(c => c.ClientId == "C1").ToList())
        {
            counter.ClipTestsIO = counter.EmptyTestsNIO = 0;
            reloaded.UpdateCounter(counter);
        }
        Assert.Equal(0, reloaded.GetUserCounter("C1", "Op1").ClipTestsIO + reloaded.GetClientCounter("C1").EmptyTestsNIO);
    }

    [Fact]
    public void SqlBackendWithoutServerReportsTheConnectionError()
    {
        // Port 1 on 127.0.0.1 is closed: no SQL Server answers.
        SettingsBase.Write(new SqlSettings { ConnectionString = "data source=tcp:127.0.0.1,1;initial catalog=Cliptest;user id=u;password=p" }, $"{SettingsFolder}/DORLELIO.Cliptest.Service.Backend.Sql.settings");
        // The stopwatch bounds the failing Init and all the calls below at 30 s, so a backend that
        // waits on the closed port without a limit fails the test.
        var watch = Stopwatch.StartNew();

        using var backend = Load("SqlBackend", false);
        Assert.False(backend.Init(true, true));
        Assert.False(backend.TestConnection(out var error));
        // After the failed Init, GetInfo still reports the configured connection string, the
        // status is false and GetMasterData returns null instead of throwing.
        Assert.Contains("127.0.0.1", backend.GetInfo().Element("ConnectionString")!.Value);
        Assert.NotEmpty(error.Trim());
        Assert.False(backend.GetStatus().Status);
        Assert.Null(backend.GetMasterData());
        Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30));
    }
}
