/*
 * Exposes timing capabilities (scheduled events, timer-elapsed events, and start and stop timer
 * actions) as a feature provider that a MEF-exported factory creates on demand. The constructor
 * loads settings from file, falling back to defaults, and wraps them in a view model. It then
 * creates one System.Timers.Timer that the start, stop and elapsed capabilities all receive, so
 * they act on that single timer. Capabilities are built from the configuration lists, or as single
 * unconfigured instances when a list is empty, and can later be added or removed one at a time.
 * Each start action's TimerStarted event is routed to every elapsed event so they carry the start
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Timers;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Actions;
using DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.TimingFeatureProvider
{
    /// <summary>
    /// The TimingFeatureProvider is a special <see cref="FeatureProviderBase"/> as it is not bound 
    /// to a specific hard-/software system but instead represents all timing related aspects. 
    /// It also provides support for events which are raised at specified time. <br/>
    /// Since the TimingFeatureProvider does not have to be configured it can be instanciated 
    /// by the EventProvider at any time a TimingFeatureProvider actor is required.
    /// </summary>
    public class TimingFeatureProvider : FeatureProviderBase
    {
        /// <summary>
        /// Static so the factory can report name, description and id without creating a provider;
        /// the instance overrides below return these same values.
        /// </summary>
        public static String FeatureProviderName = "Timer";

        public static String FeatureProviderDescription = "Able to raise cyclic events";

        public static Guid FeatureProviderGuid => FeatureProviderIdentifiers.Timing;

        /// <summary>
        /// Single timer shared by the start, stop and elapsed capabilities; it is created in the
        /// constructor before InitCapabilities passes it to them.
        /// </summary>
        private Timer _timer;

        public sealed override Guid Id => FeatureProviderGuid;
        public sealed override String Name => FeatureProviderName;
        public sealed override String Description => FeatureProviderDescription;

        /// <summary>
        /// Typed view of the base Configuration; it is null until the constructor assigns
        /// Configuration, and null if that value is not a ProviderConfiguration.
        /// </summary>
        private ProviderConfiguration _configuration => Configuration as ProviderConfiguration;

        private ProviderConfigurationViewModel _configurationViewModel => ConfigurationViewModel as ProviderConfigurationViewModel;

        /// <summary>
        /// Initializes a new <see cref="TimingFeatureProvider"/> with the specified instance guid
        /// </summary>
        /// <param name="instanceId">The instanceId the <see cref="TimingFeatureProvider"/> shall use</param>
        /// <param name="instanceName">The instance name the <see cref="TimingFeatureProvider"/> shall use</param>
        public TimingFeatureProvider(Guid instanceId, String instanceName) : base(instanceId, instanceName)
        {
            // LoadConfiguration catches read errors and returns default settings instead, so a
            // settings object is available here.
            var configuration = LoadConfiguration();
            ConfigurationViewModel = new ProviderConfigurationViewModel(configuration);
            // Configuration is assigned before the timer is built because Interval and AutoReset
            // are read through _configuration from the first TimerElapsedConfiguration. For
            // example, an interval of 5000 gives a 5000 ms timer, while an interval of 0 or an
            // empty list gives 60000 ms; AutoReset is false when the list is empty.
            Configuration = configuration;

            //create timer and set interval accordingly, with first given TimerElapsedConfiguration or use default
            _timer = new Timer
            {
                Interval = _configuration.TimerElapsedConfigurations.Count > 0 ? _configuration.TimerElapsedConfigurations.First().Interval > 0 ? _configuration.TimerElapsedConfigurations.First().Interval : 60000 : 60000,
                // Only set AutoReset if configured
                AutoReset = _configuration.TimerElapsedConfigurations.Count > 0 && _configuration.TimerElapsedConfigurations.First().AutoReset,
            };

            // Runs last because the start, stop and elapsed capabilities are all constructed with
            // _timer.
            InitCapabilities(configuration);
        }

        /// <summary>
        /// Rebuilds the capability list from a ProviderConfiguration; a null or differently typed
        /// argument returns early and leaves the list unchanged. Scheduler events are added first,
        /// then elapsed events, start actions and one stop action.
        /// </summary>
        protected override void InitCapabilities(SettingsBase settings = null)
        {
            // Create default capabilities ...
            ProviderConfiguration config = settings as ProviderConfiguration;
            if (config == null)
                return;

            // Cleared first so a repeated call replaces the capabilities instead of appending to
            // them.
            Capabilities?.Clear();

            // From scheduler configurations
            Capabilities.AddRange(CreateOrDefaultWithConfig<EventScheduler, SchedulerConfiguration>(config.SchedulerConfigurations));

            // From timer elapsed configurations
            Capabilities.AddRange(config.TimerElapsedConfigurations.Count <= 0
                ?
                new List<EventTimerElapsed>
                {
                    new EventTimerElapsed(InstanceId, InstanceName, Name, _timer)
                }
                : config.TimerElapsedConfigurations.Select(config => new EventTimerElapsed(InstanceId, InstanceName, Name, _timer, config, config.Id, config.Name)));
            
            // From start action configurations
            if (config.StartTimerConfigurations.Count > 0)
            {
                // One start action per configuration, each subscribed so that starting the timer
                // hands its event args to the elapsed events; the single default action below is
                // subscribed the same way when the list is empty.
                foreach (var startTimerAction in config.StartTimerConfigurations.Select(config => new ActionStartTimer(InstanceId, InstanceName, Name, _timer, config, config.Id, config.Name)))
                {
                    startTimerAction.TimerStarted += StartTimerAction_TimerStarted;
                    Capabilities.Add(startTimerAction);
                }
            }
            else
            {
                var startTimerAction = new ActionStartTimer(InstanceId, InstanceName, Name, _timer);
                startTimerAction.TimerStarted += StartTimerAction_TimerStarted;
                Capabilities.Add(startTimerAction);
            }
            
            // From stop action configuration
            Capabilities.Add(new ActionStopTimer(InstanceId, InstanceName, Name, _timer));  //the stop action is a separate action without configuration ...
        }

        /// <summary>
        /// Picks default settings matching the capability's runtime type and discards any error
        /// reported by GetDefaults; AddCapability uses it when the source carries no configuration.
        /// </summary>
        private SettingsBase GetDefaultConfiguration(CapabilityBase source)
        {
            return source switch
            {
                // Based on type provide default configuration
                EventScheduler => SettingsBase.GetDefaults<SchedulerConfiguration>(out Exception _),
                ActionStartTimer => SettingsBase.GetDefaults<StartTimerConfiguration>(out Exception _),
                EventTimerElapsed => SettingsBase.GetDefaults<TimerElapsedConfiguration>(out Exception _),
                _ => SettingsBase.GetDefaults<DefaultConfiguration>(out Exception _),
            };
        }

        /// <summary>
        /// Builds a new capability of the source's type with a fresh Guid, the source's name and
        /// its configuration (or a type default), then adds and returns it; the source object
        /// itself is not added. Any exception is logged and null is returned, so callers must check
        /// for null.
        /// </summary>
        public override CapabilityBase AddCapability(CapabilityBase source)
        {
            try
            {
                var configuration = source.Configuration;
                // If no config provided, create default config
                configuration ??= GetDefaultConfiguration(source);
                switch (source)
                {
                    case EventScheduler:
                        {
                            // Because of different number and types of constructor parameters, we need special handling 
                            var scheduler = new EventScheduler(InstanceId, InstanceName, Name, (SchedulerConfiguration)configuration, Guid.NewGuid(), source.Name);
                            Capabilities.Add(scheduler);
                            return scheduler;
                        }

                    case ActionStartTimer:
                        {
                            // Because of different number and types of constructor parameters, we need special handling 
                            var startAction = new ActionStartTimer(InstanceId, InstanceName, Name, _timer, (StartTimerConfiguration)configuration, Guid.NewGuid(), source.Name);
                            // Subscribed like the start actions built in InitCapabilities, so this
                            // action also passes its event args to the elapsed events.
                            startAction.TimerStarted += StartTimerAction_TimerStarted;
                            Capabilities.Add(startAction);
                            return startAction;
                        }
                    default:
                        {
                            // Other types need a constructor taking instance id, instance name,
                            // provider name, timer, configuration, id and name in this order;
                            // otherwise CreateInstance throws and the catch returns null.
                            var instance = (CapabilityBase)Activator.CreateInstance(source.GetType(), InstanceId, InstanceName, Name, _timer, configuration, Guid.NewGuid(), source.Name);
                            Capabilities.Add(instance);
                            return instance;
                        }
                };

            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return null;
            }

        }

        /// <summary>
        /// Unsubscribes a start action before removing it so its later start events no longer reach
        /// this provider; returns the source whether or not it was in the list.
        /// </summary>
        public override CapabilityBase RemoveCapability(CapabilityBase source)
        {
            // Unsubscribe event handlers if required ... 
            if (source is ActionStartTimer startTimerAction)
                startTimerAction.TimerStarted -= StartTimerAction_TimerStarted;

            // Remove capability only if it exists ...
            if (Capabilities.Contains(source))
                Capabilities.Remove(source);
            return source;
        }

        /// <summary>
        /// Reads from the given path or, when path is null or empty, from the provider's settings
        /// path. Errors reported in the result are logged and DefaultSettings is used when
        /// CurrentSettings is null; a thrown exception is logged as fatal and fresh defaults are
        /// returned instead.
        /// </summary>
        protected override SettingsBase LoadConfiguration(String path = default)
        {
            try
            {
                var result = SettingsBase.Read<ProviderConfiguration>(String.IsNullOrEmpty(path) ? this.GetSettingsPath() : path);

                Logger.Log(LogLevels.Trace, $"{InstanceName}({Name}) - Loaded settings with result {result.Result}");
                if (result.Exception is not null)
                    Logger.Log(LogLevels.Error, result.Exception);
                return result.CurrentSettings ?? result.DefaultSettings;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
                var settings = SettingsBase.GetDefaults<ProviderConfiguration>(out Exception ex2);
                if (ex2 is not null)
                    Logger.Log(LogLevels.Fatal, ex2);
                return settings;
            }
        }

        /// <summary>
        /// Same fallback as LoadConfiguration but for XML already in memory: current settings when
        /// present, otherwise the import result's defaults; exceptions thrown by Import are not
        /// caught here.
        /// </summary>
        protected override SettingsBase ImportConfiguration(System.Xml.Linq.XElement settings)
        {
            var result = SettingsBase.Import<ProviderConfiguration>(settings);

            Logger.Log(LogLevels.Trace, $"{InstanceName}({Name}) - Imported configuration with result {result.Result}");
            if (result.Exception is not null)
                Logger.Log(LogLevels.Error, result.Exception);

            if (result.CurrentSettings is null)
                return result.DefaultSettings;

            return result.CurrentSettings;
        }

        /// <summary>
        /// Returns early on repeated calls. Managed cleanup stops the shared timer and detaches the
        /// start-action handlers so later start events no longer reach this provider.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (Disposed)
                return;

            base.Dispose(disposing);

            if (disposing)
            {
                _timer?.Stop();
                foreach (var startTimerAction in Capabilities.OfType<ActionStartTimer>())
                    startTimerAction.TimerStarted -= StartTimerAction_TimerStarted;
            }

            Disposed = true;
        }

        // Set the start action for all timer elapsed actions ...
        private void StartTimerAction_TimerStarted(Object sender, FeatureProviderEventArgs e)
        {
            // Every elapsed event gets the same args object, so the start action that fired last
            // decides what all elapsed events carry.
            foreach (var timer in Capabilities.OfType<EventTimerElapsed>())
                timer.StartActionEventArgs = e;
        }
    }

    /// <summary>
    /// Exported through MEF as an IFeatureProviderFactory; it reports the provider's static id,
    /// name and description, and creates an instance without any prior configuration.
    /// </summary>
    [Export(typeof(IFeatureProviderFactory))]
    public class TimingFeatureProviderFactory : IFeatureProviderFactory
    {
        public Guid FeatureProviderId => TimingFeatureProvider.FeatureProviderGuid;
        public String Name => TimingFeatureProvider.FeatureProviderName;
        public String Description => TimingFeatureProvider.FeatureProviderDescription;
        public FeatureProviderBase CreateInstance(Guid instanceId, String instanceName)
        {
            return new TimingFeatureProvider(instanceId, instanceName);
        }
    }
}
