/*
 * Tests of the ViewClient's settings pages, login handling, scan input and serial devices, run
 * without the WPF window system: view models whose constructors need it are made by
 * GetUninitializedObject (Bare), and their non-public handlers are invoked by reflection (Call).
 * Each test instance owns a fresh temp folder, _dir, which Dispose deletes. Tests point
 * SettingsBase.DefaultFolder or the export paths into that folder and reset static state in
 * finally blocks. Tests that need the service start ServiceBehindHub, send through the static
 * Communication class and wait for its answers through Reply, while the serial test links
 * pseudo-terminal pairs made by socat.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Configs.ViewClient;
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using DORLELIO.Cliptest.ViewClient.GUI.Logic;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace Cliptest.Tests;

/// <summary>The XLIFF backend beside 002 writes its translation files under this folder instead of the machine's.</summary>
internal static class LocalizationFolder
{
    /// <summary>
    /// Runs once, when the test module is loaded and before any test reaches LocalizationManager,
    /// so every test in the assembly shares this one translation folder.
    /// </summary>
    [ModuleInitializer]
    internal static void Init()
    {
        // CreateTempSubdirectory appends a random suffix to the prefix, so two test runs on one
        // machine get different folders.
        var folder = Directory.CreateTempSubdirectory("cliptest-l10n").FullName;
        DORLELIO.Library.WPF.Localization.LocalizationManager.ProgramDataProductDirectory = folder;
        // The folder is removed recursively when the process exits rather than per test, because
        // it is held by a static property that all tests share.
        AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(folder, true);
    }
}

/// <summary>
/// SettingsViewModel, MainViewModel and the Monitor/Display pages need WPF/user32 (Screen.AllScreens, brushes, Dispatcher), which
/// this machine lacks: the tests run the pages and handlers that run without them, on objects whose WPF constructors are skipped.
/// </summary>
[Collection("ViewClient.Communication")]
public sealed class SettingsTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder; the Processing
    /// export paths and the pty links are placed under it.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("cliptest-vc").FullName;

    /// <summary>
    /// Recursive delete after each test removes everything the test wrote into its folder.
    /// </summary>
    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// No constructor runs, so every field keeps its default (null, 0 or false), and only the
    /// members a test sets afterwards are usable.
    /// </summary>
    private static T Bare<T>() => (T)RuntimeHelpers.GetUninitializedObject(typeof(T));

    /// <summary>
    /// Finds a non-public instance method by name only, so it needs a name without overloads; an
    /// exception thrown inside the method reaches the caller wrapped in a
    /// TargetInvocationException.
    /// </summary>
    private static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(target, args);

    /// <summary>
    /// Default processing settings, with the XML and CSV export folders moved into the test folder,
    /// so that the export test writes there and the round-trip test can compare the CSV path.
    /// </summary>
    private ProcessingSettingsViewModel Processing()
    {
        var settings = ProcessingSettings.GetDefaults();
        settings.TestParameter.XMLDirectoryPath = Path.Combine(_dir, "xml");
        settings.TestParameter.CSVDirectoryPath = Path.Combine(_dir, "csv");
        return new ProcessingSettingsViewModel(settings);
    }

    /// <summary>
    /// The handler is attached before send runs, so an answer that arrives while send is still
    /// running is not missed; the first response with the matching ProcessAction completes the
    /// task, and TrySetResult ignores any later ones.
    /// </summary>
    private static Task<DataContainer> Reply(ProcessActions action, Action send)
    {
        var reply = new TaskCompletionSource<DataContainer>();
        EventHandler<DataExchangeEventArgs> handler = (s, e) => { if (e.DataContainer.ProcessAction == action) reply.TrySetResult(e.DataContainer); };
        Communication.ResponseReceived += handler;
        send();
        // After 10 s WaitAsync faults with a TimeoutException, which t.Result rethrows wrapped in
        // an AggregateException; ContinueWith runs on success and on fault alike, so the handler
        // is detached in both cases.
        return reply.Task.WaitAsync(TimeSpan.FromSeconds(10)).ContinueWith(t => { Communication.ResponseReceived -= handler; return t.Result; });
    }

    /// <summary>
    /// Starts socat with two linked raw pseudo-terminals: the code under test opens device, the
    /// test writes to device plus -tool, and those bytes come out on device.
    /// </summary>
    private (string Device, Process Socat) PtyPair(string name)
    {
        var (device, tool) = (Path.Combine(_dir, name), Path.Combine(_dir, name + "-tool"));
        var socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={device} pty,raw,echo=0,link={tool}") { RedirectStandardError = true })!;
        var sw = Stopwatch.StartNew();
        while (!(File.Exists(device) && File.Exists(tool)) && sw.ElapsedMilliseconds < 5000) Thread.Sleep(20);
        return (device, socat);
    }

    private static void Write(string device, byte[] bytes)
    {
        // Derives the tool end from the device path with the same -tool suffix that PtyPair uses;
        // the using closes it right after the write.
        using var port = new FileStream(device + "-tool", FileMode.Open, FileAccess.Write);
        port.Write(bytes);
    }

    [Fact]
    public async Task SettingsPagesAreSavedToTheServiceReadBackAndExportedAndImportedAsXml()
    {
        // The await using disposes the service at the end of the method, after the finally below
        // has aborted the client.
        await using var service = await ServiceBehindHub.Start();
        // Registers a client under the workplace name that the Set and Get messages below are
        // addressed to.
        service.Join("vc-1");
        try
        {
            // the pages as SettingsViewModel.Save() puts them together
            var operators = OperatorsListViewModel.Initialize();
            // Authentication is switched on and one Level3 operator is added, so the read-back can
            // check that both the flag and the operator survive the trip.
            operators.EnableAuthentication = true;
            // The password goes in encrypted, and the read-back expects the operator view model to
            // give it back as plain text.
            operators.Operators.Add(new OperatorSettingViewModel(new Operator("boss", Helper.Encrypt("pw"), OperatorGroups.Level3, false)));
            var scanners = ScannersListSettingsViewModel.Initialize();
            scanners.Elements.Add(new ScannerSettingViewModel(ScannerSetting.GetDefaults()) { EscapeCharToAdd = 13 });
            // The command appends the character in EscapeCharToAdd, 13, to the escape sequence;
            // after the round trip the scanner page shows it as a carriage return.
            scanners.Elements[0].AddEscapeCharCommand.Execute(null);
            var settings = ClientSettings.GetDefaults();
            settings.Processing = Processing().Save();
            settings.Scanners = scanners.SaveScanner();
            settings.ScannerMessageConfiguration = ScanCodeSettingsViewModel.Initialize().Save();
            settings.Receivers = ReceiversListSettingsViewModel.Initialize().Save();
            settings.OperatorSettings = operators.Save();
            settings.CounterEvents = CounterSettingListViewModel.Initialize().Save();
            settings.PrintingEvents = PrintingSettingListViewModel.Initialize().Save();

            // SaveChanges -> Set; DiscardChanges -> Get -> OnResponseReceivedGet deserializes the settings and updates the pages
            Assert.Equal(ResultCode.SUCCESS, (await Reply(ProcessActions.Set, () => Communication.SetSettings(new SettingsMessage("vc-1", settings)))).Result.Code);
            // Get is sent only after the answer to Set has been awaited, so the read returns what
            // was just stored.
            var got = await Reply(ProcessActions.Get, () => Communication.GetSettings("vc-1", ProcessActions.Get));
            // The reply's Data holds a SettingsMessage, and only its Settings are kept.
            var back = Helper.Deserialize<SettingsMessage>(got.Data).Settings;

            // ExportCommand writes Helper.Serialize(settings, false); ImportCommand reads it back with TryDeserialize
            var file = Path.Combine(_dir, "settings.xml");
            // The using closes the stream before XElement.Load reopens the same file.
            using (var stream = File.Create(file)) Helper.Serialize(back, false).Save(stream);
            Assert.True(Helper.TryDeserialize(XElement.Load(file), out ClientSettings imported));

            // Fresh pages are filled from the imported settings, so the asserts see only what went
            // through the service, the file and the import.
            var readOperators = OperatorsListViewModel.Initialize();
            readOperators.Update(imported.OperatorSettings);
            var readScanners = ScannersListSettingsViewModel.Initialize();
            readScanners.UpdateScanner(imported.Scanners);
            var readProcessing = Processing();
            readProcessing.Update(imported.Processing);
            Assert.True(readOperators.EnableAuthentication);
            Assert.Equal(("boss", "pw", OperatorGroups.Level3), (readOperators.Operators[0].Username, readOperators.Operators[0].Password, readOperators.Operators[0].Group));
            Assert.Equal("\r", readScanners.Elements[0].EscapeSequence);
            Assert.Equal(Path.Combine(_dir, "csv"), readProcessing.StatisticData.CSVExportDirectory);
        }
        finally
        {
            // Shuts down the static Communication connection so that it does not outlive this
            // service; the collection attribute keeps tests that share it from running at the same
            // time.
            Communication.AbortClient();
        }
    }

    [Fact]
    public void TestExportFromTheServiceIsWrittenAsCsvAndXmlIntoTheConfiguredFolders()
    {
        // A bare settings view model that holds only the processing page, with both exports
        // switched on into the folders that Processing() set.
        var settingsPage = Bare<SettingsViewModel>();
        settingsPage.Processing = Processing();
        settingsPage.Processing.StatisticData.EnableExportToCSVFile = true;
        settingsPage.Processing.StatisticData.EnableExportToXMLFile = true;
        // ClientSettings is the only state the test gives to the bare main view model before it
        // calls the export handler.
        var main = Bare<MainViewModel>();
        main.ClientSettings = settingsPage;
        // A fixed UTC finish time; the expected XML file name below converts it to local time the
        // same way.
        var finish = new DateTime(2026, 12, 14, 4, 30, 0, DateTimeKind.Utc);
        var test = new ExportTest
        {
            Information = new ExportInformation { KSKName = "KSK7", BoardName = "B1", Workplace = "W1", Result = TestResult.IO, TestFinishTime = finish },
            ClipsToTest = new ExportClipsToTest { Clips = new List<ExportClip> { new ExportClip { Address = "0A1B", LED = 3 } } },
        };
        // as 043 sends it (Processor: SendClientMessage(Success, Zip(Serialize(exportTest)), TestExport)) and OnServiceData reads it
        var data = Helper.Serialize(new ServerMessage(ProcessActions.TestExport, ResultCode.Success, Helper.Zip(Helper.Serialize(test, false).ToString())), false);

        // The message is passed through the same serialize and deserialize round trip that the
        // pushed data goes through before the handler gets it.
        Call(main, "OnExportStatisticsToFiles", Helper.Deserialize<ServerMessage>(data));

        // Assert.Single fails if the handler wrote no CSV file or more than one.
        var csv = File.ReadAllLines(Assert.Single(Directory.GetFiles(Path.Combine(_dir, "csv"), "*.csv")));
        // The header row is checked from its start, and the clip's data row is checked from the
        // Workplace column on, which leaves the Id column out.
        Assert.StartsWith("Id,Workplace,BoardName,KSKName,Address,", csv[0]);
        Assert.Contains("W1,B1,KSK7,0A1B,", csv[1]);
        var local = finish.ToLocalTime();
        var xml = Assert.Single(Directory.GetFiles(Path.Combine(_dir, "xml")));
        // The expected name is the local date as yyyyMMdd, the local time as HHmmss, the KSK name
        // and the enum name of the result, for example ..._KSK7_IO.xml.
        Assert.Equal($"{local:yyyyMMdd}_{local:HHmmss}_KSK7_{TestResult.IO}.xml", Path.GetFileName(xml));
        Assert.Equal("KSK7", Helper.Deserialize<ExportTest>(XElement.Load(xml)).Information.KSKName);
    }

    [Fact]
    public void ExitLoginNeedsLevel3AndLogoutClearsTheLogin()
    {
        // Only the operators page is set on the bare settings view model, with one Level3 operator
        // and an encrypted password.
        var settingsPage = Bare<SettingsViewModel>();
        settingsPage.OperatorsSettings = OperatorsListViewModel.Initialize();
        settingsPage.OperatorsSettings.Operators.Add(new OperatorSettingViewModel(new Operator("boss", Helper.Encrypt("pw"), OperatorGroups.Level3, false)));
        var main = Bare<MainViewModel>();
        main.ClientSettings = settingsPage;
        var loggedIn = new List<AuthenticationEventArgs>();
        EventHandler<AuthenticationEventArgs> onLogin = (s, e) => loggedIn.Add(e);
        // UserLoggedIn is static, so the handler is removed in finally; otherwise it would keep
        // catching logins from other tests.
        MainViewModel.UserLoggedIn += onLogin;
        try
        {
            // MainWindow.OnClosing -> StartLoginProcess(Level3, Startup) -> login dialog -> OnLoginDialogClosed
            var exit = new LoginDialogViewModel("boss", OperatorGroups.Level3, LoginDialogSources.Startup) { PasswordInput = "pw" };
            // The dialog is confirmed before it is handed to OnLoginDialogClosed, as it would be
            // when the user closes it.
            exit.AffirmativeButtonCommand.Execute(null);
            Call(main, "OnLoginDialogClosed", exit);
            // A login from the Startup source, which is the exit path that asks for Level3, raises
            // UserLoggedIn exactly once, with that source.
            Assert.Equal(LoginDialogSources.Startup, Assert.Single(loggedIn).Source);

            // This login asks only for Operator level, yet the Level3 user ends up marked as both
            // operator and admin, as the asserts below check.
            var login = new LoginDialogViewModel("boss", OperatorGroups.Operator, LoginDialogSources.Login) { PasswordInput = "pw" };
            login.AffirmativeButtonCommand.Execute(null);
            Call(main, "OnLoginDialogClosed", login);
            Assert.True(settingsPage.OperatorIsLoggedIn);
            Assert.True(settingsPage.AdminIsLoggedIn);
            Assert.Equal("boss", main.LoggedInUser.Username);

            // The logout handler is given a bare Overview, since the test never built the real
            // one.
            main.Overview = Bare<OverviewViewModel>();
            Call(main, "HandleUserLogout");
            // After logout the user is cleared and both logged-in flags are false.
            Assert.Null(main.LoggedInUser);
            Assert.False(settingsPage.OperatorIsLoggedIn || settingsPage.AdminIsLoggedIn);
        }
        finally
        {
            MainViewModel.UserLoggedIn -= onLogin;
        }
    }

    [Fact]
    public void GeneralSettingsLoadTheLanguagesAndTheLogSettingsFromTheLocalFile()
    {
        // DefaultFolder is static: it is pointed at the test folder here and restored in finally.
        var folder = SettingsBase.DefaultFolder;
        SettingsBase.DefaultFolder = _dir;
        try
        {
            // LanguageKey names no known language; the page still has to end up with a selected
            // language, which the NotNull check requires.
            var config = new AppConfigClient { ServiceUri = "http://127.0.0.1:50999", LanguageKey = "none" };
            config.LogDebug.MaxItemsCount = 77;
            // Saved under the local client ID, so the GeneralSettingsViewModel built next finds
            // the file when it loads.
            config.Save(new LocalSettingsViewModel().ClientID);

            var general = new GeneralSettingsViewModel();

            // The port is taken from the ServiceUri saved above.
            Assert.Equal(50999, general.LocalSettings.Port);
            Assert.NotNull(general.SelectedLanguage);
            // MaxItemsCount passes from the file through the log page and back out through Save.
            Assert.Equal(77, general.LogDebug.Save().MaxItemsCount);
        }
        finally
        {
            SettingsBase.DefaultFolder = folder;
        }
    }

    [Fact]
    public void GeneralSettingsSaveKeepsTheMatrixLayoutFlags()
    {
        var folder = SettingsBase.DefaultFolder;
        SettingsBase.DefaultFolder = _dir;
        try
        {
            var general = new GeneralSettingsViewModel();
            // The flags are static: they are set, saved and then cleared, so the next load has to
            // restore them from the file.
            MatrixColumnViewModel.MatrixLayoutShowLED = true;
            MatrixColumnViewModel.MatrixLayoutShowDescription = true;
            general.SaveSettings();
            MatrixColumnViewModel.MatrixLayoutShowLED = MatrixColumnViewModel.MatrixLayoutShowDescription = false;

            // Building the page loads the saved file, and with it the static flags.
            new GeneralSettingsViewModel();

            Assert.True(MatrixColumnViewModel.MatrixLayoutShowLED);
            Assert.True(MatrixColumnViewModel.MatrixLayoutShowDescription);
        }
        finally
        {
            // Clears the static flags so that later tests start from false.
            MatrixColumnViewModel.MatrixLayoutShowLED = MatrixColumnViewModel.MatrixLayoutShowDescription = false;
            SettingsBase.DefaultFolder = folder;
        }
    }

    [Fact]
    public void InputDialogWithoutScannerEscapeSequenceTakesTheTextAndOneWithItConfirmsOnIt()
    {
        // Without an escape sequence the input is kept exactly as typed.
        var plain = new InputDialogViewModel("Q?", false, RequestActions.ShowDialog, null);
        plain.InputValue = "12";
        Assert.Equal("12", plain.InputValue);

        // With a carriage return as the escape sequence, input that ends in it loses it and closes
        // the dialog through RequestClose.
        var scanned = new InputDialogViewModel("Q?", false, RequestActions.ShowDialog, "\r");
        var closed = false;
        scanned.RequestClose += (s, e) => closed = true;
        scanned.InputValue = "34\r";
        Assert.Equal("34", scanned.InputValue);
        Assert.True(closed);
    }

    [Fact]
    public void ScanPanelAndOperatorWindowWithoutScannerEscapeSequenceOnlyBufferTheText()
    {
        var setting = ScannerSetting.GetDefaults();
        // With no escape sequence no input can count as a finished scan, so the text is only
        // buffered.
        setting.EscapeSequence = null;
        var scanner = new ScannerSettingViewModel(setting);
        var panel = Bare<ScanViewModel>();
        panel.UsbScanner = scanner;
        var window = Bare<OperatorWindowViewModel>();
        // The operator window's private scanner setting is set by reflection, because its
        // constructor was skipped.
        typeof(OperatorWindowViewModel).GetField("_scannerSetting", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(window, scanner);
        var scans = 0;
        panel.ScanReceived += (s, e) => scans++;
        window.ScanReceived += (s, e) => scans++;

        panel.ScanInput = "1";
        panel.ScanInput = "12";
        window.ScanInput = "1";
        window.ScanInput = "12";

        // Neither object raised ScanReceived, and each one kept the last text it was given.
        Assert.Equal((0, "12", "12"), (scans, panel.ScanInput, window.ScanInput));
    }

    [Fact]
    public void UserInteractionLoginOfAnotherOperatorNeedsItsOwnPassword()
    {
        var operators = new System.Collections.ObjectModel.ObservableCollection<OperatorSettingViewModel>
        {
            new(new Operator("boss", Helper.Encrypt("pw"), OperatorGroups.Admin, false)),
            new(new Operator("chief", Helper.Encrypt("other"), OperatorGroups.Admin, false)),
        };
        // Two Admin operators with different passwords; the dialog starts on the first one with
        // that operator's password.
        var dialog = new UserInteractionViewModel(operators, null, null) { Username = "boss", Password = "pw" };
        // Reading the string indexer runs the validation that sets LoginValid; the returned text
        // is thrown away.
        _ = dialog[nameof(dialog.Username)] + dialog[nameof(dialog.Password)];
        Assert.True(dialog.LoginValid);

        // Switching the user keeps the old password, which does not match the new user's password,
        // so the login turns invalid.
        dialog.Username = "chief";
        _ = dialog[nameof(dialog.Username)];
        Assert.False(dialog.LoginValid);
    }

    [Fact]
    public async Task ScanFromASerialScannerIsRaisedForTheServiceAndAClipFromAReceiverIsSentToIt()
    {
        // Two pty pairs, one for the scanner and one for the receiver; their socat processes are
        // killed in finally.
        var (scannerPort, scannerSocat) = PtyPair("scanner");
        var (receiverPort, receiverSocat) = PtyPair("receiver");
        await using var service = await ServiceBehindHub.Start();
        var client = service.Join("vc-2");
        // A test with two clips is running on the client's workplace, so a clip reported through
        // the receiver has a test to go into.
        var test = service.StartTest(client.Workplace, "0A1B2C3D", "0A1B2C3E");
        using var operations = new RS232Operations();
        try
        {
            var scanner = ScannerSetting.GetDefaults();
            scanner.ComPort.PortName = scannerPort;
            // The escape sequence is given as the character code 13, the carriage return that ends
            // the scan written below.
            scanner.EscapeSequence = "13";
            scanner.IsEnabled = true;
            var receiver = ReceiverSetting.GetDefaults();
            receiver.ComPort.PortName = receiverPort;
            receiver.Protocol = ReceiverProtocols.TRB10S;
            var configuration = new ScannerMessageConfiguration();
            // Scans that match ^OP- are classed as Login messages, which the assert checks.
            configuration.Required.Add(new ScannerMessageSetting { MessageType = ScannerMessageType.Login, MatchPattern = "^OP-" });
            var scans = new BlockingCollection<ScannerReceivedEventArgs>();
            // SettingsViewModel.ApplySettings starts them; its ScanReceived goes to MainViewModel.CommunicationPartner_ScannerReceived
            operations.ScanReceived += (s, e) => scans.Add(e);
            // Opens both configured ports, and afterwards both settings report IsReceiving.
            operations.StartScannersAndReceivers(new[] { scanner }, configuration, new[] { receiver });
            Assert.True(scanner.IsReceiving && receiver.IsReceiving);

            // The trailing carriage return completes the scan.
            Write(scannerPort, "OP-0815\r"u8.ToArray());
            // A TRB10S frame for the receiver, written to the receiver's pty.
            Write(receiverPort, new byte[] { 1, 0x10, 0x0A, 0x1B, 0x2C, 0x3D, 2 });

            // The scan arrives without its escape sequence and with the type taken from the
            // matching pattern.
            Assert.True(scans.TryTake(out var scan, 5000));
            Assert.Equal(("OP-0815", ScannerMessageType.Login), (scan.Data.Data, scan.Data.MessageType));
            // the service's receiver takes the client's clip into the running test
            Assert.True(SpinWait.SpinUntil(() => service.Processor.GetTest(client.Workplace).Clips.Single(c => c.Address == "0A1B2C3D").TestState == ClipTestState.Tested, 5000));
        }
        finally
        {
            // Teardown runs in reverse order of setup: the ports are closed, the client is
            // aborted, then each socat is killed and waited for.
            operations.StopScannersAndReceivers();
            Communication.AbortClient();
            foreach (var socat in new[] { scannerSocat, receiverSocat }) { socat.Kill(); socat.WaitForExit(); }
        }
    }
}
