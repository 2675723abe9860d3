/*
 * Answers read queries against the backend's in-memory collections (Boards, ClipStatus,
 * ClipsToTest, Modules, Counter, Variants, OrderTypes, ViewConfigurations, MatrixLayouts) and
 * returns copies or projections of them. Nearly every method catches its exception, logs it to the
 * app log and returns null, -1 or an empty string, so callers must check for those values. A
 * clip's test state is derived by looking up its address in ClipStatus, where NotPressed becomes
 * Ok and Undefined or Pressed becomes NotTested. GetClipStatusList is the only method here that
 * changes ClipStatus, and it does so under a timed Monitor lock; the other readers take a ToList
 * snapshot without that lock.
 */
using System.Threading;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;

namespace DORLELIO.Cliptest.Service.Backend.Base;

public abstract partial class BackendBase : IBackend, IDisposable
{
    /// <summary>
    /// Gathers the address of every clip on every board, with duplicates removed, so a clip shared
    /// by two boards appears once; returns null after logging if enumeration throws.
    /// </summary>
    public virtual HashSet<string> GetClipList()
    {
        try
        {
            return Boards.SelectMany(b => b.Clips)
                .Select(c => c.Address)
                .Distinct()
                .ToHashSet();
        }
        catch(Exception ex)
        {
            Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.AppLog);
            return null;
        }
    }

    /// <summary>
    /// Missing bounds default to DateTime.MinValue and the current local time, so two nulls read
    /// the whole history up to now. StartNew with an async lambda yields a task of a task; .Result
    /// gives the inner task, which is then awaited. There is no catch here, so exceptions reach the
    /// caller.
    /// </summary>
    public virtual async Task<IEnumerable<ClipLog>> GetClipLog(DateTime? from, DateTime? to,
        CancellationToken cancellationToken, IProgress<(int, int)> progress = null)
    {
        var clipStatusLogs = await Task.Factory.StartNew(async () =>
                await getStatisticData<ClipLog>(BackendClipLogFolderPath, from ?? DateTime.MinValue, to ?? DateTime.Now, cancellationToken, progress),
            cancellationToken).Result;
        return clipStatusLogs;
    }

    /// <summary>
    /// Counts clips per board, so unlike GetClipList a clip on two boards counts twice; -1 marks a
    /// failure and is distinct from an empty set (0).
    /// </summary>
    public virtual int GetClipsCount()
    {
        try
        {
            return Boards.SelectMany(b => b.Clips).ToList().Count;
        }
        catch(Exception ex)
        {
            Logger.Log(LogLevels.Warn, ex, LogDestination.AppLog);
            return -1;
        }
    }

    public virtual List<Clip> GetClipsOnBoard(string board, string kskType)
    {
        try
        {
            var clipList = new List<Clip>();
            // An empty name picks the only board when exactly one exists; otherwise the title must
            // match exactly, so an empty name with two boards usually finds nothing and the method
            // returns null rather than an empty list.
            var temporaryBoard = (string.IsNullOrEmpty(board) && Boards.Count == 1
                    ? Boards.FirstOrDefault()?.Clone()
                    : Boards.FirstOrDefault(b => b.Title == board)?.Clone()
                ) as Board;

            if(temporaryBoard == null)
            {
                return null;
            }

            // Snapshot taken without the ClipStatus lock, so later lookups don't see concurrent
            // additions.
            var clipStatus = ClipStatus.ToList();
            // Clips without a KSKType are always kept, and an empty kskType keeps every clip;
            // otherwise the type name must match exactly (case-sensitive).
            foreach(var clip in temporaryBoard.Clips.Where(c => c.KSKType == null || string.IsNullOrEmpty(kskType) || c.KSKType.Name.Equals(kskType)).ToList())
            {
                // Board and clip are both cloned, so setting TestState below never changes the
                // clips held in Boards.
                var tempClip = clip.Clone() as Clip;
                if(tempClip != null)
                {
                    // Set before the lookup so a clip with no ClipStatus entry is returned as
                    // NotTested.
                    tempClip.TestState = ClipTestState.NotTested;

                    // check if we have status information for the clip
                    var clipState = clipStatus.FirstOrDefault(x => x.Address.Equals(tempClip.Address));

                    if(clipState != null)
                    {
                        // Pressed alone counts as NotTested, and NotPressed
                        // counts as Ok; every other state, and a missing state, stays
                        // NotTested.
                        switch((ClipState)clipState.State)
                        {
                            case ClipState.Undefined:
                                tempClip.TestState = ClipTestState.NotTested;
                                break;

                            case ClipState.Pressed:
                                tempClip.TestState = ClipTestState.NotTested;
                                break;

                            case ClipState.NotPressed:
                                tempClip.TestState = ClipTestState.Ok;
                                break;

                            default:
                                tempClip.TestState = ClipTestState.NotTested;
                                break;
                        }
                    }

                    clipList.Add(tempClip);
                }
            }

            return clipList;
        }
        catch(Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.AppLog);
            return null;
        }
    }

    /// <summary>
    /// Fills ClipStatus with missing addresses and returns the entries for the requested ones.
    /// Example: ClipStatus holds A as Pressed and addresses are [A, B]; B is added as Undefined and
    /// [A Pressed, B Undefined] is returned. Except yields distinct values, so a repeated B is
    /// added once. Returns null when the lock times out or the update throws.
    /// </summary>
    public virtual List<ClipStatus> GetClipStatusList(List<string> addresses)
    {
        try
        {
            List<ClipStatus> clipStatus = null;
            if(Monitor.TryEnter(ClipStatus, ListLockTimeoutMs))
            {
                try
                {
                    // Addresses not yet in ClipStatus are added as Undefined, so the returned list
                    // has one entry per requested address that is present or newly added.
                    var newClips = addresses.Except(ClipStatus.Select(cs => cs.Address)).ToList();
                    ClipStatus.AddRange(newClips.Select(address => new ClipStatus(address, ClipState.Undefined)));
                    clipStatus = ClipStatus.Where(c => addresses.Contains(c.Address)).ToList();
                }
                catch(Exception e)
                {
                    Logger.Log(LogLevels.Error, e, LogDestination.AppLog);
                }
                finally
                {
                    // Reached only after TryEnter succeeded, and in finally so the lock is
                    // released even when the update throws.
                    Monitor.Exit(ClipStatus);
                }
            }
            else
            {
                Logger.Log(LogLevels.Warn, "Couldn´t aquire lock on ClipStatus in GetClipStatusList", LogDestination.AppLog);
            }

            return clipStatus;
        }
        catch(Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.AppLog);
            return null;
        }
    }

    public virtual void GetClipStatusLog(IEnumerable<Clip> clips, int latencyPeriod, DateTime? startDateTime)
    {
        try
        {
            // A null start time selects the pre-test log path; a value selects the finished path
            // with that time. Errors from either are logged, not rethrown.
            if(startDateTime == null)
            {
                GetClipStatusLogPre(clips, latencyPeriod);
            }
            else
            {
                GetClipStatusLogFinished(clips, latencyPeriod, startDateTime.Value);
            }
        }
        catch(Exception ex)
        {
            Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.AppLog);
        }
    }

    /// <summary>
    /// Returns the LED numbers of the clips to test for a variant on a board, using the same
    /// board-selection rule as GetClipsOnBoard. A missing board or a variant with no entries gives
    /// an empty list, and only an exception gives null.
    /// </summary>
    public virtual IEnumerable<int> GetClipsToTest(string variant, string board, string workplace, bool filterClipsByWorkplace)
    {
        try
        {
            var testboard = string.IsNullOrEmpty(board) && Boards.Count == 1
                ? Boards.FirstOrDefault()
                : Boards.FirstOrDefault(b => b.Title == board);

            if(testboard == null)
            {
                Logger.Log(LogLevels.Warn, "Board " + board + " not found in masterdata", LogDestination.AppLog);
                return new List<int>();
            }

            var clipsToTest = ClipsToTest.Where(b => b.Variant.Name.Equals(variant)).ToList();
            if(!clipsToTest.Any())
            {
                return new List<int>();
            }

            var leds = new List<int>();

            foreach(var clipToTest in clipsToTest)
            {
                // Entries whose clip is not on the chosen board are skipped.
                if(testboard.Clips.All(c => c.Id != clipToTest.ClipId))
                {
                    continue;
                }

                // The workplace filter applies only when requested and the entry lists workplaces;
                // an entry with no workplaces passes for every workplace. Example: with the filter
                // on, workplaces [W1] and workplace W2 skip the entry, while empty workplaces
                // include it.
                if(filterClipsByWorkplace && clipToTest.Workplaces.Any() &&
                   !clipToTest.Workplaces.Any(w => w == workplace))
                {
                    continue;
                }

                // No de-duplication, so two entries for the same clip add its LED twice.
                leds.Add(clipToTest.Clip.LED);
            }

            return leds;
        }
        catch(Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.AppLog);
            return null;
        }
    }

    public virtual IEnumerable<int> GetClipsToTest(List<string> modules)
    {
        try
        {
            // An LED of -1 excludes a module; results follow the order of Modules, not of the
            // argument list.
            var ledsToTest = Modules
                .Where(m => modules.Contains(m.Number) && m.LED != -1).Select(m => m.LED).ToList();
            return ledsToTest;
        }
        catch(Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.AppLog);
            return null;
        }
    }

    public virtual IEnumerable<Counter> GetCounter()
    {
        try
        {
            // Returns a new list, so callers can't add to or remove from Counter itself.
            return Counter.ToList();
        }
        catch(Exception ex)
        {
            Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.AppLog);
            return null;
        }
    }

    public virtual IEnumerable<CriticalEvent> GetCriticalEventsBeforeTest(IEnumerable<Clip> clips)
    {
        var criticalEvents = new List<CriticalEvent>();

        try
        {
            foreach(var clip in clips.ToList())
            {
                // Sorted by timestamp so that neighbouring entries are consecutive state changes.
                var clipStatusLogs = GetClipStatusLogs(clip).OrderBy(csl => csl.TimeStamp).ToList();

                if(!clipStatusLogs.Any())
                {
                    // cannot test clip without status log information!
                    Logger.Log(LogLevels.Fatal , "No cliplog information for clip=" + clip.Address, LogDestination.AppLog);
                    continue;
                }

                // The bound of Count - 1 keeps i + 1 in range, so a clip with a single log entry
                // gives no event. Example: Pressed at t1, NotPressed at t2, Pressed at t3 gives
                // one event at t2; Pressed, Pressed, NotPressed also gives one, from the last
                // pair.
                for(var i = 0; i < clipStatusLogs.Count - 1; i++)
                {
                    // A critical event is a Pressed entry followed directly by
                    // NotPressed; the event time is the second entry, converted
                    // to local time.
                    if(clipStatusLogs.ElementAt(i).State != ClipState.Pressed ||
                       clipStatusLogs.ElementAt(i + 1).State != ClipState.NotPressed)
                    {
                        continue;
                    }

                    // Only clips whose initial state is NotTested or Ok produce events.
                    if(clip.InitialTestState == ClipTestState.NotTested ||
                       clip.InitialTestState == ClipTestState.NotTested ||
                       clip.InitialTestState == ClipTestState.NotTested ||
                       clip.InitialTestState == ClipTestState.Ok)
                    {
                        criticalEvents.Add(new CriticalEvent(clip,
                            clipStatusLogs.ElementAt(i + 1).TimeStamp.ToLocalTime()));
                    }
                }
            }
        }
        catch(Exception ex)
        {
            // Events found before the exception are still returned, and the method never returns
            // null.
            Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.AppLog);
        }

        return criticalEvents;
    }

    /// <summary>
    /// The id must be among GetImageIds before the image is read; string.Empty is returned both for
    /// an unknown id and for a failure, so callers can't tell them apart.
    /// </summary>
    public virtual string GetImage(Guid imageId)
    {
        try
        {
            if(GetImageIds().ToList().Contains(imageId))
            {
                return ReadImage(imageId);
            }
            Logger.Log(LogLevels.Warn, $"Image with id {imageId} not found in {BackendImagesFolderPath}", LogDestination.AppLog);
            return string.Empty;
        }
        catch(Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.AppLog);
            return string.Empty;
        }
    }

    public virtual MasterData GetMasterData()
    {
        try
        {
            var variants = Variants.ToList();
            var orderTypes = OrderTypes.ToList();
            var boards = Boards.ToList();
            var clipsStatus = ClipStatus.ToList();
            var configurations = ViewConfigurations.ToList();

            var masterdata = new MasterData();

            // The first variant seen for a KSKType Id supplies the shared instance; later variants
            // with the same Id add nothing to KSKTypes.
            foreach(var variant in variants)
            {
                var ksk = masterdata.KSKTypes.FirstOrDefault(ksk => ksk.Id.Equals(variant.KSKType.Id));
                if(ksk is null)
                {
                    ksk = variant.KSKType;
                    masterdata.KSKTypes.Add(ksk);
                }

                var variantItem = variant;
                masterdata.Variants.Add(variantItem);
            }

            // Order types are added only when no entry with the same Id came from a variant.
            foreach(var kskType in orderTypes)
            {
                if(!masterdata.KSKTypes.Any(ksk => ksk.Id == kskType.Id))
                {
                    masterdata.KSKTypes.Add(kskType);
                }
            }

            foreach(var board in boards)
            {
                var clips = board.Clips.ToList();
                var tmpClips = new List<Clip>();

                foreach(var clip in clips)
                {
                    OrderType orderType = null;
                    if(clip.KSKType != null)
                    {
                        // Rebinds the clone to the master data instance with the same Id, or to
                        // null when none matches, so clips and KSKTypes share references.
                        orderType = masterdata.KSKTypes.FirstOrDefault(ksk => ksk.Id.Equals(clip.KSKType.Id));
                    }

                    var tmpClip = clip.Clone() as Clip;
                    if(tmpClip != null)
                    {
                        tmpClip.KSKType = orderType;
                        var clipState = clipsStatus.FirstOrDefault(cs => cs.Address.Equals(tmpClip.Address));
                        if(clipState != null)
                        {
                            // Unlike GetClipsOnBoard, a missing status or any state other than the
                            // three listed leaves the clone's TestState as cloned.
                            switch((ClipState)clipState.State)
                            {
                                case ClipState.Undefined:
                                    tmpClip.TestState = ClipTestState.NotTested;
                                    break;

                                case ClipState.Pressed:
                                    tmpClip.TestState = ClipTestState.NotTested;
                                    break;

                                case ClipState.NotPressed:
                                    tmpClip.TestState = ClipTestState.Ok;
                                    break;

                                default:
                                    break;
                            }
                        }

                        tmpClips.Add(tmpClip);
                    }
                }

                var resultBoard = board.Clone() as Board;
                if(resultBoard != null)
                {
                    resultBoard.Clips = tmpClips;
                    // The first configuration matching either the board Id or the title wins;
                    // missing image or layout ids become Guid.Empty.
                    var configuration = configurations.FirstOrDefault(c => c.Board_Id == resultBoard.Id || c.BoardName == resultBoard.Title);
                    if(configuration != null)
                    {
                        resultBoard.ImageId = configuration.Image_Id ?? Guid.Empty;
                        resultBoard.MatrixConfigurationId = configuration.MatrixLayout_Id ?? Guid.Empty;
                    }

                    masterdata.Boards.Add(resultBoard);
                }
            }

            // Clips to test and modules are added as they are, without clones or a snapshot.
            masterdata.ClipsToTest.AddRange(ClipsToTest);
            masterdata.Modules.AddRange(Modules);

            return masterdata;

        }
        catch(Exception exception)
        {
            Logger.Log(LogLevels.Error, exception, LogDestination.AppLog);
            return null;
        }
    }

    /// <summary>
    /// Finds the stored layout by Id and deserializes its Layout string as XML; returns null when
    /// no layout matches or parsing or deserialization fails.
    /// </summary>
    public virtual MatrixConfiguration GetMatrixLayout(Guid layoutId)
    {
        try
        {
            var layout = MatrixLayouts.FirstOrDefault(i => i.Id.Equals(layoutId));
            return layout != null ? Helper.Deserialize<MatrixConfiguration>(System.Xml.Linq.XElement.Parse(layout.Layout)) : null;
        }
        catch(Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.AppLog);
            return null;
        }
    }
}
