/*
 * Coordinates test starts for one client. When the scan container reports it is ready to start a
 * test, CheckStartTest can first run a kit validation dialog built from a comma-separated mapping
 * file. It then either raises ReadyStartTest itself or hands the start to the PFT workflow
 * together with the scan container. The four workflow events are re-raised unchanged, and test
 * lifecycle calls are forwarded to the workflow only while it is enabled. Dialog replies come back
 * through ActionResponseReceived, which sends them to kit validation while it is in progress and
 * otherwise to the workflow.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interface.ZALTATEC.PftWorkflow;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DORLELIO.Cliptest.Interface.ZALTATEC
{
    public class WorkplaceHandler : IDisposable
    {

        public string ClientId { get; private set; }
        /// <summary>
        /// Returns null while Settings is null.
        /// </summary>
        public string Workplace => Settings?.Processing.Workplace;
        public ClientSettings Settings { get; private set; }
        public ClientScanContainer ScanContainer { get; private set; }
        public Test LatestClipTest { get; set; }
        public Test LatestEmptyTest { get; set; }

        public DateTime Created { get; private set; }
        public DateTime TimeOrderScan { get; set; }

        /// <summary>
        /// Becomes false after Dispose, because Dispose sets the workflow reference to null.
        /// </summary>
        public bool IsBusy => _pftSettings.EnablePftWorkflow && _pftWorkflow != null && _pftWorkflow.StartInProgress;

        public event EventHandler<ProductionInterfaceErrorEventArgs> ErrorOccured;

        private void OnErrorOccured(ProductionInterfaceErrorEventArgs e) => ErrorOccured?.Invoke(this, e);

        public event EventHandler<ProductionInterfaceActionEventArgs> RequestAction;
        protected void OnRequestAction(ProductionInterfaceActionEventArgs e) => RequestAction?.Invoke(this, e);

        public event EventHandler<ReadyStartTestEventArgs> ReadyStartTest;
        protected void OnReadyStartTest(ReadyStartTestEventArgs e) => ReadyStartTest?.Invoke(this, e);

        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStop;
        private void OnTestStop(ProductionInterfaceRequestEventArgs e) => TestStop?.Invoke(this, e);


        public KitValidator KitValidator { get; private set; }

        /// <summary>
        /// Both settings objects are captured once in the constructor. UpdateSettings does not
        /// replace them, so the kit validation and workflow switches keep their values for the life
        /// of the handler.
        /// </summary>
        private Settings _settings;
        private PftWorkflowSettings _pftSettings;
        private PftWorkflow.PftWorkflow _pftWorkflow;
        /// <summary>
        /// When true, kits must be scanned in the order GetNextKitScan returns them. When false,
        /// any remaining kit of the order is accepted.
        /// </summary>
        public bool ValidateScanSequence { get; set; }

        public WorkplaceHandler(string clientId, ClientSettings clientSettings, Settings settings)
        {
            ClientId = clientId;
            Settings = clientSettings;

            ScanContainer = new ClientScanContainer(clientSettings.ScannerMessageConfiguration);
            // This subscription is the only entry into CheckStartTest, and from there into kit
            // validation and the workflow start.
            ScanContainer.ReadyStartTest += ScanContainer_ReadyStartTest;

            this.Created = DateTime.Now;
            TimeOrderScan = DateTime.MinValue;

            _pftSettings = settings.PftWorkflowSettings;
            _settings = settings;

            // The workflow instance is created only when the flag is set. Each forwarding method
            // below checks the same flag before it dereferences _pftWorkflow.
            if (_pftSettings.EnablePftWorkflow)
            {
                _pftWorkflow = new PftWorkflow.PftWorkflow(_pftSettings, clientId);
                _pftWorkflow.ReadyStartTest += _pftWorkflow_ReadyStartTest;
                _pftWorkflow.RequestAction += _pftWorkflow_RequestAction;
                _pftWorkflow.ErrorOccured += _pftWorkflow_ErrorOccured;
                _pftWorkflow.TestStop += _pftWorkflow_TestStop;
            }

            // The KitValidator is created only under EnableKitValidation. CheckStartTest checks
            // the same setting before it calls ValidateKits, which uses the validator.
            if (_settings.EnableKitValidation)
            {
                KitValidator = new KitValidator();
            }
        }

        private void _pftWorkflow_TestStop(object sender, ProductionInterfaceRequestEventArgs e)
        {
            OnTestStop(e);
        }

        public void HandleTestFinishing(Test test)
        {
            if (!_pftSettings.EnablePftWorkflow)
            {
                return;
            }

            _pftWorkflow.HandleTestFinishing(test);
        }
        /// <summary>
        /// Returns false without the workflow; otherwise returns whatever the workflow decides for
        /// the finished test.
        /// </summary>
        public bool HandleTestFinished(Test test, bool countEmptyTestsOnly)
        {
            if (!_pftSettings.EnablePftWorkflow)
            {
                return false;
            }

            return _pftWorkflow.HandleTestFinished(test, countEmptyTestsOnly);
        }

        public void HandleTestStarted(TestType testType)
        {
            if (!_pftSettings.EnablePftWorkflow)
            {
                return;
            }

            // The empty-tests-only switch is taken from the global settings rather than from the
            // caller.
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

        /// <summary>
        /// A UserDialog reply is consumed by kit validation only while a validation is running. Any
        /// other reply, or a dialog reply outside validation, goes to the workflow when it is
        /// enabled and is otherwise dropped.
        /// </summary>
        public void ActionResponseReceived(ProductionInterfaceActionEventArgs response)
        {
            // handle kit validation if it is in progress
            if (response.RequestAction == RequestActions.UserDialog && KitValidator != null && KitValidator.ValidationInProgress)
            {
                ResponseKitScan(response);
                return;
            }

            // process event if pft workflow is enabled
            if (!_pftSettings.EnablePftWorkflow) return;
            _pftWorkflow.ActionResponseReceived(response);
        }

        #region kit validation


        /// <summary>
        /// Expects lines shaped as order,kit,kit,..., where each kit is either value or name:value.
        /// For order A100, the line A100,Cap:K1,K2 yields kit 1 (name Cap, value K1) and kit 2 (no
        /// name, value K2). A missing file or duplicate order lines raise an error, and the test is
        /// not started.
        /// </summary>
        private void ValidateKits(ReadyStartTestEventArgs e)
        {
            Logger.Log(LogLevels.Info, "Start kit validation", LogDestination.File);

            if (!File.Exists(_settings.PathToKitMappingFile))
            {
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.Now, LogLevels.Error, $"KIT file {_settings.PathToKitMappingFile} not found."));
                return;
            }

            var fileContent = new List<string>(File.ReadAllLines(_settings.PathToKitMappingFile));
            // Lines are matched on the whole first comma-separated field, so an order number that
            // is a prefix of a longer one does not match that line.
            var lines = fileContent.Where(line => line == ScanContainer.OrderNumber || line.StartsWith(ScanContainer.OrderNumber + ",")).ToList();

            if (lines.Count > 1)
            {
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.Now, LogLevels.Error, $"KIT file contains multiple lines starting with order {ScanContainer.OrderNumber}."));
                return;
            }
            
            // With no line for the order there is nothing to scan. Passing kitValidationFinished
            // true makes CheckStartTest skip validation and go straight to the start.
            if (!lines.Any())
            {
                Logger.Log(LogLevels.Info, $"Kit validation finished - no kits found for order {ScanContainer.OrderNumber}.", LogDestination.File);

                CheckStartTest(e, kitValidationFinished: true);
                return;
            }

            var line = lines.FirstOrDefault();
            // Empty fields are dropped, so A100,,K1 yields two values and A100, yields only the
            // order field.
            var kitValues = line?.Split(new [] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (kitValues == null)
            {
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.Now, LogLevels.Error, $"KIT file has wrong format for line with order {ScanContainer.OrderNumber}."));
                return;
            }

            // Only the order field is present, so the order has no kits and the test proceeds.
            if (kitValues.Length < 2)
            {
                Logger.Log(LogLevels.Info, $"Kit validation finished - no more kits for order {ScanContainer.OrderNumber}.", LogDestination.File);

                CheckStartTest(e, kitValidationFinished: true);
                return;
            }
           
            var kits = new List<KitScan>();
            // Kit indexes start at 1 to match the "scan N of M" wording shown to the user.
            var index = 1;
            foreach (var kitValue in kitValues.Skip(1))
            {
                // Splitting on a colon keeps the first two parts as name and value; a:b:c gives
                // name a and value b, and the rest is ignored. A kit without a colon gets an empty
                // name.
                var kitValueParts = kitValue.Split(":".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (kitValueParts.Length < 2)
                {
                    kits.Add(new KitScan(index, string.Empty, kitValueParts[0]));
                    index++;
                }
                else
                {
                    kits.Add(new KitScan(index, kitValueParts[0], kitValueParts[1]));
                    index++;
                }
            }

            // Start receives the original start arguments. ResponseKitScan later reads them back
            // as StartTestArgs to continue the test after the last kit is scanned.
            KitValidator.Start(e, kits);
            Logger.Log(LogLevels.Info, $"{kits.Count} Kits found for order {ScanContainer.OrderNumber}.", LogDestination.File);
            RequestKitScan(KitValidator.GetNextKitScan());
        }

        private void RequestKitScan(KitScan nextScan)
        {
            // Falls back to index 1 when no kit is given. The kit name, when present, replaces the
            // numbered prompt.
            var scanMessage = $"Please perform KIT scan {(nextScan?.Index ?? 1)} of {KitValidator.KitScanCount}";
            if (nextScan != null && !string.IsNullOrEmpty(nextScan.Name))
            {
                scanMessage = $"Please scan {nextScan.Name}";
            }

            var data = new DialogMessage()
            {
                IsPassword = false, CancelationEnabled = true, Title = "KIT scan", Question = scanMessage
            };

            // The answer to this dialog returns through ActionResponseReceived and is handled by
            // ResponseKitScan while the validation is in progress.
            OnRequestAction(new ProductionInterfaceActionEventArgs(
                ClientId, RequestActions.UserDialog, null,
                new UserInteractionMessage(RequestActions.UserDialog, Helper.Serialize(data, false))));
        }

        /// <summary>
        /// Each failure stops the validator, and the test is not started: unreadable data, cancel,
        /// an unknown value, a wrong sequence, or an exception. Stopping also makes later dialog
        /// replies bypass this method. A good scan either prompts for the next kit or continues the
        /// start.
        /// </summary>
        private void ResponseKitScan(ProductionInterfaceActionEventArgs response)
        {
            try
            {
                // get response data
                if (!Helper.TryDeserialize<DialogMessage>(response.Data.Data, out var data))
                {
                    var message = $"General data error in action response received with type {response.RequestAction}";
                    Logger.Log(LogLevels.Warn, message, LogDestination.File);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.Now, LogLevels.Warn, message));
                    KitValidator?.Stop();
                    return;
                }

                // check if kit scan was canceled
                if (data?.Result == false)
                {
                    var message = "Kit scan was canceled";
                    Logger.Log(LogLevels.Warn, message, LogDestination.File);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.Now, LogLevels.Warn, message));
                    KitValidator?.Stop();
                    return;
                }

                // get kit scan value
                var kitScanValue = data?.InputValue;
                Logger.Log(LogLevels.Info, $"Received kit scan with value {kitScanValue}", LogDestination.File);

                // find kit scan
                var kitScan = KitValidator.Kits.FirstOrDefault(ks => ks.Value == kitScanValue);

                // validate kit scan
                if (kitScan == null)
                {
                    var message = $"Kit scan value {kitScanValue} is not part of order";
                    Logger.Log(LogLevels.Warn, message, LogDestination.File);
                    OnErrorOccured(
                        new ProductionInterfaceErrorEventArgs(ClientId, DateTime.Now, LogLevels.Warn, message));
                    KitValidator?.Stop();
                    return;
                }

                // is scan in correct sequence
                var expectedKitScan = KitValidator.GetNextKitScan();
                // The comparison is by reference against the kit that GetNextKitScan returns, so
                // it depends on the validator handing out the same KitScan instances stored in
                // Kits.
                if (ValidateScanSequence && kitScan != expectedKitScan)
                {
                    var message = $"Wrong sequence of KIT scans. Received scan {kitScan.Index} but expected scan {expectedKitScan.Index}";
                    Logger.Log(LogLevels.Warn, message, LogDestination.File);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.Now, LogLevels.Warn, message));
                    KitValidator?.Stop();
                    return;
                }

                // remove kit scan from open kits
                KitValidator.KitScanReceived(kitScan);

                // request next kit scan or finish validation
                if (KitValidator.Kits.Any())
                {
                    Logger.Log(LogLevels.Info, $"{KitValidator.Kits.Count} more kits to scan.", LogDestination.File);
                    
                    var newRequest = KitValidator.GetNextKitScan();
                    RequestKitScan(newRequest);
                }
                else
                {
                    // Passing kitValidationFinished true keeps CheckStartTest from starting a
                    // second validation for the same order.
                    CheckStartTest(KitValidator.StartTestArgs, kitValidationFinished: true);
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception, LogDestination.File);
                KitValidator?.Stop();
            }
        }
        #endregion


        /// <summary>
        /// Called twice when kit validation is on. The scan container calls it with false, which
        /// only starts validation, and the finished validation calls it with true, which performs
        /// the start. Exceptions are logged and swallowed so they do not propagate back into the
        /// caller that raised the event.
        /// </summary>
        private void CheckStartTest(ReadyStartTestEventArgs e, bool kitValidationFinished)
        {
            try
            {
                if (_settings.EnableKitValidation && !kitValidationFinished)
                {
                    ValidateKits(e);
                    return;
                }

                if (!_pftSettings.EnablePftWorkflow)
                {
                    OnReadyStartTest(e);
                }
                else
                {
                    _pftWorkflow.HandleTestStart(e, ScanContainer);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
        }

        private void ScanContainer_ReadyStartTest(object sender, ReadyStartTestEventArgs e)
        {
            CheckStartTest(e, false);
        }
        
        /// <summary>
        /// Only the client settings and the scanner configuration change here. The workflow and kit
        /// validation switches stay as they were at construction.
        /// </summary>
        public void UpdateSettings(ClientSettings clientSetting)
        {
            this.Settings = clientSetting;

            // update scanner message configuration
            ScanContainer.UpdateConfiguration(clientSetting.ScannerMessageConfiguration);
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Detaches every handler so the scan container and the workflow stop calling into this
        /// instance, then drops both references. The disposedValue flag makes repeated calls do
        /// nothing. KitValidator is left untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (ScanContainer != null)
                    {
                        ScanContainer.ReadyStartTest -= ScanContainer_ReadyStartTest;
                        ScanContainer = null;
                    }

                    if (_pftWorkflow != null)
                    {
                        _pftWorkflow.ReadyStartTest -= _pftWorkflow_ReadyStartTest;
                        _pftWorkflow.RequestAction -= _pftWorkflow_RequestAction;
                        _pftWorkflow.ErrorOccured -= _pftWorkflow_ErrorOccured;
                        _pftWorkflow.TestStop -= _pftWorkflow_TestStop;

                        _pftWorkflow = null;
                    }
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
