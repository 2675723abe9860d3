/*
 * Keeps an embedded WPF web browser pointed at a configured address and re-navigates it whenever
 * the address, the settings, the running test or an incoming scan changes. Every navigation
 * funnels through the private UpdateWebBrowserSource, which needs the WebBrowser field to be set
 * first; that happens when the control-loaded command runs. The last test and the last scan are
 * kept in fields so that each later navigation can pass them, along with Path, through
 * ReplaceBookmarks. Settings arrive through Update, are mirrored into Path and BackgroundBrush,
 * and are read back from the lazily built configuration view model by Save.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Threading;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.ViewClient.GUI.Views;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.Events;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel.Design;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class WebViewModel : DashboardViewModelBase
    {
        /// <summary>
        /// Current settings; Update always leaves this non-null unless it throws before the
        /// recreate step.
        /// </summary>
        private DORLELIO.Cliptest.Base.ClientSettings.WebControlSettings _configuration;
        private CliptestViewModel _currentTest;
        /// <summary>
        /// Last scan received by HandleCustomScan; it stays in use for every later navigation until
        /// the next scan replaces it.
        /// </summary>
        private ScannerMessage _receivedScan;

        public WebBrowser WebBrowser;

        private string _path;
        private bool _isEnabled;
        private Brush _backgroundBrush;
        private WebConfigurationViewModel _configurationModel;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICommand _controlLoadedCommand;

        public string Path
        {
            get { return _path; }
            set
            {
                // Returning on an equal value also skips navigation, so re-assigning the same
                // address does not reload the page.
                if (value == _path) return;
                _path = value;
                RaisePropertyChanged(nameof(Path));

                // This navigates to the raw address without ReplaceBookmarks, so callers that need
                // substitution navigate again afterwards, as Update does.
                if (WebBrowser != null)
                    UpdateWebBrowserSource(Path);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateWebBrowserSource()
        {
			UpdateWebBrowserSource(Path);
        }

		#region Custom Func

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateWebBrowserSource(string url)
		{
			// In a debug build nothing is ever navigated, whatever the address.
			if (Executing.ThisAssemblyIsInDebugMode) return;
			try
			{
				if (WebBrowser == null)
                {
					return;
				}

                if (string.IsNullOrEmpty(url))
                {
					Logger.Log(LogLevels.Info, $"Update source failed because, there is no web path could be set!");
					return;
				}

                // The result of TryCreate is ignored; a relative string still produces a relative
                // Uri, which skips the file check below.
                Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out var uri);

                if (uri.IsAbsoluteUri && uri.IsFile)
                {
                    if (!File.Exists(uri.LocalPath))
                    {
						Logger.Log(LogLevels.Warn, $"The file '{uri.AbsolutePath}' doesn´t exists! Load default web page!");
						return;
					}
                }

				Logger.Log(LogLevels.Debug, $"Set web browser source to '{uri}'.");

				// Invoke runs synchronously on the UI thread, because the browser's Source may
				// only be set there, even when a scan or test event arrives on another thread.
				Application.Current.Dispatcher.Invoke(() =>
				{
                   
						WebBrowser.Source = uri;
                   

				});
			}
			catch (Exception e)
			{
				Logger.Log(LogLevels.Error, e);
			}

		}

		#endregion




		public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (value == _isEnabled) return;
                _isEnabled = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        public Brush BackgroundBrush
        {
            get
            {
                return _backgroundBrush;
            }
            set
            {
                if (value == _backgroundBrush) return;
                _backgroundBrush = value;
                RaisePropertyChanged(nameof(BackgroundBrush));
            }
        }

        public override DockConfigurationViewModelBase ConfigurationModel
        {
            get
            {
                // Built on first access from whatever _configuration holds at that moment; later
                // Update calls do not rebuild it.
                if (_configurationModel == null)
                    _configurationModel = new WebConfigurationViewModel(_configuration);
                return _configurationModel;
            }
        }
        
        public ICommand ControlLoadedCommand
        {
            get { return _controlLoadedCommand; }
            set { _controlLoadedCommand = value; }
        }

        private void ControlLoadedExecute(object par)
        {
            var eventArgs = par as RoutedEventArgs;
            // The command parameter must be the routed Loaded event args whose OriginalSource is
            // the WebView; anything else leaves WebBrowser null, so navigation is a no-op.
            var webView = eventArgs?.OriginalSource as WebView;

			WebBrowser = webView?.WebBrowser;
			UpdateWebBrowserSource(ReplaceBookmarks(Path, _currentTest, _receivedScan));
        }

        private bool CanControlLoadedExecute(object par)
        {
            return true;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HandleCustomScan(object sender, DataExchangeEventArgs e)
        {
            // The scan is stored before navigating, so it also feeds later TestStarted and Update
            // navigations.
            _receivedScan = Helper.Deserialize<ScannerMessage>(e.DataContainer.Data);
			UpdateWebBrowserSource(ReplaceBookmarks(Path, _currentTest, _receivedScan));
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void TestStarted(object sender, TestChangedEventArgs e)
        {
            // Only TestStarted records the test; TestChanged and TestFinished leave _currentTest
            // and the page unchanged.
            _currentTest = e.Test;
			UpdateWebBrowserSource(ReplaceBookmarks(Path, _currentTest, _receivedScan));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void TestChanged(object sender, TestChangedEventArgs e)
        {

        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void TestFinished(object sender, TestChangedEventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DashboardControlSettingsBase Save()
        {
            // Pushing the edited settings through Update applies them to this control before
            // returning them; without a configuration model the stored settings are returned
            // unchanged.
            if (_configurationModel != null) Update(_configurationModel.Save(Id));
            return _configuration;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Update(DashboardControlSettingsBase configuration = null)
        {
            if (Executing.ThisAssemblyIsInDebugMode) return;

            try
            {
                // A non-null argument that is not a WebControlSettings casts to null and falls
                // through to the recreate branch below.
                _configuration = configuration == null ? _configurationModel?.Save(Id) : configuration as WebControlSettings;
                if (_configuration == null)
                {
                    _configuration = new WebControlSettings(DashboardControlType.Web, string.Empty) {Id = Id};
                    Logger.Log(LogLevels.Info, $"Configuration is null for control '{Id}'. Configuration recreated.");
                }
                // A null configured path keeps the current Path; a changed path triggers one raw
                // navigation through the setter before the bookmark-substituted navigation at the
                // end.
                Path = ( _configuration.Path ?? Path);              
                // Brush creation is posted to the UI thread at Send priority; a Background string
                // ColorConverter cannot parse is caught and logged inside that callback.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                {               
                    try { BackgroundBrush = _configuration.UseStaticBackgroundColor ? new SolidColorBrush((Color)ColorConverter.ConvertFromString(_configuration.Background)) : ThemeManager.AccentBrush; }
                    catch (Exception e) { Logger.Log(LogLevels.Error, e); }
                }));
                // Re-navigates even when Path did not change, so a settings save refreshes the
                // page with the current test and scan substituted.
                if (WebBrowser != null) UpdateWebBrowserSource(ReplaceBookmarks(Path, _currentTest, _receivedScan)); 
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The disposing branch releases nothing; the call only marks the instance as disposed
            // so repeated calls return early.
            if (_disposed) return;
            if (disposing)
            {
            }
            _disposed = true;
        }
        
    }

}
