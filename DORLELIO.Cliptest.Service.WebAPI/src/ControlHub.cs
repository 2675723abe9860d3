/*
 * Hosts one SignalrSessionProcessor per SignalR connection id in a static list, creating it on
 * connect or on the first Subscribe and removing it on disconnect or Unsubscribe. Client calls
 * arrive as JSON, are deserialized into a DataContainer, converted to XML with Helper.Serialize
 * and passed to the matching processor. The processor's XML reply is turned back into a
 * DataContainer and returned as JSON. Failures are logged and returned as a container with an
 * ERROR result instead of being thrown. Pushes started by the server go through SendDataToClient,
 * which calls the client's SendDataToClient method with a JSON string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNet.SignalR;
using Newtonsoft.Json;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Service.WebAPI
{
    public class ControlHub : Hub
    {
        /// <summary>
        /// Static because SignalR makes a new hub instance for each call, so this list is the only
        /// place sessions outlive a call. It is searched linearly by connection id.
        /// </summary>
        private static List<SignalrSessionProcessor> _sessions = new List<SignalrSessionProcessor>();

        public override System.Threading.Tasks.Task OnConnected()
        {
            // The Any check keeps at most one processor per connection id, since Subscribe can
            // also create one.
            if (!_sessions.Any(sp => sp.SessionId == Context.ConnectionId))
            {
                _sessions.Add(new SignalrSessionProcessor(this, Context.ConnectionId,GetIpAddress()));
            }

            return base.OnConnected();
        }

        public override System.Threading.Tasks.Task OnReconnected()
        {
            // A reconnect only logs; nothing is added to or removed from _sessions here.
            Logger.Log(LogLevels.Debug, "Client reconnected with id " + Context.ConnectionId + " from address " + GetIpAddress());
            return base.OnReconnected();
        }

        private string GetIpAddress()
        {
            try
            {
                object value;
                // Reads the OWIN environment entry; if the key is absent, value stays null and an
                // empty string is returned.
                Context.Request.Environment.TryGetValue("server.RemoteIpAddress", out value);
                return value != null ? (String)value : string.Empty;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return string.Empty;
            }
        }

        public override System.Threading.Tasks.Task OnDisconnected(bool stopCalled)
        {            
            // Goes through Unsubscribe(connectionId), which unsubscribes and disposes the
            // processor and drops it from the list.
            CloseSession(Context.ConnectionId);
            return base.OnDisconnected(stopCalled);
        }

        public void CloseSession(string connectionId)
        {
            Unsubscribe(connectionId);
        }

        public void SendDataToClient(string connectionId, DataContainer container)
        {
            try
            {                
                // Invokes the client-side method dynamically with the container as a JSON string.
                // Exceptions are logged here and not rethrown to the caller.
                Clients.Client(connectionId).SendDataToClient(JsonConvert.SerializeObject(container));
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        public string SendDataToServer(object data)
        {
            try
            {
                var sessionProc = _sessions.FirstOrDefault(sp => sp.SessionId == Context.ConnectionId);

                if (sessionProc == null)
                {
                    var container = new DataContainer();
                    Logger.Log(LogLevels.Error, "sessionProc not found");
                    // The container is new, so the ProcessAction shown in the message is its
                    // default value, not the caller's action.
                    container.Result = new ResultMessage(ResultCode.ERROR, $"Error processing data from session {Context.ConnectionId} in ProcessAction {container.ProcessAction}", ErrorCode.DATAPROCESSREQUESTPROCESSING);
                    Logger.Log(LogLevels.Debug, $"[{Context.ConnectionId}] Sending message: {container}", LogDestination.File);
                    return JsonConvert.SerializeObject(container);
                }

                var deserializedMessage =
                       JsonConvert.DeserializeObject<DataContainer>(data.ToString());


                // For this action, Data holds a serialized CompressedMessage. Its CompressedData
                // is unzipped to XML text and parsed, then a new container carrying that XML as
                // Data is sent on, keeping the original action and Result.
                if (deserializedMessage.ProcessAction == ProcessActions.PROCESSSERVICEDATA)
                {
                    var xmlData = System.Xml.Linq.XElement.Parse(Helper.Unzip(Helper
                        .Deserialize<CompressedMessage>(deserializedMessage.Data).CompressedData));
                    var newDataContainer = new DataContainer(deserializedMessage.ProcessAction, xmlData,
                        deserializedMessage.Result);
                    return JsonConvert.SerializeObject(
                        Helper.Deserialize<DataContainer>(
                            sessionProc.SendDataToServer(Helper.Serialize<DataContainer>(newDataContainer,false))));
                }

                // Every other action is passed through unchanged: JSON becomes an XML container,
                // and the processor's XML reply becomes a DataContainer and then JSON again.
                return JsonConvert.SerializeObject(
                    Helper.Deserialize<DataContainer>(
                        sessionProc.SendDataToServer(Helper.Serialize<DataContainer>(deserializedMessage,false))));
            }
            catch (Exception ex)
            {
                var container = new DataContainer();
                Logger.Log(LogLevels.Error, ex);
                container.Result = new ResultMessage(ResultCode.ERROR, $"Error processing data from session {Context.ConnectionId} in ProcessAction {container.ProcessAction}", ErrorCode.DATAPROCESSREQUESTPROCESSING);
                Logger.Log(LogLevels.Debug, $"[{Context.ConnectionId}] Sending message: {container}", LogDestination.File);
                return JsonConvert.SerializeObject(container);
            }
        }

        public void Unsubscribe()
        {            
            Unsubscribe(Context.ConnectionId);
        }

        public void Unsubscribe(string connectionId)
        {            
            try
            {
                // Only the caller's own connection can be closed. When the processor calls back
                // through the hub instance that created it, that instance's Context has the same
                // connection id, so the check passes. With no Context, any id is accepted.
                if (Context != null && connectionId != Context.ConnectionId)
                {
                    return;
                }
                var sessionProc = _sessions.FirstOrDefault(sp => sp.SessionId == connectionId);

                if (sessionProc == null)
                {
                   return ;
                }
                // Passing false keeps the processor from calling back into CloseSession here,
                // which would re-enter this method. The processor's Dispose is guarded, so the
                // second Dispose call only repeats the flag check.
                sessionProc.Unsubscribe(false);
                sessionProc.Dispose();
                _sessions.Remove(sessionProc);
            }
            catch(Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        public string Subscribe(object data)
        {
            try
            {
                var sessionProc = _sessions.FirstOrDefault(sp => sp.SessionId == Context.ConnectionId);

                // A missing processor is created here, so a client can subscribe even after its
                // entry was removed.
                if (sessionProc == null)
                {
                    sessionProc = new SignalrSessionProcessor(this, Context.ConnectionId, GetIpAddress());
                    _sessions.Add(sessionProc);
                }
                var container =
                       JsonConvert.DeserializeObject<DataContainer>(data.ToString());
                return JsonConvert.SerializeObject(
                    Helper.Deserialize<DataContainer>(
                        sessionProc.Subscribe(Helper.Serialize(container,false))));
            }
            catch(Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                var container = new DataContainer();
                container.Result = new ResultMessage(ResultCode.ERROR, $"Error processing data from session {Context.ConnectionId} in ProcessAction {container.ProcessAction}", ErrorCode.DATAPROCESSREQUESTPROCESSING);
                Logger.Log(LogLevels.Debug, $"[{Context.ConnectionId}] Sending message: {container}", LogDestination.File);
                return JsonConvert.SerializeObject(container);
            }
        }        
    }
}
