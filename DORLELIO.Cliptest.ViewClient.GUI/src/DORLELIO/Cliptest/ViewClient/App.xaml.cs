/*
 * Logs any exception that escapes the UI dispatcher as fatal and marks it handled so the
 * application keeps running. On exit it detaches both of its handlers.
 */
#region Usings

using System.Runtime.CompilerServices;
using System.Windows;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.DataAccess;
using SystemParameters = System.Windows.SystemParameters;

#endregion

namespace DORLELIO.Cliptest.ViewClient
{
    #region class: Application

    public class App : Application
    {
        #region Events

        #region Events methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Misc.Logger.Log(LogLevels.Fatal, e.Exception, LogDestination.Both);
            // Without this, WPF would shut the application down after an unhandled dispatcher
            // exception.
            e.Handled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void On_Application_OnExit(object sender, ExitEventArgs e)
        {
            // The Exit handler also removes itself, so neither handler outlives the exit.
            DispatcherUnhandledException -= OnDispatcherUnhandledException;
            Exit -= On_Application_OnExit;
        }

        #endregion

        #endregion
	}

    #endregion
}
