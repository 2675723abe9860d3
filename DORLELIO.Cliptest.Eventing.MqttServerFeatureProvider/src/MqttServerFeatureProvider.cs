/*
 * Runs an MQTT broker inside the eventing framework and ties it to two kinds of capabilities: send
 * actions and message-received events. The constructor loads the provider configuration and builds
 * capabilities from its lists, hooking each send action's SendMessage event to the broker. Start
 * runs on a background task and starts the broker only when AutoStart is set. Stop tears the
 * broker down and unhooks the send actions. Incoming publishes are logged, kept in a bounded
 * history and forwarded to every received-message event. Outgoing messages go either to all
 * clients or to one session by client id and are kept in a second bounded history. Both histories
 * are changed under a lock on the collection itself.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Actions;
using DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Configuration;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Xml.XPath;
using MQTTnet;
using MQTTnet.Internal;
using MQTTnet.Protocol;
using MQTTnet.Server;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider
{
    public class MqttServerFeatureProvider : FeatureProviderBase
    {
        #region Fields

        private UserControl _configurationControl;
        private MqttServer _server;
        /// <summary>
        /// History of received publishes, filled by the publish interceptor and trimmed to about
        /// 1000 entries. Readers should take the same lock because broker threads add to it.
        /// </summary>
        public ExtendedObservableCollection<MqttClientMessage> LatestReceivedMessages = new ExtendedObservableCollection<MqttClientMessage>();
        /// <summary>
        /// History of sent messages, filled by SendMessage only after a delivery call returns.
        /// </summary>
        private ExtendedObservableCollection<MqttClientMessage> _latestSentMessages =
            new ExtendedObservableCollection<MqttClientMessage>();

        #endregion Fields

        #region Public Properties

        public static string FeatureProviderName = "Mqtt Server";
        public static string FeatureProviderDescription = "Broker to process Mqtt Messages";

        public static Guid FeatureProviderGuid => FeatureProviderIdentifiers.MqttServer;

        public sealed override Guid Id => FeatureProviderGuid;
        public sealed override string Name => FeatureProviderName;

        public sealed override string Description => FeatureProviderDescription;

        /// <summary>
        /// Casts are re-evaluated on every access and yield null if Configuration holds another
        /// settings type.
        /// </summary>
        private ProviderConfiguration _configuration => Configuration as ProviderConfiguration;
        private ProviderConfigurationViewModel _configurationViewModel => ConfigurationViewModel as ProviderConfigurationViewModel;

        /// <summary>
        /// The view is created once on first access and reused afterwards; it binds to the view
        /// model that exists at that moment.
        /// </summary>
        public UserControl ConfigurationControl
        {
            get
            {
                if (_configurationControl != null)
                    return _configurationControl;

                _configurationControl = new Configuration.ProviderConfigurationView(_configurationViewModel);
                return _configurationControl;
            }
        }

        #endregion Public Properties

        /// <summary>
        /// Raised from the broker's connect and disconnect handlers, on a broker thread.
        /// </summary>
        public event EventHandler ClientsConnectionChanged;

        protected void OnClientsConnectionChanged()
        {
            ClientsConnectionChanged?.Invoke(this, EventArgs.Empty);
        }

        #region Constructor

        /// <summary>
        /// The order matters: settings are loaded first, then the view model and Configuration are
        /// set, and only then are capabilities created from the same settings object.
        /// </summary>
        public MqttServerFeatureProvider(Guid instanceId, string instanceName) : base(instanceId, instanceName)
        {
            var settings = LoadConfiguration();
            ConfigurationViewModel = new ProviderConfigurationViewModel(settings);
            Configuration = settings;

            InitCapabilities(settings);
        }

        #endregion Constructor

        /// <summary>
        /// Only a ProviderConfiguration is handled; any other settings type leaves the capabilities
        /// unchanged. Existing capabilities are cleared, so calling this again rebuilds the list
        /// from the two configuration lists and hooks every new send action.
        /// </summary>
        protected override void InitCapabilities(SettingsBase settings)
        {
            if (settings is ProviderConfiguration settingsT) //for cast the rigth type
            {
                Capabilities?.Clear();
                Capabilities.AddRange(CreateOrDefaultWithConfig<ActionSendMessage,SendMessageConfiguration>(settingsT.SendMessageConfigurations));
                Capabilities.AddRange(CreateOrDefaultWithConfig<EventMessageReceived,MessageReceivedConfiguration>(settingsT.MessageReceivedConfigurations));

                foreach(var action in Capabilities.OfType<ActionSendMessage>())
                {
                    action.SendMessage += Action_SendMessage;
                }

            }
        }

        /// <summary>
        /// Before the broker is started, or after it is stopped, the result is an empty list
        /// instead of a broker query.
        /// </summary>
        public async Task<IList<MqttClientStatus>> GetSubscribedClients()
        {
            if (_server == null)
                return new List<MqttClientStatus>();

            return  await _server.GetClientsAsync();
        }

        /// <summary>
        /// Bridges a send action's event to the broker; the client, topic and payload come straight
        /// from the event arguments.
        /// </summary>
        private void Action_SendMessage(object sender, TopicPayloadEventArgs e)
        {
            SendMessage(e.Client, e.Topic, e.Payload);
        }

        public IEnumerable<MqttClientMessage> GetLatestSentMessages()
        {
            return _latestSentMessages;
        }

        /// <summary>
        /// Creates a new capability of the source's type through its constructor, with this
        /// provider's ids, a new Guid and the source's name. A missing configuration is replaced by
        /// the default. Send actions are hooked before being added. Any failure, including a
        /// missing matching constructor, is logged and yields null.
        /// </summary>
        public override CapabilityBase AddCapability(CapabilityBase source)
        {
            try
            {
                var config = source.Configuration ?? GetDefaultConfiguration(source);

                var newAction = (CapabilityBase) Activator.CreateInstance(source.GetType(), InstanceId, InstanceName, Name, config, Guid.NewGuid(), source.Name);

                if (newAction is ActionSendMessage send)
                {
                    send.SendMessage += Action_SendMessage;
                }

                Capabilities.Add(newAction);
                return newAction;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.LogFile);
                return null;
            }
        }

        /// <summary>
        /// Unhooks a send action so it no longer reaches the broker, then removes it. The source is
        /// returned even when removal fails, with the failure only logged.
        /// </summary>
        public override CapabilityBase RemoveCapability(CapabilityBase source)
        {
            try
            {
                if (source is ActionSendMessage send)
                {
                    send.SendMessage -= Action_SendMessage;
                }

                Capabilities.Remove(source as CapabilityBase); //need to cast on CapabilityBase to avoid removeAt Method
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.LogFile);
            }
            return source;
        }

        /// <summary>
        /// A null or empty path falls back to the provider's own settings path. If reading fails
        /// without throwing, the current settings are used when present, otherwise the defaults. If
        /// it throws, fresh defaults are returned instead.
        /// </summary>
        protected override SettingsBase LoadConfiguration(string path = null)
        {
            try
            {
                var loadResult = SettingsBase.Read<ProviderConfiguration>(string.IsNullOrEmpty(path) ? this.GetSettingsPath() : path);
                Logger.Log(LogLevels.Info, $"{InstanceName}({Name}) - Loaded settings with result {loadResult.Result}", LogDestination.LogFile);

                if (loadResult.Exception != null)
                {
                    Logger.Log(LogLevels.Error, loadResult.Exception, LogDestination.LogFile);
                }

                return loadResult.CurrentSettings ?? loadResult.DefaultSettings;

            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e, LogDestination.LogFile);

                var settings = SettingsBase.GetDefaults<ProviderConfiguration>(out var exception);
                if (exception != null)
                {
                    Logger.Log(LogLevels.Fatal, exception, LogDestination.LogFile);
                }

                return settings;
            }
        }

        /// <summary>
        /// Uses the same fallback as loading, current settings first and defaults otherwise, but
        /// has no catch of its own.
        /// </summary>
        protected override SettingsBase ImportConfiguration(XElement settings)
        {
            var loadResult = SettingsBase.Import<ProviderConfiguration>(settings);
            Logger.Log(LogLevels.Info, $"{InstanceName}({Name}) - Imported configuration with result {loadResult.Result}", LogDestination.LogFile);

            if (loadResult.Exception != null)
            {
                Logger.Log(LogLevels.Error, loadResult.Exception, LogDestination.LogFile);
            }
            return loadResult.CurrentSettings ?? loadResult.DefaultSettings;
        }

        /// <summary>
        /// Returns at once; the work runs on a thread-pool task, so callers cannot tell when or
        /// whether the broker came up, and any exception is only logged. base.Start runs even when
        /// AutoStart is off.
        /// </summary>
        public override void Start()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // StopServer unhooks the send actions; a start after a stop hooks them again.
                    foreach (var send in Capabilities.OfType<ActionSendMessage>())
                    {
                        // Removing before adding keeps exactly one subscription per action,
                        // whether or not it was already hooked.
                        send.SendMessage -= Action_SendMessage;
                        send.SendMessage += Action_SendMessage;
                    }

                    if (_configuration.AutoStart)
                    {
                        StartServer(this, EventArgs.Empty);
                    }
                    base.Start();
                }
                catch(Exception e)
                {
                    Logger.Log(LogLevels.Error, e, LogDestination.LogFile);
                }                
            });
        }

        /// <summary>
        /// Runs synchronously, unlike Start, and stops the broker before the base class.
        /// </summary>
        public override void Stop()
        {
            StopServer();
            base.Stop();
        }

        /// <summary>
        /// Listens on the default endpoint at the configured port. Handlers are attached before
        /// StartAsync, so the first connections already pass validation and the first publishes are
        /// intercepted. Wait blocks the calling thread until the broker is listening. A failure
        /// such as a port in use is only logged.
        /// </summary>
        private void StartServer(object sender, EventArgs e)
        {
            try
            {
                Logger.Log(LogLevels.Info, $"Try start Mqtt Server at port {_configuration.Port}", LogDestination.LogFile);

                var factory = new MqttServerFactory(new MqttLogger());
                #region Server Configuration

                var mqttServerOptions = new MqttServerOptionsBuilder()
                    .WithDefaultEndpoint()
                    .WithDefaultEndpointPort(_configuration.Port)
                    .Build();

                #endregion

                _server = factory.CreateMqttServer(mqttServerOptions);
                _server.InterceptingPublishAsync += _server_InterceptingPublishAsync;
                _server.ValidatingConnectionAsync += _server_ValidatingConnectionAsync;
                _server.ClientConnectedAsync += _server_ClientConnectedAsync;
                _server.ClientDisconnectedAsync += _server_ClientDisconnectedAsync;
                _server.ClientSubscribedTopicAsync += _server_ClientSubscribedTopicAsync;
                _server.ClientUnsubscribedTopicAsync += _server_ClientUnsubscribedTopicAsync;

                _server.StartAsync().Wait();

                Logger.Log(LogLevels.Debug, "Started Mqtt Server", LogDestination.LogFile);


            }
            catch(Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.LogFile);
            }
        }

        private Task _server_ClientUnsubscribedTopicAsync(ClientUnsubscribedTopicEventArgs arg)
        {
            Logger.Log(LogLevels.Info, "Mqtt server - Client " + arg?.ClientId + " unsubscribed from topic " + arg?.TopicFilter, LogDestination.LogFile);
            return Task.CompletedTask;
        }

        private Task _server_ClientSubscribedTopicAsync(ClientSubscribedTopicEventArgs arg)
        {
            Logger.Log(LogLevels.Info, $"Mqtt server - Client {arg?.ClientId} subscribed to topic {arg?.TopicFilter}", LogDestination.LogFile);
            return Task.CompletedTask;
        }

        private Task _server_ClientDisconnectedAsync(ClientDisconnectedEventArgs arg)
        {
            OnClientsConnectionChanged();
            Logger.Log(LogLevels.Info, $"Mqtt server - Client {arg?.ClientId} from {arg?.Endpoint} disconnected with reason {arg?.ReasonCode} ({arg?.ReasonString}) and type {arg?.DisconnectType}", LogDestination.LogFile);
            return Task.CompletedTask;
        }

        private Task _server_ClientConnectedAsync(ClientConnectedEventArgs arg)
        {
            OnClientsConnectionChanged();
            Logger.Log(LogLevels.Info, $"Mqtt server - Client {arg?.ClientId} from {arg?.Endpoint} connected", LogDestination.LogFile);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each check applies only when its configured value is non-empty, and both run, so both
        /// warnings can be logged for one client. Example: with User "a" and no Password, a client
        /// named "a" connects with any password, while a client named "b" gets
        /// BadUserNameOrPassword. Names and passwords are compared exactly, including case.
        /// </summary>
        private Task _server_ValidatingConnectionAsync(ValidatingConnectionEventArgs arg)
        {
            if (!string.IsNullOrEmpty(_configuration.User))
            {
                if (arg.UserName != _configuration.User)
                {
                    Logger.Log(LogLevels.Warn, $"Mqtt server - Client {arg.ClientId} from {arg.Endpoint} supplied wrong user {arg.UserName}", LogDestination.LogFile);
                    arg.ReasonCode = MqttConnectReasonCode.BadUserNameOrPassword;
                }
            }

            if (!string.IsNullOrEmpty(_configuration.Password))
            {
                if (arg.Password != _configuration.Password)
                {
                    Logger.Log(LogLevels.Warn, $"Mqtt server - Client {arg.ClientId} from {arg.Endpoint} supplied wrong password", LogDestination.LogFile);
                    arg.ReasonCode = MqttConnectReasonCode.BadUserNameOrPassword;
                }


            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Unhooks the handlers before stopping so no late events arrive during disposal, then
        /// disposes the broker and clears the field so GetSubscribedClients returns an empty list.
        /// Send actions are unhooked last, so they stop reaching SendMessage. With no broker it
        /// returns early and leaves the send actions hooked.
        /// </summary>
        private void StopServer()
        {
            try
            {
                Logger.Log(LogLevels.Info, "Try to stop Mqtt Server", LogDestination.LogFile);

                if (_server == null)
                    return;

                _server.InterceptingPublishAsync -= _server_InterceptingPublishAsync;
                _server.ValidatingConnectionAsync -= _server_ValidatingConnectionAsync;
                _server.ClientConnectedAsync -= _server_ClientConnectedAsync;
                _server.ClientDisconnectedAsync -= _server_ClientDisconnectedAsync;
                _server.ClientSubscribedTopicAsync -= _server_ClientSubscribedTopicAsync;
                _server.ClientUnsubscribedTopicAsync -= _server_ClientUnsubscribedTopicAsync;

                _server.StopAsync().Wait();
                _server.Dispose();

                _server = null;

                foreach (var send in Capabilities.OfType<ActionSendMessage>())
                {
                    send.SendMessage -= Action_SendMessage;
                }

                Logger.Log(LogLevels.Debug, "Stopped Mqtt Server", LogDestination.LogFile);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.LogFile);
            }

        }

        private Task _server_InterceptingPublishAsync(InterceptingPublishEventArgs arg)
        {
            try
            {
                // The payload is decoded as UTF-8, as MQTT text and the messages sent here are.
                var payload = UTF8Encoding.UTF8.GetString(arg.ApplicationMessage.Payload);
                Logger.Log(LogLevels.Info, $"Mqtt - {arg.ClientId} - received message {payload} with topic {arg.ApplicationMessage.Topic}", LogDestination.LogFile);

                // Trims the oldest entries by Timestamp before adding. Example: with 1003 stored,
                // 3 are removed and one is added, leaving 1001. The list therefore peaks at 1001.
                // Publishes of several clients arrive at once, so the list is changed under a lock.
                lock (LatestReceivedMessages)
                {
                    // Despite its name, this is the number of entries beyond 1000 that must go.
                    var maxSavedMessages = LatestReceivedMessages.Count - 1000;
                    if (maxSavedMessages > 0)
                    {
                        for(var i = 0; i < maxSavedMessages; i++)
                        {
                            // Each removal sorts the whole list to find the oldest Timestamp, so
                            // trimming costs one sort per removed entry.
                            LatestReceivedMessages.Remove(LatestReceivedMessages.OrderBy(le => le.Timestamp).First());
                        }
                    }

                    // The timestamp is local time at interception, not a time carried in the MQTT
                    // message.
                    LatestReceivedMessages.Add(new MqttClientMessage(arg.ClientId, arg.ApplicationMessage.Topic, payload, DateTime.Now));
                }

                // Each received-message event gets the decoded text and decides for itself whether
                // the topic concerns it.
                foreach(var persCapability in Capabilities.OfType<EventMessageReceived>())
                {
                    persCapability.MessageReceived(arg.ClientId, arg.ApplicationMessage.Topic, payload);
                }

                // A completed task is returned on both paths, so failures here never reach the
                // broker and the publish still goes on to subscribers.
                return CompletedTask.Instance;
            }
            catch(Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.LogFile);
                return CompletedTask.Instance;
            }
        }

        /// <summary>
        /// As an async void method, callers cannot await it or see its errors; every failure is
        /// logged in the catch below. An empty topic is rejected before anything is built or
        /// recorded.
        /// </summary>
        private async void SendMessage(string client, string topic, string payload)
        {
            try
            {
                if (string.IsNullOrEmpty(topic))
                {
                    Logger.Log(LogLevels.Warn, $"Mqtt Server - Failed to send mqtt message - topic missing", LogDestination.LogFile);
                    return;
                }

                var applicationMessage = new MQTTnet.MqttApplicationMessageBuilder()
                        .WithTopic(topic)
                        .WithPayload(payload)
                        .Build();

                // Same trimming rule, and the same lock, as for received messages. The list peaks at
                // 1001 entries.
                lock (_latestSentMessages)
                {
                    // Trimming happens before the send, so the new entry is added after the list
                    // has been cut back to at most 1000.
                    var maxSavedMessages = _latestSentMessages.Count - 1000;
                    if (maxSavedMessages > 0)
                    {
                        for (var i = 0; i < maxSavedMessages; i++)
                        {
                            _latestSentMessages.Remove(_latestSentMessages.OrderBy(le => le.Timestamp).First());
                        }
                    }
                }

                // An empty client means a broadcast: the message is injected into the broker as if
                // sent by "Cliptest" and reaches every subscriber of the topic. It is recorded
                // with the client name "All".
                if (string.IsNullOrEmpty(client))
                {
                    Logger.Log(LogLevels.Info, $"Mqtt Server - Try to send message {payload} with topic {topic} to all clients", LogDestination.LogFile);
                    
                    await _server.InjectApplicationMessage(
                        new InjectedMqttApplicationMessage(applicationMessage)
                        {
                            SenderClientId = "Cliptest"
                        });

                    lock (_latestSentMessages) _latestSentMessages.Add(new MqttClientMessage("All", topic, payload, DateTime.Now));

                }
                else
                {
                    
                    // Matching is by exact session id. An unknown client only logs a warning, and
                    // nothing is added to the sent history.
                    var sessionStatus = (await _server.GetSessionsAsync()).FirstOrDefault(s => s.Id == client);

                    if (sessionStatus == null)
                    {
                        Logger.Log(LogLevels.Warn, $"Mqtt Server - Client {client} not found to send message", LogDestination.LogFile);
                    }
                    else
                    {
                        Logger.Log(LogLevels.Info, $"Mqtt Server - Try to send message {payload} with topic {topic} to {client}", LogDestination.LogFile);
                        await sessionStatus.DeliverApplicationMessageAsync(applicationMessage);
                        lock (_latestSentMessages) _latestSentMessages.Add(new MqttClientMessage(client, topic, payload, DateTime.Now));
                    }
                }
            }
            catch(Exception e)
            {
                Logger.Log(LogLevels.Error, "Failed to send message", e, LogDestination.LogFile);
            }
        }

        /// <summary>
        /// The Disposed flag makes repeated calls do nothing. The base class is disposed first,
        /// then the send actions are unhooked and Stop shuts the broker down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!Disposed)
            {
                base.Dispose(disposing);

                if (disposing)
                {
                    foreach (var send in Capabilities.OfType<ActionSendMessage>())
                    {
                        send.SendMessage -= Action_SendMessage;
                    }

                    this.Stop();
                }
                Disposed = true;
            }
        }
    }
}
