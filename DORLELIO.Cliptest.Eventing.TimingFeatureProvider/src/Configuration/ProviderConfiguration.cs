/*
 * Persisted settings of the timing provider, kept as four lists marked with the Setting attribute:
 * start-timer, timer-elapsed, scheduler and default configuration entries.
 */
using System.Collections.Generic;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration;

public class ProviderConfiguration : SettingsBase
{
    [Setting] public List<StartTimerConfiguration> StartTimerConfigurations { get; set; }

    [Setting] public List<TimerElapsedConfiguration> TimerElapsedConfigurations { get; set; }

    [Setting] public List<SchedulerConfiguration> SchedulerConfigurations { get; set; }

    [Setting] public List<DefaultConfiguration> DefaultConfigurations { get; set; }

    /// <summary>
    /// Every list starts empty, so code such as ActionStopTimer.SaveSettings can search and add to
    /// it without null checks.
    /// </summary>
    public ProviderConfiguration()
    {
        DefaultConfigurations = [];
        StartTimerConfigurations = [];
        TimerElapsedConfigurations = [];
        SchedulerConfigurations = [];
    }
}
