/*
 * Exposes an AlertStyle settings record as bindable properties for an alert appearance editor. The
 * constructor copies a style in and also records its two colors as defaults. Update later reloads
 * values into the same instance without touching those defaults, and Save builds a new AlertStyle
 * from the current values. Every editable setter returns early on an equal value; otherwise it
 * raises change notification and sets SettingsViewModel.SettingsChanged. Because of this,
 * construction and Update also flag settings as changed whenever they alter any value. The color
 * setters also replace the matching brush so that views can bind to brushes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public class AlertStyleViewModel : ViewModelBase
    {
        #region Properties

        #region Foreground

        /// <summary>
        /// Backing field for the alert text color. It starts at default(Color) until the
        /// constructor assigns the style's value.
        /// </summary>
        private System.Windows.Media.Color _foreground;

        public System.Windows.Media.Color Foreground
        {
            get => _foreground;
            set
            {
                // The early return skips the notification, the new brush and the SettingsChanged
                // flag when the color is unchanged.
                if (value == _foreground)
                    return;

                _foreground = value;
                RaisePropertyChanged(nameof(Foreground));
                // A new brush object is created on every change, so anything bound to
                // ForegroundBrush receives a new reference and redraws.
                ForegroundBrush = new SolidColorBrush(value);
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #region DefaultForeground

        private System.Windows.Media.Color _defaultForeground;

        /// <summary>
        /// The setter is private and only the constructor calls it, so this keeps the color the
        /// instance was created with, even after Update. Save does not write it.
        /// </summary>
        public System.Windows.Media.Color DefaultForeground
        {
            get => _defaultForeground;
            private set
            {
                if (value == _defaultForeground)
                    return;

                _defaultForeground = value;
                RaisePropertyChanged(nameof(DefaultForeground));
            }
        }

        #endregion

        #region ForegroundBrush

        private SolidColorBrush _foregroundBrush;

        /// <summary>
        /// The comparison is by brush reference, so only assigning the very same brush instance is
        /// skipped.
        /// </summary>
        public SolidColorBrush ForegroundBrush
        {
            get => _foregroundBrush;
            set
            {
                if (value == _foregroundBrush)
                    return;

                _foregroundBrush = value;
                RaisePropertyChanged(nameof(ForegroundBrush));
            }
        }

        #endregion

        #region Background

        private System.Windows.Media.Color _background;

        /// <summary>
        /// Background works the same way as Foreground: an equality guard, a notification, a fresh
        /// BackgroundBrush and the SettingsChanged flag.
        /// </summary>
        public System.Windows.Media.Color Background
        {
            get => _background;
            set
            {
                if (value == _background)
                    return;

                _background = value;
                RaisePropertyChanged(nameof(Background));
                BackgroundBrush = new SolidColorBrush(value);
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #region DefaultBackground

        private System.Windows.Media.Color _defaultBackground;

        /// <summary>
        /// Set only in the constructor, like DefaultForeground, so it survives Update and is not
        /// written by Save.
        /// </summary>
        public System.Windows.Media.Color DefaultBackground
        {
            get => _defaultBackground;
            private set
            {
                if (value == _defaultBackground)
                    return;

                _defaultBackground = value;
                RaisePropertyChanged(nameof(DefaultBackground));
            }
        }

        #endregion

        #region BackgroundBrush

        private SolidColorBrush _backgroundBrush;

        public SolidColorBrush BackgroundBrush
        {
            get => _backgroundBrush;
            set
            {
                if (value == _backgroundBrush)
                    return;

                _backgroundBrush = value;
                RaisePropertyChanged(nameof(BackgroundBrush));
            }
        }

        #endregion

        #region FontSize

        private double _fontSize;

        public double FontSize
        {
            get => _fontSize;
            set
            {
                // Uses exact double comparison, so only bit-identical values skip the update.
                if (value == _fontSize)
                    return;

                _fontSize = value;
                RaisePropertyChanged(nameof(FontSize));
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #region Opacity

        private double _opacity;

        public double Opacity
        {
            get => _opacity;
            set
            {
                if (value == _opacity)
                    return;

                _opacity = value;
                RaisePropertyChanged(nameof(Opacity));
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #region Font

        private FontFamily _font;

        /// <summary>
        /// Save reads the name back from this object's FamilyNames rather than from a stored
        /// string.
        /// </summary>
        public FontFamily Font
        {
            get => _font;
            set
            {
                if (value == _font)
                    return;

                _font = value;
                RaisePropertyChanged(nameof(Font));
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #region Width

        private int _width;

        public int Width
        {
            get => _width;
            set
            {
                if (value == _width)
                    return;

                _width = value;
                RaisePropertyChanged(nameof(Width));
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #region Height

        private int _height;

        public int Height
        {
            get => _height;
            set
            {
                if (value == _height)
                    return;

                _height = value;
                RaisePropertyChanged(nameof(Height));
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #region NoAnimation

        private bool _noAnimation;

        public bool NoAnimation
        {
            get => _noAnimation;
            set
            {
                if (value == _noAnimation)
                    return;

                _noAnimation = value;
                RaisePropertyChanged(nameof(NoAnimation));
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #region Duration

        private int _duration;

        public int Duration
        {
            get => _duration;
            set
            {
                if (value == _duration)
                    return;

                _duration = value;
                RaisePropertyChanged(nameof(Duration));
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #region Position

        private AlertScreenPosition _position;

        public AlertScreenPosition Position
        {
            get => _position;
            set
            {
                if (value == _position)
                    return;

                _position = value;
                RaisePropertyChanged(nameof(Position));
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #endregion

        #region Constructors

        public AlertStyleViewModel(AlertStyle style)
        {
            Foreground = style.Foreground;
            DefaultForeground = style.Foreground;
            Background = style.Background;
            DefaultBackground = style.Background;
            FontSize = style.FontSize;
            // Builds a FontFamily from the stored name. A null name makes the FontFamily
            // constructor throw ArgumentNullException.
            Font = new FontFamily(style.FontName);
            Width = style.Width;
            Height = style.Height;
            // The style stores the position as an int. The cast accepts any int, including values
            // that match no named AlertScreenPosition.
            Position = (AlertScreenPosition)style.Position;
            Duration = style.Duration;
            NoAnimation = style.NoAnimation;
            Opacity = style.Opacity;
        }

        /// <summary>
        /// The chained constructor runs first with the error defaults, so at run time this body
        /// throws only after a full instance has been built. Only a designer host gets a usable
        /// object.
        /// </summary>
        public AlertStyleViewModel() : this(AlertStyle.GetErrorDefaults())
        {
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                throw new Exception($"[{GetType()}] this constructor is only for design time");
        }

        #endregion

        /// <summary>
        /// Returns a fresh AlertStyle and leaves this instance unchanged. FontName comes from the
        /// first entry of the font's language-keyed name dictionary; if that dictionary is empty,
        /// FirstOrDefault yields a default pair whose Value is null. The default colors are not
        /// written.
        /// </summary>
        public AlertStyle Save()
        {
            var model = new AlertStyle
            {
                Foreground = Foreground,
                Background = Background,
                FontSize = FontSize,
                FontName = Font.FamilyNames.FirstOrDefault().Value,
                Width = Width,
                Height = Height,
                Position = (int)Position,
                Duration = Duration,
                NoAnimation = NoAnimation,
                Opacity = Opacity,
            };
            return model;
        }

        /// <summary>
        /// Assigns the fields in a fixed order and logs any exception instead of rethrowing it. A
        /// failure part way leaves a partial update. For example, a null FontName throws at the
        /// FontFamily step after Foreground, Background and FontSize have already changed, while
        /// Width through Opacity keep their old values. A null style fails on the first line and
        /// changes nothing.
        /// </summary>
        public void Update(AlertStyle style)
        {
            try
            {
                Foreground = style.Foreground;
                Background = style.Background;
                FontSize = style.FontSize;
                Font = new FontFamily(style.FontName);
                Width = style.Width;
                Height = style.Height;
                Position = (AlertScreenPosition)style.Position;
                Duration = style.Duration;
                NoAnimation = style.NoAnimation;
                Opacity = style.Opacity;

            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging, so callers cannot tell that the update
                // was incomplete.
                Logger.Log(LogLevels.Error, ex);
            }
        }
    }
}
