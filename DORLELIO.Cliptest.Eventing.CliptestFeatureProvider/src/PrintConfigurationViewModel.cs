/*
 * Drives the printout settings view: it unpacks a PrintConfiguration into bindable properties,
 * asks a print processor for its printers and labels, and packs the edited values back. Update
 * copies the workplace and parses the stored PrinterEventing text, or builds defaults. It then
 * loads a printing processor component on a worker thread, splits the processor address into Host
 * and Port and the output file into folder and name, runs a connection test, and only then sets
 * the stored printer and label selections. TestConnectionAsync is shared by Update and
 * TestPrintProcessorUriCommand; it needs _printingProcessor to be loaded, and it refills
 * PrinterNames and LabelNames. Save rebuilds the address and file path and serializes a new
 * PrinterEventing into PrinterEvent.
 */
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using System.Threading.Tasks;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using System.Xml.Serialization;
using System.IO;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class PrintConfigurationViewModel : ConfigurationViewModelBase
    {
        #region Fields

        /// <summary>
        /// Set by loadPrintingProcessor on a worker thread to the first imported component, or to
        /// null when none was found. The connection test and its command's can-execute check both
        /// depend on it.
        /// </summary>
        private IPrinter _printingProcessor;
        private string _workplace;
        private string _host;
        private int _port;
        /// <summary>
        /// TestConnectionAsync changes TestSucceeded, TestFailed and TestConnectionInProgress
        /// together. It clears both results when a test starts, then sets TestSucceeded or
        /// TestFailed according to the outcome.
        /// </summary>
        private bool _testSucceeded;
        private bool _testFailed;
        private bool _testConnectionInProgress;
        private string _error;
        private string _selectedPrinterName;
        private string _printerType;
        /// <summary>
        /// Both collection fields are created once in the constructor. TestConnectionAsync clears
        /// and refills these same instances rather than replacing them.
        /// </summary>
        private ExtendedObservableCollection<string> _printerNames;
        private ExtendedObservableCollection<string> _labelNames;
        private string _selectedLabelName;
        private bool _combinedTestResult;
        private bool _printToFileOnly;
        private string _filePath;
        private string _fileName;
        private int _copiesCount;
        #endregion

        #region Properties
        /// <summary>
        /// Workplace the printout belongs to
        /// </summary>
        public string Workplace
        {
            get
            {
                return _workplace;
            }
            set
            {
                if (value == _workplace)
                    return;

                _workplace = value;
                RaisePropertyChanged(nameof(Workplace));
            }
        }

        /// <summary>
        /// Host to be used
        /// </summary>
        public string Host
        {
            get
            {
                return _host;
            }
            set
            {
                if (value == _host)
                    return;
                
                _host = value;
                RaisePropertyChanged(nameof(Host));
            }
        }

        /// <summary>
        /// Printprocessor port to be used
        /// </summary>
        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                if (value == _port)
                    return;
                
                _port = value;
                RaisePropertyChanged(nameof(Port));
            }
        }

        public bool TestSucceeded
        {
            get 
            { 
                return _testSucceeded;
            }
            set 
            { 
                // From here on the setters test for inequality instead of returning early; the
                // effect is the same, a notification only on a real change.
                if (value != _testSucceeded)
                {
                    _testSucceeded = value;
                    RaisePropertyChanged(nameof(TestSucceeded));
                }
            }
        }

        public bool TestFailed
        {
            get
            {
                return _testFailed;
            }
            set
            {
                if (value != _testFailed)
                {
                    _testFailed = value;
                    RaisePropertyChanged(nameof(TestFailed));
                }
            }
        }

        public bool TestConnectionInProgress
        {
            get
            {
                return _testConnectionInProgress;
            }
            set
            {
                if (value != _testConnectionInProgress)
                {
                    _testConnectionInProgress = value;
                    RaisePropertyChanged(nameof(TestConnectionInProgress));
                }
            }
        }

        /// <summary>
        /// Last printprocessor connection error
        /// </summary>
        public string Error
        {
            get
            {
                return _error;
            }
            set
            {
                if (value != _error)
                {
                    _error = value;
                    RaisePropertyChanged(nameof(Error));
                }
            }
        }

        /// <summary>
        /// Selected printer name
        /// </summary>
        public string SelectedPrinterName
        {
            get
            {
                return _selectedPrinterName;
            }
            set
            {
                if (value != _selectedPrinterName)
                {
                    _selectedPrinterName = value;
                    RaisePropertyChanged(nameof(SelectedPrinterName));
                }
            }
        }

        /// <summary>
        /// Printer type of printing processor
        /// </summary>
        public string PrinterType
        {
            get { return _printerType; }
            set 
            { 
                if (value != _printerType)
                {
                    _printerType = value;
                    RaisePropertyChanged(nameof(PrinterType));
                }
            }
        }

        /// <summary>
        /// Printer names on prineter tab
        /// </summary>
        public ExtendedObservableCollection<string> PrinterNames
        {
            get
            {
                return _printerNames;
            }
            set
            {
                if (value != _printerNames)
                {
                    _printerNames = value;
                    RaisePropertyChanged(nameof(PrinterNames));
                }
            }
        }

        /// <summary>
        /// Label names of the labels tab
        /// </summary>
        public ExtendedObservableCollection<string> LabelNames
        {
            get
            {
                return _labelNames;
            }
            set
            {
                if (value != _labelNames)
                {
                    _labelNames = value;
                    RaisePropertyChanged(nameof(LabelNames));
                }
            }
        }

        public string SelectedLabelName
        {
            get
            {
                return _selectedLabelName;
            }
            set
            {
                if (value != _selectedLabelName)
                {
                    _selectedLabelName = value;
                    RaisePropertyChanged(nameof(SelectedLabelName));
                }
            }
        }
        /// <summary>
        /// Whether returned true if one of the result in a board is false
        /// </summary>
        public bool CombinedTestResult
        {
            get
            {
                return _combinedTestResult;
            }
            set
            {
                if (value != _combinedTestResult)
                {
                    _combinedTestResult = value;
                    RaisePropertyChanged(nameof(CombinedTestResult));
                }
            }
        }

        /// <summary>
        /// Wethere to only prin to file
        /// </summary>
        public bool PrintToFileOnly
        {
            get { return _printToFileOnly; }
            set 
            { 
                if (value != _printToFileOnly)
                {
                    _printToFileOnly = value;
                    RaisePropertyChanged(nameof(PrintToFileOnly));
                }
            }
        }

        /// <summary>
        /// Path of the print to file
        /// </summary>
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                if (value != _filePath)
                {
                    _filePath = value;
                    RaisePropertyChanged(nameof(FilePath));
                }
            }
        }

        /// <summary>
        /// Name of the printout file
        /// </summary>
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                if (value != _fileName)
                {
                    _fileName = value;
                    RaisePropertyChanged(nameof(FileName));
                }
            }
        }

        /// <summary>
        /// Number of copies to print
        /// </summary>
        public int CopiesCount
        {
            get
            {
                return _copiesCount;
            }
            set
            {
                if (value != _copiesCount)
                {
                    _copiesCount = value;
                    RaisePropertyChanged(nameof(CopiesCount));
                }
            }
        }
        /// <summary>
        /// commmand to test the connection to the printprocessor
        /// </summary>
        public ICommand TestPrintProcessorUriCommand { get; }

        /// <summary>
        /// The test is started without being awaited, so the command returns at once. Results
        /// arrive later through TestSucceeded, TestFailed and Error, and TestConnectionAsync
        /// catches its own exceptions.
        /// </summary>
        private void TestPrintProcessorUriCommand_ExecuteHandler(object parameter)
        {
            try
            {
                TestConnectionAsync();
            }
            catch (Exception ex)
            {
                TestSucceeded = false;
                Error = ex.Message;
                Logger.Log(LogLevels.Fatal, ex, LogDestination.ALL);
            }
        }
        
        /// <summary>
        /// The command stays disabled until a printing processor has been loaded and a host is
        /// entered. Only Update loads the processor, so with the parameterless constructor alone
        /// the command never becomes enabled.
        /// </summary>
        private bool TestPrintProcessorUriCommand_CanExecuteHandler(object parameter)
        {
            return _printingProcessor != null && !string.IsNullOrEmpty(Host);
        }
        public ICommand SelectFolderDialogCommand { get; private set; }

        private void SelectFolderDialogExecuteHandler(object parameter)
        {
            // Each run creates a new dialog that opens at the current FilePath. Only an OK result
            // replaces FilePath, so cancelling keeps the old folder.
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.ShowNewFolderButton = true;
            dialog.SelectedPath = FilePath;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FilePath = dialog.SelectedPath;
            }
        }
        #endregion //Properties

        #region Constructors

        public PrintConfigurationViewModel() : base()
        {
            // The collections must exist before Update runs, because TestConnectionAsync calls
            // Clear and AddRange on them.
            PrinterNames = new ExtendedObservableCollection<string>();
            LabelNames = new ExtendedObservableCollection<string>();
            // The handlers read the view model's current state each time the command is executed
            // or queried.
            TestPrintProcessorUriCommand = new RelayCommand(TestPrintProcessorUriCommand_ExecuteHandler, TestPrintProcessorUriCommand_CanExecuteHandler);
            SelectFolderDialogCommand = new RelayCommand(SelectFolderDialogExecuteHandler);
        }

        public PrintConfigurationViewModel(PrintConfiguration configuration) : this()
        {
            // Update is async void, so this constructor returns when Update reaches its first
            // await. Properties set after that point, including Host, Port, the file path and the
            // selections, are filled in later.
            Update(configuration);
        }

        #endregion //Constructors

        #region Methods
        
        /// <summary>
        /// Builds and returns view configuration
        /// </summary>
        /// <returns></returns>
        public PrintConfiguration Save()
        {
            //Create Object
            PrintConfiguration result = new PrintConfiguration()
            {
                Workplace = Workplace
            };
            // Set EventingBase Properties
            result.PrinterEvent = Helper.Serialize(new PrinterEventing()
            {
                CombinedTestResult = CombinedTestResult,
                CopiesCount = CopiesCount,
                LabelName = SelectedLabelName,
                PrinterName = SelectedPrinterName,
                PrinterType = PrinterType,
                PrintProcessorAddress = $"net.tcp://{Host}:{Port}",
                PrintToFileOnly = PrintToFileOnly,
                FileName = System.IO.Path.Combine(FilePath, FileName),
                AuthorizedReprintOnly = false,
                Type = (EventingTestType)(-1),
                Result = (EventingTestResult)(-1),
                Status = (EventingTestStatus)(-1),
                ConfirmPrintout = false
            }, false).ToString();
            return result;
        }

        /// <summary>
        /// Updates the view with loaded values
        /// </summary>
        /// <param name="configuration"></param>
        public async void Update(PrintConfiguration configuration)
        {
            // A null configuration is logged, and Update stops before the processor is loaded, so
            // the test command stays disabled.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, "Could not update PrintConfigurationViewModel. configuration is null", LogDestination.FILE);
                return;
            }
            // This runs before the first await, so Workplace is already filled when the
            // constructor returns.
            Workplace = configuration.Workplace;

            PrinterEventing printerEvent;
            // An empty string skips parsing. Otherwise the text is parsed as XML, and
            // XElement.Parse throws if it is not well-formed; a false result from TryDeserialize
            // also selects the defaults below. The defaults point at the local machine and ask for
            // one copy, with empty printer, label and file names, and they leave PrinterType
            // unset.
            if (string.IsNullOrEmpty(configuration.PrinterEvent) || !Helper.TryDeserialize<PrinterEventing>(XElement.Parse(configuration.PrinterEvent), out printerEvent))
                printerEvent = new PrinterEventing()
                {
                    PrintProcessorAddress = $"net.tcp://{Environment.MachineName}:{55002}",
                    CombinedTestResult = false,
                    CopiesCount = 1,
                    PrinterName = "",
                    LabelName = "",
                    PrintToFileOnly = false,
                    FileName = "",
                    AuthorizedReprintOnly = false,
                    Type = (EventingTestType)(-1),
                    Result = (EventingTestResult)(-1),
                    Status = (EventingTestStatus)(-1),
                    ConfirmPrintout = false,
                };


            //Printing processor loading
            await loadPrintingProcessor();

            PrinterType = printerEvent.PrinterType;
            CombinedTestResult = printerEvent.CombinedTestResult;

            CopiesCount = printerEvent.CopiesCount;

            // A malformed stored address falls back to the default address on the local machine.
            Uri printerUri;
            if (!Uri.TryCreate(printerEvent.PrintProcessorAddress, UriKind.Absolute, out printerUri))
            {
                Logger.Log(LogLevels.Error, "Invalid print processor address in PrintConfiguration, using default", LogDestination.FILE);
                printerUri = new Uri($"net.tcp://{Environment.MachineName}:{55002}");
            }
            Host = printerUri.Host;
            Port = printerUri.Port;
            
            PrintToFileOnly = printerEvent.PrintToFileOnly;
            // An empty stored file name is replaced by a template path. FileInfo then splits the
            // path, so C:\Temp\Printout_[Board]_[Result].pdf gives FilePath C:\Temp and FileName
            // Printout_[Board]_[Result].pdf, which Save joins again.
            var fileNameInfo = new FileInfo(string.IsNullOrEmpty(printerEvent.FileName) ? @"C:\Temp\Printout_[Board]_[Result].pdf" : printerEvent.FileName);
            FilePath = fileNameInfo.DirectoryName;
            FileName = fileNameInfo.Name;

            // The test must finish before the selections below are set. It clears both lists and
            // puts back the selections it saw at its start, which at this point are the previous
            // values, not the stored ones.
            await TestConnectionAsync();
            
            // The stored names are applied even when the test failed and the lists are empty.
            SelectedPrinterName = printerEvent.PrinterName;
            SelectedLabelName = printerEvent.LabelName;

        }
        #region PrintProcessor Loading and Connection Test
        /// <summary>
        /// Loads the printing processor.
        /// </summary>
        /// <returns></returns>
        private async Task loadPrintingProcessor()
        {
            // The import runs on a thread-pool task so the caller is not blocked. Errors reported
            // by DoImport are discarded, and when no component is found the field becomes null.
            await Task.Factory.StartNew(() =>
            {
                PrinterLoader loader = new PrinterLoader();     // Every time we load we use a new instance, because loading the directory every time could cause a console to be displayed in some cases!
                string errors;
                loader.DoImport(out errors);
                _printingProcessor = loader.GetAllComponents().FirstOrDefault();
            });
        }

        /// <summary>
        /// Tests the connection to printprocessor, fills printer names
        /// </summary>
        /// <returns></returns>
        private async Task TestConnectionAsync()
        {
            try
            {
                // Both results are cleared first so that a rerun starts from a neutral state.
                // Error shows a waiting message until the test ends.
                TestSucceeded = false;
                TestFailed = false;
                TestConnectionInProgress = true;
                Error = "Please Wait (Maximum 5 seconds)..";
                // The processor call runs on a separate task. A null result counts as a failed
                // test, and an exception, including one caused by a null processor, lands in the
                // catch below.
                PrintProcessorSettings config = await getPrintProcessorConfigurationAsync();
                TestConnectionInProgress = false;
                //Save Label name
                string tempLabel = SelectedLabelName;
                // Both selections are captured because clearing the bound lists may reset them. On
                // a failed test the lists stay empty and the captured values are not reassigned.
                string tempprinter = SelectedPrinterName;

                LabelNames.Clear();
                PrinterNames.Clear();

                if (config != null)
                {
                    // Labels and printers are fetched synchronously here, after the await, with
                    // two more calls to the same address.
                    TestSucceeded = true;
                    Error = string.Empty;
                    LabelNames.AddRange(getAvailableLabels());
                    PrinterNames.AddRange(getAvailablePrinters());
                    //reset selected label after PrinterLabelNames is cleared!
                    SelectedLabelName = tempLabel;
                    SelectedPrinterName = tempprinter;
                }
                else
                {
                    TestFailed = true;
                    Error = "Test failed";
                }
            }
            catch (Exception ex)
            {
                TestConnectionInProgress = false;
                TestFailed = true;
                // Error shows the full exception text, not just its message.
                Error = $"{ex}";
                Logger.Log(LogLevels.Warn, ex, LogDestination.ALL);
            }
        }

        /// <summary>
        /// Gets the printprocessor configuration asynchronous.
        /// </summary>
        /// <returns></returns>
        private Task<PrintProcessorSettings> getPrintProcessorConfigurationAsync()
        {
            var task = new Task<PrintProcessorSettings>(() =>
            {
                return _printingProcessor.GetConfiguration($"net.tcp://{Host}:{Port}");
            });
            // Start queues the task on TaskScheduler.Current, and the started task is returned for
            // the caller to await.
            task.Start();
            return task;
        }

        /// <summary>
        /// Gets the available labels from printprocessor
        /// </summary>
        /// <returns></returns>
        private IEnumerable<string> getAvailableLabels()
        {
            // Uses the same address format as the configuration request; any exception goes to the
            // caller, TestConnectionAsync.
            return _printingProcessor.GetLabels($"net.tcp://{Host}:{Port}");
        }

        /// <summary>
        /// Gets the printers on printprocessor
        /// </summary>
        /// <returns></returns>
        private IEnumerable<string> getAvailablePrinters()
        {
            return _printingProcessor.GetPrinters($"net.tcp://{Host}:{Port}");
        } 
        #endregion
        #endregion //Methods
    }
}
