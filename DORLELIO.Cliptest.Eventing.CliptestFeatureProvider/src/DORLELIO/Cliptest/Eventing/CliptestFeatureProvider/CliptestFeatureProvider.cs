/*
 * Builds the provider's actions, events and conditions from a loaded provider configuration, then
 * forwards host notifications (REST messages, scans, test changes, filtered clips, master data,
 * application startup) to the capabilities of matching type. The constructor loads settings,
 * builds the view model, fills the capability and condition lists, and stores the settings last.
 * Every handler finds its receivers by filtering the shared Capabilities list by type, so the
 * list's contents decide who is notified. AddCapability uses an existing capability as a template,
 * and GetDefaultConfiguration supplies settings when the template has none. Loading and importing
 * settings fall back to default settings instead of returning nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Actions;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Conditions;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Events;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider
{
    public class CliptestFeatureProvider : FeatureProviderBase
    {
        public const string FeatureProviderName = "Cliptest";

        /// <summary>
        /// Id returns this public static field; the new modifier hides a base member with the same
        /// name.
        /// </summary>
        public new static Guid FeatureProviderGuid = FeatureProviderIdentifiers.Cliptest;

        public const string FeatureProviderDescription = "Interaction with DORLELIO.Cliptest events and actions";

        public sealed override Guid Id => FeatureProviderGuid;
        public sealed override string Name => FeatureProviderName;
        public sealed override string Description => FeatureProviderDescription;

        /// <summary>
        /// The as casts below give null whenever the base property holds another settings type, so
        /// callers must allow for null.
        /// </summary>
        private ProviderConfigurationViewModel _configurationViewModel => this.ConfigurationViewModel as ProviderConfigurationViewModel;

        private ProviderConfiguration _configuration => this.Configuration as ProviderConfiguration;

        public CliptestFeatureProvider(Guid instanceId, string instanceName) : base(instanceId, instanceName)
        {
            // The order matters: InitCapabilities reads the freshly loaded settings before
            // Configuration is assigned. Any exception is logged to the console and the
            // constructor still returns, keeping whatever steps finished before the failure.
            try
            {
                var settingsBase = this.LoadConfiguration();
                // If the loaded settings are not a ProviderConfiguration, the as cast passes null
                // to the view model.
                this.ConfigurationViewModel = new ProviderConfigurationViewModel(settingsBase as ProviderConfiguration);
                this.InitCapabilities(settingsBase);
                this.Configuration = settingsBase;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.Console);
            }
        }

        protected override void InitCapabilities(SettingsBase settings)
        {
            // Null or any other settings type returns early and leaves the existing capability and
            // condition lists untouched.
            if (settings is not ProviderConfiguration config)
            {
                return;
            }

            // Clearing first makes a repeated call replace the lists instead of appending
            // duplicates. The AddRange order below is also the order in which the handlers later
            // visit capabilities.
            this.Capabilities.Clear();
            this.Capabilities.AddRange(
                this.CreateOrDefaultWithConfig<ActionImportMasterData, ImportMasterDataConfiguration>(config
                    .ImportMasterDataConfigurations));
            this.Capabilities.AddRange(
                this
                    .CreateOrDefaultWithConfig<EventScanReceived, ScanReceivedConfiguration>(config
                        .ScanReceivedConfigurations));
            this.Capabilities.AddRange(
                this.CreateOrDefaultWithConfig<ActionStartEmptytest, StartEmptyTestConfiguration>(config
                    .StartEmptyTestConfigurations));
            this.Capabilities.AddRange(
                this.CreateOrDefaultWithConfig<EventClipReceived, ClipReceivedConfiguration>(config
                    .ClipReceivedConfigurations));
            this.Capabilities.AddRange(
                this
                    .CreateOrDefaultWithConfig<ActionShowMessage, ShowMessageConfiguration>(
                        config.ShowMessageConfigurations));
            this.Capabilities.AddRange(
                this.CreateOrDefaultWithConfig<ActionSendHttpMessage, SendHttpMessageConfiguration>(config.SendHttpMessageConfigurations));
            this.Capabilities.AddRange(
                this
                    .CreateOrDefaultWithConfig<ActionHideMessage, HideMessageConfiguration>(
                        config.HideMessageConfigurations));
            this
                .Capabilities.AddRange(
                    this.CreateOrDefaultWithConfig<ActionAddNote, AddNoteConfiguration>(config
                        .AddNoteConfigurations));
            this.Capabilities.AddRange(
                CreateOrDefaultWithConfig<ActionResetCounter, ResetCounterConfiguration>(config.ResetCounterConfigurations));
            this.Capabilities.AddRange(
                CreateOrDefaultWithConfig<ActionStartCliptest, StartClipTestConfiguration>(config.StartClipTestConfigurations));
            this.Capabilities.AddRange(
                CreateOrDefaultWithConfig<ActionStopTest, StopTestConfiguration>(config.StopTestConfigurations));
            this.Capabilities.AddRange(CreateOrDefaultWithConfig<ActionPrint, PrintConfiguration>(config.PrintConfigurations));
            this.Capabilities.AddRange(CreateOrDefaultWithConfig<EventTestChanged, TestChangedConfiguration>(config.TestChangedConfigurations));
            this.Capabilities.AddRange(CreateOrDefaultWithConfig<ActionExecuteScan, ExecuteScanConfiguration>(config.HandleScanConfigurations));
            this.Capabilities.AddRange(CreateOrDefaultWithConfig<ActionClipStatusChanged, ChangeClipStatusConfiguration>(config.ChangeClipStatusConfigurations));
            this.Capabilities.AddRange(CreateOrDefaultWithConfig<EventHttpMessageReceived, HttpMessageConfiguration>(config.HttpMessageConfigurations));
            // These eight capability types all receive the same DefaultConfigurations collection,
            // because they have no settings type of their own.
            this.Capabilities.AddRange(CreateOrDefault<ActionRequestServiceStatus>(config.DefaultConfigurations));
            this.Capabilities.AddRange(CreateOrDefault<ActionLogEventData>(config.DefaultConfigurations));
            this.Capabilities.AddRange(CreateOrDefault<EventCliptestFinished>(config.DefaultConfigurations));
            this.Capabilities.AddRange(CreateOrDefault<EventCliptestStarted>(config.DefaultConfigurations));
            this.Capabilities.AddRange(CreateOrDefault<EventEmptytestFinished>(config.DefaultConfigurations));
            this.Capabilities.AddRange(CreateOrDefault<EventEmptytestStarted>(config.DefaultConfigurations));
            this.Capabilities.AddRange(CreateOrDefault<EventApplicationStarted>(config.DefaultConfigurations));
            this.Capabilities.AddRange(CreateOrDefault<EventServiceStatusUpdated>(config.DefaultConfigurations));
            // Only the first instance of each type is linked, so extra ActionRequestServiceStatus
            // or EventServiceStatusUpdated instances stay unwired. If either type is missing, no
            // subscription is made.
            var requestStatus = this.Capabilities.OfType<ActionRequestServiceStatus>().FirstOrDefault();
            var statusUpdated = this.Capabilities.OfType<EventServiceStatusUpdated>().FirstOrDefault();

            if (requestStatus is not null && statusUpdated is not null)
            {
                // After this subscription, raising ServiceStatusUpdated on the request action
                // calls the status-updated event's handler. Capabilities added later through
                // AddCapability do not get this link.
                requestStatus.ServiceStatusUpdated += statusUpdated.ServiceStatusUpdated;
            }
            //conditions
            this.Conditions.Clear();
            // Conditions are cleared and rebuilt from their own configuration collections, in the
            // same way as the capabilities above.
            this.Conditions.AddRange(
                this.CreateOrDefaultConditionWithConfig<TestRunningForBoardCondition,
                    TestRunningForBoardConfiguration>(config
                    .TestRunningForBoardConfigurations));
            this.Conditions.AddRange(
                this.CreateOrDefaultConditionWithConfig<TestNotSkippedCondition,
                    TestNotSkippedConfiguration>(config
                    .TestNotSkippedConfigurations));
            this.Conditions.AddRange(
                this.CreateOrDefaultConditionWithConfig<EmptytestRunningForWorkplaceCondition,
                    EmptytestRunningForWorkplaceConfiguration>(config
                    .EmptytestRunningForWorkplaceConfigurations));
            this.Conditions.AddRange(
                this.CreateOrDefaultConditionWithConfig<CliptestRunningForWorkplaceCondition,
                    CliptestRunningForWorkplaceConfiguration>(config
                    .CliptestRunningForWorkplaceConfigurations));
        }

        /// <summary>
        /// The switch tests the runtime type of the template, and the first matching arm wins. For
        /// example, an ActionPrint gets default PrintConfiguration settings. Any type not listed,
        /// such as ActionLogEventData or EventCliptestStarted, falls to DefaultConfiguration. The
        /// exception from GetDefaults is discarded here.
        /// </summary>
        private SettingsBase GetDefaultConfiguration(CapabilityBase source)
        {
            return source switch
            {
                ActionImportMasterData => SettingsBase.GetDefaults<ImportMasterDataConfiguration>(out _),
                EventScanReceived => SettingsBase.GetDefaults<ScanReceivedConfiguration>(out _),
                ActionStartEmptytest => SettingsBase.GetDefaults<StartEmptyTestConfiguration>(out _),
                EventClipReceived => SettingsBase.GetDefaults<ClipReceivedConfiguration>(out _),
                EventHttpMessageReceived => SettingsBase.GetDefaults<HttpMessageConfiguration>(out _),
                ActionShowMessage => SettingsBase.GetDefaults<ShowMessageConfiguration>(out _),
                ActionSendHttpMessage => SettingsBase.GetDefaults<SendHttpMessageConfiguration>(out _),
                ActionHideMessage => SettingsBase.GetDefaults<HideMessageConfiguration>(out _),
                ActionAddNote => SettingsBase.GetDefaults<AddNoteConfiguration>(out _),
                ActionResetCounter => SettingsBase.GetDefaults<ResetCounterConfiguration>(out _),
                ActionStartCliptest => SettingsBase.GetDefaults<StartClipTestConfiguration>(out _),
                ActionStopTest => SettingsBase.GetDefaults<StopTestConfiguration>(out _),
                ActionPrint => SettingsBase.GetDefaults<PrintConfiguration>(out _),
                EventTestChanged => SettingsBase.GetDefaults<TestChangedConfiguration>(out _),
                ActionExecuteScan => SettingsBase.GetDefaults<ExecuteScanConfiguration>(out _),
                ActionClipStatusChanged => SettingsBase.GetDefaults<ChangeClipStatusConfiguration>(out _),
                _ => SettingsBase.GetDefaults<DefaultConfiguration>(out _)
            };
        }

        /// <summary>
        /// The source is only a template. A new instance of its runtime type is built with this
        /// provider's instance id, instance name and provider name, the template's settings (or
        /// type defaults), a fresh Guid and the template's name.
        /// </summary>
        public override CapabilityBase AddCapability(CapabilityBase source)
        {
            try
            {
                var config = source.Configuration ?? GetDefaultConfiguration(source);
                // Activator needs a public constructor taking exactly these six arguments.
                // Otherwise it throws, and the exception is logged and null is returned.
                var capability = (CapabilityBase)Activator.CreateInstance(source.GetType(), this.InstanceId, this.InstanceName, this.Name, config, Guid.NewGuid(), source.Name);
                this.Capabilities.Add(capability);
                return capability;
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception, LogDestination.Console);
                return null;
            }
        }

        /// <summary>
        /// The argument is returned whether or not it was in the list. Removal is not logged and
        /// does not undo the status-update wiring made in InitCapabilities.
        /// </summary>
        public override CapabilityBase RemoveCapability(CapabilityBase source)
        {
            if (this.Capabilities.Contains(source))
            {
                this.Capabilities.Remove(source);
            }

            return source;
        }

        /// <summary>
        /// The raw payload is passed to every EventHttpMessageReceived. Because the try surrounds
        /// the whole loop, an exception from one receiver stops the delivery to the receivers after
        /// it.
        /// </summary>
        public override void HandleRestMessageReceived(object sender, DataExchangeEventArgs e)
        {
            try
            {
                foreach (var eventHttpMessageReceived in this.Capabilities.OfType<EventHttpMessageReceived>())
                {
                    eventHttpMessageReceived.MessageReceived(e.DataContainer.Data);
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception, LogDestination.Console);
            }
        }

        public override void HandleScanReceived(object sender, ClientMessageEventArgs e)
        {
            try
            {
                foreach (var eventScanReceived in Capabilities.OfType<EventScanReceived>())
                {
                    // The payload is deserialized inside the loop, once per receiver. With no
                    // EventScanReceived capabilities nothing is deserialized, and a
                    // deserialization failure is logged like any other exception.
                    eventScanReceived.ScanReceived(e.ClientId, e.Workplace, Helper.Deserialize<ScannerMessage>(e.DataContainer.Data));
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception, LogDestination.Console);
            }
        }

        public override void HandleTestChanged(object sender, TestChangedEventArgs e)
        {
            try
            {
                //fire test started event if testtype is CliptestRunning and teststatus is running
                switch (e.Test.Type)
                {
                    // Clip tests: the started events fire when the status is Created. Other
                    // statuses and test types fire no type-specific event here.
                    case TestType.ClipTest:
                        {
                            if (e.Test.Status == TestStatus.Created)
                            {
                                foreach (var cliptestStartedEvent in Capabilities.OfType<EventCliptestStarted>())
                                {
                                    cliptestStartedEvent.TestChanged(e.Test);
                                }
                            }
                            else if (e.Test.Status == TestStatus.Finished && e.Test.LiveMode == false)
                            {
                                // The finished events fire only for non-live tests. A finished
                                // live-mode test skips them but still reaches the generic
                                // EventTestChanged loop below.
                                foreach (var cliptestFinished in Capabilities.OfType<EventCliptestFinished>())
                                {
                                    cliptestFinished.TestChanged(e.Test);
                                }
                            }
                        }
                        break;
                    // Empty tests follow the same Created and Finished rules, but notify the
                    // empty-test started and finished events.
                    case TestType.EmptyTest:
                        {
                            if (e.Test.Status == TestStatus.Created)
                            {
                                foreach (var cliptestStartedEvent in Capabilities.OfType<EventEmptytestStarted>())
                                {
                                    cliptestStartedEvent.TestChanged(e.Test);
                                }
                            }
                            else if (e.Test.Status == TestStatus.Finished && e.Test.LiveMode == false)
                            {
                                foreach (var cliptestFinished in Capabilities.OfType<EventEmptytestFinished>())
                                {
                                    cliptestFinished.TestChanged(e.Test);
                                }
                            }
                        }
                        break;
                }

                // Every test change, of any type or status, is then passed as the whole event args
                // to each EventTestChanged. An exception in a type-specific event above skips this
                // loop, because both share one try.
                foreach (var eventTestArrived in Capabilities.OfType<EventTestChanged>())
                {
                    eventTestArrived.TestChanged(e);
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception, LogDestination.Console);
            }
        }

        /// <summary>
        /// The whole clip collection from the event args goes unchanged to each EventClipReceived.
        /// </summary>
        public override void HandleFilteredClipReceived(object sender, ClipReceivedEventArgs e)
        {
            try
            {
                foreach (var eventScanReceived in Capabilities.OfType<EventClipReceived>())
                {
                    eventScanReceived.ClipReceived(e.Clips);
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception, LogDestination.Console);
            }
        }

        /// <summary>
        /// The same master data object is assigned to three capability types. There is no try here,
        /// so exceptions reach the caller. Capabilities added after this call do not receive the
        /// master data until the next call.
        /// </summary>
        public override void UpdateMasterData(MasterData masterdata)
        {
            foreach (var clipReceived in Capabilities.OfType<EventClipReceived>())
            {
                clipReceived.Masterdata = masterdata;
            }

            foreach (var startCliptest in Capabilities.OfType<ActionStartCliptest>())
            {
                startCliptest.Masterdata = masterdata;
            }
            foreach (var startEmptytest in Capabilities.OfType<ActionStartEmptytest>())
            {
                startEmptytest.Masterdata = masterdata;
            }
        }

        /// <summary>make sure, that always a configuration is loaded</summary>
        protected override SettingsBase LoadConfiguration(string path = null)
        {
            try
            {
                // A null or empty path falls back to the provider's own settings path.
                var settings =
                    SettingsBase.Read<ProviderConfiguration>(string.IsNullOrEmpty(path) ? this.GetSettingsPath() : path);
                Logger.Log(LogLevels.Trace,
                    $"{this.InstanceName}({Name}) - Loaded settings with result {settings.Result}", LogDestination.Console);
                if (settings.Exception != null)
                {
                    Logger.Log(LogLevels.Error, settings.Exception, LogDestination.Console);
                }

                // Read errors reported through settings.Exception are only logged. The current
                // settings are preferred, and the defaults are used when no current settings were
                // produced.
                return settings.CurrentSettings ?? settings.DefaultSettings;
            }
            catch (Exception ex)
            {
                // If Read itself throws, the problem is logged as a warning and default
                // ProviderConfiguration settings are returned instead. Any error from creating
                // those defaults is also only logged.
                Logger.Log(LogLevels.Warn, ex, LogDestination.Console);
                var defaultSettings = SettingsBase.GetDefaults<ProviderConfiguration>(out var defaultEx);
                if (defaultEx != null)
                {
                    Logger.Log(LogLevels.Warn, defaultEx, LogDestination.Console);
                }

                return defaultSettings;
            }
        }

        /// <summary>
        /// Importing from XML prefers the current settings and falls back to the defaults, just as
        /// loading does. Unlike LoadConfiguration, it has no try, so an exception from Import
        /// reaches the caller.
        /// </summary>
        protected override SettingsBase ImportConfiguration(XElement settings)
        {
            var options = SettingsBase.Import<ProviderConfiguration>(settings);
            Logger.Log(LogLevels.Trace,
                $"{this.InstanceName}({Name}) - Imported configuration with result {options.Result}",
                LogDestination.Console);
            if (options.Exception != null)
            {
                Logger.Log(LogLevels.Error, options.Exception, LogDestination.Console);
            }

            return options.CurrentSettings ?? options.DefaultSettings;
        }

        /// <summary>
        /// Calls ApplicationStarted on each EventApplicationStarted, in list order. There is no
        /// exception handling, so the first exception stops the remaining calls and reaches the
        /// caller.
        /// </summary>
        public override void HandleApplicationStatupFinished()
        {
            foreach (var startedEvent in Capabilities.OfType<EventApplicationStarted>())
            {
                startedEvent.ApplicationStarted();
            }
        }
    }
}
