using Microsoft.AspNetCore.Components;
#nullable restore
namespace __Blazor.DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Web.Status
{
    #line hidden
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Components;
    using global::Microsoft.AspNetCore.Components.Web;
    using DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;

    internal static class TypeInference
    {
        public static void CreateTelerikGrid_0<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.Boolean __arg2, int __seq3, global::System.Boolean __arg3, int __seq4, global::System.Boolean __arg4, int __seq5, global::System.Boolean __arg5, int __seq6, global::Telerik.Blazor.GridFilterMode __arg6, int __seq7, global::Microsoft.AspNetCore.Components.RenderFragment __arg7)
        {
        __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
        __builder.AddComponentParameter(__seq0, "Data", __arg0);
        __builder.AddComponentParameter(__seq1, "Height", __arg1);
        __builder.AddComponentParameter(__seq2, "Resizable", __arg2);
        __builder.AddComponentParameter(__seq3, "Reorderable", __arg3);
        __builder.AddComponentParameter(__seq4, "Sortable", __arg4);
        __builder.AddComponentParameter(__seq5, "Groupable", __arg5);
        __builder.AddComponentParameter(__seq6, "FilterMode", __arg6);
        __builder.AddComponentParameter(__seq7, "GridColumns", __arg7);
        __builder.CloseComponent();
        }

        public static void CreateTelerikGrid_1<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.Boolean __arg2, int __seq3, global::System.Boolean __arg3, int __seq4, global::System.Boolean __arg4, int __seq5, global::System.Boolean __arg5, int __seq6, global::Telerik.Blazor.GridFilterMode __arg6, int __seq7, global::Microsoft.AspNetCore.Components.RenderFragment __arg7)
        {
        __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
        __builder.AddComponentParameter(__seq0, "Data", __arg0);
        __builder.AddComponentParameter(__seq1, "Height", __arg1);
        __builder.AddComponentParameter(__seq2, "Resizable", __arg2);
        __builder.AddComponentParameter(__seq3, "Reorderable", __arg3);
        __builder.AddComponentParameter(__seq4, "Sortable", __arg4);
        __builder.AddComponentParameter(__seq5, "Groupable", __arg5);
        __builder.AddComponentParameter(__seq6, "FilterMode", __arg6);
        __builder.AddComponentParameter(__seq7, "GridColumns", __arg7);
        __builder.CloseComponent();
        }

        public static void CreateTelerikGrid_2<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.Boolean __arg2, int __seq3, global::System.Boolean __arg3, int __seq4, global::System.Boolean __arg4, int __seq5, global::System.Boolean __arg5, int __seq6, global::Telerik.Blazor.GridFilterMode __arg6, int __seq7, global::Microsoft.AspNetCore.Components.RenderFragment __arg7)
        {
        __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
        __builder.AddComponentParameter(__seq0, "Data", __arg0);
        __builder.AddComponentParameter(__seq1, "Height", __arg1);
        __builder.AddComponentParameter(__seq2, "Resizable", __arg2);
        __builder.AddComponentParameter(__seq3, "Reorderable", __arg3);
        __builder.AddComponentParameter(__seq4, "Sortable", __arg4);
        __builder.AddComponentParameter(__seq5, "Groupable", __arg5);
        __builder.AddComponentParameter(__seq6, "FilterMode", __arg6);
        __builder.AddComponentParameter(__seq7, "GridColumns", __arg7);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
