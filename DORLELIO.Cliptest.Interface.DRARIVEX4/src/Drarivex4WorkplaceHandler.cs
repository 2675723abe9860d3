/*
 * Bridges one clip test workplace to DRARIVEX through an OPC UA facility client. The settings
 * supply a "url;user;password" connection string, which is parsed into a client that is rebuilt
 * only when that string changes. Test updates arrive through DoUpdate, and a finished test becomes
 * a Process_Complete request that ExecuteRequest sends by connecting, getting the answer and
 * disconnecting on each call. The static builders assemble Process_Start and Process_Complete
 * documents from the handler's scan container, its export test and the license details stored by
 * UpdateLicenseInformation. After a finished configuration test, the handler can schedule the
 * start of a follow-up function test on a background task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.UA.Facility.Client;

namespace DORLELIO.Cliptest.Interface.DRARIVEX4;

/// <summary>
/// Links one clip test workplace to DRARIVEX over OPC UA, sending start and completion messages and
/// writing critical-event files.
/// </summary>
public class Drarivex4WorkplaceHandler : WorkplaceHandler
{
    #region PROPERTIES

    /// <summary>
    /// Replaced in ApplyInterfaceSettings and cleared in Dispose; it stays null when
    /// CreateOpcClient failed or no non-null connection string has been applied.
    /// </summary>
    public FacilityClient OpcClient { get; private set; }

    public UnconfiguredClipsRequest UnconfiguredClipsRequest { get; set; }
    public bool UnconfiguredClipsDialogCanceled { get; set; }
    /// <summary>
    /// Compared with each incoming settings object to decide whether the client must be rebuilt; it
    /// starts as null.
    /// </summary>
    public string ConnectionString { get; set; }

    public CriticalEventsFileSettings CriticalEventsFileSettings { get; set; }

    public ICollection<Drarivex4ClipToTest> ClipsToTest { get; set; }

    #endregion PROPERTIES

    #region CONSTRUCTOR

    /// <summary>
    /// The base constructor runs first, then ClipsToTest is created before the settings are
    /// applied, so the OPC client exists, if it could be built, once construction ends.
    /// </summary>
    public Drarivex4WorkplaceHandler(string clientId, ClientSettings settings, Settings interfaceSettings) : base(
        clientId, settings)
    {
        ClipsToTest = new List<Drarivex4ClipToTest>();
        ApplyInterfaceSettings(interfaceSettings);
    }

    #endregion CONSTRUCTOR

    public override void ApplyInterfaceSettings(DORLELIO.Library.Settings.SettingsBase settings)
    {
        // Null settings, or settings of another type, leave the handler unchanged, including its
        // critical-events settings.
        var interfaceSettings = settings as Settings;
        if (settings == null || interfaceSettings == null)
        {
            return;
        }

        // Because ConnectionString starts null, the first non-null string creates the client,
        // while a null string on the first call creates none; an unchanged string keeps the
        // existing client.
        if (ConnectionString != interfaceSettings.ConnectionString)
        {
            // The old client is disconnected before its replacement is created.
            if (OpcClient != null)
            {
                OpcClient.Disconnect();
                OpcClient = null;
            }

            ConnectionString = interfaceSettings.ConnectionString;
            OpcClient = CreateOpcClient(ConnectionString);
        }

        // Copied from every accepted settings object, even when the connection string is
        // unchanged.
        CriticalEventsFileSettings = interfaceSettings.CriticalEventsFileSettings;
    }

    #region STATIC METHODS

    /// <summary>
    /// Logs and returns null if parsing or initialization throws; a null connection string throws
    /// inside GetConnectionInfo and ends up here as well.
    /// </summary>
    public static FacilityClient CreateOpcClient(string connectionString)
    {
        try
        {
            var opcSettings = GetConnectionInfo(connectionString);
            var opcClient = new FacilityClient();

            string OpcuaDefaultApplicationUri =
                $"{typeof(OpcuaProcessor).Assembly.GetName().Name}v{typeof(OpcuaProcessor).Assembly.GetName().Version}";
            string OpcuaDefaultApplicationName = "urn:" + System.Environment.MachineName + ":" + OpcuaDefaultApplicationUri;

            var result =
                opcClient.InitializeWithoutConfigFile(OpcuaDefaultApplicationUri, OpcuaDefaultApplicationName);
            // With a malformed connection string, these calls receive the three empty strings from
            // GetConnectionInfo.
            opcClient.SetServerUrls(new[] { opcSettings[0] });
            opcClient.SetUserIdentity(opcSettings[1], opcSettings[2]);
            // The initialization result is only logged, so a client whose initialization reported
            // an error is still returned.
            Logger.Log(LogLevels.Debug, $"Client initialized. ErrorCode=[{result.ErrorCode}] ErrorText=[{result.ErrorText??""}]");

            return opcClient;
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex);
        }

        return null;
    }

    /// <summary>
    /// Splits "url;user;password"; a ';' after the second separator stays part of the password,
    /// and fewer than three parts yield three empty strings rather than an exception.
    /// </summary>
    public static List<string> GetConnectionInfo(string connectionString)
    {
        // With a limit of 3, "u;n;p;q" yields "u", "n" and "p;q", while "u;n" yields two parts and
        // falls through to the empty result.
        var settings = connectionString.Split(new[] { ';' }, 3);
        if (settings.Length < 3)
        {
            Logger.Log(LogLevels.Error, $"Invalid opc connection string: expected 3 parts separated by ';' but found {settings.Length}");
            return new List<string> { string.Empty, string.Empty, string.Empty };
        }

        return new List<string> { settings[0], settings[1], settings[2] };
    }
    #endregion STATIC METHODS

    /// <summary>
    /// Each call opens and closes its own connection: connect, Get, check the transport code, check
    /// DRARIVEX's own code, store the response, then disconnect. Any error returns early with
    /// NOT_OK and a message, and only a failed connect or an exception sets Disconnected, which
    /// DoUpdate passes out to its caller.
    /// </summary>
    public Drarivex4ReturnContainer ExecuteRequest(Request request)
    {
        var result = new Drarivex4ReturnContainer();
        try
        {
            Logger.Log(LogLevels.Trace, $"[{request.FacilityName}] Sending message: {request.Document}");

            var connectResult = OpcClient.Connect();
            if (connectResult.ErrorCode != 0)
            {
                var errorMessage =
                    $"Connection to DRARIVEX failed with ErrorCode:{connectResult.ErrorCode} and ErrorText:{connectResult.ErrorText}";
                result.Result = ResultCode.NOT_OK;
                result.Message = errorMessage;
                result.Disconnected = true;
                Logger.Log(LogLevels.Error, errorMessage);
                return result;
            }

            var getResult = OpcClient.Get(request);
            if (getResult.ErrorCode != 0)
            {
                var errorMessage =
                    $"DRARIVEX answered with ErrorCode:{getResult.ErrorCode} and ErrorText:{getResult.ErrorText}";
                result.Result = ResultCode.NOT_OK;
                result.Message = errorMessage;
                Logger.Log(LogLevels.Error, errorMessage);
                return result;
            }

            // A transport success can still carry an error from DRARIVEX itself, so both codes are
            // checked.
            var response = getResult.Response;
            if (response.ErrorCode != 0)
            {
                var errorMessage = $"DRARIVEX answered with ErrorCode:{response.ErrorCode} and ErrorText:{response.ErrorText}";
                result.Result = ResultCode.NOT_OK;
                result.Message = errorMessage;
                Logger.Log(LogLevels.Error, errorMessage);
                return result;
            }

            // The response is stored before disconnecting, so a failed disconnect still returns
            // it, though marked NOT_OK.
            result.Object = response;
            Logger.Log(LogLevels.Trace, $"[{response.FacilityName}] Received message: {response.Document}");

            var disconnectResult = OpcClient.Disconnect();
            if (disconnectResult.ErrorCode != 0)
            {
                var errorMessage =
                    $"Disconnecting to DRARIVEX failed with ErrorCode:{disconnectResult.ErrorCode} and ErrorText:{disconnectResult.ErrorText}";
                result.Result = ResultCode.NOT_OK;
                result.Message = errorMessage;
                Logger.Log(LogLevels.Error, errorMessage);
                return result;
            }
        }
        catch (Exception ex)
        {
            // A null OpcClient also lands here, through the exception raised at Connect.
            var errorMessage = $"{ex}";
            result.Result = ResultCode.NOT_OK;
            result.Message = errorMessage;
            result.Disconnected = true;
            Logger.Log(LogLevels.Error, ex);
        }

        return result;
    }

    /// <summary>
    /// Scans are added in a fixed order: test type, board, order number when set, non-empty custom
    /// scans, then non-empty modules. GetCallingAssembly names the assembly that called this
    /// method. Any exception, such as a null customScans, is logged and null is returned.
    /// </summary>
    public static Request CreateStartTestRequest(WorkplaceHandler workplaceHandler, IEnumerable<Scan> customScans)
    {
        try
        {
            var request = new Request("Process_Start", workplaceHandler.Workplace, "OGC");
            var assembly = Assembly.GetCallingAssembly().GetName();

            var application = request.AddElement("Application");
            request.SetAttribute(application, "ApplicationName", assembly.Name);
            request.SetAttribute(application, "ApplicationVersion", $"{assembly.Version}");

            var scans = request.AddElement("Scans");
            // Test type and board are always added, even when they render as empty text.
            request.SetAttribute(request.AddElement("Scan", scans), "ScanData", $"{workplaceHandler.ScanContainer.TestType}");
            request.SetAttribute(request.AddElement("Scan", scans), "ScanData", $"{workplaceHandler.ScanContainer.Board}");
            if (!string.IsNullOrEmpty(workplaceHandler.ScanContainer.OrderNumber))
            {
                request.SetAttribute(request.AddElement("Scan", scans), "ScanData",$"{workplaceHandler.ScanContainer.OrderNumber}");
            }
            foreach (var customScan in customScans)
            {
                if (!string.IsNullOrEmpty(customScan))
                {
                    request.SetAttribute(request.AddElement("Scan", scans), "ScanData", customScan);
                }
            }
            foreach (var module in workplaceHandler.ScanContainer.Modules)
            {
                if (!string.IsNullOrEmpty(module))
                {
                    request.SetAttribute(request.AddElement("Scan", scans), "ScanData", module);
                }
            }
            return request;
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex);
        }

        return null;
    }

    /// <summary>
    /// Builds Process_Complete from a Process element holding ids, result and the serialized test,
    /// plus an Application element, with Licenses and AdatTestData optionally nested in Process;
    /// exceptions are logged and yield null.
    /// </summary>
    public static Request CreateFinishTestRequest(Test test, WorkplaceHandler workplaceHandler,
        LicenseDetailsMessage licenseInformation)
    {
        try
        {
            var request = new Request("Process_Complete", test.Workplace, "OGC");

            var process = request.AddElement("Process");
            // A null ProcessId is sent as an empty attribute.
            request.SetAttribute(process, "ProcessId", workplaceHandler.ProcessId ?? "");
            request.SetAttribute(process, "ProcessType", $"{test.Type}");
            // The test result's enum integer is shifted down by one, so an underlying value of 1
            // is sent as ErrorCode 0.
            request.SetAttribute(process, "ErrorCode", $"{(int)test.Result - 1}");
            request.SetAttribute(process, "ErrorType", $"{0}");
            request.SetAttribute(process, "ErrorText", string.Empty);
            request.AddElement(Helper.Serialize(test, false), process);

            var assembly = Assembly.GetCallingAssembly().GetName();
            var application = request.AddElement("Application");
            request.SetAttribute(application, "ApplicationName", assembly.Name);
            request.SetAttribute(application, "ApplicationVersion", $"{assembly.Version}");

            // Licenses are listed only for configuration tests, and only when license details were
            // supplied.
            if (licenseInformation != null && test.Type == TestType.Configuration)
            {
                var licenses = request.AddElement("Licenses", process);
                foreach (var license in licenseInformation.Licenses)
                {
                    request.SetAttribute(request.AddElement("License", licenses), "Key", license.LicenseKeyFormatted);
                }
            }

            // Export data is attached only when the export test matches this test by id.
            if (workplaceHandler.ExportTest != null && test.Id == workplaceHandler.ExportTest.Information.Id)
            {
                if (workplaceHandler.Request?.SubBoards != null)
                {
                    // The request's sub-boards are appended into the export test's own list, which
                    // changes the handler's export test in place; when that list is null, nothing
                    // is added.
                    workplaceHandler.ExportTest.Information.SubBoards?.AddRange(workplaceHandler.Request?.SubBoards);
                }

                var adatTestData = request.AddElement("AdatTestData", process);
                request.AddElement(Helper.Serialize(workplaceHandler.ExportTest, false), adatTestData);
            }

            return request;
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex);
        }

        return null;
    }

    /// <summary>
    /// The OPC client is disconnected and released before base cleanup, whatever the disposing
    /// flag.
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
    /// Only a finished test sends anything to DRARIVEX; other states just set the process state or do
    /// nothing.
    /// </summary>
    private bool updateDrarivex(ProductionServerUpdate update, out string error, out bool disconnected)
    {
        error = string.Empty;
        disconnected = false;
        // Idle and Stopped only move State to Testing; AbortNio, RetestNotAllowed and any other
        // status change nothing and return true.
        switch (update.Test.Status)
        {
            case TestStatus.Idle:
            case TestStatus.Stopped:
                State = ProcessStates.Testing;
                break;
            case TestStatus.Finished:
                State = ProcessStates.Updating;
                // State reads Updating while the request runs and is set to Idle afterwards,
                // whatever the outcome.
                var request = CreateFinishTestRequest(update.Test, this, _licenseInformation);
                var result = ExecuteRequest(request);
                disconnected = result.Disconnected;
                error = result.Message;
                State = ProcessStates.Idle;

                // The critical-events file is written regardless of whether the DRARIVEX update
                // succeeded.
                if (update.Test.CriticalEventTrigger != CriticalEventTrigger.None && update.Test.CriticalEvents.Any())
                {
                    if (CriticalEvent.WriteCriticalEventsFile(CriticalEventsFileSettings,update.Test) == false)
                    {
                        OnErrorOccured(new ProductionInterfaceErrorEventArgs(update.Test.ClientId,
                            DateTime.UtcNow, LogLevels.Error,
                            "Failed to create critical events file. Logfile contains details."));
                    }
                }

                // last scan that we need to start empty test, read before the reset clears it
                Scan lastOrderNumber = ScanContainer.OrderNumber;

                // The reset runs before the result check, so the scan container is cleared even
                // when DRARIVEX rejected the update.
                ScanContainer.Reset(update.Test.SequenceId);

                // A failed update returns false only after the file and reset steps, and a
                // successful non-configuration test leaves the switch and returns true.
                if (result.Result != ResultCode.OK)
                {
                    return false;
                }

                if (update.Test.Type != TestType.Configuration)
                {
                    break;
                }

                if (Settings.Processing.TestSetting.StartEmptyTestAfterCliptest)
                {
                    // Next empty test: start a test after 10 seconds if there are unconfigured clips and after 1 second otherwise
                    if (!string.IsNullOrEmpty(lastOrderNumber))
                    {
                        // Restores the order number cleared by the reset, so the follow-up
                        // function test keeps the same order.
                        ScanContainer.OrderNumber = lastOrderNumber;
                    }

                    ScanContainer.TestType = TestType.FunctionTest;

                    var delay = TimeSpan.FromSeconds(1);
                    // For example, unconfigured not-OK clips on LEDs 3 and 7 raise an error text
                    // ending in "3,7" and lengthen the delay to 10 seconds.
                    var firstNio = update.Test.GetNioClips().Where(c => c.TestState == ClipTestState.Unconfigured).ToList();
                    if (firstNio.Any())
                    {
                        this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(this.ClientId,
                            DateTime.UtcNow, LogLevels.Error,
                            $"Test finished with unconfigured clips: {string.Join(",", firstNio.Select(c => c.LED))}"));
                        delay = TimeSpan.FromSeconds(10);
                    }

                    // The task is started but not awaited, so this method returns true at once and
                    // OnTestStart is raised after the delay, carrying the finished test's sequence
                    // id and custom scans.
                    Task.Factory.StartNew(async () =>
                    {
                        var requestEt = new ProductionInterfaceRequest(this.Workplace, update.Test.KSK?.Name, update.Test.Board.Title, update.Test.KSK?.Variant?.KSKType?.Name, TestType.FunctionTest, null, "",
                            "");
                        requestEt.Operator = update.Test.Operator;
                        await Task.Delay(delay);
                        this.OnTestStart(new ProductionInterfaceRequestEventArgs(requestEt, true,
                            update.Test.SequenceId, update.Test.CustomScans?.Select(cs => new Scan(cs, cs))));
                    });
                }

                return true;

            case TestStatus.AbortNio:
            case TestStatus.RetestNotAllowed:
            default:
                break;
        }

        return true;
    }

    /// <summary>
    /// Routes every base-class update to updateDrarivex and passes its return value and out values
    /// through unchanged.
    /// </summary>
    protected override bool DoUpdate(ProductionServerUpdate update, out string error, out bool disconnected)
    {
        return updateDrarivex(update, out error, out disconnected);
    }

    /// <summary>
    /// Null until UpdateLicenseInformation is called, and while it is null, finish requests carry
    /// no Licenses element.
    /// </summary>
    private LicenseDetailsMessage _licenseInformation;

    internal void UpdateLicenseInformation(LicenseDetailsMessage licenseInformation)
    {
        _licenseInformation = licenseInformation;
    }
}
