namespace DORLELIO.Cliptest.Web.Pages
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.DataSource;
    using DORLELIO.Cliptest.Base.DataTypes;
    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.Events;
    using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
    using DORLELIO.Cliptest.Base.Interfaces;
    using DORLELIO.Cliptest.Base.Misc;
    using DORLELIO.Cliptest.Service.Runtime;
    using DORLELIO.Cliptest.Web.Shared;
    #pragma warning disable 1591
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/receiver")]
    public class Receiver : global::Microsoft.AspNetCore.Components.ComponentBase, global::System.IDisposable
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Web.PageTitle>(0);
            __builder.AddAttribute(1, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(2, "Receiver");
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(3, "\r\n\r\n");
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikGridLayout>(4);
            __builder.AddComponentParameter(5, "Class", "grid-layout");
            __builder.AddAttribute(6, "GridLayoutColumns", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Telerik.Blazor.Components.GridLayoutColumn>(7);
                __builder2.AddComponentParameter(8, "Width", "100%");
                __builder2.CloseComponent();
            }
            ));
            __builder.AddAttribute(9, "GridLayoutRows", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Telerik.Blazor.Components.GridLayoutRow>(10);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(11, "\r\n        ");
                __builder2.OpenComponent<global::Telerik.Blazor.Components.GridLayoutRow>(12);
                __builder2.CloseComponent();
            }
            ));
            __builder.AddAttribute(13, "GridLayoutItems", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Telerik.Blazor.Components.GridLayoutItem>(14);
                __builder2.AddComponentParameter(15, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<int>>(1));
                __builder2.AddComponentParameter(16, "Column", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<int>>(1));
                __builder2.AddComponentParameter(17, "Class", "gridlayout-row");
                __builder2.AddAttribute(18, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(19, "div");
                    __builder3.AddAttribute(20, "class", "k-card-deck flex-center flex-wrap");
#line 39 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                    foreach (DORLELIO.Cliptest.Base.DataTypes.Receiver.RS232Receiver item in Receivers.Where(r=> r.GetType() == typeof(DORLELIO.Cliptest.Base.DataTypes.Receiver.RS232Receiver)))
                    {
#line 41 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                        double percent = 0.0;
                        if(item.Statistic.ReceivedMessages > 0) {
                            percent = 100 - ((double)item.Statistic.FilteredMessages * 100.0 / (double)item.Statistic.ReceivedMessages);
                        }

#line default
#line hidden
#nullable disable
                        __builder3.OpenComponent<global::Telerik.Blazor.Components.TelerikCard>(21);
                        __builder3.AddComponentParameter(22, "Width", "250px");
                        __builder3.AddComponentParameter(23, "Class", "cliptest-card");
                        __builder3.AddAttribute(24, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<global::Telerik.Blazor.Components.CardBody>(25);
                            __builder4.AddAttribute(26, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<global::Telerik.Blazor.Components.CardTitle>(27);
                                __builder5.AddAttribute(28, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.AddContent(29, "RS232 Receiver");
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(30, "\r\n                            ");
                                __builder5.OpenComponent<global::Telerik.Blazor.Components.CardSubTitle>(31);
                                __builder5.AddAttribute(32, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.AddContent(33, 
#line 49 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                       item.GetComPortName()

#line default
#line hidden
#nullable disable
                                    );
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(34, "\r\n                            ");
                                __builder5.OpenElement(35, "div");
                                __builder5.AddContent(36, "Messages: ");
                                __builder5.AddContent(37, 
#line 50 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                                   item.Statistic.ReceivedMessages

#line default
#line hidden
#nullable disable
                                );
                                __builder5.CloseElement();
                                __builder5.AddMarkupContent(38, "\r\n                            ");
                                __builder5.OpenComponent<global::Telerik.Blazor.Components.TelerikProgressBar>(39);
                                __builder5.AddComponentParameter(40, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Double>(
#line 51 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                                        percent

#line default
#line hidden
#nullable disable
                                )   );
                                __builder5.AddAttribute(41, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::Telerik.Blazor.Components.ProgressBarLabel>(42);
                                    __builder6.AddComponentParameter(43, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#line 52 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                                       true

#line default
#line hidden
#nullable disable
                                    )   );
                                    __builder6.AddComponentParameter(44, "Position", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.ProgressBarLabelPosition>(global::Telerik.Blazor.ProgressBarLabelPosition.Start));
                                    __builder6.AddAttribute(45, "Template", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Telerik.Blazor.Components.ProgressBarLabelTemplateContext>)((context) => (__builder7) => {
                                        __builder7.AddMarkupContent(46, "\r\n                                        Relevant clips ");
                                        __builder7.AddContent(47, 
#line 54 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                                             context.Value > 0 ? context.Value.ToString("##.#") : 0

#line default
#line hidden
#nullable disable
                                        );
                                        __builder7.AddMarkupContent(48, "%\r\n                                    ");
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(49, "\r\n                        ");
                            __builder4.OpenComponent<global::Telerik.Blazor.Components.CardActions>(50);
                            __builder4.AddAttribute(51, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
#line 57 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                if (item.IsReceiving)
                                {
                                    

#line default
#line hidden
#nullable disable
                                    __builder5.OpenComponent<global::Telerik.Blazor.Components.TelerikButton>(52);
                                    __builder5.AddComponentParameter(53, "FillMode", "flat");
                                    __builder5.AddComponentParameter(54, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#line 58 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                                                          item.StopReceiving

#line default
#line hidden
#nullable disable
                                    )));
                                    __builder5.AddAttribute(55, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                        __builder6.AddContent(56, "Stop");
                                    }
                                    ));
                                    __builder5.CloseComponent();
#line 59 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                }
                                else
                                {
                                    

#line default
#line hidden
#nullable disable
                                    __builder5.OpenComponent<global::Telerik.Blazor.Components.TelerikButton>(57);
                                    __builder5.AddComponentParameter(58, "FillMode", "flat");
                                    __builder5.AddComponentParameter(59, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#line 61 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                                                          item.StartReceiving

#line default
#line hidden
#nullable disable
                                    )));
                                    __builder5.AddAttribute(60, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                        __builder6.AddContent(61, "Start");
                                    }
                                    ));
                                    __builder5.CloseComponent();
#line 62 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                }

#line default
#line hidden
#nullable disable
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
#line 66 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                    }

#line default
#line hidden
#nullable disable
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(62, "\r\n        \r\n        ");
                __builder2.OpenComponent<global::Telerik.Blazor.Components.GridLayoutItem>(63);
                __builder2.AddComponentParameter(64, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<int>>(2));
                __builder2.AddComponentParameter(65, "Column", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<int>>(1));
                __builder2.AddComponentParameter(66, "ColumnSpan", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<int>>(3));
                __builder2.AddComponentParameter(67, "Class", "gridlayout-row");
                __builder2.AddAttribute(68, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __Blazor.DORLELIO.Cliptest.Web.Pages.Receiver.TypeInference.CreateTelerikGrid_0(__builder3, 69, 70, 
#line 74 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                                   ClipEvents

#line default
#line hidden
#nullable disable
                    , 71, 
#line 75 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                       "85vh"

#line default
#line hidden
#nullable disable
                    , 72, 
#line 76 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                               true

#line default
#line hidden
#nullable disable
                    , 73, 
#line 77 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                      true

#line default
#line hidden
#nullable disable
                    , 74, 
#line 78 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                         true

#line default
#line hidden
#nullable disable
                    , 75, 
#line 79 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                                         false

#line default
#line hidden
#nullable disable
                    , 76, 
#line 80 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
                                        GridFilterMode.FilterMenu

#line default
#line hidden
#nullable disable
                    , 77, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Telerik.Blazor.Components.GridStateEventArgs<global::DORLELIO.Cliptest.Base.DataTypes.ClipStatus>>(this, (args) => OnStateInitHandler(args)), 78, (__builder4) => {
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(79);
                        __builder4.AddComponentParameter(80, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(nameof(global::DORLELIO.Cliptest.Base.DataTypes.ClipStatus.TimeStamp)));
                        __builder4.AddComponentParameter(81, "Width", "10%");
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(82, "\r\n                    ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(83);
                        __builder4.AddComponentParameter(84, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(nameof(global::DORLELIO.Cliptest.Base.DataTypes.ClipStatus.Address)));
                        __builder4.AddComponentParameter(85, "FilterMenuType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::Telerik.Blazor.FilterMenuType>>(global::Telerik.Blazor.FilterMenuType.CheckBoxList));
                        __builder4.AddComponentParameter(86, "Width", "10%");
                        __builder4.AddComponentParameter(87, "OnCellRender", (global::System.Action<global::Telerik.Blazor.Components.GridCellRenderEventArgs>)(OnCellRenderHandler));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(88, "\r\n                    ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(89);
                        __builder4.AddComponentParameter(90, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(nameof(global::DORLELIO.Cliptest.Base.DataTypes.ClipStatus.State)));
                        __builder4.CloseComponent();
                    }
                    , 91, (__value) => { Grid = __value; });
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(92, "\r\n\r\n\r\n");
            __builder.AddMarkupContent(93, "<style>\r\n    .cliptest-card{\r\n        background-color: #2F4E66;\r\n        color: white;\r\n    }\r\n\r\n    .gridlayout-row{\r\n        margin-top: 10px;\r\n    }\r\n</style>");
        }
        #pragma warning restore 1998
#nullable restore
#line 101 "D:\Projects\dorlelio-cliptest\DORLELIO.Cliptest.Source\DORLELIO.Cliptest\DORLELIO.Cliptest.Web\Pages\Receiver.cs.razor"
[CascadingParameter(Name = "MainLayout")]
        public MainLayout? MainLayout { get; set; }
        public TelerikGrid<ClipStatus> Grid { get; set; } = null!;
        public ExtendedObservableCollection<ClipStatus> ClipEvents { get; set; } = null!;
        public ExtendedObservableCollection<IClipReceiver> Receivers { get; set; } = null!;
        private bool _isReceiving { get; set; }
        private string comPort { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            ClipEvents = new ExtendedObservableCollection<ClipStatus>();
            

            if(StaticProcessor.GetInstance().GetReceiverProcessor() != null) {
                Receivers = new ExtendedObservableCollection<IClipReceiver>(
                    StaticProcessor.GetInstance().GetReceiverProcessor()!.Receivers
                );
            }
            else {
                Receivers = new ExtendedObservableCollection<IClipReceiver>();
            }
            StartReceive();
        }

        private async Task OnStateInitHandler(GridStateEventArgs<ClipStatus> args)
        {
            GridState<ClipStatus> state = new()
            {
                SortDescriptors = new List<SortDescriptor>()
                {
                    new SortDescriptor() { Member = nameof(ClipStatus.TimeStamp), SortDirection = ListSortDirection.Descending },
                }
            };

            await InvokeAsync(() =>
            {
                args.GridState = state;
            });
        }

        public void OnCellRenderHandler(GridCellRenderEventArgs args)
        {
            args.Class = $"{args.Value}";
        }

        private async Task StartReceive()
        {
            ClipEvents.Clear();
            var receiver = StaticProcessor.GetInstance().GetReceiverProcessor();
            if (receiver is not null)
            {
                receiver.ClipReceived += receiver_ClipReceived;
                _isReceiving = true;
            }
        }

        private async Task StopReceive()
        {
            var receiver = StaticProcessor.GetInstance().GetReceiverProcessor();
            if (receiver is not null)
            {
                receiver.ClipReceived -= receiver_ClipReceived;
            }
            _isReceiving = false;
        }

        public void receiver_ClipReceived(object? sender, ClipReceivedEventArgs e)
        {
            _ = InvokeAsync(() =>
            {
                try
                {
                    if(ClipEvents.Count > 100)
                    {
                        ClipEvents.Clear();
                    }
                    ClipEvents.AddRange(e.Clips);

                    StateHasChanged();
                }
                catch (Exception ex)
                {
                    MainLayout?.ShowError(ex.ToString());
                }
            });
        }

        public void Dispose()
        {
            try
            {
                StopReceive();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }
#line default
#line hidden
#nullable disable
    }
    #pragma warning restore 1591
}

namespace __Blazor.DORLELIO.Cliptest.Web.Pages.Receiver
{
    #line hidden
    internal static class TypeInference
    {
        public static void CreateTelerikGrid_0<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.Boolean __arg2, int __seq3, global::System.Boolean __arg3, int __seq4, global::System.Boolean __arg4, int __seq5, global::System.Boolean __arg5, int __seq6, global::Telerik.Blazor.GridFilterMode __arg6, int __seq7, global::Microsoft.AspNetCore.Components.EventCallback<global::Telerik.Blazor.Components.GridStateEventArgs<TItem>> __arg7, int __seq8, global::Microsoft.AspNetCore.Components.RenderFragment __arg8, int __seq9, global::System.Action<global::Telerik.Blazor.Components.TelerikGrid<TItem>> __arg9)
        {
        __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
        __builder.AddAttribute(__seq0, "Data", __arg0);
        __builder.AddAttribute(__seq1, "Height", __arg1);
        __builder.AddAttribute(__seq2, "Resizable", __arg2);
        __builder.AddAttribute(__seq3, "Pageable", __arg3);
        __builder.AddAttribute(__seq4, "Groupable", __arg4);
        __builder.AddAttribute(__seq5, "Sortable", __arg5);
        __builder.AddAttribute(__seq6, "FilterMode", __arg6);
        __builder.AddAttribute(__seq7, "OnStateInit", __arg7);
        __builder.AddAttribute(__seq8, "Columns", __arg8);
        __builder.AddComponentReferenceCapture(__seq9, (__value) => {
__arg9((global::Telerik.Blazor.Components.TelerikGrid<TItem>)__value);
}
);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
