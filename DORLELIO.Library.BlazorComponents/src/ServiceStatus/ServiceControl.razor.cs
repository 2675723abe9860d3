/*
 * Renders a fixed-width vertical stack of two Telerik buttons that pass clicks to the parent: one
 * starts or stops a service and one reloads configuration. IsServiceRunning chooses the first
 * button's icon and caption. IsEnabled enables or disables both buttons together.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.SvgIcons;

namespace DORLELIO.Library.BlazorComponents.ServiceStatus;

public class ServiceControl : ComponentBase
{
    [Parameter]
    public bool IsEnabled { get; set; }

    [Parameter]
    public bool IsServiceRunning { get; set; }

    [Parameter]
    public EventCallback ToggleServiceState { get; set; }

    [Parameter]
    public EventCallback ReloadConfig { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikStackLayout>(0);
        builder.AddAttribute(1, "Orientation", StackLayoutOrientation.Vertical);
        builder.AddAttribute(2, "HorizontalAlign", StackLayoutHorizontalAlign.Center);
        builder.AddAttribute(3, "Spacing", "15px");
        builder.AddAttribute(4, "Width", "300px");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(buttons =>
        {
            // While running, the button shows a stop icon with "Stop"; while stopped, a play icon
            // with "Start". The same ToggleServiceState callback fires in both cases, so the
            // parent decides what a click does.
            AddButton(buttons, 0, ToggleServiceState,
                IsServiceRunning ? "stop-sm" : "play-sm",
                IsServiceRunning ? "Stop" : "Start");
            AddButton(buttons, 1, ReloadConfig, SvgIcon.FileProgramming, "Reload Config");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(6, "<style>\r\n    .startstop-buttons {\r\n        width: 100%;\r\n    }\r\n</style>");
    }

    /// <summary>
    /// icon is typed object so it accepts both the icon-name strings and the SvgIcon value. The
    /// factory call adapts the parameterless callback to the MouseEventArgs-typed callback that
    /// OnClick takes.
    /// </summary>
    private void AddButton(RenderTreeBuilder builder, int sequence, EventCallback onClick, object icon, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TelerikButton>(0);
        builder.AddAttribute(1, "Class", "startstop-buttons");
        builder.AddAttribute(2, "Enabled", IsEnabled);
        builder.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddAttribute(4, "ThemeColor", "primary");
        builder.AddAttribute(5, "Icon", icon);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(0, text);
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
