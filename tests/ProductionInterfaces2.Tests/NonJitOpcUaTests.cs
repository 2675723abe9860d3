/*
 * Runs the NonJIT OPC UA processor against an in-test facility server that records every request
 * and answers Process_Start with a process, an order and two programs. A board scan at WP7 must
 * raise exactly one test start carrying the order's scan code and the board. The finished test
 * then carries the start request's custom details as notes, and it must send Process_Complete with
 * the workplace and the process id. The processor's calls run through Task.Run, off the test
 * thread.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Interface.NonJIT.OpcUA;
using DORLELIO.UA.Facility.Client;

namespace Cliptest.Tests;

public class NonJitOpcUaTests
{
    // The facility answers Process_Start with an order whose programs are the test kind (20: clip test) and the board.
    public class Facility : FacilityServer.FacilityOpcServer
    {
        /// <summary>
        /// Written under a lock; the test reads it only after the awaited calls have returned.
        /// </summary>
        public readonly List<Request> Requests = new();

        protected override void Answer(Request request, Response response)
        {
            lock (Requests) Requests.Add(request);
            // Requests other than Process_Start get an empty response.
            if (request.RequestName != "Process_Start") return;
            var process = response.AddElement("Process");
            response.SetAttribute(process, "ProcessId", "P7");
            var order = response.AddElement("Order", process);
            response.SetAttribute(order, "ScanCode", "ORD7");
            var programs = response.AddElement("Programs", order);
            // Program 1 carries the test kind 20 (clip test) and program 2 carries the board B7.
            foreach (var (index, number) in new[] { ("1", "20"), ("2", "B7") })
            {
                var program = response.AddElement("Program", programs);
                response.SetAttribute(program, "ProgramIndex", index);
                response.SetAttribute(program, "ProgramNumber", number);
            }
        }
    }

    [Fact]
    public async Task ScansRequestATestFromTheFacilityAndTheFinishedTestIsCompletedThere()
    {
        // Takes a free OPC UA address from the helper in the Drarivex4 tests.
        var url = Drarivex4Tests.FreeOpcUrl();
        using var facility = new Facility();
        facility.Start(url);
        using var processor = new NonJITOpcUAProcessor();
        // The connection string is the URL followed by a user name and a password, separated by
        // semicolons.
        processor.Init(new Settings { ConnectionString = $"{url};operator;secret", CriticalEventsFileSettings = new() }, TestBackend.Create().Backend, out _);
        var board = new ScannerMessageSetting { MessageType = ScannerMessageType.Board };
        var client = new ClientSettings();
        client.Processing.Workplace = "WP7";
        client.ScannerMessageConfiguration.Required = new List<ScannerMessageSetting> { board };
        processor.RegisterClient("c7", client);
        var starts = new List<ProductionInterfaceRequestEventArgs>();
        processor.TestStart += (_, e) => starts.Add(e);

        await Task.Run(() => processor.HandleScanMessage("c7", new ScannerMessage { MessageType = ScannerMessageType.Board, Data = "B7", MessageSettingId = board.Id }, "WP7", false));

        // The start event has already been raised when HandleScanMessage returns, so exactly one
        // start is expected here.
        var request = Assert.Single(starts).Request;
        // ORD7 is the order's ScanCode from the facility's answer, and B7 is the scanned board.
        Assert.Equal(("ORD7", "B7"), (request.OrderNumber, request.Board));

        var test = new Test { Workplace = "WP7", Type = TestType.ClipTest, Status = TestStatus.Finished, Result = TestResult.IO, Board = new Board("B7") };
        // the service keeps the start request's custom details as the test's notes
        test.Notes.AddRange(request.CustomDetails.Select(d => new DORLELIO.Cliptest.Base.DataTypes.Entities.TestNote { Name = d.Key, Content = d.Value }));
        await Task.Run(() => processor.TestProcessor_TestChangedEvent(new TestChangedEventArgs(test)));

        // Process_Complete is expected as the last request the facility received.
        var complete = facility.Requests.Last();
        Assert.Equal(("Process_Complete", "WP7"), (complete.RequestName, complete.FacilityName));
        // P7 is the ProcessId from the Process_Start answer, so the completion refers to the
        // process the scan started.
        Assert.Equal("P7", complete.GetAttribute(complete.GetElement("Process"), "ProcessId"));
    }
}
