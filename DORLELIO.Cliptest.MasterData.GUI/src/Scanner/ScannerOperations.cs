/*
 * Wraps an RS232Scanner and re-raises its incoming data through its own DataReceived event,
 * passing the arguments on as ScannerReceivedEventArgs. Start attaches the forwarding handler and
 * connects when not already connected; Stop detaches it and disconnects. Dispose releases the
 * scanner once, guarded by disposedValue.
 */
using System;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;

namespace DORLELIO.Cliptest.MasterData.GUI.Scanner
{
    public class ScannerOperations : IDisposable
    {
        private bool disposedValue;
        private RS232Scanner rs232Scanner;
        
        /// <summary>
        /// Reports the scanner's connection state, not whether any data has arrived.
        /// </summary>
        public bool IsReceiving => rs232Scanner.IsConnected;

        public ScannerOperations(ScannerSetting scannerSetting, ScannerMessageConfiguration messageConfiguration)
        {
            rs232Scanner = new RS232Scanner(scannerSetting, messageConfiguration);
        }

        public event EventHandler<ScannerReceivedEventArgs> DataReceived;

        protected void onDataReceived(ScannerReceivedEventArgs e)
        {
            DataReceived?.Invoke(this, e);
        }

        /// <summary>
        /// 连接扫描枪
        /// </summary>
        public bool Start()
        {
            if (rs232Scanner != null && !rs232Scanner.IsConnected)
            {
                // Removing before adding keeps the handler attached at most once if Start runs
                // again after a failed connect.
                rs232Scanner.DataReceived -= OnScannerDataReceived;
                rs232Scanner.DataReceived += OnScannerDataReceived;
                rs232Scanner.Connect();
            }

            // True if Connect succeeded or the scanner was already connected.
            return rs232Scanner != null && rs232Scanner.IsConnected;
        }

        /// <summary>
        /// 停止扫描枪
        /// </summary>
        public void Stop()
        {
            if (rs232Scanner == null || !rs232Scanner.IsConnected)
                return;

            rs232Scanner.DataReceived -= OnScannerDataReceived;
            rs232Scanner.Disconnect();
        }

        private void OnScannerDataReceived(object sender, EventArgs e)
        {
            // The as cast yields null for any other EventArgs type, so subscribers can receive
            // null.
            onDataReceived(e as ScannerReceivedEventArgs);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls do nothing after the first.
            if (!disposedValue)
            {
                if (disposing)
                {
                    rs232Scanner.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
