/*
 * Wraps a scanner so callers can connect, disconnect and receive its data through this object's
 * DataReceived event. Start attaches the forwarding handler before connecting, Stop detaches it
 * before disconnecting, and Dispose releases the scanner.
 */
using System;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Events;

namespace DORLELIO.Cliptest.ViewClient.GUI.Logic;

public partial class ScannerOperations : IDisposable
{
    private bool disposedValue;

    private IScanner scanner;

    public bool IsReceiving => scanner.IsConnected;

    public event EventHandler<EventArgs> DataReceived;

    protected void onDataReceived(EventArgs e)
    {
        DataReceived?.Invoke(this, e);
    }

    public bool Start()
    {
        if (scanner != null && !scanner.IsConnected)
        {
            // Removing first keeps a single subscription when Start runs again, so each scanner
            // event is forwarded once.
            scanner.DataReceived -= OnScannerDataReceived;
            scanner.DataReceived += OnScannerDataReceived;
            scanner.Connect();
        }
        // Returns the state after the attempt, so false means no connection was
        // established.
        return scanner != null && scanner.IsConnected;
    }

    public void Stop()
    {
        if (scanner != null && scanner.IsConnected)
        {
            scanner.DataReceived -= OnScannerDataReceived;
            scanner.Disconnect();
        }
    }

    private void OnScannerDataReceived(object sender, EventArgs e)
    {
        // Forwards the scanner's arguments unchanged, but with this object as sender.
        onDataReceived(e);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes later Dispose calls do nothing.
        if (!disposedValue)
        {
            if (disposing)
            {
                scanner.Dispose();
            }
            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
