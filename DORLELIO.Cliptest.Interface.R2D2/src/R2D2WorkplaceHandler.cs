/*
 * Reports finished tests to R2D2 when a production server update arrives. DoUpdate blocks on
 * updateR2D2 and turns the returned container into the error text, disconnect flag and success
 * bool that the base class expects. For a Finished test, updateR2D2 may write a critical events
 * file, then picks an employee id from the custom scans. It then calls registerLabelET, or
 * simulates the call, under a five-second wait. Last, it either schedules a follow-up empty test
 * or resets the scan container. Every other status leaves the OK result untouched.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using static LORLEDOR.R2D2.ElectricalTester;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DORLELIO.Cliptest.Interface.R2D2
{
    public class R2D2WorkplaceHandler : WorkplaceHandler
    {
        private Settings _settings;

        /// <summary>
        /// The interface settings are applied right after the base constructor, so _settings is set
        /// before any update is processed.
        /// </summary>
        public R2D2WorkplaceHandler(string clientId, ClientSettings settings, Settings interfaceSettings) : base(clientId, settings)
        {
            ApplyInterfaceSettings(interfaceSettings);
        }


        /// <summary>
        /// A settings object of any other type is ignored, and _settings keeps its previous value.
        /// </summary>
        public override void ApplyInterfaceSettings(Library.Settings.SettingsBase settings)
        {
            if (settings is Settings)
                _settings = (Settings)settings as Settings;
        }

        public string LabelEt { get; set; }
        public int LabelCount { get; set; }

        protected override bool DoUpdate(Base.DataTypes.ProductionServerUpdate update, out string error, out bool disconnected)
        {
            // Result blocks the calling thread until updateR2D2 completes; exceptions inside it
            // are caught there, so a container always comes back.
            var result = updateR2D2(update).Result;
            error = result.Message;
            disconnected = result.Disconnected;
            // Success means ResultCode.OK only; a timeout or an exception gives
            // RuntimeExceptionError and therefore false.
            return result.Result == ResultCode.OK;
        }


        private async Task<R2D2ReturnContainer> updateR2D2(ProductionServerUpdate update)
        {
            R2D2ReturnContainer result = new R2D2ReturnContainer();
            try
            {
                // Only Finished does any work; the other statuses fall through and return the
                // default OK container.
                switch (update.Test.Status)
                {
                    case (TestStatus.Finished):
                        // Because of short-circuit evaluation, the file is written only when a
                        // trigger is set and at least one event exists. A failed write raises a
                        // Fatal error event, but processing continues.
                        if (update.Test.CriticalEventTrigger != CriticalEventTrigger.None && update.Test.CriticalEvents.Any() && !CriticalEvent.WriteCriticalEventsFile(_settings.CriticalEventsFileSettings, update.Test))
                            this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(update.Test.ClientId, DateTime.Now, LogLevels.Fatal, "Failed to create critical events file. Logfile contains details."));

                        Base.DataTypes.Scan usernameScan = Base.DataTypes.Scan.Empty;
                        // The username scan is found through the required scanner message whose
                        // Comment equals "username", ignoring case; that setting's Index selects
                        // the custom scan.
                        ScannerMessageSetting userNameScanMessageSetting = Settings.ScannerMessageConfiguration.Required.FirstOrDefault(p => p.Comment != null && p.Comment.ToLower().Equals("username"));
                        if (userNameScanMessageSetting != null)
                        {
                            // ElementAtOrDefault yields null when the index lies beyond the
                            // scanned values, and that case is logged as an error.
                            if ((usernameScan = ScanContainer.CustomScans.ElementAtOrDefault(userNameScanMessageSetting.Index)) == null)
                            {
                                Logger.Log(LogLevels.Error, "Found custom scan configuration for username but no scan in scancontainer");
                            }
                            else
                                Logger.Log(LogLevels.Debug, $"Found custom scan for username with value {usernameScan}");
                        }
                        else
                            Logger.Log(LogLevels.Error, "No custom scan configured with comment username");

                        // Fallback: when no username value was obtained, the first custom scan is
                        // used instead, if there is one.
                        if (string.IsNullOrEmpty((string)usernameScan))
                        {               
                            if (ScanContainer.CustomScans.Any())
                            {
                                usernameScan = ScanContainer.CustomScans.FirstOrDefault();
                                Logger.Log(LogLevels.Info, $"Used value {usernameScan} for username from first custom scan (not by comment)");
                            }
                            else
                                Logger.Log(LogLevels.Error, "No custom scan found to retrieve username");
                        }

                        // CheckSendFeedbackToR2D2 decides whether R2D2 gets any feedback; when it
                        // says no, only a debug line is logged.
                        if (R2D2Processor.CheckSendFeedbackToR2D2(update.Test, this))
                        {
                            bool registerResult = false;
                            //doing it this awful way because there is no other way to specify a timeout for the function call
                            if (!await Task.Factory.StartNew<bool>(() =>
                            {
                                // The inner task makes the call, and Wait returns false if it has
                                // not finished within 5 seconds. The outer task passes that bool
                                // back, so a timeout enters the error branch. The inner task is
                                // not cancelled and may still finish later, but its registerResult
                                // is then ignored.
                                return Task.Factory.StartNew(() =>
                                {
                                    // In simulation mode no R2D2 call is made and the registration
                                    // counts as successful.
                                    if (_settings.SimulationEnabled)
                                    {
                                        Logger.Log(LogLevels.Info, $"Test finished. Calling simulated registerLabelET with LabelId: {LabelEt} EmployeeId: {usernameScan} TestResult: {update.Test.Result}");
                                        registerResult = true;
                                    }
                                    else
                                    {
                                        // Only TestResult.IO maps to OK; every other test result
                                        // is reported as NOT_OK.
                                        LORLEDOR.R2D2.ElectricalTester.TestResult result = update.Test.Result == Base.DataTypes.Enums.TestResult.IO ? LORLEDOR.R2D2.ElectricalTester.TestResult.OK : LORLEDOR.R2D2.ElectricalTester.TestResult.NOT_OK;
                                        Logger.Log(LogLevels.Info, $"Test finished. Calling registerLabelET with LabelId: {LabelEt} EmployeeId: {usernameScan} TestResult: {result}");
                                        // The board title is passed along with the label id, the
                                        // employee id and the mapped result.
                                        registerResult = R2D2Access.Instance.registerLabelET(LabelEt, (string)usernameScan, result, update.Test.Board.Title);
                                    }
                                }).Wait(TimeSpan.FromSeconds(5));
                            }))
                            {
                                // A timeout marks the container as disconnected and returns early,
                                // so neither the follow-up empty test nor the scan container reset
                                // runs.
                                string message = "registerLabelET timed out";
                                Logger.Log(LogLevels.Error, message, LogDestination.RuntimeLogfile);
                                this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(this.ClientId, System.DateTime.Now, Base.DataTypes.Enums.LogLevels.Error, message));

                                result.Message = message;
                                result.Result = ResultCode.RuntimeExceptionError;
                                result.Disconnected = true;
                                return result;
                            }
                            else
                            {
                                string msg = $"Function call registerLabelET returned {registerResult}";
                                // A false return is logged and raised as an error event, but the
                                // result stays OK, so DoUpdate still reports success.
                                if (registerResult)
                                    Logger.Log(LogLevels.Info, msg);
                                else
                                {
                                    Logger.Log(LogLevels.Error, msg);
                                    this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(this.ClientId, System.DateTime.Now, Base.DataTypes.Enums.LogLevels.Error, msg));
                                }                             

                                Logger.Log(registerResult ? LogLevels.Info : LogLevels.Error, $"Function call registerLabelET returned {registerResult}");

                            }
                        }
                        else
                            Logger.Log(LogLevels.Debug, "Feedback to R2D2 disabled by configuration");

                        // For a cliptest with StartEmptyTestAfterCliptest on, an empty test is
                        // started in a task that is not awaited, so updateR2D2 returns before that
                        // test starts. Exceptions inside that task are not caught by the catch
                        // below. Otherwise the scan container is reset for this sequence id.
                        if (update.Test.Type == TestType.ClipTest && Settings.Processing.TestSetting.StartEmptyTestAfterCliptest)
                        {
                            _ = Task.Factory.StartNew(async () =>
                            {
                                ScanContainer.TestType = (TestType.EmptyTest);
                                // The request reuses this test's workplace, KSK name, board title
                                // and KSK type; the null-conditional operators give null names
                                // when the KSK or its variant is missing.
                                Base.DataTypes.ProductionInterfaceRequest request = new Base.DataTypes.ProductionInterfaceRequest(Workplace, update.Test.KSK?.Name, update.Test.Board.Title, update.Test.KSK?.Variant?.KSKType?.Name, TestType.EmptyTest);

                                //give clients some time to reset
                                await Task.Delay(1000);
                                // The custom scans are copied into new Scan objects that use each
                                // value for both constructor arguments, and the sequence id is
                                // kept the same.
                                OnTestStart(new ProductionInterfaceRequestEventArgs(
                                    request, true,
                                    update.Test.SequenceId, update.Test.CustomScans?.Select(cs => new Base.DataTypes.Scan((string)cs, (string)cs))));
                            });
                        }
                        else
                            ScanContainer.Reset(update.Test.SequenceId, false);
                        break;
                    // Canceled, Running, Stopped, Error and any other status produce no action and
                    // an OK result.
                    case TestStatus.Canceled:
                        break;
                    case (TestStatus.Running):

                        break;
                    case (TestStatus.Stopped):
                        break;
                    case (TestStatus.Error):
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the Finished branch is logged as Fatal, and its message is
                // returned with the disconnected flag set.
                Logger.Log(LogLevels.Fatal, ex);
                result.Message = ex.Message;
                result.Result = ResultCode.RuntimeExceptionError;
                result.Disconnected = true;
                return result;
            }
            return result;
        }
    }
}
