/*
 * Polls and updates a SQL Server database for a set of workplace handlers and turns the results
 * into ProductionInterfaceRequest objects. ReadHeadTable runs one polling cycle: a handler that
 * holds a scan code gets a status procedure call, and a handler without one gets a request
 * procedure call, followed by an ordered key/value list from GetParameters. CallProcedure builds a
 * stored-procedure call from an InterfaceParameterGroup and writes the output values back into
 * that same group, where callers then read them, so each group is shared state between a call and
 * the code that reads its results. UpdateProcessStatus and QuitHeadRequestNIO report test progress
 * back and advance the handler's Request status and ScanCode; clearing ScanCode sends a workplace
 * back to polling for new requests. Failures are logged and reported through return values and out
 * error/disconnected values, not thrown.
 */
using Microsoft.Data.SqlClient;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Sql;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System.Data;
using System.Reflection;

namespace DORLELIO.Cliptest.Interface.NonJIT;

/// <summary>
/// Every method is static and takes its connection string and settings as arguments.
/// </summary>
public class LEPSNJAccess(Settings settings)
{
    private TimeSpan _minDelayBetweenErrors = TimeSpan.FromSeconds(30);

    #region Public Methods

    /// <summary>
    /// Opens and closes one connection to check reachability; returns false with the exception text
    /// in error when the open fails.
    /// </summary>
    public static bool TestConnection(string connectionString, out string error)
    {
        error = string.Empty;
        try
        {
            // Works on a copy of the connection string with a 5-second connect timeout, so an
            // unreachable server fails fast; the caller's string is not modified.
            var clone = new SqlConnectionStringBuilder(connectionString) {ConnectTimeout = 5};
            using var connection = new SqlConnection(clone.ToString());
            connection.Open();
            var success = true;
            connection.Close();
            return success;
        }
        catch (Exception exception)
        {
            error = exception.ToString();
            Logger.Log(LogLevels.Fatal, exception);
            return false;
        }
    }

    /// <summary>
    /// Returns the requests found in this cycle, or null with disconnected set when an unexpected
    /// exception escapes. A handler that fails a check is skipped and leaves a message in error.
    /// Each CallProcedure call resets error to empty, so at most the messages raised after the last
    /// procedure call survive.
    /// </summary>
    public static IEnumerable<ProductionInterfaceRequest> ReadHeadTable(IEnumerable<DrarivexNjWorkplaceHandler> workplaceHandlers, Settings settings, out bool disconnected
        , out string error)
    {
        error = string.Empty;
        disconnected = false;
        try
        {
            var requests = new List<ProductionInterfaceRequest>();
            foreach (var workplaceHandler in workplaceHandlers)
            {
                //Two types of requests: With and without existing scan code
                if (!string.IsNullOrEmpty(workplaceHandler.ScanCode))
                {
                    //A scan code exists - read process status directly

                    //Call status procedure to get result
                    if (!CallProcedure(settings.ConnectionString, settings.GetStatusProcedureSettings, workplaceHandler.Workplace, out error, workplaceHandler.ScanCode))
                    {
                        // CallProcedure has already logged the reason, so the handler is only
                        // skipped.
                        continue;
                    }
                    const string paramName = nameof(InterfaceRequest.ProcessStatus);
                    // Reads the value that CallProcedure just copied back into the settings group,
                    // from the first parameter whose name contains "ProcessStatus".
                    var processStatusString = settings.GetStatusProcedureSettings.Parameters.FirstOrDefault(p => p.Name.Contains(paramName))?.Value;
                    // Any integer passes and is cast to the enum directly, including values with
                    // no named member.
                    if (string.IsNullOrEmpty(processStatusString) || !int.TryParse(processStatusString, out var processStatus))
                    {
                        var errorMessage = $"Bad result from {settings.GetStatusProcedureSettings.Name}: Parameter {paramName} with value {processStatusString} invalid";
                        error = errorMessage;
                        Logger.Log(LogLevels.Error, errorMessage);
                        continue;
                    }

                    //Update workplace handler so it knows that the request is started in the DB
                    if (workplaceHandler.Request is not null)
                    {
                        // Builds a new request from Board, OrderNumber and WorkPlace of the
                        // handler's in-memory request. The handler's own Request is not changed
                        // here, and OrderType and CustomDetails are not carried over.
                        var request = new ProductionInterfaceRequest {Board = workplaceHandler.Request.Board, OrderNumber = workplaceHandler.Request.OrderNumber, HeadProcessStatus = (ProductionInterfaceProcessStatus) processStatus, WorkPlace = workplaceHandler.Request.WorkPlace};
                        if (request.HeadProcessStatus == ProductionInterfaceProcessStatus.ProcessRequestStarted)
                        {
                            //DRARIVEX changes the process status to started directly after a board is loaded, so it doesn't indicate the test is running.
                            //Reading the program state table gives more information about the running state.
                            var programStates = GetParameters(settings.GetParametersFunctionSettings, settings.ConnectionString, workplaceHandler.Workplace, workplaceHandler.ScanCode)?.OrderBy(f => f.Key); //First value should be process status
                            // Null means GetParameters failed or had no settings; empty means the
                            // query returned no usable rows.
                            if (programStates is null || !programStates.Any())
                            {
                                var errorMessage = "No parameter for workplace=" + workplaceHandler.Workplace + " - process request will be ignored.";
                                error = errorMessage;
                                Logger.Log(LogLevels.Warn, errorMessage);
                                continue;
                            }
                            foreach (var state in programStates)
                            {
                                Logger.Log(LogLevels.Trace, $"Received parameter {state.Key} with value {state.Value}");
                            }
                            // The entry with the lowest key is used. Enum.TryParse accepts a
                            // member name or a numeric string.
                            if (!Enum.TryParse(programStates.First().Value, out ProductionInterfaceProcessStatus newProcessStatus))
                            {
                                var errorMessage = "First parameter for workplace=" + workplaceHandler.Workplace + " is invalid - process request will be ignored.";
                                error = errorMessage;
                                Logger.Log(LogLevels.Warn, errorMessage);
                                continue;
                            }
                            request.HeadProcessStatus = newProcessStatus;
                        }
                        requests.Add(request);
                    }
                    else
                    {
                        // A handler that holds a scan code but has no Request produces no entry
                        // this cycle.
                        Logger.Log(LogLevels.Error, "No head entry found in memory for workplace=" + workplaceHandler.Workplace);
                    }
                }
                else
                {
                    //A scan code doesn't exist - check for new process requests

                    ProductionInterfaceRequest request = new();

                    //Call request procedure to get information, if a new request for this workplace is available
                    if (!CallProcedure(settings.ConnectionString, settings.GetRequestProcedureSettings, workplaceHandler.Workplace, out error))
                    {
                        continue;
                    }

                    const string paramName = nameof(InterfaceRequest.ProcessRequest);
                    var processRequestString = settings.GetRequestProcedureSettings.Parameters.FirstOrDefault(p => p.Name.Contains(paramName))?.Value;
                    // Boolean.TryParse accepts "True" or "false" in any letter case; "1" or "0"
                    // fail and are reported as a bad result.
                    if (string.IsNullOrEmpty(processRequestString) || !Boolean.TryParse(processRequestString, out var processRequest))
                    {
                        var errorMessage = $"Bad result from {settings.GetRequestProcedureSettings.Name}: Parameter {paramName} with value {processRequestString} invalid";
                        error = errorMessage;
                        Logger.Log(LogLevels.Error, errorMessage);
                        continue;
                    }
                    // False is the normal idle answer and is only traced.
                    if (!processRequest)
                    {
                        Logger.Log(LogLevels.Trace, "No ProcessRequest for workplace " + workplaceHandler.Workplace + " in DRARIVEX");
                        continue;
                    }

                    const string paramName1 = nameof(DrarivexNjWorkplaceHandler.ScanCode);
                    // The scan code comes from the first request-procedure output parameter whose
                    // name contains "ScanCode".
                    var scanCode = settings.GetRequestProcedureSettings.Parameters.FirstOrDefault(p => p.Name.Contains(paramName1))?.Value;

                    //Read order number =ScanCode for initial start

                    if (string.IsNullOrEmpty(scanCode))
                    {
                        var errorMessage = $"Bad result from {settings.GetRequestProcedureSettings.Name}: Parameter {paramName1} with value {scanCode} invalid";
                        error = errorMessage;
                        Logger.Log(LogLevels.Error, errorMessage);
                        continue;
                    }


                    //Obtain parameters via parameter function
                    var programStates = GetParameters(settings.GetParametersFunctionSettings, settings.ConnectionString, workplaceHandler.Workplace, scanCode)?.OrderBy(f => f.Key).ToList();
                    // The parameter list is materialized and sorted by key, so positions 0, 1 and
                    // 2 are the three lowest keys whatever their values. For example, keys 10, 20
                    // and 35 give status, board and program.
                    if (programStates is null || !programStates.Any())
                    {
                        var errorMessage = "No parameter for workplace=" + workplaceHandler.Workplace + " - process request will be ignored.";
                        Logger.Log(LogLevels.Warn, errorMessage);
                        error = errorMessage;
                        continue;
                    }
                    foreach (var state in programStates)
                    {
                        Logger.Log(LogLevels.Trace, $"Received parameter {state.Key} with value {state.Value}");
                    }

                    //First parameter has to be process request (Start=10) for initial start
                    if (!Enum.TryParse(programStates.First().Value, out ProductionInterfaceProcessStatus processStatus))
                    {
                        var errorMessage = "First parameter for workplace=" + workplaceHandler.Workplace + " is invalid - process request will be ignored.";
                        error = errorMessage;
                        Logger.Log(LogLevels.Warn, errorMessage);
                        continue;
                    }
                    request.HeadProcessStatus = processStatus;

                    //Second parameter has to be board number for initial start
                    if (programStates.Count() < 2)
                    {
                        var errorMessage = "Second parameter (board) for workplace=" + workplaceHandler.Workplace + " is missing - process request will be ignored.";
                        error = errorMessage;
                        Logger.Log(LogLevels.Warn, errorMessage);
                        continue;
                    }
                    // The board is the value at the second-lowest key.
                    request.Board = programStates.ElementAt(1).Value;

                    //Third parameter (optional) is cliptest program
                    if (settings.UseProgramNumber)
                    {
                        // A third entry is required only when UseProgramNumber is on; otherwise it
                        // is ignored.
                        if (programStates.Count() < 3)
                        {
                            var errorMessage = $"Third parameter for workplace={workplaceHandler.Workplace} is missing - process request will be ignored. Option {nameof(settings.UseProgramNumber)} is active.";
                            error = errorMessage;
                            Logger.Log(LogLevels.Warn, errorMessage);
                            continue;
                        }
                        // The program value is stored in CustomDetails under
                        // LepsnjProcessor.ThirdParameterIdentifier.
                        request.CustomDetails.Add(new(LepsnjProcessor.ThirdParameterIdentifier, programStates.ElementAt(2).Value));
                    }

                    //Read order variant for initial start
                    const string paramName2 = nameof(InterfaceRequest.OrderVariant);
                    // The order variant output becomes the request's OrderNumber below.
                    var orderVariant = settings.GetRequestProcedureSettings.Parameters.FirstOrDefault(p => p.Name.Contains(paramName2))?.Value;
                    if (string.IsNullOrEmpty(orderVariant))
                    {
                        var errorMessage = "Order variant for workplace=" + workplaceHandler.Workplace + " is empty - process request will be ignored.";
                        error = errorMessage;
                        Logger.Log(LogLevels.Error, errorMessage);
                        continue;
                    }

                    //Ok, we have all information we need to start the request
                    //Update workplace handler, so he knows that a new request is available.
                    workplaceHandler.ScanCode = scanCode;
                    // The ScanCode assignment just above runs only after every check has passed.
                    // Any earlier continue leaves ScanCode empty, so the next cycle calls the
                    // request procedure again; from here on, the handler takes the status branch.
                    request.WorkPlace = workplaceHandler.Workplace;
                    request.OrderNumber = orderVariant;
                    // OrderType is optional and stays null when no parameter name contains
                    // "OrderType".
                    request.OrderType = settings.GetRequestProcedureSettings.Parameters.FirstOrDefault(p => p.Name.Contains(nameof(InterfaceRequest.OrderType)))?.Value;
                    requests.Add(request);
                }
            }
            disconnected = false; //We reset the disconnected flag after this cycle, since we didn't have any connection issues
            return requests;
        }
        catch (Exception exception)
        {
            // Any exception that escapes the loop is treated as a lost connection, and the whole
            // cycle's result is discarded.
            disconnected = true;
            Logger.Log(LogLevels.Fatal, exception);
            return null;
        }
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Returns parameters keyed by number, taken either from a CSV file beside the assembly or from
    /// a table-valued query. Returns null on an exception or when settings are null in SQL mode.
    /// </summary>
    private static Dictionary<long, string> GetParameters(InterfaceParameterGroup settings, string connectionString, string workplace, string scanCode, int maxResults = 0)
    {
        try
        {
            Dictionary<long, string> parameters = new();

            Logger.Log(LogLevels.Trace, "Start " + settings?.Name);

            //Check file parameter mode
            string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // When this file exists it replaces the database entirely, so every workplace and scan
            // code gets the same parameters.
            string filePath = Path.Combine(dir, "FAC_Programs.csv");
            if (File.Exists(filePath))
            {
                Logger.Log(LogLevels.Trace, "Read parameters from " + filePath);
                string[] lines = File.ReadAllLines(filePath);
                foreach (var line in lines)
                {
                    // "12;ABC" gives key 12 with value "ABC". A line with no ';' is logged; any
                    // fields after the second are ignored.
                    var pair = line.Split([';']);
                    if (pair.Length < 2)
                    {
                        Logger.Log(LogLevels.Warn, "Invalid line in " + filePath + ": " + line);
                        continue;
                    }

                    // A non-numeric key or an empty value is skipped without a log entry. A
                    // duplicate key makes Add throw, which reaches the outer catch, so the method
                    // returns null.
                    if (long.TryParse(pair[0], out long key) && !string.IsNullOrEmpty(pair[1]))
                    {
                        parameters.Add(key, pair[1]);
                    }
                }
                Logger.Log(LogLevels.Trace, $"Read {parameters.Count} parameters from {filePath}");
                // File mode ignores settings, workplace, scanCode and maxResults.
                return parameters;
            }

            //Normal SQL mode
            if (settings is null)
            {
                Logger.Log(LogLevels.Warn, "Skip - settings are null");
                return null;
            }
            // With maxResults 10 and both parameter kinds configured, this becomes "SELECT TOP 10
            // * FROM <name> (@workplace,@scanCode)". With 0 the TOP clause is left out.
            string sql = maxResults > 0 ? $"SELECT TOP {maxResults} * FROM {settings.Name} (" : "SELECT * FROM " + settings.Name + " (";
            List<string> paramStrings = new();
            foreach (InterfaceParameter p in settings.Parameters)
            {
                // Placeholders follow the order of settings.Parameters and are chosen by substring
                // of the parameter name; a name that contains both markers adds both.
                if (p.Name.Contains("NameByFacility"))
                {
                    paramStrings.Add("@workplace");
                }
                if (p.Name.Contains("ScanCode"))
                {
                    paramStrings.Add("@scanCode");
                }
            }
            sql += string.Join(",", paramStrings);
            sql += ")";
            var b = new SqlConnectionStringBuilder(connectionString);
            using (SqlConnection connection = new(b.ToString()))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                // Both values are always bound, even when the text does not use them; null is sent
                // as an empty string.
                command.Parameters.AddWithValue("@workplace", workplace ?? string.Empty);
                command.Parameters.AddWithValue("@scanCode", scanCode ?? string.Empty);
                int maxlength = 500;
                // The logged SQL is cut to 500 characters with "..." appended.
                Logger.Log(LogLevels.Trace, "Executing " + (command.CommandText.Length > maxlength ? command.CommandText.Substring(0, maxlength) + "..." : command.CommandText));
                SqlDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        //Problem: Found occurance with null scan code. Log this occurance for later analysis.
                        try
                        {
                            // Column 0 must be a bigint and column 1 a string. A NULL, a wrong
                            // type or a duplicate key throws here, and only that row is logged and
                            // skipped.
                            long k = reader.GetInt64(0);
                            string v = reader.GetString(1);
                            parameters.Add(k, v);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(LogLevels.Error, "Error reading entry", ex);
                        }
                    }
                }
                else
                {
                    Logger.Log(LogLevels.Warn, $"No data found for workplace {workplace} and scancode {scanCode} in {settings.Name}");
                }
                reader.Close();
            }

            Logger.Log(LogLevels.Trace, $"Received {parameters.Count} parameters for workplace {workplace} and scancode {scanCode}");
            return parameters;
        }
        catch (Exception exception)
        {
            Logger.Log(LogLevels.Fatal, exception);
            return null;
        }
    }

    /// <summary>
    /// Runs the stored procedure named by settings and returns true only if ErrorCode and ErrorID
    /// come back as zero and any isDone parameter is true. error is set only for a missing scan
    /// code; every other failure leaves it empty and is only logged.
    /// </summary>
    private static bool CallProcedure(string connectionString, InterfaceParameterGroup settings, string workplace, out string error, string scanCode = null, TestResult testResult = TestResult.IO)
    {
        error = string.Empty;
        try
        {
            Logger.Log(LogLevels.Trace, "Start call procedure " + settings.Name);
            var b = new SqlConnectionStringBuilder(connectionString);
            using SqlConnection connection = new(b.ToString());
            using SqlCommand command = new(settings.Name, connection) {CommandType = CommandType.StoredProcedure};
            connection.Open();
            // Parameters are added in Index order, because stored-procedure calls bind them in
            // that order.
            foreach (var param in settings.Parameters.OrderBy(p => p.Index).ToList())
            {
                if (param.Direction == ParameterDirection.Output || param.Direction == ParameterDirection.ReturnValue)
                {
                    // Output and return-value parameters need their type and size up front to
                    // receive data.
                    command.Parameters.Add(new(param.Name, param.Type, param.ParameterSize) {Direction = param.Direction});
                }
                else
                {
                    if (param.Direction == ParameterDirection.Input)
                    {
                        // The workplace is sent for an input whose configured Value, not its name,
                        // contains "Workplace".
                        if (param.Value.Contains(nameof(DrarivexNjWorkplaceHandler.Workplace)))
                        {
                            command.Parameters.Add(new(param.Name, workplace));
                            continue;
                        }
                        else if (param.Name.Contains(nameof(DrarivexNjWorkplaceHandler.ScanCode)))
                        {
                            // The call stops before execution when the procedure expects a scan
                            // code and none was given.
                            if (string.IsNullOrEmpty(scanCode))
                            {
                                error = $"Error calling {settings.Name} for workplace {workplace} - no scan code found.";
                                Logger.Log(LogLevels.Error, error);
                                return false;
                            }
                            command.Parameters.Add(new(param.Name, scanCode));
                            continue;
                        }
                        else if (param.Name.Contains(nameof(ProductionServerUpdate.Test.Result)))
                        {
                            // The test result is sent as its integer enum value; it defaults to
                            // TestResult.IO.
                            command.Parameters.Add(new(param.Name, (int) testResult));
                            continue;
                        }
                        else if (param.Name.Contains("ApplicationName"))
                        {
                            // The sent value is the configured Value, a space, and this assembly's
                            // version.
                            command.Parameters.Add(new(param.Name, $"{param.Value} {typeof(LepsnjProcessor).Assembly.GetName().Version}"));
                            continue;
                        }
                    }
                    // Inputs that match no rule, and parameters of any other direction, are sent
                    // with their configured Value.
                    command.Parameters.Add(new(param.Name, param.Value));
                }
            }
            var parameterLog = string.Join(",", command.Parameters.Cast<SqlParameter>().ToList().Select(p => $"{p.ParameterName}={p.Value}"));
            Logger.Log(LogLevels.Trace, $"Executing {command.CommandText} with parameters ({parameterLog})");
            command.ExecuteNonQuery();

            //Save output parameters
            foreach (InterfaceParameter outputParam in settings.Parameters.Where(p => p.Direction == ParameterDirection.Output))
            {
                // Only Output parameters are copied back, not ReturnValue. One that is missing
                // keeps the Value from an earlier call.
                if (!command.Parameters.Contains(outputParam?.Name))
                {
                    Logger.Log(LogLevels.Warn, $"Output parameter {outputParam?.Name} of procedure {settings.Name} not found");
                    continue;
                }
                var execParam = command.Parameters[outputParam?.Name];
                // A database NULL arrives as DBNull, which turns into an empty string, so the
                // checks below treat it as missing.
                outputParam.Value = execParam.Value?.ToString();
            }

            Logger.Log(LogLevels.Trace, "Finished call procedure " + settings.Name);

            { // own scope: the foreach above names its loop variable param too
            //Check return parameters if call was successful
            var paramName = "ErrorCode";
            // Every procedure used here must return ErrorCode and ErrorID as output parameters;
            // without them the call counts as failed even after it has executed.
            var param = settings.Parameters.FirstOrDefault(p => p.Name.Contains(paramName))?.Value;
            if (string.IsNullOrEmpty(param) || !int.TryParse(param, out var errorCode))
            {
                Logger.Log(LogLevels.Error, $"Bad result from {settings.Name}: Parameter {paramName} with value {param} invalid");
                return false;
            }
            paramName = "ErrorID";
            param = settings.Parameters.FirstOrDefault(p => p.Name.Contains(paramName))?.Value;
            if (string.IsNullOrEmpty(param) || !Int64.TryParse(param, out var errorId))
            {
                Logger.Log(LogLevels.Error, $"Bad result from {settings.Name}: Parameter {paramName} with value {param} invalid");
                return false;
            }
            // Any nonzero value fails, for example ErrorCode 0 with ErrorID 57.
            if (errorCode != 0 || errorId != 0)
            {
                Logger.Log(LogLevels.Error, $"Bad result from {settings.Name}: ErrorCode={errorCode} ErrorID={errorId}.");
                return false;
            }
            paramName = "isDone";
            // isDone is checked only if the procedure defines it; then it must parse as a boolean
            // and be true.
            if (settings.Parameters.Any(p => p.Name.Contains(paramName)))
            {
                param = settings.Parameters.FirstOrDefault(p => p.Name.Contains(paramName))?.Value;
                if (string.IsNullOrEmpty(param) || !Boolean.TryParse(param, out var isDone))
                {
                    Logger.Log(LogLevels.Error, $"Bad result from {settings.Name}: Parameter {paramName} with value {param} invalid");
                    return false;
                }
                if (!isDone)
                {
                    Logger.Log(LogLevels.Error, $"Bad result from {settings.Name}: IsDone is false. ErrorCode={errorCode} ErrorID={errorId}.");
                    return false;
                }
            }
            return true;
            }
        }
        catch (Exception exception)
        {
            // error stays empty here, so callers get false without a message; the log holds the
            // exception.
            Logger.Log(LogLevels.Fatal, exception);
            return false;
        }
    }

    /// <summary>
    /// Reports a not-OK result through the result procedure. Only if that succeeds are the
    /// handler's status set to newStatus and its scan code cleared.
    /// </summary>
    public static bool QuitHeadRequestNIO(DrarivexNjWorkplaceHandler workplaceHandler, Settings settings, ProductionInterfaceProcessStatus newStatus, out string error)
    {
        error = string.Empty;
        if (workplaceHandler is null)
        {
            Logger.Log(LogLevels.Error, "WorkplaceHandler is null");
            return false;
        }
        try
        {
            //Call Database procedure
            if (!CallProcedure(settings.ConnectionString, settings.SetStatusResultProcedureSettings, workplaceHandler.Workplace, out error, workplaceHandler.ScanCode, TestResult.NIO))
            {
                // On failure the handler keeps its status and scan code, so the workplace stays on
                // its current request.
                return false;
            }

            //Update workplace handler
            workplaceHandler.Request.HeadProcessStatus = newStatus;
            // Clearing the scan code sends the handler back to request polling in ReadHeadTable.
            workplaceHandler.ScanCode = string.Empty;
            return true;
        }
        catch (Exception exception)
        {
            Logger.Log(LogLevels.Error, exception);
            return false;
        }
    }

    /// <summary>
    /// Sends test progress to the database and advances the in-memory HeadProcessStatus, so each
    /// transition is reported once. A failed procedure call sets disconnected but still returns
    /// true; false is returned only for null input or an exception.
    /// </summary>
    public static bool UpdateProcessStatus(string connectionString, DrarivexNjWorkplaceHandler workplaceHandler, ProductionServerUpdate update, Settings settings
        , out string error, out bool disconnected)
    {
        error = string.Empty;
        disconnected = false;

        //Check input
        if (workplaceHandler is null)
        {
            Logger.Log(LogLevels.Error, "WorkplaceHandler is null");
            return false;
        }
        if (workplaceHandler.Request is null)
        {
            Logger.Log(LogLevels.Error, "WorkplaceHandler.Request is null");
            return false;
        }

        try
        {
            //CHECK PROCESSSTATUS OF WORKPLACEHANDLER
            var startEmptyTestAfterCliptest = workplaceHandler.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest;
            Logger.Log(LogLevels.Trace, $"Try update process status with teststatus={update.Test.Status}, currentProcessstatus={workplaceHandler.Request.HeadProcessStatus}, " +
                            $"startEmptyTestAfterCliptest={startEmptyTestAfterCliptest}, testResult={update.Test.Result}");
            // Test statuses without a case here change nothing and return true.
            switch (update.Test.Status)
            {
                case TestStatus.Running:
                    {
                        // While the status is already TestStarted, further Running updates send
                        // nothing.
                        if (workplaceHandler.Request.HeadProcessStatus != ProductionInterfaceProcessStatus.TestStarted)
                        {
                            // When an empty test follows the clip test, a running empty test is
                            // reported through the confirm procedure, unless the status is already
                            // CliptestConfirmed.
                            if (update.Test.Type == TestType.EmptyTest && startEmptyTestAfterCliptest)
                            {
                                if (workplaceHandler.Request.HeadProcessStatus != ProductionInterfaceProcessStatus.CliptestConfirmed)
                                {
                                    if (CallProcedure(connectionString, settings.SetStatusConfirmProcedureSettings, workplaceHandler.Workplace, out error, workplaceHandler.ScanCode))
                                    {
                                        workplaceHandler.Request.HeadProcessStatus = ProductionInterfaceProcessStatus.CliptestConfirmed;
                                    }
                                    else
                                    {
                                        // Every CallProcedure failure is reported as disconnected,
                                        // including a rejection through ErrorCode or ErrorID.
                                        disconnected = true;
                                    }
                                }
                            }
                            else
                            {
                                // Any other running test is reported as received and marks the
                                // request TestStarted.
                                if (CallProcedure(connectionString, settings.SetStatusReceiveProcedureSettings, workplaceHandler.Workplace, out error, workplaceHandler.ScanCode))
                                {
                                    workplaceHandler.Request.HeadProcessStatus = ProductionInterfaceProcessStatus.TestStarted;
                                }
                                else
                                {
                                    disconnected = true;
                                }
                            }
                        }
                        break;
                    }

                case TestStatus.Confirmed:
                    {
                        // Confirmation is sent once; repeated Confirmed updates do nothing until
                        // the status changes.
                        if (workplaceHandler.Request.HeadProcessStatus != ProductionInterfaceProcessStatus.CliptestConfirmed)
                        {
                            if (CallProcedure(connectionString, settings.SetStatusConfirmProcedureSettings, workplaceHandler.Workplace, out error, workplaceHandler.ScanCode))
                            {
                                workplaceHandler.Request.HeadProcessStatus = ProductionInterfaceProcessStatus.CliptestConfirmed;
                            }
                            else
                            {
                                disconnected = true;
                            }
                        }
                        break;
                    }

                case TestStatus.Finished:
                    {
                        if (workplaceHandler.Request.HeadProcessStatus != ProductionInterfaceProcessStatus.CliptestFinished)
                        {
                            // A canceled test is reported with TestResult.IO, not its own result.
                            if (CallProcedure(connectionString, settings.SetStatusResultProcedureSettings, workplaceHandler.Workplace, out error, workplaceHandler.ScanCode
                                , update.Test.Canceled ? TestResult.IO : update.Test.Result))
                            {
                                workplaceHandler.Request.HeadProcessStatus = ProductionInterfaceProcessStatus.CliptestFinished;
                            }
                            else
                            {
                                disconnected = true;
                            }
                        }
                        // The scan code is kept after a clip test that has an empty test to
                        // follow, so that test reports against the same scan code; otherwise it is
                        // cleared. This happens whether or not the result call above succeeded.
                        if (update.Test.Type == TestType.EmptyTest || (update.Test.Type == TestType.ClipTest && !startEmptyTestAfterCliptest))
                        {
                            workplaceHandler.ScanCode = string.Empty;
                        }
                        break;
                    }
            }
            return true;
        }
        catch (Exception ex)
        {
            // An exception here is also treated as a lost connection.
            disconnected = true;
            Logger.Log(LogLevels.Error, ex);
            return false;
        }
    }
    #endregion
}
