/*
 * Exposes a RowStyle settings record as bindable properties for editing how a row looks: colors
 * with brushes, font, size, opacity, a diameter, an image layout content type and a preview text.
 * The constructor copies a style in and records its colors as defaults. Update reloads the styled
 * values without touching the defaults or the preview text, and Save writes a new RowStyle.
 * FontSize drives FontSizeUi and RowHeight, and Diameter drives HalfDiameter. Most setters set
 * SettingsViewModel.SettingsChanged, but the brushes, default colors, FontSizeUi, HalfDiameter and
 * PreviewText do not.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public class RowStyleViewModel : ViewModelBase
    {
        #region Properties
        #region Foreground

        private System.Windows.Media.Color _foreground;

        public System.Windows.Media.Color Foreground
        {
            get => _foreground;
            set
            {
                if (value == _foreground)
                    return;

                _foreground = value;
                RaisePropertyChanged(nameof(Foreground));
                // A new brush is created on each change so that bindings to ForegroundBrush see a
                // new reference.
                ForegroundBrush = new SolidColorBrush(value);
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #region DefaultForeground
        private System.Windows.Media.Color _defaultForeground;
        /// <summary>
        /// Set only by the constructor, so it keeps the color from creation through later calls to
        /// Update. Save does not write it.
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

        public System.Windows.Media.Color Background
        {
            get => _background;
            set
            {
                if (value == _background)
                    return;

                _background = value;
                RaisePropertyChanged(nameof(Background));
                // Mirrors Foreground: a fresh BackgroundBrush and the SettingsChanged flag on each
                // real change.
                BackgroundBrush = new SolidColorBrush(value);
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #region DefaultBackground

        private System.Windows.Media.Color _defaultBackground;

        /// <summary>
        /// Constructor-only, like DefaultForeground; survives Update and is not saved.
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
                if (value == _fontSize)
                    return;

                _fontSize = value;
                // Derived values are set before FontSize's own notification is raised. Example:
                // FontSize 1200 gives FontSizeUi 12 and RowHeight 2400.
                FontSizeUi = value / 100;
                RowHeight = value * 2;
                RaisePropertyChanged(nameof(FontSize));
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #region RowHeight

        private double _rowHeight;

        /// <summary>
        /// The setter is public and marks settings as changed, but RowHeight is neither saved nor
        /// loaded. A directly assigned value is overwritten on the next real FontSize change.
        /// </summary>
        public double RowHeight
        {
            get => _rowHeight;
            set
            {
                if (value == _rowHeight)
                    return;

                _rowHeight = value;
                RaisePropertyChanged(nameof(RowHeight));
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #region FontSizeUi

        private double _fontSizeUi;

        /// <summary>
        /// Derived only from FontSize and never saved, so it does not set SettingsChanged.
        /// </summary>
        public double FontSizeUi
        {
            get => _fontSizeUi;
            set
            {
                if (value == _fontSizeUi)
                    return;

                _fontSizeUi = value;
                RaisePropertyChanged(nameof(FontSizeUi));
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

        #region ImageLayoutContentType

        private ImageLayoutContentType _imageLayoutContentType;

        public ImageLayoutContentType ImageLayoutContentType
        {
            get => _imageLayoutContentType;
            set
            {
                if (value == _imageLayoutContentType)
                    return;

                _imageLayoutContentType = value;
                RaisePropertyChanged(nameof(ImageLayoutContentType));
                SettingsViewModel.SettingsChanged = true;
            }
        }

        #endregion

        #region Font

        private FontFamily _font;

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

        #region PreviewText

        /// <summary>
        /// Supplied by the constructor's caller, not by the style. Save and Update leave it out.
        /// </summary>
        private string _previewText;

        public string PreviewText
        {
            get => _previewText;
            set
            {
                if (value == _previewText)
                    return;

                _previewText = value;
                RaisePropertyChanged(nameof(PreviewText));
            }
        }

        #endregion

        #region Diameter

        private double _diameter;

        public double Diameter
        {
            get => _diameter;
            set
            {
                // double.Epsilon is the smallest positive double, so this guard skips only values
                // that are exactly equal to the current one.
                if (Math.Abs(value - _diameter) < double.Epsilon)
                    return;

                _diameter = value;
                RaisePropertyChanged(nameof(Diameter));
                SettingsViewModel.SettingsChanged = true;

                // Updated after Diameter's notification. Example: Diameter 20 gives HalfDiameter
                // 10.
                HalfDiameter = Diameter / 2;
            }
        }

        #endregion

        #region HalfDiameter

        private double _halfDiameter;

        /// <summary>
        /// Public but derived; a direct assignment is not saved and is replaced on the next
        /// Diameter change.
        /// </summary>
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

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Assigning through the setters also fills the derived values: FontSizeUi, RowHeight,
        /// HalfDiameter and the two brushes.
        /// </summary>
        public RowStyleViewModel(RowStyle style, string previewText)
        {
            Foreground = style.Foreground;
            DefaultForeground = style.Foreground;
            Background = style.Background;
            DefaultBackground = style.Background;
            FontSize = style.FontSize;
            Font = new FontFamily(style.FontName);
            Diameter = style.Diameter;
            Opacity = style.Opacity;
            ImageLayoutContentType = style.ImageLayoutContentType;

            PreviewText = previewText;

        }

        /// <summary>
        /// The chained constructor runs first with the default style, then this body throws at run
        /// time, so only a designer host gets an instance.
        /// </summary>
        public RowStyleViewModel() : this(RowStyle.GetDefaults(), "Preview")
        {
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                throw new Exception($"[{GetType()}] this constructor is only for design time");
        }
        #endregion

        /// <summary>
        /// Returns a new RowStyle. RowHeight, FontSizeUi, HalfDiameter, the default colors and
        /// PreviewText are not written. FontName is the first name in the font's language-keyed
        /// dictionary, or null if that dictionary is empty.
        /// </summary>
        public RowStyle Save()
        {
            var model = new RowStyle
            {
                Foreground = Foreground,
                Background = Background,
                FontSize = FontSize,
                FontName = Font.FamilyNames.FirstOrDefault().Value,
                Diameter = Diameter,
                Opacity = Opacity,
                ImageLayoutContentType = ImageLayoutContentType,
            };
            return model;
        }

        /// <summary>
        /// Assigns in order and logs exceptions without rethrowing. A null FontName throws at the
        /// FontFamily step, after the colors and FontSize have changed, so Diameter, Opacity and
        /// ImageLayoutContentType keep their old values.
        /// </summary>
        public void Update(RowStyle style)
        {
            try
            {
                Foreground = style.Foreground;
                Background = style.Background;
                FontSize = style.FontSize;
                Font = new FontFamily(style.FontName);
                Diameter = style.Diameter;
                Opacity = style.Opacity;
                ImageLayoutContentType = style.ImageLayoutContentType;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }
    }
}
