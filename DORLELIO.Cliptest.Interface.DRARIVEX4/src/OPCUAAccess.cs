/*
 * Wraps a FacilityClient so that test start and finish messages can be sent to DRARIVEX over OPC
 * UA. The constructor reads the server URL and user identity from a semicolon-separated connection
 * string and logs the result. StartTest and FinishTest each build a Request of elements and
 * attributes and pass it to Get. Get opens a connection, sends the request, checks both the call
 * and the response error codes, and disconnects, so each message uses its own connection. Errors
 * come back as a ReturnContainer with ResultCode.Error and a message; exceptions are logged and
 * not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;

using DORLELIO.UA.Facility.Client;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Interface.DRARIVEX4
{
    public class OPCUAAccess
    {
        private readonly FacilityClient _client;
        private readonly string _connectionString;

        /// <summary>
        /// Any exception thrown here is logged and swallowed, so the object is always constructed,
        /// even when the client was not set up. The elapsed time is logged in every case.
        /// </summary>
        public OPCUAAccess(string connectionString)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            try
            {
                _connectionString = connectionString;
                // _connectionString must be assigned before this call, because GetConnectionInfo
                // reads it.
                var connectionInfo = GetConnectionInfo();

                _client = new FacilityClient();
                var result = _client.Initialize(null, null);

                // Index 0 is used as the only server URL, and indexes 1 and 2 as the user identity
                // pair.
                _client.SetServerUrls(new[] { connectionInfo[0] });
                _client.SetUserIdentity(connectionInfo[1], connectionInfo[2]);

                Logger.Log(LogLevels.Info, $"Client initialized. ErrorCode=[{result.ErrorCode}] ErrorText=[{result.ErrorText ?? ""}]");
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex.Message, ex);
            }
            finally
            {
                stopWatch.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(OPCUAAccess)} Created - Duration: {stopWatch.Elapsed}");
            }
        }

        /// <summary>
        /// Splits on ';' and returns exactly three entries. For "a;b;c;d" it returns a, b and c,
        /// and the extra part is ignored. For "a;b" it logs an error and returns three empty
        /// strings, so callers can always index 0 to 2.
        /// </summary>
        public List<string> GetConnectionInfo()
        {
            string[] parts = _connectionString.Split(';');
            if (parts.Length < 3)
            {
                Logger.Log(LogLevels.Error, $"Invalid opc connection string: expected 3 parts but got {parts.Length}");
                return new List<string> { string.Empty, string.Empty, string.Empty };
            }
            return new List<string> { parts[0], parts[1], parts[2] };
        }

        public ConnectResult Connect()
        {
            return _client.Connect();
        }

        public DisconnectResult Disconnect()
        {
            return _client.Disconnect();
        }

        /// <summary>
        /// Connect, Get and Disconnect run in order, and the first failing step sets Error with its
        /// codes and returns at once. On those early returns Disconnect is not called. If only the
        /// disconnect fails, Object already holds the response, but Result is Error.
        /// </summary>
        private ReturnContainer Get(Request request)
        {
            var result = new ReturnContainer(ResultCode.Ok);

            try
            {
                Logger.Log(LogLevels.Debug, $"[{request.FacilityName}] Sending message: {request.Document}");

                var connectResult = Connect();

                if (connectResult.ErrorCode != (int)ResultCode.Ok)
                {
                    var message = $"Connection to DRARIVEX failed with ErrorCode:{connectResult.ErrorCode} and ErrorText:{connectResult.ErrorText}";
                    result.Result = ResultCode.Error;
                    result.Message = message;

                    Logger.Log(LogLevels.Error, message);
                    return result;
                }

                var getResult = _client.Get(request);

                // Checks the transport-level result of the call. The check on the response below
                // covers an error that DRARIVEX reports inside a message it delivered.
                if (getResult.ErrorCode != (int)ResultCode.Ok)
                {
                    var message = $"DRARIVEX answered with ErrorCode:{getResult.ErrorCode} and ErrorText:{getResult.ErrorText}";
                    result.Result = ResultCode.Error;
                    result.Message = message;

                    Logger.Log(LogLevels.Error, message);
                    return result;
                }

                var response = getResult.Response;

                if (response.ErrorCode != (int)ResultCode.Ok)
                {
                    var message = $"DRARIVEX answered with ErrorCode:{response.ErrorCode} and ErrorText:{response.ErrorText}";
                    result.Result = ResultCode.Error;
                    result.Message = message;

                    Logger.Log(LogLevels.Error, message);
                    return result;
                }

                result.Object = response;

                Logger.Log(LogLevels.Debug, $"[{response.FacilityName}] Received message: {response.Document}");

                var disconnectResult = Disconnect();

                if (disconnectResult.ErrorCode != (int)ResultCode.Ok)
                {
                    var message = $"Disconnecting to DRARIVEX failed with ErrorCode:{disconnectResult.ErrorCode} and ErrorText:{disconnectResult.ErrorText}";
                    result.Result = ResultCode.Error;
                    result.Message = message;
                    
                    Logger.Log(LogLevels.Error, message);
                    return result;
                }
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, becomes the message returned
                // to the caller.
                var message = $"{ex}";

                result.Result = ResultCode.Error;
                result.Message = message;
                
                Logger.Log(LogLevels.Fatal, ex);
            }

            return result;
        }

        public ReturnContainer StartTest(WorkplaceHandler workplaceHandler, IEnumerable<Scan> customScans)
        {
            var result = new ReturnContainer(ResultCode.Ok);

            try
            {
                var request = new Request("Process_Start", workplaceHandler.Workplace, "OGC");
                // GetCallingAssembly names the assembly of the code that called StartTest, not
                // this interface assembly.
                var assemblyName = Assembly.GetCallingAssembly().GetName();

                var application = request.AddElement("Application", null);
                request.SetAttribute(application, "ApplicationName", assemblyName.Name);
                request.SetAttribute(application, "ApplicationVersion", $"{assemblyName.Version}");

                // The Scan children are added in a fixed order: test type, board, the order number
                // if one is set, the custom scans, then the module scans. Null or empty custom and
                // module scans are skipped, but the test type and board are always added.
                var scansElement = request.AddElement("Scans", null);

                var testTypeElement = request.AddElement("Scan", scansElement);
                request.SetAttribute(testTypeElement, "ScanData", $"{workplaceHandler.ScanContainer.TestType}");

                var boardElement = request.AddElement("Scan", scansElement);
                request.SetAttribute(boardElement, "ScanData", $"{workplaceHandler.ScanContainer.Board}");
                
                if (!string.IsNullOrEmpty(workplaceHandler.ScanContainer.OrderNumber))
                {
                    var orderNumberElement = request.AddElement("Scan", scansElement);
                    request.SetAttribute(orderNumberElement, "ScanData", $"{workplaceHandler.ScanContainer.OrderNumber}");
                }

                foreach (var scan in customScans)
                {
                    if (!string.IsNullOrEmpty(scan))
                    {
                        var scanElement = request.AddElement("Scan", scansElement);
                        request.SetAttribute(scanElement, "ScanData", scan);
                    }
                }
                
                foreach (var scan in workplaceHandler.ScanContainer.Modules)
                {
                    if (!string.IsNullOrEmpty(scan))
                    {
                        var scanModuleElement = request.AddElement("Scan", scansElement);
                        request.SetAttribute(scanModuleElement, "ScanData", scan);
                    }
                }

                // Replaces the initial Ok container, so Get's outcome is what the caller receives.
                result = Get(request);
            }
            catch (Exception ex)
            {
                var message = $"{ex}";
                result.Result = ResultCode.Error;
                result.Message = message;

                Logger.Log(LogLevels.Fatal, ex);
            }

            return result;
        }

        public ReturnContainer FinishTest(Test test, WorkplaceHandler workplaceHandler, LicenseDetailsMessage licenseInformation)
        {
            var result = new ReturnContainer(ResultCode.Ok);

            try
            {
                var request = new Request("Process_Complete", test.Workplace, "OGC");

                var processElement = request.AddElement("Process", null);
                request.SetAttribute(processElement, "ProcessId", workplaceHandler.ProcessId ?? "");
                request.SetAttribute(processElement, "ProcessType", $"{test.Type}");
                // This assumes that the numeric value of test.Result is one above the code being
                // sent. For example, a value of 1 is sent as "0". ErrorType is always "0" and
                // ErrorText is always empty.
                request.SetAttribute(processElement, "ErrorCode", $"{((int)test.Result) - 1}");
                request.SetAttribute(processElement, "ErrorType", $"{0}");
                request.SetAttribute(processElement, "ErrorText", string.Empty);

                var testResultElement = Helper.Serialize(test, false);
                request.AddElement(testResultElement, processElement);

                var assemblyName = Assembly.GetCallingAssembly().GetName();

                var application = request.AddElement("Application", null);
                request.SetAttribute(application, "ApplicationName", assemblyName.Name);
                request.SetAttribute(application, "ApplicationVersion", $"{assemblyName.Version}");

                // License keys are added only for Armature tests when license information is
                // supplied. They are placed under the Process element.
                if(licenseInformation != null && test.Type == TestType.Armature)
                {
                    var licensesElement = request.AddElement("Licenses", processElement);
                    foreach (var license in licenseInformation.Licenses)
                    {
                        var licenseElement = request.AddElement("License", licensesElement);
                        request.SetAttribute(licenseElement, "Key", license.LicenseKeyFormatted);
                    }
                }

                // Export data is attached only to the test whose Id matches the pending
                // ExportTest.
                if (workplaceHandler.ExportTest != null && test.Id == workplaceHandler.ExportTest.Information.Id)
                {
                    // This adds the request's SubBoards to the stored ExportTest itself, so each
                    // call for the same export appends them again. Nothing is added if the
                    // export's SubBoards list is null.
                    if(workplaceHandler.Request?.SubBoards != null)
                        workplaceHandler.ExportTest.Information.SubBoards?.AddRange(workplaceHandler.Request?.SubBoards);
                    var exportTestDataElement = request.AddElement("AdatTestData", processElement);
                    var exportTest = Helper.Serialize(workplaceHandler.ExportTest, false);
                    request.AddElement(exportTest, exportTestDataElement);
                }
                
                result = Get(request);
            }
            catch (Exception ex)
            {
                var message = $"{ex}";
                result.Result = ResultCode.Error;
                result.Message = message;

                Logger.Log(LogLevels.Fatal, ex);
            }

            return result;
        }

    }
}
