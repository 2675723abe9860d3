/*
 * Wraps one client's settings and scan container, re-raising the container's ready-to-test event
 * as its own. The constructor builds the container from the settings' scanner message
 * configuration and subscribes to it. UpdateSettings swaps the settings and reconfigures that same
 * container rather than replacing it.
 */
using System;
using System.Collections.Generic;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.Events;

namespace DORLELIO.Cliptest.Interface.Standalone
{
    public class WorkplaceHandler
    {
        public string ClientId { get; private set; }
        /// <summary>
        /// Read from the current Settings on every access, so it follows UpdateSettings; only a
        /// null Settings is guarded.
        /// </summary>
        public string Workplace => Settings?.Processing.Workplace;
        public ClientSettings Settings { get; private set; }
        public ProductionInterfaceRequest Request { get; set; }
        public IEnumerable<int> ClipsToTest { get; set; }
        public ClientScanContainer ScanContainer { get; private set; }

        public event EventHandler<ReadyStartTestEventArgs> ReadyStartTest;
        protected void OnReadyStartTest(ReadyStartTestEventArgs e)
        {
            ReadyStartTest?.Invoke(this, e);
        }

        public WorkplaceHandler(string clientId, ClientSettings settings)
        {
            ClientId = clientId;
            Settings = settings;

            // A null settings argument fails here.
            ScanContainer = new ClientScanContainer(settings.ScannerMessageConfiguration);
            ScanContainer.ReadyStartTest += ScanContainer_ReadyStartTest;
            ClipsToTest = new List<int>();
            Request = new ProductionInterfaceRequest();
        }

        private void ScanContainer_ReadyStartTest(object sender, ReadyStartTestEventArgs e)
        {
            // Re-raised with this handler as sender, not the container.
            OnReadyStartTest(e);
        }

        public void UpdateSettings(ClientSettings clientSetting)
        {
            Settings = clientSetting;
            // The container is kept, so the constructor's subscription stays attached.
            ScanContainer.UpdateConfiguration(clientSetting.ScannerMessageConfiguration);
        }


    }
}
