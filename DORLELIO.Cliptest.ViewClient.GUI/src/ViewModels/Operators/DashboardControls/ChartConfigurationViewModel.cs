/*
 * Holds the editable colours and background mode of a chart dashboard control for a configuration
 * dialog and maps them to and from ChartControlSettings. Update copies a stored settings object
 * into the properties, each setter notifies bindings only on a real change, and Save packs the
 * current values plus the caller's id into a new settings object. Colours are kept as Color values
 * here and as strings in the settings.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Windows.Media;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls
{
    public partial class ChartConfigurationViewModel : DockConfigurationViewModelBase
    {
        private Color backgroundBrush;
        private Color foregroundBrush;
        private bool useStaticBackgroundColor;

        public Color BackgroundBrush
        {
            get => backgroundBrush;
            set
            {
                bool raised = value != backgroundBrush;

                if (!raised)
                {
                    return;
                }

                backgroundBrush = value;

                base.RaisePropertyChanged(nameof(BackgroundBrush));

            }
        }

        public Color ForegroundBrush
        {
            get => foregroundBrush;
            set
            {
                bool raised = value != foregroundBrush;

                if (!raised)
                {
                    return;
                }

                foregroundBrush = value;

                base.RaisePropertyChanged(nameof(ForegroundBrush));

            }
        }

        public bool UseStaticBackgroundColor
        {
            get => useStaticBackgroundColor;
            set
            {
                bool raised = value != useStaticBackgroundColor;

                if (!raised)
                {
                    return;
                }

                useStaticBackgroundColor = value;

                base.RaisePropertyChanged(nameof(UseStaticBackgroundColor));

            }
        }

        public ChartControlSettings Save(Guid id)
        {
            // Both colours go out as their Color.ToString() text, such as "#FFFFFFFF" for white,
            // the form Update reads back.
            return new ChartControlSettings(Type, UseStaticBackgroundColor
                , BackgroundBrush.ToString(), ForegroundBrush.ToString())
            {
                Id = id
            };
        }

        public void Update(ChartControlSettings configuration)
        {
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, "a");
                return;
            }

            // Missing colours get defaults, a black background and a white foreground, so a
            // settings object with empty strings still yields a usable chart.
            BackgroundBrush = (Color)ColorConverter.ConvertFromString(string.IsNullOrEmpty(configuration.Background) 
                ? "#000000"
                : configuration.Background);
            ForegroundBrush = (Color)ColorConverter.ConvertFromString(string.IsNullOrEmpty(configuration.Foreground)
                ? "#FFFFFF"
                : configuration.Foreground);
            UseStaticBackgroundColor = configuration.UseStaticBackgroundColor;
            // Type is restored from the stored ControlType, so a later Save writes the same
            // control type back.
            Type = configuration.ControlType;
        }
    }
}
