/*
 * Defines an event capability that fires when an OPC UA item read reported by the provider passes
 * two optional filters: an exact item identifier and a regular expression on the read value. Its
 * ItemReadConfiguration is stored in the provider's ProviderConfiguration list and matched by Id.
 * SaveSettings replaces that entry, and Update pulls it back. The view and view model are created
 * lazily on first access to ConfigurationControl; until then, SaveSettings stores the current
 * configuration as it is. A read that passes the filters is raised through OnOccurred as a
 * serialized ServerMessage carrying the value.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider
{
    public sealed class EventItemRead : EventBase
    {
        /// <summary>
        /// Stays null until ConfigurationControl is first read, which is why SaveSettings and
        /// Update reach it through null-conditional calls.
        /// </summary>
        private ItemReadConfigurationViewModel _configurationViewModel;
        private const string DefaultName = "Item Read";
        private object _configurationControl;

        public override string CapDefaultName => DefaultName;
        public override bool AllowDuplication => true;
        public override string Description => "Raised as response of action Read Item after an item was read";
        public override EventActionTypes EventDataType => EventActionTypes.ItemRead;

        public override SettingsBase Configuration => _configuration;
        /// <summary>
        /// SaveSettings and Update replace this configuration, and ItemRead reads its filters from
        /// it.
        /// </summary>
        public ItemReadConfiguration _configuration { get; private set; }

        /// <summary>
        /// Builds the view model and view once, bound to the configuration current at that moment;
        /// later calls return the cached view.
        /// </summary>
        public override object ConfigurationControl {
            get {
                if (_configurationControl != null) return _configurationControl;
                _configurationViewModel = new ItemReadConfigurationViewModel(_configuration);
                _configurationControl = new ItemReadConfigurationView(_configurationViewModel);
                return _configurationControl;
            }
        }

        /// <summary>
        /// Starts with a new, empty ItemReadConfiguration and the default name.
        /// </summary>
        public EventItemRead(Guid instanceId, string instanceName, string providerName)
            : this(instanceId, instanceName, providerName, new ItemReadConfiguration(), new Guid(), DefaultName) { }

        public EventItemRead(Guid instanceId, string instanceName, string providerName, ItemReadConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
            _configuration = configuration;
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            // Settings of any other type are logged as an error and nothing is stored.
            if (configuration is ProviderConfiguration opcClientConfig)
            {
                // The existing entry for this Id is removed before the new one is added, so
                // repeated saves do not append further copies.
                var remove = opcClientConfig.ItemReadConfigurations.FirstOrDefault(c => c.Id == Id);
                if (remove != null)
                    opcClientConfig.ItemReadConfigurations.Remove(remove);

                // Takes the edited values from the view model if the view was ever opened,
                // otherwise the stored configuration. Id and Name are then stamped on it so Update
                // can find the entry again by Id.
                var config = _configurationViewModel?.Save() ?? _configuration;
                config.Id = Id;
                config.Name = Name;
                opcClientConfig.ItemReadConfigurations.Add(config);

                _configuration = config;
            }
            else
            {
                Logger.Log(LogLevels.Error, $"Could not save configuration of {nameof(EventItemRead)} (invalid configuration type).", LogDestination.None);
            }
        }

        public override void Update(SettingsBase configuration)
        {
            if (configuration is ProviderConfiguration opcClientConfig)
            {
                var config = opcClientConfig.ItemReadConfigurations.FirstOrDefault(c => c.Id == Id);
                // If the list has no entry for this Id, the current configuration is kept
                // unchanged.
                if (config == null)
                    return;

                _configuration = config;
                _configurationViewModel?.Update(_configuration);
            }
            else
            {
                Logger.Log(LogLevels.Error, $"Could not update configuration of {nameof(EventItemRead)} (invalid configuration type).", LogDestination.None);
            }
        }

        /// <summary>
        /// Called by the provider after every read whose status is Good, with the item identifier
        /// and the read value.
        /// </summary>
        public void ItemRead(string item, string value)
        {
            // An empty Item filter accepts reads of any item; otherwise the identifiers must be
            // equal, compared ordinally and case-sensitively.
            if (!string.IsNullOrEmpty(_configuration.Item) && item != _configuration.Item)
                return;

            // Filter only the value that matches given RegEx
            if(!string.IsNullOrEmpty(_configuration.Value))
            {
                // Regex.Matches is unanchored, so pattern "5" accepts "150" and "^1" accepts "12".
                // An invalid pattern throws here, and the provider's read handler logs the
                // exception.
                if (Regex.Matches(value, _configuration.Value).Count < 1)
                    return;
            }

            // The raw read value becomes the payload of an Ok ServerMessage.
            OnOccurred(new FeatureProviderEventArgs(
                Helper.Serialize(
                    new ServerMessage(ProcessActions.DoSomething,
                                      ResultCode.Ok,
                                      value), // Send the read value
                    false)));
        }
    }
}
