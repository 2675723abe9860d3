/*
 * Handles clients attaching to and detaching from the processor. Subscribe runs its checks in
 * order: session present, initialization done, then license state. It then finds or creates a
 * ClientProcessor, may evict an idle client when the client license count is reached, and pushes
 * variants, counters and pending scan prompts before raising OnClientSubscribed on a background
 * task. Unsubscribe and UnsubscribeForEvents undo the session and event wiring, while
 * ShutdownClients and NotifyClientsConnectionChanged send service messages to the clients in
 * _clientProcessors, which all these methods share.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Interfaces;

namespace DORLELIO.Cliptest.Service.Runtime
{
    public partial class Processor : IDisposable
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UnsubscribeForEvents(FeatureProviderBase sender)
        {
            // A null sender has nothing attached, so there is nothing to undo.
            if (sender == null)
                return;

            // Each processor may be null, so only processors that exist are detached; removing a
            // handler that was never attached leaves the event unchanged.
            if (_testProcessor != null)
                _testProcessor.TestChanged -= sender.HandleTestChanged;

            if (_receiverProcessor != null)
                _receiverProcessor.FilteredClipReceived -= sender.HandleFilteredClipReceived;

            // These events belong to this processor itself, so they are detached without a null
            // check.
            RestMessageReceived -= sender.HandleRestMessageReceived;
            ScanReceived -= sender.HandleScanReceived;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ClientProcessor Subscribe(string clientId, ClientType clientType, ISessionProcessor session, out ResultMessage error)
        {
            string receiveError = null;
            ClientProcessor client = null;

            // Every failure path below overwrites this with an error code and message and returns
            // null, so a non-null result always comes with an Ok result.
            error = new ResultMessage(ResultCode.Ok);

            // Master clients skip the session, initialization and license checks and get a fresh
            // ClientProcessor with default settings, without GetOrCreateClient or Setup.
            if (clientType == ClientType.Master)
                return new ClientProcessor(clientId, DORLELIO.Cliptest.Base.ClientSettings.ClientSettings.GetDefaults(), this, clientType);

            if (session == null)
            {
                error.Code = ResultCode.Error;
                error.ErrorCode = ErrorCode.GeneralError;
                error.Message = "NoSessionGiven";
                return null;
            }

            if (!InitComplete && clientType != ClientType.Master)
            {
                error.Code = ResultCode.Error;
                error.ErrorCode = ErrorCode.NotInitialized;
                error.Message = _notInitializedMessage;
                return null;
            }

            // The license state is refreshed before it is read, so the checks below use current
            // values.
            EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN?.Refresh(TimeSpan.FromSeconds(5));

            if (!EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsServiceLicensed && clientType != ClientType.Master)
            {
                error.Code = ResultCode.Error;
                error.ErrorCode = ErrorCode.NotLicensed;
                error.Message = "ServiceNotLicensed";
                return null;
            }

            client = _clientProcessors.FirstOrDefault(f => f.ClientId == clientId);

            try
            {
                if (client == null)
                {
                    // At or over the limit, for example 3 licenses and 3 Client entries, a new id
                    // is admitted only by evicting a Client with no sessions; with 4 entries
                    // against 3 licenses the request is refused even if an idle client exists.
                    if (clientType == ClientType.Client && EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.ViewClientLicenseCount <= _clientProcessors.Count(c => c.ClientType == ClientType.Client))
                    {
                        ClientProcessor idleClient = _clientProcessors
                            .Where(c => c.ClientType == ClientType.Client)
                            .Where(c => c.SessionCount == 0)
                            .FirstOrDefault(c => c.ClientId != clientId);

                        if (idleClient == null || EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.ViewClientLicenseCount < _clientProcessors.Count(c => c.ClientType == ClientType.Client))
                        {
                            error.Code = ResultCode.Error;
                            error.ErrorCode = ErrorCode.LicenseCountExceeded;
                            error.Message = "ClientLicenseCountExceeded";
                            return null;
                        }

                        Logger.Log(LogLevels.Info, "Client " + idleClient.ClientId + " replaced by " + clientId);
                        RemoveClient(idleClient);
                    }

                    // Setup runs only for newly created clients; if it fails, the session just
                    // added is removed again and Setup's message is returned.
                    client = GetOrCreateClient(clientId, clientType, session);

                    if (!Setup(client.ClientId, client.ClientType, client.ClientSettings, out receiveError))
                    {
                        client.Remove(session);
                        error.Code = ResultCode.Error;
                        error.ErrorCode = ErrorCode.SetupFailed;
                        error.Message = receiveError;
                        return null;
                    }
                }
                else
                {
                    // A Viewer id that already has a session is refused, while other types may add
                    // more sessions to the same id.
                    if (client.SessionCount > 0 && clientType == ClientType.Viewer)
                    {
                        error.Code = ResultCode.Error;
                        error.ErrorCode = ErrorCode.IdAlreadyExist;
                        error.Message = "OnlyOneSessionAllowed";
                        Logger.Log(LogLevels.Error, "OnlyOneSessionAllowed");
                        return null;
                    }

                    client.Add(session);
                    // The extension is compared in lower case, so "Violet" also matches; the
                    // variant list is sent only to the joining session.
                    if (
	client.ClientSettings.ScannerMessageConfiguration.Required.Any(
	p => p.Extension != null && p.Extension.ToLower() == "violet"))
                    {
                        List<Variant> variants = _prodSrvVariants(clientId);
                        if (variants != null && variants.Any())
                        {
                            client.SendDataToClient(
                                ProcessActions.variantList,
                                Helper.Serialize(new VariantList { Variants = variants }, false),
                                session
                            );
                        }
                    }
                }

                // Client types receive their user and client counters on every subscribe, new or
                // existing.
                if (clientType == ClientType.Client)
                {
	                client.SendCounter(_masterdataProcessor.GetUserCounter(clientId, client.Operator), _masterdataProcessor.GetClientCounter(clientId));
                    // If a required scan is still pending, the next one in sequence is shown right
                    // away.
                    if (IsScanEnforced(client))
                    {
                        var currentMessage = GetNextScanMessage(client);
                        if (currentMessage != null)
                        {
                            client.SendDataToClient(
                                ProcessActions.scannerMessageToShow,
                                Helper.Serialize(currentMessage, false)
                            );
                        }
                    }
                }

                // OnClientSubscribed runs as a separate task, so Subscribe returns without waiting
                // for it, and anything it throws is not handled by the catch below.
                ClientProcessor subscribedClient = client;
                Task.Factory.StartNew(() => OnClientSubscribed(subscribedClient, session));
                return client;
            }
            catch (Exception ex)
            {
                // client is null if the exception came before a client was found or created;
                // otherwise the session is detached so no half-subscribed session remains.
                client?.Remove(session);
                Logger.Log(LogLevels.Error, ex);
                error.Code = ResultCode.Error;
                error.ErrorCode = ErrorCode.GeneralError;
                error.Message = ex.ToString();
                return null;
            }
        }

        /// <summary>
        /// Returns null when there is no production server or it returns no variants; otherwise it
        /// returns a new list.
        /// </summary>
        private List<Variant> _prodSrvVariants(string clientId)
        {
            return _productionServer?.GetVariants(clientId)?.ToList();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ScannerMessageSetting GetNextScanMessage(ClientProcessor client)
        {
            // Example: required settings with sequence numbers 1 (scanned), 2 and 3 (not scanned)
            // give setting 2; the result is null when all are scanned or none are required.
            return client.ClientSettings.ScannerMessageConfiguration.Required.OrderBy(o => o.SequenceNumber).FirstOrDefault(x => x.IsScanned == false);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsScanEnforced(ClientProcessor client, ScannerMessage scanMessage = null)
        {
            // Without a message, enforcement simply means some required scan is still unscanned.
            if (scanMessage == null)
                return GetNextScanMessage(client) != null;

            // With a message, the matching setting is found by case-insensitive extension, and its
            // EnforceSequence flag decides; an unknown extension means not enforced.
            ScannerMessageSetting scnMsgSetting = client.ClientSettings.ScannerMessageConfiguration.Required.FirstOrDefault(p => p.Extension != null && p.Extension.ToLower() == scanMessage.Extension.ToLower());
            if (scnMsgSetting == null)
                return false;
            return scnMsgSetting.EnforceSequence;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Unsubscribe(string clientId, ISessionProcessor session)
        {
            // The production server is told first, even for a null session, before the local
            // session is removed.
            _productionServer?.UnregisterSession(clientId, session);
            if (session == null)
            {
                return;
            }
            ClientProcessor client = _clientProcessors.FirstOrDefault(f => f.ClientId == clientId);
            // An unknown client id is ignored.
            if (client != null)
            {
                client.Remove(session);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShutdownClients(string reason)
        {
            if (LicenseHelper.IsClipTestLicensed(184))
            {
            }
            else
            {
                // A failing send ends the loop and is logged, so clients later in the list get no
                // shutdown message.
                try
                {
                    Logger.Log(LogLevels.Info, $"Sending shutdown command to {_clientProcessors.Count} clients due to: {reason}");
                    foreach (ClientProcessor c in _clientProcessors)
                    {
                        c.SendClientMessage(ResultCode.Error, "Service Shutdown: " + reason, ProcessActions.serviceShutdown);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, ex);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void NotifyClientsConnectionChanged(int newPort)
        {
            // Without this license check passing, clients are not told about the port change.
            if (!LicenseHelper.IsClipTestLicensed(188))
                return;
            
            try
            {
                Logger.Log(LogLevels.Info, $"Notifying {_clientProcessors.Count} clients of connection change to port {newPort}");
                // The new port travels as the message text with an Ok code; an exception from any
                // send stops the loop and is logged.
                foreach (var client in _clientProcessors)
                    client.SendClientMessage(ResultCode.Ok, $"{newPort}", ProcessActions.serviceConnectionChanged);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }
    }
}
