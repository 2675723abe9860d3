namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;
    using DataAccess;
    using GUI.Events;
    using DORLELIO.Cliptest.Base;
    using DORLELIO.Cliptest.Base.DataTypes;
    using DORLELIO.Cliptest.Base.DataTypes.Configs;
    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.GUI;
    using DORLELIO.Cliptest.Base.GUI.Helpers;
    using DORLELIO.Cliptest.Base.GUI.ViewModels;
    using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
    using DORLELIO.Cliptest.Base.Misc;
    using Telerik.Windows.Controls;
    using ViewModels;
    using ViewModels.Operators;
    using ViewModelBase = DORLELIO.Cliptest.Base.GUI.ViewModels.ViewModelBase;

    /// <summary>
    /// View Model for the <see cref="MainWindow"/>
    /// </summary>
    public partial class MainViewModel : PageViewModelBase
    {
        /// <summary>
        /// Token source to cancel the freeze management task.
        /// </summary>
        private CancellationTokenSource freezeMgrTokenSrc;

        /// <summary>
        /// The task factory to start the freeze management task.
        /// </summary>
        private TaskFactory freezeMgrTaskFactory;

        /// <summary>
        /// The point in time of the last received message from the server.
        /// </summary>
        private DateTime lastServerMsgTime;

        /// <summary>
        /// Buffers received client-side messages for display.
        /// </summary>
        private BELTEZAConcurrentList<UserInteractionMessage> serverMessageBuffer = new BELTEZAConcurrentList<UserInteractionMessage>();

        /// <summary>
        /// Contents of the Message bar at the bottom of the screen.
        /// </summary>
        private string statusMessageContent = null;

        /// <summary>
        /// The timer used to receive messages from the server.
        /// </summary>
        private System.Timers.Timer timerMessagesFromServer;

        /// <summary>
        /// Token source to cancel the watchdog task.
        /// </summary>
        private CancellationTokenSource watchdogTokenSrc;

        /// <summary>
        /// The alert manager for notifications.
        /// </summary>
        private RadDesktopAlertManager alertManager;

        /// <summary>
        /// The window manager for operator windows.
        /// </summary>
        private OperatorWindowManager opWindowManager;

        /// <summary>
        /// ViewModel for the license input.
        /// </summary>
        private LicenseViewModel licenseViewModel = null;

        /// <summary>
        /// The selected view model.
        /// </summary>
        private ViewModelBase selectedView;

        /// <summary>
        /// Currently selected client settings.
        /// </summary>
        private SettingsViewModel clientSettings;

        private OverviewViewModel overview;

        private DebugModeViewModel debugMode;

        /// <summary>
        /// The test state of the operator.
        /// </summary>
        private OperatorStateViewModel state = new OperatorStateViewModel(true);

        /// <summary>
        /// The instance of the current test.
        /// </summary>
        private CliptestViewModel currentTest;

        /// <summary>
        /// ViewModel for the logged in user.
        /// </summary>
        private OperatorSettingViewModel loggedInUser = null;

        /// <summary>
        /// Reflects the result of trying to login.
        /// </summary>
        private bool userIsLoggedIn;

        /// <summary>
        /// Indicates if the license has been provided.
        /// </summary>
        private bool isSubscribed;

        /// <summary>
        /// Time since last message from the server.
        /// </summary>
        private TimeSpan freezeTime;

        /// <summary>
        /// Indicates if an abort request for the current operation has already been sent.
        /// </summary>
        private bool abortRequestSent = false;

        /// <summary>
        /// Indicates a license problem.
        /// </summary>
        private LicenseMessage licenseInfo;

        /// <summary>
        /// Indicates that the license information is being requested (for the first time).
        /// </summary>
        private bool licenseInformationRequested;

        /// <summary>
        /// The current connection state.
        /// </summary>
        private ConnectionState connectionState;

        /// <summary>
        /// Event handler for authentication events.
        /// </summary>
        /// <param name="b">Handle.</param>
        /// <param name="c">Event args.</param>
        private void HandleAuthentication(object b, EventArgs c)
        {
            // Operator windows are set to inactive only while no server message is buffered; as
            // long as any message is still waiting to be shown, abort commands are set up instead
            // and the window states stay as they are.
            if (!this.serverMessageBuffer.Any())
            {
                // Iterates the manager's window collection on the calling thread, which can be a
                // non-UI thread, while each state change itself is marshalled to the dispatcher.
                foreach (var window in this.opWindowManager.OperatorWindows)
                {
                    // Invoke blocks until the UI thread has run the update, so the windows switch
                    // one after another in collection order. When there is no current application
                    // or dispatcher, such as during shutdown, the null-conditional calls skip the
                    // update without throwing.
                    Application.Current?.Dispatcher?.Invoke(new Action(() =>
                    {
                        // All windows receive the same shared Inactive instance rather than
                        // separate copies.
                        window.CurrentTest.State = OperatorStateViewModel.Inactive;
                    }));
                }
            }
            else
            {
                // Runs only when the buffer holds at least one message, so an empty buffer never
                // sets up abort commands from here.
                this.SetCommands();
            }
        }

        /// <summary>
        /// The selected view model.
        /// </summary>
        public ViewModelBase SelectedView
        {
            get
            {
                return this.selectedView;
            }

            set
            {
                // Assignment compares by reference, so setting the same view model again raises no
                // change notification and leaves bound views untouched.
                if (value != this.selectedView)
                {
                    this.selectedView = value;
                    this.RaisePropertyChanged(nameof(this.SelectedView));
                }
            }
        }

        /// <summary>
        /// Contains the opened client's settings.
        /// </summary>
        public SettingsViewModel ClientSettings
        {
            get
            {
                return this.clientSettings;
            }

            set
            {
                // Replacing the settings with the same instance raises no notification; only a
                // different instance reaches bindings.
                if (value != this.clientSettings)
                {
                    this.clientSettings = value;
                    this.RaisePropertyChanged(nameof(this.ClientSettings));
                }
            }
        }

        /// <summary>
        /// Bindable overview view model. Change notification is raised only when a different
        /// instance is assigned.
        /// </summary>
        public OverviewViewModel Overview
        {
            get
            {
                return this.overview;
            }

            set
            {
                // Reference comparison: assigning the current instance again is a no-op.
                if (value != this.overview)
                {
                    this.overview = value;

                    this.RaisePropertyChanged(nameof(this.Overview));
                }
            }
        }

        /// <summary>
        /// Bindable debug mode view model. Change notification is raised only when a different
        /// instance is assigned.
        /// </summary>
        public DebugModeViewModel DebugMode
        {
            get
            {
                return this.debugMode;
            }

            set
            {
                // Reference comparison: assigning the current instance again is a no-op.
                if (value != this.debugMode)
                {
                    this.debugMode = value;
                    this.RaisePropertyChanged(nameof(this.DebugMode));
                }
            }
        }

        /// <summary>
        /// Gets or sets the operator state to the main window
        /// </summary>
        private OperatorStateViewModel State
        {
            get
            {
                return this.state;
            }

            set
            {
                // Private, so only this class replaces the state, but the change is still
                // announced under the property name for any listener.
                if (value != this.state)
                {
                    this.state = value;
                    this.RaisePropertyChanged(nameof(this.State));
                }
            }
        }

        /// <summary>
        /// Gets or sets current test
        /// </summary>
        private CliptestViewModel CurrentTest
        {
            get
            {
                return this.currentTest;
            }

            set
            {
                // Notification is raised only on a different test instance; changes inside the
                // same test do not pass through here.
                if (value != this.currentTest)
                {
                    this.currentTest = value;
                    this.RaisePropertyChanged(nameof(this.CurrentTest));
                }
            }
        }

        /// <summary>
        /// Contains the logged in user.
        /// </summary>
        public OperatorSettingViewModel LoggedInUser
        {
            get
            {
                return this.loggedInUser;
            }
            set
            {
                // Null is a valid value and is notified like any other change, for example when
                // the user logs out.
                if (value != this.loggedInUser)
                {
                    this.loggedInUser = value;
                    this.RaisePropertyChanged(nameof(this.LoggedInUser));
                }
            }
        }

        /// <summary>
        /// Gets or sets UserIsLoggedIn to trigger redraw of main window.
        /// </summary>
        public bool UserIsLoggedIn
        {
            get
            {
                return this.userIsLoggedIn;
            }

            set
            {
                // Notification only fires on an actual true/false transition, so repeated login
                // results with the same outcome do not trigger a redraw.
                if (value != this.userIsLoggedIn)
                {
                    this.userIsLoggedIn = value;
                    this.RaisePropertyChanged(nameof(this.UserIsLoggedIn));
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the license has been provided.
        /// </summary>
        public bool IsSubscribed
        {
            get
            {
                return this.isSubscribed;
            }

            set
            {
                // Notification only fires when the licence state actually flips.
                if (value != this.isSubscribed)
                {
                    this.isSubscribed = value;
                    this.RaisePropertyChanged(nameof(this.IsSubscribed));
                }
            }
        }

        /// <summary>
        /// Gets the error background for the ui
        /// </summary>
        public static System.Windows.Media.Brush ExceptionBackground
        {
            get
            {
                // Read on every access from the theme manager, so the brush follows whatever the
                // theme currently provides. No change notification is raised for it.
                return ThemeManager.RedBrush;
            }
        }

        /// <summary>
        /// Property for AbortRequestSent
        /// </summary>
        private bool AbortRequestSent
        {
            get
            {
                return this.abortRequestSent;
            }

            set
            {
                // The flag is raised only on a transition, so setting it to true twice announces
                // the change once.
                if (this.abortRequestSent != value)
                {
                    this.abortRequestSent = value;
                    this.RaisePropertyChanged(nameof(this.AbortRequestSent));
                }
            }
        }

        /// <summary>
        /// Property for getting application name
        /// </summary>
        public static string ApplicationName
        {
            get
            {
                // Comes from the assembly's resource file and can be localised there; static, so
                // it is bound without an instance.
                return DORLELIO.Cliptest.ViewClient.GUI.Properties.Resources.ApplicationName;
            }
        }

        /// <summary>
        /// Property for getting version number
        /// </summary>
        public static string Version
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
    }
}
