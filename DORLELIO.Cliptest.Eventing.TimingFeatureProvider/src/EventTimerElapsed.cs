/*
 * Turns the Elapsed callbacks of a caller-supplied System.Timers.Timer into occurrences of this
 * event, passing along whatever StartActionEventArgs holds at that moment. The constructor
 * subscribes to Elapsed and Dispose unsubscribes, and this class never starts or stops the timer
 * itself. Its TimerElapsedConfiguration is stored in a ProviderConfiguration keyed by the event's
 * Id through SaveSettings and refreshed through Update. The settings view and view model are built
 * lazily on first access of ConfigurationControl.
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
    public sealed class EventTimerElapsed : EventBase
    {
        #region Fields

        private TimerElapsedConfiguration _configuration;
        private TimerElapsedConfigurationViewModel _configurationViewModel;

        private Timer _timer;

        private const string DefaultName = "Timer Elapsed";

        private object _configurationControl;

        #endregion



        #region Properties

        /// <summary>
        /// Settable from outside and read when the timer fires. If nothing was assigned, OnOccurred
        /// receives null.
        /// </summary>
        public FeatureProviderEventArgs StartActionEventArgs { get; set; }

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
            get { return "Raised when configured duration is Elapsed."; }
        }

        public override EventActionTypes EventDataType
        {
            get { return EventActionTypes.TimeSpan; }
        }

        public override object ConfigurationControl
        {
            get
            {
                // The view model exists only after this first access. Before that, SaveSettings
                // stores _configuration directly and Update refreshes no view.
                if (_configurationControl != null)
                    return _configurationControl;

                _configurationViewModel = new TimerElapsedConfigurationViewModel(_configuration);
                _configurationControl = new TimerElapsedConfigurationView(_configurationViewModel);
                return _configurationControl;
            }
        }
        #endregion



        #region Constructors

        public EventTimerElapsed(Guid instanceId, string instanceName, string providerName, Timer timer)
            : this(instanceId, instanceName, providerName, timer, new TimerElapsedConfiguration(), Guid.Empty, DefaultName) { }

        public EventTimerElapsed(Guid instanceId, string instanceName, string providerName, System.Timers.Timer timer, TimerElapsedConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
            _timer = timer;
            // Subscribing here means a timer started by other code raises this event for as long
            // as this instance is not disposed.
            _timer.Elapsed += timer_Elapsed;
            _configuration = configuration;
        }

        #endregion



        #region Methods

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread unless a
            // SynchronizingObject is set, so OnOccurred may run off the thread that started the
            // timer.
            OnOccurred(StartActionEventArgs);
        }



        public override void SaveSettings(SettingsBase settings)
        {
            if (settings is ProviderConfiguration providerConfiguration)
            {
                // Remove-then-add keeps one entry per event Id in TimerElapsedConfigurations,
                // though only the first match is removed.
                var oldConfiguration = providerConfiguration.TimerElapsedConfigurations.FirstOrDefault((c) => c.Id == Id);
                if (oldConfiguration != null)
                    providerConfiguration.TimerElapsedConfigurations.Remove(oldConfiguration);

                // The as cast falls back to the current configuration when there is no view model
                // or its result is a different settings type.
                var newConfiguration = _configurationViewModel?.Save() as TimerElapsedConfiguration ?? _configuration;
                newConfiguration.Id = Id;
                newConfiguration.Name = Name;
                providerConfiguration.TimerElapsedConfigurations.Add(newConfiguration);

                _configuration = newConfiguration;
            }
            else
                Logger.Log(LogLevels.Error, "Could not save configuration of EventTimerElapsed (invalid configuration type).", LogDestination.ErrorList);
        }

        public override void Update(SettingsBase configuration)
        {
            if (configuration is ProviderConfiguration providerConfiguration)
            {
                var newConfiguration = providerConfiguration.TimerElapsedConfigurations.FirstOrDefault((c) => c.Id == Id);
                // An absent entry leaves the current configuration untouched.
                if (newConfiguration == null)
                    return;

                _configuration = newConfiguration;
                _configurationViewModel?.Update(_configuration);
            }
            else
                Logger.Log(LogLevels.Error, "Could not update configuration of EventTimerElapsed (invalid configuration type).", LogDestination.ErrorList);
        }


        protected override void Dispose(bool disposing)
        {
            if (Disposed)
                return;

            base.Dispose(disposing);

            // Unsubscribing keeps a timer that outlives this event from calling OnOccurred after
            // disposal and drops the timer's reference to this object.
            if (disposing)
                _timer.Elapsed -= timer_Elapsed;

            Disposed = true;
        }
        #endregion
    }
}
