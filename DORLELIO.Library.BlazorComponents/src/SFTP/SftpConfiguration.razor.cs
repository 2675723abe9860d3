/*
 * Renders an SFTP connection form as a two-column Telerik grid layout, with labels in column 1 and
 * inputs in column 2, one setting per row. Host, username and password always appear, while the
 * enabled checkbox and remote path rows appear only when their Show flags are set. Each setting
 * uses Blazor's two-way binding pattern: a parameter, a matching Changed callback, and a private
 * Bound property. The Bound getter reads the parameter and its setter only raises the callback, so
 * the shown value changes when the parent passes the new value back in.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace DORLELIO.Library.BlazorComponents.SFTP;

public class SftpConfiguration : ComponentBase
{
    /// <summary>
    /// CSS classes shared by every grid item; the checkbox item appends one extra class to this
    /// string.
    /// </summary>
    private const string RowClass = "gridlayout-row belteza-gridlayout-row";

    /// <summary>
    /// Emitted as a raw style block after the layout, so these rules apply to matching elements
    /// anywhere on the page, not just inside this component.
    /// </summary>
    private const string Styles =
        "<style>\r\n" +
        "    .grid-layout-container {\r\n" +
        "        overflow-x: auto;\r\n" +
        "        height: 100%;\r\n" +
        "    }\r\n\r\n" +
        "    .belteza-gridlayout-row {\r\n" +
        "        margin: 5px;\r\n" +
        "    }\r\n\r\n" +
        "    .button {\r\n" +
        "        width: 100%;\r\n" +
        "    }\r\n\r\n" +
        "    .label {\r\n" +
        "        display: flex;\r\n" +
        "        align-items: center; /* Align vertical */\r\n" +
        "        height: 100%;\r\n" +
        "    }\r\n" +
        "</style>";

    [Parameter]
    public bool ShowEnabled { get; set; }

    [Parameter]
    public bool ShowRemotePath { get; set; }

    [Parameter]
    public bool Enabled { get; set; }

    [Parameter]
    public EventCallback<bool> EnabledChanged { get; set; }

    /// <summary>
    /// The setter hands the new value to the parent and leaves Enabled untouched; the updated value
    /// arrives as a parameter on the parent's next render. The other Bound properties below work
    /// the same way.
    /// </summary>
    private bool BoundEnabled
    {
        get => Enabled;
        set => EnabledChanged.InvokeAsync(value);
    }

    [Parameter]
    public string Host { get; set; }

    [Parameter]
    public EventCallback<string> HostChanged { get; set; }
    
    private string BoundHost
    {
        get => Host;
        set => HostChanged.InvokeAsync(value);
    }


    [Parameter]
    public string Username { get; set; }

    [Parameter]
    public EventCallback<string> UsernameChanged { get; set; }
    
    private string BoundUsername
    {
        get => Username;
        set => UsernameChanged.InvokeAsync(value);
    }

    [Parameter]
    public string Password { get; set; }

    [Parameter]
    public EventCallback<string> PasswordChanged { get; set; }
    
    private string BoundPassword
    {
        get => Password;
        set => PasswordChanged.InvokeAsync(value);
    }

    [Parameter]
    public string RemotePath { get; set; }

    [Parameter]
    public EventCallback<string> RemotePathChanged { get; set; }
    
    private string BoundRemotePath
    {
        get => RemotePath;
        set => RemotePathChanged.InvokeAsync(value);
    }

    /// <summary>
    /// Rows are fixed: enabled on row 1, host on 2, username on 3, password on 4 and remote path on
    /// 5. Five rows are always declared, so a hidden optional setting leaves its row empty rather
    /// than shifting later rows up.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "grid-layout-container");
        builder.OpenComponent<TelerikGridLayout>(2);
        builder.AddAttribute(3, "Class", "grid-layout");
        builder.AddAttribute(4, "GridLayoutColumns", (RenderFragment)(columns =>
        {
            // Two columns: labels on the left, inputs on the right.
            for (int i = 0; i < 2; i++)
            {
                columns.OpenComponent<GridLayoutColumn>(0);
                columns.CloseComponent();
            }
        }));
        builder.AddAttribute(5, "GridLayoutRows", (RenderFragment)(rows =>
        {
            for (int i = 0; i < 5; i++)
            {
                rows.OpenComponent<GridLayoutRow>(0);
                rows.CloseComponent();
            }
        }));
        builder.AddAttribute(6, "GridLayoutItems", (RenderFragment)(items =>
        {
            // Each label/input pair has two fixed sequence numbers (0 and 1, 2 and 3, and so on),
            // so toggling ShowEnabled or ShowRemotePath does not renumber the other pairs and
            // Blazor's diff still matches them.
            if (ShowEnabled)
            {
                AddLabel(items, 0, 1, "Enabled:");
                AddEnabledCheckBox(items, 1);
            }

            AddLabel(items, 2, 2, "Host:");
            AddTextBox(items, 3, 2, BoundHost, value => BoundHost = value, () => BoundHost);

            AddLabel(items, 4, 3, "Username:");
            AddTextBox(items, 5, 3, BoundUsername, value => BoundUsername = value, () => BoundUsername);

            AddLabel(items, 6, 4, "Password:");
            // The trailing true makes this text box mask its input.
            AddTextBox(items, 7, 4, BoundPassword, value => BoundPassword = value, () => BoundPassword, true);

            if (ShowRemotePath)
            {
                AddLabel(items, 8, 5, "Remote Path:");
                AddTextBox(items, 9, 5, BoundRemotePath, value => BoundRemotePath = value, () => BoundRemotePath);
            }
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(7, Styles);
    }

    /// <summary>
    /// Places plain text in column 1 of the given row. The region restarts sequence numbering at 0
    /// inside the helper, so repeated calls reuse the same inner numbers without clashing.
    /// </summary>
    private static void AddLabel(RenderTreeBuilder builder, int sequence, int row, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridLayoutItem>(0);
        builder.AddAttribute(1, "Row", (int?)row);
        builder.AddAttribute(2, "Column", (int?)1);
        builder.AddAttribute(3, "Class", RowClass);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(0, "<div class=\"label\"><span>" + text + "</span></div>");
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The checkbox is fixed at row 1, column 2, beside the "Enabled:" label. Its ValueChanged goes
    /// through BoundEnabled, so a click raises EnabledChanged.
    /// </summary>
    private void AddEnabledCheckBox(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridLayoutItem>(0);
        builder.AddAttribute(1, "Row", (int?)1);
        builder.AddAttribute(2, "Column", (int?)2);
        builder.AddAttribute(3, "Class", RowClass + " belteza-gridlayout-row-checkbox");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TelerikCheckBox<bool>>(0);
            content.AddAttribute(1, "Value", BoundEnabled);
            content.AddAttribute(2, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => BoundEnabled = value));
            content.AddAttribute(3, "ValueExpression", (Expression<Func<bool>>)(() => BoundEnabled));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// String input cell in column 2 of the given row. setValue becomes the ValueChanged callback.
    /// valueExpression points at the same Bound property, which lets the text box identify the
    /// field it edits, as Blazor form inputs expect.
    /// </summary>
    private void AddTextBox(RenderTreeBuilder builder, int sequence, int row, string value,
        Action<string> setValue, Expression<Func<string>> valueExpression, bool password = false)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridLayoutItem>(0);
        builder.AddAttribute(1, "Row", (int?)row);
        builder.AddAttribute(2, "Column", (int?)2);
        builder.AddAttribute(3, "Class", RowClass);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TelerikTextBox>(0);
            // Password is added only when requested, so the other boxes keep the text box's
            // default.
            if (password)
            {
                content.AddAttribute(1, "Password", true);
            }
            content.AddAttribute(2, "Value", value);
            content.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            content.AddAttribute(4, "ValueExpression", valueExpression);
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
