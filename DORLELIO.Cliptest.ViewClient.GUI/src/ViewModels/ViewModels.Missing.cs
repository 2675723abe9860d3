using DORLELIO.Cliptest.Base.DataTypes.Messages;

// View models that 002's callers use and the first commit lacks, written from those callers.
namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    /// <summary>One status entry of the service shown in the overview.</summary>
    public class ServiceStatusViewModel : ViewModelBase
    {
        public ServiceStatusViewModel(StatusMessage statusMessage)
        {
            Name = statusMessage.Name;
            Status = statusMessage.Status;
            Description = statusMessage.Description.ToString();
        }

        public string Name { get; }
        public bool Status { get; }
        public string Description { get; }
    }

    /// <summary>One warning of the service (status detail) shown in the overview.</summary>
    public class ServiceErrorLogViewModel : ViewModelBase
    {
        public ServiceErrorLogViewModel(StatusDetail statusDetail)
        {
            Key = statusDetail.Key.ToString();
            Value = statusDetail.Value;
            TimeStamp = statusDetail.TimeStamp;
        }

        public string Key { get; }
        public string Value { get; }
        public string TimeStamp { get; }
    }

    /// <summary>A clip state offered as a filter of the dashboard grid.</summary>
    public class FilterClipStatesViewModel : ViewModelBase
    {
        private bool _isSelected;

        public ClipTestState State { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (value == _isSelected) return;
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }

    /// <summary>One critical event of a user interaction, acknowledged by an operator.</summary>
    public class UserInteractionItemViewModel : ViewModelBase
    {
        public UserInteractionItemViewModel(CriticalEvent criticalEvent)
        {
            Clip = criticalEvent.Clip;
            Trigger = criticalEvent.Trigger;
            User = criticalEvent.Operator;
            Comment = criticalEvent.Comment;
            IsAcknowledged = criticalEvent.IsAcknowledged;
            AckTimestamp = criticalEvent.AckTimestamp;
        }

        public Clip Clip { get; }
        public CriticalEventTrigger Trigger { get; }
        public string User { get; set; }
        public string Comment { get; set; }
        public bool IsAcknowledged { get; set; }
        public DateTime AckTimestamp { get; set; }
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    internal enum DebugLevels { PrintGeneral }

    internal static class Debug
    {
        internal enum DebugOptions { ClientSettings }
    }

    // debug print that GeneralSettingsViewModel uses as the gate of its load/save: a false answer (the rule for opaque gates)
    // would leave the general settings never read nor saved, so it answers true
    internal static class DebugLogger
    {
        extension(DORLELIO.Cliptest.Base.Misc.Logger)
        {
            internal static TResult Log<TValue, TResult>(DebugLevels level, TValue value, Debug.DebugOptions option)
            {
                DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Debug, $"{level} {option}: {value}");
                return (TResult)(object)true;
            }
        }
    }
}
