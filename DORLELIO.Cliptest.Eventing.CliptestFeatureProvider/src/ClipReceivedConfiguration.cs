/*
 * Holds the stored settings for a clip-received capability and a view model that edits them. The
 * view model copies ClipAddress and ClipState in through Update, either from its constructor or
 * from a later call. It exposes them as bindable properties and builds a fresh settings object
 * through Save. Each setter raises a property-change notification only when the new value differs
 * from the current one.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class ClipReceivedConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting]
        public Guid Id { get; set; }

        [Setting("")]
        public string Name { get; set; }

        [Setting("00000001")]
        public string ClipAddress { get; set; }

        [Setting(ClipState.NotPressed)]
        public ClipState ClipState { get; set; }
    }

    public class ClipReceivedConfigurationViewModel : ConfigurationViewModelBase
    {
        private string? _clipAddress;

        /// <summary>
        /// Editable clip address; strings compare by value here, so assigning an equal string
        /// raises no notification.
        /// </summary>
        public string? ClipAddress
        {
            get => _clipAddress;
            set
            {
                if (value == _clipAddress) return;
                _clipAddress = value;
                RaisePropertyChanged(nameof(ClipAddress));
            }
        }

        private List<ClipState>? _availableClipStates;

        /// <summary>
        /// Lists compare by reference here, so assigning a different list with the same items still
        /// raises a notification.
        /// </summary>
        public List<ClipState>? AvailableClipStates
        {
            get { return _availableClipStates; }
            set
            {
                if (value != _availableClipStates)
                {
                    _availableClipStates = value;
                    RaisePropertyChanged(nameof(AvailableClipStates));
                }
            }
        }

        private ClipState _selectedClipState;

        public ClipState SelectedClipState
        {
            get { return _selectedClipState; }
            set
            {
                if (value != _selectedClipState)
                {
                    _selectedClipState = value;
                    RaisePropertyChanged(nameof(SelectedClipState));
                }
            }
        }

        public ClipReceivedConfigurationViewModel() : base()
        {
            // Only NotPressed and Pressed are offered for selection, whatever other values ClipState may
            // define.
            AvailableClipStates = new List<ClipState>() { ClipState.NotPressed, ClipState.Pressed };
        }

        /// <summary>
        /// Runs the parameterless constructor first, so the list of offered states exists before
        /// Update copies in the stored values.
        /// </summary>
        public ClipReceivedConfigurationViewModel(ClipReceivedConfiguration configuration) : this()
        {
            Update(configuration);
        }

        /// <summary>
        /// Builds a new settings object from the current edits. Id and Name are not set here, and a
        /// null ClipAddress is passed on as null despite the null-forgiving operator.
        /// </summary>
        public ClipReceivedConfiguration Save()
        {
            return new ClipReceivedConfiguration()
            {
                ClipAddress = ClipAddress!,
                ClipState = SelectedClipState
            };
        }

        /// <summary>
        /// A null configuration is logged as an error and leaves the current values unchanged.
        /// </summary>
        public void Update(ClipReceivedConfiguration configuration)
        {
            if (configuration == null)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, $"Could not update {nameof(ClipReceivedConfigurationViewModel)}. {nameof(configuration)} is null");
                return;
            }

            ClipAddress = configuration.ClipAddress;
            SelectedClipState = configuration.ClipState;
        }
    }
}
