/*
 * Holds the editable scanner settings for a settings screen: Update loads them from a
 * ScannerSetting and Save builds a new one. Each setter raises a change notification only when the
 * value differs, and the persisted ones also set the shared SettingsViewModel.SettingsChanged
 * flag, so loading through Update can mark the settings as changed. The escape sequence has no
 * public setter; it is built one character code at a time through AddEscapeCharCommand and emptied
 * through ClearEscapeCharsCommand.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.GUI.Converters;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

using System;
using System.Windows.Input;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
	public class ScannerSettingViewModel : ViewModelBase
	{
		private RS232SettingsBaseViewModel _ComPort;

		private bool _IsEnabled;

		private string _EscapeSequence;

		/// <summary>
		/// Character code entered by the user and waiting to be appended; null means nothing is
		/// pending.
		/// </summary>
		private int? _EscapeCharToAdd;

		private bool _IsReceiving;

		private int _AddressStampingLength;

		private ICommand _AddEscapeCharCommand;

		private ICommand _ClearEscapeCharsCommand;

		public ScannerSettingViewModel()
		{
			AddEscapeCharCommand = new RelayCommand(OnAddEscapeChar, CanAddEscapeChar);
			ClearEscapeCharsCommand = new RelayCommand(OnClearEscapeChars, CanClearEscapeChars);
		}

		public RS232SettingsBaseViewModel ComPort
		{
			get => _ComPort;
			set
			{
				if (value != _ComPort)
				{
					_ComPort = value;
					RaisePropertyChanged(nameof(ComPort));
					SettingsViewModel.SettingsChanged = true;
				}
			}
		}

		public bool IsEnabled
		{
			get => _IsEnabled;
			set
			{
				if (value != _IsEnabled)
				{
					_IsEnabled = value;
					RaisePropertyChanged(nameof(IsEnabled));
					SettingsViewModel.SettingsChanged = true;
				}
			}
		}

		public string EscapeSequence
		{
			get => _EscapeSequence;
			protected set
			{
				if (value != _EscapeSequence)
				{
					_EscapeSequence = value;
					RaisePropertyChanged(nameof(EscapeSequence));
					SettingsViewModel.SettingsChanged = true;
				}
			}
		}

		/// <summary>
		/// Not persisted, so changing it does not flag the settings as changed.
		/// </summary>
		public int? EscapeCharToAdd
		{
			get => _EscapeCharToAdd;
			set
			{
				if (value != _EscapeCharToAdd)
				{
					_EscapeCharToAdd = value;
					RaisePropertyChanged(nameof(EscapeCharToAdd));
				}
			}
		}

		/// <summary>
		/// Only notifies; it is not part of the saved settings and does not set SettingsChanged.
		/// </summary>
		public bool IsReceiving
		{
			get => _IsReceiving;
			set
			{
				if (value != _IsReceiving)
				{
					_IsReceiving = value;
					RaisePropertyChanged(nameof(IsReceiving));
				}
			}
		}

		public int AddressStampingLength
		{
			get => _AddressStampingLength;
			set
			{
				if (value != _AddressStampingLength)
				{
					_AddressStampingLength = value;
					RaisePropertyChanged(nameof(AddressStampingLength));
					SettingsViewModel.SettingsChanged = true;
				}
			}
		}

		public ICommand AddEscapeCharCommand
		{
			get => _AddEscapeCharCommand;
			protected set => _AddEscapeCharCommand = value;
		}

		public ICommand ClearEscapeCharsCommand
		{
			get
			{
				return _ClearEscapeCharsCommand;
			}
			protected set => _ClearEscapeCharsCommand = value;
		}

		private void OnAddEscapeChar(object command)
		{
			if (EscapeCharToAdd.HasValue)
			{
				// The cast turns the code into one UTF-16 char, e.g. 65 appends "A"; resetting the
				// input to null afterwards disables the command until a new code is entered.
				EscapeSequence += (char)EscapeCharToAdd.Value;
				EscapeCharToAdd = null;
			}
		}

		private bool CanAddEscapeChar(object command)
		{
			// Limits codes to 0..65535, the range of char, so the cast in OnAddEscapeChar never
			// wraps.
			if (EscapeCharToAdd.HasValue && EscapeCharToAdd.Value >= 0)
			{
				return EscapeCharToAdd.Value <= 65535;
			}
			return false;
		}

		private void OnClearEscapeChars(object command)
		{
			EscapeSequence = string.Empty;
		}

		private bool CanClearEscapeChars(object command)
		{
			return !string.IsNullOrEmpty(EscapeSequence);
		}

		public ScannerSetting Save()
		{
			// ComPort must be set, for example by Update, before Save is called, otherwise
			// SaveChanges is called on null.
			ScannerSetting obj = new ScannerSetting
			{
				ComPort = ComPort.SaveChanges()
			};
			StringToASCIIConverter stringToASCIIConverter = new StringToASCIIConverter();
			obj.EscapeSequence = stringToASCIIConverter.Convert(EscapeSequence, typeof(string), null, null).ToString();
			obj.IsEnabled = IsEnabled;
			return obj;
		}

		public void Update(ScannerSetting? scanner)
		{
			// A new port view model is created even when scanner is null, with null passed on to
			// its constructor.
			ComPort = new RS232SettingsBaseViewModel(scanner?.ComPort);
			// A missing scanner or escape sequence yields an empty sequence, which keeps
			// ClearEscapeCharsCommand disabled.
			EscapeSequence = ((scanner?.EscapeSequence != null) ? scanner.GetEscapeSequenceASCII() : string.Empty);
			// A null scanner leaves the scanner disabled.
			IsEnabled = scanner?.IsEnabled ?? false;
		}
	}
}
