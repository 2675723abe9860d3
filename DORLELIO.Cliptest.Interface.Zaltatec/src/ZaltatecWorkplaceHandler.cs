/*
 * Adapts the generic workplace handler to the Zaltatec interface with two optional stages between
 * a ready-to-start event and the real test start. CheckStartTest first checks whether kit
 * validation is on. If so, it reads the order's line from the kit mapping file, loads the expected
 * scans into KitValidator and asks the operator for each one by dialog. Answers come back through
 * ActionResponseReceived into ResponseKitScan, and after the last match CheckStartTest runs again
 * with validation marked finished. The start is then raised directly, or handed to PftWorkflow
 * when that is enabled, and the workflow's events are forwarded as this class's own.
 * ApplyInterfaceSettings creates or drops the workflow and validator as the switches change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interface.ZALTATEC.PftWorkflow;
using DORLELIO.Library.Settings;
using Test = DORLELIO.Cliptest.Base.DataTypes.Test;

namespace DORLELIO.Cliptest.Interface.ZALTATEC
{
    public class ZaltatecWorkplaceHandler : WorkplaceHandler
    {
        private Settings _settings;
        private PftWorkflowSettings _pftSettings;
        private PftWorkflow.PftWorkflow _pftWorkflow;

        #region Properties

        /// <summary>
        /// Specify the last time an order scan was detected
        /// </summary>
        public DateTime TimeOrderScan { get; set; }

        public int TimeIdleSeconds { get; set; }

        /// <summary>
        /// True only while the workflow is enabled, exists and reports a start in progress.
        /// </summary>
        public bool IsBusy => _pftSettings.EnablePftWorkflow && _pftWorkflow != null && _pftWorkflow.StartInProgress;

        /// <summary>
        /// Non-null only while EnableKitValidation is set.
        /// </summary>
        public KitValidator KitValidator { get; private set; }

        /// <summary>
        /// When true, each kit scan must be the pending one with the lowest Index; when false, the
        /// remaining kits may be scanned in any order.
        /// </summary>
        public bool ValidateScanSequence { get; set; }

        #endregion

        #region Events

        public event EventHandler<ProductionInterfaceErrorEventArgs> ErrorOccured;

        private void OnErrorOccured(ProductionInterfaceErrorEventArgs e)
        {
            ErrorOccured?.Invoke(this, e);
        }

        public event EventHandler<ProductionInterfaceActionEventArgs> RequestAction;

        protected void OnRequestAction(ProductionInterfaceActionEventArgs e)
        {
            RequestAction?.Invoke(this, e);
        }

        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStop;

        private void OnTestStop(ProductionInterfaceRequestEventArgs e)
        {
            TestStop?.Invoke(this, e);
        }

        #endregion

        #region Constructor

        public ZaltatecWorkplaceHandler(string clientId, ClientSettings clientSettings, Settings interfaceSettings) : base(clientId, clientSettings)
        {
            ApplyInterfaceSettings(interfaceSettings);
        }

        #endregion

        #region Override base class methods

        public override void ApplyInterfaceSettings(SettingsBase settings)
        {
            // Settings of any other type are ignored and leave all current state unchanged.
            if (!(settings is Settings zaltatecSettings))
                return;

            TimeOrderScan = DateTime.MinValue;
            _pftSettings = zaltatecSettings.PftWorkflowSettings;
            _settings = zaltatecSettings;

            // The workflow is built once and kept across repeated applies while enabled. Its four
            // events are hooked so they reach this handler's subscribers.
            if (_pftSettings.EnablePftWorkflow && _pftWorkflow == null)
            {
                _pftWorkflow = new PftWorkflow.PftWorkflow(_pftSettings, ClientId);
                _pftWorkflow.ReadyStartTest += _pftWorkflow_ReadyStartTest;
                _pftWorkflow.RequestAction += _pftWorkflow_RequestAction;
                _pftWorkflow.ErrorOccured += _pftWorkflow_ErrorOccured;
                _pftWorkflow.TestStop += _pftWorkflow_TestStop;
            }

            // Disabling unhooks the events before dropping the instance, so the old workflow no
            // longer raises events through this handler.
            if (!_pftSettings.EnablePftWorkflow && _pftWorkflow != null)
            {
                _pftWorkflow.ReadyStartTest -= _pftWorkflow_ReadyStartTest;
                _pftWorkflow.RequestAction -= _pftWorkflow_RequestAction;
                _pftWorkflow.ErrorOccured -= _pftWorkflow_ErrorOccured;
                _pftWorkflow.TestStop -= _pftWorkflow_TestStop;
                _pftWorkflow = null;
            }

            // Dropping the validator discards any validation in progress; enabling it again starts
            // with an empty KitValidator.
            if (!_settings.EnableKitValidation && KitValidator != null)
            {
                KitValidator = null;
            }

            if (_settings.EnableKitValidation && KitValidator == null)
            {
                KitValidator = new KitValidator();
            }
            
        }

        private void _pftWorkflow_TestStop(object sender, ProductionInterfaceRequestEventArgs e)
        {
            OnTestStop(e);
        }

        public string GetCrcActual()
        {
            return _pftWorkflow?.CrcActual;
        }

        public string GetCrcPrevious()
        {
            return _pftWorkflow?.CrcPrevious;
        }

        /// <summary>
        /// These Handle methods relay to the workflow only when it is enabled;
        /// ApplyInterfaceSettings makes sure _pftWorkflow exists in that case.
        /// </summary>
        public void HandleTestFinishing(Test test)
        {
            if (!_pftSettings.EnablePftWorkflow)
                return;

            _pftWorkflow.HandleTestFinishing(test);
        }

        public bool HandleTestFinished(Test test, bool countEmptyTestsOnly)
        {
            if (!_pftSettings.EnablePftWorkflow)
                return false;

            return _pftWorkflow.HandleTestFinished(test, countEmptyTestsOnly);
        }

        public void HandleTestStarted(TestType testType)
        {
            if (!_pftSettings.EnablePftWorkflow)
                return;

            // Passes the configured CountEmptytestsOnly switch, while HandleTestFinished takes its
            // value from the caller.
            _pftWorkflow.HandleTestStarted(testType, _settings.CountEmptytestsOnly);
        }
        
        private void _pftWorkflow_ErrorOccured(object sender, ProductionInterfaceErrorEventArgs e)
        {
            OnErrorOccured(e);
        }

        private void _pftWorkflow_RequestAction(object sender, ProductionInterfaceActionEventArgs e)
        {
            OnRequestAction(e);
        }

        private void _pftWorkflow_ReadyStartTest(object sender, ReadyStartTestEventArgs e)
        {
            OnReadyStartTest(e);
        }

        public void ActionResponseReceived(ProductionInterfaceActionEventArgs response)
        {
            // While scans are outstanding, every dialog answer counts as a kit scan and never
            // reaches the workflow. Once the validator is emptied, stopped or dropped, dialog
            // answers go to the workflow again.
            if (response.RequestAction == RequestActions.DialogQuestion && KitValidator?.ValidationInProgress == true)
            {
                ResponseKitScan(response);
                return;
            }

            if (!_pftSettings.EnablePftWorkflow)
                return;

            _pftWorkflow.ActionResponseReceived(response);
        }

        #endregion

        #region KIT scanning

        private void ValidateKits(ReadyStartTestEventArgs e)
        {
            Logger.Log(LogLevels.Info, "Start kit validation", LogDestination.File);

            // A missing file raises a warning and the test is not started.
            if (!File.Exists(_settings.PathToKitMappingFile))
            {
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.Now, LogLevels.Warn, $"KIT file {_settings.PathToKitMappingFile} not found."));
                return;
            }

            // Only lines whose first field is the current order number count; more than one
            // match stops validation with a warning.
            var orders = new List<string>(File.ReadAllLines(_settings.PathToKitMappingFile)).Where(line => line == ScanContainer.OrderNumber || line.StartsWith(ScanContainer.OrderNumber + ",")).ToList();

            if (orders.Count > 1)
            {
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.Now, LogLevels.Warn, $"KIT file contains multiple lines starting with order {ScanContainer.OrderNumber}."));
                return;
            }

            if (!orders.Any())
            {
                Logger.Log(LogLevels.Info, $"Kit validation finished - no kits found for order {ScanContainer.OrderNumber}.", LogDestination.File);
                CheckStartTest(e, true);
                return;
            }

            // Fields split on commas, with empty ones dropped. Example: for order A123 the line
            // "A123,Box:K1,,K2" gives A123, Box:K1 and K2. A line starting "A1234," is not
            // matched, because the filter needs the comma right after the order number.
            string[] line = orders.FirstOrDefault()?.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);

            if(line == null)
            {
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.Now, LogLevels.Warn, $"KIT file has wrong format for line with order {ScanContainer.OrderNumber}."));
                return;
            }

            // A line holding only the order number means the order has no kits, so the start goes
            // ahead.
            if (line.Length < 2)
            {
                Logger.Log(LogLevels.Info, $"Kit validation finished - no more kits for order {ScanContainer.OrderNumber}.", LogDestination.File);
                CheckStartTest(e, true);
                return;
            }

            var kits = new List<KitScan>();

            int order = 1;
            foreach (string item in line.Skip(1))
            {
                // A colon separates name from value; with no colon the whole field is the value
                // and the name is empty. From the example above, Box:K1 becomes index 1, name Box,
                // value K1, and K2 becomes index 2 with no name.
                string[] kit = item.Split(":".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                if (kit.Length < 2)
                {
                    kits.Add(new KitScan(order, string.Empty, kit[0]));
                    order++;
                    continue;
                }
                kits.Add(new KitScan(order, kit[0], kit[1]));
                order++;
            }

            // Start must run before the first prompt, since RequestKitScan reads KitScanCount from
            // the validator.
            KitValidator.Start(e, kits);

            Logger.Log(LogLevels.Info, $"{kits.Count} Kits found for order {ScanContainer.OrderNumber}.", LogDestination.File);

            RequestKitScan(KitValidator.GetNextKitScan());
        }
        
        private void RequestKitScan(KitScan nextScan)
        {
            // A named kit is asked for by name; otherwise the prompt shows its position, such as
            // "scan 2 of 2" for K2. A null scan falls back to position 1.
            var msgText = $"Please perform KIT scan {nextScan?.Index ?? 1} of {KitValidator.KitScanCount}";

            if (nextScan != null && !string.IsNullOrEmpty(nextScan.Name))
            {
                msgText = $"Please scan {nextScan.Name}";
            }
            
            var msg = new DialogMessage
            {
                IsPassword = false,
                CancelationEnabled = true,
                Title = "KIT scan",
                Question = msgText
            };

            // The dialog allows cancelling; the operator's answer returns through
            // ActionResponseReceived.
            OnRequestAction(new ProductionInterfaceActionEventArgs(ClientId, RequestActions.DialogQuestion, null, new UserInteractionMessage(RequestActions.DialogQuestion, Helper.Serialize(msg))));
        }

        private void ResponseKitScan(ProductionInterfaceActionEventArgs response)
        {
            try
            {
                // Each of the four checks below logs, raises ErrorOccured and stops the validator
                // without starting the test. Only a new ready-to-start event begins validation
                // again.
                if (!Helper.TryDeserialize(response.Data.Data, out DialogMessage msg))
                {
                    var msgText = $"General data error in action response received with type {response.RequestAction}";
                    Logger.Log(LogLevels.Error, msgText, LogDestination.File);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.Now, LogLevels.Error, msgText));
                    KitValidator?.Stop();
                    return;
                }

                if (msg?.Result == false)
                {
                    const string msgText = "Kit scan was canceled";
                    Logger.Log(LogLevels.Error, msgText, LogDestination.File);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.Now, LogLevels.Error, msgText));
                    KitValidator?.Stop();
                    return;
                }
                
                var kitScanValue = msg?.InputValue;

                Logger.Log(LogLevels.Info, $"Received kit scan with value " + kitScanValue, LogDestination.File);

                // Takes the first pending kit whose value equals the scanned text. Values already
                // scanned are gone from Kits, so scanning one twice counts as not part of the
                // order.
                var kit = KitValidator.Kits.FirstOrDefault(ks => ks.Value == kitScanValue);
                
                if(kit == null)
                {
                    var msgText = $"Kit scan value {kitScanValue} is not part of order";
                    Logger.Log(LogLevels.Error, msgText, LogDestination.File);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.Now, LogLevels.Error, msgText));
                    KitValidator?.Stop();
                    return;
                }

                var expectedNextScan = KitValidator.GetNextKitScan();

                // Example: with kits 1 and 2 pending and sequence checking on, scanning kit 2
                // fails with "expected scan 1". With checking off, kit 2 is accepted and kit 1 is
                // asked for next.
                if (ValidateScanSequence && kit != expectedNextScan)
                {
                    var msgText = $"Wrong sequence of KIT scans. Received scan {kit.Index} but expected scan {expectedNextScan.Index}";
                    Logger.Log(LogLevels.Error, msgText, LogDestination.File);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.Now, LogLevels.Error, msgText));
                    KitValidator?.Stop();
                    return;
                }

                KitValidator.KitScanReceived(kit);

                if (KitValidator.Kits.Any())
                {
                    Logger.Log(LogLevels.Info, $"{KitValidator.Kits.Count} more kits to scan.", LogDestination.File);
                    RequestKitScan(KitValidator.GetNextKitScan());
                    return;
                }

                
                // The arguments stored by Start are reused, so the test starts with the values of
                // the original ready-to-start event.
                CheckStartTest(KitValidator.StartTestArgs, true);
            }
            catch (Exception ex)
            {
                // Unlike the checks above, an exception ends validation with a log entry only and
                // raises no ErrorOccured.
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                KitValidator?.Stop();
            }
        }

        #endregion

        private void CheckStartTest(ReadyStartTestEventArgs e, bool kitValidationFinished)
        {
            try
            {
                // Kit validation calls back with true when done, so this branch runs only on the
                // first pass.
                if (_settings.EnableKitValidation && !kitValidationFinished)
                {
                    ValidateKits(e);
                    return;
                }

                // Without the workflow the event is raised at once; with it, the workflow gets the
                // event and the current scan data.
                if (!_pftSettings.EnablePftWorkflow)
                {
                    OnReadyStartTest(e);
                    return;
                }

                _pftWorkflow.HandleTestStart(e, ScanContainer);
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so a failed start raises no error event.
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
        }

        protected override void ScanContainer_ReadyStartTest(object sender, ReadyStartTestEventArgs e)
        {
            CheckStartTest(e, false);
        }

        protected override void Dispose(bool disposing)
        {
            if (_pftWorkflow != null)
            {
                _pftWorkflow.ReadyStartTest -= _pftWorkflow_ReadyStartTest;
                _pftWorkflow.RequestAction -= _pftWorkflow_RequestAction;
                _pftWorkflow.ErrorOccured -= _pftWorkflow_ErrorOccured;
                _pftWorkflow.TestStop -= _pftWorkflow_TestStop;
                _pftWorkflow = null;
            }

            base.Dispose(disposing);
        }

        protected override bool DoUpdate(ProductionServerUpdate update, out string error, out bool disconnected)
        {
            error = string.Empty;
            disconnected = false;

            // Always reports success, with no error and no disconnect.
            return true;
        }
    }
}
