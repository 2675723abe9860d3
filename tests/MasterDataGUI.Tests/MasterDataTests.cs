/*
 * Tests the master data editor's view models without WPF controls: clip strip paging, CSV and SAP
 * import, the clip exchange wizard, the settings pages, the scanner escape sequence, module
 * management and login. Each test gets its own temp folder as SettingsBase.DefaultFolder, and
 * Dispose deletes it. The assembly attribute turns off parallel test runs, since DefaultFolder and
 * the other static state these tests touch are shared by every test in the process.
 */
using System.IO;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.MasterData.GUI;
using DORLELIO.Cliptest.MasterData.GUI.ViewModels;
using DORLELIO.Library.Settings;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cliptest.Tests;

public sealed class MasterDataTests : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "MasterDataGUI.Tests." + Guid.NewGuid());

    public MasterDataTests()
    {
        Directory.CreateDirectory(_dir);
        SettingsBase.DefaultFolder = _dir;
    }

    public void Dispose() => Directory.Delete(_dir, true);

    [Fact]
    public void ClipPositioning_LaysTheUnplacedClipsOutInTheStripAPageAtATime()
    {
        // selecting a board fills AvailableClips like this, then asks for its image behind a progress dialog (WPF's native runtime)
        using var positioning = new ClipPositioningViewModel { Diameter = 40 };
        // Twenty-one clips: 1 to 20 have Top -1, which places them in the strip of unplaced clips,
        // while clip 21 is already placed at (0.5, 0.5) and starts visible.
        var clips = Enumerable.Range(1, 21).Select(led => new PositioningClipViewModel(new Clip("0A1B2C" + led.ToString("X2"), led) { Left = 0.5, Top = led == 21 ? 0.5 : -1 },
            ImageLayoutContentType.Led, positioning.Icons, positioning.IconStyles, null) { IsVisible = led == 21 }).ToList();
        positioning.AvailableClips.AddRange(clips);

        // The layout shows one page of the strip: 16 of the 20 unplaced clips become visible, and
        // clip 1 is laid out at Left 130. The placed clip keeps its own coordinates.
        positioning.SizeChanged_Handler(50, 1000, 400, 400);
        Assert.Equal(Enumerable.Range(1, 16), clips.Where(c => c.IsVisible && c.Top < 0).Select(c => c.LED));
        Assert.Equal((130d, 0.5, 0.5), (clips[0].Left, clips[20].Left, clips[20].Top));
        // The next page holds the remaining 4 unplaced clips (17 to 20). With no clips left after
        // that, the command is disabled.
        positioning.ReorderNextClipsCommand.Execute(null);
        Assert.Equal(Enumerable.Range(17, 4), clips.Where(c => c.IsVisible && c.Top < 0).Select(c => c.LED));
        Assert.False(positioning.ReorderNextClipsCommand.CanExecute(null));
    }

    [Fact]
    public async Task CsvImport_FillsTheGridsFromTheMasterDataFolder()
    {
        // Each CSV is recognised by its "#" header line rather than by its file name: two
        // variants, and module M1 with LEDs 1 and 2. Both use ';', which is switched on below.
        File.WriteAllLines(Path.Combine(_dir, "a.csv"), new[] { "#" + Constants.MasterDataVariantsHeader, "V1;KSK1;first;", "V2;KSK1;second;" });
        File.WriteAllLines(Path.Combine(_dir, "b.csv"), new[] { "#" + Constants.MasterDataModulesHeader, "M1;1", "M1;2" });
        using var vm = new MainViewModel();
        vm.Settings.ImportFolders.MasterdataFolder = _dir;
        vm.Settings.ImportSeparators.UseSemicolonSeparator = true;

        await vm.Import();

        Assert.Equal(new[] { "V1", "V2" }, vm.MasterData.Variants.Select(v => v.Name).OrderBy(n => n));
        Assert.Equal(2, vm.MasterData.Modules.Count(m => m.Number == "M1"));
        Assert.True(vm.MasterData.HasChanges);
    }

    [Fact]
    public void SAPImport_ReadsTheHarnessesAndImportsTheirModules()
    {
        using var vm = new MainViewModel();
        var sap = vm.Settings.SAPImport;
        (sap.ZCreaColumnKSK, sap.ZCreaColumnLIUMF, sap.ZCreaModuleColumnKSK, sap.ZCreaModuleColumnModule, sap.OGCColumnLED, sap.OGCColumnModule) = ("KSK", "LIUMF", "KSK", "MODULE", "LED", "Module");
        // The three SAP files in order: harness KSK to LIUMF, KSK to module, and LED to module;
        // their header names match the columns set above.
        var files = new[] { new[] { "KSK;LIUMF", "K1;L1", "K2;L2" }, new[] { "KSK;MODULE", "K1;M1", "K2;M2" }, new[] { "LED;Module", "1;M1", "2;M1" } };
        for (var i = 0; i < 3; i++)
        {
            File.WriteAllLines(vm.SAPImportFiles[i].FilePath = Path.Combine(_dir, $"sap{i}.csv"), files[i]);
            vm.SAPImportFiles[i].Separator = ";";
        }

        vm.SAPImportCommand.Execute(null);
        // K1 is linked through M1 to LEDs 1 and 2 and is valid. K2's module M2 has no LED, so that
        // harness is invalid and cannot be imported.
        Assert.Equal(new[] { "K1:L1:M1=1, 2:True", "K2:L2:M2=:False" }, vm.SAPImportHarnesses.Select(h => $"{h.KSK}:{h.LIUMF}:{h.Modules.Single().Module}={h.Modules.Single().LED}:{h.IsValid}"));
        Assert.False(vm.SAPImportHarnesses[1].ImportCommand.CanExecute(null));

        vm.SAPImportHarnesses[0].ImportCommand.Execute(null);
        // Importing a harness adds one module row per LED.
        Assert.Equal(new[] { "M1:1", "M1:2" }, vm.MasterData.Modules.Select(m => $"{m.Number}:{m.LED}"));
        Assert.True(vm.MasterData.HasChanges);
    }

    [Fact]
    public void ClipExchange_WizardLeadsFromTheModesToTheConfirmationOfOldAndNewClip()
    {
        var clips = new System.Collections.ObjectModel.ObservableCollection<Clip> { new Clip("0A1B2C3D", 1), new Clip("0A1B2C3E", 2) };
        var exchange = new ClipExchangeViewModel(clips, new SettingsViewModel());
        (exchange.ModeSelection.SelectedModeOldClip, exchange.ModeSelection.SelectedModeNewClip) = (ClipExchangeModes.ManualSelection, ClipExchangeModes.MasterDataSelection);
        exchange.NextCommand.Execute(null);
        var manual = (ClipSelectionManualViewModel)exchange.OldClipSelection;
        manual.AddressInput = "0A1B2C3D";
        // Reads the error indexer for AddressInput so its validation runs before the next step.
        _ = manual[nameof(manual.AddressInput)];
        exchange.NextCommand.Execute(null);
        exchange.NewClipSelection.SelectedClip = clips[1];
        Assert.True(exchange.NextCommand.CanExecute(null));
        exchange.NextCommand.Execute(null);
        // After the last Next, the confirmation page is shown and holds both chosen clips.
        Assert.Equal((exchange.ConfirmExchange, clips[0], clips[1]), (exchange.SelectedView, exchange.ConfirmExchange.OldClip, exchange.ConfirmExchange.NewClip));
    }

    [Fact]
    public void SettingsPages_AreSavedToAndLoadedFromTheConfiguration()
    {
        // Loads the configuration from the temp DefaultFolder; each settings page copies its part
        // in with Update and returns it with Save.
        var config = AppConfigMasterData.Load();
        var folders = new ImportFoldersSettingsViewModel();
        folders.Update(config.ImportFolders);
        folders.MasterdataFolder = _dir;
        var separators = new SeparatorsSettingsViewModel();
        separators.Update(config.ImportSeparators);
        separators.UseCommaSeparator = true;
        var teaching = new TeachingSettingsViewModel();
        teaching.Update(config.Teaching);
        teaching.MinPressCount = 5;
        (config.ImportFolders, config.ImportSeparators, config.Teaching) = (folders.Save(), separators.Save(), teaching.Save());
        Assert.Equal("http://127.0.0.1:50183", config.ServiceUri);
        config.ServiceUri = "http://127.0.0.1:50190";
        Assert.True(config.Save());

        var loaded = AppConfigMasterData.Load();
        // The comma separator is added to the semicolon, which stays on, and every changed value
        // survives the save and a fresh load.
        Assert.Equal((_dir, true, true, 5, "http://127.0.0.1:50190"), (loaded.ImportFolders.MasterdataFolder, loaded.ImportSeparators.UseCommaSeparator, loaded.ImportSeparators.UseSemicolonSeparator, loaded.Teaching.MinPressCount, loaded.ServiceUri));
    }

    [Fact]
    public void ScannerSettings_EscapeSequenceIsBuiltFromCharacterCodes()
    {
        // A character code of 70000 cannot be added.
        var scanner = new ScannerSettingViewModel { EscapeCharToAdd = 70000 };
        Assert.False(scanner.AddEscapeCharCommand.CanExecute(null));
        foreach (var code in new[] { 13, 10 })
        {
            scanner.EscapeCharToAdd = code;
            scanner.AddEscapeCharCommand.Execute(null);
        }
        // Codes 13 and 10 build "\r\n", and the input is cleared after each add.
        Assert.Equal(("\r\n", (int?)null), (scanner.EscapeSequence, scanner.EscapeCharToAdd));
        scanner.ClearEscapeCharsCommand.Execute(null);
        // Once the sequence is cleared there is nothing left to clear, so the command is disabled.
        Assert.False(scanner.ClearEscapeCharsCommand.CanExecute(null));
    }

    [Fact]
    public void ModuleManagement_ChecksModulesAndSavesThemIntoTheMasterData()
    {
        var masterData = new MasterDataViewModel();
        masterData.Modules.Add(new Module { Number = "M1", LED = 1 });
        var modules = new ModuleManagementViewModel { CurrentMasterData = masterData, Modules = new() };
        var saved = false;
        modules.SaveRequested += (s, e) => saved = true;
        // A ModuleViewModel wraps all master data rows with the same number.
        modules.Modules.Add(new ModuleViewModel(masterData.Modules.GroupBy(m => m.Number).Single(), masterData));

        // The newly added module has no number and no LED yet, so it is in error and saving is
        // blocked.
        modules.AddModuleCommand.Execute(null);
        Assert.True(modules.SelectedModule.ErrorOccured);
        Assert.False(modules.SaveCommand.CanExecute(null));

        var led = new ModuleDataViewModel { LED = 7 };
        modules.SelectedModule.Data.Add(led);
        modules.SelectedModule.Number = "M2";
        Assert.False(modules.ErrorOccured);

        modules.SaveCommand.Execute(null);
        Assert.True(saved);
        // Saving raises SaveRequested and writes one master data row per LED of each module.
        Assert.Equal(new[] { "M1:1", "M2:7" }, masterData.Modules.Select(m => $"{m.Number}:{m.LED}").OrderBy(t => t));
    }

    [Fact]
    public void ModuleManagement_ADuplicateNumberIsAnErrorOfBothModules()
    {
        var masterData = new MasterDataViewModel();
        masterData.Modules.Add(new Module { Number = "M1", LED = 1 });
        var modules = new ModuleManagementViewModel { CurrentMasterData = masterData, Modules = new() };
        modules.Modules.Add(new ModuleViewModel(masterData.Modules.GroupBy(m => m.Number).Single(), masterData));

        modules.AddModuleCommand.Execute(null);
        modules.SelectedModule.Data.Add(new ModuleDataViewModel { LED = 7 });
        modules.SelectedModule.Number = "M1";
        // The duplicate number puts both the existing and the new module in error.
        Assert.True(modules.Modules.All(m => m.ErrorOccured));
        Assert.False(modules.SaveCommand.CanExecute(null));
    }

    [Fact]
    public void Login_WithTheConfiguredPassword_LogsTheUserIn()
    {
        var login = new LoginViewModel();
        var loggedIn = false;
        login.UserLoggedIn += (s, e) => loggedIn = true;
        login.LoginDialog.PasswordInput = "<PASSWORD>";
        // Closing the dialog checks the entered password, and a match raises UserLoggedIn.
        login.LoginDialog.RaiseRequestClose();
        Assert.True(loggedIn);
    }
}
