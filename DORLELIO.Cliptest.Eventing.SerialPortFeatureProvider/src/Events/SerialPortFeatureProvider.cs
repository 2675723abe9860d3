/*
 * Reads messages from a COM port and writes data to it, ending each message with a configurable
 * terminator. Construction loads the configuration, builds the view model and the capabilities,
 * and wires each ActionSendData to Send, TestSendData and the port settings; capabilities added
 * later are wired the same way. Start reopens the port and clears the receive buffer. Received
 * text collects in _buffer and is split at each terminator, and every complete message goes to
 * each EventDataReceived. Stop detaches the handler and releases the port, and Dispose calls Stop.
 */
using System;
using System.ComponentModel.Composition;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Actions;
using DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Events
{
    /// <summary>
    /// Reads terminated messages from a COM port (EventDataReceived) and writes configured data to it (ActionSendData).
    /// </summary>
    public class SerialPortFeatureProvider : FeatureProviderBase
    {
        public static string FeatureProviderName = "Serial Port";
        public static string FeatureProviderDescription = "Receives and sends terminated messages on a serial port";
        public static Guid FeatureProviderGuid => FeatureProviderIdentifiers.SerialPort;

        public sealed override Guid Id => FeatureProviderGuid;
        public sealed override string Name => FeatureProviderName;
        public sealed override string Description => FeatureProviderDescription;

        /// <summary>
        /// Both are casts of base properties and yield null when the stored object is of another
        /// type.
        /// </summary>
        private ProviderConfiguration _configuration => Configuration as ProviderConfiguration;
        private ProviderConfigurationViewModel _configurationViewModel => ConfigurationViewModel as ProviderConfigurationViewModel;
        private object _configurationControl;
        private SerialPort _serialPort;
        /// <summary>
        /// Text read but not yet terminated. It carries over between DataReceived calls and is
        /// cleared by Start.
        /// </summary>
        private string _buffer = string.Empty;

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public override object ConfigurationControl => _configurationControl ??= new ProviderConfigurationView(_configurationViewModel);

        public SerialPortFeatureProvider(Guid instanceId, string instanceName) : base(instanceId, instanceName)
        {
            var configuration = LoadConfiguration();
            ConfigurationViewModel = new ProviderConfigurationViewModel(configuration);
            // InitCapabilities takes the loaded settings as its argument because Configuration is
            // only assigned on the next line.
            InitCapabilities(configuration);
            Configuration = configuration;
        }

        /// <summary>
        /// Regex.Unescape turns escapes into characters: a configured \r\n (four characters)
        /// becomes carriage return plus line feed. With no configuration or terminator, a line feed
        /// is used. The value is evaluated on each use.
        /// </summary>
        private string Terminator => Regex.Unescape(_configuration?.MessageTerminator ?? @"\n");

        protected override void InitCapabilities(SettingsBase settings)
        {
            if (settings is not ProviderConfiguration configuration)
                return;

            // Clearing first makes a repeated call rebuild the list instead of adding to it.
            Capabilities.Clear();
            Capabilities.AddRange(CreateOrDefaultWithConfig<EventDataReceived, DataReceivedConfiguration>(configuration.DataReceivedConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<ActionSendData, SendDataConfiguration>(configuration.SendDataConfigurations));
            foreach (var action in Capabilities.OfType<ActionSendData>())
                Attach(action);
        }

        private void Attach(ActionSendData action)
        {
            action.Send = Send;
            action.TestSend = TestSendData;
            // Evaluated on each call. It prefers the result of SaveChanges on the view model's
            // ComPort and falls back to the stored ComPort settings.
            action.CurrentComPort = () => _configurationViewModel?.ComPort?.SaveChanges() ?? _configuration?.ComPort;
        }

        /// <summary>
        /// The casts carry the numeric values of the settings' Parity and StopBits over to the
        /// System.IO.Ports enums.
        /// </summary>
        private static SerialPort CreatePort(RS232SettingsBase comPort) =>
            new SerialPort(comPort.PortName, (int)comPort.BaudRate, (System.IO.Ports.Parity)comPort.Parity, (int)comPort.DataBits, (System.IO.Ports.StopBits)comPort.StopBits);

        public override void Start()
        {
            try
            {
                // Stop comes first so that a restart releases the previous port before opening a
                // new one. Clearing the buffer keeps text from the old connection out of new
                // messages.
                Stop();
                _buffer = string.Empty;
                _serialPort = CreatePort(_configuration.ComPort);
                _serialPort.DataReceived += SerialPort_DataReceived;
                _serialPort.Open();
                Logger.Log(LogLevels.Info, $"{InstanceName}({Name}) - {_configuration.ComPort.PortName} opened", LogDestination.File);
            }
            catch (Exception ex)
            {
                // Errors such as a port in use are only logged. If Open failed, _serialPort still
                // holds the unopened port, and Send's IsOpen check calls Start again.
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
        }

        public override void Stop()
        {
            if (_serialPort is null)
                return;
            try
            {
                // The handler is removed before Close and Dispose. _serialPort is nulled even when
                // these throw, so the next Start creates a fresh port.
                _serialPort.DataReceived -= SerialPort_DataReceived;
                _serialPort.Close();
                _serialPort.Dispose();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
            _serialPort = null;
        }

        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // SerialPort raises DataReceived on a secondary thread, and ReadExisting returns
                // whatever is buffered, which may be part of a message or several messages.
                _buffer += _serialPort.ReadExisting();
                int end;
                // one event per terminated message; the rest waits for its terminator
                while ((end = _buffer.IndexOf(Terminator, StringComparison.Ordinal)) >= 0)
                {
                    // With terminator line feed and buffer "A\nB\nC", the loop hands out "A" and
                    // then "B" and leaves "C" waiting.
                    var message = _buffer[..end];
                    _buffer = _buffer[(end + Terminator.Length)..];
                    foreach (var dataReceived in Capabilities.OfType<EventDataReceived>())
                        dataReceived.HandleData(message);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
        }

        public void Send(string data)
        {
            // Opens the port on demand when it is missing or closed. If Start fails, it only logs,
            // so the Write below throws to the caller; ActionSendData.Execute catches and logs
            // that.
            if (_serialPort is null || !_serialPort.IsOpen)
                Start();
            _serialPort.Write(data + Terminator);
        }

        /// <summary>
        /// Writes on the running port when it is open on the same port name; otherwise it opens a
        /// temporary port with the given settings and disposes it after the write. Any exception
        /// becomes a failed result carrying its message.
        /// </summary>
        public SendDataTestResult TestSendData(string data, RS232SettingsBase comPort)
        {
            try
            {
                if (_serialPort is not null && _serialPort.IsOpen && _serialPort.PortName == comPort.PortName)
                {
                    Send(data);
                }
                else
                {
                    using var port = CreatePort(comPort);
                    port.Open();
                    port.Write(data + Terminator);
                }
                return new SendDataTestResult(true, $"Gesendet an {comPort.PortName}.");
            }
            catch (Exception ex)
            {
                return new SendDataTestResult(false, ex.Message);
            }
        }

        /// <summary>
        /// Supplies default settings by capability type when the source has none; types other than
        /// the two listed get a DefaultConfiguration.
        /// </summary>
        private SettingsBase GetDefaultConfiguration(CapabilityBase source) => source switch
        {
            EventDataReceived => SettingsBase.GetDefaults<DataReceivedConfiguration>(out _),
            ActionSendData => SettingsBase.GetDefaults<SendDataConfiguration>(out _),
            _ => SettingsBase.GetDefaults<DefaultConfiguration>(out _)
        };

        public override CapabilityBase AddCapability(CapabilityBase source)
        {
            try
            {
                // Creates a new instance of the source's type through its six-argument
                // constructor, with a new Guid so the copy has its own Id. If the type has no
                // matching constructor, the call throws, and the error is logged and null is
                // returned.
                var capability = (CapabilityBase)Activator.CreateInstance(source.GetType(), InstanceId, InstanceName, Name, source.Configuration ?? GetDefaultConfiguration(source), Guid.NewGuid(), source.Name);
                if (capability is ActionSendData action)
                    Attach(action);
                Capabilities.Add(capability);
                return capability;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                return null;
            }
        }

        public override CapabilityBase RemoveCapability(CapabilityBase source)
        {
            // Only removes the capability from the list.
            Capabilities.Remove(source);
            return source;
        }

        protected override SettingsBase LoadConfiguration(string path = null)
        {
            try
            {
                // An empty path means the provider's own settings path. A read error is logged,
                // and the current settings are used, or the returned defaults when there are none.
                var result = SettingsBase.Read<ProviderConfiguration>(string.IsNullOrEmpty(path) ? this.GetSettingsPath() : path);
                if (result.Exception is not null)
                    Logger.Log(LogLevels.Error, result.Exception, LogDestination.File);
                return result.CurrentSettings ?? result.DefaultSettings;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                // Any exception from the read is logged, and the provider then starts from default
                // settings.
                return SettingsBase.GetDefaults<ProviderConfiguration>(out _);
            }
        }

        protected override SettingsBase ImportConfiguration(XElement settings)
        {
            var result = SettingsBase.Import<ProviderConfiguration>(settings);
            if (result.Exception is not null)
                Logger.Log(LogLevels.Error, result.Exception, LogDestination.File);
            // Same fallback as LoadConfiguration: current settings if present, else defaults.
            return result.CurrentSettings ?? result.DefaultSettings;
        }

        protected override void Dispose(bool disposing)
        {
            // The Disposed check makes a second call do nothing. The port is stopped only when
            // disposing is true, not on a finalizer call.
            if (Disposed)
                return;
            if (disposing)
                Stop();
            base.Dispose(disposing);
        }
    }
}
