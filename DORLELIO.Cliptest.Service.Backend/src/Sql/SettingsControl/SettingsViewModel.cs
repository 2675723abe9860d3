/*
 * Edits SQL Server connection settings for a WPF view. Update splits the stored connection string
 * into server, database, integrated-security, user and password properties, and Save joins them
 * back into the held Settings object together with EnforceUniqueClipIds. IDataErrorInfo lookups
 * run validate, which sets the three IsValid flags that both commands require. The commands start
 * background tasks that open a connection or run EF Core's EnsureCreated, and report only through
 * TestOrCreateInProgress, TestOrCreateSucceeded, TestOrCreateFailed and Error.
 */
#region Using Directives

using Microsoft.EntityFrameworkCore;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using RelayCommand = DORLELIO.Cliptest.Base.Misc.Command;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.Backend.Sql.Model;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Input;

#endregion

namespace DORLELIO.Cliptest.Service.Backend.Sql.SettingsControl
{
    public class SettingsViewModel : INotifyPropertyChanged, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// The Settings instance that Save writes into and returns; the constructor and Update
        /// substitute Settings.GetDefaults() for null, so it is never null afterwards.
        /// </summary>
        private DORLELIO.Cliptest.Service.Backend.Settings _settings;

        private string _servername;

        /// <summary>
        /// Like the other IsValid fields, this starts false and within this class is set only by
        /// validate, so both commands stay disabled until the binding has asked for this property's
        /// error.
        /// </summary>
        private bool _servernameIsValid;

        private string _database;

        private bool _databaseIsValid;

        private string _username;

        private bool _usernameIsValid;

        private string _password;

        private bool _useIntegratedSecurity;

        private bool _testOrCreateInProgress;
        
        private bool _enforceUniqueClipIds;

        private bool _testOrCreateSucceeded;

        private bool _testOrCreateFailed;

        private string _error;

        #endregion

        #region Properties

        public string Servername
        {
            get { return _servername; }
            set
            {
                // The equality guard keeps an unchanged value from clearing TestOrCreateSucceeded
                // or raising SettingsChanged, e.g. when Update assigns the same server name again.
                if (value == _servername) return;                
                _servername = value;
                NotifyPropertyChanged();
                // A changed server means an earlier successful test no longer matches the current
                // values; the other three text setters do the same.
                TestOrCreateSucceeded = false;
                NotifySettingsChanged();
            }
        }          
        
        public bool ServernameIsValid
        {
            get { return _servernameIsValid; }
            set
            {
                if (value == _servernameIsValid) return;
                _servernameIsValid = value;
                NotifyPropertyChanged();
            }
        }        

        public string Database
        {
            get { return _database; }
            set
            {
                if (value == _database) return;                
                _database = value;
                NotifyPropertyChanged();
                TestOrCreateSucceeded = false;
                NotifySettingsChanged();
            }
        }
        
        public bool DatabaseIsValid
        {
            get { return _databaseIsValid; }
            set
            {
                if (value == _databaseIsValid) return;
                _databaseIsValid = value;
                NotifyPropertyChanged();
            }
        }        

        public string Username
        {
            get { return _username; }
            set
            {
                if (value == _username) return;                
                _username = value;
                NotifyPropertyChanged();
                TestOrCreateSucceeded = false;
                NotifySettingsChanged();
            }
        }
        
        public bool UsernameIsValid
        {
            get { return _usernameIsValid; }
            set
            {
                if (value == _usernameIsValid) return;
                _usernameIsValid = value;
                NotifyPropertyChanged();
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                if (value == _password) return;                
                _password = value;
                NotifyPropertyChanged();
                TestOrCreateSucceeded = false;
                NotifySettingsChanged();
            }
        }

        public bool UseIntegratedSecurity
        {
            get { return _useIntegratedSecurity; }
            set
            {
                if (value == _useIntegratedSecurity) return;
                _useIntegratedSecurity = value;
                NotifyPropertyChanged();
                // Re-validates Username because an empty username is only an error without
                // integrated security; the returned text is ignored. Example: with Username "" and
                // this set to true, UsernameIsValid becomes true.
                validate(nameof(Username));
            }
        }
        
        public bool TestOrCreateInProgress
        {
            get { return _testOrCreateInProgress; }
            set
            {
                if (value == _testOrCreateInProgress) return;
                _testOrCreateInProgress = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Not a connection field, so changing it leaves the test state and SettingsChanged alone;
        /// Save copies it into the Settings object.
        /// </summary>
        public bool EnforceUniqueClipIds
        {
            get { return _enforceUniqueClipIds; }
            set
            {
                if (value == _enforceUniqueClipIds) return;
                _enforceUniqueClipIds = value;
                NotifyPropertyChanged();
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised after each actual change of Servername, Database, Username or Password, including
        /// the assignments made by Update.
        /// </summary>
        public event EventHandler SettingsChanged;

        #endregion

        #region Interface Apis

        public System.Windows.Controls.UserControl View { get; set; }

        #endregion

        #region Private Methods        

        private void NotifySettingsChanged()
        {
            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }
       
        #endregion

        #region INotifyPropertyChanged Members        

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Error Handling

        /// <summary>
        /// Setting true also clears _testOrCreateFailed through the field, which raises no
        /// notification for TestOrCreateFailed; the task code sets both properties in each outcome.
        /// TestOrCreateFailed mirrors this.
        /// </summary>
        public bool TestOrCreateSucceeded
        {
            get { return _testOrCreateSucceeded; }
            set
            {
                if (value != _testOrCreateSucceeded)
                {
                    _testOrCreateSucceeded = value;
                    NotifyPropertyChanged();
                }

                if (value)
                {
                    _testOrCreateFailed = false;
                }
            }
        }        

        public bool TestOrCreateFailed
        {
            get { return _testOrCreateFailed; }
            set
            {
                if (value != _testOrCreateFailed)
                {
                    _testOrCreateFailed = value;
                    NotifyPropertyChanged();
                }

                if (value)
                {
                    _testOrCreateSucceeded = false;
                }
            }
        }

        /// <summary>
        /// Status text for the view: "Please Wait.." while a task runs, empty after success and a
        /// failure message otherwise; it also serves as IDataErrorInfo.Error.
        /// </summary>
        public string Error
        {
            get { return _error; }
            set
            {
                if (value != _error)
                {
                    _error = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// IDataErrorInfo lookup that WPF bindings call per property; an empty string means no
        /// error, which validate returns for valid values and for any name other than the three it
        /// checks.
        /// </summary>
        public string this[string columnName] => validate(columnName);

        #endregion

        #region Commands

        public ICommand TestConnectionCommand { get; private set; }

        /// <summary>
        /// The try only covers starting the task; failures inside it are caught by the task's own
        /// handler and shown through Error.
        /// </summary>
        private void TestConnectionCommand_ExecuteHandler(object parameter)
        {
            try
            {
                TestDatabaseConnectionAsync();                            
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        private bool TestConnectionCommand_CanExecuteHandler(object parameter)
        {
            // All three flags start false and are set by validate, so the command stays disabled
            // until each field has been validated as non-empty, or Username excused by integrated
            // security.
            return ServernameIsValid && DatabaseIsValid && UsernameIsValid;
        }

        public ICommand CreateDatabaseCommand { get; private set; }

        private void CreateDatabaseCommand_ExecuteHandler(object parameter)
        {
            try
                {
                    CreateDatabaseConnectionAsync();                                
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, ex);
                }
        }

        private bool CreateDatabaseCommand_CanExecuteHandler(object parameter)
        {
            return ServernameIsValid && DatabaseIsValid && UsernameIsValid;
        }

        #endregion

        #region Con-/Destructors

        /// <summary>
        /// Resets the status flags and Error, wires both commands to their handlers, then loads the
        /// fields through Update; Update receives the original argument and applies the same
        /// null-to-defaults rule itself.
        /// </summary>
        public SettingsViewModel(DORLELIO.Cliptest.Service.Backend.Settings settings)
        {
            _settings = settings ?? DORLELIO.Cliptest.Service.Backend.Settings.GetDefaults();
            TestOrCreateSucceeded = false;
            TestOrCreateFailed = false;
            TestOrCreateInProgress = false;
            Error = string.Empty;

            TestConnectionCommand = new RelayCommand(TestConnectionCommand_ExecuteHandler, TestConnectionCommand_CanExecuteHandler);
            CreateDatabaseCommand = new RelayCommand(CreateDatabaseCommand_ExecuteHandler, CreateDatabaseCommand_CanExecuteHandler);
            Update(settings);
        }        

        /// <summary>
        /// Delegates with null, so the view model starts from Settings.GetDefaults().
        /// </summary>
        public SettingsViewModel() : this(null)
        {
        }

        #endregion

        /// <summary>
        /// Rebuilds the connection string from the current field values and copies
        /// EnforceUniqueClipIds into the instance held in _settings, the one given to the
        /// constructor or Update or the defaults, so that object is changed in place and returned.
        /// </summary>
        public DORLELIO.Cliptest.Service.Backend.Settings Save()
        {
            _settings.ConnectionString = Helper.BuildConnectionString(Servername,
                                                                          Database,
                                                                          UseIntegratedSecurity,
                                                                          Username,
                                                                          Password);
            _settings.EnforceUniqueClipIds = EnforceUniqueClipIds;
            return _settings;
        }

        /// <summary>
        /// Replaces _settings first, then parses its connection string; if parsing fails it logs a
        /// warning and returns, leaving every field, EnforceUniqueClipIds included, at its earlier
        /// value while _settings already points to the new object.
        /// </summary>
        public void Update(DORLELIO.Cliptest.Service.Backend.Settings settings)
        {
            try
            {
                _settings = settings ?? DORLELIO.Cliptest.Service.Backend.Settings.GetDefaults();

                if (!Helper.ParseConnectionString(_settings.ConnectionString, out string servername, out string database, out bool useIntegratedSecurity, out string username, out string password))
                {
                    Logger.Log(LogLevels.Warn, "Failed to parse connection string", LogDestination.File | LogDestination.EventLog);
                    return;
                }

                Servername = servername;
                Database = database;
                UseIntegratedSecurity = useIntegratedSecurity;
                Username = username;
                Password = password;
                EnforceUniqueClipIds = _settings.EnforceUniqueClipIds;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        #region Private Methods     
        
        /// <summary>
        /// Sets the matching IsValid flag to true, then back to false with an error text if the
        /// trimmed value is null or empty; e.g. Database "  " gives "Database name is empty". Other
        /// names touch no flag.
        /// </summary>
        private string validate(string properyName)
        {
            string error = string.Empty;

            switch (properyName)
            {
                case "Servername":
                    ServernameIsValid = true;
                    if (Servername == null || string.IsNullOrEmpty(Servername.Trim()))
                    {
                        error = "Servername is empty";
                        ServernameIsValid = false;
                    }
                    break;
                case "Database":
                    DatabaseIsValid = true;
                    if (Database == null || string.IsNullOrEmpty(Database.Trim()))
                    {
                        error = "Database name is empty";
                        DatabaseIsValid = false;
                    }
                    break;
                case "Username":
                    UsernameIsValid = true;
                    if (Username == null || string.IsNullOrEmpty(Username.Trim()))
                    {                        
                        // An empty username is accepted when integrated security is on, leaving
                        // UsernameIsValid true and the error empty.
                        if (!UseIntegratedSecurity)
                        {
                            error = "Username is empty";
                            UsernameIsValid = false;
                        } 
                    }
                    break;
            }

            return error;
        }

        /// <summary>
        /// Sets the waiting state on the calling thread, then starts a cold Task on
        /// TaskScheduler.Current without waiting; its string result is never read. The lambda reads
        /// the connection properties when it runs, and its property changes are raised from the
        /// thread running it.
        /// </summary>
        private void TestDatabaseConnectionAsync()
            {
            TestOrCreateSucceeded = false;
            TestOrCreateFailed = false;
            TestOrCreateInProgress = true;
            Error = "Please Wait..";            

            var testDatabaseConnectionTask = new System.Threading.Tasks.Task<string>(() =>
                {
                    try
                    {
                        using (var connection = new Microsoft.Data.SqlClient.SqlConnection(Helper.BuildConnectionString(Servername, Database, UseIntegratedSecurity, Username, Password)))
                        {                            
                            connection.Open();
                            // Cleared right after Open returns; when Open throws, the catch clears
                            // it instead.
                            TestOrCreateInProgress = false;
                            if (connection.State == System.Data.ConnectionState.Open)
                            {
                                TestOrCreateSucceeded = true;
                                TestOrCreateFailed = false;
                                Error = string.Empty;
                                return "Connection successful";
                            }
                            
                            // Reached only if Open returned without throwing but the state is not
                            // Open; the failure state matches the catch, without an exception
                            // message.
                            Error = "Connection failed";
                            TestOrCreateFailed = true;
                            TestOrCreateSucceeded = false;
                            return Error;
                        }
                    }
                    catch (Exception ex)
                    {
                        // E.g. an unreachable server gives "Connection failed" with the
                        // exception's message on the next line.
                        Error = "Connection failed" + Environment.NewLine + ex.Message;
                        TestOrCreateFailed = true;
                        TestOrCreateSucceeded = false;
                        TestOrCreateInProgress = false;
                        return Error;
                    }
                });
                testDatabaseConnectionTask.Start();
            }

        /// <summary>
        /// Unlike the test, this fixes the connection values on the calling thread: it builds the
        /// connection string, adds an application name, MultipleActiveResultSets and
        /// TrustServerCertificate, and makes CliptestContext options before the task starts; the
        /// task is not awaited.
        /// </summary>
        private void CreateDatabaseConnectionAsync()
        {            
            TestOrCreateSucceeded = false;
            TestOrCreateFailed = false;
            TestOrCreateInProgress = true;
            Error = "Please Wait..";            

            Microsoft.Data.SqlClient.SqlConnectionStringBuilder sqlConnectionStringBuilder = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder(Helper.BuildConnectionString(Servername, Database, UseIntegratedSecurity, Username, Password));
            var name = System.Reflection.Assembly.GetCallingAssembly().GetName();
            sqlConnectionStringBuilder.ApplicationName = string.Format(CultureInfo.InvariantCulture, "{0} V{1}", name.Name, name.Version);
            sqlConnectionStringBuilder.MultipleActiveResultSets = true;
            sqlConnectionStringBuilder.TrustServerCertificate = true;
            var optionsBuilder = new Microsoft.EntityFrameworkCore.DbContextOptionsBuilder<CliptestContext>();
            var options = optionsBuilder.UseSqlServer(sqlConnectionStringBuilder.ToString()).Options;          
            
            var createDatabaseTask = new System.Threading.Tasks.Task<string>(() =>
                {                    
                    try
                    {                                                
                        using (var context = new CliptestContext(options))
                        {                            
                            // EnsureCreated creates the database and its tables from the
                            // CliptestContext model when the database does not exist; a database
                            // that already has tables is left unchanged.
                            context.Database.EnsureCreated();
                        }
                        
                        TestOrCreateInProgress = false;
                        TestOrCreateSucceeded = true;
                        TestOrCreateFailed = false;
                        Error = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LogLevels.Error, ex);
                        Error = "Create database failed" + Environment.NewLine + ex.Message;
                        TestOrCreateFailed = true;
                        TestOrCreateSucceeded = false;
                        TestOrCreateInProgress = false;
                    }

                    return Error;
                });
            createDatabaseTask.Start();
        }

        #endregion
    }
}
