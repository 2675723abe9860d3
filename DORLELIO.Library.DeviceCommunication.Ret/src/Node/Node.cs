using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using DORLELIO.Library.BusCommunication.CAN.Logging;
using DORLELIO.Library.DeviceCommunication.Ret.Commands;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.EventArgs;
using DORLELIO.Library.DeviceCommunication.Ret.ReadRequests;

namespace DORLELIO.Library.DeviceCommunication.Ret.Node
{
    /// <summary>
    /// Class to describe a RiBus (Node) device.
    /// </summary>
    public class Node : INotifyPropertyChanged, IDisposable
    {
        private NodeAddress _address;
        private NodeStatus _status;
        private Version _firmwareVersion;
        private IOModel _ioModel;
        private bool _disposed;

        /// <summary>
        /// Signal indicating, if lower channels were read
        /// </summary>
        public ManualResetEvent LowerChannelsRead;

        /// <summary>
        /// Signal indicating, if higher channels were read
        /// </summary>
        public ManualResetEvent HigherChannelsRead;

        /// <summary>
        /// Signal indicating, if input channels were read
        /// </summary>
        public ManualResetEvent InputChannelsRead;

        /// <summary>
        /// Signal indicating, if output channels were read
        /// </summary>
        public ManualResetEvent OutputChannelsRead;

        /// <summary>
        /// Signal indicating, firmware version was read
        /// </summary>
        public ManualResetEvent FirmwareVersionRead;

        /// <summary>
        /// Signal indicating, that serial number was read
        /// </summary>
        public ManualResetEvent SerialnumberRead;

        /// <summary>
        /// Signals that the device has been successfully onlined.
        /// </summary>
        internal ManualResetEvent IsOnlined;

        /// <summary>
        /// Signals that the device has been set to ofline.
        /// </summary>
        internal ManualResetEvent SetOfline;

        /// <summary>
        /// Signal indicating that the SCL delay has been set properly (set after reset, and cleared once it's being read up in protocol).
        /// </summary>
        internal ManualResetEvent SclSet;

        /// <summary>
        /// Signal indicating that the power off delay has been set properly (set after reset, and cleared once it's being read up in protocol).
        /// </summary>
        internal ManualResetEvent PoweringSet;

        /// <summary>
        /// Signal indicating, no ack is awaited anymore.
        /// </summary>
        internal ManualResetEvent NoAwaitingAck;

        /// <summary>
        /// Signal indicating the DUT is completed (for testing)
        /// </summary>
        internal ManualResetEvent DutFinished;

        /// <summary>
        /// Lists the configurable channels.
        /// </summary>
        public IEnumerable<ChannelInfo> IoConfiguration { get; set; }

        /// <summary>
        /// Lists the available Channels Input-States.
        /// </summary>
        public IEnumerable<ChannelInfo> InputChannelStates { get; set; }

        /// <summary>
        /// Lists the available Channels Output-States.
        /// </summary>
        public IEnumerable<ChannelInfo> OutputChannelStates { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serialNumber">Serial number of node</param>
        /// <param name="address">Address</param>
        public Node(uint serialNumber, NodeAddress address)
        {
            IoConfiguration = new List<ChannelInfo>();
            SerialNumber = serialNumber;
            ResetInternal();
            // ResetInternal sets the address to None, so the given address has to be stored after
            // that call, or every new node would start without an address.
            _address = address;
        }

        /// <summary>
        /// Internal reset
        /// </summary>
        private void ResetInternal()
        {
            // Puts the node back in its start state. It leaves IoConfiguration, SerialNumber and
            // the event subscribers alone.
            _address = NodeAddress.None;
            _status = new NodeStatus();
            _firmwareVersion = new Version(0, 0);
            _ioModel = IOModel.Inactive;
            // Each call creates new wait handles. Any code that holds a reference to an older
            // handle will not see signals on the new one, so callers should read these fields
            // again after a reset.
            IsOnlined = new ManualResetEvent(false);
            SetOfline = new ManualResetEvent(false);
            SclSet = new ManualResetEvent(false);
            PoweringSet = new ManualResetEvent(false);
            // These two start signaled, because no acknowledge is pending and no DUT is running.
            // All other handles start unsignaled until their reply arrives.
            NoAwaitingAck = new ManualResetEvent(true);
            DutFinished = new ManualResetEvent(true);
            LowerChannelsRead = new ManualResetEvent(false);
            HigherChannelsRead = new ManualResetEvent(false);
            InputChannelsRead = new ManualResetEvent(false);
            OutputChannelsRead = new ManualResetEvent(false);
            FirmwareVersionRead = new ManualResetEvent(false);
            SerialnumberRead = new ManualResetEvent(false);
        }

        /// <summary>
        /// Event to get a message to the BusInterface for sending.
        /// </summary>
        public event EventHandler<MessageToSendEventArgs> MessageToSend;

        /// <summary>
        /// Invokes the MessageToSend event.
        /// </summary>
        /// <param name="message">Message to send</param>
        private void OnMessagesToSend(Message message)
        {
            // With no subscriber the message is dropped without any error, so requests and
            // commands do nothing until the bus interface subscribes.
            MessageToSend?.Invoke(this, new MessageToSendEventArgs(message));
        }

        /// <summary>
        /// Event to inform the system that on node has changed its input signals.
        /// </summary>
        public event EventHandler<InputChangedEventArgs> InputChanged;

        /// <summary>
        /// Raise the input changed event.
        /// </summary>
        /// <param name="channel">Channel that has changed its state</param>
        /// <param name="state">New state of the channel</param>
        internal void OnInputChanged(int channel, ChannelState state)
        {
            InputChanged?.Invoke(this, new InputChangedEventArgs(channel, state));
        }

        /// <summary>
        /// Event to inform the system that a DUT (Device under Test) is completed.
        /// </summary>
        public event EventHandler<System.EventArgs> DutCompleted;

        /// <summary>
        /// Raise the DUT completed event.
        /// </summary>
        internal void OnDutCompleted()
        {
            // The handle is set before the event is raised, so handlers and threads waiting on
            // DutFinished both see the DUT as finished.
            DutFinished.Set();
            DutCompleted?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Event to inform the system that the state has been changed.
        /// </summary>
        public event EventHandler<System.EventArgs> StatusChanged;

        /// <summary>
        /// Raise the status changed event.
        /// </summary>
        internal void OnStatusChanged()
        {
            // Logging happens only when someone subscribes. Without a subscriber the change is not
            // logged either.
            if (StatusChanged == null) return;

            Logger.Log(LogLevels.Info, $"Status of Node '{SerialNumber}' changed to -> {_status}");
            StatusChanged(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Handles an input change of the node by raising the input changed event.
        /// </summary>
        /// <param name="channel">Channel that has changed its state</param>
        /// <param name="state">New state of the channel</param>
        public void HandleInputChangedEvent(int channel, ChannelState state)
        {
            // This public entry point lets code outside the assembly raise InputChanged through
            // the internal raiser.
            OnInputChanged(channel, state);
        }

        /// <summary>
        /// Address of the node.
        /// </summary>
        public NodeAddress Address
        {
            get { return _address; }
            internal set
            {
                _address = value;
                // Changing the address also raises a notification for "IsBaseNode", so bindings
                // that depend on the address update too.
                OnPropertyChanged("Address");
                OnPropertyChanged("IsBaseNode");
            }
        }

        /// <summary>
        /// Serial number of the node.
        /// </summary>
        public uint SerialNumber { get; set; }

        /// <summary>
        /// Status of the node.
        /// </summary>
        public NodeStatus Status
        {
            get { return _status; }
            internal set
            {
                _status = value;
                // StatusChanged is raised before PropertyChanged for "Status", and both fire on
                // every assignment, even when the value is the same.
                OnStatusChanged();
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Firmware version of the node.
        /// </summary>
        public Version FirmwareVersion
        {
            get { return _firmwareVersion; }
            internal set
            {
                _firmwareVersion = value;
                OnPropertyChanged("FirmwareVersion");
            }
        }

        /// <summary>
        /// IO-Model according to the encoded serial number.
        /// </summary>
        public IOModel IoModel
        {
            get { return _ioModel; }
            set
            {
                _ioModel = value;
                OnPropertyChanged("IOModel");
            }
        }

        /// <summary>
        /// True, if node did connect to base
        /// </summary>
        public bool IsOnline => IsOnlined.WaitOne(0);

        #region Requests

        /// <summary>
        /// Requests the serial number from the node (either base or expander).
        /// </summary>
        public void GetSerialNumber()
        {
            ReadSerialNumberMessage message = new ReadSerialNumberMessage(_address);
            OnMessagesToSend(message);
        }

        /// <summary>
        /// Requests the status from the node (either base or expander).
        /// </summary>
        public void GetStatus()
        {
            ReadStatusMessage message = new ReadStatusMessage(Address);
            OnMessagesToSend(message);
        }

        /// <summary>
        /// Requests the firmware version from the node (either base or expander).
        /// </summary>
        public void GetFirmwareVersion()
        {
            ReadFirmwareVersionMessage message = new ReadFirmwareVersionMessage(Address);
            OnMessagesToSend(message);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Sets an new address without loosing the connection to the node.
        /// </summary>
        /// <param name="address">New address (base address)</param>
        public void SetNewAddress(byte address)
        {
            // The broadcast names the node by its serial number instead of its current address, so
            // it still reaches the node while that address changes.
            var message = new BroadcastCommandSetAddressOffsetMessage(SerialNumber, address);
            OnMessagesToSend(message);

            // #1567: Update Address
            Address = new NodeAddress(address, _address.L1, _address.L2, _address.L3);
        }

        /// <summary>
        /// Sets an node its address after a reset.
        /// </summary>
        public void SetAddress()
        {
            // Sends the Base part of the address that is stored now. After Reset() that address is
            // None.
            var message = new BroadcastCommandSetAddressOffsetMessage(SerialNumber, Address.Base);
            OnMessagesToSend(message);
        }

        /// <summary>
        /// Enables a LED pattern.
        /// </summary>
        /// <param name="ledPattern">LED pattern to show</param>
        public void EnableLedPattern(LEDPattern ledPattern)
        {
            CommandEnableLEDPatternMessage message = new CommandEnableLEDPatternMessage(_address, ledPattern);
            OnMessagesToSend(message);
        }

        /// <summary>
        /// Configurates the channels (inputs maxmium).
        /// </summary>
        /// <param name="inputChannels">Inputs which shall be polled automatically by the node itself.</param>
        /// <param name="initialState">Initial state for the given outputs</param>
        public void ConfigureChannels(Channels inputChannels, ChannelState initialState)
        {
            var config = new List<ChannelInfo>();
            // The cast to ushort keeps only the lower 16 bits of the flags. BitArray puts the
            // lowest bit at index 0, so bit n describes pin n. For example, 0x0005 flags pins 0
            // and 2 and leaves pins 1 and 3 to 15 unflagged.
            var input = new BitArray(new int[] { (ushort)inputChannels });
            for (int pin = 0; pin < 16; pin++)
            {
                // The pin's bit is passed as both the second and the fourth argument. Every pin
                // gets the same initialState.
                config.Add(new ChannelInfo(pin, input.Get(pin), initialState, input.Get(pin)));
            }

            // SET CONFIG IO 8
            CommandConfigIO8Message msgIO8 = new CommandConfigIO8Message(_address, config.Where(x => x.Pin < 8));
            // Pins 0 to 7 go in the IO8 message and pins 8 to 15 go in the IO16 message, so each
            // message carries eight entries.
            OnMessagesToSend(msgIO8);

            // SET CONFIG IO 16
            CommandConfigIO16Message msgIO16 = new CommandConfigIO16Message(_address, config.Where(x => x.Pin > 7));
            OnMessagesToSend(msgIO16);

            // The local configuration changes as soon as both messages are handed to
            // MessageToSend. It does not wait for the node to acknowledge them.
            IoConfiguration = config;
        }

        /// <summary>
        /// Reads the channel configuration.
        /// </summary>
        public void ReadChannelConfiguration()
        {
            // Request IO 8
            ReadConfigIO8Message msgIO8 = new ReadConfigIO8Message(_address);
            OnMessagesToSend(msgIO8);

            // Request IO 16
            ReadConfigIO16Message msgIO16 = new ReadConfigIO16Message(_address);
            OnMessagesToSend(msgIO16);
        }

        /// <summary>
        /// Reads the input channels.
        /// </summary>
        public void ReadInputChannels()
        {
            ReadInputChannelsMessage message = new ReadInputChannelsMessage(_address);
            OnMessagesToSend(message);
        }

        /// <summary>
        /// Reads the output channels.
        /// </summary>
        public void ReadOutputChannels()
        {
            ReadOutputChannelsMessage message = new ReadOutputChannelsMessage(_address);
            OnMessagesToSend(message);
        }

        /// <summary>
        /// Sets an output channel.
        /// </summary>
        /// <param name="pin">Output-Channel</param>
        /// <param name="state">State</param>
        public void SetOutput(int pin, ChannelState state)
        {
            CommandSetOutputChannelMessage message = new CommandSetOutputChannelMessage(_address, pin, state);
            OnMessagesToSend(message);
        }

        /// <summary>
        /// Sets the outputs.
        /// </summary>
        /// <param name="values">Channels to set</param>
        public void SetOutputs(IEnumerable<ChannelInfo> values)
        {
            // The given sequence is stored as it is and also used to build the message. Any input
            // settings held in IoConfiguration before are replaced.
            IoConfiguration = values;
            CommandSetOutputChannelMessage message = new CommandSetOutputChannelMessage(_address, IoConfiguration);
            OnMessagesToSend(message);
        }

        /// <summary>
        /// Sets all outputs.
        /// </summary>
        /// <param name="state">Channel state.</param >
        public void InitAllOutputs(ChannelState state)
        {
            // All 16 pins get false for both flags and the same state, so the stored configuration
            // no longer marks any pin as an input.
            var config = new List<ChannelInfo>();
            for (int pin = 0; pin < 16; pin++)
            {
                config.Add(new ChannelInfo(pin, false, state, false));
            }
            IoConfiguration = config;
            CommandSetOutputChannelMessage message = new CommandSetOutputChannelMessage(_address, IoConfiguration);
            OnMessagesToSend(message);
        }

        /// <summary>
        /// Resets the device.
        /// </summary>
        public void Reset()
        {
            CommandResetMessage message = new CommandResetMessage(_address);
            OnMessagesToSend(message);
            // The reset message has to be built before ResetInternal runs, because it reads
            // _address, which ResetInternal then sets to None. After this call the node has no
            // address, the default status, version 0.0 and IOModel.Inactive.
            ResetInternal();
        }

        #endregion

        #region PowerSupply

        /// <summary>
        /// Event to inform the system that a power off is detected.
        /// </summary>
        public event EventHandler<System.EventArgs> OnPowerOff;

        /// <summary>
        /// Event on coming power supply off voltage context switch
        /// </summary>
        internal void NotifyPowerOff()
        {
            OnPowerOff?.Invoke(this, System.EventArgs.Empty);
        }

        #endregion

        #region INotifyPropertyChanged Implementation

        /// <summary>
        /// Event for INotifyPropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify, if a property changed.
        /// </summary>
        /// <param name="info">Property changed</param>
        private void OnPropertyChanged(string info)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        #endregion

        #region Overrides of Object

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        /// <param name="a">First Node</param>
        /// <param name="b">Second Node</param>
        public static bool operator ==(Node a, Node b)
        {
            // Two nodes are equal when they share a serial number. Address, status and firmware
            // are not compared, and two null references count as equal.
            if (ReferenceEquals(a, b))
                return true;

            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) 
                return false;

            return a.SerialNumber == b.SerialNumber;
        }

        /// <summary>Determines whether the specified object is not equal to the current object.</summary>
        /// <returns>true if the specified object is not equal to the current object; otherwise, false.</returns>
        /// <param name="a">First Node</param>
        /// <param name="b">Second Node</param>
        public static bool operator !=(Node a, Node b)
        {
            return !(a == b);
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return $"{SerialNumber}: {Address}";
        }

        /// <summary>
        /// Serves as the default hash function.
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            return Address.Base;
        }

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        /// <param name="obj">The object to compare with the current object.</param>
        public override bool Equals(object obj)
        {
            // The exact type is checked, so an instance of a derived class is never equal to a
            // Node through Equals.
            if (obj?.GetType() != typeof(Node))
                return false;
            
            return (Node)obj == this;
        }

        protected virtual void Dispose(bool disposing)
        {
            // The _disposed flag makes a second Dispose call do nothing. Only the managed wait
            // handles are released here. The events and other state are left as they are.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Close and dispose the open WaitHandles
                    DutFinished?.Close();
                    DutFinished?.Dispose();

                    IsOnlined?.Close();
                    IsOnlined?.Dispose();

                    SetOfline?.Close();
                    SetOfline?.Dispose();

                    SclSet?.Close();
                    SclSet?.Dispose();

                    PoweringSet?.Close();
                    PoweringSet?.Dispose();

                    NoAwaitingAck?.Close();
                    NoAwaitingAck?.Dispose();

                    LowerChannelsRead?.Close();
                    LowerChannelsRead?.Dispose();

                    HigherChannelsRead?.Close();
                    HigherChannelsRead?.Dispose();

                    InputChannelsRead?.Close();
                    InputChannelsRead?.Dispose();

                    OutputChannelsRead?.Close();
                    OutputChannelsRead?.Dispose();

                    FirmwareVersionRead?.Close();
                    FirmwareVersionRead?.Dispose();

                    SerialnumberRead?.Close();
                    SerialnumberRead?.Dispose();
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize is called even though Node declares no finalizer, so a derived
            // class that adds one does not run it after Dispose.
            GC.SuppressFinalize(this);
        }
        

        #endregion

    }
}
