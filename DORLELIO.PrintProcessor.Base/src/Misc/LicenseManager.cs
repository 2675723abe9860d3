/*
 * Holds an encrypted license string and reports whether the print processor service has active
 * licenses, raising LicenseChanged each time a check runs. The constructor can start a background
 * WMI watcher whose volume insert and remove events each trigger CheckLicense, so plugging or
 * pulling a dongle re-evaluates licensing. ShowLicenseWizard replaces LicenseData with the
 * wizard's result, which later GetLicenses and CheckLicense calls read. Dispose cancels and
 * releases the token source given to the watcher task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using DORLELIO.Licensing;
using DORLELIO.Licensing.Core;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.Events;

namespace DORLELIO.PrintProcessor.Base.Misc
{
    public class LicenseManager : IDisposable
    {
        private CancellationTokenSource _licenseTaskTokenSource;

        /// <summary>
        /// Used by GetLicenses and the wizard; CheckLicense queries by the same name string instead
        /// of this module object.
        /// </summary>
        private readonly BELTEZAModule _serviceModule = new BELTEZAModule("DORLELIO.PrintProcessor.Service", false, "*", "*");

        public LicenseManager(string licenseData, bool enableUsbWatch = true)
        {
            LicenseData = licenseData;
            // Created before the watcher starts because the watcher task takes its token.
            _licenseTaskTokenSource = new CancellationTokenSource();
            
            if (enableUsbWatch)
                WatchForDongleInsertRemove();
        }

        private void OnLicenseDataChanged(bool isServiceLicensed)
        {
            LicenseChanged?.Invoke(this, new LicenseChangedEventArgs(isServiceLicensed));
        }

        #region DongleWatcher

        private void WatchForDongleInsertRemove()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // In Win32_VolumeChangeEvent, type 2 is a device arrival and type 3 a removal,
                    // matching the two cases handled below.
                    var query = new WqlEventQuery("SELECT * FROM Win32_VolumeChangeEvent WHERE EventType = 2 or EventType = 3");
                    var watcher = new ManagementEventWatcher();
                    watcher.EventArrived += (s, e) =>
                    {
                        var driveName = e.NewEvent.Properties["DriveName"].Value.ToString();

                        // The value is formatted to text and then parsed, so a missing or
                        // non-numeric EventType makes the event be ignored.
                        if (!int.TryParse($"{e.NewEvent.Properties["EventType"].Value}", out var eventTypeCode))
                        {
                            return;
                        }

                        switch (eventTypeCode)
                        {
                            case 2:
                                Logger.Log(LogLevels.Trace, driveName + " inserted");
                                CheckLicense();
                                break;
                            case 3:
                                Logger.Log(LogLevels.Trace, driveName + " removed");
                                CheckLicense();
                                break;
                        }
                    };

                    watcher.Query = query;
                    // Start returns once subscribed; events arrive later on WMI threads, so
                    // CheckLicense and any LicenseChanged handlers may run off the constructing
                    // thread.
                    watcher.Start();
                }
                catch (Exception e)
                {
                    // If WMI setup fails, the error is only logged and the manager works on
                    // without automatic checks.
                    Logger.Log(LogLevels.Warn, e);
                }
            }, _licenseTaskTokenSource.Token);
        }

        #endregion //DongleWatcher
        
        public IList<BELTEZALicense> GetLicenses()
        {
            try
            {
                var licenses = new BELTEZALicenseProvider(LicenseData).GetActiveLicenses(_serviceModule);
                // Both a null result and an exception give an empty list, so callers see no
                // difference between an error and no licenses except in the log.
                return licenses ?? new List<BELTEZALicense>();     
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return new List<BELTEZALicense>();
            }
        }

        public bool CheckLicense()
        {
            try
            {
                // The event below is raised on every successful call, even if the result is the
                // same as before; an exception returns false without raising it.
                var licenses = new BELTEZALicenseProvider(LicenseData).GetActiveLicenses("DORLELIO.PrintProcessor.Service", false);
                Logger.Log(LogLevels.Info, $"License changed. Active licenses[{string.Join("|", licenses.Select(lic => lic.LicenseKeyFormatted))}]");
                OnLicenseDataChanged(licenses.Any());
                return licenses.Any();
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return false;
            }
        }

        public void ShowLicenseWizard()
        {
            try
            {
                List<BELTEZAModule> moduleList = new List<BELTEZAModule>();
                moduleList.Add(_serviceModule);

                // The handler is attached only around ShowWizard, so only a finish raised during
                // that call updates LicenseData; the update neither runs CheckLicense nor raises
                // LicenseChanged.
                using (Licensing.UI.BELTEZALicensingWizard menu = new Licensing.UI.BELTEZALicensingWizard(moduleList, LicenseData, 0u))
                {
                    menu.WizardFinished += Wizard_WizardFinished;
                    menu.ShowWizard();
                    menu.WizardFinished -= Wizard_WizardFinished;
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

        private void Wizard_WizardFinished(object sender, Licensing.Events.LicenseFileChangedEventArgs e)
        {
            // Null event args set LicenseData to null.
            LicenseData = e?.CryptedLicenseFile;
        }

        public string LicenseData { get; private set; }
        public event EventHandler<LicenseChangedEventArgs> LicenseChanged;

        #region IDisposable

        private bool _disposed;

        /// <summary>
        /// The _disposed flag makes repeated Dispose calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                if (_licenseTaskTokenSource != null)
                {
                    _licenseTaskTokenSource.Cancel(false);
                    _licenseTaskTokenSource.Dispose();
                    _licenseTaskTokenSource = null;
                }

                Logger.Log(LogLevels.Trace, $"{nameof(LicenseManager)} disposed.");
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable
    }
}
