/*
 * Renders the root page by hand-building a Blazor render tree: a page title, a reorderable
 * three-column Telerik tile layout, and an inline style block. Tiles come from the StaticProcessor
 * singleton in a fixed order: a service control tile, a service info tile, then one tile per
 * status message. The first render shows six skeleton tiles. OnAfterRenderAsync then calls
 * LoadData, sets PageLoaded and re-renders, so StatusMessages is only read once it has been
 * filled. Button handlers start or stop the processor, reload its settings or toggle maintenance
 * mode, and report results through the cascaded MainLayout's ShowInfo and ShowError.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Web.Shared;
using DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;
using DORLELIO.Library.BlazorComponents.ServiceStatus;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.SvgIcons;

namespace DORLELIO.Cliptest.Web.Pages;

[Route("/")]
public class Index : ComponentBase
{
    /// <summary>
    /// BuildTiles gives every tile one of the classes myTileLayoutIo or myTileLayoutNio, depending
    /// on a running or status flag, and this block styles their headers in two colours. Renaming a
    /// class here means renaming it in BuildTiles too.
    /// </summary>
    private const string TileLayoutStyle = """
<style>
    .myTileLayoutIo .k-tilelayout-item-header {
        background-color: #2F4E66;
        color: white;
    }

    .myTileLayoutIo .k-tilelayout-item-body {
        overflow: auto;
    }

    .myTileLayoutNio .k-tilelayout-item-header {
        background-color: #E51400;
        color: white;
    }

    .myTileLayoutNio .k-tilelayout-item-body {
        overflow: auto;
    }

    .large-icons .k-icon {
    }

    .maintainanceModeButton {
        width: 100%;
    }
</style>
""";

    /// <summary>
    /// Seeded in OnInitializedAsync from the processor's InitComplete and changed afterwards only
    /// by ToggleServiceStateHandler. It drives the Service Info header class and the ServiceControl
    /// component's state.
    /// </summary>
    private bool _isServiceRunning { get; set; }
    /// <summary>
    /// Set only in OnInitializedAsync, from the processor's CreationTimeStamp converted to local
    /// time.
    /// </summary>
    private DateTime _serviceStartedAt { get; set; }

    /// <summary>
    /// Null until LoadData runs after the first render; BuildTiles returns before reading it while
    /// PageLoaded is false.
    /// </summary>
    private ObservableCollection<StatusMessage> StatusMessages { get; set; }

    /// <summary>
    /// False during the first render, so BuildTiles emits skeleton placeholders instead of status
    /// tiles.
    /// </summary>
    private bool PageLoaded { get; set; }


    /// <summary>
    /// Supplied by the layout under the name "MainLayout". Every use is null-conditional, so
    /// notifications are dropped when no layout cascades it.
    /// </summary>
    [CascadingParameter(Name = "MainLayout")]
    public MainLayout MainLayout { get; set; }


    /// <summary>
    /// Sequence numbers are fixed per call site so the Blazor diff can match frames between
    /// renders. Each RenderFragment gets its own builder and numbers its frames from 0 again.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "Overview")));
        builder.CloseComponent();

        builder.OpenComponent<TelerikTileLayout>(2);
        builder.AddComponentParameter(3, "Columns", 3);
        builder.AddComponentParameter(4, "RowHeight", "222px");
        builder.AddComponentParameter(5, "Height", "100%");
        builder.AddComponentParameter(6, "Resizable", true);
        builder.AddComponentParameter(7, "Class", "myTileLayout");
        builder.AddComponentParameter(8, "Reorderable", true);
        // Passed as a method group, so BuildTiles runs during each render of the layout and reads
        // the current field values every time.
        builder.AddComponentParameter(9, "TileLayoutItems", (RenderFragment)BuildTiles);
        builder.CloseComponent();

        builder.AddMarkupContent(10, TileLayoutStyle);
    }

    /// <summary>
    /// Emits the two fixed tiles first, then either six skeleton tiles or the status tiles.
    /// Example: with five status messages, one of them Eventing, the loaded page shows 2 + 4 = 6
    /// tiles.
    /// </summary>
    private void BuildTiles(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TileLayoutItem>(0);
        builder.AddComponentParameter(1, "HeaderText", "Service Control");
        builder.AddComponentParameter(2, "Class", "myTileLayoutIo");
        builder.AddComponentParameter(3, "Content", (RenderFragment)BuildServiceControlTile);
        builder.CloseComponent();

        builder.OpenComponent<TileLayoutItem>(4);
        builder.AddComponentParameter(5, "HeaderText", "Service Info");
        // The header colour follows the running flag: the Nio class is used while the service is
        // stopped.
        builder.AddComponentParameter(6, "Class", _isServiceRunning ? "myTileLayoutIo" : "myTileLayoutNio");
        builder.AddComponentParameter(7, "Content", (RenderFragment)(content =>
        {
            content.OpenComponent<ServiceInfo>(0);
            content.AddComponentParameter(1, "IsServiceRunning", _isServiceRunning);
            content.AddComponentParameter(2, "ServiceStartTime", _serviceStartedAt);
            // Each step of the null-conditional chain yields null if a part is missing, so the
            // version parameter can be null.
            content.AddComponentParameter(3, "Version", Assembly.GetExecutingAssembly()?.GetName()?.Version?.ToString());
            // Sampled on every render of this tile, and it can block for up to two seconds (see
            // getCurrentMemoryConsumptionMegabytes).
            content.AddComponentParameter(4, "MemoryConsumption", getCurrentMemoryConsumptionMegabytesText());
            content.CloseComponent();
        }));
        builder.CloseComponent();

        if (!PageLoaded)
        {
            // Six placeholder tiles keep the layout's shape until data arrives. The loop reuses
            // sequence numbers 8 to 10, which Blazor accepts for frames repeated in a loop.
            for (int tile = 0; tile < 6; tile++)
            {
                builder.OpenComponent<TileLayoutItem>(8);
                builder.AddComponentParameter(9, "HeaderTemplate", (RenderFragment)BuildSkeletonHeader);
                builder.AddComponentParameter(10, "Content", (RenderFragment)BuildSkeletonContent);
                builder.CloseComponent();
            }
            // Skips the status loop, which would otherwise dereference the still-null
            // StatusMessages.
            return;
        }

        // Null entries and the Eventing, Receivers and Reporting messages get no tile; every other
        // message gets one, in collection order.
        foreach (StatusMessage status in StatusMessages.Where(s => s != null
                     && s.Description != StatusMessageDescriptions.Eventing
                     && s.Description != StatusMessageDescriptions.Receivers
                     && s.Description != StatusMessageDescriptions.Reporting))
        {
            builder.OpenComponent<TileLayoutItem>(11);
            builder.AddComponentParameter(12, "Class", status.Status ? "myTileLayoutIo" : "myTileLayoutNio");
            // Each lambda captures its own foreach variable, so every tile renders its own message
            // rather than the last one.
            builder.AddComponentParameter(13, "HeaderTemplate", (RenderFragment)(header => BuildStatusHeader(header, status)));
            builder.AddComponentParameter(14, "Content", (RenderFragment)(content => BuildStatusDetails(content, status)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// AuthorizeView chooses the fragment by authentication state. Authenticated users get enabled
    /// controls only if they hold the admin role; unauthenticated users see the same controls
    /// disabled.
    /// </summary>
    private void BuildServiceControlTile(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AuthorizeView>(0);
        builder.AddComponentParameter(1, "Authorized", (RenderFragment<AuthenticationState>)(context => controls => BuildServiceControls(controls, context.User.IsInRole(IdentityInitializer.AdminRoleName))));
        builder.AddComponentParameter(2, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => controls => BuildServiceControls(controls, false)));
        builder.CloseComponent();
    }

    /// <summary>
    /// isAdmin gates both the ServiceControl component and the maintenance button.
    /// </summary>
    private void BuildServiceControls(RenderTreeBuilder builder, bool isAdmin)
    {
        builder.OpenComponent<TelerikStackLayout>(0);
        builder.AddComponentParameter(1, "Orientation", StackLayoutOrientation.Vertical);
        builder.AddComponentParameter(2, "Spacing", "15px");
        builder.AddComponentParameter(3, "Width", "300px");
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(stack =>
        {
            // The tooltip attaches to any element with class tooltip-target, which
            // BuildMaintainanceButtonContent puts on the help icon span.
            stack.OpenComponent<TelerikTooltip>(0);
            stack.AddComponentParameter(1, "TargetSelector", ".tooltip-target");
            stack.CloseComponent();

            stack.OpenComponent<ServiceControl>(2);
            stack.AddComponentParameter(3, "IsEnabled", isAdmin);
            stack.AddComponentParameter(4, "IsServiceRunning", _isServiceRunning);
            // Creating the callbacks with this as receiver makes Blazor re-render this component
            // after the handler runs, so a changed _isServiceRunning shows up without an explicit
            // StateHasChanged.
            stack.AddComponentParameter(5, "ReloadConfig", EventCallback.Factory.Create(this, ReloadConfigHandler));
            stack.AddComponentParameter(6, "ToggleServiceState", EventCallback.Factory.Create(this, ToggleServiceStateHandler));
            stack.CloseComponent();

            stack.OpenComponent<TelerikButton>(7);
            // Disabled while a maintenance toggle is running, so a second click cannot start
            // another toggle until IsLoading is cleared.
            stack.AddComponentParameter(8, "Enabled", isAdmin && !IsLoading);
            // Maintenance mode is read live from the processor at render time; the button uses the
            // warning theme while the mode is set.
            stack.AddComponentParameter(9, "ThemeColor", StaticProcessor.GetInstance().IsMaintainanceMode ? "warning" : "primary");
            stack.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleServiceMaintainanceModeHandler));
            stack.AddComponentParameter(11, "Class", "maintainanceModeButton");
            stack.AddComponentParameter(12, "ChildContent", (RenderFragment)BuildMaintainanceButtonContent);
            stack.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The loader is visible only while IsLoading is true. The span's title attribute is the text
    /// the TelerikTooltip shows, and the label switches between "Set" and "Reset" according to the
    /// current mode.
    /// </summary>
    private void BuildMaintainanceButtonContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLoader>(0);
        builder.AddComponentParameter(1, "Visible", IsLoading);
        builder.AddComponentParameter(2, "ThemeColor", "light");
        builder.CloseComponent();
        builder.AddMarkupContent(3, " ");
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "title", "Maintainance Mode stops receivers and eventing. Useful for checking Serial Port data with DORLELIO.Cliptest.ServiceConfigurator.");
        builder.AddAttribute(6, "class", "tooltip-target");
        builder.OpenComponent<TelerikSvgIcon>(7);
        builder.AddComponentParameter(8, "Icon", SvgIcon.QuestionCircle);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(9, " ");
        builder.AddContent(10, StaticProcessor.GetInstance().IsMaintainanceMode ? "Reset Maintainance Mode" : "Set Maintainance Mode");
    }

    /// <summary>
    /// Mirrors BuildStatusHeader's icon-then-text layout with skeleton shapes, using 10%/90%
    /// columns instead of 5%/95%.
    /// </summary>
    private void BuildSkeletonHeader(RenderTreeBuilder builder)
    {
        AddGridLayout(builder, "10%", "90%", items =>
        {
            AddGridItem(items, 1, 1, icon =>
            {
                icon.OpenElement(0, "div");
                icon.AddAttribute(1, "class", "large-icons");
                AddSkeleton(icon, SkeletonShapeType.Rectangle, "30px", "30px");
                icon.CloseElement();
            });
            AddGridItem(items, 1, 2, text => AddSkeleton(text, SkeletonShapeType.Text, "90px", "20px"));
        });
    }

    /// <summary>
    /// Three rows of name/value placeholders. The row is left null so items flow through the two
    /// columns in order.
    /// </summary>
    private void BuildSkeletonContent(RenderTreeBuilder builder)
    {
        AddGridLayout(builder, "35%", "65%", items =>
        {
            for (int row = 0; row < 3; row++)
            {
                AddGridItem(items, null, 1, name => AddSkeleton(name, SkeletonShapeType.Text, "90px", "20px"));
                AddGridItem(items, null, 2, value => AddSkeleton(value, SkeletonShapeType.Text, "90px", "20px"));
            }
        });
    }

    /// <summary>
    /// The icon and text come from GetIconName and GetHeaderText. Both catch exceptions and return
    /// a fallback, so one bad message does not break the render.
    /// </summary>
    private void BuildStatusHeader(RenderTreeBuilder builder, StatusMessage status)
    {
        AddGridLayout(builder, "5%", "95%", items =>
        {
            AddGridItem(items, 1, 1, icon =>
            {
                icon.OpenElement(0, "div");
                icon.AddAttribute(1, "class", "large-icons");
                icon.OpenComponent<Telerik.Blazor.Components.Common.Icon.TelerikIcon>(2);
                icon.AddComponentParameter(3, "Icon", GetIconName(status));
                icon.CloseComponent();
                icon.CloseElement();
            });
            AddGridItem(items, 1, 2, text =>
            {
                text.OpenElement(0, "div");
                text.AddAttribute(1, "style", "font-size: 16px;");
                text.AddContent(2, GetHeaderText(status));
                text.CloseElement();
            });
        });
    }

    /// <summary>
    /// Renders one name/value pair per StatusDetail. A key that maps to an empty value still gets
    /// its cells, and its name cell is empty too unless the detail carries a Description.
    /// </summary>
    private void BuildStatusDetails(RenderTreeBuilder builder, StatusMessage status)
    {
        AddGridLayout(builder, "35%", "65%", items =>
        {
            foreach (StatusDetail detail in status.StatusDetails)
            {
                AddGridItem(items, null, 1, name =>
                {
                    name.OpenElement(0, "div");
                    name.AddContent(1, GetStatusDetailName(detail));
                    name.CloseElement();
                });
                AddGridItem(items, null, 2, value =>
                {
                    value.OpenElement(0, "div");
                    value.AddContent(1, GetStatusDetailValue(detail));
                    value.CloseElement();
                });
            }
        });
    }

    /// <summary>
    /// Wraps the given items in a two-column Telerik grid. The widths are CSS length strings passed
    /// through unchanged, e.g. "35%" and "65%".
    /// </summary>
    private static void AddGridLayout(RenderTreeBuilder builder, string firstColumnWidth, string secondColumnWidth, RenderFragment items)
    {
        builder.OpenComponent<TelerikGridLayout>(0);
        builder.AddComponentParameter(1, "Class", "grid-layout");
        builder.AddComponentParameter(2, "GridLayoutColumns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<GridLayoutColumn>(0);
            columns.AddComponentParameter(1, "Width", firstColumnWidth);
            columns.CloseComponent();
            columns.OpenComponent<GridLayoutColumn>(2);
            columns.AddComponentParameter(3, "Width", secondColumnWidth);
            columns.CloseComponent();
        }));
        builder.AddComponentParameter(3, "GridLayoutItems", items);
        builder.CloseComponent();
    }

    /// <summary>
    /// Row is set only when one is given; with null, the grid places items in flow order, so name
    /// and value pairs in columns 1 and 2 form successive rows.
    /// </summary>
    private static void AddGridItem(RenderTreeBuilder builder, int? row, int column, RenderFragment content)
    {
        builder.OpenComponent<GridLayoutItem>(0);
        if (row.HasValue)
        {
            builder.AddComponentParameter(1, "Row", row);
        }
        builder.AddComponentParameter(2, "Column", (int?)column);
        builder.AddComponentParameter(3, "ChildContent", content);
        builder.CloseComponent();
    }

    /// <summary>
    /// Adds one Telerik skeleton shape with CSS width and height strings.
    /// </summary>
    private static void AddSkeleton(RenderTreeBuilder builder, SkeletonShapeType shapeType, string width, string height)
    {
        builder.OpenComponent<TelerikSkeleton>(0);
        builder.AddComponentParameter(1, "ShapeType", shapeType);
        builder.AddComponentParameter(2, "Width", width);
        builder.AddComponentParameter(3, "Height", height);
        builder.CloseComponent();
    }

    /// <summary>
    /// Captures only the running flag and the start time before the first render; status data is
    /// loaded after render so the skeleton appears first.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _isServiceRunning = StaticProcessor.GetInstance().InitComplete;
        _serviceStartedAt = StaticProcessor.GetInstance().CreationTimeStamp.ToLocalTime();
    }

    /// <summary>
    /// State changed in OnAfterRenderAsync is not rendered automatically, so StateHasChanged is
    /// needed to replace the skeletons with the loaded tiles.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            LoadData();
            PageLoaded = true;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Copies the processor's current status messages into a new collection, then removes the
    /// receiving-ports and faulted-ports details from the System message so the License tile does
    /// not list them.
    /// </summary>
    public void LoadData()
    {
        StatusMessages = new ObservableCollection<StatusMessage>(StaticProcessor.GetInstance().GetServiceStatus().StatusMessages);

        // m?. tolerates null entries in the collection.
        StatusMessage systemMessage = StatusMessages.FirstOrDefault(m => m?.Description == StatusMessageDescriptions.System);

        if (systemMessage != null)
        {
            // If a key is absent, FirstOrDefault yields null and that null is what gets passed to
            // Remove.
            systemMessage.StatusDetails.Remove(systemMessage.StatusDetails.FirstOrDefault(s => s.Key == StatusDetailKeys.ReceiverReceivingPorts));
            systemMessage.StatusDetails.Remove(systemMessage.StatusDetails.FirstOrDefault(s => s.Key == StatusDetailKeys.ReceiverFaultedPorts));
        }
    }

    /// <summary>
    /// A non-empty Description wins. Otherwise known keys get fixed labels, license-internal keys
    /// get an empty label, and any other key falls back to its enum name. Example: ClientsConnected
    /// with no description gives "Connected".
    /// </summary>
    private string GetStatusDetailName(StatusDetail statusDetail)
    {
        if(!string.IsNullOrEmpty(statusDetail.Description))
        {
            return statusDetail.Description;
        }

        switch (statusDetail.Key)
        {
            case StatusDetailKeys.ServiceLicenseViewClients:
                return "ViewClients";
            case StatusDetailKeys.ServiceLicenseDashboards:
                return "Dashboards";
            case StatusDetailKeys.ServiceLicenseEventing:
                return "Eventing";
            case StatusDetailKeys.ServiceLicenseMasterdataManagerExtensions:
                return "MasterdataManager Ext.";
            case StatusDetailKeys.ServiceLicenseReporting:
                return "Reporting";
            case StatusDetailKeys.ServiceLicenseService:
                return "Service";
            case StatusDetailKeys.ServiceLicenseDemo:
            case StatusDetailKeys.ServiceLicenseDemoValidUntil:
            case StatusDetailKeys.ServiceLicenseDongleSerial:
            case StatusDetailKeys.FaultedLicenseKeys:
            case StatusDetailKeys.FaultedLicense:
                return string.Empty;
            case StatusDetailKeys.ServiceClipLicenseCount:
                return "ClipCount";
            case StatusDetailKeys.ReceiverReceivingPorts:
                return "Receiving Ports";
            case StatusDetailKeys.ReceiverFaultedPorts:
                return "Faulted Ports";
            case StatusDetailKeys.ProductionInterfaceClients:
                return "Clients";
            case StatusDetailKeys.ProductionInterfaceWorkplaces:
                return "Workplaces";
            case StatusDetailKeys.BackendConnectionString:
                return "Connection";
            case StatusDetailKeys.MasterdataInfo1:
                return "Info1";
            case StatusDetailKeys.BackendMasterdata:
                return "Masterdata";
            case StatusDetailKeys.MasterdataDestination:
                return "Destination";
            case StatusDetailKeys.ClientsCreated:
                return "Created";
            case StatusDetailKeys.ClientsConnected:
                return "Connected";
        }

        return statusDetail.Key.ToString();
    }

    private string GetStatusDetailValue(StatusDetail statusDetail)
    {
        switch (statusDetail.Key)
        {
            case StatusDetailKeys.ServiceClipLicenseCount:
                // Example: the value "2147483647" equals int.MaxValue and shows as "Unlimited";
                // "25" shows as "25".
                return int.Parse(statusDetail.Value) == int.MaxValue ? "Unlimited" : statusDetail.Value;
            case StatusDetailKeys.ServiceLicenseDemo:
            case StatusDetailKeys.ServiceLicenseDemoValidUntil:
            case StatusDetailKeys.ServiceLicenseDongleSerial:
            case StatusDetailKeys.FaultedLicenseKeys:
            case StatusDetailKeys.FaultedLicense:
                return string.Empty;
        }

        return statusDetail.Value;
    }

    /// <summary>
    /// Builds the tile header; any exception is reported to the layout and the header becomes
    /// "Unknown". Example: a System message whose ServiceLicenseDemo detail is "true" and whose
    /// ValidUntil detail is X, named N, gives "License : Demo (expires X) : N".
    /// </summary>
    private string GetHeaderText(StatusMessage message)
    {
        try
        {
            // The default header is the description's string form; only System messages replace
            // it.
            var headerText = message.Description.ToString();

            if (message.Description == StatusMessageDescriptions.System)
            {
                headerText = $"License";
                var isDemoLicense = message.StatusDetails.FirstOrDefault(sd => sd.Key == StatusDetailKeys.ServiceLicenseDemo);
                var hasDemoLicenseValue = false;
                // Only a value that parses as true counts. A missing or unparsable detail leaves
                // the flag false, and that flag later decides the Dongle suffix.
                if (isDemoLicense is not null && bool.TryParse(isDemoLicense.Value, out hasDemoLicenseValue) && hasDemoLicenseValue == true)
                {
                    // If the ValidUntil detail is missing, the ?. yields null and the parentheses
                    // end up empty.
                    headerText = headerText + $" : Demo (expires {message.StatusDetails.FirstOrDefault(sd => sd.Key == StatusDetailKeys.ServiceLicenseDemoValidUntil)?.Value})";
                }
                var isNoLicense = message.StatusDetails.FirstOrDefault(sd => sd.Key == StatusDetailKeys.FaultedLicenseKeys);
                var isNoLicenseValue = false;
                // Demo and no-license are checked independently, so if both flags are true both
                // suffixes are appended.
                if (isNoLicense is not null && bool.TryParse(isNoLicense.Value, out isNoLicenseValue) && isNoLicenseValue == true)
                {
                    headerText = headerText + $" : No License (expires {message.StatusDetails.FirstOrDefault(sd => sd.Key == StatusDetailKeys.FaultedLicense)?.Value})";
                }
                // The Dongle suffix is added only when the message has details and neither the
                // demo flag nor the no-license flag is true.
                if(message.StatusDetails.Any() && (!hasDemoLicenseValue && !isNoLicenseValue))
                {
                    headerText += $" : Dongle";
                    var dongledetail = message.StatusDetails.FirstOrDefault(sd => sd.Key == StatusDetailKeys.ServiceLicenseDongleSerial);
                    if(dongledetail != null)
                    {
                        headerText += $" ({dongledetail.Value})";
                    }
                }
            }

            // The message name is appended for every description, not just System.
            if (!string.IsNullOrEmpty(message.Name))
            {
                headerText = $"{headerText} : {message.Name}";
            }

            return headerText;


        }
        catch (Exception ex)
        {
            MainLayout?.ShowError($"{ex}");
            return "Unknown";
        }
    }

    /// <summary>
    /// Maps each known description to a Telerik icon name; any other description takes the default
    /// branch.
    /// </summary>
    private string GetIconName(StatusMessage message)
    {
        try
        {
            switch (message.Description)
            {
                case StatusMessageDescriptions.Backend:
                    return "data";
                case StatusMessageDescriptions.System:
                    return "pencil";
                case StatusMessageDescriptions.Api:
                    return "globe";
                case StatusMessageDescriptions.Service:
                    return "rss";
                case StatusMessageDescriptions.Application:
                    return "aggregate-fields";
                default:
                    return "arrows - left - right";
            }
        }
        catch (Exception ex)
        {
            MainLayout?.ShowError($"{ex}");
            return "arrows-left-right";
        }
    }

    /// <summary>
    /// Stopping releases the processor instance with a reason text. Starting calls Init on
    /// GetInstance and sets the flag only if Init returns true, otherwise it shows the returned
    /// error. _serviceStartedAt is left unchanged either way.
    /// </summary>
    private void ToggleServiceStateHandler()
    {
        if (_isServiceRunning)
        {
            StaticProcessor.ReleaseInstance("Shutdown from Web");

            MainLayout?.ShowInfo("Service stopped");
            _isServiceRunning = false;
            return;
        }
        else
        {
            if (StaticProcessor.GetInstance().Init(out string error) == false)
            {
                _isServiceRunning = false;
                MainLayout?.ShowError($"Failed to start service. {error}");
                return;
            }
            else
            {
                MainLayout?.ShowInfo("Service started");
                _isServiceRunning = true;
            }
        }
    }

    private bool IsLoading { get; set; } = false;

    /// <summary>
    /// Sets IsLoading and runs the toggle on a task. The handler is an async void method invoked as
    /// a plain action, so the re-render that follows the click happens after the synchronous part,
    /// which is what makes the loader appear.
    /// </summary>
    private async void ToggleServiceMaintainanceModeHandler()
    {
        IsLoading = true;

        await Task.Factory.StartNew(() =>
        {
            // The current mode is read again inside the task, and the branch decides whether to
            // reset or to set it.
            if (StaticProcessor.GetInstance().IsMaintainanceMode)
            {
                StaticProcessor.GetInstance().ResetMaintainanceMode();
                MainLayout?.ShowInfo("Service maintainance mode reset");
            }
            else
            {
                StaticProcessor.GetInstance().SetMaintainanceMode();
                MainLayout?.ShowInfo("Service maintainance mode set");
            }

            // The task body runs off the renderer's synchronization context, so clearing IsLoading
            // and re-rendering are marshalled back through InvokeAsync.
            InvokeAsync(() =>
            {
                IsLoading = false;
                StateHasChanged();
            });
        });
    }

    /// <summary>
    /// Calls ApplyNewSettings with null and false. Any result code other than Success is shown as
    /// an error with the result's message.
    /// </summary>
    private void ReloadConfigHandler()
    {
        var result = StaticProcessor.GetInstance().ApplyNewSettings(null, false);

        if (result.Code != ResultCode.Success)
        {
            MainLayout?.ShowError($"Failed to start service. {result.Message}");
            return;
        }
        else
        {
            MainLayout?.ShowInfo("Settings reloaded with success");
        }
    }

    /// <summary>
    /// Formats the value with an " MB" suffix, so the sentinel codes below appear as e.g. "0 MB".
    /// </summary>
    private string getCurrentMemoryConsumptionMegabytesText()
    {
        return $"{getCurrentMemoryConsumptionMegabytes()} MB";
    }

    /// <summary>
    /// Results: the process's private working set in MB rounded to one decimal; -2 if reading the
    /// counter throws; 0 if no value arrives within two seconds; -1 if the wait itself throws.
    /// Example: 157286400 bytes / 1024 / 1024 = 150.0.
    /// </summary>
    private double getCurrentMemoryConsumptionMegabytes()
    {
        try
        {
            Task<double> task = Task.Factory.StartNew(() =>
            {
                try
                {
                    using (PerformanceCounter ramCounter = new PerformanceCounter())
                    {
                        ramCounter.CategoryName = "Process";
                        ramCounter.CounterName = "Working Set - Private";
                        // The counter instance is looked up by the entry assembly's name.
                        ramCounter.InstanceName = Assembly.GetEntryAssembly().GetName().Name;
                        var val = Math.Round(((ramCounter.NextValue() / 1024) / 1024), 1);
                        ramCounter.Close();
                        return val;
                    }
                }
                catch (Exception)
                {
                    return -2;
                }
            });

            // Blocks the calling render for up to two seconds while the counter is read on another
            // thread.
            var hasResult = task.Wait(TimeSpan.FromSeconds(2));
            if (hasResult)
            {
                return task.Result;
            }
            else
            {
                return 0;
            }
        }
        catch (Exception)
        {
            return -1;
        }
    }
}
