/*
 * Holds the printer names, label names, settings and address that a view binds to for one print
 * processor. Each property setter raises a change notification only when the new value differs
 * from the stored one. Update copies a PrintProcessorInstance into these properties, refilling the
 * two name collections in place and assigning the settings and address through their setters.
 */
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

public partial class PrintProcessorViewModel : ViewModelBase
{
    private ExtendedObservableCollection<string> _printerNames;
    private ExtendedObservableCollection<string> _labelNames;
    private PrintProcessorSettings _configuration;
    private string _address;
    
    
    public ExtendedObservableCollection<string> PrinterNames
    {
        get => _printerNames;
        set
        {
            // Assigning the same collection instance again does nothing, so views are not told to
            // rebind.
            if (value != _printerNames)
            {
                _printerNames = value;
                RaisePropertyChanged();
            }
        }
    }
    
    public ExtendedObservableCollection<string> LabelNames
    {
        get => _labelNames;
        set
        {
            if (value != _labelNames)
            {
                _labelNames = value;
                RaisePropertyChanged();
            }
        }
    }

    public PrintProcessorSettings Configuration
    {
        get => _configuration;
        set
        {
            var changed = value != _configuration;
            if (!changed)
                return;
            _configuration = value;
            RaisePropertyChanged();
        }
    }
    
    public string Address
    {
        get => _address;
        set
        {
            // String inequality compares by value, so assigning an equal string raises no
            // notification.
            if (value != _address)
            {
                _address = value;
                RaisePropertyChanged();
            }
        }
    }

    public PrintProcessorViewModel()
    {
    }

    public void Update(PrintProcessorInstance instance)
    {
        // A null instance leaves all four properties unchanged.
        if (instance == null)
            return;
        // The existing collections are cleared and refilled rather than replaced, so the
        // PrinterNames and LabelNames setters are never called here.
        PrinterNames.Clear();
        PrinterNames.AddRange(instance.AvailablePrinters);
        LabelNames.Clear();
        LabelNames.AddRange(instance.AvailableLabels);
        // Configuration and Address go through their setters, so a notification fires only when
        // the incoming value differs.
        Configuration = instance.Configuration;
        Address = instance.Address;
    }
}
