/*
 * A named device that bool-returning calls connect and disconnect, and that is read and written as
 * untyped objects. Dispose is declared here, not through IDisposable, so a using statement cannot
 * take an IDevice.
 */
using System;
using System.Xml.Linq;


namespace DORLELIO.Cliptest.Base.Interfaces;

public interface IDevice
{
    string Name { get; }

    string Description { get; }

    event EventHandler<EventArgs> DataReceived;

    bool IsConnected { get; }

    bool Connect();

    bool Disconnect();

    object Read();

    bool Write(object value);

    XElement GetInfo();

    void Dispose();
}
