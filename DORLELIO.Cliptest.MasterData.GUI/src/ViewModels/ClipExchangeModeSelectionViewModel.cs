/*
 * Holds the exchange mode chosen for the old clip and for the new clip, each paired with a
 * localized description text. Assigning a mode raises its change notification and then recomputes
 * the matching description through GetClipExchangeModeDescription. The description setters are
 * private and raise their own notification only when the text actually changes. The old-clip and
 * new-clip pairs keep separate state and do not affect each other.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
	public class ClipExchangeModeSelectionViewModel : ClipExchangeViewModelBase
	{
		private Base.DataTypes.Enums.ClipExchangeModes SelectedModeOldClipField;
		/// <summary>
		/// Stays null until a mode different from the field's default value is assigned, because
		/// the early return below skips the description lookup.
		/// </summary>
		private string ModeDescriptionOldClipField;
		private Base.DataTypes.Enums.ClipExchangeModes SelectedModeNewClipField;
		private string ModeDescriptionNewClipField;

		public Base.DataTypes.Enums.ClipExchangeModes SelectedModeOldClip
		{
			get
			{
				return SelectedModeOldClipField;
			}
			set
			{
				// Reassigning the current mode returns here, so it triggers no notification and no
				// description lookup.
				if (value == SelectedModeOldClipField)
					return;
				SelectedModeOldClipField = value;
				RaisePropertyChanged(nameof(SelectedModeOldClip));
				// The description is set after the mode's notification, so listeners see the mode
				// change before the description change.
				ModeDescriptionOldClip = GetClipExchangeModeDescription(SelectedModeOldClip);
			}
		}

		public string ModeDescriptionOldClip
		{
			get
			{
				return ModeDescriptionOldClipField;
			}
			private set
			{
				if (value == ModeDescriptionOldClipField)
					return;
				ModeDescriptionOldClipField = value;
				RaisePropertyChanged(nameof(ModeDescriptionOldClip));
			}
		}

		public Base.DataTypes.Enums.ClipExchangeModes SelectedModeNewClip
		{
			get
			{
				return SelectedModeNewClipField;
			}
			set
			{
				if (value == SelectedModeNewClipField)
					return;
				SelectedModeNewClipField = value;
				RaisePropertyChanged(nameof(SelectedModeNewClip));
				ModeDescriptionNewClip = GetClipExchangeModeDescription(SelectedModeNewClip);
			}
		}

		public string ModeDescriptionNewClip
		{
			get
			{
				return ModeDescriptionNewClipField;
			}
			private set
			{
				if (value == ModeDescriptionNewClipField)
					return;
				ModeDescriptionNewClipField = value;
				RaisePropertyChanged(nameof(ModeDescriptionNewClip));
			}
		}

		/// <summary>
		/// Four modes map to their resource strings; any other value yields an empty string rather
		/// than an exception.
		/// </summary>
		private string GetClipExchangeModeDescription(Base.DataTypes.Enums.ClipExchangeModes mode)
		{
			string text;
			switch (mode)
			{
				case ClipExchangeModes.PressSelection:
					text = Properties.Resources.ClipExchangeModeSelectionDescriptionPressSelection;
					break;
				case ClipExchangeModes.ScanSelection:
					text = Properties.Resources.ClipExchangeModeSelectionDescriptionScanSelection;
					break;
				case ClipExchangeModes.ManualInput:
					text = Properties.Resources.ClipExchangeModeSelectionDescriptionManualInput;
					break;
				case ClipExchangeModes.MasterDataSelection:
					text = Properties.Resources.ClipExchangeModeSelectionDescriptionMasterDataSelection;
					break;
				default:
					text = string.Empty;
					break;
			}
			return text;
		}
	}
}
