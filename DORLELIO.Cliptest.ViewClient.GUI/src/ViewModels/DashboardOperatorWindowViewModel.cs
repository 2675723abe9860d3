/*
 * Declares part of the dashboard operator window's view model: events that report test lifecycle
 * and data exchange changes, plus the state fields for scanner setup, layout and commands. Each
 * private On… method wraps its arguments in a fresh event-args object and raises the matching
 * event with this view model as the sender. ShowEmptyText stores its value and notifies bindings
 * only when the value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;
using DORLELIO.Library.WPF.Localization;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
	public partial class DashboardOperatorWindowViewModel : OperatorWindowViewModelBase
	{
		/// <summary>
		/// Raised through OnTestStarted; its arguments carry only the test, with no earlier clip
		/// states.
		/// </summary>
		public event EventHandler<TestChangedEventArgs> TestStarted;

		/// <summary>
		/// Unlike the other test events, the arguments also carry the clip states from before the
		/// change, so handlers can compare old and new states.
		/// </summary>
		public event EventHandler<TestChangedEventArgs> TestChanged;

		public event EventHandler<TestChangedEventArgs> TestFinished;

		public event EventHandler<TestChangedEventArgs> TestTimeChanged;

		/// <summary>
		/// This event and the two below wrap a DataContainer in DataExchangeEventArgs instead of
		/// carrying a test.
		/// </summary>
		public event EventHandler<DataExchangeEventArgs> NextScanChanged;

		public event EventHandler<DataExchangeEventArgs> CounterChanged;

		public event EventHandler<DataExchangeEventArgs> CustomScanReceived;

		private ScannerSettingViewModel scannerSettingViewModel;

		/// <summary>
		/// Die Anzeige welches Layout geladen werden soll.
		/// </summary>
		public RadDocking DashboardControl;

		/// <summary>
		/// Das übergeordnete Fenster dieses ViewModels.
		/// </summary>
		public Window OwningWindow;

		private const string SplitterName = "SplitterChange";

		private DateTime _lastChange;

		private CancellationTokenSource _ctsContinue;

		private bool _showEmptyText;

		private ScannerMessageConfiguration _scannerMessageConfiguration;

		private bool _isScannerSetUsb;

		private bool _isScannerSetSerialPort;

		private bool _isScannerSetPing;

		private Visibility _scannerSetVisbility;

		private bool _isScannerSetSecondary;

		private bool _isScannerSetEnabled;

		private bool _isScannerSetModal;

		private bool _isScannerSetConnected;

		private string _scannerSetName;

		private Guid _partnerId;

		/// <summary>
		/// Die Einstellungen für die Dashboardcontrols.
		/// </summary>
		private IEnumerable<DashboardControlSettingsBase> _dashboardSettings;

		private VerticalAlignment _verticalAlignmentDashboard;

		private HorizontalAlignment _horizontalAlignmentDashboard;

		private Brush _backgroundBrush;

		private bool _isContentHorizontalOrientation;

		/// <summary>
		/// Hides each command backing field from debugger variable windows; this has no effect at
		/// run time.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ICommand _showDesignerCommand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ICommand _showOperatorSettingsCommand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ICommand _showScannerSettingsCommand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ICommand _removeZebraScannerCoreCommand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ICommand _setCoreScannerCommand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ICommand _setScannerOnSerialPortCommand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ICommand _testScannerCommand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ICommand _changeViewSizeCommand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ICommand _resetSizeChangesCommand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ICommand _saveLayoutCommand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ICommand _restoreLayoutCommand;

		private DashboardViewModelBase _dashboardControl;

		/// <summary>
		/// Bindable flag whose setter raises PropertyChanged only on a real change of value.
		/// </summary>
		public bool ShowEmptyText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _showEmptyText;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Skips the notification when the value is the same, so setting true twice in a
				// row raises PropertyChanged once, not twice.
				if (value != _showEmptyText)
				{
					_showEmptyText = value;
					// Raised after the field is stored, so a handler that reads the property back
					// gets the new value.
					RaisePropertyChanged(EncodedStrings.Instance.GetString(28904));
				}
			}
		}

		/// <summary>
		/// The null-conditional invoke reads the delegate once: with no subscribers nothing is
		/// raised, and if the last handler unsubscribes between the check and the call, no
		/// NullReferenceException follows.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTestStarted(CliptestViewModel clipTest)
		{
			this.TestStarted?.Invoke(this, new TestChangedEventArgs(clipTest));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTestChanged(CliptestViewModel clipTest, IEnumerable<ClipStatusViewModel> oldStates)
		{
			this.TestChanged?.Invoke(this, new TestChangedEventArgs(clipTest, oldStates));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTestFinished(CliptestViewModel clipTest)
		{
			this.TestFinished?.Invoke(this, new TestChangedEventArgs(clipTest));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTestTimeChanged(CliptestViewModel cliptest)
		{
			this.TestTimeChanged?.Invoke(this, new TestChangedEventArgs(cliptest));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnNextScanChanged(DataContainer obj)
		{
			this.NextScanChanged?.Invoke(this, new DataExchangeEventArgs(obj));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCounterChanged(DataContainer obj)
		{
			this.CounterChanged?.Invoke(this, new DataExchangeEventArgs(obj));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCustomScanReceived(DataContainer obj)
		{
			this.CustomScanReceived?.Invoke(this, new DataExchangeEventArgs(obj));
		}
	}
}
