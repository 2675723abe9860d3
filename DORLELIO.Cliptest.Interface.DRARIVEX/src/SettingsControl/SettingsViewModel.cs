/*
 * Backs a settings editor: it wraps a Settings object, splits its connection string into server,
 * database and credential fields, validates those fields for WPF binding through IDataErrorInfo,
 * and can test a database connection on a background task. The constructor calls Update, which
 * loads the fields and creates the two sub-configuration view models. Save needs those sub-models,
 * and it returns the same Settings instance after rebuilding the connection string from the
 * current fields. Editing a field raises PropertyChanged and SettingsChanged, and clears any
 * earlier test success.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Controls.CriticalEventFileConfiguration;
using DORLELIO.Cliptest.Base.GUI.Controls.UnconfiguredClipsConfiguration;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Interface.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;


namespace DORLELIO.Cliptest.Interface.DRARIVEX.SettingsControl
{
	public class SettingsViewModel : INotifyPropertyChanged, IDataErrorInfo
	{
		/// <summary>
		/// The object being edited in place. PollInterval and LogErrorToDatabase write straight
		/// into it, but the connection fields are held separately and only reach it through Save.
		/// </summary>
		private Settings _settings;
		private string _connectionString;
		private string _servername;
		private bool _servernameIsValid;
		private string _database;
		private bool _databaseIsValid;
		private string _username;
		private bool _usernameIsValid;

		private string _password;

		private bool _useIntegratedSecurity;

		private bool _testConnectionInProgress;

		private CriticalEventFileConfigurationViewModel _criticalEventFileConfiguration;
		private UnconfiguredClipsConfigurationViewModel _unconfiguredClipsConfiguration;

		/// <summary>
		/// Set only by Update and Save. Editing Servername, Database and the other connection
		/// fields leaves it unchanged until Save rebuilds it.
		/// </summary>
		public string            ConnectionString
		{
			get => _connectionString;
			set
			{
				if (value != _connectionString)
				{
					_connectionString = value;
					NotifyPropertyChanged();
				}
			}
		}

		public int PollInterval
		{
			get => _settings.PollInterval;
			set
			{
				if (value == _settings.PollInterval)
					return;
				_settings.PollInterval = value;
				NotifyPropertyChanged();
				NotifySettingsChanged();
			}
		}

		public bool              LogErrorToDatabase
		{
			get => _settings.LogErrorToDatabase;
			set
			{
				if (value == _settings.LogErrorToDatabase)
					return;
				_settings.LogErrorToDatabase = value;
				NotifyPropertyChanged();
				NotifySettingsChanged();
			}
		}

		public string Servername
		{
			get => _servername;
			set
			{
				if (value != _servername)
				{
					_servername = value;
					NotifyPropertyChanged();
					// A change to any connection field makes a past successful test stale, so the
					// success flag is cleared.
					TestSucceeded = false;
					NotifySettingsChanged();
				}
			}
		}

		public bool ServernameIsValid
		{
			get => _servernameIsValid;
			set
			{
				if (value != _servernameIsValid)
				{
					_servernameIsValid = value;
					NotifyPropertyChanged();
				}
			}
		}

		public string            Database
		{
			get => _database;
			set
			{
				if (value != _database)
				{
					_database = value;
					NotifyPropertyChanged();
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
					NotifyPropertyChanged();
				}
			}
		}

		public string            Username
		{
			get => _username;
			set
			{
				if (value != _username)
				{
					_username = value;
					NotifyPropertyChanged();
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
					NotifyPropertyChanged();
				}
			}
		}

		public string            Password
		{
			get => _password;
			set
			{
				if (value != _password)
				{
					_password = value;
					NotifyPropertyChanged();
					TestSucceeded = false;
					NotifySettingsChanged();
				}
			}
		}

		public bool              UseIntegratedSecurity
		{
			get => _useIntegratedSecurity;
			set
			{
				if (value != _useIntegratedSecurity)
				{
					_useIntegratedSecurity = value;
					NotifyPropertyChanged();
					// The Username rule depends on this flag, so the check is re-run here to
					// refresh UsernameIsValid. Its message is discarded.
					validate(nameof(Username));
					TestSucceeded = false;
					NotifySettingsChanged();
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
					NotifyPropertyChanged();
				}
			}
		}

		public               CriticalEventFileConfigurationViewModel CriticalEventFileConfiguration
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

		public UnconfiguredClipsConfigurationViewModel   UnconfiguredClipsConfiguration
												 {
													 get => _unconfiguredClipsConfiguration;
													 set
													 {
														 if (value != _unconfiguredClipsConfiguration)
														 {
															 _unconfiguredClipsConfiguration = value;
															 NotifyPropertyChanged();
														 }
													 }
												 }

		/// <summary>
		/// Raised on edits to the poll interval, the logging flag and the connection fields.
		/// Test-state properties and sub-model replacement don't raise it.
		/// </summary>
		public event EventHandler SettingsChanged;

		public System.Windows.Controls.UserControl View { get; set; }

		private void NotifySettingsChanged()
		{
			SettingsChanged?.Invoke(this, EventArgs.Empty);
		}


		public event PropertyChangedEventHandler PropertyChanged;

		void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(
				this,
				new PropertyChangedEventArgs(propertyName));
		}

		private bool _testSucceeded;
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

		private bool _testFailed;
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

		private string _error;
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

		/// <summary>
		/// WPF calls this for each bound property. Besides returning the message, validate sets the
		/// *IsValid flags that gate TestConnectionCommand. Any other name returns an empty string.
		/// </summary>
		public string this[string columnName] => validate(columnName);

		public System.Windows.Input.ICommand TestConnectionCommand { get; private set; }

		/// <summary>
		/// The handler is async void, so no caller can observe an exception. Any failure is caught
		/// and logged here instead.
		/// </summary>
		private async void TestConnectionCommand_ExecuteHandler(object parameter)
		{
			try
			{
				await TestDatabaseConnectionAsync();
			}
			catch (Exception e)
			{
				Logger.Log(LogLevels.Warn, e);
			}

		}
		/// <summary>
		/// The three flags start false and become true only after validate has checked each name.
		/// The command therefore stays disabled until the binding has queried Servername, Database
		/// and Username.
		/// </summary>
		private bool TestConnectionCommand_CanExecuteHandler(object parameter)
		{
			return (ServernameIsValid && DatabaseIsValid && UsernameIsValid);
		}



		public SettingsViewModel(Settings settings)
		{
			// A null argument falls back to defaults, so _settings is never null after this line.
			_settings = settings ?? Settings.GetDefaults();
			TestSucceeded = false;
			TestFailed = false;
			TestConnectionInProgress = false;
			Error = string.Empty;
			TestConnectionCommand = new RelayCommand(TestConnectionCommand_ExecuteHandler, TestConnectionCommand_CanExecuteHandler);

			Update(settings);
		}

		/// <summary>
		/// The cast selects the Settings overload, so this builds a view model from default
		/// settings.
		/// </summary>
		public SettingsViewModel() : this((Settings)null)
		{
			
		}

		/// <summary>
		/// Reads both sub-models, so Update must have created them. The connection string comes
		/// from the current fields, not from the value Update loaded.
		/// </summary>
		public Settings Save()
		{
			_settings.CriticalEventsFileSettings = CriticalEventFileConfiguration.Save();
			_settings.UnconfiguredClipsSettings = UnconfiguredClipsConfiguration.Save();
			ConnectionString = Helper.BuildConnectionString(Servername, Database, UseIntegratedSecurity, Username, Password, 5);
			_settings.ConnectionString = ConnectionString;

			return _settings;
		}

		/// <summary>
		/// There is no await, so the body runs synchronously within the call. Any exception,
		/// including one from the sub-model constructors, is logged and leaves the view model
		/// partly updated.
		/// </summary>
		public async void Update(Settings settings)
		{
			try
			{
				_settings = settings ?? Settings.GetDefaults();


				// Fresh sub-models replace the earlier ones, so edits in the previous instances
				// are dropped.
				CriticalEventFileConfiguration = new CriticalEventFileConfigurationViewModel(_settings.CriticalEventsFileSettings);
				UnconfiguredClipsConfiguration = new UnconfiguredClipsConfigurationViewModel(_settings.UnconfiguredClipsSettings);

				ConnectionString = settings?.ConnectionString;
				// If parsing fails, the server, database and credential fields keep their previous
				// values.
				if(Helper.ParseConnectionString(ConnectionString, out string servername, out string database, out bool useIntegratedSecurity, out string username, out string password))
				{
					// Each assignment that changes a value raises SettingsChanged and clears
					// TestSucceeded, so loading can fire the event several times.
					Servername = servername;
					Database = database;
					UseIntegratedSecurity = useIntegratedSecurity;
					Username = username;
					Password = password;
				}
				else
				{
					Logger.Log(LogLevels.Info, "Failed to parse connection string", LogDestination.File);
				}
			}
			catch (Exception e)
			{
				Logger.Log(LogLevels.Warn, e);
			}
		}

		/// <summary>
		/// Sets the flag to true first and back to false on failure, so each check leaves an
		/// up-to-date flag. Whitespace-only text counts as empty. An empty Username is accepted
		/// while integrated security is on.
		/// </summary>
		string validate(string properyName)
		{
			string error = string.Empty;
			switch (properyName)
			{
				case nameof(Servername):
					ServernameIsValid = true;
					if (Servername == null || string.IsNullOrEmpty(Servername.Trim()))
					{
						error = "Servername is empty";
						ServernameIsValid = false;
					}
					break;
				case nameof(Database):
					DatabaseIsValid = true;
					if (Database == null || string.IsNullOrEmpty(Database.Trim()))
					{
						error = "Database name is empty";
						DatabaseIsValid = false;
					}
					break;
				case nameof(Username):
                    UsernameIsValid = true;
                    if (Username == null || string.IsNullOrEmpty(Username.Trim()))
					{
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
		/// Resets the status flags and shows a wait message on the calling thread before the work
		/// starts.
		/// </summary>
		private Task<string> TestDatabaseConnectionAsync()
		{
			TestSucceeded = false;
			TestFailed = false;
			TestConnectionInProgress = true;
			Error = "Please Wait..";
			// The task is created cold and started below on the default scheduler. The open
			// therefore runs off the calling thread, and the property setters inside raise
			// PropertyChanged from that thread.
			Task<string> task =  new Task<string>( () =>
			{
				try
				{
					using (SqlConnection connection = new SqlConnection(Helper.BuildConnectionString(Servername, Database, UseIntegratedSecurity, Username, Password, 5)))
					{
						connection.Open();
						// Open either returns with the connection open or throws. The throw goes
						// to the catch, which appends the exception message to Error.
						if (connection.State == System.Data.ConnectionState.Open)
						{
							TestSucceeded = true;
							TestConnectionInProgress = false;
							Error = string.Empty;
							return "Connection successful";
						}
						Error = "Connection failed";
						TestFailed = true;
						// Every path, including the catch, clears TestConnectionInProgress and
						// sets exactly one of TestSucceeded or TestFailed.
						TestConnectionInProgress = false;
						return Error;
					}
				}
				catch (Exception e)
				{
					Error = "Connection failed" + Environment.NewLine + e.Message;
					TestFailed = true;
					TestConnectionInProgress = false;
					return Error;
				}

			});
			task.Start();
			// The returned status string is awaited by the command handler and then discarded. The
			// UI reads the outcome from Error and the flags instead.
			return task;
		}

		public void Init()
		{

		}

	}
}
