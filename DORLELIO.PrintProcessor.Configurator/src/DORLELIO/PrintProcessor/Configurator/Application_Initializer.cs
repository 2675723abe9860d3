/*
 * Starts the WPF application by creating and showing the main window. It also provides a static
 * method that applies the Telerik Office2016 theme and overrides its accent colors. The MainWindow
 * constructor calls that method before loading its XAML, so the theme is in place when the
 * window's controls are built.
 */
using System.Windows;
using Telerik.Windows.Controls;
using Office2016Palette = Telerik.Windows.Controls.Office2016Palette;

namespace DORLELIO.PrintProcessor.Configurator
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            var window = new MainWindow();
            window.Show();
            base.OnStartup(e);
        }

        public static void ConfigureApplicationTheme()
        {
            // Telerik controls pick up StyleManager.ApplicationTheme when they are created, so
            // this must run before any InitializeComponent that builds them.
            StyleManager.ApplicationTheme = new Office2016Theme();

            // All four accents are fully opaque; the hover and pressed shades are lighter and
            // darker variants of the base accent.
            Office2016Palette.Palette.AccentColor = System.Windows.Media.Color.FromArgb(255, 47, 78, 102);
            Office2016Palette.Palette.AccentMouseOverColor = System.Windows.Media.Color.FromArgb(255, 67, 100, 130);
            Office2016Palette.Palette.AccentPressedColor = System.Windows.Media.Color.FromArgb(255, 30, 62, 86);
            Office2016Palette.Palette.AccentFocusedColor = System.Windows.Media.Color.FromArgb(255, 141, 186, 203);
        }
    }
}
