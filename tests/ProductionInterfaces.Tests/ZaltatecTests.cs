/*
 * Tests the ZALTATEC interface through a processor prepared by Start. Start writes the given
 * settings to the shared settings folder, uses a recording backend, registers client c1 at WP1
 * requiring an order and a board scan, and collects its TestStart, ErrorOccured and RequestAction
 * events. Scan always sends the order first, then the board. The tests cover module lists and
 * report files, the shift written into a report, routing transmitters from BoardConfiguration.csv,
 * the PFT status .ini files in a local and a network folder, and kit validation driven by kits.csv
 * and dialog answers.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interface.ZALTATEC;
using DORLELIO.Cliptest.Interface.ZALTATEC.PftWorkflow;
using DORLELIO.Library.Settings;

namespace Cliptest.Tests;

[Collection("Settings folder")]
public class ZaltatecTests : IDisposable
{
    /// <summary>
    /// Holds settings, module lists, reports, board configuration and kit files for this test
    /// instance only.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("zaltatec").FullName;
    private readonly ScannerMessageSetting _order = new() { MessageType = ScannerMessageType.Order };
    private readonly ScannerMessageSetting _board = new() { MessageType = ScannerMessageType.Board };
    private readonly List<ProductionInterfaceRequestEventArgs> _starts = new();
    private readonly List<ProductionInterfaceErrorEventArgs> _errors = new();
    private readonly List<ProductionInterfaceActionEventArgs> _actions = new();
    /// <summary>
    /// Records which of Shifts.csv and ReportTemplate.txt are missing from the application folder
    /// when the instance is created; only those are deleted in Dispose, so files already there are
    /// kept.
    /// </summary>
    private readonly string[] _createdInBin = new[] { "Shifts.csv", "ReportTemplate.txt" }.Select(f => Path.Combine(AppContext.BaseDirectory, f)).Where(f => !File.Exists(f)).ToArray();

    public void Dispose()
    {
        Directory.Delete(_dir, true);
        foreach (var file in _createdInBin) File.Delete(file);
    }

    /// <summary>
    /// calls is optional; when given, its Calls dictionary is assigned by reference to the new
    /// proxy, so answers set before Start are used by the processor's backend.
    /// </summary>
    private ZaltatecProcessor Start(Settings settings, TestBackend calls = null)
    {
        // Must precede Write and Init, since the settings file is placed relative to
        // DefaultFolder.
        SettingsBase.DefaultFolder = _dir;
        SettingsBase.Write(settings, Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", "DORLELIO.Cliptest.Interface.Zaltatec.settings"));
        var (backend, proxy) = TestBackend.Create();
        // Without calls the backend answers every member with defaults.
        if (calls != null) proxy.Calls = calls.Calls;
        var processor = new ZaltatecProcessor();
        processor.Init(backend, out _);
        var client = new ClientSettings();
        client.Processing.Workplace = "WP1";
        client.ScannerMessageConfiguration.Required = new List<ScannerMessageSetting> { _order, _board };
        processor.RegisterClient("c1", client);
        // The handlers add to the instance lists, which every test inspects after Scan or after a
        // test change.
        processor.TestStart += (_, e) => _starts.Add(e);
        processor.ErrorOccured += (_, e) => _errors.Add(e);
        processor.RequestAction += (_, e) => _actions.Add(e);
        return processor;
    }

    /// <summary>
    /// Modules and reports default to empty strings for tests that don't use them; board
    /// information and the kit mapping file always point into the temp folder, and the PFT settings
    /// start from their defaults.
    /// </summary>
    private Settings NewSettings(string modules = "", string reports = "") => new()
    {
        PathToModulelist = modules, PathForReport = reports, PathForBoardInformation = _dir, PathToKitMappingFile = Path.Combine(_dir, "kits.csv"),
        PftWorkflowSettings = PftWorkflowSettings.GetDefaults()
    };

    private void Scan(ZaltatecProcessor processor, string order, string board)
    {
        // Data and RawData carry the same value, and the setting ids match the required settings
        // registered in Start.
        processor.HandleScanMessage("c1", new ScannerMessage { MessageType = ScannerMessageType.Order, Data = order, RawData = order, MessageSettingId = _order.Id }, "WP1", false);
        processor.HandleScanMessage("c1", new ScannerMessage { MessageType = ScannerMessageType.Board, Data = board, RawData = board, MessageSettingId = _board.Id }, "WP1", false);
    }

    [Fact]
    public void ModuleListOfTheOrderGivesTheClipsAndTheEmptyTestWritesTheReport()
    {
        var modules = Directory.CreateDirectory(Path.Combine(_dir, "modules")).FullName;
        var reports = Directory.CreateDirectory(Path.Combine(_dir, "reports")).FullName;
        // The module list file is named after the order, repeats it on its first line and then
        // lists M1 and M2; GetClipsToTest yields 3 and 4 only for exactly that module list.
        File.WriteAllLines(Path.Combine(modules, "ORD1"), new[] { "ORD1", "M1", "M2" });
        var settings = NewSettings(modules, reports);
        // Reporting is on, so the finished empty test below leads to a report file.
        settings.EnableReporting = true;
        var backend = TestBackend.Create().Proxy;
        backend.Calls["CheckModules"] = a => new List<string>();
        backend.Calls["GetClipsToTest"] = a => ((List<string>)a[0]).SequenceEqual(new[] { "M1", "M2" }) ? new List<int> { 3, 4 } : new List<int>();
        using var processor = Start(settings, backend);

        Scan(processor, "ORD1", "B1");

        Assert.Equal(("ORD1", "B1"), (Assert.Single(_starts).Request.OrderNumber, _starts[0].Request.Board));
        Assert.Equal(new[] { 3, 4 }, processor.GetClipsToTest("B1", "ORD1", "WP1", false));
        var board = new Board("B1");
        // A finished passed clip test followed by a finished passed empty test for order ORD1 (the
        // KSK name) on board B1.
        processor.TestProcessor_TestChangedEvent(new TestChangedEventArgs(new Test { Workplace = "WP1", Type = TestType.ClipTest, Status = TestStatus.Finished, Result = TestResult.IO, KSK = new KSK { Name = "ORD1" }, Board = board }));
        processor.TestProcessor_TestChangedEvent(new TestChangedEventArgs(new Test { Workplace = "WP1", Type = TestType.EmptyTest, Status = TestStatus.Finished, Result = TestResult.IO, KSK = new KSK { Name = "ORD1" }, Board = board }));

        // Exactly one report named ORD1_ plus a suffix must exist, holding the order as PartNumber
        // and the board as BoardID.
        var report = File.ReadAllLines(Assert.Single(Directory.GetFiles(reports, "ORD1_*.txt")));
        Assert.Contains("PartNumber=ORD1", report);
        Assert.Contains("BoardID=B1", report);
    }

    [Fact]
    public void TheReportOfAnEmptyTestNamesTheShiftOfTheDefaultShiftFile()
    {
        var reports = Directory.CreateDirectory(Path.Combine(_dir, "reports")).FullName;
        // No module folder is set here; the test only needs the report of the two finished tests.
        var settings = NewSettings(reports: reports);
        settings.EnableReporting = true;
        using var processor = Start(settings);
        var board = new Board("B1");
        processor.TestProcessor_TestChangedEvent(new TestChangedEventArgs(new Test { Workplace = "WP1", Type = TestType.ClipTest, Status = TestStatus.Finished, Result = TestResult.IO, KSK = new KSK { Name = "ORD1" }, Board = board }));
        processor.TestProcessor_TestChangedEvent(new TestChangedEventArgs(new Test { Workplace = "WP1", Type = TestType.EmptyTest, Status = TestStatus.Finished, Result = TestResult.IO, KSK = new KSK { Name = "ORD1" }, Board = board }));

        // Exactly one Shift line is expected; this test writes no shift file of its own, yet the
        // shift must not be Unknown.
        var shift = Assert.Single(File.ReadAllLines(Assert.Single(Directory.GetFiles(reports, "ORD1_*.txt"))), l => l.StartsWith("Shift="));
        Assert.NotEqual("Shift=Unknown", shift);
    }

    [Fact]
    public void InTheClipTestStateTheRoutingTransmitterIsTestedWithTheClipsOfTheModules()
    {
        var modules = Directory.CreateDirectory(Path.Combine(_dir, "modules")).FullName;
        // R1 stands between the order line and the modules M1, M2 and also appears in the board
        // configuration line below.
        File.WriteAllLines(Path.Combine(modules, "ORD1"), new[] { "ORD1", "R1", "M1", "M2" });
        // Written into PathForBoardInformation, which NewSettings sets to the temp folder; the
        // only line is for board B1 and holds 12, R1 and T1.
        File.WriteAllLines(Path.Combine(_dir, "BoardConfiguration.csv"), new[] { "B1,12,R1,T1" });
        var settings = NewSettings(modules);
        settings.EnableRoutingTransmitters = true;
        var backend = TestBackend.Create().Proxy;
        backend.Calls["CheckModules"] = a => new List<string>();
        backend.Calls["GetClipsToTest"] = a => new List<int> { 3, 4 };
        // The backend's only clip on the board is A12 with number 12.
        backend.Calls["GetClipsOnBoard"] = a => new List<Clip> { new("A12", 12) };
        using var processor = Start(settings, backend);

        // the passed routing transmitter test moves the board on to its clip test
        Scan(processor, "ORD1", "B1");
        // The finished passed clip test after the first scans is the routing transmitter test;
        // scanning the same order and board again then starts the next test.
        processor.TestProcessor_TestChangedEvent(new TestChangedEventArgs(new Test { Workplace = "WP1", Type = TestType.ClipTest, Status = TestStatus.Finished, Result = TestResult.IO, Board = new Board("B1") }));
        Scan(processor, "ORD1", "B1");

        // Two starts: one after each pair of scans.
        Assert.Equal(2, _starts.Count);
        // Clips 3 and 4 from the modules plus 12, the number carried by both the board
        // configuration line and the backend's clip on board.
        Assert.Equal(new[] { 3, 4, 12 }, processor.GetClipsToTest("B1", "ORD1", "WP1", false));
    }

    [Fact]
    public void PftWorkflowOfTheFirstStationWritesTheStatusFilesAndTheResult()
    {
        var local = Directory.CreateDirectory(Path.Combine(_dir, "local")).FullName;
        var network = Directory.CreateDirectory(Path.Combine(_dir, "network")).FullName;
        // Settings.ini names the local and network folders that receive the status files, and a
        // PFT section with AS=ST1, an empty PS and RE=3.
        File.WriteAllLines(Path.Combine(_dir, "Settings.ini"), new[] { "[Path]", $"IniDirectory={local}", $"IniNetDirectory={network}", "[PFT]", "AS=ST1", "PS=", "RE=3" });
        var modules = Directory.CreateDirectory(Path.Combine(_dir, "modules")).FullName;
        // The module list holds only the order line, so no modules are listed.
        File.WriteAllLines(Path.Combine(modules, "ORD1"), new[] { "ORD1" });
        var settings = NewSettings(modules);
        settings.PftWorkflowSettings.EnablePftWorkflow = true;
        settings.PftWorkflowSettings.PathToPftSettingsIni = Path.Combine(_dir, "Settings.ini");
        using var processor = Start(settings);

        Scan(processor, "ORD1", "B1");

        Assert.Single(_starts);
        // The status file name is A followed by the order; the local copy opens with section
        // [ST1].
        Assert.Equal("[ST1]", File.ReadLines(Path.Combine(local, "AORD1.ini")).First());
        // Blank lines are dropped before comparing; right after the scans the network copy reports
        // ST=NOK with RE=0.
        Assert.Equal(new[] { "[ST1]", "ST=NOK", "RE=0" }, File.ReadAllLines(Path.Combine(network, "AORD1.ini")).Where(l => l.Length > 0));

        var test = new Test { Workplace = "WP1", Type = TestType.ClipTest, Status = TestStatus.Running, Board = new Board("B1") };
        // A running clip test moves both copies to ST=INTEST and the network copy's RE to 1.
        processor.TestProcessor_TestChangedEvent(new TestChangedEventArgs(test));
        Assert.Contains("ST=INTEST", File.ReadAllLines(Path.Combine(local, "AORD1.ini")));
        Assert.Equal(new[] { "[ST1]", "ST=INTEST", "RE=1" }, File.ReadAllLines(Path.Combine(network, "AORD1.ini")).Where(l => l.Length > 0));

        // The same Test object is changed to finished and passed and sent again; ST becomes OK
        // while RE stays 1.
        test.Status = TestStatus.Finished;
        test.Result = TestResult.IO;
        processor.TestProcessor_TestChangedEvent(new TestChangedEventArgs(test));
        Assert.Contains("ST=OK", File.ReadAllLines(Path.Combine(local, "AORD1.ini")));
        Assert.Equal(new[] { "[ST1]", "ST=OK", "RE=1" }, File.ReadAllLines(Path.Combine(network, "AORD1.ini")).Where(l => l.Length > 0));
    }

    /// <summary>
    /// K1 is listed for ORD1 in kits.csv, so the test starts; X9 isn't, so no start follows and the
    /// error naming X9 is raised.
    /// </summary>
    [Theory]
    [InlineData("K1", true)]
    [InlineData("X9", false)]
    public void KitValidatorStartsTheTestOnlyWhenTheScannedKitsBelongToTheOrder(string firstKit, bool started)
    {
        var modules = Directory.CreateDirectory(Path.Combine(_dir, "modules")).FullName;
        File.WriteAllLines(Path.Combine(modules, "ORD1"), new[] { "ORD1" });
        // One line for ORD1: the first entry is labelled Lid and the kits K1 and K2 follow.
        File.WriteAllLines(Path.Combine(_dir, "kits.csv"), new[] { "ORD1,Lid:K1,K2" });
        var settings = NewSettings(modules);
        settings.EnableKitValidation = true;
        using var processor = Start(settings);

        Scan(processor, "ORD1", "B1");
        // After the scans the only action is a dialog asking for the Lid.
        Assert.Equal("Please scan Lid", Helper.Deserialize<DialogMessage>(Assert.Single(_actions).Data.Data).Question);
        // Two kits are answered in turn: the theory's first kit, then K2.
        foreach (var kit in new[] { firstKit, "K2" })
        {
            var answer = new DialogMessage { InputValue = kit, Result = true };
            // Each answer goes back as a DialogQuestion response carrying a serialized
            // DialogMessage with the scanned value and a positive result.
            processor.ActionResponseReceived(new ProductionInterfaceActionEventArgs("c1", RequestActions.DialogQuestion, null, new UserInteractionMessage(RequestActions.DialogQuestion, Helper.Serialize(answer))));
        }

        Assert.Equal(started, _starts.Count == 1);
        Assert.Equal(started, !_errors.Any(e => e.Message == "Kit scan value X9 is not part of order"));
    }

    [Fact]
    public void KitValidatorTakesOnlyTheLineOfTheOrderNotOfALongerOrder()
    {
        var modules = Directory.CreateDirectory(Path.Combine(_dir, "modules")).FullName;
        File.WriteAllLines(Path.Combine(modules, "ORD1"), new[] { "ORD1" });
        // ORD10 begins with ORD1; the test checks that its line isn't taken for ORD1.
        File.WriteAllLines(Path.Combine(_dir, "kits.csv"), new[] { "ORD1,Lid:K1", "ORD10,Cap:K9" });
        var settings = NewSettings(modules);
        settings.EnableKitValidation = true;
        using var processor = Start(settings);

        Scan(processor, "ORD1", "B1");
        // No error and a prompt for Lid rather than Cap show only the ORD1 line was used.
        Assert.Empty(_errors);
        Assert.Equal("Please scan Lid", Helper.Deserialize<DialogMessage>(Assert.Single(_actions).Data.Data).Question);
    }
}
