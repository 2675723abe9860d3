/*
 * Holds editable serial-port settings for a page. The constructor copies name, port, baud rate,
 * parity, stop bits and data bits from an RS232SettingsBase, and SaveChanges builds a new
 * RS232SettingsBase from the current values without touching the source object. It also keeps a
 * list of detected COM ports: refreshAvailableComPorts loads the list in the background and then
 * selects the entry whose Name equals the port name it was given. Selecting an entry writes that
 * entry's name back into PortName. IDataErrorInfo sends each per-property validation request to
 * Validate, which only checks PortName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels
{
    public class RS232SettingsBaseViewModel : PageViewModelBase, IDataErrorInfo
    {
        private string _name;
        private string m_portName;
        private BaudRates _baudRate;
        private Parity _parity;
        private StopBits _stopBits;
        private DataBits _dataBits;
        public string Name
        {
            get => _name;
            set
            {
                if (value != _name)
                {
                    _name = value;
                    this.RaisePropertyChanged("Name");
                }

            }
        }


        public string PortName
        {
            get => m_portName;
            set
            {
                if (value != m_portName)
                {
                    m_portName = value;
                    this.RaisePropertyChanged("PortName");
                }

            }
        }


        public BaudRates BaudRate
        {
            get => _baudRate;
            set
            {
                if (value != _baudRate)
                {
                    _baudRate = value;
                    this.RaisePropertyChanged("BaudRate");
                }

            }
        }


        public Parity Parity
        {
            get => _parity;
            set
            {
                if (value != _parity)
                {
                    _parity = value;
                    this.RaisePropertyChanged("Parity");
                }

            }
        }


        public StopBits StopBits
        {
            get => _stopBits;
            set
            {
                if (value != _stopBits)
                {
                    _stopBits = value;
                    this.RaisePropertyChanged("StopBits");
                }

            }
        }


        public DataBits DataBits
        {
            get => _dataBits;
            set
            {
                if (value != _dataBits)
                {
                    _dataBits = value;
                    this.RaisePropertyChanged("DataBits");
                }

            }
        }

        private IEnumerable<ComPortInfo> _availableComPorts;
        public IEnumerable<ComPortInfo> AvailableComPorts
        {
            get => _availableComPorts;
            set
            {
                if (value == _availableComPorts)
                    return;

                _availableComPorts = value;
                this.RaisePropertyChanged("AvailableComPorts");
            }
        }



        private ComPortInfo _selectedComPort;
        /// <summary>
        /// A null value is ignored, so when no detected port matches, the previous selection and
        /// PortName stay as they were. Otherwise PortName is overwritten with the chosen port's
        /// Name, and its change notification fires before the one for SelectedComPort.
        /// </summary>
        public ComPortInfo SelectedComPort
        {
            get => _selectedComPort;
            set
            {
                if (value == null || value == _selectedComPort)
                    return;

                _selectedComPort = value; PortName = _selectedComPort.Name;

                this.RaisePropertyChanged("SelectedComPort");
            }
        }

        private bool _busyLoadingComPorts;
        /// <summary>
        /// Set to true while the port list loads and back to false both on success and in the catch
        /// blocks of refreshAvailableComPorts, so a failed enumeration does not leave it stuck on
        /// true.
        /// </summary>
        public bool BusyLoadingComPorts
        {
            get => _busyLoadingComPorts;
            set
            {
                if (value == _busyLoadingComPorts)
                    return;

                _busyLoadingComPorts = value;
                this.RaisePropertyChanged("BusyLoadingComPorts");
            }
        }


        public ICommand ReloadComPortsCommand { get; private set; }
        /// <summary>
        /// Forces a reload and passes the current PortName, so the same port is selected again if
        /// it is still present afterwards.
        /// </summary>
        private void ReloadComPortsCommand_ExecuteHandler(object parameter)
        {
            refreshAvailableComPorts(PortName, true);
        }
        /// <summary>
        /// The reload command is always enabled, even while a load is already running.
        /// </summary>
        private bool ReloadComPortsCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        public RS232SettingsBaseViewModel(RS232SettingsBase rs232Setting)
        {

            // The command is created before the null check so that it exists even without
            // settings. In that case every property keeps its default value and no port list is
            // loaded.
            ReloadComPortsCommand = new RelayCommand(ReloadComPortsCommand_ExecuteHandler, ReloadComPortsCommand_CanExecuteHandler);

            if (rs232Setting == null)
                return;
            Name = rs232Setting.Name;
            PortName = rs232Setting.PortName;
            BaudRate = rs232Setting.BaudRate;
            Parity = rs232Setting.Parity;
            StopBits = rs232Setting.StopBits;
            DataBits = rs232Setting.DataBits;
            // Runs after the copies so that the port it looks for is the one just taken from the
            // settings.
            refreshAvailableComPorts(PortName);
        }

        public RS232SettingsBaseViewModel()
        {

            // Parameterless constructor meant for the XAML designer. Outside design mode it
            // throws, so runtime code must pass an RS232SettingsBase. The values below are what
            // the designer shows.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()) == false)
                throw new Exception($"[{GetType()}] this constructor is only for design time");

            PortName = "PortName";
            Name = "Name";
            BaudRate = BaudRates.BR_009600;
            Parity = Parity.None;
            StopBits = StopBits.One;
            DataBits = DataBits._8;
        }

        /// <summary>
        /// IDataErrorInfo indexer: validating bindings ask for each bound property by name, and an
        /// empty string from Validate means no error.
        /// </summary>
        public string this[string callerName] => Validate(callerName);

        public string Error => "Error message.";

        public RS232SettingsBase SaveChanges()
        {
            return new RS232SettingsBase
            {
                PortName = PortName,
                Name = Name,
                BaudRate = BaudRate,
                Parity = Parity,
                StopBits = StopBits,
                DataBits = DataBits
            };
        }

        public override string ToString()
        {
            // Values are joined with semicolons. Baud rate and data bits are written as the
            // integers underlying their enum values, while stop bits and parity are written by
            // enum member name.
            return $"{PortName};{(int)BaudRate};{(int)DataBits};{StopBits};{Parity}";
        }

        private string Validate(string properyName)
        {
            string error = string.Empty;
            if (properyName == nameof(PortName))
            {
                // Whitespace counts as empty: "  " trims to "" and produces the error, as null
                // does. Every other property name gets string.Empty.
                if (PortName == null || string.IsNullOrEmpty(PortName.Trim()))
                {
                    error = "The Com Port can not be empty.";
                }
            }
            return error;
        }

        /// <summary>
        /// Fire-and-forget: callers such as the constructor return before the list is filled, so
        /// AvailableComPorts and SelectedComPort are set later.
        /// </summary>
        private async void refreshAvailableComPorts(string portName, bool forceReload = false)
        {
            // On Windows with a running WPF application, the whole load is queued on the
            // application dispatcher so the property changes are raised on the UI thread. The port
            // enumeration itself runs on a pool thread through Task.Factory.StartNew and is
            // awaited.
            if (OperatingSystem.IsWindows() && System.Windows.Application.Current?.Dispatcher != null)
            {
                System.Windows.Application.Current.Dispatcher.InvokeAsync(async() =>
                {
                    try
                    {
                        BusyLoadingComPorts = true;                        
                        AvailableComPorts = await Task.Factory.StartNew(() => ComPortInfo.GetComPortsInfo(forceReload));
                        // Matching uses exact, case-sensitive string equality. No match yields
                        // null, which the SelectedComPort setter ignores.
                        SelectedComPort = AvailableComPorts.FirstOrDefault(cp => cp.Name == portName);
                        BusyLoadingComPorts = false;
                    }
                    catch (Exception e)
                    {
                        Logger.Log(LogLevels.Error, e);
                        BusyLoadingComPorts = false;
                    }
                });

            }
            else
            {
                // Without such a dispatcher, the same steps run directly in the caller's context,
                // and the await resumes on the captured context before the selection is made.
                try
                {
                    BusyLoadingComPorts = true;
                    // assemble list of available serial com ports
                    AvailableComPorts = await Task.Factory.StartNew(() => ComPortInfo.GetComPortsInfo(forceReload));
                    SelectedComPort = AvailableComPorts.FirstOrDefault(cp => cp.Name == portName);
                    BusyLoadingComPorts = false;
                }
                catch (Exception e)
                {
                    Logger.Log(LogLevels.Error, e);
                    BusyLoadingComPorts = false;
                }
            }
        }        
    }
}
