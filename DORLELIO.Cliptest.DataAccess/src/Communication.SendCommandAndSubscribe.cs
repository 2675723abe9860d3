/*
 * Sends settings commands and subscription requests to a SignalR service hub, and checks whether a
 * hub endpoint can be reached. SendCommand and Subscribe each wrap their message in a
 * DataContainer, send it as JSON to a hub method, deserialize the JSON reply and pass it to
 * OnDataReceived. Both use the shared static SignalrClient, but only Subscribe creates it when it
 * is null. Subscribe also sets the shared IsSubscribed flag, and failures are logged and passed to
 * GenerateException rather than thrown.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using Microsoft.AspNetCore.SignalR.Client;

namespace DORLELIO.Cliptest.DataAccess
{
    ///<Summary>
    ///       communication to the ServiceHub.
    ///</Summary>
    public partial class Communication
    {
        /// <summary>
        /// http-connection to hub
        /// </summary>
        public async static void SendCommand(SettingsMessage settingsMessage)
        {
            ProcessActions processAction = ProcessActions.SendCommand;

            Logger.Log(LogLevels.Trace, "Enter SendCommand", LogDestination.File);

            try
            {
                DataContainer dataContainer = new DataContainer(processAction,
                                                                 Helper.Serialize(settingsMessage));

                Logger.Log(LogLevels.Trace, $"Send command: {Environment.NewLine}{dataContainer}", LogDestination.File);

                dataContainer = new DataContainer(processAction,
                                                  Helper.Serialize(settingsMessage));

                // The hub method takes the container as a JSON string and answers with a JSON
                // string. If SignalrClient has not been created yet, this call fails and the outer
                // catch handles it.
                var result = await SignalrClient.InvokeAsync<string>(ClipTestConstants.ServiceHubMethodSendCommand, JsonConvert.SerializeObject(dataContainer));

                DataContainer dataContainerResult = JsonConvert.DeserializeObject<DataContainer>(result);

                Logger.Log(LogLevels.Trace, $"Command result: {Environment.NewLine}{dataContainerResult}", LogDestination.File);

                // A reply without a Result is logged as neither success nor failure, but it is
                // still forwarded to OnDataReceived.
                if (dataContainerResult.Result != null)
                {
                    if (dataContainerResult.Result.Code == ResultCode.Success)
                    {
                        Logger.Log(LogLevels.Debug, "Command successful", LogDestination.File);
                    }
                    else
                    {
                        Logger.Log(LogLevels.Info, "Command failed: " + dataContainerResult.Result.Message, LogDestination.File);
                    }
                }

                // Listeners get the reply whatever its result code, so they must check Result
                // themselves.
                OnDataReceived(dataContainerResult);
            }
            catch (Exception ex)
            {
                // The method is async void, so the caller cannot await it or catch its errors;
                // they are only reported here.
                GenerateException(ex, processAction);
                Logger.Log(LogLevels.Error, processAction.ToString(), ex, LogDestination.File);
            }
        }

        /// <summary>
        /// http-connection to hub
        /// </summary>
        public async static void Subscribe(string clientId, string clientVersion, ClientType clientType)
        {
            DataContainer dataContainer = null;
            DataContainer dataContainerResult = null;

            ProcessActions processAction = ProcessActions.Subscribe;

            Logger.Log(LogLevels.Trace, "Enter Subscribe", LogDestination.File);

            SubscribeMessage processMsg = new SubscribeMessage(clientId, clientVersion, clientType);

            try
            {
                dataContainer = new DataContainer(ProcessActions.Subscribe,
                                                  Helper.Serialize(processMsg));

                // The Fail default means listeners still get a failed Subscribe result if
                // connecting or invoking throws below.
                dataContainerResult = new DataContainer(ProcessActions.Subscribe, null, new ResultMessage(ResultCode.Fail));

                try
                {
                    // The connection is created on the first subscription and kept in
                    // SignalrClient for later calls, including SendCommand.
                    if (SignalrClient == null)
                    {
                        SignalrClient = await GetHttpHubConnection("", "", ServiceUri);
                    }
                    var result = await SignalrClient.InvokeAsync<string>(ClipTestConstants.ServiceHubMethodSubscribe, JsonConvert.SerializeObject(dataContainer));

                    dataContainerResult = JsonConvert.DeserializeObject<DataContainer>(result);
                }
                catch (Exception ex)
                {
                    // Catching here keeps the Fail default, so the result handling and
                    // OnDataReceived below still run.
                    Logger.Log(LogLevels.Error, "Failure on subscription: " + ex.Message, LogDestination.File);
                    IsSubscribed = false;
                }

                // The null-conditional covers a JSON reply of "null". In that case IsSubscribed
                // keeps its earlier value and OnDataReceived gets null.
                if (dataContainerResult?.Result != null)
                {
                    if (dataContainerResult.Result.Code == ResultCode.Success)
                    {
                        Logger.Log(LogLevels.Info, "Successfully subscribed", LogDestination.File);
                        IsSubscribed = true;
                    }
                    else
                    {
                        Logger.Log(LogLevels.Info, "Failure on subscription: " + dataContainerResult.Result.Message, LogDestination.File);
                        IsSubscribed = false;
                    }
                }

                OnDataReceived(dataContainerResult);

                dataContainer = null;
                dataContainerResult = null;
            }
            catch (Exception ex)
            {
                // Only failures outside the inner try reach this catch, such as serializing the
                // subscribe message or errors in OnDataReceived.
                GenerateException(ex, processAction);
                Logger.Log(LogLevels.Error, $"{processAction}", ex, LogDestination.File);
            }
        }

        /// <summary>
        /// build http-connection to signalr-hub and check whether it can be established
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        private async static Task<bool> TestHubConnection(string host, int port)
        {
            try
            {
                // The test uses its own connection to the given host and port over plain http,
                // separate from SignalrClient.
                HubConnection connection = new HubConnectionBuilder()
                                          .WithUrl($"http://{host}:{port}/{Constant.SIGNALR_HUB}")
                                          .Build();

                await connection.StartAsync();

                // A failed StartAsync throws into the catch, which returns false, so this check
                // only covers a start that completed.
                bool isConnected = connection.State == HubConnectionState.Connected;

                // The test connection is stopped before returning, so the check leaves no
                // connection open.
                await connection.StopAsync();

                return isConnected;
            }
            catch (Exception ex)
            {
                GenerateException(ex, ProcessActions.CheckConnection);
                Logger.Log(LogLevels.Error, ProcessActions.CheckConnection.ToString(), ex, LogDestination.File);
                return false;
            }
        }
    }
}
