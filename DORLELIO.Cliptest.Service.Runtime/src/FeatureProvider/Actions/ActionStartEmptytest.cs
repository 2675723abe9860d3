/*
 * Turns an incoming event's XML payload into an empty-test start request, hands it to the shared
 * processor, and keeps this action's configuration in the provider settings. Execute picks a path
 * from the root element name: a clip status is matched to a board through the externally assigned
 * Masterdata, while a full test record supplies its own board, workplace, order, sequence and
 * custom scans. Both paths build a ProductionInterfaceRequest marked as an empty test. The
 * configuration view and its view model are created on first access to ConfigurationControl, and
 * SaveSettings reads edited values from that view model only if it was created.
 */
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Actions
{
    /// <summary>
    /// The action for starting empty test.
    /// </summary>
    /// <seealso cref="ActionBase" />
    public class ActionStartEmptytest : ActionBase
    {
        /// <summary>
        /// The passed configuration is used by Execute (for the clip status workplace) until
        /// SaveSettings replaces it with the edited one.
        /// </summary>
        public ActionStartEmptytest(Guid instanceId, string instanceName, string providerName, StartEmptyTestConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name) => this.configuration = configuration;

        /// <summary>
        /// The configuration
        /// </summary>
        private StartEmptyTestConfiguration configuration;

        /// <summary>
        /// The configuration view model
        /// </summary>
        private StartEmptyTestConfigurationViewModel configurationViewModel;

        /// <summary>
        /// The masterdata
        /// </summary>
        private MasterData masterdata;

        /// <summary>
        /// The display name. For internal use only.
        /// </summary>
        private const string name = "Start Emptytest";

        /// <summary>
        /// The configuration control
        /// </summary>
        private UserControl configurationControl;

        #region Properties

        /// <summary>
        /// Gets or sets the masterdata.
        /// </summary>
        /// <value>
        /// The masterdata.
        /// </value>
        public MasterData Masterdata { get => masterdata; set => masterdata = value; }

        public override bool AllowDuplication => true;

        public override string Description => Resources.ActionStartEmptytest_Description;

        public override UserControl ConfigurationControl
        {
            get
            {
                // The view and view model are built once and reused on every later access; until
                // then configurationViewModel stays null, which SaveSettings falls back on.
                if (configurationControl == null)
                {
                    configurationViewModel = new StartEmptyTestConfigurationViewModel(configuration);

                    configurationControl = new StartEmptyTestConfigurationView(configurationViewModel);
                }

                return configurationControl;
            }
        }

        /// <summary>
        /// The two flags match the two payload kinds Execute can handle, clip status and test
        /// information.
        /// </summary>
        public override EventActionTypes SupportedDataTypes => EventActionTypes.ClipStatus | EventActionTypes.TestInformation;

        #endregion

        #region Methods
        /// <summary>
        /// Executes the specified event data.
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <returns></returns>
        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            ActionResult result;
            try
            {
                var testXml = args?.Data;

                // A null args or null Data is logged at Debug level and ends with the same
                // ActionResult(Id) as a successful run, so callers cannot tell the two apart by
                // the result.
                if (testXml == null)
                {
                    Logger.Log(LogLevels.Debug, "Cannot compute test start. XElement is null.");
                    return new ActionResult(Id);
                }

                ClipStatus clipStatus = null;
                ProductionInterfaceRequest request;
                string sequenceId = null;
                IEnumerable<Scan> scans = null;

                // The match on the local name is case-sensitive: "clipStatus" and "ClipStatus" are
                // both accepted, but only "Test" with that exact casing; any other root name is
                // logged and returns without starting a test.
                switch (testXml?.Name.LocalName)
                {
                    case "clipStatus":
                    case "ClipStatus":
                        if (Helper.TryDeserialize(testXml, out ClipStatus cs))
                        {
                            clipStatus = cs;
                        }
                        else
                        {
                            Logger.Log(LogLevels.Debug, string.Format("Cannot compute test start. Cannot deserialize XML: {0}", testXml));
                            return new ActionResult(Id);
                        }
                        Board testBoard = null;

                        // Takes the first board that has a clip with the status address. If
                        // Masterdata or its Boards is unset, or no clip matches, testBoard stays
                        // null and the request's Board becomes null.
                        testBoard = Masterdata?.Boards?.FirstOrDefault(b => b.Clips.Any(c => c.Address == clipStatus.Address));

                        // A clip status has no order or sequence, so the configured workplace is
                        // used, the order fields are empty, and sequenceId stays null and
                        // scans stays null.
                        request = new ProductionInterfaceRequest
                        {
                            Board = testBoard?.Title,
                            WorkPlace = configuration.Workplace,
                            OrderNumber = string.Empty,
                            OrderType = string.Empty,
                            ProcessStatus = TestType.EmptyTest
                        };
                        break;
                    case "Test":
                        if (Helper.TryDeserialize(testXml, out Test test))
                        {
                            // Both OrderNumber and OrderType take KSK.Name. A null Board or KSK on
                            // the test throws here and ends in the catch block below, so no test
                            // is started.
                            request = new ProductionInterfaceRequest
                            {
                                Board = test.Board.Title,
                                WorkPlace = test.Workplace,
                                OrderNumber = test.KSK.Name,
                                OrderType = test.KSK.Name,
                                ProcessStatus = TestType.EmptyTest
                            };
                            sequenceId = test.SequenceId;
                            // Each custom scan string becomes a Scan with the same value for both
                            // arguments; a null CustomScans leaves scans null. Select is deferred,
                            // so the Scan objects are created only when the receiver enumerates
                            // them.
                            scans = test.CustomScans?.Select(s => new Scan(s, s));
                        }
                        else
                        {
                            Logger.Log(LogLevels.Debug, string.Format("Cannot compute test start. Cannot deserialize XML: {0}", testXml));
                            return new ActionResult(Id);
                        }
                        break;
                    default:
                        Logger.Log(LogLevels.Debug, string.Format("Cannot compute test start. Cannot deserialize XML: {0}", testXml));
                        return new ActionResult(Id);
                }

                // The test start goes to the single instance returned by
                // StaticProcessor.GetInstance.
                StaticProcessor.GetInstance().HandleActionTestStart(new ProductionInterfaceRequestEventArgs(request, sequenceId, scans));

                result = new ActionResult(Id);
            }
            catch (Exception ex)
            {
                // Any exception from deserializing, building the request or starting the test is
                // logged at Error level and still yields ActionResult(Id).
                Logger.Log(LogLevels.Error, ex);
                result = new ActionResult(Id);
            }

            return result;
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public override void SaveSettings(SettingsBase configuration)
        {
            var config = configuration as ProviderConfiguration;
            StartEmptyTestConfiguration foundConfiguration;

            // A settings object of another type is logged to file only, and nothing is saved.
            if (config == null)
            {
                Logger.Log(LogLevels.Error, Resources.ActionStartEmptytest_Error_WrongConfigType, LogDestination.File);
                return;
            }

            // Only the first entry with this action's Id is removed before the current
            // configuration is added, so a single earlier entry is replaced rather than
            // duplicated.
            foundConfiguration = config.StartEmptyTestConfigurations.FirstOrDefault(b => b.Id == Id);

            if (foundConfiguration != null)
            {
                config.StartEmptyTestConfigurations.Remove(foundConfiguration);
            }

            // If the configuration view was never opened, the current configuration object is
            // saved unchanged. Id and Name are then overwritten so the stored entry always matches
            // this action instance.
            this.configuration = configurationViewModel?.Save() ?? this.configuration;
            this.configuration.Id = Id;
            this.configuration.Name = Name;
            config.StartEmptyTestConfigurations.Add(this.configuration);
        }
        #endregion
    }
}
