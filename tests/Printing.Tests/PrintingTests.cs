using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel.Channels;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Printing;

namespace Cliptest.Tests;

public class PrintingTests
{
    // 061's WCF host does not start under Mono: this net.tcp peer on 127.0.0.1 speaks the framing and binary encoding of
    // NetTcpBinding and hands each request to `answer`, which replies as 061's WCFPrintProcessorServiceClass does.
    private sealed class PrintProcessorPeer : IDisposable
    {
        private readonly TcpListener _listener = new(IPAddress.Loopback, 0);
        public readonly List<XElement> Requests = new();
        public string Address => $"net.tcp://127.0.0.1:{((IPEndPoint)_listener.LocalEndpoint).Port}/PrintProcessor";

        public PrintProcessorPeer(Func<XElement, XElement> answer)
        {
            _listener.Start();
            Task.Run(async () => { while (true) { TcpClient c = await _listener.AcceptTcpClientAsync(); _ = Task.Run(() => Serve(c, answer)); } });
        }

        private static int Size(Stream s) { int v = 0, b, i = 0; do { b = s.ReadByte(); v |= (b & 0x7F) << (7 * i++); } while ((b & 0x80) != 0); return v; }
        private static byte[] Bytes(Stream s, int n) { byte[] buf = new byte[n]; s.ReadExactly(buf); return buf; }

        private void Serve(TcpClient client, Func<XElement, XElement> answer)
        {
            using (client)
            {
                Stream s = client.GetStream();
                MessageEncoder encoder = new BinaryMessageEncodingBindingElement().CreateMessageEncoderFactory().CreateSessionEncoder();
                BufferManager buffers = BufferManager.CreateBufferManager(0, int.MaxValue);
                for (int record; (record = s.ReadByte()) >= 0;)
                {
                    switch (record)
                    {
                        case 0x00: Bytes(s, 2); break;                   // version
                        case 0x01: case 0x03: Bytes(s, 1); break;        // mode, known encoding
                        case 0x02: Bytes(s, Size(s)); break;             // via
                        case 0x0C: s.WriteByte(0x0B); break;             // preamble end -> ack
                        case 0x07: s.WriteByte(0x07); return;            // end
                        case 0x06:                                       // sized envelope
                            Message request = encoder.ReadMessage(new ArraySegment<byte>(Bytes(s, Size(s))), buffers);
                            XElement data = ((XElement)XNode.ReadFrom(request.GetReaderAtBodyContents())).Elements().First().Elements().First();
                            lock (Requests) Requests.Add(data);
                            XNamespace ns = "http://tempuri.org/";
                            XElement body = new(ns + "RequestToPrintProcessorResponse", new XElement(ns + "RequestToPrintProcessorResult", answer(data)));
                            Message reply = Message.CreateMessage(request.Version, request.Headers.Action + "Response", body.CreateReader());
                            reply.Headers.RelatesTo = request.Headers.MessageId;
                            ArraySegment<byte> bytes = encoder.WriteMessage(reply, int.MaxValue, buffers);
                            s.WriteByte(0x06);
                            for (uint n = (uint)bytes.Count; ; n >>= 7) { if (n < 0x80) { s.WriteByte((byte)n); break; } s.WriteByte((byte)(n | 0x80)); }
                            s.Write(bytes);
                            break;
                    }
                }
            }
        }

        public void Dispose() => _listener.Stop();
    }

    // 061's reply as WCFPrintProcessorServiceClass gives it under Mono: Code SUCCESS, 058's ErrorCode "Success", no Data when there is none.
    // The printer list goes under 040's root <Printers> (058's PrinterNames is written as <PrinterNames>: README).
    private static XElement Reply(XElement request, XElement data = null) =>
        new("DataContainer", new XAttribute("ProcessAction", request.Attribute("ProcessAction").Value), data == null ? null : new XElement("Data", data),
            new XElement("Result", new XElement("Code", "SUCCESS"), new XElement("Message"), new XElement("ErrorCode", "Success")));

    [Fact]
    public void Print_SendsTheFinishedTestToThePrintProcessor()
    {
        using PrintProcessorPeer peer = new(r => Reply(r));
        Test test = Test.CreateEmpty();
        test.Result = TestResult.IO;
        test.Board.Title = "B-17";
        test.Board.Clips.Add(new Clip { LED = 1, Address = "A1" });
        test.CustomScans.Add("SCAN-1");

        ResultMessage result = new PrintingProcessor().Print(peer.Address, new PrinterEventing { PrinterName = "P1", LabelName = "Test.tff", PrinterType = "Win32" }, test, null);

        Assert.Equal(ResultCode.SUCCESS, result.Code);
        XElement request = Assert.Single(peer.Requests);
        Assert.Equal("PrintDocument", request.Attribute("ProcessAction").Value);
        XElement printData = request.Element("Data").Element("PrintData");
        Assert.Equal("Test.tff", printData.Element("LabelName").Value);
        string V(string name) => printData.Descendants("V").First(v => v.Attribute("Name").Value == name).Value;
        Assert.Equal(("B-17", "IO", "SCAN-1", "A1"), (V("BoardTitle"), V("TestResult"), V("ScanBarcode1"), V("ClipAddress")));
    }

    [Fact]
    public void ListsPrintersAndLabelsFromThePrintProcessor()
    {
        using PrintProcessorPeer peer = new(r => Reply(r, r.Attribute("ProcessAction").Value == "GetListOfAllAvialableLabels"
            ? new XElement("LabelNames", new XElement("Name", "Test.tff")) : new XElement("Printers", new XElement("Name", "P1"))));

        Assert.Equal(new[] { "P1" }, new PrintingProcessor().GetPrinters(peer.Address));
        Assert.Equal(new[] { "Test.tff" }, new PrintingProcessor().GetLabels(peer.Address));
    }

    [Fact]
    public void NoPrintProcessor_PrintFailsAndListsAreEmpty()
    {
        TcpListener port = new(IPAddress.Loopback, 0);
        port.Start();
        string address = $"net.tcp://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/PrintProcessor";
        port.Stop();

        Assert.Equal(ResultCode.ERROR, new PrintingProcessor().Print(address, new PrinterEventing(), Test.CreateEmpty(), null).Code);
        Assert.Empty(new PrintingProcessor().GetPrinters(address));
    }
}
