/*
 * Processes server replies for statistics export, service status and licensing in the main view
 * model. Zipped test statistics are unpacked, parsed as XML and written to CSV and/or XML files,
 * as the client settings select. A license reply updates the license view model, shows or hides a
 * license error on every operator window, and copies the reporting flag into the statistic
 * settings. A timer message sets an expiry deadline and starts one WatchLicenseExpiry task; a
 * later valid license clears the deadline and cancels that task's token source.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
	public partial class MainViewModel : PageViewModelBase
	{
		#region handler
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnExportStatisticsToFiles(ServerMessage d)
		{
			try
			{
				// The unpacked text is parsed as XML on the next line, whatever the variable name
				// says.
				string json = Helper.Unzip(d.Message);
				XDocument exportTest = new (XElement.Parse(json)) { Declaration = new XDeclaration(@"", @"", @"") };
				// The deserialized copy is converted to local times for CSV content and file
				// naming; if it is null, the dereferences below throw and the inner handlers log
				// them.
				ExportTest? exportTestObj = Helper.Deserialize<ExportTest>(exportTest.Root)?.ToLocalTimes();

				if (ClientSettings.Processing.StatisticData.EnableExportToCSVFile)
				{
					// Each export has its own try, so a failed CSV write does not stop the XML
					// export.
					try
					{
						if (!Directory.Exists(ClientSettings.Processing.StatisticData.CSVExportDirectory))
						{
							Logger.Log(LogLevels.Debug, @"Export statistics to file CSV: Directory " + ClientSettings.Processing.StatisticData.CSVExportDirectory + @" not found.", LogDestination.None);
							Directory.CreateDirectory(ClientSettings.Processing.StatisticData.CSVExportDirectory);
						}
						// Named from the current local clock as yyyyMMdd_HHmmss.csv. Two exports
						// in the same second get the same name, and File.WriteAllText replaces the
						// earlier file.
						string fileName = $@"{DateTime.Now:yyyyMMdd}_{DateTime.Now:HHmmss}.csv";
						string path = Path.Combine(ClientSettings.Processing.StatisticData.CSVExportDirectory, fileName);
						File.WriteAllText(path, exportTestObj!.ToCsv());
					}
					catch (Exception ex)
					{
						Logger.Log(LogLevels.Error, ex, LogDestination.None);
					}
				}

				if (ClientSettings.Processing.StatisticData.EnableExportToXMLFile)
				{
					try
					{
						if (!Directory.Exists(ClientSettings.Processing.StatisticData.XMLExportDirectory))
						{
							Logger.Log(LogLevels.Debug, @"Export statistics to file XML: Directory " + ClientSettings.Processing.StatisticData.XMLExportDirectory + @" not found.", LogDestination.None);
							Directory.CreateDirectory(ClientSettings.Processing.StatisticData.XMLExportDirectory);
						}
						// Unlike the CSV name, this one comes from the test's finish time, KSK
						// name and result, not from the export time.
						string filename = $@"{exportTestObj!.Information.TestFinishTime:yyyyMMdd}_{exportTestObj.Information.TestFinishTime:HHmmss}_{exportTestObj.Information.KSKName}_{exportTestObj.Information.Result}.xml";
						string path = Path.Combine(ClientSettings.Processing.StatisticData.XMLExportDirectory, filename);
						// Saves the XDocument as received, not the local-time object.
						exportTest.Save(path);
					}
					catch (Exception ex)
					{
						Logger.Log(LogLevels.Error, ex, LogDestination.None);
					}
				}
			}
			catch (Exception e)
			{
				// Catches unzip, parse and deserialize failures, which skip both exports.
				Logger.Log(LogLevels.Error, e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnGetTestResults(ServerMessage d)
		{
			Logger.Log(LogLevels.Debug, d.Message);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnGetServiceStatus(DataContainer d)
		{
			// A missing Result counts as failure, like any code other than OK.
			bool success = d.Result?.Code == ResultCode.OK;
			if (success)
			{
				ServiceStatusMessage? ssm = Helper.Deserialize<ServiceStatusMessage>(d.Data);
				// When Overview is null the status is dropped; it is not stored anywhere else.
				if (Overview != null)
				{
					Overview.UpdateServiceStatus(ssm);
				}
			}
			else
			{
				Logger.Log(LogLevels.Warn, $"Can't get service status{Environment.NewLine}{d.Result?.Message}");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnGetLicense(DataContainer i)
		{
			bool success = i.Result?.Code == ResultCode.OK;
			if (success)
			{
				LicenseMessage = Helper.Deserialize<LicenseMessage>(i.Data)!;
				SetLicenseMessage(LicenseMessage);

				// Checks ClientSettings and Processing for null before the reporting flag is
				// written.
				StatisticDataViewModel? sd = ((this.ClientSettings != null) ? ClientSettings.Processing : null) == null ? null : ClientSettings.Processing.StatisticData;
				if (sd != null)
				{
					ClientSettings.Processing.StatisticData.IsReportingLicensed = this.LicenseMessage.IsReportingLicensed;
				}
			}
			else
			{
				Logger.Log(LogLevels.Warn, $"Can't get license{Environment.NewLine}{i.Result!.Message}");
			}
		}
		#endregion

		#region license viewmodel
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetLicenseMessage(LicenseMessage lic)
		{
			// Uses the stored LicenseMessage property; OnGetLicense passes that same object as
			// lic.
			this.licenseViewModel.Update(this.LicenseMessage);
			bool needToRecall = false;
			List<string> msg = new List<string>();

			// check license validity
			if (lic.Demo)
			{
				msg.Add(Resources.OperatorWindowLicenseErrorDemo);
				needToRecall = true;
			}

			// When over the client limit, remaining whole minutes are shown while the deadline is
			// in the future. For example, a deadline 90.7 minutes away shows 90.
			if (lic.ViewClientCurrentCount > lic.ViewClientLicensedCount)
			{
				if (DateTime.UtcNow < this._licenseExpiryTime)
				{
					msg.Add(string.Format(Resources.OperatorWindowLicenseErrorUnsubscribeRequested, (int)(this._licenseExpiryTime - DateTime.UtcNow).TotalMinutes));
				}
				msg.Add(string.Format(Resources.OperatorWindowLicenseErrorViewClientCount, lic.ViewClientCurrentCount, lic.ViewClientLicensedCount));
				needToRecall = true;
			}

			// Every window gets the same joined message, or has its error hidden when the license
			// is valid.
			foreach (var operatorWindow in this.opWindowManager.OperatorWindows)
			{
				if (needToRecall)
				{
					operatorWindow?.ShowLicenseError(string.Join(Environment.NewLine, msg));
				}
				else
				{
					operatorWindow?.HideLicenseError();
				}
			}

			// An invalid license returns here, so the deadline and the watcher's token stay
			// untouched.
			if (needToRecall)
			{
				Logger.Log(LogLevels.Error, string.Join(Environment.NewLine, msg));
				return;
			}

			this._licenseExpiryTime = DateTime.MinValue;
			if (this._licenseCancellationTokenSource == null) { return; }
			try
			{
				// If Cancel throws, the source is disposed and cleared, so the next OnTimerStarted
				// can create a new one.
				this._licenseCancellationTokenSource.Cancel();
			}
			catch (Exception)
			{
				this._licenseCancellationTokenSource.Dispose();
				this._licenseCancellationTokenSource = null!;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTimerStarted(ServerMessage? m)
		{
			// A missing or non-numeric value falls back to 1,800,000 ms, which is 30 minutes.
			if (!int.TryParse(m!.Message, out int i))
			{
				i = 1800000;
			}
			this._licenseExpiryTime = DateTime.UtcNow.AddMilliseconds(i);
			// Only one watcher runs at a time; repeated timer messages just move the deadline.
			if (this._licenseCancellationTokenSource != null) { return; }
			this._licenseCancellationTokenSource = new CancellationTokenSource();
			this.freezeMgrTaskFactory.StartNew(this.WatchLicenseExpiry);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UnsubscribeRequested_BackgroundThread()
		{
			// Asks the server for the license again.
			Communication.GetLicense();
		}
		#endregion
	}//MainViewModel
}//namespace
