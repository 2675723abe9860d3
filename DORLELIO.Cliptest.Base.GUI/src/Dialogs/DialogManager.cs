using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.Windows;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Base.GUI.Dialogs
{
    /// <summary>
    /// Static coordinator for modal popups. For each parent window it keeps the dialog view models
    /// shown over it and drives that window's overlay through PopupIsShown.
    /// </summary>
    public static partial class DialogManager
    {
        #region Classmembers
        private static ProgressDialogViewModel _progressDialog;
        private static IDialogWindow _progressDialogWindow;
        private static WindowService _service;
        /// <summary>
        /// A parent stays a key with an empty list after its last dialog closes, so the open checks
        /// count list entries rather than keys.
        /// </summary>
        private static Dictionary<IDialogWindow, List<DialogViewModelBase>> _openDialogs = new Dictionary<IDialogWindow, List<DialogViewModelBase>>();

        #endregion Classmembers

        #region Properties
        /// <summary>
        /// Reset only after the dispatcher has shown the dialog, or at once when parents is null.
        /// IsAnyDialogOpen therefore reports true between the call and the dispatcher run.
        /// </summary>
        public static bool DialogInCreation { get; set; } = false;

        private static WindowService WindowService
        {
            get
            {
                return _service ?? (_service = new WindowService());
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// With no settings, the size falls back to Small and the cancel button is disabled. Button
        /// texts are passed through as given, including null.
        /// </summary>
        public static void ShowConfirmationDialog(IDialogWindow parent, string title, string message, Action<ConfirmDialogViewModel> affimativeContinueAction, Action<ConfirmDialogViewModel> negativeContinueAction, DialogSettings dialogSettings = null)
        {
            Enums.DialogSize size = dialogSettings?.DialogSize ?? Enums.DialogSize.Small;

            ShowDialog(new ConfirmDialogViewModel(title, message, dialogSettings?.CancelButtonEnabled ?? false) { AffirmativeButtonText = dialogSettings?.AffirmativeButtonText, NegativeButtonText = dialogSettings?.NegativeButtonText }, parent, affimativeContinueAction, negativeContinueAction, size);
        }

        /// <summary>
        /// Shows a dialog window modal to a parent window.
        /// This also resets the <see cref="DialogManager.DialogInCreation"/> flag.
        /// </summary>
        /// <typeparam name="T">[Required] Specific <see cref="DialogViewModelBase"/> type to be used</typeparam>
        /// <param name="content">[Required] Dialog view model <see cref="DialogViewModelBase"/> derived type.</param>
        /// <param name="parents">[Required] An array of dialog window objects.</param>
        /// <param name="affimativeContinueAction">[Optional] Action to perform if result is <see cref="Enums.DialogResult.Affirmative"/>,
        /// the <see cref="DialogViewModelBase"/> derived object will be passed, cast it back to your type.</param>
        /// <param name="negativeContinueAction">[Optional] Action to perform if result is <see cref="Enums.DialogResult.Negative"/>,
        /// the <see cref="DialogViewModelBase"/> derived object will be passed, cast it back to your type.</param>
        /// <param name="size">[Optional] Sets the size of the dialog. Default is <see cref="DialogSize.Small"/></param>
        public static void ShowDialog<T>(T content, IEnumerable<Window> parents, Action<T> affimativeContinueAction, Action<T> negativeContinueAction, DialogSize size = DialogSize.Small) where T : DialogViewModelBase
        {
            // A window that does not implement IDialogWindow becomes null here; ShowDialogSync
            // shows nothing for a null parent.
            ShowDialog<T>(content, parents.Select(p => p as IDialogWindow), affimativeContinueAction, negativeContinueAction, size);
        }

        /// <summary>
        /// Shows a dialog window modal to a parent window.
        /// This also resets the <see cref="DialogManager.DialogInCreation"/> flag.
        /// </summary>
        /// <typeparam name="T">[Required] Specific <see cref="DialogViewModelBase"/> type to be used</typeparam>
        /// <param name="content">[Required] Dialog view model <see cref="DialogViewModelBase"/> derived type.</param>
        /// <param name="parents">[Required] An array of dialog window objects.</param>
        /// <param name="affimativeContinueAction">[Optional] Action to perform if result is <see cref="Enums.DialogResult.Affirmative"/>,
        /// the <see cref="DialogViewModelBase"/> derived object will be passed, cast it back to your type.</param>
        /// <param name="negativeContinueAction">[Optional] Action to perform if result is <see cref="Enums.DialogResult.Negative"/>,
        /// the <see cref="DialogViewModelBase"/> derived object will be passed, cast it back to your type.</param>
        /// <param name="size">[Optional] Sets the size of the dialog. Default is <see cref="DialogSize.Small"/></param>
        public static void ShowDialog<T>(T content, IEnumerable<IDialogWindow> parents, Action<T> affimativeContinueAction, Action<T> negativeContinueAction, DialogSize size = DialogSize.Small) where T : DialogViewModelBase
        {
            // Reset here because no dispatcher work will be queued to reset it.
            if (parents == null)
            {
                DialogInCreation = false;
                return;
            }

            // Subscribed once even when the same view model is shown over several parents. One
            // close request then runs the continue action once and removes the content from every
            // parent's list.
            content.RequestClose += Content_RequestClose;

            // Result is read when the dialog closes, not when it opens. Results other than
            // Affirmative and Negative are only logged. Exceptions from the caller's actions are
            // logged and swallowed, so they do not escape the close path.
            content.ContinueAction = (vm) =>
            {
                try
                {
                    switch (content.Result)
                    {
                        case DialogResult.Affirmative:
                            affimativeContinueAction?.Invoke(vm as T);
                            break;

                        case DialogResult.Negative:
                            negativeContinueAction?.Invoke(vm as T);
                            break;

                        default:
                            Logger.Log(LogLevels.Warn, new NotImplementedException($"{nameof(DialogResult)} [{content.Result}] not handled in {nameof(content.ContinueAction)}"));
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Fatal, ex);
                }
            };

            // Showing is queued on the UI thread and not awaited, so this returns before any
            // dialog is visible.
            _ = Application.Current.Dispatcher.InvokeAsync(() =>
            {
                // Materialised on the UI thread, because the sequence may be lazy, as with the
                // Select in the Window overload.
                foreach (IDialogWindow parent in parents.ToList())
                {
                    ShowDialogSync(content, parent, size);
                }

                DialogInCreation = false;
            });
        }

        /// <summary>
        /// Shows a dialog window modal to a parent window.
        /// This also resets the <see cref="DialogManager.DialogInCreation"/> flag.
        /// </summary>
        /// <typeparam name="T">[Required] Specific <see cref="DialogViewModelBase"/> type to be used</typeparam>
        /// <param name="content">[Required] Dialog view model <see cref="DialogViewModelBase"/> derived type.</param>
        /// <param name="parent">[Required] The parent window object.</param>
        /// <param name="affimativeContinueAction">[Optional] Action to perform if result is <see cref="Enums.DialogResult.Affirmative"/>,
        /// the <see cref="DialogViewModelBase"/> derived object will be passed, cast it back to your type.</param>
        /// <param name="negativeContinueAction">[Optional] Action to perform if result is <see cref="Enums.DialogResult.Negative"/>,
        /// the <see cref="DialogViewModelBase"/> derived object will be passed, cast it back to your type.</param>
        /// <param name="size">[Optional] Sets the size of the dialog. Default is <see cref="DialogSize.Small"/></param>
        public static void ShowDialog<T>(T content, Window parent, Action<T> affimativeContinueAction, Action<T> negativeContinueAction, DialogSize size = DialogSize.Small) where T : DialogViewModelBase
        {
            // A Window that is not an IDialogWindow arrives as null. RequestClose is still
            // subscribed and the flag is still reset, but nothing is shown.
            ShowDialog<T>(content, parent as IDialogWindow, affimativeContinueAction, negativeContinueAction, size);
        }

        /// <summary>
        /// Shows a dialog window modal to a parent window.
        /// This also resets the <see cref="DialogManager.DialogInCreation"/> flag.
        /// </summary>
        /// <typeparam name="T">[Required] Specific <see cref="DialogViewModelBase"/> type to be used</typeparam>
        /// <param name="content">[Required] Dialog view model <see cref="DialogViewModelBase"/> derived type.</param>
        /// <param name="parent">[Required] The parent window object.</param>
        /// <param name="affimativeContinueAction">[Optional] Action to perform if result is <see cref="Enums.DialogResult.Affirmative"/>,
        /// the <see cref="DialogViewModelBase"/> derived object will be passed, cast it back to your type.</param>
        /// <param name="negativeContinueAction">[Optional] Action to perform if result is <see cref="Enums.DialogResult.Negative"/>,
        /// the <see cref="DialogViewModelBase"/> derived object will be passed, cast it back to your type.</param>
        /// <param name="size">[Optional] Sets the size of the dialog. Default is <see cref="DialogSize.Small"/></param>
        public static void ShowDialog<T>(T content, IDialogWindow parent, Action<T> affimativeContinueAction, Action<T> negativeContinueAction, DialogSize size = DialogSize.Small) where T : DialogViewModelBase
        {
            // Subscribe to RequestClose of the content
            content.RequestClose += Content_RequestClose;

            content.ContinueAction = (vm) =>
            {
                try
                {
                    switch (content.Result)
                    {
                        case DialogResult.Affirmative:
                            affimativeContinueAction?.Invoke(vm as T);
                            break;

                        case DialogResult.Negative:
                            negativeContinueAction?.Invoke(vm as T);
                            break;

                        default:
                            Logger.Log(LogLevels.Warn, new NotImplementedException($"{nameof(DialogResult)} [{content.Result}] not handled in {nameof(content.ContinueAction)}"));
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Fatal, ex);
                }
            };

            // With no application or dispatcher, nothing is queued and DialogInCreation keeps its
            // value.
            _ = Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                var myResult = ShowDialogSync(content, parent, size);
                DialogInCreation = false;
                return myResult;
            });
        }

        /// <summary>
        /// Only one progress dialog is tracked at a time; a previous one is closed before the new
        /// one replaces it.
        /// </summary>
        public static void ShowProgressDialog(string title, string message, IDialogWindow parent, Enums.DialogSize size = Enums.DialogSize.Small)
        {
            CloseProgressDialog();

            _progressDialog = new ProgressDialogViewModel(title, message);
            _progressDialogWindow = parent;

            // Unlike ShowDialog, this waits until the dispatcher has run the show call. With no
            // application or dispatcher, the whole chain including Wait is skipped.
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                ShowDialogSync(_progressDialog, parent, size);
            }).Wait();
        }

        /// <summary>
        /// Does nothing when no progress dialog is tracked. The fields are cleared afterwards, so a
        /// repeated call is also a no-op.
        /// </summary>
        public static void CloseProgressDialog()
        {
            if (_progressDialog == null || _progressDialogWindow == null)
            {
                return;
            }

            CloseDialog(_progressDialog, _progressDialogWindow);

            _progressDialog = null;
            _progressDialogWindow = null;
        }

        /// <summary>
        /// Registers the content under the parent before showing it. A parent that is not a
        /// ContentControl is still registered and gets the overlay, but the result stays null.
        /// Exceptions are logged, and the value reached so far is returned.
        /// </summary>
        private static bool? ShowDialogSync(DialogViewModelBase content, IDialogWindow parent, DialogSize size = DialogSize.Small)
        {
            bool? funcResult = default(bool?);

            try
            {
                if (parent == null)
                {
                    funcResult = null;
                }
                else
                {
                    // Show the background overlay
                    parent.PopupIsShown = true;

                    if (!_openDialogs.ContainsKey(parent))
                    {
                        _openDialogs.Add(parent, new List<DialogViewModelBase>() { content });
                    }
                    else
                    {
                        _openDialogs[parent].Add(content);
                    }

                    if (parent is ContentControl parentControl)
                    {
                        funcResult = WindowService.ShowPopupWindow(content, parentControl, size);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }

            return funcResult;
        }

        /// <summary>
        /// Wired up in <see cref="ShowDialog"/>, used to close the dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Content_RequestClose(object sender, EventArgs e)
        {
            if (sender is not DialogViewModelBase dialogContent)
            {
                return;
            }

            // Unsibscribe
            dialogContent.RequestClose -= Content_RequestClose;

            // Remove Overlay
            foreach (KeyValuePair<IDialogWindow, List<DialogViewModelBase>> entry in _openDialogs.Where(entry => entry.Value.Contains(dialogContent)))
            {
                // Only the value lists change inside the loop, not the dictionary itself, so the
                // enumeration over _openDialogs stays valid.
                _openDialogs[entry.Key].Remove(dialogContent);

                if (_openDialogs[entry.Key].Count < 1)
                {
                    // Invoke blocks until the overlay is cleared on the UI thread, because close
                    // requests may be raised from another thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        entry.Key.PopupIsShown = false;
                    });
                }
            }

            // Continue Action
            dialogContent.ContinueAction?.Invoke(dialogContent);
            // Raised after the continue action has finished, with the dialog view model as sender.
            DialogClosed?.Invoke(dialogContent, EventArgs.Empty);
        }

        /// <summary>
        /// Removes the dialog from this parent and clears the overlay if it was the last one. It
        /// then raises RequestClose, which re-enters Content_RequestClose to remove the dialog from
        /// any other parents and run the continuation.
        /// </summary>
        public static void CloseDialog(DialogViewModelBase dialog, IDialogWindow parent)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (_openDialogs.ContainsKey(parent))
                    {
                        _openDialogs[parent].Remove(dialog);

                        // Remove Overlay
                        if (_openDialogs[parent].Count < 1)
                        {
                            parent.PopupIsShown = false;
                        }
                    }

                    dialog.RaiseRequestClose();
                });
            }
            catch (Exception ex)
            {
                Misc.Logger.Log(DataTypes.Enums.LogLevels.Fatal, ex);
            }
        }

        public static void CloseAllDialogs()
        {
            try
            {
                // Iterating Keys directly relies on the close path changing only the lists, never
                // adding or removing keys.
                foreach (var parent in _openDialogs.Keys)
                {
                    CloseAllDialogs(parent);
                }
            }
            catch (Exception ex)
            {
                Misc.Logger.Log(DataTypes.Enums.LogLevels.Fatal, ex);
            }
        }

        public static void CloseAllDialogs(IDialogWindow parent)
        {
            try
            {
                if (!_openDialogs.ContainsKey(parent))
                {
                    return;
                }

                // Copied first because CloseDialog removes entries from this same list during the
                // loop.
                foreach (var dialog in _openDialogs[parent].ToList())
                {
                    CloseDialog(dialog, parent);
                }
            }
            catch (Exception ex)
            {
                Misc.Logger.Log(DataTypes.Enums.LogLevels.Fatal, ex);
            }
        }

        public static event EventHandler DialogClosed;

        public static DialogViewModelBase GetOpenDialog(Type dialogType)
        {
            // Matches the exact runtime type, so subclasses of dialogType are not found. Returns
            // the first match found across all parents.
            return _openDialogs.Values.SelectMany(d => d).FirstOrDefault(d => d.GetType() == dialogType);
        }

        /// <summary>
        /// Also true while a show is queued but not yet run.
        /// </summary>
        public static bool IsAnyDialogOpen() => _openDialogs.Any(x => x.Value.Count > 0) || DialogInCreation;

        #endregion Methods
    }
}
