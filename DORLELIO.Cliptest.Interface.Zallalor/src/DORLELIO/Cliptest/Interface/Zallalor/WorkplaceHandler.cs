/*
 * Ties one client id to its client settings and to a scan container built from their scanner
 * message configuration, and re-raises the container's ReadyStartTest event as its own, with this
 * handler as sender. UpdateSettings swaps the settings and pushes the new scanner configuration
 * into that same container.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Interface.Zallalor.Model.Request.V_0_1;
using System;

namespace DORLELIO.Cliptest.Interface.Zallalor
{
	public class WorkplaceHandler
	{
		#region Properties

		public string ClientId { get; private set; }

		/// <summary>
		/// A null Settings yields null here, but the constructor needs non-null settings because it
		/// reads their scanner configuration.
		/// </summary>
		public string Workplace => Settings?.Processing.Workplace;

		public ClientSettings Settings { get; private set; }

		public ClientScanContainer ScanContainer { get; private set; }

		public workingData WorkingData { get; set; }

		public Test PreviousClipTest { get; set; }

		#endregion

		#region Events

		public event EventHandler<ReadyStartTestEventArgs> ReadyStartTest;

		#endregion

		#region Protected Methods

		protected void OnReadyStartTest(ReadyStartTestEventArgs e)
		{
			ReadyStartTest?.Invoke(this, e);
		}
		#endregion

		#region Constructors
		public WorkplaceHandler(string clientId, ClientSettings settings)
		{
			ClientId = clientId;
			Settings = settings;

			ScanContainer = new ClientScanContainer(settings.ScannerMessageConfiguration);
			// Subscribed once, and UpdateSettings keeps the same container, so forwarding
			// continues across settings changes.
			ScanContainer.ReadyStartTest += ScanContainer_ReadyStartTest;
		}


		#endregion

		#region Event Handlers
		private void ScanContainer_ReadyStartTest(object sender, ReadyStartTestEventArgs e)
		{
			OnReadyStartTest(e);
		}
		#endregion

		#region Public Methods
		public void UpdateSettings(ClientSettings clientSetting)
		{
			Settings = clientSetting;
			ScanContainer.UpdateConfiguration(clientSetting.ScannerMessageConfiguration);
		}

		#endregion
	}
}
