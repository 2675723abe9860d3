/*
 * Tests the SOLVIVIA interface, which reads its settings from a file under
 * SettingsBase.DefaultFolder and takes module lists from text files in a configured folder. The
 * first test writes a module list and scans its file name as a TestModule message. It checks the
 * test start, the clips the backend gives for those modules, the clip log handed to the backend
 * and the empty test that follows the finished clip test. The second test loads and saves settings
 * through the processor's non-public ViewModel. The collection attribute groups the classes that
 * change the shared settings folder so xUnit doesn't run them in parallel.
 */
using System.Reflection;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interface.SOLVIVIA;
using DORLELIO.Cliptest.Interface.SOLVIVIA.SettingsControl;
using DORLELIO.Library.Settings;

namespace Cliptest.Tests;

[Collection("Settings folder")]
public class SolviviaTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("solvivia").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    [Fact]
    public void ModuleListScanStartsTestWithTheModulesClipsAndLogsTheFinishedTest()
    {
        // DefaultFolder is static and shared, so each test points it at its own folder before
        // writing or reading settings.
        SettingsBase.DefaultFolder = _dir;
        var modules = Directory.CreateDirectory(Path.Combine(_dir, "modules")).FullName;
        // The scan data below names this file; because the backend only gives clips for exactly
        // M1, M2, the assertion on clips 3 and 4 also shows the MODULES line isn't passed on as a
        // module.
        File.WriteAllLines(Path.Combine(modules, "order1.txt"), new[] { "MODULES", "M1", "M2" });
        // The settings path is relative to DefaultFolder and is the same one the second test reads
        // back.
        SettingsBase.Write(new Settings { PathToModulelist = modules }, Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", "DORLELIO.Cliptest.Interface.Solvivia.settings"));

        var (backend, calls) = TestBackend.Create();
        // CheckModules reports an empty list; GetClipsToTest answers 3 and 4 only for the module
        // list M1, M2 and an empty list otherwise.
        calls.Calls["CheckModules"] = a => new List<string>();
        calls.Calls["GetClipsToTest"] = a => ((List<string>)a[0]).SequenceEqual(new[] { "M1", "M2" }) ? new List<int> { 3, 4 } : new List<int>();

        using var processor = new SolviviaProcessor();
        Assert.True(processor.Init(backend, out _));
        var setting = new ScannerMessageSetting { MessageType = ScannerMessageType.TestModule };
        var client = new ClientSettings();
        client.Processing.Workplace = "WP1";
        // This makes the start after the finished clip test an EmptyTest, checked at the end.
        client.Processing.TestSetting.StartEmptyTestAfterCliptest = true;
        client.ScannerMessageConfiguration.Required = new List<ScannerMessageSetting> { setting };
        processor.RegisterClient("c1", client);
        var starts = new List<ProductionInterfaceRequestEventArgs>();
        processor.TestStart += (_, e) => starts.Add(e);

        var answer = processor.HandleScanMessage("c1", new ScannerMessage { MessageType = ScannerMessageType.TestModule, Data = "order1.txt", MessageSettingId = setting.Id }, "WP1", true);

        Assert.Equal(ResultCode.Success, answer.Result);
        Assert.Equal("WP1", Assert.Single(starts).Request.WorkPlace);
        // Board and order are passed as null; the clips are still returned for workplace WP1.
        Assert.Equal(new[] { 3, 4 }, processor.GetClipsToTest(null, null, "WP1", false));

        var test = new Test { Workplace = "WP1", Type = TestType.ClipTest, Status = TestStatus.Finished, Board = new Board("B1") };
        processor.WriteClipLog(test);
        processor.TestProcessor_TestChangedEvent(new TestChangedEventArgs(test));

        // The backend's recorded WriteClipLog call carries an ExportTest whose Information.Id is
        // the finished test's Id.
        Assert.Equal(test.Id, ((ExportTest)calls.Received.Single(r => r.Name == "WriteClipLog").Args[0]).Information.Id);
        Assert.Equal(TestType.EmptyTest, starts.Last().Request.ProcessStatus);
    }

    [Fact]
    public void SettingsPageShowsTheStoredModuleListFolderAndSavesTheChosenOne()
    {
        // The configurator loads the settings into the page (UpdateSettings), the user picks a folder, then it saves them
        SettingsBase.DefaultFolder = _dir;
        // Same relative settings path the processor reads in UpdateSettings and writes in
        // SaveSettings.
        var file = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", "DORLELIO.Cliptest.Interface.Solvivia.settings");
        SettingsBase.Write(new Settings { PathToModulelist = Path.Combine(_dir, "old") }, file);
        using var processor = new SolviviaProcessor();
        processor.UpdateSettings();
        // The page's view model is a non-public instance property, reached by reflection; it
        // throws if the property is missing.
        var page = (SettingsViewModel)typeof(SolviviaProcessor).GetProperty("ViewModel", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(processor)!;
        Assert.Equal(Path.Combine(_dir, "old"), page.ModuleListPath);

        page.ModuleListPath = Path.Combine(_dir, "new");
        // SaveSettings writes the page's value back to the settings file, which is read again
        // below.
        processor.SaveSettings();

        Assert.Equal(Path.Combine(_dir, "new"), SettingsBase.Read<Settings>(file).CurrentSettings!.PathToModulelist);
    }
}
