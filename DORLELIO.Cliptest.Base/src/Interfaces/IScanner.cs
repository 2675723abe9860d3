/*
 * A scanner with a settable Name and a fixed ScannerTypes Type, which raises DataReceived with
 * ScannerReceivedEventArgs. Dispose is declared here, not through IDisposable, so a using
 * statement cannot take an IScanner.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Base.Interfaces;

public interface IScanner
{
    string Name { get; set; }

    ScannerTypes Type { get; }

    event EventHandler<ScannerReceivedEventArgs> DataReceived;

    bool IsConnected { get; }

    void Connect();

    void Disconnect();

    XElement GetInfo();

    void Dispose();
}
