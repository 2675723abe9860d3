/*
 * Code-behind for the licensing wizard window, whose handlers detach themselves from Closing and
 * WizardFinished so each runs at most once.
 */
using System.ComponentModel;
using System.Windows;
using DORLELIO.Licensing.Events;
using DORLELIO.Licensing.UI.ViewModels;

namespace DORLELIO.Licensing.UI;

/// <summary>
///     Interaction logic for LicensingWizardWindow.xaml
/// </summary>
public partial class LicensingWizardWindow
{
    private readonly LicensingWizardViewModel _viewModel;

    public LicensingWizardWindow()
    {
        InitializeComponent();
    }

    private void OnClosing(object? sender, CancelEventArgs e)
    {
        Closing -= OnClosing;
    }

    private void OnWizardFinished(object? sender, LicenseFileChangedEventArgs e)
    {
        // Detached before Close so a later WizardFinished cannot close the window again.
        _viewModel.WizardFinished -= OnWizardFinished;
        Close();
    }
}
