/*
 * Presents a set of CAN nodes, reached over a PCAN TCP transport, as a single disposable object.
 * Each constructor builds the TCP configuration and a node list, then hands both to a new
 * MessageManager. It then subscribes to the manager's ping, input and connection events and to the
 * static Logger, re-raising each as an event of this class. A caller constructs it, calls Start
 * (which also pushes node addresses), issues commands, then calls Stop and Dispose. Dispose undoes
 * every subscription, including the static one.
 */
using DORLELIO.Library.BusCommunication.CAN;
using DORLELIO.Library.BusCommunication.CAN.Logging;
using DORLELIO.Library.DeviceCommunication.Ret.EventArgs;
using DORLELIO.Library.DeviceCommunication.Ret.Node;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace DORLELIO.Library.DeviceCommunication.Ret
{
	public class Communicator : IDisposable
	{
		/// <summary>
		/// Created by whichever constructor runs and owned by this instance; Dispose unhooks and
		/// disposes it.
		/// </summary>
		private readonly MessageManager _manager;

		public IEnumerable<Node.Node> Nodes => _manager.Nodes;

		public bool IsConnected => _manager?.IsConnected ?? false;


		private bool _disposed;

		#region ConnectionStatusChanged

		private void _manager_ConnectionStatusChanged(object sender, ConnectionStateEventArgs e)
		{
			OnConnectionStatusChanged(e);
		}

		public event EventHandler<ConnectionStateEventArgs> ConnectionStatusChanged;
		private void OnConnectionStatusChanged(ConnectionStateEventArgs e)
		{
			ConnectionStatusChanged?.Invoke(this, e);
		}

		#endregion ConnectionStatusChanged

		#region PingReceived

		private void _manager_PingReceived(object sender, PingEventArgs e)
		{
			OnPingReceived(e);
		}

		public event EventHandler<PingEventArgs> PingReceived;
		private void OnPingReceived(PingEventArgs e)
		{
			PingReceived?.Invoke(this, e);
		}

		#endregion PingReceived

		#region LogMessageAdded

		public event EventHandler<LogMessageEventArgs> LogMessageAdded;
		private void OnLogMessageAdded(LogMessageEventArgs e)
		{
			// Unlike the other events, this one is raised with a null sender rather than this
			// instance.
			LogMessageAdded?.Invoke(null, e);
		}

		#endregion LogMessageAdded

		#region InputChanged

		public event EventHandler<InputChangedEventArgs> InputChanged;

		private void OnInputChanged(InputChangedEventArgs e)
		{
			InputChanged?.Invoke(this, e);
		}
		private void _manager_InputChanged(object sender, InputChangedEventArgs e)
		{
			OnInputChanged(e);
		}

		#endregion InputChanged

		public Communicator(string host, int port, IEnumerable<uint> canDeviceSerialNumbers, int localPort = 0)
		{
			// The static Logger event keeps a reference to this instance until Dispose removes the
			// handler, so an undisposed Communicator stays reachable.
			Logger.LogMessageAdded += Logger_LogMessageAdded;

			// The local side binds to any interface, and the same port number is used locally and
			// remotely unless a localPort is given. IPAddress.Parse throws FormatException from the constructor for an invalid
			// host.
			var pCanConfiguration = new PCanTcpTransportProviderBackendConfiguration(IPAddress.Any,
				IPAddress.Parse(host),
				port,
				localPort == 0 ? port : localPort);

			var nodes = new List<Node.Node>();

			// Base addresses are assigned from 0 in enumeration order, so three serials get bases
			// 0, 1 and 2. Convert.ToByte throws OverflowException from the 257th serial onward.
			int address = 0;
			foreach (var serialNumber in canDeviceSerialNumbers)
			{
				var node = new Node.Node(serialNumber, new NodeAddress(Convert.ToByte(address), 0, 0, 0));
				nodes.Add(node);
				address++;
			}

			_manager = new MessageManager(new TransportProvider("TcpTransportProvider",
					new PCanTcpTransportProviderBackend(pCanConfiguration)),
					nodes);

			_manager.PingReceived += _manager_PingReceived;
			_manager.InputChanged += _manager_InputChanged;

			_manager.ConnectionStatusChanged += _manager_ConnectionStatusChanged;
		}

		public void AddNode(uint serialNumber)
		{
			Node.Node node;

			if (_manager.Nodes.Any())
			{
				// The new base is one above the current highest and does not fill gaps: bases 0, 1
				// and 5 give 6. A highest base of 255 makes Convert.ToByte throw
				// OverflowException.
				var maxBaseAddress = _manager.Nodes.Select(n => n.Address.Base).Max();
				node = new Node.Node(serialNumber, new NodeAddress(Convert.ToByte(maxBaseAddress + 1), 0, 0, 0));
			}
			else
			{
				node = new Node.Node(serialNumber, new NodeAddress(0, 0, 0, 0));
			}

			// The node is registered first and then addressed at once. Nodes given to a
			// constructor are only addressed through SetAddresses when Start runs.
			_manager.AddNode(node);

			node.SetAddress();
		}
		public void RemoveNode(uint serialNumber)
		{
			// Only the first node with a matching serial is removed. An unknown serial logs a
			// warning through Logger, which reaches LogMessageAdded, and changes nothing.
			var node = _manager.Nodes.FirstOrDefault(n => n.SerialNumber == serialNumber);

			if (node == null)
			{
				Logger.Log(LogLevels.Warn, $"Node {serialNumber} not found to delete", null);
				return;
			}

			_manager.RemoveNode(node);
		}
		private void Logger_LogMessageAdded(object sender, LogMessageEventArgs e)
		{
			OnLogMessageAdded(e);
		}

		/// <summary>
		/// Addresses come directly from the pairs and are not checked for duplicates here. The
		/// local port always equals the remote port in this overload.
		/// </summary>
		public Communicator(string host, int port, IEnumerable<KeyValuePair<uint, byte>> canDeviceSerialsAddresses)
		{
			Logger.LogMessageAdded += Logger_LogMessageAdded;

			var pCanConfiguration = new PCanTcpTransportProviderBackendConfiguration(IPAddress.Any,
				IPAddress.Parse(host),
				port,
				port);

			var nodes = canDeviceSerialsAddresses.Select(entry => new Node.Node(entry.Key, new NodeAddress(entry.Value, 0, 0, 0))).ToList();

			_manager = new MessageManager(new TransportProvider("TcpTransportProvider",
					new PCanTcpTransportProviderBackend(pCanConfiguration)),
					nodes);

			_manager.PingReceived += _manager_PingReceived;
			_manager.InputChanged += _manager_InputChanged;

			_manager.ConnectionStatusChanged += _manager_ConnectionStatusChanged;
		}

		/// <summary>
		/// ToList hands the manager its own list, so later changes to the caller's sequence are not
		/// seen. A null sequence passes null through.
		/// </summary>
		public Communicator(string host, int port, IEnumerable<Node.Node> nodes)
		{
			Logger.LogMessageAdded += Logger_LogMessageAdded;

			var pCanConfiguration = new PCanTcpTransportProviderBackendConfiguration(IPAddress.Any,
				IPAddress.Parse(host),
				port,
				port);

			_manager = new MessageManager(new TransportProvider("TcpTransportProvider",
					new PCanTcpTransportProviderBackend(pCanConfiguration)),
					nodes?.ToList());

			_manager.PingReceived += _manager_PingReceived;
			_manager.InputChanged += _manager_InputChanged;

			_manager.ConnectionStatusChanged += _manager_ConnectionStatusChanged;
		}

		public bool Start()
		{
			try
			{
				// SetAddresses runs even when Start returns false. An exception from either call
				// is reported on LogMessageAdded with the full exception text, and false is
				// returned.
				var result = _manager.Start();
				SetAddresses();
				return result;
			}
			catch (Exception ex)
			{
				OnLogMessageAdded(new LogMessageEventArgs(new LogMessage(DateTime.Now,
					LogLevels.Error,
					"Error starting communication",
					$"{ex}")));
				return false;
			}
		}
		/// <summary>
		/// Failures are reported the same way as in Start and yield false instead of propagating.
		/// </summary>
		public bool Stop()
		{
			try
			{
				return _manager.Stop();
			}
			catch (Exception ex)
			{
				OnLogMessageAdded(new LogMessageEventArgs(new LogMessage(DateTime.Now,
					LogLevels.Error,
					"Error stopping communication",
					$"{ex}")));
				return false;
			}
		}

		public void PingNodes()
		{
			// The void wrappers use ?. and do nothing if _manager is null. The async reads,
			// ReadChannelConfigurationAsync, ReadFirmwareVersionAsync and TestConnection
			// dereference it directly.
			_manager?.PingNodes();
		}

		public async Task<IEnumerable<ChannelInfo>> ReadChannelConfigurationAsync(uint serialNumber)
		{
			return await _manager.ReadChannelConfiguration(serialNumber);
		}

		/// <summary>
		/// The default serial number is passed through unchanged to the manager.
		/// </summary>
		public void Reset(uint serialNumber = 0x0000)
		{
			_manager?.Reset(serialNumber);
		}

		public void SetOutput(int pin, Enums.ChannelState state, uint serialNumber)
		{
			_manager?.SetOutput(pin, state, serialNumber);
		}

		public void InitAllOutputs(Enums.ChannelState state, uint serialNumber = 0x0000)
		{
			_manager?.InitAllOutputs(state, serialNumber);
		}

		public void SetOutputs(IEnumerable<ChannelInfo> values, uint serialNumber = 0x0000)
		{
			_manager?.SetOutputs(values, serialNumber);
		}

		public async Task<string> ReadFirmwareVersionAsync(uint serialNumber)
		{
			return await _manager.GetFirmwareVersion(serialNumber);
		}
		public async Task<string> ReadSerialNumberAsync(byte nodeAddress)
		{
			return await _manager.GetSerialNumber(nodeAddress);
		}

		public void SetAddress(uint serialNumber, byte address)
		{
			_manager?.SetNewAddress(serialNumber, address);
		}

		/// <summary>
		/// Private because Start calls it; AddNode addresses its node itself.
		/// </summary>
		private void SetAddresses()
		{
			_manager?.SetAddresses();
		}

		public void ConfigureChannels(Enums.Channels inputChannels, Enums.ChannelState initialState, uint serialNumber = 0x0000)
		{
			_manager?.ConfigureChannels(inputChannels, initialState, serialNumber);
		}

		/// <summary>
		/// The manager fills error; the result is returned as is.
		/// </summary>
		public bool TestConnection(out string error)
		{
			var result = _manager.TestConnection(out error);
			return result;
		}

		public async Task<IEnumerable<ChannelInfo>> ReadInputChannelsAsync(uint serialNumber)
		{
			return await _manager.ReadInputChannels(serialNumber);
		}
		
		public async Task<IEnumerable<ChannelInfo>> ReadOutputChannelsAsync(uint serialNumber)
		{
			return await _manager.ReadOutputChannels(serialNumber);
		}


		/// <summary>
		/// _disposed makes repeated calls no-ops. Only the disposing path does work, unhooking
		/// every handler before disposing the manager.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					Logger.LogMessageAdded -= Logger_LogMessageAdded;

					if (_manager != null)
					{
						_manager.ConnectionStatusChanged -= _manager_ConnectionStatusChanged;
						_manager.PingReceived -= _manager_PingReceived;
						_manager.InputChanged -= _manager_InputChanged;
						_manager.Dispose();
					}
				}

				_disposed = true;
			}
		}
		/// <summary>
		/// Runs the managed cleanup path and then tells the garbage collector that no finalizer
		/// needs to run.
		/// </summary>
		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
