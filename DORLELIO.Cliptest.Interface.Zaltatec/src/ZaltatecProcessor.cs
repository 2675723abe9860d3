/*
 * Connects a production line's clip test stations to per-board order data and, optionally, to
 * routing transmitters that must not change state during a test. When a workplace handler reports
 * it is ready, WorkplaceHandler_ReadyStartTest loads or reuses a BoardInformation for the scanned
 * board, reads the order's module list, validates board type and routing module, and raises a test
 * start. BoardInformation objects live in the shared _boardInformation map keyed by board title;
 * GetBoardInformation fills it, while line stops and inactive states remove entries so the next
 * start rebuilds them from file. UpdateProcessStatus advances each board through its states as
 * tests run and finish, and ReceiverProcessor_ClipChanged raises line-stop requests when a watched
 * transmitter reports a change.
 */
namespace DORLELIO.Cliptest.Interface.ZALTATEC
{
    using DORLELIO.Cliptest.Base.DataTypes;
    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.Events;
    using DORLELIO.Cliptest.Base.Interfaces;
    using DORLELIO.Cliptest.Base.Misc;
    using DORLELIO.Cliptest.Interface.ZALTATEC.SettingsControl;
    using DORLELIO.Cliptest.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The processor implementation for the Zaltatec project
    /// </summary>
    [Export(typeof(IProductionServer))]
    public class ZaltatecProcessor : ZaltatecBaseProcessor
    {
        /// <summary>
        /// The board configuration file is expected in the board-information folder; each
        /// non-comment line holds at least four comma-separated fields: board, LED number, module
        /// and board type.
        /// </summary>
        private const string BoardConfigurationName = "BoardConfiguration.csv";
        /// <summary>
        /// A line is skipped only when this marker is its very first character; leading whitespace
        /// before it makes the line count as data.
        /// </summary>
        private const string BoardConfigurationComment = "#";
        private const char BoardConfigurationSeparator = ',';

        /// <summary>
        /// Cached settings view, created on first access to UiElement and then returned on every
        /// later access.
        /// </summary>
        private object _uiControl;

        #region IPluggableComponent Members

        /// <summary>
        /// Returns the name of the pluggable element
        /// </summary>
        public override string Name => "ZALTATEC GROUP";

        /// <summary>
        /// Gets a WPF element that represents the UI for the settings
        /// </summary>
        public override object UiElement
        {
            // Builds the view model and the view lazily and only once each, so repeated calls hand
            // back the same control bound to the same view model.
            get
            {
                // Subscribing inside this null check keeps SettingsChanged wired exactly once,
                // however often the UI element is requested.
                if (_viewModel == null)
                {
                    _viewModel = new SettingsViewModel();
                    _viewModel.SettingsChanged += _viewModel_SettingsChanged;
                }

                if (_uiControl == null)
                {
                    var settingsView = new SettingsView
                    {
                        DataContext = _viewModel,
                    };
                    // The view model keeps a reference back to its view, and the view uses the
                    // same view model as its DataContext.
                    _viewModel.View = settingsView;
                    _uiControl = settingsView;
                }
                return _uiControl;
            }
        }

        #endregion

        #region Test status handling

        /// <summary>
        /// Updates the workplace and board information according to the status of the given test.
        /// </summary>
        /// <param name="test">Test object, e.g. cliptest</param>
        /// <returns>Returns false if an error occurred</returns>
        protected override bool UpdateProcessStatus(Test test)
        {
            try
            {
                // Matches the test to its station by workplace; without a handler no status can be
                // tracked, so the call reports failure instead of throwing.
                var workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(test.Workplace));
                if (workplaceHandler == null)
                {
                    Logger.Log(LogLevels.Error,
                        "WorkplaceHandler not found for workplace " + test.Workplace,
                        LogDestination.ToFile);
                    return false;
                }

                // Statuses other than Running, Finishing and Finished fall through the switch
                // untouched and the method still returns true.
                switch (test.Status)
                {
                    case TestStatus.Running:
                        if (test.Type == TestType.ClipTest && workplaceHandler.LatestEmptyTest != null)
                        {
                            // Idle time is the gap between the last empty test's finish and this
                            // clip test's start, rounded to whole seconds; e.g. a gap of 150.4 s
                            // stores 150. It is only set when an earlier empty test exists on this
                            // handler.
                            workplaceHandler.TimeIdleSeconds = (int)Math.Round((test.StartTime - workplaceHandler.LatestEmptyTest.FinishTime).TotalSeconds);
                        }

                        workplaceHandler.HandleTestStarted(test.Type);

                        // The routing check only runs for a board already cached in the Cliptest
                        // state; boards not in the map are skipped without an error.
                        if (_settings.EnableRoutingTransmitters
                            && _boardInformation.TryGetValue(test.Board.Title, out var boardinfo)
                            && boardinfo.Status == BoardInformationStatus.Cliptest)
                        {
                            // Narrows the board's clips to those whose address belongs to one of
                            // the board's configured routing transmitters.
                            var availableClips = test.Board.Clips.Where(
                                    c => boardinfo.RoutingTransmitters.Any(
                                        rt => rt.Address == c.Address)).
                                ToList();
                            // Transmitters not marked IsRequired by ValidateRoutingTransmitter;
                            // with routing enabled, only the ordered routing module's transmitter
                            // is marked.
                            var wrongRoutingClips = boardinfo.RoutingTransmitters.Where(rt => !rt.IsRequired);
                            // A clip counts as too much when it is a non-required transmitter and
                            // its test state is Batterie_schwach or Übergang; for example, a
                            // second module's transmitter found in Übergang triggers the line stop
                            // below.
                            var clipsTooMuch = availableClips.Where(
                                    c => wrongRoutingClips.Any(
                                             rt => rt.Address == c.Address)
                                         && (c.TestState == ClipTestState.Batterie_schwach
                                             || c.TestState == ClipTestState.Übergang))
                                .ToList();

                            // A line-stop request and an error naming the offending transmitter
                            // modules are raised, and then the board is set to line stop.
                            if (clipsTooMuch.Any())
                            {
                                var lsm = new LineStopMessage(test.Board.Title, string.Empty, string.Empty, -1, false, true);
                                var uim = new UserInteractionMessage(RequestActions.LineStopRequest, lsm.Serialize(false));
                                var actionArgs = new ProductionInterfaceActionEventArgs(string.Empty, RequestActions.LineStopRequest, null, uim);
                                OnRequestAction(actionArgs);
                                OnErrorOccured(new ProductionInterfaceErrorEventArgs(
                                    test.ClientId,
                                    DateTime.Now,
                                    LogLevels.Error,
                                    "Wrong routing transmitter " + string.Join(" ", boardinfo.RoutingTransmitters.Where(
                                                                                           rt =>
                                                                                               clipsTooMuch.Select(c => c.Address).Contains(rt.Address)).
                                                                                       Select(rt => rt.Module)) + " detected"));
                                // After ActivateLineStop the entry is dropped from the map, so the
                                // next start for this board makes GetBoardInformation read the
                                // configuration file again.
                                boardinfo.ActivateLineStop();
                                _boardInformation.TryRemove(boardinfo.Board, out var ct);
                            }
                        }

                        break;
                    case TestStatus.Finishing:
                        // The handler receives the whole test here; no board state changes at this
                        // stage.
                        workplaceHandler.HandleTestFinishing(test);
                        break;
                    case TestStatus.Finished:
                        // The returned flag is passed on unchanged to OnTestStart when an empty
                        // test is started automatically below.
                        var autoEmptyTestAfterDialogClosed = workplaceHandler.HandleTestFinished(test, _settings.CountEmptytestsOnly);

                        // A report is written only after a non-live empty test that follows a
                        // recorded clip test, since the file name and report data come from that
                        // clip test.
                        if (_settings.EnableReporting && test.Type == TestType.EmptyTest && ! test.LiveMode && workplaceHandler.LatestClipTest != null)
                        {
                            var path = _settings.PathForReport;
                            // The name is the clip test's KSK name, an underscore and a
                            // minute-resolution timestamp in yyyyMMddHHmm form with a .txt
                            // extension; with no KSK the name begins with the underscore.
                            var fileName = Path.Combine(path, workplaceHandler.LatestClipTest?.KSK?.Name + @"_" + $@"{DateTime.Now:yyyyMMddHHmm}.txt");
                            CreateReportFile(
                                fileName,
                                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ReportTemplateFileName),
                                Path.Combine(_settings.PathForReport, ShiftsConfigFileName),
                                _settings.ProjectName,
                                test,
                                workplaceHandler);
                        }

                        // The project counter is updated for every finished test, whatever its
                        // type or result.
                        updateProjectCounter(test);

                        // A clone is kept as the latest clip or empty test, so later changes to
                        // the live test object do not alter what the handler remembers.
                        if (test.Type == TestType.ClipTest)
                        {
                            workplaceHandler.LatestClipTest = test.Clone() as Test;
                        }
                        else
                        {
                            workplaceHandler.LatestEmptyTest = test.Clone() as Test;
                        }

                        // The condition reduces to: the station starts empty tests after clip
                        // tests, and either NoEmptytestIfCliptestFailed is off or the result is
                        // IO. With the setting on and a failed result, the container is reset
                        // instead.
                        if (test.Type == TestType.ClipTest
                            && workplaceHandler.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest
                            && (!_settings.NoEmptytestIfCliptestFailed
                                || (_settings.NoEmptytestIfCliptestFailed && test.Result == TestResult.IO)))
                        {
                            // Runs without being awaited, so UpdateProcessStatus returns before
                            // the empty test starts; exceptions inside the lambda are not caught
                            // by this method's catch block.
                            Task.Factory.StartNew(async () =>
                            {
                                // The scan container is switched to empty test before the
                                // one-second delay, so scans arriving in that window belong to the
                                // empty test.
                                workplaceHandler.ScanContainer.TestType = TestType.EmptyTest;

                                var request = new ProductionInterfaceRequest(
                                    workplaceHandler.Workplace,
                                    test.KSK?.Name,
                                    test.Board.Title,
                                    test.KSK?.Variant?.KSKType?.Name,
                                    TestType.EmptyTest,
                                    null,
                                    string.Empty,
                                    string.Empty);

                                // The request is raised one second after the clip test finishes.
                                await Task.Delay(1000);

                                OnTestStart(new ProductionInterfaceRequestEventArgs(
                                    request,
                                    true,
                                    test.SequenceId,
                                    test.CustomScans?.Select(cs => new Scan(cs, cs))),
                                    autoEmptyTestAfterDialogClosed);
                            });
                        }
                        else
                        {
                            // Without an automatic empty test the container is reset for the
                            // finished sequence, ready for the next scans.
                            workplaceHandler.ScanContainer.Reset(test.SequenceId);
                        }

                        // Live-mode tests never move the board's state; only boards already in the
                        // map are advanced.
                        if (!test.LiveMode && _boardInformation.TryGetValue(test.Board.Title, out var boardInformation))
                        {
                            // RoutingTransmitterTest advances only on an IO result, so a failed
                            // transmitter test keeps the board there for a retry; Cliptest and
                            // Emptytest always advance; any other status is left as is.
                            switch (boardInformation.Status)
                            {
                                case BoardInformationStatus.RoutingTransmitterTest:
                                    if (test.Result == TestResult.IO)
                                    {
                                        boardInformation.ActivateNextState();
                                    }
                                    break;
                                case BoardInformationStatus.Cliptest:
                                    boardInformation.ActivateNextState();
                                    break;
                                case BoardInformationStatus.Emptytest:
                                    boardInformation.ActivateNextState();
                                    break;
                            }
                        }
                        break;
                }

                // True only means no exception occurred and a handler was found, not that the test
                // passed.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one from report writing or board state changes, is
                // logged as fatal and turned into a false result.
                Logger.Log(LogLevels.Fatal, ex, LogDestination.ToFile);
                return false;
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Event handler for the ready start test event
        /// </summary>
        /// <param name="sender">This is the WorkplaceHandler who detected the condition</param>
        /// <param name="e">The event argument that holds the sequence id and the custom scans</param>
        protected override void WorkplaceHandler_ReadyStartTest(object sender, ReadyStartTestEventArgs e)
        {
            // Runs the start checks in a fixed order: board data, order number, module file, board
            // type, routing transmitter, and only then raises the test start. Each failure resets
            // the scan container and returns without starting. Exceptions are not caught here; the
            // finally block only logs how long the checks took.
            Logger.Log(LogLevels.Trace, "Starting " + nameof(WorkplaceHandler_ReadyStartTest) + " ", LogDestination.ToFile);
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                // Only a WorkplaceHandler sender is accepted, because all later steps read its
                // scan container and settings.
                if (!(sender is WorkplaceHandler workplaceHandler))
                {
                    Logger.Log(LogLevels.Error,
                        "WorkplaceHandler not found.",
                        LogDestination.ToFile);
                    return;
                }

                // May read the board configuration file and add the board to the shared map as a
                // side effect.
                var boardInformation = GetBoardInformation(workplaceHandler);
                if (boardInformation == null)
                {
                    var errorMessage = $"Board Information not found for board {workplaceHandler.ScanContainer.Board}";

                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, errorMessage));
                    workplaceHandler.ScanContainer?.Reset(true);
                    return;
                }

                // A newly scanned order number replaces the stored one; without a new scan, the
                // number stored on the cached board is reused.
                if (!string.IsNullOrEmpty(workplaceHandler.ScanContainer.OrderNumber))
                {
                    boardInformation.OrderNumber = workplaceHandler.ScanContainer.OrderNumber;
                }

                // The order number is needed as the module list's file name, so a board without
                // one cannot go on.
                if (string.IsNullOrEmpty(boardInformation.OrderNumber))
                {
                    var errorMessage =
                        "Order information for board " + boardInformation.Board +
                        " not available (Possible previously line stop).";
                    Logger.Log(LogLevels.Error, errorMessage, LogDestination.ToFile);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, errorMessage));
                    workplaceHandler.ScanContainer?.Reset(true);
                    return;
                }

                // Must run before the board type and routing checks, because it fills
                // OrderBoardType, RoutingModule and the scanned modules from the order file.
                if (!ProcessModulesFile(workplaceHandler, boardInformation))
                {
                    // Processmodules writes the error message and logs the error
                    workplaceHandler.ScanContainer?.Reset(true);
                    return;
                }

                // Board type is compared only in the Cliptest state; in other states a mismatch
                // does not block the start.
                if (_settings.EnableBoardTypeValidation && boardInformation.Status == BoardInformationStatus.Cliptest)
                {
                    if (string.IsNullOrEmpty(boardInformation.OrderBoardType))
                    {
                        var errorMessage =
                            "Order information not available (Possible previously line stop). board = " + boardInformation.Board;
                        Logger.Log(LogLevels.Error, errorMessage, LogDestination.ToFile);
                        OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, errorMessage));
                        workplaceHandler.ScanContainer?.Reset(true);
                        return;
                    }

                    // BoardType comes from the board configuration file, while OrderBoardType
                    // comes from the second line of the order's module file.
                    if (boardInformation.BoardType != boardInformation.OrderBoardType)
                    {
                        var errorMessage =
                            "Board type mismatch. Board configuration type: " + boardInformation.BoardType +
                            " Order type: " + boardInformation.OrderBoardType;
                        Logger.Log(LogLevels.Error, errorMessage, LogDestination.ToFile);
                        OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, errorMessage));
                        workplaceHandler.ScanContainer?.Reset(true);
                        return;
                    }
                }

                // Marks the ordered routing module's transmitter as required; without a match the
                // start is refused.
                if (_settings.EnableRoutingTransmitters)
                {
                    if (!ValidateRoutingTransmitter(workplaceHandler, boardInformation))
                    {
                        // Validation method writes the error message and logs the error
                        workplaceHandler.ScanContainer?.Reset(true);
                        return;
                    }
                }

                // The board's order number is passed in two argument positions of the request, and
                // the test type comes from the scan container.
                var request = new ProductionInterfaceRequest(workplaceHandler.Workplace, boardInformation.OrderNumber, workplaceHandler.ScanContainer.Board, boardInformation.OrderNumber, workplaceHandler.ScanContainer.TestType, null, string.Empty, string.Empty);
                OnTestStart(new ProductionInterfaceRequestEventArgs(request, workplaceHandler.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest, e.SequenceId, e.CustomScans), false);
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(WorkplaceHandler_ReadyStartTest)} - Duration: {stopwatch.Elapsed}", LogDestination.ToFile);
            }
        }

        /// <summary>
        /// Gets the BoardInformation from ScanContainer.Board
        /// </summary>
        private BoardInformation GetBoardInformation(WorkplaceHandler workplaceHandler)
        {
            // Returns the cached, non-inactive entry for the scanned board, or builds a new one
            // and caches it. Returns null when the configuration file yields nothing or an
            // exception occurs; exceptions are logged here and not rethrown.
            Logger.Log(LogLevels.Trace, "Starting " + nameof(GetBoardInformation) + " ", LogDestination.ToFile);

            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                // The board title from the scan container is the key into the shared map.
                var board = workplaceHandler.ScanContainer.Board;
                if (_boardInformation.TryGetValue(board, out var boardInformation))
                {
                    // Inactive entries are removed and rebuilt below rather than returned.
                    if (boardInformation.Status == BoardInformationStatus.Inactive)
                    {
                        // Board information is outdated. Next time the product is started
                        // it will be charged again
                        boardInformation = null;
                        _boardInformation.TryRemove(board, out var _);
                    }
                    else
                    {
                        return boardInformation;
                    }
                }

                // The configuration file is read only when board type validation or routing
                // transmitters are enabled, as only those features use its contents.
                if (_settings.EnableBoardTypeValidation || _settings.EnableRoutingTransmitters)
                {
                    boardInformation = ProcessBoardConfigurationFile(workplaceHandler, board, out var boardConfigurationFile);
                    if (boardInformation == null)
                    {
                        var errorMessage = $"Board information not found for board {board} in file {boardConfigurationFile}";
                        Logger.Log(LogLevels.Error, errorMessage, LogDestination.ToFile);
                        OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, errorMessage));
                        return null;
                    }

                    Logger.Log(LogLevels.Trace, $"{boardInformation.RoutingTransmitters.Count} routing transmitters found in file {boardConfigurationFile} for board {board}", LogDestination.ToFile);
                }
                else
                {
                    // Placeholder with empty board type and order number, so the caller's
                    // order-number check relies on a scanned order number or one set later.
                    boardInformation = new BoardInformation(board, string.Empty, string.Empty);
                }

                // TryAdd does not replace an entry added meanwhile for the same board; this call
                // still returns its own instance.
                _boardInformation.TryAdd(board, boardInformation);
                return boardInformation;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.ToFile);
                return null;
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(GetBoardInformation)} - Duration: {stopwatch.Elapsed}", LogDestination.ToFile);
            }
        }

        /// <summary>
        /// Returns the board information for given workplacehandler or null, if no information was found
        /// </summary>
        private BoardInformation ProcessBoardConfigurationFile(
            WorkplaceHandler workplaceHandler,
            string board,
            out string boardConfigurationFile)
        {
            // Builds the board's routing transmitter list from the board configuration file.
            // Returns null when the file is missing, no line matches the board, the backend
            // returns no clips, or an LED has no clip; each case except no match raises an error.
            boardConfigurationFile = Path.Combine(_settings.PathForBoardInformation, BoardConfigurationName);
            if (!File.Exists(boardConfigurationFile))
            {
                var errorMessage = "File " + boardConfigurationFile + " not found";
                Logger.Log(LogLevels.Error, errorMessage, LogDestination.ToFile);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, errorMessage));
                return null;
            }

            // Lines are read lazily while iterating, so the file is read once during the loop.
            var modules = File.ReadLines(boardConfigurationFile);
            BoardInformation boardInformation = null;

            foreach (var module in modules)
            {
                // Comment lines are skipped before splitting.
                if (module.StartsWith(BoardConfigurationComment))
                {
                    continue;
                }

                // Fields are not trimmed, so " B1" does not match board "B1"; fields after the
                // fourth are ignored.
                var line = module.Split(BoardConfigurationSeparator);
                // Lines with fewer than four fields are skipped silently.
                if (line.Length < 4)
                {
                    continue;
                }

                var boardInfo = line[0];
                if (boardInfo != board)
                {
                    continue;
                }

                // A non-numeric LED field skips the line without an error.
                if (!int.TryParse(line[1], out var parsedConfigLed))
                {
                    continue;
                }

                var configModule = line[2];
                var boardType = line[3];

                // The first matching line creates the board entry with its board type and the
                // scanned order number; e.g. "B1,12,M7,TypeA" for board "B1" yields board type
                // "TypeA".
                if (boardInformation == null)
                {
                    boardInformation = new BoardInformation(boardInfo, boardType, workplaceHandler.ScanContainer.OrderNumber);
                    Logger.Log(LogLevels.Trace, "Adding new board information for board " + boardInfo, LogDestination.ToFile);
                }

                // A later line with a different type only logs a warning; the type from the first
                // line is kept.
                if (boardInformation.BoardType != boardType)
                {
                    Logger.Log(LogLevels.Warn, $"Inconsistent Board Type for board {board} in file {boardConfigurationFile}.", LogDestination.ToFile);
                }

                // Each module is added once; a second line for the same module is ignored, so the
                // first LED listed for it wins.
                var transmitter = boardInformation.RoutingTransmitters.FirstOrDefault(rt => rt.Module == configModule);
                if (transmitter == null)
                {
                    // The backend is queried for each new module, and its clips are matched by LED
                    // number to find the transmitter's address.
                    var clips = _backend.GetClipsOnBoard(board, string.Empty);
                    if (clips == null)
                    {
                        var errorMessage = "Clips not found for board " + board;
                        Logger.Log(LogLevels.Error, errorMessage, LogDestination.ToFile);
                        OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, errorMessage));
                        return null;
                    }

                    // For "B1,12,M7,TypeA", the clip with LED 12 supplies the address, and a
                    // transmitter (M7, that address, 12) is added.
                    var clip = clips.FirstOrDefault(c => c.LED == parsedConfigLed);
                    if (clip == null)
                    {
                        var errorMessage = $"Clip with LED {parsedConfigLed} for module {configModule} not found for board {board}";
                        Logger.Log(LogLevels.Error, errorMessage, LogDestination.ToFile);
                        OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, errorMessage));
                        return null;
                    }

                    // New transmitters are added with IsRequired left as the constructor sets it;
                    // ValidateRoutingTransmitter marks the required one later.
                    boardInformation.RoutingTransmitters.Add(new RoutingTransmitter(configModule, clip.Address, clip.LED));
                }
            }

            // Null when no line matched the board, which GetBoardInformation reports as board
            // information not found.
            return boardInformation;
        }

        private bool ValidateRoutingTransmitter(WorkplaceHandler workplaceHandler, BoardInformation boardInformation)
        {
            // Finds the transmitter whose module equals the routing module read from the order
            // file and marks it required. Returns false and raises an error when none matches,
            // including when RoutingModule is null. The marking is what the later clip-change and
            // status checks compare against.
            Logger.Log(LogLevels.Trace, "Starting " + nameof(ValidateRoutingTransmitter) + " ", LogDestination.ToFile);
            Logger.Log(LogLevels.Trace, $"Current routing module: {boardInformation.RoutingModule}", LogDestination.ToFile);
            Logger.Log(LogLevels.Trace, $"Board information for validation: {Environment.NewLine}{boardInformation.Serialize(false)}", LogDestination.ToFile);

            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                var correctRoutingTransmitter =
                    boardInformation.RoutingTransmitters.FirstOrDefault(
                        rt => rt.Module == boardInformation.RoutingModule);
                if (correctRoutingTransmitter == null)
                {
                    var errorMessage = "Routing transmitter for module " + (boardInformation.RoutingModule ?? "NULL") +
                                       " not found for board " + boardInformation.Board;
                    Logger.Log(LogLevels.Error, errorMessage, LogDestination.ToFile);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, errorMessage));
                    return false;
                }

                // IsRequired is set on the cached object, so the mark stays for the board's later
                // tests.
                correctRoutingTransmitter.IsRequired = true;
                return true;
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(ValidateRoutingTransmitter)} - Duration: {stopwatch.Elapsed}", LogDestination.ToFile);
            }
        }

        #endregion

        #region Retrieve Test Informations

        /// <summary>
        /// Returns all tests to process
        /// </summary>
        /// <param name="board">Board name</param>
        /// <param name="ksk">KSK number</param>
        /// <param name="workplace">Used basically for logging</param>
        /// <param name="filterClipsByWorkplace">Filter clips by workarea</param>
        public override IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace)
        {
            // Returns LED numbers to test; an unknown workplace or a missing scan container gives
            // an empty list.
            var workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
            if (workplaceHandler?.ScanContainer == null)
            {
                return new List<int>();
            }

            // May create and cache the board entry as a side effect; a null result skips the
            // routing additions below.
            var boardInformation = GetBoardInformation(workplaceHandler);

            // In the clip test state with routing enabled and no scanned modules, only the LEDs of
            // the ordered routing module are tested; with modules they are added further below.
            if (_settings.EnableRoutingTransmitters && boardInformation != null && boardInformation.Status == BoardInformationStatus.Cliptest
                && !workplaceHandler.ScanContainer.Modules.Any())
            {
                return boardInformation.RoutingTransmitters
                    .Where(rt => rt.Module == boardInformation.RoutingModule)
                    .Select(rt => rt.LED)
                    .ToList();
            }

            // Without scanned modules and outside the routing case above, the backend's list for
            // the KSK and board is used as is.
            if (!workplaceHandler.ScanContainer.Modules.Any())
            {
                return _backend.GetClipsToTest(ksk, board, workplace, filterClipsByWorkplace);
            }

            // Modules was scanned
            var dbmods = _backend.CheckModules(workplaceHandler.ScanContainer.Modules.Select(scan => scan.Data).ToList());
            IEnumerable<int> tmpLeds;

            // A null result from the module check counts as a backend error and yields an empty
            // list.
            if (dbmods == null)
            {
                var errorMessage = "Error during checking the modules='" + string.Join(" ", workplaceHandler.ScanContainer.Modules) + "'";
                Logger.Log(LogLevels.Error, errorMessage, LogDestination.ToFile);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, errorMessage));
                return new List<int>();
            }

            // Any entries returned by CheckModules are reported as modules without mappings, and
            // no LEDs are returned.
            if (dbmods.Any())
            {
                var errorMessage = "No mappings found for modules='" + string.Join(" ", dbmods) + "'";
                Logger.Log(LogLevels.Error, errorMessage, LogDestination.ToFile);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, errorMessage));
                return new List<int>();
            }

            // LEDs are looked up by the scanned module data, not by the KSK.
            tmpLeds = _backend.GetClipsToTest(
                    workplaceHandler.ScanContainer.Modules.Select(scan => scan.Data).ToList());
            var leds = tmpLeds?.ToList();

            if (leds == null || !leds.Any())
            {
                var errorMessage = "No test data found for modules=" + string.Join(" ", workplaceHandler.ScanContainer.Modules);
                Logger.Log(LogLevels.Error, errorMessage, LogDestination.ToFile);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, errorMessage));
                return new List<int>();
            }

            // Keeps only LEDs that also exist among the board's clips; e.g. test LEDs [1,2,3] and
            // board LEDs [2,3,4] give [2,3].
            if (_settings.TolerateUnconfiguredClips)
            {
                Logger.Log(LogLevels.Trace, $"Start merging test list with board masterdata. Test-list count is {leds.Count}", LogDestination.ToFile);
                //if we want to tolerate, that we have unconfigured Cliptest modules on our board,
                //we have test CUs > boardmasterdata CUs
                //with this we don't want to test, that module again

                //get all test ids which are real connected to these modules
                var channeldata = _backend.GetClipsOnBoard(board, string.Empty);
                var channelids = channeldata.Select(c => c.LED);

                //form intersection of found tests and physical on board test id
                leds = leds.Intersect(channelids).ToList();
                Logger.Log(LogLevels.Trace, $"Finished merging test list with board masterdata. Test-list count is {leds.Count}", LogDestination.ToFile);
            }

            // Routing transmitter LEDs are added only when the feature is enabled and board data
            // is available.
            if (!_settings.EnableRoutingTransmitters)
            {
                return leds;
            }

            if(boardInformation == null)
            {
                return leds;
            }

            // In the Cliptest state the routing module's LEDs are appended; e.g. [2,3] with
            // routing LED 12 becomes [2,3,12]. Duplicates are not removed.
            if (boardInformation.Status == BoardInformationStatus.Cliptest)
            {
                leds.AddRange(boardInformation.RoutingTransmitters.
                    Where(rt => rt.Module == boardInformation.RoutingModule)
                    .Select(rt => rt.LED).ToList());
            }

            return leds;
        }

        /// <summary>
        /// Reacts on state changes of routing transmitters
        /// </summary>
        /// <param name="e">Info about clip</param>
        public override void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e)
        {
            // Checks each cached board for routing transmitters whose address is among the changed
            // clips and raises line stops according to the board's state. Exceptions are logged
            // and not rethrown, and the duration is logged on every exit.
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                foreach (var boardInformation in _boardInformation.Values)
                {
                    // Transmitters of this board whose address appears in the received clips;
                    // boards with none are skipped.
                    var availableClips = boardInformation.RoutingTransmitters.Where(
                        rt => e.Clips.Any(
                            c => c.Address == rt.Address)).ToList();
                    if (!availableClips.Any())
                    {
                        continue;
                    }

                    // Emptytest, LineStop and Inactive ignore transmitter changes; other statuses
                    // not listed also do nothing.
                    switch (boardInformation.Status)
                    {
                        case BoardInformationStatus.Emptytest:
                        case BoardInformationStatus.LineStop:
                        case BoardInformationStatus.Inactive:
                            continue;
                        case BoardInformationStatus.RoutingTransmitterTest:
                        {
                            // Takes the first changed transmitter that is not marked required;
                            // when every changed transmitter is required, nothing happens in this
                            // state.
                            var requiredTransmitter = availableClips.FirstOrDefault(ct => !ct.IsRequired);

                            if (requiredTransmitter == null)
                            {
                                continue;
                            }

                            // The clip's state decides the last LineStopMessage argument, which is
                            // true only for BATTERY_CHARGE_OK; with no matching clip it is false.
                            var c = e.Clips.FirstOrDefault(c => c.Address == requiredTransmitter.Address);
                            var lsm = new LineStopMessage(boardInformation.Board,
                                requiredTransmitter.Module,
                                requiredTransmitter.Address,
                                requiredTransmitter.LED,
                                false,
                                c?.State == ClipState.BATTERY_CHARGE_OK);
                            var uim = new UserInteractionMessage(RequestActions.LineStopRequest, lsm.Serialize(false));
                            var actionArgs = new ProductionInterfaceActionEventArgs(string.Empty, RequestActions.LineStopRequest, null, uim);
                            OnRequestAction(actionArgs);

                            OnErrorOccured(new ProductionInterfaceErrorEventArgs(
                                string.Empty,
                                DateTime.Now,
                                LogLevels.Error,
                                $"{(requiredTransmitter.IsRequired ? "Required" : "Not required")} routing transmitter with module {requiredTransmitter.Module} changed state to {c?.State}"));

                            // After the line stop the board leaves the map, so the next start
                            // rebuilds its data from file.
                            boardInformation.ActivateLineStop();
                            _boardInformation.TryRemove(boardInformation.Board, out var _);

                            break;
                        }
                        case BoardInformationStatus.Cliptest:
                        {

                            // In the Cliptest state every changed transmitter, required or not,
                            // raises its own line-stop request and error, and the board is removed
                            // once after the loop.
                            foreach(var changedTransmitter in availableClips)
                            {
                                var c = e.Clips.FirstOrDefault(c => c.Address == changedTransmitter.Address);
                                var lsm = new LineStopMessage(boardInformation.Board,
                                    changedTransmitter.Module,
                                    changedTransmitter.Address,
                                    changedTransmitter.LED,
                                    changedTransmitter.IsRequired,
                                    c?.State == ClipState.BATTERY_CHARGE_OK);
                                var uim = new UserInteractionMessage(RequestActions.LineStopRequest, lsm.Serialize(false));
                                var actionArgs = new ProductionInterfaceActionEventArgs(string.Empty, RequestActions.LineStopRequest, null, uim);
                                OnRequestAction(actionArgs);

                                OnErrorOccured(new ProductionInterfaceErrorEventArgs(
                                    string.Empty,
                                    DateTime.Now,
                                    LogLevels.Error,
                                    $"{(changedTransmitter.IsRequired ? "Required" : "Not required")} routing transmitter with module {changedTransmitter.Module} changed state to {c?.State}"));

                                boardInformation.ActivateLineStop();
                            }

                            _boardInformation.TryRemove(boardInformation.Board, out var _);

                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so one failing board stops the processing of the
                // remaining boards for this event.
                Logger.Log(LogLevels.Error, ex, LogDestination.ToFile);
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(ZaltatecProcessor)}.{nameof(ReceiverProcessor_ClipChanged)} - Duration: {stopwatch.Elapsed}", LogDestination.ToFile);
            }
        }

        #endregion

        private bool ProcessModulesFile(WorkplaceHandler workplaceHandler, BoardInformation boardInformation)
        {
            // Reads the module list named by the order number from the module list folder. Returns
            // false with a warning when the file is missing; otherwise fills the board's order
            // board type and routing module and replaces the scanned modules.
            var sourceFile = Path.Combine(_settings.PathToModulelist, boardInformation.OrderNumber ?? "");
            if (!File.Exists(sourceFile))
            {
                var errorMessage = "File " + sourceFile + " not found.";
                Logger.Log(LogLevels.Warn, errorMessage, LogDestination.ToFile);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Warn, errorMessage));
                return false;
            }

            // The first line is always dropped; on an empty file First throws, and the exception
            // is not caught in this method.
            var lines = File.ReadAllLines(sourceFile).ToList();
            lines.Remove(lines.First());

            if (_settings.EnableBoardTypeValidation)
            {
                // With board type validation on, the next line is the order's board type; an empty
                // remainder gives null.
                var boardType = lines.FirstOrDefault();
                boardInformation.OrderBoardType = boardType;
                lines.Remove(boardType);
            }

            // The routing module is the next remaining line, so when board type validation is off
            // it is read from the line right after the first.
            if (_settings.EnableRoutingTransmitters)
            {
                var routingModule = lines.FirstOrDefault();
                boardInformation.RoutingModule = routingModule;
                lines.Remove(routingModule);
            }

            // Add only the modules to the file scan container, which are still listed in the order scan file
            var modulData = lines.Select(mod => new Scan(mod, mod)).ToList();
            // Replaces any modules scanned earlier; e.g. lines "hdr, TypeA, M7, X1, X2" with both
            // features on give modules X1 and X2.
            workplaceHandler.ScanContainer.Modules = modulData;

            return true;
        }
    }
}
