/*
 * Edits the settings for an OPC UA connection, a list of workplace group members and two flags,
 * and turns them back into a Settings object. The constructor or Update loads a Settings object
 * into the bindable properties, and Save writes them back into that same object. The connection is
 * kept as one string of the form address;username;password. Editing Host, Port, Username or
 * Password clears the last test result and raises SettingsChanged. The group-member commands keep
 * each member's Index in step with its position in the list, and the connection test runs on
 * background tasks with a time limit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.GUI.Controls.CriticalEventFileConfiguration;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DataTypes = DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Interface.NonJIT.OpcUA;

namespace DORLELIO.Cliptest.Interface.NonJIT.OpcUA.SettingsControl
{
    public class SettingsViewModel : INotifyPropertyChanged
    {
        #region Fields
        private string _host;
        private int _port;
        private string _username;
        private bool _usernameIsValid;
        private bool _testConnectionInProgress;
        private string _password;
        private CriticalEventFileConfigurationViewModel _criticalEventFileConfiguration;
        private bool _testSucceeded;
        private bool _testFailed;
        /// <summary>
        /// Holds the object that Save writes into and returns; it is the instance given to the
        /// constructor or Update, or a fresh default when that was null.
        /// </summary>
        private Settings _settings;
        /// <summary>
        /// Created here so GroupMembers is never null before Update runs; Update clears and refills
        /// this same instance rather than replacing it.
        /// </summary>
        private ExtendedObservableCollection<GroupMemberSettingsViewModel> _groupMembers = new ExtendedObservableCollection<GroupMemberSettingsViewModel>();
        private string _error;
        private GroupMemberSettingsViewModel _selectedGroupMember;
        private bool _useProgramNumber;
        private bool _simulateCommunication;
        #endregion
        #region Properties

        public string Host
        {
            get => _host;
            // A change clears both test flags, so a result from an earlier test is not shown for a
            // new host, and tells listeners through SettingsChanged that there is unsaved input.
            set
            {
                if (value != _host)
                {
                    _host = value;
                    NotifyPropertyChanged();
                    TestSucceeded = false;
                    TestFailed = false;
                    NotifySettingsChanged();
                }
            }
        }

        public int Port
        {
            get => _port;
            set
            {
                if (value != _port)
                {
                    _port = value;
                    NotifyPropertyChanged();
                    TestSucceeded = false;
                    TestFailed = false;
                    NotifySettingsChanged();
                }
            }
        }

        public string Username
        {
            get => _username;
            set
            {
                if (value != _username)
                {
                    _username = value;
                    NotifyPropertyChanged();
                    TestSucceeded = false;
                    TestFailed = false;
                    NotifySettingsChanged();
                }
            }
        }

        public bool UsernameIsValid
        {
            get => _usernameIsValid;
            set
            {
                if (value != _usernameIsValid)
                {
                    _usernameIsValid = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Set only by the connection test; the background check reads it to decide whether a
        /// connect result arrived before the timeout.
        /// </summary>
        public bool TestConnectionInProgress
        {
            get => _testConnectionInProgress;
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
            get => _password;
            set
            {
                if (value != _password)
                {
                    _password = value;
                    NotifyPropertyChanged();
                    TestSucceeded = false;
                    TestFailed = false;
                    NotifySettingsChanged();
                }
            }
        }


        public CriticalEventFileConfigurationViewModel CriticalEventFileConfiguration
        {
            get => _criticalEventFileConfiguration;
            set
            {
                if (value != _criticalEventFileConfiguration)
                {
                    _criticalEventFileConfiguration = value;
                    NotifyPropertyChanged();
                }
            }

        }
        #endregion
        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this without an
        /// argument.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        #endregion
        #region SettingsChanged
        public event EventHandler SettingsChanged;
        /// <summary>
        /// Raised for connection field edits and for moving a group member up or down; the flag
        /// properties, adding and removing members do not raise it.
        /// </summary>
        private void NotifySettingsChanged() => SettingsChanged?.Invoke(this, EventArgs.Empty);
        #endregion
        #region TestSucceeded
        public bool TestSucceeded
        {
            get => _testSucceeded;
            set
            {
                if (value != _testSucceeded)
                {
                    _testSucceeded = value;
                    NotifyPropertyChanged();
                }
            }
        }
        #endregion
        #region TestFailed
        public bool TestFailed
        {
            get => _testFailed;
            set
            {
                if (value != _testFailed)
                {
                    _testFailed = value;
                    NotifyPropertyChanged();
                }
            }
        }
        #endregion
        #region Error
        public string Error
        {
            get => _error;
            set
            {
                if (value != _error)
                {
                    _error = value;
                    NotifyPropertyChanged();
                }
            }
        }
        #endregion
        #region View
        /// <summary>
        /// Only stores the view; nothing in this class reads it.
        /// </summary>
        public UserControl View { get; set; }
        #endregion
        #region GroupMembers
        public ExtendedObservableCollection<GroupMemberSettingsViewModel> GroupMembers
        {
            get => _groupMembers;
            set
            {
                if (value != _groupMembers)
                {
                    _groupMembers = value;
                    NotifyPropertyChanged();
                }
            }
        }
        #endregion
        #region SelectedGroupMember
        public GroupMemberSettingsViewModel SelectedGroupMember
        {
            get => _selectedGroupMember;
            set
            {
                if (value != _selectedGroupMember)
                {
                    _selectedGroupMember = value;
                    NotifyPropertyChanged();
                }
            }
        }
        #endregion

        #region UseProgramNumber

        /// <summary>
        /// Unlike the connection fields, changing this does not reset the test result or raise
        /// SettingsChanged.
        /// </summary>
        public bool UseProgramNumber
        {
            get => _useProgramNumber;
            set
            {
                if (value == _useProgramNumber) return;
                _useProgramNumber = value;
                NotifyPropertyChanged();
            }
        }
        #endregion
        #region SimulateCommunication

        public bool SimulateCommunication
        {
            get => _simulateCommunication;
            set
            {
                if (value == _simulateCommunication) return;
                _simulateCommunication = value;
                NotifyPropertyChanged();
            }
        }

        #endregion
        #region Commands & Command Handlers

        #region TestConnectionCommand

        public ICommand TestConnectionCommand { get; private set; }

        /// <summary>
        /// Async void, so exceptions must be caught here or they would escape to the
        /// synchronization context; the test result itself is shown through the bound properties,
        /// not through the returned string.
        /// </summary>
        private async void TestConnectionCommand_ExecuteHandler(object parameter)
        {
            try
            {
                // Passes the timeout in seconds, which becomes a 5000 ms wait further down.
                await TestDatabaseConnectionAsync(5);
            }
            catch (Exception ex)
            {
                Logger.Log(DataTypes.Enums.LogLevels.Error, ex);
            }
        }

        private bool TestConnectionCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }
        #endregion
        #region AddGroupMemberCommand
        public ICommand AddGroupMemberCommand { get; private set; }
        private async void AddGroupMember_ExecuteHandler(object parameter)
        {
            try
            {
                // The new Index is one past the current largest, or 1 in an empty list; with
                // indices 1 and 3 the new member gets 4, so it sorts last in Save.
                GroupMembers.Add(new GroupMemberSettingsViewModel(new GroupMemberSettings()
                {
                    Index = GroupMembers.Count > 0 ? GroupMembers.Max(gm => gm.Index) + 1 : 1,
                    Workplace = "Workplace"
                }));
            }
            catch (Exception ex)
            {
                Logger.Log(DataTypes.Enums.LogLevels.Error, ex);
            }
        }

        private bool AddGroupMember_CanExecuteHandler(object parameter)
        {
            return true;
        }

        #endregion
        #region RemoveGroupMemberCommand
        public ICommand RemoveGroupMemberCommand { get; private set; }
        private async void RemoveGroupMember_ExecuteHandler(object parameter)
        {
            try
            {
                // CanExecute keeps this from running without a selection.
                GroupMembers.Remove(SelectedGroupMember);
            }
            catch (Exception ex)
            {
                Logger.Log(DataTypes.Enums.LogLevels.Error, ex);
            }
        }

        private bool RemoveGroupMember_CanExecuteHandler(object parameter)
        {
            return SelectedGroupMember != null;
        }

        #endregion
        #region GroupMemberUpCommand
        public ICommand GroupMemberUpCommand { get; private set; }
        /// <summary>
        /// Moves the selected member one place up by swapping its Index with the member above and
        /// moving it in the collection, so the list order and the Index order stay the same.
        /// </summary>
        private async void GroupMemberUp_ExecuteHandler(object parameter)
        {
            try
            {
                var toRaise = SelectedGroupMember;
                if (toRaise != null)
                {
                    var groupMemberIndex = GroupMembers.IndexOf(toRaise);

                    // A result of -1 (not in the list) or 0 (already first) leaves everything
                    // unchanged.
                    if (groupMemberIndex <= 0) return;
                    var above = GroupMembers[groupMemberIndex - 1];

                    (toRaise.Index, above.Index) = (above.Index, toRaise.Index);

                    // Removing and inserting the item can clear the selection in a bound list, so
                    // the member is selected again afterwards.
                    GroupMembers.RemoveAt(groupMemberIndex);
                    GroupMembers.Insert(groupMemberIndex - 1, toRaise);

                    SelectedGroupMember = toRaise;

                    NotifySettingsChanged();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(DataTypes.Enums.LogLevels.Error, ex);
            }
        }

        private bool GroupMemberUp_CanExecuteHandler(object parameter)
        {
            if (SelectedGroupMember == null) return false;
            // Decides by the smallest Index rather than by position in the list; both agree only
            // while the list stays sorted by Index.
            return SelectedGroupMember.Index > GroupMembers.Min(gm => gm.Index);
        }
        #endregion
        #region GroupMemberDownCommand
        public ICommand GroupMemberDownCommand { get; private set; }
        private async void GroupMemberDown_ExecuteHandler(object parameter)
        {
            try
            {
                var toRaise = SelectedGroupMember;
                if (toRaise != null)
                {
                    var groupMemberIndex = GroupMembers.IndexOf(toRaise);

                    // Stops when the member is missing or already last; with 3 members, positions
                    // 0 and 1 can move down, position 2 cannot.
                    if (groupMemberIndex < 0 || groupMemberIndex >= (GroupMembers.Count - 1)) return;
                    var below = GroupMembers[groupMemberIndex + 1];

                    (toRaise.Index, below.Index) = (below.Index, toRaise.Index);

                    GroupMembers.RemoveAt(groupMemberIndex);
                    GroupMembers.Insert(groupMemberIndex + 1, toRaise);

                    SelectedGroupMember = toRaise;

                    NotifySettingsChanged();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(DataTypes.Enums.LogLevels.Error, ex);
            }
        }

        private bool GroupMemberDown_CanExecuteHandler(object parameter)
        {
            if (SelectedGroupMember == null) return false;
            // Uses the largest Index in the same way the up command uses the smallest.
            return SelectedGroupMember.Index < GroupMembers.Max(gm => gm.Index);
        }

        #endregion
        #endregion
        #region Constructor(s)
        /// <summary>
        /// A null settings argument gives defaults; the commands are created before Update so they
        /// exist even if loading fails.
        /// </summary>
        public SettingsViewModel(Settings settings)
        {
            _settings = settings ?? Settings.GetDefaults();
            #region Setup View
            TestSucceeded = false;
            TestFailed = false;
            TestConnectionInProgress = false;
            Error = string.Empty;

            TestConnectionCommand = new RelayCommand(TestConnectionCommand_ExecuteHandler, TestConnectionCommand_CanExecuteHandler);

            AddGroupMemberCommand = new RelayCommand(AddGroupMember_ExecuteHandler, AddGroupMember_CanExecuteHandler);
            RemoveGroupMemberCommand = new RelayCommand(RemoveGroupMember_ExecuteHandler, RemoveGroupMember_CanExecuteHandler);
            GroupMemberUpCommand = new RelayCommand(GroupMemberUp_ExecuteHandler, GroupMemberUp_CanExecuteHandler);
            GroupMemberDownCommand = new RelayCommand(GroupMemberDown_ExecuteHandler, GroupMemberDown_CanExecuteHandler);
            #endregion
            // Receives the original argument, so Update performs its own null handling and default
            // fallback again.
            Update(settings);
        }

        public SettingsViewModel() : this(null)
        {
        }
        #endregion
        #region Methods
        /// <summary>
        /// Requires CriticalEventFileConfiguration to be set, which Update does unless it failed
        /// before that step.
        /// </summary>
        public Settings Save()
        {
            _settings.CriticalEventsFileSettings = CriticalEventFileConfiguration.Save();
            _settings.ConnectionString = BuildConnectionString();

            _settings.GroupMembers.Clear();
            var i = 0;
            // Members are sorted by Index, then Workplace for equal indices, and saved with new
            // indices from 0 upward; indices 1, 4, 2 are saved as 0, 1, 2 in the order 1, 2, 4.
            foreach (var gm in GroupMembers.OrderBy(gm => gm.Index).ThenBy(gm => gm.Workplace))
            {
                var gms = gm.Save();
                gms.Index = i++;
                _settings.GroupMembers.Add(gms);
            }

            // Both flags are copied as they are now, so a changed flag takes effect only after
            // Save.
            _settings.UseProgramNumber = UseProgramNumber;
            _settings.SimulateCommunication = SimulateCommunication;

            return _settings;
        }

        /// <summary>
        /// Async void with a catch, so a failure while loading is logged and the properties keep
        /// whatever values were already set.
        /// </summary>
        public async void Update(Settings settings)
        {
            try
            {
                _settings = settings ?? Settings.GetDefaults();
                #region Critical Events File
                CriticalEventFileConfiguration = new CriticalEventFileConfigurationViewModel(_settings.CriticalEventsFileSettings);
                #endregion
                #region Connection String
                // Reads from the argument rather than _settings, so a null argument takes the
                // default connection branch.
                var connectionString = settings?.ConnectionString;
                // The check ignores case through ToLower; a string without "opc" anywhere gets the
                // local machine name, port 50101 and empty credentials.
                if (string.IsNullOrEmpty(connectionString) || !connectionString.ToLower().Contains("opc"))
                {
                    Host = System.Environment.MachineName;
                    Port = 50101;
                    Username = string.Empty;
                    Password = string.Empty;
                }
                else
                {
                    var parts = connectionString.Split(new[] { ';' }, 3);
                    // A malformed address gets the default connection values, like a string
                    // without three parts.
                    if (parts.Length == 3 && Uri.TryCreate(parts[0], UriKind.Absolute, out var uri))
                    {
                        // Only host and port are taken from the address; Save rebuilds the path
                        // through BuildConnectionString.
                        Host = uri.Host;
                        Port = uri.Port;
                        Username = parts[1];
                        Password = parts[2];
                    }
                    else
                    {
                        Host = System.Environment.MachineName;
                        Port = 50101;
                        Username = string.Empty;
                        Password = string.Empty;
                    }
                }
                #endregion
                #region Workplace Groups
                // Clearing and refilling keeps the same collection instance that the view is bound
                // to.
                GroupMembers.Clear();
                GroupMembers.AddRange(_settings.GroupMembers.Select(gm => new GroupMemberSettingsViewModel(gm)));
                #endregion
                UseProgramNumber = _settings.UseProgramNumber;
                SimulateCommunication = _settings.SimulateCommunication;
            }
            catch (Exception ex)
            {
                Logger.Log(DataTypes.Enums.LogLevels.Error, ex);
            }
        }
        #endregion
        #region private helpers

        private string BuildConnectionString()
        {
            // The exact inverse of the parsing in Update: address, then username, then password,
            // joined by semicolons.
            return $@"opc.tcp://{Host}:{Port}/DORLELIO/UA/Opc/Server;{Username};{Password}";
        }

        /// <summary>
        /// The timeout is in seconds; the outer task runs the whole check off the calling thread,
        /// and the method returns the Error text as it is when that task ends.
        /// </summary>
        private async Task<string> TestDatabaseConnectionAsync(int timeout)
        {
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    // Reads the flag from the stored settings, not the SimulateCommunication
                    // property, so an unsaved change to the checkbox does not affect this
                    // shortcut.
                    if (_settings.SimulateCommunication)
                    {
                        TestConnectionInProgress = false;
                        TestFailed = false;
                        TestSucceeded = true;
                        Error = $@"Simulated with success";
                        return Error;
                    }

                    TestConnectionInProgress = true;
                    TestSucceeded = false;
                    TestFailed = false;
                    Error = $@"Please Wait (up to {timeout} seconds)..";

                    // The connect runs in its own task so the outer task can stop waiting for it
                    // after the timeout.
                    var task = Task.Factory.StartNew(() =>
                     {
                         try
                         {
                             // Here the current SimulateCommunication property is passed on,
                             // unlike the check above.
                             var client = NonJitWorkplaceHandler.CreateOpcClient(BuildConnectionString(), SimulateCommunication);
                             var connectResult = client.Connect();
                             // After a timeout this flag is already false, so a late connect
                             // result does not overwrite the timeout message.
                             if (TestConnectionInProgress)
                             {
                                 TestConnectionInProgress = false;
                                 // An error code of 0 counts as a successful connection; any other
                                 // value shows ErrorText below a "Connection failed" line.
                                 if (connectResult.ErrorCode == 0)
                                 {
                                     TestFailed = false;
                                     TestSucceeded = true;
                                     Error = string.Empty;
                                 }
                                 else
                                 {
                                     TestFailed = true;
                                     TestSucceeded = false;
                                     Error = $@"Connection failed{System.Environment.NewLine}{connectResult.ErrorText}";
                                 }
                             }
                             // Runs whether the connect succeeded or failed, including after a
                             // timeout.
                             client.Disconnect();
                             return Error;
                         }
                         catch (Exception ex)
                         {
                             TestConnectionInProgress = false;
                             TestSucceeded = false;
                             TestFailed = true;
                             Error = $@"Connection failed";
                             // This return value goes only to the inner task; the outer task
                             // returns the Error property, so ex.Message is not shown.
                             return Error + System.Environment.NewLine + ex.Message;
                         }
                     });

                    // Waits timeout × 1000 ms; a task that finishes in time has already set the
                    // flags and Error, and otherwise the result is marked as timed out.
                    if (task.Wait(timeout * 1000)) return Error;
                    TestConnectionInProgress = false;
                    TestFailed = true;
                    TestSucceeded = false;
                    Error = $@"Connection test timed out";
                    return Error;
                }
                catch (Exception ex)
                {
                    // Catches failures in the outer task, such as a null _settings or an exception
                    // surfaced by Wait, and reports them like a failed connection.
                    TestConnectionInProgress = false;
                    TestSucceeded = false;
                    TestFailed = true;
                    Error = $@"Connection failed";
                    return Error + System.Environment.NewLine + ex.Message;
                }
            });
            // The value of the lambda is not used; callers get the Error property, which the paths
            // above have set.
            return Error;
        }

        #endregion
    }
}
