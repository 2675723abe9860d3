/*
 * Holds the scanners and passes each of their scans on as ScanReceived, keeping the scanner as
 * sender. UpdateSettings disposes the current scanners, then creates and connects one RS232
 * scanner per enabled setting through Add, which subscribes and stores it.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Service.Runtime;

/// <summary>
/// The service's own scanners: their decoded scans go out as ScanReceived.
/// </summary>
public partial class ScannerProcessor : IDisposable
{
    private readonly List<IScanner> _scanners = new List<IScanner>();
    private ScannerMessageConfiguration _configuration;

    public event EventHandler<ScannerReceivedEventArgs> ScanReceived;

    public void Add(IScanner scanner)
    {
        scanner.DataReceived += Scanner_DataReceived;
        _scanners.Add(scanner);
    }

    /// <summary>
    /// Closes the scanners and opens one per enabled setting.
    /// </summary>
    public void UpdateSettings(IEnumerable<ScannerSetting> scanners, ScannerMessageConfiguration configuration)
    {
        _configuration = configuration;
        // This clears every stored scanner, including ones given to Add directly. The object stays
        // usable afterwards.
        Dispose();
        foreach (var setting in (scanners ?? Enumerable.Empty<ScannerSetting>()).Where(s => s.IsEnabled))
        {
            var scanner = new RS232Scanner(setting, configuration) { Name = setting.Name };
            Add(scanner);
            // The scanner is subscribed by Add before Connect, so a scan that comes right after
            // connecting already reaches Scanner_DataReceived.
            scanner.Connect();
        }
        // The first count covers all settings, disabled ones included. The second counts only the
        // connected scanners.
        Logger.Log(LogLevels.Debug, $"{scanners?.Count() ?? 0} scanners configured, {_scanners.Count(s => s.IsConnected)} connected");
    }

    private void Scanner_DataReceived(object sender, ScannerReceivedEventArgs e)
    {
        ScanReceived?.Invoke(sender, e);
    }

    public void Dispose()
    {
        foreach (var scanner in _scanners)
        {
            scanner.DataReceived -= Scanner_DataReceived;
            scanner.Dispose();
        }
        _scanners.Clear();
    }
}
