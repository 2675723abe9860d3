/*
 * Event arguments that carry production interface requests, connection state, errors, operator
 * actions, test changes and data containers between handlers, receivers, backends and clients.
 * Several types expose one value under two names (Connected and ConnectionEstablished, Action and
 * RequestAction, Data and DataContainer) that read and write the same property. Every
 * ProductionInterfaceRequestEventArgs constructor ends in the four-parameter one, so CustomScans
 * is a list, never null, right after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;


namespace DORLELIO.Cliptest.Base.Events
{
    public class ProductionInterfaceRequestEventArgs : EventArgs
    {
        public ProductionInterfaceRequest Request { get; set; }
        public bool StartEmptyTestAfterCliptest { get; set; }
        public string SequenceId { get; set; }
        public List<Scan> CustomScans { get; set; }

        public ProductionInterfaceRequestEventArgs(ProductionInterfaceRequest request, bool startEmptyTestAfterCliptest = false, string sequenceId = null, IEnumerable<Scan> customScans = null)
        {
            Request = request;
            StartEmptyTestAfterCliptest = startEmptyTestAfterCliptest;
            SequenceId = sequenceId;
            // ToList copies the given scans into a new list, so later changes to the caller's list
            // don't show here; null becomes an empty list.
            CustomScans = customScans?.ToList() ?? new List<Scan>();
        }

        /// <summary>
        /// Request is null here, while CustomScans is still an empty list.
        /// </summary>
        public ProductionInterfaceRequestEventArgs() : this(null)
        {
        }

        /// <summary>
        /// The null third argument binds to the (request, sequenceId, customScans) overload below,
        /// since a string cannot bind to the bool parameter of the main constructor.
        /// </summary>
        public ProductionInterfaceRequestEventArgs(ProductionInterfaceRequest request, string sequenceId) : this(request, sequenceId, null)
        {
        }

        /// <summary>
        /// Head data read anew (033), with the process status the workplace had before.
        /// </summary>
        public ProductionInterfaceRequestEventArgs(ProductionInterfaceRequest request, ProductionInterfaceProcessStatus lastProcessState) : this(request)
        {
            // Only this constructor sets LastProcessState; the others leave it at its default.
            LastProcessState = lastProcessState;
        }

        public ProductionInterfaceProcessStatus LastProcessState { get; set; }

        /// <summary>
        /// StartEmptyTestAfterCliptest is always false along this path.
        /// </summary>
        public ProductionInterfaceRequestEventArgs(ProductionInterfaceRequest request, string sequenceId, IEnumerable<Scan> customScans)
            : this(request, false, sequenceId, customScans)
        {
        }
    }

    public class ProductionInterfaceStateEventArgs : EventArgs
    {
        public bool Connected { get; set; }
        /// <summary>
        /// Second name for Connected; setting either changes both.
        /// </summary>
        public bool ConnectionEstablished { get => Connected; set => Connected = value; }

        public ProductionInterfaceStateEventArgs(bool connected)
        {
            Connected = connected;
        }
    }

    public class ProductionInterfaceErrorEventArgs : EventArgs
    {
        public string ClientId { get; set; }
        public DateTime Time { get; set; }
        public LogLevels Level { get; set; }
        public string Message { get; set; }

        public ProductionInterfaceErrorEventArgs(string clientId, DateTime time, LogLevels level, string message)
        {
            ClientId = clientId;
            Time = time;
            Level = level;
            Message = message;
        }
    }

    public class ProductionInterfaceActionEventArgs : EventArgs
    {
        public string ClientId { get; set; }
        public RequestActions Action { get; set; }
        /// <summary>
        /// Second name for Action; setting either changes both.
        /// </summary>
        public RequestActions RequestAction { get => Action; set => Action = value; }
        public string Message { get; set; }
        public Test Test { get; set; }
        public UserInteractionMessage Data { get; set; }

        public ProductionInterfaceActionEventArgs(string clientId, RequestActions action, string message = null, object data = null)
        {
            ClientId = clientId;
            Action = action;
            Message = message;
            // Data that is not a UserInteractionMessage, null included, leaves Data null; Test
            // stays null with this constructor.
            Data = data as UserInteractionMessage;
        }

        /// <summary>
        /// Message stays null with this constructor.
        /// </summary>
        public ProductionInterfaceActionEventArgs(string clientId, RequestActions action, Test test, UserInteractionMessage data)
        {
            ClientId = clientId;
            Action = action;
            Test = test;
            Data = data;
        }
    }

    public class TestChangedEventArgs : EventArgs
    {
        public Test Test { get; set; }

        // The clips whose state changed with this update (eventing: test changed filter)
        public List<Clip> ChangedClips { get; set; } = new List<Clip>();

        public TestChangedEventArgs(Test test)
        {
            Test = test;
        }
    }

    public class ClipListChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Starts empty so handlers can add addresses without a null check.
        /// </summary>
        public List<string> Addresses { get; set; } = new List<string>();
    }

    public class BackendErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
        public Exception Exception { get; set; }

        /// <summary>
        /// Exception is optional; a message alone is allowed.
        /// </summary>
        public BackendErrorEventArgs(string message, Exception exception = null)
        {
            Message = message;
            Exception = exception;
        }
    }

    public class ClientMessageEventArgs : EventArgs
    {
        public DataContainer DataContainer { get; set; }

        // The client the message came from (eventing: scan received)
        public string ClientId { get; set; }
        public string Workplace { get; set; }
        public string LoginUser { get; set; }

        public ClientMessageEventArgs(DataContainer dataContainer)
        {
            DataContainer = dataContainer;
        }
    }

    public class DataExchangeEventArgs : EventArgs
    {
        public DataContainer Data { get; set; }

        /// <summary>
        /// Second name for Data; setting either changes both.
        /// </summary>
        public DataContainer DataContainer { get => Data; set => Data = value; }

        public DataExchangeEventArgs(DataContainer data)
        {
            Data = data;
        }
    }

    public class RS232ReceiverErrorOccuredEventArgs : EventArgs
    {
        public Exception Exception { get; set; }

        public RS232ReceiverErrorOccuredEventArgs(Exception exception)
        {
            Exception = exception;
        }
    }

    public class ReadyStartTestEventArgs : EventArgs
    {
        public string SequenceId { get; set; }
        /// <summary>
        /// Starts empty, so readers need no null check when no scans were added.
        /// </summary>
        public List<Scan> CustomScans { get; set; } = new List<Scan>();
    }

    public class ClientCallbackEventArgs : EventArgs
    {
        public DataContainer DataContainer { get; set; }

        public ClientCallbackEventArgs(DataContainer dataContainer)
        {
            DataContainer = dataContainer;
        }
    }
}
