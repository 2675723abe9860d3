// The maker's FontAwesome library (missing from the first commit): an Image that shows one icon of the Font Awesome font.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.fontawesome.io/icons/", "DORLELIO.Library.FontAwesome.WPF")]

namespace DORLELIO.Library.FontAwesome.WPF
{
    /// <summary>
    /// Draws the chosen icon as vector geometry into the inherited Source, and rebuilds it whenever
    /// Icon or Foreground changes.
    /// </summary>
    public class ImageAwesome : Image
    {
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(nameof(Icon), typeof(FontAwesomeIcon),
            typeof(ImageAwesome), new PropertyMetadata(FontAwesomeIcon.None, OnIconChanged));

        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register(nameof(Foreground), typeof(Brush),
            typeof(ImageAwesome), new PropertyMetadata(Brushes.Black, OnIconChanged));

        public FontAwesomeIcon Icon
        {
            get => (FontAwesomeIcon)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public Brush Foreground
        {
            get => (Brush)GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }

        /// <summary>
        /// Both properties share this callback, so a change to either redraws from the current
        /// values of both.
        /// </summary>
        private static void OnIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var image = (ImageAwesome)d;
            // None clears the picture instead of drawing code point zero.
            if (image.Icon == FontAwesomeIcon.None)
            {
                image.Source = null;
                return;
            }
            // The enum value is the code point, so Plus (0xF067) becomes the single character
            // U+F067. The em size of 100 only scales the geometry, which Image then stretches to
            // its layout size.
            var text = new FormattedText(char.ConvertFromUtf32((int)image.Icon), CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                new Typeface("Font Awesome 5 Free"), 100, image.Foreground, 1.0);
            // The outline of the glyph is filled with Foreground and has no pen.
            image.Source = new DrawingImage(new GeometryDrawing(image.Foreground, null, text.BuildGeometry(new Point())));
        }
    }
}
