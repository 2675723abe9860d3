/*
 * Turns event data from the feature manager into a cliptest start request. Execute reads the XML
 * element, deserializes it as ClipStatus or Test, builds a ProductionInterfaceRequest and passes
 * it to the shared StaticProcessor instance. The configuration field supplies the request values
 * and feeds the configuration view. ConfigurationControl creates the view model on first access.
 * SaveSettings saves from that view model when it exists, otherwise from the current
 * configuration, and stores the result in the provider configuration list under this action's Id.
 */
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Actions
{
    public class ActionStartCliptest : ActionBase
    {
        public ActionStartCliptest(Guid instanceId, string instanceName, string providerName, StartClipTestConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name) => this.configuration = configuration;

        private StartClipTestConfiguration configuration;

        private StartClipTestConfigurationViewModel viewModel;

        private const string name = "Start Cliptest";

        private UserControl configurationControl;

        /// <summary />
        public override bool AllowDuplication => true;

        /// <summary />
        public override string Description => "Start a cliptest on the current board in Fermion.";

        /// <summary />
        public MasterData Masterdata { get; set; }

        /// <summary />
        public override UserControl ConfigurationControl
        {
            get
            {
                // The view and view model are built once per action instance, so later edits reach
                // the same viewModel that SaveSettings reads.
                if (configurationControl != null)
                {
                    return configurationControl;
                }

                // Until this getter runs, viewModel stays null and SaveSettings falls back to the
                // stored configuration.
                viewModel = new StartClipTestConfigurationViewModel(configuration);

                configurationControl = new StartClipTestConfigurationView(viewModel);

                return configurationControl;
            }
        }

        /// <summary />
        public override EventActionTypes SupportedDataTypes => EventActionTypes.ClipStatus | EventActionTypes.TestInformation;

        /// <summary />
        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            try
            {
                var data = args?.Data;
                // A null args and a null Data both end here. The returned ActionResult(Id) is
                // built the same way as on success, so failures show only in the log.
                if (data == null)
                {
                    Logger.Log(DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels.Error, $"No data received from feature manager. Action was NOT successfully executed.");
                    return new ActionResult(Id);
                }

                // The element's local name selects the path, ignoring its namespace. Any name
                // other than ClipStatus or Test is logged as an error.
                if (data.Name.LocalName == "ClipStatus")
                {
                    if (!Helper.TryDeserialize(data, out ClipStatus clipStatus))
                    {
                        Logger.Log(LogLevels.Error, $"Not able to deserialize incoming data from provider: {data}. Action was NOT successfully executed.");
                        return new ActionResult(Id);
                    }

                    // Board is the title of the first board in Masterdata with a clip whose
                    // Address matches the status address. It is null if Masterdata, its boards or
                    // a match is missing. Workplace and Variant are used as configured, without
                    // bookmark replacement.
                    var request = new ProductionInterfaceRequest
                    {
                        Board = Masterdata?.Boards?.FirstOrDefault(b => b.Clips.Any(c => c.Address == clipStatus.Address))?.Title,
                        WorkPlace = configuration.Workplace,
                        OrderNumber = configuration.Variant,
                        OrderType = configuration.Variant,
                        ProcessStatus = TestType.ClipTest
                    };
                    // Clip status data carries no sequence, so no sequence is passed.
                    StaticProcessor.GetInstance().HandleActionTestStart(new ProductionInterfaceRequestEventArgs(request, null, null));
                }
                else if (data.Name.LocalName == "Test")
                {
                    if (!Helper.TryDeserialize(data, out Test test))
                    {
                        Logger.Log(LogLevels.Error, $"Not able to deserialize incoming data from provider: {data}. Action was NOT successfully executed.");
                        return new ActionResult(Id);
                    }

                    // Empty configured values fall back to the test. With Workplace "", the test's
                    // own Workplace is used. With Variant "", both order number and order type
                    // become the KSK name, or null when KSK is null. Non-empty values go through
                    // ReplacePrintingBookmarks with this test.
                    var cliptestInformation = new ProductionInterfaceRequest
                    {
                        Board = test.Board.Title,
                        WorkPlace = string.IsNullOrEmpty(configuration.Workplace)
                            ? test.Workplace
                            : Helper.ReplacePrintingBookmarks(configuration.Workplace, test: test),
                        OrderNumber = string.IsNullOrEmpty(configuration.Variant)
                            ? test.KSK?.Name
                            : Helper.ReplacePrintingBookmarks(configuration.Variant, test: test),
                        OrderType = string.IsNullOrEmpty(configuration.Variant)
                            ? test.KSK?.Name
                            : Helper.ReplacePrintingBookmarks(configuration.Variant, test: test),
                        ProcessStatus = TestType.ClipTest
                    };
                    // Each custom scan is passed as both arguments of Scan. A null CustomScans
                    // passes null.
                    StaticProcessor.GetInstance().HandleActionTestStart(new ProductionInterfaceRequestEventArgs(cliptestInformation, test.SequenceId, test.CustomScans?.Select(cs => new Scan(cs, cs))));
                }
                else
                {
                    Logger.Log(DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels.Error, $"Not able to deserialize incoming data from provider: {data}. Action was NOT successfully executed.");
                    return new ActionResult(Id);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by the processor call, is logged as Fatal
                // and not rethrown.
                Logger.Log(DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels.Fatal, ex);
                return new ActionResult(Id);
            }

            return new ActionResult(Id);
        }

        /// <summary />
        public override void SaveSettings(SettingsBase configuration)
        {
            // The parameter hides the field, so the action's own configuration is reached as
            // this.configuration below.
            var settings = configuration as ProviderConfiguration;
            if (settings == null)
            {
                Logger.Log(DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels.Fatal, "No start clip configuration found.", LogDestination.None);
                return;
            }

            // Entries are matched by Id, so the saved entry replaces the old one instead of
            // duplicating it. Removing and re-adding moves it to the end of the list.
            var config = settings.StartClipTestConfigurations.FirstOrDefault(b => b.Id == Id);
            // Without a view model, this is the same object as the field, and Id and Name are then
            // written onto it directly.
            var newConfig = viewModel?.Save() ?? this.configuration;
            newConfig.Id = Id;
            if (config != null)
            {
                settings.StartClipTestConfigurations.Remove(config);
            }

            newConfig.Name = this.Name;
            settings.StartClipTestConfigurations.Add(newConfig);
            this.configuration = newConfig;
        }
    }
}
