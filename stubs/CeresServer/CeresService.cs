// Stand-in for the Ceres MES (not available here): serves 008's RpcExecute (Execute, AddData, GetData in parts) on
// 127.0.0.1 and answers 027's JSON requests from their content: Server/GetServer with its server info,
// ItemProcess/StartItem with the item of the orders file (line "ItemCode;BoardCode;TestType;LED,LED,...") named by the
// request, ItemProcess/CompleteItem by appending the request to the results file and answering the completed item.
using System.Collections.Concurrent;
using System.Text;
using BELTEZA.Ceres.Rpc.Client;
using Grpc.Core;
using Newtonsoft.Json.Linq;

namespace CeresServer;

public class CeresService(CeresOptions options) : RpcExecute.RpcExecuteBase
{
    private const int MaxReplyPart = 4096;
    private static readonly ConcurrentDictionary<string, StringBuilder> Added = new();
    private static readonly ConcurrentDictionary<string, ConcurrentQueue<string>> Replies = new();
    private static readonly ConcurrentDictionary<Guid, JObject> Started = new();
    private static readonly DateTime ServerStarted = DateTime.Now;

    public override Task<AddDataReply> AddData(AddDataRequest request, ServerCallContext context)
    {
        Added.GetOrAdd(request.Id, _ => new StringBuilder()).Append(request.Data);
        return Task.FromResult(new AddDataReply());
    }

    public override Task<GetDataReply> GetData(GetDataRequest request, ServerCallContext context)
    {
        string data = Replies.TryGetValue(request.Id, out var parts) && parts.TryDequeue(out var part) ? part : string.Empty;
        return Task.FromResult(new GetDataReply { Data = data });
    }

    public override Task<ExecuteReply> Execute(ExecuteRequest request, ServerCallContext context)
    {
        string data = (Added.TryRemove(request.Id, out var added) ? added.ToString() : string.Empty) + request.Data;
        string answer = Answer(request.Scope, request.Request, JObject.Parse(data)).ToString(Newtonsoft.Json.Formatting.None);
        var parts = answer.Chunk(MaxReplyPart).Select(c => new string(c)).ToList();
        Replies[request.Id] = new ConcurrentQueue<string>(parts.Skip(1));
        Console.WriteLine($"{request.Scope}/{request.Request}: {data} -> {answer}");
        return Task.FromResult(new ExecuteReply { Data = parts[0], DataCount = parts.Count - 1 });
    }

    private JObject Answer(string scope, string name, JObject request)
    {
        switch ($"{scope}/{name}")
        {
            case "Server/GetServer":
                return JObject.FromObject(new { ServiceName = "Ceres", ApplicationName = "CeresServer stand-in", ApplicationVersion = "1.0", ServerStarted });
            case "ItemProcess/StartItem":
                string itemCode = (string)request.SelectToken("Item.ItemCode");
                string[] order = File.ReadLines(options.OrdersFile).Select(l => l.Split(';')).FirstOrDefault(o => o[0] == itemCode);
                if (order == null)
                {
                    return Error($"Item '{itemCode}' unknown");
                }
                var item = new JObject { ["ItemId"] = Guid.NewGuid(), ["ItemCode"] = itemCode, ["Instance"] = "1", ["OrderNumber"] = itemCode, ["OrderType"] = order[2] };
                Started[(Guid)item["ItemId"]] = item;
                return new JObject
                {
                    ["Item"] = item,
                    ["Board"] = new JObject { ["BoardCode"] = order[1] },
                    ["Machine"] = request["Machine"],
                    ["ProcessDatas"] = new JArray(
                        new JObject { ["Name"] = "Parameters", ["Type"] = "Parameters", ["Parameters"] = new JArray(new JObject { ["Name"] = "testtype", ["Value"] = order[2] }) },
                        new JObject { ["Name"] = "TestList", ["Type"] = "Values", ["Values"] = new JArray(order[3].Split(',', StringSplitOptions.RemoveEmptyEntries)) })
                };
            case "ItemProcess/CompleteItem":
                if (!Guid.TryParse((string)request.SelectToken("Item.ItemId"), out var itemId) || !Started.TryRemove(itemId, out var started))
                {
                    return Error($"Item '{request.SelectToken("Item.ItemId")}' was not started");
                }
                lock (options)
                {
                    File.AppendAllText(options.ResultsFile, request.ToString(Newtonsoft.Json.Formatting.None) + Environment.NewLine);
                }
                return new JObject { ["Item"] = started, ["Machine"] = request["Machine"] };
            default:
                return Error($"Request '{scope}/{name}' unknown");
        }
    }

    private static JObject Error(string message) => new() { ["Context"] = new JObject { ["ErrorMessage"] = message } };
}

public class CeresOptions
{
    public string OrdersFile { get; set; } = "orders.csv";
    public string ResultsFile { get; set; } = "results.jsonl";
}
