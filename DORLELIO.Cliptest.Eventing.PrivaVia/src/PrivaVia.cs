/*
 * Connects the test system to a serial tension device: it sends framed ASCII commands, splits
 * incoming text on an ETX terminator, and turns each decoded reply into data, fault and
 * binding-clip events on the provider's capabilities. The constructor loads the configuration and
 * builds the capabilities, and InitCapabilities or AddCapability wire the action events to the
 * private handlers. Start rebuilds the port on a background task, and the DataReceived handler
 * feeds complete frames to DecodeMessage. SetBindingClips fills the list of expected clip
 * addresses, each accepted reply moves the smallest one to the done list, and the reset action
 * reports done clips as not pressed. Read sets _busyReading, so the event handler stays idle while
 * SendCommand waits for its own reply. A MEF-exported factory creates instances.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.PrivaVia.Configuration;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;
using System.ComponentModel.Composition;
using System.IO.Ports;
using System.Text;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.PrivaVia;

/// <summary>
/// The sealed Id, Name and Description overrides return the static members, so PrivaViaFactory
/// reports the same values without creating an instance.
/// </summary>
public class PrivaVia : FeatureProviderBase
{
    #region Constants and Fields

    public static string FeatureProviderName = "DrariLio Cpk";
    public static string FeatureProviderDescription = "Used to communicate to cable tie devices AT2000 CPK from DrariLio";

    /// <summary>
    /// Expression-bodied, so the shared identifier is read each time it is used rather than copied
    /// into the field.
    /// </summary>
    public static Guid FeatureProviderGuid => FeatureProviderIdentifiers.DrariLioCpk;


    public sealed override Guid Id => FeatureProviderGuid;

    public sealed override string Name => FeatureProviderName;

    public sealed override string Description => FeatureProviderDescription;

    /// <summary>
    /// The as-casts give null when the base properties hold another settings or view-model type.
    /// </summary>
    private ProviderConfiguration? _configuration => Configuration as ProviderConfiguration;

    private ProviderConfigurationViewModel? _configurationViewModel => ConfigurationViewModel as ProviderConfigurationViewModel;

    UserControl? _configurationControl;

    /// <summary>
    /// Created lazily on the first get and cached afterwards, so every caller receives the same
    /// view instance, bound to the view model built in the constructor.
    /// </summary>
    public UserControl? ConfigurationControl
    {
        get
        {
            if (_configurationControl is not null)
            {
                return _configurationControl;
            }

            _configurationControl = new ProviderConfigurationView(_configurationViewModel);

            return _configurationControl;
        }
    }

    /// <summary>
    /// Null until RestartSerialPort builds it; Stop and the failure path in Read dispose it and
    /// reset it to null, so the next Start or SendCommand builds a new port from the current
    /// configuration.
    /// </summary>
    SerialPort? _serialPort;

    /// <summary>
    /// Set to true only after Open succeeds in StartReceiving, which checks it to avoid opening
    /// twice; StopReceiving and the Read failure path clear it.
    /// </summary>
    public bool IsReceiving { get; private set; }

    /// <summary>
    /// True while Read polls the port, so that _serialPort_DataReceived returns early and does not
    /// take bytes meant for the pending Read.
    /// </summary>
    bool _busyReading = false;

    /// <summary>
    /// ETX; Read stops once its text contains it, and the DataReceived handler cuts frames at it.
    /// </summary>
    char _messageFinishLimiter = (char)0x03;
    /// <summary>
    /// Holds text that has arrived but has no terminator yet, across DataReceived calls;
    /// StartReceiving clears it.
    /// </summary>
    string _currentMessage;

    /// <summary>
    /// Addresses still expected to be bound; DecodeMessage takes them one per accepted reply and
    /// moves them to the done list.
    /// </summary>
    List<string> _requestedBindingClipAddresses;
    List<string> _doneBindingClipAddresses;
    #endregion


    #region PrivaVia
    /// <summary>
    /// Initializes a new instance of the 'PrivaVia' class
    /// </summary>
    public PrivaVia(Guid instanceId, string instanceName) : base(instanceId, instanceName)
    {
        // Both lists exist before any handler can run, because DecodeMessage and the reset handler
        // read them directly.
        _requestedBindingClipAddresses = new();
        _doneBindingClipAddresses = new();

        // LoadConfiguration falls back to defaults, so config is not expected to be null here.
        var config = LoadConfiguration();

        ConfigurationViewModel = new ProviderConfigurationViewModel(config);

        // The settings are passed in directly, so building the capabilities does not depend on
        // Configuration, which is assigned only afterwards.
        InitCapabilities(config);

        Configuration = config;
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Returns without changes for settings of any other type. Otherwise it rebuilds the list:
    /// send-command actions from SendCommandConfigurations and every other capability from
    /// DefaultConfigurations, then subscribes the handlers.
    /// </summary>
    protected override void InitCapabilities(SettingsBase settings)
    {
        if (settings is not ProviderConfiguration providerConfig)
        {
            return;
        }

        Capabilities?.Clear();

        //ActionSendCommand
        Capabilities.AddRange(CreateOrDefaultWithConfig<ActionSendCommand, SendCommandConfiguration>(providerConfig.SendCommandConfigurations));

        //ActionSetBindingClips
        Capabilities.AddRange(CreateOrDefault<ActionSetBindingClips>(providerConfig.DefaultConfigurations));
        Capabilities.AddRange(CreateOrDefault<ActionResetBindingClips>(providerConfig.DefaultConfigurations));

        //ClipEvents
        Capabilities.AddRange(CreateOrDefault<EventBindingClipReceived>(providerConfig.DefaultConfigurations));

        //ErrorEvents
        Capabilities.AddRange(CreateOrDefault<EventBindingFaulted>(providerConfig.DefaultConfigurations));
        Capabilities.AddRange(CreateOrDefault<EventBindingTooMuch>(providerConfig.DefaultConfigurations));

        //DataEvents
        Capabilities.AddRange(CreateOrDefault<EventDataReceived>(providerConfig.DefaultConfigurations));

        // Only the first action of each type found is subscribed here; capabilities added later
        // get their handlers in AddCapability.
        var setBindingsAction = Capabilities.OfType<ActionSetBindingClips>().FirstOrDefault();
        if (setBindingsAction is not null)
        {
            setBindingsAction.SetBindingClips += SetBindingClipsAction_SetBindingClips;
        }

        var resetBindingsAction = Capabilities.OfType<ActionResetBindingClips>().FirstOrDefault();
        if (resetBindingsAction is not null)
        {
            resetBindingsAction.ResetBindingClips += ResetBindingClipsAction_ResetBindingClips;
        }

        var sendCommandAction = Capabilities.OfType<ActionSendCommand>().FirstOrDefault();
        if (sendCommandAction is not null)
        {
            sendCommandAction.SendCommand += SendCommandAction_SendCommand;
        }
    }
    /// <summary>
    /// Supplies settings for AddCapability when the source has none: send-command actions get
    /// SendCommandConfiguration defaults and every other type gets DefaultConfiguration; the out
    /// exception is discarded.
    /// </summary>
    private SettingsBase GetDefaultConfiguration(CapabilityBase source)
    {
        return source switch
        {
            ActionSendCommand sendCommand => SettingsBase.GetDefaults<SendCommandConfiguration>(out _),
            _ => SettingsBase.GetDefaults<DefaultConfiguration>(out _)
        };
    }

    /// <summary>
    /// Exceptions are logged, not rethrown, so callers continue even when the port could not be
    /// built or opened.
    /// </summary>
    private void RestartSerialPort()
    {
        try
        {
            // Stop disposes the old port and sets the field to null, so a port built below picks
            // up changed ComPort settings.
            Stop();

            if (_serialPort is null)
            {
                // The configuration values are cast by number to the System.IO.Ports enums, so the
                // configuration's enum values must match those numbers.
                _serialPort = new SerialPort(
                    _configuration.ComPort.PortName,
                    (int)_configuration.ComPort.BaudRate,
                    (System.IO.Ports.Parity)_configuration.ComPort.Parity,
                    (int)_configuration.ComPort.DataBits,
                    (System.IO.Ports.StopBits)_configuration.ComPort.StopBits);
            }

            // Subscribes the DataReceived handler and opens the port.
            StartReceiving();
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.AppendedAndGlobal);
        }

    }
    #endregion


    #region IFeatureProvider

    /// <summary>
    /// The reply text returned by SendCommand is discarded here.
    /// </summary>
    private void SendCommandAction_SendCommand(object? sender, SendCommandEventArgs e)
    {
        _ = SendCommand(e.Command);
    }

    /// <summary>
    /// Every done address is reported as NotPressed to every EventBindingClipReceived, then both
    /// lists are emptied; for example, two done addresses and two receivers give four ClipReceived
    /// calls.
    /// </summary>
    private void ResetBindingClipsAction_ResetBindingClips(object? sender, EventArgs e)
    {
        Logger.Log(LogLevels.Info,
            "Start reset binding clips",
            LogDestination.AppendedAndGlobal);

        foreach (var bcAdr in _doneBindingClipAddresses)
        {
            var clipStatus = new ClipStatus(bcAdr, ClipState.NotPressed);
            foreach (var eventBindingClipReceived in Capabilities.OfType<EventBindingClipReceived>())
            {
                eventBindingClipReceived.ClipReceived(clipStatus);
            }
        }

        _doneBindingClipAddresses?.Clear();
        _requestedBindingClipAddresses?.Clear();

    }

    private void SetBindingClipsAction_SetBindingClips(object? sender, SetBindingClipsEventArgs e)
    {
        SetBindingClips(e.Test);
    }

    /// <summary>
    /// Returns immediately; the port is rebuilt on a thread-pool task, and failures appear only in
    /// the log.
    /// </summary>
    public override void Start()
    {
        Task.Factory.StartNew(RestartSerialPort);
    }

    /// <summary>
    /// An async void handler gives the port no task to observe, so the try/catch logs every failure
    /// here.
    /// </summary>
    private async void _serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
        try
        {
            if (_busyReading)
            {
                return;
            }

            // Read returns once its text contains ETX, or an empty string after a port error.
            var response = await Read();
            _currentMessage += response;
            while (_currentMessage.Contains(_messageFinishLimiter))
            {
                var endOfMessage = _currentMessage.IndexOf(_messageFinishLimiter);

                var currentMessage = _currentMessage[..endOfMessage];
                _currentMessage = _currentMessage[(endOfMessage + 1)..];
                DecodeMessage(currentMessage);
            }
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Fatal, ex, LogDestination.AppendedAndGlobal);
        }

    }

    /// <summary>
    /// Rebuilds the port when none exists, writes STX, the command and ETX, then awaits Read, whose
    /// result runs up to and including the first ETX chunk.
    /// </summary>
    public async Task<string> SendCommand(string command)
    {
        Logger.Log(LogLevels.Info,
            "Try to send command '" + command + "'",
            LogDestination.AppendedAndGlobal);

        if (_serialPort is null)
        {
            // The port is rebuilt on this thread, so it exists before it is written to just below.
            RestartSerialPort();// restart to re-init port
        }

        // Encoding.ASCII replaces any character outside ASCII with '?'.
        byte[] cmd = Encoding.ASCII.GetBytes(command);
        var _Handshake1 = new[]
        {
            (byte)0x02
        };
        var _Handshake2 = new[]
        {
            (byte)0x03
        };
        // The three writes go out in order as one frame: STX, payload, ETX.
        _serialPort.Write(_Handshake1, 0, _Handshake1.Length); // STX

        _serialPort.Write(cmd, 0, cmd.Length);

        _serialPort.Write(_Handshake2, 0, _Handshake2.Length); // ETX

        return await Read();
    }

    /// <summary>
    /// Every 50 ms it reads up to 1024 bytes and appends them as ASCII, until the text contains
    /// ETX. Any bytes after ETX in the same chunk are returned too, not kept in _currentMessage.
    /// </summary>
    private async Task<string> Read()
    {
        string response = string.Empty;


        // Set before the loop so that DataReceived events raised during the reply skip their own
        // read.
        _busyReading = true;
        while (!response.Contains(_messageFinishLimiter))
        {
            try
            {
                await Task.Delay(50);
                byte[] i = new byte[1024];
                int read = _serialPort.Read(i, 0, i.Length);
                Logger.Log(LogLevels.Info, $"Received {read} bytes", LogDestination.AppendedAndGlobal);

                // Only the first read bytes of the buffer are decoded; the rest of the 1024-byte
                // array is ignored.
                var responsePart = Encoding.ASCII.GetString(i.ToArray(), 0, read);

                //(char)3 ETX - !! only read of full command excepted !!
                //(char)4 EOT
                //(char)5 ENQ
                //(char)6 ACK
                //(char)21 NAK


                Logger.Log(LogLevels.Info, "Received response part " + responsePart, LogDestination.AppendedAndGlobal);
                response += responsePart;
            }
            catch (Exception e)
            {
                // After a failed read the port is torn down and the flags are cleared, so the next
                // SendCommand or Start opens a new port.
                _serialPort?.Close();
                _serialPort?.Dispose();
                _serialPort = null;
                IsReceiving = false;
                _busyReading = false;
                Logger.Log(LogLevels.Fatal, $"{e}", e, LogDestination.Global);
                return string.Empty;
            }
        }
        _busyReading = false;

        Logger.Log(LogLevels.Info, "Received response " + response, LogDestination.AppendedAndGlobal);

        return response;
    }

    /// <summary>
    /// Needs _serialPort to exist, which RestartSerialPort ensures; it clears the partial-frame
    /// buffer even when the port is already receiving.
    /// </summary>
    public void StartReceiving()
    {
        try
        {
            _currentMessage = string.Empty;

            if (IsReceiving is true)
            {
                Logger.Log(LogLevels.Info,
                 "Skip open " + _configuration.ComPort.PortName + " - port is already receiving",
                 LogDestination.AppendedAndGlobal);
                return;
            }

            Logger.Log(LogLevels.Info,
                "Try to open " + _configuration.ComPort.PortName,
                LogDestination.AppendedAndGlobal);

            // The handler is attached before Open, so data arriving right after opening is
            // handled.
            _serialPort.DataReceived += _serialPort_DataReceived;
            _serialPort.Open();
            IsReceiving = true;

            Logger.Log(LogLevels.Info,
                _configuration.ComPort.PortName + " opened",
                LogDestination.AppendedAndGlobal);
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.AppendedAndGlobal);
            IsReceiving = false;
        }
    }

    /// <summary>
    /// IsReceiving ends false whether or not unsubscribing or closing threw.
    /// </summary>
    public void StopReceiving()
    {
        try
        {
            _serialPort.DataReceived -= _serialPort_DataReceived;
            _serialPort?.Close();
            IsReceiving = false;
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.AppendedAndGlobal);
            IsReceiving = false;
        }
    }

    /// <summary>
    /// Does nothing without a port; otherwise it stops receiving, disposes the port and clears the
    /// field, so RestartSerialPort builds a new one.
    /// </summary>
    public override void Stop()
    {
        try
        {
            if (_serialPort is null)
            {
                return;
            }
            StopReceiving();
            _serialPort.Dispose();
            _serialPort = null;

        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.AppendedAndGlobal);
        }
    }

    /// <summary>
    /// Each frame becomes a data event; a status other than "00" raises fault events and stops.
    /// With CheckBindingCount on, a reply with nothing requested but something done raises
    /// BindingTooMuch; otherwise the next requested address is reported as pressed and moved to
    /// done.
    /// </summary>
    public void DecodeMessage(string message)
    {
        try
        {
            // Parse returns null only when it threw; a frame without "STAT:" leaves Status null,
            // which fails the "00" check below and is reported as a fault.
            var processData = ProcessData.Parse(message);

            if (processData is not null)
            {
                // An empty list stands in when Capabilities is null, so the loop simply runs zero
                // times.
                foreach (var eventDataReceived in (Capabilities ?? new List<CapabilityBase>()).OfType<EventDataReceived>())
                {
                    eventDataReceived.DataReceived(
                        $"Timestamp={processData.Timestamp};Status={processData.Status};Temperature={processData.Temperature} °C;" +
                        $"Humidity={processData.Humidity} %;PeakTensionForce={processData.PeakTensionForce} mA;TargetTensionForce={processData.TargetTensionForce};");
                }

                if (processData.Status != "00")
                {
                    foreach (var eventBindingFaulted in (Capabilities ?? new List<CapabilityBase>()).OfType<EventBindingFaulted>())
                    {
                        eventBindingFaulted.Raise($"Binding faulted with status: {processData.Status}");
                    }
                    return;
                }

                if (_configuration.CheckBindingCount is false)
                {
                    return;
                }

                // With both lists empty, this check passes and the null check below logs a warning
                // instead.
                if (_requestedBindingClipAddresses.Any() == false
                    && _doneBindingClipAddresses.Any())
                {
                    //not expected a new binding -> binding too much
                    foreach (var eventTraceReceived in Capabilities.OfType<EventBindingTooMuch>())
                    {
                        eventTraceReceived.Raise();
                    }
                    return;
                }

                // Default string ordering picks the first address, not the oldest; for example
                // {"C2", "C10"} yields "C10", because '1' sorts before '2'.
                var nextBindingClip = _requestedBindingClipAddresses.OrderBy(a => a).FirstOrDefault();

                if (nextBindingClip is null)
                {
                    Logger.Log(LogLevels.Warn,
                        "No next binding clip address found",
                        LogDestination.AppendedAndGlobal);
                    return;
                }



                var clipStatus = new ClipStatus(nextBindingClip, ClipState.Pressed);

                foreach (var eventBindingClipReceived in Capabilities.OfType<EventBindingClipReceived>())
                {
                    eventBindingClipReceived.ClipReceived(clipStatus);
                }

                // Moving the address keeps the two lists disjoint, so the next reply binds the
                // following address.
                _doneBindingClipAddresses.Add(nextBindingClip);
                _requestedBindingClipAddresses.Remove(nextBindingClip);
            }
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.AppendedAndGlobal);
        }
    }

    /// <summary>
    /// Both lists are emptied, then the requested list is replaced by the board clip addresses that
    /// start with ClipAddressPrefix, in board order and duplicates included; for example, prefix
    /// "BC" with clips "BC1" and "X2" gives ["BC1"].
    /// </summary>
    public void SetBindingClips(Test test)
    {
        try
        {
            Logger.Log(LogLevels.Info,
                 $"Start to set binding clips",
                 LogDestination.AppendedAndGlobal);

            _requestedBindingClipAddresses?.Clear();
            _doneBindingClipAddresses?.Clear();

            _requestedBindingClipAddresses = test.Board.Clips.Where(c => c.Address.StartsWith(_configuration.ClipAddressPrefix))
                .Select(c => c.Address)
                .ToList();

            Logger.Log(LogLevels.Info,
                $"Finished set binding clips - found {_requestedBindingClipAddresses.Count} addresses",
                LogDestination.AppendedAndGlobal);
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.AppendedAndGlobal);
        }
    }

    /// <summary>
    /// Clones the source capability type with this instance's identity and a new Guid; send, set
    /// and reset actions get handlers here.
    /// </summary>
    public override CapabilityBase? AddCapability(CapabilityBase source)
    {

        try
        {
            // A source without its own configuration gets defaults chosen by its type through
            // GetDefaultConfiguration.
            var config = source.Configuration ?? GetDefaultConfiguration(source);

            // The concrete capability type needs a constructor taking these six arguments in this
            // order; if it has none, the exception is logged and null is returned.
            var capability = (CapabilityBase)Activator.CreateInstance(source.GetType(),
                InstanceId,
                InstanceName,
                Name,
                config,
                Guid.NewGuid(),
                source.Name)!;

            //Add event handler
            switch (capability)
            {
                case ActionSendCommand sendCommandAction:
                    sendCommandAction.SendCommand += SendCommandAction_SendCommand;
                    break;

                case ActionSetBindingClips setBindingClipsAction:
                    setBindingClipsAction.SetBindingClips += SetBindingClipsAction_SetBindingClips;
                    break;

                case ActionResetBindingClips resetBindingClipsAction:
                    resetBindingClipsAction.ResetBindingClips += ResetBindingClipsAction_ResetBindingClips;
                    break;
            }

            // Added only after its handler is attached, so the new action is wired once it is in
            // the list.
            Capabilities.Add(capability);

            return capability;
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.AppendedAndGlobal);
            return null;
        }

    }

    /// <summary>
    /// Send-command and set-binding actions lose their handlers before removal; the source is
    /// returned even when removal threw.
    /// </summary>
    public override CapabilityBase? RemoveCapability(CapabilityBase source)
    {
        try
        {
            // Remove events
            switch (source)
            {
                case ActionSendCommand sendCommandAction:
                    sendCommandAction.SendCommand -= SendCommandAction_SendCommand;
                    break;

                case ActionSetBindingClips setBindingClipsAction:
                    setBindingClipsAction.SetBindingClips -= SetBindingClipsAction_SetBindingClips;
                    break;
            }

            Capabilities.Remove(source);
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.AppendedAndGlobal);
        }

        return source;
    }

    /// <summary>
    /// A null or empty path falls back to GetSettingsPath(); stored settings are preferred over
    /// defaults, and if reading throws, fresh defaults are built, with any second exception only
    /// logged.
    /// </summary>
    protected override SettingsBase LoadConfiguration(string? path = null)
    {
        try
        {
            var result = SettingsBase.Read<ProviderConfiguration>(string.IsNullOrEmpty(path)
                ? this.GetSettingsPath()
                : path);

            Logger.Log(LogLevels.Info, $"{InstanceName}({Name}) - Loaded settings with result {result.Result}", LogDestination.AppendedAndGlobal);

            if (result.Exception is not null)
            {
                Logger.Log(LogLevels.Error, result.Exception, LogDestination.AppendedAndGlobal);
            }

            //if current settings is null, provide default
            return result.CurrentSettings ?? result.DefaultSettings;
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Fatal, ex, LogDestination.AppendedAndGlobal);

            var defaultSettings = SettingsBase.GetDefaults<ProviderConfiguration>(out var exception);

            if (exception is not null)
            {
                Logger.Log(LogLevels.Fatal, exception, LogDestination.AppendedAndGlobal);
            }

            return defaultSettings;
        }
    }


    /// <summary>
    /// Exceptions from Import are not caught here; a null current result falls back to the defaults
    /// the import returned.
    /// </summary>
    protected override SettingsBase ImportConfiguration(System.Xml.Linq.XElement settings)
    {
        var result = SettingsBase.Import<ProviderConfiguration>(settings);

        Logger.Log(LogLevels.Info, $"{InstanceName}({Name}) - Imported configuration with result {result.Result}", LogDestination.AppendedAndGlobal);

        if (result.Exception is not null)
        {
            Logger.Log(LogLevels.Error, result.Exception, LogDestination.AppendedAndGlobal);
        }

        //if current settings is null, provide default
        return result.CurrentSettings ?? result.DefaultSettings;
    }

    #endregion

    #region IDisposable

    /// <summary>
    /// The base is disposed first; with disposing true the send and set handlers are detached and
    /// the port is stopped, and Disposed is then set so later calls return at the guard.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (Disposed)
        {
            return;
        }

        base.Dispose(disposing);

        if (disposing)
        {
            foreach (var sendCommandAction in Capabilities.OfType<ActionSendCommand>())
            {
                sendCommandAction.SendCommand -= SendCommandAction_SendCommand;
            }

            foreach (var setBindingClipsAction in Capabilities.OfType<ActionSetBindingClips>())
            {
                setBindingClipsAction.SetBindingClips -= SetBindingClipsAction_SetBindingClips;
            }

            Stop();
        }

        Disposed = true;
    }

    #endregion
}

/// <summary>
/// MEF finds this class through the IFeatureProviderFactory contract; each CreateInstance call
/// builds a provider that loads its own configuration.
/// </summary>
[Export(typeof(IFeatureProviderFactory))]
public class PrivaViaFactory : IFeatureProviderFactory
{
    public Guid FeatureProviderId => PrivaVia.FeatureProviderGuid;

    public string Name => PrivaVia.FeatureProviderName;

    public string Description => PrivaVia.FeatureProviderDescription;

    public FeatureProviderBase CreateInstance(Guid instanceId, string instanceName) =>
        new PrivaVia(instanceId, instanceName);
}
