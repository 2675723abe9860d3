/*
 * Carries SignalR traffic for the Communication class. Incoming JSON messages are turned into
 * DataContainer objects and passed to OnDataChanged. Connection loss and reconnection are logged
 * and raised as OnConnectionLost and OnReconnected. An authentication request goes out over
 * SignalrClient, and its reply is handed to OnDataReceived. Errors in message handling and in
 * authentication are caught and logged, not propagated.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.DataAccess
{
    public partial class Communication
    {
        private static void ProcessReceivedMessage(string message)
        {
            try
            {
                DataContainer dataContainer = JsonConvert.DeserializeObject<DataContainer>(message);
                // A JSON literal "null" deserializes to null; that case is logged as a warning
                // together with the raw message.
                if (dataContainer != null)
                {
                    // A client-down status aborts the client first, but the same container still
                    // reaches OnDataChanged afterwards, so subscribers also see that status.
                    if (dataContainer.ProcessAction == ProcessActions.GetStatus_ClientDown)
                    {
                        Logger.Log(LogLevels.Info, "ClientDown", LogDestination.V3Log);
                        Communication.AbortClient();
                    }

                    Communication.OnDataChanged(dataContainer);
                }
                else
                {
                    Logger.Log(
                        LogLevels.Warn,
                        @"# #  # ## # # #  # # #  # # #  # ### # #  # # #  # # #  # #
                            AuthenticateMyself_ME555_DataReceived:
                            " + message,
                        LogDestination.V3Log
                    );
                }
            }
            catch (Exception ex)
            {
                // Any exception here, including one from malformed JSON, is logged at error level
                // and swallowed.
                Logger.Log(LogLevels.Error, ex, LogDestination.V3Log);
            }
        }

        private static async Task HandleConnectionClosedAsync(Exception error)
        {
            // Logging and the event run on a separate task, and the returned task completes only
            // after both have finished.
            await Task.Factory.StartNew(() =>
            {
                Logger.Log(LogLevels.Warn, error, LogDestination.V3Log);
                Communication.OnConnectionLost();
            });
        }

        private static async Task HandleReconnectedAsync(string error)
        {
            await Task.Factory.StartNew(() =>
            {
                Logger.Log(LogLevels.Warn, error, LogDestination.V3Log);
                Communication.OnReconnected();
            });
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it, so every exception is handled
        /// inside.
        /// </summary>
        private static async void AuthenticateMyself()
        {
            ProcessActions processAction = ProcessActions.Authenticating;
            try
            {
                PrintProcessorsMessage printProcessorsMessage = new PrintProcessorsMessage();
                DataContainer dataContainer = new DataContainer(processAction, Helper.Serialize(printProcessorsMessage, false));
                Logger.Log(
                    LogLevels.Debug,
                    @"AuthenticateMyself_StartCommunication
                    " + Environment.NewLine + dataContainer,
                    LogDestination.V3Log
                );

                // The server method receives the request container as a JSON string and answers
                // with a JSON string, which becomes the reply container.
                string result = await Communication.SignalrClient.InvokeAsync<string>("AuthenticateMyself", JsonConvert.SerializeObject(dataContainer));
                DataContainer dataContainer2 = JsonConvert.DeserializeObject<DataContainer>(result);
                Logger.Log(
                    LogLevels.Debug,
                    @"# #  # ## # # #  # # #  # # #  # ### # #  # # #  # # #  # #
                    AuthenticateMyself_DataReceived
                    " + Environment.NewLine + dataContainer2,
                    LogDestination.V3Log
                );

                Communication.OnDataReceived(dataContainer2);
            }
            catch (Exception ex)
            {
                // processAction is still Authenticating here, so both the handler and the log name
                // the step that failed.
                Communication.HandleException(ex, processAction);
                Logger.Log(LogLevels.Warn, processAction.ToString(), ex, LogDestination.V3Log);
            }
        }
    }
}
