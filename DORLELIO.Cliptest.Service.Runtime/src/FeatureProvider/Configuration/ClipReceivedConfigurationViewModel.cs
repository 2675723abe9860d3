/*
 * Holds editable settings for a clip-received configuration and converts them to and from
 * ClipReceivedConfiguration objects. Update copies an existing configuration into the properties,
 * the view edits them, and Save builds a new configuration from the current values. Each setter
 * raises a change notification only when the value actually differs.
 */
using System.Collections.Generic;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    public class ClipReceivedConfigurationViewModel : ConfigurationViewModelBase
    {
        private string _clipAddress;
        public string ClipAddress
        {
            get
            {
                return this._clipAddress;
            }
            set
            {
                if (value != this._clipAddress)
                {
                    this._clipAddress = value;
                    this.RaisePropertyChanged("ClipAddress");
                }
            }
        }

        /// <summary>
        /// Compared by reference, so assigning a different list with equal contents still raises
        /// the notification. Save and Update never touch this list, so it has to be filled
        /// separately.
        /// </summary>
        private List<ClipState> _availableClipStates;
        public List<ClipState> AvailableClipStates
        {
            get
            {
                return this._availableClipStates;
            }
            set
            {
                if (value != this._availableClipStates)
                {
                    this._availableClipStates = value;
                    this.RaisePropertyChanged("AvailableClipStates");
                }
            }
        }

        private ClipState _selectedClipState;
        public ClipState SelectedClipState
        {
            get
            {
                return this._selectedClipState;
            }
            set
            {
                if (value != this._selectedClipState)
                {
                    this._selectedClipState = value;
                    base.RaisePropertyChanged("SelectedClipState");
                }
            }
        }

        /// <summary>
        /// Returns a fresh object on each call, built from the current ClipAddress and
        /// SelectedClipState.
        /// </summary>
        public ClipReceivedConfiguration Save()
        {
            return new ClipReceivedConfiguration
            {
                ClipAddress = this.ClipAddress,
                ClipState = this.SelectedClipState
            };
        }

        public void Update(ClipReceivedConfiguration configuration)
        {
            // A null configuration is only logged at debug level and leaves the current values as
            // they were.
            if (configuration != null)
            {
                this.ClipAddress = configuration.ClipAddress;
                this.SelectedClipState = configuration.ClipState;
            }
            else
            {
                Logger.Log(LogLevels.Debug, "Update with null update data", LogDestination.Service);
            }
        }
    }
}
