/*
 * Backs the settings panel by holding editable host, port and simulation values taken from a
 * Settings object, reporting each change through PropertyChanged, and building a new Settings from
 * them on Save. A connection test command either checks that a file exists in simulation mode or
 * runs a network check through ZallalorProcessor.TestConnection bounded by a timeout. The test
 * publishes its outcome through TestConnectionInProgress, TestSucceeded, TestFailed and Error.
 * Update and Save share _settings, which keeps the values the panel does not edit so that Save can
 * carry them over.
 */
namespace DORLELIO.Cliptest.Interface.Zallalor.SettingsControl
{
    #region Using Directives
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using System.Windows.Input;

    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.Misc;

    #endregion

    public class SettingsViewModel : INotifyPropertyChanged, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Last Settings passed to the constructor or Update, or the defaults when that was null;
        /// Save reads the timeout and answer-end values from it.
        /// </summary>
        private Settings _settings;
        private string _host;

        private int _port;

        private bool _simulationEnabled;

        private bool _testConnectionInProgress;

        private bool _testSucceeded;

        private bool _testFailed;

        private string _error;

        #endregion
        #region Commands

        public ICommand SelectFolderDialogCommand { get; private set; }

        #endregion Commands

        #region Properties

        #region Settings
        public string Host
        {
            get => this._host;
            set
            {
                // Skipping equal values keeps PropertyChanged from firing when a binding writes
                // back the same value; the other setters follow the same pattern.
                if (value == this._host)
                {
                    return;
                }

                this._host = value;
                NotifyPropertyChanged();
            }
        }

        public int Port
        {
            get => this._port;
            set
            {
                if (value == this._port)
                {
                    return;
                }

                this._port = value;
                NotifyPropertyChanged();
            }
        }


        public bool SimulationEnabled
        {
            get => this._simulationEnabled;
            set
            {
                if (value == this._simulationEnabled)
                {
                    return;
                }

                this._simulationEnabled = value;
                NotifyPropertyChanged();
            }
        }


        /// <summary>
        /// Computed on each read and never announced through PropertyChanged; the path is the same
        /// file the simulated connection test checks for.
        /// </summary>
        public string TextSimulationResponse => "Simulation Enabled: Response will be retrieved from file " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "workingData.xml");

        #endregion Settings

        #region TestConnection

        public bool TestConnectionInProgress
        {
            get => this._testConnectionInProgress;
            set
            {
                if (value == this._testConnectionInProgress)
                {
                    return;
                }

                this._testConnectionInProgress = value;
                NotifyPropertyChanged();
            }
        }

        public bool TestSucceeded
        {
            get => this._testSucceeded;
            set
            {
                if (value == this._testSucceeded)
                {
                    return;
                }

                this._testSucceeded = value;
                NotifyPropertyChanged();
            }
        }

        public bool TestFailed
        {
            get => this._testFailed;
            set
            {
                if (value == this._testFailed)
                {
                    return;
                }

                this._testFailed = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand TestConnectionCommand { get; private set; }
        #endregion TestConnection

        #endregion Properties

        #region Events
        public event EventHandler SettingsChanged;

        #endregion Events

        #region Other Properties

        public UserControl View { get; set; }
        #endregion Other Properties

        /// <summary>
        /// Runs the test with a five-second limit; as an async void handler it cannot be awaited by
        /// the command, so exceptions are logged here instead of propagating.
        /// </summary>
        private async void TestConnectionCommand_ExecuteHandler(object parameter)
        {
            try
            {
                await TestDatabaseConnectionAsync(5);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        /// <summary>
        /// The test command is always enabled, including while a test is in progress.
        /// </summary>
        private bool TestConnectionCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        public SettingsViewModel()
            : this(null)
        {
        }

        public SettingsViewModel(Settings settings)
        {
            // A null argument falls back to the defaults, as in Update.
            this._settings = settings ?? Settings.GetDefaults();

            // Since the boolean fields start false, these setters return early; only Error
            // changes, from null to empty, and raises PropertyChanged.
            this.TestSucceeded = false;
            this.TestFailed = false;
            this.TestConnectionInProgress = false;
            this.Error = string.Empty;

            this.TestConnectionCommand = new Command(this.TestConnectionCommand_ExecuteHandler, this.TestConnectionCommand_CanExecuteHandler);
            // Update repeats the null fallback, then copies Host, Port and SimulationEnabled into
            // the bound properties.
            this.Update(settings);
        }
        #region Methods
        /// <summary>
        /// Builds a fresh Settings rather than changing _settings: the edited fields come from the
        /// properties, while the timeouts and answer-end identifier are carried over unchanged from
        /// the last loaded Settings.
        /// </summary>
        public Settings Save()
        {
            var result = new Settings
            {
                Host = this.Host,
                Port = this.Port,
                SimulationEnabled = this.SimulationEnabled,
                ReceiveTimeoutMs = this._settings.ReceiveTimeoutMs,
                SendTimeoutMs = this._settings.SendTimeoutMs,
                KrosyAnswerEndIdentifier = this._settings.KrosyAnswerEndIdentifier
            };

            return result;
        }

        /// <summary>
        /// Reloads the panel from settings; an exception while reading is logged and swallowed,
        /// leaving any properties already assigned in place.
        /// </summary>
        public void Update(Settings settings)
        {
            try
            {
                this._settings = settings ?? Settings.GetDefaults();

                this.Host = this._settings.Host;
                this.Port = this._settings.Port;
                this.SimulationEnabled = this._settings.SimulationEnabled;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        private void NotifySettingsChanged()
        {
            this.SettingsChanged?.Invoke(this, EventArgs.Empty);
        }


        #endregion Methods

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the caller's name, so a call from the Port setter raises the
        /// event for "Port".
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged

        #region IDataErrorInfo

        public string Error
        {
            get => this._error;
            set
            {
                if (value == this._error)
                {
                    return;
                }

                this._error = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// WPF asks this indexer for each validated binding; validate returns an empty string for
        /// every name, so no property is reported as invalid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                return this.validate(columnName);
            }
        }

        private string validate(string properyName)
        {
            var result = string.Empty;
            return result;
        }

        #endregion IDataErrorInfo

        #region Test DB Connect 

        /// <summary>
        /// Returns the resulting Error text once the outcome is known; the status properties are
        /// set along the way so bindings can show progress and result.
        /// </summary>
        private async Task<string> TestDatabaseConnectionAsync(int timeout)
        {
            // Simulation mode touches no network and finishes synchronously: it succeeds only if
            // workingData.xml exists in the application base directory.
            if (this.SimulationEnabled)
            {
                var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "workingData.xml");
                if (File.Exists(file))
                {
                    this.TestFailed = false;
                    this.TestSucceeded = true;
                    this.Error = string.Empty;
                    return this.Error;
                }
                else
                {
                    this.TestFailed = true;
                    this.TestSucceeded = false;
                    this.Error = $"File {file} does not exist";
                    return this.Error;
                }
            }

            // The outer task runs on the thread pool so that the blocking Wait below does not hold
            // the caller's thread; its string result is not read, and the method returns Error
            // after it ends.
            await Task.Factory.StartNew(() =>
            {
                this.TestConnectionInProgress = true;
                this.TestSucceeded = false;
                this.TestFailed = false;
                this.Error = $"Please Wait (up to {timeout} seconds)..";

                // The inner task performs the real check; each branch it can take sets in-progress
                // back to false along with both outcome flags.
                var task = Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            string response;

                            var success = ZallalorProcessor.TestConnection(this.Host, this.Port, out response);
                            this.TestConnectionInProgress = false;
                            if (success)
                            {
                                this.TestFailed = false;
                                this.TestSucceeded = true;
                                this.Error = string.Empty;
                            }
                            else
                            {
                                this.TestFailed = true;
                                this.TestSucceeded = false;
                                this.Error = "Connection failed" + Environment.NewLine + response;
                            }
                            return this.Error;
                        }
                        catch (Exception ex)
                        {
                            this.TestConnectionInProgress = false;
                            this.TestSucceeded = false;
                            this.TestFailed = true;
                            this.Error = "Connection failed";
                            // Error holds only "Connection failed"; the exception message is added
                            // to this task's return value alone.
                            return this.Error + Environment.NewLine + ex.Message;
                        }
                    });

                // Wait returns false when the inner task has not finished within timeout seconds,
                // for example 5 when started from the command handler.
                var result = task.Wait(TimeSpan.FromSeconds(timeout));

                if (result)
                {
                    return this.Error;
                }

                // Timeout case: reported as a failure with its own message in Error.
                this.TestConnectionInProgress = false;
                this.TestFailed = true;
                this.TestSucceeded = false;
                this.Error = "Connection test timed out";

                return this.Error;
            });

            return this.Error;
        }

        #endregion Test DB Connect 
    }
}
