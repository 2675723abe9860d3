namespace DORLELIO.Cliptest.Interface.ZALTATEC
{
    using DORLELIO.Cliptest.Base.DataTypes;
    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.Events;
    using DORLELIO.Cliptest.Base.GUI;
    using DORLELIO.Cliptest.Base.Misc;
    using DORLELIO.Cliptest.Interface.ZALTATEC.SettingsControl;
    using DORLELIO.Cliptest.Interfaces;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    /// <summary>
    /// The ZALTATEC GROUP production interface.
    /// </summary>
    [Export(typeof(IProductionServer))]
    public class ZaltatecBatchProcessor : ZaltatecBaseProcessor
    {
        /// <summary>
        /// The name of the loaded interface.
        /// </summary>
        public override string Name
        {
            get { return "ZALTATEC GROUP - BATCH PRODUCTION"; }
        }

        private object _uiControl;

        /// <summary>
        /// Returns the ui control.
        /// </summary>
        public override object UiElement
        {
            get
            {
                // The view model and the view are created lazily on first access and then reused.
                // The view model is created first because the view binds to it.
                if (_viewModel == null)
                {
                    _viewModel = new SettingsViewModel();
                    _viewModel.SettingsChanged += _viewModel_SettingsChanged;
                }

                if (_uiControl == null)
                {
                    BatchSettingsView view = new BatchSettingsView
                    {
                        DataContext = _viewModel
                    };

                    _viewModel.View = view;
                    _uiControl = view;
                }

                return _uiControl;
            }
        }

        /// <summary>
        /// Set the status of the testrun according to the informations gathered the client software and modual/ksk recognition.
        /// </summary>
        /// <param name="test"></param>
        /// <returns></returns>
        protected override bool UpdateProcessStatus(Test test)
        {
            try
            {
                ZaltatecWorkplaceHandler? workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(test.Workplace));
                if (workplaceHandler == null)
                {
                    Logger.Log(LogLevels.Error, "WorkplaceHandler not found for workplace " + test.Workplace);
                    return false;
                }

                bool autoEmptyTestAfterDialogClosed = false;

                switch (test.Status)
                {
                    case TestStatus.Running:
                        // calculate test idle time
                        if (test.Type == TestType.ClipTest && workplaceHandler.LatestEmptyTest is not null)
                        {
                            // Idle time is the gap from the end of this workplace's last empty
                            // test to the start of this clip test, rounded to whole seconds. For
                            // example, a finish at 10:00:05.4 and a start at 10:00:47.9 give 42.5
                            // s, which rounds to 42 (banker's rounding on an exact .5). It is only
                            // set for clip tests and only once an empty test has finished on this
                            // workplace.
                            workplaceHandler.TimeIdleSeconds = (int)(Math.Round((test.StartTime - workplaceHandler.LatestEmptyTest.FinishTime).TotalSeconds));
                        }

                        workplaceHandler.HandleTestStarted(test.Type);
                        break;
                    case TestStatus.Finishing:
                        workplaceHandler.HandleTestFinishing(test);
                        break;
                    case TestStatus.Finished:
                        // The finished test must be handled before the report and before the
                        // latest test fields are overwritten, because the report and the follow-up
                        // logic read the previous state. The return value decides whether the
                        // automatic empty test waits for a dialog to close.
                        autoEmptyTestAfterDialogClosed = workplaceHandler.HandleTestFinished(test, _settings.CountEmptytestsOnly);

                        // Do not create a log file if auto report is disabled; only strip text is created in workplace handler
                        // do not crate strip text report (cleanup) in live mode
                        if (_settings.EnableReporting && test.Type == TestType.EmptyTest && !test.LiveMode)
                        {
                            // A report is written only when a clip test preceded this empty test
                            // on the workplace, because its KSK name forms the file name.
                            if (workplaceHandler.LatestClipTest is not null)
                            {
                                string directoryPath = _settings.PathForReport;
                                // The file name has minute resolution, so two reports for the same
                                // KSK within one minute share a path. The name part is empty when
                                // the KSK is null.
                                string reportFilePath = Path.Combine(directoryPath, $"{workplaceHandler.LatestClipTest?.KSK?.Name}_{DateTime.Now:yyyyMMddHHmm}.txt");
                                string templateFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ReportTemplateFileName);
                                string shiftConfigPath = Path.Combine(_settings.PathForReport, ShiftsConfigFileName);
                                CreateReportFile(reportFilePath, templateFilePath, shiftConfigPath, _settings.ProjectName, test, workplaceHandler);
                            }
                        }

                        // The project counter is updated for every finished test, whether or not
                        // reporting is enabled.
                        updateProjectCounter(test);

                        // set the last test run
                        if (test.Type == TestType.ClipTest)
                        {
                            // A clone is stored so that later changes to the live test object do
                            // not alter the stored reference used for idle time and reports.
                            workplaceHandler.LatestClipTest = test.Clone() as Test;
                        }
                        else
                        {
                            workplaceHandler.LatestEmptyTest = test.Clone() as Test;
                        }

                        // always prepare a next test in case the clip test fileded or was successful
                        if (test.Type == TestType.ClipTest && workplaceHandler.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest)
                        {
                            // When NoEmptytestIfCliptestFailed is set, the follow-up empty test
                            // starts only for an OK result. Otherwise it starts for any result.
                            if (!_settings.NoEmptytestIfCliptestFailed || (_settings.NoEmptytestIfCliptestFailed && test.Result == TestResult.IO))
                            {
                                // The empty test starts in the background so that this status
                                // update returns without waiting. Exceptions inside this task are
                                // not caught by the surrounding try block.
                                Task.Factory.StartNew(async () =>
                                {
                                    // preload the scancontainer for the empty test
                                    workplaceHandler.ScanContainer.TestType = TestType.EmptyTest;

                                    // The request reuses the KSK name, board title and KSK type of
                                    // the finished clip test, so the empty test runs against the
                                    // same harness.
                                    ProductionInterfaceRequest request = new ProductionInterfaceRequest(workplaceHandler.Workplace, test.KSK?.Name, test.Board.Title, test.KSK?.Variant?.KSKType?.Name, TestType.EmptyTest, null);

                                    // This one second delay lets the finished clip test settle
                                    // before the next test start is raised.
                                    await Task.Delay(1000);
                                    OnTestStart(new ProductionInterfaceRequestEventArgs(request, true, test.SequenceId, test.CustomScans?.Select(cs => new Scan(cs, cs)))
                                        , autoEmptyTestAfterDialogClosed);
                                    return;
                                });
                                // break otherwise we go into the default part
                                break;
                            }
                        }

                        // If we do not run an empty test after, clean up
                        // reset the scancontainer
                        workplaceHandler.ScanContainer.Reset(test.SequenceId, false);

                        break;
                    default: break;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
                return false;
            }
        }

        /// <inheritdoc/>
        protected override void WorkplaceHandler_ReadyStartTest(object? sender, ReadyStartTestEventArgs e)
        {

            Logger.Log(LogLevels.Debug, "Starting WorkplaceHandler_ReadyStartTest ");
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                WorkplaceHandler workplaceHandler = sender as WorkplaceHandler;

                // guard clause
                if (workplaceHandler is null)
                {
                    Logger.Log(LogLevels.Error, "WorkplaceHandler not found.");
                    return;
                }

                // The scan container's order number is passed both as the KSK name and as the KSK
                // type.
                ProductionInterfaceRequest request = new ProductionInterfaceRequest(workplaceHandler.Workplace, workplaceHandler.ScanContainer.OrderNumber,
                    workplaceHandler.ScanContainer.Board, workplaceHandler.ScanContainer.OrderNumber,
                    workplaceHandler.ScanContainer.TestType, null);

                // The flag comes from the workplace setting StartEmptyTestAfterCliptest. A
                // manually readied start never waits for a dialog.
                OnTestStart(new ProductionInterfaceRequestEventArgs(request, workplaceHandler.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest, e.SequenceId, e.CustomScans), false);
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(WorkplaceHandler_ReadyStartTest)} - Duration: {stopwatch.Elapsed}");
            }
        }

        /// <summary>
        /// Get the clips to test for the given ksk and board combination.
        /// Reads the clip masterdata from the database.
        /// </summary>
        /// <param name="board">The board (sold part number).</param>
        /// <param name="ksk">The ksk number (bom).</param>
        /// <param name="workplace">The workplace.</param>
        /// <param name="filterClipsByWorkplace">Whether the clips to test should be filtered using the workplace.</param>
        /// <returns>A list of leds to test.</returns>
        public override IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace)
        {
            // Find the workplacehandler
            ZaltatecWorkplaceHandler? workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
            // With no matching workplace or no scan container there is nothing to resolve, so an
            // empty list is returned.
            if (workplaceHandler?.ScanContainer == null)
            {
                return new List<int>();
            }
            if (!workplaceHandler.ScanContainer.Modules.Any())
            {
                // When no modules are scanned, the clips come from the KSK and board master data
                // instead of the module data.
                return _backend.GetClipsToTest(ksk, board, workplace, filterClipsByWorkplace);
            }

            // CheckModules returns null on error. The check below treats any non-empty result as a
            // list of modules without a mapping.
            var moduleMappings = _backend.CheckModules(workplaceHandler.ScanContainer.Modules.Select(scan => scan.Data).ToList());

            if (moduleMappings is null)
            {
                // we could not read mappings of modules
                string message = $"Error during checking the modules='{string.Join(" ", workplaceHandler.ScanContainer.Modules)}'";
                Logger.Log(LogLevels.Error, message);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, message));
                return new List<int>();
            }

            // A non-empty result blocks the test and is reported to the client as an error.
            if (moduleMappings.Any())
            {
                // moduleMappings has at least one element since no error occurred until here
                string message = $"No mappings found for modules='{string.Join(" ", moduleMappings)}'";
                Logger.Log(LogLevels.Error, message);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, message));
                return new List<int>();
            }

            // wrap in List() to avoid multiple access conflicts
            var result = _backend.GetClipsToTest(workplaceHandler.ScanContainer.Modules.Select(scan => scan.Data).ToList());
            List<int>? ledsToTestList = result?.ToList();

            // An empty list is returned, and the error is reported, when the modules yield no
            // clips at all.
            if (ledsToTestList is null || !ledsToTestList.Any())
            {
                // failed to read test data for modules
                string message = $"No test data found for modules={string.Join(" ", workplaceHandler.ScanContainer.Modules)}";
                Logger.Log(LogLevels.Error, message);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, message));
                return new List<int>();
            }

            // if the TolerateUnconfiguredClips setting is set, only the leds that are also present
            // in the board masterdata will be tested. This avoids errors with clips that are only tested
            // for other clients.
            if (_settings.TolerateUnconfiguredClips)
            {
                Logger.Log(LogLevels.Debug, $"Start merging test list with board masterdata. Test-list count is {ledsToTestList.Count}");

                // we can assemble a new led to test list because of the set setting
                var boardClips = _backend.GetClipsOnBoard(board, string.Empty).Select(c => c.LED);
                // Intersect keeps only the LEDs also found on the board and removes duplicates,
                // keeping the first-seen order of the test list. For example, the test list {3, 5,
                // 5, 9} and the board {5, 9, 12} give {5, 9}. The result may be empty, and it is
                // returned without raising an error.
                ledsToTestList = ledsToTestList.Intersect(boardClips).ToList();

                Logger.Log(LogLevels.Debug, $"Finished merging test list with board masterdata. Test-list count is {ledsToTestList.Count}");
            }

            return ledsToTestList;
        }

        /// <summary>
        /// Nothing happens as the Zaltatec interface would show a clip change as an error
        /// since it checks all clips during a modules check.
        /// </summary>
        /// <param name="e">the eventargs.</param>
        public override void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e)
        {

        }
    }
}
