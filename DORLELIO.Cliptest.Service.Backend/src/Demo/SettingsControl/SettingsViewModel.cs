/*
 * Edits Path, UseDefaultPath and WriteCycle for a Settings object. Update copies values in, and
 * Save writes them back into that same object. An empty stored path stands for the default path.
 * Bindings read validation errors through the IDataErrorInfo indexer, which also refreshes
 * IsValid. The folder command opens a browser dialog and puts the chosen folder into Path.
 */
using RelayCommand = DORLELIO.Cliptest.Base.Misc.Command;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.Backend.Base;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Service.Backend.Demo.SettingsControl;

public class SettingsViewModel : INotifyPropertyChanged, IDataErrorInfo
{
    Settings _settings;
    bool _isValid;
    string _path;
    bool _useDefaultPath;
    WriteCycle _writeCycle;

    public System.Windows.Controls.UserControl View { get; set; }

    #region IDataErrorInfo

    public string Error => "Unknown Error";


    /// <summary>
    /// Only the Path column can produce a message; any other column returns an empty string and
    /// leaves IsValid unchanged.
    /// </summary>
    public string this[string columnName]
    {
        get => Validate(columnName);
    }

    #endregion

    #region properties

    public bool IsValid
    {
        get => _isValid;
        set
        {
            if (value == _isValid) return;
            _isValid = value;
            RaisePropertyChanged();
        }
    }

    public string Path
    {
        get => _path;
        set
        {
            if (value == _path) return;
            _path = value;
            RaisePropertyChanged();
        }
    }

    public bool UseDefaultPath
    {
        get => _useDefaultPath;
        set
        {
            if (value == _useDefaultPath) return;
            _useDefaultPath = value;
            RaisePropertyChanged();
        }
    }

    public WriteCycle WriteCycle
    {
        get => _writeCycle;
        set
        {
            if (value == _writeCycle) return;
            _writeCycle = value;
            RaisePropertyChanged();
        }
    }

    public event EventHandler SettingsChanged;

    void NotifySettingsChanged()
    {
        SettingsChanged?.Invoke(this, EventArgs.Empty);
    }
    public event PropertyChangedEventHandler PropertyChanged;

    void RaisePropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    #region SelectFolderDialogCommand

    public ICommand SelectFolderDialogCommand { get; private set; }

    void SelectFolderDialogExecuteHandler(object parameter)
    {
        // The dialog opens at the current Path; if it is cancelled, Path keeps its old value.
        System.Windows.Forms.FolderBrowserDialog browser = new()
        {
            ShowNewFolderButton = true,
            SelectedPath = Path,
            Description = ""
        };
        if (browser.ShowDialog() == DialogResult.OK)
        {
            Path = browser.SelectedPath;
        } 
    }

    #endregion

    #region construction 

    public SettingsViewModel(Settings settings)
    {
        SelectFolderDialogCommand = new RelayCommand(SelectFolderDialogExecuteHandler);
        // Update repeats the null fallback, so a null argument still fills every bound property
        // from the default Settings.
        _settings = settings ?? Settings.GetDefaults();
        Update(settings);
    }

    public SettingsViewModel() : this(null)
    {

    }
    #endregion
    public Settings Save()
    {
        // With UseDefaultPath checked, an empty string is stored and Path is reset to match, so
        // "C:\data" becomes "". On the next Update, that empty value turns UseDefaultPath back on.
        _settings.Path = UseDefaultPath ? string.Empty : Path; Path = _settings.Path;
        _settings.WriteCycle = WriteCycle;
        // The returned object is the instance held since the last Update, changed in place rather
        // than copied.
        return _settings;
    }

    public void Update(Settings settings)
    {
        try
        {
            _settings = settings ?? Settings.GetDefaults();
            Path = _settings.Path;
            // A blank or whitespace-only path is read as "use the default path".
            UseDefaultPath = string.IsNullOrEmpty(Path) || string.IsNullOrWhiteSpace(Path);
            WriteCycle = _settings.WriteCycle;
        }
        catch (Exception ex)
        {
            // Errors are only logged, so properties assigned before the failure keep their new
            // values and the rest keep their old ones.
            Logger.Log(LogLevels.Error, ex);
        }
    }

    #region validation
    string Validate(string properyName)
    {
        string errorMessage = string.Empty;
        if (properyName == nameof(Path))
        {
            // IsValid changes here as a side effect of the binding asking for the Path error.
            IsValid = ValidatePath(out errorMessage);
        }
        return errorMessage;
    }

    bool ValidatePath(out string errorMessage)
    {
        errorMessage = string.Empty;

        // A blank path is valid because it means the default folder; any other path must name an
        // existing directory.
        if (string.IsNullOrEmpty(Path) || string.IsNullOrWhiteSpace(Path)) return true;
        bool isValid = System.IO.Directory.Exists(Path);

        errorMessage = isValid ? string.Empty : "Folder does not exist. Please select another directory or create it.";
        return isValid;
    }
    #endregion
}
