/*
 * Hosts an OPC UA client as a feature provider. Its capabilities are write and read actions plus
 * item-changed and item-read events, each built from its own list in ProviderConfiguration. The
 * constructor loads the settings, builds the view model and capabilities, and wires the action
 * events to handlers that use the shared OpcClient. Start replaces any running client, connects on
 * a background task that retries every 10 seconds, and then attaches the item-changed events to
 * monitored items. Stop undoes those subscriptions, then disconnects and disposes the client. Each
 * successful read is forwarded to every item-read event, and each event applies its own filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration;
using DORLELIO.Library.Settings;
using DORLELIO.UA.Opc.Client.Extended;
using DORLELIO.UA.Opc.Client.Extended.Enums;
using DORLELIO.UA.Opc.Client.Extended.EventArgs;
using DORLELIO.UA.Opc.Client.Extended.Logging;
using Utils = DORLELIO.Cliptest.Eventing.FeatureProviderExtensions;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider
{
    public class OpcUaClientFeatureProvider : FeatureProviderBase
    {
        public static string FeatureProviderName = "Opc Ua Client";
        public static string FeatureProviderDescription = "Standard Opc Ua Client to communicate to Opc Ua Servers";

        private UserControl _configurationControl;
        private bool _reconnectInProgress = false;

        /// <summary>
        /// Created by Start and cleared by Stop. The handlers check it for null and for connection
        /// state before using it.
        /// </summary>
        private OpcClient _client = null;

        public static Guid FeatureProviderGuid => FeatureProviderIdentifiers.OpcUaClient;
        public sealed override Guid Id => FeatureProviderGuid;
        public sealed override string Name => FeatureProviderName;
        public sealed override string Description => FeatureProviderDescription;

        /// <summary>
        /// Both are casts of base-class members and are null when those members hold other types.
        /// </summary>
        private ProviderConfiguration _configuration => Configuration as ProviderConfiguration;
        private ProviderConfigurationViewModel _configurationViewModel => ConfigurationViewModel as ProviderConfigurationViewModel;

        /// <summary>
        /// Built once from the view model that is current at first access.
        /// </summary>
        public UserControl ConfigurationControl {
            get {
                if (_configurationControl != null) return _configurationControl;
                _configurationControl = new ProviderConfigurationView(_configurationViewModel);
                return _configurationControl;
            }
        }

        /// <summary>
        /// One loaded settings object is shared by the view model, the capabilities and
        /// Configuration.
        /// </summary>
        public OpcUaClientFeatureProvider(Guid instanceId, string instanceName) : base(instanceId, instanceName) {
            var configuration = LoadConfiguration();

            ConfigurationViewModel = new ProviderConfigurationViewModel(configuration);
            InitCapabilities(configuration);

            Configuration = configuration;
        }

        /// <summary>
        /// Settings of any other type leave the capabilities unchanged.
        /// </summary>
        protected override void InitCapabilities(SettingsBase settings)
        {
            if(settings is ProviderConfiguration config)
            {
                // Clearing first means a repeated call rebuilds the set instead of adding
                // duplicates.
                Capabilities?.Clear();

                // Capabilities
                Capabilities.AddRange(CreateOrDefaultWithConfig<ActionWriteValue, WriteValueConfiguration>(config.WriteValueConfigurations));
                Capabilities.AddRange(CreateOrDefaultWithConfig<ActionReadValue, ReadValueConfiguration>(config.ReadValueConfigurations));

                // And events
                Capabilities.AddRange(CreateOrDefaultWithConfig<EventItemChanged, ItemChangedConfiguration>(config.ItemChangedConfigurations));
                Capabilities.AddRange(CreateOrDefaultWithConfig<EventItemRead, ItemReadConfiguration>(config.ItemReadConfigurations));

                // Map events
                foreach (var outputWriteValue in Capabilities.OfType<ActionWriteValue>())
                {
                    // Action events are wired when the capabilities are built. Event capabilities
                    // are attached to the client only after Start has connected.
                    outputWriteValue.WriteValue += OutputAction_WriteValue;
                }

                foreach (var outputReadValue in Capabilities.OfType<ActionReadValue>())
                {
                    outputReadValue.ReadValue += ReadAction_ReadValue;
                }
            }
        }

        /// <summary>
        /// Returns default settings for the capability's configuration type, for AddCapability when
        /// the source was never saved. Errors reported by GetDefaults are discarded.
        /// </summary>
        private SettingsBase GetDefaultConfiguration(CapabilityBase source)
        {
            Exception _;
            switch (source)
            {
                case ActionWriteValue _:
                    return SettingsBase.GetDefaults<WriteValueConfiguration>(out _);
                case ActionReadValue _:
                    return SettingsBase.GetDefaults<ReadValueConfiguration>(out _);
                case EventItemChanged _:
                    return SettingsBase.GetDefaults<ItemChangedConfiguration>(out _);
                case EventItemRead _:
                    return SettingsBase.GetDefaults<ItemReadConfiguration>(out _);
                default:
                    return SettingsBase.GetDefaults<DefaultConfiguration>(out _);
            }
        }

        public override void Start()
        {
            try {
                // Tears down any running client first, so two calls to Start do not leave two
                // clients running. After a normal Stop, _client is null and a new client is
                // created below.
                Stop();

                if (_client == null) {
                    _client = new OpcClient("DORLELIO.Cliptest.OpcUa.Client");

                    // These handlers are attached once per client and detached in Stop.
                    _client.LogMessageAdded += Logger_LogMessageAdded;
                    _client.ConnectionChanged += _client_ConnectionChanged;
                }

                // Stop detached the write handlers. Removing before adding restores a single
                // subscription for each write action, including one already wired by
                // InitCapabilities or AddCapability.
                foreach (var outputWriteValue in Capabilities.OfType<ActionWriteValue>())
                {
                    outputWriteValue.WriteValue -= OutputAction_WriteValue;
                    outputWriteValue.WriteValue += OutputAction_WriteValue;
                }

                // Captured so the background loop can tell whether a later Stop or Start replaced
                // the client while it was waiting.
                var client = _client;

                // Start returns immediately, and the surrounding catch only covers the setup
                // above.
                Task.Factory.StartNew(async () => // Connect in Task to prevent freezing the application if endpoint is not available
                {
                    // The loop ends when the client is connected or Connect returns Good. It also
                    // ends if _client no longer refers to the client created for this Start.
                    while (_client == client && client.IsConnected == false &&
                           client.Connect(_configuration.Endpoint, _configuration.User, _configuration.Passwd)?.OperationStatus != OperationStatus.Good) // Connect must be called continuously until connection is established
                    {
                        // Waits 10 seconds between attempts. A null result from Connect compares
                        // as not Good, so it also leads to another attempt.
                        await Task.Delay(TimeSpan.FromSeconds(10)); // As defined in the OPCUA Standard (DS_Sessions / OPC 10000-4)
                    }

                    // Exits if the client was replaced or cleared during the wait, so the old
                    // client does not register monitored items.
                    if (_client != client) return;

                    // Once connected: start listening to capabilities
                    foreach (var item in Capabilities.OfType<EventItemChanged>())
                    {
                        // Each item-changed event is attached to the client's notification event,
                        // but only those with a non-empty Item add a monitored item.
                        client.MonitoredItemChanged += item.ItemChanged;
                        if (!string.IsNullOrEmpty(((ItemChangedConfiguration)item.Configuration).Item))
                        {
                            client.AddMonitoredItem(((ItemChangedConfiguration)item.Configuration).Item);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        /// <summary>
        /// Forwards the client's own log messages to the application logger, keeping their level
        /// and exception.
        /// </summary>
        private void Logger_LogMessageAdded(object sender, LogMessageEventArgs e)
        {
            try
            {
                Logger.Log(e.LogMessage.LogLevel, e.LogMessage.Message, e.LogMessage.Exception);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        /// <summary>
        /// Logs each connection state change at debug level, together with the configured endpoint.
        /// </summary>
        private void _client_ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            try
            {
                Logger.Log(LogLevels.Debug, $"Client {_configuration?.Endpoint} changed status to {e.State}");
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        /// <summary>
        /// Does nothing when there is no client. The teardown mirrors Start: detach events and
        /// remove monitored items, detach the client handlers, then disconnect, dispose and clear
        /// _client. If a step throws, the error is logged and _client stays set.
        /// </summary>
        public override void Stop()
        {
            if (_client == null) {  return; }

            try
            {
                // Remove monitored items from capabilites
                foreach (var item in Capabilities.OfType<EventItemChanged>())
                {
                    _client.MonitoredItemChanged -= item.ItemChanged;
                    if (!string.IsNullOrEmpty(((ItemChangedConfiguration)item.Configuration).Item))
                    {
                        _client.RemoveMonitoredItem(((ItemChangedConfiguration)item.Configuration).Item);
                    }
                }

                // Only write actions are detached. Read actions stay wired, and their handler
                // returns early while _client is null.
                foreach (var outputWriteValue in Capabilities.OfType<ActionWriteValue>())
                {
                    outputWriteValue.WriteValue -= OutputAction_WriteValue;
                }

                _client.LogMessageAdded -= Logger_LogMessageAdded;
                _client.ConnectionChanged -= _client_ConnectionChanged;
                _client.Disconnect();
                _client.Dispose();
                _client = null;
            }
            catch(Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        /// <summary>
        /// Writes only when a client exists and is connected; otherwise a warning is logged and the
        /// write is dropped, not queued.
        /// </summary>
        private void OutputAction_WriteValue(object sender, WriteValueEventArgs e)
        {
            try
            {
                // Check if all is available (e.g. server is running)
                if (e == null)
                {
                    Logger.Log(LogLevels.Warn, "Invalid arguments to write value");
                    return;
                }

                if (_client == null)
                {
                    Logger.Log(LogLevels.Warn, "Device is not available (null)");
                    return;
                }

                if (!_client.IsConnected)
                {
                    Logger.Log(LogLevels.Warn, "Device is not connected");
                    return;
                }

                _client.WriteValue(e.Item, e.Value);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        /// <summary>
        /// Reads synchronously on the caller's thread and then hands the result to every
        /// EventItemRead.
        /// </summary>
        private void ReadAction_ReadValue(object sender, ReadValueEventArgs e)
        {
            try
            {
                // Check if all is available (e.g. server is running)
                if (e == null)
                {
                    Logger.Log(LogLevels.Warn, "Invalid arguments to read value");
                    return;
                }
 
                if (_client == null)
                {
                    Logger.Log(LogLevels.Warn, "Device is not available (null)");
                    return;
                }
 
                if (!_client.IsConnected)
                {
                    Logger.Log(LogLevels.Warn, "Device is not connected");
                    return;
                }
 
                // Any status other than Good ends processing here, so item-read events only see
                // good reads.
                var op = _client.ReadValue(e.Item);
                if (op.OperationStatus != OperationStatus.Good)
                {
                    Logger.Log(LogLevels.Warn, $"Error reading value. Returned status is {op.OperationStatus}");
                    return;
                }

                // Raise ItemRead
                foreach (EventItemRead _item in Capabilities.OfType<EventItemRead>())
                {
                    // Each event applies its own item and pattern filters. OperationData is passed
                    // on as the read value.
                    _item.ItemRead(e.Item, op.OperationData);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        /// <summary>
        /// Clones a capability with the same type and name, the source's configuration (or the
        /// defaults for its type) and a new Guid. Activator needs a public constructor on the
        /// capability type that accepts these six arguments. Only action types are wired here;
        /// event types are attached by Start. Any failure is logged and null is returned.
        /// </summary>
        public override CapabilityBase AddCapability(CapabilityBase source)
        {
            try
            {
                var config = source.Configuration ?? GetDefaultConfiguration(source); // Can be null, if it was never saved (it will then return the defaults)

                var newCapability = (CapabilityBase)Activator.CreateInstance(source.GetType(), InstanceId, InstanceName, Name, config, Guid.NewGuid(),
                    source.Name);     // We do not want to have the same id as the source

                switch (newCapability)
                {
                    case ActionWriteValue outputWriteValue:
                        outputWriteValue.WriteValue += OutputAction_WriteValue;
                        break;
                    case ActionReadValue actionReadValue:
                        actionReadValue.ReadValue += ReadAction_ReadValue;
                        break;
                }

                Capabilities.Add(newCapability);
                return newCapability;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return null;
            }
        }

        /// <summary>
        /// Detaches whatever this provider attached for the capability's type, then removes it from
        /// the list. The source is returned even if a step fails.
        /// </summary>
        public override CapabilityBase RemoveCapability(CapabilityBase source)
        {
            try
            {
                switch (source)
                {
                    case ActionWriteValue outputWriteValue:
                        outputWriteValue.WriteValue -= OutputAction_WriteValue;
                        break;
                    case ActionReadValue actionReadValue:
                        actionReadValue.ReadValue -= ReadAction_ReadValue;
                        break;
                    case EventItemChanged itemChanged:
                        // With no client there are no subscriptions or monitored items to undo.
                        if (_client != null)
                        {
                            _client.MonitoredItemChanged -= itemChanged.ItemChanged;
                            if (!string.IsNullOrEmpty(((ItemChangedConfiguration)itemChanged.Configuration).Item))
                            {
                                _client.RemoveMonitoredItem(((ItemChangedConfiguration)itemChanged.Configuration).Item);
                            }
                        }
                        break;
                }

                Capabilities.Remove(source);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }

            return source;
        }

        /// <summary>
        /// Reads ProviderConfiguration from path, or from the provider's settings path when path is
        /// null or empty. Falls back to the read result's default settings, and, if reading throws,
        /// to freshly created defaults. Load errors are logged, not thrown.
        /// </summary>
        protected override SettingsBase LoadConfiguration(string path = null)
        {
            try
            {
                var loadResult = SettingsBase.Read<ProviderConfiguration>(string.IsNullOrEmpty(path) ? Utils.GetSettingsPath(this) : path);

                Logger.Log(LogLevels.Info, $"{InstanceName}({Name}) - Loaded settings with result {loadResult.Result}");
                if (loadResult.Exception != null)
                    Logger.Log(LogLevels.Error, loadResult.Exception);

                return loadResult.CurrentSettings ?? loadResult.DefaultSettings;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e);

                var defaultConfig = SettingsBase.GetDefaults<ProviderConfiguration>(out var exception);
                if (exception != null)
                    Logger.Log(LogLevels.Fatal, exception);

                return defaultConfig;
            }
        }

        /// <summary>
        /// Uses the same fallback to defaults as LoadConfiguration, but reads from an XML element.
        /// Exceptions from Import are not caught here.
        /// </summary>
        protected override SettingsBase ImportConfiguration(XElement settings)
        {
            var importResult = SettingsBase.Import<ProviderConfiguration>(settings);
            Logger.Log(LogLevels.Info, $"{InstanceName}({Name}) - Imported configuration with result {importResult.Result}");
            if (importResult.Exception != null)
                Logger.Log(LogLevels.Error, importResult.Exception);

            return importResult.CurrentSettings ?? importResult.DefaultSettings;
        }

        /// <summary>
        /// The Disposed flag makes repeated calls do nothing. When disposing, the client is stopped
        /// after the base class has been disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (Disposed) return;

            base.Dispose(disposing);
            if (disposing)
            {
                Stop();
            }

            Disposed = true;
        }
    }
}
