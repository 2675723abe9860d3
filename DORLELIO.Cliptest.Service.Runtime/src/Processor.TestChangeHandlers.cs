/*
 * Reacts to test lifecycle events on the Processor. A test change goes to the owning client first;
 * then, unless the test is in live mode, a running test registers board usage and a finished test
 * goes through ProcessEndedTest for exports, clip and error logs and counters. Clip list exchanges
 * are applied and pushed to the receiver, or deferred through _clipListRefreshPending while tests
 * run without the master data extension licence, and ProcessEndedTest retries that deferred
 * refresh. CheckViewClientLicenses compares active clients with the view client licence count and
 * starts or cancels forced unsubscribes. Clients are matched to tests by ClientId in
 * _clientProcessors.
 */
using System.Threading;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interfaces;
using System.Runtime.CompilerServices;

using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;

using System;
using DORLELIO.Cliptest.Base.ClientSettings;
 

#nullable disable



namespace DORLELIO.Cliptest.Service.Runtime
{
	public partial class Processor : IDisposable
	{
		/// <summary>
		/// Enforces the view client licence. When more clients are active than licensed, each
		/// surplus one is removed or told to unsubscribe. Otherwise any pending forced unsubscribe
		/// is cancelled. The work runs only when the check below returns false.
		/// </summary>
		private void CheckViewClientLicenses()
		{
			if (!FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.ILKNEOHFJGCOCPONIEEKFBHJENELNMAHDDEG(84))
			{
				try
				{
					// Surplus count: 7 active clients with 5 licences gives 2, so the loop below
					// runs twice. Zero or a negative value falls through to the cancel branch.
					int num = this._clientProcessors.Count((ClientProcessor client) => client.IsActive) - this.EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.ViewClientLicenseCount;
					if (num > 0)
					{
						// checked makes num - 1 and the loop counter throw on overflow instead of
						// wrapping, and such an exception lands in the catch below.
						checked
						{
							int num2 = num - 1;
							for (int i = 0; i <= num2; i++)
							{
								// The message carries the raw configured delay string, not the
								// TimeSpan computed further down.
								ServerMessage message = new ServerMessage
								{
									ProcessAction = ProcessActions.ForceUnsubscribe,
									Result = ResultCode.Warning,
									Message = this._appConfig.ForceClientUnsubscribeDelay
								};

								// Active clients are sorted by the
								// IsTestRunningForClient result (true first), then
								// by more sessions first, then by earlier connection first. Taking
								// Last therefore picks a false-result client with the fewest
								// sessions that connected most recently.
								ClientProcessor clientProcessor = _clientProcessors.Where((ClientProcessor client) => client.IsActive).OrderByDescending(new Func<ClientProcessor, bool>(IsTestRunningForClient)).ThenByDescending((ClientProcessor client) => client.SessionCount).ThenBy((ClientProcessor client) => client.ConnectetTime).Last();
								if (clientProcessor != null)
								{
									// A client with no running test and no sessions is dropped at
									// once. Any other client gets a grace period before it is
									// unsubscribed.
									if (!this.IsTestRunningForClient(clientProcessor.ClientId) && clientProcessor.SessionCount == 0)
									{
										this.RemoveClient(clientProcessor);
									}
									else
									{
										// The default grace is 30 minutes. A setting that parses
										// as a number is read as milliseconds plus one extra
										// minute, so "60000" gives 2 minutes. The client's timer
										// is started before the client is told.
										TimeSpan t = TimeSpan.FromMinutes(30.0);
										if (double.TryParse(this._appConfig.ForceClientUnsubscribeDelay, out var result))
										{
											t = TimeSpan.FromMilliseconds(result);
											t += TimeSpan.FromMinutes(1.0);
										}
										clientProcessor.StartForcedUnsubscribe(t);
										XElement xml = Helper.Serialize(message, false);
										clientProcessor.SendDataToClient(ProcessActions.ForceUnsubscribe, xml);
									}
								}
							}
							// Returning here skips the cancel branch, so surplus handling and
							// cancellation never happen in the same call.
							return;
						}
					}
					// Reached only when there is no surplus. Every client already forced or
					// waiting to be forced has its unsubscribe stopped and gets a
					// CancelForceUnsubscribe message.
					List<ClientProcessor> list = _clientProcessors.Where((ClientProcessor client) => client.ForceUnsubscribe || client.IsWaitingForForceUnsubscribe).ToList();
					{
						foreach (ClientProcessor value in list)
						{
							XElement element = Helper.Serialize(new ServerMessage
							{
								ProcessAction = ProcessActions.CancelForceUnsubscribe,
								Result = ResultCode.Success,
								Message = FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(5696)
							}, false);
							value.StopForcedUnsubscribe();
							value.SendDataToClient(ProcessActions.CancelForceUnsubscribe, element);
						}
						return;
					}
				}
				catch (Exception ex)
				{
					// Errors are logged and swallowed, so clients handled before the failure keep
					// their new state.
					Logger.Log(LogLevels.Error, ex);
					return;
				}
			}
		}

		/// <summary>
		/// Persists the board status under the board title. A missing args object or a missing test
		/// only logs an error.
		/// </summary>
		private void OnBoardStatusChanged(object sender, TestChangedEventArgs testChangedEventArgs)
		{
			Test test = testChangedEventArgs?.Test;
			if (test != null)
			{
				_masterdataProcessor.WriteBoardStatus(testChangedEventArgs.Test.Board.Title, testChangedEventArgs.Test.Board.Status);
			}
			else
			{
				Logger.Log(LogLevels.Error, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(6010));
			}
		}

		private void CleanClipStatusLog(string boardTitle)
		{
			_masterdataProcessor.CleanClipStatusLog(boardTitle);
		}

		/// <summary>
		/// Reporting pipeline for a finished test: exports, clip log, error log and operator
		/// counters. It does nothing when the check below is true, and it logs exceptions instead
		/// of rethrowing them.
		/// </summary>
		private void ProcessEndedTest(Test test)
		{
			if (FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.ILKNEOHFJGCOCPONIEEKFBHJENELNMAHDDEG(88))
			{
				return;
			}
			try
			{
				// A clip list refresh deferred by OnClipExchange is retried here with no messages,
				// so only the combined clip list is pushed again.
				if (this._clipListRefreshPending)
				{
					this.OnClipExchange(new List<ClipTeachingMessage>());
				}
				if (test == null)
				{
					Logger.Log(LogLevels.Error, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(6134));
					return;
				}
				ClientProcessor value = _clientProcessors.FirstOrDefault((ClientProcessor client) => client.ClientId == test.ClientId);
				// Dashboard time is tracked only for a client whose monitor settings select a
				// dashboard layout while dashboards are unlicensed, and only for IO results. The
				// duration added is FinishTime minus StartTime.
				bool dashboardsNotLicensed = value != null && value.ClientSettings.Monitor.SelectedWindowLayouts.Any((WindowLayout cmc) => cmc.IsDashboard) && !this.EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsDashboardsLicensed;
				if (dashboardsNotLicensed && test.Result == TestResult.IO)
				{
					this.EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.AddDashboardsTestingDuration(test.FinishTime - test.StartTime);
				}
				// An already reported test stops here, after the dashboard accounting, so exports
				// and counters are not repeated for it.
				if (test.IsReported)
				{
					return;
				}
				if (value != null)
				{
					ExportTest exportTest = null;
					// The export is built at most once here and reused for the XML/CSV send.
					// .Result blocks this thread until GetExportTestAsync completes.
					if (value.ClientSettings.Processing.TestParameter.TestdataDestination != ExportDestinations.None)
					{
						exportTest = GetExportTestAsync(test, new DateTime?(test.StartTime)).Result;
						WriteClipsToTest(value.ClientSettings.Processing.TestParameter.TestdataDestination, exportTest);
					}
					if (value.ClientSettings.Processing.TestParameter.EnableExportToXMLFile || value.ClientSettings.Processing.TestParameter.EnableExportToCSVFile)
					{
						if (exportTest == null)
						{
							exportTest = GetExportTestAsync(test, new DateTime?(test.StartTime)).Result;
						}
						// The serialized export is zipped into a string and sent with the
						// TestExport action.
						value.SendClientMessage(ResultCode.Success, Helper.Zip(Helper.Serialize(exportTest, false).ToString()), ProcessActions.TestExport);
					}
				}
				// The board's clip status log is cleaned even when no client matches the test's
				// ClientId.
				this.CleanClipStatusLog(test.Board.Title);
				// The reported flag is set on the test _testProcessor holds for this ClientId. If
				// none is held, processing stops after an info log, which skips the purge, the
				// logs and the counters.
				Test runningTest = this._testProcessor.GetTest(test.ClientId);
				if (runningTest != null)
				{
					runningTest.IsReported = true;
				}
				else
				{
					Logger.Log(LogLevels.Info, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(6208) + test.ClientId);
					return;
				}
				this._masterdataProcessor.CleanClipStatusLog(this._appConfig.ClipStatusLogPurgeDuration);
				// The clip log needs the reporting licence and a test that was not skipped. With
				// no client the destination is null, so nothing is written.
				if (this.EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsReportingLicensed && !test.Skipped)
				{
					ExportTest clipLog = GetExportTestAsync(test, new DateTime?(test.StartTime)).Result;
					ExportDestinations? clipLogDestination = value?.ClientSettings.Processing.TestParameter.ClipLogDestination;
					if (clipLogDestination.HasValue)
					{
						switch (clipLogDestination.GetValueOrDefault())
						{
						case ExportDestinations.Database:
							this._masterdataProcessor?.WriteCliplog(clipLog);
							break;
						case ExportDestinations.ProductionServer:
							this._productionServer?.WriteClipLog(test);
							break;
						}
					}
				}
				// Failed results of a known client also go to the production server error log.
				if (value != null && test.Result == TestResult.NIO)
				{
					this._productionServer?.WriteErrorLog(test);
				}
				// Counters need a client and a running test that was not skipped. This uses
				// runningTest.Skipped, while the clip log above uses test.Skipped.
				if (value == null || runningTest.Skipped)
				{
					return;
				}
				// The counter is per client and operator, and each counted result also increments
				// the same field on the client's SessionCounter.
				Counter counter = _masterdataProcessor.GetUserCounter(value.ClientId, value.Operator);
				// TestType.Unknown stays counted and logs nothing. Results other than passed or
				// failed, and unknown types, are logged. In every case the counter is still saved
				// and sent.
				bool counted = true;
				switch (runningTest.Type)
				{
				case TestType.Unknown:
					break;
				case TestType.ClipTest:
					if (runningTest.Result == TestResult.IO)
					{
						counter.ClipTestsIO++;
						value.SessionCounter.ClipTestsIO++;
					}
					else if (runningTest.Result == TestResult.NIO)
					{
						counter.ClipTestsNIO++;
						value.SessionCounter.ClipTestsNIO++;
					}
					else
					{
						counted = false;
					}
					break;
				case TestType.EmptyTest:
					if (runningTest.Result == TestResult.IO)
					{
						counter.EmptyTestsIO++;
						value.SessionCounter.EmptyTestsIO++;
					}
					else if (runningTest.Result == TestResult.NIO)
					{
						counter.EmptyTestsNIO++;
						value.SessionCounter.EmptyTestsNIO++;
					}
					else
					{
						counted = false;
					}
					break;
				default:
					counted = false;
					break;
				}
				if (!counted)
				{
					Logger.Log(LogLevels.Info, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(6262) + runningTest.Type + FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(6354));
				}
				// The counter is saved, then sent along with the client-wide counter.
				this._masterdataProcessor.UpdateCounter(counter);
				value.SendCounter(counter, this._masterdataProcessor.GetClientCounter(value.ClientId));
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(6382), ex);
			}
		}

		/// <summary>
		/// Applies clip teaching messages and refreshes the receiver's clip list. The method runs
		/// only when the check below returns true, and any failure is logged as fatal and
		/// swallowed.
		/// </summary>
		private void OnClipExchange(IEnumerable<ClipTeachingMessage> clipTeachingMessages)
		{
			if (FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.ILKNEOHFJGCOCPONIEEKFBHJENELNMAHDDEG(92))
			{
				try
				{
					Logger.Log(LogLevels.Trace, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(6428));
					if (EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsMasterDataExtensionLicensed)
					{
						// With the master data extension licence, each message goes to
						// _testProcessor before the combined list is pushed and the deferral is
						// cleared.
						foreach (ClipTeachingMessage item in clipTeachingMessages)
						{
							_testProcessor.DoClipExchange(item);
						}
						_receiverProcessor?.SetNewClipList(GetCombinedClipList());
						_clipListRefreshPending = false;
					}
					else if (_testProcessor.CountRunningTests() > 0)
					{
						_clipListRefreshPending = true;
						Logger.Log(LogLevels.Warn, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(6476) + typeof(ClipTeachingMessage).Namespace + FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(6668));
					}
					else
					{
						// Without the licence and with no running tests, only the combined list is
						// pushed.
						_receiverProcessor?.SetNewClipList(GetCombinedClipList());
						_clipListRefreshPending = false;
					}
				}
				catch (Exception exception)
				{
					Logger.Log(LogLevels.Fatal, exception);
				}
			}
		}

		/// <summary>
		/// Entry point for test change events. It returns when the check below is true, and it logs
		/// an error when there is no test.
		/// </summary>
		private void OnTestChanged(object sender, TestChangedEventArgs e)
		{
			if (FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.ILKNEOHFJGCOCPONIEEKFBHJENELNMAHDDEG(96))
			{
				return;
			}
			if (e?.Test == null)
			{
				Logger.Log(LogLevels.Error, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(6712));
				return;
			}
			// The owning client, found by ClientId, receives every change, including changes to
			// live mode tests.
			ClientProcessor clientProcessor = _clientProcessors.FirstOrDefault((ClientProcessor client) => client.ClientId == e.Test.ClientId);
			if (clientProcessor != null)
			{
				clientProcessor.HandleTestChanged(e.Test);
			}
			// Live mode tests stop here: no board usage, no end-of-test processing and no
			// production server notification.
			if (e.Test.LiveMode)
			{
				return;
			}
			// Statuses other than Running and Finished go straight to the production server
			// notification.
			switch (e.Test.Status)
			{
			case TestStatus.Running:
				this.RegisterBoardUsage(e.Test);
				break;
			case TestStatus.Finished:
				this.ProcessEndedTest(e.Test);
				break;
			}
			// The production server sees each non-live change after the local handling, so a
			// finished test reaches it after its reports are written.
			_productionServer.TestProcessor_TestChangedEvent(e);
		}
	}
}
