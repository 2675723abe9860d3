using System.IO;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.MasterData.GUI;
using DORLELIO.Cliptest.MasterData.GUI.ViewModels;
using DORLELIO.Library.Settings;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using MasterDataSet = DORLELIO.Cliptest.Base.DataTypes.MasterData;

namespace Cliptest.Tests;

/// <summary>Answers like the service's ControlHub (045): the master data it holds for MasterDataGet, and takes MasterDataSet.</summary>
public class MasterDataHub : Hub
{
    public static MasterDataSet Stored;
    public static ClientType SubscribedAs;
    /// <summary>Set when MasterDataGet arrives; its answer waits for Release.</summary>
    public static TaskCompletionSource Asked = new(), Release = new();

    public string Subscribe(object data)
    {
        SubscribedAs = Helper.Deserialize<SubscribeMessage>(JsonConvert.DeserializeObject<DataContainer>(data.ToString()).Data).ClientType;
        return JsonConvert.SerializeObject(new DataContainer(ProcessActions.Subscribe, null) { Result = new ResultMessage(ResultCode.SUCCESS) });
    }

    public async Task<string> SendDataToServer(object data)
    {
        var container = JsonConvert.DeserializeObject<DataContainer>(data.ToString());
        if (container.ProcessAction == ProcessActions.MasterDataSet)
            Stored = Helper.Deserialize<MasterDataMessage>(container.Data).MasterData;
        if (container.ProcessAction == ProcessActions.MasterDataGet && Asked.TrySetResult())
            await Release.Task;
        var answer = container.ProcessAction == ProcessActions.MasterDataGet ? Helper.Serialize(new MasterDataMessage { MasterData = Stored }, false) : container.Data;
        return JsonConvert.SerializeObject(new DataContainer(container.ProcessAction, answer) { Result = new ResultMessage(ResultCode.SUCCESS) });
    }
}

public sealed class MasterDataTests : IAsyncLifetime
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "MasterDataGUI.Tests." + Guid.NewGuid());
    private WebApplication _app;

    public async Task InitializeAsync()
    {
        Directory.CreateDirectory(_dir);
        SettingsBase.DefaultFolder = _dir;
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Services.AddSignalR();
        _app = builder.Build();
        _app.MapHub<MasterDataHub>("/controlhub");
        await _app.StartAsync();
    }

    public async Task DisposeAsync()
    {
        Communication.AbortClient();
        await _app.DisposeAsync();
        Directory.Delete(_dir, true);
    }

    [Fact]
    public async Task Start_SubscribesAtTheServiceUri_AndTheGridsLoadFromAndSaveToTheService()
    {
        var board = new Board { Title = "B1", Clips = { new Clip("0A1B2C3D", 1), new Clip("0A1B2C3E", 2) } };
        MasterDataHub.Stored = new MasterDataSet { Boards = { board }, Variants = { new Variant { Name = "V1" }, new Variant { Name = "V2" } } };
        // the start (Init loads the settings, then connects); the main window's answer to the loaded master data opens
        // dialogs, which need WPF's native runtime, so the editor is closed before the service answers
        using (var main = new MainViewModel())
        {
            main.Settings.ServiceUri = Helper.GetHttpUri("127.0.0.1", new Uri(_app.Urls.First()).Port);
            main.Connect();
            await MasterDataHub.Asked.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }
        var answered = new TaskCompletionSource();
        EventHandler<DORLELIO.Cliptest.Base.Events.DataExchangeEventArgs> onAnswer = (s, e) => { if (e.DataContainer.ProcessAction == ProcessActions.MasterDataGet) answered.TrySetResult(); };
        Communication.ResponseReceived += onAnswer;
        MasterDataHub.Release.SetResult();
        await answered.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Communication.ResponseReceived -= onAnswer;
        Assert.Equal(ClientType.MasterDataManager, MasterDataHub.SubscribedAs);

        using var vm = new MasterDataViewModel();
        var loaded = new TaskCompletionSource();
        vm.Loaded += (s, e) => loaded.TrySetResult();
        vm.Load();
        await loaded.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal((1, 2, 2), (vm.Boards.Count, vm.Clips.Count, vm.Variants.Count));

        // the grids' own delete and add-row (their Deleting handlers take a WPF RoutedEventArgs, which cannot be made here)
        vm.Variants.RemoveAt(1);
        vm.Modules.Add(new Module { Number = "M1", LED = 1 });
        vm.Save();
        var deadline = DateTime.Now.AddSeconds(10);
        while (MasterDataHub.Stored.Variants.Count != 1 && DateTime.Now < deadline) await Task.Delay(50);
        Assert.Equal(new[] { "V1" }, MasterDataHub.Stored.Variants.Select(v => v.Name));
        Assert.Equal(2, MasterDataHub.Stored.Boards.Single().Clips.Count);
        Assert.Equal("M1", MasterDataHub.Stored.Modules.Single().Number);
        Assert.False(vm.HasChanges);
    }

    [Fact]
    public void ClipPositioning_LaysTheUnplacedClipsOutInTheStripAPageAtATime()
    {
        // selecting a board fills AvailableClips like this, then asks for its image behind a progress dialog (WPF's native runtime)
        using var positioning = new ClipPositioningViewModel { Diameter = 40 };
        var clips = Enumerable.Range(1, 21).Select(led => new PositioningClipViewModel(new Clip("0A1B2C" + led.ToString("X2"), led) { Left = 0.5, Top = led == 21 ? 0.5 : -1 },
            ImageLayoutContentType.Led, positioning.Icons, positioning.IconStyles, null) { IsVisible = led == 21 }).ToList();
        positioning.AvailableClips.AddRange(clips);

        positioning.SizeChanged_Handler(50, 1000, 400, 400);
        Assert.Equal(Enumerable.Range(1, 16), clips.Where(c => c.IsVisible && c.Top < 0).Select(c => c.LED));
        Assert.Equal((130d, 0.5, 0.5), (clips[0].Left, clips[20].Left, clips[20].Top));
        positioning.ReorderNextClipsCommand.Execute(null);
        Assert.Equal(Enumerable.Range(17, 4), clips.Where(c => c.IsVisible && c.Top < 0).Select(c => c.LED));
        Assert.False(positioning.ReorderNextClipsCommand.CanExecute(null));
    }

    [Fact]
    public async Task CsvImport_FillsTheGridsFromTheMasterDataFolder()
    {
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
        var files = new[] { new[] { "KSK;LIUMF", "K1;L1", "K2;L2" }, new[] { "KSK;MODULE", "K1;M1", "K2;M2" }, new[] { "LED;Module", "1;M1", "2;M1" } };
        for (var i = 0; i < 3; i++)
        {
            File.WriteAllLines(vm.SAPImportFiles[i].FilePath = Path.Combine(_dir, $"sap{i}.csv"), files[i]);
            vm.SAPImportFiles[i].Separator = ";";
        }

        vm.SAPImportCommand.Execute(null);
        Assert.Equal(new[] { "K1:L1:M1=1, 2:True", "K2:L2:M2=:False" }, vm.SAPImportHarnesses.Select(h => $"{h.KSK}:{h.LIUMF}:{h.Modules.Single().Module}={h.Modules.Single().LED}:{h.IsValid}"));
        Assert.False(vm.SAPImportHarnesses[1].ImportCommand.CanExecute(null));

        vm.SAPImportHarnesses[0].ImportCommand.Execute(null);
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
        _ = manual[nameof(manual.AddressInput)];
        exchange.NextCommand.Execute(null);
        exchange.NewClipSelection.SelectedClip = clips[1];
        Assert.True(exchange.NextCommand.CanExecute(null));
        exchange.NextCommand.Execute(null);
        Assert.Equal((exchange.ConfirmExchange, clips[0], clips[1]), (exchange.SelectedView, exchange.ConfirmExchange.OldClip, exchange.ConfirmExchange.NewClip));
    }

    [Fact]
    public void SettingsPages_AreSavedToAndLoadedFromTheConfiguration()
    {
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
        Assert.Equal((_dir, true, true, 5, "http://127.0.0.1:50190"), (loaded.ImportFolders.MasterdataFolder, loaded.ImportSeparators.UseCommaSeparator, loaded.ImportSeparators.UseSemicolonSeparator, loaded.Teaching.MinPressCount, loaded.ServiceUri));
    }

    [Fact]
    public void ScannerSettings_EscapeSequenceIsBuiltFromCharacterCodes()
    {
        var scanner = new ScannerSettingViewModel { EscapeCharToAdd = 70000 };
        Assert.False(scanner.AddEscapeCharCommand.CanExecute(null));
        foreach (var code in new[] { 13, 10 })
        {
            scanner.EscapeCharToAdd = code;
            scanner.AddEscapeCharCommand.Execute(null);
        }
        Assert.Equal(("\r\n", (int?)null), (scanner.EscapeSequence, scanner.EscapeCharToAdd));
        scanner.ClearEscapeCharsCommand.Execute(null);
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
        modules.Modules.Add(new ModuleViewModel(masterData.Modules.GroupBy(m => m.Number).Single(), masterData));

        modules.AddModuleCommand.Execute(null);
        Assert.True(modules.SelectedModule.ErrorOccured);
        Assert.False(modules.SaveCommand.CanExecute(null));

        var led = new ModuleDataViewModel { LED = 7 };
        modules.SelectedModule.Data.Add(led);
        modules.SelectedModule.Number = "M2";
        Assert.False(modules.ErrorOccured);

        modules.SaveCommand.Execute(null);
        Assert.True(saved);
        Assert.Equal(new[] { "M1:1", "M2:7" }, masterData.Modules.Select(m => $"{m.Number}:{m.LED}").OrderBy(t => t));
    }

    [Fact]
    public void Login_WithTheConfiguredPassword_LogsTheUserIn()
    {
        var login = new LoginViewModel();
        var loggedIn = false;
        login.UserLoggedIn += (s, e) => loggedIn = true;
        login.LoginDialog.PasswordInput = "<PASSWORD>";
        login.LoginDialog.RaiseRequestClose();
        Assert.True(loggedIn);
    }
}
