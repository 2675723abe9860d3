/*
 * Lists every client id known to the processor at /clients and offers a Delete command per row.
 * OnInitializedAsync builds ClientsList once by merging the id list, the created clients, their
 * settings and their setting record. BuildRenderTree and BuildGrid render the list, using
 * AddColumn for the data columns and AddDeleteButton inside an AuthorizeView. A click runs
 * DeleteCommandHandler, which starts ShowConfirm. After the user confirms, the id is deleted in
 * the processor and its row is removed from ClientsList.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Win32;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Web.Data;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Collections.Generic;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Grid;
using System.IO.Ports;
using DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;

namespace DORLELIO.Cliptest.Web.Pages {
    [Route("/clients")]
    public class Clients : ComponentBase
    {
        [CascadingParameter(Name = "MainLayout")] public Shared.MainLayout MainLayout { get; set; }
        /// <summary>
        /// ShowConfirm uses this to show its dialog, so an ancestor must cascade a DialogFactory
        /// for Delete to work.
        /// </summary>
        [CascadingParameter] public DialogFactory Dialogs { get; set; }

        public ExtendedObservableCollection<ClientViewModel> ClientsList { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<h3>Clients</h3>");
            __builder.OpenComponent<TelerikGridLayout>(1);
            __builder.AddComponentParameter(2, "Class", "grid-layout");
            __builder.AddAttribute(3, "GridLayoutColumns", new RenderFragment(columns =>
            {
                columns.OpenComponent<GridLayoutColumn>(4);
                columns.AddComponentParameter(5, "Width", "100%");
                columns.CloseComponent();
            }));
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
                // The grid is placed in the second of the two declared rows, so the first row
                // stays empty.
                items.AddComponentParameter(11, "Row", 2);
                items.AddComponentParameter(12, "Column", 1);
                items.AddComponentParameter(13, "ColumnSpan", 3);
                items.AddAttribute(14, "ChildContent", new RenderFragment(BuildGrid));
                items.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        private void BuildGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<ClientViewModel>>(0);
            builder.AddComponentParameter(1, "Data", ClientsList);
            builder.AddComponentParameter(2, "Height", "85vh");
            builder.AddComponentParameter(3, "Sortable", true);
            builder.AddComponentParameter(4, "Resizable", true);
            builder.AddComponentParameter(5, "Reorderable", true);
            builder.AddComponentParameter(6, "Pageable", false);
            builder.AddComponentParameter(7, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(8, "GridColumns", new RenderFragment(columns =>
            {
                AddColumn(columns, 9, "ClientId", "Client Id");
                AddColumn(columns, 10, "SessionCount", "Active Connections");
                AddColumn(columns, 11, "IsCreated", "Is Created");
                AddColumn(columns, 12, "Workplace", "Workplace");
                AddColumn(columns, 13, "Created", "Created");
                AddColumn(columns, 14, "Changed", "Changed");

                columns.OpenComponent<GridCommandColumn>(15);
                // The template receives the row context but does not use it. The clicked row
                // reaches the handler later as GridCommandEventArgs.Item.
                columns.AddAttribute(16, "ChildContent", new RenderFragment<object>(gridContext => commands =>
                {
                    // AuthorizeView renders one branch from the authentication state. Signed-in
                    // users get an enabled button only if they are in the admin role, and
                    // anonymous users get a disabled one, so every row shows a Delete button
                    // either way.
                    commands.OpenComponent<AuthorizeView>(17);
                    commands.AddAttribute(18, "Authorized", new RenderFragment<AuthenticationState>(context => authorized =>
                        AddDeleteButton(authorized, 19, context.User.IsInRole(IdentityInitializer.AdminRoleName))));
                    commands.AddAttribute(20, "NotAuthorized", new RenderFragment<AuthenticationState>(context => notAuthorized =>
                        AddDeleteButton(notAuthorized, 21, false)));
                    commands.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private static void AddColumn(RenderTreeBuilder builder, int sequence, string field, string title)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "Title", title);
            // Unlike the board grid, every column here uses the checkbox-list filter.
            builder.AddComponentParameter(3, "FilterMenuType", FilterMenuType.CheckBoxList);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void AddDeleteButton(RenderTreeBuilder builder, int sequence, bool enabled)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridCommandButton>(0);
            builder.AddComponentParameter(1, "Enabled", enabled);
            builder.AddComponentParameter(2, "Icon", "trash");
            builder.AddComponentParameter(3, "ShowInEdit", false);
            // The callback is created with this component as receiver, so the component re-renders
            // once the handler's task completes.
            builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, DeleteCommandHandler));
            builder.AddAttribute(5, "ChildContent", new RenderFragment(content => content.AddContent(6, "Delete")));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {
            // Every entry in ids becomes exactly one row, in the order of ids. Clients in
            // GetClients whose id is missing from ids are never shown.
            var ids = StaticProcessor.GetInstance().GetClientIds();
            var clients = StaticProcessor.GetInstance().GetClients();
            ClientsList = new ExtendedObservableCollection<ClientViewModel>();
            foreach (var clientId in ids)
            {
                var client = new ClientViewModel
                {
                    ClientId = clientId,
                };
                // The match is by ClientId. If several created clients share an id, the first one
                // supplies the row's data.
                var current = clients.FirstOrDefault(c => c.ClientId == clientId);

                if (current is not null)
                {
                    client.IsCreated = true;
                    client.Workplace = current.Workplace;
                    client.SessionCount = current.SessionCount;
                }
                else
                {
                    // A client that is not created keeps its default SessionCount and takes
                    // Workplace from its settings. If it has no settings, Workplace stays unset.
                    client.IsCreated = false;
                    var settings = StaticProcessor.GetInstance().GetClientSettings(clientId);
                    if (settings is not null)
                    {
                        client.Workplace = settings.Processing.Workplace;
                    }
                }

                // The timestamps come from a separate setting record whether or not the client is
                // created. Created stays null when CreateTime is null, and both values are shown
                // in local time.
                var setting = StaticProcessor.GetInstance().GetClientSetting(clientId);
                if (setting is not null)
                {
                    client.Created = setting.CreateTime?.ToLocalTime();
                    client.Changed = setting.TimeStamp.ToLocalTime();
                }
                
                ClientsList.Add(client);
            }
        }

        /// <summary>
        /// Returns without any change if the dialog is declined. Otherwise the deletion runs on the
        /// component's dispatcher through InvokeAsync. An item that is not a ClientViewModel, or a
        /// failed delete, only shows an error, and the row stays in the grid.
        /// </summary>
        public async Task ShowConfirm(GridCommandEventArgs args)
        {
            var confirmed = await Dialogs.ConfirmAsync("All settings will be deleted", "Are you sure ?");
            if (!confirmed)
            {
                return;
            }
            await InvokeAsync(() =>
            {
                if (args.Item is not ClientViewModel clientViewModel)
                {
                    MainLayout?.ShowError("Client not found");
                    return;
                }
                if (!StaticProcessor.GetInstance().DeleteClientId(clientViewModel.ClientId, out var errorMsg))
                {
                    MainLayout?.ShowError($"Failed to delete client {clientViewModel.ClientId} - {errorMsg}");
                    return;
                }
                MainLayout?.ShowInfo($"Client {clientViewModel.ClientId} deleted");
                // The row is removed only after the processor reports success, so the grid keeps
                // showing clients that could not be deleted.
                ClientsList.Remove(clientViewModel);
            });
        }

        private async Task DeleteCommandHandler(GridCommandEventArgs args)
        {
            // ShowConfirm's task is not awaited. This handler finishes at once while the dialog,
            // deletion and list change continue on their own.
            ShowConfirm(args);
        }
    }
}
