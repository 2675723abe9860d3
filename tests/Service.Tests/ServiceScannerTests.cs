/*
 * Checks that text read by the service's own serial scanner reaches ScanReceived as a typed
 * ScannerMessage. socat links two pseudo-terminals in the shared ServiceFixture folder. The
 * configuration gets one enabled scanner on the device end and a Login setting matching "^OP-", it
 * is saved and applied, and the test writes a scan to the other end. The finally block removes the
 * scanner and applies again, because the fixture's Processor and Config are shared across the
 * class.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;

namespace Cliptest.Tests;

/// <summary>
/// The service's own scanner (its configuration's Scanners) on a socat pseudo-terminal pair: the service opens Device, the
/// test plays the scanner on Tool.
/// </summary>
public class ServiceScannerTests : IClassFixture<ServiceFixture>
{
    private readonly ServiceFixture _service;

    public ServiceScannerTests(ServiceFixture service) => _service = service;

    [Fact]
    public void AScanOfTheServicesScannerIsPassedOn()
    {
        var (device, tool) = (Path.Combine(_service.Folder, "scanner"), Path.Combine(_service.Folder, "scanner-tool"));
        using var socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={device} pty,raw,echo=0,link={tool}") { RedirectStandardError = true })!;
        // The links exist only once socat has created both terminals, so the test waits up to 5 s
        // for both before configuring the scanner.
        Assert.True(SpinWait.SpinUntil(() => File.Exists(device) && File.Exists(tool), 5000));
        var scans = new BlockingCollection<ClientMessageEventArgs>();
        _service.Processor.ScanReceived += (s, e) => scans.Add(e);
        var scanner = ScannerSetting.GetDefaults();
        scanner.ComPort.PortName = device;
        scanner.EscapeSequence = "13";
        scanner.IsEnabled = true;
        _service.Config.Scanners = new() { scanner };
        _service.Config.ScannerMessageConfiguration = new() { Required = new() { new ScannerMessageSetting { MessageType = ScannerMessageType.Login, MatchPattern = "^OP-" } } };
        try
        {
            // the service reads its configuration file (as at its start) and opens the scanner
            _service.Config.Save();
            Assert.Equal(ResultCode.Success, _service.Processor.ApplyNewSettings(null, true).Code);
            using (var port = new FileStream(tool, FileMode.Open, FileAccess.Write))
                port.Write("OP-0815\r"u8);

            // TryTake waits up to 5 s. The scan arrives without its trailing \r and is typed Login
            // because it matches ^OP-.
            Assert.True(scans.TryTake(out var scan, 5000));
            var message = Helper.Deserialize<ScannerMessage>(scan.DataContainer.Data);
            Assert.Equal(("OP-0815", ScannerMessageType.Login), (message.Data, message.MessageType));
        }
        finally
        {
            _service.Config.Scanners.Clear();
            _service.Processor.ApplyNewSettings(_service.Config, true);
            socat.Kill();
            socat.WaitForExit();
        }
    }
}
