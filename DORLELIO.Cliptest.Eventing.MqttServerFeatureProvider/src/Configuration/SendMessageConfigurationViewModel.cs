/*
 * Backs the editor for one send-message action. It starts from the library defaults, then copies
 * topic, data and client from a given configuration, and builds a new configuration from them when
 * saved. Setters raise PropertyChanged only when the value really changes, so bound views refresh
 * without redundant notifications.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Configuration
{
    public class SendMessageConfigurationViewModel : ConfigurationViewModelBase
    {
        #region Fields

        private string _topic;

        private string _data;

        private string _client;

        #endregion Fields

        #region Public Properties

        public string Topic
        {
            get
            {
                return _topic;
            }
            set
            {
                // Returning early on an equal value stops repeated change notifications when the
                // same text is set again.
                if (value == _topic)
                    return;

                _topic = value;
                this.RaisePropertyChanged(nameof(Topic));
            }
        }

        public string Data
        {
            get
            {
                return _data;
            }
            set
            {
                if (value == _data)
                    return;

                _data = value;
                this.RaisePropertyChanged(nameof(Data));
            }
        }

        public string Client
        {
            get
            {
                return _client;
            }
            set
            {
                if (value == _client)
                    return;

                _client = value;
                this.RaisePropertyChanged(nameof(Client));
            }
        }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Starts from the library defaults for SendMessageConfiguration. If reading the defaults
        /// fails, the error is logged and Update receives whatever the call returned; a null result
        /// is logged again there and the fields stay unset.
        /// </summary>
        public SendMessageConfigurationViewModel()
        {
            var configfile = SettingsBase.GetDefaults<SendMessageConfiguration>(out var exception);

            if (exception != null)
            {
                Logger.Log(LogLevels.Error, exception, LogDestination.LogFile);
            }

            this.Update(configfile);
        }

        /// <summary>
        /// Chaining to this() loads the defaults first, then the given configuration overwrites
        /// them. For example, passing null keeps the default topic, data and client, and Update
        /// logs an error.
        /// </summary>
        public SendMessageConfigurationViewModel(SendMessageConfiguration configuration) : this()
        {
            Update(configuration);
        }

        #endregion Constructor

        /// <summary>
        /// Builds a fresh configuration from the three edited fields, so later edits to the view
        /// model do not change the returned object.
        /// </summary>
        public SendMessageConfiguration Save()
        {
            return new SendMessageConfiguration { Topic = Topic, Data = Data, Client = Client };
        }

        /// <summary>
        /// Copies through the property setters, so each changed field raises its own
        /// PropertyChanged.
        /// </summary>
        public void Update(SendMessageConfiguration configuration)
        {
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, $"Could not update SendMessageConfigurationViewModel. configuration is null", LogDestination.LogFile);
                return;
            }

            Topic = configuration.Topic;
            Data = configuration.Data;
            Client = configuration.Client;
        }
    }
}
