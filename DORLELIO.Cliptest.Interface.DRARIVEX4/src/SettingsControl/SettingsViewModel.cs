/*
 * Backs a settings screen for a connection to a DORLELIO OPC UA server plus two nested
 * configuration view models, and raises change notifications for data binding. Update loads a
 * Settings object: it rebuilds the nested view models and splits the stored connection string into
 * Host, Port, Username and Password. Editing any of those four clears the last test result and
 * raises SettingsChanged. TestConnectionCommand tries one connection with a five-second limit and
 * reports the outcome through TestConnectionInProgress, TestSucceeded, TestFailed and Error. Save
 * writes the nested settings and a rebuilt connection string back into the Settings instance last
 * passed to Update, or into the defaults, and returns it.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Controls.CriticalEventFileConfiguration;
using DORLELIO.Cliptest.Base.GUI.Controls.UnconfiguredClipsConfiguration;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using DORLELIO.UA.Facility.Client;

namespace DORLELIO.Cliptest.Interface.DRARIVEX4.SettingsControl
{
    public class SettingsViewModel : INotifyPropertyChanged
    {
        #region [Public properties]

        /// <summary>
        /// property for the server name
        /// </summary>
        private string _host;
        public string Host
        {
            get
            {
                return _host;
            }
            set
            {
                // Host, Port, Username and Password share this pattern. Nothing is raised when the
                // new value equals the old one, so assigning the same value repeatedly neither
                // resets the test result nor fires SettingsChanged.
                if (value != _host)
                {
                    _host = value;
                    NotifyPropertyChanged("Host");

                    // A previous test result no longer describes the edited value, so both flags
                    // are cleared before SettingsChanged tells subscribers the settings differ.
                    TestSucceeded = false;
                    TestFailed = false;
                    NotifySettingsChanged();
                }
            }
        }

        /// <summary>
        /// property for the port number
        /// </summary>
        private int _port;
        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                if (value != _port)
                {
                    _port = value;
                    NotifyPropertyChanged("Port");

                    TestSucceeded = false;
                    TestFailed = false;
                    NotifySettingsChanged();
                }
            }
        }

        /// <summary>
        /// property for the user name
        /// </summary>
        private string _username;
        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                if (value != _username)
                {
                    _username = value;
                    NotifyPropertyChanged("Username");

                    TestSucceeded = false;
                    TestFailed = false;
                    NotifySettingsChanged();
                }
            }
        }

        /// <summary>
        /// property describing whether the username is valid
        /// </summary>
        private bool _usernameIsValid;
        public bool UsernameIsValid
        {
            get
            {
                return _usernameIsValid;
            }
            set
            {
                // Unlike the connection fields, this flag does not reset the test result or raise
                // SettingsChanged.
                if(value != _usernameIsValid)
                {
                    _usernameIsValid = value;
                    NotifyPropertyChanged("UsernameIsValid");
                }
            }
        }

        /// <summary>
        /// property describing whether a database connection test is currently ongoing
        /// </summary>
        private bool _testConnectionInProgress;
        public bool TestConnectionInProgress
        {
            get
            {
                return _testConnectionInProgress;
            }
            set
            {
                if (value != _testConnectionInProgress)
                {
                    _testConnectionInProgress = value;
                    NotifyPropertyChanged("TestConnectionInProgress");
                }
            }
        }

        /// <summary>
        /// property for the password
        /// </summary>
        private string _password;
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (value != _password)
                {
                    _password = value;
                    NotifyPropertyChanged("Password");

                    TestSucceeded = false;
                    TestFailed = false;
                    NotifySettingsChanged();
                }
            }
        }

        /// <summary>
        /// critical event file configuration
        /// </summary>
        private CriticalEventFileConfigurationViewModel _criticalEventFileConfiguration;
        public CriticalEventFileConfigurationViewModel CriticalEventFileConfiguration
        {
            get
            {
                return _criticalEventFileConfiguration;
            }
            set
            {
                if (value != _criticalEventFileConfiguration)
                {
                    _criticalEventFileConfiguration = value;
                    NotifyPropertyChanged("CriticalEventFileConfiguration");
                }
            }
        }

        /// <summary>
        /// unconfigured clips configuration
        /// </summary>
        private UnconfiguredClipsConfigurationViewModel _unconfiguredClipsConfiguration;
        public UnconfiguredClipsConfigurationViewModel UnconfiguredClipsConfiguration
        {
            get
            {
                return _unconfiguredClipsConfiguration;
            }
            set
            {
                if (value != _unconfiguredClipsConfiguration)
                {
                    _unconfiguredClipsConfiguration = value;
                    NotifyPropertyChanged("UnconfiguredClipsConfiguration");
                }
            }
        }

        #endregion [Public properties]

        #region [Events]

        #region [NotifyPropertyChanged]

        /// <summary>
        /// occurs when a property changes value
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// notifies views and other subscribers of the event of a changed property
        /// </summary>
        /// <param name="propertyName">the name of the property that has changed</param>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null-conditional invoke makes raising the event a no-op while nothing is
            // subscribed. Every caller passes an explicit name, so the CallerMemberName default is
            // never used.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion [NotifyPropertyChanged]

        #region [NotifySettingsChanged]

        /// <summary>
        /// occurs whenever the settings has been changed
        /// </summary>
        public event EventHandler SettingsChanged;

        /// <summary>
        /// notifies subscribers of the event that the settings have changed
        /// </summary>
        private void NotifySettingsChanged()
        {
            // Raised once per changed connection field. A single Update can therefore fire it up
            // to four times.
            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion [NotifySettingsChanged]

        #endregion [Events]

        #region [Constructors]

        /// <summary>
        /// testing purposes
        /// </summary>
        public SettingsViewModel() : this(null)
        {

        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="settings">configuration used to instantiate the viewmodel</param>
        public SettingsViewModel(Settings settings)
        {
            //thenull case will be handled by our Update method.
            _settings = settings ?? Settings.GetDefaults();

            // The backing fields already hold false, so these assignments raise no notifications.
            // Error does raise one, because null differs from the empty string.
            TestSucceeded = false;
            TestFailed = false;

            TestConnectionInProgress = false;
            Error = string.Empty;
            // The can-execute handler always returns true, so the command stays enabled even while
            // a test is running.
            TestConnectionCommand = new RelayCommand(TestConnectionCommand_ExecuteHandler, TestConnectionCommand_CanExecuteHandler);

            // The original argument is passed on, not _settings. When it is null, Update
            // substitutes the defaults again and, with no connection string, falls back to the
            // default host and port.
            Update(settings);
        }

        #endregion [Constructors]


        #region [Public properties]

        /// <summary>
        /// property indicating whether a database connection test has succeeded
        /// </summary>
        private bool _testSucceeded;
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
                    NotifyPropertyChanged("TestSucceeded");
                }
            }
        }

        /// <summary>
        /// property indicating whether a database connection test has failed
        /// </summary>
        private bool _testFailed;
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
                    NotifyPropertyChanged("TestFailed");
                }
            }
        }

        /// <summary>
        /// full settings
        /// </summary>
        private Settings _settings;

        /// <summary>
        /// property describing a database connection test error
        /// </summary>
        private string _error;
        public string Error
        {
            get { return _error; }
            set
            {
                if(value != _error)
                {
                    _error = value;
                    NotifyPropertyChanged("Error");
                }
            }
        }

        /// <summary>
        /// the view of the viewmodel
        /// </summary>
        public UserControl View { get; set; }

        #endregion [Public properties]


        #region [TestConnectionCommand]

        /// <summary>
        /// command for testing the connection
        /// </summary>
        public ICommand TestConnectionCommand { get; private set; }

        /// <summary>
        /// The async void handler catches everything itself, so a failure in the test is logged
        /// only to file and never reaches the dispatcher. The limit of 5 becomes a 5000 ms wait
        /// below.
        /// </summary>
        private async void TestConnectionCommand_ExecuteHandler(object parameter)
        {
            try
            {
                await TestDatabaseConnectionAsync(5);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.FileOnly);
            }
        }

        private bool TestConnectionCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        #endregion [TestConnectionCommand]

        /// <summary>
        /// updates the commands and applys the settings to the properties of the viewmodel
        /// </summary>
        /// <param name="settings">settings to use to update the command</param>
        public async void Update(Settings settings)
        {
            try
            {
                // _settings keeps a reference to the caller's object rather than a copy, so a
                // later Save modifies that same instance.
                _settings = settings ?? Settings.GetDefaults();

                //update viewmodels
                CriticalEventFileConfiguration = new CriticalEventFileConfigurationViewModel(_settings.CriticalEventsFileSettings);
                UnconfiguredClipsConfiguration = new UnconfiguredClipsConfigurationViewModel(_settings.UnconfiguredClipsSettings);

                //update database settings
                var connectionString = settings?.ConnectionString;

                if (string.IsNullOrEmpty(connectionString) || !(connectionString.ToLower().Contains("opc")))
                {
                    Host = Environment.MachineName;
                    Port = 50101;
                    Username = string.Empty;
                    Password = string.Empty;
                }
                else
                {

                    var pieces = connectionString.Split(new[] { ';' }, 3);

                    // Expects exactly URI;user;password, the format BuildConnectionString writes.
                    // Any ';' after the second separator stays part of the password.
                    if (pieces.Length == 3)
                    {
                        // An invalid or relative URI makes the Uri constructor throw. The catch
                        // below then logs it, and the fields assigned before the throw keep their
                        // earlier values. For a URI with no explicit port in a scheme without a
                        // known default, Uri.Port is -1.
                        var uri = new Uri(pieces[0]);
                        Host = uri.Host;
                        Port = uri.Port;
                        Username = pieces[1];
                        Password = pieces[2];
                    }
                    else
                    {
                        Host = Environment.MachineName;
                        Port = 50101;
                        Username = string.Empty;
                        Password = string.Empty;
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.FileOnly);
            }
        }

        /// <summary>
        /// builds a connection string based on the properties
        /// </summary>
        /// <returns>connection string</returns>
        private string BuildConnectionString()
        {
            return $"opc.tcp://{Host}:{Port}/DORLELIO/UA/Opc/Server;{Username};{Password}";
        }

        private async Task<string> TestDatabaseConnectionAsync(int timeout)
        {
            // The outer task runs on the thread pool, so the blocking Wait below does not hold the
            // calling thread. Its returned string is discarded, and the method reports the Error
            // property instead.
            await Task.Factory.StartNew<string>(
                () =>
                {
                    try
                    {
                        // These assignments, and all the ones below, run on pool threads.
                        // PropertyChanged is therefore raised off the UI thread.
                        TestConnectionInProgress = true;
                        TestSucceeded = false;
                        TestFailed = false;

                        // With the limit of 5, Error reads "Please Wait (up to 5 seconds)..".
                        Error = $"Please Wait (up to {timeout} seconds)..";
                        // The inner task performs the actual connect. Wait returns true only if it
                        // finishes within timeout * 1000 milliseconds, and the inner task is not
                        // stopped when the wait expires.
                        if (Task.Factory.StartNew<string>(() =>
                        {
                            try
                            {
                                // this is a "Try Once" approach with a timeout
                                FacilityClient client = Drarivex4WorkplaceHandler.CreateOpcClient(BuildConnectionString());
                                
                                // Connect blocks this inner task until it returns. An ErrorCode of
                                // 0 is treated as success, and any other value as failure with
                                // ErrorText shown.
                                var result = client.Connect();

                                // After a timeout the outer task has already cleared this flag. A
                                // late Connect result therefore leaves the "timed out" state in
                                // place instead of overwriting it.
                                if (TestConnectionInProgress)
                                {
                                    TestConnectionInProgress = false;

                                    if (result.ErrorCode == 0)
                                    {
                                        TestFailed = false;
                                        TestSucceeded = true;
                                        Error = string.Empty;
                                    }
                                    else
                                    {
                                        TestFailed = true;
                                        TestSucceeded = false;
                                        Error = $"Connection failed{Environment.NewLine}{result.ErrorText}";
                                    }
                                }
                                // Disconnect runs whatever the result, but it is skipped when
                                // Connect throws.
                                client.Disconnect();

                                return Error;
                            }
                            catch (Exception ex)
                            {
                                TestConnectionInProgress = false;
                                TestSucceeded = false;
                                TestFailed = true;

                                Error = "Connection failed";
                                // Only "Connection failed" is stored in Error. The exception
                                // message appears only in the returned string, which no caller
                                // reads.
                                return Error + Environment.NewLine + ex.Message;
                            }
                        }).Wait(timeout * 1000))
                        {
                            // The inner task finished in time, so Error already holds its outcome.
                            return Error;
                        }
                        else
                        {
                            // The inner task did not finish within the limit and may still be
                            // running.
                            TestConnectionInProgress = false;
                            TestFailed = true;
                            TestSucceeded = false;

                            Error = "Connection test timed out";
                            return Error;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches failures raised by the outer task itself, including any from the
                        // inner task's setup or Wait.
                        TestConnectionInProgress = false;
                        TestSucceeded = false;
                        TestFailed = true;

                        Error = "Connection failed";
                        return Error + Environment.NewLine + ex.Message;
                    }
                }
            );

            // The final value of Error becomes the method's result once the outer task completes.
            return Error;
        }

        /// <summary>
        /// Save expects both nested view models to exist. Update creates them unless it fails
        /// before assigning them. The returned object is the same instance held in _settings, not a
        /// new one.
        /// </summary>
        public Settings Save()
        {
            _settings.CriticalEventsFileSettings = CriticalEventFileConfiguration.Save();
            _settings.UnconfiguredClipsSettings = UnconfiguredClipsConfiguration.Save();
            // The connection string is rebuilt from the current properties whether or not a test
            // has succeeded.
            _settings.ConnectionString = BuildConnectionString();

            return _settings;
        }
    }
}
