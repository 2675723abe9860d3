/*
 * Forwards scanned text, together with the configured workplace, to the processor singleton.
 * Execute picks the payload type by the XML element name of the event data, deserializes it and
 * hands the resulting string over; failures are only logged. The editor is built lazily on the
 * first read of ConfigurationControl, and that read also creates the view model that SaveSettings
 * later reads. SaveSettings replaces this action's entry in the provider configuration list by Id
 * and keeps the saved object as its current configuration.
 */
using System;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.Actions.HandleScanConfiguration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Events;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Actions
{
    public class ActionHandleScan : ActionBase
    {
        private HandleScanConfiguration _configuration;
        /// <summary>
        /// Stays null until ConfigurationControl is first read; SaveSettings relies on that null to
        /// fall back to the held configuration.
        /// </summary>
        private HandleScanConfigurationViewModel _configurationViewModel;
        private const string DefaultName = "Handle Scan";
        private object _configurationControl;

        public override string CapDefaultName => DefaultName;

        public override SettingsBase Configuration => _configuration;

        public override bool AllowDuplication => true;

        public override string Description => "Performs a scan input";

        public override object ConfigurationControl
        {
            get
            {
                // Caching keeps one view and one view model per action, so edits made in the
                // editor stay in the view model that SaveSettings reads.
                if (_configurationControl != null)
                    return _configurationControl;

                _configurationViewModel = new HandleScanConfigurationViewModel(_configuration);
                _configurationControl = new HandleScanConfigurationView(_configurationViewModel);
                return _configurationControl;
            }
        }

        public override EventActionTypes SupportedDataTypes => EventActionTypes.CUSTOM;

        /// <summary>
        /// Used for a new action: empty Guid as id and a blank configuration with no workplace.
        /// </summary>
        public ActionHandleScan(Guid instanceId, string instanceName, string providerName) : base(
            instanceId, instanceName, providerName, Guid.Empty, DefaultName)
        {
            _configuration = new HandleScanConfiguration();
        }

        /// <summary>
        /// Used when restoring a saved action; the given configuration object is kept as the
        /// current one.
        /// </summary>
        public ActionHandleScan(Guid instanceId, string instanceName, string providerName,
            HandleScanConfiguration configuration, Guid id, string name) : base(instanceId,
            instanceName, providerName, id, name)
        {
            _configuration = configuration;
        }

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            // A source of type EventScanReceived is refused with a warning and nothing is
            // processed.
            if (args?.Source is EventScanReceived eventScanReceived)
            {
                Logger.Log(LogLevels.Warn,
                    $"{ProviderName}: Event {eventScanReceived.Name}({eventScanReceived.InstanceName}) not allowed for action {Name}({InstanceName})");
                return new ActionResult(Id);
            }

            // The result is built the same way on every path, including the exception path, so a
            // failure shows only in the log.
            try
            {
                // The root element name chooses the payload type: a ServerMessage element passes
                // its Message text on, a ScannerInput element passes its Data text, and any other
                // name is logged and ignored.
                switch (args.Data.Name.LocalName)
                {
                    case "ServerMessage":
                        if (Helper.TryDeserialize(args.Data, out ServerMessage serverMessage))
                            StaticProcessor.GetInstance()
                                .HandleActionHandleScan(serverMessage.Message, _configuration.Workplace);
                        else
                            Logger.Log(LogLevels.Warn,
                                $"Unable to handle scan - Action input is invalid. Input is {args.Data}");
                        break;
                    case "ScannerInput":
                        if (Helper.TryDeserialize(args.Data, out ScannerMessage scannerMessage))
                            StaticProcessor.GetInstance()
                                .HandleActionHandleScan(scannerMessage.Data, _configuration.Workplace);
                        else
                            Logger.Log(LogLevels.Warn,
                                $"Unable to handle scan - Action input is invalid. Input is {args.Data}");
                        break;
                    default:
                        Logger.Log(LogLevels.Warn,
                            $"Unable to handle scan - Action input is invalid. Input is {args.Data}");
                        break;
                }
                return new ActionResult(Id);
            }
            catch (Exception exception)
            {
                // The exception is logged as fatal and not rethrown.
                Logger.Log(LogLevels.Fatal, exception);
                return new ActionResult(Id);
            }
        }

        /// <summary>
        /// Only a ProviderConfiguration is accepted; any other type is logged and nothing changes.
        /// </summary>
        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is ProviderConfiguration providerConfiguration)
            {
                // Only the first entry whose Id matches this action is removed, and the new one is
                // appended, so a saved entry moves to the end of the list.
                var config =
                    providerConfiguration.HandleScanConfigurations.FirstOrDefault(c =>
                        c.Id == Id);
                if (config != null) providerConfiguration.HandleScanConfigurations.Remove(config);

                // Save returns a fresh object holding only Workplace, which is why Id and Name are
                // stamped on below; if the editor was never opened, the current configuration is
                // reused.
                var newConfiguration =
                    _configurationViewModel?.Save() ?? _configuration;
                newConfiguration.Id = Id;
                newConfiguration.Name = Name;
                providerConfiguration.HandleScanConfigurations.Add(newConfiguration);

                // Later saves and Execute use the object just stored in the list.
                _configuration = newConfiguration;
            }
            else
                Logger.Log(LogLevels.Fatal,
                    "Could not save configuration of ActionHandleScan (invalid configuration type).", LogDestination.None);
        }
    }
}
