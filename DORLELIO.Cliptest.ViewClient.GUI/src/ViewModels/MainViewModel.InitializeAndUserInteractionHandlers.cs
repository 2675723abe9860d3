using System;
using System.Linq;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;
using System.Windows;
using System.Threading.Tasks;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.ViewClient.GUI.Localization;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.Events;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class MainViewModel : PageViewModelBase
    {
        #region Initialization
        /// <summary>
        /// Initialisiert die Bestandteile des Haupt-ViewModels
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Initialize()
        {
            // If any step throws, the rest of the initialization is skipped and the later members
            // stay null. The log handler therefore checks Overview and the window manager for null
            // before using them.
            try
            {
                // Initialisierung des Managers für die Operator-Fenster
                opWindowManager = new OperatorWindowManager();
                // Both handlers are wired up right after the manager is created, before settings
                // are loaded.
                opWindowManager.ScanReceived += CommunicationPartner_ScannerReceived;
                opWindowManager.SettingsSaved += OnSettingsChanged;

                // LoadSettings runs before the view models below are built, because they read
                // ClientSettings.Display and ClientSettings.General.
                LoadSettings();
                // Communication handlers are registered before State and CurrentTest exist.
                // Incoming messages in that window find those members still null.
                RegisterCommunicationHandlers();

                // Registrieren des EventHandlers für die Log-Message-Events
                Logger.LogMessageAdded += LogMessageAddedHandler;

                // Erzeugen der Status-Anzeige
                State = new OperatorStateViewModel(true);

                // Initialisieren des Cliptest-Objekts, wessen Status und Einstellungen übergeben werden
                CurrentTest = new CliptestViewModel(State, ClientSettings.Display.VisuRefreshInterval, ClientSettings.Display.DisableTestSyncCheck, ClientSettings.Display.StateStyles, ClientSettings.General.LocalSettings.UseDebugMode);

                // Simulation data is forwarded only in debug mode. Otherwise SimulationRequested
                // has no handler here, and requests from CurrentTest go nowhere.
                if (ClientSettings.General.LocalSettings.UseDebugMode)
                {
                    // Registrieren des Eventhandlers für das simulieren von Daten
                    CurrentTest.SimulationRequested += DataExchangeHandler;
                }

                // Fügt eine neue Übersicht als Default der GUI hinzu
                Overview = new OverviewViewModel(ClientSettings, CurrentTest);
                // The overview is the view shown first.
                SelectedView = Overview;

                // Initialisiert die Ansicht für den Debug-Modus
                DebugMode = new DebugModeViewModel();

                // Erstellt die Taskfabrik, die im Laufe der Anwendungslebenszeit einmalig erzeugt wird
                freezeMgrTaskFactory = new TaskFactory();

                // Initialisierung der Liste für Nachrichten, die auf eine Antwort des Benutzers warten
                serverMessageBuffer = new BELTEZAConcurrentList<UserInteractionMessage> { Timeout = TimeSpan.FromSeconds(1) };

                // Laden der Lizenzinformationen
                licenseViewModel = new LicenseViewModel(
                    LocalizeManager.Instance.Text_About_LicenseInformationAvailable,
                    LocalizeManager.Instance.Text_About_LicenseInformationNotAvailable);
            }
            catch (Exception ex)
            {
                // Log
                Logger.Log(LogLevels.Fatal, ex);
                // The error is logged and shown, but not rethrown. The application keeps running
                // with whatever was set up before the failure.
                MessageBox.Show(Resources.ApplicationName + @" - Unexpected Error: " + ex.Message, Resources.ApplicationName + @" - Error MainViewModel", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion

        #region Eventhandler
        /// <summary>
        /// Überträgt angeforderte Simulationsdaten an den Server
        /// </summary>
        /// <param name="sender">Das Objekt, welche das Event geschmissen hat</param>
        /// <param name="e">Die Argumente für den Datenaustausch</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DataExchangeHandler(object sender, DataExchangeEventArgs e)
        {
            // The container is passed on unchanged. There is no check here whether the simulation
            // is allowed at this moment.
            Communication.SendData(e.DataContainer); // Die Daten an den Dispatcher übergeben
        }

        /// <summary>
        /// Fügt eine Log-Nachricht der Übersicht hinzu und sendet Fehler an die Operator-Ansicht
        /// </summary>
        /// <param name="sender">Das Objekt, welches die Log-Nachricht versendet</param>
        /// <param name="e">Die Log-Nachricht selbst</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogMessageAddedHandler(object sender, LogMessageEventArgs e)
        {
            // Hinzufügen des Vorgangs in der Übersicht
            Overview?.AddLogMessage(e);

            // Nur Fehler (mit einem Logging-Level von Error oder Fatal) werden an die Operator-Ansicht gesendet
            if (e.LogMessage.LogLevel < LogLevels.Error)
                return;

            // Eine ggf. vorhandene Operator-View heraussuchen
            if (opWindowManager == null)
                return;

            // Daten für den Operator aufbereiten
            opWindowManager.ShowError(
                $"{e.LogMessage.Timestamp} {e.LogMessage.LogLevel}", e.LogMessage.Message);
        }

        /// <summary>
        /// Behandelt eine User-Interaction-Informationsbox
        /// </summary>
        /// <param name="message"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserInteractionMessageHandler_Info(UserInteractionViewModel message)
        {
            // Ladet die passende Message aus der Liste, um die passende Antwortmeldung für den Dispatcher entsprechend der Request-Action an den Sender zu schicken.
            var request = serverMessageBuffer.FirstOrDefault(m => m.DoOnSchedule);

            // Wählt die aktive Request-Message aus
            if (request is not null)
            {
                // Entfernen des Requests
                serverMessageBuffer.Remove(request);
                // The request is removed before the answer is sent, so the timeout handler can no
                // longer pick it up. The log records which action was answered and when it was
                // requested.
                Logger.Log(LogLevels.Debug, $"Request for '{request.Action}' requested at {request.RequestedAt}");
            }

            // Schickt die Bestätigung an den Dispatcher
            var result = new UserInteractionMessage(RequestActions.NONE, Helper.Serialize(new CriticalEventsMessage { CriticalEvents = message.CriticalEvents.ToList(), IsConfirmed = message.Result == DialogResult.OK }, false));
            // The answer carries RequestActions.NONE instead of an action from the request, with
            // the critical events packed as a CriticalEventsMessage. IsConfirmed is true only for
            // DialogResult.OK. It is sent even when no pending request was found.
            Communication.SendUserInteractionResultMessage(ProcessActions.UserInteractionResults, result);
        }

        /// <summary>
        /// Behandelt eine User-Interaction-Nachrichtenbox
        /// </summary>
        /// <param name="message"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserInteractionMessageHandler_Confirm(ConfirmDialogViewModel message)
        {
            // Ladet die passende Message aus der Liste, um die passende Antwortmeldung für den Dispatcher entsprechend der Request-Action an den Sender zu schicken.
            var request = serverMessageBuffer.FirstOrDefault(message.DoOnSchedule);

            // Wählt die aktive Request-Message aus
            if (request is not null)
            {
                // Entfernen des Requests
                serverMessageBuffer.Remove(request);
                // Same as for the information box: the request is removed first, then logged at
                // debug level.
                Logger.Log(LogLevels.Debug, $"Request for '{request.Action}' requested at {request.RequestedAt}");
            }

            // Schickt die Bestätigung an den Dispatcher
            var result = new UserInteractionMessage(message.Action, Helper.Serialize(new DialogMessage { InputValue = string.Empty, Result = message.Result == DialogResult.OK, Username = LoggedInUser?.Username ?? string.Empty }, false));
            // A confirmation has no input, so InputValue is always empty. Result is true only for
            // DialogResult.OK, and every other result counts as declined. Without a logged-in
            // user, the username is sent as an empty string.
            Communication.SendUserInteractionResultMessage(ProcessActions.UserInteractionResults, result);
        }

        /// <summary>
        /// Behandelt eine User-Interaction-Eingabebox
        /// </summary>
        /// <param name="message"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserInteractionMessageHandler_Input(InputDialogViewModel message)
        {
            // Ladet die passende Message aus der Liste, um die passende Antwortmeldung für den Dispatcher entsprechend der Request-Action an den Sender zu schicken.
            var request = serverMessageBuffer.FirstOrDefault(message.DoOnSchedule);

            // Wählt die aktive Request-Message aus
            if (request is not null)
            {
                // Entfernen des Requests
                serverMessageBuffer.Remove(request);
                // Same removal and logging as for the other dialog types.
                Logger.Log(LogLevels.Debug, $"Request for '{request.Action}' requested at {request.RequestedAt}");
            }

            // Schickt die Bestätigung an den Dispatcher
            var result = new UserInteractionMessage(message.Action,  Helper.Serialize(new DialogMessage{ InputValue = message.InputValue, Result = message.Result == DialogResult.OK, Username = LoggedInUser?.Username ?? string.Empty}, false));
            // The entered value is passed on as typed, including when the dialog was cancelled.
            // The receiver has to evaluate Result first.
            Communication.SendUserInteractionResultMessage(ProcessActions.UserInteractionResults, result);
        }

        /// <summary>
        /// Behandelt eine User-Interaction-Printbox
        /// </summary>
        /// <param name="message"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserInteractionMessageHandler_Print(ConfirmPrintingViewModel message)
        {
            // Ladet die passende Message aus der Liste
            var request = serverMessageBuffer.FirstOrDefault(m => m.DoOnSchedule);

            // Unlike the other handlers, printing sends no result to the dispatcher. With no
            // pending request it returns at once; otherwise it only removes and logs the request.
            if (request is null)
                return;

            // Entfernen des Requests
            serverMessageBuffer.Remove(request);
            // The printing request is dropped from the list without any reply.
            Logger.Log(LogLevels.Debug, $"Request for '{request.Action}' requested at {request.RequestedAt}");
        }

        /// <summary>
        /// Ist die request Abfrage abgelaufen?
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MessageTimeoutHandler()
        {
            // Exceptions are caught here so that a faulty timeout check does not stop the caller.
            try
            {
                // Empty-list check first so the ordering below runs only when something is
                // pending.
                if (!serverMessageBuffer.Any())
                    return;
                // Die am frühesten angeforderte Nachricht ermitteln
                var last = serverMessageBuffer.OrderBy(m => m.RequestedAt).FirstOrDefault();

                // Wird keine Nachricht gefunden, dann MessageHandler verlassen
                if (last is null)
                    return;

                // Nachricht, dass die Zeit abgelaufen ist
                MessageTimeout(last);
            }
            catch (Exception ex)
            {
                // Logged as Fatal but swallowed. The list stays as it was and is checked again on
                // the next call.
                Logger.Log(LogLevels.Fatal, ex);
            }
        }
        #endregion
    }
}
