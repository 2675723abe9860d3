// Type-inference helper the Razor compiler emits beside OpcUaBrowser's generated code (missing from the decompiled file).
namespace __Blazor.DORLELIO.Library.BlazorComponents.OPCUA.OpcUaBrowser.OpcUaBrowser
{
    /// <summary>
    /// Lets the generated render code create a TelerikGrid&lt;TItem&gt; whose TItem is inferred
    /// from the Data argument instead of being written out.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Each argument comes with its own sequence number, which the render tree uses to match
        /// frames between renders; all four parameters must be added between OpenComponent and
        /// CloseComponent.
        /// </summary>
        public static void CreateTelerikGrid_0<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.Boolean __arg2, int __seq3, global::Microsoft.AspNetCore.Components.RenderFragment __arg3)
        {
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
            __builder.AddComponentParameter(__seq0, "Data", __arg0);
            __builder.AddComponentParameter(__seq1, "Width", __arg1);
            __builder.AddComponentParameter(__seq2, "Resizable", __arg2);
            __builder.AddComponentParameter(__seq3, "GridColumns", __arg3);
            __builder.CloseComponent();
        }
    }
}
