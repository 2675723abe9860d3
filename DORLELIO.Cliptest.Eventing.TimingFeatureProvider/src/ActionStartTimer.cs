/*
 * Restarts a timer handed in by the caller each time the action executes, and stores this action's
 * StartTimerConfiguration in a ProviderConfiguration keyed by the action's Id. Execute reads
 * ResetOnExecute from the current configuration to decide whether a running timer is restarted or
 * left alone. A restart raises TimerStarted with the arguments that triggered the action.
 * SaveSettings and Update each replace the configuration object this instance holds, so the next
 * Execute sees the new values.
 */
using System;
using System.Linq;
using System.Timers;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.TimingFeatureProvider
{
    public sealed class ActionStartTimer : ActionBase
    {
        #region Fields

        private StartTimerConfiguration _configuration;
        private StartTimerConfigurationViewModel _configurationViewModel;

        /// <summary>
        /// Supplied by the caller and never created, disposed or unsubscribed here, so any other
        /// code holding the same timer observes every restart made by Execute.
        /// </summary>
        private Timer _timer;

        private const string DefaultName = "Start Timer";

        #endregion

        #region Properties

        public override string CapDefaultName { get { return DefaultName; } }

        public override SettingsBase Configuration
        {
            get { return _configuration; }
        }

        public override bool AllowDuplication
        {
            get { return false; }
        }

        public override string Description
        {
            get { return "Starts the configurable timer."; }
        }

        public override EventActionTypes SupportedDataTypes
        {
            get { return EventActionTypes.TimeSpan; }
        }

        #endregion



        #region Events

        /// <summary>
        /// Raised only after the timer was actually restarted. The early return in Execute for a
        /// running timer skips it.
        /// </summary>
        public event EventHandler<FeatureProviderEventArgs> TimerStarted;

        private void OnTimerStarted(FeatureProviderEventArgs args)
        {
            if (TimerStarted != null)
                TimerStarted.Invoke(this, args);
        }

        #endregion

        #region Constructors

        public ActionStartTimer(Guid instanceId, string instanceName, string providerName, Timer timer)
            : this(instanceId, instanceName, providerName, timer, new StartTimerConfiguration(), Guid.Empty, DefaultName) { }

        public ActionStartTimer(Guid instanceId, string instanceName, string providerName, Timer timer, StartTimerConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
            _timer = timer;
            _configuration = configuration;
        }

        #endregion



        #region Methods

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is ProviderConfiguration providerConfiguration)
            {
                // Removing the entry with the same Id before adding keeps one entry per action Id
                // in StartTimerConfigurations, though only the first match is removed. The added
                // object then becomes this action's current configuration.
                var oldConfiguration = providerConfiguration.StartTimerConfigurations.FirstOrDefault((c) => c.Id == Id);
                if (oldConfiguration != null)
                    providerConfiguration.StartTimerConfigurations.Remove(oldConfiguration);

                // A view model's saved result is used when one exists. Otherwise the current
                // configuration object itself is stamped with Id and Name and re-added.
                var newConfiguration = _configurationViewModel?.Save() ?? _configuration;
                newConfiguration.Id = Id;
                newConfiguration.Name = Name;
                providerConfiguration.StartTimerConfigurations.Add(newConfiguration);

                _configuration = newConfiguration;
            }
            else
                Logger.Log(LogLevels.Error, "Could not save configuration of ActionStartTimer (invalid configuration type).", LogDestination.ErrorList);
        }

        public override void Update(SettingsBase configuration)
        {
            if (configuration is ProviderConfiguration providerConfiguration)
            {
                var newConfiguration = providerConfiguration.StartTimerConfigurations.FirstOrDefault((c) => c.Id == Id);
                // An absent entry leaves the current configuration in place instead of clearing
                // it.
                if (newConfiguration == null)
                    return;

                _configuration = newConfiguration;
                _configurationViewModel?.Update(_configuration);
            }
            else
                Logger.Log(LogLevels.Error, "Could not update configuration of ActionStartTimer (invalid configuration type).", LogDestination.ErrorList);
        }



        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            // With reset disabled, calls made while the timer runs are ignored, so the first call
            // keeps its original countdown.
            if (_timer.Enabled && !_configuration.ResetOnExecute)
            {
                Logger.Log(LogLevels.Trace, $"[{args.Id}] Action {Name} not handled, because the timer is already running and the reset is disabled.", LogDestination.ErrorList | LogDestination.Log);
                return new ActionResult(Id);
            }

            // Stop before Start restarts the countdown from the full interval. With a 10 s
            // interval and 7 s already gone, the next Elapsed comes 10 s after this call instead
            // of 3 s.
            _timer.Stop();
            _timer.Start();

            OnTimerStarted(args);

            return new ActionResult(Id);
        }

        #endregion

    }
}
