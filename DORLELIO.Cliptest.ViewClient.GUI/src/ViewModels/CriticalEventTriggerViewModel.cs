/*
 * Pairs one CriticalEventTrigger enum value with an IsSelected flag for a selectable entry, and
 * shows the enum's description as Name. Both setters ignore unchanged assignments. Otherwise they
 * notify bindings and set SettingsViewModel.SettingsChanged so the settings count as edited.
 */
using System.Windows;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class CriticalEventTriggerViewModel : ViewModelBase
    {
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            // Reads the description from Value on each access instead of storing it.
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
        private CriticalEventTrigger _value;
        
        public CriticalEventTrigger Value
        {
            get { return _value; }
            set
            {
                // Because of this comparison, setting the same trigger again raises no
                // notification and leaves the changed flag untouched.
                if (value == _value)
                    return;

                _value = value;
                RaisePropertyChanged(nameof(Value));
                SettingsViewModel.SettingsChanged = true;
            }
        }
    }
}
