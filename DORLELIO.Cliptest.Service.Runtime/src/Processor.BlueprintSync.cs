/*
 * Sends a client's test to that client's processor as a serialized sync message, then pauses that
 * processor's further blueprint-data sends for a delay. If no processor matches the ID, or the
 * test lookup returns null, the method logs and sends nothing.
 */
using FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Linq;

namespace DORLELIO.Cliptest.Service.Runtime
{
	public partial class Processor : IDisposable
	{
		private async void SendBlueprintData(string clientId)
		{
			try
			{
				// FirstOrDefault takes the first processor whose ID matches, so any duplicates
				// after it are ignored.
				ClientProcessor clientProcessor = _clientProcessors.FirstOrDefault(client => client.ClientId == clientId);
				if (clientProcessor == null)
				{
					string text = FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(11286) + clientId + FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(25728);
					DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Error, text, LogDestination.Service);
					return;
				}

				Test test = _testProvider.GetTest(clientId);
				if (test == null)
				{
					DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Warn, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(25780) + clientId, LogDestination.Service);
					return;
				}

				clientProcessor.SendDataToClient(new DataContainer(ProcessActions.SendBlueprintData, DORLELIO.Cliptest.Base.Misc.Helper.Serialize(new SyncMessage
				{
					Test = test
				}, false), new ResultMessage(ResultCode.Success)));
				// Raises the shared setting in place, so a configured 100 becomes 250 and stays
				// 250 for later calls, while 400 is kept.
				if (_settings.ClientCommunicationDelayMs < 250)
				{
					_settings.ClientCommunicationDelayMs = 250;
				}
				clientProcessor.PauseSendMessages(TimeSpan.FromMilliseconds(_settings.ClientCommunicationDelayMs), ProcessActions.SendBlueprintData);
			}
			catch (Exception exception)
			{
				// Exceptions are logged as fatal here rather than escaping the async void method.
				DORLELIO.Cliptest.Base.Misc.Logger.Log(LogLevels.Fatal, exception, LogDestination.Service);
			}
		}
	}
}
