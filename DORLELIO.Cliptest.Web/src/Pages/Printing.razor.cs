/*
 * A page where the user enters the host and port of a print processor, loads that processor's
 * printers and labels, and sends a test print. LoadLabelAndPrinter works on a background task: it
 * fetches printers, then labels, then the configuration from the net.tcp address built from Host
 * and Port, and it fills the bound collections on the renderer's context. Print turns the current
 * selections into PrinterEventing settings, serializes them to JSON and hands them, with an empty
 * Test, to the processor's print handler. Both report failures through the cascaded MainLayout.
 */
using Microsoft.AspNetCore.Components;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Web.Shared;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Interfaces;
using Telerik.Blazor.Components;

namespace DORLELIO.Cliptest.Web.Pages
{
    [Route("/printing")]

    public partial class Printing
    {
        /// <summary>
        /// Supplied by name from the layout; it may be null, so every error report goes through a
        /// null-conditional call.
        /// </summary>
        [CascadingParameter(Name = "MainLayout")]
        
        public MainLayout MainLayout { get; set; }    
        
        /// <summary>
        /// Created empty on initialization and refilled only by LoadLabelAndPrinter, which also
        /// picks its first entry.
        /// </summary>
        public ExtendedObservableCollection<object> AvailablePrinters { get; set; }

        public object SelectedPrinter { get; set; }
       
        public ExtendedObservableCollection<object> AvailableLabels { get; set; }

        public object SelectedLabel { get; set; }

        /// <summary>
        /// Host and Port together form the processor address; neither is validated before use.
        /// </summary>
        public string Host;

        public string Port;

        public string OutputPath;

        /// <summary>
        /// Set before the background load starts and cleared in its finally block, so overlapping
        /// load requests are dropped.
        /// </summary>
        private bool IsLoading;

        protected override async Task OnInitializedAsync()
        {
            // By default the processor is looked for on the machine running this server.
            Host = Environment.MachineName;

            Port = "55002";

            AvailablePrinters = new ExtendedObservableCollection<object>();

            AvailableLabels = new ExtendedObservableCollection<object>();
        }

        private async Task Print()
        {
            try
            {
                var printprocessorAddress = $"net.tcp://{Host}:{Port}";

                var labels = StaticProcessor.GetInstance().GetLabels(printprocessorAddress);

                var printers = StaticProcessor.GetInstance().GetPrinters(printprocessorAddress);

                var printSettings = new PrinterEventing()
                {
                    CombinedTestResult = false,
                    CopiesCount = 1,
                    LabelName = $"{SelectedLabel}",
                    PrinterName = $"{SelectedPrinter}",
                    PrinterType = "Default",
                    PrintProcessorAddress = $"net.tcp://{Host}:{Port}",
                    PrintToFileOnly = false,
                    FileName = string.Empty,
                    AuthorizedReprintOnly = false
                };

                printSettings.Type = (EventingTestType)(-1);

                printSettings.Result = (EventingTestResult)(-1);

                printSettings.Status = (EventingTestStatus)(-1);

                printSettings.ConfirmPrintout = false;

                var json = printSettings.Serialize(false).ToString();
                   
                // The settings travel as a JSON string, not as the object.
                StaticProcessor.GetInstance().HandleActionPrint(Test.CreateEmpty(), json);
            }
            catch (Exception e)
            {
                MainLayout?.ShowError($"{e}");
            }
        }

        private async Task LoadLabelAndPrinter()
        {
            // A second request while a load is running returns at once without queuing.
            if (IsLoading)
            {
                return;
            }

            IsLoading = true;

            // The task is not awaited, so this method returns before any data arrives.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    var printprocessorAddress = $"net.tcp://{Host}:{Port}";

                    var availablePrinters = StaticProcessor.GetInstance().GetPrinters(printprocessorAddress);

                    // An empty printer list ends the load here, leaving the labels and output path
                    // unchanged.
                    if (!availablePrinters.Any())
                    {
                        MainLayout?.ShowError($"No printers found at {printprocessorAddress}");

                        return;
                    }

                    // The bound list is replaced on the renderer's context, not while it renders.
                    InvokeAsync(() =>
                    {
                        AvailablePrinters.Clear();

                        AvailablePrinters.AddRange(availablePrinters);

                        SelectedPrinter = AvailablePrinters.FirstOrDefault();
                    }).Wait();

                    // Labels are fetched only after the printers are replaced, so a failure here
                    // leaves new printers next to old labels.
                    var availableLabels = StaticProcessor.GetInstance().GetLabels(printprocessorAddress);

                    if (!availableLabels.Any())
                    {
                        MainLayout?.ShowError($"No labels found at {printprocessorAddress}");

                        return;
                    }

                    // The bound list is replaced on the renderer's context, not while it renders.
                    InvokeAsync(() =>
                    {
                        AvailableLabels.Clear();

                        AvailableLabels.AddRange(availableLabels);

                        SelectedLabel = AvailableLabels.FirstOrDefault();
                    }).Wait();

                    var configuration = StaticProcessor.GetInstance().GetConfiguration(printprocessorAddress);

                    // OutputPath becomes null when no configuration is returned.
                    OutputPath = configuration?.SaveDocumentsToDiskPath;
                }
                catch (Exception e)
                {
                    MainLayout?.ShowError($"{e}");
                }
                finally
                {
                    // The finally block also runs after the early returns, so the flag is always
                    // cleared and the page re-rendered.
                    IsLoading = false;

                    // StateHasChanged must run on the renderer's context, which this background
                    // thread is not.
                    InvokeAsync(() => { StateHasChanged(); });
                }
            });
        }

        private string bgColor = "#FF00FF";
    }
}
