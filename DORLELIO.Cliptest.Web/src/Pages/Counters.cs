/*
 * Blazor page at /counters that builds its render tree in code: a Telerik grid layout holding one
 * item, which contains a sortable, resizable, filterable grid of counters. The counters are read
 * once from the runtime processor when the page initializes. Each row has a command column with a
 * Reset button inside an authorization view, and the button is enabled only for users in the admin
 * role. Clicking it resets that row's counter through the same processor and reports the result
 * through the cascaded main layout.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Web.Shared;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.SvgIcons;
using DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;
using System.Security.Claims;
using DORLELIO.Cliptest.Service.Runtime;
using System.Threading.Tasks;

namespace DORLELIO.Cliptest.Web.Pages
{
    [Route("/counters")]
    public class Counters : ComponentBase
    {
        /// <summary>
        /// Each Field is passed to a grid column as its Field and each Title as its header, so
        /// array order is display order.
        /// </summary>
        private static readonly (string Field, string Title)[] CounterColumns =
        {
            ("ClientId", "Client Id"),
            ("OperatorName", "Operator"),
            ("Tests", "# Tests"),
            ("ClipTests", "# ClipTests"),
            ("EmptyTests", "# EmptyTests"),
            ("TestsIO", "# TestsIO"),
            ("TestsNIO", "# TestsNIO"),
            ("ClipTestsIO", "# ClipTestsIO"),
            ("EmptyTestsIO", "# EmptyTestsIO"),
            ("ClipTestsNIO", "# ClipTestsNIO"),
            ("EmptyTestsNIO", "# EmptyTestsNIO"),
            ("Timestamp", "Timestamp"),
        };

        /// <summary>
        /// Supplied by an ancestor that cascades a value named "MainLayout"; it may be null, which
        /// is why the handler uses null-conditional calls.
        /// </summary>
        [CascadingParameter(Name = "MainLayout")]
        public MainLayout MainLayout { get; set; }
        /// <summary>
        /// Filled in OnInitializedAsync and handed to the grid as its Data; nothing here reloads it
        /// after a reset.
        /// </summary>
        public ExtendedObservableCollection<Counter> CountersList { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The integers passed to the builder are sequence numbers Blazor uses to diff renders,
            // so each call site must keep a fixed number.
            builder.AddMarkupContent(0, "<h3>DORLELIO.Cliptest Counters</h3>\r\n\r\n");
            builder.OpenComponent<TelerikGridLayout>(1);
            builder.AddComponentParameter(2, "Class", "grid-layout");
            builder.AddAttribute(3, "GridLayoutColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridLayoutColumn>(4);
                columns.AddComponentParameter(5, "Width", "100%");
                columns.CloseComponent();
            }));
            // Two rows are declared, while the single item below is placed in row 1.
            builder.AddAttribute(6, "GridLayoutRows", (RenderFragment)(rows =>
            {
                rows.OpenComponent<GridLayoutRow>(7);
                rows.CloseComponent();
                rows.OpenComponent<GridLayoutRow>(8);
                rows.CloseComponent();
            }));
            builder.AddAttribute(9, "GridLayoutItems", (RenderFragment)(items =>
            {
                items.OpenComponent<GridLayoutItem>(10);
                items.AddComponentParameter(11, "Row", (int?)1);
                items.AddComponentParameter(12, "Column", (int?)1);
                items.AddComponentParameter(13, "ColumnSpan", (int?)3);
                // The method group converts to a RenderFragment, so the grid is rendered as this
                // item's content.
                items.AddAttribute(14, "ChildContent", (RenderFragment)BuildCountersGrid);
                items.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildCountersGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<Counter>>(0);
            builder.AddComponentParameter(1, "Data", CountersList);
            builder.AddComponentParameter(2, "Height", "85vh");
            builder.AddComponentParameter(3, "Sortable", true);
            builder.AddComponentParameter(4, "Resizable", true);
            builder.AddComponentParameter(5, "Reorderable", true);
            builder.AddComponentParameter(6, "Pageable", false);
            builder.AddComponentParameter(7, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(8, "GridColumns", (RenderFragment)BuildCounterColumns);
            builder.CloseComponent();
        }

        private void BuildCounterColumns(RenderTreeBuilder builder)
        {
            // Every column reuses sequence numbers 0–3 on each pass; Blazor matches frames from a
            // loop by position, and the command column after the loop continues at 4.
            foreach (var column in CounterColumns)
            {
                builder.OpenComponent<GridColumn>(0);
                builder.AddComponentParameter(1, "Field", column.Field);
                builder.AddComponentParameter(2, "Title", column.Title);
                builder.AddComponentParameter(3, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
                builder.CloseComponent();
            }
            builder.OpenComponent<GridCommandColumn>(4);
            // The row context passed by the grid is ignored here; the handler reads the row from
            // GridCommandEventArgs.Item instead.
            builder.AddAttribute(5, "ChildContent", (RenderFragment<object>)(gridContext => BuildResetButton));
            builder.CloseComponent();
        }

        private void BuildResetButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            // Both branches render the same button, so every row shows Reset. An authenticated
            // user who is not in the admin role sees it disabled.
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => button =>
                BuildResetCommandButton(button, context.User.IsInRole(IdentityInitializer.AdminRoleName))));
            builder.AddAttribute(2, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => button =>
                BuildResetCommandButton(button, false)));
            builder.CloseComponent();
        }

        private void BuildResetCommandButton(RenderTreeBuilder builder, bool enabled)
        {
            builder.OpenComponent<GridCommandButton>(0);
            builder.AddComponentParameter(1, "Enabled", enabled);
            builder.AddComponentParameter(2, "Icon", "arrow-rotate-cw");
            builder.AddComponentParameter(3, "ShowInEdit", false);
            // Creating the callback with this component as receiver lets Blazor re-render the page
            // after the handler finishes.
            builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, ResetCounterCommandHandler));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Reset")));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Copies the processor's current counters into an observable collection; nothing is
            // awaited, so this runs before the first render.
            CountersList = new ExtendedObservableCollection<Counter>(DORLELIO.Cliptest.Service.Runtime.StaticProcessor.GetInstance().GetCounters());
        }

        private async Task ResetCounterCommandHandler(GridCommandEventArgs args)
        {
            // The reset and its notifications run inside a task started with
            // Task.Factory.StartNew, and the handler awaits that task before returning.
            await Task.Factory.StartNew(() =>
            {
                // If the clicked row's item is not a Counter, the cast gives null, an error is
                // shown and nothing is reset.
                Counter counter = args.Item as Counter;
                if (counter == null)
                {
                    MainLayout?.ShowError("Counter not found");
                    return;
                }
                StaticProcessor.GetInstance().ResetCounter(counter);
                // The message uses the counter's ClientId; a counter with ClientId 7 gives
                // "Counter 7 reset".
                MainLayout?.ShowInfo($"Counter {counter.ClientId} reset");
            });
        }
    }
}
