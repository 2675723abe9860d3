/*
 * View model for one scanner's settings. Update copies a stored ScannerSetting into its
 * properties, and Save builds a new ScannerSetting from them. Setting Type decides which groups of
 * settings the view hides. Edits to persisted values set SettingsViewModel.SettingsChanged. The
 * escape sequence is built one character code at a time through the add and clear commands.
 */
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.Converters;
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

public partial class ScannerSettingViewModel : ViewModelBase
{
	private string name;

	private RS232SettingsBaseViewModel comPort;

	private bool hideAddressStampingLength;

	private bool hideAllSettings;

	private bool hideRS232Settings;

	private ScannerTypes type;

	private string escapeSequence;

	private int? escapeCharToAdd;

	private bool isReceiving;

	private int addressStampingLength;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand addEscapeCharCommand;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand clearEscapeCharsCommand;

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
			RaisePropertyChanged("Name");
		}
	}

	public RS232SettingsBaseViewModel ComPort
	{
		get
		{
			return comPort;
		}
		set
		{
			if (value != comPort)
			{
				comPort = value;
				RaisePropertyChanged("RS232Settings");
				SettingsViewModel.SettingsChanged = true;
			}
		}
	}

	public bool HideAddressStampingLength
	{
		get
		{
			return hideAddressStampingLength;
		}
		set
		{
			if (value != hideAddressStampingLength)
			{
				hideAddressStampingLength = value;
				RaisePropertyChanged("HideAddressStampingLength");
			}
		}
	}

	public bool HideAllSettings
	{
		get
		{
			return hideAllSettings;
		}
		set
		{
			if (value != hideAllSettings)
			{
				hideAllSettings = value;
				// The address stamping length stays hidden whenever all settings are hidden or the
				// page is not in expert view.
				HideAddressStampingLength = hideAllSettings || !PageViewModelBase.ExpertView;
				RaisePropertyChanged("HideAllSettings");
			}
		}
	}

	public bool HideRS232Settings
	{
		get
		{
			return hideRS232Settings;
		}
		set
		{
			if (value != hideRS232Settings)
			{
				hideRS232Settings = value;
				RaisePropertyChanged("HideRS232Settings");
			}
		}
	}

	public bool IsEnabled => Type != ScannerTypes.None;

	public ScannerTypes Type
	{
		get
		{
			return type;
		}
		set
		{
			// Any scanner type not listed here leaves both hide flags as they were.
			switch (value)
			{
			case ScannerTypes.None:
				HideAllSettings = true;
				HideRS232Settings = true;
				break;
			case ScannerTypes.LaserScannerFensor:
				HideAllSettings = false;
				HideRS232Settings = false;
				break;
			case ScannerTypes.IDH200LF:
				HideAllSettings = false;
				HideRS232Settings = true;
				break;
			}
			// The hide flags are set before the new type is stored. There is no equality check, so
			// every assignment raises the change and marks the settings dirty, even for the same
			// type.
			type = value;
			RaisePropertyChanged("Type");
			SettingsViewModel.SettingsChanged = true;
		}
	}

	public string EscapeSequence
	{
		get
		{
			return escapeSequence;
		}
		protected set
		{
			if (value != escapeSequence)
			{
				escapeSequence = value;
				RaisePropertyChanged("EscapeSequence");
				SettingsViewModel.SettingsChanged = true;
			}
		}
	}

	public int? EscapeCharToAdd
	{
		get
		{
			return escapeCharToAdd;
		}
		set
		{
			// Lifted nullable comparison: null equals null, so clearing an already empty value
			// raises nothing.
			if (!(escapeCharToAdd == value))
			{
				escapeCharToAdd = value;
				RaisePropertyChanged("EscapeCharToAdd");
			}
		}
	}

	public bool IsReceiving
	{
		get
		{
			return isReceiving;
		}
		set
		{
			if (value != isReceiving)
			{
				isReceiving = value;
				RaisePropertyChanged("IsReceiving");
			}
		}
	}

	public int AddressStampingLength
	{
		get
		{
			return addressStampingLength;
		}
		set
		{
			if (value != addressStampingLength)
			{
				addressStampingLength = value;
				RaisePropertyChanged("AddressStampingLength");
				SettingsViewModel.SettingsChanged = true;
			}
		}
	}

	public ICommand AddEscapeCharCommand
	{
		get
		{
			return addEscapeCharCommand;
		}
		protected set
		{
			addEscapeCharCommand = value;
		}
	}

	private void AddEscapeChar(object o)
	{
		int? num = EscapeCharToAdd;
		if (num.HasValue)
		{
			num = EscapeCharToAdd;
			// The number is cast to a UTF-16 char and appended, so 65 appends "A". The input is
			// then cleared so the next code starts empty.
			EscapeSequence = EscapeSequence + ((char)num.Value).ToString();
			EscapeCharToAdd = null;
		}
	}

	private bool CanAddEscapeChar(object o)
	{
		// The bounds 0 to 65535 are exactly the range of char, so the cast in AddEscapeChar cannot
		// wrap when the command is used.
		return EscapeCharToAdd.HasValue && EscapeCharToAdd.Value >= 0 && EscapeCharToAdd.Value <= 65535;
	}

	public ICommand ClearEscapeCharsCommand
	{
		get
		{
			return clearEscapeCharsCommand;
		}
		protected set
		{
			clearEscapeCharsCommand = value;
		}
	}

	private void ClearEscapeChars(object o)
	{
		EscapeSequence = string.Empty;
	}

	private bool CanClearEscapeChars(object o)
	{
		// Clearing is offered only when there is something to clear.
		return !string.IsNullOrEmpty(EscapeSequence);
	}

	public ScannerSetting Save()
	{
		// ComPort must be set, normally by Update, before Save is called.
		ScannerSetting scannerSetting = new ScannerSetting
		{
			ComPort = ComPort.SaveChanges()
		};
		StringToASCIIConverter stringToASCIIConverter = new StringToASCIIConverter();
		// The stored sequence passes through the ASCII converter. Update turns it back with
		// GetEscapeSequenceASCII.
		scannerSetting.EscapeSequence = stringToASCIIConverter.Convert(EscapeSequence, typeof(string), null, null).ToString();
		scannerSetting.Type = Type;
		// The scanner name lives on the port settings. It is assigned after SaveChanges, so the
		// view model's Name is what gets stored.
		scannerSetting.ComPort.Name = Name;
		// IsEnabled is not kept separately; it is derived from Type.
		scannerSetting.IsEnabled = IsEnabled;
		scannerSetting.IsReceiving = IsReceiving;
		scannerSetting.AddressStampingLength = AddressStampingLength;
		return scannerSetting;
	}

	public void Update(ScannerSetting scanner)
	{
		// Update goes through the property setters. Because the Type setter always sets
		// SettingsChanged, loading values also flags changes.
		ComPort = new RS232SettingsBaseViewModel(scanner.ComPort);
		// A missing sequence is shown as empty so CanClearEscapeChars and appends work on a
		// string.
		EscapeSequence = ((scanner.EscapeSequence == null) ? string.Empty : scanner.GetEscapeSequenceASCII());
		Type = scanner.Type;
		Name = scanner.ComPort.Name;
		IsReceiving = scanner.IsReceiving;
		AddressStampingLength = scanner.AddressStampingLength;
		// This is recomputed here because the HideAllSettings setter updates it only when that
		// flag actually changes, while the expert view may have changed in the meantime.
		HideAddressStampingLength = HideAllSettings || !PageViewModelBase.ExpertView;
	}
}
