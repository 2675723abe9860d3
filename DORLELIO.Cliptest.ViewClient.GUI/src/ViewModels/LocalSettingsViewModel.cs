/*
 * View model for a local settings page. It holds the connection fields (host, port, client id),
 * the window position, size and state, a debug-mode flag, a SignalR flag, and the status of a
 * connection test. Every property setter returns early when the new value equals the stored one,
 * so change notifications fire only on real changes. Changes to Host, Port and ClientID also set
 * the shared SettingsViewModel.SettingsChanged flag. The test-connection command awaits
 * Communication.TestConnection and reports progress and outcome through TestConnectionInProgress,
 * TestSucceeded, TestFailed and Error. Dispose cancels and releases the cancellation token source.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using System.Windows;
using DORLELIO.Cliptest.Base;
using System.Threading;
using Microsoft.Xaml.Behaviors;
using System.Xml.Linq;
using DORLELIO.Library.WPF.Localization;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class LocalSettingsViewModel : PageViewModelBase
    {
        #region properties
        /// <summary>
        /// Cancelled and disposed in Dispose only when disposing is true, then set to null so a
        /// later pass skips it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        private string _host;
        public string Host
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _host;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Strings are compared by value, so assigning "server1" when Host already holds
                // "server1" returns before any notification and before the dirty flag is touched.
                var changed = value != _host;
                {
                    if (!changed) return;
                    _host = value;
                    RaisePropertyChanged(nameof(Host));
                }

                // Reached only after a real change, so only edits to connection fields mark the
                // settings as modified; nothing here ever resets the flag to false.
                SettingsViewModel.SettingsChanged = true;
            }
        }
        private int _port;
        public int Port
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _port;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                var changed = value != _port;
                {
                    if (!changed) return;
                    _port = value;
                    RaisePropertyChanged(nameof(Port));
                }

                SettingsViewModel.SettingsChanged = true;
            }
        }
        private string _clientId;
        public string ClientID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _clientId;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                var changed = value != _clientId;
                {
                    if (!changed) return;
                    _clientId = value;
                    RaisePropertyChanged(nameof(ClientID));
                }

                SettingsViewModel.SettingsChanged = true;
            }
        }

        private double _height;
        public double Height
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _height;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Doubles use plain != here, so a NaN never equals itself and assigning NaN again
                // counts as a change each time.
                var changed = value != _height;

                if (!changed) return;

                _height = value;

                // Unlike Host, Port and ClientID, the window geometry and state properties never
                // set SettingsViewModel.SettingsChanged.
                RaisePropertyChanged(nameof(Height));
            }
        }

        private double _width;
        public double Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _width;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                var changed = value != _width;

                if (!changed) return;

                _width = value;

                RaisePropertyChanged(nameof(Width));
            }
        }

        private double _top;
        public double Top
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _top;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                var changed = value != _top;

                if (!changed) return;

                _top = value;

                RaisePropertyChanged(nameof(Top));
            }
        }
        private double _left;
        public double Left
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _left;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                var changed = value != _left;

                if (!changed) return;

                _left = value;

                RaisePropertyChanged(nameof(Left));
            }
        }

        private System.Windows.WindowState _windowState;
        public System.Windows.WindowState WindowState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _windowState;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                var changed = value != _windowState;

                if (!changed) return;

                _windowState = value;

                RaisePropertyChanged(nameof(WindowState));
            }
        }

        /// <summary>
        /// Holds the message for the last connection test; RunConnectionTest clears it at the start
        /// and again on success.
        /// </summary>
        private string _error;
        public string Error
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _error;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                var changed = value != _error;
                {
                    if (!changed) return;
                    _error = value;
                }
                RaisePropertyChanged(nameof(Error));
            }
        }

        private bool _useDebugMode;
        public bool UseDebugMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _useDebugMode;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                var changed = value != _useDebugMode;
                {
                    if (!changed) return;
                    _useDebugMode = value;
                }
                RaisePropertyChanged(nameof(UseDebugMode));
                // Copies the instance value into the static DebugModeIsEnabled so code without a
                // reference to this view model can read it; this runs only when the value actually
                // changed.
                DebugModeIsEnabled = _useDebugMode;
            }
        }

        /// <summary>
        /// Static and shared by all instances; the private setter means only the UseDebugMode
        /// setter in this class writes it.
        /// </summary>
        public static bool DebugModeIsEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        private bool _signalREnable;
        public bool SignalREnable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _signalREnable;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                var changed = value != _signalREnable;

                {
                    // Like the window properties, this flag raises a notification but does not
                    // mark the settings as modified.
                    if (!changed) return;
                    _signalREnable = value;

                    RaisePropertyChanged(nameof(SignalREnable));
                }
            }
        }

        private bool _testSucceeded;
        public bool TestSucceeded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _testSucceeded;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                var changed = value != _testSucceeded;
                {
                    if (!changed) return;
                    _testSucceeded = value;
                }
                RaisePropertyChanged(nameof(TestSucceeded));
            }
        }

        /// <summary>
        /// TestFailed and TestSucceeded are both false before the first test and while a test runs;
        /// RunConnectionTest never leaves both true.
        /// </summary>
        private bool _testFailed;
        public bool TestFailed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _testFailed;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                var changed = value != _testFailed;

                {
                    if (!changed) return;
                    _testFailed = value;
                }

                RaisePropertyChanged(nameof(TestFailed));
            }
        }

        private bool _testConnectionInProgress;
        public bool TestConnectionInProgress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _testConnectionInProgress;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                var changed = value != _testConnectionInProgress;

                {
                    if (!changed) return;
                    _testConnectionInProgress = value;
                }

                RaisePropertyChanged(nameof(TestConnectionInProgress));
            }
        }

        /// <summary>
        /// Exposed to the view for binding; the private setter means it is assigned only from
        /// within this class.
        /// </summary>
        private ICommand _testConnectionCommand;
        public ICommand TestConnectionCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _testConnectionCommand;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _testConnectionCommand = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void ExecuteTestConnection(object parameter)
        {
            try
            {
                // RunConnectionTest is async void and is not awaited, so this call returns once
                // the test reaches its first await.
                RunConnectionTest();
            }
            catch (Exception exc)
            {
                // Any exception caught here clears the success flag and shows the exception text
                // in Error.
                TestSucceeded = false;
                Error = exc.Message;
                Logger.Log(LogLevels.Error, exc, LogDestination.Default);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanExecuteTestConnection(object parameter)
        {
            // The command is enabled only when Host is neither null nor empty; Port is not
            // checked.
            return !string.IsNullOrEmpty(Host);
        }

        private ICommand _discoverCommand;
        public ICommand DiscoverCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _discoverCommand;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _discoverCommand = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteDiscover(object parameter)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanExecuteDiscover(object parameter)
        {
            return true;
        }

        #endregion

        #region events

        /// <summary>
        /// Backing delegate for ServiceUriChanged; it is null while nobody is subscribed.
        /// </summary>
        private EventHandler _serviceUriChanged;

        public event EventHandler ServiceUriChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler handler1, handler2, combinedEvents;
                // Lock-free subscribe: take a snapshot, build a new combined delegate, and publish
                // it with CompareExchange only if the field still holds the snapshot.
                handler1 = _serviceUriChanged;
                do
                {
                    handler2 = handler1;
                    combinedEvents = (EventHandler)Delegate.Combine(handler2, value);
                    handler1 = Interlocked.CompareExchange(ref _serviceUriChanged, combinedEvents, handler2);
                } while (handler1 != handler2);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler handler1, handler2, combinedEvents;
                handler1 = _serviceUriChanged;
                do
                {
                    handler2 = handler1;
                    // Removing a handler that was never added leaves the list unchanged, and
                    // removing the last one yields null.
                    combinedEvents = (EventHandler)Delegate.Remove(handler2, value);
                    handler1 = Interlocked.CompareExchange(ref _serviceUriChanged, combinedEvents, handler2);
                } while (handler1 != handler2);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void onServiceUriChanged()
        {
            // Returns early when there are no subscribers, since invoking a null delegate would
            // throw.
            if(_serviceUriChanged == null) return;

            // Subscribers receive this view model as the sender and carry no event data.
            _serviceUriChanged(this, EventArgs.Empty);
        }
        #endregion

        #region constructor/destructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void RunConnectionTest()
        {
            // Resets both outcome flags and the message before starting, so the view shows only
            // the in-progress state while the await is pending.
            TestSucceeded = false;
            TestFailed = false;
            TestConnectionInProgress = true;
            Error = "";
            bool succeeded;
            try
            {
                // Tests the current Host and Port; values edited during the await do not affect
                // this attempt.
                succeeded = await Communication.TestConnection(Host, Port);
            }
            catch (Exception exc)
            {
                // A throwing test is logged and then handled as an ordinary failure, so the
                // failure branch below still runs.
                Logger.Log(LogLevels.Error, exc, LogDestination.Default);
                succeeded = false;
            }
            // Cleared before the outcome flags are set, whichever way the test ended.
            TestConnectionInProgress = false;

            if (!succeeded)
            {
                TestSucceeded = false;
                TestFailed = true;
                // Names the endpoint tried; for example, Host "srv" with Port 5000 gives a message
                // ending in "srv:5000 failed."
                Error = $"Conection to {Host}:{Port} failed.";
                return;
            }
            TestFailed = false;
            TestSucceeded = true;
            // A success clears any earlier message.
            Error = string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeClientId()
        {
            var args = Environment.GetCommandLineArgs();
            // The first element of GetCommandLineArgs is the program itself, so args[1] is the
            // first real argument. For example, "app.exe kiosk1" gives ClientID "kiosk1", while no
            // arguments gives the machine name. The assignment goes through the setter, so a
            // different value marks the settings as changed.
            ClientID = args.Count() > 1 ? args[1] : Environment.MachineName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Only the first call does any work; later calls return at once.
            if (_disposed) return;

            // The managed token source is touched only when disposing is true; the null check
            // skips it if it was never created or has already been released.
            if (disposing && _cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
            }

            // Set even when disposing is false, so a later call with disposing true will not
            // release the token source.
            _disposed = true;

        }
        #endregion
    }
}
