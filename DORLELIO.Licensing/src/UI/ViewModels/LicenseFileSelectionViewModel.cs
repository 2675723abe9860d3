/*
 * Backs a licensing wizard step where the user builds a list of license files and picks a drive.
 * The two collections come in through the constructor, and each setter raises a change
 * notification so bound views follow replacements. The add command opens a multi-select file
 * dialog and appends each chosen path not already listed. The remove command drops the selected
 * entry and is enabled only while something is selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DORLELIO.Licensing.UI.ViewModels;
using DORLELIO.Licensing.MVVM;

namespace DORLELIO.Licensing.UI.ViewModels;

public partial class LicenseFileSelectionViewModel : LicensingStepViewModelBase
{
    private FastObservableCollection<LicenseFileViewModel> _licenseFiles;
    private LicenseFileViewModel _selectedLicenseFile;
    private FastObservableCollection<DriveInfoViewModel> _drives;
    private DriveInfoViewModel _selectedDrive;
    private ICommand _addFileCommand;
    private ICommand _removeFileCommand;

    public FastObservableCollection<LicenseFileViewModel> LicenseFiles
    {
        get => _licenseFiles;
        set
        {
            // The reference check skips redundant notifications when the same collection is
            // assigned again.
            if (_licenseFiles == value) return;
            _licenseFiles = value;
            RaisePropertyChanged(nameof(LicenseFiles));
        }
    }

    public LicenseFileViewModel SelectedLicenseFile
    {
        get => _selectedLicenseFile;
        set
        {
            if (_selectedLicenseFile == value) return;
            _selectedLicenseFile = value;
            RaisePropertyChanged(nameof(SelectedLicenseFile));
        }
    }

    public FastObservableCollection<DriveInfoViewModel> Drives
    {
        get => _drives;
        set
        {
            if (_drives == value) return;
            _drives = value;
            RaisePropertyChanged(nameof(Drives));
        }
    }

    public DriveInfoViewModel SelectedDrive
    {
        get => _selectedDrive;
        set
        {
            if (_selectedDrive == value) return;
            _selectedDrive = value;
            RaisePropertyChanged(nameof(SelectedDrive));
        }
    }

    public ICommand AddFileCommand 
    { 
        get => _addFileCommand;
        private set => _addFileCommand = value;
    }

    private void ExecuteAddFile(object parameter)
    {
        // Creating the collection on demand lets a step built with a null list still accept files,
        // and the setter notifies bound views of the new list.
        if (LicenseFiles == null)
            LicenseFiles = new FastObservableCollection<LicenseFileViewModel>();

        // Native Windows Forms dialog
        var dialog = new System.Windows.Forms.OpenFileDialog();
        dialog.CheckFileExists = true;
        dialog.CheckPathExists = true;
        // Each label|pattern pair becomes one filter choice, and the first pair is shown by
        // default.
        dialog.Filter = "Active License Files (*.mlf)|*.mlf|All Files (*.*)|*.*";
        dialog.Multiselect = true;
        
        // Cancelling the dialog leaves the collection untouched.
        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            var selectedFiles = dialog.FileNames;
                
            foreach (var fileName in selectedFiles)
            {
                // Check if file already exists in the collection
                if (!LicenseFiles.Any(lf => lf.FullName == fileName))
                {
                    // Paths are matched with ordinal, case-sensitive string equality, so choosing
                    // "a.mlf" twice adds only one entry.
                    LicenseFiles.Add(new LicenseFileViewModel(fileName));
                }
            }
        }
    }

    private bool CanExecuteAddFile(object parameter)
    {
        return true;
    }

    public ICommand RemoveFileCommand 
    { 
        get => _removeFileCommand;
        private set => _removeFileCommand = value;
    }

    private void ExecuteRemoveFile(object parameter)
    {
        // If the selected entry is not in the list, Remove returns false and nothing changes.
        LicenseFiles.Remove(SelectedLicenseFile);
    }

    private bool CanExecuteRemoveFile(object parameter)
    {
        // Tying this to the selection disables removal whenever no file is selected.
        return SelectedLicenseFile != null;
    }

    /// <summary>
    /// Chaining to this() runs the parameterless constructor before the collections are assigned
    /// through their notifying setters.
    /// </summary>
    public LicenseFileSelectionViewModel(FastObservableCollection<LicenseFileViewModel> licenseFiles, FastObservableCollection<DriveInfoViewModel> drives) : this()
    {
        LicenseFiles = licenseFiles;
        Drives = drives;
    }

    public override void ActivateStep()
    {
        base.ActivateStep();
    }

    public override void FinishStep()
    {
        base.FinishStep();
    }

    protected override void Dispose(bool disposing)
    {
        // The flag makes repeated Dispose calls no-ops.
        if (!_disposed)
        {
            _disposed = true;
        }
    }
}
