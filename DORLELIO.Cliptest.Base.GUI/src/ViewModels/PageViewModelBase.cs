using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.Windows;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels;

/// <summary>
/// Base view model for pages/components that are shown in the tab control
/// </summary>
public class PageViewModelBase : ViewModelBase, IDisposable
{
  #region Private Fields

  /// <summary>
  /// Disposable Pattern for Dispose topic object with no unmanged objects
  /// To detect redundant calls
  /// </summary>
  protected bool _disposed = false;

  /// <summary>
  /// View name
  /// </summary>
  private string _viewName;

  /// <summary>
  /// Display the full expert view or only the standard view
  /// True for full-expert view, false for standard view
  /// </summary>
  static bool _expertView = false;
  #endregion

  #region Property

  /// <summary>
  /// Page view name
  /// </summary>
  public string ViewName
  {
    get => _viewName;
    set
    {
      // The string comparison is ordinal, so assigning the same name raises no notification.
      if (value != _viewName)
      {
        _viewName = value;
        RaisePropertyChanged(nameof(ViewName));
      }
    }
  }
  #endregion

  #region Constructors and Destructor

  /// <summary>
  /// Constructor
  /// </summary>
  public PageViewModelBase()
  {
    // Sets an empty string so ViewName starts non-null; no one is subscribed yet.
    this.ViewName = string.Empty;
  }

  /// <summary>
  /// Constructor
  /// </summary>
  public PageViewModelBase(string viewName)
  {
    this.ViewName = viewName;
  }

  /// <summary>
  /// Event that should be called by the derived classes when the
  /// data context wants to close the tab
  /// </summary>
  public event EventHandler? RequestClose;

  /// <summary>
  /// Raises the request close event
  /// </summary>
  public void RaiseRequestClose()
  {
    RequestClose?.Invoke(this, EventArgs.Empty);
  }


  /// <summary>
  /// Show Confirmation dialog.
  /// </summary>
  /// <param name="title">the title of the dialog.</param>
  /// <param name="message">the message to show in the dialog.</param>
  /// <param name="affimativeContinueAction">the action to be called when the affirmative button is clicked.</param>
  /// <param name="negativeContinueAction">the action to be called when the negative button is clicked.</param>
  /// <param name="dialogSettings">the dialog settings</param>
  protected void ShowMessageDialog(string title, string message,
    Action<ConfirmDialogViewModel>? affimativeContinueAction = null, Action<ConfirmDialogViewModel>? negativeContinueAction = null,
    DialogSettings? dialogSettings = default)
  {
    // The owner is the static MainWindow, shared by every page, so it must be set before any
    // dialog is shown.
    DialogManager.ShowConfirmationDialog(MainWindow, title, message, affimativeContinueAction, negativeContinueAction,
      dialogSettings);
  }

  /// <summary>
  /// Display a modeless Progress Dialog
  /// </summary>
  /// <remarks>Close the Dialog after process is done!</remarks>
  /// <param name="title">the title of the dialog</param>
  /// <param name="message">the message to display</param>
  protected void ShowProgressDialog(string title, string message)
  {
    // This is modeless and returns at once; the caller must later call CloseCurrentProgressDialog.
    DialogManager.ShowProgressDialog(title, message, MainWindow, DialogSize.Small);
  }

  /// <summary>
  /// If used Modeless Dialog we have to close it on demand.
  /// </summary>
  protected Task CloseCurrentProgressDialog()
  {
    // The close runs synchronously, so the returned Task has already completed.
    try
    {
      DialogManager.CloseProgressDialog();
    }
    catch (InvalidOperationException exception)
    {
      // Only an InvalidOperationException whose message contains "visible" is logged as Info and
      // returns true. This depends on the exception's message text.
      if (exception.Message.Contains("visible"))
      {
        Logger.Log(LogLevels.Info, exception);
        return Task.FromResult(true);
      }
    }
    catch (Exception exception)
    {
      Logger.Log(LogLevels.Error, exception);
    }

    return Task.FromResult(false);
  }

  /// <summary>
  /// The main window. This is used to set the owner of the dialog.
  /// </summary>
  public static IDialogWindow? MainWindow
  {
    get;
    set;
  }

  /// <summary>
  /// Display the full expert view or only the standard view
  /// </summary>
  public static bool ExpertView
  {
    get => _expertView;
    set
    {
      // The flag is static and shared by all pages; the event fires only on a real change.
      if (value != _expertView)
      {
        _expertView = value;
        OnExpertViewChanged();
      }
    }
  }

  /// <summary>
  /// Event that is raised when the expert view flag changed
  /// </summary>
  public static event EventHandler? ExpertViewChanged;

  /// <summary>
  /// Raise the event
  /// </summary>
  protected static void OnExpertViewChanged()
  {
    // The sender is always null because the event is static, so handlers must not use it.
    ExpertViewChanged?.Invoke(null, EventArgs.Empty);
  }
  #endregion

  #region Protected Functions

  /// <summary>
  ///	Disposable Pattern for Dispose topic object with no unmanged objects
  /// </summary>
  /// <param name="disposing">Is Disposing ?</param>
  /// <returns>void</returns>
  protected virtual void Dispose(bool disposing)
  {
    // This only sets the flag; derived overrides should check _disposed before releasing their own
    // resources.
    if (!this._disposed)
    {
      this._disposed = true;
    }
  }

  /// <summary>
  ///	Disposable Pattern for Dispose topic
  /// </summary>
  /// <returns>void</returns>
  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }
  #endregion
}
