/*
 * Handles production interface requests from registered clients and serves client settings,
 * printer, label and test queries, mostly by passing calls to the masterdata processor, the
 * printer, the test processor and the app config. Requests are matched against the shared
 * _clientProcessors list. SetClientSettings stores the new settings and then recomputes clip
 * status logging from the test modes that all registered clients use, looked up in _testModes.
 */
using System.Collections.Generic;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using System.Linq;
using System;

namespace DORLELIO.Cliptest.Service.Runtime
{
    public partial class Processor : IDisposable
    {
        /// <summary>
        /// Checks run in order and the first failure logs an error and stops: a missing request, no
        /// registered client for the workplace, then a refused connection.
        /// </summary>
        private void OnProductionInterfaceRequest(object sender, ProductionInterfaceRequestEventArgs e)
        {
            var requester = e;
            if (requester?.Request == null)
            {
                Logger.Log(LogLevels.Error, "Failed to accept connection, no client data",
                    LogDestination.Service);
                return;
            }

            //get client processor based on client id and production interface request (clip id + workplace)
            var clientProcessor = _clientProcessors.FirstOrDefault(cp =>
                    cp.ClientId == requester.Request?.WorkPlace);
            if (clientProcessor == null)
            {
                Logger.Log(LogLevels.Error,
                    $"Failed to process request from unregistered client by workplace {requester.Request.WorkPlace}",
                    LogDestination.Service);
                return;
            }

            Logger.Log(LogLevels.Info, "Handling RegisterRequest from client " + clientProcessor.ClientId,
                LogDestination.Service);

            // Both arguments carry the same string here, because the lookup above matched ClientId
            // to WorkPlace.
            if (!TryAcceptConnection(clientProcessor.ClientId, requester.Request.WorkPlace))
            {
                Logger.Log(LogLevels.Error,
                    "Failed to accept connection, incorrect communication port detected from client " + clientProcessor.ClientId,
                    LogDestination.Service);
                return;
            }

            Logger.Log(LogLevels.Debug,
                "Failed to accept connection, production interface request is not available from client " + clientProcessor.ClientId,
                LogDestination.Service);
        }

        public ClientSettings GetClientSettings(string clientId)
        {
            return _masterdataProcessor.GetClientSettings(clientId);
        }

        /// <summary>
        /// Only SIGMA clients get the extra checks: they are refused while a test runs for them,
        /// and ChangingClientRequired must return true. Other client types go straight to storage.
        /// A non-Ok storage result returns false with its message in error.
        /// </summary>
        public bool SetClientSettings(string clientId, ClientType clientType, ClientSettings settings, out string error)
        {
            error = string.Empty;

            if (clientType == ClientType.SIGMA)
            {
                if (_testProcessor.IsTestRunningForClient(clientId))
                {
                    error = "Could not modify Sigma settings because a test is currently in progress.";
                    return false;
                }

                // The error string is set by ChangingClientRequired and goes unchanged to the
                // caller.
                if (!ChangingClientRequired(clientId, clientType, settings, out error)) return false;
            }

            var result = _masterdataProcessor.SetClientSettings(clientId, settings);
            if (result.Result != ResultCode.Ok)
            {
                error = result.Message;
                return false;
            }

            // Gathers the stored test mode name of every other registered client. A client without
            // stored settings gives a null entry. The updated client's mode comes from the
            // settings argument instead. Example: client A uses mode X and client B uses mode Y;
            // updating A to mode Z yields the names {Y, Z}.
            var testModeNames = _clientProcessors.Where(o => o.ClientId != clientId).Select(o => _masterdataProcessor.GetClientSettings(o.ClientId)?.Processing.TestParameter.TestMode).Distinct().ToList();
            testModeNames.Add(settings.Processing.TestParameter.TestMode);

            var availableTestModes = _testModes.Where(m => testModeNames.Contains(m.Name));
            // Clip status logging is on if any test mode in use has RecordClipStatus set. It is
            // off when no named mode matches.
            _masterdataProcessor.UpdateClipStatusLogging(availableTestModes.Any(m => m.RecordClipStatus));

            return true;
        }

        /// <summary>
        /// Without a printer this logs a warning and returns an empty list rather than null.
        /// GetLabels behaves the same way.
        /// </summary>
        public List<string> GetPrinters(string printProcessor)
        {
            if (_printer != null)
            {
                return _printer.GetPrinters(printProcessor).ToList();
            }
            else
            {
                Logger.Log(LogLevels.Warn,
                    $"Printer reference in Service aspect of the service is not initialized. Cannot read printerlist from printer {printProcessor}.");
                return new List<string>();
            }
        }
        public List<string> GetLabels(string printProcessor)
        {
            if (_printer != null)
            {
                return _printer.GetLabels(printProcessor).ToList();
            }
            else
            {
                Logger.Log(LogLevels.Warn,
                    $"Printer reference in Service aspect of the service is not initialized. Cannot read printerlist from printer {printProcessor}.");
                return new List<string>();
            }
        }

        /// <summary>
        /// Unlike the list queries, this returns null when the printer is not initialized.
        /// </summary>
        public PrintProcessorSettings GetConfiguration(string printProcessor)
        {
            if (_printer != null)
            {
                return _printer.GetConfiguration(printProcessor);
            }
            else
            {
                Logger.Log(LogLevels.Warn,
                    $"Printer reference in Service aspect of the service is not initialized. Cannot read configuration from printer {printProcessor}.");
                return null;
            }
        }

        /// <summary>
        /// PrintedTime is stamped in UTC before the printer call, so the printer sees it. Without a
        /// printer the test is left unchanged and null is returned.
        /// </summary>
        public ResultMessage Print(PrinterEventing printerEventing, Test test, Test previousTest)
        {
            if (_printer != null)
            {
                test.PrintedTime = DateTime.UtcNow;
                return _printer.Print(printerEventing.PrintProcessorAddress, printerEventing, test, previousTest);
            }

            Logger.Log(LogLevels.Warn,
                $"Printer reference in Service aspect of the service is not initialized. Cannot print with printer {printerEventing.PrintProcessorAddress}.");
            return null;
        }

        public IEnumerable<Test> GetHistoryTests(string clientId)
        {
            return _testProcessor.GetHistoryTests(clientId);
        }

        public IEnumerable<Test> GetAllTests()
        {
            return _testProcessor.GetAllTests();
        }

        /// <summary>
        /// Only enabled mappings are returned, copied into a new list.
        /// </summary>
        public IEnumerable<PrintProcessorMapping> GetAvailablePrintProcessors()
        {
            return _appConfig.PrintProcessorMappings.Where(o => o.Enabled).ToList();
        }

        public IEnumerable<ITestMode> GetAvailableTestModes()
        {
            // Returns null, not an empty list, when _testModes is null.
            return _testModes?.ToList();
        }

        public Test GetTest(string clientId)
        {
            return _testProcessor.GetTest(clientId);
        }

        /// <summary>
        /// SetClientSettings does not use this wrapper; it queries _testProcessor directly.
        /// </summary>
        private bool IsTestRunningForClient(string clientId)
        {
            return _testProcessor.IsTestRunningForClient(clientId);
        }

        public bool IsTestRunningForBoard(string board)
        {
            return _testProcessor.IsTestRunningForBoard(board);
        }

        public bool IsTestRunningForWorkplace(string workplace, TestType testType)
        {
            return _testProcessor.IsTestRunningForWorkplace(workplace, testType);
        }
    }
}
