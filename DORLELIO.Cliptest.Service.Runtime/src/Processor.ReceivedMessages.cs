/*
 * Routes incoming events to the Processor's collaborators and connected clients. Clip changes go
 * to the test processor and then, when one is configured, to the production server. Client
 * messages are dispatched by their ProcessAction: user interactions update the current test and
 * its critical events, clip status is passed to the receiver processor, and scanner messages are
 * routed through ClipReader_ScannerMessageReceived. Scanner routing picks target clients from the
 * configured address mappings, otherwise by scanner id, and an empty client id widens the target
 * to every client processor.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Service.Runtime
{
    public partial class Processor : IDisposable
    {
        #region private methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Receiver_ClipChanged(object? sender, ClipReceivedEventArgs e)
        {
            // The test processor is always notified first; the production server only sees the
            // change when it exists.
            _testProcessor.ReceiverProcessor_ClipChanged(sender, e);

            if (_productionServer != null)
                _productionServer.ReceiverProcessor_ClipChanged(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClipReader_ScannerMessageReceived(string clientId, ScannerMessage scanMessage)
        {
            try
            {
                // A null message can arrive from the ScannerMessage case when the client payload
                // fails to deserialize, and it is dropped without logging.
                if (scanMessage == null)
                    return;

                if (scanMessage.MessageType == ScannerMessageType.Unknown)
                {
                    Logger.Log(LogLevels.Warn, $"Unusual scanner message ({scanMessage.MessageType}) was received on client {clientId}");
                    return;
                }

                var matchingClients = new List<string>();

                // Address mappings take priority. Distinct keeps a client from receiving the same
                // message twice when several mappings name it.
                if (_appConfig != null && _appConfig.ScannerAddressStampMappings != null)
                {
                    matchingClients = _appConfig.ScannerAddressStampMappings
                        .Where(x => scanMessage.IsMatchingClientAddress(x))
                        .Select(x => x.ClientId)
                        .Distinct().ToList();
                }

                // Scanner-id matching is only a fallback, used when no mapping matched or no
                // mappings are configured. It has no Distinct.
                if (!matchingClients.Any())
                {
                    matchingClients = _clientProcessors.Where(x => scanMessage.IsMatchingScannerId(x))
                        .Select(x => x.ClientId)
                        .ToList();
                }

                // An empty client id acts as a wildcard. For example, matches ["", "A"] are
                // replaced by the ids of all client processors, so "A" is not sent to twice.
                if (matchingClients.Contains(string.Empty))
                {
                    matchingClients = _clientProcessors.Select(x => x.ClientId).ToList();
                }

                // When nothing matched, the loop does not run and the message is dropped without a
                // log entry.
                foreach (var cid in matchingClients)
                {
                    // A client other than the sender gets the raw data re-decoded with its own
                    // scanner settings. The sending client gets the original message unchanged.
                    if (cid != clientId)
                    {
                        Logger.Log(LogLevels.Debug, $"MIS-MATCH ID - Current_client_id <{clientId}> - matched_client_id <{cid}");

                        // An unknown client id gives a null cp and so null settings, which leads
                        // to a warning and a skip.
                        var cp = _clientProcessors.FirstOrDefault(x => x.ClientId == cid);
                        var settings = cp?.ClientSettings.ScannerMessageConfiguration;
                        if (settings == null)
                        {
                            Logger.Log(LogLevels.Warn, $"cannot get client settings for client {cid}");
                            continue;
                        }

                        // The offset passed is the length of the original prefix, or 0 when the
                        // message has none; a two-character prefix passes 2.
                        var messages = RS232Scanner.DecodeMessages(scanMessage.RawData, settings, scanMessage.Prefix?.Length ?? 0);
                        foreach (var message in messages)
                        {
                            // Known message types are forwarded. Unknown ones are logged, and an
                            // error is reported to the target client cp, not to the sender.
                            if (message.MessageType != ScannerMessageType.Unknown)
                            {
                                SendDataToClient(cid, message);
                                continue;
                            }

                            var infoMessage = $"Unusual scanner message was decoded from {scanMessage.RawData} sent by client {clientId}";

                            Logger.Log(LogLevels.Warn, infoMessage);

                            cp.SendClientMessage(ResultCode.Failed, infoMessage, ProcessActions.ErrorMessage);
                        }
                    }
                    else
                        SendDataToClient(cid, scanMessage);
                }
            }
            catch (Exception ex)
            {
                // An exception here also abandons any remaining target clients in the loop.
                Logger.Log(LogLevels.Error, $"error bei Verarbeitung von Scanner Meldung {clientId}", ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClientProcessor_ClientMessageReceived(object? sender, ClientMessageEventArgs e)
        {
            // Messages without a data container are ignored, as are senders that are not a
            // ClientProcessor and actions not handled by the switch.
            if (e.DataContainer == null)
                return;

            if (sender is ClientProcessor cp)
            {
                switch (e.DataContainer.ProcessAction)
                {
                    case ProcessActions.UserInteractionAction:
                        // An undeserializable interaction ends handling before anything is
                        // notified.
                        var msg = Helper.Deserialize<UserInteractionMessage>(e.DataContainer.Data);
                        if (msg == null)
                            return;
                        // The client processor and the production server are told about the action
                        // even when no current test exists for this client.
                        cp.ActionResponseReceived(msg.Action);
                        var currentTest = _testProcessor.GetTest(cp.ClientId);

                        if (_productionServer != null)
                            _productionServer.ActionResponseReceived(new ProductionInterfaceActionEventArgs(cp.ClientId, msg.Action, currentTest, msg));

                        // Only BoardShow goes on to critical-event handling. Every other action
                        // ends here.
                        if (msg.Action != RequestActions.BoardShow)
                            return;

                        // The inner Data is read as a critical-events payload. A missing test and
                        // an unreadable payload both get the same warning and error reply.
                        var ceMessage = Helper.Deserialize<CriticalEventsMessage>(msg.Data);
                        if (currentTest == null)
                        {
                            Logger.Log(LogLevels.Warn, "Testdaten für ermittelte Client ID konnten nicht gefunden werden");
                            cp.SendClientMessage(ResultCode.Failed, "Testdaten für ermittelte Client ID konnten nicht gefunden werden", ProcessActions.ErrorMessage);
                            return;
                        }
                        if (ceMessage == null)
                        {
                            Logger.Log(LogLevels.Warn, "Testdaten für ermittelte Client ID konnten nicht gefunden werden");
                            cp.SendClientMessage(ResultCode.Failed, "Testdaten für ermittelte Client ID konnten nicht gefunden werden", ProcessActions.ErrorMessage);
                            return;
                        }

                        // process critical events received from client
                        foreach (var critEvt in ceMessage.CriticalEvents)
                        {
                            // Events are matched by id. Ones not already on the test are skipped,
                            // never added, and matched ones have four fields overwritten.
                            var existingCriticalEvent = currentTest.CriticalEvents
                                .FirstOrDefault(ev => ev.CriticalEventId == critEvt.CriticalEventId);
                            if (existingCriticalEvent == null)
                                continue;

                            existingCriticalEvent.Comment = critEvt.Comment;
                            existingCriticalEvent.Operator = critEvt.Operator;
                            existingCriticalEvent.IsAcknowledged = critEvt.IsAcknowledged;
                            existingCriticalEvent.AckTimestamp = critEvt.AckTimestamp;
                        }
                        // The result is set from IsConfirmed even when no event matched: confirmed
                        // gives IO, otherwise NIO.
                        currentTest.Result = ceMessage.IsConfirmed ? TestResult.IO : TestResult.NIO;

                        // Finishing needs the production server and the client processor to agree.
                        // Without a production server the test is never finished here.
                        if (_productionServer != null && _productionServer.CanTestBeFinished(currentTest))
                        {
                            if (cp.CanTestBeFinished())
                                currentTest.ConfirmFinishTest();
                        }

                        break;
                    case ProcessActions.SendClipStatusFromClientToServer:
                        var cs = Helper.Deserialize<ClipStatus>(e.DataContainer.Data);
                        if (cs == null)
                            return;

                        // This Processor is passed as the sender of the received clip status.
                        _receiverProcessor.Clip_received(this, new ClipReceivedEventArgs(cs));
                        break;
                    case ProcessActions.ScannerMessage:
                        var scannerMessage = Helper.Deserialize<ScannerMessage>(e.DataContainer.Data);
                        // The sender's id is passed as the origin, so this client gets the message
                        // unchanged while other matched clients get a re-decoded copy.
                        ClipReader_ScannerMessageReceived(cp.ClientId, scannerMessage);
                        break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PurgeSettings_PurgeReceived(object? sender, EventArgs e)
        {
            // A purge trigger switches the start type to ByTrigger and persists the configuration.
            // _appConfig is not null-checked here, unlike in the scanner routing.
            _appConfig.PurgeSettings.StartType = PurgeStartTypes.ByTrigger;
            _appConfig.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void productionInterface_ConnectionStateChanged(object? sender, ProductionInterfaceStateEventArgs e)
        {
            try
            {
                // One message is built and serialized for every client. An established connection
                // maps to Success and a lost one to Failed.
                var sm = new ServerMessage(ProcessActions.SendConnectionStateFromServerToClient, e.ConnectionEstablished ? ResultCode.Success : ResultCode.Failed, string.Empty);
                foreach (var cp in _clientProcessors)
                {
                    cp.SendDataToClient(ProcessActions.SendConnectionStateFromServerToClient, Helper.Serialize(sm, false));
                }
            }
            catch (Exception ex)
            {
                // An exception stops the broadcast to the remaining clients.
                Logger.Log(LogLevels.Fatal, ex);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// The public methods below delegate straight to _masterdataProcessor and
        /// add no checks of their own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MasterData GetMasterData()
        {
            return _masterdataProcessor.GetMasterData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetImage(Guid imageId)
        {
            return _masterdataProcessor.GetImage(imageId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MatrixConfiguration GetMatrixLayout(Guid layoutId)
        {
            return _masterdataProcessor.GetMatrixLayout(layoutId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReturnContainer SetClipPositions(BoardPositioningMessage msg)
        {
            return _masterdataProcessor.SetClipPositions(msg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReturnContainer SetMatrixLayout(MatrixConfigurationMessage msg)
        {
            return _masterdataProcessor.SetMatrixLayout(msg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReturnContainer SetModules(ModulesMessage msg)
        {
            return _masterdataProcessor.SetModules(msg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModulesMessage GetModules()
        {
            return _masterdataProcessor.GetModules();
        }

        #endregion
    }
}
