/*
 * Tracks the client's connection state and runs the bootstrap, reconnect, closing and shutdown
 * sequences for the main view model, and releases its resources on dispose. BootStrapTasks marks
 * the client online and subscribed, then sends its startup requests. PerformClosingCommunication
 * reverses those flags before closing, and ConnectToCommunicationServiceIfReconnecting aborts the
 * current client before connecting again. Server messages about availability, counters, project
 * name and empty-test counting are handed unchanged to every operator window. Dispose detaches the
 * event handlers and disposes the owned objects, and the _disposed flag makes later calls do
 * nothing.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;
using Telerik.Windows.Controls;
using Telerik.Windows.Persistence.Services;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

public partial class MainViewModel : PageViewModelBase
{
    #region Properties
    public ConnectionState CurrentConnectionState
    {
        get => connectionState;
        set
        {
            // Assigning the current state again returns early and raises no notification.
            if (value == connectionState) return;

            connectionState = value;
            RaisePropertyChanged("");
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Methode um den Shutdown Prozess zu starten
    /// </summary>
    /// <param name="info">Info, warum eine Schließung erfolgt </param>
    private void ShutDown(string info)
    {
        // The reason is stored in the shutdownReason field so it is still available after this
        // call returns.
        shutdownReason = info;

        Logger.Log(LogLevels.Info, Resources.ErrorCodesShutDownClient + info);

        // The property pattern is false when CurrentTest is null, so no test logs the generic
        // message. Only a board in the Delivered or Error status gets the message that names its
        // title.
        if (CurrentTest is { BoardStatus: BoardStatus.Delivered or BoardStatus.Error })
        {
            Logger.Log(LogLevels.Error, string.Format(Resources.ErrorCodesServiceShutdownTestRunning, CurrentTest.CurrentBoard.Title));
        }
        else
        {
            Logger.Log(LogLevels.Error, Resources.ErrorCodesServiceShutdown);
        }

        // The exit timer is stopped until PrepareClosing and Unsubscribe have finished, so
        // OnExitTimerElapsed cannot fire while they are still running.
        exitTimer.Stop();
        PrepareClosing();

        Communication.Unsubscribe();
        exitTimer.Start();
    }

    /// <summary>
    /// Methode zur Verarbeitung der Antwort, ob der Produktions-Server erreichbar ist
    /// </summary>
    /// <param name="serverMessage">Antwort vom Server</param>
    private void HandlePCIsAvailableServerMessage(ServerMessage serverMessage)
    {
        // Any result other than Success counts as the production server being unavailable.
        bool isAvailable = serverMessage.Result == ResultCode.Success;

        // Every operator window gets the same flag, and with no windows open nothing happens.
        foreach (var operatorWindow in opWindowManager.OperatorWindows)
        {
            operatorWindow.HandleProductionServerConnectionChanged(isAvailable);
        }
    }

    /// <summary>
    /// Gibt den vom Server empfangenen Zähler an alle Operator-Fenster weiter
    /// </summary>
    /// <param name="dataContainer"> Antwort vom Server</param>
    private void HandleReceivedCounter(DataContainer dataContainer)
    {
        foreach (var operatorWindow in opWindowManager.OperatorWindows)
        {
            operatorWindow.HandleServiceCounterChanged(dataContainer);
        }
    }

    /// <summary>
    /// Gibt den geänderten Projektnamen des Produktions-Servers an alle Operator-Fenster weiter
    /// </summary>
    /// <param name="serverMessage"> Antwort vom Server</param>
    private void HandleProductionServerProjectNameChanged(ServerMessage serverMessage)
    {
        foreach (var operatorWindow in opWindowManager.OperatorWindows)
        {
            operatorWindow.HandleProductionServerProjectNameChanged(serverMessage);
        }
    }

    /// <summary>
    /// Gibt an alle Operator-Fenster weiter, ob nur leere Tests gezählt werden
    /// </summary>
    /// <param name="serverMessage"> Antwort vom Server</param>
    private void HandleEmptyTestsOnlyChanged(ServerMessage serverMessage)
    {
        // bool.TryParse accepts only true or false, in any letter case. Any other message returns
        // here and leaves every window's setting unchanged.
        if (!bool.TryParse(serverMessage.Message, out var value)) return;

        foreach (var operatorWindow in opWindowManager.OperatorWindows)
        {
            operatorWindow.SetCountEmptyTestsOnly(value);
        }
    }

    /// <summary>
    /// Verwaltet das Connection zum Server.
    /// </summary>
    private void BootStrapTasks()
    {
        // The state and the subscription flag are set before any request is sent.
        CurrentConnectionState = ConnectionState.Online;

        IsSubscribed = true;

        Logger.Log(LogLevels.Info, Resources.BootStrapTasksStarted);

        // The settings, license and service status requests are sent in this order, and no reply
        // is read in this method.
        Communication.GetSettings(ClientSettings.General.LocalSettings.ClientID, ProcessActions.Load);

        Communication.GetLicense();
        Communication.GetServiceStatus();
    }

    /// <summary>
    /// Beendet die Kommunikation und schließt die Ansicht
    /// </summary>
    private void PerformClosingCommunication()
    {
        try
        {
            // These lines undo the flags that BootStrapTasks sets. Any exception from these steps
            // or from Closing is logged as Fatal and is not rethrown.
            IsSubscribed = false;
            CurrentConnectionState = ConnectionState.Offline;

            PrepareClosing();

            Closing();
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Fatal, ex);
        }
    }

    /// <summary>
    /// Öffnet den Login-Dialog
    /// </summary>
    private void OpenLoginDialog()
    {
        StartLoginProcess(OperatorGroups.Operator, LoginDialogSources.MainWindow);
    }

    /// <summary>
    /// Bricht die aktuelle Verbindung ab und baut die Verbindung zum Server neu auf.
    /// </summary>
    private void ConnectToCommunicationServiceIfReconnecting()
    {
        try
        {
            // The existing client is aborted before the state changes to Connecting and Connect
            // runs again.
            Communication.AbortClient();

            CurrentConnectionState = ConnectionState.Connecting;

            Connect();
        }
        catch (TaskCanceledException)
        {
            // A canceled connect only sets the state to Offline, while any other failure is also
            // logged as an error.
            CurrentConnectionState = ConnectionState.Offline;
        }
        catch (Exception ex)
        {
            CurrentConnectionState = ConnectionState.Offline;
            Logger.Log(LogLevels.Error, ex);
        }
    }
    #endregion

    #region Dispose
    protected override void Dispose(bool disposing)
    {
        // A second call to Dispose returns here without doing anything.
        if (_disposed) return;

        if (disposing)
        {
            // Each handler added to a shared source is removed before that source is unsubscribed
            // or disposed.
            Logger.LogMessageAdded -= LogMessageAddedHandler;

            if (exitTimer != null)
            {
                exitTimer.Stop();
                exitTimer.Elapsed -= OnExitTimerElapsed;
                exitTimer.Dispose();
            }

            watchdogTokenSrc?.Cancel();

            Communication.ResponseReceived -= OnDataExchange;
            Communication.ExceptionOccured -= OnExceptionOccured;
            Communication.DataChanged -= OnClientCallback;
            Communication.DataChanged -= OnServicePush;
            Communication.ResponseReceived -= OnServiceData;
            Communication.ConnectionLost -= OnConnectionClosed;
            // Unsubscribe runs after every Communication handler has been detached.
            Communication.Unsubscribe();

            DialogManager.DialogClosed -= OnDialogClosed;
            DialogManager.CloseAllDialogs();

            SettingsViewModel.SettingsPropertyChanged -= OnSettingsChanged;
            SettingsViewModel.SettingsLoaded -= OnSettingsSaved;

            // The owned objects are set to null after they are disposed, so later null checks in
            // this class skip them.
            if (ClientSettings != null)
            {
                ClientSettings.ScanReceived -= CommunicationPartner_ScannerReceived;
                ClientSettings.RequestShowOperatorViews -= OnShowOperatorWindows;
                ClientSettings.General.LocalSettings.ServiceUriChanged -= OnServiceUriChanged;
                ClientSettings.Dispose();
                ClientSettings = null;
            }

            // The simulation handler is detached before CurrentTest is disposed.
            if (CurrentTest != null)
            {
                CurrentTest.SimulationRequested -= DataExchangeHandler;
            }

            if (Overview != null)
            {
                Overview.Dispose();
                Overview = null;
            }

            if (CurrentTest != null)
            {
                CurrentTest.Dispose();
                CurrentTest = null;
            }

            if (DebugMode != null)
            {
                DebugMode.Dispose();
                DebugMode = null;
            }

            if (_licenseCancellationTokenSource != null)
            {
                _licenseCancellationTokenSource.Dispose();
                _licenseCancellationTokenSource = null;
            }

            ServiceProvider.UnregisterPersistenceProvider(typeof(RadGridView));

            // An error while closing alerts is logged so that the operator windows are still
            // cleaned up.
            try
            {
                alertManager?.CloseAllAlerts(false);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }

            if (opWindowManager != null)
            {
                opWindowManager.ScanReceived -= CommunicationPartner_ScannerReceived;
                opWindowManager.SettingsSaved -= OnSettingsChanged;
                opWindowManager.Dispose();
                opWindowManager = null;
            }
        }

        // The flag is set even when disposing is false, and in that case none of the managed
        // cleanup above runs.
        _disposed = true;
    }
    #endregion
}
