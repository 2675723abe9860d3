// Stand-in for the Zallalor Krosy line server (not available here): raw TCP on 127.0.0.1, one ASCII "krosy" XML message per
// connection ending with </krosy>, answered from its content in the "visualcontrol V_0_1" schema of 028's models:
// a workingRequest gets the workingData (board kfb and clip list) of its intksk from the data file (line
// "intksk;kfb;ident,ident,..."), a workingResult is appended to the results file and answered with a workingResponse.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

namespace KrosyServer;

public sealed class Server : IDisposable
{
    private static readonly XNamespace Ns = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1";
    private readonly TcpListener _listener;
    private readonly string _dataFile, _resultsFile;

    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

    public Server(int port, string dataFile, string resultsFile)
    {
        _dataFile = dataFile;
        _resultsFile = resultsFile;
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        _ = AcceptAsync();
    }

    private async Task AcceptAsync()
    {
        while (true)
        {
            TcpClient client;
            try { client = await _listener.AcceptTcpClientAsync(); } catch (ObjectDisposedException) { return; } catch (SocketException) { return; }
            _ = Task.Run(() => Serve(client));
        }
    }

    private void Serve(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            var text = new StringBuilder();
            var buffer = new byte[8192];
            int read;
            while (!text.ToString().Contains("</krosy>") && (read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                text.Append(Encoding.ASCII.GetString(buffer, 0, read));
            }
            string answer = Answer(XElement.Parse(text.ToString())).ToString(SaveOptions.DisableFormatting);
            Console.WriteLine($"{text} -> {answer}");
            var bytes = Encoding.ASCII.GetBytes(answer);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    private XElement Answer(XElement request)
    {
        var header = new XElement(request.Element(Ns + "header"));
        header.Element(Ns + "requestID")?.AddAfterSelf(new XElement(Ns + "responseID", (string)header.Element(Ns + "requestID")));
        var source = header.Element(Ns + "sourceHost");
        var target = header.Element(Ns + "targetHost");
        source?.ReplaceNodes(target?.Nodes());
        target?.ReplaceNodes(request.Element(Ns + "header")?.Element(Ns + "sourceHost")?.Nodes());

        var item = request.Element(Ns + "body")?.Element(Ns + "visualControl")?.Elements().FirstOrDefault();
        string device = (string)item?.Attribute("device"), intksk = (string)item?.Attribute("intksk");
        XElement answer;
        if (item?.Name == Ns + "workingRequest" && File.ReadLines(_dataFile).Select(l => l.Split(';')).FirstOrDefault(d => d[0] == intksk) is { } data)
        {
            var clips = data[2].Split(',', StringSplitOptions.RemoveEmptyEntries).Select((ident, i) => new XElement(Ns + "clip", new XAttribute("index", i + 1), new XAttribute("ident", ident)));
            answer = new XElement(Ns + "workingData", new XAttribute("device", device), new XAttribute("intksk", intksk), new XAttribute("kfb", data[1]),
                new XElement(Ns + "component", new XElement(Ns + "clipList", new XAttribute("count", clips.Count()), clips)));
        }
        else if (item?.Name == Ns + "workingResult")
        {
            lock (_listener)
            {
                File.AppendAllText(_resultsFile, item.ToString(SaveOptions.DisableFormatting) + Environment.NewLine);
            }
            answer = new XElement(Ns + "workingResponse", new XAttribute("device", device), new XAttribute("intksk", intksk), new XAttribute("status", "OK"));
        }
        else
        {
            answer = new XElement(Ns + "workingResponse", new XAttribute("device", device ?? ""), new XAttribute("intksk", intksk ?? ""), new XAttribute("status", $"unknown {item?.Name.LocalName} for '{intksk}'"));
        }
        return new XElement(Ns + "krosy", header, new XElement(Ns + "body", new XElement(Ns + "visualControl", answer)));
    }

    public void Dispose() => _listener.Stop();
}
