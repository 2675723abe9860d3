using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace DORLELIO.Library.BlazorComponents.Logging
{
    /// <summary>
    /// Class <c>LogConfig</c> is the config section for the log view settings.
    /// It provides comboboxes and options for changing the log path, the minimum log level,
    /// the maximum log items count which are shown on the webpage, the UI refresh interval and disabling live refresh.
    /// </summary>
    public class LogConfig : ComponentBase
    {
        /// <summary>
        /// The belteza-gridlayout-row class is styled by the block in Style. Renaming it on one side
        /// only drops the 5px margin.
        /// </summary>
        private const string ItemClass = "gridlayout-row belteza-gridlayout-row";

        /// <summary>
        /// The .label rule centers the text from Label vertically within its grid cell.
        /// </summary>
        private const string Style =
            "<style>\r\n        .belteza-gridlayout-row {\r\n            margin: 5px;\r\n        }\r\n\r\n        .label {\r\n            display: flex;\r\n            align-items: center; /* Align vertical */\r\n            height: 100%;\r\n        }\r\n    </style>";

        /// <summary>
        /// Contains all available log levels as <c>List&lt;object&gt;</c> format as DropDown lists can't handle string lists as item sources.
        /// </summary>
        [Parameter]
        public List<object> AvailableLoglevels { get; set; }

        /// <summary>
        /// Contains the variable for currently chosen minimum log level.
        /// </summary>
        [Parameter]
        public object MinLogLevel { get; set; }

        /// <summary>
        /// Contains the variable for where log entries should be searched.
        /// </summary>
        [Parameter]
        public string LogPath { get; set; }

        /// <summary>
        /// Uses the WebLog feature, where log entries will be shown in a grid on the webpage instead of using the command line window.
        /// </summary>
        [Parameter]
        public bool UseWebLog { get; set; }

        /// <summary>
        /// Contains the variable for how many log items (log entries) should be shown on the table at maximum.
        /// </summary>
        [Parameter]
        public int MaxItemsCount { get; set; }

        /// <summary>
        /// Contains the variable for how many seconds the UI should wait until it gets a refresh if you disabled live refresh of log items.
        /// </summary>
        [Parameter]
        public int UiRefreshSeconds { get; set; }

        /// <summary>
        /// Determines whether live refresh of log items is disabled.
        /// </summary>
        [Parameter]
        public bool DisableLiveRefresh { get; set; }

        /// <summary>
        /// Used for binding <c>MinLogLevel</c>.
        /// </summary>
        [Parameter]
        public EventCallback<object> MinLogLevelChanged { get; set; }

        /// <summary>
        /// Helper about the actual bound <c>MinLogLevel</c> instance.
        /// </summary>
        private object BoundMinLogLevel
        {
            get => MinLogLevel;
            // The setter never stores the value; it only raises the callback so the parent can
            // update its own field. The control shows the new value only after the parent passes
            // it back in as MinLogLevel, and the returned task is not awaited. If the parent binds
            // no callback, an edit is not kept.
            set => this.MinLogLevelChanged.InvokeAsync(value);
        }

        /// <summary>
        /// Used for binding <c>LogPath</c>.
        /// </summary>
        [Parameter]
        public EventCallback<string> LogPathChanged { get; set; }

        /// <summary>
        /// Helper about the actual bound <c>LogPath</c> instance.
        /// </summary>
        private string BoundLogPath
        {
            get => LogPath;
            // Same pattern as BoundMinLogLevel: the edit reaches the view only once the parent
            // passes LogPath back.
            set => this.LogPathChanged.InvokeAsync(value);
        }

        /// <summary>
        /// Used for binding <c>MaxItemsCount</c>.
        /// </summary>
        [Parameter]
        public EventCallback<int> MaxItemsCountChanged { get; set; }

        /// <summary>
        /// Helper about the actual bound <c>MaxItemsCount</c> instance.
        /// </summary>
        private int BoundMaxItemsCount
        {
            get => MaxItemsCount;
            // Same pattern: the displayed count changes only after the parent passes MaxItemsCount
            // back.
            set => this.MaxItemsCountChanged.InvokeAsync(value);
        }

        /// <summary>
        /// Used for binding <c>UiRefreshSeconds</c>.
        /// </summary>
        [Parameter]
        public EventCallback<int> UiRefreshSecondsChanged { get; set; }

        /// <summary>
        /// Helper about the actual bound <c>UiRefreshSeconds</c> instance.
        /// </summary>
        private int BoundUiRefreshSeconds
        {
            get => UiRefreshSeconds;
            // Same pattern: the displayed seconds change only after the parent passes
            // UiRefreshSeconds back.
            set => this.UiRefreshSecondsChanged.InvokeAsync(value);
        }

        /// <summary>
        /// Used for binding <c>DisableLiveRefresh</c>.
        /// </summary>
        [Parameter]
        public EventCallback<bool> DisableLiveRefreshChanged { get; set; }

        /// <summary>
        /// Helper about the actual bound <c>DisableLiveRefresh</c> instance.
        /// </summary>
        private bool BoundDisableLiveRefresh
        {
            get => DisableLiveRefresh;
            // Same pattern: the checkbox state changes only after the parent passes
            // DisableLiveRefresh back.
            set => this.DisableLiveRefreshChanged.InvokeAsync(value);
        }

        /// <summary>
        /// Determines whether only the path and minimum log level fields should be shown.
        /// </summary>
        [Parameter]
        public bool ShowPathAndLevelOnly { get; set; } = false;

        /// <summary>
        /// Renders the grid layout with labels and input fields.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGridLayout>(0);
            builder.AddComponentParameter(1, "Class", "grid-layout");
            builder.AddComponentParameter(2, "GridLayoutColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridLayoutColumn>(0);
                // Column 1 holds the labels and column 2 holds the inputs.
                columns.AddComponentParameter(1, "Width", "34%");
                columns.CloseComponent();
                columns.OpenComponent<GridLayoutColumn>(2);
                columns.AddComponentParameter(3, "Width", "66%");
                columns.CloseComponent();
            }));
            builder.AddComponentParameter(3, "GridLayoutRows", (RenderFragment)(rows =>
            {
                // Five rows are always declared, matching the row numbers 1 to 5 used below, even
                // when only rows 1 and 2 get items.
                for (int i = 0; i < 5; i++)
                {
                    rows.OpenComponent<GridLayoutRow>(0);
                    rows.CloseComponent();
                }
            }));
            builder.AddComponentParameter(4, "GridLayoutItems", (RenderFragment)(items =>
            {
                // Rows and columns here count from 1. Labels go in column 1 and inputs in column
                // 2.
                AddGridItem(items, 0, 1, 1, Label("LogPath:"));
                AddGridItem(items, 1, 1, 2, content =>
                {
                    content.OpenComponent<TelerikTextBox>(0);
                    content.AddComponentParameter(1, "Width", "100%");
                    content.AddComponentParameter(2, "Value", BoundLogPath);
                    content.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BoundLogPath = value));
                    // Value, ValueChanged and ValueExpression together are what @bind-Value would
                    // pass to the control. They are always given as a set.
                    content.AddComponentParameter(4, "ValueExpression", (Expression<System.Func<string>>)(() => BoundLogPath));
                    content.CloseComponent();
                });
                AddGridItem(items, 2, 2, 1, Label("LogLevel:"));
                AddGridItem(items, 3, 2, 2, content =>
                {
                    // Both type arguments are object to match the List<object> in
                    // AvailableLoglevels and the object-typed MinLogLevel.
                    content.OpenComponent<TelerikComboBox<object, object>>(0);
                    content.AddComponentParameter(1, "Data", AvailableLoglevels);
                    content.AddComponentParameter(2, "Width", "100%");
                    content.AddComponentParameter(3, "Value", BoundMinLogLevel);
                    content.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<object>(this, value => BoundMinLogLevel = value));
                    content.AddComponentParameter(5, "ValueExpression", (Expression<System.Func<object>>)(() => BoundMinLogLevel));
                    content.CloseComponent();
                });

                // The hidden items keep their fixed sequence numbers 4 to 9 whether or not they
                // render. That lets the diff match the path and level items when
                // ShowPathAndLevelOnly changes.
                if (!ShowPathAndLevelOnly)
                {
                    AddGridItem(items, 4, 3, 1, Label("Max Log Entries:"));
                    AddGridItem(items, 5, 3, 2, content =>
                    {
                        content.OpenComponent<TelerikNumericTextBox<int>>(0);
                        content.AddComponentParameter(1, "Width", "100%");
                        content.AddComponentParameter(2, "Value", BoundMaxItemsCount);
                        content.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<int>(this, value => BoundMaxItemsCount = value));
                        content.AddComponentParameter(4, "ValueExpression", (Expression<System.Func<int>>)(() => BoundMaxItemsCount));
                        content.CloseComponent();
                    });
                    AddGridItem(items, 6, 4, 1, Label("UI Delay [s]:"));
                    AddGridItem(items, 7, 4, 2, content =>
                    {
                        content.OpenComponent<TelerikNumericTextBox<int>>(0);
                        content.AddComponentParameter(1, "Width", "100%");
                        content.AddComponentParameter(2, "Value", BoundUiRefreshSeconds);
                        content.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<int>(this, value => BoundUiRefreshSeconds = value));
                        content.AddComponentParameter(4, "ValueExpression", (Expression<System.Func<int>>)(() => BoundUiRefreshSeconds));
                        content.CloseComponent();
                    });
                    AddGridItem(items, 8, 5, 1, Label("Disable Live UI:"));
                    AddGridItem(items, 9, 5, 2, content =>
                    {
                        content.OpenComponent<TelerikCheckBox<bool>>(0);
                        content.AddComponentParameter(1, "Value", BoundDisableLiveRefresh);
                        content.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => BoundDisableLiveRefresh = value));
                        content.AddComponentParameter(3, "ValueExpression", (Expression<System.Func<bool>>)(() => BoundDisableLiveRefresh));
                        content.CloseComponent();
                    });
                }
            }));
            builder.CloseComponent();
            // The style block is emitted after the grid as a sibling, so the grid's own sequence
            // numbers 0 to 4 stay separate from it.
            builder.AddMarkupContent(5, Style);
        }

        /// <summary>
        /// Adds a grid layout item at the given row and column with the given content.
        /// </summary>
        private static void AddGridItem(RenderTreeBuilder builder, int sequence, int row, int column, RenderFragment content)
        {
            // The region gives the content its own sequence numbering, so every item can reuse 0
            // to 4 inside it. The outer sequence still has to be unique and fixed per item.
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridLayoutItem>(0);
            // Row and Column are passed as nullable ints.
            builder.AddComponentParameter(1, "Row", (int?)row);
            builder.AddComponentParameter(2, "Column", (int?)column);
            builder.AddComponentParameter(3, "Class", ItemClass);
            builder.AddComponentParameter(4, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Creates a label fragment with the given text.
        /// </summary>
        private static RenderFragment Label(string text) =>
            builder => builder.AddMarkupContent(0, $"<div class=\"label\">\r\n                {text}\r\n            </div>");
    }
}
