/*
 * An admin-only Blazor page that subscribes this browser session to the clip test service and
 * shows the current board's image, with a header coloured by test state. On start it shows a
 * dialog and builds a placeholder view model. Accepting the dialog runs Subscribe on a background
 * task, which keeps the WebSessionProcessor only when the service answers Ok. It then listens to
 * the processor's service messages and builds a styled CliptestViewModel whose start, change and
 * finish events reload the image and recolour the header. Dispose detaches these handlers and
 * tears down the session.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.Json;
using System.Xml.Linq;
using Telerik.Blazor.Components;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Web.Data;
using DORLELIO.Cliptest.Web.Shared;
using System.Security.Claims;
using System.Windows.Media;

namespace DORLELIO.Cliptest.Web.Pages;

[Authorize(Roles = "ADMIN")]
public partial class ImageLayoutView : ComponentBase, IDisposable
{
    /// <summary>
    /// Cascaded layout used for error and info pop-ups, the title toggle and forced re-renders;
    /// every use except the icon setup in OnInitializedAsync checks it for null first.
    /// </summary>
    [CascadingParameter(Name = "MainLayout")]
    public MainLayout? MainLayout { get; set; }

    /// <summary>
    /// Awaited once in OnInitializedAsync; the user's name becomes the subscription username in
    /// Subscribe.
    /// </summary>
    [CascadingParameter] 
    private Task<AuthenticationState>? authenticationStateTask { get; set; }

    /// <summary>
    /// Assigned only after a subscription that returned Ok; Enter reads its Workplace, and Dispose
    /// unsubscribes and disposes it.
    /// </summary>
    private WebSessionProcessor? _session;
    /// <summary>
    /// Holds the Test deserialized from the latest InterruptTest message and is disposed in
    /// Dispose.
    /// </summary>
    private Test? _lastFinishedTest;
    /// <summary>
    /// Starts as a placeholder with no styles and is replaced in Subscribe by the styled model
    /// whose events drive this page.
    /// </summary>
    private CliptestViewModel? CurrentTest { get; set; }

    private bool IsTestRunning => CurrentTest?.State?.TestState == TestStatus.Running; 
    private ClientSettings? _clientSettings;

    /// <summary>
    /// ScanInput is the text sent on Enter; ErrorText carries the subscription progress or the
    /// service's refusal message.
    /// </summary>
    public string? ScanInput, ErrorText;
    /// <summary>
    /// _isLoading is true while the background subscription runs; _isSubscribed gates scans and the
    /// session teardown in Dispose.
    /// </summary>
    private bool _isLoading, _isSubscribed;
    /// <summary>
    /// Guid.Empty until LoadImageAsync succeeds; compared with the board's ImageId so the same
    /// image is not fetched again.
    /// </summary>
    private Guid _currentImageId;
    /// <summary>
    /// Inline CSS for the header: accent colour at start, orange while a test runs, emerald or red
    /// once it finishes.
    /// </summary>
    private string? _header;
    /// <summary>
    /// True from TestStarted until TestFinished.
    /// </summary>
    private bool _animate;
    private string? _fullScreenButtonIcon;
    private ClaimsPrincipal? CurrentUser;
    /// <summary>
    /// Pixel sizes measured in the browser; a height below 1 means the image has no layout yet and
    /// makes the test event handlers load it again.
    /// </summary>
    public int ImageWidth { get; set; }
    public int ImageHeight { get; set; }

    [Inject]
    private MouseService? mouseSrv { get; set; }
    [Inject]
    private IJSRuntime JS { get; set; } = null!;
    [Inject]
    private HttpClient? Http { get; set; } = null!;

    /// <summary>
    /// Runs once when the page is created; any failure is shown through the layout instead of being
    /// thrown.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The dialog is visible first, so nothing is subscribed until the user accepts it.
            ShowWindow();
            _header = $"background: rgba({ThemeManager.AccentColor.R}, {ThemeManager.AccentColor.G}, {ThemeManager.AccentColor.B}, {ThemeManager.AccentColor.A}); border-spacing: 15px 0px;";
            CurrentUser = (await authenticationStateTask!).User;
            _currentImageId = Guid.Empty;
            // Gives the markup a non-null view model before any subscription exists; no event
            // handlers are attached to this instance.
            CurrentTest = new CliptestViewModel(new OperatorStateViewModel(true), 0, false, new List<ClipStateStyleViewModel>(), false);
            // Makes the icon match whatever title state the layout already has.
            _fullScreenButtonIcon = MainLayout.HideTitle ? "fullscreen-exit" : "fullscreen";
        }
        catch (Exception e)
        {
            MainLayout?.ShowError(e.ToString());
        }
    }

    /// <summary>
    /// Toggles the layout title on the renderer's context, sets the icon to match the new state and
    /// asks the layout to re-render.
    /// </summary>
    private void FullScreenHandler()
    {
        InvokeAsync(() =>
        {
            if (MainLayout is null)
            {
                return;
            }

            MainLayout.HideTitle = !MainLayout.HideTitle;
            _fullScreenButtonIcon = MainLayout.HideTitle ? "fullscreen-exit" : "fullscreen";

            (MainLayout as MainLayout)?.UpdateUi();
        });
    }

    /// <summary>
    /// Subscribe only starts a background task and returns, so the dialog closes at once with the
    /// Subscribing text until the result arrives.
    /// </summary>
    private void AcceptDialogHandler()
    {
        InvokeAsync(() =>
        {
            ErrorText = "Subscribing...";
            Subscribe();
            CloseWindow();
        });
    }

    /// <summary>
    /// Gets the image as base64 from StaticProcessor, decodes it and streams the bytes to the
    /// JavaScript setImage function, then measures the element. Bad base64, a missing image or
    /// JavaScript errors end in ShowError, and no size or id is recorded.
    /// </summary>
    private async Task LoadImageAsync(Guid imageId)
    {
        try
        {
            const string elementId = "image";
            string imageBase64 = StaticProcessor.GetInstance().GetImage(imageId);
            MemoryStream imageStream = new(Convert.FromBase64String(imageBase64));
            // A stream reference lets the script read the bytes as a stream rather than as one
            // large serialized argument.
            DotNetStreamReference imageReference = new(imageStream);

            await JS.InvokeVoidAsync("setImage", elementId, imageReference);

            // Interop results come back as object holding a JsonElement, which is why each value
            // is cast and read with GetInt32.
            object height = await JS.InvokeAsync<object>("BlazorJSFunctions.GetElementHeight", elementId);
            object width = await JS.InvokeAsync<object>("BlazorJSFunctions.GetElementWidth", elementId);
            ImageHeight = ((JsonElement)height).GetInt32();
           
            // The image may not be laid out yet right after setImage, so a height below 1 is
            // polled again up to five times, 100 ms apart, giving at most about half a second of
            // extra wait. Width is read again along with it.
            for (int i = 0; ImageHeight < 1 && i < 5; i++)
            {
                await Task.Delay(100);
                height = await JS.InvokeAsync<object>("BlazorJSFunctions.GetElementHeight", elementId);
                width = await JS.InvokeAsync<object>("BlazorJSFunctions.GetElementWidth", elementId);
                ImageHeight = ((JsonElement)height).GetInt32();
            }

            // Width is taken from the last read only, after the height polling has finished.
            ImageWidth = ((JsonElement)width).GetInt32();
            // Records the board's current ImageId as shown, so later test events skip reloading
            // while it stays the same and the height is at least 1.
            _currentImageId = CurrentTest.CurrentBoard.ImageId;

            UpdateUi();
        }
        catch (Exception e)
        {
            MainLayout?.ShowError(e.ToString());
        }
    }

    /// <summary>
    /// Sets _isLoading and runs the subscribe round trip on a background task; because that task is
    /// off the render thread, UI updates go back through InvokeAsync.
    /// </summary>
    private void Subscribe()
    {
        _isLoading = true;

        Task.Factory.StartNew(() =>
        {
            try
            {
                // With no authenticated name, the machine name is used, both for subscribing and
                // for looking up client settings.
                string? username = CurrentUser?.Identity?.Name;

                if (string.IsNullOrEmpty(username))
                {
                    username = Environment.MachineName;
                }

                // The request is a SubscribeMessage with the username, the version of the
                // StaticProcessor assembly and ClientType.Clip, serialized into a DataContainer
                // that is itself serialized for the call.
                DataContainer dataContainer = new(ProcessActions.Subscribe,
                    Helper.Serialize(new SubscribeMessage(username,
                        typeof(StaticProcessor).Assembly.GetName().Version?.ToString(), ClientType.Clip), false));

                // Starts as Invalid but is overwritten by the deserialized reply below.
                DataContainer? result = new(ProcessActions.Subscribe, null, new ResultMessage(ResultCode.Invalid));

                // Each subscription gets a fresh GUID string identifier and the local IPv4
                // address.
                WebSessionProcessor processor = new(Guid.NewGuid().ToString(), Helper.GetLocalIPAddress(AddressFamily.InterNetwork));

                XElement? resultActionXml =
                    processor.Subscribe(Helper.Serialize(dataContainer, false));

                result = Helper.Deserialize<DataContainer>(resultActionXml);

                // Only an Ok reply subscribes; when the reply or its Result is null, neither
                // branch runs and the page stays unsubscribed without a message.
                if (result?.Result != null && result.Result.Code == ResultCode.Ok)
                {
                    MainLayout?.ShowInfo("Client is subscribed");
                    Logger.Log(LogLevels.Info, "Client is subscribed", LogDestination.File);

                    _isSubscribed = true;
                    processor.ServiceMessageReceived += _serviceMessageReceivedHandler;
                    _session = processor;

                    // Settings for this username; when null, the five styles keep their RowStyle
                    // defaults.
                    ClientSettings? settings = StaticProcessor.GetInstance().GetClientSettings(username);

                    // One style model for each ClipTestState shown (Ok, GroupOk, Missing,
                    // NeedlessPressed, Unconfigured), each seeded with the matching RowStyle
                    // defaults.
                    ClipStateStyleViewModel ok = new ClipStateStyleViewModel(styleName: ClipTestState.Ok.ToString(),
                        previewText: ClipTestState.Ok.ToString(),
                        defaultStyle: RowStyle.GetOkDefaults(), styleState: ClipTestState.Ok);

                    ClipStateStyleViewModel groupOk = new ClipStateStyleViewModel(styleName: ClipTestState.GroupOk.ToString(),
                        previewText: ClipTestState.GroupOk.ToString(),
                        defaultStyle: RowStyle.GetGroupOkDefaults(), styleState: ClipTestState.GroupOk);

                    ClipStateStyleViewModel missing = new ClipStateStyleViewModel(styleName: ClipTestState.Missing.ToString(),
                        previewText: ClipTestState.Missing.ToString(),
                        defaultStyle: RowStyle.GetMissingDefaults(), styleState: ClipTestState.Missing);

                    ClipStateStyleViewModel needless = new ClipStateStyleViewModel(styleName: ClipTestState.NeedlessPressed.ToString(),
                        previewText: ClipTestState.NeedlessPressed.ToString(),
                        defaultStyle: RowStyle.GetNeedlessDefaults(), styleState: ClipTestState.NeedlessPressed);

                    ClipStateStyleViewModel unconfigured = new ClipStateStyleViewModel(styleName: ClipTestState.Unconfigured.ToString(),
                        previewText: ClipTestState.Unconfigured.ToString(),
                        defaultStyle: RowStyle.GetUnconfiguredDefaults(), styleState: ClipTestState.Unconfigured);

                    if (settings != null)
                    {
                        ok.Update(settings.Display.OkStyle, settings.Display.OkStyleUseDifferentStyles, settings.Display.OkStyleEmptytest);
                        groupOk.Update(settings.Display.GroupOkStyle, settings.Display.GroupOkStyleUseDifferentStyles, settings.Display.GroupOkStyleEmptytest);
                        missing.Update(settings.Display.MissingStyle, settings.Display.MissingStyleUseDifferentStyles, settings.Display.MissingStyleEmptytest);
                        needless.Update(settings.Display.NeedlessStyle, settings.Display.NeedlessStyleUseDifferentStyles, settings.Display.NeedlessStyleEmptytest);
                        unconfigured.Update(settings.Display.UnconfiguredStyle, settings.Display.UnconfiguredStyleUseDifferentStyles, settings.Display.UnconfiguredStyleEmptytest);
                    }
                    
                    List<ClipStateStyleViewModel> cs = new()
                    {
                        ok, groupOk, missing, needless, unconfigured
                    };
                    
                    // Replaces the placeholder with a model carrying the five styles; the test
                    // event handlers are attached only to this instance.
                    CurrentTest = new CliptestViewModel(new OperatorStateViewModel(true), 0, true, cs, false);

                    CurrentTest.TestStarted += CurrentTest_TestStarted;
                    CurrentTest.TestFinished += CurrentTest_TestFinished;
                    CurrentTest.TestChanged += CurrentTest_TestChanged;
                }
                else if (result?.Result != null)
                {
                    string info = $"Client is not subscribed - {result.Result.Message}";
                    MainLayout?.ShowError(info);
                    Logger.Log(LogLevels.Error, info, LogDestination.File);
                    _isSubscribed = false;
                    ErrorText = info;
                }

                // The loading flag is cleared on the renderer's context in both the success and
                // failure paths.
                InvokeAsync(() =>
                {
                    _isLoading = false;
                    UpdateUi();
                });
            }
            catch (Exception ex)
            {
                MainLayout?.ShowError(ex.ToString());
                _isSubscribed = false;
                InvokeAsync(() =>
                {
                    _isLoading = false;
                    UpdateUi();
                });
            }
        });
    }
    
    /// <summary>
    /// Routes each service message by ProcessAction: test lifecycle actions go to
    /// TestReceived_Handler, command messages go straight to the view model, and errors and
    /// information are shown as pop-ups. The remaining listed actions and any others are ignored.
    /// Exceptions are shown rather than thrown back to the session.
    /// </summary>
    private void _serviceMessageReceivedHandler(object? sender, DataExchangeEventArgs e)
    {
        try
        {
            switch (e.DataContainer.ProcessAction)
            {
                case ProcessActions.StartNewTest:
                case ProcessActions.FinishTest:
                case ProcessActions.InterruptTest:
                case ProcessActions.DisableTest:
                    TestReceived_Handler(e.DataContainer);
                    break;
                case ProcessActions.CommandMessage:
                    CurrentTest.AddTestMessage(e.DataContainer);
                    break;
                case ProcessActions.ErrorMessage:
                    MainLayout?.ShowError($"Service: {e.DataContainer.Result.Message}");
                    break;
                case ProcessActions.InformationMessage:
                    // Information text is deserialized from the container data; a null result
                    // leaves only the Service prefix.
                    ServerMessage? info = Helper.Deserialize<ServerMessage>(e.DataContainer.Data);
                    MainLayout?.ShowInfo($"Service: {info?.Message}");
                    break;
                case ProcessActions.ExecuteOk:
                    break;
                case ProcessActions.ExecuteResult:
                    break;
                case ProcessActions.ExecuteResultForeignValue:
                    break;
                case ProcessActions.ExecuteNegative:
                    break;
                case ProcessActions.UnknownScan:
                    break;
                case ProcessActions.PerformSuccess:
                    break;
                case ProcessActions.PerformFail:
                    break;
                case ProcessActions.PresentationChanged:
                    break;
                case ProcessActions.DownloadDataComplete:
                    break;
                default: break;
            }
        }
        catch (Exception exception)
        {
            MainLayout?.ShowError(exception.ToString());
        }
    }
    /// <summary>
    /// Hands each lifecycle message to the view model, which raises the start, change and finish
    /// events handled below; only InterruptTest and DisableTest add extra steps.
    /// </summary>
    private void TestReceived_Handler(DataContainer container)
    {
        switch (container.ProcessAction)
        {
            case ProcessActions.StartNewTest:
                CurrentTest.AddTestMessage(container);
                break;
            case ProcessActions.FinishTest:
                CurrentTest.AddTestMessage(container);
                break;
            case ProcessActions.InterruptTest:
                // The interrupted Test is kept before the view model processes the message,
                // replacing any earlier one.
                _lastFinishedTest = Helper.Deserialize<Test>(container.Data);
                CurrentTest.AddTestMessage(container);
                break;
            case ProcessActions.DisableTest:
                CurrentTest.AddTestMessage(container);
                // Set after the message is added, so a disabled test always ends in the
                // Canceled state.
                CurrentTest.State.TestState = TestStatus.Canceled;
                break;
            default: break;
        }
    }

    /// <summary>
    /// Marshals StateHasChanged onto the renderer's context so it can be called from background
    /// tasks and event handlers; render errors are shown, not thrown.
    /// </summary>
    private async void UpdateUi()
    {
        await InvokeAsync(() =>
        {
            try
            {
                StateHasChanged();
            }
            catch (Exception e)
            {
                MainLayout?.ShowError(e.ToString());
            }
        });
    }

    /// <summary>
    /// Controls the subscribe dialog; only ShowWindow and CloseWindow change it.
    /// </summary>
    private bool isVisible { get; set; }

    public void ShowWindow()
    {
        isVisible = true;
    }

    public void CloseWindow()
    {
        isVisible = false;
    }
        
    public void Enter(KeyboardEventArgs e)
    {
        // Enter and NumpadEnter submit a scan only once subscribed, so the scan goes to this
        // session's workplace.
        if ((e.Code == "Enter" || e.Code == "NumpadEnter") && _isSubscribed)
        {
            // A null input is sent as an empty string, and the field is cleared after the scan is
            // handed over.
            StaticProcessor.GetInstance().HandleActionExecuteScan((ScanInput ?? string.Empty).Clone().ToString(), _session?.Workplace);
            ScanInput = string.Empty;
        }
    }

    /// <summary>
    /// Reloads the board image when it differs from the one shown or was never measured, then turns
    /// the header orange and starts the animation. Returns early when there is no board image id.
    /// </summary>
    protected virtual async void CurrentTest_TestStarted(object? sender, EventArgs e)
    {
        try
        {
            if (CurrentTest?.CurrentBoard?.ImageId == null)
            {
                return;
            }

            if (_currentImageId != CurrentTest?.CurrentBoard?.ImageId || ImageHeight < 1)
            {
                await LoadImageAsync(CurrentTest.CurrentBoard.ImageId);
            }

            _header = $"background: rgba({ThemeManager.OrangeColor.R}, {ThemeManager.OrangeColor.G}, {ThemeManager.OrangeColor.B}, {ThemeManager.OrangeColor.A})";
            _animate = true;
            UpdateUi();
        }
        catch (Exception exception)
        {
            Logger.Log(LogLevels.Error, exception);
            MainLayout?.ShowError(exception.ToString());
        }
    }

    /// <summary>
    /// Only re-renders; the view model already holds the changed data.
    /// </summary>
    protected virtual void CurrentTest_TestChanged(object? sender, EventArgs e)
    {
        UpdateUi();
    }

    /// <summary>
    /// Ensures the board image is shown, then colours the header emerald when the result is IO and
    /// red for any other result, and stops the animation.
    /// </summary>
    protected virtual async void CurrentTest_TestFinished(object? sender, EventArgs e)
    {
        try
        {
            if (CurrentTest?.CurrentBoard?.ImageId == null)
            {
                return;
            }

            // if no image is shown load image
            if (_currentImageId != CurrentTest?.CurrentBoard?.ImageId || ImageHeight < 1){
               await LoadImageAsync(CurrentTest.CurrentBoard.ImageId);
            }
            
            Color color = CurrentTest.Result == TestResult.IO ? ThemeManager.EmeraldColor : ThemeManager.RedColor;
          
            _header = $"background: rgba({color.R}, {color.G}, {color.B}, {color.A})";
            _animate = false;
            
            UpdateUi();
        }
        catch (Exception exception)
        {
            Logger.Log(LogLevels.Error, exception);
            MainLayout?.ShowError(exception.ToString());
        }
    }

    /// <summary>
    /// Builds inline SVG style text for a clip: a circle gets the background fill, opacity and a
    /// white one-pixel stroke, and text gets the foreground fill and font size in pixels. Returns
    /// an empty string if the style cannot be read.
    /// </summary>
    string GetConditionalClipStyle(ClipStatusViewModel rowData, bool circle)
    {
        string result;

        try
        {
            if (circle)
            {
                string fill = $"fill: rgba({rowData.CurrentStyle.Background.R}, {rowData.CurrentStyle.Background.G}, {rowData.CurrentStyle.Background.B}, {rowData.CurrentStyle.Background.A});";
                string opacity = $"opacity: {rowData.CurrentStyle.Opacity};";
                
                // Opacity is formatted with the current culture, so a decimal comma is replaced
                // for CSS, e.g. "opacity: 0,5;" becomes "opacity: 0.5;".
                result = fill +
                         opacity.Replace(",", ".") +
                         "stroke: #fff;"+
                         "stroke-width: 1;";
            }
            else
            {
                string fill = $"fill: rgba({rowData.CurrentStyle.Foreground.R}, {rowData.CurrentStyle.Foreground.G}, {rowData.CurrentStyle.Foreground.B}, {rowData.CurrentStyle.Foreground.A}); font-size: {rowData.CurrentStyle.FontSize}px;";
                result = fill;
            }
           
        }
        catch (Exception e)
        {
            MainLayout?.ShowError(e.ToString());

            result = string.Empty;
        }

        return result;
    }

    /// <summary>
    /// Detaches the service handler before unsubscribing and disposing the session, then detaches
    /// and disposes the view model and disposes the last interrupted test. Errors are logged and
    /// not rethrown.
    /// </summary>
    public void Dispose()
    {
        try
        {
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

            if (CurrentTest is not null)
            {
                CurrentTest.TestStarted -= CurrentTest_TestStarted;
                CurrentTest.TestFinished -= CurrentTest_TestFinished;
                CurrentTest.TestChanged -= CurrentTest_TestChanged;
                CurrentTest?.Dispose();
            }

            _lastFinishedTest?.Dispose();
        }
        catch (Exception e)
        {
            Logger.Log(LogLevels.Error, e);
        }
    }
}
