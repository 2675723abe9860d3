/*
 * Shows a board image with its clips drawn as draggable circles in an SVG layer laid over the
 * image, plus a curved-arrow SVG component. On initialization the page fills the board combo box
 * from the master data. When the user clicks Load, the board's base64 image is streamed to
 * JavaScript, the rendered pixel size is read back, and each clip's fractional position is scaled
 * to pixels before the clips are copied into the collection the SVG layer renders. Drag, mouse and
 * touch events on the SVG are forwarded to the injected MouseService or move a clip directly.
 * Every failure is reported through the cascaded MainLayout and does nothing if that layout is
 * absent.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Web.Data;
using DORLELIO.Cliptest.Web.Shared;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace DORLELIO.Cliptest.Web.Pages
{
    /// <summary>
    /// Page component whose markup is built by hand in BuildRenderTree; the page's state lives in
    /// the properties below and is changed by the event handlers and LoadImageAsync.
    /// </summary>
    [Route("/clippositioning")]
    public class Clippositioning : ComponentBase
    {
        [CascadingParameter(Name = "MainLayout")]
        public MainLayout? MainLayout { get; set; }

        [Inject]
        private MouseService mouseSrv { get; set; }

        [Inject]
        private IJSRuntime JS { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        /// <summary>
        /// Clips currently drawn on the SVG layer; it is filled only by LoadImageAsync and starts
        /// empty, so the layer shows no clips until Load is clicked.
        /// </summary>
        private ExtendedObservableCollection<DORLELIO.Cliptest.Base.DataTypes.Clip> Clips = new ExtendedObservableCollection<DORLELIO.Cliptest.Base.DataTypes.Clip>();

        /// <summary>
        /// Stays null when the master data has no boards or initialization throws, so the combo box
        /// then receives null data.
        /// </summary>
        public ExtendedObservableCollection<string> AvailableBoards { get; set; }

        public string SelectedBoard { get; set; }

        /// <summary>
        /// Rendered pixel size of the image element, read back from JavaScript after loading; used
        /// as the scale for the clip positions.
        /// </summary>
        public int ImageWidth { get; set; }

        public int ImageHeight { get; set; }


        /// <summary>
        /// Sequence numbers are fixed literals so the renderer can diff frames by position; the
        /// clip loop reuses 64 to 74 on every iteration, which is allowed because each iteration is
        /// a sibling of the same region.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(builder2 => builder2.AddContent(2, "Clip Positioning")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n");
            builder.AddMarkupContent(4, "<h1>Clip Positioning</h1>\r\n\r\n\r\n");

            builder.OpenComponent<TelerikStackLayout>(5);
            builder.AddComponentParameter(6, "Width", "33%");
            builder.AddComponentParameter(7, "Orientation", StackLayoutOrientation.Horizontal);
            builder.AddComponentParameter(8, "VerticalAlign", StackLayoutVerticalAlign.Stretch);
            builder.AddComponentParameter(9, "HorizontalAlign", StackLayoutHorizontalAlign.Center);
            builder.AddComponentParameter(10, "Spacing", "15px");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.AddMarkupContent(12, "<div>Board: </div>\r\n    ");

                builder2.OpenComponent<TelerikComboBox<string, string>>(13);
                builder2.AddComponentParameter(14, "Data", AvailableBoards);
                builder2.AddComponentParameter(15, "Width", "100%");
                builder2.AddComponentParameter(16, "Value", SelectedBoard);
                // Two-way binding for the combo box: ValueChanged writes the choice back into
                // SelectedBoard and ValueExpression names the bound property.
                builder2.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedBoard = value));
                builder2.AddComponentParameter(18, "ValueExpression", (Expression<Func<string>>)(() => SelectedBoard));
                builder2.CloseComponent();

                builder2.AddMarkupContent(19, "\r\n    ");

                builder2.OpenComponent<TelerikButton>(20);
                builder2.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadImageAsync));
                builder2.AddAttribute(22, "ChildContent", (RenderFragment)(builder3 => builder3.AddContent(23, "Load")));
                builder2.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(24, "\r\n\r\n");

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "row mt-2");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "col");

            builder.OpenComponent<TelerikGridLayout>(29);
            builder.AddComponentParameter(30, "Class", "grid-layout");
            builder.AddAttribute(31, "GridLayoutColumns", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<GridLayoutColumn>(32);
                builder2.AddComponentParameter(33, "Width", "100%");
                builder2.CloseComponent();
            }));
            builder.AddAttribute(34, "GridLayoutRows", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<GridLayoutRow>(35);
                builder2.CloseComponent();
                builder2.AddMarkupContent(36, "\r\n                ");
                builder2.OpenComponent<GridLayoutRow>(37);
                builder2.CloseComponent();
                builder2.AddMarkupContent(38, "\r\n                ");
                builder2.OpenComponent<GridLayoutRow>(39);
                builder2.CloseComponent();
            }));
            // Both grid items are placed at row 1, column 1, so the SVG layer sits on top of the
            // image and clip coordinates share the image's pixel space.
            builder.AddAttribute(40, "GridLayoutItems", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<GridLayoutItem>(41);
                builder2.AddComponentParameter(42, "Row", (int?)1);
                builder2.AddComponentParameter(43, "Column", (int?)1);
                builder2.AddComponentParameter(44, "Class", "gridlayout-row");
                builder2.AddAttribute(45, "ChildContent", (RenderFragment)(builder3 =>
                    builder3.AddMarkupContent(46, "<img id=\"image\" width=\"100%\">")));
                builder2.CloseComponent();

                builder2.AddMarkupContent(47, "\r\n\r\n                ");

                builder2.OpenComponent<GridLayoutItem>(48);
                builder2.AddComponentParameter(49, "Row", (int?)1);
                builder2.AddComponentParameter(50, "Column", (int?)1);
                builder2.AddComponentParameter(51, "Class", "gridlayout-row");
                builder2.AddAttribute(52, "ChildContent", (RenderFragment)(builder3 =>
                {
                    builder3.OpenElement(53, "svg");
                    builder3.AddAttribute(54, "color", "#FF0000");
                    builder3.AddAttribute(55, "width", "100%");
                    builder3.AddAttribute(56, "height", "100%");
                    builder3.AddAttribute(57, "xmlns", "http://www.w3.org/2000/svg");
                    // Plain clicks may reposition a waiting clip; mouse moves and mouse-up go to
                    // MouseService, and touch moves and touch end are turned into mouse-style
                    // calls so dragging also works on touch screens.
                    builder3.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => Clicked(this, e)));
                    builder3.AddAttribute(59, "onmousemove", EventCallback.Factory.Create<MouseEventArgs>(this, e => mouseSrv.FireMove(this, e)));
                    builder3.AddAttribute(60, "ontouchmove", EventCallback.Factory.Create<TouchEventArgs>(this, e => TouchMove(this, e)));
                    builder3.AddAttribute(61, "ontouchend", EventCallback.Factory.Create<TouchEventArgs>(this, e => TouchEnd(this, e)));
                    builder3.AddAttribute(62, "onmouseup", EventCallback.Factory.Create<MouseEventArgs>(this, e => mouseSrv.FireUp(this, e)));
                    builder3.AddMarkupContent(63, "<style>\r\n                            text {\r\n                                -webkit-user-select: none;\r\n                                -moz-user-select: none;\r\n                                -ms-user-select: none;\r\n                                user-select: none;\r\n                                font-family: \"Helvetica Neue\", Helvetica, Arial, sans-serif;\r\n                                fill: #333333;\r\n                            }\r\n\r\n                            .clip-title {\r\n                                fill: #fff;\r\n                                pointer-events: none !important;\r\n                            }\r\n\r\n                            .clip {\r\n                                fill: #ff0000;\r\n                                opacity: 0.5;\r\n                                stroke: #fff;\r\n                                stroke-width: 1;\r\n                            }\r\n                        </style>");

                    foreach (var clip in Clips)
                    {
                        // Both styles are computed per clip but do not depend on the clip, so
                        // every clip gets the same circle and text style.
                        string currStyleCircle = GetConditionalClipStyle(true);
                        string currStyleText = GetConditionalClipStyle(false);

                        // Draggable receives the clip's pixel position and writes drag results
                        // straight back into the clip through the XChanged and YChanged callbacks.
                        builder3.OpenComponent<Draggable>(64);
                        builder3.AddComponentParameter(65, "X", clip.Left);
                        builder3.AddComponentParameter(66, "XChanged", EventCallback.Factory.Create<double>(this, value => clip.Left = value));
                        builder3.AddComponentParameter(67, "Y", clip.Top);
                        builder3.AddComponentParameter(68, "YChanged", EventCallback.Factory.Create<double>(this, value => clip.Top = value));
                        builder3.AddAttribute(69, "ChildContent", (RenderFragment)(builder4 =>
                        {
                            builder4.OpenComponent<Clip>(70);
                            // The circle shows the clip's LED value as its label, with a fixed
                            // radius of 25.
                            builder4.AddComponentParameter(71, "Label", clip.LED.ToString());
                            builder4.AddComponentParameter(72, "Radius", 25);
                            builder4.AddComponentParameter(73, "CircleStyle", currStyleCircle);
                            builder4.AddComponentParameter(74, "TextStyle", currStyleText);
                            builder4.CloseComponent();
                        }));
                        builder3.CloseComponent();
                    }

                    builder3.CloseElement();
                }));
                builder2.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs synchronously despite being async; on an empty board list it reports an error and
        /// leaves AvailableBoards null, otherwise the first board title becomes the default
        /// selection.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                MasterData masterData = StaticProcessor.GetInstance().GetMasterData();
                if (!masterData.Boards.Any())
                {
                    MainLayout?.ShowError("No boards found in masterdata");
                    return;
                }

                AvailableBoards = new ExtendedObservableCollection<string>(masterData.Boards.Select(b => b.Title));
                SelectedBoard = AvailableBoards.FirstOrDefault();
            }
            catch (Exception ex)
            {
                MainLayout?.ShowError(ex.ToString());
            }
        }

        /// <summary>
        /// Only the first touch point is used; its fractional client coordinates are rounded to
        /// whole numbers, e.g. 12.6 becomes 13, and passed to MouseService as a mouse move.
        /// </summary>
        public void TouchMove(object obj, TouchEventArgs evt)
        {
            mouseSrv.FireMove(this, new MouseEventArgs { ClientX = (int)Math.Round(evt.Touches[0].ClientX), ClientY = (int)Math.Round(evt.Touches[0].ClientY) });
        }
        /// <summary>
        /// Ends a touch drag by signalling a leave to MouseService with null sender and arguments.
        /// </summary>
        public void TouchEnd(object obj, TouchEventArgs evt)
        {
            mouseSrv.FireLeave(null, null);
        }
        /// <summary>
        /// Decodes the board's base64 image into a memory stream; any error, including a null board
        /// or invalid base64, is shown and yields null so the caller stops.
        /// </summary>
        private async Task<Stream> GetImageStreamAsync(DORLELIO.Cliptest.Base.DataTypes.Board board)
        {
            try
            {
                string imageString = StaticProcessor.GetInstance().GetImage(board.ImageId);
                return new MemoryStream((Convert.FromBase64String(imageString)));
            }
            catch(Exception ex)
            {
                MainLayout?.ShowError(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Moves the first clip still near the origin, with Left and Top both below 10, to the
        /// clicked point in the SVG's own coordinates; if no clip is there the click is ignored.
        /// </summary>
        public void Clicked(Object obj, MouseEventArgs evt)
        {
            var clip = Clips.FirstOrDefault(c => c.Left < 10 && c.Top < 10);
            if (clip is null) return;

            clip.Left = evt.OffsetX;
            clip.Top = evt.OffsetY;
        }

        /// <summary>
        /// Loads the selected board: finds it by title, streams its image to the page, waits for
        /// the image to get a height, scales the clip positions to pixels, then replaces the
        /// rendered clips and asks for a re-render.
        /// </summary>
        private async Task LoadImageAsync()
        {
            try
            {
                var selectedBoard = DORLELIO.Cliptest.Service.Runtime.StaticProcessor.GetInstance().GetMasterData().Boards.FirstOrDefault(b => b.Title == SelectedBoard);
                string elementId = "image";
                // A null stream means the error was already shown, so loading ends here with the
                // existing clips left in place.
                if (await GetImageStreamAsync(selectedBoard) is not { } stream) return;
                // The stream reference is disposed when the method returns, after JavaScript has
                // read the stream.
                using var streamRef = new DotNetStreamReference(stream);

                await JS.InvokeVoidAsync("setImage", elementId, streamRef);

                // Get the height of an element from JavaScript.
                var imageHeight = await JS.InvokeAsync<object>("BlazorJSFunctions.GetElementHeight", elementId);
                var imageWidth = await JS.InvokeAsync<object>("BlazorJSFunctions.GetElementWidth", elementId);

                // InvokeAsync<object> yields a JsonElement, so the size is read with GetInt32; a
                // non-integer value throws and ends in the catch below.
                ImageHeight = ((System.Text.Json.JsonElement)imageHeight).GetInt32();
                // A height below 1 means the image has not laid out yet; the size is polled up to
                // five more times, 100 ms apart, so at most about half a second is added before
                // continuing with whatever size was read.
                for (int counter = 0; ImageHeight < 1 && counter < 5; counter++)  //wait till image load
                {
                    await Task.Delay(100);
                    imageHeight = await JS.InvokeAsync<object>("BlazorJSFunctions.GetElementHeight", elementId);
                    imageWidth = await JS.InvokeAsync<object>("BlazorJSFunctions.GetElementWidth", elementId);
                    ImageHeight = ((System.Text.Json.JsonElement)imageHeight).GetInt32();
                }

                // Width is converted only after the loop so that it comes from the same read as
                // the final height.
                ImageWidth = ((System.Text.Json.JsonElement)imageWidth).GetInt32();

                // position clips
                foreach (var clip in selectedBoard.Clips)
                {
                    clip.Left = getPosition(clip.Left, ImageWidth);
                    clip.Top = getPosition(clip.Top, ImageHeight);
                }

                // The collection is cleared and refilled instead of replaced, so the same instance
                // keeps being rendered.
                Clips.Clear();
                Clips.AddRange(selectedBoard.Clips);

                // Explicit re-render because the clips changed inside an awaited handler after
                // several JavaScript round trips.
                this.StateHasChanged();
            }
            catch (Exception ex)
            {
                MainLayout?.ShowError(ex.ToString());
            }
        }

        /// <summary>
        /// Scales a fraction to pixels and rounds to the nearest pixel, e.g. 0.25 of 800 gives 200
        /// and 0.3337 of 600 gives 200.22, which rounds to 200.
        /// </summary>
        private double getPosition(double percent, int size)
        {
            return Math.Round(percent * size);
        }


        /// <summary>
        /// Returns the inline circle style when circle is true, otherwise the text fill; an
        /// exception is shown and yields an empty style.
        /// </summary>
        private string GetConditionalClipStyle(bool circle)
        {
            try 
            { 
                if(circle ) 
                {
                    return $@"fill: #ff0000;{$@"opacity: 0.5;".Replace(",", ".")}stroke: #fff;stroke-width: 1;";
                }

                return $@"fill: #333333;";
            }
            catch (Exception ex)
            {
                MainLayout?.ShowError(ex.ToString());
                return String.Empty;
            }
        }
    }

    /// <summary>
    /// Draws a curved arrow from (X1,Y1) to (X2,Y2) as a cubic Bezier path whose control points
    /// push out from each end in the given directions.
    /// </summary>
    public class Connector : ComponentBase
    {
        [Parameter]
        public double X1 { get; set; }

        [Parameter]
        public double Y1 { get; set; }

        [Parameter]
        public double X2 { get; set; }

        [Parameter]
        public double Y2 { get; set; }

        [Parameter]
        public Direction Dir1 { get; set; } = Direction.Right;

        [Parameter]
        public Direction Dir2 { get; set; } = Direction.Left;

        /// <summary>
        /// Bezier control points, recomputed from the parameters in OnParametersSet before every
        /// render.
        /// </summary>
        private double c1x;
        private double c1y;
        private double c2x;
        private double c2y;

        /// <summary>
        /// Distance in pixels that each control point is offset from its end point.
        /// </summary>
        private const int coef = 70;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Defines the arrowhead marker with id 'head', which the path's marker-end refers to;
            // the marker is oriented automatically along the path's end.
            builder.AddMarkupContent(0, "<defs><marker id='head' orient=\"auto\" markerWidth='5' markerHeight='6' refX='0.1' refY='2'><path d='M0,0 V4 L2,2 Z' fill=\"black\"></path></marker></defs>\r\n");
            builder.OpenElement(1, "path");
            // Example: X1=100, Y1=50 with Dir1 Right gives control point (170, 50), and X2=300,
            // Y2=80 with Dir2 Left gives (230, 80), so the curve leaves rightward and enters from
            // the left.
            builder.AddAttribute(2, "d", $"M {X1} {Y1} C {c1x} {c1y}, {c2x} {c2y}, {X2} {Y2}");
            builder.AddAttribute(3, "stroke", "rgb(108, 117, 125)");
            builder.AddAttribute(4, "stroke-width", "1.5");
            builder.AddAttribute(5, "fill", "transparent");
            // Disables pointer events so the arrow never blocks clicks or drags on what lies
            // beneath it.
            builder.AddAttribute(6, "style", "pointer-events:none !important;");
            builder.AddAttribute(7, "marker-end", "url(#head)");
            builder.CloseElement();
        }

        /// <summary>
        /// Control points must be set here, before BuildRenderTree runs, so the path uses the
        /// current end points and directions.
        /// </summary>
        protected override void OnParametersSet()
        {
            c1x = cx(Dir1, X1);
            c1y = cy(Dir1, Y1);

            c2x = cx(Dir2, X2);
            c2y = cy(Dir2, Y2);
            base.OnParametersSet();
        }

        /// <summary>
        /// Only Right and Left move the x coordinate by coef; any other direction leaves x
        /// unchanged.
        /// </summary>
        private static double cx(Direction dir, double x)
        {

            switch (dir)
            {
                case Direction.Right:
                    return x + coef;
                case Direction.Left:
                    return x - coef;
            }

            return x;
        }

        /// <summary>
        /// Only Bottom and Top move the y coordinate, with Bottom adding coef because SVG y grows
        /// downward; any other direction leaves y unchanged.
        /// </summary>
        private static double cy(Direction dir, double y)
        {
            switch (dir)
            {
                case Direction.Bottom:
                    return y + coef;
                case Direction.Top:
                    return y - coef;
            }

            return y;
        }
    }
}
