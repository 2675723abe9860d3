/*
 * Declares the stored settings of the timer, start-timer and scheduler capabilities, and view
 * models for the last two. Each view model copies a matching configuration in through its setters,
 * which raise only PropertyChanged. Save returns a new configuration of the concrete type.
 */
using System;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration;

/// <summary>
/// Timer interval in ms; AutoReset restarts the timer after it elapsed.
/// </summary>
public class TimerElapsedConfiguration : CapabilityConfigurationBase
{
    /// <summary>
    /// 60000 ms is one minute; the attribute and the initializer agree, so a new instance matches
    /// the stored default.
    /// </summary>
    [Setting(60000d)] public double Interval { get; set; } = 60000d;

    [Setting(false)] public bool AutoReset { get; set; }
}

/// <summary>
/// ResetOnExecute restarts a running timer.
/// </summary>
public class StartTimerConfiguration : CapabilityConfigurationBase
{
    [Setting(false)] public bool ResetOnExecute { get; set; }
}

/// <summary>
/// Fires every Interval seconds (aligned to Start if set) until End.
/// </summary>
public class SchedulerConfiguration : CapabilityConfigurationBase
{
    [Setting(false)] public bool IsEnabled { get; set; }

    [Setting] public DateTime? Start { get; set; }

    [Setting] public DateTime? End { get; set; }

    /// <summary>
    /// The attribute and the initializer both give 60, so a new instance and the stored default
    /// agree.
    /// </summary>
    [Setting(60d)] public double Interval { get; set; } = 60d;
}

public class StartTimerConfigurationViewModel : ProviderConfigurationViewModelBase
{
    private bool _resetOnExecute;

    public bool ResetOnExecute
    {
        get => _resetOnExecute;
        set { _resetOnExecute = value; RaisePropertyChanged(); }
    }

    public StartTimerConfigurationViewModel(StartTimerConfiguration configuration) => Update(configuration);

    /// <summary>
    /// The override narrows the return type to StartTimerConfiguration, which C# allows as a
    /// covariant return.
    /// </summary>
    public override StartTimerConfiguration Save() => new StartTimerConfiguration { ResetOnExecute = ResetOnExecute };

    public override void Update(SettingsBase settings)
    {
        // Only a StartTimerConfiguration is applied; anything else, including null, leaves
        // ResetOnExecute unchanged.
        if (settings is StartTimerConfiguration configuration)
            ResetOnExecute = configuration.ResetOnExecute;
    }
}

public class SchedulerConfigurationViewModel : ProviderConfigurationViewModelBase
{
    private bool _isEnabled;
    private DateTime? _start;
    private DateTime? _end;
    private double _interval;

    public bool IsEnabled { get => _isEnabled; set { _isEnabled = value; RaisePropertyChanged(); } }
    public DateTime? Start { get => _start; set { _start = value; RaisePropertyChanged(); } }
    public DateTime? End { get => _end; set { _end = value; RaisePropertyChanged(); } }
    public double Interval { get => _interval; set { _interval = value; RaisePropertyChanged(); } }

    /// <summary>
    /// Start and End may be null; they are copied as they are, and no order between them is checked
    /// here.
    /// </summary>
    public SchedulerConfigurationViewModel(SchedulerConfiguration configuration) => Update(configuration);

    public override SchedulerConfiguration Save() => new SchedulerConfiguration { IsEnabled = IsEnabled, Start = Start, End = End, Interval = Interval };

    public override void Update(SettingsBase settings)
    {
        if (settings is not SchedulerConfiguration configuration)
            return;
        IsEnabled = configuration.IsEnabled;
        Start = configuration.Start;
        End = configuration.End;
        Interval = configuration.Interval;
    }
}
