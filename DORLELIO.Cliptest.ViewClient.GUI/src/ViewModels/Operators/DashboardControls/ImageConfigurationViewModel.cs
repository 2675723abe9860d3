using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.WPF.Localization;
using DockControlType = DORLELIO.Cliptest.Base.DataTypes.Enums.DashboardControlType;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls
{
    /// <summary>
    /// Configuration View Model for <see cref="ImageControlView"/>.
    /// </summary>
    public partial class ImageConfigurationViewModel : DockConfigurationViewModelBase
    {
        /// <summary>
        /// Backing for the <see cref="Path"/> property.
        /// </summary>
        private string path;

        /// <summary>
        /// Backing for the <see cref="BackgroundBrush"/> property.
        /// </summary>
        private Color backgroundBrush;

        /// <summary>
        /// Backing for the <see cref="UseStaticBackgroundColor"/> property.
        /// </summary>
        private bool useStaticBackgroundColor;

        /// <summary>
        /// Backing for the <see cref="SelectPathCommand"/> property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICommand selectPathCommand;

        /// <summary>
        /// Gets or sets the path of the image.
        /// </summary>
        public string Path
        {
            get => this.path;
            set
            {
                // Returning early on an unchanged value means PropertyChanged is raised only for
                // real changes, so bindings do not refresh needlessly. The other setters follow
                // the same rule.
                var isChanged = value != this.path;
                if (!isChanged)
                {
                    return;
                }

                this.path = value;
                this.RaisePropertyChanged();
            }
        }
        
        /// <summary>
        /// Gets or sets the background-color.
        /// </summary>
        public Color BackgroundBrush
        {
            get => this.backgroundBrush;
            set
            {
                var isChanged = value != this.backgroundBrush;
                if (!isChanged)
                {
                    return;
                }

                this.backgroundBrush = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the usage of a static background-color.
        /// </summary>
        public bool UseStaticBackgroundColor
        {
            get => this.useStaticBackgroundColor;
            set
            {
                var isChanged = value != this.useStaticBackgroundColor;
                if (!isChanged)
                {
                    return;
                }

                this.useStaticBackgroundColor = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets the open settings command.
        /// </summary>
        public ICommand SelectPathCommand
        {
            get => this.selectPathCommand;
            private set => this.selectPathCommand = value;
        }

        /// <summary>
        /// Selects a path-command execution.
        /// </summary>
        private void OpenSettingsExecuted(object obj)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = this.Path;
            openFileDialog.CheckFileExists = true;
            openFileDialog.RestoreDirectory = true;

            openFileDialog.FilterIndex = 7;
            // Each filter entry is a "label|pattern" pair. The first entry groups jpg, jpeg, png
            // and ico under one label, and each later entry lists one extension.
            openFileDialog.Filter = string.Format("{0}|*.jpg;*.jpeg;*.png;*.ico|{1} (*.jpg)|*.jpg|{2} (*.jpeg)|*.jpeg|{3} (*.png)|*.png|{4} (*.bmp)|*.bmp",
                LocalizationProvider.Instance["IDS_IMAGE_FILES_ALL_SUPPORTED"],
                LocalizationProvider.Instance["IDS_IMAGE_FILES_JPG"],
                LocalizationProvider.Instance["IDS_IMAGE_FILES_JPEG"],
                LocalizationProvider.Instance["IDS_IMAGE_FILES_PNG"],
                LocalizationProvider.Instance["IDS_IMAGE_FILES_BMP"]);

            // ShowDialog blocks until the user closes the dialog.
            var result = openFileDialog.ShowDialog();
            if (result != DialogResult.OK)
            {
                return;
            }

            // Path changes only when the user confirms with OK. Cancelling or closing the dialog
            // keeps the previous path.
            this.Path = openFileDialog.FileName;
        }

        /// <summary>
        /// Determines whether the open settings command can be executed.
        /// </summary>
        private bool OpenSettingsCanExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Saves the settings of the Image control.
        /// </summary>
        public ImageControlSettings Save(Guid id)
        {
            // Color.ToString() writes the colour in "#AARRGGBB" form, for example "#FF171717".
            // Update reads it back with ColorConverter, so a saved colour round-trips.
            return new ImageControlSettings(this.Type, this.Path)
            {
                Id = id,
                Background = this.BackgroundBrush.ToString(),
                UseStaticBackgroundColor = this.UseStaticBackgroundColor,
            };
        }

        /// <summary>
        /// Updates the settings from the given configuration.
        /// </summary>
        public void Update(ImageControlSettings configuration)
        {
            // A null configuration is logged and leaves every current value unchanged.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, $"Unable to update Image Control. Configuration file is invalid.");
                return;
            }

            this.Path = configuration.Path;
            this.Type = configuration.ControlType;

            // A null or empty Background falls back to a fixed default colour. A non-empty string
            // that is not a valid colour makes ConvertFromString throw, and then
            // UseStaticBackgroundColor is not applied.
            if (string.IsNullOrEmpty(configuration.Background))
            {
                this.BackgroundBrush = (Color)ColorConverter.ConvertFromString("#FF171717");
            }
            else
            {
                this.BackgroundBrush = (Color)ColorConverter.ConvertFromString(configuration.Background);
            }

            // This flag is restored separately from the colour, so a stored colour is kept even
            // when the flag is false.
            this.UseStaticBackgroundColor = configuration.UseStaticBackgroundColor;
        }
    }
}
