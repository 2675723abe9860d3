/*
 * Sends request containers to the server over a SignalR hub connection and hands the deserialized
 * reply to OnDataReceived. Each method serializes a DataContainer to JSON, invokes the hub method
 * named by ConfigurationJson.SignalrReceiveMethod, waits for a JSON string back and logs both
 * sides of the exchange. The two settings overloads first wrap their message into a container with
 * a fixed process action. On any exception, RegisterConnection receives the exception together
 * with the process action. The methods differ in whether a response without a Result still reaches
 * OnDataReceived.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.DataAccess
{
    public partial class Communication
    {
        /// <summary>
        /// Being async void, the caller cannot await this or see its exceptions; the outcome
        /// surfaces only through OnDataReceived or RegisterConnection.
        /// </summary>
        public static async void ReceiveDataFromServerAsync(DataContainer requestContainer)
        {
            // Read before the try so that the catch block still has the action to report after a
            // failure.
            var processAction = requestContainer.ProcessAction;

            try
            {
                Logger.Log(LogLevels.Trace, Environment.NewLine + requestContainer);
                var transferString = await SignalrClient.InvokeAsync<string>(ConfigurationJson.SignalrReceiveMethod, JsonConvert.SerializeObject(requestContainer));
                var responseContainer = JsonConvert.DeserializeObject<DataContainer>(transferString);
                Logger.Log(LogLevels.Trace, Environment.NewLine + responseContainer);

                // A response without a Result is still forwarded below, with no status entry
                // logged; only a present non-OK code logs the Data payload as a warning.
                if (responseContainer.Result is not null)
                {
                    if (responseContainer.Result.Code is not ResultCode.OK)
                    {
                        Logger.Log(LogLevels.Warn, Environment.NewLine + responseContainer.Data);
                    }
                    else
                    {
                        Logger.Log(LogLevels.Trace, "Empfangene Nachricht ist in Ordnung");
                    }
                }

                OnDataReceived(responseContainer);
            }
            catch (Exception exception)
            {
                // Because OnDataReceived runs inside the try, exceptions from its handlers land
                // here too, alongside invoke and deserialization failures.
                RegisterConnection(exception, processAction);
                Logger.Log(LogLevels.Fatal, processAction.ToString(), exception);
            }
        }

        /// <summary>
        /// The process action is passed separately because it is used only for error reporting in
        /// the catch block.
        /// </summary>
        private static async void SendDataToServerAsync(DataContainer requestContainer, ProcessActions processAction)
        {
            try
            {
                Logger.Log(LogLevels.Trace, Environment.NewLine + requestContainer);
                var transferString = await SignalrClient.InvokeAsync<string>(ConfigurationJson.SignalrReceiveMethod, JsonConvert.SerializeObject(requestContainer));
                var responseContainer = JsonConvert.DeserializeObject<DataContainer>(transferString);
                Logger.Log(LogLevels.Trace, Environment.NewLine + responseContainer);
                // Unlike the public method, a missing Result is treated as an expired session and
                // the response is not forwarded.
                if (responseContainer.Result is not null)
                {
                    OnDataReceived(responseContainer);
                }
                else
                {
                    Logger.Log(LogLevels.Error, "Session abgelaufen. Bitte neu einloggen");
                }
            }
            catch (Exception exception)
            {
                // Failures here are passed only to RegisterConnection, with no fatal log entry.
                RegisterConnection(exception, processAction);
            }
        }

        private static async void SendDataToServerAsync(ServiceSettingsMessage settingsMessage)
        {
            var processAction = ProcessActions.SEND_SERVICE_SETTINGS;
            Logger.Log(LogLevels.Trace, "Service-Einstellungen werden gesendet");

            try
            {
                // The settings message becomes the container's payload through Helper.Serialize.
                var requestContainer = new DataContainer(processAction, Helper.Serialize(settingsMessage));
                Logger.Log(LogLevels.Trace, Environment.NewLine + requestContainer);
                var transferString = await SignalrClient.InvokeAsync<string>(ConfigurationJson.SignalrReceiveMethod, JsonConvert.SerializeObject(requestContainer));
                var responseContainer = JsonConvert.DeserializeObject<DataContainer>(transferString);
                Logger.Log(LogLevels.Trace, Environment.NewLine + responseContainer);

                if (responseContainer.Result is not null)
                {
                    ResultMessage responseResultMessage = responseContainer.Result;
                    // An OK code is logged at Info; otherwise the server's message is logged as a
                    // warning, and the response is forwarded in both cases.
                    if (responseResultMessage.Code is ResultCode.OK)
                    {
                        Logger.Log(LogLevels.Info, "Empfangene Nachricht ist in Ordnung");
                    }
                    else
                    {
                        Logger.Log(LogLevels.Warn, "Server Antwort wurde negativ beantwortet: " + responseResultMessage.Message);
                    }
                }

                OnDataReceived(responseContainer);
            }
            catch (Exception exception)
            {
                RegisterConnection(exception, processAction);
                // The fatal entry is directed to LogDestination.File.
                Logger.Log(LogLevels.Fatal, processAction.ToString(), exception, LogDestination.File);
            }
        }

        private static async void SendDataToServerAsync(SettingsMessage settingsMessage)
        {
            var processAction = ProcessActions.SEND_SETTINGS;

            try
            {
                var requestContainer = new DataContainer(processAction, Helper.Serialize(settingsMessage));
                // Unlike the other methods, this request is logged at Info rather than Trace.
                Logger.Log(LogLevels.Info, Environment.NewLine + requestContainer);
                var transferString = await SignalrClient.InvokeAsync<string>(ConfigurationJson.SignalrReceiveMethod, JsonConvert.SerializeObject(requestContainer));
                Logger.Log(LogLevels.Trace, "Nachricht empfangen");
                var responseContainer = JsonConvert.DeserializeObject<DataContainer>(transferString);
                Logger.Log(LogLevels.Trace, Environment.NewLine + responseContainer);
                // Follows the same rule as the other overload: without a Result, the response is
                // dropped and logged as an expired session.
                if (responseContainer.Result is not null)
                {
                    OnDataReceived(responseContainer);
                }
                else
                {
                    Logger.Log(LogLevels.Error, "Session abgelaufen. Bitte neu einloggen");
                }
            }
            catch (Exception exception)
            {
                RegisterConnection(exception, processAction);
            }

        }
    }
}
