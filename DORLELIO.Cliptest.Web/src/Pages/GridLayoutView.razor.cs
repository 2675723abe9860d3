/*
 * Admin-only Blazor page that subscribes this browser client to the clip test service and shows
 * the running test as a styled grid. After initialization a dialog is shown, and accepting it runs
 * Subscribe, which opens a WebSessionProcessor on a background task. On success, Subscribe routes
 * the session's service messages to _serviceMessageReceivedHandler and replaces the placeholder
 * CurrentTest with one built from the client's display styles. Service messages flow into
 * CurrentTest, whose TestStarted and TestFinished events recolor the header and re-render through
 * UpdateUi. Operator actions (scans, simulated clip presses, restarting the last force-terminated
 * test) go to the StaticProcessor singleton, and Dispose detaches all handlers and releases the
 * session.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using Telerik.Blazor.Components;
using Helper = DORLELIO.Cliptest.Base.Misc.Helper;
using Logger = DORLELIO.Cliptest.Base.Misc.Logger;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.HttpResults;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI;
using DORLELIO.Library.BlazorComponents;
using DORLELIO.Cliptest.Web.Data;
using System.Xml.Linq;
using Microsoft.AspNetCore.Components.Web;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Service.Runtime;
using System.Security.Claims;
using DORLELIO.Cliptest.Base.DataTypes.Configs.ViewClient;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Web.Shared;
using DORLELIO.Cliptest.Base.GUI.Controls;
using System.Linq.Expressions;

namespace DORLELIO.Cliptest.Web.Pages;

[Authorize(Roles = "ADMIN")]
[Route("/gridlayoutview")]
public partial class GridlayoutView : ComponentBase, IDisposable
{
    #region Parameters

    /// <summary>
    /// Cascaded from the layout; most calls use it null-conditionally, so without a layout, error
    /// and info messages are simply dropped.
    /// </summary>
    [CascadingParameter(Name = "MainLayout")]
    public MainLayout MainLayout { get; set; }

    [CascadingParameter] private Task<AuthenticationState> authenticationStateTask { get; set; }

    #endregion

    #region Members
    /// <summary>
    /// Set only after a successful subscribe; Dispose detaches its handler, unsubscribes and
    /// disposes it.
    /// </summary>
    private WebSessionProcessor _session;
    private AppConfigClient _localSettings;
    /// <summary>
    /// Assigned only when a TestForceTerminated message arrives, so RestartTest refuses to run
    /// until one has been received.
    /// </summary>
    private DORLELIO.Cliptest.Base.DataTypes.Test _lastFinishedTest;
    /// <summary>
    /// True from the start of Subscribe until its background work ends; it is reset on the
    /// renderer's context.
    /// </summary>
    private bool _isLoading = false;
    /// <summary>
    /// Gates scan submission in Enter and session teardown in Dispose.
    /// </summary>
    private bool _isSubscribed = false;
    /// <summary>
    /// Inline CSS background for the header, rebuilt from a theme color on init, test start and
    /// test finish.
    /// </summary>
    private string _header;
    /// <summary>
    /// True while a test runs; set on TestStarted and cleared on TestFinished.
    /// </summary>
    private bool _animate = false;
    private ClaimsPrincipal CurrentUser;
    private string _fullScreenButtonIcon;

    /// <summary>
    /// Holds a placeholder without styles or event handlers until a subscribe succeeds and swaps in
    /// the real view model.
    /// </summary>
    private CliptestViewModel CurrentTest { get; set; }

    /// <summary>
    /// Null-safe, so it reads false while CurrentTest or its State is missing.
    /// </summary>
    private bool IsTestRunning => CurrentTest?.State?.TestState == TestStatus.Running;

    public string Workplace;

    public string ScanInput = string.Empty;

    public string ErrorText;

    #endregion

    #region Methods

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Opens the subscribe dialog; nothing talks to the service until the operator accepts
            // it.
            ShowWindow();
            var accent = ThemeManager.AccentColor;
            // For an accent of (0, 120, 215, 255) this gives "background: rgba(0, 120, 215,
            // 255);".
            _header = $"background: rgba({accent.R}, {accent.G}, {accent.B}, {accent.A});";
            var authState = await authenticationStateTask;
            CurrentUser = authState.User;
            // MainLayout is dereferenced directly here; if it is null, the exception is caught
            // below, where the null-conditional call shows nothing.
            _fullScreenButtonIcon = MainLayout.HideTitle ? "fullscreen-exit" : "fullscreen";

            // Placeholder so the markup has a non-null test to bind before any subscription
            // exists.
            CurrentTest = new CliptestViewModel(new OperatorStateViewModel(true), 0, false, new List<ClipStateStyleViewModel>(), false);
        }
        catch (Exception ex)
        {
            MainLayout?.ShowError(ex.ToString());
        }
    }

    private void FullScreenHandler()
    {
        // Marshals the toggle onto the renderer's synchronization context.
        InvokeAsync(() =>
        {
            if (MainLayout == null)
            {
                return;
            }

            MainLayout.HideTitle = !MainLayout.HideTitle;
            // The icon always reflects the new HideTitle value, so it stays in step with the
            // layout.
            _fullScreenButtonIcon = MainLayout.HideTitle ? "fullscreen-exit" : "fullscreen";
            MainLayout.UpdateUi();
        });
    }

    private void AcceptDialogHandler()
    {
        InvokeAsync(() =>
        {
            // Subscribe returns at once and does its work on a background task, so the dialog
            // closes while this text is still shown; a failed subscribe replaces it with the
            // reason.
            ErrorText = "Subscribing...";
            Subscribe();
            CloseWindow();
        });
    }

    /// <summary>
    /// Raises the <see cref="E:TestStarted" /> event.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
    protected virtual void CurrentTest_TestStarted(object sender, EventArgs e)
    {
        try
        {
            var accent = ThemeManager.OrangeColor;
            _header = $"background: rgba({accent.R}, {accent.G}, {accent.B}, {accent.A})";
            // Starts the header animation for the duration of the test; TestFinished turns it off.
            _animate = true;
            UpdateUi();
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex);
            MainLayout?.ShowError(ex.ToString());
        }
    }

    /// <summary>
    /// Raises the <see cref="E:TestFinished" /> event.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
    protected virtual void CurrentTest_TestFinished(object sender, EventArgs e)
    {
        try
        {
            // A result of IO gives an emerald header; every other result, including a canceled
            // test, gives red.
            var accent = CurrentTest.Result == TestResult.IO ? ThemeManager.EmeraldColor : ThemeManager.RedColor;
            _header = $"background: rgba({accent.R.ToString()}, {accent.G.ToString()}, {accent.B.ToString()}, {accent.A.ToString()})";
            _animate = false;
            UpdateUi();
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex);
            MainLayout?.ShowError(ex.ToString());
        }
    }

    private void OnRowRenderHandler(GridRowRenderEventArgs args)
    {
    }

    private string GetConditionalCellStyle(ClipStatusViewModel rowData)
    {
        try
        {
            // A background of (0, 128, 0, 255) yields "background-color: rgba(0, 128, 0, 255);";
            // the foreground string is built the same way and both are prefixed to the fixed
            // layout CSS.
            string bgColor = $"background-color: rgba({rowData.CurrentStyle.Background.R}, {rowData.CurrentStyle.Background.G}, {rowData.CurrentStyle.Background.B}, {rowData.CurrentStyle.Background.A});";
            string fgColor = $"color: rgba({rowData.CurrentStyle.Foreground.R}, {rowData.CurrentStyle.Foreground.G}, {rowData.CurrentStyle.Foreground.B}, {rowData.CurrentStyle.Foreground.A});";
            string align = $"margin: 0px; height: 100%; padding: 5px; font-size: 20px; display: flex; align-items: center;";
            return bgColor + fgColor + align;
        }
        catch (Exception ex)
        {
            // Any failure, such as a row without a CurrentStyle, shows the error and leaves the
            // cell unstyled.
            MainLayout?.ShowError(ex.ToString());
            return string.Empty;
        }
    }

    private async Task SimulatePress(string address)
    {
        // Builds the same serialized ClipStatus payload that HandleActionClipChange consumes, here
        // marking the address as pressed; SimulateRelease differs only in NotPressed.
        ClipStatus data = new ClipStatus(address, ClipState.Pressed);
        StaticProcessor.GetInstance().HandleActionClipChange(Helper.Serialize(data, false));
    }

    private async Task SimulateRelease(string address)
    {
        ClipStatus data = new ClipStatus(address, ClipState.NotPressed);
        StaticProcessor.GetInstance().HandleActionClipChange(Helper.Serialize(data, false));
    }

    private async Task RestartTest()
    {
        try
        {
            // Guards run in this order: first a previous test must exist, then no test may be
            // running.
            if (_lastFinishedTest == null)
            {
                MainLayout?.ShowError("No previous test to restart yet.");
                return;
            }

            if (CurrentTest.State.TestState == TestStatus.Running)
            {
                MainLayout?.ShowError("Finish current test first.");
                return;
            }

            // Rebuilds a start request from the stored test's workplace, KSK, board, KSK type and
            // test type; scans stay null, and order and license plate numbers are empty.
            ProductionInterfaceRequest data = new(
                _lastFinishedTest.Workplace,
                ksk: _lastFinishedTest.KSK?.Name,
                board: _lastFinishedTest.Board.Title,
                kskType: _lastFinishedTest.KSK?.Variant?.KSKType?.Name,
                testType: _lastFinishedTest.Type,
                scans: null,
                orderNumber: string.Empty,
                licensePlateNumber: string.Empty);

            // Requests an empty test after the clip test and reuses the stored sequence id; each
            // custom scan value becomes a Scan with that value as both arguments, and null
            // CustomScans stays null.
            ProductionInterfaceRequestEventArgs eventargs = new ProductionInterfaceRequestEventArgs(
                request: data,
                startEmptyTestAfterCliptest: true,
                sequenceId: _lastFinishedTest.SequenceId,
                customScans: _lastFinishedTest.CustomScans?
                    .Select(cs => new Scan(cs, cs)));
            StaticProcessor.GetInstance().HandleActionTestStart(eventargs);
        }
        catch (Exception ex)
        {
            MainLayout?.ShowError(ex.ToString());
        }
    }

    private void Subscribe()
    {
        // Set synchronously, before the background task starts, so the loading state is visible
        // immediately.
        _isLoading = true;
        Task.Factory.StartNew(() =>
        {
            try
            {
                // Falls back to the machine name when the user has no identity name, so the client
                // id and the settings lookup are never empty.
                var accountname = CurrentUser?.Identity?.Name;
                if (string.IsNullOrEmpty(accountname))
                {
                    accountname = Environment.MachineName;
                }
              
                var pa = ProcessActions.ClientSubscribe;
                // The client id, the version of the StaticProcessor assembly and the Browser
                // client type are serialized into a DataContainer for the ClientSubscribe action.
                var request = new SubscribeMessage(
                    clientId: accountname,
                    typeof(StaticProcessor).Assembly.GetName().Version?.ToString(),
                    ClientType.Browser);

                DataContainer container = new DataContainer(
                    pa,
                    Helper.Serialize(request, false));
                DataContainer errorcontainer = new DataContainer(pa, null, new ResultMessage(ResultCode.error));

                // Each attempt creates a fresh session with a new GUID and the local IPv4 address;
                // it is kept only if the subscribe succeeds.
                WebSessionProcessor session = new WebSessionProcessor(Guid.NewGuid().ToString(), Helper.GetLocalIPAddress(System.Net.Sockets.AddressFamily.InterNetwork));
                XElement xml = session.Subscribe(Helper.Serialize(container, false));
                var result = Helper.Deserialize<DataContainer>(xml);
                // Only a result whose code is success counts; a null result or a missing Result
                // skips both branches and just clears the loading state.
                if (result?.Result is { Code: ResultCode.success })
                {
                    MainLayout?.ShowInfo("Client is subscribed");
                    Logger.Log(LogLevels.Info, "Client is subscribed");
                    _isSubscribed = true;
                    // The handler is attached before _session is stored, so Dispose can always
                    // detach it from the stored session.
                    session.ServiceMessageReceived += _serviceMessageReceivedHandler;
                    _session = session;

                    _localSettings = AppConfigClient.Load(accountname);
                    var cliptestClientSettings = StaticProcessor.GetInstance().GetClientSettings(accountname);

                    // Each of the five states starts from its RowStyle defaults; the state name is
                    // used for both text arguments.
                    var okStyle = new ClipStateStyleViewModel(
                        $"{ClipTestState.Ok}",
                        $"{ClipTestState.Ok}",
                        RowStyle.GetOkDefaults(),
                        ClipTestState.Ok);

                    var groupOkStyle = new ClipStateStyleViewModel(
                        $"{ClipTestState.GroupOk}",
                        $"{ClipTestState.GroupOk}",
                        RowStyle.GetGroupOkDefaults(),
                        ClipTestState.GroupOk);

                    var missingStyle = new ClipStateStyleViewModel(
                        $"{ClipTestState.Missing}",
                        $"{ClipTestState.Missing}",
                        RowStyle.GetMissingDefaults(),
                        ClipTestState.Missing);

                    var needlessStyle = new ClipStateStyleViewModel(
                        $"{ClipTestState.NeedlessPressed}",
                        $"{ClipTestState.NeedlessPressed}",
                        RowStyle.GetNeedlessDefaults(),
                        ClipTestState.NeedlessPressed);

                    var unconfiguredStyle = new ClipStateStyleViewModel(
                        $"{ClipTestState.Unconfigured}",
                        $"{ClipTestState.Unconfigured}",
                        RowStyle.GetUnconfiguredDefaults(),
                        ClipTestState.Unconfigured);

                    // When the service returns settings, each style is overridden by its
                    // configured style, its use-different-styles flag and its empty-test style.
                    if (cliptestClientSettings != null)
                    {
                        okStyle.Update(cliptestClientSettings.Display.OkStyle, cliptestClientSettings.Display.OkStyleUseDifferentStyles, cliptestClientSettings.Display.OkStyleEmptytest);
                        groupOkStyle.Update(cliptestClientSettings.Display.GroupOkStyle, cliptestClientSettings.Display.GroupOkStyleUseDifferentStyles, cliptestClientSettings.Display.GroupOkStyleEmptytest);
                        missingStyle.Update(cliptestClientSettings.Display.MissingStyle, cliptestClientSettings.Display.MissingStyleUseDifferentStyles, cliptestClientSettings.Display.MissingStyleEmptytest);
                        needlessStyle.Update(cliptestClientSettings.Display.NeedlessStyle, cliptestClientSettings.Display.NeedlessStyleUseDifferentStyles, cliptestClientSettings.Display.NeedlessStyleEmptytest);
                        unconfiguredStyle.Update(cliptestClientSettings.Display.UnconfiguredStyle, cliptestClientSettings.Display.UnconfiguredStyleUseDifferentStyles, cliptestClientSettings.Display.UnconfiguredStyleEmptytest);
                    }

                    var styles = new List<ClipStateStyleViewModel> { okStyle, groupOkStyle, missingStyle, needlessStyle, unconfiguredStyle };
                    // Replaces the placeholder with a styled view model, and only this instance
                    // gets the TestStarted and TestFinished handlers.
                    CurrentTest = new CliptestViewModel(new OperatorStateViewModel(true), 0, true, styles , false);
                    CurrentTest.TestStarted += CurrentTest_TestStarted;
                    CurrentTest.TestFinished += CurrentTest_TestFinished;
                }
                else if (result?.Result != null)
                {
                    // The service's message is logged, shown and stored in ErrorText, replacing
                    // "Subscribing...".
                    var message = "Client is not subscribed - " + result.Result.Message;
                    MainLayout?.ShowError(message);
                    Logger.Log(LogLevels.Error, message);
                    _isSubscribed = false;
                    ErrorText = message;
                }

                // StateHasChanged must run on the renderer's context, not on this background task.
                InvokeAsync(() =>
                {
                    _isLoading = false;
                    UpdateUi();
                });
            }
            catch (Exception ex)
            {
                MainLayout?.ShowError(ex.ToString());
                // Any exception leaves the client unsubscribed, and the loading state is still
                // cleared below.
                _isSubscribed = false;
                InvokeAsync(() =>
                {
                    _isLoading = false;
                    UpdateUi();
                });
            }
        });
    }

    private void _serviceMessageReceivedHandler(object sender, DataExchangeEventArgs e)
    {
        try
        {
            // Runs on whatever thread raises the session event; UI refreshes happen through
            // CurrentTest's events and UpdateUi.
            switch (e.DataContainer.ProcessAction)
            {
                case ProcessActions.TestStarted:
                case ProcessActions.TestFinished:
                case ProcessActions.TestForceTerminated:
                case ProcessActions.TestTerminated:
                    // All four lifecycle actions go through TestReceived_Handler, which adds
                    // per-action handling on top of forwarding.
                    TestReceived_Handler(e.DataContainer);
                    break;

                case ProcessActions.TestMessage:
                    CurrentTest.AddTestMessage(e.DataContainer);
                    break;

                case ProcessActions.ErrorMessage:
                    // Errors are read from the container's Result, while warnings below are
                    // deserialized from Data as a ServerMessage.
                    MainLayout?.ShowError("Service: " + e.DataContainer.Result.Message);
                    break;

                case ProcessActions.WarningMessage:
                    var infomessage = Helper.Deserialize<ServerMessage>(e.DataContainer.Data);
                    MainLayout?.ShowInfo("Service: " + infomessage?.Message);
                    break;

                // Clip status responses, like any action not listed, are ignored here.
                case ProcessActions.ClipStatusResponse:
                    break;

                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            MainLayout?.ShowError(ex.ToString());
        }
    }

    private void TestReceived_Handler(DataContainer container)
    {
        switch (container.ProcessAction)
        {
            case ProcessActions.TestStarted:
                CurrentTest.AddTestMessage(container);
                break;

            case ProcessActions.TestFinished:
                CurrentTest.AddTestMessage(container);
                break;

            case ProcessActions.TestForceTerminated:
                // The test is deserialized from the container and stored before the message is
                // forwarded; this is what later enables RestartTest.
                _lastFinishedTest = Helper.Deserialize<DORLELIO.Cliptest.Base.DataTypes.Test>(container.Data);
                CurrentTest.AddTestMessage(container);
                break;

            case ProcessActions.TestTerminated:
                CurrentTest.AddTestMessage(container);
                // After forwarding the message, the state is set to Canceled explicitly, so
                // IsTestRunning and RestartTest no longer see Running.
                CurrentTest.State.TestState = TestStatus.Canceled;
                break;
        }
    }

    /// <summary>
    /// Fire-and-forget: callers do not wait for the re-render, and errors from StateHasChanged are
    /// swallowed.
    /// </summary>
    private async void UpdateUi()
    {
        await InvokeAsync(() =>
        {
            try
            {
                StateHasChanged();
            }
            catch (Exception ex)
            {
                // Ignored
            }
        });
    }

    #endregion


    private bool isVisible { get; set; }

    public void ShowWindow()
    {
        // Drives the subscribe dialog; CloseWindow is called by AcceptDialogHandler once Subscribe
        // has been started.
        isVisible = true;
    }

    public void CloseWindow()
    {
        isVisible = false;
    }


    public void Enter(KeyboardEventArgs e)
    {
        // Either Enter key submits, but only while subscribed; input typed before a successful
        // subscribe stays in the box.
        if ((e.Code == "Enter" || e.Code == "NumpadEnter") && _isSubscribed)
        {
            // The current text and Workplace are sent to the processor, then the field is cleared
            // for the next scan.
            StaticProcessor.GetInstance().HandleActionExecuteScan(ScanInput.Clone().ToString(), Workplace);
            ScanInput = string.Empty;
        }
    }

    public void Dispose()
    {
        try
        {
            // Detaches the message handler before unsubscribing, so no late service message
            // reaches this component during teardown.
            if (_isSubscribed)
            {
                if (_session != null)
                {
                    _session.ServiceMessageReceived -= _serviceMessageReceivedHandler;
                }

                _session?.Unsubscribe();
                _session?.Dispose();
                _isSubscribed = false;
            }

            if (CurrentTest != null)
            {
                // Removing handlers that were never added is a no-op, so this is also correct for
                // the placeholder CurrentTest.
                CurrentTest.TestStarted -= CurrentTest_TestStarted;
                CurrentTest.TestFinished -= CurrentTest_TestFinished;
                CurrentTest?.Dispose();
            }

            _lastFinishedTest?.Dispose();
        }
        catch (Exception ex)
        {
            // Teardown errors are logged but not rethrown, so disposing the page never fails.
            Logger.Log(LogLevels.Error, ex);
        }
    }

    private string bgColor = "#FF00FF";
}
