/*
 * Holds the clip positioning display settings (diameter, content type, colours, font size and
 * opacity) as bindable properties that raise PropertyChanged when they change. Update fills the
 * properties from a ClipPositioningConfig and parses its colour strings into WPF colours. Save
 * writes the current values into a new config and turns the colours back into text.
 */
using DORLELIO.Cliptest.Base.DataTypes.Configs.MasterData;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System.Windows.Media;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public class ClipPositioningSettingsViewModel : Base.GUI.ViewModels.ViewModelBase
    {
        private double _diameter;
        public double Diameter
        {
            get => _diameter;
            set
            {
                // Assigning the value the property already holds raises no PropertyChanged, so an
                // Update that repeats the current settings sends no notifications for those
                // properties.
                if (value != _diameter)
                {
                    _diameter = value;
                    base.RaisePropertyChanged(nameof(Diameter));
                }
            }
        }
        private double _opacity;
        public double Opacity
        {
            get => _opacity;
            set
            {
                if (value != _opacity)
                {
                    _opacity = value;
                    base.RaisePropertyChanged(nameof(Opacity));
                }
            }
        }
        private double _fontSize;
        public double FontSize
        {
            get => _fontSize;
            set
            {
                if (value != _fontSize)
                {
                    _fontSize = value;
                    base.RaisePropertyChanged(nameof(FontSize));
                }
            }
        }
        private ImageLayoutContentType _contentType;
        public ImageLayoutContentType ContentType
        {
            get => _contentType;
            set
            {
                if (value != _contentType)
                {
                    _contentType = value;
                    base.RaisePropertyChanged(nameof(ContentType));
                }
            }
        }

        private System.Windows.Media.Color _background;
        public System.Windows.Media.Color Background
        {
            get => _background;
            set
            {
                if (value != _background)
                {
                    _background = value;
                    base.RaisePropertyChanged(nameof(Background));
                }
            }
        }

        System.Windows.Media.Color _foreground;
        public System.Windows.Media.Color Foreground
        {
            get => _foreground;
            set
            {
                if (value != _foreground)
                {
                    _foreground = value;
                    base.RaisePropertyChanged(nameof(Foreground));
                }
            }
        }
        /// <summary>
        /// A null config leaves every property unchanged. Otherwise each property is set one at a
        /// time, so bound views are notified once for each value that actually changes.
        /// </summary>
        public void Update(ClipPositioningConfig config)
        {
            if (config != null)
            {
                this.Diameter = config.Diameter;
                this.ContentType = config.ContentType;

                // ConvertFromString reads colour text such as a named colour or a "#AARRGGBB" hex
                // value. If the result is not a Color, Background keeps its previous value.
                object cvtResult = System.Windows.Media.ColorConverter.ConvertFromString(config.Background);
                if (cvtResult is System.Windows.Media.Color)
                {
                    System.Windows.Media.Color c = (System.Windows.Media.Color)cvtResult;
                    this.Background = c;
                }

                // Same conversion as for Background. A result that is not a Color leaves
                // Foreground unchanged.
                cvtResult = System.Windows.Media.ColorConverter.ConvertFromString(config.Foreground);
                if (cvtResult is System.Windows.Media.Color)
                {
                    System.Windows.Media.Color c = (System.Windows.Media.Color)cvtResult;
                    this.Foreground = c;
                }
                this.FontSize = config.FontSize;
                this.Opacity = config.Opacity;


            }

        }

        /// <summary>
        /// Builds a new config each time, so the caller owns the result and later edits to this
        /// view model do not change it.
        /// </summary>
        public ClipPositioningConfig Save()
        {
            return new ClipPositioningConfig
            {
                Diameter = Diameter,
                ContentType = ContentType,
                Background = Background.ToString(),
                Foreground = Foreground.ToString(),
                Opacity = Opacity,
                FontSize = FontSize

            };
        }
    }
}
