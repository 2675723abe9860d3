/*
 * Code-behind for a grid that forwards its create, update and delete commands to the static
 * DataService. After each command, the handler re-reads the data into MyData. Because Read returns
 * the shared collection, MyData points at the same list that DataService edits, and other
 * component instances see the same items.
 */
using Microsoft.AspNetCore.Components;
using System.Collections.ObjectModel;
using Telerik.Blazor.Components;

namespace DORLELIO.Library.BlazorComponents.List
{
    public partial class GridDataConfiguration
    {
        [Parameter]
        public List<GridColumnDefinition> ColumnDefinitions { get; set; }

        [Parameter]
        public EventCallback OnAddButton { get; set; }



        private async Task UpdateHandler(GridCommandEventArgs args)
        {
            // The cast throws unless the grid's items are DataViewModel or a subclass of it.
            var itemToUpdate = (DataViewModel)args.Item;
            await DataService.Update(itemToUpdate);
            await GetGridData();
        }

        private async Task DeleteHandler(GridCommandEventArgs args)
        {
            var itemToDelete = (DataViewModel)args.Item;
            await DataService.Delete(itemToDelete);
            await GetGridData();
        }

        private async Task CreateHandler(GridCommandEventArgs args)
        {
            var itemToInsert = (DataViewModel)args.Item;
            await DataService.Create(itemToInsert);
            await GetGridData();
        }


        private async Task CancelHandler(GridCommandEventArgs args)
        {
            var selectedItem = (DataViewModel)args.Item;


        }

        private ObservableCollection<DataViewModel> MyData { get; set; } 
        private async Task GetGridData()
        {
            MyData = await DataService.Read();
        }

        /// <summary>
        /// Loads the shared list before the first render.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await GetGridData();
        }
    }
}
