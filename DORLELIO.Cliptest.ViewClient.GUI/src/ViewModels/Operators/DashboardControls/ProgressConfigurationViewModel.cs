using System;
using System.Windows.Controls;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DockControlType = DORLELIO.Cliptest.Base.DataTypes.Enums.DashboardControlType;
using Orientation = System.Windows.Controls.Orientation;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls
{
    /// <summary>
    /// Configuration View Model for <see cref="ProgressControlView"/>.
    /// </summary>
    public partial class ProgressConfigurationViewModel : DockConfigurationViewModelBase
    {
        /// <summary>
        /// Backing for the <see cref="Orientation"/> property.
        /// </summary>
        private Orientation orientation;

        /// <summary>
        /// Gets or sets the orientation.
        /// </summary>
        public Orientation Orientation
        {
            get => this.orientation;
            set
            {
                var isChanged = value != this.orientation;
                if (!isChanged)
                {
                    return;
                }

                this.orientation = value;
                this.RaisePropertyChanged();
            }
        }
        
        /// <summary>
        /// Saves the settings of the Progress control.
        /// </summary>
        public ProgressControlSettings Save(Guid id)
        {
            // The orientation is stored as its enum name, "Horizontal" or "Vertical", and Update
            // parses that name back.
            return new ProgressControlSettings(this.Type, this.Orientation.ToString())
            {
                Id = id,
            };
        }

        /// <summary>
        /// Updates the settings from the given configuration.
        /// </summary>
        public void Update(ProgressControlSettings configuration)
        {
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, $"Unable to update Progress Control "
                    + $"({nameof(Views.ProgressConfigurationView)}). Configuration file is invalid.");
                return;
            }

            // If the text cannot be parsed, for example when it is null or an unknown name, the
            // current orientation is kept. TryParse also accepts numeric text, so "1" becomes
            // Vertical.
            if (System.Enum.TryParse(configuration.Orientation, out Orientation orientation))
            {
                this.Orientation = orientation;
            }

            // Type is restored even when the orientation failed to parse. Save writes this.Type
            // back out, so the control type round-trips.
            this.Type = configuration.ControlType;
        }
    }
}
