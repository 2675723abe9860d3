/*
 * A WPF settings page for a serial relay module with two relays. It holds the COM port settings
 * through Update and Save and offers a test that sends single-byte commands. Each device action
 * opens a fresh SerialPort from ComPort, writes a command, reads a fixed number of reply bytes and
 * usually closes the port again. The relay properties do not store the value the user picks. They
 * send a new combined state to the module, then read it back and show what the device reports.
 * Errors go to LastError, which also shows the test result text.
 */
namespace DORLELIO.Cliptest.Eventing.DevantechSerialFeatureProvider.Configuration;

using System;
using System.IO.Ports;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Base.DataTypes.Enums;
using Base.GUI.MvvmLib.DataTypes;
using Base.GUI.ViewModels;
using Base.Misc;
using Library.Settings;
using System.Threading.Tasks;


public class ProviderConfigurationViewModel : ProviderConfigurationViewModelBase
{
    /// <summary>
    /// Command bytes the module understands. Each one is sent as a single byte, except the
    /// set-relay command, which is followed by one state byte.
    /// </summary>
    const byte comdGetInfo = 0x5A;
    const byte comdGetRelaystate = 0x5B;
    const byte comdSetRelay = 0x5C;
    const byte comdReadSerialNumber = 0x38;

    /// <summary>
    /// Only non-null while a device action runs, because startReceiverTest disposes any earlier
    /// port and creates a new one.
    /// </summary>
    SerialPort? _serialPort = null;
    string _currentMessage = string.Empty;
    bool _busyReading = false;
    /// <summary>
    /// Neither this field nor _currentMessage is read anywhere in this class.
    /// </summary>
    char _messageFinishLimiter = (char)0x03;

    RS232SettingsBaseViewModel? _comPort;
    bool _testConnectionInProgress = false;
    bool _testSucceeded = false;
    bool _testFailed = false;
    string? _deviceInformation = null;
    bool _isReceiving = false;
    bool _relay1Active = false;
    bool _relay2Active = false;
    ExtendedObservableCollection<string>? _receivedData = null;
    string _lastError = string.Empty;

    public RS232SettingsBaseViewModel? ComPort
    {
        get
        {
            return _comPort;
        }
        set
        {
            // The check compares references, so assigning a new settings object with the same
            // values still raises the change and marks the settings as modified.
            if (!ReferenceEquals(value, _comPort))
            {
                _comPort = value;
                RaisePropertyChanged("ComPort");
                NotifySettingsChanged();
            }
        }
    }

    public bool TestConnectionInProgress
    {
        get
        {
            return _testConnectionInProgress;
        }
        set
        {
            if (!value.Equals(_testConnectionInProgress))
            {
                _testConnectionInProgress = value;
                RaisePropertyChanged("TestConnectionInProgress");
            }
        }
    }

    public bool TestSucceeded
    {
        get
        {
            return _testSucceeded;
        }
        set
        {
            if (!value.Equals(_testSucceeded))
            {
                _testSucceeded = value;

                RaisePropertyChanged("TestSucceeded");
            }
        }
    }

    public bool TestFailed
    {
        get
        {
            return _testFailed;
        }
        set
        {
            if (!value.Equals(_testFailed))
            {
                _testFailed = value;

                RaisePropertyChanged("TestFailed");
            }
        }
    }

    public string? DeviceInformation
    {
        get { return _deviceInformation; }
        set
        {
            if (_deviceInformation != value)
            {
                _deviceInformation = value;
                RaisePropertyChanged("DeviceInformation");
            }
        }
    }

    public bool IsReceiving
    {
        get
        {
            return _isReceiving;
        }
        set
        {
            if (!value.Equals(_isReceiving))
            {
                _isReceiving = value;

                RaisePropertyChanged("IsReceiving");
            }
        }
    }

    public bool Relay1Active
    {
        get
        {
            return _relay1Active;
        }
        set
        {
            // The relay state is a two-bit value: bit 0 is relay 1 and bit 1 is relay 2. For
            // example, with relay 2 on, setting this to true sends 3 and setting it to false sends
            // 2. _relay1Active is not assigned here; it changes only when GetRelayStates reads the
            // state back.
            if (!value.Equals(_relay1Active))
            {
                if (Relay2Active) // Relay 2 active
                {
                    SetRelayState(value ? 3 : 2); // 3: Relay 1 & 2 on
                }                       // 2: Relay 2 on
                else
                {
                    SetRelayState(value ? 1 : 0); // 1: Relay 1 on
                }                      // 0: Relay 1 & 2 off
                // SetRelayState has already closed the port, so this reopens it, reads the real
                // state and closes it again. If the device cannot be reached, the checkbox keeps
                // its old value.
                GetRelayStates(false); // Return information to UI

                RaisePropertyChanged("Relay1Active");
            }
        }
    }

    public bool Relay2Active
    {
        get
        {
            return _relay2Active;
        }
        set
        {
            if (!value.Equals(_relay2Active))
            {
                // Mirror of Relay1Active with the bits swapped. With relay 1 on, setting this to
                // true sends 3 and setting it to false sends 1.
                if (Relay1Active) // Relay 1 active
                {
                    SetRelayState(value ? 3 : 1); // 3: Relay 1 & 2 on
                }                        // 1: Relay 1 on
                else
                {
                    SetRelayState(value ? 2 : 0); // 2: Relay 2 on
                }                      // 0: Relay 1 & 2 off
                GetRelayStates(false);

                RaisePropertyChanged("Relay2Active");
            }
        }
    }

    public ExtendedObservableCollection<string>? ReceivedData
    {
        get
        {
            return _receivedData;
        }
        set
        {
            if (value != _receivedData)
            {
                _receivedData = value;
                RaisePropertyChanged("ReceivedData");
            }
        }
    }

    public string LastError
    {
        get { return _lastError; }
        set
        {
            if (value != _lastError)
            {
                _lastError = value;
                RaisePropertyChanged("LastError");
            }
        }
    }

    public ICommand SendCommandCommand { get; private set; }

    /// <summary>
    /// Runs the full device test: serial number, version and relay states.
    /// </summary>
    private void SendCommandCommand_ExecuteHandler(object? parameter)
    {
        GetInfo();
    }

    private bool SendCommandCommand_CanExecuteHandler(object? parameter)
    {
        return true;
    }

    public ProviderConfigurationViewModel()
    {

    }

    /// <summary>
    /// Sets the command and the received-data list before Update. Update fills ComPort, and Save
    /// and every device action dereference ComPort.
    /// </summary>
    public ProviderConfigurationViewModel(SettingsBase settings) : this()
    {
        TestSucceeded = false;
        TestFailed = false;
        TestConnectionInProgress = false;

        SendCommandCommand = new RelayCommand(SendCommandCommand_ExecuteHandler,
            SendCommandCommand_CanExecuteHandler);

        ReceivedData = new ExtendedObservableCollection<string>();
        LastError = string.Empty;

        Update(settings);
    }

    public override SettingsBase Save()
    {
        // ComPort is dereferenced without a check, so Save needs an earlier Update that received a
        // ProviderConfiguration.
        var saved = new ProviderConfiguration
        {
            ComPort = ComPort!.SaveChanges()
        };

        return saved;
    }

    public override void Update(SettingsBase settings)
    {
        if (settings is ProviderConfiguration configuration)
        {
            // Wraps the stored port settings in a new view model. Through the ComPort setter this
            // also raises NotifySettingsChanged.
            ComPort = new RS232SettingsBaseViewModel(configuration.ComPort);
        }
        else
        {
            // Any other settings type leaves ComPort as it was.
            Logger.Log(LogLevels.Error, "Could not update ProviderConfigurationViewModel. configuration is null", LogDestination.Console);
        }
    }

    bool startReceiverTest()
    {
        try
        {
            LastError = string.Empty;
            // Closes and disposes any existing port first, so the null check below always creates
            // a new port from the current ComPort values.
            stopReceiverTest();

            if (_serialPort == null)
            {
                _serialPort = new SerialPort(ComPort!.PortName,
                                                          (int)ComPort!.BaudRate,
                                                          (System.IO.Ports.Parity)ComPort!.Parity,
                                                          (int)ComPort!.DataBits,
                                                          (System.IO.Ports.StopBits)ComPort!.StopBits);
            }
            // With these timeouts a device that does not answer makes each single-byte Read in
            // Receive fail after about half a second, instead of blocking.
            _serialPort.ReadTimeout = 500;
            _serialPort.WriteTimeout = 500;
            // Returns false when the port cannot be opened. Callers then give up without writing
            // anything.
            return StartReceiving();
        }
        catch (Exception exc)
        {
            LastError = exc.Message;
            Logger.Log(LogLevels.Error,
                                                $"Failed to start receiver test",
                                                exc,
                                                LogDestination.User);
            return false;
        }
    }

    void stopReceiverTest()
    {
        try
        {
            // A null port means no test is active, so there is nothing to close.
            if (_serialPort == null) return;

            StopReceiving();

            // Disposing and clearing the field lets the next action rebuild the port with possibly
            // changed settings.
            _serialPort.Dispose();
            _serialPort = null;
        }
        catch (Exception exc)
        {
            Logger.Log(LogLevels.Error,
                       exc,
                       LogDestination.Console);
        }
    }

    void GetInfo()
    {
        try
        {
            LastError = string.Empty;
            // The port is opened on demand. If opening fails, LastError already holds the reason
            // and the method returns quietly.
            if ((_serialPort == null) || (!_serialPort.IsOpen))
            {
                if (!startReceiverTest())
                    return;
            }

            string result = string.Empty;

            _serialPort!.Write(new byte[] { comdReadSerialNumber }, 0, 1);
            // The serial number reply is taken as exactly 8 bytes and decoded as ASCII.
            result += "Serialnumber: " + Encoding.ASCII.GetString(Receive(8));
            // Blocks the calling thread for 250 ms between commands, so the module has time before
            // the next command is sent.
            Task.Delay(250).Wait();

            _serialPort.Write(new byte[] { comdGetInfo }, 0, 1);
            // The info reply is 2 bytes, and only the second one is shown, as the version number.
            result += $" | Version: {(short)Receive(2)[1]}";
            Task.Delay(250).Wait();

            // The result is shown through LastError, so a successful test appears in the same
            // place as an error.
            LastError = result;

            // Passing true keeps the port open for the relay query. The port is closed on the next
            // line.
            GetRelayStates(true);

            stopReceiverTest();
        }
        catch (Exception exc)
        {
            LastError = exc.Message;
            Logger.Log(LogLevels.Error,
                                   exc,
                                   LogDestination.Console);
        }
    }

    void GetRelayStates(bool leaveSerialPortOpen)
    {
        try
        {
            if ((_serialPort == null) || (!_serialPort.IsOpen))
            {
                if (!startReceiverTest())
                    return;
            }

            _serialPort!.Write(new byte[] { comdGetRelaystate }, 0, 1);
            // The relay state reply is one byte with the same 0 to 3 encoding that SetRelayState
            // sends.
            var stateAByte = Receive(1);
            var state = (short)stateAByte[0];
            switch (state)
            {
                case 0: // off
                    // Writes the fields directly, not through the properties, because the property
                    // setters would send a new state to the device.
                    _relay1Active = false;
                    _relay2Active = false;
                    break;
                case 1: // 1 on
                    _relay1Active = true;
                    _relay2Active = false;
                    break;
                case 2: // 2 on
                    _relay1Active = false;
                    _relay2Active = true;
                    break;
                case 3: // Both on:
                    _relay1Active = true;
                    _relay2Active = true;
                    break;
                default:
                    // Any other reply byte leaves both relay flags unchanged, but the
                    // notifications below still fire.
                    break;
            }
            RaisePropertyChanged("Relay1Active");
            RaisePropertyChanged("Relay2Active");

            // GetInfo passes true and closes the port itself. The relay setters pass false so that
            // each toggle leaves the port closed.
            if(!leaveSerialPortOpen)
                stopReceiverTest();
        }
        catch (Exception exc)
        {
            LastError = exc.Message;
            Logger.Log(LogLevels.Error,
                                   exc,
                                   LogDestination.Console);
        }
    }

    void SetRelayState(int relayState)
    {
        // A value outside 0 to 3 is only logged; the method goes on afterwards.
        if (relayState < 0 || relayState > 0x03)
            Logger.Log(LogLevels.Warn, $"Failed to set realy state - value {relayState} out of range", LogDestination.Console);

        if ((_serialPort == null) || (!_serialPort.IsOpen))
        {
            if (!startReceiverTest())
                return;
        }

        // total of 02 bytes are Transferred to the module, The
        // first byte is a command and second byte is the relay status.
        _serialPort!.Write(new byte[] { comdSetRelay, Convert.ToByte(relayState) }, 0, 2);

        // The module sends no acknowledgement that is read here. Whether the command took effect
        // is checked only by the GetRelayStates call in the property setters.
        stopReceiverTest();
    }

    /// <summary>
    /// Starts receiving.
    /// </summary>
    public bool StartReceiving()
    {
        try
        {

            // Reset current message
            _currentMessage = string.Empty;
            LastError = string.Empty;

            // Check if serial port is already receiving data
            if (IsReceiving)
            {
                // IsReceiving is cleared by StopReceiving whenever a test ends, so this branch
                // only applies if StartReceiving is called again while a port is open.
                Logger.Log(LogLevels.Trace, $"Skip open {ComPort!.PortName} - port is already receiving", LogDestination.Console);
                return true;
            }

            // Open serial port
            Logger.Log(LogLevels.Trace, $"Try to open {ComPort!.PortName}", LogDestination.Console);
            // The port must have been created by startReceiverTest before this runs;
            // StartReceiving does not create it.
            _serialPort!.Open();

            // Notify modules that device is now receiving data
            IsReceiving = true;

            Logger.Log(LogLevels.Trace, $"{ComPort!.PortName} opened", LogDestination.Console);

            return true;
        }
        catch (Exception exc)
        {
            LastError = exc.Message;
            Logger.Log(LogLevels.Error,
                                    exc.Message,
                                    exc,
                                    LogDestination.Console);

            // Notify modules that device is no longer receiving data
            IsReceiving = false;

            return false;
        }
    }

    byte[] Receive(int numberBytes)
    {
        byte by;
        byte[] receiveBuffer = new byte[numberBytes];

        // Reads one byte at a time into its slot. A read that fails, for example after the 500 ms
        // timeout, is logged, its slot stays 0 and the loop goes on. A silent device therefore
        // yields an all-zero buffer, not an exception.
        for (by = 0; by < numberBytes; by++)
        {
            try
            {
                _serialPort!.Read(receiveBuffer, by, 1); // Receive serial data
            }
            catch (Exception exc)
            {
                LastError = exc.Message;
                Logger.Log(LogLevels.Error, exc.Message, exc, LogDestination.Console);
            }
        }

        return receiveBuffer;
    }

    /// <summary>
    /// Stops receiving.
    /// </summary>
    public void StopReceiving()
    {
        // Close serial port if serial port has been opened before
        try
        {
            // Close runs before IsReceiving is cleared. The flag is also cleared in the catch
            // block, so it ends up false even if Close throws.
            if (_serialPort != null)
                _serialPort.Close();

            IsReceiving = false;
        }
        catch (Exception exc)
        {
            Logger.Log(LogLevels.Error,
                                    exc,
                                    LogDestination.Console);
            IsReceiving = false;
        }
    }
}
