/*
 * A disposable session, identified by SessionId, that passes XML both ways. SendDataToServer
 * returns an XElement, and SendDataToClient has the shape of a handler for DataExchangeEventArgs
 * events. Client messages arrive through ClientMessageReceived, and WriteXml writes the session to
 * an XmlWriter.
 */
using System;
using DORLELIO.Cliptest.Base.Events;
using System.Xml;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Base.Interfaces;

public interface ISessionProcessor: IDisposable
{
    string SessionId { get; }

    event EventHandler<ClientMessageEventArgs> ClientMessageReceived;

    XElement SendDataToServer(XElement data);

    void SendDataToClient(object sender, DataExchangeEventArgs e);
    
    XElement Subscribe(XElement data);

    void Unsubscribe();

    void WriteXml(XmlWriter writer);
}
