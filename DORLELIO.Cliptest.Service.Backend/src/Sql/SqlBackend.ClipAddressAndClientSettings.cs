/*
 * Stores and reads clip addresses, per-client settings and clip press statistics through
 * short-lived CliptestContext instances built from _options, one per call. Each public method
 * times itself with a Stopwatch and logs the duration at Trace level in its finally block.
 * Failures are logged and turned into a ReturnContainer error, an empty list, null or defaults, so
 * exceptions do not reach callers. GetClientSetting may call SetClientSetting to write back
 * upgraded settings. GetClipStatusLogPre fills each clip's ClipStatusLogInfoPre from the ordered
 * press and release history in ClipStatusLogs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Service.Backend.Sql.Model;
using Board = DORLELIO.Cliptest.Service.Backend.Sql.Model.Board;
using Clip = DORLELIO.Cliptest.Service.Backend.Sql.Model.Clip;
using ClipStatus = DORLELIO.Cliptest.Service.Backend.Sql.Model.ClipStatus;
using ClipStatusLog = DORLELIO.Cliptest.Service.Backend.Sql.Model.ClipStatusLog;
using ClientSetting = DORLELIO.Cliptest.Service.Backend.Sql.Model.ClientSetting;
using DorlelioClientSettings = DORLELIO.Cliptest.Base.ClientSettings.ClientSettings;

namespace DORLELIO.Cliptest.Service.Backend.Sql
{
    using Base = DORLELIO.Cliptest.Base;
    public partial class SqlBackend : IBackend, IDisposable
    {
        /// <summary>
        /// Moves a clip to a new address and keeps the ClipStatuses table in step, so that there is
        /// one status row for each address in use. The passed clip's Address must still hold the
        /// old address, because it is used to find the status row that may need removing.
        /// </summary>
        public ReturnContainer
            ExchangeClipAddress(Base.DataTypes.Clip clip,
                                string address)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            try
            {
                using var context = new CliptestContext(_options);
                var clipInDb = context.Clips.FirstOrDefault(c => c.Id == clip.Id);
                if (clipInDb == null)
                {
                    var message = $"Can´t find clip with Id {clip.Id} in database";
                    Logger.Log(LogLevels.Error, message);
                    return new ReturnContainer(ResultCode.Error, message);
                }

                // The board's clips are searched for the new address, and the clip being changed
                // is one of them. So when unique ids are enforced, giving a clip the address it
                // already has is also reported as a conflict.
                if (_settings.EnforceUniqueClipIds)
                {
                    var board = context.Boards.FirstOrDefault(b => b.Clips.Any(c => c.Id == clip.Id));
                    if (board != null)
                    {
                        var c = board.Clips.Where(c => c.Address == address).ToList();
                        if (c.Any())
                        {
                            var message =
                                $"Clip address {address} already exists on board {board.Title} for {(c.Count > 1 ? "clips" : "clip")} {string.Join(", ", board.Clips.Where(c => c.Address == address).Select(c => c.Led))}";
                            Logger.Log(LogLevels.Error, message);
                            return new ReturnContainer(ResultCode.Error, message);
                        }
                    }
                }

                // if the address of the clip is changed
                clipInDb.Address = address;

                // This first save writes the new address, so the following Any query on Clips sees
                // the updated state when it checks whether another clip still uses the old
                // address.
                context.SaveChanges();

                // check if we are now able to delete the ClipStatus with the old address
                if (!context.Clips.Any(c => c.Address == clip.Address))
                {
                    // The old status row is removed only when no clip uses the old address any
                    // more. With shared addresses, the row stays for the remaining clips.
                    var csi = context.ClipStatuses.FirstOrDefault(cs => cs.Address == clip.Address);
                    if (csi != null)
                    {
                        context.ClipStatuses.Remove(csi);
                    }
                }

                // no need to insert a new ClipStatus if a clip with same address exists
                if (!context.ClipStatuses.Any(cs => cs.Address == address))
                {
                    // A new status row starts with State -1. If old and new address are the same,
                    // the old row is kept and no new one is added.
                    var csn = new ClipStatus
                    {
                        Address = address,
                        State = -1
                    };
                    context.ClipStatuses.Add(csn);
                }

                // This second save commits the removal of the old status row and the insertion of
                // the new one together.
                context.SaveChanges();
                return new ReturnContainer(ResultCode.OK);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                // Unlike the not-found and conflict returns above, an exception is passed on with
                // LogDestination.All.
                return new ReturnContainer(ResultCode.Error, ex.Message, LogDestination.All);
            }
            finally
            {
                stopWatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(ExchangeClipAddress)} - Duration: {stopWatch.Elapsed}");
            }
        }

        /// <summary>Gets all known client Ids.</summary>
        /// <returns></returns>
        public IEnumerable<string> GetClientIds()
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            try
            {
                using var context = new CliptestContext(_options);
                // An empty table gives an empty list rather than running the filtered query.
                if (!context.ClientSettings.Any())
                {
                    return new List<string>();
                }

                // The reserved entries "MasterData" and "DEFAULT" are left out. The rest are
                // sorted newest first by TimeStamp, which SetClientSetting refreshes on every
                // write. So the most recently saved client comes first.
                return context.ClientSettings // connection with Master data entry should not be shown
                              .Where(cs => cs.ClientId.Equals("MasterData") == false &&
                                           cs.ClientId.Equals("DEFAULT") == false)
                              .OrderByDescending(cs => cs.TimeStamp)
                              .Select(cs => cs.ClientId)
                              .ToList();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Exception during GetClientIds(): " + ex.Message, ex);
                // A failed query gives an empty list, so callers cannot tell it apart from a table
                // with no clients.
                return new List<string>();
            }
            finally
            {
                stopWatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(GetClientIds)} - Duration: {stopWatch.Elapsed}");
            }
        }

        public virtual Base.DataTypes.ClientSetting GetBackendClientSetting(string clientId)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            try
            {
                using var context = new CliptestContext(_options);
                // ClientId is matched exactly with string.Equals, with no change of case.
                var clientSetting = context.ClientSettings.FirstOrDefault(f => string.Equals(f.ClientId, clientId));

                if (clientSetting == null)
                {
                    // A missing entry is only logged. The null is still handed to
                    // EntityMapper.ToBaseEntity, and whatever that returns for null is the result.
                    Logger.Log(LogLevels.Error, "Can´t find client setting for client Id " + clientId + " in database");
                }

                return EntityMapper.ToBaseEntity(clientSetting);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "GetBackendClientSettings failed: " + ex.Message, ex);
                // An exception gives null here, while GetClientSetting gives defaults in the same
                // case.
                return null;
            }
            finally
            {
                stopWatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(GetClientSetting)} - Duration: {stopWatch.Elapsed}");
            }
        }

        /// <summary>
        /// Returns the parsed settings for a client, or null when the client has no entry. Stored
        /// settings in an older layout are upgraded by DorlelioClientSettings.CreateOrUpdate and
        /// written back.
        /// </summary>
        public DorlelioClientSettings GetClientSetting(string clientId)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            try
            {
                using var context = new CliptestContext(_options);
                var clientSetting = context.ClientSettings.FirstOrDefault(f => string.Equals(f.ClientId, clientId));
                if (clientSetting == null)
                {
                    Logger.Log(LogLevels.Error, "Can´t find client setting for client Id " + clientId + " in database");
                    return null;
                }

                // wasUpdated reports whether CreateOrUpdate had to upgrade the stored text. Only
                // then is a database write needed.
                var settings = DorlelioClientSettings.CreateOrUpdate(clientSetting.Settings, out var wasUpdated);
                if (!wasUpdated)
                {
                    return settings;
                }

                Logger.Log(LogLevels.Info, "ClientSettings updated from previous version");
                // SetClientSetting opens its own context and refreshes TimeStamp, which moves this
                // client up in GetClientIds. Its ReturnContainer is not checked, so the upgraded
                // settings are returned even if the write-back fails.
                SetClientSetting(clientId, settings);

                return settings;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Default Client Settings returned: " + ex.Message, ex);
                // Any exception, including one from parsing the stored text, gives GetDefaults()
                // instead of null. So null from this method means only that the client has no
                // entry.
                return DorlelioClientSettings.GetDefaults();
            }
            finally
            {
                stopWatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(GetClientSetting)} - Duration: {stopWatch.Elapsed}");
            }
        }

        /// <summary>
        /// Inserts or updates the settings entry for clientId, matched exactly. The settings are
        /// stored in serialized form with a UTC timestamp.
        /// </summary>
        public ReturnContainer SetClientSetting(string clientId, DorlelioClientSettings settings)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            try
            {
                // A null settings object is rejected before any context is opened, so nothing is
                // written.
                if (settings == null)
                {
                    var message = "Error setting client settings - settings are null.";
                    Logger.Log(LogLevels.Error, message);
                    return new ReturnContainer(ResultCode.Error, message);
                }

                using var context = new CliptestContext(_options);
                var clientSetting = context.ClientSettings.FirstOrDefault(f => string.Equals(f.ClientId, clientId));
                if (clientSetting == null)
                {
                    // A new ClientId gets a new row. This is how clients first appear in
                    // GetClientIds.
                    clientSetting = new ClientSetting
                    {
                        ClientId = clientId,
                        Settings = Helper.Serialize(settings, false).ToString(),
                        TimeStamp = DateTime.UtcNow
                    };
                    context.ClientSettings.Add(clientSetting);
                }
                else
                {
                    // An existing row is overwritten as a whole, and TimeStamp moves to the
                    // current UTC time.
                    clientSetting.Settings = Helper.Serialize(settings, false).ToString();
                    clientSetting.TimeStamp = DateTime.UtcNow;
                }

                context.SaveChanges();
                return new ReturnContainer(ResultCode.OK);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Logger.Log(LogLevels.Error, message, ex);
                return new ReturnContainer(ResultCode.Error, message);
            }
            finally
            {
                stopWatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(SetClientSetting)} - Duration: {stopWatch.Elapsed}");
            }
        }

        /// <summary>
        /// Computes press statistics for each clip from its ClipStatusLogs history and stores them
        /// in clip.ClipStatusLogInfoPre. latencyPeriod is in seconds. Nothing is returned: an
        /// exception is only logged, and clips done before it keep their results.
        /// </summary>
        private void GetClipStatusLogPre(IEnumerable<Base.DataTypes.Clip> clips,
                                         int latencyPeriod)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            try
            {
                using var context = new CliptestContext(_options);
                // The whole log table is loaded into memory once and then filtered per clip,
                // instead of one query per clip.
                var allEntries = context.ClipStatusLogs.ToList();
                foreach (var clip in clips.ToList())
                {
                    // MaxPressTime starts at TimeSpan.MinValue, so the first measured press, even
                    // one of zero length, replaces it. MaxPressTimestamp stays at
                    // DateTime.MaxValue if no press is measured.
                    var csli = new ClipStatusLogInfo
                    {
                        MaxPressTime = TimeSpan.MinValue,
                        MaxPressTimestamp = DateTime.MaxValue
                    };

                    // Entries whose Clip reference is null are skipped by the ?. check. Sorting by
                    // TimeStamp lets each entry be paired with the next one.
                    var clipLogEntries = allEntries.Where(csl => csl.Clip?.Id == clip.Id)
                                                   .ToList()
                                                   .OrderBy(csl => csl.TimeStamp)
                                                   .ToList();

                    if (!clipLogEntries.Any())
                    {
                        Logger.Log(LogLevels.Trace, "No cliplog information for clip=" + clip.Address);
                        // A clip with no log entries gets null instead of an object with zero
                        // counts.
                        clip.ClipStatusLogInfoPre = null;
                        continue;
                    }

                    // These counts include every Pressed and NotPressed entry, even repeated ones
                    // that are not part of a measured press.
                    csli.PressCount = clipLogEntries.Count(csl => csl.State == (int) ClipState.Pressed);
                    csli.ReleaseCount = clipLogEntries.Count(csl => csl.State == (int) ClipState.NotPressed);

                    for (var i = 0; i < clipLogEntries.Count; i++)
                    {
                        // check last log state - if "Pressed" calc max press time
                        if (i == clipLogEntries.Count - 1)
                        {
                            // The last entry is handled before any look at i + 1, so ElementAt(i +
                            // 1) below never runs past the end.
                            csli.LastClipState = (ClipState) clipLogEntries.ElementAt(i).State;
                            if (csli.LastClipState != ClipState.Pressed)
                            {
                                break;
                            }

                            // A press that is still open is measured up to the current UTC time.
                            // It can therefore become the maximum, or meet the latency, while
                            // still held.
                            var pressDuration = DateTime.UtcNow - clipLogEntries.ElementAt(i).TimeStamp;
                            if (pressDuration > csli.MaxPressTime)
                            {
                                csli.MaxPressTimestamp = clipLogEntries.ElementAt(i).TimeStamp;
                                csli.MaxPressTime = pressDuration;
                            }

                            if (pressDuration.TotalSeconds >= latencyPeriod &&
                                csli.FirstPressLatencyOkTimestamp ==
                                DateTime.MinValue)
                            {
                                csli.FirstPressLatencyOkTimestamp =
                                    clipLogEntries.ElementAt(i).TimeStamp;
                            }

                            break;
                        }

                        // Only a Pressed entry directly followed by a NotPressed entry counts as a
                        // press. In Pressed, Pressed, NotPressed, only the second and third
                        // entries form a pair.
                        if (clipLogEntries.ElementAt(i).State == (int) ClipState.Pressed &&
                            clipLogEntries.ElementAt(i + 1).State == (int) ClipState.NotPressed)
                        {
                            var pressDuration = clipLogEntries.ElementAt(i + 1).TimeStamp -
                                                clipLogEntries.ElementAt(i).TimeStamp;
                            // Only the first press that lasts at least latencyPeriod seconds is
                            // recorded, while the field still holds DateTime.MinValue. Example:
                            // with latencyPeriod 3, pairs at 10:00:00–10:00:05 and
                            // 10:01:00–10:01:02 set FirstPressLatencyOkTimestamp to 10:00:00. The
                            // maximum becomes 5 s, and the 2 s press changes neither.
                            if (pressDuration.TotalSeconds >= latencyPeriod &&
                                csli.FirstPressLatencyOkTimestamp == DateTime.MinValue)
                            {
                                csli.FirstPressLatencyOkTimestamp = clipLogEntries.ElementAt(i).TimeStamp;
                            }

                            // With a strict comparison, the earliest of several equal longest
                            // presses keeps its MaxPressTimestamp.
                            if (pressDuration > csli.MaxPressTime)
                            {
                                csli.MaxPressTimestamp = clipLogEntries.ElementAt(i).TimeStamp;
                                csli.MaxPressTime = pressDuration;
                            }
                        }
                    }

                    // The result is assigned only after the loop, so a clip whose processing
                    // throws keeps its previous ClipStatusLogInfoPre.
                    clip.ClipStatusLogInfoPre = csli;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex.Message, ex);
            }
            finally
            {
                stopWatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(GetClipStatusLog)} - Duration: {stopWatch.Elapsed}");
            }
        }
    }
}
