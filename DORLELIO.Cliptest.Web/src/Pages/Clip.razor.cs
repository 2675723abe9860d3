/*
 * Renders an SVG circle followed by a text label, with no svg element of its own, so it must sit
 * inside one. Each parameter falls back to a default when unset: Label to "#", Radius to 25, and
 * both styles to an empty string.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DORLELIO.Cliptest.Web.Pages {
    public class Clip : ComponentBase
    {
        private string label;
        [Parameter] public string Label {
            get { return label ?? "#"; }
            set { label = value; }
        }
        private int radius;
        [Parameter] public int Radius {
            // Any value below 1 falls back to 25. For example, Radius = 0 or -4 renders r="25",
            // while Radius = 3 renders r="3".
            get { return (radius >= 1) ? radius : 25; }
            set { radius = value; }
        }

        private string circleStyle;
        [Parameter] public string CircleStyle {
            get { return circleStyle??""; }
            set { circleStyle = value; }
        }
        private string textStyle;
        [Parameter] public string TextStyle {
            get { return textStyle??""; }
            set { textStyle = value; }
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "circle");
            __builder.AddAttribute(1, "r", Radius);
            __builder.AddAttribute(2, "style", CircleStyle);
            __builder.CloseElement();
            __builder.OpenElement(3, "text");
            // Neither element sets a position, so both sit at the local origin. These two
            // attributes centre the text horizontally and vertically on that point, which is the
            // circle's centre.
            __builder.AddAttribute(4, "text-anchor", "middle");
            __builder.AddAttribute(5, "alignment-baseline", "central");
            __builder.AddAttribute(6, "style", TextStyle);
            __builder.AddContent(7, Label);
            __builder.CloseElement();
        }
    }
}
