using DORLELIO.Licensing.Core;
using DORLELIO.Licensing.Events;
using DORLELIO.Licensing.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

// ReSharper disable StringLiteralTypo

namespace DORLELIO.Licensing.UI;

/// <summary>
/// Class BELTEZALicensingWizard provides a user interface to create a license for one or multiple modules.
/// </summary>
[SuppressMessage("ReSharper", "UseObjectOrCollectionInitializer")]
[ExcludeFromCodeCoverage]
public class BELTEZALicensingWizard : IDisposable
{
    #region Private fields

    /// <summary>
    /// Created in the constructor and cleared by Dispose; after Dispose this is null while the
    /// window field still holds its window.
    /// </summary>
    private LicensingWizardViewModel _wizardViewModel;
    /// <summary>
    /// Checked for null before every use because the public methods throw when it is missing rather
    /// than silently doing nothing.
    /// </summary>
    private LicensingWizardWindow _wizardWindow;

    #endregion

    #region Public properties

    /// <summary>
    /// Gets or sets the license file directory.
    /// </summary>
    public string LicenseFileDirectory
    {
        // The directory is held by BELTEZALicenseProvider, not by this instance, so setting it here
        // affects every wizard and provider user.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => BELTEZALicenseProvider.LicenseDirectory;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => BELTEZALicenseProvider.LicenseDirectory = value;
    }

    #endregion

    #region Events

    /// <summary>
    /// Occurs when [wizard finished].
    /// </summary>
    public event EventHandler<LicenseFileChangedEventArgs> WizardFinished;

    /// <summary>
    /// Occurs when [wizard canceled].
    /// </summary>
    public event EventHandler WizardCanceled;

    /// <summary>
    /// Occurs when [error occurred].
    /// </summary>
    public event EventHandler ErrorOccured;

    #endregion

    #region Event Handlers

    /// <summary>
    /// These forwarders pass the original sender through, so subscribers see the view model as
    /// sender for finish and cancel raised from the wizard steps.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnWizardFinished(object? sender, LicenseFileChangedEventArgs e) => this.WizardFinished?.Invoke(sender, e);
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnWizardCanceled(object? sender, EventArgs e) => this.WizardCanceled?.Invoke(sender, e);
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnErrorOccured(object? sender, EventArgs e) => this.ErrorOccured?.Invoke(sender, e);

    /// <summary>
    /// Closes the window before raising WizardFinished, so handlers run after the dialog has
    /// returned from ShowDialog.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnViewModelWizardFinished(object? sender, LicenseFileChangedEventArgs e)
    {
        // Check for valid window
        if (_wizardWindow is null)
            throw new NullReferenceException(nameof(_wizardWindow));

        // Close the window
        _wizardWindow.Close();

        // Log (Trace)
        Logging.LogTrace($"BELTEZALicensingWizard finished.");

        // Raise finished event
        OnWizardFinished(sender, e);
    }

    /// <summary>
    /// Cancel from inside the wizard follows the same order as finish: close first, then notify
    /// with the view model as sender.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnViewModelWizardCanceled(object? sender, EventArgs e)
    {
        // Check for valid window
        if (_wizardWindow is null)
            throw new NullReferenceException(nameof(_wizardWindow));

        // Close the window
        _wizardWindow.Close();

        // Log (Trace)
        Logging.LogTrace($"BELTEZALicensingWizard canceled.");

        // Raise cancel event
        OnWizardCanceled(sender, e);
    }

    #endregion

    #region Ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="BELTEZALicensingWizard" /> class.
    /// </summary>
    /// <param name="moduleNames">The module names list.</param>
    /// <param name="cryptedLicenseFile">The crypted license file.</param>
    /// <param name="demoDurationInDays">The demo duration in days.</param>
    /// <param name="selectedModule">The selected module.</param>
    /// <exception cref="System.ArgumentNullException">moduleNames</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">moduleNames</exception>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BELTEZALicensingWizard(List<BELTEZAModule> moduleNames, string cryptedLicenseFile, uint demoDurationInDays,
        BELTEZAModule selectedModule = null)
    {
        // Check for null argument
        if (moduleNames == null)
            throw new ArgumentNullException(nameof(moduleNames));

        // Check for empty list
        if (!moduleNames.Any())
            throw new ArgumentOutOfRangeException(nameof(moduleNames));

        // Create ViewModel
        _wizardViewModel =
            new LicensingWizardViewModel(moduleNames, cryptedLicenseFile, demoDurationInDays, selectedModule);
        // The wrapper relays the view model's finish and cancel through these handlers; Dispose
        // removes them so a disposed wrapper no longer closes the window or raises its own events.
        _wizardViewModel.WizardFinished += OnViewModelWizardFinished;
        _wizardViewModel.WizardCanceled += OnViewModelWizardCanceled;

        // Create window
        _wizardWindow = new LicensingWizardWindow(_wizardViewModel);

        // Log (Trace)
        Logging.LogTrace($"BELTEZALicensingWizard created.");
    }

    #endregion

    /// <summary>
    /// Shows a Window containing the licensing wizard.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowWizard()
    {
        // Check for valid window
        if (_wizardWindow is null)
            throw new NullReferenceException(nameof(_wizardWindow));

        // Log (Trace)
        Logging.LogTrace($"BELTEZALicensingWizard closed.");

        // Show wizard as dialog
        _wizardWindow.ShowDialog();
    }

    /// <summary>
    /// Cancels the wizard.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [SuppressMessage("Roslynator", "RCS1246:Use element access.")]
    public void CancelWizard()
    {
        // Check for valid window
        if (_wizardWindow is null)
            throw new NullReferenceException(nameof(_wizardWindow));

        // Close the window
        _wizardWindow.Close();

        // Log (Trace)
        Logging.LogTrace($"BELTEZALicensingWizard canceled.");

        // Raise cancel event
        OnWizardCanceled(this, EventArgs.Empty);
    }


    #region IDisposable

    /// <summary>
    /// To detect redundant calls when disposing
    /// </summary>
    protected bool _disposed;

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void Dispose(bool disposing)
    {
        // Dispose only runs once per instance; a second call leaves the view model untouched
        // because the reference was already cleared.
        if (!_disposed)
            if (disposing)
            {
                // Unbind wizard events
                if (this._wizardViewModel != null)
                {
                    // Handlers are removed before the view model is disposed so no finish or
                    // cancel raised during its disposal reaches this instance.
                    this._wizardViewModel.WizardFinished -= OnViewModelWizardFinished;
                    this._wizardViewModel.WizardCanceled -= OnViewModelWizardCanceled;
                }

                // Dispose managed resources
                this._wizardViewModel?.Dispose();

                // Set to null reference
                this._wizardViewModel = null;
            }

        // Marked disposed even when called with disposing false, so a later Dispose(true) will not
        // release the view model.
        _disposed = true;
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
        // Dispose of unmanaged resources.
        this.Dispose(true);

        // Suppress finalization.
        GC.SuppressFinalize(this);
    }

    #endregion
}
