/*
 * Defines the stored settings for the serial provider's two capabilities, sending data and
 * reacting to received data, along with the view models that edit them. Each view model loads
 * values through Update. When no settings object is given, it falls back to the SettingsBase
 * defaults. Save builds a new settings object from the edited value. The send view model also
 * offers a test command. It runs a send function supplied by the caller on a pool thread, passes
 * the current port settings, and shows the returned message in SendStatus.
 */
using System;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;
using System.Threading.Tasks;
using System.Windows.Input;
using DORLELIO.Cliptest.Eventing.Interfaces;

namespace DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Configuration
{
    public class SendDataConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting]
        public Guid Id { get; set; }

        [Setting("")]
        public string Name { get; set; }

        [Setting("")]
        public string Data { get; set; }
    }

    public class SendDataConfigurationViewModel : ConfigurationViewModelBase
    {
        /// <summary>
        /// Sends the given text over the given port settings for a test. When this is null, the
        /// test command only reports that sending is unavailable.
        /// </summary>
        private readonly Func<string, RS232SettingsBase, SendDataTestResult> _testSendData;
        /// <summary>
        /// Read at click time. When it is null, the send function receives null for the port.
        /// </summary>
        private readonly Func<RS232SettingsBase> _getCurrentComPort;
        private string _data;
        private string _sendStatus;
        private bool _isTesting;
        public string Data
        {
            get => _data;
            set
            {
                if (value == _data) return;
                _data = value;
                RaisePropertyChanged();
                // The test command's CanExecute depends on Data, so WPF is asked to query it
                // again. Without this call the button could stay disabled after text is typed.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public string SendStatus
        {
            get => _sendStatus;
            set
            {
                if (value == _sendStatus) return;
                _sendStatus = value;
                RaisePropertyChanged();
            }
        }

        public bool IsTesting
        {
            get => _isTesting;
            set
            {
                if (value == _isTesting) return;
                _isTesting = value;
                RaisePropertyChanged();
                // Asks WPF to query the command again, so the button is disabled during a test and
                // enabled once it ends.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public ICommand TestSendCommand { get; }

        /// <summary>
        /// The shorter constructors pass null for the send and port functions, so a view model
        /// built through them cannot run a test send.
        /// </summary>
        public SendDataConfigurationViewModel()
            : this(null, null, null)
        {
        }

        public SendDataConfigurationViewModel(SendDataConfiguration configuration)
            : this(configuration, null, null)
        {
        }

        public SendDataConfigurationViewModel(
            SendDataConfiguration configuration,
            Func<string, RS232SettingsBase, SendDataTestResult> testSendData,
            Func<RS232SettingsBase> getCurrentComPort)
        {
            if (configuration == null)
            {
                // A null configuration is replaced by the SettingsBase defaults. An exception
                // reported while building them is logged, not thrown.
                configuration = SettingsBase.GetDefaults<SendDataConfiguration>(out var ex);
                if (ex != null) Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }

            _testSendData = testSendData;
            _getCurrentComPort = getCurrentComPort;
            TestSendCommand = new RelayCommand(TestSendCommand_ExecuteHandler, TestSendCommand_CanExecuteHandler);

            Update(configuration);
            SendStatus = string.Empty;
        }

        /// <summary>
        /// Returns a new object rather than changing the one passed to Update.
        /// </summary>
        public SendDataConfiguration Save()
            => new()
            {
                Data = Data
            };

        public void Update(SendDataConfiguration configuration)
        {
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, $"Could not update {nameof(SendDataConfigurationViewModel)}. configuration is null", LogDestination.File);
                return;
            }

            Data = configuration.Data;
        }

        /// <summary>
        /// This is an async void command handler, so exceptions are caught here. The finally block
        /// always clears IsTesting, which lets the command run again.
        /// </summary>
        private async void TestSendCommand_ExecuteHandler(object parameter)
        {
            try
            {
                if (_testSendData == null)
                {
                    SendStatus = "Senden nicht verfugbar.";
                    return;
                }

                IsTesting = true;
                SendStatus = "Sende...";

                // The port and Data are read into locals before Task.Run. The background send then
                // uses the values from click time, even if Data is edited while it runs.
                var currentComPort = _getCurrentComPort?.Invoke();
                var data = Data;
                var result = await Task.Run(() => _testSendData(data, currentComPort));

                // A null result shows a fixed message instead of leaving the status blank.
                SendStatus = result?.Message ?? "Kein Ergebnis erhalten.";
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                SendStatus = $"Senden fehlgeschlagen: {ex.Message}";
            }
            finally
            {
                IsTesting = false;
            }
        }

        /// <summary>
        /// Disabled while a test is running, which prevents overlapping sends. Also disabled when
        /// Data is null, empty or only whitespace.
        /// </summary>
        private bool TestSendCommand_CanExecuteHandler(object parameter)
            => !IsTesting && !string.IsNullOrWhiteSpace(Data);
    }

    public class DataReceivedConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting]
        public Guid Id { get; set; }

        [Setting("")]
        public string Name { get; set; }

        [Setting("")]
        public string ValueFilter { get; set; }
    }

    public class DataReceivedConfigurationViewModel : ConfigurationViewModelBase
    {
        private string _valueFilter;

        public string ValueFilter
        {
            get => _valueFilter;
            set
            {
                if (value == _valueFilter) return;
                _valueFilter = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts from the defaults, so the other constructor still holds values when it is given
        /// null.
        /// </summary>
        public DataReceivedConfigurationViewModel()
        {
            var configuration = SettingsBase.GetDefaults<DataReceivedConfiguration>(out var ex);
            if (ex != null) Logger.Log(LogLevels.Error, ex, LogDestination.File);

            Update(configuration);
        }

        /// <summary>
        /// Runs the default constructor first. A null configuration is then logged by Update and
        /// the defaults stay in place.
        /// </summary>
        public DataReceivedConfigurationViewModel(DataReceivedConfiguration configuration) : this()
        {
            Update(configuration);
        }

        public DataReceivedConfiguration Save()
            => new()
            {
                ValueFilter = ValueFilter
            };

        public void Update(DataReceivedConfiguration configuration)
        {
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, $"Could not update {nameof(DataReceivedConfigurationViewModel)}. configuration is null", LogDestination.File);
                return;
            }

            ValueFilter = configuration.ValueFilter;
        }
    }
}

namespace DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Configuration
{
    /// <summary>
    /// Outcome of a test send from the configuration screen.
    /// </summary>
    public class SendDataTestResult
    {
        public bool Success { get; }
        public string Message { get; }

        public SendDataTestResult(bool success, string message)
        {
            Success = success;
            Message = message;
        }
    }
}
