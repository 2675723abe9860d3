/*
 * A Blazor component that renders one inline SVG picture, made of groups labelled clip, kabel and
 * arrow, and can move the kabel group in steps by re-rendering on a timer. A change of the Animate
 * parameter flips a shared running flag through ToggleAnimation. That method's loop steps
 * _cablePos, waits AnimationDelay milliseconds and asks for a re-render. BuildRenderTree writes
 * the outer elements and the moving group frame by frame, and inserts the fixed shapes from markup
 * strings built once per type by small helpers. Dispose clears the running flag, so the loop
 * leaves at its next check.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DORLELIO.Cliptest.Web.Pages
{
    /// <summary>
    /// Holds per-instance animation state, while all SVG markup strings are static and shared by
    /// every instance of the component.
    /// </summary>
    public class ClipAnimationEmptytest : ComponentBase, IDisposable
    {
        private bool animate;
        private int animationDelay;
        private string height;
        private string width;

        /// <summary>
        /// Horizontal offset of the kabel group in its local coordinates, always kept between -30
        /// and 70 by the loop. It starts at 0, so the first run begins in the middle of that range.
        /// </summary>
        private int _cablePos;
        /// <summary>
        /// Running flag shared by the loop, the Animate setter (through ToggleAnimation) and
        /// Dispose. The loop keeps going only while it is true.
        /// </summary>
        private bool _isAnimating;

        [Parameter]
        public bool Animate
        {
            get { return animate; }
            set
            {
                // Blazor calls parameter setters on every parent render, so this guard keeps a
                // repeated equal value from flipping the running flag again and stopping or
                // restarting the loop.
                if (animate != value)
                {
                    animate = value;
                    // The returned Task is not awaited. The setter returns right after the loop's
                    // first await, and the loop goes on in the background on the component's
                    // dispatcher.
                    ToggleAnimation();
                }
            }
        }

        [Parameter]
        public int AnimationDelay
        {
            // Negative delays are read as 0 because Task.Delay rejects negative values other than
            // -1, which means wait forever. For example, a stored -5 gives a 0 ms wait per step.
            get { return (animationDelay >= 0) ? animationDelay : 0; }
            set { animationDelay = value; }
        }

        [Parameter]
        public string Height
        {
            // Only null falls back to 150px. An empty string is kept and leaves the CSS height
            // declaration empty.
            get { return height ?? "150px"; }
            set { height = value; }
        }

        [Parameter]
        public string Width
        {
            // Same fallback rule as Height: null becomes 150px and any other string, empty
            // included, is used as given.
            get { return width ?? "150px"; }
            set { width = value; }
        }

        /// <summary>
        /// Ends any running loop when the component is removed from the page.
        /// </summary>
        public void Dispose()
        {
            _isAnimating = false;
        }

        /// <summary>
        /// Flips _isAnimating instead of copying Animate. The first change starts the loop and the
        /// next one stops it. Running inside InvokeAsync puts the loop on the renderer's
        /// dispatcher, so StateHasChanged is called from the right context.
        /// </summary>
        private async Task ToggleAnimation() =>
            await InvokeAsync(async () =>
            {
                try
                {
                    // A false result here means a loop started earlier is asked to stop. That loop
                    // notices at its next while check, after its current delay and render.
                    _isAnimating = !_isAnimating;

                    while (_isAnimating)
                    {
                        // Wraps the offset once it reaches the top of its range. For example, 69
                        // becomes 70 on one step and -30 on the next. A full cycle is 101 frames:
                        // 100 single steps from -30 up to 70 plus the jump back.
                        if (_cablePos >= 70)
                        {
                            _cablePos = -30;
                        }
                        else
                        {
                            _cablePos++;
                            
                        }

                        // Sets the frame rate. With a 0 ms delay, Task.Delay returns an already
                        // completed task and does not give up the dispatcher by itself.
                        await Task.Delay(AnimationDelay);
                        // Lets other work queued on the dispatcher run between frames, including
                        // the Animate setter and rendering. This matters most when the delay is 0,
                        // because the loop would otherwise keep the dispatcher busy.
                        await Task.Yield();

                        // Asks for a re-render so BuildRenderTree emits the new translate value.
                        // This runs once more after Dispose if disposal happened during the wait,
                        // because the flag is checked only afterwards.
                        StateHasChanged();
                    }
                }
                catch (Exception) { }
            });

        /// <summary>
        /// Builds a tree that is the same on every call except the kabel group's transform, so each
        /// re-render sends only that one attribute change to the page.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals that rise in step with source order. Blazor's
            // diff uses them to match frames between renders, so they must stay unique and must
            // not be computed at run time.
            builder.OpenElement(0, "div");
            // Height and Width set only the outer div. The SVG inside scales to fit it through its
            // viewBox.
            builder.AddAttribute(1, "style", "height: " + Height + "; width: " + Width + ";");

            builder.OpenElement(2, "svg");
            builder.AddAttribute(3, "xmlns:dc", "http://purl.org/dc/elem ents/1.1/");
            builder.AddAttribute(4, "xmlns:cc", "http://creativecommons.org/ns#");
            builder.AddAttribute(5, "xmlns:rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            builder.AddAttribute(6, "xmlns:svg", "http://www.w3.org/2000/svg");
            builder.AddAttribute(7, "xmlns", "http://www.w3.org/2000/svg");
            builder.AddAttribute(8, "xmlns:xlink", "http://www.w3.org/1999/xlink");
            builder.AddAttribute(9, "xmlns:sodipodi", "http://sodipodi.sourceforge.net/DTD/sodipodi-0.dtd");
            builder.AddAttribute(10, "xmlns:inkscape", "http://www.inkscape.org/namespaces/inkscape");
            builder.AddAttribute(11, "id", "svg2");
            builder.AddAttribute(12, "class", "svg");
            // The drawing uses a 150 by 150 coordinate space. With meet and xMidYMid, it scales
            // evenly to fit the available box and is centred along the longer side.
            builder.AddAttribute(13, "viewBox", "0 0 150 150");
            builder.AddAttribute(14, "preserveAspectRatio", "xMidYMid meet");
            builder.AddAttribute(15, "sodipodi:version", "0.32");
            builder.AddAttribute(16, "inkscape:version", "0.91 r13725");
            builder.AddAttribute(17, "version", "1.0");
            builder.AddAttribute(18, "sodipodi:docname", "emptytest-running.svg");
            builder.AddAttribute(19, "inkscape:output_extension", "org.inkscape.output.svg.inkscape");
            builder.AddAttribute(20, "inkscape:export-filename", "D:\\Users\\jdoe\\Desktop\\cliptest-nio.png");
            builder.AddAttribute(21, "inkscape:export-xdpi", "90");
            builder.AddAttribute(22, "inkscape:export-ydpi", "90");

            // Each AddMarkupContent call inserts a raw markup string as a single frame. These
            // three strings are static, so the diff finds them unchanged on every animation frame.
            builder.AddMarkupContent(23, DefsMarkup);
            builder.AddMarkupContent(24, NamedViewMarkup);
            builder.AddMarkupContent(25, MetadataMarkup);

            builder.OpenElement(26, "g");
            builder.AddAttribute(27, "inkscape:label", "Livello 1");
            builder.AddAttribute(28, "inkscape:groupmode", "layer");
            builder.AddAttribute(29, "id", "layer1");
            // Outer layer offset. Together with the scale and rotation of the two nested groups
            // below, it places the drawn parts inside the 150 by 150 view.
            builder.AddAttribute(30, "transform", "translate(70.141203,48.647206)");

            builder.OpenElement(31, "g");
            builder.AddAttribute(32, "id", "g2614");
            // Uniform scale of about 0.56 plus an offset. One unit of _cablePos therefore moves
            // the cable by about 0.56 viewBox units.
            builder.AddAttribute(33, "transform", "matrix(0.5608282,0,0,0.5608282,-47.062985,1.826003)");

            builder.OpenElement(34, "g");
            builder.AddAttribute(35, "id", "g2667");
            // A 90 degree rotation that maps a local point (x, y) to (y, -x). A growing _cablePos,
            // which is a local x shift, therefore moves the cable towards negative y in the parent
            // group.
            builder.AddAttribute(36, "transform", "matrix(0,-1,1,0,-30.751065,49.249596)");

            // The clip shapes come before the kabel group, and SVG paints later content on top, so
            // the cable is drawn over the clip.
            builder.AddMarkupContent(37, ClipMarkup);

            builder.OpenElement(38, "g");
            builder.AddAttribute(39, "id", "kabel");
            // The only value that changes between renders. For example, _cablePos of -12 gives
            // translate(-12,0). int.ToString prints no decimals, so the attribute always holds a
            // whole-number offset.
            builder.AddAttribute(40, "transform", "translate(" + _cablePos.ToString() + ",0)");
            builder.AddAttribute(41, "inkscape:label", "kabel");
            builder.AddMarkupContent(42, CableMarkup);
            // Closes only the kabel group, so the arrow below is not moved by the cable offset but
            // is still rotated and scaled with its parent groups.
            builder.CloseElement();

            // Whitespace only, added between elements for readable markup. It does not change what
            // is drawn.
            builder.AddMarkupContent(43, NewLine(20));
            // The arrow is the last child of the rotated group, so it paints above both the clip
            // and the cable.
            builder.AddMarkupContent(44, ArrowMarkup);

            // The five closes end, in order, the rotated group g2667, the scaled group g2614, the
            // layer group, the svg and the div. They must match the five elements still open at
            // this point.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Returns a CRLF followed by the given number of spaces. For example, NewLine(12) is two
        /// line-break characters plus 12 spaces. It is used only to format the emitted markup.
        /// </summary>
        private static string NewLine(int indent) => "\r\n" + new string(' ', indent);

        /// <summary>
        /// Emits one perspective element per id, all with the same fixed attributes, joined by
        /// NewLine(12). With no ids it returns an empty string.
        /// </summary>
        private static string UnitPerspectives(params string[] ids) =>
            string.Join(NewLine(12), ids.Select(id =>
                "<inkscape:perspective id=\"" + id + "\" inkscape:persp3d-origin=\"0.5 : 0.33333333 : 1\" inkscape:vp_z=\"1 : 0.5 : 1\" inkscape:vp_y=\"0 : 1000 : 0\" inkscape:vp_x=\"0 : 0.5 : 1\" sodipodi:type=\"inkscape:persp3d\"></inkscape:perspective>"));

        /// <summary>
        /// Wraps the given values in a rect turned by 90 degrees through matrix(0,1,-1,0,0,0), so x
        /// and y are in the turned coordinate space. The values are placed inside double-quoted
        /// attributes as given, so they must not contain a double quote.
        /// </summary>
        private static string RotatedRect(string id, string x, string y, string width, string height, string style) =>
            "<rect transform=\"matrix(0,1,-1,0,0,0)\" y=\"" + y + "\" x=\"" + x + "\" height=\"" + height + "\" width=\"" + width + "\" id=\"" + id + "\" style=\"" + style + "\"></rect>";

        /// <summary>
        /// Builds one rounded stripe rectangle with fixed size, corner radius x, black fill and a
        /// slight rotation matrix. Only the vertical corner radius, the position and the id vary
        /// per call.
        /// </summary>
        private static string CableStripe(string id, string ry, string y, string x) =>
            "<rect ry=\"" + ry + "\" rx=\"15.139694\" transform=\"matrix(0.04786512,0.99885381,-0.99885381,0.04786512,0,0)\" y=\"" + y + "\" x=\"" + x + "\" height=\"1.809464\" width=\"30.279388\" id=\"" + id + "\" style=\"fill:#000000;fill-opacity:1;stroke:none\"></rect>";

        /// <summary>
        /// Shared by the black clip rectangles and the last cable rect. CableStripe writes the same
        /// style text inline.
        /// </summary>
        private const string BlackFill = "fill:#000000;fill-opacity:1;stroke:none";

        /// <summary>
        /// Used by the two dark grey cable rectangles rect3823 and rect3823-8.
        /// </summary>
        private const string DarkGreyFill = "fill:#323232;fill-opacity:1;stroke:none";

        /// <summary>
        /// One long style string kept as a const so both arrow-head paths share identical text. Its
        /// only visible effect is a solid black evenodd fill with no stroke.
        /// </summary>
        private const string ArrowHeadStyle =
            "color:#000000;font-style:normal;font-variant:normal;font-weight:normal;font-stretch:normal;font-size:medium;line-height:normal;font-family:sans-serif;" +
            "text-indent:0;text-align:start;text-decoration:none;text-decoration-line:none;text-decoration-style:solid;text-decoration-color:#000000;" +
            "letter-spacing:normal;word-spacing:normal;text-transform:none;direction:ltr;block-progression:tb;writing-mode:lr-tb;baseline-shift:baseline;" +
            "text-anchor:start;white-space:normal;clip-rule:nonzero;display:inline;overflow:visible;visibility:visible;opacity:1;isolation:auto;" +
            "mix-blend-mode:normal;color-interpolation:sRGB;color-interpolation-filters:linearRGB;solid-color:#000000;solid-opacity:1;fill:#000000;" +
            "fill-opacity:1;fill-rule:evenodd;stroke:none;stroke-width:7.13230896;stroke-linecap:square;stroke-linejoin:miter;stroke-miterlimit:4;" +
            "stroke-dasharray:none;stroke-dashoffset:0;stroke-opacity:1;color-rendering:auto;image-rendering:auto;shape-rendering:auto;" +
            "text-rendering:auto;enable-background:accumulate";

        /// <summary>
        /// Built once when the type is first used, from gradient and perspective definitions joined
        /// by NewLine(12) and wrapped in a defs element. Items inside defs are not drawn by
        /// themselves; they take effect only when referenced by id.
        /// </summary>
        private static readonly string DefsMarkup =
            "<defs id=\"defs4\">" +
            string.Join(NewLine(12), new[]
            {
                "<linearGradient id=\"linearGradient3833\"><stop style=\"stop-color:#000000;stop-opacity:1;\" offset=\"0\" id=\"stop3835\"></stop>" + NewLine(16) +
                "<stop style=\"stop-color:#444444;stop-opacity:1;\" offset=\"1\" id=\"stop3837\"></stop></linearGradient>",

                "<linearGradient id=\"linearGradient3811\"><stop style=\"stop-color:#808080;stop-opacity:1;\" offset=\"0\" id=\"stop3813\"></stop>" + NewLine(16) +
                "<stop style=\"stop-color:#c9c9c9;stop-opacity:1;\" offset=\"1\" id=\"stop3815\"></stop></linearGradient>",

                "<linearGradient id=\"linearGradient3801\"><stop style=\"stop-color:#800000;stop-opacity:1;\" offset=\"0\" id=\"stop3803\"></stop>" + NewLine(16) +
                "<stop id=\"stop3809\" offset=\"0.5\" style=\"stop-color:#800000;stop-opacity:0.49803922;\"></stop>" + NewLine(16) +
                "<stop style=\"stop-color:#800000;stop-opacity:1;\" offset=\"1\" id=\"stop3805\"></stop></linearGradient>",

                "<linearGradient id=\"linearGradient3783\"><stop style=\"stop-color:#acacac;stop-opacity:1;\" offset=\"0\" id=\"stop3785\"></stop>" + NewLine(16) +
                "<stop id=\"stop3791\" offset=\"0.5\" style=\"stop-color:#d5d5d5;stop-opacity:1;\"></stop>" + NewLine(16) +
                "<stop style=\"stop-color:#acacac;stop-opacity:1;\" offset=\"1\" id=\"stop3787\"></stop></linearGradient>",

                "<inkscape:perspective sodipodi:type=\"inkscape:persp3d\" inkscape:vp_x=\"0 : 24 : 1\" inkscape:vp_y=\"0 : 1000 : 0\" inkscape:vp_z=\"48 : 24 : 1\" inkscape:persp3d-origin=\"24 : 16 : 1\" id=\"perspective84\"></inkscape:perspective>",

                "<inkscape:perspective id=\"perspective2464\" inkscape:persp3d-origin=\"372.04724 : 350.78739 : 1\" inkscape:vp_z=\"744.09448 : 526.18109 : 1\" inkscape:vp_y=\"0 : 1000 : 0\" inkscape:vp_x=\"0 : 526.18109 : 1\" sodipodi:type=\"inkscape:persp3d\"></inkscape:perspective>",

                "<inkscape:perspective sodipodi:type=\"inkscape:persp3d\" inkscape:vp_x=\"0 : 526.18109 : 1\" inkscape:vp_y=\"0 : 1000 : 0\" inkscape:vp_z=\"744.09448 : 526.18109 : 1\" inkscape:persp3d-origin=\"372.04724 : 350.78739 : 1\" id=\"perspective2456\"></inkscape:perspective>",

                "<inkscape:perspective sodipodi:type=\"inkscape:persp3d\" inkscape:vp_x=\"0 : 526.18109 : 1\" inkscape:vp_y=\"0 : 1000 : 0\" inkscape:vp_z=\"744.09448 : 526.18109 : 1\" inkscape:persp3d-origin=\"372.04724 : 350.78739 : 1\" id=\"perspective2439\"></inkscape:perspective>",

                "<linearGradient id=\"linearGradient7101\"><stop style=\"stop-color:#babdb6;stop-opacity:1\" offset=\"0\" id=\"stop7103\"></stop>" + NewLine(16) +
                "<stop style=\"stop-color:#ffffff;stop-opacity:1\" offset=\"1\" id=\"stop7105\"></stop></linearGradient>",

                "<linearGradient id=\"linearGradient6979\"><stop id=\"stop6981\" offset=\"0\" style=\"stop-color:#888a85;stop-opacity:1;\"></stop>" + NewLine(16) +
                "<stop id=\"stop6983\" offset=\"1\" style=\"stop-color:#555753;stop-opacity:1\"></stop></linearGradient>",

                "<inkscape:perspective id=\"perspective59\" inkscape:persp3d-origin=\"24 : 16 : 1\" inkscape:vp_z=\"-462 : 95 : 1\" inkscape:vp_y=\"6.1230318e-14 : 1000 : 0\" inkscape:vp_x=\"-104 : -28 : 1\" sodipodi:type=\"inkscape:persp3d\"></inkscape:perspective>",

                UnitPerspectives("perspective2971", "perspective3769", "perspective3849"),

                "<linearGradient inkscape:collect=\"always\" xlink:href=\"#linearGradient3833-1\" id=\"linearGradient3839-3\" x1=\"15.202796\" y1=\"0.7277689\" x2=\"15.710608\" y2=\"0.63011265\" gradientUnits=\"userSpaceOnUse\" spreadMethod=\"reflect\"></linearGradient>",

                "<linearGradient id=\"linearGradient3833-1\"><stop style=\"stop-color:#000000;stop-opacity:1;\" offset=\"0\" id=\"stop3835-6\"></stop>" + NewLine(16) +
                "<stop style=\"stop-color:#444444;stop-opacity:1;\" offset=\"1\" id=\"stop3837-8\"></stop></linearGradient>",

                UnitPerspectives(
                    "perspective3889", "perspective3911", "perspective3933",
                    "perspective3933-1", "perspective3933-6", "perspective3933-4", "perspective3933-46", "perspective3933-62",
                    "perspective3933-5", "perspective3933-8", "perspective3933-2", "perspective3933-9", "perspective3933-45",
                    "perspective3933-98", "perspective3933-86", "perspective3933-66", "perspective3933-82", "perspective3933-27",
                    "perspective3933-7", "perspective3933-80", "perspective3933-89", "perspective3933-20", "perspective3933-276",
                    "perspective3933-78", "perspective3933-0", "perspective3933-890", "perspective3933-72", "perspective3933-14",
                    "perspective3933-468", "perspective3933-55", "perspective3933-58", "perspective3933-54", "perspective3933-149",
                    "perspective3933-3", "perspective3933-07", "perspective3933-83",
                    "perspective2931")
            }) +
            "</defs>" + NewLine(8);

        /// <summary>
        /// Holds editor view and grid settings as attributes and child grid elements. It adds no
        /// visible shape to the picture.
        /// </summary>
        private static readonly string NamedViewMarkup =
            "<sodipodi:namedview id=\"base\" pagecolor=\"#ffffff\" bordercolor=\"#666666\" borderopacity=\"0.37647059\" inkscape:pageopacity=\"0.0\" " +
            "inkscape:pageshadow=\"2\" inkscape:zoom=\"2.8284271\" inkscape:cx=\"-16.122317\" inkscape:cy=\"-1.208866\" inkscape:document-units=\"px\" " +
            "inkscape:current-layer=\"g2667\" width=\"48px\" height=\"48px\" inkscape:showpageshadow=\"false\" inkscape:window-width=\"1920\" " +
            "inkscape:window-height=\"1148\" inkscape:window-x=\"1912\" inkscape:window-y=\"-8\" inkscape:snap-bbox=\"true\" gridtolerance=\"10000\" " +
            "showborder=\"true\" showgrid=\"false\" showguides=\"true\" inkscape:guide-bbox=\"true\" inkscape:window-maximized=\"1\">" +
            "<inkscape:grid type=\"xygrid\" id=\"grid6206\" spacingx=\"0.5px\" spacingy=\"0.5px\" empspacing=\"2\" visible=\"true\" enabled=\"true\" snapvisiblegridlinesonly=\"true\"></inkscape:grid>" +
            NewLine(12) +
            "<inkscape:grid id=\"GridFromPre046Settings\" type=\"xygrid\" originx=\"0px\" originy=\"0px\" spacingx=\"0.5px\" spacingy=\"0.5px\" color=\"#0000ff\" " +
            "empcolor=\"#0000ff\" opacity=\"0.2\" empopacity=\"0.4\" empspacing=\"2\" visible=\"true\" enabled=\"true\" snapvisiblegridlinesonly=\"true\"></inkscape:grid>" +
            "</sodipodi:namedview>" + NewLine(8);

        /// <summary>
        /// An SVG metadata element, which browsers do not render. It carries descriptive RDF data
        /// only.
        /// </summary>
        private static readonly string MetadataMarkup =
            "<metadata id=\"metadata7\"><rdf:RDF><cc:Work rdf:about><dc:format>image/svg+xml</dc:format>" +
            NewLine(20) + "<dc:type rdf:resource=\"http://purl.org/dc/dcmitype/StillImage\"></dc:type>" +
            NewLine(20) + "<dc:creator><cc:Agent><dc:title>Alex Sample</dc:title></cc:Agent></dc:creator>" +
            NewLine(20) + "<cc:license rdf:resource=\"http://creativecommons.org/licenses/GPL/2.0/\"></cc:license>" +
            NewLine(20) + "<dc:contributor><cc:Agent><dc:title>Robin Example</dc:title></cc:Agent></dc:contributor>" +
            NewLine(20) + "<dc:title></dc:title>" +
            NewLine(20) + "<dc:subject><rdf:Bag><rdf:li>keys</rdf:li>" +
            NewLine(28) + "<rdf:li>key</rdf:li>" +
            NewLine(28) + "<rdf:li>password</rdf:li>" +
            NewLine(28) + "<rdf:li>authentication</rdf:li></rdf:Bag></dc:subject></cc:Work></rdf:RDF></metadata>" +
            NewLine(8);

        /// <summary>
        /// Wraps seven turned rectangles in a group labelled clip with a small offset. In SVG paint
        /// order, rect2959, the last and largest, covers any earlier rectangle it overlaps.
        /// </summary>
        private static readonly string ClipMarkup =
            "<g id=\"clip\" inkscape:label=\"clip\" transform=\"translate(0.07880163,0.47280976)\">" +
            string.Join(NewLine(24), new[]
            {
                RotatedRect("rect3879", "117.71674", "1.8466406", "12.418358", "43.941879", BlackFill),
                RotatedRect("rect3879-2", "159.50929", "1.6078253", "12.418358", "43.941879", BlackFill),
                RotatedRect("rect2961-1-7", "138.46513", "14.949585", "14.854792", "32.925663",
                    "fill:#767676;fill-opacity:1;stroke:none;stroke-width:1.14630997;stroke-miterlimit:4;stroke-dasharray:none;stroke-opacity:1"),
                RotatedRect("rect2987", "128.41765", "90.639908", "31.834385", "24.689404",
                    "fill:#333333;fill-opacity:1;stroke:none;stroke-width:2.05143785;stroke-opacity:1"),
                RotatedRect("rect2961", "120.58251", "93.073814", "15.284133", "22.209755",
                    "fill:#1a1a1a;fill-opacity:1;stroke:none;stroke-width:2.14294314;stroke-opacity:1"),
                RotatedRect("rect2961-1", "156.64351", "93.073814", "15.284133", "22.209755",
                    "fill:#4d4d4d;fill-opacity:1;stroke:none;stroke-width:2.14294314;stroke-opacity:1"),
                RotatedRect("rect2959", "33.415195", "41.728676", "158.57288", "56.360237",
                    "fill:#aeaeae;fill-opacity:1;stroke:none;stroke-width:2.29261994;stroke-miterlimit:4;stroke-dasharray:none;stroke-opacity:1")
            }) +
            "</g>" + NewLine(20);

        /// <summary>
        /// Has no wrapping group of its own, because BuildRenderTree places these shapes inside the
        /// kabel group that carries the moving translate. Changing that group or its id here would
        /// stop the cable from moving.
        /// </summary>
        private static readonly string CableMarkup =
            string.Join(NewLine(24), new[]
            {
                RotatedRect("rect3799", "-10.030136", "-60.441315", "266.85535", "18.315645",
                    "fill:#803300;fill-opacity:1;stroke:none;stroke-width:2.09464335;stroke-miterlimit:4;stroke-dasharray:none;stroke-opacity:1"),
                RotatedRect("rect3821", "80.636002", "-46.217476", "131.42444", "7.4301519", BlackFill),
                RotatedRect("rect3823", "77.654335", "-63.779686", "50.801819", "27.694254", DarkGreyFill),
                RotatedRect("rect3823-8", "163.96019", "-64.649986", "49.846569", "27.694254", DarkGreyFill),
                CableStripe("rect3879-2-7", "0.38352773", "-37.357437", "131.64597"),
                CableStripe("rect3879-2-7-7", "0.3835277", "-21.281668", "130.87561"),
                CableStripe("rect3879-2-7-2", "0.3835277", "-29.319555", "131.26079"),
                CableStripe("rect3879-2-7-0", "0.3835277", "-26.640249", "131.1324"),
                CableStripe("rect3879-2-7-9", "0.3835277", "0.15268752", "129.84848"),
                CableStripe("rect3879-2-7-4", "0.3835277", "2.8319974", "129.72008"),
                CableStripe("rect3879-2-7-1", "0.3835277", "-5.2058921", "130.10527"),
                CableStripe("rect3879-2-7-14", "0.3835277", "-18.602377", "130.74722"),
                CableStripe("rect3879-2-7-82", "0.3835277", "-23.960951", "131.00401"),
                CableStripe("rect3879-2-7-29", "0.3835277", "-34.678131", "131.51756"),
                CableStripe("rect3879-2-7-23", "0.3835277", "5.5112996", "129.59169"),
                CableStripe("rect3879-2-7-5", "0.3835277", "8.1905975", "129.4633"),
                CableStripe("rect3879-2-7-20", "0.3835277", "-7.8851829", "130.23366"),
                CableStripe("rect3879-2-7-55", "0.3835277", "-13.243773", "130.49043"),
                CableStripe("rect3879-2-7-95", "0.3835277", "-2.5265956", "129.97687"),
                CableStripe("rect3879-2-7-00", "0.3835277", "13.549175", "129.20651"),
                CableStripe("rect3879-2-7-552", "0.3835277", "-10.564482", "130.36205"),
                CableStripe("rect3879-2-7-86", "0.3835277", "-31.998854", "131.38918"),
                CableStripe("rect3879-2-7-40", "0.3835277", "10.869892", "129.33492"),
                CableStripe("rect3879-2-7-90", "0.3835277", "16.228474", "129.07814"),
                CableStripe("rect3879-2-7-64", "0.3835277", "-15.923079", "130.61884"),
                "<rect ry=\"0.68385953\" rx=\"26.995243\" transform=\"matrix(0,1,-1,0,0,0)\" y=\"-43.638435\" x=\"135.15021\" height=\"54.688534\" width=\"21.015682\" id=\"rect4244\" style=\"" + BlackFill + "\"></rect>"
            });

        /// <summary>
        /// A fixed arrow made of a shaft path and two head paths, scaled by about 1.3 inside its
        /// group. It has no dynamic attributes, so it never changes between renders.
        /// </summary>
        private static readonly string ArrowMarkup =
            "<g id=\"arrow\" transform=\"matrix(1.3016886,0,0,1.3016886,209.39785,287.30393)\" inkscape:label=\"arrow\">" +
            "<path sodipodi:nodetypes=\"cc\" inkscape:connector-curvature=\"0\" id=\"path4260\" d=\"m -130.73947,-194.34255 56.616165,0\" " +
            "style=\"fill:none;fill-rule:evenodd;stroke:#000000;stroke-width:15.39954185;stroke-linecap:square;stroke-linejoin:miter;stroke-miterlimit:4;stroke-dasharray:none;stroke-opacity:1\"></path>" +
            NewLine(24) +
            "<path sodipodi:nodetypes=\"ccccccc\" inkscape:connector-curvature=\"0\" id=\"path4260-5\" " +
            "d=\"m -89.351479,-225.18236 -22.799101,-0.16733 29.474357,29.43465 8.59325,-2.55213 -6.676746,3.99836 22.033453,0.16733 z\" " +
            "style=\"" + ArrowHeadStyle + "\"></path>" +
            NewLine(24) +
            "<path sodipodi:nodetypes=\"ccccccc\" inkscape:connector-curvature=\"0\" id=\"path4260-5-1\" " +
            "d=\"m -89.356208,-163.42888 -22.799102,0.16734 29.474359,-29.43466 6.066772,-6.08002 1.955411,1.14485 15.927774,3.32162 z\" " +
            "style=\"" + ArrowHeadStyle + "\"></path>" +
            "</g>";
    }
}
