/*
 * Stops the active test for a workplace when an event fires, and keeps this action's settings in
 * the provider configuration. Execute takes the workplace from the configured value if one is set,
 * and otherwise reads it from the event's XML payload. It returns an ActionResult built from Id
 * alone on every path, including failures, which are only logged. The configuration view and its
 * view model are created lazily. SaveSettings writes either the view model's edited values or the
 * current configuration back into the provider's StopTestConfigurations list, keyed by this
 * action's Id.
 */
using DORLELIO.Cliptest.Service.Runtime;
using System;
using System.Linq;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Actions
{
    public class ActionStopTest : ActionBase
    {
        /// <summary>
        /// The base class receives the instance and action identity; the configuration is kept for
        /// Execute and SaveSettings.
        /// </summary>
        public ActionStopTest(Guid instanceId, string instanceName, string providerName, StopTestConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name) => _configuration = configuration;

        private StopTestConfiguration _configuration;

        /// <summary>
        /// Stays null until ConfigurationControl is first read, and SaveSettings uses that to
        /// decide where the settings come from.
        /// </summary>
        private StopTestConfigurationViewModel _viewModel;
        private const string CLIPTEST_PROVIDER_ACTION_STOP_TEST_NAME = "Stop Test";
        public override string Description => "This action is used to stop the current active test.";

        public override bool AllowDuplication
        {
            get
            {
                return true;
            }
        }

        private System.Windows.Controls.UserControl _configurationControl;
        public override System.Windows.Controls.UserControl ConfigurationControl
        {
            get
            {
                // The view model and view are built once, on first access, around the
                // configuration current at that moment; later reads return the same control.
                if (_configurationControl == null)
                {
                    _viewModel = new StopTestConfigurationViewModel(_configuration);

                    _configurationControl = new StopTestConfigurationView(_viewModel);
                }

                return _configurationControl;
            }
        }

        public override EventActionTypes SupportedDataTypes => EventActionTypes.All;

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            ActionResult actionResult;

            try
            {
                // A configured workplace takes priority, so the event data is ignored; for
                // example, with Workplace "A", the test for "A" is stopped whatever the payload
                // holds.
                if (!string.IsNullOrEmpty(_configuration.Workplace))
                {
                    StaticProcessor.GetInstance().HandleActionTestStop(_configuration.Workplace);

                    actionResult = new ActionResult(Id);
                }
                else if (args != null)
                {

                    if (args.Data != null)
                    {
                        // Dispatch uses only the local name of the root element, so the XML
                        // namespace of the payload does not affect which branch runs.
                        var rootName = args.Data.Name.LocalName;

                        switch (rootName)
                        {
                            case "ScannerMessage":
                                // For a scanner message, its Data value is passed as the stop
                                // target; if deserialization fails, nothing is stopped and the
                                // payload is logged at Info level.
                                if (Helper.TryDeserialize(args.Data, out ScannerMessage message))
                                {
                                    StaticProcessor.GetInstance().HandleActionTestStop(message.Data);

                                    actionResult = new ActionResult(Id);
                                }
                                else
                                {
                                    Logger.Log(LogLevels.Info, string.Format("Error in Deserializing the Message: {0}", args.Data));

                                    actionResult = new ActionResult(Id);
                                }

                                break;
                            case "ServerMessage":
                                // For a server message, its Message text is passed as the stop
                                // target; a failed deserialization is only logged.
                                if (Helper.TryDeserialize(args.Data, out ServerMessage message2))
                                {
                                    StaticProcessor.GetInstance().HandleActionTestStop(message2.Message);
                                }
                                else
                                {
                                    Logger.Log(LogLevels.Info, string.Format("Incoming Message: {0}", args.Data));
                                }

                                actionResult = new ActionResult(Id);

                                break;
                            // Any other root element is logged and no test is stopped.
                            default:
                                Logger.Log(LogLevels.Info, string.Format("Incoming Message: {0}", args.Data));

                                actionResult = new ActionResult(Id);

                                break;
                        }
                    }
                    else
                    {
                        Logger.Log(LogLevels.Info, "No Incoming Message");

                        actionResult = new ActionResult(Id);
                    }

                }
                else
                {
                    Logger.Log(LogLevels.Info, "No Incoming Message");

                    actionResult = new ActionResult(Id);
                }

            }
            catch (Exception ex)
            {
                // Exceptions, including any thrown by HandleActionTestStop, are logged at Error
                // level, and the same kind of result as on success is returned.
                Logger.Log(LogLevels.Error, ex);

                actionResult = new ActionResult(Id);
            }

            return actionResult;
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            var baseConfiguration = configuration as ProviderConfiguration;
            StopTestConfiguration newConfiguration;

            // For any argument that is not a ProviderConfiguration, the failure is logged and both
            // the list and _configuration stay unchanged.
            if (baseConfiguration == null)
            {
                Logger.Log(LogLevels.Error, $"Could not save ActionStopTest configuration cause because the SettingsBase parameter " +
                                            $"was expected to be a { nameof(StopTestConfiguration) } type.");

                return;
            }

            // Only the first entry with this Id is removed before the new one is added, so
            // repeated saves replace this action's entry instead of appending another copy.
            var configurationToRemove = baseConfiguration.StopTestConfigurations.FirstOrDefault(c => c.Id == Id);
            if (configurationToRemove != null)
            {
                baseConfiguration.StopTestConfigurations.Remove(configurationToRemove);
            }

            // If the configuration control was never opened, there is no view model and the
            // existing configuration is saved again; Id and Name are always taken from the action.
            newConfiguration = _viewModel?.Save() ?? _configuration;
            newConfiguration.Id = Id;
            newConfiguration.Name = Name;
            baseConfiguration.StopTestConfigurations.Add(newConfiguration);

            // Later Execute calls use the saved object, including any workplace edited in the
            // view.
            _configuration = newConfiguration;
        }
    }
}
