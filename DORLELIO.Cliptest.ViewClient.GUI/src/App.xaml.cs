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

        // handlers of the second App fragment (DORLELIO/Cliptest/ViewClient/App.xaml.cs), wired in App.xaml
        private void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Base.Misc.Logger.Log(Base.DataTypes.Enums.LogLevels.Fatal, e.Exception, Base.DataTypes.Enums.LogDestination.Both);
            e.Handled = true;
        }

        public static App CurrentApp => (App)Current;

        // set once the application exits, so late service callbacks are not handled any more
        public bool EndingApplication { get; private set; }

        private void On_Application_OnExit(object sender, ExitEventArgs e)
        {
            EndingApplication = true;
            DispatcherUnhandledException -= OnDispatcherUnhandledException;
            Exit -= On_Application_OnExit;
        }
    }
}
