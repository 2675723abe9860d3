/*
 * Adds new licences to the licence list that the wizard shares with this step. The view supplies
 * SelectedModule, SelectedLicense and the MaskedTextBoxLicenseKey reference. AddModuleCommand
 * parses the key text and appends a LicenseViewModel to Licenses. RemoveModuleCommand takes out
 * the selected licence.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using DORLELIO.Licensing.Core;
using DORLELIO.Licensing.MVVM;
using MessageBox = System.Windows.MessageBox;

namespace DORLELIO.Licensing.UI.ViewModels;

/// <summary>
/// The licence data step: the licence key typed for the selected module becomes a new licence with this
/// machine's installation id; a new licence can be removed again.
/// </summary>
public class LicenseDataViewModel : LicensingStepViewModelBase
{
    /// <summary>
    /// This is the number of days a demo licence stays valid from the moment it is added.
    /// </summary>
    private readonly uint _demoDurationInDays;
    private BELTEZAModule _selectedModule;
    private LicenseViewModel _selectedLicense;

    public LicenseDataViewModel(FastObservableCollection<BELTEZAModule> modules, FastObservableCollection<LicenseViewModel> licenses, uint demoDurationInDays)
    {
        Modules = modules;
        Licenses = licenses;
        _demoDurationInDays = demoDurationInDays;
        ViewName = Properties.Resources.WizardStepLicenseData;
        // Can-execute checks only that a module and a text box are present; the key text itself is
        // checked when the command runs.
        AddModuleCommand = new RelayCommand(ExecuteAddModule, arg => SelectedModule != null && MaskedTextBoxLicenseKey != null);
        // The pattern is false for null, so removal is off when nothing is selected. It is also
        // off for a licence whose Exists is true.
        RemoveModuleCommand = new RelayCommand(arg => Licenses.Remove(SelectedLicense), arg => SelectedLicense is { Exists: false });
    }

    public FastObservableCollection<BELTEZAModule> Modules { get; }

    public FastObservableCollection<LicenseViewModel> Licenses { get; }

    public BELTEZAModule SelectedModule
    {
        get => _selectedModule;
        set
        {
            // Assigning the same instance raises no PropertyChanged.
            if (value == _selectedModule) return;
            _selectedModule = value;
            RaisePropertyChanged(nameof(SelectedModule));
        }
    }

    public LicenseViewModel SelectedLicense
    {
        get => _selectedLicense;
        set
        {
            if (value == _selectedLicense) return;
            _selectedLicense = value;
            RaisePropertyChanged(nameof(SelectedLicense));
        }
    }

    /// <summary>
    /// This must be set before AddModuleCommand can run, because the command reads its Text.
    /// </summary>
    public MaskedTextBox MaskedTextBoxLicenseKey { get; set; }

    public ICommand AddModuleCommand { get; }

    public ICommand RemoveModuleCommand { get; }

    private void ExecuteAddModule(object arg)
    {
        byte[] licenseKey;
        try
        {
            // Any exception from parsing is shown as an invalid key, and nothing is added.
            licenseKey = BELTEZALicenseCalculation.ParseLicenseKeyText(MaskedTextBoxLicenseKey.Text);
        }
        catch (Exception)
        {
            MessageBox.Show(Properties.Resources.WizardStepLicenseDataLicenseKeyInvalid, Properties.Resources.WizardStepLicenseData, MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        string moduleName = SelectedModule.ModuleName;
        // The installation id is computed from the module name and key, then masked with the
        // module name. A demo gets a date that many days ahead in UTC (30 days gives now plus 30
        // days). Any other licence gets DateTime.MaxValue, which never passes.
        Licenses.Add(new LicenseViewModel
        {
            ModuleName = moduleName,
            IsDemo = SelectedModule.IsDemo,
            LicenseKeyBinary = licenseKey,
            InstallationIdBinary = BELTEZALicenseCalculation.GetMaskInstallationIdWithApplicationName(BELTEZALicenseCalculation.GetInstallationId(moduleName, licenseKey), moduleName),
            ValidUntil = SelectedModule.IsDemo ? DateTime.UtcNow.AddDays(_demoDurationInDays) : DateTime.MaxValue
        });
    }
}
