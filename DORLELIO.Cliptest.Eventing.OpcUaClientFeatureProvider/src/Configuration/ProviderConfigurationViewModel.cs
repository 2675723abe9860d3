/*
 * Edits the settings of an OPC UA client provider: Update spreads a saved ProviderConfiguration
 * into host, port, endpoint, user and password, and Save builds a new configuration from endpoint,
 * user and password. Changing host, port, user, password or endpoint clears both test flags and
 * calls NotifySettingsChanged. Changing user, password or endpoint also disposes and rebuilds the
 * static Browser. The GetEndpoints command asks the server for its endpoints on a background task
 * with a timeout, then applies the result on the UI dispatcher, where it fills AvailableEndpoints,
 * selects the first entry and sets TestSucceeded or TestFailed.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration.OpcUaServerBrowser;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DORLELIO.UA.Opc.Client.Extended;
using System.Windows;
using System.Threading.Tasks;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration
{
    public class ProviderConfigurationViewModel : ProviderConfigurationViewModelBase
    {
        #region private members

        private string _host;
        private int _port;
        private string _user;
        private string _password;
        private List<string> _availableEndpoints;
        private string _selectedEndpoint;
        private bool _getEndpointsInProgress;
        private bool _testSucceeded;
        private bool _testFailed;
        private string _testConnectionError;

        #endregion private members

        #region public properties

        public string Host
        {
            get { return _host; }
            set
            {
                // Only a real change clears the test result, because a test against the old host
                // no longer applies. Host does not rebuild Browser, since Browser is built only
                // from endpoint, user and password.
                if (value != _host)
                {
                    _host = value;
                    RaisePropertyChanged(nameof(Host));
                    TestSucceeded = false;
                    TestFailed = false;
                    NotifySettingsChanged();
                }
            }
        }

        public int Port
        {
            get { return _port; }
            set
            {
                if (value != _port)
                {
                    _port = value;
                    RaisePropertyChanged(nameof(Port));
                    TestSucceeded = false;
                    TestFailed = false;
                    NotifySettingsChanged();
                }
            }
        }

        public string User
        {
            get { return _user; }
            set
            {
                // A null value is ignored, so a configuration with a null User keeps the previous
                // one. Browser is rebuilt before _user is assigned, so the new value is passed in
                // directly rather than read back through User.
                if (value != null && value != _user)
                {
                    Browser?.Dispose();
                    Browser = new BrowseNodesViewModel(SelectedEndpoint, value, Password);
                    _user = value;
                    RaisePropertyChanged(nameof(User));
                    TestSucceeded = false;
                    TestFailed = false;
                    NotifySettingsChanged();
                }
            }
        }
        
        public string Password
        {
            get { return _password; }
            set
            {
                // Follows the same steps as User: null is ignored, and the new value goes straight
                // into the rebuilt Browser because _password still holds the old one.
                if (value != null && value != _password)
                {
                    Browser?.Dispose();
                    Browser = new BrowseNodesViewModel(SelectedEndpoint, User, value);
                    _password = value;
                    RaisePropertyChanged(nameof(Password));
                    TestSucceeded = false;
                    TestFailed = false;
                    NotifySettingsChanged();
                }
            }
        }

        public List<string> AvailableEndpoints
        {
            get { return _availableEndpoints; }
            set
            {
                // This is a reference comparison, so a new list holding the same items still
                // raises a change notification.
                if (value != _availableEndpoints)
                {
                    _availableEndpoints = value;
                    RaisePropertyChanged(nameof(AvailableEndpoints));
                }
            }
        }
        
        /// <summary>
        /// Because this is static, every instance shares it. A user, password or endpoint change on
        /// any instance disposes the Browser that another instance built.
        /// </summary>
        public static BrowseNodesViewModel Browser { get; private set; }

        public string SelectedEndpoint
        {
            get { return _selectedEndpoint; }
            set
            {
                // Null is ignored, so this setter cannot clear the selection.
                if (value != null && value != _selectedEndpoint)
                {
                    Browser?.Dispose();
                    Browser = new BrowseNodesViewModel(value, User, Password);
                    _selectedEndpoint = value;
                    TestSucceeded = false;
                    TestFailed = false;
                    RaisePropertyChanged(nameof(SelectedEndpoint));
                    NotifySettingsChanged();
                }
            }
        }

        public bool GetEndpointsInProgress 
        {
            get
            {
                return _getEndpointsInProgress;
            }
            set
            {
                if (value != _getEndpointsInProgress)
                {
                    _getEndpointsInProgress = value;
                    RaisePropertyChanged(nameof(GetEndpointsInProgress));
                }
            }
        }
          
        public bool TestSucceeded
        {
            get
            {
                return _testSucceeded;
            }
            set
            {
                if (value != _testSucceeded)
                {
                    _testSucceeded = value;
                    RaisePropertyChanged(nameof(TestSucceeded));
                }
            }
        }

        public bool TestFailed
        {
            get
            {
                return _testFailed;
            }
            set
            {
                if (value != _testFailed)
                {
                    _testFailed = value;
                    RaisePropertyChanged(nameof(TestFailed));
                }
            }
        }

        public string TestConnectionError
        {
            get
            {
                return _testConnectionError;
            }
            set
            {
                if (value != _testConnectionError)
                {
                    _testConnectionError = value;
                    RaisePropertyChanged(nameof(TestConnectionError));
                }
            }
        }
        
        #endregion public properties

        #region command methods

        /// <summary>
        /// Only the settings constructor assigns this; the parameterless constructor leaves it
        /// null.
        /// </summary>
        public ICommand GetEndpointsCommand { get; private set; }
        private void GetEndpointsCommand_ExecuteHandler(object parameter)
        {
            try
            {
                // The timeout is five seconds. Discovery errors are caught inside GetEndpoints, so
                // this catch sees only failures that occur while the task is being started.
                GetEndpoints(TimeSpan.FromSeconds(5));
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        private bool GetEndpointsCommand_CanExecuteHandler(object parameter)
        {
            // This keeps a second discovery from being started while one is still running.
            return !GetEndpointsInProgress;
        }

        #endregion

        public ProviderConfigurationViewModel() : base()
        {
            // Update calls Any() on this list, so it must exist before Update runs.
            AvailableEndpoints = new List<string>();
        }

        public ProviderConfigurationViewModel(SettingsBase settings) : this()
        {
            TestSucceeded = false;
            TestFailed = false;
            GetEndpointsInProgress = false;
            TestConnectionError = string.Empty;
            GetEndpointsCommand = new RelayCommand(GetEndpointsCommand_ExecuteHandler, GetEndpointsCommand_CanExecuteHandler);
            // Update comes last, so the command and flags exist before the setter chain it
            // triggers.
            Update(settings);
        }
        
        /// <summary>
        /// Host and Port are not stored; Update derives them again from the endpoint.
        /// </summary>
        public override SettingsBase Save()
        {
            return new ProviderConfiguration()
            {
                Endpoint = SelectedEndpoint,
                User = User,
                Passwd = Password
            };
        }

        public override void Update(SettingsBase settings)
        {
            // Anything other than a ProviderConfiguration, null included, is logged and leaves the
            // fields unchanged.
            if (settings is ProviderConfiguration config)
            {
                // If discovery has not run yet, the list is seeded with the saved endpoint alone,
                // so the selection has a matching entry.
                if (!AvailableEndpoints.Any())
                {
                    AvailableEndpoints = new List<string>() { config.Endpoint };
                }
                SelectedEndpoint = config.Endpoint;
                if (!Uri.TryCreate(config.Endpoint, UriKind.RelativeOrAbsolute, out Uri uri))
                {
                    return;
                }
                Host = uri.Host;
                Port = uri.Port;
                User = config.User;
                Password = config.Passwd;
            }
            else
            {
                Logger.Log(LogLevels.Error, $"Could not update {nameof(ProviderConfigurationViewModel)}. configuration is null", LogDestination.FileAndGui);
            }
        }

        /// <summary>
        /// Starts asynchronous task to read available endpoints from server
        /// </summary>
        private void GetEndpoints(TimeSpan timeout)
        {
            // The outer task runs off the UI thread, so the three flag setters below raise
            // PropertyChanged from a worker thread.
            Task.Factory.StartNew(() =>
            {
                GetEndpointsInProgress = true;
                TestSucceeded = false;
                TestFailed = false;
                var endpoints = new List<string>();
                // The inner task does the blocking discovery. Wait returns false once the timeout
                // passes, and that is treated as a failure; the inner task is not cancelled.
                var completedInTime = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // If discovery throws, endpoints stays as the empty list, which the check
                        // below also treats as a failure.
                        endpoints = new OpcClient().DiscoverEndpoints(Host, Port).ToList();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LogLevels.Error, ex);
                    }
                }).Wait(timeout);
                // Invoke blocks the worker until the results have been applied on the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // A timeout and an empty endpoint list both end as a failed test, with the
                        // list cleared.
                        if (!completedInTime || !endpoints.Any())
                        {
                            AvailableEndpoints = new List<string>();
                            GetEndpointsInProgress = false;
                            TestSucceeded = false;
                            TestFailed = true;

                            return;
                        }

                        AvailableEndpoints = endpoints;
                        // Setting SelectedEndpoint goes through its setter, which rebuilds Browser
                        // and clears both flags. That is why TestSucceeded is set only after it.
                        SelectedEndpoint = AvailableEndpoints.FirstOrDefault();
                        GetEndpointsInProgress = false;
                        TestSucceeded = true;
                        TestFailed = false;
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the setters, such as one raised while building
                        // Browser, ends in the same failed state as a timeout.
                        Logger.Log(LogLevels.Error, ex);
                        AvailableEndpoints = new List<string>();
                        GetEndpointsInProgress = false;
                        TestSucceeded = false;
                        TestFailed = true;
                    }
                });



            });
        }


    }
}
