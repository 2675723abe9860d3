/*
 * Shows OPC UA nodes in a Telerik tree next to a grid of the selected node's details, with all
 * data supplied by the host through callback parameters. After the first render it runs
 * OnConnectAndLoad once and shows a loader while it waits, then shows either an error panel or the
 * root nodes. Expanding a tree item runs OnLoadChildren and appends the results to that node's
 * ChildNodes. Selecting an item sets SelectedNode, whose setter runs OnLoadNodeDetails to refill
 * NodeValues. Node icons are embedded PNG resources turned into data URIs, cached in _images and
 * written into a style block, and disposing the component raises OnDisposed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.TreeView;

namespace DORLELIO.Library.BlazorComponents.OPCUA.OpcUaBrowser
{
    public class OpcUaBrowser : ComponentBase, IDisposable
    {
        /// <summary>
        /// Root nodes shown by the tree; stays null until a connect result has at least one root
        /// node.
        /// </summary>
        public List<NodeViewModel> Nodes { get; set; }
        /// <summary>
        /// True only while the first-render connect is running; it drives the loader's Visible
        /// parameter.
        /// </summary>
        private bool IsLoading = false;
        /// <summary>
        /// Any non-empty value replaces the tree and grid with the warning panel on the next
        /// render.
        /// </summary>
        private string ErrorText { get; set; }
        private string Endpoint { get; set; }
        /// <summary>
        /// Passed back to the tree as its selection; SelectedItemsHandler replaces it on each
        /// change so the tree and this component agree on what is selected.
        /// </summary>
        public IEnumerable<object> SelectedItems { get; set; } = new List<object>();

        [Inject]
        private IJSRuntime JS { get; set; } = null;

        [Parameter]
        public EventCallback OnDisposed { get; set; }
        [Parameter]
        public Func<Task<ConnectResult>> OnConnectAndLoad { get; set; }
        [Parameter]
        public Func<NodeViewModel, Task<List<NodeViewModel>>> OnLoadChildren { get; set; }
        [Parameter]
        public Func<NodeViewModel, Task<List<BrowseNodeValuePair>>> OnLoadNodeDetails { get; set; }


        private IEnumerable<NodeViewModel> RootNodes { get; set; }

        private ObservableCollection<BrowseNodeValuePair> _nodeValues;
        /// <summary>
        /// Counts details requests so that a response arriving after a newer selection is discarded
        /// rather than mixed into the grid.
        /// </summary>
        private int _detailsRequest;
        public ObservableCollection<BrowseNodeValuePair> NodeValues
        {
            get => _nodeValues;
            set
            {
                if (_nodeValues == value) return;
                _nodeValues = value;
            }
        }

        private NodeViewModel _selectedNode;
        public NodeViewModel SelectedNode
        {
            get => _selectedNode;
            set
            {
                // Reselecting the same node returns here, so its details are not fetched again.
                if (_selectedNode == value) return;
                _selectedNode = value;
                // The returned task is not awaited, so the setter returns at once and the rows are
                // added when the callback completes; LoadNodeDetails catches its own exceptions.
                LoadNodeDetails(_selectedNode);
            }
        }

        /// <summary>
        /// Maps an image name to its data URI; only non-empty URIs are stored.
        /// </summary>
        private Dictionary<string, string> _images;
        protected override void OnInitialized()
        {
            // OnInitialized runs before the first render, so ErrorText, _images and NodeValues are
            // ready when BuildRenderTree first reads them.
            ErrorText = string.Empty;
            _images = new Dictionary<string, string>();
            NodeValues = new ObservableCollection<BrowseNodeValuePair>();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Connecting only on the first render runs OnConnectAndLoad once per component
            // instance; later renders go straight to the base call.
            if (firstRender)
            {
                // connect on init
                try
                {
                    IsLoading = true;
                    // Queues a render so the loader shows while the callback is awaited; the call
                    // itself is not awaited.
                    InvokeAsync(StateHasChanged);

                    // The callback runs through the renderer's dispatcher, and any exception it
                    // throws reaches the catch below.
                    await InvokeAsync(async () =>
                    {
                        var result = await this.OnConnectAndLoad();
                        Endpoint = result.EndpointUrl;

                        // The order of checks decides what is shown. A failed connect with a
                        // message shows that message; otherwise a missing or empty root list shows
                        // "No nodes found.". For example, IsConnected false with an empty message
                        // and two root nodes falls through to the last branch and shows both
                        // nodes.
                        if (!result.IsConnected && !string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            ErrorText = result.ErrorMessage;
                        }
                        else if (result.RootNodes == null || !result.RootNodes.Any())
                        {
                            ErrorText = "No nodes found.";
                        }
                        else
                        {
                            ErrorText = string.Empty;
                            // ToList copies the roots into a new list, so later changes to
                            // result.RootNodes itself do not reach the tree.
                            Nodes = result.RootNodes.ToList();
                        }
                    });

                    // This is reached only when the callback completes without throwing. The
                    // exception is caught below, where the loader is hidden and its message shown.
                    IsLoading = false;
                    InvokeAsync(StateHasChanged);
                }
                catch (Exception ex)
                {
                    // Hides the loader and puts the exception text in the error panel, which
                    // replaces the tree on the next render.
                    IsLoading = false;
                    ErrorText = ex.Message;
                    InvokeAsync(StateHasChanged);
                }
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// The loader is always emitted and shown according to IsLoading. Below it comes either the
        /// error panel or a horizontal stack of the tree and the details grid, and last a style
        /// block. The integer passed to each builder call marks that position for the renderer's
        /// diffing, so each one must stay unique and unchanged for its position.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Telerik.Blazor.Components.TelerikLoaderContainer>(0);
            __builder.AddComponentParameter(1, "Visible", IsLoading);
            __builder.AddComponentParameter(2, "Text", "Connecting...");
            __builder.CloseComponent();
            if (!string.IsNullOrEmpty(ErrorText))
            {
                __builder.OpenElement(3, "div");
                __builder.AddAttribute(4, "style", "display: flex; align-items: center; gap: 10px; justify-content: center; text-align: center; height: 100%;");
                __builder.OpenComponent<Telerik.Blazor.Components.TelerikSvgIcon>(5);
                __builder.AddComponentParameter(6, "Icon", (Telerik.SvgIcons.ISvgIcon)Telerik.SvgIcons.SvgIcon.WarningTriangle);
                __builder.AddComponentParameter(7, "Size", "xxxl");
                __builder.AddComponentParameter(8, "Class", "warning-icon");
                __builder.CloseComponent();
                __builder.AddMarkupContent(9, "\r\n            ");
                __builder.OpenElement(10, "div");
                __builder.AddAttribute(11, "class", "error-text");
                __builder.AddContent(12, ErrorText);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenComponent<Telerik.Blazor.Components.TelerikStackLayout>(13);
                __builder.AddComponentParameter(14, "Orientation", Telerik.Blazor.StackLayoutOrientation.Horizontal);
                __builder.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<Telerik.Blazor.Components.TelerikTreeView>(16);
                    __builder2.AddComponentParameter(17, "Data", (System.Collections.Generic.IEnumerable<System.Object>)(Nodes));
                    // Expanding or collapsing an item calls LoadChildren, which fetches children
                    // on demand.
                    __builder2.AddComponentParameter(18, "OnExpand", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.TreeViewExpandEventArgs>(this, LoadChildren));
                    __builder2.AddComponentParameter(19, "Class", (string)("treeView"));
                    __builder2.AddComponentParameter(20, "SelectionMode", Telerik.Blazor.Components.TreeViewSelectionMode.Single);
                    __builder2.AddComponentParameter(21, "SelectedItems", (System.Collections.Generic.IEnumerable<System.Object>)(SelectedItems));
                    // Each selection change goes through SelectedItemsHandler, which stores it and
                    // updates SelectedNode.
                    __builder2.AddComponentParameter(22, "SelectedItemsChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Collections.Generic.IEnumerable<System.Object>>)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.IEnumerable<System.Object>>(this, (IEnumerable<object> item) => SelectedItemsHandler(item)));
                    __builder2.AddAttribute(23, "TreeViewBindings", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<Telerik.Blazor.Components.TreeViewBinding>(24);
                        // The tree reads each item's Name, ChildNodes and Icon properties by these
                        // strings, so renaming those NodeViewModel properties breaks the binding
                        // unless the strings change too.
                        __builder3.AddComponentParameter(25, "TextField", (string)("Name"));
                        __builder3.AddComponentParameter(26, "ItemsField", (string)("ChildNodes"));
                        __builder3.AddComponentParameter(27, "IconField", (string)("Icon"));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(28, "\r\n        ");
                    // The details grid is bound to NodeValues, so clearing and refilling that
                    // collection changes its rows.
                    __Blazor.DORLELIO.Library.BlazorComponents.OPCUA.OpcUaBrowser.OpcUaBrowser.TypeInference.CreateTelerikGrid_0(__builder2, 29, 30, NodeValues, 31, "100%", 32, true, 33, (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<Telerik.Blazor.Components.GridColumn>(34);
                        __builder3.AddComponentParameter(35, "Field", (string)("Name"));
                        __builder3.AddComponentParameter(36, "Title", (string)("Name"));
                        __builder3.AddAttribute(37, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) => {
                            __builder4.OpenElement(38, "div");
                            __builder4.AddAttribute(39, "style", "display: flex; align-items: center; gap: 10px;");
                            // Grid rows are BrowseNodeValuePair items; the as-cast gives null for
                            // any other type.
                            var item = context as BrowseNodeValuePair;
                            __builder4.OpenElement(40, "div");
                            __builder4.AddContent(41, item.Name);
                            __builder4.CloseElement();
                            // Only the row whose Name is exactly "Node ID" gets a copy button, and
                            // that button copies the row's Value.
                            if (item.Name == "Node ID")
                            {
                                __builder4.OpenComponent<Telerik.Blazor.Components.TelerikButton>(42);
                                __builder4.AddComponentParameter(43, "Class", (string)("copy-button"));
                                __builder4.AddComponentParameter(44, "Icon", Telerik.SvgIcons.SvgIcon.Copy);
                                __builder4.AddComponentParameter(45, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => CopyHandler(item.Value)));
                                __builder4.CloseComponent();
                            }
                            __builder4.CloseElement();
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(46, "\r\n                ");
                        __builder3.OpenComponent<Telerik.Blazor.Components.GridColumn>(47);
                        __builder3.AddComponentParameter(48, "Field", (string)("Value"));
                        __builder3.AddComponentParameter(49, "Title", (string)("Value"));
                        __builder3.CloseComponent();
                    }
                    ));
                }
                ));
                __builder.CloseComponent();
            }
            __builder.OpenElement(50, "style");
            // The icon classes that follow set background-image to a data URI from GetImage; when
            // an image cannot be loaded GetImage returns an empty string, so that url is empty.
            __builder.AddMarkupContent(51, "\r\n    /* Third-party icon libraries should provide these styles out-of-the-box. */\r\n\r\n    /* base styles for all custom icons */\r\n    .opcua-icon-basic {\r\n        /* Define size, position and font styles here. */\r\n        display: inline-block;\r\n        width: 1em;\r\n        height: 1em;\r\n        font-size: 16px;\r\n    }\r\n\r\n    .copy-button {\r\n        margin-left: auto;\r\n    }\r\n\r\n    .warning-icon {\r\n        color: orange;\r\n    }\r\n\r\n    .error-text {\r\n        color: darkred;\r\n        font-size: larger;\r\n        font-weight: 800;\r\n    }\r\n\r\n    .treeView {\r\n        min-height: 100px;\r\n        min-width: 100px;\r\n    }\r\n\r\n    /* styles for specific custom icons */\r\n    .icon_object {\r\n        background-image: url('");
            __builder.AddContent(52, GetImage("opc_object"));
            __builder.AddMarkupContent(53, "');\r\n        background-size: cover;\r\n        background-position: center;\r\n    }\r\n\r\n    .icon_variable {\r\n        background-image: url('");
            __builder.AddContent(54, GetImage("opc_variable"));
            __builder.AddMarkupContent(55, "');\r\n        background-size: cover;\r\n        background-position: center;\r\n    }\r\n\r\n    .icon_datatype {\r\n        background-image: url('");
            __builder.AddContent(56, GetImage("opc_datatype"));
            __builder.AddMarkupContent(57, "');\r\n        background-size: cover;\r\n        background-position: center;\r\n    }\r\n\r\n    .icon_method {\r\n        background-image: url('");
            __builder.AddContent(58, GetImage("opc_method"));
            __builder.AddMarkupContent(59, "');\r\n        background-size: cover;\r\n        background-position: center;\r\n    }\r\n\r\n    .icon_objecttype {\r\n        background-image: url('");
            __builder.AddContent(60, GetImage("opc_objecttype"));
            __builder.AddMarkupContent(61, "');\r\n        background-size: cover;\r\n        background-position: center;\r\n    }\r\n\r\n    .icon_reftype {\r\n        background-image: url('");
            __builder.AddContent(62, GetImage("opc_reftype"));
            __builder.AddMarkupContent(63, "');\r\n        background-size: cover;\r\n        background-position: center;\r\n    }\r\n\r\n    .icon_type {\r\n        background-image: url('");
            __builder.AddContent(64, GetImage("opc_type"));
            __builder.AddMarkupContent(65, "');\r\n        background-size: cover;\r\n        background-position: center;\r\n    }\r\n\r\n    .icon_variabletype {\r\n        background-image: url('");
            __builder.AddContent(66, GetImage("opc_variabletype"));
            __builder.AddMarkupContent(67, "');\r\n        background-size: cover;\r\n        background-position: center;\r\n    }\r\n\r\n    .icon_warning {\r\n        background-image: url('");
            __builder.AddContent(68, GetImage("opc_warning"));
            __builder.AddMarkupContent(69, "');\r\n        background-size: cover;\r\n        background-position: center;\r\n    }\r\n\r\n    .icon_error {\r\n        background-image: url('");
            __builder.AddContent(70, GetImage("opc_error"));
            __builder.AddMarkupContent(71, "');\r\n        background-size: cover;\r\n        background-position: center;\r\n    }\r\n\r\n    .icon_treefolder {\r\n        background-image: url('");
            __builder.AddContent(72, GetImage("opc_treefolder"));
            __builder.AddMarkupContent(73, "');\r\n        background-size: cover;\r\n        background-position: center;\r\n    }\r\n\r\n    .icon_property {\r\n        background-image: url('");
            __builder.AddContent(74, GetImage("opc_property"));
            __builder.AddMarkupContent(75, "');\r\n        background-size: cover;\r\n        background-position: center;\r\n    }\r\n");
            __builder.CloseElement();
        }

        /// <summary>
        /// Returns the cached data URI or loads a new one. Empty results are not stored, so a
        /// resource that cannot be loaded is looked up again on each render.
        /// </summary>
        private string GetImage(string image)
        {
            if (_images.ContainsKey(image))
            {
                return _images[image];
            }
            else
            {
                var imgString = LoadResourceAsBase64String(image);

                if (!string.IsNullOrEmpty(imgString))
                {
                    _images.Add(image, imgString);
                }

                return imgString;
            }
        }

        private void SelectedItemsHandler(IEnumerable<object> item)
        {
            SelectedItems = item;
            // With single selection the first item is the selected node. An empty selection or a
            // non-NodeViewModel item gives null, and the details grid keeps its rows because
            // LoadNodeDetails does nothing for null.
            SelectedNode = item.FirstOrDefault() as NodeViewModel;
        }

        /// <summary>
        /// The resource name is built from a fixed prefix, the image name and ".png". For example,
        /// "opc_object" becomes
        /// "DORLELIO.Library.BlazorComponents.OPCUA.OpcUaBrowser.Assets.OpcImages.opc_object.png".
        /// The lookup uses the assembly that contains NodeViewModel.
        /// </summary>
        private string LoadResourceAsBase64String(string resource)
        {
            try
            {
                var assembly = typeof(NodeViewModel).Assembly;
                var location = "DORLELIO.Library.BlazorComponents.OPCUA.OpcUaBrowser.Assets.OpcImages." + resource + ".png";

                // GetManifestResourceStream returns null for an unknown name; reading
                // stream.Length then throws, and the catch below turns that into an empty string.
                using (var stream = assembly.GetManifestResourceStream(location))
                {
                    byte[] bytes = new byte[stream.Length];
                    stream.Read(bytes, 0, bytes.Length);

                    // For example, the bytes of opc_object.png become a string that starts with
                    // data:image/png;base64, followed by those bytes in Base64.
                    return $"data:image/png;base64,{Convert.ToBase64String(bytes)}";
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Children are loaded only while ChildNodes, which must not be null, is empty. When no
        /// OnLoadChildren callback is supplied, the node is left as it is.
        /// </summary>
        private async Task LoadChildNodes(NodeViewModel node)
        {
            // Children are fetched on the first expansion only; once ChildNodes has items, later
            // expansions reuse them.
            if (this.OnLoadChildren != null && !node.ChildNodes.Any())
            {
                // The returned list must not be null, because the foreach would throw on it.
                var childs = await this.OnLoadChildren(node);

                foreach (var child in childs)
                {
                    node.ChildNodes.Add(child);
                }
            }
        }

        private async Task LoadChildren(TreeViewExpandEventArgs args)
        {
            // Collapsing also raises OnExpand, with Expanded false, and is ignored here.
            if (args.Expanded)
            {
                var currProduct = args.Item as NodeViewModel;
                if (currProduct is null)
                {
                    return;
                }
                await LoadChildNodes(currProduct);
                // Re-renders so the tree shows the children just appended to the node.
                StateHasChanged();
            }
        }

        public async Task LoadNodeDetails(NodeViewModel node)
        {
            // An exception from the callback is caught and ignored, which leaves NodeValues empty
            // for this node.
            try
            {
                if (node != null)
                {
                    // For example, selecting A takes request 1, and selecting B before A's details
                    // return takes request 2. When A's details arrive, 1 differs from 2, so they
                    // are dropped and only B's rows are added.
                    var request = ++_detailsRequest;
                    // Clears before awaiting, so the grid empties at once, and stays empty when no
                    // details callback is set or the callback fails.
                    NodeValues.Clear();
                    if (this.OnLoadNodeDetails != null)
                    {
                        var details = await this.OnLoadNodeDetails(node);
                        if (request != _detailsRequest) return;

                        foreach (var item in details)
                        {
                            NodeValues.Add(item);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; any failure of the JS interop call to
        /// the browser clipboard is caught and ignored.
        /// </summary>
        private async void CopyHandler(string text)
        {
            try
            {
                await JS.InvokeVoidAsync("navigator.clipboard.writeText", text);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Raises OnDisposed without awaiting it, since Dispose is synchronous; when no delegate is
        /// bound, nothing happens.
        /// </summary>
        public void Dispose()
        {
            if (this.OnDisposed.HasDelegate)
            {
                this.OnDisposed.InvokeAsync(default);
            }
        }
    }
}
