/*
 * A Blazor component that renders an SMTP settings form: a two-column Telerik grid with labels in
 * column 1, editors in column 2, and a test button across both columns at the bottom. Each
 * editable setting is a parameter paired with a Changed callback. A private Bound property reads
 * the parameter and sends any write to that callback, so the parent holds the values.
 * BuildRenderTree builds the tree by hand and hands each row to a helper, and each helper wraps
 * its output in its own region. IsSmtpTesting controls the button's enabled state, its spinner and
 * its caption.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace DORLELIO.Library.BlazorComponents.Mail;


public class MailConfiguration : ComponentBase
{
    /// <summary>
    /// Applied to every grid item.
    /// </summary>
    private const string RowClass = "gridlayout-row belteza-gridlayout-row";
    /// <summary>
    /// Number of empty column definitions emitted; labels use column 1 and editors column 2.
    /// </summary>
    private const int ColumnCount = 2;
    private const int RowCount = 6;

    /// <summary>
    /// Raw CSS appended after the container. Its class names must match those set on the container,
    /// the rows, the label div and the button.
    /// </summary>
    private const string Styles =
        "<style>\r\n    .grid-layout-container {\r\n        overflow-x: auto;\r\n        height: 100%;\r\n    }\r\n\r\n" +
        "    .belteza-gridlayout-row {\r\n        margin: 5px;\r\n    }\r\n\r\n" +
        "    .testConnection-button {\r\n        width: 100%;\r\n    }\r\n\r\n" +
        "    .label{\r\n        display: flex;\r\n        align-items: center; /* Align vertical */\r\n        height: 100%;\r\n    }\r\n</style>";

    /// <summary>
    /// While true, the test button is disabled and shows only the loader, with no caption.
    /// </summary>
    [Parameter]
    public bool IsSmtpTesting { get; set; } = false;
		
    [Parameter]
    public string? SmtpServer { get; set; } = null;
		
    [Parameter]
    public EventCallback<string> SmtpServerChanged { get; set; }

    /// <summary>
    /// Get returns the parameter. Set only fires the callback, without awaiting it, and never
    /// assigns SmtpServer. The textbox therefore shows the new text only after the parent passes
    /// the value back in. The other Bound properties follow the same pattern.
    /// </summary>
    private string? BoundSmtpServer
    {
        get => SmtpServer;
        set => SmtpServerChanged.InvokeAsync(value);
    } 

    [Parameter]
    public bool SmtpEnableSsl { get; set; } = false;
		
    [Parameter]
    public EventCallback<bool> SmtpEnableSslChanged { get; set; }

    private bool BoundSmtpEnableSsl
    {
        get => SmtpEnableSsl;
        set => SmtpEnableSslChanged.InvokeAsync(value);
    } 

    [Parameter]
    public string? SmtpUser { get; set; } = null;
		
    [Parameter]
    public EventCallback<string> SmtpUserChanged { get; set; }

    private string? BoundSmtpUser
    {
        get => SmtpUser;
        set => SmtpUserChanged.InvokeAsync(value);
    } 

    [Parameter]
    public string? SmtpPassword { get; set; } = null;
		
    [Parameter]
    public EventCallback<string> SmtpPasswordChanged { get; set; }

    private string? BoundSmtpPassword
    {
        get => SmtpPassword;
        set => SmtpPasswordChanged.InvokeAsync(value);
    } 

    [Parameter]
    public string? FromEmailAddress { get; set; } = null;
		
    [Parameter]
    public EventCallback<string> FromEmailAddressChanged { get; set; }

    private string? BoundFromEmailAddress
    {
        get => FromEmailAddress;
        set => FromEmailAddressChanged.InvokeAsync(value);
    } 

    [Parameter]
    public string? ToEmailAddress { get; set; } = null;
		
    [Parameter]
    public EventCallback<string> ToEmailAddressChanged { get; set; }

    private string? BoundToEmailAddress
    {
        get => ToEmailAddress;
        set => ToEmailAddressChanged.InvokeAsync(value);
    } 

    /// <summary>
    /// Raised when the test button is clicked.
    /// </summary>
    [Parameter]
    public EventCallback OnTestSmtpConnection { get; set; }

    /// <summary>
    /// Sequence numbers are fixed per call site so the diff can match nodes across renders. Row
    /// helpers get 10–22, and the style block gets 7 after the container is closed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "grid-layout-container");

        builder.OpenComponent<TelerikGridLayout>(2);
        builder.AddComponentParameter(3, "Class", "grid-layout");
        // Column and row definitions carry no parameters. Each loop reuses sequence 0 because
        // every entry is an identical component.
        builder.AddAttribute(4, "GridLayoutColumns", (RenderFragment)(columns =>
        {
            for (var i = 0; i < ColumnCount; i++)
            {
                columns.OpenComponent<GridLayoutColumn>(0);
                columns.CloseComponent();
            }
        }));
        builder.AddAttribute(5, "GridLayoutRows", (RenderFragment)(rows =>
        {
            for (var i = 0; i < RowCount; i++)
            {
                rows.OpenComponent<GridLayoutRow>(0);
                rows.CloseComponent();
            }
        }));
        // Each label/editor pair shares a 1-based row. Region sequences 10–21 alternate label then
        // editor, and 22 is the button.
        builder.AddAttribute(6, "GridLayoutItems", (RenderFragment)(items =>
        {
            // labelMarkup is inserted as raw markup, so this span renders as an element. The other
            // labels are plain text inside the same label div.
            AddLabelItem(items, 10, 1, "<span>SMTP Server:</span>");
            AddTextBoxItem(items, 11, 1, BoundSmtpServer, value => BoundSmtpServer = value, () => BoundSmtpServer, false);

            AddLabelItem(items, 12, 2, "Enable Ssl:");
            AddCheckBoxItem(items, 13, 2);

            AddLabelItem(items, 14, 3, "SMTP User:");
            AddTextBoxItem(items, 15, 3, BoundSmtpUser, value => BoundSmtpUser = value, () => BoundSmtpUser, false);

            AddLabelItem(items, 16, 4, "SMTP Password:");
            AddTextBoxItem(items, 17, 4, BoundSmtpPassword, value => BoundSmtpPassword = value, () => BoundSmtpPassword, true);

            AddLabelItem(items, 18, 5, "From Email Address:");
            AddTextBoxItem(items, 19, 5, BoundFromEmailAddress, value => BoundFromEmailAddress = value, () => BoundFromEmailAddress, false);

            AddLabelItem(items, 20, 6, "To Email Address:");
            AddTextBoxItem(items, 21, 6, BoundToEmailAddress, value => BoundToEmailAddress = value, () => BoundToEmailAddress, false);

            AddTestButtonItem(items, 22, 7);
        }));
        builder.CloseComponent();

        builder.CloseElement();
        builder.AddMarkupContent(7, Styles);
    }

    /// <summary>
    /// Leaves the GridLayoutItem open. The caller must add ChildContent at sequence 4 and then call
    /// CloseComponent. Row and Column are passed as int? rather than int.
    /// </summary>
    private static void OpenGridItem(RenderTreeBuilder builder, int row, int column, string cssClass)
    {
        builder.OpenComponent<GridLayoutItem>(0);
        builder.AddComponentParameter(1, "Row", (int?)row);
        builder.AddComponentParameter(2, "Column", (int?)column);
        builder.AddComponentParameter(3, "Class", cssClass);
    }

    private static void AddLabelItem(RenderTreeBuilder builder, int sequence, int row, string labelMarkup)
    {
        // The region restarts the sequence numbering at 0, so helpers can use the same inner
        // numbers without clashing with other rows.
        builder.OpenRegion(sequence);
        OpenGridItem(builder, row, 1, RowClass);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(0, "<div class=\"label\">" + labelMarkup + "</div>")));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// value is captured when the fragment is built. setValue is wrapped in an EventCallback whose
    /// receiver is this component, so the component re-renders after each edit. valueExpression
    /// identifies the bound property to the textbox.
    /// </summary>
    private void AddTextBoxItem(RenderTreeBuilder builder, int sequence, int row, string? value,
        Action<string?> setValue, Expression<Func<string?>> valueExpression, bool isPassword)
    {
        builder.OpenRegion(sequence);
        OpenGridItem(builder, row, 2, RowClass);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TelerikTextBox>(0);
            // Password boxes get the Password flag and no width, while other boxes get 100% width.
            // Separate sequences 1 and 2 keep the two branches distinct in the diff.
            if (isPassword)
            {
                content.AddComponentParameter(1, "Password", true);
            }
            else
            {
                content.AddComponentParameter(2, "Width", "100%");
            }
            content.AddComponentParameter(3, "Value", value);
            content.AddComponentParameter(4, "ValueChanged",
                EventCallback.Factory.Create<string>(this, newValue => setValue(newValue)));
            // Gives the textbox an expression for the bound property, the same form Blazor inputs
            // use to identify a field.
            content.AddComponentParameter(5, "ValueExpression", valueExpression);
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Fixed to the SSL setting; it adds an extra checkbox row class beside RowClass.
    /// </summary>
    private void AddCheckBoxItem(RenderTreeBuilder builder, int sequence, int row)
    {
        builder.OpenRegion(sequence);
        OpenGridItem(builder, row, 2, RowClass + " belteza-gridlayout-row-checkbox");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TelerikCheckBox<bool>>(0);
            // Value, ValueChanged and ValueExpression all go through BoundSmtpEnableSsl, so a
            // click forwards to SmtpEnableSslChanged.
            content.AddComponentParameter(1, "Value", BoundSmtpEnableSsl);
            content.AddComponentParameter(2, "ValueChanged",
                EventCallback.Factory.Create<bool>(this, newValue => BoundSmtpEnableSsl = newValue));
            content.AddComponentParameter(3, "ValueExpression", (Expression<Func<bool>>)(() => BoundSmtpEnableSsl));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds its GridLayoutItem directly instead of through OpenGridItem, because ColumnSpan 2
    /// takes sequence 1 and shifts the other parameters, so ChildContent lands at 5.
    /// </summary>
    private void AddTestButtonItem(RenderTreeBuilder builder, int sequence, int row)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridLayoutItem>(0);
        builder.AddComponentParameter(1, "ColumnSpan", (int?)2);
        builder.AddComponentParameter(2, "Row", (int?)row);
        builder.AddComponentParameter(3, "Column", (int?)1);
        builder.AddComponentParameter(4, "Class", RowClass);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TelerikButton>(0);
            // Disabled during a test, so repeated clicks cannot start another one.
            content.AddComponentParameter(1, "Enabled", !IsSmtpTesting);
            content.AddComponentParameter(2, "Icon", FontIcon.Envelope);
            // The parent's callback is re-wrapped with this component as receiver, so it also
            // re-renders after the handler runs.
            content.AddComponentParameter(3, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, OnTestSmtpConnection));
            content.AddComponentParameter(4, "Class", "testConnection-button");
            content.AddAttribute(5, "ChildContent", (RenderFragment)(buttonContent =>
            {
                buttonContent.OpenComponent<TelerikLoader>(0);
                // The loader and the caption switch on the same flag: while testing, the loader
                // shows with an empty caption; otherwise the loader is hidden and "Test Email"
                // shows.
                buttonContent.AddComponentParameter(1, "Visible", IsSmtpTesting);
                buttonContent.AddComponentParameter(2, "ThemeColor", "light");
                buttonContent.CloseComponent();
                buttonContent.AddContent(3, IsSmtpTesting ? "" : "Test Email");
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
