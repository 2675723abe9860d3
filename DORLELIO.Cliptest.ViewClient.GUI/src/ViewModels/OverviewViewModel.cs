/*
 * View model for the overview page, holding client settings, service status rows, service
 * warnings, the current test, GUI log messages and login and timeout flags for data binding. Each
 * property setter raises a change notification only when the stored value actually changes.
 * UpdateServiceStatus rebuilds the status and warning lists from a service message, and
 * AddLogMessage appends filtered log entries up to a configured maximum. Both switch to the
 * application's dispatcher before touching the bound collections.
 */
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.DataAccess;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using Log = DORLELIO.Cliptest.Base.Misc.Logger;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels {
		public partial class OverviewViewModel : PageViewModelBase {

		#region Properties

		/// <summary>
		/// Einstellungen
		/// </summary>
		private SettingsViewModel _clientSettings;

		public SettingsViewModel ClientSettings {
			get { return _clientSettings; }
			set {
				// The object cast forces a reference comparison, so assigning the same instance
				// again raises no notification.
				if ((object)value != _clientSettings) {
					_clientSettings = value;
					RaisePropertyChanged("ClientSettings");
				}
			}
		}

		/// <summary>
		/// Service-Status
		/// </summary>
		private ObservableCollection<ServiceStatusViewModel> _serviceStatus;

		public ObservableCollection<ServiceStatusViewModel> ServiceStatus {
			get { return _serviceStatus; }
			set {
				if ((object)value != _serviceStatus) {
					_serviceStatus = value;
					RaisePropertyChanged("ServiceStatus");
				}
			}
		}

		/// <summary>
		/// Service-Warnungen
		/// </summary>
		private ObservableCollection<ServiceErrorLogViewModel> _serviceLogMessages;

		public ObservableCollection<ServiceErrorLogViewModel> ServiceLogMessages {
			get { return _serviceLogMessages; }
			set {
				if ((object)value != _serviceLogMessages) {
					_serviceLogMessages = value;
					RaisePropertyChanged("ServiceLogMessages");
				}
			}
		}

		/// <summary>
		/// Test
		/// </summary>
		private CliptestViewModel _currentTest;

		public CliptestViewModel CurrentTest {
			get { return _currentTest; }
			set {
				if ((object)value != _currentTest) {
					_currentTest = value;
					RaisePropertyChanged("CurrentTest");
				}
			}
		}

		/// <summary>
		/// Log-Nachrichten für die Anzeige in dr GUI
		/// </summary>
		private ObservableCollection<LogMessage> _logMessages;

		public ObservableCollection<LogMessage> LogMessages {
			get { return _logMessages; }
			set {
				if ((object)value != _logMessages) {
					_logMessages = value;
					RaisePropertyChanged("LogMessages");
				}
			}
		}

		/// <summary>
		/// Wird gesetzt, sobald ein Admin eingeloggt ist
		/// </summary>
		private bool _adminIsLoggedIn;

		public bool AdminIsLoggedIn {
			get { return _adminIsLoggedIn; }
			set {
				if (value != _adminIsLoggedIn) {
					_adminIsLoggedIn = value;
					RaisePropertyChanged("AdminIsLoggedIn");
				}
			}
		}

		/// <summary>
		/// Timeout Anzeige deaktivieren
		/// </summary>
		private bool _timeoutDisabled;

		public bool TimeoutDisabled {
			get { return _timeoutDisabled; }
			set {
				if (value != _timeoutDisabled) {
					_timeoutDisabled = value;
					RaisePropertyChanged("TimeoutDisabled");
				}
			}
		}

		public ICommand ReloadCommand { get; private set; }

		/// <summary>
		/// The handler only requests the status; the displayed lists change only when
		/// UpdateServiceStatus is called.
		/// </summary>
		public void Reload_ExecuteHandler(object parameter) {
			Communication.GetServiceStatus();
		}
		#endregion Properties

		#region Methods

		/// <summary>
		/// Abruf der Methode durch den Event ServiceStatus OnNotification mit Threadkontext für GUI
		/// </summary>
		/// <param name="serviceStatus"></param>
		public void UpdateServiceStatus(ServiceStatusMessage serviceStatus) {
			// A null message is logged to the GUI and leaves the current lists untouched.
			if (serviceStatus == null) {
				Log.Log(LogLevels.Error, "An error occured while updating ServiceStatus", LogDestination.Gui);
				return;
			}
			Dispatcher dispatcher = Application.Current.Dispatcher;
			if (dispatcher != null) {
				// Invoke runs the delegate synchronously on the UI thread, because collections
				// bound to WPF controls must be changed there; the caller blocks until it
				// finishes.
				dispatcher.Invoke(new Action(delegate() {
					try {
						// Both lists are cleared first, so each message replaces the whole display
						// rather than adding to it.
						ServiceStatus.Clear();
						ServiceLogMessages.Clear();
						foreach (StatusMessage statusMessage in serviceStatus.StatusMessages) {
							// Null entries and entries whose description text is empty are skipped
							// before the description is compared.
							if (!string.IsNullOrEmpty((statusMessage != null) ? statusMessage.Description.ToString() : null)) {
								// A USBD frontend message contributes one warning row per detail
								// and no status row, so a message with three details adds three
								// warnings; plain frontend messages are dropped, and every other
								// description becomes one status row.
								if (statusMessage.Description == StatusMessageDescriptions.USBDFrontendMessage) {
									foreach (StatusDetail statusDetail in statusMessage.StatusDetails) {
										ServiceLogMessages.Add(new ServiceErrorLogViewModel(statusDetail));
									}
								}
								else if (statusMessage.Description != StatusMessageDescriptions.FrontendMessage) {
									ServiceStatus.Add(new ServiceStatusViewModel(statusMessage));
								}
							}
						}
					}
					catch (Exception ex) {
						// An exception stops the rebuild, so the lists can stay partially filled.
						Log.Log(LogLevels.Fatal, ex, LogDestination.Gui);
					}
				}));
			}
		}

		/// <summary>
		/// Methode für den Event LogMessage OnNotification mit Threadkontext für GUI
		/// </summary>
		/// <param name="e"></param>
		public void AddLogMessage(LogMessageEventArgs e) {
			Application application = Application.Current;
			if (application == null) {
				return;
			}
			Dispatcher dispatcher = application.Dispatcher;
			if (dispatcher != null) {
				dispatcher.Invoke(new Action(delegate() {
					// Messages arriving before the collection or settings are assigned are
					// discarded.
					if (LogMessages == null || ClientSettings == null) {
						return;
					}
					// Entries below the configured minimum level are ignored, and nothing is added
					// while no debug log settings exist.
					if (ClientSettings.General.LogDebug != null && e.LogMessage.LogLevel >= ClientSettings.General.LogDebug.MinLogLevel) {
						// When the list has reached the maximum, the entry with the earliest
						// timestamp is removed before adding; with a maximum of 100, the count
						// stays at 100.
						if (LogMessages.Count == ClientSettings.General.LogDebug.MaxItemsCount) {
							// If several entries share the earliest timestamp, only the first of
							// them is removed.
							LogMessage logMessage = LogMessages.FirstOrDefault((LogMessage elem) => elem.Timestamp == LogMessages.Min((LogMessage min) => min.Timestamp));
							if (logMessage != null) {
								LogMessages.Remove(logMessage);
							}
						}
						LogMessages.Add(e.LogMessage);
					}
				}));
			}
		}

		#region IDisposable 

		/// <summary>
		/// Managed-/Unmanaged-Ressourcen freigeben
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Repeated calls return immediately; the only work done is setting the disposed flag.
			if (_disposed) {
				return;
			}
			_disposed = true;
		}
		#endregion

		#endregion Methods
	}
}
