/*
 * A view model for editing RS232 serial port settings: port name, baud rate, parity, stop bits and
 * data bits. Each setter ignores an unchanged value; otherwise it stores the value, raises
 * property-changed and sets SettingsViewModel.SettingsChanged. Choosing a port from
 * AvailableComPorts copies its Name into PortName, so that setter's notification and change flag
 * apply. Validation via IDataErrorInfo covers only the port name, and SaveChanges copies the
 * current values into a new RS232SettingsBase.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

public class RS232SettingsBaseViewModel : ViewModelBase, IDataErrorInfo
{
    #region private fields

    /// <summary>
    /// Ports offered for selection; replacing this list raises a notification but does not set the
    /// SettingsChanged flag.
    /// </summary>
    private IEnumerable<ComPortInfo> _availableComPorts;
    private ComPortInfo _selectedComPort;
    private string _portName;
    private BaudRates _baudRate;
    private Parity _parity;
    private StopBits _stopBits;
    private DataBits _dataBits;

    #endregion

    #region query

    public IEnumerable<ComPortInfo> AvailableComPorts
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _availableComPorts;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _availableComPorts)
                return;

            _availableComPorts = value;
            RaisePropertyChanged(nameof(AvailableComPorts));
        }
    }

    public ComPortInfo SelectedComPort
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _selectedComPort;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // A null value is ignored, so clearing the selection keeps the previous port and name;
            // the PortName notification is raised before the SelectedComPort one.
            if (value == null || value == _selectedComPort)
                return;

            _selectedComPort = value;

            // Going through the PortName setter means the flag is set only when the selected
            // port's name differs from the current one.
            PortName = _selectedComPort.Name;
            RaisePropertyChanged(nameof(SelectedComPort));
        }
    }

    public string PortName
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _portName;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // The equality check keeps reassigning the same name, for example by reselecting the
            // same port, from raising a notification or marking the settings as changed.
            if (value == _portName)
                return;

            _portName = value;
            base.RaisePropertyChanged(nameof(PortName));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    public BaudRates BaudRate
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _baudRate;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _baudRate)
                return;

            _baudRate = value;
            base.RaisePropertyChanged(nameof(BaudRate));
            // Marks the settings as modified; SaveChanges does not reset this flag.
            SettingsViewModel.SettingsChanged = true;
        }
    }

    public Parity Parity
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _parity;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _parity)
                return;

            _parity = value;
            base.RaisePropertyChanged(nameof(Parity));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    public StopBits StopBits
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _stopBits;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _stopBits)
                return;

            _stopBits = value;
            base.RaisePropertyChanged(nameof(StopBits));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    public DataBits DataBits
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _dataBits;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _dataBits)
                return;

            _dataBits = value;
            base.RaisePropertyChanged(nameof(DataBits));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    #endregion

    #region IDataErrorInfo interface
    #region Properties

    /// <summary>
    /// Validation lookup by property name: only PortName is checked, and a null, empty or
    /// whitespace-only name returns the resource error text; any other name, or a valid port name,
    /// returns an empty string, meaning no error.
    /// </summary>
    public string this[string callerName]
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            string result = string.Empty;

            switch (callerName)
            {
                case nameof(PortName) when string.IsNullOrEmpty(PortName?.Trim()):
                    result = DORLELIO.Cliptest.ViewClient.GUI.Properties.Resources.SettingsRS232PortNameError;
                    break;
            }

            return result;
        }
    }

    public string Error
    {
        // Returning null reports no object-level error; all validation is per property.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => null;
    }

    #endregion
    #endregion

    #region public methods
    #region Create new RS232SettingsBase from values of RS232SettingsBaseViewModel

    [MethodImpl(MethodImplOptions.NoInlining)]
    public RS232SettingsBase SaveChanges()
    {
        // Builds a fresh settings object from the current values each call; it does not validate
        // PortName first, so an empty name is copied as is.
        var rs232Setting = new RS232SettingsBase()
        {
            PortName = PortName,
            BaudRate = BaudRate,
            Parity = Parity,
            StopBits = StopBits,
            DataBits = DataBits
        };
        return rs232Setting;
    }
    #endregion
    #endregion

    #region Overrides
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        var txtPortName = $"{this.PortName}";
        var txtParity = $"{this.Parity}";
        var txtStopBits = $"{this.StopBits}";
        // DataBits and BaudRate are cast to int so their numeric values print, while Parity and
        // StopBits print as enum names.
        var txtDataBits = $"{(int)this.DataBits}";
        var txtBaudRate = $"{(int)this.BaudRate}";

        // Fields are joined with single spaces in the order port, baud rate, data bits, stop bits,
        // parity.
        var result = $"{txtPortName} {txtBaudRate} {txtDataBits} {txtStopBits} {txtParity}";
        return result;
    }
    #endregion
}
