/*
 * View model for the operator header: it shows the order, board, test type, user, result and error
 * banners, and keeps the variant picker in step with the board state and login. Each setter stores
 * a value and raises a property change only when the value differs. UpdateBoardStatus sets the
 * clip animation visibility, starts or stops the two animation events and locks or releases the
 * variant picker. SetVariantSelectionIsEnabled works out whether the picker is enabled from the
 * board status and the login rules, then restores the picked variant by name. Picking a variant
 * sends a simulated debug-scanner message through ScanReceived unless SimulateScanDisabled is set;
 * Abort, Update and Reset run their changes on the UI dispatcher at Send priority.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Configs.ViewClient;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class OperatorHeaderViewModel : PageViewModelBase, IOperatorHeaderViewModel
    {
        /// <summary>
        /// Name of the variant last picked by a simulated scan or shown from a running test. It
        /// stays null until the first pick, and while it is null SetVariantSelectionIsEnabled skips
        /// restoring the selection.
        /// </summary>
        private string _simulatedScannerInputValue;
        private string _orderNumber;
        private string _boardName;
        private string _kskTypeName;
        private string _userName;
        private TestResult _result;
        private DisplaySettingsViewModel _display;
        private Brush _backgroundBrush;
        private ExtendedObservableCollection<Variant> _variants;
        private Variant _selectedVariant;
        private Visibility _showClipAnimation;
        private bool _userIsLoggedIn;
        private bool _loginIsRequired;
        private bool _variantSelectionIsEnabled;
        private bool _showLicenseError;
        private string _licenseErrorMessage;
        /// <summary>
        /// Backing field for ShowProductionServerConnectionStateError.
        /// </summary>
        private bool _showProductionSererConnectionStateError;
        /// <summary>
        /// Backing field for ProductionServerConnectionStateErrorMessage.
        /// </summary>
        private string _productionServerConnectionState;
        private BoardStatus _lastBoardStatus;
        private bool _testIsRunning;
        private bool _simulateScanDisabled;
        private string _projectName;
        private bool _countEmptyTestsOnly;

        public string Name => "Operator Header";

        /// <summary>
        /// Strings are compared by value, so setting the same text again raises no change.
        /// </summary>
        public string OrderNumber { 
            get => _orderNumber; 
            set
            {
                if (_orderNumber != value)
                {
                    _orderNumber = value;
                    RaisePropertyChanged(nameof(OrderNumber));
                }
            }
        }

        public string BoardName
        {
            get => _boardName;
            set
            {
                if (_boardName != value)
                {
                    _boardName = value;
                    RaisePropertyChanged(nameof(BoardName));
                }
            }
        }

        public string KSKTypeName
        {
            get => _kskTypeName;
            set
            {
                if (_kskTypeName != value)
                {
                    _kskTypeName = value;
                    RaisePropertyChanged(nameof(KSKTypeName));
                }
            }
        }

        public string UserName { 
            get => _userName;
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    RaisePropertyChanged(nameof(UserName));
                }
            }
        }

        public TestResult Result { 
            get => _result;
            set
            {
                if (_result != value)
                {
                    _result = value;
                    RaisePropertyChanged(nameof(Result));
                }
            }
        }

        /// <summary>
        /// Compared by reference, so a different instance with equal content still counts as a
        /// change.
        /// </summary>
        public DisplaySettingsViewModel Display
        {
            get => _display;
            set
            {
                if (!ReferenceEquals(_display, value))
                {
                    _display = value;
                    RaisePropertyChanged(nameof(Display));
                }
            }
        }

        public Brush BackgroundBrush { 
            get => _backgroundBrush; 
            set{
                if (_backgroundBrush != value)
                {
                    _backgroundBrush = value;
                    RaisePropertyChanged(nameof(BackgroundBrush));
                }
            }
        }

        public ExtendedObservableCollection<Variant> Variants { 
            get => _variants; 
            set
            {
                if (_variants != value)
                {
                    _variants = value;
                    RaisePropertyChanged(nameof(Variants));
                }
            }
        }

        /// <summary>
        /// A null value is ignored, so this setter cannot clear the selection. Any other new value
        /// may raise a simulated scan: picking variant "A" stores "A" and raises a DebugScanner
        /// message that carries "A".
        /// </summary>
        public Variant SelectedVariant
        {
            get => _selectedVariant;
            set
            {
                if (_selectedVariant != value && value != null)
                {
                    _selectedVariant = value;
                    RaisePropertyChanged(nameof(SelectedVariant));
                    SimulatedScanInputChanged();
                }
            }
        }

        public Visibility ShowClipAnimation { 
            get => _showClipAnimation; 
            set
            {
                if (_showClipAnimation != value)
                {
                    _showClipAnimation = value;
                    RaisePropertyChanged(nameof(ShowClipAnimation));
                }
            }
        }

        /// <summary>
        /// A change here makes the picker's enabled state be worked out again.
        /// </summary>
        public bool UserIsLoggedIn { 
            get => _userIsLoggedIn; 
            set
            {
                if (_userIsLoggedIn != value)
                {
                    _userIsLoggedIn = value;
                    RaisePropertyChanged(nameof(UserIsLoggedIn));
                    SetVariantSelectionIsEnabled();
                }
            }
        }
        /// <summary>
        /// A change here makes the picker's enabled state be worked out again, the same way
        /// UserIsLoggedIn does.
        /// </summary>
        public bool LoginIsRequired
        {
            get => _loginIsRequired;
            set
            {
                if (_loginIsRequired != value)
                {
                    _loginIsRequired = value;
                    RaisePropertyChanged(nameof(LoginIsRequired));
                    SetVariantSelectionIsEnabled();
                }
            }
        }

        /// <summary>
        /// Written by UpdateBoardStatus and SetVariantSelectionIsEnabled. It is also public, so
        /// other code can set it directly.
        /// </summary>
        public bool VariantSelectionIsEnabled { 
            get => _variantSelectionIsEnabled;
            set
            {
                if (_variantSelectionIsEnabled != value)
                {
                    _variantSelectionIsEnabled = value;
                    RaisePropertyChanged(nameof(VariantSelectionIsEnabled));
                }
            }
        }

        /// <summary>
        /// UpdateBoardStatus raises the four animation events only when header animations are
        /// enabled in the client config.
        /// </summary>
        public event EventHandler? StartCliptestAnimation;
        private void OnStartCliptestAnimation()
        {
            StartCliptestAnimation?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler? StopCliptestAnimation;
        private void OnStopCliptestAnimation()
        {
            StopCliptestAnimation?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler? StartEmptytestAnimation;
        private void OnStartEmptytestAnimation()
        {
            StartEmptytestAnimation?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler? StopEmptytestAnimation;
        private void OnStopEmptytestAnimation()
        {
            StopEmptytestAnimation?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Carries the scanner messages built by SimulatedScanInputChanged.
        /// </summary>
        public event EventHandler<ScannerReceivedEventArgs>? ScanReceived;
        private void OnScanReceived(ScannerReceivedEventArgs args)
        {
            ScanReceived?.Invoke(this, args);
        }

        /// <summary>
        /// Always the theme's red brush, whatever the state.
        /// </summary>
        public Brush ExceptionBackground => ThemeManager.RedBrush;

        public bool ShowLicenseError { 
            get => _showLicenseError;
            set
            {
                if (_showLicenseError != value)
                {
                    _showLicenseError = value;
                    RaisePropertyChanged(nameof(ShowLicenseError));
                }
            }
        }

        public string LicenseErrorMessage { 
            get => _licenseErrorMessage;
            set
            {
                if (_licenseErrorMessage != value)
                {
                    _licenseErrorMessage = value;
                    RaisePropertyChanged(nameof(LicenseErrorMessage));
                }
            }
        }

        public bool ShowProductionServerConnectionStateError
        {
            get => _showProductionSererConnectionStateError;
            set
            {
                if (_showProductionSererConnectionStateError != value)
                {
                    _showProductionSererConnectionStateError = value;
                    RaisePropertyChanged(nameof(ShowProductionServerConnectionStateError));
                }
            }
        }

        public string ProductionServerConnectionStateErrorMessage
        {
            get => _productionServerConnectionState;
            set
            {
                if(_productionServerConnectionState != value)
                {
                    _productionServerConnectionState = value;
                    RaisePropertyChanged(nameof(ProductionServerConnectionStateErrorMessage));
                }
            }
        }

        public BoardStatus LastBoardStatus {
            get => _lastBoardStatus;
            set
            {
                if (_lastBoardStatus != value)
                {
                    _lastBoardStatus = value;
                    RaisePropertyChanged(nameof(LastBoardStatus));
                }
            }
        }

        public bool TestIsRunning {
            get => _testIsRunning; 
            set
            {
                if(_testIsRunning != value)
                {
                    _testIsRunning = value;
                    RaisePropertyChanged(nameof(TestIsRunning));
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one raises no property change. Bound views therefore do
        /// not see it change.
        /// </summary>
        public bool SimulateScanDisabled
        {
            get => _simulateScanDisabled;
            set
            {
                if (_simulateScanDisabled != value)
                {
                    _simulateScanDisabled = value;
                }
            }
        }

        public string ProjectName
        {
            get => _projectName;
            set
            {
                if (_projectName != value)
                {
                    _projectName = value;
                    RaisePropertyChanged(nameof(ProjectName));
                }
            }
        }

        public bool CountEmptyTestsOnly
        {
            get => _countEmptyTestsOnly;
            set
            {
                if (_countEmptyTestsOnly != value)
                {
                    _countEmptyTestsOnly = value;
                    RaisePropertyChanged(nameof(CountEmptyTestsOnly));
                }
            }
        }

        /// <summary>
        /// Turns the current variant pick into a scanner message. It does nothing if there is no
        /// pick or if simulated scans are switched off.
        /// </summary>
        private void SimulatedScanInputChanged()
        {
            if (SelectedVariant is null) return;
            if (SimulateScanDisabled) return;
            // The name is stored before the event is raised, so SetVariantSelectionIsEnabled can
            // later find this variant again.
            _simulatedScannerInputValue = SelectedVariant.Name;

            // The message is stamped with the UTC time, marked as a debug-scanner message and
            // given an empty final argument.
            OnScanReceived(new ScannerReceivedEventArgs
            {
                Data = new ScannerMessage(DateTime.UtcNow, SelectedVariant.Name, ScannerMessageType.DebugScanner, string.Empty)
            });
        }

        /// <summary>
        /// Records the board status and applies its effects: clip animation visibility, which
        /// animation runs, and whether the variant picker is locked.
        /// </summary>
        public void UpdateBoardStatus(BoardStatus boardStatus)
        {
            LastBoardStatus = boardStatus;
            // Any status other than Empty shows the clip animation. The else branch below may hide
            // it again.
            ShowClipAnimation = LastBoardStatus == BoardStatus.Empty ? Visibility.Collapsed : Visibility.Visible;

            if (AppConfigClient.EnableHeaderAnimations)
            {
                // Both animations are stopped first so that at most one runs afterwards.
                // InProduction starts the empty-test animation, NotOk starts the cliptest
                // animation, and the passed statuses start none.
                OnStopCliptestAnimation();
                OnStopEmptytestAnimation();

                switch (LastBoardStatus)
                {
                    case BoardStatus.InProduction:
                        OnStartEmptytestAnimation();
                        break;
                    case BoardStatus.NotOk:
                        OnStartCliptestAnimation();
                        break;
                }
            }
            else
            {
                // With header animations disabled, the clip animation is hidden for every status.
                ShowClipAnimation = Visibility.Collapsed;
            }

            switch (LastBoardStatus)
            {
                // Empty returns here and leaves VariantSelectionIsEnabled as it was.
                case BoardStatus.Empty:
                    return;
                case BoardStatus.InProduction:
                case BoardStatus.NotOk:
                    // The picker is locked while the board is in production or failed.
                    VariantSelectionIsEnabled = false;
                    break;
                case BoardStatus.Passed:
                case BoardStatus.PassedFromCache:
                    // Passed boards release the picker, subject to the login rules.
                    SetVariantSelectionIsEnabled();
                    break;
            }
        }

        private void MainViewModel_UserLoggedOut(object sender, AuthenticationEventArgs e)
        {
            UserIsLoggedIn = false;
        }

        /// <summary>
        /// Only logins from LoginDialogSources.Login set the flag.
        /// </summary>
        private void MainViewModel_UserLoggedIn(object sender, AuthenticationEventArgs e)
        {
            // Only an operator login counts as logged in here, as MainViewModel.HandleUserLogin
            // counts it; other sources leave the flag unchanged.
            if (e.Source == LoginDialogSources.Login)
            {
                UserIsLoggedIn = true;
            }
        }

        /// <summary>
        /// The LoginIsRequired setter already re-checks the picker when the value changes. The
        /// explicit call also re-checks it when the loaded value equals the current one.
        /// </summary>
        private void SettingsViewModel_SettingsLoaded(object sender, SettingsSavedEventArgs e)
        {
            LoginIsRequired = e.Settings.LoginIsRequired;
            SetVariantSelectionIsEnabled();
        }

        /// <summary>
        /// Runs synchronously on the UI thread through Dispatcher.Invoke, because its callers are
        /// setters and event handlers that may run on other threads.
        /// </summary>
        private void SetVariantSelectionIsEnabled()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (LastBoardStatus == BoardStatus.NotOk || LastBoardStatus == BoardStatus.InProduction)
                {
                    VariantSelectionIsEnabled = false;
                }
                else
                {
                    // Example: if login is required, no user is logged in and the board passed,
                    // the picker is disabled. Once UserIsLoggedIn becomes true, it is enabled.
                    VariantSelectionIsEnabled = !LoginIsRequired || UserIsLoggedIn;
                }
                if(Variants is not null && _simulatedScannerInputValue is not null)
                {
                    // Restores the selection after the variant list or login state changed, by
                    // matching the name of the last simulated scan or shown test variant. If no
                    // variant has that name, FirstOrDefault yields null, which the SelectedVariant
                    // setter ignores, so the old selection stays.
                    SelectedVariant = Variants.FirstOrDefault(v => v.Name == _simulatedScannerInputValue);
                }
            });
        }

        /// <summary>
        /// Shows the state after a test is aborted: a red background, no result, and a board status
        /// taken from the board.
        /// </summary>
        public async void Abort(Board currentBoard)
        {
            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, () =>
            {
                BoardName = currentBoard == null ? string.Empty : currentBoard.Title;
                // Example: no board gives Empty and a blank name. A board in NotOk gives
                // PassedFromCache, and any other board status gives Passed.
                UpdateBoardStatus(currentBoard == null
                    ? BoardStatus.Empty
                    : currentBoard.Status == BoardStatus.NotOk ? BoardStatus.PassedFromCache : BoardStatus.Passed);
                Result = TestResult.NotSpecified;
                BackgroundBrush = ThemeManager.RedBrush;
            });
        }

        /// <summary>
        /// Shows a running test's data in the header. Exceptions caught here are logged at Error
        /// level and not rethrown.
        /// </summary>
        public async void Update(CliptestViewModel test, Brush backgroundBrush)
        {
            try
            {
                await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, () => {
                    BackgroundBrush = backgroundBrush;
                    UpdateBoardStatus(test.BoardStatus);

                    OrderNumber = test.OrderNumber;
                    if (Variants is not null)
                    {
                        // The flag is raised around the selection so that showing the order from a
                        // running test does not fire a simulated scan back into the system; the shown
                        // variant is the one SetVariantSelectionIsEnabled restores.
                        SimulateScanDisabled = true;
                        // If no variant's name matches the order number, the setter ignores the
                        // null. The old pick then stays, and the next line stores that old pick's
                        // name.
                        SelectedVariant = Variants.FirstOrDefault(v => v.Name == test.OrderNumber);
                        _simulatedScannerInputValue = SelectedVariant?.Name;
                        SimulateScanDisabled = false;
                    }
                    UserName = test.Username;
                    BoardName = test.CurrentBoard.Title;
                    KSKTypeName = test.OrderType;
                    Result = test.Result;
                });
            }
            catch (Exception exc)
            {
                // Logs the exception as an error.
                Logger.Log(LogLevels.Error, exc);
            }
        }

        /// <summary>
        /// Clears the header back to its idle look with the accent background.
        /// </summary>
        public async void Reset()
        {
            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, () =>
            {
                // Empty hides the clip animation and stops both animations when they are enabled,
                // but it leaves the picker's enabled state unchanged.
                UpdateBoardStatus(BoardStatus.Empty);
                OrderNumber = string.Empty;
                // The list is cleared in place. SelectedVariant and the stored scan name are kept,
                // so a later restore has nothing to match until the list is filled again.
                if (Variants is not null) Variants.Clear();
                BoardName = string.Empty;
                KSKTypeName = string.Empty;
                Result = TestResult.NotSpecified;
                BackgroundBrush = ThemeManager.AccentBrush;
            });
        }

        public void UpdateCounter(CounterMessage counterMessage)
        {

        }

        public void UpdateCounter(CliptestViewModel test)
        {

        }

        public void UpdateConfiguration(OperatorHeaderSettings settings)
        {
        }

        /// <summary>
        /// The _disposed check makes a second call do nothing. The login, logout and
        /// settings-loaded handlers are removed only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;

            #region Events
            if (disposing)
            {
                MainViewModel.UserLoggedIn -= MainViewModel_UserLoggedIn;
                MainViewModel.UserLoggedOut -= MainViewModel_UserLoggedOut;
                //Settings
                SettingsViewModel.SettingsLoaded -= SettingsViewModel_SettingsLoaded;
            }
            #endregion
            _disposed = true;
        }

    }
}
