/*
 * A Blazor page served at /eventing that builds its markup in code: a Telerik grid of
 * event-to-action links and a modal window that hosts a component for a chosen provider.
 * OnInitializedAsync loads the links from StaticProcessor, then stores each feature provider in
 * componentMetadata under its runtime type name, then collects the ids of all web components into
 * _availableComponents. Provider cells whose id is in that list render as buttons. A click goes
 * through ShowWindow(Guid) and ShowComponent, which pick the matching feature provider and the
 * component's Status type and set isVisible. The window then renders a DynamicComponent of that
 * type with the parameters stored under the provider's type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Web.Data;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace DORLELIO.Cliptest.Web.Pages
{
    [Route("/eventing")]
    public class Eventing : ComponentBase
    {
        /// <summary>
        /// CSS injected as raw markup at the end of the render tree. Each type-* class here must
        /// match a string returned by GetConditionalCellStyle, or cells lose their color.
        /// popupWindow sizes the div that wraps the dynamic component.
        /// </summary>
        private const string Styles = @"<style>
    .popupWindow{
        height: 100%;
    }

    .type-default {
        color: black;
    }

    .type-mqttserver {
        color: #D72638;
    }

    .type-brainbox {
        color: #F46036;
    }

    .type-mqttclient {
        color: #FFB400;
    }

    .type-audioplayer {
        color: #A2C11C;
    }

    .type-opcuaserver {
        color: #2E933C;
    }

    .type-opcuaclient {
        color: #138D75;
    }

    .type-pmsret {
        color: #00A6ED;
    }

    .type-cliptest {
        color: #3F51B5;
    }

    .type-timing {
        color: #9C27B0;
    }

    .type-drariliocpk {
        color: #E91E63;
    }

    .type-simulation {
        color: #795548;
    }

    .type-devantechserial {
        color: #607D8B;
    }

    .type-azurecosmos {
        color: #37474F;
    }
</style>";

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames across renders.
        /// Each nested RenderFragment lambda gets its own builder, so its numbering restarts at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>Eventing Connections</h3>");

            // The layout declares one full-width column and two rows. Only row 1 gets an item, and
            // that item is the grid.
            builder.OpenComponent<TelerikGridLayout>(1);
            builder.AddComponentParameter(2, "Class", "grid-layout");
            builder.AddAttribute(3, "GridLayoutColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridLayoutColumn>(0);
                columns.AddComponentParameter(1, "Width", "100%");
                columns.CloseComponent();
            }));
            builder.AddAttribute(4, "GridLayoutRows", (RenderFragment)(rows =>
            {
                rows.OpenComponent<GridLayoutRow>(0);
                rows.CloseComponent();
                rows.OpenComponent<GridLayoutRow>(1);
                rows.CloseComponent();
            }));
            builder.AddAttribute(5, "GridLayoutItems", (RenderFragment)(items =>
            {
                items.OpenComponent<GridLayoutItem>(0);
                items.AddComponentParameter(1, "Row", 1);
                items.AddComponentParameter(2, "Column", 1);
                items.AddComponentParameter(3, "ColumnSpan", 3);
                // The method group converts to a RenderFragment, so BuildGrid runs each time the
                // layout item renders its child content.
                items.AddAttribute(4, "ChildContent", (RenderFragment)BuildGrid);
                items.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<TelerikWindow>(6);
            builder.AddComponentParameter(7, "Width", "80%");
            builder.AddComponentParameter(8, "Height", "80%");
            builder.AddComponentParameter(9, "Modal", true);
            builder.AddComponentParameter(10, "ThemeColor", "primary");
            // Visible and VisibleChanged form a two-way binding. When the window's Close action
            // hides it, the callback writes false back into isVisible, so the next render does not
            // reopen it.
            builder.AddComponentParameter(11, "Visible", isVisible);
            // The callback is created with this as receiver, so Blazor re-renders this page after
            // the value is assigned.
            builder.AddComponentParameter(12, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => isVisible = value));
            builder.AddAttribute(13, "WindowTitle", (RenderFragment)(title =>
            {
                title.OpenElement(0, "strong");
                // The title shows the runtime type name of the selected provider. The same name is
                // the key into componentMetadata below.
                title.AddContent(1, selectedFeatureProvider.GetType().Name);
                title.CloseElement();
            }));
            builder.AddAttribute(14, "WindowContent", (RenderFragment)(content =>
            {
                // Content exists only after ShowComponent has set selectedType from a web
                // component's Status, so the window opened before any selection is empty.
                if (selectedType != null)
                {
                    content.OpenElement(0, "div");
                    content.AddAttribute(1, "class", "popupWindow");
                    content.OpenComponent<DynamicComponent>(2);
                    content.AddComponentParameter(3, "Type", selectedType);
                    // The lookup uses the provider's type name, which OnInitializedAsync added for
                    // every provider returned by GetFeatureProviders. DynamicComponent passes each
                    // dictionary key as a parameter of selectedType, here "FeatureProvider" set to
                    // the provider instance.
                    content.AddComponentParameter(4, "Parameters", (IDictionary<string, object>)componentMetadata[selectedFeatureProvider.GetType().Name].Parameters);
                    content.CloseComponent();
                    content.CloseElement();
                }
            }));
            builder.AddAttribute(15, "WindowActions", (RenderFragment)(actions =>
            {
                // Maximize and Close are Telerik's built-in window action names, so no handlers
                // are needed.
                actions.OpenComponent<WindowAction>(0);
                actions.AddComponentParameter(1, "Name", "Maximize");
                actions.CloseComponent();
                actions.OpenComponent<WindowAction>(2);
                actions.AddComponentParameter(3, "Name", "Close");
                actions.CloseComponent();
            }));
            builder.CloseComponent();

            // The styles are appended after the window, so they apply to the grid cells and the
            // popup div.
            builder.AddMarkupContent(16, Styles);
        }

        /// <summary>
        /// Builds a grid bound to EventActionLinks with paging, sorting, grouping and per-column
        /// filter menus on, and column reordering off.
        /// </summary>
        private void BuildGrid(RenderTreeBuilder grid)
        {
            grid.OpenComponent<TelerikGrid<EventActionLink>>(0);
            grid.AddComponentParameter(1, "Data", EventActionLinks);
            grid.AddComponentParameter(2, "Height", "85vh");
            grid.AddComponentParameter(3, "Pageable", true);
            grid.AddComponentParameter(4, "Sortable", true);
            grid.AddComponentParameter(5, "Groupable", true);
            grid.AddComponentParameter(6, "Reorderable", false);
            grid.AddComponentParameter(7, "FilterMode", GridFilterMode.FilterMenu);
            grid.AddAttribute(8, "GridColumns", (RenderFragment)BuildColumns);
            grid.CloseComponent();
        }

        /// <summary>
        /// Builds ten columns: five for the event side and five for the action side. Each Field
        /// string is a property path the grid uses for sorting, filtering and grouping. Each
        /// Template only controls display and receives the row as object, cast to EventActionLink.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<GridColumn>(0);
            columns.AddComponentParameter(1, "Field", "Event.ProviderName");
            columns.AddComponentParameter(2, "Title", "Event Provider");
            columns.AddComponentParameter(3, "FilterMenuType", FilterMenuType.CheckBoxList);
            columns.AddAttribute(4, "Template", (RenderFragment<object>)(context => cell =>
            {
                // A provider becomes clickable only when its id belongs to a registered web
                // component, so ShowWindow has something to open. _availableComponents is filled
                // at the end of OnInitializedAsync.
                if (_availableComponents.Contains((context as EventActionLink).EventProviderId))
                {
                    cell.OpenComponent<TelerikButton>(0);
                    // The lambda captures context, so the clicked row's event provider id is read
                    // when the click happens.
                    cell.AddComponentParameter(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowWindow((context as EventActionLink).EventProviderId)));
                    cell.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenElement(0, "div");
                        // The class goes on the inner div so the provider color applies to the
                        // button's text.
                        content.AddAttribute(1, "class", GetConditionalCellStyle((context as EventActionLink)?.EventProviderId));
                        content.AddContent(2, (context as EventActionLink)?.Event.ProviderName);
                        content.CloseElement();
                    }));
                    cell.CloseComponent();
                }
                else
                {
                    // The fallback branch uses sequence numbers 3 to 5, distinct from the button
                    // branch's 0 to 2, so the diff treats a switch between branches as different
                    // frames.
                    cell.OpenElement(3, "div");
                    cell.AddAttribute(4, "class", GetConditionalCellStyle((context as EventActionLink)?.EventProviderId));
                    cell.AddContent(5, (context as EventActionLink)?.Event.ProviderName);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(5);
            columns.AddComponentParameter(6, "Field", "Event.CapDefaultName");
            columns.AddComponentParameter(7, "Title", "Event Type");
            columns.AddComponentParameter(8, "FilterMenuType", FilterMenuType.CheckBoxList);
            columns.AddAttribute(9, "Template", (RenderFragment<object>)(context => cell =>
            {
                // The pattern match renders nothing for an item that is not an EventActionLink,
                // instead of casting and dereferencing null.
                if (context is EventActionLink eventActionLink)
                {
                    cell.OpenElement(0, "div");
                    cell.AddAttribute(1, "class", GetConditionalCellStyle(eventActionLink.EventProviderId));
                    cell.AddContent(2, eventActionLink.Event.CapDefaultName);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(10);
            columns.AddComponentParameter(11, "Field", "Event.Name");
            columns.AddComponentParameter(12, "Title", "Event Name");
            columns.AddComponentParameter(13, "FilterMenuType", FilterMenuType.CheckBoxList);
            columns.AddAttribute(14, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is EventActionLink eventActionLink)
                {
                    cell.OpenElement(0, "div");
                    cell.AddAttribute(1, "class", GetConditionalCellStyle(eventActionLink.EventProviderId));
                    cell.AddContent(2, eventActionLink.Event.Name);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(15);
            // No FilterMenuType is set on this count column, so it uses the grid's default filter
            // menu rather than a checkbox list.
            columns.AddComponentParameter(16, "Field", "Event.OccuredCount");
            columns.AddComponentParameter(17, "Title", "# Occured");
            columns.AddComponentParameter(18, "Width", "7%");
            columns.AddAttribute(19, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is EventActionLink eventActionLink)
                {
                    cell.OpenElement(0, "div");
                    cell.AddAttribute(1, "class", GetConditionalCellStyle(eventActionLink.EventProviderId));
                    cell.AddContent(2, eventActionLink.Event.OccuredCount);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(20);
            columns.AddComponentParameter(21, "Field", "Event.LastOccuredAt");
            columns.AddComponentParameter(22, "Title", "Occured");
            columns.AddComponentParameter(23, "Width", "9%");
            columns.AddAttribute(24, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is EventActionLink eventActionLink)
                {
                    cell.OpenElement(0, "div");
                    cell.AddAttribute(1, "class", GetConditionalCellStyle(eventActionLink.EventProviderId));
                    // DateTime.MinValue stands for "never occurred" and renders as an empty cell
                    // instead of year 0001. Other values use ToString with the current culture.
                    cell.AddContent(2, eventActionLink.Event.LastOccuredAt == DateTime.MinValue ? string.Empty : eventActionLink.Event.LastOccuredAt.ToString());
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(25);
            columns.AddComponentParameter(26, "Field", "Action.ProviderName");
            columns.AddComponentParameter(27, "Title", "Action Provider");
            columns.AddComponentParameter(28, "FilterMenuType", FilterMenuType.CheckBoxList);
            columns.AddAttribute(29, "Template", (RenderFragment<object>)(context => cell =>
            {
                // Same rule as the event provider column, but keyed on the action provider id, so
                // a link whose event side is clickable may have a plain action side.
                if (_availableComponents.Contains((context as EventActionLink).ActionProviderId))
                {
                    cell.OpenComponent<TelerikButton>(0);
                    // The captured context yields the action provider's id at click time, which
                    // opens the action side's component.
                    cell.AddComponentParameter(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowWindow((context as EventActionLink).ActionProviderId)));
                    cell.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenElement(0, "div");
                        content.AddAttribute(1, "class", GetConditionalCellStyle((context as EventActionLink)?.ActionProviderId));
                        content.AddContent(2, (context as EventActionLink)?.Action.ProviderName);
                        content.CloseElement();
                    }));
                    cell.CloseComponent();
                }
                else
                {
                    cell.OpenElement(3, "div");
                    cell.AddAttribute(4, "class", GetConditionalCellStyle((context as EventActionLink)?.ActionProviderId));
                    cell.AddContent(5, (context as EventActionLink)?.Action.ProviderName);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(30);
            columns.AddComponentParameter(31, "Field", "Action.CapDefaultName");
            columns.AddComponentParameter(32, "Title", "Action Type");
            columns.AddComponentParameter(33, "FilterMenuType", FilterMenuType.CheckBoxList);
            columns.AddAttribute(34, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is EventActionLink eventActionLink)
                {
                    cell.OpenElement(0, "div");
                    cell.AddAttribute(1, "class", GetConditionalCellStyle(eventActionLink.ActionProviderId));
                    cell.AddContent(2, eventActionLink.Action.CapDefaultName);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(35);
            columns.AddComponentParameter(36, "Field", "Action.Name");
            columns.AddComponentParameter(37, "Title", "Action Name");
            columns.AddComponentParameter(38, "FilterMenuType", FilterMenuType.CheckBoxList);
            columns.AddAttribute(39, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is EventActionLink eventActionLink)
                {
                    cell.OpenElement(0, "div");
                    cell.AddAttribute(1, "class", GetConditionalCellStyle(eventActionLink.ActionProviderId));
                    cell.AddContent(2, eventActionLink.Action.Name);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(40);
            columns.AddComponentParameter(41, "Field", "Action.ExecuteCount");
            columns.AddComponentParameter(42, "Title", "# Executed");
            columns.AddComponentParameter(43, "Width", "7%");
            columns.AddAttribute(44, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is EventActionLink eventActionLink)
                {
                    cell.OpenElement(0, "div");
                    cell.AddAttribute(1, "class", GetConditionalCellStyle(eventActionLink.ActionProviderId));
                    cell.AddContent(2, eventActionLink.Action.ExecuteCount);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(45);
            columns.AddComponentParameter(46, "Field", "Action.LastExecutedAt");
            columns.AddComponentParameter(47, "Title", "Executed");
            columns.AddComponentParameter(48, "Width", "9%");
            columns.AddAttribute(49, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is EventActionLink eventActionLink)
                {
                    cell.OpenElement(0, "div");
                    cell.AddAttribute(1, "class", GetConditionalCellStyle(eventActionLink.ActionProviderId));
                    // As with the event timestamp, MinValue marks an action never executed and
                    // shows as blank.
                    cell.AddContent(2, eventActionLink.Action.LastExecutedAt == DateTime.MinValue ? string.Empty : eventActionLink.Action.LastExecutedAt.ToString());
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();
        }

        /// <summary>
        /// The layout is supplied by name from a cascading value. It is used only to report errors
        /// from GetConditionalCellStyle, where the null-conditional call tolerates its absence.
        /// </summary>
        [CascadingParameter(Name = "MainLayout")]
        public Shared.MainLayout MainLayout { get; set; }

        /// <summary>
        /// Rows shown by the grid, built once during initialization from StaticProcessor's links.
        /// </summary>
        public ExtendedObservableCollection<EventActionLink> EventActionLinks { get; set; }
        /// <summary>
        /// The method contains no await, so it completes synchronously before the first render.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {      
            // A null result from GetEventActionLinks becomes an empty collection expression, so
            // the grid always gets a non-null source.
            EventActionLinks = new ExtendedObservableCollection<EventActionLink>(StaticProcessor.GetInstance()
                    .GetEventActionLinks() ?? []);

            // With no links there are no rows to render, so the method returns before loading
            // provider metadata and component ids.
            if (!EventActionLinks.Any()) 
            { 
                return; 
            }

            var featureProvider = StaticProcessor.GetInstance()
                        .GetFeatureProviders();

            // Entries are keyed by runtime type name, so two providers of the same type share one
            // entry, and the one enumerated last wins.
            foreach(FeatureProviderBase fp in featureProvider) {
                if(!componentMetadata.ContainsKey(fp.GetType().Name)) {
                    // A new entry holds the provider under "FeatureProvider", the key that
                    // DynamicComponent matches to a parameter name on the shown component type.
                    componentMetadata.Add(fp.GetType().Name, new()
                    {
                        Name = "",
                        Parameters = new Dictionary<string, object>()
                        {
                            { "FeatureProvider", fp }
                        }
                    });
                } else {
                    // An existing entry, such as the prefilled OpcUaServerFeatureProvider one with
                    // a null value, gets its provider replaced rather than duplicated.
                    componentMetadata[fp.GetType().Name].Parameters["FeatureProvider"] = fp;
                }
            }

            // These ids decide which provider cells render as buttons. Contains in the templates
            // scans this list for each cell.
            _availableComponents = Data.WebComponents.Components
                .Select(c => c.Id)
                .ToList();
        }

        /// <summary>
        /// Resolves a provider id from a grid cell to its web component. An id with no component
        /// returns without opening the window.
        /// </summary>
        private void ShowWindow(Guid id)
        {
            var component = Data.WebComponents.Components
                .FirstOrDefault(comp => comp.Id == id);

            if (component == null)
            {
                return;
            }

            ShowComponent(component);
        }

        /// <summary>
        /// The web component's Id is matched against feature provider Ids, so both sides must use
        /// the same Guid for a provider.
        /// </summary>
        private void ShowComponent(IWebComponent component) {
            
            var features = StaticProcessor.GetInstance().GetFeatureProviders();
            var selected = features.FirstOrDefault(fp => fp.Id == component.Id);

            // If no provider matches, the previous selection is kept, but the window still opens
            // at the end, showing the earlier content.
            if (selected != null)
            {
                selectedFeatureProvider = selected;
                // Status is used as a Type: it becomes the component type that DynamicComponent
                // instantiates in the window.
                selectedType = component.Status;
            }

            ShowWindow();
        }

        /// <summary>
        /// Drives the window's Visible parameter and is written back by VisibleChanged.
        /// </summary>
        bool isVisible { get; set; }
        /// <summary>
        /// Only sets the flag. When called from a grid button's EventCallback, Blazor re-renders
        /// this page afterwards, which shows the window.
        /// </summary>
        public void ShowWindow()
        {
            isVisible = true;
        }

        /// <summary>
        /// Sets the flag. The window hides at the next render of this component.
        /// </summary>
        public void CloseWindow()
        {
            isVisible = false;
        }

        /// <summary>
        /// Component type rendered by DynamicComponent. The window content stays empty while this
        /// is null.
        /// </summary>
        private Type selectedType;
        private ComponentMetadata metaData;
        /// <summary>
        /// Provider whose type name supplies both the window title and the componentMetadata key.
        /// </summary>
        FeatureProviderBase selectedFeatureProvider;
        /// <summary>
        /// Ids of all web components, set by OnInitializedAsync and read by the provider column
        /// templates.
        /// </summary>
        private List<Guid> _availableComponents;
        /// <summary>
        /// Maps a provider id to a CSS class through a chain of equality checks against the
        /// FeatureProviderIdentifiers values, returning the first match. An id matching none, such
        /// as one for an unlisted provider, falls through to type-default.
        /// </summary>
        private string GetConditionalCellStyle(Guid? featureProviderId)
        {
            // Any exception is reported through MainLayout and yields an empty class, so the cell
            // renders uncolored instead of breaking the grid render.
            try
            {
                if (featureProviderId == FeatureProviderIdentifiers.Cliptest)
                {
                    return "type-cliptest";
                }
                else if (featureProviderId == FeatureProviderIdentifiers.OpcUaServer)
                {
                    return "type-opcuaserver";

                }
                else if (featureProviderId == FeatureProviderIdentifiers.OpcUaClient)
                {
                    return "type-opcuaclient";

                }
                else if (featureProviderId == FeatureProviderIdentifiers.AudioPlayer)
                {
                    return "type-audioplayer";
                }
                else if (featureProviderId == FeatureProviderIdentifiers.AzureCosmos)
                {
                    return "type-azurecosmos";
                }
                else if (featureProviderId == FeatureProviderIdentifiers.Brainbox)
                {
                    return "type-brainbox";
                }
                else if (featureProviderId == FeatureProviderIdentifiers.ClipSimulation)
                {
                    return "type-simulation";
                }
                else if (featureProviderId == FeatureProviderIdentifiers.DevantechSerial)
                {
                    return "type-devantechserial";
                }
                else if (featureProviderId == FeatureProviderIdentifiers.DrariLioCpk)
                {
                    return "type-drariliocpk";
                }
                else if (featureProviderId == FeatureProviderIdentifiers.MqttClient)
                {
                    return "type-mqttclient";
                }
                else if (featureProviderId == FeatureProviderIdentifiers.MqttServer)
                {
                    return "type-mqttserver";
                }
                else if (featureProviderId == FeatureProviderIdentifiers.PMSret)
                {
                    return "type-pmsret";
                }
                else if (featureProviderId == FeatureProviderIdentifiers.Timing)
                {
                    return "type-timing";
                }
                // Fallback class, styled black in Styles.
                return "type-default";
            }
            catch (Exception ex)
            {
                MainLayout?.ShowError(ex.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Prefilled with one key whose FeatureProvider value is null. OnInitializedAsync
        /// overwrites that value when a provider of that type exists, and adds entries for every
        /// other provider type it finds.
        /// </summary>
        private Dictionary<string, ComponentMetadata> componentMetadata =
                    new Dictionary<string, ComponentMetadata>
                    {
            {
                "OpcUaServerFeatureProvider", new ComponentMetadata
                {
                    Name = "",
                    Parameters = new Dictionary<string, object>()
                    {
                        { "FeatureProvider", null }
                    }
                }
            }
                    };
    }
}
