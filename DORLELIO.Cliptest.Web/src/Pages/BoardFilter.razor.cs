/*
 * Shows board usage records at /boardFilter in a sortable, resizable, filterable grid.
 * OnInitializedAsync loads the records once from the processor into BoardsList, which the grid
 * uses as its Data. BuildRenderTree lays out a one-column grid layout whose single item renders
 * BuildGrid. BuildGrid adds its columns through AddColumn, which decides per column whether the
 * filter menu shows a checkbox list.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Win32;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Service.Runtime;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Grid;
using System.IO.Ports;

namespace DORLELIO.Cliptest.Web.Pages {
    [Route("/boardFilter")]
    public class BoardFilter : ComponentBase
    {
        [CascadingParameter(Name = "MainLayout")] public Shared.MainLayout MainLayout { get; set; }

        public ExtendedObservableCollection<BoardUsageInfo> BoardsList { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<h3>DORLELIO.Cliptest Board Filter</h3>");
            __builder.OpenComponent<TelerikGridLayout>(1);
            __builder.AddComponentParameter(2, "Class", "grid-layout");
            // Each RenderFragment lambda has its own sequence space. The numbers only need to stay
            // constant per call site so the renderer can match frames between renders.
            __builder.AddAttribute(3, "GridLayoutColumns", new RenderFragment(columns =>
            {
                columns.OpenComponent<GridLayoutColumn>(4);
                columns.AddComponentParameter(5, "Width", "100%");
                columns.CloseComponent();
            }));
            // Two rows are declared, and the grid item is placed in the first one.
            __builder.AddAttribute(6, "GridLayoutRows", new RenderFragment(rows =>
            {
                rows.OpenComponent<GridLayoutRow>(7);
                rows.CloseComponent();
                rows.OpenComponent<GridLayoutRow>(8);
                rows.CloseComponent();
            }));
            __builder.AddAttribute(9, "GridLayoutItems", new RenderFragment(items =>
            {
                items.OpenComponent<GridLayoutItem>(10);
                items.AddComponentParameter(11, "Row", 1);
                items.AddComponentParameter(12, "Column", 1);
                items.AddComponentParameter(13, "ColumnSpan", 3);
                items.AddAttribute(14, "ChildContent", new RenderFragment(BuildGrid));
                items.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        private void BuildGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<BoardUsageInfo>>(0);
            builder.AddComponentParameter(1, "Data", BoardsList);
            builder.AddComponentParameter(2, "Height", "85vh");
            builder.AddComponentParameter(3, "Sortable", true);
            builder.AddComponentParameter(4, "Resizable", true);
            builder.AddComponentParameter(5, "Reorderable", true);
            // Paging is off, so all records load into one scrolling grid limited to 85% of the
            // viewport height.
            builder.AddComponentParameter(6, "Pageable", false);
            builder.AddComponentParameter(7, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(8, "GridColumns", new RenderFragment(columns =>
            {
                AddColumn(columns, 9, "Name", "Name", true);
                AddColumn(columns, 10, "UsageCount", "Usage Count", true);
                // Last Usage keeps the grid's default filter menu, because the checkbox list is
                // turned on only for Name and UsageCount.
                AddColumn(columns, 11, "LastUsage", "Last Usage", false);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each column sits in a region opened at the caller's sequence number. That lets the fixed
        /// inner sequences 0 to 3 repeat for every column without colliding in the diff.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, int sequence, string field, string title, bool checkBoxListFilter)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "Title", title);
            // When the flag is false, FilterMenuType is not passed at all, leaving the column on
            // the grid's default filter menu type.
            if (checkBoxListFilter)
            {
                builder.AddComponentParameter(3, "FilterMenuType", FilterMenuType.CheckBoxList);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {
            // The method contains no await, so it completes synchronously and the list is filled
            // before the first render; the grid never sees a null Data. The list is a snapshot,
            // and later changes in the processor show only after the page initializes again.
            BoardsList = new ExtendedObservableCollection<BoardUsageInfo>(StaticProcessor.GetInstance().GetBoardUsageInfo());
        }
    }
}
