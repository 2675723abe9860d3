/*
 * Handles status updates from the production server. When a test finishes, it keeps a copy as the
 * latest clip or empty test. It then either resets the scan container for that sequence or, if
 * settings ask for it, schedules an empty test. Running and canceled updates are accepted with no
 * action. Any exception is logged to file and reported through the error and disconnected values.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

namespace DORLELIO.Cliptest.Interface.Standalone {
    public class StandaloneWorkplaceHandler : WorkplaceHandler {
        public StandaloneWorkplaceHandler(string clientId, ClientSettings settings) : base(clientId, settings) {
        }

        public override void ApplyInterfaceSettings(SettingsBase settings) { }

        protected override bool DoUpdate(ProductionServerUpdate update, out string error, out bool disconnected) {
            error = string.Empty;
            disconnected = false;
            try {
                switch (update.Test.Status) {
                    case TestStatus.Finished:
                        // Any test type other than ClipTest is stored as the latest empty test.
                        if (update.Test.Type == TestType.ClipTest) {
                            LatestClipTest = update.Test.Clone() as Test;
                        } else {
                            LatestEmptyTest = update.Test.Clone() as Test;
                        }

                        // Only EmptyTest resets at once; every other type, ClipTest included, goes
                        // to the follow-up branch.
                        if (update.Test.Type == TestType.EmptyTest) {
                            ScanContainer.Reset(update.Test.SequenceId);
                        } else {
                            if (Settings.Processing.TestSetting.StartEmptyTestAfterCliptest) {
                                ScanContainer.TestType = TestType.EmptyTest;
                                var delay = TimeSpan.FromSeconds(1);

                                // For NIO clips still Unconfigured, the LEDs are joined into the
                                // error, e.g. "Test finished with unconfigured clips: 3,7", and
                                // the delay rises from 1 to 10 seconds.
                                var nios = update.Test.GetNioClips().Where(c => c.TestState == ClipTestState.Unconfigured).ToList();

                                if (nios.Any()) {
                                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.UtcNow, LogLevels.Error, "Test finished with unconfigured clips: " + string.Join(",", nios.Select(c => c.LED))));
                                    delay = TimeSpan.FromSeconds(10);
                                }

                                // Runs in the background, so DoUpdate returns true before the
                                // delay ends, and the catch below does not see exceptions thrown
                                // inside it.
                                Task.Factory.StartNew(async () => {
                                    var request = new ProductionInterfaceRequest(Workplace, update.Test.KSK?.Name, update.Test.Board.Title, update.Test.KSK?.Variant?.KSKType?.Name, TestType.EmptyTest, null, "", "") { Operator = update.Test.Operator };

                                    await Task.Delay(delay);

                                    // Reuses the finished test's sequence id and wraps each custom
                                    // scan as a Scan with the same value twice.
                                    OnTestStart(new ProductionInterfaceRequestEventArgs(request, true, update.Test.SequenceId, update.Test.CustomScans?.Select(cs => new Scan(cs, cs))));
                                });
                            } else {
                                ScanContainer.Reset(update.Test.SequenceId);
                            }
                        }

                        break;
                    case TestStatus.Running:
                        break;
                    case TestStatus.Canceled:
                        break;
                }
                return true;
            } catch (Exception ex) {
                // Both out values are set before returning false.
                error = ex.Message;
                disconnected = true;
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                return false;
            }
        }
    }
}
