using System;
using System.Windows;

namespace DORLELIO.Cliptest.ViewClient.GUI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        [STAThread]
        public static void Main()
        {
            // Showing the splash before the App is created covers startup time; passing true makes
            // it close by itself once the main window has loaded.
            SplashScreen splashScreen = new SplashScreen("Resources/Images/SplashScreen.png");
            splashScreen.Show(true);

            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
