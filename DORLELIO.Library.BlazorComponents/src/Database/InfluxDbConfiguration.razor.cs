/*
 * Renders a two-column form for connection settings (an enabled flag, host, port, token,
 * organization and one or two bucket names) plus Create and Test Connection buttons, built
 * directly with RenderTreeBuilder calls. Each input is two-way bound through a private Bound*
 * property whose getter reads a parameter and whose setter raises the matching *Changed callback.
 * The parent therefore owns every value and must pass it back before the field shows it. The
 * buttons only raise callbacks. The parent does the work and drives the busy flags that disable
 * buttons and show spinners, while ShowEnabled and ShowBucket2 decide whether rows 1 and 7 appear.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Linq.Expressions;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.SvgIcons;

namespace DORLELIO.Library.BlazorComponents.Database
{
    public class InfluxDbConfiguration : ComponentBase
    {
        /// <summary>
        /// Blazor calls this on each render and rebuilds the whole tree from the current
        /// parameters, then diffs it against the previous tree using the integer sequence numbers.
        /// Those numbers belong to each call site, not to the runtime position, which is what lets
        /// the diff line up frames when the conditional blocks appear or vanish.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The outer div is the scroll container that the style block at the end gives
            // horizontal overflow and full height; the grid layout sits inside it.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "grid-layout-container");
            builder.OpenComponent<TelerikGridLayout>(2);
            builder.AddComponentParameter(3, "Class", "grid-layout");
            // Two empty column definitions give the label/editor split. Each item below sits in
            // Column 1 (label) or Column 2 (editor), except the test button, which spans both.
            builder.AddAttribute(4, "GridLayoutColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridLayoutColumn>(5);
                columns.CloseComponent();
                columns.AddMarkupContent(6, "\r\n            ");
                columns.OpenComponent<GridLayoutColumn>(7);
                columns.CloseComponent();
            }));
            // Eight rows, one per form line: 1 enabled, 2 host, 3 port, 4 token, 5 organization, 6
            // bucket, 7 second bucket, 8 test button. All eight are declared even when rows 1 or 7
            // are hidden, because items are placed by explicit Row numbers rather than by flow
            // order.
            builder.AddAttribute(8, "GridLayoutRows", (RenderFragment)(rows =>
            {
                rows.OpenComponent<GridLayoutRow>(9);
                rows.CloseComponent();
                rows.AddMarkupContent(10, "\r\n            ");
                rows.OpenComponent<GridLayoutRow>(11);
                rows.CloseComponent();
                rows.AddMarkupContent(12, "\r\n            ");
                rows.OpenComponent<GridLayoutRow>(13);
                rows.CloseComponent();
                rows.AddMarkupContent(14, "\r\n            ");
                rows.OpenComponent<GridLayoutRow>(15);
                rows.CloseComponent();
                rows.AddMarkupContent(16, "\r\n            ");
                rows.OpenComponent<GridLayoutRow>(17);
                rows.CloseComponent();
                rows.AddMarkupContent(18, "\r\n            ");
                rows.OpenComponent<GridLayoutRow>(19);
                rows.CloseComponent();
                rows.AddMarkupContent(20, "\r\n            ");
                rows.OpenComponent<GridLayoutRow>(21);
                rows.CloseComponent();
                rows.AddMarkupContent(22, "\r\n            ");
                rows.OpenComponent<GridLayoutRow>(23);
                rows.CloseComponent();
            }));
            // Items carry explicit Row and Column values, so a skipped conditional block leaves
            // its row empty instead of moving later items up. For example, with ShowEnabled false,
            // Host still lands on row 2.
            builder.AddAttribute(24, "GridLayoutItems", (RenderFragment)(items =>
            {
                // The Enabled label and checkbox own sequence numbers 25 to 40 whether or not they
                // render, and the Host item always starts at 41. Toggling ShowEnabled therefore
                // lets the diff match Host and the later items to their previous frames instead of
                // rebuilding them.
                if (ShowEnabled)
                {
                    items.OpenComponent<GridLayoutItem>(25);
                    // Row and Column are cast to int? to match the nullable type of the item's Row
                    // and Column parameters.
                    items.AddComponentParameter(26, "Row", (int?)1);
                    items.AddComponentParameter(27, "Column", (int?)1);
                    items.AddComponentParameter(28, "Class", "gridlayout-row belteza-gridlayout-row");
                    items.AddAttribute(29, "ChildContent", (RenderFragment)(item =>
                    {
                        item.AddMarkupContent(30, "<div class=\"label\"><span>Enabled:</span></div>");
                    }));
                    items.CloseComponent();
                    items.AddMarkupContent(31, "\r\n                ");
                    items.OpenComponent<GridLayoutItem>(32);
                    items.AddComponentParameter(33, "Row", (int?)1);
                    items.AddComponentParameter(34, "Column", (int?)2);
                    items.AddComponentParameter(35, "Class", "gridlayout-row belteza-gridlayout-row belteza-gridlayout-row-checkbox");
                    items.AddAttribute(36, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<TelerikCheckBox<bool>>(37);
                        // Value reads BoundEnabled, that is Enabled, and ValueChanged writes
                        // BoundEnabled, which forwards the click to EnabledChanged. Nothing is
                        // stored here, so the checkbox reflects the new state only after the
                        // parent passes it back as Enabled.
                        item.AddComponentParameter(38, "Value", BoundEnabled);
                        // Creating the callback with this as the receiver makes Blazor re-render
                        // this component after the handler runs, so the Value pushed back by the
                        // parent is picked up.
                        item.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => BoundEnabled = value));
                        // ValueExpression names the bound member, as the @bind-Value pattern
                        // supplies it; form validation uses it to identify the field.
                        item.AddComponentParameter(40, "ValueExpression", (Expression<Func<bool>>)(() => BoundEnabled));
                        item.CloseComponent();
                    }));
                    items.CloseComponent();
                }

                items.OpenComponent<GridLayoutItem>(41);
                items.AddComponentParameter(42, "Row", (int?)2);
                items.AddComponentParameter(43, "Column", (int?)1);
                items.AddComponentParameter(44, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddAttribute(45, "ChildContent", (RenderFragment)(item =>
                {
                    item.AddMarkupContent(46, "<div class=\"label\"><span>Host:</span></div>");
                }));
                items.CloseComponent();
                items.AddMarkupContent(47, "\r\n            ");
                items.OpenComponent<GridLayoutItem>(48);
                items.AddComponentParameter(49, "Row", (int?)2);
                items.AddComponentParameter(50, "Column", (int?)2);
                items.AddComponentParameter(51, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddAttribute(52, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<TelerikTextBox>(53);
                    item.AddComponentParameter(54, "Width", "100%");
                    item.AddComponentParameter(55, "Value", BoundHost);
                    item.AddComponentParameter(56, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => BoundHost = value));
                    item.AddComponentParameter(57, "ValueExpression", (Expression<Func<string>>)(() => BoundHost));
                    item.CloseComponent();
                }));
                items.CloseComponent();
                items.AddMarkupContent(58, "\r\n            ");

                items.OpenComponent<GridLayoutItem>(59);
                items.AddComponentParameter(60, "Row", (int?)3);
                items.AddComponentParameter(61, "Column", (int?)1);
                items.AddComponentParameter(62, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddAttribute(63, "ChildContent", (RenderFragment)(item =>
                {
                    item.AddMarkupContent(64, "<div class=\"label\">\r\n                    Port:\r\n                </div>");
                }));
                items.CloseComponent();
                items.AddMarkupContent(65, "\r\n            ");
                items.OpenComponent<GridLayoutItem>(66);
                items.AddComponentParameter(67, "Row", (int?)3);
                items.AddComponentParameter(68, "Column", (int?)2);
                items.AddComponentParameter(69, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddAttribute(70, "ChildContent", (RenderFragment)(item =>
                {
                    // The numeric box is typed int, so PortChanged receives a whole number and
                    // never text that still needs parsing.
                    item.OpenComponent<TelerikNumericTextBox<int>>(71);
                    item.AddComponentParameter(72, "Width", "100%");
                    item.AddComponentParameter(73, "Value", BoundPort);
                    item.AddComponentParameter(74, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => BoundPort = value));
                    item.AddComponentParameter(75, "ValueExpression", (Expression<Func<int>>)(() => BoundPort));
                    item.CloseComponent();
                }));
                items.CloseComponent();
                items.AddMarkupContent(76, "\r\n            ");

                items.OpenComponent<GridLayoutItem>(77);
                items.AddComponentParameter(78, "Row", (int?)4);
                items.AddComponentParameter(79, "Column", (int?)1);
                items.AddComponentParameter(80, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddAttribute(81, "ChildContent", (RenderFragment)(item =>
                {
                    item.AddMarkupContent(82, "<div class=\"label\"><span>Token:</span></div>");
                }));
                items.CloseComponent();
                items.AddMarkupContent(83, "\r\n            ");
                items.OpenComponent<GridLayoutItem>(84);
                items.AddComponentParameter(85, "Row", (int?)4);
                items.AddComponentParameter(86, "Column", (int?)2);
                items.AddComponentParameter(87, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddAttribute(88, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<TelerikTextBox>(89);
                    item.AddComponentParameter(90, "Width", "100%");
                    // Password only masks the characters on screen; the token still travels
                    // through Value and TokenChanged as a plain string.
                    item.AddComponentParameter(91, "Password", true);
                    item.AddComponentParameter(92, "Value", BoundToken);
                    item.AddComponentParameter(93, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => BoundToken = value));
                    item.AddComponentParameter(94, "ValueExpression", (Expression<Func<string>>)(() => BoundToken));
                    item.CloseComponent();
                }));
                items.CloseComponent();
                items.AddMarkupContent(95, "\r\n            ");

                items.OpenComponent<GridLayoutItem>(96);
                items.AddComponentParameter(97, "Row", (int?)5);
                items.AddComponentParameter(98, "Column", (int?)1);
                items.AddComponentParameter(99, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddAttribute(100, "ChildContent", (RenderFragment)(item =>
                {
                    item.AddMarkupContent(101, "<div class=\"label\">\r\n                    Organization:\r\n                </div>");
                }));
                items.CloseComponent();
                items.AddMarkupContent(102, "\r\n            ");
                items.OpenComponent<GridLayoutItem>(103);
                items.AddComponentParameter(104, "Row", (int?)5);
                items.AddComponentParameter(105, "Column", (int?)2);
                items.AddComponentParameter(106, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddAttribute(107, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<TelerikTextBox>(108);
                    item.AddComponentParameter(109, "Width", "100%");
                    item.AddComponentParameter(110, "Value", BoundOrganization);
                    item.AddComponentParameter(111, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => BoundOrganization = value));
                    item.AddComponentParameter(112, "ValueExpression", (Expression<Func<string>>)(() => BoundOrganization));
                    item.CloseComponent();
                }));
                items.CloseComponent();
                items.AddMarkupContent(113, "\r\n            ");

                items.OpenComponent<GridLayoutItem>(114);
                items.AddComponentParameter(115, "Row", (int?)6);
                items.AddComponentParameter(116, "Column", (int?)1);
                items.AddComponentParameter(117, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddAttribute(118, "ChildContent", (RenderFragment)(item =>
                {
                    item.AddMarkupContent(119, "<div class=\"label\">\r\n                    Bucket:\r\n                </div>");
                }));
                items.CloseComponent();
                items.AddMarkupContent(120, "\r\n            ");
                items.OpenComponent<GridLayoutItem>(121);
                items.AddComponentParameter(122, "Row", (int?)6);
                items.AddComponentParameter(123, "Column", (int?)2);
                items.AddComponentParameter(124, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddAttribute(125, "ChildContent", (RenderFragment)(item =>
                {
                    // A horizontal stack puts the bucket name and its Create button side by side.
                    // The style block fixes the button at 100px with a 5px left margin, so the
                    // button width stays constant while the text box stretches.
                    item.OpenComponent<TelerikStackLayout>(126);
                    item.AddComponentParameter(127, "Orientation", StackLayoutOrientation.Horizontal);
                    item.AddAttribute(128, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<TelerikTextBox>(129);
                        stack.AddComponentParameter(130, "Width", "100%");
                        stack.AddComponentParameter(131, "Value", BoundBucket);
                        stack.AddComponentParameter(132, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => BoundBucket = value));
                        stack.AddComponentParameter(133, "ValueExpression", (Expression<Func<string>>)(() => BoundBucket));
                        stack.CloseComponent();
                        stack.AddMarkupContent(134, "\r\n                    ");
                        stack.OpenComponent<TelerikButton>(135);
                        // The button is enabled only when creation is allowed and no creation is
                        // running. With allowed true and creating false it is enabled; with
                        // allowed true and creating true it is disabled, so no second click can be
                        // raised while the parent is still working.
                        stack.AddComponentParameter(136, "Enabled", !IsCreatingBucket && IsCreateBucketAllowed);
                        stack.AddComponentParameter(137, "Icon", (object)SvgIcon.Plus);
                        // The parent's OnCreateBucket is wrapped as the click handler and the
                        // mouse arguments are dropped. The bucket name is not sent with the click,
                        // so the parent uses the value it already received through BucketChanged.
                        stack.AddComponentParameter(138, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCreateBucket));
                        stack.AddComponentParameter(139, "Class", "createBucket-button");
                        stack.AddAttribute(140, "ChildContent", (RenderFragment)(button =>
                        {
                            // The spinner sits inside the button and shows only while
                            // IsCreatingBucket is true, ahead of the fixed Create label.
                            button.OpenComponent<TelerikLoader>(141);
                            button.AddComponentParameter(142, "Visible", IsCreatingBucket);
                            button.AddComponentParameter(143, "ThemeColor", "light");
                            button.CloseComponent();
                            button.AddMarkupContent(144, "\r\n                        Create\r\n                    ");
                        }));
                        stack.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                items.CloseComponent();

                // Rendered only when ShowBucket2 is true, which is false by default. It repeats
                // the first bucket row with its own value, busy flag and callback, and shares
                // IsCreateBucketAllowed with the first row.
                if (ShowBucket2)
                {
                    items.OpenComponent<GridLayoutItem>(145);
                    items.AddComponentParameter(146, "Row", (int?)7);
                    items.AddComponentParameter(147, "Column", (int?)1);
                    items.AddComponentParameter(148, "Class", "gridlayout-row belteza-gridlayout-row");
                    items.AddAttribute(149, "ChildContent", (RenderFragment)(item =>
                    {
                        item.AddMarkupContent(150, "<div class=\"label\">\r\n                        Bucket2:\r\n                    </div>");
                    }));
                    items.CloseComponent();
                    items.AddMarkupContent(151, "\r\n                ");
                    items.OpenComponent<GridLayoutItem>(152);
                    items.AddComponentParameter(153, "Row", (int?)7);
                    items.AddComponentParameter(154, "Column", (int?)2);
                    items.AddComponentParameter(155, "Class", "gridlayout-row belteza-gridlayout-row");
                    items.AddAttribute(156, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<TelerikStackLayout>(157);
                        item.AddComponentParameter(158, "Orientation", StackLayoutOrientation.Horizontal);
                        item.AddAttribute(159, "ChildContent", (RenderFragment)(stack =>
                        {
                            stack.OpenComponent<TelerikTextBox>(160);
                            stack.AddComponentParameter(161, "Width", "100%");
                            stack.AddComponentParameter(162, "Value", BoundBucket2);
                            stack.AddComponentParameter(163, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => BoundBucket2 = value));
                            stack.AddComponentParameter(164, "ValueExpression", (Expression<Func<string>>)(() => BoundBucket2));
                            stack.CloseComponent();
                            stack.AddMarkupContent(165, "\r\n                        ");
                            stack.OpenComponent<TelerikButton>(166);
                            // The busy state is per row: IsCreatingBucket2 disables only this
                            // button, and a running first-bucket creation does not disable it.
                            stack.AddComponentParameter(167, "Enabled", !IsCreatingBucket2 && IsCreateBucketAllowed);
                            stack.AddComponentParameter(168, "Icon", (object)SvgIcon.Plus);
                            stack.AddComponentParameter(169, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCreateBucket2));
                            stack.AddComponentParameter(170, "Class", "createBucket-button");
                            stack.AddAttribute(171, "ChildContent", (RenderFragment)(button =>
                            {
                                button.OpenComponent<TelerikLoader>(172);
                                // The spinner here follows IsCreatingBucket2 only, so each row
                                // shows its own progress.
                                button.AddComponentParameter(173, "Visible", IsCreatingBucket2);
                                button.AddComponentParameter(174, "ThemeColor", "light");
                                button.CloseComponent();
                                button.AddMarkupContent(175, "\r\n                            Create\r\n                        ");
                            }));
                            stack.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    items.CloseComponent();
                }

                // The test button is always rendered. ColumnSpan 2 across row 8, together with the
                // testConnection-button width rule, makes it fill the full row.
                items.OpenComponent<GridLayoutItem>(176);
                items.AddComponentParameter(177, "ColumnSpan", (int?)2);
                items.AddComponentParameter(178, "Row", (int?)8);
                items.AddComponentParameter(179, "Column", (int?)1);
                items.AddComponentParameter(180, "Class", "gridlayout-row belteza-gridlayout-row");
                items.AddAttribute(181, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<TelerikButton>(182);
                    // This is the same rule as the Create buttons: the button is enabled when
                    // IsTestConnectionAllowed is true and IsTesting is false.
                    item.AddComponentParameter(183, "Enabled", !IsTesting && IsTestConnectionAllowed);
                    item.AddComponentParameter(184, "Icon", (object)SvgIcon.QuestionCircle);
                    item.AddComponentParameter(185, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnTestConnection));
                    item.AddComponentParameter(186, "Class", "testConnection-button");
                    item.AddAttribute(187, "ChildContent", (RenderFragment)(button =>
                    {
                        button.OpenComponent<TelerikLoader>(188);
                        // The spinner shows while IsTesting is true; it and the text below are
                        // driven by the same flag, so they swap together.
                        button.AddComponentParameter(189, "Visible", IsTesting);
                        button.AddComponentParameter(190, "ThemeColor", "light");
                        button.CloseComponent();
                        button.AddMarkupContent(191, "\r\n                    ");
                        // While testing, the label is an empty string so only the spinner shows.
                        // Once the parent sets IsTesting back to false, the next render restores
                        // the text.
                        button.AddContent(192, IsTesting ? "" : "Test Connection");
                    }));
                    item.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            // This line break and the style block come after the closing div, so they are siblings
            // of the grid container rather than inside it.
            builder.AddMarkupContent(193, "\r\n\r\n\r\n");
            // The style element is emitted as raw markup on every render. Its class rules
            // therefore apply to the whole document while this component is shown, not only to
            // this component.
            builder.AddMarkupContent(194, "<style>\r\n    .grid-layout-container {\r\n        overflow-x: auto;\r\n        height: 100%;\r\n    }\r\n\r\n    .belteza-gridlayout-row {\r\n        margin: 5px;\r\n    }\r\n\r\n    .testConnection-button {\r\n        width: 100%;\r\n    }\r\n\r\n    .createBucket-button {\r\n        max-width: 100px;\r\n        min-width: 100px;\r\n        margin-left: 5px;\r\n    }\r\n\r\n    .label{\r\n        display: flex;\r\n        align-items: center; /* Align vertical */\r\n        height: 100%;\r\n    }\r\n</style>");
        }

        // Variabili per controllare lo stato dell'UI
        [Parameter]
        public bool IsTesting { get; set; }

        /// <summary>
        /// Set by the parent to allow bucket creation. It gates both Create buttons together with
        /// each row's own busy flag.
        /// </summary>
        [Parameter]
        public bool IsCreateBucketAllowed { get; set; }

        /// <summary>
        /// Gates the Test Connection button together with IsTesting, declared just above.
        /// </summary>
        [Parameter]
        public bool IsTestConnectionAllowed { get; set; }

        /// <summary>
        /// When false, the bool default, row 1 with the Enabled label and checkbox is not rendered
        /// at all.
        /// </summary>
        [Parameter]
        public bool ShowEnabled { get; set; }

        /// <summary>
        /// Row 7 with the second bucket stays hidden unless the parent sets this to true.
        /// </summary>
        [Parameter]
        public bool ShowBucket2 { get; set; } = false;

        /// <summary>
        /// A busy flag that only the parent changes: while it is true, the first Create button is
        /// disabled and its spinner shows.
        /// </summary>
        [Parameter]
        public bool IsCreatingBucket { get; set; }

        /// <summary>
        /// The second row's own busy flag, read only by the row 7 button and spinner.
        /// </summary>
        [Parameter]
        public bool IsCreatingBucket2 { get; set; }

        // Variabili per i dati
        [Parameter]
        public bool Enabled { get; set; }

        /// <summary>
        /// Paired with Enabled so that a parent can bind the value two-way; it is raised from the
        /// checkbox through BoundEnabled.
        /// </summary>
        [Parameter]
        public EventCallback<bool> EnabledChanged { get; set; }        
        /// <summary>
        /// Bridges the checkbox to the parameter pair: the getter reads Enabled, and the setter
        /// only forwards the new value to EnabledChanged, returning without waiting for the task.
        /// The same shape repeats for each bound value below.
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
        /// <summary>
        /// Host is shown straight from the parameter, and each edit goes to HostChanged; the text
        /// box shows a changed value once the parent writes it back into Host.
        /// </summary>
        private string BoundHost
        {
            get => Host;
            set => HostChanged.InvokeAsync(value);
        }



        [Parameter]
        public int Port { get; set; }

        [Parameter]
        public EventCallback<int> PortChanged { get; set; }
        /// <summary>
        /// Port is an int, so a parent that never sets it shows 0 in the numeric box.
        /// </summary>
        private int BoundPort
        {
            get => Port;
            set => PortChanged.InvokeAsync(value);
        }



        [Parameter]
        public string Organization { get; set; }

        [Parameter]
        public EventCallback<string> OrganizationChanged { get; set; }
        /// <summary>
        /// Organization follows the same read-the-parameter, raise-the-callback pattern as Host.
        /// </summary>
        private string BoundOrganization
        {
            get => Organization;
            set => OrganizationChanged.InvokeAsync(value);
        }



        [Parameter]
        public string Bucket { get; set; }

        [Parameter]
        public EventCallback<string> BucketChanged { get; set; }
        /// <summary>
        /// The first bucket row's text box reads and writes through here. This is also the value
        /// the parent has on hand when OnCreateBucket fires.
        /// </summary>
        private string BoundBucket
        {
            get => Bucket;
            set => BucketChanged.InvokeAsync(value);
        }



        [Parameter]
        public string Bucket2 { get; set; }

        [Parameter]
        public EventCallback<string> Bucket2Changed { get; set; }
        /// <summary>
        /// Backs the row 7 text box; it is read only when ShowBucket2 renders that row.
        /// </summary>
        private string BoundBucket2
        {
            get => Bucket2;
            set => Bucket2Changed.InvokeAsync(value);
        }



        [Parameter]
        public bool CreateBucket { get; set; } = false;

        [Parameter]
        public EventCallback<bool> CreateBucketChanged { get; set; }
        private bool BoundCreateBucket
        {
            get => CreateBucket;
            set => CreateBucketChanged.InvokeAsync(value);
        }



        [Parameter]
        public bool CreateBucket2 { get; set; } = false;

        [Parameter]
        public EventCallback<bool> CreateBucket2Changed { get; set; }
        private bool BoundCreateBucket2
        {
            get => CreateBucket2;
            set => CreateBucket2Changed.InvokeAsync(value);
        }



        [Parameter]
        public string Token { get; set; }

        [Parameter]
        public EventCallback<string> TokenChanged { get; set; }
        /// <summary>
        /// Token follows the same pattern; the masked text box hides it only on screen.
        /// </summary>
        private string BoundToken
        {
            get => Token;
            set => TokenChanged.InvokeAsync(value);
        }


        // Eventi per i pulsanti
        [Parameter]
        public EventCallback OnTestConnection { get; set; }

        /// <summary>
        /// Raised when the first Create button is clicked. The click arguments are dropped, so the
        /// handler receives no data.
        /// </summary>
        [Parameter]
        public EventCallback OnCreateBucket { get; set; }

        /// <summary>
        /// Raised by the row 7 Create button, which exists only when ShowBucket2 is true.
        /// </summary>
        [Parameter]
        public EventCallback OnCreateBucket2 { get; set; }

    }
}
