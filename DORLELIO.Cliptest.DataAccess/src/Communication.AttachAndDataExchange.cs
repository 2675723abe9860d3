using System;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.DataAccess;

/// <summary>
/// Class to facilitate communication towards the srv service.
/// </summary>
public partial class Communication
{
  /// <summary>
  /// Asynchronously attempts to connect to the SignalR client.
  /// </summary>
  private static async void ConnectAsync()
  {
    // Held apart from the direct enum use below so the catch block records the same action.
    ProcessActions procType = ProcessActions.SignalrClientConnect;
    IsSubscribed = false;
    bool attached = false;

    // The method is async void, so callers cannot await it and only this catch sees failures.
    try
    {
      Logger.Log(LogLevels.Debug, LanguageHandler.GetWording(10000), LogDestination.All);

      if (SignalrClient != null)
      {
        await SignalrClient.InvokeAsync<string>("AttachClientToUpdates", SignalrClient.ConnectionId);
        attached = true;

        Logger.Log(LogLevels.Info, LanguageHandler.GetWording(10002), LogDestination.All);
        OnDataChanged(new DataContainer(ProcessActions.SignalrClientConnect, null, new ResultMessage(ResultCode.OK)));
      }
      else
      {
        Logger.Log(LogLevels.Debug, LanguageHandler.GetWording(10001), LogDestination.All);
      }
    }
    catch (Exception? ex)
    {
      SetProcessAction(ex, procType);
     Logger.Log(LogLevels.Error, procType.ToString(), ex, LogDestination.All);
    }
    finally
    {
      // The client is aborted when the attempt did not attach it to updates.
      if (!attached)
      {
        AbortClient();
      }
    }
  }
  /// <summary>
  /// Sends the specified message containing operator details to the server. This method handles the communication
  /// between the client and the server to log in the operator.
  /// </summary>
  /// <param name="loggedInOperator">The operator to login.</param>
  public static async void DataExchange(string loggedInOperator)
  {
    ProcessActions processType = ProcessActions.ClipboardDataExchange;

    ClientMessageType messageType = ClientMessageType.ClientMessageService;
    // A null, empty or whitespace-only operator is still sent, but marked as Unkown.
    if (loggedInOperator == null || string.IsNullOrEmpty(loggedInOperator.Trim()))
    {
      messageType = ClientMessageType.Unkown;
    }

    ClientMessage message = new(loggedInOperator, messageType);

    // The message is serialized into the container here, and the whole container is serialized
    // again on sending.
    DataContainer container = new DataContainer(processType, Helper.Serialize(message));
    try
    {
      Logger.Log(LogLevels.Debug, $"{Environment.NewLine}{container}", LogDestination.All);

      // A null client throws here and is recorded through the catch below.
      string result = await SignalrClient!.InvokeAsync<string>("ReceiveMessage", JsonConvert.SerializeObject(container));

      // A JSON null reply gives a null container, which is passed on unchanged.
      DataContainer? response = JsonConvert.DeserializeObject<DataContainer>(result);

      Logger.Log(LogLevels.Debug, $"{Environment.NewLine}{response}", LogDestination.All);

      OnDataReceived(response);
    }
    catch (Exception? ex)
    {
      SetProcessAction(ex, processType);
      Logger.Log(LogLevels.Error, processType.ToString(), ex, LogDestination.All);
    }
  }
}
