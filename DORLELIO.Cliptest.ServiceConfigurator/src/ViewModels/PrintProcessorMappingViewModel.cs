/*
 * Holds one print processor mapping for editing and tests the connection to its service. Update
 * splits the mapping's service URI into Host and Port, and Save joins them back into an http URI.
 * Edits to the name, enabled flag, host or port mark SettingsViewModel.SettingsChanged; the test
 * status properties do not. The test command calls GetConfiguration on the printer component,
 * running it on a worker task, and then sets TestSucceeded, TestFailed and Error. That component
 * is set by DiscoverPrinter, and until it exists the test command reports that it cannot execute.
 */
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels;

public partial class PrintProcessorMappingViewModel : PageViewModelBase
{
    /// <summary>
    /// Component used for the connection test, written by DiscoverPrinter on a worker thread; null
    /// before discovery or when the loader yields no components.
    /// </summary>
    private IPrinter _printer;
    private bool _isEnabled;
    private string _printProcessorName;
    private string _host;
    private int _port;
    /// <summary>
    /// The test flags are transient UI state, so unlike the editable fields they never mark the
    /// settings as changed.
    /// </summary>
    private bool _testSucceeded;
    private bool _testFailed;
    private bool _testConnectionInProgress;
    private string _error;

    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            // Update assigns through these setters, so loading a mapping that differs from the
            // current values also sets SettingsChanged.
            if (value == _isEnabled) return;

            _isEnabled = value;
            RaisePropertyChanged();

            SettingsViewModel.SettingsChanged = true;
        }
    }

    public string PrintProcessorName
    {
        get => _printProcessorName;
        set
        {
            if (value == _printProcessorName) return;

            _printProcessorName = value;
            RaisePropertyChanged();

            SettingsViewModel.SettingsChanged = true;
        }
    }

    public string Host
    {
        get => _host;
        set
        {
            if (value == _host) return;

            _host = value;
            SettingsViewModel.SettingsChanged = true;

            RaisePropertyChanged();
        }
    }

    public int Port
    {
        get => _port;
        set
        {
            if (value == _port) return;

            _port = value;
            SettingsViewModel.SettingsChanged = true;

            RaisePropertyChanged();
        }
    }

    public bool TestSucceeded
    {
        get => _testSucceeded;
        set
        {
            if (value == _testSucceeded) return;

            _testSucceeded = value;
            RaisePropertyChanged();
        }
    }

    public bool TestFailed
    {
        get => _testFailed;
        set
        {
            if (value == _testFailed) return;

            _testFailed = value;
            RaisePropertyChanged();
        }
    }

    public bool TestConnectionInProgress
    {
        get => _testConnectionInProgress;
        set
        {
            if (value == _testConnectionInProgress) return;

            _testConnectionInProgress = value;
            RaisePropertyChanged();
        }
    }

    public string Error
    {
        get => _error;
        set
        {
            if (value == _error) return;

            _error = value;
            RaisePropertyChanged();
        }
    }

    private readonly ICommand _testPrintProcessorUri;
    public ICommand TestPrintProcessorUriCommand => _testPrintProcessorUri;

    private void OnTestPrintProcessorUriExecute(object obj)
    {
        try
        {
            // Not awaited: execution returns at the first await, and the outcome reaches the view
            // only through the status properties.
            TestPrintProcesorAsync();
        }
        catch (Exception ex)
        {
            TestSucceeded = false;
            Error = ex.Message;
            Logger.Log(LogLevels.Fatal, ex);
        }
    }

    private bool OnTestPrintProcessorUriCanExecute(object arg)
    {
        // Needs a discovered printer and a host, since GetPrinterSettings dereferences _printer
        // and builds the URI from Host.
        return _printer != null && !string.IsNullOrEmpty(Host);
    }

    private readonly ICommand _discover;
    public ICommand DiscoverCommand => _discover;

    private async void OnDiscoverExecute(object obj)
    {
    }

    private bool OnDiscoverCanExecute(object arg)
    {
        return true;
    }

    private async void DiscoverAsync()
    {
        await Task.Factory.StartNew(DiscoverPrinter);
    }

    public void Update(PrintProcessorMapping mapping)
    {
        PrintProcessorName = mapping.Name;
        IsEnabled = mapping.IsEnabled;
        Host = new Uri(mapping.ServiceUri).Host;
        Port = new Uri(mapping.ServiceUri).Port;
    }

    public PrintProcessorMapping Save()
    {
        PrintProcessorMapping result = new()
        {
            Name = PrintProcessorName,
            IsEnabled = IsEnabled,
            ServiceUri = $"http://{Host}:{Port}",
        };

        return result;
    }

    private async void TestPrintProcesorAsync()
    {
        try
        {
            // Both flags are cleared first so a previous result is not shown while the new test
            // runs.
            TestSucceeded = false;
            TestFailed = false;
            TestConnectionInProgress = true;
            Error = "Testing connection...";

            // Awaiting here resumes on the captured UI context, so the property setters below
            // raise PropertyChanged on the UI thread.
            var result = await GetPrinterSettingsAsync();

            TestConnectionInProgress = false;

            // A null configuration counts as a failure with a translated message; exceptions from
            // GetConfiguration land in the catch instead.
            if (result != null)
            {
                TestSucceeded = true;
                Error = string.Empty;
            }
            else
            {
                TestFailed = true;
                Error = Localization.Language.Translate(9103);//Check the Debug folder for an error
            }
        }
        catch (Exception ex)
        {
            TestConnectionInProgress = false;
            TestFailed = true;
            // The full exception text, stack trace included, is shown, whereas the command handler
            // shows only the message.
            Error = $"{ex}";

            Logger.Log(LogLevels.Warn, ex);
        }
    }

    private Task<PrintProcessorSettings> GetPrinterSettingsAsync()
    {
        // A cold task started on the default scheduler, so GetConfiguration and the reads of Host
        // and Port happen off the UI thread.
        Task<PrintProcessorSettings> task = new(GetPrinterSettings);
        task.Start();
        return task;
    }

    protected override void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            _disposed = true;
        }
    }

    #region Operations

    private void DiscoverPrinter()
    {
        // Captured before any work so the restore below can put the flag back.
        bool settingsChanged = SettingsViewModel.SettingsChanged;
        Stopwatch stopwatch = new();
        stopwatch.Start();

        try
        {
            PrinterLoader loader = new();
            // On an import failure the method logs and returns, leaving _printer as it was.
            if (!loader.DoImport(out string error))
            {
                Logger.Log(LogLevels.Error, $"Failed to import PrinterLoader: {error}", LogDestination.File);
                return;
            }
            // Only the first component is used; FirstOrDefault gives null when the loader returns
            // none.
            _printer = loader.GetAllComponents().FirstOrDefault();

            // Runs only after a successful import. Discovery is no edit, so the flag gets back the
            // value it had when discovery started; it is marshalled back to the UI thread because
            // discovery runs on a worker.
            Application.Current.Dispatcher.Invoke(() => SettingsViewModel.SettingsChanged = settingsChanged);
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.File);
        }
        finally
        {
            // The finally block logs elapsed time on every path, including the early return after
            // a failed import.
            stopwatch.Stop();
            Logger.Log(LogLevels.Trace, $"{nameof(DiscoverPrinter)} finished in {stopwatch.Elapsed}", LogDestination.File);
        }
    }

    private PrintProcessorSettings GetPrinterSettings()
    {
        var printer = _printer;
        // Uses the same URI format as Save, so the test checks exactly the address that would be
        // stored.
        return printer.GetConfiguration($"http://{Host}:{Port}");
    }
    #endregion Operations
}
