/*
 * Backs a WPF settings view in which a SQL Server connection string is edited as separate server,
 * database, user and password fields. Update splits the stored connection string into those fields
 * with Helper.ParseConnectionString. Save joins the fields back with Helper.BuildConnectionString
 * and writes them, with the critical-event file settings and the program-number flag, into the
 * Settings object it holds. Validation runs through the IDataErrorInfo indexer, which sets the
 * three IsValid flags that enable TestConnectionCommand. The test opens a connection on a
 * background task and reports through TestSucceeded, TestFailed, TestConnectionInProgress and
 * Error.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Controls.CriticalEventFileConfiguration;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using Microsoft.Data.SqlClient;
using System.Data;

namespace DORLELIO.Cliptest.Interface.NonJIT.SettingsControl
{
    public class SettingsViewModel : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Non-null after construction, because the constructor and Update fall back to
        /// Settings.GetDefaults(); this is why members dereference it with !.
        /// </summary>
        private Settings? _settings;
        /// <summary>
        /// Holds the connection string as last loaded by Update or built by Save; editing the
        /// separate fields does not change it.
        /// </summary>
        private string? _connectionString;
        private string? _servername;
        private bool _servernameIsValid;
        private string? _database;
        private bool _databaseIsValid;
        private string? _username;
        private bool _usernameIsValid;
        private string? _password;
        private bool _useIntegratedSecurity;
        private bool _testConnectionInProgress;
        private CriticalEventFileConfigurationViewModel? _criticalEventFileConfiguration;
        private bool _useProgramNumber;
        
        public string? ConnectionString
        {
            get => _connectionString;
            set
            {
                if (value != _connectionString)
                {
                    _connectionString = value;
                    NotifyPropertyChanged(nameof(ConnectionString));
                }
            }
        }

        public int PollInterval
        {
            // Reads and writes straight through to the held Settings object, so Save has no local
            // copy to sync.
            get => _settings!.PollInterval;
            set
            {
                if ((value == _settings!.PollInterval))
                {
                    return;
                }

                _settings.PollInterval = value;
                NotifyPropertyChanged(nameof(PollInterval));
                NotifySettingsChanged();
            }
        }

        public string? Servername
        {
            get => _servername;
            set
            {
                if (value != _servername)
                {
                    _servername = value;
                    NotifyPropertyChanged(nameof(Servername));
                    // Any edit clears an earlier successful result, since that test used the
                    // previous values; TestFailed is left as it was.
                    TestSucceeded = false;
                    NotifySettingsChanged();
                }
            }
        }

        /// <summary>
        /// Set only by validate, as a side effect of the view querying the indexer, and read by the
        /// test command's CanExecute.
        /// </summary>
        public bool ServernameIsValid
        {
            get => _servernameIsValid;
            set
            {
                if (value != _servernameIsValid)
                {
                    _servernameIsValid = value;
                    NotifyPropertyChanged(nameof(ServernameIsValid));
                }
            }
        }

        public string? Database
        {
            get => _database;
            set
            {
                if (value != _database)
                {
                    _database = value;
                    NotifyPropertyChanged(nameof(Database));
                    TestSucceeded = false;
                    NotifySettingsChanged();
                }
            }
        }

        public bool DatabaseIsValid
        {
            get => _databaseIsValid;
            set
            {
                if (value != _databaseIsValid)
                {
                    _databaseIsValid = value;
                    NotifyPropertyChanged(nameof(DatabaseIsValid));
                }
            }
        }

        public string? Username
        {
            get => _username;
            set
            {
                if (value != _username)
                {
                    _username = value;
                    NotifyPropertyChanged(nameof(Username));
                    TestSucceeded = false;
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
                    NotifyPropertyChanged(nameof(UsernameIsValid));
                }
            }
        }

        public string? Password
        {
            get => _password;
            set
            {
                if (value != _password)
                {
                    _password = value;
                    NotifyPropertyChanged(nameof(Password));
                    TestSucceeded = false;
                    NotifySettingsChanged();
                }
            }
        }

        public bool UseIntegratedSecurity
        {
            get => _useIntegratedSecurity;
            set
            {
                if (value != _useIntegratedSecurity)
                {
                    _useIntegratedSecurity = value;
                    NotifyPropertyChanged(nameof(UseIntegratedSecurity));
                    // Username validity depends on this flag, so validation is run again. The
                    // Username change notification makes bound views query the indexer again and
                    // refresh their error display.
                    validate(nameof(Username));
                    NotifyPropertyChanged(nameof(Username));
                }
            }
        }
        
        public bool TestConnectionInProgress
        {
            get => _testConnectionInProgress;
            set
            {
                if (value != _testConnectionInProgress)
                {
                    _testConnectionInProgress = value;
                    NotifyPropertyChanged(nameof(TestConnectionInProgress));
                }
            }
        }

        public CriticalEventFileConfigurationViewModel? CriticalEventFileConfiguration
        {
            get => _criticalEventFileConfiguration;
            set
            {
                if (value != _criticalEventFileConfiguration)
                {
                    _criticalEventFileConfiguration = value;
                    NotifyPropertyChanged(nameof(CriticalEventFileConfiguration));
                }
            }
        }

        /// <summary>
        /// Unlike the connection fields, a change here raises no SettingsChanged; Save copies the
        /// value into the settings.
        /// </summary>
        public bool UseProgramNumber
        {
            get=> _useProgramNumber;
            set
            {
                if ((value == _useProgramNumber))
                {
                    return;
                }
                
                _useProgramNumber = value;
                NotifyPropertyChanged(nameof(UseProgramNumber));
            }
        }

        public event EventHandler? SettingsChanged;

        public UserControl View { get; set; }

        private void NotifySettingsChanged()
        {
            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler? PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #region TestConnection command related properties
        private bool _testSucceeded;

        /// <summary>
        /// True only after the last test opened a connection; it is cleared at the start of each
        /// test and whenever a connection field changes.
        /// </summary>
        public bool TestSucceeded
        {
            get => _testSucceeded;
            set
            {
                if (value != _testSucceeded)
                {
                    _testSucceeded = value;
                    NotifyPropertyChanged(nameof(TestSucceeded));
                }
            }
        }

        private bool _testFailed;

        public bool TestFailed
        {
            get => _testFailed;
            set
            {
                if (value != _testFailed)
                {
                    _testFailed = value;
                    NotifyPropertyChanged(nameof(TestFailed));
                }
            }
        }

        private string? _error;

        /// <summary>
        /// Status text for the connection test: "Please Wait.." while it runs, empty on success,
        /// and the failure text with the exception message on error.
        /// </summary>
        public string? Error
        {
            get => _error;
            set
            {
                if (value != _error)
                {
                    _error = value;
                    NotifyPropertyChanged(nameof(Error));
                }
            }
        }
        #endregion

        #region IDataErrorInfo
        /// <summary>
        /// WPF calls this for each bound property. It returns the error text for an invalid value,
        /// and an empty string when the value is valid or the property is not one of the three
        /// checked.
        /// </summary>
        public string? this[string columnName] => validate(columnName);
        #endregion

        #region Commands
        public ICommand TestConnectionCommand { get; private set; }

        /// <summary>
        /// A command callback cannot return a Task, so this method is async void and catches
        /// everything itself; an exception escaping it would not reach any caller.
        /// </summary>
        private async void TestConnectionCommand_ExecuteHandler(object? parameter)
        {
            try
            {
                await TestDatabaseConnectionAsync();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        private bool TestConnectionCommand_CanExecuteHandler(object? parameter)
        {
            // All three flags start false and change only through validate, so the command stays
            // disabled until the view has validated each field.
            return ServernameIsValid && DatabaseIsValid && UsernameIsValid;
        }
        #endregion



        #region Contructor
        public SettingsViewModel(Settings? settings)
        {
            _settings = settings ?? Settings.GetDefaults();
            TestSucceeded = false;
            TestFailed = false;
            TestConnectionInProgress = false;
            Error = string.Empty;

            TestConnectionCommand = new RelayCommand(TestConnectionCommand_ExecuteHandler,
                TestConnectionCommand_CanExecuteHandler);

            // Passes the original argument, and Update repeats the null fallback. Update contains
            // no await, so it finishes before the constructor returns.
            Update(settings);
        }

        public SettingsViewModel()
            : this(null)
        { }
        #endregion
        #region Methods

        /// <summary>
        /// Called to update the settings.
        /// </summary>
        public Settings Save()
        {
            // The critical event settings object is updated and saved to the settings
            _settings!.CriticalEventsFileSettings = this.CriticalEventFileConfiguration!.Save();

            // Build connection string.
            this.ConnectionString = Helper.BuildConnectionString(Servername, Database, UseIntegratedSecurity, Username, Password, 5);

            // Stores the string rebuilt from the current fields, replacing the one that was
            // loaded.
            _settings.ConnectionString = ConnectionString;

            _settings.UseProgramNumber = UseProgramNumber;

            // Returns the same object passed to the constructor or Update, now changed in place,
            // or the defaults object when null was passed.
            return _settings;
        }

        public async void Update(Settings? settings)
        {
            try
            {
                _settings = settings ?? Settings.GetDefaults();

                this.CriticalEventFileConfiguration = new CriticalEventFileConfigurationViewModel(_settings.CriticalEventsFileSettings);

                // Both values are read from the argument rather than _settings, so a null argument
                // leaves ConnectionString null and UseProgramNumber false even though defaults are
                // in use.
                this.ConnectionString = settings?.ConnectionString;
                this.UseProgramNumber = settings?.UseProgramNumber ?? false;

                string? server = null;
                string? database = null;
                bool integrated = false;
                string? username = null;
                string? password = null;

                // On a parse failure the field properties keep their previous values, and only a
                // warning goes to the log file.
                var conOk = Helper.ParseConnectionString(ConnectionString, out server, out database, out integrated, out username, out password);

                if (!conOk)
                {
                    Logger.Log(LogLevels.Warn, "Failed to parse connection string", LogDestination.File);
                }
                else
                {
                    // Each field that changes here resets TestSucceeded and raises
                    // SettingsChanged, so listeners see loading as a change.
                    this.Servername = server;
                    this.Database = database;
                    this.UseIntegratedSecurity = integrated;
                    this.Username = username;
                    this.Password = password;
                }
            }
            catch (Exception ex)
            {
                // Update is async void, so an error could not reach the caller; it is logged here,
                // and the remaining steps are skipped.
                Logger.Log(LogLevels.Error, ex);
            }
        }

        public string GetConnectionString()
        {
            // Returns the string last loaded or saved, not one built from unsaved field edits.
            return ConnectionString;
        }

        private string? validate(string properyName)
        {
            string? errors = string.Empty;

            switch (properyName)
            {
                case nameof(Servername):
                    ServernameIsValid = true;
                    // Trimming makes a whitespace-only value count as empty. Each case first marks
                    // its field valid and then clears the flag on failure.
                    if (Servername == null || string.IsNullOrEmpty(Servername.Trim()))
                    {
                        errors = "Servername is empty";
                        ServernameIsValid = false;
                    }
                    break;

                case nameof(Database):
                    DatabaseIsValid = true;
                    if (Database == null || string.IsNullOrEmpty(Database.Trim()))
                    {
                        errors = "Database name is empty";
                        DatabaseIsValid = false;
                    }
                    break;

                case nameof(Username):
                    UsernameIsValid = true;
                    if (Username == null || string.IsNullOrEmpty(Username.Trim()))
                    {
                        // An empty username is accepted with integrated security. For "  " with
                        // UseIntegratedSecurity false, the result is "Username is empty" and
                        // UsernameIsValid is false; with it true, the result is empty and the flag
                        // is true.
                        if (!UseIntegratedSecurity)
                        {
                            errors = "Username is empty";
                            UsernameIsValid = false;
                        }
                    }

                    break;
            }

            return errors;
        }

        #region TestCommand related methods

        private Task<string> TestDatabaseConnectionAsync()
        {
            // Status is reset before the work starts, so the view shows the waiting state until
            // the task sets a final one.
            TestSucceeded = false;
            TestFailed = false;
            TestConnectionInProgress = true;
            Error = "Please Wait..";

            // The task is created unstarted and started below with Start, which queues the
            // blocking Open on TaskScheduler.Current instead of running it in the caller.
            var connTest = new Task<string>(() =>
            {
                try
                {
                    // Connection string is application specific, so its built in code instead of config.
                    using (var con = new SqlConnection(Helper.BuildConnectionString(Servername, Database, UseIntegratedSecurity, Username, Password, 5)))
                    {
                        // Open either opens the connection or throws, so failures normally end in
                        // the catch block below.
                        con.Open();
                        if (con.State == System.Data.ConnectionState.Open)
                        {
                            TestSucceeded = true;
                            TestConnectionInProgress = false;
                            Error = string.Empty;
                            return "Connection successful";
                        }

                        Error = "Connection failed";
                        TestFailed = true;
                        TestConnectionInProgress = false;

                        return Error;
                    }
                }
                catch (Exception ex)
                {
                    Error = "Connection failed" + Environment.NewLine + ex.Message;
                    TestFailed = true;
                    TestConnectionInProgress = false;
                    return Error;
                }
            });
            // TestConnectionCommand_ExecuteHandler discards the returned string; the outcome
            // reaches the view only through the status properties.
            connTest.Start();

            return connTest;
        }
        #endregion

        public void Init()
        {
            
        }
        #endregion
    }
}
