using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace Cliptest.Tests;

/// <summary>
/// The service's answers to the ViewClient's image, reprint and interface requests, through 045's hub with the service's
/// processor on demo data behind it (ServiceBehindHub), the client joined behind the licence check.
/// </summary>
public sealed class ServiceAnswerTests : IAsyncLifetime
{
    private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;
    private ServiceBehindHub _service;
    private ClientProcessor _client;

    public async Task InitializeAsync()
    {
        _service = await ServiceBehindHub.Start();
        _client = _service.Join("VC-1");
    }

    public async Task DisposeAsync() => await _service.DisposeAsync();

    // the image layout (operator window) and the dashboard's image panel each ask for the picture of the test's board and
    // take the answer into their cache; WPF's imaging does not load here, so the method that takes it stops at its start,
    // and the exception that Communication passes on for the answer names it
    [Fact]
    public void ImageLayoutAndImagePanel_AskForTheBoardPicture_AndTakeTheAnswer()
    {
        const string picture = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";
        var board = new Board("B-IMG") { ImageId = Guid.NewGuid(), Clips = { new Clip { Address = "31", LED = 1 } } };
        _service.Processor.SetClipPositions(new BoardPositioningMessage(board, picture)); // the picture as the editor saves it
        var test = new CliptestViewModel(null, 100, true, [], false) { CurrentBoard = board };
        test.Clips.Add(new ClipStatusViewModel(board.Clips[0], TestType.ClipTest, []));
        var answers = new BlockingCollection<DataContainer>();
        var taken = new BlockingCollection<Exception>();
        EventHandler<DataExchangeEventArgs> onAnswer = (s, e) => { if (e.DataContainer.ProcessAction == ProcessActions.GetBoardPositioning) answers.Add(e.DataContainer); };
        EventHandler<ExceptionOccuredEventArgs> onTaken = (s, e) => { if (e.ProcessAction == ProcessActions.GetBoardPositioning) taken.Add(e.Exception); };
        Communication.ResponseReceived += onAnswer; // before the view models' listeners
        Communication.ExceptionOccured += onTaken;
        try
        {
            var layout = new ImageLayoutViewModel(new ImageMonitorLayout(), null);
            layout.Create(test);
            AssertAnswered("ImageLayoutViewModel.ProcessReceivedColBoardImageMessage");
            Record.Exception(layout.Dispose); // it lets go of its listeners, then of its scroll viewer (WPF)

            var panel = new ImageLayoutDockViewModel(new ImageLayoutControlSettings());
            panel.TestStarted(this, new DORLELIO.Cliptest.Base.GUI.Events.TestChangedEventArgs(test));
            Assert.Single(panel.CurrentClips);
            AssertAnswered("ImageLayoutDockViewModel.ProcessBoardPosMessage");
            Record.Exception(panel.Dispose);
        }
        finally
        {
            Communication.ResponseReceived -= onAnswer;
            Communication.ExceptionOccured -= onTaken;
        }

        void AssertAnswered(string takenBy)
        {
            Assert.True(answers.TryTake(out var answer, 10000));
            Assert.Equal(picture, Helper.Deserialize<BoardPositioningMessage>(answer.Data).BackgroundImage);
            Assert.True(taken.TryTake(out var exception, 5000));
            Assert.Contains(takenBy, exception.StackTrace);
        }
    }

    [Fact]
    public void ReprintAnswerReEnablesTheConfirmPrintingCommands()
    {
        var test = _service.StartTest(_client.Workplace, "41");
        var settings = (SettingsViewModel)RuntimeHelpers.GetUninitializedObject(typeof(SettingsViewModel));
        settings.Scanners = ScannersListSettingsViewModel.Initialize();
        settings.ScanCodeSettings = ScanCodeSettingsViewModel.Initialize();
        var dialog = new ConfirmPrintingViewModel("LABEL-41", test.Id, false, true, null, settings);

        dialog.ReprintButtonCommand.Execute(null);

        Assert.True(SpinWait.SpinUntil(() => dialog.ReprintButtonCommand.CanExecute(null) && dialog.NegativeButtonCommand.CanExecute(null), 10000));
        Assert.Equal(string.Empty, dialog.Error); // the answer's result: the printout was found
        dialog.NegativeButtonCommand.Execute(null);
    }

    // the production interface asks for a test of a board the master data does not hold: the service refuses it and
    // tells the client (PC_INTERFACE_REQUEST); 002 shows it as a server message on its operator windows, through WPF's
    // Application, whose native module does not load here: the exception of its first read shows the message got there
    [Fact]
    public void InterfacesRefusalReachesTheDispatcherAsAShownMessage()
    {
        var vm = (MainViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainViewModel));
        var onPush = (EventHandler<ClientCallbackEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<ClientCallbackEventArgs>), vm, "OnServicePush");
        var shown = new BlockingCollection<(ServerMessage Message, Exception Shown)>();
        EventHandler<ClientCallbackEventArgs> dispatch = (s, e) =>
        {
            if (e.DataContainer.ProcessAction == ProcessActions.PC_INTERFACE_REQUEST)
                shown.Add((Helper.Deserialize<ServerMessage>(e.DataContainer.Data), Record.Exception(() => onPush(s, e))));
        };
        Communication.DataChanged += dispatch;
        try
        {
            var request = new ProductionInterfaceRequest { WorkPlace = _client.Workplace, Board = "B-NONE", ProcessStatus = TestType.ClipTest };
            typeof(Processor).GetMethod("productionServer_Request", Hidden).Invoke(_service.Processor, [this, new ProductionInterfaceRequestEventArgs(request)]);

            Assert.True(shown.TryTake(out var push, 10000));
            Assert.Contains("B-NONE", push.Message.Message);
            Assert.IsType<TypeInitializationException>(push.Shown);
            Assert.Contains("ShowServerMessage", push.Shown.StackTrace);
        }
        finally
        {
            Communication.DataChanged -= dispatch;
        }
    }
}
