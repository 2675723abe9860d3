/*
 * OPC UA client capabilities: two actions raise WriteValue or ReadValue for a subscriber to carry
 * out against the server. An event is fed monitored-item changes through ItemChanged and raises
 * itself with a serialized ServerMessage. Each capability keeps its configuration in one field.
 * SaveSettings replaces that field with the lazily created view model's result and stores it under
 * the capability's Id. A helper at the end tells whether a WPF resource path exists in this
 * assembly.
 */
using System.Linq;
using System.Text.RegularExpressions;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration;
using DORLELIO.Library.Settings;
using DORLELIO.UA.Opc.Client.Extended.EventArgs;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider
{
    /// <summary>
    /// Writes the configured value (empty: the event's text) to the configured item of the server.
    /// </summary>
    public sealed class ActionWriteValue : ActionBase
    {
        private WriteValueConfiguration _configuration;
        private WriteValueConfigurationViewModel _configurationViewModel;
        private object _configurationControl;

        public event EventHandler<WriteValueEventArgs> WriteValue;

        public override SettingsBase Configuration => _configuration;
        public override string CapDefaultName => "Write Value";
        public override string Description => "Writes a value to an item of the OPC UA server";
        public override bool AllowDuplication => true;
        public override EventActionTypes SupportedDataTypes => EventActionTypes.All;
        /// <summary>
        /// The view model is assigned inside the ??= expression, so it and the control are created
        /// together, once.
        /// </summary>
        public override object ConfigurationControl => _configurationControl ??= new WriteValueConfigurationView(_configurationViewModel = new WriteValueConfigurationViewModel(_configuration));

        public ActionWriteValue(Guid instanceId, string instanceName, string providerName, WriteValueConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name) => _configuration = configuration;

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            // If a Value is configured, it is written and the args are ignored. If it is empty and
            // the event data holds a ServerMessage, that message's Message is written; other XML
            // gives its element text. If the Value is empty and there is no data, the empty
            // configured value is written.
            var value = string.IsNullOrEmpty(_configuration.Value) && args?.Data != null
                ? (args.Data.TryDeserialize(out ServerMessage message) ? message.Message : args.Data.Value)
                : _configuration.Value;
            WriteValue?.Invoke(this, new WriteValueEventArgs(_configuration.Item, value));
            return new ActionResult(Id);
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is not ProviderConfiguration config) return;
            config.WriteValueConfigurations.RemoveAll(c => c.Id == Id);
            // If the view was never opened, the current configuration is stored. Removing and then
            // appending replaces the entry and moves it to the end of the list.
            var newConfiguration = _configurationViewModel?.Save() ?? _configuration;
            newConfiguration.Id = Id;
            newConfiguration.Name = Name;
            config.WriteValueConfigurations.Add(newConfiguration);
            _configuration = newConfiguration;
        }
    }

    /// <summary>
    /// Reads the configured item; the value comes back as EventItemRead.
    /// </summary>
    public sealed class ActionReadValue : ActionBase
    {
        private ReadValueConfiguration _configuration;
        private ReadValueConfigurationViewModel _configurationViewModel;
        private object _configurationControl;

        public event EventHandler<ReadValueEventArgs> ReadValue;

        public override SettingsBase Configuration => _configuration;
        public override string CapDefaultName => "Read Value";
        public override string Description => "Reads an item of the OPC UA server";
        public override bool AllowDuplication => true;
        public override EventActionTypes SupportedDataTypes => EventActionTypes.All;
        public override object ConfigurationControl => _configurationControl ??= new ReadValueConfigurationView(_configurationViewModel = new ReadValueConfigurationViewModel(_configuration));

        public ActionReadValue(Guid instanceId, string instanceName, string providerName, ReadValueConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name) => _configuration = configuration;

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            // The action only raises the request and returns at once, so the result does not
            // contain the value read.
            ReadValue?.Invoke(this, new ReadValueEventArgs(_configuration.Item));
            return new ActionResult(Id);
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is not ProviderConfiguration config) return;
            config.ReadValueConfigurations.RemoveAll(c => c.Id == Id);
            // If the view was never opened, the current configuration is stored. Removing and then
            // appending replaces the entry and moves it to the end of the list.
            var newConfiguration = _configurationViewModel?.Save() ?? _configuration;
            newConfiguration.Id = Id;
            newConfiguration.Name = Name;
            config.ReadValueConfigurations.Add(newConfiguration);
            _configuration = newConfiguration;
        }
    }

    /// <summary>
    /// Raised when the monitored item changes (to a value matching the configured pattern, if any).
    /// </summary>
    public sealed class EventItemChanged : EventBase
    {
        private ItemChangedConfiguration _configuration;
        private ItemChangedConfigurationViewModel _configurationViewModel;
        private object _configurationControl;

        public override SettingsBase Configuration => _configuration;
        public override string CapDefaultName => "Item Changed";
        public override string Description => "Raised when a monitored item of the OPC UA server changes";
        public override bool AllowDuplication => true;
        public override EventActionTypes EventDataType => EventActionTypes.ServerMessage;
        public override object ConfigurationControl => _configurationControl ??= new ItemChangedConfigurationView(_configurationViewModel = new ItemChangedConfigurationViewModel(_configuration));

        public EventItemChanged(Guid instanceId, string instanceName, string providerName, ItemChangedConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name) => _configuration = configuration;

        public void ItemChanged(object sender, MonitoredItemEventArgs e)
        {
            // The NodeId must equal the configured item exactly. A non-empty Value is used as an
            // unanchored regular expression, so "1" matches "10" and "21" while "^1$" matches only
            // "1". Null data is tested as empty text, and an invalid pattern makes Regex.IsMatch
            // throw.
            if (e.NodeId != _configuration.Item || (!string.IsNullOrEmpty(_configuration.Value) && !Regex.IsMatch(e.Data ?? string.Empty, _configuration.Value)))
                return;
            // The data is wrapped in a ServerMessage with WriteServerItemValue and Ok.
            // ActionWriteValue with an empty Value tries to read a ServerMessage from its event
            // data, so it can take this event's data directly.
            OnOccurred(new FeatureProviderEventArgs(Helper.Serialize(new ServerMessage(ProcessActions.WriteServerItemValue, ResultCode.Ok, e.Data), false)));
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is not ProviderConfiguration config) return;
            config.ItemChangedConfigurations.RemoveAll(c => c.Id == Id);
            // If the view was never opened, the current configuration is stored. Removing and then
            // appending replaces the entry and moves it to the end of the list.
            var newConfiguration = _configurationViewModel?.Save() ?? _configuration;
            newConfiguration.Id = Id;
            newConfiguration.Name = Name;
            config.ItemChangedConfigurations.Add(newConfiguration);
            _configuration = newConfiguration;
        }
    }
}

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration.OpcUaServerBrowser
{
    /// <summary>
    /// Whether a WPF resource (build action Resource) of this assembly exists, by its relative path.
    /// </summary>
    public static class ResourcesHelper
    {
        public static bool ResourceExists(string path)
        {
            var assembly = typeof(ResourcesHelper).Assembly;
            // WPF compiles Resource items into the manifest resource "<assembly
            // name>.g.resources". An assembly without one has no such resources, so the method
            // returns false.
            using var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources");
            if (stream == null)
                return false;
            using var reader = new System.Resources.ResourceReader(stream);
            // Every key is read on each call, without caching, and compared ordinally while
            // ignoring case, so the path matches in any casing.
            return reader.Cast<System.Collections.DictionaryEntry>().Any(e => string.Equals((string)e.Key, path, StringComparison.OrdinalIgnoreCase));
        }
    }
}
