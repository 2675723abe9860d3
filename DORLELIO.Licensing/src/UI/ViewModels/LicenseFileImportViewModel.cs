/*
 * When the step activates, every license file marked Selected is copied into the provider's
 * license directory. Before the copy, any file there with the same name is renamed to a
 * timestamped backup. Each file's Status records the outcome: Updated if a backup was made, Added
 * otherwise, or ErrorOccurred if the copy fails. The file and drive collections and their
 * selections are bindable and raise change notification only when the assigned value differs.
 * IsBusy stays set for the whole import and is cleared in a finally block even on failure.
 */
using System;
using System.IO;
using System.Linq;
using DORLELIO.Licensing.Core;
using DORLELIO.Licensing.MVVM;

namespace DORLELIO.Licensing.UI.ViewModels;

public partial class LicenseFileImportViewModel : LicensingStepViewModelBase
{
    private FastObservableCollection<LicenseFileViewModel> licenseFiles;

    public FastObservableCollection<LicenseFileViewModel> LicenseFiles
    {
        get => licenseFiles;
        set
        {
            if (value == licenseFiles)
                return;

            licenseFiles = value;
            RaisePropertyChanged(nameof(LicenseFiles));
        }
    }

    private LicenseFileViewModel selectedLicenseFile;

    public LicenseFileViewModel SelectedLicenseFile
    {
        get => selectedLicenseFile;
        set
        {
            if (value == selectedLicenseFile)
                return;

            selectedLicenseFile = value;
            RaisePropertyChanged(nameof(SelectedLicenseFile));
        }
    }

    private FastObservableCollection<DriveInfoViewModel> drives;

    public FastObservableCollection<DriveInfoViewModel> Drives
    {
        get => drives;
        set
        {
            if (value == drives)
                return;

            drives = value;
            RaisePropertyChanged(nameof(Drives));
        }
    }

    private DriveInfoViewModel selectedDrive;

    public DriveInfoViewModel SelectedDrive
    {
        get => selectedDrive;
        set
        {
            if (value == selectedDrive)
                return;

            selectedDrive = value;
            RaisePropertyChanged(nameof(SelectedDrive));
        }
    }

    /// <summary>
    /// Chains to the parameterless constructor, then assigns through the setters so bindings
    /// receive change notifications.
    /// </summary>
    public LicenseFileImportViewModel(FastObservableCollection<LicenseFileViewModel> licenseFiles, FastObservableCollection<DriveInfoViewModel> drives) : this()
    {
        LicenseFiles = licenseFiles;
        Drives = drives;
    }

    public override void ActivateStep()
    {
        try
        {
            base.ActivateStep();

            IsBusy = true;

            // The directory listing is taken once before the loop, so files copied during this
            // pass are not in it.
            var files = Directory.GetFiles(BELTEZALicenseProvider.LicenseDirectory).Select(file => new FileInfo(file)).ToList();
            foreach (var licenseFile in LicenseFiles.Where(file => file.Status == LicenseFileStatus.Selected))
            {
                try
                {
                    // String equality here is ordinal and case-sensitive.
                    var diFile = files.FirstOrDefault(file => file.Name == licenseFile.FileName);
                    if (diFile != null)
                    {
                        Logging.LogTrace("Moving '" + diFile.FullName + "'");
                        // A name like x becomes x-backup-yyyyMMddHHmmss.pmslic, stamped with the
                        // UTC time to the second.
                        string newFile = $"{diFile.FullName}-backup-{DateTime.UtcNow:yyyyMMddHHmmss}.pmslic";
                        diFile.MoveTo(newFile);

                        licenseFile.Status = LicenseFileStatus.Updated;
                        Logging.LogTrace("Moved '" + newFile + "'");
                    }
                }
                catch (Exception exc)
                {
                    // A failed backup is only logged. The original file then stays in place, so
                    // the copy below will throw and the file is marked ErrorOccurred.
                    Logging.LogError(exc.Message, exc);
                }

                try
                {
                    Logging.LogTrace("Copying '" + licenseFile.FullName + "'");

                    var destination = Path.Combine(BELTEZALicenseProvider.LicenseDirectory, licenseFile.FileName);
                    Logging.LogTrace($"Copying '{licenseFile.FullName}' to '{destination}'");

                    // CopyTo without the overwrite flag throws if the destination exists, which is
                    // why any existing file is moved away first.
                    licenseFile.FileInfo.CopyTo(destination);

                    // Keeps Updated so that a replaced file is not reported as newly added.
                    if (licenseFile.Status != LicenseFileStatus.Updated)
                        licenseFile.Status = LicenseFileStatus.Added;
                }
                catch (Exception exc)
                {
                    // A failed copy overrides Updated, even when the backup succeeded.
                    licenseFile.Status = LicenseFileStatus.ErrorOccurred;
                    Logging.LogError(exc.Message, exc);
                }
            }
        }
        finally
        {
            IsBusy = false;
        }
    }

    public override void FinishStep()
    {
        base.FinishStep();
    }

    protected override void Dispose(bool disposing)
    {
        // Only sets the flag, so repeated calls do nothing further.
        if (!_disposed)
        {
            _disposed = true;
        }
    }
}
