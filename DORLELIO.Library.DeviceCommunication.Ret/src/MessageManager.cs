/*
 * Connects a list of bus nodes to a transport provider in both directions. Nodes raise
 * MessageToSend, and MessagesToSendNotify turns each message into an extended CAN frame for the
 * provider. Incoming frames go through HandleCanMessage, which decodes the node address, writes
 * results into the matching node and signals that node's wait handles. Each public read method
 * resets one of those handles, asks the node to send a request, and then waits up to five seconds
 * for the receive path to set it, so both sides share state only through Node properties and
 * events. Commands with serial number 0 go to every node.
 */
#region using

using DORLELIO.Library.BusCommunication.CAN;
using DORLELIO.Library.BusCommunication.CAN.Logging;
using DORLELIO.Library.DeviceCommunication.Ret.EventArgs;
using DORLELIO.Library.DeviceCommunication.Ret.Node;
using DORLELIO.Library.DeviceCommunication.Ret.ReadRequests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using Channels = DORLELIO.Library.DeviceCommunication.Ret.Enums.Channels;

#endregion

namespace DORLELIO.Library.DeviceCommunication.Ret
{
    /// <summary>
    /// Owns the transport provider and every node handed to it: Dispose unsubscribes from them and
    /// disposes them.
    /// </summary>
    public class MessageManager : IDisposable
    {
        #region Fields

        /// <summary>
        /// Guards Dispose(bool) so that a second call does nothing.
        /// </summary>
        private bool _disposed = false;
        private readonly TransportProvider _transportProvider;

        public SendDelegate Send;

        #region delegates

        public delegate void SendDelegate(CANMessage message);

        #endregion

        #endregion

        #region properties

        #region IsConnected

        /// <summary>
        /// False when there is no provider as well as when the provider reports it is not
        /// connected.
        /// </summary>
        public bool IsConnected => _transportProvider?.IsConnected == true;

        #endregion

        #region Nodes

        /// <summary>
        /// A private copy built in the constructor, so later changes to the caller's sequence are
        /// not seen here; change membership only through AddNode and RemoveNode so that event
        /// subscriptions stay matched.
        /// </summary>
        public List<Node.Node> Nodes { get; }

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Raised once for each ping reply that HandleCanMessage recognises, carrying the serial
        /// number the replying node reported.
        /// </summary>
        public event EventHandler<PingEventArgs> PingReceived;

        internal void OnPingReceived(uint serialNumber)
        {
            PingReceived?.Invoke(this, new PingEventArgs(serialNumber));
        }

        public event EventHandler<InputChangedEventArgs> InputChanged;

        /// <summary>
        /// The node argument comes from the sender of the node's own event and is null when that
        /// sender is not a Node.
        /// </summary>
        internal void OnInputChanged(int channel, ChannelState state, Node.Node node)
        {
            InputChanged?.Invoke(this, new InputChangedEventArgs(channel, state, node));
        }

        /// <summary>
        /// Forwards the provider's connection state arguments unchanged, but with this manager as
        /// the sender.
        /// </summary>
        public event EventHandler<ConnectionStateEventArgs> ConnectionStatusChanged;
        private void OnConnectionStatusChanged(ConnectionStateEventArgs e)
        {
            ConnectionStatusChanged?.Invoke(this, e);
        }

        #endregion

        #region private methode


        #region constructor and dispose
        /// <summary>
        /// Create an instance of message manager
        /// </summary>
        /// <param name="transportProvider">Reference to the physical interface</param>
        /// <param name="nodes">List of all physical nodes known of</param>
        public MessageManager(TransportProvider transportProvider, IEnumerable<Node.Node> nodes)
        {
            // The provider is dereferenced right below, so a null provider fails here even though
            // other members check for null.
            _transportProvider = transportProvider;
            // ToList copies the sequence once, so a lazily built sequence is not evaluated again.
            Nodes = nodes.ToList();

            // From here on, every frame from the provider runs HandleCanMessage on whatever thread
            // the provider raises Received on.
            _transportProvider.Received += Received;
            _transportProvider.ConnectionStatusChanged += _transportProvider_ConnectionStatusChanged;

            // all Messages to send events of nodes will be forwarded
            // to the Message manager in order to route them to the physical interface
            foreach (var node in Nodes)
            {
                // Every outgoing node message reaches the bus only through this subscription.
                node.MessageToSend += MessagesToSendNotify;
                node.InputChanged += Node_InputChanged;
            }

        }
        private void _transportProvider_ConnectionStatusChanged(object sender, ConnectionStateEventArgs e)
        {
            OnConnectionStatusChanged(e);
        }

        /// <summary>
        /// Add a new node to the manager
        /// </summary>
        /// <param name="node">The Node that should be added</param>
        public void AddNode(Node.Node node)
        {
            // Nothing checks for duplicates: adding the same node twice subscribes it twice and
            // lists it twice, so each of its messages would be sent twice.
            node.MessageToSend += MessagesToSendNotify;
            node.InputChanged += Node_InputChanged;
            Nodes.Add(node);
        }

        /// <summary>
        /// Remove a node from the manager
        /// </summary>
        /// <param name="node"></param>
        public void RemoveNode(Node.Node node)
        {
            // Removes one subscription and the first matching list entry. The removed node is not
            // disposed and remains the caller's to dispose.
            node.MessageToSend -= MessagesToSendNotify;
            node.InputChanged -= Node_InputChanged;
            Nodes.Remove(node);

        }

        private void Node_InputChanged(object sender, InputChangedEventArgs e)
        {
            // Re-raises a node's input change on the manager, adding the node that reported it.
            OnInputChanged(e.Channel, e.State, sender as Node.Node);
        }

        #endregion

        #region send and receive to physical layer

        /// <summary>
        /// Is called from the nodes instance in order to route the message to the physical layer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void MessagesToSendNotify(object sender, MessageToSendEventArgs e)
        {
            // The cast throws if the sender is not a Node.
            Node.Node node = (Node.Node)sender;
            // Finds the root of the sender's tree, meaning the node with the same Base and L1, L2
            // and L3 all zero. Example: a sender at (5, 2, 1, 0) looks for (5, 0, 0, 0). First
            // throws InvalidOperationException when no such node is in Nodes.
            Node.Node rootNode = Nodes.First(n => n.Address == new NodeAddress(node.Address.Base, 0, 0, 0));

            // WaitOne(0) only tests the handle without blocking. The handle is set in
            // HandleCanMessage when a Read or Command acknowledgement arrives. When it is not set,
            // only a warning is logged, and the message is still sent below.
            if (rootNode != null && !rootNode.NoAwaitingAck.WaitOne(0))
            {
                Logger.Log(LogLevels.Warn, $"Root-Node '{rootNode}' of Node '{node}' has still an awaiting NACK. But there was no response => reset.");
            }

            Logger.Log(LogLevels.Debug, string.Format("Sending Message: {0}", e.Message));
            // The provider's Send is called on the thread that raised the node's event.
            _transportProvider.Send(ToCanMessage(e.Message));
        }

        /// <summary>
        /// Get the Message with given parameters to the can layer
        /// </summary>
        /// <param name="message">Message to transform</param>
        /// <returns>CAN Message which can be sent on physical layer</returns>
        public static CANMessage ToCanMessage(Message message)
        {
            // CAN-Format: ID-> [0..7]: RequestClass, [8..15]: BaseAddress, [16..28]: free
            uint id = message.Id;
            // The message Id is used unchanged as the 29-bit extended identifier and the payload
            // is passed through as is, so HandleCanMessage below reads the same bit layout.
            return new CANMessage(FrameType.Extended, id, message.Data);
        }

        /// <summary>
        /// Message received Event of physical layer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Received(object sender, ReceivedEventArgs e)
        {
            // All decoding happens synchronously inside the provider's Received event.
            HandleCanMessage(e.Message);
        }

        /// <summary>
        /// Handle CanMessage and route to appropriate node
        /// </summary>
        /// <param name="canMessage">CAN Message</param>
        private void HandleCanMessage(CANMessage canMessage)
        {
            // CAN-Format:
            //  Bit  0-7:  RequestClass
            //  Bit 8-15:  High-BaseAddress
            //  Data bytes 0-2: L1-, L2- and L3-Address

            // Decode the Addressed Node Address and Node
            if((0xffff0000 & canMessage.Id) == 0x00020000)
            {
                // A frame whose upper 16 identifier bits equal 0x0002 is a ping reply whatever its
                // length; example Id 0x00021234. The serial number is bytes 4 to 7 read in the
                // machine's byte order, so BitConverter throws for frames shorter than 8 bytes.
                // Ping replies never reach the node routing below.
                UInt32 ret = BitConverter.ToUInt32(canMessage.Data, 4);
                Logger.Log(LogLevels.Debug, $"Received ping from serial number: {ret}");

                OnPingReceived(ret);
                return;
            }

            // The low byte of the identifier selects the request class. Example: Id 0x00000503
            // gives class byte 0x03 and base address 0x05.
            var requestClass = (RequestClass)((byte)(0x000000ff & canMessage.Id));
            var data = canMessage.Data;

            // Only 8-byte frames are routed to nodes. Shorter frames, and frames whose address
            // matches no node, fall through to the unexpected-message log at the end.
            if (data.Length == 8)
            {
                // The full address combines identifier bits 8 to 15 as Base with data bytes 0, 1
                // and 2 as L1, L2 and L3. Data byte 3 holds the request code that each case below
                // reads.
                NodeAddress address = new NodeAddress(
                    (byte)((0x0000ff00 & canMessage.Id) >> 8),
                    data[0],
                     data[1],
                     data[2]);
                
                // Only the first node with an equal address receives the frame.
                var node = Nodes.FirstOrDefault(n => n.Address == address);

                if (node != null)
                {
                    // Built from all four parts of the matched node's address, so this looks up
                    // the node with exactly the address that was just matched.
                    Node.Node rootNode = Nodes.First(n => n.Address == new NodeAddress(node.Address.Base, node.Address.L1, node.Address.L2, node.Address.L3));
                    switch (requestClass)
                    {
                        case RequestClass.Read:
                            var readRequestCode = (ReadRequestCode)data[3];
                            // Setting NoAwaitingAck lets the next MessagesToSendNotify find the
                            // handle signalled without logging a warning.
                            rootNode.NoAwaitingAck.Set();
                            // The acknowledgement object is built only to be logged.
                            var ack = new NACKMessage(canMessage.Id, data);
                            Logger.Log(LogLevels.Debug, string.Format("Receiving {0} ACK Message: {1}", readRequestCode, ack));
                            break;

                        case RequestClass.Command:
                            var commandRequestCode = (CommandRequestCode) data[3];
                            var ack2 = new NACKMessage(canMessage.Id, data);
                            Logger.Log(LogLevels.Debug, string.Format("Receiving {0} ACK Message: {1}", commandRequestCode, ack2));
                            rootNode.NoAwaitingAck.Set();
                            break;

                        // Read results write the decoded value into the node first and set its
                        // wait handle after, so a waiting read method finds the new value once it
                        // wakes.
                        case RequestClass.ReadResult:
                            var readReadResultRequestCode = (ReadRequestCode) data[3];
                            switch (readReadResultRequestCode)
                            {
                                
                                case ReadRequestCode.SerialNumber:
                                    var resultReadSerialNumber = new ReadSerialnumberResultMessage(address, data);
                                    Logger.Log(LogLevels.Debug, string.Format("Receiving {0} Message: {1}", readReadResultRequestCode, resultReadSerialNumber));
                                    // Writing SerialNumber here also lets later lookups by serial
                                    // number find this node.
                                    node.SerialNumber = resultReadSerialNumber.SerialNumber;
                                    node.SerialnumberRead.Set();
                                    break;

                                case ReadRequestCode.Status:
                                    var resultReadStatus = new ReadStatusResultMessage(address, data);
                                    Logger.Log(LogLevels.Debug, string.Format("Receiving {0} Message: {1}", readReadResultRequestCode, resultReadStatus));
                                    // Status has no wait handle, so no read method here waits for
                                    // this reply.
                                    node.Status = resultReadStatus.Status;
                                    break;

                                case ReadRequestCode.FirmwareVersion:
                                    var resultReadFirmwareVersion = new ReadFirmwareVersionResultMessage(address, data);
                                    Logger.Log(LogLevels.Debug, string.Format("Receiving {0} Message: {1}", readReadResultRequestCode, resultReadFirmwareVersion));
                                    node.FirmwareVersion = resultReadFirmwareVersion.FirmwareVersion;
                                    node.FirmwareVersionRead.Set();
                                    break;

                                case ReadRequestCode.ConfigIO8:
                                    var resultReadConfigIO8 = new ReadConfigIO8ResultMessage(address, data);
                                    Logger.Log(LogLevels.Debug, string.Format("Receiving {0} Message: {1}", readReadResultRequestCode, resultReadConfigIO8));
                                    // A ConfigIO8 reply replaces the lower pins and keeps the
                                    // existing entries for pins 8 and up. Example: if the old
                                    // configuration covers pins 0 to 15, the result is the eight
                                    // new entries followed by the old entries for pins 8 to 15.
                                    List<ChannelInfo> newShortChannelConfig = new List<ChannelInfo>(resultReadConfigIO8.IoConfigurations);
                                    newShortChannelConfig.AddRange(node.IoConfiguration.Where(io => io.Pin >= 8).ToList());
                                    node.IoConfiguration = newShortChannelConfig;
                                    node.LowerChannelsRead.Set();
                                    break;

                                case ReadRequestCode.ConfigIO16:
                                    var resultReadConfigIO16 = new ReadConfigIO16ResultMessage(address, data);
                                    Logger.Log(LogLevels.Debug, string.Format("Receiving {0} Message: {1}", readReadResultRequestCode, resultReadConfigIO16));
                                    // A ConfigIO16 reply puts the new entries first and keeps the
                                    // existing entries below pin 8, the opposite split from the
                                    // ConfigIO8 case. With both replies, the list ends up covering
                                    // both pin ranges.
                                    List<ChannelInfo> newLongChannelConfig = new List<ChannelInfo>(resultReadConfigIO16.IoConfigurations);
                                    newLongChannelConfig.AddRange(node.IoConfiguration.Where(io => io.Pin < 8).ToList());
                                    node.IoConfiguration = newLongChannelConfig;
                                    node.HigherChannelsRead.Set();
                                    break;

                                case ReadRequestCode.OutputChannels:
                                    var resultReadOutputChannels = new ReadOutputChannelsResultMessage(address, data);
                                    Logger.Log(LogLevels.Debug, string.Format("Receiving {0} Message: {1}", readReadResultRequestCode, resultReadOutputChannels));
                                    // The reported values are merged against the node's
                                    // configuration, so channels with no configuration entry are
                                    // dropped.
                                    node.OutputChannelStates = JoinChannelStates(node, resultReadOutputChannels.Values);
                                    node.OutputChannelsRead.Set();
                                    break;

                                case ReadRequestCode.InputChannels:
                                    var resultReadInputChannels = new ReadInputChannelsResultMessage(address, data);
                                    Logger.Log(LogLevels.Debug, string.Format("Receiving {0} Message: {1}", readReadResultRequestCode, resultReadInputChannels));
                                    node.InputChannelStates = JoinChannelStates(node, resultReadInputChannels.Values);
                                    node.InputChannelsRead.Set();
                                    break;
                            }
                            break;

                        case RequestClass.CommandResult:
                            var resultCommand = (CommandRequestCode)data[3];
                            // Command results are only logged; no handle is set and no node field
                            // is changed.
                            Logger.Log(LogLevels.Debug, string.Format("Receiving {0} Message", resultCommand));
                            break;

                        case RequestClass.Event:
                            var eventType = (EventRequestCode) data[3];
                            if (eventType == EventRequestCode.InputChannelEvent)
                            {
                                var @event = new InputChannelEventMessage(address, data);
                                Logger.Log(LogLevels.Debug, string.Format("Receiving {0} Message: {1}", eventType, @event));
                                // Only input-channel events are passed to the node. Any
                                // InputChanged the node raises reaches this manager's subscribers
                                // through Node_InputChanged.
                                node.HandleInputChangedEvent(@event.Channel, @event.State);
                            }

                            break;
                    }

                    // A routed frame never reaches the unexpected-message log, even when its class
                    // or code matched no case.
                    return;
                }
            }

            // unknown Message
            var message = new UnexpectedMessage(canMessage.Id, canMessage.Data);
            Logger.Log(LogLevels.Debug, $"Receiving unexpected Message: {message} - {canMessage}");
        }

        /// <summary>
        /// Builds one entry per entry in node.IoConfiguration, in that order. Each entry keeps its
        /// configured pin, direction and event flag, and takes the State reported for the same pin.
        /// Configured pins with no report are copied unchanged, and reported pins with no
        /// configuration are dropped. Example: configuration pins 0, 1, 2 with a report for pin 1
        /// only gives configuration 0, a new entry for 1 with the reported state, and configuration
        /// 2. An empty configuration gives an empty list.
        /// </summary>
        private IEnumerable<ChannelInfo> JoinChannelStates(Node.Node node, IEnumerable<ChannelInfo> states)
        {
            try
            {
                var result = new List<ChannelInfo>();
                List<ChannelInfo> list = states.ToList();
                foreach (ChannelInfo ioConfig in node.IoConfiguration)
                {
                    var state = list.FirstOrDefault(st => st.Pin == ioConfig.Pin);
                    if (state == null)
                    {
                        result.Add(ioConfig);
                        continue;
                    }
                    result.Add(new ChannelInfo(ioConfig.Pin, ioConfig.IsInput, state.State, ioConfig.EnableInputEvent));
                }
                return result;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, "Exception in JoinChannelStates", e);
                // If merging throws, the raw reported states are returned instead of the merged
                // list.
                return states;
            }
        }
        #endregion

        #region start and stop

        /// <summary>
        /// Start the underlaying physical layer
        /// </summary>
        /// <returns>true if the communication started.</returns>
        public bool Start()
        {
            try
            {
                // With a null provider nothing is started and the method still returns true.
                _transportProvider?.Start();
            }
            catch (Exception)
            {
                // Any exception from the provider is reported only as false; its details are lost.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stop the underlaying physical layer
        /// </summary>
        /// <returns>true if the communication stopped.</returns>
        public bool Stop()
        {
            try
            {
                // Same handling as Start: exceptions become false and a null provider counts as
                // success.
                _transportProvider?.Stop();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region config and command methode ping, set output, reset 

        /// <summary>
        /// Sends a ping to all nodes
        /// </summary>
        public void PingNodes()
        {
            // One broadcast ping; every reply comes back through HandleCanMessage as a separate
            // PingReceived event.
            _transportProvider.Send(ToCanMessage(new PingMessage()));
        }

        public bool TestConnection(out string error)
        {
            if( _transportProvider == null )
            {
                error = "TransportProvider is null";
                return false;
            }
            // Without a provider the method returns false and sets its own error text; otherwise
            // the provider's result and error text are returned.
            return _transportProvider.TestConnection(out error);
        }
        #endregion

        #endregion

        #region public methode
        #region Read configs out of nodes

        /// <summary>
        /// Read Channel configuration of given node
        /// </summary>
        /// <param name="serialNumber">serialnumber</param>
        public async Task<IEnumerable<ChannelInfo>> ReadChannelConfiguration(uint serialNumber)
        {
            // Lookup by serial number matches only nodes whose SerialNumber has already been set,
            // for example by a serial number read reply.
            var node = Nodes.FirstOrDefault(x => x.SerialNumber == serialNumber);
            if (node == null)
            {
                Logger.Log(LogLevels.Warn, string.Format("Node with serialnumber {0} not found", serialNumber));
                // An unknown node gives an empty list, while a timeout below gives null, so
                // callers need to handle both cases.
                return new List<ChannelInfo>();
            }

            // Both handles are reset before the request is sent; resetting them afterwards could
            // erase a reply that arrives quickly. HandleCanMessage sets LowerChannelsRead for a
            // ConfigIO8 reply and HigherChannelsRead for a ConfigIO16 reply.
            node.LowerChannelsRead.Reset();
            node.HigherChannelsRead.Reset();
            node.ReadChannelConfiguration();

            var timeout = TimeSpan.FromSeconds(5);
            TaskFactory factory = new TaskFactory();
            // The outer task returns the result of Task.Wait, which tells whether the inner task
            // finished within five seconds. Each WaitOne below may take up to five seconds, but
            // the outer limit caps the whole wait at five, and the WaitOne results themselves are
            // discarded.
            var result = await factory.StartNew(() =>
                factory.StartNew(() =>
                    {
                        node.LowerChannelsRead.WaitOne(timeout);
                        node.HigherChannelsRead.WaitOne(timeout);
                    }
                ).Wait(TimeSpan.FromSeconds(5)));

            if (result)
                return node.IoConfiguration;

            Logger.Log(LogLevels.Warn, $"ReadChannelConfiguration timed out");
            return null;
        }

        /// <summary>
        /// Configure the inputs on the given node (or all if 0 given)
        /// </summary>
        /// <param name="inputChannels">inputs channels which should be active</param>
        /// <param name="initialState">initial state of input channels</param>
        /// <param name="serialNumber">serial number of node</param>
        public void ConfigureChannels(Channels inputChannels, ChannelState initialState, uint serialNumber = 0)
        {
            // A serial number of 0 sends the configuration to every node.
            if (serialNumber == 0)
            {
                foreach (var n in Nodes)
                {
                    n.ConfigureChannels(inputChannels, initialState);
                }
            }
            else
            {
                var node = Nodes.FirstOrDefault(x => x.SerialNumber == serialNumber);
                // An unknown serial number is ignored without any log entry.
                node?.ConfigureChannels(inputChannels, initialState);
            }
        }

        /// <summary>
        /// Read Firmware version of given node
        /// </summary>
        /// <param name="serialNumber">serialnumber</param>
        public async Task<string> GetFirmwareVersion(uint serialNumber)
        {
            // Same flow as ReadChannelConfiguration, but with one handle, which is set by the
            // FirmwareVersion read result.
            var node = Nodes.FirstOrDefault(x => x.SerialNumber == serialNumber);
            if (node == null)
            {
                Logger.Log(LogLevels.Warn, string.Format("Node with serialnumber {0} not found", serialNumber));
                return "Unknown";
            }

            node.FirmwareVersionRead.Reset();
            node.GetFirmwareVersion();
            TaskFactory factory = new TaskFactory();
            var result = await factory.StartNew(() =>
                factory.StartNew(() =>
                    node.FirmwareVersionRead.WaitOne(TimeSpan.FromSeconds(5))
                ).Wait(TimeSpan.FromSeconds(5)));

            if (result)
                return $"{node.FirmwareVersion}";

            Logger.Log(LogLevels.Warn, $"GetFirmwareVersion timed out");
            return "Unknown";
        }

        public async Task<string> GetSerialNumber(byte address)
        {
            // Looks up the node by the Base part of its address, since the serial number is not
            // known yet; the first node with that Base is used.
            var node = Nodes.FirstOrDefault(x => x.Address.Base == address);
            if (node == null)
            {
                Logger.Log(LogLevels.Warn, string.Format("Node with serialnumber {0} not found", address));
                return "Unknown";
            }

            // HandleCanMessage sets this handle after it has stored the new SerialNumber on the
            // node.
            node.SerialnumberRead.Reset();
            node.GetSerialNumber();
            TaskFactory factory = new TaskFactory();
            var result = await factory.StartNew(() =>
                factory.StartNew(() =>
                    node.SerialnumberRead.WaitOne(TimeSpan.FromSeconds(5))
                ).Wait(TimeSpan.FromSeconds(5)));

            if (result)
                return $"{node.SerialNumber}";

            Logger.Log(LogLevels.Warn, $"GetSerialNumber timed out");
            return "Unknown";
        }

        /// <summary>
        /// Returns InputChannelStates after it has been merged with IoConfiguration. Reading the
        /// channel configuration first makes sure there are entries to merge into.
        /// </summary>
        public async Task<IEnumerable<ChannelInfo>> ReadInputChannels(uint serialNumber)
        {
            var node = Nodes.FirstOrDefault(x => x.SerialNumber == serialNumber);
            if (node == null)
            {
                Logger.Log(LogLevels.Warn, string.Format("Node with serialnumber {0} not found", serialNumber));
                return new List<ChannelInfo>();
            }

            // Reset before the request for the same reason as in ReadChannelConfiguration.
            node.InputChannelsRead.Reset();
            node.ReadInputChannels();
            TaskFactory factory = new TaskFactory();
            var result = await factory.StartNew(() =>
                factory.StartNew(() =>
                    node.InputChannelsRead.WaitOne(TimeSpan.FromSeconds(5))
                ).Wait(TimeSpan.FromSeconds(5)));

            if (result)
                return node.InputChannelStates;

            Logger.Log(LogLevels.Warn, $"ReadInputChannels timed out");
            return null;
        }

        /// <summary>
        /// Mirrors ReadInputChannels, but for output states and OutputChannelsRead.
        /// </summary>
        public async Task<IEnumerable<ChannelInfo>> ReadOutputChannels(uint serialNumber)
        {
            var node = Nodes.FirstOrDefault(x => x.SerialNumber == serialNumber);
            if (node == null)
            {
                Logger.Log(LogLevels.Warn, string.Format("Node with serialnumber {0} not found", serialNumber));
                return new List<ChannelInfo>();
            }

            node.OutputChannelsRead.Reset();
            node.ReadOutputChannels();
            TaskFactory factory = new TaskFactory();
            var result = await factory.StartNew(() =>
                factory.StartNew(() =>
                    node.OutputChannelsRead.WaitOne(TimeSpan.FromSeconds(5))
                ).Wait(TimeSpan.FromSeconds(5)));

            if (result)
                return node.OutputChannelStates;

            Logger.Log(LogLevels.Warn, $"ReadOutputChannels timed out");
            return null;
        }
        #endregion

        #region command methode

        /// <summary>
        /// Send a reset to the node
        /// </summary>
        /// <param name="serialNumber">0 reset all nodes, or specify serialnumber of specific node</param>
        public void Reset(uint serialNumber = 0)
        {
            // Serial number 0 makes each node send its own reset; an unknown serial number does
            // nothing.
            if (serialNumber == 0)
            {
                foreach (var n in Nodes)
                {
                    n.Reset();
                }
            }
            else
            {
                var node = Nodes.FirstOrDefault(x => x.SerialNumber == serialNumber);
                node?.Reset();
            }
        }

        /// <summary>
        /// Serial number 0 sets the same pin on every node; an unknown serial number is ignored.
        /// </summary>
        public void SetOutput(int pin, ChannelState state, uint serialNumber = 0)
        {
            if(serialNumber == 0)
            {
                foreach (var n in Nodes)
                {
                    n.SetOutput(pin, state);
                }
            }
            else
            {
                var node = Nodes.FirstOrDefault(x => x.SerialNumber == serialNumber);
                node?.SetOutput(pin, state);
            }
        }

        /// <summary>
        /// Same fan-out rule as SetOutput: 0 means every node, and an unknown serial number means
        /// nothing is sent.
        /// </summary>
        public void InitAllOutputs(ChannelState state, uint serialNumber = 0)
        {
            if (serialNumber == 0)
            {
                foreach (var n in Nodes)
                {
                    n.InitAllOutputs(state);
                }
            }
            else
            {
                var node = Nodes.FirstOrDefault(x => x.SerialNumber == serialNumber);
                node?.InitAllOutputs(state);
            }
        }


        public void SetOutputs(IEnumerable<ChannelInfo> values, uint serialNumber = 0)
        {
            // The values are read into a list once, so every node gets the same list and a lazy
            // sequence is not evaluated again for each node.
            var list = values.ToList();

            if (serialNumber == 0)
            {
                foreach (var n in Nodes)
                {
                    n.SetOutputs(list);
                }
            }
            else
            {
                var node = Nodes.FirstOrDefault(x => x.SerialNumber == serialNumber);
                node?.SetOutputs(list);
            }
        }
        #endregion

        #region Address handling methods
        /// <summary>
        /// An unknown serial number does nothing. The node's own SetNewAddress decides what is
        /// sent.
        /// </summary>
        public void SetNewAddress(uint serialNumber, byte address)
        {
            var node = Nodes.FirstOrDefault(x => x.SerialNumber == serialNumber);
            node?.SetNewAddress(address);
        }

        /// <summary>
        /// Calls SetAddress on each node in list order.
        /// </summary>
        public void SetAddresses()
        {
            foreach (var node in Nodes)
            {
                node.SetAddress();
            }
        }
        #endregion
        #endregion

        #region Dispose
        /// <summary>
        /// Events are unsubscribed before the provider is disposed, so frames arriving during
        /// shutdown no longer reach HandleCanMessage. Nodes still in the list are unsubscribed and
        /// disposed; nodes removed earlier are not.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_transportProvider != null)
                    {
                        _transportProvider.ConnectionStatusChanged -= _transportProvider_ConnectionStatusChanged;
                        _transportProvider.Received -= Received;
                        _transportProvider.Dispose();
                    }

                    foreach (Node.Node node in Nodes)
                    {
                        node.MessageToSend -= MessagesToSendNotify;
                        node.InputChanged -= Node_InputChanged;
                        node.Dispose();
                    }
                }
                // Set even when disposing is false, so a later Dispose(true) does nothing.
                _disposed = true;
            }
        }

        public void Dispose()
        {
            // Runs the managed cleanup above once.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
