/*
 * Holds the editable background settings of an animation dashboard control for a configuration
 * dialog and maps them to and from AnimationControlSettings. Update fills the properties from
 * stored settings, the dialog binds to them, and Save builds a new settings object tagged with the
 * caller's id. Colours are Color values here but strings in the settings.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Windows.Media;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls
{
    public class AnimationConfigurationViewModel : DockConfigurationViewModelBase
    {
        private Color backgroundBrush;
        private bool useStaticBackgroundColor;

        public Color BackgroundBrush
        {
            get => backgroundBrush;
            set
            {
                // Assigning the same colour again returns early, so bindings are not notified of
                // writes that change nothing.
                bool raised = value != backgroundBrush;

                if (!raised)
                {
                    return;
                }

                backgroundBrush = value;

                base.RaisePropertyChanged(nameof(BackgroundBrush));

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

        public AnimationControlSettings Save(Guid id)
        {
            // The colour is stored as its WPF text form, e.g. opaque black becomes "#FF000000",
            // which Update can parse back.
            return new AnimationControlSettings(Type, UseStaticBackgroundColor
                , BackgroundBrush.ToString())
            {
                Id = id
            };
        }

        public void Update(AnimationControlSettings configuration)
        {
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, "a");
                return;
            }

            // A null or empty Background falls back to black "#000000"; a non-empty string the
            // converter cannot parse makes it throw.
            BackgroundBrush = (Color)ColorConverter.ConvertFromString(string.IsNullOrEmpty(configuration.Background) 
                ? "#000000"
                : configuration.Background);

            UseStaticBackgroundColor = configuration.UseStaticBackgroundColor;

        }
    }
}
