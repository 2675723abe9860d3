/*
 * Validates the settings for one SAP import file, namely its path, separator and file type, and
 * reports the result to WPF through IDataErrorInfo and to other code through IsValidChanged. When
 * the indexer is queried for Separator or FilePath, DataErrorInfoImplementation runs the matching
 * check, stores it in SeparatorIsValid or PathIsValid, and then recomputes IsValid from both
 * flags. The file check reads only the header line, splits it by Separator and looks for two
 * column names taken from the shared settings object, chosen by FileType. Changing the path or the
 * separator clears IsValid and raises change notifications for both properties.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Input;
using WinForms = System.Windows.Forms;

using DORLELIO.Cliptest.MasterData.GUI.Properties;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using System.Linq;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
  public class SAPImportFileViewModel : ViewModelBase, IDataErrorInfo
  {
    #region Fields

    private SAPImportSettingsViewModel _settings;
    private string _name;
    private string _filePath;
    private string _separator;
    private string _error;
    private bool _isValid;
    private bool _pathIsValid;
    private bool _separatorIsValid;
    private SAPImportFileTypes _fileType;

    #endregion

    #region Properties

    public string Name
    {
      get { return _name; }
      set
      {
        if (value == _name)
          return;

        _name = value;
        RaisePropertyChanged(nameof(Name));
      }
    }
    public string FilePath
    {
      get { return _filePath; }
      set
      {
        if (value == _filePath) { return; }

        // Clearing IsValid also clears PathIsValid through the IsValid setter and fires
        // IsValidChanged, so the new path counts as unchecked until the indexer runs again.
        IsValid = false;
        _filePath = value;
        RaisePropertyChanged(nameof(FilePath));
        // The file check depends on the separator and the separator check on nothing else, so both
        // properties are announced; a binding that validates through IDataErrorInfo can then query
        // both errors again.
        RaisePropertyChanged(nameof(Separator));
      }
    }
    public string Separator
    {
      get { return _separator; }
      set
      {
        if (value == _separator) { return; }

        // A new separator changes how the header is split, so the path has to be checked again as
        // well.
        IsValid = false;
        _separator = value;

        RaisePropertyChanged(nameof(Separator));
        RaisePropertyChanged(nameof(FilePath));
      }
    }
    public string Error { get { return _error; } }

    public bool IsValid
    {
      get { return _isValid; }
      set
      {
        if (value == _isValid)
          return;

        _isValid = value;

        RaisePropertyChanged(nameof(IsValid));
        // Only the false case cascades. SeparatorIsValid is not reset here and keeps its last
        // result.
        if (!value)
          PathIsValid = false;
        // This runs only when the value actually flips, because of the early return above.
        AttachStateChanged();
      }
    }
    public bool PathIsValid
    {
      get { return _pathIsValid; }
      set
      {
        if (value == _pathIsValid) { return; }

        _pathIsValid = value;
        RaisePropertyChanged(nameof(PathIsValid));
      }
    }
    public bool SeparatorIsValid
    {
      get { return _separatorIsValid; }
      set
      {
        if (value == _separatorIsValid) { return; }

        _separatorIsValid = value;
        RaisePropertyChanged(nameof(SeparatorIsValid));
      }
    }

    public SAPImportFileTypes FileType
    {
      get { return _fileType; }
      set
      {
        if (value == _fileType) { return; }

        _fileType = value;
        RaisePropertyChanged(nameof(FileType));
      }
    }

    public ICommand SelectFileDialogCommand { get; private set; }
    private void SelectFileDialog(object o)
    {
      var dlg = new WinForms.OpenFileDialog
      {
        CheckFileExists = true,
        CheckPathExists = true,
        DefaultExt = ".csv",
        Filter = Properties.Resources.SAPImportFileDialogFilter,
        Multiselect = false,
      };
      // If the dialog is cancelled, FilePath keeps its old value.
      if (dlg.ShowDialog() != WinForms.DialogResult.OK)
        return;

      // The value goes through the setter, so validity is reset and change notifications are
      // raised.
      FilePath = dlg.FileName;
    }
    private bool SelectFileDialogCanExecute(object o) { return true; }

    public ICommand ShowPreviewCommand { get; private set; }
    private bool ShowPreviewCanExecute(object o) { return true; }

    #endregion

    #region Events

    public event EventHandler IsValidChanged;

    #endregion

    #region Methods

    public SAPImportFileViewModel(SAPImportSettingsViewModel settings, SAPImportFileTypes fileType)
    {
      // The settings object supplies the expected column names for each file type. _fileType is
      // assigned directly, so no FileType change is raised here.
      _settings = settings;
      _fileType = fileType;
      SelectFileDialogCommand = new Base.GUI.MvvmLib.DataTypes.RelayCommand(SelectFileDialog, SelectFileDialogCanExecute);
    }

    private void AttachStateChanged() => IsValidChanged?.Invoke(this, EventArgs.Empty);

    #region IDataErrorInfo

    public string this[string columnName]
    {
      get { return DataErrorInfoImplementation(columnName); }
    }

    private string DataErrorInfoImplementation(string columnName)
    {
      var tmpError = string.Empty;

      switch (columnName)
      {
        case nameof(Separator):
          SeparatorIsValid = ValidateSeparator(out tmpError);
          break;
        case nameof(FilePath):
          PathIsValid = ValidateFile(out tmpError);
          break;
        // Any other property gets no error text, but IsValid is still recomputed below.
        default:
          tmpError = string.Empty;
          break;
      }

      // Example: the separator passes and the path has not been queried yet. PathIsValid is then
      // false, so IsValid is false, and the IsValid setter clears PathIsValid again.
      IsValid = PathIsValid && SeparatorIsValid;

      return tmpError;
    }

    private bool ValidateFile(out string tmpError)
    {
      bool hasZCreaColumnKSK, hasZCreaColumnLIUM, hasOGCColumnLED, hasOGCColumnModule, hasZCreaModuleColumnKSK, hasZCreaModuleColumnModule;
      string[] columns;
      string line;
      StringBuilder errorBuilder;
      SAPImportFileTypes fileType;

      tmpError = string.Empty;

      if (!File.Exists(FilePath))
      {
        tmpError = string.Format(Resources.SAPImportValidateFileErrorFileNotFound, FilePath);
        return false;
      }

      // With an empty separator the path is also reported invalid, and its error text is the
      // separator message.
      if (!ValidateSeparator(out tmpError))
        return false;

      // ReadLines enumerates lazily, so FirstOrDefault reads only the header line. An empty file
      // yields null.
      line = File.ReadLines(FilePath).FirstOrDefault();
      if (string.IsNullOrEmpty(line))
      {
        tmpError = $@"I file {FilePath} è vuoto";
        return false;
      }

      // Both the header and the expected names are lower-cased, so the match ignores case but must
      // otherwise be exact. Example: header "A;B" with ";" gives ["a","b"].
      columns = line.ToLower().Split(Separator);
      errorBuilder = new StringBuilder();

      fileType = FileType;
      switch (fileType)
      {
        case SAPImportFileTypes.Process:
          hasZCreaColumnKSK = columns.Contains(_settings.ZCreaColumnKSK.ToLower());
          hasZCreaColumnLIUM = columns.Contains(_settings.ZCreaColumnLIUMF.ToLower());
          if (!hasZCreaColumnKSK)
          {
            // The first missing name ends with a newline and the second does not, so the joined
            // message has no trailing line break.
            errorBuilder.AppendLine(string.Format(Resources.SAPImportColumnsError, _settings.ZCreaColumnKSK.ToLower()));
          }

          if (!hasZCreaColumnLIUM)
            errorBuilder.Append(string.Format(Resources.SAPImportColumnsError, _settings.ZCreaColumnLIUMF.ToLower()));

          tmpError = errorBuilder.ToString();
          // Both flags are already computed, so the non-short-circuit & only combines them.
          return hasZCreaColumnKSK & hasZCreaColumnLIUM;

        case SAPImportFileTypes.LED:
          hasOGCColumnLED = columns.Contains(_settings.OGCColumnLED.ToLower());
          hasOGCColumnModule = columns.Contains(_settings.OGCColumnModule.ToLower());
          if (!hasOGCColumnLED)
          {
            errorBuilder.AppendLine(string.Format(Resources.SAPImportColumnsError, _settings.OGCColumnLED.ToLower()));
          }
          if (!hasOGCColumnModule)
            errorBuilder.Append(string.Format(Resources.SAPImportColumnsError, _settings.OGCColumnModule.ToLower()));

          tmpError = errorBuilder.ToString();
          return hasOGCColumnLED & hasOGCColumnModule;

        case SAPImportFileTypes.ProcessModule:
          hasZCreaModuleColumnKSK = columns.Contains(_settings.ZCreaModuleColumnKSK.ToLower());
          if (!hasZCreaModuleColumnKSK)
          {
            errorBuilder.AppendLine(string.Format(Resources.SAPImportColumnsError, _settings.ZCreaModuleColumnKSK.ToLower()));
          }

          // This case follows the same pattern, but the module column is checked after the first
          // message is written.
          hasZCreaModuleColumnModule = columns.Contains(_settings.ZCreaModuleColumnModule.ToLower());
          if (!hasZCreaModuleColumnModule)
            errorBuilder.Append(string.Format(Resources.SAPImportColumnsError, _settings.ZCreaModuleColumnModule.ToLower()));

          tmpError = errorBuilder.ToString();
          return hasZCreaModuleColumnKSK & hasZCreaModuleColumnModule;

        default:
          // An unhandled type fails with an empty tmpError, so PathIsValid becomes false while no
          // message is shown.
          Logger.Log(LogLevels.Error, $"File tipo '{FileType}' non gestito; implementare validazione");
          return false;
      }
    }

    private bool ValidateSeparator(out string tmpError)
    {
      tmpError = string.Empty;
      // Only emptiness is checked, so any non-empty string, including one of several characters,
      // is accepted.
      if (string.IsNullOrEmpty(Separator))
      {
        tmpError = Resources.SAPImportValidateFileErrorSeparatorEmpty;
        return false;
      }

      return true;
    }

    #endregion

    #endregion
  }
}
