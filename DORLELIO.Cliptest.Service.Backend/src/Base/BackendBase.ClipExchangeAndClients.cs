/*
 * Reassigns and swaps clip addresses, loads statistic test data from dated JSON files, and looks
 * up boards, client counters and client settings for the backend. Address changes are written onto
 * the clips found in the shared Boards collection, and Boards is then saved with SaveListToJson.
 * ExchangeClipAddress also keeps the ClipStatus list in step with the addresses in use, under a
 * Monitor lock that waits at most ListLockTimeoutMs. Statistic reading runs through
 * getStatisticData, which filters files by the date in their name and walks them in batches, and
 * processStatisticFiles, which parses each batch in parallel. Most public methods catch every
 * exception, log it, and return an error container, null or an empty list instead of throwing.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DORLELIO.Cliptest.Service.Backend.Base
{
    public abstract partial class BackendBase : IBackend, IDisposable
    {
        /// <summary>
        /// Finds the stored clip by Id across all boards and writes the new address onto it, not
        /// onto the passed clip. When EnforceUniqueClipIds is set, the request is rejected if the
        /// address is already used on that clip's board. That check includes the clip itself, so a
        /// clip asking again for the address it already has is refused.
        /// </summary>
        public virtual ReturnContainer ExchangeClipAddress(Clip clip, string address)
        {
            try
            {
                var list = Boards.SelectMany(b => b.Clips).ToList();
                var existingClip = list.FirstOrDefault(c => c.Id == clip.Id);

                if (existingClip == null)
                {
                    string errorMsg = $"Can´t find clip with Id {clip.Id} in database";
                    Logger.Log(LogLevels.Error, errorMsg);
                    return new ReturnContainer(ResultCode.Error, errorMsg);
                }

                if (BaseSettings.EnforceUniqueClipIds)
                {
                    // Picks the board that holds the clip, so uniqueness is only checked among
                    // that board's clips.
                    Board existingBoard = Boards.FirstOrDefault(b => b.Clips.Any(c => c.Id == clip.Id));
                    if (existingBoard != null)
                    {

                        var clipList = existingBoard.Clips.Where(c => c.Address == address).ToList();
                        if (clipList.Any())
                        {
                            // Lists the LED of every clip on the board with that address and uses
                            // the plural when more than one matches. For example, LEDs 3 and 7 on
                            // "A1" give "clips 3, 7".
                            string errorMsg = $"Clip address {address} already exists on board {existingBoard.Title} for {(clipList.Count > 1 ? "clips" : "clip")} {string.Join(", ", existingBoard.Clips.Where(c => c.Address == address).Select(c => c.LED))}";
                            Logger.Log(LogLevels.Error, errorMsg);

                            return new ReturnContainer(ResultCode.Error, errorMsg);
                        }
                    }
                }

                existingClip.Address = address;

                // If the lock times out, the clip already has its new address in memory, but
                // neither ClipStatus nor the file is updated. Only a warning is logged and the
                // method still returns Ok.
                if (Monitor.TryEnter(ClipStatus, ListLockTimeoutMs))
                {
                    try
                    {
                        // Compares the address carried by the passed clip against every clip after
                        // the update. When no clip still uses it, its status entry is dropped, so
                        // statuses follow only addresses in use.
                        if (list.All(c => c.Address != clip.Address))
                        {
                            var oldClipStatus = ClipStatus.FirstOrDefault(cs => cs.Address == clip.Address);
                            if (oldClipStatus != null)
                            {
                                ClipStatus.Remove(oldClipStatus);
                                RuntimeDataChanged = true;
                            }
                        }
                              
                        // Adds an Undefined status only when none exists for the new address, so
                        // repeated calls create no duplicate entries.
                        if (!ClipStatus.Any(cs => cs.Address.Equals(address)))
                        {
                            var newClipStatus = new ClipStatus { Address = address, State = ClipState.Undefined };
                            ClipStatus.Add(newClipStatus);

                            RuntimeDataChanged = true;
                        }

                        // Saves inside the lock. A save failure is logged as Fatal by the catch
                        // below, and the method still returns Ok.
                        SaveListToJson(Boards);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LogLevels.Fatal, ex, LogDestination.File);
                    }
                    finally
                    {
                        Monitor.Exit(ClipStatus);
                    }
                }
                else
                    Logger.Log(LogLevels.Warn, "Couldn´t aquire lock on ClipStatus in ExchangeClipAddress");

                return new ReturnContainer(ResultCode.Ok);

            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                return new ReturnContainer(ResultCode.Error, ex.Message, LogDestination.File);
            }
        }

        /// <summary>
        /// Swaps the addresses of two stored clips found by Id. For example, old on "A1" and new on
        /// "B2" end with old on "B2" and new on "A1". The set of addresses does not change, so
        /// ClipStatus is left alone and no uniqueness check is made. Passing the same Id twice
        /// leaves the address as it was.
        /// </summary>
        public virtual ReturnContainer ExchangeClips(Clip oldClip, Clip newClip)
        {
            try
            {
                var list = Boards.SelectMany(b => b.Clips).ToList();
                var existingClipOld = list.FirstOrDefault(c => c.Id == oldClip.Id);

                if (existingClipOld == null)
                {
                    string errorMsg = $"Can´t find clip with Id {oldClip.Id}";
                    Logger.Log(LogLevels.Error, errorMsg);
                    return new ReturnContainer(ResultCode.Error, errorMsg);
                }

                var existingClipNew = list.FirstOrDefault(c => c.Id == newClip.Id);
                if (existingClipNew == null)
                {
                    string errorMsg = $"Can´t find clip with Id {newClip.Id}";
                    Logger.Log(LogLevels.Error, errorMsg);
                    return new ReturnContainer(ResultCode.Error, errorMsg);
                }

                // Both originals are captured before either clip is overwritten; otherwise the
                // second assignment would read the already-changed value.
                string oldAdress = existingClipOld.Address;
                string newAddress = existingClipNew.Address;

                existingClipOld.Address = "replace";
                existingClipNew.Address = "new";

                existingClipOld.Address = newAddress;
                existingClipNew.Address = oldAdress;

                SaveListToJson(Boards);

                return new ReturnContainer(ResultCode.Ok);

            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                return new ReturnContainer(ResultCode.Error, ex.Message, LogDestination.File);
            }
        }

        /// <summary>
        /// StartNew with an async lambda yields a task of a task. Result waits for the outer one,
        /// which finishes at the lambda's first await, and the inner task is then awaited for the
        /// data.
        /// </summary>
        public virtual async Task<IEnumerable<ADAT_TestData>> GetAdatTestData(DateTime? from, DateTime? to, CancellationToken cancellationToken, IProgress<(int, int)>? progress = null)
        {
            return await Task.Factory.StartNew(async () => { return await getStatisticData<ADAT_TestData>(BackendAdatTestDataFolderPath, from, to, cancellationToken, progress); }, cancellationToken).Result;
        }

        /// <summary>
        /// Keeps files whose name date lies between from and to, both inclusive. A missing from
        /// means no lower bound, and a missing to means now.
        /// </summary>
        private async Task<IEnumerable<T>> getStatisticData<T>(string path, DateTime? from, DateTime? to, CancellationToken cancellationToken, IProgress<(int count, int total)>? progress = null)
        {
            try
            {
                int batchSize = 10;
                TimeSpan delayMs = TimeSpan.FromMilliseconds(50);
                var data = new List<T>();
                // The Select and Where are deferred, so Count and every Skip/Take below run the
                // name-date filter again over the file array.
                var files = Directory.GetFiles(path, "*.json")
                    .Select(fn => new FileInfo(fn))
                    .Where(fi =>
                    {
                        return (ExtractDateTimeFromFileName(fi) <= (to ?? DateTime.Now) &&
                        ExtractDateTimeFromFileName(fi) >= (from ?? DateTime.MinValue));
                    });


                int fileCount = files.Count();
                var index = 0;
                // Walks the files in batches of ten. With 25 files the batches start at 0, 10 and
                // 20, and progress reports (10,25), (20,25) and (25,25). Cancellation is checked
                // only between batches, and the data read so far is returned.
                while (index < fileCount)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        Logger.Log(LogLevels.Info, "GetStatisticData was cancelled", LogDestination.File);
                        break;
                    }

                    var batch = files.Skip(index).Take(batchSize).ToList();

                    // Runs synchronously; only the delay below gives the thread back between
                    // batches.
                    var batchResult = processStatisticFiles<T>(batch, cancellationToken);
                    data.AddRange(batchResult);

                    // Report progress
                    progress?.Report((batch.Count + index, fileCount));

                    // Introduce small delay to yield CPU & prevent UI or system hogging
                    await Task.Delay(delayMs);

                    index += batchSize; // Move to next batch
                }

                return data;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                // Any exception discards the batches already read and yields an empty list.
                return new List<T>();
            }
        }

        /// <summary>
        /// Loads every file in parallel with LoadListFromJson into a ConcurrentBag. The result
        /// order does not follow file order. Cancellation makes the remaining iterations return
        /// early rather than stopping the loop.
        /// </summary>
        private IEnumerable<T> processStatisticFiles<T>(IEnumerable<FileInfo> files, CancellationToken cancellationToken)
        {
            var concurrentStack = new ConcurrentBag<T>();
            Parallel.ForEach(files, file =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    Logger.Log(LogLevels.Warn, "Reading of files was cancelled", LogDestination.File);
                    return;
                }

                var items = LoadListFromJson<T>(file.FullName);
                foreach (var item in items)
                {
                    concurrentStack.Add(item);
                }
            });
            return concurrentStack.ToList();
        }

        /// <summary>
        /// A null or empty name selects the only board when exactly one exists; otherwise the board
        /// is matched by Title. Statistics are reset and view-configuration Ids are written onto
        /// the stored board itself before a clone of it is returned. The result is null when no
        /// board matches or when Clone does not yield a Board.
        /// </summary>
        public virtual Board GetBoard(string board)
        {
            try
            {
                var existingBoard = string.IsNullOrEmpty(board) && Boards.Count == 1
                    ? Boards.FirstOrDefault()
                    : Boards.FirstOrDefault(b => b.Title == board);

                if (existingBoard == null)
                    return null;

                existingBoard.Clips.ForEach(clip => clip.ResetStatistics());

                // Matches a view configuration either by board Id or by board name. A null
                // Image_Id or MatrixLayout_Id becomes Guid.Empty.
                var viewConfig = ViewConfigurations.FirstOrDefault(c => c.Board_Id == existingBoard.Id || c.BoardName == existingBoard.Title);

                if (viewConfig == null)
                    return existingBoard.Clone() as Board;
                else
                {
                    existingBoard.ImageId = viewConfig.Image_Id ?? Guid.Empty;
                    existingBoard.MatrixConfigurationId = viewConfig.MatrixLayout_Id ?? Guid.Empty;
                    return existingBoard.Clone() as Board;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                return null;
            }
        }

        /// <summary>
        /// Resolves the Id to a Title and delegates to the name lookup. If two boards share a
        /// Title, the first board with that Title is returned, which may not be the one with this
        /// Id.
        /// </summary>
        public virtual Board GetBoard(Guid boardId)
        {
            try
            {
                var existingBoard = Boards.FirstOrDefault(b => b.Id.Equals(boardId));

                if (existingBoard == null)
                    return null;

                var board = existingBoard.Title;
                return GetBoard(board);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                return null;
            }
        }

        /// <summary>
        /// Sums every counter entry for the client into a new Counter. For example, entries with
        /// ClipTestsIO 3 and 4 give 7. An unknown client yields a counter with only its ClientId
        /// set, not null.
        /// </summary>
        public virtual Counter GetClientCounter(string clientId)
        {
            try
            {
                var list = Counter.Where(cnt => cnt.ClientId == clientId).ToList();

                var counterContainer = new Counter(clientId)
                {
                };

                if (!list.Any())
                    return counterContainer;

                counterContainer.ClipTestsIO = list.Sum(cnt => cnt.ClipTestsIO);
                counterContainer.ClipTestsNIO = list.Sum(cnt => cnt.ClipTestsNIO);
                counterContainer.EmptyTestsIO = list.Sum(cnt => cnt.EmptyTestsIO);
                counterContainer.EmptyTestsNIO = list.Sum(cnt => cnt.EmptyTestsNIO);

                return counterContainer;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.File);
                return null;
            }
        }

        public virtual IEnumerable<string> GetClientIds()
        {
            try
            {
                if (!ClientSettings.Any())
                    return new List<string>();
                // Leaves out the MasterData and DEFAULT entries and orders the rest by TimeStamp,
                // newest first.
                return ClientSettings.Where(cs => !cs.ClientId.Equals("MasterData") && !cs.ClientId.Equals("DEFAULT")).OrderByDescending(cs => cs.TimeStamp).Select(cs => cs.ClientId).ToList();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Exception during GetClientIds(): " + ex.Message, ex, LogDestination.File);
                return new List<string>();
            }
        }

        public virtual ClientSetting? GetBackendClientSetting(string clientId)
        {
            try
            {
                // The null-conditional returns null when the ClientSettings list itself is null,
                // as well as when no entry matches.
                return ClientSettings?.FirstOrDefault(s => s.ClientId == clientId);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.File);
                return null;
            }
        }

        public virtual bool DeleteClientId(string clientId, out string error)
        {
            try
            {
                // Set before any work because an out parameter must be assigned on every return
                // path.
                error = string.Empty;

                var existing = ClientSettings.FirstOrDefault(f => string.Equals(f.ClientId, clientId));
                if (existing == null)
                {
                    error = "Failed to find client setting for client Id " + clientId + " in " + Name;
                    Logger.Log(LogLevels.Error, error);
                    return false;
                }

                // Removes only the first matching entry and then saves the whole ClientSettings
                // list.
                ClientSettings.Remove(existing);
                SaveListToJson(ClientSettings);

                return true;
            }
            catch (Exception ex)
            {
                error = $"Exception in DeleteClientId: {ex.Message}";
                Logger.Log(LogLevels.Error, error, ex, LogDestination.File);
                return false;
            }
        }

        /// <summary>
        /// Builds settings from the stored entry through CreateOrUpdate. When that reports created,
        /// the result is written back with SetClientSetting, so later reads find it in current
        /// form. An unknown client returns null, while an exception returns the defaults instead.
        /// </summary>
        public virtual ClientSettings GetClientSetting(string clientId)
        {
            try
            {
                var existing = ClientSettings.FirstOrDefault(f => string.Equals(f.ClientId, clientId));
                if (existing == null)
                {
                    Logger.Log(LogLevels.Debug, $"Failed to find client setting for client Id {clientId} in {Name}");
                    return null;
                }

                var clientSettings = DORLELIO.Cliptest.Base.ClientSettings.ClientSettings.CreateOrUpdate(existing.Settings, out bool created);

                if (!created)
                    return clientSettings;

                Logger.Log(LogLevels.Info, "ClientSettings updated from previous version");
                SetClientSetting(clientId, clientSettings);

                return clientSettings;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Default Client Settings returned: " + ex.Message, ex, LogDestination.File);
                return DORLELIO.Cliptest.Base.ClientSettings.ClientSettings.GetDefaults();
            }
        }
    }
}
