/*
 * Reads and updates per-workplace head rows in the DRARIVEX database, whose numeric process status
 * moves between the requested, received and error values of ProductionInterfaceProcessStatus. It
 * also writes per-clip result rows into the error, clip-log and test-data tables. Most methods
 * take ready DbContextOptions, but UpdateProcessStatus builds fresh SQL Server options from a raw
 * connection string. UpdateProcessStatus gets the next status from GetNextProcessStatus, which
 * also sets the State of the passed DrarivexWorkplaceHandler for failed or finished tests. The
 * three write methods reduce clips that share an Address to the first one, and the two Validate
 * overloads build a diagnostic message only after a write has thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interface.DRARIVEX.Model;
using ClipLog = DORLELIO.Cliptest.Interface.DRARIVEX.Model.ClipLog;

namespace DORLELIO.Cliptest.Interface.DRARIVEX
{
    /// <summary>
    /// Static gateway to the DRARIVEX database. Every method opens its own short-lived context, logs
    /// its duration, and reports failure through its return value instead of throwing.
    /// </summary>
    public static class DrarivexAccess
    {

        /// <summary>
        /// Opens the connection once to show that the server, login and database can be reached; on
        /// success the out error stays empty.
        /// </summary>
        public static bool TestConnection(DbContextOptions<DRARIVEXContext> contextOptions,out string error)
        {
            error = string.Empty;
            using (DRARIVEXContext context = new DRARIVEXContext(contextOptions))
            {
                try
                {
                    context.Database.GetDbConnection().Open();
                    return true;
                }
                catch (SqlException ex)
                {
                    // Known SQL error numbers get a short prefix naming the likely cause. Any
                    // other number leaves the prefix empty, so error becomes a leading space
                    // followed by the driver's message.
                    switch (ex.Number)
                    {
                        case -1:
                        {
                            error = "Server not available.";
                            break;
                        }
                        case 2:
                        {
                            error = "Server not available. Possible \\sqlexpress is missing.";
                            break;
                        }
                        case 18456:
                        {
                            error = "Login failed.";
                            break;
                        }
                        case 4060:
                        {
                            error = "Database not available.";
                            break;
                        }
                        case 53:
                        {
                            error = "Server not available. Possible backslash is missing.";
                            break;
                        }
                    }
                    // The driver message is always appended, so for number 18456 the result reads
                    // "Login failed. " followed by the server's own text.
                    error = error + " " + ex.Message;
                    return false;
                }
                catch (Exception ex)
                {
                    // Non-SQL failures are logged as errors, while the SQL errors handled above
                    // are only returned to the caller.
                    error = ex.Message;
                    Logger.Log(LogLevels.Error, ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns every head row whose WorkPlace is in workplaces. The Contains call is translated
        /// into an SQL IN filter, so an empty sequence matches no rows.
        /// </summary>
        public static bool ReadHeadTable(DbContextOptions<DRARIVEXContext> contextOptions,IEnumerable<string> workplaces,
            out IEnumerable<Head> result)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                Logger.Log(LogLevels.Debug, "Reading drarivex head table", LogDestination.File);
                using (DRARIVEXContext context = new DRARIVEXContext(contextOptions))
                {
                    // ToList runs the query while the context is still open. A deferred query
                    // returned past the using block would fail once the context is disposed.
                    result = context.Heads.Where(h => workplaces.Contains(h.WorkPlace)).ToList();
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex, LogDestination.File);
                // On failure result is an empty list rather than null, so callers can enumerate it
                // without a null check.
                result = new List<Head>();
                return false;
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Debug,
                    $"{nameof(DrarivexAccess)}.{nameof(ReadHeadTable)} for all workplaces - Duration: {stopwatch.Elapsed}",
                    LogDestination.File);
            }
        }



        /// <summary>
        /// Moves every head row of the workplace that is in one of six requested, received or
        /// NIO-requested states into the matching error state. It also sets Result 0, ErrorCode
        /// Aborted and a fresh UTC ProcessTime. For example, ClipsToTestReceived becomes
        /// ClipsToTestRequestedError. Rows in other states are left untouched.
        /// </summary>
        public static bool InitHeadEntry(DbContextOptions<DRARIVEXContext> contextOptions, string workplace)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                using (DRARIVEXContext context = new DRARIVEXContext(contextOptions))
                {
                    // The status filter runs in SQL. The enum values are cast to int? to compare
                    // against the nullable column, so rows with a null status are not selected.
                    var headsToInit = context.Heads.Where(h => h.WorkPlace == workplace).Where(h =>
                        h.ProcessStatus == (int?)ProductionInterfaceProcessStatus.ContactStatusRequested ||
                        h.ProcessStatus == (int?)ProductionInterfaceProcessStatus.ClipsToTestRequested ||
                        h.ProcessStatus == (int?)ProductionInterfaceProcessStatus.ContactStatusReceived ||
                        h.ProcessStatus == (int?)ProductionInterfaceProcessStatus.ClipsToTestReceived ||
                        h.ProcessStatus == (int?)ProductionInterfaceProcessStatus.ContactStatusRequestedNio ||
                        h.ProcessStatus == (int?)ProductionInterfaceProcessStatus.ClipsToTestRequestedNio);

                    // Enumerating the query loads the rows into the context's change tracker, so
                    // the assignments below are written by SaveChanges.
                    foreach (Head head in headsToInit)
                    {
                        head.ProcessTime = DateTime.UtcNow;
                        // ProcessStatus.ToString() gives the number as text, which Enum.TryParse
                        // accepts and maps back to the enum member with that value.
                        if (!Enum.TryParse<ProductionInterfaceProcessStatus>(head.ProcessStatus.ToString(), out var status))
                        {
                            Logger.Log(LogLevels.Warn, $"Unknown process status = {head.ProcessStatus} will be ignored", LogDestination.File);
                            continue;
                        }

                        // Result and ErrorCode get the same values for every selected row; only
                        // the target status depends on the old one.
                        head.Result = 0;
                        head.ErrorCode = (int)ReturnValue.Aborted;

                        switch (status)
                        {
                            case ProductionInterfaceProcessStatus.ContactStatusRequested:
                            case ProductionInterfaceProcessStatus.ContactStatusReceived:
                                head.ProcessStatus = (int?)ProductionInterfaceProcessStatus.ContactStatusRequestedError;
                                break;
                            case ProductionInterfaceProcessStatus.ClipsToTestRequested:
                            case ProductionInterfaceProcessStatus.ClipsToTestReceived:
                                head.ProcessStatus = (int?)ProductionInterfaceProcessStatus.ClipsToTestRequestedError;
                                break;
                            case ProductionInterfaceProcessStatus.ContactStatusRequestedNio:
                            case ProductionInterfaceProcessStatus.ClipsToTestRequestedNio:
                                head.ProcessStatus = (int?)ProductionInterfaceProcessStatus.RequestNioError;
                                break;
                        }
                    }

                    // Any() sends a fresh query to the database, which still holds the unsaved old
                    // statuses. It is therefore true whenever the loop found rows, and the save is
                    // skipped only when none matched.
                    if (headsToInit.Any())
                    {
                        context.SaveChanges();
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                return false;
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(DrarivexAccess)}.{nameof(InitHeadEntry)} - Duration: {stopwatch.Elapsed}",
                    LogDestination.File);
            }
        }

        /// <summary>
        /// Sets the first head row for the workplace to newStatus, with Result 0 and ErrorCode
        /// RequestNonElectrical, unless the row already has that status. Returns false only when no
        /// row exists or the database call throws.
        /// </summary>
        public static bool QuitHeadRequestNio(DbContextOptions<DRARIVEXContext> contextOptions, string workplace,
            ProductionInterfaceProcessStatus newStatus)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                using (DRARIVEXContext context = new DRARIVEXContext(contextOptions))
                {
                    var head = context.Heads.FirstOrDefault(h => h.WorkPlace.Equals(workplace));
                    if (head == null)
                    {
                        Logger.Log(LogLevels.Error,
                            "Unable to update process status - no head entry found for workplace=" + workplace,
                            LogDestination.File);
                        return false;
                    }

                    // When the status already equals newStatus the row is not touched, so
                    // ProcessTime keeps its earlier value and SaveChanges has nothing to write.
                    if (head.ProcessStatus != (int)newStatus)
                    {
                        head.ProcessTime = DateTime.UtcNow;
                        head.ProcessStatus = (int)newStatus;
                        head.Result = 0;
                        head.ErrorCode = (int)ReturnValue.RequestNonElectrical;
                    }

                    context.SaveChanges();
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                return false;
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Debug,
                    $"{nameof(DrarivexAccess)}.{nameof(QuitHeadRequestNio)} - Duration: {stopwatch.Elapsed}",
                    LogDestination.File);
            }
        }

        /// <summary>
        /// Steps a head row, found by workplace and board, back from the received state to the
        /// requested state of the given test type. ContactTest turns ContactStatusReceived into
        /// ContactStatusRequested, and ClipTest turns ClipsToTestReceived into
        /// ClipsToTestRequested.
        /// </summary>
        public static bool ResetProcessStatus(DbContextOptions<DRARIVEXContext> contextOptions, string workplace,
            TestType type, string board)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                using (DRARIVEXContext context = new DRARIVEXContext(contextOptions))
                {
                    var head = context.Heads.FirstOrDefault(h => h.WorkPlace.Equals(workplace) && h.Board.Equals(board));
                    if (head == null)
                    {
                        Logger.Log(LogLevels.Error,
                            "Unable to ResetProcessStatus for workplace=" + workplace + " and board=" + board,
                            LogDestination.File);
                        return false;
                    }

                    if (type == TestType.ContactTest && head.ProcessStatus == (int)ProductionInterfaceProcessStatus.ContactStatusReceived)
                    {
                        head.ProcessStatus = (int)ProductionInterfaceProcessStatus.ContactStatusRequested;
                    }
                    else if (type == TestType.ClipTest && head.ProcessStatus == (int)ProductionInterfaceProcessStatus.ClipsToTestReceived)
                    {
                        head.ProcessStatus = (int)ProductionInterfaceProcessStatus.ClipsToTestRequested;
                    }
                    else
                    {
                        // Any other pairing counts as success without writing anything, for
                        // example ContactTest while the row holds ClipsToTestReceived. A true
                        // result therefore does not mean a status was changed.
                        return true;
                    }

                    context.SaveChanges();

                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                return false;
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Debug,
                    $"{nameof(DrarivexAccess)}.{nameof(ResetProcessStatus)} - Duration: {stopwatch.Elapsed}",
                    LogDestination.File);
            }
        }

        /// <summary>
        /// Maps a test update to the next head status and, for errors and finished tests, also sets
        /// the handler's State. A finished, not canceled ClipTest yields ClipsToTestRequestedError
        /// and sets State to Idle. A canceled finished test of either type yields RequestNioError.
        /// An errored ContactTest yields ContactStatusReceived and sets State to Error.
        /// </summary>
        private static int GetNextProcessStatus(DrarivexWorkplaceHandler workplaceHandler, TestStatus testStatus, TestType testType, bool isCanceled, int? currentState)
        {
            switch (testStatus)
            {
                case TestStatus.Error:
                {
                    workplaceHandler.State = ProcessStates.Error;
                    return testType == TestType.ClipTest
                        ? (int)ProductionInterfaceProcessStatus.ClipsToTestReceived
                        : (int)ProductionInterfaceProcessStatus.ContactStatusReceived;
                }
                case TestStatus.Finished:
                {
                    workplaceHandler.State = ProcessStates.Idle;

                    if (isCanceled)
                    {
                        return (int)ProductionInterfaceProcessStatus.RequestNioError;
                    }

                    return testType == TestType.ClipTest
                        ? (int)ProductionInterfaceProcessStatus.ClipsToTestRequestedError
                        : (int)ProductionInterfaceProcessStatus.ContactStatusRequestedError;
                }
                default:
                    // Any other test status keeps the current value. If currentState is null, the
                    // cast throws InvalidOperationException, which reaches the caller's catch.
                    return (int)currentState;
            }
        }

        /// <summary>
        /// Finds the first head row for the handler's workplace and writes the status from
        /// GetNextProcessStatus; for finished tests it also writes Result and ErrorCode. A KSK or
        /// board mismatch is corrected in the row but still reported through error and a false
        /// return.
        /// </summary>
        public static bool UpdateProcessStatus(string connectionString,DrarivexWorkplaceHandler workplaceHandler,
            ProductionServerUpdate update,out string error,out bool disconnected)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            error = string.Empty;
            disconnected = false;
            try
            {
                bool result = true;
                var optionBuilder = new DbContextOptionsBuilder<DRARIVEXContext>();
                // Passing the string through SqlConnectionStringBuilder parses it first, so an
                // invalid string throws here and is handled by the catch below.
                optionBuilder.UseSqlServer(new SqlConnectionStringBuilder(connectionString).ToString());

                using (DRARIVEXContext context = new DRARIVEXContext(optionBuilder.Options))
                {
                    var head = context.Heads.FirstOrDefault(h => 
                        h.WorkPlace.Equals(workplaceHandler.Workplace));
                    if (head == null)
                    {
                        var text = "Unable to update process status - no head entry found for workplace " + workplaceHandler.Workplace;
                        Logger.Log(LogLevels.Error, text, LogDestination.File);
                        error = text;
                        return false;
                    }

                    // GetNextProcessStatus may change workplaceHandler.State even when the row is
                    // left unchanged afterwards or the save fails.
                    var state = GetNextProcessStatus(workplaceHandler,update.Test.Status, update.Test.Type,
                        update.Test.Canceled, head.ProcessStatus);

                    // When the status is already the target, the method returns true at once. In
                    // that case the KSK and board checks and the Result fields are not applied.
                    if (head.ProcessStatus == state)
                    {
                        return true;
                    }

                    // The KSK comparison is skipped when the update has no KSK or an empty name,
                    // so an empty KSK never overwrites the stored one.
                    if (!string.IsNullOrEmpty(update.Test.KSK?.Name))
                    {
                        if (update.Test.KSK?.Name != head.Ksk)
                        {
                            var ksk = $"KSK in DRARIVEX {head.Ksk} is not equal to current KSK {update.Test.KSK?.Name}";
                            error = ksk;
                            Logger.Log(LogLevels.Warn, ksk, LogDestination.File);
                            result = false;
                            head.Ksk = update.Test.KSK?.Name;
                        }
                    }

                    // The board check runs after the KSK check and replaces error. If both differ,
                    // only the board message is returned, although both are logged and both
                    // columns are overwritten.
                    if (update.Test.Board.Title != head.Board)
                    {
                        var board = $"Board in DRARIVEX {head.Board} is not equal to current Board {update.Test.Board.Title}";
                        error = board;
                        Logger.Log(LogLevels.Warn, board, LogDestination.File);
                        result = false;
                        head.Board = update.Test.Board.Title;
                    }

                    Logger.Log(LogLevels.Debug, $"Updating drarivex process status from {head.ProcessStatus} to {state}", LogDestination.File);

                    head.ProcessTime = DateTime.UtcNow;
                    head.ProcessStatus = state;
                    
                    // Result and ErrorCode are copied only for finished tests; an errored test
                    // changes only the status and the time.
                    if (update.Test.Status == TestStatus.Finished)
                    {
                        head.Result = (int) update.Test.Result;
                        head.ErrorCode = (int) update.Test.ErrorCode;
                    }

                    // Rows with mismatches are still saved, so a false result does not mean
                    // nothing was written. In that case disconnected stays false.
                    context.SaveChanges();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Every exception sets disconnected to true, including ones not raised by the
                // connection.
                disconnected = true;
                Logger.Log(LogLevels.Error, ex,LogDestination.File);
                error = ex.Message;
                return false;
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Debug,
                    $"{nameof(DrarivexAccess)}.{nameof(UpdateProcessStatus)} - Duration: {stopwatch.Elapsed}",
                    LogDestination.File);
            }
        }

        /// <summary>
        /// Returns the LED numbers of cliplist rows for the board and KSK, narrowed to the
        /// workplace only when filterClipsByWorkplace is set. Duplicate LEDs in the table are
        /// returned as they are.
        /// </summary>
        public static bool GetClipsToTest(DbContextOptions<DRARIVEXContext> contextOptions, string board, string ksk,
            string workplace, bool filterClipsByWorkplace, out IEnumerable<int> clips)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                IQueryable<LdatCliplist> dataQuery;
                using (DRARIVEXContext dataContext = new DRARIVEXContext(contextOptions))
                {
                    if (filterClipsByWorkplace)
                    {
                        dataQuery = dataContext.LdatCliplists.Where(dat =>
                            dat.Board.Equals(board) && dat.Ksk.Equals(ksk) && dat.WorkPlace.Equals(workplace));
                    }
                    else
                    {
                        dataQuery = dataContext.LdatCliplists.Where(dat =>
                            dat.Board.Equals(board) && dat.Ksk.Equals(ksk));
                    }

                    // ToList executes the query before the context is disposed at the end of the
                    // using block.
                    clips = dataQuery.Select(c => c.Led).ToList();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                clips = new List<int>();
                return false;
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(DrarivexAccess)}.{nameof(GetClipsToTest)} - Duration: {stopwatch.Elapsed}",LogDestination.File);
            }
        }

        /// <summary>
        /// Inserts one error row per clip address of the test. Returns false for a null test, when
        /// every clip is Fixed, Ok or TestCancelled or there are no clips, or when an insert
        /// throws.
        /// </summary>
        public static bool WriteErrorLog(DbContextOptions<DRARIVEXContext> contextOptions, Test test)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                if (test == null)
                {
                    Logger.Log(LogLevels.Error,"Error writing errorlog - test is null",LogDestination.File);
                    return false;
                }

                // Clips in Fixed, Ok or TestCancelled state are dropped first, then clips sharing
                // an Address are reduced to the first one. For example, two clips with address 7,
                // the first Ok and the second failed, leave the failed one, because the state
                // filter runs before the grouping.
                var filteredClips = test.Board.Clips
                    .Where(c => c.TestState != ClipTestState.Fixed && c.TestState != ClipTestState.Ok && c.TestState != ClipTestState.TestCancelled)
                    .GroupBy(c => c.Address)
                    .Select(g => g.First()).ToList();

                // With nothing to record, the method returns false without opening a database
                // context.
                if (!filteredClips.Any())
                {
                    return false;
                }
                    
                using (DRARIVEXContext dataContext = new DRARIVEXContext(contextOptions))
                {
                    // The projection is lazy and is evaluated by the loop below. test.KSK and
                    // test.Board must be non-null, or the exception ends in the general catch.
                    var logs = filteredClips.Select(clip => new Error
                    {
                        Board = test.Board.Title,
                        CreateTime = DateTime.UtcNow,
                        Ksk = test.KSK.Name,
                        Led = clip.LED,
                        ErrorCode = (int)clip.TestState,
                        ErrorText = clip.TestState.ToString(),
                        ProcessTime = DateTime.UtcNow,
                    });

                    foreach (var log in logs)
                    {
                        // Both time columns receive the UTC time as a typed date parameter. Each
                        // row gets its own moment, so the timestamps within one batch can differ
                        // slightly.
                        var createTime = DateTime.UtcNow;
                        var commandText =
                            "INSERT INTO [COM_OGC].[Error] ([KSK],[Board],[LED],[ErrorText],[CreateTime],[ProcessTime],[ErrorCode]) " +
                            "VALUES ({0},{1},{2},{3},{4},{5},{6})";

                        // ExecuteSqlRaw turns the {0} to {6} placeholders into SQL parameters, so
                        // values are not spliced into the text, and null strings are sent as empty
                        // strings. Each row is inserted at once and no transaction is opened here,
                        // so rows inserted before a failing one remain.
                        dataContext.Database.ExecuteSqlRaw(commandText, log.Ksk ?? string.Empty, log.Board ?? string.Empty,
                            log.Led, log.ErrorText ?? string.Empty, createTime, createTime, log.ErrorCode);
                    }

                    dataContext.SaveChanges();
                }

                return true;
            }
            catch (InvalidOperationException ex)
            {
                Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.File);
                return false;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.File);
                return false;
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(DrarivexAccess)}.{nameof(WriteErrorLog)} - Duration: {stopwatch.Elapsed}", LogDestination.File);
            }
        }

        /// <summary>
        /// Adds one ClipLog row per distinct clip address of the test, whatever its test state, and
        /// saves them in a single SaveChanges call. On failure, error carries a length hint from
        /// Validate.
        /// </summary>
        public static bool WriteClipLog(DbContextOptions<DRARIVEXContext> contextOptions, Test test, out string error)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            error = string.Empty;
            try
            {
                if (test == null)
                {
                    Logger.Log(LogLevels.Error, "Error writing cliplog - test is null", LogDestination.File);
                    return false;
                }

                using (DRARIVEXContext dataContext = new DRARIVEXContext(contextOptions))
                {
                    var filteredClips = test.Board.Clips
                        .GroupBy(c => c.Address)
                        .Select(g => g.First()).ToList();

                    foreach (var clip in filteredClips)
                    {
                        // TestDuration is the whole seconds between start and finish with the
                        // fraction cut off, so 95.7 seconds becomes 95. ProcessStatus combines
                        // cancellation and type: a canceled ClipTest gives ClipTest_Aborted, and
                        // any other type gives an EmptyTest_ value.
                        var log = new ClipLog()
                        {
                            Id = test.Id,
                            Board = test.Board.Title,
                            CreateTime = DateTime.UtcNow,
                            Ksk = test.KSK.Name,
                            Ksktype = test.KSK.Variant.KSKType.Name,
                            TestDuration = (int)(test.FinishTime - test.StartTime).TotalSeconds,
                            Workplace = test.Workplace,
                            Led = clip.LED,
                            ProcessStatus = test.Canceled
                                ? test.Type == TestType.ClipTest ? "ClipTest_Aborted" : "EmptyTest_Aborted"
                                : test.Type == TestType.ClipTest ? "ClipTest_Finished" : "EmptyTest_Finished",
                            SwitchKeyNumber = clip.Address,
                            TriggerCount = clip.PressCount,
                            XAxis = (string) clip.X,
                            YAxis = (string) clip.Y
                        };

                        // Rows are only tracked here; nothing reaches the database until
                        // SaveChanges runs after the loop.
                        dataContext.ClipLogs.Add(log);
                    }

                    dataContext.SaveChanges();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Validate inspects the test only after the save has failed, looking for values
                // longer than ten characters. error stays empty if none is found.
                Validate(test,"ClipLog",out error);
                Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.File);
                return false;
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(DrarivexAccess)}.{nameof(WriteClipLog)} - Duration: {stopwatch.Elapsed}", LogDestination.File);
            }
        }

        /// <summary>
        /// Adds one ADAT test-data row per distinct clip address of the export and saves them
        /// together. All rows share the export's Id, workplace, board, KSK and finish time, which
        /// becomes CreateTime.
        /// </summary>
        public static bool WriteClipsToTest(DbContextOptions<DRARIVEXContext> contextOptions,ExportTest exportTest,out string errorMessage)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            errorMessage = string.Empty;
            try
            {
                if (exportTest == null)
                {
                    Logger.Log(LogLevels.Error, "Error writing testdata - exportTest is null", LogDestination.File);
                    return false;
                }

                using (DRARIVEXContext dataContext = new DRARIVEXContext(contextOptions))
                {
                    // Clips sharing an Address are reduced to the first one in list order before
                    // rows are built.
                    var filteredClips = exportTest.ClipsToTest.Clips
                        .GroupBy(c => c.Address)
                        .Select(g => g.First()).ToList();

                    foreach (var clip in filteredClips)
                    {
                        // The press times and CreateTime are converted with ToLocalTime, so this
                        // table receives local times while the other writers store UTC. Null press
                        // times stay null.
                        var log = new AdatTestDatum()
                        {
                            Id = exportTest.Information.Id,
                            Workplace = exportTest.Information.Workplace,
                            Board = exportTest.Information.BoardName,
                            Ksk = exportTest.Information.KSKName,
                            SwitchKeyNumber = clip.Address,
                            SwitchKeyStatus = clip.CurrentStatus,
                            ForceTest = clip.ForceTest,
                            Led = clip.LED,
                            XAxis = clip.X,
                            YAxis = clip.Y,
                            Configured = clip.Configured,
                            Requested = clip.Requested,
                            PreProcessPressed = clip.PreProcessPressed,
                            PreProcessPressTime = clip.PreProcessPressTime?.ToLocalTime(),
                            PreProcessDuration = clip.PreProcessDuration,
                            PreProcessStatus = clip.PreProcessStatus.ToString(),
                            ClipTestPressed = clip.CliptestPressed,
                            ClipTestPressTime = clip.CliptestPressTime?.ToLocalTime(),
                            ClipTestDuration = clip.CliptestDuration,
                            ClipTestStatus = clip.CliptestStatus.ToString(),
                            Status = clip.StateForTest.ToString(),
                            CreateTime = exportTest.Information.TestFinishTime.ToLocalTime(),
                        };

                        dataContext.AdatTestData.Add(log);
                    }

                    dataContext.SaveChanges();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Validate builds its message only after the save has thrown, pointing at values
                // longer than ten characters.
                Validate(exportTest,"ADAT_TestData",out errorMessage);
                Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.File);
                return false;
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(DrarivexAccess)}.{nameof(WriteClipsToTest)} - Duration: {stopwatch.Elapsed}", LogDestination.File);
            }
        }

        /// <summary>
        /// Checks the test's workplace and each clip's X and Y against a ten-character limit and
        /// reports only the last failing check, because each later hit replaces the message. For
        /// example, a 12-character workplace plus a clip with an 11-character Y yields only the Y
        /// message, which lists that clip's LED.
        /// </summary>
        private static void Validate(Test test, string action,out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                if (test.Workplace.Length > 10)
                {
                    errorMessage = $"Workplace length {test.Workplace.Length}/10 is invalid for {action}";
                }

                var longClips = test.Board.Clips.Where(c => c.X.Length > 10);
                if(longClips.Any())
                {
                    errorMessage = "X coordinate of clips " + string.Join(",", longClips.Select(c => $"{c.LED}")) + " are longer than 10 for " + action;
                }

                longClips = test.Board.Clips.Where(c => c.Y.Length > 10);
                if (longClips.Any())
                {
                    errorMessage = "Y coordinate of clips " + string.Join(",", longClips.Select(c => $"{c.LED}")) + " are longer than 10 for " + action;
                }
            }
            catch (Exception ex)
            {
                // An exception, such as from a null Workplace or coordinate, is only logged, and
                // errorMessage keeps whatever was set before it.
                Logger.Log(LogLevels.Error, ex.Message,ex, LogDestination.File);
            }
        }

        /// <summary>
        /// Applies the same checks as the Test overload to the export's Information.Workplace and
        /// ClipsToTest clips, with the same rule that the last failing check sets the message.
        /// </summary>
        private static void Validate(ExportTest test, string action, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                if (test.Information.Workplace.Length > 10)
                {
                    errorMessage = $"Workplace length {test.Information.Workplace.Length}/10 is invalid for {action}";
                }

                var longClips = test.ClipsToTest.Clips.Where(c => c.X.Length > 10);
                if (longClips.Any())
                {
                    errorMessage = "X coordinate of clips " + string.Join(",", longClips.Select(c => $"{c.LED}")) + " are longer than 10 for " + action;
                }

                longClips = test.ClipsToTest.Clips.Where(c => c.Y.Length > 10);
                if (longClips.Any())
                {
                    errorMessage = "Y coordinate of clips " + string.Join(",", longClips.Select(c => $"{c.LED}")) + " are longer than 10 for " + action;
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged. The out message was assigned empty at entry, so it is
                // always set when the method returns.
                Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.File);
            }
        }
    }
}
