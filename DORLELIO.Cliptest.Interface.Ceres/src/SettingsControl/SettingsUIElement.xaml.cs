/*
 * Backs a settings UI with a bindable view model for a server's host, port, credentials, idle
 * timeout, program-number flag and two nested configuration view models. Update copies a Settings
 * object, or the defaults when it is null, into the properties and builds the nested view models.
 * Save writes the edited values back into the held Settings and returns it. Editing the host,
 * port, user name or password clears the last connection-test result and raises SettingsChanged
 * besides PropertyChanged. TestConnectionCommand runs a connection test on background tasks with a
 * five-second limit, reporting progress and outcome through TestConnectionInProgress,
 * TestSucceeded, TestFailed, Error and InfoText.
 */
using DORLELIO.Cliptest.Base.GUI.Controls.CriticalEventFileConfiguration;
using DORLELIO.Cliptest.Base.GUI.Controls.UnconfiguredClipsConfiguration;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interface.Ceres.SettingsControl.Dialog;
using System;
using System.ComponentModel;
using System.Dynamic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Interface.Ceres.SettingsControl
{
    public class SettingsViewModel : INotifyPropertyChanged
    {
        #region members

        /// <summary>
        /// Each public property compares the new value with its backing field before assigning, so
        /// setting an unchanged value raises no events.
        /// </summary>
        private string _host;
        private int _port;
        private int _grpcIdleTimeoutSeconds;
        private bool _useProgramNumber;
        private string _username;
        private bool _usernameIsValid;
        private bool _testConnectionInProgress;
        private string _password;
        private CriticalEventFileConfigurationViewModel _criticalEventFileConfiguration;
        private UnconfiguredClipsConfigurationViewModel _unconfiguredClipsConfiguration;
        private bool _testSucceeded;
        private bool _testFailed;
        /// <summary>
        /// Save writes into this object; it is set from the argument, or from
        /// Settings.GetDefaults() when the argument is null.
        /// </summary>
        private Settings _settings;
        private string _error;
        private string _infoText;


        #endregion

        #region public properties

        public string Host
        {
            get => _host;
            set
            {
                if (value == _host)
                    return;
                _host = value;
                NotifyPropertyChanged();
                // A changed host invalidates any earlier test result, so both flags go back to
                // false; Port, Username and Password do the same reset.
                TestSucceeded = false;
                TestFailed = false;
                // SettingsChanged is raised only by Host, Port, Username and Password; every other
                // property raises PropertyChanged alone.
                NotifySettingsChanged();
            }
        }

        public int Port
        {
            get => _port;
            set
            {
                if (value == _port)
                    return;
                _port = value;
                NotifyPropertyChanged();
                TestSucceeded = false;
                TestFailed = false;
                NotifySettingsChanged();
            }
        }

        /// <summary>
        /// TestConnectionAsync does not read this value; it passes its own fixed value to
        /// CreateRpcClient.
        /// </summary>
        public int GrpcIdleTimeoutSeconds
        {
            get => _grpcIdleTimeoutSeconds;
            set
            {
                if (value == _grpcIdleTimeoutSeconds)
                    return;
                _grpcIdleTimeoutSeconds = value;
                NotifyPropertyChanged();
            }
        }

        public bool UseProgramNumber
        {
            get => _useProgramNumber;
            set
            {
                if (value == _useProgramNumber)
                    return;
                _useProgramNumber = value;
                NotifyPropertyChanged();
            }
        }

        public string Username
        {
            get { return _username; }
            set
            {
                if (value == _username)
                    return;
                _username = value;
                NotifyPropertyChanged();
                TestSucceeded = false;
                TestFailed = false;
                NotifySettingsChanged();
            }
        }

        /// <summary>
        /// Nothing in this class sets this; it only raises PropertyChanged when it is changed from
        /// outside.
        /// </summary>
        public bool UsernameIsValid
        {
            get { return _usernameIsValid; }
            set
            {
                if (value == _usernameIsValid)
                    return;

                _usernameIsValid = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// This stays true from the start of a test until the inner task finishes, throws, or the
        /// timeout fires. The inner task checks it before reporting a reply, so a reply that
        /// arrives after the timeout is ignored.
        /// </summary>
        public bool TestConnectionInProgress
        {
            get { return _testConnectionInProgress; }
            set
            {
                if (value != _testConnectionInProgress)
                {
                    _testConnectionInProgress = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                if (value == _password)
                    return;
                _password = value;
                NotifyPropertyChanged();
                TestSucceeded = false;
                TestFailed = false;
                NotifySettingsChanged();
            }
        }

        /// <summary>
        /// Update rebuilds this from the settings' critical-events section, and Save reads it back
        /// through its own Save method.
        /// </summary>
        public CriticalEventFileConfigurationViewModel CriticalEventFileConfiguration
        {
            get { return _criticalEventFileConfiguration; }
            set
            {
                if (value == _criticalEventFileConfiguration)
                    return;
                _criticalEventFileConfiguration = value;
                NotifyPropertyChanged();


            }
        }

        public UnconfiguredClipsConfigurationViewModel UnconfiguredClipsConfiguration
        {
            get { return _unconfiguredClipsConfiguration; }
            set
            {
                if (value == _unconfiguredClipsConfiguration)
                    return;
                _unconfiguredClipsConfiguration = value;
                NotifyPropertyChanged();


            }
        }

        #endregion

        #region property changed event handling

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling property's name, so setters call
        /// this with no argument.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region settings changed event handling

        /// <summary>
        /// This is raised after the host, port, user name or password setter stores a new value,
        /// including when Update assigns them.
        /// </summary>
        public event EventHandler SettingsChanged;

        private void NotifySettingsChanged()
        {
            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
        /// <summary>
        /// When TestSucceeded and TestFailed are both false, no test result applies; each finished
        /// test path sets exactly one of them to true.
        /// </summary>
        public bool TestSucceeded
        {
            get { return _testSucceeded; }
            set
            {
                if (value == _testSucceeded)
                    return;
                _testSucceeded = value;
                NotifyPropertyChanged();
            }
        }

        public bool TestFailed
        {
            get { return _testFailed; }
            set
            {
                if (value == _testFailed)
                    return;
                _testFailed = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Error holds the test status line: a wait message while testing, empty on success, or a
        /// failure or timeout text.
        /// </summary>
        public string Error
        {
            get { return _error; }
            set
            {
                if (value == _error)
                    return;
                _error = value;
                NotifyPropertyChanged();
            }
        }

        public string InfoText
        {
            get { return _infoText; }
            set
            {
                if (value == _infoText)
                    return;
                _infoText = value;
                NotifyPropertyChanged();
            }
        }

        #region view handling

        /// <summary>
        /// Nothing in this class assigns this.
        /// </summary>
        public UserControl View { get; set; }

        #endregion


        #region ICommand members		
        #region public properties	

        /// <summary>
        /// The constructor sets this once, to a RelayCommand over the two handlers below.
        /// </summary>
        public ICommand TestConnectionCommand { get; private set; }

        #endregion

        #region Execute and CanExecute methods								
        /// <summary returns= "void">
        /// <para>Method that handles calls when TestConnection command is Executed</para>
        /// </summary>
        private async void TestConnectionCommand_ExecuteHandler(object parameter)
        {
            try
            {
                // The limit is fixed at 5 seconds and the returned string is discarded. Exceptions
                // that escape are only logged, because an async void handler has no caller to
                // receive them.
                await this.TestConnectionAsync(5);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }

        }

        /// <summary returns=" true , if command can be executed and 
        /// false , if command cannot be executed ">
        /// <para>Method that handles calls when TestConnection command is asking if it is Executable now</para>
        /// </summary>
        private bool TestConnectionCommand_CanExecuteHandler(object parameter)
        {
            // This always returns true, so a new test can start while an earlier one is still
            // running.
            return true;
        }
        #endregion


        #endregion

        #region constructors
        public SettingsViewModel(Settings settings)
        {
            // Update repeats this null-coalescing step, and it is given the original argument, so
            // a null argument still leads to defaults there.
            _settings = settings ?? Settings.GetDefaults();

            // These are initialised before Update so the status properties start in a known state;
            // no handler can be subscribed yet, so they raise nothing.
            TestSucceeded = false;
            TestFailed = false;
            TestConnectionInProgress = false;
            Error = string.Empty;
            TestConnectionCommand = new RelayCommand(TestConnectionCommand_ExecuteHandler, TestConnectionCommand_CanExecuteHandler);

            // Update's body contains no await, so it runs to completion here; its exceptions are
            // logged, not thrown.
            Update(settings);
        }

        public SettingsViewModel() : this(null)
           {
        }

        public Settings Save()
        {
            // Save needs Update to have created both nested view models, since their Save methods
            // are called below.
            _settings.Host = Host;
            _settings.Port = Port;
            _settings.User = Username;
            _settings.Password = Password;
            _settings.CriticalEventsFileSettings = CriticalEventFileConfiguration.Save();
            _settings.UnconfiguredClipsSettings = UnconfiguredClipsConfiguration.Save();
            
            _settings.UseProgramNumber = UseProgramNumber;
            _settings.GrpcIdleTimeoutSeconds = GrpcIdleTimeoutSeconds;
            return _settings;
        }

        public async void Update(Settings settings)
        { 
            try
            {
                // If any assignment below throws, the earlier properties keep their new values and
                // the later ones keep their old ones; the exception is only logged.
                _settings = settings ?? Settings.GetDefaults();
                CriticalEventFileConfiguration = new CriticalEventFileConfigurationViewModel(_settings.CriticalEventsFileSettings);
                UnconfiguredClipsConfiguration = new UnconfiguredClipsConfigurationViewModel(_settings.UnconfiguredClipsSettings);
                Host = _settings.Host;
                Port = _settings.Port;
                Username = _settings.User;
                Password = _settings.Password;
                // These two read the argument rather than _settings, so a null argument gives
                // false and 900 instead of the values in Settings.GetDefaults(); for example,
                // Update(null) sets GrpcIdleTimeoutSeconds to 900.
                UseProgramNumber = settings?.UseProgramNumber ?? false;
                GrpcIdleTimeoutSeconds = settings?.GrpcIdleTimeoutSeconds ?? 900;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        #endregion

        #region methods

        private async Task<string> TestConnectionAsync(int timeout)
        {
            // The outer task runs the whole test on a thread-pool thread and blocks there on an
            // inner task, so the properties and their PropertyChanged events are set and raised
            // from pool threads.
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    InfoText = String.Empty;
                    TestConnectionInProgress = true;
                    TestSucceeded = false;
                    TestFailed = false;
                    // With timeout 5, this reads "Please Wait (up to 5 seconds)..".
                    Error = $"Please Wait (up to {timeout} seconds)..";
                    // Wait takes milliseconds, so timeout 5 waits 5000 ms; true means the inner
                    // task finished in time and Error already holds its outcome.
                    if (Task.Factory.StartNew(() =>
                        { try {
                                // Host and Port are read when the inner task reaches this line.
                                var rpc = CeresWorkplaceHandler.CreateRpcClient(Host, Port, "", 900);
                                  var request = CeresWorkplaceHandler.CreateTestConnectionRequest();
                                      var result = rpc.Execute(request.Scope, request.Request, "{}");
                                          // After a timeout this flag is already false, so a late
                                          // reply changes nothing.
                                          if (TestConnectionInProgress)
                            {
                                TestConnectionInProgress = false;
                                // Any non-empty reply counts as success. The flags and Error are
                                // set before the JSON is parsed, so a parse exception still
                                // reaches the catch below and turns the result into a failure.
                                if (!string.IsNullOrEmpty(result))
                                {
                                    TestFailed = false;
                                    TestSucceeded = true;
                                    Error = string.Empty;                            
                                    var serverInfo = JsonConvert.DeserializeObject<ServerInfo>(result);
                                    if (serverInfo != null)
                                    {
                                        InfoText = $"'{serverInfo.ServiceName}' with version {serverInfo.ApplicationVersion} running since {serverInfo.ServerStarted}";
                                    }
                                }
                                else
                                {
                                    TestFailed = true;
                                    TestSucceeded = false;
                                    Error = "Connection failed" + Environment.NewLine;
                                }
                            }

                            return Error;
                        

                    }
                        catch (Exception ex)
                        {
                            // This catch has no TestConnectionInProgress check, so an exception
                            // thrown after the timeout still replaces the timeout message with the
                            // failure text and the exception message.
                            TestConnectionInProgress = false;
                            TestSucceeded = false;
                            TestFailed = true;
                            Error = "Connection failed" + Environment.NewLine + ex.Message;
                            return Error;
                        }
                        }).Wait(timeout * 1000))
                    // wait for task to finish up to timeout seconds, then return result
                    {
                        return Error;
                    }

                    // On timeout the inner task is not stopped; it keeps running in the
                    // background.
                    TestConnectionInProgress = false;
                    TestFailed = true;
                    TestSucceeded = false;
                    Error = "Connection test timed out. Error details can follow in some seconds if provided.";
                    return Error;
                }
                catch(Exception ex)
                {
                    // This is reached only if setting the status properties, or starting or
                    // waiting on the inner task, throws; exceptions inside the inner task are
                    // handled by its own catch.
                    TestConnectionInProgress = false;
                    TestSucceeded = false;
                    TestFailed = true;
                    Error = "Connection failed";
                    return Error + Environment.NewLine + (ex.Message ?? "");

                }
            });
            // The outer lambda's return value is ignored. Error is read after the await, and it
            // may already differ if a late inner-task exception has overwritten it.
            return Error;


        }



        #endregion
    }
}
