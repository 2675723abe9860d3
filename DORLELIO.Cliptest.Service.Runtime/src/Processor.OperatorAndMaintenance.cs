/*
 * Handles operator changes, maintenance mode and a few data lookups for the service's Processor.
 * Setting maintenance mode detaches and disposes the clip receiver and the event manager, and
 * resetting it rebuilds both from _appConfig, so the two calls work as a pair. Each call does
 * nothing to a part that is already in the wanted state. Operator changes and skips are routed by
 * client ID through the test processor and the production server, while clip-log and test-data
 * queries go straight to the master data processor.
 */
#region Using Directives

using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Licensing.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace DORLELIO.Cliptest.Service.Runtime
{
    public partial class Processor : IDisposable
    {
		#region Methods

		#region Public

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OperatorChanged(ClientProcessor client, string newOperator)
		{
			// Counters are sent before any check, so the client gets fresh user and client
			// counters even when no test is updated, including when newOperator is null or empty.
			client.SendCounter(_masterdataProcessor.GetUserCounter(client.ClientId, newOperator), _masterdataProcessor.GetClientCounter(client.ClientId));

			var test = _testProcessor.GetTest(client.ClientId);

			// Only a test whose ClientId matches this client gets the new operator; in any other
			// case the method ends once the counters are sent.
			if (test == null || !test.ClientId.Equals(client.ClientId))
			{
				return;
			}

			if (string.IsNullOrEmpty(newOperator))
			{
				return;
			}

			test.Operator = newOperator;

			_productionServer?.OperatorChanged(client.ClientId, newOperator);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMaintainanceMode()
		{
			// The flag is raised before teardown begins, so it is already set while the receiver
			// and event manager are being disposed.
			IsMaintainanceMode = true;

			do
			{
				if (_receiverProcessor == null)
				{
					break;
				}

				do
				{
					if (_testProcessor.CountRunningTests() <= 0)
					{
						break;
					}

					// Running tests only cause a warning; the receiver is still torn down.
					Logger.Log(LogLevels.Warn, "Setting maintainance mode while tests are running! This can result in unexpected behavior!");
				} while (false);

				// Handlers are unhooked before Dispose, so the disposed receiver keeps no
				// references to this Processor or the master data processor.
				_receiverProcessor.FilteredClipReceived -= Receiver_ClipChanged;

				if (_masterdataProcessor != null)
				{
					_receiverProcessor.WriteClipStatus -= _masterdataProcessor._receiverProcessor_WriteClipStatus;
				}

				_receiverProcessor.Dispose();
				_receiverProcessor = null;
			} while (false);

			// The event manager is disposed even when there was no receiver to remove.
			_eventManager?.Dispose();
			_eventManager = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetMaintainanceMode()
		{
			do
			{
				// An existing receiver is kept, so repeated calls neither create a second receiver
				// nor subscribe the handlers twice.
				if (_receiverProcessor != null)
				{
					break;
				}

				_receiverProcessor = new ReceiverProcessor();
				_receiverProcessor.FilteredClipReceived += Receiver_ClipChanged;

				do
				{
					if (_masterdataProcessor == null)
					{
						break;
					}

					_receiverProcessor.WriteClipStatus += _masterdataProcessor._receiverProcessor_WriteClipStatus;
				} while (false);

				// The new receiver takes its settings from _appConfig.Receivers and its clips from
				// GetClipList.
				_receiverProcessor?.UpdateSettings(_appConfig.Receivers);
				_receiverProcessor?.SetNewClipList(GetClipList());
			} while (false);

			do
			{
				// An event manager is created only when IsEventingLicensed is true and none exists
				// yet.
				if (!EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsEventingLicensed)
				{
					break;
				}

				if (_eventManager != null)
				{
					break;
				}

				_eventManager = new EventManager();
				_eventManager?.UpdateSettings(_appConfig.FeatureProviderConfigurations, _appConfig.EventActionLinkConfigurations);
			} while (false);

			// The flag is cleared only after the receiver and event manager have been rebuilt.
			IsMaintainanceMode = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Task<IEnumerable<ADAT_TestData>> GetAdatTestData(DateTime? from, DateTime? to, CancellationToken cancellationToken, IProgress<(int read, int count)> progress)
		{
			return _masterdataProcessor.GetAdatTestData(from, to, cancellationToken, progress);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<IEnumerable<ClipLog>> GetClipLog(DateTime from, DateTime to, CancellationToken cancellationToken, IProgress<(int read, int count)> progress)
		{
			return await _masterdataProcessor.GetClipLog(from, to, cancellationToken, progress).ConfigureAwait(false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReceiverProcessor GetReceiverProcessor()
		{
			// Returns null while maintenance mode has removed the receiver.
			return _receiverProcessor;
		}

		#endregion Public

		#region Private

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void NotifyAllClients()
		{
			try
			{
				Logger.Log(LogLevels.Info, $"NotifyAllClients: Sending service notification to {_clientProcessors.Count} connected clients.");

				// An exception from one client ends the loop, so the clients after it get no
				// notification; the error is only logged.
				foreach (ClientProcessor client in _clientProcessors)
				{
					client.SendClientMessage(ResultCode.rcOK, "Service notification", ProcessActions.paSERVICE_NOTIFICATION);
				}
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool InvokeSkipTest(string clientId, string replacementCode)
		{
			if (_clientProcessors.FirstOrDefault(cli => cli.ClientId.Equals(clientId)) == null)
			{
				Logger.Log(LogLevels.Error, "InvokeSkipTest: Can't skip unknown client: " + clientId);
				return false;
			}

			// Only the skip of a running test returns true; every other path returns false.
			if (_testProcessor.IsTestRunningForClient(clientId))
			{
				var test = _testProcessor.GetTest(clientId);

				if (test == null)
				{
					Logger.Log(LogLevels.Warn, "InvokeSkipTest: No test found for " + clientId);
					return false;
				}

				test.Skip();
				return true;
			}

			// With no running test, a non-empty replacementCode is still reported to the
			// production server as skipped, but the method returns false.
			if (!string.IsNullOrEmpty(replacementCode))
			{
				_productionServer.QuitHeadRequestNIO(replacementCode, ProductionInterfaceProcessStatus.pisSKIPPED);
			}

			Logger.Log(LogLevels.Warn, "InvokeSkipTest: Counted skip for " + clientId + " without a running test!");

			return false;
		}

		#endregion Private

		#endregion Methods
	}
}
