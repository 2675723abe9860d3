/*
 * Holds the editable settings of one printer event for a settings screen, converting to and from a
 * PrinterEventing through Update and Save. The print processor choice ties most of it together:
 * UpdateAvailablePrintProcessor fills the list of processors, and the stored address from Update
 * picks which one is selected. The label and printer names are then checked against that
 * processor's lists through IDataErrorInfo. Two commands open the processor's log and document
 * folders, either locally or through an administrative share on a remote host, and a third picks
 * the output folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

public partial class PrintingSettingViewModel : EventingSettingBaseViewModel, System.ComponentModel.IDataErrorInfo
{
    /// <summary>
    /// Address taken from the last Update call, kept so that a later UpdateAvailablePrintProcessor
    /// can still select the matching processor.
    /// </summary>
    private string printProcessorAddress;
    private PrintProcessorViewModel selectedPrintProcessor;
    private bool authorizedReprintOnly;
    private bool cancelEnabled;
    private string printerName;
    private string printerType;
    private string labelName;
    private bool exportToXML;
    private bool combinedTestResult;
    private bool confirmPrintout;
    private string checkValue;
    private bool printToFileOnly;
    private string filePath;
    private string fileName;
    private int copiesCount;
    private bool isValid;
    private ExtendedObservableCollection<PrintProcessorViewModel> availablePrintProcessors;

    public PrintProcessorViewModel SelectedPrintProcessor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => selectedPrintProcessor;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // A null value is silently ignored, so once a processor is selected this property can
            // never go back to null; a failed lookup in Update or UpdateAvailablePrintProcessor
            // leaves the previous selection in place.
            if (value == null)
                return;

            if (value != selectedPrintProcessor)
            {
                // The current names are saved, blanked and then restored around the switch. If
                // they were non-empty, each raises two change notifications, so bindings that
                // validate through the indexer re-check them against the new processor's lists. A
                // name that was already empty produces no notification.
                string labelName = (LabelName);
                string printerName = (PrinterName);

                LabelName = string.Empty;
                PrinterName = string.Empty;

                selectedPrintProcessor = value;
                RaisePropertyChanged(nameof(SelectedPrintProcessor));

                LabelName = labelName;
                PrinterName = printerName;
            }
        }
    }

    public bool AuthorizedReprintOnly
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => authorizedReprintOnly;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != authorizedReprintOnly)
            {
                authorizedReprintOnly = value;
                RaisePropertyChanged(nameof(AuthorizedReprintOnly));
            }
        }
    }

    public bool CancelEnabled
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => cancelEnabled;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != cancelEnabled)
            {
                cancelEnabled = value;
                RaisePropertyChanged(nameof(CancelEnabled));
            }
        }
    }

    public string PrinterName
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => printerName;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // Strings are compared by value here, so assigning an equal string raises no
            // notification; the same guard applies to every setter in this class.
            if (value != printerName)
            {
                printerName = value;
                RaisePropertyChanged(nameof(PrinterName));
            }
        }
    }

    public string PrinterType
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => printerType;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != printerType)
            {
                printerType = value;
                RaisePropertyChanged(nameof(PrinterType));
            }
        }
    }

    public string LabelName
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => labelName;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != labelName)
            {
                labelName = value;
                RaisePropertyChanged(nameof(LabelName));
            }
        }
    }

    public bool ExportToXML
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => exportToXML;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != exportToXML)
            {
                exportToXML = value;
                RaisePropertyChanged(nameof(ExportToXML));
            }
        }
    }

    public bool CombinedTestResult
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => combinedTestResult;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != combinedTestResult)
            {
                combinedTestResult = value;
                RaisePropertyChanged(nameof(CombinedTestResult));
            }
        }
    }

    public bool ConfirmPrintout
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => confirmPrintout;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != confirmPrintout)
            {
                confirmPrintout = value;
                RaisePropertyChanged(nameof(ConfirmPrintout));
            }
        }
    }

    public string CheckValue
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => checkValue;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != checkValue)
            {
                checkValue = value;
                RaisePropertyChanged(nameof(CheckValue));
            }
        }
    }

    public bool PrintToFileOnly
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => printToFileOnly;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != printToFileOnly)
            {
                printToFileOnly = value;
                RaisePropertyChanged(nameof(PrintToFileOnly));
            }
        }
    }

    public string FilePath
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => filePath;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != filePath)
            {
                filePath = value;
                RaisePropertyChanged(nameof(FilePath));
            }
        }
    }

    public string FileName
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => fileName;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != fileName)
            {
                fileName = value;
                RaisePropertyChanged(nameof(FileName));
            }
        }
    }

    public int CopiesCount
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => copiesCount;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != copiesCount)
            {
                copiesCount = value;
                RaisePropertyChanged(nameof(CopiesCount));
            }
        }
    }

    public bool IsValid
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => isValid;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != isValid)
            {
                isValid = value;
                RaisePropertyChanged(nameof(IsValid));
            }
        }
    }

    public ExtendedObservableCollection<PrintProcessorViewModel> AvailablePrintProcessors
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => availablePrintProcessors;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != availablePrintProcessors)
            {
                availablePrintProcessors = value;
                RaisePropertyChanged(nameof(AvailablePrintProcessors));
            }
        }
    }

    /// <summary>
    /// The object-level error is always empty; errors are reported only per property through the
    /// indexer.
    /// </summary>
    public string Error => string.Empty;

    /// <summary>
    /// Column names other than LabelName, PrinterName and SelectedPrintProcessor always validate as
    /// correct.
    /// </summary>
    public string this[string columnName] { [MethodImpl(MethodImplOptions.NoInlining)] get => Check(columnName); }

    public ICommand SelectFolderDialogCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SelectFolderDialog(object o)
    {
        // The dialog opens at the current FilePath.
        var dlg = new System.Windows.Forms.FolderBrowserDialog
        {
            ShowNewFolderButton = true,
            SelectedPath = FilePath
        };

        bool bRes = dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK;

        // Cancelling leaves FilePath unchanged.
        if (!bRes)
            return;

        FilePath = dlg.SelectedPath;
    }

    public ICommand OpenLogsFolderCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OpenLogsFolder(object o)
    {
        // The Uri constructor throws if Address is not an absolute URI.
        System.Uri address = new System.Uri(SelectedPrintProcessor.Address);

        // The processor counts as local when the address is loopback or its host equals this
        // machine's name, ignoring case.
        if (address.IsLoopback || System.Environment.MachineName.ToLower().Equals(address.Host?.ToLower()))
        {
            DORLELIO.Cliptest.Base.Misc.Helper.OpenFolderInExplorer(SelectedPrintProcessor.Configuration.LogPath);
        }
        else
        {
            // For a remote host every ':' becomes '$', so the drive is reached through its
            // administrative share. For example, host srv1 with LogPath C:\Logs gives
            // //srv1/C$\Logs.
            string logPath = @"//" + address.Host + @"/" + SelectedPrintProcessor.Configuration.LogPath.Replace(@":", @"$");
            DORLELIO.Cliptest.Base.Misc.Helper.OpenFolderInExplorer(logPath);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool CanOpenLogsFolder(object o)
    {
        // Only the configured log path is checked here; the processor address is not.
        bool bRes = !string.IsNullOrEmpty(SelectedPrintProcessor?.Configuration?.LogPath);
        return bRes;
    }

    public ICommand OpenDocumentsFolderCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OpenDocumentsFolder(object o)
    {
        System.Uri address = new System.Uri(SelectedPrintProcessor.Address);

        string pdfsPath;
        // Uses the same local test as OpenLogsFolder, with the same share-path rewrite in the
        // remote branch.
        if (address.IsLoopback || System.Environment.MachineName.ToLower().Equals(address.Host.ToLower()))
        {
            pdfsPath = SelectedPrintProcessor.Configuration.SaveDocumentsToDiskPath;
        }
        else
        {
            pdfsPath = @"//" + address.Host + @"/" + SelectedPrintProcessor.Configuration.SaveDocumentsToDiskPath.Replace(@":", @"$");
        }
        DORLELIO.Cliptest.Base.Misc.Helper.OpenFolderInExplorer(pdfsPath);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool CanOpenDocumentsFolder(object o)
    {
        bool bRes = !string.IsNullOrEmpty(SelectedPrintProcessor?.Configuration?.SaveDocumentsToDiskPath);
        return bRes;
    }

    /// <summary>
    /// Builds a new PrinterEventing from the current state. Names are copied as they stand even
    /// when the indexer reports them as errors.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public PrinterEventing Save()
    {
        var settings = new PrinterEventing
        {
            CombinedTestResult = this.CombinedTestResult,
            CopiesCount = this.CopiesCount,
            IsEnabled = this.IsEnabled,
            ExportToXML = this.ExportToXML,
            LabelName = this.LabelName,
            Name = this.Name,
            PrinterName = this.PrinterName,
            PrinterType = this.PrinterType,
            PrintProcessorAddress = (SelectedPrintProcessor != null) ? this.SelectedPrintProcessor.Address :
                (AvailablePrintProcessors.Any() ? AvailablePrintProcessors.FirstOrDefault()!.Address : string.Empty),
            Result = this.Result,
            Status = this.Status,
            Type = this.Type,
            ConfirmPrintout = this.ConfirmPrintout,
            ConfirmPrintoutValue = this.CheckValue,
            AuthorizedReprintOnly = this.AuthorizedReprintOnly,
            CancelEnabled = this.CancelEnabled,
            PrintToFileOnly = this.PrintToFileOnly,
            FileName = System.IO.Path.Combine(this.FilePath, this.FileName)
        };

        return settings;
    }

    /// <summary>
    /// Loads a stored PrinterEventing into the view model. Each assignment goes through its
    /// property setter and raises a notification only when the value actually changes.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update(PrinterEventing settings)
    {
        this.CombinedTestResult = settings.CombinedTestResult;
        this.CopiesCount = settings.CopiesCount;
        this.IsEnabled = settings.IsEnabled;
        this.Name = settings.Name;
        this.Status = settings.Status;
        this.Type = settings.Type;

        this.ConfirmPrintout = settings.ConfirmPrintout;
        this.CheckValue = settings.ConfirmPrintoutValue;
        this.AuthorizedReprintOnly = settings.AuthorizedReprintOnly;
        this.CancelEnabled = settings.CancelEnabled;
        this.PrintToFileOnly = settings.PrintToFileOnly;
        // FileInfo splits the stored full path back into folder and file, so D:\out\a.pdf gives
        // FilePath D:\out and FileName a.pdf.
        if (!string.IsNullOrEmpty(settings.FileName))
        {
            FileInfo info = new FileInfo(settings.FileName);
            FilePath = info.DirectoryName;
            FileName = info.Name;
        }
        else
        {
            // With no stored file name, fixed defaults are used.
            FilePath = "c:\\";
            FileName = "unique.pdf";
        }

        // The address is kept in the field and resolved here only if the service list is loaded.
        // UpdateAvailablePrintProcessor performs the lookup once the service list is known, so the
        // two may be called in either order.
        printProcessorAddress = settings.PrintProcessorAddress;
        if (this.availablePrintProcessors != null)
        {
            // An empty address selects the first processor; otherwise the address must match
            // exactly, case included. When nothing matches, FirstOrDefault yields null, the setter
            // ignores it, and the old selection stays.
            this.SelectedPrintProcessor = string.IsNullOrEmpty(printProcessorAddress) ?
                this.AvailablePrintProcessors.FirstOrDefault() : this.AvailablePrintProcessors.FirstOrDefault(pp => pp.Address.Equals(printProcessorAddress));
        }
        // The names are assigned after the processor switch, so the values restored inside the
        // SelectedPrintProcessor setter are replaced by the stored ones and validated against the
        // processor just chosen.
        this.PrinterName = settings.PrinterName;
        this.LabelName = settings.LabelName;
        this.PrinterType = settings.PrinterType;
        this.ExportToXML = settings.ExportToXML;
        this.Result = settings.Result;
    }

    /// <summary>
    /// Replaces the processor list and re-resolves the selection from the address remembered by
    /// Update.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateAvailablePrintProcessor(IEnumerable<PrintProcessorViewModel> printProcessors)
    {
        // The collection is created even when the input is null. After the first call, Update
        // treats the list as loaded and resolves the address at once.
        if (this.availablePrintProcessors == null)
        {
            this.AvailablePrintProcessors = new ExtendedObservableCollection<PrintProcessorViewModel>();
        }

        // A null input keeps the existing list and selection unchanged.
        if (printProcessors == null)
        {
            return;
        }

        // The existing collection is refilled in place rather than replaced, so bindings to the
        // same instance keep working.
        this.AvailablePrintProcessors.Clear();
        this.AvailablePrintProcessors.AddRange(printProcessors);
        this.AvailablePrintProcessors.NotifyChanges();

        // Uses the same lookup as Update. An empty list or an unmatched address yields null, which
        // the setter ignores.
        this.SelectedPrintProcessor = string.IsNullOrEmpty(printProcessorAddress) ?
            this.AvailablePrintProcessors.FirstOrDefault() : this.AvailablePrintProcessors.FirstOrDefault(pp => pp.Address.Equals(printProcessorAddress));
    }

    /// <summary>
    /// Returns the error text for one property, or an empty string when it is valid. The indexer
    /// always passes the name explicitly, so the CallerMemberName default applies only to direct
    /// calls.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private string Check([System.Runtime.CompilerServices.CallerMemberName] string columnName = "")
    {
        string retVal = string.Empty;

        switch (columnName)
        {
            case nameof(LabelName):
                {
                    // A label is valid only if a processor is selected and its LabelNames contains
                    // the exact string; an empty name fails unless the list holds an empty entry.
                    if (this.SelectedPrintProcessor == null || !this.SelectedPrintProcessor.LabelNames.Any(x => x == this.LabelName))
                    {
                        retVal = Resources.SettingsPrintingEventsErrorLabelName;
                    }
                    break;
                }
            case nameof(PrinterName):
                {
                    // Uses the same rule as the label check, applied to PrinterNames: no processor
                    // or no exact match gives the printer error.
                    if (this.SelectedPrintProcessor != null && this.SelectedPrintProcessor.PrinterNames.Any(x => x == this.PrinterName))
                    {
                        retVal = string.Empty;
                    }
                    else
                    {
                        retVal = Resources.SettingsPrintingEventsErrorPrinterName;
                    }
                    break;
                }
            case nameof(SelectedPrintProcessor):
                {
                    // Only a missing selection is an error here; whether the chosen processor is
                    // still in AvailablePrintProcessors is not checked.
                    if (this.SelectedPrintProcessor == null)
                    {
                        retVal = Resources.SettingsPrintingEventsErrorPrintProcessor;
                    }
                    break;
                }
            default:
                {
                    retVal = string.Empty;
                    break;
                }
        }

        return retVal;
    }
}
