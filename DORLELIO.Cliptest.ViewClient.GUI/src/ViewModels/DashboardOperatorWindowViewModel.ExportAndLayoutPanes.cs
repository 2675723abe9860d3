/*
 * Saves, restores, exports and tears down the dashboard's docking layout. Export writes the
 * dashboard settings to a file the user picks. SerializeLayout and RestoreLayout turn the docking
 * control's layout into a string and back through an in-memory stream. InitializePanes matches
 * each pane's serialization tag to an entry in _dashboardSettings and fills matched panes with
 * content. It subscribes the context-menu and Unloaded handlers that OnPaneUnloaded later removes.
 * ClearLayout empties every split container before clearing the control's items, and most methods
 * log exceptions rather than letting them escape.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;
using DORLELIO.Library.WPF.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.PersistenceFramework;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class DashboardOperatorWindowViewModel : OperatorWindowViewModelBase
    {
        /// <summary>
        /// Shows a save dialog with a localized title and filter. On OK, it serializes the settings
        /// from GetDashboardSettings into the chosen file. Cancelling writes nothing, and any
        /// exception is logged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Export()
        {
            try
            {
                using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
                {
                    saveFileDialog.Title = LocalizationManager
                    .GetUIResource(223, EBNPIADLJOJGOLFPGPPLDLDHIEJCPKEEDDBC.AFINHIDJFCMILIODJBLMFGKBOPFLLGIOBFDA);
                    saveFileDialog.Filter = LocalizationManager
                    .GetUIResource(181, EBNPIADLJOJGOLFPGPPLDLDHIEJCPKEEDDBC.AFINHIDJFCMILIODJBLMFGKBOPFLLGIOBFDA);
                    if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The using block disposes the stream once Save returns, so the file
                        // handle is released even if Save throws.
                        using (Stream stream = saveFileDialog.OpenFile())
                        {
                            Helper.Serialize<DashboardLayoutSettings>
                            (GetDashboardSettings(), false).Save(stream);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception);
            }
        }

        /// <summary>
        /// Keeps only the pane contents whose Content implements IDockViewModel. The query is built
        /// over GetPaneContents, so it reflects the panes as they are at the moment it is
        /// enumerated.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private IEnumerable<IDockViewModel> GetDockViewModels()
        {
            try
            {
                return GetPaneContents()
                    .Where(c => c != null && c.Content is IDockViewModel)
                    .Select(c => c.Content as IDockViewModel);
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception);
                return new List<IDockViewModel>();
            }
        }

        /// <summary>
        /// Panes with null content are skipped. The 'as' cast turns content that is not a
        /// ContentControl into null, and GetDockViewModels then filters those nulls out.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private IEnumerable<ContentControl> GetPaneContents()
        {
            try
            {
                return DashboardControl.Panes
                    .Where(c => c != null && c.Content != null)
                    .Select(c => c.Content as ContentControl);
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception);
                return new List<ContentControl>();
            }
        }

        /// <summary>
        /// The screen saver is aborted before the scan is forwarded to OnScanReceived.
        /// OnPaneUnloaded detaches this same handler from barcode-scanner view models.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnScannerReceived(object sender, ScannerReceivedEventArgs e)
        {
            AbortScreenSaver();
            OnScanReceived(e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string SerializeLayout()
        {
            try
            {
                // Only parent groups whose panes are all hidden are marked, and grouping by parent
                // marks each group once. Those groups are left out of the saved layout, so a group
                // holding only hidden panes is not restored.
                foreach (var paneGroup in DashboardControl.Panes.GroupBy(pane => pane.Parent as RadPaneGroup).Where(group => group.All(pane => pane.IsHidden)).Select(group => group.Key))
                {
                    RadDocking.SetExcludedFromLayoutSave(paneGroup, true);
                }

                // SaveLayout leaves the stream positioned at its end. Without the Seek back to the
                // start, ReadToEnd would return an empty string.
                var memoryStream = new MemoryStream();

                DashboardControl.SaveLayout(memoryStream);

                memoryStream.Seek(0, SeekOrigin.Begin);

                // The text read here is later passed to RestoreLayout, which encodes it as UTF-8
                // before loading it.
                var reader = new StreamReader(memoryStream);

                return reader.ReadToEnd();
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception);

                return string.Empty;
            }
        }

        /// <summary>
        /// Reverses SerializeLayout by encoding the layout string as UTF-8 into a memory stream and
        /// handing it to LoadLayout. If the text cannot be loaded, the exception is logged and not
        /// rethrown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RestoreLayout(string layout)
        {
            try
            {
                using (Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(layout)))
                {
                    stream.Seek(0, SeekOrigin.Begin);

                    DashboardControl.LoadLayout(stream);
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception);
            }
        }

        /// <summary>
        /// Non-null panes are matched to settings by serialization tag. If several settings share a
        /// TagName, FirstOrDefault takes the first one. Matched panes get a ContentControl wrapping
        /// the result of CreateControl and a header built from the setting's ControlType. Both
        /// kinds of pane get the same binding on header visibility.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializePanes()
        {
            foreach (var pane in DashboardControl.Panes.Where(c => c != null))
            {
                var tag = RadDocking.GetSerializationTag(pane);

                var settings = _dashboardSettings
                .FirstOrDefault(cfg => cfg.TagName == tag);

                // An unmatched pane gets only a localized header and the binding. The continue
                // skips the content and the Unloaded subscription, so OnPaneUnloaded never runs
                // for it.
                if (settings == null)
                {
                    pane.Header = LocalizationManager.GetUIResource(396, EBNPIADLJOJGOLFPGPPLDLDHIEJCPKEEDDBC.AFINHIDJFCMILIODJBLMFGKBOPFLLGIOBFDA);

                    pane.SetBinding(

                    RadPane.PaneHeaderVisibilityProperty,

                    new Binding(LocalizationManager.GetUIResource(292, EBNPIADLJOJGOLFPGPPLDLDHIEJCPKEEDDBC.AFINHIDJFCMILIODJBLMFGKBOPFLLGIOBFDA)));

                    continue;
                }

                var contentControl = new ContentControl()
                {
                    Content = CreateControl(settings)
                };

                // Subscribed here and removed in OnPaneUnloaded; any new subscription added here
                // needs a matching removal there.
                contentControl.ContextMenuOpening += ControlOnContextMenuOpening;

                pane.Content = contentControl;

                pane.Header = $"{settings.ControlType}";

                pane.SetBinding(

                RadPane.PaneHeaderVisibilityProperty,

                new Binding(LocalizationManager.GetUIResource(292, EBNPIADLJOJGOLFPGPPLDLDHIEJCPKEEDDBC.AFINHIDJFCMILIODJBLMFGKBOPFLLGIOBFDA)));

                pane.Unloaded += OnPaneUnloaded;
            }
        }

        /// <summary>
        /// Undoes what InitializePanes and the control setup attached. The handler removes itself
        /// first, so a repeated Unloaded event for the same pane does nothing further. Every
        /// DashboardViewModelBase loses its four test-event handlers. The type-specific handlers
        /// are detached only when Type matches and the cast succeeds.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPaneUnloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var pane = sender as RadPane;
                if (pane == null) return;
                pane.Unloaded -= OnPaneUnloaded;
                var contentControl = pane.Content as ContentControl;
                if (contentControl != null)
                {
                    contentControl.ContextMenuOpening -= ControlOnContextMenuOpening;

                    if (contentControl.Content is DashboardViewModelBase)
                    {
                        var viewModel = contentControl.Content
                        as DashboardViewModelBase;

                        TestStarted -= viewModel.TestStarted;

                        TestChanged -= viewModel.TestChanged;

                        TestFinished -= viewModel.TestFinished;

                        TestTimeChanged -= viewModel.TestTimeChanged;

                        if (viewModel.Type == DashboardControlType.BarcodeScanner)
                        {
                            var scanViewModel = viewModel as ScanViewModel;

                            if (scanViewModel != null)
                                scanViewModel.ScanReceived -= OnScannerReceived;
                        }

                        // NextScan and Text both use TextViewModel, but they are attached to
                        // different owner events, so each case removes its own handler.
                        if (viewModel.Type == DashboardControlType.NextScan)
                        {
                            var nextScanViewModel = viewModel as TextViewModel;

                            if (nextScanViewModel != null)
                                NextScanChanged -= nextScanViewModel.HandleNextScan;
                        }

                        if (viewModel.Type == DashboardControlType.Text)
                        {
                            var textViewModel = viewModel as TextViewModel;

                            if (textViewModel != null)
                                CounterChanged -= textViewModel.HandleCounterUpdate;
                        }

                        // Dispose comes last, after every handler is detached, so owner events
                        // cannot reach a disposed view model.
                        viewModel.Dispose();
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception);
            }
        }

        /// <summary>
        /// Nested split containers are emptied first, and then the control's own items are cleared.
        /// UpdateEmptyText also runs in the catch block, so the empty-dashboard text is refreshed
        /// even after a partial failure.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ClearLayout()
        {
            try
            {
                // ToList takes a copy, so the loop does not enumerate the live collection while
                // items are being removed.
                foreach (var splitContainer in DashboardControl.SplitContainers.ToList())
                {
                    ClearSplitContainer(splitContainer);
                }

                DashboardControl.Items.Clear();

                UpdateEmptyText();
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception);

                UpdateEmptyText();
            }
        }

        /// <summary>
        /// Walks the items from the last index down to 0, so each removal cannot shift an index
        /// that has not been visited yet. For example, with three items it removes index 2, then 1,
        /// then 0. A child split container is emptied recursively before it is removed. An empty
        /// container starts at -1 and skips the loop.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ClearSplitContainer(RadSplitContainer splitContainer)
        {
            try
            {
                var index = splitContainer.Items.Count - 1;
                while (index >= 0)
                {
                    var childContainer = splitContainer.Items[index] as RadSplitContainer;

                    if (childContainer != null)
                    {
                        ClearSplitContainer(childContainer);
                    }

                    // The item is removed by reference after any recursive clearing, so its
                    // children are gone before it leaves the tree.
                    splitContainer.Items.Remove(splitContainer.Items[index]);

                    index--;
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception);
            }
        }
    }
}
