/*
 * Operator-window base view model that tracks which screen and which running test a window shows,
 * and raises events for opening, closing, focus, scans and settings saves. Setting CurrentTest
 * moves its event subscriptions from the old test to the new one, and those events reach the
 * overridable CurrentTest_* hooks. Closing the window clears CurrentTest, so the hooks stop firing
 * before Closing is raised. Info and error alerts are Telerik desktop alerts marshalled to the UI
 * thread, timed and styled from Display. Derived windows supply the abstract handlers for
 * licensing, variants, server state and scans.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using DORLELIO.Cliptest.DataAccess;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;

public abstract partial class OperatorWindowViewModelBase : PageViewModelBase
{
	#region Events

	public event EventHandler Closing;
	protected void OnClosing()
	{
		if (Closing != null)
			Closing(this, EventArgs.Empty);
	}

	public event EventHandler Opening;
	protected void OnOpening()
	{
		if (Opening != null)
			Opening(this, EventArgs.Empty);
	}

	public event EventHandler DefaultRequested;
	protected void OnDefaultRequested()
	{
		if (DefaultRequested != null)
			DefaultRequested(this, EventArgs.Empty);
	}

	public event EventHandler<ScannerReceivedEventArgs> ScanReceived;
	protected void OnScanReceived(ScannerReceivedEventArgs e)
	{
		// Copying the delegate to a local means an unsubscribe between the null check and the call
		// cannot lead to invoking null.
		EventHandler<ScannerReceivedEventArgs> handler = ScanReceived;
		if (handler != null)
			handler(this, e);
	}

	public event EventHandler<LayoutSettingsEventArgs> RequestSettingsSave;
	protected void OnRequestSettingsSave(LayoutSettingsEventArgs e)
	{
		EventHandler<LayoutSettingsEventArgs> handler = RequestSettingsSave;
		if (handler != null)
			handler(this, e);
	}

	public event EventHandler EnsureFocusRequested;
	protected void OnEnsureFocusRequested()
	{
		if (EnsureFocusRequested != null)
			EnsureFocusRequested(this, EventArgs.Empty);
	}

	#endregion

	#region Popup resources

	/// <summary>
	/// Info and error alerts use separate managers, so HideInformation can close info alerts while
	/// errors stay visible. If a manager is null, the ?. calls skip showing alerts.
	/// </summary>
	private RadDesktopAlertManager? ErrorPopupManager;
	private RadDesktopAlertManager? PopupManager;
	private Style? PRErrorStyle;
	private Style? PRInfoStyle;
	private DataTemplate? PRErrorTemplate;
	private DataTemplate? DDOK;
	private DataTemplate? DDINFO;

	#endregion

	#region Properties

	private int _screenNumber;
	public int ScreenNumber
	{
		get => _screenNumber;
		set
		{
			// Returning on an unchanged value avoids raising PropertyChanged when nothing changed.
			if (value == _screenNumber) return;
			_screenNumber = value;
			RaisePropertyChanged();
		}
	}

	private string? _name;
	public string? Name
	{
		get => _name;
		set
		{
			if (value == _name) return;
			_name = value;
			RaisePropertyChanged();
		}
	}

	private DisplaySettingsViewModel? _display;
	public DisplaySettingsViewModel? Display
	{
		get => _display;
		set
		{
			if (ReferenceEquals(value, _display)) return;
			_display = value;
			RaisePropertyChanged();
		}
	}

	private bool _isOpened;
	public bool IsOpened
	{
		get => _isOpened;
		protected set
		{
			if (value == _isOpened) return;
			_isOpened = value;
			RaisePropertyChanged();
			// The order matters when closing: CurrentTest is cleared first, which detaches the
			// test handlers, and only then are Closing subscribers told.
			if (value)
				OnOpening();
			else
			{
				CurrentTest = null;
				OnClosing();
			}
		}
	}

	public virtual void Open()
	{
		IsOpened = true;
		// Open sets state before showing the window, so Opening handlers run before Show. Close
		// only flips the state and does not touch Window here.
		Window?.Show();
	}

	public virtual void Close()
	{
		IsOpened = false;
	}

	public OperatorWindowType WindowType { get; protected set; }

	public Window? Window { get; set; }

	private CliptestViewModel? _currentTest;
	public CliptestViewModel? CurrentTest
	{
		get => _currentTest;
		set
		{
			if (ReferenceEquals(value, _currentTest)) return;
			// Handlers are removed from the old test before the new one is attached. A replaced
			// test then no longer drives this window, and assigning the same test twice never
			// subscribes twice, because of the ReferenceEquals check above.
			if (_currentTest != null)
			{
				_currentTest.TestStarted -= CurrentTest_TestStarted;
				_currentTest.TestChanged -= CurrentTest_TestChanged;
				_currentTest.TestFinished -= CurrentTest_TestFinished;
				_currentTest.TestAborted -= CurrentTest_TestAborted;
				_currentTest.TestTimeChanged -= CurrentTest_TestTimeChanged;
				_currentTest.SyncTestRequested -= OnSyncTestRequested;
			}
			_currentTest = value;
			if (_currentTest != null)
			{
				_currentTest.TestStarted += CurrentTest_TestStarted;
				_currentTest.TestChanged += CurrentTest_TestChanged;
				_currentTest.TestFinished += CurrentTest_TestFinished;
				_currentTest.TestAborted += CurrentTest_TestAborted;
				_currentTest.TestTimeChanged += CurrentTest_TestTimeChanged;
				_currentTest.SyncTestRequested += OnSyncTestRequested;
			}
			RaisePropertyChanged();
		}
	}

	private void OnSyncTestRequested(object? sender, DataExchangeEventArgs e)
	{
		// Forwards the test's container unchanged. DataContainer is assumed non-null.
		Communication.SendData(e.DataContainer!);
	}

	public double Left
	{
		get
		{
			// ScreenNumber indexes Screen.AllScreens. If the index is beyond the list, the primary
			// screen is used instead. For example, with two screens a ScreenNumber of 2 falls back
			// to the primary screen's left edge.
			if (ScreenNumber < System.Windows.Forms.Screen.AllScreens.Count())
			{
				var bounds = System.Windows.Forms.Screen.AllScreens[ScreenNumber].Bounds;
				return bounds.Left;
			}

			var bounds2 = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
			return bounds2.Left;
		}
	}

	public double Top
	{
		get
		{
			// Same screen choice and fallback as Left, so the window's origin always comes from a
			// single screen.
			if (ScreenNumber < System.Windows.Forms.Screen.AllScreens.Count())
			{
				var bounds = System.Windows.Forms.Screen.AllScreens[ScreenNumber].Bounds;
				return bounds.Top;
			}

			var bounds2 = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
			return bounds2.Top;
		}
	}

	private bool _popupIsShown;
	/// <summary>
	/// A plain field with no change notification, unlike the other properties.
	/// </summary>
	public bool PopupIsShown
	{
		get => _popupIsShown;
		set => _popupIsShown = value;
	}

	#endregion

	#region Commands

	public ICommand CloseCommand { get; }

	private void OnCloseRequested(object _)
	{
		RaiseRequestClose();
	}

	public ICommand AltF4Command { get; }

	private void OnAltF4Requested(object _)
	{
	}

	public ICommand F5Command { get; }

	private void OnSyncSettingsRequested(object _)
	{
		Logger.Log(LogLevels.Info, Resources.Create_Sync_Settings);
		// Asks the other side for settings by sending a CGnRequest that carries a serialized new
		// SyncMessage.
		Communication.SendData(new DataContainer(ProcessActions.CGnRequest, Helper.Serialize(new SyncMessage(), false)));
	}

	public ICommand? F12Command { get; private set; }

	#endregion

	private void OnEnsureClipOrderRequested(object _)
	{
		Logger.Log(LogLevels.Info, Resources.Clip_Order_Ensure_St_Lb);
		// Picks at most five clips in state Missing, Aborted, Check or SkipClip, ordered by LED.
		// CurrentTest must be set, since the ! means a null test throws here.
		var data = CurrentTest!.Clips
			.Where(c => c.TestState == ClipTestState.Missing || c.TestState == ClipTestState.Aborted || c.TestState == ClipTestState.Check || c.TestState == ClipTestState.SkipClip)
			.OrderBy(c => c.LED)
			.Take(5)
			.ToList();
		if (!data.Any())
		{
			return;
		}
	}

	private bool OnCanEnsureClipOrderExecute(object _)
	{
		// Is true only for a test whose board is Aborted or FINISHED. A null CurrentTest gives
		// false.
		return CurrentTest?.BoardStatus is BoardStatus.Aborted or BoardStatus.FINISHED;
	}

	public void HideInformation()
	{
		// Invoke runs synchronously on the UI thread. Errors from closing alerts are logged rather
		// than thrown to the caller.
		Application.Current?.Dispatcher?.Invoke(() =>
		{
			try
			{
				PopupManager?.CloseAllAlerts(!Display!.PopupInfoStyle.NoAnimation);
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex);
			}
		});
	}

	public void ShowInformation(string header, string content)
	{
		if (Application.Current == null)
			return;

		Application.Current.Dispatcher?.Invoke(() =>
		{
				try
				{
					var alert = new RadDesktopAlert
					{
						ShowCloseButton = false,
						IconTemplate = header.StartsWith("🛈") ? DDINFO : DDOK,
						IconColumnWidth = 150,
						Header = header,
						Content = content,
						ShowDuration = (int) TimeSpan.FromSeconds(Display!.PopupInfoStyle.Duration).TotalMilliseconds,
						Opacity = Display.PopupInfoStyle.Opacity,
						Style = PRInfoStyle
					};

					PopupManager?.ShowAlert(alert, !Display.PopupInfoStyle.NoAnimation);
				}
				catch (Exception ex)
				{
					Logger.Log(LogLevels.Error, ex);
				}
		});
	}

	public void ShowError(string? header, string content)
	{
		if (Application.Current == null)
			return;

		Application.Current.Dispatcher?.Invoke(() =>
		{
				try
				{
					var alert = new RadDesktopAlert
					{
						ShowCloseButton = false,
						IconTemplate = PRErrorTemplate,
						IconColumnWidth = 150,
						Header = header,
						Content = content,
						ShowDuration = (int) TimeSpan.FromSeconds(Display!.PopupErrorStyle.Duration).TotalMilliseconds,
						Style = PRErrorStyle,
						Opacity = Display.PopupErrorStyle.Opacity
					};

					ErrorPopupManager?.ShowAlert(alert, !Display.PopupErrorStyle.NoAnimation);
				}
				catch (Exception ex)
				{
					Logger.Log(LogLevels.Error, ex);
				}
		});
	}

	/// <summary>
	/// Window-specific reactions are left to derived classes.
	/// </summary>
	public abstract void ShowLicenseError(string errorText);

	public abstract void HideLicenseError();

	public abstract void HandleVariantsList(VariantList variantsList);

	public abstract void HandleProductionServerConnectionChanged(bool connected);

	public abstract void HandleServiceCounterChanged(DataContainer container);

	public virtual void CustomScanReceivedHandler(DataContainer container)
	{
	}

	public abstract void HandleProductionServerProjectNameChanged(ServerMessage message);

	public void EnsureFocus()
	{
		OnEnsureFocusRequested();
	}

	public abstract void SetCountEmptyTestsOnly(bool enable);

	/// <summary>
	/// The empty virtual hooks let a derived window override only the test events it needs. They
	/// are attached and detached by the CurrentTest setter.
	/// </summary>
	protected virtual void CurrentTest_TestStarted(object? sender, EventArgs e)
	{
	}

	protected virtual void CurrentTest_TestChanged(object? sender, TestChangedEventArgs e)
	{
	}

	protected virtual void CurrentTest_TestFinished(object? sender, EventArgs e)
	{
	}

	protected virtual void CurrentTest_TestAborted(object? sender, EventArgs e)
	{
	}

	protected virtual void CurrentTest_TestTimeChanged(object? sender, EventArgs e)
	{
	}

	public abstract void Reset();

	public abstract void Update(CliptestViewModel? currentTest);

	public abstract void UpdateNextScan(DataContainer container);

	protected override void Dispose(bool disposing)
	{
		// Guards against running disposal twice.
		if (_disposed)
			return;

		if (disposing)
		{
			// Clearing CurrentTest detaches the test event handlers. Alerts are then closed
			// without animation.
			CurrentTest = null;
			ErrorPopupManager?.CloseAllAlerts(false);
			PopupManager?.CloseAllAlerts(false);
		}

		_disposed = true;
	}
}
