/*
 * Holds the bindable view state of the clip positioning page: scrolling, image stretch, zoom, icon
 * choices, a data-changed flag and panel visibility, plus the copy command. Every setter returns
 * early when the value is unchanged; otherwise it stores the value and raises PropertyChanged
 * under a name taken from a lambda over the property. Zoom settings are linked: toggling
 * ZoomIsEnabled sets ImageStretch and can reset ZoomLevel, and each ZoomLevel change recomputes
 * ZoomLevelButtons. The copy command writes every entry of AvailableClips to the clipboard as
 * semicolon-separated text.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.FontAwesome.WPF;
using DORLELIO.Library.WPF.Localization;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
	public partial class ClipPositioningViewModel : PageViewModelBase
	{
		public ScrollBarVisibility ScrollBarVisibility
		{
			get => _verticalScrollVisibility;
			set
			{
				if (value != _verticalScrollVisibility)
				{
					_verticalScrollVisibility = value;
					// The notified name comes from the lambda, not a string literal, so it follows
					// the property if it is renamed.
					RaisePropertyChanged(
						ClassInfo.GetClassName<ClipPositioningViewModel>().GetPropertyName(s => s.ScrollBarVisibility));
				}
			}
		}

		public Stretch ImageStretch
		{
			get => _stretch;
			set
			{
				if (value == _stretch)
					return;
				
				_stretch = value;
				RaisePropertyChanged(
					ClassInfo.GetClassName<ClipPositioningViewModel>().GetPropertyName(s => s.ImageStretch));
			}
		}

		public bool ZoomIsEnabled
		{
			get => _zoomIsEnabled;
			set
			{
				if (value != _zoomIsEnabled)
				{
					_zoomIsEnabled = value;
					RaisePropertyChanged(
						ClassInfo.GetClassName<ClipPositioningViewModel>().GetPropertyName(s => s.ZoomIsEnabled));
				}

				// This runs even when the value did not change, so setting false again still
				// forces Uniform stretch and a ZoomLevel of 1; those setters return early if the
				// values already match.
				if (_zoomIsEnabled)
				{
					ImageStretch = Stretch.None;
				}
				else
				{
					ImageStretch = Stretch.Uniform;
					// Going through the ZoomLevel setter also resets ZoomLevelButtons to 1 / 1 =
					// 1.
					ZoomLevel = 1;
				}
			}
		}

		public double ZoomLevel
		{
			get => _zoomLevel;
			set
			{
				if (value == _zoomLevel)
					return;

				_zoomLevel = value;
				RaisePropertyChanged(
					ClassInfo.GetClassName<ClipPositioningViewModel>().GetPropertyName(s => s.ZoomLevel));
				// ZoomLevelButtons is the reciprocal of the zoom. For example, ZoomLevel 2 gives
				// 0.5 and ZoomLevel 0.25 gives 4. A ZoomLevel of 0 gives positive infinity,
				// because double division does not throw.
				ZoomLevelButtons = 1 / _zoomLevel;
			}
		}

		public double ZoomLevelButtons
		{
			get => _zoomLevelButtons;
			set
			{
				if (value == _zoomLevelButtons)
					return;

				_zoomLevelButtons = value;
				RaisePropertyChanged(
					ClassInfo.GetClassName<ClipPositioningViewModel>().GetPropertyName(s => s.ZoomLevelButtons));
			}
		}

		/// <summary>
		/// Diameter is clamped up to _minimumDiameter before 10 is added. For example, with a
		/// minimum of 50, a Diameter of 30 yields 60 and a Diameter of 80 yields 90. Being
		/// computed, it raises no change notification of its own.
		/// </summary>
		public double PositioningAreHeight => (Diameter < _minimumDiameter ? _minimumDiameter : Diameter) + 10;

		public bool ClipPositioningDataChanged
		{
			get => _clipPositioningDataChanged;
			set
			{
				if (_clipPositioningDataChanged == value)
					return;
				_clipPositioningDataChanged = value;
				RaisePropertyChanged(
					ClassInfo.GetClassName<ClipPositioningViewModel>().GetPropertyName(s => s.ClipPositioningDataChanged));
			}
		}

		public ExtendedObservableCollection<FontAwesomeStyle> IconStyles
		{
			get => _availableIcons;
			set
			{
				if (value == _availableIcons)
					return;
				_availableIcons = value;
				RaisePropertyChanged(
					ClassInfo.GetClassName<ClipPositioningViewModel>().GetPropertyName(s => s.IconStyles));
			}
		}

		public FontAwesomeStyle SelectedIconStyle
		{
			get => _selectedIcon;
			set
			{
				if (value == _selectedIcon)
					return;
				_selectedIcon = value;
				RaisePropertyChanged(
					ClassInfo.GetClassName<ClipPositioningViewModel>().GetPropertyName(s => s.SelectedIconStyle));
			}
		}

		public ExtendedObservableCollection<ImageLayoutIcon> Icons
		{
			get => _availableIconsImageLayout;
			set
			{
				if (value == _availableIconsImageLayout)
					return;
				_availableIconsImageLayout = value;
				RaisePropertyChanged(
					ClassInfo.GetClassName<ClipPositioningViewModel>().GetPropertyName(s => s.Icons));
			}
		}

		public ImageLayoutIcon SelectedIcon
		{
			get => _selectedIconImageLayout;
			set
			{
				if(value == _selectedIconImageLayout)
				{
					return;
				}

				_selectedIconImageLayout = value;
				RaisePropertyChanged(
					ClassInfo.GetClassName<ClipPositioningViewModel>().GetPropertyName(s => s.SelectedIcon));
			}
		}

		public bool ApplyStyleOnQuickPositioning
		{
			get => _applyStyleOnQuickPositioning;
			set
			{
				if(value == _applyStyleOnQuickPositioning)
				{
					return;
				}

				_applyStyleOnQuickPositioning = value;
				RaisePropertyChanged(
					ClassInfo.GetClassName<ClipPositioningViewModel>().GetPropertyName(s => s.ApplyStyleOnQuickPositioning));
			}
		}
		public bool DisplaySettingIsVisible
		{
			get => _displaySettingIsVisible;
			set
			{
				if(value == _displaySettingIsVisible)
				{
					return;
				}

				_displaySettingIsVisible = value;
				RaisePropertyChanged(
					ClassInfo.GetClassName<ClipPositioningViewModel>().GetPropertyName(s => s.DisplaySettingIsVisible));
			}
		}
		public ICommand CtrlCCommand
		{
			get => _ctrlCCommand;
			private set => _ctrlCCommand = value;
		}

		/// <summary>
		/// Builds one line per clip in AvailableClips order as LED;Top;Left;IconNumber;IconStyle,
		/// then replaces the clipboard text. Any exception, including one from clipboard access, is
		/// logged to the main log and not rethrown, so a failed copy leaves the clipboard
		/// unchanged.
		/// </summary>
		private void CtrlCCommandExecute(object obj)
		{
			try
			{
				StringBuilder sb = new StringBuilder();

				foreach(PositioningClipViewModel singleLed in AvailableClips)
				{
					// AppendLine ends every record with Environment.NewLine, the last one
					// included.
					sb.AppendLine($"{singleLed.LED};{singleLed.Top};{singleLed.Left};{singleLed.IconNumber};{singleLed.IconStyle}"); //Le;to;le;iN;s
				}

				Clipboard.SetText(sb.ToString());
			}
			catch (Exception e)
			{
				// The error is swallowed here, so the command never fails visibly to its caller.
				Logger.Log(LogLevels.Error, e, LogDestination.MainLog);
			}
		}

		public ICommand CtrlVCommand
		{
			get => _ctrlVCommand;
			private set => _ctrlVCommand = value;
		}
	}
}
