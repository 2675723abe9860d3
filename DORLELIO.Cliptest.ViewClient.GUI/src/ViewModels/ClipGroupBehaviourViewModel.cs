/*
 * Wraps one ClipGroupBehaviour enum value with a selection flag for a list entry, showing the
 * enum's description as its name. Any real change to either property notifies bindings and marks
 * the settings as changed through SettingsViewModel.SettingsChanged.
 */
using System.Windows;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class ClipGroupBehaviourViewModel : ViewModelBase
    {
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            // Computed from the current Value on every read, so it has no backing field.
            get { return Helper.GetEnumDescription(Value); }
        }

        /// <summary>
        /// Selected Value
        /// </summary>
        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The early return means assigning the same value again, such as true over true,
                // raises no notification and does not flag the settings as modified.
                if (value == _isSelected)
                    return;

                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
                SettingsViewModel.SettingsChanged = true;
            }
        }

        /// <summary>
        /// Value
        /// </summary>
        private ClipGroupBehaviour _value;

        public ClipGroupBehaviour Value
        {
            get { return _value; }
            set
            {
                if (value == _value)
                    return;

                _value = value;
                RaisePropertyChanged(nameof(Value));
                SettingsViewModel.SettingsChanged = true;
            }
        }
    }
}
