// Stand-in for the OPC UA facility server (the production line's server that 030/034 reach through 064's FacilityClient):
// serves the "Facility" object and its "Facility.Get" method on the OPC UA stand-in, to clients of any process (Program.cs).
using System.Xml.Linq;
using DORLELIO.UA;
using DORLELIO.UA.Facility.Client;
using Opc.Ua;
using Opc.Ua.Server;

namespace FacilityServer
{
    /// <summary>
    /// Facility.Get takes the request XML (064's Request) and answers [0] error code, [1] error text and [2] the response
    /// XML (064's Response): the request's transaction id, request name and facility, and a Result. What a request asks
    /// for beyond that is added in Answer, from the processes file and into the results file.
    /// </summary>
    public class FacilityOpcServer : StandardServer
    {
        public const string NamespaceUri = "urn:DORLELIO:UA:Facility";
        public const int ErrorCode_InvalidRequest = 1;
        public const int ErrorCode_NoProcess = 2;

        /// <summary>One process a line: "BoardCode;OrderNumber;TestType;LED,LED,..."; Process_Start names the board among its scans.</summary>
        public string ProcessesFile { get; set; } = "processes.csv";

        /// <summary>Each Process_Complete request is appended to it, one a line.</summary>
        public string ResultsFile { get; set; } = "results.xml";

        public void Start(params string[] urls)
        {
            Start(new ApplicationConfiguration
            {
                ApplicationName = "DORLELIO.UA.Facility.Server",
                ApplicationUri = "urn:localhost:DORLELIO:UA:Facility.Server",
                ApplicationType = ApplicationType.Server,
                ServerConfiguration = new ServerConfiguration { BaseAddresses = new StringCollection(urls) }
            });
        }

        protected override MasterNodeManager CreateMasterNodeManager(IServerInternal server, ApplicationConfiguration configuration)
            => new MasterNodeManager(server, configuration, null, new FacilityNodeManager(server, configuration, this));

        /// <summary>
        /// Process_Start: the process of the first line of the processes file whose board is among the request's scans, with
        /// its order, its board and clips (as 030 reads them) and its programs 1 = test type and 2 = board (as 034 reads
        /// them). Process_Complete: the request is appended to the results file.
        /// </summary>
        protected virtual void Answer(Request request, Response response)
        {
            switch (request.RequestName)
            {
                case "Process_Start":
                    var scans = request.GetElements("Scan", request.GetElement("Scans")).Select(scan => request.GetAttribute(scan, "ScanData")).ToList();
                    var line = File.Exists(ProcessesFile) ? File.ReadLines(ProcessesFile).Select(l => l.Split(';')).FirstOrDefault(p => p.Length > 3 && scans.Contains(p[0])) : null;
                    if (line == null)
                    {
                        SetResult(response, response.ResultElement, ErrorCode_NoProcess, $"No process for the scans {string.Join(", ", scans)}");
                        return;
                    }
                    var process = response.AddElement("Process");
                    response.SetAttribute(process, "ProcessId", Guid.NewGuid().ToString());
                    response.SetAttribute(process, "ProcessType", line[2]);
                    var order = response.AddElement("Order", process);
                    response.SetAttribute(order, "ScanCode", line[1]);
                    var programs = response.AddElement("Programs", order);
                    foreach (var (index, number) in new[] { ("1", line[2]), ("2", line[0]) })
                    {
                        var program = response.AddElement("Program", programs);
                        response.SetAttribute(program, "ProgramIndex", index);
                        response.SetAttribute(program, "ProgramNumber", number);
                    }
                    var board = response.AddElement("Board", process);
                    response.SetAttribute(board, "ScanCode", line[0]);
                    var clips = response.AddElement("Clips", board);
                    foreach (var led in line[3].Split(',', StringSplitOptions.RemoveEmptyEntries)) response.SetAttribute(response.AddElement("Clip", clips), "Led", led);
                    break;
                case "Process_Complete":
                    lock (ResultsFile) File.AppendAllText(ResultsFile, request.Document.ToString(SaveOptions.DisableFormatting) + Environment.NewLine);
                    break;
                default:
                    SetResult(response, response.ResultElement, ErrorCode_InvalidRequest, $"Request {request.RequestName} unknown");
                    break;
            }
        }

        /// <summary>The response's Result: its error code (also its error type; 0 for none) and error text.</summary>
        private static void SetResult(Response response, XElement result, int errorCode, string errorText)
        {
            response.SetAttribute(result, Response.Attribute_ErrorCode, $"{errorCode}");
            response.SetAttribute(result, Response.Attribute_ErrorType, $"{errorCode}");
            response.SetAttribute(result, Response.Attribute_ErrorText, errorText);
        }

        internal void Get(string requestXml, out int errorCode, out string errorText, out string responseXml)
        {
            var exception = XmlManager.TryParseDocument(requestXml, out var document);
            if (exception != null)
            {
                errorCode = ErrorCode_InvalidRequest;
                errorText = exception.Message;
                responseXml = null;
                return;
            }

            var request = new Request(document);
            var response = new Response(new XDocument(new XElement(Transaction.Element_Transaction)));
            response.SetAttribute(response.TransactionElement, Transaction.Attribute_TransactionId, request.TransactionId);
            response.SetAttribute(response.TransactionElement, Transaction.Attribute_RequestName, request.RequestName);
            var facility = response.AddElement(Transaction.Element_Facility);
            response.SetAttribute(facility, Transaction.Attribute_FacilityName, request.FacilityName);
            response.SetAttribute(facility, Transaction.Attribute_Operation, request.Operation);

            var complete = request.TransactionId != null && request.RequestName != null && request.FacilityName != null;
            SetResult(response, response.AddElement(Response.Element_Result), complete ? 0 : ErrorCode_InvalidRequest, complete ? string.Empty : "TransactionId, RequestName or FacilityName missing");
            if (complete)
            {
                Answer(request, response);
            }

            errorCode = 0;
            errorText = null;
            responseXml = response.Document.ToString();
            Console.WriteLine($"{request.RequestName} {request.FacilityName}: {document.ToString(SaveOptions.DisableFormatting)} -> {response.Document.ToString(SaveOptions.DisableFormatting)}");
        }
    }

    internal class FacilityNodeManager : CustomNodeManager2
    {
        private readonly FacilityOpcServer _facilityServer;

        public FacilityNodeManager(IServerInternal server, ApplicationConfiguration configuration, FacilityOpcServer facilityServer)
            : base(server, configuration, FacilityOpcServer.NamespaceUri)
        {
            _facilityServer = facilityServer;
        }

        public override void CreateAddressSpace(IDictionary<NodeId, IList<IReference>> externalReferences)
        {
            lock (Lock)
            {
                var facility = new BaseObjectState(null) { NodeId = new NodeId("Facility", NamespaceIndex), BrowseName = new QualifiedName("Facility", NamespaceIndex) };
                facility.AddReference(ReferenceTypeIds.Organizes, true, ObjectIds.ObjectsFolder);
                if (!externalReferences.TryGetValue(ObjectIds.ObjectsFolder, out var references))
                {
                    externalReferences[ObjectIds.ObjectsFolder] = references = new List<IReference>();
                }
                references.Add(new NodeStateReference(ReferenceTypeIds.Organizes, false, facility.NodeId));

                var get = new MethodState(facility) { NodeId = new NodeId("Facility.Get", NamespaceIndex), BrowseName = new QualifiedName("Get", NamespaceIndex), OnCallMethod = OnGet };
                get.InputArguments = Arguments(get, "InputArguments", new Argument("Request", DataTypeIds.String, -1, "Request XML"));
                get.OutputArguments = Arguments(get, "OutputArguments", new Argument("ErrorCode", DataTypeIds.Int32, -1, "Error code"),
                    new Argument("ErrorText", DataTypeIds.String, -1, "Error text"), new Argument("Response", DataTypeIds.String, -1, "Response XML"));
                facility.AddChild(get);

                AddPredefinedNode(SystemContext, facility);
            }
        }

        private PropertyState<Argument[]> Arguments(MethodState method, string name, params Argument[] arguments)
            => new PropertyState<Argument[]>(method) { NodeId = new NodeId($"{method.NodeId.Identifier}.{name}", NamespaceIndex), BrowseName = name, DataType = DataTypeIds.Argument, ValueRank = 1, Value = arguments };

        private ServiceResult OnGet(ISystemContext context, MethodState method, IList<object> inputArguments, IList<object> outputArguments)
        {
            _facilityServer.Get(inputArguments[0] as string, out var errorCode, out var errorText, out var responseXml);
            outputArguments[0] = errorCode;
            outputArguments[1] = errorText;
            outputArguments[2] = responseXml;
            return ServiceResult.Good;
        }
    }
}
