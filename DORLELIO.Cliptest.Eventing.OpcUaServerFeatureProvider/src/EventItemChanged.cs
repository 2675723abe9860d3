/*
 * Implements a configurable event that listens for server tag changes and raises a notification
 * carrying the new value as a serialized ServerMessage. ItemChanged is the tag-change handler. It
 * filters by the configured item name, optionally reduces the value to its regex matches, and
 * drops repeats unless they are allowed. It then calls OnOccurred. Configuration storage by Id,
 * the lazily built editor and node-list updates work as in ActionWriteValue.
 */
using System.Text.RegularExpressions;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider.Configuration;
using DORLELIO.Library.Settings;
using DORLELIO.UA.Opc.Server.DataAccess;

namespace DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider;

public sealed class EventItemChanged : EventBase
{
    #region Fields

    private ItemChangedConfiguration _configuration;

    private ItemChangedConfigurationViewModel? _configurationViewModel;

    private IEnumerable<string> _nodes;

    private const string DefaultName = "Item Changed";

    /// <summary>
    /// Last value raised, used to drop repeats. It starts null, so the first non-empty value always
    /// passes, and it is reset to empty when a tag reports an empty string.
    /// </summary>
    private string _lastValue;

    private object? _configurationControl;

    #endregion

    #region Properties

    public override string CapDefaultName => DefaultName;

    public override SettingsBase Configuration => _configuration;

    public override bool AllowDuplication => true;

    public override string Description => "Raised when an item was changed";

    public override EventActionTypes EventDataType => EventActionTypes.ServerMessage;

    public override object? ConfigurationControl
    {
        get
        {
            // Built once on first read. After that, node and configuration changes reach the
            // editor through the view model.
            if (_configurationControl != null)
            {
                return _configurationControl;
            }

            _configurationViewModel = new ItemChangedConfigurationViewModel(_configuration, _nodes);
            _configurationControl = new ItemChangedConfigurationView(_configurationViewModel);
            return _configurationControl;

        }
    }
    #endregion

    #region Methods

    public EventItemChanged(Guid instanceId, string instanceName, string providerName) : this(instanceId, instanceName, providerName, new ItemChangedConfiguration(), Guid.Empty,DefaultName)
    {
    }
    public EventItemChanged(Guid instanceId, string instanceName, string providerName, ItemChangedConfiguration configuration, Guid id, string name) : base(instanceId, instanceName, providerName, id, name)
    {
        _nodes = new List<string>();
        _configuration = configuration;
    }

    public void UpdateNodes(IEnumerable<string> nodes)
    {
        _nodes = nodes;
        if (_configurationViewModel != null)
        {
            _configurationViewModel.AvailableNodes = nodes;
        }
    }

    public override void SaveSettings(SettingsBase configuration)
    {
        if (configuration is ProviderConfiguration providerConfiguration)
        {
            // Replaces the first entry with this Id. Without an opened editor, the current
            // configuration is stamped with Id and Name and stored as is.
            var itemChangedConfiguration = providerConfiguration.ItemChangedConfigurations.FirstOrDefault(c => c.Id == Id); 
            if (itemChangedConfiguration != null)
            {
                providerConfiguration.ItemChangedConfigurations.Remove(itemChangedConfiguration);
            }
            var newSettings = _configurationViewModel?.Save() ?? _configuration;
            newSettings.Id = Id;
            newSettings.Name = Name;
            providerConfiguration.ItemChangedConfigurations.Add(newSettings);
            _configuration = newSettings;
        }
        else
        {
            Logger.Log(LogLevels.Error, "Could not save configuration of EventItemChanged (invalid configuration type).");
        }
    }

    public override void Update(SettingsBase configuration)
    {
        if (configuration is ProviderConfiguration providerConfiguration)
        {
            var itemChangedConfiguration = providerConfiguration.ItemChangedConfigurations.FirstOrDefault(c => c.Id == Id);

            if (itemChangedConfiguration == null)
                return;

            _configuration = itemChangedConfiguration;
            //if the settings window is opened, signal settings where updated
            _configurationViewModel?.Update(_configuration);
        }
        else
        {
            Logger.Log(LogLevels.Error, "Could not update configuration of EventItemChanged (invalid configuration type).");
        }
    }

    /// <summary>
    /// An empty configured Item accepts changes from every tag; otherwise only the tag whose Name
    /// equals it exactly is handled.
    /// </summary>
    public void ItemChanged(object? sender, TagValueChangedEventArgs e)
    {
        //check if we are looking for a specific item
        if (!string.IsNullOrEmpty(_configuration.Item) && e.Tag.Name != _configuration.Item)
        {
            return;
        }
        //return if there is no value
        if (e?.Tag?.Value is null)
            return;

        Logger.Log(LogLevels.Trace, $"Item {e.Tag.Name} changed to value {e.Tag.Value} at {e.Tag.Timestamp}");

        string newValue = e.Tag.Value.ToString();

        if (string.IsNullOrEmpty(newValue))
        {
            // Clearing the last value means the next non-empty value is raised even if it equals
            // the one before the empty one; for example 'A', '', 'A' raises twice.
            _lastValue = string.Empty;
            return;
        }
        //check for specific value
        //check if value contains defined value
        if (!string.IsNullOrEmpty(_configuration.Value))
        {
            // The configured value is a regular expression, not a literal, and all matches are
            // joined in order. For example, tag value 'A12B34' with pattern \d+ gives '1234'. With
            // no match the change is dropped and the last value is kept.
            var hits = Regex.Matches(e.Tag.Value.ToString(), _configuration.Value);
            if (hits.Count <= 0)
            {
                Logger.Log(LogLevels.Debug,$"Value {e.Tag.Value} does not match {_configuration.Value}");
                return;
            }
            newValue = hits.Cast<object>().Aggregate(string.Empty, (current, match) => current + $"{match}");
        }

        //check for same value
        if (!_configuration.AllowSameValue && _lastValue == newValue)
        {
            // Repeats are judged on the extracted text: with pattern \d+, raw values 'A12' and
            // 'B12' both give '12', so the second is dropped unless AllowSameValue is set.
            return;
        }

        _lastValue = newValue;
        // The payload is a ServerMessage with WriteServerItemValue and ResultCode.Nothing whose
        // text is the extracted value, serialized as the event data.
        OnOccurred(new FeatureProviderEventArgs(Helper.Serialize(new ServerMessage(ProcessActions.WriteServerItemValue, ResultCode.Nothing, newValue))));
    }

    #endregion
}
