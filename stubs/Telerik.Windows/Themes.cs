// Stand-in for Telerik UI for WPF (compile-only): StyleManager and the themes and palettes the parts set.
using System.Windows;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class Theme { }

    public class Windows11Theme : Theme { }

    public class Office2016Theme : Theme { }

    public class Windows11Palette
    {
        public static Windows11Palette Palette { get; } = new Windows11Palette();

        public Color AccentColor { get; set; }
    }

    public class Office2016Palette
    {
        public static Office2016Palette Palette { get; } = new Office2016Palette();

        public Color AccentColor { get; set; }

        public Color AccentMouseOverColor { get; set; }

        public Color AccentPressedColor { get; set; }

        public Color AccentFocusedColor { get; set; }
    }

    public static class StyleManager
    {
        public static readonly DependencyProperty ThemeProperty =
            DependencyProperty.RegisterAttached("Theme", typeof(Theme), typeof(StyleManager));

        /// <summary>
        /// Setting this changes nothing here, while Telerik applies the theme to its controls.
        /// </summary>
        public static Theme ApplicationTheme { get; set; }

        public static Theme GetTheme(DependencyObject element) => (Theme)element.GetValue(ThemeProperty);

        public static void SetTheme(DependencyObject element, Theme value) => element.SetValue(ThemeProperty, value);
    }
}
