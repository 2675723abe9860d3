/*
 * Handles scanner messages from clients and builds the board blacklist from master data and recent
 * board usage. HandleScanMessage finds the client's ClientProcessor and passes most message types
 * to the production server. It answers the client only for fast processing or manual error logs,
 * then records the message through the board usage update. GetCombinedBoardBlacklist reads the
 * master data boards and narrows them with the configured title pattern. When a blacklist time
 * window is set, it also prunes the shared _boardUsage map and returns only clip names of boards
 * that have no usage entry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;  // LogLevels, LogDestination
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.DataTypes.ResultTypes;
using DORLELIO.Cliptest.Base.DataTypes.Service;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.Network;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Service.CommandHandler;
using DORLELIO.Cliptest.Service.Runtime.Bases;
using DORLELIO.Library.Settings;

using LStart = DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels;


namespace DORLELIO.Cliptest.Service.Runtime
{
    /// <summary>
    /// Klasse für die Verarbeitung der Pick-/Clip-Meldungen der Clients.
    /// </summary>
    public partial class Processor : IDisposable
    {
        /// <summary>
        /// Errors anywhere in the handling are logged to file and not rethrown, so a bad message
        /// never reaches the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleScanMessage(string clientId, ScannerMessage message)
        {
            try
            {
                if (message == null) return;
                // Uses the first processor whose ClientId matches; a client without a processor
                // gets a warning and nothing else happens.
                ClientProcessor clientProcessor =
                    _clientProcessors.FirstOrDefault(x => x.ClientId == clientId);

                if (clientProcessor == null)
                {
                    Logger.Log(LStart.warning, "Clienhandler nicht gefunden my not me :  " + clientId + ".", LogDestination.file);
                    return;
                }

                switch (message.MessageType)
                {
                    case ScannerMessageType.unknown:
                        Logger.Log(LStart.warning, "Unbekannte Scanner-Meldung : " + message.Data, LogDestination.file);
                        break;

                    // These six types go through the production server; only manualclip is still
                    // handled while a test runs for this client.
                    case ScannerMessageType.startworking:
                    case ScannerMessageType.boardbarcode:
                    case ScannerMessageType.barcodevalidation:
                    case ScannerMessageType.mixedbarcode:
                    case ScannerMessageType.manualerrorlog:
                    case ScannerMessageType.manualclip:
                        if (message.MessageType != ScannerMessageType.manualclip &&
                            _testProcessor.IsTestRunningForClient(clientProcessor.ClientId))
                        {
                            Logger.Log(LStart.warning,
                                $"Meldung ignoriert wegen gestartetem Test, Typ: {message.MessageType}, Daten: {message.Data}, Client: {clientProcessor.ClientId}",
                                LogDestination.file);
                            // This break leaves only the switch, so an ignored message still
                            // reaches the board usage update after it.
                            break;
                        }

                        bool isFast = GetIsFastFromClientSetting(clientProcessor, message);
                        // The fast flag comes from the client's settings and is passed on, and it
                        // decides whether the client gets an answer.
                        ReturnContainer result = _productionServer.HandleScanMessage(clientId, message, clientProcessor.ClientSettings.Processing.Workplace, isFast);

                        // Without fast processing nothing is sent back, except for manual error
                        // logs, which always continue to the reply steps.
                        if (!isFast && message.MessageType != ScannerMessageType.manualerrorlog)
                            break;

                        // Example: a fast boardbarcode with result ok and a settings object gets a
                        // status line, then the serialized settings as clipboardsettings; a
                        // manualerrorlog gets at most the status line.
                        if (result.Result == ResultCode.ok)
                            clientProcessor.SendClientMessage(ResultCode.ok, result.Message, ProcessActions.setstatusline);
                        // The object is cast to ScannerMessageSetting before it is serialized and
                        // sent.
                        if (result.Object != null && message.MessageType != ScannerMessageType.manualerrorlog)
                            clientProcessor.SendDataToClient(ProcessActions.clipboardsettings, Helper.Serialize((ScannerMessageSetting)result.Object, false));
                        break;

                    case ScannerMessageType.masterdatachanged:
                        // The result of the production server is not used here; the change is
                        // announced only through the notification below, with an empty second
                        // argument.
                        _productionServer.HandleScanMessage(clientId, message, clientProcessor.ClientSettings.Processing.Workplace, false);
                        NotifyMasterDataChanged(clientProcessor.ClientId, string.Empty);
                        break;

                    case ScannerMessageType.changetestermode:
                        _productionServer.HandleScanMessage(clientId, message, clientProcessor.ClientSettings.Processing.Workplace, false);
                        NotifyTesterModeChanged(clientProcessor.ClientId, string.Empty);
                        break;

                    default: Logger.Log(LStart.warning, "Scanner-Meldung nicht erkannt : " + message.Data, LogDestination.file); break;
                }
                // Runs after every message that reached the switch, including unknown and ignored
                // ones; only a null message, a missing client or an exception skip it.
                UpdateClientsBoardUageMapSet(clientId, clientProcessor.ClientSettings.Processing.Workplace, clientProcessor.Operator, message);
            }
            catch (Exception ex) { Logger.Log(LStart.errors, ex, LogDestination.file); }
        }

        /// <summary>
        /// das sind die dynamische Blacklist und die statische Blacklist
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private HashSet<string> GetCombinedBoardBlacklist()
        {
            try
            {
                Logger.Log(LStart.debug, "Kombinierte Board-Blacklist wird ermittelt", LogDestination.both);

                // All master data boards are copied into a list that the next steps filter.
                List<Board> workingSetOfBoardsList = _masterdataProcessor.GetMasterData().Boards.ToList();
                if (workingSetOfBoardsList == null) // NullpointerException geschichten
                {
                    Logger.Log(LStart.information, "Keine Masterdaten für workingSetOfBoardsList vorhanden", LogDestination.both);
                    return new HashSet<string>();
                }



                // Regex Blacklist
                if (!string.IsNullOrEmpty(_appConfig.BoardFilterConfiguration.BoardTitlePattern))
                {
                    // auf workintSetOfBoardsList anwenden
                    workingSetOfBoardsList =
                        workingSetOfBoardsList
                        .Where(b => b.Label != null &&
                                    System.Text.RegularExpressions.Regex.IsMatch(b.Label, _appConfig.BoardFilterConfiguration.BoardTitlePattern))
                        .ToList();
                }

                // Dynamic Board Black List

                if (_appConfig.BoardFilterConfiguration.BlackListMinutes > 0)
                {
                    // The current keys and a list of the values are read here, so the filtering
                    // below works on fixed collections while the map is changed.
                    var usageMapKeysSet = _boardUsage.Keys;
                    // als List weil boardUsageInfoDictionary threadsicher iterieren und beim Iterieren ändern geht nicht.
                    List<BoardUsageInfo> workingSetOfBoardsUsageInfo = _boardUsage.Values.ToList();

                    // Boards with a label that does not start with the ScannerApplicationAZR
                    // prefix and that have no usage entry under that label; this query runs only
                    // when the result is built.
                    var boardsWithoutUsageInfo =
                        workingSetOfBoardsList
                            .Where(board =>
                                board?.Label != null &&
                                !board.Label.StartsWith(Base.Assets.Versioning.ScannerApplicationAZR) &&
                                !workingSetOfBoardsUsageInfo
                                .Select(bui => bui.BoardLabel)
                                .Contains(board.Label)
                            );
                    // Labels of the boards without usage info.
                    var boardLabelsWithoutUsageInfo =
                        boardsWithoutUsageInfo
                            .Select(board => board.Label)
                            .ToList();

                    // Cleanup for boards that are not in the current usaage map set
                    foreach (
                        string boardNameFileNameStringWithoutExstension in
                        usageMapKeysSet.Except(
                            workingSetOfBoardsList.Select(board => board?.Label)
                            ))
                    {
                        // Each usage key whose label is no longer in the filtered board list is
                        // logged and removed, which keeps the map limited to current boards.
                        // Example: keys B and C with boards A and B remove C.
                        Logger.Log(LStart.information,
                            $"Ausmisten des nun nicht getesteten Boards {boardNameFileNameStringWithoutExstension} vom letzten Test {_appConfig.BoardFilterConfiguration.BlackListMinutes} Minuten",
                            LogDestination.both);

                        if (_boardUsage.ContainsKey(boardNameFileNameStringWithoutExstension))
                        {
                            // The key is checked first, and a removal that still fails is only
                            // logged, not retried.
                            if (!_boardUsage.TryRemove(boardNameFileNameStringWithoutExstension, out _))
                            {
                                Logger.Log(LStart.warning, $"Fehler beim Ermitteln der Blacklist von Board " +
                                    $"{boardNameFileNameStringWithoutExstension} wird aus Blackl st entfernt", LogDestination.both);
                            }
                        }
                    }

                    // +  alle Boards...Clips in boardList, deren boardid oder clipid nicht zu finden ist !
                    return new HashSet<string>(
                                    boardsWithoutUsageInfo
                                    .SelectMany(b => b.Clips)
                                    .Select(c => c.ClipName)
                                    .ToList()
                                );

                }

                // alle Boards...Clips in boardList:

                return new HashSet<string>(
                        workingSetOfBoardsList
                        .SelectMany(b => b.Clips)
                        .Select(c => c.ClipName)
                        .ToList()
                    );


            }
            catch (Exception ex) { Logger.Log(LStart.errors, ex, LogDestination.both); return new HashSet<string>(); }
            finally { Logger.Log(LStart.debug, "Kombinierte Board-Blacklist wird ermittelt", LogDestination.both); }

        }
    }

}
