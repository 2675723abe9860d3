/*
 * Logs any exception left unhandled on the UI dispatcher as fatal and keeps the application
 * running; on exit, both handlers are detached.
 */
using System.Windows;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.MasterData
{
    public partial class App : Application
    {
        private void App_Exit(object sender, ExitEventArgs e)
        {
            this.DispatcherUnhandledException -= App_DispatcherUnhandledException;
            this.Exit -= App_Exit;
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Log(LogLevels.Fatal, e.Exception);
            // Marking it handled stops WPF from shutting the application down, so execution
            // continues after the error is logged.
            e.Handled = true;
        }
    }
}
