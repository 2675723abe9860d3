/*
 * Derives per-clip press statistics from the stored clip status log, lists press-and-release
 * events that happened before a test, moves boards to their follow-up status, and resolves which
 * LEDs to test from a variant and board or from a module list. Each method opens its own
 * CliptestContext from _options, does its work, and logs its Stopwatch duration at debug level in
 * finally. GetClipStatusLog waits for queued statuses and then chooses the pre-test path or
 * GetClipStatusLogFinished. Exceptions are logged and swallowed, so callers get false, null or
 * unchanged clips instead.
 */
using System.Diagnostics;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.Logging;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Service.Backend.Sql.Model;
using Clip = DORLELIO.Cliptest.Base.DataTypes.Clip;
using ClipStatusLog = DORLELIO.Cliptest.Service.Backend.Sql.Model.ClipStatusLog;
using Board = DORLELIO.Cliptest.Service.Backend.Sql.Model.Board;

namespace DORLELIO.Cliptest.Service.Backend.Sql

{
    public partial class SqlBackend : IBackend, IDisposable

    {
        /// <summary>
        /// Fills ClipStatusLogInfo on each passed clip from log entries newer than startDateTime.
        /// State 0 is a press and State 1 a release, and each adjacent 0→1 pair is one press
        /// interval. Example with latencyPeriod 2: entries 10:00:00 state 0 and 10:00:03 state 1
        /// give a 3 s press. That sets MaxPressTime to 3 s, and both MaxPressTimestamp and
        /// FirstPressLatencyOkTimestamp to 10:00:00.
        /// </summary>
        public void GetClipStatusLogFinished(IEnumerable<Clip> clips, int latencyPeriod, DateTime startDateTime)
        {
            Stopwatch sw = new();
            sw.Start();
            try
            {
                using var db = new CliptestContext(_options);
                // The whole log table is read once and then filtered in memory for each clip,
                // instead of querying once per clip.
                var clipsEntities = db.ClipStatusLogs.ToList();
                foreach (Clip? clip in clips.ToList())
                {
                    // MaxPressTime starts at TimeSpan.MinValue so that the first measured press
                    // always replaces it; MaxPressTimestamp stays DateTime.MaxValue if no press is
                    // measured.
                    var clipLog = new ClipStatusLogInfo
                    {
                        MaxPressTime = TimeSpan.MinValue,
                        MaxPressTimestamp = DateTime.MaxValue
                    };

                    // The comparison is strict, so an entry stamped exactly at startDateTime is
                    // left out; ordering by timestamp is what makes the adjacent-pair scan below
                    // meaningful.
                    var clipLogs = clipsEntities.Where(csl => csl.Clip.Id == clip.Id)
                                                .ToList()
                                                .Where(csl => csl.TimeStamp > startDateTime)
                                                .OrderBy(csl => csl.TimeStamp)
                                                .ToList();
                    // A clip with no entries after the start gets null info rather than zero
                    // counts.
                    if (!clipLogs.Any())
                    {
                        Logger.Log(LogLevels.Debug, "No cliplog information for clip=" + clip.Address);
                        clip.ClipStatusLogInfo = null;
                        continue;
                    }

                    // Press and release counts are raw counts of states and do not need to match,
                    // e.g. a clip still held gives one more press than releases.
                    clipLog.PressCount = clipLogs.Count(csl => csl.State == 0);
                    clipLog.ReleaseCount = clipLogs.Count(csl => csl.State == 1);

                    for (int i = 0; i < clipLogs.Count; i++)
                    {
                        // The last entry has no successor to pair with, so it is handled here and
                        // the loop always ends with break.
                        if (i == clipLogs.Count - 1)
                        {
                            clipLog.LastClipState = (ClipState)clipLogs.ElementAt(i).State;
                            // Only a final press is measured; a final release was already counted
                            // as the end of the preceding pair.
                            if (clipLog.LastClipState != ClipState.Pressed)
                            {
                                break;
                            }

                            // A clip still held down is measured from its own press time to the
                            // current UTC time, as in the pre check.
                            TimeSpan pressTime = DateTime.UtcNow - clipLogs.ElementAt(i).TimeStamp;
                            if (pressTime > clipLog.MaxPressTime)
                            {
                                clipLog.MaxPressTimestamp = clipLogs.ElementAt(i).TimeStamp;
                                clipLog.MaxPressTime = pressTime;
                            }

                            // A press still held can satisfy the latency;
                            // FirstPressLatencyOkTimestamp counts as unset while it equals
                            // DateTime.MinValue, so an earlier qualifying press keeps priority.
                            if (pressTime.TotalSeconds >= latencyPeriod &&
                                clipLog.FirstPressLatencyOkTimestamp == DateTime.MinValue)
                            {
                                clipLog.FirstPressLatencyOkTimestamp = clipLogs.ElementAt(i).TimeStamp;
                            }
                            break;
                        }

                        // Only a press directly followed by a release counts, so of two presses in
                        // a row the first is never measured.
                        if (clipLogs.ElementAt(i).State == 0 && clipLogs.ElementAt(i + 1).State == 1)
                        {
                            TimeSpan pressTime = clipLogs.ElementAt(i + 1).TimeStamp - clipLogs.ElementAt(i).TimeStamp;
                            if (pressTime.TotalSeconds >= latencyPeriod &&
                                clipLog.FirstPressLatencyOkTimestamp == DateTime.MinValue)
                            {
                                clipLog.FirstPressLatencyOkTimestamp = clipLogs.ElementAt(i).TimeStamp;
                            }
                            // The strict comparison keeps the earliest of several presses of equal
                            // length.
                            if (pressTime > clipLog.MaxPressTime)
                            {
                                clipLog.MaxPressTimestamp = clipLogs.ElementAt(i).TimeStamp;
                                clipLog.MaxPressTime = pressTime;
                            }
                        }
                    }

                    // Assigned only after the scan, so an exception mid-loop leaves this and later
                    // clips unchanged while earlier clips keep their new info.
                    clip.ClipStatusLogInfo = clipLog;
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e.Message, e);
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug,
                           $"{nameof(GetClipStatusLog)} - Duration: {sw.Elapsed}");
            }
        }

        /// <summary>
        /// A null startDateTime selects the pre-test evaluation; otherwise only log entries after
        /// that moment are evaluated.
        /// </summary>
        public void GetClipStatusLog(IEnumerable<Clip> clips, int latencyPeriod, DateTime? startDateTime)
        {
            try
            {
                // the statuses still queued belong to the log (the press that ends a test is written on the queue's task)
                SpinWait.SpinUntil(() => Volatile.Read(ref _clipStatusPending) == 0, 5000);
                // SpinUntil gives up after 5000 ms and its result is not checked, so the log is
                // evaluated even if statuses are still queued.
                if (!startDateTime.HasValue)
                {
                    GetClipStatusLogPre(clips, latencyPeriod);
                }
                else
                {
                    GetClipStatusLogFinished(clips, latencyPeriod, startDateTime.Value);
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e.Message, e);
            }
        }

        /// <summary>
        /// Returns one CriticalEvent for every adjacent press→release pair in each clip's whole
        /// log, with no time filter. Clips without entries contribute nothing, and an exception
        /// yields the events gathered up to that point.
        /// </summary>
        public IEnumerable<CriticalEvent> GetCriticalEventsBeforeTest(IEnumerable<Clip> clips)
        {
            Stopwatch sw = new();
            sw.Start();
            var criticalEvents = new List<CriticalEvent>();
            try
            {
                using var db = new CliptestContext(_options);
                var clipsEntities = db.ClipStatusLogs.ToList();
                foreach (Clip? clip in clips.ToList())
                {
                    // Clip?.Id lets entries without a loaded clip simply fail the match here.
                    var clipLogs = clipsEntities.Where(csl => csl.Clip?.Id == clip.Id).OrderBy(csl => csl.TimeStamp)
                                                .ToList();

                    if (!clipLogs.Any())
                    {
                        Logger.Log(LogLevels.Debug, "No cliplog information for clip=" + clip.Address);
                        continue;
                    }

                    // The bound Count - 1 keeps i + 1 in range, so a clip with a single entry
                    // yields no events.
                    for (int i = 0; i < clipLogs.Count - 1; i++)
                    {
                        if (clipLogs.ElementAt(i).State == 0 && clipLogs.ElementAt(i + 1).State == 1)
                        {
                            if (clip.InitialTestState is ClipTestState.NotTested or ClipTestState.Ok ||
                                clip.InitialTestState is not ClipTestState.NotTested)
                            {
                                // The event carries the release timestamp, converted with
                                // ToLocalTime.
                                criticalEvents.Add(new CriticalEvent(clip, clipLogs.ElementAt(i + 1).TimeStamp.ToLocalTime()));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e.Message, e);
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug,
                           $"{nameof(GetClipStatusLog)} - Duration: {sw.Elapsed}");
            }

            return criticalEvents;
        }

        /// <summary>
        /// Moves every board in status 1 to 2 and in status 3 to 4, leaves the others alone, and
        /// saves all changes in one SaveChanges. It returns true on success and false after logging
        /// any exception.
        /// </summary>
        public bool InitAllBoardStatus()
        {
            Stopwatch sw = new();
            sw.Start();
            try
            {
                using var db = new CliptestContext(_options);
                // Entities are modified while the query is enumerated; the context tracks them and
                // nothing is written until SaveChanges.
                foreach (Board board in db.Boards.Where(b => b.Status == 1 || b.Status == 3))
                {
                    if (board.Status == 1)
                    {
                        board.Status = 2;
                    }
                    else if (board.Status == 3)
                    {
                        board.Status = 4;
                    }
                }

                db.SaveChanges();
                return true;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return false;
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug,
                           $"{nameof(ReadBoardStatus)} - Duration: {sw.Elapsed}");
            }
        }

        /// <summary>
        /// Returns the Led numbers of the variant's ClipsToTest entries whose clip belongs to the
        /// chosen board. An unknown board or variant gives an empty list, and an exception gives
        /// null.
        /// </summary>
        public IEnumerable<int> GetClipsToTest(string variant, string board, string workplace, bool filterClipsByWorkplace)
        {
            Stopwatch sw = new();
            sw.Start();
            try
            {
                using var db = new CliptestContext(_options);

                // An empty board name is accepted only when exactly one board exists. For example,
                // with two boards an empty name falls through to a Title match against the empty
                // string.
                Board? b = string.IsNullOrEmpty(board) && db.Boards.Count() == 1
                    ? db.Boards.FirstOrDefault()
                    : db.Boards.FirstOrDefault(b => b.Title == board);
                if (b == null)
                {
                    Logger.Log(LogLevels.Warn, "Board " + board + " not found in masterdata");
                    return new List<int>();
                }

                var clips = db.ClipsToTests.Where(b => b.Variant.Name.Equals(variant));
                if (!clips.Any()) return new List<int>();

                var list = new List<int>();
                foreach (ClipsToTest clipToTest in clips)
                {
                    // Entries whose clip is not on the chosen board are skipped (as in BackendBase).
                    if (b.Clips.Any(c => c.Id == clipToTest.ClipId))
                    {
                        // One Led is added per matching entry, so duplicate entries produce
                        // duplicate Led values.
                        list.Add(clipToTest.Clip.Led);
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return null;
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug,
                    $"{nameof(GetClipsToTest)} - Duration: {sw.Elapsed}");
            }
        }

        /// <summary>
        /// Returns the Led of every module whose Number is in the list, skipping modules with Led
        /// -1. Unknown numbers are silently ignored, and null is returned after an exception.
        /// </summary>
        public IEnumerable<int> GetClipsToTest(List<string> modules)
        {
            Stopwatch sw = new();
            sw.Start();
            try
            {
                using var db = new CliptestContext(_options);
                // Contains on the in-memory list is translated by EF Core into an IN condition, so
                // filtering happens in the database.
                return db.Modules.Where(m => modules.Contains(m.Number) && m.Led != -1).Select(m => m.Led).ToList();
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return null;
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug,
                    $"{nameof(GetClipsToTest)} - Duration: {sw.Elapsed}");
            }
        }

        /// <summary>
        /// Returns the numbers from the input that match no module, issuing one query per entry.
        /// Duplicates in the input are reported once per occurrence, an empty input gives an empty
        /// list, and an exception gives null.
        /// </summary>
        public List<string> CheckModules(List<string> modules)
        {
            Stopwatch sw = new();
            sw.Start();
            try
            {
                using var db = new CliptestContext(_options);
                var notFoundModules = new List<string>();
                foreach (string? module in modules)
                {
                    if (!db.Modules.Any(m => m.Number == module))
                    {
                        notFoundModules.Add(module);
                    }
                }

                return notFoundModules;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return null;
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug,
                    $"{nameof(GetClipsToTest)} - Duration: {sw.Elapsed}");
            }
        }
    }
}
