/*
 * Raises an event on a schedule described by SchedulerConfiguration, using a background loop
 * started from the constructor when the configuration is enabled. Each pass computes the delay to
 * the next occurrence from Start and Interval and checks it against End. It then waits, raises
 * OnOccurred with the current UTC time in an XElement, and pauses one second. The loop reads the
 * _configuration field on every pass, so a configuration swapped in by Update or SaveSettings
 * changes later delays. Dispose ends the loop by cancelling the token shared by both delays. The
 * settings view and its view model are built lazily on first access.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.TimingFeatureProvider
{
    public sealed class EventScheduler : EventBase
    {
        #region Fields

        private SchedulerConfiguration _configuration;
        private SchedulerConfigurationViewModel _configurationViewModel;

        /// <summary>
        /// Created only when the scheduler is enabled and stays null otherwise, which is why
        /// Dispose cancels through a null-conditional call.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        private const string DefaultName = "Scheduler";

        private object _configurationControl;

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
            get { return "Raised on configurable timings"; }
        }

        public override EventActionTypes EventDataType
        {
            get { return EventActionTypes.TimeSpan; }
        }

        public override object ConfigurationControl
        {
            get
            {
                // The view model is created only together with this control. Until the first
                // access, SaveSettings stores _configuration directly and Update has no view model
                // to refresh.
                if (_configurationControl != null)
                    return _configurationControl;

                _configurationViewModel = new SchedulerConfigurationViewModel(_configuration);
                _configurationControl = new SchedulerConfigurationView(_configurationViewModel);
                return _configurationControl;
            }
        }

        #endregion



        #region Constructors

        public EventScheduler(Guid instanceId, string instanceName, string providerName)
            : this(instanceId, instanceName, providerName, new SchedulerConfiguration(), Guid.Empty, DefaultName) { }

        public EventScheduler(Guid instanceId, string instanceName, string providerName, SchedulerConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
            _configuration = configuration;

            // StartScheduler runs only here, so IsEnabled is read once per instance. Later Update
            // or SaveSettings calls change what a running loop reads but never start or stop it.
            StartScheduler();
        }

        #endregion

        #region Methods

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is ProviderConfiguration providerConfiguration)
            {
                // Remove-then-add keeps one entry per scheduler Id in SchedulerConfigurations,
                // though only the first matching entry is removed.
                var oldConfiguration = providerConfiguration.SchedulerConfigurations.FirstOrDefault((c) => c.Id == Id);
                if (oldConfiguration != null)
                    providerConfiguration.SchedulerConfigurations.Remove(oldConfiguration);

                var newConfiguration = _configurationViewModel?.Save() ?? _configuration;
                newConfiguration.Id = Id;
                newConfiguration.Name = Name;
                providerConfiguration.SchedulerConfigurations.Add(newConfiguration);

                _configuration = newConfiguration;
            }
            else
                Logger.Log(LogLevels.Error, "Could not save configuration of EventScheduler (invalid configuration type).", LogDestination.ErrorList);
        }

        public override void Update(SettingsBase configuration)
        {
            if (configuration is ProviderConfiguration providerConfiguration)
            {
                var newConfiguration = providerConfiguration.SchedulerConfigurations.FirstOrDefault((c) => c.Id == Id);
                // An absent entry leaves the current configuration in place.
                if (newConfiguration == null)
                    return;

                _configuration = newConfiguration;
                _configurationViewModel?.Update(_configuration);
            }
            else
                Logger.Log(LogLevels.Error, "Could not update configuration of EventScheduler (invalid configuration type).", LogDestination.ErrorList);
        }



        private void StartScheduler()
        {
            if (!_configuration.IsEnabled)
            {
                Logger.Log(LogLevels.Info, $"{Name} of {InstanceName} is disabled.", LogDestination.ErrorList | LogDestination.Log);
                return;
            }

            _cancellationTokenSource = new CancellationTokenSource();

            // The loop runs on its own task so the constructor returns at once. Passing the token
            // to StartNew also keeps the body from starting if cancellation comes first.
            Task.Factory.StartNew(async () =>
            {
                // Cancellation from Dispose surfaces as TaskCanceledException from either delay
                // and ends the loop quietly. Any other exception is logged and likewise ends the
                // loop for good.
                try
                {
                    Logger.Log(LogLevels.Trace, $"Starting {Name} of {InstanceName}.", LogDestination.ErrorList | LogDestination.Log);
                    while (!_cancellationTokenSource.IsCancellationRequested)
                    {
                        TimeSpan delay;
                        if (_configuration.Start == null)
                            delay = TimeSpan.FromSeconds(_configuration.Interval);
                        else
                        {
                            // A positive difference means Start lies ahead, so the first wait runs
                            // exactly until Start.
                            var dif = _configuration.Start.Value - DateTime.Now;
                            // When Start has passed, the negative remainder aligns waits to
                            // multiples of Interval after Start. With Interval 60 and Start 150 s
                            // ago, -150 % 60 is -30, so the delay is 30 s and the occurrence lands
                            // at Start + 180 s. An exact multiple gives a full Interval. An
                            // Interval of zero makes the remainder NaN, which TimeSpan.FromSeconds
                            // rejects with an exception caught below.
                            delay = dif > TimeSpan.Zero ? TimeSpan.FromSeconds(dif.TotalSeconds) : TimeSpan.FromSeconds(_configuration.Interval + (dif.TotalSeconds % _configuration.Interval));
                        }

                        // The loop stops before waiting if the next occurrence would fall after
                        // End. With End 20 s away and a 30 s delay, that occurrence is never
                        // raised.
                        if (_configuration.End != null && _configuration.End.Value < DateTime.Now + delay)
                        {
                            Logger.Log(LogLevels.Warn, Name + " of " + InstanceName + " disabled. Reason: " + "configured end date reached.", LogDestination.ErrorList | LogDestination.Log);
                            return;
                        }
                        else
                            Logger.Log(LogLevels.Info, $"{Name} of {InstanceName} occurs in {delay}.", LogDestination.ErrorList | LogDestination.Log);

                        await Task.Delay(delay, _cancellationTokenSource.Token);
                        OnOccurred(new FeatureProviderEventArgs(new XElement("UtcNow", DateTime.UtcNow)));
                        // The extra second keeps occurrences at least one second apart. Without
                        // Start, Interval 60 yields occurrences roughly 61 s apart.
                        await Task.Delay(TimeSpan.FromSeconds(1d), _cancellationTokenSource.Token);
                    }
                }
                catch (TaskCanceledException) { /* expected when canceling a delay task */ }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, ex, LogDestination.ErrorList | LogDestination.Log);
                }
            }, _cancellationTokenSource.Token);
        }



        protected override void Dispose(bool disposing)
        {
            if (Disposed)
                return;

            base.Dispose(disposing);

            // Cancel(false) runs every registered callback even if one throws. Cancelling wakes
            // the pending Task.Delay, which ends the loop.
            if (disposing)
                _cancellationTokenSource?.Cancel(false);

            Disposed = true;
        }

        #endregion
    }
}
