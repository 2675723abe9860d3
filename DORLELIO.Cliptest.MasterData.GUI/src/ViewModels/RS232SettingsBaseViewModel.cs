/*
 * Holds the editable serial-port settings of one RS232 device, checks its two text fields for data
 * binding through IDataErrorInfo, and turns the edited values back into an RS232SettingsBase. Each
 * setter follows one pattern: ignore an equal value, store the new one, raise PropertyChanged,
 * then set the static SettingsViewModel.SettingsChanged flag, so an edit on any instance marks the
 * whole settings screen as modified. Bindings ask the indexer for errors one property at a time,
 * and SaveChanges copies the current values out.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.MasterData.GUI.Properties;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public class RS232SettingsBaseViewModel : ViewModelBase, IDataErrorInfo
    {
        private string portName;
        private string name;
        private BaudRates baudRate;
        private Parity parity;
        private StopBits stopBits;
        private DataBits dataBits;

        public string PortName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.portName;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Comparing first means assigning the same value raises no notification and leaves
                // SettingsChanged untouched; string != compares contents, so an equal but separate
                // string also counts as no change.
                if (value != this.portName)
                {
                    this.portName = value;
                    this.RaisePropertyChanged(nameof (PortName));
                    // SettingsChanged is static, so the flag is shared by all view models rather
                    // than kept per device.
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.name;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != this.name)
                {
                    this.name = value;
                    this.RaisePropertyChanged(nameof (Name));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public BaudRates BaudRate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.baudRate;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != this.baudRate)
                {
                    this.baudRate = value;
                    this.RaisePropertyChanged(nameof (BaudRate));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public Parity Parity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.parity;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != this.parity)
                {
                    this.parity = value;
                    this.RaisePropertyChanged(nameof (Parity));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public StopBits StopBits
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != this.stopBits)
                {
                    this.stopBits = value;
                    this.RaisePropertyChanged(nameof (StopBits));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.stopBits;
        }

        public DataBits DataBits
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.dataBits;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != this.dataBits)
                {
                    this.dataBits = value;
                    this.RaisePropertyChanged(nameof (DataBits));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        /// Bindings call this indexer with a property name, and an empty string means valid. Only
        /// "PortName" and "Name" can give an error; every other name, including the four enum
        /// properties, returns empty.
        /// </summary>
        public string this[string callerName]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.CheckSettingsErrors(callerName);
            }
        }

        /// <summary>
        /// An empty object-level error means only the per-property messages from the indexer are
        /// shown.
        /// </summary>
        public string Error => string.Empty;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RS232SettingsBase SaveChanges()
        {
            // Builds a fresh RS232SettingsBase from the current values on each call without
            // checking errors, so a blank PortName or Name is copied as it is.
            return new RS232SettingsBase()
            {
                PortName = this.PortName,
                Name = this.Name,
                BaudRate = this.BaudRate,
                Parity = this.Parity,
                StopBits = this.StopBits,
                DataBits = this.DataBits
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Baud rate and data bits are printed as their numeric enum values, while stop bits
            // and parity are printed as enum member names.
            return string.Format("{0}: Baud={1}, Data={2}, Stop={3}, Parity={4}", (object)this.Name, (object)(int)this.BaudRate, (object)(int)this.DataBits, (object)this.StopBits, (object)this.Parity);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CheckSettingsErrors([CallerMemberName] string propertyName = null)
        {
            string str = string.Empty;
            switch (propertyName)
            {
                case "PortName":
                    // The null check runs first, so Trim is never called on null. Empty and
                    // whitespace-only values also fail: Trim turns "   " into "", which
                    // IsNullOrEmpty rejects, while " COM1 " passes.
                    if (this.PortName == null || string.IsNullOrEmpty(this.PortName.Trim()))
                    {
                        str = Resources.SettingsRS232PortNameError;
                        break;
                    }
                    break;
                case "Name":
                    if (this.Name == null || string.IsNullOrEmpty(this.Name.Trim()))
                    {
                        str = Resources.SettingsRS232NameError;
                        break;
                    }
                    break;
            }
            return str;
        }
    }
}
