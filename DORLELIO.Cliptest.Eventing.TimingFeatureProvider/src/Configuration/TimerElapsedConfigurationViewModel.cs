using System.Collections.ObjectModel;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Enums;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration;

/// <summary>
/// Represents the view model for the timer elapsed configuration.
/// </summary>
public class TimerElapsedConfigurationViewModel : ProviderConfigurationViewModelBase
{
    #region Private Fields

    private int _interval;
    private TimeUnit _timeUnit;
    private ObservableCollection<TimeUnit> _timeUnits;
    private bool _autoReset;

    #endregion

    #region Public Properties

    /// <summary>
    /// Interval in ms.
    /// </summary>
    private double ConfiguredInterval
    {
        // Converts to milliseconds: an Interval of 5 in Minutes gives 5 * 60 * 1000 = 300000.
        get => Interval * (int)TimeUnit * 1000;
        set
        {
            // Picks the largest unit that divides the value into whole units. For example,
            // 90000 ms is 90 s, which gives Seconds and an Interval of 90.
            var sec = value / 1000;

            if (sec >= (int)TimeUnit.Days && sec % (int)TimeUnit.Days == 0)
                TimeUnit = TimeUnit.Days;
            else if (sec >= (int)TimeUnit.Hours && sec % (int)TimeUnit.Hours == 0)
                TimeUnit = TimeUnit.Hours;
            else if (sec >= (int)TimeUnit.Minutes && sec % (int)TimeUnit.Minutes == 0)
                TimeUnit = TimeUnit.Minutes;
            else
                TimeUnit = TimeUnit.Seconds;

            // This must run after TimeUnit is set, because it divides by the unit just chosen.
            Interval = (int)sec / (int)TimeUnit;
        }
    }

    public int Interval
    {
        get => _interval;
        set
        {
            if (value == _interval) return;
            _interval = value;
            RaisePropertyChanged(nameof(Interval));
        }
    }

    public TimeUnit TimeUnit
    {
        get => _timeUnit;
        set
        {
            if (value == _timeUnit) return;
            _timeUnit = value;
            RaisePropertyChanged(nameof(TimeUnit));
        }
    }

    public ObservableCollection<TimeUnit> TimeUnits
    {
        get => _timeUnits;
        set
        {
            if (Equals(value, _timeUnits)) return;
            _timeUnits = value;
            RaisePropertyChanged(nameof(TimeUnits));
        }
    }

    public bool AutoReset
    {
        get => _autoReset;
        set
        {
            if (value == _autoReset) return;
            _autoReset = value;
            RaisePropertyChanged(nameof(AutoReset));
        }
    }

    #endregion

    #region ctor

    public TimerElapsedConfigurationViewModel()
    {
        // The list of units is filled before the defaults are applied, so the chosen unit is among
        // the offered ones.
        TimeUnits =
        [
            TimeUnit.Seconds,
            TimeUnit.Minutes,
            TimeUnit.Hours,
            TimeUnit.Days
        ];

        // Update runs even if loading the defaults reported an error. Update logs settings of any
        // other type.
        var config = SettingsBase.GetDefaults<TimerElapsedConfiguration>(out var error);
        if (error != null)
            Logger.Log(Base.DataTypes.Enums.LogLevels.Error, error);

        Update(config);
    }

    /// <summary>
    /// The chained constructor applies the defaults first, and the given configuration then
    /// overwrites them.
    /// </summary>
    public TimerElapsedConfigurationViewModel(TimerElapsedConfiguration configuration) : this()
    {
        Update(configuration);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Save the data of the current configuration control object to the settings.
    /// </summary>
    /// <returns>Returns the settings.</returns>
    public override SettingsBase Save()
    {
        // Stores the interval in milliseconds, the same form Update reads back.
        return new TimerElapsedConfiguration
        {
            Interval = ConfiguredInterval,
            AutoReset = AutoReset
        };
    }

    /// <summary>
    /// Update the configuration control object with the data of the current settings.
    /// </summary>
    /// <param name="settings">The settings with the data to update the current configuration control object.</param>
    public sealed override void Update(SettingsBase settings)
    {
        // Sealed, so the call from the constructor never reaches a subclass override. Settings of
        // any other type, or null, leave the current values unchanged.
        if (settings is TimerElapsedConfiguration configuration)
        {
            ConfiguredInterval = configuration.Interval;
            AutoReset = configuration.AutoReset;
        }
        else
        {
            Logger.Log(Base.DataTypes.Enums.LogLevels.Error,
                "Could not update TimerElapsedConfigurationViewModel. settings is null");
        }
    }

    #endregion
}
