/*
 * Renders an OPC UA client connection form as a two-column Telerik grid. Each row has a label cell
 * and an editor cell, covering an optional Enabled checkbox, host, port, endpoint, user and
 * password, and a last row holds a full-width test-connection button. The component keeps no
 * values of its own: each editor reads a parameter through a Bound property whose setter only
 * raises the matching Changed callback, so the parent owns every value and must pass it back
 * before the form shows the change. Loading endpoints and testing the connection are handed to the
 * parent through OnLoadEndpoints and OnTestConnection. IsLoadingEndpoints, IsTesting and
 * TestButtonEnabled switch the loaders and the enabled state of the buttons.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.SvgIcons;


namespace DORLELIO.Library.BlazorComponents.OPCUA
{
    public class OpcClientConfiguration : ComponentBase
    {
        /// <summary>
        /// When false, the Enabled label and checkbox are not rendered at all rather than hidden,
        /// so row 1 of the grid stays empty.
        /// </summary>
        [Parameter] public bool ShowEnabled { get; set; }


        //Enabled
        [Parameter] public bool Enabled { get; set; }
        [Parameter] public EventCallback<bool> EnabledChanged { get; set; }

        /// <summary>
        /// Bridges the checkbox to the Enabled/EnabledChanged parameter pair. The setter does not
        /// store the value, so Enabled changes only after the parent handles EnabledChanged and
        /// renders again with a new parameter. The task returned by InvokeAsync is not awaited
        /// here. Host, Endpoint, Port, User and Password follow the same pattern below.
        /// </summary>
        bool BoundEnabled
        {
            get => Enabled;
            set => EnabledChanged.InvokeAsync(value);
        }

        /// <summary>
        /// While true, the test button is disabled and shows a loader in place of its text.
        /// </summary>
        [Parameter] public bool IsTesting { get; set; }

        /// <summary>
        /// The test button is enabled only when this is true and IsTesting is false.
        /// </summary>
        [Parameter] public bool TestButtonEnabled { get; set; }
        /// <summary>
        /// While true, the loader in the endpoint cell is visible and the reload button beside the
        /// combo box is disabled.
        /// </summary>
        [Parameter] public bool IsLoadingEndpoints { get; set; } = false;


        /// <summary>
        /// Strings offered by the endpoint combo box. The chosen string goes out through
        /// EndpointChanged and comes back in as Endpoint.
        /// </summary>
        [Parameter] public List<string> AvailableEndpoints { get; set; }

        //host
        [Parameter] public string Host { get; set; }
        [Parameter] public EventCallback<string> HostChanged { get; set; }

        string BoundHost
        {

            get => Host;

            set => HostChanged.InvokeAsync(value);
        }


        //Endpoint
        [Parameter] public string Endpoint { get; set; }

        [Parameter] public EventCallback<string> EndpointChanged { get; set; }


        string BoundEndpoint
        {
            get => Endpoint;
            set => EndpointChanged.InvokeAsync(value);
        }

        //Port
        [Parameter] public int Port { get; set; }

        [Parameter] public EventCallback<int> PortChanged { get; set; }


        int BoundPort
        {
            get => Port;
            set => PortChanged.InvokeAsync(value);
        }

        //User Name
        [Parameter] public string User { get; set; }

        [Parameter] public EventCallback<string> UserChanged { get; set; }
        string BoundUser
        {
            get => User;
            set => UserChanged.InvokeAsync(value);
        }

        //User Password
        [Parameter] public string Password { get; set; }

        [Parameter] public EventCallback<string> PasswordChanged { get; set; }

        string BoundPassword
        {
            get => Password;
            set => PasswordChanged.InvokeAsync(value);
        }

        /// <summary>
        /// Raised by the reload button next to the endpoint combo box. This component does not
        /// fetch endpoints itself; the parent is expected to fill AvailableEndpoints and toggle
        /// IsLoadingEndpoints.
        /// </summary>
        [Parameter] public EventCallback OnLoadEndpoints { get; set; }
        /// <summary>
        /// Raised by the full-width button in row 7.
        /// </summary>
        [Parameter] public EventCallback OnTestConnection { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Builds the markup directly with RenderTreeBuilder. Blazor's diffing matches frames
            // between renders by these integer sequence numbers, so each call keeps its fixed
            // literal. Any added call needs its own unused number that fits the increasing order.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "grid-layout-container");
            builder.OpenComponent<TelerikGridLayout>(2);
            builder.AddComponentParameter(3, "Class", "grid-layout");
            // Declares two plain columns: column 1 holds the labels and column 2 holds the
            // editors.
            builder.AddComponentParameter(4, "GridLayoutColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridLayoutColumn>(5);
                columns.CloseComponent();
                columns.OpenComponent<GridLayoutColumn>(7);
                columns.CloseComponent();
            }));
            builder.AddComponentParameter(8, "GridLayoutRows", (RenderFragment)(rows =>
            {
                // Declares eight rows, while the items below use rows 1 to 7. Reusing sequence 9
                // inside the loop is allowed because every pass emits an identical sibling.
                for (int i = 0; i < 8; i++)
                {
                    rows.OpenComponent<GridLayoutRow>(9);
                    rows.CloseComponent();
                }
            }));
            builder.AddComponentParameter(24, "GridLayoutItems", (RenderFragment)(items =>
            {
                if (ShowEnabled)
                {
                    items.OpenComponent<GridLayoutItem>(25);
                    items.AddComponentParameter(26, "Row", (int?)1);
                    items.AddComponentParameter(27, "Column", (int?)1);
                    items.AddComponentParameter(28, "Class", "gridlayout-row belteza-gridlayout-row");
                    items.AddComponentParameter(29, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddMarkupContent(30, "<div class=\"label\"><span>Enabled:</span></div>");
                    }));
                    items.CloseComponent();

                    items.OpenComponent<GridLayoutItem>(32);
                    items.AddComponentParameter(33, "Row", (int?)1);
                    items.AddComponentParameter(34, "Column", (int?)2);
                    items.AddComponentParameter(35, "Class", "gridlayout-row belteza-gridlayout-row belteza-gridlayout-row-checkbox");
                    items.AddComponentParameter(36, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<TelerikCheckBox<bool>>(37);
                        // Value, ValueChanged and ValueExpression together make the two-way
                        // binding. ValueChanged routes each edit through the BoundEnabled setter
                        // to EnabledChanged. ValueExpression lets the input identify its field for
                        // validation when it sits inside an EditForm. The editors below are wired
                        // the same way.
                        content.AddComponentParameter(38, "Value", BoundEnabled);
                        content.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => BoundEnabled = value));
                        content.AddComponentParameter(40, "ValueExpression", (Expression<Func<bool>>)(() => BoundEnabled));
                        content.CloseComponent();
                    }));
                    items.CloseComponent();
                }

                //Host
                items.OpenComponent<GridLayoutItem>(41);
                items.AddComponentParameter(42, "Row", (int?)2);
                items.AddComponentParameter(43, "Column", (int?)1);
                items.AddComponentParameter(44, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddComponentParameter(45, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(46, "<div class=\"label\"><span>Host</span></div>");
                }));
                items.CloseComponent();

                items.OpenComponent<GridLayoutItem>(48);
                items.AddComponentParameter(49, "Row", (int?)2);
                items.AddComponentParameter(50, "Column", (int?)2);
                items.AddComponentParameter(51, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddComponentParameter(52, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<TelerikTextBox>(53);
                    content.AddComponentParameter(54, "Width", "100%");
                    content.AddComponentParameter(55, "Value", BoundHost);
                    // Each value change the text box reports goes through BoundHost to
                    // HostChanged. Host itself stays unchanged until the parent passes the new
                    // value back.
                    content.AddComponentParameter(56, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BoundHost = value));
                    content.AddComponentParameter(57, "ValueExpression", (Expression<Func<string>>)(() => BoundHost));
                    content.CloseComponent();
                }));
                items.CloseComponent();

                //Port
                items.OpenComponent<GridLayoutItem>(59);
                items.AddComponentParameter(60, "Row", (int?)3);
                items.AddComponentParameter(61, "Column", (int?)1);
                items.AddComponentParameter(62, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddComponentParameter(63, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(64, "<div class=\"label\">\r\n                    Port:\r\n                </div>");
                }));
                items.CloseComponent();

                items.OpenComponent<GridLayoutItem>(66);
                items.AddComponentParameter(67, "Row", (int?)3);
                items.AddComponentParameter(68, "Column", (int?)2);
                items.AddComponentParameter(69, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddComponentParameter(70, "ChildContent", (RenderFragment)(content =>
                {
                    // The editor is typed as int, so PortChanged receives a parsed whole number
                    // rather than text.
                    content.OpenComponent<TelerikNumericTextBox<int>>(71);
                    content.AddComponentParameter(72, "Width", "100%");
                    content.AddComponentParameter(73, "Value", BoundPort);
                    content.AddComponentParameter(74, "ValueChanged", EventCallback.Factory.Create<int>(this, value => BoundPort = value));
                    content.AddComponentParameter(75, "ValueExpression", (Expression<Func<int>>)(() => BoundPort));
                    content.CloseComponent();
                }));
                items.CloseComponent();

                //Endpoint
                items.OpenComponent<GridLayoutItem>(77);
                items.AddComponentParameter(78, "Row", (int?)4);
                items.AddComponentParameter(79, "Column", (int?)1);
                items.AddComponentParameter(80, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddComponentParameter(81, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(82, "<div class=\"label\">\r\n                    Endpoint:\r\n                </div>");
                }));
                items.CloseComponent();

                items.OpenComponent<GridLayoutItem>(84);
                items.AddComponentParameter(85, "Row", (int?)4);
                items.AddComponentParameter(86, "Column", (int?)2);
                items.AddComponentParameter(87, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddComponentParameter(88, "ChildContent", (RenderFragment)(content =>
                {
                    // Groups the loader container and the combo-box table inside one element of
                    // the endpoint cell.
                    content.OpenElement(89, "div");

                    content.OpenComponent<TelerikLoaderContainer>(90);
                    // Visible only while the parent reports IsLoadingEndpoints as true.
                    content.AddComponentParameter(91, "Visible", IsLoadingEndpoints);
                    content.AddComponentParameter(92, "Text", "Loading Endpoints...");
                    content.CloseComponent();

                    // A one-row table places the combo box and the reload button side by side. The
                    // button cell is limited to 10% of the width.
                    content.OpenElement(94, "table");
                    content.AddAttribute(95, "style", "width: 100%");
                    content.OpenElement(96, "tr");

                    content.OpenElement(97, "td");
                    content.OpenComponent<TelerikComboBox<string, string>>(98);
                    // Data and Value are both strings, so each endpoint string serves as both the
                    // shown text and the value sent to EndpointChanged.
                    content.AddComponentParameter(99, "Data", AvailableEndpoints);
                    content.AddComponentParameter(100, "Width", "100%");
                    content.AddComponentParameter(101, "Value", BoundEndpoint);
                    content.AddComponentParameter(102, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BoundEndpoint = value));
                    content.AddComponentParameter(103, "ValueExpression", (Expression<Func<string>>)(() => BoundEndpoint));
                    content.CloseComponent();
                    content.CloseElement();

                    content.OpenElement(105, "td");
                    content.AddAttribute(106, "style", "align-content:end; align-items:end; width:10%;");
                    content.OpenComponent<TelerikButton>(107);
                    // Disabled while loading, so a second load request cannot be started until the
                    // parent clears IsLoadingEndpoints.
                    content.AddComponentParameter(108, "Enabled", !IsLoadingEndpoints);
                    content.AddComponentParameter(109, "Icon", (object)SvgIcon.Redo);
                    // Wraps the parent's untyped callback so the button's click invokes
                    // OnLoadEndpoints. The mouse event arguments are not passed on.
                    content.AddComponentParameter(110, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnLoadEndpoints));
                    content.AddComponentParameter(111, "Class", "endpointsButton");
                    content.CloseComponent();
                    content.CloseElement();

                    // Closes, in order, the tr, the table and the div opened above. The closes
                    // must mirror the opens.
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                }));
                items.CloseComponent();

                //User Name
                items.OpenComponent<GridLayoutItem>(113);
                items.AddComponentParameter(114, "Row", (int?)5);
                items.AddComponentParameter(115, "Column", (int?)1);
                items.AddComponentParameter(116, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddComponentParameter(117, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(118, "<div class=\"label\">\r\n                    User:\r\n                </div>");
                }));
                items.CloseComponent();

                items.OpenComponent<GridLayoutItem>(120);
                items.AddComponentParameter(121, "Row", (int?)5);
                items.AddComponentParameter(122, "Column", (int?)2);
                items.AddComponentParameter(123, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddComponentParameter(124, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<TelerikTextBox>(125);
                    content.AddComponentParameter(126, "Width", "100%");
                    content.AddComponentParameter(127, "Class", "textbox");
                    content.AddComponentParameter(128, "Value", BoundUser);
                    content.AddComponentParameter(129, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BoundUser = value));
                    content.AddComponentParameter(130, "ValueExpression", (Expression<Func<string>>)(() => BoundUser));
                    content.CloseComponent();
                }));
                items.CloseComponent();

                //User Password
                items.OpenComponent<GridLayoutItem>(132);
                items.AddComponentParameter(133, "Row", (int?)6);
                items.AddComponentParameter(134, "Column", (int?)1);
                items.AddComponentParameter(135, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddComponentParameter(136, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(137, "<div class=\"label\">\r\n                    Password:\r\n                </div>");
                }));
                items.CloseComponent();

                items.OpenComponent<GridLayoutItem>(139);
                items.AddComponentParameter(140, "Row", (int?)6);
                items.AddComponentParameter(141, "Column", (int?)2);
                items.AddComponentParameter(142, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddComponentParameter(143, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<TelerikTextBox>(144);
                    // Masks the typed characters on screen. The value sent to PasswordChanged is
                    // the plain text the user typed.
                    content.AddComponentParameter(145, "Password", true);
                    content.AddComponentParameter(146, "Width", "100%");
                    content.AddComponentParameter(147, "Class", "textbox");
                    content.AddComponentParameter(148, "Value", BoundPassword);
                    content.AddComponentParameter(149, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BoundPassword = value));
                    content.AddComponentParameter(150, "ValueExpression", (Expression<Func<string>>)(() => BoundPassword));
                    content.CloseComponent();
                }));
                items.CloseComponent();

                //Test connection
                items.OpenComponent<GridLayoutItem>(152);
                // Spans both columns, so the test button fills the whole width of row 7.
                items.AddComponentParameter(153, "ColumnSpan", (int?)2);
                items.AddComponentParameter(154, "Row", (int?)7);
                items.AddComponentParameter(155, "Column", (int?)1);
                items.AddComponentParameter(156, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddComponentParameter(157, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<TelerikButton>(158);
                    // For example, TestButtonEnabled true with IsTesting false gives an enabled
                    // button. Once the parent sets IsTesting to true, the button is disabled
                    // whatever TestButtonEnabled holds.
                    content.AddComponentParameter(159, "Enabled", !IsTesting && TestButtonEnabled);
                    content.AddComponentParameter(160, "Icon", (object)SvgIcon.QuestionCircle);
                    content.AddComponentParameter(161, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnTestConnection));
                    content.AddComponentParameter(162, "Class", "testConnection-button");
                    content.AddComponentParameter(163, "ChildContent", (RenderFragment)(buttonContent =>
                    {
                        buttonContent.OpenComponent<TelerikLoader>(164);
                        buttonContent.AddComponentParameter(165, "Visible", IsTesting);
                        buttonContent.AddComponentParameter(166, "ThemeColor", "light");
                        buttonContent.CloseComponent();
                        // While testing, the text is empty so only the loader shows. Otherwise the
                        // loader is hidden and the label reads Test Connection.
                        buttonContent.AddContent(168, IsTesting ? "" : "Test Connection");
                    }));
                    content.CloseComponent();
                }));
                items.CloseComponent();
            }));
            // Closes the TelerikGridLayout first and then the container div, mirroring the order
            // in which they were opened.
            builder.CloseComponent();
            builder.CloseElement();

            // The style block is emitted after the grid as page-level CSS. Its class rules
            // therefore apply to any element on the page with these class names, not only to this
            // component.
            builder.AddMarkupContent(170, "<style>    \r\n    .testConnection-button {\r\n        width: 100%;\r\n    }\r\n\r\n    .label{\r\n        display: flex;\r\n        align-items: center; /* Align vertical */\r\n        height: 100%;\r\n    }\r\n\r\n    .endpointsButton{        \r\n        margin-left: 10px;\r\n    }\r\n\r\n    .belteza-gridlayout-row {\r\n        margin: 5px;\r\n    }\r\n</style>");
        }
    }
}
