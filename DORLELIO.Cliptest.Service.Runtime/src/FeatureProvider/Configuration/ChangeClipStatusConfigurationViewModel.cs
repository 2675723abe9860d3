using DORLELIO.Cliptest.Service.Runtime;
namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    using DORLELIO.Cliptest.Base;
    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.Misc;
    using DORLELIO.Cliptest.Eventing;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the ViewModel of the configuration view of the ChangeClipStatusService
    /// </summary>
    public class ChangeClipStatusConfigurationViewModel : ConfigurationViewModelBase
    {
        /// <summary>
        /// The clip address
        /// </summary>
        private string _clipAddress;

        /// <summary>
        /// Gets or sets the clip address.
        /// </summary>
        /// <value>The clip address.</value>
        public string ClipAddress
        {
            get => _clipAddress;
            set
            {
                // String == compares content, so assigning equal text raises no change
                // notification and does not re-trigger bindings.
                if (value == _clipAddress)
                {
                    return;
                }

                _clipAddress = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The available clip states
        /// </summary>
        private List<ClipState> _availableClipStates;

        /// <summary>
        /// Gets or sets the available clip states.
        /// </summary>
        /// <value>The available clip states.</value>
        public List<ClipState> AvailableClipStates
        {
            get => _availableClipStates;
            set
            {
                // Reference comparison: assigning a different list with the same items still
                // notifies, while changing the current list in place never raises a change.
                if (value == _availableClipStates)
                {
                    return;
                }

                _availableClipStates = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The selected clip state
        /// </summary>
        private ClipState _selectedClipState;

        /// <summary>
        /// Gets or sets the selected state of the clip.
        /// </summary>
        /// <value>The state of the selected clip.</value>
        public ClipState SelectedClipState
        {
            get => _selectedClipState;
            set
            {
                if (value == _selectedClipState)
                {
                    return;
                }

                _selectedClipState = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns>Returns the new settings of the referring configuration</returns>
        public ChangeClipStatusConfiguration Save()
        {
            // A new object is built on every call from the current values. Nothing is validated,
            // so a null or empty address is saved as is.
            return new ChangeClipStatusConfiguration
                   {
                       ClipAddress = ClipAddress,
                       ClipState = SelectedClipState
                   };
        }

        /// <summary>
        /// Updates the  configuration
        /// </summary>
        /// <param name="configuration"></param>
        public void Update(ChangeClipStatusConfiguration configuration)
        {
            // A null configuration is logged as an error and leaves the current address and state
            // untouched instead of clearing them.
            if (configuration is null)
            {
                Logger.Log(LogLevels.Error, Global.Localization.Translations.TranslationChangeClipStatusConfigurationNull);
                return;
            }

            // Only the address and the selected state are loaded; AvailableClipStates is neither
            // loaded here nor saved.
            ClipAddress = configuration.ClipAddress;
            SelectedClipState = configuration.ClipState;
        }
    }
}
