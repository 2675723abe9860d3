using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

using Telerik.Windows.Controls;

using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;

using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.DataAccess;

using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;

using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

using DORLELIO.Cliptest.Base.Misc;


using DORLELIO.Library.WPF.Localization;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class MainViewModel : PageViewModelBase
    {
        /// <summary>
        /// Settings are always saved; the clipboard teardown runs only for an UNSUBSCRIBE source
        /// when CloseSubscribesToClipboard is set. In that case operator windows are closed and
        /// fully drained before SetHDX(false) is called, so the HDX change never happens while
        /// windows are still closing.
        /// </summary>
        private async void HandleExit(LoginDialogSources source)
        {
            // Being async void, the method returns to its caller at this await, and the rest runs
            // as a continuation about 10 ms later.
            await Task.Delay(10);
            ClientSettings.SaveChanges();

            if (source == LoginDialogSources.UNSUBSCRIBE)
            {
                if (ClientSettings.CloseSubscribesToClipboard)
                {
                    if (opWindowManager != null)
                    {
                        opWindowManager.CloseOperatorWindows();
                        // Polls BusyClosing every 10 ms with no timeout, so the loop waits for as
                        // long as the manager reports it is still closing.
                        while (opWindowManager.BusyClosing)
                        {
                            await Task.Delay(10);
                        }
                    }
                    
                    ClipboardAccess.SetHDX(false);
                }
            }
        }

        /// <summary>
        /// Does nothing when there is no test, and aborts only from Running, Stopped or PAUSED; any
        /// other state, such as Finished, leaves the test untouched.
        /// </summary>
        private void HandleExitEventViaAbortTest()
        {
            if(CurrentTest!=null)
            {
                if (CurrentTest.State.TestState == TestStatus.Running || CurrentTest.State.TestState == TestStatus.Stopped || CurrentTest.State.TestState == TestStatus.PAUSED)
                {
                    CurrentTest.AbortTest();
                }
            }    
        }

        private void HandleSubscribeError(Exception ex)
        {
            var dummy = ex.Message;

            // The subscription and connection state are reset before logging and showing the
            // error, so the view already reads as disconnected when the dialog appears.
            IsSubscribed = false;
            CurrentConnectionState = ConnectionState.Disconnected;

            Logger.Log(LogLevels.Error, dummy, LogDestination.File);
            ShowError(Resources.ErrorMessageSubscribe, dummy);
        }

        private async void OnClientCallback(object sender, ClientCallbackEventArgs e)
        {

            if (AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.DMOLFEEJAIOMJPJGAJDKFHLEAJMMLPHKBCMA(141))
            {
            }

            // Callback data that arrives while no test is loaded is dropped.
            if (CurrentTest != null)
            {
                CurrentTest.AddTestMessage(e.DataContainer);
            }
            await Task.Delay(10);
        }

        private void OnConnectionFaulted(object sender, EventArgs e)
        {
            // Both faulted and closed connections take the same disconnect path; here the result
            // of SetDisconnected is not awaited, unlike in OnExceptionOccured.
            SetDisconnected();
        }

        private void OnConnectionClosed(object sender, EventArgs e)
        {
            SetDisconnected();
        }

        /// <summary>
        /// Only yields for 10 ms; the result message itself is not used.
        /// </summary>
        private async void OnResultMessageReceived(ResultMessage resultInfo)
        {
            await Task.Delay(10);
        }

        private async void OnExceptionOccured(object sender, ExceptionOccuredEventArgs e)
        {
            await SetDisconnected();
        }

        private void HandleVariantList(VariantList variantList)
        {
            // Requires opWindowManager to be set, since unlike HandleExit there is no null check
            // here; every open operator window receives the same list.
            foreach (OperatorWindowViewModelBase operatorWindow in opWindowManager.OperatorWindows)
            {
                operatorWindow.HandleVariantsList(variantList);
            }
        }

        private async void OnDataExchange(object sender, DataExchangeEventArgs e)
        {

            await Task.Delay(10);
        }

        /// <summary>
        /// Handles a reply received from the server.
        /// </summary>
        /// <param name="data">The received data container.</param>
        private void HandleServerReply(DataContainer data)
        {
            // The reply is ignored unless this call with argument 144 returns true.
            if (!AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.DMOLFEEJAIOMJPJGAJDKFHLEAJMMLPHKBCMA(144))
            {
                return;
            }

            // Actions other than these four fall through and change nothing, and every case
            // assumes CurrentTest is not null.
            switch (data.ProcessAction)
            {
                case ProcessActions.TEST_STARTED:
                    // Open dialogs are closed before the start message is recorded.
                    DialogManager.CloseAllDialogs();
                    CurrentTest.AddTestMessage(data);
                    ClientSettings.TestIsRunning = true;
                    break;
                case ProcessActions.TEST_RUNNING:
                    CurrentTest.AddTestMessage(data);
                    ClientSettings.TestIsRunning = true;
                    break;
                case ProcessActions.TEST_STOPPED:
                    CurrentTest.AddTestMessage(data);
                    ClientSettings.TestIsRunning = false;
                    break;
                case ProcessActions.TEST_FINISHED:
                    // The running flag is cleared first, the finish message is added only when
                    // live clip updates are enabled, and the state is then set to Finished in
                    // either case.
                    ClientSettings.TestIsRunning = false;
                    if (!ClientSettings.Display.DisableClipUpdatesInLiveMode)
                    {
                        CurrentTest.AddTestMessage(data);
                    }
                    CurrentTest.State.TestState = TestStatus.Finished;
                    break;
            }
        }

        private void HandleLiveReply(DataContainer data)
        {
            // Every live reply overwrites the flag: TEST_RUNNING gives true, while TEST_STOPPED or
            // CLIP_DATA gives false.
            ClientSettings.TestIsRunning = data.ProcessAction == ProcessActions.TEST_STARTED || data.ProcessAction == ProcessActions.TEST_RUNNING;

            // Only CLIP_DATA replies are passed on to the test.
            if (data.ProcessAction == ProcessActions.CLIP_DATA)
            {
                CurrentTest.AddTestMessage(data);
            }
        }

        /// <summary>
        /// Only yields for 10 ms; the print error is not shown or logged.
        /// </summary>
        private async void HandlePrintError(ServerMessage printError)
        {
            await Task.Delay(10);
        }
    }
}
