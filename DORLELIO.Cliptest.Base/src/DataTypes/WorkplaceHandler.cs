using System;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.DataTypes
{
    /// <summary>
    /// A test update that a production interface passes to the handler of the test's workplace.
    /// </summary>
    public partial class ProductionServerUpdate
    {
        public Test Test { get; set; }

        public ProductionServerUpdate(Test test)
        {
            Test = test;
        }
    }

    /// <summary>
    /// Shared base of the production interfaces' per-workplace handlers: the client's settings and scan
    /// container, the workplace's process state, and the events the interface forwards to the service.
    /// Subclasses apply their interface settings and send a test update to their MES in DoUpdate.
    /// </summary>
    public abstract partial class WorkplaceHandler : IDisposable
    {
        public string ClientId { get; private set; }
        public string Workplace => Settings?.Processing.Workplace;
        public Base.ClientSettings.ClientSettings Settings { get; private set; }
        public ClientScanContainer ScanContainer { get; private set; }
        public string OperatorName { get; set; }
        public ProcessStates State { get; set; }
        public string ProcessId { get; set; }
        public ProductionInterfaceRequest Request { get; set; }
        public ExportTest ExportTest { get; set; }
        public Test LatestClipTest { get; set; }
        public Test LatestEmptyTest { get; set; }

        public event EventHandler<ReadyStartTestEventArgs> ReadyStartTest;
        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStart;
        public event EventHandler<ProductionInterfaceErrorEventArgs> ErrorOccured;
        public event EventHandler<ProductionInterfaceStateEventArgs> ConnectionEstablishedChanged;
        public event EventHandler<ProductionInterfaceActionEventArgs> RequestAction;

        protected void OnReadyStartTest(ReadyStartTestEventArgs e) => ReadyStartTest?.Invoke(this, e);
        protected void OnTestStart(ProductionInterfaceRequestEventArgs e) => TestStart?.Invoke(this, e);
        protected void OnErrorOccured(ProductionInterfaceErrorEventArgs e) => ErrorOccured?.Invoke(this, e);
        protected void OnConnectionEstablishedChanged(ProductionInterfaceStateEventArgs e) => ConnectionEstablishedChanged?.Invoke(this, e);
        protected void OnRequestAction(ProductionInterfaceActionEventArgs e) => RequestAction?.Invoke(this, e);

        protected WorkplaceHandler(string clientId, Base.ClientSettings.ClientSettings settings)
        {
            ClientId = clientId;
            Settings = settings;
            ScanContainer = new ClientScanContainer(settings.ScannerMessageConfiguration);
            ScanContainer.ReadyStartTest += ScanContainer_ReadyStartTest;
            Request = new ProductionInterfaceRequest();
        }

        protected virtual void ScanContainer_ReadyStartTest(object sender, ReadyStartTestEventArgs e)
        {
            OnReadyStartTest(e);
        }

        public void UpdateSettings(Base.ClientSettings.ClientSettings clientSetting)
        {
            Settings = clientSetting;
            ScanContainer.UpdateConfiguration(clientSetting.ScannerMessageConfiguration);
        }

        public abstract void ApplyInterfaceSettings(SettingsBase settings);

        /// <summary>
        /// Sends the update to the interface's server; false with the error when that failed, disconnected when the
        /// server could not be reached.
        /// </summary>
        protected abstract bool DoUpdate(ProductionServerUpdate update, out string error, out bool disconnected);

        /// <summary>
        /// Runs DoUpdate; a failure is raised as ErrorOccured, a lost connection as ConnectionEstablishedChanged.
        /// </summary>
        public bool Update(ProductionServerUpdate update)
        {
            var ok = DoUpdate(update, out var error, out var disconnected);
            if (!ok)
            {
                Misc.Logger.Log(LogLevels.Error, $"[{Workplace}] Update of test failed: {error}", LogDestination.File);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(ClientId, DateTime.UtcNow, LogLevels.Error, error));
            }
            if (disconnected)
            {
                OnConnectionEstablishedChanged(new ProductionInterfaceStateEventArgs(false));
            }
            return ok;
        }

        /// <summary>
        /// Answer of the operator to an action this handler requested; the base requests none.
        /// </summary>
        public virtual void ActionResponseReceived(ProductionInterfaceActionEventArgs response)
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && ScanContainer != null)
            {
                ScanContainer.ReadyStartTest -= ScanContainer_ReadyStartTest;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
