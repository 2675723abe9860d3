// Stand-in for Telerik UI for Blazor: reads the child definitions (columns, tabs, actions, bindings) that a
// component's RenderFragment declares, in their order, without rendering them.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.RenderTree;

namespace Telerik.Blazor.Components
{
    internal static class Fragments
    {
        /// <summary>New instances of the given component types, their parameters set from the fragment's attributes.</summary>
        public static List<object> Read(RenderFragment fragment, params Type[] types)
        {
            var result = new List<object>();
            if (fragment == null) return result;
            using var builder = new RenderTreeBuilder();
            fragment(builder);
            var frames = builder.GetFrames();
            for (int i = 0; i < frames.Count; i++)
            {
                var frame = frames.Array[i];
                if (frame.FrameType != RenderTreeFrameType.Component || !types.Contains(frame.ComponentType)) continue;
                var parameters = new Dictionary<string, object>();
                for (int j = i + 1; j < frames.Count && frames.Array[j].FrameType == RenderTreeFrameType.Attribute; j++)
                    parameters[frames.Array[j].AttributeName] = frames.Array[j].AttributeValue;
                var item = Activator.CreateInstance(frame.ComponentType);
                ParameterView.FromDictionary(parameters).SetParameterProperties(item);
                result.Add(item);
            }
            return result;
        }

        public static List<T> Read<T>(RenderFragment fragment) => Read(fragment, typeof(T)).Cast<T>().ToList();
    }
}
