/*
 * Sends status and settings requests to a SignalR hub and builds the hub connection.
 * OperationStarted and ProcessMessage each wrap a message in a DataContainer, send it as JSON to
 * the hub's "ProcessMessage" method through SignalrClient, turn the string reply back into a
 * DataContainer and pass it to OnDataReceived. Failures go to ExceptionOccurred and then the error
 * log. ConnectAsync creates and starts the shared hubConnection from an address's host and port,
 * wires message, close and reconnect handlers, and returns null after clearing IsSubscribed if
 * anything fails.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace DORLELIO.Cliptest.DataAccess
{
    public partial class Communication
    {
        /// <summary>
        /// Being async void, callers cannot await this; the reply reaches them only through
        /// OnDataReceived, and every exception is caught below.
        /// </summary>
        public async static void OperationStarted()
        {
            ProcessActions processAction = ProcessActions.OperationStarted;

            try
            {
                var statusMessage = new ServiceStatusMessage();

                // The message is serialized by Helper first and the whole container again by
                // JsonConvert, so the payload is nested JSON.
                DataContainer container = new DataContainer(processAction, Helper.Serialize(statusMessage));

                Logger.Log(LogLevels.Info, $"{Environment.NewLine}{container}");

                string operationResult = await SignalrClient.InvokeAsync<string>("ProcessMessage", JsonConvert.SerializeObject(container));

                DataContainer receivedContainer = JsonConvert.DeserializeObject<DataContainer>(operationResult);

                Logger.Log(LogLevels.Info, $"{Environment.NewLine}{receivedContainer}");

                OnDataReceived(receivedContainer);
            }
            catch (Exception ex)
            {
                // ExceptionOccurred is raised before the error is logged.
                ExceptionOccurred(ex, processAction);

                Logger.Log(LogLevels.Error, processAction.ToString(), ex);
            }
        }

        /// <summary>
        /// The action comes from the caller, so this settings message serves any action, though the
        /// log lines below speak of login and registration.
        /// </summary>
        public async static void ProcessMessage(string clientId, ProcessActions processAction)
        {
            try
            {
                Logger.Log(LogLevels.Info, "Starting...");

                var settingsMessage = new SettingsMessage()
                {
                    ClientId = clientId
                };

                DataContainer dataContainer = new DataContainer(processAction, Helper.Serialize(settingsMessage));

                Logger.Log(LogLevels.Info, $"{Environment.NewLine}{dataContainer}");

                string context = await SignalrClient.InvokeAsync<string>("ProcessMessage", JsonConvert.SerializeObject(dataContainer));

                #region Logging

                DataContainer receivedContainer = JsonConvert.DeserializeObject<DataContainer>(context);

                Logger.Log(LogLevels.Info, $"{Environment.NewLine}{receivedContainer}");

                // A reply with no Result skips this logging but is still forwarded.
                if (receivedContainer.Result != null)
                {
                    ResultMessage resultMessage = receivedContainer.Result;

                    if (resultMessage != null)
                    {
                        // Any code other than Success logs a warning with the server's message.
                        if (resultMessage.Code == ResultCode.Success)
                        {
                            Logger.Log(LogLevels.Info, "Login succeeded");
                        }
                        else
                        {
                            Logger.Log(LogLevels.Warn, $"Registration failed: {resultMessage.Message}");
                        }
                    }
                }

                #endregion

                // Forwarded whatever the result code, so handlers must check it themselves.
                OnDataReceived(receivedContainer);
            }
            catch (Exception ex)
            {
                ExceptionOccurred(ex, processAction);

                Logger.Log(LogLevels.Error, processAction.ToString(), ex);
            }
        }

        public async static Task<HubConnection> ConnectAsync(string address)
        {
            try
            {
                // Only host and port are kept; the scheme and path of the address are dropped.
                Uri uri = new Uri(address);

                // Each call overwrites the shared hubConnection field.
                hubConnection = new HubConnectionBuilder()
                    .WithUrl($"<url-prefix>{uri.Host}<url-separator>{uri.Port}")
                    .Build();

                // Strings pushed by the server under this method name go to OnMessageReceived.
                hubConnection.On<string>("<hub-method>", OnMessageReceived);

                hubConnection.Closed += OnConnectionClosed;
                hubConnection.Reconnected += OnReconnected;

                // A failed start is logged, IsSubscribed is reset and null is returned instead of
                // the unstarted connection.
                try
                {
                    await hubConnection.StartAsync();
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Fatal, ex);

                    IsSubscribed = false;

                    return null;
                }

                return hubConnection;
            }
            catch (Exception ex)
            {
                // Reached when the address cannot be parsed or the builder throws; IsSubscribed is
                // then reset and null returned.
                if (ex.InnerException is HttpRequestException)
                {
                    // A wrapped HttpRequestException gets a short entry with the address and its
                    // message; other failures log the full exception.
                    Logger.Log(LogLevels.Error, "<connect-failed-prefix>" + address + "<connect-failed-suffix>", (object)ex.InnerException.Message);
                }
                else
                {
                    Logger.Log(LogLevels.Error, "<connect-failed>", ex);
                }

                IsSubscribed = false;

                return null;
            }
        }
    }
}
