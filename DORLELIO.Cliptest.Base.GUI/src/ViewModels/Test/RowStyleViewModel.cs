/*
 * Bindable form of a ClientSettings.RowStyle: colors, font, size, diameter, opacity and image
 * layout for a row, plus preview text. Setting a color also builds a matching SolidColorBrush,
 * setting FontSize derives FontSizeUi and RowHeight, and setting Diameter derives HalfDiameter.
 * The style constructor parses the stored color strings and keeps them as defaults. Save turns the
 * current values back into a RowStyle, and Update applies another one, logging instead of throwing
 * when a step fails.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels.Test
{
    public class RowStyleViewModel:ViewModelBase
    {
        private Color _foreground;
        private Color _defaultForeground;
        private SolidColorBrush _foregroundBrush;

        public Color Foreground
        {
            get => _foreground;
            set
            {
                if (value == _foreground) return;
                _foreground = value;
                RaisePropertyChanged(nameof(Foreground));
                // A new brush on each change keeps ForegroundBrush in step with Foreground;
                // listeners see Foreground's change before the brush's.
                ForegroundBrush = new(value);
            }
        }

        /// <summary>
        /// Private setter: only the style constructor fills it, so it holds the color as first
        /// loaded and Update leaves it alone.
        /// </summary>
        public Color DefaultForeground
        {
            get => _defaultForeground;
            private set
            {
                if (value == _defaultForeground) return;
                _defaultForeground = value;
                RaisePropertyChanged(nameof(DefaultForeground));
            }
        }

        public SolidColorBrush ForegroundBrush
        {
            get => _foregroundBrush;
            set
            {
                // Reference comparison, so any new brush instance counts as a change.
                if (value == _foregroundBrush) return;
                _foregroundBrush = value;
                RaisePropertyChanged(nameof(ForegroundBrush));
            }
        }

        private Color _background;
        private Color _defaultBackground;
        private SolidColorBrush _backgroundBrush;

        public Color Background
        {
            get => _background;
            set
            {
                if (value == _background) return;
                _background = value;
                RaisePropertyChanged(nameof(Background));
                // Same pattern as Foreground: the brush follows the color.
                BackgroundBrush = new(value);
            }
        }

        /// <summary>
        /// Set once by the style constructor; Update does not change it.
        /// </summary>
        public Color DefaultBackground
        {
            get => _defaultBackground;
            private set
            {
                if (value == _defaultBackground) return;
                _defaultBackground = value;
                RaisePropertyChanged(nameof(DefaultBackground));
            }
        }

        public SolidColorBrush BackgroundBrush
        {
            get => _backgroundBrush;
            set
            {
                if (value == _backgroundBrush) return;
                _backgroundBrush = value;
                RaisePropertyChanged(nameof(BackgroundBrush));
            }
        }

        private double _fontSize;
        private double _rowHeight;
        private double _fontSizeUi;
        private double _opacity;
        private ImageLayoutContentType _imageLayoutContentType;
        private FontFamily _font;
        private string _previewText;
        private double _diameter;
        private double _halfDiameter;


        public double FontSize
        {
            get => _fontSize;
            set
            {
                if (value == _fontSize) return;
                _fontSize = value;
                // Derived values: FontSize 20 gives FontSizeUi 0.2 and RowHeight 40, and both are
                // raised before FontSize itself.
                FontSizeUi = value / 100;
                RowHeight = value * 2;
                RaisePropertyChanged(nameof(FontSize));
            }
        }

        /// <summary>
        /// Set by FontSize to twice its value; a direct set is overwritten on the next FontSize
        /// change.
        /// </summary>
        public double RowHeight
        {
            get => _rowHeight;
            set
            {
                if (value == _rowHeight) return;
                _rowHeight = value;
                RaisePropertyChanged(nameof(RowHeight));
            }
        }

        /// <summary>
        /// Also settable directly, in which case it stops following FontSize until FontSize next
        /// changes.
        /// </summary>
        public double FontSizeUi
        {
            get => _fontSizeUi;
            set{
                if (value == _fontSizeUi) return;
                _fontSizeUi = value;
                RaisePropertyChanged(nameof(FontSizeUi));
            }
        }

        public Double Opacity
        {
            get => _opacity;
            set {
				if (value != _opacity) {
					_opacity = value;
					RaisePropertyChanged(nameof(Opacity));
				}
			}
        }

        public ImageLayoutContentType ImageLayoutContentType
        {
            get => _imageLayoutContentType;
            set
            {
                if (value == _imageLayoutContentType) return;
                _imageLayoutContentType = value;
                RaisePropertyChanged(nameof(ImageLayoutContentType));
            }
        }

        public FontFamily Font
        {
            get => _font;
            set{
                if (value == _font) return;
                _font = value;
                RaisePropertyChanged(nameof(Font));
            }
        }

        public string PreviewText
        {
            get => _previewText;
            set
            {
                if (value == _previewText) return;
                _previewText = value;
                RaisePropertyChanged(nameof(PreviewText));
            }
        }

        public double Diameter
        {
            get => _diameter;
            set
            {
                // Values closer than double.Epsilon count as equal, which in effect skips only an
                // identical value.
                if (Math.Abs(value - _diameter) < double.Epsilon)
                    return;
                _diameter = value;
                RaisePropertyChanged(nameof(Diameter));
                // HalfDiameter follows every Diameter change, for example 24 gives 12, and is
                // raised after Diameter.
                HalfDiameter = Diameter / 2;
            }
        }

        public double HalfDiameter
        {
            get => _halfDiameter;
            set
            {
                if (Math.Abs(value - _halfDiameter) < double.Epsilon)
                    return;
                _halfDiameter = value;
                RaisePropertyChanged(nameof(HalfDiameter));
            }
        }

        /// <summary>
        /// mainly used for the live preview
        /// </summary>
        /// <param name="style"></param>
        /// <param name="previewText"></param>
        public RowStyleViewModel(ClientSettings.RowStyle style, string previewText)
        {
            // An unparsable color string throws out of this constructor, whereas Update catches
            // the same failure.
            Foreground = (Color)ColorConverter.ConvertFromString(style.Foreground);
            // Parsed a second time into the default, which stays fixed while Foreground may later
            // change.
            DefaultForeground = (Color)ColorConverter.ConvertFromString(style.Foreground);
            Background = (Color)ColorConverter.ConvertFromString(style.Background);
            DefaultBackground = (Color)ColorConverter.ConvertFromString(style.Background);

            FontSize = style.FontSize;
            Font = new(style.FontName);
            Diameter = style.Diameter;
            Opacity = style.Opacity;
            ImageLayoutContentType = style.ImageLayoutContentType;
            PreviewText = previewText;
        }

        /// <summary>
        /// Design-time only: it first builds from the RowStyle defaults with the preview text
        /// "Preview", then throws outside the designer.
        /// </summary>
        public RowStyleViewModel() : this(ClientSettings.RowStyle.GetDefaults(), "Preview")
        {
            if (!DesignerProperties.GetIsInDesignMode(new()))
                throw new Exception(
                    $"[{GetType()}] this constructor is only for design time");
        }

        public ClientSettings.RowStyle Save()
        {
            // Color.ToString yields a hex string that ColorConverter can parse again. The font
            // name is the first entry of the family's FamilyNames, or null if there is none.
            ClientSettings.RowStyle ret = new()
            {
                Foreground = Foreground.ToString(),
                Background = Background.ToString(),
                FontSize = FontSize,
                FontName = Font.FamilyNames.FirstOrDefault().Value,
                Diameter = Diameter,
                Opacity = Opacity,
                ImageLayoutContentType = ImageLayoutContentType
            };

            return ret;
        }

        public void Update(ClientSettings.RowStyle style)
        {
            // Assignments run in order, so if one throws, those before it stay applied and the
            // rest are skipped; the error is logged, not rethrown.
            try
            {
                Foreground = (Color)ColorConverter.ConvertFromString(style.Foreground);
                Background = (Color)ColorConverter.ConvertFromString(style.Background);

                FontSize = style.FontSize;
                Font = new(style.FontName);
                Diameter = style.Diameter;
                Opacity = style.Opacity;
                ImageLayoutContentType = style.ImageLayoutContentType;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }
    }
}
