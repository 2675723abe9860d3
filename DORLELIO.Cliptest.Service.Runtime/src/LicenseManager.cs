/*
 * Keeps the licences read from LicenseData and answers licence questions about the service module
 * and its sub-modules. Refresh reads the licences through BELTEZALicenseProvider, swaps the stored
 * list under a lock and raises LicenseChanged when the key sequence differs. The properties filter
 * the stored list by module name and ValidUntil at each call, so an expired licence stops counting
 * before the next refresh. UpdateLicenseFromSettings only marks the list stale, so new data takes
 * effect at the next Refresh.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Licensing.Core;

namespace DORLELIO.Cliptest.Service.Runtime;

/// <summary>
/// Licences of the Cliptest service (056 BELTEZALicenseProvider): the service module and its feature modules.
/// Each property reads the active licences; with none, nothing is licensed and no client count is granted.
/// </summary>
public partial class LicenseManager : IDisposable
{
    private const string ServiceModuleName = "DORLELIO.Cliptest.Service";
    private readonly object _lock = new object();
    private List<BELTEZALicense> _licenses = new List<BELTEZALicense>();
    private DateTime _lastRefresh = DateTime.MinValue;

    public LicenseManager(string licenseData)
    {
        LicenseData = licenseData;
        // A zero maximum age forces a read, so the properties have data right after construction.
        Refresh(TimeSpan.Zero);
    }

    public string LicenseData { get; private set; }

    public event EventHandler<LicenseChangedEventArgs> LicenseChanged;

    public bool IsServiceLicensed => Active(ServiceModuleName).Any();
    /// <summary>
    /// The Any check makes an empty set non-demo, since All alone is true on no licences.
    /// </summary>
    public bool IsDemo => Active(ServiceModuleName).Any() && Active(ServiceModuleName).All(l => l.IsDemo);
    /// <summary>
    /// With no active licence, DefaultIfEmpty gives default(DateTime), so the result is
    /// DateTime.MinValue.
    /// </summary>
    public DateTime DemoValidUntil => Active(ServiceModuleName).Select(l => l.ValidUntil).DefaultIfEmpty().Max();
    public bool IsEventingLicensed => Active(ServiceModuleName + ".Eventing").Any();
    public bool IsReportingLicensed => Active(ServiceModuleName + ".Reporting").Any();
    public bool IsMasterDataExtensionLicensed => Active(ServiceModuleName + ".MasterDataExtension").Any();
    public bool IsDashboardsLicensed => Active(ServiceModuleName + ".Dashboards").Any();
    /// <summary>
    /// Counts licence entries: three active ViewClient licences give 3.
    /// </summary>
    public int ViewClientLicenseCount => Active(ServiceModuleName + ".ViewClient").Count();
    public int ClipsLicenseCount => Active(ServiceModuleName + ".Clips").Count();
    public bool LicenseTolerated => false;
    public DateTime LicenseToleratedUntil => DateTime.MinValue;
    public IEnumerable<string> DongleSerials => _licenses.Where(l => l.IsDongleLicense).Select(l => l.FormattedDongleSerialNumber).Distinct().ToList();
    public TimeSpan DashboardsTestingDuration { get; private set; }

    private IEnumerable<BELTEZALicense> Active(string moduleName)
    {
        // The list is copied inside the lock, so callers enumerate it without holding the lock.
        lock (_lock)
            return _licenses.Where(l => l.ModuleName == moduleName && l.ValidUntil >= DateTime.Now).ToList();
    }

    public IList<BELTEZALicense> GetLicenses()
    {
        lock (_lock)
            return _licenses.ToList();
    }

    /// <summary>
    /// Reads the licences again when the last read is older than maxAge, and tells of a changed set.
    /// </summary>
    public void Refresh(TimeSpan maxAge)
    {
        List<BELTEZALicense> licenses;
        try
        {
            // Example: with maxAge 5 seconds and a read 3 seconds ago, the call returns without
            // reading.
            if (DateTime.UtcNow - _lastRefresh < maxAge)
                return;
            licenses = new BELTEZALicenseProvider(LicenseData).GetActiveLicenses(ServiceModuleName, true) ?? new List<BELTEZALicense>();
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex);
            // A failed read counts as no licences, so the service then reports unlicensed.
            licenses = new List<BELTEZALicense>();
        }
        bool changed;
        lock (_lock)
        {
            // Keys are compared in order, so the same keys in another order also count as a
            // change.
            changed = !licenses.Select(l => l.LicenseKey).SequenceEqual(_licenses.Select(l => l.LicenseKey));
            _licenses = licenses;
            _lastRefresh = DateTime.UtcNow;
        }
        // The event is raised outside the lock, so handlers can read the lock-taking properties.
        if (changed)
            LicenseChanged?.Invoke(this, new LicenseChangedEventArgs(IsServiceLicensed));
    }

    public void UpdateLicenseFromSettings(string licenseData)
    {
        LicenseData = licenseData;
        // Resetting the timestamp makes the next Refresh read again for any maximum age, e.g. the
        // 5-second one in GetLicenseInformation.
        _lastRefresh = DateTime.MinValue;
    }

    public void AddDashboardsTestingDuration(TimeSpan duration)
    {
        DashboardsTestingDuration += duration;
    }

    public LicenseMessage GetLicenseInformation(int windowsClientCount)
    {
        Refresh(TimeSpan.FromSeconds(5));
        return new LicenseMessage { IsReportingLicensed = IsReportingLicensed };
    }

    /// <summary>
    /// Ends the licence use; returns the licence data to keep in the settings.
    /// </summary>
    public string Stop() => LicenseData;

    public void Dispose()
    {
        LicenseChanged = null;
    }
}
