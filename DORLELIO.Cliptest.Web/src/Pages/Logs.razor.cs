/*
 * Shows application logs at /logs in three tabs: entries ranked above Info, all entries, and a
 * grid of the latest event log entries. Initialization creates empty collections and fills the
 * errors tab. Each later tab switch rebuilds only that tab's collection, from the processor
 * singleton's recent log buffer or, for the event tab, from an awaited fetch shown behind a loader
 * overlay. The application's own log levels are mapped onto Microsoft.Extensions.Logging levels
 * before display.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Library.BlazorComponents.Logging;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using LogViewer = DORLELIO.Library.BlazorComponents.Logging.Logs;

namespace DORLELIO.Cliptest.Web.Pages;

[Route("/logs")]
public class Logs : ComponentBase
{
    /// <summary>
    /// Negated into each log viewer's DisableLiveUi parameter. It is set false during
    /// initialization, so the viewers render with the live UI disabled.
    /// </summary>
    private bool isLive { get; set; }

    /// <summary>
    /// Drives the loader overlay on the event log tab and is raised around the event log fetch in
    /// TabChangedHandler.
    /// </summary>
    private bool IsLoading = false;

    /// <summary>
    /// Collections bound to the three tabs. They are created in OnInitializedAsync and refilled by
    /// TabChangedHandler when their tab is chosen.
    /// </summary>
    public ExtendedObservableCollection<LogEntry> LatestLogs;
    public ObservableCollection<EventLogEntry> LatestEventLogs;
    public ExtendedObservableCollection<LogEntry> LatestErrorLogs;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h1>Logs</h1>\r\n\r\n");
        builder.OpenComponent<TelerikTabStrip>(1);
        // The tab strip reports the newly active tab Id, so the Id strings below must match the
        // case labels in TabChangedHandler, or switching tabs refreshes nothing.
        builder.AddComponentParameter(2, "ActiveTabIdChanged", EventCallback.Factory.Create<string>(this, TabChangedHandler));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(tabs =>
        {
            tabs.OpenComponent<TabStripTab>(4);
            tabs.AddComponentParameter(5, "Id", "errors");
            tabs.AddComponentParameter(6, "Title", "Errors");
            tabs.AddAttribute(7, "ChildContent", (RenderFragment)(tab => BuildLogView(tab, LatestErrorLogs)));
            tabs.CloseComponent();

            tabs.OpenComponent<TabStripTab>(8);
            tabs.AddComponentParameter(9, "Id", "all");
            tabs.AddComponentParameter(10, "Title", "All");
            tabs.AddAttribute(11, "ChildContent", (RenderFragment)(tab => BuildLogView(tab, LatestLogs)));
            tabs.CloseComponent();

            tabs.OpenComponent<TabStripTab>(12);
            tabs.AddComponentParameter(13, "Id", "events");
            tabs.AddComponentParameter(14, "Title", "Event Log");
            // BuildEventLogView reads LatestEventLogs at render time, so it picks up the new
            // instance that TabChangedHandler assigns after a fetch.
            tabs.AddAttribute(15, "ChildContent", (RenderFragment)BuildEventLogView);
            tabs.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Shared by the errors and all tabs, which differ only in the collection passed in as the
    /// viewer's data source.
    /// </summary>
    private void BuildLogView(RenderTreeBuilder builder, ObservableCollection<LogEntry> dataSource)
    {
        builder.OpenComponent<LogViewer>(0);
        builder.AddComponentParameter(1, "DataSource", dataSource);
        builder.AddComponentParameter(2, "DisableLiveUi", !isLive);
        builder.AddComponentParameter(3, "ShowExceptionColumn", true);
        builder.AddComponentParameter(4, "Groupable", false);
        builder.AddComponentParameter(5, "ShowLiveButton", false);
        builder.AddComponentParameter(6, "ShowSettingsButtons", true);
        builder.AddComponentParameter(7, "UiDelaySeconds", 2);
        builder.CloseComponent();
    }

    /// <summary>
    /// The relatively positioned div gives the loader container a positioned parent to cover while
    /// the grid loads.
    /// </summary>
    private void BuildEventLogView(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "position: relative;");

        builder.OpenComponent<TelerikLoaderContainer>(2);
        builder.AddComponentParameter(3, "Visible", IsLoading);
        builder.AddComponentParameter(4, "Text", "Please wait...");
        builder.CloseComponent();

        builder.OpenComponent<TelerikGrid<EventLogEntry>>(5);
        builder.AddComponentParameter(6, "Data", LatestEventLogs);
        builder.AddComponentParameter(7, "Height", "85vh");
        builder.AddComponentParameter(8, "Pageable", true);
        builder.AddComponentParameter(9, "Sortable", true);
        builder.AddComponentParameter(10, "Resizable", true);
        builder.AddComponentParameter(11, "Groupable", false);
        builder.AddComponentParameter(12, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(13, "GridColumns", (RenderFragment)BuildEventLogColumns);
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Field values must match EventLogEntry property names, because the grid binds each column by
    /// name. Message has no width set, unlike the three 10% columns before it.
    /// </summary>
    private static void BuildEventLogColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", "TimeGenerated");
        builder.AddComponentParameter(2, "Title", "Timestamp");
        builder.AddComponentParameter(3, "Width", "10%");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(4);
        builder.AddComponentParameter(5, "Field", "EntryType");
        builder.AddComponentParameter(6, "Title", "LogLevel");
        // Level, source and message filter through a checkbox list of values, while the timestamp
        // uses the default filter menu.
        builder.AddComponentParameter(7, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.AddComponentParameter(8, "Width", "10%");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(9);
        builder.AddComponentParameter(10, "Field", "Source");
        builder.AddComponentParameter(11, "Title", "Source");
        builder.AddComponentParameter(12, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.AddComponentParameter(13, "Width", "10%");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(14);
        builder.AddComponentParameter(15, "Field", "Message");
        builder.AddComponentParameter(16, "Title", "Message");
        builder.AddComponentParameter(17, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
    }

    /// <summary>
    /// The collections must exist before any tab load, because TabChangedHandler clears them. The
    /// errors tab, first in the strip, is filled here rather than through ActiveTabIdChanged.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        isLive = false;

        LatestLogs = new ExtendedObservableCollection<LogEntry>();
        LatestErrorLogs = new ExtendedObservableCollection<LogEntry>();
        LatestEventLogs = new ObservableCollection<EventLogEntry>();

        // The errors case contains no await, so it finishes synchronously and the collection is
        // filled before the first render.
        TabChangedHandler("errors");
    }

    /// <summary>
    /// The argument is the tab Id, and an Id with no matching case changes nothing. Each call
    /// rebuilds the chosen collection from current data, so revisiting a tab shows fresh entries.
    /// </summary>
    private async void TabChangedHandler(string newIndex)
    {
        IEnumerable<EventLogEntry> logs;

        switch (newIndex)
        {
            case "errors":
            {
                LatestErrorLogs.Clear();
                // Compares enum values numerically, so the filter depends on the LogLevels
                // ordering. Only levels whose value is greater than Info pass.
                LatestErrorLogs.AddRange(StaticProcessor.GetInstance().LatestLogs
                                             .Where((l)=> l.LogMessage.LogLevel > Cliptest.Base.DataTypes.Enums.LogLevels.Info)
                                             .Select((e)=> LogMessageToLogEntry(e.LogMessage)));
                break;
            }
            case "all":
            {
                LatestLogs.Clear();
                // Same source as the errors tab but unfiltered; each entry's LogMessage is
                // converted for the viewer.
                LatestLogs.AddRange(StaticProcessor.GetInstance().LatestLogs.Select((e)=> LogMessageToLogEntry(e.LogMessage)));
                break;
            }
            case "events":
            {
                // The event callback rerenders this component once the handler returns at its
                // first await, so the loader shows while the fetch runs.
                IsLoading = true;
                LatestEventLogs.Clear();
                logs = await StaticProcessor.GetInstance().GetLatestCliptestEventLogs(100);
                // The collection is replaced rather than refilled, so the grid sees the entries
                // only after the next render passes it the new instance.
                LatestEventLogs = new ObservableCollection<EventLogEntry>(logs);
                IsLoading = false;
                // The callback's automatic rerender has already happened by the time the fetch
                // completes, so hiding the loader and showing the new data need another explicit
                // render.
                UpdateUi();
                break;
            }
        }
    }

    /// <summary>
    /// Queues StateHasChanged through InvokeAsync onto the component's dispatcher, because the
    /// await continuation that calls it may run elsewhere. Any exception from the render request is
    /// discarded.
    /// </summary>
    private async void UpdateUi()
    {
        await InvokeAsync(() =>
                          {
                              try
                              {
                                  StateHasChanged();
                              }
                              catch (Exception)
                              {
                              }
                          });
    }

    /// <summary>
    /// Converts a <see cref="Cliptest.Base.Events.LogMessage"/> into a <see cref="LogEntry"/>.
    /// </summary>
    /// <param name="message">Message to convert.</param>
    /// <returns>Converted entry.</returns>
    public static LogEntry LogMessageToLogEntry(Cliptest.Base.Events.LogMessage message)
    {
        // Starts at Critical, so any LogLevels value without a case below shows as critical.
        // Message and exception pass through as they are; for example, Warn becomes Warning and
        // Fatal stays Critical.
        var entry = new LogEntry(message.Timestamp, LogLevel.Critical, message.Message, message.Exception);
        switch (message.LogLevel)
        {
            case Cliptest.Base.DataTypes.Enums.LogLevels.Trace:
                entry.LogLevel = LogLevel.Trace;
                break;
            case Cliptest.Base.DataTypes.Enums.LogLevels.Debug:
                entry.LogLevel = LogLevel.Debug;
                break;
            case Cliptest.Base.DataTypes.Enums.LogLevels.Info:
                entry.LogLevel = LogLevel.Information;
                break;
            case Cliptest.Base.DataTypes.Enums.LogLevels.Warn:
                entry.LogLevel = LogLevel.Warning;
                break;
            case Cliptest.Base.DataTypes.Enums.LogLevels.Error:
                entry.LogLevel = LogLevel.Error;
                break;
            case Cliptest.Base.DataTypes.Enums.LogLevels.Fatal:
                entry.LogLevel = LogLevel.Critical;
                break;
        }
        return entry;
    }

    /// <summary>
    /// Converts an <see cref="EventLogEntry"/> into a <see cref="LogEntry"/>.
    /// </summary>
    /// <param name="message">Message to convert.</param>
    /// <returns>Converted entry.</returns>
    public static LogEntry EventLogEntryToLogEntry(EventLogEntry message)
    {
        // Critical is the fallback for any entry type not listed below. FailureAudit maps to
        // Warning and SuccessAudit to Information, next to their plain counterparts.
        var entry = new LogEntry(message.TimeGenerated, LogLevel.Critical, message.Message, string.Empty);
        switch (message.EntryType)
        {
            case EventLogEntryType.Warning:
            case EventLogEntryType.FailureAudit:
                entry.LogLevel = LogLevel.Warning;
                break;
            case EventLogEntryType.Information:
            case EventLogEntryType.SuccessAudit:
                entry.LogLevel = LogLevel.Information;
                break;
            case EventLogEntryType.Error:
                entry.LogLevel = LogLevel.Error;
                break;
        }
        return entry;
    }
}
