namespace DORLELIO.Cliptest.Interface.R2D2
{
    /// <summary>
    /// Klasse die jeden Arbeitsplatz vollständig abhandeln kann.
    /// </summary>
    public class WorkplaceHandler
    {
        public string ClientId { get; private set; }
        public string Workplace => Settings?.Processing.Workplace;

        public DORLELIO.Cliptest.Base.ClientSettings.ClientSettings Settings { get; private set; }

        public DORLELIO.Cliptest.Base.DataTypes.ClientScanContainer ScanContainer { get; private set; }

        public string LabelEt { get; set; }

        public int LabelCount { get; set; }

        /// <summary>
        /// Wird aufgerufen, wenn vom Basis-Programm das gleiche Ereignis ausgelöst wird.
        /// </summary>
        public event System.EventHandler<DORLELIO.Cliptest.Base.Events.ReadyStartTestEventArgs> ReadyStartTest;

        protected void OnReadyStartTest(DORLELIO.Cliptest.Base.Events.ReadyStartTestEventArgs e)
        {
            ReadyStartTest?.Invoke(this, e);
        }

        public WorkplaceHandler(string clientId, DORLELIO.Cliptest.Base.ClientSettings.ClientSettings settings)
        {
            ClientId = clientId;
            Settings = settings;
            ScanContainer = new DORLELIO.Cliptest.Base.DataTypes.ClientScanContainer(settings.ScannerMessageConfiguration);
            ScanContainer.ReadyStartTest += ScanContainer_ReadyStartTest;
        }

        /// <summary>
        /// Leitet das Ereignis vom Container (Basis) weiter.
        /// </summary>
        private void ScanContainer_ReadyStartTest(object sender, DORLELIO.Cliptest.Base.Events.ReadyStartTestEventArgs e)
        {
            OnReadyStartTest(e);
        }

        public void UpdateSettings(DORLELIO.Cliptest.Base.ClientSettings.ClientSettings clientSetting)
        {
            Settings = clientSetting;
            ScanContainer.UpdateConfiguration(clientSetting.ScannerMessageConfiguration);
        }
    }
}
