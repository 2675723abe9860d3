/*
 * Tests the OPC UA client wrappers against servers running in this process. A generic client is
 * checked against a small machine server built here, the facility client against the facility
 * server's OPC server, and both clients for the error results they give when no server answers.
 * FreeUrl gives each server a loopback endpoint on a port the OS reported as free. MachineServer
 * plugs MachineNodeManager into the OPC UA server stack, and the node manager builds a Machine
 * folder under Objects holding a writable State string and a Reset method.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using DORLELIO.UA.Facility.Client;
using DORLELIO.UA.Opc.Client.Extended;
using DORLELIO.UA.Opc.Client.Extended.Enums;
using FacilityServer;
using Opc.Ua;
using Opc.Ua.Server;
using OpcErrors = DORLELIO.UA.Opc.Client.ActionResult.Errors;

namespace Cliptest.Tests
{
    public class UATests
    {
        /// <summary>
        /// Binding to port 0 makes the OS choose a port, which is released at once for the server
        /// to use.
        /// </summary>
        private static string FreeUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"opc.tcp://127.0.0.1:{port}/DORLELIO/UA/Opc/Server";
        }

        [Fact]
        public void OpcClient_BrowsesReadsWritesSubscribesAndCalls()
        {
            var url = FreeUrl();
            using var server = new MachineServer();
            // A minimal configuration giving only the names and the endpoint address.
            server.Start(new ApplicationConfiguration { ApplicationName = "Machine", ApplicationUri = "urn:localhost:Machine", ServerConfiguration = new ServerConfiguration { BaseAddresses = { url } } });
            using var client = new OpcClient("UA.Tests");
            var changes = new BlockingCollection<string>();
            // Each change is formatted as "NodeId=value" into a blocking collection, so the test
            // can wait for it with a timeout.
            client.MonitoredItemChanged += (_, e) => changes.Add($"{e.NodeId}={e.Data}");

            Assert.Equal(OperationStatus.SUCCESS, client.Connect(url).OperationStatus);
            Assert.Contains(client.BrowseNodes(), node => node.Name == "Objects");
            // i=85 is the standard OPC UA Objects folder, under which the node manager places
            // Machine.
            var machine = client.BrowseNode("i=85").Single(node => node.Name == "Machine");
            // The children come back in the order the node manager added them: the State variable,
            // then the Reset method.
            Assert.Equal(new[] { "State:Variable", "Reset:Method" }, client.BrowseNode(machine.Id).Select(node => $"{node.Name}:{node.NodeType}"));
            Assert.Equal("idle", client.ReadValue("ns=2;s=Machine.State").OperationData);

            // Subscribing delivers the current value first, so "idle" arrives before any write.
            client.AddMonitoredItem("ns=2;s=Machine.State");
            Assert.True(changes.TryTake(out var change, 5000));
            Assert.Equal("ns=2;s=Machine.State=idle", change);
            Assert.Equal(OperationStatus.SUCCESS, client.WriteValue("ns=2;s=Machine.State", "running").OperationStatus);
            Assert.True(changes.TryTake(out change, 5000));
            Assert.Equal("ns=2;s=Machine.State=running", change);
            // Reset returns the state it had, "running", then sets it back to "idle", which the
            // subscription reports next.
            Assert.Equal(new object[] { "running" }, client.Call("ns=2;s=Machine", "ns=2;s=Machine.Reset"));
            Assert.True(changes.TryTake(out change, 5000));
            Assert.Equal("ns=2;s=Machine.State=idle", change);

            Assert.Equal(OperationStatus.SUCCESS, client.Disconnect().OperationStatus);
            Assert.False(client.IsConnected);
            // Disconnect closes the session on the server too, leaving none open.
            Assert.Empty(server.SessionManager.GetSessions());
        }

        [Fact]
        public void FacilityClient_GetsTheFacilityServersAnswer()
        {
            var url = FreeUrl();
            using var server = new FacilityOpcServer();
            server.Start(url);
            var client = new FacilityClient();
            Assert.Equal(0, client.InitializeWithoutConfigFile().ErrorCode);
            // The first URL has no server behind it, so the successful connect shows the client
            // moves on to the second.
            client.SetServerUrls(new[] { FreeUrl(), url });
            client.SetUserIdentity("operator", "secret");

            Assert.Equal(0, client.Connect().ErrorCode);
            Assert.True(client.IsConnected);
            // The user identity set above reaches the server as the session's display name.
            Assert.Equal("operator", server.SessionManager.GetSessions().Single().Identity.DisplayName);
            var request = new Request("Process_Start", "WP1", "OGC");
            var result = client.Get(request);

            // ErrorCode 0 means the call itself worked; the facility's own answer is in
            // Response.ErrorCode.
            Assert.Equal(0, result.ErrorCode);
            // the request names no board: the facility knows no process for it
            Assert.Equal(FacilityOpcServer.ErrorCode_NoProcess, result.Response.ErrorCode);
            // The response echoes the request's transaction id, name, facility and operation.
            Assert.Equal((request.TransactionId, "Process_Start", "WP1", "OGC"),
                (result.Response.TransactionId, result.Response.RequestName, result.Response.FacilityName, result.Response.Operation));
            Assert.Equal(0, client.Disconnect().ErrorCode);
            Assert.False(client.IsConnected);
        }

        [Fact]
        public void Clients_ReportWhereConnectingFails()
        {
            using var opcClient = new OpcClient();
            // With no server listening, Connect gives DEVICE_NOT_READY and a read on the
            // unconnected client gives UNKNOWN_ERROR.
            Assert.Equal(OperationStatus.DEVICE_NOT_READY, opcClient.Connect(FreeUrl()).OperationStatus);
            Assert.Equal(OperationStatus.UNKNOWN_ERROR, opcClient.ReadValue("i=85").OperationStatus);

            var client = new FacilityClient();
            // The errors follow the setup steps: no URLs gives ServerUrlNotFound, URLs without
            // initialisation give the configuration error, and initialisation without a listening
            // server gives the session error.
            Assert.Equal((int)ActionResult.Errors.ServerUrlNotFound, client.Connect().ErrorCode);
            client.SetServerUrls(new[] { FreeUrl() });
            Assert.Equal((int)OpcErrors.OpcApplicationConfigurationNotFound, client.Connect().ErrorCode);
            client.InitializeWithoutConfigFile();
            Assert.Equal((int)OpcErrors.CouldNotCreateOpcSession, client.Connect().ErrorCode);
            // Get with no session fails before sending, and Get(null) reports a missing request.
            Assert.Equal((int)OpcErrors.SessionNotFound, client.Get(new Request("Process_Start", "WP1", "OGC")).ErrorCode);
            Assert.Equal((int)ActionResult.Errors.RequestNotDefined, client.Get(null).ErrorCode);
        }

        /// <summary>A machine with a state (string) and a method that resets it and returns the state it had.</summary>
        private class MachineServer : StandardServer
        {
            /// <summary>
            /// Registers MachineNodeManager as the server's custom node manager.
            /// </summary>
            protected override MasterNodeManager CreateMasterNodeManager(IServerInternal server, ApplicationConfiguration configuration)
                => new MasterNodeManager(server, configuration, null, new MachineNodeManager(server, configuration));
        }

        private class MachineNodeManager : CustomNodeManager2
        {
            /// <summary>
            /// The namespace URI given here is what NamespaceIndex refers to, shown as ns=2 in the
            /// node ids the test uses.
            /// </summary>
            public MachineNodeManager(IServerInternal server, ApplicationConfiguration configuration) : base(server, configuration, "urn:UA.Tests:Machine") { }

            public override void CreateAddressSpace(IDictionary<NodeId, IList<IReference>> externalReferences)
            {
                var machine = new FolderState(null) { NodeId = new NodeId("Machine", NamespaceIndex), BrowseName = "Machine" };
                // A forward Organizes reference from the Objects folder makes Machine appear when
                // Objects is browsed.
                externalReferences[ObjectIds.ObjectsFolder] = new List<IReference> { new NodeStateReference(ReferenceTypeIds.Organizes, false, machine.NodeId) };
                // Read and write access to the current value are both granted, which WriteValue in
                // the test needs.
                var state = new BaseDataVariableState(machine)
                {
                    NodeId = new NodeId("Machine.State", NamespaceIndex), BrowseName = "State", DataType = DataTypeIds.String, Value = "idle",
                    AccessLevel = AccessLevels.CurrentReadOrWrite, UserAccessLevel = AccessLevels.CurrentReadOrWrite
                };
                var reset = new MethodState(machine)
                {
                    NodeId = new NodeId("Machine.Reset", NamespaceIndex), BrowseName = "Reset",
                    OnCallMethod = (context, method, inputs, outputs) =>
                    {
                        // The old value is added to the outputs before the reset, so the caller
                        // gets "running" rather than "idle".
                        outputs.Add(state.Value);
                        state.Value = "idle";
                        // ClearChangeMasks reports the new value to subscriptions; without it the
                        // monitored item would not see "idle".
                        state.ClearChangeMasks(context, false);
                        return ServiceResult.Good;
                    }
                };
                // The children are attached before AddPredefinedNode, so the whole tree is
                // registered in one step.
                machine.AddChild(state);
                machine.AddChild(reset);
                AddPredefinedNode(SystemContext, machine);
            }
        }
    }
}
