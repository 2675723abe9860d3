/*
 * Holds the per-client state for one workplace: its settings, process id and state, the current
 * request, the clips to test, the scan container and any pending export test. The handler forwards
 * the scan container's ReadyStartTest event to its own subscribers. UpdateSettings keeps the
 * settings and the scanner configuration in step.
 */
using System;
using System.Collections.Generic;

using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.XMLExport;

namespace DORLELIO.Cliptest.Interface.DRARIVEX4
{
    public enum ProcessStates
    {
        Idle,
        StartRequested,
        StartConfirmed,
        InProcess,
        CompleteRequested
    }

    public class WorkplaceHandler
    {
        public string ClientId { get; private set; }
        /// <summary>
        /// This is derived from Settings on each read, so it is null while Settings is null.
        /// </summary>
        public string Workplace { get => Settings?.Processing.Workplace; }
        public string ProcessId { get; set; }
        public ProcessStates State { get; set; }
        public ClientSettings Settings { get; private set; }
        public ProductionInterfaceRequest Request { get; set; }
        public IEnumerable<KeyValuePair<string, int>> ClipsToTest { get; set;}
        public ClientScanContainer ScanContainer { get; private set; }
        public ExportTest ExportTest { get; set; }

        public event EventHandler<ReadyStartTestEventArgs> ReadyStartTest;

        protected void OnReadyStartTest(ReadyStartTestEventArgs e)
        {
            ReadyStartTest?.Invoke(this,e);
        }

        /// <summary>
        /// settings is dereferenced at once, so a null value throws here. The event subscription on
        /// the container is made only in this constructor.
        /// </summary>
        public WorkplaceHandler(string clientId, ClientSettings settings)
        {
            ClientId = clientId;
            Settings = settings;
            ScanContainer = new ClientScanContainer(settings.ScannerMessageConfiguration);
            ScanContainer.ReadyStartTest += ScanContainer_ReadyStartTest;
            ClipsToTest = new List<KeyValuePair<string,int>>();
            Request = new ProductionInterfaceRequest();
        }

        private void ScanContainer_ReadyStartTest(object sender, ReadyStartTestEventArgs e)
        {
            OnReadyStartTest(e);
        }

        /// <summary>
        /// Replacing Settings alone would leave the scan container on the old scanner
        /// configuration, so both are updated together.
        /// </summary>
        public void UpdateSettings(ClientSettings clientSetting)
        {
            Settings = clientSetting;
            ScanContainer.UpdateConfiguration(clientSetting.ScannerMessageConfiguration);
        }
    }
}
