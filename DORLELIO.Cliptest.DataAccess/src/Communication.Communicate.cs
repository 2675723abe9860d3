/*
 * Sends a request to a SignalR hub and passes the decoded reply to a shared receive handler. Each
 * Communicate overload wraps a message in a DataContainer tagged with a ProcessActions value. It
 * serializes that container to JSON, invokes the hub method named by Constant.SIGNALR_METHODE, and
 * awaits a string reply. The reply is deserialized back into a DataContainer and handed to
 * OnDataReceived. All overloads use the shared SignalrClient, which must be connected before any
 * call. A failure at any step goes to HandleCommunicationError with the action, and is then logged
 * as fatal.
 */
using System;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using Enums = DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.DataAccess
{
    public partial class Communication
    {
        /// <summary>
        /// Asks for the test modes; the payload is an empty TestModesMessage, so the GetTestModes
        /// tag is what identifies the request.
        /// </summary>
        public static async void Communicate()
        {
            ProcessActions processAction = ProcessActions.GetTestModes;
            try
            {
                TestModesMessage data = new TestModesMessage();

                // The message is serialized on its own by Helper.Serialize before the whole
                // container is serialized again by JsonConvert for the hub call.
                DataContainer result = new DataContainer(processAction, Helper.Serialize(data));
                Logger.Log(Enums.LogLevels.Debug, $" - Sent{Environment.NewLine}{result}", Enums.LogDestination.Both);

                // Retrieve the response in the string object below.
                
                    var signalrRetString = await SignalrClient.InvokeAsync<string>(Constant.SIGNALR_METHODE, JsonConvert.SerializeObject(result));

                DataContainer returnData = JsonConvert.DeserializeObject<DataContainer>(signalrRetString);
                Logger.Log(Enums.LogLevels.Debug, $" - Received{Environment.NewLine}{returnData}", Enums.LogDestination.Both);

                OnDataReceived(returnData);
            }
            catch (Exception e)
            {
                // Because the method is async void, an exception cannot reach the caller, so this
                // catch is where failures are reported; the error handler runs before the fatal
                // log entry is written.
                HandleCommunicationError(e, processAction);
                Logger.Log(Enums.LogLevels.Fatal, processAction.ToString(), e, Enums.LogDestination.Both);
            }
        }
        /// <summary>
        /// Asks for the license under the GetLicense tag; the payload sent is a newly constructed
        /// LicenseMessage.
        /// </summary>
        public static async void Communicate(LicenseMessage licenseMessage)
        {
            ProcessActions processAction = ProcessActions.GetLicense;
            try
            {

                LicenseMessage data = new LicenseMessage();

                DataContainer result = new DataContainer(processAction, Helper.Serialize(data));
                Logger.Log(Enums.LogLevels.Debug, $" - Sent{Environment.NewLine}{result}", Enums.LogDestination.Both);

                var signalrRetString = await SignalrClient.InvokeAsync<string>(Constant.SIGNALR_METHODE, JsonConvert.SerializeObject(result));

                DataContainer returnData = JsonConvert.DeserializeObject<DataContainer>(signalrRetString);
                Logger.Log(Enums.LogLevels.Debug, $" - Received{Environment.NewLine}{returnData}", Enums.LogDestination.Both);

                OnDataReceived(returnData);
            }
            catch (Exception e)
            {
                HandleCommunicationError(e, processAction);
                Logger.Log(Enums.LogLevels.Fatal, processAction.ToString(), e, Enums.LogDestination.Both);
            }
        }
        /// <summary>
        /// Sends the given settings under the caller's chosen action, so one method serves any
        /// settings action, and logs whether the service accepted them.
        /// </summary>
        public static async void Communicate(ProcessActions processAction, ServiceSettingsMessage serviceSettingsMessage)
        {
            Logger.Log(Enums.LogLevels.Debug, "Entering Communicate...", Enums.LogDestination.Both);
            ServiceSettingsMessage data = serviceSettingsMessage;
            try
            {
                DataContainer result = new DataContainer(processAction, Helper.Serialize(data));
                Logger.Log(Enums.LogLevels.Debug, $" - Sent{Environment.NewLine}{result}", Enums.LogDestination.Both);
                var signalrRetString = await SignalrClient.InvokeAsync<string>(Constant.SIGNALR_METHODE, JsonConvert.SerializeObject(result));

                DataContainer returnData = JsonConvert.DeserializeObject<DataContainer>(signalrRetString);
                Logger.Log(Enums.LogLevels.Debug, $" - Received{Environment.NewLine}{returnData}", Enums.LogDestination.Both);

                if (returnData.Result != null)
                {
                    var resultCheck = returnData.Result;

                    if (resultCheck != null)
                    {
                        // A result code of 0 counts as success and logs an info text; any other
                        // code logs an error with the service's message appended.
                        if (resultCheck.Code == 0)
                        {
                            Logger.Log(Enums.LogLevels.Info, Constant.INFO_TEXT_17, Enums.LogDestination.Both);
                        }
                        else
                        {
                            Logger.Log(Enums.LogLevels.Error, Constant.ERROR_TEXT_9 + resultCheck.Message, Enums.LogDestination.Both);
                        }
                    }

                }
                // The reply is handed on whether or not it carried a Result, after any outcome has
                // been logged.
                OnDataReceived(returnData);
            }
            catch (Exception e)
            {
                // The error is reported against the caller's action rather than a fixed one.
                HandleCommunicationError(e, processAction);
                Logger.Log(Enums.LogLevels.Fatal, processAction.ToString(), e, Enums.LogDestination.Both);
            }
        }
    }
}
