/*
 * Drives a dashboard chart tile that splits a test's clips into three counts and shows a
 * percentage string and the tile's brushes. Update(configuration) settles the chart settings,
 * falling back to a default, and rebuilds the brushes on the UI thread. The test event handlers
 * pass the current test to Update(test, brush, ...), which snapshots the clips and, on the UI
 * thread, recounts three reused plot items, refills ChartData and sets Progress. The settings must
 * be set by Update(configuration) or Save before test events arrive; otherwise the inner catch
 * logs the failure when the static colour flag is read.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media; 
using System.Windows.Threading;
 
using DORLELIO.Cliptest.Base.GUI.Helpers; 
using Telerik.Windows.Data;

#nullable enable

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class ChartViewModel : DashboardViewModelBase
    {
        private ChartControlSettings? _configuration;
        /// <summary>
        /// The three plot items are created once and reused; each update overwrites their Value,
        /// and their Style when requested, and adds the same instances back to ChartData.
        /// </summary>
        private ChartPlotData Absent = new ChartPlotData();
        private ChartPlotData Missing = new ChartPlotData();
        private ChartPlotData Needless = new ChartPlotData();

        /// <summary>
        /// Wrapped data source containing data displayed and manipulated with 
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObservableItemCollection<ChartPlotData>? _chartData = new ObservableItemCollection<ChartPlotData>();
        /// <summary>
        /// Bound list of the plot items, refilled on every test update in the fixed order Absent,
        /// Missing, Needless.
        /// </summary>
        public ObservableItemCollection<ChartPlotData> ChartData
        {
            get => _chartData!;
            set => _chartData = value;
        }
        /// <summary>
        /// Formatted percentual progress updated by the progress
        /// </summary>
        private string? _progress;
        public string? Progress
        {
            get => _progress!;
            set
            {
                // An equal value returns early so no change notification is raised; the brush and
                // Display setters below follow the same pattern.
                if (value == _progress) return;
                _progress = value;
                RaisePropertyChanged(nameof(Progress));
            }
        }

        private Brush? _backgroundBrush;
        public Brush? BackgroundBrush
        {
            get => _backgroundBrush!;
            set
            {
                if (value == _backgroundBrush) return;
                _backgroundBrush = value;
                RaisePropertyChanged(nameof(BackgroundBrush));
            }
        }

        private Brush? _foregroundBrush;
        public Brush? ForegroundBrush
        {
            get => _foregroundBrush!;
            set
            {
                if (value == _foregroundBrush) return;
                _foregroundBrush = value;
                RaisePropertyChanged(nameof(ForegroundBrush));
            }
        }

        private DisplaySettingsViewModel? _display;
        public DisplaySettingsViewModel? Display
        {
            get => _display!;
            set
            {
                if (value == _display) return;
                _display = value;
                RaisePropertyChanged(nameof(Display));
            }
        }

        private ChartConfigurationViewModel? _configurationModel;

        /// <summary>
        /// Created on first access from the current settings and kept, so later calls to Update
        /// without an argument and Save read the settings back from this instance.
        /// </summary>
        public override DockConfigurationViewModelBase? ConfigurationModel
            => _configurationModel ?? (_configurationModel = new ChartConfigurationViewModel(_configuration!)); 

        /// <inheritdoc />
        public override void Update(DashboardControlSettingsBase? configuration = null)
        {
            try
            {
                // With no argument the settings are re-read from the configuration model, if one
                // exists; an argument of another settings type becomes null through the as cast
                // and falls into the default branch below.
                _configuration = configuration == null
                    ? _configurationModel?.Save(Id)
                    : configuration as ChartControlSettings;
                if (_configuration == null)
                {
                    _configuration = new ChartControlSettings(DashboardControlType.Chart) {Id = Id};
                    Logger.Log(LogLevels.Warn,
                        $"Configuration couldn't be imported, default configuration created for {Id} of type {_configuration.ControlType}");
                }

                // Brushes are created on the UI thread. Empty colours fall back to black background
                // and white foreground, as in the configuration dialog; an unparsable colour string
                // is caught and logged there.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, (Action) (() =>
                {
                    try
                    {
                        // A static colour replaces the accent brush; otherwise the theme accent
                        // stays until a test update supplies a state brush.
                        if (_configuration!.UseStaticBackgroundColor)
                        {
                            BackgroundBrush = new SolidColorBrush((Color) ColorConverter.ConvertFromString(string.IsNullOrEmpty(_configuration.Background) ? "#000000" : _configuration.Background));
                        }
                        else
                        {
                            BackgroundBrush = ThemeManager.AccentBrush;
                        }
                        ForegroundBrush = new SolidColorBrush((Color) ColorConverter.ConvertFromString(string.IsNullOrEmpty(_configuration.Foreground) ? "#FFFFFF" : _configuration.Foreground));
                    }
                    catch (Exception e)
                    {
                        Logger.Log(LogLevels.Error, e);
                    }
                }));
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

        public async void Update(CliptestViewModel test, Brush backgroundBrush, bool updateStyle = false)
        {
            try
            {
                // The clips are copied before switching to the UI thread so all three counts below
                // come from the same snapshot.
                var clips = test.Clips.ToList();
                await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, (Action) (() =>
                {
                    try
                    {
                        // Styles are refreshed only when a test starts, using the shared display
                        // settings for the test's type.
                        if (updateStyle)
                        {
                            Absent.Style = DisplaySettingsViewModel.SharedOk.GetStyle(test.Type);
                            Missing.Style = DisplaySettingsViewModel.SharedMissing.GetStyle(test.Type);
                            Needless.Style = DisplaySettingsViewModel.SharedNeedless.GetStyle(test.Type);
                        }

                        Absent.Value = clips.Count(c => c.TestState == ClipTestState.Insert || c.TestState == ClipTestState.Inserted || c.TestState == ClipTestState.Scrap);
                        Missing.Value = clips.Count(c => c.TestState == ClipTestState.ClipLeft || c.TestState == ClipTestState.BarcodeLeft);
                        // Needless takes whatever is left, so the three values sum to the clip
                        // count; for 10 clips with 6 in Insert, Inserted or Scrap and 1 in
                        // ClipLeft or BarcodeLeft, the values are 6, 1 and 3.
                        Needless.Value = clips.Count - Missing.Value - Absent.Value;
                        ChartData.Clear();

                        ChartData.AddRange(new List<ChartPlotData>{ Absent, Missing, Needless });
                        // Only Missing counts against the total and its share is rounded up, so
                        // the shown value rounds down: 7 clips with 1 missing gives 100*1/7 =
                        // 14.29, ceiling 15, shown as "85%".
                        Progress = $"{100 - Math.Ceiling((double) (100 * Missing.Value) / clips.Count)}%";
                        // A pinned background colour from the settings wins over the state brush
                        // passed in.
                        if (!_configuration!.UseStaticBackgroundColor)
                        {
                            BackgroundBrush = backgroundBrush;
                        } 
                    }
                    catch (Exception e)
                    {
                        Logger.Log(LogLevels.Error, e);
                    }
                }));
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

        public override void TestStarted(object sender, TestChangedEventArgs e)
        {
            // A start refreshes the styles and switches to the started brush.
            Update(e.Test, DashboardOperatorWindowViewModel.GetBrushStarted(), true);
        }

        public override void TestChanged(object sender, TestChangedEventArgs e)
        {
            // Passing the current brush keeps the background as it is while the counts refresh.
            Update(e.Test, BackgroundBrush!);
        }

        public override void TestFinished(object sender, TestChangedEventArgs e)
        {
            // The finished brush is chosen from the test result.
            Update(e.Test, DashboardOperatorWindowViewModel.GetBrushFinished(e.Test.Result));
        }

        public override DashboardControlSettingsBase? Save()
        {
            // Edits held in the configuration model are applied through Update, which also
            // rebuilds the brushes, before the settings are returned; without a model the current
            // settings are returned unchanged.
            if (_configurationModel != null) Update(_configurationModel.Save(Id));
            var res = _configuration;

            return res;
        }
        
        protected override void Dispose(bool disposing)
        {
            // Repeated calls return early; the disposing branch releases nothing, so only the flag
            // is set.
            if (_disposed) return;
            if (disposing)
            {
            }

            _disposed = true;
        }
    }
}
