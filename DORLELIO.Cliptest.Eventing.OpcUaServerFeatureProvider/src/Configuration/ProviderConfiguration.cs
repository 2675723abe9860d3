/*
 * Holds the stored settings of an OPC UA server feature provider and the view models that edit
 * them. Each view model is filled by Update, which goes through the property setters, so every
 * copied value raises the change notifications. Save builds a new settings object from the current
 * property values. Edits of the tag configuration text come in through
 * TagConfigurationMightChanged, which stores the text and then raises TagConfigurationChanged. The
 * factory at the end is exported for MEF discovery and creates a new provider instance on each
 * call.
 */
using System.ComponentModel.Composition;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider.Configuration
{
    /// <summary>
    /// Server port, start with the service, and the tag configuration (XML: tags with bookmarks and data types).
    /// </summary>
    public class ProviderConfiguration : SettingsBase
    {
        /// <summary>
        /// The Setting attribute and the initializer both give 51515, so a new instance and the
        /// stored default agree; AutoStart and TagConfiguration are paired the same way.
        /// </summary>
        [Setting(51515)] public int Port { get; set; } = 51515;
        [Setting(true)] public bool AutoStart { get; set; } = true;
        [Setting("")] public string TagConfiguration { get; set; } = "";
        [Setting] public List<ItemChangedConfiguration> ItemChangedConfigurations { get; set; } = new();
        [Setting] public List<WriteValueConfiguration> WriteValueConfigurations { get; set; } = new();
        [Setting] public List<DefaultConfiguration> DefaultConfigurations { get; set; } = new();
    }

    public class ProviderConfigurationViewModel : ProviderConfigurationViewModelBase
    {
        private int _port;
        private bool _autoStart;
        private string _tagConfiguration;

        /// <summary>
        /// Raised only after the text has been stored, with Item set to the literal name
        /// "TagConfiguration" and Value set to the new text.
        /// </summary>
        public event EventHandler<WriteValueEventArgs> TagConfigurationChanged;

        public int Port { get => _port; set { _port = value; RaisePropertyChanged(); NotifySettingsChanged(); } }
        public bool AutoStart { get => _autoStart; set { _autoStart = value; RaisePropertyChanged(); NotifySettingsChanged(); } }
        public string TagConfiguration { get => _tagConfiguration; set { _tagConfiguration = value; RaisePropertyChanged(); NotifySettingsChanged(); } }

        /// <summary>
        /// Runs Update, so a settings object of another type leaves the fields at their type
        /// defaults: port 0, AutoStart false and a null tag configuration.
        /// </summary>
        public ProviderConfigurationViewModel(SettingsBase settings) => Update(settings);

        /// <summary>The editor's text: a changed tag configuration is taken and announced.</summary>
        public void TagConfigurationMightChanged(string text)
        {
            // Equal text returns before any setter runs, so repeated calls with the same editor
            // content raise neither notifications nor the event.
            if (text == TagConfiguration)
                return;
            TagConfiguration = text;
            TagConfigurationChanged?.Invoke(this, new WriteValueEventArgs(nameof(TagConfiguration), text));
        }

        /// <summary>
        /// Only the three scalar values are copied; the three capability lists in the result keep
        /// their empty initializers.
        /// </summary>
        public override SettingsBase Save() => new ProviderConfiguration { Port = Port, AutoStart = AutoStart, TagConfiguration = TagConfiguration };

        public override void Update(SettingsBase settings)
        {
            // Any other type, including null, is ignored and the current values stay.
            if (settings is not ProviderConfiguration configuration) return;
            Port = configuration.Port;
            AutoStart = configuration.AutoStart;
            TagConfiguration = configuration.TagConfiguration;
        }
    }

    /// <summary>
    /// The tag whose change raises the event (empty: any), a pattern its value must match, and whether an unchanged value is raised again.
    /// </summary>
    public class ItemChangedConfiguration : CapabilityConfigurationBase
    {
        [Setting("")] public string Item { get; set; } = "";
        [Setting("")] public string Value { get; set; } = "";
        [Setting(false)] public bool AllowSameValue { get; set; }
    }

    /// <summary>
    /// The tag the action writes and the value (bookmarks are filled from the event's data).
    /// </summary>
    public class WriteValueConfiguration : CapabilityConfigurationBase
    {
        [Setting("")] public string Item { get; set; } = "";
        [Setting("")] public string Value { get; set; } = "";
    }

    public class ItemChangedConfigurationViewModel : ConfigurationViewModelBase
    {
        private string _item;
        private string _value;
        private bool _allowSameValue;

        /// <summary>
        /// The node names offered for selection; they are stored as given and are not read by Save
        /// or Update.
        /// </summary>
        public IEnumerable<string> AvailableNodes { get; set; }
        public string Item { get => _item; set { _item = value; RaisePropertyChanged(); } }
        public string Value { get => _value; set { _value = value; RaisePropertyChanged(); } }
        public bool AllowSameValue { get => _allowSameValue; set { _allowSameValue = value; RaisePropertyChanged(); } }

        public ItemChangedConfigurationViewModel(ItemChangedConfiguration configuration, IEnumerable<string> nodes)
        {
            AvailableNodes = nodes;
            Update(configuration);
        }

        public ItemChangedConfiguration Save() => new() { Item = Item, Value = Value, AllowSameValue = AllowSameValue };

        public void Update(ItemChangedConfiguration configuration)
        {
            // With a null configuration the null-conditional reads give null Item and Value, and
            // the coalesce gives AllowSameValue false; Save then writes those nulls over the
            // empty-string initializers.
            Item = configuration?.Item;
            Value = configuration?.Value;
            AllowSameValue = configuration?.AllowSameValue ?? false;
        }
    }

    public class WriteValueConfigurationViewModel : ConfigurationViewModelBase
    {
        private string _item;
        private string _value;

        public IEnumerable<string> AvailableNodes { get; set; }
        public string Item { get => _item; set { _item = value; RaisePropertyChanged(); } }
        public string Value { get => _value; set { _value = value; RaisePropertyChanged(); } }

        public WriteValueConfigurationViewModel(WriteValueConfiguration configuration, IEnumerable<string> nodes)
        {
            AvailableNodes = nodes;
            Update(configuration);
        }

        public WriteValueConfiguration Save() => new() { Item = Item, Value = Value };

        public void Update(WriteValueConfiguration configuration)
        {
            // Null handling matches the item-changed view model: a null configuration leaves Item
            // and Value null.
            Item = configuration?.Item;
            Value = configuration?.Value;
        }
    }
}

namespace DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider
{
    /// <summary>A tag and its value (text).</summary>
    public class WriteValueEventArgs : EventArgs
    {
        public string Item { get; set; }
        public string Value { get; set; }

        public WriteValueEventArgs(string item, string value)
        {
            Item = item;
            Value = value;
        }
    }

    [Export(typeof(IFeatureProviderFactory))]
    public class OpcUaServerFeatureProviderFactory : IFeatureProviderFactory
    {
        public Guid FeatureProviderId => OpcUaServerFeatureProvider.FeatureProviderGuid;
        public string Name => OpcUaServerFeatureProvider.FeatureProviderName;
        public string Description => OpcUaServerFeatureProvider.FeatureProviderDescription;
        /// <summary>
        /// Each call builds a separate provider with the given id and name; the identity, name and
        /// description are forwarded from static members of the provider type.
        /// </summary>
        public FeatureProviderBase CreateInstance(Guid instanceId, string instanceName) => new OpcUaServerFeatureProvider(instanceId, instanceName);
    }
}
