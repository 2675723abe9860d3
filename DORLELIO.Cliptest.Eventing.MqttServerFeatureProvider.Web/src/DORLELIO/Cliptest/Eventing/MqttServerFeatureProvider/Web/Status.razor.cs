/*
 * Shows the live state of an MQTT server feature provider in three Telerik tabs: connected
 * clients, latest received messages and latest sent messages. Each tab is a sortable, resizable,
 * reorderable, non-groupable grid with filter menus. All data comes from the FeatureProvider
 * parameter. OnInitializedAsync subscribes to its ClientsConnectionChanged event and then fills
 * Clients and SentMessages, the handler refetches clients and refills Clients on the render
 * dispatcher, and Dispose removes the subscription. Received messages are bound straight to the
 * provider's LatestReceivedMessages, while sent messages are read once at initialization.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using MQTTnet.Server;
using DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider;
using DORLELIO.Cliptest.Interfaces;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Web
{
    /// <summary>
    /// Implements IDisposable so that the event subscription made in OnInitializedAsync is removed
    /// when Blazor disposes the component, since Blazor calls Dispose on components that implement
    /// it.
    /// </summary>
    public class Status : ComponentBase, IDisposable
    {
        /// <summary>
        /// Builds one TelerikTabStrip holding three TabStripTab children, each containing one
        /// TelerikGrid whose columns come from a nested fragment. The integer passed first to each
        /// builder call is a sequence number that Blazor uses to match nodes between renders, so
        /// each must stay a fixed literal and be unique within this method. Changing or reusing
        /// them disturbs how the renderer diffs the tree.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikTabStrip>(0);
            __builder.AddAttribute(1, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Telerik.Blazor.Components.TabStripTab>(2);
                __builder2.AddComponentParameter(3, "Title", "Connected Clients");
                __builder2.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Arguments pair a sequence number with each grid parameter in order: Data is
                    // Clients, Height is 60vh, Resizable, Reorderable and Sortable are true,
                    // Groupable is false, FilterMode is FilterMenu, and the last fragment supplies
                    // GridColumns. Clients is null until OnInitializedAsync has assigned it and
                    // stays null without a FeatureProvider, so the grid may first render with no
                    // data.
                    global::__Blazor.DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Web.Status.TypeInference.CreateTelerikGrid_0<MQTTnet.Server.MqttClientStatus>(__builder3, 5, 6, Clients, 7, "60vh", 8, true, 9, true, 10, true, 11, false, 12, GridFilterMode.FilterMenu, 13, (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // Each Field string must name a property of MqttClientStatus; it is only a
                        // string here, so a renamed property is not caught when building.
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(14);
                        __builder4.AddComponentParameter(15, "Field", "Id");
                        __builder4.AddComponentParameter(16, "Title", "Id");
                        // Every column in all three grids uses the checkbox-list filter menu,
                        // which lets the user tick values to filter by instead of typing a
                        // condition.
                        __builder4.AddComponentParameter(17, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                __builder4.AddMarkupContent(18, "\r\n                        ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(19);
                        __builder4.AddComponentParameter(20, "Field", "ConnectedTimestamp");
                        __builder4.AddComponentParameter(21, "Title", "Connected");
                        __builder4.AddComponentParameter(22, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                __builder4.AddMarkupContent(23, "\r\n                        ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(24);
                        __builder4.AddComponentParameter(25, "Field", "Endpoint");
                        __builder4.AddComponentParameter(26, "Title", "Endpoint");
                        __builder4.AddComponentParameter(27, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                __builder4.AddMarkupContent(28, "\r\n                        ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(29);
                        __builder4.AddComponentParameter(30, "Field", "ProtocolVersion");
                        __builder4.AddComponentParameter(31, "Title", "Version");
                        __builder4.AddComponentParameter(32, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                __builder4.AddMarkupContent(33, "\r\n                        ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(34);
                        __builder4.AddComponentParameter(35, "Field", "SentPacketsCount");
                        __builder4.AddComponentParameter(36, "Title", "Sent");
                        __builder4.AddComponentParameter(37, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                __builder4.AddMarkupContent(38, "\r\n                        ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(39);
                        __builder4.AddComponentParameter(40, "Field", "LastPacketSentTimestamp");
                        __builder4.AddComponentParameter(41, "Title", "Last Sent");
                        __builder4.AddComponentParameter(42, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                __builder4.AddMarkupContent(43, "\r\n                        ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(44);
                        __builder4.AddComponentParameter(45, "Field", "ReceivedPacketsCount");
                        __builder4.AddComponentParameter(46, "Title", "Received");
                        __builder4.AddComponentParameter(47, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                __builder4.AddMarkupContent(48, "\r\n                        ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(49);
                        __builder4.AddComponentParameter(50, "Field", "LastPacketReceivedTimestamp");
                        __builder4.AddComponentParameter(51, "Title", "Last Received");
                        __builder4.AddComponentParameter(52, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                    }));
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(53, "\r\n            ");
                __builder2.OpenComponent<global::Telerik.Blazor.Components.TabStripTab>(54);
                __builder2.AddComponentParameter(55, "Title", "Latest Received Messages");
                __builder2.AddAttribute(56, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Unlike the other two grids, this one takes its Data directly from
                    // FeatureProvider.LatestReceivedMessages rather than from a field of this
                    // component. The null-conditional access leaves the grid without data when no
                    // provider is set. Its height is 70vh, the same as the sent messages grid.
                    global::__Blazor.DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Web.Status.TypeInference.CreateTelerikGrid_1<MqttClientMessage>(__builder3, 57, 58, FeatureProvider?.LatestReceivedMessages, 59, "70vh", 60, true, 61, true, 62, true, 63, false, 64, GridFilterMode.FilterMenu, 65, (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(66);
                        __builder4.AddComponentParameter(67, "Field", "ClientId");
                        // ClientId is titled Sender here, while the same field is titled Receiver
                        // in the sent messages tab, so the column's meaning depends on which list
                        // it shows.
                        __builder4.AddComponentParameter(68, "Title", "Sender");
                        __builder4.AddComponentParameter(69, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                __builder4.AddMarkupContent(70, "\r\n                        ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(71);
                        __builder4.AddComponentParameter(72, "Field", "Topic");
                        __builder4.AddComponentParameter(73, "Title", "Topic");
                        __builder4.AddComponentParameter(74, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                __builder4.AddMarkupContent(75, "\r\n                        ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(76);
                        __builder4.AddComponentParameter(77, "Field", "Payload");
                        __builder4.AddComponentParameter(78, "Title", "Payload");
                        __builder4.AddComponentParameter(79, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                __builder4.AddMarkupContent(80, "\r\n                        ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(81);
                        __builder4.AddComponentParameter(82, "Field", "Timestamp");
                        __builder4.AddComponentParameter(83, "Title", "Timestamp");
                        __builder4.AddComponentParameter(84, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                    }));
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(85, "\r\n            ");
                __builder2.OpenComponent<global::Telerik.Blazor.Components.TabStripTab>(86);
                __builder2.AddComponentParameter(87, "Title", "Latest Sent Messages");
                __builder2.AddAttribute(88, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Binds the SentMessages collection filled in OnInitializedAsync; this
                    // component never changes it after initialization, so the tab lists the
                    // messages known at that time.
                    global::__Blazor.DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Web.Status.TypeInference.CreateTelerikGrid_2<MqttClientMessage>(__builder3, 89, 90, SentMessages, 91, "70vh", 92, true, 93, true, 94, true, 95, false, 96, GridFilterMode.FilterMenu, 97, (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(98);
                        __builder4.AddComponentParameter(99, "Field", "ClientId");
                        __builder4.AddComponentParameter(100, "Title", "Receiver");
                        __builder4.AddComponentParameter(101, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                __builder4.AddMarkupContent(102, "\r\n                        ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(103);
                        __builder4.AddComponentParameter(104, "Field", "Topic");
                        __builder4.AddComponentParameter(105, "Title", "Topic");
                        __builder4.AddComponentParameter(106, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                __builder4.AddMarkupContent(107, "\r\n                        ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(108);
                        __builder4.AddComponentParameter(109, "Field", "Payload");
                        __builder4.AddComponentParameter(110, "Title", "Payload");
                        __builder4.AddComponentParameter(111, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                __builder4.AddMarkupContent(112, "\r\n                        ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(113);
                        __builder4.AddComponentParameter(114, "Field", "Timestamp");
                        __builder4.AddComponentParameter(115, "Title", "Timestamp");
                        __builder4.AddComponentParameter(116, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.FilterMenuType?>(FilterMenuType.CheckBoxList));
                        __builder4.CloseComponent();
                    }));
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        #region BLAZOR PARAMETERS
        [Parameter]
        public string AdditionalText { get; set; }

        /// <summary>
        /// Source of all data and of the ClientsConnectionChanged event. Blazor sets parameters
        /// before OnInitializedAsync runs. When it is null, the component subscribes to nothing and
        /// all three grids get null data.
        /// </summary>
        [Parameter]
        public MqttServerFeatureProvider FeatureProvider { get; set; }
        #endregion BLAZOR PARAMETERS

        /// <summary>
        /// Filled in OnInitializedAsync and afterwards refilled in place by
        /// ClientsConnectionChangedHandler with Clear and AddRange, so the grid keeps the same Data
        /// instance across updates.
        /// </summary>
        public DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes.ExtendedObservableCollection<MQTTnet.Server.MqttClientStatus> Clients { get; set; }

        /// <summary>
        /// Set once in OnInitializedAsync from GetLatestSentMessages; null when no FeatureProvider
        /// is given.
        /// </summary>
        public DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes.ExtendedObservableCollection<MqttClientMessage> SentMessages { get; set; }

        #region COMPONENT BASE OVERRIDES

        /// <summary>
        /// Runs once after the first parameters are set. The handler is attached before the first
        /// client fetch. If the handler fires while Clients is still null, its null-conditional
        /// Clear and AddRange do nothing, and Clients then comes only from this method's own fetch.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {


            if(this.FeatureProvider != null)
            {
                // Subscribe to event
                this.FeatureProvider.ClientsConnectionChanged += ClientsConnectionChangedHandler;

                // Blazor renders the component while this await is pending, so the first render
                // sees Clients and SentMessages still null.
                IList<MqttClientStatus> clients = await this.FeatureProvider.GetSubscribedClients();
                this.Clients = new Base.GUI.MvvmLib.DataTypes.ExtendedObservableCollection<MqttClientStatus>(clients);


                // GetLatestSentMessages is synchronous and returns an IEnumerable that is passed
                // straight to the collection constructor.
                IEnumerable<MqttClientMessage> sent_messages = this.FeatureProvider.GetLatestSentMessages();
                this.SentMessages = new Base.GUI.MvvmLib.DataTypes.ExtendedObservableCollection<MqttClientMessage>(sent_messages);

            }
        }
        #endregion COMPONENT BASE OVERRIDES

        #region PRIVATE METHODS
        /// <summary>
        /// async void matches the EventHandler signature. The provider's raise call does not wait
        /// for this refresh, and an exception thrown here is not returned to the raiser.
        /// </summary>
        private async void ClientsConnectionChangedHandler(object sender, EventArgs e)
        {
            if(this.FeatureProvider != null)
            {
                // The clients are fetched before InvokeAsync, so only the collection update and
                // the rerender run on the component's dispatcher.
                IList<MqttClientStatus> clients = await this.FeatureProvider.GetSubscribedClients();
                // The event may be raised outside Blazor's synchronization context, and
                // InvokeAsync runs the update there. Clear, AddRange and StateHasChanged run
                // together in one dispatched call, so no render sees the list emptied but not yet
                // refilled.
                await InvokeAsync(() =>
                {
                    // Null-conditional because the event can arrive before OnInitializedAsync has
                    // assigned Clients.
                    this.Clients?.Clear();
                    this.Clients?.AddRange(clients);
                    // Needed because this change comes from a provider event rather than a Blazor
                    // UI event, and only a UI event would trigger the rerender automatically.
                    StateHasChanged();
                });
            }
        }
        #endregion PRIVATE METHODS

        #region IDispossable INTERFACE METHODS
        /// <summary>
        /// Detaches the handler so that the provider no longer holds a reference to this component
        /// through its event and does not call into it after disposal. When FeatureProvider is null
        /// there is nothing to detach.
        /// </summary>
        public void Dispose()
        {
            if(this.FeatureProvider != null)
            {
                this.FeatureProvider.ClientsConnectionChanged -= ClientsConnectionChangedHandler;
            }
        }
        #endregion IDispossable INTERFACE METHODS
    }
}
