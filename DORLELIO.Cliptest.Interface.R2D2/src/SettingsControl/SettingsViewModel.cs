/*
 * Holds the editable settings state behind a settings view and runs a connection test. Update
 * fills the properties from a Settings object, or from defaults when it is null. Save builds a new
 * Settings from the critical-event-file sub view model and the simulation flag. Each property
 * raises PropertyChanged only when its value changes. The test command starts TestConnectionAsync,
 * which calls getLabelPartId on R2D2Access.Instance on a background task and reports the outcome
 * through the progress, success, failure and Error properties.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Controls.CriticalEventFileConfiguration;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Interface.R2D2.SettingsControl
{
    public class SettingsViewModel : INotifyPropertyChanged
    {
        #region properties

        private CriticalEventFileConfigurationViewModel _criticalEventFileConfiguration;
        public CriticalEventFileConfigurationViewModel CriticalEventFileConfiguration
        {
            get => this._criticalEventFileConfiguration;
            set
            {
                // Comparing first means assigning the same instance again raises no change
                // notification.
                if (value != this._criticalEventFileConfiguration)
                {
                    this._criticalEventFileConfiguration = value;
                    this.NotifyPropertyChanged();
                }
            }
        }

        private string _labelId;

        public string LabelId
        {
            get => this._labelId;
            set
            {
                // Strings compare by value, so setting the same text again notifies nothing.
                if (value != this._labelId)
                {
                    this._labelId = value;
                    this.NotifyPropertyChanged();
                }
            }
        }

        private bool _testSucceeded;
        public bool TestSucceeded
        {
            get => this._testSucceeded;
            set
            {
                if (value != this._testSucceeded)
                {
                    this._testSucceeded = value;
                    this.NotifyPropertyChanged();
                }
            }
        }

        private bool _testFailed;
        public bool TestFailed
        {
            get => this._testFailed;
            set
            {
                if (value != this._testFailed)
                {
                    this._testFailed = value;
                    this.NotifyPropertyChanged();
                }
            }
        }
        private bool _testConnectionInProgress;
        public bool TestConnectionInProgress
        {
            get => this._testConnectionInProgress;
            set
            {
                if (value != this._testConnectionInProgress)
                {
                    this._testConnectionInProgress = value;
                    this.NotifyPropertyChanged();
                }
            }
        }

        private string _error;
        public string Error
        {
            get => this._error;
            set
            {
                if (value != this._error)
                {
                    this._error = value;
                    this.NotifyPropertyChanged();
                }
            }
        }

        private bool _simulationEnabled;
        public bool SimulationEnabled
        {
            get => this._simulationEnabled;
            set
            {
                if (value != this._simulationEnabled)
                {
                    this._simulationEnabled = value;
                    this.NotifyPropertyChanged();
                }
            }
        }

        public event EventHandler SettingsChanged;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters pass no argument.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        #endregion

        #region commands

        public UserControl View { get; set; }

        public ICommand TestConnectionCommand { get; private set; }

        /// <summary>
        /// Exceptions are caught and logged here because nothing awaits this async void handler,
        /// and the returned status string is discarded.
        /// </summary>
        private async void TestConnectionCommand_ExecuteHandler(object parameter)
        {
            try
            {
                // The timeout is in seconds, so 5 becomes a 5000 ms wait inside
                // TestConnectionAsync.
                await TestConnectionAsync(5);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

        /// <summary>
        /// Always true, so the command stays enabled even while a test is in progress.
        /// </summary>
        private bool TestConnectionCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        #endregion
        #region constructors

        public SettingsViewModel(Settings settings)
        {
            TestConnectionCommand = new RelayCommand(this.TestConnectionCommand_ExecuteHandler, this.TestConnectionCommand_CanExecuteHandler);
            this.Update(settings);
        }

        /// <summary>
        /// Passing null makes Update fall back to Settings.GetDefaults().
        /// </summary>
        public SettingsViewModel() : this(null) { }

        #endregion
        #region methods

        /// <summary>
        /// Reads CriticalEventFileConfiguration without a null check, so it depends on an earlier
        /// Update having assigned it.
        /// </summary>
        public Settings Save()
        {
            return new Settings
            {
                CriticalEventsFileSettings = CriticalEventFileConfiguration.Save(),
                SimulationEnabled = this.SimulationEnabled
            };
        }

        public void Update(Settings settings)
        {
            // Any exception is logged and swallowed, and properties assigned before the failure
            // keep their new values.
            try
            {
                if (settings == null)
                    settings = Settings.GetDefaults();

                // A new sub view model is created on every call, so this setter always raises
                // PropertyChanged for bindings to CriticalEventFileConfiguration.
                CriticalEventFileConfiguration = new CriticalEventFileConfigurationViewModel(settings.CriticalEventsFileSettings);
                SimulationEnabled = settings.SimulationEnabled;
                // LabelId is reset to this fixed value on every update, overwriting any id entered
                // before.
                LabelId = "123456";
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }
        /// <summary>
        /// Runs the test on a thread-pool task and returns the Error property as read after that
        /// task ends, so the caller gets the final status text.
        /// </summary>
        private async Task<string> TestConnectionAsync(int timeout)
        {
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    // Resets the flags and shows a waiting message before the call starts; these
                    // setters run on the background thread, not the caller's.
                    TestConnectionInProgress = true;
                    TestSucceeded = false;
                    TestFailed = false;
                    Error = $"Please Wait (up to {timeout} seconds)..";
                    // gate and timedOut decide whether the call result or the timeout writes the
                    // final status. Whichever takes the lock first wins, and a result arriving
                    // after the timeout returns without changing anything.
                    var gate = new object();
                    var timedOut = false;
                    var task = Task.Factory.StartNew(async () =>
                    {
                        try
                        {
                            // A null or empty LabelId is replaced by a fixed id for the call,
                            // while the message below still prints LabelId itself.
                            var result = R2D2Access.Instance.getLabelPartId(string.IsNullOrEmpty(this.LabelId) ? "1234567" : this.LabelId);
                            lock (gate)
                            {
                                if (timedOut)
                                    return;
                                Error = $"Test for GetLabelPartId for labelid {this.LabelId} returned '{result}'";
                                TestSucceeded = true;
                                TestConnectionInProgress = false;
                            }
                        }
                        catch (Exception e)
                        {
                            lock (gate)
                            {
                                if (timedOut)
                                    return;
                                // Shows the inner exception's message when there is one, otherwise
                                // the exception's own message.
                                Error = $"Connection failed{Environment.NewLine}{((e.InnerException == null) ? e.Message : e.InnerException.Message)}";
                                TestFailed = true;
                                TestConnectionInProgress = false;
                            }
                        }
                    });

                    // Returns true if the test task has finished.
                    // Returns false if the connection test timed out.
                    if (!task.Wait(timeout * 1000))
                    {
                        lock (gate)
                        {
                            timedOut = true;
                            TestConnectionInProgress = false;
                            TestFailed = true;
                            TestSucceeded = false;
                            Error = "Connection test timed out";
                        }
                    }

                    return Error;
                }
                catch (Exception e)
                {
                    // Failures outside the call itself, such as in starting or waiting on the
                    // task, end in the failed state with only a short message in Error.
                    TestConnectionInProgress = false;
                    TestSucceeded = false;
                    TestFailed = true;
                    Error = "Connection failed";
                    return $"{Error}{Environment.NewLine}{e}";
                }
            });

            return Error;
        }

        #endregion
    }
}
