/*
 * Wraps one license file on disk together with its status for display. The name properties read
 * the current FileInfo and return null when none is set.
 */
using System.IO;

namespace DORLELIO.Licensing.UI.ViewModels;

public partial class LicenseFileViewModel : DORLELIO.Licensing.MVVM.ViewModelBase
{
    private FileInfo _fileInfo;
    private LicenseFileStatus _status;

    public FileInfo FileInfo 
    {
        get => _fileInfo;
        set 
        {
            if (_fileInfo == value) return;
            _fileInfo = value;
            RaisePropertyChanged(nameof(FileInfo));
        }
    }

    /// <summary>
    /// These derived values raise no notification of their own, and only a FileInfo change is
    /// announced.
    /// </summary>
    public string FileName => FileInfo?.Name;
    public string FileNameWithoutExtension => Path.GetFileNameWithoutExtension(FileInfo?.FullName);
    public string FullName => FileInfo?.FullName;

    public LicenseFileStatus Status
    {
        get => _status;
        set
        {
            if (_status == value) return;
            _status = value;
            RaisePropertyChanged(nameof(Status));
        }
    }
}
