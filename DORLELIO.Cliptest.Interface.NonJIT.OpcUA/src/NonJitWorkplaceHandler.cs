/*
 * Connects a workplace to a remote server over OPC UA. It turns started and finished tests into
 * XML requests, sends them through a FacilityClient, and decides what the workplace does next.
 * Settings come in through ApplyInterfaceSettings, which builds the client with CreateOpcClient
 * and GetConnectionInfo. ExecuteRequest then connects, sends one request, checks both error levels
 * and disconnects, or returns a canned XML answer when communication is simulated. Status updates
 * arrive through DoUpdate, which routes finished tests to finishTest; that method resets scan
 * memory, optionally reports the result via CreateFinishTestRequest, and may queue an empty test
 * or the next series test in the background.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Library.Settings;
using DORLELIO.UA.Facility.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using DataTypes = DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.Interface.NonJIT.OpcUA
{
    /// <summary>
    /// Workplace handler whose requests travel over an OPC UA FacilityClient; ScanContainer, State,
    /// Request, Workplace and the event raisers used below come from the base class.
    /// </summary>
    public class NonJitWorkplaceHandler : WorkplaceHandler
    {
        #region private members

        /// <summary>
        /// License data attached to finish requests of clip tests; while it is null no Licenses
        /// element is written.
        /// </summary>
        private LicenseDetailsMessage _licenseInformation = null;

        #endregion

        #region public members

        /// <summary>
        /// Rebuilt by ApplyInterfaceSettings and released in Dispose. It stays null if
        /// CreateOpcClient failed or no client was built; a non-simulated ExecuteRequest then fails
        /// inside its try block and reports Disconnected.
        /// </summary>
        public FacilityClient OpcClient { get; private set; } = null;

        public UnconfiguredClipsRequest UnconfiguredClipsRequest { get; set; } = null;

        public bool UnconfiguredClipsDialogCanceled { get; set; } = false;

        /// <summary>
        /// When true, ExecuteRequest answers from GetSimulatedResponse and never touches OpcClient.
        /// </summary>
        public bool SimulateCommunication { get; set; } = false;

        /// <summary>
        /// Expected as url;user;password, the form GetConnectionInfo splits.
        /// </summary>
        public string ConnectionString { get; set; } = null;

        /// <summary>
        /// Passed to CriticalEvent.WriteCriticalEventsFile when a finished test has critical
        /// events.
        /// </summary>
        public CriticalEventsFileSettings CriticalEventsFileSettings { get; set; } = null;

        #endregion

        #region public methods

        /// <summary>
        /// ConnectionString starts null and SimulateCommunication false, so this first
        /// ApplyInterfaceSettings builds a client unless the settings carry a null connection
        /// string with simulation off.
        /// </summary>
        public NonJitWorkplaceHandler(string clientId, DORLELIO.Cliptest.Base.ClientSettings.ClientSettings settings, Settings interfaceSettings)
            : base(clientId, settings)

        {
            ApplyInterfaceSettings(interfaceSettings);
        }

        public override void ApplyInterfaceSettings(SettingsBase settings)
        {
            // Settings of any other type are ignored and leave the current client and all fields
            // untouched.
            if (settings is not Settings opcSettings)
            {
                return;
            }

            // The client is rebuilt when the connection string or SimulateCommunication changes.
            if (ConnectionString != opcSettings.ConnectionString || SimulateCommunication != opcSettings.SimulateCommunication)
            {
                // The old client is disconnected before its reference is dropped and replaced.
                if (OpcClient != null)
                {
                    OpcClient.Disconnect();
                    OpcClient = null;
                }

                ConnectionString = opcSettings.ConnectionString;
                OpcClient = CreateOpcClient(ConnectionString, opcSettings.SimulateCommunication);
            }

            // Critical-event settings are refreshed on every call, even when the client is kept.
            CriticalEventsFileSettings = opcSettings.CriticalEventsFileSettings;
            // SimulateCommunication is compared with its old value above, so it must be assigned
            // only after that check; CreateOpcClient already received the new flag directly.
            SimulateCommunication = opcSettings.SimulateCommunication;
        }

        /// <summary>
        /// Returns null when anything in setup throws, after logging it as fatal. The
        /// initialization result is only logged, so a non-zero ErrorCode still returns the client.
        /// </summary>
        public static FacilityClient CreateOpcClient(string connectionString, bool simulateCommunication)
        {
            try
            {
                var connectionInfo = GetConnectionInfo(connectionString, simulateCommunication);
                var newOpcClient = new FacilityClient();

                var applicationName = $"{typeof(NonJITOpcUAProcessor).Assembly.GetName().Name}v{typeof(NonJITOpcUAProcessor).Assembly.GetName().Version}";
                var applicationUri = "urn:" + System.Environment.MachineName + ":" + applicationName;
                var clientInitialized = newOpcClient.InitializeWithoutConfigFile(applicationName, applicationUri);

                // connectionInfo always holds url, user and password in that order, so indexes 0
                // to 2 exist.
                newOpcClient.SetServerUrls(new string[] { connectionInfo[0] });
                newOpcClient.SetUserIdentity(connectionInfo[1], connectionInfo[2]);
                
                Logger.Log(LogLevels.Info, $"Client initialized. ErrorCode=[{clientInitialized.ErrorCode}] ErrorText=[{clientInitialized.ErrorText ?? ""}]");

                return newOpcClient;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);

                return null;
            }
        }

        /// <summary>
        /// Always returns exactly three entries: server url, user name and password.
        /// </summary>
        public static List<string> GetConnectionInfo(string connectionString, bool simulateCommunication)
        {
            // Simulation returns fixed localhost values and ignores connectionString entirely.
            if (simulateCommunication)
            {
                return new List<string> { @"opc.tcp://localhost:4840", @"simulation", @"simulation" };
            }

            // <ConnectionString>opc.tcp://127.0.0.1:48080;user;passwd</ConnectionString>
            var opcConnection = connectionString.Split(new[] { ';' }, 3);
            if (opcConnection.Length < 3)
            {
                Logger.Log(LogLevels.Error, "Invalid opc connection string: " + connectionString);

                return new List<string> { string.Empty, string.Empty, string.Empty };
            }

            return new List<string> { opcConnection[0], opcConnection[1], opcConnection[2] };
        }

        /// <summary>
        /// Sends one request and reports in a NonJitReturnContainer: Object holds the Response,
        /// Result and Message describe failures, and Disconnected is set only when connecting fails
        /// or an exception occurs. Exceptions never propagate; they are logged and turned into an
        /// error result.
        /// </summary>
        public NonJitReturnContainer ExecuteRequest(Request request)
        {
            var result = new NonJitReturnContainer();

            try
            {

                #region SimulateCommunication

                // In simulation nothing is sent; the canned response is returned without setting
                // Result or Message.
                if (SimulateCommunication)
                {
                    Logger.Log(LogLevels.Trace, $"[{request.FacilityName}] Simulating sending message: {request.Document}");

                    var simulatedResponse = GetSimulatedResponse(request);
                    result.Object = simulatedResponse;

                    Logger.Log(LogLevels.Trace, $"[{simulatedResponse.FacilityName}] Simulating received message: {simulatedResponse.Document}");

                    return result;
                }

                #endregion

                #region Communication with DRARIVEX server

                Logger.Log(LogLevels.Trace, $"[{request.FacilityName}] Sending message: {request.Document}");

                // connect
                var connectResult = OpcClient.Connect();
                // A failed connect returns before any request is sent and flags Disconnected,
                // which finishTest reports as a communication failure.
                if (connectResult.ErrorCode != 0)
                {
                    var errorMessage = $"Connection to DRARIVEX failed with ErrorCode:{connectResult.ErrorCode} and ErrorText:{connectResult.ErrorText}";
                    result.Result = ResultCode.Error;
                    result.Message = errorMessage;
                    result.Disconnected = true;
                    Logger.Log(LogLevels.Error, errorMessage);

                    return result;
                }

                var getResult = OpcClient.Get(request);
                // Two error levels are checked: the ErrorCode of the Get call itself, then the
                // ErrorCode inside the returned Response.
                if (getResult.ErrorCode != 0)
                {
                    var errorMessage = $"DRARIVEX answered with ErrorCode:{getResult.ErrorCode} and ErrorText:{getResult.ErrorText}";
                    result.Result = ResultCode.Error;
                    result.Message = errorMessage;
                    Logger.Log(LogLevels.Error, errorMessage);

                    return result;
                }

                var response = getResult.Response;
                if (response.ErrorCode != 0)
                {
                    var errorMessage = $"DRARIVEX answered with ErrorCode:{response.ErrorCode} and ErrorText:{response.ErrorText}";
                    result.Result = ResultCode.Error;
                    result.Message = errorMessage;
                    Logger.Log(LogLevels.Error, errorMessage);

                    return result;
                }

                // The response is stored before disconnecting, so a failed disconnect still
                // returns it alongside an error result.
                result.Object = response;
                Logger.Log(LogLevels.Trace, $"[{response.FacilityName}] Received message: {response.Document}");

                // disconnect
                var disconnectResult = OpcClient.Disconnect();
                if (disconnectResult.ErrorCode != 0)
                {
                    var errorMessage = $"Disconnecting to DRARIVEX failed with ErrorCode:{disconnectResult.ErrorCode} and ErrorText:{disconnectResult.ErrorText}";
                    result.Result = ResultCode.Error;
                    result.Message = errorMessage;
                    Logger.Log(LogLevels.Error, errorMessage);

                    return result;
                }
                #endregion

            }
            catch (Exception ex)
            {
                // The exception's full text, including the stack trace, becomes the message.
                var errorMessage = $"{ex}";
                result.Result = ResultCode.Error;
                result.Message = errorMessage;
                result.Disconnected = true;
                Logger.Log(LogLevels.Fatal, ex);
            }

            return result;
        }

        /// <summary>
        /// Builds the XML the server would send for Process_Start, or a bare Process_Complete
        /// result for any other request name, then fills bracketed bookmarks from the request,
        /// Workplace and ScanContainer.
        /// </summary>
        private Response GetSimulatedResponse(Request request)
        {
            string responseString;
            if (request.RequestName == "Process_Start")
            {
                responseString =
@"<Transaction>
	<TransactionId>1084b470-9c12-49b2-bfbb-adfe4bda27fc</TransactionId>
	<RequestName>Process_Start</RequestName>
	<Facility>
		<FacilityName>[FacilityName]</FacilityName>
		<WorkplaceName>[Workplace]</WorkplaceName>
		<OperationName>OGC</OperationName>
	</Facility>
	<Result>
		<ErrorCode>0</ErrorCode>
		<ErrorType>0</ErrorType>
		<ErrorKey/>
		<ErrorText/>
	</Result>
	<Process>
		<ProcessId>[ProcessId]</ProcessId>
		<Order>
			<OrderId>20001466</OrderId>
			<OrderNumber>[OrderNumber]</OrderNumber>
			<ScanCode>400000301CAB0001</ScanCode>
			<OrderType/>
			<OrderVariant>[OrderVariant]</OrderVariant>
			<Steering/>
			<ErpId>301</ErpId>
			<VehicleId/>
			<AssemblyLocation/>
			<DeliveryDate>2026-02-25 00:00:00</DeliveryDate>
			<Programs>
				<Program>
					<ProgramIndex>1</ProgramIndex>
					<ProgramNumber>[TestType]</ProgramNumber>
				</Program>
				<Program>
					<ProgramIndex>2</ProgramIndex>
					<ProgramNumber>[Board]</ProgramNumber>
				</Program>
			</Programs>
		</Order>
	</Process>
</Transaction>";
            }
            else
            {
                responseString =
@"<Transaction>
	<TransactionId>1084b470-9c12-49b2-bfbb-adfe4bda27fc</TransactionId>
	<RequestName>Process_Complete</RequestName>
	<Facility>
		<FacilityName>[FacilityName]</FacilityName>
		<WorkplaceName>[Workplace]</WorkplaceName>
		<OperationName>OGC</OperationName>
	</Facility>
	<Result>
		<ErrorCode>0</ErrorCode>
		<ErrorType>0</ErrorType>
		<ErrorKey/>
		<ErrorText/>
	</Result>
</Transaction>";
            }

            // Matches bracketed text without nested brackets, such as [FacilityName]. Only texts
            // that parse as a SimulationBookmarks name are replaced; any other bracketed text
            // stays as it is.
            var bookmarks = Regex.Matches(responseString, @"\[([^\[\]]*)\]");
            foreach (var bookmark in bookmarks)
            {
                if (Enum.TryParse<SimulationBookmarks>(bookmark.ToString().Replace("[", "").Replace("]", "").ToString(), out SimulationBookmarks tag))
                {
                    var replacement = bookmark.ToString();
                    switch (tag)
                    {
                        case SimulationBookmarks.FacilityName:
                            replacement = request.FacilityName;
                            break;
                        case SimulationBookmarks.Workplace:
                            replacement = Workplace;
                            break;
                        case SimulationBookmarks.OrderVariant:
                            replacement = ScanContainer.OrderNumber;
                            break;
                        case SimulationBookmarks.OrderNumber:
                            replacement = ScanContainer.OrderNumber;
                            break;
                        case SimulationBookmarks.ProcessId:
                            // Example: order number 123 gives process id 123CAB0001.
                            replacement = $"{ScanContainer.OrderNumber}CAB0001";
                            break;
                        case SimulationBookmarks.TestType:
                            // A retest maps to program number 10, every other test type to 20.
                            replacement = ScanContainer.TestType == TestType.Retest ? "10" : "20";
                            break;
                        case SimulationBookmarks.Board:
                            replacement = ScanContainer.Board;
                            break;
                    }
                    // Replace swaps every occurrence, so a later match of the same bookmark finds
                    // nothing left to replace.
                    responseString = responseString.Replace(bookmark.ToString(), replacement);
                }
            }

            // XDocument.Parse throws if a replacement breaks the XML, for example a value
            // containing <; ExecuteRequest's catch turns that into an error result.
            return new Response(XDocument.Parse(responseString));
        }

        /// <summary>
        /// Builds a Process_Start request whose Scans element lists, in order: the order number
        /// when set, the test type, the board, the non-empty custom scans and the non-empty
        /// modules. Any exception, such as a null customScans, is logged and yields null.
        /// </summary>
        public static Request CreateStartTestRequest(WorkplaceHandler workplaceHandler, IEnumerable<Scan> customScans)
        {
            try
            {
                var startRequest = new Request("Process_Start", workplaceHandler.Workplace, "OGC");

                // add application
                var assemblyName = Assembly.GetCallingAssembly().GetName();
                // GetCallingAssembly names the assembly of the method that called this one, so the
                // reported application depends on the caller.
                var applicationElement = startRequest.AddElement("Application");
                startRequest.SetAttribute(applicationElement, "ApplicationName", assemblyName.Name);
                startRequest.SetAttribute(applicationElement, "ApplicationVersion", $"{assemblyName.Version}");

                // add list of scans
                var scansElement = startRequest.AddElement("Scans");

                // add order-number
                if (!string.IsNullOrEmpty(workplaceHandler.ScanContainer.OrderNumber))
                {
                    var scanElement = startRequest.AddElement("Scan", scansElement);
                    startRequest.SetAttribute(scanElement, "ScanData", $"{workplaceHandler.ScanContainer.OrderNumber}");
                }

                // add testType
                var scanElement2 = startRequest.AddElement("Scan", scansElement);
                // Test type and board are always added, even when empty, unlike the order number.
                startRequest.SetAttribute(scanElement2, "ScanData", $"{workplaceHandler.ScanContainer.TestType}");

                // add board
                var scanElement3 = startRequest.AddElement("Scan", scansElement);
                startRequest.SetAttribute(scanElement3, "ScanData", $"{workplaceHandler.ScanContainer.Board}");

                // add customscans
                foreach (var scan in customScans)
                {
                    if (!string.IsNullOrEmpty(scan))
                    {
                        var scanElement4 = startRequest.AddElement("Scan", scansElement);
                        startRequest.SetAttribute(scanElement4, "ScanData", scan);
                    }
                }

                // add modules
                foreach (var module in workplaceHandler.ScanContainer.Modules)
                {
                    if (!string.IsNullOrEmpty(module))
                    {
                        var scanElement = startRequest.AddElement("Scan", scansElement);
                        startRequest.SetAttribute(scanElement, "ScanData", module);
                    }
                }

                return startRequest;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);

                return null;
            }
        }

        /// <summary>
        /// Builds a Process_Complete request for one test, with its serialized result nested under
        /// Process; any exception is logged and yields null.
        /// </summary>
        public static Request CreateFinishTestRequest(Test test, WorkplaceHandler workplaceHandler, LicenseDetailsMessage licenseInformation)
        {
            try
            {
                // Values in the test's notes win over current state: a SerieStartWorkplace note,
                // then test.Workplace, then empty. The process id below follows the same pattern:
                // a ProcessId note, then the handler's ProcessId.
                var workplace = test.Notes.FirstOrDefault(n => n.Name == "SerieStartWorkplace")?.Content ?? test.Workplace ?? string.Empty;
                var finishRequest = new Request("Process_Complete", workplace, "OGC");

                //add process information
                var processElement = finishRequest.AddElement("Process");
                var processId = test.Notes.FirstOrDefault(n => n.Name == "ProcessId")?.Content ?? workplaceHandler.ProcessId ?? string.Empty;
                finishRequest.SetAttribute(processElement, "ProcessId", processId);
                finishRequest.SetAttribute(processElement, "ProcessType", $"{test.Type}");
                // ErrorCode is the numeric TestResult minus one; a result whose value is 1 is sent
                // as 0.
                finishRequest.SetAttribute(processElement, "ErrorCode", $"{(int)test.Result - 1}");
                finishRequest.SetAttribute(processElement, "ErrorType", $"{0}");
                finishRequest.SetAttribute(processElement, "ErrorText", string.Empty);
                finishRequest.AddElement(test.Serialize(false), processElement);

                // add application
                var assemblyName = Assembly.GetCallingAssembly().GetName();
                var applicationElement = finishRequest.AddElement("Application");
                finishRequest.SetAttribute(applicationElement, "ApplicationName", assemblyName.Name);
                finishRequest.SetAttribute(applicationElement, "ApplicationVersion", $"{assemblyName.Version}");

                // add license(s)
                if (licenseInformation != null && test.Type == TestType.ClipTest)
                {
                    var licensesElement = finishRequest.AddElement("Licenses", processElement);
                    foreach (var license in licenseInformation.Licenses)
                    {
                        var licenseElement = finishRequest.AddElement("License", licensesElement);
                        finishRequest.SetAttribute(licenseElement, "Key", license.LicenseKeyFormatted);
                    }
                }

                // add exporttest (if it is the last test)
                if (workplaceHandler.ExportTest != null && test.Id == workplaceHandler.ExportTest.Information.Id)
                {
                    if (workplaceHandler.Request?.SubBoards != null)
                    {
                        workplaceHandler.ExportTest.Information.SubBoards?.AddRange(workplaceHandler.Request?.SubBoards);
                    }
                    var exportTestElement = finishRequest.AddElement("AdatTestData", processElement);
                    finishRequest.AddElement(workplaceHandler.ExportTest.Serialize(false), exportTestElement);
                }
                if (test.IsSeriesTest)
                {
                    // The same rule as updateDrarivex applies here, so the statistics of all series
                    // entries go out exactly once, with the reporting request.
                    if (test.IsLastOfSeries || test.Result == TestResult.NIO)
                    {
                        var testSerieStatisticsElement = finishRequest.AddElement("TestSerieStatistics", processElement);
                        foreach (var testSerie in test.TestSerieInformations)
                        {
                            finishRequest.AddElement(testSerie.Statistic.Serialize(false), testSerieStatisticsElement);
                        }
                    }
                }

                return finishRequest;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);

                return null;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Disconnects and drops the client before the base class disposes, whatever the value of
        /// disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (OpcClient != null)
            {
                OpcClient.Disconnect();
                OpcClient = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Maps a status update to the next step: Canceled and Created only set State to Testing,
        /// and Finished goes to finishTest. Any other status returns true with nothing changed. The
        /// out values stay empty and false unless finishTest fills them.
        /// </summary>
        private bool updateDrarivex(ProductionServerUpdate update, out string error, out bool disconnected)
        {
            error = string.Empty;
            disconnected = false;

            switch (update.Test.Status)
            {
                case TestStatus.Canceled:
                case TestStatus.Created:
                    State = ProcessStates.Testing;
                    break;

                case TestStatus.Finished:
                    // if test is part of a series, determine if we should inform drarivex or not
                    if (update.Test.IsSeriesTest)
                    {
                        // The series entry matching this test's workplace and type receives an
                        // ExportTest of this result as its statistic, which
                        // CreateFinishTestRequest later serializes; if no entry matches, nothing
                        // is stored.
                        var ti = update.Test.TestSerieInformations.FirstOrDefault(t => t.Workplace == update.Test.Workplace && t.TestType == update.Test.Type);
                        if (ti != null)
                        {
                            var exportTest = new ExportTest(update.Test);
                            ti.Statistic = exportTest;
                        }
                        // Only the last test of a series or one with an NIO result is reported. An
                        // earlier IO test still runs finishTest, but without a request.
                        if (update.Test.IsLastOfSeries || update.Test.Result == TestResult.NIO)
                        {
                            return finishTest(update.Test, true, out disconnected, out error);
                        }

                        return finishTest(update.Test, false, out disconnected, out error);
                    }

                    return finishTest(update.Test, true, out disconnected, out error);
            }

            return true;
        }

        /// <summary>
        /// Closes a finished test. It resets scan memory, writes the critical events file when
        /// needed and optionally reports to the server. It then queues an empty test, queues the
        /// next series test, or returns to Idle. Returns false only when reporting fails, leaving
        /// State at Finished and starting no follow-up test.
        /// </summary>
        private bool finishTest(Test test, bool informDrarivex, out bool disconnected, out string error)
        {
            error = string.Empty;
            disconnected = false;
            State = ProcessStates.Finished;
            // The order number is read before Reset so the empty test below can reuse it.
            var scannedOrderNumber = ScanContainer.OrderNumber;
            ScanContainer.Reset(test.SequenceId); // CON-1366: remove scans from memory so the pattern of _ >(all scans)> _ ... is kept for all clients

            // The file is attempted only when a trigger is set and events exist. A write failure
            // is reported through OnErrorOccured but does not stop the rest of the method.
            if (test.CriticalEventTrigger != CriticalEventTrigger.None && test.CriticalEvents.Any() && !CriticalEvent.WriteCriticalEventsFile(CriticalEventsFileSettings, test))
            {
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(test.ClientId, DateTime.UtcNow, LogLevels.Error, "Failed to create critical events file. Logfile contains details."));
            }

            // When informDrarivex is false, no request is sent and disconnected and error stay at
            // their cleared values.
            if (informDrarivex)
            {
                var finishRequest = CreateFinishTestRequest(test, this, _licenseInformation);
                var result = ExecuteRequest(finishRequest);
                disconnected = result.Disconnected;
                error = result.Message;
                // A lost connection is checked before the result code, so it is reported as a
                // communication failure rather than a server error.
                if (result.Disconnected)
                {
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(test.ClientId, DateTime.UtcNow, LogLevels.Error, $"Failed to communicate with DRARIVEX. Error: {result.Message}"));

                    return false;
                }

                if (result.Result != ResultCode.Success)
                {
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(test.ClientId, DateTime.UtcNow, LogLevels.Error, $"DRARIVEX returned an error. Error: {result.Message}"));

                    return false;
                }
            }

            // start empty-test after successful cliptest
            if (test.Type == TestType.ClipTest && test.Result == TestResult.IO && Settings.Processing.TestSetting.StartEmptyTestAfterCliptest)
            {
                if (!string.IsNullOrEmpty(scannedOrderNumber))
                {
                    ScanContainer.OrderNumber = scannedOrderNumber; // restore scanned number for empty test
                }
                // ScanContainer is switched to Retest before the queued test starts.
                ScanContainer.TestType = TestType.Retest;

                // The follow-up waits one second, or ten seconds when the test left clips in the
                // Innumerable state; those clips are also reported as an error listing their LED
                // values.
                var delay = TimeSpan.FromSeconds(1);
                var innumerableClips = test.GetNioClips().Where(c => c.TestState == ClipTestState.Innumerable).ToList();
                if (innumerableClips.Any())
                {
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.UtcNow, LogLevels.Error, $"Test finished with unconfigured clips: {string.Join(",", innumerableClips.Select(c => c.LED))}"));
                    delay = TimeSpan.FromSeconds(10);
                }

                async Task newTest()
                {
                    // The retest request copies the workplace, KSK name and type, board, operator,
                    // series information and every note as a custom detail, so it carries the
                    // finished test's context.
                    var requestEt = new ProductionInterfaceRequest(Workplace, test.KSK?.Name, test.Board.Title, test.KSK?.Variant?.KSKType?.Name, TestType.Retest);
                    requestEt.Operator = test.Operator;
                    requestEt.TestSeriesInformation.AddRange(test.TestSerieInformations);
                    foreach (var td in test.Notes)
                    {
                        requestEt.CustomDetails.Add(new CustomDetail(td.Name, td.Content));
                    }
                    await Task.Delay(delay); // give CPS some time to receive first test result

                    OnTestStart(new ProductionInterfaceRequestEventArgs(requestEt, true, test.SequenceId, test.CustomScans?.Select(cs => new Scan(cs, cs))));
                }
                // StartNew with an async delegate yields an outer task that completes at the
                // delegate's first await. The result is discarded, so this method does not wait,
                // and State becomes Idle before the new test starts.
                _ = Task.Factory.StartNew(newTest);
                State = ProcessStates.Idle;

                return true;
            }

            // start the remaining tests of the series
            if (test.IsSeriesTest && !test.IsLastOfSeries && test.Result == TestResult.IO)
            {
                async Task newTest()
                {
                    var requestNextTest = new ProductionInterfaceRequest(test.NextSeriesWorkplace, test.KSK?.Name, test.Board.Title, test.KSK?.Variant?.KSKType?.Name, ProductionInterfaceProcessStatus.Retest);
                    requestNextTest.Operator = test.Operator;
                    requestNextTest.TestSeriesInformation.AddRange(test.TestSerieInformations);
                    foreach (var td in test.Notes)
                    {
                        requestNextTest.CustomDetails.Add(new CustomDetail(td.Name, td.Content));
                    }
                    await Task.Delay(TimeSpan.FromSeconds(1));

                        OnTestStart(new ProductionInterfaceRequestEventArgs(requestNextTest, true, test.SequenceId, test.CustomScans?.Select(cs => new Scan(cs, cs))));
                }
                _ = Task.Factory.StartNew(newTest);
                State = ProcessStates.Idle;

                return true;
            }

            // Request is cleared only on this path; the two follow-up branches above keep it.
            Request = null;
            State = ProcessStates.Idle;

            return true;
        }

        /// <summary>
        /// Base-class hook for status updates; its error and disconnected outputs come from
        /// updateDrarivex.
        /// </summary>
        protected override bool DoUpdate(ProductionServerUpdate update, out string error, out bool disconnected)
        {
            return updateDrarivex(update, out error, out disconnected);
        }

        #endregion


        #region internal methods

        /// <summary>
        /// Replaces the license data used by later finish requests; passing null stops licenses
        /// from being sent.
        /// </summary>
        internal void UpdateLicenseInformation(LicenseDetailsMessage licenseInformation)
        {
            _licenseInformation = licenseInformation;
        }

        #endregion
    }
}
