/*
 * Logs any exception that reaches the WPF dispatcher unhandled and keeps the application running;
 * on exit, both handlers detach themselves.
 */
namespace DORLELIO.Cliptest.Service.GUI;
using System.Windows;
using System.Windows.Threading;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

public partial class App: Application
{
    private void App_Exit (object sender, ExitEventArgs e) { DispatcherUnhandledException -= App_DispatcherUnhandledException; Exit -= App_Exit; }
    /// <summary>
    /// Setting Handled stops WPF from terminating the application after the error is logged.
    /// </summary>
    private void App_DispatcherUnhandledException (object sender, DispatcherUnhandledExceptionEventArgs e) { Logger.Log (LogLevels.Error, e.Exception); e.Handled = true; }
}
