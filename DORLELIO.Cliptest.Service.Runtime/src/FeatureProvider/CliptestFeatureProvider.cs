/*
 * Builds the Cliptest provider's actions, events and conditions from a ProviderConfiguration and
 * forwards notifications from the data exchange, test and receiver processors to the matching
 * capability instances. The configuration comes from a settings file (LoadConfiguration) or from
 * XML (ImportConfiguration), and InitCapabilities rebuilds the inherited Capabilities and
 * Conditions lists from it. Each handler filters the shared Capabilities list by type with OfType
 * and passes the incoming data on. AddCapability and RemoveCapability change that same list at
 * runtime. Handlers and UpdateMasterData reach only the instances in the list at the moment they
 * run, so capabilities added later receive neither earlier notifications nor earlier master data.
 */
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.DataTypes.Receiver.EventArgs;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Actions;
using DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Conditions;
using DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Events;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider
{
    public class CliptestFeatureProvider : FeatureProviderBase
    {
        #region public properties

        /// <summary>
        /// Static field returned by the Id override, so every instance of this provider reports the
        /// same identifier.
        /// </summary>
        public static Guid FeatureProviderGuid = FeatureProviderIdentifiers.Cliptest;

        public const string FeatureProviderName = "Cliptest";
        public const string FeatureProviderDescription = "Interaction with DORLELIO.Cliptest events and actions";

        public sealed override Guid Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FeatureProviderGuid; }
        }

        public sealed override string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FeatureProviderName; }
        }

        public sealed override string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FeatureProviderDescription; }
        }

        #endregion

        #region private properties

        /// <summary>
        /// The "as" cast yields null when the base ConfigurationViewModel holds some other type, so
        /// callers must allow for null.
        /// </summary>
        private ProviderConfigurationViewModel _configurationViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ConfigurationViewModel as ProviderConfigurationViewModel; }
        }

        /// <summary>
        /// Also null when the base Configuration is not a ProviderConfiguration.
        /// </summary>
        private ProviderConfiguration _configuration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Configuration as ProviderConfiguration; }
        }

        #endregion

        #region Ctor

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitCapabilities(SettingsBase settings)
        {
            // Settings of any other type leave the existing Capabilities and Conditions untouched,
            // because the method returns before clearing them.
            var configuration = settings as ProviderConfiguration;

            if (configuration == null)
            {
                return;
            }

            // Clearing first lets repeated initialisation rebuild the list instead of appending
            // duplicates of every capability.
            Capabilities.Clear();

            // Each of these capability types is built from its own list in the configuration, and
            // AddRange appends whatever the base helper returns for that list.
            Capabilities.AddRange(CreateOrDefaultWithConfig<ActionImportMasterData>(configuration.ImportMasterDataConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<EventScanReceived>(configuration.ScanReceivedConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<ActionStartEmptytest>(configuration.StartEmptyTestConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<EventClipReceived>(configuration.ClipReceivedConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<ActionShowMessage>(configuration.ShowMessageConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<ActionHideMessage>(configuration.HideMessageConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<ActionResetCounter>(configuration.ResetCounterConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<ActionStartCliptest>(configuration.StartClipTestConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<ActionStopTest>(configuration.StopTestConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<ActionPrint>(configuration.PrintConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<EventTestChanged>(configuration.TestChangedConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<ActionHandleScan>(configuration.HandleScanConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<ActionClipStatusChanged>(configuration.ChangeClipStatusConfigurations));

            // These capability types have no dedicated configuration list and are all built from
            // the shared DefaultConfigurations.
            Capabilities.AddRange(CreateOrDefault<ActionRequestServiceStatus>(configuration.DefaultConfigurations));
            Capabilities.AddRange(CreateOrDefault<ActionLogEventData>(configuration.DefaultConfigurations));
            Capabilities.AddRange(CreateOrDefault<EventCliptestFinished>(configuration.DefaultConfigurations));
            Capabilities.AddRange(CreateOrDefault<EventCliptestStarted>(configuration.DefaultConfigurations));
            Capabilities.AddRange(CreateOrDefault<EventEmptytestFinished>(configuration.DefaultConfigurations));
            Capabilities.AddRange(CreateOrDefault<EventEmptytestStarted>(configuration.DefaultConfigurations));
            Capabilities.AddRange(CreateOrDefault<EventHttpMessageReceived>(configuration.DefaultConfigurations));
            Capabilities.AddRange(CreateOrDefault<EventApplicationStarted>(configuration.DefaultConfigurations));
            Capabilities.AddRange(CreateOrDefault<EventServiceStatusUpdated>(configuration.DefaultConfigurations));

            // This wiring must run after all capabilities above exist. It takes only the first
            // ActionRequestServiceStatus and the first EventServiceStatusUpdated, which the
            // variable eventCliptestFinished holds. Instances later in the list, or ones added
            // through AddCapability, are not connected.
            var actionRequestServiceStatus = Capabilities.OfType<ActionRequestServiceStatus>().FirstOrDefault();
            var eventCliptestFinished = Capabilities.OfType<EventServiceStatusUpdated>().FirstOrDefault();
            if (actionRequestServiceStatus != null && eventCliptestFinished != null)
            {
                // After this subscription, status results raised by the action's
                // ServiceStatusUpdated event go straight to the event capability's handler.
                actionRequestServiceStatus.ServiceStatusUpdated += eventCliptestFinished.ServiceStatusUpdated;
            }

            // Conditions are rebuilt the same way as the capabilities: clear the list, then add
            // one set per configuration list.
            Conditions.Clear();
            Conditions.AddRange(CreateOrDefaultConditionWithConfig<TestRunningForBoardCondition>(configuration.TestRunningForBoardConfigurations));
            Conditions.AddRange(CreateOrDefaultConditionWithConfig<TestNotSkippedCondition>(configuration.TestNotSkippedConfigurations));
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CapabilityBase AddCapability(CapabilityBase source)
        {
            try
            {
                // A new instance of the source's runtime type is created through a constructor
                // taking instance id, instance name and provider name. The source object is never
                // added itself. If no such constructor exists or it throws, the exception is
                // logged and null is returned, so callers must check the result.
                var capability = (CapabilityBase)Activator.CreateInstance(source.GetType(), InstanceId, InstanceName, Name);

                Capabilities.Add(capability);

                return capability;            
            }
            catch (Exception e)
            {                
                Logger.Log(LogLevels.Error, e);
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CapabilityBase RemoveCapability(CapabilityBase source)
        {
            // Remove uses the list's equality check, so only an entry equal to source is removed.
            // Source is returned whether or not it was in the list.
            if( Capabilities.Contains(source) )
            {
                Capabilities.Remove(source);
            }

            return source;
        }

        #region events

        /// <summary>
        /// raised when a rest message is received
        /// </summary>
        /// <param name="sender">the data exchange processor</param>
        /// <param name="e">the eventargs holding the data container</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Processor_RestMessageReceived(object sender, DataExchangeEventArgs e)
        {
            // Every EventHttpMessageReceived capability gets the raw DataContainer payload. An
            // exception from one capability ends the loop for the rest, but it is logged here
            // instead of reaching the processor that raised the event.
            try
            {
                foreach (var capability in Capabilities.OfType<EventHttpMessageReceived>())
                {
                    capability.MessageReceived(e.DataContainer.Data);
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception);
            }
        }

        /// <summary>
        /// raised when a scan message is received
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the args container holding the message</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Processor_ScanReceived(object sender, ClientMessageEventArgs e)
        {
            try
            {
                foreach (var capability in Capabilities.OfType<EventScanReceived>())
                {
                    // The payload is deserialized into a ScannerMessage once for each capability
                    // in the loop, together with the client id and workplace. A payload that fails
                    // to deserialize stops the loop and is only logged.
                    capability.ScanReceived(e.ClientId, e.Workplace, e.DataContainer.Data.Deserialize<ScannerMessage>());
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception);
            }
        }

        /// <summary>
        /// raised when the active cliptest changed
        /// </summary>
        /// <param name="sender">the test processor</param>
        /// <param name="e">the eventargs holding the active test</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TestProcessor_TestChanged(object sender, TestChangedEventArgs e)
        {
            try
            {
                // The specific started and finished events fire only for the ClipTest and
                // EmptyTest types. Any other type skips straight to the general EventTestChanged
                // loop below.
                switch (e.Test.Type)
                {
                    case TestType.ClipTest:
                        // Created triggers the started events. Finished triggers the finished
                        // events only when LiveMode is false, so a finished live test reaches only
                        // the general handlers. Every other status reaches only the general
                        // handlers too.
                        if (e.Test.Status == TestStatus.Created)
                        {
                            foreach (var testEvent in Capabilities.OfType<EventCliptestStarted>())
                            {
                                testEvent.TestChanged(e.Test);
                            }
                        }
                        else if (e.Test.Status == TestStatus.Finished && e.Test.LiveMode == false)
                        {
                            foreach (var testEvent in Capabilities.OfType<EventCliptestFinished>())
                            {
                                testEvent.TestChanged(e.Test);
                            }
                        }
                        break;

                    // Uses the same status rules as the clip test branch, but routes to the empty
                    // test capabilities.
                    case TestType.EmptyTest:
                        if (e.Test.Status == TestStatus.Created)
                        {
                            foreach (var testEvent in Capabilities.OfType<EventEmptytestStarted>())
                            {
                                testEvent.TestChanged(e.Test);
                            }
                        }
                        else if (e.Test.Status == TestStatus.Finished && e.Test.LiveMode == false)
                        {
                            foreach (var testEvent in Capabilities.OfType<EventEmptytestFinished>())
                            {
                                testEvent.TestChanged(e.Test);
                            }
                        }
                        break;
                }

                //call the base test changed
                foreach (var testEvent in Capabilities.OfType<EventTestChanged>())
                {
                    // The general handlers get the full event args, not just the test. An
                    // exception from a specific handler above skips this loop, because both loops
                    // share one try block.
                    testEvent.TestChanged(e);
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception);
            }
        }

        /// <summary>
        /// raised when an clip environment is complete
        /// </summary>
        /// <param name="sender">the clip environment processor</param>
        /// <param name="e">the eventargs holding the complete list of clips and the clip guid</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReceiverProcessor_FilteredClipReceived(object sender, ClipReceivedEventArgs e)
        {
            try
            {
                foreach (var capability in Capabilities.OfType<EventClipReceived>())
                {
                    // Only the Clips collection from the args is passed on.
                    capability.ClipReceived(e.Clips);
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception);
            }
        }       

        /// <summary>
        /// Imports master data
        /// </summary>
        /// <param name="masterdata">the master data</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateMasterData(MasterData masterdata)
        {
            // The same MasterData reference is handed to the clip receiver and to both test
            // starting actions. This method has no try/catch, so exceptions reach the caller.
            foreach (var capability in Capabilities.OfType<EventClipReceived>())
            {
                capability.Masterdata = masterdata;
            }

            foreach (var capability in Capabilities.OfType<ActionStartCliptest>())
            {
                capability.Masterdata = masterdata;
            }

            foreach (var capability in Capabilities.OfType<ActionStartEmptytest>())
            {
                capability.Masterdata = masterdata;
            }
        }

        #endregion

        #region configuration

        /// <summary>
        /// loads the configuration
        /// </summary>
        /// <param name="path">the path to load it from</param>
        /// <returns>the settings; the defaults on error</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override SettingsBase LoadConfiguration(string path = null)
        {
            try
            {
                // A null or empty path falls back to the provider's own settings path.
                var result = SettingsBase.Read<ProviderConfiguration>(string.IsNullOrEmpty(path) ? this.GetSettingsPath() : path);

                Logger.Log(LogLevels.Debug, String.Format("Loading a {0} with id {1} returned {2}", this.InstanceName, this.Name, result.Result));

                // A read exception reported in the result is logged as an error, but the method
                // still returns settings rather than failing.
                if (result.Exception != null)
                {
                    Logger.Log(LogLevels.Error, result.Exception);
                }

                // Current settings are returned when they exist. Otherwise the defaults from the
                // same read are returned.
                return result.CurrentSettings ?? result.DefaultSettings;
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Warn, exception);

                // When the read itself throws, defaults are built separately. Any problem building
                // them is only logged as a warning, and whatever GetDefaults returned is still
                // passed back.
                var defaults = SettingsBase.GetDefaults<ProviderConfiguration>(out var defaultsException);
                if (defaultsException != null)
                {
                    Logger.Log(LogLevels.Warn, defaultsException);
                }

                return defaults;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override SettingsBase ImportConfiguration(XElement settings)
        {
            // This follows the same pattern as LoadConfiguration but reads from an XML element.
            // Unlike LoadConfiguration, it has no try/catch around the import call.
            var result = SettingsBase.Import<ProviderConfiguration>(settings);

            Logger.Log(LogLevels.Debug, String.Format("Importing a {0} with id {1} returned {2}", this.InstanceName, this.Name, result.Result));

            if (result.Exception != null)
            {
                Logger.Log(LogLevels.Error, result.Exception);
            }

            return result.CurrentSettings ?? result.DefaultSettings;
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplicationStartupFinished()
        {
            // Called once the host application has started. Every EventApplicationStarted
            // capability is notified, and an exception here reaches the caller because nothing
            // catches it.
            foreach (var capability in Capabilities.OfType<EventApplicationStarted>())
            {
                capability.ApplicationStarted();
            }
        }
    }
}
