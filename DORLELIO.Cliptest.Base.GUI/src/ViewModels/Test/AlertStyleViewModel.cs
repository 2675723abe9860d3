/*
 * Editable view model for an alert style. The constructor turns an AlertStyle's color strings,
 * font name and numeric settings into WPF Color, FontFamily and typed properties. Update applies
 * another AlertStyle to the same instance, and Save converts the current values back into a new
 * AlertStyle. Setting Foreground or Background also replaces ForegroundBrush or BackgroundBrush
 * with a new SolidColorBrush, so views can bind to either the color or the brush.
 * DefaultForeground and DefaultBackground are fixed by the style given at construction, and Update
 * leaves them alone.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels.Test
{

    public class AlertStyleViewModel : Telerik.Windows.Controls.ViewModelBase
    {
        private Color _foreground;
        private Color _defaultForeground;
        private SolidColorBrush _foregroundBrush;
        private Color _background;
        private Color _defaultBackground;
        private SolidColorBrush _backgroundBrush;
        private double _fontSize;
        private double _opacity;
        private FontFamily _font;
        private int _width;
        private int _height;
        private bool _noAnimation;
        private int _duration;
        private AlertScreenPosition _position;

        public Color Foreground
        {
            get => _foreground;
            set
            {
                if (value == _foreground)
                {
                    return;
                }
                _foreground = value;
                this.RaisePropertyChanged("Foreground");
                // The brush is replaced after the Foreground notification, so ForegroundBrush
                // listeners get a second change event carrying a new brush instance.
                ForegroundBrush = new SolidColorBrush(value);
            }
        }
        /// <summary>
        /// The private setter is assigned only in the constructor, so this keeps the color the
        /// style started with.
        /// </summary>
        public Color DefaultForeground
        {
            get => _defaultForeground;
            private set
            {
                if (value == _defaultForeground)
                {
                    return;
                }
                _defaultForeground = value;
                this.RaisePropertyChanged("DefaultForeground");
            }
        }
        /// <summary>
        /// Brushes compare by reference, so assigning a new SolidColorBrush of the same color still
        /// raises a notification.
        /// </summary>
        public SolidColorBrush ForegroundBrush
        {
            get => _foregroundBrush;
            set
            {
                if (value == _foregroundBrush)
                {
                    return;
                }
                _foregroundBrush = value;
                this.RaisePropertyChanged("ForegroundBrush");
            }
        }

        public Color Background
        {
            get => _background;
            set
            {
                if (value == _background)
                {
                    return;
                }
                _background = value;
                this.RaisePropertyChanged("Background");
                // Same pattern as Foreground: each new color yields a new BackgroundBrush.
                BackgroundBrush = new SolidColorBrush(value);
            }
        }
        public Color DefaultBackground
        {
            get => _defaultBackground;
            private set
            {
                if (value == _defaultBackground)
                {
                    return;
                }
                _defaultBackground = value;
                this.RaisePropertyChanged("DefaultBackground");
            }
        }
        public SolidColorBrush BackgroundBrush
        {
            get => _backgroundBrush;
            set
            {
                if (value == _backgroundBrush)
                {
                    return;
                }
                _backgroundBrush = value;
                this.RaisePropertyChanged("BackgroundBrush");
            }
        }

        public double FontSize
        {
            get => _fontSize;
            set
            {
                if (value != _fontSize)
                {
                    _fontSize = value;
                    this.RaisePropertyChanged("FontSize");

                }
            }

        }

        public double Opacity
        {
            get => _opacity;
            set
            {
                if (value != _opacity)
                {
                    _opacity = value;
                    this.RaisePropertyChanged("Opacity");

                }
            }

        }

        public FontFamily Font
        {
            get => _font;
            set
            {
                if (value != _font)
                {
                    _font = value;
                    this.RaisePropertyChanged(nameof(Font));

                }
            }
        }

        public int Width
        {
            get => _width;
            set
            {
                if (value != _width)
                {
                    _width = value;
                    this.RaisePropertyChanged(nameof(Width));

                }
            }
        }
        public int Height
        {
            get => _height;
            set
            {
                if (value != _height)
                {
                    _height = value;
                    this.RaisePropertyChanged(nameof(Height));

                }
            }
        }

        public bool NoAnimation
        {
            get => _noAnimation;
            set
            {
                if (value != _noAnimation)
                {
                    _noAnimation = value;
                    this.RaisePropertyChanged(nameof(NoAnimation));

                }
            }
        }

        public int Duration
        {
            get => _duration;
            set
            {
                if (value != _duration)
                {
                    _duration = value;
                    this.RaisePropertyChanged(nameof(Duration));

                }
            }
        }
        public AlertScreenPosition Position
        {
            get => _position;
            set
            {
                if (value != _position)
                {
                    _position = value;
                    this.RaisePropertyChanged(nameof(Position));

                }
            }
        }

        
        public AlertStyleViewModel(AlertStyle style)
        {
            // An unparsable color string throws here, and unlike in Update nothing catches it, so
            // construction fails.
            Foreground = (Color)ColorConverter.ConvertFromString(style.Foreground);
            // Both the current and the default color come from the same string, so they are equal
            // right after construction.
            DefaultForeground = (Color)ColorConverter.ConvertFromString(style.Foreground);
            Background = (Color)ColorConverter.ConvertFromString(style.Background);
            DefaultBackground = (Color)ColorConverter.ConvertFromString(style.Background);
            FontSize = style.FontSize;
            Font = new FontFamily(style.FontName);
            Width = style.Width;
            Height = style.Height;
            // AlertStyle stores Position as an int. The cast does not check that the number names
            // a defined AlertScreenPosition member.
            Position = (AlertScreenPosition)style.Position;
            Duration = style.Duration;
            NoAnimation = style.NoAnimation;
            Opacity = style.Opacity;
        }

        /// <summary>
        /// The chained this(AlertStyle.GetErrorDefaults()) call runs before this body. The defaults
        /// are therefore loaded first, and only then does the design-mode check throw at runtime.
        /// </summary>
        public AlertStyleViewModel() : this(AlertStyle.GetErrorDefaults())
        {

            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()) == false)
                throw new Exception($"[{GetType()}] this constructor is only for design time");

        }

        /// <summary>
        /// Color.ToString writes the #AARRGGBB hex form, which ColorConverter parses back, so Save
        /// followed by Update or the constructor keeps the colors. FontName takes the Value of the
        /// first FamilyNames entry, or null if there is none.
        /// </summary>
        public AlertStyle Save()
        {
            return new AlertStyle()
            {
                Foreground = Foreground.ToString(),
                Background = Background.ToString(),
                FontSize = FontSize,
                FontName = Font.FamilyNames.FirstOrDefault().Value,
                Width = Width,
                Height = Height,
                Position = (int)Position,
                Duration = Duration,
                NoAnimation = NoAnimation,
                Opacity = Opacity,
            };
        }

        /// <summary>
        /// Properties are assigned in order inside one try. If Background fails to parse, the
        /// exception is logged, Foreground already holds the new color, and everything after it
        /// keeps its previous value.
        /// </summary>
        public void Update(AlertStyle style)
        {
            try
            {
                Foreground = (Color)ColorConverter.ConvertFromString(style.Foreground);
                Background = (Color)ColorConverter.ConvertFromString(style.Background);
                FontSize = style.FontSize;
                Font = new FontFamily(style.FontName);
                Width = style.Width;
                Height = style.Height;
                Position = (AlertScreenPosition)style.Position;
                Duration = style.Duration;
                NoAnimation = style.NoAnimation;
                Opacity = style.Opacity;
            }
            catch (Exception e)
            {
                Logger.Log(DataTypes.Enums.LogLevels.Error, e);
            }
        }
    }
}
