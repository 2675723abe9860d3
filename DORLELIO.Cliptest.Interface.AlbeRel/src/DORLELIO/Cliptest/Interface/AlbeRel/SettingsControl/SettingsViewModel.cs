/*
 * Backs a settings editor for a MES connection over WCF and for label printing. Update copies a
 * Settings object into bindable properties, and Save writes those properties back into the same
 * object and returns it. Host and port are held separately: Save joins them into a net.tcp
 * connection string, and Update splits them out again. Changing host, port or production line
 * clears the last test result and raises SettingsChanged. The test command runs a connection check
 * on a background thread with a time limit and reports progress, outcome and message through
 * TestConnectionInProgress, TestSucceeded, TestFailed and Error; PrintAsync follows the same
 * pattern for a test label print.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using BECWCFServiceDLL;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interface.AlbeRel.Enums;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Interface.AlbeRel.SettingsControl;

public class SettingsViewModel : INotifyPropertyChanged
{
    private string _host;
    private int _port;
    private string _idProductionLine;
    private bool _sendReportDataToMES;
    private bool _sendFailureDataToMES;
    private bool _useProductNumber;
    private bool _combineTestResult;
    private string _printProcessorName;
    private string _printerName;
    private string _labelName;
    private List<TestConditionsViewModel> _printConditions;
    private ExtendedObservableCollection<PrintDataViewModel> _printDatas;
    private PrintDataViewModel _selectedPrintData;
    private bool _testConnectionInProgress;
    private bool _printInProgress;
    private bool _testSucceeded;
    private bool _testFailed;
    private bool _printSucceeded;
    private bool _printFailed;

    /// <summary>
    /// The Settings instance that Save writes into and returns. Update replaces it each time it
    /// runs, using defaults when it is given null.
    /// </summary>
    private Settings _settings;

    public string Host
    {
        get => _host;
        set
        {
            // Returning early on an equal value stops redundant PropertyChanged and
            // SettingsChanged notifications.
            if (value == _host)
                return;

            _host = value;

            NotifyPropertyChanged();
            // A new host makes the earlier connection test result stale, so both result flags are
            // cleared before listeners hear of the change.
            TestSucceeded = false;
            TestFailed = false;

            NotifySettingsChanged();
        }
    }

    public int Port
    {
        get => _port;
        set
        {
            if (value == _port)
                return;

            _port = value;

            NotifyPropertyChanged();
            TestSucceeded = false;
            TestFailed = false;

            NotifySettingsChanged();
        }
    }

    public string IdProductionLine
    {
        get => _idProductionLine;
        set
        {
            if (value == _idProductionLine)
                return;

            _idProductionLine = value;

            NotifyPropertyChanged();
            TestSucceeded = false;
            TestFailed = false;

            NotifySettingsChanged();
        }
    }

    public bool SendReportDataToMES
    {
        get => _sendReportDataToMES;
        set
        {
            if (value == _sendReportDataToMES)
                return;

            _sendReportDataToMES = value;

            NotifyPropertyChanged();
        }
    }

    public bool SendFailureDataToMES
    {
        get => _sendFailureDataToMES;
        set
        {
            if (value == _sendFailureDataToMES)
                return;

            _sendFailureDataToMES = value;

            NotifyPropertyChanged();
        }
    }

    public bool UseProductNumber
    {
        get => _useProductNumber;
        set
        {
            if (value == _useProductNumber)
                return;

            _useProductNumber = value;

            NotifyPropertyChanged();
        }
    }

    public bool CombineTestResult
    {
        get => _combineTestResult;
        set
        {
            if (value == _combineTestResult)
                return;

            _combineTestResult = value;

            NotifyPropertyChanged();
        }
    }

    public string PrintProcessorName
    {
        get => _printProcessorName;
        set
        {
            if (value == _printProcessorName)
                return;

            _printProcessorName = value;

            NotifyPropertyChanged();
        }
    }

    public string PrinterName
    {
        get => _printerName;
        set
        {
            if (value == _printerName)
                return;

            _printerName = value;

            NotifyPropertyChanged();
        }
    }

    public string LabelName
    {
        get => _labelName;
        set
        {
            if (value == _labelName)
                return;

            _labelName = value;

            NotifyPropertyChanged();
        }
    }

    public List<TestConditionsViewModel> PrintConditions
    {
        get => _printConditions;
        set
        {
            // This is a reference comparison, so assigning a different list with the same contents
            // still raises a notification.
            if (value == _printConditions)
                return;

            _printConditions = value;
            NotifyPropertyChanged();
        }
    }

    public ExtendedObservableCollection<PrintDataViewModel> PrintDatas
    {
        get => _printDatas;
        set
        {
            if (value == _printDatas)
                return;

            _printDatas = value;
            NotifyPropertyChanged();
        }
    }

    public PrintDataViewModel SelectedPrintData
    {
        get => _selectedPrintData;
        set
        {
            if (value == _selectedPrintData)
                return;

            _selectedPrintData = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Set while a connection test runs; the test's late-reply guard reads this flag to decide
    /// whether a reply still counts.
    /// </summary>
    public bool TestConnectionInProgress
    {
        get => _testConnectionInProgress;
        set
        {
            if (value == _testConnectionInProgress)
                return;

            _testConnectionInProgress = value;
            NotifyPropertyChanged();
        }
    }

    public bool PrintInProgress
    {
        get => _printInProgress;
        set
        {
            if (value == _printInProgress)
                return;

            _printInProgress = value;
            NotifyPropertyChanged();
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName supplies the calling property's name, so setters call this without
    /// arguments.
    /// </summary>
    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Raised only by the Host, Port and IdProductionLine setters, which make up the connection;
    /// the other properties raise only PropertyChanged.
    /// </summary>
    public event EventHandler SettingsChanged;

    private void NotifySettingsChanged()
    {
        if (SettingsChanged != null)
            SettingsChanged(this, EventArgs.Empty);
    }

    public bool TestSucceeded
    {
        get => _testSucceeded;
        set
        {
            if (value == _testSucceeded)
                return;

            _testSucceeded = value;

            NotifyPropertyChanged();
        }
    }

    public bool TestFailed
    {
        get => _testFailed;
        set
        {
            if (value == _testFailed)
                return;

            _testFailed = value;

            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Status text shared by the connection test and the print: a wait message while running, empty
    /// after success, or a failure or timeout message.
    /// </summary>
    private string _error;
    public string Error
    {
        get => _error;
        set
        {
            if (value == _error)
                return;

            _error = value;

            NotifyPropertyChanged();
        }
    }

    public bool PrintSucceeded
    {
        get => _printSucceeded;
        set
        {
            if (value == _printSucceeded)
                return;

            _printSucceeded = value;

            NotifyPropertyChanged();
        }
    }

    public bool PrintFailed
    {
        get => _printFailed;
        set
        {
            if (value == _printFailed)
                return;

            _printFailed = value;

            NotifyPropertyChanged();
        }
    }

    private string _printError;
    public string PrintError
    {
        get => _printError;
        set
        {
            if (value == _printError)
                return;

            _printError = value;

            NotifyPropertyChanged();
        }
    }

    private string _serialnumberForTestPrint;
    public string SerialnumberForTestPrint
    {
        get => _serialnumberForTestPrint;
        set
        {
            if (value == _serialnumberForTestPrint)
                return;

            _serialnumberForTestPrint = value;

            NotifyPropertyChanged();
        }
    }

    public UserControl View { get; set; }

    public ICommand TestConnectionCommand { get; private set; }

    /// <summary>
    /// The handler is async void, so exceptions are caught and logged here rather than escaping.
    /// The test gets a 5 second limit.
    /// </summary>
    private async void TestConnectionCommand_ExecuteHandler(object parameter)
    {
        try
        {
            await TestWcfConnectionAsync(5);
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex);
        }
    }

    private bool TestConnectionCommand_CanExecuteHandler(object parameter)
    {
        return true;
    }

    public ICommand AddPrintDataCommand { get; private set; }

    /// <summary>
    /// The new entry is built from the default print data node settings; the exception reported by
    /// GetDefaults is not examined.
    /// </summary>
    private void AddPrintDataCommand_ExecuteHandler(object parameter)
    {
        PrintDatas.Add(new PrintDataViewModel(SettingsBase.GetDefaults<PrintDataNodeSetting>(out Exception ex)));

        // The new entry is selected only when it is the first in the list. For example, adding to
        // an empty list selects it, while adding a third entry leaves the current selection
        // unchanged.
        SelectedPrintData = PrintDatas.Count == 1 ? PrintDatas.FirstOrDefault() : SelectedPrintData;
    }

    public ICommand DeleteSelectedCommand { get; private set; }

    private void DeleteSelectedCommand_ExecuteHandler(object parameter)
    {
        // The view passes the item to delete as the command parameter. The can-execute check
        // enables the command only for a PrintDataViewModel, which is what this cast relies on.
        PrintDatas.Remove((PrintDataViewModel)parameter);
    }

    private bool DeleteSelectedCommand_CanExecuteHandler(object parameter)
    {
        return parameter is PrintDataViewModel;
    }

    public SettingsViewModel(Settings settings)
    {
        // A null argument is replaced by defaults, so Save always has an object to write into.
        this._settings = settings ?? Settings.GetDefaults();
        this.TestSucceeded = false;
        this.TestFailed = false;

        this.TestConnectionInProgress = false;

        this.Error = string.Empty;

        this.TestConnectionCommand = new RelayCommand( this.TestConnectionCommand_ExecuteHandler,
                     this.TestConnectionCommand_CanExecuteHandler);

        this.AddPrintDataCommand = new RelayCommand( this.AddPrintDataCommand_ExecuteHandler);

        this.DeleteSelectedCommand = new RelayCommand(
                     this.DeleteSelectedCommand_ExecuteHandler,
                     this.DeleteSelectedCommand_CanExecuteHandler);

        // Update receives the original argument, not _settings; with null, it loads defaults again
        // and uses the local-machine connection fallback. SettingsChanged has no subscribers yet
        // at this point.
        Update(settings);
    }

    /// <summary>
    /// Equivalent to passing null: default settings and the local-machine connection fallback.
    /// </summary>
    public SettingsViewModel() : this(null)
    {
    }

    /// <summary>
    /// Writes the edited values into the existing Settings instance and returns that same instance,
    /// so every holder of the object sees the changes. Update must have filled PrintConditions and
    /// PrintDatas first, and PrintingSettings must not be null.
    /// </summary>
    public Settings Save()
    {
        _settings.ConnectionString = BuildConnectionString();
        _settings.IdProductionLine = IdProductionLine;
        _settings.SendFailureDataToMES = SendFailureDataToMES;
        _settings.UseProductNumber = UseProductNumber;
        _settings.CombineTestResultForMESReport = CombineTestResult;
        // The selected conditions are combined by adding their numeric values. For example, with
        // distinct single-bit values 1 and 4 selected, the stored value is 5.
        _settings.PrintConditions = (TestReportConditions)PrintConditions.Where(b => b.IsSelected).Select(b => (long)b.Value).Sum();

        _settings.PrintingSettings.PrinterName = PrinterName;
        _settings.PrintingSettings.LabelName = LabelName;
        _settings.PrintingSettings.PrintProcessorName = PrintProcessorName;

        // Each print data entry is converted back into a settings node, and the previous node list
        // is replaced, keeping list order.
        _settings.PrintingSettings.Nodes = PrintDatas.Select(x => x.ToSetting()).ToList();

        return _settings;
    }

    /// <summary>
    /// Loads a Settings object into the bindable properties. It contains no await, so it runs to
    /// completion before returning. Any exception, such as a null PrintingSettings, is logged and
    /// leaves the properties partly updated.
    /// </summary>
    async public void Update(Settings settings)
    {
        try
        {
            this._settings = settings ?? Settings.GetDefaults();
            // Read from the argument rather than _settings, so when settings is null the default
            // connection string is not consulted and the fallback below applies.
            string connectionString = settings?.ConnectionString;

            // An empty or unparseable string falls back to this machine on port 5600. A string
            // that parses only as a relative URI falls back the same way.
            if (string.IsNullOrEmpty(connectionString) || !Uri.TryCreate(connectionString, UriKind.Absolute, out Uri uri))
            {
                Host = Environment.MachineName;
                Port = 5600;
            }
            else
            {
                Host = uri.Host;
                Port = uri.Port;
            }

            this.IdProductionLine = this._settings.IdProductionLine;
            this.SendFailureDataToMES = this._settings.SendFailureDataToMES;
            this.UseProductNumber = this._settings.UseProductNumber;
            this.CombineTestResult = this._settings.CombineTestResultForMESReport;

            this.PrinterName = this._settings.PrintingSettings.PrinterName;
            this.LabelName = this._settings.PrintingSettings.LabelName;
            this.PrintProcessorName = this._settings.PrintingSettings.PrintProcessorName;

            // A new collection is created on each load, so bindings learn of the new items through
            // this setter's notification.
            PrintDatas = new ExtendedObservableCollection<PrintDataViewModel>(this._settings.PrintingSettings.Nodes
                .Select(x => new PrintDataViewModel(x)));

            // Builds one entry per TestReportConditions value except ShowAll, each from its own
            // condition plus the stored combination.
            this.PrintConditions = Enum.GetValues(typeof(TestReportConditions))
                .Cast<TestReportConditions>()
                .Except(new List<TestReportConditions>() { TestReportConditions.ShowAll })
                .Select(x => new TestConditionsViewModel(x, this._settings.PrintConditions))
                .ToList();
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex);
        }
    }

    private string BuildConnectionString()
    {
        return $"net.tcp://{Host}:{Port}/BECWCFService/";
    }

    private static void Factory_Faulted(object sender, EventArgs e)
    {
    }

    private async Task<string> PrintAsync(int timeout)
    {
        // The outer task runs on a pool thread, so the blocking Wait below does not hold up the
        // caller's thread. The result is read from Error afterwards, so the strings the lambdas
        // return, including exception messages, are not passed on.
        await Task.Factory.StartNew(() =>
        {
            try
            {
                PrintInProgress = true;
                TestSucceeded = false;
                TestFailed = false;
                Error = $"Please Wait (up to {timeout} seconds)..";

                // StartNew with an async lambda yields a task of a task. Unwrap gives the task
                // that finishes when the label call finishes. Wait blocks for at most timeout
                // seconds (for example, 5 becomes 5000 ms) and returns false on timeout.
                if (Task.Factory.StartNew(async () =>
                {
                    try
                    {
                        IBECWCFServiceHost_V5 wcfService = AlbeRelWorkplaceHandler.GetWcfService(Host, Port,
                            out ChannelFactory<IBECWCFServiceHost_V5> factory);

                        string errorMessage = string.Empty;

                        // errorMessage is passed by value, so any text the call produces does not
                        // reach this method; the outcome is judged by the return code alone.
                        Returncodes retCode = await AlbeRelWorkplaceHandler.MESPrintLabelAsync(
                            wcfService,
                            "WorkplaceFromViewClient",
                            IdProductionLine,
                            SerialnumberForTestPrint,
                            PrintProcessorName,
                            PrinterName,
                            LabelName,
                            errorMessage);

                        // After a timeout, the timeout branch has already cleared PrintInProgress,
                        // so a late result skips this block and leaves the timeout message in
                        // place.
                        if (PrintInProgress)
                        {
                            PrintInProgress = false;

                            if (retCode == Returncodes.OK_Queried_Action_Is_Permitted)
                            {
                                TestFailed = false;
                                TestSucceeded = true;
                                Error = string.Empty;
                            }
                            else
                            {
                                TestFailed = true;
                                TestSucceeded = false;
                                Error = "Connection failed";
                            }
                        }

                        return Error;
                    }
                    catch (Exception ex)
                    {
                        PrintInProgress = false;
                        Error = "Connection failed";
                        return Error + Environment.NewLine + ex.Message;
                    }
                }).Unwrap().Wait(timeout * 1000))
                {
                    return Error;
                }
                else
                {
                    // The label call may still be running; clearing the flag here is what makes
                    // its later result be ignored.
                    PrintInProgress = false;
                    Error = "Print timed out";
                    return Error;
                }
            }
            catch (Exception ex)
            {
                PrintInProgress = false;
                Error = "Print failed";
                return Error + Environment.NewLine + ex.Message;
            }
        });

        return Error;
    }

    /// <summary>
    /// Checks the MES connection with the current Host, Port and IdProductionLine, using the same
    /// two-level task and time limit as PrintAsync. The outcome is left in the result flags and in
    /// Error, which is also returned.
    /// </summary>
    private async Task<string> TestWcfConnectionAsync(int timeout)
    {
        await Task.Factory.StartNew(() =>
        {
            try
            {
                TestConnectionInProgress = true;
                TestSucceeded = false;
                TestFailed = false;
                Error = $"Please Wait (up to {timeout} seconds)..";

                // Wait returns true only if the inner call, including its own catch, finished
                // within timeout seconds.
                if (Task.Factory.StartNew(async () =>
                {
                    try
                    {
                        IBECWCFServiceHost_V5 wcfService = AlbeRelWorkplaceHandler.GetWcfService(Host, Port,
                            out ChannelFactory<IBECWCFServiceHost_V5> factory);

                        Returncodes returncode = await AlbeRelWorkplaceHandler.MESInitInterface(
                            wcfService,
                            IdProductionLine);

                        // Guards against a reply that arrives after the timeout branch has already
                        // reported failure.
                        if (TestConnectionInProgress)
                        {
                            TestConnectionInProgress = false;

                            // Only OK_Queried_Action_Is_Permitted counts as success; any other
                            // return code is shown as a connection failure.
                            if (returncode == Returncodes.OK_Queried_Action_Is_Permitted)
                            {
                                TestFailed = false;
                                TestSucceeded = true;
                                Error = string.Empty;
                            }
                            else
                            {
                                TestFailed = true;
                                TestSucceeded = false;
                                Error = "Connection failed";
                            }
                        }

                        return Error;
                    }
                    catch (Exception ex)
                    {
                        TestConnectionInProgress = false;
                        this.TestSucceeded = false;
                        TestFailed = true;
                        Error = "Connection failed";
                        return Error + Environment.NewLine + ex.Message;
                    }
                }).Unwrap().Wait(timeout * 1000))
                {
                    return Error;
                }
                else
                {
                    // The inner call is not cancelled; clearing TestConnectionInProgress keeps a
                    // late successful reply from overwriting this result.
                    TestConnectionInProgress = false;
                    TestFailed = true;
                    this.TestSucceeded = false;
                    Error = "Connection test timed out";
                    return Error;
                }
            }
            catch (Exception ex)
            {
                // Covers failures outside the inner call, such as in starting it or waiting on it.
                TestConnectionInProgress = false;
                this.TestSucceeded = false;
                TestFailed = true;
                Error = "Connection failed";
                return Error + Environment.NewLine + ex.Message;
            }
        });

        return Error;
    }
}
