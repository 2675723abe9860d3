/*
 * A SignalR hub that keeps one session processor per connection in a static list shared by every
 * hub instance, guarded by Monitor with a five-second timeout. Connecting registers a processor
 * for the caller. Subscribe and SendDataToServer find that processor, turn the client's JSON into
 * a DataContainer, re-serialize it with Helper for the processor, and convert the processor's
 * reply back to JSON. Disconnecting goes through CloseSession to Unsubscribe, which unsubscribes,
 * disposes and removes the processor. Failures reach the client as a serialized DataContainer
 * carrying an error result rather than as an exception.
 */
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DORLELIO.Cliptest.SignalR.Server
{
    public class ControlHub : Hub
    {
        /// <summary>
        /// Static because SignalR creates a hub instance per invocation, so the list is the only
        /// state shared across calls and connections; every access locks on the list object itself.
        /// </summary>
        private static List<SignalrSessionProcessor> _sessions = new List<SignalrSessionProcessor>();
        /// <summary>
        /// Wait in milliseconds for the list lock; when it expires the caller logs a warning and
        /// skips or rejects the operation instead of blocking.
        /// </summary>
        protected const int ListLockTimeoutMs = 5000;

        public override Task OnConnectedAsync()
        {
            if (Monitor.TryEnter(_sessions, ListLockTimeoutMs))
            {
                try
                {
                    // Null entries are pruned on each connect before the duplicate check, which
                    // uses a null-tolerant lambda.
                    List<SignalrSessionProcessor> sessionsToRemove = _sessions
                        .Where(sp => sp == null)
                        .ToList();

                    foreach (var session in sessionsToRemove)
                    {
                        _sessions.Remove(session);
                    }

                    // A connection gets at most one processor here, and Subscribe reuses the same
                    // entry, so connecting and then subscribing does not create a second one.
                    if (!_sessions.Any(sp => sp?.SessionId == Context.ConnectionId))
                    {
                        // The caller proxy is captured so the processor can later push data to
                        // this client without looking it up by connection id.
                        _sessions.Add(new SignalrSessionProcessor(this, Context.ConnectionId, GetIpAddress(), Clients.Caller));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, ex, LogDestination.FileAndEventLog);
                }
                finally
                {
                    Monitor.Exit(_sessions);
                }
            }
            else
            {
                Logger.Log(LogLevels.Warn, "Couldn´t aquire lock on _sessions in OnConnectedAsync", LogDestination.FileAndEventLog);
            }

            // The base handler runs even if the lock timed out; the connection then has no
            // processor until Subscribe creates one.
            return base.OnConnectedAsync();
        }

        private string GetIpAddress()
        {
            try
            {
                string str = string.Empty;
                return str;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
                return string.Empty;
            }
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            CloseSession(Context.ConnectionId);

            return base.OnDisconnectedAsync(exception);
        }

        public void CloseSession(string connectionId)
        {
            Unsubscribe(connectionId);
        }

        /// <summary>
        /// Pushes a container as a single JSON string argument to the client method
        /// "SendDataToClient", preferring the given proxy and otherwise addressing the connection
        /// by id.
        /// </summary>
        public void SendDataToClient(string connectionId, DataContainer container, IClientProxy clientRef)
        {
            try
            {
                if (clientRef != null)
                {
                    // The send task is not awaited, so only exceptions thrown synchronously reach
                    // the catch below.
                    clientRef.SendAsync("SendDataToClient", JsonConvert.SerializeObject(container));
                    return;
                }

                Clients.Client(connectionId).SendAsync("SendDataToClient", JsonConvert.SerializeObject(container));
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
        }

        public String SendDataToServer(object data)
        {
            DataContainer data1;

            try
            {
                // This lookup takes the list lock only for the search itself; on a lock timeout the
                // session counts as not found.
                SignalrSessionProcessor sessionProc = null;
                if (Monitor.TryEnter(_sessions, ListLockTimeoutMs))
                {
                    try
                    {
                        sessionProc = _sessions.FirstOrDefault(sp => sp.SessionId == Context.ConnectionId);
                    }
                    finally
                    {
                        Monitor.Exit(_sessions);
                    }
                }

                // Covers both a missing entry and a lock timeout. The ProcessAction in the message
                // comes from the freshly created container, not from the request.
                if (sessionProc == null)
                {
                    data1 = new DataContainer();
                    Logger.Log(LogLevels.Fatal, "sessionProc not found");
                    data1.Result = new ResultMessage(ResultCode.Error, $"Error processing data from session {Context.ConnectionId} in ProcessAction {data1.ProcessAction}", ErrorCode.Undefined);
                    Logger.Log(LogLevels.Debug, $"[{Context.ConnectionId}] Sending message: {data1}", LogDestination.Debug);

                    return JsonConvert.SerializeObject(data1);
                }

                // Round trip: data.ToString() yields the client's JSON, Newtonsoft turns it into a
                // DataContainer, and Helper.Serialize produces the form the processor takes. The
                // processor runs outside the list lock, so other connections are not blocked
                // meanwhile.
                var output = sessionProc.SendDataToServer(Helper.Serialize(JsonConvert.DeserializeObject<DataContainer>(data.ToString()), false));

                // The processor's string reply is read back with Helper and re-encoded with
                // Newtonsoft, so the client always receives plain JSON.
                return JsonConvert.SerializeObject(Helper.Deserialize<DataContainer>(output));
            }
            catch (Exception ex)
            {
                data1 = new DataContainer();

                Logger.Log(LogLevels.Fatal, ex);
                data1.Result = new ResultMessage(ResultCode.Error, $"Error processing data from session {Context.ConnectionId} in ProcessAction {data1.ProcessAction}", ErrorCode.Undefined);
                Logger.Log(LogLevels.Debug, $"[{Context.ConnectionId}] Sending message: {data1}", LogDestination.Debug);

                return JsonConvert.SerializeObject(data1);
            }
        }

        // names the older SignalR client partials (011) invoke
        public string ProcessMessage(object data) => SendDataToServer(data);
        public string ReceiveMessage(object data) => SendDataToServer(data);
        public string AuthenticateMyself(object data) => SendDataToServer(data);

        public void Unsubscribe(string connectionId)
        {
            // With a hub context, only the caller's own connection id is accepted and other ids
            // are ignored silently; when Context is null the check is skipped and any id is
            // accepted.
            if (Context != null && connectionId != Context.ConnectionId)
            {
                return;
            }
            if (Monitor.TryEnter(_sessions, ListLockTimeoutMs))
            {
                try
                {
                    SignalrSessionProcessor sessionProc = _sessions.FirstOrDefault(sp => sp.SessionId == connectionId);

                    if (sessionProc == null)
                    {
                        return;
                    }

                    // Order is unsubscribe, dispose, then remove; if either of the first two
                    // throws, the catch logs it and the entry stays in the list.
                    sessionProc.Unsubscribe(false);
                    sessionProc.Dispose();

                    _sessions.Remove(sessionProc);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, ex, LogDestination.FileAndEventLog);
                }
                finally
                {
                    Monitor.Exit(_sessions);
                }
            }
            else
            {
                Logger.Log(LogLevels.Warn, "Couldn´t aquire lock on _sessions in Unsubscribe", LogDestination.FileAndEventLog);
            }
        }

        public string Subscribe(object data)
        {
            string returnValue;

            // Unlike SendDataToServer, the lock is held for the whole call, including the
            // processor's Subscribe, so concurrent connects, subscribes and unsubscribes wait up
            // to the timeout.
            if (Monitor.TryEnter(_sessions, ListLockTimeoutMs))
            {
                DataContainer dataContainerToSend;

                try
                {
                    SignalrSessionProcessor sessionProc = _sessions.FirstOrDefault(sp => sp.SessionId == Context.ConnectionId);

                    if (sessionProc == null)
                    {
                        // Creates the processor here if the connect handler did not register one,
                        // for example after its lock attempt timed out.
                        sessionProc = new SignalrSessionProcessor(this, Context.ConnectionId, GetIpAddress(), Clients.Caller);
                        _sessions.Add(sessionProc);
                    }

                    DataContainer container = JsonConvert.DeserializeObject<DataContainer>(data.ToString());
                    var container1 = sessionProc.Subscribe(Helper.Serialize(container, false));

                    returnValue = JsonConvert.SerializeObject(Helper.Deserialize<DataContainer>(container1));
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, ex, LogDestination.FileAndEventLog);
                    dataContainerToSend = new DataContainer();
                    // Context is accessed null-safely here, so building the error reply cannot
                    // itself fail on a missing context.
                    dataContainerToSend.Result = new ResultMessage(ResultCode.Error, $"Error processing data from session {Context?.ConnectionId} in ProcessAction {dataContainerToSend.ProcessAction}", ErrorCode.Undefined);

                    Logger.Log(LogLevels.Debug, $"[{Context?.ConnectionId}] Sending message: {dataContainerToSend}", LogDestination.Debug);

                    returnValue = JsonConvert.SerializeObject(dataContainerToSend);
                }
                finally
                {
                    Monitor.Exit(_sessions);
                }
            }
            else
            {
                string str = "Couldn´t aquire lock on _sessions in Subscribe";
                Logger.Log(LogLevels.Warn, str, LogDestination.FileAndEventLog);
                
                // On a lock timeout the reply carries the warning text itself as the error
                // message, and the processor is never called.
                DataContainer dataContainerToSend = new DataContainer(){Result = new ResultMessage(ResultCode.Error, str, ErrorCode.Undefined)};
                
                Logger.Log(LogLevels.Debug, $"[{Context?.ConnectionId}] Sending message: {dataContainerToSend}", LogDestination.Debug);

                return JsonConvert.SerializeObject(dataContainerToSend);
            }

            // Holds either the processor's converted reply or the serialized error container from
            // the catch block.
            return returnValue;
        }
    }
}
