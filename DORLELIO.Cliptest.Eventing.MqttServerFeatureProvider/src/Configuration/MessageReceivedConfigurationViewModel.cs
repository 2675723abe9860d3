/*
 * Exposes the Topic, Data and Client values of a message-received configuration as bindable
 * properties. The parameterless constructor loads the setting defaults, logs any error and copies
 * them in. The other constructor runs it first and then overwrites those values with the given
 * configuration. Save builds a new configuration from the three current values.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Configuration;

public class MessageReceivedConfigurationViewModel : ConfigurationViewModelBase
{
    private string _topic = null;
    public string Topic
    {
        get => _topic;
        set
        {
            // Returning early on an equal value means no change notification is raised when
            // nothing changed.
            if (value == _topic) return;
            _topic = value;
            RaisePropertyChanged(nameof(Topic));
        }
    }
    
    private string _data = null;
    public string Data
    {
        get => _data;
        set
        {
            if (value == _data) return;
            _data = value;
            RaisePropertyChanged(nameof(Data));
        }
    }

    private string _client = null;
    public string Client
    {
        get => _client;
        set
        {
            if (value == _client) return;
            _client = value;
            RaisePropertyChanged(nameof(Client));
        }
    }
    
    public MessageReceivedConfigurationViewModel() : base()
    {
        MessageReceivedConfiguration c = Library.Settings.SettingsBase.GetDefaults<MessageReceivedConfiguration>(out Exception ex);
        if (ex != null)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.File);
        }

        // If the defaults could not be built and c is null, Update logs and returns, so all three
        // values stay null.
        Update(c);
    }

    public MessageReceivedConfigurationViewModel(MessageReceivedConfiguration configuration) : this()
    {
        // Because this() has already run, a null configuration leaves the default values in place.
        Update(configuration);
    }

    public MessageReceivedConfiguration? Save()
    {
        // A new object is returned on each call.
        return new MessageReceivedConfiguration
        {
            Topic = Topic,
            Data = Data,
            Client = Client
        };
    }

    public void Update(MessageReceivedConfiguration configuration)
    {
        if (configuration == null)
        {
            Logger.Log(LogLevels.Error, $"Could not update MessageReceivedConfigurationViewModel. configuration is null", LogDestination.File);
            return;
        }
        
        Data = configuration.Data;
        Topic = configuration.Topic;
        Client = configuration.Client;
    }
}
