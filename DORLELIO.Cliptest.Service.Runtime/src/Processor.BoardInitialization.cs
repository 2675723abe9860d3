/*
 * Initializes boards and broadcasts service status to clients. InitializeBoard looks up each board
 * id, asks the masterdata processor for that board's clip statuses, and gathers them into one
 * list. The combined list is handed to Receiver_ClipChanged in a single call.
 * BroadcastServiceStatus serializes the current status once and sends it to every non-null client
 * processor.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Service.Runtime {
    public partial class Processor : IDisposable {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions
            .NoInlining)]
        private void BroadcastServiceStatus() {
            // Serialized once outside the loop, so every client receives the same element.
            XElement serviceStatus = Helper.Serialize(GetServiceStatus(), false);

            foreach (var client in _clientProcessors) {
                if (client == null) {
                    continue;
                }

                client.SendDataToClient(ProcessActions.ServiceStatus, serviceStatus);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions
            .NoInlining)]
        public ResultMessage InitializeBoard(ICollection<Guid> boardIds) {
            try {
                var clipStatuses = new List<ClipStatus>();
                foreach (var boardId in boardIds) {
                    // GetBoard sits outside the per-board try, so an exception here is caught by
                    // the outer handler and ends the whole call.
                    var board = _masterdataProcessor.GetBoard(boardId);
                    try {
                        if (board == null) {
                            // A missing board stops the call at once, and clips already gathered
                            // from earlier ids are never passed on.
                            return new ResultMessage(ResultCode.NotOk, "", ErrorCode.BoardNotFound);
                        }

                        Logger.Log(LogLevels.Info, "InitializeBoard: ", board.Title);

                        var boardClips = _masterdataProcessor.InitializeBoard(board);
                        if (boardClips == null) {
                            var errorMessage = "InitializeBoard: " + board.Title + " - Config is null";
                            Logger.Log(LogLevels.Error, errorMessage);
                            return new ResultMessage(ResultCode.NotOk, errorMessage, ErrorCode.ConfigError);
                        }

                        // A null config is an error that ends the call, but an empty one only logs
                        // a warning and skips that board.
                        if (!boardClips.Any()) {
                            var warningMessage = "InitializeBoard: " + board.Title + " - Config is empty";
                            Logger.Log(LogLevels.Warn, warningMessage);
                            continue;
                        }

                        clipStatuses.AddRange(boardClips);
                    }
                    catch (Exception boardException) {
                        // A failure for one board is logged and the loop moves on, so that board
                        // adds no clips.
                        Logger.Log(LogLevels.Fatal, boardException);
                    }
                    finally {
                        // The finally block also runs after the return, continue and catch paths,
                        // so "done" is logged for each board that was found.
                        if (board != null) {
                            Logger.Log(LogLevels.Info, "InitializeBoard: done: ", board.Title);
                        }
                    }
                }

                // For example, two boards that both have empty configs leave the list empty and
                // give DevicesNotFound.
                if (!clipStatuses.Any()) {
                    const string noDevicesMessage = "InitializeBoard: Device information not found";
                    return new ResultMessage(ResultCode.NotOk, noDevicesMessage, ErrorCode.DevicesNotFound);
                }


                Receiver_ClipChanged(this, new ClipReceivedEventArgs(clipStatuses));


                return new ResultMessage(ResultCode.OK);
            }
            catch (Exception ex) {
                Logger.Log(LogLevels.Fatal, ex);
                return new ResultMessage(ResultCode.NotOk, ex.Message);
            }
        }
    }
}
