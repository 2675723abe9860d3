using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels;

/// <summary>
/// Base ViewModel for all configuration-related panels.
/// Provides common functionality for settings management and validation.
/// </summary>
public abstract class ConfigurationViewModelBase : INotifyPropertyChanged, IDataErrorInfo, IDisposable
{
  #region Events

  /// <summary>
  /// Occurs when a property value changes.
  /// </summary>
  public event PropertyChangedEventHandler? PropertyChanged;

  /// <summary>
  /// Raises the <see cref="PropertyChanged"/> event.
  /// </summary>
  protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
  {
    // With no subscribers this does nothing; CallerMemberName supplies the calling property's name
    // when none is passed.
    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }

  #endregion


  #region IDataErrorInfo

  /// <summary>
  /// Gets an error message indicating what is wrong with this object.
  /// </summary>
  public string Error => string.Empty;

  /// <summary>
  /// Gets the validation error message for the specified column.
  /// </summary>
  public string this[string columnName]
  {
    // WPF queries this for each bound property when validating on data errors; an empty string
    // means valid, so nothing fails until Validate is overridden.
    get => Validate(columnName);
  }


  /// <summary>
  /// Validates the specified property and returns an error message if validation fails.
  /// </summary>
  protected virtual string Validate(string propertyName) => string.Empty;

  #endregion


  #region Events

  /// <summary>
  /// Occurs when configuration settings are changed and may require persistence.
  /// </summary>
  public event EventHandler? SettingsChanged;

  /// <summary>
  /// Raises the <see cref="SettingsChanged"/> event.
  /// </summary>
  protected void NotifySettingsChanged()
  {
    // This is kept separate from PropertyChanged, so derived classes decide which changes count as
    // settings to persist.
    SettingsChanged?.Invoke(this, EventArgs.Empty);
  }

  #endregion


  #region Lifecycle

  /// <summary>
  /// Releases resources used by the ViewModel.
  /// Override to dispose of additional resources.
  /// </summary>
  protected virtual void Dispose(bool disposing) { }

  /// <summary>
  /// Releases all resources used by this ViewModel.
  /// </summary>
  public void Dispose()
  {
    Dispose(true);
    // No finalizer is declared here; this keeps the pattern correct if a derived class adds one.
    GC.SuppressFinalize(this);
  }

  #endregion
}
