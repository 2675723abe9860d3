/*
 * Turns incoming test-changed notifications into feature provider events. Each notification is
 * checked against the configured workplace, name filter, live mode, type, status, result and clip
 * LED filters. A test that passes is serialized to XML and raised through OnOccurred. The _started
 * flag throttles the work, and while a run is busy only the latest notification is cached and
 * replayed after the configured delay. The settings are edited through a view and view model that
 * are built on demand, and SaveSettings writes them back into the provider configuration by Id.
 */
using DORLELIO.Cliptest.Service.Runtime;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Xml.Linq;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Events
{
    public class EventTestChanged : EventBase
    {
        /// <summary>
        /// Stores the given configuration, which replaces the default instance created by the field
        /// initializer.
        /// </summary>
        public EventTestChanged(Guid instanceId, string instanceName, string providerName, TestChangedConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name) => _configuration = configuration;

        /// <summary>
        /// Used as the prefix of every log message written by this event.
        /// </summary>
        private const string ClassName = "Test Changed";

        private TestChangedConfiguration _configuration = new TestChangedConfiguration();
        private TestChangedConfigurationViewModel _configurationViewModel;
        /// <summary>
        /// Holds only the most recent notification that arrived while a run was busy, because each
        /// newer one overwrites it.
        /// </summary>
        private TestChangedEventArgs _testChanged;
        /// <summary>
        /// Stays true from the moment a notification is accepted until a filter rejects it, the
        /// delay ends or an exception is caught.
        /// </summary>
        private bool _started;
        private UserControl _configurationControl;

        public override bool AllowDuplication => true;
        public override string Description => $"Triggers when a Test is in 'Changed' state.";
        public override EventActionTypes EventDataType => EventActionTypes.TestChanged;
        public override UserControl ConfigurationControl
        {
            get
            {
                // Built on first access only, so SaveSettings reads from the view model only after
                // this getter has run.
                if (_configurationControl == null)
                {
                    _configurationViewModel = new TestChangedConfigurationViewModel(_configuration);
                    _configurationControl = new TestChangedConfigurationView(_configurationViewModel);
                }

                return _configurationControl;
            }
        }

        public void TestChanged(TestChangedEventArgs e)
        {
            Logger.Log(LogLevels.Trace, $"{ClassName}: Changed Test received for {e.Test?.Workplace}", LogDestination.File);

            // Notifications that arrive during a run are deferred rather than processed; if three
            // arrive during the delay, only the third is replayed.
            if (_started)
            {
                Logger.Log(LogLevels.Debug, $"{ClassName}: Cache Changed Test", LogDestination.File);
                _testChanged = e;
                return;
            }

            // Clears any cached notification because the current one is now being handled.
            _testChanged = null;
            _started = true;

            // Runs the filtering and delay in the background, so TestChanged returns to its caller
            // at once.
            Task.Factory.StartNew(async () =>
            {
                try
                {
                    // If Discovery config is defined and no _testChanged is comming from same workplace exit
                    if (!string.IsNullOrEmpty(_configuration.Workplace))
                    {
                        // If the test has a null workplace, the comparison yields null rather than
                        // false, so the event passes this check.
                        if (e.Test.Workplace?.Equals(_configuration.Workplace) == false)
                        {
                            Logger.Log(LogLevels.Trace, $"{ClassName}: Workplace discovered does not match '{_configuration.Workplace}' defined in config. ", LogDestination.File);
                            _started = false;
                            return;
                        }
                    }

                    // If Filter Name defined does not match discovered test do not generate event
                    if (!string.IsNullOrEmpty(_configuration.FilterName) && !Regex.IsMatch(Helper.ReplacePrintingBookmarks(_configuration.FilterName, e.Test, null, null, ""), _configuration.FilterValue))
                    {
                        // The match input is FilterName with its bookmarks replaced from the
                        // test's values, and FilterValue serves as the regex pattern.
                        Logger.Log(LogLevels.Trace, $"{ClassName}: Filter name does not match '{_configuration.FilterValue}' defined in config. ", LogDestination.File);
                        _started = false;
                        return;
                    }

                    // If Live mode is defined and event is comming from Historical test do not generate event
                    if (e.Test.LiveMode)
                    {
                        Logger.Log(LogLevels.Trace, $"{ClassName}: Historical Mode discovered. Only process Live Mode events.", LogDestination.File);
                        _started = false;
                        return;
                    }

                    // If test Type is defined and event is comming from a different test type do not generate event
                    if (_configuration.TestType != EventingTestType.All && e.Test.Type != (TestType) _configuration.TestType)
                    {
                        // The configured type is compared with the test's type by its numeric enum
                        // value, and All skips the check.
                        Logger.Log(LogLevels.Trace, $"{ClassName}: Type does not match '{_configuration.TestType}' defined in config. ", LogDestination.File);
                        _started = false;
                        return;
                    }

                    // If test Status is defined and event is comming from a different test status do not generate event
                    if (_configuration.TestStatus != EventingTestStatus.All && e.Test.Status != (TestStatus) _configuration.TestStatus)
                    {
                        Logger.Log(LogLevels.Trace, $"{ClassName}: Status does not match '{_configuration.TestStatus}' defined in config. ", LogDestination.File);
                        _started = false;
                        return;
                    }

                    // If test Result is defined and event is comming from a different test result do not generate event
                    if (_configuration.TestResult != EventingTestResult.ALL && e.Test.Result != (TestResult) _configuration.TestResult)
                    {
                        Logger.Log(LogLevels.Trace, $"{ClassName}: Result does not match '{_configuration.TestResult}' defined in config. ", LogDestination.File);
                        _started = false;
                        return;
                    }

                    // Every configured filter must be matched by at least one changed clip whose
                    // LED and state are both equal, and an empty filter list lets every event
                    // through.
                    foreach (var filter in _configuration.ClipStatusFilters)
                    {
                        if (!e.ChangedClips.Any(c => c.LED == filter.Led && c.TestState == filter.State))
                        {
                            Logger.Log(LogLevels.Trace, $"{ClassName}: Led status not found in changed Clips", LogDestination.File);
                            _started = false;
                            return;
                        }
                    }

                    // Create output xml
                    var xDoc = Helper.Serialize(e.Test, false);
                    // Raised only after all the filters above have passed.
                    OnOccurred(new FeatureProviderEventArgs(xDoc));

                    // Waits at least one second: a configured value of 0 or a negative value
                    // becomes 1, while 5 stays 5.
                    await Task.Delay(TimeSpan.FromSeconds(_configuration.SecondsExecutionDelay < 1 ? 1 : _configuration.SecondsExecutionDelay));
                    _started = false;

                    if (_testChanged != null)
                    {
                        Logger.Log(LogLevels.Trace, $"{ClassName}: Trigger cached Test Changed event for {_testChanged.Test.Workplace}", LogDestination.File);
                        // Replays the cached notification. Since _started is already false, the
                        // call starts a new run that clears the cache.
                        TestChanged(_testChanged);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, ex, LogDestination.File);
                    // Resets the flag so that later notifications are processed instead of only
                    // being cached.
                    _started = false;
                }
            });
        }
        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is ProviderConfiguration config)
            {
                // Removes the stored entry with this event's Id so the saved configuration
                // replaces it instead of duplicating it.
                config.TestChangedConfigurations.Remove(config.TestChangedConfigurations.FirstOrDefault(b => b.Id == Id));
                // Uses the view model's edited values if the configuration control was opened,
                // otherwise the current configuration.
                var c = _configurationViewModel?.Save() ?? _configuration;
                c.Id = Id;
                c.Name = Name;
                config.TestChangedConfigurations.Add(c);
                // Keeps the in-memory configuration in step with the saved one, so later runs
                // filter with the saved values.
                _configuration = c;
            }
            else
            {
                Logger.Log(LogLevels.Error, $"{ClassName}: Invalid configuration", LogDestination.File);
            }
        }
    }
}
