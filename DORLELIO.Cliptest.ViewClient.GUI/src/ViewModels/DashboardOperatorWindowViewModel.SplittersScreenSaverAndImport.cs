/*
 * Manages the dashboard window's splitter alignment, screen saver, customization dialog, layout
 * snapshot and layout import. BeautifySplitter works on XML layout elements: it groups them by
 * their "positionindex" attribute and writes one shared value into each group's "sequenceindex"
 * attribute. GetDashboardSettings packs the serialized layout, each dock's saved settings and the
 * display flags into a DashboardLayoutSettings. Import reads that same type back from an XML file,
 * then clears and rebuilds the panes. The screen-saver methods share _ctsContinue:
 * ScreenSaverStart creates it and AbortScreenSaver cancels it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Enums;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;
using DORLELIO.Library.WPF.Localization;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class DashboardOperatorWindowViewModel : OperatorWindowViewModelBase
    {
        /// <summary>
        /// Clusters are built greedily, with the sensitivity used as a distance. For example,
        /// positions 10, 12 and 30 with a distance of 5 give the ranges 10–12 and 30–30. Every
        /// element in the first cluster then gets "12" as its sequenceindex.
        /// </summary>
        private void BeautifySplitter(List<XElement> elements, BeautifySplitterSensitivity sensitivity)
        {
            if (!elements.Any())
            {
                return;
            }

            // Groups are sorted by key, because the range search below relies on FirstOrDefault
            // and LastOrDefault over ascending keys.
            var positions = elements
                .Where(e => e.Attribute("positionindex") != null)
                .GroupBy(e => (double)e.Attribute("positionindex"))
                .OrderBy(g => g.Key)
                .ToList();

            if (!positions.Any())
            {
                return;
            }

            var epsilon = (int)sensitivity;
            // max starts at -1, so the first search takes the lowest key above -1. Keys at or
            // below -1 never join a range.
            double? min = 0d;
            double? max = -1d;

            var ranges = new Dictionary<double?, double?>();

            while (max.HasValue)
            {
                // Each new range starts at the first key beyond the previous range's end. Starts
                // therefore rise strictly, and the dictionary never gets a duplicate key.
                min = positions.FirstOrDefault(x => x.Key > max)?.Key;
                // The range ends at the largest key within epsilon of its start, which is at least
                // min itself. When min is null the comparison fails, max becomes null, and the
                // loop ends.
                max = positions.LastOrDefault(x => x.Key <= min + epsilon)?.Key;

                if (min == null)
                {
                    break;
                }

                ranges.Add(min, max);
            
                Logger.Log(LogLevels.Trace, $"Max-value: {max}, Range added: {min} - {max}");
            }

            foreach (var range in ranges)
            {
                var removedGroups = positions.Where(x => x.Key >= range.Key && x.Key <= range.Value).ToList();
                var element = removedGroups.SelectMany(x => x).ToList();

                foreach (var el in element)
                {
                    var indexElement = el.Attribute("sequenceindex");
                    if (indexElement == null)
                    {
                        Logger.Log(LogLevels.Warn, $"Beautify Grid-Splitters: No sequence index found for element, {el}");
                    }
                    else
                    {
                        // Every element in the range is written with the range's upper key,
                        // rounded to a whole number with midpoints rounded away from zero.
                        var newValue = $"{Math.Round(range.Value.GetValueOrDefault(), 0, MidpointRounding.AwayFromZero)}";
                        Logger.Log(LogLevels.Trace,
                            $"Setting position {indexElement.Value} to {newValue} at element {el}");
                        indexElement.Value = newValue;
                    }
                }
            }
        }
        
        public void ScreenSaverStart()
        {
            _ctsContinue = new System.Threading.CancellationTokenSource();
            // The token only stops the task if it is cancelled before the task begins running.
            Task.Factory.StartNew(() => this.StartPasswordLoginTimeout(), _ctsContinue.Token);
        }

        private void AbortScreenSaver()
        {
            try
            {
                _ctsContinue?.Cancel();
                // Resets the last-change time to now, so the idle period is measured again from
                // this moment.
                _lastChange = DateTime.Now;
                LogoVisible = false;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        private void CustomizeDashboard()
        {
            var copiedConfig = _dashboardControl?.ConfigurationModel;
            if (copiedConfig == null) return;
            
            // UpdateDashboardViewModel is passed as the dialog's callback for the edited
            // configuration.
            DialogManager.ShowDialog<DockConfigurationViewModelBase>(_dashboardControl.ConfigurationModel, OwningWindow, UpdateDashboardViewModel, null);
        }

        private DashboardLayoutSettings GetDashboardSettings()
        {
            var layoutSettings = new DashboardLayoutSettings()
            {
                Id = _partnerId,
                UIType = UserInterfaceTypes.DashboardInterface,
                DashboardSettings = SerializeLayout(),
            };

            // Docks whose Save returns null, and null docks, are left out of the saved list.
            foreach (IDockViewModel dockViewModel in GetAllDockViewModels())
            {
                var setting = dockViewModel?.Save();
                if (setting == null) continue;
                
                layoutSettings.DashboardControlSettings.DashboardControlSettingsList.Add(setting);
            }

            layoutSettings.PaneHeaderVisible = PaneHeaderVisible;
            layoutSettings.SplittersEnabled = SplittersEnabled;
            layoutSettings.WindowTitleBarEnabled = WindowTitleBarEnabled;
            // Alignments and the brush are stored as strings, via ToString.
            layoutSettings.LogoVerticalAlignment = VerticalLogoAlignment.ToString();
            layoutSettings.LogoHorizontalAlignment = HorizontalLogoAlignment.ToString();
        
            layoutSettings.Background = BackgroundBrush.ToString();
            layoutSettings.UseStaticBackgroundColor = UseStaticBackgroundColor;
        
            return layoutSettings;
        }

        private void Import()
        {
            try
            {
                using var openFileDialog = new System.Windows.Forms.OpenFileDialog();
                
                openFileDialog.Title = LanguageDictionary.Current.Translate<string>(LanguageConstants.SelectImportExport);
                
                openFileDialog.Filter = LanguageDictionary.Current.Translate<string>(LanguageConstants.XMLFilter);
                // Returns without any change if the user cancels the dialog.
                if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

                var doc = XElement.Load(openFileDialog.OpenFile());
                var settings = doc.Deserialize<DashboardLayoutSettings>();

                if (settings == null)
                {
                    Logger.Log(LogLevels.Warn, $"Deserialization with type {nameof(DashboardLayoutSettings)} failed.");
                    return;
                }

                ClearLayout();
                // The imported layout takes this window's partner id, replacing whatever id the
                // file held.
                settings.Id = _partnerId;
                // The control settings are stored before RestoreLayout and InitializePanes run,
                // and the old layout is cleared first. Any exception is logged rather than
                // rethrown.
                _dashboardSettings = settings.DashboardControlSettings.DashboardControlSettingsList;
                
                RestoreLayout(settings.DashboardSettings);
                InitializePanes();
                UpdateEmptyText();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }
    }
}
