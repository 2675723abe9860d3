/*
 * Loads the SQL backend through the BackendLoader against the database server started by the
 * SqlServerStandIn fixture. Before each test it writes the backend's settings file into a temp
 * folder, so Load finds the connection string. The first test saves master data and a counter
 * through one backend instance, disposes it, and reads them back through a second instance. It
 * then writes a test's log and clip data and queries them. The second test checks that a refused
 * master data save keeps the earlier data, and the third uses the EF Core context directly to
 * check how the deleted flag relates to the uniqueness of modules and cameras.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Library.Settings;
using Microsoft.EntityFrameworkCore;
using SqlSettings = DORLELIO.Cliptest.Service.Backend.Settings;
using Db = DORLELIO.Cliptest.Service.Backend.Sql.Model;

// Both test classes set the static SettingsBase.DefaultFolder that the backends read their settings from: they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cliptest.Tests;

// The SqlBackend as the service takes it (038's BackendLoader, by name), its connection string at the SQL Server
// stand-in (stubs/SqlServer), which loads 042's Cliptest.sql.
public class SqlBackendTests : IClassFixture<SqlServerStandIn>, IDisposable
{
    /// <summary>
    /// Relative path under SettingsBase.DefaultFolder where the constructor writes the SQL
    /// backend's settings file.
    /// </summary>
    private const string SettingsFolder = "DORLELIO.Cliptest/DORLELIO.Cliptest.Service";
    /// <summary>
    /// xUnit creates a new class instance for each test, so every test gets its own temp folder,
    /// settings are written fresh, and Dispose deletes the folder afterwards.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("sqlbackend").FullName;
    private readonly SqlServerStandIn _server;

    public SqlBackendTests(SqlServerStandIn server)
    {
        _server = server;
        // Must be set before Write and before any Load, because the settings are read from this
        // static folder.
        SettingsBase.DefaultFolder = _folder;
        SettingsBase.Write(new SqlSettings { ConnectionString = server.ConnectionString() }, $"{SettingsFolder}/DORLELIO.Cliptest.Service.Backend.Sql.settings");
    }

    public void Dispose() => Directory.Delete(_folder, true);

    /// <summary>
    /// Imports the backend components, takes the one named SqlBackend and initializes it; the first
    /// assert shows the loader's error on failure. Each call builds a new loader, so two calls give
    /// separate backend instances, which the reload in the first test relies on.
    /// </summary>
    private static IBackend Load()
    {
        var loader = new BackendLoader();
        Assert.True(loader.DoImport(out var error), error);
        var backend = loader.GetComponentByName("SqlBackend");
        Assert.True(backend.Init(true, true));
        return backend;
    }

    [Fact]
    public async Task MasterDataTestResultsAndCountersAreStoredInTheDatabase()
    {
        var orderType = new OrderType("ORDER", "comment");
        var board = new Board("SB1");
        board.Clips.Add(new Clip("A1", 1) { KSKType = orderType, X = "1", Y = "1" });
        board.Clips.Add(new Clip("A2", 2) { KSKType = orderType, X = "2", Y = "1" });
        var variant = new Variant("SV1", "comment", orderType);
        variant.Parameters.Add(new VariantParameter("P1"));
        var masterData = new MasterData { Boards = { board }, Variants = { variant }, KSKTypes = { orderType } };
        // Clips[1] is A2, built with number 2, which is what GetClipsToTest is expected to return
        // for SV1 on SB1 below.
        masterData.ClipsToTest.Add(new ClipToTest(board.Clips[1], variant, null, null));

        // This instance is disposed before Load runs again, so the reads that follow go through a
        // separate backend instance.
        using (var backend = Load())
        {
            Assert.Equal(ResultCode.Success, backend.SetMasterData(masterData).Result);
            // Reads the counter for C1 and Op1, adds one IO clip test and writes it back; the
            // reload below expects exactly 1.
            var counter = backend.GetUserCounter("C1", "Op1");
            counter.ClipTestsIO++;
            backend.UpdateCounter(counter);
        }

        using var reloaded = Load();
        var readBoard = reloaded.GetBoard("SB1");
        // Sorted so the comparison does not depend on the order in which the backend returns the
        // clips.
        Assert.Equal(new[] { "A1", "A2" }, readBoard.Clips.Select(c => c.Address).OrderBy(a => a));
        Assert.Equal(("SV1", "P1"), (reloaded.GetVariant("SV1").Name, reloaded.GetVariant("SV1").Parameters.Single().Value));
        Assert.Equal(new[] { 2 }, reloaded.GetClipsToTest("SV1", "SB1", "WP1", false));
        Assert.Equal(1, reloaded.GetUserCounter("C1", "Op1").ClipTestsIO);

        var tested = reloaded.GetBoard("SB1");
        // The first clip of the freshly read board is marked pressed and tested OK once, so the
        // exported test carries a clip result.
        tested.Clips[0].State = ClipState.Pressed; tested.Clips[0].TestState = ClipTestState.Ok; tested.Clips[0].PressCount = 1;
        // Start and finish both lie in the past, with the finish after the start.
        var test = new Test { Board = tested, KSK = new KSK { Name = "KSK1" }, Workplace = "WP1", StartTime = DateTime.UtcNow.AddSeconds(-10), FinishTime = DateTime.UtcNow.AddSeconds(-1) };
        reloaded.WriteClipLog(new ExportTest(test));
        reloaded.WriteClipsToTest(new ExportTest(test));
        // The database is shared by the whole class, so the asserts only look for this test's id,
        // board and KSK among whatever rows come back.
        var log = await reloaded.GetClipLog(null, null, CancellationToken.None, null);
        Assert.Contains(log, l => l.ID == test.Id && l.Board == "SB1");
        var data = await reloaded.GetAdatTestData(null, null, CancellationToken.None, null);
        Assert.Contains(data, d => d.KSK == "KSK1" && d.Board == "SB1");
    }

    // New master data that the database refuses in a later save (a module listed twice) leaves the old master data
    // and its clip states as they were.
    [Fact]
    public void MasterDataThatFailsToSaveLeavesTheOldMasterData()
    {
        var board = new Board("SB2");
        board.Clips.Add(new Clip("B1", 1) { X = "1", Y = "1" });
        using var backend = Load();
        Assert.Equal(ResultCode.Success, backend.SetMasterData(new MasterData { Boards = { board } }).Result);

        var newBoard = new Board("SB3");
        newBoard.Clips.Add(new Clip("C1", 1) { X = "1", Y = "1" });
        // The refusal comes back as the SystemException result code rather than as a thrown
        // exception.
        Assert.Equal(ResultCode.SystemException, backend.SetMasterData(new MasterData { Boards = { newBoard }, Modules = { new Module("M1", 1), new Module("M1", 1) } }).Result);

        // The ?. makes a missing board fail the Equal with null instead of throwing.
        Assert.Equal(new[] { "B1" }, backend.GetBoard("SB2")?.Clips.Select(c => c.Address));
        Assert.Null(backend.GetBoard("SB3"));
        // Both addresses are asked for, but only B1 comes back, because C1 from the refused data
        // was never stored.
        Assert.Equal(new[] { "B1" }, backend.GetClipStatusList(new List<string> { "B1", "C1" }).Select(cs => cs.Address));
    }

    // A module's number and LED, and a camera's name and IP, are free again once the row is flagged deleted, the
    // second time too; two rows not deleted still may not share them.
    [Fact]
    public void ModulesAndCamerasAreFlaggedDeletedTwiceWithTheSameKey()
    {
        // Works on the EF Core model directly, without the backend, so the database's own
        // constraints decide what is accepted.
        using var context = new Db.CliptestContext(new DbContextOptionsBuilder<Db.CliptestContext>().UseSqlServer(_server.ConnectionString()).Options);
        // Two rounds with the same keys: the second insert only succeeds if the first rows, once
        // flagged deleted, no longer hold them.
        for (int i = 0; i < 2; i++)
        {
            var module = new Db.Module { Id = Guid.NewGuid(), Number = "M1", Led = 7 };
            var camera = new Db.Camera { Id = Guid.NewGuid(), Name = "CAM1", Ip = "10.0.0.1" };
            context.AddRange(module, camera);
            context.SaveChanges();
            // The rows are saved first as not deleted and flagged deleted in a second save, so
            // each passes the uniqueness check while it is live.
            module.Deleted = camera.Deleted = true;
            context.SaveChanges();
        }
        Assert.Equal(2, context.Modules.Count(m => m.Number == "M1" && m.Deleted));
        Assert.Equal(2, context.Cameras.Count(c => c.Name == "CAM1" && c.Deleted));

        // Two live modules with the same number and LED in one save must be refused.
        context.AddRange(new Db.Module { Id = Guid.NewGuid(), Number = "M1", Led = 7 }, new Db.Module { Id = Guid.NewGuid(), Number = "M1", Led = 7 });
        Assert.Throws<DbUpdateException>(() => context.SaveChanges());
    }
}
