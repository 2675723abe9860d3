using System;
using System.Collections.Generic;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes
{
    /// <summary>
    /// Operator login/logout and other client notices sent to the service (045 hub, 011 Communication).
    /// </summary>
    [Serializable]
    public partial class ClientMessage
    {
        public string Message { get; set; }
        public ClientMessageType Type { get; set; }

        public ClientMessage()
        {
        }

        public ClientMessage(string message, ClientMessageType type)
        {
            Message = message;
            Type = type;
        }
    }

    /// <summary>
    /// Boards to initialize (045 hub, ProcessActions.InitializeBoard).
    /// </summary>
    [Serializable]
    public partial class InitializeBoardMessage
    {
        public List<Guid> BoardIds { get; set; } = new List<Guid>();
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes
{
    using DORLELIO.Cliptest.Base.DataTypes.Configs;

    /// <summary>Board teaching request of a client (045 hub, ProcessActions.StartClipExchangeTeach).</summary>
    [Serializable]
    public partial class BoardTeachingMessage : TeachingMessageBase
    {
    }

    /// <summary>Reprint of a label, confirmed by the operator's scan (002, 045 hub).</summary>
    [Serializable]
    public partial class ConfirmPrintingMessage
    {
        public string CheckValue { get; set; }
        public string InputValue { get; set; }
        public Guid PrintoutId { get; set; }
        public bool AuthorizedReprintOnly { get; set; }
        public bool CancelEnabled { get; set; }

        public ConfirmPrintingMessage()
        {
        }

        public ConfirmPrintingMessage(string checkValue, string inputValue, Guid printoutId, bool authorizedReprintOnly, bool cancelEnabled)
        {
            CheckValue = checkValue;
            InputValue = inputValue;
            PrintoutId = printoutId;
            AuthorizedReprintOnly = authorizedReprintOnly;
            CancelEnabled = cancelEnabled;
        }
    }

    /// <summary>A test mode the service has loaded.</summary>
    [Serializable]
    public partial class TestModeInstance
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A print processor of the service with its printers, labels and configuration.</summary>
    [Serializable]
    public partial class PrintProcessorInstance
    {
        public string Address { get; set; }
        public List<string> AvailablePrinters { get; set; } = new List<string>();
        public List<string> AvailableLabels { get; set; } = new List<string>();
        public PrintProcessorSettings Configuration { get; set; }
    }

    public partial class TestModesMessage
    {
        public List<TestModeInstance> AvailableTestModes { get; set; } = new List<TestModeInstance>();
    }

    public partial class PrintProcessorsMessage
    {
        public List<PrintProcessorInstance> AvailablePrintProcessors { get; set; } = new List<PrintProcessorInstance>();
    }
}
