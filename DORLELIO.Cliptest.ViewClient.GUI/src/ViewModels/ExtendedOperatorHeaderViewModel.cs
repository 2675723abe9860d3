/*
 * Holds the operator header state for the view client: order, board, user, counters, test result,
 * the variant list and the animation state. Callers drive it through Update, Abort, Reset, both
 * UpdateCounter overloads and UpdateBoardStatus, and most of these run their assignments on the
 * WPF dispatcher at Send priority. Login, logout and settings-loaded events feed the login flags,
 * and those flags and the board status together decide whether the variant selector is enabled. A
 * user picking a variant is turned into a synthetic scan through ScanReceived. Programmatic
 * selection in Update suppresses that scan through SimulateScanDisabled. A timer keeps the bound
 * clock refreshing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Configs.ViewClient;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using LogLevels = DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

public partial class ExtendedOperatorHeaderViewModel : PageViewModelBase, IOperatorHeaderViewModel
{
    /// <summary>
    /// The header reports itself under the barcode processor identifier rather than a name of its
    /// own.
    /// </summary>
    public string Name => Technical.BARCODE_PROCESSOR_ID;

    /// <summary>
    /// Created and started in the constructor, and stopped and disposed in Dispose. It has no
    /// interval set here, so it uses the System.Timers default of 100 ms and fires
    /// OnUpdateTimeElapsed on a thread-pool thread.
    /// </summary>
    private Timer _updateTimer;
    
    private string _orderNumber;
    public string OrderNumber
    {
        get => _orderNumber;
        set
        {
            if (value != _orderNumber)
            {
                _orderNumber = value;
                RaisePropertyChanged(nameof(OrderNumber));
            }
        }
    }
    
    private string _boardName;
    public string BoardName
    {
        get => _boardName;
        set
        {
            if (value != _boardName)
            {
                _boardName = value;
                RaisePropertyChanged(nameof(BoardName));
            }
        }
    }

    private string _kskTypeName;
    public string KSKTypeName
    {
        get => _kskTypeName;
        set
        {
            if (value != _kskTypeName)
            {
                _kskTypeName = value;
                RaisePropertyChanged(nameof(KSKTypeName));
            }
        }
    }

    private string _userName;
    public string UserName
    {
        get => _userName;
        set
        {
            if (value != _userName)
            {
                _userName = value;
                RaisePropertyChanged(nameof(UserName));
            }
        }
    }

    private int _clipCount;
    public int ClipCount
    {
        get => _clipCount;
        set
        {
            if (value != _clipCount)
            {
                _clipCount = value;
                RaisePropertyChanged(nameof(ClipCount));
            }
        }
    }

    private int _countAll;
    public int CountAll
    {
        get => _countAll;
        set
        {
            if (value != _countAll)
            {
                _countAll = value;
                RaisePropertyChanged(nameof(CountAll));
            }
        }
    }

    private int _countEmptyTests;
    public int CountEmptyTests
    {
        get => _countEmptyTests;
        set
        {
            if (value != _countEmptyTests)
            {
                _countEmptyTests = value;
                RaisePropertyChanged(nameof(CountEmptyTests));
            }
        }
    }

    private int _countClipTests;
    public int CountClipTests
    {
        get => _countClipTests;
        set
        {
            if (value != _countClipTests)
            {
                _countClipTests = value;
                RaisePropertyChanged(nameof(CountClipTests));
            }
        }
    }

    private int _sessionCount;
    public int SessionCount
    {
        get => _sessionCount;
        set
        {
            if (value != _sessionCount)
            {
                _sessionCount = value;
                RaisePropertyChanged(nameof(SessionCount));
            }
        }
    }
    
    /// <summary>
    /// Computed on every read, so bindings only refresh when the timer raises a change notification
    /// for it.
    /// </summary>
    public DateTime CurrentDateTime => DateTime.Now;
    
    private string _projectName;
    public string ProjectName
    {
        get => _projectName;
        set
        {
            if (value != _projectName)
            {
                _projectName = value;
                RaisePropertyChanged(nameof(ProjectName));
            }
        }
    }
    
    private bool _countEmptyTestsOnly;
    public bool CountEmptyTestsOnly
    {
        get => _countEmptyTestsOnly;
        set
        {
            if (value != _countEmptyTestsOnly)
            {
                _countEmptyTestsOnly = value;
                RaisePropertyChanged(nameof(CountEmptyTestsOnly));
            }
        }
    }

    private TestResult _result = TestResult.NotSpecified;
    public TestResult Result
    {
        get => _result;
        set
        {
            if (value != _result)
            {
                _result = value;
                RaisePropertyChanged(nameof(Result));
            }
        }
    }

    private DisplaySettingsViewModel _display;
    public DisplaySettingsViewModel Display
    {
        get => _display;
        set
        {
            if (value != _display)
            {
                _display = value;
                RaisePropertyChanged(nameof(Display));
            }
        }
    }
    
    private Brush _backgroundBrush;
    public Brush BackgroundBrush
    {
        get => _backgroundBrush;
        set
        {
            if (value != _backgroundBrush)
            {
                _backgroundBrush = value;
                RaisePropertyChanged(nameof(BackgroundBrush));
            }
        }
    }
    
    private ExtendedObservableCollection<Variant> _variants = default;
    public ExtendedObservableCollection<Variant> Variants
    {
        get => _variants;
        set
        {
            if (value != _variants)
            {
                _variants = value;
                RaisePropertyChanged(nameof(Variants));
            }
        }
    }

    /// <summary>
    /// Starts as null and can never be set back to null, because the setter ignores null.
    /// </summary>
    private Variant _selectedVariant = default;
    public Variant SelectedVariant
    {
        get => _selectedVariant;
        set
        {
            // A null value is dropped here, so a failed lookup keeps the previous selection. Every
            // real change raises a simulated scan unless SimulateScanDisabled is set.
            if (value != null && value != _selectedVariant)
            {
                _selectedVariant = value;
                RaisePropertyChanged(nameof(SelectedVariant));
                SimulateScan();
            }
        }
    }
    
    private Visibility _showClipAnimation = Visibility.Collapsed;
    public Visibility ShowClipAnimation
    {
        get => _showClipAnimation;
        set
        {
            if (value != _showClipAnimation)
            {
                _showClipAnimation = value;
                RaisePropertyChanged(nameof(ShowClipAnimation));
            }
        }
    }
    
    /// <summary>
    /// Changing this flag also recomputes VariantSelectionIsEnabled and reselects the last variant.
    /// </summary>
    private bool _userIsLoggedIn = false;
    public bool UserIsLoggedIn
    {
        get => _userIsLoggedIn;
        set
        {
            if (value != _userIsLoggedIn)
            {
                _userIsLoggedIn = value;
                RaisePropertyChanged(nameof(UserIsLoggedIn));
                UpdateVariantSelectionIsEnabled();
            }
        }
    }
    
    /// <summary>
    /// Changing this flag recomputes variant selection in the same way as UserIsLoggedIn.
    /// </summary>
    private bool _loginIsRequired = false;
    public bool LoginIsRequired
    {
        get => _loginIsRequired;
        set
        {
            if (value != _loginIsRequired)
            {
                _loginIsRequired = value;
                RaisePropertyChanged(nameof(LoginIsRequired));
                UpdateVariantSelectionIsEnabled();
            }
        }
    }

    /// <summary>
    /// Written only by UpdateBoardStatus and UpdateVariantSelectionIsEnabled. It is false while the
    /// board is drawing or running an empty test.
    /// </summary>
    private bool _variantSelectionIsEnabled = true;
    public bool VariantSelectionIsEnabled
    {
        get => _variantSelectionIsEnabled;
        set
        {
            if (value != _variantSelectionIsEnabled)
            {
                _variantSelectionIsEnabled = value;
                RaisePropertyChanged(nameof(VariantSelectionIsEnabled));
            }
        }
    }

    public Brush ExceptionBackground => ThemeManager.RedBrush;
    
    private bool _showLicenseError = false;
    public bool ShowLicenseError
    {
        get => _showLicenseError;
        set
        {
            if (value != _showLicenseError)
            {
                _showLicenseError = value;
                RaisePropertyChanged(nameof(ShowLicenseError));
            }
        }
    }

    private string _licenseErrorMessage;
    public string LicenseErrorMessage
    {
        get => _licenseErrorMessage;
        set
        {
            if (value != _licenseErrorMessage)
            {
                _licenseErrorMessage = value;
                RaisePropertyChanged(nameof(LicenseErrorMessage));
            }
        }
    }

    private bool _showProductionServerConnectionStateError = false;
    public bool ShowProductionServerConnectionStateError
    {
        get => _showProductionServerConnectionStateError;
        set
        {
            if (value != _showProductionServerConnectionStateError)
            {
                _showProductionServerConnectionStateError = value;
                RaisePropertyChanged(nameof(ShowProductionServerConnectionStateError));
            }
        }
    }
    
    private string _productionServerConnectionStateErrorMessage;
    public string ProductionServerConnectionStateErrorMessage
    {
        get => _productionServerConnectionStateErrorMessage;
        set
        {
            if (value != _productionServerConnectionStateErrorMessage)
            {
                _productionServerConnectionStateErrorMessage = value;
                RaisePropertyChanged(nameof(ProductionServerConnectionStateErrorMessage));
            }
        }
    }

    private BoardStatus _lastBoardStatus;
    public BoardStatus LastBoardStatus
    {
        get => _lastBoardStatus;
        set
        {
            if (value != _lastBoardStatus)
            {
                _lastBoardStatus = value;
                RaisePropertyChanged(nameof(LastBoardStatus));
            }
        }
    }

    private bool _testIsRunning = false;
    public bool TestIsRunning
    {
        get => _testIsRunning;
        set
        {
            if (value != _testIsRunning)
            {
                _testIsRunning = value;
                RaisePropertyChanged(nameof(TestIsRunning));
            }
        }
    }

    /// <summary>
    /// Internal guard with no change notification. Update raises it around its own selection so
    /// that mirroring the order number does not send a scan back out.
    /// </summary>
    private bool _simulateScanDisabled = false;
    public bool SimulateScanDisabled
    {
        get => _simulateScanDisabled;
        set
        {
            if (value != _simulateScanDisabled)
            {
                _simulateScanDisabled = value;
            }
        }
    }

    #region LeftHeaderInformation

    /// <summary>
    /// UpdateConfiguration clears and refills this collection in place, so it must already be
    /// assigned before settings are applied.
    /// </summary>
    private ExtendedObservableCollection<HeaderInformationViewModel> _leftHeaderInformation;
    public ExtendedObservableCollection<HeaderInformationViewModel> LeftHeaderInformation
    {
        get => _leftHeaderInformation;
        set
        {
            if (value == _leftHeaderInformation) return;
            _leftHeaderInformation = value;
            RaisePropertyChanged(nameof(LeftHeaderInformation));
        }
    }

    /// <summary>
    /// Copied from OperatorHeaderSettings by UpdateConfiguration, alongside the matching
    /// collection.
    /// </summary>
    private int _leftHeaderInformationColumnCount;
    public int LeftHeaderInformationColumnCount
    {
        get => _leftHeaderInformationColumnCount;
        set
        {
            if (value == _leftHeaderInformationColumnCount) return;
            _leftHeaderInformationColumnCount = value;
            RaisePropertyChanged(nameof(LeftHeaderInformationColumnCount));
        }
    }

    #endregion

    #region RightHeaderInformation

    /// <summary>
    /// Refilled in place by UpdateConfiguration, so like the left collection it must already exist.
    /// </summary>
    private ExtendedObservableCollection<HeaderInformationViewModel> _rightHeaderInformation;
    public ExtendedObservableCollection<HeaderInformationViewModel> RightHeaderInformation
    {
        get => _rightHeaderInformation;
        set
        {
            if (value == _rightHeaderInformation) return;
            _rightHeaderInformation = value;
            RaisePropertyChanged(nameof(RightHeaderInformation));
        }
    }

    private int _rightHeaderInformationColumnCount;
    public int RightHeaderInformationColumnCount
    {
        get => _rightHeaderInformationColumnCount;
        set
        {
            if (value == _rightHeaderInformationColumnCount) return;
            _rightHeaderInformationColumnCount = value;
            RaisePropertyChanged(nameof(RightHeaderInformationColumnCount));
        }
    }

    #endregion
    
    /// <summary>
    /// UpdateBoardStatus raises the four animation events: both stops first, then at most one
    /// start.
    /// </summary>
    public event EventHandler StartCliptestAnimation;
    private void OnStartCliptestAnimation() => StartCliptestAnimation?.Invoke(this, EventArgs.Empty);

    public event EventHandler StopCliptestAnimation;
    private void OnStopCliptestAnimation() => StopCliptestAnimation?.Invoke(this, EventArgs.Empty);

    public event EventHandler StartEmptytestAnimation;
    private void OnStartEmptytestAnimation() => StartEmptytestAnimation?.Invoke(this, EventArgs.Empty);

    public event EventHandler StopEmptytestAnimation;
    private void OnStopEmptytestAnimation() => StopEmptytestAnimation?.Invoke(this, EventArgs.Empty);
    
    /// <summary>
    /// Raised only by SimulateScan, with the selected variant name as the scanned data.
    /// </summary>
    public event EventHandler<ScannerReceivedEventArgs> ScanReceived;
    private void OnScanReceived(ScannerReceivedEventArgs e) => ScanReceived?.Invoke(this, e);

    /// <summary>
    /// Runs on a timer thread and only re-announces CurrentDateTime so the view reads the new time.
    /// </summary>
    private void OnUpdateTimeElapsed(object sender, ElapsedEventArgs e)
    {
        RaisePropertyChanged(nameof(CurrentDateTime));
    }
    
    /// <summary>
    /// Remembers the variant name last chosen or mirrored, so UpdateVariantSelectionIsEnabled can
    /// restore that selection by name after the list or the login state changes.
    /// </summary>
    private string _lastVariant;

    /// <summary>
    /// Called from the SelectedVariant setter after a real change. It does nothing while
    /// SimulateScanDisabled is set.
    /// </summary>
    private void SimulateScan()
    {
        if (SelectedVariant == null || SimulateScanDisabled)
        {
            return;
        }
        
        _lastVariant = SelectedVariant.Name;

        // The scan is stamped with UTC time and carries an empty fourth argument, so consumers see
        // it as a normal Scan message carrying the variant name.
        OnScanReceived(new ScannerReceivedEventArgs
        {
            Data = new ScannerMessage(DateTime.UtcNow, SelectedVariant.Name, ScannerMessageType.Scan, string.Empty)
        });
    }

    /// <summary>
    /// Maps a board status onto the animation visibility, the animation events and variant
    /// selection, in that order.
    /// </summary>
    public void UpdateBoardStatus(BoardStatus boardStatus)
    {
        LastBoardStatus = boardStatus;
        // Any known status shows the animation area. It is collapsed again below when header
        // animations are disabled in the client config.
        ShowClipAnimation = LastBoardStatus == BoardStatus.Unknown  ? Visibility.Collapsed : Visibility.Visible;

        if (AppConfigClient.EnableHeaderAnimations)
        {
            // Both animations are stopped before one is started, so at most one runs. Draw starts
            // the empty-test animation and EmptyTestRunning starts the clip-test animation. Ready
            // and Idle start nothing.
            OnStopCliptestAnimation();
            OnStopEmptytestAnimation();
            
            switch (LastBoardStatus)
            {
                case BoardStatus.Draw:
                    OnStartEmptytestAnimation();
                    break;
                case BoardStatus.Ready:
                    break;
                case BoardStatus.EmptyTestRunning:
                    OnStartCliptestAnimation();
                    break;
                case BoardStatus.Idle:
                    break;
            }
        }
        else
        {
            ShowClipAnimation = Visibility.Collapsed;
        }

        // Ready and Idle defer to the login rules, while Draw and EmptyTestRunning force selection
        // off. Unknown and any other status leave VariantSelectionIsEnabled as it was.
        switch (LastBoardStatus)
        {
            case BoardStatus.Ready:
            case BoardStatus.Idle:
                UpdateVariantSelectionIsEnabled();
                return;
            case BoardStatus.Draw:
            case BoardStatus.EmptyTestRunning:
                VariantSelectionIsEnabled = false;
                return;
        }
    }
    
    /// <summary>
    /// Subscribes to login, logout and settings events and starts the clock timer. Dispose removes
    /// the same handlers.
    /// </summary>
    public ExtendedOperatorHeaderViewModel()
    {
        MainViewModel.UserLoggedIn += OnUserLoggedIn;
        MainViewModel.UserLoggedOut += OnUserLoggedOut;
        SettingsViewModel.SettingsLoaded += OnSettingsLoaded;

        _updateTimer = new Timer();
        _updateTimer.Elapsed += OnUpdateTimeElapsed;
        _updateTimer.Start();
    }

    /// <summary>
    /// Runs on the dispatcher at Send priority. A null board gives an empty name and status
    /// Unknown. A board that was running an empty test drops to Idle, and any other board goes to
    /// Ready. The result is cleared and the background turns red.
    /// </summary>
    public async void Abort(Board currentBoard)
    {
        await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
        {
            BoardName = currentBoard != null ? currentBoard.Title : string.Empty;

            UpdateBoardStatus(currentBoard?.Status switch
            {
                null => BoardStatus.Unknown,
                BoardStatus.EmptyTestRunning => BoardStatus.Idle,
                _ => BoardStatus.Ready
            });

            Result = TestResult.NotSpecified;
            BackgroundBrush = ThemeManager.RedBrush;
        }));
    }
    
    /// <summary>
    /// Mirrors a test into the header on the dispatcher. Exceptions that reach the await are logged
    /// and not rethrown, since an async void method has no caller to receive them.
    /// </summary>
    public async void Update(CliptestViewModel test, Brush backgroundBrush)
    {
        try
        {
            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
            {
                BackgroundBrush = backgroundBrush;

                // The status is applied first so that variant selection is enabled or disabled
                // before the variant is reselected.
                UpdateBoardStatus(test.BoardStatus);

                OrderNumber = test.OrderNumber;

                if (Variants != null)
                {
                    SimulateScanDisabled = true;
                    // Selects the variant whose name equals the order number without raising a
                    // scan. If nothing matches, the setter ignores the null and keeps the old
                    // selection, so the next line stores the old selection's name. For example,
                    // with variants "A" and "B" and order "C", "A" stays selected and _lastVariant
                    // stays "A".
                    SelectedVariant = Variants.FirstOrDefault(v => v.Name == test.OrderNumber);
                    _lastVariant = SelectedVariant?.Name;
                    SimulateScanDisabled = false;
                }

                UserName = test.Username;
                BoardName = test.CurrentBoard.Title;
                KSKTypeName = test.OrderType;
                Result = test.Result;
            }));
        }
        catch (Exception exception)
        {
            Logger.Log(LogLevels.Error, exception);
        }
    }

    public async void Reset()
    {
        await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(ClearVariables));
    }

    /// <summary>
    /// CountEmptyTestsOnly chooses which counter feeds CountAll and SessionCount. For example, with
    /// client EmptyTests=5 and Tests=12, CountAll becomes 5 when the flag is set and 12 otherwise.
    /// A missing message or counter gives 0, and the clip and empty counts always come from the
    /// client counter.
    /// </summary>
    public async void UpdateCounter(CounterMessage counterMessage)
    {
        await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
        {
            CountAll = CountEmptyTestsOnly ? counterMessage?.ClientCounter?.EmptyTests ?? 0 : counterMessage?.ClientCounter?.Tests ?? 0;
            SessionCount = CountEmptyTestsOnly ? counterMessage?.SessionCounter?.EmptyTests ?? 0 : counterMessage?.SessionCounter?.Tests ?? 0;
            CountClipTests = counterMessage?.ClientCounter?.ClipTests ?? 0;
            CountEmptyTests = counterMessage?.ClientCounter?.EmptyTests ?? 0;
        }));
    }
    
    /// <summary>
    /// A null test is ignored and leaves ClipCount unchanged. Otherwise the count is recomputed on
    /// the dispatcher from a snapshot of the clips.
    /// </summary>
    public async void UpdateCounter(CliptestViewModel test)
    {
        if (test == null)
        {
            return;
        }

        await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
        {
            switch (test.CurrentBoard?.Status)
            {
                // For finished states (EmptyTestRunning, Idle) the count is the clips that are
                // Missing or NotTested. For running states (Draw, Ready) it is the clips that are
                // Ok or NotTested.
                case BoardStatus.EmptyTestRunning:
                case BoardStatus.Idle:
                    var finishedClips = test.Clips.ToList();
                    ClipCount = finishedClips.Count(clip => clip.TestState == ClipTestState.Missing || clip.TestState == ClipTestState.NotTested || clip.TestState == ClipTestState.NotTested);
                    break;
                case BoardStatus.Draw:
                case BoardStatus.Ready:
                    var runnigClips = test.Clips.ToList();
                    ClipCount = runnigClips.Count(clip => clip.TestState == ClipTestState.Ok || clip.TestState == ClipTestState.NotTested);
                    break;
                // A board that is missing or in Unknown status gives zero.
                case BoardStatus.Unknown:
                default:
                    ClipCount = 0;
                    break;
            }
        }));
    }
    
    /// <summary>
    /// Rebuilds both header information areas from the settings, and falls back to the defaults
    /// when settings is null. It runs on the caller's thread, not through the dispatcher.
    /// </summary>
    public void UpdateConfiguration(OperatorHeaderSettings settings)
    {
        if (settings == null)
        {
            settings = OperatorHeaderSettings.GetDefaults();
        }

        LeftHeaderInformationColumnCount = settings.LeftHeaderInformationColumnCount;
        LeftHeaderInformation.Clear();
        // Each entry is wrapped with this header as its owner and starts visible.
        LeftHeaderInformation.AddRange(settings.LeftHeaderInformation.Select(b => new HeaderInformationViewModel(this, b, Visibility.Visible)));

        RightHeaderInformationColumnCount = settings.RightHeaderInformationColumnCount;
        RightHeaderInformation.Clear();
        RightHeaderInformation.AddRange(settings.RightHeaderInformation.Select(b => new HeaderInformationViewModel(this, b, Visibility.Visible)));
    }
    
    #region IDisposable methods

    /// <summary>
    /// The _disposed flag makes repeated calls harmless. Handlers and the timer are released only
    /// when disposing is true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (_disposed)
            return;

        if (disposing)
        {
            MainViewModel.UserLoggedIn -= OnUserLoggedIn;
            MainViewModel.UserLoggedOut -= OnUserLoggedOut;
            SettingsViewModel.SettingsLoaded -= OnSettingsLoaded;
            
            if (_updateTimer != null)
            {
                // The timer is stopped and its handler detached before it is disposed, so no
                // further clock notifications are raised.
                _updateTimer.Stop();
                _updateTimer.Elapsed -= OnUpdateTimeElapsed;
                _updateTimer.Dispose();
            }
        }

        _disposed = true;
    }
    
    #endregion

    #region Private helpers

    /// <summary>
    /// Runs synchronously on the UI dispatcher, which runs it inline when the caller is already on
    /// the UI thread. Draw and EmptyTestRunning always disable selection. Otherwise selection is
    /// enabled when login is not required or a user is logged in. For example, LoginIsRequired=true
    /// with UserIsLoggedIn=false gives false.
    /// </summary>
    private void UpdateVariantSelectionIsEnabled()
    {
        Application.Current.Dispatcher.Invoke(new Action(() =>
        {
            if (LastBoardStatus is BoardStatus.EmptyTestRunning or BoardStatus.Draw)
            {
                VariantSelectionIsEnabled = false;
            }
            else
            {
                VariantSelectionIsEnabled = !LoginIsRequired || UserIsLoggedIn;
            }

            if (Variants == null || _lastVariant == null)
            {
                return;
            }

            // Restores the remembered variant by name. If the entry found differs from the current
            // selection, the setter raises a simulated scan. A name that is no longer in the list
            // yields null and keeps the current selection.
            SelectedVariant = Variants.FirstOrDefault(v => v.Name == _lastVariant);
        }));
    }
    
    /// <summary>
    /// Reset's dispatcher action. Status Unknown collapses the animation area. The variant list is
    /// emptied in place rather than replaced. The background returns to the accent brush, not the
    /// red used by Abort. The user name and counters are left untouched.
    /// </summary>
    private void ClearVariables()
    {
        UpdateBoardStatus(BoardStatus.Unknown);
        OrderNumber = string.Empty;
        Variants?.Clear();
        BoardName = string.Empty;
        KSKTypeName = string.Empty;
        Result = TestResult.NotSpecified;
        BackgroundBrush = ThemeManager.AccentBrush;
    }
    
    #endregion
    #region Private event handlers
    
    /// <summary>
    /// Clearing the login flag re-evaluates variant selection through the setter, so selection is
    /// disabled again when login is required.
    /// </summary>
    private void OnUserLoggedOut(object sender, AuthenticationEventArgs e)
    {
        UserIsLoggedIn = false;
        UserName = string.Empty;
    }
    
    private void OnUserLoggedIn(object sender, AuthenticationEventArgs e)
    {
        var operatorLogin = e.Source == LoginDialogSources.Login;
        
        // Only an operator login marks the user as logged in here, as MainViewModel.HandleUserLogin
        // counts it. Logins from other sources leave UserIsLoggedIn and UserName as they are.
        if (!operatorLogin)
        {
            return;
        }
        
        // Setting the flag re-enables variant selection if the board is not busy.
        UserIsLoggedIn = true;
        UserName = e.Username;
    }
    
    /// <summary>
    /// Settings may repeat the current LoginIsRequired value, in which case the setter skips
    /// re-evaluation. The explicit call after it makes sure selection and the restored variant are
    /// recomputed on every settings load.
    /// </summary>
    private void OnSettingsLoaded(object sender, SettingsSavedEventArgs e)
    {
        LoginIsRequired = e.Settings.LoginIsRequired;
        UpdateVariantSelectionIsEnabled();
    }
    #endregion
}
