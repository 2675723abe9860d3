/*
 * Connects a workplace to an RPC production server: it keeps one RpcClient built from the
 * interface settings, builds JSON start, finish and server requests, and sends them through
 * ExecuteRequest. Test updates come in through DoUpdate, which moves the process state and, for a
 * finished test, sends the completion request, writes critical-event files and clears the item
 * identity. After a clip test it can queue an empty test that starts after a short delay on a
 * background task. License details stored by UpdateLicenseInformation are attached to later
 * clip-test finish requests, and the client is rebuilt when connection settings change and
 * released on Dispose.
 */
using BELTEZA.Ceres.Rpc.Client;
using Newtonsoft.Json;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace DORLELIO.Cliptest.Interface.Ceres
{
    public class CeresWorkplaceHandler : WorkplaceHandler
    {
        /// <summary>
        /// Replaced whenever connection settings change; holds null when CreateRpcClient failed.
        /// </summary>
        public RpcClient RpcClient { get; private set; }
        public UnconfiguredClipsRequest UnconfiguredClipsRequest { get; set; }
        public bool UnconfiguredClipsDialogCanceled { get; set; }
        /// <summary>
        /// Instance, ItemCode and ProcessId identify the item in the finish request and are cleared
        /// after a finish request succeeds.
        /// </summary>
        public string Instance { get; set; }
        public string ItemCode { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public string User { get; set; }
        /// <summary>
        /// Used only to detect connection changes in ApplyInterfaceSettings.
        /// </summary>
        public string Password { get; set; }
        public CriticalEventsFileSettings CriticalEventsFileSettings { get; set; }

        /// <summary>
        /// Initialised to an empty collection in the constructor, so it is not null until a caller
        /// replaces it.
        /// </summary>
        public ICollection<CeresClipToTest> ClipsToTest { get; set; }

        /// <summary>
        /// Set through UpdateLicenseInformation; when non-null it is serialized into the machine
        /// attributes of clip-test finish requests.
        /// </summary>
        private LicenseDetailsMessage _licenseInformation;

        /// <summary>
        /// ctor
        /// </summary>
        public CeresWorkplaceHandler(string clientId, ClientSettings settings, Settings interfaceSettings)
            : base(clientId, settings)
        {
            ClipsToTest = [];

            // Called last, while Host and the other connection properties still hold their
            // defaults, so any non-default connection value makes the first call create the
            // client.
            ApplyInterfaceSettings(interfaceSettings);
        }

        /// <inheritdoc/>
        public override void ApplyInterfaceSettings(Library.Settings.SettingsBase settings)
        {
            // Settings of any other type are ignored, leaving the current client and file settings
            // unchanged.
            if (settings is not Settings testSettings) return;

            // The client is rebuilt only when host, port, user or password differ, so re-applying
            // identical settings keeps the open connection.
            if (Host != testSettings.Host || Port != testSettings.Port
                || User != testSettings.User || Password != testSettings.Password)
            {
                // The old client is disposed before its replacement is created, so two connections
                // are never held at once.
                if (RpcClient != null)
                {
                    RpcClient.Dispose();
                    RpcClient = null;
                }

                Host = testSettings.Host;
                Port = testSettings.Port;
                User = testSettings.User;
                Password = testSettings.Password;

                RpcClient = CreateRpcClient(testSettings.Host, testSettings.Port,
                    OperatorName, 900);
            }

            // File settings are taken on every call, even when the connection is unchanged.
            CriticalEventsFileSettings = testSettings.CriticalEventsFileSettings;
        }

        /// <summary>
        /// Returns null instead of throwing when construction or Create fails, after logging the
        /// exception; callers must handle a null client.
        /// </summary>
        public static RpcClient CreateRpcClient(string host, int port = 45150, string user = "", int idleTimeoutSeconds = 900)
        {
            try
            {
                RpcClient rpcClient = new(host, port)
                {
                    ClientUser = user,
                    IdleTimeout = idleTimeoutSeconds,
                };

                rpcClient.Create();

                Logger.Log(LogLevels.Info, "Rpc Client initialized.", LogDestination.Console);

                return rpcClient;
            }
            catch (Exception x)
            {
                Logger.Log(LogLevels.Error, x, LogDestination.Console);
                return null;
            }
        }

        public static StartItemRequest CreateStartTestRequest(WorkplaceHandler workplaceHandler, IEnumerable<Scan> customScans)
        {
            try
            {
                // GetCallingAssembly reports the assembly that called this method, so the version
                // sent is the caller's.
                AssemblyName callingAssembly = Assembly.GetCallingAssembly().GetName();

                StartItemRequest ret = new()
                {
                    Scope = "ItemProcess",
                    Request = "StartItem",
                    Version = $"{callingAssembly.Version}",
                    Machine = new()
                    {
                        Facility = workplaceHandler.Workplace
                    }
                };

                // The item is attached only when an order number was scanned; otherwise the
                // request carries no item.
                if (!string.IsNullOrEmpty(workplaceHandler.ScanContainer.OrderNumber))
                {
                    Item item = new()
                    {
                        ItemCode = workplaceHandler.ScanContainer.OrderNumber
                    };

                    ret.Item = item;
                }

                ret.Board = new()
                {
                    BoardCode = workplaceHandler.ScanContainer.Board
                };

                ret.User = new()
                {
                    UserName = workplaceHandler.OperatorName
                };

                return ret;
            }
            catch (Exception x)
            {
                Logger.Log(LogLevels.Error, x, LogDestination.Console);

                return null;
            }
        }

        public static CompleteItemRequest CreateFinishTestRequest(Test test, CeresWorkplaceHandler workplaceHandler, LicenseDetailsMessage licenseInformation)
        {
            try
            {
                CompleteItemRequest ret = new()
                {
                    Scope = "ItemProcess",
                    Request = "CompleteItem",
                    Version = $"{Assembly.GetCallingAssembly().GetName().Version}",
                    Machine = new()
                    {
                        Facility = workplaceHandler.Workplace
                    }
                };

                // License details are sent only for clip tests and only after
                // UpdateLicenseInformation has supplied them.
                if ((licenseInformation is not null) && test.Type == TestType.ClipTest)
                {
                    ret.Machine.Attributes = JsonConvert.SerializeObject(licenseInformation);
                }

                // Guid.Parse throws for an empty or non-GUID ProcessId, which the catch turns into
                // a null return.
                ret.Item = new()
                {
                    ItemId = Guid.Parse(workplaceHandler.ProcessId),
                    Instance = workplaceHandler.Instance,
                    ItemCode = workplaceHandler.ItemCode,
                };

                ret.User = new()
                {
                    UserName = test.Operator,
                };

                // Codes are chosen in order: pass gives 0, then canceled -2, then timed out -3,
                // else -1. For example, a timed-out test with Timeout 30 gets -3 and "Timeout
                // ('30s')", and a failed one with three NIO clips gets -1 and "Failed (3 clips)".
                ret.Process = new()
                {
                    ErrorCode = test.Result ==  TestResult.IO ? 0 : test.Canceled ? -2 : test.TimedOut ? -3 : -1,
                    ErrorText = test.Canceled ? "Canceled" : test.TimedOut ? $"Timeout ('{test.Timeout}s')" : test.Result == TestResult.NIO ? $"Failed ({test.GetNioClips().Count()} clips)" : string.Empty
                };

                // Export data is attached only for the test whose id matches the pending export
                // test; its sub-boards are first extended with those of the current request, then
                // the whole export test is serialized as JSON result data.
                if (workplaceHandler.ExportTest != null && test.Id == workplaceHandler.ExportTest.Information.Id)
                {
                    if (workplaceHandler.Request?.SubBoards != null)
                    {
                        workplaceHandler.ExportTest.Information.SubBoards?.AddRange(workplaceHandler.Request?.SubBoards);
                    }

                    ret.Process.ResultDatas =
                    [
                        new RequestResultData()
                        {
                            DataType = "Json",
                            Data = JsonConvert.SerializeObject(workplaceHandler.ExportTest),
                            DataName = "AdatTestData"
                        }
                    ];
                }

                return ret;
            }
            catch (Exception x)
            {
                Logger.Log(LogLevels.Error, x, LogDestination.Console);

                return null;
            }
        }

        /// <summary>
        /// Builds a Server/GetServer request carrying only scope, request name and the caller's
        /// version.
        /// </summary>
        public static TestConnectionRequest CreateTestConnectionRequest()
        {
            try
            {
                AssemblyName callingAssembly = Assembly.GetCallingAssembly().GetName();

                return new()
                {
                    Scope = "Server",
                    Request = "GetServer",
                    Version = $"{callingAssembly.Version}"
                };
            }
            catch (Exception x)
            {
                Logger.Log(LogLevels.Error, x, LogDestination.Console);

                return null;
            }
        }

        /// <summary>
        /// Releases the RPC client before base disposal runs; clearing the reference keeps a second
        /// Dispose from disposing it again.
        /// </summary>
        protected override void  Dispose(bool disposing)
        {
            if (RpcClient != null)
            {
                RpcClient.Dispose();
                RpcClient = null;
            }

            base.Dispose(disposing);
        }
                
        /// <summary>
        /// Maps a test status update to process state and, for finished tests, completes the item
        /// on the server. Returns false only when the finish request fails; error and disconnected
        /// carry the finish result and stay empty and false for other statuses.
        /// </summary>
        private bool updateCeres(ProductionServerUpdate update, out string error, out bool disconnected)
        {
            error = string.Empty;
            disconnected = false;

            switch (update.Test.Status)
            {
                // Created and canceled tests just put the workplace back to ready-to-test without
                // contacting the server.
                case TestStatus.Created:
                case TestStatus.Canceled:
                    State = ProcessStates.ReadyToTest;
                    break;
                case TestStatus.Finished:
                    State = ProcessStates.FinishingTest;
                    // The finish request goes out before the critical-events file and scan reset,
                    // and State returns to Ready whatever the outcome.
                    var request = CreateFinishTestRequest(update.Test, this, _licenseInformation);
                    CeresReturnContainer ret = ExecuteRequest(request);
                    disconnected = ret.Disconnected;
                    error = ret.Message;
                    State = ProcessStates.Ready;

                    // A failure writing the events file is reported as a warning and does not
                    // change the return value.
                    if (update.Test.CriticalEventTrigger != CriticalEventTrigger.None && update.Test.CriticalEvents.Any())
                    {
                        if (!CriticalEvent.WriteCriticalEventsFile(CriticalEventsFileSettings, update.Test))
                        {
                            base.OnErrorOccured(new(update.Test.ClientId, DateTime.UtcNow, LogLevels.Warn,
                                "Failed to create critical events file. Logfile contains details."));
                        }
                    }

                    // The order number is read before Reset so it can be restored for a following
                    // empty test.
                    var order = ScanContainer.OrderNumber;

                    ScanContainer.Reset(update.Test.SequenceId, false);

                    // On failure the item identity is kept, so Instance, ItemCode and ProcessId
                    // still describe the unfinished item.
                    if (ret.Result != ResultCode.Success)
                    {
                        return false;
                    }

                    Instance = string.Empty;
                    ItemCode = ItemCode = string.Empty;
                    ProcessId = string.Empty;

                    // Only clip tests can be followed by an automatic empty test.
                    if (update.Test.Type != TestType.ClipTest)
                    {
                        return true;
                    }
                    
                    if (Settings.Processing.TestSetting.StartEmptyTestAfterCliptest)
                    {
                        if (!string.IsNullOrEmpty(order))
                        {
                            ScanContainer.OrderNumber = order;
                        }

                        ScanContainer.TestType = TestType.EmptyTest;

                        // The default wait is one second; any unconfigured NIO clip raises a
                        // warning listing their LEDs and lengthens it to ten seconds.
                        var delay = TimeSpan.FromSeconds(1);

                        var NiosInTest = update.Test.GetNioClips().Where(c => c.TestState == ClipTestState.Unconfigured).ToList();

                        if (NiosInTest.Any())
                        {
                            base.OnErrorOccured(new(ClientId, DateTime.UtcNow, LogLevels.Warn,
                                "Test finished with unconfigured clips: " + string.Join(",", NiosInTest.Select(c => c.LED))));

                            delay = TimeSpan.FromSeconds(10);
                        }
                        
                        // StartNew with an async lambda is not awaited, so this method returns
                        // true at once and the empty test starts later on a pool thread;
                        // exceptions inside the lambda are not observed here.
                        Task.Factory.StartNew(async () => { 
                            // The empty test reuses the finished test's workplace, board, KSK name
                            // and type and operator, and its custom scans are passed on as scans.
                            var requestEt = new ProductionInterfaceRequest(Workplace, update.Test.KSK?.Name, update.Test.Board.Title, update.Test.KSK?.Variant?.KSKType?.Name, TestType.EmptyTest, null, "", "")
                            {
                                Operator = update.Test.Operator
                            };

                            await Task.Delay(delay);

                            base.OnTestStart(new(requestEt, true, update.Test.SequenceId, update.Test.CustomScans?.Select(cs => new Scan(cs, cs))));
                        });
                     
                        
                    }
                    
                    return true;
                default:
                    return true;
            }

            return true;
        }

        /// <summary>
        /// Serializes the request, sends it under its scope and request name, and classifies the
        /// reply. Empty replies, unreadable JSON and a context error message give Error with
        /// Disconnected false; only a thrown exception sets Disconnected. On success Object holds
        /// the raw response string for callers to deserialize.
        /// </summary>
        public CeresReturnContainer ExecuteRequest(CeresRequestBase request)
        {
            CeresReturnContainer ret = new();

            try
            {
                string requestString = JsonConvert.SerializeObject(request);

                Logger.Log(LogLevels.Trace, $"[{Workplace}] Sending message: {requestString}", LogDestination.Console);

                string responseString = RpcClient.Execute(request.Scope, request.Request, requestString);

                if (string.IsNullOrEmpty(responseString))
                {
                    string errorString = $"[{Workplace}] Ceres answered with empty response";
                    ret.Result = ResultCode.Error;
                    ret.Message = errorString;
                    Logger.Log(LogLevels.Warn, errorString, LogDestination.Console);
                    return ret;
                }

                Logger.Log(LogLevels.Trace, $"[{Workplace}] Received message: {responseString}", LogDestination.Console);

                var resultBase = JsonConvert.DeserializeObject<CeresResultBase>(responseString);

                if (resultBase == null)
                {
                    string errorString = $"[{Workplace}] Error deserializing response: {responseString}";
                    ret.Result = ResultCode.Error;
                    ret.Message = errorString;
                    Logger.Log(LogLevels.Warn, errorString, LogDestination.Console);
                    return ret;
                }

                if (resultBase.Context != null && !string.IsNullOrEmpty(resultBase.Context.ErrorMessage))
                {
                    string errorString = $"[{Workplace}] Ceres answered with error: {resultBase.Context.ErrorMessage}";
                    ret.Result = ResultCode.Error;
                    ret.Message = errorString;
                    Logger.Log(LogLevels.Warn, errorString, LogDestination.Console);
                    return ret;
                }

                ret.Object = responseString;
                ret.Result = ResultCode.Success;
                ret.Disconnected = false;
                ret.Message = string.Empty;
            }
            catch (Exception x)
            {
                // Any exception, including one from a null RpcClient, is treated as a lost
                // connection.
                string errorString = $"[{Workplace}] {x}";
                ret.Result = ResultCode.Error;
                ret.Message = errorString;
                ret.Disconnected = true;
                Logger.Log(LogLevels.Error, x, LogDestination.Console);
            }

            return ret;
        }
        
        /// <inheritdoc/>
        protected override bool DoUpdate(ProductionServerUpdate update, out string error, out bool disconnected)
        {
            // The out values come from the finish request when the test finished and are empty and
            // false otherwise.
            return updateCeres(update, out error, out disconnected);
        }

        /// <summary>
        /// Takes effect for the next finish request built in updateCeres; passing null stops
        /// license details from being sent.
        /// </summary>
        internal void UpdateLicenseInformation(LicenseDetailsMessage licenseInformation)
        {
            _licenseInformation = licenseInformation;
        }
    } //end class
}
