/*
 * A disposable clip source whose StartReceiving and StopReceiving calls switch the DataReceived
 * events on and off, with IsReceiving showing the current state. Statistic gives its
 * ReceiverStatistic, and GetInfo gives an XML description.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Base.Interfaces;

public interface IClipReceiver : IDisposable
{
    string Name { get; }

    ReceiverType ReceiverType { get; }  

    event EventHandler<ClipReceivedEventArgs> DataReceived;

    bool IsReceiving { get; }

    ReceiverStatistic Statistic { get; }

    void StartReceiving();

    void StopReceiving();

    XElement GetInfo();

}
