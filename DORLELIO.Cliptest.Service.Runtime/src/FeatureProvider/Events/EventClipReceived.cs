/*
 * Raises an event for received clips and filters them through a per-instance
 * ClipReceivedConfiguration. If no clip address is configured, ClipReceived raises one event per
 * clip. Otherwise it raises at most one event, for the first clip with that address, and only when
 * that clip's state matches the configured state. The configuration object is shared by the
 * filter, a lazily built view model and view, and SaveSettings. SaveSettings pulls edits back from
 * the view model, if one exists, before storing the configuration in the provider's
 * ClipReceivedConfigurations list.
 */
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ClipStatus = DORLELIO.Cliptest.Base.DataTypes.ClipStatus;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Events
{
    public class EventClipReceived : EventBase
    {
        /// <summary>
        /// The assigned configuration replaces the field initializer's default. It must be
        /// non-null, because ClipReceived and SaveSettings read it without a check.
        /// </summary>
        public EventClipReceived(Guid instanceId, string instanceName, string providerName, ClipReceivedConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name) => _clipReceivedConfiguration = configuration;

        private const string EventName = "Clip Received";
        private ClipReceivedConfiguration _clipReceivedConfiguration = new ClipReceivedConfiguration();

        /// <summary>
        /// Stays null until ConfigurationControl is first read. SaveSettings therefore uses a
        /// null-conditional call on it.
        /// </summary>
        private ClipReceivedConfigurationViewModel _clipReceivedConfigurationViewModel;
        private MasterData _masterdata;
        private System.Windows.Controls.UserControl _eventConfigurationControl;
        public override bool AllowDuplication { get { return true; } }
        public override string Description { get { return StringsEL.EventClipReceivedDescription; } }

        public MasterData Masterdata
        {
            get
            {
                return _masterdata;
            }

            set
            {
                _masterdata = value;
            }
        }

        /// <summary>
        /// On first access, builds a view model over the current configuration and wraps it in the
        /// view. Later accesses return the cached control.
        /// </summary>
        public override System.Windows.Controls.UserControl ConfigurationControl => _eventConfigurationControl ?? (_eventConfigurationControl = new ClipReceivedConfigurationView(_clipReceivedConfigurationViewModel = new ClipReceivedConfigurationViewModel(_clipReceivedConfiguration)));

        public override EventActionTypes EventDataType { get { return EventActionTypes.ArgumentBased; } }

        public void ClipReceived(IEnumerable<ClipStatus> clips)
        {
            // A null or empty address means no filtering: every received clip is reported.
            if (string.IsNullOrEmpty(_clipReceivedConfiguration.ClipAddress))
            {
                foreach (var clip in clips)
                {
                    // Raises one event per clip, each carrying that clip's serialized data. For
                    // example, three clips give three events, and an empty sequence gives none.
                    OnOccurred(new FeatureProviderEventArgs(clip.Serialize(false)));
                }
            }
            else
            {
                // Only the first clip with the configured address is considered.
                var selectedClip = clips.FirstOrDefault(b => b.Address.Equals(_clipReceivedConfiguration.ClipAddress));
                // Example: the configuration asks for address A and state X, and the clips are A
                // in state Y, then A in state X. Nothing is raised, because only the first A is
                // checked.
                if (selectedClip != null && selectedClip.State == _clipReceivedConfiguration.ClipState)
                {
                    var xClip = selectedClip.Serialize<ClipStatus>(false);
                    OnOccurred(new FeatureProviderEventArgs(xClip));
                }
            }
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is ProviderConfiguration item)
            {
                // Drops the previously stored entry for this Id, so that re-adding it below does
                // not leave a duplicate of it.
                var configurationItem = item.ClipReceivedConfigurations.FirstOrDefault(t => t.Id == Id);
                if (configurationItem != null) item.ClipReceivedConfigurations.Remove(configurationItem);

                // A view model exists only if the configuration control was opened. Otherwise the
                // current configuration is stored unchanged.
                var tempConfig = _clipReceivedConfigurationViewModel?.Save();
                if (tempConfig != null)
                {
                    _clipReceivedConfiguration = tempConfig;
                }

                // Stamps the current Id and Name on the configuration so the stored entry can be
                // found by Id on the next save.
                _clipReceivedConfiguration.Id = Id;
                _clipReceivedConfiguration.Name = Name;
                item.ClipReceivedConfigurations.Add(_clipReceivedConfiguration);
            }
            else
            {
                // Logs at debug level to the default LogDestination. Nothing is saved.
                Logger.Log(DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels.Debug, "set default: clipreceived", default(DORLELIO.Cliptest.Base.DataTypes.Enums.LogDestination));
            }
        }
    }
}
