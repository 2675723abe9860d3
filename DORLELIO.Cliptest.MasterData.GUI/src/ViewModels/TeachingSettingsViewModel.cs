/*
 * Holds the four integer teaching settings of a TeachingConfig for editing. Update copies a config
 * in through the property setters, and Save builds a fresh TeachingConfig from the current values.
 * Every setter ignores unchanged values and otherwise raises PropertyChanged and sets the shared
 * SettingsViewModel.SettingsChanged flag.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes.Configs.MasterData;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels;

/// <summary>Teaching settings ViewModel.</summary>
public class TeachingSettingsViewModel : ViewModelBase
{
    private Int32 minPressDuration;
    private Int32 maxPressDuration;
    private Int32 minPressCount;
    private Int32 pressCountTimeout;

    /// <summary>Gets or sets the minimum press duration.</summary>
    public Int32 MinPressDuration
    {
        get => minPressDuration;
        set
        {
            // The same guard appears in all four setters, so only actual changes mark the settings
            // as modified.
            if (value == minPressDuration)
                return;

            minPressDuration = value;
            RaisePropertyChanged(nameof(MinPressDuration));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    /// <summary>Gets or sets the maximum press duration.</summary>
    public Int32 MaxPressDuration
    {
        get => maxPressDuration;
        set
        {
            if (value == maxPressDuration)
                return;

            maxPressDuration = value;
            RaisePropertyChanged(nameof(MaxPressDuration));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    /// <summary>Gets or sets the minimum press count.</summary>
    public Int32 MinPressCount
    {
        get => minPressCount;
        set
        {
            if (value == minPressCount)
                return;

            minPressCount = value;
            RaisePropertyChanged(nameof(MinPressCount));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    /// <summary>Gets or sets the press count timeout.</summary>
    public Int32 PressCountTimeout
    {
        get => pressCountTimeout;
        set
        {
            if (value == pressCountTimeout)
                return;

            pressCountTimeout = value;
            RaisePropertyChanged(nameof(PressCountTimeout));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    /// <summary>Updates the view model from configuration.</summary>
    public void Update(TeachingConfig config)
    {
        // Because Update goes through the setters, loading can itself set SettingsChanged: with
        // all fields at 0, loading a config whose MinPressDuration is 50 sets the flag to true,
        // while loading identical values leaves it alone.
        MinPressDuration = config.MinPressDuration;
        MaxPressDuration = config.MaxPressDuration;
        MinPressCount = config.MinPressCount;
        PressCountTimeout = config.PressCountTimeout;
    }

    /// <summary>Saves the view model to configuration.</summary>
    public TeachingConfig Save() => new()
    {
        MinPressDuration = MinPressDuration,
        MaxPressDuration = MaxPressDuration,
        MinPressCount = MinPressCount,
        PressCountTimeout = PressCountTimeout
    };
}
