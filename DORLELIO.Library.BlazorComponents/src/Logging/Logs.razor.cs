/*
 * Code-behind for a log grid that shows a copy of the DataSource log collection rather than the
 * collection itself. Changes to DataSource trigger a delayed, throttled refresh that rebuilds the
 * copy on the renderer's context, but only while live mode is on and the live UI is not disabled.
 * The grid layout defaults to newest first by Timestamp, and it can be saved to, loaded from and
 * cleared in protected browser local storage under a key per signed-in user.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Server;
using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;
using Microsoft.Extensions.Logging.Abstractions;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.SvgIcons;

namespace DORLELIO.Library.BlazorComponents.Logging
{
    public partial class Logs
    {
        [CascadingParameter]
        Task<AuthenticationState> authenticationStateTask { get; set; }
        [Inject]
        private ProtectedLocalStorage BrowserStorage { get; set; } = null!;
        private string localStorageGridKey;
        [Parameter]
        public ObservableCollection<LogEntry> DataSource { get; set; }
        [Parameter]
        public bool ShowExceptionColumn { get; set; } = false;
        [Parameter]
        public bool ShowLiveButton { get; set; }
        [Parameter]
        public bool ShowSettingsButtons { get; set; }
        [Parameter]
        public bool Groupable { get; set; } = false;
        [Parameter]
        public bool DisableLiveUi { get; set; } = false;
        [Parameter]
        public int UiDelaySeconds { get; set; }
        public TelerikGrid<LogEntry> Grid { get; set; }
        private bool isLive { get; set; }
        private ObservableCollection<LogEntry> DataSourceForGrid { get; set; }
        private async Task OnStateInitHandler(GridStateEventArgs<LogEntry> args)
        {
            // This is the default state when the grid starts: sorted by Timestamp descending, so
            // the latest entry is on top.
            GridState<LogEntry> state = new()
            {
                SortDescriptors = new List<Telerik.DataSource.SortDescriptor>() {
                        new Telerik.DataSource.SortDescriptor { Member = "Timestamp", SortDirection = Telerik.DataSource.ListSortDirection.Descending }
                    }
            };

            await InvokeAsync(() =>
            {
                args.GridState = state;
            });
        }
        protected override async Task OnInitializedAsync()
        {
            var user = (await authenticationStateTask);
            // Each user name gets its own storage key, so each user keeps a separate layout; users
            // with a null name share the key ending in "nobody".
            localStorageGridKey = "Logs|Grid|" + (user.User.Identity.Name ?? "nobody");
            // Removing the handler before adding it keeps a single subscription if initialization
            // runs again against the same collection.
            DataSource.CollectionChanged -= DataSource_CollectionChanged;
            DataSource.CollectionChanged += DataSource_CollectionChanged;
            // The grid binds to this copy, so entries added to DataSource appear only after the
            // next refresh rebuilds it.
            DataSourceForGrid = new(DataSource);
        }



        private async Task SaveState()
        {
            GridState<LogEntry> gridState = Grid.GetState();
            // Call the JS interop to save the whole state object
            await BrowserStorage.SetAsync(localStorageGridKey, gridState);
        }



        private async Task LoadState()
        {


            var storedState = await BrowserStorage.GetAsync<GridState<LogEntry>>(localStorageGridKey);

            if (storedState.Value != null)
            {
                await Grid.SetStateAsync(storedState.Value);
            }
        }

        private async void ResetState()
        {
            // The grid state is reset first, and then the stored copy is removed so that a later
            // LoadState finds nothing.
            await Grid.SetStateAsync(null);
            await BrowserStorage.DeleteAsync(localStorageGridKey);
        }
        bool logTaskRunning = false;
        private void DataSource_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (!isLive)
                    return;
                if (this.DisableLiveUi)
                    return;
                // While one refresh is pending, further changes are folded into it, because it
                // copies the whole collection when it runs.
                if (logTaskRunning)
                    return;
                logTaskRunning = true;
                Task.Factory.StartNew(async () =>
                {
                    // With UiDelaySeconds = 5, a burst of new entries yields one rebuild about 5
                    // seconds after the first change; a value of 0 means no delay.
                    await Task.Delay(TimeSpan.FromSeconds(this.UiDelaySeconds));
                    // InvokeAsync runs the rebuild and StateHasChanged on the component's renderer
                    // context rather than on the background thread.
                    await InvokeAsync(() =>
                    {
                        try
                        {
                            DataSourceForGrid = new(DataSource);
                            this.StateHasChanged();
                        }
                        catch (Exception)
                        {
                        }
                    });
                    logTaskRunning = false;
                });

            }
            catch (Exception) { }

        }

        public class ContextMenuItem
        {
            public string Text { get; set; }
            public string CommandName { get; set; }
            public string Icon { get; set; }
            public bool Separator { get; set; }
        }

        public void OnCellRenderHandler(GridCellRenderEventArgs args)
        {
            // The cell value's text becomes its CSS class; for example, a value of Warning gives
            // the class Warning, which lets styles color cells by value.
            args.Class = $"{args.Value}";
        }
    }
}
